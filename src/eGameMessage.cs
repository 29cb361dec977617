/// <summary>
/// Numbers every message entry of the game in one enum with the default int backing, in an unbroken
/// run from 0 to 1309 that MESSAGE_MAX closes at 1310. Nearly every member states its value, but a
/// few take the C# implicit previous-plus-one value, so the written order and the explicit numbers
/// must stay in step. Related entries sit in consecutive runs, so code can reach an entry by adding
/// an offset to the first one, though the offset rule differs from run to run. The compiler accepts
/// two members with the same value, so a misnumbered insertion compiles without warning and quietly
/// makes two names share one key.
/// </summary>
public enum eGameMessage
{
    /// <summary>
    /// MESSAGE_MESSAGEn has the value n − 1 across this run, so MESSAGE_MESSAGE1 is 0 and
    /// MESSAGE_MESSAGE21 is 20. Because MESSAGE_MESSAGE1 is 0, it is also what
    /// default(eGameMessage) gives and what any unassigned eGameMessage field or zero-filled array
    /// slot holds. An uninitialised value therefore reads as this entry rather than standing out as
    /// missing.
    /// </summary>
    MESSAGE_MESSAGE1                                = 0 ,
    MESSAGE_MESSAGE2                                = 1 ,
    MESSAGE_MESSAGE3                                = 2 ,
    MESSAGE_MESSAGE4                                = 3 ,
    MESSAGE_MESSAGE5                                = 4 ,
    MESSAGE_MESSAGE6                                = 5 ,
    MESSAGE_MESSAGE7                                = 6 ,
    MESSAGE_MESSAGE8                                = 7 ,
    MESSAGE_MESSAGE9                                = 8 ,
    MESSAGE_MESSAGE10                               = 9 ,
    MESSAGE_MESSAGE11                               = 10,
    MESSAGE_MESSAGE12                               = 11,
    MESSAGE_MESSAGE13                               = 12,
    MESSAGE_MESSAGE14                               = 13,
    MESSAGE_MESSAGE15                               = 14,
    MESSAGE_MESSAGE16                               = 15,
    MESSAGE_MESSAGE17                               = 16,
    MESSAGE_MESSAGE18                               = 17,
    MESSAGE_MESSAGE19                               = 18,
    MESSAGE_MESSAGE20                               = 19,
    MESSAGE_MESSAGE21                               = 20,
    /// <summary>
    /// MESSAGE_NEW_CONNECT takes 21, the slot right after MESSAGE_MESSAGE21, so the numbered
    /// MESSAGE_MESSAGE run cannot grow in place without renumbering everything that follows.
    /// </summary>
    MESSAGE_NEW_CONNECT                             = 21,
    /// <summary>
    /// MESSAGE_LOADINGn is 22 + n for n from 0 to 5. An index past 5 added to MESSAGE_LOADING0 does
    /// not fail but lands on the next run. For example, 22 + 6 = 28 is MESSAGE_DUNGEONCLEAR.
    /// </summary>
    MESSAGE_LOADING0                                = 22,
    MESSAGE_LOADING1                                = 23,
    MESSAGE_LOADING2                                = 24,
    MESSAGE_LOADING3                                = 25,
    MESSAGE_LOADING4                                = 26,
    MESSAGE_LOADING5                                = 27,
    /// <summary>
    /// The three dungeon result and question entries take 28, 29 and 30, directly after the loading
    /// run and before the strengthen checks.
    /// </summary>
    MESSAGE_DUNGEONCLEAR                            = 28,
    MESSAGE_DUNGEONFAIL                             = 29,
    MESSAGE_DUNGEONQUESTION                         = 30,
    /// <summary>
    /// The strengthen and resource-shortage checks fill 31 to 39. Each YESNO variant happens to sit
    /// one above its plain form (MESSAGE_NOT_ENOUGH_GOLD is 34, MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO
    /// is 35, and likewise 36 and 37). This is only a matter of placement, so a reference by name
    /// is the form that survives reordering.
    /// </summary>
    MESSAGE_STRENGTHEN_TARGET_EMPTY                 = 31,
    MESSAGE_STRENGTHEN_MATERIAL_EMPTY               = 32,
    MESSAGE_STRENGTHEN_IS_MAX_LEVEL                 = 33,
    MESSAGE_NOT_ENOUGH_GOLD                         = 34,
    MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO               = 35,
    MESSAGE_NOT_ENOUGH_JUWEL                        = 36,
    MESSAGE_NOT_ENOUGH_JUWEL_BUY_YESNO              = 37,
    MESSAGE_NOT_ENOUGH_FRIENDPOINT                  = 38,
    MESSAGE_NOT_ENOUGH_NPCINVENTORY                 = 39,
    MESSAGE_SEND_GIFT_NOTSELECTFRIEND               = 40,
    MESSAGE_SEND_GIFT_CHECK                         = 41,
    MESSAGE_SEND_GIFT_COMPLETE                      = 42,
    MESSAGE_UNKNOWN_ERROR                           = 43,
    /// <summary>
    /// Level-expand entries are split. These five take 44 to 48, while MESSAGE_NOT_LEVELEXPAND
    /// through MESSAGE_LEVELEXPAND_ERROR_60 take 983 to 992 and MESSAGE_BALLON_HELP_LEVELEXPAND
    /// takes 996. A range test over one block misses the others.
    /// </summary>
    MESSAGE_LEVELEXPAND_TARGET_EMPTY                = 44,
    MESSAGE_LEVELEXPAND_NOT_ENOUGH_LEVEL            = 45,
    MESSAGE_LEVELEXPAND_NOT_ENOUGH_ITEM             = 46,
    MESSAGE_LEVELEXPAND_IS_MAX_LEVEL                = 47,
    MESSAGE_LEVELEXPAND_FAIL                        = 48,
    /// <summary>
    /// The rebirth checks take 49 to 54. MESSAGE_REBIRTH_NOTENOUTHITEM sits far away at 893, so
    /// these six values do not cover every rebirth entry.
    /// </summary>
    MESSAGE_REBIRTH_TARGET_EMPTY                    = 49,
    MESSAGE_REBIRTH_TARGET_MINGRADE_UNDER           = 50,
    MESSAGE_REBIRTH_IS_DIFFERENT_GRADE              = 51,
    MESSAGE_REBIRTH_IS_NOT_MAX_LEVEL                = 52,
    MESSAGE_REBIRTH_IS_NOT_MAX_ENCHANT              = 53,
    MESSAGE_REBIRTH_IMPOSSIBLE                      = 54,
    /// <summary>
    /// The three NPC enchant entries take 55 to 57. The later enchant-count text
    /// MESSAGE_NPCENCHANTCOUNTMSG is separate, at 587.
    /// </summary>
    MESSAGE_NPCENCHANT_IS_MAX_ENCHANT               = 55,
    MESSAGE_NPCENCHANT_NOT_ENOUGH_ITEM              = 56,
    MESSAGE_NPCENCHANT_FAIL                         = 57,
    /// <summary>
    /// The item enchant entries run without a break from 58 (MESSAGE_ITEMENCHANT_NOT_ENOUGH_GOLD)
    /// to 69 (MESSAGE_ITEMENCHANT_SELECT_ANOTHER_PROPERTY), which is twelve values. Each CONFIRM
    /// entry is followed directly by its SUCCESS entry: 62 then 63, and 64 then 65.
    /// </summary>
    MESSAGE_ITEMENCHANT_NOT_ENOUGH_GOLD             = 58,
    MESSAGE_ITEMENCHANT_START                       = 59,
    MESSAGE_ITEMENCHANT_CANCEL_CONFIRM              = 60,
    MESSAGE_ITEMENCHANT_CANCEL                      = 61,
    MESSAGE_ITEMENCHANT_PROPERTYADD_CONFIRM         = 62,
    MESSAGE_ITEMENCHANT_PROPERTYADD_SUCCESS         = 63,
    MESSAGE_ITEMENCHANT_PROPERTYSET_CONFIRM         = 64,
    MESSAGE_ITEMENCHANT_PROPERTYSET_SUCCESS         = 65,
    MESSAGE_ITEMENCHANT_COMPLETE                    = 66,
    MESSAGE_ITEMENCHANT_IS_MAX_LEVEL                = 67,
    MESSAGE_ITEMENCHANT_SELECT_PROPERTY             = 68,
    MESSAGE_ITEMENCHANT_SELECT_ANOTHER_PROPERTY     = 69,
    MESSAGE_COMMING_SOON                            = 70,
    MESSAGE_SHOP_ITEM_BUY_SUCESS                    = 71,
    MESSAGE_SHOP_CANNOT_EXPAND                      = 72,
    MESSAGE_NOT_ENOUGH_LIFE_BUY_YESNO               = 73,
    /// <summary>
    /// MESSAGE_DONT_SELLn is 73 + n only for n from 1 to 5, giving 74 to 78. MESSAGE_DONT_SELL6 was
    /// placed at 999. Adding 6 to 73 therefore gives 79, which is MESSAGE_SELL_OK1 rather than the
    /// sixth refusal text.
    /// </summary>
    MESSAGE_DONT_SELL1                              = 74,
    MESSAGE_DONT_SELL2                              = 75,
    MESSAGE_DONT_SELL3                              = 76,
    MESSAGE_DONT_SELL4                              = 77,
    MESSAGE_DONT_SELL5                              = 78,
    MESSAGE_SELL_OK1                                = 79,
    /// <summary>
    /// MESSAGE_NOT_ENOUGH_COST at 80 separates MESSAGE_SELL_OK1 (79) from the two sell-check
    /// entries (81 and 82), so the sell-related texts are not one unbroken block.
    /// </summary>
    MESSAGE_NOT_ENOUGH_COST                         = 80,
    MESSAGE_SELL_CHECK                              = 81,
    MESSAGE_SELL_CHECK_PRICE                        = 82,
    MESSAGE_MAIL_GOLD_INFO                          = 83,
    MESSAGE_MAIL_ITEM_INFO                          = 84,
    /// <summary>
    /// MESSAGE_MAIL_INDEXn is 84 + n for n from 1 to 30, giving 85 to 114. An index outside that
    /// range picks a neighbouring text instead of failing. For example, 84 + 0 = 84 is
    /// MESSAGE_MAIL_ITEM_INFO and 84 + 31 = 115 is MESSAGE_MAIL_HAS_NO_MAIL.
    /// </summary>
    MESSAGE_MAIL_INDEX1                             = 85,
    MESSAGE_MAIL_INDEX2                             = 86,
    MESSAGE_MAIL_INDEX3                             = 87,
    MESSAGE_MAIL_INDEX4                             = 88,
    MESSAGE_MAIL_INDEX5                             = 89,
    MESSAGE_MAIL_INDEX6                             = 90,
    MESSAGE_MAIL_INDEX7                             = 91,
    MESSAGE_MAIL_INDEX8                             = 92,
    MESSAGE_MAIL_INDEX9                             = 93,
    MESSAGE_MAIL_INDEX10                            = 94,
    MESSAGE_MAIL_INDEX11                            = 95,
    MESSAGE_MAIL_INDEX12                            = 96,
    MESSAGE_MAIL_INDEX13                            = 97,
    MESSAGE_MAIL_INDEX14                            = 98,
    MESSAGE_MAIL_INDEX15                            = 99,
    MESSAGE_MAIL_INDEX16                            = 100,
    MESSAGE_MAIL_INDEX17                            = 101,
    MESSAGE_MAIL_INDEX18                            = 102,
    MESSAGE_MAIL_INDEX19                            = 103,
    MESSAGE_MAIL_INDEX20                            = 104,
    MESSAGE_MAIL_INDEX21                            = 105,
    MESSAGE_MAIL_INDEX22                            = 106,
    MESSAGE_MAIL_INDEX23                            = 107,
    MESSAGE_MAIL_INDEX24                            = 108,
    MESSAGE_MAIL_INDEX25                            = 109,
    MESSAGE_MAIL_INDEX26                            = 110,
    MESSAGE_MAIL_INDEX27                            = 111,
    MESSAGE_MAIL_INDEX28                            = 112,
    MESSAGE_MAIL_INDEX29                            = 113,
    MESSAGE_MAIL_INDEX30                            = 114,
    /// <summary>
    /// The three mailbox status entries take 115 to 117, just after the thirty indexed mail texts.
    /// MESSAGE_GET_MAIL and MESSAGE_RECIVEPOSTMESSAGE live much later, at 876 and 550.
    /// </summary>
    MESSAGE_MAIL_HAS_NO_MAIL                        = 115,
    MESSAGE_MAIL_MANUALRECEIVE                      = 116,
    MESSAGE_MAIL_CANNOT_RECEIVE_ALL_MAIL            = 117,
    /// <summary>
    /// Friend-related entries are spread across the enum: 118 to 128 here, 285 to 288, 290 to 294,
    /// 481, 533, 598 and 599, 602 to 605, and 967 and 968. No single range holds them all.
    /// </summary>
    MESSAGE_GAMEFRIEND_DELETE                       = 118,
    MESSAGE_GAMEFRIEND_DELETE_COMPLETE              = 119,
    MESSAGE_WAIT_AGREE                              = 120,
    MESSAGE_WAIT_DISAGREE                           = 121,
    MESSAGE_INVITE_COMPLETE                         = 122,
    MESSAGE_INVITE_NOTENOUGHTIME                    = 123,
    MESSAGE_INVITE_FAIL                             = 124,
    MESSAGE_RECOMMEND_INVITE_COMPLETE               = 125,
    MESSAGE_FRIENDSHIP_POINT_SEND                   = 126,
    MESSAGE_FRIENDSHIP_POINT_SEND_NOTYET            = 127,
    MESSAGE_KAKAO_INVITE_COUNT                      = 128,
    /// <summary>
    /// MESSAGE_GUIDE_* keys are not one block. They take 129 to 142 here, then
    /// MESSAGE_GUIDE_STAGE_START and MESSAGE_GUIDE_STAGE_BOSSCAUTION at 199 and 200, and the VIP
    /// revive checks at 535 to 538.
    /// </summary>
    MESSAGE_GUIDE_STAGE_CLEAR                       = 129,
    MESSAGE_GUIDE_STAGE_FAIL                        = 130,
    MESSAGE_GUIDE_ITEM_SUFFLE_INFO                  = 131,
    MESSAGE_GUIDE_ITEM_SELECT_INFO                  = 132,
    MESSAGE_GUIDE_ITEM_INFO                         = 133,
    MESSAGE_GUIDE_NEXTAREA_REWARDINFO               = 134,
    MESSAGE_GUIDE_NEXTAREA_CAUTIONINFO              = 135,
    MESSAGE_GUIDE_STAGE_BOSS_CLEAR                  = 136,
    /// <summary>
    /// The three revive paths each keep their own check, complete and failure entries in a row: the
    /// garnet entries are 137 to 139 and the friend entries are 140 to 142.
    /// </summary>
    MESSAGE_GUIDE_REVIVE_USEGARNET_CHECK            = 137,
    MESSAGE_GUIDE_REVIVE_GARNET_COMPLETE            = 138,
    MESSAGE_GUIDE_REVIVE_GARNET_NOTENOUGH           = 139,
    MESSAGE_GUIDE_REVIVE_FRIEND_REQUEST             = 140,
    MESSAGE_GUIDE_REVIVE_FRIEND_COMPLETE            = 141, 
    MESSAGE_GUIDE_REVIVE_FRIEND_FAIL                = 142, 
    MESSAGE_FRIENDSHIP_POINTTIMER                   = 143, 
    /// <summary>
    /// HUD_TYPE_n is 144 + n for n from 0 to 25 (144 to 169). From HUD_TYPE_27 on, the value is 145
    /// + n, because number 26 uses two slots. For example, HUD_TYPE_51 is 145 + 51 = 196. The later
    /// HUD_TYPE_52 to HUD_TYPE_63 follow neither formula.
    /// </summary>
    HUD_TYPE_0                                      = 144, 
    HUD_TYPE_1                                      = 145, 
    HUD_TYPE_2                                      = 146, 
    HUD_TYPE_3                                      = 147, 
    HUD_TYPE_4                                      = 148, 
    HUD_TYPE_5                                      = 149, 
    HUD_TYPE_6                                      = 150, 
    HUD_TYPE_7                                      = 151, 
    HUD_TYPE_8                                      = 152, 
    HUD_TYPE_9                                      = 153, 
    HUD_TYPE_10                                     = 154, 
    HUD_TYPE_11                                     = 155, 
    HUD_TYPE_12                                     = 156, 
    HUD_TYPE_13                                     = 157, 
    HUD_TYPE_14                                     = 158, 
    HUD_TYPE_15                                     = 159, 
    HUD_TYPE_16                                     = 160, 
    HUD_TYPE_17                                     = 161, 
    HUD_TYPE_18                                     = 162, 
    HUD_TYPE_19                                     = 163, 
    HUD_TYPE_20                                     = 164, 
    HUD_TYPE_21                                     = 165,
    HUD_TYPE_22                                     = 166,
    HUD_TYPE_23                                     = 167,
    HUD_TYPE_24                                     = 168,
    HUD_TYPE_25                                     = 169,
    /// <summary>
    /// Number 26 is split into HUD_TYPE_26_TeamB (170) and HUD_TYPE_26_TeamOther (171), and no
    /// plain HUD_TYPE_26 exists. Anything that builds a HUD key as HUD_TYPE_0 + n must treat 26
    /// separately.
    /// </summary>
    HUD_TYPE_26_TeamB                               = 170,
    HUD_TYPE_26_TeamOther                           = 171,
    /// <summary>
    /// HUD_TYPE_27 is 172, not 171. This is the point from which the HUD offset grows by one
    /// because of the two-slot entry for 26.
    /// </summary>
    HUD_TYPE_27                                     = 172,
    HUD_TYPE_28                                     = 173,
    HUD_TYPE_29                                     = 174,
    HUD_TYPE_30                                     = 175,
    HUD_TYPE_31                                     = 176,
    HUD_TYPE_32                                     = 177,
    HUD_TYPE_33                                     = 178,
    HUD_TYPE_34                                     = 179,
    HUD_TYPE_35                                     = 180,
    HUD_TYPE_36                                     = 181,
    HUD_TYPE_37                                     = 182,
    HUD_TYPE_38                                     = 183,
    HUD_TYPE_39                                     = 184,   
    HUD_TYPE_40                                     = 185,
    HUD_TYPE_41                                     = 186,
    HUD_TYPE_42                                     = 187,
    HUD_TYPE_43                                     = 188,
    HUD_TYPE_44                                     = 189,
    HUD_TYPE_45                                     = 190,    
    HUD_TYPE_46                                     = 191,
    HUD_TYPE_47                                     = 192,
    HUD_TYPE_48                                     = 193,
    HUD_TYPE_49                                     = 194,   
    HUD_TYPE_50                                     = 195,
    HUD_TYPE_51                                     = 196,
    /// <summary>
    /// Right after the last HUD entry in this run (HUD_TYPE_51 at 196), general messages resume at
    /// 197. Anything bounding this HUD run should use HUD_TYPE_51 as its inclusive upper end.
    /// </summary>
    MESSAGE_CANNOT_EQUIP1                           = 197,
    MESSAGE_CANNOT_EQUIP2                           = 198,
    MESSAGE_GUIDE_STAGE_START                       = 199,
    MESSAGE_GUIDE_STAGE_BOSSCAUTION                 = 200,
    /// <summary>
    /// The PVP entries take 201 to 205. Message_PVP_RANKING_RESET keeps its mixed casing as
    /// written, and because C# names are case-sensitive, every reference must use exactly that
    /// spelling.
    /// </summary>
    MESSAGE_PVP_NOTFIND_TARGET                      = 201,
    MESSAGE_PVP_NOTENOUGHT_LIFE                     = 202,
    Message_PVP_RANKING_RESET                       = 203,
    MESSAGE_PVP_REWARD_DESCRIPTION                  = 204,
    MESSAGE_PVP_REWARD_GETGARNET                    = 205,
    /// <summary>
    /// The four option entries take 206 to 209, with both confirmation prompts first (206 and 207)
    /// and both completion texts after (208 and 209). The second of each pair is therefore two
    /// above its prompt, not one.
    /// </summary>
    MESSAGE_OPTION_KAKAO_LOGOUT                     = 206,
    MESSAGE_OPTION_GAME_BREAK                       = 207,
    MESSAGE_OPTION_KAKAO_LOGOUT_COMPLETE            = 208,
    MESSAGE_OPTION_GAME_BREAK_COMPLETE              = 209,
    /// <summary>
    /// Guild creation texts take 210 to 217, and the rest of this guild block continues without a
    /// break up to MESSAGE_GUILD_UPDATE_INVITESUCCESS at 237.
    /// </summary>
    MESSAGE_GUILD_CREATE_NAME_INPUT                 = 210,
    MESSAGE_GUILD_CREATE_NOTENOUGH_DAY              = 211,
    MESSAGE_GUILD_CREATE_STATUS_AGREEWAITING        = 212,
    MESSAGE_GUILD_CREATE_NOTENOUGH_LEVEL            = 213,
    MESSAGE_GUILD_CREATE_NOTENOUGH_GOLD             = 214,
    MESSAGE_GUILD_CREATE_NAMELENGTH_ERROR           = 215,
    MESSAGE_GUILD_CREATE_SAMEGUILDNAME              = 216,
    MESSAGE_GUILD_CREATE_COMPLETE                   = 217,
    MESSAGE_GUILD_JOIN_CHECK                        = 218,
    MESSAGE_GUILD_JOIN_REQUEST_AGREE                = 219,
    MESSAGE_GUILD_JOIN_REQUEST_DISAGREE             = 220,
    MESSAGE_GUILD_FIND_NAME_INPUT                   = 221,
    MESSAGE_GUILD_FIND_NOTFOUND                     = 222,
    MESSAGE_GUILD_MENU_GUILDDESTROY                 = 223,
    MESSAGE_GUILD_MENU_GUILDOUT                     = 224,
    MESSAGE_GUILD_MENU_USER_INVITE_INPUT            = 225,
    MESSAGE_GUILD_MENU_INVITE_NOTFOUND              = 226,
    MESSAGE_GUILD_MENU_DELEGATE_GRADE               = 227,
    MESSAGE_GUILD_MENU_DELEGATE_GUILDMASTERSUB_LIMIT = 228,
    MESSAGE_GUILD_BAN                               = 229,
    MESSAGE_GUILD_LIST_RANKING_NOTICE               = 230,
    MESSAGE_GUILD_LIST_GUILDWAR_NOTICE              = 231,
    MESSAGE_GUILD_NOTICE_LENGTH_ERROR               = 232,
    MESSAGE_GUILD_GUILDINVITE_AGREE                 = 233,
    /// <summary>
    /// MESSAGE_CHANNEL_CHANGE at 238 and the three GLOBAL entries at 239 to 241 end the first guild
    /// block. The guild channel change text is separate, at 842.
    /// </summary>
    MESSAGE_GUILD_GUILDINVITE_DISAGREE              = 234,
    MESSAGE_GUILD_UPDATE_HASGUILD                   = 235,
    MESSAGE_GUILD_UPDATE_MEMBERFULL                 = 236,
    MESSAGE_GUILD_UPDATE_INVITESUCCESS              = 237,
    MESSAGE_CHANNEL_CHANGE                          = 238,
    MESSAGE_GLOBAL_GACHA_GET_MESSAGE                = 239,
    MESSAGE_GLOBAL_COMPOSITION_GET_MESSAGE          = 240,
    MESSAGE_GLOBAL_TROOP_INCHANT_MESSAGE            = 241,
    /// <summary>
    /// MESSAGE_NPC_EQUIP_TOTALCOUNT_OVER (242) and MESSAGE_SHOP_BUYCHECK (243) sit between the
    /// global texts and the guild war run that starts at 244.
    /// </summary>
    MESSAGE_NPC_EQUIP_TOTALCOUNT_OVER               = 242,
    MESSAGE_SHOP_BUYCHECK                           = 243,
    /// <summary>
    /// The guild war entries here take 244 to 250, pause for three party entries, and resume at
    /// 254. A guild war range test from 244 to 265 therefore also covers MESSAGE_GUILD_NO_JOIN and
    /// the three party delegate entries.
    /// </summary>
    MESSAGE_GUILD_WAR_REQUEST_OVER                  = 244,
    MESSAGE_GUILD_WAR_NOTMATCH                      = 245,
    MESSAGE_GUILD_WAR_RUNNING                       = 246,
    MESSAGE_GUILD_WAR_NOTICE                        = 247,
    MESSAGE_GUILD_WAR_NOMATCHTIME                   = 248,
    MESSAGE_GUILD_NO_JOIN                           = 249,
    MESSAGE_GUILD_WAR_START                         = 250,
    /// <summary>
    /// The three party entries at 251 to 253 break the guild war run. MESSAGE_GUILD_WAR_START (250)
    /// and MESSAGE_GUILD_WAR_START_CANCEL (254) are therefore four apart, not adjacent.
    /// </summary>
    MESSAGE_PARTY_DELEGATE_MAINCHAR                 = 251,
    MESSAGE_PARTY_DELEGATE_ALREADY_MAINCHAR         = 252,
    MESSAGE_PARTY_MAINCHAR_DESTROY_CAUTION          = 253,
    MESSAGE_GUILD_WAR_START_CANCEL                  = 254,
    MESSAGE_GUILD_WAR_GAMEEND                       = 255,
    MESSAGE_GUILD_WAR_START_INGAME                  = 256,
    /// <summary>
    /// MESSAGE_GUILD_WAR_INFOn is 256 + n for n from 1 to 9 (257 to 265). One more step, 256 + 10 =
    /// 266, reaches MESSAGE_PARTY_UPGRADE_MAX rather than a tenth info text.
    /// </summary>
    MESSAGE_GUILD_WAR_INFO1                         = 257,
    MESSAGE_GUILD_WAR_INFO2                         = 258,
    MESSAGE_GUILD_WAR_INFO3                         = 259,
    MESSAGE_GUILD_WAR_INFO4                         = 260,
    MESSAGE_GUILD_WAR_INFO5                         = 261,
    MESSAGE_GUILD_WAR_INFO6                         = 262,
    MESSAGE_GUILD_WAR_INFO7                         = 263,
    MESSAGE_GUILD_WAR_INFO8                         = 264,
    MESSAGE_GUILD_WAR_INFO9                         = 265,
    MESSAGE_PARTY_UPGRADE_MAX                       = 266,
    /// <summary>
    /// The first balloon-help run holds eighteen entries, 267 to 284. Further balloon-help keys are
    /// scattered at 581 to 585, 625, 836, 852, 856, 960, 961, 993, 994, 996, 1107, 1114 and 1276,
    /// so they cannot be enumerated as one range.
    /// </summary>
    MESSAGE_BALLON_HELP_KNIFE                       = 267,
    MESSAGE_BALLON_HELP_GOLD                        = 268,
    MESSAGE_BALLON_HELP_JUWLE                       = 269,
    MESSAGE_BALLON_HELP_SPECAILPOINT                = 270,
    MESSAGE_BALLON_HELP_EXP                         = 271,
    MESSAGE_BALLON_HELP_FRIEND                      = 272,
    MESSAGE_BALLON_HELP_HEROSTATUS                  = 273,
    MESSAGE_BALLON_HELP_PARTYSTATUS                 = 274,
    MESSAGE_BALLON_HELP_COLLECTION                  = 275,
    MESSAGE_BALLON_HELP_MISSION_PERIOD              = 276,
    MESSAGE_BALLON_HELP_GUILD                       = 277,
    MESSAGE_BALLON_HELP_MAIL                        = 278,
    MESSAGE_BALLON_HELP_CHATTING                    = 279,
    MESSAGE_BALLON_HELP_PVPINFO                     = 280,
    MESSAGE_BALLON_HELP_DUNGEONLIST                 = 281,
    MESSAGE_BALLON_HELP_DUNGEONPROPERTY             = 282,
    MESSAGE_BALLON_HELP_DUNGEONREADY                = 283,
    MESSAGE_BALLON_HELP_FLATRATE                    = 284,
    /// <summary>
    /// These four friend limit checks take 285 to 288. MESSAGE_PACKET_LOADING follows at 289, just
    /// before the separate friend invitation block that starts at 290.
    /// </summary>
    MESSAGE_FRIEND_GAMEFRIEND_MAX                   = 285,
    MESSAGE_FRIEND_GAMEFRIEND_MAXDELETECOUNT_OVER   = 286,
    MESSAGE_FRIEND_REVIVEMAXCOUNT_OVER              = 287,
    MESSAGE_FRIEND_REVIVE_ENABLECOUNT_ZERO          = 288,  
    
