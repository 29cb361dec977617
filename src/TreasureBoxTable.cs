/*
 * Loads treasure-box rows, reading only the time and set-order columns. Each record is stored
 * under its set order, and the whole live map is available to callers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasureBoxTable : CSVParser
{
    /// <summary>
    /// Gives each column its position, from ID at 0 to SetOrder at 25, so a row needs at least 26
    /// columns.
    /// </summary>
    enum Field
    {
        ID,
        Garnet,
        Time,
        RewardType1,
        Reward1,
        Select1,
        RewardType2,
        Reward2,
        Select2,
        RewardType3,
        Reward3,
        Select3,
        RewardType4,
        Reward4,
        Select4,
        RewardType5,
        Reward5,
        Select5,
        RewardType6,
        Reward6,
        Select6,
        RewardType7,
        Reward7,
        Select7,
        SumSelect,
        SetOrder,
    }

    private Dictionary<int, TreasureBoxInfo> treasureBoxDataMap = new Dictionary<int, TreasureBoxInfo>();

    public TreasureBoxTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(int id, out TreasureBoxInfo data)
    {
        // 보물 상자에 대한 정보를 가져온다.
        if (false == treasureBoxDataMap.TryGetValue(id, out data))
        {
            Debug.LogWarning("None treasureBoxDataMap Data By ID" + id.ToString());
            return false;
        }
        return true;
    }

    // 전체 컨테이너 리턴 맵즈 에서 사용하기 위해
    public Dictionary<int, TreasureBoxInfo> GetDataMap()
    {
        return treasureBoxDataMap;
    }

    public override void Parse(string[] inputData)
    {
        // Fields other than setOrder and time keep the defaults set by TreasureBoxInfo.
        TreasureBoxInfo info = new TreasureBoxInfo();
        
        // 정보 읽기.
        info.setOrder =  Convert.ToInt32(inputData[(int)Field.SetOrder]);
        info.time = Convert.ToInt32(inputData[(int)Field.Time]);
        // The key is setOrder, not the ID column, so a repeated set order throws from
        // Dictionary.Add.
        treasureBoxDataMap.Add(info.setOrder, info);
    }
}
