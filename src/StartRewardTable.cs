/*
 * Loads each hero's starting package keyed by hero ID. Each row holds gold, six gear slots, ten
 * NPC entries and a garnet count. GetData returns the record for a hero, logging a warning when it
 * is missing. The column order is fixed, and every later field is read at a position that depends
 * on the fields before it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StartRewardTable : CSVParser
{
    private Dictionary<int, StartRewardData> StartRewardDataMap = new Dictionary<int, StartRewardData>();

    public StartRewardTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// The lookup key is the hero ID column, not a row position.
    /// </summary>
    public bool GetData(int iHeroID, out StartRewardData data)
    {
        if (false == StartRewardDataMap.TryGetValue(iHeroID, out data))
        {
            Debug.LogWarning("None StartRewardData Data By HeroID" + iHeroID.ToString());
            return false;
        }
        return true;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;
        StartRewardData data = new StartRewardData();
        // A row needs 36 columns: 3 header values, 6 gear pairs, 10 NPC pairs and the garnet
        // count.
        data.iHeroID = Convert.ToInt32(inputData[i++]);
        data.iHeroClass = Convert.ToInt32(inputData[i++]);
        data.iStartGold = Convert.ToInt32(inputData[i++]);

        // Armor
        StartRewardData.StartGearState armorData = new StartRewardData.StartGearState();
        armorData.iTableID = Convert.ToInt32(inputData[i++]);
        armorData.iEquip = Convert.ToInt32(inputData[i++]);        
        // The gear pairs are read in a fixed order: Armor, Weapon_S, Weapon_P, Ring, Necklace and
        // Earring. The collections must already exist in StartRewardData, since they are only
        // added to here.
        data.dicStartPartsState.Add(PartsType.Armor, armorData);
        
        // Weapon1
        StartRewardData.StartGearState weapon1Data = new StartRewardData.StartGearState();
        weapon1Data.iTableID = Convert.ToInt32(inputData[i++]);
        weapon1Data.iEquip = Convert.ToInt32(inputData[i++]);
        data.dicStartPartsState.Add(PartsType.Weapon_S, weapon1Data);
        
        // Weapon2
        StartRewardData.StartGearState weapon2Data = new StartRewardData.StartGearState();
        weapon2Data.iTableID = Convert.ToInt32(inputData[i++]);
        weapon2Data.iEquip = Convert.ToInt32(inputData[i++]);
        data.dicStartPartsState.Add(PartsType.Weapon_P, weapon2Data);

        // Ring
        StartRewardData.StartGearState ringData = new StartRewardData.StartGearState();
        ringData.iTableID = Convert.ToInt32(inputData[i++]);
        ringData.iEquip = Convert.ToInt32(inputData[i++]);
        data.dicStartPartsState.Add(PartsType.Ring, ringData);

        // Necklace
        StartRewardData.StartGearState necklaceData = new StartRewardData.StartGearState();
        necklaceData.iTableID = Convert.ToInt32(inputData[i++]);
        necklaceData.iEquip = Convert.ToInt32(inputData[i++]);
        data.dicStartPartsState.Add(PartsType.Necklace, necklaceData);

        // Earring
        StartRewardData.StartGearState earringData = new StartRewardData.StartGearState();
        earringData.iTableID = Convert.ToInt32(inputData[i++]);
        earringData.iEquip = Convert.ToInt32(inputData[i++]);
        data.dicStartPartsState.Add(PartsType.Earring, earringData);

        // NPC State List
        for (int n = 0; n < 10; n++)
        {
            // Exactly ten NPC entries are added on every row, even if their ids are zero.
            StartRewardData.StartNpcState startNpcState = new StartRewardData.StartNpcState();
            startNpcState.iTableID = Convert.ToInt32(inputData[i++]);
            startNpcState.iEquip = Convert.ToInt32(inputData[i++]);
            startNpcState.iSlotNo = 0; // 슬롯 구분 자리.. 
            data.listStartNpcState.Add(startNpcState);
        }

        // Start Garnet
        data.iStartGarnet = Convert.ToInt32(inputData[i++]);

        // Dictionary에 추가.
        StartRewardDataMap.Add(data.iHeroID, data);
    }
}
