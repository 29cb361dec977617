using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The start as example/ runs it (example/Scenes.cs): logo, loading scene, guest login, tables, the char list, a new hero, the lobby.
public class StartFlowTests : IDisposable
{
	readonly StringWriter m_log = new StringWriter();
	readonly GameServer.Server m_server;

	public StartFlowTests()
	{
		m_server = TestEnv.StartClient(m_log);
	}

	public void Dispose()
	{
		Resources.Register(BuildInfo.Path, null);
		m_server.Dispose();
	}

	[Fact]
	public void GuestStart_CreatesAHeroAndReachesTheLobby()
	{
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

		Assert.Equal(new[] { "SceneLogo", "SceneLoading", SceneCharSelect_2D.sceneName, "SceneEmpty", SceneMain.sceneName }, scenes);
		Transform top = TopMenuPanel.instance.transform;
		Assert.Equal(new[] { "1,000", "10", "Guest", "Lv.1" }, new[] { "Group_Gold/Label", "Group_Juwel/Label", "Group_Profile/Label_Name", "Group_Profile/Label_Level" }.Select(p => Text(top, p)));
		string log = m_log.ToString();
		string[] sent = { "Packet_Login {\"ID\":", "Packet_CharList {\"USERKEY\":1001", "Packet_CharCreate {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":5001,\"CHOISE\":1",
			"Packet_CharSelect {\"USERKEY\":1001,\"USERDB\":1,\"CLASS\":1}", "Packet_TreasureSel {" };
		Assert.All(sent, p => Assert.Contains("[web] " + p, log));
		Assert.Equal(sent.OrderBy(p => log.IndexOf("[web] " + p)), sent);
		Assert.All(new[] { "Packet_MissionSelect", "Packet_DungeonCheck", "Packet_FriendSelect" }, p => Assert.Contains("[web] " + p + " {\"USERKEY\":1001", log));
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
