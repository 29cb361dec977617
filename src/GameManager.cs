using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle scene's manager: it builds the player's side, keeps every unit of the scene, decides
/// who is under control, runs the game clock and the shared cool times, and ends the game with its
/// result. GameManager.Unit.cs holds unit creation and control, GameManager.Result.cs the progress
/// and the ends of a game.
/// </summary>
public partial class GameManager : MonoBehaviour
{
	public enum eFirstClearFlag
	{
		None = 0,
		FirstClear,
		ReClear,
	}

	public class gameNPCInfo
	{
		public CharKey itemKey;
		public Entity entity;
		public SkillButtonNPC portrait;
	}

	public delegate void EntityAddCallback(Entity entity);

	static GameManager kInst = null;

	/// <summary>
	/// Looked up in the scene on first use and cleared when the manager goes away, so scenes
	/// without a battle read null.
	/// </summary>
	public static GameManager instance
	{
		get
		{
			if (kInst == null)
			{
				kInst = FindObjectOfType(typeof(GameManager)) as GameManager;
			}
			return kInst;
		}
	}

	public static bool g_bGameStart = false;
	public static bool isPauseGame = false;
	public static eGAMEMODE g_eGameMode;
	/// <summary>
	/// Set once a chest shows up: the clock stops, since the stage is won by then.
	/// </summary>
	public static bool g_bIsNotTimer = false;
	public static int g_iClearWaveNumber = 0;
	/// <summary>
	/// Per area 0 to 3, whether its chest has been broken; units of that area then move on.
	/// </summary>
	public static bool[] ms_abChestDead = new bool[4];
	public static eFirstClearFlag eFirstClearFlag_ = eFirstClearFlag.None;
	public const int MAX_DUNGEON_REWARD_COUNT = 3;

	// Rules of the global table; these defaults hold until the table is loaded.
	public static float GLOBAL_DEFENDER_FIND_RANGE = 10f;
	public static float GLOBAL_FORMATION_RANGE_DIR_LINE_1_TO_2 = 2f;
	public static float GLOBAL_FORMATION_RANGE_DIR_LINE_2_TO_3 = 2f;
	public static float GLOBAL_FORMATION_RANGE_SIDE = 2f;
	public static float GLOBAL_EFFECT_DOT_INTERVAL_SEC = 1f;
	public static float GLOBAL_SKILL_TARGET_FIND_HALF_ANGLE = 30f;
	public static float GLOBAL_SKILL_TARGET_FIND_HALF_WIDTH = 2f;
	public static float GLOBAL_DefaultCriticalRate = 1.5f;
	/// <summary>
	/// Zero turns a side's global cool time off.
	/// </summary>
	public static float GLOBAL_GlobalCoolTimeSec = 0f;
	public static float GLOBAL_GlobalCoolTimeSecForPvpParty = 0f;
	public static float GLOBAL_GlobalCoolTimeSecForMob = 0f;
	/// <summary>
	/// Chance, 0 to 1, that a skill hit plays the plain hit reaction rather than the skill one.
	/// </summary>
	public static float GLOBAL_damageSkill_rate = 0.5f;
	public static float GLOBAL_damage_rate = 0.5f;

	// Scene set-up.
	public GamePanel m_gamePanel;
	public GameObject m_guide;
	public GameObject hud;
	public GameObject ObjMainCam;
	public GameObject pauseMenuPrefab;
	public GameObject resultReportPrefab;
	public GameObject bossAppearPrefab;
	public GameObject noviceGuidePrefab;
	public GameObject prefebSlotPortrait;
	public GameObject prefebGaugeBar;
	public GameObject prefebDamageCnt;
	public GameObject StageCounterUI;
	public GameObject WarnningUI;
	public GameObject searchingTargetAlram;
	public GameObject heroSkillReadyEffect;
	public GameObject partyPortraitEffect;
	public GameObject partyPortraitEffectGlobalCool;
	public GameObject[] indicatorMeshList = new GameObject[0];
	public GameObject[] targetTypeIndicatorMeshList = new GameObject[0];
	public Transform teamMark;
	public Transform terrainPickMark;
	public Transform durationEffectStrObj;
	public Transform transferHealEffect;
	public Transform spawnEffectForSummonFried;
	// Share of a push's distance covered over the push's time, both from 0 to 1.
	public AnimationCurve knockbackVelocityGraph = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public Color targetHighlightColor = Color.red;
	public float terrainPickMarkRadiusFactor = 0.1f;
	public float soundMinDistance = 10f;
	public float soundMaxDistance = 40f;
	public float controlMoveWaitTime = 0.5f;
	public float speedUpRate = 1.5f;
	public bool useTargetHighlight = true;
	public bool useAutoPlay = true;
	public bool canTroopControl = true;
	public bool UseTroopControl = true;
	public bool UseEncounterPosition = true;
	public bool ResetAutoNpcSkillTimeDelay = false;

