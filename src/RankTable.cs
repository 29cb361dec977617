/*
 * Loads rank bands keyed by id. The constructor is empty, so Load must be called before lookups
 * succeed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankTable : CSVParser
{
    Dictionary<uint, RankData> dataMap = new Dictionary<uint, RankData>();

    public RankTable()
    {
    }

    public override void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(uint ID, out RankData data)
    {
        if( false == dataMap.TryGetValue(ID, out data) )
        {
            Debug.LogWarning("None RankData By ID" + ID.ToString());
            return false;
        }
        return true;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;

        RankData data = new RankData();

        // A row holds id, type, then rankCount pairs, so it needs 2 + 2 × rankCount columns.
        data.id = Convert.ToUInt32(inputData[i++]);
        data.type = (RankData.Type)Convert.ToInt32(inputData[i++]);

        data.minValues = new int[RankData.rankCount];
        data.maxValues = new int[RankData.rankCount];

        // Min and max alternate column by column, for example min0, max0, min1, max1.
        for (int j = 0; j < RankData.rankCount; j++)
        {
            data.minValues[j] = Convert.ToInt32(inputData[i++]);
            data.maxValues[j] = Convert.ToInt32(inputData[i++]);
        }

        dataMap.Add(data.id, data);
    }
}
