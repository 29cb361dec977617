/*
 * Shows a cost popup. SetCost picks an icon and rotation by cost type, sizes the icon, writes the
 * negated amount, stores the callback and starts startEffect, which plays this object's
 * TweenAlpha, waits its duration and then calls the callback once. Awake must run before SetCost,
 * because it finds the Sprite_Cost and Label_Cost children that SetCost writes to.
 */
using UnityEngine;
using System.Collections;

public class StartCostEffect : MonoBehaviour 
{
	public CostEffectAfterCallBack costEffectAfterCallBack;

	UISprite costSprite;
	UILabel costLabel;

	void Awake()
	{
		costSprite = transform.FindChild("Sprite_Cost").GetComponent<UISprite>();
		costLabel = transform.FindChild("Label_Cost").GetComponent<UILabel>();
	}

	public void SetCost(string _type, int _value, CostEffectAfterCallBack callback)
	{
		string spriteName = string.Empty;

		// A type other than these four leaves spriteName empty and the rotation unchanged.
		switch(_type)
		{
		case "NormalDungeon":
			spriteName = "icon_revival_001";
			costSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
			break;
		case "SpecialDungeon":
			spriteName = "icon_Jewelry_001";
			costSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
			break;
		case "PVP":
			spriteName = "Icon49";
			costSprite.transform.localRotation = Quaternion.Euler(0, 0, 40);
			break;
		case "Garnet":
			spriteName = "icon_garnet_001";
			costSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
			break;
		}

		costSprite.spriteName = spriteName;
		// Example: a 40 by 32 atlas sprite becomes 60 by 48, and the cast drops any fraction.
		costSprite.width = (int)(costSprite.GetAtlasSprite().width * 1.5f);
		costSprite.height = (int)(costSprite.GetAtlasSprite().height * 1.5f);
		costLabel.text = "-"+_value.ToString("N0");

		costEffectAfterCallBack = callback;
		
		StartCoroutine(startEffect());
	}

	IEnumerator startEffect()
	{
		transform.GetComponent<TweenAlpha>().PlayForward();
		yield return new WaitForSeconds(transform.GetComponent<TweenAlpha>().duration);
		
		if(costEffectAfterCallBack != null)
		{
			costEffectAfterCallBack();
			costEffectAfterCallBack = null;
		}
	}

	
}
