/*
 * Hero skill button that feeds cooldown and availability into a CoolTimeIcon built from its own
 * child widgets on each update, and plays effects on state transitions. UpdateCoolTime is the main
 * path. It tracks whether each slot's cooldown was running so it can trigger the player's next
 * skill when that cooldown ends. It picks the icon state from the player's global timer and the
 * relocation mode, and enables the button and its sound only while the skill is usable.
 * readyToUseSkill links the calls: cooling or ChangeSprite clears it and the skill becoming usable
 * sets it, so the casting and ready effects fire once per transition.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour {
	UILabel countLabel;
	UIButton button;
	UIPlaySound buttonSound;
	
	public Transform SkillCastingEffect;
	GameObject SkillReadyEffect;
	GameObject goActiveToggledEffect;

	public bool readyToUseSkill;

    private UILabel reserveSkill;
    private CoolTimeIcon coolTimeIcon = new CoolTimeIcon();

	// Use this for initialization
	void Awake () {
		button = GetComponent<UIButton>();
		buttonSound = GetComponent<UIPlaySound>();

		Transform child = this.transform.FindChild("Label_Count");
		if (child != null)
		{
			countLabel = child.GetComponent<UILabel>();
		}
		
		readyToUseSkill = true;

		Transform fxChild = this.transform.FindChild("FX_ETC_UI_Skill_Button02");
		if (fxChild != null)
		{
			SkillReadyEffect = fxChild.gameObject;
			SkillReadyEffect.SetActive(readyToUseSkill);
		}
		
		Transform fxChild2 = this.transform.FindChild("FX_ETC_UI_Skill_Button03");
		if (fxChild2 != null) {
			goActiveToggledEffect = fxChild2.gameObject;
			goActiveToggledEffect.SetActive(false);
		}

        Transform child2 = this.transform.FindChild("Label_ReserveSkill");

        if (child2)
        {
            reserveSkill = child2.GetComponent<UILabel>();
            if (reserveSkill)
            {
                reserveSkill.text = StringManager.GetUIString(eUIString.UISTRING_INGAME_SKILLBUTTON_NPC_RESERVESKILL);
            }
        }
        setReserveSkillUI(false);

        // Label, Background and Foreground are required children, because their lookups are
        // dereferenced without checks; init has to come after these assignments.
        coolTimeIcon.coolTimeNumber = this.transform.FindChild("Label").GetComponent<UILabel>();
        coolTimeIcon.iconLayer1 = this.transform.FindChild("Background").GetComponent<UISprite>();
        coolTimeIcon.iconLayer2 = this.transform.FindChild("Foreground").GetComponent<UISprite>();
        coolTimeIcon.init();
	}

    /// <summary>
    /// Plays the casting effect only when the reserve label goes from hidden to shown, so repeated
    /// calls with true do not spawn it again.
    /// </summary>
    public void setReserveSkillUI(bool show)
    {
        if (reserveSkill)
        {
            if (!reserveSkill.gameObject.activeInHierarchy && show)
            {
                CastingSkill();
            }
            reserveSkill.gameObject.SetActive(show);
        }
    }

	/// <summary>
	/// Records whether each skill slot's cooldown was running on the previous update; its length
	/// makes skillIndex valid only from 0 to 2.
	/// </summary>
	private bool[] bRemainStateArray = new bool[3];

	public void UpdateCoolTime (bool canUseSkill, float coolTime, float remainTime, int remainCount, int skillIndex)
	{
		Entity player = GameManager.instance.player;
		if (player == null)
		{
			return;
		}

		bool bCurRemain = remainTime > 0f;
		// DoNextSkill is called once, on the first update where a slot's remaining time reaches
		// zero after having been positive.
		if (!bCurRemain && bRemainStateArray[skillIndex])
		{
			player.DoNextSkill();
		}
		bRemainStateArray[skillIndex] = bCurRemain;

		if (bCurRemain) {
			if (player.isActiveGlobalTimer) {
				coolTimeIcon.updateIconState(CoolTimeIcon.IconState.CoolingGlobal, remainTime, coolTime);
			} else {
				// The first cooling update after the skill was ready plays the casting effect, and
				// clearing the flag below keeps it from repeating.
				if (readyToUseSkill) {
					CastingSkill();
				}
				if (GameManager.instance.TroopsRelocationMode) {
					coolTimeIcon.updateIconState(CoolTimeIcon.IconState.CoolingNormalRelocationMode, remainTime, coolTime);
				} else {
					coolTimeIcon.updateIconState(CoolTimeIcon.IconState.CoolingNormal, remainTime, coolTime);
				}
			}

			readyToUseSkill = false;
		} else {
			// Runs only when the skill turns usable after not being ready. The ready particle is
			// skipped while the global timer is active, and the timer flag is then cleared. With
			// no ready effect configured, readyToUseSkill stays false.
			if (canUseSkill && (!readyToUseSkill) && GameManager.instance.heroSkillReadyEffect != null) {
				if (!player.isActiveGlobalTimer) {
					ObjectManager.instance.CreateParticle(GameManager.instance.heroSkillReadyEffect.transform, this.transform.position, Quaternion.identity, this.transform, true, LayerMask.NameToLayer("UI_3"));
				}

				player.isActiveGlobalTimer = false;
				readyToUseSkill = true;
			}

			if (canUseSkill) {
				coolTimeIcon.updateIconState(CoolTimeIcon.IconState.Waiting);
			} else {
				coolTimeIcon.updateIconState(CoolTimeIcon.IconState.WaitingNotUseSkill);
			}
		}

		if (player.IsAlive) {
			if (goActiveToggledEffect != null) {
				bool bActiveToggledSkillCondition = player.IsActiveToggleSkillConditonOn(skillIndex);
				goActiveToggledEffect.SetActive(bActiveToggledSkillCondition);
			}
		} else {
			if (goActiveToggledEffect != null) {
				goActiveToggledEffect.SetActive(false);
			}
			
			// Applied after the cooling or waiting state, so a dead player's icon shows Die.
			// Because the state changes twice in each call, both stylings are reapplied on every
			// update.
			coolTimeIcon.updateIconState(CoolTimeIcon.IconState.Die);
		}
		
		button.enabled = canUseSkill;
		buttonSound.enabled = canUseSkill;
		
		if (SkillReadyEffect != null)
		{
			SkillReadyEffect.SetActive(canUseSkill);
		}
		if (countLabel != null) {
			countLabel.text = remainCount.ToString();
		}
	}

	
	/// <summary>
	/// Clearing readyToUseSkill means the next update with a usable skill spawns the ready effect
	/// again.
	/// </summary>
	public void ChangeSprite (string spriteName)
	{
		coolTimeIcon.iconLayer1.spriteName = spriteName;
		coolTimeIcon.iconLayer2.spriteName = spriteName;
		button.normalSprite = spriteName;
		readyToUseSkill = false;
		CastingSkill();
	}

	void CastingSkill ()
	{
		if (SkillCastingEffect != null)
		{
			ObjectManager.instance.CreateParticle(SkillCastingEffect, transform.position, transform.rotation, transform, true, LayerMask.NameToLayer("UI_2"));
		}
	}
	
	/// <summary>
	/// Component-wise product of the button's and the foreground's local scales; for example,
	/// (2,2,1) and (0.5,0.5,1) give (1,1,1).
	/// </summary>
	public Vector3 GetSpriteScale()
	{
		Vector3 vec = this.transform.localScale;
		vec.x = vec.x * coolTimeIcon.iconLayer2.transform.localScale.x;
		vec.y = vec.y * coolTimeIcon.iconLayer2.transform.localScale.y;
		vec.z = vec.z * coolTimeIcon.iconLayer2.transform.localScale.z;
		return vec;
	}
	
	public int GetSpriteWidth()
	{
		return coolTimeIcon.iconLayer2.width;
	}
	
	public int GetSpriteHeight()
	{
		return coolTimeIcon.iconLayer2.height;
	}
	
	public UIAtlas GetAtlas()
	{
		return coolTimeIcon.iconLayer2.atlas;
	}
	
	public string GetSprite()
	{
		return coolTimeIcon.iconLayer2.spriteName;
	}
}
