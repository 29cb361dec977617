/// <summary>
/// Holds one challenge mode row: id, name and name id, Open and Condition values, description id,
/// BGM and environment sound names.
/// </summary>
public class ChallengeModeData
{
    public int ID = 0;

    public string ChallengeName;

    public uint NameID;

    public int Open = 0;

    public int Condition = 0;

    public uint DescriptionID;

    public string strBGM;

    public string strENVSound;
}
