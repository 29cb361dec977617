/*
 * Draws an editor box, 1 by 3 by 1 times the object's scale, standing on the object's position, in
 * a colour chosen by type.
 */
using UnityEngine;

public class DummyPosition : MonoBehaviour
{
	public enum Type
	{
        Encounter
    }
    
    public DummyPosition( Type type )
    {
        TroopSetType( type );
    }

	static Vector3 defaultScale = new Vector3( 1f, 3f, 1f );
    /// <summary>
    /// Static, so the colour is shared by every DummyPosition, and TroopSetType changes it for all
    /// of them.
    /// </summary>
    static Color color_ = Color.cyan;

    public void TroopSetType( Type type )
    {
        switch (type)
        {
            case Type.Encounter: color_ = Color.cyan; break;
            default: color_ = Color.gray; break;
        }
    }

    /// <summary>
    /// 디버그용
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = color_;
        Gizmos.DrawCube(transform.position + Vector3.up * defaultScale.y * transform.localScale.y * 0.5f,
            Vector3.Scale( defaultScale, transform.localScale ) );
    }
}
