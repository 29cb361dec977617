using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Stage progress, stars, the ends of a game and its result, revival, the friend summon and the
/// intro's end.
/// </summary>
public partial class GameManager
{
	/// <summary>
	/// Seconds the end of PvP, guild battle and wave games waits before the result.
	/// </summary>
	const float END_WAIT_SEC = 2f;

	public float conditionMessageTime = 2f;

	int m_iMaxStageCount = 0;
	GameResultReport m_resultReport;

	#region stage

	/// <summary>
	/// Only normal dungeon stages have a chosen difficulty; every other stage uses 0.
	/// </summary>
	internal static int GetStageDifficulty(StageData stage)
	{
		if (stage != null && stage.dungeonType == DungeonType.Normal)
			return (int)DungeonMapPanel.DifficultyValue;
		return 0;
	}

	static int GetStageCountMax(StageData stage)
	{
		if (GameFramework.Instance._NPCPositionTable == null)
			return 0;
		return GameFramework.Instance._NPCPositionTable.getStageContMax(stage.SceneString, GetStageDifficulty(stage));
	}

	/// <summary>
	/// The dungeon's lap limit or the guild battle's time; 0 means no limit.
	/// </summary>
	float GetLimitTime()
	{
		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		if (g_eGameMode == eGAMEMODE.Dungeon && stage != null)
			return stage.LapTime;
		if (g_eGameMode == eGAMEMODE.NweGPVP)
			return RecvGlobalValue.g_battle_time;
		return 0f;
	}

	bool IsFirstTimeStage()
	{
		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		return stage != null && !stage.bClear;
	}

	/// <summary>
	/// Index of the area being fought, from 0; -1 before the first group shows up.
	/// </summary>
	public int CurrentArea
	{
		get { return WaveClearCount - 1; }
	}

	public bool IsInFinalArea()
	{
		return m_iMaxStageCount > 0 && WaveClearCount >= m_iMaxStageCount;
	}

	public void UpdateProgressStateCurrent(int groupIndex)
	{
		WaveClearCount = groupIndex;
		if (m_gamePanel != null)
		{
			m_gamePanel.UpdateProgressStateCurrent(groupIndex);
			m_gamePanel.ShowConditionMessage(true, conditionMessageTime);
		}
	}

	public void IncreaseProgressStateCurrent()
	{
		if (m_gamePanel != null)
			m_gamePanel.IncreaseProgressStateCurrent();
		else
			WaveClearCount++;
	}

	/// <summary>
	/// Stars of a won game, 1 to 3; a lost game has none. A dungeon grades the clear time against
	/// the stage's two- and three-star times, a battle between players how many of the player's
	/// units still stand.
	/// </summary>
	public int GetStar(bool bClear)
	{
		if (!bClear)
			return 0;

		if (g_eGameMode == eGAMEMODE.PVP || g_eGameMode == eGAMEMODE.NweGPVP)
		{
			int total = 0;
			int alive = 0;
			foreach (Entity entity in m_listEntity)
			{
				if (entity == null || entity.team != Team.B)
					continue;
				total++;
				if (entity.IsAlive)
					alive++;
			}

			if (alive == total)
				return 3;
			return (alive * 2 >= total) ? 2 : 1;
		}

		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		if (stage == null || stage.LapTimeEarn3Star <= 0f || ElapsedTime <= stage.LapTimeEarn3Star)
			return 3;
		if (stage.LapTimeEarn2Star <= 0f || ElapsedTime <= stage.LapTimeEarn2Star)
			return 2;
		return 1;
	}

	#endregion

	#region end of game

	/// <summary>
	/// Ends a dungeon after the wait: a clear is reported and shown, a failure offers the guide's
	/// continue. Only the first end of a game counts.
	/// </summary>
	public void ClearGame(bool bClear, float fWaitTime)
	{
		if (!EndGame(bClear))
			return;

		if (bClear)
			eFirstClearFlag_ = isThisDungeonFirstTime ? eFirstClearFlag.FirstClear : eFirstClearFlag.ReClear;

		StartCoroutine(coClearGame(bClear, fWaitTime));
	}

