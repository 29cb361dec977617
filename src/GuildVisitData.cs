/*
 * Carries a guild_seq value, a FromMainScene flag and a VisitCloseNextFunc delegate together.
 */
using UnityEngine;

public class GuildVisitData
{
    public long guild_seq;
    public bool FromMainScene;
    public GuildVisitCloseFunc VisitCloseNextFunc;
}
