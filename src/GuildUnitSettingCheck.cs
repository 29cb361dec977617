/*
 * Writes localized text into the title label and the labels of the Cancel and Ready buttons when
 * the object starts; it does nothing else.
 */
using UnityEngine;

public class GuildUnitSettingCheck : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        (transform.FindChild("Label_title") as Transform).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_MY_PARTY);
        (transform.FindChild("Button_Cancel").FindChild("Label") as Transform).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_CANCLE);
        (transform.FindChild("Button_Ready").FindChild("Label") as Transform).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_READY);
    }
	

}