    MESSAGE_PACKET_LOADING                          = 289,    
	
	/// <summary>
	/// The game-friend request entries take 290 to 294, and the gift-request texts that follow take
	/// 296 to 299. MESSAGE_GAME_RESULT_CLEARTIME (295) sits between the two groups.
	/// </summary>
	MESSAGE_GAMEFRIEND_AGREEWAIT_MAX				= 290,
	MESSAGE_GAMEFRIEND_BERORE_SEND					= 291,
	MESSAGE_GAMEFRIEND_GIRFTPLEASE					= 292,
	MESSAGE_GAMEFRIEND_GIRFTPLEASE_TIME_LIMIT		= 293,  
	MESSAGE_KAKAO_DAILY_INVITE_COUNT				= 294,    
	
	MESSAGE_GAME_RESULT_CLEARTIME					= 295,
	
	MESSAGE_GIFTPLEASE_FRIEND_TITLE					= 296,
	MESSAGE_GIFTPLEASE_FRIEND_BTN					= 297,
	MESSAGE_GIFTPLEASE_SENDPUSH_MESSAGE				= 298,
	MESSAGE_GIFTPLEASE_SEND_OVER					= 299,					
	
    /// <summary>
    /// The button labels take 300 and 301, followed by seven shop purchase success texts at 302 to
    /// 308. More shop success entries appear at 470 to 472 and 955.
    /// </summary>
    MESSAGE_BUTTEN_OK                               = 300,
    MESSAGE_BUTTEN_CENCEL                           = 301,
    MESSAGE_SHOP_BUY_SECCES_GOLD                    = 302,
    MESSAGE_SHOP_BUY_SECCES_LIFE                    = 303,
    MESSAGE_SHOP_BUY_SECCES_PARTYCOST               = 304,
    MESSAGE_SHOP_BUY_SECCES_EXPANDNPC               = 305,
    MESSAGE_SHOP_BUY_SECCES_EXPANDITEM              = 306,
    MESSAGE_SHOP_BUY_SECCES_PRESENT                 = 307,
    MESSAGE_SHOP_BUY_SECCES_PACKAGE                 = 308,

