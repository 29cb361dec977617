/*
 * Loads challenge-mode rows from "Table/" plus the file name into a map keyed by the ID column,
 * and GetData looks them up by that ID, logging a warning on a miss.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChallengeModeTable : CSVParser
{
    private Dictionary<int, ChallengeModeData> challengeModeDataMap = new Dictionary<int, ChallengeModeData>();

    public ChallengeModeTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(int id, out ChallengeModeData data)
    {
        if (false == challengeModeDataMap.TryGetValue(id, out data))
        {
            Debug.LogWarning("None challengeMode Data By ID" + id.ToString());
            return false;
        }
        return true;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;

        ChallengeModeData data = new ChallengeModeData();
        data.ID = Convert.ToInt32(inputData[i++]);
        data.ChallengeName = inputData[i++];
        // NameID and DescriptionID are kept as raw ids; no name or description text is resolved
        // here.
        data.NameID = Convert.ToUInt32(inputData[i++]);
        data.Open = Convert.ToInt32(inputData[i++]);
        data.Condition = Convert.ToInt32(inputData[i++]);
        data.DescriptionID = Convert.ToUInt32(inputData[i++]);
        data.strBGM = inputData[i++];
        data.strENVSound = inputData[i++];

        // A repeated ID makes Dictionary.Add throw an ArgumentException.
        challengeModeDataMap.Add(data.ID, data);
    }
}
