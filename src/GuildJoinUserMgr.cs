/// <summary>
/// Three parameterless void callback types that carry no result data.
/// </summary>
public delegate void GuildRankingFunc();
public delegate void GuildRecommendFunc();
public delegate void GuildSelectFunc();
