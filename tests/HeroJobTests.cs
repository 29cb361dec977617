using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero and troop screens as the lobby opens them from its prefab fields: the hero's equipment
/// and the bag, the party's slots, the NPC screen's growth tabs.
/// </summary>
public class HeroJobTests : ClientTest
{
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

		ScrollViewPlayerParts parts = InventoryList<ScrollViewPlayerParts>(panel, "UIPanel_ItemList");
		parts.prefab = item.transform;
		parts.playerPanel = hero;
		parts.playerInfo = info.AddComponent<scPlayerInfo>();
		parts.playerImage = image.AddComponent<scPlayerImage>();
		WebScene.Add<UILabel>(panel, "Group_Inventory/Group_ItemCount/Label_Count");
		WebScene.Add<UIPopupList>(panel, "Group_Inventory/Panel_Sort/SortOption_Popup").onChange.Add(new EventDelegate(hero.OnSortOptionChange));
		WebScene.Child(panel, "Group_Inventory/Group_SellButton");
		WebScene.Child(panel, "Group_Inventory/Buttons/Button_Sell");

		// The hero's skill list: an item per skill of the hero's row, whose icon's tooltip equips it.
		GameObject skill = EngineLoop.NewPrefab("SkillItem");
		WebScene.Child(skill, "Sprite_Equip");
		GameObject skillIcon = WebScene.Add<UISprite>(skill, "Sprite_Icon").gameObject;
		skillIcon.AddComponent<SlotIcon>();
		skillIcon.AddComponent<BoxCollider>();
		ScrollViewPlayerSkill skills = InventoryList<ScrollViewPlayerSkill>(panel, "UIPanel_SkillList");
		skills.prefab = skill.transform;
		skills.playerPanel = hero;
		skills.playerImage = parts.playerImage;

