/*
 * Plain records for collection NPCs, collection item sets, cash events and free cash entries. An
 * item set keys its NPC records by int in ItemList.
 */
using System;
using System.Collections.Generic;
public class RecvCollectionNpcData
{
	public int iTableID;

	public int iGroup;

	public int iStatus;
}
public class RecvCollectionItemSetData
{
	public int iIndex;

	public int iItemSetStatus;

	/// <summary>
	/// Created with the object, so ItemList is never null on a new set and is empty until filled.
	/// </summary>
	public Dictionary<int, RecvCollectionNpcData> ItemList = new Dictionary<int, RecvCollectionNpcData>();
}
public class RecvEventData
{
	public int g_iCashTableID;

	public int g_iEventCount;

	public float g_fEventPer;

	public DateTime g_tStartDate;

	/// <summary>
	/// Both dates stay DateTime.MinValue until assigned.
	/// </summary>
	public DateTime g_tEndDate;
}
public class RecvFreeCash
{
	public int g_iCashTableID;

	public int event_count;

	public DateTime g_tEndData;
}
