/*
 * Handles an entity's runtime behaviour. This covers enabling after spawn, picking a target (with
 * camera and highlight side effects when the entity is the controlled one) and requesting moves
 * that wait out the Skill state or an unmovable state. It also covers HP and MP recovery with heal
 * transfer and heal aggro, ambient-colour effects run as coroutines, and formation spots around a
 * leader. Class type must be resolved by calculateClassType before formation and equipment code
 * reads GetClassType. The rest are small flag accessors shared with the other Entity parts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Entity : MonoBehaviour
{
    public void SetEnable()
    {
        // The highlight component is added once, guarded by bTargetHighlightOn, and starts
        // switched off. SetTarget turns it on when this entity becomes the controlled entity's
        // target.
        if (team == Team.A && GameManager.instance.useTargetHighlight)
        {
            if (!bTargetHighlightOn)
            {
                bTargetHighlightOn = true;
                highlightableObject = gameObject.AddComponent<HighlightableObject>();
                if (highlightableObject != null)
                    highlightableObject.ConstantOff();
            }
        } 

        ShowSpawnEffect();

        // The caution is shown only in the final area and only while no boss name is stored.
        // SetGameDataNPC already stores modelName for bosses, so this branch runs only when that
        // name is still empty.
        if (isBoss && GameManager.instance.IsInFinalArea())
        {
            if (GameManager.instance.stageboss_name == string.Empty)
            {
                GameManager.instance.stageboss_name = this.Name;
                GameManager.instance.m_guide.SendMessage("GameBossCaution");
            }
        }

        LockState = false;
    }

    private void ShowSpawnEffect()
    {
        Transform pPrefab = null;

        // Summoned friends share GameManager's prefab, and nothing is shown without a
        // spawnTransform.
        if (isSummonFriend)
        {
            pPrefab = GameManager.instance.spawnEffectForSummonFried;
        }
        else
        {
            pPrefab = spawnEffect;
        }

        if (pPrefab != null && spawnTransform != null)
        {
            // The particle is created at the spawn point and parented to this entity. AddEffect
            // tracks it, and RemoveEffect is handed to the DestroySender placed on the same
            // object.
            Transform effectTransform = ObjectManager.instance.CreateParticle(pPrefab, spawnTransform.position, spawnTransform.rotation, this.transform, true);

            if (effectTransform)
            {
                AddEffect(effectTransform.gameObject);

                DestroySender ds = effectTransform.gameObject.AddComponent<DestroySender>();

                if (ds)
                {
                    ds.AddCaller(RemoveEffect);
                }
            }
        }
    }

    /// <summary>
    /// The guards run in order: lock, self-target, kept fixed target, confusion. When the call gets
    /// past them, aggro points are always cleared at the end.
    /// </summary>
    public void SetTarget(Entity kTarget, bool isFixTarget = false, bool bSelfCheck = false)
    {
        if (lockState)
            return;

        if( bSelfCheck && kTarget == this )
            return;

        // A fixed target can only be replaced by another fixed request, e.g. SetTarget(x) is
        // ignored but SetTarget(x, true) succeeds.
        if (fixTarget && this.target != null && (isFixTarget == false))
            return;

        // A confused entity turns a fixed request into a cancel: fixTarget drops to false and the
        // target stays unchanged.
        if (Confuse && isFixTarget)
        {
            fixTarget = false;
            return;
        }

        if (this == GameManager.instance.GetControlTarget())
        {
            // The camera reacts only in auto-play and only when the target actually changes to a
            // non-null entity.
            if (kTarget != this.target && kTarget != null && GameManager.instance.useAutoPlay)
            {
                Camera.main.SendMessage("FocusTarget", kTarget.transform);
            }

            if (kTarget != this.target && TargetAttachCamera.kInst != null && GameManager.instance.useAutoPlay && kTarget != null)
            {
                TargetAttachCamera.kInst.SetOffsetTarget(kTarget.transform);
            }

            // A null target on the controlled entity clears the camera offset when
            // TargetAttachCamera.kInst exists.
            if( kTarget == null && TargetAttachCamera.kInst != null )
                TargetAttachCamera.kInst.SetOffsetTarget(null);

            // The old target's highlight must go off before the field is reassigned, or it could
            // not be reached again.
            if (GameManager.instance.useTargetHighlight)
            {
                if (this.target != null &&
                    this.target.highlightableObject != null)
                    this.target.highlightableObject.ConstantOff();
            }

            this.target = kTarget;

            if (GameManager.instance.useTargetHighlight)
            {
                if (this.target != null &&
                    this.target.highlightableObject != null)
                    this.target.highlightableObject.ConstantOn(GameManager.instance.targetHighlightColor);
            }
        }
        else
        {
            this.target = kTarget;
        }

        // A null target can never be fixed.
        if (kTarget == null)
            isFixTarget = false;

        this.fixTarget = isFixTarget;

        ClearAggroPoint();
    }

    /// <summary>
    /// If the entity can move now, it drops its target and walks at once. Otherwise a coroutine
    /// polls once per second. Each call starts its own coroutine.
    /// </summary>
    public void ReserveMove2Position(Vector3 destination)
    {
        if (IsMovableState())
        {
            SetTarget(null, false);
            Move(destination, false, false, true);
        }
        else
        {
            StartCoroutine(ReserveMove2Position_co(destination));
        }
    }

    IEnumerator ReserveMove2Position_co(Vector3 destination)
    {
        do
        {
            yield return new WaitForSeconds(1.0f);
        } while (IsMovableState() == false);

        SetTarget(null, false);
        Move(destination, false, false, true);
    }

    /// <summary>
    /// In the Skill state the move is only recorded with m_bSkilltoMove and ForcedChangeState, for
    /// later use; any other state switches to Move at once.
    /// </summary>
    private void SetMoveDestination(Vector3 destination, bool isControlMove = false, bool ForcedChangeState = false, bool isSmallColliderMove = false)
    {
        moveDestination = destination;

        // For a boss, the caution is sent on every move while CurrentArea is negative.
        if (isBoss && GameManager.instance.CurrentArea < 0)
        {
            GameManager.instance.m_guide.SendMessage("GameBossCaution");
        }
        
        this.isControlMove = isControlMove;

        this.isSmallColliderMove = isSmallColliderMove;

        if (state == State.Skill)
        {
            m_bSkilltoMove = true;
            this.ForcedChangeState = ForcedChangeState;
        }
        else
            ChangeState(State.Move, false, ForcedChangeState);
    }

    public void Move(Vector3 destination, bool isControlMove = false, bool ForcedChangeState = false, bool isSmallColliderMove = false)
    {
        SetMoveDestination(destination, isControlMove, ForcedChangeState, isSmallColliderMove);
    }
    
    static private PropertyType GetSuperiorProperty(PropertyType property)
    {
        // Steps through values 1 to 4 in a cycle: 1→2, 2→3, 3→4, 4→1 (4 % 4 + 1), and 0 also maps
        // to 1.
        return (PropertyType)((int)(property) % 4 + 1);
    }

    public void RecoverHP(int hp, Entity healer, bool isTransfer = false)
    {
        if (IsDead)
            return;

        // With HealTransfer active, the heal goes to the first friend returned that is below max
        // HP, and this entity receives nothing. Passing isTransfer skips this redirect.
        if (!isTransfer && HasSkillEffect(EffectType.HealTransfer, EffectInfo.Kind.All))
        {
            List<Entity> targets = new List<Entity>();
            SkillTarget.getFriendList(this, false, 1, ref targets, false);
            if (targets.Count > 0 && targets[0].hp < targets[0].maxHP)
            {
                createTransferHealEffect(targets[0], hp);
                return;
            }
        }

        float _healPos = hp;
        float _maxHp = this.MaxHP;
        float _curHp = this.hp;

        // The heal is capped at missing HP: with max 100, current 90 and a heal of 30, only 10 is
        // applied and recorded.
        if (_curHp + hp > _maxHp)
        {
            _healPos = _maxHp - _curHp;
        }
        
        GameManager.instance.battleSummary.addGivenHealPoint(healer, _healPos);

        this.hp += _healPos;

        if (healer != null)
        {
            // Every living entity targeting this one and not on the healer's team gains aggro
            // toward the healer. The aggro is scaled by the raw heal amount, not the capped one.
            List<Entity> _enermys = GameManager.instance.FindEntities();

            foreach (Entity _enermy in _enermys)
            {
                if (!_enermy.IsDead && _enermy.target == this && _enermy.team != healer.team) 
                {
                    Debug.LogWarning(string.Format("{0} RecoverHP Aggro from  {1} hp:{2}, MaxHP:{3}, healToAggroFactor{4}, = aggro {5} ", _enermy.Name, healer.Name, hp, MaxHP, healToAggroFactor, ((hp / MaxHP) * healToAggroFactor)));
                    _enermy.AddAggroPoint(healer, (hp / MaxHP) * healToAggroFactor);
                }
            }
        }
    }

    private void DecreaseMP(float mp)
    {
        if (IsDead)
            return;

        // MP never goes below 0, and RecoverMP below caps it at maxMP. Dead entities ignore both.
        this.mp = Mathf.Max(this.mp - mp, 0);
    }

    public void RecoverMP(float mp)
    {
        if (IsDead)
            return;

        this.mp = Mathf.Min(this.mp + mp, maxMP);
    }

    public void Revival(float recoverRate = 1.0f)
    {
        // The rate is stored before the forced state change so the Revival state can read it.
        // Respawn works the same way but skips the relocation move.
        revivalRecoverRate = recoverRate;
        ChangeState(State.Revival, true, false);

        if (GameManager.instance.TroopsRelocationMode)
            GameManager.instance.MoveToEncounterPosition(false);
    }

    public void Respawn(float recoverRate = 1.0f)
    {
        revivalRecoverRate = recoverRate;
        ChangeState(State.Respawn, true, false);
    }

    public IEnumerator ChangeAmbColor(Color kColor, float fDuration)
    {
        GlobalUtils.SetAmbientColor(transform, kColor);

        yield return new WaitForSeconds(fDuration);

        GlobalUtils.SetAmbientColor(transform, Color.black);
    }

    public void SetTwinkleEffect(bool isActive, Color kColor, float cycle)
    {
        // The coroutine starts only on a false-to-true change, so repeated calls never stack it.
        // Passing false ends the loop on its next frame.
        bool bOld = isTwinkleEffect;
		
        isTwinkleEffect = isActive;

        if( false == bOld&& isActive)
        {
            StartCoroutine(TwinkleAmbColor(kColor, cycle));
        }
    }

    private IEnumerator TwinkleAmbColor(Color kColor, float cycle)
    {
        Color kDiffenceColor = new Color();
        float fCycleTime = cycle;
        Color kStartColor = Color.black;
        Color kDestColor = kColor;
        // fCycleTime runs from cycle down to -cycle and then wraps, so ratio goes 1→0→1 and the
        // colour goes black→kColor→black. With cycle 0.5 the full colour is reached at 0.5 s and
        // one pulse lasts 1 s.
        kDiffenceColor = kStartColor - kDestColor;

        while (isTwinkleEffect)
        {
            float absCycleTime = Mathf.Abs(fCycleTime);
            float ratio = absCycleTime /cycle;
            if( ratio > 1.0f )
                ratio = 1.0f;
            else if( ratio < -1.0f )
                ratio = -1.0f;

            Color kCurColor = kDestColor + kDiffenceColor * ratio;

            GlobalUtils.SetAmbientColor(transform, kCurColor);
            yield return null;
            fCycleTime -= Time.deltaTime;
            if (fCycleTime < -cycle)
                fCycleTime = cycle;
        }

        GlobalUtils.SetAmbientColor(transform, Color.black);
    }

    public void SettingAttrColor()
    {
        // Uses propertyType, which SetGameDataArmor sets only for real armor parts.
        Color kColor = TypeUtil.GetPropertyColor(propertyType);

        GlobalUtils.SetPatternColor(transform, kColor);
    }

    /// <summary>
    /// Places the spot relative to the leader: Magic 3 units behind, Range 1.5 behind, Melee 4.5
    /// ahead, any other class level with the leader. A random sideways shift of up to 1.5 units is
    /// then added along the leader's right. Returns null without a leader.
    /// </summary>
    public static Vector3? GetPositionByFormation(Entity leader, ClassType classType)
    {
        if (null == leader)
            return null;

        Vector3 forward = leader.transform.forward;
        Vector3 right = leader.transform.right;
        Vector3 pos = leader.transform.position;

        if (classType == ClassType.Magic)
        {
            pos -= (forward * 3.0f);
        }
        else if (classType == ClassType.Range)
        {
            pos -= (forward * 1.5f);
        }
        else if (classType == ClassType.Melee)
        {
            pos += (forward * 4.5f);
        }

        pos += (right * Random.Range(-1.5f, 1.5f));

        return pos;
    }

    /// <summary>
    /// Same as the overload above, but offsets from vTargetPos using the leader's facing: 3 back, 2
    /// back or 2 ahead, with up to 2 units of sideways shift.
    /// </summary>
    public static Vector3? GetPositionByFormation(Entity leader, Vector3 vTargetPos, ClassType classType)
    {
        if (null == leader)
            return null;

        Vector3 forward = leader.transform.forward;
        Vector3 right = leader.transform.right;
        Vector3 pos = vTargetPos;

        if (classType == ClassType.Magic)
        {
            pos -= (forward * 3.0f);
        }
        else if (classType == ClassType.Range)
        {
            pos -= (forward * 2.0f);
        }
        else if (classType == ClassType.Melee)
        {
            pos += (forward * 2.0f);
        }

        pos += (right * Random.Range(-2.0f, 2.0f));

        return pos;
    }

    public void SetPositionByFormation(bool bSpawnPosSet = true)
    {
        if (null == leader || leader == this)
            return;

        Vector3? pos = GetPositionByFormation(leader, GetClassType());

        if (null == pos)
            return;

        NavMeshPath path = new NavMeshPath();

        // It warps when more than 10 units away or when the NavMesh path is not complete, and
        // walks otherwise. The random offset gives a new spot on each call.
        if (Vector3.Distance(this.transform.position, (Vector3)pos) > 10)
        {
            WarpOnlyMe((Vector3)pos, leader.transform.rotation);
        }
        else if (!agent.CalculatePath((Vector3)pos, path) || path.status != NavMeshPathStatus.PathComplete)
        {
            WarpOnlyMe((Vector3)pos, leader.transform.rotation);
        }
        else
        {
            SetMoveDestination((Vector3)pos);
        }

        if(bSpawnPosSet)
            spawnPosition = (Vector3)pos;
    }

    //용병 클래스 정보 저장
    public void calculateClassType()
    {
        // Players take the class of their own TableID. NPCs take it through NPC data, then unique
        // data, then the troop class, and keep the previous value if either lookup fails.
        if (GetIsPlayer())
        {
			m_entityClassType = GameFramework.GetClassType((uint)TableID);            
        }
        else
        {
            bool bA = (team == Team.A);
            NPCData kNpcData;
            if (null != charKey)
                kNpcData = NPCUtil.GetNpcDataOnAbilityAdd(TableID, m_iNpcLevel, enchant, charKey.iLevelExpandCount, bA, npcPositionData, false);
            else
                kNpcData = NPCUtil.GetNpcDataOnAbilityAdd(TableID, m_iNpcLevel, enchant, 0, bA, npcPositionData, false);

            if( null != kNpcData )
            {
                NpcUniqueData kNpcUniqueData = NPCUtil.GetNpcUniqueData(kNpcData.iUnique);
                if (null != kNpcUniqueData)
                {
                    m_entityClassType = GameFramework.GetClassType(kNpcUniqueData.eTroopClassType);
                }
            }
        }
    }

    public ClassType GetClassType()
    {
        return m_entityClassType;
    }

    public bool IsWarnningTime()
    {
        // True when the HP fraction is at or below the limit, e.g. 30/100 = 0.3 against a limit of
        // 0.3.
        float c_fValue = hp / (float)MaxHP;

        return m_fHelpLimitHpPer >= c_fValue;
    }

    public void SetIsHero(bool bValue) { __bHero = bValue; }
    public bool GetIsHero() { return __bHero; }
    
    public void SetIsNpc( bool bValue ) { m_bIsNPC = bValue; }
    public bool GetIsNpc() { return m_bIsNPC; }

    public void SetIsDynamicNpc(bool bValue) { m_bIsDynamicNPC = bValue; }
    public bool GetIsDynamicNpc() { return m_bIsDynamicNPC; }

    public void SetPartList(List<ItemKey> listValue) { m_supplyPartsList = listValue; }

    public bool GetIsPlayer() { return !m_bIsNPC; }
    /// <summary>
    /// A friend PC is a player entity that is not the hero and shares the controlled player's team.
    /// </summary>
    public bool GetIsFriendPC() { return GetIsPlayer() && !GetIsHero() && team == GameManager.instance.player.team; }

    public void SetEnemyHero(bool bValue) { m_bEnermyHero = bValue; }
    public bool GetEnemyHero() { return m_bEnermyHero; }

    public void SettingControlTarget(Entity oldTarget)
    {
        // Taking control drops the leader, widens the find range to 400 and disables preemptive
        // attacks.
        leader = null;
        targetFindRange = 400.0f;
        preemptiveAttack = false;

        if (null != oldTarget)
        {
            // The friend list is copied from the previous controlled entity, then this entity is
            // swapped out for that one.
            m_friends = new List<Entity>(oldTarget.m_friends);
        }
        else
        {
            m_friends = new List<Entity>();
        }

        if (null != m_friends)
        {
            m_friends.Remove(this);
            m_friends.Add(oldTarget);
        }

        if (GetState == Entity.State.Attack)
            ChangeState(Entity.State.Idle, true);

        StopCoroutine("ChangeAmbColor");
        StartCoroutine(ChangeAmbColor(GlobalUtils.g_kChoiseColor, GlobalUtils.g_fChoiseColorDuration));
    }
    
    public void SetBattleStrategy(BattleStrategy battleStrategy)
    {
        this.battleStrategy = battleStrategy;

        // TowerAttack aims at GameManager's tower and approaches it. TargetAttack idles only when
        // there is no other leader. Any other strategy returns to its waiting spot, or idles if
        // that move is refused.
        if (battleStrategy == BattleStrategy.TowerAttack)
        {
            SetTarget(GameManager.instance.tower);
            ChangeState(State.Approach, true);
        }
        else if (battleStrategy == BattleStrategy.TargetAttack)
        {
            if (null == leader || leader == this)
                ChangeState(State.Idle, true);
        }
        else
        {
            // 대기위치로 이동
            if (false == MoveToReturnPosition(true))
                ChangeState(State.Idle, true);
        }
    }

    public NPCData GetNpcData()
    {
        return m_NpcData;
    }

    public NpcUniqueData GetUniqueData()
    {
        // Loaded lazily from TableID when SetGameDataNPC has not filled it.
        if (null == m_UniqueData)
        {
            m_UniqueData = NPCUtil.GetNpcUniqueData(
                                NPCUtil.GetUniqueFromNPCTableID(TableID));
        }

        return m_UniqueData;
    }
    public void ResetAutoNpcSkillTimeDelay()
    {
        if(null != m_kNpcAutoSkillDelayTime)
            m_kNpcAutoSkillDelayTime.Reset();
    }

    public void KillMission()
    {
    }
}
