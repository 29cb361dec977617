/*
 * Loads wave definitions keyed by table ID and exposes both lookup and the live map. Scene names
 * come from NameStringTable during parsing, so that table must load first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaveTable : CSVParser
{
    // 파일 명을 입력받아 파일을 로드시킨다.

    private Dictionary<int, WaveData> dataMap = new Dictionary<int, WaveData>();

    public WaveTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(int id, out WaveData data)
    {
        if (false == dataMap.TryGetValue(id, out data))
        {
            Debug.LogWarning("None Wave Data By ID" + id.ToString());
            return false;
        }
        return true;
    }

    //WorldMap에서 사용하기 위해  추가
    public Dictionary<int, WaveData> GetContainer()
    {
        // Returns the stored dictionary itself, so changes made by callers affect every later
        // lookup.
        return dataMap;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;

        WaveData data = new WaveData();
        data.iTableID = Convert.ToInt32(inputData[i++]);
        data.iModeNo = Convert.ToInt32(inputData[i++]);
        data.iWaveNo = Convert.ToInt32(inputData[i++]);
        int nameID = Convert.ToInt32(inputData[i++]);
        // An unknown name id leaves the scene name empty.
        data.strSceneName = NameStringTable.GetNameString(nameID);
        data.skillLevel = Convert.ToInt32(inputData[i++]);
        data.enchant = Convert.ToInt32(inputData[i++]);

        // Level and table id alternate across ten NPC pairs. The three fields that follow bring a
        // row to 39 columns, and WaveData must already allocate the arrays.
        for (int j = 0; j < 10; ++j)
        {
            data.arr_iNpcLevel[j] = Convert.ToInt32(inputData[i++]);
            data.arr_iNpcTableID[j] = Convert.ToInt32(inputData[i++]);
        }

        data.iAgain = Convert.ToInt32(inputData[i++]);
        for (int j = 0; j < 6; ++j)
        {
            data.arr_iRewardType[j] = Convert.ToInt32(inputData[i++]);
            data.arr_iRewardValue[j] = Convert.ToInt32(inputData[i++]);
        }
        // A repeated table ID throws from Dictionary.Add.
        dataMap.Add(data.iTableID, data);
    }
}
