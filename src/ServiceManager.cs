/*
 * Keeps one persistent scene object that, in Awake, requests an XML settings document from
 * buildInfo.CDNInfoURL and copies the root element's attributes into static fields of
 * RecvGlobalValue, LocalVersion, ClientInfo, BundleManager and WebPacketModule, then runs the
 * version check and may lower the screen resolution. RetryCDN repeats that download through either
 * a WWW coroutine or a BestHTTP callback and afterwards runs one stored callback whether or not
 * parsing succeeded. Three entry points take JSON result strings, route them to callbacks
 * registered in GOHPlugin.gohParams or to permission handlers, and two of those handlers can
 * restart a channel connection. Most of the class builds analytics events: each logging method
 * fills the one shared logBuffer_ dictionary, usually after clearing it, with keys taken from
 * global user state and its own arguments, then passes it to NMSDKPlugin.instance.SendGameLog.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using BestHTTP;
using CalnoLia;

using Boomlagoon.JSON;
using JSON = SimpleJSON.JSON;
using JSONNode = SimpleJSON.JSONNode;

public class ServiceManager : UnityEngine.MonoBehaviour
{
	// instance
	private static ServiceManager Instance;
	/// <summary>
	/// Finds the scene's ServiceManager with FindObjectOfType on first read and caches it. Awake
	/// never assigns Instance, so the field stays null until some caller reads kInst, and the
	/// getter returns null while no active ServiceManager exists.
	/// </summary>
	public static ServiceManager kInst
	{
		get
		{
			if(Instance == null)
			{
				Instance = FindObjectOfType(typeof(ServiceManager)) as ServiceManager;
			}
			
			return Instance;
		}
	}
	
	/// <summary>
	/// Created at the end of Awake, after GOHPlugin.InitPlugin.
	/// callbackRequestPermissionResultDetailNotice calls through this field, so it must not run
	/// before a ServiceManager has woken.
	/// </summary>
	public static GOHPlugin gohPlugin;	
	
	/// <summary>
	/// Set to true by SuccessCNDInfoLoad once LocalVersion.VersionCheck has run on the downloaded
	/// limits.
	/// </summary>
	private bool m_bVersionCheckComplete = false;

	/// <summary>
	/// Receives the CDN "MinVersion" attribute in SuccessCNDInfoLoad, while m_fWeakMinVersion below
	/// receives the "Version" attribute. Both start at 1.0 and are passed together to
	/// LocalVersion.VersionCheck.
	/// </summary>
	private float m_fMinVersion = 1.0f;
	private float m_fWeakMinVersion = 1.0f;
	
	// App Save Path
	public static string g_strAppSavePath = string.Empty;
	
	/// <summary>
	/// The steps run in a fixed order. The cache path and sleep timeout are recorded first.
	/// buildInfo is constructed before LoadCDNInfo_Pro because that method reads
	/// buildInfo.CDNInfoURL. The plugin is initialised last. The CDN request is asynchronous, so
	/// parsing and the version check happen later in OnLoadCDNInfo_Pro, after Awake has returned.
	/// </summary>
	private void Awake()
	{
		// Stores Unity's temporary cache directory in the static g_strAppSavePath and the current
		// Screen.sleepTimeout in g_iSceenTimeOut, so both values are available through static
		// fields.
		g_strAppSavePath = Application.temporaryCachePath;
		g_iSceenTimeOut = Screen.sleepTimeout;
		
		// Keeps this object alive across scene loads, so the pending CDN callback and
		// m_CallbackFunc still have a live target after the scene changes.
		DontDestroyOnLoad(this);
		
		// Load Build Info File
		buildInfo = new BuildInfo(new PerformBuildInfoLoader());
		
		// CDN 정보 읽기
		if( !ms_bCDNLoaded ) 
		{
			// Skipped when the static ms_bCDNLoaded is already true, for example when another
			// ServiceManager parsed the document earlier in the process. m_CallbackFunc is null at
			// this point, so this first download runs no follow-up callback.
			LoadCDNInfo_Pro();
		}

		// Plugin 초기화
		GOHPlugin.InitPlugin();
		// gohPlugin is replaced on every Awake, so a second ServiceManager would overwrite the
		// static instance created by the first.
		gohPlugin = new GOHPlugin();
	}
	
	///////////////////////////////////////////////////
	// CDN 정보 읽기
	///////////////////////////////////////////////////
	public static int g_iSceenTimeOut;
	/// <summary>
	/// Becomes true only when LoadCDNString reaches its last statement without throwing. It is
	/// static, so it outlives any single ServiceManager. Awake and IsCDNSucess read it.
	/// </summary>
	public static bool ms_bCDNLoaded = false;
	private static int ms_iCDNRetryCount;
	/// <summary>
	/// Holds the build settings created in Awake. Both CDN loaders read CDNInfoURL from it, and
	/// SuccessCNDInfoLoad copies its FileVersion into LocalVersion.
	/// </summary>
	public static BuildInfo buildInfo;

	/// <summary>
	/// Reads an optional on/off attribute. Only the exact text "1" counts as on: "true", "01" or "
	/// 1" all return false. A missing attribute returns defaultFlag, so for example
	/// GetCDNFlag(attrs, "FirstAutoSkill", false) gives false when the key is absent.
	/// </summary>
	private bool GetCDNFlag(XmlAttributeCollection attrCollection, string strKey, bool defaultFlag)
	{	
		XmlAttribute xmlAttr = attrCollection[strKey];
		if(xmlAttr != null)
		{
			return xmlAttr.Value.Equals("1");
		}
		return defaultFlag;
	}

	/// <summary>
	/// Returns the attribute text, or an empty string when the attribute is missing. The WebToon
	/// loop relies on this, so a missing language entry becomes "" rather than null.
	/// </summary>
	private string GetCDNFlagString(XmlAttributeCollection attrCollection, string strKey)
	{
		XmlAttribute xmlAttr = attrCollection[strKey];
		if(xmlAttr != null)
		{
			return xmlAttr.Value;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Parses the whole CDN document in one pass and has no return value. Its results are writes to
	/// static fields elsewhere. Required attributes are read with the indexer and .Value. If one is
	/// absent, the indexer gives null and .Value throws, and Convert.ToInt32 or ToSingle throws on
	/// text that is not numeric. Either exception ends the method early, keeps every assignment
	/// made before it, and leaves ms_bCDNLoaded unchanged. Both callers catch and log the
	/// exception.
	/// </summary>
	private void LoadCDNString(string realText)
	{
		XmlDocument doc = new XmlDocument();
		// LoadXml throws XmlException on malformed text. That exception reaches the caller's catch
		// block before any static field has been written.
		doc.LoadXml(realText);					
		// Takes the second top-level node, which is the root element when the text begins with an
		// XML declaration. If root or its attribute collection is null, every assignment is
		// skipped, but ms_bCDNLoaded is still set to true at the end.
		XmlNode root = doc.FirstChild.NextSibling;  
		if(root != null)
		{
			XmlAttributeCollection attrCollection = root.Attributes; 
			if(attrCollection != null)
			{
				// These nine values are parsed into locals first and applied together by
				// SuccessCNDInfoLoad after every other required attribute has been read. A failure
				// anywhere below therefore leaves the open, encoding and version flags untouched.
				int iOpen               = System.Convert.ToInt32(attrCollection["Open"].Value);
				int iTargetServer       = System.Convert.ToInt32(attrCollection["TargetServer"].Value);
				
				// Convert.ToSingle(string) uses the current culture's number format, so the
				// decimal separator written in the file must match the device culture.
				float fVersion          = System.Convert.ToSingle(attrCollection["Version"].Value);
				float fMinVersion       = System.Convert.ToSingle(attrCollection["MinVersion"].Value);
				int iEncoding           = System.Convert.ToInt32(attrCollection["Encoding"].Value);
				
				int iEnchant            = System.Convert.ToInt32(attrCollection["Enchant"].Value);
				
				int iPresent            = System.Convert.ToInt32(attrCollection["Present"].Value);
				
				int iFriendShip         = System.Convert.ToInt32(attrCollection["friendship"].Value);

				int iGiftPlease         = System.Convert.ToInt32(attrCollection["GiftPlease"].Value);

                // Numeric on/off fields: only the integer 1 gives true. Any other integer gives
                // false, and text that is not an integer throws.
                RecvGlobalValue.g_bEvent = System.Convert.ToInt32(attrCollection["Event"].Value) == 1 ? true : false;
                RecvGlobalValue.g_bFriendEvent = System.Convert.ToInt32(attrCollection["FriendEvent"].Value) == 1 ? true : false;
                RecvGlobalValue.g_bShowShopPPL_Button = System.Convert.ToInt32(attrCollection["ShowPPL"].Value) == 1 ? true : false;

                // Unlike the fields around it, FirstAutoSkill is optional and falls back to false
                // when missing.
                RecvGlobalValue.g_bFirstAutoSkill = GetCDNFlag(attrCollection, "FirstAutoSkill", false);

                // The unprefixed keys fill the CDNcountry.None slots. The Korea_, Japan_ and
                // Global_ blocks below repeat the same layout with prefixed keys for their own
                // CDNcountry values.
                GlobalVersionDefine.GameServerDomainCDN = attrCollection["GameServerURL"].Value;		
				
				// The port is converted to an integer before ClientInfo stores it, so a port field
				// that is not numeric stops the parse here.
				ClientInfo.SetMasterServerInfo(CDNcountry.None, attrCollection["MasterServerIP"].Value, System.Convert.ToInt32(attrCollection["MasterServerPort"].Value));
				
				// The server list is sized first and then filled. Keys are numbered from 1 but
				// slots from 0. For example, ChatServerCount="2" reads
				// ChatServerIP_1/ChatServerPort_1 into slot 0 and ChatServerIP_2/ChatServerPort_2
				// into slot 1. A count of 0 creates an empty list and reads no keys. Every
				// numbered key up to the count must be present.
				int iChatCount = System.Convert.ToInt32(attrCollection["ChatServerCount"].Value);
				ClientInfo.CreateTcpServerInfo(CDNcountry.None, iChatCount);
				for(int i=1; i<=iChatCount; ++i)
				{
					string key = "ChatServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "ChatServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetTcpServerInfo(CDNcountry.None, i-1, sIP, iPort);
				}
				
				// Same 1-based key, 0-based slot pattern as the chat servers, stored through
				// SetWarServerIP.
				int iWarCount = System.Convert.ToInt32(attrCollection["WarServerCount"].Value);
				ClientInfo.CreateWarServerInfo(CDNcountry.None, iWarCount);
				for(int i=1; i<=iWarCount; ++i)
				{
					string key = "WarServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "WarServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetWarServerIP(CDNcountry.None, i-1, sIP, iPort);
				}
				
				// Both room limits are required integers for the default region.
				ClientInfo.m_iMaxRoomCount = System.Convert.ToInt32(attrCollection["MaxRoomCount"].Value);
				ClientInfo.m_iMaxWarRoomCount = System.Convert.ToInt32(attrCollection["MaxWarRoomCount"].Value);
				
				// 한국 서버
				ClientInfo.m_Korea_GameServerDomainCDN = attrCollection["Korea_GameServerURL"].Value;
				// Korea block: same required keys as the default block, each prefixed with
				// "Korea_", stored under CDNcountry.KOREA.
				ClientInfo.SetMasterServerInfo(CDNcountry.KOREA, attrCollection["Korea_MasterServerIP"].Value, System.Convert.ToInt32(attrCollection["Korea_MasterServerPort"].Value));
				
				int iKoreaChatCount = System.Convert.ToInt32(attrCollection["Korea_ChatServerCount"].Value);
				ClientInfo.CreateTcpServerInfo(CDNcountry.KOREA, iKoreaChatCount);
				for(int i=1; i<=iKoreaChatCount; ++i)
				{
					string key = "Korea_ChatServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "Korea_ChatServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetTcpServerInfo(CDNcountry.KOREA, i-1, sIP, iPort);
				}
				
				int iKoreaWarCount = System.Convert.ToInt32(attrCollection["Korea_WarServerCount"].Value);
				ClientInfo.CreateWarServerInfo(CDNcountry.KOREA, iKoreaWarCount);
				for(int i=1; i<=iKoreaWarCount; ++i)
				{
					string key = "Korea_WarServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "Korea_WarServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetWarServerIP(CDNcountry.KOREA, i-1, sIP, iPort);
				}
				
				ClientInfo.m_Korea_iMaxRoomCount = System.Convert.ToInt32(attrCollection["Korea_MaxRoomCount"].Value);
				ClientInfo.m_Korea_iMaxWarRoomCount = System.Convert.ToInt32(attrCollection["Korea_MaxWarRoomCount"].Value);
				
				// 일본 서버
				ClientInfo.m_Japan_GameServerDomainCDN = attrCollection["Japan_GameServerURL"].Value;
				// Japan block: mirrors the Korea block with the "Japan_" prefix and
				// CDNcountry.JAPAN.
				ClientInfo.SetMasterServerInfo(CDNcountry.JAPAN, attrCollection["Japan_MasterServerIP"].Value, System.Convert.ToInt32(attrCollection["Japan_MasterServerPort"].Value));
				
				int iJapanChatCount = System.Convert.ToInt32(attrCollection["Japan_ChatServerCount"].Value);
				ClientInfo.CreateTcpServerInfo(CDNcountry.JAPAN, iJapanChatCount);
				for(int i=1; i<=iJapanChatCount; ++i)
				{
					string key = "Japan_ChatServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "Japan_ChatServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetTcpServerInfo(CDNcountry.JAPAN, i-1, sIP, iPort);
				}
				
				int iJapanWarCount = System.Convert.ToInt32(attrCollection["Japan_WarServerCount"].Value);
				ClientInfo.CreateWarServerInfo(CDNcountry.JAPAN, iJapanWarCount);
				for(int i=1; i<=iJapanWarCount; ++i)
				{
					string key = "Japan_WarServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "Japan_WarServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetWarServerIP(CDNcountry.JAPAN, i-1, sIP, iPort);
				}
				
				ClientInfo.m_Japan_iMaxRoomCount = System.Convert.ToInt32(attrCollection["Japan_MaxRoomCount"].Value);
				ClientInfo.m_Japan_iMaxWarRoomCount = System.Convert.ToInt32(attrCollection["Japan_MaxWarRoomCount"].Value);
				
				// 글로벌 서버
				ClientInfo.m_Global_GameServerDomainCDN = attrCollection["Global_GameServerURL"].Value;
				// Global block: mirrors the Korea block with the "Global_" prefix and
				// CDNcountry.GLOBAL.
				ClientInfo.SetMasterServerInfo(CDNcountry.GLOBAL, attrCollection["Global_MasterServerIP"].Value, System.Convert.ToInt32(attrCollection["Global_MasterServerPort"].Value));
				
				int iGlobalChatCount = System.Convert.ToInt32(attrCollection["Global_ChatServerCount"].Value);
				ClientInfo.CreateTcpServerInfo(CDNcountry.GLOBAL, iGlobalChatCount);
				for(int i=1; i<=iGlobalChatCount; ++i)
				{
					string key = "Global_ChatServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "Global_ChatServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetTcpServerInfo(CDNcountry.GLOBAL, i-1, sIP, iPort);
				}
				
				int iGlobalWarCount = System.Convert.ToInt32(attrCollection["Global_WarServerCount"].Value);
				ClientInfo.CreateWarServerInfo(CDNcountry.GLOBAL, iGlobalWarCount);
				for(int i=1; i<=iGlobalWarCount; ++i)
				{
					string key = "Global_WarServerIP_"+i;
					string sIP = attrCollection[key].Value;
					
					key = "Global_WarServerPort_"+i;
					int iPort = System.Convert.ToInt32(attrCollection[key].Value);
					
					ClientInfo.SetWarServerIP(CDNcountry.GLOBAL, i-1, sIP, iPort);
				}
				
				ClientInfo.m_Global_iMaxRoomCount = System.Convert.ToInt32(attrCollection["Global_MaxRoomCount"].Value);
				ClientInfo.m_Global_iMaxWarRoomCount = System.Convert.ToInt32(attrCollection["Global_MaxWarRoomCount"].Value);
				
				// An empty BundleURL keeps whatever BundleManager.m_strStartURL already holds.
				// This must run before SuccessCNDInfoLoad, whose last step calls
				// BundleManager.UpdateURL.
				string strCDN_URL = attrCollection["BundleURL"].Value;
				if(strCDN_URL != null && strCDN_URL.Equals(string.Empty) == false)
                    BundleManager.m_strStartURL = strCDN_URL;

                // Store-specific client URLs are optional. When either is absent, the shared
                // required GameClientURL is used instead, so both fields are always assigned.
                XmlAttribute xmlAttr = attrCollection["GameClientURL_Tstore"];
                if (xmlAttr != null)
                    LocalVersion.g_strClientURL_TSTORE = xmlAttr.Value;
                else
                    LocalVersion.g_strClientURL_TSTORE = attrCollection["GameClientURL"].Value;

                xmlAttr = attrCollection["GameClientURL_Global"];
                if (xmlAttr != null)
                    LocalVersion.g_strClientURL_GLOBAL = xmlAttr.Value;
                else
                    LocalVersion.g_strClientURL_GLOBAL = attrCollection["GameClientURL"].Value;

                // BannerURL is required and copied as text.
                LocalVersion.g_strBannerURL = attrCollection["BannerURL"].Value;

                // Feature switches follow the numeric 1-means-on rule. All six are required.
                LocalVersion.g_bGuestEnable = System.Convert.ToInt32(attrCollection["Guest"].Value) == 1 ? true : false;
                LocalVersion.g_bIAPEnable = System.Convert.ToInt32(attrCollection["IAP"].Value) == 1 ? true : false;
				LocalVersion.g_bKAKAO_Invite_Enable = System.Convert.ToInt32(attrCollection["KAKAOINVITE"].Value) == 1 ? true : false;
				LocalVersion.g_bHashCheck_Enable = System.Convert.ToInt32(attrCollection["HashCheck"].Value) == 1 ? true : false;
				LocalVersion.g_bNotice_Enable = System.Convert.ToInt32(attrCollection["Notice"].Value) == 1 ? true : false;
				LocalVersion.g_bGuestNotice_Enable = System.Convert.ToInt32(attrCollection["GuestNotice"].Value) == 1 ? true : false;

                // Both are required integers and are stored without range checks.
                LocalVersion.g_iIgnoreSmartInitYear = System.Convert.ToInt32(attrCollection["IgnoreYear"].Value);
                LocalVersion.g_iIgnoreSmartInitMonth = System.Convert.ToInt32(attrCollection["IgnoreMonth"].Value);

                // Optional numeric settings from here down keep their previous value when the
                // attribute is absent. A present but non-numeric value throws.
                XmlAttribute orderAttr = attrCollection["OrderInit"];
                if (orderAttr != null)
                    LocalVersion.g_iOrderInit = System.Convert.ToInt32(orderAttr.Value);
                
				XmlAttribute waitAttr = attrCollection["WaitTime"];
				if (waitAttr != null) 
				{
					// Parsed as a float with the current culture, like Version.
					WebPacketModule.g_nWaitTime = System.Convert.ToSingle(waitAttr.Value);
				}

				// StartPopupState is optional and copied as an integer only when present.
				XmlAttribute startPopupAttr = attrCollection["StartPopupState"];
				if(startPopupAttr != null)
					LocalVersion.g_iStartPopupState = System.Convert.ToInt32(startPopupAttr.Value);

                // FixedCash is optional and copied as an integer only when present.
                XmlAttribute cashAttr = attrCollection["FixedCash"];
                if (cashAttr != null)
                    LocalVersion.g_iFixedCash = System.Convert.ToInt32(cashAttr.Value);

                // CouponView and Want below are optional flags using the numeric 1-means-on rule.
                XmlAttribute xmlcoupon = attrCollection["CouponView"];
                if (xmlcoupon != null)
                    LocalVersion.g_bCouponView = System.Convert.ToInt32(xmlcoupon.Value) == 1 ? true : false;

                XmlAttribute xmlwant = attrCollection["Want"];
                if (xmlwant != null)
                    LocalVersion.g_bWant = System.Convert.ToInt32(xmlwant.Value) == 1 ? true : false;
                
				// Both SDK settings are required. SdkUseLog follows the 1-means-on rule.
				LocalVersion.SdkRealZone = attrCollection["SdkRealZone"].Value;
				LocalVersion.SdkUseLog = System.Convert.ToInt32(attrCollection["SdkUseLog"].Value) == 1 ? true : false;

                // Terms, privacy, agreement and operational policy texts are optional per region.
                // A missing key keeps the field's earlier value rather than clearing it.
                XmlAttribute topcy = attrCollection["TermOfServiceGlobal"];
                if (topcy != null)
                    LocalVersion.g_strTermOfServiceGlobal = topcy.Value;
                XmlAttribute topcyko = attrCollection["TermOfServiceKorea"];
                if (topcyko != null)
                    LocalVersion.g_strTermOfServiceKorea = topcyko.Value;
                XmlAttribute topcyja = attrCollection["TermOfServiceJapan"];
                if (topcyja != null)
                    LocalVersion.g_strTermOfServiceJapan = topcyja.Value;

                XmlAttribute prpl = attrCollection["PrivacyPolicyGlobal"];
                if (prpl != null)
                    LocalVersion.g_strPrivacyPolicyGlobal = prpl.Value;
                XmlAttribute prplko = attrCollection["PrivacyPolicyKorea"];
                if (prplko != null)
                    LocalVersion.g_strPrivacyPolicyKorea = prplko.Value;
                XmlAttribute prplja = attrCollection["PrivacyPolicyJapan"];
                if (prplja != null)
                    LocalVersion.g_strPrivacyPolicyJapan = prplja.Value;

                XmlAttribute prag = attrCollection["PrivacyAgreementKorea"];
                if (prag != null)
                    LocalVersion.g_strPrivacyAgreementKorea = prag.Value;
                XmlAttribute oplk = attrCollection["OperationalPolicyKorea"];
                if (oplk != null)
                    LocalVersion.g_strOperationalPolicyKorea = oplk.Value;
                
                // The array is created only once, with 14 slots, and is reused when the document
                // is loaded again.
                if (LocalVersion.g_strWebToonURLs == null)
                    LocalVersion.g_strWebToonURLs = new string[14];
                // Walks the Language values as integers up to 13 and builds each key from the
                // enum's name, for example "WebToon" + Language.Korean gives "WebToonKorean". A
                // missing key stores an empty string. Slots below Language.Korean's integer value
                // are not touched by this loop.
                for (Language type = Language.Korean; (int)type < 14; ++type)
                    LocalVersion.g_strWebToonURLs[(int)type] = GetCDNFlagString(attrCollection, "WebToon" + type);

			    // LanguageHold is honoured only on iOS and Android players. Every other platform
			    // forces it to false whatever the file says.
			    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			        RecvGlobalValue.g_bLanguageHold = GetCDNFlag(attrCollection, "LanguageHold", false);
			    else
			        RecvGlobalValue.g_bLanguageHold = false;

                // Official cafe addresses are optional per region, like the policy texts.
                XmlAttribute ofcgl = attrCollection["OfficialCafeGlobal"];
                if (ofcgl != null)
                    LocalVersion.g_strOfficialCafeGlobal = ofcgl.Value;
                XmlAttribute ofcko = attrCollection["OfficialCafeKorea"];
                if (ofcko != null)
                    LocalVersion.g_strOfficialCafeKorea = ofcko.Value;
                XmlAttribute ofcja = attrCollection["OfficialCafeJapan"];
                if (ofcja != null)
                    LocalVersion.g_strOfficialCafeJapan = ofcja.Value;

				// Runs only after every required attribute has parsed. A missing field earlier
				// therefore skips the open flag, the version check and BundleManager.UpdateURL for
				// this load.
				SuccessCNDInfoLoad(iTargetServer, fVersion, fMinVersion, iEncoding, iEnchant, iPresent, iOpen, iFriendShip, iGiftPlease);
				// Resolution adjustment happens only after a successful parse, not in Awake.
				ChangeRes();
				
				// DebugMode is read after SuccessCNDInfoLoad. When the attribute is absent,
				// g_bCDNDebugMode keeps its earlier value.
				XmlAttribute debugAttr = attrCollection["DebugMode"];
				if(debugAttr != null)
				{
					LocalVersion.g_bCDNDebugMode = (System.Convert.ToInt32(attrCollection["DebugMode"].Value) == 1) ? true : false;
				}

				// The debug dump needs both the server-side flag from this file and the locally
				// built flag to be on.
				if (LocalVersion.g_bCDNDebugMode && LocalVersion.g_bLocalDebugMode) 
				{
					s.dbg(s.LogType.All, "DebugMode ON");
                    
                    // A separate PerformBuildInfoLoader is created just to call ConfirmLoad. It
                    // does not replace buildInfo.
                    PerformBuildInfoLoader slibuildpb=new PerformBuildInfoLoader();
                    slibuildpb.ConfirmLoad();
                    slibuildpb=null;

					// DebugView0 collects field names and DebugView collects matching ": value"
					// lines in the same order, so line n of one pairs with line n of the other
					// when GameFramework shows them.
					string DebugView0 = string.Empty;
					string DebugView = string.Empty;

	                DebugView0 += "Open" + " " + " \n";
	                DebugView += ": " + attrCollection["Open"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Open : " + attrCollection["Open"].Value);
		
	                DebugView0 += "TargetServer" + " " + " \n";
	                DebugView += ": " + attrCollection["TargetServer"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "TargetServer : " + attrCollection["TargetServer"].Value);
		
	                DebugView0 += "Version" + " " + " \n";
	                DebugView += ": " + attrCollection["Version"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Version : " + attrCollection["Version"].Value);
		
	                DebugView0 += "MinVersion" + " " + " \n";
	                DebugView += ": " + attrCollection["MinVersion"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "MinVersion : " + attrCollection["MinVersion"].Value);
		
	                DebugView0 += "Encoding" + " " + " \n";
	                DebugView += ": " + attrCollection["Encoding"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Encoding : " + attrCollection["Encoding"].Value);
		
	                DebugView0 += "Enchant" + " " + " \n";
	                DebugView += ": " + attrCollection["Enchant"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Enchant : " + attrCollection["Enchant"].Value);
		
	                DebugView0 += "Present" + " " + " \n";
	                DebugView += ": " + attrCollection["Present"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Present : " + attrCollection["Present"].Value);

                    DebugView0 += "Event" + " " + " \n";
                    DebugView += ": " + attrCollection["Event"].Value + " \n";
                    s.dbg(s.LogType.SceneLoad, "Event : " + attrCollection["Event"].Value);

                    DebugView0 += "FriendEvent" + " " + " \n";
                    DebugView += ": " + attrCollection["FriendEvent"].Value + " \n";
                    s.dbg(s.LogType.SceneLoad, "FriendEvent : " + attrCollection["FriendEvent"].Value);

	                DebugView0 += "GameServerURL" + " " + " \n";
	                DebugView += ": " + attrCollection["GameServerURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "GameServerURL : " + attrCollection["GameServerURL"].Value);

					DebugView0 += "Korea_GameServerURL" + " " + " \n";
					DebugView += ": " + attrCollection["Korea_GameServerURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Korea_GameServerURL : " + attrCollection["Korea_GameServerURL"].Value);
					
					DebugView0 += "Japan_GameServerURL" + " " + " \n";
					DebugView += ": " + attrCollection["Japan_GameServerURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Japan_GameServerURL : " + attrCollection["Japan_GameServerURL"].Value);
					
					DebugView0 += "Global_GameServerURL" + " " + " \n";
					DebugView += ": " + attrCollection["Global_GameServerURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Global_GameServerURL : " + attrCollection["Global_GameServerURL"].Value);
		
	                DebugView0 += "MasterServerIP" + " " + " \n";
	                DebugView += ": " + attrCollection["MasterServerIP"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "MasterServerIP : " + attrCollection["MasterServerIP"].Value);
		
	                DebugView0 += "MasterServerPort" + " " + " \n";
	                DebugView += ": " + attrCollection["MasterServerPort"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "MasterServerPort : " + attrCollection["MasterServerPort"].Value);
		
		            DebugView0 += "ChatServerCount" + " " + " \n";
		            DebugView += ": " + attrCollection["ChatServerCount"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "ChatServerCount : " + attrCollection["ChatServerCount"].Value);

					// The count is converted again on each iteration. Each numbered IP and port
					// key is appended in order, e.g. ChatServerIP_1, ChatServerPort_1,
					// ChatServerIP_2.
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["ChatServerCount"].Value); ++i)
					{
						string key = "ChatServerIP_" + i;
						
						DebugView0 += key + " " + " \n";
						DebugView += ": " + attrCollection[key].Value + " \n";
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "ChatServerPort_" + i;
						
						DebugView0 += key + " " + " \n";
						DebugView += ": " + attrCollection[key].Value + " \n";
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}
		
		            DebugView0 += "WarServerCount" + " " + " \n";
		            DebugView += ": " + attrCollection["WarServerCount"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "WarServerCount : " + attrCollection["WarServerCount"].Value);

					for(int i=1; i<=System.Convert.ToInt32(attrCollection["WarServerCount"].Value); ++i)
					{
						string key = "WarServerIP_" + i;
						
						DebugView0 += key + " " + " \n";
						DebugView += ": " + attrCollection[key].Value + " \n";
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "WarServerPort_" + i;
						
						DebugView0 += key + " " + " \n";
						DebugView += ": " + attrCollection[key].Value + " \n";
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}
					
					DebugView0 += "MaxRoomCount" + " " + " \n";
					DebugView += ": " + attrCollection["MaxRoomCount"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "MaxRoomCount : " + attrCollection["MaxRoomCount"].Value);
					
					DebugView0 += "MaxWarRoomCount" + " " + " \n";
					DebugView += ": " + attrCollection["MaxWarRoomCount"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "MaxWarRoomCount : " + attrCollection["MaxWarRoomCount"].Value);
		
	                DebugView0 += "BundleURL" + " " + " \n";
	                DebugView += ": " + attrCollection["BundleURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "BundleURL : " + attrCollection["BundleURL"].Value);
		
	                DebugView0 += "GameClientURL" + " " + " \n";
	                DebugView += ": " + attrCollection["GameClientURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "GameClientURL : " + attrCollection["GameClientURL"].Value);

	                DebugView0 += "BannerURL" + " " + " \n";
	                DebugView += ": " + attrCollection["BannerURL"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "BannerURL : " + attrCollection["BannerURL"].Value);

	                DebugView0 += "Guest" + " " + " \n";
	                DebugView += ": " + attrCollection["Guest"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Guest : " + attrCollection["Guest"].Value);

	                DebugView0 += "IAP" + " " + " \n";
	                DebugView += ": " + attrCollection["IAP"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "IAP : " + attrCollection["IAP"].Value);

	                DebugView0 += "KAKAOINVITE" + " " + " \n";
	                DebugView += ": " + attrCollection["KAKAOINVITE"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "KAKAOINVITE : " + attrCollection["KAKAOINVITE"].Value);

	                DebugView0 += "HashCheck" + " " + " \n";
	                DebugView += ": " + attrCollection["HashCheck"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "HashCheck : " + attrCollection["HashCheck"].Value);

	                DebugView0 += "Notice" + " " + " \n";
	                DebugView += ": " + attrCollection["Notice"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "Notice : " + attrCollection["Notice"].Value);

					DebugView0 += "GuestNotice" + " " + " \n";
					DebugView += ": " + attrCollection["GuestNotice"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "GuestNotice : " + attrCollection["GuestNotice"].Value);

					DebugView0 += "IgnoreYear" + " " + " \n";
					DebugView += ": " + attrCollection["IgnoreYear"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "IgnoreYear : " + attrCollection["IgnoreYear"].Value);

					DebugView0 += "IgnoreMonth" + " " + " \n";
					DebugView += ": " + attrCollection["IgnoreMonth"].Value + " \n";
					s.dbg(s.LogType.SceneLoad, "IgnoreMonth : " + attrCollection["IgnoreMonth"].Value);
		
                    // Optional fields join the debug strings only when the attribute exists,
                    // matching how the normal parse treats them.
                    XmlAttribute ddebugui01 = attrCollection["OrderInit"];
                    if (ddebugui01 != null) {
                        DebugView0 += "OrderInit" + " " + " \n";
                        DebugView += ": " + attrCollection["OrderInit"].Value + " \n";
                        s.dbg(s.LogType.SceneLoad, "OrderInit : " + attrCollection["OrderInit"].Value);
                    }

                    XmlAttribute ddebugui02 = attrCollection["WaitTime"];
					if (ddebugui02 != null) 
					{
						DebugView0 += "WaitTime" + " " + " \n";
						DebugView += ": " + attrCollection["WaitTime"].Value + " \n";
						s.dbg(s.LogType.SceneLoad, "WaitTime : " + attrCollection["WaitTime"].Value);
					}

                    XmlAttribute ddebugui03 = attrCollection["StartPopupState"];
					if (ddebugui03 != null) 
					{
						DebugView0 += "StartPopupState" + " " + " \n";
						DebugView += ": " + attrCollection["StartPopupState"].Value + " \n";
						s.dbg(s.LogType.SceneLoad, "StartPopupState : " + attrCollection["StartPopupState"].Value);
					}
					
                    XmlAttribute ddebugui04 = attrCollection["FixedCash"];
					if (ddebugui04 != null) 
					{
						DebugView0 += "FixedCash" + " " + " \n";
						DebugView += ": " + attrCollection["FixedCash"].Value + " \n";
						s.dbg(s.LogType.SceneLoad, "FixedCash : " + attrCollection["FixedCash"].Value);
					}

                    XmlAttribute ddebugui17 = attrCollection["CouponView"];
                    if (ddebugui17 != null)
                    {
                        DebugView0 += "CouponView" + " " + " \n";
                        DebugView += ": " + attrCollection["CouponView"].Value + " \n";
                        s.dbg(s.LogType.SceneLoad, "CouponView : " + attrCollection["CouponView"].Value);
                    }

                    XmlAttribute ddebugui18 = attrCollection["Want"];
                    if (ddebugui18 != null)
                    {
                        DebugView0 += "Want" + " " + " \n";
                        DebugView += ": " + attrCollection["Want"].Value + " \n";
                        s.dbg(s.LogType.SceneLoad, "Want : " + attrCollection["Want"].Value);
                    }

					// 로그 서버 Dev 
					DebugView0 += "LogDev" + " " + " \n";
					// LogDev is read only here, but with the required-style indexer, so in debug
					// mode its absence throws after all normal settings have already been applied.
					DebugView += ": " + attrCollection["LogDev"].Value + " \n";
		
					// 한국 서버
					s.dbg(s.LogType.SceneLoad, "Korea_MasterServerIP : " + attrCollection["Korea_MasterServerIP"].Value);
					s.dbg(s.LogType.SceneLoad, "Korea_MasterServerPort : " + attrCollection["Korea_MasterServerPort"].Value);

					s.dbg(s.LogType.SceneLoad, "Korea_ChatServerCount : " + attrCollection["Korea_ChatServerCount"].Value);
					
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["Korea_ChatServerCount"].Value); ++i)
					{
						string key = "Korea_ChatServerIP_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "Korea_ChatServerPort_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}

					s.dbg(s.LogType.SceneLoad, "Korea_WarServerCount : " + attrCollection["Korea_WarServerCount"].Value);
					
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["Korea_WarServerCount"].Value); ++i)
					{
						string key = "Korea_WarServerIP_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "Korea_WarServerPort_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}

					s.dbg(s.LogType.SceneLoad, "Korea_MaxRoomCount : " + attrCollection["Korea_MaxRoomCount"].Value);
					s.dbg(s.LogType.SceneLoad, "Korea_MaxWarRoomCount : " + attrCollection["Korea_MaxWarRoomCount"].Value);
					
					// 일본 서버
					s.dbg(s.LogType.SceneLoad, "Japan_MasterServerIP : " + attrCollection["Japan_MasterServerIP"].Value);
					s.dbg(s.LogType.SceneLoad, "Japan_MasterServerPort : " + attrCollection["Japan_MasterServerPort"].Value);
					
					s.dbg(s.LogType.SceneLoad, "Japan_ChatServerCount : " + attrCollection["Japan_ChatServerCount"].Value);
					
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["Japan_ChatServerCount"].Value); ++i)
					{
						string key = "Japan_ChatServerIP_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "Japan_ChatServerPort_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}
					
					s.dbg(s.LogType.SceneLoad, "Japan_WarServerCount : " + attrCollection["Japan_WarServerCount"].Value);
					
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["Japan_WarServerCount"].Value); ++i)
					{
						string key = "Japan_WarServerIP_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "Japan_WarServerPort_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}
					
					s.dbg(s.LogType.SceneLoad, "Japan_MaxRoomCount : " + attrCollection["Japan_MaxRoomCount"].Value);
					s.dbg(s.LogType.SceneLoad, "Japan_MaxWarRoomCount : " + attrCollection["Japan_MaxWarRoomCount"].Value);
					
					// 글로벌 서버
					s.dbg(s.LogType.SceneLoad, "Global_MasterServerIP : " + attrCollection["Global_MasterServerIP"].Value);
					s.dbg(s.LogType.SceneLoad, "Global_MasterServerPort : " + attrCollection["Global_MasterServerPort"].Value);
					
					s.dbg(s.LogType.SceneLoad, "Global_ChatServerCount : " + attrCollection["Global_ChatServerCount"].Value);
					
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["Global_ChatServerCount"].Value); ++i)
					{
						string key = "Global_ChatServerIP_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "Global_ChatServerPort_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}
					
					s.dbg(s.LogType.SceneLoad, "Global_WarServerCount : " + attrCollection["Global_WarServerCount"].Value);
					
					for(int i=1; i<=System.Convert.ToInt32(attrCollection["Global_WarServerCount"].Value); ++i)
					{
						string key = "Global_WarServerIP_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
						
						key = "Global_WarServerPort_" + i;
						s.dbg(s.LogType.SceneLoad, key + " : " + attrCollection[key].Value);
					}

					s.dbg(s.LogType.SceneLoad, "Global_MaxRoomCount : " + attrCollection["Global_MaxRoomCount"].Value);
					s.dbg(s.LogType.SceneLoad, "Global_MaxWarRoomCount : " + attrCollection["Global_MaxWarRoomCount"].Value);

                    // These two bundle settings are applied only inside the debug branch. In
                    // normal mode LocalVersion.gOverlapBundleReload and gUnloadCacheHurdle keep
                    // whatever value they already had.
                    XmlAttribute ddebugui20 = attrCollection["OverlapBundleCachingOrReload"];
                    if (ddebugui20 != null)
                    {
                        LocalVersion.gOverlapBundleReload = (System.Convert.ToInt32(attrCollection["OverlapBundleCachingOrReload"].Value) == 1) ? true : false;
                    }

                    XmlAttribute ddebugui21 = attrCollection["UnloadCacheHurdleAndroid"];
                    if (ddebugui21 != null)
                    {
                        LocalVersion.gUnloadCacheHurdle = System.Convert.ToInt32(attrCollection["UnloadCacheHurdleAndroid"].Value);
                    }
					
					// The two parallel strings are handed to GameFramework.Instance, which must
					// already exist when debug mode is on.
					GameFramework.Instance.DebugCDNServerViewString0 = DebugView0;
					GameFramework.Instance.DebugCDNServerViewString = DebugView;
				}
			}
		}
		
		// Reached whenever no exception was thrown, including the case where root or its
		// attributes were null.
		ms_bCDNLoaded = true;
	}
	
	/// <summary>
	/// Applies the values parsed in LoadCDNString. Each integer flag becomes true only when it
	/// equals 1. The "Version" attribute becomes the weak minimum and "MinVersion" the hard
	/// minimum. The order matters: LocalVersion.FileVersion must be set from buildInfo before
	/// VersionCheck compares against it, and BundleManager.UpdateURL runs last so it sees the
	/// BundleURL already written.
	/// </summary>
	private void SuccessCNDInfoLoad(int iTargetServer, float fVersion, float fMinVersion, int iEncoding, int iEnchant, int iPresent, int iOpen, int iFriendShip, int iGiftPlease)
	{
		RecvGlobalValue.g_bOpenServer	= (iOpen        == 1) ? true : false;
		RecvGlobalValue.g_bEncoding		= (iEncoding    == 1) ? true : false;
		RecvGlobalValue.g_bEnchant		= (iEnchant     == 1) ? true : false;
		RecvGlobalValue.g_bPresent		= (iPresent     == 1) ? true : false;
		RecvGlobalValue.g_bFriendShip	= (iFriendShip  == 1) ? true : false;
		RecvGlobalValue.g_bGiftPlease	= (iGiftPlease  == 1) ? true : false;
		
		m_fMinVersion = fMinVersion;
		m_fWeakMinVersion = fVersion;
		
		// Load Build Info File
		LocalVersion.FileVersion = buildInfo.FileVersion;
		
		// 버전체크
		LocalVersion.VersionCheck(m_fMinVersion, m_fWeakMinVersion);
		
		// 버전체크 완료
		m_bVersionCheckComplete = true;
		
		BundleManager.UpdateURL();
	}
	
	/// <summary>
	/// Reports the static load flag. Callers of RetryCDN read this because the retry callback runs
	/// even after a failed download or parse.
	/// </summary>
	public static  bool IsCDNSucess()
	{
		return ms_bCDNLoaded;
	}

	/// <summary>
	/// Sends a BestHTTP request for the CDN document. The call returns at once, and parsing happens
	/// later in OnLoadCDNInfo_Pro.
	/// </summary>
	public void LoadCDNInfo_Pro()
	{
		MGDebug.LogWarning(eLogType.System, "LoadCDNInfo_Pro CDNInfoURL : " + buildInfo.CDNInfoURL);
		HTTPManager.SendRequest(buildInfo.CDNInfoURL, OnLoadCDNInfo_Pro);

	}

	/// <summary>
	/// A null response or null text counts as a download failure, and a thrown parse error is
	/// caught and logged. In every case the stored callback still runs once, and it is cleared
	/// before a later retry can set a new one.
	/// </summary>
	private void OnLoadCDNInfo_Pro(HTTPRequest request, HTTPResponse response)
	{
		if(response != null && response.DataAsText != null)
		{
			Debug.Log ("Download CDN File!");
			try
			{
				LoadCDNString(response.DataAsText);
			}
			catch(Exception e)
			{
				Debug.Log ("Parse Fail : CDN File " + e.Message);
			}
		}
		else
		{
			Debug.Log ("Download Fail : CDN File");
		}
		
		// The callback is cleared after the call, so one RetryCDN request produces at most one
		// callback invocation.
		if(m_CallbackFunc != null)
		{
			m_CallbackFunc();
			m_CallbackFunc = null;
		}
	}
	
	// CDN 정보 로딩
	private IEnumerator LoadCDNInfo()
	{
		// Coroutine alternative to LoadCDNInfo_Pro, started by RetryCDN when iType is 0. It
		// downloads with Unity's WWW and yields until the request completes.
		MGDebug.LogWarning(eLogType.System, "LoadCDNInfo CDNInfoURL : " + buildInfo.CDNInfoURL);
		WWW wwwCDN = new WWW(buildInfo.CDNInfoURL);
		
		yield return wwwCDN;
		// Only a null error string leads to parsing. On error the coroutine skips straight to the
		// callback without logging a download failure.
		if(wwwCDN.error == null)
		{
			try
			{
				LoadCDNString(wwwCDN.text);
			}
			catch(Exception e)
			{
				Debug.Log ("Parse Fail : CDN File " + e.Message);
			}
		}

		// CND JOB
		if(m_CallbackFunc != null)
		{
			// Invoked whether or not the download or parse succeeded, then cleared, just as in
			// OnLoadCDNInfo_Pro.
			m_CallbackFunc();
			m_CallbackFunc = null;
		}
	}
	
	/// <summary>
	/// Holds at most one pending follow-up. A new RetryCDN call replaces any callback not yet run.
	/// </summary>
	public OkButtonCallbackFun m_CallbackFunc = null;
	/// <summary>
	/// Stores callback and reloads the CDN document: iType 0 uses the WWW coroutine, and any other
	/// value uses the BestHTTP request. Neither path checks ms_bCDNLoaded, so a retry parses again
	/// even after a previous success.
	/// </summary>
	public void RetryCDN(OkButtonCallbackFun callback, int iType)
	{
		m_CallbackFunc = callback;

		if (iType == 0)
			StartCoroutine(LoadCDNInfo());
		else
			LoadCDNInfo_Pro ();
	}
	
	///////////////////////////////////////////////////
	void ChangeRes()
	{
		// Works only on landscape aspect ratios, width over height. Each band has a width limit
		// above which the screen is switched to a fixed full-screen size. Ratios of 1.8 or more,
		// 1.2 or less, and portrait shapes are left unchanged.
		float ratio = (float)Screen.width / (float)Screen.height;
	
		// For example, 1920x1080 gives 1.777, which falls in [1.67, 1.8), and the width is over
		// 1280, so the screen becomes 1280x720. A 1280x720 screen is already at the limit and
		// stays as it is.
		if( ratio >= 1.67f &&  ratio < 1.8f)
		{
			if( Screen.width > 1280)
			{
				Screen.SetResolution(1280, 720, true);
			}
		}
		else
		if( ratio < 1.67f &&  ratio > 1.34f)
		{
			// For example, 1920x1200 gives 1.6, which falls in (1.34, 1.67), so it becomes
			// 1280x768 when wider than 1280.
			if( Screen.width > 1280)
			{
				Screen.SetResolution(1280, 768, true);
			}
		}
		else
		if( ratio <= 1.34f &&  ratio > 1.2f)
		{
			// For example, 2048x1536 gives 1.333, which falls in (1.2, 1.34], so it becomes
			// 1024x768 because the width exceeds 1024.
			if( Screen.width > 1024)
			{
				Screen.SetResolution(1024, 768, true);
			
			}
		}
	}
	
	// Action결과 요청
	public void onGOHResonseComplete(string result)
	{
		MGDebug.Log(eLogType.Featured, "onGOHResonseComplete : " + result);

		// Expects a JSON object whose action key holds a GOHPluginAction member name and whose
		// result key holds the payload forwarded to the callback.
		var jSonParser = JSON.Parse(result);
		string action = (string)jSonParser[GOHStringKey.keyAction];
		JSONNode resultValues = jSonParser[GOHStringKey.keyResult];

		// Enum.Parse throws ArgumentException when the action text is not a member name, and
		// nothing below runs. An action with no entry in gohParams, or with a null callback, is
		// ignored.
		GOHPluginAction gohpluginAction = (GOHPluginAction)Enum.Parse(typeof(GOHPluginAction), action);
		GOHParam gohParam = null;
		if (GOHPlugin.gohParams.TryGetValue(gohpluginAction, out gohParam))
		{
			if (gohParam.resultCallback_ != null) {
				// The callback receives only the result node, not the whole message.
				gohParam.resultCallback_.Invoke(resultValues);
			}
		}
	}
	
	/// <summary>
	/// One dictionary is shared by every logging method. Each event clears it and refills it, so
	/// events must not interleave. Dictionary.Add throws on a repeated key, so a helper such as
	/// SetUserPayValueCashGold must never be combined with code that already added "MyCash" or
	/// "MyPoint_gold".
	/// </summary>
	private Dictionary<string, object> logBuffer_ = new Dictionary<string, object>();

    /// <summary>
    /// Only triggers the IAP manager to fetch remaining transactions and ignores any payload.
    /// </summary>
    public void onBroadcast()
    {
        MGDebug.Log(eLogType.Featured, "onBroadcast: ");
        NMIAPManager.instance.Call_getRemainTransactions();
    }

	/// <summary>
	/// Here the request code is numeric text, cast to GOHPluginAction by integer value.
	/// onGOHResonseComplete instead parses member names. int.Parse throws on missing or non-numeric
	/// codes.
	/// </summary>
	public void onActivityResult(string result)
	{
		MGDebug.Log(eLogType.Featured, "onActivityResult : result : " + result);

		var jSonParser = JSON.Parse(result);
		string strRequestCode = (string)jSonParser[GOHStringKey.requestCode];
		string strResultCode = (string)jSonParser[GOHStringKey.resultCode];
		
		int iRequestCode = int.Parse(strRequestCode);
		int iResultCode = int.Parse(strResultCode);
		GOHPluginAction action = (GOHPluginAction)iRequestCode;
		
		MGDebug.Log(eLogType.Featured, "onActivityResult : requestCode : " 
		    + iRequestCode + ", resultCode : " 
		    + iResultCode + ", action : " + action);
		
		// Only the three show-screen actions react. They disconnect the channel when the result
		// code equals NMSDKPlugin.RESULT_RECONNECT_REQUIRED, and every other action or result code
		// is ignored.
		switch(action)
		{
			case GOHPluginAction.FeaturedShowAchievement :
			case GOHPluginAction.FeaturedShowLeaderBoard :
			case GOHPluginAction.FeaturedShowLeaderBoardAll :
			{
				if(NMSDKPlugin.RESULT_RECONNECT_REQUIRED == iResultCode) 
				{
					MGDebug.Log(eLogType.Featured, "call DisconnectFromChannelGooglePlus");
					NMSDKPlugin.instance.DisconnectFromChannelGooglePlus();
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Both fields are parsed by enum member name. Unknown text makes Enum.Parse throw before any
	/// handler runs.
	/// </summary>
	public void onRequestPermission(string result)
	{
		MGDebug.Log(eLogType.Featured, "onRequestPermission : result : " + result);

		var jSonParser = JSON.Parse(result);
		string strRequestPermissionCode = (string)jSonParser["requestPermissionCode"];
		string strRequestPermissionResult = (string)jSonParser["requestPermissionResult"];

		MGDebug.Log(eLogType.Featured, "onRequestPermission : strRequestPermissionCode : " + strRequestPermissionCode + ", strRequestPermissionResult : " + strRequestPermissionResult);
		
		RequestPermissionCode requestPermissionCode	= (RequestPermissionCode)Enum.Parse(typeof(RequestPermissionCode), strRequestPermissionCode);
		RequestPermissionResult requestPermissionResult	= (RequestPermissionResult)Enum.Parse(typeof(RequestPermissionResult), strRequestPermissionResult);
		
		// The handlers below act only on GET_ACCOUNTS. READ_PHONE_STATE and RECEIVE_SMS fall into
		// empty cases.
		switch(requestPermissionResult)
		{
		case RequestPermissionResult.Success :
			requestPermissionResultSuccess(requestPermissionCode);
			break;
		case RequestPermissionResult.DetailNotice :
			requestPermissionResultDetailNotice(requestPermissionCode);
			break;
		case RequestPermissionResult.Fail :
			requestPermissionResultFail(requestPermissionCode);
			break;
		}
	}
	
	/// <summary>
	/// A granted accounts permission immediately starts the channel connection, with
	/// NMSDKPlugin.instance.OnConnectChannel as the completion handler.
	/// </summary>
	private void requestPermissionResultSuccess(RequestPermissionCode requestPermissionCode)
	{
		switch(requestPermissionCode)
		{
		case RequestPermissionCode.GET_ACCOUNTS :
			{
				NMSession.GetInstance().ConnectToChannel(NMChannel.GooglePlus, NMSDKPlugin.instance.OnConnectChannel);
			}
			break;
		case RequestPermissionCode.READ_PHONE_STATE :
			{
	
			}
			break;
		case RequestPermissionCode.RECEIVE_SMS :
			{
	
			}
			break;
		}
	}
	
	private void requestPermissionResultDetailNotice(RequestPermissionCode requestPermissionCode)
	{
		switch(requestPermissionCode)
		{
		case RequestPermissionCode.GET_ACCOUNTS :
			{
				// Shows an OK dialog. Pressing OK runs
				// callbackRequestPermissionResultDetailNotice, which asks for the same permission
				// again.
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_ACCOUNT_PERMISSIONS, eMessageBox.MSG_TYPE_OK, 
				        new OkButtonCallbackFun(callbackRequestPermissionResultDetailNotice), null);
			}
			break;
		case RequestPermissionCode.READ_PHONE_STATE :
			{
	
			}
			break;
		case RequestPermissionCode.RECEIVE_SMS :
			{
	
			}
			break;
		}
	}
	
	private void requestPermissionResultFail(RequestPermissionCode requestPermissionCode)
	{
		switch(requestPermissionCode)
		{
		case RequestPermissionCode.GET_ACCOUNTS :
			{
				// Shows an OK dialog whose OK runs callbackRequestPermissionResultFail.
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_ACCOUNT_PERMISSIONS_FAIL, eMessageBox.MSG_TYPE_OK, 
				        new OkButtonCallbackFun(callbackRequestPermissionResultFail), null);
			}
			break;
		case RequestPermissionCode.READ_PHONE_STATE :
			{
	
			}
			break;
		case RequestPermissionCode.RECEIVE_SMS :
			{
	
			}
			break;
		}
	}
	
	private void callbackRequestPermissionResultDetailNotice()
	{
		// Goes through the static gohPlugin created in Awake and requests GET_ACCOUNTS again with
		// the second argument set to true.
		gohPlugin.RequestPermission(RequestPermissionCode.GET_ACCOUNTS, true);
	}
	
	private void callbackRequestPermissionResultFail()
	{
		// Calls the same OnConnectChannel handler that the success path hands to ConnectToChannel,
		// but with a fixed result object built here and a null second argument instead of a real
		// connection result.
		NMSDKPlugin.instance.OnConnectChannel(new NMResult("GOOGLEPLUS_DOMAIN", 196612, string.Empty), null);
	}
	
	// 게임로그_케쉬,골드
	private void SetUserPayValueCashGold()
	{
		// Adds the current jewel and gold balances as "MyCash" and "MyPoint_gold". Callers that
		// need different before or after values add those keys themselves and skip this helper.
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
	}
	
	// 게임로그_케쉬,골드,보너스티켓[라이프], 보너스포인트[우정P], 보너스포인트[특수PvP], 프리미엄티켓, 특수코인
	private void SetUserPayValueEtc()
	{
		// Adds six current counters. Callers must not add any of these keys themselves, because
		// Add would throw.
		logBuffer_.Add("MyTicket_LifeCount", RecvGlobalValue.g_kRecvUserData.iLifeCount);
		logBuffer_.Add("MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint);
		logBuffer_.Add("MyTicket_PVPLife", RecvGlobalValue.g_kRecvUserData.iPVPLifeCount);
		logBuffer_.Add("MyTicket_Spoint", RecvGlobalValue.g_kRecvUserData.iSpecialPoint);
		logBuffer_.Add("MyPoint_SpecialCoin", RecvGlobalValue.g_kRecvUserData.iSpecialCoin);
		logBuffer_.Add("MyPoint_GuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin);
	}

	#region 마블로그_기본
	/// <summary>
	/// These account and patch events pass false as the third SendGameLog argument, while the
	/// gameplay and economy events further down pass true.
	/// </summary>
	public void MarbleLog_Join()
	{
		logBuffer_.Clear();

		logBuffer_.Add("Hashed_ChannelUserId", NMSDKPlugin.instance.GetPID());

		NMSDKPlugin.instance.SendGameLog(0x01, 0x01, false, logBuffer_);
	}
	
	public void MarbleLog_Login(bool bHeroLogin = true)
	{
		logBuffer_.Clear();
		
		// With bHeroLogin, the character keys are added only when a class is selected. NpcCnt is
		// added either way. A login without a hero logs CharacterIdx -1 and no level, exp or party
		// count.
		if(bHeroLogin)
		{
			RecvCharData kInfo = RecvGlobalValue.GetSelectClassData();
            if (kInfo != null)
            {
			    logBuffer_.Add("CharacterIdx", kInfo.iClassID);
			    logBuffer_.Add("CharacterLevel", GameUtil.GetLevel(kInfo.iPlayerID));					// 케릭레벨은 서버저장데이터로 한다
			    logBuffer_.Add("CharacterExp", kInfo.iEXP);
            }
			logBuffer_.Add("NpcCnt", GameFramework.Instance.EquipPartyCount); // 용병카드카운터
		}
		else
		{
			logBuffer_.Add("CharacterIdx", -1);
		}
		
		// Currency totals are appended after the character keys in both branches.
		SetUserPayValueCashGold();
		SetUserPayValueEtc();
		
		NMSDKPlugin.instance.SendGameLog(0x01, 0x02, false, logBuffer_);
	}

	//***********************************
	//011-003 로그아웃
	//***********************************
	public void MarbleLog_Logout()
	{
		// Same character and party snapshot as a hero login, without the bHeroLogin switch.
		logBuffer_.Clear();
				
		RecvCharData kInfo = RecvGlobalValue.GetSelectClassData();
        if (kInfo != null)
        {
		    logBuffer_.Add("CharacterIdx", kInfo.iClassID);
		    logBuffer_.Add("CharacterLevel", GameUtil.GetLevel(kInfo.iPlayerID));					// 케릭레벨은 서버저장데이터로 한다
		    logBuffer_.Add("CharacterExp", kInfo.iEXP);
        }
		logBuffer_.Add("NpcCnt", GameFramework.Instance.EquipPartyCount);	// 용병카드카운트

		SetUserPayValueCashGold();
		SetUserPayValueEtc();
		
		NMSDKPlugin.instance.SendGameLog(0x01, 0x03, false, logBuffer_);
	}
	
	//***********************************
	//011-004 탈퇴버튼 터치
	//***********************************
	public void MarbleLog_Withdrawal()
	{
		// The withdrawal, cancel and patch events below send an empty buffer, so only the event
		// codes carry information.
		logBuffer_.Clear();
		
		NMSDKPlugin.instance.SendGameLog(0x01, 0x04, false, logBuffer_);
	}

	//***********************************
	//011-005 탈퇴취소
	//***********************************
	public void MarbleLog_WithdrawalCancel()
	{
		logBuffer_.Clear();
		
		NMSDKPlugin.instance.SendGameLog(0x01, 0x05, false, logBuffer_);
	}

	//***********************************
	//011-006 패치 시작
	//***********************************
	public void MarbleLog_PatchStart()
	{
		logBuffer_.Clear();
		NMSDKPlugin.instance.SendGameLog(0x01, 0x06, false, logBuffer_);
	}

	//***********************************
	//011-007 패치 종료
	//***********************************
	public void MarbleLog_PatchEnd()
	{
		logBuffer_.Clear();

		NMSDKPlugin.instance.SendGameLog(0x01, 0x07, false, logBuffer_);
	}

	//***********************************
	//화폐구입
	//161-001
	//***********************************
	public void MarbleLog_CashCharge(int iPayAmount, int iItemID, int iPackage, int iGetCash,
	                                 string strRecvUserID, string strTID, string strMarketTID, string strProductId, bool IsGIft)
	{
		// Jewel balances are read after the purchase has been credited. MyCash therefore subtracts
		// the bought amount to give the pre-purchase value: with iJuwel 150 and iGetCash 50,
		// MyCash is 100, GetCash 50 and Tot_MyCash 150.
		logBuffer_.Clear();

		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel - iGetCash);

		logBuffer_.Add("GetCash", iGetCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);

		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);

		logBuffer_.Add("Market", NMIAPManager.instance.config.GetCurretMarketType());
		logBuffer_.Add("PayAmount", iPayAmount);

		logBuffer_.Add("ItemIdx", iItemID);
		logBuffer_.Add("PackageFlag", iPackage);
		logBuffer_.Add("ReceiveUserID", strRecvUserID);

		logBuffer_.Add("TID", strTID);
		logBuffer_.Add("MarketTID", strMarketTID);
		logBuffer_.Add("ProductId", strProductId);
		
		// The bool gift flag becomes the integer 1 or 0.
		logBuffer_.Add("GiveFlag", IsGIft ? 1 : 0);
		
		// Appends topstage, TroopsScore and NpcCount_1..NpcCount_6, which none of the keys above
		// use.
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		Add_GradeTroopCount(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x02, 0x01, true, logBuffer_);
	}

	//***********************************
	//하우징캐쉬교환
	//162-001
	//***********************************
	public void MarbleLog_CashExchange(int iItemID, int iUseCash, int iUsePoint_SpecialCoin, int iUseSpoint, 
		int iGetGold, int iGetLife, int iGetPvPLife, int iGetSpoint)
	{
		// Mirrors the purchase log for spending: the jewel balance has already been reduced, so
		// MyCash adds iUseCash back. With iJuwel 80 and iUseCash 20, MyCash is 100, UseCash 20 and
		// Tot_MyCash 80.
		logBuffer_.Clear();

		logBuffer_.Add("ItemIdx", iItemID);

		logBuffer_.Add("UsePoint_SpecialCoin", iUsePoint_SpecialCoin);
		logBuffer_.Add("UseSpoint", iUseSpoint);

		logBuffer_.Add("GetTicket_LifeCount", iGetLife);
		logBuffer_.Add("GetTicket_PVPLife", iGetPvPLife);
		logBuffer_.Add("GetTicket_Spoint", iGetSpoint);

		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel + iUseCash);
		logBuffer_.Add("UseCash", iUseCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);

		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold + iGetGold);
		logBuffer_.Add("GetPoint_gold", iGetGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);

		// SetUserPayValueEtc is used here instead of SetUserPayValueCashGold, because MyCash and
		// MyPoint_gold were already added above.
		SetUserPayValueEtc();
		
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		Add_GradeTroopCount(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x02, 0x02, true, logBuffer_);
	}
	
	#endregion
	#region 마블로그_게임시작

	/// <summary>
	/// The guild dungeon check comes first and wins over any game mode. Normal mode logs the start
	/// dungeon ID as Stage. PVP, guild PVP and wave log -1. Any other mode adds neither PlayMode
	/// nor Stage.
	/// </summary>
	private void setPlayMode_Stage()
	{
		if(GameFramework.Instance.IsGuildDungeon)		
		{
			logBuffer_.Add("PlayMode", "D");			// GAME_PLAYMODE = ('D','N','P','W','M','S','G')	//'D' : 길드전, 'N' : 일반 'P' : 펫 또는 용병리 'W':웨이브, 'M' : PVP  'S' : 스페셜  'G' : 우정
			logBuffer_.Add("Stage", -1);
		}
		else if(GameManager.g_eGameMode == eGAMEMODE.Normal)		
		{
			// A dungeonType of 0 or below is logged as "N", and any positive type as "S".
			if((int)RecvGlobalValue.g_kStartDungeonTable.dungeonType <= 0)
					logBuffer_.Add("PlayMode", "N");			// GAME_PLAYMODE = ('D','N','P','W','M','S','G')	//'D' : 길드전, 'N' : 일반 'P' : 펫 또는 용병리 'W':웨이브, 'M' : PVP  'S' : 스페셜  'G' : 우정
			else
					logBuffer_.Add("PlayMode", "S");
			logBuffer_.Add("Stage", RecvGlobalValue.g_iStartDungeonTableID);
		}
		else if(GameManager.g_eGameMode == eGAMEMODE.PVP)	
    	{
    		logBuffer_.Add("PlayMode", "M");
			logBuffer_.Add("Stage", -1);
    	}
    	else if(GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
    	{
    		logBuffer_.Add("PlayMode", "G");
			logBuffer_.Add("Stage", -1);
    	}
		else if(GameManager.g_eGameMode == eGAMEMODE.Wave)
		{
			logBuffer_.Add("PlayMode", "W");
			logBuffer_.Add("Stage", -1);
		}
	}
								  
	//***********************************
	//게임시작[201-001]
	//161-001,164-001이 보통 게임시작(201-001) 직전에 선행됨(stage정보에 대한 정보가 모두 존재하기 때문에)
	//***********************************
	public void MarbleLog_GameStart()
	{
		// Guild dummy runs produce no start log and leave the buffer untouched.
		if(GameFramework.Instance.isGuildDummy)
		{
			return;
		}
		
		logBuffer_.Clear();
		
		SetUserPayValueCashGold();
		
		setPlayMode_Stage();
		
		// Only equipped cards are listed, each as "TableID-enchant", e.g. table 1203 at enchant 2
		// gives "1203-2". NpcEquipCount is the number of such entries.
		JSONArray jNpcIdxList = new JSONArray();
		
		foreach(CharKey npc in GameFramework.Instance.supplyCharList)
		{
			if(npc.Equip == false) continue;

			string npcInfo = string.Format("{0}-{1}", npc.TableID, npc.enchant); 
			jNpcIdxList.Add(npcInfo);
		}
		logBuffer_.Add("NpcIdxList", jNpcIdxList);
		logBuffer_.Add("NpcEquipCount", jNpcIdxList.Length);
		
		JSONArray jItemIdxList = new JSONArray();
		
		foreach(ItemKey itemKey in GameFramework.Instance.EquipParts)
		{
			if(itemKey.Equip == false) continue;
			
			jItemIdxList.Add(itemKey.TableID);
		}
		logBuffer_.Add("ItemIdxList", jItemIdxList);
		
		// Friend helper keys appear only in normal mode and only when g_fDungeonFriendData is set.
		// Guild PVP adds both guilds and the enemy player instead.
		if(GameManager.g_eGameMode == eGAMEMODE.Normal)
		{
			if(RecvGlobalValue.g_fDungeonFriendData != null)
            {
				logBuffer_.Add("FriendUserID", RecvGlobalValue.g_fDungeonFriendData.KakaID);
				logBuffer_.Add("FriendCharacterIdx", RecvGlobalValue.g_fDungeonFriendData.selectChar);
				logBuffer_.Add("FriendNpcDelegateIdx", RecvGlobalValue.g_fDungeonFriendData.delegateNpcTableID);
            }
		}
		else if(GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
		{
			logBuffer_.Add("GuildMyGuildIdx", RecvGlobalValue.g_RecvGuildMainData.guild_seq_1);
			logBuffer_.Add("GuildMyGuildName", RecvGlobalValue.g_RecvGuildMainData.guild_name_1);
			
			logBuffer_.Add("GuildEnemyGuildIdx", RecvGlobalValue.g_RecvGuildMainData.guild_seq_2);
			logBuffer_.Add("GuildEnemyGuildName", RecvGlobalValue.g_RecvGuildMainData.guild_name_2);
			
			logBuffer_.Add("GuildEnemyIdx", RecvGlobalValue.g_strEnemyGuildTableID);
			logBuffer_.Add("GuildEnemyName", RecvGlobalValue.g_strEnemyNickName);
		}
		
		int totcost = 0;
		string strBuffIndex = string.Empty;
		
		// Each buff ID is looked up in the cash shop table and IDs not found are skipped. For
		// example, buffs with item IDs 11 and 12 costing 300 and 500 gold give "11,12",
		// Lose_Buff_Point_gold 800, and Tot_MyPoint_gold of the current gold minus 800.
		foreach(int buffIdx in GameManager.instance.consumeItemListForLog)
        {
            CashShopData kInfo;
			if(GameFramework.Instance._CashShopTable.GetData((uint)buffIdx, out kInfo) == false) continue;
			
            if (strBuffIndex != string.Empty)
                strBuffIndex += ",";
            strBuffIndex += kInfo.itemTableID.ToString();
			totcost += kInfo.gold;
        }
		logBuffer_.Add("BuffIdxList", strBuffIndex);
		logBuffer_.Add("Lose_Buff_Point_gold", totcost);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - totcost);

		// playKey
		logBuffer_.Add("PlayKey", RecvGlobalValue.g_lPlayKey);
		
		Add_TopStage(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x03, 0x01, true, logBuffer_);
	}
	
	#endregion
	#region 마블로그_게임종료
	//***********************************
	//게임종료[203-001] -> 유저가 게임을 스스로 종료하지 않아도 발생 
	//이곳에서 발생시키는 경우는 게임오버,게임클리어, 쓰로우아웃, 웨이브런 실패 등등이 있다.
	//***********************************

	// 게임종료
	public void MarbleLog_GameEnd(string strResult, int iGetNpcCount = 0)
	{
		// Returns without logging when no GameManager instance exists.
		if(GameManager.instance == null)
		{
			return;
		}
		
		logBuffer_.Clear();
		
		// Mode and Stage follow the same precedence as setPlayMode_Stage, with extra ticket keys:
		// normal stages log UseTicket_LifeCount or UseTicket_Spoint by dungeon type, PVP logs
		// UseTicket_PVPLife, guild PVP and wave log UseTicket_Spoint.
		StageData kInfo = null;

		// 스페셜 던젼 여부에 따른 로그 분기
		if(GameFramework.Instance.IsGuildDungeon)		
		{
			logBuffer_.Add("PlayMode", "D");			// GAME_PLAYMODE = ('D','N','P','W','M','S','G')	//'D' : 길드전, 'N' : 일반 'P' : 펫 또는 용병리 'W':웨이브, 'M' : PVP  'S' : 스페셜  'G' : 우정
			logBuffer_.Add("Stage", -1);
		}
		else if(GameManager.g_eGameMode == eGAMEMODE.Normal)		
		{
			if((int)RecvGlobalValue.g_kStartDungeonTable.dungeonType <= 0)
					logBuffer_.Add("PlayMode", "N");			// GAME_PLAYMODE = ('D','N','P','W','M','S','G')	//'D' : 길드전, 'N' : 일반 'P' : 펫 또는 용병리 'W':웨이브, 'M' : PVP  'S' : 스페셜  'G' : 우정
			else
					logBuffer_.Add("PlayMode", "S");			// 스페셜 던젼
			
			// A stage missing from the stage table still counts as one life ticket. A stage with
			// type 0 logs a life ticket. A special-type stage logs an Spoint ticket. Any other
			// type logs no ticket key.
			if(GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out kInfo) == true)
			{
				if((int)kInfo.dungeonType == 0)		// 노멀
				{
					logBuffer_.Add("UseTicket_LifeCount", 1);
				}			
				else if(GameUtil.IsSpcialDungeonType(kInfo.dungeonType) == true)	// 스페셜
				{
					logBuffer_.Add("UseTicket_Spoint", 1);
				}	
			}
			else
				logBuffer_.Add("UseTicket_LifeCount", 1);

			logBuffer_.Add("Stage", RecvGlobalValue.g_iStartDungeonTableID);			
		}
		else if(GameManager.g_eGameMode == eGAMEMODE.PVP)	
    	{
    		logBuffer_.Add("PlayMode", "M");	
    		logBuffer_.Add("UseTicket_PVPLife", 1);
			logBuffer_.Add("Stage", -1);
    	}
    	else if(GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
    	{
			logBuffer_.Add("UseTicket_Spoint", 1);	
    		logBuffer_.Add("PlayMode", "G");
			logBuffer_.Add("Stage", -1);
    	}
		else if(GameManager.g_eGameMode == eGAMEMODE.Wave)
		{
			logBuffer_.Add("UseTicket_Spoint", 1);	
			logBuffer_.Add("PlayMode", "W");
			// For wave runs Stage holds the cleared wave number rather than a dungeon ID.
			logBuffer_.Add("Stage", GameManager.g_iClearWaveNumber); // 웨이브-레벨
		}
		
		logBuffer_.Add("Result", strResult);
		logBuffer_.Add("RevivalCnt", GameManager.instance.iRevivalCount);
		logBuffer_.Add("UseCash", RecvGlobalValue.g_iRevivalCash);

		// Revival count and cash are reset only after being copied into the buffer, so each run's
		// revivals are reported once.
		GameManager.instance.iRevivalCount = 0;
		RecvGlobalValue.g_iRevivalCash = 0;
		
		if(GameFramework.Instance.IsGuildDungeon == false)
		{
			if(GameManager.g_eGameMode == eGAMEMODE.Normal)
			{
				// The clear time is truncated toward zero, so 93.8 becomes 93.
				int iClearTime = (int)GameManager.instance.fClearLapTime;
				
				logBuffer_.Add("PlayTime", iClearTime);
				logBuffer_.Add("GetPoint_gold", RecvGlobalValue.g_iGetGold);					// 골드 상점에서 환산해서 넣지 않고 퀘스트 완료시 스테이지 테이블 환산에 바로 넣기로 결정
				
				logBuffer_.Add("GetPoint_SpecialCoin", RecvGlobalValue.g_SpecialCoinGet);	// 패킷에서 메모리 및 디비에 알아서 추가함

				{
					logBuffer_.Add("GetNpcCount", iGetNpcCount);
				}

				// Rewards are numbered from 1: the first reward fills ItemIdx1, ItemGrade1 and
				// ItemType1. Grade is computed only for NPC rewards and is 0 otherwise.
				for(int i=0; i<GameManager.instance.rewardList.Count; ++i)
				{
					RewardInfo rewardInfo = GameManager.instance.rewardList[i];
					
					logBuffer_.Add("ItemIdx" + (i+1).ToString(), rewardInfo.value);
					logBuffer_.Add("ItemGrade" + (i+1).ToString(), (rewardInfo.type == RewardType.NPC) ? NPCUtil.GetGradeFromTableID(rewardInfo.value) : 0);					
					logBuffer_.Add("ItemType" + (i+1).ToString(), rewardInfo.realType);
				}
			}
			else if(GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
    		{
				// 길드 던젼 완료일때 길드 항목 추가
				logBuffer_.Add("GuildMyGuildIdx", RecvGlobalValue.g_RecvGuildMainData.guild_seq_1);
				logBuffer_.Add("GuildMyGuildName", RecvGlobalValue.g_RecvGuildMainData.guild_name_1);
    		}
		}
		
		logBuffer_.Add("UsePoint_gold", RecvGlobalValue.g_iBuffPrice);
		// Gold has already been credited, so MyPoint_gold subtracts this run's g_iGetGold to give
		// the pre-run balance, and Tot_MyPoint_gold is the current balance.
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - RecvGlobalValue.g_iGetGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);

		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		
		SetUserPayValueEtc();
		
		// 용병카드 카운트 추가
		JSONArray jNpcIdxList = new JSONArray();

		foreach(CharKey npc in GameFramework.Instance.supplyCharList)
		{
			if(npc.Equip == false) continue;

			jNpcIdxList.Add(npc.TableID);
		}
		// Counts equipped cards again here. Only the count is logged, not the list.
		logBuffer_.Add("NpcEquipCount", jNpcIdxList.Length);
		
		// playKey
		logBuffer_.Add("PlayKey", RecvGlobalValue.g_lPlayKey);
		
		// SetNpcItem adds BuffIdxList from the selected items. GameEnd does not add that key
		// anywhere else.
		SetNpcItem();
		logBuffer_.Add("First_Succ_Result", (int)GameManager.eFirstClearFlag_);
		Add_TopStage(ref logBuffer_);
		
		Add_TroopsScore(ref logBuffer_);

		// After sending, g_iresultNpcTake is reset to 0.
		NMSDKPlugin.instance.SendGameLog(0x03, 0x02, true, logBuffer_);


		// 다이아오픈 초기화
		RecvGlobalValue.g_iresultNpcTake = 0;
	}
	
	#endregion
	#region 마블로그_아이템
	//***********************************
	//아이템 판매[204-002]
	//***********************************
	ItemKey itemKey = null;
	/// <summary>
	/// Builds BuffIdxList from the selected items that are marked true and present in the cash shop
	/// table. Each new ID goes in front of the text so far: IDs 11 then 12 give "11, " and then
	/// "12, 11, ". The order follows the dictionary's enumeration.
	/// </summary>
	private void SetNpcItem()
	{
		string strBuffIndex = string.Empty;

		foreach(KeyValuePair<int,bool> item in RecvGlobalValue.g_selectedItems)
        {
            if (item.Value == false)
                continue;
            CashShopData kInfo;
			if(GameFramework.Instance._CashShopTable.GetData((uint)item.Key, out kInfo) == false)
                continue;
			
			    strBuffIndex = string.Format("{0}, {1}", kInfo.itemTableID, strBuffIndex);
        }
			
        logBuffer_.Add("BuffIdxList", strBuffIndex);
		
	}

	/// <summary>
	/// The ref parameter lets these helpers fill any dictionary passed in. Every caller here passes
	/// logBuffer_.
	/// </summary>
	private void Add_TopStage(ref Dictionary<string, object> logBuffer_ref)
	{
		int topStage = RecvGlobalValue.GetClearedTopDungeonStage();
		
		logBuffer_ref.Add("topstage", topStage);
	}
	
	private void Add_TroopsScore(ref Dictionary<string, object> logBuffer_ref)
	{
		int troopScore = GameUtil.GetEquipTroopsTotalScore();
		
		logBuffer_ref.Add("TroopsScore", troopScore);
	}
	
	/// <summary>
	/// Always adds exactly six keys, NpcCount_1 to NpcCount_6. GameUtil fills troopGradeCount using
	/// the same prefix. Grades it does not report log 0, and grades above 6 are not logged. For
	/// example, four grade-3 troops and nothing else give NpcCount_3 = 4 and 0 for the rest.
	/// </summary>
	private void Add_GradeTroopCount(ref Dictionary<string, object> logBuffer_ref)
	{
		Dictionary<string,int> troopGradeCount = new Dictionary<string, int>();
		GameUtil.GetGradeTroopCount(ref troopGradeCount, "NpcCount_");
		
		string[] arrGradeCount = {
			"NpcCount_1",
			"NpcCount_2",
			"NpcCount_3",
			"NpcCount_4",
			"NpcCount_5",
			"NpcCount_6",
		};
		
		for(int i=0, n=arrGradeCount.Length ; i<n ; ++i)
		{
			int count = 0;
			// TryGetValue leaves count at 0 when the key is missing.
			troopGradeCount.TryGetValue(arrGradeCount[i], out count);
			logBuffer_ref.Add(arrGradeCount[i], count);
		}
	}
	
	//***********************************
	//아이템 구매[204-001]
	//***********************************
	public void MarbleLog_ItemSet(ItemKey _itemKey)
	{
		// Stages the item for the next MarbleLog_ItemSell call, which reads it and then clears it.
		this.itemKey = _itemKey;
	}
	
	public void MarbleLog_ItemBuy()
	{

	}

	/// <summary>
	/// Without a prior MarbleLog_ItemSet this does nothing. Gold has already been credited, so
	/// MyPoint_gold subtracts getGold: with gold 1500 and getGold 200, MyPoint_gold is 1300 and
	/// Tot_MyPoint_gold 1500.
	/// </summary>
	public void MarbleLog_ItemSell(int getGold)
	{
		if(itemKey == null) return;
		
		logBuffer_.Clear();
		
		logBuffer_.Add("ItemIdx", itemKey.TableID);
		logBuffer_.Add("ItemCnt", itemKey.count);
		logBuffer_.Add("GetPoint_gold", getGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - getGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		
		Add_TopStage(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x04, 0x02, true, logBuffer_);

		// Clearing the staged item makes a repeated sell call log nothing until a new item is set.
		itemKey = null;
	}

	public void MarbleLog_ItemUpgragde()
	{

	}

	public void MarbleLog_ItemLottery()
	{

	}
	
	//***********************************
	//아이템 장착[204-100]
	//***********************************
	public void MarbleLog_ItemEquip(int iItemId, int iProperty, int iPropertyValue, int iEquipType, int iItemSkillID1, int iItemSkillID2)
	{
		// Logs the item's properties from the arguments and then the current cash and gold
		// balances.
		logBuffer_.Clear();
		
		logBuffer_.Add("ItemIdx", iItemId);
		logBuffer_.Add("ItemProperty", iProperty);
		logBuffer_.Add("ItemPropertyValue", iPropertyValue);
		logBuffer_.Add("EquipType", iEquipType);
		logBuffer_.Add("ItemSkillID1", iItemSkillID1);
		logBuffer_.Add("ItemSkillID2", iItemSkillID2);

		Add_TopStage(ref logBuffer_);

		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x04, 0x64, true, logBuffer_);
	}
	
	#endregion
	#region 마블로그_캐릭터
	//***********************************
	//캐릭터 구매[205-001]
	//***********************************
	public void MarbleLog_CharacterBuy(int character, int UsePoint_gold, int MyPoint_gold)
	{
		// The gold balance comes only from the arguments: MyPoint_gold 1000 with UsePoint_gold 300
		// logs Tot_MyPoint_gold 700. Cash comes from the global user data.
		logBuffer_.Clear();
		logBuffer_.Add("CharacterIdx", character);
		logBuffer_.Add("UsePoint_gold", UsePoint_gold);
    	logBuffer_.Add("MyPoint_gold", MyPoint_gold);
    	logBuffer_.Add("Tot_MyPoint_gold", MyPoint_gold - UsePoint_gold);
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x05, 0x01, true, logBuffer_);
	}

	//***********************************
	//캐릭터 판매[205-002]
	//***********************************
	public void MarbleLog_CharacterSell()
	{

	}

	//***********************************
	//캐릭터 강화[205-100]
	//***********************************
	public void MarbleLog_CharacterUpgragde()
	{

	}

	//***********************************
	//캐릭터 뽑기[205-003]
	//***********************************
	public void MarbleLog_CharacterLottery()
	{

	}
	
	//***********************************
	//(우정) 카카오톡 초대[206-001]
	//***********************************
	public void MarbleLog_InviteFriend(int count, string kakaoId)
	{
		// Only the invited user's ID and the current balances are logged.
		logBuffer_.Clear();

		logBuffer_.Add("Hashed_talk_user_id", kakaoId);
		
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x06, 0x01, true, logBuffer_);
	}	

	#endregion
	#region 마블로그_미션
	//미션종류(0 : 일일 미션, 1 : 주간목표, 2 : 특별업적)
	//***********************************
	//미션[207-001]
	//***********************************
	public void MarbleLog_Mission(int iType, MissionData kCompleteMission, int iGetGarnet = 0, int iRewardType = 0, int iRewardValue = 0)
	{
		// getCash and getGold collect the reward of the chosen branch so the totals at the end can
		// add it to the current balance.
		int getCash = 0;
		int getGold = 0;
		
		logBuffer_.Clear();

		logBuffer_.Add("MissionType", iType);
		// For daily missions, kCompleteMission.RewardType picks the key: 15 logs GetSpoint, 2 logs
		// gold, 1 logs cash, 4 looks the value up in the accessory table and logs its ID when
		// found. Any other type logs only MissionType and MissionIdx. kCompleteMission is read
		// only in this branch, so other mission types may pass null.
		if(iType == 0)
		{
			logBuffer_.Add("MissionIdx", kCompleteMission.ID);

			//0 : 골드, 1 : 가넷, 2 : 포인트(우정P), 4 : 아이템,12:내가뽑은카드,15:우정P, 19:슈퍼팩, 20:렙20용병
			switch(kCompleteMission.RewardType)
			{
			case 15 :	
				logBuffer_.Add("GetSpoint", kCompleteMission.RewardValue);		
				break;
			case 2 :
				logBuffer_.Add("GetPoint_gold", kCompleteMission.RewardValue);
				getGold = kCompleteMission.RewardValue;
				break;
			case 1 :	
				logBuffer_.Add("GetCash", kCompleteMission.RewardValue);		
				getCash = kCompleteMission.RewardValue;
				break;
			case 4 :
                AccessoryData kInfo;
                if (GameFramework.Instance._AccessoryTable.GetData((uint)kCompleteMission.RewardValue, out kInfo) == true)
                {
                    logBuffer_.Add("Itemidx", kInfo.ID);		// 4 : 아이템(장비) , 관련 서버에서 메모리 및 DB에 추가함                    
                }
                break;
			}
		}
		else if(iType == 1)
		{
			// Weekly goals always report their reward as cash, taken from iGetGarnet.
			logBuffer_.Add("GetCash", iGetGarnet);
			getCash = iGetGarnet;
		}
		else if(iType == 2)
		{
			//0:골드, 1:특수포인트, 2:포인트(우정P), 3:가넷, 4:아이템(장비), 5:NPC, 6:패밀리 박스, 7:벼락의 가넷, 8:전설의 가넷, 12:내가뽑은카드, 15:우정P, 19:슈퍼팩, 20:레벨20용병  
			if(iRewardType == 1)
			{
				// Special achievements use the iRewardType and iRewardValue arguments: 1 logs
				// GetSpoint, 2 logs gold, 3 logs cash, 4 logs Itemidx. Other types add no reward
				// key.
				logBuffer_.Add("GetSpoint", iRewardValue);
			}
			else if(iRewardType == 2)
			{
				logBuffer_.Add("GetPoint_gold", iRewardValue);
				getGold = iRewardValue;
			}
			else if(iRewardType == 3)
			{
				logBuffer_.Add("GetCash", iRewardValue);
				getCash = iRewardValue;
			}
			else if(iRewardType == 4)
			{
                logBuffer_.Add("Itemidx", iRewardValue);
			}
		}
		
		SetUserPayValueCashGold();
		logBuffer_.Add("MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint);
		// Balances have not yet been credited here, so the totals add the reward: with iJuwel 100
		// and a cash reward of 20, MyCash is 100 and Tot_MyCash 120.
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel + getCash);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold + getGold);
		
		Add_TopStage(ref logBuffer_);
		
		NMSDKPlugin.instance.SendGameLog(0x07, 0x01, true, logBuffer_);
	}

	#endregion	
	#region 마블로그_이벤트
	//***********************************
	//11-001 출석[208-001]
	//***********************************
	public void MarbleLog_Event(int iAttendCount, int iNewAttendCount = 0)
	{
		// Records the attendance counts as passed in, with stage and balances.
		logBuffer_.Clear();
		
		logBuffer_.Add("EventCount", iAttendCount);
		logBuffer_.Add("EventNewCount", iNewAttendCount);
		
		Add_TopStage(ref logBuffer_);
		
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x08, 0x01, true, logBuffer_);
	}
	#endregion
	#region 마블로그_보상
	
	//***********************************
	//우편[랭킹] [229-001]
	//***********************************
	public void MarbleLog_MailBox_Ranking(string playmode, int itemidx, int getCash, int nowCash, int getGold = 0, int nowGold = 0)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("PlayMode", playmode);

		// The Ranking source depends on playmode: "M" uses the PVP rank, "G" the guild war
		// ranking, "W" the wave rank. Any other mode also falls back to the PVP rank.
		if(playmode.Equals("M"))
        {
            logBuffer_.Add("Ranking", RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Rank]);
		}
        else if(playmode.Equals("G"))
		{
            logBuffer_.Add("Ranking", RecvGlobalValue.g_fUserGuildData.GuildWarRanking);
		}
		else if (playmode.Equals("W")) {
			logBuffer_.Add("Ranking", RecvGlobalValue.g_kRecvWaveMyRankingData.iRank);
		}
		else
		{
            logBuffer_.Add("Ranking", RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Rank]);
		}
		
		logBuffer_.Add("Itemidx", itemidx);
		
		logBuffer_.Add("GetCash", getCash);
		logBuffer_.Add("GetPoint_gold", getGold);
		
		logBuffer_.Add("MyCash", nowCash);
		logBuffer_.Add("MyPoint_gold", nowGold);
		// Balances come from the arguments rather than global state: nowGold 400 with getGold 100
		// gives Tot_MyPoint_gold 500.
		logBuffer_.Add("Tot_MyPoint_gold", (nowGold + getGold));
		
		Add_TopStage(ref logBuffer_);		

		NMSDKPlugin.instance.SendGameLog(0x09, 0x01, true, logBuffer_);
	}	
	
	//***********************************
	//우편[일반선물][229-002]
	//***********************************
	public void MarbleLog_MailBox_Present(MailInfo mailinfo)
	{
		logBuffer_.Clear();
		
        // ItemType is the first decimal digit of the resource ID, so 31005 gives 3. An empty
        // string keeps 0.
        int itemType = 0;
        string strResourceId = mailinfo.resourceID.ToString();
        if (strResourceId.Length > 0)
        {
            string strSubId = strResourceId.Substring(0, 1);
            itemType = int.Parse(strSubId);
        }

        // 슈퍼팩 6[7] 아이템 추가
        if (itemType == 3)
        {
            // Within the digit-3 group, the five SUPERPACK6 IDs are reported as type 7 instead.
            if (mailinfo.resourceID == (int)HardCodeItemID.SUPERPACK6_1 || mailinfo.resourceID == (int)HardCodeItemID.SUPERPACK6_2 || mailinfo.resourceID == (int)HardCodeItemID.SUPERPACK6_3
                || mailinfo.resourceID == (int)HardCodeItemID.SUPERPACK6_4 || mailinfo.resourceID == (int)HardCodeItemID.SUPERPACK6_5)
            {
                itemType = 7;
            }
        }
		
		logBuffer_.Add("SendUserID", mailinfo.senderID);						//'보낸사람 인덱스

		logBuffer_.Add("Itemidx", mailinfo.content_index);					//'아이템번호
		logBuffer_.Add("ItemCnt", mailinfo.count);									//'수령한 숫자
		logBuffer_.Add("ItemType", itemType);										//'아이템 분류1
		
		logBuffer_.Add("UseType", (int)mailinfo.itemType);
		logBuffer_.Add("CreateType", mailinfo.createtype); 			//'생성지점

		int getGold = 0;
		int getCash = 0;

		// Each mail item type adds only its own Get key. Gold and jewel amounts are also kept for
		// the totals below. Types not listed add nothing here.
		switch(mailinfo.itemType)
		{
		case MailItemType.SpecialCoin	: logBuffer_.Add("GetPoint_SpecialCoin", mailinfo.count); break;
		case MailItemType.Life			: logBuffer_.Add("GetTicket_LifeCount", mailinfo.count); break;
		case MailItemType.Friend		: logBuffer_.Add("GetSpoint", mailinfo.count); break;
		case MailItemType.SpecialPoint	: logBuffer_.Add("GetTicket_Spoint", mailinfo.count); break;
		case MailItemType.PVPLife		: logBuffer_.Add("GetTicket_PVPLife", mailinfo.count); break;
		case MailItemType.Gold			: logBuffer_.Add("GetPoint_gold", mailinfo.count); getGold = mailinfo.count; break;
		case MailItemType.Juwel			: logBuffer_.Add("GetCash", mailinfo.count); getCash = mailinfo.count; break;
		case MailItemType.GuildCoin		: 
			logBuffer_.Add("GetPoint_GuildCoin", mailinfo.count); 
			// The guild coin total is added only while the user belongs to a guild. Its value
			// comes from the user's coin count, not from the guild data.
			if(RecvGlobalValue.g_fUserGuildData != null)
				logBuffer_.Add("Tot_MyPoint_GuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin);
			break;
		}

		SetUserPayValueCashGold();
		SetUserPayValueEtc();
		
		// Balances are not yet credited, so the totals add the received amounts to the current
		// values logged as MyCash and MyPoint_gold.
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel + getCash);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold + getGold);
		
		Add_TopStage(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x09, 0x02, true, logBuffer_);
	}	
	
	//***********************************
	//우편[우정P요청보내기][229-003]
	//***********************************
	public void MarbleLog_TicketSend(string kakaoid)
	{
		// Logs the receiver, stage and current friend points. No cash or gold keys are added.
		logBuffer_.Clear();
		
		logBuffer_.Add("ReceiveUserID", kakaoid);

		Add_TopStage(ref logBuffer_);

		logBuffer_.Add("MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint);

		NMSDKPlugin.instance.SendGameLog(0x0A, 0x01, true, logBuffer_);
	}
	
	//***********************************
	//우편[보급품요청보내기][229-004]
	//***********************************
	public void MarbleLog_Request(string kakaoid)
	{
		// Request and accept below share this shape: receiver ID, top stage, then current cash and
		// gold.
		logBuffer_.Clear();

		logBuffer_.Add("ReceiveUserID", kakaoid);
		
		Add_TopStage(ref logBuffer_);
		
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x0A, 0x02, true, logBuffer_);
	}
	
	//***********************************
	//우편[보급품뿌기][229-005]
	//***********************************
	public void MarbleLog_Showoff()
	{

	}
	
	//***********************************
	//우편[우정P요청수락][229-100]
	//***********************************
	public void MarbleLog_RequestAccept(string strTargetID)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("ReceiveUserID", strTargetID);
		
		Add_TopStage(ref logBuffer_);
		
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x0A, 0x64, true, logBuffer_);
	}

	#endregion
	#region 마블로그_NPC 관련
	//***********************************
	//용병카드 판매[230-001]
	//***********************************
	public void MarbleLog_NpcSell(RecvNpcData kNpcData, int iGetGold)
	{
		// Gold is not yet credited, so Tot_MyPoint_gold adds iGetGold to the current gold logged
		// as MyPoint_gold.
		logBuffer_.Clear();
	
		logBuffer_.Add("NpcIdx", kNpcData.iResID);
		logBuffer_.Add("NpcGrade", NPCUtil.GetGradeFromTableID(kNpcData.iResID));
		logBuffer_.Add("NpcEnchant", kNpcData.iEnchant);
		logBuffer_.Add("GetPoint_gold", iGetGold);
		
		Add_TopStage(ref logBuffer_);

		SetUserPayValueCashGold();
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold + iGetGold);
		NMSDKPlugin.instance.SendGameLog(0x64, 0x64, true, logBuffer_);
	}
	
	//***********************************
	//용병카드 강화[230-002]
	//***********************************
	public void MarbleLog_NpcUpgrade(CharKey oldCharKey, CharKey targetKey, string UpgradematerialCardInfo,int UpgradematerialCardCount, int Upgrade_Price,int result,bool skillresult)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("NpcIdx", oldCharKey.TableID);
		logBuffer_.Add("NpcGrade", oldCharKey.grade);
		// Logs the first equipped skill, or 0 when the card has none.
		if(oldCharKey.equipSkills.Count > 0)
		{
			logBuffer_.Add("NpcSkillIdx", oldCharKey.equipSkills[0]);
		}
		else
		{
			logBuffer_.Add("NpcSkillIdx", 0);
		}
		
		logBuffer_.Add("NpcResult", result);
		logBuffer_.Add("BeforeLevel", oldCharKey.iLevel);
		logBuffer_.Add("AfterLevel", targetKey.iLevel);
		
		// The skill outcome is encoded as 1 when skillresult is true and 2 otherwise.
		if(skillresult)
		{
			logBuffer_.Add("ResultSkill", 1);
		}
		else
		{
			logBuffer_.Add("ResultSkill", 2);
		}
		
		logBuffer_.Add("BeforeSkillLevel", oldCharKey.skillLevel);
		logBuffer_.Add("AfterSkillLevel", targetKey.skillLevel);
		logBuffer_.Add("UseNpcList", UpgradematerialCardInfo);
		logBuffer_.Add("UseNpcCount", UpgradematerialCardCount);
		logBuffer_.Add("UsePoint_gold", Upgrade_Price);
		
		SetUserPayValueCashGold();
		// The total subtracts the upgrade price from the gold balance logged just above.
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - Upgrade_Price);//구조수정으로 정산하기는 하나 원본구현부는 이렇다
		
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		
		NMSDKPlugin.instance.SendGameLog(0x64, 0x65, true, logBuffer_);
	}
	
	//***********************************
	//용병카드 인챈트
	//***********************************
	public void MarbleLog_NpcEnchant(CharKey targetKey, int Upgrade_Price, int UseItemIdx, int UseItemCnt)
	{
		logBuffer_.Clear();

		logBuffer_.Add("NpcIdx", targetKey.TableID);
		logBuffer_.Add("NpcGrade", targetKey.grade);
		logBuffer_.Add("BeforeEnchant", targetKey.enchant);
		// The enchant level after the upgrade is computed as the old level plus one, not read back
		// from the card.
		logBuffer_.Add("AfterEnchant", targetKey.enchant+1);
		logBuffer_.Add("UseItemIdx", UseItemIdx);
		logBuffer_.Add("UseItemCnt", UseItemCnt);
		logBuffer_.Add("UsePoint_gold", Upgrade_Price);
		
		SetUserPayValueCashGold();
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - Upgrade_Price);//구조수정으로 정산하기는 하나 원본구현부는 이렇다
		
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		
		NMSDKPlugin.instance.SendGameLog(0x64, 0x66, true, logBuffer_);
	}

	//***********************************
	//용병카드 뽑기[230-003]
	//***********************************
	public void MarbleLog_NpcLottery(RecvNpcData npcData, int iUseCash, int useGold, int useFriendPoint, int useSCoin, int tableid)
	{
		// Balances have already been reduced, so each "My" value adds the spent amount back: with
		// iJuwel 70 and iUseCash 30, MyCash is 100 and Tot_MyCash 70. Gold, friend points and
		// special coins follow the same rule.
		logBuffer_.Clear();

		logBuffer_.Add("UseCash", iUseCash);
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel + iUseCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		
		logBuffer_.Add("UsePoint_gold", useGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold + useGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);

		logBuffer_.Add("UseSpoint", useFriendPoint);
		logBuffer_.Add("MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint + useFriendPoint);
		logBuffer_.Add("Tot_MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint);

		logBuffer_.Add("UseSpecialCoin", useSCoin);
		logBuffer_.Add("MyPoint_SpecialCoin", RecvGlobalValue.g_kRecvUserData.iSpecialCoin + useSCoin);
		logBuffer_.Add("Tot_MyPoint_SpecialCoin", RecvGlobalValue.g_kRecvUserData.iSpecialCoin);

		logBuffer_.Add("NpcIdx", npcData.iResID);
		logBuffer_.Add("NpcGrade", NPCUtil.GetGradeFromTableID(npcData.iResID));
		logBuffer_.Add("NpcSkillIdx", npcData.iEquipSkillID);
		logBuffer_.Add("NpcGachaType", tableid);
		
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		Add_GradeTroopCount(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x64, 0x67, true, logBuffer_);

        // Must come after SendGameLog, because MarbleLog_NpcTake clears and reuses the same
        // buffer.
        MarbleLog_NpcTake(npcData, (int)CardTakeType.Lottery);
	}
	
	//***********************************
	//용병카드 합성[230-004]
	//***********************************
	private string ComposeNpcList;
	/// <summary>
	/// ComposeNpcList and ComposeNeedPrice are set by MarbleLog_NpcRebirthMaterial.
	/// MarbleLog_NpcCompose reads ComposeNpcList, so the material call has to come first. Otherwise
	/// UseNpcList is null or left over from the previous compose.
	/// </summary>
	private int ComposeNeedPrice;

    public void MarbleLog_NpcCompose(CharKey resultTargetKey, int usdgold)
	{
		logBuffer_.Clear();

		logBuffer_.Add("NpcIdx", resultTargetKey.genericID);// rtn Key2int
		logBuffer_.Add("NpcGrade", resultTargetKey.grade);// rtn
		logBuffer_.Add("NpcSkillIdx", resultTargetKey.Skill1);// rtn

		logBuffer_.Add("UseNpcList", ComposeNpcList);

		// The compose cash cost is fixed at 0, so Tot_MyCash equals MyCash, and only gold is
		// subtracted.
		int cash = 0;
		logBuffer_.Add("UsePoint_gold", usdgold);
		
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel - cash);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - usdgold);
		
		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		Add_GradeTroopCount(ref logBuffer_);
		
		NMSDKPlugin.instance.SendGameLog(0x64, 0x68, true, logBuffer_);
	}	

	/// <summary>
	/// Stores the two material cards as "TableID-grade, TableID-grade", e.g. "1203-4, 1510-4", for
	/// the next compose log.
	/// </summary>
	public void MarbleLog_NpcRebirthMaterial(CharKey targetKey01, CharKey targetKey02, int needPrice)
	{
		ComposeNpcList = string.Empty;

		ComposeNpcList = string.Format("{0}-{1}, {2}-{3}", targetKey01.TableID, targetKey01.grade, targetKey02.TableID, targetKey02.grade);
		ComposeNeedPrice = needPrice;
	}

	//***********************************
	//용병카드 다이아[마스터분기]
	//***********************************
	public void MarbleLog_NpcDelegate(CharKey OldMianNpc, CharKey NewMianNpc)
	{
		// Nothing is logged unless both the old and the new card are given.
		if (OldMianNpc == null) {
            return;
        }
		
		if (NewMianNpc == null) {
            return;
        }

        logBuffer_.Clear();
		
		logBuffer_.Add("BeforeNpcIdx", OldMianNpc.TableID);
		logBuffer_.Add("AfterNpcIdx", NewMianNpc.TableID);

		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x64, 0x69, true, logBuffer_);
	}

	//***********************************
	//용병카드 보상
	//***********************************
	public void MarbleLog_NpcTake(CharKey npcData, int iTakeSrc)
	{
		// Three overloads log the same event from a CharKey, a RewardInfo or a RecvNpcData. Each
		// returns early on null and clears the shared buffer, so a caller must finish its own
		// event before calling one.
		if(npcData == null) {
			return;
		}
		
		logBuffer_.Clear();
		
		logBuffer_.Add("TakeSrc", iTakeSrc);
		logBuffer_.Add("NpcIdx", npcData.genericID);
		logBuffer_.Add("NpcGrade", npcData.grade);
		logBuffer_.Add("NpcSkillIdx", npcData.Skill1);
		
		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x64, 0x6A, true, logBuffer_);
	}
	
	public void MarbleLog_NpcTake(RewardInfo npcData, int iTakeSrc)
	{
		if(npcData == null) {
			return;
		}
		
		logBuffer_.Clear();
		
		logBuffer_.Add("TakeSrc", iTakeSrc);
		logBuffer_.Add("NpcIdx", npcData.value);
		// A RewardInfo carries no grade, so the grade is derived from its table ID.
		logBuffer_.Add("NpcGrade", NPCUtil.GetGradeFromTableID(npcData.value));
		logBuffer_.Add("NpcSkillIdx", npcData.skillID);
		
		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x64, 0x6A, true, logBuffer_);
	}
	
	public void MarbleLog_NpcTake(RecvNpcData npcData, int iTakeSrc)
	{
		if(npcData == null) {
			return;
		}
		
		logBuffer_.Clear();
		
		logBuffer_.Add("TakeSrc", iTakeSrc);
		logBuffer_.Add("NpcIdx", npcData.iResID);
		logBuffer_.Add("NpcGrade", NPCUtil.GetGradeFromTableID(npcData.iResID));
		logBuffer_.Add("NpcSkillIdx", npcData.iEquipSkillID);
		
		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x64, 0x6A, true, logBuffer_);
	}

	//***********************************
	//진화 [230-007]
	//***********************************
	public void MarbleLog_NpcEvolutio(CharKey BeforeNpc, List<CharKey> materialCardInfoList, CharKey AfterNpc, int usedgold)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("BeforeNpcIdx", BeforeNpc.genericID);
		logBuffer_.Add("BeforeNpcGrade", BeforeNpc.grade);
		logBuffer_.Add("BeforeNpcSkillIdx", BeforeNpc.Skill1);
	
		for (int i = 0; i < materialCardInfoList.Count; i++)
		{
			string useCardInfoName = string.Format("UseNpcIdx{0}", i+1);
			string useCardGradeName = string.Format("UseNpcGrade{0}", i+1);
			string useCardSkillIdxName = string.Format("UseNpcSkillIdx{0}", i+1);
			
			logBuffer_.Add(useCardInfoName, materialCardInfoList[i].genericID);
			logBuffer_.Add(useCardGradeName, materialCardInfoList[i].grade);
			logBuffer_.Add(useCardSkillIdxName, materialCardInfoList[i].Skill1);	
		}
		
		int useCardCount = materialCardInfoList.Count;
		// Material slots are always padded to five with -1. Two materials fill UseNpcIdx1 and
		// UseNpcIdx2 and give -1 for slots 3 to 5. More than five makes nullCard negative, so no
		// padding is added and keys continue past 5.
		int nullCard = 5 - useCardCount;

		for(int i = 0; i < nullCard; i++)
		{
			string useCardInfoName = string.Format("UseNpcIdx{0}", i+useCardCount+1);
			string useCardGradeName = string.Format("UseNpcGrade{0}", i+useCardCount+1);
			string useCardSkillIdxName = string.Format("UseNpcSkillIdx{0}", i+useCardCount+1);

			logBuffer_.Add(useCardInfoName, -1);
			logBuffer_.Add(useCardGradeName, -1);
			logBuffer_.Add(useCardSkillIdxName, -1);
		}
		
		logBuffer_.Add("AfterNpcIdx", AfterNpc.genericID);
		logBuffer_.Add("AfterNpcGrade", AfterNpc.grade);
		logBuffer_.Add("AfterNpcSkillIdx", AfterNpc.Skill1);	

		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		logBuffer_.Add("UsePoint_gold", usedgold);
		// Gold has already been charged, so MyPoint_gold subtracts usedgold from the current
		// balance rather than adding it back.
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - usedgold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);

		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		Add_GradeTroopCount(ref logBuffer_);
		
		NMSDKPlugin.instance.SendGameLog(0x64, 0x6B, true, logBuffer_);
	}
	
	//***********************************
	//레벨 확장 [230-008]
	//***********************************
	public void MarbleLog_NpcLevelExpand(CharKey TargetNpc, int usedgold_Log, List<CharKey> materialCardInfoList)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		logBuffer_.Add("MyPoint_gold",RecvGlobalValue.g_kRecvUserData.iGold - usedgold_Log);
		logBuffer_.Add("UsePoint_gold",usedgold_Log);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);

		logBuffer_.Add("NpcIdx", TargetNpc.genericID);
		logBuffer_.Add("NpcGrade", TargetNpc.grade);
		logBuffer_.Add("NpcSkillIdx" ,TargetNpc.Skill1);
		// Only the first material card is logged, so the list must hold at least one element or
		// the indexer throws.
		logBuffer_.Add("UseNpcIdx", materialCardInfoList[0].genericID);

		Add_TopStage(ref logBuffer_);
		Add_TroopsScore(ref logBuffer_);
		Add_GradeTroopCount(ref logBuffer_);
		NMSDKPlugin.instance.SendGameLog(0x64, 0x6C, true, logBuffer_);
	}
	
	#endregion
	#region 마블로그_길드
	
	//***********************************
	//길드생성
	//***********************************
	public void MarbleLog_GuildCreate(long guildSeq, int use_Gold)
	{
		// Gold has already been charged, so MyPoint_gold subtracts use_Gold: with gold 9000 and
		// use_Gold 1000 it logs 8000 and Tot_MyPoint_gold 9000.
		logBuffer_.Clear();

		logBuffer_.Add("GuildIdx", guildSeq);

		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);

		logBuffer_.Add("UsePoint_gold", use_Gold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - use_Gold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
	
		Add_TopStage(ref logBuffer_);

		NMSDKPlugin.instance.SendGameLog(0x65, 0x64, true, logBuffer_);
	}

	//***********************************
	//길드탈퇴
	//***********************************
	public void MarbleLog_GuildDelete(long guildSeq)
	{
		// Delete and join log the guild identity with top stage and current balances.
		logBuffer_.Clear();

		logBuffer_.Add("GuildIdx", guildSeq);
		
		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x65, 0x65, true, logBuffer_);
	}

	//***********************************
	//길드가입
	//***********************************
	public void MarbleLog_GuildJoin(RecvGuildData guildData, string KakaoId)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("GuildIdx", guildData.GuildSeq);
		logBuffer_.Add("GuildName", guildData.GuildName);
		logBuffer_.Add("GuildUserCnt", guildData.GuildMemberCount);
		logBuffer_.Add("GuildMasterID", guildData.GuildMaster_Channel_User_Id);
		logBuffer_.Add("GuildIInviteID", KakaoId);

		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x65, 0x66, true, logBuffer_);
	}

	//***********************************
	//그룹 탈퇴
	//***********************************
	public void MarbleLog_GuildWithdrawal(RecvGuildData guildData) {
		// Guild sequences of 0 or below are skipped as no guild.
		if(guildData.GuildSeq <= 0)
			return;
		
		logBuffer_.Clear();
		
		logBuffer_.Add("GuildIdx", guildData.GuildSeq);
		logBuffer_.Add("GuildUserID", guildData.GuildMaster_Channel_User_Id);

		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x65, 0x68, true, logBuffer_);
	}

	//***********************************
	//길드장 권한 이양
	//***********************************
	string GuildMemberKaKaoId = string.Empty;
	/// <summary>
	/// Set by MarbleLog_GuildMemberChannelId and consumed by the RecvGuildData overload of
	/// MarbleLog_GuildMasterEntrust, which logs at most once per staged ID.
	/// </summary>
	bool GuildLogState = false;
	/// <summary>
	/// Stages the new master's channel ID and marks a handover log as pending.
	/// </summary>
	public void MarbleLog_GuildMemberChannelId(string channelId)
	{
		GuildMemberKaKaoId = channelId;
		GuildLogState = true;
	}

	public void MarbleLog_GuildMasterEntrust(RecvGuildData guildData)
	{			
		if(guildData.GuildSeq <= 0)
			return;

		// Without a staged ID nothing is logged. The flag is cleared before logging, so repeat
		// calls do nothing until a new ID is staged.
		if(GuildLogState == false)
			return;
		
		GuildLogState = false;
		
		logBuffer_.Clear();
		
		logBuffer_.Add("GuildIdx", guildData.GuildSeq);
		logBuffer_.Add("AfterMasterID", GuildMemberKaKaoId);
		logBuffer_.Add("BeforeMasterID", RecvGlobalValue.g_kKakaoLocalData.userId);

		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x65, 0x69, true, logBuffer_);
	}
	
	//***********************************
	//길드장 권한 이양
	//***********************************
	public void MarbleLog_GuildMasterEntrust(long guildseq,string kokoaid)
	{
		// Overload that takes the new master's ID directly, with no staging and no pending flag.
		if(guildseq <= 0)
			return;
		
		logBuffer_.Clear();
		
		logBuffer_.Add("GuildIdx", guildseq);
		logBuffer_.Add("AfterMasterID", kokoaid);
		logBuffer_.Add("BeforeMasterID", RecvGlobalValue.g_kKakaoLocalData.userId);
		
		Add_TopStage(ref logBuffer_);
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x65, 0x69, true, logBuffer_);
	}

	//***********************************
	//길드전참여
	//***********************************
	public void MarbleLog_GuildWarJoin(long guildseq)
	{
		// Logs only the guild and current balances, without the top stage.
		logBuffer_.Clear();

		logBuffer_.Add("GuildIdx", guildseq);
		
		SetUserPayValueCashGold();
		NMSDKPlugin.instance.SendGameLog(0x65, 0x6A, true, logBuffer_);
	}
	#endregion
	#region 마블로그_획득
	//***********************************
	//획득[252-100]
	//***********************************
	//보통 박스쓰로우 X 서버 주머니 스로우 일때 이런 로그가 발생
	public void MarbleLog_TreasureTake(uint itemId
			, int itemCnt
			, CashUseType getCashUseType
			, int iGetValue
			, int iGetTicket_Spoint = 0)
	{
		logBuffer_.Clear();
		
		// As in the mail log, ItemType is the first decimal digit of the ID, and the five
		// SUPERPACK6 IDs become 7. itemId is unsigned, so its text never starts with a minus sign.
		int itemType = 0;
		string strResourceId = itemId.ToString();
		if(strResourceId.Length > 0)
		{
			string strSubId = strResourceId.Substring(0, 1);
			itemType = int.Parse(strSubId);
		}
		
		// 슈퍼팩 6[7] 아이템 추가
		if(itemType == 3)
		{
			if(itemId == (uint)HardCodeItemID.SUPERPACK6_1 || itemId == (uint)HardCodeItemID.SUPERPACK6_2 || itemId == (uint)HardCodeItemID.SUPERPACK6_3
				|| itemId == (uint)HardCodeItemID.SUPERPACK6_4 || itemId == (uint)HardCodeItemID.SUPERPACK6_5)
			{
				itemType = 7;
			}
		}
		
		logBuffer_.Add("Itemidx", itemId);
		logBuffer_.Add("ItemCnt", itemCnt);
		logBuffer_.Add("ItemType", itemType);
		
		int getCash 		= 0;
		int getGold 		= 0;
		int getLife 		= 0;
		int getPvPLife 		= 0;

		// Only the counter matching getCashUseType receives iGetValue, and the other three stay 0.
		// Types not listed leave all four at 0.
		switch(getCashUseType)
		{
			case CashUseType.Juwel	: getCash 		= iGetValue; break;
			case CashUseType.Gold	: getGold 		= iGetValue; break;
			case CashUseType.Life	: getLife 		= iGetValue; break;
			case CashUseType.PVPPoint	: getPvPLife 	= iGetValue; break;
		}
		
		logBuffer_.Add("GetCash", getCash);
		// Balances have already been credited, so each "My" value subtracts the gain: with iJuwel
		// 120 and getCash 20, MyCash is 100 and Tot_MyCash 120.
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel - getCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		
		logBuffer_.Add("GetPoint_gold", getGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - getGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		
		logBuffer_.Add("GetTicket_LifeCount", getLife);
		logBuffer_.Add("GetTicket_PVPLife", getPvPLife);
		
		Add_TopStage(ref logBuffer_);
		
		NMSDKPlugin.instance.SendGameLog(0x66, 0x64, true, logBuffer_);
	}
	#endregion
	#region 마블로그_광고 및 업적
	//***********************************
	//AD미션 보상 획득[272-100]
	//***********************************
	public void MarbleLog_AdMission(int GetCash, int GetGold)
	{
		// Balances have already been credited, so the "My" values subtract the gains, as in the
		// treasure log.
		logBuffer_.Clear();
		logBuffer_.Add("GetCash", GetCash);
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel-GetCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		
        logBuffer_.Add("GetPoint_gold", GetGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold-GetGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		
		Add_TopStage(ref logBuffer_);
		NMSDKPlugin.instance.SendGameLog(0x67, 0x64, true, logBuffer_);
	}

	//***********************************
	//별모으기 획득[232-100]
	//***********************************
	public void MarbleLog_StarMission(int GetCash, int GetGold)
	{
		// Same arithmetic as the ad mission log, but without the top stage.
		logBuffer_.Clear();
		logBuffer_.Add("GetCash", GetCash);
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel - GetCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		logBuffer_.Add("GetPoint_gold", GetGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - GetGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		NMSDKPlugin.instance.SendGameLog(0x68, 0x64, true, logBuffer_);
	}

	#endregion
	#region 마블로그_영혼석
	//***********************************
	//영혼석 획득 [273-001]
	//***********************************
	public void MarbleLog_SoulStone(CashUseType cashUseType, int rewardCount)
	{
		// Only jewel and gold rewards add keys, using the already-credited convention. Every other
		// type sends the freshly cleared, empty buffer.
		logBuffer_.Clear();
		
		switch(cashUseType)
		{
			case CashUseType.Juwel : {
			logBuffer_.Add("GetCash", rewardCount);
			logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel - rewardCount);
			logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
			} break;
			
			case CashUseType.Gold : {
			logBuffer_.Add("GetPoint_gold", rewardCount);
			logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - rewardCount);
			logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
			} break;
			
			case CashUseType.SpecialPoint	: break;
			case CashUseType.PVPPoint		: break;
			case CashUseType.Friend			: break;
			case CashUseType.NPC			: break;
			case CashUseType.Item			: break;
		}
		
		NMSDKPlugin.instance.SendGameLog(0x69, 0x64, true, logBuffer_);
	}
	#endregion
	#region 길드전 관련
	
	//***********************************
	//길드전 신청
	//***********************************
	public void MarbleLog_GuildBattleApply()
	{
		// Apply, cancel and daily reward logs send the user ID, top stage and guild index read
		// from g_lMyGuildMemberData.
		logBuffer_.Clear();

		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		Add_TopStage(ref logBuffer_);
		Add_GuildIndex();
		NMSDKPlugin.instance.SendGameLog(0x6A, 0x64, true, logBuffer_);
	}

	//***********************************
	//길드전 신청 취소
	//***********************************
	public void MarbleLog_GuildBattleApplyCancel()
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		Add_TopStage(ref logBuffer_);
		Add_GuildIndex();
		NMSDKPlugin.instance.SendGameLog(0x6A, 0x65, true, logBuffer_);
	}
	
	//***********************************
	//길드전 일간 보상
	//***********************************
	public void MarbleLog_GuildBattleReward()
	{
		logBuffer_.Clear();

		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		Add_TopStage(ref logBuffer_);
		Add_GuildIndex();
		NMSDKPlugin.instance.SendGameLog(0x6A, 0x67, true, logBuffer_);
	}
	
	//***********************************
	//판매[우편]
	//***********************************
	public void MarbleLog_GuildPostReceive(int CreateType
			,RecvNpcData npcData
			, int useCash
			, int useGold
			, int useFriendPoint
			, int usePoint_SpecialCoin
			, int useLifeCount
			, int usePVPLife
			, int  useGuildCoin)
	{
		// The "use" arguments are logged as gains. Each "My" value is the current balance minus
		// that gain, and the "Tot" value is the current balance. PVP life is read from slot 5 of
		// g_PVPInfo.
		logBuffer_.Clear();
		
		logBuffer_.Add("GetCash", useCash);
		logBuffer_.Add("MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel - useCash);
		logBuffer_.Add("Tot_MyCash", RecvGlobalValue.g_kRecvUserData.iJuwel);
		
		logBuffer_.Add("GetPoint_gold", useGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold - useGold);
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		
		logBuffer_.Add("GetSpoint", useFriendPoint);
		logBuffer_.Add("MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint - useFriendPoint);
		logBuffer_.Add("Tot_MySpoint", RecvGlobalValue.g_kRecvUserData.iFriendPoint);
		
		logBuffer_.Add("GetPoint_SpecialCoin", usePoint_SpecialCoin);
		logBuffer_.Add("MyPoint_SpecialCoin", RecvGlobalValue.g_kRecvUserData.iSpecialCoin - usePoint_SpecialCoin);
		logBuffer_.Add("Tot_MyPoint_SpecialCoin", RecvGlobalValue.g_kRecvUserData.iSpecialCoin);
		
		logBuffer_.Add("GetLifeCount", useLifeCount);
		logBuffer_.Add("MyLifeCount", RecvGlobalValue.g_kRecvUserData.iLifeCount - useLifeCount);
		logBuffer_.Add("Tot_LifeCount", RecvGlobalValue.g_kRecvUserData.iLifeCount);
		
		logBuffer_.Add("GetPVPLife", usePVPLife);
		logBuffer_.Add("MyPVPLife", RecvGlobalValue.g_PVPInfo[5] - usePVPLife);
		logBuffer_.Add("Tot_MyPoint_PVPLife", RecvGlobalValue.g_PVPInfo[5]);
		
		logBuffer_.Add("GetGuildCoin", useGuildCoin);
		logBuffer_.Add("MyGuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin - useGuildCoin);
		logBuffer_.Add("Tot_MyPoint_GuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin);
		
		// Without card data the three NPC keys are filled with -1, so the event always has the
		// same key set.
		if(npcData != null)
        {
            {
		        logBuffer_.Add("NpcIdx", npcData.iResID);
			    logBuffer_.Add("NpcGrade", NPCUtil.GetGradeFromTableID(npcData.iResID));
			    logBuffer_.Add("NpcSkillIdx", npcData.iEquipSkillID);
		    }
        }
		else{
			logBuffer_.Add("NpcIdx", -1);
			logBuffer_.Add("NpcGrade", -1);
			logBuffer_.Add("NpcSkillIdx", -1);
		}
		
		
		logBuffer_.Add("CreateType", CreateType);
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		NMSDKPlugin.instance.SendGameLog(0x9, 0x3, true, logBuffer_);
		
		// NPC 획득 로그
		if(npcData != null)
        {
			// Runs after the post log is sent, because MarbleLog_NpcTake clears the shared buffer.
			// The CreateType is reused as the take source.
			MarbleLog_NpcTake(npcData, CreateType);
		}
	}
	
	//***********************************
	//길드전 일간 보상[우편]
	//***********************************
	public void 
GuildBattleSeasonReward()
	{
		// Same shape as the daily reward log, sent with its own event code.
		logBuffer_.Clear();
		
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		Add_TopStage(ref logBuffer_);
		Add_GuildIndex();
		NMSDKPlugin.instance.SendGameLog(0x6A, 0x68, true, logBuffer_);
	}
	#endregion
	#region 마블로그_길드(신규)
	//***********************************
	//고성 길드-출근
	//***********************************
	public void MarbleLog_GuildAttendCheck()
	{
		// Here the top stage and guild index are added before the user ID. The order is free
		// because the keys are distinct.
		logBuffer_.Clear();

		Add_TopStage(ref logBuffer_);
		Add_GuildIndex();
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		NMSDKPlugin.instance.SendGameLog(0x6B, 0x01, true, logBuffer_);
	}
	
	//***********************************
	//길드
	//***********************************
	public void MarbleLog_GuildAttendReward(int AddGold, int AddLife)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("GetPoint_gold", AddGold);
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		// Unlike most gain logs, balances here are taken as not yet credited: gold 1000 and
		// AddGold 50 log MyPoint_gold 1000 and Tot_MyPoint_gold 1050.
		logBuffer_.Add("Tot_MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold + AddGold);
		
		logBuffer_.Add("GetPoint_LifeCount", AddLife);
		logBuffer_.Add("MyPoint_LifeCount", RecvGlobalValue.g_kRecvUserData.iLifeCount);
		logBuffer_.Add("Tot_MyPoint_LifeCount", RecvGlobalValue.g_kRecvUserData.iLifeCount + AddLife);
		
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		Add_TopStage(ref logBuffer_);		
		Add_GuildIndex();
		NMSDKPlugin.instance.SendGameLog(0x6B, 0x02, true, logBuffer_);
	}	
	
	//***********************************
	//고성 길드-길드기부
	//***********************************
	public void MarbleLog_GuildDonation(int TotGold, int TotCoin, int TotMoney)
	{
		// Skipped when the user has no guild data, because guild_money is read below.
		if(RecvGlobalValue.g_fUserGuildData == null)
			return;
		
		logBuffer_.Clear();
		
		logBuffer_.Add("MyPoint_gold", RecvGlobalValue.g_kRecvUserData.iGold);
		// TotGold is the balance after donating, so UsePoint_gold is the current gold minus
		// TotGold: 5000 and 4000 give 1000. Coin and money gains are the totals minus the current
		// values.
		logBuffer_.Add("UsePoint_gold", -(TotGold - RecvGlobalValue.g_kRecvUserData.iGold));
		logBuffer_.Add("Tot_MyPoint_gold", TotGold);
		
		logBuffer_.Add("MyPoint_GuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin);
		logBuffer_.Add("GetPoint_GuildCoin", TotCoin - RecvGlobalValue.g_kRecvUserData.iGuildCoin);
		logBuffer_.Add("Tot_MyPoint_GuildCoin", TotCoin);
		
		logBuffer_.Add("MyPoint_GuildMoney", RecvGlobalValue.g_fUserGuildData.guild_money);
		logBuffer_.Add("GetPoint_GuildMoney", TotMoney - RecvGlobalValue.g_fUserGuildData.guild_money);
		logBuffer_.Add("Tot_MyPoint_GuildMoney", TotMoney);
		
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		
		Add_TopStage(ref logBuffer_);		
		Add_GuildIndex();
		NMSDKPlugin.instance.SendGameLog(0x6C, 0x01, true, logBuffer_);
	}
	
	//***********************************
	//고성 길드-길드버프레벨업
	//***********************************
	public void MarbleLog_GuildBuffLevelUp(GuildEnum.GrildBuffType GuildBuffType)
	{
		logBuffer_.Clear();
		
		logBuffer_.Add("GuildBuffType", (int)GuildBuffType);
		RecvGuildBuffData kInfo = RecvGlobalValue.g_RecvGuildBuffData;
		int iBeforeLevel = 0;
		
		// The level is taken from the field matching the buff type, and the new level is logged as
		// that plus one. An unlisted type logs 1. g_RecvGuildBuffData must be set for any listed
		// type.
		switch(GuildBuffType)
		{
			case GuildEnum.GrildBuffType.Gold : iBeforeLevel = kInfo.guild_buff_gold_level; break;
			case GuildEnum.GrildBuffType.Exp : iBeforeLevel = kInfo.guild_buff_exp_level; break;
			case GuildEnum.GrildBuffType.NcpProbability : iBeforeLevel = kInfo.guild_buff_npc_level; break;
			case GuildEnum.GrildBuffType.EquipmentProbability : iBeforeLevel = kInfo.guild_buff_item_level; break;
		}
		
		logBuffer_.Add("GuildBuffLeve", iBeforeLevel + 1);
		
		Add_TopStage(ref logBuffer_);		
		Add_GuildIndex();
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		NMSDKPlugin.instance.SendGameLog(0x6D, 0x01, true, logBuffer_);
	}
	
	//***********************************
	//고성 길드-길드버프초기화
	//***********************************
	public void MarbleLog_GuildBuffInit(int TotMoney)
	{
		if(RecvGlobalValue.g_fUserGuildData == null)
			return;
		
		logBuffer_.Clear();
		
		// Logs the given total minus the guild's current money, then the current money, then the
		// total.
		logBuffer_.Add("UsePoint_GuildMoney", TotMoney - RecvGlobalValue.g_fUserGuildData.guild_money);
		logBuffer_.Add("MyPoint_GuildMoney", RecvGlobalValue.g_fUserGuildData.guild_money);
		logBuffer_.Add("Tot_MyPoint_GuildMoney", TotMoney);
		
		Add_TopStage(ref logBuffer_);
		Add_GuildIndex();
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		NMSDKPlugin.instance.SendGameLog(0x6D, 0x02, true, logBuffer_);
	}
	
	/// <summary>
	/// Reads the guild sequence from g_lMyGuildMemberData, which must be set whenever a guild event
	/// uses this helper.
	/// </summary>
	private void Add_GuildIndex()
	{
		logBuffer_.Add("GuildIdx", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq);
	}
	
	//***********************************
	//고성 길드-길드상점구매
	//***********************************
	public void MarbleLog_GuildShopBuy(int TotGuildCoin, int TotGuildMoney, GuildEnum.GuildShopPackageType eGuildShopPackageType)
	{
		if(RecvGlobalValue.g_fUserGuildData == null)
			return;

		logBuffer_.Clear();

		// Totals are the balances after buying, and "My" values are the current balances before
		// it: coins 500 and TotGuildCoin 300 give UsePoint_GuildCoin 200. Guild money follows the
		// same rule.
		logBuffer_.Add("UsePoint_GuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin - TotGuildCoin);
		logBuffer_.Add("MyPoint_GuildCoin", RecvGlobalValue.g_kRecvUserData.iGuildCoin);	// 진짜 구매하기 전값이구나.
		logBuffer_.Add("Tot_MyPoint_GuildCoin", TotGuildCoin);
		
		logBuffer_.Add("UsePoint_GuildMoney", RecvGlobalValue.g_fUserGuildData.guild_money - TotGuildMoney);
		logBuffer_.Add("MyPoint_GuildMoney", RecvGlobalValue.g_fUserGuildData.guild_money);
		logBuffer_.Add("Tot_MyPoint_GuildMoney", TotGuildMoney);
		
		logBuffer_.Add("GuildShopPackageType", (int)eGuildShopPackageType);
		Add_TopStage(ref logBuffer_);		
		Add_GuildIndex();
		logBuffer_.Add("UserID", RecvGlobalValue.g_iUserID);
		NMSDKPlugin.instance.SendGameLog(0x6E, 0x01, true, logBuffer_);
	}
	#endregion
}
