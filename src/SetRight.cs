/*
 * Runs the right-hand side of a guild screen built on NGUI. It looks up its child widgets once,
 * then fills one of four list groups (guild, ranking, member, battle) or a separate message board
 * with prefab items, and it also drives a bottom bar for attendance and donation and a buff panel.
 * Most data is read from RecvGlobalValue statics and GuildMainPanel.instance. Board posts arrive
 * one page at a time as a JSON web packet, are collected in dummyList by board_seq, and are turned
 * into items by a coroutine. Button handlers check input locally and pass the request to
 * CommonWebPacketProcess or GuildMainPanel, whose callbacks refresh this view. SetFirst must have
 * run before the list, bottom and buff methods, because they use the fields it fills.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetRight : MonoBehaviour
{
    /// <summary>
    /// Size of the batch in SetBoardItem whose posts get their data assigned. Posts past this count
    /// get null Board_Data, and their board_seq becomes the STARTSEQ of the next page request.
    /// </summary>
    private const int LoadBoardDataCountAtOnce = 15;
    public GameObject BattleInfoListItem;
    public GameObject ListItem;
    public GameObject BoardItem;
    public GameObject GuildAttendRewardPrefab;
    public GameObject GuildDonationPrefab;
    public bool LoadOk;
    public MemberSort memberSort;
    /// <summary>
    /// The four list roots. SetList indexes them by the integer value of GuildListItem. SetFirst
    /// fills them in a fixed order: 0 guild, 1 ranking, 2 member, 3 battle. panel and scrollview
    /// use the same indexing.
    /// </summary>
    private GameObject[] ListGroup;
    private UIPanel[] panel;
    private UIScrollView[] scrollview;
    /// <summary>
    /// Passed unchanged to every GuildItem.SetItem call. setcurrItem sets it.
    /// </summary>
    private GuildListItem currItem;
    private UIInput input_search;
    private UILabel schedule_info;
    private Transform Button_GetWeeklyReward;
    private Transform Button_GetBattleReward;
    private Transform Button_ShowReward;
    private Transform Label_GetReward_TimeRemaining;
    private UILabel Label_GetReward_TimeRemaining_Value;
    private Transform Background_Notice;
    private GameObject BoardList;
    private UIPanel BoardPanel;
    private UIScrollView BoardScrollView;
    private UIGrid BoardGrid;
    public BoardDetail BoardDetailPanel;
    private UIInput BoardInput;
    private UILabel BoardInputLabel;
    /// <summary>
    /// Holds the raw board input while it is checked, then its Base64 form for the update packet.
    /// </summary>
    private string BoardInputName = string.Empty;
    private bool IsSchedule_Timer;
    /// <summary>
    /// Transform of the sort tab clicked last. The next click fades that tab's check sprite out.
    /// </summary>
    private Transform currLineUpTransform;
    /// <summary>
    /// The member list last given to the member SetList overload. OnLineUpTabClick and
    /// SortPopUpListChange use it again. It is the same reference the caller passed, so sorting it
    /// here also reorders the caller's list.
    /// </summary>
    private List<RecvGuildMemberData> memberList;
    /// <summary>
    /// Posts from the latest board response, keyed by board_seq, so a repeated sequence replaces
    /// the earlier entry. SetBoardItem sets it back to null after building items from it.
    /// </summary>
    public Dictionary<long, RecvGuildBoardItemData> dummyList;
    /// <summary>
    /// STARTSEQ sent with the next board request. SetBoardList resets it to 0 for a full reload,
    /// and SetBoardItem moves it forward when a batch has more than LoadBoardDataCountAtOnce posts.
    /// </summary>
    private long boardSeq;
    /// <summary>
    /// Highest board_seq received so far. Item names are this value minus each post's sequence.
    /// </summary>
    private long firstBoardSeq;
    /// <summary>
    /// When true, the next SetBoardList destroys the current board items and requests from the
    /// first page. WriteBoardSuccess sets it after a post is written.
    /// </summary>
    public bool board_refresh = true;
    private int DefaultType = 1;
    private GameObject GBottom;
    private UILabel GLabelAttendanceValue;
    private UILabel GLabelTimeRemainingValue;
    private Transform TButtonDonate;
    private Transform TButtonAttendanceCheck;
    private Transform TButtonAttendanceReward;
    public GameObject GBuff;
    private UILabel GLabelUsingPointsValue;
    private UILabel[] ApplyLabelPercent;
    private UILabel[] BuffLabelDescribedValue;
    private UILabel[] BuffLabelDescribedNextValue;
    private UILabel[] BuffIconLabel;
    private UILabel[] LabelButtonBuffup;
    private Transform[] TButtonBuffup;
    private Transform TButtonBuffInit;
    private UILabel LabelMemberCount;
    /// <summary>
    /// Seconds gathered since the last countdown refresh in Update. It is compared with
    /// fTimeUpdate, which is one second.
    /// </summary>
    private float fTime;
    private float fTimeUpdate = 1f;
    /// <summary>
    /// These two flags allow one guild reload request per countdown when it reaches zero. Nothing
    /// in this class sets them back to true.
    /// </summary>
    private bool bTimeEndSendCheck = true;
    private bool bTimeEndSendCheckGetReward = true;
    private UIPopupList m_popupSortList;
    /// <summary>
    /// Used as an index into the sort popup's items and set from an item index. Item i and
    /// LineUpType value i are therefore treated as the same choice, so the order items are added in
    /// SetSortPopUpList must match the enum's numbering.
    /// </summary>
    private LineUpType SortValue = LineUpType.Level;
    /// <summary>
    /// Buff type picked in OnBuffup. It is kept here because SendPacketGuildBuffLevelUp reads it
    /// only after the yes/no confirmation box returns.
    /// </summary>
    private GuildEnum.GrildBuffType nGrildBuffType;
    public GameObject GuildBattleDetailsInfoPrefab;

    /// <summary>
    /// Localized static captions are set at Awake, before any list or buff data is shown.
    /// </summary>
    private void Awake()
    { SetLabelString(); }

    private void SetFirst()
    {
        // Prevents a second run. Every lookup below runs once, and LoadOk is set only after all of
        // them have finished.
        if (LoadOk) return;

        var SCGuild = transform.FindChild("GroupGuildlList");
        var SRanking = transform.FindChild("GroupRankingList");
        var SMember = transform.FindChild("GroupMemberList");
        var SBattle = transform.FindChild("GroupBattleList");

        // The order here sets the meaning of each GuildListItem index used by the three SetList
        // overloads.
        ListGroup = new GameObject[4];
        ListGroup[0] = SCGuild.gameObject;
        ListGroup[1] = SRanking.gameObject;
        ListGroup[2] = SMember.gameObject;
        ListGroup[3] = SBattle.gameObject;

        panel = new UIPanel[4];
        panel[0] = GameUtil.FindChildRecursiveType<UIPanel>(SCGuild, "List");
        panel[1] = GameUtil.FindChildRecursiveType<UIPanel>(SRanking, "List");
        panel[2] = GameUtil.FindChildRecursiveType<UIPanel>(SMember, "List");
        panel[3] = GameUtil.FindChildRecursiveType<UIPanel>(SBattle, "List");

        scrollview = new UIScrollView[4];
        // Each list panel is expected to carry its UIScrollView on the same GameObject.
        scrollview[0] = panel[0].GetComponent<UIScrollView>();
        scrollview[1] = panel[1].GetComponent<UIScrollView>();
        scrollview[2] = panel[2].GetComponent<UIScrollView>();
        scrollview[3] = panel[3].GetComponent<UIScrollView>();

        // The board group is optional. If it is missing, every board field stays null.
        var SBoardList = transform.FindChild("GroupBoardList");
        if (SBoardList != null)
        {
            BoardList = SBoardList.gameObject;
            BoardPanel = GameUtil.FindChildRecursiveType<UIPanel>(SBoardList, "List");
            BoardScrollView = GameUtil.FindChildRecursiveType<UIScrollView>(SBoardList, "List");
            BoardGrid = GameUtil.FindChildRecursiveType<UIGrid>(SBoardList, "List");
            BoardDetailPanel = GameUtil.FindChildRecursiveType<BoardDetail>(SBoardList, "Group_Detail");
            BoardInput = GameUtil.FindChildRecursiveType<UIInput>(SBoardList, "Input");
            // The placeholder label is searched under the input itself, not under the whole board
            // group.
            BoardInputLabel = GameUtil.FindChildRecursiveType<UILabel>(BoardInput.transform, "Label");
        }

        var tSearch = GameUtil.FindChildRecursiveType<Transform>(SRanking, "Group_Ranking");
        var tMember = GameUtil.FindChildRecursiveType<Transform>(SMember, "Group_Member");
        var tBattle = GameUtil.FindChildRecursiveType<Transform>(SBattle, "Group_Battle");

        input_search = GameUtil.FindChildRecursiveType<UIInput>(tSearch, "Input");
        LabelMemberCount = GameUtil.FindChildRecursiveType<UILabel>(tMember, "Label_MemberCount");

        Button_GetWeeklyReward = GameUtil.FindChildRecursiveType<Transform>(tBattle, "Button_GetWeeklyReward");
        Button_GetBattleReward = GameUtil.FindChildRecursiveType<Transform>(tBattle, "Button_GetBattleReward");
        Button_ShowReward = GameUtil.FindChildRecursiveType<Transform>(tBattle, "Button_ShowReward");
        Background_Notice = GameUtil.FindChildRecursiveType<Transform>(tBattle, "Background");
        Label_GetReward_TimeRemaining_Value = GameUtil.FindChildRecursiveType<UILabel>(tBattle, "Label_GetReward_TimeRemaining_Value");
        Label_GetReward_TimeRemaining = GameUtil.FindChildRecursiveType<Transform>(tBattle, "Label_GetReward_TimeRemaining");
        // Both reward buttons start disabled. SettingButtonGetWeeklyReward and
        // SettingButtonGetBattleReward enable them later from the global reward flags.
        GameUtil.BtnEnableAndChildDisabledBtnEnable(Button_GetWeeklyReward, false, true);
        GameUtil.BtnEnableAndChildDisabledBtnEnable(Button_GetBattleReward, false, true);

        GBottom = transform.FindChild("Bottom").gameObject;
        if (GBottom)
        {
            GLabelAttendanceValue = GameUtil.FindChildRecursiveType<UILabel>(GBottom.transform, "Label_Attendance_Value");
            GLabelTimeRemainingValue = GameUtil.FindChildRecursiveType<UILabel>(GBottom.transform, "Label_TimeRemaining_Value");
            TButtonDonate = GameUtil.FindChildRecursiveType<Transform>(GBottom.transform, "Button_Donate");
            TButtonAttendanceCheck = GameUtil.FindChildRecursiveType<Transform>(GBottom.transform, "Button_AttendanceCheck");
            TButtonAttendanceReward = GameUtil.FindChildRecursiveType<Transform>(GBottom.transform, "Button_AttendanceReward");
        }

        GBuff = transform.FindChild("Buff").gameObject;
        if (GBuff)
        {
            GLabelUsingPointsValue = GBuff.transform.FindChild("Label_UsingPointsValue").GetComponent<UILabel>();
            TButtonBuffInit = GBuff.transform.FindChild("Button_BuffInit");

            // Four slots, one per buff type. The slot index is the integer value of
            // GuildEnum.GrildBuffType, which SettingGuff uses to write each row.
            ApplyLabelPercent = new UILabel[4];
            BuffLabelDescribedValue = new UILabel[4];
            BuffLabelDescribedNextValue = new UILabel[4];
            BuffIconLabel = new UILabel[4];
            LabelButtonBuffup = new UILabel[4];
            TButtonBuffup = new Transform[4];

            for (int i = 0; i < 4; ++i)
                ApplyLabelPercent[i] = GameUtil.FindChildRecursiveType<UILabel>(GBuff.transform, "Apply/Apply" + i.ToString() + "/Label_Percent");

            var trBuff = GBuff.transform.FindChild("Buff");
            if (trBuff)
                for (int i = 0; i < 4; ++i)
                {
                    // Buff rows are children named "0" to "3". OnBuffup parses the clicked
                    // button's parent name back into the buff type, so these names must stay
                    // numeric.
                    TButtonBuffup[i] = GameUtil.FindChildRecursiveType<Transform>(trBuff, i.ToString() + "/Button_Buffup");
                    LabelButtonBuffup[i] = GameUtil.FindChildRecursiveType<UILabel>(trBuff, i.ToString() + "/Button_Buffup/Label");
                    BuffLabelDescribedValue[i] = GameUtil.FindChildRecursiveType<UILabel>(trBuff, i.ToString() + "/Label_DescribedValue");
                    BuffLabelDescribedNextValue[i] = GameUtil.FindChildRecursiveType<UILabel>(trBuff, i.ToString() + "/Label_DescribedNextValue");
                    BuffIconLabel[i] = GameUtil.FindChildRecursiveType<UILabel>(trBuff, i.ToString() + "/Icon/Label");
                }
        }

        m_popupSortList = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "GroupMemberList/Group_Member/Group_Sort/Popup_Sort");
        // Fills and selects the sort popup once its reference is known.
        SetSortPopUpList();

        LoadOk = true;
    }

    /// <summary>
    /// Starts hidden. It is shown and refreshed only on the guild info tab, and only while the
    /// admin option panel is not active in the hierarchy.
    /// </summary>
    public void SettingBottom(GuildTab nCurrTab)
    {
        GameUtil.SetActive(GBottom, false);

        if (nCurrTab == GuildTab.GuildInfo && !GuildMainPanel.instance.AdminOption.gameObject.activeInHierarchy)
        {
            GameUtil.SetActive(GBottom, true);
            ReSettingBottom();
        }
    }

    public void ReSettingBottom()
    {
        // Shows attendance as today's count over the maximum. For example, 12 attendees and a
        // maximum of 30 give "12/30" followed by the localized count suffix.
        GLabelAttendanceValue.text = RecvGlobalValue.g_fUserGuildData.guild_today_cnt.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT);
        // The attendance check button is enabled only if the user has not attended today. The
        // donate button is enabled only if the user has not donated. The reward button is always
        // enabled.
        GameUtil.BtnEnableAndChildDisabledBtnEnable(TButtonAttendanceCheck, !RecvGlobalValue.g_fUserGuildData.user_today_attend_check, true);
        GameUtil.BtnEnableAndChildDisabledBtnEnable(TButtonAttendanceReward, true, true);
        GameUtil.BtnEnableAndChildDisabledBtnEnable(TButtonDonate, !RecvGlobalValue.g_fUserGuildData.user_donation_check, true);
    }

    private void OnGuildDonateDisabled()
    { DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILD_ATTEND_DONATE_MENU_CLICK_INFO, false); }

    private void OnGuildAttendCheck()
    {
        // The check packet is blocked only when user_attend_reward_check is true and
        // user_attend_reward_get is false. In that case a top-view info string is shown instead.
        // On success, ReSettingBottom runs again to update the buttons.
        if (!RecvGlobalValue.g_fUserGuildData.user_attend_reward_check ||
            (RecvGlobalValue.g_fUserGuildData.user_attend_reward_check && RecvGlobalValue.g_fUserGuildData.user_attend_reward_get)
           )
            CommonWebPacketProcess.kInst.Send_Packet_GuildAttendCheck(new PacketLogicCallbackFun(ReSettingBottom));
        else
            GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_ATTEND_REWARD_INFO));
    }

    private void OnGuildAttendCheckDisabled()
    { DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILD_ATTEND_MENU_CLICK_INFO, false); }

    private void Update()
    {
        // Nothing runs when the user is not in a guild, the main panel is gone, or guild data has
        // not arrived. This also keeps fTime from growing during that time.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq <= 0) return;
        if (GuildMainPanel.instance == null) return;
        if (RecvGlobalValue.g_fUserGuildData == null) return;

        // Limits the refresh to about once per second. At 60 fps, roughly 60 frames add up before
        // the body runs. fTime then resets to 0, so any extra fraction is dropped.
        if (fTime < fTimeUpdate)
            fTime += Time.deltaTime;
        else
        {
            if (GLabelTimeRemainingValue != null)
            {
                // Remaining attendance time is the server deadline minus now. A deadline five
                // seconds ahead shows a five-second time string.
                TimeSpan t = RecvGlobalValue.g_fUserGuildData.guild_attend_remain_time - GlobalUtils.GetNowTime();
                if (t <= TimeSpan.Zero)
                {
                    GameUtil.SetLabelText(GLabelTimeRemainingValue, "-");
                    // The first time the countdown reaches zero, it requests a fresh guild select
                    // once. The flag stops a request from being sent every second after that.
                    if (bTimeEndSendCheck)
                    {
                        bTimeEndSendCheck = false;
                        if (RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
                            GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, false, null);
                    }
                }
                else
                    GameUtil.SetLabelText(GLabelTimeRemainingValue, GameUtil.SetTimeString(t));
            }

            if (Label_GetReward_TimeRemaining_Value != null)
            {
                // A separate season countdown with its own one-shot flag, so each expiry triggers
                // its own reload.
                TimeSpan t = RecvGlobalValue.g_season_time - GlobalUtils.GetNowTime();
                if (t <= TimeSpan.Zero)
                {
                    GameUtil.SetLabelText(Label_GetReward_TimeRemaining_Value, "-");
                    if (bTimeEndSendCheckGetReward)
                    {
                        bTimeEndSendCheckGetReward = false;
                        if (RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
                            GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, false, null);
                    }
                }
                else
                    GameUtil.SetLabelText(Label_GetReward_TimeRemaining_Value, GameUtil.SetTimeString(t));
            }

            fTime = 0;
        }
    }

    public void setcurrItem(GuildListItem item)
    { currItem = item; }

    /// <summary>
    /// Hides all four list groups and shows the board. Generic UI events are routed to the board's
    /// List object so it receives drag input.
    /// </summary>
    public void SetBoardList()
    {
        for (int i = 0; i < 4; i++)
            GameUtil.SetActive(ListGroup[i], false);

        GameUtil.SetActive(BoardList, true);
        UICamera.genericEventHandler = BoardList.transform.FindChild("List").gameObject;

        if (board_refresh)
        {
            // DestroyImmediate makes childCount drop on each pass. Destroy is deferred to the end
            // of the frame, so childCount would not change and this loop would never end.
            if (BoardPanel.transform.childCount > 0)
                while (BoardPanel.transform.childCount > 0)
                    UnityEngine.Object.DestroyImmediate(BoardPanel.transform.GetChild(0).gameObject);

            board_refresh = false;
            // Zero requests the newest page. If board_refresh is false, the existing items stay
            // and no request is sent.
            boardSeq = 0;
            BoardPanel.Refresh();
            BoardScrollView.ResetPosition();
            BoardGrid.repositionNow = true;
            Send_Packet_GuildBoardSelect();
        }
    }

    public void SetNextPage()
    {
        // Ignored while the board is hidden. Otherwise it requests the page starting at the
        // boardSeq left by the last SetBoardItem batch.
        if (!BoardList.activeInHierarchy) return;
        Send_Packet_GuildBoardSelect();
    }

    private void Send_Packet_GuildBoardSelect()
    {
        // With networking off, no request is sent, and items are built from whatever dummyList
        // already holds.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            DataLoadingIcon.ShowLoadingIcon(true, -100);

            string URL = "Packet_GuildBoardSelect";

            Boomlagoon.JSON.JSONObject jsonObject = new Boomlagoon.JSON.JSONObject();
            // Session credentials plus the guild sequence. STARTSEQ selects which page the server
            // returns.
            jsonObject.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonObject.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
            jsonObject.Add("SESSION", RecvGlobalValue.g_iSessionID);
            jsonObject.Add("GUILDSEQ", RecvGlobalValue.g_fUserGuildData.GuildSeq);
            jsonObject.Add("STARTSEQ", boardSeq);

            string postData = jsonObject.ToString();
            // The response goes to Recv_Packet_GuildBoardSelect. g_bPacketLoad stays true until
            // that callback clears it.
            WebPacketModule.kInst.SendPacket(URL, postData, new RecvCallbackFun(Recv_Packet_GuildBoardSelect), null, true, true);
            RecvGlobalValue.g_bPacketLoad = true;
        }
        else
            StartCoroutine(SetBoardItem());
    }

    private void Recv_Packet_GuildBoardSelect(string packet)
    {
        // The loading state is cleared before parsing. A null parse or a missing "guild_board"
        // therefore still ends loading, and SetBoardItem then does nothing if dummyList is null or
        // empty.
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        RecvGlobalValue.g_bPacketLoad = false;

        Boomlagoon.JSON.JSONObject jsonObject = Boomlagoon.JSON.JSONObject.Parse(packet);
        if (jsonObject != null && jsonObject.ContainsKey("guild_board"))
        {
            var resultJsonArray = jsonObject.GetArray("guild_board");
            if (resultJsonArray.Length > 0)
            {
                for (int i = 0; i < resultJsonArray.Length; i++)
                {
                    var jsonArr = resultJsonArray[i].Obj;
                    RecvGuildBoardItemData recvGuildBoardItemData = new RecvGuildBoardItemData();
                    // JSON numbers are read as double and cast to long or int.
                    recvGuildBoardItemData.board_seq = (long)jsonArr.GetNumber("board_seq");
                    recvGuildBoardItemData.user_seq = (long)jsonArr.GetNumber("account_seq");
                    recvGuildBoardItemData.user_class = (int)jsonArr.GetNumber("last_class_no");
                    recvGuildBoardItemData.user_level = (int)jsonArr.GetNumber("user_level");
                    // Tracks the largest sequence ever received, which SetBoardItem uses to name
                    // items.
                    if (firstBoardSeq < recvGuildBoardItemData.board_seq)
                        firstBoardSeq = recvGuildBoardItemData.board_seq;
                    // Nickname and content arrive Base64-encoded and are decoded here.
                    recvGuildBoardItemData.user_nickName = GlobalUtils.Base64Decoding(jsonArr.GetString("nick_name"));
                    recvGuildBoardItemData.user_content = GlobalUtils.Base64Decoding(jsonArr.GetString("content"));
                    // reg_date is parsed with the current culture's DateTime rules. A malformed
                    // value throws and stops this callback.
                    recvGuildBoardItemData.user_updateTime = DateTime.Parse(jsonArr.GetString("reg_date"));

                    recvGuildBoardItemData.user_delegateNpcTableID = (int)jsonArr.GetNumber("delegate_npc_id");

                    // Grade is optional in the packet. When it is absent, the field keeps its
                    // default.
                    if (jsonArr.ContainsKey("delegate_npc_grade"))
                        recvGuildBoardItemData.user_delegateNpcGrade = (int)jsonArr.GetNumber("delegate_npc_grade");

                    if (dummyList == null)
                        dummyList = new Dictionary<long, RecvGuildBoardItemData>();

                    // A post repeated across responses overwrites the stored entry instead of
                    // raising a duplicate-key error.
                    if (dummyList.ContainsKey(recvGuildBoardItemData.board_seq))
                        dummyList[recvGuildBoardItemData.board_seq] = recvGuildBoardItemData;
                    else
                        dummyList.Add(recvGuildBoardItemData.board_seq, recvGuildBoardItemData);
                }
            }
        }
        StartCoroutine(SetBoardItem());
    }

    private IEnumerator SetBoardItem()
    {
        // Turns the collected posts into board items, newest first, one item per frame.
        if (dummyList != null && dummyList.Count > 0)
        {
            // New items are placed after the existing children at 120 units each. With 15 children
            // already present, the third new item (count 2) goes to y = -(17 × 120) = -2040.
            int itemListChildCount = BoardGrid.transform.childCount;
            int count = 0;
            List<RecvGuildBoardItemData> list_board = new List<RecvGuildBoardItemData>();
            foreach (KeyValuePair<long, RecvGuildBoardItemData> item in dummyList)
                list_board.Add(item.Value);
            // Ordering is by reg_date, newest first, not by board_seq.
            list_board.Sort(DescBoardCompareByTime);
            for (int i = 0; i < list_board.Count; ++i)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(BoardItem);
                obj.transform.parent = BoardGrid.transform;
                // With firstBoardSeq 500, a post with sequence 497 is named "3". The post with the
                // highest sequence is named "0".
                long obj_name = firstBoardSeq - list_board[i].board_seq;
                obj.name = obj_name.ToString();
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0.0f, -((count + itemListChildCount) * 120), 0.0f);
                // The first 15 posts of the batch get their data. Each later post gets null data
                // and overwrites boardSeq, so boardSeq ends at the sequence of the last post in
                // sorted order. With 15 or fewer posts, boardSeq is left unchanged.
                if (count < LoadBoardDataCountAtOnce)
                    obj.GetComponent<GuildBoardItem>().Board_Data = list_board[i];
                else
                {
                    obj.GetComponent<GuildBoardItem>().Board_Data = null;
                    boardSeq = list_board[i].board_seq;
                }
                obj.GetComponent<GuildBoardItem>().SetBoardItem();
                count++;
                // Yielding after each item spreads the cost of instantiation over several frames.
                yield return null;
            }
            // Cleared so the next response starts from an empty collection.
            dummyList = null;
        }
        yield return null;
    }

    public void GridReposition()
    {
        int count = BoardGrid.transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform item = BoardGrid.transform.GetChild(i);
        }
        // Lays the grid out again, then sends OnDrag to the grid object. DontRequireReceiver means
        // no error is raised when nothing handles it.
        BoardGrid.Reposition();
        BoardGrid.transform.SendMessage("OnDrag", SendMessageOptions.DontRequireReceiver);
    }

    public void SettingButtonGetWeeklyReward()
    {
        // Only a visible button is updated. Its enabled state follows g_season_reward.
        if (Button_GetWeeklyReward.gameObject.activeSelf)
            GameUtil.BtnEnableAndChildDisabledBtnEnable(Button_GetWeeklyReward, RecvGlobalValue.g_season_reward);
    }

    public void SettingButtonGetBattleReward()
    {
        // Only a visible button is updated. Its enabled state follows g_guild_battle_reward.
        if (Button_GetBattleReward.gameObject.activeSelf)
            GameUtil.BtnEnableAndChildDisabledBtnEnable(Button_GetBattleReward, RecvGlobalValue.g_guild_battle_reward);
    }

    public void SetList(List<RecvGuildData> list, GuildListItem _listType)
    {
        // Hides every group first, so at most one group is shown at a time. A Buff request returns
        // after hiding, which leaves no list group visible.
        for (int i = 0; i < 4; i++)
            GameUtil.SetActive(ListGroup[i], false);

        GameUtil.SetActive(BoardList, false);

        if (_listType == GuildListItem.Buff) return;

        // The enum value is used directly as an index into the four-element arrays, so it must be
        // between 0 and 3.
        int nIndex = (int)_listType;

        GameUtil.SetActive(ListGroup[nIndex], true);
        panel[nIndex].Refresh();
        scrollview[nIndex].ResetPosition();
        UICamera.genericEventHandler = panel[nIndex].gameObject;

        bool bEnable = false;
        // Reward widgets are shown only to a joined member, meaning one with a guild sequence
        // above 0 and MemberJoinFlag equal to 1.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
            bEnable = true;
        GameUtil.SetActive(Button_GetWeeklyReward, bEnable);
        GameUtil.SetActive(Button_ShowReward, bEnable);
        GameUtil.SetActive(Background_Notice, bEnable);
        GameUtil.SetActive(Label_GetReward_TimeRemaining_Value.gameObject, bEnable);
        GameUtil.SetActive(Label_GetReward_TimeRemaining, bEnable);

        if (_listType == GuildListItem.Ranking)
        {
        }
        else if (_listType == GuildListItem.Member)
        {
            // Shows the member count over the maximum, followed by the localized count suffix.
            GameUtil.SetLabelText(LabelMemberCount, RecvGlobalValue.g_fUserGuildData.GuildMemberCount + " / " + GuildMainPanel.instance.maxMemberCount +
                                    " " + StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT));
        }

        if (panel[nIndex].transform.childCount > 0)
        {
            // Passing true also collects inactive items, so hidden leftovers are destroyed as
            // well.
            GuildItem[] items = panel[nIndex].transform.GetComponentsInChildren<GuildItem>(true);
            foreach (GuildItem item in items)
                UnityEngine.Object.DestroyImmediate(item.gameObject);
        }

        if (list != null && list.Count > 0)
        {
            if (_listType == GuildListItem.Ranking || _listType == GuildListItem.Member)
                list.Sort(DescCompareByGuildRanking);

            for (int i = 0; i < list.Count; i++)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(ListItem);
                obj.transform.parent = panel[nIndex].transform;
                obj.transform.localScale = Vector3.one;
                // This overload passes guild data and null member data.
                obj.GetComponent<GuildItem>().SetItem(currItem, list[i], null);
            }

            // Asks components on the panel object, such as a grid, to lay the new children out.
            // The scroll view is then pulled back inside its bounds.
            panel[nIndex].SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
            scrollview[nIndex].RestrictWithinBounds(true);
        }
    }

    public void SetList(List<RecvGuildMemberData> list, GuildListItem _listType, LineUpType type = LineUpType.Default)
    {
        // The reference is stored so tab clicks and sort changes can rebuild from the same list.
        memberList = null;
        memberList = list;

        for (int i = 0; i < 4; i++)
            GameUtil.SetActive(ListGroup[i], false);

        GameUtil.SetActive(BoardList, false);

        if (_listType == GuildListItem.Buff) return;

        int nIndex = (int)_listType;

        GameUtil.SetActive(ListGroup[nIndex], true);
        panel[nIndex].Refresh();
        scrollview[nIndex].ResetPosition();
        UICamera.genericEventHandler = panel[nIndex].gameObject;

        if (panel[nIndex].transform.childCount > 0)
        {
            GuildItem[] items = panel[nIndex].transform.GetComponentsInChildren<GuildItem>(true);
            foreach (GuildItem item in items)
                UnityEngine.Object.DestroyImmediate(item.gameObject);
        }

        if (memberList != null && memberList.Count > 0)
        {
            // Ranks the whole list by contribution, pending applicants included, and stores each
            // member's position, with 0 for the highest contributor. This happens before the
            // display sort below changes the order.
            memberList.Sort(DescCompareByActivityForGuildTitle);
            for (int i = 0; i < memberList.Count; i++)
                memberList[i].MemberContributionRank = i;

            // Default, or any type other than these three, keeps the contribution order.
            switch (type)
            {
                case LineUpType.Connect:
                    memberList.Sort(DescCompareByLoginTime);
                    break;
                case LineUpType.Level:
                    memberList.Sort(DescCompareByLevel);
                    break;
                case LineUpType.Activity:
                    memberList.Sort(DescCompareByActivity);
                    break;
            }

            int nRequestMemberCount = 0;
            // A member whose MemberJoinFlag is not 1 counts as pending. When admin options are
            // visible, pending members are shown and counted. Otherwise they are skipped.
            for (int i = 0; i < memberList.Count; i++)
            {
                // 운영진이 아닐 때는 가입승인대기자를 표시하지 않는다.
                if (!GuildMainPanel.instance.AdminOption.gameObject.activeInHierarchy)
                {
                    if (memberList[i].MemberJoinFlag != 1) continue;
                }
                else
                {
                    if (memberList[i].MemberJoinFlag != 1) nRequestMemberCount++;
                }

                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(ListItem);
                obj.transform.parent = panel[nIndex].transform;
                obj.transform.localScale = Vector3.one;
                // Items start at the origin, and UIGrid.Reposition lays them out afterward.
                obj.transform.localPosition = Vector3.zero;
                obj.GetComponent<GuildItem>().SetItem(currItem, null, memberList[i]);
            }

            scrollview[nIndex].ResetPosition();
            panel[nIndex].transform.GetComponent<UIGrid>().Reposition();

            if (_listType == GuildListItem.Member)
            {
                // When visiting another guild, the count comes from the visited guild's data and
                // the pending suffix is left out.
                if (!GuildMainPanel.instance.IsVisitGuild)
                {
                    string MemberDesc = RecvGlobalValue.g_fUserGuildData.GuildMemberCount + " / " +
                        GuildMainPanel.instance.maxMemberCount + " " + StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT);

                    // With 2 pending applicants, the label becomes the member count followed by "
                    // (" plus the waiting label, " 2 ", the count suffix and ")".
                    if (nRequestMemberCount > 0)
                        MemberDesc += " (" + StringManager.GetUIString(eUIString.UISTRING_GUILD_GRADE_JOINAGREEWAIT) + " " +
                            nRequestMemberCount.ToString() + " " + StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT) + ")";

                    LabelMemberCount.text = MemberDesc;
                }
                else
                    LabelMemberCount.text = RecvGlobalValue.g_fVisitGuildData.GuildMemberCount + " / " + GuildMainPanel.instance.maxMemberCount +
                                            " " + StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT);
            }
        }
    }

    public void SetList(List<RecvGuildBattleMatchData> list, GuildListItem _listType)
    {
        for (int i = 0; i < 4; i++)
            GameUtil.SetActive(ListGroup[i], false);

        GameUtil.SetActive(BoardList, false);

        // Buff requests return after every group is hidden, just like the other overloads.
        if (_listType == GuildListItem.Buff) return;

        int nIndex = (int)_listType;

        GameUtil.SetActive(ListGroup[nIndex], true);
        panel[nIndex].Refresh();
        scrollview[nIndex].ResetPosition();
        UICamera.genericEventHandler = panel[nIndex].gameObject;

        bool bEnable = false;
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
            bEnable = true;
        GameUtil.SetActive(Button_GetWeeklyReward, bEnable);
        GameUtil.SetActive(Button_ShowReward, bEnable);
        GameUtil.SetActive(Background_Notice, bEnable);
        GameUtil.SetActive(Label_GetReward_TimeRemaining_Value.gameObject, bEnable);
        GameUtil.SetActive(Label_GetReward_TimeRemaining, bEnable);

        // These must run after the SetActive calls above, because each of them updates its button
        // only when the button is active.
        SettingButtonGetWeeklyReward();
        SettingButtonGetBattleReward();

        if (panel[nIndex].transform.childCount > 0)
        {
            // Only GuildBattleListItem children are removed, including inactive ones.
            GuildBattleListItem[] items = panel[nIndex].transform.GetComponentsInChildren<GuildBattleListItem>(true);
            foreach (GuildBattleListItem item in items)
                UnityEngine.Object.DestroyImmediate(item.gameObject);
        }

        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(BattleInfoListItem);
                obj.transform.parent = panel[nIndex].transform;
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<GuildBattleListItem>().SetItem(list[i]);
            }

            panel[nIndex].SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
            scrollview[nIndex].RestrictWithinBounds(true);
        }
    }

    private void OnButtonWriteBoard()
    {
        // The name-input prefab is opened in board-writing mode under this object's parent.
        // SetDescription is sent with the default options, so a missing receiver logs an error.
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(GuildMainPanel.instance.FindGuildEditPrefab);
        obj.transform.parent = transform.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = Vector3.zero;
        obj.GetComponent<CreateNameInput>().mode = CreateNameInput.EditMode.WriteBoard;
        obj.SendMessage("SetDescription");
    }

    public void OnSearchGuild()
    {
        // The text is read from the input's label, not from UIInput.value.
        string value = input_search.transform.FindChild("Label").GetComponent<UILabel>().text;
        // Checks run in this order: empty, nickname filter, then letters-only. The first failure
        // shows its message and stops.
        if (value.Length <= 0)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_FIND_EDITBOX_VERYSHORT);
            return;
        }
        else if (StringManager.GetExistNickFilter(value))
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE12);
            return;
        }

        else if (!StringManager.IsStringOnlyWord(value))
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE23);
            return;
        }
        // Newlines and spaces are removed after validation, so "ab c" is sent as "abc",
        // Base64-encoded.
        value = value.Replace(Environment.NewLine, string.Empty);
        value = value.Replace(" ", string.Empty);
        value = value.Trim();
        // Callbacks are set on the main panel before sending, so the search result comes back to
        // this instance.
        GuildMainPanel.instance.findSuccessCallBackFunc = GuildFindSuccessCallBack;
        GuildMainPanel.instance.findFailCallBackFunc = NotFound;
        GuildMainPanel.instance.Send_Packet_GuildSearch(GlobalUtils.Base64Incoding(value));
    }

    private void GuildFindSuccessCallBack()
    {
        // Clears both the visible label and the input value so no stale query stays on screen.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(input_search.transform, "Label"), string.Empty);
        input_search.value = string.Empty;
        GuildMainPanel.instance.SearchCallBack();
    }

    private void NotFound()
    {
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(input_search.transform, "Label"), string.Empty);
        input_search.value = string.Empty;
        GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_FIND_NOTFOUND);
    }

    /// <summary>
    /// Remembers the previously selected tab so its check sprite can fade out while the new one
    /// fades in.
    /// </summary>
    private void OnLineUpTabClick(GameObject obj)
    {
        UISprite beforeSprite = null;
        if (currLineUpTransform != null)
            beforeSprite = currLineUpTransform.FindChild("Sprite_Check").GetComponent<UISprite>();

        UISprite currSprite = obj.transform.FindChild("Sprite_Check").GetComponent<UISprite>();
        currLineUpTransform = obj.transform;
        // Rebuilds with the default sort, which leaves members in contribution order.
        SetList(memberList, GuildListItem.Member);
        StartCoroutine(TabSelectAnimation(currSprite, beforeSprite));
    }

    private IEnumerator TabSelectAnimation(UISprite select, UISprite unselect)
    {
        // On a first click or a repeat click on the same tab, the check sprite is shown at full
        // alpha right away, with no fade.
        if (select == unselect || unselect == null)
        {
            select.alpha = 1.0f;
            yield break;
        }
        float alpha = 0.0f;
        select.alpha = 0.0f;
        unselect.alpha = 1.0f;

        // Crossfades by 0.15 per fixed-update step. The final assignments then pin the two sprites
        // at exactly 1 and 0.
        while (select.alpha <= 1.0f)
        {
            select.alpha = alpha;
            unselect.alpha = 1.0f - alpha;

            alpha += 0.15f;
            yield return new WaitForFixedUpdate();
        }

        select.alpha = 1.0f;
        unselect.alpha = 0.0f;
    }

    /// <summary>
    /// Builds a MemberSort from one of the three member comparers. For any other type, it returns
    /// null.
    /// </summary>
    private MemberSort LineUp(LineUpType type)
    {
        memberSort = null;

        switch (type)
        {
            case LineUpType.Connect:
                memberSort = new MemberSort(DescCompareByLoginTime);
                break;
            case LineUpType.Level:
                memberSort = new MemberSort(DescCompareByLevel);
                break;
            case LineUpType.Activity:
                memberSort = new MemberSort(DescCompareByActivity);
                break;
        }
        return memberSort;
    }

    private int DescCompareByLevel(RecvGuildMemberData a, RecvGuildMemberData b)
    {
        // Orders by MemberJoinFlag ascending first, so members with the same join state stay
        // grouped. Within a group, higher level comes first. For example, levels 40 and 35 put the
        // level-40 member ahead.
        if (a.MemberJoinFlag < b.MemberJoinFlag)
            return -1;
        else if (a.MemberJoinFlag > b.MemberJoinFlag)
            return 1;
        else if (a.MemberLevel > b.MemberLevel)
            return -1;//descending order  
        else if (a.MemberLevel < b.MemberLevel)
            return 1;
        else
            return 0;
    }

    private int DescCompareByLoginTime(RecvGuildMemberData a, RecvGuildMemberData b)
    {
        // Within the same join flag, the most recent MemberLastLoginDate comes first.
        if (a.MemberJoinFlag < b.MemberJoinFlag)
            return -1;
        else if (a.MemberJoinFlag > b.MemberJoinFlag)
            return 1;
        else
            return b.MemberLastLoginDate.CompareTo(a.MemberLastLoginDate);
    }

    private int DescCompareByActivity(RecvGuildMemberData a, RecvGuildMemberData b)
    {
        // Within the same join flag, higher total contribution comes first. On equal contribution,
        // the earlier guild registration comes first.
        if (a.MemberJoinFlag < b.MemberJoinFlag)
            return -1;
        else if (a.MemberJoinFlag > b.MemberJoinFlag)
            return 1;
        else if (a.MemberTotalContribution > b.MemberTotalContribution)
            return -1;//descending order  
        else if (a.MemberTotalContribution < b.MemberTotalContribution)
            return 1;
        else
            return a.MemberGuildRegDate.CompareTo(b.MemberGuildRegDate);
    }

    // 길드 칭호를 위해서도 필요하여 MemberJoinFlag 를 따로 비교 안함
    private int DescCompareByActivityForGuildTitle(RecvGuildMemberData a, RecvGuildMemberData b)
    {
        // Higher contribution comes first. On equal contribution, the earlier MemberGuildRegDate
        // comes first.
        if (a.MemberTotalContribution > b.MemberTotalContribution)
            return -1;//descending order  
        else if (a.MemberTotalContribution < b.MemberTotalContribution)
            return 1;
        else
            return a.MemberGuildRegDate.CompareTo(b.MemberGuildRegDate);
    }

    private int DescCompareByBoardUpdateTime(RecvGuildBoardItemData a, RecvGuildBoardItemData b)
    { return a.user_updateTime.CompareTo(b.user_updateTime); }

    private int DescCompareByGuildRanking(RecvGuildData a, RecvGuildData b)
    {
        // A guild ranked 0 is placed last. For example, a = 0 and b = 3 returns 1, so a follows b.
        // Otherwise lower rank numbers come first: 2 before 5.
        if (a.GuildWarRanking > b.GuildWarRanking)
        {
            if (b.GuildWarRanking == 0)
                return -1;

            return 1;
        }
        else if (a.GuildWarRanking < b.GuildWarRanking)
        {
            if (a.GuildWarRanking == 0)
                return 1;

            return -1;
        }
        else if (a.GuildMemberCount > b.GuildMemberCount)
            return -1;
        else if (a.GuildMemberCount < b.GuildMemberCount)
            return 1;
        else
            return 0;
    }

    private int DescCompareByGrade(RecvGuildMemberData a, RecvGuildMemberData b)
    {
        // Lower MemberGrade values come first. Within the same grade, higher level comes first.
        if (a.MemberGrade > b.MemberGrade)
            return 1;
        else if (a.MemberGrade < b.MemberGrade)
            return -1;
        else if (a.MemberLevel > b.MemberLevel)
            return -1;
        else if (a.MemberLevel < b.MemberLevel)
            return 1;
        else
            return 0;
    }

    //게시글 시간 비교, 내림차 순
    private int DescBoardCompareByTime(RecvGuildBoardItemData a, RecvGuildBoardItemData b)
    { return b.user_updateTime.CompareTo(a.user_updateTime); }

    private string TimeReckoning(DateTime TargetTime, DateTime NowTime)
    {
        // Only the Hours, Minutes and Seconds parts are formatted, so whole days are dropped. A
        // span of one day and two hours shows as two hours. A past target gives negative parts.
        TimeSpan ts = TargetTime - NowTime;
        string ts_string = StringManager.GetUIString(eUIString.UISTRING_TIME_H_M_S);
        ts_string = string.Format(ts_string, ts.Hours, ts.Minutes, ts.Seconds);

        return ts_string;
    }

    private void SetLabelString()
    {
        // Fills static captions by child path. A path that does not exist simply gets no text.
        GameUtil.FindUILabelAndSetText(transform, "GroupBoardList/Button_confirm/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_BBS_INPUT_TEXT));
        GameUtil.FindUILabelAndSetText(transform, "GroupBoardList/Input/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_BBS_BLANK));
        GameUtil.FindUILabelAndSetText(transform, "GroupRankingList/Group_Ranking/Input/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_SEARCH_DEFAULT_EDITBOX));

        GameUtil.FindUILabelAndSetText(transform, "Bottom/Button_AttendanceCheck/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND));
        GameUtil.FindUILabelAndSetText(transform, "Bottom/Button_AttendanceReward/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD));
        GameUtil.FindUILabelAndSetText(transform, "Bottom/Button_Donate/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GDONATE));
        GameUtil.FindUILabelAndSetText(transform, "Bottom/Button_Dungeon/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GDUNGEON));
        GameUtil.FindUILabelAndSetText(transform, "Bottom/Label_Attendance", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_MEMBER));
        GameUtil.FindUILabelAndSetText(transform, "Bottom/Label_TimeRemaining", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REMAIN));

        GameUtil.FindUILabelAndSetText(transform, "Buff/Label_ApplyTitle", StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_ACQINFO));
        GameUtil.FindUILabelAndSetText(transform, "Buff/Label_BuffTitle", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GBUFF));
        GameUtil.FindUILabelAndSetText(transform, "Buff/Label_UsingPoints", StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_POINT));
        GameUtil.FindUILabelAndSetText(transform, "Buff/Label_HelpDescription1", StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_APPRANGE));
        GameUtil.FindUILabelAndSetText(transform, "Buff/Label_HelpDescription2", StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEARN_WARNING1));
        GameUtil.FindUILabelAndSetText(transform, "Buff/Button_BuffInit/Label_0", StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_BUFFINIT));

        // Buff label paths use the integer value of each buff type. These must match the numeric
        // child names "0" to "3" that SetFirst searches.
        string strBuff0 = ((int)GuildEnum.GrildBuffType.Gold).ToString();
        string strBuff1 = ((int)GuildEnum.GrildBuffType.Exp).ToString();
        string strBuff2 = ((int)GuildEnum.GrildBuffType.NcpProbability).ToString();
        string strBuff3 = ((int)GuildEnum.GrildBuffType.EquipmentProbability).ToString();

        string name0 = "Buff/Buff/" + strBuff0 + "/Label_Described";
        string name1 = "Buff/Buff/" + strBuff1 + "/Label_Described";
        string name2 = "Buff/Buff/" + strBuff2 + "/Label_Described";
        string name3 = "Buff/Buff/" + strBuff3 + "/Label_Described";
        GameUtil.FindUILabelAndSetText(transform, name0, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_GOLDUP));
        GameUtil.FindUILabelAndSetText(transform, name1, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_EXPUP));
        GameUtil.FindUILabelAndSetText(transform, name2, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_PLTUP));
        GameUtil.FindUILabelAndSetText(transform, name3, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_EQMUP));

        string name0t = "Buff/Apply/Apply" + strBuff0 + "/Label_Described";
        string name1t = "Buff/Apply/Apply" + strBuff1 + "/Label_Described";
        string name2t = "Buff/Apply/Apply" + strBuff2 + "/Label_Described";
        string name3t = "Buff/Apply/Apply" + strBuff3 + "/Label_Described";
        GameUtil.FindUILabelAndSetText(transform, name0t, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_GOLDUP));
        GameUtil.FindUILabelAndSetText(transform, name1t, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_EXPUP));
        GameUtil.FindUILabelAndSetText(transform, name2t, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_PLTUP));
        GameUtil.FindUILabelAndSetText(transform, name3t, StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_EQMUP));

        // The "next level" captions are set by plain index 0 to 3, for the same rows.
        for (int i = 0; i < 4; ++i)
            GameUtil.FindUILabelAndSetText(transform, "Buff/Buff/" + i.ToString() + "/Label_DescribedNext", StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_BUFFLVUP));

        GameUtil.FindUILabelAndSetText(transform, "GroupBattleList/Group_Battle/Label_GetReward_TimeRemaining", StringManager.GetUIString(eUIString.UISTRING_WEEKLY_TIME));
        GameUtil.FindUILabelAndSetText(transform, "GroupBattleList/Group_Battle/Button_ShowReward/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_LIST));
        GameUtil.FindUILabelAndSetText(transform, "GroupBattleList/Group_Battle/Button_GetWeeklyReward/Label", StringManager.GetUIString(eUIString.UISTRING_WEEKLY_COMPENSATION));
        GameUtil.FindUILabelAndSetText(transform, "GroupBattleList/Group_Battle/Button_GetBattleReward/Label", StringManager.GetUIString(eUIString.UISTRING_ELECTRIFICATION_COMPENSATION));
    }

    // 지하 던전 가기
    private void OnGuildGungeon()
    { CommonWebPacketProcess.kInst.Send_Packet_GuildDungeonCheck(new PacketLogicCallbackFun(GuildDungeon)); }

    /// <summary>
    /// Runs only if the main panel still exists.
    /// </summary>
    private void GuildDungeon()
    {
        if (GuildMainPanel.instance)
            GuildMainPanel.instance.OnGuildDungeonPenelGo();
    }

    public void SettingGuff()
    {
        RecvGuildBuffData nGBuff = RecvGlobalValue.g_RecvGuildBuffData;

        // Shows the guild's remaining buff points in the localized format.
        GameUtil.SetLabelText(GLabelUsingPointsValue, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEARN_POINT_VALUE1), nGBuff.guild_buff_remain_point.ToString()));

        int nLabelSort = (int)GuildEnum.GrildBuffType.Gold;
        int nExpSort = (int)GuildEnum.GrildBuffType.Exp;
        int nPLabelSort = (int)GuildEnum.GrildBuffType.NcpProbability;
        int nItemSort = (int)GuildEnum.GrildBuffType.EquipmentProbability;

        string strExtent = StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_ACQBUFF);
        // The button caption always uses 10 as the maximum. For example, gold level 3 formats as 3
        // and 10. Enabling the buttons uses guild_buff_max_level instead.
        int nExtentMax = 10;

        // Each row writes five labels (button, applied percent, current, next and icon level),
        // indexed by the buff type's integer value.
        GameUtil.SetLabelText(LabelButtonBuffup[nLabelSort], string.Format(strExtent, (object)nGBuff.guild_buff_gold_level, (object)nExtentMax));
        GameUtil.SetLabelText(ApplyLabelPercent[nLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_gold.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedValue[nLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_gold.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedNextValue[nLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE2), (object)nGBuff.guild_buff_gold_next.ToString()));
        GameUtil.SetLabelText(BuffIconLabel[nLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), (object)nGBuff.guild_buff_gold_level.ToString()));

        GameUtil.SetLabelText(LabelButtonBuffup[nExpSort], string.Format(strExtent, (object)nGBuff.guild_buff_exp_level, (object)nExtentMax));
        GameUtil.SetLabelText(ApplyLabelPercent[nExpSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_exp.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedValue[nExpSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_exp.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedNextValue[nExpSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE2), (object)nGBuff.guild_buff_exp_next.ToString()));
        GameUtil.SetLabelText(BuffIconLabel[nExpSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), (object)nGBuff.guild_buff_exp_level.ToString()));

        GameUtil.SetLabelText(LabelButtonBuffup[nPLabelSort], string.Format(strExtent, (object)nGBuff.guild_buff_npc_level, (object)nExtentMax));
        GameUtil.SetLabelText(ApplyLabelPercent[nPLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_npc.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedValue[nPLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_npc.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedNextValue[nPLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE2), (object)nGBuff.guild_buff_npc_next.ToString()));
        GameUtil.SetLabelText(BuffIconLabel[nPLabelSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), (object)nGBuff.guild_buff_npc_level.ToString()));

        GameUtil.SetLabelText(LabelButtonBuffup[nItemSort], string.Format(strExtent, (object)nGBuff.guild_buff_item_level, (object)nExtentMax));
        GameUtil.SetLabelText(ApplyLabelPercent[nItemSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_item.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedValue[nItemSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE1), (object)nGBuff.guild_buff_item.ToString()));
        GameUtil.SetLabelText(BuffLabelDescribedNextValue[nItemSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_EFFCT_VALUE2), (object)nGBuff.guild_buff_item_next.ToString()));
        GameUtil.SetLabelText(BuffIconLabel[nItemSort], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), (object)nGBuff.guild_buff_item_level.ToString()));

        // The reset cost uses "N0", so 1500000 is shown with the current culture's group
        // separators, such as "1,500,000".
        GameUtil.FindUILabelAndSetText(transform, "Buff/Button_BuffInit/Label_1", string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_PRICE), (object)(nGBuff.guild_buff_init_money.ToString("N0"))));

        // Only grade 0 may change buffs. Reset is enabled only while at least one level is above
        // 0. For other grades, reset is disabled and the buff-up buttons are left in their current
        // state.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
        {
            if (nGBuff.guild_buff_gold_level == 0 && nGBuff.guild_buff_exp_level == 0 && nGBuff.guild_buff_npc_level == 0 && nGBuff.guild_buff_item_level == 0)
                GameUtil.BtnEnableAndChildDisabledBtnEnable(TButtonBuffInit, false, true);
            else
                GameUtil.BtnEnableAndChildDisabledBtnEnable(TButtonBuffInit, true, true);

            for (int i = 0; i < 4; ++i)
            {
                bool bLimited = true;
                // The loop index is cast to the buff enum, which assumes its four values are 0 to
                // 3. Each button is disabled once its level reaches guild_buff_max_level.
                switch ((GuildEnum.GrildBuffType)i)
                {
                    case GuildEnum.GrildBuffType.Gold:
                        if (nGBuff.guild_buff_gold_level >= nGBuff.guild_buff_max_level)
                            bLimited = false;
                        break;
                    case GuildEnum.GrildBuffType.Exp:
                        if (nGBuff.guild_buff_exp_level >= nGBuff.guild_buff_max_level)
                            bLimited = false;
                        break;
                    case GuildEnum.GrildBuffType.NcpProbability:
                        if (nGBuff.guild_buff_npc_level >= nGBuff.guild_buff_max_level)
                            bLimited = false;
                        break;
                    case GuildEnum.GrildBuffType.EquipmentProbability:
                        if (nGBuff.guild_buff_item_level >= nGBuff.guild_buff_max_level)
                            bLimited = false;
                        break;
                }
                GameUtil.NGUI_Button_Enable(TButtonBuffup[i], bLimited);
            }
        }
        else GameUtil.BtnEnableAndChildDisabledBtnEnable(TButtonBuffInit, false, true);
    }

    private void OnBuffup(GameObject obj)
    {
        // The grade check is repeated here because the buff-up buttons are not disabled for
        // members of other grades.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade != 0)
        {
            GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_WARNING1));
            return;
        }

        RecvGuildBuffData nGBuff = RecvGlobalValue.g_RecvGuildBuffData;
        // Used as the needed amount if the parsed type matches none of the four cases.
        int nNeedPoint = 1000000;

        // The row name ("0" to "3") is parsed with Convert.ToInt32, which throws if the name is
        // not numeric.
        nGrildBuffType = (GuildEnum.GrildBuffType)Convert.ToInt32(obj.transform.parent.name);
        switch (nGrildBuffType)
        {
            case GuildEnum.GrildBuffType.Gold:
                nNeedPoint = nGBuff.guild_buff_gold_need_point;
                break;
            case GuildEnum.GrildBuffType.Exp:
                nNeedPoint = nGBuff.guild_buff_exp_need_point;
                break;
            case GuildEnum.GrildBuffType.NcpProbability:
                nNeedPoint = nGBuff.guild_buff_npc_need_point;
                break;
            case GuildEnum.GrildBuffType.EquipmentProbability:
                nNeedPoint = nGBuff.guild_buff_item_need_point;
                break;
        }

        // Asks for confirmation only when points are enough. For example, 1200 remaining and 1000
        // needed shows the yes/no box, and yes calls SendPacketGuildBuffLevelUp.
        if (nGBuff.guild_buff_remain_point >= nNeedPoint)
            DynamicUIManager.ShowMessageBox(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_WARNING2), (object)nNeedPoint).GetLineFeed()
                                            , eMessageBox.MSG_TYPE_YES_NO, SendPacketGuildBuffLevelUp);
        else
            GameUtil.MessageTopView(eUIString.UISTRING_GUILD_BUFF_LEARN_REQPOINT);
    }

    private void SendPacketGuildBuffLevelUp()
    { CommonWebPacketProcess.kInst.Send_Packet_GuildBuffLevelUp(nGrildBuffType, SendGuildBuff); }

    private void OnBuffInit()
    {
        RecvGuildBuffData nGBuff = RecvGlobalValue.g_RecvGuildBuffData;

        // Compares the guild's money with the reset cost. Confirming sends the reset, and buff
        // data is then reloaded through SendGuildBuff.
        if (RecvGlobalValue.g_fUserGuildData.guild_money >= nGBuff.guild_buff_init_money)
            DynamicUIManager.ShowMessageBox(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_GBUFF_WARNING3), nGBuff.guild_buff_init_money).GetLineFeed()
                                            , eMessageBox.MSG_TYPE_YES_NO, SendPacketGuildBuffInit);
        else
            GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEARN_INIT_WARNING1).GetLineFeed());
    }

    private void OnBuffInitDisabed()
    {
        // For grade 0, a balloon is shown only when every level is zero. If any level is above
        // zero, nothing is shown. Other grades see the reset info balloon.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
        {
            RecvGuildBuffData nGBuff = RecvGlobalValue.g_RecvGuildBuffData;
            if (nGBuff.guild_buff_gold_level == 0 && nGBuff.guild_buff_exp_level == 0 && nGBuff.guild_buff_npc_level == 0 && nGBuff.guild_buff_item_level == 0)
                DynamicBallonMsg.ShowBallonBox(StringManager.GetUIString(eUIString.UISTRING_RESET_BUFF_NOTHING), false);
        }
        else DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILD_BUFF_INIT_INFO, false);
    }

    private void SendPacketGuildBuffInit()
    { CommonWebPacketProcess.kInst.Send_Packet_GuildBuffInit(SendGuildBuff); }

    /// <summary>
    /// Final step of both level-up and reset: the buff data is fetched again and SettingGuff
    /// redraws the panel.
    /// </summary>
    private void SendGuildBuff()
    { CommonWebPacketProcess.kInst.Send_Packet_GuildBuff(SettingGuff); }

    private void OnGuildAttendRewardPanel()
    {
        // The prefab is created without a parent, at its own root position.
        if (GuildAttendRewardPrefab != null)
            UnityEngine.Object.Instantiate(GuildAttendRewardPrefab);
    }

    private void OnGuildAttendRewardPanelDisabled()
    { DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILD_ATTEND_REWARD_MENU_CLICK_INFO, false); }

    private void OnGuildDonationPanel()
    {
        // Blocks a second donation on the same day with a top-view message before creating the
        // panel.
        if (RecvGlobalValue.g_fUserGuildData.user_donation_check)
        {
            GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_WARNING));
            return;
        }

        if (GuildDonationPrefab != null)
            UnityEngine.Object.Instantiate(GuildDonationPrefab);
    }

    private void OnBoardButtonOk()
    {
        BoardInputName = BoardInput.value;
        // The weighted length is used only to detect empty input. The 60 limit below counts plain
        // characters.
        int textLength = GetStringByteLength(BoardInputName);

        // For empty input, the placeholder text is put back and nothing is sent.
        if (textLength <= 0)
        {
            BoardInputLabel.text = StringManager.GetUIString(eUIString.UISTRING_GUILD_BBS_BLANK);
            return;
        }
        else if (textLength > 0 && StringManager.GetExistChatFilter(BoardInput.value))
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE12);
            return;
        }

        // The limit is 60 UTF-16 characters, regardless of how wide each letter is.
        if (BoardInputName.Length > 60)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BOARD_INPUT_LENGTH_ERROR, eMessageBox.MSG_TYPE_OK);
            return;
        }

        // Content is Base64-encoded before it is sent as a board insert through the guild update
        // packet.
        BoardInputName = GlobalUtils.Base64Incoding(BoardInputName);
        GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_BOARD_INS, 0, BoardInputName, 0, 0, 0, string.Empty, WriteBoardSuccess, WriteBoardFail);
    }

    private void WriteBoardSuccess()
    {
        // Marks the main panel's Right component for a full board reload. The tab then switches to
        // the board, so the new post can appear from the first page.
        GuildMainPanel.instance.Right.GetComponent<SetRight>().board_refresh = true;
        GuildMainPanel.currTab = GuildTab.GuildBoard;
        GuildMainPanel.instance.UpdateTab(null, null);
        BoardInputLabel.text = string.Empty;
        BoardInput.value = string.Empty;
        ActionManager.kInst.Play(eGameEventAction.Action_Write_GuildBoard);
    }

    private void WriteBoardFail()
    {
        // Shows the failure, then puts the placeholder back and clears the typed text.
        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BOARD_WRITE_FAIL);
        BoardInputLabel.text = StringManager.GetUIString(eUIString.UISTRING_GUILD_BBS_BLANK);
        BoardInput.value = string.Empty;
    }

    private int GetStringByteLength(string value)
    {
        char[] checkSpace = value.ToCharArray();
        int result = 0;
        foreach (char t in checkSpace)
        {
            // Characters in the OtherLetter category count 2, and all others count 1. For example,
            // "ab" plus two CJK ideographs gives 2 + 4 = 6.
            if (char.GetUnicodeCategory(t) == System.Globalization.UnicodeCategory.OtherLetter)
                result += 2;
            else
                result += 1;
        }

        return result;
    }

    private void SetSortPopUpList()
    {
        if (m_popupSortList != null)
        {
            // The popup uses the current basic font from GlobalFontManager.
            m_popupSortList.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

            // Items are added only while the popup is empty, so repeated calls do not add the
            // three entries twice.
            if (m_popupSortList.items.Count < 1)
            {
                m_popupSortList.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_CONNECT));
                m_popupSortList.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_LEVEL));
                m_popupSortList.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_ACTIVITY));
            }

            // Selects the item whose index equals SortValue. The popup must therefore already have
            // more items than that value.
            m_popupSortList.value = m_popupSortList.items[(int)SortValue];
        }
    }

    public void InitSortPopUpList()
    {
        // Selects the first item. SortValue changes only when SortPopUpListChange runs.
        if (m_popupSortList != null)
            if (m_popupSortList.items.Count > 0)
                m_popupSortList.value = m_popupSortList.items[0];
    }

    public void SortPopUpListChange()
    {
        // Maps the selected text back to its item index. If nothing matches, SortValue keeps its
        // previous value.
        for (int i = 0; i < m_popupSortList.items.Count; ++i)
        {
            if (m_popupSortList.value == m_popupSortList.items[i])
            {
                SortValue = (LineUpType)i;
                break;
            }
        }

        // Rebuilds the member list with the chosen order. Contribution ranks are recomputed each
        // time.
        SetList(memberList, GuildListItem.Member, SortValue);
    }

    public void OnGuildBattleDetailsInfo()
    {
        // Plays the click sound, then opens the battle details prefab as a child of this object at
        // its local origin with unit scale.
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        GameObject guildBattleDetailsInfo = (GameObject)UnityEngine.Object.Instantiate(GuildBattleDetailsInfoPrefab);
        guildBattleDetailsInfo.transform.parent = transform;
        guildBattleDetailsInfo.transform.localScale = Vector3.one;
        guildBattleDetailsInfo.transform.localPosition = Vector3.zero;
    }
}
