/*
 * Party member portrait button that shows a hero's or NPC's icon, level, HP and MP bars, skill
 * cooldown, selection marker and low-HP warning. SetCharInfo fills in the static parts from the
 * hero or NPC table and the first equipped skill. UpdateUI_NpcSkill refreshes the live parts from
 * an Entity on each call, always for skill 0. The cooldown display goes through a CoolTimeIcon
 * that also receives the MP bar, the TweenScale and the death group, so the Die state can empty
 * the MP bar, stop the tween and show the death overlay. readyToUseSkill links the calls so the
 * casting and ready effects play once per transition.
 */
using UnityEngine;

public class SkillButtonNPC : MonoBehaviour {
	UIButton button;
    UISprite iconSprite;
    UILabel levelLabel;

    /// <summary>
    /// Layer that the danger, toggle and casting effects are placed on.
    /// </summary>
    private static string FX_LAYER_NAME = "UI_2";
	
	public Transform SkillCastingEffect;

    private UILabel reserveSkill;
    private UISprite hpSprite;
    private UISprite hpBgSprite;
    private UISprite mpSprite;
    private UISprite m_sprite_DieSkill;
    private CoolTimeIcon coolTimeIcon = new CoolTimeIcon();

    private bool readyToUseSkill;
	private GameObject SelectSpriteObject;
    private GameObject dangerEffect;
    private CharKey m_kCharKey;

    private GameObject goActiveToggledEffect;

	// Use this for initialization
	void Awake () {
		button = GetComponent<UIButton>();

        // Most children here are looked up and dereferenced without checks, so the prefab must
        // contain them. Only Sprite_Select, the toggle effect and the death group's skill icon are
        // optional.
        iconSprite = this.transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
        levelLabel = this.transform.FindChild("Label_Level").GetComponent<UILabel>();
        reserveSkill = this.transform.FindChild("Label_ReserveSkill").GetComponent<UILabel>();

        hpSprite = this.transform.FindChild("Sprite_HP").GetComponent<UISprite>();
        // The bars start full, so the first smoothed update eases down from 1.
        hpSprite.fillAmount = 1;

        hpBgSprite = this.transform.FindChild("Sprite_HP_Bg").GetComponent<UISprite>();
        hpBgSprite.fillAmount = 1;

        mpSprite = this.transform.FindChild("Sprite_MP").GetComponent<UISprite>();
        mpSprite.fillAmount = 1;

        readyToUseSkill = true;

		Transform selChild = this.transform.Find("Sprite_Select");
		if (selChild != null)
		{
			SelectSpriteObject = selChild.gameObject;
		}

        dangerEffect = this.transform.FindChild("FX_ETC_UI_Team_HP_Danger").gameObject;
        GlobalUtils.SetLayer(dangerEffect, LayerMask.NameToLayer(FX_LAYER_NAME));

        Transform fxChild = this.transform.FindChild("FX_ETC_UI_Skill_Button03");
        if (fxChild != null)
        {
            goActiveToggledEffect = fxChild.gameObject;
            GlobalUtils.SetLayer(goActiveToggledEffect, LayerMask.NameToLayer(FX_LAYER_NAME));
            goActiveToggledEffect.SetActive(false);
        }

        // The death group's own skill icon mirrors the skill sprite that SetCharInfo sets.
        GameObject dieGroup = this.transform.FindChild("Group_Die").gameObject;
        Transform child1 = dieGroup.transform.Find("Sprite_SkillIcon");
        if (child1 != null)
        {
            m_sprite_DieSkill = child1.GetComponent<UISprite>();
        }

        coolTimeIcon.coolTimeNumber = this.transform.FindChild("lbl_cooltime").GetComponent<UILabel>();
        coolTimeIcon.iconLayer1 = this.transform.FindChild("Sprite_Skill").GetComponent<UISprite>();
        coolTimeIcon.iconLayer2 = this.transform.FindChild("Sprite_Icon2").GetComponent<UISprite>();
        coolTimeIcon.mpSprite = mpSprite;
        coolTimeIcon.skillSpriteScale = GetComponent<TweenScale>();
        coolTimeIcon.dieGroup = dieGroup;
        coolTimeIcon.init();
    }

    void Start() 
    {
        // Runs after Awake, so the reserve label has already been found; the label starts hidden.
        reserveSkill.text = StringManager.GetUIString(eUIString.UISTRING_INGAME_SKILLBUTTON_NPC_RESERVESKILL);
        setReserveSkillUI(false);
    }

