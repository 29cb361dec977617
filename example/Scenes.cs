// The start scenes' objects, as the engine would load them from the scene files: the start classes on GameObjects and the fields they read.
using System;
using UnityEngine;

public static class StartScenes
{
	public static void Register()
	{
		Application.RegisterSceneBuilder("SceneStart", BuildStart);	// first in the build: the scene the engine loads first
		Application.RegisterSceneBuilder("SceneLogo", BuildLogo);
		Application.RegisterSceneBuilder("SceneLoading", BuildLoading);
		Application.RegisterSceneBuilder(SceneCharSelect_2D.sceneName, BuildCharSelect);
		RegisterLobby();
		RegisterMessageBox();
		RegisterPanelTitle();
		RegisterWidgets();
	}

	// The way into the lobby: the empty scene between two scenes, and the lobby's scene.
	public static void RegisterLobby()
	{
		Application.RegisterSceneBuilder("SceneEmpty", () => Root("SceneEmpty", typeof(SceneEmpty)).SetActive(true));
		Application.RegisterSceneBuilder("SceneMain_2D", BuildLobby);
	}

	// The title bar prefab of the build's Resources that the lobby's panels show (PanelTitle.ShowPanelTitle).
	public static void RegisterPanelTitle()
	{
		GameObject title = EngineLoop.NewPrefab("PanelTitle");
		Child<UILabel>(title, "Title/Label_Title");
		Child<Transform>(title, "Title/Button_Back");
		title.AddComponent<PanelTitle>();
		Resources.Register("LocalWidget/PanelTitle", title);
	}

	// The message box prefab of the build's Resources (DynamicUIManager: the patch question, login errors, the nickname confirmation).
	public static void RegisterMessageBox()
	{
		GameObject box = EngineLoop.NewPrefab("GlobalMessageBox");
		box.AddComponent<UIPanel>();
		GlobalMessageBox message = box.AddComponent<GlobalMessageBox>();
		message.MessageLabel = Child<UILabel>(box, "Message");
		message.OkButton = Child<Transform>(box, "ButtonOK").gameObject;
		message.OK_Button_Label = Child<UILabel>(message.OkButton, "Label");
		message.NoButton = Child<Transform>(box, "ButtonNO").gameObject;
		message.NO_ButtonLabel = Child<UILabel>(message.NoButton, "Label");
		Resources.Register("LocalWidget/GlobalMessageBox", box);
	}

	// The scene the engine loads first: AsyncUpdate, kept through every scene; its Start loads the logo, the lobby's first entry connects chat with it.
	public static void BuildStart()
	{
		Root("AsyncUpdate", typeof(AsyncUpdate)).SetActive(true);
	}

	// The logo and the objects that live on through every scene.
	static void BuildLogo()
	{
		GameObject framework = Root("GameFramework", typeof(GameFramework), typeof(ServiceManager), typeof(WebPacketModule), typeof(CommonWebPacketProcess), typeof(SoundManager), typeof(NMIAPManager), typeof(GlobalFontManager));

		GameObject logo = Root("CJLogo");
		CJLogo cj = logo.AddComponent<CJLogo>();
		cj.m_fTotalRatio = 4f;
		cj.m_kBack = Child<UISprite>(logo, "Back");
		cj.m_kBI = Child<UISprite>(logo, "BI");
		cj.m_kBIAnimation = cj.m_kBI.gameObject.AddComponent<UISpriteAnimation>();
		cj.m_kBlackSprite = Child<UISprite>(logo, "Black");

		// the notice at the top of the screen, kept through every scene (GameUtil.MessageTopView)
		GameObject topView = Root("GlobalMessageTopView");
		Child<UILabel>(topView, "Panel/Label");
		Child<TweenAlpha>(topView, "Panel");
		Child<TweenScale>(topView, "Panel").gameObject.AddComponent<UIPanel>();
		topView.AddComponent<GlobalMessageTopView>();

		framework.SetActive(true);
		topView.SetActive(true);
		logo.SetActive(true);
	}

