using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's own state kept by the framework: the hero (PlayerKey), the owned troops and items,
/// the worn parts, the party set bonuses and the inventory sizes.
/// </summary>
public partial class GameFramework
{
	public CharKey PlayerKey = new CharKey();

	// Owned troops; those in the active party have Equip set.
	public List<CharKey> supplyCharList = new List<CharKey>();

	// Owned items of every table (weapons, armor, accessories, consumables).
	public List<ItemKey> supplyPartsList = new List<ItemKey>();

	// Parts worn by the hero, one slot per PartsType; an empty slot holds a key with TableID -1.
	public List<ItemKey> EquipParts = new List<ItemKey>();

	// Set bonuses the active party earns, at most one per set type.
	public List<SynergyInfo> synergyInfoList = new List<SynergyInfo>();

	// Keys made on the device (no server record) get their own generic IDs.
	long m_lLocalGenericID = 0;

	/// <summary>
	/// Troop inventory size: the table default plus the slots the player has bought.
	/// </summary>
	public int MaxPartyCount
	{
		get { return (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Npc_Default) + RecvGlobalValue.g_kRecvUserData.iNpcExpansion; }
	}

	/// <summary>
	/// Item inventory size: the table default plus the slots the player has bought.
	/// </summary>
	public int MaxItemCount
	{
		get { return (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Item_Default) + RecvGlobalValue.g_kRecvUserData.iItemExpansion; }
	}

	public int EquipPartyCount
	{
		get { return supplyCharList.FindAll(key => key.Equip).Count; }
	}

	void ResetEquipParts()
	{
		EquipParts.Clear();
		for (int i = 0; i < (int)PartsType.Max; i++)
		{
			EquipParts.Add(new ItemKey());
		}
	}

	public void ClearPlayerData()
	{
		PlayerKey = new CharKey();
		supplyCharList.Clear();
		supplyPartsList.Clear();
		synergyInfoList.Clear();
		ResetEquipParts();
	}

	public void SetPlayer(CharKey playerKey)
	{
		PlayerKey = playerKey;
	}

	#region Troop
	/// <summary>
	/// Adds a troop received from the server; it counts as in the party when it belongs to the
	/// active party group.
	/// </summary>
	public void AddSupplyCharList(RecvNpcData recvNpcData)
	{
		CharKey charKey = GameUtil.ConvertToCharKey(recvNpcData);
		if (charKey == null)
			return;

		charKey.Equip = GameUtil.IsPartyEquipGroup(charKey.genericID);
		supplyCharList.Add(charKey);
	}

	/// <summary>
	/// Adds a level 1 troop of an NPC table ID without a server record (offline start, tools).
	/// </summary>
	public void AddsupplyCharList(int tableID)
	{
		CharKey charKey = GameUtil.GetCharkeyInNpcTable(tableID, 1);
		if (charKey == null)
			return;

		charKey.genericID = ++m_lLocalGenericID;
		supplyCharList.Add(charKey);
	}

	public CharKey FindSupplyCharList(long genericID)
	{
		return supplyCharList.Find(key => key.genericID == genericID);
	}

	public bool HasSupplyCharList(ItemKey charKey)
	{
		return charKey != null && FindSupplyCharList(charKey.genericID) != null;
	}

	public void RemoveSupplyCharList(long genericID)
	{
		supplyCharList.RemoveAll(key => key.genericID == genericID);
	}

	public void RemoveSupplyCharList(ItemKey charKey)
	{
		RemoveSupplyCharList(charKey.genericID);
	}

	/// <summary>
	/// Marks an owned troop as in the party, or out of it with bUnEquip.
	/// </summary>
	public void EquipsupplyCharList(CharKey charKey, bool bUnEquip)
	{
		CharKey owned = FindSupplyCharList(charKey.genericID);
		if (owned != null)
			owned.Equip = !bUnEquip;

		charKey.Equip = !bUnEquip;
	}

