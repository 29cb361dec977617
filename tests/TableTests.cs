/*
 * Checks the loaded game tables. Each test starts a fresh engine, runs the framework's
 * table-loading coroutine to the end, then looks up one known row, or a list built from rows, per
 * table. StartWithTables is the shared set-up, and the tests read the tables only through the
 * framework it returns and the static managers the load fills. One test watches the console while
 * loading and checks the language fallback. One loads under a culture that uses a comma as its
 * decimal separator. One checks how a VIP row's reward columns become a list.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game tables as the start loads them: GameFramework.LoadTable for the selected language.
public class TableTests
{
	/// <summary>A fresh engine with the framework on its object and every table loaded by its coroutine.</summary>
	internal static GameFramework StartWithTables()
	{
		// The reset comes first, so each caller gets a newly created framework whose coroutine
		// loads every table again.
		TestEnv.ResetEngine();
		// This is set before the framework is added, since the load test later expects Korean to
		// be the selected language.
		Application.systemLanguage = SystemLanguage.Korean;
		GameFramework fw = new GameObject("GameFramework").AddComponent<GameFramework>();
		// The language name is read from the global when this line runs, not when the coroutine
		// first steps.
		fw.StartCoroutine(fw.LoadTable(GlobalVersionDefine.g_eSelectLanguage.ToString()));
		// Loading is complete once GetTableLoadingPer reaches 1. RunUntil steps the engine for at
		// most 100 frames and returns false if that never happens, so the set-up fails here rather
		// than in a later lookup.
		Assert.True(EngineLoop.RunUntil(() => fw.GetTableLoadingPer() >= 1f, 100));
		return fw;
	}

	[Fact]
	public void StartLoadsEveryTable_AndAKeyGivesItsRow()
	{
		// Console output goes into a StringWriter during the load and the first string lookup. The
		// finally block restores it even when the set-up assert throws, so later tests still write
		// to the real console.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		GameFramework fw;
		string strOk;
		try
		{
			fw = StartWithTables();
			strOk = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK);
		}
		finally { Console.SetOut(console); }

		// The captured text must not mention "not found" in any letter case, nor contain "Error"
		// with that exact capital letter.
		Assert.DoesNotContain("not found", log.ToString(), StringComparison.OrdinalIgnoreCase);
		Assert.DoesNotContain("Error", log.ToString());

		// The device's language (Korean) has no texts shipped: names, descriptions and strings all come from English.
		Assert.Equal(Language.Korean, GlobalVersionDefine.g_eSelectLanguage);
		Assert.Equal("OK", strOk);
		Assert.Equal("The forest is quiet.", DescriptionTable.GetDescriptionString(9001));

		// Each GetData returns whether the key has a row and hands the row back through its out
		// parameter. A missing key therefore fails the Assert.True before any value is compared.
		Assert.True(fw._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Npc_Default, out GlobalData global)); Assert.Equal(32, global.ValueInt);
		Assert.Equal(0.3f, GameManager.GLOBAL_damageSkill_rate);	// a rate takes the float column
		Assert.True(fw._EffectTable.GetData(1001, out Effect effect)); Assert.Equal(EffectType.PhysicalDamage, Assert.Single(effect.infos).type);
		// Assert.Same requires the skill's first target to hold the very Effect object the effect
		// table gave for 1001, not an equal copy.
		Assert.True(fw._SkillTable.GetData(600000101, out Skill skill)); Assert.Equal("Slash", skill.Name); Assert.Same(effect, skill.targets[0].effect);
		Assert.True(fw._HeroTable.GetData(901000001, out GameDataHero hero)); Assert.Equal("Knight", hero.Name); Assert.Equal(500f, hero.MaxHP);
		// NPC rows are looked up by table ID through GetDataFromTableID rather than GetData.
		Assert.True(fw._NPCTable.GetDataFromTableID(81012, out NPCData npc)); Assert.Equal(2, npc.iGrade); Assert.Equal(902, npc.arr_iTranscendAbillityTableID[0]);
		Assert.True(fw._NpcUniqueTable.GetData(8101, out NpcUniqueData unique)); Assert.Equal(TroopClassType.Attacker, unique.eTroopClassType);
		Assert.True(fw._NpcAbilityTable.GetData(902, out NpcAbilityData ability)); Assert.Equal(1, ability.iCalculType);
		Assert.True(fw._NPCEnchantTabel.GetData(2, out NPCEnchantData enchant)); Assert.Equal(5u, enchant.stonecount[4]);
		// A position row is keyed by two stage names, an entity name and an index, all of which
		// must match.
		Assert.True(fw._NPCPositionTable.GetData("Stage_02", "Stage_02", "Entity1", 0, out NPCPositionData position)); Assert.Equal(3, position.npcLevel);
		Assert.Equal(81013, fw._NPCPositionTable.getStageNpcList("Stage_020")[8101].npcTableID);	// the boss outranks the grade 2 of its kind
		Assert.True(fw._WeaponTable.GetData(101010100, out WeaponData weapon)); Assert.Equal("Iron Sword", weapon.Name); Assert.Equal("A plain sword, good enough to start.", weapon.Caption);
		Assert.True(fw._ArmorTable.GetData(201000100, out ArmorData armor)); Assert.Equal(8, armor.ArmorClassPhysical);
		Assert.True(fw._AccessoryTable.GetData(300010100, out AccessoryData accessory)); Assert.Equal(StatAccessory.statType2, accessory.statType[0]);
		Assert.True(fw._SetTable.GetData(1, out SetData set)); Assert.Equal(TroopClassType.Attacker, set.condition.troopClassType);
		Assert.True(fw._TargetEXPTable.GetData(2, out TargetEXP exp)); Assert.Equal(100u, exp.Exps[1]);
		Assert.True(fw._StageTable.GetData(1, out StageData stage)); Assert.Equal("Forest of Beginnings", stage.CategoryName); Assert.Equal(2, stage.NextDungeon);
		Assert.True(fw._RewardTable.GetData(1, out RewardData reward)); Assert.Equal(81012, reward.npcIDs[0]); Assert.Equal(20, reward.iNpcExp); Assert.Equal(PropertyType.Fire, reward.stageProperty);
		Assert.True(fw._StageRewardTable.GetData(1, out StageRewardData stageReward)); Assert.Equal(100, stageReward.m_iRewardValue);
		Assert.True(fw._StageMissionRewardTable.GetData(100001, out StageMissionRewardData missionReward)); Assert.Equal((uint)CashUseType.Juwel, missionReward.RewardItemTableID[0]);
		Assert.True(fw._StartRewardDataTable.GetData(901000001, out StartRewardData start)); Assert.Equal(101010100, start.dicStartPartsState[PartsType.Weapon_P].iTableID); Assert.Equal(10, start.iStartGarnet);
		Assert.True(fw._CashShopTable.GetData(301, out CashShopData shop)); Assert.Equal(600, shop.count);
		// gachaNpcMap is indexed twice, here by 1 and then by 8101, and that entry's npcDataList
		// must hold exactly one ID, 81012.
		Assert.Equal(81012, Assert.Single(fw._GachaListConverter.gachaNpcMap[1][8101].npcDataList));
		Assert.True(fw._CollectionTable.GetData(1, out CollectionData collection)); Assert.Equal(101010100, collection.itemTableIDs[0]);
		Assert.True(fw._MissionTable.GetData(20101, out MissionData mission)); Assert.Equal(20102, mission.NextMissionID);
		Assert.Equal("bg_forest", fw._CutSceneTable.checkFireCutScene(CutSceneTable.FireCondition.StageClear, 2).commandList[0].commandValue);
		Assert.True(fw._RankTable.GetData(1, out RankData rank)); Assert.Equal(1000, rank.maxValues[9]);
		Assert.True(fw._VIPTable.GetData(1, out VIPData vip)); Assert.Equal(1.5f, vip.FriendPointMultipleValue);
		Assert.True(fw._PVPRewardTable.GetData(1, out RankRewardInfo pvpReward)); Assert.Equal(500, pvpReward.RewardCount);
		Assert.True(fw._WaveTable.GetData(1, out WaveData wave)); Assert.Equal(81012, wave.arr_iNpcTableID[0]);
		Assert.True(fw._WaveRewardTable.GetData(1, out RankRewardInfo waveReward)); Assert.Equal(500, waveReward.RewardCount);
		Assert.True(fw._WaveRecordRewardTable.GetData(10, out RankRewardInfo waveRecord)); Assert.Equal(81012, waveRecord.iTableID);
		Assert.False(fw._WaveRecordRewardTable.GetData(1, out _));	// a wave whose record gives nothing (reward type 0) is left out
		Assert.Equal(GuildBattleRewardRatingResultType.Win, fw._GuildBattleRewardRating.GetDataList()[0].GUILD_BATTLE_REWARD_RATING_RESULT);
		Assert.True(fw._ChallengeModeTable.GetData(1, out ChallengeModeData challenge)); Assert.Equal("PVP", challenge.ChallengeName);
		Assert.True(fw._TreasureBoxTable.GetData(1, out TreasureBoxInfo box)); Assert.Equal(30, box.time);
		// Attendance lookups take the user type as well as the day index; index 0 is the first row
		// of AttendOneDay.
		Assert.True(fw._AttendTable.GetData(0, out AttendTableInfo attend, eAttendType.AttendOneDay)); Assert.Equal("icon_gold", attend.icon);
		Assert.True(fw._AttendTable.GetData(27, out attend, eAttendType.AttendOneDay));	// days are keyed by their place among the rows of one user type
		Assert.True(fw._GrowGuideTable.GetData(1, out GrowGuideData guide)); Assert.Equal("guide_01", guide.ImageName[0]);
		Assert.True(fw._LoadingDisplayTable.GetData(1, out LoadingDisplayData loading)); Assert.Equal("loading_01", loading.ImageName[0]);
		Assert.True(fw._DurationVfxTable.GetData((int)EffectType.Stun, out EffectDurationVfxData vfx)); Assert.Equal("FX_Stun", vfx.durationVfx);
	}

	[Fact]
	public void OnACommaDecimalDevice_DecimalCellsKeepTheirValue()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Only the load runs under de-DE. The culture is restored in finally before the asserts,
		// so they check values that were parsed during loading.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		GameFramework fw;
		try { fw = StartWithTables(); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

		// Every expected value here has a fractional part, which is what a comma-decimal culture
		// can change when text is parsed as a number.
		Assert.True(fw._HeroTable.GetData(901000001, out GameDataHero hero)); Assert.Equal(3.5f, hero.MoveSpeed); Assert.Equal(1.5f, hero.AttackRange);
		Assert.True(fw._NpcUniqueTable.GetData(100001, out NpcUniqueData unique)); Assert.Equal(0.5f, unique.fTargetFindCycle); Assert.Equal(1.5f, unique.fAttackRange);
		Assert.True(fw._NPCTable.GetDataFromTableID(1000011, out NPCData npc)); Assert.Equal(0.05f, npc.fCriticalProbability);
		Assert.Equal(1.5f, fw._NPCPositionTable.getStageNpcList("Stage_020")[8101].scale);
	}

	// A VIP grade keeps the rewards of its five reward columns, in their order.
	[Fact]
	public void VipGrade_ListsTheRewardsOfItsRow()
	{
		GameFramework fw = StartWithTables();
		Assert.True(fw._VIPTable.GetData(2, out VIPData vip));
		Assert.Equal(5, vip.RewardList.Count);
		// RewardList keeps the column order, so index 1 is the row's second reward column: type 2,
		// value 10000.
		Assert.Equal(2, vip.RewardList[1].rewardType); Assert.Equal(10000, vip.RewardList[1].RewardValue);
	}
}
