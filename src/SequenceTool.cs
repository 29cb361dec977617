/*
 * Holds state and handlers for a character animation preview. Inspector-set fields pick a clip by
 * index into clipNameList and set a loop flag. The On handlers play, stop or set the wrap mode of
 * modelAnimation, and each returns early while it is null. LoadDummyTarget spawns a prefab as a
 * still, locked target and equips it with matching parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SequenceTool : MonoBehaviour
{
	public string					targetPrefabName			= "Player_Cleric";
	
	public List<int>				partsItemTableIDList;
	[NonSerialized]
	public List<ItemKey>			partsItemKeyList;
	
	
	[NonSerialized]
	public List<CharacterInfo>		characterInfoList;
	
	
	[NonSerialized]
	public Entity					dummyTarget;
	
	
	
	
    [NonSerialized]
	public int						selectedCharacter;
	
	[NonSerialized]
	public int						selectedAnimation;
	
	[NonSerialized]
	public bool						animationLoop;
	
	
	
	
	GameObject						instance;
	Animation						modelAnimation;
	
	
	
	[NonSerialized]
	public List<string>				clipNameList;

    public class CharacterInfo
    {
		public string				name;
		public string				resourcePath;
		public GameObject			prefab;
    }

    void Awake ()
    {
        GameFramework.IsToolMode	= true;
    }

    void Start ()
    {
    }
	
	
	public void OnCharacterSelect()
    {
	
        
    }

	
	public void OnAnimationSelect()
	{
		OnAnimationPlay();
	}

	public void OnAnimationLoop()
	{
		if ( modelAnimation == null )
			return;
		
		// Loop repeats the clip; Clamp stops it at its last frame.
		modelAnimation.wrapMode		= animationLoop ? WrapMode.Loop : WrapMode.Clamp;
	}
	
	public void OnAnimationPlay()
	{
		if ( modelAnimation == null )
			return;
		
		if ( selectedAnimation < 0 || selectedAnimation >= clipNameList.Count )
			return;
		
		
		// Stopping first rewinds whatever was playing, so the chosen clip starts from its
		// beginning.
		modelAnimation.Stop();
		modelAnimation.Play( clipNameList[selectedAnimation] );
	}
	
	public void OnAnimationStop()
	{
		if ( modelAnimation == null )
			return;
	
		
		modelAnimation.Stop();
	}
	
	
	
	
	void LoadDummyTarget(string resourcePath)
	{
		if ( dummyTarget != null )
		{
			GameObject.DestroyImmediate(dummyTarget);
		}
		
		
		
		GameObject prefab			= ResourceManager.Load<GameObject>(resourcePath, false);
		if ( prefab == null )
			return;
		
		// Placed 7 units along z and turned 180 degrees about y, so it faces back toward the
		// origin.
		GameObject go				= GameObject.Instantiate(prefab, new Vector3(0f, 0f, 7f), Quaternion.Euler(0f, 180f, 0f)) as GameObject;
		if ( go == null )
			return;
		
		go.name						= "_DummyTarget";
		go.SetActive(true);
		
		
		// Disabling its Animation keeps the target in its default pose.
		Animation anim				= go.GetComponentInChildren<Animation>();
		if ( anim != null )
			anim.enabled			= false;
		
		
		
		
		// The prefab must carry an Entity, since LockState is set on it without a check.
		dummyTarget					= go.GetComponent<Entity>();
		dummyTarget.LockState		= true;
		
		
		
		
		
		SwitchEquipment switchEquipment		= go.GetComponent<SwitchEquipment>();
		if ( switchEquipment != null )
		{
			List<ItemKey> list				= new List<ItemKey>();
			
			for ( int i = 0; i < 7; ++ i )
			{
				list.Add(new ItemKey());
			}
			
			// partsItemKeyList is not serialized, so it must be assigned before this runs.
			// Slotting uses seven slots indexed by PartsType, as in DirectRun.switchEquipment.
			foreach ( ItemKey itemKey in partsItemKeyList )
			{
				if ( GameFramework.GetClassType((uint)itemKey.TableID) == GameFramework.GetClassType((uint)dummyTarget.TableID) )
				{
					PartsType partsType		= GameFramework.Instance.GetPartsType((uint)itemKey.TableID);
					list[(int)partsType]	= itemKey;
					itemKey.Equip			= true;
				}
				else
				{
					itemKey.Equip			= false;
				}
			}
			
			switchEquipment.SetEquipParts(list);
			switchEquipment.SetClassType(GameFramework.GetClassType((uint)dummyTarget.TableID));
			
			switchEquipment.ChangeArmor_();
			switchEquipment.ChangeWeapon_L();
			switchEquipment.ChangeWeapon_R();
		}
	}
}
