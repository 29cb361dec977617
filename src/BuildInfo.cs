/*
 * Reads seven build settings from an XML text resource into a BuildInfo object, and falls back to
 * the field initializers when nothing loads. The BuildInfo constructor drives a
 * PerformBuildInfoLoader. Its Load tries the BuildInfo resource first, then BuildInfoLocal, and
 * copies the attributes of the data element, in document order, into a seven-slot string array.
 * GetValue indexes that array by the numeric value of eBuildInfoKey, so the attribute order in the
 * XML must match the key order. ConfirmLoad's log labels show that order as file version, CDN info
 * URL, game server domain, IAP application ID and then the three flags. ConfirmLoad fills a
 * separate array only to log the values.
 */
using System;
using System.Xml;
using UnityEngine;

public class BuildInfo
{
    ///////////////////////////////////// BuildInfo /////////////////////////////////////

    public string FileVersion = "GP.1.02.000.054321";
    public string CDNInfoURL = "http://monarchrpg.img.cdn.gamepublisher.example/monarchrpg/Android/CDNInfo_Real_2_0_BIZ.xml";
    public string GameServerDomain = "http://203.0.113.53:8088/";
    public string IAPApplicationID = "YOUR_TSTORE_APP_ID";
    public bool UsingGameServerDomainCDN = true;
    public bool UsingBundle = true;
    public bool UsingSceneBundle = true;

	/// <summary>
	/// Calls loader.Load once; after that GetValue reads the cached array and does not reload. If
	/// the load fails, every field keeps its initializer value.
	/// </summary>
	public BuildInfo( PerformBuildInfoLoader loader )
	{
        if(loader.Load())
        {
            FileVersion = loader.GetValue(eBuildInfoKey.FileVersion);
            CDNInfoURL = loader.GetValue(eBuildInfoKey.CDNInfoURL);
            GameServerDomain = loader.GetValue(eBuildInfoKey.GameServerDomain);
            IAPApplicationID = loader.GetValue(eBuildInfoKey.IAPApplicationID);
            // The three flags become true only for the exact lowercase text "true"; "True" or "1"
            // reads as false.
            UsingGameServerDomainCDN = loader.GetBoolValue(eBuildInfoKey.UsingGameServerDomainCDN);
            UsingBundle = loader.GetBoolValue(eBuildInfoKey.UsingBundle);
            UsingSceneBundle = loader.GetBoolValue(eBuildInfoKey.UsingSceneBundle);
        }
        else
        {
            Debug.LogError("Do not load BuildInfo.xml -> set default");

      		return;
        }	
    }

	///////////////////////////////////// static /////////////////////////////////////

    public static string Path
    {
        get {    return "LocalString/BuildInfo";         }
    }

    public static string PathLocal
    {
        get { return "LocalString/BuildInfoLocal";  }
    }

    /// <summary>
    /// True when IAPApplicationID still equals the field's initializer text, either because the
    /// load failed or because the XML holds that same text.
    /// </summary>
    public bool IsTStore()
    {
        return IAPApplicationID == "YOUR_TSTORE_APP_ID";
    }
    
}

public class PerformBuildInfoLoader
{
    string[] buildInfoList;
    string[] buildInfoListConfirm;

    /// <summary>
    /// Loads on first use when no array exists yet; if that load fails the result is an empty
    /// string, and GetBoolValue then gives false.
    /// </summary>
    public string GetValue( eBuildInfoKey eBuildInfoKey_ )
    {
        if ( null == buildInfoList && !Load() )
            return string.Empty;

        // A slot that no loaded file filled holds null, because attributes past the last one
        // present are never written.
        return buildInfoList[(int)eBuildInfoKey_];
    }

    public bool GetBoolValue( eBuildInfoKey eBuildInfoKey_ )
    {
        return ( GetValue( eBuildInfoKey_ ) == "true" );
    }

    /// <summary>
    /// The main file is accepted only when its first value is non-empty; otherwise the local file
    /// is tried and accepted even if its first value is empty. Both loads write into the same array
    /// from slot zero, so when the local file has fewer attributes, its trailing slots keep what
    /// the main file wrote.
    /// </summary>
    public bool Load()    
    {        
        if ( Load_( BuildInfo.Path ) )
        {
            string s = buildInfoList[0];
            if (string.IsNullOrEmpty(s) == false)
            {
                MGDebug.Log(eLogType.BuildInfo, BuildInfo.Path + " load success : " + buildInfoList.ToString() );
                return true;
            }
        }

        if ( Load_( BuildInfo.PathLocal ) )
        {
            MGDebug.Log( eLogType.BuildInfo, BuildInfo.PathLocal + " load success : " + buildInfoList.ToString() );
            return true;
        }

        MGDebug.LogError( eLogType.BuildInfo, " load fail " + BuildInfo.Path + ", " + BuildInfo.PathLocal );
        return false;
    }
    
