// The start: does the engine's part (paths, the server stand-in, the first scene, the frame loop) and prints what the program does.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

static class Program
{
	static int Main()
	{
		Application.dataPath = Path.GetFullPath(Path.Combine(Here(), "..", "src"));
		string run = Directory.CreateTempSubdirectory("example-run").FullName;
		Application.persistentDataPath = Path.Combine(run, "persistent");
		Application.temporaryCachePath = Path.Combine(run, "cache");
		// the device the game ships for (the CDN stand-in holds its Android/ patch lists); the patch folder goes under the run's persistent path
		Application.platform = RuntimePlatform.Android;

		// src/Resources/LocalString/BuildInfo.xml points the client at this CDN; its CDNInfo.xml gives the game and TCP servers.
		using GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultReplies, GameServer.Server.DefaultCdn, 18080, new[] { 18101 });

		StartScenes.Register();
		Application.LoadLevel("SceneStart");

		if (!Run("the login choice", () => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf))
			return 1;
		LoadingSceneManager manager = LoadingSceneManager.kInst;
		Console.WriteLine("[login] choice: account" + (manager.GuestLoginButton.activeSelf ? " / guest" : "") + "; picking guest");
		manager.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();

		if (!Run("the tables", () => GameFramework.Instance.GetTableLoadingPer() >= 1f))
			return 1;
		GameDataHero hero;
		GameFramework.Instance._HeroTable.GetData(901000001, out hero);
		Console.WriteLine("[tables] loaded; hero 901000001 is " + hero?.Name);

		if (!Run("character select", () => SceneCharSelect_2D.instance != null))
			return 1;
		// the class list as a new account sees it: a tap closes the hint, then the Knight, then the choice button
		Transform select = SceneCharSelect_2D.instance.transform;
		foreach (string button in new[] { "PopupLabel", "Button_Class/Knight", "ChoiseAfter/Button_Choise" })
		{
			Console.WriteLine("[start] pressing " + button);
			select.Find(button).SendMessage("OnClick");
		}

		if (!Run("the lobby", StartScenes.LobbyReady))
			return 1;
		Transform top = TopMenuPanel.instance.transform;
		Console.WriteLine("[lobby] scene " + Application.loadedLevelName + ", gold " + Label(top, "Group_Gold/Label") + ", gems " + Label(top, "Group_Juwel/Label")
			+ ", name " + Label(top, "Group_Profile/Label_Name") + ", level " + Label(top, "Group_Profile/Label_Level"));

		// the lobby's first entry joined chat; the top bar's chat button shows the window
		if (!Run("chat room 0", () => RecvGlobalValue.g_iGameRoomID == 0))
			return 1;
		TopMenuPanel.instance.OnClickChatting();
		Console.WriteLine("[chat] room " + RecvGlobalValue.g_iGameRoomID + ", window: " + string.Join(" / ", ChattingPanel.instance.m_kCurrChatListBox.GetComponentsInChildren<ChatListItem>().Select(i => i.m_kText.text)));
		return 0;
	}

	static bool Run(string what, Func<bool> done)
	{
		if (EngineLoop.RunUntil(done, 3000))
			return true;
		Console.WriteLine("[start] stopped before " + what + " (frame " + EngineLoop.FrameCount + ", scene " + Application.loadedLevelName + ")");
		return false;
	}

	static string Label(Transform top, string path) => top.Find(path).GetComponent<UILabel>().text;

	static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
}
