/*
 * Builds the end-of-battle result screen: it picks the reward panel for the mode that was played,
 * works out the experience each party member gains, and fills a sortable table of per-character
 * battle statistics. Awake caches child objects and header labels; then one of the Show methods
 * runs, and each calls SetrewardData first, which computes hero and NPC experience and, through
 * SetPartyReport, creates one report row and one background row per character. The PVP and wave
 * Show methods read fields that SetPVPResultData and SetWaveResultData store, so those setters
 * must be called first. OnReportListSort, given a header transform carrying a ButtonIndex,
 * re-sorts m_listReportData and moves each row's content groups into the grid slots in the new
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultReport : MonoBehaviour
{
	/// <summary>
	/// Column keys for sorting; the numeric value is read from a header's ButtonIndex.index and
	/// cast directly, so the order here must match the header buttons.
	/// </summary>
	public enum	SortType
	{
		Contribution	= 0,
		KiilCount		= 1,
		AddedDamage		= 2,
		RecvDamage		= 3,
		Healing			= 4,
		SkillUseCount	= 5,
	}
	
	/// <summary>
	/// One table row: the character, the experience it gains, its level-up flags, and the battle
	/// stats used for the labels and for sorting.
	/// </summary>
	private class ReportData
    {
        public CharKey charKey;
        public int iGetExp;
		/// <summary>
		/// Level-up effect prefab handed to the row's experience component: the hero prefab for
		/// hero table entries, the party prefab for NPC entries.
		/// </summary>
		public Transform transEffect;
		/// <summary>
		/// Set after the row is instantiated; ChangeUIData reparents these two groups when the list
		/// is re-sorted.
		/// </summary>
		public Transform transLevelInfo;
		public Transform transReportData;
		
		public bool bIsLevelUp;
		public bool bIsBeforeMaxLevel;
		public string strSliderForegroundImg;
		
		/// <summary>
		/// Sum of rounded given damage, received damage and healing; stays 0 when no battle summary
		/// info was supplied.
		/// </summary>
		public int iContribution;
		public BattleSummary.Info battleSummaryInfo;
		
		/// <summary>
		/// Joins the flags and every stat into one line for logging; it reads battleSummaryInfo, so
		/// that field must be set before calling.
		/// </summary>
		public string ToString()
		{
			string strMsg =
				"bIsLevelUp = " + bIsLevelUp +
				", strSliderForegroundImg = " + strSliderForegroundImg +
				", iContribution = " + iContribution +
				", killCount= " + battleSummaryInfo.killCount +
				", givenDamagePoint= " + battleSummaryInfo.givenDamagePoint +
				", receivedDamagePoint= " + battleSummaryInfo.receivedDamagePoint +
				", givenHealPoint= " + battleSummaryInfo.givenHealPoint +
				", skillFireCount= " + battleSummaryInfo.skillFireCount;
			return strMsg;
		}
    }
    /// <summary>
    /// Set in Awake, so the last awakened instance is the one other code reaches.
    /// </summary>
    public static GameResultReport Instance;

	Transform m_transNormalReward;
	Transform m_transGuildReward;
	Transform m_transSpecialCoinReward;
	Transform m_transPVPReward;
	Transform m_transWaveReward;
	Transform m_transGuildBattleReward;
	
	/// <summary>
	/// Found on the Group_Report object itself, the parent of both grids and both row templates.
	/// </summary>
	UIScrollView	m_transReportList;
		
	/// <summary>
	/// Inactive templates; CreateReportItem and CreateReportItemBackgroundGroup clone them and
	/// activate the clones.
	/// </summary>
	Transform		m_transReportItem;
	Transform		m_transReportItemBackground;
	UIGrid			m_gridReport;
	UIGrid			m_gridReportBackground;

    public Transform m_transHeroLevelUpEffectPrefab;
    public Transform m_transPartyLevelUpEffectPrefab;

	bool			m_isOrderAsc			= false;
	Transform		m_transOrderArrow;
	/// <summary>
	/// Local y of the sort arrow captured in Awake; SetOrderByArrow reuses it whenever the arrow
	/// moves under a different header.
	/// </summary>
	float			m_fArrowYPos;
	public GameObject[]	UICameraTest;
	bool				ViewToggle = false;
	private bool		m_bCloseStage = false;
	
	/// <summary>
	/// Rows in display order. After SetPartyReport, entry i corresponds to grid child i, and
	/// ChangeUIData relies on that index pairing after each sort.
	/// </summary>
	List<ReportData> m_listReportData = new List<ReportData>();
	/// <summary>
	/// Column that was last sorted. SetPartyReport sorts by it at startup, so it must be assigned
	/// with a ButtonIndex before any result is shown.
	/// </summary>
	public Transform m_transSortBasis;
	/// <summary>
	/// When true, comparers swap their operands so larger values come first; SetOrderBy flips it on
	/// repeated clicks of the same column.
	/// </summary>
	bool isOrderByAsc = false;

	private RewardData rewardData;
	private float failRatio;
	private float eventRatio;
    private int iHeroExp;
    private int iNpcExp;
	private bool m_bIsGuild;
	private int m_iFriendShip;

	private WaveModeState				m_WaveModeState;
	private List<RewardInfoMode> 		m_listRewardMode;
	private int 						m_iGetGold;
	private bool 						m_bisClose;

    private TweenPosition				m_ReportTween;
    private TweenPosition				m_RewardTween;
    private TweenPosition				m_TitleTween;
	
	/// <summary>
	/// FindChild must run before SetUIBaseValue, because SetUIBaseValue reads the arrow transform
	/// that FindChild looks up.
	/// </summary>
	private void Awake()
	{
		SetInstance();
		FindChild();
        SetLabel();
		SetUIBaseValue();
        SetTweenPos();
    }

    void SetInstance()
	{
		Instance	= this;
	}
	
	void FindChild()
	{
		m_transNormalReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/Normal_Reward");
		m_transGuildReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/Guild_Reward");
		m_transSpecialCoinReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/SpecialCoin_Reward");
		m_transPVPReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/PVP_Reward");
		m_transWaveReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/Wave_Reward");
		m_transGuildBattleReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Reward/GuildBattle_Reward");
			
		m_transReportItem			= GameUtil.FindChildRecursiveType<Transform>(transform		, "Group_Report/ReportItem");
		m_transReportItemBackground	= GameUtil.FindChildRecursiveType<Transform>(transform		, "Group_Report/ReportItemBackground");
		m_transReportList			= GameUtil.FindChildRecursiveType<UIScrollView>(transform	, "Group_Report");
		m_gridReport				= GameUtil.FindChildRecursiveType<UIGrid>(transform			, "Group_Report/Grid_Report");
		m_gridReportBackground		= GameUtil.FindChildRecursiveType<UIGrid>(transform			, "Group_Report/Grid_ReportBackGround");
		
		m_transOrderArrow = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Title/Sprite_OrderByArrow");

	}

    void SetLabel()
    {
        UILabel totalContribution = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Group_Label/Label_Contribution");
        GameUtil.SetLabelText(totalContribution, StringManager.GetUIString(eUIString.UISTRING_GUILD_TOTAL_CONTRIBUTION));
        UILabel killCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Group_Label/Label_KillCount");
        GameUtil.SetLabelText(killCount, StringManager.GetUIString(eUIString.UISTRING_ADVENTURE_RESULT_BATTLEINFO_KILLCOUNT));
        UILabel addedDamage = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Group_Label/Label_AddedDamage");
        GameUtil.SetLabelText(addedDamage, StringManager.GetUIString(eUIString.UISTRING_ADVENTURE_RESULT_BATTLEINFO_DAMAGETO));
        UILabel recvDamage = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Group_Label/Label_RecvDamage");
        GameUtil.SetLabelText(recvDamage, StringManager.GetUIString(eUIString.UISTRING_ADVENTURE_RESULT_BATTLEINFO_DAMAGEFROM));
        UILabel healing = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Group_Label/Label_Healing");
        GameUtil.SetLabelText(healing, StringManager.GetUIString(eUIString.UISTRING_ADVENTURE_RESULT_BATTLEINFO_HEAL));
        UILabel useCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Group_Label/Label_SkillUseCount");
        GameUtil.SetLabelText(useCount, StringManager.GetUIString(eUIString.UISTRING_ADVENTURE_RESULT_BATTLEINFO_SKILLCOUNT));
    }

	void SetUIBaseValue()
	{
		if(m_transOrderArrow != null)
		{
			m_fArrowYPos				= m_transOrderArrow.localPosition.y;
        }
	}
    /// <summary>
    /// Uses each group's current local position as its tween start and enables the tween, so the
    /// groups animate from where they sit in the scene.
    /// </summary>
    void SetTweenPos()
    {
        Transform tf_report = transform.FindChild("Group_Report");
        Transform tf_reward = transform.FindChild("Group_Reward");
        Transform tf_title = transform.FindChild("Group_Title");

        m_ReportTween = tf_report.GetComponent<TweenPosition>();
        m_RewardTween = tf_reward.GetComponent<TweenPosition>();
        m_TitleTween = tf_title.GetComponent<TweenPosition>();

        m_ReportTween.from = tf_report.localPosition;
        m_RewardTween.from = tf_reward.localPosition;
        m_TitleTween.from = tf_title.localPosition;

        m_ReportTween.enabled = true;
        m_RewardTween.enabled = true;
        m_TitleTween.enabled = true;
    }

    /// <summary>
    /// Pressing A toggles the test camera objects, the pick-mark camera and the global test-view
    /// flag together.
    /// </summary>
    void Update()
	{
		if(Input.GetKeyUp(KeyCode.A))
		{
			ViewToggle	= !ViewToggle;
			RecvGlobalValue.g_ViewTestCode	= ViewToggle;
	
			for(int i=0;i<UICameraTest.Length;i++)
			{	
				UICameraTest[i].SetActive(ViewToggle);
			}
			PickMarkCamera.instance.gameObject.SetActive(ViewToggle);
		}
	}

	/// <summary>
	/// Stores the stage reward and computes the experience shown, then builds the report rows.
	/// Without calculation, or without a reward entry, both gains are 0. On a clear, the values
	/// come from RecvGlobalValue.
	/// </summary>
	void SetrewardData(bool bIsCalculateExp) 
	{
		rewardData	= GetRewardData();

		if (rewardData == null || (bIsCalculateExp == false))
		{
			iHeroExp	= 0;
			iNpcExp		= 0;
		}
		else
		{
			if (GameManager.instance.m_bIsDungeonClear)
			{
				iHeroExp	= RecvGlobalValue.hero_exp;
				iNpcExp		= RecvGlobalValue.npc_exp;
			}
			else
			{
				// Only reached on a failed run, so the fail ratio always comes from the wave-count
				// branch. For example, reward 150 with fail ratio 0.5 and event ratio 1 gives 75.
				failRatio	= GetFailExpRatio ();
				eventRatio	= GetEventExpRatio ();
				
				iHeroExp	= System.Convert.ToInt32(rewardData.iHeroExp * failRatio * eventRatio);
				iNpcExp		= System.Convert.ToInt32(rewardData.iNpcExp * failRatio * eventRatio);
			}
		}

		// Clears battle effects before the report rows are created.
		GameManager.instance.AllClearEffect();
		SetPartyReport (iHeroExp, iNpcExp);
	}

	/// <summary>
	/// Report for stage modes: experience is calculated, the stage's gold and buff globals are
	/// reset, and the panel matching the dungeon type is activated.
	/// </summary>
	public void ShowResult() 
	{
		SetrewardData (true);

		float rapTime = GetSaveRapTime ();
				
		RecvGlobalValue.g_iGetGold	= 0;
		RecvGlobalValue.g_iBuffPrice = 0;

		StageData stage = GetStageData ();

        int iGetGearCount = 0;

        // A missing stage entry returns here, after the report rows are built but before any
        // reward panel or camera pause.
        if (stage == null)
			return;
		
		switch (stage.dungeonType)
		{
		case DungeonType.Normal :
		case DungeonType.Special_NPC :
		case DungeonType.Special_GOLD :
		case DungeonType.Special_EXP:
		case DungeonType.Special_STONE_FIRE :
		case DungeonType.Special_STONE_WATER :
		case DungeonType.Special_STONE_WIND :
			{
				GameFramework.Instance.Panel_add (m_transNormalReward.gameObject);
				
				GameResultReportNormal norReport = m_transNormalReward.GetComponent<GameResultReportNormal>();
				m_transNormalReward.gameObject.SetActive(true);
				norReport.SetRewardItemUI(stage);
				// Normal and special dungeons show the hero and NPC experience computed in
				// SetrewardData.
				norReport.SetExp(iHeroExp, iNpcExp);
                iGetGearCount = norReport.GetGearCount();

				if(GameManager.instance.m_bIsDungeonClear)
				{
					norReport.PlayTutorial(stage);
				}
			}
			break;
			
		case DungeonType.Guild:
			{
				GameFramework.Instance.Panel_add (m_transGuildReward.gameObject);
				
				GameResultReportGuild guildReport = m_transGuildReward.GetComponent<GameResultReportGuild>();
				m_transGuildReward.gameObject.SetActive(true);
				guildReport.SetRewardItemUI(stage);	
				// Guild dungeons show guild experience from a global in place of the NPC
				// experience.
				guildReport.SetExp(iHeroExp, RecvGlobalValue.g_iGuildExp);
                iGetGearCount = guildReport.GetGearCount();
            }
			break;

		// Evolution dungeons open no reward panel, and their gear count stays 0.
		case DungeonType.Evolution:
			break;
		case DungeonType.Special_Coin:
			{
				GameFramework.Instance.Panel_add (m_transSpecialCoinReward.gameObject);
				
				GameResultReportSpecialCoin specialCoinReport = m_transSpecialCoinReward.GetComponent<GameResultReportSpecialCoin>();
				specialCoinReport.gameObject.SetActive(true);
				specialCoinReport.SetRewardItemUI(stage);
                iGetGearCount = specialCoinReport.GetGearCount();
            }
			break;
		}

        // The gear pickup action plays only after a clear, and SetGetGearAction skips it when the
        // count is 0.
        if (GameManager.instance.m_bIsDungeonClear)
            SetGetGearAction(iGetGearCount);

        RecvGlobalValue.PauseCameraMove();
		RecvGlobalValue.g_bMainSceneShowLevelReward = true;
	}

	/// <summary>
	/// Must be called before ShowPVPResult, which reads both stored values.
	/// </summary>
	public void SetPVPResultData(bool isGuild, int iFriendShip)
	{
		m_bIsGuild = isGuild;
		m_iFriendShip = iFriendShip;
	}

	/// <summary>
	/// PVP skips experience, so every row gets 0 experience.
	/// </summary>
	public void ShowPVPResult()
	{
		SetrewardData(false);

		GameFramework.Instance.Panel_add (m_transPVPReward.gameObject);
		
		GameResultReportPVP pvpReport = m_transPVPReward.GetComponent<GameResultReportPVP>();
		pvpReport.gameObject.SetActive(true);
		pvpReport.SetRewardItemUI(m_iFriendShip);
		pvpReport.SetRsult(m_bIsGuild);
			
		RecvGlobalValue.PauseCameraMove();
		RecvGlobalValue.g_bMainSceneShowLevelReward = true;
	}
	/// <summary>
	/// Skips experience like PVP, then activates the guild battle panel and lets its Setting method
	/// fill it.
	/// </summary>
	public void ShowGuildBattleResult()
	{
		SetrewardData(false);
		
		GameFramework.Instance.Panel_add (m_transPVPReward.gameObject);
		
		GameResultGuildBattle guildBattleResult = m_transGuildBattleReward.GetComponent<GameResultGuildBattle>();
		guildBattleResult.gameObject.SetActive(true);
		guildBattleResult.Setting();
		
		RecvGlobalValue.PauseCameraMove();
		RecvGlobalValue.g_bMainSceneShowLevelReward = true;
	}
	/// <summary>
	/// Must be called before ShowWaveResult, which passes these stored values to the wave panel.
	/// </summary>
	public void SetWaveResultData(WaveModeState waveModeState, List<RewardInfoMode> listRewardMode, int GetGold, bool isClose = false)
	{
		m_WaveModeState = waveModeState;
		m_listRewardMode = listRewardMode;
		m_iGetGold = GetGold;
		m_bisClose = isClose;
	}
	public void ShowWaveResult()
	{
		SetrewardData(false);
		bool bIsClear = GameManager.instance.m_bIsDungeonClear;

		GameFramework.Instance.Panel_add (m_transWaveReward.gameObject);
		
		GameResultReportWave waveReport = m_transWaveReward.GetComponent<GameResultReportWave>();
		waveReport.gameObject.SetActive(true);
		waveReport.SetResultUI(m_WaveModeState, m_listRewardMode, m_bisClose);
		waveReport.SetRewardItemUI(m_iGetGold);
		
		RecvGlobalValue.PauseCameraMove();
		RecvGlobalValue.g_bMainSceneShowLevelReward = true;
	}
	
	/// <summary>
	/// Returns GameManager's clear lap time unchanged, since the local value starts at 0 and is
	/// always replaced.
	/// </summary>
	float GetSaveRapTime()
	{
		float rapTime = GameManager.instance.fClearLapTime;
		
		float fSaveRapTime = 0;
		if(fSaveRapTime == 0)
			fSaveRapTime = rapTime;
		
		return fSaveRapTime;
	}
	
	/// <summary>
	/// Looks up the stage for the dungeon the run started from; returns null when the table has no
	/// entry.
	/// </summary>
	StageData GetStageData()
	{
		StageData stage;
		bool isStage = GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out stage);
		
		if(!isStage)
			return null;
				
		return stage;
	}
	
	bool HasRewardList()
	{
		if(GameManager.instance.rewardList.Count <= 0)
			return false;
	
		return true;
	}
	
	void SetGetGearAction(int iGetGearCount)
	{
		if( iGetGearCount > 0)
		{
			ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, iGetGearCount, 0, 0, 0);
        }
	}

	/// <summary>
	/// Scales experience by both ratios and converts to int with Convert.ToInt32, which rounds to
	/// the nearest value; e.g. 100 × 0.5 × 1.5 gives 75.
	/// </summary>
	int GetExp(float originalExp, float FailExpRatio, float EventExpRatio)
    {
        int exp = 0;
        exp = System.Convert.ToInt32(originalExp * FailExpRatio * EventExpRatio);

        return exp;
    }
	
	/// <summary>
	/// Reward entry keyed by the same starting dungeon id as GetStageData; null when absent.
	/// </summary>
	RewardData GetRewardData()
	{
		RewardData reward;
		bool isReward = GameFramework.Instance._RewardTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out reward);
		
		if(!isReward)
			return null;
				
		return reward;
	}
	
	/// <summary>
	/// Returns 1.0 on a clear. On a failed run, one cleared wave selects the WAVE_1 ratio, two
	/// select WAVE_2, and any other count selects the general fail ratio.
	/// </summary>
	float GetFailExpRatio()
	{
		float fFailExpRatio = 1.0f;

		if(!GameManager.instance.m_bIsDungeonClear)
		{
			if (GameManager.instance.WaveClearCount == 1)
			{
				fFailExpRatio = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_1);
			}
			else if (GameManager.instance.WaveClearCount == 2)
			{
				fFailExpRatio = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_2);
			}
			else
			{
				fFailExpRatio = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio);
			}
		}
		
		return fFailExpRatio;
	}
	
	float GetEventExpRatio()
	{
		// A global event multiplier of 0 or below counts as 1.0, so it never zeroes or negates
		// experience; 1.5 is used as 1.5.
		return RecvGlobalValue.g_EventExp > 0 ? RecvGlobalValue.g_EventExp : 1.0f;
	}

    /// <summary>
    /// Builds the data list (player first, then each starting party key in order), sorts it by the
    /// current sort column, and then creates one row and one background per entry.
    /// </summary>
    void SetPartyReport(int iHeroExp, int iNpcExp)
	{
		// Negative values make SetExpProc leave the component's own timing untouched.
		float ExpProcSeconds	= -1;
		float ProcessDelay		= -1;

        int sortIndex = 0;
        BattleSummary.Info heroInfo = GameManager.instance.battleSummary.getInfo(GameManager.instance.player);
        ReportData tReportData = CreateReportData(RecvGlobalValue.g_kStartDungeonPlayerOldCharkey, heroInfo, iHeroExp);
        m_listReportData.Add(tReportData);

        if (RecvGlobalValue.g_listStartDungeonPartyOldKey.Count > 0)
        { 
            // Maps party keys to live entities so each NPC's battle summary can be fetched.
            Dictionary<CharKey, Entity> npcEntityMap = GetNPCEntityMap();

            for (int i=0;i<RecvGlobalValue.g_listStartDungeonPartyOldKey.Count;i++)
            {
                Entity entity;
                
                if (npcEntityMap.TryGetValue(RecvGlobalValue.g_listStartDungeonPartyOldKey[i], out entity))
                {
                    BattleSummary.Info npcInfo = GameManager.instance.battleSummary.getInfo(entity);
                }
                tReportData = CreateReportData(RecvGlobalValue.g_listStartDungeonPartyOldKey[i], GameManager.instance.battleSummary.getInfo(entity), iNpcExp);
                m_listReportData.Add(tReportData);
            }
        }
        // Called with the stored column, so SetOrderBy flips the direction on the first sort. From
        // the initial false it becomes true, and larger values come first.
        ReportListSort(m_transSortBasis);
  		
        if (m_transReportItem != null)
		{
			for (int i=0;i<m_listReportData.Count;i++)
			{
                GameObject goReportItem						= CreateReportItem();
                // Each row's experience component gets the character, the gain and the effect
                // prefab; the slider is then hidden or shown per mode through IsShowEXPSlider.
                ResultNpcExpProc kReportItem			= SetExpProc(goReportItem.transform, ExpProcSeconds, ProcessDelay);
                kReportItem.SetListItem(m_listReportData[i].charKey, m_listReportData[i].iGetExp, m_listReportData[i].transEffect);
                SetReportLabelUI(goReportItem.transform, m_listReportData[i]);
                kReportItem.SetSliderGaugeImg(m_listReportData[i].strSliderForegroundImg);
                kReportItem.ShowExpSlider(IsShowEXPSlider(), m_listReportData[i].bIsLevelUp, m_listReportData[i].bIsBeforeMaxLevel);
                m_listReportData[i].transLevelInfo = goReportItem.transform.FindChild("Group_LevelInfo");
                m_listReportData[i].transReportData = goReportItem.transform.FindChild("Group_ReportLabel");

				Transform tr_background = CreateReportItemBackgroundGroup();
                // The running index alternates the background variant from row to row.
                SetActiveBackground(tr_background, sortIndex++);
            }
			
			// Grids lay out their new children only when Reposition is called, so it runs after
			// all rows exist.
			m_gridReport.Reposition();
			m_gridReportBackground.Reposition();
		}
	}
	
	GameObject CreateReportItem()
	{
		// Clones the row template under the report grid, keeping unit scale so the grid's layout
		// is not distorted.
		GameObject goNewReportItem = Instantiate (m_transReportItem.gameObject) as GameObject;
		Transform transNewReportItem = goNewReportItem.transform;
		transNewReportItem.parent = m_gridReport.transform;
		transNewReportItem.localScale = Vector3.one;
		goNewReportItem.SetActive(true);
		
		return goNewReportItem;
	}
	
	/// <summary>
	/// Finds the experience component on the row's Group_LevelInfo child; timings are written only
	/// when a non-negative first value is given.
	/// </summary>
	ResultNpcExpProc SetExpProc(Transform Itemtrans, float ExpProcSeconds, float ProcessDelay)
	{
		ResultNpcExpProc	_expProc              = Itemtrans.FindChild("Group_LevelInfo").GetComponent<ResultNpcExpProc>();	
	
		if(ExpProcSeconds >= 0)
		{			
			_expProc.m_fExpProcSeconds = ProcessDelay;
			_expProc.m_fProcessDelay 		= ExpProcSeconds;
		}
		return _expProc;
	}

    /// <summary>
    /// Classifies the character by table type. A hero uses the hero exp-ratio curve with its table
    /// level; an NPC uses its own level, max level and grade. A ratio of 1.0 or more after adding
    /// the gain marks a level-up, and a ratio of 1.0 or more on current EXP at max level sets
    /// bIsBeforeMaxLevel. An unknown type keeps ratio 0, an empty gauge image and no effect.
    /// </summary>
    ReportData CreateReportData(CharKey charKey, BattleSummary.Info info, int getExp)
    {
        TableType tableType = GameFramework.Instance.GetTableType((uint)charKey.TableID);
        
		ReportData reportData = new ReportData();
		
		int addEXP = charKey.EXP + getExp;
		float fMaxExpRatio = 0.0f;
		bool bLevelUp = false;
		string strSliderForegroundImg= string.Empty;
		if (tableType == TableType._Hero)
		{
			GameDataHero heroData;
			if (GameFramework.Instance._HeroTable.GetData((uint)charKey.TableID, out heroData))
			{
				fMaxExpRatio = GameUtil.CalculateHeroExpRatio(heroData.Level, addEXP);
				strSliderForegroundImg = "LineGaugeYellow";
				reportData.transEffect = m_transHeroLevelUpEffectPrefab;
				if (GameUtil.CalculateHeroExpRatio(GameUtil.GetGlobalHeroMaxLevel(), charKey.EXP) >= 1.0f)
				{
					reportData.bIsBeforeMaxLevel = true;
				}else
				{
					reportData.bIsBeforeMaxLevel = false;
				}
			}
		}else if (tableType == TableType._NPC)
		{
			NPCData npcData;
			if (GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData))
			{
				fMaxExpRatio = GameUtil.CalculateNPCExpRatio(charKey.iLevel, charKey.maxLevel, charKey.grade, addEXP);
				// NPCs with a level expansion count above 0 get the green gauge; others get the
				// default one.
				strSliderForegroundImg = charKey.iLevelExpandCount > 0 ?  "LineGaugeGreen" : "LineGauge";
				reportData.transEffect = m_transPartyLevelUpEffectPrefab;
				if (GameUtil.CalculateHeroExpRatio(charKey.maxLevel, charKey.EXP) >= 1.0f)
				{
					reportData.bIsBeforeMaxLevel = true;
				}else
				{
					reportData.bIsBeforeMaxLevel = false;
				}
			}
		}
		
		if (fMaxExpRatio >= 1.0f)
		{
			bLevelUp = true;
		}

		reportData.charKey = charKey;
		reportData.iGetExp = getExp;
		reportData.bIsLevelUp = bLevelUp;
		reportData.strSliderForegroundImg = strSliderForegroundImg;
		
		if(info != null)
		{
			reportData.battleSummaryInfo = info;
			// Each stat is rounded before summing, e.g. 120.4 + 30.6 + 0 gives 120 + 31 + 0 = 151.
			reportData.iContribution = Mathf.RoundToInt(info.givenDamagePoint) + Mathf.RoundToInt(info.receivedDamagePoint) + Mathf.RoundToInt(info.givenHealPoint);
		}		

        return reportData;
    }
	
	/// <summary>
	/// Contribution is always written; the other labels are written only when battle info exists,
	/// and rounded to whole numbers with thousands separators.
	/// </summary>
	void SetReportLabelUI(Transform reportItem, ReportData data)
	{
		UILabel totalContributionLabel = GameUtil.FindChildRecursiveType<UILabel>(reportItem, "Group_ReportLabel/Label_Contribution");
		GameUtil.SetLabelText(totalContributionLabel, data.iContribution.ToString("N0"));
		
		if(data.battleSummaryInfo == null)
			return;
		
		UILabel killCountLabel = GameUtil.FindChildRecursiveType<UILabel>(reportItem, "Group_ReportLabel/Label_KillCount");
		GameUtil.SetLabelText(killCountLabel, data.battleSummaryInfo.killCount.ToString("N0"));
		
		UILabel addedDamageLabel = GameUtil.FindChildRecursiveType<UILabel>(reportItem, "Group_ReportLabel/Label_AddedDamage");
		GameUtil.SetLabelText(addedDamageLabel, Mathf.RoundToInt(data.battleSummaryInfo.givenDamagePoint).ToString("N0"));
		
		UILabel recvDamageLabel = GameUtil.FindChildRecursiveType<UILabel>(reportItem, "Group_ReportLabel/Label_RecvDamage");
		GameUtil.SetLabelText(recvDamageLabel, Mathf.RoundToInt(data.battleSummaryInfo.receivedDamagePoint).ToString("N0"));
		
		UILabel healingLabel = GameUtil.FindChildRecursiveType<UILabel>(reportItem, "Group_ReportLabel/Label_Healing");
		GameUtil.SetLabelText(healingLabel, Mathf.RoundToInt(data.battleSummaryInfo.givenHealPoint).ToString("N0"));
		
		UILabel skillCountLabel = GameUtil.FindChildRecursiveType<UILabel>(reportItem, "Group_ReportLabel/Label_SkillUseCount");
		GameUtil.SetLabelText(skillCountLabel, data.battleSummaryInfo.skillFireCount.ToString("N0"));
	}
	
	/// <summary>
	/// In ADVENTURE mode, this reads the stage's dungeon type when a stage entry exists.
	/// </summary>
	bool IsShowEXPSlider()
	{
		// PVP, wave and NweGPVP results never show the experience slider.
		if(GameManager.g_eGameMode ==  eGAMEMODE.PVP || GameManager.g_eGameMode ==  eGAMEMODE.Wave ||  GameManager.g_eGameMode ==  eGAMEMODE.NweGPVP)
			return false;
		if(GameManager.g_eGameMode ==  eGAMEMODE.ADVENTURE)
		{
			StageData stage = GetStageData ();
			if(stage != null && stage.dungeonType == DungeonType.Special_Coin)
				return false;
		}
		return true;
	}

    /// <summary>
    /// Header click path: sort the data, then move the row contents into the new order without
    /// recreating any rows.
    /// </summary>
    public void OnReportListSort(Transform sortBasis)
	{
		ReportListSort(sortBasis);
		ChangeUIData();
	}

	/// <summary>
	/// Headers without a ButtonIndex are ignored, and the direction and arrow stay as they were.
	/// </summary>
	void ReportListSort(Transform sortBasis)
	{
		ButtonIndex idx = sortBasis.GetComponent<ButtonIndex>();
		if(idx != null)
		{
			SetOrderBy(sortBasis);
			SetOrderByArrow(sortBasis);
			ReportListSort((SortType)idx.index, sortBasis);
		}
	}
	
	/// <summary>
	/// A new column starts with isOrderByAsc true, while clicking the same column again flips it.
	/// </summary>
	void SetOrderBy(Transform sortBasis)
	{
		if(m_transSortBasis == null || !sortBasis.Equals(m_transSortBasis))
		{
			isOrderByAsc = true;
			m_transSortBasis = sortBasis;
		}
		else
		{
			isOrderByAsc = !isOrderByAsc;
		}
	}
	
	/// <summary>
	/// The arrow is reparented under the active header at the y captured in Awake; it is rotated
	/// 180 degrees about z when isOrderByAsc is false.
	/// </summary>
	void SetOrderByArrow(Transform sortBasis)
	{
		if(m_transOrderArrow.parent	!= sortBasis)
		{
			m_transOrderArrow.parent = sortBasis;
			m_transOrderArrow.localPosition = Vector3.up*m_fArrowYPos;
		}  
		
		if(isOrderByAsc)
			m_transOrderArrow.localRotation = Quaternion.identity;
		else
			m_transOrderArrow.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
	}
										
	/// <summary>
	/// List.Sort is not stable, so rows with equal values may swap places between sorts.
	/// </summary>
	void ReportListSort(SortType sortType, Transform sortBasis)
	{
		switch(sortType)
		{
		case SortType.Contribution:
			m_listReportData.Sort(SortContribution);
			break;
		case SortType.KiilCount:
			m_listReportData.Sort(SortKillCount);
			break;
		case SortType.AddedDamage:
			m_listReportData.Sort(SortAddedDamage);
			break;
		case SortType.RecvDamage:
			m_listReportData.Sort(SortRecvDamage);
			break;
		case SortType.Healing:
			m_listReportData.Sort(SortHealing);
			break;
		case SortType.SkillUseCount:
			m_listReportData.Sort(SortSkillUseCount);
			break;
		}
	}

	/// <summary>
	/// With isOrderByAsc true, B is compared to A, so larger contributions sort first; otherwise
	/// smaller ones come first. The other comparers follow the same pattern.
	/// </summary>
	int SortContribution(ReportData dataA, ReportData dataB)
	{
		if(isOrderByAsc)
			return dataB.iContribution.CompareTo(dataA.iContribution);
		else
			return dataA.iContribution.CompareTo(dataB.iContribution);
	}

	/// <summary>
	/// The stat comparers dereference battleSummaryInfo, which is only set when CreateReportData
	/// received info.
	/// </summary>
	int SortKillCount(ReportData dataA, ReportData dataB)
	{
		if(isOrderByAsc)
			return dataB.battleSummaryInfo.killCount.CompareTo(dataA.battleSummaryInfo.killCount);
		else
			return dataA.battleSummaryInfo.killCount.CompareTo(dataB.battleSummaryInfo.killCount);
	}
	
	int SortAddedDamage(ReportData dataA, ReportData dataB)
	{
		if(isOrderByAsc)
			return dataB.battleSummaryInfo.givenDamagePoint.CompareTo(dataA.battleSummaryInfo.givenDamagePoint);
		else
			return dataA.battleSummaryInfo.givenDamagePoint.CompareTo(dataB.battleSummaryInfo.givenDamagePoint);
	}
	
	int SortRecvDamage(ReportData dataA, ReportData dataB)
	{
		if(isOrderByAsc)
			return dataB.battleSummaryInfo.receivedDamagePoint.CompareTo(dataA.battleSummaryInfo.receivedDamagePoint);
		else
			return dataA.battleSummaryInfo.receivedDamagePoint.CompareTo(dataB.battleSummaryInfo.receivedDamagePoint);
	}
	
	int SortHealing(ReportData dataA, ReportData dataB)
	{
		if(isOrderByAsc)
			return dataB.battleSummaryInfo.givenHealPoint.CompareTo(dataA.battleSummaryInfo.givenHealPoint);
		else
			return dataA.battleSummaryInfo.givenHealPoint.CompareTo(dataB.battleSummaryInfo.givenHealPoint);
	}
	
	int SortSkillUseCount(ReportData dataA, ReportData dataB)
	{
		if(isOrderByAsc)
			return dataB.battleSummaryInfo.skillFireCount.CompareTo(dataA.battleSummaryInfo.skillFireCount);
		else
			return dataA.battleSummaryInfo.skillFireCount.CompareTo(dataB.battleSummaryInfo.skillFireCount);
	}
	
	/// <summary>
	/// Rows stay in place in the grid. For each grid slot i, the level and label groups of sorted
	/// entry i are moved in with their local positions kept, so slot i shows entry i. This assumes
	/// the grid holds no more children than the list has entries.
	/// </summary>
	void ChangeUIData()
	{
		if (m_gridReport != null)
		{
			for(int i = 0; i < m_gridReport.transform.childCount; ++i)
			{
				Transform reportItem = m_gridReport.transform.GetChild(i);
				
				Vector3 tempLevelInfoPos = m_listReportData[i].transLevelInfo.localPosition;
				Vector3 tempReportDataPos = m_listReportData[i].transReportData.localPosition;
				
				m_listReportData[i].transLevelInfo.parent = reportItem;
				m_listReportData[i].transReportData.parent =  reportItem;
				
				m_listReportData[i].transLevelInfo.localPosition = tempLevelInfoPos;
				m_listReportData[i].transReportData.localPosition = tempReportDataPos;
			}
		}
	}
	
	/// <summary>
	/// Keys each NPC entity by its itemKey; Dictionary.Add throws if two entries share a key.
	/// </summary>
	Dictionary<CharKey, Entity>  GetNPCEntityMap()
	{
		Dictionary<CharKey, Entity> npcEntityMap = new Dictionary<CharKey, Entity>();
		
		for (int i=0;i<GameManager.instance.gameNPCInfoList.Count;i++)
		{
			npcEntityMap.Add(GameManager.instance.gameNPCInfoList[i].itemKey, GameManager.instance.gameNPCInfoList[i].entity);
		}
		return npcEntityMap;
	}
	
	/// <summary>
	/// Same cloning as CreateReportItem, but under the background grid.
	/// </summary>
	Transform CreateReportItemBackgroundGroup()
	{
		GameObject goNewReportItemBackground = Instantiate(m_transReportItemBackground.gameObject) as GameObject;
		Transform transNewReportItemBackground = goNewReportItemBackground.transform;
		transNewReportItemBackground.parent = m_gridReportBackground.transform;
		transNewReportItemBackground.localScale = Vector3.one;
		goNewReportItemBackground.SetActive(true);
		
		return transNewReportItemBackground;
	}
	
	/// <summary>
	/// Activates child index modulo child count; with 2 variants, rows 0, 1, 2 get children 0, 1,
	/// 0.
	/// </summary>
	void SetActiveBackground(Transform GroupItem, int modIndex)
	{
		if(GroupItem != null)
		{
			int index = (modIndex) % GroupItem.childCount;
			GroupItem.GetChild(index).gameObject.SetActive(true);
		}
	}
}
