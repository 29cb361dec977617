using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartScenes;

/// <summary>
/// The guild window as the lobby's guild button opens it (SceneMain.GuildPrefab), the server stand-in
/// answering from tests/data/guild: a level-8 knight with 60,000 gold and no guild.
/// </summary>
public class GuildJobTests : ClientTest
{
	/// <summary>
	/// The guild window prefab with the parts its groups look up: the tabs and the guild coin (SetBottom), the
	/// guild's info and its create / war button (SetLeft), the lists, board, attendance bar and buffs (SetRight),
	/// the admin options, the shop, and the prefabs they instantiate.
	/// </summary>
	internal static Transform GuildWindow()
	{
		GameObject window = EngineLoop.NewPrefab("Panel_Guild");
		Child<UIPanel>(window, "Group_Loading");
		GameObject bottom = Child<SetBottom>(window, "Group_Bottom").gameObject;
		Child<UIGrid>(bottom, "Group_Tab");
		foreach (string tab in new[] { "All", "Buff", "Member", "Recommend", "Board", "Shop", "BattleInfo" })
			Child<UISprite>(bottom, "Group_Tab/Button_" + tab + "/Check");
		Children<UILabel>(bottom, "Button_Back/Label", "GuildCoin/Label_Vela");

		GameObject left = Child<SetLeft>(window, "Group_Left").gameObject;
		Children<UILabel>(left, "Title/After/Label", "Group_Info/Label_GuildLv", "Group_Info/Label_GuildRecord", "Group_Info/Progress_EXP/Label",
			"Group_Info/Group_Info_Value/Label_GuildRanking", "Group_Info/Group_Info_Value/Label_GuildRating", "Group_Info/Group_Info_Value/Label_GuildMoney",
			"Notice/After/Edit_GuildNotice/Label_GuildNotice", "Button/Label_Top", "Button/Label_Middle", "Button/Label_Bottom");
		Children<UISprite>(left, "Title/After/Sprite_RankGrade", "Group_Info/Sprite_Mark", "Group_Info/Sprite_Mark_Wing");
		Children<UIButton>(left, "Group_Info/Button_Administration", "Group_Info/Button_GuildOut", "Button");
		Children<Transform>(left, "Title/Befor", "Notice/Befor", "BeforGuildMarkBG");
		Child<UIInput>(left, "Notice/After/Edit_GuildNotice");
		Child<UISlider>(left, "Group_Info/Progress_EXP");
		GameObject nameInput = EngineLoop.NewPrefab("Popup_NameInput");
		Children<UILabel>(nameInput, "Label_Description", "Input_Field/Label", "Button_OK/Label", "Button_Cancel/Label");
		Child<UIInput>(nameInput, "Input_Field");
		nameInput.AddComponent<CreateNameInput>();
		left.GetComponent<SetLeft>().NameInput = nameInput;

		GameObject right = Child<SetRight>(window, "Group_Right").gameObject;
		string[] lists = { "GroupGuildlList/List", "GroupRankingList/List", "GroupMemberList/List", "GroupBattleList/List", "GroupBoardList/List" };
		Children<UIPanel>(right, lists);
		Children<UIScrollView>(right, lists);
		Children<UIGrid>(right, "GroupMemberList/List", "GroupBoardList/List");
		Children<UIInput>(right, "GroupRankingList/Group_Ranking/Input", "GroupBoardList/Input");
		Children<UILabel>(right, "GroupRankingList/Group_Ranking/Input/Label", "GroupBoardList/Input/Label", "GroupMemberList/Group_Member/Label_MemberCount",
			"GroupBattleList/Group_Battle/Label_GetReward_TimeRemaining_Value", "GroupBattleList/Group_Battle/Label_GetReward_TimeRemaining",
			"Bottom/Label_Attendance_Value", "Bottom/Label_TimeRemaining_Value", "Buff/Label_UsingPointsValue",
			"GroupBoardList/Group_Detail/Label_Level", "GroupBoardList/Group_Detail/Label_Nickname", "GroupBoardList/Group_Detail/Label_Text");
		Children<UIButton>(right, "GroupBattleList/Group_Battle/Button_GetWeeklyReward", "GroupBattleList/Group_Battle/Button_GetBattleReward",
			"GroupBattleList/Group_Battle/Button_ShowReward", "Bottom/Button_Donate", "Bottom/Button_AttendanceCheck", "Bottom/Button_AttendanceReward", "Buff/Button_BuffInit");
		Children<Transform>(right, "GroupBattleList/Group_Battle/Background");
		Child<UISprite>(right, "GroupBoardList/Group_Detail/Sprite_Class");
		Child<BoardDetail>(right, "GroupBoardList/Group_Detail");
		for (int i = 0; i < 4; i++)
		{
			Child<UIButton>(right, "Buff/Buff/" + i + "/Button_Buffup");
			Children<UILabel>(right, "Buff/Apply/Apply" + i + "/Label_Percent", "Buff/Buff/" + i + "/Button_Buffup/Label", "Buff/Buff/" + i + "/Label_DescribedValue",
				"Buff/Buff/" + i + "/Label_DescribedNextValue", "Buff/Buff/" + i + "/Icon/Label");
		}
		SetRight side = right.GetComponent<SetRight>();
		side.ListItem = GuildRow();
		side.BoardItem = EngineLoop.NewPrefab("GuildBoardItem");
		side.BoardItem.AddComponent<UIButtonMessage>();
		Children<UILabel>(side.BoardItem, "Group_Board/Label_Level", "Group_Board/Label_Name", "Group_Board/Time/Label", "Group_Board/Label_Text");
		Children<UISprite>(side.BoardItem, "Group_Board/Sprite_Class", "Group_Board/Sprite_GuildGrade", "Group_Board/Sprite_Troop", "Group_Board/Sprite_Troop/Sprite_TroopProperty");
		Children<Transform>(side.BoardItem, "Group_Board/Group_Button", "Group_Board/Label_manyLong");
		side.BoardItem.AddComponent<GuildBoardItem>();
		side.GuildDonationPrefab = EngineLoop.NewPrefab("GuildDonation");
		Child<UISlider>(side.GuildDonationPrefab, "Group_Donation/Slider_Donation");
		side.GuildDonationPrefab.AddComponent<GuildDonationPanel>();
		GameObject tier = EngineLoop.NewPrefab("GuildAttendRewardItem");
		tier.AddComponent<UIDragScrollView>();
		Children<UILabel>(tier, "Group_Label/Label_AttendCount", "Group_Label/Label_Description");
		Children<UISprite>(tier, "Group_Background/Sprite_LeftBackground", "Group_Background/Sprite_RightBackground");
		side.GuildAttendRewardPrefab = EngineLoop.NewPrefab("GuildAttendReward");
		Child<UIScrollView>(side.GuildAttendRewardPrefab, "Group_Attend/List_Attend");
		Child<UIGrid>(side.GuildAttendRewardPrefab, "Group_Attend/List_Attend/Grid_Attend");
		Child<UIButton>(side.GuildAttendRewardPrefab, "Group_Button/Button_GetReward");
		side.GuildAttendRewardPrefab.AddComponent<GuildAttendRewardPanel>().RewardItem = tier;

		GameObject admin = Child<GuildAdminOption>(window, "Group_AdminOption").gameObject;
		Children<UIButton>(admin, "Button_DestroyGuild", "Button_MarkModify", "Button_NoticeModify", "Button_JoinCancelAll");
		Child<UIToggle>(admin, "Toggle_JoinModify");

		GameObject shop = Child<GuildShopMain>(window, "Group_Shop").gameObject;
		Child<UIGrid>(shop, "Grid_Item");
		Child<UIScrollView>(shop, "Grid_Item");
		Children<UILabel>(shop, "Group_Detail/Label_Description", "Group_Detail/Label_Name", "Group_Detail/Button_Buy/Group_Discount/Label_Discount",
			"Group_Detail/Mark/Label", "Group_Detail/Button_Buy/Label_FreeBuff");
		Children<UISprite>(shop, "Group_Detail/Button_Buy/Group_Discount/Sprite_Coin", "Group_Detail/Sprite_Icon");
		Child<GuildShopDetail>(shop, "Group_Detail");
		GameObject ware = EngineLoop.NewPrefab("GuildShopItem");
		ware.AddComponent<UIButton>();
		Children<UILabel>(ware, "Label_Name", "Mark/Label");
		shop.GetComponent<GuildShopMain>().GuildShopItemPrefab = ware.AddComponent<GuildShopItem>();

		window.AddComponent<GuildMainPanel>().FindGuildEditPrefab = nameInput;
		return window.transform;
	}

