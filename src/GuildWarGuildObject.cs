/// <summary>
/// Holds one guild's entry in a guild war list, with identity, mark, name and tower damage, win
/// count and rating.
/// </summary>
public class GuildWarGuildObject
{
	public long _iSeq;

	public string _strGuildMark = string.Empty;

	public string _strGuildName = string.Empty;

	public int _iTowerDamagingValue;

	public int _iWinCount;

	public int _iRating;

	/// <summary>
	/// Overwrites only sequence, mark, name and damage; _iWinCount and _iRating keep their earlier
	/// values, and null strings are stored as given.
	/// </summary>
	public void SetInfo(long iSeq, string strMark, string strName, int iDamage)
	{
		this._iSeq = iSeq;
		this._strGuildMark = strMark;
		this._strGuildName = strName;
		this._iTowerDamagingValue = iDamage;
	}
}