	/// <summary>
	/// The owned troops in the given order; the main troop and party members come first for the
	/// default order, and equal keys keep the newer troop (higher generic ID) first.
	/// </summary>
	public List<CharKey> GetSortedSupplyCharList(CharSortOption eSortOption)
	{
		List<CharKey> list = new List<CharKey>(supplyCharList);
		list.Sort((a, b) =>
		{
			int iCompare = CompareChar(a, b, eSortOption);
			return (iCompare != 0) ? iCompare : b.genericID.CompareTo(a.genericID);
		});
		return list;
	}

	int CompareChar(CharKey a, CharKey b, CharSortOption eSortOption)
	{
		switch (eSortOption)
		{
			case CharSortOption.None:
				return 0;
			case CharSortOption.CharEquipTime:
				return b.EquipTime.CompareTo(a.EquipTime);
		}

		// The remaining options come in pairs: odd values ascending, even values descending.
		bool bAscending = ((int)eSortOption % 2) == 1;
		float fA = GetCharSortValue(a, eSortOption);
		float fB = GetCharSortValue(b, eSortOption);
		return bAscending ? fA.CompareTo(fB) : fB.CompareTo(fA);
	}

	float GetCharSortValue(CharKey charKey, CharSortOption eSortOption)
	{
		NPCData npcData;
		bool bData = _NPCTable.GetDataFromTableID(charKey.TableID, out npcData);

		switch (eSortOption)
		{
			case CharSortOption.AttackPysical_Asc:
			case CharSortOption.AttackPysical_Desc:		return bData ? npcData.fAttackPointPhysical : 0f;
			case CharSortOption.DefensePysical_Asc:
			case CharSortOption.DefensePysical_Desc:	return bData ? npcData.fDefencePointPhysical : 0f;
			case CharSortOption.AttackMagical_Asc:
			case CharSortOption.AttackMagical_Desc:		return bData ? npcData.fAttackPointMagical : 0f;
			case CharSortOption.DefenseMagical_Asc:
			case CharSortOption.DefenseMagical_Desc:	return bData ? npcData.fDefencePointMagical : 0f;
			case CharSortOption.Hp_Asc:
			case CharSortOption.Hp_Desc:				return bData ? npcData.fMaxHP : 0f;
			case CharSortOption.Grade_Asc:
			case CharSortOption.Grade_Desc:				return charKey.grade;
			case CharSortOption.Level_Asc:
			case CharSortOption.Level_Desc:				return charKey.iLevel;
			case CharSortOption.Enchant_Asc:
			case CharSortOption.Enchant_Desc:			return charKey.enchant;
			case CharSortOption.Skill_Asc:
			case CharSortOption.Skill_Desc:				return charKey.skillLevel;
			case CharSortOption.Property_Asc:
			case CharSortOption.Property_Desc:			return (float)charKey.attribute;
			case CharSortOption.Unique_Asc:
			case CharSortOption.Unique_Desc:			return charKey.iUnique;
		}

		// Default order: main troop, then party members, then grade and level.
		return (charKey.bMain ? 1000000f : 0f) + (charKey.Equip ? 100000f : 0f) + charKey.grade * 1000f + charKey.iLevel;
	}
	#endregion

	#region Item
	/// <summary>
	/// Adds an item received from the server; an item worn by the selected hero class goes into its
	/// part slot.
	/// </summary>
	public ItemKey AddSupplyPartsList(RecvItemData recvItemData)
	{
		ItemKey itemKey = AddSupplyPartsList(recvItemData, supplyPartsList);

		if (recvItemData.iEquipClass > 0 && recvItemData.iEquipClass == RecvGlobalValue.g_iSelectClass)
			EquipPartsItem(itemKey);

		return itemKey;
	}

	/// <summary>
	/// Converts a received item into a key and adds it to the given list (another player's parts).
	/// </summary>
	public ItemKey AddSupplyPartsList(RecvItemData recvItemData, List<ItemKey> list)
	{
		ItemKey itemKey = new ItemKey();
		itemKey.genericID = recvItemData.iSeq;
		itemKey.TableID = recvItemData.iResID;
		itemKey.count = recvItemData.iCount;
		itemKey.attribute = (PropertyType)recvItemData.iProperty;
		itemKey.propertyValueBonus = recvItemData.iAttrValueBonus;
		itemKey.Skill1 = recvItemData.iSkillID1;
		itemKey.Skill2 = recvItemData.iSkillID2;
		itemKey.isNew = recvItemData.bIsNew;

		list.Add(itemKey);
		return itemKey;
	}

