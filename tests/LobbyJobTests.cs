using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The lobby's jobs from the lobby's start (SceneMain_2D, TestEnv.EnterLobby): its pop-ups and panels, the top
// menu's options, and the forced tutorial of a first visit.
public class LobbyJobTests : ClientTest
{
	string Log => m_log.ToString();

	static Transform Find(Component root, string path) => root.transform.Find(path);

	// The attendance prefab of the top menu: the 7-day layout's days (mark, name, title, icon), the other layouts, the note.
	static GameObject AttendancePrefab()
	{
		GameObject prefab = EngineLoop.NewPrefab("CheckAttendance");
		CheckAttendance attend = prefab.AddComponent<CheckAttendance>();
		attend.go_day07 = WebScene.Child(prefab, "Day07");
		attend.go_day14 = WebScene.Child(prefab, "Day14");
		attend.go_day28 = WebScene.Child(prefab, "Day28");
		attend.itemListDay07 = Enumerable.Range(1, 7).Select(day =>
		{
			GameObject item = WebScene.Child(attend.go_day07, "Day" + day);
			WebScene.Child(item, "Sprite_success");
			WebScene.Add<UILabel>(item, "lbl_name");
			WebScene.Add<UILabel>(item, "lbl_title");
			WebScene.Add<UISprite>(item, "spr_item");
			return item.transform;
		}).ToArray();
		attend.lbl_text = new[] { WebScene.Add<UILabel>(prefab, "Label_Text") };
		return prefab;
	}

