/// <summary>
/// Two parameterless void callback types, one each for failure and success.
/// </summary>
public delegate void GuildFindFailFunc();
public delegate void GuildFindSuccessFunc();
