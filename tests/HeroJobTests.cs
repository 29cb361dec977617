using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero and troop screens as the lobby opens them from its prefab fields: the hero's equipment
/// and the bag, the party's slots, the NPC screen's growth tabs.
/// </summary>
public class HeroJobTests : IDisposable
{
	readonly StringWriter m_log = new StringWriter();
	GameServer.Server m_server;

	public void Dispose()
	{
		Resources.Register(BuildInfo.Path, null);
		m_server?.Dispose();
	}

	// The hero screen's prefab: the equipment slots and ability labels, the bag with its item
	// prefab and sort popup, the sell buttons and the sell confirmation.
	public static GameObject HeroStatusPrefab()
	{
		GameObject panel = EngineLoop.NewPrefab("HeroStatusPanel");
		HeroStatusPanel hero = panel.AddComponent<HeroStatusPanel>();
		hero.armorEquipEffect = hero.armorUnequipEffect = EngineLoop.NewPrefab("FX_Equip").transform;

		GameObject image = WebScene.Child(panel, "Group_PlayerImage");
		foreach (string slot in new[] { "00_Player_Parts_Armor", "01_Player_Parts_WP", "02_Player_Parts_WS", "13_Player_Parts_Ring0", "14_Player_Parts_Wing",
			"11_Player_Parts_Earring", "12_Player_Parts_Necklace", "03_Player_Skill0", "04_Player_Skill1" })
		{
			WebScene.Add<ScrollItemParts>(image, "Panel_UIAbove3dObject/Grid_EquipItem/" + slot);
			WebScene.Add<UISprite>(image, "Panel_UIAbove3dObject/Grid_EquipItem/" + slot + "/Icon");
		}
		WebScene.Add<UIGrid>(image, "Panel_UIAbove3dObject/Grid_EquipItem");
		WebScene.Add<scRenderEvent>(image, "21_Sprite_Party");
		WebScene.Add<Camera>(image, "Group_3DRender/Camera");

		GameObject info = WebScene.Child(panel, "Group_PlayerInfo");
		WebScene.Add<UILabel>(WebScene.Add<UISlider>(info, "Group_Ability/Progress_Exp").gameObject, "Label");
		WebScene.Add<UILabel>(info, "Group_Ability/Group_Title/Label_Class");
		WebScene.Add<UILabel>(info, "Group_Ability/Group_Title/Label_Level");
		WebScene.Add<UILabel>(info, "Group_Ability/Group_BattlePoint/Label_BattlePoint");
		for (int i = 1; i <= 7; i++)
		{
			WebScene.Add<UILabel>(info, "Group_Ability/Grid_Label/Label_" + i + "_0");
			WebScene.Add<UILabel>(info, "Group_Ability/Grid_Label/Label_" + i + "_1");
		}

		GameObject item = EngineLoop.NewPrefab("ItemInventory");
		GameObject icon = WebScene.Add<UISprite>(item, "Sprite_Icon").gameObject;
		icon.AddComponent<SlotIcon>();
		icon.AddComponent<BoxCollider>();
		foreach (string sprite in new[] { "Sprite_Grade", "Sprite_Ability_BG" })
			WebScene.Add<UISprite>(item, sprite);
		foreach (string label in new[] { "Label_Count", "label_red", "Lebel_Ablilty" })
			WebScene.Add<UILabel>(item, label);
		foreach (string marker in new[] { "Sprite_New", "Sprite_Equip", "Sprite_Hide" })
			WebScene.Child(item, marker);
		ItemInventory inventory = item.AddComponent<ItemInventory>();
		WebScene.Add<UIToggle>(item, "Button_Select").onChange.Add(new EventDelegate(inventory.ToggleChangeFunc));

		ScrollViewPlayerParts parts = WebScene.Add<ScrollViewPlayerParts>(panel, "Group_Inventory/UIPanel_ItemList");
		parts.gameObject.AddComponent<UIPanel>();
		parts.gameObject.AddComponent<UIScrollView>();
		WebScene.Add<UIGrid>(parts.gameObject, "Grid_Item");
		parts.prefab = item.transform;
		parts.playerPanel = hero;
		parts.playerInfo = info.AddComponent<scPlayerInfo>();
		parts.playerImage = image.AddComponent<scPlayerImage>();
		WebScene.Add<UILabel>(panel, "Group_Inventory/Group_ItemCount/Label_Count");
		WebScene.Add<UIPopupList>(panel, "Group_Inventory/Panel_Sort/SortOption_Popup").onChange.Add(new EventDelegate(hero.OnSortOptionChange));
		WebScene.Child(panel, "Group_Inventory/Group_SellButton");
		WebScene.Child(panel, "Group_Inventory/Buttons/Button_Sell");

		GameObject sell = EngineLoop.NewPrefab("SellMessageBoxPanel");
		WebScene.Add<UILabel>(sell, "Group_Content/Label_Price");
		WebScene.Add<UILabel>(sell, "Group_Content/Label_Sell");
		WebScene.Add<UISprite>(sell, "Group_Content/Sprite_Background");
		WebScene.Add<UIGrid>(sell, "Group_ItemList");
		hero.sellMessageBoxPanelPrefab = sell.AddComponent<SellMessageBoxPanel>();
		return panel;
	}

	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	static void Wait(Func<bool> done) => Assert.True(EngineLoop.RunUntil(done, 300));

