/*
 * Fills one gacha entry. SetGachaItem shows either the special or the normal group by gacha sort,
 * clears the NPC grid, names the entry after its first NPC and builds one display-only card per
 * NPC table ID before the UIGrid lays them out. SetNpcPrefab builds each card, and SetNpcGrade
 * trims its grade sprites to the NPC's data.
 */
using UnityEngine;

public class ShopGachaItem : MonoBehaviour {
	
	public Transform 	m_CollectionNpcPrefab;		// 콜렉션 Npc Prefab

	Transform 			Group_Spcial;
	Transform 			Group_Normal;
	UILabel 			Label_Name;
	Transform 			GridTransform;

	float 				NpcPrefab_Side = 0.85f;

	void Awake()
	{
		Group_Spcial 	= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Special");
		// Both groups start hidden, so nothing shows until SetGachaItem picks one.
		Group_Spcial.gameObject.SetActive(false);
		Group_Normal		= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Normal");
		Group_Normal.gameObject.SetActive(false);
		Label_Name		= GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Name");
		GridTransform	= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_NpcList/Grid");
	}

	public void SetGachaItem(UniqueInfo info)
	{
		if (info == null)
			return;
		
		if (GridTransform == null)
			return;

		if (info.GachaSort == CollectionCategoty.CAMP_GUARDIAN)		{
			Group_Spcial.gameObject.SetActive(true);
			Group_Normal.gameObject.SetActive(false);

		}else		{
			Group_Spcial.gameObject.SetActive(false);
			Group_Normal.gameObject.SetActive(true);
		}

		// DestroyImmediate removes each child at once, so childCount falls on each pass; a
		// deferred Destroy would leave the count unchanged and the loop would not end.
		while( GridTransform.childCount > 0)
			GameObject.DestroyImmediate( GridTransform.GetChild(0).gameObject);

		for (int i = 0; i < info.npcDataList.Count; ++i )		{
			int nNpcTableId = info.npcDataList[i];

			if (i == 0)			{
				NPCData npcData;
				// If the first NPC is not in the table, the method returns before building any
				// card or repositioning the grid.
				if( !GameFramework.Instance._NPCTable.GetDataFromTableID( nNpcTableId, out npcData))
					return;
				
				// The class name sits inside an NGUI color tag closed by [-], ahead of the NPC's
				// name.
				Label_Name.text = "[EBDEA0]" + GameUtil.GetNpcClassString( info.troopClassType) + "[-] "+ NameStringTable.GetNameString(npcData.iNameCode);
			}

			SetNpcPrefab(nNpcTableId);
		}

		GridTransform.GetComponent<UIGrid>().Reposition();
	}

	// Npc 프리팹을 생성해서 보관함에 위치를 시킵니다.
	void SetNpcPrefab( int nTableID)
	{
		NPCData npcData;
		if( !GameFramework.Instance._NPCTable.GetDataFromTableID( nTableID, out npcData))
			return;

		NpcUniqueData npcUniqueData	= NPCUtil.GetNpcUniqueData( npcData.iUnique); 
		if( npcUniqueData == null) {
			return;
		}

		Transform collectionItem	= Object.Instantiate(m_CollectionNpcPrefab) as Transform;
		collectionItem.transform.parent		= GridTransform;
		collectionItem.transform.localPosition	= Vector3.zero;
		collectionItem.transform.localScale	= new Vector3(NpcPrefab_Side, NpcPrefab_Side, 0); // 원래 크기에서 작아 보이게 하기 위해서..

		// 모습 가리기 UI
		collectionItem.Find( "Sprite_Screen").gameObject.SetActive( false);
		collectionItem.Find( "Sprite_New").gameObject.SetActive( false);

		collectionItem.Find( "Sprite_GetReward").gameObject.SetActive( false);
		collectionItem.Find( "Sprite_Complete").gameObject.SetActive( false);

		collectionItem.Find( "Sprite_Special").gameObject.SetActive( false);
		collectionItem.Find( "Label_Special").gameObject.SetActive( false);

		// 눌리지 않도록
		UIButton collectionItemImageButton 	= collectionItem.GetComponent<UIButton> ();
		// This and the BoxCollider below are disabled, so the card only displays.
		collectionItemImageButton.enabled 	= false;

		// 멀티 portrait 로딩
		SlotIcon[] arrayCS 					= collectionItem.GetComponentsInChildren< SlotIcon> ();
		GameUtil.SetMultiPortraitLargeSprite<SlotIcon>( arrayCS, npcData.GetPrefabs(0));

		UISprite iconClass					= collectionItem.Find( "Sprite_Class").GetComponent< UISprite>();
		iconClass.spriteName = GameUtil.GetTroopClassSpriteLarge(npcUniqueData.eTroopClassType);

		// Npc 등급
		SetNpcGrade( npcData, npcUniqueData, collectionItem);
		
		//idle Animation 시작
		collectionItem.GetComponent<ScrollItemChar> ().ItemTableID 		= npcData.iTableID;

		collectionItem.GetComponent<BoxCollider> ().enabled 				= false;
	}

	void SetNpcGrade( NPCData npcData,  NpcUniqueData uniqueData, Transform collectionItem)
	{
		Transform gradeTransform		= GameUtil.FindChildRecursiveType<Transform>(collectionItem, "Group_Grade");
		Transform gradeSlotTransform	= GameUtil.FindChildRecursiveType<Transform>(collectionItem, "Group_GradeSlot");

		// Read once before the loop, so destroying children inside it does not change the pass
		// count; sprites are looked up by name, so removals do not shift later lookups.
		int maxGrade						= gradeTransform.childCount;

		// At index i, a slot sprite stays if i is below iMaxGrade and an icon stays if i is below
		// iGrade; the others are destroyed. For example, 5 children, iMaxGrade 4 and iGrade 2 keep
		// slots 0 to 3 and icons 0 and 1.
		for( int i = 0; i < maxGrade; i++)	{
			UISprite slotGradeIcon 		= GameUtil.FindChildRecursiveType< UISprite>(gradeTransform, "Sprite_"+i.ToString());
			UISprite slotGrade			= GameUtil.FindChildRecursiveType< UISprite>(gradeSlotTransform, "Sprite_"+i.ToString());

			if (slotGrade != null)			{
				slotGrade.gameObject.SetActive(false);

				if( i < uniqueData.iMaxGrade)				{
					slotGrade.gameObject.SetActive(true);
				}else				{
					Object.DestroyImmediate(slotGrade.gameObject);
				}
			}

			if (slotGradeIcon != null)			{
				slotGradeIcon.gameObject.SetActive(false);

				if( i < npcData.iGrade)				{
					slotGradeIcon.gameObject.SetActive(true);
				}else					{
					Object.DestroyImmediate(slotGradeIcon.gameObject);
				}
			}
		}
	}


}
