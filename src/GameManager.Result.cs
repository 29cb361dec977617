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
	// Steps of the progress while no panel counts them; like the panel's count, two steps make an area.
	int m_iProgressStep = 1;
	int m_iGetFriendShip = 0;
	GameResultReport m_resultReport;
	GameObject m_bossAppear;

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
		return stage != null && GameFramework.Instance.IsNotClearedStage((int)stage.StageNo);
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
		ShowBossAppear();
	}

	public void IncreaseProgressStateCurrent()
	{
		if (m_gamePanel != null)
			m_gamePanel.IncreaseProgressStateCurrent();
		else
			WaveClearCount = (++m_iProgressStep) / 2;
		ShowBossAppear();
	}

	/// <summary>
	/// The stage's areas; the first area is entered as the game is set up. Games between players
	/// and wave runs have no areas.
	/// </summary>
	void SetupProgress()
	{
		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		if (g_eGameMode == eGAMEMODE.PVP || g_eGameMode == eGAMEMODE.NweGPVP || g_eGameMode == eGAMEMODE.Wave || stage == null)
			return;

		m_iMaxStageCount = GetStageCountMax(stage);
		if (m_iMaxStageCount <= 0)
			return;

		if (m_gamePanel != null)
			m_gamePanel.ShowProgressStateMax(m_iMaxStageCount, false);
		else
			WaveClearCount = (++m_iProgressStep) / 2;
	}

	/// <summary>
	/// The boss banner shows once, with the boss's name, when a boss of the group that came out
	/// stands in the final area.
	/// </summary>
	void ShowBossAppear()
	{
		if (m_bossAppear != null || bossAppearPrefab == null || !IsInFinalArea())
			return;

		Entity bossEntity = CurrentGroupEntityList.Find(e => e != null && e.isBoss);
		if (bossEntity == null)
			return;

		m_bossAppear = Instantiate(bossAppearPrefab) as GameObject;
		AttachToMessageRoot(m_bossAppear.transform);
		m_bossAppear.SendMessage("SetName", bossEntity.Name, SendMessageOptions.DontRequireReceiver);
		m_bossAppear.transform.Find("Group_Sprite").gameObject.SetActive(true);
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
			SendGameClose(false);
		}
		else
		{
			ShowFailGuide();
		}
	}

	/// <summary>
	/// Reports the end of the game; the report shows once the server has answered.
	/// </summary>
	void SendGameClose(bool bGiveUp)
	{
		RecvGlobalValue.g_bPacketLoad = true;
		GameFramework.Instance.Send_Packet_DungeonClose(OnDungeonClearClose, bGiveUp);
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
	/// The server's answer to the end of a game: for a cleared dungeon the experience, the gold and
	/// the reward candidates, for a wave run its gold, for PvP the rating, the winning streak and
	/// the friend points.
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
			if (reply.ContainsKey("rating"))
				RecvGlobalValue.g_iPVPRating = (int)reply.GetNumber("rating");
			if (reply.ContainsKey("victory"))
				RecvGlobalValue.g_iWinningCount = (int)reply.GetNumber("victory");
			if (reply.ContainsKey("heart"))
			{
				int iFriendPoint = (int)reply.GetNumber("heart");
				m_iGetFriendShip = iFriendPoint - RecvGlobalValue.g_kRecvUserData.iFriendPoint;
				RecvGlobalValue.g_kRecvUserData.iFriendPoint = iFriendPoint;
			}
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

	/// <summary>
	/// A player who has not yet seen every novice guide sees the next one first; the continue
	/// offer follows once it is closed.
	/// </summary>
	void ShowFailGuide()
	{
		if (m_guide == null)
		{
			ShowGameResultReport();
			return;
		}

		GameResultGuide guide = m_guide.GetComponent<GameResultGuide>();
		long iGuideIndex = RecvGlobalValue.g_babyUser_flag;
		if (noviceGuidePrefab != null && iGuideIndex >= 0 && iGuideIndex <= RecvGlobalValue.g_iNoviceGuideMaxCount)
		{
			GameObject panel = Instantiate(noviceGuidePrefab) as GameObject;
			AttachToMessageRoot(panel.transform);
			panel.GetComponent<NoviceGuidePanel>().SetNoviceGuide(iGuideIndex, m_guide.transform, () => guide.GameResultAlam(false, m_isTimeOver));
			return;
		}

		guide.GameResultAlam(false, m_isTimeOver);
	}

	/// <summary>
	/// PvP ends in a win or a loss for the player; a match not won is reported as given up.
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
		SendGameClose(!RecvGlobalValue.g_bIsVictory);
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
	/// The wave game ends and is reported; a loss first offers the guide's wave continue.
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
			m_guide.GetComponent<GameResultGuide>().WaveGameOver(() => SendGameClose(false));
		else
			SendGameClose(false);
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
				m_resultReport.SetPVPResultData(false, m_iGetFriendShip);
				m_resultReport.ShowPVPResult();
				break;
			case eGAMEMODE.NweGPVP:
				m_resultReport.ShowGuildBattleResult();
				break;
			case eGAMEMODE.Wave:
				m_waveState.m_fWaveSec = fClearLapTime;
				m_waveState.m_bClear = m_bIsDungeonClear;
				m_waveState.m_bEnd = true;
				m_resultReport.SetWaveResultData(m_waveState, new List<RewardInfoMode>(), RecvGlobalValue.g_iGetGold);
				m_resultReport.ShowWaveResult();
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
		g_eGameMode = eGAMEMODE.Dungeon;	// out of the intro, whose mode keeps MiniChatView and GlobalMessageView from showing
		CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.Intro);
		GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
	}

	#endregion

	#region wave

	/// <summary>
	/// Seconds from a wave's title to its enemies.
	/// </summary>
	const float WAVE_WAIT_SEC = 2f;

	WaveModeState m_waveState = new WaveModeState();

	/// <summary>
	/// The waves of the wave table in their order: each wave's enemies come out after its title,
	/// the next wave follows once they all fell, and the fall of the last one clears the run. A lost
	/// run waits here; after a continue the wave goes on.
	/// </summary>
	IEnumerator coWave()
	{
		m_waveState.m_listWave = new List<WaveData>(GameFramework.Instance._WaveTable.GetContainer().Values);
		m_waveState.m_listWave.Sort((a, b) => a.iWaveNo.CompareTo(b.iWaveNo));
		m_waveState.m_iWaveCount = m_waveState.m_listWave.Count;
		WaveClearCount = 0;

		for (int i = 0; i < m_waveState.m_iWaveCount; i++)
		{
			WaveData wave = m_waveState.m_listWave[i];
			m_waveState.m_iNowWaveIndex = i;
			m_waveState.m_kNowWaveData = wave;

			IsWaitForNextWave = true;
			WaveCenterMessage.ShowWaveStageTitle(wave.strSceneName);
			yield return new WaitForSeconds(WAVE_WAIT_SEC);
			CreateWaveEnemies(wave);
			IsWaitForNextWave = false;

			// The enemies stand up in their own start, one frame later.
			yield return null;
			while (clearDunjeonTime || m_waveState.m_listEnemy.Exists(e => e != null && e.IsAlive))
				yield return null;

			m_waveState.m_kPrevWaveData = wave;
			m_waveState.m_kClearWaveData = wave;
			WaveClearCount = i + 1;
		}

		ClearSpeicalMode(true);
	}

	/// <summary>
	/// The wave's enemies stand side by side where the opponent starts.
	/// </summary>
	void CreateWaveEnemies(WaveData wave)
	{
		Vector3 position;
		Quaternion rotation;
		GetOpponentPlace(out position, out rotation);

		m_waveState.m_listEnemy.Clear();
		CurrentGroupEntityList.Clear();
		for (int i = 0; i < wave.arr_iNpcTableID.Length; i++)
		{
			if (wave.arr_iNpcTableID[i] <= 0)
				continue;

			Vector3 place = position + rotation * Vector3.right * (i * 2f);
			Entity enemy = CreateEnemy(wave.arr_iNpcTableID[i], wave.arr_iNpcLevel[i], 0, 1, place, rotation, false, null, null, Team.A);
			if (enemy == null)
				continue;

			enemy.enchant = wave.enchant;
			enemy.SetEnable();
			m_waveState.m_listEnemy.Add(enemy);
			CurrentGroupEntityList.Add(enemy);
		}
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
