/// <summary>
/// Equipment slots: the SlotNo of the weapon, armor and accessory tables (armor 0, weapons 1 and
/// 2, accessories 3 to 6). Max is no slot.
/// </summary>
public enum PartsType
{
    Armor = 0,
    Weapon_P = 1,
    Weapon_S = 2,
    Ring = 3,
    Wing = 4,
    Earring = 5,
    Necklace = 6,
    Max = 7,
    PartsType_Armor = Armor,
    _BODY = Armor,
    _1HWeapon = Weapon_P,
    /// <summary>
    /// Accessory slots below this one are worn and have stats.
    /// </summary>
    PartsType_AccessoryMax = Max,
}

/// <summary>
/// Table a table ID belongs to (GameFramework.GetTableType).
/// </summary>
public enum TableType
{
    _NPC,
    _Hero,
    _Weapon,
    _Armor,
    _Accesory,
    _Skill,
    _NPCSkill,
}

/// <summary>
/// Reward of a stage or mode result.
/// </summary>
public enum RewardType
{
    Gold,
    Item,
    NPC,
    FriendShip,
}

public enum RewardTypeMode
{
}

/// <summary>
/// Shop tabs (the cash-shop table's category). The tab bar shows Lottery up to EliteStar.
/// </summary>
public enum ShopCategoryType
{
    None = 0,
    Lottery = 1,
    Gold = 2,
    Life = 3,
    Cash = 4,
    Etc = 5,
    Special = 6,
    EliteStar = 7,
}

/// <summary>
/// Item of a mail (the server's item_type). The numbers are those of CashUseType
/// (GameUtil.ConvertMailItemTypeTo casts one to the other) and name the UI strings
/// UISTRING_MAILITEM_n.
/// </summary>
public enum MailItemType
{
    None = (int)CashUseType.None,
    Juwel = (int)CashUseType.Juwel,
    Gold = (int)CashUseType.Gold,
    Life = (int)CashUseType.Life,
    Lottery = (int)CashUseType.Lottery,
    PartyCost = (int)CashUseType.PartyCost,
    ExpandNPC = (int)CashUseType.ExpandNPC,
    ExpandItem = (int)CashUseType.ExpandItem,
    MPPotion = (int)CashUseType.MPPotion,
    Period = (int)CashUseType.Period,
    SpecialPoint = (int)CashUseType.SpecialPoint,
    PVPLife = (int)CashUseType.PVPPoint,
    Discount = (int)CashUseType.Discount,
    Friend = (int)CashUseType.Friend,
    Item = (int)CashUseType.Item,
    SpecialCoin = (int)CashUseType.SpecialCoin,
    NPC = (int)CashUseType.NPC,
    Treasure = (int)CashUseType.Treasure,
    Wing = (int)CashUseType.Wing,
    Guild = 30,
    GuildCoin = (int)CashUseType.GuildCoin,
    DungeonWithFriend = (int)CashUseType.DungeonWithFriend,
}

/// <summary>
/// Mailbox tabs (the server's post_type / package_type); the tab bar shows Life up to Expired.
/// </summary>
public enum MailCategoryType
{
    Life = 0,
    Friend = 1,
    Lottery = 2,
    Present = 3,
    Package = 4,
    Expired = 5,
    Count = 6,
}

/// <summary>
/// Reward of a guild mail (the server's reward_box_type).
/// </summary>
public enum MailGuildItemType
{
    Gold = 1,
    Juwel = 2,
    SpecialPoint = 3,
    Life = 4,
    PVPLife = 5,
    Friend = 6,
    Gacha = 7,
    Stone = 8,
    Acc = 9,
    ExpandNPC = 10,
    GuildCoin = 11,
}

/// <summary>
/// Currencies TopMenuPanel animates; the value indexes its icon list.
/// </summary>
public enum PointType
{
    Life = 0,
    Gold = 1,
    Juwel = 2,
    SpecialPoint = 3,
    Count = 4,
}