		GameObject sell = EngineLoop.NewPrefab("SellMessageBoxPanel");
		WebScene.Add<UILabel>(sell, "Group_Content/Label_Price");
		WebScene.Add<UILabel>(sell, "Group_Content/Label_Sell");
		WebScene.Add<UISprite>(sell, "Group_Content/Sprite_Background");
		WebScene.Add<UIGrid>(sell, "Group_ItemList");
		hero.sellMessageBoxPanelPrefab = sell.AddComponent<SellMessageBoxPanel>();
		return panel;
	}

	// A list of the hero screen's inventory group: its clip panel, scroll view and item grid.
	static T InventoryList<T>(GameObject panel, string name) where T : Component
	{
		T list = WebScene.Add<T>(panel, "Group_Inventory/" + name);
		list.gameObject.AddComponent<UIPanel>();
		list.gameObject.AddComponent<UIScrollView>();
		WebScene.Add<UIGrid>(list.gameObject, "Grid_Item");
		return list;
	}

	// A troop card: its portrait sprites (atlas without portraits), the disabled cover, the drag handle.
	static GameObject NpcCardPrefab()
	{
		GameObject card = EngineLoop.NewPrefab("NPCCard");
		card.AddComponent<NPCCard>();
		card.AddComponent<ScrollItemChar>();
		card.AddComponent<UIDragScrollView>();
		UIAtlas atlas = card.AddComponent<UIAtlas>();
		for (int i = 1; i <= 3; i++)
		{
			WebScene.Add<UISprite>(card, "UISprite" + i).atlas = atlas;
			WebScene.Add<BoxCollider>(card, "UISprite" + i);
		}
		WebScene.Add<UILabel>(card, "Sprite_Screen/Label_Reason");
		return card;
	}

	// The party screen's prefab: the eight party slots with their equip-mode icons, the troop list,
	// the group buttons, the set icons (the set table's sprite in the atlas) and the hidden troop info.
	static GameObject PartyStatusPrefab()
	{
		GameObject panel = EngineLoop.NewPrefab("PartyStatusPanel");
		PartyStatusPanel party = panel.AddComponent<PartyStatusPanel>();
		party.charEquipEffect = party.charUnequipEffect = EngineLoop.NewPrefab("FX_Equip").transform;
		GameObject card = NpcCardPrefab();

		ScrollViewChar slots = WebScene.Add<ScrollViewChar>(panel, "Group_PartyList_Equip/UIPanel_Party");
		slots.charStatus = party;
		slots.prefab = card.transform;
		slots.m_transEmptyPrefab = EngineLoop.NewPrefab("EmptyCard").transform;
		slots.m_transNpcEquipSlotObject = EngineLoop.NewPrefab("EquipSlot").transform;
		slots.m_transNpcEquipSlotObject.gameObject.AddComponent<UIButtonMessage>().functionName = "OnButtonNpcSlotIcon";
		for (NpcEquipSlot slot = NpcEquipSlot.Slot1; slot <= NpcEquipSlot.Slot8; slot++)
			WebScene.Child(slots.gameObject, "Grid/" + slot);
		foreach (string grid in new[] { "Grid", "Grid_Locked", "Grid_EquipMode" })
			WebScene.Add<UIGrid>(slots.gameObject, grid);
		WebScene.Add<UISprite>(panel, "Group_PartyList_Equip/Group_RecommendProperty/Sprite_Property");
		WebScene.Add<UIGrid>(panel, "Group_PartyList_Equip/Group_PartyEquipGroupButton/EquipGroupGrid");
		WebScene.Add<UIButton>(panel, "Group_PartyList_Equip/Sprite_Rank");
		WebScene.Add<UILabel>(panel, "Group_PartyList_Equip/Sprite_Rank/Label_Value");
		WebScene.Add<UISprite>(panel, "Group_PartyList_Equip/Button_PartyScore/Sprite_Check");
		GameObject group = EngineLoop.NewPrefab("EquipGroupButton");
		group.AddComponent<UIToggle>();
		group.AddComponent<UIButtonMessage>().functionName = "OnButtonEquipGroup";
		foreach (string label in new[] { "Sprite_Background/Label", "Sprite_Check/Label", "Sprite_Locked/Label" })
			WebScene.Add<UILabel>(group, label);
		party.equipGroupButtonObject = group.transform;

		ScrollViewCharInven troops = WebScene.Add<ScrollViewCharInven>(panel, "Group_PartyList_All/UIPanel_PartyInven");
		troops.charStatus = party;
		troops.prefab = card.transform;
		troops.cardBackgroundSpritePrefab = EngineLoop.NewPrefab("CardBackground").transform;
		WebScene.Add<UIGrid>(troops.gameObject, "Grid");
		foreach (string sort in new[] { "Popup_Sort1", "Popup_Sort2" })
			WebScene.Add<UIPopupList>(panel, "Group_PartyList_All/Group_Background/Group_Sort/" + sort);
		WebScene.Add<UILabel>(panel, "Group_PartyList_All/Group_Background/Sprite_CountBackground/Label_Count");

		WebScene.Add<UIGrid>(panel, "Group_Set/Panel_Item/Grid");
		GameObject set = EngineLoop.NewPrefab("SetIcon");
		set.AddComponent<UIButtonMessage>();
		set.AddComponent<ScrollItemChar>();
		set.AddComponent<UIButton>();
		UIAtlas atlas = set.AddComponent<UIAtlas>();
		atlas.spriteList.Add(new UISpriteData { name = "icon_set" });
		WebScene.Add<UISprite>(set, "Sprite_Icon").atlas = atlas;
		party.setItemIconPrefab = set.transform;
		WebScene.Child(panel, "Panel_SetDetail");
		GameObject info = WebScene.Child(panel, "PartyInfoPanel");
		info.SetActive(false);
		party.m_kPartyInfoPanel = info.AddComponent<PartyInfoPanel>();
		return panel;
	}

	static void Add<T>(GameObject root, params string[] paths) where T : Component
	{
		foreach (string path in paths)
			WebScene.Add<T>(root, path);
	}

	// A troop's info group at the path: level, maximum, enchant, name and class.
	static void Info(GameObject page, string path)
	{
		foreach (string label in new[] { "Label_Lv", "Label_MaxLv", "Label_Enchant", "Label_NpcName", "Label_Class" })
			WebScene.Add<UILabel>(page, path + "/" + label);
		Add<UISprite>(page, path + "/Sprite_ClassIcon", path + "/Sprite_BackGround");
	}

	// A troop's description under the path: its info group, experience bar and ability grid.
	static void Description(GameObject page, string path)
	{
		Info(page, path + "/Group_Info");
		WebScene.Add<UISlider>(page, path + "/ProgressNextExp");
		WebScene.Add<UILabel>(page, path + "/ProgressNextExp_Label");
		for (int i = 1; i <= 8; i++)
			Add<UILabel>(page, path + "/Grid_Ability/Label_0" + i + "_0", path + "/Grid_Ability/Label_0" + i + "_1", path + "/Grid_AbilityAddPoint/Label_0" + i + "_0");
	}

	// A page that takes troop cards (upgrade, evolution, compose, level expand): the target, the material grid and its
	// slots, the troop list, the description, the menu with its price.
	static GameObject CardPage(GameObject admin, NPCAdminCategory category, string button, int slots)
	{
		GameObject page = admin.transform.Find("Group_Panel/" + (int)category + "_Panel_" + category).gameObject;
		WebScene.Child(page, "Group_Target/Group_TargetMain");
		Add<UIGrid>(page, "Group_MaterialList/Grid", "Group_PartyList/Panel_PartyList/Grid");
		page.transform.Find("Group_PartyList/Panel_PartyList/Grid").gameObject.AddComponent<UIScrollView>();
		Add<UILabel>(page, "Group_PartyList/Label_Title", "Group_MaterialList/Label", "Group_Menu/" + button + "/Label", "Group_Menu/" + button + "/Label_price",
			"Group_Menu/Button_Clear/Label", "Group_Description/Label_NonTarget", "Group_Description/Label_Info");
		Add<UIButton>(page, "Group_Menu/" + button, "Group_Menu/Button_Clear");
		Description(page, "Group_Description");
		for (int i = 0; i < slots; i++)
		{
			string slot = "Group_MaterialList/Grid_Empty/Sprite_CardBackground_" + i;
			Add<UISprite>(page, slot, slot + "/Sprite_Plus_" + i);
			Add<UILabel>(page, slot + "/Label_Grade_" + i, slot + "/Label_Level_" + i);
		}
		return page;
	}

	// The card animation of compose and level expand: its target card and material places.
	static GameObject CardEvent(GameObject page, string name)
	{
		GameObject panel = WebScene.Child(page, name);
		panel.AddComponent<Animator>();
		foreach (string path in new[] { "Group_Target/TargetCard", "Group_Material/Material_0", "Group_Material/Material_1", "Group_Material/Material_2" })
			WebScene.Child(panel, path);
		return panel;
	}

	// The NPC screen's prefab: its six tabs and their pages (built inactive, as NPCAdmin hides them), the model view,
	// the result panel, and each page's objects.
	static GameObject NPCAdminPrefab()
	{
		GameObject admin = EngineLoop.NewPrefab("NPCAdmin");
		NPCAdmin npc = admin.AddComponent<NPCAdmin>();
		npc.m_objNpcCardPrefab = NpcCardPrefab();
		Transform card = npc.m_objNpcCardPrefab.transform;
		for (NPCAdminCategory category = NPCAdminCategory.Upgrade; category < NPCAdminCategory.Count; category++)
		{
			WebScene.Add<UIToggle>(admin, "Group_Category/" + (int)category + "_Button_" + category);
			WebScene.Add<UILabel>(admin, "Group_Category/" + (int)category + "_Button_" + category + "/Background/Label");
			WebScene.Child(admin, "Group_Panel/" + (int)category + "_Panel_" + category).SetActive(false);
		}
		WebScene.Add<UIGrid>(admin, "Group_Category");
		WebScene.Add<UILabel>(admin, "Group_3DObject/Group_Event/Group_UpgradeEvent/Label_UpgradeRate");
		WebScene.Add<Camera>(admin, "Group_3DObject/Group_3DRender/Camera");
		WebScene.Add<Camera>(admin, "Group_3DObject/Camera_3dObjectBackground");
		WebScene.Child(admin, "Group_3DObject/Group_3DRender/Position");
		WebScene.Add<scRenderEvent>(admin, "Group_3DObject/Group_PartyImage/Sprite_3DRender");
		Add<UISprite>(admin, "Group_3DObject/Group_PartyImage/Sprite_HighGrade", "Group_3DObject/Group_Background/Sprite_Property");
		foreach (string path in new[] { "MainCharSpriteLayer", "Group_PartyImage/GradeEffectPos", "Group_PartyImage/GradeEffectPos_1", "Group_PartyImage/HighGradeEffectPos" })
			WebScene.Child(admin, "Group_3DObject/" + path);
		npc.GradeEffectPrefab = npc.GradeFrameEffectPrefab = new Transform[6];

		GameObject result = EngineLoop.NewPrefab("UpgradeResultPanel");
		result.AddComponent<Animator>();
		WebScene.Child(result, "Group_Target/Group_TargetMain");
		WebScene.Child(result, "ShowEffectPosition");
		WebScene.Add<Animator>(result, "ResultIconPosition/Group_ResultIcon");
		foreach (string icon in new[] { "Success", "Great", "Perfect", "EnchantSuccess", "EvolutionSuccess", "SkillUpOnly", "RebirthSuccess", "LevelExpandSuccess" })
			WebScene.Child(result, "ResultIconPosition/Group_ResultIcon/Group_" + icon);
		Add<UILabel>(result, "ResultIconPosition/Group_ResultIcon/Group_LevelText/Lable_CurrLevel", "ResultIconPosition/Group_ResultIcon/Group_LevelText/Lable_OldLevel",
			"Group_Menu/Button_Close/Label");
		for (int i = 1; i <= 8; i++)
			Add<UILabel>(result, "Grid_Ability/Label_0" + i + "_0", "Grid_Ability/Label_0" + i + "_1");
		UpgradeResultPanel resultPanel = result.AddComponent<UpgradeResultPanel>();
		resultPanel.npcCardPrefab = npc.m_objNpcCardPrefab;
		npc.EvolutionResultPanel_Prefab = result;

		GameObject upgrade = CardPage(admin, NPCAdminCategory.Upgrade, "Button_Upgrade", 0);
		UpgradePanel page = upgrade.AddComponent<UpgradePanel>();
		page.upgradeResultPanelPrefab = resultPanel;
		WebScene.Child(upgrade, "Sprite_EventBackground");
		WebScene.Add<UILabel>(upgrade, "Group_Description/Sprite_UpgradeEvent/Label_UpgradeEvent");
		Add<UIPopupList>(upgrade, "Group_PartyList/Group_Sort/Popup_Sort1", "Group_PartyList/Group_Sort/Popup_Sort2");
		GameObject gauge = WebScene.Child(upgrade, "Panel_UpgradeEvent");
		gauge.AddComponent<Animator>();
		page.upgradeEventPanel = gauge.AddComponent<UpgradeEventPanel>();
		page.upgradeEventPanel.CardPrefab = card;
		page.upgradeEventPanel.ProgressHideTime = 0.6f;
		page.upgradeEventPanel.nextBarDeleyTime = page.upgradeEventPanel.progressFrame = 0.1f;
		WebScene.Child(gauge, "Group_Target/Target");
		WebScene.Add<UISlider>(gauge, "ProcessSlider");
		WebScene.Child(gauge, "Group_Success");

		CardPage(admin, NPCAdminCategory.Evolution, "Button_Evolution", 5).AddComponent<EvolutionPanel>();
		WebScene.Child(admin, "Group_Panel/1_Panel_Evolution/Group_EventOn");

		GameObject enchant = admin.transform.Find("Group_Panel/2_Panel_Enchant").gameObject;
		EnchantPanel enchantPage = enchant.AddComponent<EnchantPanel>();
		enchantPage.upgradeResultPanelPrefab = resultPanel;
		enchantPage.stoneEffect = WebScene.Add<ParticleSystem>(enchant, "Group_Material/StoneEffect");
		Description(enchant, "Group_Target");
		Description(enchant, "Group_After");
		Add<UILabel>(enchant, "Label_MaxEnchant", "Group_Material/Label_NeedCount", "Group_Material/Label_CurrEnchantCount", "Group_Menu/Button_Upgrade/Label", "Group_Menu/Button_Upgrade/Label_price");
		WebScene.Add<UISprite>(enchant, "Group_Material/Group_MaterialMain/Sprite_Icon");
		WebScene.Add<UIButton>(enchant, "Group_Menu/Button_Upgrade");
		WebScene.Add<UIGrid>(enchant, "Group_EnchantStone");
		foreach (string path in new[] { "Group_Menu/Group_NotEnouth", "Group_Menu/Button_GotoShop_Etc", "EnchantEventObject" })
			WebScene.Child(enchant, path);

		GameObject skill = admin.transform.Find("Group_Panel/3_Panel_SkillLevelUp").gameObject;
		skill.AddComponent<SkillLevelUpPanel>();
		Info(skill, "Group_Info");
		Add<UILabel>(skill, "Group_Info/Progress_Exp/Label", "Group_Skill/0/Label_Name", "Group_Skill/0/Label_LockGrade", "Group_Skill/0/Label_SkillLevel", "Button_Upgrade/Label_Price", "Button_Upgrade/Label");
		WebScene.Add<UISlider>(skill, "Group_Info/Progress_Exp");
		Add<UISprite>(skill, "Group_Skill/0/Sprite_Icon", "Group_Skill/0/Sprite_LockGradeBG", "Group_Skill/0/Sprite_Lock");
		Add<UIToggle>(skill, "Group_Skill/0");
		Add<UIButton>(skill, "Group_Skill/0", "Button_Upgrade");
		for (int i = 0; i < 5; i++)
			Add<UILabel>(skill, "Group_CurrSkill/Group_Value/Label_" + i, "Group_NextSkill/Group_Value/Label_" + i);
		WebScene.Child(skill, "SkillLevelUpEffect/Effect");

		GameObject compose = CardPage(admin, NPCAdminCategory.Compose, "Button_Upgrade", 5);
		CardEvent(compose, "Panel_ComposeEvent").AddComponent<ComposeEventPanel>().CardPrefab = card;
		compose.AddComponent<ComposePanel>().upgradeResultPanelPrefab = resultPanel;

		GameObject expand = CardPage(admin, NPCAdminCategory.LevelExpends, "Button_LevelExpends", 1);
		CardEvent(expand, "Panel_LevelExpendEvent").AddComponent<LevelExpendEventPanel>().CardPrefab = card;
		expand.AddComponent<LevelExpandPanel>();
		return admin;
	}

	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	static void Wait(Func<bool> done) => Assert.True(EngineLoop.RunUntil(done, 300));

	// The lobby, answered first from the given replies, with the panel's prefab on its field, opened as its button does.
	void OpenFromLobby(string replies, Action<SceneMain> setPrefab, PanelType panel, Func<bool> opened)
	{
		m_server = TestEnv.EnterLobby(m_log, replies);
		setPrefab(SceneMain.instance);
		SceneMain.OpenPanel(panel);
		Wait(opened);
		EngineLoop.Step();
	}

	[Fact]
	public void HeroScreen_EquipsUnequipsAndSellsFromTheBagAndSetsSkills()
	{
		// A knight wearing a sword (12 attack); in the bag a better sword (20, sells for 250), an armor (8/4, 100) and a ring (100).
		OpenFromLobby("hero/status", lobby => lobby.heroStatusPanelPrefab = HeroStatusPrefab().transform, PanelType.HeroStatus, () => HeroStatusPanel.instance != null);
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

		// The knight's skills, bash then slash, go to its two slots by table ID; bash pressed again leaves its slot.
		RecvCharData knight = RecvGlobalValue.GetSelectClassData();
		Func<int, SlotIcon> skill = id => hero.transform.Find("Group_Inventory/UIPanel_SkillList/Grid_Item").GetComponentsInChildren<SlotIcon>().First(s => s.TableID == id);
		Func<string[]> skillSlots = () => new[] { "03_Player_Skill0", "04_Player_Skill1" }
			.Select(s => hero.transform.Find("Group_PlayerImage/Panel_UIAbove3dObject/Grid_EquipItem/" + s + "/Icon").GetComponent<UISprite>().spriteName).ToArray();
		skill(501000201).SendMessage("OnClickTooltipButton", TooltipButtonIndex.Button_2);
		Wait(() => knight.iSkillID1 == 501000201);
		skill(501000101).SendMessage("OnClickTooltipButton", TooltipButtonIndex.Button_2);
		Wait(() => knight.iSkillID2 == 501000101);
		Assert.Equal(new[] { "icon_bash", "icon_slash" }, skillSlots());
		skill(501000201).SendMessage("OnClickTooltipButton", TooltipButtonIndex.Button_2);
		Wait(() => knight.iSkillID1 == -1);
		Assert.Equal(new[] { "no_equip_skill", "icon_slash" }, skillSlots());
		Assert.Equal(new[] { false, true }, new[] { 501000201, 501000101 }.Select(id => skill(id).transform.parent.Find("Sprite_Equip").gameObject.activeSelf));
	}

	[Fact]
	public void PartyScreen_PlacesTroopsInSlotOrderAndSwitchesGroups()
	{
		// Group 0 holds an orc attacker (set 1: one attacker) in slot 1, group 1 a soldier; a second orc and a goblin wait.
		OpenFromLobby("hero/party", lobby => lobby.partyStatusPanelPrefab = PartyStatusPrefab().transform, PanelType.PartyStatus, () => PartyStatusPanel.instance != null);
		PartyStatusPanel party = PartyStatusPanel.instance;
		Func<string, long[]> cards = path => party.transform.Find(path).GetComponentsInChildren<NPCCard>().Select(c => c.charKey.genericID).ToArray();
		Func<string[]> sets = () => party.transform.Find("Group_Set/Panel_Item/Grid").GetComponentsInChildren<UIButton>().Select(b => b.normalSprite).ToArray();
		Assert.Equal(new long[] { 11 }, cards("Group_PartyList_Equip/UIPanel_Party/Grid/Slot1"));
		Assert.Equal(new[] { "icon_set" }, sets());

		// The goblin goes to slot 3: the whole party goes out in slot order.
		Func<NpcEquipSlot, GameObject> slotIcon = slot => party.transform.Find("Group_PartyList_Equip/UIPanel_Party/Grid_EquipMode/" + slot).gameObject;
		party.charList.OnEquipMode(GameFramework.Instance.FindSupplyCharList(14));
		slotIcon(NpcEquipSlot.Slot3).SendMessage("OnClick");
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Contains("[web] Packet_EquipUnit {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CLASS\":1,\"TYPE\":2,\"VALUE\":[11,0,14,0,0,0,0,0]}", m_log.ToString());
		Assert.Equal(new long[] { 14 }, cards("Group_PartyList_Equip/UIPanel_Party/Grid/Slot3"));

		// The second orc is the same troop as slot 1's: refused before anything is sent.
		party.charList.OnEquipMode(GameFramework.Instance.FindSupplyCharList(13));
		slotIcon(NpcEquipSlot.Slot2).SendMessage("OnClick");
		Assert.Equal(GameUtil.GetLineFeed(string.Format(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PARTY_EQUIPED_SAME_NPC), NameStringTable.GetNameString(51011))), WebScene.MessageBox().MessageLabel.text);
		Assert.Single(m_log.ToString().Split('\n'), l => l.StartsWith("[web] Packet_EquipUnit"));
		WebScene.MessageBox().SendMessage("OnOkButton");

		// Group 2: its soldier alone makes no set.
		party.SendMessage("OnButtonEquipGroup", party.transform.Find("Group_PartyList_Equip/Group_PartyEquipGroupButton/EquipGroupGrid/1").gameObject);
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Contains("[web] Packet_CharNpcSlot {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CLASS\":1,\"SLOT\":2}", m_log.ToString());
		Assert.Equal(new long[] { 12 }, cards("Group_PartyList_Equip/UIPanel_Party/Grid/Slot1"));
		Assert.Empty(sets());

		// The goblin to its slot 2: the server finds the group full (-3); the player is told and the goblin stays out.
		party.charList.OnEquipMode(GameFramework.Instance.FindSupplyCharList(14));
		slotIcon(NpcEquipSlot.Slot2).SendMessage("OnClick");
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Contains("\"CLASS\":1,\"TYPE\":2,\"VALUE\":[12,14,0,0,0,0,0,0]}", m_log.ToString());
		Said(StringManager.GetGameMessage(eGameMessage.MESSAGE_NPC_EQUIP_TOTALCOUNT_OVER));
		Assert.Empty(cards("Group_PartyList_Equip/UIPanel_Party/Grid/Slot2"));

		// The troop info's unequip (UnEquipMessageCallBack) takes the soldier out of every group: the party counts none.
		party.SendMessage("Send_Packet_EquipUnitTarget", GameFramework.Instance.FindSupplyCharList(12));
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Assert.Contains("[web] Packet_EquipUnitTarget {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"VALUE\":12}", m_log.ToString());
		Assert.Equal(0, GameFramework.Instance.EquipPartyCount);
		Assert.Empty(cards("Group_PartyList_Equip/UIPanel_Party/Grid/Slot1"));
	}

	[Fact]
	public void PartyScreen_SetHelpListsEachSetInItsOwnRow()
	{
		// The set help's prefab: its list (scroll view, clip panel, one-column grid, switched off so the panel alone
		// lays the rows out) and a row prefab.
		OpenFromLobby("hero/party", lobby => lobby.partyStatusPanelPrefab = PartyStatusPrefab().transform, PanelType.PartyStatus, () => PartyStatusPanel.instance != null);
		GameObject help = EngineLoop.NewPrefab("NpcSetDetailListPanel");
		GameObject list = WebScene.Add<UIScrollView>(help, "Group_List").gameObject;
		list.AddComponent<UIPanel>();
		UIGrid listGrid = WebScene.Add<UIGrid>(list, "Grid");
		listGrid.maxPerLine = 1;
		listGrid.enabled = false;
		GameObject row = EngineLoop.NewPrefab("SetRow");
		WebScene.Add<UISprite>(row, "Sprite_ConditionIcon");
		WebScene.Child(row, "Sprite_Apply");
		help.AddComponent<NpcSetDetailListPanel>().m_objSetDetailListItem = row;
		PartyStatusPanel.instance.m_objSetDetailList = help;

		// Two sets in the table: each gets its own row.
		GameFramework.Instance._SetTable.GetDataMap()[2] = GameFramework.Instance._SetTable.GetDataMap()[1];
		PartyStatusPanel.instance.SendMessage("OnButtonSetHelp");
		EngineLoop.Step();
		Transform grid = UnityEngine.Object.FindObjectOfType<NpcSetDetailListPanel>().transform.Find("Group_List/Grid");
		Assert.Equal(new[] { 0f, -200f }, new[] { 0, 1 }.Select(i => grid.GetChild(i).localPosition.y));
	}

	// The message box shows the text (as the box lays out its line feeds); the player answers it.
	static void Said(string text, string button = "OnOkButton")
	{
		Assert.Equal(GameUtil.GetLineFeed(text), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage(button);
		EngineLoop.Step();
	}

	static string Format(eGameMessage message, params object[] args) => string.Format(StringManager.GetGameMessage(message), args);

	// A result panel: its animations end (the engine's part: the icon's event) and the player closes it, which hands
	// the page back to its tab (ResultOff).
	static void CloseResult(Action<UpgradeResultPanel> shown = null)
	{
		Func<UpgradeResultPanel> result = () => UnityEngine.Object.FindObjectOfType<UpgradeResultPanel>();
		Wait(() => result() != null && result().transform.Find("ResultIconPosition/Group_ResultIcon").gameObject.activeSelf);
		shown?.Invoke(result());
		result().SendMessage("OnSuccessAnimationEnd");
		result().SendMessage("OnClickClose");
		Wait(() => result() == null && !RecvGlobalValue.g_bPacketLoad);
		EngineLoop.Step();
	}

	[Fact]
	public void NPCScreen_GrowsTroopsInEachTab()
	{
		// 12,580 gold, two fire enchant stones, stages 1-3 cleared; the troops of each tab (tests/data/hero/npc).
		OpenFromLobby("hero/npc", lobby => lobby.npcUpgradePanelPrefab = NPCAdminPrefab().transform, PanelType.NpcUpgrade, () => NPCAdmin.instance != null);
		Func<NPCAdminCategory, Transform> page = category => NPCAdmin.instance.Arr_Panel[(int)category].transform;
		Func<NPCAdminCategory, GameObject> tab = category => NPCAdmin.instance.transform.Find("Group_Category/" + (int)category + "_Button_" + category).gameObject;
		void press(NPCAdminCategory category)
		{
			NPCAdmin.instance.SendMessage("OnButtonCategory", tab(category));
			EngineLoop.Step();
		}
		Action<NPCAdminCategory, long> pick = (category, seq) => page(category).GetComponentsInChildren<NPCCard>().First(c => c.charKey.genericID == seq).SendMessage("OnClick");
		Func<long, CharKey> troop = seq => GameFramework.Instance.FindSupplyCharList(seq);
		void sent(string packet) => Assert.Contains("[web] " + packet.Replace("{", "{\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,"), m_log.ToString());
		void gold(int value)
		{
			Assert.Equal(value, RecvGlobalValue.g_kRecvUserData.iGold);
			Assert.Equal(value.ToString("N0"), Text(TopMenuPanel.instance, "Group_Gold/Label"));
		}

		// A grade 1 troop as the upgrade target shows the tabs: enchant and skill level-up opened by the cleared stages,
		// compose shut below grade 2 (Global 401), as it says when it is opened all the same.
		pick(NPCAdminCategory.Upgrade, 32);
		Assert.Equal(new[] { true, true, true, true, false, false }, Enumerable.Range(0, 6).Select(i => tab((NPCAdminCategory)i).activeSelf));
		press(NPCAdminCategory.Compose);
		Said(Format(eGameMessage.MESSAGE_PARTYSTATUS_REBIRTH_LOCKED, 2));
		Assert.True(page(NPCAdminCategory.Upgrade).gameObject.activeSelf);

		// Evolution: the orc at its grade's level cap, for 2,000 (Global 284); refused without the one material its grade needs.
		press(NPCAdminCategory.Evolution);
		Transform evolution = page(NPCAdminCategory.Evolution);
		pick(NPCAdminCategory.Evolution, 41);
		Assert.Equal("2,000", Text(evolution, "Group_Menu/Button_Evolution/Label_price"));
		evolution.SendMessage("OnClickEvolutionBtn");
		Said(StringManager.GetGameMessage(eGameMessage.MESSAGE_NOT_MATERIAL));
		pick(NPCAdminCategory.Evolution, 42);
		evolution.SendMessage("OnClickEvolutionBtn");
		Said(Format(eGameMessage.MESSAGE_EVOLUTION_CHECK_START, "2,000"));
		CloseResult();
		sent("Packet_NpcGradeUpgrade {\"destnpc\":41,\"srcnpcs\":[42]}");
		Assert.Equal(81012, troop(41).TableID);
		Assert.Null(troop(42));
		gold(10580);
		// The page shows the evolved troop unselected, and the price with it goes back to 0.
		Assert.Equal("0", Text(evolution, "Group_Menu/Button_Evolution/Label_price"));

		// Enchant of the evolved troop: 1,000 (Global 155) x 1.5 for grade 2 (Global 161), one of its two fire stones.
		press(NPCAdminCategory.Enchant);
		Transform enchant = page(NPCAdminCategory.Enchant);
		Assert.Equal("1,500", Text(enchant, "Group_Menu/Button_Upgrade/Label_price"));
		enchant.SendMessage("OnClickUpgrade");
		CloseResult();
		sent("Packet_NpcEnchant {\"target\":41}");
		Assert.Equal(1, troop(41).enchant);
		Assert.Equal(1, GameFramework.Instance.supplyPartsList.Single(item => item.TableID == 300100200).count);
		gold(9080);
		// The next enchant costs 3,000 and two stones: the shop is offered in place of the button.
		Assert.Equal("3,000", Text(enchant, "Group_Menu/Button_Upgrade/Label_price"));
		Assert.False(enchant.Find("Group_Menu/Button_Upgrade").gameObject.activeSelf);
		Assert.True(enchant.Find("Group_Menu/Button_GotoShop_Etc").gameObject.activeSelf);

		// Skill level-up of its active skill from 4 to 5, for the level's 80 (Skill 600000104); at grade 2's cap of 5 the
		// price is 0 and the button off.
		press(NPCAdminCategory.SkillLevelUp);
		Transform skill = page(NPCAdminCategory.SkillLevelUp);
		Assert.Equal("80", Text(skill, "Button_Upgrade/Label_Price"));
		skill.SendMessage("OnButtonUpgrade");
		Said(Format(eGameMessage.MESSAGE_SKILL_LEVEL_UP_NOTICE, "80"));
		Wait(() => !RecvGlobalValue.g_bPacketLoad);
		Said(Format(eGameMessage.MESSAGE_SKILL_GRADE_NOT, 4, 5));
		sent("Packet_NpcSkillLevelUp {\"NPCSEQ\":41,\"TUTOCHECK\":true,\"SKILLIDX\":0}");
		Assert.Equal("5", Text(skill, "Group_Skill/0/Label_SkillLevel"));
		Assert.Equal(5, RecvGlobalValue.GetRecvNpcData(41).iSkillLevel);
		Assert.Equal("0", Text(skill, "Button_Upgrade/Label_Price"));
		Assert.False(skill.Find("Button_Upgrade").GetComponent<UIButton>().isEnabled);
		gold(9000);

		// Compose: the grade 2 troop, for 3,000 (Global 218), with three troops of its grade; two are refused.
		Assert.True(tab(NPCAdminCategory.Compose).activeSelf);
		press(NPCAdminCategory.Compose);
		Transform compose = page(NPCAdminCategory.Compose);
		Assert.Equal("3,000", Text(compose, "Group_Menu/Button_Upgrade/Label_price"));
		pick(NPCAdminCategory.Compose, 51);
		pick(NPCAdminCategory.Compose, 52);
		compose.SendMessage("OnClickUpgrade");
		Said(StringManager.GetGameMessage(eGameMessage.MESSAGE_REBIRTH_NOTENOUTHITEM));
		pick(NPCAdminCategory.Compose, 53);
		compose.SendMessage("OnClickUpgrade");
		Said(Format(eGameMessage.MESSAGE_COMPOSE_CHECK, "3,000"));
		Wait(() => compose.Find("Panel_ComposeEvent").gameObject.activeSelf);
		compose.Find("Panel_ComposeEvent").SendMessage("OnAnimationEnd");
		CloseResult();
		sent("Packet_NpcRebirth {\"target\":41,\"add\":[51,52,53]}");
		Assert.Equal(3, troop(71).grade);
		Assert.All(new long[] { 41, 51, 52, 53 }, seq => Assert.Null(troop(seq)));
		gold(6000);
		// The new grade 3 troop is the target: 9,000 (Global 219), more than the gold.
		Assert.Equal("[FF0000]9,000[-]", Text(compose, "Group_Menu/Button_Upgrade/Label_price"));

		// Level expand: a grade 5 troop at its cap with enchant 5 as the target opens the last tab; 5,000 (Global 392),
		// refused without a troop like it at its cap.
		pick(NPCAdminCategory.Compose, 71);
		pick(NPCAdminCategory.Compose, 61);
		Assert.True(tab(NPCAdminCategory.LevelExpends).activeSelf);
		press(NPCAdminCategory.LevelExpends);
		Transform expand = page(NPCAdminCategory.LevelExpends);
		Assert.Equal("5,000", Text(expand, "Group_Menu/Button_LevelExpends/Label_price"));
		expand.SendMessage("OnClickLevelExpandBtn");
		Said(StringManager.GetGameMessage(eGameMessage.MESSAGE_LEVELEXPAND_TARGET_EMPTY));
		pick(NPCAdminCategory.LevelExpends, 62);
		expand.SendMessage("OnClickLevelExpandBtn");
		Said(string.Format(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_START_LEVELEXPAND), 70, 72, "5,000"));
		Wait(() => expand.Find("Panel_LevelExpendEvent").gameObject.activeSelf);
		expand.Find("Panel_LevelExpendEvent").SendMessage("OnAnimationEnd");
		CloseResult(result => Assert.Equal(new[] { "72LV", "70LV" }, new[] { "Lable_CurrLevel", "Lable_OldLevel" }.Select(l => Text(result, "ResultIconPosition/Group_ResultIcon/Group_LevelText/" + l))));
		sent("Packet_NpcTranscend {\"destnpc\":61,\"srcnpcs\":[62]}");
		Assert.Equal(new[] { 72, 1 }, new[] { troop(61).maxLevel, troop(61).iLevelExpandCount });
		Assert.Null(troop(62));
		gold(1000);
		// With the result closed the screen closes too (LevelExpandPanel.ResultOff).
		Wait(() => NPCAdmin.instance == null);

		// Opened again from the lobby, the screen has the expanded troop as the upgrade target; the player takes the orc instead and one
		// troop to feed it: 800 (Global 369); a second would cost 1,600, more than the 1,000 left.
		SceneMain.OpenPanel(PanelType.NpcUpgrade);
		Wait(() => NPCAdmin.instance != null);
		EngineLoop.Step();
		Transform upgrade = page(NPCAdminCategory.Upgrade);
		pick(NPCAdminCategory.Upgrade, 61);
		pick(NPCAdminCategory.Upgrade, 31);
		pick(NPCAdminCategory.Upgrade, 32);
		Assert.Equal("800", Text(upgrade, "Group_Menu/Button_Upgrade/Label_price"));
		pick(NPCAdminCategory.Upgrade, 33);
		Said(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), "OnNoButton");
		Assert.Equal(new long[] { 32 }, upgrade.Find("Group_MaterialList/Grid").GetComponentsInChildren<NPCCard>().Select(c => c.charKey.genericID));
		upgrade.SendMessage("OnClickUpgradeBtn");
		Wait(() => upgrade.Find("Panel_UpgradeEvent").gameObject.activeSelf);
		sent("Packet_NpcStrengthen {\"destnpc\":31,\"srcnpcs\":[32]}");
		// The gauge's animation ends (its event), then the result.
		upgrade.Find("Panel_UpgradeEvent").SendMessage("OnAnimationEnd");
		CloseResult();
		Assert.Equal(3, troop(31).iLevel);
		Assert.Null(troop(32));
		// The troops are read again and the page shows them, the orc at level 3, and takes taps again.
		Wait(() => upgrade.GetComponentsInChildren<NPCCard>().Length == 4);
		gold(200);
		Assert.Equal("Lv 3", Text(upgrade, "Group_Description/Group_Info/Label_Lv"));
		Assert.False(upgrade.Find("Sprite_EventBackground").gameObject.activeSelf);
	}

	[Fact]
	public void NPCScreen_EnchantAnsweredWithResultTwoLetsTheNextTryGoOut()
	{
		// The server answers every enchant with result 2 (tests/data/hero/enchantfail): the effect ends and the next tap is sent.
		m_server = TestEnv.EnterLobby(m_log, "hero/enchantfail", "hero/npc");
		SceneMain.instance.npcUpgradePanelPrefab = NPCAdminPrefab().transform;
		SceneMain.OpenPanel(PanelType.NpcUpgrade);
		Wait(() => NPCAdmin.instance != null);
		EngineLoop.Step();
		NPCAdmin.instance.Arr_Panel[(int)NPCAdminCategory.Upgrade].GetComponentsInChildren<NPCCard>().First(c => c.charKey.genericID == 32).SendMessage("OnClick");
		NPCAdmin.instance.SendMessage("OnButtonCategory", NPCAdmin.instance.transform.Find("Group_Category/" + (int)NPCAdminCategory.Enchant + "_Button_" + NPCAdminCategory.Enchant).gameObject);
		EngineLoop.Step();
		Transform enchant = NPCAdmin.instance.Arr_Panel[(int)NPCAdminCategory.Enchant].transform;
		for (int i = 1; i <= 2; i++)
		{
			enchant.SendMessage("OnClickUpgrade");
			Wait(() => m_log.ToString().Split('\n').Count(l => l.Contains("[web] Packet_NpcEnchant")) == i);
			Wait(() => !RecvGlobalValue.g_bPacketLoad);
		}
		Assert.Equal(0, GameFramework.Instance.FindSupplyCharList(32).enchant);
	}
}