	/// <summary>
	/// Adds a part by table ID without a server record (offline start, tools). The returned key has
	/// a negative generic ID, and nothing is added, when the ID is no weapon, armor or accessory.
	/// </summary>
	public ItemKey AddsupplyPartsList(int tableID)
	{
		ItemKey itemKey = new ItemKey();
		TableType eType = GetTableType(tableID);
		if (eType != TableType._Weapon && eType != TableType._Armor && eType != TableType._Accesory)
			return itemKey;

		itemKey.genericID = ++m_lLocalGenericID;
		itemKey.TableID = tableID;
		supplyPartsList.Add(itemKey);
		return itemKey;
	}

	public bool HasSupplyPartsList(ItemKey itemKey)
	{
		return itemKey != null && supplyPartsList.Exists(key => key.genericID == itemKey.genericID);
	}

	public void RemoveSupplyPartsList(long genericID)
	{
		supplyPartsList.RemoveAll(key => key.genericID == genericID);

		for (int i = 0; i < EquipParts.Count; i++)
		{
			if (EquipParts[i].genericID == genericID && EquipParts[i].TableID > 0)
				EquipParts[i] = new ItemKey();
		}
	}

	/// <summary>
	/// Puts an item into its part slot; the item worn there before comes off.
	/// </summary>
	public void EquipPartsItem(ItemKey itemKey)
	{
		PartsType eType = GetPartsType(itemKey.TableID);
		if (eType == PartsType.Max)
			return;

		EquipParts[(int)eType].Equip = false;
		EquipParts[(int)eType] = itemKey;
		itemKey.Equip = true;
	}

	public void UnequipPartsItem(PartsType eType)
	{
		if (eType == PartsType.Max)
			return;

		EquipParts[(int)eType].Equip = false;
		EquipParts[(int)eType] = new ItemKey();
	}

	/// <summary>
	/// The owned items with worn parts first, then higher grades, then newer items. ProgressAble
	/// puts the parts the player's class can wear (as the tooltip's equip button allows) before
	/// the others.
	/// </summary>
	public List<ItemKey> GetSortedSupplyPartsList(ItemSortOption eSortOption)
	{
		List<ItemKey> list = new List<ItemKey>(supplyPartsList);
		ClassType ePlayerClass = GetClassType(PlayerKey.TableID);
		Func<ItemKey, bool> isWearable = key =>
		{
			ClassType eClass = GetClassType(key.TableID);
			return eClass == ePlayerClass || eClass == ClassType.None;
		};
		list.Sort((a, b) =>
		{
			if (a.Equip != b.Equip)
				return a.Equip ? -1 : 1;

			if (eSortOption == ItemSortOption.ProgressAble && isWearable(a) != isWearable(b))
				return isWearable(a) ? -1 : 1;

			int iCompare = GameUtil.GetItemGrade(b).CompareTo(GameUtil.GetItemGrade(a));
			return (iCompare != 0) ? iCompare : b.genericID.CompareTo(a.genericID);
		});
		return list;
	}
	#endregion

	/// <summary>
	/// Social (channel) friends or game friends, by last login (Access) or by level, the highest
	/// first.
	/// </summary>
	public List<RecvFriendData> GetSortedSocialFriendList(FriendListSortOption eSortOption, bool bSocialFriend)
	{
		Dictionary<long, RecvFriendData> friends = bSocialFriend ? RecvGlobalValue.g_listKakaoFriendRecvFriends : RecvGlobalValue.g_listGameFriendRecvFriends;
		List<RecvFriendData> list = new List<RecvFriendData>(friends.Values);

		if (eSortOption == FriendListSortOption.Level)
			list.Sort((a, b) => b.Level.CompareTo(a.Level));
		else
			list.Sort((a, b) => b.lastLoginTime.CompareTo(a.lastLoginTime));

		return list;
	}

