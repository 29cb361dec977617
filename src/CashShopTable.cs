/*
 * Holds cash shop entries read from a text file under Table/, indexed both by id and by shop
 * category. Parse builds one record from one array of column strings and stores it in both maps.
 * Along the way it turns name, description and message ids into text through the name and
 * description tables. Lookups log a warning and return false when a key is absent. GetDataMap
 * hands out the live id map, not a copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CashShopTable : CSVParser
{
	Dictionary<uint, CashShopData> dataMap = new Dictionary<uint, CashShopData>();
	/// <summary>
	/// The list for each category holds records in the order Parse received them. GetDataByCategory
	/// returns these same list objects to callers.
	/// </summary>
	Dictionary<ShopCategoryType, List<CashShopData>> dataMapByCategory = new Dictionary<ShopCategoryType, List<CashShopData>> ();

	public CashShopTable()
	{
	}

	public override void Load( string fileName )
	{
		string	filename = "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}

	public bool GetDataByCategory(ShopCategoryType category, out List<CashShopData>dataList)
	{
		if (!dataMapByCategory.TryGetValue(category,out dataList))
		{
			Debug.LogWarning( "None dataMapByCategory Data ByCategory ID" + category.ToString( ));
			return false;
		}
		return true;
	}

	public bool GetData( uint ID, out CashShopData data )
	{
		if( !dataMap.TryGetValue( ID, out data ) )
		{			
			Debug.LogWarning( "None CashShop Data By ID" + ID.ToString( ) );
			return false;
		}
		return true;
	}

	public Dictionary< uint, CashShopData >	GetDataMap()
	{
		return	dataMap;
	}
	
	override public void Parse( string[] inputData )
	{
		int	prefix	= 0;

		CashShopData	data		= new CashShopData();

		// Column order is fixed because each read advances prefix, so inserting or removing a
		// column shifts every later field.
		data.id						= Convert.ToUInt32( inputData[prefix++]);
		int	nameTableId				= Convert.ToInt32(inputData[prefix++]);
		data.name_					= NameStringTable.GetNameString(nameTableId);

		uint	desTableId			= Convert.ToUInt32( inputData[prefix++]);
		data.description_			= GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(desTableId));
		data.itemTableID			= Convert.ToInt32( inputData[prefix++]);
		data.freeItemTableID		= Convert.ToInt32( inputData[prefix++]);
		data.gold					= Convert.ToInt32( inputData[prefix++]);
		data.juwel					= Convert.ToInt32( inputData[prefix++]);
		data.cash_					= Convert.ToSingle( inputData[prefix++]);
		data.cashWon_				= Convert.ToSingle( inputData[prefix++]);
		data.category				= (ShopCategoryType)Convert.ToInt32( inputData[prefix++]);
		data.iconName				= inputData[prefix++];
		data.friendPoint			= Convert.ToInt32( inputData[prefix++]);
		// Any nonzero integer marks the entry as giftable, and a non-numeric cell throws.
		data.gift					= ( Convert.ToInt32( inputData[ prefix++ ] ) != 0 ) ? true : false;
		data.android				= inputData[prefix++];
		data.ios					= inputData[prefix++];
		data.iTime					= Convert.ToInt32( inputData[prefix++]);
		data.iTimeSet				= Convert.ToInt32( inputData[prefix++]);
		data.iPackage				= Convert.ToInt32( inputData[prefix++]);
		data.linkIDs				= inputData[prefix++];
		data.iSpecial				 = Convert.ToInt32( inputData[prefix++]);

		uint	messageTableId		= Convert.ToUInt32( inputData[prefix++]);
		data.strMessage				= GameUtil.GetLineFeed( DescriptionTable.GetDescriptionString(messageTableId));

		data.inappset				= inputData[prefix++];
		data.count					= Convert.ToInt32( inputData[prefix++]);
		data.cooltime				= Convert.ToInt32( inputData[prefix++]);

		// A repeated id throws from Dictionary.Add before the record reaches the category map, so
		// the two maps stay consistent.
		dataMap.Add( data.id, data );	

		List<CashShopData> dataList;

		if (dataMapByCategory.TryGetValue (data.category, out dataList))
		{
			dataList.Add(data);
		}
		else
		{
			dataList = new List<CashShopData> ();
			dataList.Add(data);
			dataMapByCategory.Add(data.category, dataList);
		}
	}
}
