/*
 * Action steps of scripted stage triggers: each class derives from cBaseTrigger, is configured
 * through serialized fields, and implements Run, which the base Update calls until it first
 * returns true. Steps that finish at once return true from their first call. Timed ones (light
 * colour, camera zoom and move, fade, jump delay, event delay) add up Time.deltaTime in their own
 * fields and return false until done. Several resolve a DummyEntity placeholder to its real
 * Entity, either once in Initialize or on every Run. cActActiveObject reads the owning
 * ScriptTrigger's LastDieEntity and LastPosition, and cActCamEvent finishes through a callback
 * that activates follow-up triggers and restores the game UI.
 */
using UnityEngine;

[System.Serializable]
public class cActValue : cBaseTrigger
{
	/// <summary>
	/// Value written into the shared cTriggerValue when this step runs; a cConValue with the same
	/// key can wait for it.
	/// </summary>
	public bool __bTriggerValue = false;

	[System.NonSerialized]
	public cTriggerValue __Value;
	public string strKey = string.Empty;
	public cActValue() : base(cBaseTrigger.TriggerType.ActValue){  }

	/// <summary>
	/// Binds to the first shared value whose key equals strKey; when none matches, the step
	/// switches itself off so Update skips it.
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
	/// Sets the flag and finishes in the same call; with no bound value it still reports done.
	/// </summary>
	protected override bool Run()
	{
		if(__Value != null)
		{
			__Value.bValue = __bTriggerValue;
		}

		return true;
	}
}

//스테이지 이동
[System.Serializable]
public class cActGoToScene : cBaseTrigger
{
	public string __strSceneName;
	public cActGoToScene() : base(cBaseTrigger.TriggerType.ActGoToScene){  }

	protected override bool Run()
	{
		// An empty scene name leaves the step unfinished, so it is tried again on the next update.
		if(__strSceneName.Length == 0)
			return false;

		GameFramework.Instance.GotoScene(__strSceneName, false, false);

		return true;
	}
}
//활성화,비활성화
[System.Serializable]
public class cActActiveObject : cBaseTrigger
{
	public GameObject[] __ObjectList;

	/// <summary>
	/// When set, each entity enabled here is marked DoNotAttack.
	/// </summary>
	public bool isDoNotAttackEntity;
	public cActActiveObject() : base(cBaseTrigger.TriggerType.ActActiveObject){  }
	public bool __bEnabled = true;

