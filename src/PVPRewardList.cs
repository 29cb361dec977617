/*
 * Shows a reward popup for one of three ranking modes picked by RankRewardIndex: Wave, PVP or
 * GuildWar. Awake caches child transforms and labels, captions the tabs, hides every group and
 * registers the panel with GameFramework. The caller must then invoke RewardSet, which shows the
 * group for the mode and either lists the whole reward table through SetAllList (with Rank/Record
 * tabs in Wave mode) or lists the player's own rewards with a Get button through SetMyRewardList.
 * OnButtonGet sends a claim packet for the current mode. The matching Recv_ handler updates the
 * shared RecvGlobalValue totals, refreshes the top menu and shows a result box. Reward lists, rank
 * values and the callback are kept in fields shared by these steps.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class PVPRewardList : MonoBehaviour
{
    /// <summary>
    /// Tab numbers used as indexes into m_listRewardDataList and parsed from tab button names in
    /// OnButtonTab; Rank selects list 0 and Record selects list 1.
    /// </summary>
    private enum RewardTab
    {
        Rank = 0,
        Record,
    }
    
    /// <summary>
    /// Prefab cloned once per reward row; its PVPRewardListItem component fills in the row through
    /// SetRewardItem.
    /// </summary>
    public GameObject RewardListItem;

    /// <summary>
    /// Mode panels found under Group_RewardInfo; RewardSet activates only the one that matches the
    /// rank index.
    /// </summary>
    private Transform Group_Wave = null;
    private Transform Group_Pvp = null;
    private Transform Group_GuildWar = null;
    private Transform Group_RewardInfo = null;

    /// <summary>
    /// Holds the player's own reward list and the Get and Close buttons; it is shown only when
    /// RewardSet gets rewardAll false.
    /// </summary>
    private Transform Group_MyReward = null;

    private UILabel label_WaveTitle = null;
    private UILabel label_PvpTitle = null;
    private UILabel label_GuildWarTitle = null;
    private UILabel m_labelRewardInfo = null;

    private GameObject Button_Close = null;
    private GameObject Button_Get = null;

    /// <summary>
    /// One reward table per tab, appended by RewardSet: index 0 is rewardDataList1 and index 1 is
    /// the optional rewardDataList2. An entry can be null; SetAllList treats that as an error and
    /// SetMyRewardList skips it.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.List<RankRewardInfo>> m_listRewardDataList = new System.Collections.Generic.List<System.Collections.Generic.List<RankRewardInfo>>();
    /// <summary>
    /// Last entry placed by SetMyRewardList; the PK and guild reply handlers read its RewardCount
    /// and RewardType to build the success message.
    /// </summary>
    private RankRewardInfo m_kMyRewardInfo = null;

    private RankRewardIndex m_eCurrRankRewardIndex = 0;

    /// <summary>
    /// Rank percentage and absolute rank from the caller; -1 means not supplied, and SetAllList
    /// highlights a Rank row only when both are above zero.
    /// </summary>
    private float m_fUserRankPer = -1;
    private int m_iUserRank = -1;
    /// <summary>
    /// Callback run by DestroyRewardList when the wave reward balloon closes; RewardSet overwrites
    /// it only when given a non-null function.
    /// </summary>
    private CallbackFun callfun = null;

    /// <summary>
    /// The tab grid sits under Group_Wave, so tabs can only appear in Wave mode.
    /// </summary>
    private Transform Group_Tab = null;
    
    /// <summary>
    /// Value compared with each Record row's minValue; 0 turns Record highlighting off.
    /// </summary>
    private int m_iRecordArea = 0;
    
    /// <summary>
    /// Finds every child by path before anything is shown. RewardSet, the list builders and the
    /// handlers use these references without null checks, so a renamed prefab child turns into a
    /// null reference later.
    /// </summary>
    void Awake()
    {
        Group_RewardInfo = transform.FindChild("Group_RewardInfo");
        Group_MyReward = transform.FindChild("Group_MyReward");
        Group_Wave = GameUtil.FindChildRecursiveType<Transform>(Group_RewardInfo, "Group_Wave");
        Group_Pvp = GameUtil.FindChildRecursiveType<Transform>(Group_RewardInfo, "Group_Pvp");
        Group_GuildWar = GameUtil.FindChildRecursiveType<Transform>(Group_RewardInfo, "Group_GuildWar");
        label_WaveTitle = GameUtil.FindChildRecursiveType<UILabel>(Group_Wave, "Label_WaveTitle");
        label_PvpTitle = GameUtil.FindChildRecursiveType<UILabel>(Group_Pvp, "Label_PvpTitle");
        label_GuildWarTitle = GameUtil.FindChildRecursiveType<UILabel>(Group_GuildWar, "Label_GuildWarTitle");
        m_labelRewardInfo = GameUtil.FindChildRecursiveType<UILabel>(Group_RewardInfo, "Label_RewardInfo");

        // Cleared so no stale text shows before RewardSet writes the text for the mode.
        GameUtil.SetLabelText(m_labelRewardInfo, string.Empty);
        // Each mode group has its own close button label, and all three get the same caption.
        UILabel button1_3 = GameUtil.FindChildRecursiveType<UILabel>(Group_Wave, "Button_Close/Label");
        GameUtil.SetLabelText(button1_3, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel button2_3 = GameUtil.FindChildRecursiveType<UILabel>(Group_Pvp, "Button_Close/Label");
        GameUtil.SetLabelText(button2_3, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel button3_3 = GameUtil.FindChildRecursiveType<UILabel>(Group_GuildWar, "Button_Close/Label");
        GameUtil.SetLabelText(button3_3, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        Button_Close = Group_MyReward.FindChild("Button_Close").gameObject;
        Button_Get = Group_MyReward.FindChild("Button_Get").gameObject;
        
        //Set Table
        Group_Tab = Group_Wave.Find("Grid_Tab");
        
        // Tab captions come from consecutive UI strings: child i gets UISTRING_REWARD_TAB_RANK +
        // i, so child 0 shows the Rank caption and child 1 the next string. Child order must
        // therefore match RewardTab.
        var iTab = eUIString.UISTRING_REWARD_TAB_RANK;
        for (int i = 0; i < Group_Tab.childCount; i++)
        {
            var item = Group_Tab.GetChild(i);
            // Passing true includes inactive labels, so labels that start hidden, such as
            // alternate tab states, are captioned too.
            var itemLabels = item.GetComponentsInChildren<UILabel>(true);
            foreach (var label in itemLabels)
            {
                GameUtil.SetLabelText(label, StringManager.GetUIString(iTab + i));
            }
        }
        // Everything starts hidden, and RewardSet decides what becomes visible.
        Group_Tab.gameObject.SetActive(false);

        Group_RewardInfo.gameObject.SetActive(false);
        Group_MyReward.gameObject.SetActive(false);
        Group_Wave.gameObject.SetActive(false);
        Group_Pvp.gameObject.SetActive(false);
        Group_GuildWar.gameObject.SetActive(false);

        Button_Close.SetActive(false);
        Button_Get.SetActive(false);

        // Registers the panel with the framework so the Panel_close call in OnButtonClose has a
        // panel to remove.
        GameFramework.Instance.Panel_add(this.gameObject);
    }

    /// <summary>
    /// Configures and shows the popup; it must run after Awake. With rewardAll true the full table
    /// opens on tab 0; with false the player's rewards are listed with a Get button. A repeated
    /// call appends more lists instead of replacing the stored ones, so tab indexes keep pointing
    /// at the first call's lists.
    /// </summary>
    public void RewardSet(bool rewardAll, System.Collections.Generic.List<RankRewardInfo> rewardDataList1, RankRewardIndex rankIndex, CallbackFun fun = null, float fUserRankPer = -1, int iUserRank = -1, System.Collections.Generic.List<RankRewardInfo> rewardDataList2 = null,int recordArea = 0)
    {
        // The title string index is this base plus the enum's numeric value; for a rank index
        // whose value is 2 it becomes 275. The enum order must line up with the string table.
        int nStringIndex = 273;
        int nTitleIndex = nStringIndex + (int)rankIndex;

        string title = StringManager.GetUIString((eUIString)nTitleIndex);

        string rankInfo = string.Empty;
        // A format string whose {0} receives the mode name; GuildWar and any unmatched mode leave
        // the info label empty.
        string info = StringManager.GetUIString(eUIString.UISTRING_RANK_REWARD_INFO);
        string packetinfo = string.Empty;

        switch (rankIndex)
        {
            case RankRewardIndex.GuildWar:
                label_GuildWarTitle.text = StringManager.GetUIString(eUIString.UISTRING_GUILD_WEEKREWARD2);
                packetinfo = string.Empty;
                Group_GuildWar.gameObject.SetActive(true);
                break;
            case RankRewardIndex.PVP:
                rankInfo = StringManager.GetUIString(eUIString.UISTRING_TITLE9);
                packetinfo = string.Format(info, rankInfo);
                label_PvpTitle.text = title;
                // PVP and Wave put the info label at different heights; the Wave layout sits lower
                // and also shows the tab row.
                m_labelRewardInfo.transform.localPosition = new Vector3(0, -243, 0);
                Group_Pvp.gameObject.SetActive(true);
                break;
            case RankRewardIndex.Wave:
                rankInfo = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME15);
                packetinfo = string.Format(info, rankInfo);
                m_labelRewardInfo.transform.localPosition = new Vector3(0, -260, 0);
                Group_Wave.gameObject.SetActive(true);

                // Only Wave mode shows the Rank/Record tabs.
                Group_Tab.gameObject.SetActive(true);

                label_WaveTitle.text = title;
                break;
            default:
                packetinfo = string.Empty;
                break;
        }

        m_labelRewardInfo.text = packetinfo;

        // rewardDataList1 is stored even when null; SetAllList then shows an error for tab 0 and
        // closes.
        m_listRewardDataList.Add(rewardDataList1);
        if (rewardDataList2 != null)
            m_listRewardDataList.Add(rewardDataList2);

        m_fUserRankPer = fUserRankPer;
        m_iUserRank = iUserRank;
        m_iRecordArea = recordArea;

        m_eCurrRankRewardIndex = rankIndex;
        if (fun != null)
            callfun = fun;

        // Either branch also decides which list builder runs: the personal list is built once,
        // while the full table is rebuilt on every tab press.
        if (!rewardAll)
        {
            Button_Get.SetActive(true);
            Group_MyReward.gameObject.SetActive(true);
            SetMyRewardList();
        }
        else if (rewardAll == true)
        {
            Group_RewardInfo.gameObject.SetActive(true);
            SetAllList(0);
        }
    }
    
    /// <summary>
    /// Rebuilds the full table for one tab. It clears old rows, creates one row per entry, flags
    /// the row that matches the user's standing, then resets the scroll view and grid. A tab with
    /// no stored list leaves the grid empty, and a null list shows an error and closes the panel.
    /// </summary>
    private void SetAllList(int iTabNo)
    {
        Transform itemRoot = Group_RewardInfo.Find("List_Reward");
        Transform item = Group_RewardInfo.Find("List_Reward/Grid");
        // Only enum value 0 moves the list root up to y 18; other modes keep the prefab position.
        if (m_eCurrRankRewardIndex == 0)
            itemRoot.localPosition = new Vector3(0, 18.0f, 0);
        // DestroyImmediate detaches children at once, so childCount drops on every pass. Destroy
        // would defer removal, and this loop would never end.
        while(item.childCount > 0)
        {
            DestroyImmediate(item.GetChild(0).gameObject);
        }


        // Checks that the tab index exists: with only one stored list, tab 1 skips row creation
        // and goes straight to the layout reset.
        if(m_listRewardDataList.Count - 1 >= iTabNo)
        {
            if(m_listRewardDataList[iTabNo] == null)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                OnButtonClose();
                return;
            }

            // isFind stops matching after the first hit, so overlapping ranges highlight only the
            // earliest row.
            bool isFind = false;
            for (int i = 0; i < m_listRewardDataList[iTabNo].Count; i++)
            {
                var target = Instantiate(RewardListItem) as GameObject;
                target.transform.parent = item;
                target.transform.localScale = Vector3.one;

                Vector3 vec = Vector3.zero;
                // Row i starts at y = -100 * i, e.g. the third row (i = 2) at -200;
                // UIGrid.Reposition at the end lays the rows out again.
                vec.y = i * (-100);

                target.transform.localPosition = vec;

                bool isMyRanking = false;
                bool isRecord = false;
                if (iTabNo == (int)RewardTab.Rank)
                {
                    isRecord = false;
                    // Both rank values must be above zero, so the -1 defaults turn highlighting
                    // off.
                    if (!isFind && (m_fUserRankPer > 0 && m_iUserRank > 0))
                    {
                        // type 1 rows match the absolute rank, minValue to MaxValue inclusive.
                        // Other types match the percentage truncated to int: 12.7 becomes 12,
                        // which matches a row with minValue 11 and MaxValue 15.
                        if (m_listRewardDataList[iTabNo][i].type == 1)
                        {
                            if ((m_listRewardDataList[iTabNo][i].minValue <= m_iUserRank) && (m_listRewardDataList[iTabNo][i].MaxValue >= m_iUserRank))
                            {
                                isMyRanking = true;
                                isFind = true;
                            }
                        }
                        else
                        {
                            if ((m_listRewardDataList[iTabNo][i].minValue <= (int)m_fUserRankPer) && (m_listRewardDataList[iTabNo][i].MaxValue >= (int)m_fUserRankPer))
                            {
                                isMyRanking = true;
                                isFind = true;
                            }
                        }
                    }
                }
                else if (iTabNo == (int)RewardTab.Record)
                {
                    isRecord = true;
                    // Every Record row whose minValue is at or below m_iRecordArea is flagged, so
                    // several Record rows can be highlighted at once, unlike the single Rank
                    // match.
                    if (m_iRecordArea > 0 && m_listRewardDataList[iTabNo][i].minValue <= m_iRecordArea)
                        isMyRanking = true;
                }
                target.GetComponent<PVPRewardListItem>().SetRewardItem(m_listRewardDataList[iTabNo][i], m_eCurrRankRewardIndex, isMyRanking, isRecord);
            }
        }
        
        // Scroll and grid layout run after the rows exist, including the empty case, so leftover
        // scroll offset from a previous tab is cleared.
        item.parent.GetComponent<UIScrollView>().ResetPosition();
        item.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Fills the personal grid with every entry of every non-null list, all placed at local zero
    /// and then arranged by UIGrid. Entries from list 1 are flagged as records and none are
    /// highlighted. m_kMyRewardInfo ends as the last entry placed, and the claim reply handlers
    /// depend on that.
    /// </summary>
    private void SetMyRewardList()
    {
        var item = Group_MyReward.Find("List_Reward/Grid");

        for (int i = 0; i < m_listRewardDataList.Count; i++)
        {
            if (m_listRewardDataList[i] != null)
            {
                for (int j = 0; j < m_listRewardDataList[i].Count; j++)
                {
                    var target = Instantiate(RewardListItem) as GameObject;
                    target.transform.parent = item;
                    target.transform.localScale = Vector3.one;
                    target.transform.localPosition = Vector3.zero;
                    m_kMyRewardInfo = m_listRewardDataList[i][j];
                    target.GetComponent<PVPRewardListItem>().SetRewardItem(m_kMyRewardInfo, m_eCurrRankRewardIndex, false, i == (int)RewardTab.Record);
                }
            }
        }

        item.GetComponent<UIGrid>().Reposition();
        // With zero or one row, the grid is pinned to y 0 and scrolling is disabled so a single
        // reward cannot be dragged out of view.
        if (item.childCount < 2)
        {
            Vector3 vec = item.localPosition;
            vec.y = 0;
            item.localPosition = vec;
            item.parent.GetComponent<UIScrollView>().enabled = false;
        }
    }

    /// <summary>
    /// Tab buttons are named with their number, so the object name parses straight to the tab
    /// index; a name that is not numeric makes Convert.ToInt32 throw FormatException.
    /// </summary>
    private void OnButtonTab(GameObject obj)
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        int iTabNo = System.Convert.ToInt32(obj.name);
        SetAllList(iTabNo);
    }
    
    /// <summary>
    /// Sends the claim request for the current mode only when networking is enabled; otherwise the
    /// tap just plays the sound. Each branch shows the loading icon and sets g_bPacketLoad, and the
    /// matching Recv_ handler clears both.
    /// </summary>
    private void OnButtonGet()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);


        //랭킹보상
        if (m_eCurrRankRewardIndex == 0)
        {
            // The branch for enum value 0 sends only the user, database and session identifiers;
            // the guild branch below also adds GUILDSEQ.
            if (GlobalVersionDefine.g_bIsNetwork == true)
            {
                DataLoadingIcon.ShowLoadingIcon(true, -100);
                RecvGlobalValue.g_bPacketLoad = true;
                string packetTitle = "Packet_PKReward";
                JSONObject jsonRoot = new JSONObject();
                jsonRoot.Add("USERKEY", RecvGlobalValue.g_iUserID);
                jsonRoot.Add("USERDB", RecvGlobalValue.g_iUserDBID);
                jsonRoot.Add("SESSION", RecvGlobalValue.g_iSessionID);
                string strSend = jsonRoot.ToString();
                WebPacketModule.kInst.SendPacket(packetTitle, strSend, Recv_Packet_PKReward);
            }
        }
        //길드보상
        else if (m_eCurrRankRewardIndex == RankRewardIndex.GuildWar)
        {
            if (GlobalVersionDefine.g_bIsNetwork == true)
            {
                DataLoadingIcon.ShowLoadingIcon(true, -100);
                RecvGlobalValue.g_bPacketLoad = true;
                string packetTitle = "Packet_GuildReward";
                JSONObject jsonRoot = new JSONObject();
                jsonRoot.Add("USERKEY", RecvGlobalValue.g_iUserID);
                jsonRoot.Add("USERDB", RecvGlobalValue.g_iUserDBID);
                jsonRoot.Add("SESSION", RecvGlobalValue.g_iSessionID);
                jsonRoot.Add("GUILDSEQ", RecvGlobalValue.g_fUserGuildData.GuildSeq);
                string strSend = jsonRoot.ToString();
                WebPacketModule.kInst.SendPacket(packetTitle, strSend, Recv_Packet_GuildReward);
            }
        }
        else if (m_eCurrRankRewardIndex == RankRewardIndex.Wave)
        {
            if (GlobalVersionDefine.g_bIsNetwork == true)
            {
                DataLoadingIcon.ShowLoadingIcon(true, -100);
                RecvGlobalValue.g_bPacketLoad = true;
                string packetTitle = "Packet_WaveRankReward";
                JSONObject jsonRoot = new JSONObject();
                jsonRoot.Add("USERKEY", RecvGlobalValue.g_iUserID);
                jsonRoot.Add("USERDB", RecvGlobalValue.g_iUserDBID);
                jsonRoot.Add("SESSION", RecvGlobalValue.g_iSessionID);
                string strSend = jsonRoot.ToString();
                // The wave request passes two extra arguments to SendPacket that the other two
                // requests leave at their defaults.
                WebPacketModule.kInst.SendPacket(packetTitle, strSend, Recv_Packet_WaveRankReward, null, false);
            }
        }
    }

    /// <summary>
    /// Handles the reply to Packet_PKReward. The loading state is cleared before any result is
    /// checked, so every path releases it. A missing result key, an unknown code or a failed parse
    /// ends in a close, while -1 and -100 go to framework exception handling.
    /// </summary>
    private void Recv_Packet_PKReward(string packet)
    {
        Debug.Log(packet);
        JSONObject root = JSONObject.Parse(packet);
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        RecvGlobalValue.g_bPacketLoad = false;
        if (root != null)
        {
            if (root.ContainsKey("result") == false)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, OnButtonClose);
                return;
            }

            int iResult = (int)root.GetNumber("result");
            if (iResult == 1)
            {
                if (root.ContainsKey("garnet") == true)
                {
                    // The gain is the new total minus the old one: holding 50 with garnet 80 in
                    // the reply gives 30, which is logged and played. It has to be computed before
                    // the next line overwrites the stored total.
                    int setGarnetValue = (int)root.GetNumber("garnet") - RecvGlobalValue.g_kRecvUserData.iJuwel;
                    RecvGlobalValue.g_kRecvUserData.iJuwel = (int)root.GetNumber("garnet");
                    TopMenuPanel.UpdateUI();
                    string messageOK = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_REWARD_GETGARNET), m_kMyRewardInfo.RewardCount);
                    // Index 7 of g_PVPInfo is zeroed and then read back by the info panel's reward
                    // button: at 0 its collider is disabled and its Hide child is shown.
                    RecvGlobalValue.g_PVPInfo[7] = 0;
                    PVPInfoPanel.m_kInst.rewardGet.GetComponent<BoxCollider>().enabled = (RecvGlobalValue.g_PVPInfo[7] > 0);
                    PVPInfoPanel.m_kInst.rewardGet.FindChild("Hide").gameObject.SetActive(RecvGlobalValue.g_PVPInfo[7] > 0 ? false : true);
                    ServiceManager.kInst.MarbleLog_MailBox_Ranking("M", 3, setGarnetValue, RecvGlobalValue.g_kRecvUserData.iJuwel);
                    DynamicUIManager.ShowMessageBox(messageOK, eMessageBox.MSG_TYPE_OK, OnButtonClose);
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGarnet, setGarnetValue);
                    return;
                }
            }
            else if (iResult == -1)
            {
                GameFramework.Instance.ExceptionCall();
                return;
            }
            else if (iResult == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                return;
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, OnButtonClose);
                return;
            }
        }

        // Reached when parsing fails or when result 1 comes without a garnet field; the panel
        // closes with no message.
        OnButtonClose();
    }

    /// <summary>
    /// Handles the guild reward reply. Result 1 marks the member reward as taken and applies any
    /// juwel and gold totals, each gain being new total minus old. -1 and -100 go to exception
    /// handling, other codes below -1 show an unknown-error box, and 30 to 33 update guild flags
    /// with their own messages. Any other value, or a failed parse, only clears the loading state.
    /// </summary>
    private void Recv_Packet_GuildReward(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        RecvGlobalValue.g_bPacketLoad = false;

        JSONObject root = JSONObject.Parse(packet);
        if (root != null)
        {
            int nResult = (int)root.GetNumber("result");
            if (nResult == 1)
            {
                RecvGlobalValue.g_lMyGuildMemberData.MemberRewardIsGet = 1;
                string strGetReward = string.Empty;

                int setGarnetValue = 0;
                if (root.ContainsKey("juwel") == true)
                {
                    setGarnetValue = (int)root.GetNumber("juwel") - RecvGlobalValue.g_kRecvUserData.iJuwel;
                    RecvGlobalValue.g_kRecvUserData.iJuwel = (int)root.GetNumber("juwel");
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGarnet, setGarnetValue);
                }

                int setGoldValue = 0;
                if(root.ContainsKey("gold") == true)
                {
                    setGoldValue = (int)root.GetNumber("gold") - RecvGlobalValue.g_kRecvUserData.iGold;
                    RecvGlobalValue.g_kRecvUserData.iGold = (int)root.GetNumber("gold");
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGold, setGoldValue);
                }

                // Only reward types 1 and 2 produce text, and the count comes from the locally
                // listed reward rather than the reply; any other type leaves the message argument
                // empty.
                switch (m_kMyRewardInfo.RewardType)
                {
                    case 1:
                        strGetReward = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " " + m_kMyRewardInfo.RewardCount.ToString("N0");
                        break;
                    case 2:
                        strGetReward = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2) + " " + m_kMyRewardInfo.RewardCount.ToString("N0");
                        break;
                }
                TopMenuPanel.UpdateUI();
                string messageOK = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_REWARD_SUCCESS), strGetReward);
                ServiceManager.kInst.MarbleLog_MailBox_Ranking("G", 3, setGarnetValue, RecvGlobalValue.g_kRecvUserData.iJuwel, setGoldValue, RecvGlobalValue.g_kRecvUserData.iGold);
                DynamicUIManager.ShowMessageBox(messageOK, eMessageBox.MSG_TYPE_OK, OnButtonClose);
            }
            else if (nResult == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (nResult == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if (nResult < -1)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                
            }
            else if(nResult == 30)
            {
                // Only success and code 30 close the panel after the box; codes 31 to 33 leave it
                // open.
                RecvGlobalValue.g_fUserGuildData.GuildRewardValue = 0;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_REWARD_GUILD_HAVE_NOREWARD, eMessageBox.MSG_TYPE_OK, OnButtonClose);
            }
            else if (nResult == 31)
            {
                RecvGlobalValue.g_lMyGuildMemberData.MemberRewardEnableInJoinDate = 1;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_REWARD_USER_HAVE_NOREWARD);
            }
            else if (nResult == 32)
            {
                RecvGlobalValue.g_lMyGuildMemberData.MemberRewardIsGet = 1;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_REWARD_ALREADY_GETREWARD);
            }
            else if (nResult == 33)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_REWARD_WRONG_REQUEST);
            }
        }
    }
    
    /// <summary>
    /// Handles the wave reward reply. For each resource, the plain key sets the new stored total
    /// and the get- key gives the gained amount directly; unlike the other handlers, nothing is
    /// subtracted. Gains above zero become lines of a summary shown in a centered balloon, and
    /// closing it runs the caller's callback.
    /// </summary>
    private void Recv_Packet_WaveRankReward(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        RecvGlobalValue.g_bPacketLoad = false;

        JSONObject root = JSONObject.Parse(packet);
        if (root != null)
        {
            int nResult = (int)root.GetNumber("result");
            if (nResult == 1)
            {
                string strGetReward = string.Empty;

                //Result
                if (root.ContainsKey("garnet"))
                {
                    RecvGlobalValue.g_kRecvUserData.iJuwel = (int)root.GetNumber("garnet");
                }
                
                int setGarnetValue = 0;
                if (root.ContainsKey("getgarnet"))
                {
                    setGarnetValue = (int)root.GetNumber("getgarnet");
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGarnet, setGarnetValue);
                }

                if (root.ContainsKey("gold"))
                {
                    RecvGlobalValue.g_kRecvUserData.iGold = (int)root.GetNumber("gold");
                }
                int setGoldValue = 0;
                if (root.ContainsKey("getgold"))
                {
                    setGoldValue = (int)root.GetNumber("getgold");
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGold, setGoldValue);
                }

                //Reward
                if (root.ContainsKey("life"))
                {
                    RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)root.GetNumber("life");
                }
                int setLifeValue = 0;
                if (root.ContainsKey("getlife"))
                {
                    setLifeValue = (int)root.GetNumber("getlife");
                }
                
                if (root.ContainsKey("friend"))
                {
                    RecvGlobalValue.g_kRecvUserData.iFriendPoint = (int)root.GetNumber("friend");
                }
                int setFriendValue = 0;
                if (root.ContainsKey("getfriend"))
                {
                    setFriendValue = (int)root.GetNumber("getfriend");
                }
                
                if (root.ContainsKey("splife"))
                {
                    RecvGlobalValue.g_kRecvUserData.iSpecialPoint = (int)root.GetNumber("splife");
                }
                int setSplifeValue = 0;
                if (root.ContainsKey("getsplife"))
                {
                    setSplifeValue = (int)root.GetNumber("getsplife");
                }

                if (root.ContainsKey("pklife"))
                {
                    // The pklife total is stored at index 5 of g_PVPInfo.
                    RecvGlobalValue.g_PVPInfo[5] = (int)root.GetNumber("pklife");
                }
                int setPkLifeValue = 0;
                if (root.ContainsKey("getpklife"))
                {
                    setPkLifeValue = (int)root.GetNumber("getpklife");
                }

                // These counts have no stored total and feed only the summary; item_count also
                // plays the gear item action.
                int setEnchantValue = 0;
                if (root.ContainsKey("enchant_count"))
                {
                    setEnchantValue = (int)root.GetNumber("enchant_count");
                }

                int setItemValue = 0;
                if (root.ContainsKey("item_count"))
                {
                    setItemValue = (int)root.GetNumber("item_count");
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, setItemValue);
                }

                int setGachaValue = 0;
                if (root.ContainsKey("gacha_count"))
                {
                    setGachaValue = (int)root.GetNumber("gacha_count");
                }

                int setEvolutionValue = 0;
                if (root.ContainsKey("evolution_count"))
                {
                    setEvolutionValue = (int)root.GetNumber("evolution_count");
                }
                
                int setNPCValue = 0;
                if (root.ContainsKey("npc_count"))
                {
                    setNPCValue = (int)root.GetNumber("npc_count");
                }
                //--Result

                string messageBase = StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT);
                string messageOK = string.Empty;
                // Lines are added in a fixed order. The first is assigned and the rest appended,
                // so with no garnet the string grows from its empty start. Each line ends with the
                // two characters backslash and n, not a newline character. Example: a gold gain of
                // 1500 formats as 1,500 under N0 in an English culture.
                if (setGarnetValue > 0)
                {
                    messageOK = string.Format(messageBase, setGarnetValue.ToString("N0"));
                    strGetReward = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " " + messageOK + "\\n";
                }
                if (setGoldValue > 0)
                {
                    messageOK = string.Format(messageBase, setGoldValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2) + " " + messageOK + "\\n";
                }
                if (setLifeValue > 0)
                {
                    messageOK = string.Format(messageBase, setLifeValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_3) + " " + messageOK + "\\n";
                }
                if (setFriendValue > 0)
                {
                    messageOK = string.Format(messageBase, setFriendValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15) + " " + messageOK + "\\n";
                }
                if(setSplifeValue > 0)
                {
                    messageOK = string.Format(messageBase, setSplifeValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_11) + " " + messageOK + "\\n";
                }
                if (setPkLifeValue > 0)
                {
                    messageOK = string.Format(messageBase, setPkLifeValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_12) + " " + messageOK + "\\n";
                }
                if (setItemValue > 0)
                {
                    messageOK = string.Format(messageBase, setItemValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_16) + " " + messageOK + "\\n";
                }
                if(setNPCValue > 0)
                {
                    messageOK = string.Format(messageBase, setNPCValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_18) + " " + messageOK + "\\n";
                }
                if(setEnchantValue > 0)
                {
                    messageOK = string.Format(messageBase, setEnchantValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_ENCHANT_STONE) + " " + messageOK + "\\n";
                }
                if (setEvolutionValue > 0)
                {
                    messageOK = string.Format(messageBase, setEvolutionValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_25) + " " + messageOK + "\\n";
                }
                if (setGachaValue > 0)
                {
                    messageOK = string.Format(messageBase, setGachaValue.ToString("N0"));
                    strGetReward += StringManager.GetUIString(eUIString.UISTRING_MAILITEM_4) + " " + messageOK + "\\n";
                }

                TopMenuPanel.UpdateUI();
                bool isMail = false;
                // A positive resultsend lights the mail icon and appends the mail message after
                // two escaped break sequences.
                if (root.ContainsKey("resultsend"))
                {
                    int iMail = (int)root.GetNumber("resultsend");
                    if (iMail > 0)
                    {
                        TopMenuPanel.ShowMailNewIcon(true);
                        isMail = true;
                    }
                }
       
                string strInfo = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_ITEM_INFO), strGetReward);
                if (isMail == true)
                    strInfo = strInfo + "\\n\\n" + StringManager.GetGameMessage(eGameMessage.MESSAGE_GET_MAIL);

                // Success here does not close the panel directly; the balloon's callback runs
                // DestroyRewardList instead.
                DynamicBallonMsg.ShowBallonBoxCenter(strInfo, DestroyRewardList);
                ServiceManager.kInst.MarbleLog_MailBox_Ranking("W", 3, setGarnetValue, RecvGlobalValue.g_kRecvUserData.iJuwel, setGoldValue, RecvGlobalValue.g_kRecvUserData.iGold);
            }
            else if (nResult == 2)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_WAVE_COMPENSATION_END);
            }
            else if (nResult == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (nResult == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                DataLoadingIcon.ShowLoadingIcon(false, -100);
                RecvGlobalValue.g_bPacketLoad = false;
            }
        }
    }

    /// <summary>
    /// Plays the cancel sound and calls Panel_close. The reply handlers pass this method as a
    /// message box callback so the panel closes once the box is dismissed.
    /// </summary>
    private void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        GameFramework.Instance.Panel_close();
    }

    /// <summary>
    /// Runs the callback handed to RewardSet if one was given; this object is not destroyed here.
    /// </summary>
    private void DestroyRewardList()
    {
        if (callfun != null)
            callfun();
    }
}
