/*
 * Fills the hero ability panel: class and level text, six stat labels that compare base values
 * with equipment-adjusted totals, the armor's attribute, the experience bar, and a battle point
 * label. Awake caches labels under the parent HeroStatusPanel, and Start runs UpdateInfo before
 * spacing the label grid. UpdateInfo adds up flat and rate bonuses from each equipped item in
 * playerInfo._partList by table type. It combines them with the hero table's base values through
 * SetAtk, SetDef, SetHp and SetMp, and formats each base/total pair with GetStrColorAbility. It
 * can be called again whenever equipment changes.
 */
using UnityEngine;

public class scPlayerInfo : MonoBehaviour
{
    #region Variables

    HeroStatusPanel playerPanel = null;

    // Ability Label
    private UILabel classLabel = null;
    private UILabel levelLabel = null;
    /// <summary>
    /// Indexed by AbilityIndex. Slots 0–5 hold numeric stats and slot 6 holds the attribute.
    /// </summary>
    private UILabel[] abilityLabels = null;
    private UISlider expProgress = null;
    private UILabel expLabel = null;
    private UILabel[] propertyArmor = null;

    // Cristal Label
    UILabel labelCristalCount = null;

    #endregion

    #region Private Enums

    /// <summary>
    /// 호출 번호
    /// </summary>
    enum AbilityIndex
    {
        /// <summary>
        /// 체력
        /// </summary>
        MaxHP,
        /// <summary>
        /// 마나
        /// </summary>
        MaxMP,
        /// <summary>
        /// 물리 공격력
        /// </summary>
        AttackPhysical,
        /// <summary>
        /// 물리 방어력
        /// </summary>
        DefensePhysical,
        /// <summary>
        /// 마법 공겨력
        /// </summary>
        AttackMagical,
        /// <summary>
        /// 마법 방어력
        /// </summary>
        DefenseMagical,
        /// <summary>
        /// The slot that shows the equipped armor's attribute instead of a number. Count sizes
        /// abilityLabels.
        /// </summary>
        Property,
        /// <summary>
        /// 갯수
        /// </summary>
        Count,
    }

    #endregion
    
    #region Initialize

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        playerPanel = transform.parent.GetComponent<HeroStatusPanel>();

        Transform ability = transform.Find("Group_Ability");
        expProgress = ability.Find("Progress_Exp").GetComponent<UISlider>();
        expLabel = expProgress.transform.Find("Label").GetComponent<UILabel>();

        Transform title = ability.Find("Group_Title");
        classLabel = title.FindChild("Label_Class").GetComponent<UILabel>();
        levelLabel = title.FindChild("Label_Level").GetComponent<UILabel>();

        Transform labelGrid = ability.Find("Grid_Label");
        abilityLabels = new UILabel[(int)AbilityIndex.Count];
        for (AbilityIndex type = AbilityIndex.MaxHP; type < AbilityIndex.Count; type++)
        {
            // Label names are 1-based: MaxHP finds Label_1_1 and Property finds Label_7_1.
            abilityLabels[(int)type] = labelGrid.Find("Label_" + ((int)type + 1).ToString() + "_1").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        UpdateInfo(); // Scene 초기화 시 갱신
        SetSpriteSize();
    }

    #endregion

    #region UIUpdate

