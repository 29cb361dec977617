/*
 * Loads guild rank rewards from a Table/ file in its constructor and keys them by index. The
 * description column holds a name table id, and its text is passed through GameUtil.GetLineFeed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildRewardTable : CSVParser
{
	Dictionary<int, RankRewardInfo> dataMap = new Dictionary<int, RankRewardInfo>();

	public GuildRewardTable( string fileName )
	{
		string filename	= "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}
	
	public bool GetData( int index, out RankRewardInfo data )
	{
		if ( !dataMap.TryGetValue( index, out data ) )
		{			
			Debug.LogWarning( "None GuildReward Data By ID" + index.ToString( ) );
			return false;
		}
		return true;
	}

	/// <summary>
	/// Copies the values into a new list in dictionary enumeration order. An empty table gives null
	/// rather than an empty list, so callers must check for it.
	/// </summary>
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
		data.RewardType			= Convert.ToInt32( inputData[prefix++]);
		data.RewardCount		= Convert.ToInt32( inputData[prefix++]);
		int	desTableId			= Convert.ToInt32( inputData[prefix++]);
		data.Description		= GameUtil.GetLineFeed(NameStringTable.GetNameString(desTableId));
		
		// A repeated index throws from Add.
		dataMap.Add( data.index, data );	
	}
}
