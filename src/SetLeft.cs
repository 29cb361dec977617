/*
 * Drives the left side of the guild main panel. It switches between a not-joined view
 * (create-guild title and a benefits notice) and a joined view (guild name, mark, ranking, rating,
 * level, record, money and experience bar) for the player's own guild or a visited one. SetFirst
 * caches the child widgets once, and it must run before SetInfo or ActiveBeforAndAfter touch them;
 * Awake only fills static captions. For a joined guild, ActiveBeforAndAfter asks the server for
 * the guild battle status, and Setting shapes the big button from the reply. Update then ticks the
 * button's bottom label as a countdown, and the click handlers branch on the same status.
 */
using UnityEngine;
using static GuildEnum;

public class SetLeft : MonoBehaviour {
	
	public GameObject 	NameInput; // Button_CreateName 버튼 프리팹
	/// <summary>
	/// Set to true at the end of SetFirst, which returns at once when it is already true, so the
	/// widget lookups run only once.
	/// </summary>
	public bool			LoadOk; // load 완료

	private GameObject Group_Info;
	public UIInput	   Notice_After_noticeInput;
	public UISprite	   GuildMark;
	private UISprite   GuildMarkWing;
	private UILabel	   Info_GuildRanking;		// 길드 순위
	private UILabel	   Info_GuildRating;		// 길드 레이팅
	private UILabel	   Info_GuildMoney;
	private UISprite   Tiltle_After_GuildRankGrade;		// 길드 랭킹 등급
	private UILabel	   Tiltle_After_GuildName; // 길드명
	private GameObject GTitle_Befor; // 길드타이틀 "길드창설" 버튼
	private GameObject GTitle_After;
	private GameObject GNotice_Befor; // 길드공고 길드혜태 표시 
	private GameObject GNotice_After;
	private GameObject GButtonAdministration;
	private GameObject GButtonGuildOut; // 길드나가기 버튼
	private GameObject GButton;
	
	private UILabel GLabelButtonTop; // 길드매칭 버튼 텍스트
	private UILabel GLabelButtonMiddle;
	private UILabel GLabelButtonBottom;
	
	private UILabel GLabelGuildLv; // 길드레벨
	private UILabel GLabelGuildRecord; // 길드 전적

	/// <summary>
	/// True while the joined view is shown (set as the inverse of ActiveBeforAndAfter's argument).
	/// It gates the countdown in Update and picks match handling over guild creation on click.
	/// </summary>
	private bool   bGuildJoin; // 가입 체크
	
	private int    iMatching;
	
	/// <summary>
	/// Update redraws the countdown only after fTime has accumulated this many seconds of frame
	/// time, then resets fTime to 0.
	/// </summary>
	private float  fTimeUpdate = 1.0f;
	private float  fTime = 0.0f;
	
	private float  fTimeMatchReUpdate = 1.0f;
	private float  fTimeMatchRe = 0.0f;
	
	/// <summary>
	/// Lets Update send just one status re-check when the countdown reaches zero. Setting turns it
	/// back on after each status reply.
	/// </summary>
	private bool   bTimeEndSendCheck = true;
	
	private UISlider expProgress;
	
	private UILabel LabelExpProgress; // 길드경험치
	
	/// <summary>
	/// Bottom button text cached by Setting for the current battle status. Update appends the
	/// remaining time to it.
	/// </summary>
	private string strLabelButtonBottom = string.Empty;
	
	private Transform TBeforGuildMarkBG;

	// Use this for initialization
	void Awake () 
	{
		SetLabelString();
	}
	
