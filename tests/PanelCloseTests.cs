using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Closing panels after a lost stage, each from its own button: the friend list for a revive, the
/// continue panel (giving up ends the dungeon at the server), the game-over panel's way to the
/// dungeon list, and there the NPC screen.
/// </summary>
public class PanelCloseTests
{
	// The continue panel of the battle scene with the children GameResultGuide finds.
	static GameResultGuide BuildGuide()
	{
		GameObject guide = new GameObject("GameResultGuide");
		guide.SetActive(false);
		WebScene.Add<BoxCollider>(guide, "Guide");
		WebScene.Add<UITexture>(guide, "Guide/Sprite_Guide").mainTexture = new Texture2D();
		WebScene.Child(guide, "Guide/Sprite_TouchBlockInMoving");
		WebScene.Add<UISprite>(guide, "Group_Message/Sprite_MessageBackground");
		WebScene.Add<UILabel>(guide, "Group_Message/Group_NonRotationObject/Label");
		foreach (string group in new[] { "Group_Continue", "Group_ContinueWave" })
		{
			WebScene.Add<UILabel>(guide, group + "/Label_Note");
			WebScene.Child(guide, group + "/Group_Revive/Group_VIP");
		}
		WebScene.Child(guide, "Group_Notice");
		WebScene.Add<UILabel>(guide, "Group_ToNext/Label_Title");
		WebScene.Add<UILabel>(guide, "Group_ToNext/Label_Counter");
		foreach (string point in new[] { "Group_Effect", "FingerPoint", "Object_Finger", "Dummy" })
			WebScene.Child(guide, "Group_TutorialPoint/" + point);
		WebScene.Add<UIButtonMessage>(guide, "Group_TutorialPoint/Sprite_Dimmed");
		GameResultGuide component = guide.AddComponent<GameResultGuide>();
		guide.SetActive(true);
		return component;
	}

	// The NPC screen with its tabs and pages, and the title bar prefab it shows.
	static GameObject BuildNPCAdmin()
	{
		GameObject title = EngineLoop.NewPrefab("PanelTitle");
		title.AddComponent<PanelTitle>();
		Resources.Register("LocalWidget/PanelTitle", title);

		GameObject admin = new GameObject("NPCAdmin");
		admin.SetActive(false);
		for (NPCAdminCategory category = NPCAdminCategory.Upgrade; category < NPCAdminCategory.Count; category++)
		{
			WebScene.Add<UIToggle>(admin, "Group_Category/" + (int)category + "_Button_" + category);
			WebScene.Add<UILabel>(admin, "Group_Category/" + (int)category + "_Button_" + category + "/Background/Label");
			WebScene.Child(admin, "Group_Panel/" + (int)category + "_Panel_" + category);
		}
		WebScene.Child(admin, "Group_3DObject/Group_Event/Group_UpgradeEvent");
		admin.AddComponent<NPCAdmin>();
		admin.SetActive(true);
		return admin;
	}

