/*
 * Fills a skill panel from the skill table row with the given ID. If a next panel is linked, the
 * fill chains into it with the following ID so the next level can be shown alongside. Awake needs
 * Group_Value with its value labels and destroys the object when that group is absent. The
 * setPrice callback receives the current row's rankPoint when a higher level exists, and 0 at the
 * maximum level.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDescriptionObject : MonoBehaviour
{
	/* public - Field declaration		*/
	public SkillDescriptionObject m_kNextSkillDescriptionObject = null;

	/* private - Field declaration		*/
	UISprite m_spriteSkillIcon = null;
	UILabel m_labelDescription = null;
	List<UILabel> m_listCurrAbilityLabel = new List<UILabel>();

	/* function list */
	// private
	void Awake()
	{
		m_spriteSkillIcon = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Icon");
		m_labelDescription = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Description");

		Transform groupValue = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Value");
		if (groupValue != null)
		{
			// SetSkillDescription reads entries 0 to 4 of this list, so the loop must add five
			// labels.
			for (SkillAbilityIndex i = SkillAbilityIndex.SkillType; (int)i < 5; ++i)
			{
				UILabel labelCurrAbility = GameUtil.FindChildRecursiveType<UILabel>(groupValue, "Label_" + (int)i);
				m_listCurrAbilityLabel.Add(labelCurrAbility);
			}
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

	// public
	public void SetSkillDescription(CharKey charKey, int iTableID, SetSkillLevelUpPriceString setPrice = null)
	{
		Skill skillTable;
		if (GameFramework.Instance._SkillTable.GetData((uint)iTableID, out skillTable))
		{
			gameObject.SetActive(true);
			int nowLevel = GameUtil.GetSkillLevelFromTablel_ID(iTableID);

			GameUtil.SetUISprite(m_spriteSkillIcon, skillTable.skillIcon);
			GameUtil.SetLabelText(m_labelDescription, skillTable.desc);
			
			// The type name is chosen by offsetting from UISTRING_SKILL_SLOT_TYPE_ATTACH, so the
			// string enum must list type names in skill-type order. For example, type 2 takes the
			// string two entries later.
			GameUtil.SetLabelText(m_listCurrAbilityLabel[0], StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_SKILL_SLOT_TYPE_ATTACH + (int)skillTable.skillType)));
			GameUtil.SetLabelText(m_listCurrAbilityLabel[1], nowLevel.ToString());
			GameUtil.SetLabelText(m_listCurrAbilityLabel[2], skillTable.manaCost.ToString());
			GameUtil.SetLabelText(m_listCurrAbilityLabel[3], skillTable.coolTime.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS));
			GameUtil.SetLabelText(m_listCurrAbilityLabel[4], skillTable.castingRange.ToString());

			if (m_kNextSkillDescriptionObject != null)
			{
				int maxLv = GameUtil.GetMaxSkillLevel(charKey.iUnique, charKey.grade);
				if (nowLevel < maxLv)
				{
					// The next level's row is taken to be the ID plus one. If no such row exists,
					// the next object hides itself in its own call.
					int iNextID = iTableID + 1;
					m_kNextSkillDescriptionObject.gameObject.SetActive(true);

					// Passing null for setPrice means only the outermost call in a chain reports a
					// price.
					m_kNextSkillDescriptionObject.SetSkillDescription(charKey, iNextID, null);

					if (setPrice != null)
					{
						setPrice(skillTable.rankPoint);
					}
				}
				else
				{
					m_kNextSkillDescriptionObject.gameObject.SetActive(false);

					if (setPrice != null)
					{
						setPrice(0);
					}
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
