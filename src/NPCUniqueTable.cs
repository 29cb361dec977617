/*
 * Loads per-unique NPC settings into NpcUniqueData keyed by table ID. The constructor itself
 * builds the path and calls LoadFile_TXT, so the data is read as soon as the object is created
 * rather than through a separate Load call. Parse reads 29 columns in fixed order, skipping the
 * second, and GetData returns a record or logs a warning and returns false.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

public class NPCUniqueTable : CSVParser
{
    /// <summary>
    /// Field initializers run before the base constructor, so this map already exists when the
    /// constructor body starts loading.
    /// </summary>
    Dictionary<int, NpcUniqueData> npcUniqueMap = new Dictionary<int, NpcUniqueData>();

    public NPCUniqueTable(string fileName) : base()
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(int tableID, out NpcUniqueData data)
    {
        if (npcUniqueMap.TryGetValue(tableID, out data) == false)
        {
            Debug.LogWarning("None Game Data By TableID" + tableID.ToString());
            return false;
        }

        return true;
    }

    public override void Parse(string[] inputData)
    {
        int iCount = 0;
        NpcUniqueData npcUniqueData = new NpcUniqueData();

        // Both arrays are sized for exactly two passive skills, read as ID and unlocking-grade
        // pairs from columns 25 to 28.
        npcUniqueData.iPassiveSkill_ID = new int[2];
        npcUniqueData.iLockPassiveSkill_Grade = new int[2];

        npcUniqueData.iTableID = Convert.ToInt32(inputData[iCount++]);
        iCount++;   // 다국어 코드        
        npcUniqueData.fMoveSpeed = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fPropertyValue = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fTargetFindCycle = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fTargetFindRange = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fApproachRange = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fApproachRenewalTime = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fPushDamping = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fAttackRange = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.ePropertyType = (PropertyType)Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.eTroopClassType = (TroopClassType)Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.iGroup = Convert.ToInt32(inputData[iCount++]);
        // Zero gives false and any other integer gives true; the preemptive flag below uses the
        // same rule.
        npcUniqueData.bSpecial = Convert.ToInt32(inputData[iCount++]) == 0 ? false : true;
        npcUniqueData.iMinGrade = Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.iMaxGrade = Convert.ToInt32(inputData[iCount++]);

        npcUniqueData.bPreemptiveAttack = Convert.ToInt32(inputData[iCount++]) == 0 ? false : true;
        npcUniqueData.fAniMoveSpeed = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fRunAniMoveSpeed = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fMainSceneScale = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        // The name code in column 20 is resolved through NameStringTable, and the resulting text
        // is what strAttackSpeed holds.
        int uniqueNameCode = Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.strAttackSpeed = NameStringTable.GetNameString(uniqueNameCode);
        npcUniqueData.troopSetType = (TroopSetType)Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.strBundleAddress = inputData[iCount++];
        npcUniqueData.fViwerScale = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.fViwerPartyScale = Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        npcUniqueData.iPassiveSkill_ID[0] = Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.iLockPassiveSkill_Grade[0] = Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.iPassiveSkill_ID[1] = Convert.ToInt32(inputData[iCount++]);
        npcUniqueData.iLockPassiveSkill_Grade[1] = Convert.ToInt32(inputData[iCount++]);

        // A repeated table ID overwrites the earlier record, so the last row with that ID is kept.
        if (npcUniqueMap.ContainsKey(npcUniqueData.iTableID))
        {
            npcUniqueMap[npcUniqueData.iTableID] = npcUniqueData;
        }
        else
        {
            npcUniqueMap.Add(npcUniqueData.iTableID, npcUniqueData);
        }
    }
}
