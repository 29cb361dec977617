/*
 * Loads VIP grade rows from the constructor and stores them by grade, not by the id column. Each
 * row holds the id, the grade, a point range, five reward type and value pairs, a revival count
 * and a friend point multiplier, 16 columns in all.
 */
using System.Collections.Generic;

public class VIPTable : CSVParser
{
    Dictionary<int, VIPData> dataMap = new Dictionary<int, VIPData>();

    public VIPTable( string fileName ) : base()
	{
		string filePath = "Table/" + fileName;
        LoadFile_TXT( filePath, false );
	}
	
	public bool GetData( int id, out VIPData data )
    {
        if(dataMap.TryGetValue(id, out data ) == false)
        {
            UnityEngine.Debug.LogWarning("None VIP Data By ID " + id.ToString());
            return false;
        }

        return true;
    }
	
	public override void Parse( string[] inputData )
	{
		int iCount = 0;
		
		VIPData data = new VIPData();
		
		data.id = System.Convert.ToInt32(inputData[iCount++]);
		data.grade = System.Convert.ToInt32(inputData[iCount++]);
		data.minPoint = System.Convert.ToInt32(inputData[iCount++]);
		data.maxPoint = System.Convert.ToInt32(inputData[iCount++]);
		
        // rewardvip1 ~ 5
        for( int i = 0; i < 5; i++ )
        {
            VIPData.VIPReward reward = new VIPData.VIPReward();
            reward.rewardType = System.Convert.ToInt32(inputData[iCount++]);
            reward.RewardValue = System.Convert.ToInt32(inputData[iCount++]);
            data.RewardList.Add(reward);
        }

        data.revivalCount = System.Convert.ToInt32(inputData[iCount++]);
        data.FriendPointMultipleValue = (float)System.Convert.ToDouble(inputData[iCount++]);

		// Keying by grade means the argument to GetData is matched against grade values, and a
		// repeated grade makes Add throw.
		dataMap.Add(data.grade, data);
	}

    /// <summary>
    /// Counts distinct stored grades.
    /// </summary>
    public int GetDataLength()
    {
        return dataMap.Count;
    }
}
