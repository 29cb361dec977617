/*
 * Tooltip panel that shows the status of a hero or of a troop. Awake caches seven equipment slot
 * widgets and five skill slot widgets by fixed child paths. ShowHeroStatus and ShowTroopStatus
 * fill those slots, build a TooltipInfo from table data and pass it to the base class's Show.
 * Start registers the panel, publishes it through the static instance and takes over UICamera's
 * generic event handler. OnDestroy restores the handler that was installed when Start ran and
 * clears instance.
 */
using UnityEngine;
using System;

public class CharStatusPanel : TooltipItem
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before a panel starts and after it is
    /// destroyed.
    /// </summary>
    public static CharStatusPanel instance = null;

    /// <summary>
    /// Cached widgets for one equipment slot, looked up once in Awake so the Show methods need no
    /// child searches.
    /// </summary>
    private class SlotIconUI
    {
        public Transform group;
        public SlotIcon slotIcon;
        public UISprite iconSprite;
        public UISprite gradeSprite;
    }

    /// <summary>
    /// Indexed by PartsType value, because ShowHeroStatus casts an item's parts type to int to pick
    /// its slot. The seven entries must therefore line up with parts 0 to 6.
    /// </summary>
    private SlotIconUI[] slotIcons;
    /// <summary>
    /// Skill i is written to entry i, so the Show methods expect at most five equipped skills.
    /// </summary>
    private SlotIcon[] skillSlotIcons;

    //generic event, mouse click
    GameObject m_kOldgenericEventHandler;

    protected override void Awake()
    {
        base.Awake();
        // 장비
        Transform group = transform.Find("Group_Content_4/Grid_Sprite");
        // Children must be named Group_SlotIcon_0 to Group_SlotIcon_6. A missing child makes
        // GetComponent run on null and throw during Awake.
        slotIcons = new SlotIconUI[7];
        for (int i = 0; i < slotIcons.Length; ++i)
        {
            SlotIconUI ui = new SlotIconUI();
            ui.group = group.Find("Group_SlotIcon_" + i);
            ui.slotIcon = ui.group.GetComponent<SlotIcon>();
            ui.iconSprite = ui.group.Find("Sprite_Icon").GetComponent<UISprite>();
            ui.gradeSprite = ui.group.Find("Sprite_Grade").GetComponent<UISprite>();
            slotIcons[i] = ui;
        }
        // 스킬
        group = transform.Find("Group_Content_3/Grid_Sprite");
        skillSlotIcons = new SlotIcon[5];
        for (int i = 0; i < 5; i++)
        {
            skillSlotIcons[i] = group.Find("Sprite_" + i).GetComponent<SlotIcon>();
        }
    }

    void Start()
    {
        GameFramework.Instance.Panel_add(gameObject);
        instance = this;

        //generic event, mouse click
        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        // The previous handler is stored first so that OnDestroy can put it back. Until then,
        // UICamera's generic events go to this object.
        UICamera.genericEventHandler = gameObject;
    }

    void OnDestroy()
    {
        //generic event, mouse click
        UICamera.genericEventHandler = m_kOldgenericEventHandler;

        instance = null;
    }

    public void ShowHeroStatus(AIPlayerData info)
    {
        // Resets all seven slots to their default part sprite, with no grade and no tooltip. Slots
        // that have no equipped item keep this empty look after the item loop.
        for (int i = 0; i < slotIcons.Length; ++i)
        {
            SlotIconUI ui = slotIcons[i];
            ui.group.gameObject.SetActive(true);
            ui.slotIcon.ClearTooltipInfo();
            ui.iconSprite.spriteName = GameUtil.GetDefaultItemSprite((PartsType)i);
            ui.gradeSprite.gameObject.SetActive(false);
        }

        int heroId = info._bodyKey.TableID;

        GameDataHero heroData;
        // An unknown hero ID returns before any tooltip is shown and leaves the slots in their
        // reset state.
        if (GameFramework.Instance._HeroTable.GetData((uint)heroId, out heroData) == false) return;

        float attackPoint = heroData.AttackPointPhysical;
        float defensePoint = heroData.ArmorClassPhysical;
        float moveSpeed = heroData.MoveSpeed;

        float weaponAtk = 0f;
        float armorDef = 0f;
        float armorMov = 0f;
        PropertyType attribute = PropertyType.None;
        int propBonus = 0;

        // Weapons add attack, armor adds defense and move speed, and accessories add defense and
        // move speed. Unequipped entries are skipped entirely.
        foreach (ItemKey itemKey in info._partList)
        {
            if (itemKey.Equip == false)
                continue;


            int grade = 1;
            string icon = string.Empty;

            TableType tableType = GameFramework.Instance.GetTableType((uint)itemKey.TableID);
            switch (tableType)
            {
                case TableType._Weapon:
                    WeaponData weaponData;

                    if (GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData) == true)
                    {
                        weaponAtk += weaponData.AttackPointPhysical;
                        grade = weaponData.Grade;
                        icon = weaponData.IconImage;
                    }
                    break;
                case TableType._Armor:
                    ArmorData armorData;

                    if (GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData) == true)
                    {
                        armorDef += armorData.ArmorClassPhysical;
                        armorMov += armorData.MoveSpeed;
                        grade = armorData.Grade;
                        icon = armorData.IconImage;
                        // Only body armor sets the shown property. With several body items the
                        // last one in the list wins, and with none the property stays None.
                        if (GameFramework.Instance.GetPartsType((uint)itemKey.TableID) == PartsType._BODY)
                        {
                            attribute = itemKey.attribute;
                            propBonus = itemKey.propertyValueBonus;
                        }
                    }
                    break;
                case TableType._Accesory:
                    AccessoryData accData;
                    if (GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out accData) == true)
                    {
                        armorDef += accData.ArmorClass;
                        armorMov += accData.MoveSpeed;
                        grade = accData.Grade;
                        icon = accData.IconImage;
                    }
                    break;
            }

            // 아이템슬롯에 tooltip info 업데이트
            SlotIconUI ui = slotIcons[(int)GameFramework.Instance.GetPartsType((uint)itemKey.TableID)];
            ui.slotIcon.UpdateTooltipInfo(itemKey, false, null, true);
            ui.iconSprite.gameObject.SetActive(true);
            ui.iconSprite.spriteName = icon;
            ui.gradeSprite.gameObject.SetActive(true);
            ui.gradeSprite.spriteName = GameUtil.GetItemGradeSprite(grade);

        }

        // Example: base attack 100 plus weapons of 20 and 15 gives 135, which N0 prints as 135.
        attackPoint += weaponAtk;
        defensePoint += armorDef;
        moveSpeed += armorMov;

        TooltipInfo tooltipInfo = new TooltipInfo();
        tooltipInfo.SetTitle(heroData.Name, string.Empty, string.Empty);
        tooltipInfo.SetPrice(0);
        tooltipInfo.SetIcon(SpriteInfo.Atlas.None, heroData.Prefabs, string.Empty);
        tooltipInfo.SetBackgroundSprite(SpriteInfo.Atlas.Background, "user_bg");
        tooltipInfo.buttonClickHandler = OnClickTooltipButton;
        string strlv = "";
        // The MAX check uses the level from the hero table, not the instance level held in
        // _bodyKey.
        if( GameUtil.IsGlobalHeroMaxLevel(heroData.Level) == true)
        {
            strlv = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX); //최대 레벨이면 MAX로 표시 해준다. 
        }
        else
        {
            float nLevelUPGage = GameUtil.CalculateNPCExpRatio(info._bodyKey.iLevel, info._bodyKey.maxLevel, info._bodyKey.grade, info._bodyKey.EXP);
            // Example: a ratio of 0.456 becomes 45.6, Convert.ToInt32 rounds it to 46, and the
            // text is 46%.
            strlv = Convert.ToInt32(nLevelUPGage * 100).ToString() + "%";
        }


        tooltipInfo.AddContent(string.Empty, 0);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL) + GameUtil.GetLevel(heroId) + " [ffaa22](" + strlv + ")[-]");
        tooltipInfo.AddContent(string.Empty);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY) + ": " + TypeUtil.PropertyToColorString(attribute));
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK) + ": " + attackPoint.ToString("N0"), 1);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE) + ": " + defensePoint.ToString("N0"));
        tooltipInfo.AddContent(string.Empty);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP) + ": " + heroData.MaxHP.ToString("N0"));
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP) + ": " + heroData.MaxMP.ToString("N0"));

        // Each skill found in the table adds an icon to the tooltip and refreshes skill slot i.
        // Skills missing from the table leave their slot untouched.
        for (int i = 0; i < info._bodyKey.equipSkills.Count; ++i)
        {
            Skill skill;
            if (GameFramework.Instance._SkillTable.GetData((uint)info._bodyKey.equipSkills[i], out skill) == true)
            {
                tooltipInfo.AddSprite(SpriteInfo.Atlas.Skill, skill.skillIcon, (int)skill.ID, skill.skillLevel);
                skillSlotIcons[i].UpdateTooltipInfo((int)skill.ID);
            }
        }

        Show(tooltipInfo);
    }


    // 부대 상태창에서도 사용하고 있음;
    public void ShowTroopStatus(CharKey charKey)
    {
        // SlotIcon 으로 구현 되어있어서... 
        foreach (SlotIconUI ui in slotIcons)
            ui.group.gameObject.SetActive(false);


        // Ability data depends on level, enchant and level-expand count. If it or the unique data
        // is missing, the method returns before Show and the equipment slots stay hidden.
        int iNPCNO = charKey.TableID;
        NPCData data = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, charKey.iLevel, charKey.enchant, charKey.iLevelExpandCount);
        if (data == null) return;
        NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(data.iUnique);
        if (uniqueData == null) return;

        // Unlike the hero tooltip, the header grade is fixed at 1 and the real grade appears as a
        // content line. The class icon and property come from the unique data.
        TooltipInfo tooltipInfo = new TooltipInfo();
        tooltipInfo.SetTitle(NameStringTable.GetNameString(data.iNameCode), string.Empty, string.Empty);
        tooltipInfo.SetIcon(SpriteInfo.Atlas.None, data.GetPrefabs(0), null);
        tooltipInfo.SetClassIcon(SpriteInfo.Atlas.LocalWidget, GameUtil.GetTroopClassSpriteLarge(uniqueData.eTroopClassType));
        tooltipInfo.SetGrade(1);
        tooltipInfo.SetProperty((int)uniqueData.ePropertyType);

        tooltipInfo.buttonClickHandler = OnClickTooltipButton;
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_GRADE) + data.iGrade.ToString(), 0);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL) + charKey.iLevel, -1);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_STRENGTHEN) + (charKey != null ? "+" + charKey.enchant.ToString() : "0"), -1);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY) + ": " + TypeUtil.PropertyToColorString(uniqueData.ePropertyType));
        // Stats are truncated to int before N0 formatting, so an attack of 152.9 shows as 152.
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK) + ": " + ((int)data.fAttackPointPhysical).ToString("N0"), 1);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED) + ": " + uniqueData.strAttackSpeed);
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE) + ": " + ((int)data.fDefencePointPhysical).ToString("N0"));
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP) + ": " + ((int)data.fMaxHP).ToString("N0"));
        tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP) + ": " + ((int)data.fMaxMP).ToString("N0"));

        {
            // Same slot rule as ShowHeroStatus: skill i goes to skillSlotIcons[i]. SetSkillName is
            // also called for every skill found.
            if (charKey.equipSkills.Count > 0)
            {
                for (int i = 0; i < charKey.equipSkills.Count; i++)
                {
                    Skill skill;
                    if (GameFramework.Instance._SkillTable.GetData((uint)charKey.equipSkills[i], out skill) == true)
                    {
                        tooltipInfo.AddSprite(SpriteInfo.Atlas.Skill, skill.skillIcon, (int)skill.ID, skill.skillLevel);
                        tooltipInfo.SetSkillName(skill.Name);
                        skillSlotIcons[i].UpdateTooltipInfo((int)skill.ID);
                    }
                }
            }
        }


        Show(tooltipInfo);
    }

    /// <summary>
    /// Every tooltip button closes the current panel. The index of the pressed button is ignored.
    /// </summary>
    void OnClickTooltipButton(TooltipButtonIndex buttonIndex)
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }
}
