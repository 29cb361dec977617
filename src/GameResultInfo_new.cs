/*
 * Builds and drives the end-of-dungeon result panel: on success it fills a reward grid with item,
 * gold and NPC cards, and on failure it shows only the fail buttons. Both cases show hero and
 * party experience bars. Awake caches child widgets by path and empties the template grids, then
 * Start fills them from GameManager and RecvGlobalValue state and runs the tutorial chain for
 * normal dungeons. The button handlers (Restart, New, CloseCallBack and the fail callbacks) first
 * give a stage-clear cut scene one chance to play, re-entering themselves when it ends. They then
 * write the next stage and difficulty into shared static state and change scene. A second chain,
 * TutorialStep, sends tutorial end flags or starts a guided tutorial, and re-runs itself after a
 * short delay until no stage applies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GameResultInfo_new : MonoBehaviour
{
	// Result Title Effect
	public	Transform	m_transRewardEffect;

	/// <summary>
	/// Prefab cloned for Gold and Item rewards; rewardNPC below is cloned for NPC rewards, which
	/// carry an NPCCard instead of an item icon.
	/// </summary>
	public GameObject rewardItem;
	public GameObject rewardNPC;
	public Transform m_transResultTitleEffect;
	/// <summary>
	/// Seconds ShowTitleEffect waits before spawning the title particle; WaitForSeconds counts
	/// scaled time, so the wait does not end while Time.timeScale is zero.
	/// </summary>
	public float m_fTitleEffectDelay;

	// Party List
	public GameObject m_objPartyListItemPrefab;

	// Level Effect
	public Transform m_transHeroLevelUpEffectPrefab;
	public Transform m_transPartyLevelUpEffectPrefab;

	/// <summary>
	/// Cached in Awake from Group_Button/Button_ToNext and left null when that child is missing;
	/// Start only toggles it when it was found.
	/// </summary>
	private GameObject toNextStageButton;
	/// <summary>
	/// Colliders of the navigation buttons: enabled in Start and disabled before every scene change
	/// or panel open, so NGUI ignores further taps once one handler has started leaving.
	/// </summary>
	public List<BoxCollider> GotoButtonBoxCollider;

	private Transform	m_transGoldEvent;
	private Transform	m_transExpEvent;
	private UILabel		m_labelGoldEventRate;
	private UILabel		m_labelExpEventRate;

	// Button group
	private GameObject	m_objButtonGroup_Success;
	private GameObject	m_objButtonGroup_Fail;

	private UIGrid		m_gridRewardItem;
	private UIGrid		m_gridRewardEffect;
	private UILabel		m_labelHeroExp;
	private UILabel		m_labelPartyExp;
	/// <summary>
	/// Hero experience bar; it gets the same fill duration and delay as the first party bar (see
	/// SetPartyExpGroup).
	/// </summary>
	private ResultNpcExpProc	m_kHeroExpProc;
	private UIGrid		m_gridPartyExpList;
	
	/// <summary>
	/// Prefab cloned by each Start*Tutorial method; the clone's GameResultGuide becomes
	/// tutorial_guide.
	/// </summary>
	public GameObject m_guide;
	/// <summary>
	/// One TutorialProgress step is built per entry, in list order, so the list's length sets the
	/// number of steps in the first-play tutorial.
	/// </summary>
	public List<GameObject> tutorialPointButton;

	public List<GameObject> tutorialNpcSlotPointButton1;

	public List<GameObject> tutorialHeroStatusPointButton;
	/// <summary>
	/// StartLobbyStatusTutorial appends null placeholders to this list, and those entries persist
	/// on the component after the call.
	/// </summary>
	public List<GameObject> tutorialLobbyPointButton;
	GameResultGuide tutorial_guide;
	/// <summary>
	/// Set once any guided tutorial is started; EndTutorial and NextTutorial do nothing while it is
	/// false.
	/// </summary>
	bool tutorialuse = false;
	private bool	m_bIsThemeClearTutorial = false;
	/// <summary>
	/// Must be set before Send_Packet_FreeTutorial is called, because that method returns at once
	/// while this is None; Recv_Packet_FreeTutorial resets it to None after every reply.
	/// </summary>
	private TutorialType freeTutoriayType;
	/// <summary>
	/// Starts as Count, a value no branch here tests for, so until TutorialStep assigns a type,
	/// OnClickHeroStatus and OnClickPartyStatus skip EndTutorial and New calls it.
	/// </summary>
	private TutorialType tutoType = TutorialType.Count;
	/// <summary>
	/// Uniform local scale given to each instantiated reward card under the reward grid.
	/// </summary>
	private float rewardItem_size = 0.47f;
	/// <summary>
	/// Set by CloseCallBack once it commits to leaving, so a repeated close press returns early
	/// instead of running the navigation twice.
	/// </summary>
	private bool m_bCloseStage = false;
	
  /// <summary>
  /// Objects toggled together by the A key in Update, along with the PickMarkCamera.
  /// </summary>
  public GameObject[] UICameraTest;
  bool ViewToggle = false;

  /// <summary>
  /// One-shot flag for CheckCutScene: only the first button handler may trigger a stage-clear cut
  /// scene; the re-entry after the scene ends sees true and proceeds.
  /// </summary>
  bool checkedCutScene = false;
  /// <summary>
  /// Handler to re-invoke when the cut scene finishes; OnCheckCutScene calls it once and clears it.
  /// </summary>
  CutScene.callbackVoid callbackReturnEnd_ = null;		

	void Awake()
	{
		// All lookups go by fixed child paths under this panel, so renaming a child in the prefab
		// leaves the matching field null.
		m_gridRewardItem = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Reward/RewardList/Grid");
		m_gridRewardEffect = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Reward/RewardList/Grid_RewardEffect");
		m_labelHeroExp = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Group_Exp/Label_HeroExp");
		m_labelPartyExp = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Group_Exp/Label_NPCExp");
		m_kHeroExpProc = GameUtil.FindChildRecursiveType<ResultNpcExpProc>(transform, "Group_Party/Group_HeroExp");
		m_gridPartyExpList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Party/Group_PartyGrid");
		m_transGoldEvent = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/Group_Event/Group_GoldEvent");
		m_transExpEvent = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/Group_Event/Group_ExpEvent");
		// The rate labels are searched under the event groups just found, so these two lines
		// depend on the two lookups above succeeding.
		m_labelGoldEventRate = GameUtil.FindChildRecursiveType<UILabel>(m_transGoldEvent, "Label_EventRate");
		m_labelExpEventRate = GameUtil.FindChildRecursiveType<UILabel>(m_transExpEvent, "Label_EventRate");

        Transform transToNext = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_ToNext");
        if (transToNext != null)
        {
            toNextStageButton = transToNext.gameObject;
        }

		if(m_gridRewardItem != null)
		{
			// DestroyImmediate is required here: Destroy is deferred to the end of the frame, so
			// childCount would never drop and this loop would not end. The grids are emptied so
			// Start can add exactly one child per reward.
			while(m_gridRewardItem.transform.childCount > 0)
				DestroyImmediate(m_gridRewardItem.transform.GetChild(0).gameObject);
		}
		if(m_gridRewardEffect != null)
		{
			while(m_gridRewardEffect.transform.childCount > 0)
				DestroyImmediate(m_gridRewardEffect.transform.GetChild(0).gameObject);
		}
		// The party grid is cleared the same way, since SetPartyExpGroup instantiates one list
		// item per party member into it.
		if(m_gridPartyExpList != null)
		{
			while(m_gridPartyExpList.transform.childCount > 0)
				DestroyImmediate(m_gridPartyExpList.transform.GetChild(0).gameObject);
		}
		
		Transform transButtonSuccess = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button");
		if(transButtonSuccess != null)
			m_objButtonGroup_Success = transButtonSuccess.gameObject;

		Transform transButtonFail = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button_Fail");
		if(transButtonFail != null)
			m_objButtonGroup_Fail = transButtonFail.gameObject;

		// 길드 던전 다시도
		if(GameFramework.Instance.IsGuildDungeon)
		{
			// In a guild dungeon the replay button under the success group is hidden; the lookup
			// result is used without a null check, so the prefab must contain that path.
			Transform transButtonReplay = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_Replay");
			transButtonReplay.gameObject.SetActive(false);
		}

		// Runs last in Awake because it reads m_transGoldEvent and m_transExpEvent, which are
		// assigned above.
		SetLabelString();
	}


	// Use this for initialization
	void Start ()
	{
		// Registers the panel with the framework, then clears active effects before the result UI
		// starts spawning its own particles.
		GameFramework.Instance.Panel_add(gameObject);
        GameManager.instance.AllClearEffect();

		tutorialuse = false;

		// Navigation colliders are enabled before anything else so the buttons work even on the
		// early-return path below.
		SetGotoButton(true);
		// Experience rewards are shown for both clear and fail; on fail SetPartyExpGroup scales
		// them by the wave-based ratio.
		SetPartyExpGroup();

		bool bIsGameClear = GameManager.instance.m_bIsDungeonClear;

		if(bIsGameClear)
		{
			if(m_objButtonGroup_Success != null)
				m_objButtonGroup_Success.SetActive(true);
			if(m_objButtonGroup_Fail != null)
				m_objButtonGroup_Fail.SetActive(false);

			float fTotalTime = 0f;
			
			//만약 던전 클리어 타임이  0 이라면
			//그 원인은 LapTimerForPVP가 동작하지 않았던 경우이니
			//마지막 웨이브 시간이라도 넣어준다.
			float fWaveLapTime = GameManager.instance.fClearLapTime;

			// fTotalTime starts at zero, so this always takes the final wave lap time from
			// GameManager.
			if(fTotalTime == 0)
				fTotalTime = fWaveLapTime;

			// Both running totals are zeroed here on every clear, whether or not any rewards
			// follow.
			RecvGlobalValue.g_iGetGold = 0;
			RecvGlobalValue.g_iBuffPrice = 0;
			// With no rewards the panel only gets its title, camera pause and title effect; the
			// next-stage button, reward grid, tutorial chain and event labels below are all
			// skipped.
			if (GameManager.instance.rewardList.Count <= 0)
			{
				SetTitle(bIsGameClear);
				RecvGlobalValue.PauseCameraMove();
				RecvGlobalValue.g_bMainSceneShowLevelReward = true;
				StartCoroutine(ShowTitleEffect());
				return;
			}

			StageData kStageTable;
			if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out kStageTable))
			{
				if (toNextStageButton != null)
				{
					// Normal dungeons hide the next-stage button only on a last stage with no
					// following dungeon. Other dungeon types hide it on any last stage, and
					// otherwise show it only when the special-dungeon schedule reports the next
					// dungeon as open.
					if (kStageTable.dungeonType == DungeonType.Normal)
					{
						if (kStageTable.iLastStage > 0 && kStageTable.NextDungeon1 <= 0)
						{
							toNextStageButton.SetActive(false);
						}
					}
					else
					{
						if (kStageTable.iLastStage > 0)
						{
							toNextStageButton.SetActive(false);
						}
						else
						{
							toNextStageButton.SetActive(RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(kStageTable.NextDungeon1));
						}
					}
				}
			}

			int iItemEquipCount = 0;
			// Each reward produces one card in m_gridRewardItem and one label Label_i in
			// Grid_RewardName, matched by the index i, so reward order decides which label is
			// used.
			for (int i = 0; i < GameManager.instance.rewardList.Count; i++)
			{
				RewardInfo rewardInfo = GameManager.instance.rewardList[i];
				GameObject objItem;

				if (rewardInfo.type == RewardType.NPC)
				{
					objItem = (GameObject)Instantiate(rewardNPC);
                    // NPC cards get their drag-scroll and collider turned on so they can be
                    // touched and scrolled inside the list; item cards are left as the prefab sets
                    // them.
                    objItem.GetComponent<UIDragScrollView>().enabled = true;
                    objItem.GetComponent<BoxCollider>().enabled = true;
				}
				else
				{
					objItem = (GameObject)Instantiate(rewardItem);
				}

				Transform transItem = objItem.transform; 
				transItem.parent = m_gridRewardItem.transform;
				transItem.localPosition = Vector3.zero;
				transItem.localScale = new Vector3(rewardItem_size, rewardItem_size, rewardItem_size);
				
				//초기화
				UILabel ItemName = GameUtil.FindChildRecursiveType<UILabel>(transItem, "UILabel_Name");
				// The card's own name label is cleared; the visible reward name is written to the
				// separate Label_i found below.
				GameUtil.SetLabelText(ItemName, string.Empty);

				UISprite imgItem = null;
				Transform imgIcon = transItem.Find("UISprite");
				if(imgIcon != null)
				{
					imgItem = imgIcon.GetComponent<UISprite>();
				}

				// Searched from the panel root with the reward index in the path; with more
				// rewards than pre-placed labels, a later index finds no label.
				UILabel objRewardName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/RewardList/Grid_RewardName/Label_" + i.ToString());

				switch (rewardInfo.type)
				{
				case RewardType.Gold:
					{
						// Event multiplier for gold, where zero or negative means no event. For
						// example, value 1000 with g_EventGold 1.5 becomes 1500, and with
						// g_EventGold 0 it stays 1000. RoundToInt rounds halves to the even
						// integer. The scaled amount is written back into the reward entry.
						float eventGoldRatio = RecvGlobalValue.g_EventGold <= 0 ? 1 : RecvGlobalValue.g_EventGold;
						rewardInfo.value = Mathf.RoundToInt(rewardInfo.value * eventGoldRatio);

						GameUtil.SetLabelText(objRewardName, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2)+"\\n"+rewardInfo.value.ToString("N0"));
						// imgItem is used without a null check, so the reward prefab must have a
						// child named UISprite.
						imgItem.spriteName = "Gold_1";
						imgItem.SetDimensions(120, 92);
						transItem.Find("Sprite_Grade").GetComponent<UISprite>().spriteName = string.Empty;

						if(m_gridRewardEffect != null)
						{
							// Gold gets no particle, so an empty object stands in. This keeps one
							// child per reward in the effect grid, as Item and NPC rewards have,
							// and Reposition then keeps the effects lined up with their cards.
							GameObject fakeReward = new GameObject();
							fakeReward.transform.parent = m_gridRewardEffect.transform;
						}
					}
					break;
				case RewardType.Item:
					{
						// Flags the hero menu button as having new content, because an item was
						// gained.
						SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Hero] = true;
						ItemKey itemKey = new ItemKey();
						itemKey.TableID = rewardInfo.value;
						itemKey.attribute = rewardInfo.propertyType;
						string itemName = string.Empty;
						int itemGrade = 1;

						// The table type is chosen from the reward's table ID; an ID with no
						// matching table, or a failed lookup, falls back to showing the raw ID as
						// the name.
						TableType type = GameFramework.Instance.GetTableType((uint)rewardInfo.value);

						switch (type)
						{
						case TableType._Accesory:
							{
								AccessoryData kData;
								if (GameFramework.Instance._AccessoryTable.GetData((uint)rewardInfo.value, out kData))
								{
									imgItem.spriteName = kData.IconImage;
									itemName = kData.Name;
									itemGrade = kData.Grade;

									// Counts accessories in these four slot numbers toward
									// iItemEquipCount; armor counts only for slot 0, and weapons
									// for slots 1 and 2.
									if(kData.SlotNo == 5 ||
									   kData.SlotNo == 6 ||
									   kData.SlotNo == 3 ||
									   kData.SlotNo == 4)
									{
										++iItemEquipCount;
									}
								}
								else
								{
									itemName = rewardInfo.value.ToString();
								}
							}
							break;
						case TableType._Armor:
							{
								ArmorData kData;
								if (GameFramework.Instance._ArmorTable.GetData((uint)rewardInfo.value, out kData))
								{
									// Only armor copies its table attribute value into the tooltip
									// key; the other item types keep the default bonus.
									itemKey.propertyValueBonus = kData.AttributeValue;
									imgItem.spriteName = kData.IconImage;
									itemName = kData.Name;
									itemGrade = kData.Grade;

									if(kData.SlotNo == 0)
										++iItemEquipCount;
								}
								else
								{
									itemName = rewardInfo.value.ToString();
								}
							}
							break;
						case TableType._Weapon:
							{
								WeaponData kData;
								if (GameFramework.Instance._WeaponTable.GetData((uint)rewardInfo.value, out kData))
								{
									imgItem.spriteName = kData.IconImage;
									itemName = kData.Name;
									itemGrade = kData.Grade;

									if(kData.SlotNo == 1 ||
									   kData.SlotNo == 2)
									{
										++iItemEquipCount;
									}
								}
								else
								{
									itemName = rewardInfo.value.ToString();
								}
							}
							break;
						default:
							{
								itemName = rewardInfo.value.ToString();
							}
							break;
						}

						// Wraps the name in the grade's NGUI colour code and closes it with [-],
						// so the colour applies to the name only.
						GameUtil.SetLabelText(objRewardName, GameUtil.GetItemGradeColorForNGUILabel(itemGrade) + itemName + "[-]");
						transItem.Find("Sprite_Grade").GetComponent<UISprite>().spriteName = GameUtil.GetItemGradeSprite(itemGrade);

						// The tooltip is fed the ItemKey built above, which holds the table ID,
						// attribute and, for armor, the bonus value.
						imgItem.GetComponent<SlotIcon>().UpdateTooltipInfo(itemKey, false, null, true, false);

						//던전 클리어일 경우 이펙트 생성
						if(m_gridRewardEffect != null && m_transRewardEffect != null)
						{
							Transform transRewardEffect = ObjectManager.instance.CreateParticle(m_transRewardEffect,
																								m_gridRewardEffect.transform.position,
																								m_gridRewardEffect.transform.rotation,
																								m_gridRewardEffect.transform,
																								false,
																								m_gridRewardEffect.gameObject.layer);
							transRewardEffect.parent = m_gridRewardEffect.transform;
						}
					}
					break;
				case RewardType.NPC:
					{
						// Flags the troop menu button as having new content, because an NPC was
						// gained.
						SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;
						CharKey charKey = new CharKey();
						charKey.TableID = rewardInfo.value;
						// Builds a display-only CharKey from the NPC table ID: grade, max level
						// and attribute are all derived from that ID. Enchant, EXP and the flags
						// are left at starting values.
						charKey.genericID = 9999;
						charKey.iLevel = rewardInfo.iLevel;
						charKey.maxLevel = GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(charKey.TableID));
						charKey.attribute = NPCUtil.GetPropertyTypeFromUniqueID(NPCUtil.GetUniqueFromNPCTableID(charKey.TableID));
						charKey.grade = NPCUtil.GetGradeFromTableID(charKey.TableID);
						charKey.enchant = 0;
						charKey.Equip = false;
						charKey.EXP = 0;
						charKey.isNew = false;
						charKey.bMain = false;
						charKey.skillLevel = 1;	//보상상자에서는 스킬레벨 1
						NPCData kData;

						// Only a positive table ID with a table entry gets its level-1 active
						// skill attached; the name label is cleared either way, because the
						// NPCCard draws its own details.
						if (charKey.TableID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out kData))
						{
							int iSkillTableID = GameUtil.GetSkillTableIDFromSkillLevel(kData.ActiveSkillID, charKey.skillLevel, kData.iTableID);
							if (iSkillTableID > 0)
							{
								charKey.equipSkills.Add(iSkillTableID);
							}
							GameUtil.SetLabelText(objRewardName, string.Empty);
						}

						NPCCard npcCard = objItem.GetComponent<NPCCard>();

						if (npcCard == null)
						{
							// The NPC prefab may lack an NPCCard, so one is added before the key
							// is assigned and the card redraws.
							npcCard = objItem.AddComponent<NPCCard>();
						}

						npcCard.charKey = charKey;
						npcCard.UpdateUI();

						if(m_gridRewardEffect != null && m_transRewardEffect != null)
						{
							Transform transRewardEffect = ObjectManager.instance.CreateParticle(m_transRewardEffect,
							                                                                    m_gridRewardEffect.transform.position,
							                                                                    m_gridRewardEffect.transform.rotation,
							                                                                    m_gridRewardEffect.transform,
							                                                                    false,
							                                                                    m_gridRewardEffect.gameObject.layer);
							transRewardEffect.parent = m_gridRewardEffect.transform;
						}
					}
					break;
				}
			}

			// One action event is raised with the total number of counted equipment drops, not one
			// event per item.
			if(iItemEquipCount > 0)
			{
				ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, iItemEquipCount, 0, 0, 0);
			}
			
			// Reposition runs after every card is parented, so the grid lays out all rewards in
			// one pass.
			m_gridRewardItem.Reposition();

			if(m_gridRewardEffect != null)
			{
				m_gridRewardEffect.Reposition();
			}

			// The tutorial chain runs only after clearing a normal dungeon with at least one
			// reward.
			if (kStageTable.dungeonType == DungeonType.Normal)
			{
				TutorialStep();
			}

			// Event banners stay hidden unless their global multiplier is positive, which matches
			// the zero-or-negative means-no-event rule used for scaling.
			if(RecvGlobalValue.g_EventGold > 0)
			{
				m_transGoldEvent.gameObject.SetActive(true);
				m_labelGoldEventRate.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_EVENT_RATE), RecvGlobalValue.g_EventGold.ToString());
			}

			if(RecvGlobalValue.g_EventExp > 0)
			{
				m_transExpEvent.gameObject.SetActive(true);
				m_labelExpEventRate.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_EVENT_RATE), RecvGlobalValue.g_EventExp.ToString());
			}
		}
		else
		{
			if(m_objButtonGroup_Success != null)
				m_objButtonGroup_Success.SetActive(false);
			if(m_objButtonGroup_Fail != null)
				m_objButtonGroup_Fail.SetActive(true);
		}

		// Reached on fail and on a clear with rewards; the empty-reward path above does the same
		// three steps itself.
		SetTitle(bIsGameClear);
		
		RecvGlobalValue.PauseCameraMove();
		
		RecvGlobalValue.g_bMainSceneShowLevelReward = true;
		StartCoroutine(ShowTitleEffect());
	}

	void StageFailCutSceneNextFunc()
	{
		PanelType panelType;

		// After a failure cut scene, dungeon mode returns to the dungeon list panel and every
		// other mode returns to the PVP panel.
		if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
		{
			panelType = PanelType.DungeonList;
		}
		else
		{
			panelType = PanelType.PVP;
		}

		GameFramework.Instance.NextMainPanelfunc(panelType, false);
	}

	/// <summary>
	/// Used when no failure cut scene fires; it hands off to the GameResultGuide on GameManager's
	/// guide object, if one exists.
	/// </summary>
	void NonCutSceneNextFunc()
	{
		if(GameManager.instance.m_guide != null)
		{
			GameResultGuide gameResultGuide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
			if(gameResultGuide != null)
			{
				gameResultGuide.ShowGameOverNextPanel();
			}
		}
	}

	IEnumerator ShowTitleEffect()
	{
		// Without the EffectPosition child the coroutine ends at once and no title effect is
		// shown.
		Transform transTitleEffectPosition = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Title/EffectPosition");
		if(transTitleEffectPosition == null)
			yield break;

		yield return new WaitForSeconds(m_fTitleEffectDelay);

		// If the panel was deactivated during the delay, no particle is spawned.
		if(gameObject.activeInHierarchy == false)
			yield break;

		// 타이틀 이펙트 생성
		if(m_transResultTitleEffect != null)
		{
			// The particle is parented to EffectPosition and placed in that object's layer, so the
			// UI camera that draws the title also draws it.
			ObjectManager.instance.CreateParticle(m_transResultTitleEffect,
			                                      transTitleEffectPosition.position,
			                                      transTitleEffectPosition.rotation,
			                                      transTitleEffectPosition,
			                                      true,
			                                      transTitleEffectPosition.gameObject.layer);
		}

		yield break;
	}

	void SetGotoButton(bool _enable)
	{
		// A null or empty list is allowed and leaves every button untouched.
		if(GotoButtonBoxCollider != null && GotoButtonBoxCollider.Count > 0)
		{
			for(int i = 0; i < GotoButtonBoxCollider.Count; i++)
				GotoButtonBoxCollider[i].enabled = _enable;
		}
	}

	void SetPartyExpGroup()
	{
		int iHeroExpBonus = 0;
		int iNpcExpBonus = 0;

		// 던전 실패일때 경험치 보상
		float fPecent = 1.0f;

		// Experience multiplier from the event rate; zero or negative counts as 1.
		float eventExpRatio = RecvGlobalValue.g_EventExp <= 0 ? 1 : RecvGlobalValue.g_EventExp;
		// On a failed run only a share of the reward is paid: one global ratio after one cleared
		// wave, another after two, and a third for any other count, including zero.
		if (!GameManager.instance.m_bIsDungeonClear)
		{
			if(GameManager.instance.WaveClearCount == 1)
			{
				fPecent = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_1);
			}
			else if(GameManager.instance.WaveClearCount == 2)
			{
				fPecent = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_2);
			}
			else
			{
				fPecent = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio);
			}
		}

		RewardData rewardData;

		if(GameFramework.Instance._RewardTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out rewardData))
		{
			// For example, iHeroExp 200, fPecent 0.5 and eventExpRatio 2 give 200. Convert.ToInt32
			// rounds halves to even, so 0.5 becomes 0 and 1.5 becomes 2. If the reward table has
			// no row for the stage, both bonuses stay 0.
			iHeroExpBonus = Convert.ToInt32(rewardData.iHeroExp * fPecent * eventExpRatio);
			iNpcExpBonus = Convert.ToInt32(rewardData.iNpcExp * fPecent * eventExpRatio);
		}

		string fmt = StringManager.GetUIString(eUIString.UISTRING_INGAME_RESULT_EXP);
		GameUtil.SetLabelText(m_labelHeroExp, string.Format(fmt, iHeroExpBonus.ToString("N0")));
		GameUtil.SetLabelText(m_labelPartyExp, string.Format(fmt, iNpcExpBonus.ToString("N0")));

		// ExpBarSetting
		float fPartyExpProcSeconds = -1f;
		float fPartyExpProcDelay = -1f;

		if(m_objPartyListItemPrefab != null && RecvGlobalValue.g_listStartDungeonPartyOldKey.Count > 0 )
		{
			// Sorts the shared list in place so the main NPC's bar comes first; List.Sort is not
			// stable, so the order of the other members may change.
			RecvGlobalValue.g_listStartDungeonPartyOldKey.Sort(SortExpListByMainNpc);

			for(int i = 0; i < RecvGlobalValue.g_listStartDungeonPartyOldKey.Count; i++)
			{
				GameObject objItem = (GameObject)Instantiate(m_objPartyListItemPrefab);
				Transform transItem = objItem.transform;
				transItem.parent = m_gridPartyExpList.transform;
				transItem.localScale = Vector3.one;

				ResultNpcExpProc kItem = transItem.GetComponent<ResultNpcExpProc>();
				if(kItem != null)
				{
					// Each party member gets the same NPC bonus; the item animates from the
					// member's old key using the party level-up effect.
					kItem.SetListItem(RecvGlobalValue.g_listStartDungeonPartyOldKey[i], iNpcExpBonus, m_transPartyLevelUpEffectPrefab);
					if(fPartyExpProcSeconds < 0f)
					{
						fPartyExpProcSeconds = kItem.m_fExpProcSeconds;
						fPartyExpProcDelay = kItem.m_fProcessDelay;
					}
				}
				else
				{
					// Prefab copies without a ResultNpcExpProc are removed at once, so the grid
					// only lays out real bars.
					DestroyImmediate(objItem);
				}
			}

			m_gridPartyExpList.Reposition();
		}

		if(m_kHeroExpProc != null)
		{
			// Hero, Party의 경험치 progress 설정은 동일하게 한다.
			if(fPartyExpProcSeconds >= 0f)
			{
				m_kHeroExpProc.m_fExpProcSeconds = fPartyExpProcSeconds;
				m_kHeroExpProc.m_fProcessDelay = fPartyExpProcDelay;
			}

			// The hero bar animates from the player's pre-dungeon key and uses the hero level-up
			// effect prefab.
			m_kHeroExpProc.SetListItem(RecvGlobalValue.g_kStartDungeonPlayerOldCharkey, iHeroExpBonus, m_transHeroLevelUpEffectPrefab);
		}

		return;
	}

	// 경험치 리스트에서 메인 NPC를 맨 선두로 끌어올림.
	int SortExpListByMainNpc(CharKey a, CharKey b)
	{
		// Any key whose genericID matches the main NPC sorts before the other key; keys that do
		// not match compare as equal.
		if(a.genericID == RecvGlobalValue.g_iMainNpc)
		{
			return -1;
		}

		if(b.genericID == RecvGlobalValue.g_iMainNpc)
		{
			return 1;
		}

		return 0;
	}

	#region CutScene

	/// <summary>
	/// Returns true only on the first call and only when CutScene.CheckFire reports that a
	/// stage-clear scene fired. In that case the caller must stop, and OnCheckCutScene later
	/// re-invokes the stored handler. Every later call returns false.
	/// </summary>
	private bool CheckCutScene(CutScene.callbackVoid callbackReturnEnd)
	{
		if(checkedCutScene == true)
		{
			return false;
		}

		checkedCutScene = true;

		callbackReturnEnd_ = callbackReturnEnd;

		return CutScene.CheckFire(CutSceneTable.FireCondition.StageClear, OnCheckCutScene);
	}


	private void OnCheckCutScene()
	{
		if(callbackReturnEnd_ != null)
		{
			// The field is cleared after the call; because checkedCutScene is already true, the
			// re-invoked handler does not trigger another scene.
			callbackReturnEnd_();
			callbackReturnEnd_ = null;
		}
	}

	#endregion

	public void Restart()
	{
		// If a cut scene starts, the panel is hidden and this method runs again from
		// OnCheckCutScene when the scene ends.
		if(CheckCutScene(Restart) == true)
		{
			GameFramework.Instance.Panel_close("Hide", PanelType.None);
			return;
		}

		// EndTutorial runs before leaving so any active guided tutorial sends its end flag or
		// advances.
		SetGotoButton(false);
		EndTutorial();
		
		RecvGlobalValue.ResumeCameraMove();

		// Opens the dungeon list in area view, ready to start; CloseCallBack sets ready to false
		// instead.
		DungeonMapPanel.isArea = true;
		DungeonMapPanel.isReady = true;

		// After a last-stage run, the map opens at the next story stage's difficulty when it
		// differs from the current one. A final stage with no successor opens at Max. The flag is
		// reset so this runs only once.
		if (DungeonMapPanel.isLastStagePlay)
		{
			StageData table = RecvGlobalValue.g_kStartDungeonTable;

			if (table.dungeonType == DungeonType.Normal)
			{
				if (table.NextDungeon1 > 0)
				{
					StageData storyStageTable;

					if (GameFramework.Instance._StageTable.GetData((uint)table.NextDungeon1, out storyStageTable))
					{
						if (storyStageTable.iStageDifficulty != table.iStageDifficulty)
						{
							DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)storyStageTable.iStageDifficulty;
						}
					}
				}
				else if (table.iLastStage > 0)
				{
					DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
				}
			}

			DungeonMapPanel.isLastStagePlay = false;
		}

		// ResumeCameraMove is called both before and after the scene change request.
		GameFramework.Instance.GotoScene("SceneDungeonList", false, false);

		RecvGlobalValue.ResumeCameraMove();
	}

	public void New()
	{
		if(CheckCutScene(New) == true)
		{
			GameFramework.Instance.Panel_close("Hide", PanelType.None);
			return;
		}

		// Only the ForceInGame_06 tutorial advances its guide here; every other state ends the
		// tutorial through EndTutorial.
		if(tutoType == TutorialType.ForceInGame_06)
		{
			if(tutorial_guide != null)
			{
				tutorial_guide.NextTutorial();
			}
		}
		else
		{
			EndTutorial();
		}
		
		// If the stage info list is invalid, the player goes to the loading scene and no stage
		// selection is written.
		if(GameFramework.Instance.invalidStageInfoList())
		{
			GotoFirstScene();
			return;
		}

		SetGotoButton(false);
		
		if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
		{
			StageData nextStageTable;

			if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out nextStageTable))
			{
				// The next stage becomes the start stage, so later reads of g_iStartDungeonTableID
				// point at it.
				RecvGlobalValue.g_iStartDungeonTableID = (int)nextStageTable.StageNo;

				if (nextStageTable.dungeonType != DungeonType.Normal)
				{
					// The shared dictionary is keyed by category for special dungeons but by
					// difficulty value for normal dungeons, so both kinds of key live in one map.
					RecvGlobalValue.g_dicStartDungeonThemeAndStage[nextStageTable.Category] = (int)nextStageTable.StageNo;
				}
				else
				{
					if (DungeonMapPanel.isLastStagePlay && RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty != nextStageTable.iStageDifficulty)
					{
						DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)nextStageTable.iStageDifficulty;
					}

					// DifficultyValue follows the next stage only while it does not exceed
					// OpenVersion_EnableDifficulty, compared as integers; otherwise the selected
					// difficulty is kept.
					if ((int)DungeonMapPanel.DifficultyValue <= (int)DungeonMapPanel.OpenVersion_EnableDifficulty)
					{
						DungeonMapPanel.DifficultyValue = (DungeonDifficulty)nextStageTable.iStageDifficulty;
					}

					RecvGlobalValue.g_selectDungeonTheme = nextStageTable.Category;

					RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = (int)nextStageTable.StageNo;
				}
			}
		}
		else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1)
		{
			// 다음단계의 id가 0이면 테마선택창으로 이동
			Restart();
			return;
		}

		DungeonMapPanel.isArea = true;
		DungeonMapPanel.isReady = true;

		GameFramework.Instance.GotoScene("SceneDungeonList", false, false);

		RecvGlobalValue.ResumeCameraMove();
	}

	public void CloseStage()
	{
		// Both close paths call Panel_close with an empty tag, whereas the cut scene paths in
		// Restart and New pass Hide.
		GameFramework.Instance.Panel_close("", PanelType.None);
	}

	void OnButtonOK_FailMode()
	{
		GameFramework.Instance.Panel_close("", PanelType.None);
	}

	void CloseCallBack()
	{
		// Guild dungeons always return to the main scene; the cut scene check and stage
		// bookkeeping below are skipped.
		if (GameFramework.Instance.IsGuildDungeon == true)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);

			return;
		}

		if(m_bCloseStage)
			return;

		// When a cut scene fires, the panel is only deactivated, and this method runs again once
		// the scene ends.
		if(CheckCutScene(CloseCallBack) == true)
		{
			this.gameObject.SetActive(false);
			return;
		}

		SetGotoButton(false);

		// Set only after the cut scene check, so the re-entry from OnCheckCutScene is not blocked
		// by it.
		m_bCloseStage = true;

		DungeonMapPanel.isArea = true;
		// Unlike Restart, the dungeon list opens without the ready flag, and a boss-only final
		// stage also clears the area flag.
		DungeonMapPanel.isReady = false;

		if (DungeonMapPanel.isLastStagePlay)
		{
			StageData table = RecvGlobalValue.g_kStartDungeonTable;

			if (table.dungeonType == DungeonType.Normal)
			{
				// 다음 층 존재
				if (table.NextDungeon1 > 0)
				{
					StageData storyStageTable;

					if (GameFramework.Instance._StageTable.GetData((uint)table.NextDungeon1, out storyStageTable))
					{
                        if (storyStageTable.iStageDifficulty != table.iStageDifficulty)
                        {
                            // A next story stage on another difficulty switches both the selected
                            // and the opened difficulty to it; theme and start stage then follow
                            // that stage.
                            DungeonMapPanel.DifficultyValue = (DungeonDifficulty)storyStageTable.iStageDifficulty;
                            DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)storyStageTable.iStageDifficulty;
                        }

                        RecvGlobalValue.g_selectDungeonTheme = storyStageTable.Category;
                        
						RecvGlobalValue.g_iStartDungeonTableID = (int)storyStageTable.StageNo;
					}
				}
				// 다음층은 없지만 보스층은 존재
				else if (table.iLastStage == 1)
				{
					DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
					DungeonMapPanel.isArea = false;
				}

				// Always records the start stage under the current difficulty for normal dungeons.
				// If the next stage lookup fails, this is the stage just played.
				RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = RecvGlobalValue.g_iStartDungeonTableID;
			}
			else
			{
				StageData stageTable;

				// The next special dungeon is used only if its ID is positive, the schedule says
				// it is open, and its table row exists; all three must hold.
				if (table.NextDungeon1 > 0 && RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1) && GameFramework.Instance._StageTable.GetData((uint)table.NextDungeon1, out stageTable))
				{
					RecvGlobalValue.g_selectDungeonTheme = stageTable.Category;
					// Stores the next stage's ID under its category, and only when that next
					// dungeon is scheduled.
					RecvGlobalValue.g_dicStartDungeonThemeAndStage[stageTable.Category] = (int)stageTable.StageNo;
				}
            }
		}

		EndTutorial();
		GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
		RecvGlobalValue.ResumeCameraMove();
	}

	void CloseCallBack_Hide()
	{
		// Only deactivates the panel; nothing else is changed.
		this.gameObject.SetActive(false);
	}

	void CloseCallBack_Fail()
	{
		if (GameFramework.Instance.IsGuildDungeon == true)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);

			return;
		}
		
		// RecvGlobalValue::Close 처럼
		// 부모 게임오브젝트를 뜨게하는 형태일경우
		// 연출이 있을 경우는 연출부에서 처리 되는 쪽으로 변경한다.
		// 연출이 없을 경우는 기존 처리로 간다.
		this.gameObject.SetActive(false);

		// A fired failure cut scene later calls StageFailCutSceneNextFunc; if none fires, the
		// guide's game-over panel is shown at once.
		if(CutScene.CheckFireConditionDungeonFail(StageFailCutSceneNextFunc) == false)
		{
			NonCutSceneNextFunc();
		}
	}

	void GotoFirstScene()
	{
		GameFramework.Instance.GotoScene("SceneLoading", false, false);
	}

	void StartDungeon(int iTableID)
	{
		SetGotoButton(false);
		
		// success
		StageData kTable = null;
		// kTable is read without checking the lookup result, so iTableID must exist in the stage
		// table.
		GameFramework.Instance._StageTable.GetData((uint)iTableID, out kTable);
		if (kTable.SceneString != null)
		{
			GameFramework.Instance.GotoScene(kTable.SceneString, false, false);
		}
	}
	
	/// <summary>
	/// 튜토리얼 시작
	/// </summary>
	void StartTutorial()
	{
		// 튜토리얼을 시작했다.
		tutorialuse = true;

		List<TutorialProgress> objList = new List<TutorialProgress>();

		// 튜토리얼 항목 생성
		GameObject objTuto = (GameObject)Instantiate(m_guide);
		// GameObject.Find only finds active objects, so an active object named AnchorBottomRight
		// must exist in the scene when any tutorial starts.
		objTuto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		objTuto.transform.localScale = Vector3.one;
		tutorial_guide = objTuto.GetComponent<GameResultGuide>();
		
		for(int i = 0; i < tutorialPointButton.Count; i++)
		{
			TutorialProgress tuto = new TutorialProgress();

			tuto.TutorialIndex = i;
			tuto.button_Background = tutorialPointButton[i];
			// Every step of this tutorial gets the same start index; TutorialIndex gives each step
			// its position in the sequence.
			tuto.startDefineIndex = 425;

			// Steps 2 and 4 carry callbacks that show and later hide the panel with the first NPC
			// granted.
			if(i == 2)
			{
				tuto.nextStepFunc = ShowFirstGetNpc;
			}
			if(i == 4)
			{
				tuto.nextStepFunc = HideFirstGetNpc;
			}
			
			objList.Add(tuto);
		}
		
		// Starts at step 0 with type None, which is the tutoType TutorialStep sets before calling
		// this.
		tutorial_guide.SetTutorialProgress(objList, 0, TutorialType.None, null);
	}

	void ShowFirstGetNpc()
	{
		List<CharKey> npckeylist = new List<CharKey>();

		int levelref = GameFramework.Instance.PlayerKey.TableID;
		// Rebases the player's table ID to its level-1 row. For example, if GetLevel gives 5 for
		// table ID 1005, levelref becomes 1005 - 5 + 1 = 1001.
		levelref = levelref - GameUtil.GetLevel(levelref) + 1;
		
		StartRewardData data;
		if(GameFramework.Instance._StartRewardDataTable.GetData(levelref, out data))
		{
			// Shows the NPC from the third entry of that row's start NPC list, built at level 1;
			// if the row is missing, the panel opens with an empty list.
			npckeylist.Add(GameUtil.GetCharkeyInNpcTable(data.listStartNpcState[2].iTableID, 1, 0));
		}

		tutorial_guide.ShowGetNpcPanel(npckeylist);
	}
	
	void HideFirstGetNpc()
	{
		tutorial_guide.HideGetNpcPanel();
	}
	
	/// <summary>
	/// 다음 튜토리얼을 출력한다.
	/// </summary>
	public void NextTutorial()
	{
		// Does nothing until a tutorial has started or when the guide object is gone.
		if (tutorialuse == true)
		{
			if(tutorial_guide == null)
			{
				return;
			}
			
			tutorial_guide.NextTutorial();
		}
	}
	
	/// <summary>
	/// 던전결과 화면에서 넘어가는 NPC슬롯 튜토리얼
	/// </summary>
	void StartNPCSlotTutorial()
	{
		int stepIndex = 0;

		// Only the three slot-open tutorial types are handled; any other tutoType returns before a
		// guide object is created.
		if(tutoType == TutorialType.FirstNpcSlotOpen)
		{
			stepIndex = 654;
		}
		else if(tutoType == TutorialType.SecondNpcSlotOpen)
		{
			stepIndex = 706;
		}
		else if(tutoType == TutorialType.ThirdNpcSlotOpen)
		{
			stepIndex = 1001;
		}
		else
		{
			return;
		}
		
		tutorialuse = true;
		List<TutorialProgress> objList = new List<TutorialProgress>();
		
		// 튜토리얼 항목 생성
		GameObject objTuto = (GameObject)Instantiate(m_guide);
		objTuto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		objTuto.transform.localScale = Vector3.one;
		tutorial_guide = objTuto.GetComponent<GameResultGuide>();
		
		for(int i = 0; i < tutorialNpcSlotPointButton1.Count; i++)
		{
			TutorialProgress tuto = new TutorialProgress();

			tuto.TutorialIndex = i;
			tuto.button_Background = tutorialNpcSlotPointButton1[i];
			tuto.startDefineIndex = stepIndex;
			// Unlike the first-play tutorial, these steps ask for dimming.
			tuto.isDimmed = true;
			
			objList.Add(tuto);
		}
		
		tutorial_guide.SetTutorialProgress(objList, 0, tutoType, null);
	}
	
	/// <summary>
	/// 던전결과 화면에서 넘어가는 주인공 상태 창 튜토리얼
	/// </summary>
	void StartHeroStatusTutorial()
	{
		tutorialuse = true;
		
		List<TutorialProgress> objList = new List<TutorialProgress>();
		
		// 튜토리얼 항목 생성
		GameObject objTuto = (GameObject)Instantiate(m_guide);
		objTuto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		objTuto.transform.localScale = Vector3.one;
		tutorial_guide = objTuto.GetComponent<GameResultGuide>();
		
		for(int i = 0; i < tutorialHeroStatusPointButton.Count; i++)
		{
			TutorialProgress tuto = new TutorialProgress();

			tuto.TutorialIndex = i;
			tuto.button_Background = tutorialHeroStatusPointButton[i];
			tuto.startDefineIndex = 331;
			tuto.isDimmed = true;
			
			objList.Add(tuto);
		}
		
		// The tutorial type passed here is fixed to HeroStatus and does not change tutoType.
		tutorial_guide.SetTutorialProgress(objList, 0, TutorialType.HeroStatus, null);
	}

	void StartLobbyStatusTutorial(PanelType _panelType, TutorialType _tutorialType)
	{
		tutorialuse = true;
		
		List<TutorialProgress> objList = new List<TutorialProgress>();
		
		// 튜토리얼 항목 생성
		GameObject objTuto = (GameObject)Instantiate(m_guide);
		objTuto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		objTuto.transform.localScale = Vector3.one;
		tutorial_guide = objTuto.GetComponent<GameResultGuide>();

		int stepIndex = -1;

		switch(_panelType)
		{
		// Each handled panel picks a start index, and some append null placeholders so the step
		// list grows by one or two. The loop below fills those extra steps with this panel's own
		// buttons. Guild and Mail add no steps.
		case PanelType.NpcSkillLevelUp:
			stepIndex = 902;
			tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.Guild:
			stepIndex = 758;
			break;
		case PanelType.NpcEnchant:
			stepIndex = 790;
			tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.DungeonList:
			stepIndex = 805;
			tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.Mail:
			stepIndex = 812;
			break;
		case PanelType.Option:
			stepIndex = 935;
			tutorialLobbyPointButton.Add(null);
			tutorialLobbyPointButton.Add(null);
			break;
		}

		// An unhandled panel type leaves stepIndex at -1, and the guide object just created is
		// destroyed.
		if(stepIndex <= 0)
		{
			DestroyImmediate(tutorial_guide.gameObject);
			tutorial_guide = null;
		}
		
		for(int i = 0; i < tutorialLobbyPointButton.Count; i++)
		{
			TutorialProgress tuto = new TutorialProgress();

			tuto.TutorialIndex = i;
			tuto.button_Background = tutorialLobbyPointButton[i];

			// The second step points at the party status button for skill level-up and enchant,
			// and at the OK button for the dungeon list. An entry that is already set in the list
			// is overwritten when the button is found.
			if(i == 1)
			{
				if(_panelType == PanelType.NpcSkillLevelUp)
				{
					Transform transNpcStatus = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_PartyStatus");
					if(transNpcStatus != null)
					{
						tuto.button_Background = transNpcStatus.gameObject;
					}
				}
				else if(_panelType == PanelType.NpcEnchant)
				{
					Transform transNpcStatus = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_PartyStatus");
					if(transNpcStatus != null)
					{
						tuto.button_Background = transNpcStatus.gameObject;
					}
				}
				else if(_panelType == PanelType.DungeonList)
				{
					Transform transOk = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_OK");
					if(transOk != null)
					{
						tuto.button_Background = transOk.gameObject;
					}
				}
			}

			// The third step, when present, always points at the OK button.
			if(i == 2)
			{
				Transform transOK = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_OK");
				if(transOK != null)
				{
					tuto.button_Background = transOK.gameObject;
				}
			}

			tuto.startDefineIndex = stepIndex;
			tuto.isDimmed = true;
			
			objList.Add(tuto);
		}

		// Set true before the lobby tutorial begins; OnClickHeroStatus and OnClickPartyStatus set
		// it back to false.
		RecvGlobalValue.g_TutorialStap = true;

		tutorial_guide.SetTutorialProgress(objList, 0, _tutorialType, null);
	}
	
	void OnClickHeroStatus()
	{
		SetGotoButton(false);
		// Only the first-play tutorial, started with type None, is ended here; the slot and lobby
		// tutorials stay active while the status panel opens.
		if(tutoType == TutorialType.None)
		{
			EndTutorial();
		}

		RecvGlobalValue.ResumeCameraMove();
		// EndTutorial sets this flag true, so clearing it afterward leaves it false when the panel
		// opens.
		RecvGlobalValue.g_TutorialStap = false;
		SceneMain.OpenPanel(PanelType.HeroStatus);
	}
	
	void OnClickPartyStatus()
	{
		SetGotoButton(false);
		if(tutoType == TutorialType.None)
		{
			EndTutorial();
		}

		RecvGlobalValue.ResumeCameraMove();
		RecvGlobalValue.g_TutorialStap = false;
		SceneMain.OpenPanel(PanelType.PartyStatus);
	}
	
	void EndTutorial()
	{
		// The flag is set true whether or not a tutorial is in use.
		RecvGlobalValue.g_TutorialStap = true;

		// 튜토리얼을 실패하거나 혹은 튜토리얼을 정상적으로 끝냈다면
		if (tutorialuse == true)
		{
			RecvGlobalValue.g_TutorialStap = true;

			// If local data shows the guide's panel tutorial was never started, an end flag for
			// tutoType is sent and the guide advances in the reply callback; otherwise it advances
			// at once.
			if(LocalDataUtil.TutorialStart(tutorial_guide.tutorialPanelType) == false)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)tutoType, NextTutorial);
			}
			else
			{
				NextTutorial();
			}
		}
	}

    void Update()
    {
		// 테스트 
        if (Input.GetKeyUp(KeyCode.A))
        {
            ViewToggle = !ViewToggle;
			RecvGlobalValue.g_ViewTestCode = ViewToggle;
		
		   for (int i = 0; i < UICameraTest.Length; ++i)
			   UICameraTest[i].SetActive(ViewToggle);

		   PickMarkCamera.instance.gameObject.SetActive(ViewToggle);
        }

    }

	void SetTitle(bool bIsClear)
	{
		// Sets the title to the success or fail string according to the clear flag.
		UILabel uiTitle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Label_Title");

		if(bIsClear)
		{
			GameUtil.SetLabelText(uiTitle, StringManager.GetUIString(eUIString.UISTRING_GAMERESULT_SUCCESS));
		}
		else
		{
			GameUtil.SetLabelText(uiTitle, StringManager.GetUIString(eUIString.UISTRING_GAMERESULT_FAIL));
		}
	}
	
	IEnumerator TutorialStepSkipDelayCall()
	{
		// A short scaled-time wait before re-running TutorialStep, so the next tutorial stage is
		// evaluated after this one has sent its flags.
		yield return new WaitForSeconds(0.2f);
		TutorialStep();
	}
	
	/// <summary>
	/// Checks tutorial stages in a fixed order against the stage just cleared. If the stage equals
	/// a stage's unlock floor, it starts the guided tutorial. If the stage is past that floor, it
	/// sends the end flags and usually re-runs itself after a delay. If the stage is before the
	/// floor, it moves on to the next check.
	/// </summary>
	void TutorialStep()
	{
		// 0이면 테마 첫층이라는 뜻이다.
		uint tutodungeon = 0;
		StageData tabledate;
		
		// If the stage is not in the table, tutodungeon stays 0, which is below every positive
		// floor.
		if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out tabledate))
		{
			tutodungeon = tabledate.StageNo;
		}

		//무료 만땅이 아닐경우 하나는 무조건 패스 말고 아무거나.
		if(LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen) == false ||
		   LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1) == false)
		{
			// Either part of the first slot stage being incomplete enters this block; a stage
			// below the first floor falls through to the second slot stage checks.
			if(tutodungeon != RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot)
			{
				if(tutodungeon > RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot)
				{
					//무료조건을 뛰어 넘어 갔다면

					//전부다 팝업을 띄우지만 출력할게 없으니 끌수 밖에 없다.
					if(GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.FirstNpcSlotOpen, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.GetNPCInventory_1, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.Evolution, null);

						freeTutoriayType = TutorialType.GetNPCInventory_1;
						
						// Application.LoadLevel이 들어가는 동작은 던전 결과창이 종료 된 후에 이루어 져야한다.
						// Application.LoadLevel -> ScreenFader.FadeExcute > Time.timeScale = 1f; 가 들어 있기 때문에 
						// 던전결과창이 종료 된 후에 정지되어야 하는 구조이기 때문에 문제가 발생한다.
						StartCoroutine(TutorialStepSkipDelayCall());
						return;
					}
					
					//웹패킷을 쏴서 무조건 슬롯을 열어 준다.
					
					//튜토리얼이 다음 단계이지만 신규자가 아니라면 튜토리얼 진행하지 말고 강제로 수행하여야 한다.
					if(LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen) == false)
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.FirstNpcSlotOpen, null);
					}
					
					
					// Assigned before Send_Packet_FreeTutorial, which returns at once while the
					// type is None.
					freeTutoriayType = TutorialType.GetNPCInventory_1;
					if(LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1) == false)
					{
						Send_Packet_FreeTutorial(0);//무료지급시스템 튜토리얼
					}

					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.GetNPCInventory_1);
					
					if(LocalDataUtil.TutorialStart(TutorialType.Evolution) == false)
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.Evolution, null);
					}

					// The chain re-runs only when the cleared stage is also past the second floor;
					// otherwise it stops after granting the first stage.
					if (tutodungeon > RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot)
					{
						//다음단계의 튜토리얼을 수행하기 위해 딜레이 걸어준다.
						StartCoroutine(TutorialStepSkipDelayCall());
					}
					
					return;
				}
			}
			else//클리어한 층과 첫 무료 지급이 동일하다면
			{
				//전부다 팝업을 띄우지만 출력할게 없으니 끌수 밖에 없다.
				if(GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.FirstNpcSlotOpen, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.GetNPCInventory_1, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.Evolution, null);
					
					freeTutoriayType = TutorialType.GetNPCInventory_1;

					return;
				}
				
				// Launches the first slot-open tutorial; the level reward display is suppressed so
				// it does not overlap.
				SceneMain.g_bNeedPanelTutorial = true;
				RecvGlobalValue.g_TutorialStap = false;
				tutorialuse = true;
				tutoType = TutorialType.FirstNpcSlotOpen;
				StartNPCSlotTutorial();
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				return;
			}
		}
		if(LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen) == false ||
		   LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2) == false)
		{
			// The second slot stage mirrors the first, but its past-the-floor path always re-runs
			// the chain.
			if(tutodungeon != RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot)
			{
				if(tutodungeon > RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot)
				{
					//무료조건을 뛰어 넘어 갔다면
					//전부다 팝업을 띄우지만 출력할게 없으니 끌수 밖에 없다.
					if(GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.SecondNpcSlotOpen, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.GetNPCInventory_2, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.NpcUpgrade, null);
						
						StartCoroutine(TutorialStepSkipDelayCall());
						return;
					}
					
					//웹패킷을 쏴서 무조건 슬롯을 열어 준다.
					
					//튜토리얼이 다음 단계이지만 신규자가 아니라면 튜토리얼 진행하지 말고 강제로 수행하여야 한다.
					if(LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen) == false)
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.SecondNpcSlotOpen, null);
					}
					
					
					freeTutoriayType = TutorialType.GetNPCInventory_2;
					if(LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2) == false)
					{
						Send_Packet_FreeTutorial(1);//무료지급시스템 튜토리얼
					}

					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.GetNPCInventory_2);
					
					if(LocalDataUtil.TutorialStart(TutorialType.NpcUpgrade) == false)
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.NpcUpgrade, null);
					}

					StartCoroutine(TutorialStepSkipDelayCall());
					
					return;
				}
			}
			else//클리어한 층과 첫 무료 지급이 동일하다면
			{
				//전부다 팝업을 띄우지만 출력할게 없으니 끌수 밖에 없다.
				if(GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.SecondNpcSlotOpen, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.GetNPCInventory_2, null);
					// The matching-floor, already-maxed case ends one more tutorial type here than
					// the past-the-floor case.
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.NpcUN_FusionCannotSellStep, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.NpcUpgrade, null);
					
					freeTutoriayType = TutorialType.GetNPCInventory_2;
					return;
				}
				
				SceneMain.g_bNeedPanelTutorial = true;
				RecvGlobalValue.g_TutorialStap = false;
				tutorialuse = true;
				tutoType = TutorialType.SecondNpcSlotOpen;
				StartNPCSlotTutorial();
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				return;
			}
		}
		// The third slot stage has no inventory-maximum check: past the floor it ends two tutorial
		// types and re-runs, and at the floor it starts the slot tutorial.
		if(LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_3) == false)
		{
			if(tutodungeon != RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot)
			{
				if(tutodungeon > RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot)
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ThirdNpcSlotOpen, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.NpcSourceGain1, null);
					
					StartCoroutine(TutorialStepSkipDelayCall());
					
					return;
				}
			}
			else//클리어한 층과 첫 무료 지급이 동일하다면
			{
				SceneMain.g_bNeedPanelTutorial = true;
				RecvGlobalValue.g_TutorialStap = false;
				tutorialuse = true;
				tutoType = TutorialType.ThirdNpcSlotOpen;
				StartNPCSlotTutorial();
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				return;
			}
		}
		// From here the stages form an else-if chain, so at most one of the PartyStatus,
		// ForceInGame_02 and ForceInGame_05 stages is handled per run.
		if(LocalDataUtil.TutorialStart(TutorialType.PartyStatus) == false)
		{
			// Any stage above 1 skips the first-play tutorial by ending it and re-running; stages
			// 0 and 1 start it.
			if(tutodungeon > 1)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.PartyStatus, null);
				StartCoroutine(TutorialStepSkipDelayCall());
			}
			else
			{
				SceneMain.g_bNeedPanelTutorial = true;
				tutorialuse = true;
				tutoType = TutorialType.None;
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				StartTutorial();
			}
		}
		else if(LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02) == false)
		{
			// At the skill level-up floor, a player whose ForceMain_02 is already done gets both
			// flags ended; otherwise the lobby tutorial starts. Stages below the floor do nothing.
			if (tutodungeon == RecvGlobalValue.g_iForceTutorialStageForSkillLevelUp)
			{
				if(LocalDataUtil.TutorialStart(TutorialType.ForceMain_02))
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_02, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_02, null);
				}
				else
				{
					SceneMain.g_bNeedPanelTutorial = true;
					
					tutorialuse = true;
					tutoType = TutorialType.ForceInGame_02;
					StartLobbyStatusTutorial(PanelType.NpcSkillLevelUp, TutorialType.ForceInGame_02);
					RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				}
			}
			else if (tutodungeon > (uint)RecvGlobalValue.g_iForceTutorialStageForSkillLevelUp)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_02, null);
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_02, null);

				StartCoroutine(TutorialStepSkipDelayCall());
			}
		}
		else if(LocalDataUtil.TutorialStart(TutorialType.ForceInGame_05) == false)
		{
			// Same pattern for the enchant floor, except the skip is decided by whether the
			// NpcEnchant tutorial is done.
			if (tutodungeon == RecvGlobalValue.g_iForceTutorialStageForNpcEnchant)
			{
				if(LocalDataUtil.TutorialStart(TutorialType.NpcEnchant))
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_05, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_06, null);
				}
				else
				{
					SceneMain.g_bNeedPanelTutorial = true;
					
					tutorialuse = true;
					tutoType = TutorialType.ForceInGame_05;
					StartLobbyStatusTutorial(PanelType.NpcEnchant, TutorialType.ForceInGame_05);
					RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				}
			}
			else if (tutodungeon > (uint)RecvGlobalValue.g_iForceTutorialStageForNpcEnchant)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_05, null);
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_06, null);

				StartCoroutine(TutorialStepSkipDelayCall());
			}
		}
	}
	
	void Send_Packet_FreeTutorial(int Flag)
	{
		if(freeTutoriayType == TutorialType.None)
			return;
		
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			string url = "Packet_FreeTutorial";
			
			JSONObject jsonSend = new JSONObject();
			// The request carries the user key, DB ID, session and the flag, which is 0 for the
			// first grant and 1 for the second.
			jsonSend.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonSend.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonSend.Add("SESSION", RecvGlobalValue.g_iSessionID);
			jsonSend.Add("FLAG", Flag);
			string str_data = jsonSend.ToString();
			
			// The reply is handled in Recv_Packet_FreeTutorial, which also hides the loading icon
			// shown below.
			WebPacketModule.kInst.SendPacket(url, str_data, Recv_Packet_FreeTutorial, null, true, true);
		}
		
		DataLoadingIcon.ShowLoadingIcon(true, -100);
	}
		
	void Recv_Packet_FreeTutorial(string packet)
	{
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		
		Debug.Log(packet);
		JSONObject jsonRecv = JSONObject.Parse(packet);
		
		if(jsonRecv != null)
		{
			// The result code selects the branch: a normal result either updates the mail icon or
			// applies the NPC inventory grant, -70 re-runs TutorialStep, and not-connected raises
			// the reconnect message. Other codes only reset freeTutoriayType.
			int iResult = (int)jsonRecv.GetNumber("result");
			
			if(iResult == (int)GlobalDefineCode.WEB_RESULT_NORMALLY)
			{
				//150807수정
				if(jsonRecv.ContainsKey("resultsend"))
				{
					if(jsonRecv.ContainsKey("resultsend"))
					{
						// A positive resultsend count turns on the mail new-item icon.
						if((int)jsonRecv.GetNumber("resultsend") > 0)
						{
							TopMenuPanel.ShowMailNewIcon(true);
						}	
					}
					else
					{
						//튜토리얼을 끝내고 상점으로 를 출력한다.
						RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType(42);
						
						
						TutorialStep();
					}
				}
				else
				{
					long npcInvenID1 = (long)jsonRecv.GetNumber("npcseq1");
					long npcInvenID2 = (long)jsonRecv.GetNumber("npcseq2");
					
					//막 지급
					GlobalData old_profile;
					if(GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SlotOpen_Free_NpcInventory_Count, out old_profile))
					{
						// The NPC inventory expansion grows by the global free-slot count, or by 5
						// when that global entry is missing.
						RecvGlobalValue.g_kRecvUserData.iNpcExpansion += (int)old_profile.Value;
					}
					else
                    {
						RecvGlobalValue.g_kRecvUserData.iNpcExpansion += 5; 
					}
				}
			}
			else if(iResult == -70)//AlreadyPollBox = -70, //이미 뽑기박스 당첨자
			{
				TutorialStep();
			}
			else if(iResult == (int)GlobalDefineCode.WEB_RESULT_NOT_CONNECT)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
		
		//우편 통합완료 받았으니
		freeTutoriayType = TutorialType.None;
	}

	void SetLabelString()
	{
		// Fills the fixed captions from the string table; called from Awake so the labels are set
		// before the first frame.
		UILabel labelTimeRecord = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Info/Label_recordTitle");
		GameUtil.SetLabelText(labelTimeRecord, StringManager.GetUIString(eUIString.UISTRING_INGAME_RESULT_CLEARTIME_CAPTION));

		UILabel labelHeroStatus = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_HeroStatus/Label");
		GameUtil.SetLabelText(labelHeroStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE3));

		UILabel labelPartyStatus = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PartyStatus/Label");
		GameUtil.SetLabelText(labelPartyStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE4));

		UILabel labelGroupButtonReplay = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Replay/Label");
		GameUtil.SetLabelText(labelGroupButtonReplay, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));

		UILabel labelGroupButtonToNext = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_ToNext/Label");
		GameUtil.SetLabelText(labelGroupButtonToNext, StringManager.GetUIString(eUIString.UISTRING_GOTO_NEXT_STAGE));

		UILabel labelGroupButtonOK = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_OK/Label");
		GameUtil.SetLabelText(labelGroupButtonOK, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		UILabel labelGroupButtonFailOK = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button_Fail/Button_OK/Label");
		GameUtil.SetLabelText(labelGroupButtonFailOK, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		UILabel labelGroupReward = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Label_ExpCaption");
		GameUtil.SetLabelText(labelGroupReward, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_CAPTION));

		UILabel labelHeroCaption = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Group_Exp/Label_HeroCaption");
		GameUtil.SetLabelText(labelHeroCaption, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_HERO_CAPTION));

		UILabel labelNPCCaption = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Group_Exp/Label_NPCCaption");
		GameUtil.SetLabelText(labelNPCCaption, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_NPC_CAPTION));
		
		UILabel labelRewardCaption = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Sprite_RewardBG/Label_RewardCaption");
		GameUtil.SetLabelText(labelRewardCaption, StringManager.GetUIString(eUIString.UISTRING_GETREWARD));

		Transform transRewardSlot = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/RewardList/Grid_RewardName");
		if(transRewardSlot != null)
		{
			// Clears each Label_i under Grid_RewardName, for every child index, so labels for
			// rewards not shown this time stay empty.
			for(int i = 0; i<transRewardSlot.childCount; i++)
			{
				//초기화
				UILabel objRewardName = GameUtil.FindChildRecursiveType<UILabel>(transRewardSlot, "Label_" + i.ToString());
				GameUtil.SetLabelText(objRewardName, string.Empty);
			}
		}

		// Looked up under the event groups cached in Awake; their rate labels are filled later in
		// Start, and only when an event is active.
		UILabel labelGoldEventTitle = GameUtil.FindChildRecursiveType<UILabel>(m_transGoldEvent, "Label_EventTitle");
		GameUtil.SetLabelText(labelGoldEventTitle, StringManager.GetUIString(eUIString.UISTRING_EVENT_GOLD_TITLE));

		UILabel labelExpEventTitle = GameUtil.FindChildRecursiveType<UILabel>(m_transExpEvent, "Label_EventTitle");
		GameUtil.SetLabelText(labelExpEventTitle, StringManager.GetUIString(eUIString.UISTRING_EVENT_EXP_TITLE));
	}
}
