/*
 * Runs an entity's skills and its choice of targets. Each skill kind has its own entry point:
 * active-fire casts by entering the Skill state, toggles and passive-fire skills are stored as
 * SkillCondition entries keyed by skill ID, and UpdateSkillCondition feeds events into those
 * entries and then tries to fire them. CanUseSkill is the shared gate for cooldown, mana, status
 * and summon checks. The target searches share m_nearestTargetList, a distance-sorted map that
 * each call clears and refills, and the direction and sector searches narrow its result.
 * ProcessFindTarget is a coroutine loop that picks a target by battle strategy and ends once the
 * entity moves into an attack, approach or skill flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public partial class Entity : MonoBehaviour
{
    /// <summary>
    /// Returns the nearest entry of m_friends whose leader is this entity, or null. fCheckDegree 0
    /// turns the facing check off, and fMinDistance 0 turns the distance limit off. Example:
    /// fCheckDegree 60 and fMinDistance 5 accept a friend 4 units away at 45° from forward, and
    /// reject one at 70° or one 6 units away.
    /// </summary>
    public Entity GetNearestFriend(float fCheckDegree, float fMinDistance)
    {        
        // Squared so it can be compared with sqrMagnitude without taking square roots, for example
        // 5 becomes 25. An input of 0 stays 0, which below means no limit.
        fMinDistance = fMinDistance * fMinDistance;

        // 가장 가까운 친구는 널로 초기화해둔다
        Entity targetEntity = null;
        // -1 means no candidate yet, because real squared distances are never negative.
        float minDistanceSq = -1;
                
        if (m_friends != null)
        {
            for (int i = 0; i < m_friends.Count; ++i)
            {
                Entity check = m_friends[i];

                // Skips destroyed entries, this entity itself, and friends that follow a different
                // leader.
                if (check == null || check == this || check.leader != this)
                    continue;

                Vector3 dirToCheck = check.transform.position - transform.position;
                float distanceSq = dirToCheck.sqrMagnitude;

                if (fCheckDegree != 0)
                {
                    // 현재 유닛을 기준으로 체크하할 방향은 캐릭터를 기준으로 360도 범위중 어떤 곳에 위치하는지
                    Vector3 checkDir = dirToCheck.normalized;
                    // Both vectors are unit length, so the dot product is the cosine of the angle
                    // between the friend's direction and the facing.
                    float dot = Vector3.Dot(checkDir, transform.forward);
                    // At 180 or more the cone covers the whole front half, so only friends behind
                    // (negative dot, more than 90° off forward) are rejected.
                    if (fCheckDegree >= 180)
                    {
                        // '각도 >= 180' 일 경우 Dot '<= 90' 과 같기에 Dot으로 체크한다
                        if (dot < 0)
                            continue;
                    }
                    else
                    {
                        // '각도 < 180'
                        float inAngle = Mathf.Acos(dot);
                        // Acos gives 0..π radians, so the angle is unsigned. fCheckDegree is
                        // therefore the largest angle allowed on either side of forward, not the
                        // full width of the cone.
                        float angle = inAngle * Mathf.Rad2Deg;
                        if (angle >= fCheckDegree)
                            continue;
                    }                    
                }

                // 가장 가까운 유닛을 갱신한다
                if (minDistanceSq == -1 || distanceSq < minDistanceSq)
                {
                    // With a limit set, a nearer friend is only taken if it is also inside the
                    // limit, so minDistanceSq can stay -1 through the whole loop.
                    if (fMinDistance > 0)
                    {
                        // 최소거리보다 내가까이 있을경우에만
                        if (distanceSq < fMinDistance)
                        {
                            minDistanceSq = distanceSq;
                            targetEntity = check;
                        }
                    } 
                    else
                    {
                        // 최소거리가 없을경우에는 그냥 가까운 친구
                        minDistanceSq = distanceSq;
                        targetEntity = check;
                    }                                                         
                }                                
            }
        }

        // Null when m_friends is null or no friend passed the leader, angle and distance filters.
        return targetEntity;
    }

    #region BuildBaseAggroPoint
    /// <summary>
    /// NPCs take their base aggro from their troop class and other entities take it from their
    /// ClassType. A class value with no case here leaves baseAggroPoint unchanged.
    /// </summary>
    void buildBaseAggroPoint()
    {
        if (GetIsNpc())
        {
            switch (GetUniqueData().eTroopClassType)
            {
                case TroopClassType.Attacker: baseAggroPoint = EntityStatusHelper.AggroAttacker; break;
                case TroopClassType.Defender: baseAggroPoint = EntityStatusHelper.AggroDefender; break;
                case TroopClassType.Ranger: baseAggroPoint = EntityStatusHelper.AggroRanger; break;
                case TroopClassType.Wizard: baseAggroPoint = EntityStatusHelper.AggroWizard; break;
                case TroopClassType.Healer: baseAggroPoint = EntityStatusHelper.AggroHealer; break;
            }
        }
        else
        {
            switch (GetClassType())
            {
                case ClassType.Melee: baseAggroPoint = EntityStatusHelper.AggroKnight; break;
                case ClassType.Range: baseAggroPoint = EntityStatusHelper.AggroArcher; break;
                case ClassType.Magic: baseAggroPoint = EntityStatusHelper.AggroMage; break;
            }
        }
    }
    #endregion

    #region Skill
    /// <summary>
    /// Null when no skill data is current.
    /// </summary>
    public Skill GetCurrentSkill()
    {
        if (currSkillData != null)
            return currSkillData.skill;

        return null;
    }    

    /// <summary>
    /// Must be paired with DecHaveProjectile for each projectile, because the count decides when a
    /// reserved-destroy entity may finally be removed.
    /// </summary>
    public void IncHaveProjectile()
    {
        ++haveProjectileCnt;
    }

    public void DecHaveProjectile()
    {
        // The GameObject is removed only once it is marked for reserved destruction and no
        // projectiles remain. An unmatched decrement can drop the count to zero early.
        --haveProjectileCnt;

        // 예약파괴되는 유닛이고 projectile이 모두 소멸된 상태이면 제거한다
        if (isReserveDestroy && haveProjectileCnt <= 0)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// True only when the toggle map holds an entry for the skill at skillIndex and that entry is
    /// enabled. Only negative indices are rejected here, so the index must also be inside
    /// skillDatas.
    /// </summary>
    public bool IsActiveToggleSkillConditonOn(int skillIndex)
    {
        if (conditionSkillMap_activeToggle == null)
            return false;

        if (skillIndex < 0)
            return false;

        SkillData skillData = skillDatas[skillIndex];
        if (skillData == null)
            return false;

        Skill skill = skillData.skill;
        if (skill == null)
            return false;

        SkillCondition skillCondition = null;
        if (!conditionSkillMap_activeToggle.TryGetValue(skill.ID, out skillCondition))
            return false;

        return skillCondition.Enable;
    }
    //------------------------------------------------
    /// <summary>
    /// SkillConditon에 대한 값 체크를 해주는 인자형 함수
    /// </summary>
    private void UpdateSkillCondition(SkillConditionType conditionType, bool checkingPass = true)
    {
        // When time is over, no condition is updated and nothing fires.
        if (GameManager.instance != null && GameManager.instance.m_isTimeOver == true)
        {
            return;
        }

        if (conditionSkillMap_activeToggle != null)
        {
            // The same conditionType goes to every enabled toggle condition and then every enabled
            // passive-fire condition. Disabled entries collect nothing.
            foreach (KeyValuePair<uint, SkillCondition> item in conditionSkillMap_activeToggle)
            {
                SkillCondition condition = item.Value;

                if (condition.Enable == false)
                    continue;

                condition.skill.updateValue(conditionType, this);
            }

            // Passing false lets a caller feed several events before any skill is tried.
            if (checkingPass)
                PassSkillConditionActiveToggle();
        }

        if (conditionSkillMap_passiveFire != null)
        {
            foreach (KeyValuePair<uint, SkillCondition> item in conditionSkillMap_passiveFire)
            {
                SkillCondition condition = item.Value;

                if (condition.Enable == false)
                    continue;

                condition.skill.updateValue(conditionType, this);
            }

            if (checkingPass)
                PassSkillConditionPassiveFire();
        }
    }

    /// <summary>
    /// ActiveToggle Skill 체크 및 사용
    /// </summary>
    private bool PassSkillConditionActiveToggle()
    {
        if (conditionSkillMap_activeToggle == null)
            return false;

        foreach (KeyValuePair<uint, SkillCondition> item in conditionSkillMap_activeToggle)
        {
            SkillCondition skillCondition = item.Value;

            if (skillCondition.Enable == false)
                continue;

            if (state == State.Die)
            {
                // Called with autoFire false on an enabled entry, DoSkillActiveToggle disables the
                // toggle, starts its cooldown and removes its visual effect.
                DoSkillActiveToggle(skillCondition.skillIndex, false);
                continue;
            }

            if (mp <= 0)
            {
                DoSkillActiveToggle(skillCondition.skillIndex, false);
                continue;
            }

            if (skillCondition.skill.PassConditions() == false)
                continue;

            // These checks return rather than continue, so one blocked toggle stops the other
            // enabled toggles from being tried in this call.
            if (lockState == true)
                return false;

            if (IsUsableSkillStatus() == false)
                return false;

            if (CanUseSkill(skillCondition.skillIndex, false ,true) == false)
                return false;

            currentSkillIndex = skillCondition.skillIndex;

            // Conditions are cleared once the toggle passes every check, so the next firing starts
            // from cleared values.
            skillCondition.skill.ClearConditions();

            // currentSkillIndex is set first so that the Skill state and CanUseSkill's same-skill
            // check see this toggle.
            ChangeState(State.Skill);

            // 끝나기전에 마나가 떨어지면 꺼버린다
            if (mp < skillCondition.skill.manaCost)
                DoSkillActiveToggle(skillCondition.skillIndex, false);
            
            return true;
        } // end foreach

        return false;
    }    
    // -----------------------------------------------
    /// <summary>
    /// PassiveFire Skill 체크 및 사용
    /// </summary>
    private bool PassSkillConditionPassiveFire()
    {
        if (conditionSkillMap_passiveFire == null)
            return false;

        foreach (KeyValuePair<uint, SkillCondition> item in conditionSkillMap_passiveFire)
        {
            SkillCondition skillCondition = item.Value;

            if (skillCondition.Enable == false)
                continue;

            if (skillCondition.skill.PassConditions() == false)
                continue;

            if (lockState == true)
                return false;                        

            // Conditions are cleared before CanUseSkill, so a skill that is blocked here loses
            // what it has collected and has to gather its conditions again.
            skillCondition.skill.ClearConditions();

            if (CanUseSkill(skillCondition.skillIndex, true, false) == false)
                return false;

            // Skills with a Revival effect get a flag so that their targeting includes dead
            // entities.
            bool IsFindDeadEntity = IsFindDeadEntitySkill(skillCondition.skill);

            // Only this skill's own cooldown starts, because passive-fire casts use
            // startCoolTimeNotGlobalCool.
            startCoolTimeNotGlobalCool(skillCondition.skill, skillCondition.skillIndex);

            DoSkillEffectToTarget(skillCondition.skill, null, IsFindDeadEntity, null);

            return true;
        } // end foreach

        return false;
    }

    /// <summary>
    /// ActiveFire Skill 사용
    /// </summary>
    private bool DoSkillActiveFire(int skillIndex, bool autoFire)
    {
        if (lockState == true)
            return false;

        if (validActiveFire(skillIndex) == false)
        {
            // Auto-fire attempts and non-hero entities are never queued. They just report failure.
            if (autoFire == false && GetIsHero() == true)
            {
                // 자동발동 사용이 아닐경우 예약으로 걸어준다
                GameObject obj = GameManager.instance.m_gamePanel.getSkillButton(skillIndex);
                GameManager.instance.reserveSkillManager.Reservation(this, obj, skillIndex);
            }
            
            return false;
        }

        currentSkillIndex = skillIndex;

        ChangeState(State.Skill);

        return true;
    }
    /// <summary>
    /// Checks run in this order: relocation mode, usable status, not already casting, valid index
    /// with cooldown and mana, a valid first target within castingRange, and finally the current
    /// target within the skill's range.
    /// </summary>
    private bool validActiveFire(int skillIndex)
    {
        if (GameManager.instance.TroopsRelocationMode == true)
        {
            return false;
        }
        if (IsUsableSkillStatus() == false)
            return false;

        if (state == State.Skill)
            return false;
        
        // The short-circuit rejects negative indices before CanUseSkill and the skillDatas lookups
        // below can use them.
        if (skillIndex < 0 || CanUseSkill(skillIndex, false, true) == false)
			return false;
		
        if (ValidSkillFirstTarget(skillDatas[skillIndex].skill, skillDatas[skillIndex].skill.castingRange) == false)
            return false;

        if (IsInSkillRange(target, skillIndex) == false) // 타겟 찾기
            return false;

        return true;
    }
    /// <summary>
    /// ActiveToggle Skill 사용
    /// </summary>
    private bool DoSkillActiveToggle(int skillIndex, bool autoFire = false)
    {   
        if (skillIndex < 0)
            return false;

        SkillData skillData = skillDatas[skillIndex];
        if (skillData == null)
            return false;

        Skill skill = skillData.skill;
        if (skill == null)
            return false;

        if (conditionSkillMap_activeToggle == null)
            conditionSkillMap_activeToggle = new Dictionary<uint, SkillCondition>();

        SkillCondition skillCondition = null;
        if (conditionSkillMap_activeToggle.TryGetValue(skill.ID, out skillCondition) == false)
        {
            skillCondition = new SkillCondition();
            skillCondition.skill = skill;
            skillCondition.skillIndex = skillIndex;
            skillCondition.Enable = false;
            conditionSkillMap_activeToggle.Add(skill.ID, skillCondition);
        }
        

        // An enabled toggle only turns off on a manual call (autoFire false). An auto call on an
        // enabled toggle changes nothing and still returns true.
        if (skillCondition.Enable == true)
        {
            if (autoFire == false)
            {
                UnityEngine.Debug.LogWarning(string.Format("{0}[{1}] : {2}[{3}] ActiveToggle Stop", this.Name, TableID, skillCondition.skill.Name, skillCondition.skill.ID));

                skillCondition.Enable = false;

                // 팀별로 다르게 발동시키는것은 양쪽팀이 포스가 적용된 스킬들을 사용하기에 
                // 자신의 스킬만이 전역쿨을 적용 받아 문제가 생겨 나누어 놓은 것이다.
                if (GameManager.instance.player.team == this.team)
                {
                    startCoolTime(skill, skillIndex);
                }
                else if (GameManager.instance.player.team != this.team && isBoss == true)
                {
                    // Only bosses on the team opposite the player take the branch that skips the
                    // global cooldown. Every other entity starts the full cooldown.
                    startCoolTimeNotGlobalCool(skill, skillIndex);
                }
                else
                {
                    startCoolTime(skill, skillIndex);
                }

                // Unity's object bool check treats a destroyed effect as false. The field is
                // nulled so later checks do not touch the destroyed object.
                if (tmActionVisualFX)
                {
                    Destroy(tmActionVisualFX.gameObject);
                    tmActionVisualFX = null;
                }
            }
        }
        else
        {
            // These gates apply only to switching the toggle on. Switching it off is never
            // blocked.
            if (lockState == true)
                return false;

            if (IsUsableSkillStatus() == false)
                return false;

            if (CanUseSkill(skillIndex, false, true) == false)
                return false;

            UnityEngine.Debug.LogWarning(string.Format("{0}[{1}] : {2}[{3}] ActiveToggle Start ", this.Name, TableID, skillCondition.skill.Name, skillCondition.skill.ID));

            skillCondition.Enable = true;

            ShowSkillUsingUI(skillData.skill);
        }

        return true;
    }

    /// <summary>
    /// Passive Continous Skill 사용
    /// (현재는 별 쓸모가 없다)
    /// </summary>
    private bool DoSkillPassiveContinous(int skillIndex)
    {
        if (lockState == true)
            return false;

        if (skillIndex < 0 || CanUseSkill(skillIndex, false, true) == false)
            return false;

        SkillData skillData = skillDatas[skillIndex];
        if (skillData == null)
            return false;

        Skill skill = skillData.skill;
        if (skill == null)
            return false;

        DoSkillEffectToTarget(skill, null, false, null);
        return true;
    }
    /// <summary>
    /// PassiveFire Skill 사용
    /// </summary>
    private bool DoSkillPassiveFire(int skillIndex)
    {
        if (skillIndex < 0)
            return false;

        SkillData skillData = skillDatas[skillIndex];
        if (skillData == null)
            return false;

        Skill skill = skillData.skill;
        if (skill == null)
            return false;

        if (conditionSkillMap_passiveFire == null)
            conditionSkillMap_passiveFire = new Dictionary<uint, SkillCondition>();

        SkillCondition value = null;
        if (conditionSkillMap_passiveFire.TryGetValue(skill.ID, out value) == false)
        {
            value = new SkillCondition();
            value.skill = skill;
            value.skillIndex = skillIndex;
            value.Enable = true;
            conditionSkillMap_passiveFire.Add(skill.ID, value);
        }         

        return true;
    }

    /// <summary>
    /// Shared gate for every skill kind. Only the upper bound of skillIndex is checked here, so
    /// callers reject negative indices first. skipCheckDead lets passive skills pass for dead
    /// entities, and checkGlobalCoolTime is passed on to the remaining-time query.
    /// </summary>
    public bool CanUseSkill(int skillIndex ,bool skipCheckDead=false, bool checkGlobalCoolTime = true)
    {
        if (skipCheckDead == false)
        {
            if (IsDead == true)
                return false;
        }
            

        if (skillDatas == null)
            return false;

        if (skillIndex >= skillDatas.Length)
            return false;

        // Any remaining cooldown, own or global depending on checkGlobalCoolTime, blocks the
        // skill.
        if (GetSkillRemainTime(skillIndex, checkGlobalCoolTime) > 0)
            return false;

        if (IsUsableSkillStatus() == false)
            return false;

        SkillData skillData = skillDatas[skillIndex];
        if (skillData == null)
            return false;

        if (skillData.skill == null)
            return false;

        // 스텟 체크
        if (mp < skillData.skill.manaCost)
            return false;

        // 만약 웨이브값면? 체크
        if (GameManager.g_eGameMode == eGAMEMODE.Wave && GameManager.instance.IsWaitForNextWave == true)
            return false;

        // 현재 같은 스킬이 사용중인데 
        if (state == State.Skill && currentSkillIndex != skillIndex)
            return false;

        // 스킬 이펙트에 오브젝트 소환이 있을경우 잠깐 중단시켜놓는다.
        int checkListCount = skillData.skill.targets.Length;
        // A skill with a Summon effect in any of its targets is refused whenever
        // summonedEntityList is non-null, even if that list is empty.
        for (int i = 0; i < checkListCount; ++i)
        {
            SkillTarget skillTarget = skillData.skill.targets[i];
            int checkEffectListCount = skillTarget.effect.infos.Length;
            for (int j = 0; j < checkEffectListCount; ++j)
            {
                if (skillTarget.effect.infos[j].type == EffectType.Summon)
                {
                    if (summonedEntityList != null)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }


    /// <summary>
    /// 가장 우선되는 타겟이 유효한 타겟인지 검증한다
    /// </summary>
    public bool ValidSkillFirstTarget(Skill skill, float findRange = 0.0f)
    {
        if (skill.targets == null)
            return false;

        if (0 >= skill.targets.Length)
            return false;

        findRange = (0 == findRange) ? skill.castingRange : findRange;

        SkillTarget skillTarget = skill.targets[INDEX_ValidSkillFirstTarget];

        bool result = skillTarget.GetValidTargetList(this, findRange);
                
        return result;
    }
    #endregion

    #region Auto Heal Skill

    /// <summary>
    /// Starts the heal coroutine at most once at a time, guarded by bAutoStartTimerForHealer. It
    /// returns true when the coroutine starts, not when a heal is cast, and it only runs for
    /// entities with useAutoSkill or on Team.B.
    /// </summary>
    public bool tryUseAutoHealSkill()
    {
        if (bAutoStartTimerForHealer == true)
            return false;

        if (IsDead == true)
            return false;

        if (this.gameObject.activeSelf == false)
            return false;

        if(LockState == true)
            return false;

        // 힐 스킬 타이머 > 플레이어 & 적캐릭터 AI에서만 사용지시
        if (useAutoSkill == true || this.team == Team.B)
        {
            StartCoroutine(coTryUseAutoHealSkill());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Eligibility check only. It has the same dead, inactive and locked tests as
    /// tryUseAutoHealSkill, but ignores the running-timer flag and the team, and starts nothing.
    /// </summary>
    public bool tryUseAutoHealSkillReserved()
    {
        if (IsDead == true)
            return false;

        if (this.gameObject.activeSelf == false)
            return false;

        if (LockState == true)
            return false;

        // 힐 스킬 타이머 > 예약시점 조건 체크만 한다
        return true;
    }

    IEnumerator coTryUseAutoHealSkill()
    {
        // Set before the first wait so tryUseAutoHealSkill rejects new starts for the whole wait.
        bAutoStartTimerForHealer = true;

        // 사용했다면
        if (0.0f < autoHealValue.instance.healDoingPenaltyTimeSec)
        {
            // The penalty delay is skipped when healDoingPenaltyTimeSec is 0 or negative.
            yield return new WaitForSeconds(autoHealValue.instance.healDoingPenaltyTimeSec);
        }

        // 웨이브 대기상태라면 대기상태까지 기다린다
        while (GameManager.g_eGameMode == eGAMEMODE.Wave && GameManager.instance.IsWaitForNextWave == true)
        {
            // Polls once per frame until the wave pause ends.
            yield return null;
        }

        // The heal is cast only if the global UseAutoSkill setting and the heal timing both allow
        // it at the end of the waits. Otherwise the attempt ends without casting.
        if (GameManager.instance.UseAutoSkill && autoHealValue.isHealTiming() == true)
        {
            DoSkill(healerSkillIndex, true); // 사용했거나
        }

        // Cleared on every path through the coroutine, so the next attempt can start.
        bAutoStartTimerForHealer = false;
    }

    #endregion

    #region FindTargets

    /// <summary>
    /// 방향을 중심으로 원뿔모양의 범위의 대상들을 찾아 가져온다
    /// </summary>
    public bool FindTargetsInDirection(ref List<Entity> refTargetList, int count, float castingRange, Entity center, Vector3 direction, Entity ignoreEntity)
    {
        Entity skipEntity = null;
        // 스킬을 시전한 적이 center가 아니라면 center에 닿는 유닛들을 일단 긁어 놓는다
        if (center != this)
        {
            skipEntity = center;
            // When center is not the caster it is always included, and it is passed as skipEntity
            // so a ray hit cannot add it a second time.
            refTargetList.Add(center);
        }

        List<Entity> tempTargetList = new List<Entity>();
        // 범위안에 존재하는 모든 유닛들에서 검색한다. 스킬시전자와 ignoreEntity가 제일 처음에 리턴된다
        if (FindTargetsInRange(ref tempTargetList, count, castingRange, ignoreEntity, center.transform.position, true) == true)
        {
            // 방향벡터를 양쪽으로 반반씩 나누어 쏘면 사각형 영역에 대한 검색이된다
            int makeRayCount = (int)(GameManager.GLOBAL_SKILL_TARGET_FIND_HALF_WIDTH / skill_target_direction_unit_width);
            // Example: a half width of 2 and a unit width of 0.5 give 4 steps. The rays then start
            // at offsets 0, ±0.5, ±1.0 and ±1.5 along center's right axis, 7 rays in all.
            RaycastHit hit = new RaycastHit();
            Ray ray = new Ray();
            ray.direction = direction;
            // entityFindBufferDic is a shared field that removes duplicates across rays, so it is
            // cleared before each search.
            entityFindBufferDic.Clear();
            for (int i = 0; i < makeRayCount; ++i)
            {
                float rightMoveDistance = skill_target_direction_unit_width * i;

                // 한쪽 방향으로 먼저 쏴본다
                Vector3 dirToRight = center.transform.right;
                Vector3 dirOnePosition = center.transform.position;

                dirOnePosition += (dirToRight * rightMoveDistance);
                ray.origin = dirOnePosition;

                RayTargetsInDirection(ref tempTargetList, ref ray, ref hit, skipEntity);

                // Offset 0 is cast only once. Each further step casts on both sides.
                if (0 < i)
                {
                    // 반대쪽 방향으로 쏴본다
                    Vector3 dirOtherPosition = center.transform.position;
                    dirOtherPosition += (dirToRight * (-rightMoveDistance));
                    ray.origin = dirOtherPosition;
                    RayTargetsInDirection(ref tempTargetList, ref ray, ref hit, skipEntity);
                }
            }

            // Hits are added in the dictionary's enumeration order, not sorted by distance.
            refTargetList.AddRange(entityFindBufferDic.Values);
        } 
        
        if (refTargetList.Count == 0)
        {
            Debug.LogWarning(Name + " Not found target(FindTargetsInDirection) : castingRange(" + castingRange + "), center(" + center.Name + ")");
        }

        return (0 < refTargetList.Count);
    }

    /// <summary>
    /// Each candidate's own ModelCollider is tested against the ray with unlimited length, so the
    /// candidate pool, not the ray, limits distance. Candidates without a collider and skipEntity
    /// are never added. A candidate hit by several rays is added only once.
    /// </summary>
    private void RayTargetsInDirection(ref List<Entity> tempTargetList, ref Ray ray, ref RaycastHit raycastHit, Entity skipEntity)
    {
        foreach (Entity entity in tempTargetList)
        {
            if (null == entity.ModelCollider)
                continue;

            bool hit = entity.ModelCollider.Raycast(ray, out raycastHit, float.PositiveInfinity);
            if (hit == true)
            {
                // 스킬시전자는 추가할 필요가 없다
                if (skipEntity != null && skipEntity == entity)
                    continue;

                // Entity가 가지고 있는 Collider(ex. boxColllider)와 충돌을 했다면 리스트에 추가
                Entity hitEntity = null;
                if (entityFindBufferDic.TryGetValue(entity, out hitEntity) == false)
                {
                    entityFindBufferDic.Add(entity, entity);
                }
            }                        
        }
    }

    /// <summary>
    /// 특정 방향의 원뿔형 빔으로 쏘듯이 찾기위한 리스트를 반환한다
    /// </summary>
    public bool FindTargetsInSector(ref List<Entity> refTargetList, int count, float castingRange, Entity center, Vector3 direction, Entity ignoreEntity)
    {
        List<Entity> tempTargetList = new List<Entity>(); ;
        // If no enemy is in range, the method returns false without its own warning. The earlier
        // warning comes from FindTargetsInRange.
        if (FindTargetsInRange(ref tempTargetList, -1, castingRange, ignoreEntity, center.transform.position, true) == true)
        {
            int checkListCount = tempTargetList.Count;
            for (int i = 0; i < checkListCount; ++i)
            {
                Entity check = tempTargetList[i];
                if (check == center)
                {
                    refTargetList.Add(check);
                    continue;
                }

                Vector3 positionDiff = check.transform.position - center.transform.position;
                // Vector3.Angle is unsigned (0..180) and includes height. With a half angle of 30,
                // an enemy 25° off direction is kept and one 40° off is dropped.
                float diffAngle = Vector3.Angle(direction, positionDiff);
                if (diffAngle <= GameManager.GLOBAL_SKILL_TARGET_FIND_HALF_ANGLE)
                {
                    refTargetList.Add(check);
                }
            }
        } // end if Entity list in range
        else
        {
            return false;
        }

        if (refTargetList.Count == 0)
        {
            Debug.LogWarning(Name + " Not found target(FindTargetsInSector) : castingRange(" + castingRange + "), center(" + center.Name + ")");
        }

        return (0 < refTargetList.Count);
    }

    /// <summary>
    /// 지정한 범위안의 가까운 순으로 유닛들을 리스트로 패해준다
    /// </summary>
    /// <param name="bFindEnemy">적아군을 찾는 여부. 기본값은 true. false로 쓰면 자신과 같은 팀을 찾아온다</param>
    /// <param name="skipMe">찾을 범위에 자신을 포함하고 싶다면 super 안보내면된다. 기본값은 true</param>
    public bool FindTargetsInRange(ref List<Entity> refTargetList, int count, float range, Entity ignoreEntity = null, Vector3? basePosition = null, bool bFindEnemy = true, bool skipMe = true)
    {
        List<Entity> list = GameManager.instance.FindEntities();
        if (null == list)
            return false;

        m_nearestTargetList.Clear();
        for (int i = 0, leng = list.Count; i < leng; i++)
        {
            Entity entity = list[i];

            // 자기자신은 Skip
            if (skipMe == true &&  entity == this)
                continue;

            if (entity.IsDead == true)
                continue;

            if (entity == ignoreEntity)
                continue;

            bool isFriend = IsFriend(entity);
            if (bFindEnemy == false)
                isFriend = (isFriend == false);

            if (isFriend == true)
                continue;

            if (entity.m_iArea != m_iArea)
                continue;

            float distance = float.PositiveInfinity;

            // Without a base position the distance comes from ComputeDistance. With one, it is the
            // centre distance minus the candidate's agent.radius, which measures to the edge of
            // the candidate.
            if (basePosition == null)
                distance = ComputeDistance(entity);
            else
                distance = Vector3.Distance(entity.transform.position, basePosition.Value) - entity.agent.radius;

            if (distance <= range)
            {
                // Keys must be unique, so equal distances are nudged. Three enemies at 3.0 are
                // stored as 3.0, 3.001 and 3.002, which keeps all three in the sorted order.
                while (m_nearestTargetList.ContainsKey(distance))
                    distance += 0.001f;

                m_nearestTargetList.Add(distance, entity);
            }
        }

        refTargetList.Clear();
        if (m_nearestTargetList.Count() > 0)
        {
            foreach (KeyValuePair<float, Entity> item in m_nearestTargetList)
            {
                // With count 2 and five enemies in range, only the two nearest are returned.
                if (count != -1 && refTargetList.Count >= count)
                    break;

                refTargetList.Add(item.Value);
            }
        } 
        
        if (refTargetList.Count == 0)
        {
            string basedPositionName = (basePosition == null) ? "Me" : "basePosition";
            Debug.LogWarning(Name + " Not found target(FindTargetsInRange) : range(" + range + "), center(" + basedPositionName + ")");
        } 
        
        return (0 < refTargetList.Count);
    }
        
    /// <summary>
    /// Picks one target. A provoking attacker overrides everything. Otherwise it filters like
    /// FindTargetsInRange, also skipping inactive objects and DoNotAttack NPCs. bFindToFriend
    /// selects allies instead of enemies.
    /// </summary>
    public Entity FindTargetInRange(float range, Entity ignoreEntity = null, Vector3? basePosition = null, bool bFindToFriend = false, bool bCheckAggro = true)
    {
        Entity foundTarget = null;
        if (Provoke == true && findProvokeEntity(out foundTarget) == true)
        {
            return foundTarget;
        }

        List<Entity> list = GameManager.instance.FindEntities();

        if (null == list)
            return null;

        m_nearestTargetList.Clear();        
        int checkListCount = list.Count;
        for (int i = 0; i < checkListCount; ++i)
        {
            Entity entity = list[i];
            if (entity == this || entity.IsDead == true || entity == ignoreEntity || entity.gameObject.activeSelf == false)
                continue;

            // 공격하지 않는 NPC라면
            if (entity.m_npcExtraType == NPCExtraType.DoNotAttack)
            {
                continue;
            }

            // 적인지 확인하여
            if (bFindToFriend == true)
            {
                if (IsFriend(entity) == false)
                    continue;
            }
            else
            {
                if (IsFriend(entity) == true)
                    continue;
            }

            if (entity.m_iArea != m_iArea)
                continue;

            float distance = float.PositiveInfinity;
            if (basePosition == null)
            {
                distance = ComputeDistance(entity);
            }
            else
            {
                distance = Vector3.Distance(entity.transform.position, basePosition.Value) - entity.agent.radius;
            }

            if (distance <= range)
            {                
                while (m_nearestTargetList.ContainsKey(distance))
                    distance = distance + 0.001f;

                m_nearestTargetList.Add(distance, entity);
            }
        }

        Entity nearestEntity = null;
        int checkCount = m_nearestTargetList.Count();
        if (checkCount > 0)
        {
            // A fixed target is kept only while it is among this call's candidates. A fixed target
            // that is dead or out of range falls through to normal selection.
            if (fixTarget == true)
            {
                // 타겟이 죽지 않았고 범위안에 있다면 타겟을 리턴해주고 
                foreach (KeyValuePair<float, Entity> item in m_nearestTargetList)
                {
                    if (item.Value == target)
                        return target;
                }
            }

            // When the candidate list is not empty, findHighAggroPointEntity always finds an
            // entity, so this branch returns whenever bCheckAggro is true.
            if (bCheckAggro == true)
            {
                if (findHighAggroPointEntity(ref m_nearestTargetList, out nearestEntity) == true)
                {
                    return nearestEntity;
                }
            }
            else if (checkCount > 1 && GetClassType() == ClassType.Melee)
            {
                // The integer Random.Range excludes its max, so the roll is 0..Count-1 and is
                // capped at 3. With 6 candidates, rolls 3, 4 and 5 all pick the fourth nearest, so
                // it is chosen half the time.
                int randomIndex = UnityEngine.Random.Range(0, m_nearestTargetList.Count());
                randomIndex = Mathf.Min(randomIndex, 3);
                nearestEntity = m_nearestTargetList.ElementAt(randomIndex).Value;
            }
            else
            {
                // The first entry of the sorted map is the nearest candidate.
                nearestEntity = m_nearestTargetList.First().Value;
            }                   
        }

        return nearestEntity;
    }

    /// <summary>
    /// Returns the attacker recorded on this entity's Provoke duration effect. It returns false
    /// with null when Provoke is off or the effect has no attacker.
    /// </summary>
    public bool findProvokeEntity(out Entity foundTarget)
    {
        if (Provoke == true)
        {
            EffectContainer findEffect = GetEffectContainer(EffectType.Provoke, EffectInfo.Kind.Duration);
            foundTarget = findEffect.attacker;
            if (foundTarget != null)
            {
                return true;
            }
        }

        foundTarget = null;
        return false;
    }

    /// <summary>
    /// Walks candidates from nearest to farthest and replaces the pick only on strictly higher
    /// aggro, so ties go to the nearer one. Example: aggro 10 at distance 2, 10 at 5 and 15 at 7
    /// picks the one at 7. Equal aggro at 2 and 5 keeps the one at 2.
    /// </summary>
    private bool findHighAggroPointEntity(ref SortedDictionary<float, Entity> refTargetList , out Entity fountTarget)
    {
        fountTarget = null;
        foreach (KeyValuePair<float, Entity> item in refTargetList)
        {
            if (fountTarget != null)
            {
                float totalAggroPoint = this.GetAggroPointWithBase(fountTarget);
                float itemAggroPoint = this.GetAggroPointWithBase(item.Value);
                if (totalAggroPoint < itemAggroPoint)
                    fountTarget = item.Value;
            }     
            
            if (fountTarget == null)
                fountTarget = item.Value;   
        }

        return (fountTarget != null);
    }

    /// <summary>
    /// Returns the warp collider whose centre is nearest and strictly closer than range, or null
    /// when there is none. Null array entries are skipped.
    /// </summary>
    private BoxCollider FindNearestWarpTarget(float range)
    {
        BoxCollider[] warpObjs = GameManager.instance.FindWarpObjs();
        if (null == warpObjs)
            return null;

        BoxCollider nearestWarpTarget = null;
        float nearestRange = range;
        for (int i = 0; i < warpObjs.Length; ++i)
        {
            BoxCollider checkCollider = warpObjs[i];
            if (checkCollider == null)
                continue;

            float dist = Vector3.Distance(checkCollider.transform.position, this.transform.position);
            if (dist < nearestRange)
            {
                nearestWarpTarget = checkCollider;
                nearestRange = dist;
            }
        }

        return nearestWarpTarget;
    }

    /// <summary>
    /// Skills with a Revival effect must search among dead entities, so callers pass this as the
    /// dead-entity flag.
    /// </summary>
    public static bool IsFindDeadEntitySkill(Skill skill)
    {
        if (skill.HasSkillEffect(EffectType.Revival) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Per-target form of the same Revival check.
    /// </summary>
    public static bool IsFindDeadEntitySkill(SkillTarget skillTarget)
    {
        if (skillTarget.HasSkillEffect(EffectType.Revival) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the target and walks toward moveEntityTarget, then moveTarget, then the nearest warp
    /// within targetFindRange, in that order of priority. It returns true even when no warp was
    /// found and no move was issued.
    /// </summary>
    private bool MoveToWarpTarget()
    {
        if (state == State.Skill)
            return false;

        SetTarget(null);
        if (moveEntityTarget != null)
        {
            Move(moveEntityTarget.transform.position, false, false, false);
        }
        else if (moveTarget != null)
        {
            Move(moveTarget.transform.position, false, false, false);
        }
        else
        {
            BoxCollider nearestWarpObj = FindNearestWarpTarget(targetFindRange);

            if (nearestWarpObj != null)
            {
                Move(nearestWarpObj.transform.position, false, false, false);
            }
        }

        return true;
    }

    /// <summary>
    /// Target loop that repeats every targetFindCycle seconds. The coroutine ends once the entity
    /// enters Attack or Approach, when it finds itself already in Skill with a reachable target, or
    /// when it starts an Intro move. Whatever starts the next search must restart it.
    /// </summary>
    private IEnumerator ProcessFindTarget()
    {
        while (true)
        {
            if (target != null)
            {
                // A target that has died or become friendly is dropped, and the fixed-target flag
                // is reset with it.
                if (target.IsDead || IsFriend(target))
                {
                    target = null;
                    fixTarget = false;
                }
            }

            // Searching pauses frame by frame while the entity is stunned, horrified, asleep or
            // troops are being relocated.
            while (Stun == true || Horror == true || Sleep == true || GameManager.instance.TroopsRelocationMode == true)
            {
                // 스턴 상태에서는 대기한다
                yield return null;
            }

            Entity foundTarget = null;

            // A living tower is taken directly, with no range check. A missing or dead tower falls
            // back to searching around this entity.
            if (battleStrategy == BattleStrategy.TowerAttack)
            {
                foundTarget = GameManager.instance.tower;
                if (foundTarget == null || foundTarget.IsDead)
                {
                    // 정지해 있을 때는 가까이 있는 적만을 타겟으로 한다
                    if (Freeze)
                    {
                        // While frozen, only enemies in attack range are considered, and there is
                        // no approach-range fallback.
                        foundTarget = FindTargetInRange(attackRange);
                    }
                    else
                    {
                        foundTarget = FindTargetInRange(targetFindRange);

                        // 공격할 적이 공격 가능 범위에 없다
                        if (IsInAppoachRange(foundTarget) == false)
                        {
                            // 공격 접근 범위에서 검색해본다 - 공격 접근 범위 안에 들어오는 적이 없으면 공격할 적은 없음
                            Entity foundTargetInApproachRange = FindTargetInRange(approachRange);
                            if (foundTargetInApproachRange)
                                foundTarget = foundTargetInApproachRange;
                        }
                    }
                }
            }
            else if (battleStrategy == BattleStrategy.TargetAttack)
            {
                // Followers take their leader's living enemy target before searching on their own.
                if (leader != null && leader.target != null && leader.target.IsAlive && IsEnemy(leader.target))
                {
                    foundTarget = leader.target;
                }
                else
                { 
                    if (Freeze)
                    {
                        foundTarget = FindTargetInRange(attackRange);
                    }
                    else
                    {
                        // Here the wide search centres on GetReturnPosition, while the
                        // approach-range retry centres on this entity.
                        foundTarget = FindTargetInRange(targetFindRange, null, GetReturnPosition());

                        // 공격할 적이 공격 가능 범위에 없다
                        if (IsInAppoachRange(foundTarget) == false)
                        {
                            // 공격 접근 범위에서 검색해본다 - 공격 접근 범위 안에 들어오는 적이 없으면 공격할 적은 없음
                            Entity foundTargetInApproachRange = FindTargetInRange(approachRange);
                            if (foundTargetInApproachRange)
                                foundTarget = foundTargetInApproachRange;
                        }
                    }
                }
            }
            else
            {
                // 정지해 있을 때는 가까이 있는 적만을 타겟으로 한다
                if (Freeze)
                {
                    foundTarget = FindTargetInRange(attackRange);
                }
                else
                {
                    foundTarget = FindTargetInRange(targetFindRange, null, GetReturnPosition());

                    // 공격할 적이 공격 가능 범위에 없다
                    if (IsInAppoachRange(foundTarget) == false)
                    {
                        // 공격 접근 범위에서 검색해본다 - 공격 접근 범위 안에 들어오는 적이 없으면 공격할 적은 없음
                        Entity foundTargetInApproachRange = FindTargetInRange(approachRange);
                        if (foundTargetInApproachRange)
                            foundTarget = foundTargetInApproachRange;
                    }
                }
            }

            // A fixed target overrides this pass's search result.
            if (fixTarget == true && target != null)
            {
                SetTarget(target, fixTarget);
            }
            else
            {
                SetTarget(foundTarget);
            }

            if (battleStrategy == BattleStrategy.TargetAttack)
            {
                // A TargetAttack unit that leads itself, or has no leader, pushes foundTarget to
                // every friend, even when it kept a fixed target itself.
                if (leader == null || leader == this)
                {
                    foreach (var troop in m_friends)
                    {
                        if (troop != null)
                            troop.SetTarget(foundTarget);
                    }
                }
            }

            // 부대장을 따라간다
            if (target == null && leader != null && leader.IsAlive && leader.target != null && IsEnemy(leader.target))
            {
                SetTarget(leader.target);
            }

            if (target != null && target.IsAlive && IsInAttackRange(target))
            {
                // 공격하러 가자

                if (state == State.Skill)
                    yield break;

                ChangeState(State.Attack, false);

                if (state == State.Attack)
                    yield break;
            }

            // Frozen units never approach. They wait for targets to come into attack range.
            if (target != null && target.IsAlive && IsInAppoachRange(target) && !Freeze)
            {
                if (state == State.Skill)
                    yield break;

                // 공격 사거리에 들어온 적이 없다. 공격 접근 사거리에 들어온 적은 있으니까 그쪽으로 이동
                ChangeState(State.Approach, false);

                if (state == State.Approach)
                    yield break;
            }
            else if (GameManager.g_eGameMode == eGAMEMODE.PVP || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
            {
                // PVP 인경우. 멀리 있는 적을 상대하지 않고 근처로 이동한다

                if ((this.GetIsNpc() == false) &&
                    (this.team != Team.B))
                {
                    yield return new WaitForSeconds(0.3f);

                    Vector3 vTargetPos = transform.position;
                    Vector3 vHeroPos = GameManager.instance.player.transform.position;
                    Vector3 vSub = vHeroPos - vTargetPos;
                    Vector3 vSubDir = vSub.normalized;
                    // Cross with up gives the horizontal sideways axis. Example: with the player
                    // straight ahead along +z, vRight is (-1,0,0), so fRealRange 4 moves to own
                    // position + (-4, 0, 1).
                    Vector3 vRight = Vector3.Cross(vSubDir, Vector3.up);
                    float fRealRange = UnityEngine.Random.Range(-6f, 6f);

                    vTargetPos += (vSubDir * 1 + fRealRange * vRight);
                    Move(vTargetPos, false, false, false);
                }
            }

            // In Intro mode a unit that is not casting walks to its moveTarget, and the loop ends
            // there.
            if (GameManager.g_eGameMode == eGAMEMODE.Intro)
            {
                if (state != State.Skill)
                {
                    // 가야할 위치가 있다면 그곳으로 가준다
                    if (moveTarget != null)
                    {
                        SetTarget(null);
                        Move(moveTarget.transform.position, false, false, false);
                        yield break;
                    }
                }
            }

            // The PVP wait above adds 0.3s to this cycle on the turns it runs.
            yield return new WaitForSeconds(targetFindCycle);
        }
    }
    #endregion
}
