/*
 * Holds one VIP grade: its point range, revival count, friend-point multiplier and a list of
 * reward type and value pairs that starts empty.
 */
using System.Collections.Generic;

//----------------------------------------
public class VIPData
{
    public int id = 0;
    public int grade = 0;
    public int minPoint = 0;
    public int maxPoint = 0;
    public int revivalCount = 0;
    public float FriendPointMultipleValue;
	public List<VIPReward> RewardList = new List<VIPReward>();

	public class VIPReward
	{
		public int rewardType = 0;		
		public int RewardValue = 0;
	}
}
