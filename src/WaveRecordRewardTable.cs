/*
 * Loads wave record rewards from a Table/ file, keying each by its index. Each record gets type 0,
 * and its index serves as both ends of the value range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveRecordRewardTable : CSVParser
{
	Dictionary<int, RankRewardInfo> dataMap = new Dictionary<int, RankRewardInfo>();

	public WaveRecordRewardTable( string fileName )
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
		data.type				= 0;
		data.minValue			= data.index;
		data.MaxValue			= data.index;
		data.RewardType			= Convert.ToInt32( inputData[prefix++]);

		// Rows with a reward type of 0 or below are dropped before the remaining columns are read.
		// Such rows may be short, and GetData reports their index as missing.
		if( data.RewardType <= 0 ) //웨이브 기록관련 보상이 없을 때
		{
			return;
		}

		// Kept rows read send count, table id, grade and reward count from columns 2 to 5, and the
		// description is always empty.
		data.iSendCount			= Convert.ToInt32( inputData[prefix++]);
		data.iTableID			= Convert.ToInt32( inputData[prefix++]);
		data.iGrade				= Convert.ToInt32( inputData[prefix++]);
		data.RewardCount		= Convert.ToInt32( inputData[prefix++]);
		data.Description		= string.Empty;
		
		dataMap.Add( data.index, data );	
	}
}
