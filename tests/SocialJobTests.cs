using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs from the lobby (TestEnv.EnterLobby), each opened as the program opens it: the
/// collection from its prefab field, the friend list from its lobby button, the treasure box from
/// its lobby icon. The server stand-in answers from tests/data/social/&lt;job&gt;.
/// </summary>
public class SocialJobTests : IDisposable
{
	readonly StringWriter m_log = new StringWriter();
	GameServer.Server m_server;

	public void Dispose()
	{
		File.WriteAllText("/tmp/social.log", m_log.ToString());
		Resources.Register(BuildInfo.Path, null);
		m_server?.Dispose();
	}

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
}
