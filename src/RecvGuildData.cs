/*
 * Record of one guild's full state: identity and master, war ranking and rating, membership and
 * notice, money, level and experience, attendance and donation flags and rates, four buff levels,
 * and battle counts.
 */
using System;
public class RecvGuildData
{
	public long GuildSeq;

	public long GuildMaster_UserSeq;

	public int GuildMarkNum;

	public int GuildAutoJoinFlag;

	public int GuildLastWarRanking;

	public int GuildWarRanking;

	public int GuildWarRating;

	public string GuildName;

	public DateTime GuildCreateDate;

	public int GuildMemberCount;

	public string GuildNotice;

	public int GuildJoinFlag;

	public int GuildWarJoinFlag;

	public int GuildRewardValue;

	public string GuildMaster_Channel_User_Id;

	public int guild_money;

	public int guild_level;

	public int guild_exp;

	public int guild_min_exp;

	public int guild_max_exp;

	public string guild_mark_wing;

	public int guild_today_cnt;

	public int guild_yesterday_cnt;

	public int guild_coin;

	public bool user_today_attend_check;

	public bool user_attend_reward_check;

	public bool user_attend_reward_get;

	public bool user_donation_check;

	public int guild_donation_max;

	public int guild_donation_min;

	public float guild_donation_payback_percent;

	public float guild_donation_gold_percent;

	public float guild_donation_exp_percent;

	public int guild_buff_gold_level;

	public int guild_buff_exp_level;

	public int guild_buff_npc_level;

	public int guild_buff_item_level;

	public int battle_cnt;

	public int win_cnt;

	public int lose_cnt;

	public int draw_cnt;

	/// <summary>
	/// Left at DateTime.MinValue until assigned.
	/// </summary>
	public DateTime remain_guild_free_buff_time;

	/// <summary>
	/// Each new object sets this to the local time plus 5,000,000 seconds, about 57.9 days ahead.
	/// For example, an object built at noon gets a time nearly 58 days later at about 4:53 PM.
	/// </summary>
	public DateTime guild_attend_remain_time = DateTime.Now.AddSeconds(5000000.0);
}
