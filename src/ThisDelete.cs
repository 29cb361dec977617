/*
 * Help panel that hides the top menu while open and fills four numbered labels with guild help
 * text. OnDelete shows the top menu again with its profile group hidden, then destroys the panel.
 */
using UnityEngine;

public class ThisDelete : MonoBehaviour {
	// Use this for initialization
    void Awake()
    {
        TopMenuPanel.Show(false);
        transform.FindChild("1_String").GetComponent<UILabel>().text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_HELP_TEXT_1);
        transform.FindChild("2_String").GetComponent<UILabel>().text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_HELP_TEXT_2);
        transform.FindChild("3_String").GetComponent<UILabel>().text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_HELP_TEXT_3);
        transform.FindChild("4_String").GetComponent<UILabel>().text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_HELP_TEXT_4);
    }
	
    void OnDelete()
    {
        TopMenuPanel.Show(true);
        TopMenuPanel.instance.ShowProfileGroup(false);
        Destroy(gameObject);
    }
}
