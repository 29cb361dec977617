/// <summary>
/// Parameterless void callbacks plus small guild enums: tabs closed by a Max count, numbered member
/// roles, list kinds and side types.
/// </summary>
public delegate void GuildUpdateFunc();
public delegate void GuildUpdateFailFunc();

public enum GuildTab
{
    GuildAll,
    GuildBuff,
    GuildInfo,
    GuildRecommend,
    GuildBoard,
    GuildShop,
    GuildBattleInfo,
    
    Max,
}

public enum GuildGridType
{
    /// <summary>
    /// The gap after SubMaster leaves values 2 to 9 free, and Member is 10.
    /// </summary>
    Master      = 0,
    SubMaster   = 1,

    Member      = 10,
}

public enum GuildListItem
{
    Guild,
    Ranking,
    Member,
    BattleInfo,
    Max,
    Buff
}

public enum GuildType
{
    My = 0,
    Enemy = 1,
    GUILD = 2,
    GUILDBATTLE = 3,
}

public enum GuildDungeonGoPenelType
{
    Guild = 202,
}
