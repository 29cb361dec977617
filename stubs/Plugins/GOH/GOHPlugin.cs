// Stands in for the GOH platform plug-in (GOHPlugin, GOHParam, GOHStringKey, RequestPermissionCode/Result): no achievements, leaderboards or permission dialogs; requests are written to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum RequestPermissionCode { GET_ACCOUNTS, READ_PHONE_STATE, RECEIVE_SMS }
public enum RequestPermissionResult { Success, DetailNotice, Fail }

// Keys of the JSON that the plug-in's callbacks carry.
public static class GOHStringKey
{
	public const string keyAction = "action";
	public const string keyResult = "result";
	public const string requestCode = "requestCode";
	public const string resultCode = "resultCode";
}

public class GOHParam
{
	public Action<SimpleJSON.JSONNode> resultCallback_;
}

public class GOHPlugin
{
	// Pending requests by the game's action enum; this plug-in sends none, so nothing is ever pending.
	public static readonly Dictionary<Enum, GOHParam> gohParams = new Dictionary<Enum, GOHParam>();

	static void Log(string what) { Debug.Log("[GOHPlugin] " + what); }

	public static void InitPlugin() { Log("InitPlugin"); }

	public void FeaturedReportScore(Enum leaderboard, long score) { Log("FeaturedReportScore " + leaderboard + " " + score); }
	public void FeaturedShowAchievement() { Log("FeaturedShowAchievement"); }
	public void FeaturedShowLeaderBoardAll() { Log("FeaturedShowLeaderBoardAll"); }
	public void checkSendingFreaturedByMissionData(object missionData) { Log("checkSendingFreaturedByMissionData"); }
	public void RequestPermission(RequestPermissionCode code, bool detailNotice) { Log("RequestPermission " + code); }
}
