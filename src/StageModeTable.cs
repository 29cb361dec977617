/*
 * Loads stage modes keyed by table ID, resolving each description through DescriptionTable during
 * parsing, so that table must be loaded first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageModeTable : CSVParser
{
    private Dictionary<int, StageModeData> dataMap = new Dictionary<int, StageModeData>();

    public StageModeTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }


    public bool GetData(int id, out StageModeData data)
    {
        if (false == dataMap.TryGetValue(id, out data))
        {
            Debug.LogWarning("None StageMode Data By ID" + id.ToString());
            return false;
        }
        return true;

    }

    public override void Parse(string[] inputData)
    {
        int i = 0;
        StageModeData data = new StageModeData();
        data.iTableID = Convert.ToInt32(inputData[i++]);
        data.iModeType = Convert.ToInt32(inputData[i++]);
        data.iModeNo = Convert.ToInt32(inputData[i++]);

        uint descID = Convert.ToUInt32(inputData[i++]);
        // An unknown description id yields an empty string, which is then passed to GetLineFeed.
        data.strDescription = GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(descID));

        data.strSceneName = inputData[i++];
        data.strSpriteImage = inputData[i++];
        data.strBGMName = inputData[i++];
        data.strENVName = inputData[i++];
        // A repeated table ID throws from Dictionary.Add.
        dataMap.Add(data.iTableID, data);
    }
}
