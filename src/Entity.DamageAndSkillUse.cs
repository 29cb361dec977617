/*
 * Resolves combat for an entity. DoDamage turns a DoDamageInfo into final damage: CalculateDamage
 * applies defense, a random roll and an element factor, then the result passes through
 * redirection, immunities, criticals and shields. That damage is applied to hp, the battle
 * summary, death or survival handling, reflection and aggro. Normal attacks and skills reach it
 * through DoDamageToTarget, DoSkill and its variants, and DoSkillEffectToTarget or
 * DoSkillEffectToProjectile, which pass each skill target's effect its target list. Helpers spawn
 * particle effects at hit points or bones, keep named effects until DeleteKeepFX, and track
 * summons on their leader so SummonEntityClear can destroy them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Entity : MonoBehaviour
{
/// <summary>
/// Returns the damage actually taken after shields, as a float. The early returns give 0 for dead
/// entities and DoNotAttack NPCs; chests that survive also return 0. Reflected hits
/// (isReflectDamage) use attackPoint directly, skip redirection and criticals, and never reflect
/// again.
/// </summary>
public float DoDamage(DoDamageInfo damageParam)
    {
      // Fires before the dead check, so a hero raises the damage event even when the hit is then
      // ignored.
      if (__bHero)
        ActionManager.kInst.Play(eGameEventAction.Action_Damage, (int) this.team, 0, 0, 0);
      if (this.IsDead)
        return 0.0f;
      if (this.m_npcExtraType == NPCExtraType.DoNotAttack)
        return 0.0f;
      // The hit particle is registered with AddEffect, and a DestroySender calls RemoveEffect when
      // it is destroyed, so the effect list drops it automatically.
      if ((UnityEngine.Object) damageParam.damageEffect != (UnityEngine.Object) null)
      {
        Transform particle1 = ObjectManager.instance.CreateParticle(damageParam.damageEffect, this.CalculateHitPosition(damageParam.hitPosition), Quaternion.identity, (Transform) null, true, 0);
        if ((bool) ((UnityEngine.Object) particle1))
        {
          this.AddEffect(particle1.gameObject);
          DestroySender destroySender = particle1.gameObject.AddComponent<DestroySender>();
          if ((bool) ((UnityEngine.Object) destroySender))
            destroySender.AddCaller(new DestroySender.callbackOnDestroy(this.RemoveEffect));
        }
      }
      // Only non-skill hits on entities with NPC data play a hit sound: bullet hits use
      // HitSoundFar, other hits HitSoundNear.
      if (damageParam.attackerSkill == null && this.m_NpcData != null)
      {
        string hitSoundNear = damageParam.fromNormalBullet ? this.HitSoundFar : this.HitSoundNear;
        SoundManager.kInst.PlaySound(hitSoundNear, this.transform.position, Camera.main.transform.position, 1f);
      }
      // Set when the critical roll succeeds; it later decides the skill push type, the damage
      // popup style and the critical FX.
      bool flag = false;
      float num2 = Entity.CalculateDamage(damageParam.attacker, damageParam.attackerAttackDefenseType, this, damageParam.attackPoint);
      if (!damageParam.isReflectDamage)
      {
        // Whatever the two redirect helpers do not return is removed from the damage. Example: 100
        // damage, friend helper returns 80 (20 diverted), skill helper returns 90 (10 more): num6
        // is 30 and the damage becomes 70.
        float num4 = 0.0f;
        float num5 = this.SkillEffect_SwitchToFriendHealTheDamage(num2);
        float num6 = num4 + (num2 - num5);
        if (damageParam.attackerSkill != null)
        {
          float num7 = this.SkillEffect_SwitchToPersonalHealTheSkillDamage(num2);
          num6 += num2 - num7;
        }
        num2 -= num6;
      }
      // Immunity checks come first, so Unbeatable or an ignore flag still zeroes a reflected hit.
      // The critical roll happens only in the final branch, where negative values from redirection
      // are first clamped to zero.
      if (this.Unbeatable)
        num2 = 0.0f;
      else if (damageParam.attackerAttackDefenseType == AttackDefenseType.Physical && this.IgnorePhysicalDamage)
        num2 = 0.0f;
      else if (damageParam.attackerAttackDefenseType == AttackDefenseType.Magical && this.IgnoreMagicalDamage)
        num2 = 0.0f;
      else if (damageParam.isReflectDamage)
        num2 = (float) damageParam.attackPoint;
      else if (damageParam.attackerSkill != null && this.HasSkillEffect(EffectType.SkillDamageImmune, EffectInfo.Kind.All))
        num2 = 0.0f;
      else
      {
        if ((double) num2 < 0.0)
          num2 = 0.0f;
        // Random.Range(0,1) below CriticalProbability counts as a critical: a probability of 0.25
        // crits about one hit in four. The multiplier comes from the defender's
        // CriticalDamageRateFactor.
        if ((UnityEngine.Object) damageParam.attacker != (UnityEngine.Object) null && (double) UnityEngine.Random.Range(0.0f, 1f) < (double) damageParam.attacker.CriticalProbability)
        {
          flag = true;
          num2 *= this.CriticalDamageRateFactor;
        }
      }
      // Physical reduction runs after the critical multiplier, so it scales the boosted value.
      if (damageParam.attackerAttackDefenseType == AttackDefenseType.Physical)
        num2 = this.SkillEffect_PhysicalDamageDecrease(num2);
      if ((double) num2 < 0.0)
        num2 = 0.0f;
      // The shield absorbs damage first and keeps the difference, which can go negative. Shield 30
      // vs damage 50: ShieldFactor becomes -20 and 20 gets through. Shield 30 vs damage 10:
      // ShieldFactor becomes 20 and 0 gets through.
      float shieldFactor = this.ShieldFactor;
      if ((double) shieldFactor > 0.0)
      {
        float num3 = shieldFactor - num2;
        this.ShieldFactor = num3;
        num2 = Mathf.Max(-num3, 0.0f);
      }
      // Knockback needs damage left after the shield, a non-reflected hit and a skill with
      // useSkillKnockback set.
      if ((double) num2 > 0.0 && !damageParam.isReflectDamage && (damageParam.attackerSkill != null && damageParam.useSkillKnockback))
      {
        bool flag1 = false;
        // All always pushes, NormalAttackOnly pushes only non-critical hits, CriticalAttackOnly
        // pushes only critical hits; any other push type never pushes.
        switch (damageParam.attackerSkill.pushType)
        {
          case SkillPushType.All:
            flag1 = true;
            break;
          case SkillPushType.NormalAttackOnly:
            if (!flag)
            {
              flag1 = true;
              break;
            }
            break;
          case SkillPushType.CriticalAttackOnly:
            if (flag)
            {
              flag1 = true;
              break;
            }
            break;
        }
        // ThirdPower entities are never knocked back. A pivot entity other than this one sets the
        // push origin; otherwise the attacker does.
        if (flag1 && this.team != Team.ThirdPower)
        {
          if ((UnityEngine.Object) damageParam.knockbackPivotEntity != (UnityEngine.Object) null && (UnityEngine.Object) this != (UnityEngine.Object) damageParam.knockbackPivotEntity)
            this.DoKnockback_And_Anim(damageParam.attackerSkill, damageParam.knockbackPivotEntity);
          else
            this.DoKnockback_And_Anim(damageParam.attackerSkill, damageParam.attacker);
        }
      }
      // The popup shows the damage truncated to an int, with the attacker and critical flag passed
      // along for display.
      if ((UnityEngine.Object) GameManager.instance.prefebDamageCnt != (UnityEngine.Object) null && GameManager.instance.showGameUI)
      {
        GameObject gameObject = UnityEngine.Object.Instantiate((UnityEngine.Object) GameManager.instance.prefebDamageCnt, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
        {
          gameObject.transform.parent = this.transform;
          gameObject.transform.GetComponent<scDamageScore>().SetDamageCnt((int) num2, damageParam.attacker, flag);
        }
      }
      if (flag)
        this.DoOnlyFX("FX_CM_Critical", 2, false);
      this.StopCoroutine("ChangeAmbColor");
      this.StartCoroutine(this.ChangeAmbColor(GlobalUtils.g_kDamageColor, GlobalUtils.g_fDamageColorDuration));
      // A Magic-class entity that is hit while holding a live target other than itself asks
      // GameManager for a friend and points that helper at the same target.
      if (this.GetClassType() == ClassType.Magic && (UnityEngine.Object) this.target != (UnityEngine.Object) null && (!this.target.IsDead && (UnityEngine.Object) this.target != (UnityEngine.Object) this))
      {
        Entity helpEntityFromFriend = GameManager.instance.CallHelpEntityFromFriend(this);
        if ((UnityEngine.Object) helpEntityFromFriend != (UnityEngine.Object) null)
          helpEntityFromFriend.SetTarget(this.target, false, false);
      }
      // Cached here and checked only in the survive branch, after retargeting, to stop chests from
      // reacting further.
      NPCExtraType npcExtraType = this.m_npcExtraType;
      // hp loses the integer part of the damage. hp 10.5, damage 3.9: hp becomes 7.5. When the
      // truncated damage is at least hp, hp is set to 0. Each write goes through the hp setter and
      // re-checks the BelowHPRate condition.
      if ((double) this.hp > (double) (int) num2)
        this.hp -= (float) (int) num2;
      else
        this.hp = 0.0f;
      // The battle summary and the attacker's absorb effect receive the untruncated float damage.
      GameManager.instance.battleSummary.addGivenDamagePoint(damageParam.attacker, num2);
      GameManager.instance.battleSummary.addReceivedDamagePoint(this, num2);
      if ((UnityEngine.Object) damageParam.attacker != (UnityEngine.Object) null)
        damageParam.attacker.ApplyAbsorbTargetDamage(num2, this);
      // Any hit that gets this far ends Sleep, including one reduced to 0 by a shield or immunity.
      if (this.Sleep)
        this.ReserveRemoveEffect(EffectType.Sleep);
      this.UpdateSkillCondition(SkillConditionType.NormalHit, true);
      // IsDead is read again after the hp change, so this branch runs on the hit that kills.
      if (this.IsDead)
      {
        this.diedPosition = this.transform.position;
        this.killer = damageParam.attacker;
        this.KillMission();
        GameManager.instance.battleSummary.addKillCount(damageParam.attacker, 1);
        this.ChangeState(Entity.State.Die, false, false);
        // flag2 ends up true for entities on the player's team, and for other teams only when they
        // are not already in knockback.
        bool flag1 = false;
        if (this.team == GameManager.instance.player.team)
          flag1 = false;
        else
          flag1 = true;
        bool flag2 = false;
        if (flag1 && !this.isKnockback)
          flag2 = true;
        else if (!flag1)
          flag2 = true;
        // The death push runs only if KnockbackTime is already positive. Its strength is attacker
        // pushDamping plus 4, directed away from the attacker. With no attacker it uses a fixed 5
        // along the entity's back.
        if ((double) this.KnockbackTime > 0.0 && flag2)
        {
          if ((UnityEngine.Object) damageParam.attacker != (UnityEngine.Object) null)
          {
            this.KnockbackPower = damageParam.attacker.pushDamping + 4f;
            this.KnockbackDir = this.transform.position - damageParam.attacker.transform.position;
          }
          else
          {
            this.KnockbackPower = 5f;
            this.KnockbackDir = -this.transform.forward;
          }
          // Resets the push to 0.3 seconds and restarts the named coroutine, so one knockback run
          // drives the body.
          this.KnockbackTime = 0.3f;
          this.StopCoroutine("ProcessKnockback");
          this.StartCoroutine("ProcessKnockback");
        }
      }
      else
      {
        // A surviving entity with no target retaliates against an enemy attacker.
        if ((UnityEngine.Object) this.target == (UnityEngine.Object) null && (UnityEngine.Object) damageParam.attacker != (UnityEngine.Object) null && damageParam.attacker.IsEnemy(this))
          this.SetTarget(damageParam.attacker, false, false);
        if (npcExtraType == NPCExtraType.Chest)
          return 0.0f;
        // Attacking, approaching, using a skill or being frozen keeps the current state; otherwise
        // the hit starts an approach.
        if (this.GetState != Entity.State.Attack && this.GetState != Entity.State.Approach && (this.GetState != Entity.State.Skill && !this.Freeze))
          this.ChangeState(Entity.State.Approach, false, false);
        // Reflection is skipped for reflected hits, so two reflecting entities cannot bounce
        // damage back and forth.
        if ((UnityEngine.Object) damageParam.attacker != (UnityEngine.Object) null && !damageParam.isReflectDamage)
        {
          float reflectPoint = this.ReflectDamage(num2);
          if ((double) reflectPoint > 0.0)
          {
            // The reflected hit has no effect, push or sound and is flagged isReflectDamage. The
            // attacker's DoDamage therefore uses reflectPoint as the damage and skips redirection,
            // criticals and further reflection.
            Entity.DoDamageInfo doDamageInfo = new Entity.DoDamageInfo(this, damageParam.attackerAttackDefenseType, (int) reflectPoint);
            doDamageInfo.skipDamageMotion = false;
            doDamageInfo.damageEffect = (Transform) null;
            doDamageInfo.pushPower = 0.0f;
            doDamageInfo.hitSound = (AudioClip) null;
            doDamageInfo.isReflectDamage = true;
            damageParam.attacker.DoDamage(doDamageInfo);
          }
        }
        // Aggro scales with the share of max HP lost: 50 damage on 500 MaxHP adds 0.1 times
        // damageToAggroFactor against the attacker.
        this.AddAggroPoint(damageParam.attacker, num2 / this.MaxHP * Entity.damageToAggroFactor);
        List<Entity> entityList = GameManager.instance.FindEntities();
        using (List<Entity>.Enumerator enumerator = entityList.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            Entity current = enumerator.Current;
            // Null, dead and self entries are skipped. Entities led by this one, such as its
            // summons, share aggro scaled by leaderDamageToAggroFactor. Entities whose hero is
            // this one gain a flat heroDamageToAggroFactor, but only when this entity uses the
            // Guard strategy.
            if (!((UnityEngine.Object) current == (UnityEngine.Object) null) && !current.IsDead && !((UnityEngine.Object) current == (UnityEngine.Object) this))
            {
              if ((UnityEngine.Object) current.leader == (UnityEngine.Object) this)
                current.AddAggroPoint(damageParam.attacker, num2 / this.MaxHP * Entity.leaderDamageToAggroFactor);
              if ((UnityEngine.Object) current.hero == (UnityEngine.Object) this && this.battleStrategy == BattleStrategy.Guard)
                current.AddAggroPoint(damageParam.attacker, Entity.heroDamageToAggroFactor);
            }
          }
        }
      }
      // Returns the post-shield damage, including 0 for blocked hits, so callers see what was
      // actually applied.
      return num2;
    }

    /// <summary>
    /// Picks the defense-changing effect type that matches the attack type (physical or magical)
    /// and returns whether the defender has such an effect, with its flat value and rate.
    /// </summary>
    private static bool getDefensePointValueRate(Entity defender, AttackDefenseType attackDefenseType, out float out_DPointValue, out float out_DPointRate)
    {
      EffectType effectType;
      if (attackDefenseType == AttackDefenseType.Physical)
      {
        effectType = EffectType.PhysicalChangeDefensePoint;
      }
      else
      {
        effectType = EffectType.MagicalChangeDefensePoint;
      }
      return defender.GetEffectValueAndRate(effectType, out out_DPointValue, out out_DPointRate);
    }

    /// <summary>
    /// Base damage before redirection and criticals. Defense is adjusted by any defense effect,
    /// reduced by the defense formula, multiplied by a random roll, then raised or lowered by the
    /// element relation. Any result at or below zero becomes 1.
    /// </summary>
    private static float CalculateDamage(Entity attacker, AttackDefenseType attackerAttackDefenseType, Entity defender, int attackPoint_)
    {
      int defensePoint = defender.GetDefensePoint(attackerAttackDefenseType);
      float value1 = UnityEngine.Random.Range(GLOBAL_DamageRandomValueRangeBegin, GLOBAL_DamageRandomValueRangeEnd);

      float DPointValue;
      float DPointRate;
      float _defensePoint = defensePoint;
      if (getDefensePointValueRate(defender, attackerAttackDefenseType, out DPointValue, out DPointRate))
      {
          // Rate scales defense and the flat value is truncated before adding: defense 100, rate
          // 1.2, value 15.7 gives 120 + 15 = 135.
          _defensePoint = defensePoint * DPointRate;
          _defensePoint += (int)DPointValue; 
      }       

      float num1 = Entity.CalculateDefaultDamage(attackPoint_, _defensePoint);
      float num2 = num1 * value1;
      float damagePropertyFactor = Entity.CalculatePropertyDamageFactor(attacker, defender);
      // The element factor is a fraction added on top: 80 damage with a factor of 0.25 gives 100,
      // and with -0.25 gives 60.
      float num3 = num2 + num2 * damagePropertyFactor;
      if ((double) num3 <= 0.0)
        num3 = 1f;
      return num3;
    }

    /// <summary>
    /// Defense reduces attack by defense / (defense + BaseWeight). With defense equal to
    /// BaseWeight, attack 200 becomes 200 - 200 * 0.5 = 100; defense 0 leaves attack unchanged.
    /// </summary>
    private static float CalculateDefaultDamage(int attackPoint_, float defensePoint)
    {
      return (float) attackPoint_ - (float) attackPoint_ * (defensePoint / (defensePoint + EntityStatusHelper.BaseWeight));
    }

    /// <summary>
    /// Returns 0 when either entity is missing or the element relation is neutral. Otherwise it
    /// returns the upper factor for Superior or the lower factor for Inferior, and the difficulty
    /// decides which pair of factors applies.
    /// </summary>
    private static float CalculatePropertyDamageFactor(Entity attacker, Entity defender)
    {
      float num1 = 0.0f;
      float num2 = EntityStatusHelper.PropertyUpperFactorNormal;
      float num3 = EntityStatusHelper.PropertyLowerFactorNormal;
      // A normal-mode battle with no dungeon table set keeps the Normal factors.
      if (GameManager.g_eGameMode == eGAMEMODE.Normal && (RecvGlobalValue.g_kStartDungeonTable == null || RecvGlobalValue.g_kStartDungeonTable.dungeonType == 0))
      {
        if (RecvGlobalValue.g_kStartDungeonTable != null)
        {
          // Difficulty 0, 1 and 2 select the Normal, Hard and VeryHard factors; any other value
          // keeps the Normal defaults.
          switch (RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
          {
            case 0:
              num2 = EntityStatusHelper.PropertyUpperFactorNormal;
              num3 = EntityStatusHelper.PropertyLowerFactorNormal;
              break;
            case 1:
              num2 = EntityStatusHelper.PropertyUpperFactorHard;
              num3 = EntityStatusHelper.PropertyLowerFactorHard;
              break;
            case 2:
              num2 = EntityStatusHelper.PropertyUpperFactorVeryHard;
              num3 = EntityStatusHelper.PropertyLowerFactorVeryHard;
              break;
          }
        }
      }
      else
      {
        // Any other game mode, or a dungeon table with a non-zero dungeonType, always uses the
        // VeryHard factors.
        num2 = EntityStatusHelper.PropertyUpperFactorVeryHard;
        num3 = EntityStatusHelper.PropertyLowerFactorVeryHard;
      }
      if ((bool) ((UnityEngine.Object) attacker) && (bool) ((UnityEngine.Object) defender))
      {
        PropertyRelation propertyRelation = GameUtil.GetPropertyRelation(attacker.propertyType, defender.propertyType);
        if (propertyRelation == PropertyRelation.Superior)
          num1 = num2;
        else if (propertyRelation == PropertyRelation.Inferior)
          num1 = num3;
      }
      return num1;
    }

      /// <summary>
      /// Each stat property reads and writes through its backing holder's get and set. Only the hp
      /// setter adds extra work.
      /// </summary>
      public int maxHP
      {
          get
          {
              return this.hMaxHP.get();
          }
          set
          {
              this.hMaxHP.set(value);
          }
      }

      public int maxMP
      {
          get
          {
              return this.hMaxMP.get();
          }
          set
          {
              this.hMaxMP.set(value);
          }
      }

      public int attackPointPhysical
      {
          get
          {
              return this.hAttackPointPhysical.get();
          }
          set
          {
              this.hAttackPointPhysical.set(value);
          }
      }

      public int attackPointMagical
      {
          get
          {
              return this.hAttackPointMagical.get();
          }
          set
          {
              this.hAttackPointMagical.set(value);
          }
      }

      public int defensePointPhysical
      {
          get
          {
              return this.hDefensePointPhysical.get();
          }
          set
          {
              this.hDefensePointPhysical.set(value);
          }
      }

      public int defensePointMagical
      {
          get
          {
              return this.hDefensePointMagical.get();
          }
          set
          {
              this.hDefensePointMagical.set(value);
          }
      }

      public int grade
      {
          get
          {
              return this.hGrade.get();
          }
          set
          {
              this.hGrade.set(value);
          }
      }

      public int enchant
      {
          get
          {
              return this.hEnchant.get();
          }
          set
          {
              this.hEnchant.set(value);
          }
      }

      public float moveSpeed
      {
          get
          {
              return this.hMoveSpeed.get();
          }
          set
          {
              this.hMoveSpeed.set(value);
          }
      }

      public float attackRange
      {
          get
          {
              return this.hAttackRange.get();
          }
          set
          {
              this.hAttackRange.set(value);
          }
      }

      public float hp
    {
      get
      {
        return this.hHP.get();
      }
      set
      {
        this.hHP.set(value);
        // Every hp write, whether damage, healing, Die or a direct assignment, re-evaluates skills
        // that trigger below an HP rate.
        this.UpdateSkillCondition(SkillConditionType.BelowHPRate, true);
      }
    }

      public float mp
      {
          get
          {
              return this.hMP.get();
          }
          set
          {
              this.hMP.set(value);
          }
      }

      /// <summary>
      /// The base attack of the normal attack type is passed through its attack-change effect and
      /// truncated to an int. Any type other than Physical uses the magical stat. A log line is
      /// written whenever an effect changes the value.
      /// </summary>
      public int NormalAttackPoint
    {
      get
      {
        if (this.noramlAttackDefenseType == AttackDefenseType.Physical)
        {
          float num = this.GetEffectValue(EffectType.PhysicalChangeAttackPoint, (float) this.attackPointPhysical);
          if ((double) num != (double) this.attackPointPhysical)
            Debug.Log((object) string.Format("Effect, This({0}), PhysicalChangeAttackPoint GetEffectValue({1}), this.attackPointPhysical({2})", (object) this.Name, (object) num, (object) this.attackPointPhysical));
          return (int) num;
        }
        float num1 = this.GetEffectValue(EffectType.MagicalChangeAttackPoint, (float) this.attackPointMagical);
        if ((double) num1 != (double) this.attackPointMagical)
          Debug.Log((object) string.Format("Effect, This({0}), MagicalChangeAttackPoint GetEffectValue({1}), this.magicalPointPhysical({2})", (object) this.Name, (object) num1, (object) this.attackPointMagical));
        return (int) num1;
      }
    }

      public int GetDefensePoint(AttackDefenseType attackDefenseType)
    {
      // Any type other than Physical reads the magical defense.
      return attackDefenseType == AttackDefenseType.Physical ? this.defensePointPhysical : this.defensePointMagical;
    }

      /// <summary>
      /// Returns false for a missing skill array, an index out of range, an empty slot or a skill
      /// type that is not handled. Otherwise it returns the result of the matching handler for that
      /// type.
      /// </summary>
      public bool DoSkill(int skillIndex, bool autoFire = false)
    {
      if (this.skillDatas == null || 0 > skillIndex || skillIndex >= this.skillDatas.Length)
        return false;
      SkillData skillData = this.skillDatas[skillIndex];
      if (skillData == null)
        return false;
      Skill skill = skillData.skill;
      if (skill.skillType == SkillType.ActiveFire)
        return this.DoSkillActiveFire(skillIndex, autoFire);
      if (skill.skillType == SkillType.ActiveToggle)
        return this.DoSkillActiveToggle(skillIndex, autoFire);
      if (skill.skillType == SkillType.PassiveContinous)
        return this.DoSkillPassiveContinous(skillIndex);
      if (skill.skillType == SkillType.PassiveFire)
        return this.DoSkillPassiveFire(skillIndex);
      return false;
    }

      /// <summary>
      /// nextSkillIndex of -1 means nothing is queued. The reservation is cleared only when the
      /// skill actually fires, so a failed attempt stays queued.
      /// </summary>
      public bool DoNextSkill()
    {
      if (this.nextSkillIndex == -1)
        return false;
      if (!this.DoSkill(this.nextSkillIndex, true))
        return false;
      GameManager.instance.reserveSkillManager.ClearReservation(this);
      return true;
    }

      public bool DoSynergySkill(int setTableID)
    {
      SetData data;
      if (!GameFramework.Instance._SetTable.GetData((uint) setTableID, out data))
        return false;
      bool flag = false;
      // A set effect holds up to two skill IDs, and 0 means an empty slot. A table error or an
      // invalid first target in either slot returns false at once, even if the first skill was
      // already applied. Otherwise the result is true if any skill applied.
      for (int index = 0; index < 2; ++index)
      {
        if (data.effect.skillIDs[index] > 0U)
        {
          Skill skillData;
          if (GameFramework.Instance._SkillTable.GetData(data.effect.skillIDs[index], out skillData))
          {
            skillData.from = Skill.From.SetData;
            if (skillData.CheckTableSettingErorr())
            {
              Debug.LogError((object) ("DoSynergySkill SkillType error : " + (object) skillData.skillType));
              return false;
            }
            if (!this.ValidSkillFirstTarget(skillData, 0.0f))
              return false;
            if (this.DoSkillEffectToTarget(skillData, (Transform) null, false, (AudioClip) null))
              flag = true;
          }
        }
      }
      return flag;
    }

      /// <summary>
      /// Runs the accessory's ItemEffect skill through the same validation and apply steps as set
      /// skills. It fails when either table lookup, the table check or the first-target check
      /// fails.
      /// </summary>
      public bool DoItemSkill(int accessoryTableID)
    {
      AccessoryData data;
      if (!GameFramework.Instance._AccessoryTable.GetData((uint) accessoryTableID, out data))
      {
        return false;
      }
      Skill skillData;
      if (!GameFramework.Instance._SkillTable.GetData((uint) data.ItemEffect, out skillData))
      {
        return false;
      }
      skillData.from = Skill.From.AccessoryData;
      if (skillData.CheckTableSettingErorr())
      {
        Debug.LogError((object) ("DoSynergySkill SkillType error : " + (object) skillData.skillType));
        return false;
      }
      if (!this.ValidSkillFirstTarget(skillData, 0.0f))
      {
        return false;
      }
      return this.DoSkillEffectToTarget(skillData, (Transform) null, false, (AudioClip) null);
    }

    /// <summary>
    /// Blocked while lockState is set. A normal hit needs a target that is an enemy and current
    /// attack data; it deals NormalAttackPoint with that data's push and motion settings. A skill
    /// hit clears the targeting indicator and skill focus, then applies the current skill's
    /// effects.
    /// </summary>
    public bool DoDamageToTarget(Transform damageEffect, AudioClip hitSound, bool bSkill, bool bBullet = false)
    {
      if (this.lockState)
        return false;
      if (!bSkill)
      {
        if ((UnityEngine.Object) this.target == (UnityEngine.Object) null)
          return false;
        if (this.currAttackData != null && this.IsEnemy(this.target))
        {
          Entity.DoDamageInfo damageParam = new Entity.DoDamageInfo(this, this.noramlAttackDefenseType, this.NormalAttackPoint);
          damageParam.skipDamageMotion = this.currAttackData.skipDamageMotion;
          damageParam.damageEffect = damageEffect;
          damageParam.pushPower = this.currAttackData.pushPower;
          damageParam.hitSound = hitSound;
          damageParam.fromNormalBullet = bBullet;
          this.target.DoDamage(damageParam);
          // Recorded only after damage was sent, so NormalAttack conditions count landed swings
          // and not misses.
          this.UpdateSkillCondition(SkillConditionType.NormalAttack, true);
          return true;
        }
      }
      else if (this.currSkillData != null)
      {
        EntityIndicatorManager component = this.gameObject.GetComponent<EntityIndicatorManager>();
        if ((UnityEngine.Object) component != (UnityEngine.Object) null)
          component.DestroyTargetingIndicator();
        if (SkillFocusManager.IsFocusObject(this.gameObject))
          SkillFocusManager.instance.OnDefocus(this.gameObject);
        return this.DoSkillEffectToTarget(this.currSkillData.skill, damageEffect, false, hitSound);
      }
      return false;
    }

    /// <summary>
    /// Returns true once effects are handed to DoSkillEffectToProjectile. It returns false when
    /// locked, when there are no targets or when there is no skill.
    /// </summary>
    public bool DoDamageToProjectile(List<Entity> selectedTargets, Skill usedSkill, NonTargetingBullet projectile)
    {
      if (this.lockState)
        return false;
      if (selectedTargets == null || selectedTargets.Count <= 0)
        return false;
      if (usedSkill != null)
      {
        this.DoSkillEffectToProjectile(selectedTargets, usedSkill, projectile);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns null when the prefab fails to load. bSourceRot keeps the prefab's own rotation in
    /// place of the given one. Auto-destroy adds ParticleAutoDestroy. When the root's layer differs
    /// from the requested one, the whole hierarchy is set to that layer, which is 0 by default.
    /// </summary>
    private GameObject CreateVfx(string strFXName, Vector3 position, Quaternion rotation, bool attach, int layer = 0, bool bForceNoUseBundle = false, bool bAutoDestroy = true, bool bSourceRot = false)
    {
      GameObject gameObject = (GameObject) null;
      GameObject original = GameUtil.LoadVfx(strFXName, bForceNoUseBundle);
      if ((UnityEngine.Object) original != (UnityEngine.Object) null)
        gameObject = !bSourceRot ? UnityEngine.Object.Instantiate((UnityEngine.Object) original, position, rotation) as GameObject : UnityEngine.Object.Instantiate((UnityEngine.Object) original, position, original.transform.rotation) as GameObject;
      if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
      {
        if (bAutoDestroy)
          gameObject.AddComponent<ParticleAutoDestroy>();
        if (attach)
          gameObject.transform.parent = this.transform;
        if (layer != gameObject.layer)
        {
          foreach (Transform componentsInChild in gameObject.GetComponentsInChildren<Transform>())
            componentsInChild.gameObject.layer = layer;
        }
      }
      return gameObject;
    }

      /// <summary>
      /// Empty names and "0" mean no effect. iPosition 0 attaches the effect to the entity at local
      /// zero; 1 to 9 spawn at that hit position; 10 spawns at the entity position with the
      /// prefab's rotation. Any other value spawns at the entity position, unattached.
      /// </summary>
      public void DoOnlyFX(string strFXName, int iPosition = 0, bool bForceNoUseBundle = false)
    {
      if (string.IsNullOrEmpty(strFXName) || strFXName == "0")
        return;
      Vector3 vector3 = this.transform.position;
      if (iPosition > 0 && iPosition < 10)
        vector3 = this.CalculateHitPosition(iPosition);
      Quaternion rotation = this.transform.rotation;
      bool bSourceRot = false;
      if (iPosition == 10)
      {
        vector3 = this.transform.position;
        rotation = Quaternion.identity;
        bSourceRot = true;
      }
      GameObject vfx = this.CreateVfx(strFXName, vector3, rotation, false, 0, bForceNoUseBundle, true, bSourceRot);
      if (!((UnityEngine.Object) vfx != (UnityEngine.Object) null) || iPosition != 0)
        return;
      vfx.transform.parent = this.transform;
      vfx.transform.localPosition = Vector3.zero;
    }

      /// <summary>
      /// A null bone name uses the entity root. A bone name that is not found cancels the effect.
      /// The effect spawns at the origin, then is parented and moved to vLocalPos in the bone's
      /// space.
      /// </summary>
      public void DoOnlyFX_Bone(string strFXName, string strBone, Vector3 vLocalPos, bool bForceNoUseBundle = false)
    {
      if (string.IsNullOrEmpty(strFXName) || strFXName == "0")
        return;
      Transform transform = this.transform;
      if (strBone != null)
      {
        transform = GameUtil.FindChildRecursive(this.transform, strBone);
        if ((UnityEngine.Object) transform == (UnityEngine.Object) null)
          return;
      }
      GameObject vfx = this.CreateVfx(strFXName, Vector3.zero, this.transform.rotation, false, 0, bForceNoUseBundle, true, false);
      if (!((UnityEngine.Object) vfx != (UnityEngine.Object) null))
        return;
      vfx.transform.parent = transform;
      vfx.transform.localPosition = vLocalPos;
    }

      /// <summary>
      /// Persistent effects are parented to the entity with no auto-destroy and stored by name for
      /// DeleteKeepFX. A name already in the map still spawns an instance, but only the first one
      /// stays tracked.
      /// </summary>
      public void DoOnlyVfx_Keep(string strFXName)
    {
      GameObject original = GameUtil.LoadVfx(strFXName, false);
      if ((UnityEngine.Object) original == (UnityEngine.Object) null)
        return;
      GameObject gameObject = UnityEngine.Object.Instantiate((UnityEngine.Object) original) as GameObject;
      if ((UnityEngine.Object) gameObject == (UnityEngine.Object) null)
        return;
      gameObject.transform.parent = this.transform;
      gameObject.transform.localPosition = Vector3.zero;
      if (this.m_mapKeepFXList == null || this.m_mapKeepFXList.ContainsKey(strFXName))
        return;
      this.m_mapKeepFXList.Add(strFXName, gameObject.transform);
    }

      /// <summary>
      /// Unknown keys are ignored. An entry whose transform is already destroyed stays in the map.
      /// </summary>
      public void DeleteKeepFX(string keyString)
    {
      if (this.m_mapKeepFXList == null)
        return;
      Transform transform = (Transform) null;
      if (!this.m_mapKeepFXList.TryGetValue(keyString, out transform) || (UnityEngine.Object) transform == (UnityEngine.Object) null)
        return;
      transform.parent = (Transform) null;
      UnityEngine.Object.Destroy((UnityEngine.Object) transform.gameObject);
      this.m_mapKeepFXList.Remove(keyString);
    }

      /// <summary>
      /// Plays one level-up effect attached at the entity root and a second one attached 4 units
      /// above it.
      /// </summary>
      public void DoOnlyFX_Levelup()
    {
      this.DoOnlyFX("FX_CM_LevelUp", 0, false);
      this.DoOnlyFX_Bone("FX_CM_LevelUp_1", (string) null, new Vector3(0.0f, 4f, 0.0f), false);
    }

      /// <summary>
      /// Each summon tries up to 10 random offsets within ±range on X and Z and takes the first
      /// point on the Default NavMesh layer. zero1 stays Vector3.zero when every try fails, and
      /// that summon is skipped.
      /// </summary>
      public void SummonEntity(int npcTableID, int iLevel, int targetCount, float range)
    {
      for (int index1 = 0; index1 < targetCount; ++index1)
      {
        Vector3 zero1 = Vector3.zero;
        Vector3 zero2 = Vector3.zero;
        int num1 = 10;
        for (int index2 = 0; index2 < num1; ++index2)
        {
          Vector3 vector3 = new Vector3(UnityEngine.Random.Range(-range, range), 0.0f, UnityEngine.Random.Range(-range, range));
          Vector3 position = this.transform.position + vector3;
          NavMeshHit navMeshHit;
          if (NavMesh.SamplePosition(position, out navMeshHit, 0.0f, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
          {
            zero1 = position;
            zero2 = vector3;
            break;
          }
        }
        if (!(zero1 == Vector3.zero))
        {
          // The summon faces along its offset, away from the caster.
          Quaternion rotation = Quaternion.LookRotation(zero2);
          int iAIType = 1;
          int iCommanderType = 0;
          Entity npc = GameManager.instance.CreateEnemy(npcTableID, iLevel, iCommanderType, iAIType, zero1, rotation, true, this.transform.parent, this.npcPositionData, Team.None);
          if ((UnityEngine.Object) npc != (UnityEngine.Object) null)
          {
            // Setting leader lets DoDamage share aggro with this summon when the caster is hit.
            // The list is created lazily for SummonEntityClear.
            npc.leader = this;
            if (this.summonedEntityList == null)
              this.summonedEntityList = new List<Entity>();
            this.summonedEntityList.Add(npc);
          }
        }
      }
    }

      /// <summary>
      /// Kills without a damage calculation: no popup, damage summary or death knockback. It does
      /// nothing if the entity is already dead, so the kill is counted once.
      /// </summary>
      public void Die(Entity killer)
    {
      if (this.IsDead)
        return;
      this.hp = 0.0f;
      this.killer = killer;
      this.KillMission();
      GameManager.instance.battleSummary.addKillCount(this.killer, 1);
      this.ChangeState(Entity.State.Die, false, false);
    }

    public void DoRewardFX(List<RewardInfo> listChoiseReward)
    {
      this.StartCoroutine(this.CoDoRewardFX(listChoiseReward));
    }

    /// <summary>
    /// Plays one chest-hit effect per reward 0.3 seconds apart, each using position mode 10.
    /// Treasure accessories show the box effect and other accessories the stone effect; an
    /// accessory missing from the table shows nothing. Other item tables show the item effect.
    /// Reward types without a case show nothing but still wait.
    /// </summary>
    private IEnumerator CoDoRewardFX(List<RewardInfo> listChoiseReward)
    {
      int iPosition = 10;
      for (int i = 0; i < listChoiseReward.Count; ++i)
      {
        RewardInfo rewardInfo = listChoiseReward[i];
        switch (rewardInfo.type)
        {
          case RewardType.Gold:
            this.DoOnlyFX("FX_ETC_Chest_Hit_Gold", iPosition, false);
            break;
          case RewardType.Item:
            switch (GameFramework.Instance.GetTableType((uint) rewardInfo.value))
            {
              case TableType._Accesory:
                AccessoryData data;
                if (GameFramework.Instance._AccessoryTable.GetData((uint) rewardInfo.value, out data))
                {
                  if (data.CashUseType == CashUseType.Treasure)
                  {
                    this.DoOnlyFX("FX_ETC_Chest_Hit_BOX", iPosition, false);
                    break;
                  }
                  this.DoOnlyFX("FX_ETC_Chest_Hit_Stone", iPosition, false);
                  break;
                }
                break;
              default:
                this.DoOnlyFX("FX_ETC_Chest_Hit_Item", iPosition, false);
                break;
            }
            break;
          case RewardType.NPC:
            this.DoOnlyFX("FX_ETC_Chest_Hit_Card", iPosition, false);
            break;
        }
        yield return (object) new WaitForSeconds(0.3f);
      }
      yield return (object) null;
    }

      public void SummonEntityClear()
    {
      if (this.summonedEntityList != null)
      {
        // Already destroyed entries are skipped; every live summon is destroyed, then the list is
        // emptied.
        foreach (Entity summoned in this.summonedEntityList)
        {
          if ((UnityEngine.Object) summoned == (UnityEngine.Object) null)
            continue;
          UnityEngine.Object.DestroyImmediate((UnityEngine.Object) summoned.gameObject);
        }
        this.summonedEntityList.Clear();
        // After Clear the count is always zero, so the list is released; SummonEntity recreates it
        // when needed.
        if (this.summonedEntityList.Count == 0)
          this.summonedEntityList = (List<Entity>) null;
      }
    }

      /// <summary>
      /// Always returns true. Each skill target except those whose effect ID is 401100000 builds
      /// its own target list, and targets whose list lookup fails are skipped. The first successful
      /// list sets the count and primary target for the skill HUD.
      /// </summary>
      public bool DoSkillEffectToTarget(Skill skill, Transform damageEffect, bool findDeadEntity = false, AudioClip hitSound = null)
    {
      this.createSkillCastingEffect(skill);
      // A supplied hit sound replaces the skill's own action sound.
      if ((UnityEngine.Object) hitSound == (UnityEngine.Object) null)
        SoundManager.kInst.PlaySound(skill.actionSoundFX, this.transform.position, Camera.main.transform.position, 1f);
      else
        SoundManager.kInst.PlaySound(hitSound, this.transform.position, Camera.main.transform.position, 1f);
      int num1 = 0;
      Entity validTarget1 = (Entity) null;
      List<Entity> list = new List<Entity>();
      int length = skill.targets.Length;
      for (int index = 0; index < length; ++index)
      {
        // The list is reused across targets, so it is cleared before each GetTargetList fills it.
        list.Clear();
        SkillTarget skillTarget = skill.targets[index];
        if ((long) skillTarget.effect.ID != 401100000L)
        {
          Entity validTarget2 = (Entity) null;
          if (!skillTarget.GetTargetList(this, skill.castingRange, ref list, ref validTarget2, findDeadEntity))
            continue;
          if (num1 == 0 && (long) skillTarget.effect.ID != 401100000L)
          {
            num1 = list.Count;
            validTarget1 = list[0];
          }
          skillTarget.effect.ApplyEffect(this, skill, list, validTarget2, (UnityEngine.Object) validTarget1 != (UnityEngine.Object) null, damageEffect);
        }
      }
      if ((UnityEngine.Object) validTarget1 != (UnityEngine.Object) null && num1 > 0)
        this.SkillHUDshow(skill, num1, validTarget1);
      return true;
    }

    /// <summary>
    /// Nothing happens without a skill, skill targets or selected targets. Each projectile effect,
    /// except null ones and those with ID 401100000, loads its hit visual and applies to all
    /// selected targets, with the first as primary.
    /// </summary>
    public void DoSkillEffectToProjectile(List<Entity> selectedTargets, Skill skill, NonTargetingBullet projectile)
    {
      if (skill == null || skill.targets.Length <= 0 || selectedTargets.Count <= 0)
        return;
      this.createSkillCastingEffect(skill);
      SoundManager.kInst.PlaySound(skill.actionSoundFX, this.transform.position, Camera.main.transform.position, 1f);
      SkillProjectile skillProjectile = projectile.getSkillProjectile();
      if (skillProjectile.effects == null)
        return;
      for (int index = 0; skillProjectile != null && index < skillProjectile.effects.Length; ++index)
      {
        if (skillProjectile.effects[index] != null && (long) skillProjectile.effects[index].ID != 401100000L)
        {
          GameObject gameObject = GameUtil.LoadVfx(skillProjectile.effects[index].hitVisualFX, false);
          Transform damageEffect = (Transform) null;
          if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
            damageEffect = gameObject.transform;
          skillProjectile.effects[index].ApplyEffect(this, skill, selectedTargets, selectedTargets[0], true, damageEffect);
        }
      }
    }

    /// <summary>
    /// Skills that play a named animation (not empty or "0") get no casting effect here. Other
    /// skills spawn actionVisualFX at their FX position, attach it, and remove it from the effect
    /// list when it is destroyed.
    /// </summary>
    private void createSkillCastingEffect(Skill skill)
    {
      if (skill.playAnimation && !string.IsNullOrEmpty(skill.animationName) && !(skill.animationName == "0"))
        return;
      GameObject vfx = GameUtil.LoadVfx(skill.actionVisualFX, false);
      if (!((UnityEngine.Object) vfx != (UnityEngine.Object) null))
        return;
      Transform original = vfx.transform;
      Transform particle = ObjectManager.instance.CreateParticle(original, this.CalculateHitPosition(skill.FXPositionIndex), Quaternion.identity, (Transform) null, true, 0);
      particle.parent = this.transform;
      if ((bool) ((UnityEngine.Object) particle))
      {
        this.AddEffect(particle.gameObject);
        DestroySender destroySender = particle.gameObject.AddComponent<DestroySender>();
        if ((bool) ((UnityEngine.Object) destroySender))
          destroySender.AddCaller(new DestroySender.callbackOnDestroy(this.RemoveEffect));
      }
      // An ActiveToggle skill destroys the previous toggle visual before storing the new one, so
      // only one toggle visual is kept.
      if (skill.skillType != SkillType.ActiveToggle)
        return;
      if ((UnityEngine.Object) this.tmActionVisualFX != (UnityEngine.Object) null)
        UnityEngine.Object.Destroy((UnityEngine.Object) this.tmActionVisualFX.gameObject);
      this.tmActionVisualFX = particle;
    }
}
