/*
 * Nested combat data types and hit-reaction coroutines for the partial Entity class.
 * EffectContainer.setData is the entry point for applying an effect: it screens disorder effects
 * (which may change the defender's state or show an immune HUD message), reserves removal of
 * effects that a new immunity cancels, then stores the starting value. Setting IsCanceled builds
 * or tears down the effect's duration visuals. The skill-hit coroutines set KnockbackTime from an
 * animation length and then run ProcessKnockback, which shares KnockbackDir, KnockbackPower,
 * pushDamping and the nav agent with ProcessKnockdown and ProcessPush. The Is*State predicates
 * read the Stun, Horror, Freeze, Sleep and Silence flags to gate movement, targeting and skill
 * use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Entity : MonoBehaviour {
  /// <summary>
  /// States passed to ChangeState and WillChangeState; EffectContainer.isChangeableState refuses to
  /// leave Die, Knockback and Extinction.
  /// </summary>
  public enum State {
    None,
    Idle,             // 대기
    Wander,           // 배회
    Approach,         // 적 접근
    Attack,           // 공격
    Damage,           // 피해입는중
    Skill,            // 스킬 시전
    Move,             // 이동
    Die,              // 사망
    RunawayAttack,    // 도망가면서 공격
    TurnArround,      // 타겟 방향 전환
    Knockback,        // 뒤로 밀려나는 중
    Knockdown,        // 뒤로 넘어지는 중
    Corpse,           // 시체
    Extinction,       // 소멸
    Revival,          // 부활채워짐
    Respawn,          // 부활하여 나옴
    Reposition,       // 재배치
    Horror,           // 포비됨
    ReturnMove,       // 본진으로 돌아가는 중
  }

  private enum Group {
    our,
    other
  }

  private class StateInfo {
    public int priority;
  }

  public enum DamageStatus {
    bad,
    normal,
    good,
    none
  }

  public delegate void OnUpdateEffectContainer( Dictionary<int, Entity.EffectContainer>[] effectContainerMap );

  /// <summary>
  /// Aggro one entity holds toward a single target entity.
  /// </summary>
  public class AggroInfo {
    public Entity target;
    float aggroPoint;

    public float AggroPoint {
      get {
        // A boss target always reports 0 here, whatever the setter stored, so bosses gain no
        // accumulated aggro.
        if (target != null && target.isBoss) {
          return 0.0f;
        }
        return aggroPoint; 
      }
      set {
        aggroPoint = value;
      }
    }

    /// <summary>
    /// Adds the target's BaseAggroPoint when asked, so target must be non-null on that path; e.g.
    /// stored 30 and base 10 give 40, and a boss target gives 0 + 10 = 10.
    /// </summary>
    public float GetAggroPointWithBase(bool useBaseAggroPoint) {
      if (useBaseAggroPoint) {
        return AggroPoint + target.BaseAggroPoint;
      }

      return AggroPoint;
    }
  }

  /// <summary>
  /// Per-hit parameters for one damage event; only attacker, type and attack point are set by the
  /// constructor.
  /// </summary>
  public class DoDamageInfo {
    public Entity attacker;
    public AttackDefenseType attackerAttackDefenseType = AttackDefenseType.Physical;
    public int attackPoint;
    public int hitPosition = 2;  // 0:하단, 1:중단, 2:상단
    public bool useSkillKnockback = true;
    public bool skipDamageMotion = false;
    public Transform damageEffect;
    public float pushPower;
    public AudioClip hitSound;
    public bool isReflectDamage = false;
    public Skill attackerSkill;

    public Entity knockbackPivotEntity = null;
    public bool fromNormalBullet = false;

    /// <summary>
    /// Every other field keeps its initializer, e.g. hitPosition 2 and useSkillKnockback true,
    /// until the caller overrides it.
    /// </summary>
    public DoDamageInfo(Entity _attacker, AttackDefenseType _attackerAttackDefenseType, int _attackPoint) {
      attacker = _attacker;
      attackerAttackDefenseType = _attackerAttackDefenseType;
      attackPoint = _attackPoint;
    }
  }

  /// <summary>
  /// One applied instance of an effect on a defender, holding its running value, elapsed time and
  /// any duration VFX or effect string attached to the defender.
  /// </summary>
  public class EffectContainer {
    public Skill skill;
    public Entity attacker;
    public Entity defender;
    public Entity effectTarget;
    public EffectInfo effectInfo;

    public float currentValue;
    public float elapsedTime;

    /// <summary>
    /// Starts true, so a container counts as canceled until setData sets IsCanceled to false.
    /// </summary>
    bool isCanceled = true;
    public bool showEffectIcon = true;
    public string casterName = string.Empty;

    public bool istForHUDMessage = false;
    public bool isFirstEntityTarget = false;
    public int targetEntityCount = 0;
    public Effect applyEffect = null;
    public GameObject durationVFX = null;
    public bool useDurationVfxTable = false;
    public int durationVfxPriority = -1;
    public Transform durationEffectStr = null;

    /// <summary>
    /// Returns false when the effect must not be applied; the references are stored first because
    /// the checks and the IsCanceled setter below read the fields.
    /// </summary>
    public bool setData(Entity attacker, Entity defender, Entity effectTarget, Skill skill, EffectInfo effectInfo, bool isFirstEffectInfo, Effect applyEffect) {
      this.skill = skill;
      this.attacker = attacker;
      this.defender = defender;
      this.effectTarget = effectTarget;
      this.effectInfo = effectInfo;
      this.elapsedTime = 0;
      this.applyEffect = applyEffect;

      // Runs the setter's non-cancel branch, which can create the duration VFX and effect string
      // for a timed effect before the checks below decide the result.
      IsCanceled = false;
      // The icon shows only for the first effect info of a skill that is not PassiveContinous.
      if (this.skill.skillType == SkillType.PassiveContinous || isFirstEffectInfo == false) {
        showEffectIcon = false;
      } else {
        showEffectIcon = true;
      }

      // ThirdPower defenders reject every disorder effect; effectInfo was assigned above, so
      // isDisorderEffect tests this effect's type.
      if (defender.team == Team.ThirdPower)
      {
        if (isDisorderEffect(effectInfo.type))
          return false;
      }

      // False here covers immunity (with a HUD message), Confuse on a provoked defender, and
      // Provoke on a null or self defender.
      if (setDataConditionDisorder(attacker, defender, effectTarget, skill, effectInfo, isFirstEffectInfo, applyEffect) == false) {
        return false;
      }

      // An Unbeatable defender rejects any Debuff-genus effect, not only the disorder types
      // screened above.
      if (defender.Unbeatable && effectInfo.genus == EffectInfo.Genus.Debuff) {
        return false;
      }

      // Does not reject anything; it only reserves removal of existing effects that the incoming
      // immunity now blocks.
      setDataConditionImmune(attacker, defender, effectTarget, skill, effectInfo, isFirstEffectInfo, applyEffect);

      // Permanent max HP/MP changes are applied to the defender right away. Every other type only
      // stores its starting value, evaluated at time 0.
      switch(effectInfo.type) {
      case EffectType.ChangeMaxHP :
        if (effectInfo.kind == EffectInfo.Kind.Permanence) {
          defender.excuteChangeMaxHp(this);
        }
        break;
      case EffectType.ChangeMaxMP :
        if (effectInfo.kind == EffectInfo.Kind.Permanence) {
          defender.excuteChangeMaxMp(this);
        }
        break;
      default :
        currentValue = this.effectInfo.getEffectValueByValueType(effectTarget, 0);
        break;
      }

      return true;
    }

    /// <summary>
    /// Decides per disorder type whether the defender is immune, must drop to Idle, or has its
    /// skill interrupted; Unbeatable counts as immunity to each of them.
    /// </summary>
    public bool setDataConditionDisorder(Entity attacker, Entity defender, Entity effectTarget, Skill skill, EffectInfo effectInfo, bool isFirstEffectInfo, Effect applyEffect) {
      // changeStateToIdle and isCancelSkill are applied together after the switch, so one
      // isChangeableState check covers Stun, Freeze, Sleep and Confuse.
      bool changeStateToIdle = false;
      bool isCancelSkill = false;
      bool isImmune = false;
      switch (effectInfo.type) {
      case EffectType.Stun :
        if (defender.IgnoreStun || defender.Unbeatable) {
          isImmune = true;
        } else {
          changeStateToIdle = true;
          isCancelSkill = true;
        }
        break;
      case EffectType.Silence :
        if (defender.IgnoreSilence || defender.Unbeatable) {
          isImmune = true;
        }
        break;
      case EffectType.Freeze :
        if (defender.IgnoreFreeze || defender.Unbeatable) {
          isImmune = true;
        } else {
          changeStateToIdle = true;
        }
        break;
      case EffectType.Horror :
        if (defender.IgnoreHorror || defender.Unbeatable) {
          isImmune = true;
        } else {
          isCancelSkill = true;
          // Horror moves the defender into the Horror state instead of Idle, and the same check
          // lets it break a Skill state.
          if (isChangeableState(defender.GetState, isCancelSkill)) {
            defender.StartCoroutine(defender.WillChangeState(State.Horror, true));
          }
        }
        break;
      case EffectType.Sleep :
        if (defender.IgnoreSleep || defender.Unbeatable) {
          isImmune = true;
        } else {
          changeStateToIdle = true;
          isCancelSkill = true;
        }
        break;
      case EffectType.Confuse :
        if (defender.IgnoreConfuse || defender.Unbeatable) {
          isImmune = true;
        } else if (defender.Provoke) {
          return false;
        } else {
          changeStateToIdle = true;
          isCancelSkill = true;
          // Clears the confused defender's target.
          defender.SetTarget(null, true);
        }
        break;
      case EffectType.Provoke :
        // Provoke from an entity onto itself is refused; otherwise a pending Confuse is removed,
        // so Provoke and Confuse do not coexist.
        if (defender == null || defender == attacker) {
          return false;
        } else {
          defender.ReserveRemoveEffect(EffectType.Confuse);
        }
        break;
      }

      // The immune message is formatted with the caster name and the skill name, then the effect
      // is refused.
      if (isImmune) {
        string message = StringManager.GetGameMessage(eGameMessage.HUD_TYPE_47);
        string msg = string.Format(message, attacker.GetCasterName(), skill.Name);
        GameManager.instance.GetHud().SendMessage("setMessage", msg);
        return false;
      }

      // Freeze passes isCancelSkill false, so a defender in Skill keeps casting; Stun, Sleep and
      // Confuse pass true and interrupt it.
      if (changeStateToIdle && isChangeableState(defender.GetState, isCancelSkill)) {
        defender.StartCoroutine(defender.WillChangeState(State.Idle, true));
      }

      return true;
    }

    /// <summary>
    /// Runs only for immunity-granting effects: each Ignore type purges its matching disorder, and
    /// Unbeatable purges all six disorders plus Debuff-genus, damage and MP-loss effects.
    /// </summary>
    public void setDataConditionImmune(Entity attacker, Entity defender, Entity effectTarget, Skill skill, EffectInfo effectInfo, bool isFirstEffectInfo, Effect applyEffect) {
      switch (effectInfo.type) {
      case EffectType.Unbeatable :
        defender.ReserveRemoveEffect(EffectType.Stun);
        defender.ReserveRemoveEffect(EffectType.Silence);
        defender.ReserveRemoveEffect(EffectType.Freeze);
        defender.ReserveRemoveEffect(EffectType.Horror);
        defender.ReserveRemoveEffect(EffectType.Sleep);
        defender.ReserveRemoveEffect(EffectType.Confuse);
        defender.ReserveRemoveEffect(EffectInfo.Genus.Debuff);
        defender.ReserveRemoveEffect(EffectType.PhysicalDamage);
        defender.ReserveRemoveEffect(EffectType.MagicalDamage);
        defender.ReserveRemoveEffect(EffectType.DecreaseMP);
        defender.ReserveRemoveEffect(EffectType.DamageMP);
        break;

      case EffectType.IgnoreStun :
        defender.ReserveRemoveEffect(EffectType.Stun);
        break;
      case EffectType.IgnoreSilence :
        defender.ReserveRemoveEffect(EffectType.Silence);
        break;
      case EffectType.IgnoreFreeze :
        defender.ReserveRemoveEffect(EffectType.Freeze);
        break;
      case EffectType.IgnoreHorror :
        defender.ReserveRemoveEffect(EffectType.Horror);
        break;
      case EffectType.IgnoreSleep :
        defender.ReserveRemoveEffect(EffectType.Sleep);
        break;
      case EffectType.IgnoreConfuse :
        defender.ReserveRemoveEffect(EffectType.Confuse);
        break;
      }
    }

    /// <summary>
    /// Example: a defender in Skill hit by Freeze gives false, the same defender hit by Stun gives
    /// true, and a Knockback defender gives false for both.
    /// </summary>
    public bool isChangeableState(State state, bool isCancelSkill) {
      switch (state) {
      case State.Die :
      case State.Knockback :
      case State.Extinction :
        return false;

      default :
        if (isCancelSkill == false && state == State.Skill) {
          return false;
        }
        break;
      }
      return true;
    }

    /// <summary>
    /// Reads the container's own effectInfo.type; setData calls it after assigning effectInfo, so
    /// it tests the effect being applied.
    /// </summary>
    public bool isDisorderEffect(EffectType effectType)
    {
      switch (effectInfo.type)
      {
        case EffectType.Stun:
        case EffectType.Silence:
        case EffectType.Freeze:
        case EffectType.Horror:
        case EffectType.Sleep:
        case EffectType.Provoke:
        case EffectType.Confuse:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Debug text only; the bool tests on the entity fields use Unity's object conversion, so
    /// destroyed entities print as null, but effectInfo must be non-null.
    /// </summary>
    public string ToString() {
      return "skill : " + (skill != null ? skill.Name : "null") +
             ", attacker : " + (attacker ? attacker.NameDebug : "null") +
             ", defender : " + (defender ? defender.NameDebug : "null") +
             ", effectTarget : " + (effectTarget ? effectTarget.NameDebug : "null") +
             ", effectInfo : " + effectInfo.type.ToString() +
             ", currentValue : " + currentValue +
             ", elapsedTime : " + elapsedTime +
             ", isCanceled : " + IsCanceled +
             ", showEffectIcon : " + showEffectIcon +
             ", casterName : " + casterName +
             ", istForHUDMessage : " + istForHUDMessage +
             ", isFirstEntityTarget : " + isFirstEntityTarget +
             ", targetEntityCount : " + targetEntityCount
             ;
    }

    /// <summary>
    /// A plain method on a non-MonoBehaviour class, so Unity never calls it; it runs when
    /// IsCanceled is set true.
    /// </summary>
    public void OnDestroy() {
      OnDurationVFXDestroy();
      OnDurationEffectStringDestroy();
    }

    /// <summary>
    /// Acts only while the defender still holds this VFX: the auto-destroy type is destroyed at
    /// once, and the soft-landing type is asked to wind down. If the object has neither component,
    /// only the reference is dropped.
    /// </summary>
    private void OnDurationVFXDestroy() {
      if (durationVFX != null && defender.HasEffect(durationVFX)) {
        ParticleAutoDestroy particleAutoDestroy = durationVFX.GetComponent<ParticleAutoDestroy>();
        if (particleAutoDestroy != null) {
          particleAutoDestroy.isSmoothDestroy = false;
          GameObject.Destroy(durationVFX);
        } else {
          ParticleSoftLandingDestroy softLandingDestroy = durationVFX.GetComponent<ParticleSoftLandingDestroy>();
          if (softLandingDestroy != null) {
            softLandingDestroy.isSmoothDestroy = false;
            softLandingDestroy.TrySoftLanding();
          }
        }

        durationVFX = null;

        if (useDurationVfxTable) {
          // Table-driven VFX have priorities, so the defender reorders its remaining duration VFX
          // after one goes away.
          defender.EffectDurationVfxOrder();
        }
      }
    }

    /// <summary>
    /// Instantiates the shared effect-string prefab under the defender, copies the prefab's
    /// localScale onto the instance, and passes the text through SetEffectString.
    /// </summary>
    private void CreateDurationEffectString(string effectString) {
      durationEffectStr = ObjectManager.instance.CreateInstance(GameManager.instance.durationEffectStrObj, Vector3.zero, Quaternion.identity, defender.transform);
      durationEffectStr.localScale = GameManager.instance.durationEffectStrObj.localScale;

      durationEffectStr.SendMessage("SetEffectString", effectString);
    }

    /// <summary>
    /// Can be called with nothing attached; the reference is always cleared afterwards.
    /// </summary>
    private void OnDurationEffectStringDestroy() {
      if (durationEffectStr != null) {
        GameObject.Destroy(durationEffectStr.gameObject);
      }

      durationEffectStr = null;
    }

    /// <summary>
    /// Setting true tears down visuals; setting false builds them, but only for timed effects
    /// (effectTime &gt; 0) that carry an applyEffect.
    /// </summary>
    public bool IsCanceled {
      get {
        return isCanceled;
      }

      set {
        if( value ) {
          OnDestroy();
        }
        else {
          if (applyEffect != null && 0 < effectInfo.effectTime) {
            string durationVisualFX = applyEffect.durationVisualFX;
            int durationTargetPositionIndex = applyEffect.durationTargetPositionIndex;

            // 다른 skillEffect에서 override 적용
            EffectDurationVfxData overrideEffectDuraionVfx;
            // A table row keyed by effect type replaces the VFX name and position index, and
            // records table use and priority for later reordering.
            if (GameFramework.Instance._DurationVfxTable.GetData((int)effectInfo.type, out overrideEffectDuraionVfx)) {
              durationVisualFX = overrideEffectDuraionVfx.durationVfx;
              durationTargetPositionIndex = overrideEffectDuraionVfx.vfxTargetIndex;
              useDurationVfxTable = true;
              durationVfxPriority = overrideEffectDuraionVfx.priority;

              // The effect string comes only from the table row; the old string is destroyed
              // first, so re-applying does not stack text objects.
              if (!string.IsNullOrEmpty(overrideEffectDuraionVfx.effectString)) {
                OnDurationEffectStringDestroy();
                CreateDurationEffectString(overrideEffectDuraionVfx.effectString);
              }
            }
            

            // "0" counts as no VFX and dead defenders get none; any previous VFX is removed first,
            // so setting false twice leaves a single instance.
            if (!string.IsNullOrEmpty(durationVisualFX) && durationVisualFX != "0" && !defender.IsDead) {
              OnDurationVFXDestroy();
              durationVFX = defender.EffectDurationVfx(effectInfo.effectTime, durationTargetPositionIndex, durationVisualFX);
            }

            if (useDurationVfxTable) {
              defender.EffectDurationVfxOrder();
            }
          }
        }
        // Stored after the side effects run.
        isCanceled = value;
      }
    }
  }

  /// <summary>
  /// Arguments for applying one effect unit to a target, bundled so they can be passed around as
  /// one object; the pivot entity and knockback flag are optional.
  /// </summary>
  public class ApplyEffectUnitInfo {
    public Entity attacker;
    public Skill skill;
    public EffectInfo effectInfo;
    public bool istForHUDMessage;
    public bool isFirstEntityTarget;
    public int targetEntityCount;
    public EffectContainer effectContainer;

    public bool calledDotCoroutine;

    public Entity pivotEntity = null;
    public bool useSkillKnockback = true;

    public ApplyEffectUnitInfo(Entity _attacker, Skill _skill, EffectInfo _effectInfo, bool _istForHUDMessage, bool _isFirstEntityTarget, int _targetEntityCount, EffectContainer _effectContainer, bool _calledDotCoroutine, Entity _pivotEntity = null, bool _useSkillKnockback = true) {		
      attacker = _attacker;
      skill = _skill;
      effectInfo = _effectInfo;
      istForHUDMessage = _istForHUDMessage;
      isFirstEntityTarget = _isFirstEntityTarget;
      targetEntityCount = _targetEntityCount;
      effectContainer = _effectContainer;

      calledDotCoroutine = _calledDotCoroutine;

      pivotEntity = _pivotEntity;
      useSkillKnockback = _useSkillKnockback;
    }
  }

  /// <summary>
  /// Bonus stats that applyToEntity adds onto an entity.
  /// </summary>
  private class AddedStatus {
    public float attackPointPhysical_rate;
    public float attackPointMagical_rate;
    public float defensePointPhysical_rate;
    public float defensePointMagical_rate;
    public float maxHP_rate;
    public float maxMP_rate;

    public float attackPointPhysical_add;
    public float attackPointMagical_add;
    public float defensePointPhysical_add;
    public float defensePointMagical_add;
    public float maxHP_add;
    public float maxMP_add;
    public float moveSpeed_add;
    public float attackRange_add;
    public int[] armorPropertyValues_add = new int[4];
    public float criticalProbability_add;
    public float criticalProbability_rate;
    public float damageReflect_rate;
    public float damageAbsorb_rate;

    /// <summary>
    /// Rates apply to the current values first, then flat additions, each truncated to int; e.g.
    /// attack 100 with rate 0.1 and add 5 gives 110 then 115. Each call adds on top of whatever the
    /// entity already has.
    /// </summary>
    public void applyToEntity(Entity entity) {
      if (attackPointPhysical_rate != 0) {
        entity.attackPointPhysical += (int)(entity.attackPointPhysical * attackPointPhysical_rate);
      }
      if (attackPointMagical_rate != 0) {
        entity.attackPointMagical += (int)(entity.attackPointMagical * attackPointMagical_rate);
      }
      if (defensePointPhysical_rate != 0) {
        entity.defensePointPhysical += (int)(entity.defensePointPhysical * defensePointPhysical_rate);
      }
      if (defensePointMagical_rate != 0) {
        entity.defensePointMagical += (int)(entity.defensePointMagical * defensePointMagical_rate);
      }
      if (maxHP_rate != 0) {
        entity.maxHP += (int)(entity.maxHP * maxHP_rate);
      }
      if (maxMP_rate != 0) {
        entity.maxMP += (int)(entity.maxMP * maxMP_rate);
      }
      if (attackPointPhysical_add != 0) {
        entity.attackPointPhysical += (int)attackPointPhysical_add;
      }
      if (attackPointMagical_add != 0) {
        entity.attackPointMagical += (int)attackPointMagical_add;
      }
      if (defensePointPhysical_add != 0) {
        entity.defensePointPhysical += (int)defensePointPhysical_add;
      }
      if (defensePointMagical_add != 0) {
        entity.defensePointMagical += (int)defensePointMagical_add;
      }
      if (maxHP_add != 0) {
        entity.maxHP += (int)maxHP_add;
      }
      if (maxMP_add != 0) {
        entity.maxMP += (int)maxMP_add;
      }
      if (moveSpeed_add != 0) {
        entity.moveSpeed += moveSpeed_add;
      }
      if (attackRange_add != 0) {
        entity.attackRange += attackRange_add;
      }
      if (criticalProbability_rate != 0) {
        // The rate gain is truncated before adding, e.g. 12.5 × 0.1 = 1.25 adds 1, while the flat
        // add below keeps its fraction.
        entity.criticalProbability += (int)((entity.criticalProbability) * criticalProbability_rate);
      }
      if (criticalProbability_add != 0) {
        entity.criticalProbability += criticalProbability_add;
      }
      // Reflect and absorb rates are summed, not multiplied.
      if (damageReflect_rate != 0) {
        entity.damageReflect_rate += damageReflect_rate;
      }
      if (damageAbsorb_rate != 0) {
        entity.damageAbsorb_rate += damageAbsorb_rate;
      }
    }
  }

  enum eRunaway {
    Success,
    NeedRange,
    Not
  }

  enum GlobalCool
  {
    Enemy,
    Troops,
    PvpParty,
    None
  }

  private class SkillCondition {
    public Skill skill;
    public int skillIndex;
    bool enable;

    public bool Enable {
      get {
        return enable;
      }

      // Every assignment clears the skill's conditions, even when the value does not change.
      set {
        enable = value;
        if (skill != null) {
          skill.ClearConditions();
        }
      }
    }
  }

  /// <summary>
  /// Shows the keep-FX, sets the unbeatable flag for `second` seconds of scaled time (5 by
  /// default), then clears the flag and removes the FX.
  /// </summary>
  IEnumerator ProcessUnbeatable(float second = 5.0f) {
    string strFXName = "FX_CM_Buff_Unbeatable_Guild";
    DoOnlyVfx_Keep( strFXName );
    m_bUnbeatable = true;
    yield return new WaitForSeconds(second);
    m_bUnbeatable = false;
    DeleteKeepFX( strFXName );
    yield return null;
  }

  /// <summary>
  /// Finishes on its first step without yielding anything.
  /// </summary>
  IEnumerator ProcessCorpse() {
    yield break;
  }

  /// <summary>
  /// Sinks the entity at 0.5 units per second, accumulating fDestroyTime, until y ≤ -5, then
  /// reserves destruction; from y = 0 this takes about 10 seconds.
  /// </summary>
  IEnumerator ProcessExtinction() {
    while (this.transform.position.y > -5f) {
      fDestroyTime += Time.deltaTime;

      float x = this.transform.position.x;
      float y = this.transform.position.y - (Time.deltaTime * 0.5f);
      float z = this.transform.position.z;
      this.transform.position = new Vector3(x, y, z);
        
      yield return null;
    }
    ReserveDestroy();

    yield break;
  }

  /// <summary>
  /// Entities without NPC data are never defenders; for the rest the class type is read from
  /// GetUniqueData.
  /// </summary>
  public bool isDefender()
  {
    NPCData npc = GetNpcData();
    if (npc != null)
      return GetUniqueData().eTroopClassType == TroopClassType.Defender;

    return false;
  }

  /// <summary>
  /// The clamp writes pushDamping back, so later knockbacks also see at least 1. Speed falls
  /// linearly, e.g. power 4 with damping 2 lasts 2 s and covers about 4 units.
  /// </summary>
  IEnumerator ProcessPush(Vector3 direction, float power) {
    if (pushDamping <= 1f) {
      pushDamping = 1f;
    }

    while (power > 0) {
      transform.position += (direction * power * Time.deltaTime);

      power -= pushDamping * Time.deltaTime;

      yield return null;
    }
  }

  /// <summary>
  /// Clears the current skill index, plays the chosen damage animation, waits its full length, then
  /// resumes Attack rather than Idle.
  /// </summary>
  IEnumerator ProcessDamage() {
    currentSkillIndex = -1;

    string damageAnimationName = damageAnimationNames[damageAnimationIndex];
    PlayAnimation(damageAnimationName, 0.2f);

    yield return new WaitForSeconds(GetAnimationLength(damageAnimationName));

    ChangeState(State.Attack);
  }

  /// <summary>
  /// Knockback lasts 80% of the hit animation, e.g. 1.0 s gives 0.8 s; a zero length keeps the old
  /// KnockbackTime, and the new value stays set afterwards.
  /// </summary>
  IEnumerator ProcessDamage_FromSkill() {
    float animTime = GetAnimationLength(damageAnimNameForSkill);

    isKnockback = true;
    float prevKnockbackTime = KnockbackTime;
    KnockbackTime = animTime * 0.8f;
    if (KnockbackTime <= 0) {
      KnockbackTime = prevKnockbackTime;
    }
    PlayAnimation(damageAnimNameForSkill, 0.2f);
    ChangeState(State.Knockback);
    // ProcessKnockback is started by name, so stopping it by name ends any earlier run before a
    // fresh one starts.
    StopCoroutine("ProcessKnockback");
    yield return StartCoroutine("ProcessKnockback");
    isKnockback = false;

    // A dead entity stays in its current state instead of returning to Idle.
    if (IsAlive) {
      ChangeState(State.Idle);
    }
  }

  /// <summary>
  /// Same flow as ProcessDamage_FromSkill, but timed and animated by the skill-damage animation.
  /// </summary>
  IEnumerator ProcessDamageSkill_FromSkill() {
    float animTime = GetAnimationLength(damageSkillAnimNameForSkill);

    isKnockback = true;
    float prevKnockbackTime = KnockbackTime;
    KnockbackTime = animTime * 0.8f;
    if (KnockbackTime <= 0) {
      KnockbackTime = prevKnockbackTime;
    }
    PlayAnimation(damageSkillAnimNameForSkill, 0.2f);
    ChangeState(State.Knockback);
    StopCoroutine("ProcessKnockback");
    yield return StartCoroutine("ProcessKnockback");
    isKnockback = false;

    if (IsAlive) {
      ChangeState(State.Idle);
    }
  }

  /// <summary>
  /// Distance is KnockbackPower minus pushDamping, zero below 1 and halved for the player's team;
  /// e.g. power 5 and damping 1 give 4, or 2 for allies.
  /// </summary>
  IEnumerator ProcessKnockback() {
    float distance = KnockbackPower - pushDamping;
    distance = (distance < 1) ? 0 : distance;

    if (team == GameManager.instance.player.team) {
      distance *= 0.5f;
    }
    if (distance > 0 && KnockbackTime > 0) {
      Vector3 spos = transform.position;
      Vector3 epos = spos + (Vector3.Normalize(KnockbackDir) * distance);

      float elapsedTime = 0;
      bool isFirstLoop = true;
      // The first pass always runs; afterwards the loop ends once KnockbackTime has passed or the
      // entity is within about 0.14 units (0.02 squared) of the end point.
      while (isFirstLoop || (elapsedTime <= KnockbackTime && (epos - transform.position).sqrMagnitude > 0.02f)) {
        float ratio = Mathf.Clamp(elapsedTime / KnockbackTime, 0, 1);
        // The curve maps the time ratio to the fraction of the distance covered, so the curve's
        // shape sets the easing.
        float moveDis = GameManager.instance.knockbackVelocityGraph.Evaluate(ratio) * distance;
        Vector3 nextPos = spos + (Vector3.Normalize(KnockbackDir) * moveDis);

        // 적 캐릭터가 죽을 경우 Y값을 변경하기 위함.
        if (IsDead && team != GameManager.instance.player.team) {
          // Dead enemies are moved through the transform so their y can change; all other entities
          // stay under the nav agent.
          this.transform.position = nextPos;
        }
        else {
          agent.nextPosition = nextPos;
        }

        isFirstLoop = false; // 무조건 한번돌리기 위함.
        yield return null;
        // 스킬 포커싱시 및 네트워크 중지시 먼지 날림
        while (SkillFocusManager.IsFocusing() == true || GameManager.isPauseGame == true) {
          yield return null;
        }
        elapsedTime += Time.deltaTime;
      }
    }

    // A dead entity knocked off the terrain falls at 1.5 times the mean knockback speed plus 20
    // units per second downward until y ≤ -20; e.g. 4 units in 0.8 s gives 7.5 units per second
    // sideways.
    if (IsDead && IsInGameExtraType() == true && IsOnTerrain(this.transform.position) == false) {
      Vector3 offset = (Vector3.Normalize(KnockbackDir) * distance / KnockbackTime * 1.5f) + Vector3.down * 20f;
      while (this.transform.position.y > -20) {
        Vector3 nextPos = this.transform.position + (offset * Time.deltaTime);

        // 적 캐릭터라면 agent를 통한 움직임으로 Y값을 변경할 수 없음.
        if (IsDead && team != GameManager.instance.player.team) {
          this.transform.position = nextPos;
        }
        else {
          agent.nextPosition = nextPos;
        }

        yield return null;
        // 스킬 포커싱시 및 네트워크 중지시 먼지 날림
        while (SkillFocusManager.IsFocusing() == true || GameManager.isPauseGame == true) {
          yield return null;
        }
      }
    }
  }

  /// <summary>
  /// Distance is double the knockback distance and at least 1, so the entity always moves.
  /// </summary>
  IEnumerator ProcessKnockdown() {
    float distance = (KnockbackPower - pushDamping) * 2;
    distance = (distance < 1) ? 1 : distance;

    if (distance > 0) {
      Vector3 spos = transform.position;
      Vector3 epos = spos + (Vector3.Normalize(KnockbackDir) * distance);

      float smooth = 0.2f;
      float ftime = 0;
      while (ftime <= 1f) {
        ftime += Time.deltaTime;

        // Lerps from the current position, not the start, with t = ftime × 0.2, so each frame
        // closes part of the remaining gap over about one second.
        Vector3 nextPos = Vector3.Lerp(transform.position, epos, ftime * smooth);

        if (IsDead) {
          this.transform.position = nextPos;
        }
        else {
          agent.nextPosition = nextPos;
        }

        yield return null;
      }
    }
  }

  /// <summary>
  /// While another object holds skill focus or the game is paused, the agent's speed is set to 0;
  /// states not listed leave the speed as it is.
  /// </summary>
  public void ApplyMoveSpeed(State entityState) {

    if ((SkillFocusManager.IsFocusing() == true && SkillFocusManager.IsFocusObject(this.gameObject) == false) || GameManager.isPauseGame == true) {
      agent.speed = 0;
      return;
    }

    switch (entityState) {
      case State.Move :
        SetAnimationSpeed(moveAnimationName, ApproachAnimationSpeed);
        agent.speed = MoveSpeed;
        break;
      case State.Approach :
        SetAnimationSpeed(approachAnimationName, ApproachAnimationSpeed);
        agent.speed = MoveSpeed;
        bool adjustMoveSpeed = true;
        if (target == null || target.IsDead || IsInAppoachRange(target) == false) {
          adjustMoveSpeed = false;
        }
        if (adjustMoveSpeed) {
          // Within 10 units (squared distance under 100) of a live target in approach range, speed
          // and animation rise by 20%, e.g. MoveSpeed 3 becomes 3.6.
          if ((target.transform.position - transform.position).sqrMagnitude < 100) {
            float pushRate = 1.2f;
            if (agent.speed < MoveSpeed * pushRate) {
              agent.speed = MoveSpeed * pushRate;
              SetAnimationSpeed(approachAnimationName, ApproachAnimationSpeed * pushRate);
            }
          }
        }
        break;
      case State.RunawayAttack :
        SetAnimationSpeed(approachAnimationName, ApproachAnimationSpeed);
        agent.speed = MoveSpeed;
        break;
      case State.TurnArround :
        SetAnimationSpeed(approachAnimationName, ApproachAnimationSpeed);
        agent.speed = MoveSpeed;
        break;
    }
  }

  /// <summary>
  /// Scales the current attack or skill animation by AttackSpeedFactor; other states and missing
  /// data leave the animation speed unchanged.
  /// </summary>
  public void ApplyAttackSpeed(State entityState) {
    switch (entityState) {
      case State.Attack :
        if (currAttackData != null) {
          SetAnimationSpeed(currAttackData.animationName, AttackSpeedFactor);
        }
        break;
      case State.Skill :
        if (currSkillData != null) {
          SetAnimationSpeed(currSkillData.animationName, AttackSpeedFactor);
        }
        break;
    }
  }

  /// <summary>
  /// 이동가능한 상태인지 여부
  /// </summary>
  public bool IsMovableState()
  {
    // Relocation mode blocks every entity; Silence and Confuse do not block movement.
    if (GameManager.instance.TroopsRelocationMode)
      return false;

    if (state == State.Skill)
      return false;

    if (state == State.Knockback)
      return false;

    if (Stun == true)
      return false;

    if (Horror == true)
      return false;

    if (Freeze == true)
      return false;

    if (Sleep == true)
      return false;

    return true;
  }

  /// <summary>
  /// 타겟팅 가능한 상태인지 여부 
  /// </summary>
  public bool IsPossibleTargetingState()
  {
    // Freeze does not block targeting here, but an active provoker does.
    if (GameManager.instance.TroopsRelocationMode)
      return false;

    if (Stun == true)
      return false;

    if (Horror == true)
      return false;

    if (Sleep == true)
      return false;

    Entity provokeEntity = null;
    bool isProvoke = findProvokeEntity(out provokeEntity);
    if (isProvoke && provokeEntity != null)
    {
      return false;
    }

    return true;
  }

  /// <summary>
  /// 스킬 사용 가능한지 체크
  /// </summary>
  public bool IsUsableSkillStatus()
  {
    // Freeze and Confuse do not block skill use here; Silence does.
    if (GameManager.instance.TroopsRelocationMode)
      return false;

    if (Silence == true)
      return false;

    if (Stun == true)
      return false;

    if (Sleep == true)
      return false;

    if (Horror == true)
      return false;

    return true;
  }
}
