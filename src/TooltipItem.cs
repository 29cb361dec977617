/*
 * Fills and displays a single NGUI tooltip panel from a TooltipInfo. Awake looks up each widget
 * under fixed child names once and caches it in a field. Show then activates the object and calls
 * Clear to hide and reset what a previous tooltip turned on. It then re-enables only the sections
 * whose TooltipInfo data is non-null or in range. Clicks come back through OnClickClose and
 * OnClickButton, which pass a TooltipButtonIndex to the handler taken from the last TooltipInfo
 * and hide the panel through Tooltip.Hide.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TooltipItem : MonoBehaviour
{
    /// <summary>
    /// Set from each TooltipInfo in Show and reset to null in Clear, so a click reaches only the
    /// handler of the tooltip currently shown.
    /// </summary>
    public TooltipButtonClickHandler buttonClickHandler;

    public GameObject NPCCardPrefab;

    public UIAtlas PartsAtlas;
    public UIAtlas SkillAtlas;
    public UIAtlas PortraitAtlas;
    public UIAtlas BackgroundAtlas;
    public UIAtlas LocalWidgetAtlas;

    static float MAIN_TOOLTIP_MOVE_VALUE = 164.6f;
    /// <summary>
    /// Distance the stat label grid moves left when any comparison text is present; Clear puts the
    /// grid back at the position saved in Awake.
    /// </summary>
    static float ABILITY_MOVE_VALUE = 70f;

    /// <summary>
    /// Uniform local scale given to the NPC card that Show instantiates under the icon group.
    /// </summary>
    static float NPCCARD_SCALE = 1.12f;
    #region UI Reference
    UILabel titleLabel;
    Transform iconDescriptionGroup;

    Transform m_transNPCCardGroup;
    UISprite iconSprite;
    UISprite GradeBackgroundSprite;
    UISprite classIconSprite;
    UILabel iconDescriptionLabel;
    UILabel priceLabel;
    UISprite priceSprite;
    UILabel descriptionLabel;

    List<UISprite> gradeSprites;

    UISprite backgroundSprite;

    /// <summary>
    /// Keys 0 and up map to Label_0 onward in Group_Content_0/Grid_Label; keys 10 to 14 map to
    /// Label_00 to Label_04 and keys 20 to 24 map to Label_10 to Label_14 in
    /// Group_Content_1/Grid_Label. For example, key 21 is Label_11.
    /// </summary>
    Dictionary<int, UILabel> contentLabels;
    List<UIButton> buttons;
    List<UISprite> sprites;

    // skill tree ui
    UILabel skillCaption; // 스킬 획득조건
    UILabel skillName; // 스킬 이름

    Transform content2Group;
    Transform m_transContent2Group_Option;
    Transform content0LabelGrid;
    /// <summary>
    /// Start position of the grid, captured in Awake so Clear can undo the ABILITY_MOVE_VALUE
    /// shift.
    /// </summary>
    Vector3 content0LabelGridPosition;

    List<UISprite> optionSprites;
    List<UILabel> optionLabels;

    List<UILabel> titleContentLabels;
    List<UILabel> compareContentLabels;

    /// <summary>
    /// Seven slots indexed by PartsType value; null when the panel has no Group_Content_4.
    /// </summary>
    SlotIconUI[] slotIcons;

    UISlider expProgress;
    UILabel expLabel;

    Transform m_transNpcSkillGroup = null;

    /// <summary>
    /// Copied from the TooltipInfo in Show and passed on to the NPC card and to item slot icons.
    /// </summary>
    bool m_bIsEnemy = false;
    #endregion

    /// <summary>
    /// Last TooltipInfo passed to Show; the NPC card and NPC skill branches read tableID and
    /// charKey from this field.
    /// </summary>
    [NonSerialized] public TooltipInfo m_tooltipInfo = null;

    /// <summary>
    /// Each required child is found by exact name and used at once, so a missing one throws
    /// NullReferenceException here. Only Label_Caption, Label_SkillName, Group_NpcSkill and
    /// Group_Content_4 are checked for null and may be absent.
    /// </summary>
    protected virtual void Awake()
    {
        backgroundSprite = transform.Find("Sprite_Background").GetComponent<UISprite>();

        Transform group0 = transform.Find("Group_Title");
        titleLabel = group0.Find("Label").GetComponent<UILabel>();

        Transform group1 = transform.Find("Group_Content_0");
        Transform groupIcon = group1.FindChild("Group_Icon");

        m_transNPCCardGroup = GameUtil.FindChildRecursiveType<Transform>(groupIcon, "Group_NpcCard");

        GradeBackgroundSprite = GameUtil.FindChildRecursiveType<UISprite>(groupIcon, "Sprite_Grade");
        iconSprite = GameUtil.FindChildRecursiveType<UISprite>(groupIcon, "Sprite_Icon");
        classIconSprite = GameUtil.FindChildRecursiveType<UISprite>(groupIcon, "Sprite_ClassIcon");
        iconDescriptionGroup = groupIcon.Find("Group_Description");
        iconDescriptionLabel = iconDescriptionGroup.Find("Label_Description").GetComponent<UILabel>();

        Transform groupPrice = iconDescriptionGroup.Find("Group_Price");
        priceLabel = groupPrice.Find("Label").GetComponent<UILabel>();
        priceSprite = groupPrice.Find("Sprite").GetComponent<UISprite>();

        Transform group2 = transform.Find("Group_Content_1");
        Transform gradeGrid = group2.Find("Grid_Grade");

        gradeSprites = new List<UISprite>();
        // Exactly seven children named Sprite_0 to Sprite_6 must exist in the grade grid.
        for (int i = 0; i < 7; i++)
        {
            gradeSprites.Add(gradeGrid.Find("Sprite_" + i).GetComponent<UISprite>());
        }

        Transform group3 = transform.Find("Group_Content_3");
        descriptionLabel = group3.Find("Label_Description").GetComponent<UILabel>();
        Transform spriteGrid = group3.Find("Grid_Sprite");

        sprites = new List<UISprite>();
        // Five icon sprites; Show writes tooltipInfo.sprites into these by index, so at most five
        // entries fit.
        for (int i = 0; i < 5; i++)
            sprites.Add(spriteGrid.Find("Sprite_" + i).GetComponent<UISprite>());

        Transform skillCaptionObj = GameUtil.FindChildRecursive(group3, "Label_Caption");
        if (skillCaptionObj != null)
        {
            skillCaption = skillCaptionObj.GetComponent<UILabel>();
            skillCaption.text = string.Empty;
        }

        Transform skillNameObj = GameUtil.FindChildRecursive(group3, "Label_SkillName");
        if (skillNameObj != null)
        {
            skillName = skillNameObj.GetComponent<UILabel>();
            skillName.text = string.Empty;
        }

        Transform buttonGrid = group3.Find("Grid_Button");

        buttons = new List<UIButton>();
        for (int i = 0; i < 5; i++)
        {
            UIButton button = buttonGrid.Find("Button_" + i).GetComponent<UIButton>();
            // The scale tween starts off; Show turns it on only for buttons whose
            // ButtonInfo.highlight is set.
            button.GetComponent<TweenScale>().enabled = false;
            buttons.Add(button);
        }

        content0LabelGrid = group1.Find("Grid_Label");
        content0LabelGridPosition = content0LabelGrid.localPosition;
        contentLabels = new Dictionary<int, UILabel>();
        // Labels in this grid get keys 0 to childCount-1, so the children must be named Label_0
        // onward. More than ten children would collide with the keys added below and make
        // Dictionary.Add throw ArgumentException.
        for (int i = 0; i < content0LabelGrid.childCount; ++i)
        {
            contentLabels.Add(i, content0LabelGrid.Find("Label_" + i).GetComponent<UILabel>());
        }

        Transform group1_LabelTitleGrid = group1.Find("Grid_Label_Title");
        titleContentLabels = new List<UILabel>();
        for (int i = 0; i < group1_LabelTitleGrid.childCount; ++i)
        {
            titleContentLabels.Add(group1_LabelTitleGrid.Find("Label_" + i).GetComponent<UILabel>());
        }

        Transform group1_LabelCompareGrid = group1.Find("Grid_Label_Compare");
        compareContentLabels = new List<UILabel>();
        for (int i = 0; i < group1_LabelCompareGrid.childCount; ++i)
        {
            compareContentLabels.Add(group1_LabelCompareGrid.Find("Label_" + i).GetComponent<UILabel>());
        }

        Transform tier2LabelGrid = group2.Find("Grid_Label");

        // Labels in the second grid are named by a depth digit followed by an index digit. Because
        // index starts at 1, depth "0" yields keys 10 to 14 for Label_00 to Label_04, and depth
        // "1" yields keys 20 to 24 for Label_10 to Label_14.
        string[] depths = { "0", "1" };
        int index = 1;
        foreach (string depth in depths)
        {
            for (int i = 0; i < 5; ++i)
            {
                contentLabels.Add(index * 10 + i, tier2LabelGrid.Find("Label_" + depth + i).GetComponent<UILabel>());
            }
            ++index;
        }

        content2Group = transform.Find("Group_Content_2");
        m_transContent2Group_Option = content2Group.Find("Grid_Option");

        optionSprites = new List<UISprite>();
        optionLabels = new List<UILabel>();
        // Two option rows, Group_01 and Group_02. The non-NPC branch of Show indexes these by
        // option position, so it can take at most two options.
        for (int i = 0; i < 2; ++i)
        {
            Transform optionGroup = m_transContent2Group_Option.Find("Group_0" + (i + 1));
            optionSprites.Add(optionGroup.Find("Sprite").GetComponent<UISprite>());
            optionLabels.Add(optionGroup.Find("Label").GetComponent<UILabel>());
        }

        // 20160216. NPC Group Skill UI
        m_transNpcSkillGroup = GameUtil.FindChildRecursiveType<Transform>(content2Group, "Group_NpcSkill");

        // Stays hidden until Show receives options for an NPC table ID.
        if (m_transNpcSkillGroup != null)
            m_transNpcSkillGroup.gameObject.SetActive(false);

        Transform group4 = transform.Find("Group_Content_4");
        if (group4 != null)
        {
            Transform iconGrid = group4.Find("Grid_Sprite");

            // Slot i must match the PartsType whose value is i, because Show indexes this array
            // both by loop position and by an item's parts type.
            slotIcons = new SlotIconUI[7];
            for (int i = 0; i < slotIcons.Length; ++i)
            {
                var slotIcon = new SlotIconUI();
                slotIcon.group = iconGrid.Find("Group_SlotIcon_" + i);
                slotIcon.iconSprite = slotIcon.group.Find("Sprite_Icon").GetComponent<UISprite>();
                slotIcon.gradeSprite = slotIcon.group.Find("Sprite_Grade").GetComponent<UISprite>();

                slotIcons[i] = slotIcon;
            }

            expProgress = group4.Find("Progress_EXP").GetComponent<UISlider>();
            expLabel = expProgress.transform.Find("Label").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Undoes what Show can turn on, so a reused tooltip shows nothing of the previous one. Widgets
    /// are hidden rather than destroyed, except NPC cards, which Show instantiates anew each time.
    /// Icon sprites and atlases, the grade background and button backgrounds are not reset here.
    /// They keep their last values until Show assigns them again.
    /// </summary>
    private void Clear()
    {
        buttonClickHandler = null;

        titleLabel.text = "Title";

        iconDescriptionGroup.gameObject.SetActive(false);
        iconDescriptionLabel.gameObject.SetActive(false);
        priceLabel.gameObject.SetActive(false);
        priceSprite.gameObject.SetActive(false);
        descriptionLabel.gameObject.SetActive(false);

        if (m_transNPCCardGroup != null)
        {
            // DestroyImmediate detaches the child at once, so childCount drops on each pass. With
            // the deferred Destroy the count would not change inside this loop and the loop would
            // never end.
            while (m_transNPCCardGroup.childCount > 0)
            {
                GameObject.DestroyImmediate(m_transNPCCardGroup.GetChild(0).gameObject);
            }
        }

        if (classIconSprite != null)
            classIconSprite.gameObject.SetActive(false);

        foreach (var sprite in gradeSprites)
        {
            sprite.gameObject.SetActive(false);
        }

        foreach (var sprite in sprites)
        {
            sprite.gameObject.SetActive(false);
        }

        if (skillCaption != null)
            skillCaption.text = string.Empty;

        if (skillName != null)
            skillName.text = null;

        foreach (var button in buttons)
        {
            button.gameObject.SetActive(false);
        }

        foreach (var content in contentLabels)
        {
            content.Value.gameObject.SetActive(false);
        }

        content2Group.gameObject.SetActive(false);

        // Undoes the left shift that Show applies when comparison text is present; without this,
        // each shown comparison would push the grid another ABILITY_MOVE_VALUE to the left.
        content0LabelGrid.localPosition = content0LabelGridPosition;

        foreach (var optionSprite in optionSprites)
        {
            // Each option's parent group holds both its sprite and its label, so hiding the parent
            // hides the whole row.
            optionSprite.transform.parent.gameObject.SetActive(false);
        }

        foreach (var titleContent in titleContentLabels)
        {
            titleContent.gameObject.SetActive(false);
        }

        foreach (var compareContent in compareContentLabels)
        {
            compareContent.gameObject.SetActive(false);
        }

        if (slotIcons != null)
        {
            foreach (var slot in slotIcons)
            {
                slot.group.gameObject.SetActive(false);
            }
        }

        if (expProgress != null)
            expProgress.gameObject.SetActive(false);
    }

    public void Show(TooltipInfo tooltipInfo)
    {
        // Activate before Clear: Awake runs only once the object is first active, and Clear
        // depends on the references Awake caches.
        gameObject.SetActive(true);
        Clear();

        m_bIsEnemy = tooltipInfo.m_bIsEnemy;
        // Stored before the NPC card branch below, which reads tableID and charKey from this field
        // rather than from the parameter.
        m_tooltipInfo = tooltipInfo;

        buttonClickHandler = tooltipInfo.buttonClickHandler;

        titleLabel.text = tooltipInfo.title;

        // An explicit icon takes precedence. A full NPC card is built only when there is no icon
        // and the table ID belongs to an NPC or a hero.
        if (tooltipInfo.iconSpriteInfo != null)
        {
            if (iconSprite != null)
            {
                iconSprite.atlas = GetAtlas(tooltipInfo.iconSpriteInfo.atlas);
                if (iconSprite.atlas.GetSprite(tooltipInfo.iconSpriteInfo.spriteName) == null)
                    iconSprite.atlas = GetAtlas(tooltipInfo.iconSpriteInfo.atlas, 1);

                iconSprite.spriteName = tooltipInfo.iconSpriteInfo.spriteName;
            }
        }
        else if (m_transNPCCardGroup != null)
        {
            TableType tableType = GameFramework.Instance.GetTableType((uint)m_tooltipInfo.tableID);

            if ((TableType._NPC == tableType) || (TableType._Hero == tableType))
            {
                // A fresh card is made on each Show and parented under the icon group, where Clear
                // destroys it on the next Show.
                GameObject npcCard = (GameObject)Instantiate(NPCCardPrefab);
                GlobalUtils.SetLayer(npcCard, m_transNPCCardGroup.gameObject.layer);
                Transform transNpcCard = npcCard.transform;

                transNpcCard.parent = m_transNPCCardGroup;
                transNpcCard.localScale = new Vector3(NPCCARD_SCALE, NPCCARD_SCALE, NPCCARD_SCALE);
                transNpcCard.localPosition = Vector3.zero;

                NPCCard targetCard = transNpcCard.GetComponent<NPCCard>();

                // The prefab may lack an NPCCard component, so one is added to let the card still
                // be filled.
                if (null == targetCard)
                {
                    targetCard = npcCard.AddComponent<NPCCard>();
                }

                targetCard.charKey = m_tooltipInfo.charKey;
                targetCard.m_bIsEnemy = m_bIsEnemy;
                targetCard.UpdateUI();

                if (TableType._Hero == tableType)
                    targetCard.SetHeroTooltipMode();

                targetCard.EnableTooltip(false);
            }
        }

        if (tooltipInfo.classIconSpriteInfo != null)
        {
            this.classIconSprite.gameObject.SetActive(true);
            this.classIconSprite.spriteName = tooltipInfo.classIconSpriteInfo.spriteName;
        }

        // Icon description and price share one group and exclude each other. Text wins; the price
        // is shown only when there is no description and the price is zero or more, so a negative
        // price hides it.
        if (tooltipInfo.iconDescription != null)
        {
            iconDescriptionGroup.gameObject.SetActive(true);
            iconDescriptionLabel.gameObject.SetActive(true);
            iconDescriptionLabel.text = tooltipInfo.iconDescription;
        }
        else if (tooltipInfo.price >= 0)
        {
            iconDescriptionGroup.gameObject.SetActive(true);
            priceSprite.gameObject.SetActive(true);
            if (tooltipInfo.priceIconSpriteInfo != null)
            {
                priceSprite.atlas = GetAtlas(tooltipInfo.priceIconSpriteInfo.atlas);
                priceSprite.spriteName = tooltipInfo.priceIconSpriteInfo.spriteName;
            }
            priceLabel.gameObject.SetActive(true);
            // N0 formats a whole number with group separators; for example, 1234567 becomes
            // 1,234,567 under an English culture.
            priceLabel.text = tooltipInfo.price.ToString("N0");

            // For sell prices, the value is also written to a shared static field that other code
            // can read.
            if (tooltipInfo.bSellPrice)
            {
                RecvGlobalValue.g_SellItemPrice = tooltipInfo.price;
            }
        }

        if (tooltipInfo.sprites != null)
        {
            if (skillCaption != null)
            {
                skillCaption.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SKILLGRID);
            }

            // The skill name label is filled only when there is a single sprite; with two or more
            // it stays empty from Clear.
            if (tooltipInfo.sprites.Count == 1)
            {
                if (skillName != null)
                    skillName.text = tooltipInfo.skillName;
            }

            // Entries map by position onto the five cached sprites, so a sixth entry would throw
            // ArgumentOutOfRangeException.
            for (int i = 0; i < tooltipInfo.sprites.Count; ++i)
            {
                SpriteInfo spriteInfo = tooltipInfo.sprites[i];

                sprites[i].gameObject.SetActive(true);
                sprites[i].atlas = GetAtlas(spriteInfo.atlas);
                sprites[i].spriteName = spriteInfo.spriteName;

                // A positive tableID gives the sprite a SlotIcon bound to that ID and a collider
                // at 1.4 times the sprite's size.
                if (spriteInfo.tableID > 0)
                {
                    AttachSlotIcon(
                        sprites[i],
                        spriteInfo.tableID,
                        spriteInfo.flipHorizontal,
                        1.4f,
                        1.4f);
                }
            }
        }

        if (tooltipInfo.buttons != null)
        {
            // Dictionary keys select the button by index, so only keys 0 to 4 are valid; buttons
            // not in the dictionary stay hidden from Clear.
            foreach (var kv in tooltipInfo.buttons)
            {
                ButtonInfo buttonInfo = kv.Value;
                UIButton button = buttons[kv.Key];

                button.gameObject.SetActive(true);
                button.transform.Find("Label").GetComponent<UILabel>().text = buttonInfo.text;
                button.isEnabled = buttonInfo.enabled;
                button.GetComponent<TweenScale>().enabled = buttonInfo.highlight;

                UISprite bgSprite = button.transform.Find("Background").GetComponent<UISprite>();
                // Without a spriteName, the background keeps whatever sprite it had before,
                // because Clear does not reset it.
                if (buttonInfo.spriteName != null)
                {
                    bgSprite.atlas = GetAtlas(buttonInfo.atlas);
                    bgSprite.spriteName = buttonInfo.spriteName;
                }
            }
        }

        if (tooltipInfo.description != null)
        {
            descriptionLabel.gameObject.SetActive(true);
            descriptionLabel.text = tooltipInfo.description;
        }

        if (tooltipInfo.contents != null)
        {
            foreach (var content in tooltipInfo.contents)
            {
                // Keys must be ones built in Awake, such as 0, 12 or 23; any other key throws
                // KeyNotFoundException.
                var label = contentLabels[content.Key];
                label.gameObject.SetActive(true);
                label.text = content.Value;
            }
        }

        if (tooltipInfo.options != null)
        {
            // Options are drawn in one of two ways inside Group_Content_2. NPC table IDs get the
            // active/passive skill icon group, and all other IDs get the two-row option grid;
            // whichever is not used is hidden.
            content2Group.gameObject.SetActive(true);

            // 20160216. NPC Group Skill UI
            if (GameFramework.Instance.GetTableType((uint)m_tooltipInfo.tableID) == TableType._NPC)
            {
                if (m_transContent2Group_Option != null)
                    m_transContent2Group_Option.gameObject.SetActive(false);

                if (m_transNpcSkillGroup != null)
                    m_transNpcSkillGroup.gameObject.SetActive(true);

                UILabel LB_ActiveSkillCaption   = GameUtil.FindChildRecursiveType<UILabel>(m_transNpcSkillGroup, "Label_ActiveSkill");
                UILabel LB_PassiveSkillCaption  = GameUtil.FindChildRecursiveType<UILabel>(m_transNpcSkillGroup, "Label_PassiveSkill");
                UILabel LB_EmptyActiveSkill     = GameUtil.FindChildRecursiveType<UILabel>(m_transNpcSkillGroup, "Label_EmptyActiveSkill");
                UILabel LB_EmptyPassiveSkill    = GameUtil.FindChildRecursiveType<UILabel>(m_transNpcSkillGroup, "Label_EmptyPassiveSkill");

                GameUtil.SetLabelText(LB_ActiveSkillCaption, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_ACTIVE_SKILL));
                GameUtil.SetLabelText(LB_PassiveSkillCaption, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_PASSIVE_SKILL));

                // Both empty-slot labels start with placeholder text, and each is blanked below
                // once a skill fills its slot.
                GameUtil.SetLabelText(LB_EmptyActiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));
                GameUtil.SetLabelText(LB_EmptyPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));

                List<UISprite> Sprite_SkillSpriteList = new List<UISprite>();
                List<UILabel> Label_SkillLevelList = new List<UILabel>();

                Transform Group_Skill_IconTransform = GameUtil.FindChildRecursiveType<Transform>(m_transNpcSkillGroup, "Group_Skill_Icon");

                if (null != Group_Skill_IconTransform)
                {
                    // Icon i is found as Sprite_Skill_i, with its level label beneath it; a
                    // missing name adds null, which the next loop skips.
                    for (int i = 0; i < Group_Skill_IconTransform.childCount; ++i)
                    {
                        UISprite Sprite_Skill = GameUtil.FindChildRecursiveType<UISprite>(Group_Skill_IconTransform, "Sprite_Skill_" + i);
                        UILabel Sprite_SkillLevel = GameUtil.FindChildRecursiveType<UILabel>(Group_Skill_IconTransform, "Sprite_Skill_" + i + "/Label_SkillLevel");

                        Sprite_SkillSpriteList.Add(Sprite_Skill);
                        Label_SkillLevelList.Add(Sprite_SkillLevel);
                    }

                    for (int i = 0; i < Sprite_SkillSpriteList.Count; ++i)
                    {
                        if (null != Sprite_SkillSpriteList[i])
                        {
                            // Icon slots beyond the number of options are hidden; for example, two
                            // options with three icons hide the third icon.
                            if (tooltipInfo.options.Count <= i)
                            {
                                Sprite_SkillSpriteList[i].gameObject.SetActive(false);
                            }
                            else
                            {
                                Skill targetSkill;

                                if (GameFramework.Instance._SkillTable.GetData((uint)tooltipInfo.options[i].spriteInfo.tableID, out targetSkill) == true)
                                {
                                    Sprite_SkillSpriteList[i].gameObject.gameObject.SetActive(true);
                                    Sprite_SkillSpriteList[i].spriteName = targetSkill.skillIcon;

                                    SlotIcon slotIcon = Sprite_SkillSpriteList[i].GetComponent<SlotIcon>();
                                    if (slotIcon == null)
                                    {
                                        slotIcon = Sprite_SkillSpriteList[i].gameObject.AddComponent<SlotIcon>();
                                    }

                                    slotIcon.UpdateTooltipInfo((int)targetSkill.ID, null, true);

                                    // A level of 0 or less shows no number; otherwise level 12,
                                    // for example, shows "12".
                                    Label_SkillLevelList[i].text = targetSkill.skillLevel > 0 ? targetSkill.skillLevel.ToString("N0") : string.Empty;

                                    // Slot 0 is the active skill and every later slot counts as
                                    // passive, so finding a skill there blanks the matching empty
                                    // label.
                                    if (0 == i)
                                        GameUtil.SetLabelText(LB_EmptyActiveSkill, string.Empty);

                                    else
                                        GameUtil.SetLabelText(LB_EmptyPassiveSkill, string.Empty);
                                }
                                else
                                {
                                    // A tableID missing from the skill table hides the icon and
                                    // leaves the empty label showing.
                                    Sprite_SkillSpriteList[i].gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                if (m_transContent2Group_Option != null)
                    m_transContent2Group_Option.gameObject.SetActive(true);

                if (m_transNpcSkillGroup != null)
                    m_transNpcSkillGroup.gameObject.SetActive(false);

                // The caption uses the same UI string as the skill caption set for sprites above.
                UILabel LB_Caption = GameUtil.FindChildRecursiveType<UILabel>(content2Group, "Label_Caption");

                GameUtil.SetLabelText(LB_Caption, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SKILLGRID));

                // 기존 스킬 트리 노출 방식
                for (int i = 0; i < tooltipInfo.options.Count; ++i)
                {
                    OptionInfo option = tooltipInfo.options[i];

                    optionSprites[i].transform.parent.gameObject.SetActive(true);
                    optionSprites[i].atlas = GetAtlas(option.spriteInfo.atlas);
                    optionSprites[i].spriteName = option.spriteInfo.spriteName;
                    optionLabels[i].text = option.text;

                    // When the atlas has no sprite by that name, the label is moved to the
                    // sprite's position to take its place.
                    if (optionSprites[i].GetAtlasSprite() == null)
                    {
                        optionLabels[i].transform.position = optionSprites[i].transform.position;
                    }

                    // The sprite gets a 1.4 by 1.4 collider and the label gets one at its own
                    // width and 1.4 times its height, both bound to the same table ID.
                    if (option.spriteInfo.tableID > 0)
                    {
                        AttachSlotIcon(
                                optionSprites[i],
                                option.spriteInfo.tableID,
                                option.spriteInfo.flipHorizontal,
                                1.4f,
                                1.4f);

                        AttachSlotIcon(
                            optionLabels[i],
                            option.spriteInfo.tableID,
                            option.spriteInfo.flipHorizontal,
                            1.0f,
                            1.4f);
                    }
                }
            }
        }

        if (tooltipInfo.titleContents != null)
        {
            for (int i = 0; i < tooltipInfo.titleContents.Count; ++i)
            {
                // Entries map by position onto the labels in Grid_Label_Title, so the list must
                // not be longer than that grid.
                titleContentLabels[i].gameObject.SetActive(true);
                titleContentLabels[i].text = tooltipInfo.titleContents[i];
            }
        }

        if (tooltipInfo.compareContents != null)
        {
            // Every comparison entry activates its label, but only a non-empty one triggers the
            // shift below; a list of empty strings leaves the stat grid in place.
            bool isCompare = false;
            for (int i = 0; i < tooltipInfo.compareContents.Count; ++i)
            {
                compareContentLabels[i].gameObject.SetActive(true);
                compareContentLabels[i].text = tooltipInfo.compareContents[i];
                if (!string.IsNullOrEmpty(tooltipInfo.compareContents[i]))
                {
                    isCompare = true;
                }
            }

            // 능력치 정보에 비교 정보가 있으면 현재 UI 영역이 비교 UI에 가려지므로 왼쪽 이동 시킨다
            if (isCompare)
            {
                content0LabelGrid.localPosition -= (Vector3.right * ABILITY_MOVE_VALUE);
            }
        }

        // The background is chosen in priority order: explicit sprite info, then property when
        // zero or more, then item grade when zero or more. If none applies, the sprite keeps its
        // previous look.
        if (GradeBackgroundSprite != null)
        {
            if (tooltipInfo.backgroundSpriteInfo != null)
            {
                GradeBackgroundSprite.atlas = GetAtlas(tooltipInfo.backgroundSpriteInfo.atlas);
                GradeBackgroundSprite.spriteName = tooltipInfo.backgroundSpriteInfo.spriteName;
            }
            else if (tooltipInfo.property >= 0)
            {
                GradeBackgroundSprite.atlas = BackgroundAtlas;
                GradeBackgroundSprite.spriteName = TypeUtil.GetPropertyCharInfoBackground((PropertyType)tooltipInfo.property);
            }
            else if (tooltipInfo.itemGrade >= 0)
            {
                GradeBackgroundSprite.atlas = PartsAtlas;
                GradeBackgroundSprite.spriteName = GameUtil.GetItemGradeSprite(tooltipInfo.itemGrade);
            }
        }

		// Requires Group_Content_4, because slotIcons is used here without a null check.
		if (tooltipInfo.slotIcons != null)
        {
            // First every slot is reset to the default sprite for the PartsType with value i, with
            // its grade hidden, so slots without an item show a placeholder.
            for (int i = 0; i < slotIcons.Length; ++i)
            {
                var slot = slotIcons[i];
                slot.group.gameObject.SetActive(true);
                slot.iconSprite.spriteName = GameUtil.GetDefaultItemSprite((PartsType)i);
                slot.gradeSprite.gameObject.SetActive(false);
            }

            // Each item goes into the slot for its parts type; if two items share a type, the
            // later one is shown.
            foreach (var slotInfo in tooltipInfo.slotIcons)
            {
                var partsType = GameFramework.Instance.GetPartsType((uint)slotInfo.itemKey.TableID);
                var slot = slotIcons[(int)partsType];
                slot.group.gameObject.SetActive(true);
                slot.iconSprite.gameObject.SetActive(true);
                slot.iconSprite.spriteName = slotInfo.iconSpriteName;
                slot.gradeSprite.gameObject.SetActive(true);
                slot.gradeSprite.spriteName = slotInfo.gradeSpriteName;

                AttachSlotIcon(
                    slot.iconSprite,
                    slotInfo.itemKey,
                    m_bIsEnemy,
                    false,
                    1.4f,
                    1.4f);
            }
        }

        // Shown only when the text is not empty; like the slot icons, this requires that
        // Group_Content_4 was found in Awake.
        if (string.IsNullOrEmpty(tooltipInfo.expText) == false)
        {
            expProgress.gameObject.SetActive(true);
            expProgress.value = tooltipInfo.expProgress;
            expLabel.text = tooltipInfo.expText;
        }
    }

    /// <summary>
    /// Drops the reference to the last TooltipInfo when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        m_tooltipInfo = null;
    }

    /// <summary>
    /// The handler runs first with Button_Close, and then the tooltip hides.
    /// </summary>
    void OnClickClose()
    {
        if (buttonClickHandler != null)
            buttonClickHandler(TooltipButtonIndex.Button_Close);

        Tooltip.Hide(this);
    }

    void OnClickButton(GameObject button)
    {
        // Unlike close, the tooltip hides before the handler runs; the index is read from the
        // clicked button's GameObject name.
        Tooltip.Hide(this);

        if (buttonClickHandler != null)
        {
            var name = button.name.Substring("Button_".Length);
            int index = Convert.ToInt32(name);
            // The number after "Button_" is the TooltipButtonIndex the button was added with:
            // "Button_2" is Button_2. The name must end in digits only, or Convert.ToInt32
            // throws FormatException.
            buttonClickHandler((TooltipButtonIndex)index);
        }

        // In tutorial mode, any tooltip button click also advances the first GameResultGuide found
        // in the scene, if one exists.
        if (RecvGlobalValue.g_bIsTutorial)
        {
            GameResultGuide result = FindObjectOfType(typeof(GameResultGuide)) as GameResultGuide;

            if (result != null)
            {
                result.NextTutorial();
            }
        }
    }

    void OnClickGoldBuyConfirmYes()
    {
        // Static fields persist across a scene load, so these are set before GotoScene and are
        // already in place for the shop scene.
        SceneMain.reservedPanel = PanelType.NpcUpgrade;
        SceneShop.reservedCategory = ShopCategoryType.Gold;

        GameFramework.Instance.GotoScene("SceneShop");
    }

    /// <summary>
    /// Maps the atlas kind to one of the atlases assigned on this component; a kind with no
    /// matching case returns null.
    /// </summary>
    public UIAtlas GetAtlas(SpriteInfo.Atlas atlasType, int index = 0)
    {
        UIAtlas atlas = null;

        switch (atlasType)
        {
        case SpriteInfo.Atlas.Portrait:
                atlas = PortraitAtlas;
                break;
        case SpriteInfo.Atlas.Item:
                atlas = PartsAtlas;
                break;
        case SpriteInfo.Atlas.Skill:
                atlas = SkillAtlas;
                break;
        case SpriteInfo.Atlas.Background:
                atlas = BackgroundAtlas;
                break;
        case SpriteInfo.Atlas.LocalWidget:
                atlas = LocalWidgetAtlas;
                break;
        }

        return atlas;
    }

    /// <summary>
    /// World-space width is the pixel width times the accumulated x scale; for example, 300 at a
    /// lossyScale.x of 0.0025 gives 0.75. The result is 0 whenever the panel is inactive in the
    /// hierarchy.
    /// </summary>
    public float GetWidth()
    {
        return gameObject.activeInHierarchy ?
            backgroundSprite.width * (transform.lossyScale.x) : 0f;
    }

    /// <summary>
    /// Works like GetWidth but uses the height and the y scale.
    /// </summary>
    public float GetHeight()
    {
        return gameObject.activeInHierarchy ?
            backgroundSprite.height * (transform.lossyScale.y) : 0f;
    }

    /// <summary>
    /// Cached widgets for one equipment slot in Group_Content_4.
    /// </summary>
    class SlotIconUI
    {
        public Transform group;
        public UISprite iconSprite;
        public UISprite gradeSprite;
    }

    #region Private methods

    /// <summary>
    /// Reuses the widget's existing SlotIcon or adds one, binds it to the table ID, then sizes a
    /// collider to the widget.
    /// </summary>
    private static void AttachSlotIcon(UIWidget widget, int tableID,
        bool flipHorizontal, float scaleX, float scaleY)
    {
        var slotIcon = widget.GetComponent<SlotIcon>();
        if (slotIcon == null)
        {
            slotIcon = widget.gameObject.AddComponent<SlotIcon>();
        }

        slotIcon.UpdateTooltipInfo(tableID, null, true, flipHorizontal);

        AttachCollider(widget, scaleX, scaleY);
    }

    /// <summary>
    /// Works like the table ID overload but binds an ItemKey and passes the enemy flag.
    /// </summary>
    private static void AttachSlotIcon(UIWidget widget, ItemKey itemKey, bool bIsEnemy,
        bool flipHorizontal, float scaleX, float scaleY)
    {
        var slotIcon = widget.GetComponent<SlotIcon>();
        if (slotIcon == null)
        {
            slotIcon = widget.gameObject.AddComponent<SlotIcon>();
        }

        slotIcon.UpdateTooltipInfo(itemKey, bIsEnemy, null, true, flipHorizontal);

        AttachCollider(widget, scaleX, scaleY);
    }

    /// <summary>
    /// drawingDimensions holds left, bottom, right and top, so the center is the middle of the
    /// drawn rect whatever the pivot. For example, a 100 by 40 widget drawn from (0,-20) to
    /// (100,20) gets center (50,0) and, at 1.4 by 1.4, size (140,56,0).
    /// </summary>
    private static void AttachCollider(UIWidget widget, float scaleX, float scaleY)
    {
        var collider = widget.GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = widget.gameObject.AddComponent<BoxCollider>();
        }

        collider.center = new Vector3(
            (widget.drawingDimensions.x + widget.drawingDimensions.z) * 0.5f,
            (widget.drawingDimensions.y + widget.drawingDimensions.w) * 0.5f);

        collider.size = new Vector3(widget.width * scaleX,
            widget.height * scaleY, 0f);
    }

    #endregion
}
