/*
 * One row in a list of NPC sets. Awake caches the child widgets by name and writes the static
 * caption. SetItem then fills the set icon and name, builds a multi-line effect text, picks a
 * condition icon and shows the apply marker when bApply is true. The effect text holds one line
 * per positive stat bonus in a fixed order, then one line per listed skill the skill table knows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcSetDetailListItem : MonoBehaviour
{
    private UISprite m_spriteSetIcon;
    private UILabel m_labelSetName;
    private UILabel m_labelSetEffect;

    private UISprite m_spriteConditionIcon;
    private UILabel m_labelCondition;
    private UILabel m_labelConditionGrade;

    private GameObject m_objEffectApply;

    private void Awake()
    {
        m_spriteSetIcon = GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Sprite_SetIcon");
        m_labelSetName = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_SetName");
        m_labelSetEffect = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_SetEffect");
        m_spriteConditionIcon = GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Sprite_ConditionIcon");
        m_labelCondition = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Condition");
        m_labelConditionGrade = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_ConditionGrade");
        // Cleared here because only the grade condition writes this label.
        GameUtil.SetLabelText(m_labelConditionGrade, string.Empty);
        m_objEffectApply = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Sprite_Apply").gameObject;
        m_objEffectApply.SetActive(false);

        SetLabelText();
    }

    public void SetItem(SetData data, bool bApply)
    {
        GameUtil.SetUISprite(m_spriteSetIcon, data.iconSpriteName);
        GameUtil.SetLabelText(m_labelSetName, data.name);

        List<string> strList = new List<string>();
        string format = StringManager.GetUIString(eUIString.UISTRING_NPC_SET_EFFECT_FORMAT);

        // Stats at zero or below add no line. N0 rounds to a whole number with separators, e.g. a
        // rate of 7.6 shows as 8.
        if(data.effect.attackPointPhysicalRate > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL), data.effect.attackPointPhysicalRate.ToString("N0"));
            strList.Add(strText);
        }

        if(data.effect.attackPointMagicalRate > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL), data.effect.attackPointMagicalRate.ToString("N0"));
            strList.Add(strText);
        }

        if(data.effect.defensePointPhysicalRate > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL), data.effect.defensePointPhysicalRate.ToString("N0"));
            strList.Add(strText);
        }

        if(data.effect.defensePointMagicalRate > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL), data.effect.defensePointMagicalRate.ToString("N0"));
            strList.Add(strText);
        }

        if(data.effect.hpRate > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP), data.effect.hpRate.ToString("N0"));
            strList.Add(strText);
        }

        if(data.effect.mpRate > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP), data.effect.mpRate.ToString("N0"));
            strList.Add(strText);
        }

        if(data.effect.moveSpeedAdd > 0.0f)
        {
            string strText = string.Format(format, StringManager.GetUIString(eUIString.UISTRING_ABILITY_MOVESPEED), data.effect.moveSpeedAdd.ToString("N0"));
            strList.Add(strText);
        }

        for(int i = 0; i < data.effect.skillIDs.Length; ++i)
        {
            Skill skill;
            // Ids of zero or less, and ids missing from the skill table, add no line.
            if( data.effect.skillIDs[i] > 0 &&
                GameFramework.Instance._SkillTable.GetData(data.effect.skillIDs[i], out skill) == true)
            {
                string skillFormat = StringManager.GetUIString(eUIString.UISTRING_NPC_SET_EFFECT_SKILL_FORMAT);
                string strText = string.Format(skillFormat, skill.Name);
                strList.Add(strText);
            }
        }

        string strEffect = string.Empty;
        for(int i = 0; i < strList.Count; ++i)
        {
            if(i > 0)
            {
                // The separator is a backslash followed by n, not a newline character, and the
                // joined text goes through GetLineFeed. Lines A and B become A\nB.
                strEffect += "\\n";
            }

            strEffect += strList[i];
        }
        GameUtil.SetLabelText(m_labelSetEffect, GameUtil.GetLineFeed(strEffect));

        // Only one condition icon shows, by priority: grade first, then property type, then troop
        // class. With none of them set, the sprite keeps whatever it had.
        if(data.condition.grade > 0)
        {
            GameUtil.SetUISprite(m_spriteConditionIcon, "deco_star_01");
            GameUtil.SetLabelText(m_labelConditionGrade, data.condition.grade.ToString());
        }
        else if (data.condition.propertyType > 0)
        {
            GameUtil.SetUISprite(m_spriteConditionIcon, TypeUtil.GetPropertySquare(data.condition.propertyType));
        }
        else if (data.condition.troopClassType > 0)
        {
            GameUtil.SetUISprite(m_spriteConditionIcon, GameUtil.GetTroopClassSpriteLarge(data.condition.troopClassType));
        }

        // Null when the sprite name isn't in the atlas, in which case the width stays as it was.
        UISpriteData spriteData = m_spriteConditionIcon.GetAtlasSprite();

        if(spriteData != null)
        {
            float aspect = GameUtil.GetSpriteAspectValue(m_spriteConditionIcon);
            // Width follows the sprite's aspect at the current height, e.g. height 40 and aspect
            // 1.5 give 60, and Convert.ToInt32 rounds to the nearest integer.
            m_spriteConditionIcon.width = Convert.ToInt32(m_spriteConditionIcon.height * aspect);
        }

        GameUtil.SetLabelText(m_labelCondition, data.descString);

        m_objEffectApply.SetActive(bApply);
    }

    private void SetLabelText()
    {
        UILabel labelCaption = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_ConditionCaption");
        GameUtil.SetLabelText(labelCaption, StringManager.GetUIString(eUIString.UISTRING_NPC_SET_CONDITION_CAPTION));
    }
}
