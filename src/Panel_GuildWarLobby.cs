/*
 * Drives the guild war lobby screen from the shared match data in
 * RecvGlobalValue.g_RecvGuildMainData. Awake looks up the widgets, sets their captions, then
 * either redraws at once or asks the server for fresh match info with ReSettingInfo as the
 * callback. ReSettingInfo picks the status text, countdown and button set, and tints the
 * remaining-attack sprites. Update runs two one-second timers: one asks the TCP link for an update
 * when a fighting user's time limit has passed, the other ticks the countdown and re-requests info
 * when it expires. In guild dummy mode, Awake builds a step-by-step tutorial whose last callback
 * fakes an AI opponent and loads the PVP scene.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;
using System.Collections.Generic;

public class Panel_GuildWarLobby : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so packet callbacks and static helpers reach the live
    /// panel through it and see null once it is gone.
    /// </summary>
    public static	Panel_GuildWarLobby	kInst = null;
    TweenAlpha  m_tweenAlpha = null;

    public static	int	DISABLE_OUT_REMAIN_SECOND = 10;
    /// <summary>
    /// Maps a shop table ID to whether that item is selected. OnClickItemBuy fills it and hands
    /// this same dictionary to RecvGlobalValue.g_selectedItems.
    /// </summary>
    public Dictionary<int, bool> selectedItems;
    /// <summary>
    /// Static flag shared by GuildWarSetFinish, which sets it, and GuildWarEnd, which leaves the
    /// scene only while it is true. Awake resets it for each new lobby.
    /// </summary>
    static	bool	m_bEndGame = false;
    public static bool ms_bCallStart = false;
    public GameObject PartyStatusPrefab = null;
    public GameObject Body = null;

    public GameObject PartyUnitSettingCheck = null;

    UILabel LabelStateInfo = null;
    UILabel LabelNowTimeReal = null;
    GameObject ButtonUnitSettingCheckOn = null;
    GameObject ButtonUnitSettingCheckOff = null;
    GameObject ButtonUnitSettingCheckDisabled = null;
    GameObject ButtonRewardOn = null;
    GameObject ButtonRewardOff = null;
    GameObject ButtonRewardList = null;
    GameObject ButtonUnitSettingOn = null;
    GameObject ButtonUnitSettingOff = null;
    UISprite RemainBattleCnt1 = null;
    UISprite RemainBattleCnt2 = null;
    
    /// <summary>
    /// Countdown timer. Update adds deltaTime until it reaches fTimeMax (one second), then redraws
    /// the remaining time and resets it to zero.
    /// </summary>
    float fTime = 0;
    float fTimeMax = 1.0f;

    public GameObject PrefabStar = null;
    public GameObject PrefabHelp = null;

    /// <summary>
    /// Local positions used by AddStarMove as the start and end points of the flying star, one for
    /// each team's side.
    /// </summary>
    Vector3 MyTeam = new Vector3(-743f, -117.0f, 0.0f);
    Vector3 EnemyTeam = new Vector3(301.0f, -117.0f, 0.0f);

    /// <summary>
    /// Second one-second timer, kept apart from fTime, that paces the scan for users whose battle
    /// time limit has passed.
    /// </summary>
    float fStatusLimitTime = 0;
    float fStatusLimitTimeMax = 1.0f;


    public GameObject PrefabRewardList = null;
   

    List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton = null;
    public List<GameObject> tutorialOnGameObject = null;

    public GameObject m_guide;

    [HideInInspector]
    public GameResultGuide tutorial_guide;

    /// <summary>
    /// Index of the next tutorialOnGameObject entry to show. Only SettingTutorialOnGameObject
    /// advances it.
    /// </summary>
    private int iCountToturialBox;

    /// <summary>
    /// Stays false until Awake has found every widget. ReSettingInfo and Update return at once
    /// while it is false, so an early callback never touches unset labels. OnDestroy clears it
    /// again.
    /// </summary>
    private bool AwakeOneSetting = false;
    void Awake()
    {
        AwakeOneSetting = false;

        if (DynamicUIManager.m_CurNetCheker != null) DynamicUIManager.m_CurNetCheker.Show();
        
        // Cleared so that a finish flag left over from an earlier war cannot make GuildWarEnd
        // leave this new lobby.
        m_bEndGame = false;

        kInst = this;

        m_tweenAlpha = GetComponent<TweenAlpha>();

        selectedItems = new Dictionary<int, bool>();


        // This local shadows the public Body field. The lookups here use the child named "Body",
        // while RecvPartyStatus and RefreshNPCList toggle the field assigned in the inspector.
        Transform Body = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Body");
        Transform Info_Widget = GameUtil.FindChildRecursiveType<Transform>(Body, "Info_Widget");
        LabelStateInfo = GameUtil.FindChildRecursiveType<UILabel>(Info_Widget, "State/Label");
        LabelNowTimeReal = GameUtil.FindChildRecursiveType<UILabel>(Info_Widget, "Time/Label");
        ButtonUnitSettingCheckOn = Body.FindChild("Button_UnitSettingCheckOn").gameObject;
        ButtonUnitSettingCheckOff = Body.FindChild("Button_UnitSettingCheckOff").gameObject;
        ButtonUnitSettingCheckDisabled = Body.FindChild("Button_UnitSettingCheckDisabled").gameObject;
        ButtonRewardOn = Body.FindChild("Button_RewardOn").gameObject;
        ButtonRewardOff = Body.FindChild("Button_RewardOff").gameObject;
        ButtonRewardList = Body.FindChild("Button_RewardList").gameObject;
        // The reward buttons start hidden. ReSettingInfo keeps Reward On and Off hidden, and
        // nothing in this class shows the reward list button again.
        GameUtil.SetActive(ButtonRewardOn, false);
        GameUtil.SetActive(ButtonRewardOff, false);
        GameUtil.SetActive(ButtonRewardList, false);
        ButtonUnitSettingOn = Body.FindChild("Button_UnitSettingOn").gameObject;
        ButtonUnitSettingOff = Body.FindChild("Button_UnitSettingOff").gameObject;

        // All three ready-check variants get the same caption, so the button reads the same
        // whichever variant ReSettingInfo leaves active.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonUnitSettingCheckOn.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_READY));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonUnitSettingCheckOff.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_READY));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonUnitSettingCheckDisabled.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_READY));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonRewardOn.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_GET));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonRewardOff.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_GET));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonRewardList.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_LIST));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonUnitSettingOn.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_PARTY_SETTING));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(ButtonUnitSettingOff.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_PARTY_SETTING));

        // Hidden at first. ReSettingInfo later decides whether the On or the Off variant is
        // visible.
        ButtonUnitSettingOff.SetActive(false);

        Transform RemainBattleCntData = GameUtil.FindChildRecursiveType<Transform>(Info_Widget, "RemainBattleCnt");
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(RemainBattleCntData, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_ATTACK_COUNT));
        // Two sprites stand for up to two remaining attacks. ReSettingInfo tints each one white or
        // black.
        RemainBattleCnt1 = GameUtil.FindChildRecursiveType<UISprite>(RemainBattleCntData, "RemainBattleCnt1");
        RemainBattleCnt2 = GameUtil.FindChildRecursiveType<UISprite>(RemainBattleCntData, "RemainBattleCnt2");

        // Set before the ReSettingInfo calls below, which would otherwise return without drawing.
        AwakeOneSetting = true;
        // With cached data, a one-shot g_NoAwakeSendMatchInfo flag means redraw from the cache and
        // clear the flag. Without that flag, mark bOneScoreCnt and fetch fresh info. With no data
        // at all, ReSettingInfo returns at once, so nothing is drawn yet.
        if (RecvGlobalValue.g_RecvGuildMainData != null)
        {
			if(RecvGlobalValue.g_NoAwakeSendMatchInfo)
			{
				RecvGlobalValue.g_NoAwakeSendMatchInfo = false;
				ReSettingInfo();
			}
			else
			{
				RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt = true;
				if (CommonWebPacketProcess.kInst)
				{
					CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(new PacketLogicCallbackFun(ReSettingInfo));
				}
			}
        }
		else
		{
			ReSettingInfo();
		}

		RecvGlobalValue.g_bGuildWarStartSoon = false;
        // The lobby runs in Dungeon mode. GuildTutorialNextFunc switches to NweGPVP before it
        // loads the tutorial battle.
        GameManager.g_eGameMode = eGAMEMODE.Dungeon;
        // The value 1 is consumed once: it is set to -1 so the mail new icon is raised only on the
        // first lobby entry after it was set.
        if (RecvGlobalValue.g_GuildBattleGetheartPost == 1)
        {
            RecvGlobalValue.g_GuildBattleGetheartPost = -1;
            TopMenuPanel.ShowMailNewIcon(true);
        }

        // Every highlight object starts hidden. The Tutorial_Box child is active only in guild
        // dummy mode.
        AlllFalseTutorialOnGameObject();
        GameUtil.SetActive(GameUtil.FindChildRecursiveType<Transform>(transform, "Tutorial/Tutorial_Box"), GameFramework.Instance.isGuildDummy);
        if (GameFramework.Instance.isGuildDummy)
        {
            tutorialList = new List<TutorialProgress>();
            GameObject obj = (GameObject)Instantiate(m_guide);
            // The guide is parented under the scene object found by the name AnchorBottomRight,
            // with unit scale kept so it renders at its own size.
            obj.transform.parent = GameObject.Find("AnchorBottomRight").transform;
            obj.transform.localPosition = new Vector3(0f, 11f, 17f);
            obj.transform.localScale = Vector3.one;
            tutorial_guide = obj.GetComponent<GameResultGuide>();
            // In dummy mode the status label always shows the Battle_Ing text, whatever the server
            // data says.
            LabelStateInfo.text = GetGuilStatus(GuildBattleStatusType.Battle_Ing);
            SetTutorial();
            // Shows the first highlight box (index 0) and moves the counter to 1 before any step
            // runs.
            SettingTutorialOnGameObject();
        }
    }
    
    /// <summary>
    /// Builds one TutorialProgress per tutorialPointButton, all with the same start index and no
    /// dim, finger or top message. Even steps 0 to 10 keep the guide inactive and move the
    /// highlight forward. Odd steps and step 12 hide all highlights. Only step 0 puts the user's
    /// nickname in the wildcard. After the list is built, the guide starts at step 0 with
    /// GuildTutorialNextFunc as its finish callback and is then switched off.
    /// </summary>
    void SetTutorial()
    {
		for(int i = 0; i < tutorialPointButton.Count; i++)
        {
			TutorialProgress data = new TutorialProgress();
			data.TutorialIndex = i;
			data.button_Background = tutorialPointButton[i];
			data.startDefineIndex = 1078;
			if(i == 0)
			{
               data.wildCard_name = RecvGlobalValue.g_strUserNickName;
            }
            else
            {
                data.wildCard_name = string.Empty;
            }
			data.isMessageTop = false;
			data.isDimmed = false;
			data.isViewFinger = false;
			switch(i)
			{
            case 0:
            case 2:
            case 4:
            case 6:
            case 8:
            case 10:
                data.isGuideActive = false;
                data.nextStepFunc = SettingTutorialOnGameObject;
                break;
            case 1:
            case 3:
            case 5:
            case 7:
            case 9:
            case 11:
            case 12:
                data.nextStepFunc = AlllFalseTutorialOnGameObject;
                break;
			}
			tutorialList.Add(data);
		}
		tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.Guild, GuildTutorialNextFunc);
		tutorial_guide.GuideOff();
	}

    /// <summary>
    /// Hides every box and shows the one at the counter, so each call moves the highlight one box
    /// forward. For example, the counter at 2 shows box 2 and leaves the counter at 3.
    /// </summary>
    void SettingTutorialOnGameObject()
    {
        AlllFalseTutorialOnGameObject();
        tutorialOnGameObject[iCountToturialBox].SetActive(true);
        iCountToturialBox++;
    }

    void AlllFalseTutorialOnGameObject()
    {
        for (int i = 0; i < tutorialOnGameObject.Count; i++)
		{
            tutorialOnGameObject[i].SetActive(false);
        }
    }

	/// <summary>
	/// Stages the tutorial battle. It turns random dummy NPC JSON into npcData, builds a single AI
	/// player with an empty item set, and fills in the enemy guild, name and rank. It saves the
	/// real nickname and swaps in a tutorial name, sets a 300-second battle, then loads the PVP_01
	/// scene and hides the top menu.
	/// </summary>
	void GuildTutorialNextFunc()
	{
        Dictionary<long, RecvNpcData> npcData = new Dictionary<long, RecvNpcData>();
		RecvGlobalValue.SetRecvNpcData(GetDummyNpcs(), npcData);
		Dictionary<long, RecvItemData> itemData = null;
		itemData = new Dictionary<long, RecvItemData>();
		// AI players from any earlier battle are cleared first, so only the generated dummy stays.
		RecvGlobalValue.ClearAIPlayer();
		RecvGlobalValue.GenerateAIPlayerFromRecvData(0,901000001, itemData, npcData, "Dummy",0);
		RecvGlobalValue.g_strEnemyGuildTableID = 901000001;
		RecvGlobalValue.g_strEnemyNickName = StringManager.GetUIString(eUIString.UISTRING_GUILD_TUTORIAL_TEAM2_MEMBER1);
		RecvGlobalValue.g_strEnemyPvpRank = 0;
		// Must run before the next line overwrites g_strUserNickName, or the player's real
		// nickname would be lost.
		RecvGlobalValue.g_strBeforeUserNickName = RecvGlobalValue.g_strUserNickName;
		RecvGlobalValue.g_strUserNickName = StringManager.GetUIString(eUIString.UISTRING_GUILD_TUTORIAL_TEAM1_MEMBER1);
		RecvGlobalValue.g_battle_time = 300;
		
		GameFramework.Instance.GotoScene("PVP_01", false, false);
		TopMenuPanel.Show(false);
		
	    GameManager.g_eGameMode = eGAMEMODE.NweGPVP;
	}

    public void ReSettingInfo()
    {//길드정보 갱신하고 다시 뿌림
		if(!AwakeOneSetting)
			return;
		// Reads the global data fresh each call, so it always draws whatever the last packet
		// stored.
		RecvGuildMainData data = RecvGlobalValue.g_RecvGuildMainData;
		if (data == null)
			return;

        LabelStateInfo.text = GetGuilStatus(data.status_type);
        // Remaining time is end_date minus the local clock. Once that has passed, the parts are
        // negative and GetstringTime shows each one as "00".
        System.TimeSpan timeSpan = RecvGlobalValue.g_RecvGuildMainData.end_date - System.DateTime.Now;
        if (LabelNowTimeReal)
        {
            LabelNowTimeReal.text = GetstringTime(timeSpan.Hours) + " : " + GetstringTime(timeSpan.Minutes) + " : " + GetstringTime(timeSpan.Seconds);
        }
        // While results are being summed, every unit-setting, ready-check and reward button is
        // hidden.
        if (data.status_type == GuildBattleStatusType.Result_Sum_Ing)
        {
            GameUtil.SetActive(ButtonUnitSettingOn, false);
            GameUtil.SetActive(ButtonUnitSettingOff, false);
            GameUtil.SetActive(ButtonUnitSettingCheckOn, false);
            GameUtil.SetActive(ButtonUnitSettingCheckOff, false);
            GameUtil.SetActive(ButtonUnitSettingCheckDisabled, false);
            GameUtil.SetActive(ButtonRewardOn, false);
            GameUtil.SetActive(ButtonRewardOff, false);
        }
        else
        {
            // Only during Ready_Ing are buttons shown: if the user is ready, CheckOn and
            // UnitSettingOn; if not, CheckOff and UnitSettingOff. Disabled stays hidden either
            // way.
            if (data.status_type == GuildBattleStatusType.Ready_Ing)
            {
                bool readystate = GetGuildUserStatus();
                GameUtil.SetActive(ButtonUnitSettingCheckOn, readystate);
                GameUtil.SetActive(ButtonUnitSettingCheckOff, !readystate);
                GameUtil.SetActive(ButtonUnitSettingCheckDisabled, false);
                GameUtil.SetActive(ButtonUnitSettingOn, readystate);
                GameUtil.SetActive(ButtonUnitSettingOff, !readystate);
            }
            else
            {
                GameUtil.SetActive(ButtonUnitSettingCheckOn, false);
                GameUtil.SetActive(ButtonUnitSettingCheckOff, false);
                GameUtil.SetActive(ButtonUnitSettingCheckDisabled, false);
                GameUtil.SetActive(ButtonUnitSettingOn, false);
                GameUtil.SetActive(ButtonUnitSettingOff, false);
            }
            GameUtil.SetActive(ButtonRewardOn, false);
            GameUtil.SetActive(ButtonRewardOff, false);
        }

        // With remain_battle_cnt at 2 or more, both sprites are white. At 1, the first is white
        // and the second black. At 0 or less, both are black.
        if (RecvGlobalValue.g_RecvGuildMainData.remain_battle_cnt >= 1)
        {
            RemainBattleCnt1.color = Color.white;
        }
        else
        {
            RemainBattleCnt1.color = Color.black;
        }

        if (RecvGlobalValue.g_RecvGuildMainData.remain_battle_cnt >= 2)
        {
            RemainBattleCnt2.color = Color.white;
        }
        else
        {
            RemainBattleCnt2.color = Color.black;
        }

        // Lets the VS panel redraw from the same fresh data, if it exists.
        if (GuildWarLobby_VS.kInst)
        {
            GuildWarLobby_VS.kInst.ReSettingGuildMainData();
        }
    }

    /// <summary>
    /// Returns true when there is no match data yet. Otherwise it returns true only if the user's
    /// own status is Ready_Ing.
    /// </summary>
    bool GetGuildUserStatus()
    {
        RecvGuildMainData data = RecvGlobalValue.g_RecvGuildMainData;
        if (data == null)
            return true;
        bool bRet = false;
        if (data.my_guild_user_status_type == GuildUserStatusType.Ready_Ing)
        {
            bRet = true;
        }
        return bRet;
    }

    /// <summary>
    /// Pads a time part to two digits: zero or negative gives "00", 7 gives "07", 15 gives "15",
    /// and 123 stays "123".
    /// </summary>
    string GetstringTime(int ntime)
    {
        string pTime = string.Empty;
        if (ntime <= 0)
        {
            pTime = "00";
        }
        else if (ntime < 10)
        {
            pTime = "0" + ntime.ToString();
        }
        else
        {
            pTime = ntime.ToString();
        }

        return pTime;
    }

    /// <summary>
    /// Maps a battle status to its UI string. A status not listed leaves the result empty.
    /// </summary>
    string GetGuilStatus(GuildBattleStatusType nStatusType)
    {
        string pRet = string.Empty;

        switch (nStatusType)
        {
            case GuildBattleStatusType.Normal:
                pRet = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_STATUS_1);
                break;
            case GuildBattleStatusType.Match_Ing:
                pRet = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_STATUS_2);
                break;
            case GuildBattleStatusType.Ready_Ing:
                pRet = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_STATUS_3);
                break;
            case GuildBattleStatusType.Battle_Ing:
                pRet = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_STATUS_4);
                break;
            case GuildBattleStatusType.Result_Sum_Ing:
                pRet = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_STATUS_5);
                break;
        }

        // Strips every backslash from the table text before it is shown.
        pRet = pRet.ToString().Replace("\\", string.Empty);
        return pRet;
    }

    private void Start()
    {
        // Cleared on each lobby start, so GuildWarEnd can leave this lobby once when the war
        // finishes.
        RecvGlobalValue.g_bIsSceneOut = false;
    }

    private void Update()
    {
        if (LabelNowTimeReal == null || RecvGlobalValue.g_RecvGuildMainData == null) return;
		if (!AwakeOneSetting)
		{
			return;
		}
        // Once a second, scans user_list1 and then user_list2 for a user in BATTLE status whose
        // limit time has passed. The first match sends one TcpSendInfoUpdate and ends the whole
        // scan. If no TCP instance exists, the scan goes on without sending. The timer resets
        // either way.
        if (fStatusLimitTime < fStatusLimitTimeMax)
            fStatusLimitTime += Time.deltaTime;
        else
        {
            bool bFindPlayer = false;
            for (int i = 0; i < RecvGlobalValue.g_RecvGuildMainData.user_list1.Count; i++)
            {
                // Users whose limit time equals the current moment exactly are skipped, and only
                // BATTLE users are checked.
                if (RecvGlobalValue.g_RecvGuildMainData.user_list1[i].guild_user_status_limit_time != System.DateTime.Now && RecvGlobalValue.g_RecvGuildMainData.user_list1[i].guild_user_status_type == GuildBattleUserStatus.BATTLE)
                {
                    System.TimeSpan userTimeSpan = RecvGlobalValue.g_RecvGuildMainData.user_list1[i].guild_user_status_limit_time - System.DateTime.Now;

                    if (userTimeSpan < System.TimeSpan.Zero)
                    {
                        if (GuildBattleTcp.Instance)
                        {
                            GuildBattleTcp.Instance.TcpSendInfoUpdate();
                            bFindPlayer = true;
                            break;
                        }

                    }
                }
            }

            // The second list is scanned only when the first gave no match, so at most one update
            // is sent per tick.
            if (!bFindPlayer)
            {
                for (int i = 0; i < RecvGlobalValue.g_RecvGuildMainData.user_list2.Count; i++)
                {
                    if (RecvGlobalValue.g_RecvGuildMainData.user_list2[i].guild_user_status_limit_time != System.DateTime.Now && RecvGlobalValue.g_RecvGuildMainData.user_list2[i].guild_user_status_type == GuildBattleUserStatus.BATTLE)
                    {
                        System.TimeSpan userTimeSpan = RecvGlobalValue.g_RecvGuildMainData.user_list2[i].guild_user_status_limit_time - System.DateTime.Now;

                        if (userTimeSpan < System.TimeSpan.Zero)
                        {
                            if (GuildBattleTcp.Instance)
                            {
                                GuildBattleTcp.Instance.TcpSendInfoUpdate();
                                bFindPlayer = true;
                                break;
                            }

                        }
                    }
                }
            }
            fStatusLimitTime = 0;
        }

        // The countdown runs only while bStatusChageOne is set. It is cleared at expiry, so expiry
        // is handled once until new data sets it again.
        if (!RecvGlobalValue.g_RecvGuildMainData.bStatusChageOne)
            return;

        if (fTime < fTimeMax)
            fTime += Time.deltaTime;
        else
        {
            System.TimeSpan timeSpan = RecvGlobalValue.g_RecvGuildMainData.end_date - System.DateTime.Now;
            // At expiry, the label is zeroed and the flag cleared. If the status was Ready_Ing or
            // Battle_Ing, one match info request is sent with ReSettingInfo as the callback, which
            // brings in the next phase's end_date.
            if (timeSpan <= System.TimeSpan.Zero)
            {
                GameUtil.SetLabelText(LabelNowTimeReal, "00 : 00 : 00");
                RecvGlobalValue.g_RecvGuildMainData.bStatusChageOne = false;

                if(kInst && GameFramework.Instance)
                {
                    if(RecvGlobalValue.g_RecvGuildMainData.status_type == GuildBattleStatusType.Ready_Ing||
                        RecvGlobalValue.g_RecvGuildMainData.status_type == GuildBattleStatusType.Battle_Ing)
                    CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(new PacketLogicCallbackFun(kInst.ReSettingInfo));
                }
            }
            else
            {
                // Still running, so the label shows hours, minutes and seconds, each padded by
                // GetstringTime.
                GameUtil.SetLabelText(LabelNowTimeReal, GetstringTime(timeSpan.Hours) + " : " + GetstringTime(timeSpan.Minutes) + " : " + GetstringTime(timeSpan.Seconds));
            }
            fTime = 0;
        }
    }

	/// <summary>
	/// Static, so it works without a panel instance. It marks the war as ended, closes the CalnoLia
	/// client connection and clears g_bGuildWarSetFinish.
	/// </summary>
	public static void GuildWarSetFinish()
	{
		m_bEndGame = true;

        CalnoLia.Client.Close();
		RecvGlobalValue.g_bGuildWarSetFinish = false;
	}

	/// <summary>
	/// Acts only after GuildWarSetFinish. The g_bIsSceneOut guard means repeated calls change
	/// scenes once. It goes to the main scene and asks the summary panel to open there.
	/// </summary>
	public static void GuildWarEnd()
	{
		if(m_bEndGame)
		{
			if(RecvGlobalValue.g_bIsSceneOut)
				return;
			RecvGlobalValue.g_bIsSceneOut = true;
		    if (GameFramework.Instance != null) GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
			GuildWarSummary.OpenPanel = true;
			RecvGlobalValue.g_bGuildWarStartSoon = false;
		}
	}

    void OnDestroy () 
    {
        // Clearing the static instance makes the kInst checks in pending callbacks fail, so they
        // skip the destroyed panel. Mini chat is turned back on as the lobby closes.
        kInst = null;
	    if (MiniChatView.m_kInst != null)MiniChatView.m_kInst.EnableMiniChat(true);
        AwakeOneSetting = false;
    }
    
    /// <summary>
    /// Ignores objects without a ConsumeItem, and IDs missing from the cash shop table. Reward
    /// items are forced to selected with their toggle on. Any other item follows its toggle's
    /// current value, which is saved to PlayerPrefs as 1 or 0 under the item's key prefix plus
    /// PrefID, and the dictionary is then handed to the global.
    /// </summary>
    void OnClickItemBuy(GameObject itemObject)
    {
        // 클릭된 오브젝트 정보를 가져온다.
        ConsumeItem container = itemObject.GetComponent<ConsumeItem>();
        if (container == null) 
        {
            return;
        }

        // 아이템 정보를 테이블에서 가져온다.
        CashShopData pShopData;
        if (GameFramework.Instance._CashShopTable.GetData((uint)container.shopTableID, out pShopData) == false)
        {
            return;
        }
        if (container.isReward)
        {
            selectedItems[container.shopTableID] = true;
            itemObject.GetComponent<UIToggle>().value = true;
        }
        else
        {
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_IN);
            string playerPrefKey = container.playerPref_key + container.PrefID.ToString();
            int count = PlayerPrefs.GetInt(playerPrefKey);
            bool itemState = itemObject.GetComponent<UIToggle>().value;
            selectedItems[container.shopTableID] = itemState;
            PlayerPrefs.SetInt(playerPrefKey, itemState ? 1 : 0);
            foreach (KeyValuePair<int, bool> item in selectedItems)
            {
                Debug.Log(item.Value);
            }
            RecvGlobalValue.g_selectedItems = selectedItems;
        }
    }
    
    /// <summary>
    /// Fades the panel with its TweenAlpha. It then posts the guild war help message to chat, one
    /// chat line per piece, splitting wherever the text holds two backslashes followed by n.
    /// </summary>
    public void SettingComplete()
    {
        m_tweenAlpha.enabled = true;
        m_tweenAlpha.PlayForward();
        if (ChatListBox.m_kInst != null)
        {
            string[] GM = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_WAR_HELP_CHAT).Split(new string[] { "\\\\n" }, System.StringSplitOptions.None);
            foreach (string _g in GM)
            {
                ChatListBox.m_kInst.AddChatItem(_g, true);
            }
        }
    }

    public void OnButtonUnitSettingOn()
    {
        if (SoundManager.kInst != null) SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        RecvPartyStatus();
    }

    /// <summary>
    /// Marks bOneScoreCnt, registers this object as the receiver for PartyStatusPanel, opens the
    /// party status prefab and hides Body. RefreshNPCList later shows Body again.
    /// </summary>
    void RecvPartyStatus()
    {
        RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt = true;
        PartyStatusPanel.AdminReceiver = gameObject;
        Instantiate(PartyStatusPrefab);
        Body.SetActive(false);
    }

    /// <summary>
    /// Shows Body again after the party screen and re-requests match info, so the buttons reflect
    /// any new ready state.
    /// </summary>
    public void RefreshNPCList()
    {
        Body.SetActive(true);
        if (kInst && GameFramework.Instance)
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(new PacketLogicCallbackFun(kInst.ReSettingInfo));
        }
    }
    /// <summary>
    /// Opens a copy of the ready-check prefab and hands its party scroll view the supply character
    /// list, in single equip-group mode.
    /// </summary>
    public void OnButtonUnitSettingCheckOn()
    {
        if (SoundManager.kInst != null) SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        if (PartyUnitSettingCheck)
        {
            GameObject NewObj = (Instantiate(PartyUnitSettingCheck)) as GameObject;
            if (NewObj)
            {
                GuildScrollViewCher scrollView = GameUtil.FindChildRecursiveType<GuildScrollViewCher>(NewObj.transform, "Group_PartyList/UIPanel_Party");
                if (scrollView)
                {
                    scrollView.m_NpcList = GameFramework.Instance.supplyCharList;
                    scrollView.OneEquipGroup = true;
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that waits one second and then requests match info with ReSettingInfo as the
    /// callback, if the panel and framework still exist.
    /// </summary>
    System.Collections.IEnumerator ReSendPacket()
    {
        yield return new WaitForSeconds(1.0f);
        if (kInst && GameFramework.Instance)
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(new PacketLogicCallbackFun(kInst.ReSettingInfo));
        }
        yield break;
    }

    /// <summary>
    /// Sends the ready state only during Ready_Ing. The callback then re-fetches match info, so
    /// ReSettingInfo swaps in the ready buttons.
    /// </summary>
    public void OnButtonUnitSettingCheckOff()
    {
        if (RecvGlobalValue.g_RecvGuildMainData.status_type == GuildBattleStatusType.Ready_Ing)
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleReady(GuildUserStatusType.Ready_Ing, new PacketLogicCallbackFun(GuildBattleReadyCallBack));
        }
    }

    void GuildBattleReadyCallBack()
    {
        if (kInst && GameFramework.Instance)
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(new PacketLogicCallbackFun(kInst.ReSettingInfo));
        }
    }

    public void OnButtonRewardOn()
    {
        if (SoundManager.kInst != null) SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        // Requests the guild battle reward with no callback, so this panel does not redraw
        // afterwards.
        CommonWebPacketProcess.kInst.Send_Packet_GuildBattleReward(null);
    }

    public void OnButtonRewardList()
    {
        if (SoundManager.kInst != null) SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        if (PrefabRewardList)
        {
            GameObject NewObj = (Instantiate(PrefabRewardList)) as GameObject;
        }
    }
    /// <summary>
    /// Spawns a star under this panel at local zero and tweens it from startPos to endPos. AnimStar
    /// gets the team and count, and its OnFinish runs when the tween ends. The tween is reset
    /// before playing, so it always starts from startPos. Returns true in every case, even without
    /// a prefab.
    /// </summary>
    public bool ShowIconAnimation(bool nMyTeamAttck, int StarCount, Vector3 startPos, Vector3 endPos)
    {
        if (PrefabStar)
        {
            GameObject NewObj = (Instantiate(PrefabStar)) as GameObject;
            if (NewObj)
            {
                NewObj.transform.parent = transform;
                NewObj.transform.position = Vector3.zero;
                NewObj.transform.localPosition = Vector3.zero;
			    NewObj.GetComponent<TweenPosition>().from = startPos;
			    NewObj.GetComponent<TweenPosition>().to = endPos;
                NewObj.GetComponent<AnimStar>().Setting(nMyTeamAttck, StarCount);
                NewObj.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(NewObj.GetComponent<AnimStar>().OnFinish));
                NewObj.GetComponent<TweenPosition>().ResetToBeginning();
                NewObj.GetComponent<TweenPosition>().PlayForward(); 
                NewObj.SetActive(true);
                NewObj.transform.FindChild("Star").gameObject.SetActive(true);//별 보이게
            }
        }

        return true;
    }

    /// <summary>
    /// Forwards the finished star to the VS panel so it can update the score for that team.
    /// </summary>
    public void OnIconAnimationEnd(bool nMyTeamAttck, int StarCount)
    {
        if (GuildWarLobby_VS.kInst)
        {
            GuildWarLobby_VS.kInst.OneReSettingScoreCnt(nMyTeamAttck, StarCount);
        }
    }

    public void OnButtonHelp()
    {
        if (SoundManager.kInst != null) SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		if (PrefabHelp)
		{
			GameObject NewObj = (Instantiate(PrefabHelp)) as GameObject;
		}
    }


    /// <summary>
    /// Stars for the user's team fly from the enemy side to the user's side, and enemy stars fly
    /// the opposite way.
    /// </summary>
    public void AddStarMove(bool isMyTeam, int StarCount)
    {
        if (isMyTeam)
        {
            ShowIconAnimation(isMyTeam, StarCount, EnemyTeam, MyTeam);
        }
        else
        {
            ShowIconAnimation(isMyTeam, StarCount, MyTeam, EnemyTeam);
        }
    }

    /// <summary>
    /// Picks 4 distinct IDs at random from the 7 listed and builds one level-5 NPC JSON object for
    /// each. Sequence numbers start at 10000, and all three target slots get the NPC's order
    /// number. For example, the first NPC has seq 10000 and target 1, and the fourth has seq 10003
    /// and target 4. Exp comes from row 5 of the target EXP table, indexed by the NPC's grade, or 0
    /// if that row is missing.
    /// </summary>
    public static JSONArray GetDummyNpcs()
    {
        JSONArray Npcs = new JSONArray();
        List<int> dummyNpcs = new List<int>();
        dummyNpcs.Add(81141);
        dummyNpcs.Add(81261);
        dummyNpcs.Add(81381);
        dummyNpcs.Add(81441);
        dummyNpcs.Add(81931);
        dummyNpcs.Add(81111);
        dummyNpcs.Add(81131);
        Dictionary<int, int> targetDummyNpcs = new Dictionary<int, int>();
        while (targetDummyNpcs.Count < 4)
        {
            int trand = Random.Range(0, dummyNpcs.Count);
            // Each picked ID is removed from the list, and the listed IDs are distinct, so this
            // check always passes. The loop therefore runs exactly four times, each draw over a
            // shorter list.
            if (targetDummyNpcs.ContainsKey(dummyNpcs[trand]) == false)
            {
                targetDummyNpcs.Add(dummyNpcs[trand], 1);
                dummyNpcs.Remove(dummyNpcs[trand]);
            }
        }
        
        int iter = 10000;
        int target = 1;
        foreach (KeyValuePair<int, int> pair in targetDummyNpcs)
        {
            JSONObject dummyNpc = new JSONObject();
            dummyNpc.Add("npc_seq", iter++);
            dummyNpc.Add("npc_id", pair.Key);
            dummyNpc.Add("npc_level", 5);
            int exp = 0;
            TargetEXP GetEXP;
            if (GameFramework.Instance._TargetEXPTable.GetData((uint)5, out GetEXP))
            {
                exp = (int)GetEXP.Exps[NPCUtil.GetGradeFromTableID(pair.Key)];
            }
            dummyNpc.Add("npc_exp", exp);
            dummyNpc.Add("target_class", 8);
            dummyNpc.Add("skill_level", 1);
            JSONArray passiveSkillLevel = new JSONArray();
            // Four passive skill entries, psvskilllevel_1 to psvskilllevel_4, each at level 1.
            for (int i = 0; i < 4; i++)
            {
                JSONObject skill = new JSONObject();
                skill.Add("psvskilllevel_" + (i + 1).ToString(), 1);
                passiveSkillLevel.Add(skill);
            }
            dummyNpc.Add("psvskilllevel", passiveSkillLevel);
            dummyNpc.Add("max_level", 30);
            dummyNpc.Add("enchant", 0);
            dummyNpc.Add("npc_lock", 0);
            dummyNpc.Add("transcend", 0);
            dummyNpc.Add("target_slot1", target);
            dummyNpc.Add("target_slot2", target);
            dummyNpc.Add("target_slot3", target);
			target++;
            Npcs.Add(dummyNpc);
        }
        return Npcs;
    }

    public void OnButtonTuto()
    {
        // Moves the guide to its next step, which runs that step's nextStepFunc as set up in
        // SetTutorial.
        tutorial_guide.NextTutorial();
    }
}