    /// <summary>
    /// Plays the casting effect only when the reserve label changes from hidden to shown.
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
    /// A null key leaves everything unchanged. The attribute sprite is set before the table lookup,
    /// so a failed lookup returns with only that sprite updated. Heroes take their level from table
    /// data and NPCs from the key's iLevel. Only the first equipped skill drives the skill icons;
    /// if there is none, or its lookup fails, the over layer is hidden.
    /// </summary>
    public void SetCharInfo(CharKey kCharKey)
    {
        if (kCharKey == null) return;

        m_kCharKey = kCharKey;
        button.normalSprite = TypeUtil.GetPropertySpriteSmall(m_kCharKey.attribute);

        TableType eTableType = GameFramework.Instance.GetTableType((uint)m_kCharKey.TableID);
        if (eTableType == TableType._Hero)
        {
            GameDataHero gameData = null;
            if (!GameFramework.Instance._HeroTable.GetData((uint)m_kCharKey.TableID, out gameData))
                return;

            iconSprite.spriteName = gameData.Prefabs;

            levelLabel.text = gameData.Level.ToString();
            bool visiable = false;
            Skill skillTableData = null;
            if (m_kCharKey.equipSkills.Count > 0 && GameFramework.Instance._SkillTable.GetData((uint)m_kCharKey.equipSkills[0], out skillTableData))
            {
                coolTimeIcon.iconLayer1.spriteName = skillTableData.skillIcon;
                coolTimeIcon.iconLayer2.spriteName = skillTableData.skillIcon;
                if (m_sprite_DieSkill != null)
                {
                    m_sprite_DieSkill.spriteName = skillTableData.skillIcon;
                }
                visiable = true;
            }

            coolTimeIcon.iconLayer2.gameObject.SetActive(visiable);
        }
        else if (eTableType == TableType._NPC)
        {
            NPCData gameData = null;
            if (!GameFramework.Instance._NPCTable.GetDataFromTableID(m_kCharKey.TableID, out gameData))
                return;

            iconSprite.spriteName = gameData.GetPrefabs(0);
            iconSprite.type = UIBasicSprite.Type.Filled;
            levelLabel.text = m_kCharKey.iLevel.ToString();
            
            bool visiable = false;
            Skill skillTableData = null;
            if (m_kCharKey.equipSkills.Count > 0 && GameFramework.Instance._SkillTable.GetData((uint)m_kCharKey.equipSkills[0], out skillTableData))
            {
                // The NPC path also reactivates the under layer, while the hero path leaves its
                // active state as it is.
                coolTimeIcon.iconLayer1.gameObject.SetActive(true);
                coolTimeIcon.iconLayer1.spriteName = skillTableData.skillIcon;
                coolTimeIcon.iconLayer2.spriteName = skillTableData.skillIcon;
                if (m_sprite_DieSkill != null)
                {
                    m_sprite_DieSkill.spriteName = skillTableData.skillIcon;
                }
                visiable = true;
            }
            
            coolTimeIcon.iconLayer2.gameObject.SetActive(visiable);
        }
    }