	// Game state read by the units and the panels.
	[NonSerialized] public Entity player;
	[NonSerialized] public Entity boss;
	[NonSerialized] public Entity tower;
	[NonSerialized] public Entity ChestEntity;
	[NonSerialized] public Entity skillFiringEntity;
	[NonSerialized] public Entity m_LastDeadGoldBox;
	[NonSerialized] public string stageboss_name = string.Empty;
	[NonSerialized] public ReserveSkillManager reserveSkillManager = new ReserveSkillManager();
	[NonSerialized] public BattleSummary battleSummary = new BattleSummary();
	[NonSerialized] public List<gameNPCInfo> gameNPCInfoList = new List<gameNPCInfo>();
	[NonSerialized] public List<Entity> summonFriendList = new List<Entity>();
	[NonSerialized] public List<Entity> CurrentGroupEntityList = new List<Entity>();
	[NonSerialized] public List<RewardInfo> rewardList = new List<RewardInfo>();
	[NonSerialized] public List<int> playerGoldRewardList = new List<int>();
	[NonSerialized] public List<int> npcGoldRewardList = new List<int>();
	[NonSerialized] public List<int> consumeItemListForLog = new List<int>();
	[NonSerialized] public ScriptTrigger targetScriptTrigger;
	[NonSerialized] public Vector3 targetScriptTriggerDirection = Vector3.forward;
	[NonSerialized] public bool TroopsRelocationMode = false;
	[NonSerialized] public bool showGameUI = true;
	[NonSerialized] public bool IsWarMessage = true;
	[NonSerialized] public bool isInBattle = false;
	[NonSerialized] public bool isSummonFriendMode = false;
	[NonSerialized] public bool isThisDungeonFirstTime = false;
	[NonSerialized] public bool IsWaitForNextWave = false;
	[NonSerialized] public bool m_bIsDungeonClear = false;
	[NonSerialized] public bool m_isTimeOver = false;
	/// <summary>
	/// Set when the game has ended by its own rule, which keeps the time-over check from running.
	/// </summary>
	[NonSerialized] public bool clearDunjeonTime = false;
	[NonSerialized] public float fClearLapTime = 0f;
	[NonSerialized] public float globalCoolRemainTime = 0f;
	[NonSerialized] public float globalCoolRemainTimeForMobs = 0f;
	[NonSerialized] public float globalCoolRemainTimeForPvpParty = 0f;
	[NonSerialized] public int WaveClearCount = 0;
	[NonSerialized] public int m_iUsedWaveReviveCount = 0;
	[NonSerialized] public int iRevivalCount = 0;
	[NonSerialized] public int m_iKillEnemyCount = 0;
	[NonSerialized] public int m_iKillBossCount = 0;
	[NonSerialized] public int m_iKillBossTableID = 0;
	[NonSerialized] public int m_iGetStarCount = 0;

	List<Entity> m_listEntity = new List<Entity>();
	EntityAddCallback m_entityAddCallback;
	Dictionary<Entity, bool> m_dicLockStateBefore;
	int m_iLockDepth = 0;
	int m_iDebugID = 0;
	bool m_bUseSpeedUp = false;
	bool m_bUseAutoSkill = false;
	float m_fElapsedTime = 0f;
	float m_fLimitTime = 0f;
	GameObject m_pauseMenu;

