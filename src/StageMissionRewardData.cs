/// <summary>
/// Holds an id, a replay count, reward item table ids and reward counts.
/// </summary>
public class StageMissionRewardData
{
    public int ID;

    public int ReplayCount;

    public uint[] RewardItemTableID;

    public int[] RewardCount;
}
