/*
 * Drives the cooldown display of a skill icon: an under sprite, an over sprite whose fill shows
 * the remaining cooldown, a countdown label and, for the NPC button, an MP bar, a scale tween and
 * a death group. init must run after the caller assigns the public widgets, because it captures
 * the label and under-layer colours that every state change restores. updateIconState applies a
 * state's styling only when the state changes. On every call in a cooling state it also refreshes
 * the number and the fill from the remaining and total time.
 */
using UnityEngine;

public class CoolTimeIcon {
	public UILabel coolTimeNumber;
	public UISprite iconLayer1;		//under layer.
	public UISprite iconLayer2;		//over layer.
	public UISprite mpSprite;		//only for SkillButtonNPC use.
	public TweenScale skillSpriteScale;		//only for SkillButtonNPC use.
	public GameObject dieGroup;		//only for SkillButtonNPC use.
	
	public enum IconState
	{
		Die,
		Waiting,
		WaitingNotUseSkill,
		CoolingNormalRelocationMode,
		CoolingNormal,
		CoolingGlobal
	};
	
	private Color normalCoolColor2 = new Color(0.2f, 0.2f, 0.2f);
	private Color normalCoolColor1 = new Color(0.33f, 0.33f, 0.33f);
	private Color globalCoolColor = new Color(0f, 0f, 1f);
	
	private IconState iconState_;
	private Color color_coolNumber;
	private Color color_iconLayer1;
	
	public void init()
	{
		color_coolNumber = coolTimeNumber.color;
		color_iconLayer1 = iconLayer1.color;
		// No state applied yet, so the first updateIconState call always applies its styling.
		iconState_ = (IconState)(-1);
		iconLayer2.fillAmount = 0f;
		coolTimeNumber.gameObject.SetActive(false);
		
		if (dieGroup) {
			dieGroup.SetActive(false);
		}
	}
	
	/// <summary>
	/// Styling is reapplied only on a state change. The restored colours undo the dimming that the
	/// relocation-mode state puts on the label and under layer. The over layer's colour is not
	/// restored, so Die keeps whatever colour the previous state left on it.
	/// </summary>
	public void updateIconState(IconState iconState, float remainTime = 0f, float coolTime = 0f)
	{
		if (iconState_ != iconState) {
			iconState_ = iconState;

			if (dieGroup) {
			dieGroup.SetActive(false);
			}
			
			coolTimeNumber.color = color_coolNumber;
			iconLayer1.color = color_iconLayer1;
			
			switch (iconState_) {
			case IconState.Die:
				if (dieGroup) {
					dieGroup.SetActive(true);
				}

				if (skillSpriteScale) {
					skillSpriteScale.enabled = false;
				}
				
				iconLayer2.fillAmount = 1f;
				
				if (mpSprite) {
					mpSprite.fillAmount = 0f;
				}
				
				coolTimeNumber.gameObject.SetActive(false);
				break;
				
			case IconState.Waiting:
				coolTimeNumber.gameObject.SetActive(false);
				iconLayer2.color = normalCoolColor1;
				iconLayer2.fillAmount = 0f;
				break;
				
			case IconState.WaitingNotUseSkill:
				coolTimeNumber.gameObject.SetActive(false);
				iconLayer2.color = normalCoolColor1;
				iconLayer2.fillAmount = 1f;
				break;
				
			case IconState.CoolingNormalRelocationMode:
				coolTimeNumber.gameObject.SetActive(true);
				coolTimeNumber.color = normalCoolColor1;
				iconLayer1.color = normalCoolColor1;
				iconLayer2.color = normalCoolColor2;
				iconLayer2.fillDirection = UIBasicSprite.FillDirection.Radial360;
				break;
				
			case IconState.CoolingNormal:
				coolTimeNumber.gameObject.SetActive(true);
				iconLayer2.color = normalCoolColor1;
				iconLayer2.fillDirection = UIBasicSprite.FillDirection.Radial360;
				break;
				
			case IconState.CoolingGlobal:
				coolTimeNumber.gameObject.SetActive(false);
				iconLayer2.color = globalCoolColor;
				iconLayer2.fillDirection = UIBasicSprite.FillDirection.Vertical;
				break;
			}
		}
		
		// Runs on every call while cooling. Example: remainTime 2.4 and coolTime 6 give the label
		// "3" ((int)2.4 + 1) and a fill of 0.4, so the overlay shrinks to nothing as the cooldown
		// ends.
		switch (iconState_) {
		case IconState.CoolingNormalRelocationMode:
		case IconState.CoolingNormal:
		case IconState.CoolingGlobal:
			coolTimeNumber.text = ((int) remainTime + 1).ToString();
			iconLayer2.fillAmount = remainTime / coolTime;
			break;			
		}
	}
}
