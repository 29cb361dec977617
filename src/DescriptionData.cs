/// <summary>
/// Maps a description ID to its description text.
/// </summary>
public class DescriptionData
{
    public uint ID;
    public string DescString;
}
