/*
 * Spawns hero prefabs with chosen equipment for testing. The Start coroutine waits for the
 * framework's Korean tables, turns partsItemTableIDList into item keys and scans the Hero prefab
 * folder to fill characterInfoList and characterNames. It then spawns the entry at
 * selectedCharacter. OnCharacterSelect, which can also be called from outside, swaps the shown
 * character: setLocationAndPosition takes over the previous one's transform and destroys it, and
 * switchEquipment dresses the new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;


public class DirectRun : MonoBehaviour
{
	public List<int>						partsItemTableIDList;
	public string[]							characterNames;
	public int								selectedCharacter;
	
	List<ItemKey>							partsItemKeyList;
	/// <summary>
	/// The character now on screen; the next selection copies its transform and destroys it.
	/// </summary>
	Entity									selectedEntity;
	List<CharacterInfo>						characterInfoList				= new List<CharacterInfo>();
	
	public class CharacterInfo
	{
		public string						name;
		public string						resourcePath;
		public GameObject					prefab;
	}
	
	
    /// <summary>
    /// Tables must finish loading before any parts keys are built. If GameFramework.Instance is
    /// null, the loading step and the parts keys are skipped.
    /// </summary>
    IEnumerator Start()
    {
        UICamera.fallThrough				= gameObject;
        if (GameFramework.Instance != null)
        {
			Debug.LogWarning("yield return StartCoroutine(GameFramework.Instance.LoadTable() ~~start : " + Time.time );
            yield return StartCoroutine(GameFramework.Instance.LoadTable("Korean"));
        }
		Debug.LogWarning("yield return StartCoroutine(GameFramework.Instance.LoadTable() ~~end : " + Time.time );

		partsItemKeyList					= new List<ItemKey>();
		// This if guards the whole foreach, so with no framework instance the key list stays
		// empty.
		if ( GameFramework.Instance != null )
		foreach ( int partsItemTableID in partsItemTableIDList )
		{
			ItemKey partsItemKey			= GameFramework.Instance.AddsupplyPartsList(partsItemTableID);
			// A key with a negative genericID is left out of the list.
			if ( partsItemKey.genericID < 0 )
				continue;
			
			partsItemKeyList.Add(partsItemKey);
		}
		
		
		// Reads the file system below the project's data folder, subfolders included, so this
		// folder must exist on disk where this runs.
		string[] prefabPaths				= Directory.GetFiles(Application.dataPath + "/Resources/Prefeb/Unit/Hero", "*.prefab", SearchOption.AllDirectories);
		foreach ( string prefabPath in prefabPaths )
		{
			// Turns an absolute path into a Resources-relative one. For example,
			// .../Assets/Resources/Prefeb/Unit/Hero/A/B.prefab gives directory Prefeb/Unit/Hero/A
			// and name B, so resourcePath is Prefeb/Unit/Hero/A/B.
			string directoryName			= Path.GetDirectoryName(prefabPath).Replace("\\", "/").Replace(Application.dataPath + "/Resources/", string.Empty);
			string fileName					= Path.GetFileName(prefabPath).Replace(".prefab", string.Empty);
			
			CharacterInfo characterInfo		= new CharacterInfo();
			characterInfo.name				= fileName;
			characterInfo.resourcePath		= directoryName + "/" + fileName;
			characterInfoList.Add(characterInfo);
		}
		
		characterNames						= new string[characterInfoList.Count];
		for ( int i = 0; i < characterNames.Length; ++ i )
		{
			characterNames[i]				= characterInfoList[i].name;
		}
		
		
		OnCharacterSelect();
	}
	
	
	public void OnCharacterSelect()
	{
		if ( selectedCharacter < 0 || selectedCharacter >= characterInfoList.Count )
			return;
		
		CharacterInfo characterInfo			= characterInfoList[selectedCharacter];
		if ( characterInfo.prefab == null )
		{
			// Loaded on first use and cached on the CharacterInfo, so choosing the same character
			// again skips the load.
			characterInfo.prefab			= ResourceManager.Load<GameObject>(characterInfo.resourcePath, false);
			if ( characterInfo.prefab == null )
				return;
		}
		
		GameObject goCharacter				= GameObject.Instantiate(characterInfo.prefab) as GameObject;
		if ( goCharacter == null )
			return;
		
		Animation ani		= goCharacter.GetComponentInChildren<Animation>();
		
		if ( ani == null )
		{
			GameObject.DestroyImmediate(goCharacter);
			return;
		}

		goCharacter.SetActive(true);
		
		setLocationAndPosition(goCharacter);
		// setLocationAndPosition destroys the object when it has no Entity. Unity's equality
		// reports a destroyed object as null, so the selection ends here.
		if ( goCharacter == null )
			return;
		switchEquipment(goCharacter);
		
		
		TargetAttachCamera targetAttachCamera	= Camera.main.GetComponent<TargetAttachCamera>();
		if ( targetAttachCamera != null )
		{
			targetAttachCamera._CamTarget.target	= selectedEntity.transform;
			targetAttachCamera._CamZoom.__fZoom_In_Min	= 40.0f;
		}
	}
	
	void setLocationAndPosition(GameObject goCharacter)
	{
		goCharacter.transform.localPosition					= Vector3.zero;
		goCharacter.transform.localRotation					= Quaternion.identity;
		
		
		Entity entity										= goCharacter.GetComponent<Entity>();
		if ( entity == null )
		{
			GameObject.DestroyImmediate(goCharacter);
			return;
		}
		
		
		entity.enabled										= true;
		entity.__fbEnable									= false;
		entity.LockState									= true;
		
		
		GameObject entities									= GameObject.Find("Entities");
		if ( entities == null )
		{
			entities										= new GameObject();
			entities.name									= "Entities";
		}
		
		GameObject playerObject								= new GameObject("PlayerObject");
		playerObject.transform.parent						= entities.transform;
		entity.transform.parent								= playerObject.transform;
		// selectedEntity still holds the previous character here, because it is reassigned only at
		// the end. The new one takes the old one's place, and the old one is removed, leaving one
		// character on screen.
		if ( selectedEntity != null )
		{
			entity.transform.localPosition					= selectedEntity.transform.localPosition;
			entity.transform.localRotation					= selectedEntity.transform.localRotation;
			entity.transform.localScale						= selectedEntity.transform.localScale;
			GameObject.DestroyImmediate(selectedEntity.gameObject);
		}
		else
		{
			// With no earlier character, the PLAYER_POSITION object's world position becomes the
			// local position under the new parent.
			GameObject goPlayerPostion						= GameObject.Find(ScriptTrigger.PLAYER_POSITION);
			entity.transform.localPosition					= goPlayerPostion.transform.position;
			entity.transform.localRotation					= goPlayerPostion.transform.rotation;
			entity.transform.localScale						= goPlayerPostion.transform.localScale;
		}
		
		NavMeshAgent navMeshAgent							= entity.GetComponent<NavMeshAgent>() as NavMeshAgent;
		navMeshAgent.enabled								= true;
		navMeshAgent.enabled								= false;
		navMeshAgent.enabled								= true;
		
		
		
		
		selectedEntity										= entity;
	}
	
	void switchEquipment(GameObject goCharacter)
	{
		SwitchEquipment switchEquipment						= goCharacter.GetComponent<SwitchEquipment>();
		if ( switchEquipment != null )
		{
			List<ItemKey> list								= new List<ItemKey>();
			
			// Seven empty slots, indexed by PartsType cast to int, so every PartsType used here
			// must convert to a value from 0 to 6.
			for ( int i = 0; i < 7; ++ i )
			{
				list.Add(new ItemKey());
			}
			
			foreach ( ItemKey itemKey in partsItemKeyList )
			{
				// Parts whose class type matches the entity's are slotted and marked equipped; the
				// rest are marked unequipped. A later key with the same parts type overwrites an
				// earlier one.
				if ( GameFramework.GetClassType((uint)itemKey.TableID) == GameFramework.GetClassType((uint)selectedEntity.TableID) )
				{
					PartsType partsType				= GameFramework.Instance.GetPartsType((uint)itemKey.TableID);
					list[(int)partsType]			= itemKey;
					itemKey.Equip					= true;
				}
				else
				{
					itemKey.Equip					= false;
				}
			}
			
			switchEquipment.SetEquipParts(list);
			switchEquipment.SetClassType(GameFramework.GetClassType((uint)selectedEntity.TableID));

			switchEquipment.ChangeArmor_();
			switchEquipment.ChangeWeapon_L();
			switchEquipment.ChangeWeapon_R();
		}
	}
}
