using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

// The engine loop and the client's settings are process-wide, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test set-up: a fresh engine (data path src/, persistent files in a new folder) and the
/// game-server stand-in on free ports of 127.0.0.1, with the client's addresses pointed at it.
/// </summary>
public static class TestEnv
{
	public static readonly string Root = Path.GetFullPath(Path.Combine(Here(), ".."));

	static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

	public static void ResetEngine()
	{
		EngineLoop.Reset();
		ResourceManager.Clear();	// its cache would hand the next test the assets Reset destroyed
		Application.dataPath = Path.Combine(Root, "src");
		Application.persistentDataPath = Directory.CreateTempSubdirectory("persist").FullName;
		Application.temporaryCachePath = Directory.CreateTempSubdirectory("cache").FullName;
		Application.platform = RuntimePlatform.Android;	// as the example: the patch folder goes under the persistent path
		// The chat link as a new process has it: no socket, packet or room, and AsyncUpdate's link not set up (its Start loads the logo only then).
		CalnoLia.Client.Close();
		lock (CalnoLia.Client.m_listPacket)
			CalnoLia.Client.m_listPacket.Clear();
		typeof(AsyncUpdate).GetField("ms_bInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AsyncUpdate.ms_bTryGuildWar = false;
		RecvGlobalValue.g_iGameRoomID = CalnoLia.ClientInfo.m_curChatServerIndex = CalnoLia.ClientInfo.m_wantChatRoom = -1;
		CalnoLia.ClientInfo.m_wantGuildRoom = -1;
		RecvGlobalValue.g_bPacketLoad = false;	// no packet in flight (a test left with one would make the next ignore a close)
		GameManager.g_eGameMode = default;	// no battle mode yet (the intro's would keep the mini chat from showing)
	}

	/// <summary>Starts the server stand-in (replies from the given folder, else its default ones) and points the client at it:
	/// master and chat server i on TCP port i, the guild-war server on the last port.</summary>
	public static GameServer.Server StartServer(string repliesDir = null, int tcpPorts = 1, TextWriter log = null)
	{
		var server = new GameServer.Server(repliesDir ?? GameServer.Server.DefaultReplies, GameServer.Server.DefaultCdn, 0, new int[tcpPorts], log);
		GlobalVersionDefine.GameServerDomainCDN = server.Url;
		CalnoLia.ClientInfo.m_hostAdress = "127.0.0.1";
		CalnoLia.ClientInfo.m_port = server.TcpPorts[0];
		CalnoLia.ClientInfo.CreateTcpServerInfo(CDNcountry.None, tcpPorts);
		for (int i = 0; i < tcpPorts; i++)
			CalnoLia.ClientInfo.SetTcpServerInfo(CDNcountry.None, i, "127.0.0.1", server.TcpPorts[i]);
		CalnoLia.ClientInfo.CreateWarServerInfo(CDNcountry.None, 1);
		CalnoLia.ClientInfo.SetWarServerIP(CDNcountry.None, 0, "127.0.0.1", server.TcpPorts[tcpPorts - 1]);
		return server;
	}

	/// <summary>A newly started client and the server stand-in, as example/ runs them: the build's BuildInfo.xml with its CDN
	/// address pointed at the server, which answers from the given folders under tests/data, then from its default replies.
	/// The first scene is loaded; the frame loop is the caller's.</summary>
	public static GameServer.Server StartClient(TextWriter log, params string[] replies)
	{
		ResetEngine();
		string folders = string.Join(Path.PathSeparator, replies.Select(r => Path.Combine(Root, "tests/data", r)).Append(GameServer.Server.DefaultReplies));
		var server = new GameServer.Server(folders, GameServer.Server.DefaultCdn, 0, new[] { 0 }, log);
		string buildInfo = File.ReadAllText(Path.Combine(Root, "src/Resources/LocalString/BuildInfo.xml")).Replace("http://127.0.0.1:18080/", server.Url);
		Resources.Register(BuildInfo.Path, new TextAsset("BuildInfo", Encoding.UTF8.GetBytes(buildInfo)));
		// What a newly started process has (the received data as a logout leaves it: no friends, no class chosen, the treasure box to load).
		RecvGlobalValue.ClearAllRecvData();
		ServiceManager.ms_bCDNLoaded = false;
		LoadingCharSelectScene.m_bRealFirst = LoadingCharSelectScene.m_bFirst = LoadingCharSelectScene.m_bFirstFriend = true;
		RecvGlobalValue.g_loginReady = false;
		RecvGlobalValue.g_bNeedCollectionDataLoad = true;	// the collection not loaded yet
		DungeonMapPanel.isArea = DungeonMapPanel.isReady = false;	// set for a dungeon list that an earlier test loaded without its map
		StartScenes.Register();
		Application.LoadLevel("SceneStart");
		return server;
	}

	/// <summary>The start through the guest login to the lobby, for an account whose char list (tests/data/lobby) holds a
	/// knight; the given folders answer first. Returns the server stand-in, to be disposed by the caller.</summary>
	public static GameServer.Server EnterLobby(TextWriter log, params string[] replies)
	{
		return EnterLobby(log, null, replies);
	}

	/// <summary>As above; build then completes each lobby scene the builder makes (the prefab fields its scene holds), before its start.</summary>
	public static GameServer.Server EnterLobby(TextWriter log, Action build, params string[] replies)
	{
		GameServer.Server server = StartClient(log, replies.Append("lobby").ToArray());
		if (build != null)
			Application.RegisterSceneBuilder(SceneMain.sceneName, () => { StartScenes.BuildLobby(); build(); });
		Xunit.Assert.True(EngineLoop.RunUntil(() => LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.FenretoLogin.activeSelf, 3000));
		LoadingSceneManager.kInst.GuestLoginButton.GetComponent<GuestLogin>().OnClick_Guest();
		Xunit.Assert.True(EngineLoop.RunUntil(StartScenes.LobbyReady, 3000));
		return server;
	}
}

/// <summary>A test class whose tests start the client (TestEnv.StartClient / EnterLobby): the server stand-in's log, and
/// the server stopped after each test (the next test's engine reset drops the registered build info).</summary>
public abstract class ClientTest : IDisposable
{
	protected readonly StringWriter m_log = new LockedLog();
	protected GameServer.Server m_server;

	public virtual void Dispose()
	{
		m_server?.Dispose();
	}
}

/// <summary>The server stand-in's log as a test reads it: the server's threads write while the test reads, so both take
/// the writer's lock (a StringBuilder read while it grows can throw).</summary>
public sealed class LockedLog : StringWriter
{
	public override void Write(char value) { lock (this) base.Write(value); }
	public override void Write(string value) { lock (this) base.Write(value); }
	public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
	public override string ToString() { lock (this) return base.ToString(); }
}
