/// <summary>
/// Mission states Progress 0, Complete 1 and ReceiveReward 2.
/// </summary>
public enum eMissionState
{
	Progress,
	Complete,
	ReceiveReward
}