	/// <summary>
	/// Fallback delay in seconds for a chest when the dying entity reports no positive die
	/// animation time.
	/// </summary>
	static float dieAnimationTImeSecDefault = 2.5f;
	/// <summary>
	/// Placeholders resolve to their entity, and plain objects are toggled directly. Enabled
	/// entities join the current group list. Chests spawn where the last watched entity died, after
	/// its die animation. Disabled entities are reset to Idle and destroyed. Objects with no entity
	/// are only toggled, and any ScriptTrigger on them is re-initialised. Progress advances once if
	/// any entity was enabled.
	/// </summary>
	protected override bool Run()
	{
		bool enableEntity = false;
		ScriptTrigger scriptTriggerSetting = null;
		// The group list is rebuilt on every call. A delayed chest in the branch below is skipped,
		// so it is not added to the list.
		GameManager.instance.CurrentGroupEntityList.Clear();
		for (int i = 0; i < __ObjectList.Length; i++)
		{
			GameObject entity_ = __ObjectList[i];
			if(entity_ == null)
				continue;
			
			Entity entity = null;
			DummyEntity dummy = entity_.GetComponent<DummyEntity>();
			if(dummy != null)
			{
				entity = dummy.entity;
				// The first placeholder's parent ScriptTrigger supplies the group index used for
				// progress after the loop.
				if(scriptTriggerSetting == null)
					scriptTriggerSetting = dummy.transform.parent.GetComponent<ScriptTrigger>();
			}
			else
			{
				// A plain object is toggled first, and its Entity is looked up only when enabling,
				// so a disabled plain object falls through to the last branch.
				entity_.SetActive(__bEnabled);
				if(__bEnabled)
					entity = entity_.GetComponent<Entity>();
			}
			
			if(__bEnabled && entity != null)
			{
				NPCExtraType npcExtraType = GameFramework.Instance.GetNPCExtraType(entity.TableID);
				// A chest is moved to LastPosition and shown after the die animation of
				// LastDieEntity, which a cConObjStatus on the same ScriptTrigger records. Without
				// a recorded entity or position, it is enabled at once like any other entity.
				if(npcExtraType == NPCExtraType.Chest)
				{
					GameManager.g_bIsNotTimer = true;
					Entity lastEntity = scriptTrigger != null ? scriptTrigger.LastDieEntity : null;
					if(scriptTrigger != null && lastEntity != null)
					{
						if(scriptTrigger.LastPosition.HasValue)
						{
							entity.SetChestPosition(scriptTrigger.LastPosition.Value);
							
							float dieAnimationTimeSec = lastEntity.GetDieAnimationTimeSec ();
							// Example: a die animation time of 0 logs a warning and 2.5 seconds is
							// used instead.
							if(dieAnimationTimeSec <= 0)
							{
								Debug.LogWarning(string.Format ("{0}[{1}] trigger dieAnimationTImeSec({2}) ", lastEntity.Name, lastEntity.TableID, dieAnimationTimeSec));
								dieAnimationTimeSec = dieAnimationTImeSecDefault;
							}
							scriptTrigger.StartDelayActive(entity, dieAnimationTimeSec);
							// Moves on to the next object, so spawning a delayed chest does not
							// by itself advance progress.
							continue;
						}
					}
				}
				
				// Records that at least one entity appeared, so progress is advanced once after
				// the loop rather than once per entity.
				enableEntity = true;
				entity.gameObject.SetActive(__bEnabled);
				entity.SetEnable();
				if(isDoNotAttackEntity)
				{
					entity.m_npcExtraType = NPCExtraType.DoNotAttack;
				}
				
				GameManager.instance.CurrentGroupEntityList.Add(entity);
			}
			else
			if(entity != null) 
			{
				entity.ChangeState(Entity.State.Idle, true);
				Object.DestroyObject(entity.gameObject);
			}
			else 
			{
				entity_.SetActive(__bEnabled);
				if(__bEnabled)
				{
					ScriptTrigger scriptTrigger = entity_.GetComponent<ScriptTrigger>();
					if(scriptTrigger != null)
						scriptTrigger.Initialize();
				}
			}
		}
		
		if(enableEntity)
		{
			// With no placeholder setting, or with a group index of -1, the current progress state
			// is increased instead of updating a specific group.
			if(scriptTriggerSetting && (scriptTriggerSetting.groupIndex != -1))
			{
				GameManager.instance.UpdateProgressStateCurrent(scriptTriggerSetting.groupIndex);
			}
			else
			{
				GameManager.instance.IncreaseProgressStateCurrent();
			}
		}
		
		return true;
	}
}

[System.Serializable]
public class cActLight : cBaseTrigger
{
	public Light __Light;	//UnityEngine.Light
	public float __fDurationTime;
	/// <summary>
	/// Seconds since the first Run; it is never reset, so the colour change plays only once per
	/// instance.
	/// </summary>
	private float fCumulateTime = 0.0f;

	public Color __StartColor;
	public Color __EndColor;

	public cActLight() : base(cBaseTrigger.TriggerType.ActLight){  }

	protected override bool Run()
	{
		if(__Light == null) 
			return true;

		// Example: with a 2 second duration, after 1 second the light is halfway between the
		// colours. The time is clamped at 2, so the last frame lands exactly on __EndColor.
		fCumulateTime += Time.deltaTime;
		
		if (fCumulateTime > __fDurationTime)
			fCumulateTime = __fDurationTime;

		float fDeltaTime = Mathf.PingPong(fCumulateTime,__fDurationTime) / __fDurationTime;

		__Light.color = Color.Lerp(__StartColor, __EndColor, fDeltaTime);

		if(fCumulateTime >= __fDurationTime)
			return true;
		
		return false;
	}
}

[System.Serializable]
public class cActCam : cBaseTrigger
{
	public TargetAttachCamera __Camera;
	public TargetAttachCamera.CamTarget __CamTarget;
	public TargetAttachCamera.CamZoom __CamZoom;

