/// <summary>
/// Record of guild buff state for four kinds (gold, exp, npc, item). Each kind has a level, a
/// current value, a next value and a needed point cost. Shared fields hold the reset count and
/// cost, the remaining points and the maximum level.
/// </summary>
public class RecvGuildBuffData
{
	public int guild_buff_gold_level;

	public int guild_buff_exp_level;

	public int guild_buff_npc_level;

	public int guild_buff_item_level;

	public int guild_buff_gold;

	public int guild_buff_exp;

	public int guild_buff_npc;

	public int guild_buff_item;

	public int guild_buff_gold_next;

	public int guild_buff_exp_next;

	public int guild_buff_npc_next;

	public int guild_buff_item_next;

	public int guild_buff_gold_need_point;

	public int guild_buff_exp_need_point;

	public int guild_buff_npc_need_point;

	public int guild_buff_item_need_point;

	public int guild_buff_init_cnt;

	public int guild_buff_init_money;

	public int guild_buff_remain_point;

	public int guild_buff_max_level;

	/// <summary>
	/// Every field ends up zero. Those not assigned here, such as guild_buff_max_level, keep the
	/// language default of 0.
	/// </summary>
	public RecvGuildBuffData()
	{
		this.guild_buff_gold_level = 0;
		this.guild_buff_exp_level = 0;
		this.guild_buff_npc_level = 0;
		this.guild_buff_item_level = 0;
		this.guild_buff_gold = 0;
		this.guild_buff_exp = 0;
		this.guild_buff_npc = 0;
		this.guild_buff_item = 0;
		this.guild_buff_gold_next = 0;
		this.guild_buff_exp_next = 0;
		this.guild_buff_npc_next = 0;
		this.guild_buff_item_next = 0;
		this.guild_buff_gold_need_point = 0;
		this.guild_buff_exp_need_point = 0;
		this.guild_buff_npc_need_point = 0;
		this.guild_buff_item_need_point = 0;
		this.guild_buff_init_cnt = 0;
		this.guild_buff_init_money = 0;
		this.guild_buff_remain_point = 0;
		this.guild_buff_gold_level = 0;
	}
}
