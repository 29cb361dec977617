using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs from the lobby (TestEnv.EnterLobby), each opened as the program opens it: the
/// collection from its prefab field, the friend list from its lobby button, the treasure box from
/// its lobby icon. The server stand-in answers from tests/data/social/&lt;job&gt;.
/// </summary>
public class SocialJobTests : ClientTest
{
	static string Text(Transform root, string path) => root.Find(path).GetComponent<UILabel>().text;

	// The lines the server stand-in logged for a protocol, in order.
	string[] Sent(string protocol) => m_log.ToString().Split('\n').Where(l => l.StartsWith("[web] " + protocol + " ")).Select(l => l.Substring(protocol.Length + 7).Trim()).ToArray();

	// The collection panel as its prefab holds it: the tabs, the camp category the list starts on, and the
	// list row, NPC icon and item icon prefabs it fills the two lists with.
	static Transform CollectionPrefab()
	{
		GameObject npc = EngineLoop.NewPrefab("CollectionNpc");
		npc.AddComponent<UIButton>();
		npc.AddComponent<UIButtonMessage>();
		npc.AddComponent<ScrollItemChar>();
		foreach (string child in new[] { "Sprite_Screen", "Sprite_New", "Sprite_GetReward", "Sprite_Complete", "Group_Grade", "Group_GradeSlot", "Sprite_Special_BG", "Sprite_Special" })
			WebScene.Child(npc, child);
		WebScene.Add<UILabel>(npc, "Label_Special");
		WebScene.Add<UISprite>(npc, "Sprite_Class");

		GameObject item = EngineLoop.NewPrefab("CollectionItem");
		item.AddComponent<UIButton>();
		item.AddComponent<UIButtonMessage>();
		item.AddComponent<ScrollItemChar>();
		WebScene.Add<UISprite>(item, "Sprite_Icon");
		WebScene.Add<UISprite>(item, "Sprite_PropertyBG");
		WebScene.Child(item, "Sprite_Screen");
		WebScene.Child(item, "Sprite_New");

		GameObject row = EngineLoop.NewPrefab("CollectionList");
		foreach (string label in new[] { "Armor/SuccesLabel", "Armor/Sprite_Complete/Label", "Armor/Label_Title", "Armor/Label_Count", "Armor/Button_Reward/Label_Title",
			"Armor/Button_Reward/Label_Count", "NPC/Label_Count", "NPC/Label_ListTitle" })
			WebScene.Add<UILabel>(row, label);
		WebScene.Add<UIGrid>(row, "Armor/Grid_Item");
		WebScene.Add<UIGrid>(row, "NPC/Grid_Npc").maxPerLine = 5;
		GameObject reward = WebScene.Child(row, "Armor/Button_Reward");
		reward.AddComponent<UIButton>();
		reward.AddComponent<ScrollItemChar>();
		reward.AddComponent<UIButtonMessage>().functionName = "OnClickReward";
		WebScene.Child(reward, "Sprite_Screen");
		WebScene.Add<UISprite>(reward, "Sprite_Icon").height = 40;
		WebScene.Add<UISprite>(row, "NPC/Sprite_TitleBackground");
		WebScene.Add<UISprite>(row, "NPC/Sprite_GuardianTitleBackground");

		GameObject panel = EngineLoop.NewPrefab("CollectionPanel");
		WebScene.Add<UIPanel>(panel, "Group_Loading");
		WebScene.Add<UILabel>(panel, "Group_Loading/Label_Caption");
		foreach (string tab in new[] { "Button_NPC", "Button_Item" })
		{
			WebScene.Add<UIToggle>(panel, "Grid_Tab/" + tab);
			WebScene.Child(panel, "Grid_Tab/" + tab + "/Sprite_New");
			WebScene.Add<UILabel>(panel, "Grid_Tab/" + tab + "/Sprite_Background/Label_Name");
			WebScene.Add<UILabel>(panel, "Grid_Tab/" + tab + "/Sprite_Checked/Label_Name");
		}
		WebScene.Child(panel, "Group_Background");
		WebScene.Add<UIToggle>(panel, "Group_Party/Grid_Category/Collection_Category_11");
		WebScene.Child(panel, "Group_Party/Grid_Category/Collection_Category_11/Sprite_New");
		WebScene.Add<UIScrollView>(panel, "Group_Party/Panel_CollectionList");
		WebScene.Add<UIScrollView>(panel, "Group_Armor/Panel_CollectionList").gameObject.AddComponent<UIGrid>();
		CollectionPanel collection = panel.AddComponent<CollectionPanel>();
		collection.collectionNpcPrefab = npc.transform;
		collection.collectionItemPrefab = item.transform;
		collection.collectionListItemPrefab = row.transform;
		return panel.transform;
	}

