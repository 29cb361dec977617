using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The start as example/ runs it (example/Scenes.cs): first scene, logo, loading scene, guest login, tables, the char list, a new hero, the lobby;
// back in character select from the hero screen, a second hero bought with gold.
public class StartFlowTests : ClientTest
{
	public StartFlowTests()
	{
		m_server = TestEnv.StartClient(m_log, "lobbyjobs/charselect");
	}

	[Fact]
	public void GuestStart_CreatesAHeroAndReachesTheLobby()
	{
		HoldHeroScreen();
		List<string> scenes = new List<string>();
		Func<Func<bool>, bool> until = done => EngineLoop.RunUntil(() =>
		{
			if (scenes[scenes.Count - 1] != Application.loadedLevelName)
				scenes.Add(Application.loadedLevelName);
			return done();
		}, 3000);
		scenes.Add(Application.loadedLevelName);

		Assert.True(until(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf));
		Assert.True(LoadingSceneManager.kInst.GuestLoginButton.activeSelf);
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(until(() => SceneCharSelect_2D.instance != null));
		GameDataHero hero;
		Assert.True(GameFramework.Instance._HeroTable.GetData(901000001, out hero));
		Assert.Equal("Knight", hero.Name);
		Assert.Equal(1001, RecvGlobalValue.g_iUserID);

		// The empty char list shows the three classes, named from the hero table; the first tap only closes the hint.
		Transform select = SceneCharSelect_2D.instance.transform;
		Assert.Equal(new[] { "Knight", "Ranger", "Cleric" }, new[] { "Knight", "Ranger", "Cleric" }.Select(c => Text(select, "Button_Class/" + c + "/Status/Label_Class")));
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		Assert.False(select.Find("PopupLabel").gameObject.activeSelf);
		Assert.False(select.Find("ChoiseAfter").gameObject.activeSelf);
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		Assert.Equal("Create", Text(select, "ChoiseAfter/Button_Choise/Label"));
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Assert.True(until(StartScenes.LobbyReady));

		Assert.Equal(new[] { "SceneStart", "SceneLogo", "SceneLoading", SceneCharSelect_2D.sceneName, "SceneEmpty", SceneMain.sceneName }, scenes);
		Transform top = TopMenuPanel.instance.transform;
		Assert.Equal(new[] { "15,000", "10", "Guest", "Lv.1" }, new[] { "Group_Gold/Label", "Group_Juwel/Label", "Group_Profile/Label_Name", "Group_Profile/Label_Level" }.Select(p => Text(top, p)));
		string log = m_log.ToString();
		string[] sent = { "Packet_Login {\"ID\":", "Packet_CharList {\"USERKEY\":1001", "Packet_CharCreate {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CHOISE\":1",
			"Packet_CharSelect {\"USERKEY\":1001,\"USERDB\":1,\"CLASS\":1}", "Packet_TreasureSel {" };
		Assert.All(sent, p => Assert.Contains("[web] " + p, log));
		Assert.Equal(sent.OrderBy(p => log.IndexOf("[web] " + p)), sent);
		Assert.All(new[] { "Packet_MissionSelect", "Packet_DungeonCheck", "Packet_FriendSelect" }, p => Assert.Contains("[web] " + p + " {\"USERKEY\":1001", log));

		// From the hero screen (it opens again on the way back) to character select: the knight is owned, a ranger costs 10,000 gold (Global 80) of the
		// 15,000, a cleric then 30,000 (Global 81): refused, nothing sent; the knight goes straight back to the lobby.
		Func<string[]> lines = () => m_log.ToString().Split('\n');
		Action toCharSelect = () =>
		{
			if (HeroStatusPanel.instance == null)
				SceneMain.OpenPanel(PanelType.HeroStatus);
			Assert.True(until(() => HeroStatusPanel.instance != null));
			HeroStatusPanel.instance.SendMessage("GotoCharSelect");
			Assert.True(until(() => SceneCharSelect_2D.instance != null && !StartScenes.LobbyReady()));
			select = SceneCharSelect_2D.instance.transform;
		};
		toCharSelect();
		Assert.False(select.Find("PopupLabel").gameObject.activeSelf);
		select.Find("Button_Class/Ranger").SendMessage("OnClick");
		Assert.Equal("Create", Text(select, "ChoiseAfter/Button_Choise/Label"));
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Assert.Equal("Create a Ranger for 10,000 gold?", WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(until(() => WebScene.MessageBox() != null));
		Assert.Equal("Your Ranger is ready.", WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(until(() => StartScenes.LobbyReady() && HeroStatusPanel.instance != null));
		Assert.Equal("5,000", Text(top, "Group_Gold/Label"));
		Assert.Contains("[web] Packet_CharCreate {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CHOISE\":2", m_log.ToString());

		toCharSelect();
		select.Find("Button_Class/Cleric").SendMessage("OnClick");
		int asked = lines().Length;
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Assert.Equal("Not enough gold.\nNeeded: 30,000  Owned: 5,000", WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Run(10);
		Assert.Equal(asked, lines().Length);
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		Assert.Equal("Select", Text(select, "ChoiseAfter/Button_Choise/Label"));
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Assert.True(until(() => StartScenes.LobbyReady() && HeroStatusPanel.instance != null));
		Assert.Equal(2, lines().Count(line => line.StartsWith("[web] Packet_CharCreate")));
		Assert.Equal("[web] Packet_CharSelect {\"USERKEY\":1001,\"USERDB\":1,\"CLASS\":1}", lines().Last(line => line.StartsWith("[web] Packet_CharSelect")));
	}

	// A refused create (an error result) gives the button back; the next tap sends the request again and reaches the lobby.
	[Fact]
	public void RefusedCreate_TheNextTapSendsItAgain()
	{
		m_server.Dispose();
		m_server = TestEnv.StartClient(m_log, "lobbyjobs/createretry", "lobbyjobs/charselect");
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(EngineLoop.RunUntil(() => SceneCharSelect_2D.instance != null, 3000));
		Transform select = SceneCharSelect_2D.instance.transform;
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Func<int> sent = () => m_log.ToString().Split('\n').Count(line => line.StartsWith("[web] Packet_CharCreate"));
		Assert.True(EngineLoop.RunUntil(() => sent() == 1 && select.Find("ChoiseAfter/Button_Choise").GetComponent<UIButton>().isEnabled, 3000));
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(StartScenes.LobbyReady, 3000));
		Assert.Equal(2, sent());
	}

	// The CDN answers its settings with an error page (404, no XML): the login choice still shows.
	[Fact]
	public void CdnErrorPage_StillShowsTheLoginChoice()
	{
		string buildInfo = System.IO.File.ReadAllText(System.IO.Path.Combine(TestEnv.Root, "src/Resources/LocalString/BuildInfo.xml"));
		buildInfo = buildInfo.Replace("18080/CDNInfo.xml", "18080/Missing.xml").Replace("http://127.0.0.1:18080/", m_server.Url);
		Resources.Register(BuildInfo.Path, new TextAsset("BuildInfo", Encoding.UTF8.GetBytes(buildInfo)));
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		Assert.Contains("[cdn] /Missing.xml 404", m_log.ToString());
	}

	// A guest login answered without the user object (result 0 starts the game without user data) goes on to character select.
	[Fact]
	public void GuestLoginWithoutUserData_GoesOnToCharacterSelect()
	{
		m_server.Dispose();
		m_server = TestEnv.StartClient(m_log, "lobbyjobs/nouser", "lobbyjobs/charselect");
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(EngineLoop.RunUntil(() => SceneCharSelect_2D.instance != null, 3000));
		Assert.Equal(1001, RecvGlobalValue.g_iUserID);
	}

	// The hero screen (SceneMain.heroStatusPanelPrefab) with the children its Awake finds, on every lobby built.
	static void HoldHeroScreen()
	{
		GameObject panel = EngineLoop.NewPrefab("HeroStatusPanel");
		WebScene.Child(panel, "Group_PlayerImage");
		for (int i = 1; i <= 7; i++)
			WebScene.Add<UILabel>(panel, "Group_PlayerInfo/Group_Ability/Grid_Label/Label_" + i + "_0");
		WebScene.Add<ScrollViewPlayerParts>(panel, "Group_Inventory/UIPanel_ItemList");
		WebScene.Add<UIPopupList>(panel, "Group_Inventory/Panel_Sort/SortOption_Popup");
		panel.AddComponent<HeroStatusPanel>();
		Application.RegisterSceneBuilder(SceneMain.sceneName, () => { StartScenes.BuildLobby(); SceneMain.instance.heroStatusPanelPrefab = panel.transform; });
	}

	static string Text(Transform root, string path) => root.Find(path).GetComponent<UILabel>().text;

	// Back to the first scene (a language change or a session error): the login choice takes the guest
	// button again and the tables load anew.
	[Fact]
	public void BackToTheFirstScene_LogsInAgainAndReloadsTheTables()
	{
		GameDataHero hero = null;
		for (int login = 0; login < 2; login++)
		{
			Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
			LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == SceneCharSelect_2D.sceneName, 3000));
			Assert.True(GameFramework.Instance._HeroTable.GetData(901000001, out hero));
			Assert.Equal("Knight", hero.Name);
			hero.Name = "from the first load";
			EngineLoop.Step();	// a later frame than the scene change, as a player's action is
			GameFramework.Instance.GotoFirstScene();
		}
		Assert.Equal(2, m_log.ToString().Split("[web] Packet_Login {").Length - 1);
	}
}

