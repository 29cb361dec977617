/// <summary>
/// Pairs a table id with its name string.
/// </summary>
public class NameStringData
{
	public int tableID;
	public string nameString;
}
