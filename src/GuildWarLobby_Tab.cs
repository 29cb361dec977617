/*
 * Drives the guild war lobby's two tabs, chat and battle log, along with its close action. Awake
 * finds the tab buttons and an optional close button, wires their clicks, registers the close
 * handler with the panel title and sets the tab captions. Start joins the guild chat channel and
 * opens the chat tab. viewWidget is indexed by the GUILD_TAB value, and m_iSelectTab records which
 * view is shown. Choosing the battle log tab requests the attack log from the server. Its callback
 * rebuilds LogUIGrid with one row per entry.
 */
using UnityEngine;

public class GuildWarLobby_Tab : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the chat tab button and index 1 the battle state tab button, matching the
    /// GUILD_TAB values.
    /// </summary>
    UIButton[] m_button_Tab = new UIButton[2];

    /// <summary>
    /// Starts at BATTLE_STATE, but Start switches to CHAT right away.
    /// </summary>
    int m_iSelectTab = (int)GUILD_TAB.BATTLE_STATE;
    /// <summary>
    /// Values double as indices into m_button_Tab and viewWidget, so the enum order must match the
    /// order of both arrays.
    /// </summary>
    enum GUILD_TAB
    {
        CHAT,
        BATTLE_STATE,
    };

    void Awake()
    {
        // The two tab buttons must exist. Button_Close is optional and is wired only when found.
        Transform ButtonChat = GameUtil.FindChildRecursiveType<Transform>(transform, "Grid_Tab/Button_Chat");
        Transform ButtonBattleState = GameUtil.FindChildRecursiveType<Transform>(transform, "Grid_Tab/Button_BattleState");
        Transform ButtonCloseObj = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_Close");

        m_button_Tab[0] = ButtonChat.GetComponent<UIButton>();
        m_button_Tab[1] = ButtonBattleState.GetComponent<UIButton>();

        EventDelegate.Add(m_button_Tab[0].onClick, OnClickChatTab);
        EventDelegate.Add(m_button_Tab[1].onClick, OnClickBattleStateTab);
        if (ButtonCloseObj != null)
        {
            UIButton ButtonClose = ButtonCloseObj.GetComponent<UIButton>();
            EventDelegate.Add(ButtonClose.onClick, OnClickClose);
        }
        
        // The panel title's back action also routes to OnClickClose, so both ways of closing go
        // through the same checks.
        PanelTitle.ShowPanelTitle(PanelType.GuildWar, false, OnClickClose);

        // Runs after m_button_Tab is filled, because the captions are found under those buttons.
        SetLabelString();
    }

    void Start()
    {
        // The chat connection is made before the chat tab is shown. It returns early without
        // connecting when the player has no guild or no game room ID.
        SettingGuildChannelChat();
        OnClickChatTab();
    }

    public UIGrid LogUIGrid;
    public GameObject prefabItem;
    public Transform[] viewWidget;

    public void OnClickChatTab()
    {
        // (m_iSelectTab + 1) % 2 is the other of the two tabs: 0 gives 1 and 1 gives 0. The last
        // two calls decide the final state, leaving only the chat view active.
        if (m_iSelectTab >= 0)
        {
            GameUtil.SetActive(viewWidget[m_iSelectTab], false);
            GameUtil.SetActive(viewWidget[(m_iSelectTab + 1) % 2], true);
        }

        m_iSelectTab = (int)GUILD_TAB.CHAT;
        GameUtil.SetActive(viewWidget[m_iSelectTab], true);
        GameUtil.SetActive(viewWidget[(m_iSelectTab + 1) % 2], false);
    }

    void SettingGuildChannelChat()
    {
        long iGuildSeq = RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq;
        // A guild sequence of zero or less means the player has no guild. The message box is
        // skipped when the framework runs with isGuildDummy set.
        if (iGuildSeq <= 0)
        {
            if (GameFramework.Instance.isGuildDummy == false)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NO_JOIN, null);
            }
            return;
        }

        // A negative room ID also skips the chat connection, without any message.
        if(RecvGlobalValue.g_iGameRoomID < 0)
        {
            return;
        }

        //내 길드의 체팅 채널로 접속한다.
        AsyncUpdate.ConnectChatServerGuildSmart(iGuildSeq);
    }
    
    void SettingNormalChannelChat(int iChannel)
    {
        AsyncUpdate.ConnectChatServerSmart(iChannel);
    }

    public void OnClickBattleStateTab()
    {
        if (m_iSelectTab >= 0)
        {
            GameUtil.SetActive(viewWidget[m_iSelectTab], false);
            GameUtil.SetActive(viewWidget[(m_iSelectTab + 1) % 2], true);
        }

        m_iSelectTab = (int)GUILD_TAB.BATTLE_STATE;
        GameUtil.SetActive(viewWidget[m_iSelectTab], true);
        GameUtil.SetActive(viewWidget[(m_iSelectTab + 1) % 2], false);

        // Each switch to this tab fetches the log for the current match again; rows are rebuilt
        // only in the callback.
        CommonWebPacketProcess.kInst.Send_Packet_GuildBattleAttackLog(RecvGlobalValue.g_MatchSeq, SettingGuildBattleAttackLog);
    }
    
    public void OnClickClose()
    {
        // Once a scene exit has started, further close requests are ignored.
        if (RecvGlobalValue.g_bIsSceneOut)
            return;

        // When the war is about to start, leaving is refused. A balloon shows the UI string
        // formatted with DISABLE_OUT_REMAIN_SECOND.
        if (RecvGlobalValue.g_bGuildWarStartSoon)
        {
            string s = StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_START_SOON);
            string message = string.Format(s, Panel_GuildWarLobby.DISABLE_OUT_REMAIN_SECOND.ToString());
            DynamicBallonMsg.ShowBallonBox(message, false);
        }
        else
        {
            // Set before the scene load, so repeated taps during the transition return early.
            RecvGlobalValue.g_bIsSceneOut = true;

            if (GameFramework.Instance.isGuildRoomBackGuildWindow)
            {
                SceneMain.reservedPanel = PanelType.Guild;
            }
            else
            {
                SceneMain.reservedPanel = PanelType.ChallengeMode;
            }
            GameFramework.Instance.GotoScene(SceneMain.sceneName, true, false);

            // Closes the guild battle TCP connection, if one exists, after the scene change is
            // requested.
            if (GuildBattleTcp.Instance)
            {
                GuildBattleTcp.Instance.AllClose();
            }
        }
    }

    void SetLabelString()
    {
        // Each tab button has a Background label and a Checked label, and both get the same text
        // so the caption matches in either state.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[0].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_CHATING));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[0].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_CHATING));

        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[1].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_LOG));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[1].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_LOG));
    }

    void SettingGuildBattleAttackLog()
    {
        // Destroy is deferred, so the old rows are detached from the grid before being destroyed;
        // the grid is repositioned once new rows are added.
        if (LogUIGrid.transform.childCount > 0)
        {
            // Walking from the last index down keeps the remaining indices valid as each child is
            // detached.
            for (int i = LogUIGrid.transform.childCount - 1; i >= 0; --i)
            {
                Transform child = LogUIGrid.transform.GetChild(i);
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
        }

        // Entries are added from last to first, so the row for entry 0 is created last.
        for (int i = RecvGlobalValue.g_RecvGuildAttackLogData.Count -1 ; i >= 0; i--)
        {
            AddMember(i, RecvGlobalValue.g_RecvGuildAttackLogData[i]);
        }

        LogUIGrid.Reposition();
        LogUIGrid.enabled = true;
    }

    /// <summary>
    /// Builds one log row from the prefab. The row shows the 'my' half when the attacking guild
    /// equals guild_seq_1 of the main data, and the enemy half otherwise. It then shows the outcome
    /// block chosen by the star count.
    /// </summary>
    public void AddMember(int nIndex, RecvGuildAttackLogData nGuildAttackLogData)
    {
        GuildAttackLog gLog = new GuildAttackLog();
        gLog._widget = GameObject.Instantiate(prefabItem) as GameObject;
        gLog.SettingValue();

        gLog._widget.transform.parent = LogUIGrid.transform;
        gLog._widget.transform.localScale = Vector3.one;

        // Button messages from the row are sent to this object.
        gLog._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
        // The row name is the entry's index in g_RecvGuildAttackLogData.
        gLog._widget.name = nIndex.ToString();

        if (nGuildAttackLogData.guild_seq_attack == RecvGlobalValue.g_RecvGuildMainData.guild_seq_1)
        {
            GameUtil.SetActive(gLog._BattleLog._Enemy, false);

            GameUtil.SetLabelText(gLog._BattleLog._My_AttakerName, nGuildAttackLogData.user_name_attack);
            GameUtil.SetLabelText(gLog._BattleLog._My_DefenseName, nGuildAttackLogData.user_name_defense);
        }
        else
        {
            GameUtil.SetActive(gLog._BattleLog._My, false);

            GameUtil.SetLabelText(gLog._BattleLog._Enemy_AttakerName, nGuildAttackLogData.user_name_attack);
            GameUtil.SetLabelText(gLog._BattleLog._Enemy_DefenseName, nGuildAttackLogData.user_name_defense);
        }

        // A star count of 1 to 3 hides the first content block and lights that many stars white,
        // leaving the rest black; for example, 2 gives white, white, black. Any other count,
        // including 0, hides the star block and shows the fail message.
        int nStar = (int)nGuildAttackLogData.gain_score_cnt;
        if (nStar == 1 || nStar == 2 || nStar == 3)
        {
            GameUtil.SetActive(gLog._BattleLog._Content1, false);

            switch (nStar)
            {
                case 1 :
                    {
                        gLog._BattleLog._Content2_Star1.color = Color.white;
                        gLog._BattleLog._Content2_Star2.color = Color.black;
                        gLog._BattleLog._Content2_Star3.color = Color.black;
                        break;
                    }
                case 2 :
                    {
                        gLog._BattleLog._Content2_Star1.color = Color.white;
                        gLog._BattleLog._Content2_Star2.color = Color.white;
                        gLog._BattleLog._Content2_Star3.color = Color.black;
                        break;
                    }
                case 3:
                    {
                        gLog._BattleLog._Content2_Star1.color = Color.white;
                        gLog._BattleLog._Content2_Star2.color = Color.white;
                        gLog._BattleLog._Content2_Star3.color = Color.white;
                        break;
                    }
            }

            // The label says stars were gained when guild_seq_1 attacked, and lost otherwise.
            if (nGuildAttackLogData.guild_seq_attack == RecvGlobalValue.g_RecvGuildMainData.guild_seq_1)
            {
                GameUtil.SetLabelText(gLog._BattleLog._Content2_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_GET_STAR));
            }
            else
            {
                GameUtil.SetLabelText(gLog._BattleLog._Content2_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_LOST_STAR));
            }
        }
        else
        {
            gLog._BattleLog._Content2.SetActive(false);

            if (nGuildAttackLogData.guild_seq_attack == RecvGlobalValue.g_RecvGuildMainData.guild_seq_1)
            {
                GameUtil.SetLabelText(gLog._BattleLog._Content1_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_FAIL_STAR));
            }
            else
            {
                GameUtil.SetLabelText(gLog._BattleLog._Content1_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_FAIL_STAR));
            }
        }

        gLog = null;

    }
}
