/*
 * Holds the state of one guild battle as two parallel field sets. Fields ending in _1 describe one
 * guild and fields ending in _2 the other, covering name, marks, scores, ranking, user count and
 * win, loss and draw counts. Shared fields hold battle status, end time, the local user's status,
 * each side's user list and the battle counts.
 */
using System;
using System.Collections.Generic;
public class RecvGuildMainData
{
	public long guild_seq_1;

	public string guild_name_1;

	public int gain_score_cnt_1;

	public int Now_gain_score_cnt_1;

	public string guild_mark_1;

	public string guild_mark_wing_1;

	public int guild_ranking_1;

	public int guild_user_cnt_1;

	public int win_cnt_1;

	public int lose_cnt_1;

	public int draw_cnt_1;

	public long guild_seq_2;

	public string guild_name_2;

	public int gain_score_cnt_2;

	public int Now_gain_score_cnt_2;

	public string guild_mark_2;

	public string guild_mark_wing_2;

	public int guild_ranking_2;

	public int guild_user_cnt_2;

	public int win_cnt_2;

	public int lose_cnt_2;

	public int draw_cnt_2;

	public GuildBattleStatusType status_type;

	public DateTime end_date;

	public GuildUserStatusType my_guild_user_status_type;

	public List<RecvGuildUserData> user_list1;

	public List<RecvGuildUserData> user_list2;

	public int remain_battle_cnt;

	public int max_battle_cnt;

	public bool bStatusChageOne;

	public bool bOneScoreCnt;

	public long win_guild_seq;

	public long lose_guild_seq;

	public long tcp_server_seq;

	public RecvGuildMainData()
	{
		// Sequences, scores and rankings start at 0, while user, win, loss and draw counts start
		// at -1.
		this.guild_seq_1 = 0L;
		this.guild_name_1 = string.Empty;
		this.gain_score_cnt_1 = 0;
		this.Now_gain_score_cnt_1 = 0;
		this.guild_mark_1 = string.Empty;
		this.guild_mark_wing_1 = string.Empty;
		this.guild_ranking_1 = 0;
		// This -1 lets callers tell a count that has not been received from a real 0.
		this.guild_user_cnt_1 = -1;
		this.win_cnt_1 = -1;
		this.lose_cnt_1 = -1;
		this.draw_cnt_1 = -1;
		this.guild_seq_2 = 0L;
		this.guild_name_2 = string.Empty;
		this.gain_score_cnt_2 = 0;
		this.Now_gain_score_cnt_2 = 0;
		this.guild_mark_2 = string.Empty;
		this.guild_mark_wing_2 = string.Empty;
		this.guild_ranking_2 = 0;
		this.guild_user_cnt_2 = -1;
		this.win_cnt_2 = -1;
		this.lose_cnt_2 = -1;
		this.draw_cnt_2 = -1;
		this.status_type = GuildBattleStatusType.Normal;
		// Takes the local clock time at construction.
		this.end_date = DateTime.Now;
		this.my_guild_user_status_type = GuildUserStatusType.Ready;
		// Both lists are created empty here, so they are never null on a new object.
		this.user_list1 = new List<RecvGuildUserData>();
		this.user_list2 = new List<RecvGuildUserData>();
		this.remain_battle_cnt = 0;
		this.max_battle_cnt = 0;
		this.bStatusChageOne = false;
		// Starts true, unlike bStatusChageOne, which starts false.
		this.bOneScoreCnt = true;
		this.win_guild_seq = 0L;
		this.lose_guild_seq = 0L;
		// Starts at 1 rather than 0.
		this.tcp_server_seq = 1L;
	}
}