    /// <summary>
    /// Writes only to buildInfoListConfirm, never to buildInfoList, so calling it does not change
    /// what GetValue returns.
    /// </summary>
    public void ConfirmLoad()    
    {
        if (Load_(BuildInfo.Path, true))
        {
            string confirmVersion = buildInfoListConfirm[0];
            if (string.IsNullOrEmpty(confirmVersion) == false)
            {
                s.dbg(s.LogType.BuildInfo, BuildInfo.Path + " load success");
                s.dbg(s.LogType.BuildInfo, "FileVersion : " + buildInfoListConfirm[0].ToString());
                s.dbg(s.LogType.BuildInfo, "CDNInfoURL : " + buildInfoListConfirm[1].ToString());
                s.dbg(s.LogType.BuildInfo, "GameServerDomain : " + buildInfoListConfirm[2].ToString());
                s.dbg(s.LogType.BuildInfo, "IAPApplicationID : " + buildInfoListConfirm[3].ToString());
                s.dbg(s.LogType.BuildInfo, "UsingGameServerDomainCDN : " + buildInfoListConfirm[4].ToString());
                s.dbg(s.LogType.BuildInfo, "UsingBundle : " + buildInfoListConfirm[5].ToString());
                s.dbg(s.LogType.BuildInfo, "UsingSceneBundle : " + buildInfoListConfirm[6].ToString());
                return;
            }
        }

        if (Load_(BuildInfo.PathLocal, true))
        {
            s.dbg(s.LogType.BuildInfo, BuildInfo.PathLocal + " load success");
            s.dbg(s.LogType.BuildInfo, "FileVersion : " + buildInfoListConfirm[0].ToString());
            s.dbg(s.LogType.BuildInfo, "CDNInfoURL : " + buildInfoListConfirm[1].ToString());
            s.dbg(s.LogType.BuildInfo, "GameServerDomain : " + buildInfoListConfirm[2].ToString());
            s.dbg(s.LogType.BuildInfo, "IAPApplicationID : " + buildInfoListConfirm[3].ToString());
            s.dbg(s.LogType.BuildInfo, "UsingGameServerDomainCDN : " + buildInfoListConfirm[4].ToString());
            s.dbg(s.LogType.BuildInfo, "UsingBundle : " + buildInfoListConfirm[5].ToString());
            s.dbg(s.LogType.BuildInfo, "UsingSceneBundle : " + buildInfoListConfirm[6].ToString());
            return;
        }

        Debug.LogError("ConfirmLoad()  BuildInfo.Path : " + BuildInfo.Path + 
                       ",    BuildInfo.PathLocal : " + BuildInfo.PathLocal);
    }

    bool Load_(string xmlPath, bool bConfirm = false)
    {
        // Passing true sends LoadTable down the plain resource load, so this class never takes the
        // bundle branch there.
        XmlAttributeCollection attrList = LoadTable(xmlPath, true);
        if ( attrList == null )
        {
            Debug.LogError("Load Fail : " + xmlPath + ".xml");
            return false;
        }

        if (bConfirm)
        {
            // The array is created once and reused, so a later load overwrites only as many slots
            // as it has attributes.
            if (null == buildInfoListConfirm)
                buildInfoListConfirm = new string[7];

            int iconfirm = 0;
            foreach ( XmlAttribute attr in attrList )
            {
                string str = attr.Value;
                // Carriage returns and line feeds inside a value are removed; for example
                // "true\r\n" becomes "true", so GetBoolValue matches it.
                str = str.Replace("\r", string.Empty);
                str = str.Replace("\n", string.Empty);

                buildInfoListConfirm[iconfirm++] = str;

                // Attributes beyond the seventh are ignored.
                if ( 7 <= iconfirm )      break;
            }
        }
        else
        {
            if (null == buildInfoList)
                buildInfoList = new string[7];

            int i = 0;
            foreach ( XmlAttribute attr in attrList )
            {
                string str = attr.Value;
                str = str.Replace("\r", string.Empty);
                str = str.Replace("\n", string.Empty);

                buildInfoList[i++] = str;

                if ( 7 <= i )
                    break;
            }
        }

        return true;
    }

    XmlAttributeCollection LoadTable(string path, bool bLocalFile = false)
    {
        TextAsset textAsset = null;

        if (false == bLocalFile)
        {
            if (false == GlobalVersionDefine.g_bIsUseBundle)
            {
                textAsset = ResourceManager.Load<TextAsset>(path);
            }
            else
            {
                // In the bundle branch the second path segment is the asset name:
                // "LocalString/BuildInfo" loads "BuildInfo" from the "String" bundle. A path
                // without '/' makes split[1] throw IndexOutOfRangeException.
                char[] splitChar = { '/' };
                string[] split = path.Split(splitChar);
                
                textAsset = ResourceManager.LoadFromBundle<TextAsset>("String", split[1]);
            }
        }
        else
        {
            textAsset = ResourceManager.Load<TextAsset>(path);
        }

        if (textAsset == null)
            return null;

		XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the text are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml( textAsset.text );

        // Expects the data element to be the second top-level node, as after an XML declaration;
        // the values are that element's attributes.
        XmlNode root = xmlDoc.FirstChild;
        XmlNode node = root.NextSibling;

        return node.Attributes;
    }
}