	/// <summary>
	/// Resolves every child widget by its hierarchy path and stores it in the fields. A missing
	/// child makes FindChild return null, so the following .gameObject or .transform access throws.
	/// </summary>
	void SetFirst()
	{
		if(LoadOk == true)
			return;
		
		Transform TrTitle = this.transform.FindChild("Title");
		GTitle_Befor  = TrTitle.FindChild("Befor" ).gameObject; // 길드가입 UI
		GTitle_After  = TrTitle.FindChild("After" ).gameObject; // 길드가입 UI
		
		Tiltle_After_GuildRankGrade = GTitle_After.transform.FindChildRecursiveType<UISprite>("Sprite_RankGrade"); // 길드 랭킹
		Tiltle_After_GuildName = GTitle_After.transform.FindChildRecursiveType<UILabel>("Label"); // 길드명
		
		
		Transform TrNotice = this.transform.FindChild("Notice");
		GNotice_Befor = TrNotice.FindChild("Befor" ).gameObject;
		GNotice_After = TrNotice.FindChild("After" ).gameObject;
		
		Notice_After_noticeInput = GNotice_After.transform.FindChildRecursiveType<UIInput>("Edit_GuildNotice"); // 길드공고
		
		
		Group_Info = this.transform.FindChild("Group_Info").gameObject;
		GuildMark  = Group_Info.transform.FindChildRecursiveType<UISprite>("Sprite_Mark"); // 길드마크
		GuildMarkWing  = Group_Info.transform.FindChildRecursiveType<UISprite>("Sprite_Mark_Wing"); // 길드마크 날개
		GButtonAdministration = Group_Info.transform.FindChild("Button_Administration").gameObject;
		GButtonGuildOut = Group_Info.transform.FindChild("Button_GuildOut").gameObject;
		GLabelGuildLv = Group_Info.transform.FindChildRecursiveType<UILabel>("Label_GuildLv"); // 길드 레벨
		GLabelGuildRecord = Group_Info.transform.FindChildRecursiveType<UILabel>("Label_GuildRecord"); // 길드 전적
		expProgress = Group_Info.transform.FindChildRecursiveType<UISlider>("Progress_EXP");
		LabelExpProgress = expProgress.transform.FindChildRecursiveType<UILabel>("Label"); // 길드 경험치 프로그레스
		
		Info_GuildRanking = Group_Info.transform.FindChildRecursiveType<UILabel>("Group_Info_Value/Label_GuildRanking"); // 길드 순위
		Info_GuildRating  = Group_Info.transform.FindChildRecursiveType<UILabel>("Group_Info_Value/Label_GuildRating"); // 길드 레이팅
		Info_GuildMoney   = Group_Info.transform.FindChildRecursiveType<UILabel>("Group_Info_Value/Label_GuildMoney");
		
		GButton       = this.transform.FindChild("Button").gameObject; // 길드 매칭 버튼

		GLabelButtonTop = this.transform.FindChildRecursiveType<UILabel>("Button/Label_Top");
		GLabelButtonMiddle = this.transform.FindChildRecursiveType<UILabel>("Button/Label_Middle");
		GLabelButtonBottom = this.transform.FindChildRecursiveType<UILabel>("Button/Label_Bottom");
		
		TBeforGuildMarkBG = this.transform.FindChildRecursiveType<Transform>("BeforGuildMarkBG");

		LoadOk = true;
	}
	
	/// <summary>
	/// true shows the not-joined view (create-guild title, benefits notice, empty mark background);
	/// false shows the joined view with the info group. The same flag also decides whether the
	/// battle status is requested from the server.
	/// </summary>
	void ActiveBeforAndAfter(bool bActive)
	{
		GameUtil.SetActive(GTitle_Befor ,  bActive);
		GameUtil.SetActive(GTitle_After , !bActive);
		
		GameUtil.SetActive(GNotice_Befor ,  bActive);
		GameUtil.SetActive(GNotice_After , !bActive);
		
		GameUtil.SetActive(Group_Info , !bActive);
		
		
		if( bActive )
			GameUtil.SetActive(TBeforGuildMarkBG.gameObject, true);
		else
			GameUtil.SetActive(TBeforGuildMarkBG.gameObject, false);
		
		
		// Joined view: the admin and leave buttons depend on the member grade unless admin mode is
		// on, in which case both are disabled.
		if(bActive == false)
		{
			// 길드 관리자
			if(GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().isAdmin == false)
			{
				// Administration is enabled for every grade except 10, and leaving is enabled for
				// every grade except 0.
				GameUtil.NGUI_Button_Enable(GButtonAdministration, (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade != 10) ,true);
				GameUtil.NGUI_Button_Enable(GButtonGuildOut		 , (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade != 0 ) ,true);
			}
			else
			{
				// 길드 관리자
				GameUtil.NGUI_Button_Enable(GButtonAdministration, false, true);
				GameUtil.NGUI_Button_Enable(GButtonGuildOut		 , false, true);
				// Admin mode is consumed here, so the next call to this method goes back to
				// grade-based button states.
				GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().isAdmin = false;
			}
			SetExpProGress();
			GameUtil.SetUISprite(GuildMarkWing, RecvGlobalValue.g_fUserGuildData.guild_mark_wing);
		}
		
		
		
		if(bActive == true)
		{
			// Not joined: the big button becomes a plain create-guild button with only the middle
			// label showing.
			GameUtil.NGUI_Button_Enable(GButton, true, false);
			GameUtil.SetActive(GLabelButtonTop.gameObject, false);
			GameUtil.SetActive(GLabelButtonMiddle.gameObject, true);
			GameUtil.SetActive(GLabelButtonBottom.gameObject, false);
			GameUtil.SetLabelText(GLabelButtonMiddle, StringManager.GetUIString(eUIString.UISTRING_GUILD_CREATE));
		}
		else
		{
			// Joined: the button labels are left for Setting, which runs as the callback of this
			// status request.
			CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(null, new PacketLogicCallbackFun(Setting), null);
		}
			
		bGuildJoin = !bActive;
	}
	
