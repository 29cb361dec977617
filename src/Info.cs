/// <summary>
/// Plain data holders without logic: one holds an item's upgrade state and remaining time, the
/// other a list of characters with a type and grade.
/// </summary>
public class ItemUpgradeInfo
{
    public enum State
    {
        None     = 0,
        Upgrading = 1,
        Complete = 2,
    }

    /// <summary>
    /// A new instance starts at None, the enum's zero value.
    /// </summary>
    public State      state;
    public ItemKey    itemKey;
    public double     remainTime;
}

public class SynergyInfo
{
    public uint                 setTableID;
    public int                  type;
    public int                  typeGrade;
    public System.Collections.Generic.List<CharKey> charList;
}