	// A row of the guild lists: a member, a ranked guild or a found guild, each with its buttons.
	static GameObject GuildRow()
	{
		GameObject row = EngineLoop.NewPrefab("GuildItem");
		Children<UIButton>(row, "Group_Member/Group_GuildShip/Button_SendDagger", "Group_Member/Group_GuildShip/Button_Visit", "Group_Member/Button_Admin",
			"Group_Ranking/Button_GuildVisit", "Group_Ranking/Button_Join", "Group_Guild/Button_Join", "Group_Guild/Button_GuildVisit");
		Children<Transform>(row, "Group_Member/Button_Agreement", "Group_Member/SignUpRequest", "Group_Member/Master", "Group_Member/MasterSUB",
			"Group_Guild/Button_Agreement", "Group_Guild/Button_JoinCancel");
		Child<UIToggle>(row, "Group_Member/Toggle_IsLogin");
		Child<UITexture>(row, "Group_Member/Sprite_ProfileImg");
		Children<UISprite>(row, "Group_Member/Sprite_TroopImage", "Group_Member/Sprite_TroopImage/Sprite_TroopPropertyImage", "Group_Member/Sprite_ClassImage");
		Children<UILabel>(row, "Group_Member/Group_GuildShip/Button_SendDagger/Label_Timer", "Group_Member/Label_LastLogin", "Group_Member/Group_MemberName/Label_Level",
			"Group_Member/Group_MemberName/Label_Name", "Group_Member/Group_WaitMemberName/Label_Level", "Group_Member/Group_WaitMemberName/Label_Name");
		foreach (string group in new[] { "Group_Ranking/", "Group_Guild/" })
		{
			Children<UILabel>(row, group + "Button_Join/Label", group + "Label_MemberCount", group + "Label_MemberCount_NoGuild", group + "Label_Name", group + "Label_Lv", group + "Label_Ranking");
			Children<UISprite>(row, group + "Sprite_Mark", group + "Sprite_Mark_Wing");
		}
		row.AddComponent<GuildItem>();
		return row;
	}

