/*
 * Drives a login-channel panel. Awake finds the two platform-specific buttons by child path, hides
 * both, and shows one based on the runtime platform. It also fills every label with a localized
 * string. Start then registers this GameObject with GameFramework. Each click handler passes true
 * to the matching ZENNOBEXPlugin.instance call, and OnClick_Close asks GameFramework to close a
 * panel. The button fields must be found before any Show call, because those methods dereference
 * them without a null check.
 */
using UnityEngine;

public class AccountConnect : MonoBehaviour 
{
	private UIButton btn_GooglePlus;
	private UIButton btn_AppleGameCenter;

	void Awake ()
	{
		btn_GooglePlus = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_ChannelingButton/Button_GooglePlus");
		btn_AppleGameCenter = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_ChannelingButton/Button_AppleGameCenter");
		// Both buttons start hidden. setDeviceButton then sets each one explicitly, so the final
		// visibility depends only on the platform.
		ShowAppleGameCenterButton(false);
		ShowGooglePlusButton(false);

		setDeviceButton();
		SetLabelString();
	}

	void Start ()
	{
		GameFramework.Instance.Panel_add(gameObject);
	}

	void ShowAppleGameCenterButton(bool isShow)
	{
		btn_AppleGameCenter.gameObject.SetActive(isShow);
	}
	void ShowGooglePlusButton(bool isShow)
	{
		btn_GooglePlus.gameObject.SetActive(isShow);
    }
    void setDeviceButton()
    {
        // Only IPhonePlayer shows btn_AppleGameCenter. Android and every other platform, such as
        // the editor, show btn_GooglePlus instead.
        switch(Application.platform)
        {
            case RuntimePlatform.Android:     // (Global Android Client)
                ShowGooglePlusButton(true);
                ShowAppleGameCenterButton(false);
                break;
            case RuntimePlatform.IPhonePlayer:
                ShowGooglePlusButton(false);
                ShowAppleGameCenterButton(true);
                break;
            default:
                ShowGooglePlusButton(true);
                ShowAppleGameCenterButton(false);
                break;
        }
    }
	void OnClick_GooglePlus()
	{
        ZENNOBEXPlugin.instance.ConnectionGooglePlus(true);
	}
    void OnClick_AppleGameCenter()
    {
        ZENNOBEXPlugin.instance.ConnectionAppleGameCenter(true);
    }
	void OnClick_FaceBook()
	{
        ZENNOBEXPlugin.instance.ConnectionFaceBook(true);
	}
	void OnClick_EveryFenreto()
	{
        ZENNOBEXPlugin.instance.ConnectionEveryFenreto(true);
	}
	void OnClick_Close()
	{
		// This passes an empty name and PanelType.None rather than naming this panel.
		GameFramework.Instance.Panel_close( string.Empty, PanelType.None );
	}

	/// <summary>
	/// Sets the title, the close button and all four channel button labels, including FaceBook and
	/// EveryFenreto, which have no field here. Hidden buttons get their text too.
	/// </summary>
	void SetLabelString()
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_CHANNELING));
		label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_ChannelingButton/Button_FaceBook/Label");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_FACEBOOK_LOGIN));
		label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_ChannelingButton/Button_EveryFenreto/Label");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_EVERYFENRETO_LOGIN));
		label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_ChannelingButton/Button_GooglePlus/Label");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_ANDROID_LOGIN));
		label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_ChannelingButton/Button_AppleGameCenter/Label");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_IOS_LOGIN));
		label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Close/Label");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CLOSE));
	}
}
