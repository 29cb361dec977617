/*
 * Loads weapon item rows into WeaponData keyed by ID. Parse reads the shared item columns, the
 * attack stats, range, speed and level cap. It then jumps over a block of twenty columns and reads
 * the description code, grade and acquire links. Repeated IDs are logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class WeaponTable : CSVParser
{
	Dictionary<uint, WeaponData> gameDataMap = new Dictionary<uint,WeaponData>();
	
	public WeaponTable():base()
	{}
    public override void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }
	
	public bool GetData(uint ID, out WeaponData gameData)
	{
		if (gameDataMap.TryGetValue(ID, out gameData) == false)
		{
			Debug.LogWarning("None Game Data By ID" + ID.ToString());
			return false;
		}
		
		return true;
	}
	
	public override void Parse(string[] inputData)
	{
		int iCount = 0;
		WeaponData gameData = new WeaponData();
		
		gameData.ID = System.Convert.ToUInt32(inputData[iCount++]);
		int tableNameCode = System.Convert.ToInt32(inputData[iCount++]);

		gameData.Name = NameStringTable.GetNameString(tableNameCode);
		gameData.PrefabsName = inputData[iCount++];
		gameData.IconImage = inputData[iCount++];
		
		gameData.Race = System.Convert.ToInt32(inputData[iCount++]);
		gameData.Type = System.Convert.ToInt32(inputData[iCount++]);
		gameData.Level = System.Convert.ToInt32(inputData[iCount++]);
		gameData.EquipString = inputData[iCount++];
		gameData.SlotNo = System.Convert.ToInt32(inputData[iCount++]);
		gameData.ShellPrice = System.Convert.ToInt32(inputData[iCount++]);
		
		gameData.AttackPointPhysical = System.Convert.ToInt32(inputData[iCount++]);
		gameData.AttackPointMagical = System.Convert.ToInt32(inputData[iCount++]);
		gameData.CriticalProbability = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		
		gameData.AttributeNoUse = (PropertyType)System.Convert.ToInt32(inputData[iCount++]);
		gameData.AttributeValue = System.Convert.ToInt32(inputData[iCount++]);
		
		gameData.AttackRange = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		gameData.AttackSpeed = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		gameData.MaxLevel = System.Convert.ToInt32(inputData[iCount++]);
		
		// Columns 18 to 37 are not read. The description code sits at column 38, so resizing that
		// block in the file without changing this step would shift every later field.
		iCount += 20;

		uint descriptionCode = System.Convert.ToUInt32(inputData[iCount++]);
		gameData.Caption = GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(descriptionCode));
		gameData.Grade = System.Convert.ToInt32(inputData[iCount++]);

        // arr_iAcquireLink is not allocated here, so WeaponData must supply at least
        // CollectionPanel.MAX_ACQUIRE_COUNT slots, filled from column 40 onward.
        for (int i = 0; i < CollectionPanel.MAX_ACQUIRE_COUNT; i++)
        {
            gameData.arr_iAcquireLink[i] = System.Convert.ToInt32(inputData[iCount++]);
        }

        // Only the first row for an ID is kept; later duplicates are logged and dropped.
        if( !gameDataMap.ContainsKey( gameData.ID ) )
		    gameDataMap.Add(gameData.ID, gameData);
        else
            Debug.Log( "Weapon Table" + gameData.ID.ToString() + "중복" );
	}
}
