/*
 * Defines a Unity game unit's core data and per-frame upkeep: combat stats held in
 * CSecureInt/CSecureFloat wrappers, state priorities, aggro, skill cooldowns, formation links and
 * projectile firing. Awake builds the state priority table and effect container storage. Start
 * then registers the unit with GameManager, loads its data, configures the NavMeshAgent, derives
 * animation speeds, attaches the team mark and gauge bar, and enters Idle. Update ticks cooldowns,
 * drops reached move targets, decays aggro, prunes stale lists and regenerates boss MP. FireBullet
 * spawns a single Bullet in the Attack state; otherwise it hands off to a skill overload that
 * fires one projectile per configured count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Entity : MonoBehaviour
{
	public int TableID = -1;
	public int m_iUnique;
	public int m_iNpcLevel;
	public int activeSkillLevel = 1;
	public bool __fbEnable = true;
	public int __CharTableID = -1;
	private bool __bHero;
	private bool m_bIsNPC;
	private bool m_bIsDynamicNPC;
	private bool m_bEnermyHero;
	public string nickName;
	public List<ItemKey> m_supplyPartsList;
	public float wanderRange = 5f;
	public float wanderSpeed = 2.5f;
	[NonSerialized]
	public int m_iArea = 1;
	[NonSerialized]
	public float aniMoveSpeed = 1.5f;
	[NonSerialized]
	public float aniRunMoveSpeed = 6f;
	public float approachRange = 5f;
	public float approachRenewalTime = 1f;
	public bool useAutoSkill;
	public AttackDefenseType noramlAttackDefenseType = AttackDefenseType.Physical;
	private Entity target;
	private List<Entity> summonedEntityList;
	[NonSerialized]
	public CharKey charKey;
	private GameObject HUD;
	private bool fixTarget;
	private Entity killer;
	public Team team;
	private ClassType m_entityClassType;
	public PropertyType propertyType;
	public int propertyValue;
	public int[] armorPropertyValues;
	public int attackPointRandomRange = 10;
	public bool preemptiveAttack = true;
	[NonSerialized]
	public int damageMotionSkipChance;
	public float pushDamping = 1f;
	public bool isBoss;
	public float criticalProbability;
	private float damageReflect_rate;
	private float damageAbsorb_rate;
	[NonSerialized]
	public float fTriggerClearGameWait;
	[NonSerialized]
	public bool bTriggerClearGame;
	public int guildRank;
	public Entity hero;
	public Entity leader;
	public List<Entity> m_friends = new List<Entity>();
	public Transform pickMarkTransform;
	public Transform hitTransform;
	public Transform projectileTransform;
	public Transform spawnEffect;
	public Transform spawnTransform;
	public Transform soulEffect;
	public Transform transferHealEffectInst;
	public Transform hitTransform_high;
	public Transform hitTransform_middle;
	public Transform hitTransform_low;
	public Vector3 lobbyCameraTargetPosition = Vector3.zero;
	public AttackData[] attackDatas;
	public string modelName;
	public string idleAnimationName = "idle";
	public string wanderAnimationName = "walk";
	public string approachAnimationName = "run";
	public string moveAnimationName = "run";
	public string[] damageAnimationNames = new string[] { "damage" };
	public string dieAnimationName = "die";
	public string revivalAnimationName = "revival";
	private string damageAnimNameForSkill = "damage";
	private string damageSkillAnimNameForSkill = "damage_skill";
	private string prevAnimationName = string.Empty;
	private string pauseAnimationName = string.Empty;
	private float pauseAnimationSpeed = 1f;
	private string reserveAnimationName = string.Empty;
	private float rewardPoint;
	private float wanderAnimationSpeed = 1f;
	private float approachAnimationSpeed = 1f;
	private NavMeshAgent agent;
	private Transform model;
	private int damageAnimationIndex;
	private int currentSkillIndex = -1;
	private int nextSkillIndex = -1;
	/// <summary>
	/// Remaining cooldown in seconds for each skill slot. Update counts each entry down toward zero
	/// while the game is neither paused nor in skill focus.
	/// </summary>
	private float[] skillRemainTimes;
	public bool isActiveGlobalTimer;
	private TimeHelper m_kNpcAutoSkillDelayTime;
	private bool bAutoStartTimerForHealer;
	public int healerSkillIndex = -1;
	private Vector3 moveDestination = Vector3.zero;
	private Transform shadow;
	private float fDestroyTime;
	private bool bTargetHighlightOn;
	[NonSerialized]
	public HighlightableObject highlightableObject;
	private Entity.State state;
	private Entity.State prevState;
	private Entity.State willState;
	/// <summary>
	/// Priority for each state, filled in by Awake before anything can call ChangeState.
	/// </summary>
	private Dictionary<Entity.State, Entity.StateInfo> stateInfos = new Dictionary<Entity.State, Entity.StateInfo>();
	[NonSerialized]
	private bool lockState;
	private NPCData m_NpcData;
	private NpcUniqueData m_UniqueData;
	private bool m_bUnbeatable;
	private string heroPrefabs = string.Empty;
	/// <summary>
	/// Minimum cooldown value in seconds, shared by every unit because it is static.
	/// </summary>
	private static float ms_fMinCoolTime = 0.3f;
	private bool m_bSkilltoMove;
	private bool ForcedChangeState;
	private string strHitSoundNear;
	private string strHitSoundFar;
	private float KnockbackPower;
	private float KnockbackTime = 0.3f;
	private bool isKnockback;
	private Vector3 KnockbackDir = Vector3.zero;
	public float fKnockdownOffset = 5f;
	public float fKnockdownTime = 1.5f;
	public Transform ui_Transform;
	public Vector3 UI_Pos_Offset = Vector3.zero;
	[NonSerialized]
	public SkillButton objPortrait;
	private AttackData currAttackData;
	private float revivalRecoverRate = 1f;
	public Vector3 statusPosition = Vector3.zero;
	private float m_fLimitRunwaryLengthSqr = 10f;
	private float m_fHelpLimitHpPer = 0.3f;
	[NonSerialized]
	public List<SynergyInfo> synergyInfoList;
	[NonSerialized]
	public BoxCollider moveTarget;
	[NonSerialized]
	public Entity moveEntityTarget;
	private float returnDistance = 35f;
	private Vector3 spawnPosition;
	private bool isControlMove;
	private bool isSmallColliderMove;
	[NonSerialized]
	public NPCExtraType m_npcExtraType;
	[NonSerialized]
	public bool m_bChest;
	private BattleStrategy battleStrategy;
	private Transform teamMark;
	public float teamMarkSize;
	public GameObject skillNamePrefab;
	public bool isSummonFriend;
	public int debugID;
	public bool m_bIsFreezeFromTrigger;
	public List<GameObject> hasEffectList = new List<GameObject>();
	public Dictionary<Entity.State, List<GameObject>> stateMatchEffectList = new Dictionary<Entity.State, List<GameObject>>();
	private bool isFinishSkillState = true;
	private Vector3 diedPosition = Vector3.zero;
	private bool skipDieSound;
	private float agentRadiusSmall = 0.1f;
	private float agentRadiusDefault = 0.5f;
	/// <summary>
	/// Threat records for this unit. Update lowers each record by aggroDecreaseFactor per second
	/// and drops records whose target is gone, dead or at zero aggro.
	/// </summary>
	private List<Entity.AggroInfo> m_aggroInfoList = new List<Entity.AggroInfo>();
	private Dictionary<string, Transform> m_mapKeepFXList = new Dictionary<string, Transform>();
	/// <summary>
	/// Candidate targets keyed by a float such as distance, so enumeration visits the smallest key
	/// first.
	/// </summary>
	private SortedDictionary<float, Entity> m_nearestTargetList = new SortedDictionary<float, Entity>();
	/// <summary>
	/// Static tuning for aggro: how much a new threat must exceed the current one to switch
	/// targets, the decay per second, and how damage and healing convert into aggro.
	/// </summary>
	private static float aggroTargetChangeFactor = 1.5f;
	private static float aggroDecreaseFactor = 0.05f;
	private static float damageToAggroFactor = 1f;
	private static float leaderDamageToAggroFactor = 0.3f;
	private static float heroDamageToAggroFactor = 100f;
	private static float healToAggroFactor = 2f;
	private static float heroAggroRate = 0.5f;
	public NPCPositionData npcPositionData;
	public bool m_bDieAnimationEnd;
	public List<Transform> cacheVfxs = new List<Transform>();
	public List<AudioClip> cacheSfxs = new List<AudioClip>();
	public GameObject goGaugeBar;
	private static float ChestPositionOffset = 0.5f;
	/// <summary>
	/// Bounds of the random damage multiplier shared by all units, so damage varies between 80% and
	/// 120% of the base value.
	/// </summary>
	public static float GLOBAL_DamageRandomValueRangeBegin = 0.8f;
	public static float GLOBAL_DamageRandomValueRangeEnd = 1.2f;
	/// <summary>
	/// Core stats are kept in secure wrappers instead of plain fields, so they must be read and
	/// written through the wrappers.
	/// </summary>
	private TORRALOR.CSecureInt hMaxHP = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hMaxMP = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hAttackPointPhysical = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hAttackPointMagical = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hDefensePointPhysical = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hDefensePointMagical = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hGrade = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt hEnchant = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureFloat hMoveSpeed = new TORRALOR.CSecureFloat();
	private TORRALOR.CSecureFloat hAttackRange = new TORRALOR.CSecureFloat();
	private TORRALOR.CSecureFloat hHP = new TORRALOR.CSecureFloat();
	private TORRALOR.CSecureFloat hMP = new TORRALOR.CSecureFloat();
	public Entity.OnUpdateEffectContainer onUpdateEffectContainer;
	/// <summary>
	/// Two effect dictionaries, at indices 0 and 1, created in Awake and keyed by int.
	/// </summary>
	private Dictionary<int, Entity.EffectContainer>[] effectContainerMap;
	public float defaultAttackSpeedFactor = 1f;
	/// <summary>
	/// Static shift amount used when packing values; it is the same for every unit.
	/// </summary>
	private static int shiftRadix = 4;
	private bool isTwinkleEffect;
	private float baseAggroPoint = 1f;
	private SkillData[] skillDatas;
	private SkillData currSkillData;
	[NonSerialized]
	public List<int> equipSkillIDs;
	private float skill_target_direction_unit_width = 0.4f;
	private Dictionary<Entity, Entity> entityFindBufferDic = new Dictionary<Entity, Entity>();
	public Transform tmActionVisualFX;
	public Vector3 indicatorBasePos = Vector3.zero;
	public Vector3 indicatorBaseDir = Vector3.zero;
	public List<Vector3> indicatorPosition = new List<Vector3>();
	public List<Vector3> indicatorDirection = new List<Vector3>();
	public List<Entity> indicatorTarget = new List<Entity>();
	public List<Entity> skillTargetingList = new List<Entity>();
	private int haveProjectileCnt;
	private bool isReserveDestroy;
	/// <summary>
	/// Skill condition maps keyed by uint: one for active skills that toggle, one for passives that
	/// fire.
	/// </summary>
	private Dictionary<uint, Entity.SkillCondition> conditionSkillMap_activeToggle;
	private Dictionary<uint, Entity.SkillCondition> conditionSkillMap_passiveFire;
	private static int INDEX_ValidSkillFirstTarget;
	public float targetFindCycle = 0.5f;
	public float targetFindRange = 5f;
	private bool isToolMode;
	private float fDirectMoveSpeed = 1f;

	public Entity Target
	{
		get
		{
			return this.target;
		}
	}

	public bool FixTarget
	{
		get
		{
			return this.fixTarget;
		}
	}

	public int NextSkillIndex
	{
		get
		{
			return this.nextSkillIndex;
		}
		set
		{
			this.nextSkillIndex = value;
		}
	}

	public bool LockState
	{
		get
		{
			return this.lockState;
		}
		// Assigning the value the field already has does nothing. A real change on an alive,
		// active unit resets the state machine to Idle through a forced ChangeState.
		set
		{
			bool prevLockState = this.lockState;
			this.lockState = value;
			if (base.gameObject.activeInHierarchy && this.IsAlive && prevLockState != value)
			{
				this.ChangeState(Entity.State.Idle, true, false);
			}
		}
	}

	public string HitSoundNear
	{
		get
		{
			return this.strHitSoundNear;
		}
	}

	public string HitSoundFar
	{
		get
		{
			return this.strHitSoundFar;
		}
	}

	public BattleStrategy BattleStrategy
	{
		get
		{
			return this.battleStrategy;
		}
	}

	public Vector3 DiedPosition
	{
		get
		{
			return this.diedPosition;
		}
	}

	public bool SkipAnimSound
	{
		get
		{
			return this.skipDieSound;
		}
		set
		{
			this.skipDieSound = value;
		}
	}

	/// <summary>
	/// Switches the NavMeshAgent radius between the small value read in Start and the agent's
	/// original radius. It does nothing if the agent has not been fetched yet.
	/// </summary>
	public void AgentColiderChangeSize(bool sizeDown)
	{
		if (this.agent)
		{
			this.agent.radius = (sizeDown ? this.agentRadiusSmall : this.agentRadiusDefault);
		}
	}

	public Entity.State GetState
	{
		get
		{
			return this.state;
		}
	}

	/// <summary>
	/// Any hp at or below zero counts as dead, and Update then skips all of its per-frame upkeep.
	/// </summary>
	public bool IsAlive
	{
		get
		{
			return this.hp > 0f;
		}
	}

	public bool IsDead
	{
		get
		{
			return !this.IsAlive;
		}
	}

	/// <summary>
	/// Returns null when Init found no model child, which is expected for chests.
	/// </summary>
	public Collider ModelCollider
	{
		get
		{
			return (this.model != null) ? this.model.collider : null;
		}
	}

	public string Name
	{
		get
		{
			// NPC data takes precedence: its name code is looked up in NameStringTable, and
			// nickName is used only when no NPC data is set.
			if (this.m_NpcData != null)
			{
				return NameStringTable.GetNameString(this.m_NpcData.iNameCode);
			}
			return this.nickName;
		}
	}

	public string NameDebug
	{
		get
		{
			// A unit on the default Team value gets the first label and any other team gets the
			// second, followed by the name and debugID.
			return "[" + ((this.team == default(Team)) ? "적" : "아군") + "]" + this.Name + "(" + this.debugID + ")";
		}
	}

	/// <summary>
	/// Runs CoWarp as a coroutine. The coroutine does all of its work before its single yield, so
	/// the move has already happened by the time Warp returns.
	/// </summary>
	public void Warp(Vector3 destination, Quaternion rot)
	{
		base.StartCoroutine(this.CoWarp(destination, rot));
	}

	public void WarpOnlyMe(Vector3 destination, Quaternion rot)
	{
		base.StartCoroutine(this.CoWarpOnlyMe(destination, rot));
	}

	/// <summary>
	/// Moves both the transform and the NavMeshAgent. An identity rotation means the current facing
	/// is kept.
	/// </summary>
	private IEnumerator CoWarp(Vector3 destination, Quaternion rot)
	{
		base.transform.position = destination;
		if (rot != Quaternion.identity)
		{
			base.transform.rotation = rot;
		}
		this.agent.Warp(destination);
		// Bumps the area counter and resets spawnPosition, so later return-distance checks are
		// measured from the new spot.
		this.m_iArea++;
		this.spawnPosition = destination;
		if (this.m_friends != null)
		{
			// Brings along only friends whose leader is this unit and that are alive and not in
			// the None state. Each one is placed by formation and gets its own area counter
			// bumped.
			foreach (Entity friend in this.m_friends)
			{
				if (friend == null || friend.leader != this)
				{
					continue;
				}
				if (friend.GetState == Entity.State.None || friend.IsDead)
				{
					continue;
				}
				friend.SetPositionByFormation(true);
				friend.m_iArea++;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Same as CoWarp but without touching m_iArea, spawnPosition or any followers.
	/// </summary>
	private IEnumerator CoWarpOnlyMe(Vector3 destination, Quaternion rot)
	{
		base.transform.position = destination;
		if (rot != Quaternion.identity)
		{
			base.transform.rotation = rot;
		}
		this.agent.Warp(destination);
		yield return null;
	}

	private void Awake()
	{
		this.armorPropertyValues = new int[4];
		// Priorities for each state. Revival, Respawn and Reposition keep StateInfo's defaults.
		this.stateInfos[Entity.State.None] = new Entity.StateInfo { priority = 10 };
		this.stateInfos[Entity.State.Idle] = new Entity.StateInfo { priority = 8 };
		this.stateInfos[Entity.State.Wander] = new Entity.StateInfo { priority = 8 };
		this.stateInfos[Entity.State.Approach] = new Entity.StateInfo { priority = 7 };
		this.stateInfos[Entity.State.Attack] = new Entity.StateInfo { priority = 6 };
		this.stateInfos[Entity.State.Damage] = new Entity.StateInfo { priority = 5 };
		this.stateInfos[Entity.State.Knockback] = new Entity.StateInfo { priority = 4 };
		this.stateInfos[Entity.State.Knockdown] = new Entity.StateInfo { priority = 4 };
		this.stateInfos[Entity.State.Skill] = new Entity.StateInfo { priority = 3 };
		this.stateInfos[Entity.State.Move] = new Entity.StateInfo { priority = 2 };
		this.stateInfos[Entity.State.Die] = new Entity.StateInfo { priority = 1 };
		this.stateInfos[Entity.State.Corpse] = new Entity.StateInfo { priority = 1 };
		this.stateInfos[Entity.State.Extinction] = new Entity.StateInfo { priority = 1 };
		this.stateInfos[Entity.State.RunawayAttack] = new Entity.StateInfo { priority = 1 };
		this.stateInfos[Entity.State.TurnArround] = new Entity.StateInfo { priority = 1 };
		this.stateInfos[Entity.State.Revival] = new Entity.StateInfo();
		this.stateInfos[Entity.State.Respawn] = new Entity.StateInfo();
		this.stateInfos[Entity.State.Reposition] = new Entity.StateInfo();
		this.stateInfos[Entity.State.Horror] = new Entity.StateInfo { priority = 2 };
		this.stateInfos[Entity.State.ReturnMove] = new Entity.StateInfo { priority = 8 };
		// The bounds make an array of length 2, covering indices 0 and 1, each with an empty
		// dictionary.
		int firstIndex = 0;
		int lastIndex = 1;
		this.effectContainerMap = new Dictionary<int, Entity.EffectContainer>[lastIndex + 1];
		for (int i = firstIndex; i <= lastIndex; i++)
		{
			this.effectContainerMap[i] = new Dictionary<int, Entity.EffectContainer>();
		}
	}

	/// <summary>
	/// The extra type is fetched from GameFramework only while it still holds the default value,
	/// and is cached once a non-default value arrives. Only Normal and SkipViewAtCollection count
	/// as in-game types; the team mark is created only for those.
	/// </summary>
	private bool IsInGameExtraType()
	{
		if (this.m_npcExtraType == default(NPCExtraType))
		{
			this.m_npcExtraType = GameFramework.Instance.GetNPCExtraType(this.TableID);
		}
		switch (this.m_npcExtraType)
		{
		case NPCExtraType.Normal:
		case NPCExtraType.SkipViewAtCollection:
			return true;
		default:
			return false;
		}
	}

	private void Start()
	{
		if (GameManager.instance)
		{
			GameManager.instance.AddEntity(this);
		}
		this.m_bSkilltoMove = false;
		// SetGameData runs before Init and before the speed calculation, because moveSpeed feeds
		// approachAnimationSpeed.
		this.SetGameData();
		this.agent = base.GetComponent<NavMeshAgent>();
		// The agent's own radius becomes the default for AgentColiderChangeSize, and the small
		// radius comes from local config.
		this.agentRadiusDefault = this.agent.radius;
		this.agentRadiusSmall = LocalValueFloat.Get(LVKey.EntityAgentRadiusSmall);
		this.agent.stoppingDistance = 0f;
		this.Init();
		// Scales playback to the actual speed. For example, wanderSpeed 2.5 over aniMoveSpeed 1.5
		// gives about 1.67, and moveSpeed 6 over aniRunMoveSpeed 6 gives 1. Without both reference
		// speeds, approach speed falls back to moveSpeed over wanderSpeed.
		if (this.aniMoveSpeed > 0f && this.aniRunMoveSpeed > 0f)
		{
			this.wanderAnimationSpeed = ((this.wanderSpeed > 0f) ? (this.wanderSpeed / this.aniMoveSpeed) : 1f);
			this.approachAnimationSpeed = ((this.moveSpeed > 0f) ? (this.moveSpeed / this.aniRunMoveSpeed) : 1f);
		}
		else
		{
			this.wanderAnimationSpeed = 1f;
			this.approachAnimationSpeed = ((this.wanderSpeed > 0f) ? (this.moveSpeed / this.wanderSpeed) : 1f);
		}
		this.shadow = base.transform.FindChild("chr_shadow_mesh");
		if (this.shadow != null && RecvGlobalValue.g_iOptionShadow == 0)
		{
			this.shadow.gameObject.SetActive(false);
		}
		if (GameManager.instance != null && GameManager.instance.teamMark != null && this.IsInGameExtraType())
		{
			this.teamMark = Instantiate(GameManager.instance.teamMark) as Transform;
			if (this.teamMark != null)
			{
				this.teamMark.parent = base.transform;
				this.teamMark.localPosition = new Vector3(0f, 0.06f, 0f);
				this.teamMark.localScale = Vector3.one;
				foreach (ParticleSystem particle in this.teamMark.GetComponentsInChildren<ParticleSystem>())
				{
					// A size of zero or less counts as 1, then it is doubled. For example, 0.75
					// becomes 1.5 and 0 becomes 2. The mark is green when the unit shares the
					// player's team and red otherwise.
					particle.startSize = ((this.teamMarkSize <= 0f) ? 1f : this.teamMarkSize) * 2f;
					particle.startColor = ((GameManager.instance.player != null && GameManager.instance.player.team == this.team) ? Color.green : Color.red);
				}
			}
			this.ShowTeamMark(GameManager.instance.isInBattle);
		}
		// Missing hit points fall back to the child named "Hit", and the high, middle, low and
		// pick-mark transforms all reuse it when unassigned.
		if (this.hitTransform == null)
		{
			this.hitTransform = base.transform.FindChild("Hit");
		}
		if (this.hitTransform_high == null)
		{
			this.hitTransform_high = this.hitTransform;
		}
		if (this.hitTransform_middle == null)
		{
			this.hitTransform_middle = this.hitTransform;
		}
		if (this.hitTransform_low == null)
		{
			this.hitTransform_low = this.hitTransform;
		}
		if (this.pickMarkTransform == null)
		{
			this.pickMarkTransform = this.hitTransform;
		}
		// The spawn position is recorded here and again on every CoWarp.
		this.spawnPosition = base.transform.position;
		if (this.__fbEnable)
		{
			// Highlighting is attached once, only to units on the default team and only when
			// GameManager enables it, and it starts switched off.
			if (this.team == default(Team) && GameManager.instance.useTargetHighlight && !this.bTargetHighlightOn)
			{
				this.bTargetHighlightOn = true;
				this.highlightableObject = base.gameObject.AddComponent<HighlightableObject>();
				if (this.highlightableObject != null)
				{
					this.highlightableObject.ConstantOff();
				}
			}
			this.ChangeState(Entity.State.Idle, true, false);
		}
		this.CreateBaugeBar();
		// Summoned friends finish their full setup and are then hidden until they are activated.
		if (this.isSummonFriend)
		{
			base.gameObject.SetActive(false);
		}
		this.ClearCacheSfx();
		this.ClearCacheVfx();
	}

	/// <summary>
	/// Parents the gauge bar to this unit, visible only when GameManager's showGameUI is set.
	/// </summary>
	private void CreateBaugeBar()
	{
		if (GameManager.instance != null && GameManager.instance.prefebGaugeBar != null)
		{
			this.goGaugeBar = Instantiate(GameManager.instance.prefebGaugeBar, Vector3.zero, Quaternion.identity) as GameObject;
			if (this.goGaugeBar != null)
			{
				this.goGaugeBar.transform.parent = base.transform;
				this.goGaugeBar.SetActive(GameManager.instance.showGameUI);
			}
		}
	}

	public void Init()
	{
		// Looks up the model child by modelName. On failure it logs an error (chests excepted) and
		// leaves model null.
		this.model = base.transform.FindChild(this.modelName);
		if (this.model == null)
		{
			if (this.m_npcExtraType != NPCExtraType.Chest)
			{
				Debug.LogError(string.Concat(new object[]
				{
					this.Name,
					"[",
					this.TableID,
					"], Not found Model : ",
					this.modelName
				}));
			}
			return;
		}
		if (this.model.animation != null)
		{
			this.model.animation.wrapMode = WrapMode.Default;
		}
	}

	private void Update()
	{
		if (!this.IsAlive)
		{
			return;
		}
		// Cooldowns freeze during skill focus and pause, and each value is clamped at zero so it
		// never goes negative.
		if (!SkillFocusManager.IsFocusing() && !GameManager.isPauseGame && this.skillRemainTimes != null)
		{
			for (int i = 0; i < this.skillRemainTimes.Length; i++)
			{
				if (this.skillRemainTimes[i] > 0f)
				{
					this.skillRemainTimes[i] = Mathf.Max(this.skillRemainTimes[i] - Time.deltaTime, 0f);
				}
			}
		}
		// A move target is dropped once the unit stands inside its box, and an entity move target
		// is dropped once it is within attackRange.
		if (this.moveTarget != null && this.moveTarget.bounds.Contains(base.transform.position))
		{
			this.moveTarget = null;
		}
		if (this.moveEntityTarget != null)
		{
			float distance = Vector3.Distance(this.moveEntityTarget.transform.position, base.transform.position);
			if (this.attackRange >= distance)
			{
				this.moveEntityTarget = null;
			}
		}
		// At most one aggro record is removed per frame, and the loop breaks right after the
		// removal because changing the list invalidates the foreach. Records after the removed one
		// skip decay that frame. With a decay of 0.05 per second, aggro of 1 lasts 20 seconds.
		foreach (Entity.AggroInfo aggroInfo in this.m_aggroInfoList)
		{
			aggroInfo.AggroPoint -= Entity.aggroDecreaseFactor * Time.deltaTime;
			if (aggroInfo.AggroPoint < 0f)
			{
				aggroInfo.AggroPoint = 0f;
			}
			if (aggroInfo.target == null || aggroInfo.target.IsDead || aggroInfo.AggroPoint == 0f)
			{
				this.m_aggroInfoList.Remove(aggroInfo);
				break;
			}
		}
		if (this.summonedEntityList != null)
		{
			// Removes a single destroyed summon per frame, again breaking out to keep the
			// enumerator valid, and drops the list to null once it is empty.
			foreach (Entity summoned in this.summonedEntityList)
			{
				if (summoned == null)
				{
					this.summonedEntityList.Remove(summoned);
					break;
				}
			}
			if (this.summonedEntityList.Count <= 0)
			{
				this.summonedEntityList = null;
			}
		}
		// Dead indicator targets are first gathered and then removed, so the list is not changed
		// while it is being indexed.
		List<Entity> deadTargets = new List<Entity>();
		for (int j = 0; j < this.indicatorTarget.Count; j++)
		{
			if (this.indicatorTarget[j].IsDead)
			{
				deadTargets.Add(this.indicatorTarget[j]);
			}
		}
		foreach (Entity deadTarget in deadTargets)
		{
			this.indicatorTarget.Remove(deadTarget);
		}
		// Bosses recover maxMP times deltaTime each frame, which is a full bar per second before
		// any limit RecoverMP applies.
		if (this.isBoss)
		{
			float recoverAmount = this.maxMP * Time.deltaTime;
			this.RecoverMP(recoverAmount);
		}
	}

	/// <summary>
	/// Index 1 selects the high point and 3 the low one; 2 and any other value select the middle.
	/// If the chosen transform is null, the unit's own position is used.
	/// </summary>
	public Vector3 CalculateHitPosition(int hitTransformIndex = 2)
	{
		Transform hitPoint = this.hitTransform_middle;
		if (hitTransformIndex == 1)
		{
			hitPoint = this.hitTransform_high;
		}
		else if (hitTransformIndex == 3)
		{
			hitPoint = this.hitTransform_low;
		}
		return (hitPoint != null) ? hitPoint.position : base.transform.position;
	}
	
	/// <summary>
	/// Linear search that returns the first entry with a matching id, or null when none matches.
	/// </summary>
	private AttackData FindAttackData(string attackID)
	{
		for (int i = 0; i < this.attackDatas.Length; i++)
		{
			AttackData attackData = this.attackDatas[i];
			if (attackData.id == attackID)
			{
				return attackData;
			}
		}
		return null;
	}

	public void FireBullet(Transform bulletSource, Transform projectileTransform, bool useSmoothDestroy, int projectileIdx)
	{
		// A null projectileTransform means the entity's own projectile transform is used.
		if (projectileTransform == null)
		{
			projectileTransform = this.projectileTransform;
		}
		// In the Attack state, one Bullet is spawned only if attack data, a target and attack
		// range all check out. It takes the projectile point's local rotation and is bound to this
		// unit before Shoot.
		if (this.state == Entity.State.Attack)
		{
			if (this.currAttackData == null)
			{
				return;
			}
			if (this.target == null)
			{
				return;
			}
			if (this.IsInAttackRange(this.target) == false)
			{
				return;
			}
			Transform transform = ObjectManager.instance.CreateInstance(bulletSource, projectileTransform.position, projectileTransform.localRotation, null);
			if (transform == null)
			{
				return;
			}
			Bullet component = transform.GetComponent<Bullet>();
			if (component != null)
			{
				component.setData(this);
				component.Shoot();
			}
		}
		else
		{
			// Otherwise, the direction is from the unit to the projectile point on the XZ plane.
			// For example, a unit at (0,1,0) and a point at (1,2,1) give (1,0,1), normalized to
			// about (0.707,0,0.707).
			Vector3 position = base.transform.position;
			Vector3 position2 = projectileTransform.position;
			position.y = 0f;
			position2.y = 0f;
			Vector3 vector = position2 - position;
			vector.Normalize();
			this.FireBullet(bulletSource, projectileTransform.position, vector, projectileTransform.localEulerAngles, useSmoothDestroy, projectileIdx);
		}
	}

	public void FireBullet(Transform bulletSource, Vector3 firePos, Vector3 dir, Vector3 localAngle, bool useSmoothDestroy, int projectileIdx)
	{
		// Fires only in the Skill state unless tool mode is on, and needs current skill data with
		// a projectile entry at projectileIdx, otherwise it logs an error.
		if (this.state != Entity.State.Skill && !GameFramework.IsToolMode)
		{
			return;
		}
		if (this.currSkillData == null)
		{
			return;
		}
		if (this.currSkillData.skill == null)
		{
			return;
		}
		if (this.currSkillData.skill.projectiles == null || this.currSkillData.skill.projectiles.Length <= projectileIdx)
		{
			Debug.LogError(string.Concat(new object[]
			{
				this.Name,
				" : ",
				this.TableID,
				" : Not Projectile Setting : ",
				this.currSkillData.skill.Name,
				", ",
				this.currSkillData.skill.ID
			}));
			return;
		}
		SkillProjectile skillProjectile = this.currSkillData.skill.projectiles[projectileIdx];
		// The target count of the skill's first target entry is passed to every projectile, and 0
		// when the skill has no targets.
		int num = 0;
		if (this.currSkillData.skill.targets.Length > 0)
		{
			num = this.currSkillData.skill.targets[0].count;
		}
		bool flag = false;
		// A square area with a nonzero rotate speed, or more than one projectile, makes each shot
		// use its indicator's own direction instead of dir.
		if (skillProjectile.areaType == SkillProjectileAreaType.Square && (skillProjectile.rangeRotateSpeed > 0f || skillProjectile.rangeRotateSpeed < 0f))
		{
			flag = true;
		}
		bool flag2 = false;
		if (skillProjectile.prjCnt > 1 || flag)
		{
			flag2 = true;
		}
		// Indicator positions take precedence over indicator targets, and both are cycled with
		// modulo. For example, 5 projectiles over 2 positions use indices 0,1,0,1,0. With neither
		// list filled, position and forward stay zero and no target is set.
		for (int i = 0; i < skillProjectile.prjCnt; i++)
		{
			Vector3 relPos = Vector3.zero;
			Vector3 forward = Vector3.zero;
			Entity tgtObj = null;
			if (this.indicatorPosition.Count > 0)
			{
				int index = i % this.indicatorPosition.Count;
				relPos = this.indicatorPosition[index];
				if (flag2)
				{
					forward = this.indicatorDirection[index];
				}
				else
				{
					forward = dir;
				}
			}
			else if (this.indicatorTarget.Count > 0)
			{
				int index2 = i % this.indicatorTarget.Count;
				tgtObj = this.indicatorTarget[index2];
			}
			// Each shot gets a fresh parameter object carrying the skill, projectile, spawn data
			// and target before it is handed to FireBulletForSkillByIndicator.
			FireSkillByIndicatorParameter param = new FireSkillByIndicatorParameter();
			param.SetData(this.currSkillData.skill, skillProjectile, bulletSource, firePos, forward, localAngle, useSmoothDestroy, relPos, tgtObj, num, null, null);
			this.FireBulletForSkillByIndicator(param);
		}
	}
}