	/// <summary>
	/// Per-instance progress flags: the target is set once, then the zoom runs until its wait has
	/// finished.
	/// </summary>
	protected bool bEndTargetEvent = false;
	protected bool bEndZoomEvent = false;

	public bool __bZoomIn = true;

	public cActCam() : base(cBaseTrigger.TriggerType.ActCam){  }

	/// <summary>
	/// Replaces a placeholder target with the transform of its real entity, so the camera follows
	/// the spawned entity.
	/// </summary>
	protected override void Initialize()
	{		
		if(__CamTarget.target != null)
		{
			//타겟이 dummyEntity인가
			DummyEntity dummyEntity = __CamTarget.target.GetComponent<DummyEntity>();
			
			if(dummyEntity != null)
				__CamTarget.target = dummyEntity.entity.transform;
		}
	}

	protected override bool Run()
	{
		if(__Camera == null)
			return true;

		// Keeps the camera in trigger mode while the step runs; it is switched off only once both
		// target and zoom are done.
		__Camera.TriggerOn = true;

		if(bEndTargetEvent == false)
		{
			__Camera.Target(__CamTarget);
			bEndTargetEvent = true;
		}

		// Two phases: zoom each frame until the field of view reaches __fZoom_In_Min, then count
		// CurWaitZoomTime up to __fWaitZoomTime before ending.
		if (bEndZoomEvent == false)
		{
			if(__CamZoom.WaitZoom)
			{
				__CamZoom.CurWaitZoomTime += Time.deltaTime;
				if(__CamZoom.CurWaitZoomTime >= __CamZoom.__fWaitZoomTime)
				{
					bEndZoomEvent = true;
				}
			}
			else
			{
				__Camera.Zoom(__bZoomIn, __CamZoom);
			
				if(__Camera.camera.fieldOfView <= __CamZoom.__fZoom_In_Min)
				{
					__CamZoom.WaitZoom = true;
				}
			}
		}

		if(bEndTargetEvent && bEndZoomEvent)
		{
			__Camera.TriggerOn = false;
			return true;
		}

		return false;
	}
}

//Mission Clear
[System.Serializable]
public class cActClearGame : cBaseTrigger
{
	public DummyEntity __dummyEntity;

	[UnityEngine.HideInInspector]
	public Entity CheckEntity; //누구하나 죽었는지 체크한다.
	
	public bool __bClearGame = true;		//클리어 OR 미션 실패
	public float __fWaitTime = 2.0f;		//기다리는 시간 

	public cActClearGame() : base(cBaseTrigger.TriggerType.ActClearGame){  }

	protected override void Initialize()
	{
		if(__dummyEntity != null)
		{
			CheckEntity = __dummyEntity.entity;
		}

		if(CheckEntity != null)
		{
			CheckEntity.bTriggerClearGame = true;
			CheckEntity.fTriggerClearGameWait = 1.0f;
		}
	}

	/// <summary>
	/// Finishes on the first call either way; ClearGame is called only when no entity is assigned.
	/// </summary>
	protected override bool Run()
	{
		if(CheckEntity == null)
		{
			GameManager.instance.ClearGame(__bClearGame, __fWaitTime);
		}
		return true;
	}
}

//캐릭터 (특정)위치로드 이동하게 만든다.
[System.Serializable]
public class cActJump : cBaseTrigger
{
	public GameObject __objJumpPos;
	public DummyEntity __dummyEntity;
	public GameObject __lookAtPos;

	[UnityEngine.HideInInspector]
	public Entity __objEntity;

	protected float fSumTime = 0;
	public float fDelayTime = 0.2f;

	public cActJump() : base(cBaseTrigger.TriggerType.ActJump){  }
	
	public cActJump(cBaseTrigger.TriggerType TriggerType_) : base(TriggerType_){  }

