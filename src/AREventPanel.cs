/*
 * Shows one of two pre-registration event forms, either a guild-name invite or an NPC
 * registration, each taking a phone number. It sends the entry to the server as JSON and acts on
 * the numeric result code in the reply. Awake caches the child objects by hierarchy name and fills
 * their labels, so it must run before SetEvent. SetEvent then picks the visible group and stores
 * one-shot callbacks: onFunc runs after a confirmed guild success, offFunc when the user declines
 * the guild event. Closing goes through the framework's panel stack in the main scene; in any
 * other scene the panel is destroyed directly.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System.Text.RegularExpressions;

/// <summary>
/// Callback run once the guild event succeeds and the user confirms the success message;
/// GuildNameEventSuccess clears it after that single call.
/// </summary>
public delegate void EventOnFunc();
/// <summary>
/// Callback run when the user declines the guild event; OnButtonGuildNameEventOff clears it after
/// one call.
/// </summary>
public delegate void EventOffFunc();

public class AREventPanel : MonoBehaviour 
{
    private EventOnFunc onFunc = null;
    private EventOffFunc offFunc = null;
    
    //지인 초대 이벤트
    private GameObject Group_GuildName = null;
    private GameObject guild_MessageBox = null;
    private GameObject guild_GroupInput = null;
    private UIInput guild_phoneNum = null;
    private UIInput guild_Name = null;
    /// <summary>
    /// Placeholder labels inside the two inputs; SetGuildInputDefault rewrites their text each time
    /// the form opens.
    /// </summary>
    private UILabel guild_phoneNumDefault = null;
    private UILabel guild_NameDefault= null;
    
    //NPC 등록 이벤트
    private GameObject Group_NPC = null;
    private UIInput npc_phoneNum = null;
    private UILabel npc_phoneNumDefaule = null;
	
	void Awake ()
    {
        // The panel joins the framework's stack only in the main scene. OnButtonClose repeats this
        // scene test, so a registered panel is closed with Panel_close and any other panel is
        // destroyed.
        if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
        {
            GameFramework.Instance.Panel_add(gameObject);
        }

        // Children are found by exact hierarchy names. If a prefab object is renamed, FindChild
        // returns null and the chained .gameObject or GetComponent call throws.
        Group_GuildName = transform.FindChild("Group_GuildName").gameObject;
        guild_MessageBox = Group_GuildName.transform.FindChild("MessageBox").gameObject;
        guild_GroupInput = Group_GuildName.transform.FindChild("Group_Input").gameObject;
        guild_phoneNum = guild_GroupInput.transform.FindChild("Input_Number").GetComponent<UIInput>();
        guild_phoneNumDefault = guild_phoneNum.transform.FindChild("Label").GetComponent<UILabel>();
        guild_Name = guild_GroupInput.transform.FindChild("Input_Name").GetComponent<UIInput>();
        guild_NameDefault = guild_Name.transform.FindChild("Label").GetComponent<UILabel>();
        // Labels are filled once here; the inputs themselves are cleared again whenever the guild
        // input form is opened.
        SetStringGroupGuild();
        
        Group_NPC = transform.FindChild("Group_NPC").gameObject;
        npc_phoneNum = Group_NPC.transform.FindChild("Input_Number").GetComponent<UIInput>();
        npc_phoneNumDefaule = npc_phoneNum.transform.FindChild("Label").GetComponent<UILabel>();
        SetStringGroupNpc();
	}
  
    /// <summary>
    /// Both callbacks are replaced, even by null, on every call. Only the group for the given type
    /// is then shown and reset to its first step. A type that matches neither case leaves both
    /// groups as they were.
    /// </summary>
    public void SetEvent(AREventType type, EventOnFunc on_func, EventOffFunc off_func = null)
    {
        onFunc = on_func;
        offFunc = off_func;
        
        switch(type)
        {
            case AREventType.GuildName: //지인 초대하기
                Group_GuildName.SetActive(true);
                Group_NPC.SetActive(false);
                StartGuildNameEvent();
                break;
            case AREventType.Npc:   //NPC 등록하기
                Group_GuildName.SetActive(false);
                Group_NPC.SetActive(true);
                StartNPCEvent();
                break;
        }
    }
    
#region "지인초대 이벤트"
    /// <summary>
    /// 지인 초대 이벤트 설명을 보여준다.
    /// </summary>
    private void StartGuildNameEvent()
    {
        // The guild event starts on the explanation message; the input form appears only after the
        // user accepts through OnButtonGuildNameEventOn.
        guild_MessageBox.SetActive(true);
        guild_GroupInput.SetActive(false);
    }
    
    /// <summary>
    /// 지인 초대 이벤트 정보를 보여준다
    /// </summary>
    void OnButtonGuildNameEventOn()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // Opening the form also empties both inputs, so nothing typed earlier carries over.
        SetGuildNameEventInput();
    }
    
    /// <summary>
    /// 지인 초대 이벤트를 종료하고 패널을 닫는다.
    /// </summary>
    void OnButtonGuildNameEventOff()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // offFunc is cleared after it runs, so a repeated press cannot call it twice.
        if(offFunc != null)
            offFunc();
        offFunc = null;
        OnButtonClose();
    }
    
    /// <summary>
    /// 자인 초대 이벤트 정보 입력창을 보여준다
    /// </summary>
    private void SetGuildNameEventInput()
    {
        guild_MessageBox.SetActive(false);
        guild_GroupInput.SetActive(true);
        SetGuildInputDefault();
    }
    
    /// <summary>
    /// 지인 초대 이벤트 이벤트 참여를 확인한다.
    /// </summary>
    void OnButtonGuildInputOk()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // Everything except digits is removed and written back, so the user sees the cleaned
        // number. For example, "12-34 56" becomes "123456". An entry with no digits becomes empty
        // and fails the check below.
        guild_phoneNum.value = GetStringOnlyDigit(guild_phoneNum.value);

        // The name is not trimmed, so a name made only of spaces passes this check.
        if (guild_phoneNum.value.Length <= 0 || guild_Name.value.Length <= 0)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_VALUE_CHECK);
            return;
        }
        
        Send_Packet_PreRegistrationGuild();
    }
    
    /// <summary>
    /// 지인 초대 이벤트 입력창의 입력을 취소한다.
    /// </summary>
    void OnButtonGuildInputCancel()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        StartGuildNameEvent();
    }
    
    /// <summary>
    /// 지인 초대 이벤트 정보를 서버에 요청한다.
    /// </summary>
    private void Send_Packet_PreRegistrationGuild()
    {
        // When the network flag is off, nothing is sent and the panel stays on the input form.
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            string sendURL = "Packet_PreRegistrationGuild";
            
            JSONObject oJsonParent = new JSONObject();
            oJsonParent.Add("USERKEY", RecvGlobalValue.g_iUserID);
            oJsonParent.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            oJsonParent.Add("SESSION", RecvGlobalValue.g_iSessionID);
            oJsonParent.Add("PHONE", guild_phoneNum.value);
            oJsonParent.Add("CLASS", RecvGlobalValue.g_iSelectClass);
            // The guild name is Base64-encoded with the project helper, and the receive handler
            // decodes names with the matching helper.
            oJsonParent.Add("GUILD_NAME", GlobalUtils.Base64Incoding(guild_Name.value));
            
            string sendPacket = oJsonParent.ToString();
            Debug.Log(sendURL);
            
            WebPacketModule.kInst.SendPacket(sendURL, sendPacket, Recv_Packet_PreRegistrationGuild);
            // The global loading flag and the loading icon are raised here and lowered first thing
            // in the receive handler, so both stay on until a reply arrives.
            RecvGlobalValue.g_bPacketLoad = true;
            DataLoadingIcon.ShowLoadingIcon(true);
        }
    }
    
    /// <summary>
    /// 지인 초대 이벤트 정보 요청에 대한 응답을 받는다.
    /// </summary>
    /// <param name='packet'>
    /// Packet.
    /// </param>
    void Recv_Packet_PreRegistrationGuild(string packet)
    {
        Debug.Log(packet);
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);
        
        // A reply that does not parse to an object falls to the final else branch and shows an
        // unknown error.
        JSONObject jsonObject = JSONObject.Parse(packet);
        if(jsonObject != null)
        {
            // The result code picks the branch. Code 1 is success. Codes -1 and -100 go to the
            // framework's exception handling, with -100 carrying the new-connection message. Codes
            // 2, 22 and 23 show specific event messages, and any other code shows an unknown
            // error.
            int result = (int)jsonObject.GetNumber("result");

            if(result == 1)
            {
                //길드 정보가 있을때
                if(jsonObject.ContainsKey("guildsel"))
                {
                    // Guild fields are copied one by one into the global guild data, which is
                    // created if null. Name and notice are Base64-decoded, and the last war
                    // ranking is forced to 0. The guild join action and a guild-create log entry
                    // then follow.
                    JSONObject GuildInfo = jsonObject.GetObject("guildsel");
                    
                    if(RecvGlobalValue.g_fUserGuildData == null)
                        RecvGlobalValue.g_fUserGuildData = new RecvGuildData();
                    RecvGlobalValue.g_fUserGuildData.GuildSeq = (long)GuildInfo.GetNumber("guild_seq");
                    RecvGlobalValue.g_fUserGuildData.GuildName = GlobalUtils.Base64Decoding(GuildInfo.GetString("guild_name"));
                    RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag = (int)GuildInfo.GetNumber("auto_join");
                    RecvGlobalValue.g_fUserGuildData.GuildMarkNum = (int)GuildInfo.GetNumber("guild_mark");
                    RecvGlobalValue.g_fUserGuildData.GuildMaster_UserSeq = (long)GuildInfo.GetNumber("guild_master");
                    RecvGlobalValue.g_fUserGuildData.GuildWarRating = (int)GuildInfo.GetNumber("guild_rating");
                    RecvGlobalValue.g_fUserGuildData.GuildMemberCount = (int)GuildInfo.GetNumber("guild_user_cnt");
                    RecvGlobalValue.g_fUserGuildData.GuildLastWarRanking = 0;
                    RecvGlobalValue.g_fUserGuildData.GuildWarRanking = (int)GuildInfo.GetNumber("guild_rank");
                    RecvGlobalValue.g_fUserGuildData.GuildNotice = GlobalUtils.Base64Decoding(GuildInfo.GetString("guild_notice"));
                    RecvGlobalValue.g_fUserGuildData.GuildRewardValue = (int)GuildInfo.GetNumber("reward_index");
                    
                    ActionManager.kInst.Play(eGameEventAction.Action_GuildCreateOrJoin);
                    
                    ServiceManager.kInst.MarbleLog_GuildCreate(RecvGlobalValue.g_fUserGuildData.GuildSeq, 0);
                }
                
                //길드원 정보가 있을때
                if(jsonObject.ContainsKey("guildusersel"))
                {
                    // Each member entry is appended to the existing global list. The entry whose
                    // account_seq equals the current user ID also becomes the user's own member
                    // record.
                    JSONArray GuildMember = jsonObject.GetArray("guildusersel");
                    
                    if(RecvGlobalValue.g_lMyGuildMemberData == null)
                        RecvGlobalValue.g_lMyGuildMemberData = new RecvGuildMemberData();
                    
                    if(RecvGlobalValue.g_lMyGuildMemberDataList == null)
                        RecvGlobalValue.g_lMyGuildMemberDataList = new System.Collections.Generic.List<RecvGuildMemberData>();
                    
                    for(int i=0;i<GuildMember.Length;i++)
                    {
                        JSONObject val = GuildMember[i].Obj;
                        
                        RecvGuildMemberData dataTemp = new RecvGuildMemberData();
                        dataTemp.MemberClass = (int)val.GetNumber("last_class_no");
                        dataTemp.MemberGrade = (int)val.GetNumber("guild_grid");
                        // The registration date and profile image are not read from the reply;
                        // they get a default DateTime and an empty string.
                        dataTemp.MemberGuildRegDate = new System.DateTime();
                        dataTemp.MemberGuildSeq = (long)val.GetNumber("guild_seq");
                        dataTemp.MemberJoinFlag = (int)val.GetNumber("join_flag");
                        dataTemp.MemberKakaoID = val.GetString("channel_user_id");
                        dataTemp.MemberLevel = (int)val.GetNumber("player_level");
                        dataTemp.MemberDB = (long)val.GetNumber("game_connect_no");
                        dataTemp.MemberNickName = GlobalUtils.Base64Decoding(val.GetString("nick_name"));
                        dataTemp.MemberProfileImg = string.Empty;
                        dataTemp.MemberSeq = (long)val.GetNumber("account_seq");
                        
                        RecvGlobalValue.g_lMyGuildMemberDataList.Add(dataTemp);
                        
                        if(dataTemp.MemberSeq == RecvGlobalValue.g_iUserID)
                            RecvGlobalValue.g_lMyGuildMemberData = dataTemp;
                    }
                }
                
                //골드 정보가 있을때
                if(jsonObject.ContainsKey("gold"))
                {
                    // If reading gold throws, the balance is instead lowered by the table value
                    // for GLOBAL_GuildCreate_MinGold, or by 5000 when the table has no entry. For
                    // example, 12000 gold with a table value of 3000 becomes 9000.
                    try
                    {
                        RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonObject.GetNumber("gold");   
                    }
                    catch
                    {
                        GlobalData data;
                        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GuildCreate_MinGold, out data) == true)
                            RecvGlobalValue.g_kRecvUserData.iGold -= (int)data.Value;
                        else
                            RecvGlobalValue.g_kRecvUserData.iGold -= 5000;
                    }
                }

                // The mail icon is shown on every success, whether or not guild data was present.
                TopMenuPanel.ShowMailNewIcon(true);
                
                string temp = GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_GUILD_SUCCESS));
                // onFunc does not run here; it runs only when the user presses OK on this message,
                // through GuildNameEventSuccess.
                DynamicUIManager.ShowMessageBox(temp, eMessageBox.MSG_TYPE_OK, new OkButtonCallbackFun(GuildNameEventSuccess), null);
            }
            else if(result == -1)
            {
                //예상치 못한 에러가 발생했을때
                GameFramework.Instance.ExceptionCall();
            }
            else if(result == -100)
            {
                //다른 기기에서 로그인 됨
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if(result == 2)
            {
                // 기존 길드에 대한 처리 성공(이벤트전 패킷)
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_ERROR_AFTER_GUILD_CREATE);
            }
            else if(result == 22)
            {
                // 보상 처리 중(이벤트 전에 보상이 완료되었거나, 보상중에 사전등록을 시도하고 있음)
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_ERROR_AFTER_REWARD);
            }
            else if(result == 23)
            {
                // 사전등록 정보입력 오류
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_VALUE_CHECK);
            }
            else
            {
                //알수없는 에러
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
            }
        }
        else
        {
            // Reached when parsing yields null; the loading state was already cleared above.
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
        }
    }
    
    /// <summary>
    /// 지인 초대 이벤트 이벤트 참여에 성공한다.
    /// </summary>
    private void GuildNameEventSuccess()
    {
        // onFunc is cleared after one call, and the panel then closes through the same path as the
        // close button.
        if(onFunc != null)
            onFunc();
        onFunc = null;
        OnButtonClose();
    }
#endregion

#region "NPC 등록 이벤트"
    private void StartNPCEvent()
    {
        guild_MessageBox.SetActive(true);
        guild_GroupInput.SetActive(false);
    }
    
    /// <summary>
    /// NPC 등록 이벤트 이벤트 참여를 확인한다.
    /// </summary>
    void OnButtonNPCInputOk()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // Same digit filter as the guild form; input with no digits ends up empty and is rejected
        // below.
        npc_phoneNum.value = GetStringOnlyDigit(npc_phoneNum.value);
        
        if (npc_phoneNum.value.Length <= 0)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_NPC_INPUT_VALUE_CHECK);
            return;
        }
        
        Send_Packet_PreRegistrationNpc();
    }
    
    /// <summary>
    /// NPC 등록 이벤트 정보를 서버에 요청한다.
    /// </summary>
    private void Send_Packet_PreRegistrationNpc()
    {
        string sendURL = "Packet_PreRegistrationNpc";
        
        JSONObject oJsonParent = new JSONObject();
        oJsonParent.Add("USERKEY", RecvGlobalValue.g_iUserID);
        oJsonParent.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        oJsonParent.Add("SESSION", RecvGlobalValue.g_iSessionID);
        oJsonParent.Add("PHONE", npc_phoneNum.value);
        
        string sendPacket = oJsonParent.ToString();
        Debug.Log(sendURL);
        
        // Loading state is raised after sending and lowered in Recv_Packet_PreRegistrationNpc.
        WebPacketModule.kInst.SendPacket(sendURL, sendPacket, Recv_Packet_PreRegistrationNpc);
        RecvGlobalValue.g_bPacketLoad = true;
        DataLoadingIcon.ShowLoadingIcon(true);
    }
    
    /// <summary>
    /// NPC 등록 정보 요청에 대한 응답을 받는다.
    /// </summary>
    /// <param name='packet'>
    /// Packet.
    /// </param>
    void Recv_Packet_PreRegistrationNpc(string packet)
    {
        Debug.Log(packet);
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);
        
        JSONObject jsonObject = JSONObject.Parse(packet);
        if(jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");

            if(result == 1)
            {
                // The mail icon appears only when resultsend is present and equals 1.
                if(jsonObject.ContainsKey("resultsend"))
                {
                    if((int)jsonObject.GetNumber("resultsend") == 1)
                    {
                        TopMenuPanel.ShowMailNewIcon(true);
                    }
                }
                
                string temp = GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_NPC_SUCCESS));
                // Pressing OK closes the panel directly; this path calls neither stored callback.
                DynamicUIManager.ShowMessageBox(temp, eMessageBox.MSG_TYPE_OK, new OkButtonCallbackFun(OnButtonClose), null);
            }
            else if(result == 22)
            {
                // 보상 처리 중(이벤트 전에 보상이 완료되었거나, 보상중에 사전등록을 시도하고 있음)
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_ERROR_AFTER_REWARD);
            }
            else if(result == 23)
            {
                // 사전등록 정보입력 오류
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_VALUE_CHECK);
            }
            else if(result == -100)
            {
                //다른 기기에서 로그인 됨
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                //알수없는 에러
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
        }
    }
#endregion

    
    /// <summary>
    /// 숫자 외에는 모두 제거된 문자열을 반환한다.
    /// </summary>
    /// <returns>
    /// 입력된 문자열에서 숫자만 남긴 문자열.
    /// </returns>
    /// <param name='origin'>
    /// 원본 스트링.
    /// </param>
    private string GetStringOnlyDigit(string origin)
    {
        // Every match of \d+ is joined in order. For example, "a1b23" yields "1" and "23" and
        // returns "123". With no match the result is empty. .NET's \d also matches non-ASCII
        // decimal digits, and a null origin makes Matches throw.
        string tempValue = string.Empty;
        
        string text = origin;
        string pattern = @"\d+";
        Regex r = new Regex(pattern);
        MatchCollection m = r.Matches(text);
        if (m.Count > 0)
        {
            for (int i = 0; i < m.Count;i++)
            {
                tempValue += m[i].ToString();
            }
        }
        
        return tempValue;
    }
    
    /// <summary>
    /// 현재 창을 닫는다.
    /// </summary>
    void OnButtonClose()
    {
        // The click sound also plays when the close is triggered from a message box callback, not
        // only from the button.
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // 메인 씬이면 패널을 닫고, 아니면 바로 삭제
        if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
        {
            GameFramework.Instance.Panel_close();
        }
        else
            Destroy(gameObject);
    }
    
    
    /// <summary>
    /// Empties both guild inputs and restores their placeholder texts; it runs from Awake and each
    /// time the guild input form opens.
    /// </summary>
    private void SetGuildInputDefault()
    {
        guild_phoneNum.value = string.Empty;
        guild_Name.value = string.Empty;
        guild_phoneNumDefault.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_DEFAULT_PHONENUM);
        guild_NameDefault.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_DEFAULT_GUILDNAME);
    }
    
    /// <summary>
    /// Empties the NPC phone input and sets its placeholder from the phone-number message.
    /// </summary>
    private void SetNPCInputDefault()
    {
        npc_phoneNum.value = string.Empty;
        npc_phoneNumDefaule.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_DEFAULT_PHONENUM);
    }
    
    /// <summary>
    /// 텍스트를 설정한다.
    /// </summary>
    private void SetStringGroupGuild()
    {
        // The caption passes through GameUtil.GetLineFeed before display, as do the success
        // messages.
        guild_MessageBox.transform.FindChild("Label_Message").GetComponent<UILabel>().text = GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_GUILD_MESSAGEBOX_CAPTION));
        
        guild_MessageBox.transform.FindChild("Button_EventOn").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_AREVENT_GUILD);
        guild_MessageBox.transform.FindChild("Button_EventOff").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_GUILD_CREATE);
        
        guild_GroupInput.transform.FindChild("Label_Caption").GetComponent<UILabel>().text = StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_GUILD_INPUT_CAPTION);
        
        guild_GroupInput.transform.FindChild("Button_Ok").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        guild_GroupInput.transform.FindChild("Button_Cancel").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);

        SetGuildInputDefault();
    }
    
    /// <summary>
    /// Fills the NPC group's caption and button labels, then clears its input.
    /// </summary>
    private void SetStringGroupNpc()
    {
        Group_NPC.transform.FindChild("Label_Message").GetComponent<UILabel>().text = StringManager.GetGameMessage(eGameMessage.MESSAGE_AREVENT_NPC_CAPTION);
        
        Group_NPC.transform.FindChild("Button_Ok").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        Group_NPC.transform.FindChild("Button_Cancel").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
        
        SetNPCInputDefault();
    }
}