	void SetExpProGress()
	{
		// Experience is shown relative to the current level band. With min 100, max 300 and exp
		// 200, the bar gets 100/200 = 0.5, while the label shows the raw 200 and 300.
		int iMaxExp = RecvGlobalValue.g_fUserGuildData.guild_max_exp - RecvGlobalValue.g_fUserGuildData.guild_min_exp;
		int iNowExp = RecvGlobalValue.g_fUserGuildData.guild_exp - RecvGlobalValue.g_fUserGuildData.guild_min_exp;
		
		GameUtil.SetLabelText(LabelExpProgress, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GEXP),RecvGlobalValue.g_fUserGuildData.guild_exp,RecvGlobalValue.g_fUserGuildData.guild_max_exp));
		
		// A full band sets the bar to 1 directly. This also covers exp equal to min with min equal
		// to max, where the division would be 0/0.
		if( iNowExp == iMaxExp )
		{
			expProgress.value = 1.0f;
		} 
		else 
		{
			expProgress.value = (float)iNowExp/(float)iMaxExp;
		}
	}
	
	/// <summary>
	/// Callback for the guild battle status reply, run in three passes over status_type: label
	/// visibility, label texts, then button enablement.
	/// </summary>
	private void Setting()
	{
		switch( RecvGlobalValue.g_RecvGuildCheckData.status_type)
		{
			case GuildBattleStatusType.Normal : 
				GameUtil.SetActive(GLabelButtonTop.gameObject, false);
				GameUtil.SetActive(GLabelButtonMiddle.gameObject, true);
				GameUtil.SetActive(GLabelButtonBottom.gameObject, false);
			break;
			
			// Matching and every in-progress state use the top and bottom labels; Normal uses only
			// the middle one.
			case GuildBattleStatusType.Match_Ing : 
				GameUtil.SetActive(GLabelButtonTop.gameObject, true);
				GameUtil.SetActive(GLabelButtonMiddle.gameObject, false);
				GameUtil.SetActive(GLabelButtonBottom.gameObject, true);
			break;
			
			case GuildBattleStatusType.Ready_Ing : 
			case GuildBattleStatusType.Battle_Ing : 
			case GuildBattleStatusType.Result_Sum_Ing : 
				GameUtil.SetActive(GLabelButtonTop.gameObject, true);
				GameUtil.SetActive(GLabelButtonMiddle.gameObject, false);
				GameUtil.SetActive(GLabelButtonBottom.gameObject, true);
			break;
		}
		
		
		//길드대전 매칭 신청/취소 버튼 텍스트 설정
		switch( RecvGlobalValue.g_RecvGuildCheckData.status_type)
		{
			case GuildBattleStatusType.Normal : 
				GameUtil.SetLabelText(GLabelButtonMiddle, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REQUEST_OK));
			break;

			case GuildBattleStatusType.Match_Ing : 
				// end_date is compared with the local clock. A non-positive span means the
				// matching period is over.
				System.TimeSpan tsMatch = RecvGlobalValue.g_RecvGuildCheckData.end_date - System.DateTime.Now;
				
				if( tsMatch <= System.TimeSpan.Zero )
				{
					// Once matching time has passed, master and submaster see the cancel text, and
					// other grades see a status text.
					if( RecvGlobalValue.g_RecvGuildCheckData.guild_grid == GuildGridType.Master || RecvGlobalValue.g_RecvGuildCheckData.guild_grid == GuildGridType.SubMaster)
					{
						GameUtil.SetLabelText(GLabelButtonTop, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REQUEST_CANCLE));
					}
					else
					{
						GameUtil.SetLabelText(GLabelButtonTop, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REQUEST_STATUS_2));
					}
					strLabelButtonBottom = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILDWAR_START_PUSH);
				}
				else
				{
					GameUtil.SetLabelText(GLabelButtonTop, StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_MATCHING));
					strLabelButtonBottom = StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_ENTER);
				}
			break;

			case GuildBattleStatusType.Ready_Ing : 
				GameUtil.SetLabelText(GLabelButtonTop, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_ENTER));
				strLabelButtonBottom = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REQUEST_STATUS_3);
			break;

			case GuildBattleStatusType.Battle_Ing : 
				GameUtil.SetLabelText(GLabelButtonTop, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_ENTER));
				strLabelButtonBottom = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REQUEST_STATUS_4);
			break;

			case GuildBattleStatusType.Result_Sum_Ing : 
				GameUtil.SetLabelText(GLabelButtonTop, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_ENTER));
				strLabelButtonBottom = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REQUEST_STATUS_5);
			break;
		}
		
		// The button is re-enabled and the one-shot re-check is re-armed on every status reply.
		// Plain members then get a disabled button while the guild is idle or matching.
		GameUtil.NGUI_Button_Enable(GButton, true, false);
		bTimeEndSendCheck = true;
		//버튼 클릭 기능
		//길드대전 매칭 신청/취소 
		switch( RecvGlobalValue.g_RecvGuildCheckData.status_type)
		{
			case GuildBattleStatusType.Normal : 
			case GuildBattleStatusType.Match_Ing : 
				if( RecvGlobalValue.g_RecvGuildCheckData.guild_grid == GuildGridType.Member )
					GameUtil.NGUI_Button_Enable(GButton, false, true);
			break;
		}
	}
	
	/// <summary>
	/// While the joined view is up and status data exists, the bottom label is rewritten once per
	/// fTimeUpdate seconds. It is empty when idle, plain text when matching without an end date
	/// (i_end_date below 1), and otherwise a countdown to end_date.
	/// </summary>
	void Update()
	{
		if( bGuildJoin == true )
		{
			if(GLabelButtonBottom == null || RecvGlobalValue.g_RecvGuildCheckData == null )
				return;
			
			if( fTime < fTimeUpdate )
				fTime += Time.deltaTime;
			else
			{
				if( RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Normal )
				{
					GameUtil.SetLabelText(GLabelButtonBottom, string.Empty);
				}
				else if( RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Match_Ing && RecvGlobalValue.g_RecvGuildCheckData.i_end_date < 1 )
				{
					GameUtil.SetLabelText(GLabelButtonBottom, (strLabelButtonBottom));
				}
				else
				{
					System.TimeSpan t = RecvGlobalValue.g_RecvGuildCheckData.end_date - System.DateTime.Now;
				
					// The countdown has run out: matching keeps its text, and the other states
					// show a zero time.
					if( t <= System.TimeSpan.Zero )
					{
						// 종료됨 허브에서 정상 종료면 곧나온다 // 강종이거나 이짓 할때 ( 종료 시간 안됬는데 들어가고 나가기 등 )
						// 리스트 갱신 // 쓰레드 문제인지 서버 로딩 문제인지 종료후 바로 받아서 시간을 못 받는데 경우가 있어서 지연 시킨다.
						
						if( RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Match_Ing )
							GameUtil.SetLabelText(GLabelButtonBottom, (strLabelButtonBottom));
						else
							GameUtil.SetLabelText(GLabelButtonBottom, (strLabelButtonBottom + " " + "00:00:00"));

						if( bTimeEndSendCheck == true )
						{
							bTimeEndSendCheck = false;
							// The reply is routed to SetInfo, which rebuilds the view and, through
							// ActiveBeforAndAfter, asks for the status again; Setting then re-arms
							// the flag.
							CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(new PacketLogicCallbackFun(SetInfo), null, null);
						}
					}
					else
					{
						// Only the hours, minutes and seconds components of the span are used. A
						// span of 1:05:09 shows as the cached text followed by "01:05:09".
						GameUtil.SetLabelText(GLabelButtonBottom, (strLabelButtonBottom + " " + GetstringTime(t.Hours) + ":" + GetstringTime(t.Minutes) + ":" + GetstringTime(t.Seconds)));
					}
				}
				
				fTime = 0;
			}
		}
	}
	
	/// <summary>
	/// Pads a time component to two digits: 7 gives "07", 42 gives "42", and zero or negative gives
	/// "00".
	/// </summary>
	private string GetstringTime(int ntime)
	{
		string strTime = string.Empty;
		
		if( ntime <= 0 )
		{
			strTime = "00";
		}
		else if( ntime < 10 )
		{
			strTime = "0" + ntime.ToString();
		}
		else
		{
			strTime = ntime.ToString();
		}
		
		return strTime;
	}
	
	/// <summary>
	/// Rebuilds the panel from the global guild data. The own-guild path shows the joined view only
	/// when GuildSeq is positive and the member's join flag is GuildMember; every other case falls
	/// back to the not-joined view.
	/// </summary>
	public void SetInfo()
	{
		if(GuildMainPanel.instance.IsVisitGuild == false)
		{
			// 길드 가입유무 검사
			if(RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
			{
				if( RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == (int)GuildEnum.GuildMemberStatus.GuildMember)
				{
					ActiveBeforAndAfter(false);
					// MarkName is indexed by GuildMarkNum, so the mark number must lie within that
					// array.
					GameUtil.SetUISprite(GuildMark, GuildMainPanel.instance.MarkName[RecvGlobalValue.g_fUserGuildData.GuildMarkNum]);
					GameUtil.SetUISprite(GuildMarkWing, RecvGlobalValue.g_fUserGuildData.guild_mark_wing);
					GameUtil.SetUISprite(Tiltle_After_GuildRankGrade, GameUtil.GetGuildRankGrade(RecvGlobalValue.g_fUserGuildData.GuildWarRanking));
					
					RecvGuildData guildData = RecvGlobalValue.g_fUserGuildData;
					RecvGuildMemberData memberData = RecvGlobalValue.g_lMyGuildMemberData;
					
					// 방어코드
					if(guildData == null || memberData == null)
					{
						ActiveBeforAndAfter(true);
						return;
					}
					
					Notice_After_noticeInput.transform.FindChild("Label_GuildNotice").GetComponent<UILabel>().text	= RecvGlobalValue.g_fUserGuildData.GuildNotice; // 길드공고
					
					Tiltle_After_GuildName.text = guildData.GuildName;
					
					GameUtil.SetLabelText(Info_GuildRanking, ((guildData.GuildWarRanking > 0) ? guildData.GuildWarRanking.ToString("N0") : "-") + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK));
					GameUtil.SetLabelText(Info_GuildRating, guildData.GuildWarRating.ToString("N0") + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT));
					GameUtil.SetLabelText(GLabelGuildLv, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GLV), RecvGlobalValue.g_fUserGuildData.guild_level));
					GameUtil.SetLabelText(GLabelGuildRecord,string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_RECORD), RecvGlobalValue.g_fUserGuildData.win_cnt, RecvGlobalValue.g_fUserGuildData.draw_cnt, RecvGlobalValue.g_fUserGuildData.lose_cnt));
					GameUtil.RePostionSettonUISpriteAndUILabel(Tiltle_After_GuildRankGrade, Tiltle_After_GuildName, false, 5f, 10f, 1f);
					// The rank grade sprite is positioned next to the name and then hidden on the
					// own-guild path. The visiting path leaves it visible.
					GameUtil.SetActive(Tiltle_After_GuildRankGrade.gameObject,false);
					
					UpdateGuildMoney();
				}
				else
				{
					ActiveBeforAndAfter(true);
				}
			}
			else
			{
				ActiveBeforAndAfter(true);
			}
		}
		else
		{
			// Visiting another guild always uses the joined layout, filled from g_fVisitGuildData
			// instead of the player's own data.
			ActiveBeforAndAfter(false);
			
			// 방문길드 정보 가져오기
			RecvGuildData temp = RecvGlobalValue.g_fVisitGuildData;
			
			// 값 체크
			if(RecvGlobalValue.g_fVisitGuildData == null)
			{
				// With no visit data, the visit flag is cleared and the method runs once more on
				// the own-guild path. Because the flag is now false, that second call does not
				// come back here.
				GuildMainPanel.instance.IsVisitGuild = false;
				SetInfo();
				return;
			}
			
			ActiveBeforAndAfter(false);
			
			Tiltle_After_GuildName.text = temp.GuildName;
			
			GameUtil.SetLabelText(Info_GuildRanking, ((temp.GuildWarRanking > 0) ? temp.GuildWarRanking.ToString("N0") : "-") + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK));
			GameUtil.SetLabelText(Info_GuildRating, temp.GuildWarRating.ToString("N0") + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT));
			GameUtil.SetLabelText(GLabelGuildLv, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GLV), temp.guild_level));
			GameUtil.SetLabelText(GLabelGuildRecord,string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_RECORD), temp.win_cnt, temp.draw_cnt, temp.lose_cnt));
			
			GameUtil.SetUISprite(GuildMark, GuildMainPanel.instance.MarkName[temp.GuildMarkNum]);
			GameUtil.SetUISprite(GuildMarkWing, temp.guild_mark_wing);
			GameUtil.SetUISprite(Tiltle_After_GuildRankGrade, GameUtil.GetGuildRankGrade(temp.GuildWarRanking));
			GameUtil.RePostionSettonUISpriteAndUILabel(Tiltle_After_GuildRankGrade, Tiltle_After_GuildName, false, 5f, 10f, 1f);
			
			UpdateGuildMoney();
		}
	}
	
	// 길드 창설
	void OnButtonGuildMatchState_And_CreateGuild()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		if( bGuildJoin == true)
		{
			switch( RecvGlobalValue.g_RecvGuildCheckData.status_type)
			{
				case GuildBattleStatusType.Normal : 
					OnMatch();
				break;
					
				case GuildBattleStatusType.Match_Ing : 
					ApplyCancel();
				break;
					
				case GuildBattleStatusType.Ready_Ing : 
				case GuildBattleStatusType.Battle_Ing : 
				case GuildBattleStatusType.Result_Sum_Ing :
					GotoGuildWar();
				break;
			}

		}
		else
		{
			ButtonCreate();
		}
	}
	
	// 길드대전 매칭 클릭
	private void OnMatch()
	{
		// The apply reply refreshes the whole panel through SetInfo.
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleApply(new PacketLogicCallbackFun(SetInfo));
	}
	
	//길드대전으로 이동
	private void GotoGuildWar()
	{
		// Entry needs the player's level to reach the global open level. Below it, a message
		// formatted with that level is shown, with different wording for the idle state and the
		// active states.
		int iNowLevel 	 = GameUtil.GetLevel(GameFramework.Instance.PlayerKey.TableID);
		int iOpneLevel = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_GUILDCREATE_OPEN_LEVEL);
		
		if(iNowLevel < iOpneLevel)
		{
			switch( RecvGlobalValue.g_RecvGuildCheckData.status_type)
			{
				case GuildBattleStatusType.Normal : 
					string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_NO_REQUEST);
					string strMessageResult = string.Format(strMessage, iOpneLevel);
				
				DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(strMessageResult), eMessageBox.MSG_TYPE_OK, null);
				break;
					
				case GuildBattleStatusType.Match_Ing : 
				case GuildBattleStatusType.Ready_Ing : 
				case GuildBattleStatusType.Battle_Ing : 
				case GuildBattleStatusType.Result_Sum_Ing :
					
					string strMessage2 = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_NO_ADMISSION);
					string strMessageResult2 = string.Format(strMessage2, iOpneLevel);
				
				DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(strMessageResult2), eMessageBox.MSG_TYPE_OK, null);
				break;
			}
			return;
		}
		
		// Entry runs as a chain of server calls: status check, then Send_Packet, then match info,
		// then GotoGuildWarScene.
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(null, null, new PacketLogicCallbackFun(Send_Packet));
	}
	
	private void Send_Packet()
	{
		// 어웨이크 재 시작으로 인한 왼쪽 리스트 클릭 처리 막기
		RecvGlobalValue.g_NoAwakeSendMatchInfo = true;
		
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(null, new PacketLogicCallbackFun(GotoGuildWarScene));
	}
	
	private void GotoGuildWarScene()
	{
		//씬전환
		GameFramework.Instance.isGuildRoomBackGuildWindow = true;
		// The flag is set before the scene change. The battle TCP connection is opened only if its
		// singleton exists.
		GameFramework.Instance.GotoScene("SceneGuildWarLobby", true, false);
		
		if(GuildBattleTcp.Instance)
			GuildBattleTcp.Instance.Connect();
	}
	
	// 길드대전 매칭 취소 클릭
	private void OnMatchCancelOn()
	{
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(null, null, new PacketLogicCallbackFun(ApplyCancel));
	}
	
	/// <summary>
	/// While matching, a yes/no dialog precedes cancellation. In the other states the panel is just
	/// refreshed, with a notice first for the active battle states.
	/// </summary>
	void ApplyCancel()
	{
		switch( RecvGlobalValue.g_RecvGuildCheckData.status_type)
		{
			case GuildBattleStatusType.Match_Ing : 
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILDWAR_CANCEL, eMessageBox.MSG_TYPE_YES_NO, GuildBattleApplyCancelBeforCheck);
			break;
				
			case GuildBattleStatusType.Ready_Ing : 
			case GuildBattleStatusType.Battle_Ing : 
			case GuildBattleStatusType.Result_Sum_Ing :
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_MACHING_PUSH, null, null);
				SetInfo();
			break;
				
			case GuildBattleStatusType.Normal : 
				SetInfo();
			break;
		}
	}
	
	void GuildBattleApplyCancelBeforCheck()
	{
		// The status is checked again after the player confirms, and only then is the cancel
		// request sent. The cancel reply ends in SetInfo.
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(new PacketLogicCallbackFun(GuildBattleApplyCancel), null, null);
	}
	
	void GuildBattleApplyCancel() // 길드대전 매칭 취소
	{
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleApplyCancel(new PacketLogicCallbackFun(SetInfo));
	}
	
	// 길드 창설 버튼 액션
	void ButtonCreate()
	{
		if(RecvGlobalValue.g_bPacketLoad == true)
			return;
		
		GlobalData TableMinLevel;
		GlobalData TableMinGold;

		string strMessage;
		string strMessageResult;
		
		// The level is parsed from the last two decimal digits of the player ID, so 10345 gives
		// 45. An ID with fewer than two digits makes Substring throw.
		string LastNumber = RecvGlobalValue.GetSelectClassData().iPlayerID.ToString();
		int iLevel 		  = System.Convert.ToInt32(LastNumber.Substring(LastNumber.Length-2, 2));		
		
		if(RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
		{
			if(RecvGlobalValue.g_fUserGuildData.GuildJoinFlag == (int)GuildEnum.GuildMemberStatus.GuildJoinAgreeFlag)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_STATUS_AGREEWAITING, eMessageBox.MSG_TYPE_OK, null);
				return;
			}
			else if (RecvGlobalValue.g_fUserGuildData.GuildJoinFlag == (int)GuildEnum.GuildMemberStatus.GuildSecesionFlag)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_STATUS_AGREEWAITING, eMessageBox.MSG_TYPE_OK, null);
				return;
			}
		}
		
		// 레벨이 부족합니다.
		if(GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GuildCreate_MinLevel, out TableMinLevel) == true)
		{
			if(iLevel < TableMinLevel.Value)
			{
				strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_LEVEL);
				strMessageResult = string.Format(strMessage,TableMinLevel.Value.ToString());

				DynamicUIManager.ShowMessageBox(strMessageResult, eMessageBox.MSG_TYPE_OK, null);
				return;
			}
		}
		// 골드가 부족합니다
		if(GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GuildCreate_MinGold, out TableMinGold) == true)
		{
			if(RecvGlobalValue.g_kRecvUserData.iGold < TableMinGold.Value)
			{
				strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_GOLD);
				strMessageResult = string.Format(strMessage,TableMinGold.Value.ToString());
				
				DynamicUIManager.ShowMessageBox(strMessageResult, eMessageBox.MSG_TYPE_OK, null);
				return;
			}
		}
		
		// Creation is refused until a full day has passed since g_GuildDeleteDate. A deletion at
		// 10:00 blocks creation until 10:00 the next day.
		if(GlobalUtils.GetNowTime().CompareTo(RecvGlobalValue.g_GuildDeleteDate.AddDays(1)) < 0)
		{
			GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_DAY);
			return;
		}
		
		SetCreatePanel();
	}
	
	/// <summary>
	/// Switches the panel to the guild info tab and has the bottom bar rebuild its buttons for that
	/// tab.
	/// </summary>
	void AREventCompleteCallBack ()
	{
		GuildMainPanel.currTab = GuildTab.GuildInfo;
		GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
	}
	
	
	/// <summary>
	/// Creates the name input panel from the NameInput prefab under this object. The scale is reset
	/// because reparenting keeps the world scale, and the mode is set before SetDescription is
	/// invoked.
	/// </summary>
	void SetCreatePanel()
	{
		GameObject m_CreateTitle	= (GameObject)Object.Instantiate(NameInput);
		
		m_CreateTitle.transform.parent 		= transform;
		m_CreateTitle.transform.localScale 	= Vector3.one;
		
		m_CreateTitle.GetComponent<CreateNameInput>().mode = CreateNameInput.EditMode.GuildCreate;
		m_CreateTitle.SendMessage("SetDescription");
	}
	
	
	/// <summary>
	/// Enters admin mode. The admin button is disabled, the admin options bar is built, and the
	/// bottom bar is told to redraw with isAdmin set; ActiveBeforAndAfter clears the flag again
	/// later.
	/// </summary>
	void OnButtonAdmin()
	{
		GameUtil.NGUI_Button_Enable(GButtonAdministration, false, true);
		GuildMainPanel.instance.AdminOption.GetComponent<GuildAdminOption>().SetBar();
		
		GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().isAdmin = true;
		GuildMainPanel.instance.Bottom.SendMessage("SetButton");
	}
	
	void OnButtonOut()
	{
		// MemberGrade 0 길드장 10가입대기
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberGrade != 0)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
			
			if(RecvGlobalValue.g_bPacketLoad == true)
				return;
			
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_MENU_GUILDOUT, eMessageBox.MSG_TYPE_YES_NO, GuildOutOk);
		}
	}
	
	/// <summary>
	/// The grade and packet-load guards from OnButtonOut are repeated when the confirmation
	/// arrives. The withdrawal request hands GuildDestroy as its completion handler.
	/// </summary>
	void GuildOutOk()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		if(RecvGlobalValue.g_bPacketLoad == true)
			return;
		
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
			return;
		
		GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildUpdateFlag.GUILD_DRAWAL , 0 , string.Empty, 0, 0, 0, string.Empty, GuildMainPanel.instance.GuildDestroy, null);
	}
	
	/// <summary>
	/// The money label is written only when the member record has a positive guild sequence;
	/// otherwise it keeps its previous text.
	/// </summary>
	public void UpdateGuildMoney()
	{
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0)
		{
			GameUtil.SetLabelText(Info_GuildMoney, RecvGlobalValue.g_fUserGuildData.guild_money.ToString("N0"));
		}
	}
	
	/// <summary>
	/// Fills the fixed captions by path during Awake. These captions do not depend on the guild
	/// data, so they are set without the cached fields from SetFirst.
	/// </summary>
	void SetLabelString()
	{
		GameUtil.FindUILabelAndSetText(this.transform, "Group_Info/Group_Info_Caption/Label_Ranking", StringManager.GetUIString(eUIString.UISTRING_GUILD_RANK_CAPTION));
		GameUtil.FindUILabelAndSetText(this.transform, "Group_Info/Group_Info_Caption/Label_Rating", StringManager.GetUIString(eUIString.UISTRING_GUILD_RATING_CAPTION));
		GameUtil.FindUILabelAndSetText(this.transform, "Group_Info/Group_Info_Caption/Label_Money", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GMONEY));
		
		GameUtil.FindUILabelAndSetText(this.transform, "Group_Info/Button_Administration/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_ADMIN));
		
		GameUtil.FindUILabelAndSetText(this.transform, "Group_Info/Button_GuildOut/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_OUT));

		GameUtil.FindUILabelAndSetText(this.transform, "Notice/After/Group_Caption/Label_NoticeCaption", StringManager.GetUIString(eUIString.UISTRING_GUILD_NOTICE_CAPTION));
		GameUtil.FindUILabelAndSetText(this.transform, "Notice/Befor/Label", GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_GUILD_JOIN_BENEFIT)));
		
		GameUtil.FindUILabelAndSetText(this.transform, "Title/Befor/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_CREATE));
		
		GameUtil.FindUILabelAndSetText(this.transform, "Label_BuffTitle", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GBUFF));
		
		GameUtil.FindUILabelAndSetText(this.transform, "Group_Info/Label_GuildRecordTitle", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_RECORDUI));
	}
	
	/// <summary>
	/// Shows the same formatted experience text as the progress label, in a balloon.
	/// </summary>
	void OnEXP()
	{
		DynamicBallonMsg.ShowBallonBox(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GEXP),RecvGlobalValue.g_fUserGuildData.guild_exp,RecvGlobalValue.g_fUserGuildData.guild_max_exp));
	}
}
