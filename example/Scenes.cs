// The start scenes' objects, as the engine would load them from the scene files: the start classes on GameObjects and the fields they read.
using System;
using UnityEngine;

public static class StartScenes
{
	public static void Register()
	{
		Application.RegisterSceneBuilder("SceneLogo", BuildLogo);
		Application.RegisterSceneBuilder("SceneLoading", BuildLoading);
		RegisterMessageBox();
	}

	// The message box prefab of the build's Resources (DynamicUIManager: the patch question, login errors, the nickname confirmation).
	public static void RegisterMessageBox()
	{
		GameObject box = EngineLoop.NewPrefab("GlobalMessageBox");
		box.AddComponent<UIPanel>();
		GlobalMessageBox message = box.AddComponent<GlobalMessageBox>();
		message.MessageLabel = Child<UILabel>(box, "Message");
		message.OkButton = Child<Transform>(box, "ButtonOK").gameObject;
		message.OK_Button_Label = Child<UILabel>(message.OkButton, "Label");
		message.NoButton = Child<Transform>(box, "ButtonNO").gameObject;
		message.NO_ButtonLabel = Child<UILabel>(message.NoButton, "Label");
		Resources.Register("LocalWidget/GlobalMessageBox", box);
	}

	// The logo and the objects that live on through every scene.
	static void BuildLogo()
	{
		GameObject framework = Root("GameFramework", typeof(GameFramework), typeof(ServiceManager), typeof(WebPacketModule), typeof(CommonWebPacketProcess), typeof(SoundManager));

		GameObject logo = Root("CJLogo");
		CJLogo cj = logo.AddComponent<CJLogo>();
		cj.m_fTotalRatio = 4f;
		cj.m_kBack = Child<UISprite>(logo, "Back");
		cj.m_kBI = Child<UISprite>(logo, "BI");
		cj.m_kBIAnimation = cj.m_kBI.gameObject.AddComponent<UISpriteAnimation>();
		cj.m_kBlackSprite = Child<UISprite>(logo, "Black");

		framework.SetActive(true);
		logo.SetActive(true);
	}

	// The patch check, the login buttons and the table loading.
	static void BuildLoading()
	{
		GameObject ui = Root("LoadingSceneManager");
		LoadingSceneManager manager = ui.AddComponent<LoadingSceneManager>();
		manager.KakaoLogin = Child<KakaoLogin>(ui, "FenretoLogin");
		manager.FenretoLogin = manager.KakaoLogin.gameObject;
		manager.GuestLoginButton = Child<GuestLogin>(ui, "GuestLogin").gameObject;
		manager.NameInput = Child<InGameNameInput>(ui, "NameInput").gameObject;
		manager.NameInput.AddComponent<UIInput>();
		manager.backSprite = Child<UISprite>(ui, "BackSprite").gameObject;
		Child<MessageboxRoot>(ui, "AnchorCenter");

		GameObject loading = Root("LoadingCharSelectScene", typeof(UISprite));
		LoadingCharSelectScene scene = loading.AddComponent<LoadingCharSelectScene>();
		scene.touchLabel = Child<UILabel>(loading, "TouchLabel");
		scene.loadingGaugeObject = Child<LoadingGauge>(loading, "LoadingGauge").gameObject;
		Child<UISprite>(scene.loadingGaugeObject, "Bar");
		Child<UILabel>(scene.loadingGaugeObject, "Label");
		scene.titleFX = Child<Transform>(loading, "TitleFX").gameObject;

		ui.SetActive(true);
		loading.SetActive(true);
	}

	// Built inactive, so Awake runs once the fields are set, as on a scene load.
	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}
}
