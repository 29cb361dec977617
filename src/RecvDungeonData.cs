/// <summary>
/// Plain record of one stage result: lap time, star count and the stage data.
/// </summary>
public class RecvDungeonData
{
	public int iStageID;

	public int iLapTime;

	public int iStarCount;

	/// <summary>
	/// Stays null until a caller assigns it.
	/// </summary>
	public StageData stageData;
}
