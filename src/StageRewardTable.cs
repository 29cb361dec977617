/*
 * Loads stage rewards from a Table/ file into a map keyed by table id. Each row gives a condition
 * count, a reward type cast to CashUseType and a reward value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class	StageRewardTable	: CSVParser
{
	private Dictionary<int, StageRewardData> gameDataMap = new Dictionary<int, StageRewardData>();

	public StageRewardTable( string fileName )
	{
		string filename	= "Table/" + fileName;
		this.LoadFile_TXT( filename, false );
	}
	
	/// <summary>
	/// Returns the live map, so edits made by callers change the table itself.
	/// </summary>
	public Dictionary<int, StageRewardData> GetStageRewardList()
	{
		return	gameDataMap;
	}
	public bool GetData( int ID, out StageRewardData gameData )
	{
		if ( !this.gameDataMap.TryGetValue( ID, out gameData ) )
		{
			Debug.LogWarning( "None Game Data By ID" + ID.ToString( ) );
			return false;
		}
		return true;
	}

	override public void Parse( string[] inputData )
	{
		int	nPrefix	= 0;

		StageRewardData gameData = new StageRewardData();

		gameData.m_iTableID				= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.m_iConditionCount 		= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.m_eRewardType 			= (CashUseType) Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.m_iRewardValue 		= Convert.ToInt32( inputData[ nPrefix++ ] );
		
		// A repeated table id throws from Add.
		gameDataMap.Add( gameData.m_iTableID, gameData );
	}
}		
