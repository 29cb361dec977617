/*
 * Record of one guild battle match, holding the local guild's and enemy guild's identity, marks,
 * score and user count side by side, plus the winner and loser sequences and an edit time.
 */
using System;
public class RecvGuildBattleMatchData
{
	public long guild_battle_match_seq;

	public long my_guild_seq;

	public string my_guild_name;

	public string my_guild_mark;

	public string my_guild_mark_wing;

	public int my_guild_gain_score_cnt;

	public int my_guild_user_cnt;

	public long enemy_guild_seq;

	public string enemy_guild_name;

	public string enemy_guild_mark;

	public string enemy_guild_mark_wing;

	public int enemy_guild_gain_score_cnt;

	public int enemy_guild_user_cnt;

	public long win_guild_seq;

	public long lose_guild_seq;

	public DateTime edit_date;

	public RecvGuildBattleMatchData()
	{
		// The match sequence starts at -1, while every other sequence starts at 0, so an unfilled
		// match stays distinguishable.
		this.guild_battle_match_seq = -1L;
		this.my_guild_seq = 0L;
		this.my_guild_name = string.Empty;
		this.my_guild_mark = string.Empty;
		this.my_guild_mark_wing = string.Empty;
		this.my_guild_gain_score_cnt = 0;
		this.my_guild_user_cnt = 0;
		this.enemy_guild_seq = 0L;
		this.enemy_guild_name = string.Empty;
		this.enemy_guild_mark = string.Empty;
		this.enemy_guild_mark_wing = string.Empty;
		this.enemy_guild_gain_score_cnt = 0;
		this.enemy_guild_user_cnt = 0;
		this.win_guild_seq = 0L;
		this.lose_guild_seq = 0L;
		// Takes the local clock time when the object is built, not a server time.
		this.edit_date = DateTime.Now;
	}
}
