/*
 * Base class and condition steps of scripted triggers. cBaseTrigger holds the shared lifecycle.
 * Init stores the owning ScriptTrigger and calls Initialize only for steps marked __bUsed. Update
 * runs PreUpdate, then Run, until Run first returns true; after that Result stays true and Update
 * returns false. Conditions poll game state in Run: shared flag values, elapsed time, an entity's
 * state, presence in an area, arrival of controlled troops, boss health, stage start, or an
 * external Fire flag. cConObjStatus stores the matched entity as the ScriptTrigger's
 * LastDieEntity, which actions read later.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class cBaseTrigger
{
	public enum TriggerType
	{
		None = 0,

//
//		Trigger
//
		ConValue,
		ConTimeElaped,
		ConObjStatus,
		ConInArea,
		ConPlayerInArea,
		ConControlEntityInArea,
		ConBossSummon,
		ConStageStart,
		ConFire,
//
//		Actions
//
		ActValue,
		ActGoToScene,
		ActActiveObject,
		ActLight,
		ActCam,
		ActCamMove,
		ActCamEvent,
		ActClearGame,
		ActJump,
		ActPlayerJump,
		ActFadeInOut,
		ActKillPlayer,
		ActKillTarget,
		ActSetMoveTarget,
		ActMoveToEncounterPosition,
		ActCutScene,
		ActUnitFreeze,
		ActRewind,
		ActMyTroopsRelocation,
	};

	public TriggerType triggerType;

	/// <summary>
	/// Steps left false are never initialised or run, and Update returns false for them.
	/// </summary>
	public bool __bUsed = false;

	private bool bResult = false;
	public ScriptTrigger scriptTrigger;

	public cBaseTrigger(TriggerType triggerType)
	{
		this.triggerType = triggerType;
	}

	public virtual void Init(ScriptTrigger scriptTrigger)
	{
		this.scriptTrigger = scriptTrigger;

		if(!__bUsed)
			return;

		Initialize();
	}

	protected virtual void PreUpdate()
	{

	}

	/// <summary>
	/// Returns true only on the call where Run first succeeds; later calls return false while
	/// Result stays true. PreUpdate still runs on every call of a used step.
	/// </summary>
	public bool Update()
	{
		if(!__bUsed)
			return false;

		PreUpdate();

		if(bResult)
			return false;

		bResult = baseRun();
		return bResult;
	}

	public bool Result()
	{
		return bResult;
	}

	//초기화 만용
	//Init Function
	protected virtual void Initialize()
	{

	}


	//Execute Function
	private bool baseRun()
	{

		bool bValue = Run();

		return bValue;
	}


	/// <summary>
	/// Default step never finishes.
	/// </summary>
	protected virtual bool Run()
	{
		return false;
	}
}

[System.Serializable]
public class cConValue : cBaseTrigger
{
	public bool __bTriggerValue = false;

	[System.NonSerialized]
	public cTriggerValue __Value;
	public string strKey = string.Empty;
	public cConValue() : base(cBaseTrigger.TriggerType.ConValue){  }

	/// <summary>
	/// Binds to the first shared value with a matching key; with no match the condition is switched
	/// off and never passes.
	/// </summary>
	protected override void Initialize()
	{
		foreach(cTriggerValue Obj in ScriptTriggerManager.instance.lTrigger)
		{
			if(Obj.strKey == strKey)
			{
				__Value = Obj;
				return;
			}
		}

		__bUsed = false;
	}

	/// <summary>
	/// Passes when the shared value equals __bTriggerValue, or when no value is bound.
	/// </summary>
	protected override bool Run()
	{
		if(__Value != null)
		{
			if(__Value.bValue == __bTriggerValue)
				return true;
		}
		else
		{
			return true;
		}

		return false;
	}
}

[System.Serializable]
public class cConTimeElaped : cBaseTrigger
{
	public float __fStartTime = 10.0f;
	public float __fAccumulateTime = 10.0f;

	public cConTimeElaped() : base(cBaseTrigger.TriggerType.ConTimeElaped){  }

	/// <summary>
	/// Any non-zero __fStartTime is replaced by the current time, so the wait counts from
	/// initialisation. Example: initialised at 30 s with __fAccumulateTime 10, it passes from 40 s;
	/// a start of 0 counts from game start.
	/// </summary>
	protected override void Initialize()
	{
		if(__fStartTime != 0.0f)
			__fStartTime = Time.time;
	}

	protected override bool Run()
	{
		float fDT = Time.time - __fStartTime;

		if(fDT >= __fAccumulateTime)
			return true;

		return false;
	}
}

[System.Serializable]
public class cConObjStatus : cBaseTrigger
{
	public Entity.State __eStatus;

	public DummyEntity __dummyEntity;

	[UnityEngine.HideInInspector]
	public Entity __objEntity;

	public cConObjStatus() : base(cBaseTrigger.TriggerType.ConObjStatus){  }

	protected override bool Run()
	{
		if(__dummyEntity != null)
		{
			__objEntity = __dummyEntity.entity;
		}

		// A missing entity counts as met.
		if(__objEntity == null)
			return true;
		
		// Die also matches Corpse and Extinction, so an entity already past dying still counts.
		if(__eStatus == Entity.State.Die)//GetInjury으로 하면 죽는 중에 처리가 넘어갈 수도 있음
		{
			switch(__objEntity.GetState)
			{
			case Entity.State.Corpse:
			case Entity.State.Extinction:
			case Entity.State.Die:
				// Records the matched entity, which cActActiveObject uses for chest timing.
				if(scriptTrigger)
					scriptTrigger.LastDieEntity = __objEntity;
				return true;
			}
		}
		else if(__objEntity.GetState == __eStatus)
		{
			if(scriptTrigger)
				scriptTrigger.LastDieEntity = __objEntity;
			return true;
		}

		return false;
	}
}

[System.Serializable]
public class cConInArea : cBaseTrigger
{
	public GameObject __objArea;

	public DummyEntity __dummyEntity;

	[UnityEngine.HideInInspector]
	public Entity __objEntity;

	public cConInArea() : base(cBaseTrigger.TriggerType.ConInArea){  }

	public cConInArea(cBaseTrigger.TriggerType TriggerType_) : base(TriggerType_){  }

	protected override bool Run()
	{
		if(__dummyEntity != null)
		{
			__objEntity = __dummyEntity.entity;
		}

		// A missing area or entity counts as met.
		if(__objArea == null || __objEntity == null)
			return true;

		//이부분에서도 null처리가 필요하여 넣었음

		if(__objArea.collider.bounds.Contains(__objEntity.transform.position))
		{
			if(GameManager.instance != null)
				Object.DestroyObject(__objArea);
			return true;
		}

		return false;
	}
}

[System.Serializable]
public class cConPlayerInArea : cConInArea
{
	bool m_bEnablePlayerParty = false;

	public cConPlayerInArea() : base(cBaseTrigger.TriggerType.ConPlayerInArea) {  }

	/// <summary>
	/// Checks the player or its leader; base Run still prefers __dummyEntity's entity when one is
	/// set.
	/// </summary>
	protected override bool Run()
	{
		__objEntity = GameManager.instance.player;
		if(__objEntity.leader != null)
		{
			__objEntity = __objEntity.leader;
		}

		return base.Run();
	}
}

[System.Serializable]
public class cConControlEntityInArea : cBaseTrigger
{
	/// <summary>
	/// Target positions of entities sent by addInfoAndMove; arrival is checked against these.
	/// </summary>
	private Dictionary<Entity, Vector3> moveTargetPosMap = new Dictionary<Entity, Vector3>();
	
	public cConControlEntityInArea() : base(cBaseTrigger.TriggerType.ConControlEntityInArea) {  }
	
	/// <summary>
	/// Arrival tolerance; the target's height is set to the entity's height before comparing.
	/// </summary>
	private static float AllowDistance = 0.3f;

	public void clearInfo()
	{
		moveTargetPosMap.Clear();
	}

	public bool isContain(Entity entity)
	{
		if(moveTargetPosMap.ContainsKey(entity))
		{
			return true;
		}

		return false;
	}

	public void addOriPos(Entity entity, Vector3 pos)
	{
		//만약오리지날 위치는 추가 하지 않습니다.
	}

	public void addInfoAndMove(Entity entity, Vector3 pos)
	{
		moveTargetPosMap.Add(entity, pos);

		entity.Move(pos, false, true, false);
	}
	
	/// <summary>
	/// Entities with no recorded target count as arrived here, while checkDistance treats them as
	/// not arrived.
	/// </summary>
	public bool didYouArrive(Entity entity)
	{
		Vector3 pos;
		if (moveTargetPosMap.TryGetValue(entity, out pos) == false)
		{
			return true;
		}
		
		pos.y = entity.transform.position.y; 
		if(AllowDistance >= entity.ComputeDistance(pos))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Issues the move again only while the entity is still beyond the tolerance, and returns
	/// whether it did.
	/// </summary>
	public bool checkMove(Entity entity)
	{
		Vector3 pos;
		if (moveTargetPosMap.TryGetValue(entity, out pos) == false)
		{
			return false;
		}
		
		pos.y = entity.transform.position.y;
		if(AllowDistance >= entity.ComputeDistance(pos))
		{
			return false;
		}

		entity.Move(pos, false, true, false);
		return true;
	}

	private bool checkDistance(Entity entity)
	{
		Vector3 pos;
		if (moveTargetPosMap.TryGetValue(entity, out pos) == true)
		{
			pos.y = entity.transform.position.y;
			//거리 차이가 일정 거리 이하 도착으로 판단
			if(AllowDistance >= entity.ComputeDistance(pos))
			{
				return true;

			}
		}

		return false;
	}

	/// <summary>
	/// Passes when the controlled entity is alive and at its target and every living friend is at
	/// its target. Dead friends are skipped, and a dead or missing controlled entity keeps the
	/// condition waiting.
	/// </summary>
	protected override bool Run()
	{
		int count = 0;
		// 내 조작유닛을 state=Die 상태 이면 1명 카운트 한다. 내가 생각 못한 상황이면 return false를 한다.
		//
		// 내 조작 유닛 위치 체크
		// 내 부대 유닛을 sate = Die 상태 이면 1명 카운트 한다.
		// 내 조작 유닛 까지는 die 된 상황이면 1명 카운트 한다.
		// 전원(카운트가 내부대+직접조작유닛 수)이면 Trigger 실행 return true;
		// 1명이라도 위치에 도착 하지 않았으면 return false;
		Entity entityMainControl = GameManager.instance.GetControlTarget();
		if(entityMainControl != null)
		{
			if(entityMainControl.IsDead)
			{
				count++;
				return false;
			}
			
			if(!checkDistance(entityMainControl))
				return false;
			
			//주조작 유닛 도착해 있음.
			//내 부대 유닛 하나씩 위치 확인.
			int nMaxTroops = entityMainControl.m_friends.Count;
			for(int i = 0; i < nMaxTroops; i++)
			{
				Entity entity = entityMainControl.m_friends[i];
				if(entity.IsDead)
				{
					count++;
					continue;
				}
				
				if(!checkDistance(entity))
					return false;
			}
		}
		//전원이 다 죽었습니다.
		if(entityMainControl == null || count == entityMainControl.m_friends.Count+1)
			return false;
		
		return true;
	}
}

[System.Serializable]
public class cConBossSummon : cBaseTrigger
{
	public DummyEntity __dummyEntity;
	public string entityStageName;

	[UnityEngine.HideInInspector]
	public Entity __objEntity;

	public float hpRemainRate = 0.5f;
	
	public cConBossSummon() : base(cBaseTrigger.TriggerType.ConBossSummon) {  }

	protected override bool Run()
	{
		if(__dummyEntity != null)
		{
			__objEntity = __dummyEntity.entity;
		}

		if(__objEntity == null)
			return true;
		
		//보스 현재 체력이 전체 체력의 일정 비율보다 낮을 때 실행된다.
		float percentHP = __objEntity.hp / __objEntity.MaxHP;
		if(hpRemainRate >= percentHP)
			return true;

		return false;
	}

}
[System.Serializable]
public class cConStageStart : cBaseTrigger
{
	public cConStageStart() : base(cBaseTrigger.TriggerType.ConStageStart) {  }
	
	protected override bool Run()
	{
		if(GameManager.g_bGameStart)
			return true;

		return false;
	}
}

[System.Serializable]
public class cConFire : cBaseTrigger
{
	/// <summary>
	/// Set from outside; the condition passes on the first update after it becomes true.
	/// </summary>
	public bool Fire = false;

	public cConFire() : base(cBaseTrigger.TriggerType.ConFire) { }

	protected override bool Run()
	{
		return Fire;
	}
}
