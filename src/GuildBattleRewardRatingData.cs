/// <summary>
/// Holds one guild battle reward row: an id, min and max rating bounds, a result type and a reward
/// item id.
/// </summary>
public class GuildBattleRewardRatingData 
{
    public int GUILD_BATTLE_REWARD_RATING_ID = 0;

    public int GUILD_BATTLE_REWARD_RATING_MAX = 0;

    public int GUILD_BATTLE_REWARD_RATING_MIN = 0;

    public GuildBattleRewardRatingResultType GUILD_BATTLE_REWARD_RATING_RESULT;

    public int GUILD_BATTLE_REWARD_ITEM_ID = 0;

}
