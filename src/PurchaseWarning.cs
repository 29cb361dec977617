/*
 * Purchase-warning popup. Awake stores this component in the static instance, registers the panel
 * with GameFramework, and fills the title and notice labels from the string tables. Close asks
 * GameFramework to close panels, and CloseCallBack destroys the popup's GameObject.
 */
using UnityEngine;

public class PurchaseWarning : MonoBehaviour {

	public static PurchaseWarning instance = null;

	void Awake() {

		// SetInstance runs before SetLabels, so instance is already set while the labels are
		// filled.
		SetInstance();
		SetLabels();
	}

	private void SetInstance() {

		instance = this;
		GameFramework.Instance.Panel_add(gameObject);
	}

	private void SetLabels() {

		// Title 설정
		UILabel titleLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Label/Label_Title");
		GameUtil.SetLabelText(titleLabel , StringManager.GetUIString(eUIString.UISTRING_PURCHASE_WARNING_TITLE));

		// 내용설정
		UILabel contentLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Label/Label_WarningNotice");
		GameUtil.SetLabelText(contentLabel , StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PURCHASE_WARNING_NOTICE));
	}

	public void Close ()
	{
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}

	public void CloseCallBack () {
		Destroy(gameObject);
	}
}
