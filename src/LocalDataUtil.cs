using UnityEngine;
using System;

/// <summary>
/// Flag helpers over the user's server flags (tutorials, item orders, open options) plus the
/// values kept on the device in PlayerPrefs: the tutorial flags of each account and the daily
/// "do not show again" marks of the shop popups.
/// </summary>
public class LocalDataUtil
{
	/// <summary>
	/// Open options of a friend whose data carries none: profile public only, the same default
	/// the login applies when open_profile is missing.
	/// </summary>
	public const int DefaultOpenOption = 1;

	static long ms_iLoadedUserID = -1;

	/// <summary>
	/// True once SettingLoad has merged the device's tutorial flags of the logged-in account.
	/// </summary>
	public static bool isLoadingTutorialData
	{
		get { return ms_iLoadedUserID >= 0 && ms_iLoadedUserID == RecvGlobalValue.g_iUserID; }
	}

	static string TutorialKey()
	{
		return "TutorialFlag_" + RecvGlobalValue.g_iUserID;
	}

	/// <summary>
	/// Adds the tutorial flags stored on this device for the account to the server's, so tutorials
	/// finished while no packet could be sent stay finished.
	/// </summary>
	public static void SettingLoad()
	{
		long iSaved;
		if (long.TryParse(PlayerPrefs.GetString(TutorialKey(), "0"), out iSaved))
			RecvGlobalValue.g_tutorial_flag |= iSaved;

		ms_iLoadedUserID = RecvGlobalValue.g_iUserID;
	}

	/// <summary>
	/// A tutorial type is a bit index of the tutorial flags; a set bit means it is finished.
	/// </summary>
	public static bool TutorialStart(TutorialType eType)
	{
		return (RecvGlobalValue.g_tutorial_flag & (1L << (int)eType)) != 0;
	}

	/// <summary>
	/// Returns the tutorial flags with bit iType set and keeps them on the device.
	/// </summary>
	public static long SetTutorialType(int iType)
	{
		long iFlag = RecvGlobalValue.g_tutorial_flag | (1L << iType);
		PlayerPrefs.SetString(TutorialKey(), iFlag.ToString());
		return iFlag;
	}

	// Order types are bit masks of the item order flags.
	public static bool ItemOrderCheck(OrderType eType)
	{
		return (RecvGlobalValue.g_order_flag & (long)eType) != 0;
	}

	public static long SetItemOrderType(int iType)
	{
		return RecvGlobalValue.g_order_flag | (long)iType;
	}

	public static long SetItemOrderTypeInit(int iType)
	{
		return RecvGlobalValue.g_order_flag & ~(long)iType;
	}

	/// <summary>
	/// Order flags for a new month: only orders bought in the login month stay set. The purchase
	/// time of each order is the one the order flag reply stored in PlayerPrefs.
	/// </summary>
	public static int GetInitOrderFlag()
	{
		long iFlag = 0;
		DateTime now = RecvGlobalValue.g_tUserLoginTime;
		foreach (OrderType eType in Enum.GetValues(typeof(OrderType)))
		{
			if ((long)eType == 0 || ItemOrderCheck(eType) == false)
				continue;

			string strKey = string.Format("{0}_ItemOrderFlag_{1}", RecvGlobalValue.g_strUserNickName, eType.ToString());
			DateTime buyTime;
			if (DateTime.TryParse(PlayerPrefs.GetString(strKey, string.Empty), out buyTime) && buyTime.Year == now.Year && buyTime.Month == now.Month)
				iFlag |= (long)eType;
		}
		return (int)iFlag;
	}

	static string DailyCloseKey(OrderType eType)
	{
		return string.Format("{0}_SmartPopupDailyClose_{1}", RecvGlobalValue.g_strUserNickName, eType.ToString());
	}

	/// <summary>
	/// True when the popup of this order was closed with "not today" on the current day.
	/// </summary>
	public static bool GetSmartPopupIsDailyCloseState(OrderType eType)
	{
		return PlayerPrefs.GetString(DailyCloseKey(eType), string.Empty) == DateTime.Now.ToString("yyyyMMdd");
	}

	public static void SetSmartPopupIsDailyCloseState(OrderType eType, bool bClose)
	{
		if (bClose)
			PlayerPrefs.SetString(DailyCloseKey(eType), DateTime.Now.ToString("yyyyMMdd"));
		else
			PlayerPrefs.DeleteKey(DailyCloseKey(eType));
	}

	// Open options are bit masks of the user's open option value.
	public static bool OpenOptionCheck(int iOpenOption, OpenOptionType eType)
	{
		return (iOpenOption & (int)eType) != 0;
	}

	public static bool OpenOptionCheck(OpenOptionType eType)
	{
		return OpenOptionCheck(RecvGlobalValue.g_iOptionOpenOption, eType);
	}

	public static int SetOpenOptionType(int iType)
	{
		return RecvGlobalValue.g_iOptionOpenOption | iType;
	}

	public static int SetOpenOptionTypeInit(int iType)
	{
		return RecvGlobalValue.g_iOptionOpenOption & ~iType;
	}
}
