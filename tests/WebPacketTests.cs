using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby as the web jobs find it: the framework with its tables, the packet objects, the
/// loading icon and message box prefabs, and the server stand-in answering from tests/data/web.
/// </summary>
static class WebScene
{
	public static GameServer.Server Start(TextWriter log, string replies = "web", int tcpPorts = 1)
	{
		TestEnv.ResetEngine();
		GameServer.Server server = TestEnv.StartServer(Path.Combine(AppContext.BaseDirectory, "data", replies), tcpPorts, log);
		RegisterUiPrefabs();
		ServiceManager.ms_bCDNLoaded = true;	// the CDN info is the start's part: not fetched here
		new GameObject("ServiceManager").AddComponent<ServiceManager>();
		new GameObject("GameFramework").AddComponent<GameFramework>();
		GameFramework.Instance.ReloadTable(StringManager.DEFAULT_LANGUAGE);
		GameObject net = new GameObject("Network");
		net.AddComponent<WebPacketModule>();
		net.AddComponent<CommonWebPacketProcess>();
		SceneMain.SetNewIconList();
		// the signed-in player, as the login and character select leave it
		RecvGlobalValue.g_iUserID = 1001;
		RecvGlobalValue.g_iUserDBID = 1;
		RecvGlobalValue.g_iSessionID = 77;
		RecvGlobalValue.g_iSelectClass = 1;
		RecvGlobalValue.g_bNeedRefreshInfo = false;
		RecvGlobalValue.g_bPacketLoad = false;
		RecvGlobalValue.g_bEncoding = false;
		EngineLoop.Step();
		return server;
	}

	/// <summary>Stops the server and puts back the settings the tests change.</summary>
	public static void Stop(GameServer.Server server)
	{
		server.Dispose();
		RecvGlobalValue.g_bEncoding = false;
		WebPacketModule.g_nWaitTime = 5.0f;
		ServiceManager.ms_bCDNLoaded = false;
	}

	// The Resources prefabs the jobs open: the loading icon, the message box under its root, the title bar.
	public static void RegisterUiPrefabs()
	{
		GameObject icon = EngineLoop.NewPrefab("DataLoadingIcon");
		icon.AddComponent<UIPanel>();
		icon.AddComponent<TweenAlpha>();
		NGUITools.AddChild(icon).name = "FX_ETC_UI_Loading";
		GameObject label = NGUITools.AddChild(icon);
		label.name = "Label";
		label.AddComponent<UILabel>();
		icon.AddComponent<DataLoadingIcon>();
		Resources.Register("LocalWidget/DataLoadingIcon", icon);

		StartScenes.RegisterMessageBox();

		StartScenes.RegisterPanelTitle();
		DynamicUIManager.g_MessageBoxRoot = new GameObject("MessageBoxRoot").transform;
	}

	/// <summary>The child at the path under root, made with the missing objects on the way.</summary>
	public static GameObject Child(GameObject root, string path) => StartScenes.Child<Transform>(root, path).gameObject;

	public static T Add<T>(GameObject root, string path) where T : Component
	{
		return Child(root, path).AddComponent<T>();
	}

	/// <summary>The guide (GameResultGuide) on root: the guide girl and her heroes, her message, the continue groups, the
	/// notice, the tutorial pointer and its dim, whose taps go to the guide.</summary>
	public static GameResultGuide Guide(GameObject root)
	{
		Add<BoxCollider>(root, "Guide");
		Add<UITexture>(root, "Guide/Sprite_Guide");
		Add<UISprite>(root, "Group_Message/Sprite_MessageBackground");
		foreach (string label in new[] { "Group_Message/Group_NonRotationObject/Label", "Group_Continue/Label_Note", "Group_ContinueWave/Label_Note",
			"Group_ToNext/Label_Title", "Group_ToNext/Label_Counter" })
			Add<UILabel>(root, label);
		foreach (string path in new[] { "Group_Continue/Group_Revive/Group_VIP", "Group_ContinueWave/Group_Revive/Group_VIP", "Guide/Sprite_TouchBlockInMoving",
			"Guide/Sprite_Hero1", "Guide/Sprite_Hero2", "Guide/Sprite_Hero3", "Group_TutorialPoint/Group_Effect", "Group_TutorialPoint/FingerPoint",
			"Group_TutorialPoint/Object_Finger", "Group_TutorialPoint/Dummy" })
			Child(root, path);
		Add<UITexture>(root, "Group_Notice/Texture_Notice");
		Add<UISprite>(root, "Group_TutorialPoint/Sprite_Dimmed");
		Add<UIButtonMessage>(root, "Group_TutorialPoint/Sprite_Dimmed").target = root;
		return root.AddComponent<GameResultGuide>();
	}

