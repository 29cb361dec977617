using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using Xunit;

// The rules the game computes from its tables for the lobby, party, dungeon map and growth screens.
public class RulesTests
{
	// The login reply's hero, items and troops joined as the login does (UnitUpdateFromRecvData).
	[Fact]
	public void PlayerData_GivesHeroAndPartyTheirPointsAndSets()
	{
		GameFramework fw = TableTests.StartWithTables();
		RecvGlobalValue.g_iSelectClass = 1;
		RecvGlobalValue.g_iPartyEquipGroupNo = 0;
		RecvGlobalValue.SetRecvCharData(JSONArray.Parse("[{\"user_seq\":1,\"class_no\":1,\"player_id\":901000001,\"skill_id2\":600000101}]"));
		// Worn by class 1: a sword, an armor and a ring (+10% physical attack); a second sword lies in the bag.
		RecvGlobalValue.SetRecvItemData(JSONArray.Parse("[{\"item_seq\":1,\"item_id\":101010100,\"target_class\":1},{\"item_seq\":2,\"item_id\":101010100,\"target_class\":0}," +
			"{\"item_seq\":3,\"item_id\":201000100,\"target_class\":1},{\"item_seq\":4,\"item_id\":300010100,\"target_class\":1}]"));
		// The same grade 2 troop at level 12, enchant 1, one level expansion: in party group 0, and in group 1 only.
		RecvGlobalValue.SetRecvNpcData(JSONArray.Parse("[{\"npc_seq\":1,\"npc_id\":81012,\"npc_level\":12,\"skill_level\":1,\"target_class\":1,\"enchant\":1,\"transcend\":1}," +
			"{\"npc_seq\":2,\"npc_id\":81012,\"npc_level\":12,\"skill_level\":1,\"target_class\":2,\"enchant\":1,\"transcend\":1}]"));
		RecvGlobalValue.UnitUpdateFromRecvData();

		// Knight 30/20/5/10/500 + sword 12 attack, armor 8/4, ring 2 armor and 10%: (46*2 + 30 + 5 + 14 + 500*0.1).
		Assert.Equal(191, GameUtil.GetHeroBattlePoint());
		// Level 1 row 20/10/0/5/300, +9 levels of flat ability (2/1/0/1/30), +2 levels of the 10% expansion row,
		// times 1.2 (grade 2) + 0.1 (enchant 1): 54.6/27.3/0/19.5/819, weighted 1/1/1/1/0.1 for an attacker.
		Assert.Equal(181, GameUtil.GetEquipTroopsTotalScore());
		// The set for one attacker in the party holds the party troop only.
		SynergyInfo synergy = Assert.Single(fw.synergyInfoList);
		Assert.Equal(1u, synergy.setTableID);
		Assert.Equal(1L, Assert.Single(synergy.charList).genericID);
		// The hero's skill slots as the server keeps them: the second one set.
		Assert.Equal(new[] { -1, 600000101 }, fw.PlayerKey.equipSkills);

		// The party panel switches to group 1 (Packet_CharNpcSlot) and recounts the party and its set.
		RecvGlobalValue.g_iPartyEquipGroupNo = 1;
		fw.UpdateSynergyInfo();
		Assert.Equal(2L, Assert.Single(Assert.Single(fw.synergyInfoList).charList).genericID);
		Assert.Equal(1, fw.EquipPartyCount);
	}

	// The party panel lines its eight slots up by slot number before placing a troop: a troop in
	// slot 1 stays there, the empty slots after it.
	[Fact]
	public void PartySlots_KeepTheirTroopFirst()
	{
		TableTests.StartWithTables();
		RecvGlobalValue.g_iPartyEquipGroupNo = 0;
		RecvGlobalValue.SetRecvNpcData(JSONArray.Parse("[{\"npc_seq\":7001,\"npc_id\":81012,\"npc_level\":1,\"target_class\":1}]"));
		CharKey troop = new CharKey { genericID = 7001 };
		List<CharKey> slots = new List<CharKey> { troop, null, null, null, null, null, null, null };
		slots.Sort(GameUtil.SortNpcSlotNo);
		Assert.Same(troop, slots[0]);
		Assert.All(slots.Skip(1), Assert.Null);
	}

	// The dungeon map's stage state from the cleared-stage list of the server.
	[Fact]
	public void ClearingAStage_OpensTheStageItLeadsTo()
	{
		GameFramework fw = TableTests.StartWithTables();
		RecvGlobalValue.SetRecvDungeonData("");
		fw.stageInfoUpdateOpen();
		Assert.False(fw.GetStageInfo(2).bOpen);
		Assert.Equal(1, fw.GetLastStage());

		RecvGlobalValue.SetRecvDungeonData("1|95,2|0");
		fw.stageInfoUpdateOpen();
		Assert.True(fw.GetStageInfo(2).bOpen && fw.GetStageInfo(2).bNew);
		Assert.True(fw.IsNotClearedStage(2));
		Assert.Equal(2, fw.GetLastStage());
		Assert.Equal(1, fw.GetNormalDungeonClearStageCount());
		Assert.Equal(1, fw.GetFirstStageID(1));
	}

	// Level cap, enchant stones and the experience bar of a troop, as the upgrade and enchant panels read them.
	[Fact]
	public void TroopGrowth_FollowsItsGrade()
	{
		GameFramework fw = TableTests.StartWithTables();
		CharKey troop = GameUtil.GetCharkeyInNpcTable(81012, 39, 1);
		Assert.Equal(40, troop.maxLevel);
		Assert.False(GameUtil.IsGradeMaxLevel(troop));
		troop.iLevel = 40;
		Assert.True(GameUtil.IsGradeMaxLevel(troop));

		Assert.Equal(2, GameUtil.CalculateRequireEnchantItemCount(troop));
		// The bag's stones counted by element: two fire stones, none of the others.
		fw.AddsupplyPartsList(300100200).count = 2;
		Assert.Equal(new[] { 0, 2, 0, 0 }, GameUtil.GetEnchantStoneCountMap().Values);
		troop.enchant = 5;
		Assert.Equal(0, GameUtil.CalculateRequireEnchantItemCount(troop));

		Assert.Equal(0.25f, GameUtil.CalculateNPCExpRatio(1, 40, 2, 25));
		Assert.Equal(1f, GameUtil.CalculateNPCExpRatio(40, 40, 2, 0));
	}

	// A finished tutorial is kept on the device per account, so a login whose server flags lack it still has it.
	[Fact]
	public void FinishedTutorial_StaysFinishedForItsAccount()
	{
		TableTests.StartWithTables();
		RecvGlobalValue.g_iUserID = 7;
		RecvGlobalValue.g_tutorial_flag = 0;
		LocalDataUtil.SettingLoad();
		int iSlots = GameUtil.GetEnableNpcEquipMaxCount();
		RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.GetNPCInventory_1);
		Assert.Equal(iSlots + ScrollViewChar.FIRST_LOCK_ID.Length, GameUtil.GetEnableNpcEquipMaxCount());

		RecvGlobalValue.g_iUserID = 8;
		RecvGlobalValue.g_tutorial_flag = 0;
		Assert.False(LocalDataUtil.isLoadingTutorialData);
		LocalDataUtil.SettingLoad();
		Assert.Equal(iSlots, GameUtil.GetEnableNpcEquipMaxCount());

		RecvGlobalValue.g_iUserID = 7;
		RecvGlobalValue.g_tutorial_flag = 0;
		LocalDataUtil.SettingLoad();
		Assert.Equal(iSlots + ScrollViewChar.FIRST_LOCK_ID.Length, GameUtil.GetEnableNpcEquipMaxCount());
	}
}
