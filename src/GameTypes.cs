/*
 * Declares enums, callback delegate types and two small data structs that the rest of the game
 * shares; nothing here holds state or logic. Every enum member has an explicit integer, so a value
 * stored or sent as a number maps back only by exact match. Several enums leave gaps or end in a
 * bound member. Changing or reordering any number changes what previously saved or received
 * integers mean.
 */
using UnityEngine;

public enum AREventType
{
    GuildName = 0,
    Npc = 1,
}

/// <summary>
/// No member is 0, so default(AttackDefenseType) and any uninitialised field hold a value that
/// matches neither Physical nor Magical.
/// </summary>
public enum AttackDefenseType
{
    Physical = 1,
    Magical = 2,
}

public enum BGMType
{
    None = 0,
    Login = 1,
    Main = 2,
    StageStart = 3,
    Stage = 4,
    CutScene = 5,
    CameraEvent = 6,
}

public delegate void BackFunc();

/// <summary>
/// Marked serializable so Unity can save these fields on components and assets, with Condition
/// stored as its integer 0 to 2.
/// </summary>
[System.Serializable]
public struct BatchLabelItem
{
    public BatchLabelItem.ConditionType Condition;
    public string ConditionText;
    public string eUIStringType;

    public enum ConditionType
    {
        CONTAINS = 0,
        STARTS_WITH = 1,
        ENDS_WITH = 2,
    }
}

/// <summary>
/// Count equals the number of strategies before it (values 0 to 4 give 5), so it can bound loops or
/// arrays but is not itself a strategy.
/// </summary>
public enum BattleStrategy
{
    Default = 0,
    Guard = 1,
    StandBy = 2,
    TowerAttack = 3,
    TargetAttack = 4,
    Count = 5,
}

public delegate void ButtonCallbackFun();

public delegate void ButtonOnFunc(bool func);

public enum CDNcountry
{
    None = 0,
    KOREA = 1,
    JAPAN = 2,
    GLOBAL = 3,
    ALL = 4,
}

public delegate void CallbackFun();

/// <summary>
/// Values jump after Treasure (20, then 24, 26, 31, 50 and 170), so they do not form a dense range
/// and casting a running index to this enum yields unnamed values.
/// </summary>
public enum CashUseType
{
    None = 0,
    Juwel = 1,
    Gold = 2,
    Life = 3,
    Lottery = 4,
    PartyCost = 5,
    ExpandNPC = 6,
    ExpandItem = 7,
    MPPotion = 8,
    Present = 9,
    Period = 10,
    SpecialPoint = 11,
    PVPPoint = 12,
    Discount = 13,
    Package = 14,
    Friend = 15,
    Item = 16,
    SpecialCoin = 17,
    NPC = 18,
    CommuterTicket = 19,
    Treasure = 20,
    EventWing = 24,
    Wing = 26,
    GuildCoin = 31,
    ComposeOpen = 50,
    DungeonWithFriend = 170,
}

/// <summary>
/// MAXTYPE is 6, one past the last mode at 5.
/// </summary>
public enum ChallengeModeType
{
    PVP = 0,
    WAVE = 1,
    GUILDWAR = 2,
    INFINITY_TOWER = 3,
    DRAGON_DEMO = 4,
    SIXTH_DEV = 5,
    MAXTYPE = 6,
}

/// <summary>
/// Members 1 to 24 come in pairs: each odd value is an ascending order and the next even value the
/// matching descending one, e.g. Hp_Asc 11 and Hp_Desc 12. The class pair 25/26 and CharEquipTime
/// 27 stand outside that pattern.
/// </summary>
public enum CharSortOption
{
    None = 0,
    Default_Asc = 1,
    Default_Desc = 2,
    AttackPysical_Asc = 3,
    AttackPysical_Desc = 4,
    DefensePysical_Asc = 5,
    DefensePysical_Desc = 6,
    AttackMagical_Asc = 7,
    AttackMagical_Desc = 8,
    DefenseMagical_Asc = 9,
    DefenseMagical_Desc = 10,
    Hp_Asc = 11,
    Hp_Desc = 12,
    Grade_Asc = 13,
    Grade_Desc = 14,
    Level_Asc = 15,
    Level_Desc = 16,
    Enchant_Asc = 17,
    Enchant_Desc = 18,
    Skill_Asc = 19,
    Skill_Desc = 20,
    Property_Asc = 21,
    Property_Desc = 22,
    Unique_Asc = 23,
    Unique_Desc = 24,
    ClassAscending = 25,
    ClassDescending = 26,
    CharEquipTime = 27,
}

public enum ClassType
{
    None = 0,
    Melee = 1,
    Range = 2,
    Magic = 3,
}

public delegate void CloseNextFunc();

