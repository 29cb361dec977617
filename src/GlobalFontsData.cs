/*
 * Serializable mapping from a Language to its main and title font names.
 */
using System;

[Serializable]
public class GlobalFontsData
{
    public Language m_eLanguage;
    public string m_strMainFontName;
    public string m_strTitleFontName;
}
