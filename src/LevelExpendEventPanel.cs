/*
 * Plays a card upgrade animation that shows one target card and a row of material cards, then
 * hides the panel. Awake collects the material slots once. Show, run as a coroutine, rebuilds the
 * cards, starts the animation and waits until OnAnimationEnd clears playingAnimation. A null
 * target or material list hides the panel through ErrorBreakFunc and ends the coroutine early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelExpendEventPanel : MonoBehaviour
{
	public Transform CardPrefab;

	// member
	Animator animator;
	bool playingAnimation = false;
	Transform targetGroup;
	Transform m_transTargetCard = null;
	List<Transform> materialGroupList = new List<Transform>();

	void Awake()
	{
		animator = this.GetComponent<Animator>();
		// 一進來就先抓 HierarchyPath
		targetGroup = transform.Find("Group_Target/TargetCard");
		Transform materialBase = transform.Find("Group_Material");

		int iCardIndex = 0;
		// Slots must be numbered from 0 without gaps, because the first missing index ends the
		// scan. With Material_0, Material_1 and Material_3 present, only two slots are collected.
		while (true)
		{
			Transform materialSlot = materialBase.Find("Material_" + iCardIndex);
			if (materialSlot != null)
			{
				materialGroupList.Add(materialSlot);
				++iCardIndex;
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// The coroutine does not finish until OnAnimationEnd is called, so the caller's yield on it
	/// waits for the whole animation.
	/// </summary>
	public IEnumerator Show(CharKey targetKey, List<CharKey> materialCharkeyList)
	{
		this.gameObject.SetActive(true);
		animator.StopPlayback();

		// target
		if( targetKey != null )
		{
			// DestroyImmediate makes childCount drop on each pass. A deferred destroy would leave
			// the count unchanged and keep this loop spinning.
			while (targetGroup.childCount > 0)
			{
				DestroyImmediate(targetGroup.GetChild(0).gameObject);
			}

			GameObject objTargetCard = (GameObject)Instantiate(CardPrefab.gameObject);
			
			GlobalUtils.SetLayer(objTargetCard, targetGroup.gameObject.layer);
			m_transTargetCard = objTargetCard.transform;
			
			m_transTargetCard.parent = targetGroup;
			m_transTargetCard.localScale = Vector3.one;
			m_transTargetCard.localPosition = Vector3.zero;

			NPCCard npcCard = objTargetCard.GetComponent<NPCCard>();
			if (npcCard == null)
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

		// material
		if(materialCharkeyList != null)
		{
			UIPanel panelThisObject = transform.GetComponent<UIPanel>();
			// Depth 32 is used when the panel has no UIPanel. Each material card gets the base
			// depth plus its slot index, so a panel depth of 10 gives slots 0, 1 and 2 depths 11,
			// 12 and 13.
			int iDefaultPanelDepth = 32;
			if (panelThisObject != null)
			{
				iDefaultPanelDepth = panelThisObject.depth + 1;
			}
			
			for (int i = 0; i < materialGroupList.Count; ++i)
			{
				// Slots beyond the key count are hidden, and keys beyond the slot count are
				// ignored.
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
					if (npcCard == null)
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
		}
		else
		{
			ErrorBreakFunc();
			yield break;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_ANI, false);
		animator.Play("UI_NpcUpgrade00");
		playingAnimation = true;
		// Yields one frame at a time. If OnAnimationEnd is never called, the panel stays active.
		while (playingAnimation)
		{
			yield return null;
		}

		this.gameObject.SetActive(false);
	}

	void OnAnimationEnd()
	{
		playingAnimation = false;
	}

	void ErrorBreakFunc()
	{
		playingAnimation = false;
		this.gameObject.SetActive(false);
	}
}
