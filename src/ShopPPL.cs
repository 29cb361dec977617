/*
 * Shows a product guide panel with ten buttons, each opening a sales popup. Awake registers the
 * panel with GameFramework and fills the title and the ten button labels from UI strings by child
 * path. Most handlers pass a package ID read from the global values together with an OrderType.
 * Buttons 8 and 9 call dedicated popup methods that take no ID.
 */
using UnityEngine;

public class ShopPPL : MonoBehaviour
{
	Transform		Button_PPL1;
	Transform		Button_PPL2;
	Transform		Button_PPL3;
	Transform		Button_PPL4;
	Transform		Button_PPL5;
	Transform		Button_PPL6;
	Transform		Button_PPL7;
	Transform		Button_PPL8;
	Transform		Button_PPL9;
	Transform		Button_PPL10;

	/// <summary>
	/// The panel is registered before the labels are set, so the label lookups depend only on the
	/// child paths below.
	/// </summary>
	void Awake()
	{
		GameFramework.Instance.Panel_add(gameObject);

		SetLabelString();
	}

	/// <summary>
	/// Closes through GameFramework with an empty name and PanelType.None.
	/// </summary>
	void OnClickClose()
	{
		GameFramework.Instance.Panel_close("", PanelType.None);
	}

	/// <summary>
	/// Buttons 1 and 2 use the set-popup variants with both flags true; button 1 uses the title-set
	/// variant.
	/// </summary>
	void OnClick_PPL_1()
	{
		DynamicUIManager.ShowSmartPopup_TitleSet(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_CashShopInappset1), OrderType.LoginPackage7, true, true);
	}

	void OnClick_PPL_2()
	{
		DynamicUIManager.ShowSmartPopup_Set(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_CashShopInappset), OrderType.LoginPackage10, true, true);
	}

	/// <summary>
	/// Buttons 3 to 7 and 10 share one call shape: a global package ID, its OrderType, no extra
	/// data and false.
	/// </summary>
	void OnClick_PPL_3()
	{
		DynamicUIManager.ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Login_Package4_CashShopID), OrderType.LoginPackage4, null, false);
	}

	void OnClick_PPL_4()
	{
		DynamicUIManager.ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Login_Package5_CashShopID), OrderType.LoginPackage5, null, false);
	}

	void OnClick_PPL_5()
	{
		DynamicUIManager.ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Login_Package6_CashShopID), OrderType.LoginPackage6, null, false);
	}

	void OnClick_PPL_6()
	{
		DynamicUIManager.ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SpecialGacha_Pack_CashShopID), OrderType.SpecialGachaPackage, null, false);
	}

	void OnClick_PPL_7()
	{
		DynamicUIManager.ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SpecialPoint_Pack_CashShopID), OrderType.SpecialPointPackage, null, false);
	}

	void OnClick_PPL_8()
	{
		DynamicUIManager.ShowSmartPopup_NpcEnchant();
	}

	void OnClick_PPL_9()
	{
		DynamicUIManager.ShowSmartPopup_NpcGrown();
	}

	void OnClick_PPL_10()
	{
		DynamicUIManager.ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NormalDungeon_LifePopup_Pack_CashShopID), OrderType.LifePackage, null, false);
	}
	/// <summary>
	/// Each label is found by its path under Group_Button, so renaming a button or its Label child
	/// leaves that label without text.
	/// </summary>
	void SetLabelString()
	{
		UILabel kLabel;
		kLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Menu/Label_Title");
		GameUtil.SetLabelText(kLabel, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK));

		UILabel kLabel1;
		kLabel1 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_1/Label");
		GameUtil.SetLabelText(kLabel1, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK1));

		UILabel kLabel2;
		kLabel2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_2/Label");
		GameUtil.SetLabelText(kLabel2, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK2));

		UILabel kLabel3;
		kLabel3 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_3/Label");
		GameUtil.SetLabelText(kLabel3, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK3));

		UILabel kLabel4;
		kLabel4 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_4/Label");
		GameUtil.SetLabelText(kLabel4, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK4));

		UILabel kLabel5;
		kLabel5 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_5/Label");
		GameUtil.SetLabelText(kLabel5, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK5));

		UILabel kLabel6;
		kLabel6 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_6/Label");
		GameUtil.SetLabelText(kLabel6, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK6));

		UILabel kLabel7;
		kLabel7 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_7/Label");
		GameUtil.SetLabelText(kLabel7, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK7));

		UILabel kLabel8;
		kLabel8 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_8/Label");
		GameUtil.SetLabelText(kLabel8, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK8));

		UILabel kLabel9;
		kLabel9 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_9/Label");
		GameUtil.SetLabelText(kLabel9, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK9));

		UILabel kLabel10;
		kLabel10 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_PPL_10/Label");
		GameUtil.SetLabelText(kLabel10, StringManager.GetUIString(eUIString.UISTRING_PRODUCT_CHECK10));


	}
}
