using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon battle: the player's hero and troop against the stage's enemy, fought by the units'
/// own AI under the frame loop, ended by GameManager with the stage's result.
/// </summary>
public class BattleTests : IDisposable
{
	internal const int KNIGHT = 901000001, GOBLIN = 1000011, SOLDIER = 1000021, OGRE = 1000031;

	readonly StringWriter m_log = new LockedLog();
	readonly GameServer.Server m_server;

	public BattleTests()
	{
		TestEnv.ResetEngine();
		m_server = TestEnv.StartServer(Path.Combine(TestEnv.Root, "tests/data/battle/replies"), 1, m_log);
	}

	public void Dispose()
	{
		m_server.Dispose();
	}

	// A unit prefab as the code loads it: Entity and NavMeshAgent (and a hero's SwitchEquipment) on the root, the model child with
	// its collider, its animations and the receiver of their events; attack and skill hit halfway.
	internal static void UnitPrefab(string path)
	{
		GameObject unit = EngineLoop.NewPrefab(Path.GetFileName(path));
		unit.AddComponent<NavMeshAgent>();
		if (path.Contains("/HERO/"))
			unit.AddComponent<SwitchEquipment>();
		Entity entity = unit.AddComponent<Entity>();
		entity.modelName = "Model";
		entity.attackDatas = new[] { new AttackData { id = "Attack1", animationName = "attack" } };
		GameObject model = new GameObject("Model");
		model.transform.parent = unit.transform;
		model.AddComponent<BoxCollider>();
		model.AddComponent<AnimationEventReceiver>();
		Animation animation = model.AddComponent<Animation>();
		foreach (string name in new[] { "idle", "walk", "run", "attack", "damage", "die", "skill1" })
		{
			AnimationClip clip = new AnimationClip { name = name, length = 1f };
			if (name == "idle" || name == "walk" || name == "run")
				clip.wrapMode = WrapMode.Loop;
			if (name == "attack")
				clip.AddEvent(new AnimationEvent { functionName = "DamageNormal", time = 0.5f, objectReferenceParameter = EngineLoop.NewPrefab("FX_Hit") });
			if (name == "skill1")
				clip.AddEvent(new AnimationEvent { functionName = "DamageSkill", time = 0.5f });
			animation.AddClip(clip, name);
		}
		Resources.Register(path, unit);
	}

	/// <summary>The unit prefabs the build's Resources hold for the knight and the units of the tables' battles.</summary>
	internal static void UnitPrefabs()
	{
		foreach (string path in new[] { "Prefeb/Unit/HERO/Knight", "Prefeb/Unit/NPC/Soldier/Soldier", "Prefeb/Unit/NPC/Goblin/Goblin", "Prefeb/Unit/NPC/Ogre/Ogre", "Prefeb/Unit/NPC/Orc/Orc_1", "Prefeb/Unit/NPC/Orc/Orc_2", "Prefeb/Unit/NPC/Orc/Orc_3" })
			UnitPrefab(path);
	}

	/// <summary>The lobby's part in the units (an EnterLobby build): the unit prefabs it loads and the name card it puts over them.</summary>
	internal static void LobbyUnits()
	{
		UnitPrefabs();
		GameObject card = EngineLoop.NewPrefab("LobbyNameCard");
		StartScenes.Children<UILabel>(card, "Group_Name/Label_Name", "Group_Name/Label_Grade", "Group_Name/Label_Hero", "Group_Name/Label_MainTroop", "Group_Lock/Label_UnlockInfo");
		SceneMain.instance.lobbyNameCardPrefab = card.AddComponent<LobbyNameCard>();
	}

	/// <summary>
	/// What the game holds when a battle starts (tables, the hero, the party, stage 1, no opponent
	/// yet) and the battle scene.
	/// </summary>
	internal static GameManager StartBattle(eGAMEMODE mode)
	{
		GameObject app = new GameObject("GameFramework");
		GameFramework framework = app.AddComponent<GameFramework>();
		app.AddComponent<SoundManager>();
		app.AddComponent<WebPacketModule>();
		LocalValueFloat.Load();
		framework.ReloadTable(GlobalVersionDefine.g_eSelectLanguage.ToString());
		UnitPrefabs();

		framework.SetPlayer(RecvGlobalValue.TableIDToCharKey(KNIGHT));
		RecvGlobalValue.g_kStartDungeonPlayerOldCharkey = framework.PlayerKey;
		RecvGlobalValue.g_listStartDungeonPartyOldKey.Clear();
		RecvGlobalValue.g_listStartDungeonPartyOldKey.Add(GameUtil.ConvertToCharKey(new RecvNpcData { iResID = SOLDIER, iLevel = 1 }));
		RecvGlobalValue.ClearAIPlayer();
		RecvGlobalValue.g_listRecvDungeons.Clear();	// no stage played yet (an earlier test's records would make stage 1 a replay)
		RecvGlobalValue.g_iStartDungeonTableID = 1;
		framework._StageTable.GetData(1, out RecvGlobalValue.g_kStartDungeonTable);
		GameManager.g_eGameMode = mode;
		return BattleScene();
	}

