/*
 * Fills one friend row for one of three screens chosen by SelectScene: a party-pick row in the
 * dungeon list, a gift row in the shop, or a ranking row in PVP. Awake caches child objects by
 * name. Once data is assigned, SetItem shows the matching group, fills it and picks a texture for
 * the profile picture. OnEnable then downloads data.imgURL into that texture. Button handlers
 * forward gifts to the friendship dialog, request a friend visit from the server, open a guild
 * visit, or mark this friend as the party pick in the ready panel and the global party state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class FriendItem : MonoBehaviour {
	/// <summary>
	/// data must be assigned before SetItem, which reads it in every branch.
	/// </summary>
	[HideInInspector] public RecvFriendData data;
	
	[HideInInspector] public Transform dialog_friendship;
	[HideInInspector] public int PVPranking;
	UIPanel_ReadyMap dungeonReadyPanel;
	public bool kakao_messageBlock;
	public Texture DefaultTexture;
	private Texture2D KakaoImg;
	
	GameObject GroupDungeon;
	UISprite m_spriteMainNpc;
	Transform button_action;
	UIToggle button_Toggle;
	UILabel button_dungeonList_label;
	UISprite m_spriteHeroPortrait;

	GameObject GroupShop;
	UILabel button_shop_label;
	
	GameObject GroupPVP;
	Transform PVP_ButtonVisitGuild;
	UISprite m_pvpSpriteHeroPortrait;
	UISprite m_pvpSpriteMainNpc;
	
	Transform DefaultGroup;
	UISprite CheckSprite;
	UITexture profileImg;
	UITexture PVPProfileImg;
	
	string timeMessage;
	SelectScene currScene;
	
	/// <summary>
	/// isSettingOk becomes true at the end of SetItem, and isImageLoadOk once a picture, or the
	/// default for an empty URL, is applied; OnEnable loads only while the first is true and the
	/// second is false.
	/// </summary>
	bool isImageLoadOk = false;
	bool isSettingOk = false;
	
	UITexture ImageTargetTextureObject;

	string[] classIconSpriteName = {
		string.Empty,
		"l_Icon_Infantrys",
		"l_Icon_Archer",
		"l_Icon_Mage"
	};	
	
	void Awake()
	{
		GroupDungeon	= transform.FindChild("Group_Dungeon").gameObject;
		button_action = GroupDungeon.transform.FindChild("Button_Dungeon");
		button_Toggle = button_action.GetComponent<UIToggle>();
		// The toggle stays off until the dungeon branch of SetItem turns it on.
		button_Toggle.enabled = false;
		button_dungeonList_label = button_action.FindChild("Label").GetComponent<UILabel>();

		m_spriteHeroPortrait = GameUtil.FindChildRecursiveType<UISprite>( GroupDungeon.transform, "Sprite_ClassImg" );
		m_spriteMainNpc = GameUtil.FindChildRecursiveType<UISprite>( GroupDungeon.transform, "Sprite_MainNPC" );
		// Main NPC sprites are cleared so a row without a delegate NPC shows none.
		GameUtil.SetUISprite( m_spriteMainNpc, string.Empty );

		GroupShop	= transform.FindChild("Group_Shop").gameObject;
		button_shop_label = GroupShop.transform.FindChild("Button_Gift").FindChild("Label").GetComponent<UILabel>();

		GroupPVP = transform.FindChild("Group_PVP").gameObject;
		PVP_ButtonVisitGuild = GroupPVP.transform.FindChild("Button_VisitGuild");
		m_pvpSpriteHeroPortrait = GameUtil.FindChildRecursiveType<UISprite>( GroupPVP.transform, "Sprite_ClassImg" );
		m_pvpSpriteMainNpc = GameUtil.FindChildRecursiveType<UISprite>( GroupPVP.transform, "Sprite_MainNPC" );
		GameUtil.SetUISprite( m_pvpSpriteMainNpc, string.Empty );
		
		DefaultGroup = transform.FindChild("DefaultObject");
		profileImg = DefaultGroup.FindChild("Sprite_profileImg").GetComponent<UITexture>();
		CheckSprite = DefaultGroup.FindChild("Check").GetComponent<UISprite>();
	}
	
	public void SetItem(SelectScene scene, UIPanel_ReadyMap dungeonReady = null)
	{
		currScene = scene;
		dungeonReadyPanel = dungeonReady;

		// All groups are hidden and the action button disabled first, so each branch only switches
		// on what its screen needs.
		GroupDungeon.SetActive(false);
		GroupShop.SetActive(false);
		GroupPVP.SetActive(false);
		
		DefaultGroup.gameObject.SetActive(true);
		
		GameUtil.NGUI_Button_Enable(button_action, false);
		
		CheckSprite.alpha = 0;
		
		switch(currScene)
		{
		case SelectScene.DungeonList:
			DefaultGroup.gameObject.SetActive(false);
			GroupDungeon.SetActive(true);
			button_action.gameObject.SetActive(true);
			button_Toggle.enabled = true;
			
			Transform StateLayer = GroupDungeon.transform;
			
			NPCData npcData;
			// A negative delegateNpcTableID or a failed table lookup leaves the NPC sprite empty.
			if( data.delegateNpcTableID >= 0 &&
				GameFramework.Instance._NPCTable.GetDataFromTableID( data.delegateNpcTableID, out npcData ) )
			{
				GameUtil.SetUISprite( m_spriteMainNpc, npcData.GetPrefabs(0) );
			}
			
			// ts is the time left until lastPartyTime; zero or negative means the friend can be
			// picked now.
			System.TimeSpan ts = data.lastPartyTime - GlobalUtils.GetNowTime(false);
			
			double sec = ts.TotalSeconds;

			if(sec <= 0)
			{
				button_dungeonList_label.text = StringManager.GetUIString( eUIString.UISTRING_FRIENDSHIP_ITEM_PARTY );
				GameUtil.NGUI_Button_Enable(button_action, true);
			}
			else
			{
				// Only the largest non-zero unit is shown, so 1 day 5 hours shows 1 with the days
				// string. A timer to re-enable the button runs only when under a minute remains;
				// longer waits start no timer.
				if(ts.Days > 0)
				{
					timeMessage = ts.Days.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS );
				}
				else if(ts.Hours > 0)
				{
					timeMessage = ts.Hours.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS );
				}
				else if(ts.Minutes > 0)
				{
					timeMessage = ts.Minutes.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES );
				}
				else if(ts.Seconds > 0)
				{
					timeMessage = ts.Seconds.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS );
					StartCoroutine(buttonActiveTimer(ts.Seconds));
				}

				button_dungeonList_label.text = timeMessage;

				GameUtil.NGUI_Button_Enable(button_action, false);
			}

			GameUtil.SetUISprite( m_spriteHeroPortrait, GameUtil.GetHeroClassSpriteSmall( data.selectChar ) );

			string nickname = data.nickname;
			StateLayer.FindChild("Label_Name").GetComponent<UILabel>().text = nickname;
			StateLayer.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(data.Level);
			
			// The dungeon row keeps this texture hidden, though the picture is still loaded into
			// it later.
			ImageTargetTextureObject = GroupDungeon.transform.FindChild("Sprite_profileImg").GetComponent<UITexture>();
			ImageTargetTextureObject.gameObject.SetActive(false);
			break;

		case SelectScene.Shop:
			GroupShop.SetActive(true);
			
			Transform shopLayer = GroupShop.transform;
			button_shop_label.text = StringManager.GetUIString(eUIString.UISTRING_BUTTON2);
			shopLayer.FindChild("Label_Name").GetComponent<UILabel>().text = data.nickname;
			
			// The shop row shows the picture in the default group's texture.
			ImageTargetTextureObject = profileImg;
			break;

		case SelectScene.PVP:
			DefaultGroup.gameObject.SetActive(false);
			GroupPVP.SetActive(true);

			profileImg.gameObject.SetActive(false);

			button_action.gameObject.SetActive(false);
			
			Transform pvpLayer = GroupPVP.transform;
			pvpLayer.FindChild("Label_name").GetComponent<UILabel>().text = data.nickname;
			pvpLayer.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(data.Level);

			// The rank appears only when rating is above 0, formatted by N0 with group separators;
			// otherwise a dash is shown.
			string rk = data.rating > 0 ? PVPranking.ToString("N0") + " " : "- ";
			string strTemp = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
			string strResult = string.Format(strTemp, rk);

			pvpLayer.FindChild("Label_ranking").GetComponent<UILabel>().text = strResult;
			pvpLayer.FindChild("Label_score").GetComponent<UILabel>().text = data.rating.ToString("N0")+StringManager.GetUIString( eUIString.UISTRING_PVPINFO_MEASURE_POINT );
			
			pvpLayer.FindChild("Button_VisitGuild/Label").GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_GUILD_VISIT );
			pvpLayer.FindChild("Button_Visit/Label").GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_VISIT );
			
			// Grades 0 and 1 use their own icons and hide the number sprite.
			if( data.Rating_Grade == 0 ) {
				pvpLayer.FindChild("Sprite_RankingGrade").GetComponent<UISprite>().spriteName = "pvp_icon_unRank";
				pvpLayer.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().gameObject.SetActive(false);
			} else if( data.Rating_Grade == 1 ) {
				pvpLayer.FindChild("Sprite_RankingGrade").GetComponent<UISprite>().spriteName = "pvp_icon_Master";
				pvpLayer.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().gameObject.SetActive(false);
			} else {
				// From grade 2 up, each run of three grades shares one tier icon while the number
				// counts down 2, 1, 0. Rating_Grade 2 gives grade_0 with num_2, 3 gives grade_0
				// with num_1, 4 gives grade_0 with num_0, and 5 starts grade_1 with num_2.
				int ratingGrade = data.Rating_Grade-2;
				int grade = ratingGrade / 3;
				int gradeNum = ratingGrade % 3;
				if(gradeNum == 0) 
					gradeNum = 2;
				else if(gradeNum == 2)
					gradeNum = 0;
				else gradeNum = 1;
				pvpLayer.FindChild("Sprite_RankingGrade").GetComponent<UISprite>().spriteName = "pvp_icon_grade_"+grade;
				pvpLayer.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().gameObject.SetActive(true);
				pvpLayer.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().spriteName = "pvp_icon_num_"+gradeNum;
			}

			GameUtil.SetUISprite( m_pvpSpriteHeroPortrait, GameUtil.GetHeroClassSpriteSmall( data.selectChar ) );

			NPCData npcDataPvp;
			if( data.delegateNpcTableID >= 0 &&
				GameFramework.Instance._NPCTable.GetDataFromTableID( data.delegateNpcTableID, out npcDataPvp ) )
			{
				GameUtil.SetUISprite( m_pvpSpriteMainNpc, npcDataPvp.GetPrefabs(0) );
			}
			
			// On the player's own row, Visit is disabled and guild visit enabled. The GuildSeq
			// check after it still disables guild visit when there is no guild, so this order
			// matters.
			if(data.userid == RecvGlobalValue.g_iUserID)
			{
				GameUtil.NGUI_Button_Enable(GroupPVP.transform.FindChild("Button_Visit"), false);
				GameUtil.NGUI_Button_Enable(PVP_ButtonVisitGuild, true);
			}
			
			if(data.GuildSeq <= 0)
			{
				GameUtil.NGUI_Button_Enable(PVP_ButtonVisitGuild, false);
			}
			
			ImageTargetTextureObject = GroupPVP.transform.FindChild("Sprite_profileImg").GetComponent<UITexture>();
			break;
		}
		isSettingOk = true;
	}
	
	void SetImage()
	{
		// StartCoroutine needs an active object, so an inactive row waits for OnEnable to try
		// again.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine( LoadImg( data.imgURL, ImageTargetTextureObject) );
		}
	}
	
	void OnEnable()
	{
		if(isSettingOk && isImageLoadOk == false)
		{
			SetImage();
		}
	}
	
	void OnButtonGiftSend()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1, false );
		
		// selectFriend is set before SendMessage so the dialog has this item when it handles the
		// forwarded call.
		dialog_friendship.GetComponent<Dialog_FriendShip>().selectFriend = this.transform.GetComponent<FriendItem>();
		dialog_friendship.SendMessage("OnButtonGiftSend");
	}

	private void Recv_Packet_FriendVisitSelect(string packet)
	{
		Debug.Log(packet);
		JSONObject jsonObject = JSONObject.Parse(packet);
		if (jsonObject != null)
		{
			// Each collection stays null when its key is missing, and that null is passed to
			// LoadUnitFromRecvData.
			Dictionary< long, RecvItemData > dicRecvItem = null;
			if (jsonObject.ContainsKey("items"))
			{
				dicRecvItem = new Dictionary<long, RecvItemData>();
				JSONArray jsonArray = jsonObject.GetArray("items");
				RecvGlobalValue.SetRecvItemData(jsonArray, dicRecvItem);
			}
			
			Dictionary< long, RecvNpcData > dicRecvNpc = null;
			if (jsonObject.ContainsKey("npcs"))
			{
				dicRecvNpc = new Dictionary<long, RecvNpcData>();
				JSONArray jsonArray1 = jsonObject.GetArray("npcs");
				RecvGlobalValue.SetRecvNpcData(jsonArray1, dicRecvNpc);
			}
			
			string nickname = null;
			if (jsonObject.ContainsKey("nickname"))
			{
				nickname = GlobalUtils.Base64Decoding(jsonObject.GetString("nickname"));
			}
			
			double playerID = 0;
			if (jsonObject.ContainsKey("playerid"))
			{
				playerID = jsonObject.GetNumber("playerid");
			}
			
			string ProfileImageUrl = string.Empty;
			// The profile URL is used only if the friend's open options allow the profile image;
			// otherwise an empty string is passed.
			if (jsonObject.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck(data.iOpenOption, OpenOptionType.ProfileImg))
			{
				ProfileImageUrl = GlobalUtils.Base64Decoding(jsonObject.GetString("profile_url"));
			}
			
			PVPInfoPanel.m_kInst.MemberVisit();
			// MemberVisitBack is stored as the scene's viewNextFunc before the visited unit loads.
			SceneMain.instance.viewNextFunc = new ViewModeNextFunc(PVPInfoPanel.m_kInst.MemberVisitBack);
			SceneMain.instance.LoadUnitFromRecvData(nickname, (int)playerID, dicRecvItem, dicRecvNpc, ProfileImageUrl);
		}
	}
	
	void OnButtonVisit()
	{
		// Nothing is sent offline or when friendDB is 0 or less.
		if(GlobalVersionDefine.g_bIsNetwork && data.friendDB > 0)
		{
			string packetName = "Packet_FriendVisitSelect";
			JSONObject json = new JSONObject();
	        json.Add("FRIENDKEY", data.userid);
	        json.Add("FRIENDDB", data.friendDB);
	        
			string packet = json.ToString();
 			Debug.Log( packet );
			
			WebPacketModule.kInst.SendPacket(packetName, packet, Recv_Packet_FriendVisitSelect, null, true);
		}
	}
	void OnButtonVisitGuild()
	{
		GuildVisitData visitData = new GuildVisitData();
		visitData.guild_seq = data.GuildSeq;
		visitData.FromMainScene = true;
		visitData.VisitCloseNextFunc = new GuildVisitCloseFunc(PVPInfoPanel.m_kInst.MemberVisitBack);
		PVPInfoPanel.m_kInst.MemberVisit();
		GuildMainPanel.isGuildPvPVisit = true;
		// The visit data is left in GuildMainPanel's static fields before the guild panel is
		// opened.
		GuildMainPanel.reservVisitData = visitData;
		SceneMain.OpenPanel(PanelType.Guild);
	}
	
	
	public void selectedItem()
	{
		if(currScene == SelectScene.DungeonList)
		{
			// In the dungeon list, taps are ignored once the start button was clicked or while the
			// button is disabled by the wait.
			if(dungeonReadyPanel.isStartButtonClick)
			{
				return;
			}
			if(button_action.GetComponent<UIButton>().state == UIButtonColor.State.Disabled)
			{
				return;
			}
		}
		
		// An unchecked toggle means deselection: the label reverts and the ready panel's pick is
		// cleared.
		if(button_Toggle.value == false)
		{
			button_dungeonList_label.text = StringManager.GetUIString( eUIString.UISTRING_FRIENDSHIP_ITEM_PARTY );
			
			if(dungeonReadyPanel != null)
			{
				dungeonReadyPanel.selectFriend = null;
			}
			
			return;
		}
		
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1, false );
		
		if(dungeonReadyPanel != null)
		{
			dungeonReadyPanel.selectFriend = this.transform.GetComponent<FriendItem>();
		}

		button_dungeonList_label.text = StringManager.GetUIString( eUIString.UISTRING_BUTTON5 );
		
		// For friendtype 100 the dummyNumber goes into the global dummy fields; any other type
		// resets them to 0 and false.
		if(data.friendtype == 100)
		{
			RecvGlobalValue.g_FriendDummyName	= data.dummyNumber;
			RecvGlobalValue.g_FriendDummy	    = true;
		}
		else
		{
			RecvGlobalValue.g_FriendDummyName	= 0;
			RecvGlobalValue.g_FriendDummy	    = false;
		}
		
		// When TutorialStart for ForceInGame_01 returns false and a dungeon map panel exists, that
		// panel is told to advance its tutorial.
		if( LocalDataUtil.TutorialStart( TutorialType.ForceInGame_01 ) == false )
		{
			if( DungeonMapPanel.instance != null )
			{
				DungeonMapPanel.instance.NextTutorial();
			}
		}
	}
	
	IEnumerator buttonActiveTimer(float seconds)
	{
		// Started only with the seconds left when under a minute remained; afterwards the button
		// is enabled and, in the dungeon list, the label returns to the party text.
		yield return new WaitForSeconds(seconds);
		
		GameUtil.NGUI_Button_Enable(button_action, true);
		
		switch(currScene)
		{
			case SelectScene.DungeonList:
			
				button_dungeonList_label.text = StringManager.GetUIString( eUIString.UISTRING_FRIENDSHIP_ITEM_PARTY );
				
				break;
			
			case SelectScene.Shop:
			
				break;

			case SelectScene.PVP:
			
				break;
		}
	}
	
	IEnumerator LoadImg( string url, UITexture _texture)
	{
		if (url != string.Empty)
		{
			WWW img = new WWW (url);
			yield return img;
			// A failed download shows DefaultTexture but leaves isImageLoadOk false, so the next
			// OnEnable retries; an empty URL is final and marks loading done.
			if (img.error == null)
			{
				KakaoImg = img.texture;
				_texture.mainTexture = KakaoImg;
				isImageLoadOk = true;
			}
			else
			{
				KakaoImg = null;
				if(DefaultTexture != null)
				{
					_texture.mainTexture = DefaultTexture;
				}
			}
		}
		else
		{
			KakaoImg = null;
			if(DefaultTexture != null)
			{
				_texture.mainTexture = DefaultTexture;
			}
			isImageLoadOk = true;
		}
	}
}
