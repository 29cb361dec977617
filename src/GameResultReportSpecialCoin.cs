/*
 * Builds the post-stage result panel that lists gold, special coin and NPC rewards, and sends the
 * player on to the dungeon list, the next stage or the shop. Awake finds the child widgets, fills
 * the localized labels and hides the replay and next-stage buttons when the dungeon was not
 * cleared. SetRewardItemUI then sorts GameManager's reward list into tiles under a grid. The
 * button handlers share a one-shot cut-scene check: the first press may start a stage-clear cut
 * scene, which later calls the same handler again to finish navigation. Navigation works by
 * writing static state on RecvGlobalValue and DungeonMapPanel before loading SceneDungeonList.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameResultReportSpecialCoin : MonoBehaviour {
	/// <summary>
	/// Uniform local scale given to every reward tile in InitRewardItem, on all three axes.
	/// </summary>
	private float rewardItem_size = 0.47f;
	
	private Transform	m_transGotoShopButton;
	
	private Transform	m_transButtonOk;
	private Transform	m_transButtonPlayAgain;
	private Transform	m_transButtonNextStage;
	
	/// <summary>
	/// One-shot guard for CheckCutScene. Once set, later checks return false, so a handler called
	/// back after a cut scene goes on to navigate.
	/// </summary>
	private bool		checkedCutScene = false;
	/// <summary>
	/// Handler stored for OnCheckCutScene to call when the cut scene ends. It is cleared after one
	/// call.
	/// </summary>
	private CutScene.callbackVoid	callbackReturnEnd_ = null;
	
	private List<RewardInfo>	m_ItemList = new List<RewardInfo>();
	private List<RewardInfo>	m_NPCList = new List<RewardInfo>();
	
	private Transform m_transGoldEvent = null;
	private Transform m_transExpEvent = null;	
	private UILabel m_labelGoldEventRate = null;
	private UILabel m_labelExpEventRate = null;
	
	public GameObject rewardItem;
	public GameObject rewardNPC;

	public Transform m_transRewardEffect;
	public Transform m_transResultTitleEffect;
	
	public float m_fTitleEffectDelay = 0f;
	private int m_iGetGearCount = 0;
	private bool m_bCloseStage = false;
	private UIGrid m_gridRewardItem;
	private UIGrid m_gridRewardEffect;
	private int m_iGetGold = 0;
	
	public UIAtlas IngameAtlas;

	/// <summary>
	/// FindChild must run first: SetLabels searches under m_transGotoShopButton, and SetButton
	/// toggles the main buttons.
	/// </summary>
	void Awake()
	{
		FindChild();
		
		SetLabels();	
		
		SetButton();
	}
	void FindChild()
	{
		m_transButtonOk			= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MainButton/Button_OK");
		m_transButtonPlayAgain	= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MainButton/Button_PlayAgain");
		m_transButtonNextStage	= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MainButton/Button_NextStage");
		
		m_transGotoShopButton	= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_GotoShop");
		
		m_gridRewardItem	= GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Reward/Grid_Reward");
		m_gridRewardEffect	= GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Reward/Grid_RewardEffect");
	}
	
	void SetLabels()
	{
		UILabel tipCaption		= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_TipCation");
		GameUtil.SetLabelText(tipCaption, StringManager.GetUIString(eUIString.UISTRING_SPECAIL_COIN_TIP_TITLE));
		
		UILabel tip		= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_Tip");
		GameUtil.SetLabelText(tip, StringManager.GetUIString(eUIString.UISTRING_SPECAIL_COIN_TIP));
		
		UILabel rewardCaption	= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Label_RewardCaption");
		GameUtil.SetLabelText(rewardCaption, StringManager.GetUIString(eUIString.UISTRING_GETREWARD));
		
		UILabel okLabel	= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MainButton/Button_OK/Label_OK");
		GameUtil.SetLabelText(okLabel, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
		
		UILabel playAgainLabel	= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MainButton/Button_PlayAgain/Label_PlayAgain");
		GameUtil.SetLabelText(playAgainLabel, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));
		
		UILabel nextStageLabel	= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MainButton/Button_NextStage/Label_NextStage");
		GameUtil.SetLabelText(nextStageLabel, StringManager.GetUIString(eUIString.UISTRING_GOTO_NEXT_STAGE));
		
		UILabel gotoShopLabel	= GameUtil.FindChildRecursiveType<UILabel>(m_transGotoShopButton, "Label_GotoShop");
		GameUtil.SetLabelText(gotoShopLabel, StringManager.GetUIString(eUIString.UISTRING_GOTO_SHOP) );
	}
	
	void SetButton()
	{
		// A failed run hides both buttons here. ClearDungeonButton only runs for cleared runs, so
		// it never turns them back on.
		if(GameManager.instance.m_bIsDungeonClear == false)
		{
			m_transButtonPlayAgain.gameObject.SetActive(false);
			m_transButtonNextStage.gameObject.SetActive(false);
		}
	}
	
	// 클리어 후에 이동 가능한 던젼인지
	void ClearDungeonButton(StageData stageData)
	{
		// Only the next-stage button is adjusted. The replay button stays as SetButton left it.
		if(m_transButtonNextStage != null)
		{
			// dungeonType 0 is a normal dungeon. Any other value takes the ether branch.
			if(stageData.dungeonType == 0)
			{
				// 일반 던젼인 경우
				if(stageData.iLastStage > 0 && stageData.NextDungeon1 <= 0)
				{
					// 테마의 마지막 스테이지를 클리어하면 next버튼은 필요없다
					m_transButtonNextStage.gameObject.SetActive(false);
				}
			}
			else
			{
				// 에테르 던젼인 경우
				if(stageData.iLastStage > 0)
				{
					// 에테르 던젼의 마지막은 항상 클리어일 것이다
					m_transButtonNextStage.gameObject.SetActive(false);
				}
				else
				{
					// 던젼테이블에 던젼의 에테르 스케쥴을 확인하여 던젼별 snagit 처리
					m_transButtonNextStage.gameObject.SetActive(RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(stageData.NextDungeon1));
				}
			}
		}
	}

	/// <summary>
	/// Tile order in the grid is gold first, then special coin, then one tile per NPC. Items
	/// gathered into m_ItemList get no tile here.
	/// </summary>
	public void SetRewardItemUI(StageData stageData)
	{
		// SetRewardData adds onto m_iGetGold and the lists without resetting them, so a second
		// call would add the same rewards again.
		SetRewardData();
		
		//리워드 데이터 셋
		if(m_iGetGold > 0)
		{
			GameObject objGoldItem = CreateRewardItem(RewardType.Gold);
			InitRewardItem(objGoldItem);
			SetGoldInfo(objGoldItem);
		}
		
		// 스페셜코인 리워드 데이터 셋
		if(RecvGlobalValue.g_SpecialCoinGet > 0)
		{
			// The special coin tile is made with RewardType.Gold so it uses the plain rewardItem
			// prefab rather than the NPC card prefab.
			GameObject objSpecialCoin = CreateRewardItem(RewardType.Gold);
			InitRewardItem(objSpecialCoin);
			SetSpecialCoin(objSpecialCoin);
		}
		
		for(int i = 0; i < m_NPCList.Count; i++)
		{
			GameObject objNPC = CreateRewardItem(m_NPCList[i].type);
			InitRewardItem(objNPC);
			SetNPCInfo(objNPC, m_NPCList[i]);
		}
		
		//그리드 정렬
		SetGrid();
		
		if(GameManager.instance.m_bIsDungeonClear == true)
		{
			ClearDungeonButton(stageData);
		}
	}
	
	#region 리워드 데이터 셋
	
	/// <summary>
	/// Gold entries are summed, for example values 300 and 200 give m_iGetGold 500. Item and NPC
	/// entries are kept whole. Any other reward type is ignored.
	/// </summary>
	private void SetRewardData()
	{
		for(int i = 0; i < GameManager.instance.rewardList.Count; i++)
		{
			RewardInfo info = GameManager.instance.rewardList[i];
			switch(info.type)
			{
				case RewardType.Gold:
					m_iGetGold += info.value;
					break;
				case RewardType.Item:
					m_ItemList.Add( info );
					break;
				case RewardType.NPC:
					m_NPCList.Add( info );
					break;
			}
		}
	}
	
	// create reward item
	private GameObject CreateRewardItem(RewardType type)
	{
		GameObject objReward;
		// NPC tiles get their drag-scroll and box collider enabled so the card can take input and
		// drag the reward view. Plain item tiles are used as instantiated.
		if(type == RewardType.NPC)
		{
			objReward = Instantiate(rewardNPC) as GameObject;
			objReward.GetComponent<UIDragScrollView>().enabled = true;
			objReward.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			objReward = Instantiate(rewardItem) as GameObject;
		}
		return objReward;
	}
	
	/// <summary>
	/// Parents the tile under the reward grid with zero local position and the shared scale. The
	/// grid's Reposition sets the final layout.
	/// </summary>
	Transform InitRewardItem(GameObject objItem)
	{
		Transform TransRewardItem						= objItem.transform;
		TransRewardItem.parent							= m_gridRewardItem.transform;
		TransRewardItem.localPosition					= Vector3.zero;
		TransRewardItem.localScale						= new Vector3(rewardItem_size, rewardItem_size, rewardItem_size);
		
		return TransRewardItem;
	}
	
	void SetGoldInfo(GameObject objItem)
	{
		// An event rate of zero or below means no event and counts as 1.
		float rateGold = RecvGlobalValue.g_EventGold <= 0f ? 1f : RecvGlobalValue.g_EventGold;
		
		Transform TransRewardItem		= objItem.transform;
		UILabel labelReward				= TransRewardItem.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel labelNameTitle 			= TransRewardItem.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite LabelIcon 				= TransRewardItem.FindChild("UISprite").GetComponent<UISprite>();
		UISprite SpriteGrade			= TransRewardItem.FindChild("Sprite_Grade").GetComponent<UISprite>();
		
		// The total is scaled by the event rate and floored. For example 1001 gold at rate 1.5
		// gives 1501.5, shown as 1501; at rate 0 the raw 1001 is shown.
		int rewardGold 					= (int)Mathf.FloorToInt(m_iGetGold * rateGold);
		
		GameUtil.SetLabelText(labelNameTitle, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2));
		// "N0" formats with group separators and no decimals, so 1501 shows as 1,501 in cultures
		// that use a comma.
		GameUtil.SetLabelText(labelReward, rewardGold.ToString("N0"));
		
		// Without an assigned atlas the icon keeps the prefab's sprite.
		if(IngameAtlas != null)
		{
			LabelIcon.atlas = IngameAtlas;
			GameUtil.SetUISprite(LabelIcon, "IconGoldReward");
		}
		
		if(SpriteGrade != null)
		{
			SpriteGrade.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same layout as SetGoldInfo, but the count is shown as received, with no event rate applied.
	/// </summary>
	void SetSpecialCoin(GameObject objItem)
	{
		Transform TransRewardItem		= objItem.transform;
		UILabel labelReward				= TransRewardItem.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel labelNameTitle 			= TransRewardItem.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite LabelIcon 				= TransRewardItem.FindChild("UISprite").GetComponent<UISprite>();
		UISprite SpriteGrade			= TransRewardItem.FindChild("Sprite_Grade").GetComponent<UISprite>();
		
		int reward 					= RecvGlobalValue.g_SpecialCoinGet;
		
		GameUtil.SetLabelText(labelNameTitle, StringManager.GetUIString(eUIString.UISTRING_SPECIALCOIN));
		GameUtil.SetLabelText(labelReward, reward.ToString("N0"));
		
		if(IngameAtlas != null)
		{
			LabelIcon.atlas = IngameAtlas;
			GameUtil.SetUISprite(LabelIcon, "IconSpCoin");
		}
		
		if(SpriteGrade != null)
		{
			SpriteGrade.gameObject.SetActive(false);
		}
	}
	
	void SetNPCInfo(GameObject objItem, RewardInfo rewardInfo)
	{
		Transform TransRewardItem = objItem.transform;

		// Turns on the new-content marker for the troop menu whenever an NPC reward is shown.
		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;

		//npc 세팅
		CharKey charKey			= new CharKey();
		charKey.TableID			= rewardInfo.value;
		charKey.genericID		= 9999;			// 임시적으로 genericID를 9999로 준다
		charKey.iLevel			= rewardInfo.iLevel;
		charKey.maxLevel		= GameUtil.GetGradeMaxLevel( NPCUtil.GetGradeFromTableID(charKey.TableID) );
		charKey.attribute		= NPCUtil.GetPropertyTypeFromUniqueID( NPCUtil.GetUniqueFromNPCTableID(charKey.TableID) );
		charKey.grade			= NPCUtil.GetGradeFromTableID(charKey.TableID);
		charKey.enchant			= 0;
		charKey.Equip			= false;
		charKey.EXP				= 0;
		charKey.isNew			= false;
		charKey.bMain			= false;
		
		charKey.skillLevel		= 1;
		NPCData npcData;
		// A skill is added to the card only when the table ID is positive, the NPC row exists and
		// the level-1 skill lookup gives an ID above zero. Otherwise the card shows no equipped
		// skill.
		if(charKey.TableID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID,out npcData) == true)
		{
			int skillTableID		= GameUtil.GetSkillTableIDFromSkillLevel(npcData.ActiveSkillID, charKey.skillLevel, npcData.iTableID);
			if( skillTableID > 0 )
				charKey.equipSkills.Add(skillTableID);
		}		
		
		// The prefab may or may not already carry NPCCard. Adding it only when missing keeps one
		// component per tile.
		if(objItem.GetComponent<NPCCard>() == null)
		{
			objItem.AddComponent<NPCCard>();
		}
		
		NPCCard cardComponent	= objItem.GetComponent<NPCCard>();

		cardComponent.charKey	= charKey;
		cardComponent.UpdateUI();
		
		// One particle effect is spawned per NPC tile, parented under the effect grid so SetGrid
		// can lay the effects out alongside the tiles.
		if(m_gridRewardEffect != null && m_transRewardEffect != null)
		{
			Transform effect = ObjectManager.instance.CreateParticle(m_transRewardEffect, m_gridRewardEffect.transform.position,
			                                                         m_gridRewardEffect.transform.rotation, m_gridRewardEffect.transform, false, m_gridRewardEffect.gameObject.layer);
			effect.parent = m_gridRewardEffect.transform;
		}
	}
	
	
	void SetGrid()
	{
		if(m_gridRewardItem != null)
		{
			m_gridRewardItem.Reposition();
		}
		if(m_gridRewardEffect != null)
		{
			m_gridRewardEffect.Reposition();
		}
	}
	#endregion
	
	
	#region yield func
	
	public int GetGearCount()
	{
		return m_iGetGearCount;
	}
	
	#endregion
	
	#region btn action
	/// <summary>
	/// NGUI buttons take clicks through their colliders, so turning these four off stops presses
	/// while a scene change or close is under way.
	/// </summary>
	public void SetGotoButton(bool _enable)
	{
		m_transButtonOk.collider.enabled = _enable;
		m_transButtonPlayAgain.collider.enabled = _enable;
		m_transButtonNextStage.collider.enabled = _enable;
		
		m_transGotoShopButton.collider.enabled = _enable;
	}
	
	//컷씬이 불리는지
	private bool CheckCutScene(CutScene.callbackVoid callbackReturnEnd)
	{
		if(checkedCutScene)
		{
			return false;
		}
		checkedCutScene = true;
		
		callbackReturnEnd_ = callbackReturnEnd;
		return CutScene.CheckFire( CutSceneTable.FireCondition.StageClear, OnCheckCutScene );
	}
	
	/// <summary>
	/// Clears the stored handler after calling it, so each cut scene drives navigation at most
	/// once.
	/// </summary>
	private void OnCheckCutScene()
	{
		if(callbackReturnEnd_ != null )
		{
			callbackReturnEnd_();
			callbackReturnEnd_ = null;
		}
	}
	
	#region 실패시 실행되는 함수
	
	//컷씬이 있으면 컷씬작동 후 함수 실행
	private void StageFailCutSceneNextFunc()
	{
		PanelType panelType;
		// Game mode 0 returns to the dungeon list panel. Any other mode returns to the PVP panel.
		if((int)GameManager.g_eGameMode == 0)
			panelType 			= PanelType.DungeonList;
		else
			panelType 			= PanelType.PVP;

		GameFramework.Instance.NextMainPanelfunc(panelType, false);
	}
	
	//컷씬이 없으면 가이드창 출력
	private void NonCutSceneNextFunc()
	{
		if(GameManager.instance.m_guide != null)
		{
			GameResultGuide tGuide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
			if(tGuide != null)
				tGuide.ShowGameOverNextPanel();
		}
	}
	
	#endregion
	
	/// <summary>
	/// Raises the play again button event.
	/// </summary>
	public void OnPlayAgain()
	{
		// On the first press a cut scene may fire. The panel is hidden, and OnCheckCutScene later
		// calls OnPlayAgain again, which now passes this check and navigates.
		if(CheckCutScene( OnPlayAgain ))
		{
			//결과창은 닫는다
			GameFramework.Instance.Panel_close("Hide");
			return;
		}
		
		SetGotoButton(false);
		
		RecvGlobalValue.ResumeCameraMove();
		
		DungeonMapPanel.isArea = true;
		DungeonMapPanel.isReady = true;
		
		// After the last stage of a theme, the map should open on the difficulty of the next
		// dungeon. Example: clearing the last normal stage whose next stage has a different
		// difficulty opens the map on that difficulty. With no next stage but iLastStage set, it
		// opens on Max.
		if(DungeonMapPanel.isLastStagePlay)
		{
			// 마지막 스테이지 클리어 후에는 던젼맵으로 던젼위치에 포커스를 맞춰주어야한다
			if(RecvGlobalValue.g_kStartDungeonTable.dungeonType == 0)
			{
				if(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
				{
					StageData theStageData;
					if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out theStageData) == true)
					{
						if(theStageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
						{
							DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty) theStageData.iStageDifficulty;
						}
					}
				}
				else if(RecvGlobalValue.g_kStartDungeonTable.iLastStage > 0 )
				{
					DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
				}
			}
			else
			{
				SetEtherPPL();
			}
			
			// The flag is consumed so the focus step happens only once.
			DungeonMapPanel.isLastStagePlay = false;
		}
		else
		{
			if(RecvGlobalValue.g_kStartDungeonTable.dungeonType != 0)
			{
				SetEtherPPL();
			}
		}
		
		GameFramework.Instance.GotoScene( "SceneDungeonList", false );
		
		RecvGlobalValue.ResumeCameraMove();
	}

	public void OnNextStage()
	{
		// Same deferred flow as OnPlayAgain: a fired cut scene hides the panel and calls
		// OnNextStage again when it ends.
		if(CheckCutScene( OnNextStage ))
		{
			//결과창은 닫는다
			GameFramework.Instance.Panel_close("Hide");
			return;
		}
		
		SetGotoButton(false);
		
		// dungeonType
		// 0 : normal dungeon, 1 : ether dungeon
		
		if(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
		{
			StageData theStageData;
			if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out theStageData) == true)
			{
				// The next stage becomes the start stage. If the table lookup fails, the scene
				// still changes with the old start stage.
				RecvGlobalValue.g_iStartDungeonTableID = (int)theStageData.StageNo;
				
				if(theStageData.dungeonType > 0)
				{
					// ether dungeon
					RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)theStageData.Category] = (int)theStageData.StageNo;
					SetEtherPPL();
				}
				else
				{
					// normal dungeon
					if(DungeonMapPanel.isLastStagePlay == true)
					{
						// 마지막 스테이지 클리어 후에는 던젼맵으로 던젼위치에 포커스를 맞춰주어야한다
						if(RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty != theStageData.iStageDifficulty)
						{
							DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty) theStageData.iStageDifficulty;
						}
					}

					// The shown difficulty follows the next stage only while it is at or below
					// OpenVersion_EnableDifficulty.
					if(DungeonMapPanel.DifficultyValue <= DungeonMapPanel.OpenVersion_EnableDifficulty)
						DungeonMapPanel.DifficultyValue = (DungeonDifficulty) theStageData.iStageDifficulty;
					
					RecvGlobalValue.g_selectDungeonTheme = theStageData.Category;
					RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = (int)theStageData.StageNo;
				}
			}
		}
		else
		{
			//다음스테이지 없으면 play again
			if(RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1)
			{
				OnPlayAgain();
				return;
			}
		}
		
		DungeonMapPanel.isArea = true;
		DungeonMapPanel.isReady = true;

		GameFramework.Instance.GotoScene( "SceneDungeonList", false );
		
		RecvGlobalValue.ResumeCameraMove();
	}
	
	public void OnCloseStage()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		// Closes only the panel registered as "SpecialCoin". No navigation or cut-scene check
		// happens here.
		GameFramework.Instance.Panel_close("SpecialCoin");
	}
	/// <summary>
	/// Raises the go to shop event.
	/// </summary>
	
	public void OnClickGotoShop()
	{
		SetGotoButton(false);
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		// Set before the scene load so the shop opens on the special category.
		SceneShop.reservedCategory = ShopCategoryType.Special;
		GameFramework.Instance.GotoScene("SceneShop", false);
	}
	
	void CloseCallBack()
	{
		// Guild dungeons return to the main scene at once, before the close guard and the
		// cut-scene check.
		if(GameFramework.Instance.IsGuildDungeon == true)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false);
			return;
		}
		
		// Stops a second close once navigation has started.
		if(m_bCloseStage == true)
			return;
				
		//컷씬이 있으면 패널창은 닫되 게임 결과 창은 닫지 않는다
		if( CheckCutScene( CloseCallBack ))
		{
			gameObject.SetActive(false);
			if(GameResultReport.Instance !=  null)
				GameResultReport.Instance.gameObject.SetActive(false);
			return;
		}
		SetGotoButton(false);
		
		m_bCloseStage = true;
		
		DungeonMapPanel.isArea = true;
		// Unlike the replay and next-stage paths, this sets isReady to false.
		DungeonMapPanel.isReady = false;
		
		if(DungeonMapPanel.isLastStagePlay)
		{
			// 마지막 스테이지 클리어 후에는 던젼맵으로 던젼위치에 포커스를 맞춰주어야한다
			if(RecvGlobalValue.g_kStartDungeonTable.dungeonType == 0)
			{
				if(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
				{
					StageData theStageData;
					if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out theStageData) == true)
					{
						if(theStageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
						{
							// Here both the shown and the opened difficulty move to the next
							// stage's difficulty, along with its theme and start stage.
							DungeonMapPanel.DifficultyValue = (DungeonDifficulty) theStageData.iStageDifficulty;
							DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty) theStageData.iStageDifficulty;
						}
						RecvGlobalValue.g_selectDungeonTheme = theStageData.Category;
						RecvGlobalValue.g_iStartDungeonTableID = (int)theStageData.StageNo;
					}
				}
				else if(RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1 )
				{
					DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
					// After the final stage with no next stage, the map opens on Max with isArea
					// off.
					DungeonMapPanel.isArea = false;
				}
				
				// The map entry is keyed by DifficultyValue, so it records the start stage under
				// whatever difficulty is current after the branch above.
				RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = RecvGlobalValue.g_iStartDungeonTableID;
			}
			else
			{
				// 에테르 마지막스테이지클리어
				StageData theStageData;
				// The next ether stage becomes the start stage only when it exists and its
				// schedule reports it open. SetEtherPPL runs either way.
				if(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0
				&& RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1) == true)
				{
					if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out theStageData) == true)
					{
						RecvGlobalValue.g_selectDungeonTheme = theStageData.Category;
						RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)theStageData.Category] = (int)theStageData.StageNo;
					}
				}
				SetEtherPPL();
			}
		}
		else
		{
			if(RecvGlobalValue.g_kStartDungeonTable.dungeonType != 0)
			{
				SetEtherPPL();
			}
		}
		
		GameFramework.Instance.GotoScene( "SceneDungeonList", false );
		
		RecvGlobalValue.ResumeCameraMove();
	}
	
	//성공시에 닫기
	void CloseCallBack_Hide()
	{
		gameObject.SetActive(false);
		if(GameResultReport.Instance !=  null)
			GameResultReport.Instance.gameObject.SetActive(false);
	}
	
	//실패 시에 닫기
	void CloseCallBack_Fail()
	{
		if(GameFramework.Instance.IsGuildDungeon == true)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false);
			return;
		}
		gameObject.SetActive(false);
		if(GameResultReport.Instance !=  null)
			GameResultReport.Instance.gameObject.SetActive(false);
		
		//컷씬이 있으면 컷씬후 함수까지 작동, 없으면 다음 함수 작동
		if(CutScene.CheckFireConditionDungeonFail(StageFailCutSceneNextFunc) == false)
		{
			NonCutSceneNextFunc();
		}
	}
	
	/**
	 * Go to first scene.
	 */
	private void GotoFirstScene()
	{
		GameFramework.Instance.GotoScene("SceneLoading", false);
	}
	#endregion
	
	/// <summary>
	/// Buttons are turned off first. If the stage row has no scene name, no scene loads and the
	/// buttons stay off.
	/// </summary>
	public void OnStartDungeon(int iTableID)
	{
		SetGotoButton(false);
		StageData stageData = null;
		GameFramework.Instance._StageTable.GetData((uint)iTableID, out stageData);
		
		if(stageData.SceneString != null)
		{
			GameFramework.Instance.GotoScene(stageData.SceneString, false);
		}
	}
	
	private void SetEtherPPL()
	{
		// 에테르전투를 한번이라도 해본경우
		if(RecvGlobalValue.g_kRecvUserData.iSpecialPoint > 0)
		{
			// 던젼맵을 레이블 이펙트로 보여줄 필요는 없다
			return;
		}
		
		// Only ever set to true here. Players with any special points leave it as it is.
		DungeonMapPanel.IsShowEtherPPL = true;
	}
}
