/*
 * A single chat window that survives scene loads and keeps only its first copy. Awake caches its
 * child controls. OnEnable and OnDisable take over the UICamera generic event handler, show or
 * hide the channel buttons, and register the window with GameFramework when it exists. Update
 * rewrites the channel caption every frame. It closes the window during the tutorial, and it
 * closes the window and the in-game chat message while the game hasn't started. The button
 * handlers switch between the chat group and the channel list, or ask to join the guild chat.
 */
using UnityEngine;

public class ChattingPanel : MonoBehaviour
{
    public GameObject ChannelList;

    public UILabel label_Channel;
    public GameObject Group_Chat;

    /// <summary>
    /// Holds the event handler that OnEnable replaces. OnDisable puts it back, so the two calls
    /// must stay paired or the earlier handler is lost.
    /// </summary>
    private GameObject m_kOldgenericEventHandler;

    private Transform m_transGuildChatButton;
    private Transform m_transChannelChangeButton;
    public static ChattingPanel instance = null;
    //---------------------------------------------------------
    private void Awake()
    {
        // Any later copy destroys itself, so only the first panel, kept by DontDestroyOnLoad
        // below, stays.
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        m_transGuildChatButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Chat/Anchor_Bottom/Button_GChannel");
        m_transChannelChangeButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Chat/Anchor_Bottom/Button_Channel");

        label_Channel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_ChatTitle/Label_Channel");

        m_kCurrChatListBox = GameUtil.FindChildRecursiveType<ChatListBox>(transform, "Group_Chat/ChattingBox");
        DontDestroyOnLoad(this.gameObject);
    }

    public void UpdateChannel()
    {
        // Guild war wins over a room. A room id of 0 or more is shown one-based: room 0 reads as
        // channel 1. A negative id falls back to the guild channel.
        string temp = string.Empty;        

        if (AsyncUpdate.ms_bTryGuildWar)
        {
            temp = StringManager.GetUIString(eUIString.UISTRING_CHAT_GUILDWAR_CHANNEL);
        }
        else if (RecvGlobalValue.g_iGameRoomID >= 0)
        {
            string sFormat = StringManager.GetUIString(eUIString.UISTRING_CHAT_CHANNEL);
            temp = string.Format(sFormat, (RecvGlobalValue.g_iGameRoomID + 1).ToString());
        }
        else
        {
            temp = StringManager.GetUIString(eUIString.UISTRING_CHAT_GUILD_CHANNEL);
        }

		label_Channel.text = StringManager.GetUIString(eUIString.UISTRING_CHAT_CURRENT_CHANNEL) + " : " + temp;
    }

    void Update()
    {
        if (RecvGlobalValue.g_bIsTutorial)
        {
            OnClickClose();
        }


        // The caption is rebuilt every frame, so it follows channel changes without any event.
        if( label_Channel != null )
            UpdateChannel();

        if ( gameObject.activeInHierarchy )
        {
            if ( RecvGlobalValue.g_bIsTutorial )
                OnClickClose();


            // While a GameManager exists and the game hasn't started, any in-game chat message is
            // dismissed and the panel asks to close.
            if (GameManager.instance != null && GameManager.g_bGameStart == false)
            {
                if (DynamicUIManager.m_bIsIngame_ChttingMsg == true)
                {
                    DynamicUIManager.ShowChatting_Ingame(false);
                    DynamicUIManager.HideMessageBox();
                }
                OnClickClose();
            }
        }
    }

