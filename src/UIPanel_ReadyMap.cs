/*
 * Drives the dungeon ready panel: before a run the player picks consumable buffs, a partner friend
 * card and, for normal stages, sees or claims a replay mission reward. Awake caches child widgets
 * by hierarchy path, sets localized labels, hides the evolution prompt and mission group, resets
 * tutorial buff prefs and requests guild buff data. UpdateUI fills the four item slots from the
 * global table, the mission reward block, the guild-war buff timer, the friend list and the cost
 * icon. Item choices live in selectedItems, which the slot ConsumeItem components and
 * RecvGlobalValue.g_selectedItems share by reference. isStartButtonClick blocks the click
 * handlers, and the start button hands off to DungeonMapPanel through DungeonStart.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// UIPanel_ReadyMap : 아이템 사용 준비
/// </summary>
public class UIPanel_ReadyMap : MonoBehaviour
{
    /// <summary>
    /// Number of dummy partner cards built ahead of real friends; DummyFriend stops creating cards
    /// once its counter reaches this value.
    /// </summary>
    private const int ListItemCount = 3;
    //아이템 선택 상태를 가지고 있으며 다른씬으로 전환시에도 유지된다
    //게임씬으로 넘어갈때 이 값을 기준으로 아이템 적용여부를 결정
    public Dictionary<int, bool> selectedItems;
    
    /// <summary>
    /// Default UIType, Start Label
    /// </summary>
    private Transform m_LabelDefault;
    /// <summary>
    /// Dungeon UIType, Start Label
    /// </summary>
    private Transform m_LabelGuild;

    /// <summary>
    /// stage icon 밑에 나오는 title label
    /// </summary>
    private UILabel m_labelStageTitle;
    /// <summary>
    /// Shows the life cost as "x" plus the count for non-guild stages and is blanked for guild
    /// dungeons.
    /// </summary>
    private UILabel m_labelCostValue;
    /// <summary>
    /// Its sprite name comes from costSpriteChange, which maps a dungeon category to an icon.
    /// </summary>
    private UISprite m_spriteCost;

    /// <summary>
    /// Holds the consumable item slots; UpdateUI reads children 0 to 3 by index, so the grid must
    /// have at least that many.
    /// </summary>
    private Transform itemGrid;             //아이템리스트 그리드
    /// <summary>
    /// Cleared on each UpdateUI and filled with the cash shop name when a slot is clicked.
    /// </summary>
    private UILabel itemTitleLabel;         //아이템 설명 타이틀
    /// <summary>
    /// Cleared on each UpdateUI and filled with the cash shop description of the clicked slot.
    /// </summary>
    private UILabel itemDescriptionLabel;   //아이템 설명 보여주는 라벨
    /// <summary>
    /// Children are read in order as gold, exp, NPC and item buff rows when the guild buff reply
    /// arrives.
    /// </summary>
    private Transform GuildBuffGrid;        //길드 버프 보상 그리드
    /// <summary>
    /// Hidden when the player is in a guild; its text is set in SetLabelString.
    /// </summary>
    private UILabel Label_GuildNotRegister; //길드에 미가입시 표시되는 라벨
    /// <summary>
    /// Prefab cloned for every dummy and real partner card.
    /// </summary>
    public GameObject friendListItem;       //친구 리스트 아이템
    /// <summary>
    /// Parent of the partner cards; it is emptied and rebuilt on each setFriendForParty call.
    /// </summary>
    private Transform friendList;           //친구 리스트
    /// <summary>
    /// The partner this panel holds for the run; setFriendForParty uses a separate local of the
    /// same name for tutorial targeting.
    /// </summary>
    public FriendItem selectFriend;         //선택된 친구
    /// <summary>
    /// Receives the remaining-time text from GuildWarRewardTimer and is emptied when the buff
    /// expires or is absent.
    /// </summary>
    private UILabel guildwarRewardLabel;    //길드 전쟁 버프 남은 시간

    /// <summary>
    /// Keyed by cash shop table ID (27, 28, 29, 34); entries are added once as false and
    /// GuildWarRewardTimer sets them true while the buff lasts and false on expiry.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<int, bool> GuildRewardBuff = new Dictionary<int, bool>();            //길드 전쟁 버프 보상 목록
    /// <summary>
    /// Keyed by item slot index; lists the slots holding a guild reward buff so the timer can
    /// refresh them on expiry.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, GameObject> GuildRewardItemObjectList = new Dictionary<int, GameObject>();       //길드 버프 보상 오브젝트 목록

    /// <summary>
    /// Set by ItemClickDisable and cleared by ItemClickEnable; the close, start and item handlers
    /// return early while it is true.
    /// </summary>
    [HideInInspector]
    public bool isStartButtonClick = false; //스타트버튼을 눌렀을때 모든 버튼 이벤트 제어
    
    /// <summary>
    /// Rebuilt per setFriendForParty call: available friends by level, then friends still on
    /// cooldown by time.
    /// </summary>
    private List<RecvFriendData> friends = new List<RecvFriendData>();  //친구리스트

    // ============= 스테이지 미션 보상 ============= //
    public Transform m_PanelStageMissionReward = null;
    /// <summary>
    /// Assigned in the scene; hidden in Awake and shown only when the mission count has reached the
    /// needed replay count.
    /// </summary>
    public Transform m_StageMissionRewardEffect = null;

    // ============= 진화던전 시작 메세지 ============= //
    private Transform m_transGroupEvolutionMessage = null; // 진화던전 시작 메세지를 보여주기 위한 그룹
    /// <summary>
    /// Text is built when the prompt opens, from the garnet cost of the evolution dungeon.
    /// </summary>
    private UILabel m_labelEvolutionMessage = null; // 진화던전 시작 메세지를 보여주기 위한 라벨

    // ============= 소탕 시작 메세지 ============= //
    private Transform m_transGroupStageMissionReward = null;

    // ============= 이벤트 ============= //
    private Transform m_transGroupEvent = null;

    /// <summary>
    /// 스테이지 난이도 (1:초급, 2:중급, 3:고급, 4:최상급)
    /// </summary>
    private int nStageDifficulty = 0;

    /// <summary>
    /// Runs once before UpdateUI can use the cached references, so every lookup here must succeed
    /// for the later methods to work.
    /// </summary>
    void Awake()
    {
        // A fresh dictionary per panel instance; slots and the global selection get this same
        // reference in UpdateUI, so changes made through any of them are seen by all.
        selectedItems = new Dictionary<int, bool>();
        
        m_labelStageTitle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Title");
        m_labelCostValue = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GoToDungeon/Label_Cost");
        m_spriteCost = GameUtil.FindChildRecursiveType<UISprite>(transform, "Button_GoToDungeon/Sprite_Cost");
        m_LabelDefault = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_GoToDungeon/UILabel_Default");
        m_LabelGuild = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_GoToDungeon/UILabel_Guild");

        itemGrid = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Item/Grid_Item");
        // The two description labels live under this group and are looked up only when it exists.
        Transform tempTrans = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Item/Group_Description");

        if (tempTrans)
        {
            itemTitleLabel = GameUtil.FindChildRecursiveType<UILabel>(tempTrans, "Label_Effect_Title");
            itemDescriptionLabel = GameUtil.FindChildRecursiveType<UILabel>(tempTrans, "Label_Effect_Description");
        }

        friendList = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_FriendList/List/Grid");
        guildwarRewardLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_GuildWarReward");
        GuildBuffGrid = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_GuildBuff/Grid_GuildBuff");
        Label_GuildNotRegister = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_GuildBuff/Label_GuildNotRegister");

        m_transGroupEvolutionMessage = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_EvolutionDungeonStartMessage");
        // Searched under the evolution group rather than the panel root, so names there may repeat
        // elsewhere in the panel.
        m_labelEvolutionMessage = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupEvolutionMessage, "Label_Message");

        // The title is formatted once here with the ticket count at load time; later changes to
        // that count do not refresh it.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_transGroupEvolutionMessage, "Label_Title"),
                              string.Format(StringManager.GetUIString(eUIString.UISTRING_DUNGEON_EVOLUTION_COST_INFO_TITLE),
                                            GameUtil.GetEvolutionDungeonLifeTicketCount().ToString()));

        // Besides hiding the prompt, this clears RecvGlobalValue.g_bPacketLoad, because
        // ShowEvolutionDungeonMessage mirrors its argument into that flag.
        ShowEvolutionDungeonMessage(false);

        // Kept hidden until setStageMissionReward knows whether the reward can be claimed.
        GameUtil.SetActive(m_StageMissionRewardEffect.gameObject, false);
        m_transGroupStageMissionReward = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_StageMissionReward");
        // Hidden until setStageMissionReward confirms the stage is a normal dungeon.
        showGroupStageMissionReward(false);

        m_transGroupEvent = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Event");
        // Must run after the evolution group, event group and guild label lookups above, because
        // it writes labels under each of them.
        SetLabelString();

        // Runs before any slot reads its buff_ preference so tutorial players start with every
        // buff off.
        SetTutorial();
        // Either hides the guild buff grid or sends the request whose reply fills it.
        setGuildBuffInfo();
    }

    /// <summary>
    /// 스테이지 미션 보상 그룹 표시/숨김
    /// </summary>
    /// <param name="isShow"></param>
    private void showGroupStageMissionReward( bool isShow )
    {
        // Shared toggle used by Awake, setStageMissionReward and the non-normal stage branch.
        m_transGroupStageMissionReward.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 길드 버프정보 설정(서버에서 데이터가 들어오기전 데이터가 있는 것 처럼 보여주기 위함)
    /// </summary>
    private void setGuildBuffInfo()
    {
        // Only guild members get the request; for others the grid is switched off and the
        // not-registered label keeps its state.
        if(IsGuildBuff() == true)
        {
            // Members never see the not-registered notice, even before the reply arrives.
            Label_GuildNotRegister.gameObject.SetActive(false);
            Send_Packet_GuildBuff();
        }

        //길드에 미가입시 패킷요청에서 길드 id만 체크후 받아오고 노출시키지 않음
        else
        {
            // Only the grid is hidden here; Label_GuildNotRegister stays as laid out in the scene.
            GuildBuffGrid.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 길드 버프 활성화 체크
    /// </summary>
    /// <returns></returns>
    private bool IsGuildBuff()
    {
        // Both global guild objects must have been received; if either is missing the player
        // counts as not in a guild.
        if(RecvGlobalValue.g_fUserGuildData == null || RecvGlobalValue.g_lMyGuildMemberData == null)
            return false;

        // Membership needs a positive guild sequence and a join flag of exactly 1; any other flag
        // value returns false.
        if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 &&
           RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
            return true;

        return false;
    }

    /// <summary>
    /// 길드 버프 패킷 전송
    /// </summary>
    private void Send_Packet_GuildBuff()
    {
        // Offline builds send nothing, so the grid keeps whatever the prefab shows.
        if(GlobalVersionDefine.g_bIsNetwork)
            CommonWebPacketProcess.kInst.Send_Packet_GuildBuff(Recv_Packet_GuildBuff);
    }

    /// <summary>
    /// 길드 버프 패킷 받음
    /// </summary>
    private void Recv_Packet_GuildBuff()
    {
        // Row order matters: index 0 is gold, 1 exp, 2 NPC and 3 item, and any extra row gets
        // empty level and description text.
        for(int itemIndex = 0; itemIndex < GuildBuffGrid.childCount; ++itemIndex)
        {
            Transform itemTrans = GuildBuffGrid.GetChild(itemIndex);

            // Each row must contain these two named labels; they are found per row rather than
            // cached.
            UILabel buffLabel = GameUtil.FindChildRecursiveType<UILabel>(itemTrans, "Label_BuffLevel");
            UILabel buffDescription = GameUtil.FindChildRecursiveType<UILabel>(itemTrans, "Label_BuffDescription");

            //레벨 표시
            GameUtil.SetLabelText(buffLabel, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), GetGuildBuffLevel(itemIndex)));
            // Description text is formatted with the buff value for the same index the level came
            // from.
            GameUtil.SetLabelText(buffDescription, GetGuildBuffDiscription(itemIndex));
        }
    }

    /// <summary>
    /// 길드 버프 레벨 표시
    /// </summary>
    /// <param name="index">0 : 골드, 1 : 경험치, 2 : NPC, 3 : 아이템</param>
    /// <returns></returns>
    private string GetGuildBuffLevel(int index)
    {
        // Stays empty for an index outside 0 to 3.
        string strLevel = string.Empty;

        // Reads the level fields of RecvGlobalValue.g_RecvGuildBuffData, which the guild buff
        // reply is expected to have filled.
        switch(index)
        {
            case 0:
                strLevel = RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold_level.ToString();
                break;
            case 1:
                strLevel = RecvGlobalValue.g_RecvGuildBuffData.guild_buff_exp_level.ToString();
                break;
            case 2:
                strLevel = RecvGlobalValue.g_RecvGuildBuffData.guild_buff_npc_level.ToString();
                break;
            case 3:
                strLevel = RecvGlobalValue.g_RecvGuildBuffData.guild_buff_item_level.ToString();
                break;
        }

        return strLevel;
    }

    /// <summary>
    /// 길드 버프 설명
    /// </summary>
    /// <param name="index">0 : 골드, 1 : 경험치, 2 : NPC, 3 : 아이템</param>
    /// <returns></returns>
    private string GetGuildBuffDiscription(int index)
    {
        // Stays empty for an index outside 0 to 3.
        string strDiscription = string.Empty;

        // Each case fills one localized format string with the matching buff value.
        switch(index)
        {
            case 0:
                strDiscription = string.Format(StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_GBUFF_GOLDUP), RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold);
                break;
            case 1:
                strDiscription = string.Format(StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_GBUFF_EXPUP), RecvGlobalValue.g_RecvGuildBuffData.guild_buff_exp);
                break;
            case 2:
                strDiscription = string.Format(StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_GBUFF_PLTUP), RecvGlobalValue.g_RecvGuildBuffData.guild_buff_npc);
                break;
            case 3:
                strDiscription = string.Format(StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_GBUFF_EQMUP), RecvGlobalValue.g_RecvGuildBuffData.guild_buff_item);
                break;
        }

        return strDiscription;
    }

    /// <summary>
    /// 스테이지 미션 보상을 보여준다.
    /// </summary>
    private void setStageMissionReward()
    {
        // Stage lookup uses UIPanel_StageInfo's current reward data; if the stage is not found
        // nothing here changes and the group keeps its previous visibility.
        StageData stageData = null;
        if (GameFramework.Instance._StageTable.GetData(UIPanel_StageInfo.instance.rewardData.stageNo, out stageData))
        {
            // Only normal dungeons show the replay mission; every other type takes the else
            // branch, which also resets the global mission ID.
            if (stageData.dungeonType == DungeonType.Normal)
            {
                showGroupStageMissionReward(true);

                // Table ID of the mission tied to this stage; it keys both the static reward table
                // and the server count dictionary.
                int StageMissionRewardTableID = GameUtil.GetStageMissionRewardTableID((int)UIPanel_StageInfo.instance.rewardData.stageNo);

                // Takes the hundreds digit of the ID, e.g. 12345 / 100 = 123, 123 % 10 = 3; the
                // help button later casts it to StageCategoryType.
                nStageDifficulty = (StageMissionRewardTableID / 100) % 10;

                int CurrentCount = 0;
                int RewardIndex = 0;
                int RewardItemTableID = 0;
                int RewardItemCount = 0;
                int NeedCount = 0;

                StageMissionRewardData stageMissionRewardData;
                // If the reward row is missing, counts stay 0 and reward ID 0, so the block is
                // drawn with empty reward text.
                if (GameFramework.Instance._StageMissionRewardTable.GetData((uint)StageMissionRewardTableID, out stageMissionRewardData) == true)
                {
                    // Progress comes from server data when this mission has been seen before.
                    if (RecvGlobalValue.g_dicRecvStageMissionRewardCount.ContainsKey(StageMissionRewardTableID) == true)
                    {
                        CurrentCount = RecvGlobalValue.g_dicRecvStageMissionRewardCount[StageMissionRewardTableID].count;
                        RewardIndex = RecvGlobalValue.g_dicRecvStageMissionRewardCount[StageMissionRewardTableID].rewardIndex;
                    }
                    else
                    {
                        // A first visit stores a zero-progress entry so the claim reply can index
                        // the dictionary by this ID without a missing key.
                        RecvStageMissionRewardData recvStageMissionRewardData = new RecvStageMissionRewardData();
                        recvStageMissionRewardData.tableID = StageMissionRewardTableID;
                        recvStageMissionRewardData.count = 0;
                        recvStageMissionRewardData.rewardIndex = 0;
                        RecvGlobalValue.g_dicRecvStageMissionRewardCount.Add(StageMissionRewardTableID, recvStageMissionRewardData);
                    }

                    // Remembered globally because the claim packet and its reply read the mission
                    // ID from here, not from this method.
                    RecvGlobalValue.g_iStageMissionRewardTableID = StageMissionRewardTableID;

                    NeedCount = stageMissionRewardData.ReplayCount;
                    // RewardIndex picks the current entry of the parallel reward ID and count
                    // arrays; the server advances it after each claim.
                    RewardItemTableID = (int)stageMissionRewardData.RewardItemTableID[RewardIndex];
                    RewardItemCount = stageMissionRewardData.RewardCount[RewardIndex];
                }

                UIButton buttonGetReward = GameUtil.FindChildRecursiveType<UIButton>(m_transGroupStageMissionReward, "Button_GetReward");
                UISprite spriteRewardIcon = GameUtil.FindChildRecursiveType<UISprite>(m_transGroupStageMissionReward, "Sprite_RewardIcon");
                UILabel labelRewardName = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupStageMissionReward, "Label_RewardName");
                UILabel labelInfo = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupStageMissionReward, "Label_Info");
                UISlider sliderValue = GameUtil.FindChildRecursiveType<UISlider>(m_transGroupStageMissionReward, "Slider");
                UILabel labelProgress = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupStageMissionReward, "Label_Progress");

                string uiString = StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_INFO);
                // The info line combines the stage category name with the replay count needed.
                string info = string.Format(uiString, stageData.CategoryName, NeedCount.ToString());
                labelInfo.text = info;

                // Example: 7 of 5 replays gives 1.4, so the slider is full; the label below caps
                // the shown count with Mathf.Min and reads "5/5".
                sliderValue.value = (float)CurrentCount / (float)NeedCount;
                GameUtil.SetLabelText(labelProgress, Mathf.Min(CurrentCount, NeedCount).ToString("N0") + "/" + NeedCount.ToString("N0"));

                // The claim button is only clickable once the current count has reached the needed
                // count.
                GameUtil.NGUI_Button_Enable(buttonGetReward.transform, (CurrentCount >= NeedCount), false);

                if (m_StageMissionRewardEffect != null)
                {
                    GameUtil.SetActive(m_StageMissionRewardEffect.gameObject, (CurrentCount >= NeedCount));
                }

                string iconSpriteName = string.Empty;
                string rewardName = string.Empty;

                // The reward ID is treated as a currency kind; for Lottery the count field holds
                // an accessory table ID instead of an amount, and unlisted kinds leave the icon
                // and name empty.
                switch ((CashUseType)RewardItemTableID)
                {
                    case CashUseType.Juwel:
                        {
                            string uiString1 = StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT);
                            string count = string.Format(uiString1, RewardItemCount.ToString("N0"));

                            iconSpriteName = "Garnet_1";
                            rewardName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + count;
                            // The analytics call runs whenever this method draws a garnet reward,
                            // which includes each UpdateUI and each claim reply, not only when the
                            // reward is claimed.
                            ServiceManager.kInst.MarbleLog_AdMission(RewardItemCount, 0);
                        }
                        break;                        
                    case CashUseType.Gold:
                        {
                            iconSpriteName = "Gold_1";
                            rewardName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2) + RewardItemCount.ToString("N0");
                            // Gold amounts go in the second argument of the same analytics call.
                            ServiceManager.kInst.MarbleLog_AdMission(0, RewardItemCount);
                        }
                        break;                        
                    case CashUseType.Lottery:
                        {
                            AccessoryData accessoryData;
                            // RewardItemCount is cast to an accessory table ID here; the
                            // accessory's icon and name replace the generic text.
                            if (GameFramework.Instance._AccessoryTable.GetData((uint)RewardItemCount, out accessoryData))
                            {
                                iconSpriteName = accessoryData.IconImage;
                                rewardName = accessoryData.Name;
                            }
                        }
                        break;                        
                    case CashUseType.Friend:
                        {
                            iconSpriteName = "friend_ship_icon2";
                            rewardName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15) + RewardItemCount.ToString("N0");
                        }
                        break;
                }

                // An empty sprite name is passed through when no case matched.
                GameUtil.SetUISprite(spriteRewardIcon, iconSpriteName);
                GameUtil.SetLabelText(labelRewardName, rewardName);
            }
            else
            {
                // -1 marks that no mission applies to the current stage.
                RecvGlobalValue.g_iStageMissionRewardTableID = -1;
                showGroupStageMissionReward( false );
            }
        }
    }

    /// <summary>
    /// 스테이지 미션 보상을 받는 버튼을 눌렀을 때
    /// </summary>
    void OnButtonGetReward()
    {
        // g_bPacketLoad is true while a request is in flight and also while the evolution prompt
        // is open, since ShowEvolutionDungeonMessage sets it.
        if (RecvGlobalValue.g_bPacketLoad == true) return;

        // Claims the mission stored in RecvGlobalValue.g_iStageMissionRewardTableID by the last
        // setStageMissionReward.
        Send_Packet_StageMissionReward();
    }

    /// <summary>
    /// 스테이지 미션 보상을 받는 패킷을 보낸다.
    /// </summary>
    void Send_Packet_StageMissionReward()
    {
        // Offline builds send nothing and no reply handler runs.
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            string url = "Packet_StageMissionReward";

            JSONObject Params = new JSONObject();
            // The user key, DB, session and mission ID fields make up the JSON body sent with the
            // packet name as its URL.
            Params.Add("USERKEY", RecvGlobalValue.g_iUserID);
            Params.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            Params.Add("SESSION", RecvGlobalValue.g_iSessionID);
            Params.Add("STAGEMISSIONID", RecvGlobalValue.g_iStageMissionRewardTableID);

            string data = Params.ToString();

            // Recv_Packet_StageMissionReward is called with the raw reply text.
            WebPacketModule.kInst.SendPacket(url, data, Recv_Packet_StageMissionReward);
        }
    }

    /// <summary>
    /// 스테이지 미션 보상을 받는 패킷을 받는다.
    /// </summary>
    /// <param name="packet"></param>
    void Recv_Packet_StageMissionReward(string packet)
    {
        Debug.Log(packet);
        // The busy flag and loading icon are cleared before parsing, so they reset even when the
        // reply cannot be parsed.
        RecvGlobalValue.g_bPacketLoad = false;

        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonPacket = JSONObject.Parse(packet);
        if (jsonPacket != null)
        {
            // Result 1 means claimed, -1 hands off to the framework exception path, and 160
            // resyncs progress; other codes show nothing.
            int result = (int)jsonPacket.GetNumber("result");

            if (result == 1)
            {
                int stagerewardid = (int)jsonPacket.GetNumber("stagerewardid");
                // The reply supplies the next reward index and progress starts again at zero, then
                // the block is redrawn from those values.
                RecvGlobalValue.g_dicRecvStageMissionRewardCount[RecvGlobalValue.g_iStageMissionRewardTableID].rewardIndex = stagerewardid;
                RecvGlobalValue.g_dicRecvStageMissionRewardCount[RecvGlobalValue.g_iStageMissionRewardTableID].count = 0;
                setStageMissionReward();

                // The mail icon is flagged, which suggests the reward is delivered through mail.
                TopMenuPanel.ShowMailNewIcon(true);

                string uiString = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_STAGE_MISSION_REWARD_SUCCESS);
                DynamicUIManager.ShowMessageBox(uiString);
            }
            else if(result == -1)
            {
                // Returns without redrawing or showing a message.
                GameFramework.Instance.ExceptionCall();
                return;
            }
            else if (result == 160)
            {
                // Progress is reloaded from this same reply before redrawing, so the block matches
                // the server state.
                RecvGlobalValue.SetRecvStageMissionRewardDataFromJson(jsonPacket);
                setStageMissionReward();

                // 160 : 지급받을 보상이 없으므로 다시 수령하도록 보여준다.
                TopMenuPanel.ShowMailNewIcon(true);

                // After resyncing, a fixed message for code 160 is shown.
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STAGE_MISSION_REWARD_ERROR_160);
            }
        }
    }

    /// <summary>
    /// Sets the flag that blocks the click handlers and disables every item toggle, partner toggle
    /// and mission reward button.
    /// </summary>
    private void ItemClickDisable()
    {
        isStartButtonClick = true;

        // Collects toggles from every slot under the grid, not just the four filled by UpdateUI.
        UIToggle[] itemToggles = itemGrid.GetComponentsInChildren<UIToggle>();
        foreach(UIToggle itemToggle in itemToggles)
        {
            itemToggle.enabled = false;
        }

        UIToggle[] friendToggles = friendList.GetComponentsInChildren<UIToggle>();
        foreach (UIToggle friendToggle in friendToggles)
        {
            friendToggle.enabled = false;
        }

        // The last argument passed to NGUI_Button_Enable is false on each button.
        UIButton[] buttons = m_transGroupStageMissionReward.GetComponentsInChildren<UIButton>();
        foreach(UIButton button in buttons)
        {
            GameUtil.NGUI_Button_Enable(button.transform, false, false);
        }
    }

    /// <summary>
    /// Reverses ItemClickDisable: clears the flag and re-enables every toggle and mission button,
    /// including a claim button that setStageMissionReward had disabled.
    /// </summary>
    private void ItemClickEnable()
    {
        isStartButtonClick = false;

        UIToggle[] itemToggles = itemGrid.GetComponentsInChildren<UIToggle>();
        foreach (UIToggle itemToggle in itemToggles)
        {
            itemToggle.enabled = true;
        }

        UIToggle[] friendToggles = friendList.GetComponentsInChildren<UIToggle>();
        foreach (UIToggle friendToggle in friendToggles)
        {
            friendToggle.enabled = true;
        }

        UIButton[] buttons = m_transGroupStageMissionReward.GetComponentsInChildren<UIButton>();
        foreach(UIButton button in buttons)
        {
            GameUtil.NGUI_Button_Enable(button.transform, true, false);
        }
    }
        
    /// <summary>
    /// 취소버튼(닫기)
    /// </summary>
    void OnClickCloseButton()
    {
        // Ignored once the start sequence has begun.
        if(isStartButtonClick)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        // An empty name and PanelType.None are passed to the framework close call.
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// 스타트버튼
    /// </summary>
    void OnClickStartButton()
    {
        // Further start clicks do nothing once the start sequence has begun.
        if(isStartButtonClick)
            return;
        
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // Guild dungeons skip the evolution check and depend only on remaining entries.
        if (GameFramework.Instance.IsGuildDungeon)
        {
            // At least one remaining entry is needed; at zero a top message is shown instead of
            // entering.
            if (0 < RecvGlobalValue.g_iGuildDungeonRemainCount)
            {
                DungeonStart();
            }
            else
            {
                GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_GDUNGEON_ADMISSION_END));
            }

            // Guild dungeons return here, so the reward table lookup below runs only for other
            // dungeons.
            return;
        }

        RewardData RewardDataTemp;
        // With no reward row for the selected stage, the dungeon starts directly.
        if (GameFramework.Instance._RewardTable.GetData((uint)DungeonMapPanel.instance.stageTableID, out RewardDataTemp))
        {
            // 진화던전이면...
            if (RewardDataTemp.special == 2)
            {
                // 필요 생명티켓이 현재 생명티켓보다 많거나 같으면...
                if (GameUtil.GetEvolutionDungeonLifeTicketCount() <= RecvGlobalValue.g_iEvolutionDungeonLifeTicketCount)
                {
                    // 쟘 메세지 표시
                    ShowEvolutionDungeonMessage(true);
                }
                else
                {
                    // The left button has no callback and only closes the balloon, while the right
                    // one calls DungeonStart.
                    string LeftButtonText = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
                    string RightButtonText = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                    // Tickets still needed, e.g. 5 required and 2 held gives 3; Mathf.Max keeps it
                    // from going below zero.
                    int nDifferent = Mathf.Max(0, GameUtil.GetEvolutionDungeonLifeTicketCount() - RecvGlobalValue.g_iEvolutionDungeonLifeTicketCount);
                    // The message placeholders take, in order, the required tickets, the stage
                    // life cost, the garnet cost and the shortfall.
                    string[] param = new string[] { GameUtil.GetEvolutionDungeonLifeTicketCount().ToString(), RewardDataTemp.life.ToString(), GameUtil.GetEvolutionDungeonGarnetCostCount().ToString("N0"), nDifferent.ToString() };
                    string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_START_USE_ONLYLIFE);
                    message = string.Format(message, param);
                    DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(message), LeftButtonText, RightButtonText, null, DungeonStart);
                }
            }
            else
            {
                // Non-evolution stages enter at once.
                DungeonStart();
            }
        }
        else
        {
            DungeonStart();
        }
    }

    /// <summary>
    /// 던전에 입장합니다.
    /// </summary>
    void DungeonStart()
    {
        // Entering is delegated to DungeonMapPanel; this panel shows the message and advances the
        // tutorial.
        DungeonMapPanel.instance.ShowUI_Message();
        DungeonMapPanel.instance.NextTutorial();
    }

    /// <summary>
    /// 사용할 아이템을 선택합니다.
    /// </summary>
    /// <param name="itemObject"></param>
    void OnClickItemBuy(GameObject itemObject)
    {
        // Slot clicks do nothing after the start button was pressed.
        if (isStartButtonClick)
            return;
                
        // Clicks from objects without a ConsumeItem are ignored.
        ConsumeItem item = itemObject.GetComponent<ConsumeItem>();
        if (item == null)
            return;

        CashShopData cashShopData = null;
        // The clicked slot must map to a cash shop row; otherwise nothing is shown or stored.
        if (!GameFramework.Instance._CashShopTable.GetData((uint)item.shopTableID, out cashShopData))
        {
            return;
        }
        
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_IN);
                
        itemTitleLabel.text = cashShopData.name;
        itemDescriptionLabel.text = cashShopData.description;
        
        // The key joins the prefix and slot index, e.g. "buff_" + 2 gives "buff_2", the same keys
        // SetTutorial resets.
        string key = item.playerPref_key + item.PrefID.ToString();
        int currFlag = PlayerPrefs.GetInt(key);
        // Reads the toggle after the click, so the stored choice matches what the player now sees.
        bool selected = itemObject.GetComponent<UIToggle>().value;
        
        //SetTutorial()에 PlayerPrefs 값을 0으로 강제 세팅해주기 때문에
        //tutorial 중에는 클릭한 값을 저장하지 않도록 한다.
        selectedItems[item.shopTableID] = selected;
        // During a tutorial the previous pref value is written back unchanged, so the forced zeros
        // from SetTutorial stay in place.
        if (DungeonMapPanel.instance.tutorial_guide != null)
        {
            PlayerPrefs.SetInt(key, System.Convert.ToInt32(currFlag));
        }
        else
        {
            // Outside the tutorial the choice is stored as 1 or 0 and so survives panel reloads.
            PlayerPrefs.SetInt(key, selected ? 1 : 0);
        }

        // Logs each stored selection value.
        foreach (KeyValuePair<int, bool> kvp in selectedItems)
        {
            Debug.Log(kvp.Value);
        }

        // Re-points the global selection at this panel's dictionary, which the comment above says
        // is read on scene change.
        RecvGlobalValue.g_selectedItems = selectedItems;
        // Each item click advances the tutorial step.
        DungeonMapPanel.instance.NextTutorial();
    }

    /// <summary>
    /// UI 업데이트
    /// </summary>
    void UpdateUI()
    {
        //타이틀 그리기
        if (PanelTitle.instance.CurrPanelType != PanelType.DungeonReady)
        {
            // The title bar is redrawn only when it shows another panel, with OnClickCloseButton
            // as its close action.
            PanelTitle.ShowPanelTitle(PanelType.DungeonReady, false, OnClickCloseButton);
        }

        // The mission block is redrawn on each UI update as well as after claim replies.
        setStageMissionReward();

        itemTitleLabel.text = string.Empty;
        itemDescriptionLabel.text = string.Empty;
        // Slot registrations start over on each update; GuildRewardBuff is not cleared, so its
        // earlier flags persist.
        GuildRewardItemObjectList.Clear();

        //아이템
        GlobalData GlobalDataTemp;
        // Four consecutive global entries starting at GLOBAL_ConsumeItemID1 fill grid children 0
        // to 3; a missing entry leaves that slot untouched.
        for (int i = 0; i < 4; ++i)
        {
            ConsumeItem item = null;
            if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)((int)GlobalContentsDefine.GLOBAL_ConsumeItemID1 + i), out GlobalDataTemp))
            {
                item = itemGrid.GetChild(i).GetComponent<ConsumeItem>();
                if (item == null)
                {
                    // A slot without the component gets one added, so later lookups on it succeed.
                    item = itemGrid.GetChild(i).gameObject.AddComponent<ConsumeItem>();
                }
                // The global entry's value is the cash shop table ID for this slot.
                item.shopTableID = System.Convert.ToInt32(GlobalDataTemp.Value);
                item.PrefID = i;
                item.receiver = transform;
                // With PrefID, this forms the pref key used by OnClickItemBuy.
                item.playerPref_key = "buff_";
                // Hands the slot the shared selection dictionary by reference.
                item.parent_selectedItems = selectedItems;

                // Button messages from the slot go to this panel's GameObject.
                item.GetComponent<UIButtonMessage>().target = gameObject;
                RecvGlobalValue.g_selectedItems = selectedItems;

                //길드버프 보상일 경우 별도 관리 리스트 등록
                //전체등록 길드용 길드 경험치
                if(item.shopTableID == 27)
                {
                    item.buffRewardTableID = 300080091;
                    GuildRewardItemObjectList.Add(i, item.gameObject);
                    // The flag is added as false only the first time; later updates keep its
                    // current value.
                    if(!GuildRewardBuff.ContainsKey(item.shopTableID))
                    {
                        GuildRewardBuff.Add(item.shopTableID, false);
                    }
                }

                //전체등록 길드용 길드 드롭확률 증가
                else if(item.shopTableID == 28)
                {
                    // Shop ID 28 is linked to buff reward 300080092 and registered like ID 27.
                    item.buffRewardTableID = 300080092;
                    GuildRewardItemObjectList.Add(i, item.gameObject);
                    if(!GuildRewardBuff.ContainsKey(item.shopTableID))
                    {
                        GuildRewardBuff.Add(item.shopTableID, false);
                    }
                }

                //전체등록 길드용 길드 파트너 보충제
                else if(item.shopTableID == 29)
                {
                    // Shop ID 29 is linked to buff reward 300080254 and registered the same way.
                    item.buffRewardTableID = 300080254;
                    GuildRewardItemObjectList.Add(i, item.gameObject);
                    if(!GuildRewardBuff.ContainsKey(item.shopTableID))
                    {
                        GuildRewardBuff.Add(item.shopTableID, false);
                    }
                }

                //전체등록 길드용 길드 경험 촉진제
                else if(item.shopTableID == 34)
                {
                    // Shop ID 34 is linked to buff reward 300080255 and registered the same way.
                    item.buffRewardTableID = 300080255;
                    GuildRewardItemObjectList.Add(i, item.gameObject);
                    if(!GuildRewardBuff.ContainsKey(item.shopTableID))
                    {
                        GuildRewardBuff.Add(item.shopTableID, false);
                    }
                }

                //길드버프 활성화 체크
                item.UpdateUI();
            }
        }

        // If period item 300080091 is valid, the event group is shown and a countdown coroutine
        // starts; each update that reaches here starts another coroutine.
        if(RecvGlobalValue.GetValidPeriodItem(300080091))
        {
            m_transGroupEvent.gameObject.SetActive(true);
            StartCoroutine(GuildWarRewardTimer());
        }
        
        else
        {
            m_transGroupEvent.gameObject.SetActive(false);
            // Clears any countdown text left from an earlier refresh.
            guildwarRewardLabel.text = string.Empty;
        }
        
        //친구
        CheckFriend();
        
        // Guild dungeons have no life cost, so the cost text and sprite are blanked and the guild
        // start label is shown.
        if( GameFramework.Instance.IsGuildDungeon )
        {
            GameUtil.SetLabelText(m_labelCostValue, string.Empty);
            costSpriteChange(string.Empty);
            GameUtil.SetActive(m_LabelDefault.gameObject, false);
            GameUtil.SetActive(m_LabelGuild.gameObject, true);

            // 스테이지 타이틀을 보정해준다.
            StageData _stage;
            if (UIPanel_StageInfo.instance != null &&
                GameFramework.Instance._StageTable.GetData(UIPanel_StageInfo.instance.rewardData.stageNo, out _stage))
            {
                // The title is a difficulty colour prefix followed by the stage's sprite string.
                string difficultyText = GameUtil.GetStageDifficultyColor((DungeonDifficulty)_stage.iStageDifficulty) + _stage.SpriteString;
                GameUtil.SetLabelText(m_labelStageTitle, difficultyText);
            }
        }
        else
        {
            GameUtil.SetActive(m_LabelDefault.gameObject, true);
            GameUtil.SetActive(m_LabelGuild.gameObject, false);

            // 스테이지 타이틀을 보정해준다.
            StageData _stage;
            if (UIPanel_StageInfo.instance != null &&
                GameFramework.Instance._StageTable.GetData(UIPanel_StageInfo.instance.rewardData.stageNo, out _stage))
            {
                string difficultyText = GameUtil.GetStageDifficultyColor((DungeonDifficulty)_stage.iStageDifficulty) + _stage.SpriteString;
                GameUtil.SetLabelText(m_labelStageTitle, difficultyText);
                
                // cost label 및 icon을 보정한다.
                RewardData rewardTableData;
                // The reward row is found by stage number; e.g. a life cost of 1500 shows as
                // "x1,500" under comma grouping.
                if( GameFramework.Instance._RewardTable.GetData(_stage.StageNo, out rewardTableData) )
                {
                    GameUtil.SetLabelText(m_labelCostValue, "x" + rewardTableData.life.ToString("N0"));
                }

                string costType = string.Empty;

                // Maps dungeon types to a cost category; an unlisted type leaves the string empty,
                // which blanks the cost sprite.
                switch (_stage.dungeonType)
                {
                    case DungeonType.Normal:        costType = "NormalDungeon"; break;
                    case DungeonType.Special_Coin:  costType = "SpecialDungeon"; break;
                    case DungeonType.Special_NPC:   costType = "SpecialDungeon"; break;
                    case DungeonType.Special_GOLD:  costType = "SpecialDungeon"; break;
                    case DungeonType.Special_EXP:   costType = "SpecialDungeon"; break;
                    case DungeonType.Special_STONE_FIRE: costType = "SpecialDungeon"; break;
                    case DungeonType.Special_STONE_WATER:   costType = "SpecialDungeon"; break;
                    case DungeonType.Special_STONE_WIND:   costType = "SpecialDungeon"; break;
                    case DungeonType.Evolution:     costType = "NormalDungeon"; break;
                }

                costSpriteChange(costType);
            }
        }
    }

    /// <summary>
    /// Maps a category name to a sprite; any other string, including empty, sets an empty sprite
    /// name.
    /// </summary>
    void costSpriteChange(string costType)
    {
        string spriteName = string.Empty;
        switch (costType)
        {
            case "NormalDungeon":   spriteName = ("icon_revival_001"); break;
            case "SpecialDungeon":  spriteName = ("icon_Jewelry_001"); break;
            case "PVP":             spriteName = ("Icon49"); break;
            case "Garnet":          spriteName = ("icon_garnet_001"); break;
        }
        m_spriteCost.spriteName = spriteName;
    }

    /// <summary>
    /// 길드 전쟁 보상 남은 시간 타이머
    /// </summary>
    /// <returns></returns>
    IEnumerator GuildWarRewardTimer()
    {
        // Localized format with two slots, the larger and the smaller time unit.
        string format = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_GUILDWAR_REWARD_BUFF);
        string message = string.Empty;

        //제한시간 "20XX-XX-XX:XX:XX:XX"
        System.DateTime expireTime = System.DateTime.Parse(RecvGlobalValue.g_listRecvPeriodItems[300080091].strEndTime);

        AccessoryData accessoryData;
        // Without the accessory row the coroutine ends at once and the label is not updated.
        if (GameFramework.Instance._AccessoryTable.GetData(300080091, out accessoryData))
        {
            // Repeats once per second until the expiry branch breaks out.
            while (true)
            {
                //남은 시간이 있을 경우
                if (expireTime.CompareTo(GlobalUtils.GetNowTime(false)) == 1)
                {
                    // Remaining time, recomputed each tick from the current clock.
                    System.TimeSpan endTime = expireTime - GlobalUtils.GetNowTime(false);

                    //길드 버프 등급 Enable
                    if (GuildRewardBuff.ContainsKey(27))
                    {
                        GuildRewardBuff[27] = true;
                    }


                    if (GuildRewardBuff.ContainsKey(28))
                    {
                        GuildRewardBuff[28] = true;
                    }

                    if (GuildRewardBuff.ContainsKey(29))
                    {
                        GuildRewardBuff[29] = true;
                    }

                    if (GuildRewardBuff.ContainsKey(34))
                    {
                        GuildRewardBuff[34] = true;
                    }

                    string m_firstTime = string.Empty;
                    string m_lastTime = string.Empty;
                    // Example: 2 days 5 hours shows days and hours; 3 hours 20 minutes shows hours
                    // and minutes; 45 minutes 10 seconds shows minutes and seconds.
                    if (endTime.Days > 0)
                    {
                        m_firstTime = endTime.Days.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS);
                        m_lastTime = endTime.Hours.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS);
                    }
                    else
                    {
                        if (endTime.Hours > 0)
                        {
                            m_firstTime = endTime.Hours.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS);
                            m_lastTime = endTime.Minutes.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES);
                        }
                        else
                        {
                            m_firstTime = endTime.Minutes.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES);
                            m_lastTime = endTime.Seconds.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
                        }
                    }
                    message = string.Format(format, m_firstTime, m_lastTime);
                    // GetLineFeed is applied to the formatted message before it goes on the label.
                    guildwarRewardLabel.text = GameUtil.GetLineFeed(message);
                }
                //아니면
                else
                {
                    // On expiry each registered slot redraws first, before the flags below are set
                    // false.
                    if (GuildRewardItemObjectList.Count > 0)
                    {
                        foreach (KeyValuePair<int, GameObject> gratingList in GuildRewardItemObjectList)
                        {
                            ConsumeItem buffItem = gratingList.Value.GetComponent<ConsumeItem>();
                            if (buffItem != null)
                            {
                                buffItem.UpdateUI();
                            }
                        }
                    }

                    //길드 버프 등급 Disable
                    if (GuildRewardBuff.ContainsKey(27))
                    {
                        GuildRewardBuff[27] = false;
                    }


                    if (GuildRewardBuff.ContainsKey(28))
                    {
                        GuildRewardBuff[28] = false;
                    }

                    if (GuildRewardBuff.ContainsKey(29))
                    {
                        GuildRewardBuff[29] = false;
                    }

                    if (GuildRewardBuff.ContainsKey(34))
                    {
                        GuildRewardBuff[34] = false;
                    }

                    // The registrations are dropped, the label emptied, and the break ends the
                    // coroutine.
                    GuildRewardItemObjectList.Clear();
                    guildwarRewardLabel.text = string.Empty;
                    break;
                }

                // Waits one second between ticks.
                yield return new WaitForSeconds(1f);
            }
        }
    }

    /// <summary>
    /// 친구 확인
    /// </summary>
    void CheckFriend()
    {
        // Friends are loaded first when not yet loaded, with setFriendForParty as the callback;
        // otherwise the list is built at once.
        if (!RecvGlobalValue.g_bKakaoFriendLoad)
            FriendLoad.FriendLoadAll(0, setFriendForParty);
        else
            setFriendForParty(0);
    }
    
    /// <summary>
    /// 파트너 선택 - 친구
    /// </summary>
    /// <param name="dummy"></param>
    void setFriendForParty(int dummy = 0)
    {
        // Unity reports a destroyed component as equal to null, so a late friend-load callback
        // returns here without touching freed objects.
        if (this == null)
        {
            return;
        }

        //friends를 생성해줌
        if (friends.Count > 0)
        {
            // Clears the list before refilling it from the global friend data.
            friends.Clear();
        }

        //item clear
        while (friendList.childCount > 0)
        {
            // The immediate variant removes the child at once, so childCount drops and the loop
            // ends; a deferred destroy would leave the count unchanged within this frame.
            Object.DestroyImmediate(friendList.GetChild(0).gameObject);
        }

        // Local target for tutorial steps; it is separate from the public selectFriend field.
        Transform selectFriend = null;
        
        List<RecvFriendData> nonSelected = new List<RecvFriendData>();

        // Only friends with a selected character are listed; those whose last party time has
        // passed go first, those still cooling down go after.
        foreach (KeyValuePair<long, RecvFriendData> valuepair in RecvGlobalValue.g_listGameFriendRecvFriends)
        {
            if (valuepair.Value.selectChar > 0)
            {
                if ((valuepair.Value.lastPartyTime - GlobalUtils.GetNowTime(false)).TotalSeconds < 0)
                {
                    friends.Add(valuepair.Value);
                    
                }
                else
                {
                    nonSelected.Add(valuepair.Value);
                }
            }
        }
        
        // Available friends run from highest level down; cooling-down friends run from earliest
        // party time and are appended after them.
        friends.Sort(CompareByLevel);
        nonSelected.Sort(CompareByTime);
        
        for (int i = 0; i < nonSelected.Count; i++)
        {
            friends.Add(nonSelected[i]);
        }

        nonSelected = null;

        // Starting index for the dummy cards passed to DummyFriend.
        int dummyCount = 0;

        //더미 파트너 카드 먼저 만들어주기
        if (dummyCount < ListItemCount && dummyCount < ListItemCount)
        {
            // The dummy cards are created before real friends, so they occupy the first grid
            // children.
            DummyFriend(dummyCount);
        }

        for (int i = 0; i < friends.Count; i++)
        {
            if (friends[i] != null)
            {
                // Each real friend card is cloned from the prefab, put on the list's layer and
                // parented under it.
                GameObject loadListItem = Instantiate(friendListItem) as GameObject;
                GlobalUtils.SetLayer(loadListItem, friendList.gameObject.layer);
                loadListItem.transform.parent = friendList;
                loadListItem.transform.localScale = Vector3.one;
                FriendItem item = loadListItem.GetComponent<FriendItem>();
                item.data = friends[i];
                item.dialog_friendship = transform;

                item.SetItem(SelectScene.DungeonList, this);

                //이미지 체크
                if (i < 7)
                {
                    item.SendMessage("SetImage");
                }

                dummyCount++;
            }
        }

        // Lets UIGrid lay out the rebuilt cards.
        friendList.GetComponent<UIGrid>().repositionNow = true;

        // This block runs when TutorialStart(ForceInGame_01) returns false, the same condition
        // SetTutorial uses.
        if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
        {
            // Child 0 is the first dummy card; when g_iSelectClass is 1 the second card is used
            // instead.
            selectFriend = friendList.GetChild(0);    //1번 친구 캐릭터

            if (RecvGlobalValue.g_iSelectClass == 1)
            {
                selectFriend = friendList.GetChild(1); //2번 친구
            }
            // The tutorial list must hold at least 13 steps, since steps 10 and 12 are set below.
            List<TutorialProgress> tutorial = DungeonMapPanel.instance.tutorial_guide.tutorialList;
            Transform selectFriend_Spr_Button = GameUtil.FindChildRecursive(selectFriend, "Button_Dungeon");
            if(tutorial != null)
            {
                // Step 10 points at the first item slot and step 12 at the chosen card's
                // Button_Dungeon.
                tutorial[10].button_Background = itemGrid.GetChild(0).gameObject;
                tutorial[12].button_Background = selectFriend_Spr_Button.gameObject;
            }
        }
    }

    /// <summary>
    /// 더미로 만들어주는 파트너 카드
    /// </summary>
    void DummyFriend(int itemcount)
    {
        // Creates cards from itemcount up to ListItemCount; the count check sits after creation,
        // so one card is made even when itemcount starts at or above the limit.
        while (true)
        {
            GameObject loadListItem = Instantiate(friendListItem) as GameObject;

            GlobalUtils.SetLayer(loadListItem, friendList.gameObject.layer);
            loadListItem.transform.parent = friendList;
            loadListItem.transform.localScale = Vector3.one;

            FriendItem item = loadListItem.GetComponent<FriendItem>();
            RecvFriendData recvFriendData = new RecvFriendData();
            // Nickname and dummy name come from consecutive UI string IDs offset by the card
            // index.
            recvFriendData.nickname = StringManager.GetUIString((eUIString)(eUIString.UISTRING_CUT_SCENE_DIALOG_SEND_1 + itemcount));
            // The index plus one picks the switch case below: card 0 is 1, card 1 is 2, card 2 is
            // 3.
            recvFriendData.selectChar = itemcount + 1;
            recvFriendData.Level = 15;
            recvFriendData.imgURL = string.Empty;

            // 100 is the friend type given to these generated cards.
            recvFriendData.friendtype = 100;

            // Each card number gets its own image and delegate NPC table ID, and other numbers
            // fall back to the default case.
            switch (recvFriendData.selectChar)
            {
                case 1:
                {
                    recvFriendData.imgURL = "http://img.gamecdn.example/dummy/Dummy1.png";
                    recvFriendData.delegateNpcTableID = 81656;
                    break;
                }
                case 2:
                {
                    recvFriendData.imgURL = "http://img.gamecdn.example/dummy/Dummy2.png";
                    recvFriendData.delegateNpcTableID = 81646;
                    break;
                }
                case 3:
                {
                    recvFriendData.imgURL = "http://img.gamecdn.example/dummy/Dummy3.png";
                    recvFriendData.delegateNpcTableID = 81586;
                    break;
                }
                default:
                {
                    recvFriendData.imgURL = "http://img.gamecdn.example/dummy/Dummy1.png";
                    recvFriendData.delegateNpcTableID = 81646;
                    break;
                }
            }
            
            // Marks the card as generated and records its index and dummy name.
            recvFriendData.dummyfriend = true;
            recvFriendData.dummyname = StringManager.GetUIString((eUIString)(eUIString.UISTRING_CUT_SCENE_DIALOG_SEND_1 + itemcount));
            recvFriendData.dummyNumber = itemcount;

            // The last request time is stored in PlayerPrefs under the dummy's name; a missing key
            // reads as 0.
            float lastFriendrequestTime = PlayerPrefs.GetFloat(recvFriendData.dummyname);

            // In the tutorial case and when no request was stored, the party time is 1 January
            // 1970, which is already past.
            if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
            {
                recvFriendData.lastPartyTime = new System.DateTime(1970,1,1);
            }
            else if (lastFriendrequestTime == 0)
            {
                // 한번도 요청을 한적이 없다
                recvFriendData.lastPartyTime = new System.DateTime(1970, 1, 1);
            }
            else
            {
                // A stored value is cast from float to a tick count to build the date.
                recvFriendData.lastPartyTime = new System.DateTime((long)lastFriendrequestTime);
            }

            item.data = recvFriendData;
            item.dialog_friendship = transform;

            item.SetItem(SelectScene.DungeonList, this);
            itemcount++;

            // Stops once ListItemCount cards exist, e.g. three cards when starting from 0.
            if (itemcount >= ListItemCount)
                break;
        }
    }

    /// <summary>
    /// Sorts by level from high to low: a level-30 friend comes before a level-20 friend, and equal
    /// levels compare as 0.
    /// </summary>
    private int CompareByLevel(RecvFriendData a, RecvFriendData b)
    {
        if (a.Level > b.Level)
        {
            return -1;
        }
        else if (a.Level < b.Level)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Sorts from earliest party time to latest.
    /// </summary>
    private int CompareByTime(RecvFriendData a, RecvFriendData b)
    {
        return a.lastPartyTime.CompareTo(b.lastPartyTime);
    }

    /// <summary>
    /// Hides the title bar and this panel, then shows the stage info panel again.
    /// </summary>
    public void CloseCallBack()
    {
        PanelTitle.HidePanelTitle();
        gameObject.SetActive(false);
        UIPanel_StageInfo.instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// 튜토리얼 셋팅
    /// </summary>
    void SetTutorial()
    {
        // Forces all four slot buff prefs to 0 whenever TutorialStart(ForceInGame_01) returns
        // false, matching the keys built from "buff_" plus slot indices 0 to 3.
        if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
        {
            PlayerPrefs.SetInt("buff_0", 0);
            PlayerPrefs.SetInt("buff_1", 0);
            PlayerPrefs.SetInt("buff_2", 0);
            PlayerPrefs.SetInt("buff_3", 0);
        }
    }

    /// <summary>
    /// 진화던전 시작 메세지 표시/숨김
    /// </summary>
    /// <param name="_show"></param>
    private void ShowEvolutionDungeonMessage(bool _show)
    {
        // Mirrors visibility into g_bPacketLoad, so a mission reward claim is refused while the
        // prompt is open.
        RecvGlobalValue.g_bPacketLoad = _show;
        m_transGroupEvolutionMessage.gameObject.SetActive(_show);
        if (_show)
        {
            string UIString = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_EVOLUTION_COST_INFO_MESSAGE);

            // 쟘으로 많이 필요하다.
            string Message = string.Format(UIString, GameUtil.GetEvolutionDungeonGarnetCostCount());

            // GetLineFeed is applied to the formatted message before it goes on the label.
            m_labelEvolutionMessage.text = GameUtil.GetLineFeed(Message);
        }
    }

    /// <summary>
    /// 진화던전 입장 버튼 눌렸을 때
    /// </summary>
    private void OnButtonEvolutionDungeonStart()
    {
        // Closing the prompt first also clears g_bPacketLoad before entering.
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        ShowEvolutionDungeonMessage(false);

        // 진화던전 입장
        DungeonStart();
    }

    /// <summary>
    /// 진화던전 입장 취소 버튼 눌렀을 때
    /// </summary>
    private void OnButtonEvolutionDungeonCancel()
    {
        // Cancel only closes the prompt and clears g_bPacketLoad; no start occurs.
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        ShowEvolutionDungeonMessage(false);
    }

    /// <summary>
    /// 스테이지 미션 보상 설명
    /// </summary>
    private void OnButtonStageMissionRewardHelp()
    {
        // The help panel is made only when a prefab is assigned.
        if (m_PanelStageMissionReward != null)
        {
            // Each click clones a new copy, parented under this panel on the UI_Tutorial layer.
            GameObject panelStageMissionReward = (GameObject)Instantiate(m_PanelStageMissionReward.gameObject);
            GlobalUtils.SetLayer(panelStageMissionReward, LayerMask.NameToLayer("UI_Tutorial"));
            Transform tf = panelStageMissionReward.transform;
            tf.parent = transform;
            tf.localScale = Vector3.one;
            tf.GetComponent<PanelStageMissionReward>().SetIsOpenCrystal(false);
            // Uses nStageDifficulty from the last setStageMissionReward; it stays 0 if that never
            // reached the normal-dungeon branch.
            tf.GetComponent<PanelStageMissionReward>().UpdateCategoryUI((StageCategoryType)nStageDifficulty);
        }
    }

    // 명칭 정리
    void SetLabelString()
    {
        // Sets fixed localized text on the panel's static labels, resolved by hierarchy path on
        // each call.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Item/Label_Title"),                        StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_NEED_ITEM));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_FriendList/Label_Title"),                  StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_FRIEND_LIST));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GoToDungeon/UILabel_Default"),            StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_START));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GoToDungeon/UILabel_Guild"),              StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_START));
        // The evolution prompt's OK label uses BUTTON4 and its cancel label BUTTON5, the same
        // strings the start balloon uses.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_transGroupEvolutionMessage, "Button_Ok/Label"),            StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_transGroupEvolutionMessage, "Button_Cancel/Label"),        StringManager.GetUIString(eUIString.UISTRING_BUTTON5));
        // The active and inactive labels of the claim button get the same text.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_StageMissionReward/Button_GetReward/Label_Active"),   StringManager.GetUIString(eUIString.UISTRING_CUT_SCENE_GET_REWARD));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_StageMissionReward/Button_GetReward/Label_Inactive"), StringManager.GetUIString(eUIString.UISTRING_CUT_SCENE_GET_REWARD));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_FriendList/Label_FriendNotice"),            StringManager.GetUIString(eUIString.UISTRING_DUNGEONMAP_FRIEND_NOTICE));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_transGroupEvent, "Label_BuffEvent"),                       StringManager.GetUIString(eUIString.UISTRING_GUILD_INVITE_HELP));

        // Each tab gets one string on all its labels.
        SetMultiLabelSetting(GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Tab/Tab_NormalItem"), StringManager.GetUIString(eUIString.UISTRING_DUNGEON_READY_NEED_ITEM));
        SetMultiLabelSetting(GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Tab/Tab_GuildItem"), StringManager.GetUIString(eUIString.UISTRING_GUILD_POPUP_BUFF));

        GameUtil.SetLabelText(Label_GuildNotRegister,  StringManager.GetUIString(eUIString.UISTRING_GUILD_GBUFF_NONBUFF));
    }

    /// <summary>
    /// Passing true includes inactive children, so labels in a tab's hidden state get the text as
    /// well.
    /// </summary>
    void SetMultiLabelSetting(Transform target, string str)
    {
        UILabel[] labelList = target.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labelList.Length; i++)
        {
            GameUtil.SetLabelText(labelList[i], str);
        }
    }
}
