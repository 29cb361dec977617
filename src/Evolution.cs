/*
 * Loads evolution rows into a map keyed by row order and offers lookup by that position or the
 * whole live map. Each row is a fixed header, a run of material entries, then gold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Evolution : CSVParser
{
    private Dictionary<int, EvolutionTableInfo> EvolutionTableMap = new Dictionary<int, EvolutionTableInfo>();

    public Evolution(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// The id is a 0-based row position, not the Index column.
    /// </summary>
    public bool GetData(int id, out EvolutionTableInfo data)
    {
        if (false == EvolutionTableMap.TryGetValue(id, out data))
        {
            Debug.LogWarning("None attendTableMapOneDay Data By ID" + id.ToString());
            return false;
        }
        return true;
    }

    // 전체 컨테이너 리턴 맵즈 에서 사용하기 위해
    public Dictionary<int, EvolutionTableInfo> GetDataMap()
    {
        return EvolutionTableMap;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;

        EvolutionTableInfo info = new EvolutionTableInfo();
        // 정보 읽기. 
        info.Index = Convert.ToInt32(inputData[i++]);
        info.npcid = Convert.ToInt32(inputData[i++]);
        info.target_class = Convert.ToInt32(inputData[i++]);
        info.target_grade = Convert.ToInt32(inputData[i++]);
        info.material_attribute = Convert.ToInt32(inputData[i++]);

        // Each material uses five columns, so a row needs 6 + 5 × material_data.Length columns.
        // The array must already be allocated by EvolutionTableInfo, since only its slots are
        // filled here.
        for (int j = 0; j < info.material_data.Length; j++)
        {
            info.material_data[j] = new EvolutionTableInfo.EvolutionMaterial();
            info.material_data[j].type = Convert.ToInt32(inputData[i++]);
            info.material_data[j].grade = Convert.ToInt32(inputData[i++]);
            info.material_data[j].level = Convert.ToInt32(inputData[i++]);
            info.material_data[j].enchant = Convert.ToInt32(inputData[i++]);
            info.material_data[j].value = Convert.ToInt32(inputData[i++]);
        }

        info.gold = Convert.ToInt32(inputData[i++]);
        // The key is the current count, so the first row gets 0, the second 1, and so on, whatever
        // Index holds.
        EvolutionTableMap.Add(EvolutionTableMap.Count, info);
    }
}
