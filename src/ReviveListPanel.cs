/*
 * Builds the revive invitation list. setReviveList clears the grid and keeps the cached friends
 * who are not yet invited, do not block messages and are on a supported device. It then picks up
 * to three of them at random and creates a ReviveListItem row for each. When nobody qualifies, a
 * notice appears whose OK closes the panel. OnButtonClose closes the guide panel, tells m_guide to
 * show its fail-result alarm and destroys this object, so m_guide must be assigned before any
 * close.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReviveListPanel : MonoBehaviour {

	private const int ItemCount = 3;
	public GameObject Prefab_ReviveListItem;


	[HideInInspector]
	public GameObject m_guide;

	UIGrid grid_itemList;

	void Awake() 
	{
		// 리스트 그리드 초기화
		Transform gridListTrans = GameUtil.FindChildRecursive(this.transform, "Group_List");
		if(gridListTrans!=null)
			grid_itemList = gridListTrans.GetComponent<UIGrid>();

		Transform titleTrans = GameUtil.FindChildRecursive(this.transform, "Label_Title");
		if(titleTrans!=null)
			titleTrans.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE15);

		Transform descTrans = GameUtil.FindChildRecursive(this.transform, "Label_Description");
		if(descTrans!=null) {
			string label = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_INFO_REVIVE);
			descTrans.GetComponent<UILabel>().text = GameUtil.GetLineFeed(label);
		}

	}

	public void setReviveList() {

		if(grid_itemList == null) {
			OnButtonClose();
			return;
		}

		// 이전에 있던거 삭제
		while( grid_itemList.transform.childCount > 0 ) GameObject.DestroyImmediate(grid_itemList.transform.GetChild(0).gameObject);
		
		// The old rows are removed with DestroyImmediate because childCount must drop at once for
		// the while loop to end. Friends are parsed only when the cached list is empty.
		if(KakaoFriends.Instance.friends.Count == 0) {
			KakaoFriends.Instance.ParseUnPlayedFriend();
		}
		
		
		
		if(KakaoFriends.Instance.friends.Count > 0)
		{
			// 초대 기록 있는 사람 제외 및 메시지 받을 수 있는지 확인.
			List<KakaoFriends.Friend> remainList = new List<KakaoFriends.Friend>();
			
			for(int i=0;i<KakaoFriends.Instance.friends.Count;i++) {
				
				if(RecvGlobalValue.g_tRecvInvitedFriends.ContainsKey(KakaoFriends.Instance.friends[i].userid)) {
					continue;
				}
				
				if(KakaoFriends.Instance.friends[i].messageBlocked == true) {
					continue;
				}
				
				if(KakaoFriends.Instance.friends[i].supportedDevice == false) {
					continue;
				}
				
				remainList.Add(KakaoFriends.Instance.friends[i]);
			}
			
			// 랜덤으로 3명 으로 걸라낸다.
			
			 List<KakaoFriends.Friend> getList = new List<KakaoFriends.Friend>();
			
			if(remainList.Count > 0)
			{
				// remainCount keeps the size from before any removals, so the loop stops after
				// min(3, count) picks. Each pick is removed so nobody is drawn twice. With 2
				// candidates, picks happen for i=0 and i=1, and i=2 breaks.
				int remainCount = remainList.Count;
				
				
				for(int i=0;i < ItemCount; i++)
				{
					if(i >= remainCount) {
						break;
					}
					int RandomIndex = Random.Range(0, remainList.Count);
					
					getList.Add(remainList[RandomIndex]);
					remainList.Remove(remainList[RandomIndex]);
				}
				
			}

			
			for(int i=0;i<getList.Count;i++)
			{
				KakaoFriends.Friend _friend = getList[i];
				
				RecvFriendData newData = new RecvFriendData();	
				
				newData.nickname =  _friend.nickname;
			
				newData.KakaID = _friend.userid;
				
				newData.imgURL = _friend.profileImageUrl;
				
				GameObject itemCardObj = Instantiate(Prefab_ReviveListItem) as GameObject;
				GlobalUtils.SetLayer(itemCardObj,grid_itemList.gameObject.layer); 
				
				
				itemCardObj.transform.parent = grid_itemList.transform;
				itemCardObj.transform.localScale = Vector3.one;
				// Rows start 125 units apart (0, -125, -250), and repositionNow lets the grid lay
				// them out again on its next update.
				itemCardObj.transform.localPosition = new Vector3(0, i * -125 , 0);
				
				
				// ReviveListItem is added at runtime, so its Awake runs inside AddComponent on an
				// active object, before data is assigned and SetData is called.
				ReviveListItem listComponent = itemCardObj.AddComponent<ReviveListItem>();
				
				listComponent.data = newData;
				
				listComponent.SetData(newData);
			}
			
			grid_itemList.repositionNow = true;
			
			if(getList.Count == 0) {
				
				string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIEND_REVIVE_ENABLECOUNT_ZERO);				
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (msg), eMessageBox.MSG_TYPE_OK, OnButtonClose);
				
			}
		}
	}
	
	void OnButtonClose() {
		
		GameFramework.Instance.Panel_close("Guide_Hide");
		m_guide.SendMessage("ShowFailResultAlarm");
		Destroy(gameObject);
		
	}

}
