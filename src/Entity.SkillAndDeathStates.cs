/*
 * Runs the skill, flee, fear, death and return-to-battle parts of an Entity's state machine,
 * mostly as coroutines that each hand off to the next state through ChangeState when they finish.
 * A skill cast goes through ProcessSkill, which spends mana, starts per-skill and team-wide
 * cooldowns in skillRemainTimes and GameManager, plays the animation while honouring focus and
 * pause, and then falls back to Attack, Move, Idle or a flee. Death goes through ProcessDie, which
 * clears status, updates kill counters and the control target, may kill the whole team, slows game
 * speed, and asks setClearGame whether the match has ended. ProcessRevival, ProcessRespawn and
 * ProcessReposition put a dead or displaced entity back on the field and return it to Idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class Entity : MonoBehaviour
{
    /// <summary>
    /// Starts the cooldown for one skill slot and also resets the shared group cooldown held in
    /// GameManager. It returns false without changing anything when there is no cooldown array or
    /// the index is past its end; otherwise it always writes the slot and returns true.
    /// </summary>
    private bool startCoolTime(Skill skill, int skillIndex)
    {
        if(skillRemainTimes == null)
        {
            return false;
        }

        if(skillIndex >= skillRemainTimes.Length)
        {
            return false;
        }

        // Only the Troops, Enemy and PvpParty groups have a shared timer; any other group leaves
        // GameManager untouched. A group timer is only restarted when its configured length is
        // above zero.
        switch(getGlobalCool())
        {
        case GlobalCool.Troops:
            {
                if(GameManager.GLOBAL_GlobalCoolTimeSec > 0.0f) {
                    GameManager.instance.globalCoolRemainTime = GameManager.GLOBAL_GlobalCoolTimeSec;
                }
            }   break;

        case GlobalCool.Enemy:
            {
                if(GameManager.GLOBAL_GlobalCoolTimeSecForMob > 0.0f) {
                    GameManager.instance.globalCoolRemainTimeForMobs = GameManager.GLOBAL_GlobalCoolTimeSecForMob;
                }
            }   break;

        case GlobalCool.PvpParty:
            {
                if(GameManager.GLOBAL_GlobalCoolTimeSecForPvpParty > 0.0f) {
                    GameManager.instance.globalCoolRemainTimeForPvpParty = GameManager.GLOBAL_GlobalCoolTimeSecForPvpParty;
                }
            } break;
        }

        // A zero result is swapped for ms_fMinCoolTime, so the slot never receives 0, the value
        // clearSkillCoolRemainTime uses for a cleared slot.
        float cool = CoolTime(skill.coolTime);
        if(cool == 0.0f) {
            cool = ms_fMinCoolTime; // 제대로 알면서 설계한건 아니라서 이런 허접한 방식으로 처리 함.
        }

        // Halving comes after the minimum is applied, so a boss's zero-cooldown skill gets half of
        // ms_fMinCoolTime. Example: if CoolTime gives 8 seconds, a boss in the Enemy group stores
        // 4.
        if (getGlobalCool() == GlobalCool.Enemy && isBoss)
            cool *= 0.5f; // 보스 노티 쿨타임은 일반 몬스터 쿨타임의 50%가 적용
        

        // The slot is overwritten, not added to, so restarting a skill that is still cooling
        // resets it to the full value.
        skillRemainTimes[skillIndex] = cool;

        return true;
    }


    /// <summary>
    /// Zeroes every per-skill slot and does nothing when the array is null; the team-wide timers in
    /// GameManager are left as they are.
    /// </summary>
    public void clearSkillCoolRemainTime()
    {
        if(skillRemainTimes != null)
        {
            for(int i = 0; i < skillRemainTimes.Length; ++i) {
                skillRemainTimes[i] = 0.0f;
            }
        }
    }
    
    /// <summary>
    /// Same per-skill cooldown as startCoolTime, including the minimum and the boss halving, but it
    /// never touches the GameManager group timers. ProcessSkill uses it for bosses that are not on
    /// the player's team.
    /// </summary>
    private bool startCoolTimeNotGlobalCool(Skill skill, int skillIndex)
    {
        if(skillRemainTimes == null)
        {
            return false;
        }

        if(skillIndex >= skillRemainTimes.Length)
        {
            return false;
        }

        // The group is still read here because it decides whether the boss halving applies.
        GlobalCool globalcool = getGlobalCool();

        float cool = CoolTime(skill.coolTime);
        if(cool == 0.0f) {
            cool = ms_fMinCoolTime; // 제대로 알면서 설계한건 아니라서 이런 허접한 방식으로 처리 함.
        }

        if (globalcool == GlobalCool.Enemy && isBoss)
            cool *= 0.5f; // 보스 노티 쿨타임은 일반 몬스터 쿨타임의 50%가 적용
        

        skillRemainTimes[skillIndex] = cool;
        
        return true;
    }

    /// <summary>
    /// Shows the skill banner on the game panel, but only for entities in the Troops group or for
    /// the player, and only when the panel exists. With no skill passed in, the one from
    /// currSkillData is used.
    /// </summary>
    public void ShowSkillUsingUI(Skill skill = null)
    {
        Debug.LogWarning("ShowSkillUsingUI getGlobalCool() : " + getGlobalCool());

        if((getGlobalCool() == GlobalCool.Troops) || GetIsPlayer())
        {
            Debug.LogWarning("ShowSkillUsingUI m_gamePanel != null : " + (GameManager.instance.m_gamePanel != null));

            if(GameManager.instance.m_gamePanel != null)
            {
                if(skill == null)
                    skill = currSkillData.skill;

                Debug.LogWarning("ShowSkillUsingUI skill != null : " + (skill != null));
                
                if(skill != null)
                {
                    Debug.LogWarning("call GameManager.instance.m_gamePanel.ShowUseSkill");

                    string strPrefabs = string.Empty;
                    
                    // The player passes heroPrefabs; any other entity passes its NPC's first
                    // prefab string.
                    if(GetIsPlayer())
                    {
                        strPrefabs = heroPrefabs;
                    }
                    else
                    {
                        // The last two characters are cut off, so a 12-character prefab string is
                        // passed on as its first 10 characters.
                        strPrefabs = m_NpcData.GetPrefabs(0).Substring(0, m_NpcData.GetPrefabs(0).Length - 2);
                    }

                    GameManager.instance.m_gamePanel.ShowUseSkill(skill, strPrefabs);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether a magic-class entity should flee after a skill, with the checks running in
    /// this order. Not is returned for non-magic entities, for the controlled entity, and for a
    /// hero when auto play is off. NeedRange is returned when the target is far enough away. Only
    /// when every check passes does the entity switch to RunawayAttack and return Success. The
    /// caller must make sure target is not null.
    /// </summary>
    eRunaway CheckRunawayAttack()
    {
        if (GetClassType() != ClassType.Magic)
            return eRunaway.Not;    // 마법캐릭터 아니다.
        if (this == GameManager.instance.GetControlTarget())
            return eRunaway.Not;    // 컨트롤 대상이면 체크 안함.
        if (GetIsHero() && !GameManager.instance.useAutoPlay)
            return eRunaway.Not;    // 주인공 캐릭터인데, 오토모드 아니면 체크 안함.
        // Squared distances are compared to avoid a square root. With m_fLimitRunwaryLengthSqr at
        // 16, a target at distance 4 or more (sqrMagnitude 16 or more) returns NeedRange and no
        // state change happens.
        if ((target.transform.position - this.transform.position).sqrMagnitude >= m_fLimitRunwaryLengthSqr)
            return eRunaway.NeedRange;    // 공격대상과 멀어서 도망갈일 음슴.
        if (team == global::Team.B && GameManager.instance.allDieNearBattleEnemyEntity())
            return eRunaway.Not;    // 범위 내에 적이 죽었으면 체크 안함.(어그로 만들지 않기 위해서.(좀... 저급한 방법이지만. ㅎ))

        // The state change happens inside this check, so a Success result means the caller has
        // nothing left to do.
        ChangeState(State.RunawayAttack);

        return eRunaway.Success;
    }

    /// <summary>
    /// Coroutine for one cast of the skill at currentSkillIndex. It first checks the target,
    /// usability and range, falling back to Idle, Attack or Approach. It then commits the cast
    /// (mana, counters, cooldown, banner, facing, events). Skills without an animation fire at
    /// once; otherwise it waits for focus or pause to end, plays the animation on game time, and
    /// afterwards may flee, move, or wait skillDelay before returning to Attack.
    /// </summary>
    IEnumerator ProcessSkill()
    {
        SkillData skillData = skillDatas[currentSkillIndex];

        // ValidSkillFirstTarget is only consulted when there is no target; an existing target
        // skips it.
        if (target == null && false == ValidSkillFirstTarget(skillData.skill, targetFindRange))
        {
            ChangeState(State.Idle);
            yield break;
        }

        // Self skills skip both the usability and the range check.
        if (skillData.skill.selfSkill == false)
        {
            if (CanUseSkill(currentSkillIndex, false, true) == false)
            {
                ChangeState(State.Attack);
                yield break;
            }

            if (IsInSkillRange(target, currentSkillIndex) == false)
            {
                ChangeState(State.Approach);
                yield break;
            }
        }

        // From here on the entity is marked as firing a skill. Both exits below, the no-animation
        // one and the end of the animation, reset this mark to null.
        GameManager.instance.skillFiringEntity = this;

        currSkillData = skillData;
        // Mana is spent once per cast, before the animation check, so the instant no-animation
        // path also pays it.
        mp -= skillData.skill.manaCost;

        if(team == global::Team.B)
        {
            Debug.LogWarning("몹 스킬발동 " + DateTime.Now + ", " + this.NameDebug + ", " + skillData.skill.Name);
        }
        
        // Only ActiveFire and ActiveToggle casts are counted in the battle summary.
        switch(skillData.skill.skillType)
        {
        case SkillType.ActiveFire:
        case SkillType.ActiveToggle:
            GameManager.instance.battleSummary.addSkillFireCount(this, 1);
            break;
        }

        // Only ActiveFire skills start a cooldown here. Entities on the player's team and non-boss
        // opponents use startCoolTime, which also restarts the group timer. Opposing bosses use
        // startCoolTimeNotGlobalCool, so their cast does not lock the rest of their group.
        if (skillData.skill.skillType == SkillType.ActiveFire)
        {
            if (GameManager.instance.player.team == this.team)
            {
                this.startCoolTime(skillData.skill, this.currentSkillIndex);
            }
            else if (GameManager.instance.player.team != this.team && this.isBoss)
            {
                this.startCoolTimeNotGlobalCool(skillData.skill, this.currentSkillIndex);
            }
            else
            {
                this.startCoolTime(skillData.skill, this.currentSkillIndex);
            }
            
            ShowSkillUsingUI(skillData.skill);
        }
        
        // The entity turns to face the target only for a non-self skill aimed at another entity,
        // and only when pauseAnimationName is empty.
        if ((target != this) && (skillData.skill.selfSkill == false) && (pauseAnimationName.Length <= 0))
        {
            transform.forward = (target.transform.position - transform.position).normalized;
        }

        //-- 이벤트
        UpdateSkillCondition(SkillConditionType.FiredActiveSkill, false);
        // When the reserved next skill is the one now being cast, this entity's reservation is
        // cleared.
        if( NextSkillIndex == currentSkillIndex )
        {
            GameManager.instance.reserveSkillManager.ClearReservation(this);
        }

        // 애니매이션 없는 스킬 (순간이동)
        if( !skillData.skill.playAnimation || string.IsNullOrEmpty(skillData.animationName) || CheckAnimation(skillData.animationName) == false )
        {
            // Instant path: the effect is applied right away with a null second argument, then the
            // entity returns to Attack. There is no focus shot, no indicator, no skillDelay, and
            // currentSkillIndex is not reset.
            DoSkillEffectToTarget(skillData.skill, null); // animation error
            GameManager.instance.skillFiringEntity = null;
            ChangeState(State.Attack, true);
            yield break;
        }

        // 포커싱 스킬 연출.
        if(SkillFocusManager.instance != null)
        {
            // The focus shot is only requested for entities on the player's team that are still in
            // the Skill state.
            if(GameManager.instance.player.team == this.team && state == State.Skill)
            {
                SkillFocusManager.instance.OnFocus(gameObject);
            }
        }
        
        // A targeting indicator is shown only for ActiveFire skills without projectiles; the
        // indicator component is added the first time it is needed.
        if(currSkillData.skill.projectiles == null ||
            currSkillData.skill.projectiles.Length <= 0)
        {
            if(currSkillData.skill.skillType == SkillType.ActiveFire)
            {
                EntityIndicatorManager indicatorMgr = gameObject.GetComponent<EntityIndicatorManager>();

               if (indicatorMgr == null)
               {
                    indicatorMgr = gameObject.AddComponent<EntityIndicatorManager>();
               }
               
               indicatorMgr.CreateTargetingIndicator();
            }
        }

        skillTargetingList.Clear();
        
        // Waits while another object holds the skill focus or the game is paused. This entity's
        // own focus does not block it, so the focused caster keeps playing.
        while((SkillFocusManager.IsFocusing() && SkillFocusManager.IsFocusObject(this.gameObject) == false) || GameManager.isPauseGame)
        {
            yield return null;
        }

        // isFinishSkillState stays false for the whole animation and becomes true once the
        // countdown below ends.
        isFinishSkillState = false;
        ApplyAttackSpeed(State.Skill);

        PlayAnimation(skillData.animationName);
        // A missing or zero-length clip is treated as one second, so the countdown always runs.
        float animationLength = GetAnimationLength(skillData.animationName);
        if (animationLength <= 0)
            animationLength = 1;

        // The timer yields first and only counts down on frames that are neither paused nor
        // focused on another object. Example: a 1.2-second clip with a 0.5-second pause in the
        // middle takes about 1.7 seconds of real time.
        while (animationLength > 0)
        {
            yield return null;

            if((SkillFocusManager.IsFocusing() && SkillFocusManager.IsFocusObject(this.gameObject) == false) || GameManager.isPauseGame)
            {
                // 포커싱의 경우엔 시간을 스탑한다.
            }
            else
            {
                animationLength -= Time.deltaTime;
            }
        }

        isFinishSkillState = true;
        GameManager.instance.skillFiringEntity = null;

        // After the animation, a non-self skill whose target still exists and is an enemy may turn
        // into a flee. On Success the coroutine ends, because CheckRunawayAttack has already
        // changed the state.
        if( transform != null && skillData.skill.selfSkill == false )
        {
            if( target != null && target.transform != null )
            // npc 의 몹 공격시 타겟이 null 이 되는 일이 발생함.
            {
                if(IsEnemy(target))
                {
                    if(CheckRunawayAttack() == eRunaway.Success)
                        yield break;
                }
            }
        }

        // A pending move request wins over the rest of the wind-down. The request flag is
        // consumed, ForcedChangeState is passed on and then reset, and skillDelay and the passive
        // and toggle checks are skipped.
        if (m_bSkilltoMove)
        {
            m_bSkilltoMove = false;
            ChangeState(State.Move, true, ForcedChangeState);
            ForcedChangeState = false;
            yield break;
        }

        PlayAnimation(idleAnimationName);

        // skillDelay is waited out with WaitForSeconds, which runs on Unity's scaled time and does
        // not check the focus or pause flags the way the animation timer does.
        yield return new WaitForSeconds(skillData.skill.skillDelay);
        // Within this coroutine, the index is only reset to -1 on the path that reaches this line.
        currentSkillIndex = -1;

        // Passive skills that trigger on a fired skill are handled first. If the toggle check
        // returns true, the coroutine ends without going back to Attack.
        PassSkillConditionPassiveFire();

        // 토글 스킬이 있으면 한판 더.
        if (PassSkillConditionActiveToggle())
            yield break;

        ChangeState(State.Attack, true);
    }

    /// <summary>
    /// Drops the current skill index only when no next skill is queued (-1) or when the queued one
    /// is the same skill.
    /// </summary>
    public void ClearCurrentSkillIndex()
    {
        if( nextSkillIndex == -1 || nextSkillIndex == currentSkillIndex )
        {
            currentSkillIndex = -1;
        }
    }

    /// <summary>
    /// Plays the skill cut-in camera event for the hero under direct control, when the skill's
    /// first effect of its first target is physical or magical damage and the cut-in option is 1.
    /// The skill must have at least one target with at least one effect info, since index 0 is
    /// read. The name popup is only spawned when the camera event reports that it played, and it
    /// receives the skill name through SendMessage.
    /// </summary>
    void checkCameraEvent(Skill skill)
    {
        if (this == GameManager.instance.GetControlTarget() && GetIsHero())
        {
            if (skill.targets[0].effect.infos[0].type == EffectType.PhysicalDamage || skill.targets[0].effect.infos[0].type == EffectType.MagicalDamage)
            {
                string strskill = "Skillevent_KNT";
                if(RecvGlobalValue.g_iOptionSkillCutIn == 1)
                {
                    if(PlayCameraEvent(strskill))
                    {
                        GameObject go = Instantiate(skillNamePrefab) as GameObject;
                        if (go != null)
                        {
                            go.SendMessage("SetName", skill.Name, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flee movement: picks a random point 2 to 10 units away on the XZ plane, walks there with the
    /// NavMeshAgent, and goes to Idle once it arrives or stops making progress.
    /// </summary>
    IEnumerator ProcessRunawayAttack()
    {
        ApplyMoveSpeed(State.RunawayAttack);

        PlayAnimation(approachAnimationName);

        Vector3 start =this.transform.position;
        Vector3 destination = start;

        // Random.Range with int bounds returns a whole degree from 0 to 359, which is then turned
        // into radians.
        float fWanderAngle = UnityEngine.Random.Range(0, 360) * Mathf.PI / 180.0f;
        float fWanderCos = Mathf.Cos(fWanderAngle);
        float fWanderSin = Mathf.Sin(fWanderAngle);

        float fRealRange = UnityEngine.Random.Range(2.0f, 10.0f);

        // 정상 도망
        destination.x += -fWanderSin * fRealRange;
        destination.z += fWanderCos * fRealRange;
       
        agent.SetDestination(destination);
        
        // An entity with no leader, or one that leads itself, must get within 0.1 units; a
        // follower stops at 1.5.
        float stopDistance = (leader == null || leader == this) ? 0.1f : 1.5f;
        // Distances are rounded to 0.01 so tiny jitter does not count as progress. For example,
        // 3.456 becomes 3.46.
        float fPreDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;
        float fDelayTime = 0.0f;

        // The loop keeps going while a path is still being computed, even if remainingDistance is
        // already small.
        while (agent.pathPending || agent.remainingDistance > stopDistance)
        {
            float newDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;

            // The agent reports an infinite remaining distance while it has no path yet, so
            // infinity never counts as stalled. If the rounded distance stays the same for more
            // than 0.5 seconds of frames, the walk is abandoned.
            if(fPreDis == newDis && float.IsInfinity(newDis) == false)
            {
                fDelayTime += Time.deltaTime;

                if(fDelayTime > 0.5f) {
                    break;
                }
            }
            else
            {
                fPreDis = newDis;
                fDelayTime = 0.0f;
            }
            
            yield return null;
        }


        ChangeState(State.Idle);
    }

    /// <summary>
    /// Same walk-and-stall logic as ProcessRunawayAttack, but the destination is 2 to 10 units
    /// straight to the entity's right.
    /// </summary>
    IEnumerator ProcessTurnArround()
    {
        ApplyMoveSpeed(State.TurnArround);

        PlayAnimation(approachAnimationName);
        
        float fRealRange = UnityEngine.Random.Range(2.0f, 10.0f);
        Vector3 destination = transform.position + transform.right * fRealRange;
        
        agent.SetDestination(destination);

        float stopDistance = (leader == null || leader == this) ? 0.1f : 1.5f;
        float fPreDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;
        float fDelayTime = 0.0f;

        while (agent.pathPending || agent.remainingDistance > stopDistance)
        {
            float newDis = Mathf.Round(agent.remainingDistance / 0.01f) * 0.01f;

            if(fPreDis == newDis && float.IsInfinity(newDis) == false)
            {
                fDelayTime += Time.deltaTime;

                if(fDelayTime > 0.5f) {
                    break;
                }
            }
            else
            {
                fPreDis = newDis;
                fDelayTime = 0.0f;
            }
            
            yield return null;
        }


        ChangeState(State.Idle);
    }

    /// <summary>
    /// Clears what a dead entity carries: its skill reservation (only when GameManager exists),
    /// duration effects, the team mark, all cooldown slots, toggle skills, the casting effect and
    /// the list of effects it has. The result of the toggle call is ignored.
    /// </summary>
    void clearAllStatus()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.reserveSkillManager.ClearReservation(this);
        }

        AllClearDurationEffect();
        ActiveTeamMark(false);
        
        this.clearSkillCoolRemainTime();    // 스킬 쿨타임 초기화.
        PassSkillConditionActiveToggle();
        ClearSkillCastingEffect();
        ClearHasEffectList();
    }

    /// <summary>
    /// Death coroutine. The order matters: status is cleared first, then kill bookkeeping,
    /// control-target handoff, knockback and chain death, then the slow-motion decision before the
    /// death animation plays. The agent and collider are switched off only after the animation.
    /// Game time is restored and the clear check runs next, and finally a non-hero either sinks
    /// away or stays as a corpse.
    /// </summary>
    IEnumerator ProcessDie()
    {
        clearAllStatus();

        // 상자 일경우, 죽은 상자 목록에 등록.
        if(m_bChest && GameManager.instance != null)
            GameManager.instance.m_LastDeadGoldBox = this;
        
        // 퀘스트
        if (__bHero)
            ActionManager.kInst.Play(eGameEventAction.Action_Killed, (int)team);

        // These counters are only raised for entities that are not on team B. The kill count skips
        // heroes, and a boss also records its TableID.
        if (team != global::Team.B)
        {
            if (!__bHero)
                ++GameManager.instance.m_iKillEnemyCount;

            if (isBoss)
            {
                ++GameManager.instance.m_iKillBossCount; 
                GameManager.instance.m_iKillBossTableID = TableID; 
            }
        }

		// The control target is moved before myTroopsAsDie, which calls Die on the rest of the
		// team.
		updateControlTarget();

        computeKnockbackTime();

        myTroopsAsDie();

        if (isBoss)
        {
            GameManager.instance.boss = null;
        }

        // The slow-down starts before the death animation so the animation plays slowed; the
        // returned flag tells the code further down to restore the speed.
        bool bSlowDying = changeTimeScaleForSlowDying();

        PlayAnimation(dieAnimationName);
        float animationLength = GetAnimationLength(dieAnimationName);
        if (animationLength <= 0)
            animationLength = 1;

        while (animationLength > 0)
        {
            yield return null;

            // Unlike ProcessSkill, any focus pauses this countdown, including focus on this
            // entity.
            if(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                // 포커싱의 경우엔 시간을 스탑한다.
            }
            else
            {
                animationLength -= Time.deltaTime;
            }
        }

        // The body stays on the NavMesh and keeps its collider until the animation has finished.
        agent.enabled = false;

        if (model != null && model.collider != null)
            model.collider.enabled = false;

        // m_bDieAnimationEnd stays true until ProcessRevival or ProcessRespawn clears it.
        m_bDieAnimationEnd = true;


        if (bSlowDying)
        {
            // Tweens back to the unhalved GetGameTimeSpeed() value, where
            // changeTimeScaleForSlowDying tweened to half of it.
            StartCoroutine(SkillFocusManager.TweenGameSpeed(0.3f, GameManager.instance.GameTimeSpeed, GameManager.instance.GetGameTimeSpeed()));
        }

        if (soulEffect != null)
        {
            createSoulEffect();
        }

        // Only the Dungeon branch of setClearGame returns a positive wait, so only there does the
        // death sequence pause before its last step.
        float waitTime = setClearGame();
        
        if(0.0f < waitTime)
        {
            yield return new WaitForSeconds(waitTime);
        }
        
        // Heroes get neither the sinking nor the Corpse state here.
        if (!GetIsHero())
        {
            if(team == global::Team.B && GameManager.g_eGameMode == eGAMEMODE.Dungeon)
            {
                if(IsInGameExtraType())
                {
                    state = State.Extinction;
                    // Sinks at 0.5 units per second of scaled time until below y = -5, so a body
                    // at y = 0 takes about 10 seconds. The shadow moves down with it, fDestroyTime
                    // tracks the time, and pause and focus are not checked.
                    while (transform.position.y > -5.0f)
                    {
                        fDestroyTime += Time.deltaTime;
                        float x = transform.position.x;
                        float y = transform.position.y - (Time.deltaTime * 0.5f);
                        float z = transform.position.z;
                        transform.position = new Vector3(x, y, z);

                        if (shadow != null) // 그림자가 있을경우에
                        {
                            x = shadow.transform.position.x;
                            y = shadow.transform.position.y - (Time.deltaTime * 0.5f);
                            z = shadow.transform.position.z;
                            shadow.transform.position = new Vector3(x, y, z);
                        }

                        yield return null;
                    }

                    ReserveDestroy();
                }
                else
                {
                    state = State.Corpse;
                }
            }
            else
            {
                state = State.Corpse;
            }
        }
    }

    /// <summary>
    /// Fear behaviour: the target is cleared, and while Horror is set the entity wanders aimlessly.
    /// It waits out focus or pause, turns by a random 0 to 359 degrees about every half second, and
    /// sets a destination a tenth of a second of travel ahead. It returns to Idle when Horror ends
    /// or the dungeon is cleared.
    /// </summary>
    IEnumerator ProcessHorror()
    {
        ApplyMoveSpeed(State.Move);
        PlayAnimation(moveAnimationName);

        SetTarget(null);

        yield return null;

        float rotateTime = 0.0f;

        while (Horror)
        {
            while (SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            if (rotateTime <= 0.0f)
            {
                float addAngle = UnityEngine.Random.Range(0, 360);

                Vector3 angles = transform.eulerAngles;
                angles.y += addAngle;
                transform.eulerAngles = angles;
                rotateTime = 0.5f;
            }

            // The destination is agent.speed × 0.1 units ahead; at speed 3 that is 0.3 units,
            // about what the 0.1-second wait lets it cover.
            agent.destination = transform.position + (transform.forward * (agent.speed * 0.1f));
            yield return new WaitForSeconds(0.1f);
            rotateTime -= 0.1f;

            // The bool cast uses UnityEngine.Object's conversion, which is false for a null or
            // destroyed GameManager, so the clear check is skipped in that case.
            if ((bool) GameManager.instance)
            {
                if (GameManager.instance.m_bIsDungeonClear)
                    break;
            }
            
        }

        ChangeState(State.Idle);
    }

    /// <summary>
    /// Hands off control when this entity dies. In continue-until-all-die Dungeon or Wave play it
    /// only passes control to the hero and troops and returns. Otherwise, if this was the
    /// controlled entity, control is cleared outside GPVP. In GPVP it goes to the living player, or
    /// else to the first living friend that is not a dynamic NPC; if there is none, it stays
    /// unchanged.
    /// </summary>
    void updateControlTarget()
    {
        if (GameFramework.Instance.isContinueUntilAllDie && (GameManager.g_eGameMode == eGAMEMODE.Dungeon || GameManager.g_eGameMode == eGAMEMODE.Wave))
        {
            if (this == GameManager.instance.GetControlTarget())
            {
                GameManager.instance.ChangeControlTargetFromHeroAndTroops(this);
            }
            return;
        }

        if (this == GameManager.instance.GetControlTarget())
        {
            if (GameManager.g_eGameMode != eGAMEMODE.GPVP)
            {
                GameManager.instance.ChangeControlTarget(null);
            }
            else
            {
                if (this != GameManager.instance.player && GameManager.instance.player.IsAlive)
                {
                    GameManager.instance.ChangeControlTarget(GameManager.instance.player);
                }
                else
                {
                    foreach (Entity troop in m_friends)
                    {
                        if (troop.IsAlive == true && troop.GetIsDynamicNpc() == false) // add dynamic npc
                        {
                            GameManager.instance.ChangeControlTarget(troop);
                            break;
                        }
                    }
                }
            }
        }

        // This runs after the handoff above, so outside GPVP a dead player who was cleared at the
        // step above becomes the control target again here.
        if (this == GameManager.instance.player)
        {
            if (GameManager.instance.player.IsAlive == false)
            {
                GameManager.instance.ChangeControlTarget(GameManager.instance.player);
            }
        }
    }

    /// <summary>
    /// Sets how long the death knockback lasts: 0 for chests, towers and intro portals or circles,
    /// and 0.5 seconds for everything else. A chest also records its death for its area and files
    /// its TableID as a reward, depending on who killed it.
    /// </summary>
    void computeKnockbackTime()
    {
        if (m_npcExtraType == NPCExtraType.Chest)
        {
            // Only areas 0 to 3 are flagged; any other area just skips the flag.
            if(m_iArea >= 0 && m_iArea <= 3)
                GameManager.ms_abChestDead[m_iArea] = true;
            
            KnockbackTime = 0.0f;
            if (killer != null)
            {
                // A kill by the player goes to the player's reward list; a kill by another member
                // of the player's team goes to the NPC list. Kills by other teams add nothing.
                if (killer == GameManager.instance.player)
                {
                    GameManager.instance.playerGoldRewardList.Add(TableID);
                }
                else if(killer.team == GameManager.instance.player.team)
                {
                    GameManager.instance.npcGoldRewardList.Add(TableID);
                }
            }
        }
        else if(m_npcExtraType == NPCExtraType.Tower)
        {
            KnockbackTime = 0.0f;
        }
        else if(m_npcExtraType == NPCExtraType.IntroPortal || m_npcExtraType == NPCExtraType.IntroCircle )
        {
            KnockbackTime = 0.0f;
        }
        else
        {
            KnockbackTime = 0.5f;
        }
    }

    // 한마리 죽으면 다 죽기 모드.
    void myTroopsAsDie()
    {
        // Chain death: a boss always takes its whole team down with it. Continue-until-all-die
        // mode never does. In Dungeon, PVP, Wave and NweGPVP a hero or enemy hero does; in every
        // other mode nothing happens. Each living entity on the same team is then killed with the
        // same killer.
        bool bAllDie = false;
        if (true == isBoss)
            bAllDie = true;
        else if (GameFramework.Instance.isContinueUntilAllDie)
            bAllDie = false;
        else if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
        {
            if (GetIsHero() || GetEnemyHero())
                bAllDie = true;
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.PVP)
        {
            if (GetIsHero() || GetEnemyHero())
                bAllDie = true;
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.Wave)
        {
            if (GetIsHero() || GetEnemyHero())
                bAllDie = true;
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            if (GetIsHero() || GetEnemyHero())
                bAllDie = true;
        }

        if( bAllDie )
        {
            List<Entity> ents = GameManager.instance.FindEntities();
            foreach (Entity e in ents)
            {
                if (e.IsAlive && e.team == team)
                {
                    e.Die(killer);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether this death slows the game, starts that slow-down, and returns the decision.
    /// GPVP and continue-until-all-die Wave never slow. NweGPVP slows once team B or team C has
    /// nobody alive. Other modes add up reasons: a clear trigger, a boss, a hero (in Dungeon only
    /// when not in continue mode), or an enemy hero in PVP.
    /// </summary>
    bool changeTimeScaleForSlowDying()
    {
        // add gpvp.
        if (GameManager.g_eGameMode == eGAMEMODE.GPVP)
            return false;

        // add 클리어 했을때만 타임스케쿨 변경
        if (GameManager.g_eGameMode == eGAMEMODE.Wave && GameFramework.Instance.isContinueUntilAllDie)
            return false;

        bool bChangeGameSpeed = false;

        if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            if (GameManager.instance.GetTeamAliveCount(global::Team.B) == 0)
                bChangeGameSpeed = true;
            else if (GameManager.instance.GetTeamAliveCount(global::Team.C) == 0)
                bChangeGameSpeed = true;
        }
        else
        {
            // 클리어 연출
            if (bTriggerClearGame)
                bChangeGameSpeed = true;

            // 보스일때
            if (isBoss)
                bChangeGameSpeed = true;

            // 플레이어일때
            if (GetIsHero())
            {
                if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
                {
                    if (!GameFramework.Instance.isContinueUntilAllDie)
                        bChangeGameSpeed = true;
                }
                else
                    bChangeGameSpeed = true;
            }

            // 적 주인공일때
            if (GetEnemyHero() && GameManager.g_eGameMode == eGAMEMODE.PVP)
                bChangeGameSpeed = true;

            // pvp 일때
            if (GameManager.g_eGameMode == eGAMEMODE.PVP && GameFramework.Instance.isContinueUntilAllDie)
            {
                // In continue-mode PVP this check replaces every earlier reason. For example, a
                // boss dying while both teams still have living members gives false.
                if (GameManager.instance.GetTeamAliveCount(global::Team.B) == 0)
                    bChangeGameSpeed = true;
                else if (GameManager.instance.GetTeamAliveCount(global::Team.C) == 0)
                    bChangeGameSpeed = true;
                
                else bChangeGameSpeed = false;
            }
        }

        if (bChangeGameSpeed)
        {
            // In Intro the game speed is left alone and only the player's death clip is halved,
            // when that clip exists. The function still returns true, so ProcessDie later tweens
            // the game speed to its full value.
            if (GameManager.g_eGameMode == eGAMEMODE.Intro)
            {
                if (GetIsPlayer())
                {
                    AnimationClip clip = model.animation.GetClip(dieAnimationName);
                    if (clip != null)
                    {
                        model.animation[dieAnimationName].speed = 0.5f;
                    }
                }
            }
            else
            {
                // Tweens over 0.3 seconds from the current GameTimeSpeed to half of
                // GetGameTimeSpeed().
                StartCoroutine(SkillFocusManager.TweenGameSpeed(0.3f, GameManager.instance.GameTimeSpeed, GameManager.instance.GetGameTimeSpeed() * 0.5f));
            }
        }

        return bChangeGameSpeed;
    }

    /// <summary>
    /// Spawns the soul effect at the hit point, or at the entity's position when there is none, and
    /// passes it the killer and this entity's rewardPoint.
    /// </summary>
    void createSoulEffect()
    {
        Vector3 pos = hitTransform != null ? hitTransform.position : transform.position;
        Transform trans = ObjectManager.instance.CreateInstance(soulEffect, pos, Quaternion.identity);

        if(trans != null)
        {
            SoulEffect effect = trans.GetComponent<SoulEffect>();
			if(effect != null)
            {
                effect.target = killer;
                effect.rewardPoint = rewardPoint;
            }
        }
    }

    /// <summary>
    /// Spawns a heal effect from this entity toward healTarget. It uses this entity's own
    /// transferHealEffectInst when set and GameManager's default otherwise, and hands the spawned
    /// effect the healer, target and amount.
    /// </summary>
    void createTransferHealEffect(Entity healTarget, int recoverHp)
    {
        Vector3 pos = hitTransform != null ? hitTransform.position : transform.position;
        Transform resource = GameManager.instance.transferHealEffect;
        if(transferHealEffectInst != null)
        {
            resource = transferHealEffectInst;
        }

        Transform trans = ObjectManager.instance.CreateInstance(resource, pos, Quaternion.identity);
        if(trans != null)
        {
            TransferHealEffect effect = trans.GetComponent<TransferHealEffect>();
			if(effect != null)
            {
                effect.healer = this;
                effect.target = healTarget;
                effect.recoverHp = recoverHp;
            }
        }
    }

    /// <summary>
    /// Public entry to the same check; it also triggers the match-end calls, not just a query.
    /// </summary>
    public float checkClearGame()
    {
        return setClearGame();
    }
    /// <summary>
    /// Runs the end-of-match rules for the current mode and returns how long ProcessDie should
    /// wait. Only the Dungeon branch returns anything other than 0, and then it is
    /// fTriggerClearGameWait. PVP, NweGPVP and Wave end the match through their own calls with no
    /// wait here, and GPVP respawns anything that is not a tower.
    /// </summary>
    float setClearGame()
    {
        float returnWaitTime = 0.0f;
        switch (GameManager.g_eGameMode)
        {
            case eGAMEMODE.Dungeon:
                {
                    // A trigger entity clears the dungeon as a win unless time has already run
                    // out; a timed-out trigger falls through to the loss checks.
                    if (bTriggerClearGame && GameManager.instance.m_isTimeOver == false)
                    {
                        GameManager.instance.ClearGame(true, fTriggerClearGameWait);
                        returnWaitTime = fTriggerClearGameWait;
                    }
                    else
                    {
                        if (GameFramework.Instance.isContinueUntilAllDie)
                        {
                            if (GameManager.instance.player.team == this.team)
                            {
                                Entity Winner = null;
                                // With one member of the player's side left alive the camera is
                                // locked on that winner, otherwise the lock is cleared; with none
                                // left the dungeon ends as a loss.
                                int iCount = GameManager.instance.GetAliveCountHeroAndTroops(ref Winner);

                                // 혼자 남았을 땐 줌인 시킨다.
                                TargetAttachCamera.kInst.ForcedLookAtTypeTarget = iCount == 1 ? Winner.gameObject : null;

                                if (iCount == 0)
                                {
                                    GameManager.instance.ClearGame(false, fTriggerClearGameWait);
                                    returnWaitTime = fTriggerClearGameWait;
                                }
                            }
                        }
                        else if (GetIsHero())
                        {
                            GameManager.instance.ClearGame(false, fTriggerClearGameWait);
                            returnWaitTime = fTriggerClearGameWait;
                        }
                    }
                }
                break;

            case eGAMEMODE.PVP:
                {
                    // In continue mode the match ends when team B (loss) or team C (win) has
                    // nobody alive. Otherwise it ends when a hero dies (loss) or an enemy hero
                    // dies (win). Each case passes a 2-second delay.
                    if (GameFramework.Instance.isContinueUntilAllDie)
                    {
                        if (GameManager.instance.GetTeamAliveCount(global::Team.B) == 0)
                        {
                            GameManager.instance.ClearPVP(false, 2.0f);
                        }
                        else if (GameManager.instance.GetTeamAliveCount(global::Team.C) == 0)
                        {
                            GameManager.instance.ClearPVP(true, 2.0f);
                        }
                    }
                    else
                    {
                        if (GetIsHero())
                        {
                            GameManager.instance.ClearPVP(false, 2.0f);
                        }
                        else if (GetEnemyHero())
                        {
                            GameManager.instance.ClearPVP(true, 2.0f);
                        }
                    }
                }
                break;

            case eGAMEMODE.NweGPVP:
                {
                    // 시간 종료가 되었으면 클리어 메시지 보내지 않는다.
                    if (!GameManager.instance.m_isTimeOver)
                    {
                        if (GameManager.instance.GetTeamAliveCount(global::Team.B) == 0)
                        {
                            // The victory flag is set before the clear call; a win also passes the
                            // star count from GetStar(true).
                            RecvGlobalValue.g_bIsVictory = false;
                            GameManager.instance.ClearNewGPVP(false, 0, 2.0f);
                        }
                        else if (GameManager.instance.GetTeamAliveCount(global::Team.C) == 0)
                        {
                            RecvGlobalValue.g_bIsVictory = true;
                            GameManager.instance.ClearNewGPVP(true, GameManager.instance.GetStar(true), 2.0f);
                        }
                    }
                }
                break;

            case eGAMEMODE.GPVP:
                {
                    if (m_npcExtraType != NPCExtraType.Tower)
                    {
                        ChangeState(State.Respawn);
                    }
                }
                break;

            case eGAMEMODE.Wave:
                {
                    // Same last-survivor camera rule as Dungeon; the special mode ends as a loss
                    // when no hero or troop is left, or when the hero dies outside continue mode.
                    if (GameFramework.Instance.isContinueUntilAllDie)
                    {
                        if (GameManager.instance.player.team == this.team)
                        {
                            Entity Winner = null;
                            int iCount = GameManager.instance.GetAliveCountHeroAndTroops(ref Winner);

                            // 혼자 남았을 땐 줌인 시킨다.
                            TargetAttachCamera.kInst.ForcedLookAtTypeTarget = iCount == 1 ? Winner.gameObject : null;

                            if (iCount == 0)
                            {
                                GameManager.instance.ClearSpeicalMode(false);
                            }
                        }
                    }
                    else if (GetIsHero())
                    {
                        GameManager.instance.ClearSpeicalMode(false);
                    }
                }
                break;

            default:
                break;
        }

        return returnWaitTime;
    }

    /// <summary>
    /// Revives the entity in place. It looks for the nearest NavMesh point under its XZ position,
    /// falling back to spawnPosition. It then turns movement and collision back on, cancels
    /// duration effects, restores team mark, formation, hp and mp, and waits out the revival
    /// animation before going to Idle.
    /// </summary>
    IEnumerator ProcessRevival()
    {

        NavMeshHit hit = new NavMeshHit();
        Vector3 checkPosition = new Vector3(transform.position.x, 0, transform.position.z);

        for(int i = 0; i < 5; ++i)
        {
            // The search radius grows as 0, 5, 10, 15, then 20 units, and only the "Default"
            // NavMesh layer is used.
            if(NavMesh.SamplePosition(checkPosition, out hit, 5.0f * i, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
            {
                break;
            }
        }

        Vector3 vWantPos = hit.position;
        // hit.hit is false only when all five searches failed.
        if(hit.hit == false)
        {
            vWantPos = spawnPosition;
        }

        transform.position = vWantPos;

        agent.enabled = true;
        
        if (model != null && model.collider != null)
            model.collider.enabled = true;
        
        lockState = false;

        Dictionary<int, EffectContainer> effectContainerDuration = effectContainerMap[(int)EffectInfo.Kind.Duration];
        foreach (KeyValuePair<int, EffectContainer> pair in effectContainerDuration)
        {
            // Each duration effect is flagged as cancelled before the map is emptied.
            pair.Value.IsCanceled = true;
        }
        
        effectContainerDuration.Clear();

        ActiveTeamMark(true);

        SetPositionByFormation(false);

        // hp and mp are set to a fraction of their maximum and truncated. For example, MaxHP 1001
        // with a rate of 0.25 gives 250.
        hp = (int)(MaxHP * revivalRecoverRate);
        mp = (int)(MaxMP * revivalRecoverRate);

        PlayAnimation(revivalAnimationName);
        float animationLength = GetAnimationLength(revivalAnimationName);
        yield return new WaitForSeconds(animationLength);

        m_bDieAnimationEnd = false;
        ChangeState(State.Idle);
    }

    /// <summary>
    /// Brings the entity back at spawnPosition after a delay: 20 seconds, or 30 for team B. It
    /// restores hp and mp like ProcessRevival, plays the revival animation and FX, grants 5 seconds
    /// of invulnerability in a separate coroutine, and returns to Idle.
    /// </summary>
    IEnumerator ProcessRespawn()
    {
        // npc 죽으면 소환까지 20초, 보스 몹은 본진이 느려짐 30
        float fWantDelayTime = 20.0f;
        if (global::Team.B == team)
        {
            fWantDelayTime += 10.0f;
        }

        yield return new WaitForSeconds(fWantDelayTime);

        agent.enabled = true;
        
        if (model != null && model.collider != null)
            model.collider.enabled = true;        

        transform.position = spawnPosition;

        hp = (int)(MaxHP * revivalRecoverRate);
        mp = (int)(MaxMP * revivalRecoverRate);

        PlayAnimation(revivalAnimationName);
        float animationLength = GetAnimationLength(revivalAnimationName);
        yield return new WaitForSeconds(animationLength);
        DoOnlyFX("FX_CM_LevelUp");

        // 리스폰 되면 5초간 무적.
        StartCoroutine(ProcessUnbeatable(5.0f));

        m_bDieAnimationEnd = false;
        ChangeState(State.Idle); // npc가 알아서 AI 처리.
    }

    /// <summary>
    /// Teleports a living entity back to spawnPosition with the revival animation and FX, without
    /// touching hp or mp, then returns it to Idle.
    /// </summary>
    IEnumerator ProcessReposition()
    {
        agent.enabled = true;
        
        if (model != null && model.collider != null)
            model.collider.enabled = true;        

        transform.position = spawnPosition;

        PlayAnimation(revivalAnimationName);
        float animationLength = GetAnimationLength(revivalAnimationName);
        yield return new WaitForSeconds(animationLength);
        DoOnlyFX("FX_CM_LevelUp");

        ChangeState(State.Idle);

        // A hero then sends each friend that is active, not locked, not dead and not itself into
        // Reposition as well.
        if (GetIsHero())
        {
            int friendCount = m_friends.Count;
            for (int i = 0; i < friendCount; ++i)
            {
                if (m_friends[i].gameObject.activeSelf && false == m_friends[i].lockState && false == m_friends[i].IsDead && this != m_friends[i])
                {
                    m_friends[i].ChangeState(State.Reposition);
                }
            }
        }
    }
}