    /// <summary>
    /// Tutorial runs differ in their first suffix: most start at _0 (such as GUILD, FRIEND, PVP and
    /// HEROSTATUS), while CHARSELECT, FORCEMAIN and INGAME_CLEAR start at _1. The first value of a
    /// run therefore equals the run base for 0-based runs and base + 1 for 1-based ones. Here
    /// MESSAGE_TUTORIAL_GUILD_n is 309 + n for n from 0 to 5.
    /// </summary>
    MESSAGE_TUTORIAL_GUILD_0                        = 309,
    MESSAGE_TUTORIAL_GUILD_1                        = 310,
    MESSAGE_TUTORIAL_GUILD_2                        = 311,
    MESSAGE_TUTORIAL_GUILD_3                        = 312,
    MESSAGE_TUTORIAL_GUILD_4                        = 313,
    MESSAGE_TUTORIAL_GUILD_5                        = 314,
    /// <summary>
    /// MESSAGE_TUTORIAL_FRIEND_n is 315 + n for n from 0 to 6, and MESSAGE_TUTORIAL_PVP_n directly
    /// after is 322 + n for n from 0 to 6.
    /// </summary>
    MESSAGE_TUTORIAL_FRIEND_0                       = 315,
    MESSAGE_TUTORIAL_FRIEND_1                       = 316,
    MESSAGE_TUTORIAL_FRIEND_2                       = 317,
    MESSAGE_TUTORIAL_FRIEND_3                       = 318,
    MESSAGE_TUTORIAL_FRIEND_4                       = 319,
    MESSAGE_TUTORIAL_FRIEND_5                       = 320,
    MESSAGE_TUTORIAL_FRIEND_6                       = 321,
    MESSAGE_TUTORIAL_PVP_0                          = 322,
    MESSAGE_TUTORIAL_PVP_1                          = 323,
    MESSAGE_TUTORIAL_PVP_2                          = 324,
    MESSAGE_TUTORIAL_PVP_3                          = 325,
    MESSAGE_TUTORIAL_PVP_4                          = 326,
    MESSAGE_TUTORIAL_PVP_5                          = 327,
    MESSAGE_TUTORIAL_PVP_6                          = 328,
    /// <summary>
    /// The two PVP result steps take 329 and 330. MESSAGE_TUTORIAL_HEROSTATUS_n then runs as 331 +
    /// n for n from 0 to 12 (331 to 343).
    /// </summary>
    MESSAGE_TUTORIAL_PVPResult_0                    = 329,
    MESSAGE_TUTORIAL_PVPResult_1                    = 330,
    MESSAGE_TUTORIAL_HEROSTATUS_0                   = 331,
    MESSAGE_TUTORIAL_HEROSTATUS_1                   = 332,
    MESSAGE_TUTORIAL_HEROSTATUS_2                   = 333,
    MESSAGE_TUTORIAL_HEROSTATUS_3                   = 334,
    MESSAGE_TUTORIAL_HEROSTATUS_4                   = 335,
    MESSAGE_TUTORIAL_HEROSTATUS_5                   = 336,
    MESSAGE_TUTORIAL_HEROSTATUS_6                   = 337,
    MESSAGE_TUTORIAL_HEROSTATUS_7                   = 338,
    MESSAGE_TUTORIAL_HEROSTATUS_8                   = 339,
    MESSAGE_TUTORIAL_HEROSTATUS_9                   = 340,
    MESSAGE_TUTORIAL_HEROSTATUS_10                  = 341,
    MESSAGE_TUTORIAL_HEROSTATUS_11                  = 342,
    MESSAGE_TUTORIAL_HEROSTATUS_12                  = 343,
    /// <summary>
    /// MESSAGE_TUTORIAL_COLLECTION_n is 344 + n for n from 0 to 14, and MESSAGE_TUTORIAL_MISSION_n
    /// is 359 + n for n from 0 to 4. Guild board texts interrupt the tutorials afterwards.
    /// </summary>
    MESSAGE_TUTORIAL_COLLECTION_0                   = 344,
    MESSAGE_TUTORIAL_COLLECTION_1                   = 345,
    MESSAGE_TUTORIAL_COLLECTION_2                   = 346,
    MESSAGE_TUTORIAL_COLLECTION_3                   = 347,
    MESSAGE_TUTORIAL_COLLECTION_4                   = 348,
    MESSAGE_TUTORIAL_COLLECTION_5                   = 349,
    MESSAGE_TUTORIAL_COLLECTION_6                   = 350,
    MESSAGE_TUTORIAL_COLLECTION_7                   = 351,
    MESSAGE_TUTORIAL_COLLECTION_8                   = 352,
    MESSAGE_TUTORIAL_COLLECTION_9                   = 353,
    MESSAGE_TUTORIAL_COLLECTION_10                  = 354,
    MESSAGE_TUTORIAL_COLLECTION_11                  = 355,
    MESSAGE_TUTORIAL_COLLECTION_12                  = 356,
    MESSAGE_TUTORIAL_COLLECTION_13                  = 357,
    MESSAGE_TUTORIAL_COLLECTION_14                  = 358,
    MESSAGE_TUTORIAL_MISSION_0                      = 359,
    MESSAGE_TUTORIAL_MISSION_1                      = 360,
    MESSAGE_TUTORIAL_MISSION_2                      = 361,
    MESSAGE_TUTORIAL_MISSION_3                      = 362,
    MESSAGE_TUTORIAL_MISSION_4                      = 363,
    /// <summary>
    /// The guild board entries take 364 to 367, and MESSAGE_GUILD_EDITBOX_DEFAULT_TEXT takes 368.
    /// These five keys separate the mission tutorial from the party status tutorial.
    /// </summary>
    MESSAGE_GUILD_BOARD_WRITE_FAIL                  = 364,
    MESSAGE_GUILD_BOARD_INPUT                       = 365,
    MESSAGE_GUILD_BOARD_INPUT_LENGTH_ERROR          = 366,
    MESSAGE_GUILD_BOARD_DELETE                      = 367,

    MESSAGE_GUILD_EDITBOX_DEFAULT_TEXT              = 368,

    /// <summary>
    /// MESSAGE_TUTORIAL_PARTYSTATUS_n is 369 + n for n from 0 to 22 (369 to 391). A separate
    /// enchant-focused party status tutorial lives at 790 to 795.
    /// </summary>
    MESSAGE_TUTORIAL_PARTYSTATUS_0               = 369,
    MESSAGE_TUTORIAL_PARTYSTATUS_1               = 370,
    MESSAGE_TUTORIAL_PARTYSTATUS_2               = 371,
    MESSAGE_TUTORIAL_PARTYSTATUS_3               = 372,
    MESSAGE_TUTORIAL_PARTYSTATUS_4               = 373,
    MESSAGE_TUTORIAL_PARTYSTATUS_5               = 374,
    MESSAGE_TUTORIAL_PARTYSTATUS_6               = 375,
    MESSAGE_TUTORIAL_PARTYSTATUS_7               = 376,
    MESSAGE_TUTORIAL_PARTYSTATUS_8               = 377,
    MESSAGE_TUTORIAL_PARTYSTATUS_9               = 378,
    MESSAGE_TUTORIAL_PARTYSTATUS_10              = 379,
    MESSAGE_TUTORIAL_PARTYSTATUS_11              = 380,
    MESSAGE_TUTORIAL_PARTYSTATUS_12              = 381,
    MESSAGE_TUTORIAL_PARTYSTATUS_13              = 382,
    MESSAGE_TUTORIAL_PARTYSTATUS_14              = 383,
    MESSAGE_TUTORIAL_PARTYSTATUS_15              = 384,
    MESSAGE_TUTORIAL_PARTYSTATUS_16              = 385,
    MESSAGE_TUTORIAL_PARTYSTATUS_17              = 386,
    MESSAGE_TUTORIAL_PARTYSTATUS_18              = 387,
    MESSAGE_TUTORIAL_PARTYSTATUS_19              = 388,
    MESSAGE_TUTORIAL_PARTYSTATUS_20              = 389,
    MESSAGE_TUTORIAL_PARTYSTATUS_21              = 390,
    MESSAGE_TUTORIAL_PARTYSTATUS_22              = 391,

    /// <summary>
    /// MESSAGE_TUTORIAL_CHARSELECT_n is 391 + n for n from 1 to 7, because this run starts at _1.
    /// No CHARSELECT_0 exists, and 391 + 0 = 391 is MESSAGE_TUTORIAL_PARTYSTATUS_22.
    /// </summary>
    MESSAGE_TUTORIAL_CHARSELECT_1                  = 392,
    MESSAGE_TUTORIAL_CHARSELECT_2                  = 393,
    MESSAGE_TUTORIAL_CHARSELECT_3                  = 394,
    MESSAGE_TUTORIAL_CHARSELECT_4                  = 395,
    MESSAGE_TUTORIAL_CHARSELECT_5                  = 396,
    MESSAGE_TUTORIAL_CHARSELECT_6                  = 397,
    MESSAGE_TUTORIAL_CHARSELECT_7                  = 398,

    /// <summary>
    /// MESSAGE_TUTORIAL_FORCEMAIN_n is also 1-based: it is 398 + n for n from 1 to 11, giving 399
    /// to 409.
    /// </summary>
    MESSAGE_TUTORIAL_FORCEMAIN_1                    = 399,
    MESSAGE_TUTORIAL_FORCEMAIN_2                    = 400,
    MESSAGE_TUTORIAL_FORCEMAIN_3                    = 401,
    MESSAGE_TUTORIAL_FORCEMAIN_4                    = 402,
    MESSAGE_TUTORIAL_FORCEMAIN_5                    = 403,
    MESSAGE_TUTORIAL_FORCEMAIN_6                    = 404,
    MESSAGE_TUTORIAL_FORCEMAIN_7                    = 405,
    MESSAGE_TUTORIAL_FORCEMAIN_8                    = 406,
    MESSAGE_TUTORIAL_FORCEMAIN_9                    = 407,
    MESSAGE_TUTORIAL_FORCEMAIN_10                   = 408,
    MESSAGE_TUTORIAL_FORCEMAIN_11                   = 409,

    /// <summary>
    /// MESSAGE_TUTORIAL_DUNGEONLIST_n is 410 + n for n from 0 to 14. The 1-based
    /// MESSAGE_TUTORIAL_INGAME_CLEAR_n that follows is 424 + n for n from 1 to 7.
    /// </summary>
    MESSAGE_TUTORIAL_DUNGEONLIST_0               = 410,
    MESSAGE_TUTORIAL_DUNGEONLIST_1               = 411,
    MESSAGE_TUTORIAL_DUNGEONLIST_2               = 412,
    MESSAGE_TUTORIAL_DUNGEONLIST_3               = 413,
    MESSAGE_TUTORIAL_DUNGEONLIST_4               = 414,
    MESSAGE_TUTORIAL_DUNGEONLIST_5               = 415,
    MESSAGE_TUTORIAL_DUNGEONLIST_6               = 416,
    MESSAGE_TUTORIAL_DUNGEONLIST_7               = 417,
    MESSAGE_TUTORIAL_DUNGEONLIST_8               = 418,
    MESSAGE_TUTORIAL_DUNGEONLIST_9               = 419,
    MESSAGE_TUTORIAL_DUNGEONLIST_10              = 420,
    MESSAGE_TUTORIAL_DUNGEONLIST_11              = 421,
    MESSAGE_TUTORIAL_DUNGEONLIST_12              = 422,
    MESSAGE_TUTORIAL_DUNGEONLIST_13              = 423,
    MESSAGE_TUTORIAL_DUNGEONLIST_14              = 424,

    MESSAGE_TUTORIAL_INGAME_CLEAR_1                  = 425,
    MESSAGE_TUTORIAL_INGAME_CLEAR_2                  = 426,
    MESSAGE_TUTORIAL_INGAME_CLEAR_3                  = 427,
    MESSAGE_TUTORIAL_INGAME_CLEAR_4                  = 428,
    MESSAGE_TUTORIAL_INGAME_CLEAR_5                  = 429,
    MESSAGE_TUTORIAL_INGAME_CLEAR_6                  = 430,
    MESSAGE_TUTORIAL_INGAME_CLEAR_7                  = 431,
   
   
    /// <summary>
    /// MESSAGE_TUTORIAL_INGAMEWINDOW_n is 432 + n for n from 0 to 24, the longest in-game tutorial
    /// run before the NPC slot runs at 654.
    /// </summary>
    MESSAGE_TUTORIAL_INGAMEWINDOW_0               = 432,
    MESSAGE_TUTORIAL_INGAMEWINDOW_1               = 433,
    MESSAGE_TUTORIAL_INGAMEWINDOW_2               = 434,
    MESSAGE_TUTORIAL_INGAMEWINDOW_3               = 435,
    MESSAGE_TUTORIAL_INGAMEWINDOW_4               = 436,
    MESSAGE_TUTORIAL_INGAMEWINDOW_5               = 437,
    MESSAGE_TUTORIAL_INGAMEWINDOW_6               = 438,
    MESSAGE_TUTORIAL_INGAMEWINDOW_7               = 439,
    MESSAGE_TUTORIAL_INGAMEWINDOW_8               = 440,
    MESSAGE_TUTORIAL_INGAMEWINDOW_9               = 441,
    MESSAGE_TUTORIAL_INGAMEWINDOW_10              = 442,
    MESSAGE_TUTORIAL_INGAMEWINDOW_11              = 443,
    MESSAGE_TUTORIAL_INGAMEWINDOW_12              = 444,
    MESSAGE_TUTORIAL_INGAMEWINDOW_13              = 445,
    MESSAGE_TUTORIAL_INGAMEWINDOW_14              = 446,
    MESSAGE_TUTORIAL_INGAMEWINDOW_15              = 447,
    MESSAGE_TUTORIAL_INGAMEWINDOW_16              = 448,
    MESSAGE_TUTORIAL_INGAMEWINDOW_17              = 449,
    MESSAGE_TUTORIAL_INGAMEWINDOW_18              = 450,
    MESSAGE_TUTORIAL_INGAMEWINDOW_19              = 451,
    MESSAGE_TUTORIAL_INGAMEWINDOW_20              = 452,
    MESSAGE_TUTORIAL_INGAMEWINDOW_21              = 453,
    MESSAGE_TUTORIAL_INGAMEWINDOW_22              = 454,
    MESSAGE_TUTORIAL_INGAMEWINDOW_23              = 455,
    MESSAGE_TUTORIAL_INGAMEWINDOW_24              = 456,

    /// <summary>
    /// The six START pairs take 457 to 468. The k-th base, counted from 0 in the order PARTY, HERO,
    /// FRIEND, GUILD, PVP, SKILLLV, is 457 + 2k, and its _02 form is one above. For example,
    /// MESSAGE_TUTORIAL_PVPSTART is 457 + 8 = 465 and MESSAGE_TUTORIAL_PVPSTART_02 is 466.
    /// </summary>
    MESSAGE_TUTORIAL_PARTYSTART                     = 457,
    MESSAGE_TUTORIAL_PARTYSTART_02                  = 458,
    MESSAGE_TUTORIAL_HEROSTART                      = 459,
    MESSAGE_TUTORIAL_HEROSTART_02                   = 460,
    MESSAGE_TUTORIAL_FRIENDSTART                    = 461,
    MESSAGE_TUTORIAL_FRIENDSTART_02                 = 462,
    MESSAGE_TUTORIAL_GUILDSTART                     = 463,
    MESSAGE_TUTORIAL_GUILDSTART_02                  = 464,
    MESSAGE_TUTORIAL_PVPSTART                       = 465,
    MESSAGE_TUTORIAL_PVPSTART_02                    = 466,
    MESSAGE_TUTORIAL_SKILLLVSTART                   = 467,
    MESSAGE_TUTORIAL_SKILLLVSTART_02                = 468,

    /// <summary>
    /// The shop entries take 469 to 472, and MESSAGE_SHOP_GACHA_NOT_BESTGRADE follows at 473.
    /// MESSAGE_SHOP_BUY_SECCES_FIXED (470) belongs with the earlier success texts at 302 to 308 but
    /// is not adjacent to them.
    /// </summary>
    MESSAGE_SHOP_FIXED_GARNET                       = 469,
    MESSAGE_SHOP_BUY_SECCES_FIXED                   = 470, 
    MESSAGE_SHOP_BUY_SECCES_SPECIALPOINT            = 471, 
    MESSAGE_SHOP_BUY_SECCES_PVPLife                 = 472,
    
