/*
 * Record of one user's guild battle entry: side, account, name, remaining battles, score, status
 * and its time limit, target name, player ID, grid, attack flag and last class.
 */
using System;
public class RecvGuildUserData
{
	public GuildType guildType;

	public long account_seq;

	public string nick_name;

	public int guild_user_remain_guild_battle_cnt;

	public int guild_user_current_score;

	public GuildBattleUserStatus guild_user_status_type;

	public DateTime guild_user_status_limit_time;

	public string nick_name_target;

	public long guild_battle_player_id;

	public GuildGridType guild_grid;

	public string attack_yn;

	public ClassType last_class_no;

	/// <summary>
	/// Account, counts, score and player ID start at -1; strings start empty; enums start at My,
	/// NOT_READY, Member and None.
	/// </summary>
	public RecvGuildUserData()
	{
		this.guildType = GuildType.My;
		this.account_seq = -1L;
		this.nick_name = string.Empty;
		this.guild_user_remain_guild_battle_cnt = -1;
		this.guild_user_current_score = -1;
		this.guild_user_status_type = GuildBattleUserStatus.NOT_READY;
		// Takes the local clock time at construction.
		this.guild_user_status_limit_time = DateTime.Now;
		this.nick_name_target = string.Empty;
		this.guild_battle_player_id = -1L;
		this.guild_grid = GuildGridType.Member;
		this.attack_yn = string.Empty;
		this.last_class_no = ClassType.None;
	}

	/// <summary>
	/// Writes the same values as the constructor, so a reused object looks freshly built. Any field
	/// added to the class must be reset in both places. The status time limit is set to the current
	/// local time again on each call.
	/// </summary>
	public void ReSetting()
	{
		this.guildType = GuildType.My;
		this.account_seq = -1L;
		this.nick_name = string.Empty;
		this.guild_user_remain_guild_battle_cnt = -1;
		this.guild_user_current_score = -1;
		this.guild_user_status_type = GuildBattleUserStatus.NOT_READY;
		this.guild_user_status_limit_time = DateTime.Now;
		this.nick_name_target = string.Empty;
		this.guild_battle_player_id = -1L;
		this.guild_grid = GuildGridType.Member;
		this.attack_yn = string.Empty;
		this.last_class_no = ClassType.None;
	}
}