public enum CollectionCategoty
{
    CAMP_GUARDIAN = 0,
    CAMP_LIGHT_1 = 1,
    CAMP_LIGHT_3 = 2,
    CAMP_LIGHT_5 = 3,
    CAMP_DARK_1 = 4,
    CAMP_DARK_3 = 5,
    CAMP_DARK_5 = 6,
    CAMP_ETC = 7,
}

public delegate void CollectionSelectNextFunc();

/// <summary>
/// Unlike BatchLabelItem, this struct lacks [System.Serializable], so Unity does not save its
/// fields in the inspector.
/// </summary>
public struct ConditionedItem
{
    public GameObject TargetObject;
    public string eUIStringType;
}

public delegate void CostEffectAfterCallBack();

public enum DummyName
{
    dummyname01 = 0,
    dummyname02 = 1,
    dummyname03 = 2,
}

/// <summary>
/// None is -1, so the default value 0 is Normal rather than None. Max (4) counts the real
/// difficulties 0 to 3.
/// </summary>
public enum DungeonDifficulty
{
    None = -1,
    Normal = 0,
    Hard = 1,
    VeryHard = 2,
    VeryVeryHard = 3,
    Max = 4,
}

/// <summary>
/// Guild is 20 after a run ending at 8, leaving 9 to 19 unnamed.
/// </summary>
public enum DungeonType
{
    Normal = 0,
    Special_Coin = 1,
    Evolution = 2,
    Special_NPC = 3,
    Special_GOLD = 4,
    Special_EXP = 5,
    Special_STONE_FIRE = 6,
    Special_STONE_WATER = 7,
    Special_STONE_WIND = 8,
    Guild = 20,
}

/// <summary>
/// Max is 46, one past the last effect at 45. EffectValueType below follows the same pattern, with
/// Max 13 after MaxMP at 12.
/// </summary>
public enum EffectType
{
    None = 0,
    PhysicalDamage = 1,
    MagicalDamage = 2,
    DecreaseMP = 3,
    DamageMP = 4,
    RecoverHP = 5,
    ChangeMaxHP = 6,
    RecoverMP = 7,
    ChangeMaxMP = 8,
    PhysicalChangeAttackPoint = 9,
    MagicalChangeAttackPoint = 10,
    PhysicalChangeDefensePoint = 11,
    MagicalChangeDefensePoint = 12,
    ChangeCritical = 13,
    ChangeCriticalRate = 14,
    ChangeAttackSpeed = 15,
    ChangeMoveSpeed = 16,
    ReflectDamage = 17,
    AbsorbTargetDamage = 18,
    RemoveBuffEffects = 19,
    RemoveDebuffEffects = 20,
    ChangeCoolTime = 21,
    Stun = 22,
    Silence = 23,
    Freeze = 24,
    Unbeatable = 25,
    Horror = 26,
    Sleep = 27,
    Provoke = 28,
    Confuse = 29,
    Shield = 30,
    Revival = 31,
    Summon = 32,
    IgnorePhysicalDamage = 33,
    IgnoreMagicalDamage = 34,
    IgnoreStun = 35,
    IgnoreSilence = 36,
    IgnoreFreeze = 37,
    IgnoreHorror = 38,
    IgnoreSleep = 39,
    IgnoreConfuse = 40,
    SkillDamageImmune = 41,
    SwitchToFriendHealTheDamage = 42,
    HealTransfer = 43,
    SwitchToPersonalHealTheSkillDamage = 44,
    PhysicalDamageDecrease = 45,
    Max = 46,
}

public enum EffectValueType
{
    None = 0,
    Assignment = 1,
    PhysicalAttackPoint = 2,
    MagicalAttackPoint = 3,
    PhysicalDefensePoint = 4,
    MagicalDefensePoint = 5,
    HP = 6,
    MP = 7,
    CriticalProbability = 8,
    AttackSpeed = 9,
    MoveSpeed = 10,
    MaxHP = 11,
    MaxMP = 12,
    Max = 13,
}

public enum EvolutionClassType
{
    None = 0,
    All = 1,
    PatronSaint = 2,
    SpecialBoss = 3,
    SpecialNomal = 4,
    Boss = 5,
    Nomal = 6,
    Spirit = 7,
}

public enum FriendListSortOption
{
    Access = 0,
    Level = 1,
}

public delegate void FriendLoadFunc(int friendType);

public enum FriendType
{
    SocialFriend = 0,
    SocialInvite = 1,
    GameFriend = 2,
    NewGameFriend = 3,
}

public enum GOHPluginAction
{
    FeaturedReportProgress = 0,
    FeaturedIncrementAchievement = 1,
    FeaturedShowAchievement = 2,
    FeaturedReportScore = 3,
    FeaturedShowLeaderBoard = 4,
    FeaturedShowLeaderBoardAll = 5,
}