	MESSAGE_SHOP_GACHA_NOT_BESTGRADE				= 473,  
    
    MESSAGE_REVIEW_MESSAGE                          = 474,
    MESSAGE_GAMEGOLD                                = 475,
    MESSAGE_GUILD_FIND_EDITBOX_VERYSHORT            = 476,
    MESSAGE_PARTY_EQUIPCHAR_DESTROY_CAUTION         = 477,
	
	/// <summary>
	/// From 478 to 494, single entries from guild war help, party, friend, dungeon and upgrade
	/// topics are interleaved in one unbroken run. No sub-range here belongs to a single topic
	/// except the party class texts.
	/// </summary>
	MESSAGE_GUILD_WAR_HLEP							= 478,
	MESSAGE_GUILD_WAR_HELP_CHAT						= 479,
    MESSAGE_PARTY_EQUIP_DISABLE_SAMESKILLTYPE       = 480,
    MESSAGE_GAMEFRIEND_ALREADY                      = 481,
    MESSAGE_SPECIALDUNGEON_NOT_OPEN                 = 482,
	MESSAGE_DUNGEON_NOT_JOIN_STAGE					= 483,
	/// <summary>
	/// MESSAGE_PARTY_CLASS_0n is 483 + n for n from 1 to 6 (484 to 489). A class number of 0 or 7
	/// added to 483 gives MESSAGE_DUNGEON_NOT_JOIN_STAGE (483) or MESSAGE_PARTY_RANK (490).
	/// </summary>
	MESSAGE_PARTY_CLASS_01                          = 484,
	MESSAGE_PARTY_CLASS_02                          = 485,
	MESSAGE_PARTY_CLASS_03                          = 486,
	MESSAGE_PARTY_CLASS_04                          = 487,
	MESSAGE_PARTY_CLASS_05                          = 488,
	MESSAGE_PARTY_CLASS_06                          = 489,
	MESSAGE_PARTY_RANK								= 490,
	MESSAGE_NOT_ENOUGH_LIFE_FRIEND_YESNO			= 491,
	MESSAGE_UPGRADE_WARRING_GRADE                   = 492,
    MESSAGE_GUILDWAR_JOIN_CHECK_MAINNPC             = 493,
    MESSAGE_PARTY_COMPOSE_OPEN_THIRD_CARD           = 494,
            
    /// <summary>
    /// The two special coin entries take 495 and 496. MESSAGE_NOT_ENOUGH_SPECIAL_COIN is far away
    /// at 548, and MESSAGE_SPECIALCOIN_RESET_DATE is at 848.
    /// </summary>
    MESSAGE_SPECAIL_COIN_HELP                       = 495,
    MESSAGE_SPECAIL_COIN_NOHAVE                     = 496,
    
    MESSAGE_COLLECTION_GET_NPCREWARD_ALARM          = 497,
    MESSAGE_COLLECTION_GET_ITEMREWARD_ALARM         = 498,
    MESSAGE_COMPOSE_CHECK                           = 499,

    /// <summary>
    /// The guild reward results take 500 to 505, with the success text first and the description
    /// last. Guild war rewards use other keys, at 1268, 1269 and 1070 to 1072.
    /// </summary>
    MESSAGE_GUILD_REWARD_SUCCESS                    = 500,
    MESSAGE_GUILD_REWARD_GUILD_HAVE_NOREWARD        = 501,
    MESSAGE_GUILD_REWARD_USER_HAVE_NOREWARD         = 502,
    MESSAGE_GUILD_REWARD_ALREADY_GETREWARD          = 503,
    MESSAGE_GUILD_REWARD_WRONG_REQUEST              = 504,
    MESSAGE_GUILD_REWARD_DESCRIPTION                = 505,

    // 로딩 가이드 
    MESSAGE_LOADING_GUIDE_START                     = 506,
    /// <summary>
    /// MESSAGE_LOADING_GUIDE_START (506) and MESSAGE_LOADING_GUIDE_END (525) bracket the numbered
    /// guides. MESSAGE_LOADING_GUIDE_n is START + n for n from 1 to 18, and END − START − 1 = 18
    /// counts them. A guide must be inserted before END and END raised to keep these bounds true.
    /// </summary>
    MESSAGE_LOADING_GUIDE_1                         = 507,
    MESSAGE_LOADING_GUIDE_2                         = 508,
    MESSAGE_LOADING_GUIDE_3                         = 509,
    MESSAGE_LOADING_GUIDE_4                         = 510,
    MESSAGE_LOADING_GUIDE_5                         = 511,
    MESSAGE_LOADING_GUIDE_6                         = 512,
    MESSAGE_LOADING_GUIDE_7                         = 513,
    MESSAGE_LOADING_GUIDE_8                         = 514,
    MESSAGE_LOADING_GUIDE_9                         = 515,
    MESSAGE_LOADING_GUIDE_10                        = 516,
    MESSAGE_LOADING_GUIDE_11                        = 517,
    MESSAGE_LOADING_GUIDE_12                        = 518,
    MESSAGE_LOADING_GUIDE_13                        = 519,
    MESSAGE_LOADING_GUIDE_14                        = 520,
    MESSAGE_LOADING_GUIDE_15                        = 521,
    MESSAGE_LOADING_GUIDE_16                        = 522,
    MESSAGE_LOADING_GUIDE_17                        = 523,
    MESSAGE_LOADING_GUIDE_18                        = 524,
    /// <summary>
    /// END is exactly 19 above START, so a loop from START + 1 while below END visits 507 through
    /// 524. Moving END without renumbering the guides would either skip guides or include
    /// MESSAGE_IAP_IS_NOT_REGISTERED (526).
    /// </summary>
    MESSAGE_LOADING_GUIDE_END                       = 525,
    
    /// <summary>
    /// The in-app purchase results take 526 to 531. Later purchase entries sit at 588, 589, 752,
    /// 951, 1270 and 1274, so this run is not the full set.
    /// </summary>
    MESSAGE_IAP_IS_NOT_REGISTERED                   = 526,
    MESSAGE_IAP_BUY_PACKAGE_SUCCESS                 = 527,
    MESSAGE_IAP_BUY_ITEM_SUCCESS                    = 528,
    MESSAGE_IAP_BUY_TICKET_SUCCESS                  = 529,
    MESSAGE_IAP_BUY_JUWEL_SUCCESS                   = 530,
    MESSAGE_IAP_PROCESS_REMAIN_PURCHASE_ITEM        = 531,
    
    MESSAGE_VIPMESSAGEINGAME                        = 532,
    
    MESSAGE_FRIEND_KAKAOINVITE_DAILY_INVITE_COUNT_OVER  = 533,
    
    MESSAGE_GUILDHELLO                              = 534,
    
    /// <summary>
    /// The VIP revive checks take 535 to 538, and MESSAGE_VIPTEXT and MESSAGE_VIPPOINT follow at
    /// 539 and 540, just before the per-level texts.
    /// </summary>
    MESSAGE_GUIDE_REVIVE_VIP_CHECK                  = 535,
    MESSAGE_GUIDE_REVIVE_VIP_COMPLETE               = 536,
    MESSAGE_GUIDE_REVIVE_VIP_NO_VIP                 = 537,
    MESSAGE_GUIDE_REVIVE_VIP_NOT_ENOUGH_TICKET      = 538,
    MESSAGE_VIPTEXT                                 = 539,
    MESSAGE_VIPPOINT                                = 540,
    /// <summary>
    /// MESSAGE_VIPLEVEL0n is 541 + n for n from 0 to 6, covering seven levels. Adding 7 gives 548,
    /// MESSAGE_NOT_ENOUGH_SPECIAL_COIN. The VIPINFO run at 1301 to 1307 likewise holds seven
    /// entries.
    /// </summary>
    MESSAGE_VIPLEVEL00                              = 541,
    MESSAGE_VIPLEVEL01                              = 542,
    MESSAGE_VIPLEVEL02                              = 543,
    MESSAGE_VIPLEVEL03                              = 544,
    MESSAGE_VIPLEVEL04                              = 545,
    MESSAGE_VIPLEVEL05                              = 546,
    MESSAGE_VIPLEVEL06                              = 547,
    MESSAGE_NOT_ENOUGH_SPECIAL_COIN                 = 548,
    MESSAGE_VIP_FRIENDPOINT_MULTIPLE_VALUE          = 549,
    
    /// <summary>
    /// The post receive entry and the two character creation entries take 550 to 552.
    /// MESSAGE_ITEM_SELL_CHAR follows at 553, then the two max-item warnings at 554 and 555.
    /// </summary>
    MESSAGE_RECIVEPOSTMESSAGE                       = 550,
    MESSAGE_CHARSELECT_CREATE_CHECK                 = 551,
    MESSAGE_CHARSELECT_CREATE_COMPLETE              = 552,

    MESSAGE_ITEM_SELL_CHAR                          = 553,   

    MESSAGE_MAXITEM_WARNING_EQUIP                   = 554,
    MESSAGE_MAXITEM_WARNING_PARTY                   = 555,

    /// <summary>
    /// The three skill NPC restrictions take 556 to 558. Similar evolution restrictions live at 886
    /// to 888, and the locked checks at 948 to 950.
    /// </summary>
    MESSAGE_PARTYSTATUS_SKILLNPC_NOT_ENABLE_UPGRADE     = 556,
    MESSAGE_PARTYSTATUS_SKILLNPC_NOT_ENABLE_EQUIP       = 557,
    MESSAGE_PARTYSTATUS_SKILLNPC_NOT_ENABLE_MAINNPC     = 558,

    /// <summary>
    /// The guild administration and membership checks take 559 to 565. The guild war request count
    /// check, the game exit text and the guild join text follow at 566 to 568.
    /// </summary>
    MESSAGE_GUILD_ADMIN_AUTOJOIN_OFF                    = 559,
    MESSAGE_GUILD_ADMIN_AUTOJOIN_ON                     = 560,
    MESSAGE_GUILD_DESTROY_NOTFOUND_GUILD                = 561,
    MESSAGE_GUILD_DESTROY_NOT_GUILDMASTER               = 562,
    MESSAGE_GUILD_JOIN_GUILDMEMBER_FULL                 = 563,
    MESSAGE_GUILD_UPDATE_MESSAGE_USERERROR              = 564,
    MESSAGE_GUILD_OUT_NOT_GUILDMASTER                   = 565,

    MESSAGE_GUILDWAR_REWUEST_COUNTOVER                  = 566,
    MESSAGE_GAMEEXITMESSAGE                             = 567,
    MESSAGE_GUILDJOINMESSAGE                            = 568,

    /// <summary>
    /// The AREVENT entries take 569 to 579 as guild (569 to 574), NPC (575 to 577) and shared error
    /// (578 and 579) groups, with no gaps between the groups.
    /// </summary>
    MESSAGE_AREVENT_GUILD_MESSAGEBOX_CAPTION            = 569,
    MESSAGE_AREVENT_GUILD_INPUT_CAPTION                 = 570,
    MESSAGE_AREVENT_GUILD_INPUT_DEFAULT_PHONENUM        = 571,
    MESSAGE_AREVENT_GUILD_INPUT_DEFAULT_GUILDNAME       = 572,
    MESSAGE_AREVENT_GUILD_INPUT_VALUE_CHECK             = 573,
    MESSAGE_AREVENT_GUILD_SUCCESS                       = 574,

    MESSAGE_AREVENT_NPC_CAPTION                         = 575,
    MESSAGE_AREVENT_NPC_INPUT_VALUE_CHECK               = 576,
    MESSAGE_AREVENT_NPC_SUCCESS                         = 577,

    MESSAGE_AREVENT_ERROR_AFTER_GUILD_CREATE            = 578,
    MESSAGE_AREVENT_ERROR_AFTER_REWARD                  = 579,

    MESSAGE_ATTENDANCEMESSAGE                           = 580,

    MESSAGE_BALLON_HELP_VIP                             = 581,

    /// <summary>
    /// The second balloon-help run holds four entries, 582 to 585, directly after the VIP balloon
    /// help at 581.
    /// </summary>
    MESSAGE_BALLON_HELP_ENCHANT                         = 582,
    MESSAGE_BALLON_HELP_COMPOSE                         = 583,
    MESSAGE_BALLON_HELP_UPGRADE                         = 584,
    MESSAGE_BALLON_HELP_SKILLLEVELUP                    = 585,
    
    MESSAGE_COMPOSE_HAS_ALREADY_DATA                    = 586,
    
    MESSAGE_NPCENCHANTCOUNTMSG                          = 587,

    MESSAGE_PURCHASE_CANCEL                             = 588,
    MESSAGE_PURCHASE_ERROR                              = 589,

    /// <summary>
    /// The four TREASUREBOX_ERROR entries take 590 to 593 in written order, so the suffix in each
    /// name does not give its value. The next entries at 594 to 596, and
    /// MESSAGE_TREASUREBOX_NPCCOUNT_MAX at 601, complete the treasure box keys.
    /// </summary>
    MESSAGE_TREASUREBOX_ERROR_3                         = 590,
    MESSAGE_TREASUREBOX_ERROR_10                        = 591,
    MESSAGE_TREASUREBOX_ERROR_20                        = 592,
    MESSAGE_TREASUREBOX_ERROR_30                        = 593,

    MESSAGE_TREASUREBOX_ENABLE                          = 594,
    MESSAGE_TREASUREBOX_GET_OVER                        = 595,
    MESSAGE_TREASUREBOX_GET_OVER_1                      = 596,

    MESSAGE_GUILD_BREAK                                 = 597,
    
    // 우정 에러 추가
    MESSAGE_FRIENDSHIP_AGREEWAIT_ERROR_60               = 598,
    /// <summary>
    /// The two AGREEWAIT error entries take 598 and 599. As in the treasure box run, the suffix in
    /// the name is not used to derive the value.
    /// </summary>
    MESSAGE_FRIENDSHIP_AGREEWAIT_ERROR_80               = 599,
    
    MESSAGE_GUILD_BAN_PLAYER                            = 600,
    
    MESSAGE_TREASUREBOX_NPCCOUNT_MAX                    = 601,
    
    /// <summary>
    /// The four FRIENDCALL entries take 602 to 605 in the order invite, pester, friendship, gift.
    /// </summary>
    MESSAGE_FRIENDCALL_INVITE                           = 602,
    MESSAGE_FRIENDCALL_PESTER                           = 603,
    MESSAGE_FRIENDCALL_FRIENDSHIP                       = 604,
    MESSAGE_FRIENDCALL_GIFT                             = 605,
    
    MESSAGE_SPECIAL_DUNGEON_HELP                        = 606,
    
    MESSAGE_KAKAOTALK_MESSAGE_BLOCKED                   = 607,
    MESSAGE_KAKAOTALK_MESSAGE_SEND_CHECK                = 608,
    
	/// <summary>
	/// Between 606 and 611, single entries for special dungeon help, message sending checks and
	/// gift request limits follow one another without a topic boundary.
	/// </summary>
	MESSAGE_GAMEFRIEND_GIRFTPLEASE_DAILY_MAXCOUNT_OVER  = 609,
	MESSAGE_GAMEFRIEND_GIRFTPLEASE_FRIEND_LIST_MAX      = 610,
	
	MESSAGE_KAKAOTALK_MESSAGE_NOT_SUPPORT_DEVICE        = 611,
	
    /// <summary>
    /// MESSAGE_TUTORIAL_DUNGEON_PROPERTY_n is 612 + n for n from 0 to 9.
    /// MESSAGE_MISSION_REWARD_GACHA at 622 follows directly.
    /// </summary>
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_0 = 612,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_1 = 613,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_2 = 614,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_3 = 615,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_4 = 616,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_5 = 617,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_6 = 618,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_7 = 619,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_8 = 620,
    MESSAGE_TUTORIAL_DUNGEON_PROPERTY_9 = 621,

    MESSAGE_MISSION_REWARD_GACHA        = 622,