	bool EndGame(bool bClear)
	{
		if (clearDunjeonTime)
			return false;

		clearDunjeonTime = true;
		m_bIsDungeonClear = bClear;
		fClearLapTime = ElapsedTime;
		m_iGetStarCount = GetStar(bClear);
		return true;
	}

	IEnumerator coClearGame(bool bClear, float fWaitTime)
	{
		yield return new WaitForSeconds(fWaitTime);

		g_bGameStart = false;

		if (g_eGameMode == eGAMEMODE.Intro)
		{
			EndIntro();
			yield break;
		}

		if (bClear)
		{
			SendClearMissions();
			RecvGlobalValue.g_bPacketLoad = true;
			GameFramework.Instance.Send_Packet_DungeonClose(OnDungeonClearClose, false);
		}
		else
		{
			ShowFailGuide();
		}
	}

	/// <summary>
	/// The kills of the stage and its clear count for the missions.
	/// </summary>
	void SendClearMissions()
	{
		CommonWebPacketProcess packet = CommonWebPacketProcess.kInst;
		if (packet == null)
			return;

		packet.Send_Packet_MissionUpdate(eMissionType.Mission_Kill_Monster, m_iKillEnemyCount);
		packet.Send_Packet_MissionUpdate(eMissionType.Mission_BossKillCount, m_iKillBossCount, 0, m_iKillBossTableID);

		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		if (stage != null && GameUtil.IsSpcialDungeonType(stage.dungeonType))
			packet.Send_Packet_MissionUpdate(eMissionType.Mission_Complete_SpDungeon, 1, 0, (int)stage.StageNo);
		else
			packet.Send_Packet_MissionUpdate(eMissionType.Mission_Complete_Dungeon, 1, 0, stage != null ? (int)stage.StageNo : 0);
	}

	/// <summary>
	/// The server's answer to a cleared dungeon: the experience, the gold and the reward candidates.
	/// </summary>
	void OnDungeonClearClose(JSONObject reply)
	{
		RecvGlobalValue.g_bPacketLoad = false;

		if (reply != null)
		{
			if (reply.ContainsKey("hero_exp"))
				RecvGlobalValue.hero_exp = (int)reply.GetNumber("hero_exp");
			if (reply.ContainsKey("npc_exp"))
				RecvGlobalValue.npc_exp = (int)reply.GetNumber("npc_exp");
			if (reply.ContainsKey("getgold"))
			{
				RecvGlobalValue.g_iGetGold = Mathf.Max(0, (int)reply.GetNumber("getgold"));
				ActionManager.kInst.Play(eGameEventAction.Action_GetGold, RecvGlobalValue.g_iGetGold);
			}
			JSONArray rewards = reply.GetArray("reward");
			if (rewards != null)
				SetRewardCandidates(rewards);
		}

		ShowGameResultReport();
	}

	void SetRewardCandidates(JSONArray rewards)
	{
		List<RewardInfo> candidates = new List<RewardInfo>();
		foreach (JSONValue value in rewards)
		{
			JSONObject item = value.Obj;
			if (item == null)
				continue;

			candidates.Add(new RewardInfo((int)item.GetNumber("area"), (int)item.GetNumber("index"), (int)item.GetNumber("realtype"),
				(RewardType)(int)item.GetNumber("type"), (int)item.GetNumber("value"), (int)item.GetNumber("level"),
				(PropertyType)(int)item.GetNumber("property")));
		}

		// The panel takes a full set of candidates; a short list goes to the rewards as it is.
		if (m_gamePanel != null && candidates.Count >= MAX_DUNGEON_REWARD_COUNT)
			m_gamePanel.SetRewardCandidate(candidates.ToArray());
		else
			rewardList.AddRange(candidates);
	}

