using System;
using System.IO;
using System.Runtime.CompilerServices;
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
}
