using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon jobs from the lobby: the world map and a stage's entry (SceneDungeonList), played to its
/// clear and back on the map, a lost stage, the report of a stage's end, and the wave panel reached
/// through the challenge modes, with the run it starts to its end.
/// </summary>
public class DungeonJobTests : ClientTest
{
	static GameObject Prefab(string name, params string[] labels)
	{
		GameObject prefab = EngineLoop.NewPrefab(name);
		StartScenes.Children<UILabel>(prefab, labels);
		return prefab;
	}

	static string Text(Component root, string path) => root.transform.Find(path).GetComponent<UILabel>().text;

	// The NPC card the stage info lists the party and the enemies with.
	static NPCCard NpcCard()
	{
		GameObject card = Prefab("NPCCard", "Label_HeroName", "UILabel_Level", "Label_Class", "Label_Enchant");
		UIAtlas atlas = card.AddComponent<UIAtlas>();
		for (int i = 1; i <= 3; i++)
			WebScene.Add<UISprite>(card, "UISprite" + i).atlas = atlas;
		return card.AddComponent<NPCCard>();
	}

	// A friend of the ready panel's list: the dungeon, shop and PvP groups and the default group.
	static GameObject FriendItem()
	{
		GameObject item = Prefab("FriendItem", "Group_Dungeon/Button_Dungeon/Label", "Group_Dungeon/Label_Name", "Group_Dungeon/Label_Level",
			"Group_Shop/Button_Gift/Label");
		WebScene.Add<UIToggle>(item, "Group_Dungeon/Button_Dungeon");
		WebScene.Add<UITexture>(item, "Group_Dungeon/Sprite_profileImg");
		WebScene.Add<UITexture>(item, "DefaultObject/Sprite_profileImg");
		WebScene.Add<UISprite>(item, "DefaultObject/Check");
		WebScene.Child(item, "Group_PVP/Button_VisitGuild");
		item.AddComponent<FriendItem>();
		return item;
	}

