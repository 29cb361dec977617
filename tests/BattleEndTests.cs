using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// How a battle ends: the PvP and wave ends reported to the server and shown on the result report
/// with its answer, the boss caution and banner of a stage's final area, and the novice guide of a
/// failed stage. The battle set-up is BattleTests'.
/// </summary>
public class BattleEndTests : IDisposable
{
	readonly StringWriter m_log = new LockedLog();
	GameServer.Server m_server;

	public BattleEndTests()
	{
		TestEnv.ResetEngine();
		RecvGlobalValue.g_strUserNickName = "Ann";
		RecvGlobalValue.g_tutorial_flag = 1L << (int)TutorialType.PVPResult;	// the PvP result's tutorial was seen
	}

	public void Dispose()
	{
		m_server.Dispose();
	}

	void Serve(string replies)
	{
		m_server = TestEnv.StartServer(Path.Combine(TestEnv.Root, "tests/data/battle", replies), 1, m_log);
	}

	// The result report as GameManager instantiates it: the groups that slide in, and the PvP and
	// wave reward panels with their record labels, reward grid and reward item.
	internal static GameObject ResultReport()
	{
		GameObject report = EngineLoop.NewPrefab("GameResultReport");
		foreach (string group in new[] { "Group_Report", "Group_Reward", "Group_Title" })
			WebScene.Add<TweenPosition>(report, group);
		report.AddComponent<GameResultReport>().m_transSortBasis = WebScene.Child(report, "Group_Title/Label_Contribution").transform;

		GameObject item = EngineLoop.NewPrefab("RewardItem");
		foreach (string label in new[] { "UILabel_Name", "UILabel_Title" })
			WebScene.Add<UILabel>(item, label);
		foreach (string sprite in new[] { "UISprite", "Sprite_Grade" })
			WebScene.Add<UISprite>(item, sprite);

		foreach (string panel in new[] { "PVP_Reward", "Wave_Reward" })
		{
			GameObject reward = WebScene.Child(report, "Group_Reward/" + panel);
			WebScene.Add<UIGrid>(reward, "Group_Reward/Grid_Reward");
			foreach (string label in new[] { "Label_PVPResult", "Label_RankPoint", "Label_StraightVictories", "Label_LastStage", "Label_ReviveCount" })
				WebScene.Add<UILabel>(reward, "Group_Record/" + label);
			reward.SetActive(false);
		}
		WebScene.Child(report, "Group_Reward/PVP_Reward").AddComponent<GameResultReportPVP>().rewardItem = item;
		WebScene.Child(report, "Group_Reward/Wave_Reward").AddComponent<GameResultReportWave>().rewardItem = item;
		return report;
	}

	static string RewardLabel(Component panel)
	{
		return panel.GetComponentInChildren<UIGrid>().transform.GetChild(0).Find("UILabel_Name").GetComponent<UILabel>().text;
	}

	static string Label(Component panel, string path)
	{
		return panel.transform.Find(path).GetComponent<UILabel>().text;
	}

	// The battle scene's guide: the guide girl, her message, the continue groups and the tutorial pointer.
	internal static GameResultGuide Guide()
	{
		GameObject root = new GameObject("Guide_Result");
		root.SetActive(false);
		GameResultGuide guide = WebScene.Guide(root);
		root.SetActive(true);
		GameManager.instance.m_guide = root;
		return guide;
	}

	[Fact]
	public void APvpWinIsReportedWithItsPlayKeyAndTheResultShowsTheServersRatingStreakAndFriendPoints()
	{
		Serve("pvp");
		GameManager game = BattleTests.StartBattle(eGAMEMODE.PVP);
		game.resultReportPrefab = ResultReport();
		RecvGlobalValue.GenerateAIPlayerFromRecvData(0, BattleTests.KNIGHT, new Dictionary<long, RecvItemData>(), new Dictionary<long, RecvNpcData>
		{
			{ 1, new RecvNpcData { iResID = BattleTests.GOBLIN, iLevel = 1 } },
			{ 2, new RecvNpcData { iResID = BattleTests.SOLDIER, iLevel = 1 } },
		}, "Rival");
		RecvGlobalValue.g_lPlayKey = 7001;
		RecvGlobalValue.g_iPVPPlayBeforeRating = 1000;
		RecvGlobalValue.g_kRecvUserData.iFriendPoint = 40;
		Assert.True(EngineLoop.RunUntil(() => GameManager.g_bGameStart, 60));
		Assert.Equal("Rival", game.boss.nickName);

		// The rival's hero falls and takes his troops with him: the match is won. The player's own
		// hero falling afterwards is no second end.
		game.boss.Die(null);
		EngineLoop.Run(5);
		game.player.Die(null);
		Assert.True(EngineLoop.RunUntil(() => GameResultReportPVP.instance != null, 300));
		Assert.True(RecvGlobalValue.g_bIsVictory);
		Assert.Single(Regex.Matches(m_log.ToString(), "Packet_EndDungeon "));
		Assert.Matches("Packet_EndDungeon .*\"PLAYKEY\":7001,\"STAGE\":1,\"GIVEUP\":0}", m_log.ToString());

		// The reply's rating 1015, streak 3 and friend points 60 (20 won).
		GameResultReportPVP report = GameResultReportPVP.instance;
		Assert.Equal("1000(+15)", Label(report, "Group_Record/Label_RankPoint"));
		Assert.Equal("3 wins in a row", Label(report, "Group_Record/Label_StraightVictories"));
		Assert.Equal("20", RewardLabel(report));
		Assert.Equal(60, RecvGlobalValue.g_kRecvUserData.iFriendPoint);
	}