	/// <summary>A battle scene's objects: the battle camera, the player marker and GameManager, which starts on the next frame,
	/// with the floating text of an effect's duration.</summary>
	internal static GameManager BattleScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<TargetAttachCamera>();
		new GameObject(ScriptTrigger.PLAYER_POSITION);
		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<ObjectManager>();
		GameManager game = manager.AddComponent<GameManager>();
		game.searchingTargetAlram = EngineLoop.NewPrefab("FX_SearchingTarget");
		GameObject effectString = EngineLoop.NewPrefab("DurationEffectString");
		WebScene.Add<UILabel>(effectString, "Label");
		game.durationEffectStrObj = effectString.AddComponent<DurationEffectString>().transform;
		return game;
	}

	/// <summary>
	/// The battle panel (GamePanel) under the scene's UI root (with its message box root), as the game's scene holds it: the title, the
	/// hero's status bar and skill buttons, the HP bars, the bottom buttons, the messages and the party's
	/// portraits (the portrait prefab of GameManager), with the target indicator and drag line they make.
	/// </summary>
	internal static GamePanel BattlePanel(GameManager game)
	{
		GameObject panel = new GameObject("GamePanel");
		panel.SetActive(false);
		panel.transform.parent = new GameObject("UI Root").transform;
		StartScenes.Child<MessageboxRoot>(panel.transform.parent.gameObject, "AnchorCenter");
		StartScenes.Children<UILabel>(panel, "Skill_bar/SkillAlramLabel", "StatusBar/Progress_HP/Label", "StatusBar/Progress_MP/Label", "StatusBar/Label_Level",
			"EnemyHP/Progress_HP/Label", "EnemyHP/Label_Level", "AllHP/Progress_HP_Left/Label", "AllHP/Progress_HP_Left/Label_LvAndName",
			"AllHP/Progress_HP_Right/Label", "AllHP/Progress_HP_Right/Label_LvAndName", "AllHP/PvP_Info/Left_Rank", "AllHP/PvP_Info/Right_Rank",
			"AllHP/GuildBattle_Info/Left_GuildName", "AllHP/GuildBattle_Info/Right_GuildName", "Label_Time", "Label_Time_PvPAndGuildBattle", "Label_Title",
			"Label_ProgressState", "Label_CenterMessage", "Group_recallFriendMsg/Label_recallFriendMsg", "Group_SkillDescription/Label_Description",
			"Group_SkillDescription/Label_Name", "Group_SkillDescription/Label_Cooltime", "Group_BottomRight/Button_RecallFriend/Label_CoolTime",
			"GroupConditionMessage/Label_Condition");
		StartScenes.Children<UISlider>(panel, "StatusBar/Progress_HP", "StatusBar/Progress_HP_Bg", "StatusBar/Progress_MP", "BossHP/Progress", "EnemyHP/Progress_HP",
			"AllHP/Progress_HP_Left", "AllHP/Progress_HP_Bg_Left", "AllHP/Progress_HP_Right", "AllHP/Progress_HP_Bg_Right");
		StartScenes.Children<UISprite>(panel, "EnemyHP/Sprite_Portrait", "AllHP/Sprite_Portrait_Left", "AllHP/Sprite_Portrait_Right", "AllHP/GuildBattle_Info/Left_GuildMark",
			"AllHP/GuildBattle_Info/Right_GuildMark", "AllHP/GuildBattle_Info/Left_GuildMarkWing", "AllHP/GuildBattle_Info/Right_GuildMarkWing",
			"StatusBar/Button_Portrait/Sprite", "GuildWarMiniMap/Sprite_Map", "Group_BottomRight/Button_RecallFriend/Sprite_Portrait",
			"Group_BottomRight/Button_RecallFriend/Sprite_Portrait_CoolTime");
		StartScenes.Children<Transform>(panel, "Group_BottomRight/Button_Auto/Checkmark", "Group_BottomRight/Button_Auto/FX_ETC_UI_AUTO_Button",
			"Group_BottomRight/Button_SpeedUp/Checkmark", "Group_BottomRight/Button_SpeedUp/FX_ETC_UI_Quick_Button", "Group_BottomRight/Button_WarMessage/Checkmark",
			"Button_Pause", "StatusBar/Button_Portrait/Sprite_Select", "StatusBar/Button_Portrait/FX_ETC_UI_Team_HP_Danger", "Group_Msg",
			"Group_AutoSkillMsg", "Group_UseSkill", "Button_IntroSkip", "Button_Chat");
		StartScenes.Children<UIGrid>(panel, "StatusParty/Grid", "Skill_bar/Grid_HeroSkill", "StatusBar/Grid_Skill");
		StartScenes.Child<UISprite>(panel, "StatusBar/Sprite_Skill").atlas = panel.AddComponent<UIAtlas>();
		WebScene.Add<TweenAlpha>(panel, "Group_SkillDescription");
		WebScene.Add<UIPanel>(panel, "Group_SkillDescription");
		WebScene.Add<TweenPosition>(panel, "GroupConditionMessage");
		WebScene.Add<UIButtonMessage>(panel, "StatusBar/Button_Portrait");
		foreach (string button in new[] { "Skill_bar/Grid_HeroSkill/Button_Skill1", "Skill_bar/Grid_HeroSkill/Button_Skill2", "Button_ItemSkill" })
		{
			WebScene.Add<UILabel>(panel, button + "/Label");
			StartScenes.Children<UISprite>(panel, button + "/Background", button + "/Foreground");
			WebScene.Add<UIButton>(panel, button);
			WebScene.Add<UIPlaySound>(panel, button);
			WebScene.Add<SkillButton>(panel, button);
		}
		GamePanel gamePanel = panel.AddComponent<GamePanel>();
		gamePanel.tutorial = panel.AddComponent<GamePanelTutorial>();
		gamePanel.tutorial.tutoGWar = WebScene.Child(panel, "Tutorial_GWar");
		gamePanel.searchingEnemyIndicator = EngineLoop.NewPrefab("FX_SearchingEnemy").transform;
		GameObject line = EngineLoop.NewPrefab("SearchingLine");
		WebScene.Add<LineRenderer>(line, "Line");
		gamePanel.searchingLine = line.transform;

		GameObject portrait = EngineLoop.NewPrefab("SlotPortrait");
		StartScenes.Children<UISprite>(portrait, "Sprite_Icon", "Sprite_HP", "Sprite_HP_Bg", "Sprite_MP", "Sprite_Skill", "Sprite_Icon2");
		StartScenes.Children<UILabel>(portrait, "Label_Level", "Label_ReserveSkill", "lbl_cooltime");
		StartScenes.Children<Transform>(portrait, "FX_ETC_UI_Team_HP_Danger", "FX_ETC_UI_Skill_Button03", "Group_Die");
		portrait.AddComponent<UIButton>();
		portrait.AddComponent<TweenScale>();
		portrait.AddComponent<UIEventTrigger>();
		portrait.AddComponent<SkillButtonNPC>();
		game.prefebSlotPortrait = portrait;
		game.m_gamePanel = gamePanel;
		panel.SetActive(true);
		return gamePanel;
	}

	/// <summary>
	/// A dungeon stage: one script trigger that brings the enemy out at the start and clears the
	/// stage when it falls.
	/// </summary>
	internal static DummyEntity StartDungeon(int enemyTableID, string triggerName = "Trigger_01", string dummyName = "Enemy_01")
	{
		StartBattle(eGAMEMODE.Dungeon);
		return StageTrigger(enemyTableID, triggerName, dummyName);
	}

	/// <summary>The stage's script trigger of a dungeon scene, as above.</summary>
	internal static DummyEntity StageTrigger(int enemyTableID, string triggerName = "Trigger_01", string dummyName = "Enemy_01")
	{
		GameObject triggers = new GameObject("ScriptTriggerManager");
		triggers.AddComponent<ScriptTriggerManager>();
		GameObject triggerObject = new GameObject(triggerName);
		triggerObject.transform.parent = triggers.transform;
		GameObject dummyObject = new GameObject(dummyName);
		dummyObject.transform.parent = triggerObject.transform;
		dummyObject.transform.position = new Vector3(0f, 0f, 8f);
		DummyEntity dummy = dummyObject.AddComponent<DummyEntity>();
		dummy.tableID = enemyTableID;
		ScriptTrigger trigger = triggerObject.AddComponent<ScriptTrigger>();
		trigger._ConditionType._ConStageStart.__bUsed = true;
		trigger._ActionType._ActActiveObject.__bUsed = true;
		trigger._ActionType._ActActiveObject.__ObjectList = new[] { dummyObject };
		trigger._ActionType._ActClearGame.__bUsed = true;
		trigger._ActionType._ActClearGame.__dummyEntity = dummy;
		return dummy;
	}

	static Entity Troop(GameManager game)
	{
		return game.gameNPCInfoList[0].entity;
	}

	[Fact]
	public void HeroAndTroopDefeatTheEnemyByThemselvesAndTheStageIsCleared()
	{
		RecvGlobalValue.hero_exp = 0;
		DummyEntity enemy = StartDungeon(GOBLIN);
		GameManager game = GameManager.instance;

		Assert.True(EngineLoop.RunUntil(() => game.clearDunjeonTime, 1800));
		Entity hero = game.player, troop = Troop(game), goblin = enemy.entity;
		Assert.True(goblin.IsDead);
		Assert.True(hero.IsAlive && troop.IsAlive);
		Assert.True(hero.hp + troop.hp < hero.MaxHP + troop.MaxHP);
		Assert.True(game.m_bIsDungeonClear);
		Assert.Equal(3, game.m_iGetStarCount);
		Assert.Equal(GameManager.eFirstClearFlag.FirstClear, GameManager.eFirstClearFlag_);

		// After the clear wait the stage's end is reported and the server's answer taken in.
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.hero_exp == 50, 300));
		Assert.False(GameManager.g_bGameStart);
		Assert.Matches("Packet_EndDungeon .*\"STAGE\":1,\"GIVEUP\":0}", m_log.ToString());
	}

	[Fact]
	public void AClearPastTheThreeStarTimeButWithinTheTwoStarTimeGetsTwoStars()
	{
		StartDungeon(GOBLIN);
		GameManager game = GameManager.instance;
		Assert.True(EngineLoop.RunUntil(() => GameManager.g_bGameStart, 60));

		// A frame of 125 s: past stage 1's 3-star time (120 s), within its 2-star time (150 s).
		EngineLoop.Step(125f);
		Assert.True(EngineLoop.RunUntil(() => game.clearDunjeonTime, 1800));
		Assert.True(game.m_bIsDungeonClear);
		Assert.InRange(game.ElapsedTime, 125f, 150f);
		Assert.Equal(2, game.m_iGetStarCount);
	}

	[Fact]
	public void WhenTheHeroFallsHisTroopFallsWithHimAndTheStageFails()
	{
		DummyEntity enemy = StartDungeon(OGRE);
		GameManager game = GameManager.instance;

		Assert.True(EngineLoop.RunUntil(() => game.clearDunjeonTime, 1800));
		Assert.True(game.player.IsDead);
		Assert.True(Troop(game).IsDead);
		Assert.True(enemy.entity.IsAlive);
		Assert.False(game.m_bIsDungeonClear);
		Assert.Equal(0, game.m_iGetStarCount);
		Assert.Equal(GameManager.eFirstClearFlag.None, GameManager.eFirstClearFlag_);

		// A failed stage ends the game without reporting a clear.
		Assert.True(EngineLoop.RunUntil(() => !GameManager.g_bGameStart, 300));
		EngineLoop.Run(30);
		Assert.DoesNotContain("Packet_EndDungeon", m_log.ToString());
	}

	static float Cut(int attack, Entity defender)
	{
		float defence = defender.GetDefensePoint(AttackDefenseType.Physical);
		return attack * (1f - defence / (defence + 100f));
	}

	[Fact]
	public void AHitIsCutByTheDefenceAndACriticalHitMultipliesIt()
	{
		DummyEntity enemy = StartDungeon(OGRE);
		GameManager game = GameManager.instance;
		Assert.True(EngineLoop.RunUntil(() => enemy.entity != null && enemy.entity.IsAlive, 60));
		Entity hero = game.player, ogre = enemy.entity;

		// attack * (1 - defence / (defence + 100)), times 0.8 to 1.2; no attacker, no critical.
		float hp = ogre.hp;
		ogre.DoDamage(new Entity.DoDamageInfo(null, AttackDefenseType.Physical, 30));
		float cut = Cut(30, ogre);
		Assert.InRange(hp - ogre.hp, (int)(cut * 0.8f), (int)(cut * 1.2f));

		// The ogre's critical chance is 1: its hit on the hero is 1.5 times as hard.
		hp = hero.hp;
		hero.DoDamage(new Entity.DoDamageInfo(ogre, AttackDefenseType.Physical, ogre.NormalAttackPoint));
		cut = Cut(ogre.NormalAttackPoint, hero) * 1.5f;
		Assert.InRange(hp - hero.hp, (int)(cut * 0.8f), (int)(cut * 1.2f));
	}

	[Fact]
	public void AHitInAStageWithNoStageTableSetStillLands()
	{
		DummyEntity enemy = StartDungeon(OGRE);
		Assert.True(EngineLoop.RunUntil(() => enemy.entity != null && enemy.entity.IsAlive, 60));
		RecvGlobalValue.g_kStartDungeonTable = null;

		float hp = enemy.entity.hp;
		enemy.entity.DoDamage(new Entity.DoDamageInfo(GameManager.instance.player, AttackDefenseType.Physical, 30));
		Assert.True(enemy.entity.hp < hp);
	}

	[Fact]
	public void ClearingSummonsDestroysTheLiveOnesAfterOneAlreadyGone()
	{
		DummyEntity enemy = StartDungeon(OGRE);
		Assert.True(EngineLoop.RunUntil(() => enemy.entity != null && enemy.entity.IsAlive, 60));
		Entity ogre = enemy.entity;
		ogre.SummonEntity(GOBLIN, 1, 2, 3f);
		EngineLoop.Run(1);
		var summons = GameManager.instance.FindEntities().FindAll(e => e.leader == ogre);
		Assert.Equal(2, summons.Count);

		UnityEngine.Object.DestroyImmediate(summons[0].gameObject);
		ogre.SummonEntityClear();
		Assert.True(summons[1] == null);
	}

	[Fact]
	public void AnAreaFreezeLeavesTheEffectsOfAUnitOutsideItsBox()
	{
		DummyEntity enemy = StartDungeon(OGRE);
		cActUnitFreeze freeze = enemy.transform.parent.GetComponent<ScriptTrigger>()._ActionType._ActUnitFreeze;
		freeze.__bUsed = freeze.m_bEnabel = true;
		freeze.EntityTargets = new[] { enemy };
		freeze.m_collFreezeArea = new GameObject("FreezeArea").AddComponent<BoxCollider>();
		freeze.m_collFreezeArea.transform.position = new Vector3(100f, 0f, 100f);
		Assert.True(EngineLoop.RunUntil(() => enemy.entity != null && enemy.entity.IsAlive, 60));

		Entity ogre = enemy.entity;
		ogre.ApplyEffect(GameManager.instance.player, new Skill(), new EffectInfo { type = EffectType.Stun, kind = EffectInfo.Kind.Duration, effectTime = 10f }, false, true, 1, true, null, ogre);
		Assert.True(ogre.Stun);
		EngineLoop.Run(10);
		Assert.True(ogre.Stun);
	}

	[Fact]
	public void ATroopsReservedSkillFiresWhenInRangeAndItsEffectHitsTheEnemy()
	{
		DummyEntity enemy = StartDungeon(GOBLIN);
		GameManager game = GameManager.instance;
		Assert.True(EngineLoop.RunUntil(() => GameManager.g_bGameStart, 60));
		Entity troop = Troop(game);

		// The troop's portrait button reserves its skill; it fires once the enemy is within reach.
		game.reserveSkillManager.Reservation(troop, null, 0);
		BattleSummary.Info summary = game.battleSummary.getInfo(troop);
		Assert.True(EngineLoop.RunUntil(() => summary.givenDamagePoint > 0f, 300));
		Assert.Equal(1, summary.skillFireCount);
		Assert.False(game.reserveSkillManager.IsReserveEntity(troop));
		Assert.InRange(troop.GetSkillRemainTime(0, false), 4f, 5f);

		// The skill's effect hits for twice the troop's attack, cut by the enemy's defence.
		float cut = Cut(troop.attackPointPhysical * 2, enemy.entity);
		Assert.InRange(summary.givenDamagePoint, cut * 0.8f, cut * 1.2f);
	}
}