	/// <summary>The dungeon list scene: the world map, a theme's stages, the stage info, the ready panel and the life panel.</summary>
	internal static void BuildDungeonList()
	{
		GameObject root = new GameObject("Panel_DungeonMap");
		root.SetActive(false);
		root.AddComponent<ObjectManager>();
		WebScene.Add<MessageboxRoot>(root, "AnchorCenter");
		WebScene.Add<UITexture>(root, "ThemeBackGround");

		GameObject world = WebScene.Child(root, "Group_Panel/Group_World");
		for (int i = 0; i < 3; i++)
			WebScene.Child(world, "Group_StageIcon/Position_" + i);
		WebScene.Child(world, "Group_EnableThemeEffect");
		WebScene.Child(world, "Group_Button");
		StartScenes.Children<UILabel>(world, "Group_Difficulty/Label_Difficulty", "Group_Difficulty/Label_Caption", "Group_Crystal/Button_Crystal/Label_Count");
		WebScene.Add<UISprite>(world, "Group_Line/Sprite_Line");
		GameObject themeIcon = Prefab("ThemeIcon", "Label_Title");
		themeIcon.AddComponent<UIButton>();
		themeIcon.AddComponent<TweenScale>();
		themeIcon.AddComponent<UIButtonMessage>().functionName = "OnButtonTheme";
		StartScenes.Children<UISprite>(themeIcon, "Background", "Sprite_LabelBackGround");
		world.AddComponent<UIPanel_WorldMap>().ThemeIconPrefab = themeIcon;
		WebScene.Child(root, "Group_Panel/Group_World_2");

		GameObject area = WebScene.Child(root, "Group_Panel/UIPanel_Area");
		foreach (string child in new[] { "Group_NextButton", "Group_Line", "LastStageEffectParent", "BossStageEffectParent", "Group_SpecialCoin/Group_CoinResetTImer", "Group_GuildDungeon" })
			WebScene.Child(area, child);
		for (int row = 0; row < 2; row++)
			for (int column = 0; column < 2; column++)
				WebScene.Child(area, "Group_Position/Row_" + row + "/Column_" + column);
		WebScene.Add<UISprite>(area, "Sprite_ThemeTitle");
		StartScenes.Children<UILabel>(area, "Label_ThemeTitle", "Label_Difficulty", "Group_SpecialCoin/Coin/lbl_coin", "Group_SpecialCoin/Group_CoinResetTImer/Label_SpecialCoinInfo",
			"Group_GuildDungeon/Label_EnterCount", "GroupStarGethering/Label_RewardName", "GroupStarGethering/Label_Info", "GroupStarGethering/Label_Progress");
		WebScene.Add<UIButton>(area, "GroupStarGethering/Button_GetReward");
		WebScene.Add<UISprite>(area, "GroupStarGethering/Sprite_RewardIcon");
		WebScene.Add<UISlider>(area, "GroupStarGethering/Slider");
		GameObject stageIcon = Prefab("StageIcon", "Label_Boss");
		stageIcon.AddComponent<UIButton>();
		stageIcon.AddComponent<UIButtonMessage>();
		StartScenes.Children<UISprite>(stageIcon, "Sprite_Property", "Sprite_Lock", "Sprite_BossLock", "Group_CharSprite/Sprite_0");
		for (int star = 0; star < 3; star++)
			WebScene.Add<UISprite>(stageIcon, "Sprite_Property/Group_Star/Sprite_" + star);
		WebScene.Child(stageIcon, "Sprite_Property/Group_Star_Default");
		GameObject line = EngineLoop.NewPrefab("StageLine");
		StartScenes.Children<UISprite>(line, "Sprite1", "Sprite_Clear1");
		UIPanel_Area areaPanel = area.AddComponent<UIPanel_Area>();
		areaPanel.StageIconPrefab = stageIcon;
		areaPanel.StageLinePrefab = line;
		areaPanel.LastStageEffect = EngineLoop.NewPrefab("FX_LastStage").transform;
		areaPanel.starEffect = WebScene.Child(area, "FX_Star").transform;

		GameObject info = WebScene.Child(root, "Group_Panel/UIPanel_StageInfo");
		StartScenes.Children<UILabel>(info, "Group_Title/Label_StageTitle", "Group_Tip/Label_Desc");
		for (int i = 0; i < 4; i++)
			WebScene.Add<UILabel>(info, "Group_Info/Grid_Value/Label_" + i);
		StartScenes.Children<UISprite>(info, "Group_Info/Sprite_DungeonProperty", "Group_Info/Sprite_SuperiorProperty", "Sprite_BossIcon");
		WebScene.Add<UIGrid>(info, "Group_Party/UIPanel_Party/Grid");
		WebScene.Add<UIGrid>(info, "Group_Enemy/EnemyList/Grid");
		foreach (string child in new[] { "Sprite_Tutorial_1", "Sprite_Tutorial_2", "Group_Tip/FX_V2_ETC_UI_BgTip", "Group_Party/Group_ComparativeDifficulty/Group_Easy",
			"Group_Party/Group_ComparativeDifficulty/Group_Normal", "Group_Party/Group_ComparativeDifficulty/Group_Hard", "Group_Party/Group_ComparativeDifficulty/Group_VeryHard" })
			WebScene.Child(info, child);
		info.AddComponent<UIPanel_StageInfo>().npcCardPrefab = NpcCard();

		GameObject ready = WebScene.Child(root, "Group_Panel/UIPanel_Ready");
		StartScenes.Children<UILabel>(ready, "Group_Background/Label_Title", "Button_GoToDungeon/Label_Cost", "Button_GoToDungeon/UILabel_Default", "Button_GoToDungeon/UILabel_Guild",
			"Group_Item/Group_Description/Label_Effect_Title", "Group_Item/Group_Description/Label_Effect_Description", "Label_GuildWarReward",
			"Group_GuildBuff/Label_GuildNotRegister", "Group_EvolutionDungeonStartMessage/Label_Message", "Group_StageMissionReward/Label_RewardName",
			"Group_StageMissionReward/Label_Info", "Group_StageMissionReward/Label_Progress", "Group_Tab/Tab_NormalItem/Label", "Group_Tab/Tab_GuildItem/Label");
		WebScene.Add<UISprite>(ready, "Button_GoToDungeon/Sprite_Cost");
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = WebScene.Child(ready, "Group_Item/Grid_Item/Item_" + i);
			slot.AddComponent<UIToggle>();
			slot.AddComponent<UIButtonMessage>();
			StartScenes.Children<UILabel>(slot, "Label_Price", "Label_ItemName");
			WebScene.Add<UISprite>(slot, "Sprite_Icon");
		}
		WebScene.Add<UIGrid>(ready, "Group_FriendList/List/Grid");
		WebScene.Child(ready, "Group_GuildBuff/Grid_GuildBuff");
		WebScene.Child(ready, "Group_Event");
		WebScene.Add<UIButton>(ready, "Group_StageMissionReward/Button_GetReward");
		WebScene.Add<UISprite>(ready, "Group_StageMissionReward/Sprite_RewardIcon");
		WebScene.Add<UISlider>(ready, "Group_StageMissionReward/Slider");
		UIPanel_ReadyMap readyMap = ready.AddComponent<UIPanel_ReadyMap>();
		readyMap.friendListItem = FriendItem();
		readyMap.m_StageMissionRewardEffect = WebScene.Child(ready, "FX_StageMissionReward").transform;