	[Fact]
	public void HeroScreen_EquipsUnequipsAndSellsFromTheBag()
	{
		// A knight wearing a sword (12 attack); in the bag a better sword (20, sells for 250), an armor (8/4, 100) and a ring (100).
		m_server = TestEnv.EnterLobby(m_log, "hero/status");
		SceneMain.instance.heroStatusPanelPrefab = HeroStatusPrefab().transform;
		SceneMain.OpenPanel(PanelType.HeroStatus);
		Wait(() => HeroStatusPanel.instance != null);
		EngineLoop.Step();
		HeroStatusPanel hero = HeroStatusPanel.instance;
		ScrollViewPlayerParts bag = hero.GetComponentInChildren<ScrollViewPlayerParts>();
		Func<long, ItemInventory> slot = seq => bag.GetComponentsInChildren<ItemInventory>().First(i => i.m_kItemKey?.genericID == seq);
		Func<string> attack = () => Text(hero, "Group_PlayerInfo/Group_Ability/Grid_Label/Label_3_1");
		Func<string> defense = () => Text(hero, "Group_PlayerInfo/Group_Ability/Grid_Label/Label_4_1");
		Assert.Equal("[00ff64]42[-] [FDEC23](+12)[-]", attack());
		Assert.Equal("[FFDD85]20[-]", defense());

		// The better sword: the worn one comes off first, then the new one goes on.
		slot(2).GetComponentInChildren<SlotIcon>().SendMessage("OnClickTooltipButton", TooltipButtonIndex.Button_4);
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Equal("[00ff64]50[-] [FDEC23](+20)[-]", attack());
		Assert.True(slot(2).m_kItemKey.Equip && !slot(1).m_kItemKey.Equip);

		// The armor goes on and comes off again.
		slot(3).GetComponentInChildren<SlotIcon>().SendMessage("OnClickTooltipButton", TooltipButtonIndex.Button_4);
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Equal("[00ff64]28[-] [FDEC23](+8)[-]", defense());
		slot(3).GetComponentInChildren<SlotIcon>().SendMessage("OnClickTooltipButton", TooltipButtonIndex.Button_4);
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Equal("[FFDD85]20[-]", defense());
		string[] equips = m_log.ToString().Split('\n').Where(l => l.StartsWith("[web] Packet_EquipUnit")).Select(l => l.Trim()).ToArray();
		Assert.Equal(new[] { "0,\"TYPE\":1,\"VALUE\":1", "1,\"TYPE\":1,\"VALUE\":2", "1,\"TYPE\":1,\"VALUE\":3", "0,\"TYPE\":1,\"VALUE\":3" }
			.Select(v => "[web] Packet_EquipUnit {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CLASS\":" + v + "}"), equips);

		// Selling: the worn sword is refused; the old sword and the armor sell for 100 + 100.
		hero.SendMessage("OnButtonSellMode");
		EngineLoop.Step();
		slot(2).m_toggleSelect.SendMessage("OnClick");
		Assert.Equal(GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_DONT_SELL1)), WebScene.MessageBox().MessageLabel.text);
		Assert.False(slot(2).m_toggleSelect.value);
		WebScene.MessageBox().SendMessage("OnOkButton");
		slot(1).m_toggleSelect.SendMessage("OnClick");
		slot(3).m_toggleSelect.SendMessage("OnClick");
		bag.SendMessage("OnButtonSelectItemsSell");
		SellMessageBoxPanel box = UnityEngine.Object.FindObjectOfType<SellMessageBoxPanel>();
		Assert.Equal("200", Text(box, "Group_Content/Label_Price"));
		box.OnClickOK();
		Wait(() => RecvGlobalValue.g_kRecvUserData.iGold != 1000);
		EngineLoop.Step();
		Assert.Contains("[web] Packet_SellUnit {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"TYPE\":1,\"VALUE\":[1,3]}", m_log.ToString());
		Assert.Equal(1200, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.Equal("1,200", Text(TopMenuPanel.instance, "Group_Gold/Label"));
		Assert.Equal(new long[] { 2, 4 }, GameFramework.Instance.supplyPartsList.Select(k => k.genericID).OrderBy(s => s));
	}
}
