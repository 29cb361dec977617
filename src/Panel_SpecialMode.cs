/*
 * Runs the wave mode lobby panel. It shows the player's wave record, a global or friend ranking
 * list, the current party, a countdown to the weekly ranking reset, and a start button that pays a
 * cost and enters the wave stage. Awake caches UI references, and Start either uses the cached own
 * ranking data or requests it. The first rank reply runs Init, which selects the stored tab and
 * requests that tab's list, and each list reply rebuilds the rows through SetRanking. Ranking and
 * player state live in static RecvGlobalValue fields shared with other screens, while
 * g_bPacketLoad and m_bIsStartButtonClick block buttons while a request or a start is in progress.
 */
using System;
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region 필드
public class Panel_SpecialMode : MonoBehaviour
{
    /// <summary>
    /// Indexes into m_arr_labelInfoRecord, where value i matches the child Label_Value_i under
    /// Group_InfoValue. ClearTime must stay last, because the array length and the Awake loop both
    /// use ClearTime + 1.
    /// </summary>
    private enum WaveInfoIndex
    {
        GlobalRank = 0,

        Area = 1,

        ClearTime = 2,
    }
    /// <summary>
    /// Recv_Packet_WaveDungeonCheck uses this to set WaveGlobalRankingLastResetTime 5 * 60 = 300
    /// seconds into the past.
    /// </summary>
    private const double GlobalRankingLoadDelaySec = 5 * 60;
    /// <summary>
    /// Same use for the friend timestamp, which is set 600 seconds back.
    /// </summary>
    private const double FriendRankingLoadDelaySec = 10 * 60;
    /// <summary>
    /// Uniform local scale given to each party card made by CreateCardInPartyList.
    /// </summary>
    private const float NpcCardScale = 0.6f;
    private const int EnableGetRewardMaxCount = 6;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this object, so a
	/// duplicate destroyed in Awake cannot clear the live panel's reference.
	/// </summary>
	public static Panel_SpecialMode instance = null;
	/// <summary>
	/// Cloned once per ranking row by RankingItemCreateFactory, so the prefab must carry a
	/// WaveRankingListItem.
	/// </summary>
	public Transform m_RankingListObject;
	/// <summary>
	/// Cloned by both reward buttons, so the prefab must carry a PVPRewardList.
	/// </summary>
	public Transform m_RewardListObject;
    /// <summary>
    /// Optional. When set and the start button exists, a successful start check plays it before
    /// GotoWave; when null, the stage loads at once.
    /// </summary>
    public Transform m_StartCostEffectPrefab;
    /// <summary>
    /// Card prefab for the party grid; CreateCardInPartyList adds an NPCCard if the clone lacks
    /// one.
    /// </summary>
    public Transform m_NpcCardPrefab;
    /// <summary>
    /// Static, so these survive the panel's destruction; this file only writes them, moving each
    /// one load delay into the past after a successful start check.
    /// </summary>
    public static DateTime WaveGlobalRankingLastResetTime = new DateTime();
    public static DateTime WaveFriendRankingLastResetTime = new DateTime();
    /// <summary>
    /// Static, so the last chosen tab comes back the next time the panel opens, and GotoWave resets
    /// it to All. It serves both as the index into m_arr_transRankingTab and, plus one, as TABNO.
    /// </summary>
    public static RankingTab m_eCurrWaveRankingTab = RankingTab.All;

	/// <summary>
	/// Event handler saved by MemberVisitBack and put back by MemberVisit; it stays null until
	/// MemberVisitBack has run.
	/// </summary>
	private GameObject m_kOldgenericEventHandler;
    /// <summary>
    /// Holds Button_0 up to Button_(MAX-1). An entry stays null when its button is not found, and
    /// OnButtonRankingTab then has nothing to select for that tab.
    /// </summary>
    private Transform[] m_arr_transRankingTab = new Transform[(int)RankingTab.MAX];
    private Transform m_transGlobalRankingList;
    private Transform m_transFriendRankingList;
    private UILabel m_labelResetTimer;
    private UILabel m_labelMyRankItemLevel;
    private UILabel m_labelMyRankItemName;
    private UILabel m_labelMyRankItemRanking;
    private UILabel m_labelMyRankItemArea;
    private UILabel m_labelMyRankItemRecord;
    private UISprite m_spriteMyRankItemHeroPortrait;
    private UISprite m_spriteMyRankItemNpcPortrait;
    private UILabel[] m_arr_labelInfoRecord = new UILabel[(int)WaveInfoIndex.ClearTime + 1];
    private Transform m_transInfoCaptionList;
	/// <summary>
	/// Hidden from the Inspector but public; its enabled state follows whether iRewardID is above
	/// 0.
	/// </summary>
	[HideInInspector]public Transform m_transButtonGetReward;
    private Transform m_transPartyList;
    private Transform m_transPartyListGrid;
    private UILabel m_labelCostCount;
    private Transform m_transButtonStart;
    private UIPanel m_panelLoading;
    /// <summary>
    /// Follow-up run once at the end of the next rank reply. Send_Packet_WaveRank sets it to Init
    /// only while the player's own data has not yet been loaded.
    /// </summary>
    private RankingPacketNextFunc rankingPacketNextFunc;
    private UILabel m_labelStartBtnCost;
    private GameObject m_objRewardList;
    /// <summary>
    /// True from sending the start check until a non-success reply or a failure clears it; while
    /// true, most buttons return at once. On success it stays true as the panel closes.
    /// </summary>
    public bool m_bIsStartButtonClick;
    /// <summary>
    /// Set when the panel closes to open a status screen, so CloseCallBack skips reopening the
    /// challenge mode panel; CloseCallBack clears it again.
    /// </summary>
    private bool isBtnClick = false;
    /// <summary>
    /// The player's own row inside the friend ranking list. SetRanking either appends a new entry
    /// or updates the existing one in place.
    /// </summary>
    private RecvWaveRankData m_kMyWaveFriendRankData = new RecvWaveRankData();
#endregion

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Awake()
    {
        // Keeps a single live panel. The duplicate is destroyed and stops here, so instance keeps
        // pointing at the live panel.
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;

        // Registers this object with GameFramework and stops the environment sound before any
        // child lookups run.
        GameFramework.Instance.Panel_add(gameObject);

        SoundManager.kInst.StopENV();

        #region Ranking
        Transform trans_Ranking = transform.Find("Group_Ranking");
        if (trans_Ranking != null)
        {
            m_transGlobalRankingList = trans_Ranking.Find("Group_RankAll/Grid");
            m_transFriendRankingList = trans_Ranking.Find("Group_RankFriend/Grid");

            // Each ranking button gets a RankingTabEnumIndex holding its tab value, because
            // OnButtonRankingTab learns the pressed tab only from that component. Button_i maps to
            // RankingTab value i.
            for (int i = 0; i < (int)RankingTab.MAX; i++)
            {
                m_arr_transRankingTab[i] = GameUtil.FindChildRecursive(trans_Ranking, "Button_" + i.ToString());

                if (m_arr_transRankingTab[i] != null)
                {
                    RankingTabEnumIndex rankEnumIndex = m_arr_transRankingTab[i].gameObject.AddComponent<RankingTabEnumIndex>();
                    rankEnumIndex.m_eWaveRankingTab = (RankingTab)i;
                }
            }        
            // The MyRanking row is filled by SetUserRankItem. All seven children must exist, since
            // each Find result is used without a null check.
            Transform trans_MyRanking = trans_Ranking.Find("MyRanking");
            if (trans_MyRanking != null)
            {
                m_labelMyRankItemLevel = trans_MyRanking.Find("Label_Level").GetComponent<UILabel>();
                m_labelMyRankItemName = trans_MyRanking.Find("Label_Name").GetComponent<UILabel>();
                m_labelMyRankItemRanking = trans_MyRanking.Find("Label_Rank").GetComponent<UILabel>();
                m_labelMyRankItemArea = trans_MyRanking.Find("Label_Area").GetComponent<UILabel>();
                m_labelMyRankItemRecord = trans_MyRanking.Find("Label_Record").GetComponent<UILabel>();
                m_spriteMyRankItemHeroPortrait = trans_MyRanking.Find("Sprite_HeroPortrait").GetComponent<UISprite>();
                m_spriteMyRankItemNpcPortrait = trans_MyRanking.Find("Sprite_NpcPortrait").GetComponent<UISprite>();
            }

            Transform trans_FullRank = trans_Ranking.Find("Label_FullRank");
            if (trans_FullRank != null)
            {
                trans_FullRank.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_WAVE_FULLRANKINFO);
            }
        }
        #endregion

        #region Record Info
        Transform trans_RecordInfo = transform.Find("Group_RecordInfo");
        if (trans_RecordInfo != null)
        {
            // These paths must exist: Label_ResetTimer feeds WaveRankingResetTimer, and
            // Button_RewardGet is enabled or disabled from iRewardID.
            m_labelResetTimer = trans_RecordInfo.Find("Group_Step_0/Label_ResetTimer").GetComponent<UILabel>();
            m_transInfoCaptionList = trans_RecordInfo.Find("Group_Step_1/Group_InfoCaption");
            m_transButtonGetReward = trans_RecordInfo.Find("Button_RewardGet");

            Transform trans_InfoValueList = trans_RecordInfo.Find("Group_Step_1/Group_InfoValue");
            if (trans_InfoValueList != null)
            {
                // Runs for i = 0, 1, 2, binding Label_Value_i to the matching WaveInfoIndex slot.
                for (int i = 0; i < (int)WaveInfoIndex.ClearTime + 1; i++)
                {
                    m_arr_labelInfoRecord[i] = trans_InfoValueList.Find("Label_Value_" + i.ToString()).GetComponent<UILabel>();
                }
            }
            // Group_PartyList must exist. Its Grid child receives the cards, and the list itself
            // holds the UIScrollView that SetPartyList resets.
            m_transPartyList = trans_RecordInfo.Find("Group_Step_2/Group_PartyList");
            m_transPartyListGrid = m_transPartyList.Find("Grid");
        }
        #endregion