	/// <summary>
	/// Game speed multiplier, which is the engine's time scale.
	/// </summary>
	public float GameTimeSpeed
	{
		get { return Time.timeScale; }
		set { Time.timeScale = value; }
	}

	/// <summary>
	/// Setting it applies the speed at once, so assigning the current value puts the speed back
	/// after something changed it.
	/// </summary>
	public bool UseSpeedUp
	{
		get { return m_bUseSpeedUp; }
		set
		{
			m_bUseSpeedUp = value;
			GameTimeSpeed = GetGameTimeSpeed();
			if (m_gamePanel != null)
				m_gamePanel.UseSpeedUp_UI();
		}
	}

	public bool UseAutoSkill
	{
		get { return m_bUseAutoSkill; }
		set
		{
			m_bUseAutoSkill = value;
			if (m_gamePanel != null)
				m_gamePanel.UseAutoSkill_UI();
		}
	}

	public float GetGameTimeSpeed()
	{
		return m_bUseSpeedUp ? speedUpRate : 1f;
	}

	/// <summary>
	/// Play time of this game; it stands still while paused, during a skill focus and once a chest
	/// is out.
	/// </summary>
	public float ElapsedTime
	{
		get { return m_fElapsedTime; }
	}

	/// <summary>
	/// Time left of the stage's limit. Stages without a limit count down from the display's top,
	/// 99:59.
	/// </summary>
	public float RemainTime
	{
		get { return (m_fLimitTime > 0f ? m_fLimitTime : 5999f) - m_fElapsedTime; }
	}

	void Awake()
	{
		kInst = this;

		g_bGameStart = false;
		isPauseGame = false;
		g_bIsNotTimer = false;
		RecvGlobalValue.g_bIsSceneOut = false;
		ms_abChestDead = new bool[4];
		eFirstClearFlag_ = eFirstClearFlag.None;

		if (m_gamePanel == null)
			m_gamePanel = FindObjectOfType(typeof(GamePanel)) as GamePanel;

		if (m_guide == null)
		{
			GameResultGuide guide = FindObjectOfType(typeof(GameResultGuide)) as GameResultGuide;
			if (guide != null)
				m_guide = guide.gameObject;
		}

		if (ObjMainCam == null && Camera.main != null)
			ObjMainCam = Camera.main.gameObject;
	}

	void OnDestroy()
	{
		if (m_gamePanel != null)
			m_gamePanel.SaveUserPlayData();
		if (kInst == this)
			kInst = null;

		g_bGameStart = false;
		isPauseGame = false;
		Time.timeScale = 1f;
	}

	IEnumerator Start()
	{
		m_fLimitTime = GetLimitTime();
		isThisDungeonFirstTime = IsFirstTimeStage();

		CreatePlayerSide();
		CreateOpponent();
		SetupGamePanel();
		SetupProgress();

		// Units register themselves in their own Start, one frame later.
		yield return null;

		battleSummary.buildCountingUser();
		UpdateBattleState();

		// A dungeon's stage-begin scene plays before the fight starts.
		bool bWaitCutScene = (g_eGameMode == eGAMEMODE.Dungeon) && CutScene.CheckFire(CutSceneTable.FireCondition.StageBegin, null);
		while (bWaitCutScene && CutScene.currentCutScene != null)
			yield return null;

		GameStart();
		if (g_eGameMode == eGAMEMODE.Wave)
			StartCoroutine(coWave());
	}

	void GameStart()
	{
		g_bGameStart = true;
		isPauseGame = false;
		m_fElapsedTime = 0f;
		ShowGameUI(true);
		GameTimeSpeed = GetGameTimeSpeed();
	}