	protected override bool Run()
	{
		if(__dummyEntity != null)
		{
			__objEntity = __dummyEntity.entity;
		}

		// A missing position or entity leaves the step unfinished, so it is checked again on the
		// next update.
		if(__objJumpPos == null || __objEntity == null)
			return false;

		// Example: with fDelayTime 0.2 at 60 frames per second, about 12 or 13 frames pass before
		// the delay is used up and the entity warps.
		if(fDelayTime > fSumTime)
		{
			fSumTime += Time.deltaTime;
			return false;
		}

		__objEntity.Warp(__objJumpPos.transform.position, __objJumpPos.transform.rotation);

		if(__lookAtPos != null)
		{
			// Turns the entity horizontally toward __lookAtPos, measured from the jump position it
			// just warped to.
			Vector3 dir = __lookAtPos.transform.position - __objJumpPos.transform.position;
			dir.y = 0;
			__objEntity.transform.forward = dir.normalized;
		}
		//내 부대 이동은 알아서 해준다.
		//Nothing to do

		return true;
	}
}

[System.Serializable]
public class cActPlayerJump : cActJump
{
	public bool friendsRelocation = false;
	public cActPlayerJump() : base(cBaseTrigger.TriggerType.ActPlayerJump){  }

	/// <summary>
	/// Targets the player, or the player's leader; base Run still replaces this with
	/// __dummyEntity's entity when one is set.
	/// </summary>
	protected override bool Run()
	{
		__objEntity = GameManager.instance.player;
		if(__objEntity.leader != null)
		{
			__objEntity = __objEntity.leader;
		}

		bool result = base.Run ();
		
		// Troops are repositioned only on the call where the warp happened, and only in intro
		// mode.
		if(result && friendsRelocation && GameManager.g_eGameMode == eGAMEMODE.Intro)
		{
			relocationMyTroops();
		}

		return result;
	}

	/// <summary>
	/// Moves the controlled entity, if it is not the player, and each of its friends other than the
	/// player into place around the player.
	/// </summary>
	public void relocationMyTroops()
	{
		Entity curEntity = GameManager.instance.GetControlTarget();

		if(curEntity == null)
			return;
		
		Entity player = GameManager.instance.player;
		
		if(player != null && curEntity != player)
		{
			relocation (curEntity, player);
		}

		int nMaxTroops = curEntity.m_friends.Count;
		for(int i = 0; i < nMaxTroops; i++)
		{
			if(curEntity.m_friends[i] != player)
				relocation(curEntity.m_friends[i], player);
		}
	}
	/// <summary>
	/// Example: the entity lands 4 units behind the pivot, shifted up to 1.5 units sideways and up
	/// to 1.5 along forward, so between 2.5 and 5.5 units behind it. Null or dead entities stay
	/// where they are.
	/// </summary>
	private void relocation(Entity entity, Entity pivotEntity)
	{
		if(entity == null)
			return;
		
		if(entity.IsDead)
			return;
		
		Vector3 dir = pivotEntity.transform.forward;
		Vector3 right = pivotEntity.transform.right;
		

		Vector3 pos = pivotEntity.transform.position;
		pos -= dir * 4.0f;
		pos += right * Random.Range(-1.5f,1.5f);
		pos += dir * Random.Range(-1.5f,1.5f);
		
		entity.WarpOnlyMe( pos, pivotEntity.transform.rotation );
	}
}

//FadeIn
[System.Serializable]
public class cActFadeInOut : cBaseTrigger
{
	public TargetAttachCamera __Camera;

	[System.NonSerialized]
	public bool bSet = false;

	public enum FadeStatus
	{
		FadeIn,
		FadeOut,
		FadeInOut,
	}

	public FadeStatus __FadeStatus; //FadeIn or FadeOut
	public float __fDelaySecond;	//딜레이 시간
	/// <summary>
	/// Fade duration passed to FadeInOut; for FadeInOut it is used for both halves of the cross
	/// fade.
	/// </summary>
	public float __fAccumulateTime = 5.0f;

	public Color __Color = Color.black;
	
	public cActFadeInOut() : base(cBaseTrigger.TriggerType.ActFadeInOut){  }


	protected override void Initialize()
	{
	}

