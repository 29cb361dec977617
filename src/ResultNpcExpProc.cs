/*
 * Shows one hero or NPC on a result screen, with its portrait, level, name and experience gauge,
 * and animates the experience gained. SetListItem works out the table type, fills the labels and
 * sets the gauge to the current progress. It then either starts FillExpProc or sets up the tooltip
 * straight away. FillExpProc waits, gets the gauge distance in level units from GetExpUpPoint, and
 * moves the slider in small steps. Each wrap past 1.0 counts a level-up: the coroutine updates the
 * CharKey's level, replays the level tween and respawns the effect. At the end it adds the gained
 * EXP to the CharKey object passed in, sets the exact gauge, and sets the tooltip.
 */
using UnityEngine;
using System.Collections;

public class ResultNpcExpProc : MonoBehaviour {

	/// <summary>
	/// Total time for the whole gauge animation. The per-step increment is divided by it, so a
	/// larger value animates more slowly.
	/// </summary>
	public float m_fExpProcSeconds;
	/// <summary>
	/// Wait before the gauge starts moving.
	/// </summary>
	public float m_fProcessDelay;

	TableType m_kTableType;
	CharKey m_kCurrCharkey = null;

	GameDataHero m_kHeroData = null;
	NPCData		 m_kNpcData = null;


	UISprite m_spritePortrait = null;		// 캐릭터 초상을 위한 Sprite

	UILabel  m_labelLevel = null;			// Level 표시를 위한 Label
	TweenScale m_tweenLevelLabelAnim = null;// LabelLevel 의 Tween 에니메이션

	UILabel  m_labelName = null;			// 이름 표시를 위한 Label

	UILabel  m_labelLevelUp = null;			// Level up 라벨
	GameObject m_objLevelUp= null;			// Level up 라벨의 활성화를 위한 오브젝트

	UISlider m_sliderExp = null;			// 경험치 표시를 위한 게이지
	UILabel m_labelSliderPer=null;			//경험치를 표시하기 위한 퍼센트 Label

	Transform m_transEffectGroup = null;	// 이펙트 그룹 Tr

	Transform m_transLevelUp = null;

	// 위치 저장용 변수들
	Vector3 m_LabelNamePos = Vector3.zero;
	/// <summary>
	/// Both positions are captured in Awake so that ShowExpSlider can restore them after moving the
	/// labels.
	/// </summary>
	Vector3 m_LabelLevelPos = Vector3.zero;

	// 획득한 경험치
	int m_iGetExp;

	// 레벨업시 출력될 이펙트, Slot 쪽에서 이펙트를 생성해준다...
	Transform m_transLevelUpEffectPrefab=null;


	void Awake()
	{
		m_spritePortrait = GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Sprite_Portrait");
		
		m_labelLevel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Level");
		// The TweenScale sits on the same Label_Level object as the level label.
		m_tweenLevelLabelAnim = GameUtil.FindChildRecursiveType<TweenScale>(this.transform, "Label_Level");
		
		m_transLevelUp = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Label_LevelUp");


		m_labelName = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Name");
		
		m_labelLevelUp = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_LevelUp");
		GameUtil.SetLabelText(m_labelLevelUp, StringManager.GetUIString(eUIString.UISTRING_INGAME_LEVELUP));
		if(m_labelLevelUp != null)
		{
			m_objLevelUp = m_labelLevelUp.gameObject;
		}
		if(m_objLevelUp != null)
		{	
			// The level-up label stays hidden until FillExpProc records the first level-up.
			m_objLevelUp.SetActive(false);
		}
		
		m_sliderExp = GameUtil.FindChildRecursiveType<UISlider>(this.transform, "Slider");
		m_labelSliderPer = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Slider/Label_Per");
		
		m_transEffectGroup = GameUtil.FindChildRecursiveType<Transform>(this.transform, "GroupEffect");

		
		m_LabelNamePos = m_labelName.transform.localPosition;
		m_LabelLevelPos = m_labelLevel.transform.localPosition;
	}

