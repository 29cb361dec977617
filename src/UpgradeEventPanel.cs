/*
 * Plays an upgrade result popup: it shows the target card and up to one card per material slot,
 * plays an animation, and may fill a three-segment gauge. Awake caches the slots, slider, bar
 * anchors and success labels, so it must run before Show. Show is a coroutine that hides the panel
 * only after both flags clear. `playingAnimation` is cleared by OnAnimationEnd or ErrorBreakFunc.
 * `isProgressEnd` is set by progressSlider, or directly when the target is already at max level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradeEventPanel : MonoBehaviour
{
	public Transform CardPrefab;
	public float ProgressHideTime;
	public float nextBarDeleyTime;
	public float progressFrame;
	public Transform GaugeSuccessGradeEffect;

	Animator animator;
	bool playingAnimation = false;

	UISlider processSlider;
	bool isProgressEnd= false;
	Transform[] ExplosionEffectPosition;

	GameObject m_objGroupSuccessIcon;

	Transform targetGroup;
	List<Transform> materialGroupList = new List<Transform>();
	Transform m_transTargetCard;
	
	void Awake ()
	{
		animator = GetComponent<Animator>();

		targetGroup = GameUtil.FindChildRecursiveType<Transform>( transform , "Group_Target/Target");
		Transform materialGroup = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Material");
		if( materialGroup != null )
		{
			int iCount = 0;
			// Collects Material_0, Material_1, … in order and stops at the first missing index, so
			// a gap in the numbering drops every later slot.
			while(true)
			{
				Transform logoSprite = GameUtil.FindChildRecursiveType<Transform>(materialGroup, "Material_"+iCount);
				if( logoSprite != null )
				{
					materialGroupList.Add(logoSprite);
					iCount++;
				}
				else
				{
					break;
				}
			}
		}
		processSlider = transform.FindChild("ProcessSlider").GetComponent<UISlider>();
		processSlider.value = 0f;
		

		{
			// One anchor per gauge segment; progressSlider indexes this by segment number 0–2.
			ExplosionEffectPosition = new Transform[3];
			for(int i=0;i<ExplosionEffectPosition.Length;i++)
			{
				ExplosionEffectPosition[i] = processSlider.transform.FindChild("Sprite_Bar"+i);
			}
		}
		m_objGroupSuccessIcon = transform.Find("Group_Success").gameObject;
		// Needs m_objGroupSuccessIcon assigned first, since the labels are searched under it.
		SetLabelString();
	}

	/// <summary>
	/// 랭크업 애니메션
	/// </summary>
	public IEnumerator Show(CharKey targetKey, List<CharKey> materialCharkeyList, int successIndex, bool SkillUp = false)
	{
		gameObject.SetActive(true);
		processSlider.gameObject.SetActive(false);
		animator.StopPlayback();


		//Target
		if( targetKey != null )
		{
			//이전 카드삭제
			while(targetGroup.childCount > 0)
			{
				GameObject.DestroyImmediate(targetGroup.GetChild(0).gameObject);
			}
			GameObject objTargetCard = GameObject.Instantiate(CardPrefab.gameObject) as GameObject;
			GlobalUtils.SetLayer(objTargetCard, targetGroup.gameObject.layer);
			m_transTargetCard = objTargetCard.transform;
			m_transTargetCard.parent = targetGroup;
			m_transTargetCard.localScale = Vector3.one;
			m_transTargetCard.localPosition = Vector3.zero;

			NPCCard npcCard = objTargetCard.GetComponent<NPCCard>();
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
			// A null target hides the panel and ends the coroutine before any animation starts.
			ErrorBreakFunc();
			yield break;
		}
		//materialList
		if( materialCharkeyList != null )
		{
			UIPanel panelThisObject = GetComponent<UIPanel>();
			// Material cards get their own UIPanel so each draws above the next. For example, a
			// panel depth of 10 gives the materials depths 11, 12 and 13. Without a UIPanel on
			// this object, the base depth is 32.
			int iDefaultPanelDepth = 32;
			if( panelThisObject != null )
			{
				iDefaultPanelDepth = panelThisObject.depth+1;
			}
			// Extra keys beyond the slot count are ignored, and slots without a key are hidden.
			for(int i =0;  i< materialGroupList.Count; i++)
			{
				if( i < materialCharkeyList.Count )
				{
					materialGroupList[i].gameObject.SetActive(true);

					//이전 카드삭제
					while(materialGroupList[i].childCount > 0)
					{
						GameObject.DestroyImmediate(materialGroupList[i].GetChild(0).gameObject);
					}
					GameObject objMaterialCard = GameObject.Instantiate(CardPrefab.gameObject) as GameObject;
					GlobalUtils.SetLayer(objMaterialCard, materialGroupList[i].gameObject.layer);
					// m_transTargetCard is reassigned here, so after the loop it refers to the
					// last material card.
					m_transTargetCard = objMaterialCard.transform;
					m_transTargetCard.parent = materialGroupList[i];
					m_transTargetCard.localScale = Vector3.one;
					m_transTargetCard.localPosition = Vector3.zero;

					UIPanel panelMaterialDepth = objMaterialCard.GetComponent<UIPanel>();
					if( panelMaterialDepth == null )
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
		}
		else
		{
			ErrorBreakFunc();
			yield break;
		}

		//Animation
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_ANI,false);
		animator.Play("UI_NpcUpgrade01");
		playingAnimation = true;

		//레벨이 끝까지 도달하지 않았다면 진행바 활성
		int iTargetLevel = targetKey.iLevel;
		int iMaxLevel = targetKey.maxLevel;
		if( iTargetLevel < iMaxLevel )
		{
			m_objGroupSuccessIcon.SetActive(true);
			// StartCoroutine runs progressSlider up to its first yield immediately, so
			// isProgressEnd is reset to false before the wait loop below checks it.
			StartCoroutine(progressSlider(successIndex));
		}
		else
		{
			m_objGroupSuccessIcon.SetActive(false);
			isProgressEnd = true;
		}
		
		while (playingAnimation)
			yield return null;

		while( !isProgressEnd)
			yield return null;
		
		gameObject.SetActive(false);
	}


	IEnumerator progressSlider(int _successIndex)
	{
		// Segment timing: with ProgressHideTime 3, nextBarDeleyTime 0.2 and progressFrame 0.05,
		// partProgressTime is 0.8. The step size below is then 0.0625, so a third of the bar takes
		// 6 steps (about 0.3 s).
		float partProgressTime = (ProgressHideTime/3) - nextBarDeleyTime;
		processSlider.gameObject.SetActive(true);
		processSlider.value = 0f;
		float barValue = 1f/3f;

		int processCount = 0;
		// Simplifies to progressFrame / partProgressTime per step.
		float framePerValue = barValue /(partProgressTime/progressFrame)*3;

		isProgressEnd = false;
		while( processCount < 3 )
		{
			
			yield return new WaitForSeconds(nextBarDeleyTime);
			// Targets are 1/3, then 2/3, then exactly 1 for the last segment, so float error
			// cannot leave the bar short.
			float nextMaxValue = barValue+(barValue*processCount);
			if( processCount == 2 )
			{
				nextMaxValue = 1;
			}
			// Segments 0 through successIndex fill; later ones only wait out the same time. A
			// successIndex of 0 fills one segment and 2 fills all three.
			if( processCount <= _successIndex )
			{
				while( nextMaxValue > processSlider.value )
				{
					// Steps are not clipped to the target, so the value can pass a segment
					// boundary.
					processSlider.value += framePerValue;
					yield return new WaitForSeconds(progressFrame);
				}

				if( GaugeSuccessGradeEffect != null )
				{
					Transform explosionParent = processSlider.transform;
					float width = explosionParent.FindChild("Foreground").GetComponent<UISprite>().width * processSlider.value;
					Vector3 explosionPosition = ExplosionEffectPosition[processCount].position;
					// Spawns the success effect at that segment's bar anchor on the UI_1 layer,
					// parented to the slider.
					ObjectManager.instance.CreateParticle(GaugeSuccessGradeEffect, explosionPosition, Quaternion.identity , explosionParent , true , LayerMask.NameToLayer("UI_1"));
				}
			}
			else
			{
				yield return new WaitForSeconds(partProgressTime);
				yield return new WaitForSeconds(progressFrame);
			}
			processCount++;
		}
		// Holds the finished gauge for one second before letting Show close the panel.
		yield return new WaitForSeconds(1f);
		isProgressEnd = true;
		processSlider.gameObject.SetActive(false);
	}
	
	void OnAnimationEnd()
	{
		playingAnimation = false;
	}
	void ErrorBreakFunc()
	{
		// Clears the animation flag as well, so nothing waiting on it stays blocked.
		playingAnimation = false;
		gameObject.SetActive(false);
	}

	void SetLabelString()
	{
		// Fills the three success-grade labels under Group_Success with localized UI strings.
		UILabel labelSuccess = GameUtil.FindChildRecursiveType<UILabel>( m_objGroupSuccessIcon.transform , "Label_Success");
		GameUtil.SetLabelText( labelSuccess , StringManager.GetUIString( eUIString.UISTRING_UPGRADE_SUCCESS));

		UILabel labelGreat = GameUtil.FindChildRecursiveType<UILabel>( m_objGroupSuccessIcon.transform , "Label_Great");
		GameUtil.SetLabelText( labelGreat , StringManager.GetUIString( eUIString.UISTRING_UPGRADE_SUCCESS_GREAT));

		UILabel labelPerfect = GameUtil.FindChildRecursiveType<UILabel>( m_objGroupSuccessIcon.transform , "Label_Perfect");
		GameUtil.SetLabelText( labelPerfect , StringManager.GetUIString( eUIString.UISTRING_UPGRADE_SUCCESS_PERFECT));
	}
}
