// Stands in for the publisher SDK's session, channel, view, profile and editor-support types (NMSession, NMResult, NMChannel, NMUiView, NM*Profile, NMConfiguration, NMEditor*, NMUnity ...): no provider behind them, so channel connections fail and views close at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NMResult
{
	readonly string domain, message;
	readonly int code;

	public NMResult(string domain, int code, string message) { this.domain = domain; this.code = code; this.message = message; }
	public bool IsSuccess() { return code == 0; }
	public override string ToString() { return domain + " " + code + " " + message; }
}

public enum NMChannel { EveryFenreto, Facebook, GooglePlus, AppleGameCenter }

public class NMSession
{
	static readonly NMSession s_instance = new NMSession();

	public delegate void SignInDelegate(NMResult result, string playerId);
	public delegate void ConnectToChannelDelegate(NMResult result, string channelId);

	public static NMSession GetInstance() { return s_instance; }

	/// <summary>No channel provider is reachable: the callback gets a failure.</summary>
	public void ConnectToChannel(NMChannel channel, ConnectToChannelDelegate callback)
	{
		if (callback != null) callback(new NMResult("CHANNEL_DOMAIN", 65538, channel + " is not available"), null);
	}
}

public enum NMUiViewState { CLOSED, REWARDED }
public enum NMCustomerSupportPage { Guide }

/// <summary>The SDK's web views cannot open here; each one reports CLOSED at once.</summary>
public static class NMUiView
{
	public delegate void ShowViewDelegate(NMUiViewState state);

	static void Closed(string view, ShowViewDelegate callback)
	{
		Debug.Log("[NMUiView] " + view + " closed");
		if (callback != null) callback(NMUiViewState.CLOSED);
	}

	public static void ShowCouponView(ShowViewDelegate callback) { Closed("CouponView", callback); }
	public static void ShowNoticeView(int location, ShowViewDelegate callback) { Closed("NoticeView", callback); }
	public static void ShowPromotionView(int location, bool autoShow, ShowViewDelegate callback) { Closed("PromotionView", callback); }
	public static void ShowCustomerSupportView(NMCustomerSupportPage page, ShowViewDelegate callback) { Closed("CustomerSupportView", callback); }
}

public enum NMLanguage { Korean, English, Japanese, SimplifiedChinese, TraditionalChinese, Thai, Turkish }

public class NMFacebookProfile
{
	public string PlayerID { get; private set; }
	public string FacebookID { get; private set; }
	public string Name { get; private set; }
	public string ProfileImageURL { get; private set; }
	public NMFacebookProfile(string playerId, string facebookId, string name) { PlayerID = playerId; FacebookID = facebookId; Name = name; }
}

public class NMAppleGameCenterProfile
{
	public string PlayerID { get; private set; }
	public string AppleGameCenterID { get; private set; }
	public string Nickname { get; private set; }
	public NMAppleGameCenterProfile(string playerId, string appleGameCenterId, string nickname) { PlayerID = playerId; AppleGameCenterID = appleGameCenterId; Nickname = nickname; }
}

public class NMGooglePlusProfile
{
	public string PlayerID { get; private set; }
	public string GooglePlusID { get; private set; }
	public string Nickname { get; private set; }
	public string ProfileImageURL { get; private set; }
	public int Gender { get; private set; }

	public NMGooglePlusProfile(string playerId, string googlePlusId, string nickname, string profileImageUrl, int gender)
	{
		PlayerID = playerId; GooglePlusID = googlePlusId; Nickname = nickname; ProfileImageURL = profileImageUrl; Gender = gender;
	}
}

public enum NMCipherType { RC4_40, AES_128_CBC }

public class NMCipher
{
	public NMCipherType CipherType { get; private set; }
	public NMCipher(NMCipherType type, string secretKey, string initVector) { CipherType = type; }
}

/// <summary>The SDK's configuration: no game code or region mode is set, and the player id is not fixed.</summary>
public static class NMConfiguration
{
	public static string GetGameCode() { return string.Empty; }
	public static string GetRegionMode() { return string.Empty; }
	public static bool GetUseFixedPlayerID() { return false; }
}

public static class NMEditorConstants
{
	public const string KEY_PLAYER_ID = "NMEditor.PlayerId";
	public const string KEY_DEVICEKEY = "NMEditor.DeviceKey";
	public const string KEY_REGION = "NMEditor.Region";
	public const string KEY_GMC2_REGION = "NMEditor.Gmc2Region";
	public const string KEY_COUNTRYCODE = "NMEditor.CountryCode";
	public const string SIGN_IN = "/signIn";
}

/// <summary>The SDK's constants server: none is reachable, so initializing fails and the constants stay empty.</summary>
public class NMEditorGMC2ServiceManager
{
	public static readonly NMEditorGMC2ServiceManager Instance = new NMEditorGMC2ServiceManager();
	readonly Dictionary<string, string> constants = new Dictionary<string, string>();

	public void Initialize(Action<NMResult> callback)
	{
		if (callback != null) callback(new NMResult("GMC2_DOMAIN", 65538, "No constants server"));
	}

	public Dictionary<string, string> GetConstantDic() { return constants; }
}

public static class NMLog
{
	public static void Log(string message) { Debug.Log(message); }
}

public class NMUnity
{
	public static readonly NMUnity Instance = new NMUnity();
	NMUnityController controller;

	/// <summary>The object that runs the SDK's coroutines, made on first use and kept across scene loads.</summary>
	public NMUnityController Controller
	{
		get
		{
			if (controller == null)
			{
				GameObject go = new GameObject("NMUnityController");
				UnityEngine.Object.DontDestroyOnLoad(go);
				controller = go.AddComponent<NMUnityController>();
			}
			return controller;
		}
	}
}

public class NMUnityController : MonoBehaviour
{
	// Callers' handlers by the number they were registered under.
	public static readonly Dictionary<int, object> sHandlerMap = new Dictionary<int, object>();
}
