/*
 * Builds an entity's combat stats from table data. SetGameDataParts walks the equipped item keys,
 * sends each one by parts type to the armor, weapon or accessory handler, and fills empty
 * main-weapon, sub-weapon and armor slots with class defaults. All three handlers add into one
 * AddedStatus passed by ref, and setDataToAddStatus adds set bonuses into the same struct.
 * SetGameDataNPC instead copies NPC and unique table values straight into the entity's fields and
 * registers bosses, towers and chests with GameManager. It then builds skillDatas from
 * GetNpcTotalSkillCountForSetting and GetNpcSkillIDForSetting, which must agree on the slot
 * layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Entity : MonoBehaviour
{
    /// <summary>
    /// Only adds into ref_addedStatus and never resets it, so the caller supplies the starting
    /// totals. Keys with Equip false or TableID -1 are skipped, and parts types outside the switch
    /// add nothing. Two equipped items of the same type are both added, because the flags below
    /// only control the defaults.
    /// </summary>
    private void SetGameDataParts(List<ItemKey> supplyPartsList, ref AddedStatus ref_addedStatus)
    {
        // Each flag records that its slot was filled by an equipped item, so the matching default
        // further down is skipped.
        bool isExistWeapon_P = false;
        bool isExistWeapon_S = false;
        bool isExistArmor = false;

        foreach (ItemKey itemKey in supplyPartsList)
        {
            if (false == itemKey.Equip) continue;

            if (itemKey.TableID == -1)
                continue;

            PartsType eType = GameFramework.Instance.GetPartsType((uint)itemKey.TableID);

            switch (eType)
            {
                case PartsType.Weapon_P:
                    SetGameDataWeapon((uint)itemKey.TableID, itemKey.attribute, itemKey.propertyValueBonus, ref ref_addedStatus);
                    isExistWeapon_P = true;
                    break;

                // The sub-weapon is routed by the item's own class. A Melee item counts as armor
                // and adds defense, a Range item counts as a weapon and adds attack. Any other
                // class adds nothing but still marks the slot as filled, so no default is applied.
                case PartsType.Weapon_S:
                    {
                        // 무기류
                        ClassType eClassType = GameFramework.GetClassType((uint)itemKey.TableID);

                        if (eClassType == ClassType.Melee)
                            SetGameDataArmor((uint)itemKey.TableID, itemKey.attribute, itemKey.propertyValueBonus, ref ref_addedStatus);
                        else if (eClassType == ClassType.Range)
                            SetGameDataWeapon((uint)itemKey.TableID, itemKey.attribute, itemKey.propertyValueBonus, ref ref_addedStatus);

                        isExistWeapon_S = true;
                    }
                    break;

                case PartsType.Armor:
                    SetGameDataArmor((uint)itemKey.TableID, itemKey.attribute, itemKey.propertyValueBonus, ref ref_addedStatus);
                    isExistArmor = true;
                    break;

                // All four accessory types share one handler, so none of them is tracked for
                // defaults.
                case PartsType.Ring:
                case PartsType.Wing:
                case PartsType.Earring:
                case PartsType.Necklace:
                    SetGameDataAccessory((uint)itemKey.TableID, itemKey.attribute, itemKey.propertyValueBonus, ref ref_addedStatus);
                    break;
            }
        }

        // A default ID of zero or below means the class has no default for this slot. Defaults are
        // always applied with PropertyType.None and no attribute value.
        if (false == isExistWeapon_P)   // 무기(메인) default
        {
            int default_itemID = GameUtil.GetDefaultItemID(m_entityClassType, PartsType.Weapon_P);

            if (default_itemID > 0)
                SetGameDataWeapon((uint)default_itemID, PropertyType.None, 0, ref ref_addedStatus);
        }

        if (false == isExistWeapon_S)   // 무기(서브) default
        {
            int default_itemID = GameUtil.GetDefaultItemID(m_entityClassType, PartsType.Weapon_S);

            if (default_itemID > 0)
            {
                // Unlike the equipped case, the default sub-weapon is routed by the entity's
                // class, so m_entityClassType must already be set (see calculateClassType) before
                // this runs.
                if (m_entityClassType == ClassType.Melee)
                    SetGameDataArmor((uint)default_itemID, PropertyType.None, 0, ref ref_addedStatus);
                else if (m_entityClassType == ClassType.Range)
                    SetGameDataWeapon((uint)default_itemID, PropertyType.None, 0, ref ref_addedStatus);
            }
        }

        if (false == isExistArmor)     // 갑옷 default
        {
            int default_itemID = GameUtil.GetDefaultItemID(m_entityClassType, PartsType.Armor);

            if (default_itemID > 0)
                SetGameDataArmor((uint)default_itemID, PropertyType.None, 0, ref ref_addedStatus);
        }
    }

    /// <summary>
    /// Adds the armor row's physical and magical defense and move speed, plus the item's attribute
    /// value into armorPropertyValues_add. It also overwrites the entity's hit sounds, so the last
    /// armor-routed item wins, including Melee sub-weapons and defaults.
    /// </summary>
    private void SetGameDataArmor(uint TableID, PropertyType attribute, int attributeValue, ref AddedStatus ref_addedStatus)
    {
        ArmorTable pArmorTable = GameFramework.Instance._ArmorTable;
        ArmorData result = null;

        if (pArmorTable != null)
        {
            result = new ArmorData();
            // The out parameter always replaces the instance created above, so result is non-null
            // only when GetData itself assigned a non-null row.
            pArmorTable.GetData(TableID, out result);
        }

        if (result != null)
        {
            ref_addedStatus.defensePointPhysical_add += result.ArmorClassPhysical;
            ref_addedStatus.defensePointMagical_add += result.ArmorClassMagical;

            if (PropertyType.None != attribute)
            {
                // The enum's integer value is used as the array index, so attribute must fall
                // inside armorPropertyValues_add.
                ref_addedStatus.armorPropertyValues_add[(int)attribute] += attributeValue;

                // Only a true Armor part sets the entity's own propertyType and propertyValue. A
                // Melee sub-weapon's attribute still counts toward the totals above but does not
                // change the entity's property.
                if (PartsType.Armor == GameFramework.Instance.GetPartsType(TableID))
                {
                    propertyType = attribute;
                    propertyValue = attributeValue;
                }
            }

            ref_addedStatus.moveSpeed_add += result.MoveSpeed;

            strHitSoundNear = result.strHitSoundNear;
            strHitSoundFar = result.strHitSoundFar;
        }
        else
        {
            // With no table or no row, nothing is added and only an error is logged.
            Debug.LogError(this + " TableID " + TableID);
        }
    }

    /// <summary>
    /// Accessories add ArmorClass to physical defense only, plus the property value and move speed.
    /// They never touch the entity's propertyType or hit sounds.
    /// </summary>
    private void SetGameDataAccessory(uint TableID, PropertyType attribute, int attributeValue, ref AddedStatus ref_addedStatus)
    {
        AccessoryTable pAccessoryTable = GameFramework.Instance._AccessoryTable;
        AccessoryData result = null;

        if (pAccessoryTable != null)
        {
            result = new AccessoryData();
            pAccessoryTable.GetData(TableID, out result);
        }

        if (result != null)
        {
            ref_addedStatus.defensePointPhysical_add += result.ArmorClass;

            if (PropertyType.None != attribute)
                ref_addedStatus.armorPropertyValues_add[(int)attribute] += attributeValue;

            ref_addedStatus.moveSpeed_add += result.MoveSpeed;

            // One call per entry in statType. Each call gets refs to every add and rate field, so
            // the entry can raise whichever stat it selects.
            for (int i = 0; i < result.statType.Length; i++)
            {
                result.GetAccessoryDataState(i,
                                            ref ref_addedStatus.attackPointPhysical_add, ref ref_addedStatus.attackPointPhysical_rate,
                                            ref ref_addedStatus.attackPointMagical_add, ref ref_addedStatus.attackPointMagical_rate,
                                            ref ref_addedStatus.defensePointPhysical_add, ref ref_addedStatus.defensePointPhysical_rate,
                                            ref ref_addedStatus.defensePointMagical_add, ref ref_addedStatus.defensePointMagical_rate,
                                            ref ref_addedStatus.maxHP_add, ref ref_addedStatus.maxHP_rate,
                                            ref ref_addedStatus.maxMP_add, ref ref_addedStatus.maxMP_rate,
                                            ref ref_addedStatus.criticalProbability_add, ref ref_addedStatus.criticalProbability_rate,
                                            ref ref_addedStatus.damageReflect_rate, ref ref_addedStatus.damageAbsorb_rate);
            }
        }
        else
        {
            Debug.LogError(this + " TableID " + TableID);
        }
    }

    /// <summary>
    /// Adds the weapon row's physical and magical attack, attack range and critical chance into the
    /// shared totals.
    /// </summary>
    private void SetGameDataWeapon(uint TableID, PropertyType attribute, int attributeValue, ref AddedStatus ref_addedStatus)
    {
        WeaponTable pWeaponTable = GameFramework.Instance._WeaponTable;
        WeaponData result = null;

        if (pWeaponTable != null)
        {
            result = new WeaponData();
            pWeaponTable.GetData(TableID, out result);
        }

        if (result != null)
        {
            ref_addedStatus.attackPointPhysical_add += result.AttackPointPhysical;
            ref_addedStatus.attackPointMagical_add += result.AttackPointMagical;

            ref_addedStatus.attackRange_add += result.AttackRange;
            ref_addedStatus.criticalProbability_add += result.CriticalProbability;
        }
        else
        {
            Debug.LogError(this + " TableID " + TableID);
        }
    }

    /// <summary>
    /// Fills NPC stats from tables. If the NPC data is missing, the GameObject is destroyed at
    /// once, so the caller must not use this entity afterwards. If the unique data is missing, it
    /// returns with m_NpcData and m_iUnique set but every stat below left unset.
    /// </summary>
    private void SetGameDataNPC()
    {
        // Team is taken from the leader first because bA below depends on it.
        if (null != leader)
            team = leader.team;

        bool bA = (team == Team.A);

        // The level-expand count comes from charKey when present and is 0 otherwise.
        if (null != charKey)
            m_NpcData = NPCUtil.GetNpcDataOnAbilityAdd(TableID, m_iNpcLevel, enchant, charKey.iLevelExpandCount, bA, npcPositionData, false);
        else
            m_NpcData = NPCUtil.GetNpcDataOnAbilityAdd(TableID, m_iNpcLevel, enchant, 0, bA, npcPositionData, false);

        if (null == m_NpcData)
        {
            DestroyImmediate(gameObject);
            return;
        }

        m_iUnique = m_NpcData.iUnique;
        m_UniqueData = NPCUtil.GetNpcUniqueData(m_iUnique);

        if (null == m_UniqueData)
        {
            Debug.LogWarning(this + " TableID " + TableID);
            return;
        }

        // Created only past both null checks, which is why ResetAutoNpcSkillTimeDelay checks for
        // null.
        m_kNpcAutoSkillDelayTime = new TimeHelper(false, true);

        moveSpeed = m_UniqueData.fMoveSpeed;
        attackRange = m_UniqueData.fAttackRange;
        // The float-to-int casts drop the fraction, e.g. 12.9 becomes 12.
        attackPointPhysical = (int)m_NpcData.fAttackPointPhysical;
        attackPointMagical = (int)m_NpcData.fAttackPointMagical;
        defensePointPhysical = (int)m_NpcData.fDefencePointPhysical;
        defensePointMagical = (int)m_NpcData.fDefencePointMagical;
        maxHP = (int)m_NpcData.fMaxHP;
        maxMP = (int)m_NpcData.fMaxMP;
        targetFindCycle = m_UniqueData.fTargetFindCycle;
        targetFindRange = m_UniqueData.fTargetFindRange;
        // Wander range, wander speed and attack random range are fixed values, not read from the
        // unique data.
        wanderRange = 0.1f;
        wanderSpeed = 2.0f;
        approachRange = m_UniqueData.fApproachRange;
        approachRenewalTime = m_UniqueData.fApproachRenewalTime;
        attackPointRandomRange = 1;
        pushDamping = m_UniqueData.fPushDamping;
        preemptiveAttack = m_UniqueData.bPreemptiveAttack;

        strHitSoundNear = m_NpcData.strHitSoundNear;
        strHitSoundFar = m_NpcData.strHitSoundFar;

        if (isBoss)
        {
            // The boss's modelName is stored here, and SetEnable later checks stageboss_name
            // before showing the boss caution.
            GameManager.instance.stageboss_name = modelName;
            GameManager.instance.boss = this;
        }

        // A type set before this call is kept. The table is read only when the type is still None.
        if (NPCExtraType.None == m_npcExtraType)
        {
            m_npcExtraType = GameFramework.Instance.GetNPCExtraType(TableID);
        }

        // Each registration overwrites GameManager's reference, so the last tower or chest set up
        // wins.
        if (NPCExtraType.Tower == m_npcExtraType)
        {
            GameManager.instance.tower = this;
        }

        if (NPCExtraType.Chest == m_npcExtraType)
        {
            m_bChest = true;

            GameManager.instance.ChestEntity = this;
        }

        // Dynamic NPCs replace the table's find range with a fixed 40.
        if (GetIsDynamicNpc())
        {
            targetFindRange = 40.0f;
        }

        rewardPoint = m_NpcData.iMpRewardPoint;
        criticalProbability = m_NpcData.fCriticalProbability;

        noramlAttackDefenseType = m_NpcData.attackDefenseType;
        // For the troop-setting type, skillDatas, skillRemainTimes and the animation speeds are
        // left as they were.
        if (TroopSetType.eTroopsSetting == m_UniqueData.troopSetType)
        {
        }
        else
        {
            // init skills for npc
            int totalSkillCount = GetNpcTotalSkillCountForSetting(isBoss);

            // Slots whose ID is 0, is not a mob skill or has no table row stay null, so readers of
            // skillDatas must null-check each entry.
            skillDatas = new SkillData[totalSkillCount];

            for (int i = 0; i < totalSkillCount; ++i)
            {
                int skillID = GetNpcSkillIDForSetting(i);

                if (0 == skillID)
                    continue;

                if (GameUtil.IsNpcMobSkill(skillID) == false)
                {
                    Debug.LogError("must Npc skill(" + 6 + "~) setting please (" + Name + ") : " + skillID);
                    continue;
                }

                Skill data;
                if (GameFramework.Instance._SkillTable.GetData((uint)skillID, out data) == false)
                {
                    Debug.LogError("Skill TableID " + skillID + " is not exist.");
                    continue;
                }

                skillDatas[i] = new SkillData();
                skillDatas[i].skill = data;

                // Only active skills keep an animation name. An empty name or "0" is logged but
                // still assigned.
                if (skillDatas[i].skill.skillType == SkillType.ActiveFire || skillDatas[i].skill.skillType == SkillType.ActiveToggle)
                {
                    if (string.IsNullOrEmpty(data.animationName) || data.animationName == "0")
                        Debug.LogWarning(Name + " : skill : " + data.Name + "[" + data.ID + "] animationName[" + i + "] " + data.animationName);

                    skillDatas[i].animationName = data.animationName;
                }

                // Troop-equipped skills use the troop chance. Otherwise the chance follows the
                // start dungeon's difficulty, and an unknown difficulty or a missing dungeon table
                // falls back to the Normal value.
                float defaultValue;

                if (null != equipSkillIDs)
                    defaultValue = LocalValueFloat.Get(LVKey.SkillAutoChanceForTroops);
                else if (null != RecvGlobalValue.g_kStartDungeonTable)
                {
                    DungeonDifficulty eDifficulty = (DungeonDifficulty)RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty;
                    switch(eDifficulty)
                    {
                        case DungeonDifficulty.Normal:
                            defaultValue = LocalValueFloat.Get(LVKey.SkillAutoChanceForMobNormal);
                            break;
                        case DungeonDifficulty.Hard:
                            defaultValue = LocalValueFloat.Get(LVKey.SkillAutoChanceForMobHard);
                            break;
                        case DungeonDifficulty.VeryHard:
                            defaultValue = LocalValueFloat.Get(LVKey.SkillAutoChanceForMobVeryHard);
                            break;
                        default:
                            defaultValue = LocalValueFloat.Get(LVKey.SkillAutoChanceForMobNormal);
                            break;
                    }
                }
                else
                {
                    defaultValue = LocalValueFloat.Get(LVKey.SkillAutoChanceForMobNormal);
                }
                skillDatas[i].autoSkillChance = defaultValue;
            }
            // With zero slots, skillRemainTimes is not reallocated and keeps its previous value.
            if (0 < skillDatas.Length)
                skillRemainTimes = new float[skillDatas.Length];
            aniMoveSpeed = m_UniqueData.fAniMoveSpeed;
            aniRunMoveSpeed = m_UniqueData.fRunAniMoveSpeed;
        }
    }

    /// <summary>
    /// With equipSkillIDs set, the count is its size. Otherwise it is one active slot plus the
    /// passives, plus one boss slot only for a boss with BossActiveSkillID above 0. For example, a
    /// boss with 3 passives gets 5 slots.
    /// </summary>
    private int GetNpcTotalSkillCountForSetting( bool isBoss)
    {
        if( null != equipSkillIDs )
            return equipSkillIDs.Count;

        bool isBossNPC = false;
        if (isBoss && 0 < m_NpcData.BossActiveSkillID)
            isBossNPC = true;

        // npc skill count
        if (isBossNPC)
        {
            return m_NpcData.arr_iPassiveSkillID.Length + 2;
        }
        else
        {
            return m_NpcData.arr_iPassiveSkillID.Length + 1;
        }
    }

    /// <summary>
    /// Maps slot indices in the same layout the count uses. Index 0 is the active skill at
    /// activeSkillLevel, indices 1 to N are passives[index-1], and index N+1 is the boss skill.
    /// With N=3, index 3 gives passives[2] and index 4 gives the boss skill.
    /// </summary>
    private int GetNpcSkillIDForSetting(int index)
    {
        if( null != equipSkillIDs )
            return equipSkillIDs[index];

        if (0 == index)
            return GameUtil.GetSkillTableIDFromSkillLevel( m_NpcData.ActiveSkillID, activeSkillLevel, m_NpcData.iTableID);

        if (m_NpcData.arr_iPassiveSkillID.Length >= index)
        {
            int passiveSkillLevel = 1;
            // Passive skills and the boss skill are always resolved at level 1.
            return GameUtil.GetSkillTableIDFromSkillLevel( m_NpcData.arr_iPassiveSkillID[index - 1], passiveSkillLevel, m_NpcData.iTableID);
        }
        else
        {
            int bossActiveSkillLevel = 1;
            return GameUtil.GetSkillTableIDFromSkillLevel( m_NpcData.BossActiveSkillID, bossActiveSkillLevel, m_NpcData.iTableID);
        }
    }

    /// <summary>
    /// Applies set bonuses from synergyInfoList. Hero sets apply to players only, and Troop
    /// sets apply to NPCs only.
    /// </summary>
    private void setDataToAddStatus(ref AddedStatus ref_addedStatus)
    {
        // With no list, the totals stay as the caller passed them.
        if (null == synergyInfoList)
            return;

        // Entries are applied one by one, so the same set listed twice stacks. Sets missing from
        // the table are skipped.
        foreach( SynergyInfo info in synergyInfoList )
        {
            SetData pSetData = null;
            if (GameFramework.Instance._SetTable.GetData(info.setTableID, out pSetData) == false)
                continue;
            if (SetData.Target.Hero == pSetData.target && false == GetIsPlayer())
                continue;
            if (SetData.Target.Troop == pSetData.target && false == GetIsNpc())
                continue;

            var stEffect = pSetData.effect;
            if(stEffect.attackPointPhysicalRate > 0)
            {
                // Table rates are percentages turned into fractions: 15 adds 0.15. Zero and
                // negative values are ignored by every check here.
                ref_addedStatus.attackPointPhysical_rate += stEffect.attackPointPhysicalRate * 0.01f;
            }
            if (stEffect.attackPointMagicalRate > 0)
            {
                ref_addedStatus.attackPointMagical_rate += stEffect.attackPointMagicalRate * 0.01f;
            }
            if (stEffect.defensePointPhysicalRate > 0)
            {
                ref_addedStatus.defensePointPhysical_rate += stEffect.defensePointPhysicalRate * 0.01f;
            }
            if (stEffect.defensePointMagicalRate > 0)
            {
                ref_addedStatus.defensePointMagical_rate += stEffect.defensePointMagicalRate * 0.01f;
            }
            if (stEffect.hpRate > 0)
            {
                ref_addedStatus.maxHP_rate += stEffect.hpRate * 0.01f;
            }
            if (stEffect.mpRate > 0)
            {
                ref_addedStatus.maxMP_rate += stEffect.mpRate * 0.01f;
            }
            if (stEffect.moveSpeedAdd > 0)
            {
                ref_addedStatus.moveSpeed_add += stEffect.moveSpeedAdd;
            }
            if (stEffect.propertyType != PropertyType.None)
            {
                // Max spreads the value over indices 0 through 3, so propertyValue 5 adds 5 to
                // each of those four entries.
                if(PropertyType.Max == stEffect.propertyType)
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        ref_addedStatus.armorPropertyValues_add[i] += stEffect.propertyValue;
                    }
                }
                else
                {
                    ref_addedStatus.armorPropertyValues_add[(int)stEffect.propertyType] += stEffect.propertyValue;
                }
            }
        }
    }
}