    void OnEnable()
    {
        // Destroy in Awake only takes effect at frame end, so a copy can still reach OnEnable.
        // This check keeps it from taking the event handler.
        if (instance != this)
            return;

        SetLabelString();

        // The title bar's close action goes through OnClickClose, the same path as the other
        // closes.
        PanelTitle.ShowPanelTitle(PanelType.Chatting, false, OnClickClose);

        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = gameObject;

        if (GameFramework.Instance != null)
            GameFramework.Instance.Panel_add(gameObject);

        m_bChattingPanelActive = true;

        // During a guild war both channel buttons are hidden. Otherwise the guild button shows
        // only when the guild sequence is above 0 and the join flag equals 1.
        if (AsyncUpdate.ms_bTryGuildWar == true)
        {
            m_transChannelChangeButton.gameObject.SetActive(false);
            m_transGuildChatButton.gameObject.SetActive(false);
        }
        else
        {
            m_transChannelChangeButton.gameObject.SetActive(true);

            if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0)
            {
                if (RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
                {
                    m_transGuildChatButton.gameObject.SetActive(true);
                }
                else
                {
                    m_transGuildChatButton.gameObject.SetActive(false);
                }                
            }
            else
            {
                m_transGuildChatButton.gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        if (instance != this)
            return;

        // Resets to the chat view, so the next opening never starts on the channel list.
        ChannelList.SetActive(false);
        Group_Chat.SetActive(true);

        UICamera.genericEventHandler = m_kOldgenericEventHandler;

        m_bChattingPanelActive = false;

        PanelTitle.HidePanelTitle();
    }

    void ChannelListCloseCallBack()
    {
        // SendMessage calls OnButtonClose on every component of the channel list object.
        ChannelList.SendMessage("OnButtonClose");
    }
        //---------------------------------------------------------
    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    //---------------------------------------------------------
    void OnClickClose()
    {
        // Passes "channelListClose" only while the channel list is showing, and an empty string
        // otherwise.
        GameFramework.Instance.Panel_close(ChannelList.activeInHierarchy ? "channelListClose" : string.Empty);
    }

    // The close Panel_close finds: the window is kept and hidden with its lines (OnDisable resets the view).
    void CloseCallBack()
    {
        gameObject.SetActive(false);
    }

    // Click Buttons

    void OnButtonChannel()
    {
        // The list and the chat group are shown one at a time, and the chat group comes back on
        // OnDisable.
        ChannelList.SetActive(true);
        ChannelList.GetComponent<ChatChannel>().Show(RecvGlobalValue.g_iGameRoomID);
        Group_Chat.SetActive(false);
    }

    void OnButtonGChannel()
    {
        long nGuildSeq = RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq;

        // A sequence of 0 or less means no guild, so a message is shown instead of connecting.
        if (nGuildSeq <= 0)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NO_JOIN);            

            return;
        }
        // 로비에서는 연결 할 수 없다. 로비 조건
        if (RecvGlobalValue.g_iGameRoomID < 0)
        {
            return;
        }
        
        // Reached only with a guild and a room id of 0 or more.
        AsyncUpdate.ConnectChatServerGuildSmart(nGuildSeq);
    }

    void OnButtonHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_CHATTING, true);

    }

    /// <summary>
    /// Runs on each OnEnable and fills in the localized text of the send, channel, guild channel
    /// and input labels.
    /// </summary>
    void SetLabelString()
    {
        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Chat/Anchor_Bottom/Button_Send/Label");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_CHAT_SEND));

        UILabel label1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Chat/Anchor_Bottom/Button_Channel/Label");
        GameUtil.SetLabelText(label1, StringManager.GetUIString(eUIString.UISTRING_CHAT_CHANGE_CHANNEL));

        UILabel label2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Chat/Anchor_Bottom/Button_GChannel/Label");
        GameUtil.SetLabelText(label2, StringManager.GetUIString(eUIString.UISTRING_CHAT_GUILD_CHANNEL));

        UILabel label3 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Chat/Anchor_Bottom/ChattingWidget/Label");
        GameUtil.SetLabelText(label3, StringManager.GetUIString(eUIString.UISTRING_CHAT_DEFAULT));
    }

    /// <summary>
    /// Filled in by Awake from Group_Chat/ChattingBox.
    /// </summary>
    public ChatListBox m_kCurrChatListBox;

    
    /// <summary>
    /// True from this instance's OnEnable until its OnDisable.
    /// </summary>
    public bool m_bChattingPanelActive = false;
}
