/// <summary>
/// What GameManager is playing. A failed run of mode 0 returns to the dungeon list
/// (GameResultReportSpecialCoin). Normal, STAGE, SINGLE and ADVENTURE are other names some
/// callers use for the dungeon stage mode.
/// </summary>
public enum eGAMEMODE
{
	Dungeon = 0,
	PVP = 1,
	Wave = 2,
	GPVP = 3,
	NweGPVP = 4,
	Intro = 5,
	Normal = Dungeon,
	STAGE = Dungeon,
	SINGLE = Dungeon,
	ADVENTURE = Dungeon,
}

/// <summary>
/// Sides of a battle. A (the default) is the monster side, B the player's party and troops, C the
/// other party in PVP; ThirdPower units fight both.
/// </summary>
public enum Team
{
	A = 0,
	B = 1,
	C = 2,
	ThirdPower = 3,
	None = 4,
}

/// <summary>
/// Skill table values: the table accepts 1 to 4.
/// </summary>
public enum SkillType
{
	None = 0,
	ActiveFire = 1,
	ActiveToggle = 2,
	PassiveFire = 3,
	PassiveContinous = 4,
}

/// <summary>
/// Skill table values 0 and 1.
/// </summary>
public enum SkillManaType
{
}

/// <summary>
/// Skill target slots: 0 is an empty slot, the table accepts 1 to 11. The first three aim at the
/// caster's side; the indicator mesh list of the rest starts at EnemyNear (type - 3 - 1).
/// </summary>
public enum SkillTargetType
{
	None = 0,
	MySelf = 1,
	FriendsWithoutMe = 2,
	FriendsWithMe = 3,
	EnemyNear = 4,
	EnemyFoward = 5,
	EnemySector = 6,
	EnemyAround = 7,
	TargetedEnemyFoward = 8,
	TargetedEnemySector = 9,
	TargetedEnemyAround = 10,
	TargetNearExcludeTarget = 11,
}

/// <summary>
/// Skill fire conditions: 0 is an empty slot, the table accepts 1 to 5.
/// </summary>
public enum SkillConditionType
{
	NormalAttack = 1,
	NormalHit = 2,
	BelowHPRate = 3,
	StatusChange = 4,
	FiredActiveSkill = 5,
}

/// <summary>
/// Skill AI hints: 0 is an empty slot, the table accepts 1 to 3.
/// </summary>
public enum SkillAIType
{
}

/// <summary>
/// Non-targeting indicators; type n uses mesh n - 1 of GameManager.indicatorMeshList.
/// </summary>
public enum SkillIndicatorType
{
	StraightLineFromMe = 1,
	FanShapeOneFromMe = 2,
	FanShapeTwoFromMe = 3,
	FanShapeThreeFromMe = 4,
	CircleFromMe = 5,
	StraightLineFromTarget = 6,
	FanShapeOneFromTarget = 7,
	FanShapeTwoFromTarget = 8,
	FanShapeThreeFromTarget = 9,
	CircleFromTarget = 10,
}

/// <summary>
/// Projectile slots: 0 is an empty slot, the table accepts 1 to 6.
/// </summary>
public enum SkillProjectileType
{
	MagicMissile = 1,
	HomingMissile = 2,
	Boomerang = 3,
	Chain = 4,
	Area = 5,
	Attach = 6,
}

public enum SkillProjectileTraceType
{
	StraightLine = 0,
	Curve = 1,
}

public enum SkillProjectileLifeType
{
	Time = 0,
	Distance = 1,
}

public enum SkillProjectileAreaType
{
	Circle = 0,
	Square = 1,
}

/// <summary>
/// Which skill hits push the target back.
/// </summary>
public enum SkillPushType
{
	All = 1,
	NormalAttackOnly = 2,
	CriticalAttackOnly = 3,
}

/// <summary>
/// Value rows of the skill description (child "Label_" + value).
/// </summary>
public enum SkillAbilityIndex
{
	SkillType = 0,
	Level = 1,
	Mana = 2,
	CoolTime = 3,
	Range = 4,
}

/// <summary>
/// Troop classes (NPC unique table). The value names the class icons ("l_Icon_" + value) and the
/// sort toggles; 0 is "all".
/// </summary>
public enum TroopClassType
{
	None = 0,
	Attacker = 1,
	Defender = 2,
	Ranger = 3,
	Wizard = 4,
	Healer = 5,
	Hitter = 6,
	NONE = None,
}

/// <summary>
/// Set group of a troop (NPC unique and set tables); 0 is no set. eTroopsSetting troops get no
/// skills.
/// </summary>
public enum TroopSetType
{
	eTroopsSetting = -1,
}

/// <summary>
/// Special NPCs (NPC table). A default (None) value is filled in from the NPC table when a unit
/// is set up.
/// </summary>
public enum NPCExtraType
{
	None = 0,
	Normal = 1,
	Chest = 2,
	Tower = 3,
	DoNotAttack = 4,
	IntroPortal = 5,
	IntroCircle = 6,
	SkipViewAtCollection = 7,
	EvolutionNpc = 8,
	SkillUpNpc = 9,
}

/// <summary>
/// Elements. Fire, Water and Wind beat each other in a circle (the winner of X is X % 3 + 1).
/// Max also stands for "every element" in set effects.
/// </summary>
public enum PropertyType
{
	None = 0,
	Fire = 1,
	Water = 2,
	Wind = 3,
	Max = 4,
	All = 5,
}