	protected override bool Run()
	{
		if(__Camera == null)
			return true;

		// Counts down the serialized __fDelaySecond itself, so the delay is used up once per
		// instance.
		if(__fDelaySecond > 0)
		{
			__fDelaySecond -= Time.deltaTime;
			return false;
		}

		if(bSet == false)
		{
			if(FadeInOut.instance != null)
				FadeInOut.instance.m_Color = __Color;

			switch (__FadeStatus)
			{
			case FadeStatus.FadeIn:
				FadeInOut.FadeIn(__fAccumulateTime);
				break;
			case FadeStatus.FadeOut:
				FadeInOut.FadeOut(__fAccumulateTime);
				break;
			case FadeStatus.FadeInOut:
				FadeInOut.CrossFade(__fAccumulateTime, 0, __fAccumulateTime);
				break;
			default:
				break;
			}

			bSet = true;
		}

		// Finishes once FadeInOut reports that no fade is in progress.
		if(FadeInOut.IsFading() == false)
			return true;

		return false;
	}
}


//카메라 로케이션을 이동시켜준다.
//Datum카메라를 이동할 때 쓴다.
[System.Serializable]
public class cActCamMove : cBaseTrigger
{
	public TargetAttachCamera __Camera;

	public TargetAttachCamera.CamTarget __CamFormTarget;	//타겟에 따라 원래 카메라 위치 Target기준, position, rotation
	public TargetAttachCamera.CamTarget __CamToTarget;	//타겟에 따라 원래 카메라 위치 Target기준, position, rotation

	[System.NonSerialized]
	public bool bSet;

	[System.NonSerialized]
	private float fSunTimeMove = 0.0f;

	[System.NonSerialized]
	private float fSunTimeWait = 0.0f;

	public float __fAccumulateTime = 5.0f;

	public float __fWaitTime = 1.0f;

	public cActCamMove() : base(cBaseTrigger.TriggerType.ActCamMove){  }

	/// <summary>
	/// Resolves placeholder targets at both ends to their real entities, so the move follows
	/// spawned entities.
	/// </summary>
	protected override void Initialize()
	{
		if(__CamFormTarget.target != null)
		{
			//타겟이 dummyEntity인가
			DummyEntity dummyEntity = __CamFormTarget.target.GetComponent<DummyEntity>();
			if(dummyEntity != null)
				__CamFormTarget.target = dummyEntity.entity.transform;
		}

		if(__CamToTarget.target != null)
		{
			//타겟이 dummyEntity인가
			DummyEntity dummyEntity = __CamToTarget.target.GetComponent<DummyEntity>();
			if(dummyEntity != null)
				__CamToTarget.target = dummyEntity.entity.transform;
		}
	}

	/// <summary>
	/// Moves the camera from the first target to the second over __fAccumulateTime, then holds for
	/// __fWaitTime before releasing the camera.
	/// </summary>
	protected override bool Run()
	{
		if(__Camera == null)
			return true;

		if(bSet == false)
		{
			__Camera.TriggerOn = true;
			bSet = true;
		}

		bool complete = false;
		fSunTimeMove += Time.deltaTime;

		if(fSunTimeMove > __fAccumulateTime)
		{
			fSunTimeMove = __fAccumulateTime;
			complete = true;
		}

		// Example: with __fAccumulateTime 5, after 2.5 seconds fLerp is 0.5. Slerp blends the
		// positions as vectors from the origin, and the camera sits at the blended position plus
		// offset, looking at that position.
		float fLerp = fSunTimeMove / __fAccumulateTime;

		Vector3 position = Vector3.Slerp(__CamFormTarget.target.position, __CamToTarget.target.position, fLerp);
		Vector3 offset =  Vector3.Slerp(__CamFormTarget.offset, __CamToTarget.offset, fLerp);

		__Camera.transform.position =  position + offset;
		__Camera.transform.LookAt(position, Vector3.up);
		
		if(complete == false)
			return false;

		// Waiting starts on the same frame the move completes and ends once strictly more than
		// __fWaitTime has passed.
		fSunTimeWait += Time.deltaTime;

		if(__fWaitTime < fSunTimeWait)
		{
			__Camera.TriggerOn = false;
			return true;
		}
		
		return false;
	}
}

//Datum에서 연출 가능한 Cutscene을 출력하기 위해 만듦.
[System.Serializable]
public class cActCamEvent : cBaseTrigger
{
	//플레이어
	public bool m_bUsePlayerCameraEvent = false;
	//dummy
	public float m_fDelaySecond = 0.0f;
	public DummyEntity dummyEntity;
	private Entity entity;
	public GameObject[] objNextTrigger;	//연출이 끝나고 실행될 오브젝트(Trigger)들
	public bool m_bHideOnlyGameUI;
	public bool m_bNeedPause = true;

