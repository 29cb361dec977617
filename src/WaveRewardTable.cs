/*
 * Loads wave rewards from a Table/ file in its constructor, keyed by index. Each row gives a type,
 * a min and max value, a reward type and count, and a name table id whose text becomes the
 * description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveRewardTable : CSVParser
{
	Dictionary<int, RankRewardInfo> dataMap = new Dictionary<int, RankRewardInfo>();

	public WaveRewardTable( string fileName )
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
	/// Builds a fresh list on each call in dictionary enumeration order, or returns null when the
	/// table is empty.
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
		
		// A repeated index throws from Add, so indices must be unique.
		dataMap.Add( data.index, data );	
	}
}