	// The patch check, the login buttons and the table loading.
	static void BuildLoading()
	{
		GameObject ui = Root("LoadingSceneManager");
		LoadingSceneManager manager = ui.AddComponent<LoadingSceneManager>();
		manager.KakaoLogin = Child<KakaoLogin>(ui, "FenretoLogin");
		manager.FenretoLogin = manager.KakaoLogin.gameObject;
		manager.GuestLoginButton = Child<GuestLogin>(ui, "GuestLogin").gameObject;
		manager.NameInput = Child<InGameNameInput>(ui, "NameInput").gameObject;
		manager.NameInput.AddComponent<UIInput>();
		manager.backSprite = Child<UISprite>(ui, "BackSprite").gameObject;
		Child<MessageboxRoot>(ui, "AnchorCenter");

		GameObject loading = Root("LoadingCharSelectScene", typeof(UISprite));
		LoadingCharSelectScene scene = loading.AddComponent<LoadingCharSelectScene>();
		scene.touchLabel = Child<UILabel>(loading, "TouchLabel");
		scene.loadingGaugeObject = Child<LoadingGauge>(loading, "LoadingGauge").gameObject;
		Child<UISprite>(scene.loadingGaugeObject, "Bar");
		Child<UILabel>(scene.loadingGaugeObject, "Label");
		scene.titleFX = Child<Transform>(loading, "TitleFX").gameObject;

		ui.SetActive(true);
		loading.SetActive(true);
	}

	// The prefabs of the build's Resources that character select and the lobby load: the busy icon (DataLoadingIcon)
	// and the top bar (TopMenuPanel.Show) with the groups and labels its Awake finds.
	static void RegisterWidgets()
	{
		GameObject busy = EngineLoop.NewPrefab("DataLoadingIcon");
		busy.AddComponent<TweenAlpha>();
		busy.AddComponent<UIPanel>();
		busy.AddComponent<DataLoadingIcon>();
		Child<Transform>(busy, "FX_ETC_UI_Loading");
		Child<UILabel>(busy, "Label");
		Resources.Register("LocalWidget/DataLoadingIcon", busy);

		GameObject top = EngineLoop.NewPrefab("TopMenuRoot");
		top.AddComponent<UIAnchor>();
		TopMenuPanel panel = top.AddComponent<TopMenuPanel>();
		Children<UILabel>(top, "Group_Hatchet/Label", "Group_Life/Label", "Group_Gold/Label", "Group_Juwel/Label", "Group_SpecialPoint/Label", "Group_SpecialCoin/Label",
			"Group_FriendPoint/Label", "Group_Profile/Label_Name", "Group_Profile/Label_Level");
		Children<Transform>(top, "Group_Life/Sprite_Icon", "Group_Gold/Sprite_Icon", "Group_Juwel/Sprite_Icon", "Group_SpecialPoint/Sprite_Icon",
			"Group_Button/Button_Mail/Sprite_NewIcon", "Sprite_ButtonBackground", "Button_Shop");
		Children<TweenPosition>(top, "Panel_IconAnimation/Sprite_Life", "Panel_IconAnimation/Sprite_Gold", "Panel_IconAnimation/Sprite_Juwel", "Panel_IconAnimation/Sprite_SpecialPoint");
		Child<UISprite>(top, "Sprite_Background");
		Child<UITexture>(top, "Group_Profile/Texture_Profile");
		Child<UISlider>(top, "Group_Profile/Progress_EXP");
		panel.go_Vip = Child<Transform>(top, "Group_Vip").gameObject;
		panel.VipWing = Child<Transform>(top, "Group_Vip/Wing").gameObject;
		panel.VipLevel = new GameObject[6];	// a mark per VIP grade above 0 (VIP.txt)
		for (int i = 0; i < panel.VipLevel.Length; i++)
			panel.VipLevel[i] = Child<Transform>(top, "Group_Vip/Grade" + (i + 1)).gameObject;
		panel.chattingPanelPrefab = ChatWindow();
		Resources.Register("Prefeb/TopUI/TopMenuRoot", top);
	}