	[Fact]
	public void EachPanelClosesByItsOwnClose()
	{
		TestEnv.ResetEngine();
		StringWriter log = new StringWriter();
		using GameServer.Server server = TestEnv.StartServer(Path.Combine(TestEnv.Root, "tests/data/battle/replies"), 1, log);
		GameFramework framework = new GameObject("GameFramework", typeof(GameFramework), typeof(ServiceManager), typeof(WebPacketModule), typeof(SoundManager)).GetComponent<GameFramework>();
		framework._VIPTable = new VIPTable("VIP");
		framework._StageTable = new StageTable("Stage");
		RecvGlobalValue.g_iStartDungeonTableID = 1;
		framework._StageTable.GetData(1, out RecvGlobalValue.g_kStartDungeonTable);
		Application.RegisterSceneBuilder("SceneEmpty", () => new GameObject("SceneEmpty").AddComponent<SceneEmpty>());

		// A dungeon stage was lost: the battle's manager (stopped) holds that, the continue panel comes up.
		GameManager.g_eGameMode = eGAMEMODE.Dungeon;
		GameResultGuide guide = BuildGuide();
		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.enabled = false;
		guide.GameResultAlam(false);
		EngineLoop.Run(10);
		GameObject continueGroup = guide.transform.Find("Group_Continue").gameObject;
		Assert.True(continueGroup.activeSelf);

		// Asking friends for a revive (logged in yesterday: the server counts today's) hides the
		// panel for their list; closing the list brings the panel back, listed once.
		RecvGlobalValue.g_tUserLoginTime = DateTime.Now.AddDays(-1);
		guide.SendMessage("reviveFriendHelp");
		RecvGlobalValue.g_tUserLoginTime = default(DateTime);
		EngineLoop.Run(20);
		Assert.False(continueGroup.activeSelf);
		ReviveListPanel reviveList = new GameObject("ReviveListPanel").AddComponent<ReviveListPanel>();
		reviveList.m_guide = guide.gameObject;
		reviveList.SendMessage("OnButtonClose");
		EngineLoop.Run(20);
		Assert.True(continueGroup.activeInHierarchy);
		Assert.Equal(new[] { guide.gameObject }, framework.prevPanelList);
		Assert.DoesNotContain("Packet_EndDungeon", log.ToString());

		// Giving up ends the dungeon at the server; a second press finds no panel and sends nothing.
		guide.SendMessage("OnButtonOut_FailMode");
		guide.SendMessage("OnButtonOut_FailMode");
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_bPacketLoad == false, 300));
		Assert.False(guide.gameObject.activeSelf);
		Assert.Empty(framework.prevPanelList);
		Assert.Single(log.ToString().Split('\n'), line => line.Contains("Packet_EndDungeon"));

		// The game-over panel's dungeon-list button goes there, though its own close goes there too.
		manager.m_guide = guide.gameObject;
		GameOverNextPanel gameOver = new GameObject("GameOverNextPanel").AddComponent<GameOverNextPanel>();
		GameObject button = new GameObject("Button_DungeonList");
		button.AddComponent<GameOverNextButton>().type = PanelType.DungeonList;
		gameOver.SendMessage("OnButtonClick", button);
		EngineLoop.Run(10);
		Assert.Equal("SceneDungeonList", Application.loadedLevelName);
		Assert.Empty(framework.prevPanelList);

		// There the NPC screen opened from a stage's info closes back to that info, which stays listed.
		framework._GlobalTable = new GlobalTable();
		framework._GlobalTable.Load("Global");
		GameObject stageInfo = new GameObject("UI_StageInfo");
		framework.Panel_add(stageInfo);
		NPCAdmin.reservCategory = NPCAdminCategory.Upgrade;
		NPCAdmin.nextPanel = PanelType.DungeonStageInfo;
		GameObject admin = BuildNPCAdmin();
		EngineLoop.Run(2);
		Assert.Equal(new[] { stageInfo, admin }, framework.prevPanelList);
		admin.SendMessage("OnButtonClose");
		EngineLoop.Run(1);
		Assert.True(admin == null);
		Assert.Equal(new[] { stageInfo }, framework.prevPanelList);
		Assert.Equal(PanelType.None, NPCAdmin.nextPanel);
		Assert.False(PanelTitle.instance.gameObject.activeSelf);
	}

	[Fact]
	public void ASecondTitleBarLeavesTheFirstInCharge()
	{
		TestEnv.ResetEngine();
		PanelTitle.instance = null;
		GameObject first = new GameObject("PanelTitle", typeof(PanelTitle));
		GameObject second = new GameObject("PanelTitle", typeof(PanelTitle));
		EngineLoop.Run(1);
		Assert.True(second == null);
		Assert.Same(first.GetComponent<PanelTitle>(), PanelTitle.instance);
		PanelTitle.HidePanelTitle();
		Assert.False(first.activeSelf);
	}
}