    /// <summary>
    /// The collection completion errors are split. The NPC ones are 623 and 624, while
    /// MESSAGE_COLLECTION_ITEM_COMPLETE_ERROR_M3 is at 628, after the dagger and do-not-send texts
    /// at 625 to 627.
    /// </summary>
    MESSAGE_COLLECTION_NPC_COMPLETE_ERROR_M3 = 623,
    MESSAGE_COLLECTION_NPC_COMPLETE_ERROR_M4 = 624,

    MESSAGE_SENDDAGGERMSG                    = 625,  
    MESSAGE_SENDDAGGERGIFTMSG                = 626,  
    
    MESSAGE_DONTSEND                         = 627, 
    MESSAGE_COLLECTION_ITEM_COMPLETE_ERROR_M3    = 628, 
    
    /// <summary>
    /// MESSAGE_TUTORIAL_SCENARIO_n is 629 + n for n from 0 to 3. The dungeon scenario tutorial is
    /// separate, at 900 and 901.
    /// </summary>
    MESSAGE_TUTORIAL_SCENARIO_0               = 629,
    MESSAGE_TUTORIAL_SCENARIO_1               = 630,
    MESSAGE_TUTORIAL_SCENARIO_2               = 631,
    MESSAGE_TUTORIAL_SCENARIO_3               = 632,
    
    /// <summary>
    /// These nineteen error entries take 633 to 651 in the written order. The number in each name
    /// is not the offset, so an error code cannot be turned into a key by arithmetic, and each must
    /// be matched by name.
    /// </summary>
    MESSAGE_KAKAO_ERROR_8                     = 633,
    MESSAGE_KAKAO_ERROR_10                    = 634,
    MESSAGE_KAKAO_ERROR_M9798                 = 635,
    MESSAGE_KAKAO_ERROR_M1000                 = 636,
    MESSAGE_KAKAO_ERROR_M500                  = 637,
    MESSAGE_KAKAO_ERROR_M451                  = 638,
    MESSAGE_KAKAO_ERROR_M400                  = 639,
    MESSAGE_KAKAO_ERROR_M200                  = 640,
    MESSAGE_KAKAO_ERROR_M100                  = 641,
    MESSAGE_KAKAO_ERROR_M32                   = 642,
    MESSAGE_KAKAO_ERROR_M31                   = 643,
    MESSAGE_KAKAO_ERROR_M17                   = 644,
    MESSAGE_KAKAO_ERROR_M16                   = 645,
    MESSAGE_KAKAO_ERROR_M15                   = 646,
    MESSAGE_KAKAO_ERROR_M14                   = 647,
    MESSAGE_KAKAO_ERROR_M13                   = 648,
    MESSAGE_KAKAO_ERROR_M12                   = 649,
    MESSAGE_KAKAO_ERROR_M11                   = 650,
    MESSAGE_KAKAO_ERROR_M10                   = 651,
    
    /// <summary>
    /// The entry at 652 and MESSAGE_GAMEDELETE_GUILD at 653 close the block before the long NPC
    /// slot tutorial.
    /// </summary>
    MESSAGE_KAKAO_MESSAGE_ROCK                = 652,
    
    MESSAGE_GAMEDELETE_GUILD                  = 653,

    /// <summary>
    /// MESSAGE_TUTORIAL_NPC_SLOT_FIRST_n is 654 + n for n from 0 to 35, which is thirty-six
    /// entries. One step beyond, 654 + 36 = 690, is MESSAGE_TUTORIAL_EVOLUTION_0.
    /// </summary>
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_0               = 654,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_1               = 655,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_2               = 656,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_3               = 657,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_4               = 658,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_5               = 659,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_6               = 660,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_7               = 661,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_8               = 662,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_9               = 663,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_10              = 664,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_11              = 665,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_12              = 666,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_13              = 667,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_14              = 668,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_15              = 669,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_16              = 670,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_17              = 671,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_18              = 672,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_19              = 673,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_20              = 674,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_21              = 675,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_22              = 676,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_23              = 677,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_24              = 678,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_25              = 679,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_26              = 680,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_27              = 681,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_28              = 682,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_29              = 683,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_30              = 684,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_31              = 685,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_32              = 686,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_33              = 687,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_34              = 688,
    MESSAGE_TUTORIAL_NPC_SLOT_FIRST_35              = 689,
    /// <summary>
    /// MESSAGE_TUTORIAL_EVOLUTION_n is 690 + n for n from 0 to 15, placed between the first and
    /// second NPC slot tutorials.
    /// </summary>
    MESSAGE_TUTORIAL_EVOLUTION_0                    = 690,
    MESSAGE_TUTORIAL_EVOLUTION_1                    = 691,
    MESSAGE_TUTORIAL_EVOLUTION_2                    = 692,
    MESSAGE_TUTORIAL_EVOLUTION_3                    = 693,
    MESSAGE_TUTORIAL_EVOLUTION_4                    = 694,
    MESSAGE_TUTORIAL_EVOLUTION_5                    = 695,
    MESSAGE_TUTORIAL_EVOLUTION_6                    = 696,
    MESSAGE_TUTORIAL_EVOLUTION_7                    = 697,
    MESSAGE_TUTORIAL_EVOLUTION_8                    = 698,
    MESSAGE_TUTORIAL_EVOLUTION_9                    = 699,
    MESSAGE_TUTORIAL_EVOLUTION_10                   = 700,
    MESSAGE_TUTORIAL_EVOLUTION_11                   = 701,
    MESSAGE_TUTORIAL_EVOLUTION_12                   = 702,
    MESSAGE_TUTORIAL_EVOLUTION_13                   = 703,
    MESSAGE_TUTORIAL_EVOLUTION_14                   = 704,
    MESSAGE_TUTORIAL_EVOLUTION_15                   = 705,
    /// <summary>
    /// MESSAGE_TUTORIAL_NPC_SLOT_SECOND_n is 706 + n for n from 0 to 33. Its length of thirty-four
    /// differs from FIRST (thirty-six) and THIRD (nine, at 1001 to 1009), so no shared stride maps
    /// one slot tutorial onto another.
    /// </summary>
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_0              = 706,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_1              = 707,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_2              = 708,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_3              = 709,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_4              = 710,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_5              = 711,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_6              = 712,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_7              = 713,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_8              = 714,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_9              = 715,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_10             = 716,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_11             = 717,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_12             = 718,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_13             = 719,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_14             = 720,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_15             = 721,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_16             = 722,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_17             = 723,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_18             = 724,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_19             = 725,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_20             = 726,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_21             = 727,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_22             = 728,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_23             = 729,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_24             = 730,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_25             = 731,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_26             = 732,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_27             = 733,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_28             = 734,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_29             = 735,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_30             = 736,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_31             = 737,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_32             = 738,
    MESSAGE_TUTORIAL_NPC_SLOT_SECOND_33             = 739,
    /// <summary>
    /// MESSAGE_TUTORIAL_NPCUPGRADE_n is 740 + n for n from 0 to 9. The locked slot, invite and
    /// purchase entries at 750 to 752 follow.
    /// </summary>
    MESSAGE_TUTORIAL_NPCUPGRADE_0                   = 740,
    MESSAGE_TUTORIAL_NPCUPGRADE_1                   = 741,
    MESSAGE_TUTORIAL_NPCUPGRADE_2                   = 742,
    MESSAGE_TUTORIAL_NPCUPGRADE_3                   = 743,
    MESSAGE_TUTORIAL_NPCUPGRADE_4                   = 744,
    MESSAGE_TUTORIAL_NPCUPGRADE_5                   = 745,
    MESSAGE_TUTORIAL_NPCUPGRADE_6                   = 746,
    MESSAGE_TUTORIAL_NPCUPGRADE_7                   = 747,
    MESSAGE_TUTORIAL_NPCUPGRADE_8                   = 748,
    MESSAGE_TUTORIAL_NPCUPGRADE_9                   = 749,
    
    MESSAGE_NPC_EQUIP_LOCKED_SLOT                   = 750,
    
    MESSAGE_KAKAO_INVITE_DISABLE                    = 751,
    
    MESSAGE_IAP_DISABLE                             = 752,
    

    /// <summary>
    /// The main-to-dungeon tutorial pairs are split. HERO and PARTY take 753 to 756, while the PVP
    /// and GUILD pairs sit at 977 to 980.
    /// </summary>
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_HERO_0               = 753,
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_HERO_1               = 754,
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_PARTY_0               = 755,
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_PARTY_1               = 756,
    MESSAGE_TUTORIAL_RESULT_TO_FRIEND               = 757,
    MESSAGE_TUTORIAL_RESULT_TO_GUILD               = 758,
    MESSAGE_GUILD_WAR_TUTORIAL_START_MSG   = 759,

    /// <summary>
    /// MESSAGE_TUTORIAL_GUILDWARLOBBY_n is 760 + n for n from 0 to 7. MESSAGE_TUTORIAL_SHOP_n is
    /// 768 + n for n from 0 to 5.
    /// </summary>
    MESSAGE_TUTORIAL_GUILDWARLOBBY_0               = 760,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_1               = 761,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_2               = 762,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_3               = 763,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_4               = 764,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_5               = 765,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_6               = 766,
    MESSAGE_TUTORIAL_GUILDWARLOBBY_7               = 767,
    
    MESSAGE_TUTORIAL_SHOP_0               = 768,
    MESSAGE_TUTORIAL_SHOP_1               = 769,
    MESSAGE_TUTORIAL_SHOP_2               = 770,
    MESSAGE_TUTORIAL_SHOP_3               = 771,
    MESSAGE_TUTORIAL_SHOP_4               = 772,
    MESSAGE_TUTORIAL_SHOP_5               = 773,
    
    /// <summary>
    /// MESSAGE_TUTORIAL_GUILDWARINGAME_n is 774 + n for n from 0 to 15, giving 774 to 789.
    /// </summary>
    MESSAGE_TUTORIAL_GUILDWARINGAME_0               = 774,
    MESSAGE_TUTORIAL_GUILDWARINGAME_1               = 775,
    MESSAGE_TUTORIAL_GUILDWARINGAME_2               = 776,
    MESSAGE_TUTORIAL_GUILDWARINGAME_3               = 777,
    MESSAGE_TUTORIAL_GUILDWARINGAME_4               = 778,
    MESSAGE_TUTORIAL_GUILDWARINGAME_5               = 779,
    MESSAGE_TUTORIAL_GUILDWARINGAME_6               = 780,
    MESSAGE_TUTORIAL_GUILDWARINGAME_7               = 781,
    MESSAGE_TUTORIAL_GUILDWARINGAME_8               = 782,
    MESSAGE_TUTORIAL_GUILDWARINGAME_9               = 783,
    MESSAGE_TUTORIAL_GUILDWARINGAME_10               = 784,
    MESSAGE_TUTORIAL_GUILDWARINGAME_11               = 785,
    MESSAGE_TUTORIAL_GUILDWARINGAME_12               = 786,
    MESSAGE_TUTORIAL_GUILDWARINGAME_13               = 787,
    MESSAGE_TUTORIAL_GUILDWARINGAME_14               = 788,
    MESSAGE_TUTORIAL_GUILDWARINGAME_15               = 789,
    
    /// <summary>
    /// MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_n is 790 + n for n from 0 to 5, and
    /// MESSAGE_TUTORIAL_NPC_ENCHANT_n is 796 + n for n from 0 to 8.
    /// </summary>
    MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_0               = 790,
    MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_1               = 791,
    MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_2               = 792,
    MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_3               = 793,
    MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_4               = 794,
    MESSAGE_TUTORIAL_PARTYSTATUS_ENCHANT_5               = 795,
    
    MESSAGE_TUTORIAL_NPC_ENCHANT_0               = 796,
    MESSAGE_TUTORIAL_NPC_ENCHANT_1               = 797,
    MESSAGE_TUTORIAL_NPC_ENCHANT_2               = 798,
    MESSAGE_TUTORIAL_NPC_ENCHANT_3               = 799,
    MESSAGE_TUTORIAL_NPC_ENCHANT_4               = 800,
    MESSAGE_TUTORIAL_NPC_ENCHANT_5               = 801,
    MESSAGE_TUTORIAL_NPC_ENCHANT_6               = 802,
    MESSAGE_TUTORIAL_NPC_ENCHANT_7               = 803,
    MESSAGE_TUTORIAL_NPC_ENCHANT_8               = 804,
    /// <summary>
    /// MESSAGE_TUTORIAL_SPECIALDUNGEON_n is 805 + n for n from 0 to 5. The slot-open error at 811
    /// directly follows, so 805 + 6 does not give a seventh step.
    /// </summary>
    MESSAGE_TUTORIAL_SPECIALDUNGEON_0   = 805,
    MESSAGE_TUTORIAL_SPECIALDUNGEON_1   = 806,
    MESSAGE_TUTORIAL_SPECIALDUNGEON_2   = 807,
    MESSAGE_TUTORIAL_SPECIALDUNGEON_3               = 808,
    MESSAGE_TUTORIAL_SPECIALDUNGEON_4               = 809,
    MESSAGE_TUTORIAL_SPECIALDUNGEON_5   = 810,
    MESSAGE_TUTORIAL_SLOTOPEN_ERROR_M70             = 811,

    MESSAGE_TUTORIAL_THEME1_CLEAR_0     = 812,
    MESSAGE_TUTORIAL_PVP_INGAME_0       = 813,
    /// <summary>
    /// MESSAGE_TUTORIAL_GUILDWAR_REQUEST_n is 814 + n for n from 0 to 6, after the single
    /// theme-clear and PVP in-game steps at 812 and 813.
    /// </summary>
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_0               = 814,
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_1               = 815,
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_2               = 816,
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_3               = 817,
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_4               = 818,
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_5               = 819,
    MESSAGE_TUTORIAL_GUILDWAR_REQUEST_6               = 820,

    /// <summary>
    /// MESSAGE_GUILD_GUILDWAR_GAUGE_0n is 820 + n for n from 1 to 7 (821 to 827). 820 + 8 gives the
    /// blocked-invite entry at 828.
    /// </summary>
    MESSAGE_GUILD_GUILDWAR_GAUGE_01                   = 821,
    MESSAGE_GUILD_GUILDWAR_GAUGE_02                   = 822,
    MESSAGE_GUILD_GUILDWAR_GAUGE_03                   = 823,
    MESSAGE_GUILD_GUILDWAR_GAUGE_04                   = 824,
    MESSAGE_GUILD_GUILDWAR_GAUGE_05                   = 825,
    MESSAGE_GUILD_GUILDWAR_GAUGE_06                   = 826,
    MESSAGE_GUILD_GUILDWAR_GAUGE_07                   = 827,
    
    MESSAGE_KAKAOTALK_MESSAGE_BLOCKED_INVITE          = 828,

    /// <summary>
    /// The three dungeon difficulty texts take 829 to 831, in the order not yet, next enabled, all
    /// clear.
    /// </summary>
    MESSAGE_DUNGEON_DIFFICULT_ENTER_NOT_YET           = 829,
    MESSAGE_DUNGEON_DIFFICULT_ENABLE_NEXT             = 830,
    MESSAGE_DUNGEON_DIFFICULT_ALL_CLEAR               = 831,

    MESSAGE_UPGRADE_ERROR_86                         = 832,
    MESSAGE_SMARTPOPUP_CLOSE                          = 833,

    MESSAGE_GUILD_REQUEST_ERROR_5                     = 834,
    
    MESSAGE_FRIEND_LOADING_WAIT                       = 835,

    MESSAGE_BALLON_HELP_FLATRATE_SHOP                 = 836,
    MESSAGE_FLATRATE_BUY_WARRING                      = 837,

    MESSAGE_DUNGEON_CLEAR_EVENT                       = 838,

