/*
 * Runs one friend dialog in two modes chosen by Setting. In Shop mode it lists friends from two
 * global maps as selectable rows, so a shop item can be sent as a gift. In DungeonRanking mode it
 * asks the server for a stage ranking and fills four fixed ranking slots. Awake must run before
 * Setting, because it finds the background groups and the scroll list that the later code uses.
 * isLoading is raised while a ranking request is outstanding, and the close, start and friend
 * buttons ignore clicks until it clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cached references to one ranking slot's child objects, built once from the children named
/// Ranking_1 to Ranking_4.
/// </summary>
class RankingData
{
	public Transform m_transform;
	
	public GameObject classImage;
	public GameObject friendImage;
	
	public UILabel name;
	public UILabel time;
	public UILabel rank;
}

public class Dialog_FriendShip : MonoBehaviour
{
	/// <summary>
	/// 친구 목록 [선물하기]/[던전 공략] 중 하나 선택시의 콜백
	/// </summary>
	public delegate void funcStart();
	public delegate void funcFriend();
	public funcStart start;
	public funcFriend friend;
	
	private const int ListItemCount = 3;
	/// <summary>
	/// Indexed by a friend's selectChar; entry 0 is empty, so values 1 to 3 pick a class sprite.
	/// </summary>
	private string[] classTexture = { string.Empty, "Player_Knight", "Player_Ranger", "Player_Cleric" };
	public GameObject FriendItem;

	[HideInInspector]
	public CashShopData selectShopData = null;
	private string giftItem;
	[HideInInspector]
	public FriendItem selectFriend = null;
	public Texture2D defaultImage;
	
	private GameObject GroupDungeon;
	private GameObject GroupShop;
	private GameObject GroupDungeonRanking;
	
	private Transform scroll;
	private UIScrollView scrollView;
	
	private GameObject ListBackground;
	
	private RankingData[] rankingItem;
	
	private SelectScene currScene;
	/// <summary>
	/// Stage whose ranking was last requested. Setting skips the request when the same stage comes
	/// again, and because this starts at 0, a first call with stageNum 0 requests nothing.
	/// </summary>
	private int selectStageNo;
	
	/// <summary>
	/// Rebuilt on every shop listing; holds the merged friends in display order.
	/// </summary>
	private List<RecvFriendData> friends;
	
	private bool isLoading = false;
	
	// 튜토리얼 코드
	public GameObject m_guide;
	public List<UISprite> tutorialPointButton;

	private GameResultGuide tutorial_guide = null;

	void Awake()
	{
		Transform GroupBackground = transform.FindChild("Group_Background");
		if(GroupBackground != null)
		{
			GroupDungeon = GroupBackground.FindChild("Group_Dungeon").gameObject;
			GroupShop = GroupBackground.FindChild("Group_Shop").gameObject;
			GroupDungeonRanking = GroupBackground.FindChild("Group_DungeonRanking").gameObject;
			
			ListBackground = GroupBackground.FindChild("Sprite_ListBackground").gameObject;
		}
		
		scroll = transform.FindChild("Dialog_FriendList");
		
		scrollView = scroll.GetComponent<UIScrollView>();
		
		ScrollViewRefresh();
		
		friends = new List<RecvFriendData>();
		
		SetLabelString();
	}

	void OnDestroy()
	{
	}

	// Use this for initialization
	public void Setting( SelectScene scene, CashShopData shop_data = null, int stageNum = 0 )
	{
		// Registers the dialog with the framework's panels; OnCloseButtonClick later calls
		// Panel_close.
		GameFramework.Instance.Panel_add(gameObject);

		currScene = scene;

		// Every group is hidden first, so only the one for the chosen scene ends up visible.
		GroupDungeon.SetActive(false);
		GroupShop.SetActive(false);
		GroupDungeonRanking.SetActive(false);
		
		ListBackground.SetActive(false);
		
		switch( currScene )
		{
		case SelectScene.Shop:
				GroupShop.SetActive(true);
				ListBackground.SetActive(true);
			
				GroupShop.transform.FindChild("Button_Close").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_BUTTON_CLOSE);
				GroupShop.transform.FindChild("Button_GiftSend").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_ITEM_SHOP);
				GroupShop.transform.FindChild("Label_Description").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_INFO_SHOP);
			
				// shop_data must not be null here, since its name is read at once for the gift
				// confirmation text.
				selectShopData = shop_data;
				giftItem = selectShopData.name;
				getFriendForShop();
				break;
		case SelectScene.DungeonRanking:
				GroupDungeonRanking.SetActive(true);
				
				GroupDungeonRanking.transform.FindChild("Button_Close").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_BUTTON_CLOSE);
				GroupDungeonRanking.transform.FindChild("Label_Description").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_INFO_RANKING);
			
				// Slots are built on the first ranking call and reused afterward, each hidden
				// until a response fills it.
				if(rankingItem == null)
				{
					rankingItem = new RankingData[4];
					for(int i = 0 ; i < rankingItem.Length ; ++i)
					{
						RankingData data = new RankingData();
						data.m_transform = GroupDungeonRanking.transform.FindChild("Ranking_" + (i+1));
					
						data.classImage = data.m_transform.FindChild("classImage").gameObject;
						data.friendImage = data.m_transform.FindChild("friendImage").gameObject;
					
						data.name = data.m_transform.FindChild("Label_Name").GetComponent<UILabel>();
						data.time = data.m_transform.FindChild("Label_Time").GetComponent<UILabel>();
						data.rank = data.m_transform.FindChild("Label_Ranking").GetComponent<UILabel>();
					
						rankingItem[i] = data;
						rankingItem[i].m_transform.gameObject.SetActive(false);
					}
				}
			
				// Slots are hidden before a new request so rows from the previous stage do not
				// linger.
				if(selectStageNo != stageNum)
				{
					for(int i = 0 ; i < rankingItem.Length ; ++i)
					{
						rankingItem[i].m_transform.gameObject.SetActive(false);
					}
					getRanking(stageNum);
				}
				break;
		}
	}
	
	private void getFriendForShop()
	{
		// The flag is cleared again before setFriendForShop returns, since the listing runs in one
		// call.
		isLoading = true;
		setFriendForShop(0);
	}
	
	/// <summary>
	/// The dummy parameter is ignored.
	/// </summary>
	private void setFriendForShop(int dummy)
	{
		if(friends.Count > 0)
		{
			friends.Clear();
		}
		
		// Entries with a key of 0 or less in the first map are not listed.
		foreach(KeyValuePair<long, RecvFriendData> item in RecvGlobalValue.g_listKakaoFriendRecvFriends)
		{
			if(item.Key<=0)
				continue;
			
			friends.Add(item.Value);
		}
		
		// A friend present in both maps is listed once, from the first map.
		foreach(KeyValuePair<long, RecvFriendData> item in RecvGlobalValue.g_listGameFriendRecvFriends)
		{
			if(RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(item.Key)) continue;
			
			friends.Add(item.Value);
		}
		
		// Rows are placed 100 units apart by list index, so the third friend sits at y = -200. A
		// null entry leaves an empty gap because i still advances.
		for(int i = 0 ; i < friends.Count ; ++i)
		{
			if(friends[i] != null)
			{
				GameObject go = Instantiate(FriendItem) as GameObject;
				GlobalUtils.SetLayer(go, scroll.gameObject.layer);   
			
				go.transform.parent = scroll;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.transform.localPosition = new Vector3(0, (float)(i) * (-100), 0);
				
				FriendItem friend = go.GetComponent<FriendItem>();
				friend.data = friends[i];
				friend.dialog_friendship = transform;
				friend.SetItem(SelectScene.Shop, null);
			}
		}
		// The scroll position is reset before the rows are checked, so clipping below is judged at
		// the start position.
		ScrollViewRefresh();
		
		for(int i = 0 ; i < scroll.childCount ; ++i)
		{
			Transform t = scroll.GetChild(i);
			// Rows outside the clip area may deactivate themselves here. Only rows still active
			// afterward receive SetImage, which requires a receiver.
			t.SendMessage("ActiveByClipping", SendMessageOptions.DontRequireReceiver);
			if(t.gameObject.activeInHierarchy)
			{
				t.SendMessage("SetImage");
			}
		}
		
		isLoading = false;
	}
	
	/// <summary>
	/// Sorts by level, highest first: returning -1 when a has the higher level puts a first, so
	/// levels 30, 12, 45 sort as 45, 30, 12.
	/// </summary>
	private int CompareByLevel(RecvFriendData a, RecvFriendData b)
	{
		if(a.Level > b.Level)
			return -1;
		
		if(a.Level < b.Level)
			return 1;
		
		return 0;
	}
	
	private void getRanking(int stageNum)
	{
		// Stored before sending because send_Packet_DungeonRanking reads the stage from this
		// field.
		selectStageNo = stageNum;
		
		// If either friend list has not loaded yet, all friends are loaded first, and the request
		// is sent from the load callback.
		if(!RecvGlobalValue.g_bKakaoFriendLoad || !RecvGlobalValue.g_bGameFriendLoad)
		{
			FriendLoad.FriendLoadAll(0, new FriendLoadFunc(send_Packet_DungeonRanking), string.Empty);
		}
		else
		{
			send_Packet_DungeonRanking(0);
		}
	}

	private void send_Packet_DungeonRanking(int dummy = 0)
	{
		string _uri = "Packet_DungeonRank";
		string _send_data = null;
		
		Boomlagoon.JSON.JSONObject jsonSend = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONArray jsonFriendArray = new Boomlagoon.JSON.JSONArray();
		
		jsonSend.Add("USERKEY", RecvGlobalValue.g_iUserID);
		jsonSend.Add("USERDB", RecvGlobalValue.g_iUserDBID);
		jsonSend.Add("STAGE", selectStageNo);
		
		// FRIENDS carries the userid of each entry in the game friend map; a null or empty map
		// sends an empty array.
		if(RecvGlobalValue.g_listGameFriendRecvFriends != null)
		{
			foreach(KeyValuePair<long, RecvFriendData> kv in RecvGlobalValue.g_listGameFriendRecvFriends)
			{
				jsonFriendArray.Add(kv.Value.userid);
			}
		}
		jsonSend.Add("FRIENDS", jsonFriendArray);
		_send_data = jsonSend.ToString();
		
		WebPacketModule.kInst.SendPacket(_uri, _send_data, Recv_Packet_DungeonRank, null);
		// Cleared in Recv_Packet_DungeonRank; until then the dialog ignores close, start and
		// friend clicks.
		isLoading = true;
	}
	
	private void Recv_Packet_DungeonRank(string packet)
	{
		isLoading = false;
		Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(packet);
		
		// A null parse result or a missing dungeonrank key leaves every slot as it was.
		if(json != null && json.ContainsKey("dungeonrank"))
		{
			Boomlagoon.JSON.JSONArray jsonRankArray = json.GetArray("dungeonrank");
			for(int i = 0 ; i < jsonRankArray.Length ; ++i)
			{
				// Only entries that line up with one of the four slots are checked here; rows are
				// placed by rank below.
				if(i < rankingItem.Length && rankingItem[i].m_transform == null)
				{
					return;
				}
				
				Boomlagoon.JSON.JSONObject jsonRank = jsonRankArray[i].Obj;
				int flag = System.Convert.ToInt32(jsonRank.GetNumber("flag"));
				int rank = System.Convert.ToInt32(jsonRank.GetNumber("rn"));
				long userID = System.Convert.ToInt64(jsonRank.GetNumber("user_seq"));
				int bestTime = System.Convert.ToInt32(jsonRank.GetNumber("cleared_time"));
				string nickname;
				
				// Nicknames arrive as Base64-encoded UTF-8; text that is not valid Base64 is shown
				// as received.
				try 
				{
					string strConvert1 = jsonRank.GetString("nick_name");
					byte[] btNickname = System.Convert.FromBase64String(strConvert1);
					nickname = System.Text.Encoding.UTF8.GetString(btNickname);
				} 
				catch (FormatException) 
				{
					nickname = jsonRank.GetString("nick_name");
				}
				
				// flag 0 marks a top entry placed in slots 0 to 2. Any other flag marks the
				// player's own row, which goes in slot 3 with the server rank shown unchanged.
				if(flag == 0)
				{
					// For example, rn 1 maps to slot 0 and rn 3 to slot 2, while rn 4 or higher is
					// skipped.
					rank = rank - 1; //2.0 디비에서 0번 스타트 떄문//
					if(rank > 2)
					{
						continue;
					}
					rankingItem[rank].m_transform.gameObject.SetActive(true);
				
					// A ranked user who is not in the game friend map is shown with the player's
					// own picture and nickname.
					if(RecvGlobalValue.g_listGameFriendRecvFriends.ContainsKey(userID))
					{
						RecvFriendData data = RecvGlobalValue.g_listGameFriendRecvFriends[userID];
						// friendtype 0 shows a downloaded profile picture; any other type shows
						// the class sprite chosen by selectChar.
						if(data.friendtype == 0)
						{
							rankingItem[rank].classImage.SetActive(false);
							rankingItem[rank].friendImage.SetActive(true);
						
							StartCoroutine(LoadImg(data.imgURL, rankingItem[rank].friendImage.GetComponent<UITexture>()));

							rankingItem[rank].name.text = nickname;
						}
						else
						{
							rankingItem[rank].classImage.SetActive(true);
							rankingItem[rank].friendImage.SetActive(false);
							
							rankingItem[rank].classImage.GetComponent<UISprite>().spriteName = classTexture[data.selectChar];

							rankingItem[rank].name.text = nickname;
						}
					}
					else
					{
						rankingItem[rank].classImage.SetActive(false);
						rankingItem[rank].friendImage.SetActive(true);
						
						StartCoroutine(LoadImg(RecvGlobalValue.g_kKakaoLocalData.profileImageUrl, rankingItem[rank].friendImage.GetComponent<UITexture>()));

						rankingItem[rank].name.text = RecvGlobalValue.g_strUserNickName;
					}
					rankingItem[rank].rank.text = (rank+1).ToString();
					
					string str = StringManager.GetUIString(eUIString.UISTRING_FRIEND_RANKING);
					// bestTime is in seconds and is split into minutes and seconds, so 125 gives 2
					// and 5 for the format string.
					string rankText = string.Format (str, bestTime / 60, bestTime % 60);
					rankingItem[rank].time.text = rankText;
				}
				else
				{
					rankingItem[3].m_transform.gameObject.SetActive(true);
					
					rankingItem[3].classImage.SetActive(false);
					rankingItem[3].friendImage.SetActive(true);
					
					StartCoroutine(LoadImg(RecvGlobalValue.g_kKakaoLocalData.profileImageUrl, rankingItem[3].friendImage.GetComponent<UITexture>()));

					rankingItem[3].name.text = RecvGlobalValue.g_strUserNickName;
					rankingItem[3].rank.text = rank.ToString();
					
					string str = StringManager.GetUIString(eUIString.UISTRING_FRIEND_RANKING);
					string rankText = string.Format (str, bestTime / 60, bestTime % 60);
					rankingItem[3].time.text = rankText;
				}
			}
			
			// If no row filled slot 3, the player's slot is still shown, with no rank and the
			// needs-clear text in place of a time.
			if(rankingItem[3].m_transform.gameObject.activeInHierarchy == false)
			{
				rankingItem[3].m_transform.gameObject.SetActive(true);
				
				rankingItem[3].classImage.SetActive(false);
				rankingItem[3].friendImage.SetActive(true);
				
				StartCoroutine(LoadImg(RecvGlobalValue.g_kKakaoLocalData.profileImageUrl, rankingItem[3].friendImage.GetComponent<UITexture>()));

				rankingItem[3].name.text = RecvGlobalValue.g_strUserNickName;
				rankingItem[3].rank.text = string.Empty;
				
				string str = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
				rankingItem[3].time.text = str;
			}
		}
	}
	
	void OnCloseButtonClick()
	{
		if(isLoading)
			return;
		
		StopCoroutine("LoadImg");

		// Both scenes close the same way: the scroll list is destroyed, then the panel is closed.
		switch( currScene )
		{
		case SelectScene.Shop:
			Destroy(scroll.gameObject);
			GameFramework.Instance.Panel_close();
			break;
		case SelectScene.DungeonRanking:
			Destroy(scroll.gameObject);
			GameFramework.Instance.Panel_close();
			break;
		}
	}
	
	void OnButtonGiftSend()
	{
		// Without a selected friend, only a notice is shown. Otherwise the confirmation names the
		// friend and the gift item, and GiftSend runs on yes.
		if(selectFriend == null)
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_SEND_GIFT_NOTSELECTFRIEND, eMessageBox.MSG_TYPE_OK );
		}
		else
		{
			string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_SEND_GIFT_CHECK);

			msg = string.Format(msg, selectFriend.data.nickname, giftItem);
		
			DynamicUIManager.ShowMessageBox( msg, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(GiftSend));
		}
	}

	void GiftSend()
	{
		Debug.Log( "GiftSend : selectFriend is " + selectFriend.data.ToString() );
		// The friend's open option decides the flag passed to the purchase call, along with the
		// shop item, the friend's IDs and the nickname.
		bool is_send = LocalDataUtil.OpenOptionCheck(selectFriend.data.iOpenOption, OpenOptionType.GiftSend);
		NMIAPManager.instance.sendIAPRegistGift(selectShopData, selectFriend.data.userid, selectFriend.data.KakaID, selectFriend.data.nickname, is_send);
		
		// Closes right after the purchase call, without waiting for its result.
		OnCloseButtonClick();
	}

	/// <summary>
	/// Reads selectFriend, so it must run while a friend is still selected.
	/// </summary>
	void GiftSendComplete()
	{
		string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_SEND_GIFT_COMPLETE);

		msg = string.Format(msg, selectFriend.data.nickname, giftItem);

		DynamicUIManager.ShowMessageBox( msg, eMessageBox.MSG_TYPE_OK );
		
		OnCloseButtonClick();
	}
	
	void OnStartButtonClick()
	{
		if(isLoading)
			return;
		
		// Also ignored while a scene exit is flagged; the start delegate must be assigned before
		// this runs.
		if(RecvGlobalValue.g_bIsSceneOut)
			return;
		
		start();
	}
	
	void OnGotoFriendButtonClick()
	{
		if(isLoading)
			return;
		
		friend();
	}
	
	/// <summary>
	/// Loads the image.
	/// 친구의 프로필 이미지.
	/// </summary>
	/// <returns>
	/// The image.
	/// </returns>
	/// <param name='url'>
	/// URL.
	/// </param>
	/// <param name='texture'>
	/// Texture.
	/// </param>
	private IEnumerator LoadImg(string url, UITexture texture)
	{
		// An empty URL leaves the texture unchanged; a failed download shows defaultImage instead.
		if(url != string.Empty)
		{
			WWW img = new WWW(url);	
			
			yield return img;
			
			if(img.error == null)
			{
				texture.mainTexture = (Texture)img.texture;
			}
			else
			{
				texture.mainTexture = defaultImage;
			}
		}
	}
	
	private void ScrollViewRefresh()
	{
		scrollView.ResetPosition();
	}

	// 튜토리얼 코드
	public void NextTutorial()
	{
		// Does nothing until tutorial_guide is set.
		if (tutorial_guide != null)
		{
			tutorial_guide.NextTutorial();
		}
	}
	
	private void SetLabelString()
	{
		// The title label is found by its path under this object.
		UILabel lbl_title = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Title");
		GameUtil.SetLabelText(lbl_title, StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_TITLE));
	}
}