	void Update()
	{
		if (!g_bGameStart || isPauseGame || SkillFocusManager.IsFocusing())
			return;

		float deltaTime = Time.deltaTime;

		if (!g_bIsNotTimer && !clearDunjeonTime)
			m_fElapsedTime += deltaTime;

		globalCoolRemainTime = Mathf.Max(0f, globalCoolRemainTime - deltaTime);
		globalCoolRemainTimeForMobs = Mathf.Max(0f, globalCoolRemainTimeForMobs - deltaTime);
		globalCoolRemainTimeForPvpParty = Mathf.Max(0f, globalCoolRemainTimeForPvpParty - deltaTime);

		reserveSkillManager.update();
		reserveSkillManager.CheckTargetAlram();

		if (TroopsRelocationMode)
			UpdateTroopsRelocation();
	}

	#region entities

	public void AddEntity(Entity entity)
	{
		if (entity == null || m_listEntity.Contains(entity))
			return;

		entity.debugID = ++m_iDebugID;
		m_listEntity.Add(entity);

		if (m_entityAddCallback != null)
			m_entityAddCallback(entity);
	}

	public void RemoveEntity(Entity entity)
	{
		m_listEntity.Remove(entity);
		CurrentGroupEntityList.Remove(entity);
	}

	public void AddEntityAddCallback(EntityAddCallback callback)
	{
		m_entityAddCallback += callback;
	}

	public void RemoveEntityAddCallback(EntityAddCallback callback)
	{
		m_entityAddCallback -= callback;
	}

	/// <summary>
	/// A copy of the living scene's units, so callers may kill or remove units while they walk it.
	/// </summary>
	public List<Entity> FindEntities()
	{
		m_listEntity.RemoveAll(e => e == null);
		return new List<Entity>(m_listEntity);
	}

	public int GetTeamAliveCount(Team team)
	{
		int count = 0;
		foreach (Entity entity in m_listEntity)
		{
			if (entity != null && entity.team == team && entity.IsAlive && entity.gameObject.activeSelf)
				count++;
		}
		return count;
	}

	public bool IsMyTeam(Entity entity)
	{
		return entity != null && player != null && entity.team == player.team;
	}

