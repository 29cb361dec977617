/*
 * Fills one inventory slot from an ItemKey. It looks up the icon, grade, price and class
 * restriction in the weapon, armor or accessory table, shows an ability gain compared with
 * equipped gear, and switches the slot between normal and sell mode. ToggleChangeFunc checks
 * whether the item may be sold, and keeps the static HeroStatusPanel.g_iSelectSellItemCount in
 * step with the slots selected across the inventory. SetSellMode reads m_kItemKey, so UpdateItem
 * must set it first. A slot whose table entry is missing destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemInventory : MonoBehaviour
{
	private UISprite m_spriteGrade = null;
	private UISprite m_spriteIcon = null;
	private UILabel m_labelCount = null;
	private UILabel m_labelRed = null;
	private GameObject m_objNewIcon = null;
	private GameObject m_objSpriteEquip = null;
	private GameObject m_objHide = null;

	private UISprite m_spriteAbility_BG = null;
	private UILabel m_labelAbility = null;

	/// <summary>
	/// Turned off for treasure items and set back to true on every UpdateItem call.
	/// </summary>
	private bool m_bEnableSell = true;
	/// <summary>
	/// When set, UpdateItem passes the icon's tooltip info to this object.
	/// </summary>
	[NonSerialized]
	public GameObject m_objTooltipMessageReceiver = null;
	[NonSerialized]
	public UIToggle m_toggleSelect = null;
	[NonSerialized]
	public ItemKey m_kItemKey = null;
	/// <summary>
	/// For a default-case accessory this is ShellPrice times the stack count; for example, 50 × 3 =
	/// 150.
	/// </summary>
	[NonSerialized]
	public int m_iPrice = 0;

	/// <summary>
	/// Set when the item belongs to a class other than g_iSelectClass; it hides the slot outside
	/// sell mode and skips the ability comparison.
	/// </summary>
	private bool m_bDisableEquipGear = false;

	void Awake()
	{
		m_spriteGrade = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Grade");
		m_spriteIcon = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Icon");
		m_labelCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Count");
		m_labelRed = GameUtil.FindChildRecursiveType<UILabel>(transform, "label_red");
		m_objNewIcon = transform.Find("Sprite_New").gameObject;
		m_objSpriteEquip = transform.Find("Sprite_Equip").gameObject;
		m_objHide = transform.Find("Sprite_Hide").gameObject;
		m_toggleSelect = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Button_Select");

		m_spriteAbility_BG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Ability_BG");
		m_labelAbility = GameUtil.FindChildRecursiveType<UILabel>(transform, "Lebel_Ablilty");

		// Every visual starts blank or off, so the slot shows nothing until UpdateItem fills it.
		GameUtil.SetUISprite(m_spriteGrade, string.Empty);
		GameUtil.SetUISprite(m_spriteIcon, string.Empty);
		GameUtil.SetLabelText(m_labelCount, string.Empty);
		GameUtil.SetLabelText(m_labelRed, string.Empty);

		m_objNewIcon.SetActive(false);
		m_objSpriteEquip.SetActive(false);
		m_objHide.SetActive(false);

		m_toggleSelect.value = false;
		m_toggleSelect.gameObject.SetActive(false);

		m_spriteAbility_BG.gameObject.SetActive(false);
		m_labelAbility.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reacts to the current toggle value. When the toggle is on, each rule that forbids a sale
	/// shows a message and turns the toggle back off, so the toggle stays on only for sellable
	/// items.
	/// </summary>
	public void ToggleChangeFunc()
	{
		if (m_kItemKey == null)
			return;

		//check enable to Sell
		if (m_toggleSelect.value == true)
		{
			if (m_bEnableSell == false)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENABLE_SELL, eMessageBox.MSG_TYPE_OK, null);
				m_toggleSelect.value = false;
				return;
			}

			if (m_kItemKey.Equip == true)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL1, eMessageBox.MSG_TYPE_OK, null);
				m_toggleSelect.value = false;
				return;
			}

			// Accessories with SellType 1 cannot be sold; items not in the accessory table skip
			// this check.
			AccessoryData accessoryData = null;
			if (GameFramework.Instance._AccessoryTable.GetData((uint)m_kItemKey.TableID, out accessoryData))
			{
				if (accessoryData.SellType == 1)
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL5, eMessageBox.MSG_TYPE_OK, null);
					m_toggleSelect.value = false;
					return;
				}
			}

			RecvItemData data = RecvGlobalValue.GetRecvItemData(m_kItemKey.genericID);

			// A positive iEquipClass blocks the sale, just as SetSellMode treats that item as
			// equipped.
			if (data.iEquipClass > 0)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL2, eMessageBox.MSG_TYPE_OK, null);
				m_toggleSelect.value = false;
				return;
			}

			// The count goes up first and is rolled back if it goes over the limit: with a limit
			// of 20 and 20 already selected, 21 > 20 shows the message and the count returns to
			// 20.
			HeroStatusPanel.g_iSelectSellItemCount++;
			if (HeroStatusPanel.g_iSelectSellItemCount > ScrollViewPlayerParts.MAX_SELECT_ITEM_COUNT)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_ITEM_SELECT_MAX_COUNT_OVER, eMessageBox.MSG_TYPE_OK, null);
				m_toggleSelect.value = false;
				HeroStatusPanel.g_iSelectSellItemCount--;
				return;
			}
		}
		else
		{
			// Deselecting lowers the count but never below zero.
			if (HeroStatusPanel.g_iSelectSellItemCount > 0)
				HeroStatusPanel.g_iSelectSellItemCount--;
		}
	}

	/// <summary>
	/// Collects the equipped weapons and armor, leaving out armor with SlotNo 2, and compares
	/// CutScene.getValue for the selected class with the candidate item. For the same table type,
	/// the gain is shown only when it is positive. For example, an equipped weapon worth 120 and a
	/// candidate worth 150 show "▲ 30".
	/// </summary>
	private void UpdateItemCompare(ItemKey itemKey)
	{
		List<ItemKey> supplyMainWeapon = new List<ItemKey>();

		ClassType classType = (ClassType)RecvGlobalValue.g_iSelectClass;
		
		foreach (ItemKey myKey in GameFramework.Instance.supplyPartsList)
		{
			if (myKey.Equip)
			{
				TableType tableType = GameFramework.Instance.GetTableType((uint)myKey.TableID);
				if (tableType == TableType._Weapon || tableType == TableType._Armor)
				{
					ArmorData kArmorData = null;
					if (tableType == TableType._Armor
						&& GameFramework.Instance._ArmorTable.GetData((uint)myKey.TableID, out kArmorData)
						&& kArmorData.SlotNo == 2)
					{
						continue;
					}
					
					supplyMainWeapon.Add(myKey);
				}
			}
		}
				
		foreach (ItemKey myKey in supplyMainWeapon)
		{
			// An equipped candidate skips every entry, so no comparison is made for it.
			if (itemKey.Equip) continue;
			TableType tableType = GameFramework.Instance.GetTableType((uint)myKey.TableID);
			if (tableType == TableType._Weapon
				|| tableType == TableType._Armor)
			{
				int myValue = CutScene.getValue(classType, tableType, (uint)myKey.TableID);
				// A negative equipped value is treated as 0, so the gain is measured from zero.
				if (myValue < 0) myValue = 0;

				TableType selectTableType = GameFramework.Instance.GetTableType((uint)itemKey.TableID);
				if (tableType == selectTableType)
				{	
					int selectValue = CutScene.getValue(classType, selectTableType, (uint)itemKey.TableID);

					if (selectValue > myValue)
					{
						showItemAbility(true, selectValue - myValue);
					}
					else
					{
						showItemAbility(false, -1);
					}
					// The first entry of the same type decides the result, and the loop ends
					// there.
					break;
				}
				else if (selectTableType == TableType._Weapon
					|| selectTableType == TableType._Armor)
				{	
					int selectValue = CutScene.getValue(classType, selectTableType, (uint)itemKey.TableID);
					// An entry of a different type shows the candidate's full value; a later entry
					// can replace this badge.
					if (selectValue > 0)
					{
						showItemAbility(true, selectValue);
					}
				}
			}
		}
		
		// With no weapon or armor equipped, the candidate's own value, when positive, counts as
		// the whole gain.
		if (supplyMainWeapon.Count == 0
			&& itemKey.Equip == false)
		{
			TableType tableType = GameFramework.Instance.GetTableType((uint)itemKey.TableID);
			if (tableType == TableType._Weapon
				|| tableType == TableType._Armor)
			{
				int myValue = CutScene.getValue(classType, tableType, (uint)itemKey.TableID);
				if (myValue > 0)
				{
					showItemAbility(true, myValue);
				}
			}
		}
	}

	/// <summary>
	/// The background and the label are switched together. N0 adds group separators, so 1500 shows
	/// as "▲ 1,500" in cultures that use commas.
	/// </summary>
	private void showItemAbility(bool isShow, int value = -1)
	{
		m_spriteAbility_BG.gameObject.SetActive(isShow);
		m_labelAbility.gameObject.SetActive(isShow);

		if (isShow)
		{
			m_labelAbility.text = "▲ " + value.ToString("N0");
		}
	}

	/// <summary>
	/// 아이템 인벤토리 정보로 갱신한다
	/// </summary>
	public void UpdateItem(ItemKey itemKey, bool sellMode = false)
	{
		// A null key leaves the slot as it was.
		if (itemKey == null)
			return;

		m_kItemKey = itemKey;
		// The flags are reset on each call, so a reused slot does not keep the previous item's
		// restrictions or badge.
		m_bDisableEquipGear = false;
		m_bEnableSell = true;
		showItemAbility(false, -1);

		// The parts type picks the table: main weapons come from the weapon table, secondary
		// weapons from the armor table for melee or the weapon table for range, and armor and
		// accessories from their own tables.
		PartsType partsType = GameFramework.Instance.GetPartsType((uint)itemKey.TableID);

		ArmorData armorData = null;
		WeaponData weaponData = null;
		AccessoryData accessoryData = null;

		string strIconName = string.Empty;
		string strGradeSprite = string.Empty;

		switch (partsType)
		{
			case PartsType.Weapon_P:
				if (!GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData))
				{
					// With no table entry the slot destroys itself at once and returns, so the
					// caller must not use this component afterwards.
					DestroyImmediate(gameObject);
					return;
				}

				strIconName = weaponData.IconImage;
				strGradeSprite = GameUtil.GetItemGradeSprite(weaponData.Grade);

				if (weaponData.Race != RecvGlobalValue.g_iSelectClass)
					m_bDisableEquipGear = true;

				m_iPrice = weaponData.ShellPrice;
				break;
			// A class other than Melee or Range leaves the icon and grade sprites empty.
			case PartsType.Weapon_S:
				ClassType classType = GameFramework.GetClassType((uint)itemKey.TableID);

				if (classType == ClassType.Melee)
				{
					if (!GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
					{
						DestroyImmediate(gameObject);
						return;
					}

					strIconName = armorData.IconImage;
					strGradeSprite = GameUtil.GetItemGradeSprite(armorData.Grade);

					if (armorData.Race != RecvGlobalValue.g_iSelectClass)
						m_bDisableEquipGear = true;

					m_iPrice = armorData.ShellPrice;
				}
				else if (classType == ClassType.Range)
				{
					if (!GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData))
					{
						DestroyImmediate(gameObject);
						return;
					}

					strIconName = weaponData.IconImage;
					strGradeSprite = GameUtil.GetItemGradeSprite(weaponData.Grade);

					if (weaponData.Race != RecvGlobalValue.g_iSelectClass)
						m_bDisableEquipGear = true;

					m_iPrice = weaponData.ShellPrice;

				}
				break;
			case PartsType.Armor:
				if (!GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
				{
					DestroyImmediate(gameObject);
					return;
				}

				strIconName = armorData.IconImage;
				strGradeSprite = GameUtil.GetItemGradeSprite(armorData.Grade);

				if (armorData.Race != RecvGlobalValue.g_iSelectClass)
					m_bDisableEquipGear = true;

				m_iPrice = armorData.ShellPrice;
				break;
			case PartsType.Ring:
			case PartsType.Wing:
			case PartsType.Earring:
			case PartsType.Necklace:
				if (!GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out accessoryData))
				{
					DestroyImmediate(gameObject);
					return;
				}

				strIconName = accessoryData.IconImage;
				strGradeSprite = GameUtil.GetItemGradeSprite(accessoryData.Grade);

				RecvItemData data = RecvGlobalValue.GetRecvItemData(itemKey.genericID);
				// The slot stays usable when iEquipClass is 0 or equals the selected class.
				if (data.iEquipClass != RecvGlobalValue.g_iSelectClass && data.iEquipClass != 0)
					m_bDisableEquipGear = true;
				else
					m_bDisableEquipGear = false;

				m_iPrice = accessoryData.ShellPrice;
				break;
			default:
				if (!GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out accessoryData))
				{
					DestroyImmediate(gameObject);
					return;
				}

				strIconName = accessoryData.IconImage;
				strGradeSprite = GameUtil.GetItemGradeSprite(accessoryData.Grade);

				// Treasure items are marked unsellable; other items are priced per stack.
				if (accessoryData.CashUseType == CashUseType.Treasure)
					m_bEnableSell = false;
				else
					m_iPrice = (accessoryData.ShellPrice * itemKey.count);

				break;
		}

		// Restricted items get no ability badge; the badge was already hidden above.
		if (!m_bDisableEquipGear) 
		{
			UpdateItemCompare(itemKey);
		} 
		
		// The overlay and the red label are cleared before the mode-specific state is applied.
		SetHide(false, string.Empty);
		m_objSpriteEquip.SetActive(itemKey.Equip);

		// In sell mode a restricted item stays visible and shows only the red label; outside sell
		// mode it is covered by the hide overlay.
		if (sellMode == true)
		{
			if (m_bDisableEquipGear)
			{
				GameUtil.SetLabelText(m_labelRed, StringManager.GetUIString(eUIString.UISTRING_DISABLE_EQUIP));
			}
			else
			{
				GameUtil.SetLabelText(m_labelRed, string.Empty);
			}
		}
		else
		{
			if (m_bDisableEquipGear)
			{
				SetHide(true, StringManager.GetUIString(eUIString.UISTRING_DISABLE_EQUIP));
			}
			else
			{
				SetHide(false, string.Empty);
			}
		}


		// The new marker changes only for items found in g_listRecvItems.
		if (RecvGlobalValue.g_listRecvItems.ContainsKey(itemKey.genericID))
		{
			RecvItemData kRecvItemData = RecvGlobalValue.g_listRecvItems[itemKey.genericID];
			m_objNewIcon.SetActive(kRecvItemData.bIsNew);
		}

		// A count appears only for stacks of more than one.
		if (itemKey.count > 1)
		{
			m_labelCount.text = itemKey.count.ToString();
		}
		else
		{
			m_labelCount.text = string.Empty;
		}

		GameUtil.SetUISprite(m_spriteIcon, strIconName);
		GameUtil.SetUISprite(m_spriteGrade, strGradeSprite);

		if (m_objTooltipMessageReceiver != null)
		{	
			SlotIcon kSlotIcon = m_spriteIcon.GetComponent<SlotIcon>();		//슬롯 클릭 이벤트를 부모로 넘긴다.
			kSlotIcon.UpdateTooltipInfo(itemKey, false, m_objTooltipMessageReceiver, true, false);
		}

		// This comes last because SetSellMode may call SetHide again and override the overlay and
		// label set above.
		if (sellMode == true)
		{
			SetSellMode();
		}
		else
		{
			CloseSellMode();
		}
	}

	/// <summary>
	/// Hiding also turns the select toggle off and hides it; unhiding does not bring the toggle
	/// back, since SetSellMode and CloseSellMode control that.
	/// </summary>
	public void SetHide(bool isHide, string strReason = "")
	{
		m_objHide.SetActive(isHide);

		GameUtil.SetLabelText(m_labelRed, strReason);

		if (isHide == true)
		{
			m_toggleSelect.value = false;
			m_toggleSelect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Even after SetHide has hidden the toggle, the last two lines show it again with its value
	/// off. ToggleChangeFunc then enforces which items can actually be selected.
	/// </summary>
	public void SetSellMode()
	{
		if (m_bEnableSell == true)
		{
			if (m_kItemKey.Equip == true)
			{	//장착중이라면.. 판매 못함.
				SetHide(true, StringManager.GetUIString(eUIString.UISTRING_ITEM_EQUIPED));
			}


			RecvItemData data = RecvGlobalValue.GetRecvItemData(m_kItemKey.genericID);
			if (data.iEquipClass > 0)
			{
				SetHide(true, StringManager.GetUIString(eUIString.UISTRING_ITEM_EQUIPED));
			}
		}
		else
		{
			SetHide(true, StringManager.GetUIString(eUIString.UISTRING_DISABLE_SELL));
		}

		m_toggleSelect.value = false;
		m_toggleSelect.gameObject.SetActive(true);

	}

	/// <summary>
	/// Turns the selection off and hides the toggle, returning the slot to normal mode.
	/// </summary>
	public void CloseSellMode()
	{
		m_toggleSelect.value = false;
		m_toggleSelect.gameObject.SetActive(false);
	}
}
