using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One scripted step of a stage. Its DummyEntity children stand for the group's units, which are
/// created hidden when the trigger wakes. Once every condition in use has passed, every action in
/// use is run each frame until it reports done.
/// </summary>
public class ScriptTrigger : MonoBehaviour
{
	/// <summary>
	/// Name of the scene object that marks where the player's hero starts.
	/// </summary>
	public const string PLAYER_POSITION = "PlayerPosition";

	[System.Serializable]
	public class ConditionType
	{
		public cConValue				_ConValue				= new cConValue();
		public cConTimeElaped			_ConTimeElaped			= new cConTimeElaped();
		public cConObjStatus			_ConObjStatus			= new cConObjStatus();
		public cConInArea				_ConInArea				= new cConInArea();
		public cConPlayerInArea			_ConPlayerInArea		= new cConPlayerInArea();
		public cConControlEntityInArea	_ConControlEntityInArea	= new cConControlEntityInArea();
		public cConBossSummon			_ConBossSummon			= new cConBossSummon();
		public cConStageStart			_ConStageStart			= new cConStageStart();
		public cConFire					_ConFire				= new cConFire();

		public cBaseTrigger[] GetList()
		{
			return new cBaseTrigger[] { _ConValue, _ConTimeElaped, _ConObjStatus, _ConInArea, _ConPlayerInArea,
				_ConControlEntityInArea, _ConBossSummon, _ConStageStart, _ConFire };
		}
	}

	[System.Serializable]
	public class ActionType
	{
		public cActValue					_ActValue					= new cActValue();
		public cActGoToScene				_ActGoToScene				= new cActGoToScene();
		public cActActiveObject				_ActActiveObject			= new cActActiveObject();
		public cActLight					_ActLight					= new cActLight();
		public cActCam						_ActCam						= new cActCam();
		public cActCamMove					_ActCamMove					= new cActCamMove();
		public cActCamEvent					_ActCamEvent				= new cActCamEvent();
		public cActClearGame				_ActClearGame				= new cActClearGame();
		public cActJump						_ActJump					= new cActJump();
		public cActPlayerJump				_ActPlayerJump				= new cActPlayerJump();
		public cActFadeInOut				_ActFadeInOut				= new cActFadeInOut();
		public cActKillPlayer				_ActKillPlayer				= new cActKillPlayer();
		public cActKillTarget				_ActKillTarget				= new cActKillTarget();
		public cActSetMoveTarget			_ActSetMoveTarget			= new cActSetMoveTarget();
		public cActMoveToEncounterPosition	_ActMoveToEncounterPosition	= new cActMoveToEncounterPosition();
		public cActCutScene					_ActCutScene				= new cActCutScene();
		public cActUnitFreeze				_ActUnitFreeze				= new cActUnitFreeze();
		public cActRewind					_ActRewind					= new cActRewind();
		public cActMyTroopsRelocation		_ActMyTroopsRelocation		= new cActMyTroopsRelocation();

		public cBaseTrigger[] GetList()
		{
			return new cBaseTrigger[] { _ActValue, _ActGoToScene, _ActActiveObject, _ActLight, _ActCam, _ActCamMove,
				_ActCamEvent, _ActClearGame, _ActJump, _ActPlayerJump, _ActFadeInOut, _ActKillPlayer, _ActKillTarget,
				_ActSetMoveTarget, _ActMoveToEncounterPosition, _ActCutScene, _ActUnitFreeze, _ActRewind,
				_ActMyTroopsRelocation };
		}
	}

	public ConditionType _ConditionType = new ConditionType();
	public ActionType _ActionType = new ActionType();

	/// <summary>
	/// Progress step this trigger's group stands for; -1 means no explicit step.
	/// </summary>
	public int groupIndex = -1;

	Entity lastDieEntity;
	Vector3? lastPosition;

	bool m_bEntitiesCreated = false;
	bool m_bInitialized = false;
	bool m_bConditionPassed = false;
	bool m_bFinished = false;

	cBaseTrigger[] m_arrCondition;
	cBaseTrigger[] m_arrAction;

	/// <summary>
	/// The last unit a status condition saw reach its state; setting it also keeps where it stood.
	/// </summary>
	public Entity LastDieEntity
	{
		get { return lastDieEntity; }
		set
		{
			lastDieEntity = value;
			if(value != null)
				lastPosition = value.transform.position;
		}
	}

	public Vector3? LastPosition
	{
		get { return lastPosition; }
	}

	void Awake()
	{
		if(ScriptTriggerManager.instance != null)
			ScriptTriggerManager.instance.Register(this);

		CreateEntities();
	}

	void Start()
	{
		if(!m_bInitialized)
			Initialize();
	}

