/*
 * Holds received user values and the treasure box state, which SetFromJSON fills from a JSON
 * object.
 */
using Boomlagoon.JSON;
using System;

public class RecvUserData
{
	public long iSeq = 0;
	public int iGold = 0;
	public int iNpcGold = 0;
	public int iJuwel = 0;
	public int iLifeCount = 0;
	public int iPVPLifeCount = 0;
	public int iFriendPoint = 0;
	public int iItemExpansion = 0;
	public int iNpcExpansion = 0;
	public int iPostBit = 0;
	public int iLastSelectClass = 0;
	public int iRating;
	public int iTotalPVPWin;
	public int iSpecialPoint = 0;
	public System.DateTime	iLastSPRegenTime;
	public int iSpecialCoin = 0;
	public int iGuildCoin = 0;	// 길드 재화.
}

public class RecvTreasureBoxData
{
	public int setOrder = 0;
	public DateTime lLastGetTime;
	public bool needLoad = true;	// 갱신이 필요한지 확인.

	/// <summary>
	/// True only when setOrder is 1, so a cleared box with setOrder 0 reports false.
	/// </summary>
	public bool isFirstOpenByDay()
	{
		return setOrder == 1;
	}

	/// <summary>
	/// DateTime.Parse throws if last_taken_time does not parse, and the value from GetNumber is
	/// truncated to int.
	/// </summary>
	public void SetFromJSON(JSONObject srcData)
	{
		lLastGetTime = DateTime.Parse(srcData.GetString("last_taken_time"));
		setOrder = (int)srcData.GetNumber("set_order");
	}

	/// <summary>
	/// Resets only setOrder; lLastGetTime and needLoad keep their values.
	/// </summary>
	public void Clear()
	{
		setOrder = 0;
	}
}
