/*
 * Loads enchant data keyed by an unsigned id, each row holding five stone-count and chance pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class NPCEnchantTable : CSVParser
{
    private Dictionary<uint, NPCEnchantData> npcEnchantDataMap = new Dictionary<uint, NPCEnchantData>();

    public NPCEnchantTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// The int id is cast to uint, so under default unchecked arithmetic -1 becomes 4294967295 and
    /// the lookup misses.
    /// </summary>
    public bool GetData(int id,out NPCEnchantData data)
    {
        // 캐릭터 재료 가넷의 정보를 가져온다.
        if (false == npcEnchantDataMap.TryGetValue((uint)id, out data))
        {
            Debug.LogWarning("None NPCEnchantData Data By ID" + id.ToString());
            return false;
        }
        return true;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;
        NPCEnchantData data = new NPCEnchantData();
        
        // Both arrays are fixed at five, and a row needs 12 columns: id, grade, then five pairs.
        data.stonecount = new uint[5];
        data.chance = new float[5];

        data.id = Convert.ToUInt32(inputData[i++]);
        data.grade = Convert.ToUInt32(inputData[i++]);
       
        data.stonecount[0] = Convert.ToUInt32(inputData[i++]);
        // Parsed with the invariant culture's number format.
        data.chance[0] = Convert.ToSingle(inputData[i++], CultureInfo.InvariantCulture);

        data.stonecount[1] = Convert.ToUInt32(inputData[i++]);
        data.chance[1] = Convert.ToSingle(inputData[i++], CultureInfo.InvariantCulture);

        data.stonecount[2] = Convert.ToUInt32(inputData[i++]);
        data.chance[2] = Convert.ToSingle(inputData[i++], CultureInfo.InvariantCulture);
       
        data.stonecount[3] = Convert.ToUInt32(inputData[i++]);
        data.chance[3] = Convert.ToSingle(inputData[i++], CultureInfo.InvariantCulture);
        
        data.stonecount[4] = Convert.ToUInt32(inputData[i++]);
        data.chance[4] = Convert.ToSingle(inputData[i++], CultureInfo.InvariantCulture);

        // A repeated id throws from Dictionary.Add.
        npcEnchantDataMap.Add(data.id, data);
    }
}
