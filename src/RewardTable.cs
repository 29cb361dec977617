/*
 * Reads per-stage reward and spawn data from a Table/ file into a map keyed by stage number. Parse
 * walks the row with a running index and jumps over the blocks it does not keep. A row therefore
 * needs at least 92 columns, and the last one read is index 91.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class RewardTable : CSVParser
{
	Dictionary<uint, RewardData> dataMap = new Dictionary<uint, RewardData>();

	public RewardTable( string fileName )
	{
		string filename	= "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}

	public bool GetData( uint ID, out RewardData data )
	{
		if ( !dataMap.TryGetValue( ID, out data ) )
		{			
			Debug.LogWarning( "None Reward Data By ID" + ID.ToString( ) );
			return false;
		}
		return true;
	}
	
	override public void Parse( string[] inputData )
	{
		int	prefix	= 0;

		RewardData	data	= new RewardData();

		data.stageNo			= Convert.ToUInt32( inputData[prefix++]);
		prefix += 45; // 구버전 몬스터 정보

		data.npcIDs    = new int[5];

		// 신버전 몬스터 정보
		for( int i = 0; i < 5; i++ )
		{
			// Each NPC id is followed by two skipped columns, so the five ids sit at columns 46,
			// 49, 52, 55 and 58.
			data.npcIDs[i] 	= Convert.ToInt32( inputData[prefix++]);
			
			prefix	+= 2; // 마린
		}

		data.isBoss				= Convert.ToInt32( inputData[prefix++]) > 0 ? true : false;

		prefix	+= 8; // 보상

		data.iHeroExp			= Convert.ToInt32( inputData[prefix++]);
		data.iNpcExp			= Convert.ToInt32( inputData[prefix++]);

		prefix += 6; // 펫 정보

		data.life				= Convert.ToInt32( inputData[prefix++]);
		prefix += 4;

		data.special 			= Convert.ToInt32( inputData[prefix++]);

		data.NPCGrade = new List<int>();
		data.NPCGradeChance = new List<float>();

		// Three grade and chance pairs fill two parallel lists whose indices line up.
		for( int i = 0; i < 3; i++ )
		{
			int grade = Convert.ToInt32(inputData[prefix++]);
			float chance = Convert.ToSingle(inputData[prefix++], CultureInfo.InvariantCulture);
			data.NPCGrade.Add(grade);
			data.NPCGradeChance.Add(chance);
		}

		int typeInt = Convert.ToInt32(inputData[prefix++]);
		// Only property values 1 to 3 are accepted. Anything else, such as 0 or 4, is logged and
		// replaced with Fire so parsing can continue.
		if (0 < typeInt && typeInt < 4) {
			data.stageProperty = (PropertyType)typeInt;
		} else {
			data.stageProperty = PropertyType.Fire;
			MGDebug.LogError( eLogType.DataParsing, "RewardData nPropertyType is error : "+typeInt+", stageNo"+data.stageNo+", Fixed to " +data.stageProperty);
		}
		data.iSpecialCoin		= Convert.ToInt32(inputData[prefix++]);

		dataMap.Add( data.stageNo, data );	
	}
}