	/// <summary>The message box on screen, or null.</summary>
	public static GlobalMessageBox MessageBox()
	{
		return DynamicUIManager.GetIsShowMessageBox() ? UnityEngine.Object.FindObjectOfType<GlobalMessageBox>() : null;
	}
}

public class WebPacketTests : IDisposable
{
	readonly StringWriter m_log = new LockedLog();
	GameServer.Server m_server;

	public WebPacketTests()
	{
		m_server = WebScene.Start(m_log);
	}

	public void Dispose()
	{
		WebScene.Stop(m_server);
	}

	// The mail panel as its prefab holds it: tabs and mail rows are made from their own prefabs.
	internal static MailPanel OpenMailPanel()
	{
		GameObject tab = EngineLoop.NewPrefab("MailCategory");
		tab.AddComponent<UIToggle>();
		WebScene.Add<UILabel>(tab, "Sprite_Background/Label");
		WebScene.Add<UILabel>(tab, "Sprite_Checked/Label");
		WebScene.Child(tab, "Sprite_Checked/Sprite_V");
		WebScene.Child(tab, "Sprite_New");

		GameObject row = EngineLoop.NewPrefab("MailItem");
		WebScene.Add<UISprite>(row, "Sprite_Icon");
		WebScene.Child(row, "Sprite_Icon/Sprite_Background");
		WebScene.Add<UISprite>(row, "Sprite_Grade");
		WebScene.Add<UILabel>(row, "Label_Description");
		WebScene.Add<UILabel>(row, "Label_RemainTime_Title");
		WebScene.Add<UILabel>(row, "Label_RemainTime_Value");
		WebScene.Add<UILabel>(row, "Button_Receive/Label_Receive");

		GameObject panel = new GameObject("MailPanel");
		panel.SetActive(false);
		WebScene.Add<UILabel>(panel, "Group_Background/Label_Description");
		WebScene.Add<UISprite>(panel, "Group_Background/Sprite_Background");
		WebScene.Add<UILabel>(panel, "Group_Background/Button_RecevieAll/Label_Receive");
		WebScene.Add<UIGrid>(panel, "Group_Item/Grid_Tab");
		WebScene.Add<UIGrid>(panel, "Group_Item/Grid_Item").gameObject.AddComponent<UIScrollView>();
		MailPanel mail = panel.AddComponent<MailPanel>();
		mail.mailCategoryPrefab = tab;
		mail.mailItemPrefab = row;
		GameObject lottery = WebScene.Child(panel, "LotteryResult");
		lottery.SetActive(false);
		mail.lotteryResultPanel = lottery.AddComponent<LotteryResultPanel>();
		panel.SetActive(true);
		return mail;
	}

