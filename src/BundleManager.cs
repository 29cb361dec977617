/*
 * Downloads, checks, unpacks and loads Unity asset bundles described by three remote XML version
 * lists (first, scene and bundle). For each list entry, the saved PlayerPrefs version and the size
 * of the files in the patch folder decide whether the bundle must be fetched. Fetched bytes go to
 * the Decompressor, which writes a .unity3d file; it is verified by size and then recorded in
 * sceneList or bundleList, or loaded into firstMap or commonAssetbundleMap. The download loops
 * share static flags with the message-box callbacks, which pause a loop, retry the same file or
 * abort and restart. MakeFilePath reads the patchPath field directly, so PatchPathInit must run
 * before any file check for paths to land in the platform folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;

/// <summary>
/// Every member is static, so all maps, lists, flags and counters are process-wide and shared by
/// every coroutine started from here.
/// </summary>
public class BundleManager : MonoBehaviour 
{	
	/// <summary>
	/// Selects which on-disk name MakeFilePath builds: Compress for the downloaded .Rentevex
	/// archive, Decompress for the unpacked .unity3d bundle.
	/// </summary>
	private enum		ExtensionType
	{
		Compress =0,
		Decompress,
	}

	public static bool patchAccpet = false;
	/// <summary>
	/// CheckDownSize resets this and the next two totals to zero and then refills them; they are
	/// not updated while downloads run.
	/// </summary>
	public static int g_iNeedDownLoadCount = 0;
	public static long g_iNeedDownLoadSize = 0;
	public static long g_iNeedPatchSize = 0;
	/// <summary>
	/// Highest Index attribute seen so far; only UpdatingNowFileIdx raises it, and
	/// DownloadFirstBundle resets it to zero.
	/// </summary>
	public static int g_iNowFileIndex = 0;
	
	/// <summary>
	/// Maps an inner scene name to the upper-cased bundle that holds it. DownloadAllScene fills it,
	/// and when two entries list the same inner scene, the later one wins.
	/// </summary>
	static Dictionary<string, string> sceneAssetBundleMappingList = new Dictionary<string, string>();
	/// <summary>
	/// Bundles from the first list, kept loaded. DownloadFirstBundle does not finish until every
	/// value here is non-null.
	/// </summary>
	static Dictionary<string, AssetBundle> firstMap = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Keys mark the bundles that stay resident. In this file only PatchPathInit adds a key
	/// ("OVERLAP"); everything else checks ContainsKey and only refreshes the value of an existing
	/// key.
	/// </summary>
	static Dictionary<string, AssetBundle> commonAssetbundleMap = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Upper-cased names of scene bundles that are verified on disk. These are the numerator of the
	/// scene progress, and the scene loaders require membership here.
	/// </summary>
	static List<string> sceneList = new List<string>();
	/// <summary>
	/// Upper-cased names of object bundles verified on disk, used as the numerator of
	/// GetAllBundleLoadingProess.
	/// </summary>
	static List<string> bundleList = new List<string>();

	/// <summary>
	/// Prefix shared by the three version-list URLs and by every file URL that MakeUrl builds.
	/// </summary>
	public static string m_strStartURL = "http://cdn.example/goh/dev/";

	/// <summary>
	/// The initial values point at the Android folder; UpdateURL rewrites all three.
	/// </summary>
	public static string m_strFirstPatchNote	= m_strStartURL + "Android/FirstVersionInfo.xml";
	public static string m_strScenePatchNote	= m_strStartURL + "Android/SceneVersionInfo.xml";
	public static string m_strBundlePatchNote	= m_strStartURL + "Android/BundleVersionInfo.xml";

	/// <summary>
	/// The request currently in flight. Each exit path of the download loops sets it back to null
	/// after disposing the request.
	/// </summary>
	public static WWW m_kNowLoadingWWW = null;

	private static string	m_strLoadingScene;

	/// <summary>
	/// Progress denominators. They start at 1 so division works before CheckDownSize runs;
	/// CheckDownSize then sets each one to its list's entry count.
	/// </summary>
	private static int m_iMaxSceneFileCount = 1;
	private static int m_iMaxBundleFileCount = 1;
	
	/// <summary>
	/// Set at the start of each download to the file being fetched.
	/// </summary>
	public static string m_strNowLoadingFile;

#region All_Bundle_Download_And_Decompress_Download_Logic

	/// <summary>
	/// The value "/Patch" marks the path as not yet initialised; PatchPathInit replaces it with an
	/// absolute folder that ends in "/Patch/".
	/// </summary>
	private static string patchPath = "/Patch";
	public static string PatchPath
	{
		get 
		{
			// The first read has side effects: PatchPathInit clears the Unity cache, creates the
			// folder and may load the OVERLAP bundle.
			if( patchPath == "/Patch" ) PatchPathInit();
			return patchPath;
		}
	}

	/// <summary>
	/// Chooses the IOS folder on iPhone and the Android folder on every other platform. It appends
	/// "?p=" plus the current millisecond (0–999), so successive calls usually produce different
	/// URLs.
	/// </summary>
	public static void UpdateURL()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) 
		{
			m_strFirstPatchNote	= m_strStartURL + "IOS/FirstVersionInfo.xml" + "?p=" + System.DateTime.Now.Millisecond;
			m_strScenePatchNote	= m_strStartURL + "IOS/SceneVersionInfo.xml" + "?p=" + System.DateTime.Now.Millisecond;
			m_strBundlePatchNote = m_strStartURL + "IOS/BundleVersionInfo.xml" + "?p=" + System.DateTime.Now.Millisecond;
		}
		else 
		{
			m_strFirstPatchNote	= m_strStartURL + "Android/FirstVersionInfo.xml" + "?p=" + System.DateTime.Now.Millisecond;
			m_strScenePatchNote	= m_strStartURL + "Android/SceneVersionInfo.xml" + "?p=" + System.DateTime.Now.Millisecond;
			m_strBundlePatchNote = m_strStartURL + "Android/BundleVersionInfo.xml" + "?p=" + System.DateTime.Now.Millisecond;
		}
	}

	/// <summary>
	/// Walks the scene list and then the bundle list, each only when its GlobalVersionDefine flag
	/// is set, and sums what still has to be unpacked and downloaded. Example: an entry with Size
	/// 500 and CompressSize 200 has no .unity3d file and no .Rentevex file; patch size grows by
	/// 500, download size by 200, and the count by 1. A fetch error ends the coroutine early, which
	/// leaves the totals partly filled.
	/// </summary>
	public static IEnumerator CheckDownSize()
	{
		g_iNeedDownLoadCount = 0;
		g_iNeedDownLoadSize = 0;
		g_iNeedPatchSize = 0;
		int iBundleLastIndex = 0;
		if( GlobalVersionDefine.g_bIsUseSceneBundle == true )
		{
			WWW wwwPathNoteScene        = new WWW(m_strScenePatchNote);

			yield return wwwPathNoteScene;
			if (wwwPathNoteScene.error != null )
			{
				yield break;
			}

			XmlDocument docScene        = new XmlDocument();

			docScene.LoadXml(wwwPathNoteScene.text);

			// Assumes the document's first child is the XML declaration and the second is the root
			// element; the entries are the children of the root.
			XmlNodeList nodeListScene   = docScene.FirstChild.NextSibling.ChildNodes;
			m_iMaxSceneFileCount = 0;
			foreach (XmlNode node in nodeListScene)
			{
				XmlAttributeCollection attCollection    = node.Attributes;

				string fileName = attCollection["SceneName"].Value;
				// Names are upper-cased here and in every other method, so PlayerPrefs keys, file
				// names and map keys agree.
				fileName = fileName.ToUpper();
				int localVersion = PlayerPrefs.GetInt(fileName);
				int patchVersion = Convert.ToInt32(attCollection["Version"].Value);
				int downloadSize = Convert.ToInt32(attCollection["CompressSize"].Value);
				int patchSize = Convert.ToInt32(attCollection["Size"].Value);

				// A download is counted only when unpacking is also needed. A valid, current
				// .unity3d file makes the archive's state irrelevant.
				if( IsNeedDecompress(null, patchVersion, fileName, patchSize) == true )
				{
					g_iNeedPatchSize += patchSize;

					if( IsNeedDownload(null, patchVersion, fileName, downloadSize) == true )
					{
						g_iNeedDownLoadCount++;
						g_iNeedDownLoadSize += downloadSize;
					}
				}

				// Tracks the highest Index across both lists. It feeds m_iMaxAllBundleCount, while
				// GetLastIdxOfDownloadList gives the per-list maximum.
				int iBundleIndex = Convert.ToInt32(attCollection["Index"].Value);
				if( iBundleLastIndex < iBundleIndex )
				{
					iBundleLastIndex = iBundleIndex;
				}
				m_iMaxSceneFileCount++;
			}

			int sceneLastIndex = GetLastIdxOfDownloadList(nodeListScene, "Index");
			// Only raises the stored scene index and never lowers it, so a shorter list does not
			// shrink the earlier value.
			if( LoadingCharSelectScene.kInst.m_iSceneBundleLastIndex < sceneLastIndex )
			{
				LoadingCharSelectScene.kInst.m_iSceneBundleLastIndex = sceneLastIndex;
			}
		}
		
		if( GlobalVersionDefine.g_bIsUseBundle == true )
		{
			WWW wwwPathNoteBundle       = new WWW(m_strBundlePatchNote);

			yield return wwwPathNoteBundle;
			if (wwwPathNoteBundle.error != null )
			{
				yield break;
			}

			XmlDocument docBundle       = new XmlDocument();

			docBundle.LoadXml(wwwPathNoteBundle.text);		

			XmlNodeList nodeListBundle  = docBundle.FirstChild.NextSibling.ChildNodes;
			m_iMaxBundleFileCount = 0;
			foreach (XmlNode node in nodeListBundle)
			{
				XmlAttributeCollection attCollection = node.Attributes;
				string fileName = attCollection["FileName"].Value;
				fileName = fileName.ToUpper();
				int localVersion = PlayerPrefs.GetInt(fileName);
				int patchVersion = Convert.ToInt32(attCollection["Version"].Value);
				int downloadSize = Convert.ToInt32(attCollection["CompressSize"].Value);
				int patchSize = Convert.ToInt32(attCollection["Size"].Value);

				if( IsNeedDecompress(null, patchVersion, fileName, patchSize) == true )
				{
					g_iNeedPatchSize += patchSize;

					if( IsNeedDownload(null, patchVersion, fileName, downloadSize) == true )
					{
						g_iNeedDownLoadCount++;
						g_iNeedDownLoadSize += downloadSize;
					}
				}

				int iBundleIndex = Convert.ToInt32(attCollection["Index"].Value);
				if( iBundleLastIndex < iBundleIndex )
				{
					iBundleLastIndex = iBundleIndex;
				} 
				m_iMaxBundleFileCount++;
			}

			int bundleLastIndex = GetLastIdxOfDownloadList(nodeListBundle, "Index");
			if( LoadingCharSelectScene.kInst.m_iObjectBundleLastIndex < bundleLastIndex )
			{
				LoadingCharSelectScene.kInst.m_iObjectBundleLastIndex = bundleLastIndex;
			}
		}
		// This is the highest Index over both lists, not the sum of their entry counts. It stays 0
		// when both flags are off.
		LoadingCharSelectScene.kInst.m_iMaxAllBundleCount = iBundleLastIndex;
		yield return null;
	}

	/// <summary>
	/// Plain concatenation. After initialisation, "ABC" becomes patchPath + "ABC.Rentevex" or
	/// patchPath + "ABC.unity3d". The empty return cannot be reached with the enum's two members.
	/// </summary>
	static string MakeFilePath(string fileName, ExtensionType ext)
	{
		if (ext == ExtensionType.Compress)
		{
			return EnsureInsidePatchPath(patchPath + fileName + ".Rentevex");
		}
		else if (ext == ExtensionType.Decompress)
		{
			return EnsureInsidePatchPath(patchPath + fileName + ".unity3d");
		}
		return string.Empty;
	}

	/// <summary>
	/// Normalises both paths. It throws ArgumentException when the file does not resolve to a
	/// location under the base folder, or when a "..", wrapped in directory separators, is still
	/// present. It returns the path as given, not the normalised one.
	/// </summary>
	private static string EnsureInsidePatchPath(string path)
	{
		string fullBase = Path.GetFullPath(patchPath);
		string fullPath = Path.GetFullPath(path);
		if (fullPath.StartsWith(fullBase, StringComparison.Ordinal) == false
			|| fullPath.IndexOf(Path.DirectorySeparatorChar + ".." + Path.DirectorySeparatorChar, StringComparison.Ordinal) >= 0)
		{
			throw new ArgumentException("File path is outside of the patch folder: " + path);
		}
		return path;
	}

	/// <summary>
	/// Example: file ABC with URL attribute "Android" gives m_strStartURL + "Android/ABC.Rentevex".
	/// The platform folder comes from the list entry, not from the running platform.
	/// </summary>
	static string MakeUrl(string fileName, string platformType)
	{    
		string url = m_strStartURL;
		url += platformType;
		url += "/";
		url += fileName;
		url += ".Rentevex";

		return url;
	}

	/// <summary>
	/// Returns true when the archive is missing, when its length differs from CompressSize, or when
	/// the version stored under name + "_Compress" (0 if absent) is lower. Example: stored 3 and
	/// patch 4 gives true even if the file is intact.
	/// </summary>
	static bool IsNeedDownload(PatchInfo patchInfo, int patchVersion, string targetFile, int downloadSize)
	{
		int saveVersion = PlayerPrefs.GetInt(targetFile + "_Compress", 0);

		string compressPath = MakeFilePath(targetFile, ExtensionType.Compress);
		FileInfo compressInfo = new FileInfo(compressPath);
		if (compressInfo.Exists == false || compressInfo.Length != downloadSize)
		{
			return true;
		}

		if (saveVersion < patchVersion)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same test applied to the unpacked .unity3d file and the bare-name key. That key is written
	/// only after an unpacked file has passed the size check, so a failed unpack keeps this
	/// returning true.
	/// </summary>
	static bool IsNeedDecompress(PatchInfo patchInfo, int patchVersion, string targetFile, int patchSize)
	{
		int saveVersion = PlayerPrefs.GetInt(targetFile, 0);

		string decompressPath = MakeFilePath(targetFile, ExtensionType.Decompress);

		FileInfo decompressInfo = new FileInfo(decompressPath);
		if (decompressInfo.Exists == false || decompressInfo.Length != patchSize)
		{
			return true;
		}

		if (saveVersion < patchVersion)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the largest value of the named attribute, or 0 for an empty list or all non-positive
	/// values. A missing attribute ends in a NullReferenceException when .Value is read.
	/// </summary>
	static int GetLastIdxOfDownloadList(XmlNodeList nodeList, string attrName)
	{
		int lastIndex = 0;

		foreach (XmlNode node in nodeList)
		{
			XmlAttributeCollection attCollection = node.Attributes;
			XmlAttribute attrIndex = attCollection[attrName];

			int tmpIndex = Convert.ToInt32(attrIndex.Value);
			if( lastIndex < tmpIndex )
			{
				lastIndex = tmpIndex;
			} 
		}
		return lastIndex;
	}

	/// <summary>
	/// The index only moves forward. Example: with the current value 5, attribute 3 leaves it at 5
	/// and attribute 7 sets it to 7. A null attribute changes nothing.
	/// </summary>
	private static void UpdatingNowFileIdx(XmlAttribute attrIndex)
	{
		if( attrIndex != null )
		{
			int iAttrIndex = Convert.ToInt32(attrIndex.Value);
			// 현재 읽어 온 파일의 뒤에 있는 파일인경우만 업데이트 한다.
			if( iAttrIndex < g_iNowFileIndex )
			{
				return;
			}
			g_iNowFileIndex = iAttrIndex;
		}
	}

	/// <summary>
	/// Clears the Unity cache, picks a writable folder per platform and creates it. It also makes
	/// sure the OVERLAP key exists in the common map.
	/// </summary>
	public static void PatchPathInit()
	{
		Caching.CleanCache();

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			patchPath = Application.temporaryCachePath + "/Patch/";
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			patchPath = Application.persistentDataPath + "/Patch/";
		}
		else
		{
			 patchPath = Application.dataPath + "/../Patch/";
		}
		
		if (Directory.Exists(patchPath) == false)
		{
			Directory.CreateDirectory(patchPath);
		}
		
		if (commonAssetbundleMap.Count <= 0)
		{
			commonAssetbundleMap.Add("OVERLAP", null);
		}
		
		// When gOverlapBundleReload is false, OVERLAP is kept resident and reloaded here;
		// Unload(false) releases the old bundle but keeps objects already loaded from it. When the
		// flag is true the entry stays null, and the loaders open it temporarily on each call.
		if( !LocalVersion.gOverlapBundleReload )
		{
			if (commonAssetbundleMap["OVERLAP"] != null)
			{
				commonAssetbundleMap["OVERLAP"].Unload(false);
				commonAssetbundleMap["OVERLAP"] = null;
			}
			commonAssetbundleMap["OVERLAP"] = LoadAssetBundleByFile("OVERLAP");
		}
	}

#region firstDownload
	/// <summary>
	/// Invoked once a download pass has gone through its whole list.
	/// </summary>
	public delegate void DownloadFinishCall();

	/// <summary>
	/// Per upper-cased file name step state, shared by every pass. GetDecompressProgress counts its
	/// Done entries, and CleanCacheAndRestart empties it.
	/// </summary>
	static Dictionary<string, PatchInfo> patchInfoList = new Dictionary<string, PatchInfo>();

	/// <summary>
	/// The first entry of the list supplies BundleVersion and the second is a cache-clean record.
	/// Every later entry is a bundle that is unpacked if needed and loaded into firstMap.
	/// </summary>
	public static IEnumerator DownloadFirstBundle(DownloadFinishCall callFunc)
	{
		Caching.CleanCache();
		while (Caching.ready == false)
		{
			yield return null;
		}
		
		g_iNowFileIndex = 0;

		// Read before the list is parsed, so the comparison below uses the previously stored value
		// (0 if none).
		int iCleanVersion = PlayerPrefs.GetInt("CacheClean");

		WWW wwwPathNote = new WWW(m_strFirstPatchNote);
		yield return wwwPathNote;
		// A missing list ends the pass with the restart dialog; callFunc is never invoked.
		if(wwwPathNote.error != null )
		{
			s.err(s.LogType.BundleVersion, "wwwPathNote.error : " + wwwPathNote.error);
			GameFramework.Instance.SDK_Warring(wwwPathNote.error);
			LoadingSceneManager.kInst.m_bFontDownloadError = true;
			wwwPathNote.Dispose();
			wwwPathNote = null;
			BundleDownloadRetry(eLocalString.LOCAL_MESSAGE3, "Not found data info");
			yield break;
		}

		s.dbg(s.LogType.BundleVersion, "wwwPathNote.text : " + wwwPathNote.text);

		GameFramework.Instance.SDK_Warring(wwwPathNote.text);

		XmlDocument doc = new XmlDocument();

		doc.LoadXml(wwwPathNote.text);

		XmlNodeList nodeList = doc.FirstChild.NextSibling.ChildNodes;
		int iIndex = 0;

		int downloadCount = 0;

		foreach (XmlNode node in nodeList)
		{
			XmlAttributeCollection attCollection = node.Attributes;
			if (iIndex == 0)
			{
				LocalVersion.BundleVersion = attCollection["BundleVersion"].Value;
				iIndex = iIndex + 1;
			}
			else if (iIndex == 1)
			{
				int iCleanTargetVersion = Convert.ToInt32(attCollection["Version"].Value);
				// Stores the target only when the record is enabled and newer. Example: stored 2
				// and target 3 stores 3; stored 3 and target 3 stores nothing.
				if (attCollection["Enable"].Value == "1" && iCleanVersion < iCleanTargetVersion)
				{
					PlayerPrefs.SetInt("CacheClean", iCleanTargetVersion);
				}
				iIndex = iIndex + 1;
			}
			else
			{
				iIndex = iIndex + 1;

				string fileName = attCollection["FileName"].Value;
				fileName = fileName.ToUpper();
				string platformType = attCollection["URL"].Value;
				string url = MakeUrl(fileName, platformType);
				int patchVersion = Convert.ToInt32(attCollection["Version"].Value);
				int downloadSize = Convert.ToInt32(attCollection["CompressSize"].Value);
				int patchSize = Convert.ToInt32(attCollection["Size"].Value);

				PatchInfo curPatchInfo = new PatchInfo();
				if (patchInfoList.ContainsKey(fileName))
				{
					curPatchInfo = patchInfoList[fileName];
				}
				else
				{
					patchInfoList.Add(fileName, curPatchInfo);
				}

				// Any loaded copy is unloaded first so that its file on disk can be replaced
				// during unpacking.
				if (firstMap.ContainsKey(fileName) && firstMap[fileName] != null)
				{
					firstMap[fileName].Unload(false);
					firstMap[fileName] = null;
					firstMap.Remove(fileName);
				}

				bool isNeedDecompress = IsNeedDecompress(curPatchInfo, patchVersion, fileName, patchSize);

				if (isNeedDecompress == true)
				{
					// Waits for download, unpack and load to complete before moving on, so entries
					// are processed one at a time in list order.
					yield return GameFramework.Instance.patchDecompressor.StartCoroutine(
						DownloadAndDecompressForCaching(curPatchInfo, firstMap, attCollection, url, fileName, true));
					
					yield return null;
				}
				else
				{
					curPatchInfo.isDownloadStep = PatchInfo.DoStep.Done;
					curPatchInfo.isDecompressStep = PatchInfo.DoStep.Done;

					GameFramework.Instance.SDK_Warring("BundleManager::Alreay First Asset Bundle... " + fileName);
					
					// Already current on disk, so the bundle is only opened and stored; there is
					// no network access.
					AssetBundle assetBundle = LoadAssetBundleByFile(fileName);
					if (firstMap.ContainsKey(fileName))
					{
						firstMap[fileName] = assetBundle;
					}
					else
					{
						firstMap.Add(fileName, assetBundle);
					}

					yield return null;
				}

				downloadCount++;
			}
		}
		
		// Polls once a second until the map holds at least as many entries as were processed and
		// none is null. A bundle that fails to load keeps this loop polling, so callFunc runs only
		// when every first bundle is loaded.
		while (true)
		{
			if (downloadCount > firstMap.Count)
			{
				yield return new WaitForSeconds(1);
				continue;
			}
			
			bool isEmptyAssetBundle = false;
			foreach (KeyValuePair<string, AssetBundle> pair in firstMap)
			{
				if (pair.Value == null)
				{
					isEmptyAssetBundle = true;
				}
			}
			
			if (isEmptyAssetBundle)
			{
				yield return new WaitForSeconds(1);
				continue;
			}
			break;
		}


		if (callFunc != null)
		{
			callFunc();		
		}
	}
#endregion firstDownload

#region AllBundleDownload

	/// <summary>
	/// For each object-bundle entry, the decision rests only on the unpacked file; the archive test
	/// in IsNeedDownload is not consulted. Resident common bundles are unloaded before their file
	/// may be rewritten and reloaded afterwards.
	/// </summary>
	public static IEnumerator DownloadAllBundle(DownloadFinishCall callFunc)
	{
		WWW wwwPathNote = new WWW(m_strBundlePatchNote);

		yield return wwwPathNote;
		if (wwwPathNote.error != null )
		{
			BundleDownloadRetry(eLocalString.LOCAL_MESSAGE3, "Not found obj info");
			s.dbg(s.LogType.BundleVersion, "BundleManager::LoadAllBundle(Function exception stop) - wwwPathNote.error == null");
			GameFramework.Instance.SDK_Warring("BundleManager::LoadAllBundle(Function exception stop) - wwwPathNote.error == null");
			yield break;
		}

		XmlDocument doc = new XmlDocument();

		doc.LoadXml(wwwPathNote.text);
		
		XmlNodeList nodeList = doc.FirstChild.NextSibling.ChildNodes;
		
		foreach (XmlNode node in nodeList)
		{
			XmlAttributeCollection attCollection = node.Attributes;
			UpdatingNowFileIdx(attCollection["Index"]);

			string fileName = attCollection["FileName"].Value;
			fileName = fileName.ToUpper();
			string platformType = attCollection["URL"].Value;
			string url = MakeUrl(fileName, platformType);
			int patchVersion = Convert.ToInt32(attCollection["Version"].Value);
			int downloadSize = Convert.ToInt32(attCollection["CompressSize"].Value);
			int patchSize = Convert.ToInt32(attCollection["Size"].Value);

			PatchInfo curPatchInfo = new PatchInfo();
			if (patchInfoList.ContainsKey(fileName))
			{
				curPatchInfo = patchInfoList[fileName];
			}
			else
			{
				patchInfoList.Add(fileName, curPatchInfo);
			}

			bool isNeedDecompress = IsNeedDecompress(curPatchInfo, patchVersion, fileName, patchSize);
			
			// Unloading before the check allows DownloadAndDecompressForFile to delete and rewrite
			// a file that a resident bundle still holds.
			if (commonAssetbundleMap.ContainsKey(fileName) && commonAssetbundleMap[fileName] != null)
			{
				commonAssetbundleMap[fileName].Unload(false);
				commonAssetbundleMap[fileName] = null;
			}

			if (isNeedDecompress == true)
			{
				yield return GameFramework.Instance.patchDecompressor.StartCoroutine(
					DownloadAndDecompressForFile(curPatchInfo, attCollection, bundleList, url, fileName, false));

				yield return null;
			}
			else
			{
				curPatchInfo.isDownloadStep = PatchInfo.DoStep.Done;
				curPatchInfo.isDecompressStep = PatchInfo.DoStep.Done;

				GameFramework.Instance.SDK_Warring("BundleManager::Alreay Resource Asset Bundle... " + fileName);
				
				if (bundleList.Contains(fileName) == false)
				{
					bundleList.Add(fileName);
				}

				// Only keys that already exist in the common map are reloaded, and only while they
				// are kept resident.
				if (!LocalVersion.gOverlapBundleReload
					&&
					commonAssetbundleMap.ContainsKey(fileName)
					&&
					commonAssetbundleMap[fileName] == null)
				{
					commonAssetbundleMap[fileName] = LoadAssetBundleByFile(fileName);
				}

				yield return null;
			}
		}

		// Runs after the last entry, even if an entry's unpack failed and showed the restart
		// dialog.
		if (callFunc != null)
		{
			callFunc();		
		}

		yield return null;
	}
#endregion AllBundleDownload

#region AllSceneDownload
	/// <summary>
	/// Same pattern as DownloadAllBundle for scene bundles. In addition, each entry's child
	/// elements list the scenes the bundle contains, and these are recorded for the scene loaders.
	/// </summary>
	public static IEnumerator DownloadAllScene(DownloadFinishCall callFunc)
	{
		WWW wwwPathNote = new WWW(m_strScenePatchNote);

		yield return wwwPathNote;
		if (wwwPathNote.error != null )
		{
			BundleDownloadRetry(eLocalString.LOCAL_MESSAGE3, "Not found scene info");
			s.dbg(s.LogType.BundleVersion, "BundleManager::LoadAllScene(Function exception stop) - wwwPathNote.error == null");
			GameFramework.Instance.SDK_Warring("BundleManager::LoadAllScene(Function exception stop) - wwwPathNote.error == null");
			yield break;
		}

		XmlDocument doc = new XmlDocument();

		doc.LoadXml(wwwPathNote.text);

		XmlNodeList nodeList = doc.FirstChild.NextSibling.ChildNodes;
		
		foreach (XmlNode node in nodeList)
		{
			XmlAttributeCollection attCollection = node.Attributes;
			string fileName = attCollection["SceneName"].Value;
			fileName = fileName.ToUpper();
			string platformType = attCollection["URL"].Value;
			string url = MakeUrl(fileName, platformType);

			// Scene Name List
			int innerSceneIdx = 0;
			for (; innerSceneIdx < node.ChildNodes.Count; innerSceneIdx++)
			{
				XmlNode InnerData = node.ChildNodes[innerSceneIdx];
				// Children without attributes are skipped; each remaining child must carry an
				// InnerScene attribute.
				if (InnerData.Attributes.Count <= 0)
					continue;
				
				string innerSceneName = InnerData.Attributes["InnerScene"].Value;
				// 2020.04.04 - 씬과 올바른 에셋번들이 매칭되지 않고 있는 버그
				if (sceneAssetBundleMappingList.ContainsKey(innerSceneName))
				{
					sceneAssetBundleMappingList[innerSceneName] = fileName;
				}
				else
				{
					sceneAssetBundleMappingList.Add(innerSceneName, fileName);
				}
			}
			
			// Called after the mapping is filled, in contrast to DownloadAllBundle, which updates
			// the index first.
			UpdatingNowFileIdx(attCollection["Index"]);

			int patchVersion = Convert.ToInt32(attCollection["Version"].Value);
			int downloadSize = Convert.ToInt32(attCollection["CompressSize"].Value);
			int patchSize = Convert.ToInt32(attCollection["Size"].Value);

			PatchInfo curPatchInfo = new PatchInfo();
			if (patchInfoList.ContainsKey(fileName))
			{
				curPatchInfo = patchInfoList[fileName];
			}
			else
			{
				patchInfoList.Add(fileName, curPatchInfo);
			}

			if (commonAssetbundleMap.ContainsKey(fileName) && commonAssetbundleMap[fileName] != null)
			{
				commonAssetbundleMap[fileName].Unload(false);
				commonAssetbundleMap[fileName] = null;
			}

			bool isNeedDecompress = IsNeedDecompress(curPatchInfo, patchVersion, fileName, patchSize);
			if (isNeedDecompress == true)
			{
			yield return GameFramework.Instance.patchDecompressor.StartCoroutine(
					DownloadAndDecompressForFile(curPatchInfo, attCollection, sceneList, url, fileName, false));
				yield return null;
			}
			else
			{
				curPatchInfo.isDownloadStep = PatchInfo.DoStep.Done;
				curPatchInfo.isDecompressStep = PatchInfo.DoStep.Done;

				GameFramework.Instance.SDK_Warring("BundleManager::Alreay Scene Asset Bundle... " + fileName);
				
				if (sceneList.Contains(fileName) == false)
				{
					sceneList.Add(fileName);
				}

				if (!LocalVersion.gOverlapBundleReload
					&&
					commonAssetbundleMap.ContainsKey(fileName)
					&&
					commonAssetbundleMap[fileName] == null)
				{
					commonAssetbundleMap[fileName] = LoadAssetBundleByFile(fileName);
				}

				yield return null;
			}
		}

		if (callFunc != null)
		{
			callFunc();		
		}

		yield return null;
	}
	
#endregion AllSceneDownload



	/// <summary>
	/// Runs the file download and unpack, then opens the result and stores it in the given map. If
	/// the unpack failed, the file is absent, so the stored value is null and DownloadFirstBundle's
	/// wait loop keeps polling. The names go into a throwaway list.
	/// </summary>
	public static IEnumerator DownloadAndDecompressForCaching(
		PatchInfo patchInfo, 
		Dictionary<string, AssetBundle> assetBundleMap,
		XmlAttributeCollection attCollection, 
		string url, 
		string fileName,
		bool restart)
	{
		List<string> tempList = new List<string>();
		yield return GameFramework.Instance.PatchDecompressor.StartCoroutine(DownloadAndDecompressForFile(patchInfo, attCollection, tempList, url, fileName, restart));

		AssetBundle assetBundle = LoadAssetBundleByFile(fileName);
		if (assetBundleMap.ContainsKey(fileName))
		{
			assetBundleMap[fileName] = assetBundle;
		}
		else
		{
			assetBundleMap.Add(fileName, assetBundle);
		}
	}

	/// <summary>
	/// Fetches the archive into memory, checks its length against CompressSize, unpacks it straight
	/// into the patch folder and checks the .unity3d length against Size. Each failure sets
	/// isAnswerWait and shows a dialog, then loops back and waits for the answer: RetrySameFile
	/// starts a new request, while CleanCacheAndRestart sets isDownloadHalt, which ends the loop.
	/// </summary>
	public static IEnumerator DownloadAndDecompressForFile(
		PatchInfo patchInfo, 
		XmlAttributeCollection attCollection, 
		List<string> assetBundleList, 
		string url, 
		string fileName,
		bool restart)
	{
		Caching.CleanCache();
		while (Caching.ready == false)
		{
			yield return null;
		}
		
		// Clears answers left over from an earlier file, so a previous halt does not stop this one
		// at once.
		isAnswerWait = false;
		isDownloadHalt = false;
		
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle - DownLoad Url " + url);
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle(" + fileName + ")");
		
		m_strNowLoadingFile = fileName;
		string compressPath = MakeFilePath(fileName, ExtensionType.Compress);
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle - Patch Path " + compressPath);

		int patchVersion = Convert.ToInt32(attCollection["Version"].Value);
		int downloadSize = Convert.ToInt32(attCollection["CompressSize"].Value);
		int patchSize = Convert.ToInt32(attCollection["Size"].Value);
		
		int retryCount = 0;

		while (true)
		{
			while (isAnswerWait == true)
			{
				yield return null;
			}

			if (isDownloadHalt == true)
			{
				patchInfo.isDownloadStep = PatchInfo.DoStep.None;
				isDownloadHalt = false;
				break;
			}

			patchInfo.isDownloadStep = PatchInfo.DoStep.Doing;

			WWW www = null;
			www = m_kNowLoadingWWW = new WWW(url);
			bool isTimeOut = false;
			float downloadElapsedTime = 0f;
			int downloadTryCount = 0;
			float progress = 0f; // 2018.12.24 - 다운로드 중인지 체크하기 위함.
			// The two counters grow only while progress fails to rise and reset on any rise. A
			// timeout needs more than 180 stalled frames and more than 30 stalled seconds.
			// Example: at 60 fps the 30 s limit is reached after about 1800 frames; at 5 fps, 181
			// frames take about 36 s. Progress starts at 0, so a request that never reports
			// progress counts as stalled from its first frame.
			while (www.isDone == false)
			{
				// 2018.12.24 - 다운로드 중인지 체크하기 위해서 check.
				if (progress >= www.progress)
				{
					downloadElapsedTime += Time.deltaTime;
					downloadTryCount += 1;
				}
				else
				{
					downloadElapsedTime = 0f;
					downloadTryCount = 0;
				}

				// 2018.12.24 - 타임 아웃이 발생하며 경우는 다운로드가 진행되지 않는경우이다. - 재시도를 시행해야 됨.
				if (progress >= www.progress
					&& downloadTryCount > BundleManager.downloadTimeOutFrameCount 
					&& downloadElapsedTime > BundleManager.downloadTimeOutElapsedTime)
				{
					isTimeOut = true;
					break;
				}

				progress = www.progress;
				yield return null;
			}
			
			// 2018.12.24 - 타임 아웃을 체크한다.
			if (isTimeOut == true)
			{
				// 2018.12.31 - 네트워크가 정상이면 튕기지 않도록 수정.
				www.Dispose();
				www = null;
				m_kNowLoadingWWW = null;
				
				isAnswerWait = true;
				// Offline, or out of retries, shows the restart dialog. Otherwise a yes/no prompt
				// allows another try. With downloadRetryCount 3, the first three failures prompt
				// and raise retryCount to 3, and the fourth failure goes to the restart dialog.
				if (GameFramework.Instance.nativeUtil.IsOnline() == false
					|| 
					retryCount >= downloadRetryCount)
				{
					BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "Time out");
				}
				else
				{
					PatchErrorMessageBox(eLocalString.LOCAL_MESSAGE_PATCHFAILED2, "Time out");
					++retryCount;
				}

				// Goes back to the top, where the loop waits for the dialog answer before it
				// either halts or requests again.
				continue;
			}

			if (www != null
			    &&
			    string.IsNullOrEmpty(www.error))
			{
				// A short or padded body is treated like a timeout: it is disposed and sent to the
				// same retry-or-restart choice.
				if (downloadSize != www.bytes.Length)
				{
					www.Dispose();
					www = null;
					m_kNowLoadingWWW = null;
					
					isAnswerWait = true;
					if (GameFramework.Instance.nativeUtil.IsOnline() == false
					    || 
					    retryCount >= downloadRetryCount)
					{
						BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "File size mismatch");
					}
					else
					{
						PatchErrorMessageBox(eLocalString.LOCAL_MESSAGE_PATCHFAILED, "File size mismatch");
						++retryCount;
					}
					continue;
				}

//----------------------------------------------------------------------
// Memory에서 압축해제
//----------------------------------------------------------------------
				Decompressor decompresser = GameFramework.Instance.PatchDecompressor;

				string destFilePath = MakeFilePath(fileName, ExtensionType.Decompress);
				patchInfo.isDownloadStep = PatchInfo.DoStep.Done;

				GameFramework.Instance.SDK_Warring("BudleManager::Decompress Start... " + destFilePath);

				// Removes any old .unity3d file first, so a stale file cannot pass the size check
				// when the unpack writes nothing.
				DeleteSourceFile(destFilePath, fileName);

				// The archive is unpacked from memory into the patch folder; the expected output
				// is destFilePath.
				yield return decompresser.StartCoroutine(decompresser.DecompressStreamZip(www.bytes, patchPath));

				FileInfo fileInfo = new FileInfo(destFilePath);
				// Nothing is recorded on a size failure: the bare-name version key keeps its old
				// value and the step goes back to None. restart selects which restart message is
				// shown, and no retry is offered.
				if (fileInfo.Exists == false || fileInfo.Length != patchSize)
				{
					DeleteSourceFile(destFilePath, fileName);
                    patchInfo.isDecompressStep = PatchInfo.DoStep.None;
					www.Dispose();
					m_kNowLoadingWWW = null;

					if( restart == true )
					{
						BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_GOTO_FIRST_IN_BUNDLE_ERROR, "File size mismatch");
					}
					else
					{
						BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "File size mismatch");
					}

					yield break;
				}
				
				GameFramework.Instance.SDK_Warring("BudleManager::Decompress Ok... " + destFilePath);

				if (assetBundleList.Contains(fileName) == false)
				{
					assetBundleList.Add(fileName);
				}

				if (!LocalVersion.gOverlapBundleReload
					&&
					commonAssetbundleMap.ContainsKey(fileName)
					&&
					commonAssetbundleMap[fileName] == null)
				{
					commonAssetbundleMap[fileName] = LoadAssetBundleByFile(fileName);
				}
				
				string strN = fileName + "  Version : " + patchVersion.ToString();
				s.dbg(s.LogType.BundleVersion, strN);
				GameFramework.Instance.BundleString = GameFramework.Instance.BundleString + strN + " \n";

				GameFramework.Instance.SDK_Warring("BundleManager::Decompress - Version " + patchVersion.ToString());
				// Written only after the size check, so IsNeedDecompress keeps returning true
				// until an unpack succeeds.
				PlayerPrefs.SetInt(fileName, patchVersion);
				patchInfo.isDecompressStep = PatchInfo.DoStep.Done;
				
				yield return null;

				if( LoadingCharSelectScene.kInst != null )
				{
					LoadingCharSelectScene.kInst.SetProgressComplete();
				}

				GameFramework.Instance.SDK_Warring(
				    "BundleManager::Download Complete(" + fileName + ")");
			    
				if (www != null)
				{
				    www.Dispose();
				}
				m_kNowLoadingWWW = null;

				// 성공한 경우에만 갱신.
				PlayerPrefs.SetInt(fileName + "_Compress", patchVersion);

				break;
//----------------------------------------------------------------------
// Memory에서 압축해제 끝
//----------------------------------------------------------------------
			}

			// Reached when the request finished with a non-empty error. With restart set, the
			// restart dialog is always shown and no retry is offered.
			s.err(s.LogType.BundleVersion, fileName + " Bundle Download Error");
			GameFramework.Instance.SDK_Warring("BudleManager::" + fileName + " Bundle Download Error");
			GameFramework.Instance.SDK_Warring("BudleManager::" + www.error);
			string error = www.error;
			www.Dispose();
			www = null;
			m_kNowLoadingWWW = null;
			
			isAnswerWait = true; 
			if( restart == true )
			{
				BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_GOTO_FIRST_IN_BUNDLE_ERROR, "Inactive of down status");
			}
			else if (GameFramework.Instance.nativeUtil.IsOnline() == false
					 || 
					 retryCount >= downloadRetryCount)
			{
				BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "Inactive of down status");
			}
			else
			{
				PatchErrorMessageBox(eLocalString.LOCAL_MESSAGE_PATCHFAILED, "Inactive of down status");
				++retryCount;
			}
			continue;
		}

		// Reached only through break, either after success or after a halt answer, so the cache is
		// cleared and a collection runs in both cases.
		Caching.CleanCache();
		while (Caching.ready == false)
		{
			yield return null;
		}

		GC.Collect();
		GC.WaitForPendingFinalizers();

		yield return null;
	}

	/// <summary>
	/// Same wait, timeout and retry loop as DownloadAndDecompressForFile, but the verified archive
	/// is written to its .Rentevex file and not unpacked; DecompressAssetBundle handles that later.
	/// The length is checked against the size parameter, and the crc attribute, when present, is
	/// parsed only for the log line.
	/// </summary>
	public static IEnumerator DownloadAssetBundleSaveFile(
		PatchInfo patchInfo,
		XmlAttributeCollection attCollection,
		string url,
		string fileName,
		int patchVersion,
		int size,
		bool restart)
	{
		Caching.CleanCache();
		while (Caching.ready == false)
		{
			yield return null;
		}

		isAnswerWait = false;
		isDownloadHalt = false;
		uint iCRC = 0;
		
		XmlAttribute crcAttribute = attCollection["crc"];
		if (crcAttribute != null)
		{
			iCRC = Convert.ToUInt32(crcAttribute.Value);
		}
		
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle - DownLoad Url " + url);
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle - DownLoad CRC " + iCRC.ToString());
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle(" + fileName + ")");
		
		m_strNowLoadingFile = fileName;
		string compressPath = MakeFilePath(fileName, ExtensionType.Compress);
		GameFramework.Instance.SDK_Warring("BundleManager::DownloadAssetBundle - Patch Path " + compressPath);

		
		int retryCount = 0;
		while (true)
		{
			while (isAnswerWait == true)
			{
				yield return null;
			}

			if (isDownloadHalt == true)
			{
				patchInfo.isDownloadStep = PatchInfo.DoStep.None;
				isDownloadHalt = false;
				break;
			}

			patchInfo.isDownloadStep = PatchInfo.DoStep.Doing;

			WWW www = null;
			www = m_kNowLoadingWWW = new WWW(url);

			bool isTimeOut = false;
			float downloadElapsedTime = 0f;
			int downloadTryCount = 0;
			float progress = 0f; // 2018.12.24 - 다운로드 중인지 체크하기 위함.
			while (www.isDone == false)
			{
				// 2018.12.24 - 다운로드 중인지 체크하기 위해서 check.
				if (progress >= www.progress)
				{
					downloadElapsedTime += Time.deltaTime;
					downloadTryCount += 1;
				}
				else
				{
					downloadElapsedTime = 0f;
					downloadTryCount = 0;
				}

				// 2018.12.24 - 타임 아웃이 발생하며 경우는 다운로드가 진행되지 않는경우이다. - 재시도를 시행해야 됨.
				if (progress >= www.progress
				    && downloadTryCount 
				       	> BundleManager.downloadTimeOutFrameCount 
				    && downloadElapsedTime 
						> BundleManager.downloadTimeOutElapsedTime)
				{
					isTimeOut = true;
					break;
				}

				progress = www.progress;
				yield return null;
			}

			// 2018.12.24 - 타임 아웃을 체크한다.
			if (isTimeOut == true)
			{
				// 2018.12.31 - 네트워크가 정상이면 튕기지 않도록 수정.
				www.Dispose();
				www = null;
				m_kNowLoadingWWW = null;
				
				isAnswerWait = true;
				if (GameFramework.Instance.nativeUtil.IsOnline() == false
				    || 
				    retryCount >= downloadRetryCount)
				{
					BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "Time out");
				}
				else
				{
					PatchErrorMessageBox(eLocalString.LOCAL_MESSAGE_PATCHFAILED2, "Time out");
					++retryCount;
				}

				continue;
			}

			if (www != null
				&&
				string.IsNullOrEmpty(www.error))
			{
				if (size != www.bytes.Length)
				{
					www.Dispose();
					www = null;
					m_kNowLoadingWWW = null;
					isAnswerWait = true;
					if (GameFramework.Instance.nativeUtil.IsOnline() == false
					    || 
					    retryCount >= downloadRetryCount)
					{
						BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "File size mismatch");
					}
					else
					{
						PatchErrorMessageBox(eLocalString.LOCAL_MESSAGE_PATCHFAILED, "File size mismatch");
						++retryCount;
					}

					continue;
				}

				// Save assetbundle to file
				FileStream assetBundleFile = null;
				// The write is started asynchronously and polled once per frame, so a large
				// archive does not stall a single frame. The using block disposes the stream on
				// every exit.
				using (assetBundleFile = new FileStream(compressPath, FileMode.Create))
				{
					IAsyncResult result = assetBundleFile.BeginWrite(www.bytes, 0, www.bytes.Length, null, null);
					while (result.IsCompleted == false)
					{
						yield return null;
					}
					assetBundleFile.Flush();
					assetBundleFile.Close();
					assetBundleFile = null;
				}

				yield return null;

				if( LoadingCharSelectScene.kInst != null )
				{
					LoadingCharSelectScene.kInst.SetProgressComplete();
				}

				GameFramework.Instance.SDK_Warring(
					"BundleManager::Download Complete(" + fileName + ")");
				
				if (www != null)
				{
					www.Dispose();	
				}
				m_kNowLoadingWWW = null;

				// Marked Done only after the file is written. DecompressAssetBundle skips
				// unpacking when this step is None, which is what a halt leaves behind.
				patchInfo.isDownloadStep = PatchInfo.DoStep.Done;

				// 성공한 경우에만 갱신.
				PlayerPrefs.SetInt(fileName + "_Compress", patchVersion);

				break;
			}

			s.err(s.LogType.BundleVersion, fileName + " Bundle Download Error");
			GameFramework.Instance.SDK_Warring("BudleManager::" + fileName + " Bundle Download Error");
			GameFramework.Instance.SDK_Warring("BudleManager::" + www.error);
			string error = www.error;
			www.Dispose();
			www = null;
			m_kNowLoadingWWW = null;
			
			isAnswerWait = true; 
			if( restart == true )
			{
				BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_GOTO_FIRST_IN_BUNDLE_ERROR, "Inactive of down status");
			}
			else if (GameFramework.Instance.nativeUtil.IsOnline() == false
			    || 
			    retryCount >= downloadRetryCount)
			{
				BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "Inactive of down status");
			}
			else
			{
				PatchErrorMessageBox(eLocalString.LOCAL_MESSAGE_PATCHFAILED, "Inactive of down status");
				++retryCount;
			}
			continue;
		}

		Caching.CleanCache();
		while (Caching.ready == false)
		{
			yield return null;
		}

		GC.Collect();
		GC.WaitForPendingFinalizers();

		yield return null;
	}

	/// <summary>
	/// File-based counterpart of DownloadAndDecompressForCaching: it unpacks an archive already on
	/// disk and then stores the opened bundle in the map, or null if the unpack failed.
	/// </summary>
	public static IEnumerator DecompressAndCaching(
		PatchInfo patchInfo, 
		Dictionary<string, AssetBundle> assetBundleMap,
		string fileName,
		int patchVersion,
		int size)
	{
		List<string> tempList = new List<string>();
		yield return GameFramework.Instance.PatchDecompressor.StartCoroutine(DecompressAssetBundle(patchInfo, tempList, fileName, patchVersion, size));

		AssetBundle assetBundle = LoadAssetBundleByFile(fileName);
		if (assetBundleMap.ContainsKey(fileName))
		{
			assetBundleMap[fileName] = assetBundle;
		}
		else
		{
			assetBundleMap.Add(fileName, assetBundle);
		}
	}


	/// <summary>
	/// 압축 해제 하는 메서드
	/// </summary>
	/// <param name="patchInfo"></param> 현재 받아온 패치정보
	/// <param name="assetBundleList"></param> 압축해제 한 파일명을 담을 리스트
	/// <param name="fileName"></param> 파일의 이름
	/// <param name="patchVersion"></param> 파일의 패치 버전
	/// <param name="size"></param> 파일의 크기 (무결성 체크용)
	public static IEnumerator DecompressAssetBundle(
		PatchInfo patchInfo,
		List<string> assetBundleList,
		string fileName,
		int patchVersion,
		int size)
	{
		Decompressor decompresser = GameFramework.Instance.PatchDecompressor;
		// Waits one second before touching the files.
		yield return new WaitForSeconds(1.0f);

		string srcPath = MakeFilePath(fileName, ExtensionType.Compress);
		string destPath = MakeFilePath(fileName, ExtensionType.Decompress);

		// A halted download leaves the step at None, so nothing is unpacked and no version is
		// recorded.
		if (patchInfo.isDownloadStep == PatchInfo.DoStep.None)
		{
			yield break;
		}

		patchInfo.isDecompressStep = PatchInfo.DoStep.Doing;

		GameFramework.Instance.SDK_Warring("BudleManager::Decompress Start... " + srcPath + " -> " + destPath);

		DeleteSourceFile(destPath, fileName);

		yield return decompresser.StartCoroutine(decompresser.DecompressFileZip(srcPath, patchPath));

		// The archive is deleted whether or not the unpack succeeded. IsNeedDownload therefore
		// reports true on the next check if the bundle still needs unpacking.
		DeleteSourceFile(srcPath, fileName);

		FileInfo fileInfo = new FileInfo(destPath);
		if (fileInfo.Exists == false || fileInfo.Length != size)
		{
			DeleteSourceFile(destPath, fileName);
			patchInfo.isDecompressStep = PatchInfo.DoStep.None;
			BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_PATCHFAILED3, "File size mismatch");
			yield break;
		}
		
		GameFramework.Instance.SDK_Warring("BudleManager::Decompress Ok... " + srcPath + " -> " + destPath);
		if (assetBundleList.Contains(fileName) == false)
		{
			assetBundleList.Add(fileName);
		}

		if (!LocalVersion.gOverlapBundleReload
			&&
			commonAssetbundleMap.ContainsKey(fileName)
			&&
			commonAssetbundleMap[fileName] == null)
		{
			commonAssetbundleMap[fileName] = LoadAssetBundleByFile(fileName);
		}
		
		string strN = fileName + "  Version : " + patchVersion.ToString();
		s.dbg(s.LogType.BundleVersion, strN);
		GameFramework.Instance.BundleString = GameFramework.Instance.BundleString + strN + " \n";

		GameFramework.Instance.SDK_Warring("BundleManager::Decompress - Version " + patchVersion.ToString());
		PlayerPrefs.SetInt(fileName, patchVersion);
		patchInfo.isDecompressStep = PatchInfo.DoStep.Done;
		
		yield return null;
	}

	/// <summary>
	/// Deletes only when the file exists, so a missing file is a no-op. fileName does not affect
	/// the result.
	/// </summary>
	private static void DeleteSourceFile(string srcPath, string fileName)
	{
		if (File.Exists(srcPath))
		{
			File.Delete(srcPath);
		}
	}

	/// <summary>
	/// Returns null for a missing or empty file. Otherwise it opens a new AssetBundle, and the
	/// caller must unload it or keep it in a map.
	/// </summary>
	public static AssetBundle LoadAssetBundleByFile(string assetBundleName)
	{
		string destFilePath = MakeFilePath(assetBundleName, ExtensionType.Decompress);
		FileInfo fileInfo = new FileInfo(destFilePath);
		if (fileInfo.Exists == false || fileInfo.Length <= 0)
		{
			return null;
		}

		GameFramework.Instance.SDK_Warring("BudleManager::LoadAssetBundle - " + assetBundleName);
		GameFramework.Instance.SDK_Warring("BudleManager::LoadAssetBundle - " + destFilePath);

		return AssetBundle.CreateFromFile(destFilePath);
	}

	/// <summary>
	/// Needs a mapping entry and needs the bundle to be in sceneList, which only DownloadAllScene
	/// fills during this run. Otherwise it returns without loading anything. The scene bundle and
	/// any common bundles opened here are unloaded with false after the level load is requested, so
	/// objects already loaded from them remain.
	/// </summary>
	public static void SyncLoadSceneAssetBundleByFile(string sceneName)
	{
		string assetBundleName = string.Empty;
		if (sceneAssetBundleMappingList.ContainsKey(sceneName))
		{
			assetBundleName = sceneAssetBundleMappingList[sceneName];
		}
		else
		{
			GameFramework.Instance.SDK_Warring("BudleManager::Not Found Scene AssetBundle - " + sceneName);
			return;
		}
		
		GameFramework.Instance.SDK_Warring("BudleManager::Scene AssetBundle Load..." + assetBundleName + " - " + sceneName);

		if (assetBundleName.Length > 0
			&& sceneList.Contains(assetBundleName))
		{
			List<AssetBundle> commonLoadedList = new List<AssetBundle>();

			// When overlap reload is on, every common bundle is opened just for this load and
			// closed at the end. When it is off, the resident copies in the map are used instead.
			if( LocalVersion.gOverlapBundleReload )
			{
				foreach (KeyValuePair<string, AssetBundle> pair in commonAssetbundleMap)
				{
					AssetBundle commonLoaded = LoadAssetBundleByFile(pair.Key);
					if (commonLoaded != null)
					{
						commonLoadedList.Add(commonLoaded);
					}
				}
			}
				
			AssetBundle loadedSceneAssetBundle = null;
			string assetBundlePath = MakeFilePath(assetBundleName, ExtensionType.Decompress);
			loadedSceneAssetBundle = AssetBundle.CreateFromFile(assetBundlePath);
			if (loadedSceneAssetBundle == null)
			{
				return;
			}

			Application.LoadLevel(sceneName);
			s.dbg(s.LogType.SceneLoad, sceneName);
			loadedSceneAssetBundle.Unload(false);
			
			foreach (AssetBundle commonLoaded in commonLoadedList)
			{
				if (commonLoaded != null)
				{
					commonLoaded.Unload(false);
				}
			}
			commonLoadedList.Clear();
			
			GameFramework.Instance.SDK_Warring("BudleManager::Scene Load Complete..." + sceneName);
		}
	}

	/// <summary>
	/// Asynchronous version of the scene load. The bundles are unloaded only after the
	/// AsyncOperation completes.
	/// </summary>
	public static IEnumerator ASyncLoadSceneAssetBundleByFile(string sceneName)
	{
		string assetBundleName = string.Empty;
		if (sceneAssetBundleMappingList.ContainsKey(sceneName))
		{
			assetBundleName = sceneAssetBundleMappingList[sceneName];
		}
		else
		{
			GameFramework.Instance.SDK_Warring("BudleManager::Not Found Scene AssetBundle - " + sceneName);
			yield break;
		}
		
		GameFramework.Instance.SDK_Warring("BudleManager::Scene AssetBundle Load..." + assetBundleName + " - " + sceneName);

		if (assetBundleName.Length > 0
		    && sceneList.Contains(assetBundleName))
		{
			List<AssetBundle> commonLoadedList = new List<AssetBundle>();

			if( LocalVersion.gOverlapBundleReload )
			{
				foreach (KeyValuePair<string, AssetBundle> pair in commonAssetbundleMap)
				{
					AssetBundle commonLoaded = LoadAssetBundleByFile(pair.Key);
					if (commonLoaded != null)
					{
						commonLoadedList.Add(commonLoaded);
					}
				}
			}
			
			AssetBundle loadedSceneAssetBundle = null;
			string assetBundlePath = MakeFilePath(assetBundleName, ExtensionType.Decompress);
			loadedSceneAssetBundle = AssetBundle.CreateFromFile(assetBundlePath);
			if (loadedSceneAssetBundle == null)
			{
				yield break;
			}

			AsyncOperation asyncOperation = Application.LoadLevelAsync(sceneName);
			yield return asyncOperation;
			s.dbg(s.LogType.SceneLoad, sceneName);
			loadedSceneAssetBundle.Unload(false);
			
			foreach (AssetBundle commonLoaded in commonLoadedList)
			{
				if (commonLoaded != null)
				{
					commonLoaded.Unload(false);
				}
			}
			commonLoadedList.Clear();
			
			GameFramework.Instance.SDK_Warring("BudleManager::Scene Load Complete..." + sceneName);
		}
	}
	
	
	/// <summary>
	/// 다운로드가 완료된 진행율(ui에 뿌려줄 bar 용도로만 사용할 것)
	/// </summary>
	public static float GetAllSceneLoadingProess()
	{
		float	rtn		= 0.0f;
		int		loadCnt	= 0;

		loadCnt = sceneList.Count;
		
		if(0 == sceneList.Count)
		{
			rtn = -1.0f;
		}
		else
		{
			rtn = (float)loadCnt / (float)m_iMaxSceneFileCount;
		}

		return rtn;
	}

	/// <summary>
	/// Same ratio for object bundles: -1 when empty, otherwise ready count over
	/// m_iMaxBundleFileCount.
	/// </summary>
	public static float GetAllBundleLoadingProess()
	{
		float	rtn		= 0.0f;
		int		loadCnt	= 0;

		loadCnt = bundleList.Count;
		
		if(0 == bundleList.Count)
		{
			rtn = -1.0f;
		}
		else
		{
			rtn = (float)loadCnt / (float)m_iMaxBundleFileCount;
		}

		return rtn;
	}
	
	/// <summary>
	/// 압축 해제가 된 progress를 리턴함
	/// </summary>
	public static float GetDecompressProgress()
	{
		int count = patchInfoList.Count;
		int decompressRentevex = 0;
		foreach (KeyValuePair<string, PatchInfo> pair in patchInfoList)
		{
			if (pair.Value.isDecompressStep == PatchInfo.DoStep.Done)
			{
				decompressRentevex++;
			}
		}

		if (count == 0)
		{
			return 1f;
		}

		return (float)decompressRentevex / (float)count;
	}

//--------------------------------------------------------
	/// <summary>
	/// 실제로 오브젝트 로드시에 호출하는 메서드
	/// </summary>
	public static T LoadObject<T>(string fromFile, string path) where T : UnityEngine.Object
	{
		fromFile = fromFile.ToUpper();
		AssetBundle assetBundle;
		UnityEngine.Object retObj = null;
		
		// first asset bundle에 로딩한 오브젝트가 있는지 확인
		if (firstMap.TryGetValue(fromFile, out assetBundle) == true && assetBundle != null)
		{
			retObj = assetBundle.Load(path, typeof(T)) as T;
		}

		// common asset bundle에 로딩한 오브젝트가 있는지 확인
		if (commonAssetbundleMap.TryGetValue(fromFile, out assetBundle) == true && assetBundle != null)
		{
			retObj = assetBundle.Load(path, typeof(T)) as T;
		}
		
		List<AssetBundle> commonLoadedList = new List<AssetBundle>();

		// With overlap reload on, every common bundle is opened for the duration of this call and
		// unloaded at the end.
		if( LocalVersion.gOverlapBundleReload )
		{
			foreach (KeyValuePair<string, AssetBundle> pair in commonAssetbundleMap)
			{
				AssetBundle commonLoaded = LoadAssetBundleByFile(pair.Key);
				if (commonLoaded != null)
				{
					commonLoadedList.Add(commonLoaded);
				}
			}
		}
		
		if (retObj == null)
		{
			if ((assetBundle = LoadAssetBundleByFile(fromFile)) != null)
			{
				bool isCommonAssetBundle = false;

				if( LocalVersion.gOverlapBundleReload == false
					&&
					commonAssetbundleMap.ContainsKey(fromFile))
				{
					commonAssetbundleMap[fromFile] = assetBundle;
					isCommonAssetBundle = true;
				}
				
				retObj = assetBundle.Load(path, typeof(T)) as T;

				if (isCommonAssetBundle == false)
				{
					// Unload(false) closes the temporary bundle but keeps the object just loaded
					// from it.
					assetBundle.Unload(false);
				}
			}
		}
		
		foreach (AssetBundle commonLoaded in commonLoadedList)
		{
			if (commonLoaded != null)
			{
				commonLoaded.Unload(false);
			}
		}
		commonLoadedList.Clear();

		return retObj as T;
	}

	/// <summary>
	/// first asset bundle에서만 오브젝트 호출하는 메서드(first asset bundle의 내용물을 사용해야 할 경우)
	/// </summary>
	public static T LoadObjectFromFirst<T>(string fromFile, string path) where T : UnityEngine.Object
	{
		fromFile = fromFile.ToUpper();
		AssetBundle assetBundle;
		UnityEngine.Object retObj = null;
		
		// first asset bundle에 로딩한 오브젝트가 있는지 확인
		if (firstMap.TryGetValue(fromFile, out assetBundle) == true && assetBundle != null)
		{
			retObj = assetBundle.Load(path, typeof(T)) as T;
		}

		return retObj as T;
	}
//--------------------------------------------------------

	public static void Terminate()
	{
		m_kNowLoadingWWW = null;
	}

	/// <summary>
	/// Registers PatchManager with the LZMA decoder and then shows a single-button message whose
	/// answer is CleanCacheAndRestart. It does not set isAnswerWait itself; the download loops set
	/// it before calling.
	/// </summary>
	public static void BundleDownloadRetry( eLocalString msg, string errStringForTrace )
	{
		if ( GameFramework.Instance )
		{
			SevenZip.Compression.LZMA.Decoder.AddDecoderAwaiter(GameFramework.Instance.PatchManager);
		}
		DynamicUIManager.ShowMessageBoxLocalAddSubString(msg, errStringForTrace, new OkButtonCallbackFun(CleanCacheAndRestart), null);
	}

	/// <summary>
	/// Sets isDownloadHalt, so a download loop waiting on isAnswerWait wakes up and leaves through
	/// its halt branch. It then resets the decoder awaiters and the per-file step records,
	/// recreates PatchManager and starts the restart coroutine.
	/// </summary>
	public static void CleanCacheAndRestart()
	{
		if ( GameFramework.Instance )
		{
			SevenZip.Compression.LZMA.Decoder.RemoveDecoderAwaiter(GameFramework.Instance.PatchManager);
		}

		isAnswerWait = false;
		isDownloadHalt = true;

		SevenZip.Compression.LZMA.Decoder.ClearDecoderAwaiter();
		patchInfoList.Clear();
		GameFramework.Instance.CreatePatchManager();
		GameFramework.Instance.StartCoroutine(SceneEmpty.CleanCacheAndRestart());
	}

	/// <summary>
	/// isAnswerWait pauses the download loops while a dialog is open, and isDownloadHalt makes the
	/// next loop pass stop. Only the dialog callbacks and the start of each download change them.
	/// </summary>
	private static bool isAnswerWait = false;
	private static bool isDownloadHalt = false;
	/// <summary>
	/// Number of yes/no retry prompts per file before a failure goes straight to the restart
	/// dialog.
	/// </summary>
	private static int downloadRetryCount = 3; // 2017.12.31 - 다운로드 에러 시 다운로드 재시도 횟수
	/// <summary>
	/// Both limits must be exceeded, with no progress in between, before a request counts as timed
	/// out.
	/// </summary>
	private static int downloadTimeOutFrameCount = 180; // 2018.12.24 - 다운로드 시 타임아웃 할 프레임 수
	private static float downloadTimeOutElapsedTime = 30f; // 2018.12.24 - 다운로드 시 타임아웃 할 시간(초)

	/// <summary>
	/// Yes answers with RetrySameFile and no with CleanCacheAndRestart; both remove the decoder
	/// awaiter registered here.
	/// </summary>
	private static void PatchErrorMessageBox(eLocalString msg, string errStringForTrace)
	{
		if (GameFramework.Instance) 
		{
			SevenZip.Compression.LZMA.Decoder.AddDecoderAwaiter(GameFramework.Instance.PatchManager);
		}

		DynamicUIManager.ShowMessageBoxLocalYesNoAddSubString(msg, errStringForTrace, new OkButtonCallbackFun(RetrySameFile), new OkButtonCallbackFun(CleanCacheAndRestart));
	} 

	/// <summary>
	/// Clears both flags, so the waiting loop builds a new request for the same URL.
	/// </summary>
	private static void RetrySameFile()
	{
		if ( GameFramework.Instance )
		{
			SevenZip.Compression.LZMA.Decoder.RemoveDecoderAwaiter(GameFramework.Instance.PatchManager);
		}

		isAnswerWait = false;
		isDownloadHalt = false;
	}
	
	/// <summary>
	/// Standalone fetch with the same stall timeout but without size checks, retries or dialogs.
	/// fileName is used as the full output path, not passed through MakeFilePath. A timeout or
	/// request error ends the coroutine without writing anything.
	/// </summary>
	public static IEnumerator DownloadAndSaveFile(string url, string fileName)
	{
		WWW www = new WWW(url);
		
		bool isTimeOut = false;
		float downloadElapsedTime = 0f;
		int downloadTryCount = 0;
		float progress = 0f; // 2018.12.24 - 다운로드 중인지 체크하기 위함.
		while (www.isDone == false)
		{
			// 2018.12.24 - 다운로드 중인지 체크하기 위해서 check.
			if (progress >= www.progress)
			{
				downloadElapsedTime += Time.deltaTime;
				downloadTryCount += 1;
			}
			else
			{
				downloadElapsedTime = 0f;
				downloadTryCount = 0;
			}

			// 2018.12.24 - 타임 아웃이 발생하며 경우는 다운로드가 진행되지 않는경우이다. - 재시도를 시행해야 됨.
			if (progress >= www.progress
			    && downloadTryCount > BundleManager.downloadTimeOutFrameCount 
			    && downloadElapsedTime > BundleManager.downloadTimeOutElapsedTime)
			{
				isTimeOut = true;
				break;
			}

			progress = www.progress;
			yield return null;
		}

		// 2018.12.24 - 타임 아웃을 체크한다.
		if (isTimeOut == true)
		{
			// 2018.12.31 - 네트워크가 정상이면 튕기지 않도록 수정.
			www.Dispose();
			www = null;

			yield break;
		}

		if (www != null
		    &&
		    string.IsNullOrEmpty(www.error))
		{
			// Save assetbundle to file
			FileStream assetBundleFile = null;
			using (assetBundleFile = new FileStream(fileName, FileMode.Create))
			{
				IAsyncResult result = assetBundleFile.BeginWrite(www.bytes, 0, www.bytes.Length, null, null);
				while (result.IsCompleted == false)
				{
					yield return null;
				}
				assetBundleFile.Flush();
				assetBundleFile.Close();
				assetBundleFile = null;
			}

			// release internal stream buffer
			www.Dispose();
			www = null;
		}
	}

#endregion All_Bundle_Download_And_Decompress_Download_Logic
}
