/// <summary>
/// Plain field container for one item's values; the two time fields are strings and stay null until
/// assigned.
/// </summary>
public class RecvItemData
{
	public long iSeq = 0;
	public int iResID = 0;
	public int iCount = 0;
	public int iProperty = 0;
	public int iAttrValueBonus = 0;
	public int iEquipClass = 0;
	public int iExtra = 0;
	public string strCurrentTime;
	public string strEnchantTime;
	public int iEnchantFlag = 0;
	public int iSkillID1 = 0;
	public int iSkillID2 = 0;
	public bool bIsNew = false;
}