	[Fact]
	public void MailIsListedAndReceivingItAddsTheGold()
	{
		RecvGlobalValue.g_kRecvUserData.iGold = 1000;
		MailPanel mail = OpenMailPanel();
		Func<MailItem[]> rows = () => mail.GetComponentsInChildren<MailItem>();
		Assert.True(EngineLoop.RunUntil(() => rows().Length == 1, 100));

		rows()[0].SendMessage("OnClickReceive");
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iGold != 1000, 100));
		EngineLoop.Step();
		Assert.Equal(1300, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.Empty(rows());
		Assert.Contains("[web] Packet_ReceivePost {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":77,\"CLASS\":1,\"POSTSEQS\":\"501\"}", m_log.ToString());
	}

	[Fact]
	public void MailClaimedAfterAFriendPointCapIsTakenOffTheList()
	{
		WebScene.Stop(m_server);
		m_server = WebScene.Start(m_log, "mailcap");
		RecvGlobalValue.g_kRecvUserData.iGold = 1000;
		MailPanel mail = OpenMailPanel();
		Func<MailItem[]> rows = () => mail.GetComponentsInChildren<MailItem>();
		Func<bool, MailItem> gold = isGold => rows().Single(r => r.transform.Find("Label_Description").GetComponent<UILabel>().text.Contains("300") == isGold);
		Assert.True(EngineLoop.RunUntil(() => rows().Length == 2, 100));

		// the friend points are over their cap: that mail stays
		gold(false).SendMessage("OnClickReceive");
		Assert.True(EngineLoop.RunUntil(() => m_log.ToString().Contains("\"POSTSEQS\":\"501\"}"), 100));
		EngineLoop.Run(10);
		Assert.Equal(2, rows().Length);

		gold(true).SendMessage("OnClickReceive");
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iGold != 1000, 100));
		EngineLoop.Step();
		Assert.Equal(1300, RecvGlobalValue.g_kRecvUserData.iGold);
		Assert.Single(rows());
	}

	bool ListMissions()
	{
		bool listed = false;
		CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(() => listed = true);
		return EngineLoop.RunUntil(() => listed, 300);
	}

	[Fact]
	public void MissionListAndRewardComeFromTheServer()
	{
		Assert.True(ListMissions());
		Assert.Equal(MissionState.GettingReward, RecvGlobalValue.g_dicMissionInputData[20101].missionState);
		Assert.Equal(1000, RecvGlobalValue.g_dicMissionInputData[20101].TypeCount);
		Assert.Equal(MissionState.BeforeMission, RecvGlobalValue.g_dicMissionInputData[20102].missionState);

		bool rewarded = false;
		CommonWebPacketProcess.kInst.Send_Packet_MissionComplete("20101", 0, () => rewarded = true);
		Assert.True(EngineLoop.RunUntil(() => rewarded && !DataLoadingIcon.instance.m_bShowIcon, 100));
		Assert.Equal(MissionState.Completion, RecvGlobalValue.g_dicMissionInputData[20101].missionState);
		Assert.Equal(MissionState.Doing, RecvGlobalValue.g_dicMissionInputData[20102].missionState);
		Assert.Contains("[web] Packet_MissionComplete {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":77,\"INDEX\":\"20101\"}", m_log.ToString());
	}

	// With g_bEncoding the body goes as Comp and the reply comes back encrypted: the server can
	// only read it, and the client only parse the reply, if both sides of the cipher work.
	[Fact]
	public void EncodedPacketsTravelAsCompBothWays()
	{
		RecvGlobalValue.g_bEncoding = true;
		Assert.True(ListMissions());
		Assert.Equal(1000, RecvGlobalValue.g_dicMissionInputData[20101].TypeCount);
		Assert.Contains("[web] Packet_MissionSelect {\"USERKEY\":1001,\"USERDB\":1}", m_log.ToString());
	}

	[Fact]
	public void ErrorResultShowsTheErrorAndOkReturnsToTheFirstScene()
	{
		// No reply file for Packet_MissionUpdate: the server answers {"result":-1}.
		CommonWebPacketProcess.kInst.Send_Packet_MissionUpdate(20102, 1);
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 100));
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_UNKNOWN_ERROR), WebScene.MessageBox().MessageLabel.text);

		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "SceneLoading", 50));
	}

	[Fact]
	public void UnreachableServerAsksToRetryAndYesSendsAgain()
	{
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		GlobalVersionDefine.GameServerDomainCDN = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
		closed.Stop();
		WebPacketModule.g_nWaitTime = 0.2f;	// the CDN info's wait before the retry question (5 s by default)

		bool listed = false;
		CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(() => listed = true);
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 600));
		Assert.Equal(GameUtil.GetLineFeed(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE15)), WebScene.MessageBox().MessageLabel.text);
		Assert.False(listed);

		GlobalVersionDefine.GameServerDomainCDN = m_server.Url;
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => listed, 300));
		Assert.Equal(1000, RecvGlobalValue.g_dicMissionInputData[20101].TypeCount);
	}
}
