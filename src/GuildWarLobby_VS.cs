/*
 * Drives a two-column guild-war lobby screen: the left column shows your own guild's members and
 * the right column shows the enemy guild's. All data comes from the shared
 * RecvGlobalValue.g_RecvGuildMainData. Awake builds both column groups and the guild headers.
 * ReSettingGuildMainData rebuilds or updates member rows whenever fresh match data arrives, and
 * asks for the data again after a delay if a list looks incomplete. Each row is a prefab instance
 * kept in one of two static maps keyed by account sequence. Row buttons send messages back to this
 * component, and the handlers read the account number from the clicked object's parent name, then
 * request NPC lists or a friend-visit packet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildWarLobby_VS : MonoBehaviour {
	public static GuildWarLobby_VS kInst = null;
	
	public GameObject prefabItem;
	
	public UIGrid TestUIGrid;
	
	/// <summary>
	/// Static, so these maps outlive any one lobby instance; Awake clears them before any row is
	/// built. AddMember uses them to reuse a row when the same account arrives again.
	/// </summary>
	public static Dictionary<long, GuildWarUser> m_mapUser = new Dictionary<long, GuildWarUser>();
	public static Dictionary<long, GuildWarUser> m_mapUserEnemy = new Dictionary<long, GuildWarUser>();
	
	public GameObject PrefabGuildBattleUserNpcList;
	public GameObject PrefabEnemyAttack;
	public GameObject Prefabfriend;
	
	private GameObject						EnemyBlock;
	
	/// <summary>
	/// Indexed by (int)GuildType throughout, so slot 0 (the left column) is the one addressed as
	/// GuildType.My and slot 1 (the right column) as GuildType.Enemy.
	/// </summary>
	private GuildWarGroup[] guildGroup = new GuildWarGroup[2];
	
	/// <summary>
	/// Expected row counts per column. They start at 50 until a list is loaded, and
	/// ReSettingGuildMainData compares them with grid child counts to tell incomplete, shrunken and
	/// normal refreshes apart.
	/// </summary>
	private int	iMax1 = 50;
	private int	iMax2 = 50;
	
	/// <summary>
	/// Stars one member can earn; SettingRating uses it to size the rating bar's full scale.
	/// </summary>
	private int iMaxStar = 3;
	
	void Awake() {
		if( GameFramework.Instance != null ) {
			TopMenuPanel.Show( true );
		}
		kInst = this;
		
		guildGroup[0] = new GuildWarGroup();
		guildGroup[1] = new GuildWarGroup();
		
		guildGroup[0]._bLeft = true;
		guildGroup[1]._bLeft = false;
		
		// The maps are static and may still hold rows from an earlier lobby, whose widgets were
		// destroyed with that scene.
		ClearGuildGroup();
		
		guildGroup[0]._root = transform.FindChild( "Left" );
		guildGroup[0].SettingValue();
		guildGroup[1]._root = transform.FindChild( "Right" );
		guildGroup[1].SettingValue();
		
		// The "Block" overlay sits under the right column; ReSettingGuildMainTop shows it only
		// while the battle is in Ready_Ing.
		EnemyBlock = guildGroup[1]._root.FindChild("Block").gameObject;
		GameUtil.SetLabelText( GameUtil.FindChildRecursiveType<UILabel>(EnemyBlock.transform,"Label"), StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_BATTLE_READY_HELP));
		
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		ReSettingGuildMainTop();
		
		// In dummy mode the rows are built here straight from the received lists, unsorted.
		// Otherwise they wait for ReSettingGuildMainData.
		if(GameFramework.Instance.isGuildDummy)
		{
			iMax1 = mainData.user_list1.Count;
			
			for( int i = 0; i < iMax1; ++i ) {
				AddMember( mainData.user_list1[i] );
			}
			
			guildGroup[0]._scrollView.ResetPosition();
			
			iMax2 = mainData.user_list2.Count;
			
			for( int i = 0; i < iMax2; ++i ) {
				AddMember( mainData.user_list2[i] );
			}
			
			guildGroup[1]._scrollView.ResetPosition();
		}
	}
	
	/// <summary>
	/// Comparison for List.Sort that puts higher values first: score, then guild_grid, then the
	/// level derived from guild_battle_player_id. For example, scores 3 and 1 give -(3-1) = -2, so
	/// the score-3 member comes first. Full ties return 0, and List.Sort is not stable, so the
	/// order of tied members is not fixed.
	/// </summary>
	public static int ListSort(RecvGuildUserData UserData1, RecvGuildUserData UserData2) {
		if( UserData1.guild_user_current_score != UserData2.guild_user_current_score ) {
			return -( UserData1.guild_user_current_score - UserData2.guild_user_current_score );
		}
		else if( UserData1.guild_grid != UserData2.guild_grid ) {
			return -( (int)UserData1.guild_grid - (int)UserData2.guild_grid );
		}
		else if( GameUtil.GetLevel( (int)UserData1.guild_battle_player_id ) != GameUtil.GetLevel( (int)UserData2.guild_battle_player_id ) ) {
			return -(GameUtil.GetLevel( (int)UserData1.guild_battle_player_id ) - GameUtil.GetLevel( (int)UserData2.guild_battle_player_id ));
		}
		
		return 0;
	}
	
	/// <summary>
	/// Called when new match data arrives, and chooses one of four paths: both grids empty means a
	/// first build; fewer rows than expected means a delayed re-request; shorter received lists
	/// mean that column is rebuilt; otherwise existing rows are updated in place. After that, any
	/// column still empty is filled, and an empty list triggers another request.
	/// </summary>
	public void ReSettingGuildMainData() {
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		int iChild0 = guildGroup[0]._uiGrid.transform.childCount;
		int iChild1 = guildGroup[1]._uiGrid.transform.childCount;
		
		//empty
		if( iChild0 == 0 && iChild1 == 0 ) {
			
			// Sorting happens only on this first-build path; the other paths use the lists in
			// their received order.
			mainData.user_list1.Sort( ListSort );
			mainData.user_list2.Sort( ListSort );
			
			iMax1 = mainData.user_list1.Count;
			
			for( int i = 0; i < iMax1; ++i ) {
				AddMember( mainData.user_list1[i] );
			}
			
			guildGroup[0]._scrollView.ResetPosition();
			
			iMax2 = mainData.user_list2.Count;
			
			for( int i = 0; i < iMax2; ++i ) {
				AddMember( mainData.user_list2[i] );
			}
			
			guildGroup[1]._scrollView.ResetPosition();
		}
		else if( iChild0 < iMax1 || iChild1 < iMax2 ){
			// 유저 정보가 정상적이지 않게 받아왔네용
			StartCoroutine( ReSendPacket( ) );
		}
		else if( mainData.user_list1.Count < iMax1 || mainData.user_list2.Count < iMax2 ) {
			// Widget 다 지워주고 새로 그림 그려야함
			if( mainData.user_list1.Count < iMax1 ) {
				m_mapUser.Clear();
				UIGrid uiGrid = kInst.guildGroup[0]._uiGrid;
				for( int i = 0; i < iMax1; ++i ) {
					// Destroy takes effect at the end of the frame, so GetChild(i) still sees the
					// original children while this loop runs.
					Destroy(uiGrid.GetChild(i).gameObject);
				}
				
				iMax1 = mainData.user_list1.Count;
				for( int i = 0; i < iMax1; ++i ) {
					AddMember( mainData.user_list1[i] );
				}
				uiGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
				uiGrid.enabled = true;
			}
			
			if( mainData.user_list2.Count < iMax2 ) {
				m_mapUserEnemy.Clear();
				
				UIGrid uiGrid = kInst.guildGroup[1]._uiGrid;
				for( int i = 0; i < iMax2; ++i ) {
					Destroy(uiGrid.GetChild(i).gameObject);
				}
				
				iMax2 = mainData.user_list2.Count;
				for( int i = 0; i < iMax2; ++i ) {
					AddMember( mainData.user_list2[i] );
				}
				uiGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
				uiGrid.enabled = true;
			}
		}
		else {
			ReSettingGuildMainTop();
			
			iMax1 = mainData.user_list1.Count;
			
			for( int i = 0; i < iMax1; ++i ) {
				AddMember( mainData.user_list1[i] );
			}
			
			iMax2 = mainData.user_list2.Count;
			
			for( int i = 0; i < iMax2; ++i ) {
				AddMember( mainData.user_list2[i] );
			}
			
		}
		
		if( guildGroup[0]._uiGrid.transform.childCount == 0 ) {
			
			iMax1 = mainData.user_list1.Count;
				
			for( int i = 0; i < iMax1; ++i ) {
				AddMember( mainData.user_list1[i] );
			}
			
			guildGroup[0]._scrollView.ResetPosition();
		}
		
		if( guildGroup[1]._uiGrid.transform.childCount == 0 ) {
			iMax2 = mainData.user_list2.Count;
				
			for( int i = 0; i < iMax2; ++i ) {
				AddMember( mainData.user_list2[i] );
			}
			
			guildGroup[1]._scrollView.ResetPosition();
		}
		
		// Each column needs a guild's members, so an empty list is requested again even after the
		// grids were updated.
		if( mainData.user_list1.Count == 0 || mainData.user_list2.Count == 0 ) { // 길드전에서 받아서 길드가 있어야함
			StartCoroutine( ReSendPacket( ) );
		}
		
		
	}
	
	/// <summary>
	/// Waits one second before asking for the match info again. The request is skipped if the lobby
	/// panel or framework is gone by then, and its reply goes to Panel_GuildWarLobby.ReSettingInfo.
	/// </summary>
	IEnumerator ReSendPacket() {
		
		yield return new WaitForSeconds( 1.0f );
		
		if( Panel_GuildWarLobby.kInst && GameFramework.Instance ) {
			CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo( Panel_GuildWarLobby.kInst.ReSettingInfo, null );
		}
	}
	
	
	/// <summary>
	/// Fills both column headers: guild marks, names, ranking with win/draw/loss counts, and the
	/// one-time score-bar load.
	/// </summary>
	private void ReSettingGuildMainTop() {
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		EnemyBlock.SetActive(mainData.status_type == GuildBattleStatusType.Ready_Ing);
		
		// The normal and "lose" variants get the same sprites; SettingMarkColor then decides which
		// pair is visible.
		GameUtil.SetUISprite( guildGroup[0]._mark, mainData.guild_mark_1 );
		GameUtil.SetUISprite( guildGroup[0]._mark_Lose, mainData.guild_mark_1 );
		GameUtil.SetUISprite( guildGroup[0]._mark_Wing, mainData.guild_mark_wing_1 );
		GameUtil.SetUISprite( guildGroup[0]._mark_Lose_Wing, mainData.guild_mark_wing_1 );
		SettingMarkColor(GuildType.My, mainData.guild_seq_1);
		GameUtil.SetLabelText( guildGroup[0]._label, mainData.guild_name_1 );
		
		// A rank of zero or below shows a dash in place of the number, e.g. "<title> - <rank>"
		// instead of "<title> 4<rank>".
		if( mainData.guild_ranking_1 <= 0 ) {
			GameUtil.SetLabelText( guildGroup[0]._ranking, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK_TITLE) + " - " + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK) );
		}
		else {
			GameUtil.SetLabelText( guildGroup[0]._ranking, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK_TITLE) + " " + mainData.guild_ranking_1.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK) );
		}
		// For the left column the record is appended after the rank text, e.g. "<rank text> (
		// 2<win> 1<draw> 0<lose> )".
		GameUtil.SetLabelText( guildGroup[0]._ranking, guildGroup[0]._ranking.text + " ( " 
		                   + mainData.win_cnt_1.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_WIN) + " " 
		                   + mainData.draw_cnt_1.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_DRAW) + " " 
		                   + mainData.lose_cnt_1.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_LOSE) + " )" );
		
		SettingMarkColor(GuildType.Enemy, mainData.guild_seq_2);
		
		GameUtil.SetUISprite( guildGroup[1]._mark, mainData.guild_mark_2 );
		GameUtil.SetUISprite( guildGroup[1]._mark_Lose, mainData.guild_mark_2 );
		GameUtil.SetUISprite( guildGroup[1]._mark_Wing, mainData.guild_mark_wing_2 );
		GameUtil.SetUISprite( guildGroup[1]._mark_Lose_Wing, mainData.guild_mark_wing_2 );
		SettingMarkColor(GuildType.Enemy, mainData.guild_seq_2);
		GameUtil.SetLabelText( guildGroup[1]._label, mainData.guild_name_2 );
		
		if( mainData.guild_ranking_2 <= 0 ) {
			GameUtil.SetLabelText( guildGroup[1]._ranking, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK_TITLE) + " - " + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK) );
		}
		else {
			GameUtil.SetLabelText( guildGroup[1]._ranking, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK_TITLE) + " " + mainData.guild_ranking_2.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_RANK) );
		}
		// For the right column the record is placed before the rank text instead of after it.
		GameUtil.SetLabelText( guildGroup[1]._ranking, "( " 
		                   + mainData.win_cnt_2.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_WIN) + " " 
		                   + mainData.draw_cnt_2.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_DRAW) + " " 
		                   + mainData.lose_cnt_2.ToString() + StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_LOSE) + " ) " + guildGroup[1]._ranking.text);
		
		// bOneScoreCnt is a one-shot flag. The server star counts are loaded into the local
		// counters once, and later header refreshes keep the locally incremented values. OnDestroy
		// sets it again for the next lobby instance.
		if( RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt ) {
			RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt = false;
			
			ReSettingScoreCnt();
		}
		
	}
	
	/// <summary>
	/// Shows the normal marks unless the battle is in result summing and lose_guild_seq matches
	/// this guild, in which case the lose marks are shown. A lose_guild_seq of 0 means no loser is
	/// set, so the normal marks stay.
	/// </summary>
	private void SettingMarkColor( GuildType guildType, long seq ) {
		MarkSetActive(guildType, true);
		
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		if( mainData.status_type == GuildBattleStatusType.Result_Sum_Ing && mainData.lose_guild_seq != 0 ) {
			MarkSetActive(guildType, !( mainData.lose_guild_seq == seq ) );
		}
		else {
			MarkSetActive(guildType, true);
		}
	}
	
	/// <summary>
	/// The normal and lose variants are always set to opposite visibility, so exactly one of each
	/// pair shows.
	/// </summary>
	private void MarkSetActive( GuildType guildType, bool bActive ) {
		GameUtil.SetActive( guildGroup[(int)guildType]._mark.gameObject, bActive );
		GameUtil.SetActive( guildGroup[(int)guildType]._mark_Lose.gameObject, !bActive );
		GameUtil.SetActive( guildGroup[(int)guildType]._mark_Wing.gameObject, bActive );
		GameUtil.SetActive( guildGroup[(int)guildType]._mark_Lose_Wing.gameObject, !bActive );
	}
	
	/// <summary>
	/// Resets the local star counters to the server's values and redraws both rating bars. Each
	/// guild's stars are measured against the opposing guild's member count.
	/// </summary>
	public void ReSettingScoreCnt() {
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		int		iCut1 = mainData.gain_score_cnt_1;
		int		iCut2 = mainData.gain_score_cnt_2;
		
		mainData.Now_gain_score_cnt_1 = iCut1;
		mainData.Now_gain_score_cnt_2 = iCut2;
		
		SettingRating( GuildType.My, iCut1, RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_2 );
		SettingRating( GuildType.Enemy, iCut2, RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_1 );	
	}
	
	/// <summary>
	/// Adds StarIndex to one side's local counter instead of reloading from the server, then
	/// redraws both bars.
	/// </summary>
	public void OneReSettingScoreCnt( bool bMy, int StarIndex ) {
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		//구해오는게 아니라 특히 내가 별 이벤트가 일어날때만 프로그래밍 성으로 카운트를 카운팅 체크 시켜준다.
		if( bMy ) {
			mainData.Now_gain_score_cnt_1 += StarIndex;
		}
		else {
			mainData.Now_gain_score_cnt_2 += StarIndex;
		}
		
		int		iCut1 = mainData.Now_gain_score_cnt_1;
		int		iCut2 = mainData.Now_gain_score_cnt_2;

		SettingRating( GuildType.My, iCut1, RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_2 );
		SettingRating( GuildType.Enemy, iCut2, RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_1 );
	}
	
	/// <summary>
	/// The bar fill is stars / (opposing members × 3). For example, 6 stars against 5 enemy members
	/// gives 6 / 15 = 0.4. A zero count or zero stars sets the fill to 0, which also avoids
	/// dividing by zero.
	/// </summary>
	private void SettingRating( GuildType nGuildType, int iCut, int iListCount ) {
		guildGroup[(int)nGuildType]._ratingLabel.text = iCut.ToString();
		
		if( iListCount != 0 && iCut != 0 ) {
			guildGroup[(int)nGuildType]._ratingBar.fillAmount = (float)iCut / (float)( iListCount * iMaxStar );
		}
		else {
			guildGroup[(int)nGuildType]._ratingBar.fillAmount = 0;
		}
	}
	
	void OnDestroy() {
		kInst = null;
		
		// Re-arms the one-shot score load so the next lobby instance starts again from the server
		// counts.
		RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt = true;
	}
	
	public void ClearGuildGroup() {
		m_mapUser.Clear();
		m_mapUserEnemy.Clear();
	}
	
	/// <summary>
	/// Builds rows into TestUIGrid and always uses the own-guild map. The widget name combines the
	/// ID, the nickname and the instantiated name.
	/// </summary>
	public static void AddMemberTest(long userID, string userNick) {
		GuildWarUser member = null;
		bool bNew = false;
		
		if( !m_mapUser.TryGetValue(userID, out member) ) {
			member = new GuildWarUser();
			bNew = true;
		}
		
		// 신규 유저이거나, 없는 위젯 문제 해결용
		if( bNew || member._widget == null ) {
			member._widget = (GameObject)Instantiate(kInst.prefabItem) as GameObject;
			member.SettingValue();
			member._widget.transform.parent = kInst.TestUIGrid.transform;
			member._widget.transform.localScale = Vector3.one;
			member._widget.GetComponent<UIButtonMessage>().target = kInst.gameObject;
			
			kInst.TestUIGrid.Reposition();
			
			member._widget.name = userID.ToString() + "_" + userNick + "_" + member._widget.name;
			
			m_mapUser.Add( userID, member );
		}
		
		member._userID = userID;
		member._strNick = userNick;
		if( member._nickLabel != null ) {
			member._nickLabel.text = userNick;
		}
	}
	
	/// <summary>
	/// Creates or refreshes one member row. The guild type selects both the map and the column. A
	/// type other than My or Enemy leaves member null and does nothing. A row whose widget has been
	/// destroyed is rebuilt under the same entry.
	/// </summary>
	public static void AddMember(RecvGuildUserData GuildUserData) {
		GuildWarUser member = null;
		bool bNew = false;
		
		if( GuildUserData.guildType == GuildType.My )
		{
			if( !m_mapUser.TryGetValue(GuildUserData.account_seq, out member) ) {
				member = new GuildWarUser();
				bNew = true;
			}
		}
		else if( GuildUserData.guildType == GuildType.Enemy )
		{
			if( !m_mapUserEnemy.TryGetValue(GuildUserData.account_seq, out member) ) {
				member = new GuildWarUser();
				bNew = true;
			}
		}
		
		if( member == null ) {
			return;
		}
		
		// 신규 유저이거나, 없는 위젯 문제 해결용
		if( bNew || member._widget == null ) {
			member._widget = (GameObject)Instantiate(kInst.prefabItem) as GameObject;
			member.SettingValue();
			member._widget.transform.parent = kInst.guildGroup[(int)GuildUserData.guildType]._uiGrid.transform;
			member._widget.transform.localScale = Vector3.one;
			member._widget.GetComponent<UIButtonMessage>().target = kInst.gameObject;
			
			kInst.guildGroup[(int)GuildUserData.guildType]._uiGrid.Reposition();
			
			// The click handlers turn a clicked object's parent name back into the account number
			// with Convert.ToInt32. These names must therefore stay the plain numeric account_seq
			// and fit in an int, or the conversion throws.
			member._widget.name = GuildUserData.account_seq.ToString();
			
			member._Status_Button_Visit_Call.GetComponent<UIButtonMessage>().target = kInst.gameObject;
			// Row buttons send these method names to this component: OnVisit, OnEnemyAttack, and
			// OnUser for both the own and enemy call buttons.
			member._Status_Button_Visit_Call.GetComponent<UIButtonMessage>().functionName = "OnVisit";
			
			member._Status_Button_Enemy_Attack.GetComponent<UIButtonMessage>().target = kInst.gameObject;
			member._Status_Button_Enemy_Attack.GetComponent<UIButtonMessage>().functionName = "OnEnemyAttack";
			
			member._Button_User_Call_My.GetComponent<UIButtonMessage>().target = kInst.gameObject;
			member._Button_User_Call_My.GetComponent<UIButtonMessage>().functionName = "OnUser";
			
			member._Button_User_Call_Enmy.GetComponent<UIButtonMessage>().target = kInst.gameObject;
			member._Button_User_Call_Enmy.GetComponent<UIButtonMessage>().functionName = "OnUser";
			
			member._Status.name = GuildUserData.account_seq.ToString();
			
			if( GuildUserData.guildType == GuildType.My )
			{
				m_mapUser.Add( GuildUserData.account_seq, member );
			}
			else if( GuildUserData.guildType == GuildType.Enemy )
			{
				m_mapUserEnemy.Add( GuildUserData.account_seq, member );
			}
		}
		
		member._userID = GuildUserData.account_seq;
		member._strNick = GuildUserData.nick_name;
		
		GameUtil.SetLabelText(member._nickLabel, GuildUserData.nick_name );
		
		kInst.StarSetting(member, GuildUserData.guild_user_current_score);
		kInst.BattleCntSettingSetting(member, GuildUserData.guild_user_remain_guild_battle_cnt);
		
		// bNew is passed so that the battle icon's scale tween plays only when an existing row is
		// updated, not when the row is first built.
		kInst.StatusSetting(member, GuildUserData, bNew);
		
		GameUtil.SetLabelText( member._Lv, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_9) + " " + GameUtil.GetLevel((int)GuildUserData.guild_battle_player_id).ToString() );
		
		string classUI = string.Empty;
		
		// Only Melee, Range and Magic map to an icon name.
		switch( GuildUserData.last_class_no ) {
			case ClassType.Melee:
				classUI = "s_Icon_Infantrys";
				break;
			case ClassType.Range:
				classUI = "s_Icon_Archer";
				break;
			case ClassType.Magic:
				classUI = "s_Icon_Mage";
				break;
			default:
				break;
		}
		
		GameUtil.SetUISprite( member._ClassMark, classUI );
		
		member = null;
	}
	
	/// <summary>
	/// Darkens all three stars, then lights the first nStar of them. Any value outside 1 to 3 (for
	/// example 0 or 4) leaves all stars dark.
	/// </summary>
	private void StarSetting( GuildWarUser nMember, int nStar ) {
		nMember._Star1.color = Color.black;
		nMember._Star2.color = Color.black;
		nMember._Star3.color = Color.black;
		
		if( nStar == 1 ) {
			nMember._Star1.color = Color.white;
		}
		else if( nStar == 2 ) {
			nMember._Star1.color = Color.white;
			nMember._Star2.color = Color.white;
		}
		else if( nStar == 3 ) {
			nMember._Star1.color = Color.white;
			nMember._Star2.color = Color.white;
			nMember._Star3.color = Color.white;
		}
	}
	
	/// <summary>
	/// Same scheme with two icons for remaining battles. Values other than 1 or 2 leave both dark.
	/// </summary>
	private void BattleCntSettingSetting( GuildWarUser nMember, int nBattleCnt ) {
		nMember._Attack1.color = Color.black;
		nMember._Attack2.color = Color.black;
		
		if( nBattleCnt == 1 ) {
			nMember._Attack1.color = Color.white;
		}
		else if( nBattleCnt == 2 ) {
			nMember._Attack1.color = Color.white;
			nMember._Attack2.color = Color.white;
		}
	}
	
	/// <summary>
	/// Hides every status element first, so that exactly one status branch below decides what is
	/// visible, and then turns on the call button for the row's side.
	/// </summary>
	private void StatusSetting( GuildWarUser nMember, RecvGuildUserData nGuildUserData, bool bNew ) {
		
		GameUtil.SetActive( nMember._Status_Button_Visit_Call, false );
		GameUtil.SetActive( nMember._Status_Button_Enemy_Attack, false );
		GameUtil.SetActive( nMember._Status_Battle, false );
		GameUtil.SetActive( nMember._Status_Battle_Attack, false );
		nMember._Status_Battle_Attack.GetComponent<TweenScale>().enabled = false;
		GameUtil.SetActive( nMember._Status_Battle_Defense, false );
		nMember._Status_Battle_Defense.GetComponent<TweenScale>().enabled = false;
		GameUtil.SetActive( nMember._Status_Lose, false );
		GameUtil.SetActive( nMember._Status_NotReady, false );
		GameUtil.SetActive( nMember._Status_Ready, false );
		GameUtil.SetActive( nMember._Status_BattleEnd, false );
		
		GameUtil.SetActive( nMember._Status_Label_Battle_Tagter.gameObject, false );
		
		GameUtil.SetActive( nMember._Button_User_Call_My, false );
		GameUtil.SetActive( nMember._Button_User_Call_Enmy, false );
		
		string targetNickName = string.Empty;
		
		if( nGuildUserData.guildType == GuildType.My ) {
			GameUtil.SetActive( nMember._Button_User_Call_My, true );
		}
		else if( nGuildUserData.guildType == GuildType.Enemy )
		{
			GameUtil.SetActive( nMember._Button_User_Call_Enmy, true );
		}
		
		// Branch order sets the priority: result summing overrides everything, then an ongoing
		// battle, then zero stars (shown as lost), then NOT_BATTLE, NOT_READY and READY. For
		// example, a member with 0 stars and NOT_BATTLE shows the lose marker, not an attack
		// button.
		if( RecvGlobalValue.g_RecvGuildMainData.status_type == GuildBattleStatusType.Result_Sum_Ing ) {
			GameUtil.SetActive( nMember._Status_BattleEnd, true );
		}
		else if( nGuildUserData.guild_user_status_type == GuildBattleUserStatus.BATTLE ) { // 길드원 상태가 공격중
			// The parent of _Status_Battle is enabled so that whichever battle icon is chosen
			// below can be seen.
			GameUtil.SetActive( nMember._Status_Battle.transform.parent.gameObject, true );
			
			// "Y" shows the attacking icon, "N" shows the defending icon, and any other value
			// shows the plain battle icon.
			if( nGuildUserData.attack_yn == "Y" ) {
				GameUtil.SetActive( nMember._Status_Battle_Attack, true );
				
				if( !bNew ) {
					nMember._Status_Battle_Attack.GetComponent<TweenScale>().enabled = true;
					nMember._Status_Battle_Attack.GetComponent<TweenScale>().ResetToBeginning();
					nMember._Status_Battle_Attack.GetComponent<TweenScale>().PlayForward();
				}
			}
			else if( nGuildUserData.attack_yn == "N" ) {
				GameUtil.SetActive( nMember._Status_Battle_Defense, true );
				
				if( !bNew ) {
					nMember._Status_Battle_Defense.GetComponent<TweenScale>().enabled = true;
					nMember._Status_Battle_Defense.GetComponent<TweenScale>().ResetToBeginning();
					nMember._Status_Battle_Defense.GetComponent<TweenScale>().PlayForward();
				}
			}
			else {
				GameUtil.SetActive( nMember._Status_Battle, true );
			}
			
			GameUtil.SetActive( nMember._Status_Label_Battle_Tagter.gameObject, true );
			
			targetNickName = nGuildUserData.nick_name_target;
		}
		else if( nGuildUserData.guild_user_current_score == 0 ) {	// 별히 0이면 패배한 유저!! - 만료
			GameUtil.SetActive( nMember._Status_Lose, true );
		}
		else if( nGuildUserData.guild_user_status_type == GuildBattleUserStatus.NOT_BATTLE ) {
			
			// An idle member gets a visit button in your own column and an attack button in the
			// enemy column.
			if( nGuildUserData.guildType == GuildType.My ) {
				GameUtil.SetActive( nMember._Status_Button_Visit_Call, true );
			}
			else if( nGuildUserData.guildType == GuildType.Enemy ) {
				GameUtil.SetActive( nMember._Status_Button_Enemy_Attack, true );
			}
		}
		else if( nGuildUserData.guild_user_status_type == GuildBattleUserStatus.NOT_READY ) { // 신규로 준비 상태....
			GameUtil.SetActive( nMember._Status_NotReady, true );
		}
		else if( nGuildUserData.guild_user_status_type == GuildBattleUserStatus.READY ) {
			GameUtil.SetActive( nMember._Status_Ready, true );
		}
		                                 
		// targetNickName is set only in the battle branch, so every other state writes an empty
		// target label.
		GameUtil.SetLabelText(nMember._Status_Label_Battle_Tagter, targetNickName );
	}
	
	/// <summary>
	/// Looks only in the own-guild map; an enemy account returns null.
	/// </summary>
	public static GuildWarUser GetMember( long userID ) {
		GuildWarUser member = null;
		
		if( m_mapUser.TryGetValue(userID, out member) ) {
			return member;
		}
		
		return null;
	}
	
	public void OnUser( Object nObject ) {
		RecvGuildMainData mainData = RecvGlobalValue.g_RecvGuildMainData;
		
		if( mainData == null ) {
			return;
		}
		
		//아직 대전상대가 정해지지 않음.				// 대전시간이 아님.         
		if( mainData.status_type == GuildBattleStatusType.Ready_Ing || mainData.status_type == GuildBattleStatusType.Normal || mainData.status_type == GuildBattleStatusType.Match_Ing ) {
			return;
		}
		
		GameObject obj = nObject as GameObject;
		
		if( SoundManager.kInst != null ) {
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		}
		
		// The chosen account is kept globally. SettingGuildBattleUserNpcList runs as the reply
		// callback and opens the popup with the NPC list.
		RecvGlobalValue.g_GuildBattleUserNpcEnemySeq = System.Convert.ToInt32( obj.transform.parent.name );
		
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleUserNpcList( RecvGlobalValue.g_GuildBattleUserNpcEnemySeq, SettingGuildBattleUserNpcList);
	}
	
	public void OnVisit( Object nObject ) {
		// Visiting is disabled in dummy mode.
		if( GameFramework.Instance.isGuildDummy ) {
			return;
		}
		
		GameObject obj = nObject as GameObject;
		
		if( SoundManager.kInst != null ) {
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		}
		
		Send_Packet_GuildBattleVisit( System.Convert.ToInt32( obj.transform.parent.name) );
	}
	
	public void OnEnemyAttack( Object nObject ) {
		
		if( SoundManager.kInst != null ) {
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		}
		
		// With no attacks left, only a message is shown and nothing is sent.
		if( RecvGlobalValue.g_RecvGuildMainData.remain_battle_cnt <= 0 ) {
			GameUtil.MessageTopView( StringManager.GetGameMessage(eGameMessage.MESSAGE_Packet_GuildBattleAttack_15) );
			return;
		}
		
		GameObject obj = nObject as GameObject;
		
		RecvGlobalValue.g_GuildBattleUserNpcEnemySeq = System.Convert.ToInt32( obj.transform.parent.name );
		
		// Copies the target's current stars from the enemy list for the attack screen. If no entry
		// matches, the global keeps its previous value.
		for( int i = 0; i < RecvGlobalValue.g_RecvGuildMainData.user_list2.Count; ++i ) {
			if( RecvGlobalValue.g_RecvGuildMainData.user_list2[i].account_seq == RecvGlobalValue.g_GuildBattleUserNpcEnemySeq ) {
				RecvGlobalValue.g_GuildBattleUserNpcEnemyStarCount = RecvGlobalValue.g_RecvGuildMainData.user_list2[i].guild_user_current_score;
			}
		}
		
		
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleUserNpcListEnemy( RecvGlobalValue.g_GuildBattleUserNpcEnemySeq, SettingGuildBattleUserNpcListEnemy );
		
		// Also refreshes the match info, so the lobby is updated when the attack popup opens.
		if( CommonWebPacketProcess.kInst && Panel_GuildWarLobby.kInst )
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo( Panel_GuildWarLobby.kInst.ReSettingInfo, null );
	}
	
	private void SettingGuildBattleUserNpcList()
	{
		// The NPC list is assigned after Instantiate returns, so the popup's GuildScrollViewCher
		// sees it from Start onward, not in its own Awake.
		if( PrefabGuildBattleUserNpcList )
		{
			GameObject guildBattleList = Instantiate(PrefabGuildBattleUserNpcList) as GameObject;
			
			if( guildBattleList )
			{
				GuildScrollViewCher chr = GameUtil.FindChildRecursiveType<GuildScrollViewCher>( guildBattleList.transform, "Group_PartyList/UIPanel_Party" );
				
				if( chr )
				{
					chr.m_NpcList = RecvGlobalValue.g_GuildBattleUserNpcList;
				}
			}
		}
	}
	
	private void SettingGuildBattleUserNpcListEnemy()
	{
		if( PrefabEnemyAttack )
		{
			GameObject guildBattleList = Instantiate(PrefabEnemyAttack) as GameObject;
			
			if( guildBattleList )
			{
				// The left panel gets your own NPC list and the right panel gets the enemy's.
				GuildScrollViewCher chr = GameUtil.FindChildRecursiveType<GuildScrollViewCher>( guildBattleList.transform, "Group_PartyList_Lift/UIPanel_Party" );
				
				if( chr )
				{
					chr.m_NpcList = RecvGlobalValue.g_GuildBattleUserNpcListMy;
				}
				
				chr = GameUtil.FindChildRecursiveType<GuildScrollViewCher>( guildBattleList.transform, "Group_PartyList_Right/UIPanel_Party" );
				
				if( chr )
				{
					chr.m_NpcList = RecvGlobalValue.g_GuildBattleUserNpcListEnemy;
				}
			}
		}
	}
	
	#region PACKET // 친구 방문용
	
	/// <summary>
	/// Sends the visit request only when networking is on and no other packet is in flight.
	/// g_bPacketLoad blocks overlapping sends until Recv_Packet_FriendVisitSelect clears it. The
	/// body is {"FRIENDKEY": key}.
	/// </summary>
	private void Send_Packet_GuildBattleVisit(int FriendKey)
	{
		if( RecvGlobalValue.g_bPacketLoad ) {
			return;
		}
		
		if (GlobalVersionDefine.g_bIsNetwork == true) {
			DataLoadingIcon.ShowLoadingIcon(true, -100);
			
			string url = "Packet_GuildBattleVisit"; //Controller function
			
			Boomlagoon.JSON.JSONObject json = new Boomlagoon.JSON.JSONObject ();
			
			json.Add ("FRIENDKEY", FriendKey);
			
			string packet = json.ToString ();
			
			WebPacketModule.kInst.SendPacket (url,	packet, Recv_Packet_FriendVisitSelect, null, true, true );
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	private void Recv_Packet_FriendVisitSelect(string packet)
	{
		// The in-flight flag is cleared first, so a new request is allowed even if the reply fails
		// to parse.
		RecvGlobalValue.g_bPacketLoad = false;
		
		Boomlagoon.JSON.JSONObject jsonObject = Boomlagoon.JSON.JSONObject.Parse(packet);
		if (jsonObject != null) {
			// Items and NPCs stay null when their keys are absent, and VisitFriend receives the
			// null.
			Dictionary<long, RecvItemData> dicItemData = null;
			if (jsonObject.ContainsKey("items")) {
				dicItemData = new Dictionary<long, RecvItemData>();
				Boomlagoon.JSON.JSONArray tempArray = jsonObject.GetArray("items");
				RecvGlobalValue.SetRecvItemData(tempArray, dicItemData);
			}
			
			Dictionary<long, RecvNpcData> dicNpcData = null;
			if (jsonObject.ContainsKey("npcs")) {
				dicNpcData = new Dictionary<long, RecvNpcData>();
				Boomlagoon.JSON.JSONArray tempArray = jsonObject.GetArray("npcs");
				RecvGlobalValue.SetRecvNpcData(tempArray, dicNpcData);
			}
			
			string nick = null;
			if (jsonObject.ContainsKey("nickname")) {
				// The nickname arrives Base64-encoded. It stays null when absent, and playerid
				// defaults to 0.
				nick = GlobalUtils.Base64Decoding(jsonObject.GetString("nickname"));
			}
			
			double playerid = 0;
			if (jsonObject.ContainsKey("playerid")) {
				playerid = jsonObject.GetNumber("playerid");
			}
			
			string url = string.Empty;
			if (jsonObject.ContainsKey("profile_url")) {
				// 사진
				if(LocalDataUtil.OpenOptionCheck((int)jsonObject.GetNumber("open_profile"), OpenOptionType.ProfileImg)) {
					url = GlobalUtils.Base64Decoding(jsonObject.GetString("profile_url"));					
				}
			}
			
			
			SceneMain.VisitFriend(nick, (int)playerid, dicItemData, dicNpcData, url, true);
		}
		
		// The loading icon shown by the send is hidden here whether or not the packet parsed.
		DataLoadingIcon.ShowLoadingIcon(false, -100);
	}
	#endregion
}
