/*
 * Drives one text-entry popup whose behaviour depends on mode: creating a guild, searching for a
 * guild, inviting a member by name, or editing the guild notice. OnButtonOk checks the typed text
 * for the current mode, Base64-encodes it and passes it to GuildMainPanel. For guild creation it
 * first asks a yes/no question and then calls Send_Packet_GuildCreate. Server replies come back
 * through callbacks that close the panel, show a result message, or reset the field through
 * NotFound. The global g_bPacketLoad flag is set while a creation request is in flight and blocks
 * further OK presses until a reply handler clears it.
 */
using UnityEngine;
using System;

public class CreateNameInput : MonoBehaviour {

	[HideInInspector]
	public enum EditMode
	{
		GuildFind,
		GuildCreate,
		MemberFind,
		WriteBoard,
		NoticeModify,
	};
	/// <summary>
	/// Chosen mode controls the character limit and caption set in SetDescription, the checks and
	/// request in OnButtonOk, and which caption NotFound shows.
	/// </summary>
	public EditMode mode;

	private UILabel description;
	private UIInput input_field;
	private UILabel input_label;

	/// <summary>
	/// Holds the text last read from the field. In MemberFind it is replaced by its Base64 form
	/// before sending. In GuildCreate and NoticeModify it stays plain and is read again by
	/// Send_Packet_GuildCreate and NoticeModifySuccessCallBack.
	/// </summary>
	private string input_Name;

	void Awake()
	{
		// Panel Add
		GameFramework.Instance.Panel_add(this.gameObject);
		description = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Description");

		input_field = GameUtil.FindChildRecursiveType<UIInput>(transform, "Input_Field");
		// The placeholder label is looked up under the input field's transform, so input_field
		// must be found first.
		input_label = GameUtil.FindChildRecursiveType<UILabel>(input_field.transform, "Label");
		// The field starts empty, so the label shows the default prompt text set on the next line.
		input_field.value = string.Empty;
		GameUtil.SetLabelText(input_label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_EDITBOX_DEFAULT_TEXT));

