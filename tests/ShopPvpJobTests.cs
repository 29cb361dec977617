/*
 * Drives the lobby's shop scene and PVP window end to end, building each UI hierarchy in code so
 * the game's components find the children they look up by path. Each test opens its screen, calls
 * button handlers through SendMessage, steps the engine loop until a condition holds, then checks
 * labels, player globals and the requests written to the shared log. BuildShop is registered as
 * the builder of the shop scene, and BuildPvpWindow's result becomes SceneMain's PVP prefab, so
 * both are built only when the game opens them. The steps in each test depend on the globals the
 * earlier steps changed, so their order matters.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop (SceneShop, from the lobby's shop button) and the PVP window (PVPInfoPanel, the lobby's
/// PVP prefab) with the match it starts, each from the lobby with the server stand-in answering from tests/data/shop.
/// </summary>
public class ShopPvpJobTests : ClientTest
{
	/// <summary>
	/// Runs before each test: enters the lobby with BattleTests.LobbyUnits and the replies named
	/// "shop", keeping the returned server in m_server.
	/// </summary>
	public ShopPvpJobTests()
	{
		// The lobby must exist first, because both tests start from SceneMain.instance.
		m_server = TestEnv.EnterLobby(m_log, BattleTests.LobbyUnits, "shop");
		WebScene.RegisterUiPrefabs();	// the title bar the shop and the PVP window show
	}

	/// <summary>
	/// Transform.Find returns null for a path that is not there, so a wrong path fails with a
	/// NullReferenceException, not with a failed assertion.
	/// </summary>
	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	/// <summary>
	/// A line must begin with "[web] ", the protocol and then " {", so Sent("Packet_IAP") does not
	/// pick up a longer name that only starts with Packet_IAP; the lines keep the order in which
	/// they were logged.
	/// </summary>
	string[] Sent(string protocol) => m_log.ToString().Split('\n').Where(l => l.StartsWith("[web] " + protocol + " {")).ToArray();

	// An NPC card (NPCCard): its three portrait sprites, with their colliders, on an atlas.
	static GameObject NpcCard()
	{
		// Builds the card with UISprite1, UISprite2 and UISprite3, each holding a BoxCollider and
		// sharing one UIAtlas, and adds NPCCard only after its sprites already exist.
		GameObject card = EngineLoop.NewPrefab("NPCCard");
		UIAtlas atlas = EngineLoop.NewPrefab("Atlas").AddComponent<UIAtlas>();
		for (int i = 1; i <= 3; i++)
		{
			UISprite sprite = WebScene.Add<UISprite>(card, "UISprite" + i);
			sprite.atlas = atlas;
			sprite.gameObject.AddComponent<BoxCollider>();
		}
		card.AddComponent<NPCCard>();
		return card;
	}

	// The shop scene: the groups and labels SceneShop's Awake finds, its tab and item prefabs, the lottery result panel.
	internal static void BuildShop()
	{
		// The root stays inactive while it is built, so the Awake of SceneShop and of the other
		// components added below runs only at the SetActive(true) at the end, once every child and
		// prefab field is in place.
		GameObject ui = new GameObject("UI Root");
		ui.SetActive(false);
		WebScene.Add<MessageboxRoot>(ui, "AnchorCenter");
		WebScene.Add<UIGrid>(ui, "Panel_Shop/Group_Item/Grid_Tab");
		WebScene.Add<UIPanel>(ui, "Group_Loading");
		// Each of the three groups gets its own Grid_Item; the test later reads the Normal and
		// Special grids.
		foreach (string group in new[] { "Group_Normal", "Group_ETC", "Group_Special" })
			WebScene.Add<UIGrid>(ui, group + "/Grid_Item");
		WebScene.Child(ui, "Group_DiscountInfo");
		// Adds a UILabel at each path given, below ui.
		StartScenes.Children<UILabel>(ui, "Group_Loading/Label", "Label_DiscountTimer", "lbl_text", "Label_PurchaseWarning", "Label_Not_SpecialItem", "WaitInapp/Label");

		GameObject tab = EngineLoop.NewPrefab("ShopCategory");
		tab.AddComponent<UIToggle>();
		// The tab has a name label and an icon under each of its two state sprites.
		foreach (string state in new[] { "Sprite_Background", "Sprite_Checked" })
		{
			StartScenes.Children<UILabel>(tab, state + "/Label_Name");
			StartScenes.Children<UISprite>(tab, state + "/Sprite_Icon");
		}

		GameObject item = EngineLoop.NewPrefab("ShopItem");
		// The labels of one ShopItem row: name, description, bonus, gacha list, the normal and
		// discount prices, the free lottery text and the flat-rate texts.
		StartScenes.Children<UILabel>(item, "Label_Name", "Label_Description", "Sprite_BonusInfo/Label_BonusInfo", "Button_GachaList/Label", "Button_Buy/Group_NonDiscount/Label_Count",
			"Button_Buy/Group_Discount/Label_OriginCount", "Button_Buy/Group_Discount/Label_Discount", "Button_Buy/Group_Discount/Label_Deco",
			"Button_Buy/Group_FreeLottery/FreeLottery_Label", "Button_Buy/Group_FreeLottery/ProgressBar_Label",
			"Group_flatrate/Label_flatRateShop", "Group_flatrate/Label_flatRateShop_Price_1", "Group_flatrate/Label_flatRateShop_Price_2");
		StartScenes.Children<UISprite>(item, "Sprite_Icon_Big", "Sprite_Background", "Button_Buy/Group_NonDiscount/Sprite_Coin", "Button_Buy/Group_Discount/Sprite_Coin");
		WebScene.Add<UIButton>(item, "Button_Buy");
		WebScene.Add<UIProgressBar>(item, "Button_Buy/Group_FreeLottery/ProgressBar");

		GameObject special = EngineLoop.NewPrefab("ShopSpecialItem");
		WebScene.Add<UITexture>(special, "Group_CharacterImage/Texture_CharImage");
		WebScene.Add<UITexture>(special, "Group_Description/Group_BackGround/Texture_BackGround");
		StartScenes.Children<UILabel>(special, "Group_CharacterImage/Group_CharName/Label_CharName", "Group_CharacterImage/Button_Buy/Label_Amonut", "Group_CharacterImage/Group_Type/Label_Type",
			"Group_Description/Group_Story/Label_Story", "Group_Description/Group_Story/Label_Caption");
		StartScenes.Children<UISprite>(special, "Group_CharacterImage/Group_CharName/Sprite_BackGround", "Group_CharacterImage/Group_Type/Sprite_Type");
		// Registers a Material under that Resources path exactly as spelled, so a load of the path
		// returns this material.
		Resources.Register("LocalWidget/SpecailShop/SpecailShopItemAlpha", new Material());

		// The result panels start hidden (SceneShop's Awake hides them): their own Awake runs when one is shown.
		GameObject lottery = WebScene.Child(ui, "LotteryResult");
		lottery.SetActive(false);
		StartScenes.Children<UILabel>(lottery, "GroupResult/Label_BonusGold", "GroupResult/Button_ReTry/Group_RetryNormal/Label", "GroupResult/Group_Class/lbl_class",
			"GroupResult/Group_Level/label_Level", "Group_SpecialLabel/Label_Special");
		// For i = 1 the loop adds "Label_01_0" and "Label_01_1", since the "0" is literal text; it
		// stops at 8, so the last pair is "Label_08_0" and "Label_08_1".
		for (int i = 1; i <= 8; i++)
			StartScenes.Children<UILabel>(lottery, "GroupResult/Group_Description/Label_0" + i + "_0", "GroupResult/Group_Description/Label_0" + i + "_1");
		StartScenes.Children<UISprite>(lottery, "GroupResult/Group_Class/class_Icon", "GroupResult/Group_Skill/Skill_Sprite_0", "GroupResult/Group_Skill/Skill_Sprite_1");
		foreach (string path in new[] { "GroupEffect/LayerObject", "GroupEffect/Sprite_CardBack", "GroupResult/Button_Close", "GroupResult/Button_ShowAll", "Group_Target" })
			WebScene.Child(lottery, path);
		// The list panel also starts hidden, like the lottery panel.
		GameObject list = WebScene.Child(ui, "LotteryResultList");
		list.SetActive(false);

		GameObject buy = EngineLoop.NewPrefab("BuyMessageBox");
		StartScenes.Children<UILabel>(buy, "Label_ItemName", "Group_Normal/Label_Price", "Group_Discount/Label_OriginPrice", "Group_Discount/Label_DiscountPrice",
			"Label_Message", "Button_Ok/Label", "Button_Cancle/Label");
		StartScenes.Children<UISprite>(buy, "Group_Normal/Sprite_Cost", "Group_Discount/Sprite_Cost");
		// The buy box is left as a prefab with BuyMessageBoxPanel on it; the shop receives it
		// through buyMessageBoxPrefab.
		buy.AddComponent<BuyMessageBoxPanel>();

		// SceneShop is added while ui is still inactive, so the fields below are set before its
		// Awake runs.
		SceneShop shop = WebScene.Add<SceneShop>(ui, "SceneShop");
		shop.waitInappObject = ui.transform.Find("WaitInapp").gameObject;
		shop.shopCategoryPrefab = tab.AddComponent<ShopCategory>();
		// The normal rows and the gacha rows share one ShopItem prefab.
		shop.shopItemPrefab = shop.shopItemGachaPrefab = item.AddComponent<ShopItem>();
		shop.shopItemSpceialPrefab = special.AddComponent<ShopSpecialItem>();
		shop.lotteryResultPanel = lottery.AddComponent<LotteryResultPanel>();
		shop.lotteryResultPanel.npcCardPrefab = NpcCard();
		shop.lotteryResultListPanel = list.AddComponent<LotteryResultListPanel>();
		shop.buyMessageBoxPrefab = buy;
		ui.SetActive(true);
	}

	[Fact]
	public void TheShopListsItsTabsRefusesAShortPurseDrawsFreeAndPaidAndBuysGemsOnlyWhenPaid()
	{
		// Loading the scene named SceneShop.sceneName now calls BuildShop, so GotoShop below leads
		// to the hierarchy built above.
		Application.RegisterSceneBuilder(SceneShop.sceneName, BuildShop);
		SceneMain.instance.SendMessage("GotoShop");
		// A delegate rather than a fixed array, because the grid's rows are queried again at every
		// call.
		Func<ShopItem[]> items = () => SceneShop.instance.transform.parent.Find("Group_Normal/Grid_Item").GetComponentsInChildren<ShopItem>();
		// Waits up to 600 steps for the shop instance and its first rows, which come after the
		// server's replies.
		Assert.True(EngineLoop.RunUntil(() => SceneShop.instance != null && items().Length > 0, 600));
		Transform shop = SceneShop.instance.transform.parent;
		ShopCategory[] tabs = shop.Find("Panel_Shop/Group_Item/Grid_Tab").GetComponentsInChildren<ShopCategory>();
		// Six tabs; index 0 is the lottery tab, 3 the gem tab and 5 the special tab, as used
		// below.
		Assert.Equal(6, tabs.Length);
		Assert.Equal(StringManager.GetUIString(eUIString.UISTRING_SHOPCATEGORY_LOTTERY), Text(tabs[0], "Sprite_Background/Label_Name"));

		// The lottery tab: the draws of CashShop.txt's category 1.
		Assert.Equal(new[] { "Gold Gacha", "Friendship Gacha", "Premium Gacha", "Premium Gacha x10" }, items().Select(i => Text(i, "Label_Name")));

		// 5,000 gold for the gold draw with 1,000 in the purse: the shop offers the gold tab instead.
		items()[0].SendMessage("OnClickBuy");
		Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), WebScene.MessageBox().MessageLabel.text);
		// Declining and then stepping two frames gives any order a chance to go out, so the empty
		// check below would catch one.
		WebScene.MessageBox().SendMessage("OnNoButton");
		EngineLoop.Run(2);
		Assert.Empty(Sent("Packet_CashShopOrder"));

		// The friendship draw is free once its cool-down is over: ordered free, the drawn troop shown and added.
		items()[1].SendMessage("OnClickBuy");
		// The lottery result panel is the one assigned in BuildShop, shown when a draw's reply
		// arrives.
		LotteryResultPanel result = SceneShop.instance.lotteryResultPanel;
		Assert.True(EngineLoop.RunUntil(() => result.gameObject.activeSelf && Text(result, "GroupResult/Group_Class/lbl_class") == "Goblin Scout", 300));
		// Single also proves the refused gold draw sent no order.
		Assert.Contains("\"index\":2,\"FREE\":1}", Sent("Packet_CashShopOrder").Single());
		Assert.True(RecvGlobalValue.g_listRecvNpcs.ContainsKey(3001));
		result.OnClickClose();
		EngineLoop.Run(2);
		Assert.False(result.gameObject.activeSelf);

		// The premium draw paid with the 300 gems it costs: ordered paid, the drawn troop shown and added, the gems the reply's.
		RecvGlobalValue.g_kRecvUserData.iJuwel = 300;
		items()[2].SendMessage("OnClickBuy");
		// The purchase is confirmed in the buy dialog.
		BuyMessageBoxPanel.instance.SendMessage("OnButtonBuy");
		Assert.True(EngineLoop.RunUntil(() => result.gameObject.activeSelf && Text(result, "GroupResult/Group_Class/lbl_class") == "Shield Bearer", 300));
		Assert.Contains("\"index\":3,\"FREE\":0}", Sent("Packet_CashShopOrder")[1]);
		Assert.True(RecvGlobalValue.g_listRecvNpcs.ContainsKey(3002));
		// The local sum would be 300 - 300 = 0, so the value 10 shows the purse is taken from the
		// reply.
		Assert.Equal(10, RecvGlobalValue.g_kRecvUserData.iJuwel);
		result.OnClickClose();
		EngineLoop.Run(2);

		// The special tab holds the event's troop (Packet_EventSelect), priced in special coins the player lacks.
		tabs[5].SendMessage("OnClickCategory");
		// Single fails if the special grid holds no item or more than one.
		ShopSpecialItem specialItem = shop.Find("Group_Special/Grid_Item").GetComponentsInChildren<ShopSpecialItem>().Single();
		Assert.Equal("Special Troop", Text(specialItem, "Group_CharacterImage/Group_CharName/Label_CharName"));
		specialItem.OnClickBuy();
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_SPECAIL_COIN_NOHAVE), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Run(1);

		// Gems for money: the store leaves the purchase unpaid, nothing is granted, and the next purchase still goes out.
		tabs[3].SendMessage("OnClickCategory");
		// After the switch to tab 3 the first row of the Normal grid is the gem pack.
		ShopItem gems = shop.Find("Group_Normal/Grid_Item").GetComponentsInChildren<ShopItem>().First();
		Assert.Equal("600 Garnets", Text(gems, "Label_Name"));
		// Two passes: each click must produce its own Packet_IAP, so the count is compared with 1
		// and then with 2.
		for (int purchase = 1; purchase <= 2; purchase++)
		{
			gems.SendMessage("OnClickBuy");
			Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_IAP_CASH_CONNECT), WebScene.MessageBox().MessageLabel.text);
			WebScene.MessageBox().SendMessage("OnNoButton");	// buy as a guest, without connecting an account
			Assert.True(EngineLoop.RunUntil(() => Sent("Packet_IAP").Length == purchase, 100));
			// The second pass clicks only after this wait has ended.
			Assert.True(EngineLoop.RunUntil(() => !NMIAPManager.WaitingRegistReponseFromGameServer, 300));	// the reply, then the store sheet
		}
		Assert.All(Sent("Packet_IAP"), p => Assert.Contains("\"shopid\":301", p));
		// Still the 10 left by the premium draw: neither unpaid purchase added gems.
		Assert.Equal(10, RecvGlobalValue.g_kRecvUserData.iJuwel);
	}

	// The PVP window as the lobby's prefab holds it: my record, the ranking lists and their row prefab,
	// the party cards, the reward list and the match loading panel it opens.
	static Transform BuildPvpWindow()
	{
		// The panel has no parent and holds PVPInfoPanel along with the children it reads.
		GameObject panel = EngineLoop.NewPrefab("PVPInfoPanel");
		WebScene.Add<UIPanel>(panel, "Group_Loading");
		StartScenes.Children<UILabel>(panel, "Group_MyInfo/Group_Title/Label", "Group_MyInfo/Button_RewardGet/Label", "Group_MyInfo/Button_RewardInfo/Label", "Button_Start/Label");
		WebScene.Add<BoxCollider>(panel, "Group_MyInfo/Button_RewardGet");
		WebScene.Child(panel, "Group_MyInfo/Button_RewardGet/Hide");
		// Labels Label_0 to Label_4 in both the index and value groups; the test reads the value
		// at Label_1 for my rating.
		for (int i = 0; i < 5; i++)
			StartScenes.Children<UILabel>(panel, "Group_MyInfo/Group_Index/Label_" + i, "Group_MyInfo/Group_IndexValue/Label_" + i);
		// Two ranking tabs, Button_0 and Button_1, each with labels under Background and Check and
		// a sprite on Check.
		for (int i = 0; i < 2; i++)
		{
			StartScenes.Children<UILabel>(panel, "Group_Ranking/Group_Tab/Button_" + i + "/Background/Label", "Group_Ranking/Group_Tab/Button_" + i + "/Check/Label");
			WebScene.Add<UISprite>(panel, "Group_Ranking/Group_Tab/Button_" + i + "/Check");
		}
		// Each ranking list carries a grid, a scroll view and a panel on one object; the rows
		// later appear as direct children of Group_RankAll.
		foreach (string list in new[] { "Group_RankAll", "Group_RankFriend" })
		{
			WebScene.Add<UIGrid>(panel, "Group_Ranking/" + list);
			WebScene.Add<UIScrollView>(panel, "Group_Ranking/" + list);
			WebScene.Add<UIPanel>(panel, "Group_Ranking/" + list);
		}
		WebScene.Add<UIDragScrollView>(panel, "Group_Ranking/Sprite_Background");
		StartScenes.Children<UILabel>(panel, "Group_Ranking/MyRanking/Label_name", "Group_Ranking/MyRanking/Label_score", "Group_Ranking/MyRanking/Label_Level", "Group_Ranking/MyRanking/Label_ranking");
		StartScenes.Children<UISprite>(panel, "Group_Ranking/MyRanking/Sprite_HeroPortrait", "Group_Ranking/MyRanking/Sprite_NpcPortrait", "Group_Ranking/MyRanking/Sprite_RankingGrade",
			"Group_Ranking/MyRanking/Sprite_RankingGradeNumber");
		WebScene.Add<UIScrollView>(panel, "Group_MyInfo/Group_PartyInfo/Group_PartyList");
		WebScene.Add<UIGrid>(panel, "Group_MyInfo/Group_PartyInfo/Group_PartyList/Grid");
		WebScene.Child(panel, "Group_StartingButtonBreak");
		PVPInfoPanel pvp = panel.AddComponent<PVPInfoPanel>();

		// FriendItem is the row prefab; the ranking rows are read through its Group_PVP labels.
		pvp.ListItem = EngineLoop.NewPrefab("FriendItem");
		WebScene.Add<UIToggle>(pvp.ListItem, "Group_Dungeon/Button_Dungeon");
		StartScenes.Children<UILabel>(pvp.ListItem, "Group_Dungeon/Button_Dungeon/Label", "Group_Shop/Button_Gift/Label", "Group_PVP/Label_name", "Group_PVP/Label_Level", "Group_PVP/Label_ranking",
			"Group_PVP/Label_score", "Group_PVP/Button_VisitGuild/Label", "Group_PVP/Button_Visit/Label");
		StartScenes.Children<UISprite>(pvp.ListItem, "DefaultObject/Check", "Group_PVP/Sprite_RankingGrade", "Group_PVP/Sprite_RankingGradeNumber");
		WebScene.Add<UITexture>(pvp.ListItem, "DefaultObject/Sprite_profileImg");
		WebScene.Add<UITexture>(pvp.ListItem, "Group_PVP/Sprite_profileImg");
		pvp.ListItem.AddComponent<FriendItem>();

		// The PVP window takes the card's Transform, not its GameObject.
		pvp.m_NpcCardPrefab = NpcCard().transform;

		pvp.RewardList = EngineLoop.NewPrefab("PVPRewardList");
		StartScenes.Children<UILabel>(pvp.RewardList, "Group_RewardInfo/Label_RewardInfo", "Group_RewardInfo/Group_Wave/Label_WaveTitle", "Group_RewardInfo/Group_Pvp/Label_PvpTitle",
			"Group_RewardInfo/Group_GuildWar/Label_GuildWarTitle");
		foreach (string path in new[] { "Group_RewardInfo/Group_Wave/Grid_Tab", "Group_MyReward/Button_Close", "Group_MyReward/Button_Get" })
			WebScene.Child(pvp.RewardList, path);
		WebScene.Add<UIScrollView>(pvp.RewardList, "Group_MyReward/List_Reward");
		WebScene.Add<UIGrid>(pvp.RewardList, "Group_MyReward/List_Reward/Grid");
		// The reward list and its row prefab; the row's labels and sprites are added below through
		// the same RewardListItem.
		pvp.RewardList.AddComponent<PVPRewardList>().RewardListItem = EngineLoop.NewPrefab("PVPRewardListItem");
		StartScenes.Children<UILabel>(pvp.RewardList.GetComponent<PVPRewardList>().RewardListItem, "Label_Ranking", "Label_Item", "Label_Description");
		StartScenes.Children<UISprite>(pvp.RewardList.GetComponent<PVPRewardList>().RewardListItem, "Sprite_CashShopItem", "Sprite_NpcPortrait", "Sprite_ItemIcon", "Sprite_ItemIcon/Sprite_ItemGrade", "Sprite_ItemBackground");
		WebScene.Child(pvp.RewardList.GetComponent<PVPRewardList>().RewardListItem, "Sprite_Top");
		pvp.RewardList.GetComponent<PVPRewardList>().RewardListItem.AddComponent<PVPRewardListItem>();

		// The loading panel has one side for each player, Group_0 and Group_1.
		pvp.PVPLoading = EngineLoop.NewPrefab("PVPLoadingPanel");
		for (int i = 0; i < 2; i++)
		{
			WebScene.Add<UISprite>(pvp.PVPLoading, "Group_" + i + "/Group_Card/ProfileImg");
			StartScenes.Children<UILabel>(pvp.PVPLoading, "Group_" + i + "/Group_Card/Label_Name", "Group_" + i + "/Label_NickName", "Group_" + i + "/Group_IndexValue/Label_0", "Group_" + i + "/Group_IndexValue/Label_1");
		}
		pvp.PVPLoading.AddComponent<PVPLoadingPanel>();

		// the icon message box of the build's Resources (DynamicSingleIconMsg)
		GameObject iconBox = EngineLoop.NewPrefab("SingleIconBox");
		WebScene.Add<UISprite>(iconBox, "Group_Item/Sprite_Item");
		StartScenes.Children<UILabel>(iconBox, "Group_Item/Label_Discription", "Group_TwoButton/Button_Left/Label_Left", "Group_TwoButton/Button_Right/Label_Right");
		WebScene.Child(iconBox, "Group_OneButton");
		iconBox.AddComponent<SingleIconMsgBox>();
		// Registered under that Resources path as spelled, where the game loads its icon message
		// box.
		Resources.Register("Prefeb/UI/SingleIconBox", iconBox);
		return panel.transform;
	}

	[Fact]
	public void ThePvpWindowShowsTheRankingPaysTheRewardRefusesWithoutLivesAndStartsAPracticeMatch()
	{
		// The prefab must be set before OpenPanel, which builds the window from it.
		SceneMain.instance.PVPInfoPanelPrefab = BuildPvpWindow();
		SceneMain.OpenPanel(PanelType.PVP);
		Func<Transform[]> rows = () => PVPInfoPanel.m_kInst.transform.Find("Group_Ranking/Group_RankAll").Cast<Transform>().ToArray();
		// Waits until the window exists, both ranking rows are in and no packet load is pending;
		// the five extra steps let the rest of the panel settle.
		Assert.True(EngineLoop.RunUntil(() => PVPInfoPanel.m_kInst != null && rows().Length == 2 && !RecvGlobalValue.g_bPacketLoad, 300));
		EngineLoop.Run(5);
		PVPInfoPanel pvp = PVPInfoPanel.m_kInst;

		// The week's ranking and my record (Packet_PKRank); a reward waits for rank 12.
		Assert.Equal(new[] { "Ann", "Bob" }, rows().Select(r => Text(r, "Group_PVP/Label_name")));
		// The score label is the number with thousands separators followed by the point suffix
		// string.
		Assert.Equal("1,500" + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT), Text(rows()[0], "Group_PVP/Label_score"));
		Assert.Equal("1,100" + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT), Text(pvp, "Group_MyInfo/Group_IndexValue/Label_1"));
		// An enabled collider on the reward button is what lets it be claimed.
		Assert.True(pvp.rewardGet.GetComponent<BoxCollider>().enabled);

		// The reward of rank 2-10 of PVPReward.txt, claimed: 300 garnets, and the button is hidden.
		pvp.SendMessage("OnButtonMyReward");
		PVPRewardList rewards = pvp.GetComponentInChildren<PVPRewardList>();
		Assert.Contains("300", Text(rewards.GetComponentInChildren<PVPRewardListItem>(), "Label_Item"));
		rewards.SendMessage("OnButtonGet");
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 100));
		Assert.Equal(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_REWARD_GETGARNET), 300), WebScene.MessageBox().MessageLabel.text);
		// 310 after a reward of 300 means the purse held 10 before the claim.
		Assert.Equal(310, RecvGlobalValue.g_kRecvUserData.iJuwel);
		// The reward button's Hide child is shown once the reward is taken.
		Assert.True(pvp.rewardGet.Find("Hide").gameObject.activeSelf);
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Run(2);

		// With the day's lives spent the match is refused with an offer of more; nothing goes out.
		RecvGlobalValue.g_PVPInfo[5] = 0;
		pvp.SendMessage("OnClickStart");
		SingleIconMsgBox refusal = UnityEngine.Object.FindObjectOfType<SingleIconMsgBox>();
		Assert.Equal(GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE)), Text(refusal, "Group_Item/Label_Discription"));
		// The refusal box is closed through its right button before checking that no start request
		// was logged.
		refusal.OnRightButton();
		Assert.Empty(Sent("Packet_PKStart"));

		// With a life the match starts: no opponent on the match server, so a practice match against the dummy troops.
		RecvGlobalValue.g_PVPInfo[5] = 1;
		// Loading PVP_01 builds the battle scene and gives it the PVP result report prefab.
		Application.RegisterSceneBuilder("PVP_01", () => BattleTests.BattleScene().resultReportPrefab = BattleEndTests.ResultReport());
		pvp.SendMessage("OnClickStart");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "PVP_01", 900));
		// Single means the refused attempt sent nothing, so exactly one start request went out.
		Assert.Contains("{\"PKUSERKEY\":0,\"PKUSERDB\":0,", Sent("Packet_PKStart").Single());
		// After the start the lives read 4, no longer the 1 set above.
		Assert.Equal(4, RecvGlobalValue.g_PVPInfo[5]);
		AIPlayerData rival = RecvGlobalValue.g_listRecvAIPlayer[0];
		Assert.Equal(4, rival._supplyCharList.Count);
		// Each of the four rival troops must be one of these seven table IDs; repeats are not
		// excluded.
		Assert.All(rival._supplyCharList, npc => Assert.Contains(npc.TableID, new[] { 81141, 81261, 81381, 81441, 81931, 81111, 81131 }));
		Assert.Equal("Cal", RecvGlobalValue.g_strEnemyNickName);

		// The units fight by their own AI: the lone hero falls to the rival's party, and the loss is reported as given up
		// and shown with the reply's rating (1100 before) and streak.
		Assert.True(EngineLoop.RunUntil(() => GameResultReportPVP.instance != null, 9000));
		Assert.True(GameManager.instance.player.IsDead && GameManager.instance.boss.IsAlive);
		// The pattern needs PLAYKEY 7002 and, later in the same request, GIVEUP 1 closing its
		// JSON.
		Assert.Matches("\"PLAYKEY\":7002,.*\"GIVEUP\":1}", Sent("Packet_EndDungeon").Single());
		// A loss of 20 from 1100 leaves 1080, the rating the next match starts from.
		Assert.Equal(new[] { "Defeat", "1100(-20)", "0 wins in a row" },
			new[] { "Label_PVPResult", "Label_RankPoint", "Label_StraightVictories" }.Select(l => Text(GameResultReportPVP.instance, "Group_Record/" + l)));

		// Play again: the next match's report counts from the rating the first one left (1080).
		GameResultReportPVP first = GameResultReportPVP.instance;
		// The report is given the window's loading panel before play again is pressed.
		first.objPVPLoading = pvp.PVPLoading;
		first.OnPlayAgain();
		// Waits for a report that is not the first one, so the old instance cannot satisfy the
		// condition.
		Assert.True(EngineLoop.RunUntil(() => GameResultReportPVP.instance != null && GameResultReportPVP.instance != first, 9000));
		Assert.Equal(2, Sent("Packet_EndDungeon").Length);
		// 1080 with no change shown in brackets: the second report starts from the first match's
		// result, not from 1100.
		Assert.Equal("1080(0)", Text(GameResultReportPVP.instance, "Group_Record/Label_RankPoint"));
	}
}
