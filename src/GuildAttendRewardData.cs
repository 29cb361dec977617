/// <summary>
/// Plain record of one attendance reward tier; every field starts at zero.
/// </summary>
public class GuildAttendRewardData
{
	public int seq;

	public int min_cnt;

	public int item_type;

	public int item_name_id;

	public int item_cnt;

	public int gold;

	public int guild_exp;

	public int item_box_name_id;
}
