/*
 * Shakes this object's local position with a random offset that shrinks linearly to nothing, then
 * returns it to the local origin.
 */
using System.Collections;
using UnityEngine;

public class CameraShock : MonoBehaviour
{
    public void Shock(int intensity, float duration)
    {
        StartCoroutine(ProcessShock( intensity, duration ));
    }

    /// <summary>
    /// intensity is in hundredths of a unit, and timing uses realtimeSinceStartup, so the shake
    /// runs even at Time.timeScale 0. For example, intensity 50 over 1 s starts with offsets up to
    /// 0.5 per axis and is down to 0.25 halfway. Each call starts its own coroutine, so overlapping
    /// shocks each write the position every frame.
    /// </summary>
    IEnumerator ProcessShock( int intensity, float duration )
    {
        if( duration <= 0f ) yield break;

        float startTime = Time.realtimeSinceStartup;
        while( Time.realtimeSinceStartup - startTime < duration )
        {
            float remainTime = duration - ( Time.realtimeSinceStartup - startTime );
            float currentIntensity = ( intensity * remainTime / duration ) * 0.01f;

            Vector3 position = Vector3.zero;
            position.x += Random.Range( -currentIntensity, currentIntensity );
            position.y += Random.Range( -currentIntensity, currentIntensity );
            position.z += Random.Range( -currentIntensity, currentIntensity );
            
            transform.localPosition = position;
            
            yield return null;
        }

        transform.localPosition = Vector3.zero;
    }// end of method
}// end of class
