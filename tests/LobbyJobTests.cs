using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The lobby's jobs from the lobby's start (SceneMain_2D, TestEnv.EnterLobby): its pop-ups and panels, the top
// menu's options, and the forced tutorial of a first visit.
public class LobbyJobTests : IDisposable
{
	readonly StringWriter m_log = new StringWriter();
	GameServer.Server m_server;

	public void Dispose()
	{
		Resources.Register(BuildInfo.Path, null);
		m_server?.Dispose();
	}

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
		GameObject heroPanel = null;
		m_server = TestEnv.EnterLobby(m_log, () =>
		{
			(TopMenuPanel.instance ?? ((GameObject)Resources.Load("Prefeb/TopUI/TopMenuRoot")).GetComponent<TopMenuPanel>()).m_objAttendCheckPrefab = AttendancePrefab();
			SceneMain.instance.heroStatusPanelPrefab = (heroPanel = EngineLoop.NewPrefab("HeroStatusPanel")).transform;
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
		// menu asks the server at once and counts down to the next refill from the server's time.
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iLifeCount == 4, 300));
		EngineLoop.Step();
		UILabel life = Find(TopMenuPanel.instance, "Group_Life/Label").GetComponent<UILabel>();
		Assert.StartsWith("4/5 4:", life.text);
		int asked = lifeRequests();
		Assert.True(asked > 0);
		for (int second = 0; second < 280; second++)
			EngineLoop.Step(1f);
		Assert.Equal(asked, lifeRequests());
		Assert.StartsWith("4/5 0:", life.text);
		for (int second = 0; second < 30; second++)
			EngineLoop.Step(1f);
		Assert.True(EngineLoop.RunUntil(() => lifeRequests() > asked, 300));

		// A lobby button's panel: its prefab instantiated once, though tapped twice.
		SceneMain.OpenPanel(PanelType.HeroStatus);
		SceneMain.OpenPanel(PanelType.HeroStatus);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("HeroStatusPanel(Clone)") != null, 300));
		EngineLoop.Run(10);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "HeroStatusPanel(Clone)");
		Assert.Single(Log.Split('\n'), line => line.StartsWith("[web] Packet_CharInfo"));
	}
}
