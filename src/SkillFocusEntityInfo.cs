/*
 * Tracks one focus session. AddFocus moves objects onto a named focus layer and remembers the
 * layer each was on before. OnFocus also tints the focused object's materials through
 * SkillFocusManager, caching their colours in focusMaterials, and resumes its Entity. OnDefocus
 * moves every tracked object back to its remembered layer, optionally pauses the owner's Entity
 * and reverts the cached colours. RemoveFocus is registered with a DestroySender on each tracked
 * object and restores and forgets that single object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillFocusEntityInfo
{
    public GameObject focusOwner;

    /// <summary>
    /// Holds each object's original layer, kept from the first AddFocus so that repeated calls do
    /// not record the focus layer as the original.
    /// </summary>
    Dictionary<GameObject, int> targetsLayer = new Dictionary<GameObject, int>();
    Dictionary<Material, Color> focusMaterials = new Dictionary<Material, Color>();

    public void OnFocus(GameObject target, string focusLayer)
    {
        AddFocus(target, focusLayer);

        SkillFocusManager.ChangeMainColor(target, SkillFocusManager.toColorRatio, ref focusMaterials);
        SkillFocusManager.ChangeMainColorRecursively(target.transform, SkillFocusManager.toColorRatio, ref focusMaterials);

        Entity entity = target.GetComponent<Entity>();
        if (entity)
        {
            entity.AnimationResume();
            entity.MoveResume();
            entity.EffectResume();
        }

        // Set last; OnDefocus reads focusOwner, so calling it before OnFocus reverts no colours.
        focusOwner = target;
    }

    public void OnDefocus(bool isHolding)
    {
        // Unregisters RemoveFocus from each sender before the map is cleared; clearing after the
        // loop avoids changing the dictionary while enumerating it.
        foreach (KeyValuePair<GameObject, int> targetLayerPair in targetsLayer)
        {
            SkillFocusManager.ChangeLayersRecursively(targetLayerPair.Key.transform, targetLayerPair.Value);

            DestroySender sender = targetLayerPair.Key.GetComponent<DestroySender>();
            if (sender != null)
            {
                sender.RemoveCaller(RemoveFocus);
            }
        }
        targetsLayer.Clear();

        if (focusOwner == null) return;

        Entity entity = focusOwner.GetComponent<Entity>();
        // isHolding pauses the owner's animation, movement and effects, undoing the resume done in
        // OnFocus.
        if (entity != null && isHolding)
        {
            entity.AnimationPause();
            entity.MovePause();
            entity.EffectPause();
        }

        SkillFocusManager.RevertMainColor(focusOwner.transform, focusMaterials);
        SkillFocusManager.RevertMainColorRecursively(focusOwner.transform, focusMaterials);
    }

    //== managing informations.

    public void AddFocus(GameObject target, string focusLayer)
    {
        if (target == null) return;

        if (!targetsLayer.ContainsKey(target))
        {
            targetsLayer.Add(target, target.gameObject.layer);
        }

        SkillFocusManager.ChangeLayersRecursively(target.transform, LayerMask.NameToLayer(focusLayer));

        DestroySender sender = target.GetComponent<DestroySender>();
        if (sender == null)
        {
            sender = target.AddComponent<DestroySender>();
        }

        sender.AddCaller(RemoveFocus);
    }

    public void RemoveFocus(GameObject target)
    {
        if (target == null) return;

        if (targetsLayer.ContainsKey(target))
        {
            SkillFocusManager.ChangeLayersRecursively(target.transform, targetsLayer[target]);
            targetsLayer.Remove(target);
        }

        // When the owner itself is removed, its cached colours are dropped.
        if (focusOwner == target)
        {
            focusMaterials.Clear();
        }
    }
}