	// The chat window (ChattingPanel), which the lobby's first entry makes hidden (InitChatWindow) and the top bar shows:
	// its panel (whose depth a battle's message box goes above), its channel title, the line list with its line prefab,
	// the input, the channel buttons and the channel list (ChatChannel with its category and room prefabs; active in the
	// prefab, as its Awake builds the categories and hides it).
	static GameObject ChatWindow()
	{
		GameObject chat = EngineLoop.NewPrefab("Panel_Chatting");
		chat.AddComponent<UIPanel>();
		Child<UILabel>(chat, "Group_ChatTitle/Label_Channel");
		string bottom = "Group_Chat/Anchor_Bottom/";
		Children<UILabel>(chat, bottom + "Button_Send/Label", bottom + "Button_Channel/Label", bottom + "Button_GChannel/Label", bottom + "ChattingWidget/Label");
		Child<UIInput>(chat, bottom + "ChattingWidget").gameObject.AddComponent<Chatting>();
		Child<UIGrid>(chat, "Group_Chat/ChattingBox/Grid");
		GameObject line = EngineLoop.NewPrefab("ChatItem");
		line.AddComponent<ChatListItem>().m_kText = Child<UILabel>(line, "Label");
		ChatListBox box = Child<ChatListBox>(chat, "Group_Chat/ChattingBox");
		box.m_kGridItem = line;
		box.DragPanel = box.gameObject.AddComponent<UIScrollView>();
		ChattingPanel panel = chat.AddComponent<ChattingPanel>();
		panel.Group_Chat = chat.transform.Find("Group_Chat").gameObject;
		panel.ChannelList = Child<Transform>(chat, "ChannelList").gameObject;
		Children<UIGrid>(panel.ChannelList, "Group_Category/Grid", "Group_Channel/Grid");
		Child<UIScrollView>(panel.ChannelList, "Group_Channel");
		Children<UILabel>(panel.ChannelList, "Anchor_Bottom/Button_Ok/Label", "Anchor_Bottom/Button_Close/Label");
		GameObject category = EngineLoop.NewPrefab("ChannelCategory");
		Children<UISprite>(category, "Sprite_Background", "Sprite_Check");
		Child<UILabel>(category, "Label");
		category.AddComponent<ChatChannelCategory>();
		category.AddComponent<UIButtonMessage>();
		category.AddComponent<UIToggle>();
		GameObject room = EngineLoop.NewPrefab("ChannelItem");
		Child<UISprite>(room, "Sprite_Check");
		Child<UILabel>(room, "Label_No");
		room.AddComponent<ChatChannelItem>();
		room.AddComponent<UIButtonMessage>();
		room.AddComponent<UIToggle>();
		ChatChannel channel = panel.ChannelList.AddComponent<ChatChannel>();
		channel.category = category;
		channel.item = room;
		channel.GroupChat = panel.Group_Chat;
		return chat;
	}

	// Character select: the three class buttons, the choice button and its labels.
	static void BuildCharSelect()
	{
		GameObject ui = Root("UI Root");
		Child<MessageboxRoot>(ui, "AnchorCenter");
		Child<UILabel>(ui, "Panel/Button_Back/Label");
		GameObject scene = Child<SceneCharSelect_2D>(ui, "Panel/SceneCharSelect_2D").gameObject;
		foreach (string name in new[] { "Knight", "Ranger", "Cleric" })
		{
			GameObject button = Child<UIButton>(scene, "Button_Class/" + name).gameObject;
			button.AddComponent<UISprite>();
			button.AddComponent<TweenScale>();
			Children<Transform>(button, "FX_Loop", "FX_Weapon");
			Children<UILabel>(button, "StatusCreate/Label_Class", "StatusCreate/Label_Status", "Status/Label_Class");
		}
		Child<TweenAlpha>(scene, "ChoiseAfter");
		Child<UIButton>(scene, "ChoiseAfter/Button_Choise");
		Child<UIButton>(scene, "PopupLabel");
		Children<UILabel>(scene, "ChoiseAfter/Labels/ClassInfo", "ChoiseAfter/Button_Choise/Label", "Infomation/InfomationLabel", "PopupLabel", "PopupLabel/PopupLabel");
		ui.SetActive(true);
	}

