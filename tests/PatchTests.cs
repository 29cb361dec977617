using System;
using System.IO;
using UnityEngine;
using Xunit;

// tests/data/patch/cdn: the CDN's Android lists name one scene patch, SCENE01.Rentevex (python3 zipfile, ZIP_LZMA),
// whose one entry is tests/data/patch/SCENE01.unity3d.
public class PatchTests : IDisposable
{
	static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data", "patch");
	readonly string m_cdn = Directory.CreateTempSubdirectory("cdn").FullName;
	readonly StringWriter m_log = new LockedLog();
	readonly GameServer.Server m_server;
	readonly bool m_cdnLoaded = ServiceManager.ms_bCDNLoaded;

	public PatchTests()
	{
		TestEnv.ResetEngine();
		Directory.CreateDirectory(Path.Combine(m_cdn, "Android"));
		foreach (string file in Directory.GetFiles(Path.Combine(Data, "cdn", "Android")))
			File.Copy(file, Path.Combine(m_cdn, "Android", Path.GetFileName(file)));
		m_server = new GameServer.Server(GameServer.Server.DefaultReplies, m_cdn, 0, new[] { 0 }, m_log);
	}

	public void Dispose()
	{
		m_server.Dispose();
		ServiceManager.ms_bCDNLoaded = m_cdnLoaded;
	}

	static string PatchFile { get { return Path.Combine(Application.persistentDataPath, "Patch", "SCENE01.unity3d"); } }

	// A client just started (CDN settings in, BundleURL the stand-in) shows the loading scene and logs in; its patch
	// step runs, the download question is answered Yes, until the tables are next. Returns whether it asked.
	bool RunLoadingScene()
	{
		ServiceManager.ms_bCDNLoaded = true;
		BundleManager.m_strStartURL = m_server.Url;
		BundleManager.UpdateURL();
		BundleManager.patchAccpet = false;
		LoadingCharSelectScene.m_bFirst = LoadingCharSelectScene.m_bRealFirst = true;

		// What the logo scene leaves, then the loading scene (example/Scenes.cs); one frame on, the login is done.
		new GameObject("GameFramework", typeof(GameFramework), typeof(ServiceManager));
		StartScenes.Register();
		// The program's resource cache outlives EngineLoop.Reset, which destroyed the last run's message box prefab.
		ResourceManager.Load<GameObject>("LocalWidget/GlobalMessageBox", true);
		Application.LoadLevel("SceneLoading");
		EngineLoop.Step();
		LoadingCharSelectScene scene = LoadingCharSelectScene.kInst;
		LoadingSceneManager.kInst.CreateTouchObject();
		Assert.True(EngineLoop.RunUntil(() => scene.CurPatchStep != PatchStep.PolicyLoading, 300));
		bool bAsked = scene.CurPatchStep == PatchStep.PatchConnect;
		if (bAsked)
			UnityEngine.Object.FindObjectOfType<GlobalMessageBox>().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => scene.CurPatchStep == PatchStep.TableLoad, 600));
		return bAsked;
	}

	[Fact]
	public void PatchIsDownloadedUnpackedAndRecorded()
	{
		Assert.True(RunLoadingScene());
		Assert.Equal(File.ReadAllBytes(Path.Combine(Data, "SCENE01.unity3d")), File.ReadAllBytes(PatchFile));
		Assert.Equal(1, PlayerPrefs.GetInt("SCENE01"));

		// The next start finds it: nothing to download, nothing asked, one download in all.
		EngineLoop.Reset();
		Assert.False(RunLoadingScene());
		Assert.Equal(0, BundleManager.g_iNeedDownLoadCount);
		Assert.Single(m_log.ToString().Split('\n'), l => l.Contains("SCENE01.Rentevex"));
	}

	[Fact]
	public void CorruptPatchIsNotKeptNorRecorded()
	{
		// The LZMA stream's first byte, after the zip entry header and name, the LZMA header and properties.
		string patch = Path.Combine(m_cdn, "Android", "SCENE01.Rentevex");
		byte[] data = File.ReadAllBytes(patch);
		data[30 + "SCENE01.unity3d".Length + 4 + 5] ^= 0xFF;
		File.WriteAllBytes(patch, data);

		Assert.True(RunLoadingScene());
		Assert.False(File.Exists(PatchFile));
		Assert.Equal(0, PlayerPrefs.GetInt("SCENE01"));
		Assert.True(BundleManager.GetDecompressProgress() < 1f);
		// shown, not passed over: its OK starts the download again
		Assert.Equal(GameUtil.GetLineFeed(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_PATCHFAILED3)), WebScene.MessageBox()?.MessageLabel.text);
		WebScene.MessageBox().SendMessage("OnOkButton");
	}
}