    /// <summary>
    /// GameFramework.Instance.lastPlayerKey 를 설정했다는 가정에서 UI를 갱신시키는 코드
    /// </summary>
    public void UpdateInfo()
    {
        AIPlayerData playerInfo = playerPanel.playerInfo;

        GameDataHero gameData;
        // If the hero table has no entry for the body key, every label keeps its previous text.
        if (false == GameFramework.Instance._HeroTable.GetData((uint)playerInfo._bodyKey.TableID, out gameData))
        {
            return;
        }

		const uint offsetOrder = 31;

        ClassType myClassType = GameFramework.GetClassType(gameData.ID);
        // The class name string is looked up at offsetOrder plus the class type's numeric value,
        // so a class value of 2 reads UI string 33.
        uint heroNameOrder = offsetOrder + (uint)myClassType;

        levelLabel.text = StringManager.GetUIString(eUIString.UISTRING_PARTYCAPTION1) + gameData.Level.ToString();
        classLabel.text = StringManager.GetUIString((eUIString)heroNameOrder);

        // UPDATE PARTS ////////////////////////////
        float equipAttack = 0;
        float equipDefense = 0;
        float equipAttackMagic = 0;
        float equipDefenseMagic = 0;
        float equipHeroHP = 0;
        float equipHeroMP = 0;
        float equipAttackForRate = 0;
        float equipDefenseForRate = 0;
        float equipAttackMagicForRate = 0;
        float equipDefenseMagicForRate = 0;
        float equipHeroHPForRate = 0;
        float equipHeroMPForRate = 0;
        float abilityDef = 0;
        float abilityDefSprcial = 0;
        float abilityCriticalRatio = 0;
        float abilityCriticalDamageRatio = 0;

        PropertyType propertyType = PropertyType.None;
        int propertyValue = 0;

        // Only items with Equip set contribute, and items whose table lookup fails add nothing.
        foreach (ItemKey itemKey in playerPanel.playerInfo._partList)
        {
            if (false == itemKey.Equip)
            {
                continue;
            }

            TableType tableType = GameFramework.Instance.GetTableType((uint)itemKey.TableID);
            switch (tableType)
            {
                case TableType._Weapon:
                    {
                        WeaponData weaponData;
                        if (GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData))
                        {
                            equipAttack += weaponData.AttackPointPhysical;
                            equipAttackMagic += weaponData.AttackPointMagical;
                        }
                    }
                    break;
                case TableType._Armor:
                    {
                        ArmorData armorData;
                        if (GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
                        {
                            equipDefense += armorData.ArmorClassPhysical;
                            equipDefenseMagic += armorData.ArmorClassMagical;

                            // The attribute comes from the armor-type item. If several match, the
                            // last one wins; if none does, it stays PropertyType.None.
                            if (GameFramework.Instance.GetPartsType((uint)itemKey.TableID) == PartsType.Armor)
                            {
                                propertyType = itemKey.attribute;
                                propertyValue = itemKey.propertyValueBonus;
                            }
                        }
                    }
                    break;
                case TableType._Accesory:
                    {
                        AccessoryData accesoryData;
                        if (GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out accesoryData))
                        {
                            equipDefense += accesoryData.ArmorClass;
                            abilityDef = 0;
                            abilityDefSprcial = 0;
                            abilityCriticalRatio = 0;
                            abilityCriticalDamageRatio = 0;
                            for (int i = 0; i < accesoryData.statType.Length; i++)
                            {
                                // Passes every flat and rate accumulator by ref once per stat
                                // entry of the accessory.
                                accesoryData.GetAccessoryDataState(i, ref equipAttack, ref equipAttackForRate, ref equipAttackMagic, ref equipAttackMagicForRate,
                                    ref equipDefense, ref equipDefenseForRate, ref equipDefenseMagic, ref equipDefenseMagicForRate,
                                    ref equipHeroHP, ref equipHeroHPForRate, ref equipHeroMP, ref equipHeroMPForRate,
                                    ref abilityDef, ref abilityDefSprcial, ref abilityCriticalRatio, ref abilityCriticalDamageRatio);
                            }
                        }
                    }
                    break;
            }
        }

        // SetAtk returns only the bonus: (base + flat) × rate, truncated, plus flat. With base
        // 100, flat 20 and rate 0.1, that is 12 + 20 = 32, so totalAttack is 132.
        int tAtkPoint = SetAtk((int)gameData.AttackPointPhysical, (int)equipAttack, equipAttackForRate);
        int tArmorPoint = SetDef((int)gameData.ArmorClassPhysical, (int)equipDefense, equipDefenseForRate);
        // SetDef uses the same formula as SetAtk, so magic attack is computed the same way as
        // physical attack.
        int tSpecialAtkPoint = SetDef((int)gameData.AttackPointMagical, (int)equipAttackMagic, equipAttackMagicForRate);
        int tSpecialArmorPoint = SetDef((int)gameData.ArmorClassMagical, (int)equipDefenseMagic, equipDefenseMagicForRate);
        
        int totalAttack = (int)gameData.AttackPointPhysical + tAtkPoint;
        int totalDefense = (int)gameData.ArmorClassPhysical + tArmorPoint;
        int totalAttackMagic = (int)gameData.AttackPointMagical + tSpecialAtkPoint;
        int totalDefenseMagic = (int)gameData.ArmorClassMagical + tSpecialArmorPoint;
        // SetHp and SetMp return the full value rather than a bonus. With base 1000, flat 200 and
        // rate 0.05, that is 60 + 1200 = 1260.
        float tHP = SetHp(gameData.MaxHP, equipHeroHP, equipHeroHPForRate);
        float tMP = SetMp(gameData.MaxMP, equipHeroMP, equipHeroMPForRate);

        string strColor = "[ffffff]";

        // HP and MP compare the base with the full value from SetHp and SetMp; the other stats
        // compare the base with the int totals.
        strColor = GetStrColorAbility(gameData.MaxHP, tHP);
        abilityLabels[0].text = strColor;

        strColor = GetStrColorAbility(gameData.MaxMP, tMP);
        abilityLabels[1].text = strColor;

        strColor = GetStrColorAbility(gameData.AttackPointPhysical, totalAttack);
        abilityLabels[2].text = strColor;

        strColor = GetStrColorAbility(gameData.ArmorClassPhysical, totalDefense);
        abilityLabels[3].text = strColor;

        strColor = GetStrColorAbility(gameData.AttackPointMagical, totalAttackMagic);
        abilityLabels[4].text = strColor;

        strColor = GetStrColorAbility(gameData.ArmorClassMagical, totalDefenseMagic);
        abilityLabels[5].text = strColor;

