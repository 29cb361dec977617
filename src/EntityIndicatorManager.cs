/*
 * Shows ground markers for the skill an entity is casting: spread markers built from the first
 * projectile's data, and one marker sized from the first skill target. For the spread markers,
 * CreateNontargetingIndicator computes a base position and direction, a size, and then a list of
 * positions and directions written onto the entity's indicator lists, and spawns one marker per
 * entry. CreateTargetingIndicator spawns a single marker, and Update moves it each frame to follow
 * the target or the entity. All markers are tracked here and destroyed once the entity leaves the
 * Skill state or this component is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityIndicatorManager : MonoBehaviour
{
	/// <summary>
	/// Filled from the same GameObject in Awake; Update and the create methods do nothing useful
	/// while it is null.
	/// </summary>
	public Entity entity = null;	// 자기자신
	/// <summary>
	/// The single targeted marker; Update repositions it each frame and destroys it once the entity
	/// is no longer in the Skill state.
	/// </summary>
	public GameObject targetingIndicatorObj = null;	// 타겟팅 인디케이터
	public List<GameObject> nontargetingIndicatorObjs = new List<GameObject>();	// 논타겟팅 인디케이터

	/// <summary>
	/// Target type remembered by CreateTargetingIndicator so Update can keep placing the marker
	/// with the same rule.
	/// </summary>
	private SkillTargetType	chaseSkillTargetType = SkillTargetType.None;
	/// <summary>
	/// Last position and direction worked out by GetTargetingIndicatorPosition; they persist
	/// between frames, so a dead or missing target leaves the marker at its last spot.
	/// </summary>
	private Vector3 targetingIndicatorPos = Vector3.zero;
	private Vector3 targetingIndicatorDir = Vector3.zero;

	private Color colorPuple = new Color(115 / 255.0f, 31 / 255.0f, 202 / 255.0f);
	/// <summary>
	/// Tint pairs used by the 0.3 second colour tweens in the ChangeColor helpers, together with
	/// Color.green and Color.red.
	/// </summary>
	private Color colorRed = new Color(255 / 255.0f, 40 / 255.0f, 170 / 255.0f);
	private Color colorGreen = new Color(128 / 255.0f, 255 / 255.0f, 128 / 255.0f);

	private void Awake()
	{
		entity = gameObject.GetComponent<Entity>();
	}

	private void Start()
	{
	}

	void Update()
	{
		if (entity == null)
			return;


		// Spread markers are removed at once when the entity is no longer casting, without the
		// fade used by DestroyNontargetingIndicator.
		if (entity.GetState != Entity.State.Skill)
		{
			if (nontargetingIndicatorObjs.Count > 0)
			{
				foreach (GameObject nontargetingObj in nontargetingIndicatorObjs)
				{
					Destroy(nontargetingObj);
				}
				nontargetingIndicatorObjs.Clear();
			}
		}

		if(targetingIndicatorObj)
		{
			// 위치 세팅
			GetTargetingIndicatorPosition(chaseSkillTargetType);
			targetingIndicatorObj.transform.position = targetingIndicatorPos;
			// A zero direction is skipped, because setting forward to a zero vector gives no
			// usable rotation.
			if (targetingIndicatorDir != Vector3.zero)
				targetingIndicatorObj.transform.forward = targetingIndicatorDir;

			// 스킬 끝나면 지우기
			if (entity.GetState != Entity.State.Skill)
			{
				Destroy(targetingIndicatorObj);
				targetingIndicatorObj = null;
			}
		}
	}

	void OnDestroy()
	{
		// The spawned markers are separate objects, so they must be destroyed here too or they
		// would remain in the scene after this component is gone.
		foreach (GameObject nontargetingObj in nontargetingIndicatorObjs)
		{
			Destroy(nontargetingObj);
		}
		nontargetingIndicatorObjs.Clear();

		if (targetingIndicatorObj)
		{
			Destroy(targetingIndicatorObj);
			targetingIndicatorObj = null;
		}
	}

	// 인디케이터 생성 가능한 TargetType
	public static bool IsValidIndicatorSkillTargetType(SkillTargetType skillTargetType)
	{
		// Returns false for MySelf, FriendsWithoutMe, FriendsWithMe and None, and true for every
		// other value, so markers appear only for skills aimed at enemies.
		switch (skillTargetType)
		{
			case SkillTargetType.MySelf:
			case SkillTargetType.FriendsWithoutMe:
			case SkillTargetType.FriendsWithMe:
			case SkillTargetType.None:
				return false;
		}
		return true;
	}

	// 인디케이터 컬러 갱신
	public void ChangeColor()
	{
		// 논타겟팅
		ChangeColorNontargetingIndicator();
		
		// 타겟팅
		ChangeColorTargetingIndicator();
	}

	/// <summary>
	/// Set as the destroyFun callback on spread markers, so when ParticleAutoDestroy removes one it
	/// is also dropped from the list and later loops never touch a destroyed object.
	/// </summary>
	void OnDestroyIndicator(GameObject destroyObj)
	{
		nontargetingIndicatorObjs.Remove(destroyObj);
		if(targetingIndicatorObj == destroyObj)
		{
			targetingIndicatorObj = null;
		}
	}

	// NonTargeting 인디케이터 생성
	public void CreateNontargetingIndicator()
	{
		if (entity == null)
			return;
		if (!entity.enabled)
			return;
		if (entity.GetCurrentSkill() == null)
			return;

		// Only projectiles[0] drives the layout, so a skill with no projectiles gets no marker.
		if (entity.GetCurrentSkill().projectiles == null || entity.GetCurrentSkill().projectiles.Length <=  0)
			return;

		// Entity 변수 초기화
		entity.indicatorPosition.Clear();
		// The lists are cleared before GetNontargetingIndicatorPosAndCount refills them, so
		// entries from an earlier cast never mix with this one.
		entity.indicatorDirection.Clear();
		entity.indicatorTarget.Clear();

		Vector3 indicatorBasePos = Vector3.zero;	// 인디케이터 생성 베이스 위치
		Vector3 indicatorBaseDir = Vector3.zero;	// 인디케이터 생성 베이스 (효과 방향)
		Vector3 indicatorSize = Vector3.one;	// 인디케이터 크기

		int indicatorTblIndex = -1;	// 인디케이터 테이블 인덱스
		int indicatorCount = 0;	// 인디케이터 개수 (발사 개수)
		Vector3 indicatorEffectAddPos = Vector3.zero;	// 효과(projectile) 미세 이동 위치

		Skill curSkill = entity.GetCurrentSkill();
		SkillProjectile skillProjectile = curSkill.projectiles[0];
		SkillIndicatorType indicatorType = curSkill.indicatorType;
		int indicatorHitPos = curSkill.hitVfxPositionIndex;

		// 베이스 위치, 방향 (for. 전체 위치에서 미세이동)
		GetNontargetingIndicatorBasePosDir(curSkill, indicatorType, ref indicatorBasePos, ref indicatorBaseDir, curSkill.hitVfxPositionIndex);
		// The base position and direction are stored on the entity before any validity check, so
		// the entity receives them even when no marker is spawned.
		entity.indicatorBasePos = indicatorBasePos;
		entity.indicatorBaseDir = indicatorBaseDir;

		// 인디케이터 크기 세팅
		GetNontargetingIndicatorSize(curSkill, skillProjectile, indicatorType, ref indicatorSize);
		// prjCnt is only the requested count; GetNontargetingIndicatorPosAndCount returns the
		// number actually spawned, which may be 1 or, for homing missiles, the number of targets
		// found.
		indicatorCount = skillProjectile.prjCnt;

		// 인디케이터 포지션, 회전값 세팅
		indicatorCount = GetNontargetingIndicatorPosAndCount(curSkill, skillProjectile, indicatorCount, indicatorBasePos, indicatorBaseDir,
														     indicatorSize, indicatorType, out indicatorEffectAddPos);

		////////////////////////////////////////////////////////////////////////////////////////////////////////////
		// 유효성 체크
		if(!IsValidIndicatorSkillTargetType(curSkill.targets[0].type))
		{
			// This check comes after the entity's indicator lists were filled, so those lists stay
			// populated even when no marker is drawn.
			return;
		}

		// Indicator type values start at 1 in the mesh table, so type value 1 uses slot 0 and type
		// value 3 uses slot 2; values below 1, or values past the table end, give no marker.
		indicatorTblIndex = (int)indicatorType - 1;
		if(indicatorTblIndex < 0 || GameManager.instance.indicatorMeshList.Length <= indicatorTblIndex)
		{
			return;
		}

		GameObject indicatorPrefab = GameManager.instance.indicatorMeshList[indicatorTblIndex];
		if (indicatorPrefab == null)
		{
			return;
		}

		if (entity == null)
			return;
		if (!entity.enabled)
			return;
		
		// 생성
		for (int i=0; i<indicatorCount; ++i)
		{
			Vector3 indicatorPos = Vector2.zero;
			Vector3 indicatorDir = Vector3.forward;
			bool isIndicatorDirAdjust = false;
			Entity indicatorTarget = null;

			// 인디케이터 전달값
			if (entity.indicatorPosition.Count > 0)
			{
				// When there are more markers than stored positions, the index wraps; for example
				// 5 markers with 2 entries map i = 3 to entry 1.
				int index = i;
				if(entity.indicatorPosition.Count <= index)
				{
					index = index % entity.indicatorPosition.Count;
				}
				indicatorPos = entity.indicatorPosition[index];
				// Positions and directions are added in pairs by
				// GetNontargetingIndicatorPosAndCount, so the same index is valid in both lists.
				indicatorDir = entity.indicatorDirection[index];
			}
			else if(entity.indicatorTarget.Count > 0)
			{
				int index = i;
				if(entity.indicatorTarget.Count <= index)
				{
					index = index % entity.indicatorTarget.Count;
				}

				indicatorPos = entity.indicatorTarget[index].transform.position;
				indicatorDir = (entity.indicatorTarget[index].transform.position - entity.transform.position).normalized;
				// Markers built from target entities are later bound to that entity with
				// EntityBinder, so they follow it.
				isIndicatorDirAdjust = true;
				indicatorTarget = entity.indicatorTarget[index];
			}
			
			indicatorPos.y = entity.CalculateHitPosition(3).y;	// 타겟팅 대상의 위치가 아닌 나를 기준으로 표시하기 때문에, 높이는 내 위치를 기준으로 잡아준다

			Transform skillObj = null;
			skillObj = ObjectManager.instance.CreateInstance(indicatorPrefab.transform, indicatorPos, Quaternion.identity);

			// 회전은 vfx를 기준으로 한다
			Vector3 rot = indicatorDir;
			// Only the horizontal heading is used, so the marker lies flat even when the target is
			// higher or lower than the caster.
			rot.y = 0;
			rot.Normalize();

			Vector3 prefabScale = indicatorPrefab.transform.localScale;
			skillObj.forward = rot;
			// The table prefab's scale is multiplied by the computed size on X and Z, while Y is
			// fixed at 1.
			skillObj.localScale = new Vector3(indicatorSize.x * prefabScale.x, 1.0f, indicatorSize.z * prefabScale.z);

			// 이동
			if (indicatorEffectAddPos != Vector3.zero)
			{
				// A non-zero shift exists only for rotating Square lines; the spawn position is
				// replaced with the base position plus the shift, scaled by the prefab's Z scale.
				Vector3 effectPos = indicatorBasePos;
				effectPos = effectPos + indicatorEffectAddPos * prefabScale.z;
				skillObj.localPosition = effectPos;
			}

			// auto destroy
			ParticleAutoDestroy particleAD = skillObj.gameObject.AddComponent<ParticleAutoDestroy>();
			particleAD.isDelayDestroy = true;
			particleAD.isSmoothDestroy = false;
			// Only spread markers register this callback; the targeted marker does not.
			particleAD.destroyFun = OnDestroyIndicator;


			// 색깔
			ParticleTweenColor particleTweenColor = skillObj.gameObject.AddComponent<ParticleTweenColor>();
			if (GameManager.instance.IsMyTeam(entity))
			{
				particleTweenColor.ApplyMatColor(Color.green);
			}
			else
			{
				particleTweenColor.ApplyMatColor(Color.red);
			}
			// Both team colours are applied through the same component, which then runs the alpha
			// tween.
			particleTweenColor.StartCoroutine(particleTweenColor.tweenAlpha(1, 0, 1));

			// 리스트 등록
			nontargetingIndicatorObjs.Add(skillObj.gameObject);

			// 타겟팅 대상자에게 바인드
			if (isIndicatorDirAdjust)
			{
				EntityBinder entityBinder = skillObj.gameObject.AddComponent<EntityBinder>();
				if(entityBinder)
				{
					entityBinder.BindEntity = indicatorTarget;
					// Uses the same hit-position index, 3, that set the marker height above.
					entityBinder.hitPos = 3;
				}
			}

			// 스킬 포커스
			if (SkillFocusManager.IsFocusObject(entity.gameObject))
			{
				SkillFocusManager.instance.AddFocus(entity.gameObject, skillObj.gameObject);
			}
		}
	}

	// NonTargeting 인디케이터 삭제
	public void DestroyNontargetingIndicator()
	{
		// Each marker gets the reverse alpha tween of the one used at creation and is destroyed
		// one second later when it has ParticleAutoDestroy, or at once otherwise.
		foreach (GameObject nontargetingObj in nontargetingIndicatorObjs)
		{
			ParticleAutoDestroy particleAD	= nontargetingObj.gameObject.GetComponent<ParticleAutoDestroy>();	// 파티클 자동 파괴 스크립트
			ParticleTweenColor particleTweenColor = nontargetingObj.gameObject.GetComponent<ParticleTweenColor>();

			if (particleTweenColor)
				particleTweenColor.StartCoroutine(particleTweenColor.tweenAlpha(1, 1, 0));

			if (particleAD)
			{
				particleAD.ReserveDestroy(1f);
			}
			else
			{
				Destroy(nontargetingObj);
			}
		}
		// The list is cleared straight away, so fading markers are no longer tracked and Update
		// will not destroy them again.
		nontargetingIndicatorObjs.Clear();
	}

	// 논타겟팅 인디케이터 컬러 갱신
	private void ChangeColorNontargetingIndicator()
	{
		// 논타겟팅
		foreach (GameObject nontargetingObj in nontargetingIndicatorObjs)
		{
			// Markers without a ParticleTweenColor keep their current colour.
			ParticleTweenColor particleTweenColor = nontargetingObj.gameObject.GetComponent<ParticleTweenColor>();
			if(particleTweenColor)
			{
				if (GameManager.instance.IsMyTeam(entity))
				{
					particleTweenColor.StartCoroutine(particleTweenColor.tweenColor(0.3f, colorGreen, Color.green));
				}
				else
				{
					particleTweenColor.StartCoroutine(particleTweenColor.tweenColor(0.3f, Color.red, colorRed));
				}
			}
		}
	}

	// Targeting 인디케이터 생성
	public void CreateTargetingIndicator()
	{
		// These locals hide the fields of the same name and stay at the origin and world forward,
		// so the spawn transform is only provisional; Update moves the marker using the fields.
		Vector3 targetingIndicatorPos = Vector3.zero;
		Vector3 targetingIndicatorDir = Vector3.forward;
		SkillTargetType skillTargeType = SkillTargetType.None;
		float sizeX = 1.0f;
		float sizeZ = 1.0f;

		Skill currentSkill = entity.GetCurrentSkill();
		// An empty targets array leaves the type at None, which the validity check rejects, so
		// targets[0] below is read only when it exists.
		if (currentSkill.targets.Length > 0)
		{
			skillTargeType = currentSkill.targets[0].type;
		}

		////////////////////////////////////////////////////////////////////////////////////////////////////////////
		// 유효성 체크
		if(!IsValidIndicatorSkillTargetType(skillTargeType))
		{
			return;
		}

		// 인디케이터 크기 세팅
		GetTargetingIndicatorSize(currentSkill.targets[0], ref sizeX, ref sizeZ);

		// 인디케이터 프리팹 가져오기
		int indicatorTblIndex = (int)currentSkill.targets[0].type - 3 - 1;
		if(indicatorTblIndex < 0 || GameManager.instance.targetTypeIndicatorMeshList.Length <= indicatorTblIndex)
		{
			return;
		}

		GameObject indicatorPrefab = GameManager.instance.targetTypeIndicatorMeshList[indicatorTblIndex];
		if (indicatorPrefab == null)
		{
			return;
		}
		
		// 인디케이터 생성
		Transform indicatorObj = null;
		indicatorObj = ObjectManager.instance.CreateInstance(indicatorPrefab.transform, targetingIndicatorPos, Quaternion.identity);
		
		Vector3 prefabScale = indicatorPrefab.transform.localScale;
		indicatorObj.forward = targetingIndicatorDir;
		indicatorObj.localScale = new Vector3(sizeX * prefabScale.x, 1.0f, sizeZ * prefabScale.z);
		
		// auto destroy
		ParticleAutoDestroy particleAD = indicatorObj.gameObject.AddComponent<ParticleAutoDestroy>();
		// No destroyFun is set here, unlike the spread markers, so this marker is tracked only
		// through targetingIndicatorObj.
		particleAD.isDelayDestroy = true;
		particleAD.isSmoothDestroy = false;

		// 색깔
		ParticleTweenColor particleTweenColor = indicatorObj.gameObject.AddComponent<ParticleTweenColor>();
		if (GameManager.instance.IsMyTeam(entity))
		{
			particleTweenColor.ApplyMatColor(Color.green);
		}
		else
		{
			particleTweenColor.ApplyMatColor(Color.red);
		}
		particleTweenColor.StartCoroutine(particleTweenColor.tweenAlpha(1, 0, 1));
		
		// 리스트 등록
		chaseSkillTargetType = skillTargeType;
		// The fields are filled before the marker is assigned, so the first Update already has a
		// position to apply.
		GetTargetingIndicatorPosition(chaseSkillTargetType);
		targetingIndicatorObj = indicatorObj.gameObject;

		// 스킬 포커스
		if (SkillFocusManager.IsFocusObject(entity.gameObject))
		{
			SkillFocusManager.instance.AddFocus(entity.gameObject, indicatorObj.gameObject);
		}
	}

	// Targeting 인디케이터 삭제
	public void DestroyTargetingIndicator()
	{
		// After this call the field is null, so Update stops moving the fading marker and never
		// destroys it directly; ReserveDestroy handles its removal.
		if (targetingIndicatorObj == null)
			return;

		// 파티클 다 나올때까지 유지
		ParticleAutoDestroy particleAD = targetingIndicatorObj.gameObject.GetComponent<ParticleAutoDestroy>();	// 파티클 자동 파괴 스크립트
		ParticleTweenColor particleTweenColor = targetingIndicatorObj.gameObject.GetComponent<ParticleTweenColor>();
		if (particleTweenColor)
			particleTweenColor.StartCoroutine(particleTweenColor.tweenAlpha(1, 1, 0));

		if (particleAD)
		{
			particleAD.ReserveDestroy(1f);
		}
		else
		{
			Destroy(particleAD);
		}
		
		// 없애기
		targetingIndicatorObj = null;
	}

	// 타겟팅 인디케이터 컬러 갱신
	private void ChangeColorTargetingIndicator()
	{
		// 타겟팅

		if (targetingIndicatorObj == null)
			return;

		ParticleTweenColor particleTweenColor = targetingIndicatorObj.gameObject.GetComponent<ParticleTweenColor>();
		if (particleTweenColor)
		{
			if (GameManager.instance.IsMyTeam(entity))
			{
				particleTweenColor.StartCoroutine(particleTweenColor.tweenColor(0.3f, colorGreen, Color.green));
			}
			else
			{
				particleTweenColor.StartCoroutine(particleTweenColor.tweenColor(0.3f, Color.red, colorRed));
			}
		}
	}

	// NonTargeting 인디케이터 생성 포지션 위치
	private void GetNontargetingIndicatorBasePosDir(Skill curSkill, SkillIndicatorType indicatorType, ref Vector3 indicatorBasePos, ref Vector3 indicatorBaseDir, int hitPos)
	{
		// FromMe types start at the entity's own hit point and face its forward direction;
		// FromTarget types start at the resolved target's hit point. Any other type leaves both
		// values as passed in.
		switch (indicatorType)
		{
			case SkillIndicatorType.StraightLineFromMe:
			case SkillIndicatorType.FanShapeOneFromMe:
			case SkillIndicatorType.FanShapeTwoFromMe:
			case SkillIndicatorType.FanShapeThreeFromMe:
			case SkillIndicatorType.CircleFromMe:
			{
				indicatorBasePos = entity.CalculateHitPosition(hitPos);
				indicatorBaseDir = entity.transform.forward.normalized;
			}
			break;

			case SkillIndicatorType.StraightLineFromTarget:
			case SkillIndicatorType.FanShapeOneFromTarget:
			case SkillIndicatorType.FanShapeTwoFromTarget:
			case SkillIndicatorType.FanShapeThreeFromTarget:
			case SkillIndicatorType.CircleFromTarget:
			{
				if(curSkill.targets.Length > 0)
				{
					SkillTarget skillTarget = curSkill.targets[0];
					Entity indicatorTarget = findIndicatorTargetEntity(skillTarget);

					// When no target can be resolved, the caller's defaults are kept, a zero
					// position and zero direction.
					if (indicatorTarget == null)
						return;

					indicatorBasePos = indicatorTarget.CalculateHitPosition(hitPos);

					// When the target is the entity itself, the direction from itself to itself
					// would be zero, so its forward direction is used.
					if (indicatorTarget == entity)
						indicatorBaseDir = entity.transform.forward.normalized;
					else
						indicatorBaseDir = (indicatorBasePos - entity.transform.position).normalized;
				}
			}
			break;
		}
	}

	// NonTargeting 인디케이터 사이즈
	private void GetNontargetingIndicatorSize(Skill curSkill, SkillProjectile skillProjectile, SkillIndicatorType indicatorType, ref Vector3 indicatorSize)
	{
		// The size is written into the X (width) and Z (length) parts of the caller's vector, and
		// Y stays at the caller's value. Indicator types not listed here keep the caller's default
		// of one.
		switch (indicatorType)
		{
			// 1. StraightLine
			// 2. Range 정보를 이용한다
			case SkillIndicatorType.StraightLineFromMe:
			case SkillIndicatorType.StraightLineFromTarget:
			{
				// length--
				float projectileLen = 0;

				// projectile 거리
				if(skillProjectile.moveSpeed > 0)
				{
					// For a moving projectile, the length is the distance it travels; for example
					// a life of 2 seconds at speed 5 gives 10. Life types other than Time and
					// Distance leave the length at 0.
					if (skillProjectile.prjLifeType == SkillProjectileLifeType.Time)
					{
						projectileLen = skillProjectile.prjLifeValue * skillProjectile.moveSpeed;
					}
					else if (skillProjectile.prjLifeType == SkillProjectileLifeType.Distance)
					{
						projectileLen = skillProjectile.prjLifeValue;
					}
					indicatorSize.z = projectileLen;
				}
				else
				{
					float attackRange = 0;
					attackRange = skillProjectile.attackEndRange;
					// A stationary projectile uses the larger of its end and begin ranges as the
					// length.
					if (attackRange < skillProjectile.attackBeginRange)
					{
						attackRange = skillProjectile.attackBeginRange;
					}
					indicatorSize.z = attackRange;
				}
					

				if(skillProjectile.areaType == SkillProjectileAreaType.Circle)
				{
					float attackRange = 0;
					attackRange = skillProjectile.attackEndRange;
					if (attackRange < skillProjectile.attackBeginRange)
					{
						attackRange = skillProjectile.attackBeginRange;
					}
					// Circle areas take their width from the same larger range. Square areas use
					// rangeAngle as the width, and other areas keep the default width of 1.
					indicatorSize.x = attackRange;
				}
				else if(skillProjectile.areaType == SkillProjectileAreaType.Square)
				{
					indicatorSize.x = skillProjectile.rangeAngle;
				}
			}
			break;

			// 1. FanShape
			// 2. Range 정보를 이용한다
			case SkillIndicatorType.FanShapeOneFromMe:
			case SkillIndicatorType.FanShapeTwoFromMe:
			case SkillIndicatorType.FanShapeThreeFromMe:
			case SkillIndicatorType.FanShapeOneFromTarget:
			case SkillIndicatorType.FanShapeTwoFromTarget:
			case SkillIndicatorType.FanShapeThreeFromTarget:
			{
				float attackRange = 0;

				// projectile 거리
				if (skillProjectile.moveSpeed > 0)
				{
					if(skillProjectile.prjLifeType == SkillProjectileLifeType.Time)
					{
						attackRange = skillProjectile.prjLifeValue * skillProjectile.moveSpeed;
					}
					else if(skillProjectile.prjLifeType == SkillProjectileLifeType.Distance)
					{
						attackRange = skillProjectile.prjLifeValue;
					}

					// Fan markers are square, with both sides equal to twice the reach, so a
					// travel distance of 4 gives a size of 8 by 8.
					indicatorSize.x = indicatorSize.z = attackRange * 2f;
				}				
				else	//이동이 없는 타입
				{
					attackRange = skillProjectile.attackEndRange;
					if (attackRange < skillProjectile.attackBeginRange)
					{
						attackRange = skillProjectile.attackBeginRange;
					}		
					indicatorSize.x = indicatorSize.z = attackRange * 2f;
				}
			}
			break;

			// 1. Circle
			// 2. Range 정보를 이용한다
			case SkillIndicatorType.CircleFromMe:
			case SkillIndicatorType.CircleFromTarget:
			{
				float attackRange = 0;
				attackRange = skillProjectile.attackEndRange;
				if(attackRange < skillProjectile.attackBeginRange)
				{
					attackRange = skillProjectile.attackBeginRange;
				}

				// The radius has a minimum of 1, so an end range of 0.5 with a begin range of 0
				// still draws a circle 2 units wide.
				if(attackRange <= 1)
				{
					attackRange = 1.0f;
				}
				indicatorSize.x = indicatorSize.z = attackRange * 2f;
			}
			break;
		}
	}

	// NonTargeting 인디케이터 회전값
	private int GetNontargetingIndicatorPosAndCount(Skill curSkill, SkillProjectile skillProjectile, int indicatorCount, Vector3 indicatorBasePos, Vector3 indicatorBaseDir,
													Vector3 indicatorSize, SkillIndicatorType indicatorType, out Vector3 indicatorEffectAddPos)
	{
		// The shift is reset to zero, so only the rotating Square case below can produce a
		// non-zero shift.
		indicatorEffectAddPos = Vector3.zero;
		switch (indicatorType)
		{
			// 1. 단일 물체를 여러개 발사
			// 2. 여러개 물체를 단일로 발사
			case SkillIndicatorType.StraightLineFromMe:
			case SkillIndicatorType.StraightLineFromTarget:
			{
				bool bMultiCount = false;
				bool bRotate = false;
				float angleAdd = 0.0f;
				float beginAngle = 0.0f;
				float rotateAngle = 0.0f;
				// The fan spread needs a positive angle and at least two shots; for example angle
				// 60 with 4 shots gives steps of 20 starting at +30, so the headings are +30, +10,
				// -10 and -30 around the current heading.
				if (skillProjectile.angle > 0 && indicatorCount > 1 )
				{
					Vector3 dir = indicatorBaseDir;
					dir.y = 0;
					dir.Normalize();

					angleAdd = skillProjectile.angle / (indicatorCount - 1);
					beginAngle = skillProjectile.angle * 0.5f;

					// 현재 방향에 따른 오프셋
					float baseAngle = Vector3.Angle(Vector3.forward, dir);
					// Vector3.Angle is unsigned, so the sign of the cross product's Y part turns
					// it into a heading measured clockwise from +Z toward +X. This matches the Sin
					// for X and Cos for Z used in the loop.
					float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(Vector3.forward, dir)));
					float adjAngle = baseAngle * sign;
					beginAngle = beginAngle + adjAngle;

					bMultiCount = true;
				}
				if(skillProjectile.areaType == SkillProjectileAreaType.Square)
				{
					rotateAngle = skillProjectile.rangeRotateSpeed;
					// Any non-zero rotate speed turns on rotation, and the value is then treated
					// as a heading in degrees, offset by the current facing.
					if(rotateAngle > 0 || rotateAngle < 0)
					{
						bRotate = true;
						Vector3 dir = indicatorBaseDir;
						dir.y = 0;
						dir.Normalize();

						// 현재 방향에 따른 오프셋
						float baseAngle = Vector3.Angle(Vector3.forward, dir);
						float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(Vector3.forward, dir)));
						float adjAngle = baseAngle * sign;
						rotateAngle = rotateAngle + adjAngle;
					}
				}
					

				// Without a spread, only one entry is produced, whatever prjCnt asked for.
				if (bMultiCount == false)
					indicatorCount = 1;

				for(int i=0; i<indicatorCount ; ++i)
				{
					Vector3 dir = indicatorBaseDir;
					if (bMultiCount)
					{
						float angle = beginAngle * Mathf.PI / 180f;
						dir.x = Mathf.Sin(angle);
						dir.z = Mathf.Cos(angle);
						dir = dir.normalized;
						beginAngle = beginAngle - angleAdd;
					}
					else if(bRotate)
					{
						// 가로로 움직여야 하니까 sin,z를 바꿔준다
						float angle = rotateAngle * Mathf.PI / 180f;
						dir.x = Mathf.Sin(angle);
						dir.z = Mathf.Cos(angle);
						dir = dir.normalized;

						// 이펙트 미세조정
						indicatorEffectAddPos = indicatorEffectAddPos - (dir.normalized * indicatorSize.z * 0.5f);
					}

					entity.indicatorPosition.Add(indicatorBasePos);
					entity.indicatorDirection.Add(dir);
				}
			}
			break;

			// 1. 단일 물체를 여러개 발사
			// 2. 여러개 물체를 단일로 발사
			// for. 지속형 광역기
			case SkillIndicatorType.FanShapeOneFromMe:
			case SkillIndicatorType.FanShapeTwoFromMe:
			case SkillIndicatorType.FanShapeThreeFromMe:
			case SkillIndicatorType.FanShapeOneFromTarget:
			case SkillIndicatorType.FanShapeTwoFromTarget:
			case SkillIndicatorType.FanShapeThreeFromTarget:
			{
				// Only Area projectiles get fanned directions; other projectile types get a single
				// entry at the base direction.
				if(skillProjectile.type == SkillProjectileType.Area)
				{
					bool bMultiCount = false;
					float angleAdd = 0.0f;
					float beginAngle = 0.0f;
					if (skillProjectile.angle > 0 && indicatorCount > 1 )
					{
						Vector3 dir = indicatorBaseDir;
						dir.y = 0;
						dir.Normalize();
						
						angleAdd = skillProjectile.angle / (indicatorCount - 1);
						beginAngle = skillProjectile.angle * 0.5f;
						
						// 현재 방향에 따른 오프셋
						float baseAngle = Vector3.Angle(Vector3.forward, dir);
						float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(Vector3.forward, dir)));
						float adjAngle = baseAngle * sign;
						beginAngle = beginAngle + adjAngle;
						
						bMultiCount = true;
					}

					if (bMultiCount == false)
						indicatorCount = 1;
					
					for(int i=0; i<indicatorCount ; ++i)
					{
						Vector3 dir = indicatorBaseDir;
						if (bMultiCount)
						{
							float angle = beginAngle * Mathf.PI / 180f;
							dir.x = Mathf.Sin(angle);
							dir.z = Mathf.Cos(angle);
							dir = dir.normalized;
							beginAngle = beginAngle - angleAdd;
						}
						
						entity.indicatorPosition.Add(indicatorBasePos);
						entity.indicatorDirection.Add(dir);
					}

					// for. 전방향을 공격하는 스킬 타입은 벡터 방향을 0번 인덱스로 조정
					if(bMultiCount)
					{
						Vector3 tempDir = Vector3.zero;
						if(entity.indicatorDirection.Count > 0)
							tempDir = entity.indicatorDirection[0];

						// Any entry equal to the base direction gets the first computed direction,
						// and then slot 0 is given the base direction. Since only one marker is
						// drawn, that marker faces the base direction.
						for(int i=0; i<entity.indicatorDirection.Count; ++i)
						{
							if(entity.indicatorDirection[i] == indicatorBaseDir)
							{
								entity.indicatorDirection[i] = tempDir;
							}
						}
					
						if(entity.indicatorDirection.Count > 0)
							entity.indicatorDirection[0] = indicatorBaseDir;
					}

					// 더이상 인디케이터 생성 X
					indicatorCount = 1;
				}				
				else
				{
					entity.indicatorPosition.Add(indicatorBasePos);
					entity.indicatorDirection.Add(indicatorBaseDir);

					indicatorCount = 1;
				}
			}
			break;

			// 1. 단일 물체를 여러개 발사
			// 2. 여러개 물체를 단일로 발사
			// 3. 타겟방향이 중요
			case SkillIndicatorType.CircleFromMe:
			case SkillIndicatorType.CircleFromTarget:
			{
				// 1. for. 전방향을 공격하는 스킬 타입은 벡터 방향을 0번 인덱스로 조정
				// 2. 논타겟팅, area, circle과 같이 정확한 방향을 가리켜야 하는데,  이때 반지름까지 더해져서 정확한 방향을 못잡는다.
				//	  인디케이터 매니저 안에서 알아서 잡도록 처리하자
				if(skillProjectile.type == SkillProjectileType.Area)
				{
					// The first target's effectRange limits how far the random offsets below can
					// reach.
					float indiEffectRange = curSkill.targets[0].effectRange;
					bool bMultiCount = false;
					float angleAdd = 0.0f;
					float beginAngle = 0.0f;
					if (skillProjectile.angle > 0 && indicatorCount > 1 )
					{
						bMultiCount = true;

						Vector3 dir = indicatorBaseDir;
						dir.y = 0;
						dir.Normalize();
						
						angleAdd = skillProjectile.angle / (indicatorCount - 1);
						beginAngle = skillProjectile.angle * 0.5f;
						
						// 현재 방향에 따른 오프셋
						float baseAngle = Vector3.Angle(Vector3.forward, dir);
						float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(Vector3.forward, dir)));
						float adjAngle = baseAngle * sign;
						beginAngle = beginAngle + adjAngle;
					}

					bool bRandomEffectRange = false;
					// Flying projectiles with several shots get scattered positions instead of
					// fanned directions; this takes precedence over the spread in the loop.
					if (curSkill.isProjectileFly && indicatorCount > 1)
					{
						bRandomEffectRange = true;
					}

					if (bRandomEffectRange == false && bMultiCount == false)
						indicatorCount = 1;

					for(int i=0; i<indicatorCount ; ++i)
					{
						Vector3 indicatorPosAdd = Vector3.zero;
						Vector3 dir = indicatorBaseDir;

						if(bRandomEffectRange)
						{
							// 딱 약간 튕기는 정도로 보이도록 하자..
							int rangeAngle = UnityEngine.Random.Range(0, 360);
							// The angle is a whole degree from 0 to 359, and the distance is a
							// float between 1 and the effect range.
							float rangeDist = UnityEngine.Random.Range(1, indiEffectRange);
							indicatorPosAdd.x = -Mathf.Sin(rangeAngle * Mathf.PI / 180f) * rangeDist;
							indicatorPosAdd.z = Mathf.Cos(rangeAngle * Mathf.PI / 180f) * rangeDist;

							// 하나의 거리만 잡는다
							dir = ((indicatorBasePos + indicatorPosAdd) - entity.transform.position).normalized;
						}
						else if(bMultiCount)
						{
							float angle = beginAngle * Mathf.PI / 180f;
							dir.x = Mathf.Sin(angle);
							dir.z = Mathf.Cos(angle);
							dir = dir.normalized;
							beginAngle = beginAngle - angleAdd;
						}

						entity.indicatorPosition.Add(indicatorBasePos + indicatorPosAdd);
						entity.indicatorDirection.Add(dir);
					}

					// 방향으로만 보고 원형 생성시 갯수 하나만
					if (bMultiCount == true)
					{
						// A direction-only spread draws one circle, while scattered positions keep
						// the full count.
						if(indicatorCount > 1)
							indicatorCount = 1;
					}
				}
				else if(skillProjectile.type == SkillProjectileType.HomingMissile)
				{
					float indiEffectRange = curSkill.targets[0].effectRange;

					List<Entity> findTargetList = new List<Entity>();

					// 입력 argument check team
					bool bTargetFriendly = true;
					bool bTargetEnemy = true;
					// Decides which teams can be picked, based on the first target of the skill;
					// only the friendly flag is passed to the search.
					NonTargetingBullet.CheckTargetTeam(curSkill, 0, ref bTargetFriendly, ref bTargetEnemy);

					for(int i=0; i<indicatorCount; ++i)
					{
						// Targets already found are passed into the search, and the loop stops at
						// the first search that returns nothing.
						Entity findTarget = NonTargetingBullet.FindNearestEntity(entity, bTargetFriendly, indicatorBasePos, indiEffectRange, false, findTargetList);
						if(findTarget == null)
							break;

						entity.indicatorTarget.Add(findTarget);
						findTargetList.Add(findTarget);
					}
					// The count becomes the number of targets found, which can be 0; in that case
					// no marker is spawned.
					indicatorCount = findTargetList.Count;
				}
				else	// 나머지는 한개만 표시
				{
					entity.indicatorPosition.Add(indicatorBasePos);
					entity.indicatorDirection.Add(indicatorBaseDir);
					indicatorCount = 1;
				}
			}
			break;
		}
		return indicatorCount;
	}

	// find indicator base target entity
	private Entity findIndicatorTargetEntity(SkillTarget skillTarget)
	{
		// Friend and self types resolve to the entity itself. Enemy types resolve to the current
		// Target, falling back to the entity outside tool mode. In tool mode there is no fallback,
		// and any other type returns null.
		switch (skillTarget.type)
		{
			case SkillTargetType.MySelf:
			case SkillTargetType.FriendsWithoutMe:
			case SkillTargetType.FriendsWithMe:
			{
				return entity;
			}

			case SkillTargetType.EnemyNear:
			case SkillTargetType.EnemyFoward:
			case SkillTargetType.EnemySector:
			case SkillTargetType.EnemyAround:
			case SkillTargetType.TargetedEnemyFoward:
			case SkillTargetType.TargetedEnemySector:
			case SkillTargetType.TargetedEnemyAround:
			case SkillTargetType.TargetNearExcludeTarget:
			{
				if (GameFramework.IsToolMode)
				{
					return entity.Target;
				}
				else
				{
					// SkillProjectileType가 FireToTarget인 경우,
					// 서버에서 타겟 포인트로 보내주기 때문에 여기서 타겟있으면 그쪽으로 보내준다.
					// 그리고 위 타입들의 스킬은 배틀모드에서 타겟잡고 있으면 무조건 그쪽으로 스킬을 날리니까 타겟없으면 내 ㅋ위치로
					// 인디케이터를 보여준다.
					if (entity.Target != null)
						return entity.Target;
					else
						return entity;
				}
			}
		}
		return null;
	}

	// targeting indicator 위치 가져오기
	public void GetTargetingIndicatorPosition(SkillTargetType skillTargetType)
	{
		//////////////////////////////////////////////////////
		// 위치
		switch(skillTargetType)
		{
			// for 타겟방향 스킬
			case SkillTargetType.EnemyNear:
			{
				if(entity.Target != null)
				{
					if (entity.Target.IsAlive)
						targetingIndicatorPos = entity.Target.transform.position;
				}
			}
			break;
			
			case SkillTargetType.EnemyFoward:
			case SkillTargetType.EnemySector:
			case SkillTargetType.EnemyAround:
			{
				targetingIndicatorPos = entity.transform.position;
				targetingIndicatorDir = entity.transform.forward;
			}
			break;
			
			// for 자기방향 스킬
			case SkillTargetType.TargetedEnemyFoward:
			case SkillTargetType.TargetedEnemySector:
			case SkillTargetType.TargetedEnemyAround:
			case SkillTargetType.TargetNearExcludeTarget:
			{
				if(entity.Target != null)
				{
					if(entity.Target.IsAlive)
					{
						targetingIndicatorPos = entity.Target.transform.position;
						targetingIndicatorDir = (entity.Target.transform.position - this.transform.position).normalized;	// 내 방향으로 그리기
					}
				}
			}
			break;
		}

		// The direction can still be zero when no case set it yet, so the entity's forward
		// direction is used as a fallback.
		if (targetingIndicatorDir == Vector3.zero)
			targetingIndicatorDir = entity.transform.forward;
	}

	// targeting indicator 사이즈 가져오기
	public void GetTargetingIndicatorSize(SkillTarget skillTarget, ref float sizeX, ref float sizeZ)
	{
		// Target types not listed here leave both sizes at the caller's value of 1.
		switch (skillTarget.type)
		{
			case SkillTargetType.EnemyFoward:
			case SkillTargetType.TargetedEnemyFoward:
			{
				sizeX = GameManager.GLOBAL_SKILL_TARGET_FIND_HALF_WIDTH;
				sizeZ = skillTarget.effectRange;
			}
			break;

			case SkillTargetType.EnemyNear:
			case SkillTargetType.EnemySector:
			case SkillTargetType.EnemyAround:
			case SkillTargetType.TargetedEnemySector:
			case SkillTargetType.TargetedEnemyAround:
			case SkillTargetType.TargetNearExcludeTarget:
			{
				// Round or sector areas use the diameter on both axes, so an effect range of 3
				// gives 6 by 6.
				sizeX = sizeZ = skillTarget.effectRange * 2;
			}
			break;
		}
	}
}
