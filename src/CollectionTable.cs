/*
 * Loads collection entries from a Table/ file into a map keyed by id, resolving each name id
 * through the name table. Lookups log a warning on a miss, and GetDataMap returns the live map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionTable : CSVParser
{
	Dictionary<uint, CollectionData> dataMap = new Dictionary<uint, CollectionData>();

	public CollectionTable()
	{
	}

	public override void Load( string fileName )
	{
		string	filename = "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}

	public bool GetData( uint ID, out CollectionData data )
	{
		if( !dataMap.TryGetValue( ID, out data ) )
		{			
			Debug.LogWarning( "None Collection Data By ID" + ID.ToString( ) );
			return false;
		}
		return true;
	}

	public Dictionary< uint, CollectionData >	GetDataMap()
	{
		return	dataMap;
	}
	
	override public void Parse( string[] inputData )
	{
		int	prefix	= 0;

		CollectionData	data	= new CollectionData();

		data.id					= Convert.ToUInt32( inputData[prefix++]);
		int	tableId				= Convert.ToInt32(inputData[prefix++]);
		data.name				= NameStringTable.GetNameString(tableId);
		// Exactly six item id columns are always read, so a row must supply all six. Reward type,
		// reward value and tab follow them at columns 8 to 10.
		data.itemTableIDs		    = new int[6];
		for( int i=0; i<6; i++ )
		{	
			data.itemTableIDs[i]	= Convert.ToInt32( inputData[prefix++]);
		}
		data.rewardType			= Convert.ToInt32( inputData[prefix++]);
		data.rewardValue		= Convert.ToInt32( inputData[prefix++]);

		data.tab				= Convert.ToInt32( inputData[prefix++]);
		
		dataMap.Add( data.id, data );	
	}
}
