/// <summary>
/// Holds one wave ranking entry and a stage mission reward entry. Rank, area, NPC, play count, lap
/// and hero fields start at -1, and the rank percentages start at 100.
/// </summary>
public class RecvWaveRankData
{
	public long userSeq;

	public long userDB;

	public long userGuildSeq;

	public string userNick = string.Empty;

	public int iRank = -1;

	public int iLastArea = -1;

	public int iMainNpcID = -1;

	public int iPlayCount = -1;

	public int iClearLap = -1;

	public string strImgUrl = string.Empty;

	public int iOpenOption;

	public int iRewardID;

	public int iRewardArea;

	public int iScore;

	public int iMainNpcProperty;

	public int iMainNpcGrade;

	public int iDeleteUserFlag;

	/// <summary>
	/// fRankPer and iRankPer both start at 100, so a new entry reads as 100 percent.
	/// </summary>
	public float fRankPer = 100f;

	public int iRankPer = 100;

	public int iHeroID = -1;
}
/// <summary>
/// Reward record of table ID, count and reward index, all starting at zero.
/// </summary>
public class RecvStageMissionRewardData
{
	public int tableID;

	public int count;

	public int rewardIndex;
}
