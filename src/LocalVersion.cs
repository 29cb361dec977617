/*
 * Keeps client-wide settings and version state in static fields. The FileVersion setter parses a
 * dotted version string into the float g_fVersion and a display string. VersionCheck then compares
 * g_fVersion against the given minimums and updates the play flags. FileBundleVersion joins the
 * file and bundle versions for display, so both setters must run before it is first read.
 */
using UnityEngine;
using System;

public class LocalVersion : MonoBehaviour
{
    /// <summary>
    /// Replaced by the FileVersion setter with the major and minor parts only, e.g. 1.02.
    /// </summary>
    public static float g_fVersion = 1.00f;
    
    /// <summary>
    /// Starts true and is cleared by VersionCheck when the version is below the hard minimum;
    /// nothing here sets it back.
    /// </summary>
    public static bool g_bEnablePlay = true;
    /// <summary>
    /// Starts false and is set by VersionCheck when the version is below the weaker minimum;
    /// nothing here clears it.
    /// </summary>
    public static bool g_bWeakEnablePlay = false;
    public static string g_strClientURL_TSTORE = string.Empty;
    public static string g_strClientURL_GLOBAL = string.Empty;
    public static string g_strBannerURL = string.Empty;

    public static bool g_bGuestEnable = false;
    public static bool g_bIAPEnable = true;

    public static int g_iOrderInit;
    public static bool g_bKAKAO_Invite_Enable = true;

    public static bool g_bHashCheck_Enable = true;

    public static bool g_bNotice_Enable = true;
    public static bool g_bGuestNotice_Enable = true;

    public static int g_iIgnoreSmartInitYear = 2014;
    public static int g_iIgnoreSmartInitMonth = 11;

    public static int g_iStartPopupState = 1; // popup type,  0(none), 1(announcement), 2(free cash popup)
    public static int g_iFixedCash = 1;
    public static bool g_bCouponView = true;
    public static bool g_bWant = true;

    // 이용약관  
        // 글로벌
    public static string g_strTermOfServiceGlobal = "http://help.gamepublisher.example/policy/terms_of_service.asp";

        // 한국어
    public static string g_strTermOfServiceKorea= "http://help.gamepublisher.example/policy/terms_of_service.asp?locale=ko";

        // 일본어
    public static string g_strTermOfServiceJapan = "http://help.gamepublisher.example/policy/terms_of_service.asp?locale=ja";


    // 개인정보보호방침      
        // 글로벌 
    public static string g_strPrivacyPolicyGlobal = "http://help.gamepublisher.example/policy/privacy_policy.asp";

        // 한국어 
    public static string g_strPrivacyPolicyKorea = "http://help.gamepublisher.example/policy/privacy_policy.asp?locale=ko";

        // 일본어 
    public static string g_strPrivacyPolicyJapan = "http://help.gamepublisher.example/policy/privacy_policy.asp?locale=ja";

    // 개인정보제공동의	
        // 한국어	
    public static string g_strPrivacyAgreementKorea = "http://help.gamepublisher.example/policy/privacy_agreement.asp?locale=ko";

    // 운영정책	
        // 한국어	
    public static string g_strOperationalPolicyKorea = "http://helpcs.gamepublisher.example/m/policy.asp?gameCode=goldenagegb";

    //공식 카페
    // 글로벌
    public static string g_strOfficialCafeGlobal = "http://www.mobirum.com/en/guildofhonor";
    // 한국어
    public static string g_strOfficialCafeKorea = "http://cafe.naver.com/guildofhonor";
    // 일본어
    public static string g_strOfficialCafeJapan = "http://www.mobirum.com/ja/guildofhonor";

    //--------------------------------------------------------------
    private static string strFileVersion = string.Empty;
    /// <summary>
    /// The joined text is cached on first read and never rebuilt, so a FileVersion or BundleVersion
    /// set afterwards does not show. Even two empty parts cache " / ".
    /// </summary>
    public static string FileBundleVersion
    {
        get
        {
            if (string.IsNullOrEmpty(strFileBundleVersion))
                strFileBundleVersion = strFileVersion + " / " + strBundleVersion;

            return strFileBundleVersion;
        }
    }
    private static string strBundleVersion = string.Empty;
    private static string strFileBundleVersion = string.Empty;
    public static string FileVersion
    {
        get
        {
            return strFileVersion;
        }

        set
        {
            try
            {
                // The value must have exactly five dot-separated parts. For "GP.1.02.000.054321",
                // parts 1 and 2 give "1.02", so g_fVersion is 1.02 and FileVersion becomes
                // "1.02.000.054321".
                string[] strVersion = value.Split('.');
                if (5 != strVersion.Length)
                    throw new ArgumentException();

				string strTemp = strVersion[1];
				strTemp += ".";
				strTemp += strVersion[2];

                g_fVersion = Convert.ToSingle(strTemp, System.Globalization.CultureInfo.InvariantCulture);
                strFileVersion = cutVersionPrefix(value);
            }
            catch (System.Exception)
            {
                MGDebug.LogError(eLogType.BuildInfo, "FileVersion parsing error " + value);
                // Any parse failure, including a null value or a wrong part count, falls back to
                // these fixed values.
                strFileVersion = "3.00.000.000000";
                g_fVersion = 3.00f;
            }
        }
    }

    public static string BundleVersion
    {
        set
        {
            strBundleVersion = cutVersionPrefix(value);
        }
    }

    /// <summary>
    /// Drops everything up to and including the first '.'. A string with no '.' is returned whole,
    /// since IndexOf gives -1 and Substring(0) returns the whole string. A null string throws.
    /// </summary>
    static string cutVersionPrefix(string strVersion)
    {
        int prefixEndIndex = strVersion.IndexOf('.');
        return strVersion.Substring(prefixEndIndex+1);
    }

    /// <summary>
    /// Example: with g_fVersion 1.02, minimum 1.01 and weak minimum 1.05, the weak flag is set and
    /// true is returned. A version equal to a minimum passes that check, because both comparisons
    /// are strict.
    /// </summary>
    public static bool VersionCheck(float fMinVersion, float fWeakMinVersion)
    {
        if (g_fVersion < fWeakMinVersion)
            g_bWeakEnablePlay = true;
        if (g_fVersion < fMinVersion)
        {
            g_bEnablePlay = false;
            return false;
        }
        return true;
    }

    static string strZone = string.Empty;
    public static string SdkRealZone
    {
        set
        {
            // Only the exact text "1" selects "real"; any other value, including null, gives
            // "dev".
            strZone = (value == "1") ? "real" : "dev";
            MGDebug.LogWarning(eLogType.SDK, "SdkRealZone : " + strZone);
        }
    }

    static bool sdkUseLog = false;
    public static bool SdkUseLog
    {
        set
        {
            sdkUseLog = value;
            MGDebug.LogWarning(eLogType.SDK, "SdkUseLog : " + sdkUseLog);
        }
    }

    //////////////////////////////////////////////////////////////////////
    // DEBUG MODE //
    public static bool g_bCDNDebugMode = false; //CDN 경로 강제 지정. 
    public static bool g_bLocalDebugMode = false;            // 항상은 필요할때만 사용. false 로 두면, LocalDebugMode 체크 브런치 타지않음.
    
    //////////////////////////////////////////////////////////////////////
    // 모바일홈페이지 웹툰URL
    public static string[] g_strWebToonURLs;

    // 오버랩 번들 다운받아 재로드 처리
    public static bool gOverlapBundleReload = false;

    // 번들 dependency 들 캐시 언로드해버리는 허들값.
    public static int gUnloadCacheHurdle;
}
