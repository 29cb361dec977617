/*
 * Draws a yellow editor box, 1 by 2 by 1 times the object's scale, standing on the object's
 * position.
 */
using UnityEngine;

public class DummyEntity : MonoBehaviour
{
    /// <summary>
    /// Not saved with the scene.
    /// </summary>
    [System.NonSerialized]
    public Entity entity;

    static Vector3 defaultScale = new Vector3( 1f, 2f, 1f );

    public int tableID;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube( transform.position + Vector3.up * defaultScale.y * transform.localScale.y * 0.5f,
            Vector3.Scale( defaultScale, transform.localScale ) );
    }
}