        // 속성
        abilityLabels[6].text = TypeUtil.PropertyToColorString(propertyType);

        // At max level the bar is full and shows the max-level text. Otherwise the percent is
        // truncated, so a ratio of 0.876 shows 87%.
        if (GameUtil.IsGlobalHeroMaxLevel(gameData.Level))
        {
            expProgress.value = 1.0f;
            expLabel.text = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
        }
        else
        {
            float fExpRatio = GameUtil.CalculateHeroExpRatio((int)gameData.Level, playerInfo._bodyKey.EXP);
            expProgress.value = fExpRatio;
            int iPercentValue = (int)(fExpRatio * 100);
            expLabel.text = iPercentValue.ToString() + "%";
        }

        // The battle point uses the four int totals and HP truncated to int.
        int heroBattlePoint = GetBattlePoint(myClassType, totalAttack, totalDefense, totalAttackMagic, totalDefenseMagic, (int)tHP);
        SetHeroBattlePoint(heroBattlePoint);
    }

    private int SetAtk(int AttackPoint, int equipAttack , float equipAttackRate)
    {
        float value = (AttackPoint + equipAttack) * equipAttackRate;

        return (int)value + equipAttack;
    }

    private int SetDef(int ArmorPoint, int equipDefense, float equipDefenseRate)
    {
        float value = (ArmorPoint + equipDefense) * equipDefenseRate;

        return (int)value + equipDefense;
    }

    private int SetHp(float MaxHP, float equipHeroHP, float equipHeroHPRate)
    {
        float value = (MaxHP + equipHeroHP) * equipHeroHPRate;

        return (int)(value + MaxHP + equipHeroHP);
    }

    private int SetMp(float MaxHP, float equipHeroHP, float equipHeroHPRate)
    {
        float value = (MaxHP + equipHeroHP) * equipHeroHPRate;

        return (int)(value + MaxHP + equipHeroHP);
    }

    /// <summary>
    /// Rounds the difference to an int. A positive difference gives a green total with a yellow
    /// "(+diff)", a negative one a red total with "(diff)", since the sign comes from ToString.
    /// Zero shows only the base in the default color. With my 100 and change 132 the result is
    /// "[00ff64]132[-] [FDEC23](+32)[-]". A gap under 0.5 rounds to zero.
    /// </summary>
    string GetStrColorAbility(float my, float change)
    {
        int iDiv = Mathf.RoundToInt(change - my);

        if (iDiv > 0)
        {
            return "[00ff64]" + change.ToString("N0") + "[-] [FDEC23](+" + iDiv.ToString("N0") + ")[-]";
        }
        else if (iDiv < 0)
        {
            return "[ff0000]" + change.ToString("N0") + "[-] [FDEC23](" + iDiv.ToString("N0") + ")[-]";
        }
        else
        {
            return "[FFDD85]" + my.ToString("N0")+ "[-]";
        }
    }

    /// <summary>
    /// SetSpriteSize
    /// </summary>
    private void SetSpriteSize()
    {
        Transform expObj = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Ability/Progress_Exp");
        UIGrid gridObj = GameUtil.FindChildRecursiveType<UIGrid>(this.transform, "Group_Ability/Grid_Label");

        if ( expObj != null && gridObj != null )
        {
            // Sets the row height to the vertical gap between the grid and the exp bar. A grid at
            // y -40 and a bar at y 20 give a cellHeight of 60.
            float fWidthSize = Mathf.Abs(gridObj.transform.localPosition.y - expObj.localPosition.y);
            gridObj.cellHeight = fWidthSize;
            gridObj.Reposition();
        }
    }

    /// <summary>
    /// SetHeroBattlePoint
    /// </summary>
    /// <param name="battlePoint"></param>
    private void SetHeroBattlePoint(int battlePoint)
    {
        // Looks up the label by path on each call and sets its text through GameUtil.SetLabelText.
        UILabel labelObj = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Ability/Group_BattlePoint/Label_BattlePoint");
        GameUtil.SetLabelText(labelObj, battlePoint.ToString("N0") );
    }

    /// <param name="classType"></param>
    /// <param name="AttackPointPhysical"></param>
    /// <param name="ArmorClassPhysical"></param>
    /// <param name="AttackPointMagical"></param>
    /// <param name="ArmorClassMagical"></param>
    /// <param name="iHP"></param>
    /// <returns></returns>
    private int GetBattlePoint(ClassType classType, int AttackPointPhysical, int ArmorClassPhysical, int AttackPointMagical, int ArmorClassMagical, int iHP)
    {
        // Passes the totals unchanged to GameUtil.GetHeroTotalBattlePoint, which computes the
        // score for the class.
        return GameUtil.GetHeroTotalBattlePoint(classType, AttackPointPhysical, ArmorClassPhysical, AttackPointMagical, ArmorClassMagical, iHP);
    }
    
    #endregion
}
