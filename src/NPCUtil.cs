using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC table helpers. An NPC table ID is its unique ID times ten plus its grade, e.g. 81656 is
/// unique 8165 at grade 6.
/// </summary>
public class NPCUtil
{
	public static int GetUniqueFromNPCTableID(int tableID)
	{
		return tableID / 10;
	}

	public static int GetGradeFromTableID(int tableID)
	{
		return tableID % 10;
	}

	public static NpcUniqueData GetNpcUniqueData(int iUnique)
	{
		NpcUniqueData uniqueData;
		if (GameFramework.Instance._NpcUniqueTable.GetData(iUnique, out uniqueData))
			return uniqueData;

		return null;
	}

	public static PropertyType GetPropertyTypeFromUniqueID(int iUnique)
	{
		NpcUniqueData uniqueData = GetNpcUniqueData(iUnique);
		return (uniqueData != null) ? uniqueData.ePropertyType : PropertyType.None;
	}

	// Highest grade the NPC table holds for the unique; 0 when it holds none.
	public static int GetMaxGradeInUniqueGroup(int iUnique)
	{
		Dictionary<int, NPCData> gradeMap;
		if (!GameFramework.Instance._NPCTable.GetDataUniqueGroup(iUnique, out gradeMap))
			return 0;

		int iMaxGrade = 0;
		foreach (int iGrade in gradeMap.Keys)
		{
			if (iGrade > iMaxGrade)
				iMaxGrade = iGrade;
		}
		return iMaxGrade;
	}

	/// <summary>
	/// A copy of the NPC's row raised to its level, level expansions, grade and enchant, or null
	/// for an unknown table ID:
	/// - the row holds the level 1 values; its ability row is added once for every level above 1
	///   up to iAbillityTableValidLevel;
	/// - each level expansion done (levelExpandCount) opens the next transcend ability row, added
	///   once for every level above that row's valid level (up to the next open row's);
	/// - attack, defence, HP and MP are then scaled by GameUtil.CalculateNpcAbilityRatio (a boss
	///   only when placed as one by the stage and not an owned card, bInven);
	/// - an enemy (not bA) placed by a stage takes that stage's rates as well.
	/// </summary>
	public static NPCData GetNpcDataOnAbilityAdd(int tableID, int level, int enchant, int levelExpandCount,
		bool bA = false, NPCPositionData npcPositionData = null, bool bInven = false)
	{
		NPCData baseData;
		if (!GameFramework.Instance._NPCTable.GetDataFromTableID(tableID, out baseData))
			return null;

		NPCData npcData = new NPCData();
		npcData.Clone(baseData);

		AddAbility(npcData, baseData, baseData.iAbillityTableID, Mathf.Min(level, baseData.iAbillityTableValidLevel) - 1);

		int iOpenCount = Mathf.Min(levelExpandCount, baseData.arr_iTranscendAbillityTableID.Length);
		for (int i = 0; i < iOpenCount; i++)
		{
			int iToLevel = level;
			if (i + 1 < iOpenCount && baseData.arr_iTranscendAbillityValidLevel[i + 1] > 0)
				iToLevel = Mathf.Min(level, baseData.arr_iTranscendAbillityValidLevel[i + 1]);

			AddAbility(npcData, baseData, baseData.arr_iTranscendAbillityTableID[i], iToLevel - baseData.arr_iTranscendAbillityValidLevel[i]);
		}

		bool isBoss = !bInven && npcPositionData != null && npcPositionData.IsBoss;
		float fRatio = GameUtil.CalculateNpcAbilityRatio(isBoss, npcData.iGrade, enchant);
		npcData.fAttackPointPhysical *= fRatio;
		npcData.fDefencePointPhysical *= fRatio;
		npcData.fAttackPointMagical *= fRatio;
		npcData.fDefencePointMagical *= fRatio;
		npcData.fMaxHP *= fRatio;
		npcData.fMaxMP *= fRatio;

		if (!bA && npcPositionData != null && npcPositionData.common != null)
		{
			NPCPositionData.Ability stageRate = npcPositionData.ability;
			npcData.fMaxHP *= stageRate.HPRate;
			npcData.fAttackPointPhysical *= stageRate.physicalAttackPointRate;
			npcData.fDefencePointPhysical *= stageRate.physicalDefensePointRate;
			npcData.fAttackPointMagical *= stageRate.magicalAttackPointRate;
			npcData.fDefencePointMagical *= stageRate.magicalDefensePointRate;
		}

		return npcData;
	}