	void ShowFailGuide()
	{
		if (m_guide != null)
			m_guide.GetComponent<GameResultGuide>().GameResultAlam(false, m_isTimeOver);
		else
			ShowGameResultReport();
	}

	/// <summary>
	/// PvP ends in a win or a loss for the player.
	/// </summary>
	public void ClearPVP(bool bWin, float fWaitTime)
	{
		if (!EndGame(bWin))
			return;

		RecvGlobalValue.g_bIsVictory = bWin;
		StartCoroutine(coShowResult(fWaitTime));
	}

	IEnumerator coShowResult(float fWaitTime)
	{
		yield return new WaitForSeconds(fWaitTime);
		g_bGameStart = false;
		ShowGameResultReport();
	}

	/// <summary>
	/// A guild battle attack ends with the stars won, which are reported before the result shows.
	/// The player's auto and speed settings from before the battle come back.
	/// </summary>
	public void ClearNewGPVP(bool bWin, int iStar, float fWaitTime)
	{
		if (!EndGame(bWin))
			return;

		m_iGetStarCount = iStar;
		StartCoroutine(coClearNewGPVP(iStar, fWaitTime));
	}

	IEnumerator coClearNewGPVP(int iStar, float fWaitTime)
	{
		yield return new WaitForSeconds(fWaitTime);

		g_bGameStart = false;
		UseAutoSkill = GameFramework.Instance.BeforNweGPVPUseAutoSkill;
		UseSpeedUp = GameFramework.Instance.BeforNweGPVPUseUseSpeedUp;

		if (GameFramework.Instance.isGuildDummy || CommonWebPacketProcess.kInst == null)
			ShowGameResultReport();
		else
			CommonWebPacketProcess.kInst.Send_Packet_GuildBattleAttackResult(iStar, ShowGameResultReport, ShowGameResultReport, false);
	}

	/// <summary>
	/// The guild battle's time ran out: the attack counts as lost.
	/// </summary>
	public void IsNweGPVPTimeOver()
	{
		m_isTimeOver = true;
		RecvGlobalValue.g_bIsVictory = false;
		ClearNewGPVP(false, 0, END_WAIT_SEC);
	}

	/// <summary>
	/// The wave game ends; a loss first offers the guide's wave continue.
	/// </summary>
	public void ClearSpeicalMode(bool bClear)
	{
		if (!EndGame(bClear))
			return;

		g_iClearWaveNumber = WaveClearCount;
		StartCoroutine(coClearSpecialMode(bClear));
	}

	IEnumerator coClearSpecialMode(bool bClear)
	{
		yield return new WaitForSeconds(END_WAIT_SEC);
		g_bGameStart = false;

		if (!bClear && m_guide != null)
			m_guide.GetComponent<GameResultGuide>().WaveGameOver(ShowGameResultReport);
		else
			ShowGameResultReport();
	}

