/*
 * A panel that lists the challenge modes, one button slot for each ChallengeModeType value below
 * MAXTYPE. Awake finds each slot's button, labels and dimming overlay, hides them all, registers
 * the panel and schedules a check for a mode reserved before the panel opened. Start fills in
 * names and descriptions, then locks or unlocks each slot. PVP, Wave and guild war are gated by
 * player level and then by the ChallengeMode table row, whose id is the slot index + 1. The other
 * slots are gated by the table alone. The guild war button runs a chain of checks: guild
 * membership, then a server status packet, then match info and the lobby scene. Where a check
 * fails, Dummy instead fills the global guild data with fixed sample values for a practice lobby.
 */
using UnityEngine;
using System;

public class ChallengeModePanel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no panel exists.
	/// </summary>
	public static ChallengeModePanel instance;
	GameObject[] GroupBtn;
	UILabel[] Label_Desc;
	UILabel[] Label_ComingSoon;
	UILabel[] Label_Checking;
	UILabel[] Label_Level;
	UISprite[] BG_Alpha;
	GameObject ButtonClose;
	public bool m_bNeedModelRefresh = false;
	
	/// <summary>
	/// When not None, CloseCallBack hands this value to SceneMain.TutorialEndNextDungeon and then
	/// resets it to None, so it is used once.
	/// </summary>
	public static PanelType g_eInduceDungeonSceneFromTutorial = PanelType.None;
	
	/// <summary>
	/// Condition values from the ChallengeMode table. Any Condition above 0 locks the slot. Only
	/// these two values also show a label.
	/// </summary>
	private const int CHALLENGEMODE_CHECKING = 1;
	private const int CHALLENGEMODE_OPENSCHEDULE = 2;
	
	void Awake()
	{
		Transform tParent = this.transform.FindChild( "GroupBtn" );
		if( tParent == null )
		{
			Debug.LogError("ChallangeModePanel is GroupBtn NULL");
		}
		
		// All six arrays are indexed by the ChallengeModeType value of the slot.
		GroupBtn = new GameObject[(int)ChallengeModeType.MAXTYPE];
		Label_Desc = new UILabel[(int)ChallengeModeType.MAXTYPE];
		Label_ComingSoon = new UILabel[(int)ChallengeModeType.MAXTYPE];
		Label_Checking = new UILabel[(int)ChallengeModeType.MAXTYPE];
		Label_Level = new UILabel[(int)ChallengeModeType.MAXTYPE];
		BG_Alpha = new UISprite[(int)ChallengeModeType.MAXTYPE];
		for( int icount = 0; icount<(int)ChallengeModeType.MAXTYPE; icount++)
		{
			// Slots 0 to 5 are matched to fixed child button names under GroupBtn.
			if( icount == 0 )	GroupBtn[icount] = tParent.FindChild("Button_PVP").gameObject;
			if( icount == 1 )	GroupBtn[icount] = tParent.FindChild("Button_Wave").gameObject;
			if( icount == 2 )	GroupBtn[icount] = tParent.FindChild("Button_GuildWar").gameObject;
			if( icount == 3 )	GroupBtn[icount] = tParent.FindChild("Button_Infinity_Tower").gameObject;
			if( icount == 4 )	GroupBtn[icount] = tParent.FindChild("Button_Dradon_Demolition").gameObject;
			if( icount == 5 )	GroupBtn[icount] = tParent.FindChild("Button_Working").gameObject;
			
			Label_Desc[icount]  = GroupBtn[icount].transform.FindChild("Label_Desc").GetComponent<UILabel>();
			// Every label and overlay starts hidden. Start and the set methods decide which ones
			// appear.
			Label_Desc[icount].gameObject.SetActive(false);
			
			Label_ComingSoon[icount] = GroupBtn[icount].transform.FindChild("Label_ComingSoon").GetComponent<UILabel>();
			Label_ComingSoon[icount].gameObject.SetActive(false);	
			
			Label_Checking[icount] = GroupBtn[icount].transform.FindChild("Label_Checking").GetComponent<UILabel>();
			Label_Checking[icount].gameObject.SetActive(false);	
			
			Label_Level[icount] = GroupBtn[icount].transform.FindChild("Label_Level").GetComponent<UILabel>();
			Label_Level[icount].gameObject.SetActive(false);	
			
			BG_Alpha[icount] = GroupBtn[icount].transform.FindChild("Background_Alpha").GetComponent<UISprite>();
			BG_Alpha[icount].gameObject.SetActive(false);
		}			
		
		ButtonClose = transform.Find("Button_Close").gameObject;
		if( ButtonClose == null )
		{
			Debug.LogError("ChallangeModePanel is ButtonClose NULL");
		}

		instance = this;

		GameFramework.Instance.Panel_add(gameObject);

		// reservePanelOpen is called through Invoke, a tenth of a second later, instead of
		// directly here.
		Invoke("reservePanelOpen", 0.1f);
	}

	/// <summary>
	/// MAXTYPE means nothing is reserved. Other code can set this before the panel opens so that
	/// the panel jumps straight to a mode.
	/// </summary>
	public static ChallengeModeType reservedPanel = ChallengeModeType.MAXTYPE;

	void reservePanelOpen()
	{
		if( reservedPanel != ChallengeModeType.MAXTYPE )
		{
			// Only PVP and WAVE are handled, and the reservation is reset only for them. Any other
			// reserved value is left as it was.
			switch(reservedPanel)
			{
				case ChallengeModeType.PVP:
				{
					GotoPVP();
					reservedPanel = ChallengeModeType.MAXTYPE;
				}
				break;
				case ChallengeModeType.WAVE:
				{
					GotoWave();
					reservedPanel = ChallengeModeType.MAXTYPE;
				}
				break;
			}
		}
	}
	
	void Start()
	{
		SetLabelString();
		PanelTitle.ShowPanelTitle(PanelType.ChallengeMode, false, OnButtonClose);
		showPanel();
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	void showPanel()
	{
		setChallengeMode();
	}
	
	void setChallengeMode()
	{		
		// The level comes from the player's table id and is compared with each mode's open level.
		int PlayerLevel = GameUtil.GetLevel(GameFramework.Instance.PlayerKey.TableID);
		
		setChallengeModeType( PlayerLevel, ChallengeModeType.PVP, GlobalContentsDefine.GLOBAL_PVP_OPEN_LEVEL );
		setChallengeModeType( PlayerLevel, ChallengeModeType.WAVE, GlobalContentsDefine.GLOBAL_WAVE_OPEN_LEVEL );
		setChallengeModeType( PlayerLevel, ChallengeModeType.GUILDWAR, GlobalContentsDefine.GLOBAL_GUILDCREATE_OPEN_LEVEL );
		setNotChallengeModeType( PlayerLevel, ChallengeModeType.INFINITY_TOWER);
		setNotChallengeModeType ( PlayerLevel , ChallengeModeType.DRAGON_DEMO);
		setNotChallengeModeType(PlayerLevel, ChallengeModeType.SIXTH_DEV);
	}
	
	/// <summary>
	/// The level gate comes first. A slot under the open level is locked and shows the required
	/// level. Only a slot that passes the gate is checked against the table, which can lock it
	/// again. For example, at level 9 with an open level of 10 the slot is locked and shows 10. At
	/// level 10 the table decides.
	/// </summary>
	void setChallengeModeType( int playerLv, ChallengeModeType ChallengeType, GlobalContentsDefine GlobalDefine)
	{
		bool	checkFlag = false;
		
		showDescLabel( (int)ChallengeType, true );
		if( playerLv >= GameUtil.GetGlobalValue( GlobalDefine ) )
		{
			challengeActive( (int)ChallengeType, true );
			showLabelLv((int)ChallengeType, false);
			checkFlag = true;
		}
		else
		{
			challengeActive( (int)ChallengeType, false );
			setLabelLv((int)ChallengeType, GlobalDefine);
			showLabelLv((int)ChallengeType, true);
		}
		
		if(checkFlag)
		{
			challengeModeTableCheck((int)ChallengeType);	
		}
	}
	
	/// <summary>
	/// The level is not used here. The level label stays hidden from Awake, and the table alone
	/// decides.
	/// </summary>
	void setNotChallengeModeType( int playerLv, ChallengeModeType ChallengeType)
	{
		showDescLabel( (int)ChallengeType, true );
		challengeModeTableCheck((int)ChallengeType);
	}
	
	/// <summary>
	/// Reads table row tableID + 1, so slot 0 uses row 1. The slot is unlocked only when Open is
	/// nonzero and Condition is 0 or less. Condition 1 shows the checking label and 2 shows the
	/// coming soon label. A higher Condition locks the slot with no label. If no row is found, the
	/// slot keeps whatever state it had.
	/// </summary>
	void challengeModeTableCheck(int tableID)
	{
		ChallengeModeData data;
		if(GameFramework.Instance._ChallengeModeTable.GetData(tableID+1,out data))
		{
			if( data.Open == 0 || data.Condition > 0)
				challengeActive(tableID, false);
			else 
				challengeActive(tableID, true);
			
			if( data.Condition == CHALLENGEMODE_CHECKING )
			{
				showCheckingLabel(tableID, true);
			}
			else
			{
				showCheckingLabel(tableID, false);	
			}
			
			if( data.Condition == CHALLENGEMODE_OPENSCHEDULE )	// 오픈 예정
			{
				showCommingSoonLabel(tableID, true);
			}
			else
			{
				showCommingSoonLabel(tableID, false);	
			}
			
		}
	}
	
	/// <summary>
	/// Disabling the BoxCollider makes the button unclickable. The Background_Alpha overlay is
	/// shown exactly when the slot is locked.
	/// </summary>
	void challengeActive(int index, bool isShow)
	{
		if( GroupBtn[index] != null )
		{
			BoxCollider boxCollider = GroupBtn[index].transform.GetComponent<BoxCollider>();
			boxCollider.enabled = isShow;
		}
		if( BG_Alpha[index] != null )
			BG_Alpha[index].gameObject.SetActive( !isShow );		
	}
	
	void showDescLabel(int index, bool isShow )
	{
		if( Label_Desc[index] != null )
			Label_Desc[index].gameObject.SetActive( isShow );
	}
	
	void showLabelLv(int index, bool isShow)
	{
		if( Label_Level[index] != null )
			Label_Level[index].gameObject.SetActive ( isShow );
	}
	
	/// <summary>
	/// Fills the localized open-level format with the integer open level. It also activates the
	/// label itself.
	/// </summary>
	void setLabelLv( int nindex, GlobalContentsDefine globalDefine )
	{
		string UIFormatString = StringManager.GetUIString(eUIString.UISTRING_CHALLENGE_OPEN_LEVEL);
		if( Label_Level[nindex] != null )
		{
			Label_Level[nindex].gameObject.SetActive(true);
			int globalValue = (int) GameUtil.GetGlobalValue(globalDefine);
			Label_Level[nindex].text = string.Format(UIFormatString, globalValue);
		}
	}
	
	void showCommingSoonLabel(int index, bool isShow)
	{
		if( Label_ComingSoon[index] != null )
			Label_ComingSoon[index].gameObject.SetActive(isShow);
	}
	
	/// <summary>
	/// The checking text is written only when the label is shown. Hiding it leaves the old text in
	/// place.
	/// </summary>
	void showCheckingLabel(int index, bool isShow)
	{
		if( Label_Checking[index] != null )
		{
			if( isShow )
				Label_Checking[index].text = StringManager.GetUIString(eUIString.UISTRING_CHECKING);
			Label_Checking[index].gameObject.SetActive(isShow);
		}	
	}
	
	/// <summary>
	/// Closing goes through GameFramework.Panel_close. The teardown for this panel itself is in
	/// CloseCallBack.
	/// </summary>
	void OnButtonClose()
	{
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);	
	}
	
	void CloseCallBack()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
	
		PanelTitle.HidePanelTitle();

		// This only sets SceneMain's unit reload flag. It does not reload anything here.
		if( m_bNeedModelRefresh )
		{
			//유닛을 내리고 올려야 계산에 의해 우측 상단에 제한된 정보가 표시되지 않을 것 같아 다시 로드하도록 설정함.
			SceneMain.ms_bUnitLoadRefresh = true;
		}
		
		//특수씬에서 시작해서 일반 씬으로 들어간다..
		if( null != SceneMain.instance && PanelType.None != g_eInduceDungeonSceneFromTutorial )
		{
			SceneMain.instance.TutorialEndNextDungeon( g_eInduceDungeonSceneFromTutorial );
			g_eInduceDungeonSceneFromTutorial = PanelType.None;
		}
		
		// Both global flags are read and reset before the panel object is destroyed.
		Destroy(gameObject);	
	}
	
	void GotoPVP()
	{
		// This panel is closed first, then the target mode's panel is opened.
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);	
		SceneMain.OpenPanel(PanelType.PVP);
	}
	
	void GotoWave()
	{
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);	
		SceneMain.OpenPanel(PanelType.Wave);
	}
	
	void GotoGuildWar()
	{
		// A player must have a guild sequence above 0 and a completed join. Otherwise a yes/no box
		// offers the practice lobby through Dummy, and no packet is sent.
		if( (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq<=0) || 
			(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag!=(long)GuildEnum.GrildMemberMemberJoinFlagType.JoinCompletion))
		{
			DynamicUIManager.ShowMessageBox( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_BATTLE_START_TUTOLIAL_1), eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(Dummy), null);
			return;
		}
		// The guild battle status check is sent with Send_Packet as its callback. Send_Packet
		// reads the status the response stored in g_RecvGuildCheckData.
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(Send_Packet, null);
	}

	void Send_Packet()
	{
		// Normal and Match_Ing both stop here with a practice prompt. Only the other statuses
		// request match info and go on into the lobby.
		if( (RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Normal) ||
			(RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Match_Ing))
		{
			if(RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Normal)
			{
				DynamicUIManager.ShowMessageBox( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_BATTLE_START_TUTOLIAL_2), eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(Dummy), null);
			}
			else if(RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Match_Ing)
			{
				DynamicUIManager.ShowMessageBox( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_BATTLE_START_TUTOLIAL_3), eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(Dummy), null);
			}
			return;
		}
		// Any status other than Normal or Match_Ing requests match info, with GotoGuildWarScene as
		// the callback that enters the lobby.
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(null, GotoGuildWarScene);
	}

	void GotoGuildWarScene()
	{
		// These flags are set before GotoScene, and the TCP connection is started after it, only
		// when a GuildBattleTcp instance exists.
		RecvGlobalValue.g_NoAwakeSendMatchInfo = true;
		
		GameFramework.Instance.isGuildRoomBackGuildWindow = false;
		GameFramework.Instance.GotoScene("SceneGuildWarLobby",true,false);	
			
		if( null != GuildBattleTcp.Instance )
		{
			GuildBattleTcp.Instance.Connect();	
		}
	}
		
	void GotoInfinityTower()
	{
	}
		
	void GotoDragonDemolition()
	{
	}
	
	void GotoWorking()
	{
	}
	
	/// <summary>
	/// Names come from consecutive UI string ids starting at 780, so slot 2 reads id 782. A
	/// description is set only when the table has a row for the slot.
	/// </summary>
	void SetLabelString()
	{
		for( int i=0;i<(int)ChallengeModeType.MAXTYPE;i++)
		{
			ChallengeModeData data;
			if( GameFramework.Instance._ChallengeModeTable.GetData(i+1,out data) )
			{
				string Desc = GameUtil.GetLineFeed( DescriptionTable.GetDescriptionString( data.DescriptionID ) );
				Label_Desc[i].text = Desc;
			}
						
			UILabel labelName = GroupBtn[i].transform.FindChild("Label_Name").GetComponent<UILabel>();
			labelName.text = StringManager.GetUIString((eUIString)( 780+i ) );   
		}
	}
	
	/// <summary>
	/// Overwrites the global guild battle data with a fixed two-guild match, then enters the guild
	/// war lobby. It is the yes callback for each practice prompt.
	/// </summary>
	void Dummy()
	{
		if( null == RecvGlobalValue.g_RecvGuildMainData )
		{
			// Creates the global object when it is missing, so the fields below always have a
			// target.
			RecvGlobalValue.g_RecvGuildMainData = new RecvGuildMainData();
		}
		
		#region 길드1
		RecvGlobalValue.g_RecvGuildMainData.guild_seq_1 = 1;
		RecvGlobalValue.g_RecvGuildMainData.guild_name_1 = StringManager.GetUIString(eUIString.UISTRING_GUILD_TUTORIAL_TEAM1_NAME);
		RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_1 = 100;
		RecvGlobalValue.g_RecvGuildMainData.Now_gain_score_cnt_1 = 100;
		RecvGlobalValue.g_RecvGuildMainData.guild_mark_1 = "1";
		RecvGlobalValue.g_RecvGuildMainData.guild_mark_wing_1 = "GuildWingA";
		RecvGlobalValue.g_RecvGuildMainData.guild_ranking_1 = 1;
		RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_1 = 2;
		RecvGlobalValue.g_RecvGuildMainData.win_cnt_1 = 0;
		RecvGlobalValue.g_RecvGuildMainData.lose_cnt_1 = 0;
		RecvGlobalValue.g_RecvGuildMainData.draw_cnt_1 = 0;
		#endregion
		#region 길드2
		RecvGlobalValue.g_RecvGuildMainData.guild_seq_2 = 2;
		RecvGlobalValue.g_RecvGuildMainData.guild_name_2 = StringManager.GetUIString(eUIString.UISTRING_GUILD_TUTORIAL_TEAM2_NAME);
		RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_2 = 200;
		RecvGlobalValue.g_RecvGuildMainData.Now_gain_score_cnt_2 = 100;
		RecvGlobalValue.g_RecvGuildMainData.guild_mark_2 = "2";
		RecvGlobalValue.g_RecvGuildMainData.guild_mark_wing_2 = "GuildWingA";
		RecvGlobalValue.g_RecvGuildMainData.guild_ranking_2 = 2;
		RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_2 = 2;
		RecvGlobalValue.g_RecvGuildMainData.win_cnt_2 = 0;
		RecvGlobalValue.g_RecvGuildMainData.lose_cnt_2 = 0;
		RecvGlobalValue.g_RecvGuildMainData.draw_cnt_2 = 0;
		#endregion
		RecvGlobalValue.g_RecvGuildMainData.status_type = GuildBattleStatusType.Battle_Ing;
		// The end time is the current time, so the sample battle's end time has already been
		// reached.
		RecvGlobalValue.g_RecvGuildMainData.end_date = DateTime.Now.AddSeconds(0);
		RecvGlobalValue.g_RecvGuildMainData.my_guild_user_status_type = GuildUserStatusType.Ready;
		RecvGlobalValue.g_RecvGuildMainData.remain_battle_cnt = 2;
		RecvGlobalValue.g_RecvGuildMainData.max_battle_cnt = 2;
		RecvGlobalValue.g_RecvGuildMainData.user_list1.Clear();
		RecvGlobalValue.g_RecvGuildMainData.user_list2.Clear();
		
		for(int i=0;i<5;i++)
		{
			RecvGuildUserData userData = new RecvGuildUserData();
			
			userData.guildType = GuildType.My;
			// Account sequences step by 8: 123123, 123131, and so on. The enemy loop uses the same
			// values.
			userData.account_seq = 123123+(i*8);
			// Nicknames use five consecutive UI string ids from USERNAME1. The enemy side starts
			// at USERNAME6.
			userData.nick_name = StringManager.GetUIString((eUIString)((int)(eUIString.UISTRING_GUILD_TUTORIAL_USERNAME1)+i));
			userData.guild_user_remain_guild_battle_cnt = 2;
			userData.guild_user_current_score = 2;
			userData.guild_user_status_type = GuildBattleUserStatus.NOT_BATTLE;
			userData.guild_user_status_limit_time = DateTime.Now.AddSeconds(0);
			userData.nick_name_target = "22";
			userData.guild_battle_player_id = 2;
			userData.guild_grid = GuildGridType.Member;
			userData.attack_yn = "Y";
			userData.last_class_no = ClassType.Magic;			
			// The lists are cleared before they are filled, so each run of this method leaves five
			// users per side and ten log entries.
			RecvGlobalValue.g_RecvGuildMainData.user_list1.Add(userData);			
			userData = null;
		}
		
		for(int i=0;i<5;i++)
		{
			RecvGuildUserData userData = new RecvGuildUserData();
			
			userData.guildType = GuildType.Enemy;
			userData.account_seq = 123123+(i*8);
			userData.nick_name = StringManager.GetUIString((eUIString)((int)(eUIString.UISTRING_GUILD_TUTORIAL_USERNAME6)+i));
			userData.guild_user_remain_guild_battle_cnt = 2;
			userData.guild_user_current_score = 2;
			userData.guild_user_status_type = GuildBattleUserStatus.NOT_BATTLE;
			userData.guild_user_status_limit_time = DateTime.Now.AddSeconds(0);
			userData.nick_name_target = "33";
			userData.guild_battle_player_id = 3;
			userData.guild_grid = GuildGridType.Member;
			userData.attack_yn = "Y";
			userData.last_class_no = ClassType.Melee;
			RecvGlobalValue.g_RecvGuildMainData.user_list2.Add(userData);
			
			userData = null;
		}
		
		// Cleared before it is filled, so the log always ends with exactly ten entries.
		RecvGlobalValue.g_RecvGuildAttackLogData.Clear();
		for(int i=0;i<10;i++)
		{
			RecvGuildAttackLogData attackData = new RecvGuildAttackLogData();
			
			attackData.user_seq_attack = 111;
			attackData.guild_seq_attack = 22222;
			// Name suffixes grow with the index. For example, i = 4 gives attacker suffix 8 and
			// defender suffix 12.
			attackData.user_name_attack = "sfdsdfsf"+(i*2).ToString();
			attackData.user_seq_defense = 3333;
			attackData.guild_seq_defense = 444;
			attackData.user_name_defense = "vrvf"+(i*3).ToString();
			// Scores cycle 0, 1, 2, 0, and so on across the ten entries.
			attackData.gain_score_cnt = i%3;
			RecvGlobalValue.g_RecvGuildAttackLogData.Add(attackData);
			
			attackData = null;
		}
		
		// isGuildDummy is set before entering the same lobby scene as GotoGuildWarScene. This path
		// makes no match info request and no TCP connect.
		GameFramework.Instance.isGuildDummy = true;
		
		GameFramework.Instance.isGuildRoomBackGuildWindow = false;
		GameFramework.Instance.GotoScene("SceneGuildWarLobby",true,false);	
	}
}
