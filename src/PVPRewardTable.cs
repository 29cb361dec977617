/*
 * Loads PVP rank rewards from a Table/ file in its constructor and keys them by index.
 * GetRewardList copies all entries into a new list, or returns null for an empty table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVPRewardTable : CSVParser
{
	Dictionary<int, RankRewardInfo> dataMap = new Dictionary<int, RankRewardInfo>();

	public PVPRewardTable( string fileName )
	{
		string filename	= "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}
	
	public bool GetData( int index, out RankRewardInfo data )
	{
		if ( !dataMap.TryGetValue( index, out data ) )
		{			
			Debug.LogWarning( "None PVPReward Data By ID" + index.ToString( ) );
			return false;
		}
		return true;
	}

	public List<RankRewardInfo> GetRewardList()
	{
		if( dataMap.Count > 0 )
		{
			List<RankRewardInfo> rankReward = new List<RankRewardInfo>(); 
			foreach( KeyValuePair<int, RankRewardInfo> pair in dataMap )
			{
				rankReward.Add( pair.Value );
			}
			
			return rankReward;
		}
		
		return null;
	}

	override public void Parse( string[] inputData )
	{
		int	prefix	= 0;

		RankRewardInfo	data	= new RankRewardInfo();

		data.index				= Convert.ToInt32( inputData[prefix++]);
		data.type				= Convert.ToInt32( inputData[prefix++]);
		data.minValue			= Convert.ToInt32( inputData[prefix++]);
		data.MaxValue			= Convert.ToInt32( inputData[prefix++]);
		// Only five columns are read, with the reward count directly after the value range. Every
		// row gets an empty description whatever the file holds.
		data.RewardCount		= Convert.ToInt32( inputData[prefix++]);
		data.RewardType			= 1; //임시 하드코딩
		data.Description		= String.Empty;
		
		dataMap.Add( data.index, data );	
	}
}