	// Collection: the list of the dark camp's royal NPCs (two of five collected, one of them new, which the
	// list reports seen), the gear sets with their counts; a completed set's reward is credited once and its
	// button goes; a set the server has already paid out is refused and credits nothing.
	[Fact]
	public void Collection_ListsAndCreditsASetRewardOnce()
	{
		m_server = TestEnv.EnterLobby(m_log, "social/collection");
		SceneMain.instance.collectionPanelPrefab = CollectionPrefab();
		SceneMain.instance._OpenPanel(PanelType.Collection);
		Assert.True(EngineLoop.RunUntil(() => CollectionPanel.instance != null && Sent("Packet_GuideNpcUpdate").Length == 1, 300));
		Transform panel = CollectionPanel.instance.transform;
		Transform npcList = panel.Find("Group_Party/Panel_CollectionList").GetChild(0);
		Assert.Equal("2/5", Text(npcList, "NPC/Label_Count"));
		Assert.Equal(5, npcList.Find("NPC/Grid_Npc").childCount);
		Assert.Equal("{\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"NPC_LIST\":[81011]}", Sent("Packet_GuideNpcUpdate")[0]);

		panel.gameObject.SendMessage("OnClickTabArmor");
		Transform sets = panel.Find("Group_Armor/Panel_CollectionList");
		Func<int, Transform> set = id => sets.Cast<Transform>().First(s => s.Find("Armor/Button_Reward").GetComponent<ScrollItemChar>().ItemTableID == id);
		Assert.Equal(4, sets.childCount);
		Assert.Equal(new[] { "3/3", "4/4", "1/3", "0/4" }, new[] { 1, 2, 3, 4 }.Select(id => Text(set(id), "Armor/Label_Count")));

		int gold = RecvGlobalValue.g_kRecvUserData.iGold, gems = RecvGlobalValue.g_kRecvUserData.iJuwel;
		set(1).Find("Armor/Button_Reward").SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 300));
		Assert.Equal(gold + 1000, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.False(set(1).Find("Armor/Button_Reward").gameObject.activeSelf);
		WebScene.MessageBox().SendMessage("OnOkButton");

		set(2).Find("Armor/Button_Reward").SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 300));
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_REWARD_ALREADY_GETREWARD), WebScene.MessageBox().MessageLabel.text);
		Assert.Equal(gems, RecvGlobalValue.g_kRecvUserData.iJuwel);
		Assert.Equal(gold + 1000, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.False(set(2).Find("Armor/Button_Reward").gameObject.activeSelf);
		Assert.Equal(new[] { "{\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"INDEX\":1}", "{\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"INDEX\":2}" }, Sent("Packet_GuideItemComplete"));

		// Back on the NPC tab the NPC reported seen is no longer new, and is not reported again.
		WebScene.MessageBox().SendMessage("OnOkButton");
		panel.gameObject.SendMessage("OnClickTabParty");
		EngineLoop.Run(5);
		Transform seen = panel.Find("Group_Party/Panel_CollectionList").GetChild(0).Find("NPC/Grid_Npc").Cast<Transform>().First(n => n.GetComponent<ScrollItemChar>().ItemTableID == 81011);
		Assert.Null(seen.Find("Sprite_New"));
		Assert.Single(Sent("Packet_GuideNpcUpdate"));
	}

	// Collection in rows of two (the grid switched off, so the panel alone lays the icons out): the dark camp's
	// five royal NPCs fill two rows, and the fifth, alone in the last row, is centred under the two above it.
	[Fact]
	public void Collection_CentresAPartlyFilledLastRow()
	{
		m_server = TestEnv.EnterLobby(m_log, "social/collection");
		SceneMain.instance.collectionPanelPrefab = CollectionPrefab();
		UIGrid rows = SceneMain.instance.collectionPanelPrefab.GetComponent<CollectionPanel>().collectionListItemPrefab.Find("NPC/Grid_Npc").GetComponent<UIGrid>();
		rows.maxPerLine = 2;
		rows.enabled = false;
		SceneMain.instance._OpenPanel(PanelType.Collection);
		Assert.True(EngineLoop.RunUntil(() => CollectionPanel.instance != null && Sent("Packet_GuideNpcUpdate").Length == 1, 300));
		Transform grid = CollectionPanel.instance.transform.Find("Group_Party/Panel_CollectionList").GetChild(0).Find("NPC/Grid_Npc");
		Assert.Equal(new[] { -100f, 100f, -100f, 100f, 0f }, grid.Cast<Transform>().Select(n => n.localPosition.x));
	}

	// The treasure box panel as its prefab holds it: the reward's select group, the countdown group, the
	// reveal's groups and the reward card.
	static Transform TreasurePrefab()
	{
		GameObject card = EngineLoop.NewPrefab("ItemCard");
		WebScene.Add<UISprite>(card, "Sprite_Grade");
		WebScene.Add<UISprite>(card, "Sprite_Icon");
		WebScene.Add<UILabel>(card, "Label");

		GameObject panel = EngineLoop.NewPrefab("TreasureBoxPanel");
		foreach (string label in new[] { "Group_ItemSelect/Label_Caption", "Group_ItemSelect/Label_ItemName", "Group_ItemSelect/Group_OneButton/Button_Select/Label",
			"Group_ItemSelect/Group_TwoButton/Button_GotoSelect/Label", "Group_ItemSelect/Group_TwoButton/Button_Goto/Label", "Group_NotEnoughTime/Label_RemainTime",
			"Group_NotEnoughTime/Button_Close/Label", "Label_Get_Reward" })
			WebScene.Add<UILabel>(panel, label);
		WebScene.Add<UISprite>(panel, "Group_ItemSelect/Sprite_Item");
		WebScene.Add<UISprite>(panel, "Group_ItemSelect/Sprite_Grade");
		WebScene.Child(panel, "Group_GetEffect");
		WebScene.Add<TweenScale>(panel, "Group_ItemPos");
		panel.AddComponent<TreasureBoxPanel>().itemCardObject = card.transform;
		return panel.transform;
	}

	// Treasure box: the lobby's icon shows a box ready to open; opening it credits its gold once, and the
	// lobby then shows the next box with its countdown; pressing that closed box shows the time left and
	// sends nothing.
	[Fact]
	public void TreasureBox_GivesItsRewardOnceAndThenCountsDown()
	{
		m_server = TestEnv.EnterLobby(m_log, "social/treasure");
		SceneMain.instance.TreasureBoxPrefab = TreasurePrefab();
		Transform box = GameObject.Find("Panel_Lobby").transform.Find("Group_Left/Grid_Button/Group_TreasureBox");
		Assert.Equal("Ready to open", Text(box.GetChild(0), "Label_Timer"));
		Assert.Equal("5/5", Text(box.GetChild(0), "Label_Count"));

		int gold = RecvGlobalValue.g_kRecvUserData.iGold;
		box.GetChild(0).SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => Sent("Packet_TreasureSel").Length == 2 && !RecvGlobalValue.g_RecvTreasureBox.needLoad, 300));
		TreasureBoxPanel panel = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
		Assert.Equal(gold + 500, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.Equal("You got Gold 500!", Text(panel.transform, "Group_ItemSelect/Label_Caption"));
		Assert.StartsWith("Next box in ", Text(box.GetChild(0), "Label_Timer"));
		Assert.Equal("4/5", Text(box.GetChild(0), "Label_Count"));
		panel.SendMessage("OnButtonSelect");
		EngineLoop.Run(2);
		Assert.True(panel == null);

		box.GetChild(0).SendMessage("OnClick");
		EngineLoop.Run(5);
		panel = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
		Assert.True(panel.transform.Find("Group_NotEnoughTime").gameObject.activeSelf);
		Assert.Matches("^The treasure box opens in 59m [0-9]+s\\.$", Text(panel.transform, "Group_NotEnoughTime/Label_RemainTime"));
		Assert.Single(Sent("Packet_Treasure"));
		Assert.Equal(gold + 500, RecvGlobalValue.g_kRecvUserData.iGold);
	}

	// Treasure box with an NPC reward (npc_result set): the reveal shows the NPC's card, and the NPC's portrait
	// stays as the reward's icon.
	[Fact]
	public void TreasureBox_NpcRewardShowsTheNpc()
	{
		m_server = TestEnv.EnterLobby(m_log, "social/treasurenpc", "social/treasure");
		Transform prefab = TreasurePrefab();
		GameObject npcCard = EngineLoop.NewPrefab("NPCCard");
		StartScenes.Children<UILabel>(npcCard, "Label_HeroName", "UILabel_Level", "Label_Class", "Label_Enchant");
		UIAtlas atlas = npcCard.AddComponent<UIAtlas>();
		for (int i = 1; i <= 3; i++)
		{
			UISprite part = WebScene.Add<UISprite>(npcCard, "UISprite" + i);
			part.atlas = atlas;
			part.gameObject.AddComponent<BoxCollider>();
		}
		npcCard.AddComponent<NPCCard>();
		prefab.GetComponent<TreasureBoxPanel>().npcCardObject = npcCard.transform;
		SceneMain.instance.TreasureBoxPrefab = prefab;
		GameObject.Find("Panel_Lobby").transform.Find("Group_Left/Grid_Button/Group_TreasureBox").GetChild(0).SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => Sent("Packet_TreasureSel").Length == 2 && !RecvGlobalValue.g_RecvTreasureBox.needLoad, 300));
		TreasureBoxPanel panel = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
		Assert.True(EngineLoop.RunUntil(() => panel.transform.Find("Group_ItemSelect").gameObject.activeSelf, 300));
		Assert.True(GameFramework.Instance._NPCTable.GetDataFromTableID(81012, out NPCData npc));
		Assert.Equal(npc.GetPrefabs(0), panel.transform.Find("Group_ItemSelect/Sprite_Item").GetComponent<UISprite>().spriteName);
	}

	// The friend list as its prefab holds it: the four tabs with their scroll views and backgrounds, the
	// titles, the search box, and the row prefab (one for every list) whose buttons call its onButtonClick.
	static Transform FriendPrefab()
	{
		GameObject row = EngineLoop.NewPrefab("FriendItem");
		row.AddComponent<FriendListItem>();
		foreach (string label in new[] { "Group_FriendInfo/Label_FriendName", "Group_FriendInfo/Label_FriendMessage", "Group_FriendInfo/Label_Level",
			"Button_SendDagger/Label_Timer", "Button_GiftPlease/Label_Timer" })
			WebScene.Add<UILabel>(row, label);
		WebScene.Child(row, "Button_SendDagger/Sprite_X");
		WebScene.Add<UITexture>(row, "Group_ProfileImg/FriendProfileImg");
		WebScene.Add<UISprite>(row, "Group_ProfileImg/FriendClassImg");
		WebScene.Add<UISprite>(row, "Group_ProfileImg/FriendGuildRankImg");
		foreach (string button in new[] { "Button_SendDagger", "Button_GiftPlease", "Button_InviteMessage", "Button_FriendDelete", "Button_Visit", "Button_VisitGuild",
			"Button_Group_Agree/Button_Agree", "Button_Group_Agree/Button_Disagree" })
		{
			GameObject go = WebScene.Child(row, button);
			go.AddComponent<UIButton>();
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = row;
			message.functionName = "onButtonClick";
		}

		GameObject panel = EngineLoop.NewPrefab("Dialog_Friend");
		Dialog_Friend dialog = panel.AddComponent<Dialog_Friend>();
		string[] tabs = { "SocialFriend", "KakaoFriend", "GameFriend", "NewGameFriend" };
		dialog.scrollView = new GameObject[4];
		dialog.BackgroundUI = new GameObject[4];
		dialog.Button_Tab = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			dialog.scrollView[i] = WebScene.Child(panel, "ScrollView_" + tabs[i]);
			foreach (string grid in i == 3 ? new[] { "Grid", "Grid_agreewait" } : new[] { "Grid" })
			{
				WebScene.Add<UIScrollView>(dialog.scrollView[i], grid).gameObject.AddComponent<UIGrid>();
				dialog.scrollView[i].transform.Find(grid).gameObject.AddComponent<UIPanel>();
			}
			dialog.BackgroundUI[i] = WebScene.Child(panel, "Background_UI/" + tabs[i]);
			GameObject tab = WebScene.Child(panel, "Title/Button_" + tabs[i]);
			tab.AddComponent<UIToggle>();
			tab.AddComponent<Friend_Tab>().tabID = i;
			dialog.Button_Tab.Add(tab);
			WebScene.Add<UILabel>(tab, "Label");
			WebScene.Add<UILabel>(tab, "Sprite_Check/Label");
			WebScene.Child(tab, "Sprite_New");
		}
		foreach (int i in new[] { 0, 2 })
		{
			foreach (string label in new[] { "Label_Count", "Label_FriendEmpty", "Label_Friend" })
				WebScene.Add<UILabel>(dialog.BackgroundUI[i], label);
			WebScene.Add<UIPopupList>(dialog.BackgroundUI[i], "Group_SortPopupList/SortPopupList");
		}
		WebScene.Child(dialog.BackgroundUI[0], "Button_GotoChanneling");
		foreach (string label in new[] { "Background_UI/GameFriend/Button_GiftPleaseReward/Label", "Background_UI/NewGameFriend/Label_WaitCount",
			"Background_UI/NewGameFriend/Label_Wait", "Background_UI/NewGameFriend/Label_Recommend", "Background_UI/NewGameFriend/Input_FindFriend/Label", "Group_Loading/Label" })
			WebScene.Add<UILabel>(panel, label);
		WebScene.Add<UIPanel>(panel, "Group_Loading");
		dialog.editor = WebScene.Add<UIInput>(panel, "Background_UI/NewGameFriend/Input_FindFriend").gameObject;
		dialog.PresentObjectNo = WebScene.Child(panel, "PresentObjectNo");
		dialog.FriendItem = dialog.FriendItem_Long = dialog.FriendItem_Invite = dialog.FriendItem_GameFriend = row;
		return panel.transform;
	}

	// Friends and gifts: the friend list opens on the (guest's empty) social tab; the game friends are
	// listed by last login; a heart to one, a gift request to another, then that one deleted; on the
	// recommend tab a waiting request is accepted, inviting a player who is already a friend is refused
	// without a request, and another player is invited; the game friends are then the kept one and the new.
	[Fact]
	public void Friends_HeartGiftDeleteAcceptAndInvite()
	{
		m_server = TestEnv.EnterLobby(m_log, "social/friends");
		SceneMain.instance.FriendPanelPrefab = FriendPrefab();
		SceneMain.instance._OpenPanel(PanelType.FriendList);
		string noSocial = StringManager.GetUIString(eUIString.UISTRING_FRIEND_SOCIAL_NEED_CHANNELING_INFO);
		Assert.True(EngineLoop.RunUntil(() => Dialog_Friend.instance != null && Text(Dialog_Friend.instance.BackgroundUI[0].transform, "Label_FriendEmpty") == noSocial, 300));
		Dialog_Friend dialog = Dialog_Friend.instance;
		Func<int, string, FriendListItem> row = (tab, name) => dialog.scrollView[tab].GetComponentsInChildren<FriendListItem>().FirstOrDefault(r => r.userName == name);
		Func<int, string[]> names = tab => dialog.scrollView[tab].transform.Find("Grid").GetComponentsInChildren<FriendListItem>().Select(r => r.userName).ToArray();
		Func<FriendListItem, string, bool> enabled = (r, button) => r.transform.Find(button).GetComponent<UIButton>().isEnabled;
		// The message box shows the game message for the friend, and OK closes it.
		Func<eGameMessage, string, bool> box = (message, name) => EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 300)
			&& WebScene.MessageBox().MessageLabel.text == GameUtil.GetLineFeed(string.Format(StringManager.GetGameMessage(message), name));
		Action ok = () => { WebScene.MessageBox().SendMessage("OnOkButton"); EngineLoop.Run(2); };

		dialog.SendMessage("OnTabClick", dialog.Button_Tab[2]);
		Assert.True(EngineLoop.RunUntil(() => names(2).Length == 2, 100));
		Assert.Equal(new[] { "Alice", "Bob" }, names(2));
		Assert.Equal("2/50", Text(dialog.BackgroundUI[2].transform, "Label_Count"));
		Assert.Equal("Lv.12", Text(row(2, "Alice").transform, "Group_FriendInfo/Label_Level"));

		row(2, "Alice").transform.Find("Button_SendDagger").SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => !enabled(row(2, "Alice"), "Button_SendDagger"), 300));
		Assert.Equal(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_POINT_SEND), "Alice"), Text(GlobalMessageTopView.Instance.transform, "Panel/Label"));
		row(2, "Bob").transform.Find("Button_GiftPlease").SendMessage("OnClick");
		Assert.True(box(eGameMessage.MESSAGE_GAMEFRIEND_GIRFTPLEASE, "Bob"));
		Assert.False(enabled(row(2, "Bob"), "Button_GiftPlease"));
		ok();
		row(2, "Bob").transform.Find("Button_FriendDelete").SendMessage("OnClick");
		Assert.True(box(eGameMessage.MESSAGE_GAMEFRIEND_DELETE, "Bob"));
		ok();
		Assert.True(box(eGameMessage.MESSAGE_GAMEFRIEND_DELETE_COMPLETE, "Bob"));
		ok();
		Assert.Equal(new[] { "Alice" }, names(2));
		Assert.Equal("1/50", Text(dialog.BackgroundUI[2].transform, "Label_Count"));

		dialog.SendMessage("OnTabClick", dialog.Button_Tab[3]);
		Assert.True(EngineLoop.RunUntil(() => names(3).Length == 2 && row(3, "Dave") != null, 300));
		Assert.Equal("1/30", Text(dialog.BackgroundUI[3].transform, "Label_WaitCount"));
		row(3, "Dave").transform.Find("Button_Group_Agree/Button_Agree").SendMessage("OnClick");
		Assert.True(box(eGameMessage.MESSAGE_WAIT_AGREE, "Dave"));
		ok();
		Assert.True(EngineLoop.RunUntil(() => row(3, "Dave") == null && Text(dialog.BackgroundUI[3].transform, "Label_WaitCount") == "0/30", 300));
		int requests = Sent("Packet_FriendCall").Length;
		row(3, "Alice").transform.Find("Button_InviteMessage").SendMessage("OnClick");
		Assert.True(box(eGameMessage.MESSAGE_GAMEFRIEND_ALREADY, "Alice"));
		ok();
		Assert.Equal(requests, Sent("Packet_FriendCall").Length);
		row(3, "Carol").transform.Find("Button_InviteMessage").SendMessage("OnClick");
		Assert.True(box(eGameMessage.MESSAGE_RECOMMEND_INVITE_COMPLETE, "Carol"));
		ok();
		Assert.True(EngineLoop.RunUntil(() => row(3, "Carol") == null && !RecvGlobalValue.g_bPacketLoad, 100));

		dialog.SendMessage("OnTabClick", dialog.Button_Tab[2]);
		Assert.True(EngineLoop.RunUntil(() => names(2).Length == 2, 100));
		Assert.Equal(new[] { "Alice", "Dave" }, names(2));
		Assert.Equal(new[] { "4:3001", "6:3002", "3:3002", "1:3004", "0:3003" }, Sent("Packet_FriendCall").Select(Boomlagoon.JSON.JSONObject.Parse).Select(p => p.GetNumber("FLAG") + ":" + p.GetNumber("FRIENDKEY")));
	}

	// The friend list's first load on a new day with invites saved on disk: the day's delete count starts
	// again at zero and the saved invite stays in the file.
	[Fact]
	public void Friends_FirstLoadOnANewDayKeepsTheSavedInvites()
	{
		m_server = TestEnv.EnterLobby(m_log, "social/friends");
		typeof(FriendLoad).GetField("bFriendSavedDataLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		RecvGlobalValue.g_tRecvInvitedFriends.Clear();
		string file = ServiceManager.g_strAppSavePath + "/" + typeof(FriendLoad).GetField("fileName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		DateTime now = GlobalUtils.GetNowTime(false);
		System.IO.File.WriteAllText(file, GlobalUtils.Base64Incoding("{\"Count\":{\"DeleteCount\":3,\"Date\":\"" + now.AddDays(-1) + "\"},\"InviteFriend\":[{\"ID\":\"88001\",\"InviteDate\":\"" + now.AddDays(-2) + "\"}]}"));

		SceneMain.instance.FriendPanelPrefab = FriendPrefab();
		SceneMain.instance._OpenPanel(PanelType.FriendList);
		Assert.True(EngineLoop.RunUntil(() => Dialog_Friend.instance != null, 300));
		Assert.Equal(0, FriendLoad.iDailyGameFriendDeleteCount);
		Assert.True(RecvGlobalValue.g_tRecvInvitedFriends.ContainsKey("88001"));
		Assert.Contains("\"ID\":\"88001\"", GlobalUtils.Base64Decoding(System.IO.File.ReadAllText(file)));
	}
}
