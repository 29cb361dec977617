using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Scene flow and stage progress: scene changes (through the empty scene and the loading panel),
/// the open and cleared state of every stage, and leaving a dungeon.
/// </summary>
public partial class GameFramework
{
	const string EMPTY_SCENE = "SceneEmpty";
	const string LOADING_SCENE = "SceneLoading";
	const string DUNGEON_LIST_SCENE = "SceneDungeonList";

	public delegate void delegate_DungeonClose(JSONObject jsonObject);

	string m_strPrevSceneName = string.Empty;
	int m_iLevelLoadCount = 0;
	// The frame of the last scene change: the first one asked for in a frame is the one made.
	int m_iGotoSceneFrame = -1;
	List<StageInfo> m_listStageInfo = new List<StageInfo>();
	delegate_DungeonClose m_funcDungeonClose = null;

	#region Scene
	void OnLevelWasLoaded(int level)
	{
		++m_iLevelLoadCount;
		prevPanelList.RemoveAll(panel => panel == null);
	}

	public string GetCurrSceneName()
	{
		return Application.loadedLevelName;
	}

	public string GetPrevSceneName()
	{
		return m_strPrevSceneName;
	}

	/// <summary>
	/// Loads a scene. bLoadingPanel shows the loading panel until the scene is in (a scene that
	/// takes over the panel, like the lobby, finishes it itself). bEmptyScene goes through the empty
	/// scene first, so the old scene's objects are gone before the new one loads; the empty scene
	/// then calls this again for the target without either. A second call in the same frame is
	/// dropped, as a close that goes to a scene of its own after its caller chose one
	/// (GameOverNextPanel) would start a second empty scene that finds no target left.
	/// </summary>
	public void GotoScene(string sceneName, bool bLoadingPanel = true, bool bEmptyScene = true)
	{
		if (m_iGotoSceneFrame == Time.frameCount)
			return;
		m_iGotoSceneFrame = Time.frameCount;

		string strCurrScene = GetCurrSceneName();
		if (strCurrScene != EMPTY_SCENE && strCurrScene != sceneName)
			m_strPrevSceneName = strCurrScene;

		s.dbg(s.LogType.SceneLoad, "GotoScene : " + sceneName);

		if (bEmptyScene)
		{
			SceneEmpty.g_nMode = 1;
			SceneEmpty.g_strSceneName = sceneName;
			sceneName = EMPTY_SCENE;
		}

		StartCoroutine(LoadScene(sceneName, bLoadingPanel));
	}

	IEnumerator LoadScene(string sceneName, bool bLoadingPanel)
	{
		if (bLoadingPanel)
		{
			LoadingPanel.Show();
			yield return null;
		}

		bool bFinalScene = (sceneName != EMPTY_SCENE);

		// Patched scenes come from their bundle; a scene that is in none is in the build.
		int iLoadCount = m_iLevelLoadCount;
		if (GlobalVersionDefine.g_bIsUseSceneBundle && bFinalScene)
			yield return StartCoroutine(BundleManager.ASyncLoadSceneAssetBundleByFile(sceneName));

		if (m_iLevelLoadCount == iLoadCount)
		{
			AsyncOperation operation = Application.LoadLevelAsync(sceneName);
			while (operation.isDone == false)
			{
				if (bFinalScene && LoadingPanel.Controlled == false)
					LoadingPanel.SetProgress(operation.progress);

				yield return null;
			}
		}

		// One frame for the new scene's Start, which may take the panel over.
		yield return null;

		if (bFinalScene && LoadingPanel.Controlled == false)
			LoadingPanel.SetProgress(1f);
	}

	public void GotoPrevScene()
	{
		if (string.IsNullOrEmpty(m_strPrevSceneName))
			GotoScene(SceneMain.sceneName);
		else
			GotoScene(m_strPrevSceneName);
	}

