/*
 * Rebuilds the guild shop grid. It resets the detail pane, destroys the old entries, sorts the
 * shared list by id and creates one GuildShopItem per entry, each linked to the same detail pane.
 */
using UnityEngine;

public class GuildShopMain : MonoBehaviour 
{	
	public GuildShopItem GuildShopItemPrefab;

	public void UpdateItemUI()
	{		
		UIGrid grid		= GameUtil.FindChildRecursiveType<UIGrid>(this.transform, "Grid_Item");

		Transform Detail	= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Detail");
		GameUtil.SetActive(Detail.gameObject, true);
		Detail.SendMessage("SetDefault");

		// DestroyImmediate removes the child at once, so childCount falls on each pass and the
		// loop ends.
		while(grid.transform.childCount > 0)
		{
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}

		// Sorts RecvGlobalValue.g_GuildShopListSort in place, so the shared list stays sorted
		// afterwards.
		RecvGlobalValue.g_GuildShopListSort.Sort(SortShop);

		foreach(GuildShopData data in RecvGlobalValue.g_GuildShopListSort)
		{
			GuildShopItem item				= Instantiate(GuildShopItemPrefab) as GuildShopItem;			
			item.SetItem((int)data.id, GameUtil.FindChildRecursiveType<GuildShopDetail>(this.transform, "Group_Detail"));

			item.transform.parent		= grid.transform;
			item.transform.localScale	= Vector3.one;
		}

		grid.Reposition();
		grid.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Orders entries by ascending id. Equal ids return 1.
	/// </summary>
	public static int SortShop(GuildShopData ShopData1, GuildShopData ShopData2)
	{
		if(ShopData1.id < ShopData2.id)
		{
			return -1;
		}

		return 1;
	}

}