	/// <summary>
	/// Creates one hidden unit per dummy child. The stage's position table picks the unit by stage,
	/// trigger name, dummy name and difficulty; the dummy's own table ID is used when it has no row.
	/// </summary>
	void CreateEntities()
	{
		if(m_bEntitiesCreated || GameManager.instance == null)
			return;

		m_bEntitiesCreated = true;

		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		string stageName = (stage != null) ? stage.SceneString : Application.loadedLevelName;
		int difficulty = GameManager.GetStageDifficulty(stage);

		foreach(DummyEntity dummy in GetComponentsInChildren<DummyEntity>(true))
		{
			if(dummy.entity != null)
				continue;

			NPCPositionData positionData = null;
			int tableID = dummy.tableID;
			int level = 1;

			if(GameFramework.Instance._NPCPositionTable != null
				&& GameFramework.Instance._NPCPositionTable.GetData(stageName, name, dummy.name, difficulty, out positionData)
				&& positionData.npcTableID > 0)
			{
				tableID = positionData.npcTableID;
				level = positionData.npcLevel;
			}
			else
			{
				positionData = null;
			}

			if(tableID <= 0)
				continue;

			Entity entity = GameManager.instance.CreateEnemy(tableID, level, 0, 1, dummy.transform.position, dummy.transform.rotation,
				false, null, positionData, Team.A);
			if(entity == null)
				continue;

			if(positionData != null)
			{
				entity.transform.localScale *= positionData.scale;
				entity.isBoss = positionData.IsBoss;
			}

			// Hidden until an action or a camera event brings the group out.
			entity.gameObject.SetActive(false);
			dummy.entity = entity;
		}
	}

	/// <summary>
	/// Starts the trigger over: every step in use is set up again and the conditions are checked
	/// from the next frame.
	/// </summary>
	public void Initialize()
	{
		CreateEntities();

		m_bInitialized = true;
		m_bConditionPassed = false;
		m_bFinished = false;

		m_arrCondition = _ConditionType.GetList();
		m_arrAction = _ActionType.GetList();

		for(int i = 0; i < m_arrCondition.Length; i++)
			m_arrCondition[i].Init(this);

		for(int i = 0; i < m_arrAction.Length; i++)
			m_arrAction[i].Init(this);
	}

	void Update()
	{
		if(!m_bInitialized || m_bFinished)
			return;

		if(!m_bConditionPassed)
		{
			bool bPassed = true;
			for(int i = 0; i < m_arrCondition.Length; i++)
			{
				cBaseTrigger condition = m_arrCondition[i];
				if(!condition.__bUsed)
					continue;

				condition.Update();
				if(!condition.Result())
					bPassed = false;
			}

			if(!bPassed)
				return;

			m_bConditionPassed = true;
		}

		bool bDone = true;
		for(int i = 0; i < m_arrAction.Length; i++)
		{
			cBaseTrigger action = m_arrAction[i];
			if(!action.__bUsed)
				continue;

			action.Update();
			if(!action.Result())
				bDone = false;
		}

		m_bFinished = bDone;
	}

	/// <summary>
	/// Shows and frees every hidden unit of the group at once and counts them as the current group;
	/// the stage's progress moves on as when an action brings a group out.
	/// </summary>
	public void SummonEntities()
	{
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);

		CreateEntities();

		bool bSummoned = false;
		foreach(DummyEntity dummy in GetComponentsInChildren<DummyEntity>(true))
		{
			Entity entity = dummy.entity;
			if(entity == null || entity.IsDead || entity.gameObject.activeSelf)
				continue;

			entity.gameObject.SetActive(true);
			entity.SetEnable();
			GameManager.instance.CurrentGroupEntityList.Add(entity);
			bSummoned = true;
		}

		if(!bSummoned)
			return;

		if(groupIndex != -1)
			GameManager.instance.UpdateProgressStateCurrent(groupIndex);
		else
			GameManager.instance.IncreaseProgressStateCurrent();
	}

	/// <summary>
	/// Brings one unit out after a delay that does not run while the game is paused.
	/// </summary>
	public void StartDelayActive(Entity entity, float delaySec)
	{
		StartCoroutine(coDelayActive(entity, delaySec));
	}

	IEnumerator coDelayActive(Entity entity, float delaySec)
	{
		float elapsed = 0f;
		while(elapsed < delaySec)
		{
			if(!GameManager.isPauseGame)
				elapsed += Time.deltaTime;
			yield return null;
		}

		if(entity == null)
			yield break;

		entity.gameObject.SetActive(true);
		entity.SetEnable();
		GameManager.instance.CurrentGroupEntityList.Add(entity);
	}
}