	public void UpdateUI_NpcSkill(Entity entity)
	{
        if (entity == null) return;

        bool canUseSkill = entity.CanUseSkill(0, false, true);
        button.isEnabled = true;

        // Before the game starts, the HP bars snap to the current fraction; after that they
        // animate through SmoothUpdateSpriteValue.
        if (GameManager.g_bGameStart)
        {
            SmoothUpdateSpriteValue(hpSprite, hpBgSprite, entity.hp / entity.MaxHP);
        }
        else
        {
            hpSprite.fillAmount = entity.hp / entity.MaxHP;
            hpBgSprite.fillAmount = entity.hp / entity.MaxHP;
        }
        mpSprite.fillAmount = entity.mp / entity.MaxMP;

        if (entity.IsAlive)
        {
            // Global-timer cooldowns show the blue vertical fill. Otherwise the first cooling
            // update after the skill was ready plays the casting effect.
            float remainTime = entity.GetSkillRemainTime(0, true);
            if (remainTime > 0f)
            {
	            float coolTime = entity.GetSkillCoolTime(0);
	            if (entity.isActiveGlobalTimer) {
					coolTimeIcon.updateIconState(CoolTimeIcon.IconState.CoolingGlobal, remainTime, coolTime);
				} else {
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
				if (SelectSpriteObject != null && !GameManager.instance.canTroopControl)
				{
                    SelectSpriteObject.SetActive(entity == GameManager.instance.GetControlTarget());
				}
            }
			else
			{
                // On the first update where the skill is usable again after cooling, a portrait
                // particle plays, the global timer flag is cleared and the entity's automatic
                // skill delay is reset.
                if (canUseSkill && (!readyToUseSkill) && GameManager.instance.partyPortraitEffect != null)
                {
                    ObjectManager.instance.CreateParticle(GameManager.instance.partyPortraitEffectGlobalCool.transform, this.transform.position, Quaternion.identity, this.transform, true, LayerMask.NameToLayer(FX_LAYER_NAME));
                    readyToUseSkill = true;
                    entity.isActiveGlobalTimer = false;
                    entity.ResetAutoNpcSkillTimeDelay();
                }
                if (canUseSkill) {
					coolTimeIcon.updateIconState(CoolTimeIcon.IconState.Waiting);
				} else {
					coolTimeIcon.updateIconState(CoolTimeIcon.IconState.WaitingNotUseSkill);
				}
			}

			if (goActiveToggledEffect != null) {
				bool bActiveToggledSkillCondition = entity.IsActiveToggleSkillConditonOn(0);
				goActiveToggledEffect.SetActive(bActiveToggledSkillCondition);
			}
        }
        else
		{
			// Dead entities show Die and lose the toggle effect; CoolTimeIcon handles the death
			// group and the empty MP bar.
			coolTimeIcon.updateIconState(CoolTimeIcon.IconState.Die);

			if (goActiveToggledEffect != null) {
				goActiveToggledEffect.SetActive(false);
			}
        }

        if (SelectSpriteObject != null)
        {
            SelectSpriteObject.SetActive(entity == GameManager.instance.GetControlTarget());
        }

        // The warning shows while the entity is alive and at or below 30% HP; with MaxHP 1000 it
        // appears from hp 300 downward.
        dangerEffect.SetActive(entity.IsAlive && entity.hp <= (entity.MaxHP * 0.3f));
    }

	/// <summary>
	/// Spawns at the under layer's position and rotation, parented to the button.
	/// </summary>
	void CastingSkill ()
	{
		if (SkillCastingEffect != null)
		{
			ObjectManager.instance.CreateParticle(SkillCastingEffect, coolTimeIcon.iconLayer1.transform.position,
				coolTimeIcon.iconLayer1.transform.rotation, transform, true, LayerMask.NameToLayer(FX_LAYER_NAME));
		}
	}
	
	/// <summary>
	/// Eases fillAmount toward the target by blending with weight deltaTime times speed, five times
	/// faster when emptying to zero, and snaps to the target once within 0.001. Example: at 1.0
	/// heading to 0.5 with deltaTime 0.02, one call gives 0.5*0.02 + 1*0.98 = 0.99. Heading to 0,
	/// the weight is 0.1, which gives 0.9.
	/// </summary>
	private void SmoothUpdateSpriteValue(UISprite sprite, float targetValue)
	{
		float currentValue = sprite.fillAmount;
		float speed = 1;
		if (targetValue <= 0)
		{
			speed = 5;
		}
		if (targetValue > currentValue || targetValue < currentValue)
		{
			float lerp = Time.deltaTime * speed;
			float percent = targetValue * lerp + currentValue * (1 - lerp);
			if (Mathf.Abs(targetValue - percent) <= 0.001f)
			{
				percent = targetValue;
			}
			sprite.fillAmount = percent;
		}
	}
	
	/// <summary>
	/// Two-bar HP effect. When the value drops, the front bar jumps to the target and the back bar
	/// drains smoothly behind it. When the value rises, the back bar jumps and the front bar grows
	/// smoothly. Example: both bars at 0.8 with target 0.5 set the front bar to 0.5 and ease the
	/// back bar down from 0.8.
	/// </summary>
	private void SmoothUpdateSpriteValue(UISprite foreSprite, UISprite backSprite, float targetValue)
	{
		if (foreSprite == null) return;
		if (backSprite == null)
		{
			SmoothUpdateSpriteValue(foreSprite, targetValue);
		}
		
		float foreValue = foreSprite.fillAmount;
		float backValue = backSprite.fillAmount;
		if (foreValue >= targetValue && backValue > targetValue)
		{
			foreSprite.fillAmount = targetValue;
			SmoothUpdateSpriteValue(backSprite, targetValue);
		}
		else
		{
			backSprite.fillAmount = targetValue;
			SmoothUpdateSpriteValue(foreSprite, targetValue);
		}
	}

	/// <summary>
	/// Hiding always goes ahead and never touches entity. Showing happens only if the entity's
	/// toggle condition for skill 0 is on; otherwise the call changes nothing.
	/// </summary>
	public void SetGoActiveToggledEffectVisible(bool isActive, Entity entity) {
		if (isActive) {
			bool bActiveToggledSkillCondition = entity.IsActiveToggleSkillConditonOn(0);
			if (!bActiveToggledSkillCondition) {
				return;
			}
		}
		
		if (goActiveToggledEffect != null) {
			goActiveToggledEffect.SetActive(isActive);
		}
	}

	/// <summary>
	/// Component-wise product of the button's scale and the over layer's local scale.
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
