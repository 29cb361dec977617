using System;
using UnityEngine;

public class MessageboxRoot : MonoBehaviour
{
    public static MessageboxRoot instance = null;

    private void Awake()
    {
        // Every root registers, so the last one to wake becomes the parent of message boxes,
        // balloons and icon boxes, while instance only tracks the center anchor.
        DynamicUIManager.g_MessageBoxRoot = transform;
        DynamicBallonMsg.m_TransformRoot = transform;
        DynamicSingleIconMsg.m_TransformRoot = transform;

        if(gameObject.name.Equals("AnchorCenter"))
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
