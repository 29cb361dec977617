/*
 * Runs a unit's behaviour as a state machine whose states are coroutines started and stopped by
 * name, and also picks automatic skills and builds skill HUD text. ChangeState stops the coroutine
 * of the current state, records prevState and clears the agent path. It then remaps the requested
 * state for relocation mode, freeze, stun, sleep or horror, and starts the coroutine of the
 * resulting state. WillChangeState delays such a change until locks, skill focus and pause clear,
 * and only the newest request is applied. The Process coroutines poll the NavMesh agent and the
 * target each frame or interval, and leave by calling ChangeState themselves, usually back to
 * Idle. ProcessAttack polls checkAutoSkill each cycle, which gates on timers and a random roll
 * before the hero or NPC path calls DoSkill.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class Entity : MonoBehaviour
{
    /// <summary>
    /// Returns None when there is no skill data or when the slot or its skill is null. Only
    /// emptiness is tested, so the caller must pass an index below skillDatas.Length.
    /// </summary>
    public SkillType GetSkillType( int skillIndex )
    {
        if (skillDatas == null || skillDatas.Length <= 0)
            return SkillType.None;

        SkillData scc = skillDatas[ skillIndex ];
        if(scc == null || scc.skill == null)
            return SkillType.None;

        return scc.skill.skillType;
    }

    /// <summary>
    /// Walks skill data, slot, skill and target array, and returns None at the first missing or
    /// empty link; otherwise it reports the type of the first target entry only. The index must be
    /// in range, as in GetSkillType.
    /// </summary>
    public SkillTargetType GetSkillFirstTargetType( int skillIndex )
    {
        if (skillDatas == null || skillDatas.Length <= 0)
            return SkillTargetType.None;

        SkillData scc = skillDatas[ skillIndex ];
        if(scc == null || scc.skill == null)
            return SkillTargetType.None;

        if (scc.skill.targets == null)
            return SkillTargetType.None ;

        var targets = scc.skill.targets;
        if (targets.Length <= 0)
            return SkillTargetType.None;

        var t = targets[0];
        return t.type;
    }

    /// <summary>
    /// Any first target type outside None, MySelf, FriendsWithoutMe and FriendsWithMe counts as
    /// targeting. For example, a skill whose first target is FriendsWithMe returns false.
    /// </summary>
    public bool IsTargetingSkill( int skillIndex )
    {
        SkillTargetType gotEnum = GetSkillFirstTargetType( skillIndex );
        if (gotEnum == SkillTargetType.None)
            return false;
        else if (gotEnum == SkillTargetType.MySelf)
            return false;
        else if (gotEnum == SkillTargetType.FriendsWithoutMe)
            return false;
        else if (gotEnum == SkillTargetType.FriendsWithMe)
            return false;

        return true;
    }

    /// <summary>
    /// While haveProjectileCnt is above zero the object is not destroyed; it is hidden and flagged
    /// with isReserveDestroy instead. With a count of zero it is destroyed at once.
    /// </summary>
    public void ReserveDestroy()
    {
        if( haveProjectileCnt > 0 )
        {
            // The state coroutines are stopped explicitly before the object is hidden, so none of
            // them resumes while the entity waits to be removed.
            StopAllCoroutines();
            isReserveDestroy = true;
            gameObject.SetActive( false );
        }
        else
        {
            Destroy( gameObject );
        }
    }

    /// <summary>
    /// Unity calls this when the object is destroyed, and it unregisters the entity from the
    /// manager's list. The check skips the call when the manager no longer exists, because Unity
    /// objects compare false once destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (GameManager.instance)
            GameManager.instance.RemoveEntity(this);
    }

    /// <summary>
    /// willState is shared by every pending request. A newer call overwrites it, so an older call
    /// finds reserveState no longer equal when it resumes and exits without acting. For example, if
    /// Attack is requested and then Skill, only Skill is applied. The waits run in this order: the
    /// state lock first, then skill focus or pause, then one more frame.
    /// </summary>
    public IEnumerator WillChangeState(State wantState, bool ignorePriority)
    {
        State reserveState = wantState;
        willState = wantState;
        while (LockState)
            yield return null;

        while( SkillFocusManager.IsFocusing() ||  GameManager.isPauseGame )
            yield return null;

        yield return null;

        if (reserveState != willState)
        {
            yield break;
        }

        ChangeState(wantState, ignorePriority);
        // This is cleared only after the change is applied, so a later request made in the
        // meantime is visible until then.
        willState = State.None;
    }

    /// <summary>
    /// With ignorePriority false, a request is rejected when its priority value is greater than the
    /// current state's value, so smaller numbers win. For example, with a current priority of 2, a
    /// request with priority 3 is dropped and a request with priority 1 goes through. A dead entity
    /// accepts only Die, Revival and Respawn.
    /// </summary>
    public void ChangeState(State wantState, bool ignorePriority = true, bool ForcedChangeState = false)
    {
        

        if (ignorePriority == false && stateInfos[wantState].priority > stateInfos[state].priority)
            return;
        if (IsDead && wantState != State.Die && wantState != State.Revival && wantState != State.Respawn)
            return;

        // Exit phase: this stops every coroutine that the current state started on entry.
        // Knockback starts none, so there is nothing to stop for it.
        switch (state)
        {
            case State.Idle:
                StopCoroutine("ProcessIdle");
                StopCoroutine("ProcessFindTarget");
                break;
            case State.Wander:
                StopCoroutine("ProcessWander");
                StopCoroutine("ProcessFindTarget");
                break;
            case State.Approach:
                {
                    // When leaving Approach, the NPC auto-skill delay is reset only if the manager
                    // option is set and the pending skill index is 0 or below.
                    if(GameManager.instance.ResetAutoNpcSkillTimeDelay == true && currentSkillIndex <= 0 )
                    {
                        ResetAutoNpcSkillTimeDelay();
                    }
                    StopCoroutine("ProcessApproach");
                }
                break;
            case State.Attack:
                StopCoroutine("ProcessAttack");
                break;
            case State.Damage:
                StopCoroutine("ProcessDamage");
                break;
            case State.Knockback:
                break;
            case State.Knockdown:
                StopCoroutine("ProcessDamage");
                StopCoroutine("ProcessKnockdown");
                break;
            case State.Skill:
                StopCoroutine("ProcessSkill");

                // If the skill state is left before isFinishSkillState is set, its state effect is
                // removed here. Releasing focus lets WillChangeState and ProcessAttack, which wait
                // on IsFocusing, continue.
                if( isFinishSkillState == false ) {
                    RemoveStateEffect(State.Skill);
                }

                if(SkillFocusManager.IsFocusObject(gameObject))
                {
                    SkillFocusManager.instance.OnDefocus(gameObject);
                }
                break;
            case State.Move:
                // Leaving Move also stops ProcessIdle, which ProcessMove's caller may have left
                // running.
                ResetAutoNpcSkillTimeDelay();
                StopCoroutine("ProcessIdle");
                StopCoroutine("ProcessMove");
                break;
            case State.Die:
                StopCoroutine("ProcessDie");
                break;
            case State.RunawayAttack:
                StopCoroutine("ProcessRunawayAttack");
                break;
            case State.TurnArround:
                StopCoroutine("ProcessTurnArround");
                break;
            case State.Revival:
                StopCoroutine("ProcessRevival");
                break;
            case State.Respawn:
                StopCoroutine("ProcessRespawn");
                break;
            case State.Reposition:
                StopCoroutine("ProcessReposition");
                break;
            case State.Horror:
                StopCoroutine("ProcessHorror");
                break;
            case State.ReturnMove:
                StopCoroutine("ProcessReturnMove");
                break;
        }

        // The previous state's destination is cleared, so the next state's coroutine starts from a
        // stopped agent.
        if (agent != null && agent.enabled == true)
            agent.ResetPath();

        // prevState holds the state just left. The remapping below can make state differ from
        // wantState.
        prevState = state;
        state = wantState;

        // In relocation mode every request except Die and Revival becomes Idle, unless
        // ForcedChangeState is set. For example, an Approach request turns into Idle, and
        // ProcessIdle then waits in its relocation loop.
        if (GameManager.instance.TroopsRelocationMode)
        {
            switch (state)
            {
                case State.Die:
                case State.Revival:
                    ForcedChangeState = true;
                    break;
            }
            if (!ForcedChangeState)
            {
                state = State.Idle;
            }
        }
        else
        {
            // Every state change of a player-team unit refreshes the battle state.
            if (team == GameManager.instance.player.team)
                GameManager.instance.UpdateBattleState();

            // Each check below tests wantState, not the state already remapped, so later checks
            // can override earlier ones. For example, a stunned unit under Horror that requests
            // Attack first becomes Idle and then Horror. Freeze blocks only movement states, while
            // Stun and Sleep also block Attack and Skill.
            if (Freeze || m_bIsFreezeFromTrigger)
            {
                switch (wantState)
                {
                    case State.Wander:
                    case State.Approach:
                    case State.Move:
                        state = State.Idle;
                        break;
                }
            }

            if (Stun || Sleep)
            {
                switch (wantState)
                {
                    case State.Wander:
                    case State.Approach:
                    case State.Attack:
                    case State.Skill:
                    case State.Move:
                        state = State.Idle;
                        break;
                }
            }

            if (Horror)
            {
                switch (wantState)
                {
                    case State.Idle:
                    case State.Wander:
                    case State.Approach:
                    case State.Attack:
                    case State.Skill:
                    case State.Move:
                        state = State.Horror;
                        break;
                }
            }
        }
        
        // Enter phase: this starts the coroutine of the final state by name, so each string must
        // match a coroutine method on this object.
        switch (state)
        {
            case State.Idle:
                StartCoroutine("ProcessIdle");
                break;
            case State.Wander:
                StartCoroutine("ProcessWander");
                break;
            case State.Approach:
                StartCoroutine("ProcessApproach");
                break;
            case State.Attack:
                StartCoroutine("ProcessAttack");
                break;
            case State.Damage:
                StartCoroutine("ProcessDamage");
                break;
            case State.Knockback:
                break;
            case State.Knockdown:
                // Knockdown uses the second damage animation when at least two exist and the first
                // one otherwise, and it runs ProcessDamage and ProcessKnockdown together.
                damageAnimationIndex = (damageAnimationNames.Length >= 2) ? 1 : 0;
                StartCoroutine("ProcessDamage");
                StartCoroutine("ProcessKnockdown");
                break;
            case State.Skill:
                StartCoroutine("ProcessSkill");
                break;
            case State.Move:
                StartCoroutine("ProcessMove");
                break;
            case State.Die:
                StartCoroutine("ProcessDie");
                break;
            case State.RunawayAttack:
                StartCoroutine("ProcessRunawayAttack");
                break;
            case State.TurnArround:
                StartCoroutine("ProcessTurnArround");
                break;
            case State.Revival:
                StartCoroutine("ProcessRevival");
                break;
            case State.Respawn:
                StartCoroutine("ProcessRespawn");
                break;
            case State.Reposition:
                StartCoroutine("ProcessReposition");
                break;
            case State.Horror:
                StartCoroutine("ProcessHorror");
                break;
            case State.ReturnMove:
                StartCoroutine("ProcessReturnMove");
                break;
        }
    }

    /// <summary>
    /// Builds the HUD target text. With more than one target it uses a type label followed by the
    /// count, and with one target it uses that entity's Name. A non-empty text is then placed into
    /// a format string chosen by side.
    /// </summary>
    string GetStrTarget(SkillTarget skillTarget, int targetCount, Entity firstSkillTarget)
    {
        SkillTargetType targetType = skillTarget.type;
        string strTarget = string.Empty;
        if(targetType == SkillTargetType.None)
        {
            // A None target type is logged and yields an empty string.
            Debug.LogError("GetStrTarget : " + SkillTargetType.None.ToString());
            return strTarget;
        }

        if (targetCount > 1)
        {
            eUIString UIStrType = eUIString.SkillHUD_TargetType_0;
            switch( targetType )
            {
                case SkillTargetType.MySelf:
                    UIStrType = eUIString.SkillHUD_TargetType_0;
                    break;

                case SkillTargetType.FriendsWithoutMe:
                    UIStrType = eUIString.SkillHUD_TargetType_1;
                    break;

                case SkillTargetType.FriendsWithMe:
                    UIStrType = eUIString.SkillHUD_TargetType_4;
                    break;

                default:
                    UIStrType = eUIString.SkillHUD_TargetType_2;
                    break;
            }

            // For a count of 3 the result is the label, a space, "3" and the count suffix string.
            strTarget = StringManager.GetUIString(UIStrType);
            strTarget += " " + targetCount.ToString() + StringManager.GetUIString(eUIString.SkillHUD_Count);
            
        }
        else if(firstSkillTarget != null)
        {
            strTarget = firstSkillTarget.Name;
        }
        
        // The text stays empty when targetCount is 1 or less and there is no first target, and it
        // is returned unformatted.
        if(string.IsNullOrEmpty(strTarget) == false )
        {
            // MySelf and FriendsWithMe start as our group and every other type as other. The group
            // is flipped unless the caster is on team B. For example, a team A caster with a
            // FriendsWithMe skill ends up with the TargetedPlayerB format.
            Group group;
            switch (targetType)
            {
                case SkillTargetType.MySelf:
                case SkillTargetType.FriendsWithMe:
                    group = Group.our;
                    break;
                default:
                    group = Group.other;
                    break;
            }

            if (team != Team.B)
            {
                switch (group)
                {                   
                    case Group.our:
                        group = Group.other;
                        break;
                    default:
                        group = Group.our;
                        break;
                }
            }

            eUIString targetPlayerType = (group == Group.our) ? eUIString.SkillHUD_TargetedPlayerA : eUIString.SkillHUD_TargetedPlayerB;
            string showTargetPlayerType = StringManager.GetUIString(targetPlayerType);
            strTarget = string.Format(showTargetPlayerType, strTarget);
        }
        return strTarget;
    }

    /// <summary>
    /// Players use nickName and all other entities use Name. With useColor the name is wrapped in a
    /// color tag that "[-]" closes. Players get the same opening tag as non-players on team B.
    /// </summary>
    public string GetCasterName( bool useColor = false )
    {
        if( GetIsPlayer() )
        {
            if( useColor )
                return "[00ff00]" + nickName + "[-]" ;
            else
                return nickName;
        }
        else
        {
            if( useColor )
            {
                if (team != Team.B)
                    return "[ff9999]" + Name + "[-]";
                else
                    return "[00ff00]" + Name + "[-]";
            }
            else
            {
                return Name;
            }
        }
    }

    /// <summary>
    /// This is skipped when the HUD count setting is 0, war messages are off, or the skill is
    /// passive continuous. Only the first target entry and its first effect info are used, so both
    /// arrays must be non-empty for skills that reach this point.
    /// </summary>
    public void SkillHUDshow( Skill skill, int _targetCount = 0, Entity firstSkillTarget = null) {
        if (skill == null)
            return;
        

        if ( RecvGlobalValue.g_HUDCount == 0 || GameManager.instance.IsWarMessage == false || skill.skillType == SkillType.PassiveContinous )
            return;

        SkillTarget st = skill.targets[0];

        EffectInfo effectInfo = st.effect.infos[0];

        string casterName = GetCasterName( false );
        string targetName = GetStrTarget( st, _targetCount, firstSkillTarget );

        Entity effectTarget = getEffectTarget( effectInfo, this, firstSkillTarget );

        // The caster name is passed without color, and the actual display is left to the effect
        // info.
        effectInfo.SkillHUDshow( targetName, casterName, this, skill, firstSkillTarget, effectTarget );
    }
    /// <summary>
    /// This waits for game start before doing anything. A locked unit clears its target and stays
    /// idle. Chests and towers stay idle with no target search, and a chest also turns its agent
    /// off.
    /// </summary>
    IEnumerator ProcessIdle()
    {
        PlayAnimation(idleAnimationName, 0.2f);

        while (GameManager.g_bGameStart == false)
            yield return null;

        if (lockState)
        {
            SetTarget( null, false, false );
            yield break;
        }

        if(m_npcExtraType == NPCExtraType.Chest)
            agent.enabled = false;

        if( m_npcExtraType == NPCExtraType.Chest || m_npcExtraType == NPCExtraType.Tower )
            yield break;

        // A repeated Idle entry waits one extra frame before going on.
        if (prevState == state && state == State.Idle)
            yield return null;

        // No target search begins while the unit is stunned, asleep or frozen by a trigger.
        while (Stun || Sleep || m_bIsFreezeFromTrigger )
            yield return null;

        // During relocation, idle team B units are moved toward the encounter position every frame
        // until the mode ends. A dead unit ends the coroutine.
        while (GameManager.instance.TroopsRelocationMode)
        {
            if (IsDead)
                yield break;

            if (state == State.Idle && team == Team.B)
                GameManager.instance.MoveToEncounterPosition(this);

            yield return null;
        }

        // Passive fire conditions are checked on every idle entry. A true result from the toggle
        // check ends idle work here.
        PassSkillConditionPassiveFire();

        if (PassSkillConditionActiveToggle())
        {
            yield break;
        }

        // 현재 조작중인 캐릭터라면, 적이 발견되면 멈추고 AttackTarget을 설정한다.
        if (this == GameManager.instance.GetControlTarget())
        {
            // With auto play or a non-default strategy, target search runs in parallel. This loop
            // checks every 0.1 s whether the chest of the unit's area (indices 0 to 3) is dead,
            // and warps if so. The loop ends only when ChangeState stops ProcessIdle.
            if (GameManager.instance.useAutoPlay || battleStrategy != BattleStrategy.Default)
            {
                StartCoroutine("ProcessFindTarget");

                while(true)
                {                        
                    if(m_iArea >= 0 && m_iArea <= 3)
                    {
                        if(GameManager.ms_abChestDead[m_iArea])
                            MoveToWarpTarget();
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                // In manual control the unit waits 0.5 s and warps only if nothing is in
                // targetFindRange, then stays idle.
                yield return new WaitForSeconds( 0.5f );
                if (FindTargetInRange(targetFindRange) == null)
                {
                    MoveToWarpTarget();
                }
            }
        }
        else
        {
            // Other units search for targets only when they are preemptive or a hero. Heroes then
            // poll the chest flags of areas 0 to 2 every 0.1 s, in the same way as the controlled
            // unit.
            if (preemptiveAttack == true || GetIsHero())
                StartCoroutine("ProcessFindTarget");

            // 다른 세력 캐릭터가 발견되면 AttackTarget을 설정한다.

            if (GetIsHero())
            {
                while (true)
                {
                    if (m_iArea >= 0 && m_iArea < 3)
                    {
                        if (GameManager.ms_abChestDead[m_iArea])
                            MoveToWarpTarget();
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }

    IEnumerator ProcessWander()
    {
        if (preemptiveAttack == true)
            StartCoroutine("ProcessFindTarget");

        // A zero wanderSpeed or a disabled agent hands the unit over to Idle.
        if (wanderSpeed == 0f || agent.enabled == false)
            ChangeState(State.Idle);

        SetAnimationSpeed(wanderAnimationName, wanderAnimationSpeed);
        PlayAnimation(wanderAnimationName, 0.2f);

        // 무작위 목적지 계산.
        Vector3 start = transform.position;
        Vector3 destination = start;
        // The angle is a whole degree from 0 to 359, because the integer Range excludes its
        // maximum. The distance is a float from wanderRange up to ten times that. For example, 90
        // degrees with a distance of 2 moves the destination by -2 on x and 0 on z.
        float fWanderAngle = (float)UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad;
        float fWanderCos = Mathf.Cos(fWanderAngle);
        float fWanderSin = Mathf.Sin(fWanderAngle);
        float fRealRange = UnityEngine.Random.Range(wanderRange, wanderRange * 10);
        destination.x += -fWanderSin * fRealRange;
        destination.z += fWanderCos * fRealRange;

        // 배회 수행.
        agent.speed = wanderSpeed;
        agent.SetDestination(destination);
        // This polls every 0.5 s until a path exists and the agent is within 0.1 of the point,
        // then returns to Idle.
        while (agent.pathPending || agent.remainingDistance > 0.1f)
            yield return new WaitForSeconds(0.5f);

        ChangeState(State.Idle);
    }

    IEnumerator ProcessMove()
    {
        // Clearing the pending skill index makes a plain move drop any planned skill.
        currentSkillIndex = -1;

        if (isSmallColliderMove)
            AgentColiderChangeSize(true);

        ApplyMoveSpeed( State.Move );
        PlayAnimation(moveAnimationName, 0.2f);

        SetTarget( null, false, false );
        agent.SetDestination(moveDestination);

        // Distances are rounded to 0.01 to detect a stall. For example, 3.456 becomes Round(345.6)
        // * 0.01 = 3.46. If the rounded value stays the same for more than 0.5 s of frame time,
        // the loop ends as if the unit had arrived. Infinity, which is reported while the distance
        // is unknown, never counts as a stall.
        float fPreDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;
        float fDelayTime = 0;
        // The arrival threshold comes from ComputeDistance for the destination, not from a fixed
        // value.
        while (agent.pathPending || agent.remainingDistance > ComputeDistance(moveDestination))
        {
            // Freeze stops the move only outside relocation mode. The switch to Idle stops this
            // coroutine by name.
            if (GameManager.instance.TroopsRelocationMode == false && Freeze)
            {
                ChangeState(State.Idle);
                yield return null;
            }
            else
            {
                float newDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;

                if ((fPreDis == newDis) && (!Single.IsInfinity(newDis)))
                {
                    fDelayTime += Time.deltaTime;

                    if (fDelayTime > 0.5f)
                        break;
                }
                else
                {
                    fPreDis = newDis;
                    fDelayTime = 0;
                }

                // A true result from the return-position check ends the move, because that call
                // has taken over the unit.
                if (MoveToReturnPosition(true))
                    yield break;

                yield return null;
            }
        }

        // 마지막 이동인 경우
        if (this == GameManager.instance.GetControlTarget() && GameManager.instance.terrainPickMark != null)
            GameManager.instance.terrainPickMark.gameObject.SetActive(false);
            
        // The small collider is restored only outside relocation mode, so relocated units keep it.
        if (isSmallColliderMove && !GameManager.instance.TroopsRelocationMode)
            AgentColiderChangeSize(false);

        // After a player-issued move, the unit waits in the idle animation for controlMoveWaitTime
        // before the Idle state starts target search.
        if (isControlMove)
        {
            // 우리편 유닛만 따라오기를 호출한다. 너무 멀리 다니는 어택몹이 있다.
            if (GameManager.instance.UseTroopControl)
                GameManager.instance.moveToMyTroopsFormation(false);           
            
            PlayAnimation(idleAnimationName, 0.2f);
            yield return new WaitForSeconds(GameManager.instance.controlMoveWaitTime);
        }

        if (battleStrategy != BattleStrategy.Default)
        {
            if (MoveToReturnPosition(true))
                yield break;
        }

        // A player-team unit that arrives during relocation turns to face the trigger direction
        // and sets the camera to skip relocation mode.
        if (GameManager.instance.TroopsRelocationMode && GameManager.instance.player.team == team && GameManager.instance.didYouArrive(this))
        {
            transform.forward = new Vector3(GameManager.instance.targetScriptTriggerDirection.x, GameManager.instance.targetScriptTriggerDirection.y, GameManager.instance.targetScriptTriggerDirection.z);
            TargetAttachCamera.kInst.SkipTroopsRelocationMode = true;
        }

        ChangeState(State.Idle);
    }

    /// <summary>
    /// This walks back to spawnPosition with the same stall detection as ProcessMove. Here Freeze
    /// switches to Idle even during relocation.
    /// </summary>
    IEnumerator ProcessReturnMove()
    {
        currentSkillIndex = -1;

        ApplyMoveSpeed(State.Move);
        PlayAnimation(moveAnimationName, 0.2f);

        SetTarget(null, false, false);

        agent.SetDestination(spawnPosition);

        float stopDistance;
        // A unit with no leader, or that is its own leader, must get within 0.1. Followers stop
        // 1.5 away, which leaves room around the spawn point.
        if (leader == null || leader == this)
        {
            stopDistance = 0.1f;
        }
        else
        {
            stopDistance = 1.5f;
        }
        
        float fPreDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;
        float fDelayTime = 0;

        float targetSearchTime = 0f;
        while (agent.pathPending || agent.remainingDistance > stopDistance)
        {
            if (Freeze)
            {
                ChangeState(State.Idle);
                yield return null;
            }
            else
            {
                float newDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;

                if ((fPreDis == newDis) && (!Single.IsInfinity(newDis)))
                {
                    fDelayTime += Time.deltaTime;

                    if (fDelayTime > 0.5f)
                        break;
                }
                else
                {
                    fPreDis = newDis;
                    fDelayTime = 0;
                }

                // 접근 도중에 타겟 리스트 갱신.
                targetSearchTime += Time.deltaTime;
                // Every 0.2 s this searches within returnDistance around the return position. A
                // found target within approach range cancels the return by going Idle, where
                // target search can pick it up.
                if (targetSearchTime > 0.2f)
                {
                    Entity foundTarget = FindTargetInRange(returnDistance, null, GetReturnPosition());
                    
                    if (foundTarget != null && IsInAppoachRange(foundTarget))
                        ChangeState(State.Idle);

                    targetSearchTime = 0f;
                }

                yield return null;
            }
        }

        ChangeState(State.Idle);
    }

    /// <summary>
    /// This starts a scripted move outside the state machine. ChangeState does not stop
    /// ProcessMoveDirect, and this method does not change state.
    /// </summary>
    public void DirectMove( Vector3 targetPosition, bool isToolMode, float fMoveSpeed )
    {
        moveDestination = targetPosition;
        this.isToolMode = isToolMode;
        fDirectMoveSpeed = fMoveSpeed;
        // Stopping by name first makes sure only one direct move runs, aimed at the newest
        // destination.
        StopCoroutine("ProcessMoveDirect");
        StartCoroutine("ProcessMoveDirect");
    }

    /// <summary>
    /// The move clip's wrap mode is forced to Loop for the walk and restored afterwards. Tool mode
    /// or a speed of 0 or less uses the normal move speed. Any other value sets both the animation
    /// speed and the agent speed. The coroutine ends with the idle animation and a 1 s wait.
    /// </summary>
    IEnumerator ProcessMoveDirect()
    {
        WrapMode prevWrapMode = model.animation[moveAnimationName].wrapMode;

        if( isToolMode || fDirectMoveSpeed <= 0 )
        {
            ApplyMoveSpeed(State.Move);
        }
        else
        {
            SetAnimationSpeed(moveAnimationName, fDirectMoveSpeed);
            agent.speed = fDirectMoveSpeed ;
        }

        PlayAnimation(moveAnimationName, 0.2f);
        model.animation[moveAnimationName].wrapMode = WrapMode.Loop;

        agent.SetDestination(moveDestination);
        
        float stopDistance;
        if (leader == null || leader == this)
        {
            stopDistance = 0.1f;
        }
        else
        {
            stopDistance = 1.5f;
        }

        float fPreDis = Mathf.Round( agent.remainingDistance / 0.01f ) * 0.01f ;
        float fDelayTime = 0 ;
        // This uses the same leader-based stop distance and 0.5 s stall exit as ProcessReturnMove.
        while (agent.pathPending || agent.remainingDistance > stopDistance )
        {            
            float newDis = Mathf.Round( agent.remainingDistance / 0.01f ) * 0.01f ;
            
            if( (fPreDis == newDis) && ( !Single.IsInfinity( newDis ) ) )
            {
                fDelayTime += Time.deltaTime ;

                if( fDelayTime > 0.5f )
                    break ;
            }
            else
            {
                fPreDis = newDis ;
                fDelayTime = 0 ;
            }

            yield return null;
        }

        model.animation[moveAnimationName].wrapMode = prevWrapMode;
        PlayAnimation(idleAnimationName, 0.2f);
        yield return new WaitForSeconds(1.0f);
    }
    
    IEnumerator ProcessApproach()
    {
        // A missing, dead or out-of-range target makes the unit go Idle without a target before
        // any movement.
        if (target == null || target.IsDead || IsInAppoachRange(target) == false)
        {
            SetTarget(null, false, false);
            ChangeState(State.Idle);

            yield break;
        }

        // 수군 보조 보초사령관만 실행.
        switch (CheckRunawayAttack())
        {
            // Success means the runaway attack has taken over. NeedRange waits 0.2 s and then
            // carries on approaching.
            case eRunaway.Success:
                yield break;

            case eRunaway.NeedRange:
                yield return new WaitForSeconds(0.2f);
                break;
        }

        // The check timer uses real time and resets itself. It drives the retargeting done at most
        // once per 2000 ms below.
        TimeHelper kCheckTimer = new TimeHelper(bUseGameTime: false, bAutoReset: true);
        ApplyMoveSpeed(State.Approach);
        PlayAnimation(approachAnimationName, 0.2f);

        int iTryCount = 0;
        while (true)
        {
            // A frozen unit asks for Idle. That stops this coroutine at the yield, so continue is
            // not reached in practice.
            if (Freeze)
            {
                ChangeState(State.Idle);
                yield return null;
                continue;
            }

            // 도중에 자진복귀를 시도한다.
            if (MoveToReturnPosition(true))
                yield break;

            if (target == null || target.IsDead)
            {
                SetTarget(null, false, false);
                ChangeState(State.Idle);
                yield break;
            }

            // 도중에 타겟이 사거리 밖으로 도망가면 타겟을 놓치고 대기한다.
            if (IsInAppoachRange(target) == false)
            { 
                SetTarget(null, false, false);
                ChangeState(State.Idle);
                yield break;
            }

            // 스킬을 사용중이면 스킬 사거리 체크.
            if( currentSkillIndex >= 0 )
            {
                // A pending skill that can no longer be used is dropped, and the approach falls
                // back to basic attack range.
                if (false == CanUseSkill( currentSkillIndex ))
                {
                    currentSkillIndex = -1 ;
                }
                else
                {
                    if (null == target)
                    {
                        ValidSkillFirstTarget( skillDatas[currentSkillIndex].skill, targetFindRange);
                    }
                    
                    // When the skill range is reached, the unit switches to Skill and keeps
                    // currentSkillIndex for ProcessSkill.
                    if (null != target && IsInSkillRange(target, currentSkillIndex))
                    {
                        ChangeState(State.Skill);
                        yield break;
                    }
                }
            }
            else
            {
                if (IsInAttackRange(target))
                {
                    // Reaching attack range on a non-enemy, such as a friendly target, ends in
                    // Idle instead of Attack.
                    if (IsEnemy(target))
                        ChangeState(State.Attack);
                    else
                        ChangeState(State.Idle);

                    yield break;
                }
            }

            ApplyMoveSpeed(State.Approach);


            // Only units not on team B retarget. If the nearest target found differs from the
            // current one, Approach restarts so that the entry checks run again for the new
            // target.
            if (team != Team.B)
            {
                    // 도중에 타겟을 변경한다.
                    if (kCheckTimer.GetElapsedTimeInt() > 2000)
                    {
                        kCheckTimer.Reset();

                        // 더 가까운 적들이 있다면 그쪽으로 타겟을 바꾼다.
                        Entity newTarget = FindTargetInRange(targetFindRange);
                        if (newTarget != target)
                        {
                            SetTarget(newTarget);
                            ChangeState(State.Approach);
                            yield break;
                        }

                    }
            }

            // 타겟을 향해 이동.
            Vector3 vTargetPos = target.transform.position;
            // For the first four renewals, a melee hero aims at one of eight points spaced 45
            // degrees apart, each 3.5 units from the target. For example, Range(0,8) = 2 gives 90
            // degrees, which puts the point 3.5 units to -x. Later renewals aim straight at the
            // target.
            if (GetClassType() == ClassType.Melee && GetIsHero() &&  iTryCount < 4)
            {
                // 근접병과인 경우, 저항이 없는 45도 각도로만 접근한다.
                float fRandomAngle = (float)UnityEngine.Random.Range(0, 8) * 45 * Mathf.PI / 180.0f;
                float fCos = Mathf.Cos( fRandomAngle );
                float fSin = Mathf.Sin( fRandomAngle );

                vTargetPos.x += -fSin * 3.5f ;
                vTargetPos.z += fCos * 3.5f ;
            }
            agent.SetDestination(vTargetPos);
            iTryCount++;
            // The destination is renewed every approachRenewalTime seconds, so a moving target is
            // followed with that delay.
            yield return new WaitForSeconds(approachRenewalTime);
        }
    }

    IEnumerator ProcessAttack()
    {
        if(__bHero)
        {
            ActionManager.kInst.Play( eGameEventAction.Action_Attack, (int)this.team, 0,0,0 );
        }

        // Each attack run starts from the "Attack1" entry, and currAttackData mirrors the entry in
        // use so other code can read it.
        AttackData attackData = FindAttackData("Attack1");
        currAttackData = attackData;
        currentSkillIndex = -1 ;
        
        while (true)
        {
            // 도중에 자진복귀를 시도한다.
            if (MoveToReturnPosition(true))
                yield break;

            if (this.target == null || this.target.IsDead || !IsEnemy(this.target))
            {
                ChangeState(State.Idle);
                yield break;
            }

            // 수군 보조 보초사령관만 실행.
            if (eRunaway.Success == CheckRunawayAttack())
            {
                yield break;
            }

            Skill foundSkill = null ;
            // checkAutoSkill casts through DoSkill. An ActiveFire cast ends the attack loop, and
            // so does any cast that already moved the unit into Skill, which the next check
            // catches.
            if( checkAutoSkill( out foundSkill ) )
            {
                if (foundSkill.skillType == SkillType.ActiveFire)
                    yield break;
            }


            if( state == State.Skill )
            {
                yield break;
            }

            // 타겟이 없거나 사거리 밖이면 접근.
            if (!IsInAttackRange(this.target))
            {
                ChangeState(State.Approach);
                yield break;
            }

            if (Provoke)
            {
                Entity target = FindTargetInRange(targetFindRange);
                if (target != null)
                    SetTarget(target, false, false);
            }

            // While the current attack clip is still playing, the loop only waits, so a clip is
            // never restarted mid-swing.
            if( model.animation.IsPlaying(attackData.animationName) )
            {
                yield return null;
                continue ;
            }

            // 기본공격인 경우만 수행한다.
            if (pauseAnimationName.Length <= 0)
                transform.forward = (this.target.transform.position - transform.position).normalized;

            ApplyAttackSpeed(State.Attack);
            PlayAnimation(attackData.animationName, 0.2f);

            float animationLength = GetAnimationLength(attackData.animationName);
            float animationTime;
            // The wait is the full clip length unless the entry chains to a next attack with a
            // positive cut time. For example, with a length of 1.2 and a cut time of 0.6, the next
            // attack starts after 0.6 s.
            if (attackData.sequencialAttackCutTime <= 0f || string.IsNullOrEmpty(attackData.sequencialAttackID))
            {
                // 연속공격 없을 땐 현재 애니 시간.
                animationTime = animationLength;
            }
            else
            {
                // 연속공격은 다음 공격으로 넘어갈 타임.
                animationTime = attackData.sequencialAttackCutTime;
            }

            // Time spent paused or under skill focus is not subtracted, so pauses do not shorten
            // the swing or the delay that follows.
            while (animationTime > 0f)
            {
                while (SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
                    yield return null;

                yield return null;
                animationTime -= Time.deltaTime;
            }

            if (attackData.attackDelay > 0)
            {
                PlayAnimation(idleAnimationName, 0.2f);

                // 후 딜레이 적용
                float delayTime = attackData.attackDelay;
                while (delayTime > 0f)
                {
                    while (SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
                        yield return null;

                    yield return null;
                    delayTime -= Time.deltaTime;
                }
            }

            // next attack
            if (attackData != null)
            {
                // An unchained entry picks a random next attack from attackDatas. A chained entry
                // follows its sequencialAttackID.
                if (string.IsNullOrEmpty(attackData.sequencialAttackID))
                {
                    attackData = attackDatas[UnityEngine.Random.Range(0, attackDatas.Length)];
                }
                else
                {
                    attackData = FindAttackData( attackData.sequencialAttackID );
                }

                currAttackData = attackData;
            }
            PassSkillConditionPassiveFire();

            if (PassSkillConditionActiveToggle())
            {
                yield break;
            }

            // In dungeons, with no fixed target and the default strategy, the target is re-picked
            // every cycle. A frozen unit searches only within attackRange, so it does not choose
            // targets it cannot reach.
            if (fixTarget == false && battleStrategy == BattleStrategy.Default &&GameManager.g_eGameMode == eGAMEMODE.Dungeon)
            {
                // 둔화될 경우 사거리 안에 적이 없으면 가만히 있는다.(덤벙거림 현상 해결)
                if (Freeze)
                    SetTarget(FindTargetInRange(attackRange));
                else
                    SetTarget(FindTargetInRange(approachRange));
            }

            yield return null;
        }
    }

    /// <summary>
    /// target must be non-null here, and ProcessAttack checks this before calling. Chests, a
    /// tower-entry check in the manager, and missing or empty skill data each block auto casting.
    /// </summary>
    bool checkAutoSkill( out Skill out_Skill )
    {
        if (target.m_bChest)
        {
            out_Skill = null;
            return false;
        }

        bool isActiveableTower = GameManager.instance.IsEnteringCheckAutoSkill(this);
        if (isActiveableTower == false)
        {
            out_Skill = null ;
            return false ;
        }

        // 스킬이 없으면 pass
        if (skillDatas == null)
        {
            out_Skill = null ;
            return false ;
        }
        if (skillDatas.Length <= 0)
        {
            out_Skill = null ;
            return false ;
        }

        // 확률계산
        bool isDelay = true;
        // isDelay ends up true when a cast may go ahead. It is false only while the NPC auto-skill
        // timer exists and has run for under 2000 ms.
        if (m_kNpcAutoSkillDelayTime != null && m_kNpcAutoSkillDelayTime.GetElapsedTimeInt() < 2000)
            isDelay = false;

        float fSkillChance = UnityEngine.Random.Range(0.0f, 1.0f);

        // Reserved entities skip the delay, and a roll of 0 makes the first eligible skill fire.
        if (GameManager.instance.reserveSkillManager.IsReserveEntity(this))
        {
            isDelay = true;
            fSkillChance = 0;
        }

        // Bosses not on the player's team skip the delay. Third-power units also skip it and roll
        // 0.
        if ((team != GameManager.instance.player.team && isBoss) || team == Team.ThirdPower )
        {
            isDelay = true;

            if( team == Team.ThirdPower )
                fSkillChance = 0;
        }

        if( isDelay == false)
        {
            out_Skill = null ;
            return false ;
        }

        if (GetIsHero())
        {
            return checkAutoSkillHero( ref fSkillChance, out out_Skill );
        }
        else
        {
            return checkAutoSkillNpc( ref fSkillChance, out out_Skill );
        }
    }
    
    /// <summary>
    /// Each slot's autoSkillChance is subtracted from the roll in order, and the first slot that
    /// brings it to 0 or below is cast. For example, a roll of 0.5 with chances 0.3 and 0.4 leaves
    /// 0.2 and then -0.2, so slot 1 fires. Null, healer and cooling slots are skipped without using
    /// up the roll.
    /// </summary>
    bool checkAutoSkillHero( ref float skillChance, out Skill out_Skill )
    {
        for (int skillIndex = 0; skillIndex < skillDatas.Length; ++skillIndex)
        {
            var scc = skillDatas[skillIndex];
            if (scc == null)
                continue;
                
            if (healerSkillIndex != -1 && healerSkillIndex == skillIndex)
                continue;

           if( GetSkillRemainTime( skillIndex, true ) > 0f)
               continue;

            skillChance = skillChance - scc.autoSkillChance;
           if (skillChance <= 0 )
           {
                // A failed DoSkill ends the search instead of trying later slots.
                if( DoSkill(skillIndex, true) == true)
                {
                    out_Skill = skillDatas[ skillIndex ].skill ;
                    return true;
                }
               else
                   break;
            }
        }

        out_Skill = null ;
        return false ;
    }

    /// <summary>
    /// NPCs try slot 0 only. A boss whose slot 0 fails also tries its last slot when there are at
    /// least two slots and that skill is ActiveFire or ActiveToggle.
    /// </summary>
    bool checkAutoSkillNpc( ref float skillChance, out Skill out_Skill )
    {
        int skillIndex = 0;
        bool result = checkAutoSkill( skillIndex, ref skillChance, out out_Skill );

        if( isBoss && result == false )
        {
            int finalSkillIndex = skillDatas.Length - 1;
            if( skillIndex != finalSkillIndex )
            {
                if( finalSkillIndex > 0 )
                {
                    if (skillDatas[finalSkillIndex].skill.skillType == SkillType.ActiveFire ||
                        skillDatas[finalSkillIndex].skill.skillType == SkillType.ActiveToggle)
                    {
                        // The roll is passed on by ref, so the last slot fires when the roll is no
                        // more than the two chances together. For example, roll 0.7 minus 0.2
                        // leaves 0.5, and a last-slot chance of 0.6 gives -0.1.
                        result = checkAutoSkill( finalSkillIndex, ref skillChance, out out_Skill );
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The gates run in this order: index, slot, healer, skill, random roll, reserve fire
    /// condition, cooldown, and then DoSkill. The roll is spent even when a later gate blocks the
    /// cast.
    /// </summary>
    bool checkAutoSkill(int skillIndex, ref float skillChance, out Skill out_Skill )
    {
        // 인덱스가 넘어갈 경우의 대비
        if (skillDatas.Length <= skillIndex)
        {
            out_Skill = null ;
            return false ;
        }

        var scc = skillDatas[skillIndex];
        if (scc == null)
        {
            out_Skill = null ;
            return false ;
        }

        if (IsHealer())
        {
            out_Skill = null ;
            return false ;
        }

        if (scc.skill == null)
        {
            out_Skill = null ;
            return false ;
        }

        skillChance = skillChance - scc.autoSkillChance;
        if (skillChance > 0)
        {
            out_Skill = null;
            return false;
        }

        // A true result from the reserve manager's fire-condition check blocks the automatic cast
        // here.
        bool isCan = GameManager.instance.reserveSkillManager.CheckFireCondition(this);
        if (isCan == true)
        {
            out_Skill = null ;
            return false ;
        }
        
        if( GetSkillRemainTime( skillIndex, true ) > 0f)
        {
            out_Skill = null;
            return false;
        }
        if( DoSkill(skillIndex, true) == true)
        {
            out_Skill = skillDatas[ skillIndex ].skill ;
            return true ;
        }

        out_Skill = null ;

        return false ;
    }
    
    /// <summary>
    /// Maps the team to a global cooldown group: team A to Enemy, B to Troops and C to PvpParty.
    /// Any other team gets None.
    /// </summary>
    GlobalCool getGlobalCool()
    {
        if (team == Team.A)
            return GlobalCool.Enemy ;
        else if (team == Team.B)
            return GlobalCool.Troops ;
        else if (team == Team.C)
            return GlobalCool.PvpParty ;

        return GlobalCool.None ;
    }
}
