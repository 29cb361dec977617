/*
 * Record of a guild battle check: battle status, end time as DateTime and as int, and the user's
 * grid type.
 */
using System;
public class RecvGuildCheckData
{
	public GuildBattleStatusType status_type;

	public DateTime end_date;

	public int i_end_date;

	public GuildGridType guild_grid;

	/// <summary>
	/// Status starts Normal, grid starts Member, and end_date starts at the current local time.
	/// i_end_date stays 0 and is not derived from end_date.
	/// </summary>
	public RecvGuildCheckData()
	{
		this.status_type = GuildBattleStatusType.Normal;
		this.end_date = DateTime.Now;
		this.guild_grid = GuildGridType.Member;
	}
}