// A new account's start: the nickname, the first hero, the intro stage and its skip, the lobby.
public class NewAccountStartTests : ClientTest
{
	[Fact]
	public void NewAccount_NamesItselfCreatesAHeroAndMarksTheSkippedIntroDone()
	{
		m_server = TestEnv.StartClient(m_log, "newaccount");
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst.NameInput.activeSelf, 600));
		EngineLoop.Step();	// its Start takes the input

		// One letter is refused as too short; a valid name is asked about, then sent.
		GameObject nameInput = LoadingSceneManager.kInst.NameInput;
		nameInput.GetComponent<UIInput>().value = "A";
		nameInput.SendMessage("OnButtonOk");
		Assert.Equal("The nickname is too short.\nUse at least 2 letters.", WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Step();
		nameInput.GetComponent<UIInput>().value = "Ann";
		nameInput.SendMessage("OnButtonOk");
		Assert.Equal("Use \"Ann\" as your nickname?", WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => SceneCharSelect_2D.instance != null, 3000));

		// The Knight's creation goes on to the intro stage (no intro flag yet); its skip button goes to the lobby and marks the intro done.
		BattleTests.UnitPrefabs();
		Application.RegisterSceneBuilder("Stage_01", () => BattleTests.BattlePanel(BattleTests.BattleScene()));
		Application.RegisterSceneBuilder(SceneMain.sceneName, () =>
		{
			StartScenes.BuildLobby();
			BattleTests.LobbyUnits();
			SceneMain.instance.m_guide = EngineLoop.NewPrefab("Guide_Result");	// the lobby tutorial's guide, at its first of 11 steps
			WebScene.Guide(SceneMain.instance.m_guide);
			SceneMain.instance.tutorialPointButton = new List<GameObject>(new GameObject[11]);
		});
		Transform select = SceneCharSelect_2D.instance.transform;
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		select.Find("Button_Class/Knight").SendMessage("OnClick");
		select.Find("ChoiseAfter/Button_Choise").SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => GameManager.instance != null && GameManager.g_bGameStart, 1200));
		Assert.Equal(("Stage_01", eGAMEMODE.Intro), (Application.loadedLevelName, GameManager.g_eGameMode));
		GameManager.instance.m_gamePanel.SendMessage("OnButtonIntroSkip");
		Assert.True(EngineLoop.RunUntil(() => StartScenes.LobbyReady() && RecvGlobalValue.g_iGameRoomID == 0, 3000));	// chat joined too: the server stand-in's log is still
		Assert.True(LocalDataUtil.TutorialStart(TutorialType.Intro));
		Assert.NotEqual(eGAMEMODE.Intro, GameManager.g_eGameMode);	// the lobby's mini chat and notices show
		string log = m_log.ToString();
		Assert.Contains("[web] Packet_Login {\"NICK\":\"QW5u\"", log);
		Assert.Contains("[web] Packet_OptionChange {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"TYPE\":1,\"VALUE\":" + (1L << (int)TutorialType.Intro) + "}", log);
	}

	[Fact]
	public void GuestLogin_AnErrorReplyConfirmed_SendsTheLoginAgain()
	{
		m_server = TestEnv.StartClient(m_log, "loginretry");
		Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Assert.True(EngineLoop.RunUntil(DynamicUIManager.GetIsShowMessageBox, 600));
		Assert.Equal(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE5), WebScene.MessageBox().MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => SceneCharSelect_2D.instance != null, 3000));
		Assert.Equal(2, m_log.ToString().Split("[web] Packet_Login {").Length - 1);
	}
}
