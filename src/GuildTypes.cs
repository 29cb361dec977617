/// <summary>
/// The player's guild-war state (the server's my_guild_user_status_type and the STATUSTYPE of
/// Packet_GuildBattleReady).
/// </summary>
public enum GuildUserStatusType
{
	Ready = 0,
	Ready_Ing = 1,
}

/// <summary>
/// A guild member's join flag as GuildItem names it; the numbers are
/// GuildEnum.GrildMemberMemberJoinFlagType's.
/// </summary>
public enum eGuildMemberJoinFlag
{
	None = (int)GuildEnum.GrildMemberMemberJoinFlagType.JoinWaiting,
	Join = (int)GuildEnum.GrildMemberMemberJoinFlagType.JoinCompletion,
	Invite = (int)GuildEnum.GrildMemberMemberJoinFlagType.JoinInvite,
}

public delegate int MemberSort(RecvGuildMemberData a, RecvGuildMemberData b);

public delegate void MemberSelectFunc();

public delegate void GuildWarFunc();

public delegate void GuildVisitCloseFunc();
