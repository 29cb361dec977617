/*
 * Loads accessory item rows from a text table under the Table folder and keeps them in a map keyed
 * by item ID. Load only builds the path and hands it to the inherited LoadFile_TXT. Parse turns
 * one array of column strings into an AccessoryData, resolving the name and caption codes through
 * NameStringTable and DescriptionTable, and GetData serves lookups afterwards. Columns are read
 * strictly in order through a running index, so the file's column layout must match the sequence
 * of reads exactly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class AccessoryTable : CSVParser
{
	Dictionary<uint, AccessoryData> gameDataMap = new Dictionary<uint, AccessoryData>();
	
	public AccessoryTable():base()
	{}

    /// <summary>
    /// Number of stat type and value pairs read per row; it sizes both stat arrays and the loop, so
    /// changing it changes how many columns each row must hold (3 pairs occupy columns 21 to 26,
    /// leaving SellType at column 27).
    /// </summary>
    public static int MAX_STATE = 3;

	public override void Load(string fileName)
	{
		string filePath = "Table/" + fileName;
		LoadFile_TXT(filePath, false);
	}
	
	/// <summary>
	/// On a miss it logs a warning and returns false, with gameData left at the default that
	/// TryGetValue assigns.
	/// </summary>
	public bool GetData(uint ID, out AccessoryData gameData)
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
		AccessoryData gameData = new AccessoryData();
		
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
		
		gameData.ArmorClass = System.Convert.ToInt32(inputData[iCount++]);

		gameData.AttributeNoUse = (PropertyType)System.Convert.ToInt32(inputData[iCount++]);
		gameData.AttributeValue = System.Convert.ToInt32(inputData[iCount++]);
		
		gameData.MoveSpeed = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		gameData.ItemEffect = System.Convert.ToInt32(inputData[iCount++]);
		gameData.MaxLevel = System.Convert.ToInt32(inputData[iCount++]);
		gameData.CashUseType = (CashUseType)System.Convert.ToInt32(inputData[iCount++]);
		gameData.CashUseValue = System.Convert.ToInt32(inputData[iCount++]);
		// Any nonzero integer, including a negative one, counts as true.
		gameData.Overlap = System.Convert.ToInt32(inputData[iCount++]) != 0;
		uint descriptionCode = System.Convert.ToUInt32(inputData[iCount++]);
		gameData.Caption = DescriptionTable.GetDescriptionString(descriptionCode);
		gameData.Grade = System.Convert.ToInt32(inputData[iCount++]);
		
		gameData.statType = new StatAccessory[MAX_STATE];
		gameData.statvalue = new float[MAX_STATE];

		for(int i=0; i<MAX_STATE; i++)
		{
			gameData.statType[i] = (StatAccessory)System.Convert.ToInt32(inputData[iCount++]);
			gameData.statvalue[i] = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		}
		gameData.SellType = System.Convert.ToInt32(inputData[iCount++]);
		
		// Dictionary.Add throws on a repeated ID, so a duplicate row stops the load instead of
		// replacing the earlier entry.
		gameDataMap.Add(gameData.ID, gameData);
	}
}