	/// <summary>
	/// Back to the loading scene with the received data dropped, as after a language change or a
	/// session error; the login choice, the patch check and the tables (in the chosen language) run again there.
	/// </summary>
	public void GotoFirstScene()
	{
		prevPanelListClear();
		RecvGlobalValue.ClearAllRecvData();
		RecvGlobalValue.g_loginReady = false;
		LoadingCharSelectScene.m_bFirst = true;
		GotoScene(LOADING_SCENE, false, false);
	}

	/// <summary>
	/// The dungeon list, opening the party setup of the stage the caller chose.
	/// </summary>
	public void GotoDungeonScene()
	{
		GotoScene(DUNGEON_LIST_SCENE);
	}

	/// <summary>
	/// Starts the intro dungeon, the first normal stage played in intro mode.
	/// </summary>
	public void GotoIntroDungeon()
	{
		StageData introStage = null;
		foreach (StageData data in _StageTable.GetDataMap().Values)
		{
			if (data.dungeonType == DungeonType.Normal && (introStage == null || data.StageNo < introStage.StageNo))
				introStage = data;
		}

		if (introStage == null)
		{
			GotoScene(SceneMain.sceneName);
			return;
		}

		RecvGlobalValue.g_iStartDungeonTableID = (int)introStage.StageNo;
		GameManager.g_eGameMode = eGAMEMODE.Intro;
		GotoScene(introStage.SceneString, true, false);
	}

	/// <summary>
	/// After a dungeon result: the dungeon list, the shop, or the lobby with the given panel open.
	/// During a tutorial the lobby is always next.
	/// </summary>
	public void NextMainPanelfunc(PanelType ePanelType, bool bTutorial = false)
	{
		if (bTutorial == false && ePanelType == PanelType.DungeonList)
		{
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
			GotoScene(DUNGEON_LIST_SCENE);
			return;
		}

		if (bTutorial == false && ePanelType == PanelType.Shop)
		{
			GotoScene("SceneShop");
			return;
		}

		SceneMain.reservedPanel = ePanelType;
		checkReturnPanelType = ePanelType;
		GotoScene(SceneMain.sceneName);
	}
	#endregion

	#region Stage
	/// <summary>
	/// One entry per stage of the stage table; stageInfoUpdateOpen fills in the player's progress.
	/// </summary>
	void CreateStageInfoList()
	{
		m_listStageInfo.Clear();
		if (_StageTable == null)
			return;

		foreach (StageData data in _StageTable.GetDataMap().Values)
		{
			StageInfo info = new StageInfo();
			info.CategoryID = data.Category;
			info.TableID = (int)data.StageNo;
			info.dungeonType = data.dungeonType;
			m_listStageInfo.Add(info);
		}
	}

	public void StageInfoClear()
	{
		m_listStageInfo.Clear();
	}

	/// <summary>
	/// True when the stage list no longer matches the stage table, e.g. after the tables were
	/// loaded again.
	/// </summary>
	public bool invalidStageInfoList()
	{
		return _StageTable == null || m_listStageInfo.Count == 0 || m_listStageInfo.Count != _StageTable.GetCount();
	}

	/// <summary>
	/// Applies the received dungeon records: a stage with a lap time is cleared; a normal or guild
	/// stage is open when the table opens it, when it is cleared, or when a cleared stage leads to
	/// it; special and evolution stages are open while their schedule runs.
	/// </summary>
	public void stageInfoUpdateOpen()
	{
		if (m_listStageInfo.Count == 0)
			CreateStageInfoList();

		HashSet<int> opened = new HashSet<int>();
		foreach (StageInfo info in m_listStageInfo)
		{
			RecvDungeonData recvData;
			bool bRecv = RecvGlobalValue.g_listRecvDungeons.TryGetValue(info.TableID, out recvData);
			info.LapTime = bRecv ? recvData.iLapTime : -1f;
			info.bClear = bRecv && recvData.iLapTime > 0;

			StageData data;
			if (info.bClear && _StageTable.GetData((uint)info.TableID, out data))
			{
				opened.Add(data.NextDungeon);
				opened.Add(data.NextDungeon1);
			}
		}

		foreach (StageInfo info in m_listStageInfo)
		{
			StageData data;
			if (_StageTable.GetData((uint)info.TableID, out data) == false)
				continue;

			if (info.dungeonType == DungeonType.Normal || info.dungeonType == DungeonType.Guild)
				info.bOpen = data.bOpen || info.bClear || opened.Contains(info.TableID);
			else
				info.bOpen = RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(info.TableID);

			info.bNew = info.bOpen && info.bClear == false;
		}
	}