    /// <summary>
    /// The party status equip entries take 839 to 841, with the purchase success before the
    /// already-owned case.
    /// </summary>
    MESSAGE_PARTYSTATUS_EQUIPED                       = 839,
    MESSAGE_PARTYSTATUS_EQUIPGROUP_BUY_SUCCESS        = 840,
    MESSAGE_PARTYSTATUS_EQUIPGROUP_BUY_ALREADY        = 841,
    
    MESSAGE_GUILD_CHANNEL_CHANGE                      = 842,

    MESSAGE_SMARTPOPUP_WARRING                        = 843,
    MESSAGE_SMARTPOPUP_CLOSE2                         = 844,
    

    MESSAGE_GUILDWAR_REQUEST_ERROR_20                 = 845,
    
    MESSAGE_UPGRADE_NOTSKILLUP_MATERIAL_IN_MAXLEVEL_TARGET = 846,
    
    MESSAGE_SCENEMAIN_NEED_COMPOSE                    = 847,
    
    MESSAGE_SPECIALCOIN_RESET_DATE                    = 848,
    
    MESSAGE_SPECIAL_DUNGEON_END                       = 849,

    /// <summary>
    /// The first-death tutorial steps take 850 and 851. The balloon help, evolution restriction and
    /// stage end entries follow at 852 to 854.
    /// </summary>
    MESSAGE_TUTORIAL_FIRST_DEAD_0                     = 850,
    MESSAGE_TUTORIAL_FIRST_DEAD_1                     = 851,
    
    MESSAGE_BALLON_HELP_EVOLUTION                     = 852,
    MESSAGE_PARTYSTATUS_DISABLE_EVOLUTION             = 853,
    MESSAGE_GAME_STAGE_END                            = 854,
    
    MESSAGE_GUILD_CHAT_JOIN                           = 855,
    
    /// <summary>
    /// The wave entries are spread out: balloon help and reward texts take 856 to 860, the in-game
    /// start and next texts take 861 and 862, and compensation and revive texts sit at 865, 870 and
    /// 871.
    /// </summary>
    MESSAGE_BALLON_HELP_WAVE                          = 856,
    MESSAGE_WAVE_REWARD_DESCRIPTION                   = 857,
    MESSAGE_WAVE_REWARD_RECORD_DESCRIPTION            = 858,
    MESSAGE_DEFAULT_REWARD_DESCRIPTION                = 859,
    MESSAGE_RANKREWARD_NOTHING                        = 860,

    MESSAGE_WAVE_INGAME_WAVE_START                    = 861,
    MESSAGE_WAVE_INGAME_WAVE_NEXT                     = 862,
    
    MESSAGE_ENABLE_EVOLUTION_ERROR_1                  = 863,
    MESSAGE_ENABLE_EVOLUTION_ERROR_2                  = 864,
    MESSAGE_WAVE_COMPENSATION_END                     = 865,

    MESSAGE_PARTYSTATUS_NOT_EVOLUTION_EQUIP           = 866,
    MESSAGE_PARTYSTATUS_NOT_EVOLUTION_ITEM            = 867,
    MESSAGE_EVOLUTION_IMPOSSIBLE                      = 868,

    MESSAGE_EVOLUTION_HELP                            = 869,

    MESSAGE_WAVE_REVIVE_INFO                          = 870,
    MESSAGE_WAVE_REVIVE_MAXCOUNT_OVER                 = 871,
    
    MESSAGE_USERVISIT_LOSTUSER_ERROR                  = 872,
    
    MESSAGE_COMPOSE_SELECT_CHECK                      = 873,

    MESSAGE_EVOLUTION_CHECK_START                     = 874,
    MESSAGE_EVOLUTION_HELP02                          = 875,
    MESSAGE_GET_MAIL                                  = 876,
    
    /// <summary>
    /// The evolution dungeon checks take 877 to 882. Two garnet shortage texts are kept apart: the
    /// entry shortage at 879 and the revive shortage at 881.
    /// </summary>
    MESSAGE_DUNGEON_EVOLUTION_NOT_OPEN                = 877,
    MESSAGE_DUNGEON_EVOLUTION_JOIN_COST_INFO          = 878,
    MESSAGE_DUNGEON_EVOLUTION_NOT_ENOUGH_GARNET       = 879,
    MESSAGE_DUNGEON_EVOLUTION_USED_GARNET_COUNT       = 880,
    MESSAGE_DUNGEON_EVOLUTION_REVIVE_NOT_ENOUGH_GARNET= 881,
    MESSAGE_DUNGEON_EVOLUTION_START_USE_ONLYLIFE      = 882,

    MESSAGE_PARTY_EQUIPED_SAME_NPC                    = 883,
        
    MESSAGE_COUPON_COMPLETE                           = 884,
    MESSAGE_COUPON_ERROR                              = 885,

    /// <summary>
    /// The three evolution restrictions take 886 to 888. They parallel the skill NPC restrictions
    /// at 556 to 558, but in a different order: enchant, main character, upgrade.
    /// </summary>
    MESSAGE_PARTYSTATUS_EVOLUTION_NOT_ENABLE_ENCHANT      = 886, 
    MESSAGE_PARTYSTATUS_EVOLUTION_NOT_ENABLE_MAINCHAR     = 887,    
    MESSAGE_PARTYSTATUS_EVOLUTION_NOT_ENABLE_UPGRADE      = 888,

    MESSAGE_GUILD_CREATE_NAME                         = 889,

    MESSAGE_NOT_MATERIAL                              = 890,
    MESSAGE_NOT_EVOLUTION                             = 891,
    MESSAGE_NOT_EVOLUTIONITEM                         = 892,
    MESSAGE_REBIRTH_NOTENOUTHITEM                     = 893,

    MESSAGE_EVOLUTION_ITEM                            = 894,

    MESSAGE_INGAME_TIME_MESSAGE                       = 895,

    MESSAGE_PARTY_UNEQUIP_CHECK                       = 896,
    MESSAGE_PARTY_UNEQUIP_COMPLETE                    = 897,


    MESSAGE_SKILL_LEVEL_UP_NOMONEY                      = 898,
    MESSAGE_SKILL_LEVEL_UP_NOTICE                       = 899,

    MESSAGE_TUTORIAL_DUNGEON_SCENARIO_0                 = 900,
    MESSAGE_TUTORIAL_DUNGEON_SCENARIO_1                 = 901,

    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_INGAME_0            = 902,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_INGAME_1            = 903,    

    /// <summary>
    /// MESSAGE_TUTORIAL_SKILL_LEVEL_UP_n is 904 + n for n from 0 to 18. The in-game pair for the
    /// same topic is at 902 and 903, just before it.
    /// </summary>
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_0                   = 904,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_1                   = 905,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_2                   = 906,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_3                   = 907,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_4                   = 908,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_5                   = 909,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_6                   = 910,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_7                   = 911,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_8                   = 912,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_9                   = 913,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_10                  = 914,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_11                  = 915,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_12                  = 916,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_13                  = 917,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_14                  = 918,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_15                  = 919,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_16                  = 920,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_17                  = 921,
    MESSAGE_TUTORIAL_SKILL_LEVEL_UP_18                  = 922,
    
    MESSAGE_NEED_TARGET                                 = 923,
    MESSAGE_SKILLUP_ERROR_MAX_SKILLLEVEL                = 924,
    MESSAGE_NEED_SELECT_FOR_SELL                        = 925,

    MESSAGE_NOT_ENABLE_SELL                             = 926,
    
    MESSAGE_ITEM_SELECT_MAX_COUNT_OVER                  = 927,
    
    MESSAGE_ACQUIRE_GOTO_DUNGEON                        = 928,
    MESSAGE_ACQUIRE_GOTO_SHOP                           = 929,
    
    MESSAGE_ACQUIRE_GOTO_SPECIALSHOP                    = 930,
    
    /// <summary>
    /// The three FREECASH shortage texts take 931 to 933, and MESSAGE_NOT_FREECASH follows at 934.
    /// </summary>
    MESSAGE_FREECASH_NOT_FRIENDPOINT                    = 931,
    MESSAGE_FREECASH_NOT_GARNET                         = 932,
    MESSAGE_FREECASH_NOT_SPECIAL                        = 933,
    
    MESSAGE_NOT_FREECASH                                = 934,

    /// <summary>
    /// MESSAGE_TUTORIAL_CHANNELING_n is 935 + n for n from 0 to 12. The three party status locked
    /// checks follow at 948 to 950.
    /// </summary>
    MESSAGE_TUTORIAL_CHANNELING_0                       = 935,
    MESSAGE_TUTORIAL_CHANNELING_1                       = 936,
    MESSAGE_TUTORIAL_CHANNELING_2                       = 937,
    MESSAGE_TUTORIAL_CHANNELING_3                       = 938,
    MESSAGE_TUTORIAL_CHANNELING_4                       = 939,
    MESSAGE_TUTORIAL_CHANNELING_5                       = 940,
    MESSAGE_TUTORIAL_CHANNELING_6                       = 941,
    MESSAGE_TUTORIAL_CHANNELING_7                       = 942,
    MESSAGE_TUTORIAL_CHANNELING_8                       = 943,
    MESSAGE_TUTORIAL_CHANNELING_9                       = 944,
    MESSAGE_TUTORIAL_CHANNELING_10                      = 945,
    MESSAGE_TUTORIAL_CHANNELING_11                      = 946,
    MESSAGE_TUTORIAL_CHANNELING_12                      = 947,

    MESSAGE_PARTYSTATUS_ENCHANT_LOCKED                  = 948,
    MESSAGE_PARTYSTATUS_SKILLUP_LOCKED                  = 949,
    MESSAGE_PARTYSTATUS_REBIRTH_LOCKED                  = 950,
    
    MESSAGE_IAP_CHANNELING_CONNECT                      = 951,

    /// <summary>
    /// The star gathering reward results take 952 to 954, and the stage mission reward results take
    /// 957 and 958. As elsewhere, the number in each error name is part of the name and not an
    /// offset.
    /// </summary>
    MESSAGE_STAR_GATHERING_REWARD_SUCCESS               = 952,
    MESSAGE_STAR_GATHERING_REWARD_ERROR_160             = 953,
    MESSAGE_STAR_GATHERING_REWARD_ERROR_170             = 954,

    MESSAGE_SHOP_BUY_SECCESS_WINGITEM                   = 955,

    MESSAGE_GUILDWAR_BYE                                = 956,
    
    MESSAGE_STAGE_MISSION_REWARD_ERROR_160              = 957,
    MESSAGE_STAGE_MISSION_REWARD_SUCCESS                = 958,
    
    MESSAGE_GUILD_NOTICE_EMPTY_ERROR                    = 959,
    
    MESSAGE_BALLON_HELP_SPECIALCOIN                     = 960,
    MESSAGE_BALLON_HELP_FRIENDPOINT                     = 961,
    
    /// <summary>
    /// MESSAGE_STAGE_SOULSTONE_HELP (962) is followed by HELP_0 to HELP_2 at 963 to 965. HELP_n is
    /// therefore HELP + n + 1, not HELP + n: adding 0 to 962 gives the general help entry itself.
    /// </summary>
    MESSAGE_STAGE_SOULSTONE_HELP                        = 962,
    MESSAGE_STAGE_SOULSTONE_HELP_0                      = 963,
    MESSAGE_STAGE_SOULSTONE_HELP_1                      = 964,
    MESSAGE_STAGE_SOULSTONE_HELP_2                      = 965,
    MESSAGE_STAGE_SOULSTONE_COUNT                       = 966,
    
    MESSAGE_NOT_EXIST_FRIEND                            = 967,
    MESSAGE_NOT_EXIST_FRIEND_TO                         = 968,
    
    /// <summary>
    /// Only MESSAGE_TIP_01 states its value, 969. The next seven members take implicit values one
    /// above the previous, giving 970 to 976. Inserting a member inside this run would push
    /// MESSAGE_TIP_08 to 977, the explicit value of the next entry, and the compiler would accept
    /// the duplicate.
    /// </summary>
    MESSAGE_TIP_01                                      = 969,
    MESSAGE_TIP_02  ,
    MESSAGE_TIP_03  ,
    MESSAGE_TIP_04  ,
    MESSAGE_TIP_05  ,
    /// <summary>
    /// MESSGAE_TIP_06 is the sixth tip and gets 974 implicitly. Its name must be used exactly as
    /// written, both in code and in any lookup that goes through Enum.Parse or ToString.
    /// </summary>
    MESSGAE_TIP_06  ,
    MESSAGE_TIP_07  ,
    MESSAGE_TIP_08  ,

    /// <summary>
    /// The explicit 977 here must remain one above the implicit value of MESSAGE_TIP_08 (976).
    /// Otherwise the run either skips a value or makes two names share one.
    /// </summary>
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_PVP_0              = 977,
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_PVP_1              = 978,
    
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_GUILD_0              = 979,
    MESSAGE_TUTORIAL_MAIN_TO_DUNGEON_GUILD_1              = 980,
    
    /// <summary>
    /// BATTLE_TEXT_00001 is 981, and BATTLE_TEXT_00002 takes 982 implicitly. The next member states
    /// 983, so the same rule holds as for the tips: adding an implicit member between them collides
    /// with MESSAGE_NOT_LEVELEXPAND.
    /// </summary>
    BATTLE_TEXT_00001	= 981,
    BATTLE_TEXT_00002,
    
    /// <summary>
    /// The second level-expand block takes 983 to 992. The six error entries are consecutive in
    /// written order, not placed by the numbers in their names.
    /// </summary>
    MESSAGE_NOT_LEVELEXPAND                             = 983,
    MESSAGE_MAX_LEVELEXPAND                             = 984,
    MESSAGE_NOT_ENCHANT_LEVELEXPAND                     = 985,
    MESSAGE_START_LEVELEXPAND                           = 986,
    MESSAGE_LEVELEXPAND_ERROR_10                        = 987,
    MESSAGE_LEVELEXPAND_ERROR_11                        = 988,
    MESSAGE_LEVELEXPAND_ERROR_20                        = 989,
    MESSAGE_LEVELEXPAND_ERROR_30                        = 990,
    MESSAGE_LEVELEXPAND_ERROR_31                        = 991,
    MESSAGE_LEVELEXPAND_ERROR_60                        = 992,
    
    MESSAGE_BALLON_HELP_MISSION_ACHIEVEMENT             = 993,
    MESSAGE_BALLON_HELP_MISSION_QUEST                   = 994,
    MESSAGE_UPGRADE_MATERIAL_MAX_EXP                    = 995,
    MESSAGE_BALLON_HELP_LEVELEXPAND                     = 996,

    MESSAGE_STARGATERING_HELP                           = 997,
    MESSAGE_STARGATERING_HELP_1                         = 998,

    /// <summary>
    /// MESSAGE_DONT_SELL6 sits at 999, far from DONT_SELL1 to DONT_SELL5 at 74 to 78. It can only
    /// be reached by name.
    /// </summary>
    MESSAGE_DONT_SELL6                             = 999,

    MESSAGE_MISSION_COMPLETE_GET_REWARD             = 1000,

    /// <summary>
    /// MESSAGE_TUTORIAL_NPC_SLOT_THIRD_n is 1001 + n for n from 0 to 8, directly after the mission
    /// reward text at 1000.
    /// </summary>
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_0               = 1001,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_1               = 1002,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_2               = 1003,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_3               = 1004,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_4               = 1005,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_5               = 1006,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_6               = 1007,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_7               = 1008,
    MESSAGE_TUTORIAL_NPC_SLOT_THIRD_8               = 1009,
    
    MESSAGE_SELECT_LANGUAGE                         = 1010,
    
    MESSAGE_HELP_AUTOSKILL                          = 1011,
    MESSAGE_HELP_RECALLFRIEND                       = 1012,
    
    // 컷씬 넘어가기 관련
    MESSAGE_CUTSCENE_SKIP_CHECK                     = 1013, 
    
