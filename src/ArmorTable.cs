/*
 * Loads armor item rows from a text table and stores them as ArmorData keyed by ID, with GetData
 * for later lookup. Parse consumes the columns in fixed order, passes the description text through
 * DescriptionTable and GameUtil.GetLineFeed, and fills the acquire-link array. Only when
 * useHitSoundField is set does it read two hit sound columns at the end of the row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class ArmorTable : CSVParser
{
	Dictionary<uint, ArmorData> gameDataMap = new Dictionary<uint,ArmorData>();

    /// <summary>
    /// Parse reads this flag on every row, so it must be set before loading; when true, each row
    /// needs two more columns after the acquire links.
    /// </summary>
    public bool useHitSoundField = false;

	public ArmorTable():base()
	{}
    public override void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }
	
	public bool GetData(uint ID, out ArmorData gameData)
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
		ArmorData gameData = new ArmorData();
		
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
		
		gameData.ArmorClassPhysical = System.Convert.ToInt32(inputData[iCount++]);
		gameData.ArmorClassMagical = System.Convert.ToInt32(inputData[iCount++]);

		gameData.AttributeNoUse = (PropertyType)System.Convert.ToInt32(inputData[iCount++]);
		gameData.AttributeValue = System.Convert.ToInt32(inputData[iCount++]);
		
		gameData.MoveSpeed = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		gameData.MaxLevel = System.Convert.ToInt32(inputData[iCount++]);

        uint descriptionCode = System.Convert.ToUInt32(inputData[iCount++]);
		gameData.Caption = GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(descriptionCode));
		gameData.Grade = System.Convert.ToInt32(inputData[iCount++]);

        // arr_iAcquireLink is not allocated here, so ArmorData must supply at least
        // CollectionPanel.MAX_ACQUIRE_COUNT slots; the links start at column 18.
        for (int i = 0; i < CollectionPanel.MAX_ACQUIRE_COUNT; i++)
        {
            gameData.arr_iAcquireLink[i] = System.Convert.ToInt32(inputData[iCount++]);
        }

        if (useHitSoundField)
        {
            //히트사운드
            gameData.strHitSoundNear = inputData[iCount++];
            gameData.strHitSoundFar = inputData[iCount++];
        }

        // A repeated ID is logged and skipped, so the first row with that ID is the one kept.
        if( !gameDataMap.ContainsKey( gameData.ID ) )
            gameDataMap.Add(gameData.ID, gameData);
        else
            Debug.Log( "Armor Table" + gameData.ID.ToString() + "중복" );
	}
}
