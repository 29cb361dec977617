/*
 * Shows a composition result: it rebuilds one target card and a row of material cards from
 * CardPrefab, plays an upgrade sound and animation, and hides the panel once the animation reports
 * its end. Awake collects the target slot and the numbered material slots, so Show must run as a
 * coroutine after Awake. Show sets playingAnimation and then waits frame by frame until
 * OnAnimationEnd clears it. A null target key or a null material list goes through ErrorBreakFunc,
 * which hides the panel without playing anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ComposeEventPanel : MonoBehaviour
{
    public Transform CardPrefab;

    Animator animator;
    bool playingAnimation = false;

    Transform targetGroup = null;
    /// <summary>
    /// Material slots in index order. The number of slots caps how many material cards can be
    /// shown.
    /// </summary>
    List<Transform> materialGroupList = new List<Transform>();

    /// <summary>
    /// Holds the last card instantiated. After a Show with materials it refers to the last material
    /// card, not the target card.
    /// </summary>
    Transform m_transTargetCard = null;

    void Awake()
    {        
        animator = GetComponent<Animator>();
        targetGroup = transform.Find("Group_Target/TargetCard");

        Transform materialGroup = transform.Find("Group_Material");

        int index = 0;

        // Collects Material_0, Material_1 and so on until the first missing index. With
        // Material_0, Material_1 and Material_3 present, the list holds only two slots.
        for (; ; )
        {
            Transform groupMaterial = materialGroup.Find("Material_" + index);
            if (groupMaterial != null)
            {
                materialGroupList.Add(groupMaterial);

                index++;
            }
            else
            {
                break;
            }
        }
    }

    public IEnumerator Show(CharKey targetKey, List<CharKey> materialCharkeyList)
    {
        gameObject.SetActive(true);

        // Stops any playback left over from an earlier Show before the cards are rebuilt.
        animator.StopPlayback();

        //targetCard
        if (targetKey != null)
        {
            // DestroyImmediate removes the child at once, so childCount drops and the loop ends.
            // Destroy is deferred to the end of the frame, so the count would not shrink and the
            // loop would never finish.
            while (targetGroup.childCount > 0)
            {
                DestroyImmediate(targetGroup.GetChild(0).gameObject);
            }

            GameObject objTargetCard = (GameObject)Instantiate(CardPrefab.gameObject);
            // Puts the new card on the slot's layer, so it is drawn with the rest of that slot.
            GlobalUtils.SetLayer(objTargetCard, targetGroup.gameObject.layer);

            m_transTargetCard = objTargetCard.transform;

            m_transTargetCard.parent = targetGroup;
            m_transTargetCard.localScale = Vector3.one;
            m_transTargetCard.localPosition = Vector3.zero;

            NPCCard npcCard = objTargetCard.GetComponent<NPCCard>();

            // The prefab may lack an NPCCard, so one is added before the key is assigned.
            if (null == npcCard)
            {
                npcCard = objTargetCard.AddComponent<NPCCard>();
            }

            npcCard.charKey = targetKey;

            npcCard.EnableTooltip(false);
            npcCard.UpdateUI();
        }
        else
        {
            ErrorBreakFunc();
            yield break;
        }

        if ((null != materialCharkeyList))
        {
            //materialCard
            UIPanel panelThisObject = gameObject.GetComponent<UIPanel>();
            int iDefaultPanelDepth = 32; // UIPanel default setting value         

            if (panelThisObject != null)
            {
                // Material card i gets depth base + i. With a panel depth of 10, cards 0, 1 and 2
                // get depths 11, 12 and 13, so each card draws above the panel and above the cards
                // before it.
                iDefaultPanelDepth = panelThisObject.depth + 1;
            }

            // Slots with no key are hidden, and keys beyond the slot count are ignored. With 5
            // slots and 3 keys, slots 0–2 are filled and slots 3–4 are deactivated.
            for (int i = 0; i < materialGroupList.Count; ++i)
            {
                if (i < materialCharkeyList.Count)
                {
                    materialGroupList[i].gameObject.SetActive(true);

                    while (materialGroupList[i].childCount > 0)
                    {
                        DestroyImmediate(materialGroupList[i].GetChild(0).gameObject);
                    }

                    GameObject objMaterialCard = (GameObject)Instantiate(CardPrefab.gameObject);
                    GlobalUtils.SetLayer(objMaterialCard, materialGroupList[i].gameObject.layer);

                    m_transTargetCard = objMaterialCard.transform;

                    m_transTargetCard.parent = materialGroupList[i];
                    m_transTargetCard.localScale = Vector3.one;
                    m_transTargetCard.localPosition = Vector3.zero;

                    UIPanel panelMaterialDepth = objMaterialCard.GetComponent<UIPanel>();
                    if (panelMaterialDepth == null)
                    {
                        panelMaterialDepth = objMaterialCard.AddComponent<UIPanel>();
                    }
                    panelMaterialDepth.depth = i + iDefaultPanelDepth;

                    NPCCard npcCard = objMaterialCard.GetComponent<NPCCard>();

                    if (null == npcCard)
                    {
                        npcCard = objMaterialCard.AddComponent<NPCCard>();
                    }

                    npcCard.charKey = materialCharkeyList[i];
                    npcCard.EnableTooltip(false);
                    npcCard.UpdateUI();
                }
                else
                {
                    materialGroupList[i].gameObject.SetActive(false);
                }
            }

            SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_ANI, false);

            animator.Play("UI_NpcUpgrade00");

            playingAnimation = true;
            // Yields one frame at a time until OnAnimationEnd clears the flag. If that never
            // happens, the coroutine never ends and the panel stays active.
            while (playingAnimation)
            {
                yield return null;
            }

            gameObject.SetActive(false);
        }
        else
        {
            ErrorBreakFunc();
            yield break;
        }
    }

    /// <summary>
    /// Nothing in these files calls this method, yet it is the only thing that ends the wait loop
    /// in Show.
    /// </summary>
    void OnAnimationEnd()
    {
        playingAnimation = false;
    }

    /// <summary>
    /// Clears the wait flag and hides the panel. Show uses it for both kinds of missing input.
    /// </summary>
    private void ErrorBreakFunc()
    {
        playingAnimation = false;
        gameObject.SetActive(false);
    }
}