	/// <summary>
	/// Adds an ability row iCount times: its values as they are (iCalculType 0) or as percent
	/// of the level 1 row (iCalculType 1).
	/// </summary>
	static void AddAbility(NPCData npcData, NPCData baseData, int abilityTableID, int iCount)
	{
		if (iCount <= 0 || abilityTableID <= 0)
			return;

		NpcAbilityData ability;
		if (!GameFramework.Instance._NpcAbilityTable.GetData(abilityTableID, out ability))
			return;

		bool bPercent = (ability.iCalculType == 1);

		npcData.fAttackPointPhysical += iCount * AbilityValue(ability.fAttackPointPhysical, baseData.fAttackPointPhysical, bPercent);
		npcData.fDefencePointPhysical += iCount * AbilityValue(ability.fDefencePointPhysical, baseData.fDefencePointPhysical, bPercent);
		npcData.fAttackPointMagical += iCount * AbilityValue(ability.fAttackPointMagical, baseData.fAttackPointMagical, bPercent);
		npcData.fDefencePointMagical += iCount * AbilityValue(ability.fDefencePointMagical, baseData.fDefencePointMagical, bPercent);
		npcData.fMaxHP += iCount * AbilityValue(ability.fMaxHP, baseData.fMaxHP, bPercent);
		npcData.fMaxMP += iCount * AbilityValue(ability.fMaxMP, baseData.fMaxMP, bPercent);
		npcData.fCriticalProbability += iCount * AbilityValue(ability.fCriticalProbability, baseData.fCriticalProbability, bPercent);
		npcData.iMpRewardPoint += iCount * ability.iMpRewardPoint;
		npcData.iSellGold += iCount * ability.iSellGold;
	}

	static float AbilityValue(float fValue, float fBaseValue, bool bPercent)
	{
		return bPercent ? fBaseValue * fValue * 0.01f : fValue;
	}

	/// <summary>
	/// Troop rank score: physical and magical attack and defence and HP, each weighted by the
	/// global values of the NPC's troop class (GLOBAL_NPC_TroopRankScore_*), truncated and summed.
	/// </summary>
	public static int GetTroopRankScoreInAbilityAddedNpcData(NPCData npcData)
	{
		if (npcData == null)
			return 0;

		NpcUniqueData uniqueData = GetNpcUniqueData(npcData.iUnique);
		if (uniqueData == null)
			return 0;

		GlobalContentsDefine eFirst;
		switch (uniqueData.eTroopClassType)
		{
			case TroopClassType.Defender:	eFirst = GlobalContentsDefine.GLOBAL_NPC_TroopRankScore_Defender_Add_PysicalAttackPoint; break;
			case TroopClassType.Attacker:	eFirst = GlobalContentsDefine.GLOBAL_NPC_TroopRankScore_Attacker_Add_PysicalAttackPoint; break;
			case TroopClassType.Ranger:		eFirst = GlobalContentsDefine.GLOBAL_NPC_TroopRankScore_Ranger_Add_PysicalAttackPoint; break;
			case TroopClassType.Wizard:		eFirst = GlobalContentsDefine.GLOBAL_NPC_TroopRankScore_Wizard_Add_PysicalAttackPoint; break;
			case TroopClassType.Healer:		eFirst = GlobalContentsDefine.GLOBAL_NPC_TroopRankScore_Healer_Add_PysicalAttackPoint; break;
			default:						return 0;
		}

		float[] arrValue = { npcData.fAttackPointPhysical, npcData.fDefencePointPhysical,
							 npcData.fAttackPointMagical, npcData.fDefencePointMagical, npcData.fMaxHP };

		int iScore = 0;
		for (int i = 0; i < arrValue.Length; i++)
		{
			iScore += (int)(arrValue[i] * GameUtil.GetGlobalValue(eFirst + i));
		}
		return iScore;
	}
}
