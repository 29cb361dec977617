/*
 * Loads stage definitions from a Table/ file in its constructor and keys them by stage number.
 * GetDataMap exposes the live map and GetCount its size. Parse reads every column in fixed order
 * and turns name ids into text through the name table. It turns description ids into text through
 * the description table and passes that text through GameUtil.GetLineFeed. Flags are read as
 * integers, where any value above 0 means true.
 */
using	System;
using	System.Collections.Generic;
using	UnityEngine;
using	System.Globalization;

public	class	StageTable	: CSVParser
{
	private Dictionary< uint, StageData >	gameDataMap = new Dictionary<uint, StageData>( );

	public	StageTable( string fileName )
	{	
		string	filename	= "Table/" + fileName;		
		
		LoadFile_TXT( filename, false );		
	}

	public	bool	GetData( uint ID, out StageData gameData )
	{
		if ( !gameDataMap.TryGetValue( ID, out gameData ) )
		{			
			Debug.LogWarning( "None Game Data By ID" + ID.ToString( ) );
			return false;
		}
		return true;
	}

	public	Dictionary< uint, StageData >	GetDataMap( )
	{
		return	gameDataMap;
	}

	public	int	GetCount()
	{
		return	gameDataMap.Count;
	}

	override	public	void	Parse( string[] inputData )
	{
		int	nPrefix	= 0;

		StageData	gameData	= new StageData();

		gameData.StageNo					= Convert.ToUInt32( inputData[ nPrefix++ ] );
		string	SceneName					= inputData[ nPrefix++ ];
		gameData.SceneString				= SceneName;
		string	DungeonName					= inputData[ nPrefix++ ];;
		gameData.DungeonName				= DungeonName;
	
		gameData.Category					= Convert.ToInt32( inputData[ nPrefix++ ] );
		int id					= Convert.ToInt32(inputData[ nPrefix++ ]);
    	gameData.CategoryName				= NameStringTable.GetNameString(id);
		// bClear, bNew and bOpen start false and become true only for a positive cell, so 0 or a
		// negative value leaves them false. nPrefix advances after the test whether or not the
		// flag was set.
		gameData.bClear						= false;	if( Convert.ToInt32( inputData[ nPrefix ] ) > 0 ) gameData.bClear = true;	nPrefix++;
		gameData.bNew						= false;	if( Convert.ToInt32( inputData[ nPrefix ] ) > 0 ) gameData.bNew   = true;	nPrefix++;
		int spriteId					= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.SpriteString				= NameStringTable.GetNameString(spriteId);
		// The three lap time columns are parsed with the invariant culture, so they need a dot as
		// the decimal separator.
		gameData.LapTime					= Convert.ToSingle( inputData[ nPrefix++ ], CultureInfo.InvariantCulture );	//	잔여시간
		gameData.LapTimeEarn3Star			= Convert.ToSingle( inputData[ nPrefix++ ], CultureInfo.InvariantCulture );	//	잔여시간에 따른 3성 기준
		gameData.LapTimeEarn2Star			= Convert.ToSingle( inputData[ nPrefix++ ], CultureInfo.InvariantCulture );	//	잔여시간에 따른 2성 기준
		gameData.bOpen						= false;	if( Convert.ToInt32( inputData[ nPrefix ] ) > 0 ) gameData.bOpen = true;	nPrefix++;

		gameData.strBGM						= inputData[ nPrefix++ ];
		gameData.strENVSound				= inputData[ nPrefix++ ];

		// The dungeon type is a plain cast, so an integer with no matching DungeonType member is
		// stored without complaint.
		gameData.dungeonType				= (DungeonType)Convert.ToInt32( inputData[ nPrefix++ ] );
		
		gameData.NextDungeon				= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.NextDungeon1				= Convert.ToInt32( inputData[ nPrefix++ ] );
		
		// The description, special reward, theme caption and tactic columns all hold description
		// table ids, and each text is passed through GameUtil.GetLineFeed.
		uint descriptionId					= Convert.ToUInt32(inputData[ nPrefix++ ]);
		gameData.strDungeonDescription		= GameUtil.GetLineFeed (DescriptionTable.GetDescriptionString(descriptionId));
		gameData.iRecommendLevel			= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.iLastStage					= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.iPosRow					= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.iPosColumn					= Convert.ToInt32( inputData[ nPrefix++ ] );
		gameData.iconName					= inputData[ nPrefix++ ];

		uint specialRewardId				= Convert.ToUInt32( inputData[ nPrefix++ ] );
		gameData.strSpecialRewardInfo		= GameUtil.GetLineFeed (DescriptionTable.GetDescriptionString(specialRewardId));
		gameData.iStageDifficulty			= Convert.ToInt32( inputData[ nPrefix++ ] );

		uint themeTextId					= Convert.ToUInt32( inputData[ nPrefix++ ] );
		gameData.m_strSpecialThemeCaption	= GameUtil.GetLineFeed (DescriptionTable.GetDescriptionString(themeTextId));
		gameData.operatesToolOpen			= Convert.ToInt32( inputData[ nPrefix++ ] );

		uint tacticTextId					= Convert.ToUInt32( inputData[ nPrefix++ ] );
		gameData.StageTactic				= GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(tacticTextId));

		gameData.iEnemyBattlePoint			= Convert.ToInt32( inputData[ nPrefix++ ] );

		// Stage numbers must be unique; a repeat throws from Add after the whole row has been
		// parsed.
		gameDataMap.Add( gameData.StageNo, gameData );
	}
}
