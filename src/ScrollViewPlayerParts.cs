/*
 * Builds the hero's parts inventory grid and drives selling and equipping of parts through server
 * packets. UpdateList fills the grid with one slot per owned part up to the capacity and pads the
 * rest with empty slots. Tooltip buttons route to SellItem or EquipItem. A sale goes through the
 * panel's confirm box, which calls Send_Packet_SellUnit or SellCheckNo, and the reply removes sold
 * entries and rebuilds the grid. Equipping over a part already worn in that slot sends an unequip
 * packet first and the equip packet only from its reply, so the private fields below carry the
 * request's state between the calls until the equip reply clears them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class ScrollViewPlayerParts : MonoBehaviour {
	public Transform prefab;
	public HeroStatusPanel playerPanel;
	public scPlayerInfo playerInfo;
	public scPlayerImage playerImage;

	/// <summary>
	/// Item being equipped or unequipped; kept across the packet round trips so
	/// Send_Packet_EquipUnit, the retry handlers and the reply handler all act on the same key.
	/// </summary>
	ItemKey selectItemKey;
	/// <summary>
	/// Inventory record of selectItemKey, looked up in EquipItem; the reply handler zeroes its
	/// iEquipClass on an unequip.
	/// </summary>
	RecvItemData newItemData;
	/// <summary>
	/// Used as an index into GameFramework's EquipParts by EquipItem and by the reply handler.
	/// </summary>
	PartsType equip_partsType;
	/// <summary>
	/// -1 means no previously worn part was recorded, so the equip packet is sent without an
	/// unequip packet first.
	/// </summary>
	long oldEquipPartsGenericID;
	/// <summary>
	/// Set only when EquipParts existed at request time; the reply releases the old part's record
	/// only when this is set.
	/// </summary>
	bool FrameworkEquipParts;
	/// <summary>
	/// Part that occupied the slot before, kept so the reply can log its removal.
	/// </summary>
	ItemKey OldItemKey;
	
	/// <summary>
	/// Compared with HeroStatusPanel.g_iSelectSellItemCount using "greater than", so a count of 10
	/// is accepted and 11 is refused.
	/// </summary>
	public static int MAX_SELECT_ITEM_COUNT = 10;

	UILabel ItemCount;

	/// <summary>
	/// Keys awaiting sale: built before the confirm box opens, read by Send_Packet_SellUnit on
	/// confirm, and set to null on cancel.
	/// </summary>
	List<ItemKey> m_listSellItems;

	/// <summary>
	/// The count label is looked up under the parent, not under this object, so it sits beside the
	/// scroll view in the hierarchy.
	/// </summary>
	void Awake() 
	{
		ItemCount = GameUtil.FindChildRecursiveType<UILabel>(transform.parent, "Group_ItemCount/Label_Count") ;
	}
	
	void Start() 
	{
		// Overwrites any sort option set in the inspector.
		itemSortOption = ItemSortOption.None;
	}

	/// <summary>
	/// Only filled slots are added; padding slots are not, so the sell and reset loops see real
	/// items only.
	/// </summary>
	List<GameObject> m_listItemObject = new List<GameObject>();	// 아이템 리스트 UpdateList() 될때마다 초기화 돼서 생성됨
	public ItemSortOption itemSortOption;

	/// <summary>
	/// Rebuilds the grid from scratch; the equip and sell reply handlers call it after they change
	/// inventory data.
	/// </summary>
	public void UpdateList()
	{
		// Unity's overloaded equality makes this true once the component has been destroyed, so a
		// late call on a closed panel does nothing.
		if (this == null) {
			return;
		}

		Transform gridItem = transform.Find("Grid_Item");
		if (gridItem == null) {
			return;
		}
		
		// New-item flags are recomputed only when an old snapshot exists: an item is new when its
		// iSeq is not a key of the old list; with no snapshot the flags are left as they are.
		if ( RecvGlobalValue.g_listOldRecvItems != null && RecvGlobalValue.g_listOldRecvItems.Count > 0 )
		{
			foreach( var item in RecvGlobalValue.g_listRecvItems )
			{
				if ( RecvGlobalValue.g_listOldRecvItems.ContainsKey( item.Value.iSeq ) )
				{
					RecvGlobalValue.g_listRecvItems[ item.Key ].bIsNew = false;
				}
				else
				{
					RecvGlobalValue.g_listRecvItems[ item.Key ].bIsNew = true;
				}
			}
		}

		UIGrid grid = gridItem.GetComponent<UIGrid>();	// 그리드 중심으로 아이템 배치
		AIPlayerData playerData = playerPanel.playerInfo;

		int maxItemCount = 0;
		List<ItemKey> listFilteredKey = null;

		// 타 플레이어 정보 등에서 조회할 때는 16개만 표시하도록 해보자
		// * 타 플레이어일 때는 itemSortOption이 동작하지 않음ㅎ
		if ( playerData._bodyKey.genericID == GameFramework.Instance.PlayerKey.genericID)
		{
			// The player's own parts use the framework's capacity and its sorted list.
			maxItemCount = GameFramework.Instance.MaxItemCount;
			listFilteredKey = GameFramework.Instance.GetSortedSupplyPartsList(itemSortOption);

			// 현재 플레이어일 때.
		}
		else
		{
			// Another player's parts show a fixed capacity of 16 in their stored order.
			maxItemCount = 16;
			listFilteredKey = playerData._partList;
		}

		// 리스트 구성 - 아이템 제거
		while(grid.transform.childCount > 0)
		{
			// DestroyImmediate removes the child at once so childCount drops; a deferred Destroy
			// would leave the count unchanged and this loop would not end.
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}
		
		// 리스트 구성 - 아이템 생성
		int itemCount = 0;
		// Example: 23 parts with capacity 16 gives 16 filled slots and no padding; 5 parts with
		// capacity 30 gives 5 filled slots and 25 empty ones.
		int count = Mathf.Min( playerData._partList.Count , maxItemCount) ;

		// 다국어 기준으로 텍스트 변경.
		string countString = StringManager.GetUIString( eUIString.UISTRING_PARTY_INFO_COUNT );
		// The localized template receives the filled count first and the capacity second.
		string itemCountString = string.Format( countString , count.ToString(), maxItemCount.ToString() );

		GameUtil.SetLabelText( ItemCount , itemCountString );
		
		m_listItemObject.Clear();
		for(int i=0; i < count; i++) 
		{
			ItemKey kItemKey = listFilteredKey[ i ];
			PartsType type = GameFramework.Instance.GetPartsType((uint)kItemKey.TableID);

			GameObject itemObj = (Instantiate(prefab) as Transform).gameObject;
			GlobalUtils.SetLayer(itemObj, grid.gameObject.layer);
			
			itemObj.transform.parent = grid.transform;
			itemObj.transform.localScale = Vector3.one;
			
			ItemInventory itemInfo = itemObj.GetComponent<ItemInventory>();
			// This object becomes the slot's tooltip receiver; OnClickTooltipSell and
			// OnClickTooltipEquip below take the SlotIcon they are handed.
			itemInfo.m_objTooltipMessageReceiver = this.gameObject;
			itemInfo.UpdateItem( kItemKey , HeroStatusPanel.g_bSelectSellMode);
			m_listItemObject.Add(itemObj);
			
			itemCount++;
		}

		// Padding slots get no ItemInventory data and are not tracked, so they cannot be selected
		// for sale.
		for(int i=itemCount; i < maxItemCount; i++)
		{
			GameObject itemObj = (Instantiate(prefab) as Transform).gameObject;
			itemObj.SetActive(true);
			GlobalUtils.SetLayer(itemObj, grid.gameObject.layer);
			
			itemObj.transform.parent = grid.transform;
			itemObj.transform.localScale = Vector3.one;
			
		}

		// Repositioning once after all children are added lays out the whole grid in one pass.
		grid.Reposition();
	}

	// 선택 판매 버튼 눌렀을 경우.
	private void OnButtonSelectItemsSell()
	{
		// Sells every slot whose select toggle is on; a fresh list replaces any earlier selection.
		m_listSellItems = new List<ItemKey>();

		// 목록에서 선택된 아이템 구함
		for(int i=0; i < m_listItemObject.Count; i++)
		{
			if ( m_listItemObject[i] == null ) 
				continue;

			GameObject itemObj = m_listItemObject[i];
			itemObj.SetActive(true);

			ItemInventory itemInfo = itemObj.GetComponent<ItemInventory>();
			if ( itemInfo != null && itemInfo.m_toggleSelect.value )
			{
				m_listSellItems.Add( itemInfo.m_kItemKey );
			}
		}

		if ( m_listSellItems.Count > 0 )
		{
			// The limit is read from the panel's global selection counter, not from the size of
			// the list just built.
			if ( HeroStatusPanel.g_iSelectSellItemCount > MAX_SELECT_ITEM_COUNT )
			{
				// 메세지 박스 표시 : 최대 선택 판매 개수가 넘는 경우
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_ITEM_SELECT_MAX_COUNT_OVER, eMessageBox.MSG_TYPE_OK);
				return;
			}


			// The panel's confirm box calls Send_Packet_SellUnit on OK and SellCheckNo on cancel.
			playerPanel.ShowSellMessageBox(m_listSellItems, prefab.gameObject, Send_Packet_SellUnit, SellCheckNo);
		}
		else
		{
			// 메세지 박스 표시 : 판매할 아이템을 먼저 선택하여 주십시오.
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_NEED_SELECT_FOR_SELL );
		}	
	}

	void OnClickTooltipSell(SlotIcon slotIcon)
	{
		SellItem( slotIcon.ItemKey );
	}

	void OnClickTooltipEquip(SlotIcon slotIcon)
	{
		EquipItem( slotIcon.ItemKey );
	}

	// 한 개 판매
	public void SellItem( ItemKey itemKey )
	{
		// Checks run in order (equipped, marked unsellable in the accessory table, worn by a
		// class), and the first failing one shows its message and stops.
		if ( itemKey == null )
			return;

		// 장착중인 아이템은 판매 불가능 합니다.
		if ( itemKey.Equip )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL1, eMessageBox.MSG_TYPE_OK);
			return;
		}

		// 판매 불가능 아이템
		AccessoryData data;
		// When the table has no entry for the ID, GetData fails and this check does not block the
		// sale.
		if ( GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out data) && data.SellType == 1 )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL5, eMessageBox.MSG_TYPE_OK);
			return;		
		}
		
		// 인벤토리에서 해당아이템 서버키에서 데이터 검색
		RecvItemData itemData = RecvGlobalValue.GetRecvItemData( itemKey.genericID );

		// 장착 가능한 캐릭터가 지정되어 있음.
		if ( itemData.iEquipClass > 0 ) 
		{		
			// EquipItem sets iEquipClass to the selected class when equipping and the reply resets
			// it to 0 on unequip, so a positive value means some class wears the part.
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL2, eMessageBox.MSG_TYPE_OK);
			return;
		}	

		// A single sale reuses the multi-sell confirm flow with a one-element list.
		m_listSellItems = new List<ItemKey>();
		m_listSellItems.Add( itemKey );

		playerPanel.ShowSellMessageBox(m_listSellItems, prefab.gameObject, Send_Packet_SellUnit, SellCheckNo);
	}
	
	

	/// <summary>
	/// Toggles a part: an equipped key is unequipped, otherwise it is equipped in its parts slot.
	/// Validation failures return before the loading flag and icon are set.
	/// </summary>
	public void EquipItem(ItemKey newk)
	{
		if (newk == null) {
			return;
		}

		RecvItemData newItemData1 = RecvGlobalValue.GetRecvItemData( newk.genericID );
		// A part bound to a class other than the selected one is refused; an unbound part (0) or
		// one missing from inventory passes this check.
		if ( newItemData1 != null && newItemData1.iEquipClass > 0 )
		{
			if ( newItemData1.iEquipClass != RecvGlobalValue.g_iSelectClass )
			{
				// 착용 가능한 캐릭터가 아닐 경우
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL2, eMessageBox.MSG_TYPE_OK);
				return;
			}
		}

		selectItemKey = newk;

		// 착용 가능한 아이템인지 체크
		int playerClassType = GameFramework.Instance.PlayerKey.TableID;
		ClassType nowClassType = GameFramework.GetClassType((uint)playerClassType);

		ClassType itemClassType = GameFramework.GetClassType((uint)selectItemKey.TableID);
		// A class type of 0 on the item means any class may wear it.
		if (itemClassType != nowClassType && itemClassType != 0) {
			// "착용 할 수 없는 아이템입니다.",
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_CANNOT_EQUIP1);
			return;
		}
		
		// 착용하려고 하는 아이템의 종류 체크
		equip_partsType = GameFramework.Instance.GetPartsType((uint)selectItemKey.TableID);
		// Parts types whose numeric value is 7 or more are rejected without a message; this also
		// keeps iEquipParts a valid slot index below.
		if ((int)equip_partsType >= 7) {
			//착용 불가능한 아이템입니다.
			return;
		}
		
		// 이미 착용한 아이템인지 검사
		newItemData = RecvGlobalValue.GetRecvItemData( selectItemKey.genericID );
		if ( newItemData == null )
		{
			// 현재 인벤토리에 없는 아이템임
			return;
		}

		// An already equipped key means unequip: the packet carries CLASS 0 and this item's ID,
		// and the reply's Equip branch clears it.
		if (selectItemKey.Equip) {
			if ( GlobalVersionDefine.g_bIsNetwork )
			{
				string packet_name = "Packet_EquipUnit";
				JSONObject json = new JSONObject();
				json.Add("USERKEY", RecvGlobalValue.g_iUserID);
				json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
				json.Add("SESSION", RecvGlobalValue.g_iSessionID);
				json.Add("CLASS", 0);
				json.Add("TYPE", 1);
				json.Add("VALUE", selectItemKey.genericID);
				string value = json.ToString();

				WebPacketModule.kInst.SendPacket( packet_name, value, Recv_Packet_EquipUnit, Recv_Packet_UnEquipUnit_Fail);
			}
		}
		else
		{
			// The class binding is written locally before the server confirms.
			newItemData.iEquipClass = RecvGlobalValue.g_iSelectClass;
			oldEquipPartsGenericID = -1;

			// 모듈 변경
			int iEquipParts = (int)equip_partsType;

			if ( GameFramework.Instance.EquipParts != null )
			{
				// 현재 플레이 중일 경우에만 갱신.
				FrameworkEquipParts = true;
				// The old part's Equip flag is cleared locally before its unequip packet is sent.
				GameFramework.Instance.EquipParts[iEquipParts].Equip = false;
				OldItemKey = GameFramework.Instance.EquipParts[iEquipParts];
				oldEquipPartsGenericID = GameFramework.Instance.EquipParts[iEquipParts].genericID;
			}

			if ( GlobalVersionDefine.g_bIsNetwork )
			{
				if ( oldEquipPartsGenericID != -1 )
				{
					string packet_name = "Packet_EquipUnit";
					JSONObject json = new JSONObject();
					json.Add("USERKEY", RecvGlobalValue.g_iUserID);
					json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
					json.Add("SESSION", RecvGlobalValue.g_iSessionID);
					json.Add("CLASS", 0);
					json.Add("TYPE", 1);
					json.Add("VALUE", oldEquipPartsGenericID);
					string value = json.ToString();

					// Chained: Send_Packet_EquipUnit runs only as the success callback of this
					// unequip, ignoring the reply text; a failure retries the whole EquipItem.
					WebPacketModule.kInst.SendPacket( packet_name, value, Send_Packet_EquipUnit, Recv_Packet_UnEquipUnit_Fail);
				}
				else {
					// 이전걸 해제 하지 않았으면 해제 하는 패킷을 보내지 않는다
					Send_Packet_EquipUnit(string.Empty);
				}
			}			
		}

		// Both flags are cleared by the reply handler or by either failure handler.
		RecvGlobalValue.g_bPacketLoad = true;
		DataLoadingIcon.ShowLoadingIcon(true, gameObject.layer);
	}

	void Recv_Packet_UnEquipUnit_Fail(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false, -100);	
		
		// The whole request is rebuilt on retry, so every check and the unequip step run again for
		// selectItemKey.
		GameFramework.Instance.RetryCall(this.Retry_Equip);
	}

	void Retry_Equip()
	{
		EquipItem(selectItemKey);
	}

	/// <summary>
	/// Sends the equip for selectItemKey with the selected class; the string argument is ignored so
	/// this fits the packet callback shape and can be called with string.Empty.
	/// </summary>
	void Send_Packet_EquipUnit(string packet) {
		string packet_name = "Packet_EquipUnit";
		JSONObject json = new JSONObject();
		json.Add("USERKEY", RecvGlobalValue.g_iUserID);
		json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
		json.Add("SESSION", RecvGlobalValue.g_iSessionID);
		json.Add("CLASS", RecvGlobalValue.g_iSelectClass);
		json.Add("TYPE", 1);
		json.Add("VALUE", selectItemKey.genericID);
		string value = json.ToString();

		WebPacketModule.kInst.SendPacket( packet_name, value, Recv_Packet_EquipUnit, Recv_Packet_EquipUnit_Fail);		
	}

	void Recv_Packet_EquipUnit_Fail(string packet)
	{		
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false, -100);	

		// Retries only this equip step, not the earlier unequip.
		GameFramework.Instance.RetryCall(this.Retry_NewItemEquip);
	}

	void Retry_NewItemEquip()
	{
		Send_Packet_EquipUnit(string.Empty);
	}

	/// <summary>
	/// Result 1 is success, -1 and -100 go to the framework's exception handler, and any other
	/// value changes nothing; request state and the loading icon are reset in every case, including
	/// unparsable replies.
	/// </summary>
	void Recv_Packet_EquipUnit(string packet) 
	{
		Debug.Log(packet);
		JSONObject json = JSONObject.Parse(packet);
		if (json != null && json.ContainsKey ("result")) {
			int result = (int)json.GetNumber ("result");
			if (result == 1) {
				SoundManager.kInst.PlayUISound( eUISound.UISOUND_UI_EQUIP_001, false );

				// A key that was equipped when requested means this reply confirms an unequip.
				if (selectItemKey.Equip) {
					//같은 아이템을 장착해제하는 경우
					newItemData.iEquipClass = 0;
					GameFramework.Instance.UnequipPartsItem(equip_partsType);
					HighlightItem (selectItemKey);
					// 아이템 장착 로그 (장착해제)
					ServiceManager.kInst.MarbleLog_ItemEquip( selectItemKey.TableID, (int)selectItemKey.attribute, selectItemKey.propertyValueBonus, 1, selectItemKey.Skill1, selectItemKey.Skill2);
				}
				else {
					
					//다른 아이템을 장착 해제하는 경우					
					if (oldEquipPartsGenericID != -1 && FrameworkEquipParts)
					{
						RecvItemData oldRecvItemData = RecvGlobalValue.GetRecvItemData(oldEquipPartsGenericID);
						if ( oldRecvItemData != null )
						{
							GameFramework.Instance.EquipParts[(int)equip_partsType].Equip = false;
							oldRecvItemData.iEquipClass = 0;

							// 아이템 장착 로그 (장착해제)
							ServiceManager.kInst.MarbleLog_ItemEquip( OldItemKey.TableID, (int)OldItemKey.attribute, OldItemKey.propertyValueBonus, 0, OldItemKey.Skill1, OldItemKey.Skill2);
						}
					}
					GameFramework.Instance.EquipPartsItem(selectItemKey);
					playerImage.HighlightPartsItem(selectItemKey);

					// 아이템 장착 로그 (장착)
					ServiceManager.kInst.MarbleLog_ItemEquip( selectItemKey.TableID, (int)selectItemKey.attribute, selectItemKey.propertyValueBonus, 0, selectItemKey.Skill1, selectItemKey.Skill2);

					// For a weapon, both skills carried on the key are highlighted on the hero
					// image.
					if ( equip_partsType == PartsType.Weapon_P)
					{
						for (int i=0; i<2; i++) {
							int equipedSkill = i==0 ? selectItemKey.Skill1 : selectItemKey.Skill2; 
							playerImage.HighlightSkillItem(equipedSkill);
						}
					}
				}


				// Grid, info panel and hero image are all redrawn from the updated data.
				UpdateList();
				playerInfo.UpdateInfo();
				playerImage.UpdateUI();

				// 메인에서 플레이어 모델 갱신 필요 체크
				if ( SceneMain.instance != null )
				{
					// Raised only while the main scene exists.
					HeroStatusPanel.m_bNeedModelRefresh = true;
				}
			}
			else if (result == -1) {
				GameFramework.Instance.ExceptionCall();
			}	
			else if ( result == -100 )
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
		
		selectItemKey = null;
		newItemData = null;
		oldEquipPartsGenericID = -1;
		FrameworkEquipParts = false;
		
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false, -100);
	}

	// 아이템 판매 팝업에서 취소 눌럿을때
	void SellCheckNo()
	{
		// Cancelling drops the pending list; nothing was sent.
		m_listSellItems = null;
	}

	// 아이템 팔고 팝업 뜨고 확인 눌럿을 때
	void Send_Packet_SellUnit()
	{
		// TYPE 1 asks to sell parts; the reply reports the type back, 1 for parts and 0 for
		// characters.
		DataLoadingIcon.ShowLoadingIcon(true, gameObject.layer);	
		
		if ( GlobalVersionDefine.g_bIsNetwork )
		{			
			string packet_name = "Packet_SellUnit";
			JSONObject json = new JSONObject();
			json.Add("USERKEY", RecvGlobalValue.g_iUserID);
			json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			json.Add("SESSION", RecvGlobalValue.g_iSessionID);
			json.Add("TYPE", 1);

			JSONArray keyArray = new JSONArray();
			for(int i=0; i<m_listSellItems.Count; i++)
			{
				keyArray.Add(m_listSellItems[i].genericID);			
			}
			
			json.Add("VALUE", keyArray);
			string value = json.ToString();

			WebPacketModule.kInst.SendPacket( packet_name, value, Recv_Packet_SellUnit );	
			
			keyArray = null;
		}

		// Set on confirm whether or not a packet was sent.
		RecvGlobalValue.g_bNeedRefreshInfo = true;
	}

	/// <summary>
	/// Unlike the equip reply, success here is result 0. The loading icon is hidden after every
	/// reply, parsed or not.
	/// </summary>
	void Recv_Packet_SellUnit(string packet) 
	{
		JSONObject json = JSONObject.Parse(packet);
		if (json != null)
		{
			// The selection counter resets once the reply parses, whatever the result.
			HeroStatusPanel.g_iSelectSellItemCount = 0;

			int result = (int)json.GetNumber("result");
			if (result == 0)
			{
				int plusGold = (int)json.GetNumber("plusgold");
				int type = (int)json.GetNumber("type");
				string sellItems = json.GetString("value");


				// The sold IDs come as a comma-separated string and empty fields are skipped, e.g.
				// "12,34," yields 12 and 34.
				string[] sellItemId = sellItems.Split(',');
				List<long> listSellItems = new List<long>();

	
				for(int i=0; i < sellItemId.Length; i++)
				{
					if ( string.IsNullOrEmpty( sellItemId[i] ) )
						continue;

					long itemId = Convert.ToInt64(sellItemId[i]);
					listSellItems.Add( itemId );				
				}

				// Gold is added locally from the reply before the sold entries are removed.
				RecvGlobalValue.g_kRecvUserData.iGold += plusGold;
				ActionManager.kInst.Play( eGameEventAction.Action_GetGold, plusGold, 0, 0, 0);

				for(int j=0; j<listSellItems.Count ;j++)
				{
					if ( type == 1 )
					{
						RecvGlobalValue.DeleteRecvItemData( listSellItems[j] );
						GameFramework.Instance.RemoveSupplyPartsList( listSellItems[j] );
					}
					else if ( type == 0 )
					{
						RecvGlobalValue.DeleteRecvNpcData( listSellItems[j] );
						GameFramework.Instance.RemoveSupplyCharList( listSellItems[j] );
					}
				}

				// Rebuild after removal so sold parts disappear from the grid.
				UpdateList();
				TopMenuPanel.UpdateUI();

				// 아이템 판매 로그
				ServiceManager.kInst.MarbleLog_ItemSell(plusGold);

				SoundManager.kInst.PlayUISound( eUISound.UISOUND_ITEM1 , false );

				// 골드 아이콘 반짝이게 해주세요
				TopMenuPanel.instance.ShowIconAnimation( PointType.Gold, TopMenuPanel.instance.default_cost_animation_pos , false );
			}
			else if (result == -1) {
				GameFramework.Instance.ExceptionCall();
			}		
			else if ( result == -100 )
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
			else if ( result == 2091 )
			{
				// 판매 불가능한 아이템입니다.
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL5, eMessageBox.MSG_TYPE_OK);
			}
			else // 기타 오류 (인벤토리에 없는 아이템, 접근 권한 없는 아이템)
			{ 
				// 이미 팔려서 없거나 다른계정의 아이템입니다 등등
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL3, eMessageBox.MSG_TYPE_OK);
				
				// 선택 아이템 재 설정
				for(int i=0; i < m_listItemObject.Count; i++)
				{
					// On other errors every select toggle is cleared so the user must pick again.
					if ( m_listItemObject[i] == null ) 
						continue;

					GameObject itemObj = m_listItemObject[i];
					itemObj.SetActive(true);

					ItemInventory itemInfo = itemObj.GetComponent<ItemInventory>();
					if ( itemInfo != null )
					{
						itemInfo.m_toggleSelect.value = false;
					}
				}

				
			}
		}
		
		DataLoadingIcon.ShowLoadingIcon(false, -100);
	}
		
	//아이템 슬롯 위치 왼쪽 끝으로 이동
	public SlotIcon ScrollItem(ItemKey item) 
	{		
		foreach (SlotIcon slotIcon in gameObject.GetComponentsInChildren<SlotIcon>()) 
		{
			if (slotIcon.ItemKey.genericID == item.genericID) 
			{
				UIPanel uiPanel = transform.GetComponent<UIPanel>();
				Transform itemGrid = transform.Find ("Grid_Item");
				float upEdge = uiPanel.baseClipRegion.y - uiPanel.baseClipRegion.w * 0.5f + uiPanel.clipOffset.y - itemGrid.localPosition.y;
				float downEdge = uiPanel.baseClipRegion.y + uiPanel.baseClipRegion.w * 0.5f + uiPanel.clipOffset.y - itemGrid.localPosition.y;
				BoxCollider boxCollider = slotIcon.GetComponent<BoxCollider>();
				// The slot's parent position is used because the SlotIcon sits on a child of the
				// grid cell.
				float item_top = slotIcon.transform.parent.localPosition.y + boxCollider.center.y - boxCollider.size.y * 0.5f;
				float item_bottom = slotIcon.transform.parent.localPosition.y + boxCollider.center.y + boxCollider.size.y * 0.5f;

				if (item_top < upEdge) {
					transform.GetComponent<UIScrollView>().MoveRelative (new Vector3 (0, upEdge - item_top, 0));
				} else if (item_bottom > downEdge) {
					transform.GetComponent<UIScrollView>().MoveRelative (new Vector3 (0, downEdge - item_bottom, 0));
				}

				return slotIcon;
			}
		}
		return null;
	}

	/// <summary>
	/// Refreshes the hero image for the part's type, then plays the unequip effect on the
	/// scrolled-to slot; no effect is spawned when the slot is not in the grid.
	/// </summary>
	void HighlightItem (ItemKey item)
	{
		PartsType itemPartsType = GameFramework.Instance.GetPartsType ((uint)item.TableID);
		playerImage.UpdateEquipment (itemPartsType);
		SlotIcon slotIcon = ScrollItem (item);
		if (slotIcon == null) {
			return;
		}
		// The effect is parented to this scroll view so it moves with the list.
		ObjectManager.instance.CreateParticle(playerPanel.armorUnequipEffect, slotIcon.transform.position, slotIcon.transform.rotation, null, true, LayerMask.NameToLayer("PickMark")).parent = transform;
	}
}