	public string eventName = string.Empty;
	
	public cActCamEvent() : base(cBaseTrigger.TriggerType.ActCamEvent){  }

	bool ShowGameUIOld = true;
	/// <summary>
	/// Waits m_fDelaySecond, resolves the entity, hides the UI and starts the camera event, then
	/// finishes at once and leaves the rest to the callback.
	/// </summary>
	protected override bool Run()
	{
		if(m_fDelaySecond > 0)
		{
			m_fDelaySecond -= Time.deltaTime;
			return false;
		}


		// The player takes priority over the placeholder; when neither yields an entity, the step
		// finishes without an event.
		if(m_bUsePlayerCameraEvent)
		{
			entity = GameManager.instance.player;
		}
		else if(dummyEntity != null)
		{
			entity = dummyEntity.entity;
		}

		if(entity == null)
			return true;

		GameManager.instance.StopAllCameraEvents();
		// Keeps the previous UI visibility returned here, so the callback can restore it.
		ShowGameUIOld = GameManager.instance.ShowGameUI(false);
		GameManager.instance.ShowMyTroopsEntityGaugeBar(false);

		// With no event name the boss camera event plays and no callback is passed here; the event
		// object only receives this step through ActCamEvent.
		if(eventName == string.Empty)
		{
			entity.PlayBossCameraEvent(true);
		}
		else
		{
			entity.PlayCameraEvent(eventName, m_bNeedPause, false, m_bHideOnlyGameUI, CameraEventCallBack);
		}

		CameraEvent eventObj = entity.GetCameraEvent();
		if (eventObj)
		{
			eventObj.ActCamEvent = this;
		}

		return true;
	}

	/// <summary>
	/// While a copied camera exists, the callback is skipped here and left to the cutscene group
	/// path in ShowCutsceneAfterEnd.
	/// </summary>
	private void CameraEventCallBack()
	{
		if(camera_ == null)
			CameraEventCallBack_();
	}

	/// <summary>
	/// Activates and re-initialises each follow-up trigger object. In intro mode, the last one
	/// checked that has a ClearGame action decides ClearOb. A set ClearOb delays cutscene
	/// destruction; otherwise entities are unlocked and the camera copy is destroyed. The UI is
	/// restored in both cases.
	/// </summary>
	private void CameraEventCallBack_()
	{
		bool ClearOb = false;
		if(objNextTrigger != null)
		{
			for(int i = 0; i < objNextTrigger.Length; i++)
			{
				if(objNextTrigger[i] == null)
					continue;
				
				objNextTrigger[i].SetActive(true);
				ScriptTrigger ScriptTriggerLoading = objNextTrigger[i].GetComponent<ScriptTrigger>();
				if(ScriptTriggerLoading != null)
				{
					ScriptTriggerLoading.Initialize();
					if(GameManager.g_eGameMode == eGAMEMODE.Intro)
					{
						if(ScriptTriggerLoading._ActionType != null && ScriptTriggerLoading._ActionType._ActClearGame != null)
							ClearOb = ScriptTriggerLoading._ActionType._ActClearGame.__bUsed;
					}
				}
			}
		}

		if(ClearOb)
		{
			CutScene.IsDelayDestroy = true;
		}
		else
		if(camera_ != null)
		{
			GameManager.instance.EntitiesUnlockState();
			Object.Destroy(camera_);
		}
		
		GameManager.instance.ShowMyTroopsEntityGaugeBar(ShowGameUIOld);
		GameManager.instance.ShowGameUI(ShowGameUIOld);
	}

	Camera camera_;
	/// <summary>
	/// Copies the given camera, then runs the callback when the cutscene group fires, or right away
	/// if CheckFireByGroup returns false.
	/// </summary>
	public void ShowCutsceneAfterEnd(int cutsceneGroupIndex, Camera camera_)
	{
		//카메라를 하나 복사한다.
		this.camera_ = Object.Instantiate(camera_, camera_.transform.position, camera_.transform.rotation) as Camera;
		if(CutScene.CheckFireByGroup(cutsceneGroupIndex, CameraEventCallBack_) == false)
		{
			CameraEventCallBack_();
		}
	}
}