	#region Synergy
	/// <summary>
	/// Finds the set bonuses the troops in the party earn. A set applies when every condition it
	/// names is met by at least its count of party troops; of the sets of one type only the highest
	/// grade is kept. charList holds the troops meeting the set's conditions. The troops' Equip
	/// follows the active party group first, as the group may have been switched.
	/// </summary>
	public void UpdateSynergyInfo()
	{
		synergyInfoList.Clear();
		foreach (CharKey key in supplyCharList)
			key.Equip = GameUtil.IsPartyEquipGroup(key.genericID);
		if (_SetTable == null)
			return;

		List<CharKey> party = supplyCharList.FindAll(key => key.Equip);
		Dictionary<int, SynergyInfo> bestByType = new Dictionary<int, SynergyInfo>();

		foreach (KeyValuePair<uint, SetData> pair in _SetTable.GetDataMap())
		{
			List<CharKey> members = GetSynergyMembers(pair.Value.condition, party);
			if (members == null)
				continue;

			SynergyInfo best;
			if (bestByType.TryGetValue(pair.Value.type, out best) && best.typeGrade >= pair.Value.typeGrade)
				continue;

			SynergyInfo info = new SynergyInfo();
			info.setTableID = pair.Key;
			info.type = pair.Value.type;
			info.typeGrade = pair.Value.typeGrade;
			info.charList = members;
			bestByType[pair.Value.type] = info;
		}

		synergyInfoList.AddRange(bestByType.Values);
	}

	/// <summary>
	/// The party troops meeting the condition, or null when a named condition is not met by
	/// enough of them (or the condition names nothing).
	/// </summary>
	static List<CharKey> GetSynergyMembers(SetData.Condition condition, List<CharKey> party)
	{
		List<CharKey> members = new List<CharKey>();
		bool bAnyCondition = false;

		for (int iCondition = 0; iCondition < 6; iCondition++)
		{
			int iNeedCount = 0;
			switch (iCondition)
			{
				case 0: iNeedCount = (condition.propertyType != PropertyType.None) ? condition.propertyTypeCount : 0; break;
				case 1: iNeedCount = ((int)condition.troopClassType != 0) ? condition.classTypeCount : 0; break;
				case 2: iNeedCount = ((int)condition.setType != 0) ? condition.setTypeCount : 0; break;
				case 3: iNeedCount = condition.boss ? condition.bossCount : 0; break;
				case 4: iNeedCount = condition.troop ? condition.troopCount : 0; break;
				case 5: iNeedCount = (condition.grade > 0) ? condition.gradeCount : 0; break;
			}
			if (iNeedCount <= 0)
				continue;

			bAnyCondition = true;
			List<CharKey> matches = party.FindAll(key => IsSynergyMatch(key, condition, iCondition));
			if (matches.Count < iNeedCount)
				return null;

			AddMembers(members, matches);
		}

		foreach (int npcTableID in condition.npcTableIDs)
		{
			if (npcTableID <= 0)
				continue;

			bAnyCondition = true;
			int iUnique = NPCUtil.GetUniqueFromNPCTableID(npcTableID);
			List<CharKey> matches = party.FindAll(key => key.iUnique == iUnique);
			if (matches.Count == 0)
				return null;

			AddMembers(members, matches);
		}

		return bAnyCondition ? members : null;
	}

	static bool IsSynergyMatch(CharKey charKey, SetData.Condition condition, int iCondition)
	{
		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(charKey.iUnique);
		if (uniqueData == null)
			return false;

		switch (iCondition)
		{
			case 0: return uniqueData.ePropertyType == condition.propertyType;
			case 1: return uniqueData.eTroopClassType == condition.troopClassType;
			case 2: return uniqueData.troopSetType == condition.setType;
			case 3: return uniqueData.bSpecial;
			case 4: return uniqueData.bSpecial == false;
			case 5: return charKey.grade >= condition.grade;
		}
		return false;
	}

	static void AddMembers(List<CharKey> members, List<CharKey> matches)
	{
		foreach (CharKey key in matches)
		{
			if (members.Contains(key) == false)
				members.Add(key);
		}
	}
	#endregion
}
