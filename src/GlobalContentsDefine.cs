/*
 * Assigns a fixed integer key to each global setting, from GLOBAL_None at 0 up to
 * GLCD_COLL_NPC1_ENCHANT at 430 with no gap in that range, then adds three aliases that reuse
 * earlier values and closes with GLOBAL_Max at 438. Related settings sit in runs ordered by grade,
 * level, day or index, so a key can be computed as a base plus an offset. Every member has an
 * explicit value, so moving a line leaves its key unchanged. A member added without a value would
 * take the previous member's value plus one and could collide with an existing key.
 */
using UnityEngine;

public enum GlobalContentsDefine
{
    /// <summary>
    /// Because this is 0, it is the value of default(GlobalContentsDefine), so an enum field that
    /// was never assigned reads as GLOBAL_None and not as a real setting.
    /// </summary>
    GLOBAL_None                                 = 0,
    GLOBAL_StartLifeCount = 1,
    /// <summary>
    /// The two area bonus factors sit at 2 and 3, so factor n is key 1 + n.
    /// </summary>
    GLOBAL_AreaBonusFact1 = 2,
    GLOBAL_AreaBonusFact2 = 3,
    GLOBAL_EnchantMaxDice = 4,
    GLOBAL_EnchantSuccessCount = 5,
    /// <summary>
    /// The four level upgrade keys run 6 to 9, so upgrade n is key 5 + n; GLOBAL_LevelUpgrade3 is 5
    /// + 3 = 8.
    /// </summary>
    GLOBAL_LevelUpgrade1 = 6,
    GLOBAL_LevelUpgrade2 = 7,
    GLOBAL_LevelUpgrade3 = 8,
    GLOBAL_LevelUpgrade4 = 9,
    /// <summary>
    /// Two parallel runs of three tiers follow: the plain, Great and Excellent UseExpPer keys at 10
    /// to 12, and the matching SuccessPer keys at 13 to 15. A tier's success key is therefore its
    /// exp key plus 3; for Great, 11 + 3 = 14.
    /// </summary>
    GLOBAL_LevelUpgrade_UseExpPer = 10,
    GLOBAL_LevelUpgrade_Great_UseExpPer = 11,
    GLOBAL_LevelUpgrade_Excellent_UseExpPer = 12,
    GLOBAL_LevelUpgrade_SuccessPer = 13,
    GLOBAL_LevelUpgrade_Great_SuccessPer = 14,
    GLOBAL_LevelUpgrade_Excellent_SuccessPer = 15,
    /// <summary>
    /// Grades one to eight run 16 to 23, so grade g is key 15 + g; grade 5 gives 20,
    /// GLOBAL_FifthGrade_BasicExp.
    /// </summary>
    GLOBAL_FirstGrade_BasicExp = 16,
    GLOBAL_SecondGrade_BasicExp = 17,
    GLOBAL_ThirdGrade_BasicExp = 18,
    GLOBAL_ForthGrade_BasicExp = 19,
    GLOBAL_FifthGrade_BasicExp = 20,
    GLOBAL_SixthGrade_BasicExp = 21,
    GLOBAL_SeventhGrade_BasicExp = 22,
    GLOBAL_EighthGrade_BasicExp = 23,
    /// <summary>
    /// The skill chance keys form four blocks of eight, one block for each skill level from 2 to 5,
    /// ordered by grade inside each block. Level L and grade g therefore give key 8 * L + 7 + g.
    /// Level 4, grade 3 gives 32 + 7 + 3 = 42, GLOBAL_ThirdGrade_4Level_SkillPer, and level 5,
    /// grade 8 gives 55, the last key of the run.
    /// </summary>
    GLOBAL_FirstGrade_2Level_SkillPer = 24,
    GLOBAL_SecondGrade_2Level_SkillPer = 25,
    GLOBAL_ThirdGrade_2Level_SkillPer = 26,
    GLOBAL_ForthGrade_2Level_SkillPer = 27,
    GLOBAL_FifthGrade_2Level_SkillPer = 28,
    GLOBAL_SixthGrade_2Level_SkillPer = 29,
    GLOBAL_SeventhGrade_2Level_SkillPer = 30,
    GLOBAL_EighthGrade_2Level_SkillPer = 31,
    GLOBAL_FirstGrade_3Level_SkillPer = 32,
    GLOBAL_SecondGrade_3Level_SkillPer = 33,
    GLOBAL_ThirdGrade_3Level_SkillPer = 34,
    GLOBAL_ForthGrade_3Level_SkillPer = 35,
    GLOBAL_FifthGrade_3Level_SkillPer = 36,
    GLOBAL_SixthGrade_3Level_SkillPer = 37,
    GLOBAL_SeventhGrade_3Level_SkillPer = 38,
    GLOBAL_EightGrade_3Level_SkillPer = 39,
    GLOBAL_FirstGrade_4Level_SkillPer = 40,
    GLOBAL_SecondGrade_4Level_SkillPer = 41,
    GLOBAL_ThirdGrade_4Level_SkillPer = 42,
    GLOBAL_ForthGrade_4Level_SkillPer = 43,
    GLOBAL_FifthGrade_4Level_SkillPer = 44,
    GLOBAL_SixthGrade_4Level_SkillPer = 45,
    GLOBAL_SeventhGrade_4Level_SkillPer = 46,
    GLOBAL_EightGrade_4Level_SkillPer = 47,
    GLOBAL_FirstGrade_5Level_SkillPer = 48,
    GLOBAL_SecondGrade_5Level_SkillPer = 49,
    GLOBAL_ThirdGrade_5Level_SkillPer = 50,
    GLOBAL_ForthGrade_5Level_SkillPer = 51,
    GLOBAL_FifthGrade_5Level_SkillPer = 52,
    GLOBAL_SixthGrade_5Level_SkillPer = 53,
    GLOBAL_SeventhGrade_5Level_SkillPer = 54,
    GLOBAL_EightGrade_5Level_SkillPer = 55,
    GLOBAL_FirstLevelExtension_SuccessPer = 56,
    GLOBAL_SecondLevelExtension_SuccessPer = 57,
    GLOBAL_ThirdLevelExtension_SuccessPer = 58,
    GLOBAL_ForthLevelExtension_SuccessPer = 59,
    /// <summary>
    /// The unit cap at 60 sits just before the grade caps, which run 61 to 68, so the cap for grade
    /// g is key 60 + g.
    /// </summary>
    GLOBAL_Unit_MaxLevel = 60,
    GLOBAL_FirstGrade_MaxLevel = 61,
    GLOBAL_SecondGrade_MaxLevel = 62,
    GLOBAL_ThirdGrade_MaxLevel = 63,
    GLOBAL_ForthGrade_MaxLevel = 64,
    GLOBAL_FifthGrade_MaxLevel = 65,
    GLOBAL_SixthGrade_MaxLevel = 66,
    GLOBAL_SeventhGrade_MaxLevel = 67,
    GLOBAL_EighthGrade_MaxLevel = 68,
    GLOBAL_Item_PropertySet_Cost = 69,
    GLOBAL_ConsumeItemID1 = 70,
    GLOBAL_ConsumeItemID2 = 71,
    GLOBAL_ConsumeItemID3 = 72,
    GLOBAL_ConsumeItemID4 = 73,
    GLOBAL_Item_Default = 74,
    GLOBAL_Item_Max = 75,
    GLOBAL_Npc_Default = 76,
    GLOBAL_Npc_Max = 77,
    GLOBAL_PartyCost_Max = 78,
    GLOBAL_Add_Life_Time = 79,
    GLOBAL_Second_CreateClass_Gold = 80,
    GLOBAL_Third_CreateClass_Gold = 81,
    /// <summary>
    /// The normal run (82 to 89) and the boss run (90 to 97) are eight apart, so for the same grade
    /// the boss key is the normal key plus 8; grade 3 gives 84 and 92.
    /// </summary>
    GLOBAL_ValueFactor_Normal1 = 82,
    GLOBAL_ValueFactor_Normal2 = 83,
    GLOBAL_ValueFactor_Normal3 = 84,
    GLOBAL_ValueFactor_Normal4 = 85,
    GLOBAL_ValueFactor_Normal5 = 86,
    GLOBAL_ValueFactor_Normal6 = 87,
    GLOBAL_ValueFactor_Normal7 = 88,
    GLOBAL_ValueFactor_Normal8 = 89,
    GLOBAL_ValueFactor_Boss1 = 90,
    GLOBAL_ValueFactor_Boss2 = 91,
    GLOBAL_ValueFactor_Boss3 = 92,
    GLOBAL_ValueFactor_Boss4 = 93,
    GLOBAL_ValueFactor_Boss5 = 94,
    GLOBAL_ValueFactor_Boss6 = 95,
    GLOBAL_ValueFactor_Boss7 = 96,
    GLOBAL_ValueFactor_Boss8 = 97,
    GLOBAL_GuildCreate_MinLevel = 98,
    GLOBAL_GuildCreate_MinGold = 99,
    GLOBAL_GuildCreate_MaxMemberCount = 100,
    GLOBAL_Hero_MaxLevel = 101,
    GLOBAL_NpcEnchant_ItemTableID_None = 102,
    /// <summary>
    /// The required item counts (103 to 107), enchant success ratios (108 to 112) and ability
    /// ratios (128 to 132) each go from 1 to 5, so step n gives keys 102 + n, 107 + n and 127 + n.
    /// For example, step 2 maps to 104, 109 and 129.
    /// </summary>
    GLOBAL_NpcEnchant_RequireItemCount1 = 103,
    GLOBAL_NpcEnchant_RequireItemCount2 = 104,
    GLOBAL_NpcEnchant_RequireItemCount3 = 105,
    GLOBAL_NpcEnchant_RequireItemCount4 = 106,
    GLOBAL_NpcEnchant_RequireItemCount5 = 107,
    GLOBAL_NpcEnchant_SuccessRatio_Enchant1 = 108,
    GLOBAL_NpcEnchant_SuccessRatio_Enchant2 = 109,
    GLOBAL_NpcEnchant_SuccessRatio_Enchant3 = 110,
    GLOBAL_NpcEnchant_SuccessRatio_Enchant4 = 111,
    GLOBAL_NpcEnchant_SuccessRatio_Enchant5 = 112,
    /// <summary>
    /// Grade success ratios one to eight run 113 to 120, so grade g is key 112 + g.
    /// </summary>
    GLOBAL_NpcEnchant_SuccessRatio_Grade1 = 113,
    GLOBAL_NpcEnchant_SuccessRatio_Grade2 = 114,
    GLOBAL_NpcEnchant_SuccessRatio_Grade3 = 115,
    GLOBAL_NpcEnchant_SuccessRatio_Grade4 = 116,
    GLOBAL_NpcEnchant_SuccessRatio_Grade5 = 117,
    GLOBAL_NpcEnchant_SuccessRatio_Grade6 = 118,
    GLOBAL_NpcEnchant_SuccessRatio_Grade7 = 119,
    GLOBAL_NpcEnchant_SuccessRatio_Grade8 = 120,
    GLOBAL_SpecialDungeon_Life = 121,
    GLOBAL_NpcCollection_Reward = 122,
    /// <summary>
    /// The per-stage lives run 123 to 127, one slot after GLOBAL_SpecialDungeon_Life at 121,
    /// because GLOBAL_NpcCollection_Reward takes 122; stage s is key 122 + s.
    /// </summary>
    GLOBAL_SpecialDungeon_Stage1_Life = 123,
    GLOBAL_SpecialDungeon_Stage2_Life = 124,
    GLOBAL_SpecialDungeon_Stage3_Life = 125,
    GLOBAL_SpecialDungeon_Stage4_Life = 126,
    GLOBAL_SpecialDungeon_Stage5_Life = 127,
    GLOBAL_NpcEnchant_AbilityRatio_Enchant1 = 128,
    GLOBAL_NpcEnchant_AbilityRatio_Enchant2 = 129,
    GLOBAL_NpcEnchant_AbilityRatio_Enchant3 = 130,
    GLOBAL_NpcEnchant_AbilityRatio_Enchant4 = 131,
    GLOBAL_NpcEnchant_AbilityRatio_Enchant5 = 132,
    GLOBAL_FriendShip_Point_Max = 133,
    GLOBAL_GameFriend_Count_Max = 134,
    GLOBAL_GameFriend_DailyDelete_Max = 135,
    GLOBAL_KakaoInvite_Revive_Count_Max = 136,
    GLOBAL_AgreeWait_Count_Max = 137,
    GLOBAL_GuildWar_Group_GuildCount_Max = 138,
    GLOBAL_Pester_Request_Daily_SendCount_Max = 139,
    GLOBAL_Pester_Wait_Count_Max = 140,
    /// <summary>
    /// Fourteen attendance days run 141 to 154, so day d is key 140 + d; the seventh day is 147.
    /// </summary>
    GLOBAL_Attendance_First_Day = 141,
    GLOBAL_Attendance_Second_Day = 142,
    GLOBAL_Attendance_Third_Day = 143,
    GLOBAL_Attendance_Forth_Day = 144,
    GLOBAL_Attendance_Fifth_Day = 145,
    GLOBAL_Attendance_Sixth_Day = 146,
    GLOBAL_Attendance_Seventh_Day = 147,
    GLOBAL_Attendance_Eighth_Day = 148,
    GLOBAL_Attendance_Nineth_Day = 149,
    GLOBAL_Attendance_Tenth_Day = 150,
    GLOBAL_Attendance_Eleventh_Day = 151,
    GLOBAL_Attendance_Twelfth_Day = 152,
    GLOBAL_Attendance_Thirteenth_Day = 153,
    GLOBAL_Attendance_Fourteenth_Day = 154,
    /// <summary>
    /// Targets One to Five run 155 to 159, so target n is key 154 + n.
    /// </summary>
    GLOBAL_FirstGrade_Enchant_To_One = 155,
    GLOBAL_FirstGrade_Enchant_To_Two = 156,
    GLOBAL_FirstGrade_Enchant_To_Three = 157,
    GLOBAL_FirstGrade_Enchant_To_Four = 158,
    GLOBAL_FirstGrade_Enchant_To_Five = 159,
    /// <summary>
    /// Power values for grades one to eight run 160 to 167, so grade g is key 159 + g.
    /// </summary>
    GLOBAL_FirstGrade_Enchant_Power_Value = 160,
    GLOBAL_SecondGrade_Enchant_Power_Value = 161,
    GLOBAL_ThirdGrade_Enchant_Power_Value = 162,
    GLOBAL_FourthGrade_Enchant_Power_Value = 163,
    GLOBAL_FifthGrade_Enchant_Power_Value = 164,
    GLOBAL_SixthGrade_Enchant_Power_Value = 165,
    GLOBAL_SeventhGrade_Enchant_Power_Value = 166,
    GLOBAL_EighthGrade_Enchant_Power_Value = 167,
    GLOBAL_Reward_Kakao_Invite_10 = 168,
    GLOBAL_Reward_Kakao_Invite_20 = 169,
    GLOBAL_Reward_Kakao_Invite_30 = 170,
    GLOBAL_Reward_Kakao_Invite_40 = 171,
    /// <summary>
    /// The GiftPlease suffixes 3, 5 and 10 do not step evenly, so these three keys at 172 to 174
    /// must be picked by name and cannot be computed from a suffix.
    /// </summary>
    GLOBAL_Reward_GiftPlease_3 = 172,
    GLOBAL_Reward_GiftPlease_5 = 173,
    GLOBAL_Reward_GiftPlease_10 = 174,
    GLOBAL_Reward_GuildWar = 175,
    GLOBAL_Gacha_BossCount = 176,
    GLOBAL_FriendPoint_WaitTime = 177,
    GLOBAL_GiftPlease_WaitTime = 178,
    GLOBAL_FriendPoint_SendPoint = 179,
    GLOBAL_FriendPoint_DungeonHelp = 180,
    GLOBAL_Revival_JuwelCount = 181,
    /// <summary>
    /// The Fire, Water, Wind and Dark table keys sit at 182 to 185, far from
    /// GLOBAL_NpcEnchant_ItemTableID_None at 102, so an element key cannot be found as an offset
    /// from the None key.
    /// </summary>
    GLOBAL_NpcEnchant_ItemTableID_Fire = 182,
    GLOBAL_NpcEnchant_ItemTableID_Water = 183,
    GLOBAL_NpcEnchant_ItemTableID_Wind = 184,
    GLOBAL_NpcEnchant_ItemTableID_Dark = 185,
    GLOBAL_PVP_Win_RewardGold = 186,
    GLOBAL_PVP_Lose_RewardGold = 187,
    GLOBAL_Review_RewardGarnet = 188,
    /// <summary>
    /// Global_PVP_Lift_MaxCount at 191 splits this run by grade. Grades three and four are 189 and
    /// 190 (186 + g), and grades five to eight are 192 to 195 (187 + g), so no single base covers
    /// the whole run.
    /// </summary>
    GLOBAL_Gacha_ThirdGrade_Item_Reward_Gold = 189,
    GLOBAL_Gacha_ForthGrade_Item_Reward_Gold = 190,
    Global_PVP_Lift_MaxCount = 191,
    GLOBAL_Gacha_FifthGrade_Item_Reward_Gold = 192,
    GLOBAL_Gacha_SixthGrade_Item_Reward_Gold = 193,
    GLOBAL_Gacha_SeventhGrade_Item_Reward_Gold = 194,
    GLOBAL_Gacha_EightGrade_Item_Reward_Gold = 195,
    GLOBAL_GuildWar_Win_Reward_CashShopID = 196,
    /// <summary>
    /// Packages one to three sit at 197 to 199 and packages four to six at 206 to 208. The two
    /// halves therefore need different bases: 196 + n and 202 + n.
    /// </summary>
    GLOBAL_Login_Package1_CashShopID = 197,
    GLOBAL_Login_Package2_CashShopID = 198,
    GLOBAL_Login_Package3_CashShopID = 199,
    GLOBAL_SpecialGacha_Pack_CashShopID = 200,
    GLOBAL_SpecialPoint_Pack_CashShopID = 201,
    GLOBAL_NpcEnchant_Pack_CashShopID = 202,
    GLOBAL_NpcGrown_Pack_CashShopID = 203,
    GLOBAL_NormalDungeon_LifePopup_Pack_CashShopID = 204,
    GLOBAL_VipPoint_Oneday_SubValue = 205,
    GLOBAL_Login_Package4_CashShopID = 206,
    GLOBAL_Login_Package5_CashShopID = 207,
    GLOBAL_Login_Package6_CashShopID = 208,
    GLOBAL_NormalDungeon_Pack_CashShopID = 209,
    /// <summary>
    /// Default gear is keyed per class, with weapons at 210 to 212 and armor at 213 to 215, both in
    /// the order Knight, Ranger, Mage. Armor is therefore the weapon key plus 3, and the shield at
    /// 216 exists for Knight alone.
    /// </summary>
    GLOBAL_Default_Weapon_Knight = 210,
    GLOBAL_Default_Weapon_Ranger = 211,
    GLOBAL_Default_Weapon_Mage = 212,
    GLOBAL_Default_Armor_Knight = 213,
    GLOBAL_Default_Armor_Ranger = 214,
    GLOBAL_Default_Armor_Mage = 215,
    GLOBAL_Default_Shield_Knight = 216,
    /// <summary>
    /// Compose prices start at grade two, so grades 2 to 8 run 217 to 223 and grade g is key 215 +
    /// g.
    /// </summary>
    GLOBAL_Compose_Price_Result_SecondGrade = 217,
    GLOBAL_Compose_Price_Result_ThirdGrade = 218,
    GLOBAL_Compose_Price_Result_ForthGrade = 219,
    GLOBAL_Compose_Price_Result_FifthGrade = 220,
    GLOBAL_Compose_Price_Result_SixthGrade = 221,
    GLOBAL_Compose_Price_Result_SeventhGrade = 222,
    GLOBAL_Compose_Price_Result_EighthGrade = 223,
    GLOBAL_SkillUpgrade_RevisionValue_Level_Third = 224,
    GLOBAL_SkillUpgrade_RevisionValue_Level_Fourth = 225,
    GLOBAL_SkillUpgrade_RevisionValue_Level_Fifth = 226,
    GLOBAL_GuildWar_Reward_Gold = 227,
    GLOBAL_GuildWar_Reward_Dagger = 228,
    GLOBAL_GuildWar_Reward_Garnet = 229,
    GLOBAL_GuildWar_Reward_TenDC = 230,
    GLOBAL_GuildWar_Reward_NPCLotto = 231,
    GLOBAL_VIP_FirstGrade_FastBattle_UnLimitItem_Index = 232,
    GLOBAL_LevelUp_Reward_Garnet_Index = 233,
    GLOBAL_Kakao_Invite_Reward_Dagger_Index = 234,
    GLOBAL_Kakao_None_GameUser_Invite_Max_Count = 235,
    /// <summary>
    /// The eight keys run 236 to 243, so suffix n is key 235 + n.
    /// </summary>
    GLOBAL_AllSkill_UpNpc_01 = 236,
    GLOBAL_AllSkill_UpNpc_02 = 237,
    GLOBAL_AllSkill_UpNpc_03 = 238,
    GLOBAL_AllSkill_UpNpc_04 = 239,
    GLOBAL_AllSkill_UpNpc_05 = 240,
    GLOBAL_AllSkill_UpNpc_06 = 241,
    GLOBAL_AllSkill_UpNpc_07 = 242,
    GLOBAL_AllSkill_UpNpc_08 = 243,
    GLOBAL_VIP_PayBack_01 = 244,
    GLOBAL_VIP_PayBack_02 = 245,
    GLOBAL_Gacha_Discount_1 = 246,
    GLOBAL_Gacha_Discount_10 = 247,
    GLOBAL_Add_PVPLife_Time = 248,
    GLOBAL_ServiceOpenNpcGrade = 249,
    GLOBAL_WarnningNpcGrade = 250,
    /// <summary>
    /// IDs 1 and 2 of the first and second free slots sit together at 251 to 254. Each third ID
    /// sits elsewhere, at 311 for First and 399 for Second, so a loop over 251 to 254 does not
    /// reach them.
    /// </summary>
    GLOBAL_First_SlotOpen_Free_NpcID_1 = 251,
    GLOBAL_First_SlotOpen_Free_NpcID_2 = 252,
    GLOBAL_Second_SlotOpen_Free_NpcID_1 = 253,
    GLOBAL_Second_SlotOpen_Free_NpcID_2 = 254,
    GLOBAL_SlotOpen_Free_NpcInventory_Count = 255,
    /// <summary>
    /// The Base, Equal, Upper_Normal, Lower_Normal and Nothing factors run 256 to 260, and the Hard
    /// and VeryHard factors come much later.
    /// </summary>
    GLOBAL_Attribute_Factor_Base = 256,
    GLOBAL_Attribute_Factor_Equal = 257,
    GLOBAL_Attribute_Factor_Upper_Normal = 258,
    GLOBAL_Attribute_Factor_Lower_Normal = 259,
    GLOBAL_Attribute_Factor_Nothing = 260,
    GLOBAL_Theme1_Clear_Reward_Gacha_10 = 261,
    GLOBAL_ThirdGrade_BaseLevel = 262,
    GLOBAL_ForthGrade_BaseLevel = 263,
    GLOBAL_FifthGrade_BaseLevel = 264,
    GLOBAL_SixthGrade_BaseLevel = 265,
    GLOBAL_SeventhGrade_BaseLevel = 266,
    GLOBAL_EighthGrade_BaseLevel = 267,
    GLOBAL_PackSet_CashShopInappset = 268,
    GLOBAL_Pack_Init = 269,
    /// <summary>
    /// Set01 to Set03 run 270 to 272, and the FirstPackSet keys at 427 to 429 keep the same order
    /// 157 higher.
    /// </summary>
    GLOBAL_PackSet_Set01 = 270,
    GLOBAL_PackSet_Set02 = 271,
    GLOBAL_PackSet_Set03 = 272,
    GLOBAL_Wave_Cost = 273,
    GLOBAL_Wave_Revive_Count_Max = 274,
    GLOBAL_Wave_Revive_Cost = 275,
    GLOBAL_not_use_276 = 276,
    GLOBAL_not_use_277 = 277,
    GLOBAL_not_use_278 = 278,
    GLOBAL_not_use_279 = 279,
    GLOBAL_not_use_280 = 280,
    GLOBAL_not_use_281 = 281,
    GLOBAL_EvolutionDungeon_Daily_LifeClearCount = 282,
    GLOBAL_EvolutionDungeon_GarnetCost = 283,
    /// <summary>
    /// Evolution prices cover grades two to six at 284 to 288, so grade g is key 282 + g, and no
    /// key exists past the sixth grade.
    /// </summary>
    GLOBAL_Evolution_Price_Result_SecondGrade = 284,
    GLOBAL_Evolution_Price_Result_ThirdGrade = 285,
    GLOBAL_Evolution_Price_Result_ForthGrade = 286,
    GLOBAL_Evolution_Price_Result_FifthGrade = 287,
    GLOBAL_Evolution_Price_Result_SixthGrade = 288,
    GLOBAL_TroopRank_RevisionValue_HP = 289,
    GLOBAL_TroopRank_RevisionValue_AttackPointPysical = 290,
    GLOBAL_TroopRank_RevisionValue_DeffencePointPysical = 291,
    GLOBAL_TroopRank_RevisionValue_AttackPointMagical = 292,
    GLOBAL_TroopRank_RevisionValue_DeffencePointMagical = 293,
    GLOBAL_TroopRank_RevisionValue_SkillLevel = 294,
    GLOBAL_SKILL_LEVEL_MAX = 295,
    GLOBAL_DEFENDER_FIND_RANGE = 296,
    GLOBAL_FORMATION_RANGE_DIR_LINE_1_TO_2 = 297,
    GLOBAL_FORMATION_RANGE_DIR_LINE_2_TO_3 = 298,
    GLOBAL_FORMATION_RANGE_SIDE = 299,
    GLOBAL_SPECIALDUNGEON_OPEN_LEVEL = 300,
    GLOBAL_PVP_OPEN_LEVEL = 301,
    GLOBAL_GUILDCREATE_OPEN_LEVEL = 302,
    GLOBAL_WAVE_OPEN_LEVEL = 303,
    GLOBAL_INFINITY_TOWER_OPEN_LEVEL = 304,
    GLOBAL_DRAGON_DEMO_OEPN_LEVEL = 305,
    GLOBAL_SIXTH_DEV_OPEN_LEVEL = 306,
    GLOBAL_EFFECT_DOT_INTERVAL_SEC = 307,
    GLOBAL_SKILL_TARGET_FIND_HALF_ANGLE = 308,
    GLOBAL_SKILL_TARGET_FIND_HALF_WIDTH = 309,
    GLOBAL_FRIEND_PARTY_ENABLE_COOLTIME = 310,
    GLOBAL_First_SlotOpen_Free_NpcID_3 = 311,
    /// <summary>
    /// Compose box IDs for grades one to six run 312 to 317, so grade g is key 311 + g.
    /// </summary>
    GLOBAL_GachaBoxID_For_Grade_1_To_Compose = 312,
    GLOBAL_GachaBoxID_For_Grade_2_To_Compose = 313,
    GLOBAL_GachaBoxID_For_Grade_3_To_Compose = 314,
    GLOBAL_GachaBoxID_For_Grade_4_To_Compose = 315,
    GLOBAL_GachaBoxID_For_Grade_5_To_Compose = 316,
    GLOBAL_GachaBoxID_For_Grade_6_To_Compose = 317,
    GLOBAL_TreasureBox_ResetTime = 318,
    GLOBAL_TreasureBox_MaxOpenCountByDay = 319,
    Global_not_use_320 = 320,
    Global_not_use_321 = 321,
    Global_not_use_322 = 322,
    GLOBAL_GlobalCoolTimeSec = 323,
    GLOBAL_SummonFriendActiveTime = 324,
    /// <summary>
    /// The damage random range is a consecutive pair, with the begin key at 325 and the end key one
    /// higher at 326.
    /// </summary>
    GLOBAL_DamageRandomValueRangeBegin = 325,
    GLOBAL_DamageRandomValueRangeEnd = 326,
    /// <summary>
    /// The CUTSCENE_LINKE keys are scattered across 327 to 339, 365, 376 to 380, 402 to 405 and
    /// 420, so they cannot be walked as one range.
    /// </summary>
    GLOBAL_CUTSCENE_LINKE_Gacha = 327,
    GLOBAL_CUTSCENE_LINKE_SpecialShop = 328,
    GLOBAL_CUTSCENE_LINKE_Rebirth = 329,
    GLOBAL_CUTSCENE_LINKE_PanelType_PartyStatus_inDunjeon = 330,
    GLOBAL_CUTSCENE_LINKE_PanelType_PartyStatus = 331,
    GLOBAL_CUTSCENE_LINKE_PanelType_NpcUpgrade = 332,
    GLOBAL_CUTSCENE_LINKE_PanelType_NpcEvolution = 333,
    GLOBAL_CUTSCENE_LINKE_PanelType_NpcEnchant = 334,
    GLOBAL_CUTSCENE_LINKE_PanelType_HeroStatus = 335,
    GLOBAL_CUTSCENE_LINKE_RETRY_DUNJEON_FRIEND_HELP = 336,
    GLOBAL_CUTSCENE_LINKE_RETRY_DUNJEON_LEVELUP_BUFF = 337,
    GLOBAL_CUTSCENE_LINKE_PanelType_Mission = 338,
    GLOBAL_CUTSCENE_LINKE_PanelType_Mail = 339,
    /// <summary>
    /// Twenty-five keys run 340 to 364 as five roles in the order Defender, Attacker, Ranger,
    /// Wizard, Healer, each with five stats in the same order. Counting role r and stat s from 0
    /// gives key 340 + 5 * r + s. Ranger (r = 2) HP (s = 4) gives 340 + 10 + 4 = 354, and Wizard
    /// MagicalAttackPoint gives 340 + 15 + 2 = 357.
    /// </summary>
    GLOBAL_NPC_TroopRankScore_Defender_Add_PysicalAttackPoint = 340,
    GLOBAL_NPC_TroopRankScore_Defender_Add_PysicalDefensePoint = 341,
    GLOBAL_NPC_TroopRankScore_Defender_Add_MagicalAttackPoint = 342,
    GLOBAL_NPC_TroopRankScore_Defender_Add_MagicalDefensePoint = 343,
    GLOBAL_NPC_TroopRankScore_Defender_Add_HP = 344,
    GLOBAL_NPC_TroopRankScore_Attacker_Add_PysicalAttackPoint = 345,
    GLOBAL_NPC_TroopRankScore_Attacker_Add_PysicalDefensePoint = 346,
    GLOBAL_NPC_TroopRankScore_Attacker_Add_MagicalAttackPoint = 347,
    GLOBAL_NPC_TroopRankScore_Attacker_Add_MagicalDefensePoint = 348,
    GLOBAL_NPC_TroopRankScore_Attacker_Add_HP = 349,
    GLOBAL_NPC_TroopRankScore_Ranger_Add_PysicalAttackPoint = 350,
    GLOBAL_NPC_TroopRankScore_Ranger_Add_PysicalDefensePoint = 351,
    GLOBAL_NPC_TroopRankScore_Ranger_Add_MagicalAttackPoint = 352,
    GLOBAL_NPC_TroopRankScore_Ranger_Add_MagicalDefensePoint = 353,
    GLOBAL_NPC_TroopRankScore_Ranger_Add_HP = 354,
    GLOBAL_NPC_TroopRankScore_Wizard_Add_PysicalAttackPoint = 355,
    GLOBAL_NPC_TroopRankScore_Wizard_Add_PysicalDefensePoint = 356,
    GLOBAL_NPC_TroopRankScore_Wizard_Add_MagicalAttackPoint = 357,
    GLOBAL_NPC_TroopRankScore_Wizard_Add_MagicalDefensePoint = 358,
    GLOBAL_NPC_TroopRankScore_Wizard_Add_HP = 359,
    GLOBAL_NPC_TroopRankScore_Healer_Add_PysicalAttackPoint = 360,
    GLOBAL_NPC_TroopRankScore_Healer_Add_PysicalDefensePoint = 361,
    GLOBAL_NPC_TroopRankScore_Healer_Add_MagicalAttackPoint = 362,
    GLOBAL_NPC_TroopRankScore_Healer_Add_MagicalDefensePoint = 363,
    GLOBAL_NPC_TroopRankScore_Healer_Add_HP = 364,
    GLOBAL_CUTSCENE_LINKE_PanelType_SkillLevelUP = 365,
    /// <summary>
    /// Costs for target grades one to eight run 366 to 373, so grade g is key 365 + g.
    /// </summary>
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_1 = 366,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_2 = 367,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_3 = 368,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_4 = 369,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_5 = 370,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_6 = 371,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_7 = 372,
    GLOBAL_NPC_Upgrade_Cost_TargetGrade_8 = 373,
    GLOBAL_Dungeon_Fail_Exp_Ratio = 374,
    GLOBAL_Loading_Image_Count = 375,
    GLOBAL_CUTSCENE_LINKE_Guild = 376,
    GLOBAL_CUTSCENE_LINKE_PVP = 377,
    GLOBAL_CUTSCENE_LINKE_Wave = 378,
    GLOBAL_CUTSCENE_LINKE_SpecialDungeon = 379,
    GLOBAL_CUTSCENE_LINKE_Option_Channeling = 380,
    GLOBAL_ENCHANT_OPEN_STAGE_NO = 381,
    GLOBAL_SKILLUP_OPEN_STAGE_NO = 382,
    GLOBAL_noused_383 = 383,
    GLOBAL_noused_384 = 384,
    GLOBAL_noused_385 = 385,
    GLOBAL_damageSkill_rate = 386,
    GLOBAL_damage_rate = 387,
    GLOBAL_SOULSTONE_REWARD_1 = 388,
    GLOBAL_SOULSTONE_REWARD_2 = 389,
    GLOBAL_SOULSTONE_REWARD_3 = 390,
    GLOBAL_GlobalCoolTimeSecForMob = 391,
    /// <summary>
    /// Costs for target counts one to five run 392 to 396, so count n is key 391 + n.
    /// </summary>
    GLOBAL_NPC_Transcend_Cost_TargetCount_1 = 392,
    GLOBAL_NPC_Transcend_Cost_TargetCount_2 = 393,
    GLOBAL_NPC_Transcend_Cost_TargetCount_3 = 394,
    GLOBAL_NPC_Transcend_Cost_TargetCount_4 = 395,
    GLOBAL_NPC_Transcend_Cost_TargetCount_5 = 396,
    GLOBAL_CUTSCENE_MAX_ONE_NPCLEVEL_ID = 397,
    GLOBAL_CUTSCENE_MAX_MANY_NPCLEVEL_ID = 398,
    GLOBAL_Second_SlotOpen_Free_NpcID_3 = 399,
    GLOBAL_DefaultCriticalRate = 400,
    GLOBAL_Rebirth_MinGrade = 401,
    GLOBAL_CUTSCENE_LINKE_Tutorial = 402,
    GLOBAL_CUTSCENE_LINKE_Event = 403,
    GLOBAL_CUTSCENE_LINKE_Crystal_Normal = 404,
    GLOBAL_CUTSCENE_LINKE_Beginer_Fail = 405,
    GLOBAL_CASH_SHOP_FLAT_RATE_ID = 406,
    GLOBAL_CASH_SHOP_TROOP_INVEN_INCREASE_ID = 407,
    GLOBAL_CASH_SHOP_ITEM_INVEN_INCREASE_ID = 408,
    GLOBAL_BOSS_SUMMON_HP_REMAIN_RATE = 409,
    GLOBAL_TIME_OVER_APPEAR_NPC_TABLE_ID_LEVEL = 410,
    GLOBAL_TIME_OVER_APPEAR_NPC_SCALE = 411,
    GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_1 = 412,
    GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_2 = 413,
    /// <summary>
    /// The Hard and VeryHard factors pair up two by two, Upper before Lower, matching the order of
    /// the Normal pair at 258 and 259.
    /// </summary>
    GLOBAL_Attribute_Factor_Upper_Hard = 414,
    GLOBAL_Attribute_Factor_Lower_Hard = 415,
    GLOBAL_Attribute_Factor_Upper_VeryHard = 416,
    GLOBAL_Attribute_Factor_Lower_VeryHard = 417,
    GLOBAL_ForceOfLight_Gacha_Count = 418,
    GLOBAL_ForceOfLight_ShopID = 419,
    GLOBAL_CUTSCENE_LINKE_Crystal_VeryHard = 420,
    GLOBAL_BattlePoint_Difficulty_grade_easy_value = 421,
    GLOBAL_BattlePoint_Difficulty_grade_normal_value = 422,
    GLOBAL_BattlePoint_Difficulty_grade_hard_value = 423,
    GLOBAL_PackSet_CashShopInappset1 = 424,
    GLOBAL_ForceOfLight_ShopID_FP = 425,
    GLOBAL_ForceOfLight_ShopID_FP_Cnt = 426,
    GLOBAL_FirstPackSet_Set01 = 427,
    GLOBAL_FirstPackSet_Set02 = 428,
    GLOBAL_FirstPackSet_Set03 = 429,
    /// <summary>
    /// Enchant level shown for collection NPCs, one key per grade: grade g is 429 + g.
    /// </summary>
    GLCD_COLL_NPC1_ENCHANT = 430,

