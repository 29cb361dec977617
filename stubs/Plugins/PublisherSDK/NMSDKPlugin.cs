// Stands in for the publisher SDK's game-side plug-in (NMSDKPlugin, FenretoLocalUser, GoldenStringKey): a guest with no channel connected; the player id it hands out is kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NMSDKPlugin
{
	public static readonly NMSDKPlugin instance = new NMSDKPlugin();

	// Android's "reconnect required" activity result, as the achievement and leaderboard screens answer it.
	public const int RESULT_RECONNECT_REQUIRED = 10001;

	public enum ChannelingModeIOS { ConnectToChannel }
	public ChannelingModeIOS channelingModeIOS = ChannelingModeIOS.ConnectToChannel;

	const string KEY_PID = "NMSDKPlugin.PID", KEY_SAVED_PID = "NMSDKPlugin.SavedPID";

	static void Log(string what) { Debug.Log("[NMSDKPlugin] " + what); }

	/// <summary>The guest's player id, made once and kept in PlayerPrefs until ResetSession.</summary>
	public string GetPID()
	{
		if (!PlayerPrefs.HasKey(KEY_PID)) PlayerPrefs.SetString(KEY_PID, Guid.NewGuid().ToString("N").ToUpper());
		return PlayerPrefs.GetString(KEY_PID);
	}

	/// <summary>No channel is ever connected, so there is no channel id.</summary>
	public string GetCID(NMChannel channel) { return null; }

	// A store build runs in the "real" zone (not "dev"); the guest has picked no region (CDNcountry.None).
	public string GetSDKZone() { return "real"; }
	public int GetRegionEnum() { return 0; }
	public bool IsDevZone() { return GetSDKZone() == "dev"; }
	public string GetSDKGameCode() { return NMConfiguration.GetGameCode(); }

	// The game keeps the player id whose terms were accepted; a new id (after ResetSession) must accept them again.
	public void SavePIDInPlayerPrefs() { PlayerPrefs.SetString(KEY_SAVED_PID, GetPID()); }
	public bool samePIDInPlayerPrefs() { return PlayerPrefs.GetString(KEY_SAVED_PID) == GetPID(); }
	public void CheckingSavePIDInPlayerPrefs() { if (!samePIDInPlayerPrefs()) PlayerPrefs.DeleteKey(KEY_SAVED_PID); }

	/// <summary>The SDK's own terms view is never shown here.</summary>
	public bool IsShowedPolicyView() { return false; }

	/// <summary>Signs the guest out: the next GetPID makes a new player id.</summary>
	public void ResetSession() { PlayerPrefs.DeleteKey(KEY_PID); Log("ResetSession"); }

	// Channel connections have no provider here: each one answers failure.
	public void OnConnectChannel(NMResult result, string channelId) { Log("OnConnectChannel " + result); }
	void Connect(NMChannel channel) { NMSession.GetInstance().ConnectToChannel(channel, OnConnectChannel); }
	public void ConnectionAccount(bool login) { Log("ConnectionAccount: the guest account stays signed in"); }
	public void ConnectionGooglePlus(bool login) { Connect(NMChannel.GooglePlus); }
	public void ConnectionFaceBook(bool login) { Connect(NMChannel.Facebook); }
	public void ConnectionAppleGameCenter(bool login) { Connect(NMChannel.AppleGameCenter); }
	public void ConnectToAppleGameCenter() { Connect(NMChannel.AppleGameCenter); }
	public void ConnectionEveryFenreto(bool login) { Connect(NMChannel.EveryFenreto); }
	public void DisconnectFromChannelGooglePlus() { Log("DisconnectFromChannelGooglePlus: not connected"); }
	public void updateChannelingInfoToServer(bool login) { Log("updateChannelingInfoToServer: no channel connected"); }
	public void OptionType_LoadChannel() { Log("OptionType_LoadChannel: no channel connected"); }
	public void OptionType_Cancel() { Log("OptionType_Cancel"); }

	/// <summary>A guest has no channel friends: the lists are emptied and the callback runs.</summary>
	public void ChannelFriendsData(Action callback)
	{
		KakaoFriends.Instance.clearFriends();
		if (callback != null) callback();
	}

	public void ChannelFriendsInvite() { Log("ChannelFriendsInvite: no channel connected"); }

	// Logs, pushes and the SDK's views go nowhere; they are written to the log.
	public void SendGameLog(int category, int code, bool immediately, Dictionary<string, object> values) { Log("SendGameLog " + category + "/" + code + " (" + values.Count + " values)"); }
	public void SendPushNotification(string message, string channelUserId) { Log("SendPushNotification to " + channelUserId + ": " + message); }
	public void SetLocalNotification(string id, string message, int seconds) { Log("SetLocalNotification " + id + " in " + seconds + "s: " + message); }
	public void SetUseNoticeGameNightPushNotification() { Log("SetUseNoticeGameNightPushNotification"); }
	public void ShowCustomerSupportView() { Log("ShowCustomerSupportView"); }
	public void ShowBeginnerGuideView() { Log("ShowBeginnerGuideView"); }
	public void ShowGamePolicyView() { Log("ShowGamePolicyView"); }
	public void ShowPrivacyPolicy() { Log("ShowPrivacyPolicy"); }
	public void ShowGameReviewView() { Log("ShowGameReviewView"); }
}

/// <summary>The signed-in channel user: a guest, whose message setting is not blocked.</summary>
public class FenretoLocalUser
{
	public static readonly FenretoLocalUser Instance = new FenretoLocalUser();
	public string messageBlocked = "false";
}

public static class GoldenStringKey
{
	public const string guest_token = "guest_token";
	public const string token = "token";
}