        #region Bottom
        Transform trans_Bottom = transform.Find("Group_Background");
        if (trans_Bottom != null)
        {
            // The bottom cost label is searched recursively and may be absent; SetCost writes the
            // start button's own Label_Cost instead.
            Transform tr_LabelCost = GameUtil.FindChildRecursive(trans_Bottom, "Label_CostCount");

            if (tr_LabelCost != null)
            {
                m_labelCostCount = tr_LabelCost.GetComponent<UILabel>();
            }

            m_transButtonStart = trans_Bottom.Find("Button_Start");
            m_labelStartBtnCost = GameUtil.FindChildRecursiveType<UILabel>(trans_Bottom, "Button_Start/Label_Cost");
        }
        #endregion

        // The loading overlay starts fully opaque, so the panel stays covered until SetRanking
        // first fills a list and fades it out with LoadingPanelHide.
        m_panelLoading = transform.Find("Group_Loading").GetComponent<UIPanel>();
        m_panelLoading.alpha = 1.0f;

        // Sprite sizing and label texts are applied in Awake, so they are in place before Start
        // sends any request.
        SetSpriteSize();

		SetUIString();
    }

    void Start()
	{
        // 타이틀 셋팅
        // 랭킹 초기화
        PanelTitle.ShowPanelTitle(PanelType.Wave, false, new BackFunc(OnButtonClose));

        // The countdown coroutine runs for the panel's lifetime and updates once a second.
        StartCoroutine(WaveRankingResetTimer());

        SetCost();

        // Without cached own data, the rank request goes out with TABNO 0 and Init runs after its
        // reply. With data from an earlier visit, Init runs at once, and its tab request alone
        // refreshes the list.
        if (RecvGlobalValue.g_kRecvWaveMyRankingData == null)
        {
            Send_Packet_WaveRank();
        }
        else
        {
            Init();
        }
    }

    
    #region Init

    /// <summary>
    /// Sets the reward button and builds the party grid. It then calls OnButtonRankingTab with
    /// null, which selects the stored tab and sends that tab's rank request unless another request
    /// is already pending.
    /// </summary>
    private void Init()    // 시작시 첫 세팅
    {
        #region Reward button

        // The reward button is active only when the server reported a reward id above 0; missing
        // own data counts as no reward.
        if (RecvGlobalValue.g_kRecvWaveMyRankingData != null)
        {
            if (RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID > 0)
            {
                GameUtil.NGUI_Button_Enable(m_transButtonGetReward, true);
            }
            else
            {
                GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false);
            }
        }
        else
        {
            GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false);
        }

        #endregion

        SetPartyList();

        OnButtonRankingTab(null);    // 랭킹 강제로 켜주기
    }

    #endregion

    #region Ranking

    /// <summary>
    /// Shows the grid for the current tab and fills it. With bRankRefresh, used after new list data
    /// arrives, existing rows are removed and rebuilt; without it, rows are built only when the
    /// grid is empty. It also refreshes the own row and the record info, and starts the loading
    /// fade the first time.
    /// </summary>
    private void SetRanking(bool bRankRefresh = false)
    {
        Transform tr_currListTransform = null;

        if (m_eCurrWaveRankingTab == RankingTab.All)
        {
            m_transGlobalRankingList.gameObject.SetActive(true);
            m_transFriendRankingList.gameObject.SetActive(false);
            tr_currListTransform = m_transGlobalRankingList;
        }
        else
        {
            m_transGlobalRankingList.gameObject.SetActive(false);
            m_transFriendRankingList.gameObject.SetActive(true);
            tr_currListTransform = m_transFriendRankingList;

            // Friend tab: the player is merged into the friend list so they are ranked among
            // friends. This branch reads g_kRecvWaveMyRankingData without a null check, so the own
            // data must already be loaded.
            if (GetUserRankDataInFriendRankList() == null)
            {
                // Not yet present: a new entry copies eight fields from the global own data and is
                // appended.
                RecvWaveRankData waveMyRankingData = new RecvWaveRankData();

                waveMyRankingData.userSeq = RecvGlobalValue.g_kRecvWaveMyRankingData.userSeq;
                waveMyRankingData.userDB = RecvGlobalValue.g_kRecvWaveMyRankingData.userDB;
                waveMyRankingData.userNick = RecvGlobalValue.g_kRecvWaveMyRankingData.userNick;
                waveMyRankingData.iRank = RecvGlobalValue.g_kRecvWaveMyRankingData.iRank;
                waveMyRankingData.iLastArea = RecvGlobalValue.g_kRecvWaveMyRankingData.iLastArea;
                waveMyRankingData.iClearLap = RecvGlobalValue.g_kRecvWaveMyRankingData.iClearLap;
                waveMyRankingData.iHeroID = RecvGlobalValue.g_kRecvWaveMyRankingData.iHeroID;
                waveMyRankingData.iMainNpcID = RecvGlobalValue.g_kRecvWaveMyRankingData.iMainNpcID;
                
                m_kMyWaveFriendRankData = waveMyRankingData;
                RecvGlobalValue.g_listRecvWaveFriendRanking.Add(m_kMyWaveFriendRankData);
            }
            else
            {
                // Already present: the existing entry is updated in place with the latest own
                // values, so repeated refreshes do not add duplicates.
                m_kMyWaveFriendRankData = GetUserRankDataInFriendRankList();

                m_kMyWaveFriendRankData.userSeq = RecvGlobalValue.g_kRecvWaveMyRankingData.userSeq;
                m_kMyWaveFriendRankData.userDB = RecvGlobalValue.g_kRecvWaveMyRankingData.userDB;
                m_kMyWaveFriendRankData.userNick = RecvGlobalValue.g_kRecvWaveMyRankingData.userNick;
                m_kMyWaveFriendRankData.iRank = RecvGlobalValue.g_kRecvWaveMyRankingData.iRank;
                m_kMyWaveFriendRankData.iLastArea = RecvGlobalValue.g_kRecvWaveMyRankingData.iLastArea;
                m_kMyWaveFriendRankData.iClearLap = RecvGlobalValue.g_kRecvWaveMyRankingData.iClearLap;
                m_kMyWaveFriendRankData.iHeroID = RecvGlobalValue.g_kRecvWaveMyRankingData.iHeroID;
                m_kMyWaveFriendRankData.iMainNpcID = RecvGlobalValue.g_kRecvWaveMyRankingData.iMainNpcID;
            }

            // Sorted by area descending, then clear time ascending. List.Sort is not stable, so
            // entries equal in both keys may swap order between refreshes.
            RecvGlobalValue.g_listRecvWaveFriendRanking.Sort(SortRankListByScore);

            // Ranks are reassigned by position, but only entries with a clear time above 0 get
            // one; the others get -1. Example: sorted [A area 12 lap 300, B area 12 lap 420, C
            // area 0 lap 0] gives A = 1, B = 2, C = -1.
            for (int i = 0; i < RecvGlobalValue.g_listRecvWaveFriendRanking.Count; i++)
            {
                if (RecvGlobalValue.g_listRecvWaveFriendRanking[i].iClearLap > 0)
                {
                    RecvGlobalValue.g_listRecvWaveFriendRanking[i].iRank = i + 1;
                }
                else
                {
                    RecvGlobalValue.g_listRecvWaveFriendRanking[i].iRank = -1;
                }
            }
        }        

        // The own row always shows the global own data, whichever tab is active.
        SetUserRankItem(RecvGlobalValue.g_kRecvWaveMyRankingData);

        if (bRankRefresh)
        {
            if (tr_currListTransform != null)
            {
                // DestroyImmediate removes the child from the hierarchy at once, so childCount
                // drops on each pass. A deferred Destroy would leave childCount unchanged within
                // the frame, and this loop would not end.
                while (tr_currListTransform.childCount > 0)
                {
                
                    DestroyImmediate(tr_currListTransform.GetChild(0).gameObject);
                }

                // Repositions the now-empty grid before new rows start arriving one per frame.
                tr_currListTransform.GetComponent<UIGrid>().Reposition();
            }

            StartCoroutine(RankingItemCreateFactory());
        }
        else
        {
            // Without a refresh, switching back to a tab that already has rows reuses those rows
            // and starts no rebuild.
            if (tr_currListTransform.childCount <= 0)
            {
                StartCoroutine(RankingItemCreateFactory());
            }
        }

        // The grid's parent must carry a UIScrollView; resetting it returns the view to the top of
        // the list.
        tr_currListTransform.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        // The fade starts only while the overlay is still fully opaque, which is the first time a
        // list is shown. Once faded, the overlay stays hidden.
        if (m_panelLoading.alpha == 1.0f)
        {
            StartCoroutine(LoadingPanelHide());
        }
        SetRecordInfo();
    }

    /// <summary>
    /// Linear search of the friend list for the entry whose userSeq matches the player's own;
    /// returns the first match or null. Requires g_kRecvWaveMyRankingData to be set.
    /// </summary>
    private RecvWaveRankData GetUserRankDataInFriendRankList()
    {
        for (int i = 0; i < RecvGlobalValue.g_listRecvWaveFriendRanking.Count; i++)
        {
            if (RecvGlobalValue.g_listRecvWaveFriendRanking[i].userSeq == RecvGlobalValue.g_kRecvWaveMyRankingData.userSeq)
            {
                return RecvGlobalValue.g_listRecvWaveFriendRanking[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Creates one row per frame for the current tab's list, so a long list is spread over several
    /// frames. The tab is read once at the start, and all rows go into that tab's grid.
    /// </summary>
    IEnumerator RankingItemCreateFactory()
    {
        List<RecvWaveRankData> listWaveRank = null;
        Transform transListGrid = null;
        if (m_eCurrWaveRankingTab == RankingTab.All)
        {
            transListGrid = m_transGlobalRankingList;
            listWaveRank = RecvGlobalValue.g_listRecvWaveGlobalRanking;
        }
        else
        {
            transListGrid = m_transFriendRankingList;
            listWaveRank = RecvGlobalValue.g_listRecvWaveFriendRanking;
        }
        if (listWaveRank == null)
        {
            yield break;
        }

        // Rows are placed by hand from the cell height: row i sits at y = -i * cellHeight. For
        // example, with cellHeight 90 the fourth row (i = 3) goes to y = -270.
        float fGridCellHeight = transListGrid.GetComponent<UIGrid>().cellHeight;

        for (int i = 0; i < listWaveRank.Count; i++)
        {
            GameObject obj = (GameObject)Instantiate(m_RankingListObject.gameObject);
            // The layer is copied from the grid so the camera that draws the grid also draws the
            // row.
            GlobalUtils.SetLayer(obj, transListGrid.gameObject.layer);
            obj.transform.parent = transListGrid;
            obj.transform.localScale = Vector3.one;

            Vector3 vItemPosition = Vector3.zero;
            vItemPosition.y = i * fGridCellHeight * -1.0f;
            obj.transform.localPosition = vItemPosition;
            obj.GetComponent<WaveRankingListItem>().SetWaveRankItem(listWaveRank[i]);

            yield return null;
        }
    }

    #endregion

    #region Party List

    /// <summary>
    /// Rebuilds the party grid with the leader card first, then party-group NPCs in slot order. It
    /// runs from Init and again when a status screen is opened or the panel is shown again.
    /// </summary>
    private void SetPartyList()
    {
        if (m_transPartyListGrid != null)
        {
            // Cleared with DestroyImmediate for the same reason as the ranking grid: the while
            // loop needs childCount to drop at once.
            while (m_transPartyListGrid.childCount > 0)
            {
                DestroyImmediate(m_transPartyListGrid.GetChild(0).gameObject);
            }
            
            // The leader card is created before any NPC card.
            CreateCardInPartyList(GameFramework.Instance.PlayerKey);

            List<CharKey> sortCharKey = new List<CharKey>();
            // The player key is added so the leader sorts along with the party. The leader card is
            // created above, so the loop below skips it.
            sortCharKey.Add(GameFramework.Instance.PlayerKey);

            // Only characters in the party equip group that also resolve in the NPC table are
            // kept; all others are neither sorted nor shown.
            foreach (CharKey tempkey in GameFramework.Instance.supplyCharList)
            {
                if (GameUtil.IsPartyEquipGroup(tempkey.genericID) == false)
                    continue;
               
                NPCData tempNpc;
                if (GameFramework.Instance._NPCTable.GetDataFromTableID(tempkey.TableID, out tempNpc) == false)
                {
                    continue;
                }
                sortCharKey.Add(tempkey);
            }
   
            sortCharKey.Sort(GameUtil.SortNpcSlotNo);
            bool scrollReset = false;   // Panel 보이지 않은 상태에서 SetPartyList 호출시 카드가 다 못채워진 상태로 리셋되는 오류 방지

            // The group check repeats here because the leader key was added without it. The leader
            // itself is skipped by comparison with PlayerKey, since its card already exists.
            for (int i = 0; i < sortCharKey.Count; ++i)
            {
                if (GameUtil.IsPartyEquipGroup(sortCharKey[i].genericID) == false)
                    continue;
                if (sortCharKey[i] == GameFramework.Instance.PlayerKey)
                    continue;

                CreateCardInPartyList(sortCharKey[i]);

                if (scrollReset == false)
                {
                    m_transPartyList.GetComponent<UIScrollView>().ResetPosition();
                    scrollReset = true;
                }
            }

            // All cards are laid out once here, because CreateCardInPartyList puts each card at
            // the origin.
            m_transPartyListGrid.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Clones the card prefab into the party grid at scale 0.6, assigns the character key and lets
    /// NPCCard.UpdateUI draw it. The grid must already be cached, since its layer and transform are
    /// used without a check.
    /// </summary>
    private void CreateCardInPartyList(CharKey charkey)
    {
        GameObject go = (GameObject)Instantiate(m_NpcCardPrefab.gameObject);
        GlobalUtils.SetLayer(go, m_transPartyListGrid.gameObject.layer);
        Transform trans = go.transform;
        trans.parent = m_transPartyListGrid;
        trans.localScale = new Vector3(NpcCardScale, NpcCardScale, NpcCardScale);
        trans.localPosition = Vector3.zero;

        NPCCard kNPCCard = trans.GetComponent<NPCCard>();
        if (kNPCCard == null)
        {
            kNPCCard = trans.gameObject.AddComponent<NPCCard>();
        }
        kNPCCard.charKey = charkey;
        kNPCCard.UpdateUI();
    }

    #endregion

    #region Record Info

    /// <summary>
    /// Fills the three record labels from the global own data: rank with percentile, last area
    /// name, and clear time. Any missing piece shows the need-clear string, and with no data at all
    /// every label does.
    /// </summary>
    private void SetRecordInfo()
    {
        if (RecvGlobalValue.g_kRecvWaveMyRankingData != null)
        {
            string areaName = string.Empty;
            // An area id of 0 or below, or one not found in the wave table, falls back to the
            // need-clear string; otherwise the wave's stored scene name is shown.
            if (RecvGlobalValue.g_kRecvWaveMyRankingData.iLastArea > 0)
            {
                WaveData waveData;
                bool result = GameFramework.Instance._WaveTable.GetData( RecvGlobalValue.g_kRecvWaveMyRankingData.iLastArea, out waveData);
                if (result)
                {
                    areaName = waveData.strSceneName;
                }
                else
                {
                    areaName = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
                }
            }
            else
            {
                areaName = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
            }

            string rankInfo = string.Empty;
            // The rank text fills the UISTRING_RANK_PER format with the rank in N0 form and the
            // percentile in ##0.00 form. For example, rank 12345 and percentile 7 become 12,345
            // and 7.00 under a comma-separator culture.
            if (RecvGlobalValue.g_kRecvWaveMyRankingData.iRank > 0)
            {
                string strRank = StringManager.GetUIString(eUIString.UISTRING_RANK_PER);
                rankInfo = string.Format(strRank, RecvGlobalValue.g_kRecvWaveMyRankingData.iRank.ToString("N0"),
                                        RecvGlobalValue.g_kRecvWaveMyRankingData.iRankPer.ToString("##0.00"));
            }
            else
            {
                rankInfo = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
            }

            m_arr_labelInfoRecord[(int)WaveInfoIndex.GlobalRank].text = rankInfo;
            m_arr_labelInfoRecord[(int)WaveInfoIndex.Area].text = areaName;
            m_arr_labelInfoRecord[(int)WaveInfoIndex.ClearTime].text = GetClearLapTimeString(RecvGlobalValue.g_kRecvWaveMyRankingData.iClearLap);
        }
        else
        {
            m_arr_labelInfoRecord[(int)WaveInfoIndex.GlobalRank].text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
            m_arr_labelInfoRecord[(int)WaveInfoIndex.Area].text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
            m_arr_labelInfoRecord[(int)WaveInfoIndex.ClearTime].text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
        }
    }

    /// <summary>
    /// Fills the own-rank row. A null argument sets only the nickname, a '- ' rank and need-clear
    /// texts, and leaves the level and both portraits as they were.
    /// </summary>
    private void SetUserRankItem(RecvWaveRankData waveMyRankData)
    {
        if (waveMyRankData != null)
        {
            // 랭킹 순위
            string strRank = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
            // A rank of 0 or below shows '- ' in the format instead of a number.
            string rankInfo = string.Format(strRank, waveMyRankData.iRank > 0 ? waveMyRankData.iRank.ToString("N0") : "- ");
            
            // 랭킹 영역 이름
            string areaName = string.Empty;
            if (waveMyRankData.iLastArea > 0)
            {
                WaveData waveData;
                bool result = GameFramework.Instance._WaveTable.GetData( waveMyRankData.iLastArea, out waveData);
                if (result)
                {
                    areaName = waveData.strSceneName;
                }
                else
                {
                    areaName = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
                }
            }
            else
            {
                areaName = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
            }

            // 리더 레벨
            string playerHeroLevel = string.Empty;
            string heroSmallClassSpriteName = string.Empty;
            GameDataHero heroData;
            if (waveMyRankData.iHeroID > 0 && GameFramework.Instance._HeroTable.GetData((uint)waveMyRankData.iHeroID, out heroData))
            {
                playerHeroLevel = GameUtil.GetLevelString(heroData.Level);
                // Friend hero ids are packed as 900000000 + 1000000 * class + level (see
                // Recv_Packet_WaveRank), and this takes the class back out. Example: 902000037
                // gives 2000037 * 0.000001 = 2.000037, which the cast turns into 2; the level
                // below one million is dropped.
                int playerHeroNumber = (int)((waveMyRankData.iHeroID - 900000000) * 0.000001);
                heroSmallClassSpriteName = GameUtil.GetHeroClassSpriteSmall(playerHeroNumber);                
            }

            // 메인 NPC
            string mainNpcSpriteName = string.Empty;
            NPCData mainNpcData;
            // A main NPC id of 0 or below, or one missing from the NPC table, leaves the NPC
            // portrait sprite name empty.
            if (waveMyRankData.iMainNpcID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(waveMyRankData.iMainNpcID, out mainNpcData))
            {
                mainNpcSpriteName = mainNpcData.GetPrefabs();
            }            

            m_labelMyRankItemLevel.text = playerHeroLevel;
            m_labelMyRankItemName.text = waveMyRankData.userNick;
            m_labelMyRankItemRanking.text = rankInfo;
            m_labelMyRankItemArea.text = areaName;
            m_labelMyRankItemRecord.text = GetClearLapTimeString(waveMyRankData.iClearLap);
            m_spriteMyRankItemHeroPortrait.spriteName = heroSmallClassSpriteName;
            m_spriteMyRankItemNpcPortrait.spriteName = mainNpcSpriteName;
        }
        else
        {
            m_labelMyRankItemName.text = RecvGlobalValue.g_strUserNickName;
            string strRank = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
            string rankInfo = string.Format(strRank, "- ");
            m_labelMyRankItemRanking.text = rankInfo;
            m_labelMyRankItemArea.text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
            m_labelMyRankItemRecord.text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
        }
    }

    /// <summary>
    /// Counts down to the start of the next Monday by GlobalUtils.GetNowTime. It writes the
    /// remaining days, hours, minutes and seconds to the reset label once a second, and at zero it
    /// shows the reset message and ends.
    /// </summary>
    private IEnumerator WaveRankingResetTimer()
    {
        DateTime nextResetTime = GlobalUtils.GetNowTime();
        DateTime nowTime = GlobalUtils.GetNowTime();

        // Steps at least one day, so on a Monday the target is the following Monday, seven days
        // away.
        do
        {
            nextResetTime = nextResetTime.AddDays(1);
        } while (nextResetTime.DayOfWeek != DayOfWeek.Monday);

        // Subtracting the current hour, minute and second moves the target to the start of that
        // day, with milliseconds left as they are. Example: now Wednesday 14:30:20 becomes Monday
        // 14:30:20, then Monday 00:00:00, a span of 4 days 09:29:40.
        nextResetTime = nextResetTime.AddHours(-nowTime.Hour);
        nextResetTime = nextResetTime.AddMinutes(-nowTime.Minute);
        nextResetTime = nextResetTime.AddSeconds(-nowTime.Second);

        TimeSpan Timer = nextResetTime - nowTime;

        string format = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_RESETTIMER);

        // Timer is recomputed from the current time on each pass, so slow frames do not add drift
        // to the countdown.
        while (Timer > TimeSpan.Zero)
        {
            Timer = nextResetTime - GlobalUtils.GetNowTime();
            string message = string.Format(format, Timer.Days, Timer.Hours, Timer.Minutes, Timer.Seconds);

            m_labelResetTimer.text = message;

            yield return new WaitForSeconds(1.0f);
        }

        m_labelResetTimer.text = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_RESETMESSAGE);
    }

    #endregion

    /// <summary>
    /// Reads the wave cost from the global table, falling back to 1, and writes it to the start
    /// button as 'X' plus the N0 number. For example, 3 becomes X3, and 1200 becomes X1,200 under a
    /// comma culture. It also turns on the hatchet display, which the status buttons and
    /// CloseCallBack turn off.
    /// </summary>
    private void SetCost()
    {
        int cost = 0;
        GlobalData costData;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Wave_Cost, out costData))
        {
            cost = (int)costData.Value;
        }
        else
        {
            cost = 1;
        }

        // 타이틀 하단 무기
        m_labelStartBtnCost.text = "X" + cost.ToString("N0");
        TopMenuPanel.instance.ShowHatchet(true);
    }

    /// <summary>
    /// Handles the tab buttons and Init's forced call with null. It records the tab from the
    /// button's RankingTabEnumIndex and requests that tab's list, and the reply rebuilds the list
    /// through SetRanking.
    /// </summary>
    private void OnButtonRankingTab(GameObject obj)
    {
        if (m_bIsStartButtonClick)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        GameObject go = obj;
        // With no clicked object, the stored tab's button is used, and its UIToggle is switched on
        // so the visible selection matches.
        if (go == null)
        {
            if (m_arr_transRankingTab[(int)m_eCurrWaveRankingTab] != null)
            {
                go = m_arr_transRankingTab[(int)m_eCurrWaveRankingTab].gameObject;
                UIToggle t = m_arr_transRankingTab[(int)m_eCurrWaveRankingTab].GetComponent<UIToggle>();
                if (t != null)
                {
                    t.value = true;
                }
            }
        }

        if (go == null)
        {
            return;
        }

        // Each button found in Awake got this component; the tab is read from it rather than from
        // the button's name.
        RankingTabEnumIndex rankEnumIndex = go.GetComponent<RankingTabEnumIndex>();

        m_eCurrWaveRankingTab = rankEnumIndex.m_eWaveRankingTab;

        // While another request is pending, no new one is sent, so the tab value changes but the
        // list reloads only on a later click.
        if (RecvGlobalValue.g_bPacketLoad == false)
        {
            Send_Packet_WaveRank();
        }
    }
    
    /// <summary>
    /// Downloads an image with WWW and, on success, assigns it to the given texture. An empty url
    /// or a download error leaves the texture unchanged.
    /// </summary>
    public IEnumerator LoadImg(string url, UITexture _texture)
    {
        if (url != string.Empty)
        {
            WWW img = new WWW(url);
            yield return img;

            if (img.error == null)
            {
                _texture.mainTexture = img.texture;
            }
            else
            {
                yield break;
            }
        }
        yield return null;
    }
    
    /// <summary>
    /// Lowers the overlay alpha by 0.05 per frame, about 20 frames from 1.0, then sets it to
    /// exactly 0 so the opaque check in SetRanking stays false from then on.
    /// </summary>
    private IEnumerator LoadingPanelHide()
    {
        if (m_panelLoading != null)
        {
            while (m_panelLoading.alpha > 0.0f)
            {
                m_panelLoading.alpha -= 0.05f;
                yield return null;
            }
            m_panelLoading.alpha = 0.0f;
        }
        yield return null;
    }

    /// <summary>
    /// Runs client-side checks before asking the server: enough points for the cost, and room in
    /// the item and party inventories. The start button is disabled first and re-enabled on each
    /// early exit, so it stays off only once the check request is sent.
    /// </summary>
    private void OnButtonStart()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        GameUtil.NGUI_Button_Enable(m_transButtonStart, false, false);

        int wave_cost = 1;
        GlobalData costData;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Wave_Cost, out costData))
        {
            wave_cost = (int)costData.Value;
        }

        // g_PVPInfo[5] holds the points this start spends, and Recv_Packet_WaveDungeonCheck
        // refreshes it from 'pklife'. Too few points opens a prompt with a shop button.
        if (RecvGlobalValue.g_PVPInfo[5] < wave_cost)
        {
            string cashShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
            string special = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
            string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);

            DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(message, CashUseType.PVPPoint, cashShop, special,
                                                                                    new ButtonCallbackFun(OnButtonCostShop), new ButtonCallbackFun(DynamicSingleIconMsg.HideIconBox));
            GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);

            return;
        }

        // Six slots of headroom are required. Example: with MaxItemCount 200 the warning shows
        // once the count exceeds 194, that is, from 195 items. The party check below applies the
        // same margin to MaxPartyCount.
        const int CheckFullItemCount = 6;
        if (RecvGlobalValue.GetRecvItemCount() > GameFramework.Instance.MaxItemCount - CheckFullItemCount)
        {
            string itemBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
            string itemShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
            string itemMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_EQUIP);

            DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(itemMessage), itemBox, itemShop,
                                            new ButtonCallbackFun(OnButtonHeroStatus), new ButtonCallbackFun(OnButtonCostShop));
            GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);

            return;
        }

        if (RecvGlobalValue.GetRecvNpcCount() > GameFramework.Instance.MaxPartyCount - CheckFullItemCount)
        {
            string itemBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
            string itemShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
            string itemMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_PARTY);

            DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(itemMessage), itemBox, itemShop,
                                            new ButtonCallbackFun(OnButtonPartyStatus), new ButtonCallbackFun(OnButtonCostShop));
            GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);

            return;
        }

        Send_Packet_WaveDungeonCheck();
    }
    
    /// <summary>
    /// Opens the reward overview. It clones the reward list prefab under this panel and passes the
    /// full ranking and record reward tables plus the player's percentile, rank and last area. The
    /// own data is read without a null check, so the first rank reply must have arrived.
    /// </summary>
    private void OnButtonRewardInfo()
    {
        if (m_bIsStartButtonClick)
            return;
        
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        List<RankRewardInfo> listGlobalReward = GameFramework.Instance._WaveRewardTable.GetRewardList();
        List<RankRewardInfo> listRecordReward = GameFramework.Instance._WaveRecordRewardTable.GetRewardList();

        m_objRewardList = (GameObject)Instantiate(m_RewardListObject.gameObject);
        m_objRewardList.transform.parent = transform;
        m_objRewardList.transform.localScale = Vector3.one;
        m_objRewardList.transform.localPosition = new Vector3(0.0f, -327.0f, 0.0f);
        m_objRewardList.GetComponent<PVPRewardList>().RewardSet(true, listGlobalReward,
                                                              RankRewardIndex.Wave, null,
                                                              RecvGlobalValue.g_kRecvWaveMyRankingData.iRankPer,
                                                              RecvGlobalValue.g_kRecvWaveMyRankingData.iRank, listRecordReward,
                                                              RecvGlobalValue.g_kRecvWaveMyRankingData.iLastArea);
    }

    /// <summary>
    /// Opens the claimable reward view. With no own data, or a reward id of 0 or below, it shows a
    /// no-reward message and disables the claim button instead.
    /// </summary>
    private void OnButtonMyReward()
    {
        if (m_bIsStartButtonClick)
            return;
        
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_kRecvWaveMyRankingData != null)
        {
            if (RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID <= 0)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_RANKREWARD_NOTHING, (OkButtonCallbackFun)null, (OkButtonCallbackFun)null);
                GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);
                return;
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_RANKREWARD_NOTHING, (OkButtonCallbackFun)null, (OkButtonCallbackFun)null);
            GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);
            return;
        }

        List<RankRewardInfo> listGlobalReward = new List<RankRewardInfo>();
        RankRewardInfo reward;
        // The ranking reward is the single table entry for iRewardID. If the id is not in the
        // table, the list is passed as null rather than empty.
        if (GameFramework.Instance._WaveRewardTable.GetData(RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID, out reward))
        {
            listGlobalReward.Add(reward);
        }
        else
        {
            listGlobalReward = null;
        }

        List<RankRewardInfo> rewardList = new List<RankRewardInfo>();
        List<RankRewardInfo> listRecordReward = GameFramework.Instance._WaveRecordRewardTable.GetRewardList();
        // Record rewards include every tier whose minValue is at or below the reward area.
        // Example: reward area 15 with tiers at 5, 10 and 20 keeps 5 and 10.
        for (int i = 0; i < listRecordReward.Count; ++i)
        {
            if (listRecordReward[i].minValue <= RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardArea)
            {
                rewardList.Add(listRecordReward[i]);
            }
        }

        m_objRewardList = (GameObject)Instantiate(m_RewardListObject.gameObject);
        m_objRewardList.transform.parent = transform;
        m_objRewardList.transform.localScale = Vector3.one;
        m_objRewardList.transform.localPosition = new Vector3(0.0f, -327.0f, 0.0f);
        // GetRewardNextFunc is handed over as the callback; when it runs, it closes the list and
        // zeroes the reward fields. Percentile and rank are passed as -1 and the area as 0 in this
        // mode.
        m_objRewardList.GetComponent<PVPRewardList>().RewardSet(false, listGlobalReward, RankRewardIndex.Wave, new CallbackFun(GetRewardNextFunc), -1.0f,
                                                                                                                      -1, rewardList, 0);
    }

    /// <summary>
    /// Leaves for the party status screen from the main scene or the dungeon map, whichever
    /// instance exists; both branches run if both exist. isBtnClick makes CloseCallBack skip the
    /// challenge mode panel, and panelCloseNextFunc makes the status screen call ActiveShow on
    /// close.
    /// </summary>
    public void OnButtonPartyStatus()
    {
        if (m_bIsStartButtonClick)
            return;

        TopMenuPanel.instance.ShowHatchet(false);

        if (SceneMain.instance != null)
        {
            isBtnClick = true;
            GameFramework.Instance.Panel_close(string.Empty);
            SceneMain.OpenPanel(PanelType.PartyStatus);
        }

        if (DungeonMapPanel.instance != null)
        {
            isBtnClick = true;
            GameFramework.Instance.Panel_close(string.Empty);
            DungeonMapPanel.instance.GotoPartyStatus();
        }

        PartyStatusPanel.panelCloseNextFunc = ActiveShow;
        SetPartyList();
    }
    
    /// <summary>
    /// Same flow as OnButtonPartyStatus, but for the hero status screen and its close callback.
    /// </summary>
    public void OnButtonHeroStatus()
    {
        if (m_bIsStartButtonClick)
            return;

        TopMenuPanel.instance.ShowHatchet(false);

        if (SceneMain.instance != null)
		{
            isBtnClick = true;
            GameFramework.Instance.Panel_close(string.Empty);
            SceneMain.OpenPanel(PanelType.HeroStatus);
		}

        if (DungeonMapPanel.instance != null)
        {
            isBtnClick = true;
            GameFramework.Instance.Panel_close(string.Empty);
            DungeonMapPanel.instance.GotoHeroStatus();
        }

        HeroStatusPanel.panelCloseNextFunc = ActiveShow;
        SetPartyList();
    }

    /// <summary>
    /// Status-screen close callback. It reopens the wave panel through SceneMain and rebuilds the
    /// party grid, since the party may have changed meanwhile.
    /// </summary>
    public void ActiveShow()
    {
        SceneMain.OpenPanel(PanelType.Wave);
        SetPartyList();
    }

    /// <summary>
    /// Does nothing while any request is pending or a start is under way, so the panel stays open
    /// until the pending reply is handled.
    /// </summary>
    private void OnButtonClose()
    {
        if (RecvGlobalValue.g_bPacketLoad)
            return;
        
        if (m_bIsStartButtonClick)
            return;
        
        GameFramework.Instance.Panel_close(string.Empty);
    }

    /// <summary>
    /// Hides the hatchet and title, clears the dungeon map's reserved panel, and destroys this
    /// object. Unless a status button caused the close, it opens the challenge mode panel with its
    /// reserved type set to MAXTYPE. isBtnClick is reset before the object goes away.
    /// </summary>
    void CloseCallBack()
    {
        TopMenuPanel.instance.ShowHatchet(false);

        DungeonMapPanel.reservedPanel = PanelType.None;
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

        PanelTitle.HidePanelTitle();

        if (isBtnClick == false)
        {
            ChallengeModePanel.reservedPanel = ChallengeModeType.MAXTYPE;
            SceneMain.OpenPanel(PanelType.ChallengeMode);
        }

        isBtnClick = false;

        Destroy(gameObject);
    }

    /// <summary>
    /// Moves to the shop scene on the lottery category and reserves the wave panel for SceneMain.
    /// OnButtonCostShop does the same with the Etc category.
    /// </summary>
    private void OnButtonShop()
    {
        if (m_bIsStartButtonClick)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        SceneMain.reservedPanel = PanelType.Wave;
        SceneShop.reservedCategory = ShopCategoryType.Lottery;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    private void OnButtonCostShop()
    {
        if (m_bIsStartButtonClick)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        SceneMain.reservedPanel = PanelType.Wave;
        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    private void OnButtonHelp()
    {
        if (m_bIsStartButtonClick)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        string strOk = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string strCancel = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(
            StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_WAVE), 
            strOk, 
            strCancel, 
            UIWidget.Pivot.Left, 
            new ButtonCallbackFun(DynamicBallonMsg.HideBallonBox), 
            new ButtonCallbackFun(DynamicBallonMsg.ShowGrowGuide));
    }

    /// <summary>
    /// Same as OnButtonCostShop, except that SceneMain.reservedPanel is left unchanged.
    /// </summary>
    private void OnClickSpecialPointAdd()
    {
        if (m_bIsStartButtonClick)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    /// <summary>
    /// Turns a clear time in seconds into localized text and drops leading zero units. For example,
    /// 3725 gives 1 h 2 m 5 s, 125 gives 2 m 5 s, and 0 gives 0 s. Negative input gives the
    /// need-clear string, and hours are not capped, so 90000 shows 25 hours.
    /// </summary>
    public string GetClearLapTimeString(int iLapTime)
    {
        string strLapTime = string.Empty;

        if (iLapTime >= 0)
        {
            int remainSec = iLapTime;
            
            const int hourPerSec = 3600;
            int hour = remainSec / hourPerSec;
            
            remainSec -= hour * hourPerSec;
            const int minutePerSec = 60;
            int minute = remainSec / minutePerSec;
            
            remainSec -= minute * minutePerSec;
            
            int second = remainSec;

            if (hour > 0)
            {
                strLapTime = hour.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS)
                    + " " + minute.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES)
                    + " " + second.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
            }
            else if (minute > 0)
            {
                strLapTime = minute.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES)
                    + " " + second.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
            }
            else
            {
                strLapTime = second.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
            }
        }
        else
        {
            strLapTime = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
        }
        return strLapTime;
    }

    /// <summary>
    /// Ascending rank order for the global list, so rank 1 comes first; applied after parsing
    /// 'pkrank'.
    /// </summary>
    private int SortRankListByRank(RecvWaveRankData a, RecvWaveRankData b)
    {
        if (a.iRank < b.iRank)
            return -1;

        if (a.iRank > b.iRank)
            return 1;

        return 0;
    }

    /// <summary>
    /// Friend list order: higher iLastArea first, and within one area the lower iClearLap first.
    /// Example: (area 12, 300 s) precedes (area 12, 420 s), which precedes (area 9, 100 s).
    /// </summary>
    private int SortRankListByScore(RecvWaveRankData a, RecvWaveRankData b)
    {
        if (a.iLastArea > b.iLastArea)
            return -1;
        
        if (a.iLastArea < b.iLastArea)
            return 1;
        
        if (a.iClearLap < b.iClearLap)
            return -1;
        
        if (a.iClearLap > b.iClearLap)
            return 1;
        
        return 0;
    }

    /// <summary>
    /// Writes localized text into the fixed labels. Most lookups are null-checked and skipped when
    /// a child is missing.
    /// </summary>
    private void SetUIString()
    {
        Transform trans_Ranking = transform.Find("Group_Ranking");
        if (trans_Ranking != null)
        {
            // Button_0 and Button_1 get the all and friend captions on both the background and
            // check labels, so the text matches whether the toggle is on or off.
            Transform trans_Btn0 = GameUtil.FindChildRecursive(trans_Ranking, "Button_0");
            if (trans_Btn0 != null)
            {
                trans_Btn0.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_BUTTON_ALL);
                trans_Btn0.Find("Check/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_BUTTON_ALL);
            }

            Transform trans_Btn1 = GameUtil.FindChildRecursive(trans_Ranking, "Button_1");
            if (trans_Btn1 != null)
            {
                trans_Btn1.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_BUTTON_FRIEND);
                trans_Btn1.Find("Check/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_BUTTON_FRIEND);
            }
        }

        Transform trans_RecordInfo = transform.Find("Group_RecordInfo");
        if (trans_RecordInfo != null)
        {
            UILabel lbReset = GameUtil.FindChildRecursiveType<UILabel>(trans_RecordInfo, "Group_Step_0/Label_Reset");
            GameUtil.SetLabelText(lbReset, StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_RESET));

            Transform trans_InfoTitle = trans_RecordInfo.Find("Group_Step_0/Label_InfoTitle");
            if (trans_InfoTitle != null)
            {
                trans_InfoTitle.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_WAVE_RECORDINFO_TITLE);
            }

            Transform trans_InfoParty = trans_RecordInfo.Find("Group_Step_2/Label_InfoParty");
            if (trans_InfoParty != null)
            {
                trans_InfoParty.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_WAVE_RECORDINFO_PARTYTITLE);
            }

            Transform trans_HeroStatus = trans_RecordInfo.Find("Group_Step_2/Button_HeroStatus/Label_HeroStatus");
            if (trans_HeroStatus != null)
            {
                trans_HeroStatus.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE3);
            }

            Transform trans_PartyStatus = trans_RecordInfo.Find("Group_Step_2/Button_PartyStatus/Label_PartyStatus");
            if (trans_PartyStatus != null)
            {
                trans_PartyStatus.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE4);
            }

            Transform trans_InfoCaptionList = trans_RecordInfo.Find("Group_Step_1/Group_InfoCaption");
            if (trans_InfoCaptionList != null)
            {
                int i_UIString = 443;   // wave name, area, time

                // Label_Caption_i receives the UI string at the base value plus i; for example,
                // Label_Caption_2 gets base + 2. The loop runs up to the child count and skips any
                // name it cannot find.
                for (int i = 0; i < trans_InfoCaptionList.childCount; ++i)
                {
                    Transform trans_InfoCaption = trans_InfoCaptionList.Find("Label_Caption_" + i);
                    if (trans_InfoCaption != null)
                    {
                        trans_InfoCaption.GetComponent<UILabel>().text = StringManager.GetUIString((eUIString)(i_UIString + i));
                    }
                }
            }

            UILabel lbReward = GameUtil.FindChildRecursiveType<UILabel>(trans_RecordInfo, "Button_RewardInfo/Label");
            GameUtil.SetLabelText(lbReward, StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_CHECKREWARD));

            UILabel lbGetReward = GameUtil.FindChildRecursiveType<UILabel>(trans_RecordInfo, "Button_RewardGet/Label");
            GameUtil.SetLabelText(lbGetReward, StringManager.GetUIString(eUIString.UISTRING_GET_ACTIVECOLOR));
        }

        Transform trans_Bottom = transform.Find("Group_Background");
        // The start label is set only when both the bottom group and the cached start button
        // exist.
        if (trans_Bottom != null && m_transButtonStart != null)
        {
            m_transButtonStart.Find("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_STAGE_START);
        }

        UILabel lbLoading = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Loading/Label");
        GameUtil.SetLabelText(lbLoading, StringManager.GetUIString(eUIString.UISTRING_DATA_LOADING));
    }
    #region Packet

    /// <summary>
    /// Asks the server whether the wave may start. g_bPacketLoad and m_bIsStartButtonClick are set
    /// before sending, which keeps the close and other buttons inert until a reply or a failure
    /// clears them. Outside network mode nothing is sent.
    /// </summary>
    private void Send_Packet_WaveDungeonCheck()
    {
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            DataLoadingIcon.ShowLoadingIcon();
            RecvGlobalValue.g_bPacketLoad = true;
            m_bIsStartButtonClick = true;

            // The body carries the user key, DB id and session id as JSON.
            var url = "Packet_WaveDungeonCheck";
            var jsonObj = new JSONObject();
            jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonObj.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonObj.Add("SESSION", RecvGlobalValue.g_iSessionID);

            var postData = jsonObj.ToString();
            WebPacketModule.kInst.SendPacket(url, postData, Recv_Packet_WaveDungeonCheck, Recv_Packet_WaveDungeonCheck_Fail);
        }
    }

    /// <summary>
    /// Handles the start check reply. On success it syncs the clock, refreshes points and regen
    /// time, moves the ranking timestamps back and proceeds to GotoWave, through the cost effect
    /// when one is set. Every other path clears m_bIsStartButtonClick.
    /// </summary>
    private void Recv_Packet_WaveDungeonCheck(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        // Cleared before parsing, so the close button works again whatever this reply turns out to
        // be.
        RecvGlobalValue.g_bPacketLoad = false;

        Debug.Log(packet);
        var jsonObj = JSONObject.Parse(packet);
        if (jsonObj != null)
        {
            int resultCode = (int)jsonObj.GetNumber("result");
            if (resultCode == (int)GlobalDefineCode.WEB_RESULT_NORMALLY)
            {
                RecvGlobalValue.g_bIsSceneOut = true;

                if (jsonObj.ContainsKey("current_time"))
                {
                    DateTime server_current_time = DateTime.Parse(jsonObj.GetString("current_time"));
                    DateTime nowTime = GlobalUtils.GetNowTime();
                    // Shifts the stored login time by the server-minus-GetNowTime difference, less
                    // one second. Example: server 10:00:05 against 10:00:00 gives 4, so
                    // g_tUserLoginTime moves 4 seconds later.
                    double diffCurWithUserLoginTime = (server_current_time - nowTime).TotalSeconds - 1;
                    RecvGlobalValue.g_tUserLoginTime = RecvGlobalValue.g_tUserLoginTime.AddSeconds(diffCurWithUserLoginTime);
                }

                if (jsonObj.ContainsKey("splife"))
                {
                    int listsplife = (int)jsonObj.GetNumber("splife");
                    RecvGlobalValue.g_kRecvUserData.iSpecialPoint = listsplife;
                }

                // pvp포인트가 특별포인트역할을 함
                if (jsonObj.ContainsKey("pklife"))
                {
                    int listpklife = (int)jsonObj.GetNumber("pklife");
                    RecvGlobalValue.g_PVPInfo[5] = listpklife;
                }

                if (jsonObj.ContainsKey("lastpvplifedate"))
                {
                    RecvGlobalValue.g_tPVPLifeRegenTime = DateTime.Parse(jsonObj.GetString("lastpvplifedate"));
                }

                if (jsonObj.ContainsKey("quick_action"))
                {
                    RecvGlobalValue.g_iQuickBattleEnable = (int)jsonObj.GetNumber("quick_action");
                }

                // The top menu and the cost label are redrawn with the new point values.
                TopMenuPanel.UpdateUI();
                SetCost();

                // Both timestamps are placed exactly one load delay before now.
                WaveGlobalRankingLastResetTime = GlobalUtils.GetNowTime().AddSeconds(-GlobalRankingLoadDelaySec);
                WaveFriendRankingLastResetTime = GlobalUtils.GetNowTime().AddSeconds(-FriendRankingLoadDelaySec);

                if (m_StartCostEffectPrefab != null)
                {
                    GameObject go = (GameObject)Instantiate(m_StartCostEffectPrefab.gameObject);
                    if (m_transButtonStart != null)
                    {
                        Transform trans_parent = m_transButtonStart.parent;
                        if (trans_parent == null)
                        {
                            trans_parent = m_transButtonStart;
                        }
                        GlobalUtils.SetLayer(go, trans_parent.gameObject.layer);
                        go.transform.parent = trans_parent;
                        go.transform.localPosition = m_transButtonStart.localPosition;
                        go.transform.localScale = Vector3.one;

                        // The cost is read again with SetCost's fallback of 1 and passed to the
                        // effect, which gets GotoWave as its completion callback.
                        int wave_cost = 1;
                        GlobalData costData;
                        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Wave_Cost, out costData))
                        {
                            wave_cost = (int)costData.Value;
                        }

                        go.GetComponent<StartCostEffect>().SetCost("PVP", wave_cost, GotoWave);
                    }
                    else
                    {
                        GotoWave();
                    }
                }
                else
                {
                    GotoWave();
                }
            }
            else if (resultCode == (int)GlobalDefineCode.WEB_RESULT_CANT_WITH_EQUIP_POSSIBLE_COUNT)
            {
                // The server-side capacity and point codes mirror the client checks in
                // OnButtonStart, showing the same prompts and re-enabling the start button.
                m_bIsStartButtonClick = false;

                string itemBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
                string itemShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string itemMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_EQUIP);

                DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(itemMessage), itemBox, itemShop,
                                                new ButtonCallbackFun(OnButtonHeroStatus), new ButtonCallbackFun(OnButtonCostShop));
                GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);
            }
            else if (resultCode == (int)GlobalDefineCode.WEB_RESULT_CANT_WITH_PARTY_POSSIBLE_COUNT)
            {
                m_bIsStartButtonClick = false;

                string itemBox = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOBOX);
                string itemShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string itemMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAXITEM_WARNING_PARTY);

                DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(itemMessage), itemBox, itemShop,
                                                new ButtonCallbackFun(OnButtonPartyStatus), new ButtonCallbackFun(OnButtonCostShop));
                GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);
            }
            else if (resultCode == (int)GlobalDefineCode.WEB_RESULT_PVP_CANT_WITHOUT_ENOUGH_PVP_POINT)
            {
                m_bIsStartButtonClick = false;

                string cashShop = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string special = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);

                DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(message, CashUseType.PVPPoint, cashShop, special,
                                                                                        new ButtonCallbackFun(OnButtonCostShop), new ButtonCallbackFun(DynamicSingleIconMsg.HideIconBox));

                GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);
            }
            else if (resultCode == (int)GlobalDefineCode.WEB_RESULT_WORKING)
            {
                // The busy and disconnected codes go to GameFramework.ExceptionCall, and the start
                // button is not re-enabled here.
                m_bIsStartButtonClick = false;
                GameFramework.Instance.ExceptionCall();
            }
            else if (resultCode == (int)GlobalDefineCode.WEB_RESULT_NOT_CONNECT)
            {
                m_bIsStartButtonClick = false;
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                // Any other code re-enables the start button without a message.
                m_bIsStartButtonClick = false;
                GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);
            }
        }
        else
        {
            // An unparseable reply shows an unknown-error box and re-enables the start button.
            m_bIsStartButtonClick = false;

            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, (OkButtonCallbackFun)null, (OkButtonCallbackFun)null);
            GameUtil.NGUI_Button_Enable(m_transButtonStart, true, false);
        }
    }

    /// <summary>
    /// On transport failure, clears both flags and offers a retry that resends the same check.
    /// </summary>
    private void Recv_Packet_WaveDungeonCheck_Fail(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;

        m_bIsStartButtonClick = false;

        GameFramework.Instance.RetryCall(new OkButtonCallbackFun(Send_Packet_WaveDungeonCheck));
    }

    /// <summary>
    /// Prepares and enters the wave stage. It saves the current items, NPCs, leader and party keys
    /// into the old-value globals, counts the play, resets the tab, loads the stage scene, closes
    /// this panel and sets the game mode to Wave.
    /// </summary>
    private void GotoWave()
    {
        // Each snapshot is taken only when none exists yet, so an earlier snapshot is kept rather
        // than overwritten.
        if (RecvGlobalValue.g_listOldRecvItems == null)
        {
            RecvGlobalValue.g_listOldRecvItems = new Dictionary<long, RecvItemData>();
            foreach (KeyValuePair<long, RecvItemData> item in RecvGlobalValue.g_listRecvItems)
            {
                RecvGlobalValue.g_listOldRecvItems.Add(item.Key, item.Value);
            }
        }

        if (RecvGlobalValue.g_listOldRecvNpcs == null)
        {
            RecvGlobalValue.g_listOldRecvNpcs = new Dictionary<long, RecvNpcData>();

            foreach (KeyValuePair<long, RecvNpcData> item in RecvGlobalValue.g_listRecvNpcs)
            {
                RecvGlobalValue.g_listOldRecvNpcs.Add(item.Key, item.Value);
            }
        }

        RecvGlobalValue.g_kStartDungeonPlayerOldCharkey = GameFramework.Instance.PlayerKey;
        List<CharKey> supplySaveCharKey = GameFramework.Instance.supplyCharList;
        RecvGlobalValue.g_listStartDungeonPartyOldKey.Clear();
        // Stores up to eight party-group keys from the supply list in list order, after clearing
        // the list so earlier keys do not remain.
        for (int i = 0; i < supplySaveCharKey.Count; i++)
        {
            if (GameUtil.IsPartyEquipGroup(supplySaveCharKey[i].genericID) == false)
                continue;

            CharKey charkey = supplySaveCharKey[i];
            RecvGlobalValue.g_listStartDungeonPartyOldKey.Add(charkey);

            if (RecvGlobalValue.g_listStartDungeonPartyOldKey.Count >= 8)
            {
                break;
            }
        }

        // 웨이브 플레이 카운트 
        ActionManager.kInst.Play(eGameEventAction.Action_WaveDungeonPlayCount);

        // The next time the panel opens, it starts on the global tab.
        m_eCurrWaveRankingTab = RankingTab.All;
        GameFramework.Instance.GotoScene("Wave_Stage_01");
        GameFramework.Instance.Panel_close(string.Empty);

        GameManager.g_eGameMode = eGAMEMODE.Wave;
        TopMenuPanel.Show(false);
    }

    /// <summary>
    /// Requests ranking data. TABNO is 0 while the own data is missing, which also makes Init the
    /// follow-up; otherwise it is the current tab plus one. For the friend tab, FRIEND_SEQ carries
    /// the userids of all game friends.
    /// </summary>
    private void Send_Packet_WaveRank()
    {
        int tabNo = 0;

        // Cleared on every call, so Init runs only after the request that set it.
        rankingPacketNextFunc = null;
        if (RecvGlobalValue.g_kRecvWaveMyRankingData == null)
        {
            tabNo = 0;

            rankingPacketNextFunc = Init;
        }
        else
        {
            tabNo = (int)m_eCurrWaveRankingTab + 1;
        }

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            DataLoadingIcon.ShowLoadingIcon();
            RecvGlobalValue.g_bPacketLoad = true;

            var url = "Packet_WaveRank";
            var jsonObj = new JSONObject();
            jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonObj.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonObj.Add("TABNO", tabNo);

            if (tabNo == (int)RankingTab.Friend + 1)
            {
                JSONArray friendRecvArray = new JSONArray();
                foreach (KeyValuePair<long, RecvFriendData> key in RecvGlobalValue.g_listGameFriendRecvFriends)
                {
                    friendRecvArray.Add(key.Value.userid);
                }

                jsonObj.Add("FRIEND_SEQ", friendRecvArray);    // 친구리스트
            }

            var postData = jsonObj.ToString();
            Debug.Log(postData);
            WebPacketModule.kInst.SendPacket(url, postData, Recv_Packet_WaveRank, Recv_Packet_WaveRank_Fail);
        }
    }

    /// <summary>
    /// Parses up to three optional blocks in one reply: 'userpk' for the player's own data,
    /// 'pkrank' for the global list and 'friend_rating' for friends. Each list block rebuilds its
    /// rows through SetRanking(true). The stored follow-up runs at the end even if the reply failed
    /// to parse.
    /// </summary>
    private void Recv_Packet_WaveRank(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;

        Debug.Log(packet);
        var jsonObj = JSONObject.Parse(packet);
        if (jsonObj != null)
        {
            if (jsonObj.ContainsKey("userpk"))
            {
                var obj = jsonObj.GetObject("userpk");

                // The own data is rebuilt from scratch: identity fields come from local globals,
                // scores from the reply, the hero id from the current leader key and the main NPC
                // from the supply list entry for g_iMainNpc.
                RecvGlobalValue.g_kRecvWaveMyRankingData = new RecvWaveRankData();

                RecvGlobalValue.g_kRecvWaveMyRankingData.userSeq = RecvGlobalValue.g_iUserID;
                RecvGlobalValue.g_kRecvWaveMyRankingData.iOpenOption = RecvGlobalValue.g_iOptionOpenOption;
                RecvGlobalValue.g_kRecvWaveMyRankingData.strImgUrl = RecvGlobalValue.g_kKakaoLocalData.profileImageUrl;
                RecvGlobalValue.g_kRecvWaveMyRankingData.userDB = RecvGlobalValue.g_iUserDBID;
                RecvGlobalValue.g_kRecvWaveMyRankingData.userGuildSeq = RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq;
                RecvGlobalValue.g_kRecvWaveMyRankingData.userNick = RecvGlobalValue.g_strUserNickName;

                RecvGlobalValue.g_kRecvWaveMyRankingData.iClearLap = (int)obj.GetNumber("clear_lap");
                RecvGlobalValue.g_kRecvWaveMyRankingData.iRank = (int)obj.GetNumber("rank");
                RecvGlobalValue.g_kRecvWaveMyRankingData.iLastArea = (int)obj.GetNumber("last_area");
                RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID = (int)obj.GetNumber("reward_status");
                if (obj.ContainsKey("reward_area"))
                {
                    RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardArea = (int)obj.GetNumber("reward_area");
                }
                RecvGlobalValue.g_kRecvWaveMyRankingData.iScore = (int)obj.GetNumber("clear_score");

                // Forwards the clear score to ServiceManager's featured leaderboard report.
                ServiceManager.gohPlugin.FeaturedReportScore(eFeatured.Leaderboard_Wave, RecvGlobalValue.g_kRecvWaveMyRankingData.iScore);

                RecvGlobalValue.g_kRecvWaveMyRankingData.iHeroID = GameFramework.Instance.PlayerKey.TableID;

                CharKey charkey = GameFramework.Instance.FindSupplyCharList(RecvGlobalValue.g_iMainNpc);
                if (charkey != null)
                {
                    RecvGlobalValue.g_kRecvWaveMyRankingData.iMainNpcID = charkey.TableID;
                }

                RecvGlobalValue.g_kRecvWaveMyRankingData.iRankPer = (int)obj.GetNumber("rankpercent");
                
                if (RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID > 0)
                {
                    GameUtil.NGUI_Button_Enable(m_transButtonGetReward, true, false);
                }
                else
                {
                    GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);
                }

                SetRecordInfo();

                // A TCP rank request is sent after the web reply has been applied.
                TcpPacketSend.kInst.Send_CLIENT_GET_WAVERANK_REQ();
            }

            // pkrank - 세계 true rankid id값 순위순
            if (jsonObj.ContainsKey("pkrank"))
            {
                RecvGlobalValue.g_listRecvWaveGlobalRanking.Clear();
                var resultListLength = jsonObj.GetArray("pkrank").Length;

                JSONArray waveArray = jsonObj.GetArray("pkrank");

                // Entries without account_seq or game_connect_no are skipped. All other fields are
                // optional and keep their defaults when absent.
                for (var i = 0; i < resultListLength; i++)
                {
                    var obj = waveArray[i].Obj;
                    RecvWaveRankData waveRankData = new RecvWaveRankData();

                    if (obj.ContainsKey("account_seq"))
                    {
                        waveRankData.userSeq = (long)obj.GetNumber("account_seq");
                    }
                    else continue;

                    if (obj.ContainsKey("game_connect_no"))
                    { 
                        waveRankData.userDB = (long)obj.GetNumber("game_connect_no");
                    }
                    else continue;

                    if (obj.ContainsKey("guild_seq"))
                    {
                        waveRankData.userGuildSeq = (long)obj.GetNumber("guild_seq");
                    }
                    
                    if (obj.ContainsKey("open_profile"))
                    {
                        waveRankData.iOpenOption = (int)obj.GetNumber("open_profile");
                    }
                    
                    // Nickname and profile url arrive Base64-encoded. The url is decoded only when
                    // the entry's open option allows profile images.
                    if (obj.ContainsKey("profile_url") &&
                        LocalDataUtil.OpenOptionCheck(waveRankData.iOpenOption, OpenOptionType.ProfileImg) == true)
                    {
                        waveRankData.strImgUrl = GlobalUtils.Base64Decoding(obj.GetString("profile_url"));
                    }
                    
                    if (obj.ContainsKey("nick_name"))
                    {
                        waveRankData.userNick = GlobalUtils.Base64Decoding(obj.GetString("nick_name"));
                    }

                    if (obj.ContainsKey("clear_time"))
                    {
                        waveRankData.iClearLap = (int)obj.GetNumber("clear_time");
                    }

                    if (obj.ContainsKey("rn"))
                    {
                        waveRankData.iRank = (int)obj.GetNumber("rn");
                    }

                    if (obj.ContainsKey("clear_wave_no"))
                    {
                        waveRankData.iLastArea = (int)obj.GetNumber("clear_wave_no");
                    }

                    if (obj.ContainsKey("delegate_npc_id"))
                    {
                        waveRankData.iMainNpcID = (int)obj.GetNumber("delegate_npc_id");
                    }

                    if (obj.ContainsKey("delegate_npc_grade"))
                    {
                        waveRankData.iMainNpcGrade = (int)obj.GetNumber("delegate_npc_grade");
                    }

                    if (obj.ContainsKey("last_play_id"))
                    {
                        waveRankData.iHeroID = (int)obj.GetNumber("last_play_id");
                    }

                    if (obj.ContainsKey("delete_flag"))
                    {
                        waveRankData.iDeleteUserFlag = (int)obj.GetNumber("delete_flag");
                    }
                    
                    RecvGlobalValue.g_listRecvWaveGlobalRanking.Add(waveRankData);
                }

                // The list is sorted by rn ascending instead of keeping the order the server sent.
                RecvGlobalValue.g_listRecvWaveGlobalRanking.Sort(SortRankListByRank);

                SetRanking(true);
            }

            // friend_rating - 친구 userid값 순위순
            if (jsonObj.ContainsKey("friend_rating"))
            {
                RecvGlobalValue.g_listRecvWaveFriendRanking.Clear();
                var friendArray = jsonObj.GetArray("friend_rating");

                // temp starts with every game friend keyed by userid. Friends found in the reply
                // are removed, so the entries left over are friends with no wave record.
                Dictionary<long, RecvFriendData> temp = new Dictionary<long, RecvFriendData>();
                foreach (KeyValuePair<long, RecvFriendData> key in RecvGlobalValue.g_listGameFriendRecvFriends)
                {
                    temp.Add(key.Value.userid, key.Value);
                }

                for (int i = 0; i < friendArray.Length; i++)
                {
                    var obj = friendArray[i].Obj;
                    long userid = (long)obj.GetNumber("account_seq");
                    // Reply entries for accounts that are not in the friend list are ignored.
                    if (temp.ContainsKey(userid))
                    {
                        RecvFriendData friendData = RecvGlobalValue.g_listGameFriendRecvFriends[userid];

                        RecvWaveRankData rankData = new RecvWaveRankData();
                        rankData.userSeq = friendData.userid;
                        rankData.iOpenOption = friendData.iOpenOption;
                        rankData.strImgUrl = friendData.imgURL;
                        rankData.userDB = friendData.friendDB;
                        rankData.userGuildSeq = friendData.GuildSeq;
                        rankData.userNick = friendData.nickname;
                        if (obj.ContainsKey("clear_lap"))
                        {
                            rankData.iClearLap = (int)obj.GetNumber("clear_lap");
                        }
                        if (obj.ContainsKey("rank"))
                        {
                            rankData.iRank = (int)obj.GetNumber("rank");
                        }
                        if (obj.ContainsKey("last_area"))
                        {
                            rankData.iLastArea = (int)obj.GetNumber("last_area");
                        }
                        
                        const int playerHeroIDbase = 900000000;
                        // Packs class and level into a hero id: 900000000 + 1000000 * selectChar +
                        // Level. For example, class 2 at level 37 gives 902000037, which
                        // SetUserRankItem unpacks back to class 2.
                        int playerHeroID = playerHeroIDbase + 1000000 * friendData.selectChar + friendData.Level;
                        
                        if ((playerHeroID - playerHeroIDbase) <= 0)
                        {
                            rankData.iHeroID = 0;   
                        }

                        rankData.iHeroID = playerHeroID;
                        rankData.iMainNpcID = friendData.delegateNpcTableID;

                        RecvGlobalValue.g_listRecvWaveFriendRanking.Add(rankData);

                        temp.Remove(userid);
                    }
                }

                // Friends missing from the reply are still listed, with identity fields only and
                // default rank values, so the friend tab shows every friend.
                if (temp.Count > 0)
                {
                    foreach (KeyValuePair<long, RecvFriendData> key in temp)
                    {
                        RecvFriendData friendData = key.Value;

                        RecvWaveRankData rankData = new RecvWaveRankData();
                        rankData.userSeq = friendData.userid;
                        rankData.iOpenOption = friendData.iOpenOption;
                        rankData.strImgUrl = friendData.imgURL;                       
                        rankData.userDB = friendData.friendDB;
                        rankData.userGuildSeq = friendData.GuildSeq;
                        rankData.userNick = friendData.nickname;

                        const int playerHeroIDbase = 900000000;
                        int playerHeroID = playerHeroIDbase + 1000000 * friendData.selectChar + friendData.Level;

                        if ((playerHeroID - playerHeroIDbase) <= 0)
                        {
                            rankData.iHeroID = 0;
                        }

                        rankData.iHeroID = playerHeroID;
                        rankData.iMainNpcID = friendData.delegateNpcTableID;

                        RecvGlobalValue.g_listRecvWaveFriendRanking.Add(rankData);
                    }
                }

                SetRanking(true);
            }
        }

        if (rankingPacketNextFunc != null)
            rankingPacketNextFunc();
    }

    /// <summary>
    /// Clears the loading state and offers a retry. The retry recomputes TABNO and the follow-up
    /// from the state at that moment.
    /// </summary>
    private void Recv_Packet_WaveRank_Fail(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;

        GameFramework.Instance.RetryCall(new OkButtonCallbackFun(Send_Packet_WaveRank));
    }

    /// <summary>
    /// Callback given to the reward list by OnButtonMyReward. It disables the claim button and asks
    /// the open list to close, with no error if the list has no handler. It then zeroes the reward
    /// id and area, so a later OnButtonMyReward reports nothing to claim.
    /// </summary>
    private void GetRewardNextFunc()
    {
        GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);

        if (m_objRewardList != null)
        {
            m_objRewardList.SendMessage("OnButtonClose", SendMessageOptions.DontRequireReceiver);
        }

        RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID = 0;
        RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardArea = 0;
    }
    #endregion

    #region Member
    /// <summary>
    /// Hides this panel, restores the event handler saved by MemberVisitBack, and flags the
    /// challenge mode panel to refresh its model.
    /// </summary>
    public void MemberVisit()
	{
        Debug.Log(UICamera.genericEventHandler.name);

	    UICamera.genericEventHandler = m_kOldgenericEventHandler;

        if (ChallengeModePanel.instance != null)
        {
            ChallengeModePanel.instance.m_bNeedModelRefresh = true;
        }

		gameObject.SetActive(false);
	}

    /// <summary>
    /// Reloads local units through SceneMain, shows the panel again, saves the current generic
    /// event handler and routes UI events to this panel. MemberVisit puts the saved handler back,
    /// so the two calls pair in this order.
    /// </summary>
    public void MemberVisitBack()
	{
		SceneMain.instance.LoadUnitLocal();

		instance.gameObject.SetActive(true);

		m_kOldgenericEventHandler = UICamera.genericEventHandler;
		UICamera.genericEventHandler = gameObject;

        Debug.Log(UICamera.genericEventHandler.name);
	}

    /// <summary>
    /// Redraws the own-rank row and the record info from the current own data; the ranking lists
    /// are left untouched.
    /// </summary>
    public void GetTcpRankNextFunc()
    {
        SetUserRankItem(RecvGlobalValue.g_kRecvWaveMyRankingData);
        SetRecordInfo();
    }
    #endregion

    /// <summary>
    /// Adjusts the heights of the background and loading sprites through
    /// GlobalUtils.SetSpriteHeightFromDefaultScreenGap.
    /// </summary>
    private void SetSpriteSize()
    {
        UISprite spriteBackground = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Background/Sprite_Background");
        GlobalUtils.SetSpriteHeightFromDefaultScreenGap(spriteBackground);

        UISprite spritePanel = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Loading/Sprite");
        GlobalUtils.SetSpriteHeightFromDefaultScreenGap(spritePanel);
    }
}