	[Fact]
	public void AWaveRunFightsTheWavesInTurnReportsHowFarItWentAndTheResultShowsTheServersGold()
	{
		Serve("wave");
		// a run of two waves (test data in place of the shipped ten)
		Resources.Register("Table/Wave", new TextAsset("Wave", File.ReadAllBytes(Path.Combine(TestEnv.Root, "tests/data/battle/Wave.txt"))));
		GameManager game = BattleTests.StartBattle(eGAMEMODE.Wave);
		game.resultReportPrefab = ResultReport();
		GameObject marker = new GameObject(GameManager.ENEMY_POSITION);
		marker.transform.position = new Vector3(0f, 0f, 6f);
		marker.transform.rotation = Quaternion.LookRotation(-Vector3.forward);

		// Each wave's enemies come out after its title, the next once they fell.
		Assert.True(EngineLoop.RunUntil(() => game.WaveClearCount == 1, 1800));
		Assert.True(EngineLoop.RunUntil(() => game.IsWaitForNextWave == false && game.CurrentGroupEntityList.Count == 1, 120));
		Assert.Equal(BattleTests.GOBLIN, game.CurrentGroupEntityList[0].TableID);

		// The last wave's fall clears the run: both waves are reported, the reply's gold shown.
		Assert.True(EngineLoop.RunUntil(() => GameResultReport.Instance != null, 1800));
		Assert.True(game.m_bIsDungeonClear);
		Assert.Matches("Packet_EndDungeon {\"USERKEY\":\\d+,\"USERDB\":\\d+,\"SESSION\":\\d+,\"GIVEUP\":0,\"WAVE\":2}", m_log.ToString());
		Assert.Equal("240", RewardLabel(GameResultReport.Instance.GetComponentInChildren<GameResultReportWave>()));
		Assert.Equal(240, RecvGlobalValue.g_iGetGold);
	}

	[Fact]
	public void ABossComingOutInTheStagesFinalAreaIsAnnouncedByTheGuideAndTheBannerOnce()
	{
		Serve("replies");
		DummyEntity boss = BattleTests.StartDungeon(BattleTests.OGRE, "Stage_01", "EntityBoss");
		GameResultGuide guide = Guide();
		GameObject banner = EngineLoop.NewPrefab("Panel_BossAppear");
		WebScene.Add<UILabel>(banner, "Group_Sprite/Label");
		WebScene.Add<UILabel>(banner, "Group_Sprite/Label_BossAppear");
		banner.AddComponent<Panel_BossAppear>();
		banner.AddComponent<BossName>();
		GameManager.instance.bossAppearPrefab = banner;

		// Stage 1 has one area, so its boss comes out in the final area.
		Assert.True(EngineLoop.RunUntil(() => boss.entity != null && boss.entity.gameObject.activeSelf, 60));
		Assert.True(boss.entity.isBoss);
		string caution = guide.transform.Find("Group_Message/Group_NonRotationObject/Label").GetComponent<UILabel>().text;
		Assert.StartsWith("Ann, watch out!", caution);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Panel_BossAppear>());
		Assert.True(UnityEngine.Object.FindObjectOfType<Panel_BossAppear>().transform.Find("Group_Sprite").gameObject.activeSelf);

		// The area stays the final one when the group is brought out again: no second banner.
		GameManager.instance.IncreaseProgressStateCurrent();
		EngineLoop.Run(2);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Panel_BossAppear>());
	}

	// The guide slides in with the boss caution, keeps it up for its wait and then slides out.
	[Fact]
	public void TheBossCautionStaysUpForItsWaitAfterTheGuideSlidesIn()
	{
		Serve("replies");
		DummyEntity boss = BattleTests.StartDungeon(BattleTests.OGRE, "Stage_01", "EntityBoss");
		GameObject message = Guide().transform.Find("Group_Message").gameObject;
		Assert.True(EngineLoop.RunUntil(() => boss.entity != null && boss.entity.gameObject.activeSelf && message.activeSelf, 60));
		EngineLoop.Run(45);
		Assert.True(message.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => !message.activeSelf, 60));
	}

	[Fact]
	public void ANoviceWhoFailsAStageSeesTheNextNoviceGuideBeforeTheContinueOffer()
	{
		Serve("replies");
		WebScene.RegisterUiPrefabs();
		BattleTests.StartDungeon(BattleTests.OGRE);
		GameResultGuide guide = Guide();
		GameObject novice = EngineLoop.NewPrefab("NoviceGuidePanel");
		WebScene.Add<UITexture>(novice, "Texture_NoviceGuide");
		novice.AddComponent<NoviceGuidePanel>();
		GameManager.instance.noviceGuidePrefab = novice;
		RecvGlobalValue.g_babyUser_flag = 1;
		RecvGlobalValue.g_iNoviceGuideMaxCount = 2;

		// The ogre beats the hero: the second of the guides shows, and closing it tells the server
		// it was seen; the continue offer follows.
		Assert.True(EngineLoop.RunUntil(() => NoviceGuidePanel.instance != null, 2400));
		GameObject continueGroup = guide.transform.Find("Group_Continue").gameObject;
		Assert.False(continueGroup.activeSelf);
		NoviceGuidePanel.instance.SendMessage("OnButtonClose");
		Assert.True(EngineLoop.RunUntil(() => continueGroup.activeSelf, 300));
		Assert.Matches("Packet_OptionChange .*\"TYPE\":7,\"VALUE\":2}", m_log.ToString());
		Assert.Equal(2, RecvGlobalValue.g_babyUser_flag);
		Assert.Null(NoviceGuidePanel.instance);
	}
}
