/*
 * Loads stage mission rewards keyed by ID, each row holding a replay count and four item and count
 * pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageMissionRewardTable : CSVParser
{        
    private Dictionary<int, StageMissionRewardData> StageMissionRewardDataMap = new Dictionary<int, StageMissionRewardData>();

    public StageMissionRewardTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// The uint id is cast to int, so values above int.MaxValue wrap negative under default
    /// unchecked arithmetic and miss.
    /// </summary>
    public bool GetData(uint id, out StageMissionRewardData data)
    {
        if (false == StageMissionRewardDataMap.TryGetValue((int)id, out data))
        {
            Debug.LogWarning("None StageMissionRewardData Data By ID" + id.ToString());
            return false;
        }
        return true;
    }   

    public override void Parse(string[] inputData)
    {
        int i = 0;
        StageMissionRewardData data = new StageMissionRewardData();

        // Four slots are fixed, so a row needs 10 columns.
        data.RewardItemTableID = new uint[4];
        data.RewardCount = new int[4];


        data.ID = Convert.ToInt32(inputData[i++]);
        data.ReplayCount = Convert.ToInt32(inputData[i++]);

        data.RewardItemTableID[0] = Convert.ToUInt32(inputData[i++]);
        data.RewardCount[0] = Convert.ToInt32(inputData[i++]);

        data.RewardItemTableID[1] = Convert.ToUInt32(inputData[i++]);
        data.RewardCount[1] = Convert.ToInt32(inputData[i++]);

        data.RewardItemTableID[2] = Convert.ToUInt32(inputData[i++]);
        data.RewardCount[2] = Convert.ToInt32(inputData[i++]);

        data.RewardItemTableID[3] = Convert.ToUInt32(inputData[i++]);
        data.RewardCount[3] = Convert.ToInt32(inputData[i++]);

        // A repeated ID throws from Dictionary.Add.
        StageMissionRewardDataMap.Add(data.ID, data);
    }
}