    /// <summary>
    /// Bases of runs that callers read as base + grade: grade g of a common NPC is
    /// GLOBAL_ValueFactor_Normal g (81 + g), of a boss GLOBAL_ValueFactor_Boss g (89 + g), and the
    /// base level of grade g is 259 + g.
    /// </summary>
    GLOBAL_COMMON_NPC_GRADE_ADD_PERCENT = 81,
    /// <summary>
    /// Both this key and the one above reuse values that are already named: 81 is
    /// GLOBAL_Third_CreateClass_Gold and 89 is GLOBAL_ValueFactor_Normal8. Because the paired names
    /// are equal, a switch cannot hold both as case labels. Turning the value 89 back into a name
    /// through the Enum methods may return either name.
    /// </summary>
    GLOBAL_BOSS_NPC_GRADE_ADD_PERCENT = 89,
    /// <summary>
    /// 261 is also GLOBAL_Theme1_Clear_Reward_Gacha_10, so a comparison against either name gives
    /// the same result.
    /// </summary>
    GLOBAL_NPC_GARDE_ADD_LEVEL = 261,
    
    /// <summary>
    /// This is one past the last key, 437 (the last grade of GLCD_COLL_NPC1_ENCHANT), so it counts
    /// every slot from 0. Raise it when a key is added.
    /// </summary>
    GLOBAL_Max = 438
}
