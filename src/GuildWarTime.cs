/*
 * Groups four DateTime bounds: start and end of a request window and of a guildwar start window.
 */
using System;
using UnityEngine;

public class GuildWarTime
{
    public DateTime request_EnableTime_Start;
    public DateTime request_EnableTime_End;

    public DateTime guildwar_StartTime_Start;
    public DateTime guildwar_StartTime_End;
}