	static bool Until(Func<bool> done) => EngineLoop.RunUntil(() => done() && !RecvGlobalValue.g_bPacketLoad, 600);

	static void Tab(GuildTab tab)
	{
		SetBottom bottom = GuildMainPanel.instance.Bottom.GetComponent<SetBottom>();
		bottom.OnTabClick(bottom.TabClass[(int)tab].tab_Object);
	}

	// The texts of the named labels shown in a list of the window's right side, in list order.
	static string[] Shown(string list, string label)
	{
		return GuildMainPanel.instance.Right.Find(list).GetComponentsInChildren<UILabel>().Where(l => l.name == label).Select(l => l.text).ToArray();
	}

	static string Text(Transform root, string path) => root.Find(path).GetComponent<UILabel>().text;

	static void Yes()
	{
		WebScene.MessageBox().SendMessage("OnOkButton");
	}

	/// <summary>
	/// From the lobby's guild button, as a player without a guild: the recommended guilds, the ranking and a
	/// search; an empty name for a new guild refused; joining the found guild and its members, a donation,
	/// the attendance reward and check, a shop purchase, the board; leaving it, founding one's own guild and
	/// raising one of its buffs; its chat room, which the account logged in next is not put in.
	/// </summary>
	[Fact]
	public void APlayerFindsJoinsAndTakesPartInAGuildFromTheLobby()
	{
		m_server = TestEnv.EnterLobby(m_log, "guild");
		SceneMain.instance.GuildPrefab = GuildWindow();
		SceneMain.instance._OpenPanel(PanelType.Guild);
		Assert.True(Until(() => GuildMainPanel.instance != null && Shown("GroupGuildlList", "Label_Name").Length == 2));
		Assert.Equal(new[] { "Wolves", "Bears" }, Shown("GroupGuildlList", "Label_Name"));
		Transform left = GuildMainPanel.instance.Left, right = GuildMainPanel.instance.Right;

		// the ranking tab, and a search there by name
		Tab(GuildTab.GuildAll);
		Assert.True(Until(() => Shown("GroupRankingList", "Label_Name").Length == 3));
		Assert.Equal(new[] { "Hawks", "Wolves", "Bears" }, Shown("GroupRankingList", "Label_Name"));
		right.Find("GroupRankingList/Group_Ranking/Input/Label").GetComponent<UILabel>().text = "Wolves";
		right.SendMessage("OnSearchGuild");
		Assert.True(Until(() => Shown("GroupRankingList", "Label_Name").Length == 1));
		Assert.Contains("[web] Packet_GuildSearch {\"USERKEY\":1001,\"USERDB\":1,\"GUILDSEQ\":0,\"GUILDNAME\":\"V29sdmVz\"}", m_log.ToString());

		// level 8 and 60,000 gold pass the creation's level 6 and 50,000 gold: the name box opens, and refuses no name
		left.SendMessage("OnButtonGuildMatchState_And_CreateGuild");
		CreateNameInput nameBox = left.GetComponentInChildren<CreateNameInput>();
		nameBox.SendMessage("OnButtonOk");
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_CREATE_NAMELENGTH_ERROR), WebScene.MessageBox()?.MessageLabel.text);
		Yes();
		nameBox.SendMessage("OnButtonCancel");
		EngineLoop.Step();
		Assert.Null(left.GetComponentInChildren<CreateNameInput>());

		// joining the found guild (it takes members at once): its window with its two members, 2 of Global 100's 20
		right.Find("GroupRankingList/List").GetComponentInChildren<GuildItem>().SendMessage("OnClickJoin");
		Yes();
		Assert.True(Until(() => Shown("GroupMemberList", "Label_Name").Length == 2));
		Assert.Contains("[web] Packet_GuildUserJoin {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"GUILDSEQ\":9,\"AUTOJOIN\":1}", m_log.ToString());
		Assert.Equal(new[] { "Guest", "Rival" }, Shown("GroupMemberList", "Label_Name").OrderBy(n => n));
		string members = StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT);
		Assert.Equal("2 / 20 " + members, Text(right, "GroupMemberList/Group_Member/Label_MemberCount"));
		Assert.Equal("Wolves", Text(left, "Title/After/Label"));

		// a donation of three 1,000-gold steps
		right.SendMessage("OnGuildDonationPanel");
		GuildDonationPanel.instance.OnPlus();
		GuildDonationPanel.instance.OnPlus();
		GuildDonationPanel.instance.OnDonation();
		Assert.True(Until(() => RecvGlobalValue.g_kRecvUserData.iGold == 57000));
		Assert.Contains("\"GUILDSEQ\":9,\"DONATION\":3000}", m_log.ToString());

		// yesterday's attendance reward (two tiers, the first reached), then today's check: 2 of the 20
		right.SendMessage("OnGuildAttendRewardPanel");
		Assert.True(Until(() => GuildAttendRewardPanel.Instance != null && GuildAttendRewardPanel.Instance.GetComponentsInChildren<UIDragScrollView>().Length == 2));
		GuildAttendRewardPanel.Instance.OnGetReward();
		Assert.True(Until(() => RecvGlobalValue.g_kRecvUserData.iGold == 57500));
		right.SendMessage("OnGuildAttendCheck");
		Assert.True(Until(() => RecvGlobalValue.g_fUserGuildData.user_today_attend_check));
		Assert.Equal("2/20" + members, Text(right, "Bottom/Label_Attendance_Value"));

		// the shop: two wares in ID order; the enchant stones for 100 of the 340 guild coins
		Tab(GuildTab.GuildShop);
		Transform shop = GuildMainPanel.instance.Shop;
		Assert.True(Until(() => shop.GetComponentsInChildren<GuildShopItem>().Length == 2));
		GuildShopItem[] wares = shop.GetComponentsInChildren<GuildShopItem>();
		Assert.Equal(new[] { "Enchant Stone", "Pouch of Gold" }, wares.Select(w => Text(w.transform, "Label_Name")));
		wares[0].SendMessage("OnButtonThisItem");
		shop.Find("Group_Detail").SendMessage("OnClickBuy");
		Yes();
		Assert.True(Until(() => RecvGlobalValue.g_kRecvUserData.iGuildCoin == 240));
		Assert.Contains("\"GUILDSHOPID\":1}", m_log.ToString());

		// the board: the posts, newest first, and a new one
		Tab(GuildTab.GuildBoard);
		Assert.True(Until(() => Shown("GroupBoardList", "Label_Text").Length == 2));
		Assert.Equal(new[] { "War at nine", "Welcome all" }, Shown("GroupBoardList", "Label_Text"));
		right.Find("GroupBoardList/Input").GetComponent<UIInput>().value = "Ready";
		right.SendMessage("OnBoardButtonOk");
		Assert.True(Until(() => m_log.ToString().Contains("\"CONTENT\":\"UmVhZHk=\",\"FLAG\":" + (int)GuildEnum.GuildUpdateFlag.GUILD_BOARD_INS + "}")));

		// leaving, and founding a guild of one's own: 50,000 of the 57,500 gold, the player its master and only member
		left.SendMessage("OnButtonOut");
		Yes();
		Assert.True(Until(() => RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq == 0 && left.Find("Title/Befor").gameObject.activeSelf));
		left.SendMessage("OnButtonGuildMatchState_And_CreateGuild");
		nameBox = left.GetComponentInChildren<CreateNameInput>();
		nameBox.transform.Find("Input_Field").GetComponent<UIInput>().value = "Falcons";
		nameBox.SendMessage("OnButtonOk");
		Yes();
		Assert.True(Until(() => Shown("GroupMemberList", "Label_Name").SequenceEqual(new[] { "Guest" })));
		Assert.Contains("[web] Packet_GuildCreate {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CLASS\":1,\"GUILDNAME\":\"RmFsY29ucw==\"}", m_log.ToString());
		Assert.Equal(7500, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.Equal(new[] { "Falcons", "1 / 20 " + members }, new[] { Text(left, "Title/After/Label"), Text(right, "GroupMemberList/Group_Member/Label_MemberCount") });

		// the buffs: as master, the gold buff raised with 3 of the 7 points
		Tab(GuildTab.GuildBuff);
		Assert.True(Until(() => right.Find("Buff").gameObject.activeSelf));
		right.SendMessage("OnBuffup", right.Find("Buff/Buff/0/Button_Buffup").gameObject);
		Yes();
		Assert.True(Until(() => RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold_level == 1));
		Assert.Contains("\"BUFFNUMBER\":1,", m_log.ToString());
		Assert.Equal(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEARN_POINT_VALUE1), 4), Text(right, "Buff/Label_UsingPointsValue"));
		Assert.Equal(new[] { 1, 0, 0, 0 }.Select(l => string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), l)),
			Enumerable.Range(0, 4).Select(i => Text(right, "Buff/Buff/" + i + "/Icon/Label")));

		// the guild's chat room from the chat window; back at the login (as a language change does), the account there,
		// in no guild, is put in room 0, not in this guild's room
		TopMenuPanel.instance.OnClickChatting();
		ChattingPanel.instance.SendMessage("OnButtonGChannel");
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_iGameRoomID == -1, 3000));
		GameFramework.Instance.GotoFirstScene();
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(EngineLoop.RunUntil(() => LobbyReady() && RecvGlobalValue.g_iGameRoomID == 0, 3000));
	}

	[Fact]
	public void TheNameBoxInSearchModeSearchesAndShowsTheFoundGuild()
	{
		m_server = TestEnv.EnterLobby(m_log, "guild");
		SceneMain.instance.GuildPrefab = GuildWindow();
		SceneMain.instance._OpenPanel(PanelType.Guild);
		Assert.True(Until(() => GuildMainPanel.instance != null && Shown("GroupGuildlList", "Label_Name").Length == 2));
		GuildMainPanel.instance.OnInputBox(CreateNameInput.EditMode.GuildFind);
		CreateNameInput nameBox = GuildMainPanel.instance.GetComponentInChildren<CreateNameInput>();
		nameBox.transform.Find("Input_Field").GetComponent<UIInput>().value = "Wolves";
		nameBox.SendMessage("OnButtonOk");
		Assert.True(Until(() => Shown("GroupRankingList", "Label_Name").SequenceEqual(new[] { "Wolves" })));
		Assert.Contains("[web] Packet_GuildSearch {\"USERKEY\":1001,\"USERDB\":1,\"GUILDSEQ\":0,\"GUILDNAME\":\"V29sdmVz\"}", m_log.ToString());
		EngineLoop.Step();
		Assert.Null(GuildMainPanel.instance.GetComponentInChildren<CreateNameInput>());
	}

	[Fact]
	public void TheGuildShopListAnsweredTwiceHoldsEachWareOnce()
	{
		m_server = TestEnv.EnterLobby(m_log, "guild");
		for (int i = 1; i <= 2; i++)
		{
			CommonWebPacketProcess.kInst.Send_Packet_GuildShopList();
			Assert.True(Until(() => m_log.ToString().Split('\n').Count(l => l.Contains("[web] Packet_GuildShopList")) == i));
		}
		Assert.Equal(new uint[] { 2, 1 }, RecvGlobalValue.g_GuildShopListSort.Select(ware => ware.id));
	}
}