/// <summary>
/// Party slot of a troop (the server's equip slot numbers); NonEquip is no slot.
/// </summary>
public enum NpcEquipSlot
{
    NonEquip = 0,
    Slot1 = 1,
    Slot2 = 2,
    Slot3 = 3,
    Slot4 = 4,
    Slot5 = 5,
    Slot6 = 6,
    Slot7 = 7,
    Slot8 = 8,
}

/// <summary>
/// Reward of a completed collection set (the server's rewardtype and the collection table's
/// RewardType). The numbers index CollectionPanel's reward icons: 1 the friendship icon, 2 gold,
/// 3 garnet; a stat reward has no icon.
/// </summary>
public enum CollectionRewardType
{
    SpecialPoint = 1,
    Gold = 2,
    Garnet = 3,
    Stat = 4,
}

/// <summary>
/// Item IDs of the super pack 6 goods, which the mail and purchase logs report as type 7.
/// </summary>
public enum HardCodeItemID
{
    SUPERPACK6_1 = 300061,
    SUPERPACK6_2 = 300062,
    SUPERPACK6_3 = 300063,
    SUPERPACK6_4 = 300064,
    SUPERPACK6_5 = 300065,
}

/// <summary>
/// Where a troop came from, for the troop-take log.
/// </summary>
public enum CardTakeType
{
    Lottery = 2,
    NPC_SLOT_UNLOCK = 3,
}

/// <summary>
/// Kind of goods in a sell reply (its TYPE).
/// </summary>
public enum ChangeProbState
{
    ITEM_CHANGE = 1,
    NPC_CHANGE = 2,
}

/// <summary>
/// TYPE of a sell request.
/// </summary>
public enum SELL_TYPE
{
    DIRECT_SELL = 1,
}

/// <summary>
/// TYPE of a lock request.
/// </summary>
public enum UnitTypeDefine
{
    UNIT_TYPE_NPC = 2,
}

/// <summary>
/// Rows of the rank table.
/// </summary>
public enum RankCategoryType
{
    TroopRankScore = 1,
}

/// <summary>
/// Difficulty tabs of the stage-mission rewards: Normal to Veryhard follow DungeonDifficulty;
/// Stone_Fire is the fire-crystal help page.
/// </summary>
public enum StageCategoryType
{
    Normal = 0,
    Hard = 1,
    Veryhard = 2,
    Stone_Fire = 3,
}

/// <summary>
/// Mission state as the server sends it (mission_state); past Doing a mission is achieved.
/// </summary>
public enum MissionState
{
    BeforeMission = -1,
    Doing = 0,
    Accept = Doing,
    GettingReward = 1,
    Completion = 2,
}

/// <summary>
/// Slots of RecvGlobalValue.g_PVPInfo: 0 rank, 1 rating, 2 matches, 3 wins, 4 best streak,
/// 5 PVP life, 7 reward index.
/// </summary>
public enum PVPInfo
{
    Rank = 0,
    Life = 5,
}

/// <summary>
/// Attendance kinds of the attendance table.
/// </summary>
public enum eAttendType
{
    AttendOneDay,
    AttendNew,
    AttendExisting,
    AttendInactivity,
}

/// <summary>
/// One-time offers: each is a bit of RecvGlobalValue.g_order_flag (the server's order_flag), set
/// once the offer is bought or shown. All is every bit.
/// </summary>
public enum OrderType
{
    None = 0,
    LoginPackage = 1 << 0,
    LoginPackage2 = 1 << 1,
    LoginPackage3 = 1 << 2,
    SpecialGachaPackage = 1 << 3,
    SpecialPointPackage = 1 << 4,
    NpcEnchant = 1 << 5,
    NpcGrown = 1 << 6,
    LifePackage = 1 << 7,
    LoginPackage4 = 1 << 8,
    LoginPackage5 = 1 << 9,
    LoginPackage6 = 1 << 10,
    DungeonPackage = 1 << 11,
    LoginPackage7 = 1 << 12,
    LoginPackage8 = 1 << 13,
    LoginPackage9 = 1 << 14,
    LoginPackage10 = 1 << 15,
    LoginPackage11 = 1 << 16,
    LoginPackage12 = 1 << 17,
    All = -1,
}