	/// <summary>
	/// True when no unit of the group now being fought is alive, or none is being fought.
	/// </summary>
	public bool allDieNearBattleEnemyEntity()
	{
		foreach (Entity entity in CurrentGroupEntityList)
		{
			if (entity != null && entity.IsAlive)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Marks whether the player's side is fighting, shown by the units' team marks.
	/// </summary>
	public void UpdateBattleState()
	{
		bool bInBattle = false;
		foreach (Entity entity in m_listEntity)
		{
			if (entity == null || !IsMyTeam(entity) || !entity.IsAlive)
				continue;

			Entity target = entity.Target;
			if (target != null && target.IsAlive && !IsMyTeam(target))
			{
				bInBattle = true;
				break;
			}
		}

		if (bInBattle == isInBattle)
			return;

		isInBattle = bInBattle;
		foreach (Entity entity in m_listEntity)
		{
			if (entity != null)
				entity.ShowTeamMark(isInBattle);
		}
	}

	/// <summary>
	/// Locks every unit in place; nested locks are undone only by the last unlock, which gives each
	/// unit back the lock it had before the first.
	/// </summary>
	public void EntitiesLockState()
	{
		if (m_iLockDepth++ > 0)
			return;

		m_dicLockStateBefore = new Dictionary<Entity, bool>();
		foreach (Entity entity in FindEntities())
		{
			m_dicLockStateBefore[entity] = entity.LockState;
			entity.LockState = true;
		}
	}

	public void EntitiesUnlockState()
	{
		if (m_iLockDepth == 0 || --m_iLockDepth > 0)
			return;

		foreach (Entity entity in FindEntities())
		{
			bool bLockedBefore = false;
			if (m_dicLockStateBefore != null)
				m_dicLockStateBefore.TryGetValue(entity, out bLockedBefore);
			entity.LockState = bLockedBefore;
		}
		m_dicLockStateBefore = null;
	}

	public void AllClearEffect()
	{
		foreach (Entity entity in FindEntities())
			entity.AllClearEffect();
	}

	public void StopAllCameraEvents()
	{
		foreach (Entity entity in FindEntities())
		{
			if (entity.IsPlayingCameraEvent())
				entity.StopCameraEvent();
		}
	}

	public void SetShadowOfEntities(bool bShow)
	{
		foreach (Entity entity in FindEntities())
			entity.SetShadowOfEntity(bShow);
	}

	public void ShowMyTroopsEntityGaugeBar(bool bShow)
	{
		foreach (Entity entity in FindEntities())
		{
			if (IsMyTeam(entity) && entity.goGaugeBar != null)
				entity.goGaugeBar.SetActive(bShow);
		}
	}

	/// <summary>
	/// Sounds fade with the unit's distance from the camera, from full at soundMinDistance to
	/// nothing at soundMaxDistance.
	/// </summary>
	public void CheckApplySoundFactor(Entity entity, ref float fVolumeFactor)
	{
		if (entity == null || Camera.main == null || soundMaxDistance <= soundMinDistance)
			return;

		float distance = Vector3.Distance(entity.transform.position, Camera.main.transform.position);
		fVolumeFactor *= Mathf.Clamp01((soundMaxDistance - distance) / (soundMaxDistance - soundMinDistance));
	}

	#endregion

	#region ui

	public GameObject GetHud()
	{
		if (hud == null)
		{
			GameHUD gameHUD = FindObjectOfType(typeof(GameHUD)) as GameHUD;
			if (gameHUD != null)
				hud = gameHUD.gameObject;
		}
		return hud;
	}

	/// <summary>
	/// Shows or hides the battle panel; unless only the panel is meant, the units' gauge bars
	/// follow. Gives back whether it was shown before.
	/// </summary>
	public bool ShowGameUI(bool bShow, bool bOnlyUI = false)
	{
		bool bOld = showGameUI;
		showGameUI = bShow;

		if (m_gamePanel != null)
			m_gamePanel.ShowGamePanel(bShow);

		if (!bOnlyUI)
		{
			foreach (Entity entity in FindEntities())
			{
				if (entity.goGaugeBar != null)
					entity.goGaugeBar.SetActive(bShow);
			}
		}

		return bOld;
	}

	/// <summary>
	/// The warning shows while the unit under control is alive and low on health.
	/// </summary>
	public bool IsWarnningTime()
	{
		Entity control = GetControlTarget();
		return g_bGameStart && control != null && control.IsAlive && control.IsWarnningTime();
	}

	/// <summary>
	/// Freezes the fight: the clock, the cool times and every unit's motion stop.
	/// </summary>
	public void PauseGame()
	{
		if (isPauseGame)
			return;

		isPauseGame = true;
		foreach (Entity entity in FindEntities())
		{
			entity.AnimationPause();
			entity.MovePause();
			entity.EffectPause();
		}
	}

	public void ResumeGame()
	{
		if (!isPauseGame)
			return;

		isPauseGame = false;
		foreach (Entity entity in FindEntities())
		{
			entity.AnimationResume();
			entity.MoveResume();
			entity.EffectResume();
		}
	}

	public void ShowPauseMenu()
	{
		if (m_pauseMenu != null || pauseMenuPrefab == null)
			return;

		PauseGame();

		m_pauseMenu = Instantiate(pauseMenuPrefab) as GameObject;
		AttachToMessageRoot(m_pauseMenu.transform);
		GameFramework.Instance.Panel_add(m_pauseMenu);
	}

	public void ClosePauseMenu()
	{
		if (m_pauseMenu != null)
		{
			Destroy(m_pauseMenu);
			m_pauseMenu = null;
		}

		RecvGlobalValue.ResumeCameraMove();
		ResumeGame();
	}

	/// <summary>
	/// Puts a panel under the given parent, by default the message box root.
	/// </summary>
	internal static void AttachToMessageRoot(Transform target, Transform parent = null)
	{
		if (parent == null)
			parent = MessageboxRoot.instance != null ? MessageboxRoot.instance.transform : DynamicUIManager.g_MessageBoxRoot;
		if (parent == null)
			return;

		target.parent = parent;
		target.localScale = Vector3.one;
		target.localPosition = Vector3.zero;
	}

	#endregion
}
