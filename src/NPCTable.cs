/*
 * Loads NPC rows into a two-level map: the outer key is the iUnique column and the inner key is
 * the grade, so one unique NPC can have one record per grade. GetDataUniqueGroup returns the whole
 * grade map for a unique value. GetDataFromTableID derives the unique value from a table ID
 * through NPCUtil and scans that group for a matching iTableID, and GetDataMap exposes the map
 * itself. Parse files the record into the map partway through reading the row and fills the
 * remaining fields afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class NPCTable : CSVParser
{
    Dictionary<int, Dictionary<int, NPCData>> gameDataMap = new Dictionary<int, Dictionary<int, NPCData>>();

    public NPCTable()
        : base()
    {}

    public override void Load( string fileName )
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT( filePath, false );
    }

    public bool GetDataUniqueGroup( int iUnique, out Dictionary<int, NPCData> gameDataList )
    {
        if (gameDataMap.TryGetValue(iUnique, out gameDataList) == false)
        {
            UnityEngine.Debug.LogWarning("None Game Data List By Unique " + iUnique);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does a linear scan over the grades of one unique group. If the derived unique has no group,
    /// or no grade in it carries this table ID, it returns false with npcData null and logs
    /// nothing.
    /// </summary>
    public bool GetDataFromTableID( int tableID, out NPCData npcData )
    {
        int unique = NPCUtil.GetUniqueFromNPCTableID( tableID );

        if( gameDataMap.ContainsKey( unique ) )
        {
            foreach( KeyValuePair< int, NPCData > kv in gameDataMap[unique] )
            {
                if( kv.Value.iTableID == tableID )
                {
                    npcData = kv.Value;
                    return true;
                }
            }
        }

        npcData = null;
        return false;
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes a caller makes alter what every
    /// later lookup sees.
    /// </summary>
    public Dictionary< int, Dictionary<int, NPCData> > GetDataMap()
    {
        return gameDataMap;
    }

    public override void Parse( string[] inputData )
    {
        int iCount = 0;
        NPCData npcData = new NPCData();

        npcData.iTableID = System.Convert.ToInt32( inputData[iCount++] );
        npcData.iUnique = System.Convert.ToInt32( inputData[iCount++] );
        npcData.iNameCode = Convert.ToInt32(inputData[iCount++]);
        // Column 3 is skipped without being stored.
        iCount++;
        npcData.attackDefenseType = (AttackDefenseType)Convert.ToInt32(inputData[iCount++]);
        npcData.fAttackPointPhysical = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );
        npcData.fDefencePointPhysical = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );
        npcData.fAttackPointMagical = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );
        npcData.fDefencePointMagical = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );

        npcData.fMaxHP = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );
        npcData.fMaxMP = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );

        npcData.fCriticalProbability = System.Convert.ToSingle( inputData[iCount++], CultureInfo.InvariantCulture );

        npcData.SetPrefabs( inputData[iCount++] );

        npcData.ActiveSkillID = System.Convert.ToInt32( inputData[iCount++] );
        npcData.BossActiveSkillID = System.Convert.ToInt32( inputData[iCount++] );

        npcData.strActiveSkillAnimationType = inputData[iCount++];

        int[] arr_iPassiveSkillID = new int[NPCData.MAX_PASSIVE_SKILL];
        int passiveCount = 0;

        // Counts the positive IDs among the passive skill columns; the stored array then takes
        // that many entries from the front in column order. For example, columns 101, 205, 0 give
        // a passiveCount of 2 and store 101 and 205.
        for( int i = 0; i < NPCData.MAX_PASSIVE_SKILL; i++ )
        {
            arr_iPassiveSkillID[i] = System.Convert.ToInt32( inputData[iCount++] );
            if( 0 < arr_iPassiveSkillID[i] )
                passiveCount++;
        }

        npcData.arr_iPassiveSkillID = new int[passiveCount];
        for( int i = 0; i < passiveCount; i++ )
        {
            npcData.arr_iPassiveSkillID[i] = arr_iPassiveSkillID[i];
        }

        npcData.iGrade = System.Convert.ToInt32( inputData[iCount++] );
        npcData.iMpRewardPoint = Convert.ToInt32( inputData[iCount++] );
        npcData.iSellGold = Convert.ToInt32( inputData[iCount++] );
        npcData.iMaxSkillLv = Convert.ToInt32( inputData[iCount++] );
        npcData.iEvolutionNextTableID = Convert.ToInt32( inputData[iCount++] );

        npcData.iAbillityTableID = Convert.ToInt32( inputData[iCount++] );
        npcData.iAbillityTableValidLevel = Convert.ToInt32( inputData[iCount++] );

        // The loop bound is the length of the array that NPCData already holds, so that length
        // decides how many ID and level column pairs each row must have.
        for (int i = 0; i < npcData.arr_iTranscendAbillityTableID.Length; ++i)
        {
            npcData.arr_iTranscendAbillityTableID[i] = Convert.ToInt32(inputData[iCount++]);
            npcData.arr_iTranscendAbillityValidLevel[i] = Convert.ToInt32(inputData[iCount++]);
        }

        npcData.eNpcExtraType = (NPCExtraType)Convert.ToInt32(inputData[iCount++]);

        // A later row with the same unique and grade replaces the earlier record instead of
        // throwing.
        if (!gameDataMap.ContainsKey(npcData.iUnique))
        {
            var dic = new Dictionary<int, NPCData>();
            dic.Add(npcData.iGrade, npcData);
            gameDataMap.Add(npcData.iUnique, dic);
        }
        else
        {
            if (!gameDataMap[npcData.iUnique].ContainsKey(npcData.iGrade))
            {
                gameDataMap[npcData.iUnique].Add(npcData.iGrade, npcData);
            }
            else
            {
                gameDataMap[npcData.iUnique][npcData.iGrade] = npcData;
            }
        }

        // These fields are set after the record was stored. They still reach the map entry because
        // NPCData is a reference type, as the null assignment in GetDataFromTableID shows.
        npcData.iSelect = Convert.ToInt32(inputData[iCount++]);
        npcData.iDescriptionTableID = Convert.ToInt32(inputData[iCount++]);
        for (int i = 0; i < CollectionPanel.MAX_ACQUIRE_COUNT; i++)
        {
            npcData.arr_iAcquireLink[i] = Convert.ToInt32(inputData[iCount++]);
        }

        npcData.strHitSoundNear = inputData[iCount++];
        npcData.strHitSoundFar = inputData[iCount++];
    }
}
