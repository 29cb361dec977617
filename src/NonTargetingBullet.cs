/*
 * Runs one skill projectile as a Unity component through a fixed call order: setData,
 * setCreatedPosition, setMoveDir or initDirAndPos, then Shoot. Update first waits a random delay,
 * then flies a fly effect toward createdPosition, then runs a damage phase chosen by the
 * projectile type. Hits are found among entities that entered the trigger collider, filtered by
 * range band and arc, and recorded per hit interval in onHitedEntites. When the damage phase ends,
 * the projectile can spawn a follow-up chain hop or child projectiles through the attacker. The
 * GameObject is destroyed only after both the fly effect and the damage effect report that they
 * are gone.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class NonTargetingBullet : MonoBehaviour {
    /// <summary>
    /// Prefab spawned as a child during flight; damageEffect is spawned when the damage phase
    /// starts.
    /// </summary>
    public Transform flyEffect;
    public Transform damageEffect;

    /// <summary>
    /// Prefab for follow-up projectiles (children, attach projectiles and chain hops);
    /// nextChainBullet falls back to this component when it is null.
    /// </summary>
    public NonTargetingBullet nextProjectilePrefab;

    /// <summary>
    /// Seconds SetProjectileColliderType waits before it replaces the collider with the sized
    /// trigger.
    /// </summary>
    public float colliderCreateDelayTime = 0.0f;

	public float toolMoveSpeed = 0.3f;
	public float toolAttackRange = 2.0f;

    /// <summary>
    /// Seconds the projectile keeps moving along its fly motion after arrival; while it is
    /// positive, DestroyFlyEffect does nothing.
    /// </summary>
    public float isOverOfFlyTime;
	/// <summary>
	/// Multiplier from the attacker-relative signed angle to the Bezier offset angle, which is then
	/// clamped to ±90; for example, 10 degrees × 4 gives 40.
	/// </summary>
	public float magicMissileFlyOverAngle = 4.0f;

    /// <summary>
    /// Played when a targeting projectile deals damage or when the area collider is created;
    /// hitCameraShockInfo is played after an area hit. Both play only when the player's team
    /// matches the attacker's team.
    /// </summary>
    public CameraShockInfo cameraShockInfo;
    public CameraShockInfo hitCameraShockInfo;

    /// <summary>
    /// Random delay in [0, waitMaxTime]; Update returns early until waitElapsedTime reaches it.
    /// </summary>
    private float waitTime;
	private float waitElapsedTime;
    
	/// <summary>
	/// Null until CreateBulletEffect succeeds; DestroyFlyEffect and DestroyFlyEffectAlram test it
	/// to decide whether the fly side is finished.
	/// </summary>
	private ParticleSoftLandingDestroy flyEffectInst; //파괴시 서서히 사라지는 효과를 위한 object
	private ParticleSoftLandingDestroy damageEffectInst;

    /// <summary>
    /// The reserve flags mean a soft landing has started; the isDestroy flags mean the effect is
    /// gone. SelfDestroy needs both isDestroy flags.
    /// </summary>
    private bool isReserveDestroyFlyEffect;
    private bool isReserveDestroyDamageEffect;

    private bool isDestroyFlyEffect;
    private bool isDestroyDamageEffect;

    private SkillProjectile skillProjectile;

    //fly skill valiable
    private bool isFly;
    private bool isFlying;
    private float flySpeed;
    private float flyElapsedTime;
    /// <summary>
    /// Maximum number of entities hit per hit interval, taken from the skill's first target entry.
    /// </summary>
    private int multiHitCount = 1;
    private float flyMinSpeed = 10.0f;
    private float flyMaxSpeed = 20.0f;
    private Vector3 startPos = Vector3.zero;
    /// <summary>
    /// Point the flight aims at and where the damage phase is placed for area, boomerang and
    /// missile types.
    /// </summary>
    private Vector3 createdPosition = Vector3.zero; //fly의 목표path
    
    private Entity attacker;
    private Team attackerTeam;
    
    private Skill currentSkill;

    private Vector3 throwDirection = Vector3.forward;

    private bool shooting = false;

    private Vector3 moveDir = Vector3.forward;
    /// <summary>
    /// elapsedLifeValue grows by seconds or distance. For example, with prjLifeValue 2, four range
    /// sections and ranges 1 to 5, the step value is 0.5 and attackDiff is 1, so the first band
    /// runs from 1 to 2.
    /// </summary>
    private float elapsedLifeValue;
    private float hitSectionValue;
    private float attackRangeStepValue;
    private float attackDiff;
    private float prevAttackRange;
    private float curAttackRange;

    /// <summary>
    /// Set once a boomerang's life is used up; from then on it moves back toward the attacker.
    /// </summary>
    private bool isReturn;
    /// <summary>
    /// Overwritten by CheckTargetTeam in setData; false means friends are targeted.
    /// </summary>
    private bool isTargetEnemyTeam = true;
    private float addCurveAngle = 0;

    private Entity curTargetEntity = null;
    /// <summary>
    /// Starts at 1 and is the key into onHitedEntites for the current hit interval.
    /// </summary>
    private int curHitIntervalIndex = 1;
    private int curAttackRangeStep = 1;
    /// <summary>
    /// Maps each hit interval index to the entities hit during it; these lists exclude entities
    /// from further hits and are also passed on to chain hops.
    /// </summary>
    private Dictionary<int, List<Entity>> onHitedEntites = new Dictionary<int, List<Entity>>();
    /// <summary>
    /// Entities currently inside the trigger; deadEntites collects those found dead during a frame
    /// so they can be removed after the iteration.
    /// </summary>
    private List<Entity> triggeredList = new List<Entity>();
    private List<Entity> deadEntites = new List<Entity>();
    /// <summary>
    /// Remaining chain hops for targeting types; each UpdatePositionTargeting call lowers it by
    /// one, and the value is handed to the next chain bullet.
    /// </summary>
    private int hitRemainCount;
    private int attackerArea = 1;
    private Vector3 lastPosOfCurTarget = Vector3.zero;

    private bool useSmoothDestroy = true;

    private Vector3 startForward = Vector3.forward;
    /// <summary>
    /// addAttackAngle rotates the hit arc over time; Start sets the arc limits to ±rangeAngle/2
    /// around the projectile's forward.
    /// </summary>
    private float addAttackAngle = 0;
    private float minAttackAngle = 0;
    private float maxAttackAngle = 0;
    private Vector3 indicatorPos = Vector3.zero;
    
    /// <summary>
    /// When true, each hit spawns an attach projectile on the victim instead of spawning children
    /// at the end.
    /// </summary>
    private bool isNextAttachPrj = false;
    private bool isAttachEntityInclude = true;
    
    /// <summary>
    /// Captured from localRotation in setData and multiplied into every spawned effect's rotation.
    /// </summary>
    private Quaternion effectRotate = Quaternion.identity;
    private Vector3 effectLocalAngle = Vector3.forward;

    private Entity attachEntity = null;
    public Vector3 EffectLocalAngle
    {
        set
        {
            effectLocalAngle = value;
        }
    }
    /// <summary>
    /// Must be set before setCreatedPosition for the Attach type to start at the entity's position.
    /// </summary>
    public Entity AttachTargetEntity
    {
        set { attachEntity = value; }
    }

    /// <summary>
    /// Update does nothing until this is called.
    /// </summary>
    public void Shoot()
    {
        shooting = true;
    }

    /// <summary>
    /// Must run before Start, which reads skillProjectile and attacker; it also raises the
    /// attacker's projectile count, which OnDestroy lowers again.
    /// </summary>
    public void setData(Entity attacker, Vector3 indicatorPosition, SkillProjectile skillProjectile)
    {
        effectRotate = transform.localRotation;
        this.attacker = attacker;
        this.attackerTeam = attacker.team;
        this.attackerArea = attacker.m_iArea;
        this.attacker.IncHaveProjectile();
       
        currentSkill = attacker.GetCurrentSkill();
        if (currentSkill != null)
        {
            isFly = currentSkill.isProjectileFly;
            flyMinSpeed = currentSkill.projectileFlyMinSpeed;
            flyMaxSpeed = currentSkill.projectileFlyMaxSpeed;

            if (flyMinSpeed < flyMaxSpeed) { flySpeed = UnityEngine.Random.Range(flyMinSpeed, flyMaxSpeed); }
            else { flySpeed = flyMaxSpeed; }
            flySpeed = flyMinSpeed;

            // The first target entry's count caps hits per interval and, for Chain, also sets how
            // many hops remain.
            if (currentSkill.targets.Length > 0)
            {
                multiHitCount = currentSkill.targets[0].count;
            }

            if (skillProjectile.type == SkillProjectileType.Chain)
            {
                hitRemainCount = multiHitCount;
            }
        }

        this.skillProjectile = skillProjectile;
        // Attach projectiles never fly and follow their entity instead.
        if (skillProjectile.type == SkillProjectileType.Attach)
        {
            isFly = false;   
        }
        
        waitTime = UnityEngine.Random.Range(0.0f, skillProjectile.waitMaxTime);

        // An Attach projectile with several target entries takes its team rule from the second
        // entry; every other case uses the first.
        if (currentSkill != null && currentSkill.targets.Length > 0)
        {
            if (currentSkill.targets.Length > 1 && skillProjectile.type == SkillProjectileType.Attach)
            {
                CheckTargetTeam(currentSkill, 1, ref isTargetEnemyTeam, ref isAttachEntityInclude);
            }
            else
            {
                CheckTargetTeam(currentSkill, 0, ref isTargetEnemyTeam, ref isAttachEntityInclude);
            }
        }

        isFlying = isFly;
        indicatorPos = indicatorPosition;
        isNextAttachPrj = IsNextProjectileTypeOfAttach();
        
        // Without a flight, the fly side counts as finished, so SelfDestroy waits only on the
        // damage effect.
        if (!isFly) { isDestroyFlyEffect = true; }
    }

    /// <summary>
    /// Aims from the current position toward createdPosition, so it belongs after
    /// setCreatedPosition; a zero result makes Start face the attacker's forward.
    /// </summary>
    public void initDirAndPos()
    {
        Vector3 targetPoint = createdPosition - transform.position;
        setThrowDir(targetPoint);
    }
    

    /// <summary>
    /// Requires setData first; types with no case here leave createdPosition unchanged.
    /// </summary>
    public void setCreatedPosition(Vector3 createdPosition)
    {
        switch (skillProjectile.type)
        {
            case SkillProjectileType.Area:
            case SkillProjectileType.Boomerang: SetCreatedPositionNormalType(createdPosition); break;
            case SkillProjectileType.Chain: SetCreatedPositionChainType(createdPosition); break;
            case SkillProjectileType.MagicMissile: SetCreatedPositionMagicMissileType(createdPosition); break;
            case SkillProjectileType.Attach: SetCreatedPositionAttachType(createdPosition); break;
            case SkillProjectileType.HomingMissile: SetCreatedPositionHomingMissileType(createdPosition); break;
        }
    }

    public void SetCreatedPositionNormalType(Vector3 createdPosition)
    {
        this.createdPosition = createdPosition;
    }

    /// <summary>
    /// Picks a random living candidate within max(begin, end) range of the indicator, skipping
    /// entities already hit this interval; with none found, the hop lands on the indicator point.
    /// </summary>
    public void SetCreatedPositionChainType(Vector3 createdPosition)
    {
        float attackRange = 1f;

        attackRange = skillProjectile.attackEndRange;
        if (attackRange < skillProjectile.attackBeginRange)
        {
            attackRange = skillProjectile.attackBeginRange;
        }

        List<Entity> excludeEntity = null;
        if (onHitedEntites.ContainsKey(curHitIntervalIndex))
        {
            excludeEntity = onHitedEntites[curHitIntervalIndex];
        }

        Entity minEntity = FindNearestEntity(
            attacker,
            isTargetEnemyTeam,
            indicatorPos,
            attackRange,
            true,
            excludeEntity);
        if (minEntity != null)
        {
            curTargetEntity = minEntity;
            lastPosOfCurTarget = curTargetEntity.CalculateHitPosition(currentSkill.hitVfxPositionIndex);
        }
        else
        {
            lastPosOfCurTarget = indicatorPos;
        }

        this.createdPosition = lastPosOfCurTarget;
    }

    /// <summary>
    /// Picks the nearest candidate not yet in the attacker's shared skillTargetingList, so
    /// successive missiles spread over different targets.
    /// </summary>
    public void SetCreatedPositionMagicMissileType(Vector3 createdPosition)
    {
        float attackRange = 1f;
        attackRange = skillProjectile.attackEndRange;
        if (attackRange < skillProjectile.attackBeginRange)
        {
            attackRange = skillProjectile.attackBeginRange;
        }
        Entity minEntity = FindNearestEntity(
            attacker,
            isTargetEnemyTeam,
            indicatorPos,
            attackRange,
            false,
            attacker.skillTargetingList);
        // Once every candidate in range has been used, the shared list is cleared and the search
        // is repeated so targets can be reused.
        if (attacker.skillTargetingList.Count > 0 && minEntity == null)
        {
            attacker.skillTargetingList.Clear();
            minEntity = FindNearestEntity(
                attacker,
                isTargetEnemyTeam,
                indicatorPos,
                attackRange,
                false,
                attacker.skillTargetingList);
        }
        if (minEntity != null)
        {
            curTargetEntity = minEntity;
            lastPosOfCurTarget = curTargetEntity.CalculateHitPosition(currentSkill.hitVfxPositionIndex);
            attacker.skillTargetingList.Add(minEntity);
        }
        else
        {
            lastPosOfCurTarget = indicatorPos;
        }

        this.createdPosition = lastPosOfCurTarget;
        // Signed angle between the attacker's hit point 1 and this projectile, as seen from the
        // attacker; the sign comes from whether their cross product points along the attacker's
        // forward. For example, 15 × -1 × 4 gives -60, while 30 × 4 gives 120, which is clamped to
        // 90.
        Vector3 corssVec = (attacker.CalculateHitPosition(1)) - attacker.transform.position;
        Vector3 curTargetVec = transform.position - attacker.transform.position;
        float ang = Vector3.Angle(corssVec, curTargetVec);
        float sign = Mathf.Sign(Vector3.Dot(attacker.transform.forward, Vector3.Cross(corssVec, curTargetVec)));
        float signed_angle = ang * sign;
        addCurveAngle = signed_angle * magicMissileFlyOverAngle;
        if (addCurveAngle > 90.0f) { addCurveAngle = 90.0f; }
        if (addCurveAngle < -90.0f) { addCurveAngle = -90.0f; }
    }

    public void SetCreatedPositionAttachType(Vector3 createdPosition)
    {
        if (attachEntity == null)
        {
            this.createdPosition = createdPosition;
        }
        else
        {
            this.createdPosition = attachEntity.transform.position;
        }
    }

    /// <summary>
    /// Uses a target given earlier through SetTargetEntity; without one, it flies to the attacker's
    /// indicatorBasePos.
    /// </summary>
    public void SetCreatedPositionHomingMissileType(Vector3 createdPosition)
    {
        if (curTargetEntity != null)
        {
            lastPosOfCurTarget = curTargetEntity.CalculateHitPosition(currentSkill.hitVfxPositionIndex);
        }
        else
        {
            lastPosOfCurTarget = attacker.indicatorBasePos;
        }

        this.createdPosition = lastPosOfCurTarget;
        Vector3 corssVec = (attacker.CalculateHitPosition(1)) - attacker.transform.position;
        Vector3 curTargetVec = transform.position - attacker.transform.position;
        float ang = Vector3.Angle(corssVec, curTargetVec);
        float sign = Mathf.Sign(Vector3.Dot(attacker.transform.forward, Vector3.Cross(corssVec, curTargetVec)));
        float signed_angle = ang * sign;
        addCurveAngle = signed_angle * magicMissileFlyOverAngle;
        if (addCurveAngle > 90.0f) { addCurveAngle = 90.0f; }
        if (addCurveAngle < -90.0f) { addCurveAngle = -90.0f; }
    }

    /// <summary>
    /// A zero vector stays zero after Normalize, which makes UpdateFly snap straight to
    /// createdPosition.
    /// </summary>
    public void setThrowDir(Vector3 throwDir)
    {
        this.throwDirection = throwDir;
        this.throwDirection.Normalize();
    }

    /// <summary>
    /// A flying projectile fired as one of several aims flat at its own createdPosition, and Chain
    /// aims at its target. Vectors of length 1 or less are kept as given, so a shorter vector also
    /// slows UpdatePositionNormal.
    /// </summary>
    public void setMoveDir(Vector3 tMoveDir)
    {
        this.moveDir = tMoveDir;
        if (isFly)
        {
            if (skillProjectile.prjCnt > 1)
            {
                moveDir = createdPosition - transform.position;
                moveDir.y = 0;
                moveDir.Normalize();
            }
        }
        if (skillProjectile.type == SkillProjectileType.Chain)
        {
            moveDir = lastPosOfCurTarget - transform.position;
        }

        if (moveDir.magnitude > 1.0f) 
        { 
            moveDir.Normalize(); 
        }
    }

    /// <summary>
    /// Derives interval lengths from the life value; for example, a life of 2 with 4 hit sections
    /// gives an interval every 0.5 of life.
    /// </summary>
    void Start()
    {      
        hitSectionValue = skillProjectile.prjLifeValue / skillProjectile.hitSectionCnt;
        attackRangeStepValue = skillProjectile.prjLifeValue / skillProjectile.attackRangeSectionCnt;
        attackDiff = (skillProjectile.attackEndRange - skillProjectile.attackBeginRange);
        attackDiff = attackDiff / skillProjectile.attackRangeSectionCnt;
        prevAttackRange = skillProjectile.attackBeginRange;
        curAttackRange = prevAttackRange + attackDiff;

        throwDirection.Normalize();
        if (throwDirection == Vector3.zero) { transform.forward = attacker.transform.forward; }
        else { transform.forward = throwDirection; }

        // AddExcludeTargetEntity may already have created this interval's list, so one is added
        // only if it is missing.
        if (!onHitedEntites.ContainsKey(curHitIntervalIndex))
        {
            onHitedEntites.Add(curHitIntervalIndex, new List<Entity>());
        }

        if (waitTime <= 0.0f)
        {
            startCreateEffect();
        }

        startPos = transform.position;

        // Centres the arc on forward; for example, rangeAngle 90 gives limits of -45 to 45.
        addAttackAngle = 0;
        maxAttackAngle = (addAttackAngle + (skillProjectile.rangeAngle * 0.5f));
        minAttackAngle = maxAttackAngle - skillProjectile.rangeAngle;
    }

    /// <summary>
    /// Balances IncHaveProjectile from setData.
    /// </summary>
    private void OnDestroy()
    {
        if (attacker != null)
        {
            attacker.DecHaveProjectile();
        }
    }

    /// <summary>
    /// Resumes the particles and animations under this transform; EffectPause stops the same set.
    /// </summary>
    public void EffectResume()
    {
        SkillFocusManager.ParticleSystemPlayStateRecursively(transform, true);
        SkillFocusManager.AnimationPlayStateRecursively(transform, true);
    }

    public void EffectPause()
    {
        SkillFocusManager.ParticleSystemPlayStateRecursively(transform, false);
        SkillFocusManager.AnimationPlayStateRecursively(transform, false);
    }

    /// <summary>
    /// Targeting types end when no hops remain. A returning boomerang ends within 2 units of the
    /// attacker and ignores its life value. Attach ends when its entity is gone or dead, and
    /// otherwise by life, like the remaining types.
    /// </summary>
    bool IsDestroyDamageEffect()
    {
        if (skillProjectile == null) { return true; }

        if (skillProjectile.type == SkillProjectileType.Chain || skillProjectile.type == SkillProjectileType.MagicMissile
            || skillProjectile.type == SkillProjectileType.HomingMissile)
        {
            if (hitRemainCount <= 0) { return true; }
            else { return false; }
        }
        else if (skillProjectile.type == SkillProjectileType.Boomerang)
        {
            if (isReturn)
            {
				float dist = attacker.ComputeDistance(transform);
                if (dist <= 2.0f) { return true; }
                else { return false;  }
            }
        }
        else if (skillProjectile.type == SkillProjectileType.Attach)
        {
            if (attachEntity == null || attachEntity.IsDead)
            {
                return true;
            }
        }

        if (elapsedLifeValue >= skillProjectile.prjLifeValue) { return true; }
        return false;
    }

    /// <summary>
    /// Adds either frame time or distance moved, depending on the life type; prevLifeValue lets
    /// later steps detect section boundaries crossed this frame.
    /// </summary>
    private void UpdateAccLifeValue(float moveDis)
    {
        float prevLifeValue = elapsedLifeValue;

        if (skillProjectile.prjLifeType == SkillProjectileLifeType.Time) { elapsedLifeValue += Time.deltaTime; }
        else if (skillProjectile.prjLifeType == SkillProjectileLifeType.Distance) { elapsedLifeValue += moveDis; }

        // When the outbound life runs out, the boomerang turns back and the hit record is reset,
        // so the same entities can be hit on the return trip.
        if (skillProjectile.type == SkillProjectileType.Boomerang && isReturn == false)
        {
            if (elapsedLifeValue >= skillProjectile.prjLifeValue)
            {
                isReturn = true;

                onHitedEntites.Clear();
                onHitedEntites.Add(curHitIntervalIndex, new List<Entity>());
            }
        }

        if (skillProjectile.hitSectionCnt > 1 && skillProjectile.hitSectionCnt > curHitIntervalIndex)
        {
            // A section boundary was crossed; for example, with 0.5 per section, going from 0.48
            // to 0.52 moves the index from 1 to 2. A fresh list then lets entities be hit again
            // when overLapHit is set.
            if (((int)(prevLifeValue / hitSectionValue)) < (int)(elapsedLifeValue / hitSectionValue))
            {
                curHitIntervalIndex = ((int)(elapsedLifeValue / hitSectionValue)) + 1;
                if (!onHitedEntites.ContainsKey(curHitIntervalIndex))
                {
                    onHitedEntites.Add(curHitIntervalIndex, new List<Entity>());
                }
            }
        }

        if (skillProjectile.attackRangeSectionCnt > 1 && skillProjectile.attackRangeSectionCnt > curAttackRangeStep)
        {
            // Widens the attack band at each range step; continuing the earlier example, step 2
            // gives an outer range of 1 + 1 × 2 = 3. With isExcludePrevAttackRange, the inner edge
            // moves to the old outer edge, so only a ring is hit.
            if (((int)(prevLifeValue / attackRangeStepValue)) < (int)(elapsedLifeValue / attackRangeStepValue))
            {
                curAttackRangeStep = ((int)(elapsedLifeValue / attackRangeStepValue)) + 1;

                if (skillProjectile.isExcludePrevAttackRange)
                {
                    prevAttackRange = curAttackRange;
                }

                curAttackRange = skillProjectile.attackBeginRange + (((float)attackDiff) * ((float)curAttackRangeStep));
            }
        }
    }

    /// <summary>
    /// Runs the phases in order: delay, then flight (which returns every frame until it ends), then
    /// the damage phase. The damage phase checks whether it has ended, moves, attacks if the
    /// interval still has room, accumulates life and finally purges dead entities.
    /// </summary>
    void Update()
    {
        if (shooting == false)
        {
            return;
        }

        if (waitTime > waitElapsedTime)
        {
            waitElapsedTime += Time.deltaTime;
            if (waitTime <= waitElapsedTime)
            {
                startCreateEffect();
            }
            return;
        }

        if (isReserveDestroyFlyEffect == false && isDestroyFlyEffect == false)
        {
            if (isFlying) 
            { 
                UpdateFly();
                return;
            }
            else
            {
                // After arrival, the projectile keeps its fly motion while the over-flight time
                // counts down; the fly effect is released once that time reaches zero.
                if (isFly == true && isFlying == false && isOverOfFlyTime > 0.0f)
                {
                    isOverOfFlyTime -= Time.deltaTime;

                    UpdateFlyMotion();
                    DestroyFlyEffect();
                }
            }
        }

        if (isReserveDestroyDamageEffect == false && isDestroyDamageEffect == false)
        {
            if (IsDestroyDamageEffect()) 
            { 
                SmoothDestroyDamageEffect(); 
                return; 
            }   

            float moveDis = UpdatePosition();
            // Stops the frame if the component was disabled during the move step.
            if (enabled == false) { return; }            

            if (onHitedEntites[curHitIntervalIndex].Count < multiHitCount)
            {
                // For example, a cap of 3 with 1 entity already hit this interval allows 2 more.
                int remainTargetCnt = multiHitCount - onHitedEntites[curHitIntervalIndex].Count;
                UpdateAttack(prevAttackRange, curAttackRange, skillProjectile.rangeAngle, remainTargetCnt);                
            }

            UpdateAccLifeValue(moveDis);

            // Dead entities are removed only here, so triggeredList is not changed while
            // UpdateAttack iterates over it.
            foreach (Entity entity in deadEntites)
            {
                triggeredList.Remove(entity);
            } 
            deadEntites.Clear();
        }
    }

    /// <summary>
    /// Keeps a live target tracked every frame. Missiles drop a dead target and finish at the last
    /// known point, while Chain picks a random replacement within the first target's effectRange of
    /// createdPosition.
    /// </summary>
    private void UpdateFly()
    {
        if (curTargetEntity != null)
        {
            if (skillProjectile.type == SkillProjectileType.MagicMissile
                || skillProjectile.type == SkillProjectileType.Chain
                || skillProjectile.type == SkillProjectileType.HomingMissile)
            {
                if (curTargetEntity.IsDead)
                {
                    if (skillProjectile.type == SkillProjectileType.MagicMissile || skillProjectile.type == SkillProjectileType.HomingMissile)
                    {
                        curTargetEntity = null;
                    }
                    else
                    {
                        float attackRange = 1f;
                        if (currentSkill.targets.Length > 0)
                        {
                            attackRange = currentSkill.targets[0].effectRange;
                        }

                        curTargetEntity = FindNearestEntity(
                            attacker,
                            isTargetEnemyTeam,
                            createdPosition,
                            attackRange,
                            true,
                            onHitedEntites[curHitIntervalIndex]);
                    }
                }

                if (curTargetEntity != null)
                {
                    lastPosOfCurTarget = curTargetEntity.CalculateHitPosition(currentSkill.hitVfxPositionIndex);
                    createdPosition = lastPosOfCurTarget;
                    setThrowDir(createdPosition - transform.position);
                }
            }
        }

        bool isForward = true;
        if (throwDirection == Vector3.zero) { isForward = false; }
        if(isForward)
        {
            UpdateFlyMotion();
        }
        
        // Arrival happens when the target is within one frame's travel, with a minimum of 0.1; for
        // example, a speed of 15 at 0.02 s gives 0.3.
        float distance = Mathf.Max(0.1f, flySpeed*Time.deltaTime);
        if (isForward == false || (Vector3.Distance(transform.position, createdPosition) < distance))
        {
            transform.position = createdPosition;
            
            // The throw direction is flattened so the damage phase does not inherit the flight's
            // pitch.
            if (isForward)
            {
                throwDirection.y = 0;
                throwDirection.Normalize();
            }
            DestroyFlyEffect();
            
            isFlying = false;
            startCreateEffect();
        }
    }

    /// <summary>
    /// A straight trace moves along throwDirection and turns the fly effect to match. A curve
    /// evaluates the Bezier by elapsed flight time and faces along the step taken.
    /// </summary>
    private void UpdateFlyMotion()
    {
        if (skillProjectile.prjTraceType == SkillProjectileTraceType.StraightLine)
        {
            if (flyEffectInst)
            {
                flyEffectInst.transform.forward = throwDirection;
            }
            transform.position += (throwDirection * flySpeed * Time.deltaTime);
        }
        else if (skillProjectile.prjTraceType == SkillProjectileTraceType.Curve)
        {
            Vector3 nextforward = Vector3.forward;
            transform.position = moveCurve(startPos, createdPosition, transform.position, flyElapsedTime, flySpeed, ref nextforward);
            transform.forward = nextforward;
            flyElapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Starts the soft landing when an effect exists, or marks the fly side done when none was
    /// created; neither happens while over-flight time remains.
    /// </summary>
    private void DestroyFlyEffect()
    {
        if (flyEffectInst != null && isOverOfFlyTime <= 0.0f)
        {
            isReserveDestroyFlyEffect = true;
            flyEffectInst.TrySoftLanding();
        }
        else if (flyEffectInst == null && isOverOfFlyTime <= 0.0f)
        {
            isDestroyFlyEffect = true;
            SelfDestroy();
        }
    }

    /// <summary>
    /// Returns the distance moved this frame, which distance-based lives consume.
    /// </summary>
    private float UpdatePosition()
    {
        Vector3 oldPos = transform.position;
        switch (skillProjectile.type)
        {
            case SkillProjectileType.Area:
            case SkillProjectileType.Boomerang: UpdatePositionNormal(); break;
            case SkillProjectileType.Chain:
            case SkillProjectileType.MagicMissile:
            case SkillProjectileType.HomingMissile: UpdatePositionTargeting(); break;
            case SkillProjectileType.Attach: UpdatePositionAttach(); break;
        }

        return Vector3.Distance(oldPos, transform.position);
    }

    /// <summary>
    /// A returning boomerang re-aims at the attacker's hit position every frame.
    /// </summary>
    private void UpdatePositionNormal()
    {   
        if (isReturn)
        {
			int skillHitVfxPositionIndex = currentSkill.hitVfxPositionIndex;
			Vector3 a = transform.position;
			Vector3 b = attacker.CalculateHitPosition(skillHitVfxPositionIndex);
            moveDir = (b - a).normalized;
        }

        if (skillProjectile.moveSpeed > 0.0f)
        {
            transform.position += (moveDir * skillProjectile.moveSpeed * Time.deltaTime);
        }

        // The arc rotates only when it is narrower than a full circle and the rotation speed is
        // non-zero.
        if (skillProjectile.rangeAngle < 360.0f)
        {
            if (skillProjectile.rangeRotateSpeed > 0.0f || skillProjectile.rangeRotateSpeed < 0.0f)
            {
                addAttackAngle += (skillProjectile.rangeRotateSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Targeting types deal their damage in the first damage-phase frame and end at once. For
    /// example, a chain with 3 hops has 2 left after this call, and that number is passed to the
    /// next hop.
    /// </summary>
    private void UpdatePositionTargeting()
    {
        hitRemainCount--;

        if (curTargetEntity != null)
        {
            if (curTargetEntity.IsAlive)
            {
                List<Entity> hitEntities = new List<Entity>();
                hitEntities.Add(curTargetEntity);

                attacker.DoDamageToProjectile(hitEntities, currentSkill, this);

                if (isNextAttachPrj)
                {
                    AttachProjectile(curTargetEntity);
                }

                onHitedEntites[curHitIntervalIndex].Add(curTargetEntity);                
            }
        }

        if (cameraShockInfo != null && GameManager.instance && GameManager.instance.player.team == attacker.team)
        {
            TargetAttachCamera shockCamera = Camera.main.GetComponent<TargetAttachCamera>();
            if (shockCamera != null)
            {
                shockCamera.WaveformToShock(cameraShockInfo);
            }
        }

        SmoothDestroyDamageEffect();
    }

    /// <summary>
    /// Keeps the projectile on the attached entity's hit point and facing, frame by frame.
    /// </summary>
    private void UpdatePositionAttach()
    {
        if (attachEntity == null)
        {
            return;
        }

        transform.position = attachEntity.CalculateHitPosition(currentSkill.hitVfxPositionIndex);
        transform.forward = attachEntity.transform.forward;
    }

    /// <summary>
    /// Collects valid triggered entities inside the range band and, for a partial circle, inside
    /// the arc. It sorts them by distance and damages the nearest count of them, where -1 means no
    /// cap.
    /// </summary>
    private void UpdateAttack(float fromRange, float toRange, float angle, int count)
    {
        float minRange = fromRange;
        float maxRange = toRange;

        if (fromRange > toRange)
        {
            minRange = toRange;
            maxRange = fromRange;
        }

        SortedDictionary<float, Entity> hitList = new SortedDictionary<float, Entity>();
        List<Entity> realHitList = new List<Entity>();

        Vector3 forward = transform.forward;
        forward.y = 0;
        forward.Normalize();
        for (int ii = 0; ii < triggeredList.Count; ++ii)
        {
            Entity entity = triggeredList[ii];
            
            if (IsAttackedEnemy(entity) == false)
            {
                continue;
            }

            float distance = float.PositiveInfinity;
            distance = entity.ComputeDistance(transform);
            if (distance >= minRange && distance <= maxRange)
            {
                if (skillProjectile.areaType == SkillProjectileAreaType.Circle && angle < 360.0f)
                {
                    // The offset is measured relative to the rotating arc; for example, with
                    // rangeAngle 90 and addAttackAngle 30, an entity at 100 degrees becomes 70 and
                    // falls outside ±45.
                    Vector3 dirPos = entity.transform.position - transform.position;
                    dirPos.y = 0; dirPos.Normalize();
                    float ang = Vector3.Angle(forward, dirPos);
                    float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(forward, dirPos)));

                    float signed_angle = ang * sign;
                    signed_angle = signed_angle - addAttackAngle;
                    
                    signed_angle = LimitAngle(signed_angle);

                    if (signed_angle < minAttackAngle || signed_angle > maxAttackAngle)
                    {
                        continue;
                    }
                }

                // SortedDictionary keys must be unique, so equal distances are nudged apart by
                // 0.001 steps.
                while (hitList.ContainsKey(distance))
                { 
                    // 동일한 값이 있을 경우 처리하지 못해서 강제로 약간씩 높임.
                    distance += 0.001f;
                }
                hitList.Add(distance, entity);
            }
        }

        if (hitList.Count > 0)
        {
            foreach (KeyValuePair<float, Entity> pair in hitList)
            {
                if(count != -1 && realHitList.Count >= count)
                {
                    break;
                }
                realHitList.Add(pair.Value);
            }
        }
        else 
        { 
            return; 
        }

        if (realHitList.Count <= 0) { return; }

        // In tool mode, hits are found but no damage or hit recording happens.
        if (GameFramework.IsToolMode) { return; }

        attacker.DoDamageToProjectile(realHitList, currentSkill, this);

        foreach (Entity entity in realHitList)
        {
            onHitedEntites[curHitIntervalIndex].Add(entity);
            if (isNextAttachPrj)
            {
                AttachProjectile(entity);
            }
        }

        if (hitCameraShockInfo != null && GameManager.instance && GameManager.instance.player.team == attacker.team)
        {
            TargetAttachCamera shockCamera = Camera.main.GetComponent<TargetAttachCamera>();
            if (shockCamera != null)
            {
                shockCamera.WaveformToShock(hitCameraShockInfo);
            }
        }
    }

    /// <summary>
    /// Only entities that pass the hit filter on entry are tracked; OnTriggerExit removes an entity
    /// whatever its state.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Entity entity = other.GetComponentInParent<Entity>();
        if (entity == null || IsAttackedEnemy(entity) == false)
        {
            return;
        }
        
        triggeredList.Add(entity);
    }

    private void OnTriggerExit(Collider other)
    {
        Entity entity = other.GetComponentInParent<Entity>();
        if (entity == null)
        {
            return;
        }
        triggeredList.Remove(entity);
    }

    /// <summary>
    /// Rejects entities that are dead, on the wrong team, in another area, the excluded attach
    /// entity, or already hit.
    /// </summary>
    private bool IsAttackedEnemy(Entity entity)
    {
        if (entity.IsDead) // 죽은 놈들은 다시 산정하기 위해 triggeredList 에서 처리하기 위해서 처리해둠.
        {
            if (deadEntites.Contains(entity) == false)
            {
                deadEntites.Add(entity);
            }

            return false;
        }

        if ((isTargetEnemyTeam == true && attacker.IsFriend(entity)) || (isTargetEnemyTeam == false && attacker.IsEnemy(entity))) 
        { return false; }

        if (attackerArea != entity.m_iArea) { return false; }

        if (skillProjectile.type == SkillProjectileType.Attach)
        {
            if (isAttachEntityInclude == false)
            {
                if (attachEntity == entity)
                {
                    return false;
                }
            }
        }

        // With overLapHit, only the current interval's list blocks a hit, so an entity can be hit
        // once per interval; otherwise any earlier hit blocks it.
        foreach (KeyValuePair<int, List<Entity>> Group in onHitedEntites)
        {
            if (skillProjectile.overLapHit && Group.Key != curHitIntervalIndex) { continue; }

            foreach (Entity onHitedEnt in Group.Value)
            {
                if (onHitedEnt == entity) { return false; }
            }
        }

        return true;
    }

    /// <summary>
    /// A flying projectile only gets its fly effect. Otherwise the projectile is placed for its
    /// damage phase, with a flat forward that falls back to the attacker's forward. Area, boomerang
    /// and attach types get their trigger collider, and the damage effect is spawned.
    /// </summary>
    private void startCreateEffect()
    {
        if (isFlying) { CreateBulletEffect(); }
        else
        {
            if (skillProjectile.type == SkillProjectileType.Area
                || skillProjectile.type == SkillProjectileType.Boomerang
                || skillProjectile.type == SkillProjectileType.MagicMissile
                || skillProjectile.type == SkillProjectileType.HomingMissile)
            {
                this.transform.position = createdPosition;
                Vector3 nextforward = moveDir;
                nextforward.y = 0;
                nextforward.Normalize();

                if (nextforward == Vector3.zero) { nextforward = attacker.transform.forward; }
                transform.forward = nextforward;
            }
            else if (skillProjectile.type == SkillProjectileType.Attach)
            {
                if (attachEntity != null)
                {
                    this.transform.position = attachEntity.transform.position;
                    transform.forward = attachEntity.transform.forward;
                }
            }

            switch(skillProjectile.type)
            {
                case SkillProjectileType.Area:
                case SkillProjectileType.Boomerang:
                case SkillProjectileType.Attach:
                    StartCoroutine(SetProjectileColliderType(colliderCreateDelayTime));
                    break;
            }
            CreateHitEffect();            
        }
    }

    /// <summary>
    /// Spawns the fly effect as a child; the DestroySender callback reports back when the effect
    /// object is destroyed, so SelfDestroy can complete.
    /// </summary>
    private void CreateBulletEffect()
    {
        if (flyEffect != null)
        {
            Transform flyMesh =
               ObjectManager.instance.CreateParticle(flyEffect,
                                                    transform.position,
                                                    transform.rotation * effectRotate,
                                                    transform,
                                                    false);
            if (flyMesh == null) { return; }

            flyEffectInst = flyMesh.gameObject.AddComponent<ParticleSoftLandingDestroy>();
            // Only chain fly effects fade out smoothly.
            if (skillProjectile.type == SkillProjectileType.Chain)
            {
                flyEffectInst.isSmoothDestroy = true;
            }
            else
            {
                flyEffectInst.isSmoothDestroy = false;
            }

            DestroySender ds = flyEffectInst.gameObject.AddComponent<DestroySender>();
            if (ds)
            {
                ds.AddCaller(DestroyFlyEffectAlram);
            }

            if (SkillFocusManager.IsFocusObject(attacker.gameObject))
            {
                SkillFocusManager.instance.AddFocus(attacker.gameObject, flyMesh.gameObject);
            }
        }
    }

    private void CreateHitEffect()
    {
        if (damageEffect != null)
        {
            Transform damageMesh =
               ObjectManager.instance.CreateParticle(damageEffect,
                                                    transform.position,
                                                    transform.rotation * effectRotate,
                                                    transform,
                                                    false);
            // Without a damage effect, the damage phase ends immediately.
            if (damageMesh == null) 
            {
                SmoothDestroyDamageEffect();
                return; 
            }

            ParticleSoftLandingDestroy dam = damageMesh.gameObject.AddComponent<ParticleSoftLandingDestroy>();
            dam.isSmoothDestroy = useSmoothDestroy;

            damageEffectInst = dam;
            DestroySender ds = damageEffectInst.gameObject.AddComponent<DestroySender>();
            if (ds)
            {
                ds.AddCaller(DestroyDamageEffectAlram);
            }

            // Boomerang damage effects never fade, whatever useSmoothDestroy says.
            if (skillProjectile.type == SkillProjectileType.Boomerang)
            {
                dam.isSmoothDestroy = false;
            }

            if (SkillFocusManager.IsFocusObject(attacker.gameObject))
            {
                SkillFocusManager.instance.AddFocus(attacker.gameObject, damageMesh.gameObject);
            }
        }
    }

    /// <summary>
    /// Guarded by the reserve flag so it runs once. Chain spawns its next hop; other types spawn
    /// children unless children are attached per hit instead. The collider is disabled so no
    /// further triggers arrive.
    /// </summary>
    private void SmoothDestroyDamageEffect()
    {
        if (isReserveDestroyDamageEffect) { return; }
        isReserveDestroyDamageEffect = true;

        if (skillProjectile.type == SkillProjectileType.Chain) { nextChainBullet(); }
        else if (isNextAttachPrj == false) { createChildBullet(); }
        
        if (damageEffectInst != null) { damageEffectInst.TrySoftLanding(); }
        else {Destroy(damageEffectInst); isDestroyDamageEffect = true; SelfDestroy(); }

        Collider collider = GetComponent<Collider>();
        if(collider)
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Both effects must be finished before the GameObject goes away.
    /// </summary>
    private void SelfDestroy()
    {
        if (isDestroyFlyEffect && isDestroyDamageEffect)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// After the delay, replaces any collider with a trigger sized to max(begin, end) range. A
    /// gravity-free Rigidbody is added if missing, because Unity reports trigger events only when
    /// one side has a Rigidbody.
    /// </summary>
    IEnumerator SetProjectileColliderType(float waitTime)
    {
        while (waitTime > 0.0f)
        {
            yield return null;
            waitTime -= Time.deltaTime;
        }
        
        Collider removeCollider = GetComponent<Collider>();
        if (removeCollider)
        {
            Destroy(removeCollider);
        }

		if (gameObject.GetComponent<Rigidbody>() == null)
		{
			Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
			rigid.useGravity = false;
		}

        float attackMaxRange = skillProjectile.attackEndRange;
        if (attackMaxRange < skillProjectile.attackBeginRange)
        {
            attackMaxRange = skillProjectile.attackBeginRange;
        }

        if (skillProjectile.areaType == SkillProjectileAreaType.Circle)
        {
            // The capsule height is four times its radius, so the hit area reaches well above and
            // below the projectile.
            CapsuleCollider capsule = gameObject.AddComponent<CapsuleCollider>();
            capsule.radius = attackMaxRange;
            capsule.height = capsule.radius * 4f;

            capsule.isTrigger = true;            
        }
        else if (skillProjectile.areaType == SkillProjectileAreaType.Square)
        {
            // rangeAngle is used as the box width here. Without rotation, the box extends forward,
            // for example with its centre at z = 2 for a range of 4; a rotating box is centred on
            // the projectile.
            BoxCollider box = gameObject.AddComponent<BoxCollider>();
            Vector3 boxSize = Vector3.one;
            boxSize.x = skillProjectile.rangeAngle;
            boxSize.y = 5f;
            boxSize.z = attackMaxRange;

            if (skillProjectile.rangeRotateSpeed <= 0.0f)
            {
                box.center = new Vector3(0, 0, attackMaxRange * 0.5f);
            }
            else
            {
                box.center = Vector3.zero;
            }
            box.size = boxSize;

            box.isTrigger = true;
        }

        if (cameraShockInfo != null && GameManager.instance && GameManager.instance.player.team == attacker.team)
        {
            TargetAttachCamera shockCamera = Camera.main.GetComponent<TargetAttachCamera>();
            if (shockCamera != null)
            {
                shockCamera.WaveformToShock(cameraShockInfo);
            }
        }
    }

    public SkillProjectile getSkillProjectile()
    {
        return skillProjectile;
    }

    public void SetUseSmoothDestroy(bool useSmoothDestroy)
    {
        this.useSmoothDestroy = useSmoothDestroy;
    }

    /// <summary>
    /// Progress is distance travelled at speed over the straight distance; for example, speed 10
    /// for 0.5 s over 20 units gives 0.25, clamped to 1. The forward vector is the step taken, and
    /// it is left unchanged when the position did not move.
    /// </summary>
    private Vector3 moveCurve(Vector3 src, Vector3 dest, Vector3 curPos, float elapsedTime, float speed, ref Vector3 nextForward)
    {
        float ratio = 0;
        float totalDistance = Vector3.Distance(src, dest);
        if(elapsedTime > 0 && totalDistance > 0)
        {
            ratio = speed * elapsedTime;
            ratio /= totalDistance;
        }
        if (ratio > 1) { ratio = 1; }
        Vector3 nextPos = getBezier3(src, dest, ratio, addCurveAngle);
        if(nextPos != curPos)
        {
            nextForward = nextPos - curPos;
        }
        
        return nextPos;
    }

    /// <summary>
    /// Evaluates a quadratic Bezier (1-t)²·p0 + 2(1-t)t·p1 + t²·p2. The control point lies 35%
    /// along the line, offset by the full length: straight up at angle 0, or along -x at 90 before
    /// the attacker's yaw is applied.
    /// </summary>
    private Vector3 getBezier3(Vector3 startPos, Vector3 endPos, float ratio, float addAngle)
    {
        float t = ratio;
        float t2, t3,t3_sub;

        Vector3 p0 = startPos;
        float length = Vector3.Distance(startPos, endPos);
        Vector3 p1 = startPos + ((endPos - startPos).normalized * length * 0.35f);
      
		Vector3 rotate = Vector3.zero;
		rotate.y += Mathf.Cos(addAngle * Mathf.Deg2Rad) * (length);
		rotate.x += -Mathf.Sin(addAngle * Mathf.Deg2Rad) * (length);

		Quaternion q = Quaternion.AngleAxis(attacker.transform.eulerAngles.y, Vector3.up);
		rotate = q * rotate;
        
		p1 += rotate;
        
        Vector3 p2 = endPos;
        
        t3 = t * t;
        t2 = 1.0f - t;
        t3_sub = t2 * t2;

        Vector3 inVec;
        inVec.x = p0.x * t3_sub + 2 * p1.x * t2 * t + p2.x * t3;
        inVec.y = p0.y * t3_sub + 2 * p1.y * t2 * t + p2.y * t3;
        inVec.z = p0.z * t3_sub + 2 * p1.z * t2 * t + p2.z * t3;
        // Any NaN component falls back to a straight linear interpolation.
        if (float.IsNaN(inVec.x)) { inVec.x = startPos.x + (endPos.x - startPos.x) * t; }
        if (float.IsNaN(inVec.y)) { inVec.y = startPos.y + (endPos.y - startPos.y) * t; }
        if (float.IsNaN(inVec.z)) { inVec.z = startPos.z + (endPos.z - startPos.z) * t; }
        return inVec;
    }

    /// <summary>
    /// Uses the skill's second projectile entry and fires prjCnt copies. After a flight, several
    /// copies are scattered around the indicator; for example, an angle of 90 and distance 2 give
    /// an offset of (-2, 0, about 0).
    /// </summary>
    public void createChildBullet()
    {
        if (currentSkill.projectiles.Length <= 1) { return; }
        if (nextProjectilePrefab == null) { return; }
        
        SkillProjectile nextProjectileData = currentSkill.projectiles[1];

        if (this.skillProjectile == nextProjectileData || nextProjectileData == null) { return; }

        for (int ii = 0; ii < nextProjectileData.prjCnt; ++ii)
        {
            Vector3 addPos = Vector3.zero;
            if (isFly && nextProjectileData.prjCnt > 1)
            {
                float attackRange = 1f;

                if (currentSkill.targets.Length > 0)
                {
                    attackRange = currentSkill.targets[0].effectRange;
                }

                int ang = UnityEngine.Random.Range(0, 360);
                float dist = UnityEngine.Random.Range(1f, attackRange);
                addPos.x = -Mathf.Sin(ang * Mathf.Deg2Rad) * dist;
                addPos.z = Mathf.Cos(ang * Mathf.Deg2Rad) * dist;

            }
            FireSkillByIndicatorParameter param = new FireSkillByIndicatorParameter();
            param.SetData(
                currentSkill, 
                nextProjectileData, 
                nextProjectilePrefab.transform, 
                transform.position, 
                transform.forward, 
                effectLocalAngle,
                useSmoothDestroy,
                indicatorPos + addPos,
                curTargetEntity,
                multiHitCount,
                null,
                null);
            attacker.FireBulletForSkillByIndicator(param);
        }
    }

    /// <summary>
    /// Fires the next hop only while a current target exists, hops remain and some unhit candidate
    /// is in range of the indicator. The hit list of this interval is passed along so later hops
    /// skip those entities.
    /// </summary>
    public void nextChainBullet()
    {
        if (nextProjectilePrefab == null) { nextProjectilePrefab = this; }
        if (curTargetEntity == null) { return; }
        if (hitRemainCount <= 0) { return; }

        List<Entity> excludeEntity = null;
        if (onHitedEntites.ContainsKey(curHitIntervalIndex))
        {
            excludeEntity = onHitedEntites[curHitIntervalIndex];
        }

        float attackRange = 1f;
        attackRange = skillProjectile.attackEndRange;
        if (attackRange < skillProjectile.attackBeginRange)
        {
            attackRange = skillProjectile.attackBeginRange;
        }

        Entity minEntity = FindNearestEntity(
            attacker,
            isTargetEnemyTeam,
            indicatorPos,
            attackRange,
            true,
            excludeEntity);

        if (minEntity == null) { return; }

        FireSkillByIndicatorParameter param = new FireSkillByIndicatorParameter();
        param.SetData(
            currentSkill,
            skillProjectile,
            nextProjectilePrefab.transform,
            transform.position,
            transform.forward,
            effectLocalAngle,
            useSmoothDestroy,
            indicatorPos,
            curTargetEntity,
            hitRemainCount,
            excludeEntity,
            null);
        attacker.FireBulletForSkillByIndicator(param);
    }

    /// <summary>
    /// Same guards as createChildBullet; the hit entity is passed both as the target and as the
    /// last argument.
    /// </summary>
    private void AttachProjectile(Entity target)
    {
        if (currentSkill.projectiles.Length <= 1) { return; }
        if (nextProjectilePrefab == null) { return; }

        SkillProjectile nextProjectileData = currentSkill.projectiles[1];

        if (this.skillProjectile == nextProjectileData || nextProjectileData == null) { return; }

        FireSkillByIndicatorParameter param = new FireSkillByIndicatorParameter();
        param.SetData(
            currentSkill,
            nextProjectileData,
            nextProjectilePrefab.transform,
            transform.position,
            transform.forward,
            effectLocalAngle,
            useSmoothDestroy,
            indicatorPos,
            target,
            multiHitCount,
            null,
            target);
        attacker.FireBulletForSkillByIndicator(param);
    }

    #region Skill Targeting Functions
    /// <summary>
    /// Skips dead entities, those on the wrong team, those in another area and excluded ones.
    /// Distance is measured with the pivot raised to the entity's height. Without isRandom, the
    /// nearest in range wins, and on ties the later entity wins; with isRandom, any entity in range
    /// is picked uniformly.
    /// </summary>
    public static Entity FindNearestEntity(
        Entity finder,
        bool isFindTargetEnemy,
        Vector3 pivotPos,
        float validRange,
        bool isRandom,
        List<Entity> exculdeEntity)
    {
        List<Entity> allEntities = GameManager.instance.FindEntities();

        if (allEntities == null)
        { return null; }

        Entity retEntity = null;
        float nearestDistance = float.PositiveInfinity;

        List<Entity> choiceList = new List<Entity>();
        for (var it = allEntities.GetEnumerator(); it.MoveNext(); )
        {
            var entity = it.Current;
            if (entity.IsDead) { continue; }

            // 어택을 해야하는 팀인가?
            if ((isFindTargetEnemy == true && finder.IsFriend(entity)) || (isFindTargetEnemy == false && finder.IsEnemy(entity))) { continue; }

            // 보스전투중일 경우에는 영역에서 벗어난 애들은 무시해야됨.
            if (finder.m_iArea != entity.m_iArea) { continue; }

            if (exculdeEntity != null && exculdeEntity.Count > 0)
            {
                if (exculdeEntity.Contains(entity)) { continue; }
            }

            // 선택대상이 순번대로 진행되어야 할때는 타겟과의 거리 기준으로 판정
            float distance = float.PositiveInfinity;
            Vector3 pivotHeight = pivotPos;
            pivotHeight.y = entity.transform.position.y;
            distance = entity.ComputeDistance(pivotHeight);

            if (distance <= validRange)
            {
                if (entity == null || nearestDistance >= distance)
                {
                    retEntity = entity;
                    nearestDistance = distance;
                }
                choiceList.Add(entity);
            }
        }

        if (isRandom)
        {
            if (choiceList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, choiceList.Count);
                retEntity = choiceList[index];
            }
            else
            {
                retEntity = null;
            }
        }

        return retEntity;
    }

    /// <summary>
    /// Indicator types not listed here also return false.
    /// </summary>
    public static bool IsFireFromMe(
        SkillIndicatorType indicatorType)
    {
        switch (indicatorType)
        {
            case SkillIndicatorType.StraightLineFromMe:
            case SkillIndicatorType.FanShapeOneFromMe:
            case SkillIndicatorType.FanShapeTwoFromMe:
            case SkillIndicatorType.FanShapeThreeFromMe:
            case SkillIndicatorType.CircleFromMe:
                return true;
            case SkillIndicatorType.StraightLineFromTarget:
            case SkillIndicatorType.FanShapeOneFromTarget:
            case SkillIndicatorType.FanShapeTwoFromTarget:
            case SkillIndicatorType.FanShapeThreeFromTarget:
            case SkillIndicatorType.CircleFromTarget:
                return false;
            default:
                break;
        }

        return false;
    }

    public void SetCurIndicatorPos(Vector3 curIndicatorPos)
    {
        indicatorPos = curIndicatorPos;
    }

    /// <summary>
    /// When no list exists yet for the current interval, the caller's list itself is stored, so
    /// hits recorded later are appended to that same list.
    /// </summary>
    public void AddExcludeTargetEntity(List<Entity> excludeTargets)
    {
        if (excludeTargets == null)
        {
            return;
        }

        if (!onHitedEntites.ContainsKey(curHitIntervalIndex))
        {
            onHitedEntites.Add(curHitIntervalIndex, excludeTargets);
            return;
        }

        onHitedEntites[curHitIntervalIndex].AddRange(excludeTargets);        
    }

    /// <summary>
    /// A null entity leaves the current target unchanged.
    /// </summary>
    public void SetTargetEntity(Entity entity)
    {
        if (null != entity)
        {
            curTargetEntity = entity;
        }
    }

    public void SetHitedRaminCount(int remainCnt)
    {
        hitRemainCount = remainCnt;
    }

    /// <summary>
    /// Wraps an angle into (-180, 180]; for example, -190 becomes 170, 200 becomes -160 and 540
    /// becomes 180.
    /// </summary>
    public static float LimitAngle(float angle)
    {
        float angle_temp = angle % 360.0f;
        if (angle_temp < 0) { angle_temp = 360.0f + angle_temp; }
        if (angle_temp > 180) { angle_temp -= 360.0f; }

        return angle_temp;
    }

    /// <summary>
    /// True only when a distinct second projectile entry exists, a follow-up prefab is set, and
    /// that entry is of the Attach type.
    /// </summary>
    private bool IsNextProjectileTypeOfAttach()
    {
        if (currentSkill.projectiles.Length <= 1) { return false; }
        if (nextProjectilePrefab == null) { return false; }

        SkillProjectile nextProjectileData = currentSkill.projectiles[1];

        if (this.skillProjectile == nextProjectileData || nextProjectileData == null) { return false; }
        
        if (nextProjectileData.type == SkillProjectileType.Attach)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaves both flags untouched when the index is out of range or the target type is not listed.
    /// </summary>
    public static void CheckTargetTeam(Skill skill, int idx, ref bool isTargetEnemyTeam, ref bool isAttachEntityInclude)
    {
        if (skill.targets == null || skill.targets.Length <= idx)
        {
            return;
        }

        switch (skill.targets[idx].type)
        {
            case SkillTargetType.MySelf:
            case SkillTargetType.FriendsWithMe:
                isTargetEnemyTeam = false;
                break;
            case SkillTargetType.FriendsWithoutMe:
                isTargetEnemyTeam = false;
                isAttachEntityInclude = false;
                break;
            case SkillTargetType.EnemyNear:
            case SkillTargetType.EnemyFoward:
            case SkillTargetType.EnemySector:
            case SkillTargetType.EnemyAround:
            case SkillTargetType.TargetedEnemyFoward:
            case SkillTargetType.TargetedEnemySector:
            case SkillTargetType.TargetedEnemyAround:
                isTargetEnemyTeam = true;
                break;
            case SkillTargetType.TargetNearExcludeTarget:
                isTargetEnemyTeam = true;
                isAttachEntityInclude = false;
                break;
            default: break;
        }
    }

    public Entity GetAttacker()
    {
        return attacker;
    }

    /// <summary>
    /// Called through DestroySender; it marks the fly side finished when the instance is gone or
    /// matches the destroyed object, then tries SelfDestroy.
    /// </summary>
    public void DestroyFlyEffectAlram(GameObject obj)
    {
        if (flyEffectInst == null) { isDestroyFlyEffect = true; }
        if (flyEffectInst && flyEffectInst.gameObject == obj) { isDestroyFlyEffect = true; }
        SelfDestroy();
    }

    /// <summary>
    /// The damage-effect counterpart of DestroyFlyEffectAlram.
    /// </summary>
    public void DestroyDamageEffectAlram(GameObject obj)
    {
        if (damageEffectInst == null) { isDestroyDamageEffect = true; }
        if (damageEffectInst && damageEffectInst.gameObject == obj) { isDestroyDamageEffect = true; }
        SelfDestroy();
    }
    #endregion
}