	public void SetListItem(CharKey kCharkey, int getExp, Transform transLevelUpEffectPrefab = null)
	{
		if(kCharkey == null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		// Hero 인지 Npc 인지 는 이미 결정된 정보이므로 참조를 바로 가져온다.
		m_kTableType = GameFramework.Instance.GetTableType((uint)kCharkey.TableID);

		if(m_kTableType != TableType._Hero && m_kTableType != TableType._NPC)
		{
			DestroyImmediate(gameObject);
			return;
		}

		m_iGetExp = getExp;
		m_transLevelUpEffectPrefab = transLevelUpEffectPrefab;


		if(kCharkey != null)
		{
			m_kCurrCharkey = kCharkey;

			string strNpcIcon = string.Empty;
			int iLevel = 0;

			string strKeyName = string.Empty;
			float fProgress = 0.0f;

			if (m_kTableType == TableType._Hero)
			{
				// The hero entry is looked up by TableID. FillExpProc rewrites the level part of
				// that ID on level-up, so the ID carries the level. The name shown is the user's
				// nickname plus the hero label.
				if(GameFramework.Instance._HeroTable.GetData((uint)m_kCurrCharkey.TableID, out m_kHeroData))
				{
					iLevel = m_kHeroData.Level;
					
					strNpcIcon = m_kHeroData.Prefabs;
					
					strKeyName = RecvGlobalValue.g_strUserNickName 
						+ "("+StringManager.GetUIString(eUIString.UISTRING_HERO)+")";
					
					fProgress = GameUtil.CalculateHeroExpRatio(iLevel, m_kCurrCharkey.EXP);
				}
				else
				{
					DestroyImmediate(gameObject);
					return;
				}
			}
			else
			{
				if(GameFramework.Instance._NPCTable.GetDataFromTableID(m_kCurrCharkey.TableID, out m_kNpcData))
				{
					iLevel = m_kCurrCharkey.iLevel;
					
					strNpcIcon = m_kNpcData.GetPrefabs(0);
					strKeyName = NameStringTable.GetNameString(m_kNpcData.iNameCode);
					
					// An NPC at or above its maxLevel shows a full gauge without calling the ratio
					// function.
					if(iLevel >= m_kCurrCharkey.maxLevel)
					{
						fProgress = 1.0f;
					}
					else
					{
						fProgress = GameUtil.CalculateNPCExpRatio(iLevel,
						                                               m_kCurrCharkey.maxLevel,
						                                               m_kCurrCharkey.grade,
						                                               m_kCurrCharkey.EXP);
					}
				}
				else
				{
					DestroyImmediate(gameObject);
					return;
				}
			}

			GameUtil.SetUISprite(m_spritePortrait, strNpcIcon);
			GameUtil.SetLabelText(m_labelLevel, GameUtil.GetLevelString(iLevel, false));
			GameUtil.SetLabelText(m_labelName, strKeyName);
			
			if(m_sliderExp != null)
			{
				m_sliderExp.value = fProgress;

				// The animation runs only when the gained EXP is positive. With no slider, or no
				// gain, the tooltip is set at once and the CharKey's EXP is left unchanged.
				if(m_iGetExp > 0)
				{
					StartCoroutine(FillExpProc());
				}
				else
				{
					SetTooltip();
				}
			}
			else
			{
				SetTooltip();
			}
			
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

	public void SliderOnChange()
	{
		// Compares iLevel against the type's level cap. At or above it the label shows the full
		// text; otherwise it shows a rounded percent, e.g. 0.456 → 46%.
		bool isMax =
			(m_kCurrCharkey.iLevel >= GetMaxLevel()) ? true : false;

		if(m_sliderExp != null)
		{
			if(isMax == true)
			{
				GameUtil.SetLabelText(m_labelSliderPer, StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_LIFEISFULL));
			}
			else
			{
				GameUtil.SetLabelText(m_labelSliderPer, System.Convert.ToInt32(m_sliderExp.value * 100) + "%");
			}
		}
	}

	IEnumerator FillExpProc()
	{
		// One step lasts one frame at the target rate, e.g. 1/60 ≈ 0.0167 s at 60.
		float fFrameRate = 1.0f / Application.targetFrameRate;

		yield return new WaitForSeconds(m_fProcessDelay);
		
		// 적용할 레벨의 변수
		int iStartLevel =
			(m_kTableType == TableType._Hero) ? m_kHeroData.Level : m_kCurrCharkey.iLevel;
		
		// 올려야 할 경험치 량을 얻어온다(%)
		float fExpUpPoint = GetExpUpPoint();
		// 슬라이더 진행 전개를 위한 임시 변수
		float fSliderUpValue = (fExpUpPoint * fFrameRate) / m_fExpProcSeconds;
		
		int iMaxLevel =0;
		if (m_kTableType == TableType._Hero)
		{ iMaxLevel = GameUtil.GetGlobalHeroMaxLevel(); }
		else
		{ iMaxLevel = m_kCurrCharkey.maxLevel; }
		
		bool bOverMaxLevel = false;
		
		// A character already at the cap skips the loop; only the final EXP update and the gauge
		// recompute happen.
		if(iStartLevel >= iMaxLevel)
		{
			bOverMaxLevel = true;
		}
		
		while(fExpUpPoint > 0.0f)
		{
			//레벨업할 경험치가 없거나 이미 최대 레벨에 도달해 있으면 루프 종료
			if(bOverMaxLevel == true)
			{ break; }
			
			// The last step is clamped to what remains, so the total distance is never overshot.
			if(fExpUpPoint - fSliderUpValue <= 0.0f)
			{
				fSliderUpValue = fExpUpPoint;
			}
			
			yield return new WaitForSeconds(fFrameRate);
			
			// 게이지 값 표시
			float fSliderValue = m_sliderExp.value + fSliderUpValue;
			
			// 레벨이 다름
			if (fSliderValue > 1.0f)
			{
				// The integer part is the number of levels gained this step. For example, 0.99 +
				// 0.0125 = 1.0025 gives 1 level and a gauge of 0.0025. Exactly 1.0 is not above
				// 1.0, so it stays full with no level-up.
				int iLevelUpValue = (int)fSliderValue;
				
				fSliderValue -= iLevelUpValue;
				iStartLevel += iLevelUpValue;

				// 최대 레벨에 도달한 경우 레벨과 게이지를 최대로 고정
				if ( iStartLevel >= iMaxLevel )
				{
					iStartLevel = iMaxLevel;
					fSliderValue = 1.0f;
					bOverMaxLevel = true;
				}

				if(m_kTableType == TableType._Hero)
				{
					if(GameManager.instance != null)
					{
						GameManager.instance.player.DoOnlyFX_Levelup();
					}
					
					// 영웅은 기본 테이블의 ID에서 레벨 정보만 업데이트 시키면 되고
					// NPC는 실제 데이터의 레벨만 바꿔주면 됨
					m_kCurrCharkey.TableID = 
						(m_kCurrCharkey.TableID - GameUtil.GetLevel(m_kCurrCharkey.TableID))
							+ iStartLevel;
				}
				else
				{
					m_kCurrCharkey.iLevel = iStartLevel;
				}
				
				GameUtil.SetLabelText(m_labelLevel, GameUtil.GetLevelString(iStartLevel, false));
				
				if(m_objLevelUp != null)
				{
					m_objLevelUp.SetActive(true);
				}
				
				if(m_tweenLevelLabelAnim != null)
				{
					m_tweenLevelLabelAnim.ResetToBeginning();
					m_tweenLevelLabelAnim.PlayForward();
				}
				
				//Effect
				while (m_transEffectGroup.childCount > 0)
				{
					DestroyImmediate(m_transEffectGroup.GetChild(0).gameObject);
				}
				
				if(m_transLevelUpEffectPrefab != null && m_transEffectGroup != null)
				{
					Transform transEffect = ObjectManager.instance.CreateParticle(m_transLevelUpEffectPrefab, 
					                                                           m_transEffectGroup.position, 
					                                                           m_transEffectGroup.rotation,
																				m_transEffectGroup,
					                                                           false, 
					                                                           m_transEffectGroup.gameObject.layer);
				}
			}

			m_sliderExp.value = fSliderValue;
			
			fExpUpPoint -= fSliderUpValue;
		}
		
		// 정확한 경험치를 적용해주는 처리 (프레임에 의한 유실값 처정해줌)
		m_kCurrCharkey.EXP += m_iGetExp;
		
		float fProgress = 0.0f;
		
		if (m_kTableType == TableType._Hero) 
		{fProgress = GameUtil.CalculateHeroExpRatio(iStartLevel, m_kCurrCharkey.EXP);}
		else
		{
			if (bOverMaxLevel)
			{
				fProgress = 1.0f;
			}
			else
			{
				fProgress = GameUtil.CalculateNPCExpRatio(iStartLevel,
				                                          m_kCurrCharkey.maxLevel,
				                                          m_kCurrCharkey.grade,
				                                          m_kCurrCharkey.EXP);
			}
		}
		
		
		
		m_sliderExp.value = fProgress;

		SetTooltip();
	}

	/// <summary>
	/// The tooltip is set up only when the row has a BoxCollider, and a SlotIcon is added if the
	/// row has none. Heroes get player data assembled from GameFramework; NPCs use the CharKey.
	/// </summary>
	private void SetTooltip()
	{
		// SlotIcon 컴포넌트 설정
		BoxCollider boxCollider = transform.GetComponent<BoxCollider>();
		if(boxCollider != null)
		{
			SlotIcon slotIcon = transform.GetComponent<SlotIcon>();
			if(slotIcon == null)
				slotIcon = gameObject.AddComponent<SlotIcon>();
			
			if (m_kTableType == TableType._Hero)
			{
				AIPlayerData playerData = new AIPlayerData();
				
				playerData._bodyKey = GameFramework.Instance.PlayerKey;
				playerData._supplyCharList = GameFramework.Instance.supplyCharList;
				playerData._partList = GameFramework.Instance.supplyPartsList;
				playerData._EquipParts = GameFramework.Instance.EquipParts;
				
				slotIcon.UpdateTooltipInfo(playerData, false, null, true, false);
			}
			else
			{
				slotIcon.UpdateTooltipInfo(m_kCurrCharkey, false, null, true, false);
			}
		}
	}

	/// <summary>
	/// Returns the gauge distance in level units, with position = (level − 1) + progress. It scans
	/// levels from the start upward for the one whose EXP range holds the new total, capping at the
	/// maximum. Example: level 3 at 0.4 is position 2.4; landing on level 5 at 0.25 is position
	/// 4.25; the result is 1.85. It returns 0 at the cap or when no level matches.
	/// </summary>
	private float GetExpUpPoint()
	{
		float fResult= 0.0f;
		
		if(m_kCurrCharkey != null)
		{
			int iStartLevel = 0;
			float fProgress = 0.0f;
			int iMaxLevel = 0;
			
			if (m_kTableType == TableType._Hero)
			{
				iStartLevel = m_kHeroData.Level;
				
				fProgress = GameUtil.CalculateHeroExpRatio(iStartLevel, m_kCurrCharkey.EXP);
				iMaxLevel = GameUtil.GetGlobalHeroMaxLevel();
			}
			else
			{
				iStartLevel = m_kCurrCharkey.iLevel;
				
				fProgress = GameUtil.CalculateNPCExpRatio(iStartLevel, 
				                                           m_kCurrCharkey.maxLevel,
				                                          m_kCurrCharkey.grade, 
				                                          m_kCurrCharkey.EXP);
				
				iMaxLevel = m_kCurrCharkey.maxLevel;
			}
			
			
			
			if(iStartLevel >= iMaxLevel)
			{
				return 0.0f;
			}
			
			float fPrivStartLevelProgress = fProgress + (iStartLevel-1);
			int iCurrExp = m_kCurrCharkey.EXP + m_iGetExp;
			
			for(int i = iStartLevel; i <= iMaxLevel; ++i)
			{
				int iBeforLevel = i;
				int iNextLevel = i + 1;
				
				TargetEXP beforTargetExp;
				if(GameFramework.Instance._TargetEXPTable.GetData((uint)iBeforLevel, out beforTargetExp))
				{
					TargetEXP nextTargetExp;
					if(GameFramework.Instance._TargetEXPTable.GetData((uint)iNextLevel, out nextTargetExp))
					{
						float fBforExp = 0.0f;
						float fNextExp = 0.0f;
						float fCurrProgRate = 0.0f;
						
						if (m_kTableType == TableType._Hero) 
						{
							fBforExp = beforTargetExp.HeroExp;
							fNextExp= nextTargetExp.HeroExp;
							fCurrProgRate = GameUtil.CalculateHeroExpRatio(iBeforLevel, iCurrExp);
						}
						else
						{
							// NPC thresholds are chosen per grade, so grade must be 1 or more to
							// index Exps.
							fBforExp = beforTargetExp.Exps[m_kCurrCharkey.grade-1];
							fNextExp= nextTargetExp.Exps[m_kCurrCharkey.grade-1];
							fCurrProgRate = GameUtil.CalculateNPCExpRatio(iBeforLevel, 
															   m_kCurrCharkey.maxLevel, 
															   m_kCurrCharkey.grade, 
															   iCurrExp);
						}
						
						if((fBforExp <= iCurrExp && fNextExp > iCurrExp) || iBeforLevel >= iMaxLevel)
						{
							if(iBeforLevel >= iMaxLevel)
							{
								// At the cap, the position is iMaxLevel, a full gauge on the top
								// level; e.g. a cap of 30 gives 30.
								fCurrProgRate = iMaxLevel;
							}
							else
							{
								fCurrProgRate += iBeforLevel-1;
							}
							
							fResult = fCurrProgRate - fPrivStartLevelProgress;
							
							break;
						}
					}
				}
			}
			
		}
		
		return fResult;
	}

	public void SetSliderGaugeImg(string spriteName)
	{
		if(m_sliderExp != null)
		{
			// The slider's foreground must be a UISprite for the sprite name to be set.
			UISprite sliderSprite = m_sliderExp.foregroundWidget as UISprite;
			sliderSprite.spriteName = spriteName;
		}
	}

	/// <summary>
	/// A hidden gauge moves the name and level labels to y = 0, and showing it restores the saved
	/// positions. The level-up label is toggled only for a level-up that did not start at the cap.
	/// </summary>
	public void ShowExpSlider(bool isShow, bool isLevelUp, bool isBerforMax)
	{
		m_sliderExp.gameObject.SetActive(isShow);
		m_transEffectGroup.gameObject.SetActive(isShow);

		if((isLevelUp == true) && 
			(isBerforMax == false))
		{
			m_transLevelUp.gameObject.SetActive(isShow);
		}

		if(isShow == true)
		{
			m_labelName.transform.localPosition = m_LabelNamePos;
			m_labelLevel.transform.localPosition = m_LabelLevelPos;
		}
		else
		{
			m_labelName.transform.localPosition = new Vector3(m_LabelNamePos.x, 0.0f, m_LabelNamePos.z);
			m_labelLevel.transform.localPosition = new Vector3(m_LabelLevelPos.x, 0.0f, m_LabelLevelPos.z);
		}
	}

	/// <summary>
	/// Heroes share a global cap, while each NPC uses its own CharKey maxLevel.
	/// </summary>
	private int GetMaxLevel()
	{
		int maxLevel = 0;

		if(m_kTableType == TableType._Hero)
		{
			maxLevel = GameUtil.GetGlobalHeroMaxLevel();
		}
		else
		{
			maxLevel = m_kCurrCharkey.maxLevel;
		}

		return maxLevel;
	}
}
