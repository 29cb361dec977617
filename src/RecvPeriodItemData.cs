/// <summary>
/// Pairs an item table ID with its end time kept as a raw string.
/// </summary>
public class RecvPeriodItemData
{
	public int iTableID;

	public string strEndTime;
}
