/*
 * Shows one cash-shop table entry as a button. When the button is pressed or the entry is selected
 * from code, it asks the shared ShopItem detail view to show this entry. SetItem writes to the
 * button and label that Awake caches, so Awake must run first.
 */
using UnityEngine;

public class ShopETCItem : MonoBehaviour {

	private int ShopID;
	private UIButton button;
	private UILabel itemName;
	private ShopItem detailItem;
	
	void Awake()
	{		
		button 		= this.transform.GetComponent<UIButton>();
		itemName 	= transform.FindChild("Label_Name").GetComponent<UILabel>();		
	}

	public void SetItem(int shopTableID, ShopItem Detail)
	{
		CashShopData data;

		// An ID missing from the table removes this entry from the list at once, and no fields are
		// set.
		if (!GameFramework.Instance._CashShopTable.GetData( (uint)shopTableID, out data))	{
			Object.DestroyImmediate(gameObject);
			return;
		}

		ShopID 				= shopTableID;

		button.normalSprite	= data.iconName;
		itemName.text 		= data.name;
		detailItem 			= Detail;
	}

	void OnButtonThisItem()
	{
		//튜토리얼 인벤토리가 작동중일때는 튜토리얼의 다음스탭이 작동하게 합니다
		if (SceneShop.bIsInventoryTutorial)		{
			GameObject gameobject = GameObject.Find("SceneShop");
			if (gameobject != null)	{
				if(gameobject.GetComponent<SceneShop>().tutorial_guide != null)
					gameobject.GetComponent<SceneShop>().tutorial_guide.NextTutorial();
			}
		}
		
		if (detailItem != null)
			detailItem.UpdateItem(ShopID);
	}

	public void SelectedItem()
	{
		if (detailItem != null)
			detailItem.UpdateItem(ShopID);
		
		UIToggle toggle = this.GetComponent<UIToggle>();
		// Also marks the toggle, so an entry chosen from code looks selected as well.
		toggle.value = true;
	}
}
