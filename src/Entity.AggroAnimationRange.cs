using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class Entity : MonoBehaviour
{
	/// <summary>
	/// Spawns one projectile instance from param.bulletSource at param.firePos, makes sure it
	/// carries a NonTargetingBullet, configures it from param and fires it. It returns without
	/// firing when there is no skill, when the instance cannot be created, or, with an error log,
	/// when the skill has no projectile settings.
	/// </summary>
	public void FireBulletForSkillByIndicator(FireSkillByIndicatorParameter param)
	{
		if (param.currSkill == null)
		{
			return;
		}

		if( param.skillPrj == null )
		{
			Debug.LogError( this.Name + " : " + TableID + " : Not Projectile Setting : " + param.currSkill.Name + ", " + param.currSkill.ID );
			return;
		}

		List<Entity> excludeTargets = null;
		if( param.excludeTargets != null )
		{
			excludeTargets = param.excludeTargets;
		}

		float skill_ProjAngle = 0;
		int	  skill_ProjCount = 1;

		skill_ProjAngle = param.skillPrj.angle;
		skill_ProjCount = param.skillPrj.prjCnt;

		// A zero-length direction falls back to the entity's facing, so the Normalize below never
		// works on a zero vector.
		if (param.dir.magnitude <= 0.0f)
		{
			param.dir = this.transform.forward;
		}

		param.dir.Normalize();

		Transform bulletTrans;
		bulletTrans = ObjectManager.instance.CreateInstance(param.bulletSource, param.firePos, Quaternion.identity);
		if (bulletTrans == null)
		{
			return;
		}

		bulletTrans.forward = param.dir;
		bulletTrans.localEulerAngles = param.localAngle;

		NonTargetingBullet nonTargeting;
		nonTargeting = bulletTrans.GetComponent<NonTargetingBullet>();

		if( nonTargeting == null )
		{
			// 만약 지정된 프리팹에 NonTargetBullet 스크립트가 없으면
			// Bullet 스크립트가 달린게 있는지 확인하고, Bullet 스크립트 컴포넌트를 제거한 후 NonTargetBullet 컴포넌트로 대체함.
			Bullet bullet = bulletTrans.GetComponent<Bullet>();
			if( bullet != null )
			{
				nonTargeting = bulletTrans.gameObject.AddComponent<NonTargetingBullet>();
				nonTargeting.flyEffect = bullet.effect;
				nonTargeting.damageEffect = bullet.damageEffect;
				
				UnityEngine.Object.Destroy( bullet );
			}
		}

		// If the prefab had neither bullet component nothing is fired. Every setter runs before
		// initDirAndPos and Shoot, so the bullet already knows its owner, indicator position,
		// remaining hits, exclusions and target when it starts.
		if( nonTargeting != null )
		{
			nonTargeting.EffectLocalAngle = param.localAngle;

			nonTargeting.AttachTargetEntity = param.attachTargetEntity;
			nonTargeting.SetUseSmoothDestroy( param.useSmoothDestroy );
			nonTargeting.setData(this, param.useIndicatorPos, param.skillPrj);
			nonTargeting.SetCurIndicatorPos(param.useIndicatorPos);
			nonTargeting.SetHitedRaminCount(param.hitedRemainCnt);
			nonTargeting.AddExcludeTargetEntity(excludeTargets);
			nonTargeting.SetTargetEntity(param.useIndicatorTarget);
			// Indicator types that fire from the caster and do not fly start at firePos; all other
			// projectiles start at the indicator position.
			bool isFireFromMeAtItsTime = NonTargetingBullet.IsFireFromMe( param.currSkill.indicatorType );
			if( isFireFromMeAtItsTime && param.currSkill.isProjectileFly == false )
			{
				nonTargeting.setCreatedPosition(param.firePos);
			}
			else
			{
				nonTargeting.setCreatedPosition(param.useIndicatorPos);
			} 

			// The next link comes from the source prefab, not from this instance, so if the prefab
			// only had a Bullet component this is null even though the instance was given a
			// NonTargetingBullet.
			if( param.skillPrj.type == SkillProjectileType.Chain )
			{
				nonTargeting.nextProjectilePrefab = param.bulletSource.GetComponent<NonTargetingBullet>();
			}

			nonTargeting.initDirAndPos();
			nonTargeting.setMoveDir(param.dir);
			nonTargeting.Shoot();
		}
	}

	/// <summary>
	/// Picks one SoundData by weighted random choice and plays it on a new child object, scaled
	/// down by distance from the main camera. Returns the AudioSource, or null when the entity or
	/// data is missing, the camera is too far, or the chosen entry has no clip.
	/// </summary>
	private AudioSource PlaySoundEvent(SoundEventData soundEventData)
	{
		if (this == null || soundEventData == null)
		{
			return null;
		}

		float distanceFactor = Vector3.Distance(transform.position, Camera.main.transform.position);
		float minDistance = GameManager.instance.soundMinDistance;
		float maxDistance = GameManager.instance.soundMaxDistance;
		if (distanceFactor > maxDistance)
		{
			return null;
		}

		float factor = 1f;
		
		

		// Linear falloff between the two distances: with min 5, max 25 and distance 15 the factor
		// is (25-15)/20 = 0.5; nearer than min gives more than 1 and is capped at 1. If max is not
		// above min the factor stays 1.
		if (maxDistance > minDistance)
		{
			factor = Mathf.Min((maxDistance - distanceFactor) / (maxDistance - minDistance), 1f);
		}

		int maxChance = 0;
		for (int i = 0; i < soundEventData.soundDatas.Length; i++)
		{
			SoundData _soundData = soundEventData.soundDatas[i];
			// A zero or negative chance counts as weight 1, so every entry can be picked.
			if (_soundData.playChance <= 0)
			{
				_soundData.playChance = 1;
			}
			maxChance += _soundData.playChance;
		}

		// Random.Range with ints excludes the upper bound, so the roll runs from 1 to maxChance.
		// With weights 2 and 3 and a roll of 3: 3-2 = 1 stays positive, 1-3 = -2 selects the
		// second entry. With no entries maxChance is 0, the roll is 1 and the loop falls through
		// to null.
		int randomChanceValue = UnityEngine.Random.Range(0, maxChance) + 1;
		for (int i = 0; i < soundEventData.soundDatas.Length; i++)
		{
			SoundData _soundData = soundEventData.soundDatas[i];
			randomChanceValue -= _soundData.playChance;
			if (randomChanceValue <= 0)
			{
				// A chosen entry without a clip ends the call; another entry is not tried.
				if (_soundData.clip == null)
				{
					return null;
				}

				GameObject obj = new GameObject("SoundObject");

				obj.transform.parent = this.transform;
				obj.transform.localPosition = Vector3.zero;

				AudioSource source = obj.AddComponent<AudioSource>();
				source.clip = _soundData.clip;
				// A volume of zero or less counts as full volume before the distance factor.
				source.volume = (_soundData.volume > 0f ? _soundData.volume : 1f) * factor;
				source.loop = _soundData.loop;
				source.PlayDelayed(_soundData.delay);

				// One-shot sounds remove themselves after delay plus clip length; looping ones
				// stay as children of the entity until something else destroys them.
				if (!_soundData.loop)
				{
					GameObject.Destroy(obj, _soundData.clip.length + _soundData.delay);
				}

				return source;
			}
		}

		return null;
	}

	/// <summary>
	/// Transform.Find with a plain name searches only direct children, so the event object must sit
	/// right under the entity. The play and stop wrappers below all go through this and report
	/// false or do nothing when it is missing.
	/// </summary>
	public CameraEvent GetCameraEvent()
	{
		Transform cameraEventTransform = transform.Find("CameraEvent");
		if( cameraEventTransform == null )
		{
			return null;
		}

		CameraEvent cameraEvent = cameraEventTransform.GetComponent<CameraEvent>();
		if( cameraEvent == null )
		{
			return null;
		}

		return cameraEvent;
	}
	
	public bool PlayBossCameraEvent( bool pauseGame = true, bool EndlessAnimation = false )
	{
		CameraEvent cameraEvent = GetCameraEvent();
		if( cameraEvent == null )
		{
			return false;
		}

		return cameraEvent.PlayBossEvent( pauseGame, EndlessAnimation );
	}

	public bool PlayCameraEvent( 
		string eventName, 
		bool pauseGame = true, 
		bool EndlessAnimation = false, 
		bool _bOnlyUI = false,
		CameraEvent.OnEventFinished onEventFinished = null )
	{
		CameraEvent cameraEvent = GetCameraEvent();
		if( cameraEvent == null )
		{
			return false;
		}

		return cameraEvent.PlayEvent( eventName, pauseGame, EndlessAnimation, _bOnlyUI, onEventFinished );
	}

	public void StopCameraEvent()
	{
		CameraEvent cameraEvent = GetCameraEvent();
		if( cameraEvent == null )
		{
			return;
		}

		cameraEvent.StopEvent();
	}

	/// <summary>
	/// Treats an active CameraEvent child as playing, without asking the component; an entity
	/// inactive in the hierarchy is never playing.
	/// </summary>
	public bool IsPlayingCameraEvent()
	{
		if( this.gameObject.activeInHierarchy == false )
		{
			return false;
		}
		Transform cameraEventTransform = transform.Find("CameraEvent");
		if( cameraEventTransform == null )
		{
			return false;
		}

		return cameraEventTransform.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Guard returns to the hero, or falls through if there is none; StandBy returns to its spawn
	/// point; otherwise it follows the leader. A player without a leader, a dynamic NPC or the
	/// controlled entity gets its own position, so its return distance is always zero. Anything
	/// else goes back to spawn.
	/// </summary>
	private Vector3 GetReturnPosition()
	{
		if (battleStrategy == BattleStrategy.Guard)
		{
			if (hero != null)
			{
				return hero.transform.position;
			}
		}
		else if (battleStrategy == BattleStrategy.StandBy)
		{
			return this.spawnPosition;
		}

		if (leader != null)
		{
			return leader.transform.position;
		}

		if( ( GetIsPlayer() && (leader == null) ) || 
			GetIsDynamicNpc() ||
			( this == GameManager.instance.GetControlTarget() ) )
		{
			return transform.position;
		}

		// 리더가 없으면 스폰 지점으로 돌아감.
		return spawnPosition;
	}

	/// <summary>
	/// TowerAttack never returns (infinite distance); Guard and StandBy return past 10 units. Under
	/// Default, the same player, dynamic NPC or controlled cases are infinite, and all other cases
	/// keep the configured returnDistance.
	/// </summary>
	private float GetReturnDistance()
	{
		float returnDist = returnDistance;
		if (battleStrategy == BattleStrategy.TowerAttack)
		{
			returnDist = Mathf.Infinity;
		}
		else if (battleStrategy == BattleStrategy.Guard || 
				 battleStrategy == BattleStrategy.StandBy)
		{
			returnDist = 10f;
		}
		else if (battleStrategy == BattleStrategy.Default)
		{
			if( ( GetIsPlayer() && ( leader == null ) ) ||
				GetIsDynamicNpc() ||
				( this == GameManager.instance.GetControlTarget() ) )
			{
				returnDist = Mathf.Infinity;
			}
		}
		return returnDist;
	}

	public float GetReturnPositionDistance()
	{
		return Vector3.Distance(transform.position, GetReturnPosition());
	}

	/// <summary>
	/// Entities on the player's team never need to return. Others need to when strictly farther
	/// than the allowed distance, such as a Guard unit 12 units from its hero against the limit of
	/// 10.
	/// </summary>
	public bool IsNeedMoveToReturnPosition()
	{
        if ( GameManager.instance.player && team == GameManager.instance.player.team )
            return false;

        Vector3 returnPos = GetReturnPosition();
		if (Vector3.Distance(transform.position, returnPos) > GetReturnDistance() )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Passing false skips the distance test and always starts ReturnMove. The result tells whether
	/// the state change was issued.
	/// </summary>
	public bool MoveToReturnPosition(bool checkDistance = true)
	{
		if (!checkDistance || IsNeedMoveToReturnPosition())
		{
			Vector3 returnPos = GetReturnPosition();
			moveDestination = returnPos;
			ChangeState(State.ReturnMove);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Rejects null, a fixed target, anything IsFriend accepts (including self, and the other team
	/// while Confuse is on), and any target while the strategy is TowerAttack or TargetAttack.
	/// </summary>
	private bool checkValidAggroTarget(Entity target)
	{
		if (target == null)
		{
			return false;
		}

		if (fixTarget)
		{
			return false;
		}

		if (IsFriend(target))
		{
			return false;
		}

		switch (battleStrategy)
		{
			case BattleStrategy.TowerAttack:
			case BattleStrategy.TargetAttack:
				return false;
		}

		return true;
	}

	/// <summary>
	/// Adds aggro to the target's entry, creating it on first contact, with hero targets multiplied
	/// by heroAggroRate. The target switches when the new total beats the current target's total
	/// times aggroTargetChangeFactor: with factor 1.2, current 100 and new 130, 130 &gt; 120
	/// switches and shows an exclamation mark. Returns true whenever aggro was recorded, switched
	/// or not.
	/// </summary>
	private bool AddAggroPoint(Entity target, float aggro)
	{
		if (!checkValidAggroTarget(target))
		{
			return false;
		}

		if (IsDead)
		{
			return false;
		}

		if (target.GetIsHero())
		{
			aggro *= heroAggroRate;
		}

		Entity.AggroInfo aggroInfo = GetAggroInfo(target);
		if (aggroInfo == null)
		{
            aggroInfo = addAggroInfo(target);
		}

		aggroInfo.AggroPoint += aggro;

		// Base aggro is included unless this is a boss with npcPositionData, where the data's flag
		// decides.
		bool useBase = true;
		if (isBoss)
		{
			if (npcPositionData != null)
			{
				useBase = npcPositionData.common.useBaseAggroPoint_onlyBoss;
			}
		}

		float aggroPoint = aggroInfo.GetAggroPointWithBase(useBase);

		// With no current target this is 0, so any positive total takes the target.
		float currTargetAggroPoint = GetAggroPointWithBase(this.target);

		if (aggroInfo.target != this 
			&& aggroPoint > currTargetAggroPoint * aggroTargetChangeFactor)
		{

			SetTarget(aggroInfo.target);
			if( ui_Transform != null )
            {
				CreateVfx("FX_CM_Exclamation_mark", ui_Transform.position + UI_Pos_Offset + Vector3.up * 0.3f, Quaternion.identity, true, LayerMask.NameToLayer("PickMark"), false, true, false);
			}
		}
		
		return true;
	}

	/// <summary>
	/// Appends without a duplicate check; callers look the target up with GetAggroInfo first, or
	/// start from a cleared list.
	/// </summary>
	private AggroInfo addAggroInfo(Entity target)
    {
		Entity.AggroInfo aggroInfo = new AggroInfo();
		aggroInfo.target = target;
		m_aggroInfoList.Add(aggroInfo);
        return aggroInfo;
	}

	/// <summary>
	/// Linear search by reference.
	/// </summary>
	private Entity.AggroInfo GetAggroInfo(Entity target)
	{
		foreach (Entity.AggroInfo aggroInfo in m_aggroInfoList)
		{
			if (aggroInfo.target == target)
			{
				return aggroInfo;
			}
		}

		return null;
	}

	/// <summary>
	/// Keeps a zero-point entry for the current target so it stays listed after the reset.
	/// </summary>
	private void ClearAggroPoint()
	{
		m_aggroInfoList.Clear();

		if (target != null)
		{
			addAggroInfo(target);
		}
	}

	/// <summary>
	/// With no entry, an entity with npcPositionData whose flag is off gets 0, and every other case
	/// gets the target's BaseAggroPoint. With an entry, the same boss rule as AddAggroPoint decides
	/// whether base points are added.
	/// </summary>
	public float GetAggroPointWithBase(Entity target)
	{
		if (target == null)
		{
			return 0f;
		}

		Entity.AggroInfo aggroInfo = GetAggroInfo(target);
		if (aggroInfo == null)
		{
			if (npcPositionData != null)
			{
				if (npcPositionData.common.useBaseAggroPoint_onlyBoss == false)
				{
					return 0f;
				}
			}
			return target.BaseAggroPoint;
		}

		bool useBase = true;
		if (isBoss)
		{
			if (npcPositionData != null)
			{
				useBase = npcPositionData.common.useBaseAggroPoint_onlyBoss;
			}
		}

		return aggroInfo.GetAggroPointWithBase(useBase);
	}

	/// <summary>
	/// Counts only entries with raw points above zero, ignoring base points, so the entry left by
	/// ClearAggroPoint is not counted.
	/// </summary>
	public int GetHasAggroPointEntityCount()
	{
		int num = 0;
		foreach (Entity.AggroInfo a in m_aggroInfoList)
		{
			if (0f < a.AggroPoint)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Plays or stops the team mark's ParticleSystem without changing whether its object is active;
	/// ActiveTeamMark below toggles the object itself.
	/// </summary>
	public void ShowTeamMark(bool show)
	{
		if (teamMark != null)
		{
			ParticleSystem ps = teamMark.GetComponent<ParticleSystem>();
			if (ps != null)
			{
				if (show)
				{
					ps.Play();
				}
				else
				{
					ps.Stop();
				}
			}
		}
    }

	public void ActiveTeamMark(bool active)
	{
		if (teamMark != null)
		{
			teamMark.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Accepts a point within 1 unit of the Default navmesh area whose horizontal offset from the
	/// sample is at most 0.1; height is ignored by reusing the input y. Otherwise a ray from 3
	/// units above, 4 units long, must hit the Terrain layer within 1 unit below the point.
	/// </summary>
	public static bool IsOnTerrain(Vector3 position)
	{
		NavMeshHit hit = new NavMeshHit();
		NavMesh.SamplePosition(position, out hit, 1f, 1 << NavMesh.GetNavMeshLayerFromName("Default"));
		// 이동 경로를 못찾았으면 Terrain 충돌로 체크해본다.
		if (!hit.hit || Vector3.Distance(new Vector3(hit.position.x, position.y, hit.position.z), position) > 0.1f)
		{
			if (!Physics.Raycast(position + (Vector3.up * 3f), Vector3.down, 4f, 1 << LayerMask.NameToLayer("Terrain")))
			{
				return false;
			}
		}

		return true;
	}
	/// <summary>
	/// An invalid spot is replaced by a random point around the player within plus or minus
	/// ChestPositionOffset along its forward and right axes, so an offset of 2 gives a 4 by 4
	/// square. If that point also fails, the chest goes onto the player's position.
	/// </summary>
	public void SetChestPosition(Vector3 position)
	{
		if (IsOnTerrain(position))
		{
			this.transform.position = position;
		}
		else if (GameManager.instance != null)
		{
			Entity player = GameManager.instance.player;
			Vector3 randomPosition = player.transform.position;
			Vector3 forward = player.transform.forward;
			Vector3 right = player.transform.right;
			randomPosition += forward * UnityEngine.Random.Range(-ChestPositionOffset, ChestPositionOffset);
			randomPosition += right * UnityEngine.Random.Range(-ChestPositionOffset, ChestPositionOffset);
			this.transform.position = (IsOnTerrain(randomPosition)) ? randomPosition : player.transform.position;
		}
		else
		{
			Debug.LogError("SetPositionValid");
			this.transform.position = position;
		}
	}
	
	/// <summary>
	/// Effects listed here are paused, resumed and destroyed as a group; RemoveEffect only unlists,
	/// while ClearHasEffectList destroys each object before clearing.
	/// </summary>
	public void AddEffect(GameObject effectObj)
	{
		hasEffectList.Add(effectObj);
	}

	public void RemoveEffect(GameObject effectObj)
	{
		hasEffectList.Remove(effectObj);
	}

	public void ClearHasEffectList()
	{
		foreach (GameObject obj in hasEffectList)
		{
			GameObject.Destroy(obj);
		}
		hasEffectList.Clear();
	}

	public bool HasEffect(GameObject effectObj)
	{
		return hasEffectList.Contains(effectObj);
	}

	/// <summary>
	/// Resume and pause switch particle playback recursively under each listed effect.
	/// </summary>
	public void EffectResume()
	{
		foreach( GameObject obj in hasEffectList)
		{
			SkillFocusManager.ParticleSystemPlayStateRecursively( obj.transform, true );
		}
	}

	public void EffectPause()
	{
		foreach( GameObject obj in hasEffectList)
		{
			SkillFocusManager.ParticleSystemPlayStateRecursively( obj.transform, false );
		}
	}
	
	/// <summary>
	/// Creates the list for a state on first use; the same object may be added more than once.
	/// </summary>
	public void AddStateEffect(State state, GameObject effectObj)
	{
		if (!stateMatchEffectList.ContainsKey(state))
		{
			stateMatchEffectList.Add(state, new List<GameObject>());
		}
			
		stateMatchEffectList[state].Add(effectObj);
	}
	
	/// <summary>
	/// Removes only the first occurrence found, in the first state list holding it, and does not
	/// destroy the object.
	/// </summary>
	public void RemoveStateEffect(GameObject effectObj)
	{
		State removeKey = State.None;
		bool hasKey = false;
		foreach (KeyValuePair<State, List<GameObject>> kV in stateMatchEffectList)
		{
			foreach(GameObject obj in kV.Value)
			{
				if (obj == effectObj)
				{
					removeKey = kV.Key;
					hasKey = true;
					break;
				}	
			}
			if (hasKey)
				break;	
		}

		if (hasKey && stateMatchEffectList.ContainsKey(removeKey))
		{
			stateMatchEffectList[removeKey].Remove(effectObj);
		}
	}

	/// <summary>
	/// Destroys every effect tied to the state and drops the state's entry.
	/// </summary>
	public void RemoveStateEffect(State state)
	{
		if (!stateMatchEffectList.ContainsKey(state))
		{
			return;
		}
		
		foreach (GameObject obj in stateMatchEffectList[state])
		{
			GameObject.Destroy(obj);
		}
		stateMatchEffectList.Remove(state);
	}
	
	/// <summary>
	/// The VFX and SFX caches ignore null and duplicate entries. The getters return the live lists,
	/// so changes made by callers affect the entity.
	/// </summary>
	public void AddCacheVfx(UnityEngine.Transform fx)
	{
		if (fx != null && !cacheVfxs.Contains(fx))
		{
			cacheVfxs.Add(fx);
		}
	}

	public void RemoveCacheVfx(UnityEngine.Transform fx)
	{
		cacheVfxs.Remove(fx);
	}
	
	public void ClearCacheVfx()
	{
		cacheVfxs.Clear();
	}
	
	public List<Transform> GetCacheVfxList()
	{
		return cacheVfxs;
	}
	
	public void AddCacheSfx(AudioClip sfx)
	{
		if (sfx != null && !cacheSfxs.Contains(sfx))
		{
			cacheSfxs.Add(sfx);
		}
	}

	public void RemoveCacheSfx(AudioClip sfx)
	{
		cacheSfxs.Remove(sfx);
	}
	
	public void ClearCacheSfx()
	{
		cacheSfxs.Clear();
	}
	
	public List<AudioClip> GetCacheSfxList()
	{
		return cacheSfxs;
	}

	// 그림자 활성화/비활성화
	public void SetShadowOfEntity(bool isActive)
	{
		shadow.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Plays and at once stops the default clip of the direct child named modelName, leaving it not
	/// playing.
	/// </summary>
	public static void CachingAnimation(Entity entity)
	{
		if (entity == null)
		{
			return;
		}

		Transform modelTransform = entity.transform.FindChild(entity.modelName);
		if (modelTransform != null && modelTransform.animation != null)
		{
			modelTransform.animation.Play();
			modelTransform.animation.Stop();
		}
	}

	/// <summary>
	/// While a pause is active (the paused clip's speed is 0 or less), the request is stored in
	/// reserveAnimationName and reported as played; AnimationResume starts it later. Clips whose
	/// name contains "damage" restart at once with StopAll. Repeating the previous clip only
	/// restarts it if nothing is playing, and any other clip cross-fades over fadeLength. Returns
	/// false only when the clip is missing.
	/// </summary>
	private bool PlayAnimation(string animationName, float fadeLength = 0.2f)
	{
		if (CheckAnimation(animationName))
		{
			bool isPaused = false;
			if (pauseAnimationName.Length > 0)
			{
				isPaused = model.animation[pauseAnimationName].speed <= 0f;
			}

			if (isPaused)
			{
				reserveAnimationName = animationName;
				return true;
			}
			
			if (animationName.Contains("damage"))
			{
				model.animation.Play(animationName, PlayMode.StopAll);
			}
			else if (prevAnimationName == animationName)
			{
				if (!model.animation.isPlaying)
				{
					model.animation.Play(animationName);
				}
			}
			else
			{
				model.animation.CrossFade(animationName, fadeLength);
			}

            prevAnimationName = animationName;
            return true;
		}

		return false;
	}

	/// <summary>
	/// Length in real seconds: a 2 s clip at speed 2 lasts 1 s. Speed 0 returns the raw length.
	/// </summary>
	private float GetAnimationLength(string animationName)
	{
		if (CheckAnimation(animationName))
		{
			AnimationState animationState = model.animation[animationName];
			return (animationState.speed == 0f) ? animationState.length : (animationState.length / animationState.speed);
		}

		return 0f;
	}

	/// <summary>
	/// Uses the same speed scaling as GetAnimationLength so the two can be subtracted.
	/// </summary>
	private float GetAnimationCurrentTime(string animationName)
	{
		if (CheckAnimation(animationName))
		{
			AnimationState animationState = model.animation[animationName];
			return (animationState.speed == 0f) ? animationState.time : (animationState.time / animationState.speed);
		}

		return 0f;
	}

	/// <summary>
	/// Non-positive speeds are ignored. For the paused clip the speed goes into
	/// pauseAnimationSpeed, so the clip stays frozen and AnimationResume applies it.
	/// </summary>
	private void SetAnimationSpeed(string animationName, float speed)
	{
		if (speed != float.NaN && speed > 0f && CheckAnimation(animationName))
		{
			if (pauseAnimationName == animationName)
			{
				pauseAnimationSpeed = speed;
			}
			else
			{
				model.animation[animationName].speed = speed;
			}
		}
	}

	public bool CheckAnimation(string animationName)
	{
		if (model == null || model.animation == null)
		{
			return false;
		}

		if (model.animation.GetClip(animationName) == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Coroutine that does nothing if already in the state; otherwise it waits the clip's remaining
	/// scaled time, such as 1.5 s length minus 0.5 s elapsed = 1 s, then changes state without
	/// checking again.
	/// </summary>
	private IEnumerator WaitAnimationAndChangeState(string animationName, State state)
	{
		if (this.state == state)
		{
			yield break;
		}

		float animationRemainTime = GetAnimationLength(animationName) - GetAnimationCurrentTime(animationName);
		yield return new WaitForSeconds(animationRemainTime);

		ChangeState(state);
	}

	public float GetDieAnimationTimeSec()
	{
		return GetAnimationLength(dieAnimationName);
	}

	/// <summary>
	/// Freezes only the last played clip by setting its speed to 0, after saving that speed. A
	/// second pause is ignored while one is active.
	/// </summary>
	public void AnimationPause()
	{
		if (model == null || model.animation == null)
		{
			return;
		}

		if (CheckAnimation(prevAnimationName) && pauseAnimationName.Length <= 0)
		{
			pauseAnimationName = prevAnimationName;
			pauseAnimationSpeed = model.animation[pauseAnimationName].speed;
			model.animation[pauseAnimationName].speed = 0f;
		}
	}

	/// <summary>
	/// pauseAnimationName must be cleared before PlayAnimation runs, or the reserved clip would see
	/// the pause still active and be stored again instead of played.
	/// </summary>
	public void AnimationResume()
	{
		if (model == null || model.animation == null)
		{
			return;
		}

		if (pauseAnimationName.Length > 0)
		{
			model.animation[pauseAnimationName].speed = pauseAnimationSpeed;
			pauseAnimationName = string.Empty;

			if (reserveAnimationName.Length > 0)
			{
				PlayAnimation(reserveAnimationName);
				reserveAnimationName = string.Empty;
			}
		}
	}

	/// <summary>
	/// Stops the agent only when its path is valid, then zeroes velocity, speed and turn rate.
	/// MoveResume sets the turn rate to 360 rather than a saved value and takes the speed from
	/// ApplyMoveSpeed for the current state.
	/// </summary>
	public void MovePause()
	{
		if (agent == null || !agent.enabled)
		{
			return;
		}

		if (agent.pathStatus != NavMeshPathStatus.PathInvalid)
		{
			agent.Stop();
		}

		agent.velocity = Vector3.zero;
		agent.speed = 0f;
		agent.angularSpeed = 0f;
	}

	public void MoveResume()
	{
		if (agent == null || !agent.enabled)
		{
			return;
		}

		if (agent.pathStatus != NavMeshPathStatus.PathInvalid)
		{
			agent.Resume();
		}

		agent.angularSpeed = 360f;
		ApplyMoveSpeed(state);
	}
	
	/// <summary>
	/// Self always counts as a friend; Confuse inverts the team comparison.
	/// </summary>
	public bool IsFriend(Entity entity)
	{
		if (this == entity)
		{
			return true;
		}

		if (Confuse)
		{
			return entity.team != team;
		}

		return entity.team == team;
	}

	/// <summary>
	/// Self and null are never enemies; Confuse inverts the team comparison as in IsFriend.
	/// </summary>
	public bool IsEnemy(Entity entity)
	{
		if (this == entity)
		{
			return false;
		}

		if (Confuse)
		{
			return entity != null && entity.team == team;
		}

		if (entity == null)
		{
			return false;
		}

		return entity.team != team;
	}

	/// <summary>
	/// Edge-to-edge distance: the gap between centers minus each agent's radius times its x scale,
	/// floored at 0. Example: 5 apart, radius 0.5 and scale 2 on both gives 5 - 1 - 1 = 3. A null
	/// target is infinitely far, and a missing agent logs an error and contributes no radius.
	/// </summary>
	public float ComputeDistance(Entity target)
	{
		if (target == null)
		{
			return float.PositiveInfinity;
		}

		float distance = Vector3.Distance(target.transform.position, transform.position);
		if (agent != null)
		{
			distance -= agent.radius * transform.localScale.x;
		}
		else
		{
			Debug.LogError(this.Name + " agent is null");
		}

		if (target.agent != null)
		{
			distance -= target.agent.radius * target.transform.localScale.x;
		}
		else
		{
			Debug.LogError(target.Name + " agent is null");
		}

		if (distance < 0f)
		{
			distance = 0f;
		}

		return distance;
	}
	/// <summary>
	/// Only this entity's radius is subtracted for a transform or a point.
	/// </summary>
	public float ComputeDistance(Transform targetPos)
	{
		float distance = Vector3.Distance(transform.position, targetPos.position);
		if (agent != null)
		{
			distance -= agent.radius * transform.localScale.x;
		}
		else
		{
			Debug.LogError(this.Name + " agent is null");
		}

		if (distance < 0f)
		{
			distance = 0f;
		}

		return distance;
	}
	public float ComputeDistance(Vector3 targetPos)
	{
		float distance = Vector3.Distance(transform.position, targetPos);
		if (agent != null)
		{
			distance -= agent.radius * transform.localScale.x;
		}
		else
		{
			Debug.LogError(this.Name + " agent is null");
		}

		if (distance < 0f)
		{
			distance = 0f;
		}

		return distance;
	}

	/// <summary>
	/// Compares attackRange with the edge-to-edge distance, not the gap between centers.
	/// </summary>
	public bool IsInAttackRange(Entity target)
	{
		return ComputeDistance(target) <= attackRange;
	}

	/// <summary>
	/// A self skill is always in range; otherwise the skill's castingRange is compared with the
	/// edge-to-edge distance.
	/// </summary>
	private bool IsInSkillRange(Entity target, int skillIndex)
	{
		if (skillDatas == null || skillDatas[skillIndex] == null)
		{
			return false;
		}

		Skill skill = skillDatas[skillIndex].skill;
		if (skill != null)
		{
			if (skill.selfSkill)
			{
				return true;
			}
		}

		if (skill == null)
		{
			return false;
		}

		float castingRange = skill.castingRange;
		return ComputeDistance(target) <= castingRange;
	}

	/// <summary>
	/// Heroes, the controlled entity and its friends are always in range; others must be within
	/// approachRange.
	/// </summary>
	private bool IsInAppoachRange(Entity target)
	{
		Entity currControlEntity = GameManager.instance.GetControlTarget();

		//  컨트롤대상,자신,아군일때
		if (GetIsHero() ||
			( currControlEntity &&
			 ( (this == currControlEntity) || IsFriend(currControlEntity) ) ) )
			return true;

		return ComputeDistance(target) <= approachRange;
	}

	/// <summary>
	/// Returns a full cooldown length, not the time left. When the skill's own timer is exactly 0
	/// and a global cooldown of this entity's type (Troops, Enemy, then PvpParty) is running, the
	/// global length is returned. Otherwise the skill's coolTime is returned, with 0 replaced by
	/// ms_fMinCoolTime.
	/// </summary>
	public float GetSkillCoolTime(int skillIndex)
	{
		if (skillDatas == null)
		{
			return 0f;
		}

		if (skillIndex >= skillDatas.Length)
		{
			return 0f;
		}

		if (skillDatas[skillIndex] == null)
		{
			return 0f;
		}

		if (skillDatas[skillIndex].skill == null)
		{
			return 0f;
		}

		if (skillRemainTimes[skillIndex] == 0f)	// 현재 스킬의 재사용 대기시간이 아니면 글로벌쿨이 있는지 확인한다.
		{
            if (GameManager.GLOBAL_GlobalCoolTimeSec > 0f)	// 이 상수 값이 있는지 보고...
			{
				Entity.GlobalCool globalCoolType = getGlobalCool();
				if (globalCoolType == GlobalCool.Troops)	//  글로벌쿨의 타입이 트루프이면?
				{
					if (GameManager.instance.globalCoolRemainTime > 0f)	// 그 타입에 따른 시간 값이 남아 있는지 보고...
					{
						return GameManager.GLOBAL_GlobalCoolTimeSec;		// 트루프 글로벌쿨 시간 반환
					}
				}
			}

			if (GameManager.GLOBAL_GlobalCoolTimeSecForMob > 0f)	// 이 상수 값이 있는지 보고...
			{
				Entity.GlobalCool globalCoolType = getGlobalCool();
				if (globalCoolType == GlobalCool.Enemy)	//  글로벌쿨의 타입이 몹이면?
				{
					if (GameManager.instance.globalCoolRemainTimeForMobs > 0f)	// 그 타입에 따른 시간 값이 남아 있는지 보고...
					{
						return GameManager.GLOBAL_GlobalCoolTimeSecForMob;              // 몹 글로벌쿨 시간 반환
					}
				}
			}

			if (GameManager.GLOBAL_GlobalCoolTimeSecForPvpParty > 0f)	// 이 상수 값이 있는지 보고...
			{
				Entity.GlobalCool globalCoolType = getGlobalCool();
				if (globalCoolType == GlobalCool.PvpParty)	//  글로벌쿨의 타입이 Pvp파티면?
				{
					if (GameManager.instance.globalCoolRemainTimeForPvpParty > 0f)	// 그 타입에 따른 시간 값이 남아 있는지 보고...
					{
						return GameManager.GLOBAL_GlobalCoolTimeSecForPvpParty;		// pvp 파티 글로벌쿨 시간 반환
					}
				}
			}
		}

		float coolTime = skillDatas[skillIndex].skill.coolTime;
		if (coolTime == 0f)
		{
			coolTime = ms_fMinCoolTime;
		}

		return coolTime;
	}

	/// <summary>
	/// Returns seconds left. When the skill's own timer is 0 and global checks are asked for, a
	/// running global cooldown of this entity's type is returned, with bosses exempt from the mob
	/// one; if none is running the result is 0. Otherwise it is the skill's own timer.
	/// </summary>
	public float GetSkillRemainTime(int skillIndex, bool checkGlobalCoolTime)
	{
		if (skillRemainTimes == null || skillIndex >= skillRemainTimes.Length)
		{
			return 0f;
		}

		// 글로벌쿨 체크해야하고, 현재 스킬의 재사용 대기시간이 없음
        if (skillRemainTimes[skillIndex] == 0f && checkGlobalCoolTime )
        {
            if (GameManager.GLOBAL_GlobalCoolTimeSec > 0f)	// 트루프 글로벌쿨 체크
            {
                Entity.GlobalCool globalCoolType = getGlobalCool();
                if (globalCoolType == GlobalCool.Troops)	// 트루프
                {
                    if (GameManager.instance.globalCoolRemainTime > 0f)
                    {
						// isActiveGlobalTimer is true only while this method is reporting the
						// troop global cooldown; every other path through the method clears it.
						if( isActiveGlobalTimer == false)
						{
							isActiveGlobalTimer = true;
						}
                        return GameManager.instance.globalCoolRemainTime;		// 현재 트루프 글로벌쿨 상태
                    }
				}

				if( isActiveGlobalTimer == true )
				{
					isActiveGlobalTimer = false;
				}
            }

			if (GameManager.GLOBAL_GlobalCoolTimeSecForMob > 0f)	//  몹 글로벌쿨 체크
			{
				Entity.GlobalCool globalCoolType = getGlobalCool();
				if (globalCoolType == GlobalCool.Enemy && !isBoss)	// 몹이고 보스가 아니면
				{
					if (GameManager.instance.globalCoolRemainTimeForMobs > 0f)
					{
						return GameManager.instance.globalCoolRemainTimeForMobs;	// 현재 몹 글로벌쿨 상태
					}
				}
			}

            if (GameManager.GLOBAL_GlobalCoolTimeSecForPvpParty > 0f)	//  Pvp파티 글로벌쿨 체크
			{
                Entity.GlobalCool globalCoolType = getGlobalCool();
                if (globalCoolType == GlobalCool.PvpParty)      // Pvp파티
                {
                    if (GameManager.instance.globalCoolRemainTimeForPvpParty > 0f)
                    {
                        return GameManager.instance.globalCoolRemainTimeForPvpParty;    // 현재 Pvp파티 글로벌쿨 상태
                    }
                }
            }
            
            return 0f;
        }

		if( isActiveGlobalTimer == true )
		{
			isActiveGlobalTimer = false;
		}

		return skillRemainTimes[skillIndex];
    }
}
