using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Texts of the selected language (GlobalVersionDefine.g_eSelectLanguage), looked up by
/// eUIString, eGameMessage or eLocalString. Each table is a text asset of lines
/// "MEMBER_NAME&lt;tab&gt;text", keyed by the enum member's name; a literal \n in a text stays as
/// it is (GetGameMessageFeed and GameUtil.GetLineFeed turn it into a line break). A missing row
/// comes back as null.
///   Strings/UIString_{Language}      eUIString    (from the "Strings" bundle when bundles are used)
///   Strings/GameMessage_{Language}   eGameMessage (likewise)
///   LocalString/LocalString_{Language} eLocalString (always local: shown before any download)
/// A language without tables falls back to English (DEFAULT_LANGUAGE), as GameFramework.LoadTable
/// does for the name and description tables. The filters are one word per line in
/// Strings/ChatFilter and Strings/NickFilter.
/// </summary>
public class StringManager
{
	public const string DEFAULT_LANGUAGE = "English";

	static string ms_strLanguage = null;

	static Dictionary<int, string> ms_mapUIString		= new Dictionary<int, string>();
	static Dictionary<int, string> ms_mapGameMessage	= new Dictionary<int, string>();
	static Dictionary<int, string> ms_mapLocalString	= new Dictionary<int, string>();

	static List<string> ms_listChatFilter = null;
	static List<string> ms_listNickFilter = null;

	public static void LoadLocalStrings(string strLanguage)
	{
		ms_strLanguage = strLanguage;

		LoadStringTable(typeof(eUIString), "Strings/UIString_", strLanguage, ms_mapUIString, false);
		LoadStringTable(typeof(eGameMessage), "Strings/GameMessage_", strLanguage, ms_mapGameMessage, false);
		LoadStringTable(typeof(eLocalString), "LocalString/LocalString_", strLanguage, ms_mapLocalString, true);
	}

	public static string GetUIString(eUIString eIndex)
	{
		return GetString(ms_mapUIString, (int)eIndex);
	}

	public static string GetGameMessage(eGameMessage eMessage)
	{
		return GetString(ms_mapGameMessage, (int)eMessage);
	}

	public static string GetGameMessageFeed(eGameMessage eMessage)
	{
		return GameUtil.GetLineFeed(GetGameMessage(eMessage));
	}

	public static string GetLocalString(eLocalString eMessage)
	{
		return GetString(ms_mapLocalString, (int)eMessage);
	}

	/// <summary>
	/// True when the text holds a word of the chat filter, ignoring case. With bIgnoreSpace the
	/// text is also checked with its spaces taken out, so "b a d" finds "bad".
	/// </summary>
	public static bool GetExistChatFilter(string strText, bool bIgnoreSpace = true)
	{
		if (ms_listChatFilter == null)
			ms_listChatFilter = LoadFilter("Strings/ChatFilter");

		return ExistFilterWord(ms_listChatFilter, strText, bIgnoreSpace);
	}

	public static bool GetExistNickFilter(string strText, bool bIgnoreSpace = true)
	{
		if (ms_listNickFilter == null)
			ms_listNickFilter = LoadFilter("Strings/NickFilter");

		return ExistFilterWord(ms_listNickFilter, strText, bIgnoreSpace);
	}

	/// <summary>
	/// Only letters and digits; Korean only as whole syllables, not loose jamo.
	/// </summary>
	public static bool IsStringOnlyWord(string strText)
	{
		if (string.IsNullOrEmpty(strText))
			return false;

		foreach (char c in strText)
		{
			if (!char.IsLetterOrDigit(c))
				return false;

			if ((c >= '\u1100' && c <= '\u11FF') || (c >= '\u3130' && c <= '\u318F'))
				return false;
		}
		return true;
	}

	static string GetString(Dictionary<int, string> map, int iKey)
	{
		string strLanguage = GlobalVersionDefine.g_eSelectLanguage.ToString();
		if (ms_strLanguage != strLanguage)
			LoadLocalStrings(strLanguage);

		string strText;
		if (map.TryGetValue(iKey, out strText))
			return strText;

		return null;
	}

	public static TextAsset LoadText(string strPath, bool bLocalFile)
	{
		if (!bLocalFile && GlobalVersionDefine.g_bIsUseBundle)
		{
			string[] split = strPath.Split('/');
			return ResourceManager.LoadFromBundle<TextAsset>(split[0], split[1]);
		}
		return ResourceManager.Load<TextAsset>(strPath);
	}

	static void LoadStringTable(Type enumType, string strPath, string strLanguage, Dictionary<int, string> map, bool bLocalFile)
	{
		map.Clear();

		TextAsset textAsset = LoadText(strPath + strLanguage, bLocalFile);
		if (textAsset == null && strLanguage != DEFAULT_LANGUAGE)
			textAsset = LoadText(strPath + DEFAULT_LANGUAGE, bLocalFile);

		if (textAsset == null)
		{
			Debug.LogError("StringManager : no string table " + strPath + strLanguage);
			return;
		}

		StringReader reader = new StringReader(textAsset.text);
		string strLine;
		while ((strLine = reader.ReadLine()) != null)
		{
			int iTab = strLine.IndexOf('\t');
			if (iTab <= 0)
				continue;

			string strName = strLine.Substring(0, iTab).Trim();
			object value;
			if (!Enum.TryParse(enumType, strName, false, out value))
			{
				Debug.LogError("StringManager : " + strName + " is not a " + enumType.Name + " member (" + strPath + strLanguage + ")");
				continue;
			}
			map[Convert.ToInt32(value)] = strLine.Substring(iTab + 1);
		}
	}

	static List<string> LoadFilter(string strPath)
	{
		List<string> listWord = new List<string>();

		TextAsset textAsset = LoadText(strPath, false);
		if (textAsset == null)
		{
			Debug.LogWarning("StringManager : no filter " + strPath);
			return listWord;
		}

		StringReader reader = new StringReader(textAsset.text);
		string strLine;
		while ((strLine = reader.ReadLine()) != null)
		{
			strLine = strLine.Trim().ToLowerInvariant();
			if (strLine.Length > 0)
				listWord.Add(strLine);
		}
		return listWord;
	}

	static bool ExistFilterWord(List<string> listWord, string strText, bool bIgnoreSpace)
	{
		if (string.IsNullOrEmpty(strText))
			return false;

		string strLower = strText.ToLowerInvariant();
		string strPacked = bIgnoreSpace ? string.Concat(strLower.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) : strLower;

		foreach (string strWord in listWord)
		{
			if (strLower.Contains(strWord) || strPacked.Contains(strWord))
				return true;
		}
		return false;
	}
}
