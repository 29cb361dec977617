/*
 * Drives one shop category tab. UpdateItem stores a ShopCategoryType and writes that category's
 * localized name, sprite and atlas onto both the background and the checked child visuals. A later
 * click passes the stored category to whoever set clickHandler. Until UpdateItem has run, a click
 * reports the enum's default value.
 */
using UnityEngine;

public class ShopCategory : MonoBehaviour {

	#region UI Event
	/// <summary>
	/// Set by whoever owns the tab; while it is null, clicks are ignored.
	/// </summary>
	public ShopCategory.ClickHandler	clickHandler;
	#endregion

	public UIAtlas TopMenuAtlas;
	public UIAtlas MainUIAtlas;

	#region Private Member
	/// <summary>
	/// Written only by UpdateItem and read back by OnClickCategory.
	/// </summary>
	ShopCategoryType					category;
	#endregion

	#region Func
	public void UpdateItem( ShopCategoryType category)
	{
		this.category = category;
		string iconName 	= string.Empty;
		string spriteName	= string.Empty;
		UIAtlas iconAtlas	= null;
		// A category outside these six cases leaves the name and sprite empty and the atlas null.
		switch(category)
		{
		case ShopCategoryType.Lottery:
			iconName 	= StringManager.GetUIString( eUIString.UISTRING_SHOPCATEGORY_LOTTERY);
			spriteName	= "icon_selfinfo_001";
			iconAtlas	= MainUIAtlas;
			break;
		case ShopCategoryType.Gold:
			iconName 	= StringManager.GetUIString( eUIString.UISTRING_SHOPCATEGORY_GOLD);
			spriteName	= "icon_gold_001";
			iconAtlas	= TopMenuAtlas;
			break;
		case ShopCategoryType.Life:
			iconName 	= StringManager.GetUIString( eUIString.UISTRING_SHOPCATEGORY_LIFE);
			spriteName	= "icon_revival_001";
			iconAtlas	= TopMenuAtlas;
			break;
		case ShopCategoryType.Cash:
			iconName 	= StringManager.GetUIString( eUIString.UISTRING_SHOPCATEGORY_CASH);
			spriteName	= "icon_garnet_001";
			iconAtlas	= TopMenuAtlas;
			break;
		case ShopCategoryType.Etc:
			iconName 	= StringManager.GetUIString( eUIString.UISTRING_SHOPCATEGORY_ETC);
			spriteName	= "icon_guidebook_001";
			iconAtlas	= MainUIAtlas;
			break;
		case ShopCategoryType.Special:
			iconName 	= StringManager.GetUIString( eUIString.UISTRING_SHOPCATEGORY_SPECIAL);
			spriteName	= "icon_sc_001";
			iconAtlas 	= TopMenuAtlas;
			break;
		}		
		
		// Both child states get the same text and icon, so the tab looks alike whether or not it
		// is checked.
		Transform bgTransform 		= transform.FindChild( "Sprite_Background");
		Transform checkedTransform 	= transform.FindChild( "Sprite_Checked");

		UILabel bgLabel 	= bgTransform.Find( "Label_Name").GetComponent< UILabel>();
		UILabel checLabel	= checkedTransform.Find( "Label_Name").GetComponent< UILabel>();
		bgLabel.text 	= iconName;
		checLabel.text	= iconName;

		UISprite bgIcon		= bgTransform.Find( "Sprite_Icon").GetComponent< UISprite>();
		bgIcon.atlas		= iconAtlas;
		bgIcon.spriteName	= spriteName;
		bgIcon.MakePixelPerfect();
		UISprite checkedIcon 	= checkedTransform.Find( "Sprite_Icon").GetComponent< UISprite>();
		checkedIcon.atlas		= iconAtlas;
		checkedIcon.spriteName	= spriteName;
		checkedIcon.MakePixelPerfect();
	}
	#endregion

	#region UI Event Handler
	void OnClickCategory()
	{
		// A tab whose own GameObject is inactive does not report clicks.
		if( gameObject.activeSelf && clickHandler != null)
			clickHandler( category);
	}
	#endregion
	#region Delegate,Event
	/// <summary>
	/// 카테고리 버튼 클릭시 핸들러
	/// </summary>
	public delegate void ClickHandler( ShopCategoryType category);
	#endregion
}