	public List<StageInfo> GetStageInfoList()
	{
		if (m_listStageInfo.Count == 0)
			stageInfoUpdateOpen();

		return m_listStageInfo;
	}

	public StageInfo GetStageInfo(int stageID)
	{
		return GetStageInfoList().Find(info => info.TableID == stageID);
	}

	/// <summary>
	/// Best lap time of a stage, -1 when it has none.
	/// </summary>
	public float GetStageLabTime(int stageID)
	{
		StageInfo info = GetStageInfo(stageID);
		return (info != null) ? info.LapTime : -1f;
	}

	public bool IsNotClearedStage(int stageID)
	{
		StageInfo info = GetStageInfo(stageID);
		return info == null || info.bClear == false;
	}

	public int GetNormalDungeonClearStageCount()
	{
		return GetStageInfoList().FindAll(info => info.dungeonType == DungeonType.Normal && info.bClear).Count;
	}

	/// <summary>
	/// The furthest open normal stage of a difficulty, 0 when none is open.
	/// </summary>
	public int GetLastStage(int iDifficulty)
	{
		int iLastStage = 0;
		foreach (StageInfo info in GetStageInfoList())
		{
			StageData data;
			if (info.dungeonType != DungeonType.Normal || info.bOpen == false || info.TableID <= iLastStage)
				continue;

			if (_StageTable.GetData((uint)info.TableID, out data) && data.iStageDifficulty == iDifficulty)
				iLastStage = info.TableID;
		}
		return iLastStage;
	}

	public int GetLastStage()
	{
		return GetLastStage((int)DungeonDifficulty.Normal);
	}

	/// <summary>
	/// Theme (stage category) of the furthest open stage of a difficulty.
	/// </summary>
	public int GetLastTheme(int iDifficulty)
	{
		StageInfo info = GetStageInfo(GetLastStage(iDifficulty));
		return (info != null) ? info.CategoryID : 0;
	}

	/// <summary>
	/// The lowest stage number of a theme, 0 when the theme has none.
	/// </summary>
	public int GetFirstStageID(int iTheme)
	{
		int iFirstStage = 0;
		foreach (StageInfo info in GetStageInfoList())
		{
			if (info.CategoryID == iTheme && (iFirstStage == 0 || info.TableID < iFirstStage))
				iFirstStage = info.TableID;
		}
		return iFirstStage;
	}

	// Special and evolution dungeons are open while their schedule runs.
	public bool GetSpecialDungeonState()
	{
		return GetStageInfoList().Exists(info => GameUtil.IsSpcialDungeonType(info.dungeonType) && RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(info.TableID));
	}

	public bool GetSpecialDungeonCategoryState(int iCategory)
	{
		return GetStageInfoList().Exists(info => info.CategoryID == iCategory && GameUtil.IsSpcialDungeonType(info.dungeonType) && RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(info.TableID));
	}

	public bool GetEvolutionDungeonState()
	{
		return GetStageInfoList().Exists(info => info.dungeonType == DungeonType.Evolution && RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(info.TableID));
	}

	/// <summary>
	/// The "before" choice after a defeat: the stage leading to the failed one is chosen and the
	/// dungeon list opens at it (the failed stage stays chosen when none leads to it).
	/// </summary>
	public void StageInfoBefore(delegate_Replay replay)
	{
		int iStage = RecvGlobalValue.g_iStartDungeonTableID;
		foreach (StageData data in _StageTable.GetDataMap().Values)
		{
			if (data.NextDungeon == iStage || data.NextDungeon1 == iStage)
			{
				RecvGlobalValue.g_iStartDungeonTableID = (int)data.StageNo;
				break;
			}
		}

		if (replay != null)
			replay();

		DungeonMapPanel.isArea = true;
		DungeonMapPanel.isReady = true;
		GotoScene(DUNGEON_LIST_SCENE);
	}

