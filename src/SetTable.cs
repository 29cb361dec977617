/*
 * Loads set definitions from a Table/ file into a map keyed by id. Each row splits into a header,
 * a condition block and an effect block. The condition block holds paired type and count fields
 * plus four NPC table ids. The effect block holds stat rates, a property bonus and two skill ids.
 * Parse fills the condition and effect objects first and attaches them to the record only just
 * before storing it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SetTable : CSVParser
{
	Dictionary<uint, SetData> dataMap = new Dictionary<uint, SetData>();

	public SetTable()
	{

	}

	public override void Load( string fileName )
	{
		string	filename = "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}

	public bool GetData( uint ID, out SetData data )
	{
		if( !dataMap.TryGetValue( ID, out data ) )
		{			
			Debug.LogWarning( "None Set Data By ID" + ID.ToString( ) );
			return false;
		}
		return true;
	}

	public Dictionary< uint, SetData >	GetDataMap()
	{
		return	dataMap;
	}
	
	override public void Parse( string[] inputData )
	{
		int	prefix	= 0;

		SetData	data	= new SetData();

		// Columns are consumed in fixed order through prefix. The condition block starts at column
		// 5 and spans 16 columns: twelve paired fields followed by four NPC ids.
		data.id						= Convert.ToUInt32( inputData[prefix++]);
		int	tableId					= Convert.ToInt32(inputData[prefix++]);
		data.name					= NameStringTable.GetNameString(tableId);
		data.type					= Convert.ToInt32( inputData[prefix++]);
		data.typeGrade				= Convert.ToInt32( inputData[prefix++]);
		data.target					= (SetData.Target)Convert.ToInt32( inputData[prefix++]);

		SetData.Condition	condition	= new SetData.Condition();
		
		condition.propertyType		= (PropertyType)Convert.ToInt32( inputData[prefix++]);
		condition.propertyTypeCount	= Convert.ToInt32( inputData[prefix++]);
		condition.setType			= (TroopSetType)Convert.ToInt32( inputData[prefix++]);
		condition.setTypeCount		= Convert.ToInt32( inputData[prefix++]);
		// The boss and troop flags are true for any nonzero integer and false for 0.
		condition.boss				= ( Convert.ToInt32( inputData[ prefix++ ] ) != 0 ) ? true : false;
		condition.bossCount			= Convert.ToInt32( inputData[prefix++]);
		condition.troop				= ( Convert.ToInt32( inputData[ prefix++ ] ) != 0 ) ? true : false;
		condition.troopCount		= Convert.ToInt32( inputData[prefix++]);
		condition.grade				= Convert.ToInt32( inputData[prefix++]);
		condition.gradeCount		= Convert.ToInt32( inputData[prefix++]);
		condition.troopClassType	= (TroopClassType)Convert.ToInt32( inputData[prefix++]);
		condition.classTypeCount	= Convert.ToInt32( inputData[prefix++]);
		condition.npcTableIDs		= new int[4];
		for( int i=0; i<condition.npcTableIDs.Length; i++ )
		{
			condition.npcTableIDs[i]= Convert.ToInt32( inputData[prefix++]);
		}

		SetData.Effect		effect	= new SetData.Effect();
		
		// Rates are parsed with the invariant culture, so decimals must use a dot, as in "1.5".
		// The effect block covers columns 21 to 31.
		effect.attackPointPhysicalRate	=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.attackPointMagicalRate	=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.defensePointPhysicalRate	=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.defensePointMagicalRate	=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.hpRate					=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.mpRate					=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.moveSpeedAdd				=  Convert.ToSingle( inputData[prefix++], CultureInfo.InvariantCulture);
		effect.propertyType				= (PropertyType)Convert.ToInt32( inputData[prefix++]);
		effect.propertyValue			=  Convert.ToInt32( inputData[prefix++]);
		effect.skillIDs					= new uint[2];
		for( int it=0; it<effect.skillIDs.Length; it++ )
		{
			effect.skillIDs[it]				=  Convert.ToUInt32( inputData[prefix++]);
		}

		// The icon name and description id are the last two columns, 32 and 33, so a row needs at
		// least 34 fields.
		data.iconSpriteName				=  inputData[prefix++];
		uint	descTableId				= Convert.ToUInt32( inputData[prefix++]);
		data.descString					= GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(descTableId));

		data.condition					= condition;
		data.effect						= effect;
		
		// A repeated id throws here, after every cell of the row has parsed.
		dataMap.Add( data.id, data );	
	}
}