	[Fact]
	public void Lobby_ShowsAttendanceRefillsLifeAndOpensItsPanels()
	{
		m_server = TestEnv.EnterLobby(m_log, () =>
		{
			TopMenuPanel top = TopMenuPanel.instance != null ? TopMenuPanel.instance : ((GameObject)Resources.Load("Prefeb/TopUI/TopMenuRoot")).GetComponent<TopMenuPanel>();
			top.m_objAttendCheckPrefab = AttendancePrefab();
			SceneMain.instance.heroStatusPanelPrefab = EngineLoop.NewPrefab("HeroStatusPanel").transform;
		}, "lobbyjobs/lobby");
		Func<int> lifeRequests = () => Log.Split("[web] Packet_Life {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001}").Length - 1;

		// The login's attendance (3 of 7 days) pops up over the lobby: the days from the shop rows that Global 141-147 name,
		// the days attended marked, a new mail for today's reward; OK closes it.
		CheckAttendance attend = UnityEngine.Object.FindObjectOfType<CheckAttendance>();
		Assert.NotNull(attend);
		Assert.Equal(new[] { "Gold Pouch", "Life Refill" }, attend.itemListDay07.Take(2).Select(day => Find(day, "lbl_name").GetComponent<UILabel>().text));
		Assert.Equal("Gold x10000", Find(attend.itemListDay07[0], "lbl_title").GetComponent<UILabel>().text);
		Assert.Equal(new[] { true, true, true, false, false, false, false }, attend.itemListDay07.Select(day => Find(day, "Sprite_success").gameObject.activeSelf));
		Assert.True(TopMenuPanel.instance.m_objMailNewIcon.activeSelf);
		Assert.Equal(0, RecvGlobalValue.g_attend_flag);
		attend.SendMessage("BtnOk");
		EngineLoop.Step();
		Assert.True(attend == null);
		Assert.Empty(GameFramework.Instance.prevPanelList);

		// 3 of 5 lives (Global 1), the last refill 6 minutes before the login, a refill every 5 minutes (Global 79): the top
		// menu asks the server once, at once, counts down to the next refill on the server's clock, and asks again then.
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iLifeCount == 4, 300));
		EngineLoop.Step();
		UILabel life = Find(TopMenuPanel.instance, "Group_Life/Label").GetComponent<UILabel>();
		Assert.StartsWith("4/5 4:", life.text);
		Assert.Equal(1, lifeRequests());
		for (int second = 0; second < 280; second++)
			EngineLoop.Step(1f);
		Assert.Equal(1, lifeRequests());
		Assert.StartsWith("4/5 0:", life.text);
		for (int second = 0; second < 30; second++)
			EngineLoop.Step(1f);
		Assert.True(EngineLoop.RunUntil(() => life.text == "5/5 MAX", 300));
		Assert.Equal(2, lifeRequests());

		// A lobby button's panel: the stale hero data asked for once, the prefab instantiated once, though tapped twice.
		SceneMain.OpenPanel(PanelType.HeroStatus);
		SceneMain.OpenPanel(PanelType.HeroStatus);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("HeroStatusPanel(Clone)") != null, 300));
		EngineLoop.Run(10);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "HeroStatusPanel(Clone)");
		Assert.Single(Log.Split('\n'), line => line.StartsWith("[web] Packet_CharInfo"));

		// The dungeon button, a theme opened on the world map, the map's home button: the lobby loaded again finds the
		// panels of the scenes left gone, so its pop-ups run again (the gift requests asked for, TABNO 5).
		Func<int> giftRequests = () => Log.Split('\n').Count(line => line.StartsWith("[web] Packet_FriendSelect") && line.Contains("\"TABNO\":5"));
		Assert.Equal(1, giftRequests());
		Application.RegisterSceneBuilder("SceneDungeonList", DungeonJobTests.BuildDungeonList);
		SceneMain.instance.SendMessage("GotoDungeonScene");
		Assert.True(EngineLoop.RunUntil(() => DungeonMapPanel.instance?.Group_World != null && DungeonMapPanel.instance.Group_World.activeSelf, 3000));
		DungeonMapPanel.instance.themeIconList[1].themeIcon.SendMessage("OnClick");
		DungeonMapPanel.instance.OnButtonMainScene();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == SceneMain.sceneName && StartScenes.LobbyReady(), 3000));
		Assert.True(EngineLoop.RunUntil(() => giftRequests() == 2, 300));
	}

	// The top menu's portrait as each lobby or map visit sets it: the same image link again keeps the downloaded picture,
	// and so does the own link after a friend's visit without one (null, or empty from the friend list) showed the default.
	[Fact]
	public void TopMenu_KeepsTheProfilePortraitOnEachVisit()
	{
		m_server = TestEnv.EnterLobby(m_log);
		TopMenuPanel top = TopMenuPanel.instance;
		top.defaultProfileTexture = new Texture2D();
		UITexture portrait = Find(top, "Group_Profile/Texture_Profile").GetComponent<UITexture>();
		string url = m_server.Url + "CDNInfo.xml";
		foreach (string friendUrl in new[] { null, string.Empty })
		{
			top.SetProfile(GameFramework.Instance.PlayerKey, RecvGlobalValue.g_strUserNickName, url);
			Assert.True(EngineLoop.RunUntil(() => portrait.mainTexture != top.defaultProfileTexture, 300));
			Texture picture = portrait.mainTexture;
			top.SetProfile(GameFramework.Instance.PlayerKey, RecvGlobalValue.g_strUserNickName, url);
			EngineLoop.Run(10);
			Assert.Same(picture, portrait.mainTexture);
			top.SetProfile(GameFramework.Instance.PlayerKey, "Friend", friendUrl, false);
			Assert.Same(top.defaultProfileTexture, portrait.mainTexture);
		}
	}

	// The lobby's guide prefab (GameResultGuide) with the panel of first NPCs and its card.
	static GameObject GuidePrefab()
	{
		GameObject root = EngineLoop.NewPrefab("Guide_Result");
		GameResultGuide guide = WebScene.Guide(root);
		GameObject getNpc = EngineLoop.NewPrefab("GetNpcPanel");
		WebScene.Add<UILabel>(getNpc, "Label");
		WebScene.Add<UIGrid>(getNpc, "CardGrid");
		guide.m_transGetNpcPrefab = getNpc.transform;
		GameObject card = EngineLoop.NewPrefab("NPCCard");
		UIAtlas portraits = card.AddComponent<UIAtlas>();
		foreach (string sprite in new[] { "UISprite1", "UISprite2", "UISprite3" })
			WebScene.Add<UISprite>(card, sprite).atlas = portraits;
		guide.m_transNpcCardPrefab = card.transform;
		return root;
	}

	// A first visit after the intro (its tutorial flags mark the intro alone done): the lobby's forced
	// tutorial walks through its steps, shows the first NPCs, and sends its flag; the dungeon button ends it.
	[Fact]
	public void FirstVisit_RunsTheForcedLobbyTutorialAndSendsItsFlag()
	{
		m_server = TestEnv.EnterLobby(m_log, () =>
		{
			SceneMain.instance.m_guide = GuidePrefab();
			SceneMain.instance.tutorialPointButton = Enumerable.Repeat<GameObject>(null, 10).Append(GameObject.Find("UI Root/Panel_Lobby/Group_Bottom/Button_Dungeon")).ToList();
		}, "lobbyjobs/tutorial");
		GameResultGuide guide = UnityEngine.Object.FindObjectOfType<GameResultGuide>();
		Assert.NotNull(guide);
		UILabel message = Find(guide, "Group_Message/Group_NonRotationObject/Label").GetComponent<UILabel>();
		Transform dim = Find(guide, "Group_TutorialPoint/Sprite_Dimmed");
		Assert.True(EngineLoop.RunUntil(() => message.text != "", 300));
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FORCEMAIN_1), message.text);

		// While it runs, the top menu's settings stay shut.
		TopMenuPanel.instance.optionPanelPrefab = EngineLoop.NewPrefab("OptionPanel");
		TopMenuPanel.instance.OnClickSetting();
		Assert.Empty(GameFramework.Instance.prevPanelList);

		// A tap on the dim takes each step on; the eighth shows the hero's two first NPCs (StartReward), the tenth hides them.
		for (int step = 1; step <= 10; step++)
		{
			dim.SendMessage("OnClick");
			if (step == 7)
				Assert.Equal(new[] { 81012, 81111 }, guide.GetComponentsInChildren<NPCCard>().Select(card => card.charKey.TableID));
			Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FORCEMAIN_1 + step), message.text);
		}
		Assert.Empty(guide.GetComponentsInChildren<NPCCard>());

		// The last step sends the lobby tutorial's flag and points at the dungeon button: the dim no longer moves on, the
		// button goes to the dungeon list.
		string flag = "[web] Packet_OptionChange {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"TYPE\":1,\"VALUE\":" + (1L << (int)TutorialType.Intro | 1L << (int)TutorialType.ForceMain) + "}";
		Assert.True(EngineLoop.RunUntil(() => Log.Contains(flag), 300));
		dim.SendMessage("OnClick");
		Assert.Equal(10, guide.tutorial_Index);
		SceneMain.instance.GotoDungeonScene();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SceneDungeonList", 300));
		Assert.True(LocalDataUtil.TutorialStart(TutorialType.ForceMain));
	}

	// The options prefab (OptionPanel): a tab and a body per OptionPanelType, the sound sliders, the profile image's on/off,
	// the account buttons, the language toggles.
	static GameObject OptionPrefab()
	{
		GameObject root = EngineLoop.NewPrefab("OptionPanel");
		root.AddComponent<UIPanel>();
		WebScene.Add<UIGrid>(root, "Title");
		for (OptionPanelType tab = OptionPanelType.Game; tab < OptionPanelType.Count; tab++)
		{
			WebScene.Child(root, "Title/Tab_" + tab + "/Check");
			WebScene.Child(root, "Title/Tab_" + tab + "/Sprite_Background");
			WebScene.Child(root, "Body/Group_" + tab);
		}
		WebScene.Child(root, "Body/Group_Info/Group_Button/Button_PrivacyPolicy");
		foreach (string toggle in new[] { "Button_On", "Button_Off" })
			WebScene.Add<UIToggle>(root, "Body/Group_AcountInfo/Option_PublicProfileImg/" + toggle);
		foreach (Language language in new[] { Language.Korean, Language.English })
			WebScene.Add<UIToggle>(root, "Body/Group_Language/Toggle_Language/" + language);
		OptionPanel panel = root.AddComponent<OptionPanel>();
		panel.Slider_BGM = WebScene.Add<UISlider>(root, "Body/Group_Sound/Slider_BGM");
		panel.Slider_ENV = WebScene.Add<UISlider>(root, "Body/Group_Sound/Slider_ENV");
		panel.Slider_Effect = WebScene.Add<UISlider>(root, "Body/Group_Sound/Slider_Effect");
		panel.Info_Version = WebScene.Add<UILabel>(root, "Body/Group_AcountInfo/Label_Version");
		panel.Info_UsedName = WebScene.Add<UILabel>(root, "Body/Group_AcountInfo/Label_Name");
		panel.portraitTexture = WebScene.Add<UITexture>(root, "Body/Group_AcountInfo/Texture_Portrait");
		panel.Account_GooglePlus_Button = WebScene.Add<UIButton>(root, "Body/Group_AcountInfo/Button_Google");
		panel.Account_GooglePlus_Connect_Label = WebScene.Add<UILabel>(root, "Body/Group_AcountInfo/Button_Google/Label");
		panel.Account_AppleGameCenter_Button = WebScene.Add<UIButton>(root, "Body/Group_AcountInfo/Button_GameCenter");
		panel.Account_AppleGameCenter_Label = WebScene.Add<UILabel>(root, "Body/Group_AcountInfo/Button_GameCenter/Label");
		return root;
	}

	// The top menu's settings: closing saves the sounds and the alarm mask (and the profile choice at the server), a new
	// language goes back to the login and on into the lobby in that language, logging out goes back to the login choice.
	[Fact]
	public void Settings_SaveOnCloseChangeTheLanguageAndLogOut()
	{
		m_server = TestEnv.EnterLobby(m_log);
		TopMenuPanel top = TopMenuPanel.instance;
		top.optionPanelPrefab = OptionPrefab();
		Func<OptionPanel> open = () =>
		{
			top.OnClickSetting();
			EngineLoop.Step();
			Assert.Equal(new[] { OptionPanel.Instance.gameObject }, GameFramework.Instance.prevPanelList);
			return OptionPanel.Instance;
		};
		Func<string, UIToggle> toggle = path => Find(OptionPanel.Instance, "Body/" + path).GetComponent<UIToggle>();

		// The music turned down: closing keeps it and sends nothing, as the profile choice is as it was.
		OptionPanel panel = open();
		Assert.Equal(1f, panel.Slider_BGM.value);
		panel.Slider_BGM.value = 0.25f;
		panel.SendMessage("OnExitButton");
		EngineLoop.Step();
		Assert.True(panel == null);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("Sound_BGMVolume"));
		Assert.Equal("1", PlayerPrefs.GetString(NMSDKPlugin.instance.GetPID() + "AllAlarm"));

		// The profile image made private: closing sends the open-option bits, and the panel goes once the server took them.
		panel = open();
		Assert.Equal(0.25f, panel.Slider_BGM.value);
		Assert.True(toggle("Group_AcountInfo/Option_PublicProfileImg/Button_On").value);
		toggle("Group_AcountInfo/Option_PublicProfileImg/Button_On").value = false;
		toggle("Group_AcountInfo/Option_PublicProfileImg/Button_Off").value = true;
		panel.OnPublicProfileImg();
		panel.SendMessage("OnExitButton");
		Assert.True(EngineLoop.RunUntil(() => panel == null, 300));
		Assert.Contains("[web] Packet_OptionChange {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"TYPE\":0,\"VALUE\":" + RecvGlobalValue.g_iOptionOpenOption + "}", Log);
		Assert.False(LocalDataUtil.OpenOptionCheck(OpenOptionType.ProfileImg));

		// The language it has already only closes the panel; another asks first, then goes back to the login.
		Language current = GlobalVersionDefine.g_eSelectLanguage, other = current == Language.English ? Language.Korean : Language.English;
		foreach (Language language in new[] { current, other })
		{
			panel = open();
			toggle("Group_Language/Toggle_Language/" + language).value = true;
			panel.OnButtonSelectLanguage(toggle("Group_Language/Toggle_Language/" + language));
			panel.SendMessage("OnButtonConfirmLanguage");
			EngineLoop.Step();
			Assert.Equal(language == other, panel != null && WebScene.MessageBox() != null);
		}
		Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_SELECT_LANGUAGE), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		Assert.Equal(other, GlobalVersionDefine.g_eSelectLanguage);
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(EngineLoop.RunUntil(StartScenes.LobbyReady, 3000));
		Assert.Equal(other, GlobalVersionDefine.g_eSelectLanguage);
		Assert.Equal(2, Log.Split("[web] Packet_Login {").Length - 1);

		// Logging out asks first, then says it is done and goes back to the login choice.
		panel = open();
		panel.SendMessage("OnKakaoLogout");
		Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_OPTION_KAKAO_LOGOUT), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Step();
		Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_OPTION_KAKAO_LOGOUT_COMPLETE), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
	}
}
