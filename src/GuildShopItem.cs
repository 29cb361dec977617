/*
 * One button in the guild shop grid. SetItem fills its sprite and name from the matching
 * RecvGlobalValue.g_GuildShopList entry and links the button to the shared detail pane. A click
 * passes the stored id to that pane's UpdateItem.
 */
using UnityEngine;

public class GuildShopItem : MonoBehaviour 
{
	UIButton button 	= null;
	UILabel itemName	= null;

	GuildShopDetail	detailItem;

	int ShopID			= -1;

	public void SetItem(int shopTableID, GuildShopDetail Detail)
	{
		button				= transform.GetComponent<UIButton>();
		itemName			= GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Name");

		foreach (var kv in RecvGlobalValue.g_GuildShopList) 
		{
			// ShopID and the detail pane are stored only when an id matches. Without a match the
			// click does nothing.
			if (kv.Value.id == shopTableID) 
			{
				ShopID = shopTableID;
				button.normalSprite 	= kv.Value.iconName;

				detailItem				= Detail;
				GameUtil.SetLabelText(itemName, NameStringTable.GetNameString(System.Convert.ToInt32(kv.Value.name_id)));

				#region build1.79

				// Free buff items show a master-only mark, and all other items hide it.
				if(kv.Value.package == GuildEnum.GuildShopPackageType.FreeBuff)
				{
					GameUtil.SetActive(GameUtil.FindChildRecursiveType<Transform>(transform, "Mark"), true);
					GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Mark/Label"), 
						StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_GUILDMASTERONLY));
				}
				else
				{
					GameUtil.SetActive(GameUtil.FindChildRecursiveType<Transform>(transform, "Mark"), false);
				}

				#endregion
			}
		}
	}

	void OnButtonThisItem()
	{
		if(detailItem != null)
		{
			detailItem.UpdateItem(ShopID);
		}
	}
}
