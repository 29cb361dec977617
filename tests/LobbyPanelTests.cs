using System;
using System.Linq;
using NetmarbleS.IAP;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs run from the panels the lobby opens:
/// the period missions and a quest with their rewards, the help balloon, the VIP level-up a shop purchase brings.
/// </summary>
public class LobbyPanelTests : ClientTest
{
	public override void Dispose()
	{
		WebScene.Stop(m_server);
	}

	void Start(string replies)
	{
		m_server = WebScene.Start(m_log, replies);
		// the scene's message box root (MessageboxRoot on the center anchor) and the top notice
		WebScene.Child(new GameObject("UI Root"), "AnchorCenter").AddComponent<MessageboxRoot>();
		GameObject notice = new GameObject("GlobalMessageTopView");
		WebScene.Add<UILabel>(notice, "Panel/Label");
		foreach (Type type in new[] { typeof(UIPanel), typeof(TweenAlpha), typeof(TweenScale) })
			WebScene.Child(notice, "Panel").AddComponent(type);
		notice.AddComponent<GlobalMessageTopView>();
		RegisterBalloon();
		new GameObject("SoundManager").AddComponent<SoundManager>();
		RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.Mission);
	}

	// The help balloon prefab of the build's Resources, with the two-button layout the panels use.
	internal static void RegisterBalloon()
	{
		GameObject balloon = EngineLoop.NewPrefab("GlobalMessageBallon");
		GlobalMessageBallon b = balloon.AddComponent<GlobalMessageBallon>();
		b.alphaPanel = balloon.AddComponent<UIPanel>();
		b.CenterBallon = b.CenterBallonMsgSize = b.CenterBallonTwoBtn = b.CenterBallonTwoBtnIcon = WebScene.Child(balloon, "Center");
		b.CenterBallonTwoBtnPivotMsg = WebScene.Child(balloon, "TwoBtnPivotMsg");
		b.CenterBallonTwoBtnPivotMsg.SetActive(false);
		foreach (string label in new[] { "Message", "Button/Left/UILabel", "Button/Right/UILabel" })
			WebScene.Add<UILabel>(b.CenterBallonTwoBtnPivotMsg, label);
		Resources.Register("LocalWidget/GlobalMessageBallon", balloon);
	}

	// The period mission panel as its prefab holds it: a toggle per tab, the list and its item prefab.
	static MissionPanel OpenMissionPanel()
	{
		GameObject item = EngineLoop.NewPrefab("MissionItem");
		foreach (string label in new[] { "Group_Description/Label_Title", "Group_Description/Label_Description", "Group_Reward/Group_RewardInfo/Label",
			"Group_Reward/Button_GetReward/Label_Active", "Group_Reward/Button_GetReward/Label_Inactive", "Group_Description/Slider_MissionProc/Label_Progress" })
			WebScene.Add<UILabel>(item, label);
		WebScene.Add<UISprite>(item, "Group_Icon/Sprite_Icon");
		WebScene.Add<UISprite>(item, "Group_Reward/Group_RewardInfo/Sprite_Icon");
		WebScene.Add<UIButton>(item, "Group_Reward/Button_GetReward");
		WebScene.Add<UISlider>(item, "Group_Description/Slider_MissionProc");
		item.AddComponent<MissionItem>();

		GameObject panel = new GameObject("MissionPanel");
		panel.SetActive(false);
		for (MissionData.MissionPeriodCategory tab = MissionData.MissionPeriodCategory.None; tab < MissionData.MissionPeriodCategory.Max; ++tab)
		{
			WebScene.Add<UIToggle>(panel, "Group_Tab/" + (int)tab);
			WebScene.Add<UISprite>(panel, "Group_Tab/" + (int)tab + "/Sprite_New");
		}
		WebScene.Add<UIButton>(panel, "Button_GetAllReward");
		MissionPanel missions = panel.AddComponent<MissionPanel>();
		missions.MissionItem = item;
		missions.Item_List = WebScene.Add<UIPanel>(panel, "Item_List").transform;
		missions.Item_List.gameObject.AddComponent<UIScrollView>();
		missions.Grid = WebScene.Add<UIGrid>(missions.Item_List.gameObject, "Grid");
		panel.SetActive(true);
		return missions;
	}

	// The quest panel as its prefab holds it: the first quest's place and the quest item prefab with its groups.
	static MissionQuestPanel OpenQuestPanel()
	{
		GameObject item = EngineLoop.NewPrefab("MissionQuestItem");
		WebScene.Add<UISlider>(item, "Group_MissionProc/Slider_Progress");
		WebScene.Add<UIButton>(item, "Group_MissionProc/Button_GetReward");
		foreach (string group in new[] { "Group_Complete", "Group_NotOpen" })
			WebScene.Child(item, group);
		item.AddComponent<MissionQuestItem>();

		GameObject panel = new GameObject("MissionQuestPanel");
		panel.SetActive(false);
		WebScene.Child(panel, "Group_ItemPosition/1");
		MissionQuestPanel quests = panel.AddComponent<MissionQuestPanel>();
		quests.m_transMissionItemPrefab = item.transform;
		panel.SetActive(true);
		return quests;
	}

	static MissionItem[] Items(MissionPanel panel)
	{
		return panel.Grid.GetComponentsInChildren<MissionItem>();
	}

	// Collecting two daily rewards counts the daily clears, lists the missions again and tells the
	// player; a second press while the reward is on its way only says to wait. A quest's reward then
	// tells of the quests.
	[Fact]
	public void DailyAndQuestRewards_AreCollectedAndTheListRefreshes()
	{
		Start("missions");
		RecvGlobalValue.g_bNeedMissionSelect = true;
		MissionPanel panel = OpenMissionPanel();
		Assert.True(EngineLoop.RunUntil(() => Items(panel).Length == 2, 300));
		Assert.All(Items(panel), i => Assert.Equal(MissionState.GettingReward, i.Mission_Data.missionState));

		panel.SendMessage("OnButtonGetAllReward");
		panel.SendMessage("OnButtonGetAllReward");
		Assert.Equal(StringManager.GetGameMessage(eGameMessage.MESSAGE_PACKET_LOADING), WebScene.MessageBox().MessageLabel.text);
		Assert.True(EngineLoop.RunUntil(() => m_log.ToString().Split("[web] Packet_MissionSelect").Length == 3 && !RecvGlobalValue.g_bPacketLoad, 300));
		EngineLoop.Run(5);

		Assert.Single(m_log.ToString().Split('\n'), l => l.StartsWith("[web] Packet_MissionComplete {") && l.Contains("\"INDEX\":\"10101,10102\""));
		Assert.All(Items(panel), i => Assert.Equal(MissionState.Completion, i.Mission_Data.missionState));
		Func<eUIString, string> notice = title => GameUtil.GetLineFeed(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_MISSION_COMPLETE_GET_REWARD), StringManager.GetUIString(title)));
		Assert.Equal(notice(eUIString.UISTRING_TITLE6), GlobalMessageTopView.Instance.GetComponentInChildren<UILabel>().text);

		// The period panel closed, the first quest's reward from the quest panel: the notice names the quests.
		UnityEngine.Object.Destroy(panel.gameObject);
		MissionQuestItem quest = OpenQuestPanel().GetComponentInChildren<MissionQuestItem>();
		EngineLoop.Step();
		quest.SendMessage("OnButtonGetReward");
		Assert.True(EngineLoop.RunUntil(() => m_log.ToString().Split("[web] Packet_MissionSelect").Length == 4 && !RecvGlobalValue.g_bPacketLoad, 300));
		Assert.Contains("[web] Packet_MissionComplete {\"USERKEY\":1001,\"USERDB\":1,\"SESSION\":77,\"INDEX\":\"30101\"}", m_log.ToString());
		Assert.Equal(notice(eUIString.UISTRING_TITLE_NAME19), GlobalMessageTopView.Instance.GetComponentInChildren<UILabel>().text);
	}

	// The help button shows its balloon under the message box root; the left button closes it.
	[Fact]
	public void HelpBalloon_ShowsAndCloses()
	{
		Start("missions");
		MissionPanel panel = OpenMissionPanel();
		EngineLoop.Step();

		panel.SendMessage("OnButtonHelp");
		GlobalMessageBallon balloon = MessageboxRoot.instance.GetComponentInChildren<GlobalMessageBallon>();
		Assert.NotNull(balloon);
		Assert.Equal(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_MISSION_PERIOD), balloon.CenterBallonTwoBtnPivotMsg.GetComponentsInChildren<UILabel>()[0].text);
		Assert.True(balloon.CenterBallonTwoBtnPivotMsg.activeSelf);

		balloon.SendMessage("OnClickLeft");
		EngineLoop.Step();
		Assert.Null(MessageboxRoot.instance.GetComponentInChildren<GlobalMessageBallon>());
	}

	// Two paid gem packs in the shop from the lobby: the first one's points reach VIP grade 2, so the level-up panel
	// shows 0 and 2, the top bar takes grade 2's mark and the panel closes; the second one's points stay in grade 2: no panel.
	[Fact]
	public void VipLevelUp_FromAPurchaseIsShownAndTaken()
	{
		m_server = TestEnv.EnterLobby(m_log, "mends/vip", "shop");
		WebScene.RegisterUiPrefabs();
		GameObject prefab = EngineLoop.NewPrefab("Panel_VipLevelUp");
		VipLevelUp vip = prefab.AddComponent<VipLevelUp>();
		vip.LNumberLabel = WebScene.Add<UILabel>(prefab, "Label_Now");
		vip.RNumberLabel = WebScene.Add<UILabel>(prefab, "Label_Next");
		Resources.Register("LocalWidget/Panel_VipLevelUp", prefab);
		Application.RegisterSceneBuilder(SceneShop.sceneName, ShopPvpJobTests.BuildShop);
		SceneMain.instance.SendMessage("GotoShop");
		Assert.True(EngineLoop.RunUntil(() => SceneShop.instance != null && SceneShop.instance.transform.parent.Find("Group_Normal/Grid_Item").childCount > 0, 600));
		Transform shop = SceneShop.instance.transform.parent;
		shop.Find("Panel_Shop/Group_Item/Grid_Tab").GetComponentsInChildren<ShopCategory>()[3].SendMessage("OnClickCategory");
		ShopItem gems = shop.Find("Group_Normal/Grid_Item").GetComponentsInChildren<ShopItem>().First();
		Func<VipLevelUp> panel = () => MessageboxRoot.instance.GetComponentInChildren<VipLevelUp>();
		Action<int> buy = juwel =>
		{
			IAP.PayNextPurchase("juwel_600");
			gems.SendMessage("OnClickBuy");
			WebScene.MessageBox().SendMessage("OnNoButton");	// as a guest
			Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iJuwel == juwel, 300));
		};

		buy(610);
		Assert.Equal(new[] { "0", "2" }, new[] { panel().LNumberLabel.text, panel().RNumberLabel.text });
		Assert.Equal(2, RecvGlobalValue.g_iVipGrade);
		Assert.Equal(new[] { false, true, false }, TopMenuPanel.instance.VipLevel.Take(3).Select(mark => mark.activeSelf));
		panel().SendMessage("OnClickClose");
		WebScene.MessageBox().SendMessage("OnOkButton");
		EngineLoop.Step();
		Assert.Null(panel());

		buy(1210);
		Assert.Equal(1200, RecvGlobalValue.g_iVipPoint);
		Assert.Null(panel());
	}
}