		// the life panel hides itself in its first frame, before the map starts
		GameObject life = WebScene.Child(root, "LifeMore");
		StartScenes.Children<UILabel>(life, "Group_Main/lbl_text");
		life.AddComponent<UIPanel_LifeMore>();
		DungeonMapPanel map = root.AddComponent<DungeonMapPanel>();
		map.list_DungeonTheme = new List<Texture> { new Texture2D() };
		map.list_ThemeEffect = new List<Transform> { null, null, null };
		map.LifeMorePrefab = life;
		root.SetActive(true);
	}

	[Fact]
	public void TheWorldMapOpensStagesByTheRecordsEntersTheChosenOneKeepsItsClearAndALostStageChangesNothing()
	{
		m_server = TestEnv.EnterLobby(m_log, BattleTests.LobbyUnits, "dungeon/list");
		WebScene.RegisterUiPrefabs();
		Application.RegisterSceneBuilder("SceneDungeonList", BuildDungeonList);
		// The stages' scenes: the battle scene with its panel, guide and report, and the stage's trigger.
		void Stage(string scene, int enemy, string trigger, string dummy) => Application.RegisterSceneBuilder(scene, () =>
		{
			GameManager battle = BattleTests.BattleScene();
			battle.resultReportPrefab = StageReport();
			BattleTests.BattlePanel(battle);
			battle.pauseMenuPrefab = EngineLoop.NewPrefab("PauseMenu");
			battle.pauseMenuPrefab.AddComponent<GamePause>();
			BattleEndTests.Guide();
			BattleTests.StageTrigger(enemy, trigger, dummy);
		});
		Stage("Stage_02", 0, "Stage_02", "EntityBoss");	// its boss from the stage's position rows
		Stage("Stage_03", BattleTests.OGRE, "Trigger_01", "Enemy_01");

		// The lobby's dungeon button: the world map, where the first theme is open (stage 1 was cleared,
		// which opens stage 2) and the second still locked.
		SceneMain.instance.SendMessage("GotoDungeonScene");
		Assert.True(EngineLoop.RunUntil(() => DungeonMapPanel.instance?.Group_World != null && DungeonMapPanel.instance.Group_World.activeSelf, 3000));
		Dictionary<int, ThemeIcon> themes = DungeonMapPanel.instance.themeIconList;
		Assert.Equal(new[] { 1, 2 }, themes.Keys.OrderBy(k => k));
		Assert.Equal(Color.gray, themes[2].themeIcon.Find("Label_Title").GetComponent<UILabel>().color);
		Assert.NotEqual(Color.gray, themes[1].themeIcon.Find("Label_Title").GetComponent<UILabel>().color);

		// The first theme's stages: 1 cleared with its stars, 2 open, 3 locked.
		themes[1].themeIcon.SendMessage("OnClick");
		UIPanel_Area area = DungeonMapPanel.instance.Group_Area.GetComponent<UIPanel_Area>();
		Assert.True(area.gameObject.activeSelf);
		Func<int, Transform> stage = id => area.GetComponentsInChildren<UIButton>().First(b => b.name == id.ToString()).transform;
		Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(id => stage(id).Find("Sprite_Lock").gameObject.activeSelf));
		Assert.Equal(2, stage(1).Find("Sprite_Property/Group_Star").GetComponentsInChildren<UISprite>().Length);
		Assert.Empty(stage(2).Find("Sprite_Property/Group_Star").GetComponentsInChildren<UISprite>());

		// A locked stage is refused.
		stage(3).SendMessage("OnClick");
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_DUNGEON_NOT_JOIN_STAGE), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Run(2);

		// Stage 2's info, then its ready panel with the life it costs.
		stage(2).SendMessage("OnClick");
		UIPanel_StageInfo info = UIPanel_StageInfo.instance;
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal(2u, info.rewardData.stageNo);
		info.SendMessage("OnButtonStart");
		GameObject ready = DungeonMapPanel.instance.UIPanel_Ready;
		Assert.True(ready.activeSelf);
		Assert.Equal("x1", Text(ready.transform, "Button_GoToDungeon/Label_Cost"));

		// With no life left the life panel opens and nothing is sent (the life package was offered today).
		PlayerPrefs.SetString(RecvGlobalValue.g_strUserNickName + "ShowSmartPopup_Life", DateTime.Now.ToString());
		RecvGlobalValue.g_kRecvUserData.iLifeCount = 0;
		ready.SendMessage("OnClickStartButton");
		EngineLoop.Run(2);
		Assert.True(DungeonMapPanel.instance.LifeMorePrefab.activeSelf);
		Assert.DoesNotContain("Packet_StartDungeon", m_log.ToString());
		DungeonMapPanel.instance.LifeMorePrefab.SendMessage("ClickOk");

		// A life back, the start is sent for stage 2 and the reply's stage scene loads.
		RecvGlobalValue.g_kRecvUserData.iLifeCount = 1;
		ready.SendMessage("OnClickStartButton");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "Stage_02", 3000));
		Assert.Contains("\"STAGE\":2,\"FRIENDKEY\":0,\"FRIENDCLASS\":0,\"BUFF\":[]}", m_log.ToString());
		Assert.Equal(9001, RecvGlobalValue.g_lPlayKey);
		Assert.Equal(0, RecvGlobalValue.g_kRecvUserData.iLifeCount);
		Assert.Equal(2u, RecvGlobalValue.g_kStartDungeonTable.StageNo);

		// Stage 2's battle (one area): the panel's title is the stage's name, the guide announces its boss.
		Assert.True(EngineLoop.RunUntil(() => GameManager.g_bGameStart, 600));
		GameManager game = GameManager.instance;
		GamePanel panel = game.m_gamePanel;
		Assert.Equal("Old Bridge (1/1)", Text(panel, "Label_Title"));
		Func<string> caution = () => Text(game.m_guide.transform, "Group_Message/Group_NonRotationObject/Label");
		Assert.True(EngineLoop.RunUntil(() => caution() != "", 300));
		Assert.Equal("Guest, watch out!\nOrc Warrior is coming.", caution());

		// The hero's skill buttons and the troop's portrait, the first pressed before the enemy is in reach
		// (kept until the hero comes close): each skill fires.
		Entity hero = game.player, troop = game.gameNPCInfoList[0].entity;
		BattleSummary.Info heroSkills = game.battleSummary.getInfo(hero), troopSkills = game.battleSummary.getInfo(troop);
		panel.OnClickSkill1();
		Assert.True(game.reserveSkillManager.IsReserveEntity(hero, 0));
		Assert.True(EngineLoop.RunUntil(() => heroSkills.skillFireCount == 1, 600));
		panel.OnClickPortrait(game.gameNPCInfoList[0].portrait.gameObject);
		Assert.True(EngineLoop.RunUntil(() => troopSkills.skillFireCount == 1, 600));
		panel.OnClickSkill2();
		Assert.True(EngineLoop.RunUntil(() => heroSkills.skillFireCount == 2, 600));

		// Cleared: the report with the end's reply, and its close back to the map, where the reply's records
		// show: stage 2 with its 3 stars and stage 3 open.
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 1800));
		Assert.Equal(3, game.m_iGetStarCount);
		GameResultReportNormal report = GameResultReport.Instance.GetComponentInChildren<GameResultReportNormal>();
		Assert.Equal("+60 EXP", report.m_labelHeroExp.text);

		// The report's play again: the cleared stage's replay is no first clear, and the auto skill turned on in it
		// (left from the pause menu) comes back on in the next replay, which is cleared.
		report.OnPlayAgain();
		StartStage("Stage_02");
		Assert.False(GameManager.instance.isThisDungeonFirstTime);
		GameManager.instance.m_gamePanel.SendMessage("OnToggleAuto");
		Assert.True(GameManager.instance.UseAutoSkill);
		GameManager.instance.m_gamePanel.SendMessage("OnClickPause");
		UnityEngine.Object.FindObjectOfType<GamePause>().OnClickGoTo();
		StartStage("Stage_02");
		Assert.True(EngineLoop.RunUntil(() => GameManager.instance.UseAutoSkill, 60));
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 1800));
		report = GameResultReport.Instance.GetComponentInChildren<GameResultReportNormal>();
		report.OnCloseStage();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SceneDungeonList" && DungeonMapPanel.instance?.Group_Area != null && DungeonMapPanel.instance.Group_Area.activeSelf, 3000));
		area = DungeonMapPanel.instance.Group_Area.GetComponent<UIPanel_Area>();
		Assert.Equal(new[] { 2, 3, 0 }, new[] { 1, 2, 3 }.Select(id => stage(id).Find("Sprite_Property/Group_Star").GetComponentsInChildren<UISprite>().Length));
		Assert.False(stage(3).Find("Sprite_Lock").gameObject.activeSelf);

		// A stage's start from its info, once the map shows it (a life back for each start). Stage 3: given up from
		// the pause menu's exit after the battle panel's chat button opened the lobby's chat window, its end is
		// reported as given up and the map comes back with the stage's info.
		void StartStage(string scene)
		{
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SceneDungeonList" && UIPanel_StageInfo.instance != null && UIPanel_StageInfo.instance.gameObject.activeInHierarchy, 3000));
			UIPanel_StageInfo.instance.SendMessage("OnButtonStart");
			RecvGlobalValue.g_kRecvUserData.iLifeCount = 1;
			DungeonMapPanel.instance.UIPanel_Ready.SendMessage("OnClickStartButton");
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == scene && GameManager.g_bGameStart, 3000));
		}
		stage(3).SendMessage("OnClick");
		StartStage("Stage_03");
		Assert.False(ChattingPanel.instance.gameObject.activeSelf);
		GameManager.instance.m_gamePanel.SendMessage("OnClickChat");
		Assert.True(ChattingPanel.instance.gameObject.activeSelf);
		GameManager.instance.m_gamePanel.SendMessage("OnClickPause");
		UnityEngine.Object.FindObjectOfType<GamePause>().OnClickExit();
		Assert.Equal("Quit the game?", WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SceneDungeonList" && UIPanel_StageInfo.instance != null && UIPanel_StageInfo.instance.gameObject.activeInHierarchy, 3000));
		Assert.Equal(3u, UIPanel_StageInfo.instance.rewardData.stageNo);
		Assert.Contains("\"PLAYKEY\":9002,\"STAGE\":3,\"GIVEUP\":1}", m_log.ToString());

		// Stage 3 lost: the ogre beats the party, the stage is left at the continue offer and its end
		// reported; the fail report shows and the records stay as they were.
		StartStage("Stage_03");
		GameObject guide = GameManager.instance.m_guide;
		Assert.True(EngineLoop.RunUntil(() => guide.transform.Find("Group_Continue").gameObject.activeSelf, 2400));
		guide.SendMessage("OnButtonOut_FailMode");
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 300));
		Assert.False(GameManager.instance.m_bIsDungeonClear);
		Assert.False(Shown(GameResultReport.Instance.GetComponentInChildren<GameResultReportNormal>(), "Button_NextStage"));
		Assert.Contains("\"PLAYKEY\":9002,\"STAGE\":3,\"GIVEUP\":0}", m_log.ToString());
		Assert.True(GameFramework.Instance.IsNotClearedStage(3));
		Assert.Equal(3, GameUtil.GetStageStarCount(2));
	}

	[Fact]
	public void AStartAnsweredWithAnUnreadableReplyLetsTheNextStartGoOut()
	{
		// The server answers every start with a reply that is no JSON (tests/data/dungeon/unreadable).
		m_server = TestEnv.EnterLobby(m_log, BattleTests.LobbyUnits, "dungeon/unreadable", "dungeon/list");
		WebScene.RegisterUiPrefabs();
		Application.RegisterSceneBuilder("SceneDungeonList", BuildDungeonList);
		SceneMain.instance.SendMessage("GotoDungeonScene");
		Assert.True(EngineLoop.RunUntil(() => DungeonMapPanel.instance?.Group_World != null && DungeonMapPanel.instance.Group_World.activeSelf, 3000));
		DungeonMapPanel.instance.themeIconList[1].themeIcon.SendMessage("OnClick");
		DungeonMapPanel.instance.Group_Area.GetComponentsInChildren<UIButton>().First(b => b.name == "2").SendMessage("OnClick");
		UIPanel_StageInfo.instance.SendMessage("OnButtonStart");
		for (int i = 1; i <= 2; i++)
		{
			RecvGlobalValue.g_kRecvUserData.iLifeCount = 1;
			DungeonMapPanel.instance.UIPanel_Ready.SendMessage("OnClickStartButton");
			Assert.True(EngineLoop.RunUntil(() => m_log.ToString().Split('\n').Count(l => l.Contains("[web] Packet_StartDungeon")) == i && !RecvGlobalValue.g_bIsSceneOut, 300));
		}
	}

	// The challenge modes: one button per mode, with the labels its state shows.
	static GameObject ChallengeModePrefab()
	{
		GameObject panel = Prefab("ChallengeModePanel");
		foreach (string mode in new[] { "PVP", "Wave", "GuildWar", "Infinity_Tower", "Dradon_Demolition", "Working" })
		{
			GameObject button = WebScene.Child(panel, "GroupBtn/Button_" + mode);
			button.AddComponent<BoxCollider>();
			StartScenes.Children<UILabel>(button, "Label_Desc", "Label_ComingSoon", "Label_Checking", "Label_Level", "Label_Name");
			WebScene.Add<UISprite>(button, "Background_Alpha");
		}
		WebScene.Child(panel, "Button_Close");
		panel.AddComponent<ChallengeModePanel>();
		return panel;
	}

	// The wave panel: the rankings with the player's row, the record, the party, the start button,
	// and the ranking row and reward list prefabs.
	static GameObject WavePanelPrefab()
	{
		GameObject row = Prefab("WaveRankingListItem", "Label_Level", "Label_Name", "Label_Rank", "Label_Area", "Label_Record");
		StartScenes.Children<UISprite>(row, "Sprite_HeroPortrait", "Sprite_NpcPortrait");
		WebScene.Child(row, "Button_Visit");
		row.AddComponent<WaveRankingListItem>();

		GameObject rewardItem = Prefab("PVPRewardListItem", "Label_Ranking", "Label_Item", "Label_Description");
		StartScenes.Children<UISprite>(rewardItem, "Sprite_CashShopItem", "Sprite_NpcPortrait", "Sprite_ItemIcon", "Sprite_ItemIcon/Sprite_ItemGrade", "Sprite_ItemBackground");
		WebScene.Child(rewardItem, "Sprite_Top");
		rewardItem.AddComponent<PVPRewardListItem>();
		GameObject rewards = Prefab("PVPRewardList", "Group_RewardInfo/Label_RewardInfo", "Group_RewardInfo/Group_Wave/Label_WaveTitle",
			"Group_RewardInfo/Group_Pvp/Label_PvpTitle", "Group_RewardInfo/Group_GuildWar/Label_GuildWarTitle");
		WebScene.Child(rewards, "Group_RewardInfo/Group_Wave/Grid_Tab");
		foreach (string list in new[] { "Group_RewardInfo/List_Reward", "Group_MyReward/List_Reward" })
		{
			WebScene.Add<UIScrollView>(rewards, list);
			WebScene.Add<UIGrid>(rewards, list + "/Grid");
		}
		WebScene.Child(rewards, "Group_MyReward/Button_Close");
		WebScene.Child(rewards, "Group_MyReward/Button_Get");
		rewards.AddComponent<PVPRewardList>().RewardListItem = rewardItem;

		GameObject panel = Prefab("Panel_SpecialMode", "Group_Ranking/MyRanking/Label_Level", "Group_Ranking/MyRanking/Label_Name", "Group_Ranking/MyRanking/Label_Rank",
			"Group_Ranking/MyRanking/Label_Area", "Group_Ranking/MyRanking/Label_Record", "Group_RecordInfo/Group_Step_0/Label_ResetTimer",
			"Group_Background/Label_CostCount", "Group_Background/Button_Start/Label", "Group_Background/Button_Start/Label_Cost");
		StartScenes.Children<UISprite>(panel, "Group_Ranking/MyRanking/Sprite_HeroPortrait", "Group_Ranking/MyRanking/Sprite_NpcPortrait");
		foreach (string list in new[] { "Group_Ranking/Group_RankAll", "Group_Ranking/Group_RankFriend", "Group_RecordInfo/Group_Step_2/Group_PartyList" })
		{
			WebScene.Add<UIScrollView>(panel, list);
			WebScene.Add<UIGrid>(panel, list + "/Grid");
		}
		for (int i = 0; i < 2; i++)
			StartScenes.Children<UILabel>(panel, "Group_Ranking/Button_" + i + "/Background/Label", "Group_Ranking/Button_" + i + "/Check/Label");
		for (int i = 0; i < 3; i++)
			WebScene.Add<UILabel>(panel, "Group_RecordInfo/Group_Step_1/Group_InfoValue/Label_Value_" + i);
		WebScene.Add<UIButton>(panel, "Group_RecordInfo/Button_RewardGet");
		WebScene.Add<UIButton>(panel, "Group_Background/Button_Start");
		WebScene.Add<UIPanel>(panel, "Group_Loading");
		Panel_SpecialMode wave = panel.AddComponent<Panel_SpecialMode>();
		wave.m_RankingListObject = row.transform;
		wave.m_RewardListObject = rewards.transform;
		wave.m_NpcCardPrefab = NpcCard().transform;
		return panel;
	}

	[Fact]
	public void TheWavePanelFromTheChallengeModesShowsTheRankingPaysTheRewardOnceAndStartsTheRunWhenTheServerAllows()
	{
		m_server = TestEnv.EnterLobby(m_log, BattleTests.LobbyUnits, "dungeon/wave", "battle/wave");
		WebScene.RegisterUiPrefabs();
		LobbyPanelTests.RegisterBalloon();
		GameObject iconBox = Prefab("SingleIconBox", "Group_Item/Label_Discription");
		WebScene.Add<UISprite>(iconBox, "Group_Item/Sprite_Item");
		WebScene.Child(iconBox, "Group_OneButton");
		WebScene.Child(iconBox, "Group_TwoButton");
		iconBox.AddComponent<SingleIconMsgBox>();
		Resources.Register("Prefeb/UI/SingleIconBox", iconBox);
		SceneMain.instance.ChallengeModePrefab = ChallengeModePrefab().transform;
		SceneMain.instance.InfinityInfoPrefab = WavePanelPrefab().transform;

		// The challenge modes of a level-5 hero: the wave open, the guild war locked by level, the tower not yet open.
		SceneMain.instance.SendMessage("GotoChallengeMode");
		Assert.True(EngineLoop.RunUntil(() => ChallengeModePanel.instance != null, 300));
		EngineLoop.Run(2);
		Transform modes = ChallengeModePanel.instance.transform.Find("GroupBtn");
		Assert.Equal(new[] { true, true, false, false }, new[] { "PVP", "Wave", "GuildWar", "Infinity_Tower" }.Select(m => modes.Find("Button_" + m).GetComponent<BoxCollider>().enabled));
		Assert.True(modes.Find("Button_GuildWar/Label_Level").gameObject.activeSelf);
		Assert.True(modes.Find("Button_Infinity_Tower/Label_ComingSoon").gameObject.activeSelf);

		// The wave: the player's record and the ranking in the server's rank order.
		ChallengeModePanel.instance.SendMessage("GotoWave");
		Assert.True(EngineLoop.RunUntil(() => Panel_SpecialMode.instance != null && Panel_SpecialMode.instance.transform.Find("Group_Ranking/Group_RankAll/Grid").childCount == 2, 300));
		Transform wave = Panel_SpecialMode.instance.transform;
		Assert.Null(ChallengeModePanel.instance);
		Assert.Equal(new[] { "Ann", "Guest" }, wave.Find("Group_Ranking/Group_RankAll/Grid").GetComponentsInChildren<WaveRankingListItem>().Select(r => Text(r, "Label_Name")));
		Assert.Equal(new[] { "Guest", "1m 35s" }, new[] { "MyRanking/Label_Name", "MyRanking/Label_Record" }.Select(p => Text(wave, "Group_Ranking/" + p)));
		Assert.Contains("\"TABNO\":0}", m_log.ToString());
		Assert.Contains("\"TABNO\":1}", m_log.ToString());

		// The reward: claimed once, shown, and the claim button off after it.
		Panel_SpecialMode.instance.SendMessage("OnButtonMyReward");
		PVPRewardList list = UnityEngine.Object.FindObjectOfType<PVPRewardList>();
		list.SendMessage("OnButtonGet");
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iGold == 1300, 300));
		Assert.Equal(15, RecvGlobalValue.g_kRecvUserData.iJuwel);
		MessageboxRoot.instance.GetComponentInChildren<GlobalMessageBallon>().SendMessage("CenterClick");
		EngineLoop.Run(2);
		Assert.Equal(0, RecvGlobalValue.g_kRecvWaveMyRankingData.iRewardID);
		Assert.False(wave.Find("Group_RecordInfo/Button_RewardGet").GetComponent<UIButton>().isEnabled);
		Panel_SpecialMode.instance.SendMessage("OnButtonMyReward");
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_RANKREWARD_NOTHING), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.Single(m_log.ToString().Split('\n'), l => l.Contains("[web] Packet_WaveRankReward"));

		// Start: the server finds no wave point left and nothing starts; the next start goes in.
		Panel_SpecialMode.instance.SendMessage("OnButtonStart");
		Assert.True(EngineLoop.RunUntil(() => m_log.ToString().Contains("Packet_WaveDungeonCheck") && !RecvGlobalValue.g_bPacketLoad, 300));
		EngineLoop.Run(2);
		Assert.Equal(SceneMain.sceneName, Application.loadedLevelName);
		Assert.True(wave.Find("Group_Background/Button_Start").GetComponent<UIButton>().isEnabled);
		SingleIconMsgBox refusal = MessageboxRoot.instance.GetComponentInChildren<SingleIconMsgBox>();
		Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE), Text(refusal, "Group_Item/Label_Discription"));
		refusal.SendMessage("OnRightButton");
		EngineLoop.Run(2);
		Assert.Null(MessageboxRoot.instance.GetComponentInChildren<SingleIconMsgBox>());
		Application.RegisterSceneBuilder("Wave_Stage_01", () =>
		{
			BattleTests.BattleScene().resultReportPrefab = BattleEndTests.ResultReport();
			BattleEndTests.Guide();
		});
		Panel_SpecialMode.instance.SendMessage("OnButtonStart");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "Wave_Stage_01", 300));
		Assert.Equal(eGAMEMODE.Wave, GameManager.g_eGameMode);
		Assert.Equal(4, RecvGlobalValue.g_PVPInfo[5]);

		// The hero alone clears the first wave and falls in the second: the continue offer tells the revives left; closed,
		// the run is reported with the one wave, and the report shows it with the reply's gold.
		Transform guide = GameManager.instance.m_guide.transform;
		Assert.True(EngineLoop.RunUntil(() => guide.Find("Group_ContinueWave").gameObject.activeSelf, 9000));
		Assert.Equal("Revive for 10 gems and keep going? (3 revives left)", Text(guide, "Group_ContinueWave/Label_Note"));
		guide.SendMessage("OnButtonCloseWaveRevive");
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 300));
		Assert.False(GameManager.instance.m_bIsDungeonClear);
		Assert.Contains("[web] Packet_EndDungeon {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"GIVEUP\":0,\"WAVE\":1}", m_log.ToString());
		GameResultReportWave report = GameResultReport.Instance.GetComponentInChildren<GameResultReportWave>();
		Assert.Equal(new[] { "Wave 1", "240" }, new[] { "Group_Record/Label_LastStage", "Group_Reward/Grid_Reward/RewardItem(Clone)/UILabel_Name" }.Select(p => Text(report, p)));
		Assert.Equal(1240, RecvGlobalValue.g_kRecvUserData.iGold);
	}

	// The battle's result report (BattleEndTests) with the dungeon's reward panel: the buttons, the
	// exp labels and the reward grid with its tile.
	static GameObject StageReport()
	{
		GameObject report = BattleEndTests.ResultReport();
		GameObject normal = WebScene.Child(report, "Group_Reward/Normal_Reward");
		foreach (string button in new[] { "Group_MainButton/Button_OK", "Group_MainButton/Button_PlayAgain", "Group_MainButton/Button_NextStage",
			"Group_Button/Button_HeroStatus", "Group_Button/Button_PartyStatus" })
			WebScene.Add<BoxCollider>(normal, button);
		WebScene.Add<UIGrid>(normal, "Group_Reward/Grid_Reward");
		StartScenes.Children<UILabel>(normal, "Group_Event/Group_GoldEvent/Label_EventRate", "Group_Event/Group_ExpEvent/Label_EventRate");
		normal.SetActive(false);
		GameResultReportNormal panel = normal.AddComponent<GameResultReportNormal>();
		panel.m_labelHeroExp = WebScene.Add<UILabel>(normal, "Group_Exp/Label_HeroExp");
		panel.m_labelNpcExp = WebScene.Add<UILabel>(normal, "Group_Exp/Label_NpcExp");
		panel.rewardItem = report.transform.Find("Group_Reward/Wave_Reward").GetComponent<GameResultReportWave>().rewardItem;
		return report;
	}

	static bool Shown(GameResultReportNormal panel, string button) => panel.transform.Find("Group_MainButton/" + button).gameObject.activeSelf;

	[Fact]
	public void AClearedStageShowsTheServersExpAndGoldAndALostOneEndsWithTheFailReport()
	{
		TestEnv.ResetEngine();
		m_server = TestEnv.StartServer(Path.Combine(TestEnv.Root, "tests/data/dungeon/result"), 1, m_log);
		WebScene.RegisterUiPrefabs();
		RecvGlobalValue.g_tutorial_flag = long.MaxValue;	// every tutorial seen, as the login leaves it

		// Cleared: the end's reply gives the exp and two gold rewards, shown as one tile.
		BattleTests.StartDungeon(BattleTests.GOBLIN);
		GameManager.instance.resultReportPrefab = StageReport();
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 1800));
		GameResultReportNormal report = GameResultReport.Instance.GetComponentInChildren<GameResultReportNormal>();
		Assert.Equal((50, 30), (RecvGlobalValue.hero_exp, RecvGlobalValue.npc_exp));
		Assert.Equal(new[] { "+50 EXP", "+30 EXP" }, new[] { report.m_labelHeroExp, report.m_labelNpcExp }.Select(l => l.text));
		Assert.Equal(new[] { "150" }, report.GetComponentsInChildren<UILabel>().Where(l => l.name == "UILabel_Name").Select(l => l.text));
		Assert.True(Shown(report, "Button_PlayAgain") && Shown(report, "Button_NextStage"));

		// Lost: giving up at the continue panel ends the stage at the server; the fail report shows the
		// stage's exp cut by the one-area fail ratio, with no replay, and closes.
		TestEnv.ResetEngine();
		WebScene.RegisterUiPrefabs();
		BattleTests.StartDungeon(BattleTests.OGRE);
		GameManager.instance.resultReportPrefab = StageReport();
		GameResultGuide guide = BattleEndTests.Guide();
		Assert.True(EngineLoop.RunUntil(() => guide.transform.Find("Group_Continue").gameObject.activeSelf, 2400));
		guide.SendMessage("OnButtonOut_FailMode");
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 300));
		report = GameResultReport.Instance.GetComponentInChildren<GameResultReportNormal>();
		Assert.Equal(2, m_log.ToString().Split("[web] Packet_EndDungeon ").Length - 1);
		Assert.Equal(new[] { "+3 EXP", "+6 EXP" }, new[] { report.m_labelHeroExp, report.m_labelNpcExp }.Select(l => l.text));
		Assert.False(Shown(report, "Button_PlayAgain") || Shown(report, "Button_NextStage"));
		report.OnCloseStage();
		EngineLoop.Run(2);
		Assert.False(GameResultReport.Instance.gameObject.activeSelf);
	}
}
