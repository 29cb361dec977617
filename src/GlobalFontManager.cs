/*
 * Looks up the language again on every font read, so changing the selected language takes effect
 * on the next read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fonts of the selected language for the labels (GlobalFontForNGUI); a language without its
/// own entry uses the first one.
/// </summary>
public class GlobalFontManager : MonoBehaviour
{
	static GlobalFontManager ms_kInst = null;
	public static GlobalFontManager Instance
	{
		get
		{
			// With no GlobalFontManager in the scene this stays null, and the search runs again on
			// each access.
			if (ms_kInst == null)
			{	ms_kInst = FindObjectOfType(typeof(GlobalFontManager)) as GlobalFontManager;	}

			return ms_kInst;
		}
	}

	public List<GlobalFontInfo>	m_listFontInfo = new List<GlobalFontInfo>();
	public UIFont				numberFont;

	public Language CurrentLanguage
	{
		get { return GlobalVersionDefine.g_eSelectLanguage; }
	}

	public UIFont CurrentBasicFont
	{
		get
		{
			GlobalFontInfo info = GetCurrentFontInfo();
			return (info != null) ? info.basicFont : null;
		}
	}

	public UIFont CurrentTitleFont
	{
		get
		{
			GlobalFontInfo info = GetCurrentFontInfo();
			return (info != null) ? info.titleFont : null;
		}
	}

	GlobalFontInfo GetCurrentFontInfo()
	{
		// An empty list gives null, so both font properties return null instead of failing on
		// index 0.
		if (m_listFontInfo.Count == 0)
			return null;

		// With duplicate entries for a language, the first in list order wins.
		foreach (GlobalFontInfo info in m_listFontInfo)
		{
			if (info.language == CurrentLanguage)
				return info;
		}
		return m_listFontInfo[0];
	}
}