		SetLabelString();
	}

	void SetDescription()
	{
		// Limits per mode: GuildCreate and GuildFind 8 characters, MemberFind 6, NoticeModify 70
		// on one line. WriteBoard only caps the label at 5 lines and leaves characterLimit as it
		// is.
		switch(mode)
		{
		case EditMode.GuildCreate:
			input_field.characterLimit = 8;
			GameUtil.SetLabelText(description, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NAME_INPUT));
			break;
		case EditMode.GuildFind:
			input_field.characterLimit = 8;
			GameUtil.SetLabelText(description, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_FIND_NAME_INPUT));
			break;
		case EditMode.MemberFind:
			input_field.characterLimit = 6;
			GameUtil.SetLabelText(description, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_MENU_USER_INVITE_INPUT));
			break;
		case EditMode.WriteBoard:
            input_label.maxLineCount = 5;
			GameUtil.SetLabelText(description, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BOARD_INPUT));
			break;
		case EditMode.NoticeModify:
            input_field.characterLimit = 70;
			input_label.maxLineCount = 1;
			GameUtil.SetLabelText(description, StringManager.GetUIString(eUIString.UISTRING_GUILD_NOTICE_CAPTION));
			break;
		}
	}

	void OnButtonOk()
	{
        // 서버 패킷 처리중 중복 요청으로 인해 예외 상황 처리
        if (RecvGlobalValue.g_bPacketLoad == true) return;

		// Within this class only Send_Packet_GuildCreate sets the flag checked above, and both of
		// its reply handlers clear it. So a press during a pending creation request is ignored.
		switch(mode)
		{
		case EditMode.GuildCreate:
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1,false);

            input_Name = input_field.value;
            // Accepts 1 to 8 characters by string length, matching the GuildCreate characterLimit.
            // For example, a 9-character name shows the length error and stops before any request.
            if( 0 >= input_Name.Length || 8 < input_Name.Length )
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_NAMELENGTH_ERROR, eMessageBox.MSG_TYPE_OK );
                return;
            }

            // 특별 문자 검사
            if( true == StringManager.GetExistNickFilter( input_Name ) )
            {
				DynamicUIManager.ShowMessageBoxLocal( eLocalString.LOCAL_MESSAGE12 );	// (1). 닉네임이 잘못되었습니다.
                return;
            }

            // 문자 검사
            if( false == StringManager.IsStringOnlyWord( input_Name ) )
            {
				DynamicUIManager.ShowMessageBoxLocal( eLocalString.LOCAL_MESSAGE23 );	// * 숫자와 문자만 입력하실 수 있습니다.
                return;
            }

            input_Name.Replace(System.Environment.NewLine, string.Empty);
            input_Name.Replace(" ", string.Empty);
            input_Name.Trim();

			// The confirmation shows the name through the message's format placeholder. Only
			// choosing yes calls Send_Packet_GuildCreate, which encodes input_Name itself.
			string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NAME);
			string msg2 = GameUtil.GetLineFeed( string.Format(msg, input_Name));
			DynamicUIManager.ShowMessageBox(msg2,
			                                  eMessageBox.MSG_TYPE_YES_NO,
			                                  new OkButtonCallbackFun(Send_Packet_GuildCreate));
			break;
		case EditMode.MemberFind:

			input_Name = input_field.value;
			// Length is counted with GetStringByteLength, so only an empty entry gives 0 here.
			// That case restores the prompt text and shows an error.
			int iInputLen = GetStringByteLength(input_Name);
			if (iInputLen <= 0) {
				GameUtil.SetLabelText(input_label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_EDITBOX_DEFAULT_TEXT));
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE7, eMessageBox.MSG_TYPE_OK);
				return;
			}
            
            // 특별 문자 검사
            if( true == StringManager.GetExistNickFilter( input_Name ) )
            {
				DynamicUIManager.ShowMessageBoxLocal( eLocalString.LOCAL_MESSAGE12 );	// (1). 닉네임이 잘못되었습니다.
                return;
            }

            // 문자 검사
            if( false == StringManager.IsStringOnlyWord( input_Name ) )
            {
				DynamicUIManager.ShowMessageBoxLocal( eLocalString.LOCAL_MESSAGE23 );	// * 숫자와 문자만 입력하실 수 있습니다.
                return;
            }

            input_Name.Replace(System.Environment.NewLine, string.Empty);
            input_Name.Replace(" ", string.Empty);
            input_Name.Trim();

			// Base64 encoding happens after all checks, so the filters see the typed text.
			input_Name = GlobalUtils.Base64Incoding(input_Name);

			// The invite request passes the encoded name as the last string argument. Success goes
			// to InviteSuccessCallBack and failure to NotFound.
			GuildMainPanel.instance.Send_Packet_GuildUpdate( GuildEnum.GuildUpdateFlag.GUILD_INVITE, 0, string.Empty, 0, 0, 0, input_Name,
                                                            new GuildUpdateFunc(InviteSuccessCallBack),
                                                            new GuildUpdateFailFunc(NotFound) );
			break;
		case EditMode.GuildFind:
			// Guild search runs no length or character checks. The result callbacks are stored on
			// GuildMainPanel before the request so its reply can reach GuildFindSuccessCallBack or
			// NotFound.
			input_Name = input_field.value;
			GuildMainPanel.instance.findSuccessCallBackFunc = GuildFindSuccessCallBack;
			GuildMainPanel.instance.findFailCallBackFunc = NotFound;
			GuildMainPanel.instance.Send_Packet_GuildSearch(GlobalUtils.Base64Incoding(input_Name));
			break;
		case EditMode.NoticeModify:
            input_Name = input_field.value;
			// The notice must be non-empty and at most 70 characters. The Base64 copy goes to the
			// server while input_Name keeps the plain text for NoticeModifySuccessCallBack.
			if (string.IsNullOrEmpty(input_Name)) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NOTICE_EMPTY_ERROR, eMessageBox.MSG_TYPE_OK);
				return;
			}
            else if( 70 < input_Name.Length )
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BOARD_INPUT_LENGTH_ERROR, eMessageBox.MSG_TYPE_OK);
                return;
            }
		
			string base64 = GlobalUtils.Base64Incoding(input_Name);

			GuildMainPanel.instance.Send_Packet_GuildUpdate( GuildEnum.GuildUpdateFlag.GUILD_NOTICE_UPDATE, 0, base64, 0, 0, 0, string.Empty,
                                                            new GuildUpdateFunc(NoticeModifySuccessCallBack),
                                                            null );
			break;
		}
	}

	void NoticeModifySuccessCallBack()
	{
		// Passes the plain notice text to the admin option view before the panel closes.
		GuildMainPanel.instance.AdminOption.GetComponent<GuildAdminOption>().SetNotice(input_Name);
		GameFramework.Instance.Panel_close();
	}

	/// <summary>
	/// Builds a JSON body from the global user key, DB id, session, selected class and the
	/// Base64-encoded name. It sends the body with Recv_Packet_GuildCreate as the success handler
	/// and Recv_Packet_GuildCreate_Fail as the failure handler.
	/// </summary>
	void Send_Packet_GuildCreate()
	{
		//웹 패킷 전송
		//packet data 를 입력한다.
		DataLoadingIcon.ShowLoadingIcon(true);
		if (GlobalVersionDefine.g_bIsNetwork == true)
		{
			string sSend = "Packet_GuildCreate";
			
			Boomlagoon.JSON.JSONObject root = new Boomlagoon.JSON.JSONObject();
			root.Add("USERKEY",(Boomlagoon.JSON.JSONValue)RecvGlobalValue.g_iUserID);
			root.Add("USERDB",(Boomlagoon.JSON.JSONValue)RecvGlobalValue.g_iUserDBID);
			root.Add("SESSION",(Boomlagoon.JSON.JSONValue)RecvGlobalValue.g_iSessionID);
			root.Add("CLASS",(Boomlagoon.JSON.JSONValue)RecvGlobalValue.g_iSelectClass);
            root.Add("GUILDNAME", (Boomlagoon.JSON.JSONValue)GlobalUtils.Base64Incoding(input_Name));
			
			string strMessage = root.ToString();

			WebPacketModule.kInst.SendPacket(sSend, strMessage,
			                              new RecvCallbackFun(Recv_Packet_GuildCreate),
			                              new RecvCallbackFun(Recv_Packet_GuildCreate_Fail),
			                              true,
			                              true);
            // The flag is set after SendPacket returns, and both reply handlers reset it.
            RecvGlobalValue.g_bPacketLoad = true;       // 서버 통신종

		}
	}

	/// <summary>
	/// Weights each OtherLetter character, such as a Hangul syllable, as 2 and every other
	/// character as 1. For example, two Hangul syllables followed by "ab" give 2+2+1+1 = 6.
	/// </summary>
	int GetStringByteLength(string value)
	{
		char[] ca = value.ToCharArray();
		int count = 0;
		foreach(char c in ca)
		{
			if( Char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.OtherLetter)
			{
				count += 2;
			}
			else
			{
				count += 1;
			}
		}
		return count;
	}

	void InviteSuccessCallBack()
	{
		string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_UPDATE_INVITESUCCESS);
		// Reads the text of Input_Field/Label rather than input_Name, which by now holds the
		// Base64 form sent to the server.
		string msg2 = string.Format(msg, transform.FindChild("Input_Field").FindChild("Label").GetComponent<UILabel>().text );
		DynamicUIManager.ShowMessageBox(msg2,eMessageBox.MSG_TYPE_OK,null);
		OnButtonCancel();
	}

	void GuildFindSuccessCallBack()
	{
		// GuildMainPanel handles the search result itself, and this panel only closes.
		GuildMainPanel.instance.SearchCallBack();
		OnButtonCancel();
	}   
    
    // 서버 패킷 처리중 중복 요청으로 인해 예외 상황 처리
    void Recv_Packet_GuildCreate_Fail(string packet)
    {
        // Clears the loading icon and the in-flight flag before the retry, so the retried
        // OnButtonOk is not stopped by its guard.
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;
        GameFramework.Instance.RetryCall(OnButtonOk);
    }

	void Recv_Packet_GuildCreate(string packet)
	{
        // 서버 패킷 처리중 중복 요청으로 인해 예외 상황 처리
        RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false);
		Debug.Log(packet);
		
		Boomlagoon.JSON.JSONObject rootObject = Boomlagoon.JSON.JSONObject.Parse(packet);
		// A reply that does not parse to an object falls through to the unknown-error message.
		if (rootObject != null)
		{
			int iResult = (int)rootObject.GetNumber("result");
			
			// On result 1, user info is requested again and the global guild and member data are
			// filled from guildsel and guildusersel. The gold spent is then worked out and the
			// panel closes.
			if(iResult == 1)
			{
				// 길드 생성 완료 후 사용자 정보 갱신
				CommonWebPacketProcess.kInst.Send_Packet_CharInfo();
                
				// Stays 0 when the reply has no guildsel and is logged as 0 in that case.
				long iGuildSeq = 0;

				if( rootObject.ContainsKey("guildsel") )
				{
					Boomlagoon.JSON.JSONObject recvobject = rootObject.GetObject( "guildsel" );

					
					
					if ( RecvGlobalValue.g_fUserGuildData == null )
						RecvGlobalValue.g_fUserGuildData = new RecvGuildData();

					RecvGlobalValue.g_fUserGuildData.GuildSeq = (long)recvobject.GetNumber( "guild_seq" );
					iGuildSeq = RecvGlobalValue.g_fUserGuildData.GuildSeq;

					string sDecode;
					// guild_name is decoded as Base64 UTF-8 when possible. If the string is not
					// valid Base64, the raw value is kept.
					try
					{
						string base64 = recvobject.GetString("guild_name");
						byte[] tmp = System.Convert.FromBase64String(base64);
						sDecode = System.Text.Encoding.UTF8.GetString(tmp);
					}
					catch(System.FormatException)
					{
						sDecode = recvobject.GetString("guild_name");
					}
					RecvGlobalValue.g_fUserGuildData.GuildName = sDecode;
					RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag = (int)recvobject.GetNumber( "auto_join" );
					RecvGlobalValue.g_fUserGuildData.GuildMarkNum = (int)recvobject.GetNumber( "guild_mark" );
					RecvGlobalValue.g_fUserGuildData.GuildMaster_UserSeq = (long)recvobject.GetNumber( "guild_master" );

					int iRating = (int)recvobject.GetNumber( "guild_rating" );
					// A zero or negative rating is stored as 2000 instead.
					if (iRating <= 0)
						iRating = 2000;
					RecvGlobalValue.g_fUserGuildData.GuildWarRating = iRating;
					RecvGlobalValue.g_fUserGuildData.GuildMemberCount = (int)recvobject.GetNumber( "guild_user_cnt" );

                    RecvGlobalValue.g_fUserGuildData.GuildLastWarRanking = 0;
					RecvGlobalValue.g_fUserGuildData.GuildWarRanking = (int)recvobject.GetNumber( "guild_rank" );
                    RecvGlobalValue.g_fUserGuildData.GuildNotice = GlobalUtils.Base64Decoding(recvobject.GetString( "guild_notice" ));

					RecvGlobalValue.g_fUserGuildData.guild_money = (int)recvobject.GetNumber( "guild_money" );
					RecvGlobalValue.g_fUserGuildData.guild_level = (int)recvobject.GetNumber( "guild_level" );
					RecvGlobalValue.g_fUserGuildData.guild_exp = (int)recvobject.GetNumber( "guild_exp" );
					RecvGlobalValue.g_fUserGuildData.guild_min_exp = (int)recvobject.GetNumber( "guild_min_exp" );
					RecvGlobalValue.g_fUserGuildData.guild_max_exp = (int)recvobject.GetNumber( "guild_max_exp" );
					RecvGlobalValue.g_fUserGuildData.guild_mark_wing = recvobject.GetString( "guild_mark_wing" );
					RecvGlobalValue.g_fUserGuildData.guild_today_cnt = (int)recvobject.GetNumber( "guild_today_cnt" );
					RecvGlobalValue.g_fUserGuildData.guild_yesterday_cnt = (int)recvobject.GetNumber( "guild_yesterday_cnt" );
					RecvGlobalValue.g_kRecvUserData.iGuildCoin = (int)recvobject.GetNumber( "guild_coin" );

					RecvGlobalValue.g_fUserGuildData.user_today_attend_check = GameUtil.Getbool((int)recvobject.GetNumber("user_today_attend_check"));
					RecvGlobalValue.g_fUserGuildData.user_attend_reward_check = GameUtil.Getbool((int)recvobject.GetNumber("user_attend_reward_check"));
					RecvGlobalValue.g_fUserGuildData.user_attend_reward_get = GameUtil.Getbool((int)recvobject.GetNumber("user_attend_reward_get"));
					RecvGlobalValue.g_fUserGuildData.user_donation_check = GameUtil.Getbool((int)recvobject.GetNumber("user_donation_check"));
					
					// Remaining attendance time becomes an absolute time by adding the given
					// seconds to the current time.
					RecvGlobalValue.g_fUserGuildData.guild_attend_remain_time = GlobalUtils.GetNowTime().AddSeconds( rootObject.GetNumber("guild_attend_remain_time") );
					RecvGlobalValue.g_fUserGuildData.guild_donation_min = (int)recvobject.GetNumber("guild_donation_min");
					RecvGlobalValue.g_fUserGuildData.guild_donation_max = (int)recvobject.GetNumber("guild_donation_max");

					RecvGlobalValue.g_fUserGuildData.guild_donation_payback_percent = (float)rootObject.GetNumber("guild_donation_payback_percent");
					RecvGlobalValue.g_fUserGuildData.guild_donation_gold_percent = (float)rootObject.GetNumber("guild_donation_gold_percent");
					RecvGlobalValue.g_fUserGuildData.guild_donation_exp_percent = (float)rootObject.GetNumber("guild_donation_exp_percent");

				}

				if( rootObject.ContainsKey("guildusersel") )
				{
					Boomlagoon.JSON.JSONArray arr = rootObject.GetArray("guildusersel");

					// Member objects are created only when missing, and each parsed member is
					// appended to the existing list.
					if ( RecvGlobalValue.g_lMyGuildMemberData == null )
						RecvGlobalValue.g_lMyGuildMemberData = new RecvGuildMemberData();

					if ( RecvGlobalValue.g_lMyGuildMemberDataList == null )
						RecvGlobalValue.g_lMyGuildMemberDataList = new System.Collections.Generic.List<RecvGuildMemberData>();

					for( int i = 0; i < arr.Length; ++i )
					{
						var obj = arr[i].Obj;

						RecvGuildMemberData data = new RecvGuildMemberData();
						data.MemberClass = (int)obj.GetNumber( "last_class_no" );
						data.MemberGrade = (int)obj.GetNumber( "guild_grid" );
						data.MemberGuildRegDate = new DateTime();
						data.MemberGuildSeq = (long)obj.GetNumber( "guild_seq" );
						data.MemberJoinFlag = (int)obj.GetNumber( "join_flag" );
						data.MemberKakaoID = obj.GetString( "channel_user_id" );
						data.MemberLevel = (int)obj.GetNumber( "player_level" );
						data.MemberDB = (long)obj.GetNumber( "game_connect_no" );
						data.MemberNickName =  GlobalUtils.Base64Decoding(obj.GetString( "nick_name" ));
						data.MemberProfileImg = string.Empty;
						data.MemberSeq = (long)obj.GetNumber( "account_seq" );
						// 63 is the open-profile value used when the reply has no open_profile
						// key.
						data.MemberProfileOpenOption = 63;
						if(obj.ContainsKey("open_profile"))
						{
							data.MemberProfileOpenOption = (int)obj.GetNumber("open_profile");
						}
						// The profile image URL is decoded only when it is present and the
						// member's open option allows ProfileImg. Otherwise it stays empty.
						if( obj.ContainsKey("profile_url") &&
						    LocalDataUtil.OpenOptionCheck((int)data.MemberProfileOpenOption, OpenOptionType.ProfileImg) == true )
						{
							data.MemberProfileImg = GlobalUtils.Base64Decoding(obj.GetString( "profile_url" ));
						}

						RecvGlobalValue.g_lMyGuildMemberDataList.Add(data);
						
						// The entry whose account_seq equals the player's user id becomes the
						// player's own member record.
						if ( data.MemberSeq == RecvGlobalValue.g_iUserID )
							RecvGlobalValue.g_lMyGuildMemberData = data;
					}
				}

				// gold ends as the amount spent: the old balance minus the new one. For example,
				// 12000 before and 7000 in the reply gives 5000. If reading the reply throws, the
				// GuildCreate_MinGold table value, or 5000 when that is absent, is subtracted from
				// the balance instead.
				int gold = 0;
				if ( rootObject.ContainsKey( "gold" ) )
				{
					try
					{
						gold = RecvGlobalValue.g_kRecvUserData.iGold;
						RecvGlobalValue.g_kRecvUserData.iGold = (int)rootObject.GetNumber( "gold" );
						gold -= RecvGlobalValue.g_kRecvUserData.iGold;
					}
					catch
					{
						GlobalData data;
						if( GameFramework.Instance._GlobalTable.GetData( GlobalContentsDefine.GLOBAL_GuildCreate_MinGold, out data ) )
						{
							gold = (int)data.Value;
							RecvGlobalValue.g_kRecvUserData.iGold -= (int)data.Value;
						}
						else
						{
							gold = 5000;
							RecvGlobalValue.g_kRecvUserData.iGold -= 5000;
						}
					}
				}

				// Switches the main panel to the guild info tab and refreshes its bottom buttons.
				GuildMainPanel.currTab = GuildTab.GuildInfo;
				GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
				
				// 폭죽 연출
				ActionManager.kInst.Play(eGameEventAction.Action_GuildCreateOrJoin, 0, 0, 0, 0);

				CutScene.UpdateQueuedCheckFireCondition(true);
				// Logs the new guild sequence and the gold spent before closing the panel.
				ServiceManager.kInst.MarbleLog_GuildCreate(iGuildSeq, gold);
                OnButtonCancel();
			}
			else if (iResult == -1)
			{
				GameFramework.Instance.ExceptionCall();
			}
			else if (iResult == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
			else if (iResult == 2)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_SAMEGUILDNAME,eMessageBox.MSG_TYPE_OK);
			}
			else if (iResult == 11)
			{
				// Result 11 shows the agreement-waiting message, which closes the panel on OK.
				// When guild_seq is present, guild data is reset with GuildDataInit first. The
				// returned sequence is then stored in both the guild data and the player's member
				// record with join flag 2.
				if( rootObject.ContainsKey( "guild_seq" ) )
				{
					GuildMainPanel.instance.GuildDataInit();
					RecvGlobalValue.g_fUserGuildData.GuildSeq = (long)rootObject.GetNumber( "guild_seq" );
					
					RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = (long)rootObject.GetNumber( "guild_seq" );
					RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 2;
					GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
				}

				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_STATUS_AGREEWAITING,eMessageBox.MSG_TYPE_OK,new OkButtonCallbackFun(OnButtonCancel));
			}
			else if (iResult == 12)
			{
				GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_DAY);
			}
			else if (iResult == 13)
			{
				// Level and gold errors fill their message with the requirement held by
				// GuildMainPanel.
				string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_LEVEL);
				string msg2 = string.Format(msg, GuildMainPanel.instance.CreateLevel);
				DynamicUIManager.ShowMessageBox(msg2,
				                                  eMessageBox.MSG_TYPE_OK,
				                                  null);
			}
			else if (iResult == 14)
			{
				string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_GOLD);
				string msg2 = string.Format(msg, GuildMainPanel.instance.CreateGold);
				DynamicUIManager.ShowMessageBox(msg2,
				                                  eMessageBox.MSG_TYPE_OK,
				                                  null);
			}
			else
			{
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
			}
		}
		else
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
		}
	}

	void NotFound()
	{
		// Shows a not-found caption only for GuildFind and MemberFind. In every mode the field is
		// then emptied and the prompt restored so the user can type again.
		switch(mode)
		{
		case EditMode.GuildFind:
			GameUtil.SetLabelText(description, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_FIND_NOTFOUND));
			break;
		case EditMode.MemberFind:
			GameUtil.SetLabelText(description, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_MENU_INVITE_NOTFOUND));
			break;
		}
		GameUtil.SetLabelText(input_label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_EDITBOX_DEFAULT_TEXT));
		transform.FindChild("Input_Field").GetComponent<UIInput>().value = string.Empty;
	}

	/// <summary>
	/// Also serves as the closing step after a successful invite, search or creation, so each of
	/// these plays the click sound.
	/// </summary>
	void OnButtonCancel()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1,false);
		GameFramework.Instance.Panel_close();
	}

	void SetLabelString()
	{
		// Sets the OK and Cancel button captions from the UI string table and is called from
		// Awake.
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform,"Button_OK/Label"), StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform,"Button_Cancel/Label"), StringManager.GetUIString(eUIString.UISTRING_BUTTON5));
	}
}
