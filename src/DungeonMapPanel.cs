/*
 * Runs the dungeon selection screen, which moves from the world map to a theme area, then stage
 * info, the ready panel, a start request to the server, and finally the stage scene. A single live
 * instance is kept in the static instance field. Other scenes set static fields such as
 * reservedPanel, isArea, isReady, openSpecialPanel and reservedCrystalHelp, and Start and ShowUI
 * read and clear them. Awake builds the category-to-dungeon-type map. Start finds the child
 * panels, restores any replay selection, then calls ShowUI, sometimes only after a character-info
 * refresh. ShowUI_Message checks costs and inventory, SendStartDungeonPacket sends the request,
 * and Recv_Packet_StartDungeon handles every result code. RecvGlobalValue.g_bIsSceneOut blocks a
 * second scene change while one is pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class DungeonMapPanel : MonoBehaviour
{
    #region Member Variables

    /// <summary>
    /// Margin below the item and party capacity at which ShowUI_Message stops a dungeon start. With
    /// MaxItemCount 100, the inventory warning appears once the item count exceeds 97.
    /// </summary>
    const int MinusCount = 3;
    /// <summary>
    /// Static, so it survives scene reloads. ShowUI resets it to the highest difficulty that has a
    /// valid last stage when no start dungeon is set. Recv_Packet_StartDungeon uses it as the key
    /// for normal stages in g_dicStartDungeonThemeAndStage.
    /// </summary>
    public static DungeonDifficulty DifficultyValue = DungeonDifficulty.Normal;
    /// <summary>
    /// When true, SendStartDungeonPacket starts ProcessAutoClear instead of building and sending
    /// the start request.
    /// </summary>
    public bool autoClear = false;
    /// <summary>
    /// Set before this scene loads. ShowUI reads it once, resets it to None and opens the matching
    /// panel, so it fires only on that pass.
    /// </summary>
    public static PanelType reservedPanel = PanelType.None;

    GameObject m_kOldgenericEventHandler = null;

    public LoadingNextFunc nextFunc = null;

    public static int MAX_STAR_GATHERING_COUNT_IN_STAGE = 3;


    /// <summary>
    /// 현재 열려있는 게임 버전의 제한 난이도
    /// </summary>
    public static DungeonDifficulty OpenVersion_EnableDifficulty = DungeonDifficulty.None;
    /// <summary>
    /// 오픈할 다음 난이도. -1 이면 오픈 없음
    /// </summary>
    public static DungeonDifficulty g_eOpenDifficult = DungeonDifficulty.None;

    /// <summary>
    /// Awake sets it and destroys any second panel. OnDestroy clears it so the next scene load can
    /// register again.
    /// </summary>
    public static DungeonMapPanel instance = null;

    /// <summary>
    /// When true at ShowUI, a theme area opens over the world map. SelectDungeonToStage and
    /// recvAutoRefresh set it, and ShowUI clears it after use.
    /// </summary>
    public static bool isArea = false;
    /// <summary>
    /// When true together with isArea, showArea also opens stage info for stageTableID. showArea
    /// clears it after that attempt.
    /// </summary>
    public static bool isReady = false;
    /// <summary>
    /// Read and cleared by showWorldMap, which then opens the special theme list. It is left set
    /// while a guild dungeon is active.
    /// </summary>
    public static bool openSpecialPanel = false;
    /// <summary>
    /// Written only when the started stage equals the last stage of the current difficulty.
    /// Otherwise it keeps its previous value.
    /// </summary>
    public static bool isLastStagePlay = false;
    /// <summary>
    /// Set when the gold check fails before a start. After a return from the shop, showArea reopens
    /// the ready panel and clears it.
    /// </summary>
    public static bool isReadyToShop = false;

    /// <summary>
    /// Category of the theme area currently shown. OnButtonWorldMap sets it to -1 when returning to
    /// the world map.
    /// </summary>
    public static int m_selectTheme = -1;

    /// <summary>
    /// Filled by GetLastStageAll. It keeps its old value when that search finds nothing.
    /// </summary>
    public StageData LastStageInAll = null;
   
    public int ThemeCount;
    public GameObject RankingItemPrefab = null;
    public GameObject HeroStatusPrefab = null;
    public GameObject NPCAdminPrefab = null;
    public GameObject PartyStatusPrefab = null;
    public GameObject StartCostEffectPrefab = null;
    public GameObject LifeMorePrefab = null;
    protected GameObject UIPanel_Dungeon = null;
    public UITexture ThemeBackground = null;

    public Transform m_transGroupPanel;

    public GameObject Group_World = null;
    GameObject Group_World_2 = null;
    public GameObject Group_Area = null;
    public GameObject UIPanel_Ready = null;
    protected GameObject UI_StageInfo = null;
    /// <summary>
    /// While true, ShowUI_WordMap returns without switching to the world map.
    /// </summary>
    public bool loadingFlag = false;

    public Texture texture_WorldMap = null;
    public Texture texture_WorldMap_2 = null;
    public List<Texture> list_DungeonTheme = null;
    public Texture m_textureSpecialDungeonTheme = null;
    public Texture m_textureEvolutionDungeonTheme = null;
    public Texture m_textureGuildDungeonTheme = null;


    public List<Transform> list_ThemeEffect = null;
    public Transform m_transSpecialThemeEffect = null;
    public Transform m_transEvolutionThemeEffect = null;

    [HideInInspector]
    public int ThemeStageCount = 15;
    GameObject m_friendShip = null;
    /// <summary>
    /// StartTutorial reads the entry at key 0 for tutorial step 2, so key 0 must be filled before
    /// the tutorial starts.
    /// </summary>
    public Dictionary<int, ThemeIcon> themeIconList = new Dictionary<int, ThemeIcon>();
    /// <summary>
    /// Stage and reward table id of the stage the player is working with. ShowUI and
    /// ShowUI_StageInfo set it, and it is the key for the cost lookup and the STAGE field of the
    /// start packet.
    /// </summary>
    public int stageTableID;

    public GameObject m_guide = null;
    /// <summary>
    /// StartTutorial creates one tutorial step for each entry, in list order.
    /// </summary>
    public List<GameObject> tutorialPointButton = null;
    public bool tutorialStart = false;
    public GameResultGuide tutorial_guide = null;

    bool m_bSendGuildWarCheck = false;

    TimeHelper m_kButtonTimer;

    /// <summary>
    /// Consumed by whichever world map group shows first: showWorldMap or ShowUI_WorldMap_2.
    /// </summary>
    public static bool reservedCrystalHelp = false;
    public static StageCategoryType reservedCrystalHelpCategory = StageCategoryType.Stone_Fire;

    /// <summary>
    /// ShowUI shows the special point popup once for this flag, and only when no tutorial started
    /// in the same pass.
    /// </summary>
    public static bool IsShowEtherPPL = false;

    [HideInInspector]
    public Dictionary<int, DungeonType> m_dicThemeDungeonType = new Dictionary<int, DungeonType>();

    #endregion


    #region System Function

    /// <summary>
    /// Returns false for a category Awake never recorded, so a missing key is never looked up.
    /// </summary>
    public bool IsSpecialDungeonTypeBtCategory(int category)
    {
        if (m_dicThemeDungeonType.ContainsKey(category))
        {
            return GameUtil.IsSpcialDungeonType(m_dicThemeDungeonType[category]);
        }
        return false;
    }

    /// <summary>
    /// Duplicate check comes first, so a second panel is destroyed before it touches any shared
    /// static.
    /// </summary>
    void Awake()
    {
       
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        GameManager.g_bGameStart = false;

        // 현재 오픈해될 난이도 밸류를 얻는다.
        Dictionary<uint, StageData> map = GameFramework.Instance._StageTable.GetDataMap();
        // For each category only the first stage seen sets the dungeon type. Later stages in the
        // same category are ignored.
        foreach (var item in map)
        {
            if (false == m_dicThemeDungeonType.ContainsKey(item.Value.Category))
            {
                m_dicThemeDungeonType.Add(item.Value.Category, item.Value.dungeonType);
            }
            // Stages with a positive dungeon type are recorded above but do not take part in the
            // difficulty scan.
            if (item.Value.dungeonType > 0) continue;
            // 현재 난이도가 이전 것보다 크다면, 현재의 난이도 밸류를 갱신한다.
            if (OpenVersion_EnableDifficulty >= (DungeonDifficulty)item.Value.iStageDifficulty) continue;
            OpenVersion_EnableDifficulty = (DungeonDifficulty)item.Value.iStageDifficulty;
        }
    }

    /// <summary>
    /// The order below matters. The child panels must be found and SelectDungeonToStage must run
    /// before ShowUI, because ShowUI reads isArea, isReady and the panel references.
    /// </summary>
    void Start()
    {
        // Zero or more means a pending VIP level-up display. Resetting it to -1 makes it show only
        // once.
        if (SceneMain.g_iVipLevelUpValue >= 0)
        {
            RecvGlobalValue.ShowVipLevelUpPanel(SceneMain.g_iVipLevelUpValue);
            SceneMain.g_iVipLevelUpValue = -1;
        }           

        TopMenuPanel.Show(true);
        TopMenuPanel.UpdateUI();

        if (TopMenuPanel.instance != null)
        {
            TopMenuPanel.instance.SetProfile(GameFramework.Instance.PlayerKey, RecvGlobalValue.g_strUserNickName, RecvGlobalValue.g_RecvProfileInfo.ProfileImageUrl);
        }

        UIPanel_Dungeon = gameObject;

        RecvGlobalValue.ClearAIPlayer();

        // ThemeBackground Camera에 맞추기
        {
            ThemeBackground = transform.FindChild("ThemeBackGround").GetComponent<UITexture>();
            if (ThemeBackground != null)
            {
                // Scales the background width by (16/9) / screen aspect and keeps the height. On a
                // 4:3 screen the ratio is 1.778 / 1.333 = 1.333, so width 1280 becomes 1706. On a
                // 2:1 screen the ratio is 0.889, so 1280 becomes 1137.
                float fOriginalRatio = (float)16 / (float)9;
                float fScreenRatio = (float)Screen.width / (float)Screen.height;
                float fRatio = fOriginalRatio / fScreenRatio;

                int iValue = ThemeBackground.width;
                iValue = (int)((float)iValue * fRatio);

                ThemeBackground.SetDimensions(iValue, ThemeBackground.height);
            }
        }

        // All child groups start hidden. ShowUI and showWorldMap decide which ones to reveal.
        m_transGroupPanel = transform.Find("Group_Panel");

        Group_World = m_transGroupPanel.Find("Group_World").gameObject;
        Group_World.SetActive(false);

        Group_World_2 = m_transGroupPanel.Find("Group_World_2").gameObject;
        Group_World_2.SetActive(false);

        Group_Area = m_transGroupPanel.Find("UIPanel_Area").gameObject;
        Group_Area.SetActive(false);

        UIPanel_Ready = m_transGroupPanel.Find("UIPanel_Ready").gameObject;
        UIPanel_Ready.SetActive(false);

        UI_StageInfo = m_transGroupPanel.Find("UIPanel_StageInfo").gameObject;
        UI_StageInfo.SetActive(false);

        // Loads both friend lists when either list has not been loaded yet.
        if (RecvGlobalValue.g_bKakaoFriendLoad == false || RecvGlobalValue.g_bGameFriendLoad == false)
        {
            FriendLoad.SelectFriendLoad((int)FriendType.GameFriend, null, string.Empty);
            FriendLoad.SelectFriendLoad((int)FriendType.SocialFriend, null, string.Empty);
        }

        SoundManager.kInst.PlayBGM(BGMType.Main, "MainBGM");
        SoundManager.kInst.StopENV();

        // GetLastStageAll fills LastStageInAll for the current difficulty. SelectDungeonToStage
        // then restores any replay selection into isArea, isReady and g_iStartDungeonTableID.
        GetLastStageAll((int)DifficultyValue);

        SelectDungeonToStage();

        // Guild dungeons show the UI at once and register this panel on the stack. Otherwise, a
        // pending, uncancelled refresh delays ShowUI until the character-info reply arrives, and
        // the flag is cleared first so the refresh happens only once.
        if (GameFramework.Instance.IsGuildDungeon)
        {
            ShowUI();
            GameFramework.Instance.Panel_add(gameObject);
        }
        else if (RecvGlobalValue.g_bNeedRefreshInfo && RecvGlobalValue.g_bNeedRefreshInfo_Cancel != true)
        {
            RecvGlobalValue.g_bNeedRefreshInfo = false;
            CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(ShowUI));
        }
        else
        {
            ShowUI();
        }
        
        RecvGlobalValue.g_bIsSceneOut = false;

        if (LifeMorePrefab != null)
            LifeMorePrefab.SetActive(false);

        m_kButtonTimer = new TimeHelper(false);

        // After a guild war attempt, this reconnects to the chat server whose index is stored in
        // the client info.
        if (AsyncUpdate.ms_bTryGuildWar)
        {
            AsyncUpdate.ConnectChatServer(CalnoLia.ClientInfo.m_curChatServerIndex);
            Panel_GuildWarLobby.ms_bCallStart = false;
        }

        CutScene.HeroLevelUpQueuing();

        // 길드 던젼 이라면
        if (GameFramework.Instance.IsGuildDungeon)
        {
            GameFramework.Instance.stageInfoUpdateOpen();
            ShowUI_Area(202);
            if (PanelTitle.instance != null)
            {
                PanelTitle.ShowPanelTitle(PanelType.DungeonWorld, false, new BackFunc(GuildMainPanel.instance.GuildDungeonGoPenelBack));
            }
        }
    }
    
    void Update()
    {
        // Also stays idle while a difficulty-open message is pending, so cutscenes do not start on
        // top of it.
        if (!RecvGlobalValue.g_bIsSceneOut && g_eOpenDifficult == DungeonDifficulty.None) // 씬 이동시 연출큐가 발동되지 않도록
            CutScene.UpdateQueuedCheckFireCondition();
    }

    public static void ShowPanelGroup(bool show)
    {
        if (instance != null)
            instance.m_transGroupPanel.gameObject.SetActive(show);
    }

    /// <summary>
    /// ShowUI picks a difficulty, shows the world map, checks the start dungeon, may open a theme
    /// area or stage info, opens any reserved panel, starts the tutorial, and shows the
    /// difficulty-open and special point popups.
    /// </summary>
    void ShowUI()
    {


        if (RecvGlobalValue.g_iStartDungeonTableID <= 0)
        {
            // Scans from VeryVeryHard down to the difficulty just above None and keeps the first
            // one whose last stage exists in the stage table. For example, if VeryVeryHard's last
            // stage is not in the table but Hard's is, DifficultyValue becomes Hard. If none
            // qualifies, the old value stays.
            for (int i = (int)DungeonDifficulty.VeryVeryHard; i > (int)DungeonDifficulty.None; i--)
            {
                int iLastStage = GameFramework.Instance.GetLastStage(i);
                StageData data;
                if (GameFramework.Instance._StageTable.GetData((uint)iLastStage, out data) == true)
                {
                    DifficultyValue = (DungeonDifficulty)i;

                    if (Group_World != null)
                        Group_World.GetComponent<UIPanel_WorldMap>().SetDifficulty(false);

                    break;
                }
            }
        }

        // The world map always shows first. A theme area may then be stacked over it below.
        ShowUI_WordMap();

        if (RecvGlobalValue.g_iStartDungeonTableID > 0)
        {
            StageData data;

            // 해당 던젼 데이터가 있는지 확인
            if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out data) == false)
            {
                RecvGlobalValue.g_iStartDungeonTableID = 0;
            }
            else
            {
                // 스페셜 던젼이고 , 비활성화 되어있다면
                if(data.dungeonType > 0)
                {
                    if (RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState((int)data.StageNo) == false)
                    {
                        // 일반 던젼으로 강제 이동
                        if (RecvGlobalValue.g_dicStartDungeonThemeAndStage.ContainsKey(0))
                        {
                            RecvGlobalValue.g_iStartDungeonTableID = RecvGlobalValue.g_dicStartDungeonThemeAndStage[0];
                        }
                        else
                        {
                            RecvGlobalValue.g_iStartDungeonTableID = 0;
                        }
                    }
                }
            }
        }

        if (GameFramework.Instance.IsGuildDungeon == false)
        {
            if (isArea)
            {
                // Without isReady, the saved theme is used and then cleared. If no theme was
                // saved, the category of the current difficulty's last stage is used.
                if (!isReady)
                {
                    m_selectTheme = RecvGlobalValue.g_selectDungeonTheme;
                    RecvGlobalValue.g_selectDungeonTheme = -1;
                    if (m_selectTheme > -1)
                        ShowUI_Area(m_selectTheme);
                    else
                    {
                        StageData lastStageTable = null;
                        if (GameFramework.Instance._StageTable.GetData((uint)GameFramework.Instance.GetLastStage((int)DifficultyValue), out lastStageTable))
                        {
                            ShowUI_Area(lastStageTable.Category);
                        }
                    }
                }
                else
                {
                    // With isReady, the area opens on the stage to show: the start dungeon if one
                    // is set, else the last stage. stageTableID is stored so showArea can open its
                    // stage info.
                    if (RecvGlobalValue.g_iStartDungeonTableID > 0)
                        stageTableID = RecvGlobalValue.g_iStartDungeonTableID;
                    else
                        stageTableID = GameFramework.Instance.GetLastStage((int)DifficultyValue);

                    StageData lastStageTable = null;
                    if (GameFramework.Instance._StageTable.GetData((uint)stageTableID, out lastStageTable))
                    {
                        ShowUI_Area(lastStageTable.Category);
                    }
                }
                isArea = false;
            }


        }

        // Copied and cleared before the switch so the reserved panel cannot open again on a later
        // ShowUI call. PVP and Wave do nothing here.
        PanelType type = reservedPanel;
        reservedPanel = PanelType.None;

        switch (type)
        {
            case PanelType.PVP:
                break;

            case PanelType.HeroStatus:
                GotoHeroStatus();
                break;

            case PanelType.PartyStatus:
                GotoPartyStatus();
                break;

            case PanelType.NpcUpgrade:
                GotoNPCAdmin();
                break;

            case PanelType.NpcEnchant:
                GotoNPCEnchant();
                break;

            case PanelType.NpcCompose:
                GotoCompose();
                break;

            case PanelType.NpcEvolution:
                GotoEvolution();
                break;

            case PanelType.NpcSkillLevelUp:
                GotoNPCSkillLevelUp();
                break;

            case PanelType.Wave:
                break;

            case PanelType.MissionPeriod:
                if (TopMenuPanel.instance != null)
                    TopMenuPanel.instance.OpenMissionPeriodPanel();
                break;

            case PanelType.MissionAchievement:
                if (TopMenuPanel.instance != null)
                    TopMenuPanel.instance.OpenMissionAchievementPanel();
                break;

            case PanelType.MissionQuest:
                if (TopMenuPanel.instance != null)
                    TopMenuPanel.instance.OpenMissionQuestPanel();
                break;

            case PanelType.Mail:
                if (TopMenuPanel.instance != null)
                    TopMenuPanel.instance.OpenMailPanel();
                break;

        }

        // Starts the forced dungeon list tutorial at most once for each panel, when
        // LocalDataUtil.TutorialStart reports false for ForceInGame_01.
        if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) == false && tutorialStart == false)
        {
            tutorialStart = true;
            StartTutorial();
        }

        #region 월드맵에서 난이도 오픈
        if (g_eOpenDifficult != DungeonDifficulty.None)
        {
            if (g_eOpenDifficult != DungeonDifficulty.Max)
            {
                string eMsg = StringManager.GetGameMessage(eGameMessage.MESSAGE_DUNGEON_DIFFICULT_ENABLE_NEXT);
                // The difficulty name string id is the base id plus the enum value. A difficulty
                // with value 2 reads UISTRING_PANEL_DIFFERENCE + 2, which fills the placeholder in
                // the message.
                int iId = (int)eUIString.UISTRING_PANEL_DIFFERENCE + (int)g_eOpenDifficult;
                string sDifficult = StringManager.GetUIString((eUIString)iId);
                string eParseMsg = string.Format(eMsg, sDifficult);
                
                DynamicUIManager.ShowMessageBox(eParseMsg, eMessageBox.MSG_TYPE_OK, DifficultyClearMessageCallBack);
            }
            else
            {
                // 최고 난이도 도달
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_DIFFICULT_ALL_CLEAR, DifficultyClearMessageCallBack);
            }
        }
        #endregion 
        // The special point popup waits while the tutorial is running. The flag is kept for a
        // later pass in that case.
        if (tutorialStart == false && IsShowEtherPPL == true)
        {
            ShowEtherPPL();
            IsShowEtherPPL = false;
        }
    }
    #region 로비에서 난이도 오픈 이벤트 콜백 메서드

    /// <summary>
    /// Clearing the pending difficulty lets Update fire queued cutscenes again.
    /// </summary>
    void DifficultyClearMessageCallBack()
    {
        g_eOpenDifficult = DungeonDifficulty.None;
    }

    #endregion
    /// <summary>
    /// If the guild main panel still exists, the title stack is left in place for it. Otherwise
    /// every title is popped.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        m_friendShip = null;
        if (GuildMainPanel.instance)
            return;
        if (PanelTitle.instance != null)
        {
            // The loop ends only if each HidePanelTitle call removes one entry from Title_List.
            while (PanelTitle.instance.Title_List.Count > 0)
                PanelTitle.HidePanelTitle();
        }
    }

    void RefreshPanel()
    {
        UIPanel_Ready.SendMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Callers check LifeMorePrefab for null before calling this, because the coroutine uses it
    /// directly.
    /// </summary>
    public void ShowLifeBay()
    {
        StartCoroutine(ShowLifeMorePanelDelayInSmartPopUp());
    }

    IEnumerator ShowLifeMorePanelDelayInSmartPopUp()
    {
        // 다른 사용되고 있는 팝업에서 구매창이 꺼저있는 상태에서 열린 것
        // 잠깐 후에 관련된 정보들을 갱신해서 보여준다 

        while(DynamicUIManager.GetCurSmartPopup() != null)
        {
            yield return null;
        }

        LifeMorePrefab.SetActive(true);
        LifeMorePrefab.SendMessage("SetPanel");

        yield break;
    }


    //==================================================================================================
    //  UI 메시지 발생시 이벤트들.
    //==================================================================================================
    //
    public void ShowUI_Message()
    {
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RewardData data;
            // With no reward row for stageTableID the start is dropped silently.
            if (GameFramework.Instance._RewardTable.GetData((uint)stageTableID, out data) == false)
                return;

            if (!GameFramework.Instance.IsGuildDungeon)
            {
                // special 0 costs life. If the smart life popup cannot be shown, the panel's own
                // life purchase view opens instead.
                if (data.special == 0)
                {
                    if (RecvGlobalValue.g_kRecvUserData.iLifeCount < data.life)
                    {
                        if(DynamicUIManager.ShowSmartPopup_Life(ShowLifeBay) == false)
                        {
                            if (LifeMorePrefab != null)
                                ShowLifeBay();
                        }

                        return;
                    }
                }
                else if (data.special == 1)
                {
                    // special 1 charges data.life as special points rather than life, and offers
                    // the misc shop tab when short.
                    if (RecvGlobalValue.g_kRecvUserData.iSpecialPoint < data.life)
                    {
                        string gotoShopText = StringManager.GetUIString(eUIString.UISTRING_GOTO_SHOP);
                        string buttonText4 = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                        DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_MESSAGE16), CashUseType.SpecialPoint, gotoShopText, buttonText4,
                            OnClickShopETCGoto, DynamicSingleIconMsg.HideIconBox);
                        return;
                    }
                }
                else if (data.special == 2) // 진화 던전
                {
                    // Evolution stages need garnets only after the free tickets are used up. For
                    // example, with a ticket limit of 3, 3 tickets used and garnets below the
                    // cost, a purchase prompt appears.
                    if (RecvGlobalValue.g_iEvolutionDungeonLifeTicketCount >= GameUtil.GetEvolutionDungeonLifeTicketCount()
                        && RecvGlobalValue.g_kRecvUserData.iJuwel < GameUtil.GetEvolutionDungeonGarnetCostCount())
                    {
                        string strNotEnoughGarnet = StringManager.GetGameMessage(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_ENOUGH_GARNET);
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_ENOUGH_GARNET, eMessageBox.MSG_TYPE_YES_NO, OnClickGarnetBuyConfirmYes);
                        return;
                    }

                    if (RecvGlobalValue.g_kRecvUserData.iLifeCount < data.life)
                    {
                        if(DynamicUIManager.ShowSmartPopup_Life(ShowLifeBay) == false)
                        {
                            if (LifeMorePrefab != null)
                                ShowLifeBay();
                        }
                        
                        return;
                    }
                }
            }

            // Sums the gold for the selected buff items. Items missing from the cash shop table
            // are left out of both the list and the sum. Items marked true in GuildRewardBuff cost
            // nothing. Example: items costing 100 and 200 where the second is a free guild buff
            // give needGold 100.
            List<int> eqItemList = new List<int>();
            int needGold = 0;
            foreach (KeyValuePair<int, bool> kvp in UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectedItems)
            {
                if (kvp.Value == false)
                    continue;
                CashShopData cashShopData;
                if (GameFramework.Instance._CashShopTable.GetData((uint)kvp.Key, out cashShopData) == false)
                {
                    continue;
                }
                eqItemList.Add((int)cashShopData.id);

                if ((UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().GuildRewardBuff.ContainsKey(kvp.Key) == true))
                {
                    if (UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().GuildRewardBuff[kvp.Key] == false)
                        needGold += cashShopData.gold;
                }
                else
                {
                    needGold += cashShopData.gold;
                }
            }

            // isReadyToShop lets showArea reopen the ready panel when the player comes back from
            // the gold shop.
            if (RecvGlobalValue.g_kRecvUserData.iGold < needGold)
            {
                isReadyToShop = true;
                DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
                return;
            }
            else
                RecvGlobalValue.g_iBuffPrice = needGold;

            // SendStartDungeonPacket reads this list for the BUFF field, so it must be set before
            // the send.
            GameFramework.Instance.consumeItemList = eqItemList;

            if (RecvGlobalValue.GetRecvItemCount() > GameFramework.Instance.MaxItemCount - MinusCount)
            {
                // If item expansion is already at the global maximum, only the hero status screen
                // is offered. Otherwise a balloon offers the box or the shop.
                int iExpendMaxCount = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Item_Max);
                if (RecvGlobalValue.g_kRecvUserData.iItemExpansion >= iExpendMaxCount)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE11, eMessageBox.MSG_TYPE_OK, GotoHeroStatus);
                }
                else
                {
                    string strToBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
                    string strToShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                    string strBallonMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_EQUIP);
                    DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(strBallonMessage), strToBox, strToShop, GotoHeroStatus, OnClickBuyYes);
                }


                return;
            }

            if (RecvGlobalValue.GetRecvNpcCount() > GameFramework.Instance.MaxPartyCount - MinusCount)
            {
                int iExpendMaxCount = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Npc_Max);

                // Each unfinished NPC inventory tutorial lowers the usable expansion limit by 2.
                // With a maximum of 10 and both tutorials unfinished, the limit becomes 6.
                if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1) == false)
                {
                    iExpendMaxCount -= 2;
                }
                if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2) == false)
                {
                    iExpendMaxCount -= 2;
                }

                if (RecvGlobalValue.g_kRecvUserData.iNpcExpansion >= iExpendMaxCount)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, eMessageBox.MSG_TYPE_OK, GotoPartyStatus);
                }
                else
                {
                    string strToBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
                    string strToShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                    string strBallonMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_PARTY);
                    DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(strBallonMessage), strToBox, strToShop, GotoPartyStatus, OnClickBuyYes);
                }

                return;
            }

            // Item toggles stay locked during the request. Recv_Packet_StartDungeon unlocks them
            // on most failure paths.
            UIPanel_Ready.SendMessage("ItemClickDisable");
            SendStartDungeonPacket();
        }
        else
        {
            // Offline mode marks the start as clicked and sends the start request only after the
            // confirmation box calls back.
            UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().isStartButtonClick = true;
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE1, eMessageBox.MSG_TYPE_IN_OUT, SendStartDungeonPacket);
        }
    }

    public void returnSpecialDungeonThemaListPopup()
    {
        // The category is saved first because OnButtonWorldMap sets m_selectTheme to -1.
        int selectCategory = m_selectTheme;

        // 스테이지 영역 -> 월드맵
        OnButtonWorldMap();


        if (IsSpecialDungeonTypeBtCategory(selectCategory) == true)
        {
            UIPanel_WorldMap worldMap = Group_World ? Group_World.GetComponent<UIPanel_WorldMap>() : null;

            // The special theme list reopens only when the world map's entry check passes. False
            // is passed to checkEnterSpecialDungeonCondition here.
            if (worldMap && worldMap.checkEnterSpecialDungeonCondition(false))
                worldMap.showPanel_SpecialThemeListPanel();
        }
    }


    //==================================================================================================
    //  월드맵 화면 Callback.
    //==================================================================================================
    //
    public void OnButtonWorldMap()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        m_selectTheme = -1;
        ShowUI_WordMap();
    }

    /// <summary>
    /// The g_bIsSceneOut check stops repeated clicks from starting a second load of the main scene.
    /// </summary>
    public void OnButtonMainScene()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if( RecvGlobalValue.g_bIsSceneOut == true )
            return;

        RecvGlobalValue.g_bIsSceneOut = true;
        GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
    }



    public void ShowUI_WordMap()
    {
        if (loadingFlag == true)
        {
            return;
        }
        showWorldMap();
    }

    /// <summary>
    /// Pops every panel on the framework's stack, which relies on each Panel_close removing one
    /// entry. It then shows only the world map and consumes any special panel or crystal help
    /// request.
    /// </summary>
    private void showWorldMap()
    {
        while (GameFramework.Instance.prevPanelList.Count > 0)
        {
            GameFramework.Instance.Panel_close();
        }

        SetThemeBackground(texture_WorldMap);
        Group_World.SetActive(true);
        Group_Area.SetActive(false);
        UI_StageInfo.SetActive(false);
        UIPanel_Ready.SetActive(false);

        // Passes isArea so the world map can set its theme icons for the pending area state.
        Group_World.SendMessage("SetThemeIcon", isArea);

        // 던전 액트에서 온 요청이면 스페셜던젼 패널 띄우기!
        if (openSpecialPanel && GameFramework.Instance.IsGuildDungeon == false)
        {
            openSpecialPanel = false;
            Group_World.SendMessage("OnButtonSpecialTheme");
        }

        // 크리스탈 도움 요청이 있었을 때
        if (reservedCrystalHelp)
        {
            Group_World.SendMessage("OnButtonCrystalHelpStageType", reservedCrystalHelpCategory);
            reservedCrystalHelp = false;
        }
    }

    public void ShowUI_WorldMap(bool isShow)
    {
        if (isShow)
            SetThemeBackground(texture_WorldMap);
        Group_World.SetActive(isShow);
    }

    /// <summary>
    /// The second world map also consumes a pending crystal help request, so only one group
    /// receives it.
    /// </summary>
    public void ShowUI_WorldMap_2(bool isShow)
    {
        if (isShow)
        {
            SetThemeBackground(texture_WorldMap_2);

            // 크리스탈 도움 요청이 있었을 때
            if (reservedCrystalHelp)
            {
                Group_World_2.SendMessage("OnButtonCrystalHelpStageType", reservedCrystalHelpCategory);
                reservedCrystalHelp = false;
            }
        }
        Group_World_2.SetActive(isShow);
    }
    //==================================================================================================
    //  스테이지 화면 Callback.
    //==================================================================================================
    //
    public void ShowUI_Area(int DungeonCategory)
    {
        m_selectTheme = DungeonCategory;
        RecvGlobalValue.g_selectDungeonTheme = DungeonCategory;

        showArea();
    }


    /// <summary>
    /// Pushes the area onto the panel stack and fills its stage icons. With isReady, it also opens
    /// stage info for stageTableID and saves that id for a replay. isReady is cleared even when the
    /// reward lookup fails.
    /// </summary>
    void showArea()
    {
        GameFramework.Instance.Panel_add(Group_Area);

        Group_World.SetActive(false);
        Group_Area.SetActive(true);

        Group_Area.SendMessage("SetStageIcon", m_selectTheme);

        if (isReady)
        {
            RewardData lastStageReward;
            if (GameFramework.Instance._RewardTable.GetData((uint)stageTableID, out lastStageReward))
            {
                RecvGlobalValue.g_selectDungeonRewardData = stageTableID;
                ShowUI_StageInfo(lastStageReward);
                if (isReadyToShop)
                {
                    ShowUI_Ready(true);
                    isReadyToShop = false;
                }
            }
            isReady = false;
        }
    }

    /// <summary>
    /// Each Panel_close pops one panel, so the ready panel goes first and then stage info. The
    /// icons are then refreshed so changes in special dungeon stock show.
    /// </summary>
    public void returnSpecialDungeonStageListPage()
    {
        if (UIPanel_Ready && UIPanel_Ready.activeSelf)
            GameFramework.Instance.Panel_close();

        if (UI_StageInfo && UI_StageInfo.activeSelf)
            GameFramework.Instance.Panel_close();

        // 스페셜 던전 재고 확인.
        if (Group_Area)
            Group_Area.SendMessage("SetStageIcon", m_selectTheme);
    }
    //==================================================================================================
    // 스테이지 인포 화면 현황.
    //
    public void ShowUI_StageInfo(RewardData data)
    {
        if (UI_StageInfo != null)
        {
            GameFramework.Instance.Panel_add(UI_StageInfo);
            stageTableID = (int)data.stageNo;
            UIPanel_StageInfo.instance.rewardData = data;
            UIPanel_StageInfo.instance.UpdateUI();

            Group_Area.SetActive(false);
            UI_StageInfo.SetActive(true);
        }
    }
    //==================================================================================================
    // 던젼 레디화면 현황.
    //
    public void ShowUI_Ready(bool show)
    {
        if (UIPanel_Ready != null)
        {
            UIPanel_Ready.SetActive(show);
            if (show)
            {
                UIPanel_Ready.SendMessage("UpdateUI");
                GameFramework.Instance.Panel_add(UIPanel_Ready);
            }
        }
    }

    public void SetThemeBackground(Texture texture)
    {
        ThemeBackground.mainTexture = texture;
    }

    /// <summary>
    /// Hands the ranking dialog its cleanup call, then pops the top panel and its title.
    /// </summary>
    public void OnClickClose()
    {
        if (m_friendShip != null)
        {
            m_friendShip.SetActive(true);
            m_friendShip.SendMessage("destroyFriendShip");
        }
        GameFramework.Instance.Panel_close();

        PanelTitle.HidePanelTitle();
    }

    //==================================================================================================
    // 랭킹 화면 현황.
    //
    void OnClickRanking()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        if (m_friendShip == null)
        {
            m_friendShip = (GameObject)Instantiate(RankingItemPrefab);
        }
        else
            m_friendShip.SetActive(true);

        m_friendShip.GetComponent<Dialog_FriendShip>().Setting(SelectScene.DungeonRanking, null, stageTableID);

    }

    /// <summary>
    /// Last step before the stage scene loads. It saves the current EXP, then snapshots the item
    /// and NPC dictionaries only when no snapshot exists, so an earlier snapshot is kept. It is
    /// called by the cost effect's callback or directly from Recv_Packet_StartDungeon.
    /// </summary>
    void StartDungeon()
    {
        int Table = RecvGlobalValue.g_iStartDungeonTableID;
        StageData data = null;
        GameFramework.Instance._StageTable.GetData((uint)Table, out data);
        RecvCharData g_kPlayerData = RecvGlobalValue.GetSelectClassData();
        if (g_kPlayerData != null)
        {
            RecvGlobalValue.g_iGetExp = g_kPlayerData.iEXP;
        }

        if (RecvGlobalValue.g_listOldRecvItems == null)
        {
            RecvGlobalValue.g_listOldRecvItems = new Dictionary<long, RecvItemData>();
            foreach (KeyValuePair<long, RecvItemData> kvp in RecvGlobalValue.g_listRecvItems)
            {
                RecvGlobalValue.g_listOldRecvItems.Add(kvp.Key, kvp.Value);
            }
        }
        if (RecvGlobalValue.g_listOldRecvNpcs == null)
        {
            RecvGlobalValue.g_listOldRecvNpcs = new Dictionary<long, RecvNpcData>();
            foreach (KeyValuePair<long, RecvNpcData> kvp in RecvGlobalValue.g_listRecvNpcs)
            {
                RecvGlobalValue.g_listOldRecvNpcs.Add(kvp.Key, kvp.Value);
            }
        }

        // The scene loads only when the stage row names a scene. The top menu is hidden as the
        // scene changes.
        if (data.SceneString != null)
        {
            GameFramework.Instance.GotoScene(data.SceneString);
            TopMenuPanel.Show(false);
        }
    }

    /// <summary>
    /// Recomputes the last stage for a newly chosen difficulty and reruns the replay restore.
    /// </summary>
    public void SetDifficultInit()
    {
        GetLastStageAll((int) DifficultyValue);
        SelectDungeonToStage();
    }

    /// <summary>
    /// Returns the first normal stage of the given difficulty with iLastStage above 0, in the map's
    /// enumeration order. It returns null and leaves LastStageInAll unchanged when none matches.
    /// </summary>
    public StageData GetLastStageAll(int _difficulty = 0)
    {
        Dictionary<uint, StageData> map = GameFramework.Instance._StageTable.GetDataMap();
        foreach (KeyValuePair<uint, StageData> kvp in map)
        {
            if (kvp.Value.dungeonType == DungeonType.Normal)
            {
                if (kvp.Value.iStageDifficulty != _difficulty) continue;
                if (kvp.Value.iLastStage > 0)
                {
                    LastStageInAll = kvp.Value;
                    return LastStageInAll;
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// Always returns true, so the friend branches in the send and receive code are the ones taken.
    /// </summary>
    bool HasFriend()
    {
        return true;
    }

    /// <summary>
    /// Builds and sends the start request. Without a reward row the scene-out flag is reset and
    /// nothing is sent.
    /// </summary>
    void SendStartDungeonPacket()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        RecvGlobalValue.g_bIsSceneOut = true; //던전에게 날린 패킷은 성공여부에 상관없이 씬 이동을 이탈 상태로 설정

        if (autoClear)
        {
            StartCoroutine(ProcessAutoClear());
            return;
        }

        RewardData data;
        if (GameFramework.Instance._RewardTable.GetData((uint)stageTableID, out data) == false)
        {
            RecvGlobalValue.g_bIsSceneOut = false;
            return; // error.
        }
        // Property values 1 to 3 are sent unchanged. Any other value, for example 0, is sent as 1
        // and logged.
        int iProperty = (int)data.stageProperty;
        if (0 < iProperty && iProperty < 4)
        {

        }
        else
        {
            iProperty = 1;
            MGDebug.LogError(eLogType.WebProtocol, "SendStartDungeonPacket PROPERTY is " + iProperty);
        }

        // The loading icon stays up until Recv_Packet_StartDungeon hides it.
        DataLoadingIcon.ShowLoadingIcon(true);
        GameManager.g_eGameMode = eGAMEMODE.Dungeon;
        string packetName = "Packet_StartDungeon";

        JSONObject obj = new JSONObject();
        obj.Add("USERKEY", RecvGlobalValue.g_iUserID);
        obj.Add("SESSION", RecvGlobalValue.g_iSessionID);
        obj.Add("CLASS", RecvGlobalValue.g_iSelectClass);
        obj.Add("DB", RecvGlobalValue.g_iUserDBID);
        obj.Add("PROPERTY", iProperty);
        obj.Add("STAGE", stageTableID);
        // A dummy friend or no friend sends FRIENDKEY and FRIENDCLASS as 0. A real friend also
        // sends KAKAOID, which is the local user's id for social friends and empty otherwise, and
        // FRIENDDB.
        if (HasFriend())
        {
            if (UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend != null)
            {
                var data1 = UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend.data;
                if (data1.dummyfriend)
                {
                    obj.Add("FRIENDKEY", 0);
                    obj.Add("FRIENDCLASS", 0);
                }
                else
                {
                    obj.Add("FRIENDKEY", data1.userid);
                    obj.Add("FRIENDCLASS", data1.selectChar);
                    if (data1.friendtype == (int)FriendType.SocialFriend)
                        obj.Add("KAKAOID", RecvGlobalValue.g_kKakaoLocalData.userId);
                    else
                        obj.Add("KAKAOID", string.Empty);
                    obj.Add("FRIENDDB", data1.friendDB);
                }
            }
            else
            {
                obj.Add("FRIENDKEY", 0);
                obj.Add("FRIENDCLASS", 0);
            }

        }
        else
        {
            obj.Add("FRIENDKEY", 0);
            obj.Add("FRIENDCLASS", 0);
        }

        // 소비 아이템 정보 추가
        JSONArray buffData = new JSONArray();

        // Buff ids come from consumeItemList, which ShowUI_Message sets just before the send.
        foreach (int buff in GameFramework.Instance.consumeItemList)
        {
            buffData.Add(buff);
        }

        obj.Add("BUFF", buffData);
        string strSendData = obj.ToString();
        WebPacketModule.kInst.SendPacket(packetName, strSendData, Recv_Packet_StartDungeon);
    }

    /// <summary>
    /// Handles the start reply. Result 1 starts the dungeon, -1 and -100 raise an exception dialog,
    /// -2 reports missing gold, and -99 reports a closed dungeon. Other values are read as bit
    /// flags for life, item or NPC limits. An empty or unparsable reply only re-enables the panel.
    /// </summary>
    void Recv_Packet_StartDungeon(string packet)
    {
        Debug.Log(packet);

        DataLoadingIcon.ShowLoadingIcon(false);

        // Awake clears g_bGameStart, so a reply that arrives after the game has already started is
        // ignored.
        if (GameManager.g_bGameStart == true)
            return;

        if (packet.Length > 0)
        {
            JSONObject packetValue = JSONObject.Parse(packet);
            if (packetValue != null)
            {
                int iResult = (int)packetValue.GetNumber("result");
                if (iResult == 1)
                {
                    // A guild start clears the area and ready flags, the saved theme and the panel
                    // history so the return path starts clean.
                    if (GameFramework.Instance.IsGuildDungeon)
                    {
                        // 길드 입장시는 창
                        isArea = false;
                        isReady = false;
                        RecvGlobalValue.g_selectDungeonTheme = -1;

                        // 이전패널 삭제
                        GameFramework.Instance.prevPanelListClear();

                        if (GameFramework.Instance)
                            ActionManager.kInst.Play(eGameEventAction.Action_GuildDungeon);
                    }

                    RecvGlobalValue.g_Review.AddDunjonCnt();
                    // The stage id from the server replaces the local start id. Later lookups in
                    // this method use that value.
                    RecvGlobalValue.g_iStartDungeonTableID = (int)packetValue.GetNumber("stage");
                    RecvGlobalValue.g_lPlayKey = (long)packetValue.GetNumber("playkey");
					
                    // Copies the player key and up to 8 party-equipped character keys as they were
                    // before the run.
                    RecvGlobalValue.g_kStartDungeonPlayerOldCharkey = new CharKey();
                    RecvGlobalValue.g_kStartDungeonPlayerOldCharkey.Copy(GameFramework.Instance.PlayerKey);
                    List<CharKey> listEquip = GameFramework.Instance.supplyCharList;
                    RecvGlobalValue.g_listStartDungeonPartyOldKey.Clear();
                    for (int i = 0; i < listEquip.Count; i++)
                    {
                        if (GameUtil.IsPartyEquipGroup(listEquip[i].genericID) == true)
                        {
                            CharKey regenCharKey = listEquip[i];
                            RecvGlobalValue.g_listStartDungeonPartyOldKey.Add(regenCharKey);
                            if (RecvGlobalValue.g_listStartDungeonPartyOldKey.Count >= 8) break;
                        }
                    }

                    // Each server value overwrites the local one only when its key is present in
                    // the reply.
                    if (packetValue.ContainsKey("life_count"))
                        RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)packetValue.GetNumber("life_count");

                    if (packetValue.ContainsKey("s_point"))
                        RecvGlobalValue.g_kRecvUserData.iSpecialPoint = (int)packetValue.GetNumber("s_point");

                    if (packetValue.ContainsKey("quick_action"))
                        RecvGlobalValue.g_iQuickBattleEnable = (int)packetValue.GetNumber("quick_action");

                    if (packetValue.ContainsKey("garnet"))
                        RecvGlobalValue.g_kRecvUserData.iJuwel = (int)packetValue.GetNumber("garnet");

                    GlobalData globalLifePoint;

                    GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_StartLifeCount, out globalLifePoint);
                    
                    if (packetValue.ContainsKey("lastlifedate"))
                        RecvGlobalValue.g_tLastLifeRegenTime = DateTime.Parse(packetValue.GetString("lastlifedate"));

                    TopMenuPanel.UpdateUI();
                    TopMenuPanel.instance.ResetLifeTimer();

                    // Fills g_kStartDungeonTable, which the effect switch, the last-stage check
                    // and the stage memory below all read.
                    GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out RecvGlobalValue.g_kStartDungeonTable);
                    RewardData rewardData;
                    if (GameFramework.Instance._RewardTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out rewardData) == true)
                    {
                        ActionManager.kInst.Play(eGameEventAction.Action_StartDungeon, rewardData.special);
                    }

                    #region 친구 정보
                    // Puts the chosen friend on cooldown until now plus
                    // GLOBAL_FRIEND_PARTY_ENABLE_COOLTIME hours; a value of 2 gives now + 2h. A
                    // real friend must be in g_listGameFriendRecvFriends. A dummy's time is stored
                    // in PlayerPrefs as ticks under its name.
                    RecvGlobalValue.g_fDungeonFriendData = null;
                    if (HasFriend() && UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend != null)
                    {
                        var data = UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend.data;
                        DateTime limitPartyTime = GlobalUtils.GetNowTime(false).AddHours((double)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_FRIEND_PARTY_ENABLE_COOLTIME));
                        if (!data.dummyfriend)
                        {
                            RecvGlobalValue.g_listGameFriendRecvFriends[data.userid].lastPartyTime = limitPartyTime;
                            RecvGlobalValue.g_fDungeonFriendData = RecvGlobalValue.g_listGameFriendRecvFriends[data.userid];
                        }
                        else
                            PlayerPrefs.SetFloat(data.dummyname, limitPartyTime.Ticks);
                    }
                    // The AI helper is rebuilt from scratch. It comes from the server's friendsel
                    // data, with its three target slots set to 1, when friendexist is true.
                    // Otherwise a selected dummy is built locally.
                    RecvGlobalValue.ClearAIPlayer();
                    bool bFriendExist = packetValue.GetBoolean("friendexist");
                    if (bFriendExist == true)
                    {
                        var obj = packetValue.GetObject("friendsel");
                        var arr = packetValue.GetArray("frienditems");
                        var delnpc = packetValue.GetObject("delnpc");
                        delnpc.Add("target_slot1", 1);
                        delnpc.Add("target_slot2", 1);
                        delnpc.Add("target_slot3", 1);
                        RecvGlobalValue.GenerateAIPlayerFromRecvData(0, obj, arr, delnpc);
                    }
                    else
                    {
                        if (UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend != null)
                        {
                            if (UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend.data.dummyfriend)
                                SetDummyFriendData();
                        }
                    }
                    #endregion 친구 정보

                    #region 스태미너 연출

                    {
                        // Every path ends in StartDungeon. Only non-guild starts with an effect
                        // prefab and a Button_GoToDungeon child play the cost effect first, and
                        // the effect then calls StartDungeon itself.
                        if (StartCostEffectPrefab != null)
                        {
                            Transform parent = UIPanel_Ready.transform.FindChild("Button_GoToDungeon");
                            if (parent != null)
                            {
                                string effectKey = string.Empty;
                                // Special dungeon types use the special effect key. Normal and
                                // evolution types use the normal key. Any other type leaves the
                                // key empty.
                                switch (RecvGlobalValue.g_kStartDungeonTable.dungeonType)
                                {
                                    case DungeonType.Normal: { effectKey = "NormalDungeon"; }break;
                                    case DungeonType.Special_Coin: { effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Special_NPC: { effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Special_GOLD: { effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Special_EXP: { effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Special_STONE_FIRE:{ effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Special_STONE_WATER:{ effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Special_STONE_WIND: { effectKey = "SpecialDungeon"; } break;
                                    case DungeonType.Evolution: { effectKey = "NormalDungeon"; } break;
                                }

                                if (GameFramework.Instance.IsGuildDungeon == false)
                                {
                                    GameObject rootCostObject = (GameObject)Instantiate(StartCostEffectPrefab);
                                    Transform objParent = parent.parent;
                                    // Falls back to the button itself when it has no parent. The
                                    // effect is placed at the button's local position under the
                                    // same layer.
                                    if (objParent == null) objParent = parent;
                                    GlobalUtils.SetLayer(rootCostObject, objParent.gameObject.layer);
                                    rootCostObject.transform.parent = objParent;
                                    rootCostObject.transform.localPosition = parent.localPosition;
                                    rootCostObject.transform.localScale = Vector3.one;

                                    //통과한 스테이지 타입에 따라 값 변경
                                    rootCostObject.GetComponent<StartCostEffect>().SetCost(effectKey, rewardData.life, StartDungeon);
                                }
                                else
                                {
                                    StartDungeon();
                                }

                            }
                            else
                            {
                                StartDungeon();
                            }
                        }
                        else
                        {
                            StartDungeon();
                        }
                    }
                    #endregion 스태미너 연출

                    // isLastStagePlay records whether the stage being started is the current
                    // difficulty's last stage and has not been cleared yet.
                    if (RecvGlobalValue.g_iStartDungeonTableID == GameFramework.Instance.GetLastStage((int)DifficultyValue))
                    {
                        isLastStagePlay = GameFramework.Instance.IsNotClearedStage(RecvGlobalValue.g_iStartDungeonTableID);
                    }

                    // Remembers the started stage. Special types are keyed by category and normal
                    // types by difficulty. ShowUI reads key 0 as its fallback when a special
                    // schedule has closed.
                    if (RecvGlobalValue.g_kStartDungeonTable.dungeonType > 0)
                    {
                        if (RecvGlobalValue.g_dicStartDungeonThemeAndStage.ContainsKey(RecvGlobalValue.g_kStartDungeonTable.Category) == false)
                        {
                            RecvGlobalValue.g_dicStartDungeonThemeAndStage.Add(RecvGlobalValue.g_kStartDungeonTable.Category, RecvGlobalValue.g_iStartDungeonTableID);
                        }
                        else
                        {
                            RecvGlobalValue.g_dicStartDungeonThemeAndStage[RecvGlobalValue.g_kStartDungeonTable.Category] = RecvGlobalValue.g_iStartDungeonTableID;
                        }
                    }
                    else
                    {
                        if (RecvGlobalValue.g_dicStartDungeonThemeAndStage.ContainsKey((int)DifficultyValue) == false)
                        {
                            RecvGlobalValue.g_dicStartDungeonThemeAndStage.Add((int)DifficultyValue, RecvGlobalValue.g_iStartDungeonTableID);
                        }
                        else
                        {
                            RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DifficultyValue] = RecvGlobalValue.g_iStartDungeonTableID;
                        }
                    }

                    if(RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Guild)
                    {
                        CommonWebPacketProcess.kInst.Send_Packet_GuildDungeonCheck();
                    }
                }
                else if (iResult == -1)
                {
                    // Both codes reset the scene-out flag and defer to the framework's exception
                    // handling. Item toggles are not re-enabled on these paths.
                    RecvGlobalValue.g_bIsSceneOut = false;
                    GameFramework.Instance.ExceptionCall();
                }
                else if(iResult == -100)
                {
                    RecvGlobalValue.g_bIsSceneOut = false;
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                }
                else if (iResult == -2)
                {
                    DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
                    RecvGlobalValue.g_bIsSceneOut = false;
                    UIPanel_Ready.SendMessage("ItemClickEnable");
                }
                else if (iResult == -99) // 스페셜 던전 기간이 아님.
                {
                    // Records the closed stage. The message depends on the stage's type, and
                    // dismissing it calls the special dungeon info's Send.
                    RecvGlobalValue.g_RecvSpcealDungeon.ClosedSpecialDungeonTableID = stageTableID;

                    StageData stageData = null;
                    if (GameFramework.Instance._StageTable.GetData((uint)stageTableID, out stageData))
                    {
                        if (GameUtil.IsSpcialDungeonType(stageData.dungeonType))
                        {
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE17, eMessageBox.MSG_TYPE_OK, RecvGlobalValue.g_RecvSpcealDungeon.Send);
                        }
                        else
                        {
                            if (stageData.dungeonType == DungeonType.Evolution)
                            {
                                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_OPEN, eMessageBox.MSG_TYPE_OK, RecvGlobalValue.g_RecvSpcealDungeon.Send);
                            }
                            else
                            {
                                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_NOT_JOIN_STAGE, eMessageBox.MSG_TYPE_OK, RecvGlobalValue.g_RecvSpcealDungeon.Send);
                            }
                        }
                    }
                    else
                    {
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_NOT_JOIN_STAGE, eMessageBox.MSG_TYPE_OK, RecvGlobalValue.g_RecvSpcealDungeon.Send);
                    }

                    RecvGlobalValue.g_bIsSceneOut = false;
                    UIPanel_Ready.SendMessage("ItemClickEnable");
                }
                else // 실패
                {
                    // For the life flag, life_count, s_point and garnet are checked in that order.
                    // Only the first key present is applied and reported.
                    if ((iResult & (int)PacketResult.PACKET_OVER_LIFE) > 0)
                    {
                        if (packetValue.ContainsKey("life_count"))
                        {
                            RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)packetValue.GetNumber("life_count");
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE14, eMessageBox.MSG_TYPE_OK);
                        }
                        else if (packetValue.ContainsKey("s_point"))
                        {
                            RecvGlobalValue.g_kRecvUserData.iSpecialPoint = (int)packetValue.GetNumber("s_point");
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE16, eMessageBox.MSG_TYPE_OK);
                        }
                        else if (packetValue.ContainsKey("garnet"))
                        {
                            RecvGlobalValue.g_kRecvUserData.iJuwel = (int)packetValue.GetNumber("garnet");
                            string strNotEnoughGarnet = StringManager.GetGameMessage(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_ENOUGH_GARNET);
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_ENOUGH_GARNET, eMessageBox.MSG_TYPE_YES_NO, OnClickGarnetBuyConfirmYes);
                        }
                    }

                    else if ((iResult & (int)PacketResult.PACKET_OVER_ITEM) > 0
                            && (iResult & (int)PacketResult.PACKET_OVER_NPC) == 0)
                    {
                        int iExpendMaxCount = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Item_Max);
                        if (RecvGlobalValue.g_kRecvUserData.iItemExpansion >= iExpendMaxCount)
                        {
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE11, eMessageBox.MSG_TYPE_OK, GotoHeroStatus);
                        }
                        else
                        {
                            string strToBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
                            string strToShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                            string strBallonMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_EQUIP);
                            DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(strBallonMessage), strToBox, strToShop, GotoHeroStatus, OnClickBuyYes);
                        }
                    }
                    else if ((iResult & (int)PacketResult.PACKET_OVER_NPC) > 0
                            && (iResult & (int)PacketResult.PACKET_OVER_ITEM) == 0)
                    {
                        int iExpendMaxCount = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Npc_Max);
                        if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1) == false)
                        {
                            iExpendMaxCount -= 2;
                        }
                        if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2) == false)
                        {
                            iExpendMaxCount -= 2;
                        }

                        if (RecvGlobalValue.g_kRecvUserData.iNpcExpansion >= iExpendMaxCount)
                        {
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, eMessageBox.MSG_TYPE_OK, GotoPartyStatus);
                        }
                        else
                        {
                            string strToBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
                            string strToShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                            string strBallonMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_PARTY);
                            DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(strBallonMessage), strToBox, strToShop, GotoPartyStatus, OnClickBuyYes);
                        }
                    }
                    else if ((iResult & (int)PacketResult.PACKET_OVER_NPC) > 0
                            && (iResult & (int)PacketResult.PACKET_OVER_ITEM) > 0)
                    {
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE13, eMessageBox.MSG_TYPE_OK, GotoHeroStatus);
                    }
                    RecvGlobalValue.g_bIsSceneOut = false;
                    UIPanel_Ready.SendMessage("ItemClickEnable");
                }
            }
            else
            {
                RecvGlobalValue.g_bIsSceneOut = false;
                UIPanel_Ready.SendMessage("ItemClickEnable");
            }
            // Any parsed reply, success included, marks character info as stale. The next Start or
            // status screen then refetches it.
            RecvGlobalValue.g_bNeedRefreshInfo = true;
        }
        else
        {
            RecvGlobalValue.g_bIsSceneOut = false;
            UIPanel_Ready.SendMessage("ItemClickEnable");
        }
    }

    /// <summary>
    /// Waits half a second and then ends.
    /// </summary>
    private IEnumerator ProcessAutoClear()
    {
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Refreshes character info, then reloads the dungeon list scene with isArea set so the theme
    /// area reopens.
    /// </summary>
    void AutoClearRefresh()
    {
        CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(recvAutoRefresh));
    }

    void recvAutoRefresh()
    {
        isArea = true;
        GameFramework.Instance.GotoScene("SceneDungeonList", true, false);
    }

    /// <summary>
    /// Fetches character info first only when it is marked stale, and clears the flag so the fetch
    /// happens once.
    /// </summary>
    public void GotoHeroStatus()
    {
        if (RecvGlobalValue.g_bNeedRefreshInfo)
        {
            RecvGlobalValue.g_bNeedRefreshInfo = false;
            CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(RecvHeroStatus));
        }
        else
        {
            RecvHeroStatus();
        }
    }

    public void GotoPartyStatus()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // Passes the stage property to the party screen when stage info has a reward. It also
        // removes any enhancement tutorial guide still attached to stage info.
        if ( UIPanel_StageInfo.instance != null )
        {
            if (UIPanel_StageInfo.instance.rewardData != null)
            {
                PartyStatusPanel.ShowPropertyInfo = true;
                PartyStatusPanel.ShowPropertyInfoStage = (int)UIPanel_StageInfo.instance.rewardData.stageNo;
            }

            // 강화 튜토리얼 제거
            if(UIPanel_StageInfo.instance.tutorial_guide != null)
            {
                UIPanel_StageInfo.instance.TutorialDestroy();
            }
        }

        if (RecvGlobalValue.g_bNeedRefreshInfo)
        {
            RecvGlobalValue.g_bNeedRefreshInfo = false;
            CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(RecvPartyStatus));
        }
        else
        {
            RecvPartyStatus();
        }
    }

    void RecvHeroStatus()
    {
        // Registers this object as the receiver and passes the current stage's property when stage
        // info is loaded.
        HeroStatusPanel.AdminReceiver = gameObject;
        if( UIPanel_StageInfo.instance != null && UIPanel_StageInfo.instance.rewardData != null )
        {
            HeroStatusPanel.dungeonProperty = UIPanel_StageInfo.instance.rewardData.stageProperty;
        }
        Instantiate(HeroStatusPrefab);
    }

    void RecvPartyStatus()
    {
        PartyStatusPanel.AdminReceiver = gameObject;
        Instantiate(PartyStatusPrefab);
    }

    /// <summary>
    /// Each NPC admin entry sets the static receiver and category before Instantiate. The values
    /// are in place when the new object's startup callbacks run.
    /// </summary>
    public void GotoNPCAdmin()
    {
        NPCAdmin.readyObject = gameObject;
        NPCAdmin.reservCategory = NPCAdminCategory.Upgrade;
        Instantiate(NPCAdminPrefab);
    }

    public void GotoNPCEnchant()
    {
        NPCAdmin.readyObject = gameObject;
        NPCAdmin.reservCategory = NPCAdminCategory.Enchant;
        Instantiate(NPCAdminPrefab);
    }

    public void GotoCompose()
    {
        NPCAdmin.readyObject = gameObject;
        NPCAdmin.reservCategory = NPCAdminCategory.Compose;
        Instantiate(NPCAdminPrefab);
    }

    public void GotoEvolution()
    {
        NPCAdmin.readyObject = gameObject;
        NPCAdmin.reservCategory = NPCAdminCategory.Evolution;
        Instantiate(NPCAdminPrefab);
    }

    public void GotoNpcLevelExpand()
    {
        NPCAdmin.readyObject = gameObject;
        NPCAdmin.reservCategory = NPCAdminCategory.LevelExpends;
        Instantiate(NPCAdminPrefab);
    }

    public void GotoNPCSkillLevelUp()
    {
        NPCAdmin.readyObject = gameObject;
        NPCAdmin.reservCategory = NPCAdminCategory.SkillLevelUp;
        Instantiate(NPCAdminPrefab);
    }

    /// <summary>
    /// Both refreshes are skipped when their target is not active or does not exist.
    /// </summary>
    public void RefreshNPCList()
    {
        if (UI_StageInfo.activeInHierarchy)
            UI_StageInfo.SendMessage("UpdateNpcList");

        if (Panel_SpecialMode.instance != null)
            Panel_SpecialMode.instance.SendMessage("SetPartyList");
    }

    /// <summary>
    /// Uses the stage row for stageTableID, and only while stage info is visible.
    /// </summary>
    public void RefreshBattlePoint()
    {
        if (UI_StageInfo.activeInHierarchy)
        {
            StageData data;
            if (GameFramework.Instance._StageTable.GetData((uint)stageTableID, out data))
            {
                UI_StageInfo.SendMessage("UpdateCompareBattlePoint", data);
            }
        }
    }

    /// <summary>
    /// Each shop callback ignores clicks while a scene change is pending. It sets g_DungeonReplay
    /// so SelectDungeonToStage restores the theme and stage when the player comes back.
    /// </summary>
    void OnClickLifeBuyConfirmYes()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        RecvGlobalValue.g_bIsSceneOut = true;
        RecvGlobalValue.g_DungeonReplay = true;

        SceneShop.reservedCategory = ShopCategoryType.Life;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    void OnClickShopETCGoto()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        RecvGlobalValue.g_bIsSceneOut = true;
        RecvGlobalValue.g_DungeonReplay = true;

        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    /// <summary>
    /// Opens the social friend tab and marks a replay. This callback does not check or set the
    /// scene-out flag.
    /// </summary>
    void OnClickLifeFriendYes()
    {
        Dialog_Friend.selecttab = FriendType.SocialFriend;
        SceneMain.OpenPanel(PanelType.FriendList);
        RecvGlobalValue.g_DungeonReplay = true;
    }

    void OnClickGoldBuyConfirmYes()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        RecvGlobalValue.g_bIsSceneOut = true;

        SceneShop.reservedCategory = ShopCategoryType.Gold;
        GameFramework.Instance.GotoScene("SceneShop");
        RecvGlobalValue.g_DungeonReplay = true;
    }

    void OnClickBuyYes()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        RecvGlobalValue.g_bIsSceneOut = true;

        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop");
        RecvGlobalValue.g_DungeonReplay = true;
    }


    void OnClickGarnetBuyConfirmYes()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        RecvGlobalValue.g_bIsSceneOut = true;

        RecvGlobalValue.g_DungeonReplay = true;
        SceneShop.reservedCategory = ShopCategoryType.Cash;
        GameFramework.Instance.GotoScene("SceneShop");
    }
    void OnButtonHelpDungeonList()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        string okString = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string cancelString = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);


        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_DUNGEONLIST),
            okString, cancelString, 
            UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox,DynamicBallonMsg.ShowGrowGuide);
    }

    void OnButtonHelpProperty()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_DUNGEONPROPERTY);
    }

    void OnButtonHelpReady()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_DUNGEONREADY);
    }

    /// <summary>
    /// Creates one step per tutorial button. All steps share start define 410. Step 2 points at the
    /// first theme icon instead of its button, and steps 2, 4, 7, 10, 12 and 14 dim the screen. The
    /// guide is parented under AnchorBottomRight, which must exist in the scene.
    /// </summary>
    void StartTutorial()
    {
        List<TutorialProgress> list = new List<TutorialProgress>();
				
        GameObject guideObject = (GameObject)Instantiate(m_guide);
        guideObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
        guideObject.transform.localScale = Vector3.one;

        tutorial_guide = guideObject.GetComponent<GameResultGuide>();

        for (int i = 0; i < tutorialPointButton.Count; i++)
        {
            TutorialProgress progress = new TutorialProgress();
            progress.TutorialIndex = i;
            progress.button_Background = tutorialPointButton[i];
            progress.startDefineIndex = 410;

            if (i == 2)
            {
                progress.button_Background = themeIconList[0].themeIcon.gameObject;
                progress.isDimmed = true;
            }
            if (i == 4)
            {
                progress.isDimmed = true;
            }
            if (i == 7)
            {
                progress.isDimmed = true;
            }
            if (i == 10)
            {
                progress.isDimmed = true;
            }
            if (i == 12)
            {
                progress.isDimmed = true;
            }
            if (i == 14)
            {
                progress.isDimmed = true;
            }

            list.Add(progress);
        }
        tutorial_guide.SetTutorialProgress(list, 0, TutorialType.ForceDungeonList);
    }

    /// <summary>
    /// Does nothing unless this panel started the tutorial and its guide still exists.
    /// </summary>
    public void NextTutorial()
    {
        if (tutorialStart && tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
        }
    }

    /// <summary>
    /// Builds a locally generated AI helper for a dummy friend. It uses a fixed NPC description, a
    /// character object chosen by selectChar, and equipment for classes 1, 2 or 3. Class 1 gets
    /// three items, and classes 2 and 3 get two.
    /// </summary>
    private void SetDummyFriendData()
    {
        JSONObject obj = new JSONObject();
        obj.Add("npc_seq", 1130);
        obj.Add("npc_level", 15);
        obj.Add("npc_exp", 0);
        obj.Add("target_class", 0);
        obj.Add("skill_level", 5);
        JSONArray arr = new JSONArray();
        for (int i = 0; i < 4; i++)
        {
            JSONObject p_skill = new JSONObject();
            p_skill.Add("psvskilllevel_" + (i + 1).ToString(), 5);
            arr.Add(p_skill);
        }
        obj.Add("psvskilllevel", arr);
        obj.Add("max_level", 30);
        obj.Add("enchant", 0);
        obj.Add("npc_lock", 0);
        obj.Add("transcend", 0);
        obj.Add("target_slot1", 1);
        obj.Add("target_slot2", 1);
        obj.Add("target_slot3", 1);

        // The NPC id depends on selectChar. Any value other than 1, 2 or 3 takes the same id as 2
        // here, but the later switch returns before the helper is generated.
        var data1 = UIPanel_Ready.GetComponent<UIPanel_ReadyMap>().selectFriend.data;
        switch (data1.selectChar)
        {
            case 1:
                obj.Add("npc_id", 81656);
                break;
            case 2:
                obj.Add("npc_id", 81646);
                break;
            case 3:
                obj.Add("npc_id", 81586);
                break;
            default:
                obj.Add("npc_id", 81646);
                break;
        }


        JSONArray itemarr = new JSONArray();
        JSONObject waeponObj = new JSONObject();
        JSONObject armorObj = new JSONObject();
        JSONObject accObj = new JSONObject();
        JSONObject accObj1 = new JSONObject();
        string dateString = DateTime.Today.ToString();

        waeponObj.Add("user_seq", 99999999);
        waeponObj.Add("chatting_channel", 0);
        waeponObj.Add("extra", 0);
        waeponObj.Add("skill_id1", 0);
        waeponObj.Add("skill_id2", 1);
        waeponObj.Add("player_id", 903000001);
        waeponObj.Add("cost", 30);
        waeponObj.Add("player_exp", 1);

        armorObj.Add("user_seq", 99999999);
        armorObj.Add("extra", 0);
        armorObj.Add("skill_id1", 0);
        armorObj.Add("skill_id2", -1);
        armorObj.Add("property", 0);
        armorObj.Add("enchant_flag", 0);
        armorObj.Add("target_class", 3);
        armorObj.Add("property_value", 0);
        armorObj.Add("item_cnt", 1);
        armorObj.Add("createtype", 0);
        armorObj.Add("enchant_time", "1970-01-01 00:00:00");
        armorObj.Add("current_time", dateString);

        accObj.Add("user_seq", 99999999);
        accObj.Add("extra", 0);
        accObj.Add("skill_id1", 0);
        accObj.Add("skill_id2", 0);
        accObj.Add("property", 1);
        accObj.Add("enchant_flag", 0);
        accObj.Add("target_class", 3);
        accObj.Add("property_value", 10);
        accObj.Add("item_cnt", 1);
        accObj.Add("createtype", 0);
        accObj.Add("enchant_time", "1970-01-01 00:00:00");
        accObj.Add("current_time", dateString);

        // An unknown selectChar returns here, so no AI helper is created for it.
        switch (data1.selectChar)
        {
            case 1:
                waeponObj.Add("class_no", 1);
                waeponObj.Add("delegate_npc", 9524);
                waeponObj.Add("player_id", 901000015);
                armorObj.Add("item_id", 201000700);
                armorObj.Add("item_seq", 5104);
                accObj.Add("item_id", 101010600);
                accObj.Add("item_seq", 5105);
                accObj1.Add("user_seq", 99999999);
                accObj1.Add("extra", 0);
                accObj1.Add("skill_id1", 0);
                accObj1.Add("skill_id2", 0);
                accObj1.Add("property", 1);
                accObj1.Add("enchant_flag", 0);
                accObj1.Add("target_class", 3);
                accObj1.Add("property_value", 10);
                accObj1.Add("item_cnt", 1);
                accObj1.Add("createtype", 0);
                accObj1.Add("enchant_time", "1970-01-01 00:00:00");
                accObj1.Add("current_time", dateString);
                accObj1.Add("item_id", 101010600);
                accObj1.Add("item_seq", 5106);
                JSONValue armor1 = new JSONValue(armorObj);
                JSONValue acc1 = new JSONValue(accObj);
                JSONValue acc2 = new JSONValue(accObj1);
                itemarr.Add(armor1);
                itemarr.Add(acc1);
                itemarr.Add(acc2);
                break;
            case 2:
                waeponObj.Add("class_no", 2);
                waeponObj.Add("delegate_npc", 6166);
                waeponObj.Add("player_id", 902000015);
                armorObj.Add("item_id", 202000700);
                armorObj.Add("item_seq", 3602);
                accObj.Add("item_id", 102020600);
                accObj.Add("item_seq", 3603);

                JSONValue armor21 = new JSONValue(armorObj);
                JSONValue acc21 = new JSONValue(accObj);

                itemarr.Add(armor21);
                itemarr.Add(acc21);
                break;
            case 3:
                waeponObj.Add("class_no", 3);
                waeponObj.Add("delegate_npc", 93003);
                waeponObj.Add("player_id", 903000015);
                armorObj.Add("item_id", 203000700);
                armorObj.Add("item_seq", 61698);
                accObj.Add("item_id", 103010600);
                accObj.Add("item_seq", 61699);
                JSONValue armor31 = new JSONValue(armorObj);
                JSONValue acc31 = new JSONValue(accObj);
                itemarr.Add(armor31);
                itemarr.Add(acc31);
                break;
            default:
                return;
        }

        // The character object goes in as the weapon argument and the NPC description as the last
        // argument, matching the server path above.
        RecvGlobalValue.GenerateAIPlayerFromRecvData(0, waeponObj, itemarr, obj);
    }


    /// <summary>
    /// Runs only after a round trip that set g_DungeonReplay, such as a shop visit. It restores the
    /// saved theme into isArea and the saved reward stage into g_iStartDungeonTableID and isReady,
    /// then clears the replay flag. Without a replay it just clears the saved reward id.
    /// </summary>
    void SelectDungeonToStage()
    {
        if (RecvGlobalValue.g_DungeonReplay == false)
        {
            // 임시 조치 방식으로 스테이지 액트에서 초기화
            RecvGlobalValue.g_selectDungeonRewardData = -1;
            return;
        }

        if (RecvGlobalValue.g_selectDungeonTheme > -1)
        {
            m_selectTheme = RecvGlobalValue.g_selectDungeonTheme;

            isArea = true;
        }

        if (RecvGlobalValue.g_selectDungeonRewardData > -1)
        {
            RecvGlobalValue.g_iStartDungeonTableID = RecvGlobalValue.g_selectDungeonRewardData;
            isReady = true;

            // 임시 조치 방식으로 스테이지 액트에서 초기화
            RecvGlobalValue.g_selectDungeonRewardData = -1;
        }

        RecvGlobalValue.g_DungeonReplay = false;
    }

    #region 임시 혜아 PPL

    /// <summary>
    /// Opens the special point smart popup that ShowUI triggers through IsShowEtherPPL.
    /// </summary>
    private void ShowEtherPPL()
    {
		DynamicUIManager.ShowSmartPopup_SpecialPoint();
    }


    #endregion 임시 혜아 PPL
    #endregion System Function
}
