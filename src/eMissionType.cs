/// <summary>
/// Mission kinds with implicit values counting up from 0 in declared order; inserting a member
/// shifts every later value, while appending just before Max keeps earlier ones.
/// </summary>
public enum eMissionType
{
	/// <summary>
	/// None is 0, the default value of any eMissionType field.
	/// </summary>
	None,
	Mission_Knight_LevelUp,
	Mission_Archer_LevelUp,
	Mission_Mage_LevelUp,
	Mission_Get_Gold,
	Mission_Try_PVP,
	Mission_Complete_Dungeon,
	Mission_Complete_SpDungeon,
	Mission_Get_FirstGrade_Troop,
	Mission_Get_SecondGrade_Troop,
	Mission_Get_ThirdGrade_Troop,
	Mission_Get_ForthGrade_Troop,
	Mission_Get_FifthGrade_Troop,
	Mission_Get_SixthGrade_Troop,
	Mission_Get_SeventhGrade_Troop,
	Mission_Try_Gacha_Use_FriendShip,
	Mission_Try_Gacha_Use_Garnet,
	Mission_Send_FriendShip,
	Mission_Get_NoAttr_Troop,
	Mission_Get_Fire_Troop,
	Mission_Get_Warter_Troop,
	Mission_Get_Wind_Troop,
	Mission_Get_Dark_Troop,
	Mission_Try_Troop_Enchant,
	Mission_Troop_2Level_Skill_Levelup,
	Mission_Troop_3Level_Skill_Levelup,
	Mission_Troop_4Level_Skill_Levelup,
	Mission_Troop_5Level_Skill_Levelup,
	Mission_PVP_Score,
	Mission_Kill_Monster,
	Mission_Get_30Level_Troop,
	Mission_Write_GuildBoard,
	Mission_GuildWar_Start,
	Mission_GuildMember_SendHeart,
	Mission_GuildWar_Win,
	Mission_GuildWar_Lose,
	/// <summary>
	/// Grade members run FirstGrade 8 to SeventhGrade 14, but EighthGrade is 36, so FirstGrade plus
	/// 7 gives Mission_Try_Gacha_Use_FriendShip, not EighthGrade.
	/// </summary>
	Mission_Get_EighthGrade_Troop,
	Mission_Tutorial,
	Mission_Sns_connection,
	Mission_CompleteDungeonState,
	Mission_GuildCreateOrJoin,
	Mission_DailyMissionClear,
	Mission_WaveDungeonPlayCount,
	Mission_WeeklyMissionClear,
	Mission_NpcUpgradeCount,
	Mission_NpcSkillLevelUpCount,
	Mission_NpcEvolutionCount,
	Mission_BossKillCount,
	Mission_QuestMissionComplete,
	Mission_GetGearItem,
	Mission_Compose,
	Mission_LevelExpand,
	Mission_FriendSummon,
	Mission_FriendInvite,
	Mission_TreasureOpen,
	Mission_GetSoldier,
	Mission_GuildDonate,
	Mission_GuildDungeon,
	Mission_GuildAttendance,
	Mission_MonthlyMissionClear,
	/// <summary>
	/// Max is 60, one past Mission_MonthlyMissionClear at 59, so it equals the number of members
	/// before it.
	/// </summary>
	Max
}
