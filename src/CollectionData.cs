/// <summary>
/// Holds one collection row: id, name, item table ids, tab, reward type and value.
/// </summary>
public class CollectionData
{
    public uint id;

    public string name;

    public int[] itemTableIDs = null;

    public int rewardType;

    public int rewardValue;

    public int tab;
}
