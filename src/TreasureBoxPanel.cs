/*
 * Runs the treasure box reward panel. When a box timer allows it, the panel requests the reward
 * from the server, plays an opening effect with a reward card, adds currency rewards to the
 * locally cached user data, and then shows a result view with one or two buttons. Otherwise it
 * shows a countdown that refreshes once per second. Awake caches child widgets by name and must
 * run before UpdateUI, which is the entry point. Send_Packet_Treasure hands Recv_Packet_Treasure
 * to the packet module, and on success that handler starts ShowGetItemEffect, which picks one of
 * three reward builders and finishes in ItemGetCompleteCallBack. The builders leave their results
 * in shared fields (atlas and sprite names, log values, pointType, GotoFun) that the effect
 * coroutine, the completion step and OnGoto read later.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public class TreasureBoxPanel : MonoBehaviour
{
    /// <summary>
    /// Atlas used for the card icon and the result icon of item and currency rewards; NPC rewards
    /// put NPCAtlas on the result icon instead.
    /// </summary>
    public UIAtlas ItemAtlas;
    public UIAtlas NPCAtlas;
    public Transform OpenEffectForLottery;
    /// <summary>
    /// Particle prefab spawned under Group_GetEffect when the box opens; ShowGetItemEffect waits
    /// until the spawned instance is gone before it shows the result view.
    /// </summary>
    public Transform OpenEffect;
    /// <summary>
    /// Card prefabs cloned under Group_ItemPos during the opening effect: npcCardObject for NPC
    /// rewards, itemCardObject (through SetItemReward) for every other reward.
    /// </summary>
    public Transform npcCardObject;
    public Transform itemCardObject;

    /// <summary>
    /// Seconds that ShowGetItemEffect waits after spawning OpenEffect before it builds the reward
    /// card and applies the reward.
    /// </summary>
    public float rewardItemShowStartDelay;


    /// <summary>
    /// 아이템 선택창에 대한 표현 그룹 
    /// </summary>
    private Transform Group_ItemSelect;
    private UILabel select_Caption;
    private UISprite select_ItemIcon;
    private UISprite select_ItemGrade;
    private UILabel select_ItemName;

    /// <summary>
    /// 시간
    /// </summary>
    private Transform Group_NotEnoughTime;
    private UILabel Label_remainTime;

    /// <summary>
    /// 획득연출
    /// </summary>
    private Transform Group_GetEffect;
    private Transform Group_ItemPos;
    /// <summary>
    /// Scale tween on Group_ItemPos, restarted from its beginning each time a reward card is built;
    /// UpdateUI zeroes the group's scale beforehand.
    /// </summary>
    private TweenScale Base_Tween_Scale;

    /// 선택된 보물상자 
    private TreasureBoxTimer currTreasureBox;

    /// <summary>
    /// 버튼
    /// </summary>
    private Transform Group_OneButton;
    /// <summary>
    /// Children of Group_ItemSelect; ShowButtonGroup and SetButtonGroup switch one of them on for
    /// the result view, and SetUILabel localizes their button labels, so Awake must find them
    /// before calling it.
    /// </summary>
    private Transform Group_TwoButton;


    /// <summary>
    /// Action for the result view's goto button, set by the reward builders and run at most once by
    /// OnGoto, which then clears it; Gold and ordinary item rewards don't set it, so it keeps
    /// whatever value it already had.
    /// </summary>
    private CallbackFun GotoFun;
    private int TreasureID = -1;
    private UILabel Label_Get_Reward;
    /// <summary>
    /// PointType.Count marks that no top-menu icon animation is pending; rewardSetOther sets a real
    /// type for jewel, gold, life and special point rewards, and SetItemSelectGroup plays that
    /// animation and resets the value.
    /// </summary>
    private PointType pointType = PointType.Count;
    /// <summary>
    /// Filled by RemainTimer with the server's current set order and the daily open limit from the
    /// global table, which falls back to 5.
    /// </summary>
    private int currentSetOrder = 0;
    private int maxOpenCount = -1;

    /// <summary>
    /// 획득 아이템 정보
    /// </summary>
    private uint itemIdLog = 0;
    /// <summary>
    /// Values passed to MarbleLog_TreasureTake once a reward is built; item and NPC rewards
    /// overwrite the ID and count, while the cash type and value are set only by rewardSetOther and
    /// otherwise keep what an earlier reward left.
    /// </summary>
    private int itemCntLog = 0;
    private CashUseType getCashUseType;
    private int iGetValue;

    /// <summary>
    /// 아이템 프리팹 정보 
    /// </summary>
    private UIAtlas m_itemaAtlas = null;
    /// <summary>
    /// Icon and grade atlas and sprite chosen by the reward builder, copied onto select_ItemIcon
    /// and select_ItemGrade after the opening effect ends; GetItemName holds the color-tagged name
    /// shown on the card.
    /// </summary>
    private UIAtlas m_gradeAtlas = null;
    private string m_iconSprite = string.Empty;
    private string m_gradeSprite = string.Empty;
    private string GetItemName = string.Empty;

    // Init
    void Awake()
    {
        // Child lookups use exact names; if a child is renamed, FindChild returns null and the
        // chained GetComponent throws, so the prefab hierarchy and these strings must match.
        Group_ItemSelect = transform.FindChild("Group_ItemSelect");
        select_Caption = Group_ItemSelect.FindChild("Label_Caption").GetComponent<UILabel>();
        select_ItemIcon = Group_ItemSelect.FindChild("Sprite_Item").GetComponent<UISprite>();
        select_ItemGrade = Group_ItemSelect.FindChild("Sprite_Grade").GetComponent<UISprite>();
        select_ItemName = Group_ItemSelect.FindChild("Label_ItemName").GetComponent<UILabel>();

        Group_NotEnoughTime = transform.FindChild("Group_NotEnoughTime");
        Label_remainTime = Group_NotEnoughTime.FindChild("Label_RemainTime").GetComponent<UILabel>();


        Group_GetEffect = transform.FindChild("Group_GetEffect");
        Group_ItemPos = transform.FindChild("Group_ItemPos");
        Base_Tween_Scale = Group_ItemPos.GetComponent<TweenScale>();


        // 초기에는 획득 연출, 아이템 위치를 비활성화 시킨다.
        Group_GetEffect.gameObject.SetActive(false);
        Group_ItemPos.gameObject.SetActive(false);

        Group_OneButton = Group_ItemSelect.FindChild("Group_OneButton");
        Group_TwoButton = Group_ItemSelect.FindChild("Group_TwoButton");



        // Found by a recursive search rather than a direct child lookup; it stays hidden until the
        // opening effect starts.
        Label_Get_Reward = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Get_Reward");
        Label_Get_Reward.gameObject.SetActive(false);

        // Must stay after the button groups and Label_Get_Reward are assigned, because it writes
        // localized text into labels under them.
        SetUILabel();
    }


    // Use this for initialization
    void Start()
    {
        // Registers this panel's GameObject with GameFramework, whose Panel_close is what
        // OnButtonClose later calls.
        GameFramework.Instance.Panel_add(this.gameObject);
    }


    /// <summary>
    /// 현재 보물 상자 정보를 토대로 UI 정보를 갱신한다.
    /// </summary>
    /// <param name="timer"></param>
    public void UpdateUI(TreasureBoxTimer timer)
    {
        // Kept for the countdown and for the time-error message, which both read remainTime from
        // it.
        currTreasureBox = timer;

        // The result view stays hidden until ShowGetItemEffect finishes, so the previous reward
        // isn't shown while the new one loads.
        Group_ItemSelect.gameObject.SetActive(false);

        Group_NotEnoughTime.gameObject.SetActive(!timer.enableGet);

        // ItemPos Group 의 Scale을 Zero로 초기화한다.
        Group_ItemPos.localScale = Vector3.zero;

        // Only one of the two paths runs: a ready box sends the reward request, and any other box
        // shows the countdown group.
        if (timer.enableGet == true)
        {
            Send_Packet_Treasure();
        }
        else
        {
            // 남은 시간이 아직 패킷 오라고 떨어지지 않았으면 Timer 를 띄워준다. 아니면 바로 꺼준다
            SetNotEnoughTimeGroup();
        }
    }


    /// <summary>
    /// 보물 상자 아이템 획득 창 
    /// </summary>
    private void SetItemSelectGroup()
    {
        // Flies the currency icon from the reward position to the top menu, but only for rewards
        // that set pointType.
        if (pointType != PointType.Count)
        {
            TopMenuPanel.instance.ShowIconAnimation(pointType, Group_ItemPos.position, true);
        }

        // Resetting pointType to Count keeps a later item reward from replaying this animation;
        // clearing g_bPacketLoad ends the busy state that ShowGetItemEffect set at its start.
        pointType = PointType.Count;
        RecvGlobalValue.g_bPacketLoad = false;

    }


    /// <summary>
    /// 보물 상자 시간 부족시 표현할 그룹 
    /// </summary>
    private void SetNotEnoughTimeGroup()
    {
        
        // Localizes the close button before choosing how to show the remaining time.
        UILabel Label_close = GameUtil.FindChildRecursiveType<UILabel>(Group_NotEnoughTime, "Button_Close/Label");
        GameUtil.SetLabelText(Label_close, StringManager.GetUIString(eUIString.UISTRING_BUTTON7));
        

        // When the label is present, the countdown coroutine keeps it updated every second.
        if ((Label_remainTime != null) == true)
        {
            // 남은 시간 코루틴 시작 
            StartCoroutine(RemainTimer());
        }
        else
        {

            // 남은 시간이 UI에 없어서 패킷을 보낼 수 없습니다.
            string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_TREASUREBOX_ERROR_3);

            if (Label_remainTime != null) {  
                int hours = currTreasureBox.remainTime.Hours;
                string tempMsg = string.Format(message, hours.ToString());
                Label_remainTime.text = GameUtil.GetLineFeed(tempMsg);
            }
            else{
                GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            }
           

        }
    }


    /// <summary>
    ///  남은 시간에 대한 정보를 출력한다.
    /// </summary>
    /// <returns></returns>
    IEnumerator RemainTimer()
    {
        // The set order and the daily limit are read once when the countdown starts, not on each
        // tick.
        currentSetOrder = RecvGlobalValue.g_RecvTreasureBox.setOrder;
        GlobalData globalData;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_TreasureBox_MaxOpenCountByDay, out globalData))
        {
            maxOpenCount = (int)globalData.Value;
        }
        else
        {
            maxOpenCount = 5;
        }

        string     strformat = string.Empty;
        // Worked example with the fallback limit of 5: set order 1 gives 5 - 1 + 1 = 5, which
        // reaches the limit and selects the GET_OVER message; set order 3 gives 3 and selects the
        // ERROR_3 message. Either one is used as a format string whose only argument is the time
        // text.
        int currentCount = maxOpenCount - currentSetOrder + 1;
        if (currentCount >= maxOpenCount)
        {
            strformat = StringManager.GetGameMessage(eGameMessage.MESSAGE_TREASUREBOX_GET_OVER_1);
        }
        else
        {
            strformat = StringManager.GetGameMessage(eGameMessage.MESSAGE_TREASUREBOX_ERROR_3);
        }

        string message = string.Empty;
        // Loops until the coroutine is stopped or the panel goes away; each pass re-reads
        // remainTime from the timer, so the label follows the live countdown.
        while (true)
        {
            string str_time = string.Empty;
            System.TimeSpan remainTime = currTreasureBox.remainTime;
            if (remainTime.TotalSeconds > 0)
            {
                // Zero hour and minute parts are left out, but seconds always appear; for 1 h 0
                // min 5 s the text is the hours part followed by the seconds part.
                if (remainTime.Hours > 0)
                {
                    str_time += remainTime.Hours.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " ";
                }
                if (remainTime.Minutes > 0)
                {
                    str_time += remainTime.Minutes.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " ";
                }
                str_time += remainTime.Seconds.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
                message = string.Format(strformat, str_time);

                Label_remainTime.text = GameUtil.GetLineFeed(message);
            }
            else
            {
                // Once time runs out, the panel closes through the normal close path instead of
                // updating the label.
                OnButtonClose();
            }

            yield return new WaitForSeconds(1.0f);
        }
    }


    void OnDestroy()
    {
        base.StopCoroutine("RemainTimer");
        // Clears the global loading flag, so a panel destroyed during a request or during the
        // effect doesn't leave the flag set.
        RecvGlobalValue.g_bPacketLoad = false;
    }


    #region Packet Interface


    /// <summary>
    /// 보물 받아오기 요청하기 
    /// 1 정상호출
    /// 3 시간 오류
    /// -100 네트워크 오류
    /// </summary>
    private void Send_Packet_Treasure()
    {
        // Without network mode nothing is sent, and the panel stays open with both the result and
        // countdown groups hidden.
        if (GlobalVersionDefine.g_bIsNetwork == false) return;
        string Packet_name = "Packet_Treasure";

        // The request body is a JSON object holding the user key, user DB and session ID, all
        // taken from global state.
        JSONObject lcJsonBase = new JSONObject();
        lcJsonBase.Add("USERKEY", RecvGlobalValue.g_iUserID);
        lcJsonBase.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        lcJsonBase.Add("SESSION", RecvGlobalValue.g_iSessionID);
        string WEBString = lcJsonBase.ToString();

        WebPacketModule.kInst.SendPacket(Packet_name, WEBString, Recv_Packet_Treasure, null, true,true);
        // Marks a request as in flight and shows the loading icon; Recv_Packet_Treasure clears
        // both as its first step, whatever the result.
        RecvGlobalValue.g_bPacketLoad = true;
        DataLoadingIcon.ShowLoadingIcon(true, -100);

    }

    private void Recv_Packet_Treasure(string packet)
    {
        Debug.Log(packet);
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false, -100);

        // If parsing returns null the reply is ignored, which leaves the panel open with nothing
        // shown.
        JSONObject Root = JSONObject.Parse(packet);
        if (Root != null)
        {
            int result = (int)Root.GetNumber("result");

            // 1 정상
            if (result == 1)
            {
                // Flags the treasure box state for reload now that an opening has been used.
                RecvGlobalValue.g_RecvTreasureBox.needLoad = true;

                TreasureRewardInfo info = new TreasureRewardInfo();

                // npc_result is optional; when it is missing, the reward is treated as a non-NPC
                // reward and rewardvalue is read instead of the NPC fields.
                if (Root.ContainsKey("npc_result"))
                {
                    info.isNpcReward = Root.GetBoolean("npc_result");
                }
                else
                {
                    info.isNpcReward = false;
                }
                info.type = (CashUseType)(int)Root.GetNumber("rewardtype");
                if (info.isNpcReward == false)
                {
                    info.typeValue = (int)Root.GetNumber("rewardvalue");
                }
                else
                {
                    info.npclevel = (int)Root.GetNumber("npclevel");
                    info.skilllevel = (int)Root.GetNumber("skilllevel");
                    info.npcid = (int)Root.GetNumber("npcid");
                    // The passive skill list is created only when the first element is added, so
                    // it stays null when the array is empty.
                    JSONArray psvskilllevel = Root.GetArray("psvskilllevel");
                    foreach (JSONValue skillLevel in psvskilllevel)
                    {
                        if (info.psvskilllevels == null)
                        {
                            info.psvskilllevels = new System.Collections.Generic.List<int>();
                        }
                        int num = (int)skillLevel.Number;
                        info.psvskilllevels.Add(num);
                    }
                }

                // The coroutine runs synchronously up to its first wait, so the opening effect has
                // already started before the mission counts below are updated.
                StartCoroutine(ShowGetItemEffect(info));

                // 보물을 획득한 총 횟수를 체크한다.
                foreach (var Data in RecvGlobalValue.g_dicMissionInputData)
                {
                    if (Data.Value.tableData.missionType == eMissionType.Mission_TreasureOpen)
                    {
                        Data.Value.TypeCount++;
                        if (Data.Value.TypeCount >= Data.Value.tableData.TypeValue)
                        {
                            if (Data.Value.missionState == MissionState.Accept)
                            {
                                Data.Value.missionState = MissionState.GettingReward;
                                Data.Value.TypeCount = Data.Value.tableData.TypeValue;
                                CutScene.MissionFinishQueuing(Data.Value);
                                RecvGlobalValue.g_bNeedMissionSelect = true;
                            }
                        }
                    }
                }
            }
                // 3 시간 오류 
            else if (result == 3)
            {
                // Shows the time error with the hours left and closes the panel immediately; OK on
                // the message box also calls OnButtonClose.
                DynamicUIManager.ShowMessageBox(string.Format(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_TREASUREBOX_ERROR_3), currTreasureBox.remainTime.Hours.ToString()), eMessageBox.MSG_TYPE_OK, OnButtonClose);
                OnButtonClose();
            }

                // 10 보물상자 950 번지 이상 지급 에러! 
            else if (result == 10)
            {
                // Unlike result 3, this case closes the panel only through the message box
                // callback.
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_TREASUREBOX_ERROR_10, eMessageBox.MSG_TYPE_OK, OnButtonClose);
            }
            else if (result == 20)
            {
                string okButton = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string cancelButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
                string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TREASUREBOX_ERROR_20);

                // Offers a shop trip through GotoShop; the other button hides the balloon and
                // closes the panel through RecvExceptionBallonCloseCallBack. Result 30 uses the
                // same buttons with its own message.
                DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(msg), okButton, cancelButton, GotoShop, RecvExceptionBallonCloseCallBack);

            }
            else if (result == 30)
            {
                string okButton = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string cancelButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
                string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TREASUREBOX_ERROR_30);

                DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(msg), okButton, cancelButton, GotoShop, RecvExceptionBallonCloseCallBack);
            }
            else if (result == 98)
            {       
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE20, eMessageBox.MSG_TYPE_OK, OnButtonClose);
            }

                // -1 정상적인 시간이 되지 않아서 패킷을 수행할 수  없는경우 
            else if (result == -1)
            {
                // Results -1 and -100 go to the framework's exception handling, and -100 passes
                // MESSAGE_NEW_CONNECT; codes not handled here change nothing beyond the loading
                // state already cleared.
                GameFramework.Instance.ExceptionCall();
            }
                // -100 연결 오류 
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
        }
    }

    private void RecvExceptionBallonCloseCallBack()
    {
        // The balloon is hidden before the panel closes, so it doesn't stay on screen after the
        // panel is gone.
        DynamicBallonMsg.HideBallonBox();
        OnButtonClose();
    }

    /// <summary>
    /// 최종적으로 아이템 정보를 보여주는 부분이 끝나면 패킷 수행이 끝난 것으로 본다.
    /// </summary>
    private void ItemGetCompleteCallBack()
    {
        // Sets the reload flag again at the end of the effect, after the reward has been applied
        // locally.
        RecvGlobalValue.g_RecvTreasureBox.needLoad = true;
        // 게임씬에 있을 경우 보물 상자를 보여주기 위해서 여는 GameStart 전에만 가능 
        if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
        {
            SceneMain.instance.Send_Packet_TreasureSel(true);
        }
        // Runs last, so the icon animation and the loading-flag reset happen after the result view
        // is active.
        SetItemSelectGroup();
    }
    #endregion



    #region UI Evnet handler


    private void OnButtonSelect()
    {
        // The select button only closes the panel; the reward was already applied when the reply
        // arrived.
        OnButtonClose();
    }


    private void OnButtonOpen()
    {

    }


    private void OnButtonClose()
    {
        // Every close path, including timeouts and errors, plays the click sound before calling
        // Panel_close with an empty name and PanelType.None.
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// Fills in and shows an NPC card for NPC rewards. If the NPC or its unique data is missing it
    /// stops early, and the logs and icon fields then keep their earlier values. ShowGetItemEffect
    /// calls this when the reward is flagged as an NPC reward.
    /// </summary>
    private IEnumerator rewardSetNpcAndLottery(TreasureRewardInfo info)
    {
        NPCData npc;

        if (GameFramework.Instance._NPCTable.GetDataFromTableID(info.npcid, out npc) == false)
        {
            yield break;
        }

        NpcUniqueData data = NPCUtil.GetNpcUniqueData(npc.iUnique);
        if (data == null)
        {
            yield break;
        }
        // The log ID is the NPC's table ID with a count of one, replacing the count that
        // ShowGetItemEffect set from typeValue.
        itemIdLog = (uint)npc.iTableID;
        itemCntLog = 1;

        GetItemName = NameStringTable.GetNameString(npc.iNameCode);

        // The card is parented to Group_ItemPos with zero local position and unit scale on the
        // group's layer, so it follows the group's tween; ShowGetItemEffect destroys it after the
        // effect.
        GameObject npcCard = (GameObject)GameObject.Instantiate(npcCardObject.gameObject);
        GlobalUtils.SetLayer(npcCard, Group_ItemPos.gameObject.layer);
        npcCard.transform.parent = Group_ItemPos;
        npcCard.transform.localPosition = Vector3.zero;
        npcCard.transform.localScale = Vector3.one;

        NPCCard m_card = npcCard.GetComponent<NPCCard>();
        if (m_card == null)
        {
            // Adds the component when the prefab lacks it, so the card can still be configured
            // below.
            m_card = npcCard.AddComponent<NPCCard>();
        }

        // Apart from table data, the key takes its level, skill levels and grade from the server
        // reply; EXP, enchant and the flags are fixed at zero or false.
        CharKey charKey = new CharKey();
        charKey.genericID = -1;
        charKey.TableID = npc.iTableID;
        charKey.iLevel = info.npclevel;


        int firstGradeMaxLevelIndex = (int)GlobalContentsDefine.GLOBAL_FirstGrade_MaxLevel;


        GlobalData MaxLevel;
        // The max level comes from the global entry offset by grade from the first-grade entry:
        // grade 1 reads GLOBAL_FirstGrade_MaxLevel itself, and grade 3 reads the entry two after
        // it. A missing entry falls back to 30.
        if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)(firstGradeMaxLevelIndex + npc.iGrade - 1), out MaxLevel))
        {
            charKey.maxLevel = (int)MaxLevel.Value;
        }
        else
        {
            charKey.maxLevel = 30;
        }

        charKey.skillLevel = info.skilllevel;
        charKey.passiveSkillLevel.AddRange(info.psvskilllevels);
        charKey.grade = npc.iGrade;
        charKey.attribute = data.ePropertyType;


        charKey.EXP = 0;
        charKey.enchant = 0;
        charKey.bMain = false;
        charKey.isNew = false;

        // Looks the NPC up again by the key's table ID to turn the skill level into an active
        // skill table ID; a non-positive ID means no skill is equipped.
        if (charKey.TableID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npc))
        {
            int skillTableID = GameUtil.GetSkillTableIDFromSkillLevel(npc.ActiveSkillID, charKey.skillLevel, npc.iTableID);
            if (skillTableID > 0)
            {
                charKey.equipSkills.Add(skillTableID);
            }
        }

        m_card.charKey = charKey;
        m_card.EnableTooltip(false);

        m_card.UpdateUI();

        // Only the icon atlas is replaced here; m_gradeAtlas keeps its earlier value, while the
        // grade sprite becomes the small icon for the NPC's attribute.
        m_itemaAtlas = NPCAtlas;
        m_iconSprite = npc.GetPrefabs(0);
        m_gradeSprite = TypeUtil.GetPropertySpriteSmall(charKey.attribute);

        ServiceManager.kInst.MarbleLog_NpcTake(charKey, 6);
    }

    private void rewardSetOther(TreasureRewardInfo info)
    {
        int tempGrade = 1;
        string itemName = string.Empty;
        string itemCaption = string.Empty;
        string sprite = string.Empty;

        // This is the only builder that sets the cash type and value passed to the treasure log.
        getCashUseType = info.type;
        iGetValue = info.typeValue;

        // Each case adds the amount to the matching cached user value and picks the icon sprite,
        // name, caption and goto action. Lottery adds nothing locally and only lights the mail
        // icon, Gold sets no goto action, and any other type leaves the names and sprite empty.
        switch (info.type)
        {
            case CashUseType.Juwel:
                sprite = "Garnet_1";
                RecvGlobalValue.g_kRecvUserData.iJuwel += info.typeValue;
                TopMenuPanel.UpdateUI();
                pointType = PointType.Juwel;
                itemName = StringManager.GetUIString(eUIString.UISTRING_TREASURE_PANEL_JUWEL);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_RUBY_INFO);
                GotoFun = GotoRubyShop;
                break;
            case CashUseType.Gold:
                sprite = "Gold_1";
                RecvGlobalValue.g_kRecvUserData.iGold += info.typeValue;
                TopMenuPanel.UpdateUI();
                pointType = PointType.Gold;
                itemName = StringManager.GetUIString(eUIString.UISTRING_TREASURE_PANEL_GOLD);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_GOLD_INFO);
                break;
            case CashUseType.Life:
                sprite = "Dagger_1";
                RecvGlobalValue.g_kRecvUserData.iLifeCount += info.typeValue;
                pointType = PointType.Life;
                TopMenuPanel.instance.ResetLifeTimer();
                itemName = StringManager.GetUIString(eUIString.UISTRING_TREASURE_PANEL_LIFE);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_DAGGER_INFO);
                GotoFun = GotoDungeon;
                break;
            case CashUseType.Lottery:
                sprite = "Shop_Icon2";
                itemName = StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_LOTTERY);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_LOTTERY_INFO);
                TopMenuPanel.ShowMailNewIcon(true);
                GotoFun = GotoMail;
                break;
            case CashUseType.PVPPoint:
                sprite = "Shop_Icon57";
                // PVP points are added into slot 5 of g_PVPInfo instead of user data, and the top
                // menu isn't refreshed for them.
                RecvGlobalValue.g_PVPInfo[5] += info.typeValue;
                itemName = StringManager.GetUIString(eUIString.UISTRING_TREASURE_PANEL_PVPPOINT);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_AXE_INFO);
                GotoFun = GotoChallenge;
                break;
            case CashUseType.SpecialPoint:
                sprite = "Ticket_1";
                RecvGlobalValue.g_kRecvUserData.iSpecialPoint += info.typeValue;
                TopMenuPanel.UpdateUI();
                pointType = PointType.SpecialPoint;
                itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_11);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_ETHER_INFO);
                GotoFun = GotoSpecialDungeon;
                break;
            case CashUseType.Friend:
                sprite = "friend_ship_icon2";
                RecvGlobalValue.g_kRecvUserData.iFriendPoint += info.typeValue;
                TopMenuPanel.UpdateUI();
                itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15);
                itemCaption = StringManager.GetUIString(eUIString.UISTRING_TREASURE_FRIENDSHIP_INFO);
                GotoFun = GotoRubyShop;
                break;
        }

        // Gold gets the single-button group, which per SetUILabel holds only the select button;
        // every other type gets the two-button group.
        ShowButtonGroup(info.type);

        // Lottery names carry no amount. Example: Gold 1500 gives the card name "name 1,500"
        // inside the grade color tag closed by "[-]" (N0 adds group separators for the current
        // culture), and the caption is built from the GET_CAPTION format.
        if (info.type == CashUseType.Lottery)
        {
            GetItemName = GameUtil.GetItemGradeColorForNGUILabel(tempGrade) + itemName + "[-]";
        }
        else
        {
            this.GetItemName = GameUtil.GetItemGradeColorForNGUILabel(tempGrade) + itemName + " " + info.typeValue.ToString("N0") + "[-]";
            itemName = itemName + " " + info.typeValue.ToString("N0");
        }

        if (info.type == CashUseType.Lottery)
        {
            select_Caption.text = itemName;
            select_ItemName.text = GameUtil.GetLineFeed(itemCaption);
        }
        else
        {
            select_Caption.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_GET_CAPTION), itemName);
            select_ItemName.text = GameUtil.GetLineFeed(itemCaption);
        }

        // tempGrade stays 1 for every currency reward, so both the card and the result view use
        // the grade-1 frame.
        SetItemReward(ItemAtlas, sprite, GameUtil.GetItemGradeSprite(tempGrade), this.GetItemName);
        m_itemaAtlas = ItemAtlas;
        m_gradeAtlas = ItemAtlas;
        m_iconSprite = sprite;
        m_gradeSprite = GameUtil.GetItemGradeSprite(tempGrade);
    }

    private void rewardSetItem(TreasureRewardInfo info)
    {
        int tempGrade = 1;
        string itemName = string.Empty;
        string sprite = string.Empty;


        // The table is chosen from the reward ID itself; an ID found in no table, or an accessory
        // not flagged as Item, shows its raw number as the name with an empty sprite and grade 1.
        TableType type = GameFramework.Instance.GetTableType((uint)info.typeValue);
        AccessoryData accessoryData = null;
        ArmorData armorData = null;
        WeaponData weaponData = null;

        switch (type)
        {
            case TableType._Accesory:
                if (GameFramework.Instance._AccessoryTable.GetData((uint)info.typeValue, out accessoryData) && accessoryData.CashUseType == CashUseType.Item)
                {
                    itemCntLog = 1;
                    itemIdLog = accessoryData.ID;
                    tempGrade = accessoryData.Grade;
                    itemName = accessoryData.Name;
                    sprite = accessoryData.IconImage;
                }
                else
                {
                    itemName = info.typeValue.ToString();
                }
                break;
            case TableType._Armor:
                if (GameFramework.Instance._ArmorTable.GetData((uint)info.typeValue, out armorData))
                {
                    itemCntLog = 1;
                    itemIdLog = armorData.ID;
                    tempGrade = armorData.Grade;
                    itemName = armorData.Name;
                    sprite = armorData.IconImage;
                }
                else
                {
                    itemName = info.typeValue.ToString();
                }
                break;
            case TableType._Weapon:
                if (GameFramework.Instance._WeaponTable.GetData((uint)info.typeValue, out weaponData))
                {
                    itemCntLog = 1;
                    itemIdLog = weaponData.ID;
                    tempGrade = weaponData.Grade;
                    itemName = weaponData.Name;
                    sprite = weaponData.IconImage;
                }
                else
                {
                    itemName = info.typeValue.ToString();
                }
                break;
            default:
                itemName = info.typeValue.ToString();
                break;
        }

        GetItemName = GameUtil.GetItemGradeColorForNGUILabel(tempGrade) + itemName + "[-]";

        // These three accessory IDs get the enchant caption, the enchant goto action and the
        // two-button group; all other items get the single button and leave both caption labels as
        // an earlier reward set them.
        if (accessoryData != null && (accessoryData.ID == 300070081 || accessoryData.ID == 300070082 || accessoryData.ID == 300070083))
        {
            select_Caption.text = itemName;
            select_ItemName.text = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_TREASURE_ENCHANT_INFO));
            GotoFun = GotoEnchant;

            SetButtonGroup(false);
        }
        else
        {
            SetButtonGroup(true);
        }

        SetItemReward(ItemAtlas, sprite, GameUtil.GetItemGradeSprite(tempGrade), GetItemName);
        m_itemaAtlas = ItemAtlas;
        m_iconSprite = sprite;
        m_gradeAtlas = ItemAtlas;
        m_gradeSprite = GameUtil.GetItemGradeSprite(tempGrade);
    }
    /// <summary>
    /// 보물 상자 안의 내용물을 출력하는 연출 효과 
    /// 내용물의 종류에 따라서 연출에 차이를 둔다.
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    IEnumerator ShowGetItemEffect(TreasureRewardInfo info)
    {
        // Marks the panel busy for the whole effect; SetItemSelectGroup clears this at the end.
        RecvGlobalValue.g_bPacketLoad = true;
        Group_GetEffect.gameObject.SetActive(true);
        Group_ItemPos.gameObject.SetActive(true);

        Transform EffectObject = null;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_REWARD_OPEN, false);
        Label_Get_Reward.gameObject.SetActive(true);

        // The spawned particle is kept so that the coroutine can wait for it to disappear further
        // down.
        EffectObject = ObjectManager.instance.CreateParticle(OpenEffect, Group_GetEffect.position, Quaternion.identity, Group_GetEffect, true, LayerMask.NameToLayer("UI_1"));

        yield return new WaitForSeconds(rewardItemShowStartDelay);

        // The default log count is the raw reward value; the item and NPC builders overwrite it
        // with 1 when their lookups succeed.
        itemCntLog = info.typeValue;
        if (info.isNpcReward)
        {
            // The NPC builder is a coroutine and is waited on here, so the log below sees its
            // values.
            yield return StartCoroutine(rewardSetNpcAndLottery(info));
        }
        else
        switch (info.type)
        {
            case CashUseType.Item:
                rewardSetItem(info);
                break;
            default:
                rewardSetOther(info);
                break;
        }

        // Logged after the builder has run, so the shared log fields hold this reward's values
        // wherever the builder set them.
        ServiceManager.kInst.MarbleLog_TreasureTake(itemIdLog, itemCntLog, getCashUseType, iGetValue, 0);

        RecvGlobalValue.g_bNeedRefreshInfo = true;
        Base_Tween_Scale.ResetToBeginning();
        Base_Tween_Scale.PlayForward();

        // Destroyed Unity objects compare equal to null, so this polls every 0.1 s until the
        // particle is gone.
        while (EffectObject != null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (Group_ItemPos.childCount > 0)
        {
            // DestroyImmediate removes the child at once, so childCount drops on each pass; a
            // deferred Destroy would leave the count unchanged within this loop, and the loop
            // would never end.
            GameObject.DestroyImmediate(Group_ItemPos.GetChild(0).gameObject);
        }

        // Copies the builder's icon and grade choices onto the result view before it is shown.
        select_ItemIcon.atlas = m_itemaAtlas;
        select_ItemIcon.spriteName = m_iconSprite;
        select_ItemGrade.atlas = m_gradeAtlas;
        select_ItemGrade.spriteName = m_gradeSprite;

        Group_GetEffect.gameObject.SetActive(false);
        Label_Get_Reward.gameObject.SetActive(false);
        Group_ItemPos.gameObject.SetActive(false);
        Group_ItemSelect.gameObject.SetActive(true);

        ItemGetCompleteCallBack();
    }

    private void ShowButtonGroup(CashUseType type)
    {
        // Gold turns on the one-button group, and every other cash type turns on the two-button
        // group.
        switch (type)
        {
            case CashUseType.Gold:
                Group_OneButton.gameObject.SetActive(true);
                break;
            default:
                Group_TwoButton.gameObject.SetActive(true);
                break;
        }
    }

    private void SetButtonGroup(bool isOneButton)
    {
        // Counterpart of ShowButtonGroup for item rewards, choosing by flag instead of by cash
        // type.
        if (isOneButton)
        {
            Group_OneButton.gameObject.SetActive(true);
        }
        else
        {
            Group_TwoButton.gameObject.SetActive(true);
        }
    }

    private void GotoShop()
    {
        // g_bIsSceneOut stops repeated taps from starting a second scene change: the first call
        // sets it, and later calls return at once.
        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }
        RecvGlobalValue.g_bIsSceneOut = true;
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        // The reserved category tells SceneShop which category to open: Etc here, Lottery in
        // GotoRubyShop.
        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop", false, false);
    }

    private void GotoRubyShop()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }
        RecvGlobalValue.g_bIsSceneOut = true;
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        SceneShop.reservedCategory = ShopCategoryType.Lottery;
        GameFramework.Instance.GotoScene("SceneShop", false, false);
    }

    private void GotoMail()
    {
        MGDebug.Log(eLogType.System, "GotoMail");
        // These panel-based gotos leave g_bIsSceneOut alone; they open the target panel on
        // SceneMain and then close this one.
        MailPanel.startCategoryType = MailCategoryType.Lottery;
        SceneMain.OpenPanel(PanelType.Mail);
        OnButtonClose();
    }

    private void GotoChallenge()
    {
        MGDebug.Log(eLogType.System, "GotoChallenge");
        ChallengeModePanel.reservedPanel = ChallengeModeType.MAXTYPE;
        SceneMain.OpenPanel(PanelType.ChallengeMode);
        OnButtonClose();
    }

    private void GotoSpecialDungeon()
    {
        if(RecvGlobalValue.g_bIsSceneOut){
            return;
        }
        RecvGlobalValue.g_bIsSceneOut = true;
        // Sets the DungeonMapPanel statics before the scene change; GotoDungeon changes to the
        // same scene without setting them.
        DungeonMapPanel.isArea = false;
        DungeonMapPanel.isReady = false;
        DungeonMapPanel.openSpecialPanel = true;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
    }

    private void GotoDungeon()
    {
        if(RecvGlobalValue.g_bIsSceneOut){
            return;
        }
        RecvGlobalValue.g_bIsSceneOut = true;
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
    }

    private void GotoEnchant()
    {
        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }
        RecvGlobalValue.g_bIsSceneOut = true;
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        // Opens the party status panel on SceneMain; it is chosen only for the three accessory IDs
        // in rewardSetItem.
        SceneMain.OpenPanel(PanelType.PartyStatus);
        OnButtonClose();
    }

    private void OnGoto()
    {
        if (GotoFun != null)
        {
            GotoFun();
            // Clearing GotoFun after the call keeps a second tap from running the action again.
            GotoFun = null;
        }
    }

    #endregion

    #region UI Tween Animation Event
    public void TweenAnimationEnd()
    {

    }
    #endregion

    /// <summary>
    /// 건 / 힘 / 눈 / 방패 아이콘 정보 
    /// </summary>
    /// <param name="_atlas"></param>
    /// <param name="_iconSpriteName"></param>
    /// <param name="_gradeSpriteName"></param>
    /// <param name="_itemName"></param>
    /// <returns></returns>
    private GameObject SetItemReward( UIAtlas _atlas, string _iconSpriteName, string _gradeSpriteName, string _itemName)
    {
        // Clones the item card under Group_ItemPos in the same way as the NPC card; the grade
        // sprite keeps the prefab's atlas, while the icon atlas is replaced.
        GameObject Item_Card = (GameObject)GameObject.Instantiate(itemCardObject.gameObject);
        GlobalUtils.SetLayer(Item_Card, Group_ItemPos.gameObject.layer);
        Item_Card.transform.parent = Group_ItemPos;
        Item_Card.transform.localPosition = Vector3.zero;
        Item_Card.transform.localScale = Vector3.one;

        Transform Card_Object_Trans = Item_Card.transform;

        //Grade 는 Item C / Item B / Item A 
        UISprite Card_Grade = Card_Object_Trans.FindChild("Sprite_Grade").GetComponent<UISprite>();
        Card_Grade.spriteName = _gradeSpriteName;

        UISprite Card_Icon = Card_Object_Trans.FindChild("Sprite_Icon").GetComponent<UISprite>();
        Card_Icon.atlas = _atlas;
        Card_Icon.spriteName = _iconSpriteName;

        UILabel Card_Label = Card_Object_Trans.FindChild("Label").GetComponent<UILabel>();
        Card_Label.text = _itemName;

        return Item_Card;
    }


    /// <summary>
    /// UI LOCALIZE 적용 
    /// </summary>
    private void SetUILabel()
    {
        // Writes localized text into the reward caption and into the buttons of both button
        // groups, so the groups must already be assigned.
        GameUtil.SetLabelText(Label_Get_Reward, StringManager.GetUIString(eUIString.UISTRING_REWARD_GET));

        UILabel Label_Select = GameUtil.FindChildRecursiveType<UILabel>(Group_OneButton, "Button_Select/Label");
        GameUtil.SetLabelText(Label_Select, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel Label_SelectTwo = GameUtil.FindChildRecursiveType<UILabel>(Group_TwoButton, "Button_GotoSelect/Label");
        GameUtil.SetLabelText(Label_SelectTwo, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel Label_Goto = GameUtil.FindChildRecursiveType<UILabel>(Group_TwoButton, "Button_Goto/Label");
        GameUtil.SetLabelText(Label_Goto, StringManager.GetUIString(eUIString.UISTRING_CUT_SCENE_LINK));
    }
}
