/// <summary>
/// Record of one guild battle attack, with the attacker's and defender's user and guild sequences,
/// names, and the score gained.
/// </summary>
public class RecvGuildAttackLogData
{
	public long user_seq_attack;

	public long guild_seq_attack;

	public string user_name_attack;

	public long user_seq_defense;

	public long guild_seq_defense;

	public string user_name_defense;

	public long gain_score_cnt;

	/// <summary>
	/// Numbers start at 0 and names start empty, never null.
	/// </summary>
	public RecvGuildAttackLogData()
	{
		this.user_seq_attack = 0L;
		this.guild_seq_attack = 0L;
		this.user_name_attack = string.Empty;
		this.user_seq_defense = 0L;
		this.guild_seq_defense = 0L;
		this.user_name_defense = string.Empty;
		this.gain_score_cnt = 0L;
	}
}