	// The lobby (SceneMain): the button groups of Panel_Lobby, the arrows and the zoom slider, the cameras, the troop positions.
	public static void BuildLobby()
	{
		GameObject ui = Root("UI Root");
		Child<MessageboxRoot>(ui, "AnchorCenter");
		Child<Transform>(ui, "AnchorBottomRight");	// where the lobby's tutorial guide goes
		Child<Transform>(ui, "Sprite_LeftArrow");
		Child<Transform>(ui, "Sprite_RightArrow");
		GameObject lobby = Child<Transform>(ui, "Panel_Lobby").gameObject;
		Child<UISlider>(lobby, "Group_Center/Slider_Zoom");
		Children<Transform>(lobby, "Group_RealCenter", "Group_RightTop/Group_ApppleGameCenter", "Group_Bottom/Button_Guild/Effect");
		foreach (string tab in new[] { "Group_Right/Group_RightTab/", "Group_Left/Group_LeftTab/" })
		{
			Child<TweenPosition>(lobby, tab);
			Child<UIToggle>(lobby, tab + "Toggle_Menu");
			Child<Transform>(lobby, tab + "Toggle_Menu/FX_ETC_UI_SceneLobby");
		}
		foreach (string button in new[] { "Left/Group_LeftTab/Button_Friend", "Left/Group_LeftTab/Button_MissionPeriod", "Left/Group_LeftTab/Button_MissionAchievement",
			"Left/Group_LeftTab/Button_MissionQuest", "Left/Group_LeftTab/Button_Event", "Right/Group_RightTab/Button_Hero", "Right/Group_RightTab/Button_Troop",
			"Right/Group_RightTab/Button_Collection", "Bottom/Button_Guild", "Bottom/Button_Shop" })
		{
			Child<Transform>(lobby, "Group_" + button + "/Sprite_New");
			Child<UILabel>(lobby, "Group_" + button + "/Label");
		}
		Children<UILabel>(lobby, "Group_Left/Group_LeftTab/Button_GrowTip/Label", "Group_Bottom/Button_Dungeon/Label", "Group_Bottom/Button_ChallengeMode/Label",
			"Group_Left/Grid_Button/Button_PeriodGarnet/Label_Type", "Group_Left/Grid_Button/Button_PeriodGarnet/Label_Bonus");
		Child<UIGrid>(lobby, "Group_Left/Grid_Button/Group_TreasureBox");

		Child<Camera>(ui, "UICamera_Background");
		GameObject camera = Root("Main Camera", typeof(Camera));	// the camera over the lobby's units
		camera.tag = "MainCamera";
		GameObject positions = Root("Character_Position");
		Child<Transform>(positions, "Hero_Position");
		for (int i = 1; i <= 8; i++)
			Child<Transform>(positions, "party_Position_" + i);

		GameObject main = Root("SceneMain", typeof(ObjectManager));
		SceneMain scene = main.AddComponent<SceneMain>();
		scene.tutorialStory = main.AddComponent<SceneMainTutorial>();
		scene.NoClickBg = Child<Transform>(ui, "NoClickBg");
		// the treasure box icon the lobby puts in Group_TreasureBox: its button and timer with the labels it finds
		scene.TreasureIcon = EngineLoop.NewPrefab("TreasureBox");
		scene.TreasureIcon.AddComponent<UIButtonMessage>();
		scene.TreasureIcon.AddComponent<TreasureBoxTimer>();
		Children<UILabel>(scene.TreasureIcon, "Label_Timer", "Label_Count");
		Child<Transform>(scene.TreasureIcon, "Group_Effect");
		scene.GuildWarSummaryPrefab = WarSummary();
		Child<Tooltip>(ui, "Tooltip");

		ui.SetActive(true);
		camera.SetActive(true);
		positions.SetActive(true);
		main.SetActive(true);
	}

	// The guild war's summary the lobby shows after a war's end (SceneMain.Start): title, the player's stars, the rewards.
	static Transform WarSummary()
	{
		GameObject summary = EngineLoop.NewPrefab("GuildWarSummary");
		Children<UILabel>(summary, "Label_title", "Label_contribute", "Label_notice", "Button_OK/Label");
		Child<UIGrid>(summary, "Grid_Reward");
		foreach (string slot in new[] { "Grid_Reward/0_Reward/", "Grid_Reward/1_Reward/" })
		{
			Children<UILabel>(summary, slot + "Label_RewardCaption", slot + "Label_ItemName");
			Child<UISprite>(summary, slot + "Sprite_icon");
		}
		return summary.AddComponent<GuildWarSummary>().transform;
	}

	// The lobby is up: its troops are placed (the load hides NoClickBg) and the treasure box reply, the last of its requests, is in.
	public static bool LobbyReady()
	{
		return SceneMain.instance != null && !SceneMain.instance.NoClickBg.gameObject.activeSelf && !RecvGlobalValue.g_RecvTreasureBox.needLoad;
	}

	// Built inactive, so Awake runs once the fields are set, as on a scene load.
	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	public static void Children<T>(GameObject parent, params string[] paths) where T : Component
	{
		foreach (string path in paths)
			Child<T>(parent, path);
	}

	// The object at a path below parent (made where missing), with a T on it.
	public static T Child<T>(GameObject parent, string path) where T : Component
	{
		Transform t = parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = t.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.parent = t;
			}
			t = next;
		}
		return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
	}
}
