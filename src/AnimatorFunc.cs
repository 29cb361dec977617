/*
 * Animation-event hooks for a UI object. One tells TopObject that the success animation has ended.
 * The other replaces the two cards in the compose group with particle effects once the current
 * frame has finished.
 */
using UnityEngine;
using System.Collections;

public class AnimatorFunc : MonoBehaviour
{
    public GameObject TopObject;

    public Transform composeCardEffect;

    public void UpgradeSuccessIconEnd()
    {
        TopObject.SendMessage("OnSuccessAnimationEnd");
    }

    #region Card Compose Animation ( trace Ani )

    public void ComposeCardEffectShow()
    {
        StartCoroutine(cardEffectShow());
    }

    IEnumerator cardEffectShow()
    {
        Transform Group_Card = transform.FindChild("ComposeCard");
        Transform Left_pos = Group_Card.FindChild("Left");
        Transform Right_pos = Group_Card.FindChild("Right");
        // Waits for the end of the frame before it destroys the first child of Left and Right and
        // spawns composeCardEffect under each slot on the UI_1 layer.
        yield return new WaitForEndOfFrame();
        DestroyImmediate(Left_pos.GetChild(0).gameObject);
        DestroyImmediate(Right_pos.GetChild(0).gameObject);
        ObjectManager.instance.CreateParticle(composeCardEffect, Left_pos.position, Left_pos.rotation, Left_pos, true, LayerMask.NameToLayer("UI_1"));
        ObjectManager.instance.CreateParticle(composeCardEffect, Right_pos.position, Right_pos.rotation, Right_pos, true, LayerMask.NameToLayer("UI_1"));
    }

    #endregion
}
