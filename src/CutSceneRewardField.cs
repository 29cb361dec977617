/// <summary>
/// Pairs a cut-scene group and fire condition with a reward type, reward ids and a count.
/// </summary>
public class CutSceneRewardField
{
    public int scGroup;
    public CutSceneTable.FireCondition fireCondition;
    public CashUseType rewardType;
    public System.Collections.Generic.List<int> rewardIDs;
    public int rewardCount;
}
