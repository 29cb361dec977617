/*
 * Loads NPC ability rows into NpcAbilityData keyed by table ID, reading the file from the
 * constructor so the table is filled once the object exists. Parse reads 13 columns: the ID, one
 * skipped column, a calculation type, eight stat floats parsed with the invariant culture, and
 * then the MP reward and sell gold.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

public class NpcAbilityTable : CSVParser
{
    Dictionary<int, NpcAbilityData> npcAbilityMap = new Dictionary<int, NpcAbilityData>();

    public NpcAbilityTable(string fileName) : base()
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// On a miss it logs a warning and returns false, with data at the default that TryGetValue
    /// assigns.
    /// </summary>
    public bool GetData(int tableID, out NpcAbilityData data)
    {
        if (npcAbilityMap.TryGetValue(tableID, out data) == false)
        {
            Debug.LogWarning("None Game Data By TableID" + tableID.ToString());
            return false;
        }

        return true;
    }

    public override void Parse(string[] inputData)
    {
        int iCount = 0;
        NpcAbilityData npcAbilityData = new NpcAbilityData();

        npcAbilityData.iTableID = Convert.ToInt32(inputData[iCount++]);
        iCount++;   // 다국어 코드        
        npcAbilityData.iCalculType = Convert.ToInt32(inputData[iCount++]);
        npcAbilityData.fAttackPointPhysical = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fDefencePointPhysical = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fAttackPointMagical = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fDefencePointMagical = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fMaxHP = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fMaxMP = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fPropertyValue = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.fCriticalProbability = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcAbilityData.iMpRewardPoint = Convert.ToInt32(inputData[iCount++]);
        npcAbilityData.iSellGold = Convert.ToInt32(inputData[iCount++]);
        
        // A repeated table ID replaces the earlier record rather than throwing, so the last row
        // with that ID is kept.
        if (npcAbilityMap.ContainsKey(npcAbilityData.iTableID))
        {
            npcAbilityMap[npcAbilityData.iTableID] = npcAbilityData;
        }
        else
        {
            npcAbilityMap.Add(npcAbilityData.iTableID, npcAbilityData);
        }
    }
}
