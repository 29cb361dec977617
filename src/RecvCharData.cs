/// <summary>
/// Plain field container for one character's values, all starting at zero.
/// </summary>
public class RecvCharData
{
	public long iSeq = 0;
	public int iClassID = 0;
	public int iPlayerID = 0;
	public int iEXP = 0;
	public int iSkillID1 = 0;
	public int iSkillID2 = 0;
	public int iChatChannel;
	public int iExtra;
	public int iCostExpansion = 0;
}
