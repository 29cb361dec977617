/*
 * Shows one guild board post in a popup. Awake caches four child widgets by name and starts the
 * panel hidden. SetBoardDetail fills in the level, nickname, text and class icon from the received
 * item, and the close button hides the panel again.
 */
using UnityEngine;

public class BoardDetail : MonoBehaviour {

	private UISprite sprite_class;
	private UILabel label_level;
	private UILabel label_nickname;
	private UILabel label_text;

	void Awake()
	{
		sprite_class = transform.FindChild("Sprite_Class").GetComponent<UISprite>();
		label_level = transform.FindChild("Label_Level").GetComponent<UILabel>();
		label_nickname = transform.FindChild("Label_Nickname").GetComponent<UILabel>();
		label_text = transform.FindChild("Label_Text").GetComponent<UILabel>();

		gameObject.SetActive(false);
	}

	public void SetBoardDetail(RecvGuildBoardItemData data)
	{
		label_level.text = GameUtil.GetLevelString(data.user_level);
		label_nickname.text = data.user_nickName;
		label_text.text = data.user_content;
		sprite_class.spriteName = GameUtil.GetHeroClassSpriteSmall(data.user_class);
	}

	void OnButtonClose()
	{
		gameObject.SetActive(false);
	}
}