public enum PropertyRelation
{
	Equivalent,
	Superior,
	Inferior,
}

/// <summary>
/// Prefab variants of an NPC; E_WAIT is the plain prefab.
/// </summary>
public enum eENTITY_PREFAB_TYPE
{
	E_WAIT = 0,
}

/// <summary>
/// Hero roles: a hero table ID divided by 1000000 is the role, and the first hero role follows
/// vanguard.
/// </summary>
public enum eUnitRoleType
{
	vanguard = 900,
}

/// <summary>
/// Lock state of an NPC card (the server's npc_lock).
/// </summary>
public enum LockState
{
	UNLOCK = 0,
	LOCK = 1,
}

/// <summary>
/// Keys of the LocalValue tables: an element of the table is read when its name is a member.
/// </summary>
public enum LVKey
{
	AggroArcher,
	AggroAttacker,
	AggroDefender,
	AggroHealer,
	AggroKnight,
	AggroMage,
	AggroRanger,
	AggroWizard,
	EntityAgentRadiusSmall,
	HealDoingPenaltyTimeSec,
	HeroAniRunMoveSpeed,
	IntroCameraZoom,
	MainLobbyLeaderBoardButtonDelay,
	MyTroopsRelocationWaitTimeSec,
	OptionSoundAddValue,
	SkillAutoChanceForHero,
	SkillAutoChanceForMobHard,
	SkillAutoChanceForMobNormal,
	SkillAutoChanceForMobVeryHard,
	SkillAutoChanceForTroops,
	SkillFocusZoom,
	SkillTargetConfirmScale,
	SkillTargetDragLineDisableColorBlue,
	SkillTargetDragLineDisableColorGreen,
	SkillTargetDragLineDisableColorRed,
	SkillTargetDragLineLayer,
	SkillTargetDragLineWidth,
	SkillTargetIndicatorColorBlue,
	SkillTargetIndicatorColorGreen,
	SkillTargetIndicatorColorRed,
	SkillTargetIndicatorLayer,
	SkillTargetIndicatorScale,
	SkillTargetTwinkleColorAlpha,
	SkillTargetTwinkleColorBlue,
	SkillTargetTwinkleColorGreen,
	SkillTargetTwinkleColorRed,
	SkillTargetTwinkleCycleTime,
}

/// <summary>
/// Game events ActionManager.Play reports.
/// </summary>
public enum eGameEventAction
{
	Action_Login,
	Action_Logined,
	Action_Click_Login,
	Action_Click_NameInput,
	Action_CharSelect,
	Action_Click_MainButton,
	Action_StartDungeon,
	Action_Attack,
	Action_Damage,
	Action_Killed,
	Action_Levelup,
	Action_GetGold,
	Action_GetGarnet,
	Action_GetGearItem,
	Action_GetTroop,
	Action_Gacha,
	Action_Compose,
	Action_Troop_Levelup,
	Action_Troop_Enchant,
	Action_Troop_SkillLevelup,
	Action_NpcUpgradeCount,
	Action_NpcEvolutionCount,
	Action_NpcSkillLevelUpCount,
	Action_LevelExpand,
	Action_PVP,
	Action_WaveDungeonPlayCount,
	Action_DailyMissionClear,
	Action_WeeklyMissionClear,
	Action_MonthlyMissionClear,
	Action_QuestMissionComplete,
	Action_FriendInvite,
	Action_SendFriendShip,
	Action_Sns_connection,
	Action_GuildCreateOrJoin,
	Action_GuildAttendance,
	Action_GuildDonate,
	Action_GuildDungeon,
	Action_GuildMember_SendHeart,
	Action_Write_GuildBoard,
	Action_GuildWar_Start,
	Action_GuildWar_Win,
	Action_GuildWar_Lose,
}

/// <summary>
/// Auto heal of healer troops: after each try the healer waits healDoingPenaltyTimeSec (the
/// LocalValueFloat HealDoingPenaltyTimeSec), and it casts only while a live unit of the
/// controlled side is hurt.
/// </summary>
public class autoHealValue
{
	public static autoHealValue instance = new autoHealValue();

	public float healDoingPenaltyTimeSec
	{
		get { return LocalValueFloat.Get(LVKey.HealDoingPenaltyTimeSec); }
	}

	public static bool isHealTiming()
	{
		Entity control = GameManager.instance.GetControlTarget();
		if (control == null)
			return false;

		if (IsHurt(control))
			return true;

		for (int i = 0; i < control.m_friends.Count; ++i)
		{
			if (IsHurt(control.m_friends[i]))
				return true;
		}
		return false;
	}

	static bool IsHurt(Entity entity)
	{
		return entity != null && entity.IsAlive && entity.gameObject.activeSelf && entity.hp < entity.MaxHP;
	}
}

/// <summary>
/// Guide steps of the NPC slot tutorials that point at a reward troop's card (FirstNpcSlotOpen
/// resumes at step 21, SecondNpcSlotOpen at step 19).
/// </summary>
public enum eTutorial_Self
{
	NpcSlot2 = 19,
	NpcSlot1 = 21,
}

/// <summary>
/// First guide message of a tutorial.
/// </summary>
public enum eTutorial
{
	TUTORIAL_COLLECTION = (int)eGameMessage.MESSAGE_TUTORIAL_COLLECTION_0,
}