    // 서번 던전 보스 안내창
    MESSAGE_NPC_NEED_UNLOCK                         = 1014,
    
    // 페이스북 초대문구
    MESSAGE_FACEBOOK_INVITE_TITLE                   = 1015,
    /// <summary>
    /// The two invitation texts take 1015 and 1016, and the guild battle star and reward post texts
    /// follow at 1017 to 1020.
    /// </summary>
    MESSAGE_FACEBOOK_INVITE_MSG                     = 1016,
    
    MESSAGE_GUILD_BATTLE_GET_STAR                   = 1017,   // 길드전 획득 별 문구
    MESSAGE_GUILD_BATTLE_LOST_STAR                  = 1018,   // 길드전 잃은 별 문구
    MESSAGE_GUILD_BATTLE_FAIL_STAR                  = 1019,   // 길드전 출격 실패 문구
    MESSAGE_GUILD_BATTLE_REWARD_POST                = 1020,   // 길드전 우체통 도착 문구 
    
    /// <summary>
    /// The Packet_GuildBattle entries take 1021 to 1072 consecutively. Their suffixes skip numbers
    /// while the values do not: MatchInfo_16 is 1042 and MatchInfo_19 is 1043, and Attack_17 is
    /// 1063 and Attack_21 is 1064. A server result code therefore has to be matched by name, not
    /// added to a base.
    /// </summary>
    MESSAGE_Packet_GuildBattleCheck_11              = 1021,   // 접속한 유저의 길드레벨이 1단계가 아닙니다.
    MESSAGE_Packet_GuildBattleCheck_12              = 1022,   // 유저의 캐릭터 별 등급이 5미만 입니다.
    MESSAGE_Packet_GuildBattleCheck_13              = 1023,   // 접속한 유저의 길드에 가입되어 있지 않습니다.
    MESSAGE_Packet_GuildBattleApply_11              = 1024,   // 길드전 참가신청 이미 신청한 경우
    MESSAGE_Packet_GuildBattleApply_12              = 1025,   // 접속한 유저가 길드에 가입되어 있지 않은 경우
    MESSAGE_Packet_GuildBattleApply_13              = 1026,   // 참여한 유저의 길드전 정보가 없는 경우
    MESSAGE_Packet_GuildBattleApply_14              = 1027,   // 이전에 길드전이 진행되었다가 출전정보를 받기전에 다시진행한 경우
    MESSAGE_Packet_GuildBattleApply_15              = 1028,   // 다른길드와 전쟁중인 길드
    MESSAGE_Packet_GuildBattleApply_16              = 1029,   // 인원부족
    MESSAGE_Packet_GuildBattleApply_17              = 1030,   // 매칭성공했지만 시작시간전 취소했을 경우
    MESSAGE_Packet_GuildBattleApply_18              = 1031,   // 경기종료 후 출전신청했다가 신청기간 다시 생성되어 답변받기 전에 신청했을 경우
    MESSAGE_Packet_GuildBattleApplyCancel_11        = 1032,   // 취소할 참가신청이 없는 경우
    MESSAGE_Packet_GuildBattleApplyCancel_12        = 1033,   // 참가신청 기간이 종료된 상태
    MESSAGE_Packet_GuildBattleApplyCancel_13        = 1034,   // 매칭완료되어 시작전
    MESSAGE_Packet_GuildBattleApplyCancel_14        = 1035,   // 매칭실패 상태
    MESSAGE_Packet_GuildBattleApplyCancel_15        = 1036,   // 길드전 시작시간이 되어 더 이상 취소할 수 없음
    MESSAGE_Packet_GuildBattleMatchInfo_11          = 1037,   // 참가신청 한 길드가 배정된 폴더가 없음
    MESSAGE_Packet_GuildBattleMatchInfo_12          = 1038,   // 출전신청 한 정보가 없을 경우
    MESSAGE_Packet_GuildBattleMatchInfo_13          = 1039,   // 유저의 길드정보가 없을 경우
    MESSAGE_Packet_GuildBattleMatchInfo_14          = 1040,   // 참여한 유저의 길드전 정보가 없을 경우
    MESSAGE_Packet_GuildBattleMatchInfo_15          = 1041,   // 참가한 유저의 길드정보에 길드전 정보가 없을 경우
    MESSAGE_Packet_GuildBattleMatchInfo_16          = 1042,   // 길드신청 없거나 매칭실패
    MESSAGE_Packet_GuildBattleMatchInfo_19          = 1043,   // 시간이 지난 길드전 매칭결과
    MESSAGE_Packet_GuildBattleAttackLog_11          = 1044,   // 공격 결과 로그 없음
    MESSAGE_Packet_GuildBattleReady_11              = 1045,   // 길드전 상대와 매칭되지 않아 접근 불가
    MESSAGE_Packet_GuildBattleReady_12              = 1046,   // 부대정비 가능한 시간이 아님
    MESSAGE_Packet_GuildBattleReady_13              = 1047,   // 출전정보 조회 불가 인원 없음
    MESSAGE_Packet_GuildBattleReady_14              = 1048,   // 출전정보 조회 불가 인게임 시간이 아님
    MESSAGE_Packet_GuildBattleReady_15              = 1049,   // 출전정보 조회 매칭안됨
    MESSAGE_Packet_GuildBattleReady_16              = 1050,   // 출전정보 조회 부대정비시간 아님
    MESSAGE_Packet_GuildBattleUserNpcList_11        = 1051,   // NPC정보 조회 인게임 시간이 아님
    MESSAGE_Packet_GuildBattleUserNpcList_12        = 1052,   // NPC정보 조회 인게임상대와 매칭 아님
    MESSAGE_Packet_GuildBattleUserNpcList_13        = 1053,   // NPC정보 조회 NPC 출전 정보 없음
    MESSAGE_Packet_GuildBattleUserNpcListEnemy_11   = 1054,   // 적 NPC정보 조회 인게임시간이 아님
    MESSAGE_Packet_GuildBattleUserNpcListEnemy_12   = 1055,   // 적 NPC정보 조회 인게임상대와 매칭되지 않아 접근 불가
    MESSAGE_Packet_GuildBattleUserNpcListEnemy_13   = 1056,   // 적 NPC정보 조회 NPC 출전 정보 없음
    MESSAGE_Packet_GuildBattleUserNpcListEnemy_14   = 1057,   // 적 NPC정보 조회 이전경기 정보 조회
    MESSAGE_Packet_GuildBattleAttack_11             = 1058,   // 공격하기에러 인게임시간이 아님
    MESSAGE_Packet_GuildBattleAttack_12             = 1059,   // 공격하기에러 인게임상대와 매칭되지 않아 접근 불가 상대가 없음
    MESSAGE_Packet_GuildBattleAttack_13             = 1060,   // 공격하기에러 NPC 출전 정보 없음 우리팀
    MESSAGE_Packet_GuildBattleAttack_14             = 1061,   // 공격하기에러 출전NPC 정보 없음 유저
    MESSAGE_Packet_GuildBattleAttack_15             = 1062,   // 공격하기에러 출전NPC 정보 없음 유저 상대팀
    MESSAGE_Packet_GuildBattleAttack_17             = 1063,   // 공격하기에러 이전경기 정보조회
    MESSAGE_Packet_GuildBattleAttack_21             = 1064,   // 우리팀 출전NPC는 리타이어 상태
    MESSAGE_Packet_GuildBattleAttack_22             = 1065,   // 우리팀 출전NPC 수만큼 격파됨 
    MESSAGE_Packet_GuildBattleAttackResult_11       = 1066,   // 공격결과 처리 인게임시간이 아님 
    MESSAGE_Packet_GuildBattleAttackResult_12       = 1067,   // 공격결과 처리 인게임상대와 매칭 안됨 
    MESSAGE_Packet_GuildBattleAttackResult_13       = 1068,   // 공격결과 처리 출격하지 않은 유저
    MESSAGE_Packet_GuildBattleAttackResult_14       = 1069,   // 유저 출전정보 없음 
    /// <summary>
    /// The guild battle reward entries end the packet block at 1070 to 1072. The post-receive pair
    /// (1071 and 1072) sits directly after the single Reward_15 entry.
    /// </summary>
    MESSAGE_Packet_GuildBattleReward_15             = 1070,   // 잠시 후 다시 이용하세요
    MESSAGE_Packet_GuildBattleRewardPostReceive_24  = 1071,   // 이미 보상을 받았습니다.
    MESSAGE_Packet_GuildBattleRewardPostReceive_25  = 1072,   // 보상을 받을 수 없습니다.
    
    /// <summary>
    /// MESSAGE_GUILD_HELP_TEXT_n is 1072 + n for n from 1 to 4. One step past that, 1072 + 5 =
    /// 1077, is the guild matching push text.
    /// </summary>
    MESSAGE_GUILD_HELP_TEXT_1                       = 1073,   // 길드 도움말 1
    MESSAGE_GUILD_HELP_TEXT_2                       = 1074,   // 길드 도움말 2
    MESSAGE_GUILD_HELP_TEXT_3                       = 1075,   // 길드 도움말 3
    MESSAGE_GUILD_HELP_TEXT_4                       = 1076,   // 길드 도움말 4
    
    MESSAGE_GUILD_MACHING_PUSH                      = 1077,   // 길드전 매칭 시작 알림 푸시
    
    /// <summary>
    /// MESSAGE_TUTORIAL_GUILD_ROOM_n is 1078 + n for n from 0 to 12. The guild war and guild window
    /// tutorials follow as 1091 + n and 1094 + n, each for n from 0 to 2.
    /// </summary>
    MESSAGE_TUTORIAL_GUILD_ROOM_0        	        = 1078,
    MESSAGE_TUTORIAL_GUILD_ROOM_1              		= 1079,
    MESSAGE_TUTORIAL_GUILD_ROOM_2            		= 1080,
    MESSAGE_TUTORIAL_GUILD_ROOM_3               	= 1081,
    MESSAGE_TUTORIAL_GUILD_ROOM_4               	= 1082,
    MESSAGE_TUTORIAL_GUILD_ROOM_5            		= 1083,
    MESSAGE_TUTORIAL_GUILD_ROOM_6		            = 1084,
    MESSAGE_TUTORIAL_GUILD_ROOM_7               	= 1085,
    MESSAGE_TUTORIAL_GUILD_ROOM_8               	= 1086,
    MESSAGE_TUTORIAL_GUILD_ROOM_9               	= 1087,
    MESSAGE_TUTORIAL_GUILD_ROOM_10               	= 1088,
    MESSAGE_TUTORIAL_GUILD_ROOM_11               	= 1089,
    MESSAGE_TUTORIAL_GUILD_ROOM_12               	= 1090,

    MESSAGE_TUTORIAL_GUILD_WAR_0            	    = 1091,
    MESSAGE_TUTORIAL_GUILD_WAR_1               		= 1092,
    MESSAGE_TUTORIAL_GUILD_WAR_2               		= 1093,

    MESSAGE_TUTORIAL_GUILD_WINDOW_0         	    = 1094,
    MESSAGE_TUTORIAL_GUILD_WINDOW_1            		= 1095,
    MESSAGE_TUTORIAL_GUILD_WINDOW_2            		= 1096,

    MESSAGE_GUILD_BATTLE_BREAK                      = 1097,   // N성 만큼 격파됬습니다.

    /// <summary>
    /// MESSAGE_GUILD_BATTLE_START_TUTOLIAL_n is 1097 + n for n from 1 to 3. Adding 0 gives
    /// MESSAGE_GUILD_BATTLE_BREAK at 1097, not a tutorial step.
    /// </summary>
    MESSAGE_GUILD_BATTLE_START_TUTOLIAL_1            = 1098,
    MESSAGE_GUILD_BATTLE_START_TUTOLIAL_2            = 1099,
    MESSAGE_GUILD_BATTLE_START_TUTOLIAL_3            = 1100,
    
    /// <summary>
    /// The five guild battle entry checks take 1101 to 1105. They are separate from the packet
    /// error texts at 1021 to 1072, though some cover similar cases.
    /// </summary>
    MESSAGE_GUILD_BATTLE_NO_REQUEST                  = 1101,   //길드전 신청을 하지 않아 출격할 수 없습니다.
    MESSAGE_GUILD_BATTLE_NO_ADMISSION                = 1102,   //길드원이 아니여서 출격할 수 없습니다.
    MESSAGE_GUILD_BATTLE_NO_QUIT                     = 1103,   //길드전 기간이 종료되어 출격 불가능 합니다.
    MESSAGE_GUILD_BATTLE_READY_HELP                  = 1104,   // 길드전 부대정비 도움말
    MESSAGE_GUILD_BATTLE_NO_GUILD                    = 1105,   // 길드상대와의 매칭이 실패해서 참여 불가

    MESSAGE_PVP_AUTO_SKILL_TOOLTIP                  = 1106,   // 자동 / 수동 스킬 발동 
    
    MESSAGE_BALLON_HELP_FLATRATE_SHOP_BEFORE_CHANNELING = 1107,
	
    MESSAGE_SMARTPOPUP_NOTICE                          = 1108,

    MESSAGE_PURCHASE_WARNING_NOTICE                          = 1109,

    /// <summary>
    /// HUD_TYPE_52 to HUD_TYPE_55 are 1058 + n (1110 to 1113), unrelated to the 144-based HUD run.
    /// Code that builds HUD keys from a number must branch on the number's range.
    /// </summary>
    HUD_TYPE_52                                     = 1110, 
    HUD_TYPE_53                                     = 1111, 
    HUD_TYPE_54                                     = 1112, 
    HUD_TYPE_55                                     = 1113, 

 	MESSAGE_BALLON_HELP_HATCHET 					= 1114, 
	
	MESSAGE_GUILD_SET_PURCHASE_PUSH					= 1115,
	
    MESSAGE_GUILD_BUFF_PURCHASE_PUSH				 = 1116,
    
    MESSAGE_GUILD_LVUP_PUSH						 = 1117,
    
    // 접근경로 경고 메시지 추가
    MESSAGE_ACQLINK_WARNING1                     = 1118,
    MESSAGE_ACQLINK_WARNING2                     = 1119,

    // 길드 길드어시스트에서 부재 상태 메시지
    MESSAGE_GUILD_DONATE_DAYLIMIT      = 1120,
    /// <summary>
    /// The guild donation and attendance warnings take 1120 to 1123. The guild info, shop, buff and
    /// menu help entries follow, one per value, up to 1132.
    /// </summary>
    MESSAGE_GUILD_DONATE_OK            = 1121,
    MESSAGE_GUILD_ATTEND_REWARD_WARNING1	 = 1122,
    MESSAGE_GUILD_ATTEND_CHECK_WARNING1  	     =  1123,
	
	// 길드 정보 서버전 서버 점검시간에 메시지 표시
    MESSAGE_GUILD_NO_INFO                   = 1124,
	
	// 길드샵 구매 오픈 완료 메시지
	MESSAGE_GUILD_SHOP_PURCHASE_OK					= 1125,
	
	// 길드샵 구매 구매하실 수 없는 상품입니다.
	MESSAGE_GUILD_SHOP_NON_ITEM						= 1126,
	
	// 길드샵 구매 NONCE 에러(서버 예외처리 오류로 올일 없음 체크만 하기위해)
  	MESSAGE_GUILD_SHOP_PURCHASE_AUTHORITY           = 1127,
	
	// 길드 버프 BUFF_INIT_WARNING
  	MESSAGE_GUILD_BUFF_BUFFINIT_WARNING1            = 1128,
  
    // 길드원 탭(출석) 클릭 도움말
  	MESSAGE_GUILD_ATTEND_MENU_CLICK_INFO		= 1129,
  
    // 보상 탭 클릭 도움말
  	MESSAGE_GUILD_ATTEND_REWARD_MENU_CLICK_INFO		= 1130,
  
