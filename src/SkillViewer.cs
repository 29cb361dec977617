/*
 * Start waits for the framework's Korean tables and builds item keys from partsItemTableIDList,
 * skipping any with a negative genericID. It then lists every prefab under Prefeb/Unit, subfolders
 * included, by name and Resources-relative path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SkillViewer : MonoBehaviour
{
	List<ItemKey>							partsItemKeyList;
	List<CharacterInfo>						characterInfoList;
	public List<int>						partsItemTableIDList;

    IEnumerator Start()
    {
        if (GameFramework.Instance != null)
        {
            yield return StartCoroutine(GameFramework.Instance.LoadTable("Korean"));
        }

		
		partsItemKeyList					= new List<ItemKey>();
		foreach ( int partsItemTableID in partsItemTableIDList )
		{
			// With no framework instance the loop stops at once, leaving the key list empty.
			if ( GameFramework.Instance == null )
				break;
			ItemKey partsItemKey			= GameFramework.Instance.AddsupplyPartsList(partsItemTableID);
			if ( partsItemKey.genericID < 0 )
				continue;
			
			partsItemKeyList.Add(partsItemKey);
		}
		
		
		characterInfoList					= new List<CharacterInfo>();
		
		
		
		
		string[] prefabPaths				= Directory.GetFiles(Application.dataPath + "/Resources/Prefeb/Unit", "*.prefab", SearchOption.AllDirectories);
		foreach ( string prefabPath in prefabPaths )
		{
			// dataPath is also converted to forward slashes, so the prefix still matches the
			// converted directory when either held backslashes.
			string directoryName			= Path.GetDirectoryName(prefabPath).Replace("\\", "/").Replace(Application.dataPath.Replace("\\", "/") + "/Resources/", string.Empty);
			string fileName					= Path.GetFileName(prefabPath).Replace(".prefab", string.Empty);
			
			CharacterInfo characterInfo		= new CharacterInfo();
			characterInfo.name				= fileName;
			characterInfo.resourcePath		= directoryName + "/" + fileName;
			characterInfoList.Add(characterInfo);
		}
    }

	
	

	
	public class CharacterInfo
    {
		public string				name;
		public string				resourcePath;
		public GameObject			prefab;
    }
}
