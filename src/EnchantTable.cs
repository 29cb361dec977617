/*
 * Reads enchant rows of six numeric columns (ID, time, gold, attribute minimum, attribute maximum
 * and attribute gold) into EnchantData objects keyed by ID, which GetData looks up, logging a
 * warning when the ID is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnchantTable : CSVParser
{
	Dictionary<uint, EnchantData> dataMap = new Dictionary<uint, EnchantData>();
	
	public EnchantTable():base()
	{}
	
	public override void Load(string fileName)
	{
		string filePath = "Table/" + fileName;
		LoadFile_TXT(filePath, false);
	}
	
	public bool GetData( uint id, out EnchantData data)
	{
		if (dataMap.TryGetValue(id, out data) == false)
		{
			Debug.LogWarning("None Enchant Data By ID" + id.ToString());
			return false;
		}
		
		return true;
	}
	
	public override void Parse(string[] inputData)
	{
		int iCount = 0;
		EnchantData data = new EnchantData();

		data.ID 		= System.Convert.ToUInt32(inputData[iCount++]);
		data.time 		= System.Convert.ToInt32(inputData[iCount++]);
		data.gold 		= System.Convert.ToInt32(inputData[iCount++]);
		data.attributeMin 		= System.Convert.ToInt32(inputData[iCount++]);
		data.attributeMax 		= System.Convert.ToInt32(inputData[iCount++]);
		data.attributeGold 		= System.Convert.ToInt32(inputData[iCount++]);
		
		// Add throws on a repeated ID, which ends the load at that row.
		dataMap.Add(data.ID, data);
	}
}
