/*
 * Builds a scrolling list from a global map of received friend data, keeping only entries whose
 * friendtype is 5, and closes itself at once when that map is empty. Each spawned item gets the
 * grid, the scroll view and DeleteItem as its callback. When an item sets deleteState and calls
 * back, DeleteItem destroys the first flagged item and lays the grid out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dialog_FriendGiftPlease : MonoBehaviour 
{
	public GameObject Item;

	public UILabel lbl_title;
	public UILabel lbl_btn;
	
	public UIGrid grid;
	public UIScrollView grid_view;

	public UIPanel panelCenter;

	public UILabel lbl_text;

	/// <summary>
	/// Items in spawn order; DeleteItem searches this list for the entry to remove.
	/// </summary>
	List<GiftPleaseItme> gridItem = new List<GiftPleaseItme>();

	// Use this for initialization
	void Start () 
	{
		this.SetLocalLabel();
		this.LoadItem();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnClickClose()
	{
		Destroy(gameObject);
	}

	void SetLocalLabel()
	{
		lbl_title.text	= StringManager.GetGameMessage(eGameMessage.MESSAGE_GIFTPLEASE_FRIEND_TITLE);
		lbl_btn.text	= StringManager.GetGameMessage(eGameMessage.MESSAGE_GIFTPLEASE_FRIEND_BTN);
		lbl_text.text	= StringManager.GetUIString(eUIString.UISTRING_GIFT_TEXT);
	}

	public void DeleteItem()
	{
		// Only the first flagged item is removed per call. The break is needed because removing
		// from the list while its foreach enumerator is live would throw on the next step.
		foreach(GiftPleaseItme item in gridItem)
		{
			if(item.deleteState)
			{
				item.transform.parent = null;
				Destroy(item.gameObject);

				gridItem.Remove(item);

				break;
			}
		}
		
		// Lays out the remaining items so the gap closes, then scrolls the view back to its start.
		grid.repositionNow = true;
		grid.Reposition();		
		
		grid_view.ResetPosition();	
	}

	void LoadItem()
	{
		// If the map has entries but none has friendtype 5, the dialog stays open with an empty
		// grid.
		if(RecvGlobalValue.g_listRecvAgreeWaitFriends.Count > 0)
		{
			foreach(KeyValuePair<long, RecvFriendData> item in RecvGlobalValue.g_listRecvAgreeWaitFriends)
			{
				if(item.Value.friendtype != 5)
					continue;

				GameObject ui = (GameObject)Instantiate(Item, Vector3.zero, Quaternion.identity);
				GiftPleaseItme _item = ui.GetComponent<GiftPleaseItme>();
				_item.KakaID = item.Value.KakaID;
				_item.userName = item.Value.nickname;
				_item.friendSeq = item.Value.userid;
				_item.userClass = item.Value.selectChar;				
				_item.friendDB = item.Value.friendDB;
				_item.pester_seq = item.Value.pester_seq;
				_item.Init();
				_item.transform.parent = grid.transform;
				_item.transform.localScale = Vector3.one;
				_item.grid = grid;
				_item.grid_view = grid_view;
				_item.deletefunsion = DeleteItem;
				
				_item.GetComponent<UIDragScrollView>().scrollView = grid_view;
				
				gridItem.Add(_item);
			}

			grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, grid.transform.localPosition.y + 1, grid.transform.localPosition.z);

			grid.Reposition();
			grid_view.ResetPosition();
		}
		else
		{
			OnClickClose();
		}
	}
}
