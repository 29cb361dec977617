using System;
using UnityEngine;

public class MessageboxRoot : MonoBehaviour
{
    public static MessageboxRoot instance = null;

    private void Awake()
    {
        // Every root registers, so the last one to wake becomes the message box parent, while
        // instance only tracks the center anchor.
        DynamicUIManager.g_MessageBoxRoot = transform;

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