    // 기부 탭 클릭 도움말
  	MESSAGE_GUILD_ATTEND_DONATE_MENU_CLICK_INFO		= 1131,
  
    // 꿈나무코인 탭 클릭 도움말
  	MESSAGE_GUILD_ATTEND_COIN_MENU_CLICK_INFO		= 1132,
  
    /// <summary>
    /// MESSAGE_GOH_PUSH_n is 1132 + n for n from 1 to 105, giving 1133 to 1237. With n = 106, 1132
    /// + 106 = 1238 is HUD_TYPE_56, so a push index past 105 yields a HUD key without any error.
    /// </summary>
    MESSAGE_GOH_PUSH_1                  = 1133, 
    MESSAGE_GOH_PUSH_2                  = 1134,
    MESSAGE_GOH_PUSH_3                  = 1135,
    MESSAGE_GOH_PUSH_4                  = 1136,
    MESSAGE_GOH_PUSH_5                  = 1137,
    MESSAGE_GOH_PUSH_6                  = 1138,
    MESSAGE_GOH_PUSH_7                  = 1139,
    MESSAGE_GOH_PUSH_8                  = 1140,
    MESSAGE_GOH_PUSH_9                  = 1141,
    MESSAGE_GOH_PUSH_10                 = 1142,
    MESSAGE_GOH_PUSH_11                 = 1143,
    MESSAGE_GOH_PUSH_12                 = 1144,
    MESSAGE_GOH_PUSH_13                 = 1145,
    MESSAGE_GOH_PUSH_14                 = 1146,
    MESSAGE_GOH_PUSH_15                 = 1147,
    MESSAGE_GOH_PUSH_16                 = 1148,
    MESSAGE_GOH_PUSH_17                 = 1149,
    MESSAGE_GOH_PUSH_18                 = 1150,
    MESSAGE_GOH_PUSH_19                 = 1151,
    MESSAGE_GOH_PUSH_20                 = 1152,
    MESSAGE_GOH_PUSH_21                 = 1153,
    MESSAGE_GOH_PUSH_22                 = 1154,
    MESSAGE_GOH_PUSH_23                 = 1155,
    MESSAGE_GOH_PUSH_24                 = 1156,
    MESSAGE_GOH_PUSH_25                 = 1157,
    MESSAGE_GOH_PUSH_26                 = 1158,
    MESSAGE_GOH_PUSH_27                 = 1159,
    MESSAGE_GOH_PUSH_28                 = 1160,
    MESSAGE_GOH_PUSH_29                 = 1161,
    MESSAGE_GOH_PUSH_30                 = 1162,
    MESSAGE_GOH_PUSH_31                 = 1163,
    MESSAGE_GOH_PUSH_32                 = 1164,
    MESSAGE_GOH_PUSH_33                 = 1165,
    MESSAGE_GOH_PUSH_34                 = 1166,
    MESSAGE_GOH_PUSH_35                 = 1167,
    MESSAGE_GOH_PUSH_36                 = 1168,
    MESSAGE_GOH_PUSH_37                 = 1169,
    MESSAGE_GOH_PUSH_38                 = 1170,
    MESSAGE_GOH_PUSH_39                 = 1171,
    MESSAGE_GOH_PUSH_40                 = 1172,
    MESSAGE_GOH_PUSH_41                 = 1173,
    MESSAGE_GOH_PUSH_42                 = 1174,
    MESSAGE_GOH_PUSH_43                 = 1175,
    MESSAGE_GOH_PUSH_44                 = 1176,
    MESSAGE_GOH_PUSH_45                 = 1177,
    MESSAGE_GOH_PUSH_46                 = 1178,
    MESSAGE_GOH_PUSH_47                 = 1179,
    MESSAGE_GOH_PUSH_48                 = 1180,
    MESSAGE_GOH_PUSH_49                 = 1181,
    MESSAGE_GOH_PUSH_50                 = 1182,
    MESSAGE_GOH_PUSH_51                 = 1183,
    MESSAGE_GOH_PUSH_52                 = 1184,
    MESSAGE_GOH_PUSH_53                 = 1185,
    MESSAGE_GOH_PUSH_54                 = 1186,
    MESSAGE_GOH_PUSH_55                 = 1187,
    MESSAGE_GOH_PUSH_56                 = 1188,
    MESSAGE_GOH_PUSH_57                 = 1189,
    MESSAGE_GOH_PUSH_58                 = 1190,
    MESSAGE_GOH_PUSH_59                 = 1191,
    MESSAGE_GOH_PUSH_60                 = 1192,
    MESSAGE_GOH_PUSH_61                 = 1193,
    MESSAGE_GOH_PUSH_62                 = 1194,
    MESSAGE_GOH_PUSH_63                 = 1195,
    MESSAGE_GOH_PUSH_64                 = 1196,
    MESSAGE_GOH_PUSH_65                 = 1197,
    MESSAGE_GOH_PUSH_66                 = 1198,
    MESSAGE_GOH_PUSH_67                 = 1199,
    MESSAGE_GOH_PUSH_68                 = 1200,
    MESSAGE_GOH_PUSH_69                 = 1201,
    MESSAGE_GOH_PUSH_70                 = 1202,
    MESSAGE_GOH_PUSH_71                 = 1203,
    MESSAGE_GOH_PUSH_72                 = 1204,
    MESSAGE_GOH_PUSH_73                 = 1205,
    MESSAGE_GOH_PUSH_74                 = 1206,
    MESSAGE_GOH_PUSH_75                 = 1207,
    MESSAGE_GOH_PUSH_76                 = 1208,
    MESSAGE_GOH_PUSH_77                 = 1209,
    MESSAGE_GOH_PUSH_78                 = 1210,
    MESSAGE_GOH_PUSH_79                 = 1211,
    MESSAGE_GOH_PUSH_80                 = 1212,
    MESSAGE_GOH_PUSH_81                 = 1213,
    MESSAGE_GOH_PUSH_82                 = 1214,
    MESSAGE_GOH_PUSH_83                 = 1215,
    MESSAGE_GOH_PUSH_84                 = 1216,
    MESSAGE_GOH_PUSH_85                 = 1217,
    MESSAGE_GOH_PUSH_86                 = 1218,
    MESSAGE_GOH_PUSH_87                 = 1219,
    MESSAGE_GOH_PUSH_88                 = 1220,
    MESSAGE_GOH_PUSH_89                 = 1221,
    MESSAGE_GOH_PUSH_90                 = 1222,
    MESSAGE_GOH_PUSH_91                 = 1223,
    MESSAGE_GOH_PUSH_92                 = 1224,
    MESSAGE_GOH_PUSH_93                 = 1225,
    MESSAGE_GOH_PUSH_94                 = 1226,
    MESSAGE_GOH_PUSH_95                 = 1227,
    MESSAGE_GOH_PUSH_96                 = 1228,
    MESSAGE_GOH_PUSH_97                 = 1229,
    MESSAGE_GOH_PUSH_98                 = 1230,
    MESSAGE_GOH_PUSH_99                 = 1231,
    MESSAGE_GOH_PUSH_100                = 1232,
    MESSAGE_GOH_PUSH_101                = 1233,
    MESSAGE_GOH_PUSH_102                = 1234,
    MESSAGE_GOH_PUSH_103                = 1235,
    MESSAGE_GOH_PUSH_104                = 1236,
    MESSAGE_GOH_PUSH_105                = 1237,
    
    /// <summary>
    /// HUD_TYPE_56 to HUD_TYPE_63 are 1182 + n (1238 to 1245). This is the third offset for HUD
    /// numbers, after 144 or 145 + n and 1058 + n.
    /// </summary>
    HUD_TYPE_56                         = 1238,
    HUD_TYPE_57                         = 1239,
    HUD_TYPE_58                         = 1240,
    HUD_TYPE_59                         = 1241,
    HUD_TYPE_60                         = 1242,
    HUD_TYPE_61                         = 1243,
    HUD_TYPE_62                         = 1244,
    HUD_TYPE_63                         = 1245,
  
    /// <summary>
    /// From 1246 to 1278, single entries for guild, shop, PVP point, purchase and account topics
    /// follow one another without runs. Each has to be referenced by its own name.
    /// </summary>
    MESSAGE_GUILD_SUB_GUILD_MASTER_WARNING1                 = 1246, // 부길드마스터 위임경고    
    MESSAGE_GUILD_JOIN_REQUEST_WARNING1                     = 1247, // 길드 가입 대기상태 변경 권한이 없어요
    MESSAGE_GUILD_GUILDWAR_END_REWARD_INFO                  = 1248,
    
    MESSAGE_GUILD_BUFF_INIT_INFO                            = 1249, // 길드버프 버프 초기화에 대한 별타입 설명창
    
    MESSAGE_STARGATERING_HELP_2                             = 1250,
    MESSAGE_STARGATERING_HELP_3                             = 1251,
    MESSAGE_GUILD_GUILD_LEVEL_UP                            = 1252,
    
	MESSAGE_GUILD_GUILDWAR_MATCH_CANCEL						= 1253,
	
	MESSAGE_GUILD_GUILDWAR_HINT								= 1254,
	
    MESSAGE_SHOP_MONTHLYRUBY_PURCHASE_WARNING1              = 1255,
           
    MESSAGE_SKILL_GRADE_NOT                                 = 1256,  
    
    MESSAGE_GUILDWAR_START_PUSH                               = 1257,
    
    MESSAGE_GUIDWAR_MATCHING_CANCEL                            = 1258,
    
    MESSAGE_GUILD_DUNGEON_COMPENSATIONBOX                      = 1259,
    
    MESSAGE_GUILDSHOP_SELECT_ITEM                       = 1260,
    
    MESSAGE_UISTRING_GUILD_SHOP_PURCHASE_OK             = 1261,
    
    MESSAGE_GUISTRING_GUILD_SHOP_PURCHASE_MAIL          = 1262,
    
    // 정산 계약이 되어있지 않다 팝업 메시지
    MESSAGE_SETTLEMENT_NO_APPLY  	    = 1263,
    
    // PVP Point 메시지
    MESSAGE_PVP_POINT_CHECK             = 1264,
    /// <summary>
    /// The PVP point check is 1264 and its result is 1265. The receive agreement text at 1266 and
    /// the three guild war cancel and reward texts at 1267 to 1269 follow.
    /// </summary>
    MESSAGE_PVP_POINT_RESULT            = 1265,
    
    MESSAGE_RECEIVE_AGREE               = 1266,
    
    MESSAGE_GUILDWAR_CANCEL             = 1267,
    MESSAGE_GUILDWAR_REWARD             = 1268,
    MESSAGE_GUILDWAR_REWARD_LATE        = 1269,

    MESSAGE_IAP_CASH_CONNECT                = 1270,          // 유닛톡 명품상점 사용하기 전 
    MESSAGE_ENCYCLOPEDIA_SPECIAL_INFO       = 1271,         // 도감 > 카테고리 스페셜 이미지가 없을 시 나오는 메시지
    MESSAGE_PATRON_SAINT_GET                = 1272,         // 도감 > 수호성 획득도 나오는 메시지
    MESSAGE_SPECIAL_PAKAGE_BUY              = 1273,         // 스페셜 패키지를 구매했습니다.
    MESSAGE_IAP_BUY_MONTHLYJUWEL_SUCCESS    = 1274,              // 월주스 구입 
    MESSAGE_SHOP_SPECIAL_BLANKINFO          = 1275,           // 구매할 수 있는 게 없습니다. 
    MESSAGE_BALLON_HELP_FRIEND_IOS          = 1276,                   // 친구 도움말 ios 수정
	/// <summary>
	/// The two account permission entries take 1277 and 1278, the last general messages before the
	/// buff and debuff pairs that start at 1279.
	/// </summary>
	MESSAGE_ACCOUNT_PERMISSIONS				= 1277,
	MESSAGE_ACCOUNT_PERMISSIONS_FAIL		= 1278,
	/// <summary>
	/// HUD texts of buffs and debuffs, one pair per changed stat, buff first.
	/// </summary>
	BUFF_PHYSICAL_ATTACK_UP                 = 1279,
	/// <summary>
	/// Pair k, counted from 0 for physical attack to 10 for critical rate, has its buff at 1279 +
	/// 2k and its debuff at 1280 + 2k. The buff value plus one therefore gives its debuff: attack
	/// speed is pair 6, so 1291 and 1292. For cool time the direction words are swapped,
	/// BUFF_COOL_TIME_DOWN then DEBUFF_COOL_TIME_UP, yet the buff still comes first.
	/// </summary>
	DEBUFF_PHYSICAL_ATTACK_DOWN             = 1280,
	BUFF_MAGECAL_ATTACK_UP                  = 1281,
	DEBUFF_MAGICAL_ATTACK_DOWN              = 1282,
	BUFF_PHYSICAL_DEFENSE_UP                = 1283,
	DEBUFF_PHYSICAL_DEFENSE_DOWN            = 1284,
	/// <summary>
	/// UFF_MAGICAL_DEFENSE_UP (1285) is the buff half of pair 3, magical defense, with
	/// DEBUFF_MAGICAL_DEFENSE_DOWN at 1286. Lookups by name must use it exactly as written.
	/// </summary>
	UFF_MAGICAL_DEFENSE_UP                  = 1285,
	DEBUFF_MAGICAL_DEFENSE_DOWN             = 1286,
	BUFF_MAX_HP_UP                          = 1287,
	DEBUFF_MAX_HP_DOWN                      = 1288,
	BUFF_MAX_MP_UP                          = 1289,
	DEBUFF_MAX_MP_DOWN                      = 1290,
	BUFF_ATTACK_SPEED_UP                    = 1291,
	DEBUFF_ATTACK_SPEED_DOWN                = 1292,
	BUFF_MOVE_SPEED_UP                      = 1293,
	DEBUFF_MOVE_SPEED_DOWN                  = 1294,
	BUFF_COOL_TIME_DOWN                     = 1295,
	DEBUFF_COOL_TIME_UP                     = 1296,
	BUFF_CRITICAL_ATTACK_TIMES_UP           = 1297,
	DEBUFF_CRITICAL_ATTACK_TIMES_DOWN       = 1298,
	BUFF_CRITICAL_ATTACK_RATE_UP            = 1299,
	DEBUFF_CRITICAL_ATTACK_RATE_DOWN        = 1300,
	/// <summary>
	/// VIP benefit texts, one per VIP grade from 0 (WigetVip reads MESSAGE_VIPINFO1 + grade).
	/// </summary>
	MESSAGE_VIPINFO1                        = 1301,
	MESSAGE_VIPINFO2                        = 1302,
	MESSAGE_VIPINFO3                        = 1303,
	MESSAGE_VIPINFO4                        = 1304,
	MESSAGE_VIPINFO5                        = 1305,
	MESSAGE_VIPINFO6                        = 1306,
	MESSAGE_VIPINFO7                        = 1307,
	/// <summary>
	/// Mail texts that take the sender's name (MailItem reads MAIL_RAID_ATTACKER_TOP3 and the next one).
	/// </summary>
	MAIL_RAID_ATTACKER_TOP3                 = 1308,
	/// <summary>
	/// Because 0 to 1309 has no gaps, casting any int in that range to eGameMessage yields a named
	/// member. Casting does no range check, though, and Enum.IsDefined returns true for MESSAGE_MAX
	/// itself, so a bound check against MESSAGE_MAX must be an explicit less-than test.
	/// </summary>
	MAIL_RAID_ATTACKER_TOP3_NEXT            = 1309,


	/// <summary>
	/// MESSAGE_MAX is one past the last message (1309), which makes it the count of entries, 1310.
	/// Any new message goes before it, and MESSAGE_MAX must then be raised by the same amount. It
	/// is not itself a key for any text.
	/// </summary>
	MESSAGE_MAX                             = 1310,
}