	/// <summary>
	/// A finished mission may unlock a "clear stage N" mission (Mission_CompleteDungeonState) for a
	/// stage already cleared; that mission is reported at once.
	/// </summary>
	public void checkComplete_eMissionType_Mission_CompleteDungeonState(MissionData missionData)
	{
		MissionData nextMission;
		if (missionData.NextMissionID <= 0 || _MissionTable.GetData(missionData.NextMissionID, out nextMission) == false)
			return;

		if (nextMission.missionType != eMissionType.Mission_CompleteDungeonState)
			return;

		if (IsNotClearedStage(nextMission.TypeValue) == false)
			CommonWebPacketProcess.kInst.Send_Packet_MissionUpdate(eMissionType.Mission_CompleteDungeonState, 1, 0, nextMission.TypeValue);
	}
	#endregion

	#region Dungeon
	/// <summary>
	/// Ends the running dungeon, PvP match or wave run (giving up from the pause menu with bGiveUp).
	/// A wave run has no play key or stage (its start, Packet_WaveDungeonCheck, returns none): it
	/// tells how many waves it cleared. The reply's gold and stage records are kept; the reply
	/// (gold got, "getgold") goes to callBack.
	/// Without the network the game ends with nothing got.
	/// </summary>
	public void Send_Packet_DungeonClose(delegate_DungeonClose callBack, bool bGiveUp)
	{
		m_funcDungeonClose = callBack;

		if (GlobalVersionDefine.g_bIsNetwork == false)
		{
			Recv_Packet_DungeonClose(new JSONObject { { "result", 1 }, { "getgold", 0 } }.ToString());
			return;
		}

		JSONObject body = new JSONObject
		{
			{ "USERKEY", RecvGlobalValue.g_iUserID },
			{ "USERDB", RecvGlobalValue.g_iUserDBID },
			{ "SESSION", RecvGlobalValue.g_iSessionID }
		};
		if (GameManager.g_eGameMode != eGAMEMODE.Wave)
		{
			body.Add("PLAYKEY", RecvGlobalValue.g_lPlayKey);
			body.Add("STAGE", RecvGlobalValue.g_iStartDungeonTableID);
		}
		body.Add("GIVEUP", bGiveUp ? 1 : 0);
		if (GameManager.g_eGameMode == eGAMEMODE.Wave)
			body.Add("WAVE", GameManager.g_iClearWaveNumber);

		WebPacketModule.kInst.SendPacket("Packet_EndDungeon", body.ToString(), Recv_Packet_DungeonClose);
	}

	void Recv_Packet_DungeonClose(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;

		JSONObject jsonObject = JSONObject.Parse(packet);
		int iResult = (jsonObject != null && jsonObject.ContainsKey("result")) ? (int)jsonObject.GetNumber("result") : 0;

		if (iResult == 1)
		{
			if (jsonObject.ContainsKey("gold"))
				RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonObject.GetNumber("gold");
			// The stage records, as Packet_CharSelect gives them to the lobby.
			if (jsonObject.ContainsKey("stage_list"))
			{
				RecvGlobalValue.SetRecvDungeonData(jsonObject.GetString("stage_list"));
				RecvGlobalValue.SetRecvStarGatheringData(jsonObject.GetString("star_list"));
				stageInfoUpdateOpen();
			}

			delegate_DungeonClose func = m_funcDungeonClose;
			m_funcDungeonClose = null;
			if (func != null)
				func(jsonObject);
		}
		else if (iResult == -100)
		{
			ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
		}
		else
		{
			ExceptionCall();
		}
	}
	#endregion
}
