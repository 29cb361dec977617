/*
 * Keeps this camera's field of view equal to the main camera's every frame. The first copy becomes
 * instance, and the destruction of any copy clears it.
 */
using UnityEngine;

public class PickMarkCamera : MonoBehaviour
{
    Camera  m_camera;

    public static PickMarkCamera instance = null;

    void Awake()
    {
        m_camera = GetComponent<Camera>();
        if(null == instance)
        {
            instance = this;
        }
    }

    void Update()
    {
        if(null == m_camera) return;

        if(m_camera.fieldOfView != Camera.main.fieldOfView)
        {
            m_camera.fieldOfView = Camera.main.fieldOfView;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