	/// <summary>
	/// The dungeon's time ran out: the time-over monster of the global table appears and the
	/// player's side falls to it, which ends the game as lost.
	/// </summary>
	public void SetDungeonClearFail()
	{
		m_isTimeOver = true;
		if (g_eGameMode != eGAMEMODE.Dungeon)
			return;

		Entity killer = null;
		GlobalData npcRow;
		Entity control = GetControlTarget();
		if (control != null && GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_TIME_OVER_APPEAR_NPC_TABLE_ID_LEVEL, out npcRow))
		{
			// The row's table ID carries the level in its last two digits.
			int npcTableID = npcRow.ValueInt;
			Vector3 position = control.transform.position + control.transform.forward * 3f;
			killer = CreateEnemy(npcTableID, GameUtil.GetLevel(npcTableID), 0, 0, position,
				Quaternion.LookRotation(-control.transform.forward), true, null, null, Team.A);

			GlobalData scaleRow;
			if (killer != null && GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_TIME_OVER_APPEAR_NPC_SCALE, out scaleRow) && scaleRow.Value > 0f)
				killer.transform.localScale *= scaleRow.Value;
		}

		foreach (Entity entity in FindEntities())
		{
			if (IsMyTeam(entity) && entity.IsAlive)
				entity.Die(killer);
		}
	}

	/// <summary>
	/// Opens the result report for the mode that was played.
	/// </summary>
	public void ShowGameResultReport()
	{
		if (m_resultReport == null)
		{
			if (resultReportPrefab == null)
				return;

			GameObject reportObject = Instantiate(resultReportPrefab) as GameObject;
			AttachToMessageRoot(reportObject.transform);
			m_resultReport = reportObject.GetComponent<GameResultReport>();
			if (m_resultReport == null)
				return;
		}

		ShowGameUI(false);

		switch (g_eGameMode)
		{
			case eGAMEMODE.PVP:
				m_resultReport.SetPVPResultData(false, 0);
				m_resultReport.ShowPVPResult();
				break;
			case eGAMEMODE.NweGPVP:
				m_resultReport.ShowGuildBattleResult();
				break;
			case eGAMEMODE.Wave:
				{
					WaveModeState waveState = new WaveModeState();
					waveState.m_iWaveCount = WaveClearCount;
					waveState.m_iNowWaveIndex = WaveClearCount;
					waveState.m_fWaveSec = fClearLapTime;
					waveState.m_bClear = m_bIsDungeonClear;
					waveState.m_bEnd = true;
					m_resultReport.SetWaveResultData(waveState, new List<RewardInfoMode>(), RecvGlobalValue.g_iGetGold);
					m_resultReport.ShowWaveResult();
				}
				break;
			default:
				m_resultReport.ShowResult();
				break;
		}
	}

	/// <summary>
	/// After a paid continue the player's side stands up again at full health and the game goes on.
	/// </summary>
	public void Revival()
	{
		iRevivalCount++;
		clearDunjeonTime = false;
		m_bIsDungeonClear = false;
		m_isTimeOver = false;

		foreach (Entity entity in FindEntities())
		{
			if (IsMyTeam(entity) && !entity.isSummonFriend && entity.IsDead)
				entity.Revival(1f);
		}

		if (player != null && GetControlTarget() != player)
			ChangeControlTarget(player);

		g_bGameStart = true;
		ResumeGame();
		ShowGameUI(true);
	}

	/// <summary>
	/// A purchase offer shown during the game was closed: a lost game goes on to its continue offer,
	/// a running game resumes.
	/// </summary>
	public void CheckBeginnerNextFunc()
	{
		if (clearDunjeonTime && !m_bIsDungeonClear)
			ShowFailGuide();
		else
			ResumeGame();
	}

	/// <summary>
	/// The intro ends, played through or skipped, and the game goes on to the main scene.
	/// </summary>
	public void EndIntro()
	{
		g_bGameStart = false;
		GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
	}

	#endregion

	#region summon friend

	/// <summary>
	/// The friend who came along joins the fight beside the unit under control. The panel's timer
	/// sends the friend away again.
	/// </summary>
	public void SummonFriend(float fActiveTime)
	{
		Entity control = GetControlTarget();
		if (!isSummonFriendMode || control == null || fActiveTime <= 0f)
			return;

		for (int i = 0; i < summonFriendList.Count; i++)
		{
			Entity friend = summonFriendList[i];
			if (friend == null)
				continue;

			Vector3 position = control.transform.position - control.transform.forward * 2f + control.transform.right * (i - summonFriendList.Count * 0.5f);
			friend.transform.position = position;
			friend.transform.rotation = control.transform.rotation;
			friend.gameObject.SetActive(true);
			friend.SetEnable();
		}
	}

	public void SummonFriendTimeOver()
	{
		foreach (Entity friend in summonFriendList)
		{
			if (friend != null)
				friend.gameObject.SetActive(false);
		}

		summonFriendList.Clear();
		isSummonFriendMode = false;
	}

	#endregion
}
