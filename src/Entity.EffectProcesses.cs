/*
 * Keeps an entity's timed effects and derived stats. GetEffectValue and GetEffectValueAndRate sum
 * the containers stored under one effect key across every dictionary in effectContainerMap. Each
 * ProcessEffect_ coroutine advances its container's elapsedTime until checkProcessEffect fails,
 * then calls RemoveEffect; until then, lookups by key still find the container. Damage-over-time
 * coroutines apply a tick at a fixed interval. Buff cancellation only sets IsCanceled, and the
 * coroutines do the removal. SetGameData loads base stats, applies added status, fills HP and MP,
 * and only then fires passive skills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class Entity : MonoBehaviour
{
    //=========================================================================================
    #region EffectInfo

    public float GetEffectValue(EffectType effectType, float baseValue)
    {
        // rate collects percentage-style values, which multiply baseValue; sum collects flat
        // values, which are added as they are.
        float rate = 0f;
        float sum = 0f;

        // Containers are looked up by this key in each dictionary, so an effect type contributes
        // at most one container per dictionary.
        int key = MAKE_EFFECT_PRIORITY_KEY(effectType);

        // null check
        if(effectContainerMap == null)
        {
            // With no map there are no effects, so the stat is returned unmodified.
            return baseValue;
        }

        int map_max = effectContainerMap.Length;
        for(int i = 0; i < map_max; i++)
        {
            EffectContainer ec;
            if(!effectContainerMap[i].TryGetValue(key, out ec))
            {
                continue;
            }

            float effectValue = ec.currentValue;
            // Only a Rate sign combined with an Assignment value type goes into rate; a Rate sign
            // with any other value type is added into sum like a flat value.
            if(ec.effectInfo.signFlag == EffectInfo.SignFlag.Rate)
            {
                if(ec.effectInfo.valueType == EffectValueType.Assignment)
                {
                    rate += effectValue;
                }
                else
                {
                    sum += effectValue;
                }
            }
            else
            {
                sum += effectValue;
            }
        }

        //---------------------------------------------------
        // 最終的な計算を行う
        //---------------------------------------------------
        if(sum == 0 && rate == 0)
        {
            // This test is on the totals, so effects that cancel out (for example +5 and -5) also
            // return baseValue unchanged.
            return baseValue;
        }
        // Example: baseValue 100, a rate of 0.2 and a flat 10 give 10 + 100 * 0.2 = 30. When only
        // flat values exist, rate is 0 and the base drops out, so a flat 5 alone returns 5, not
        // 105.
        return sum + baseValue * rate;
    }



    // エフェクトの数値とレートを取得する
    public bool GetEffectValueAndRate(EffectType effectType, out float outValue, out float outRate)
    {
        // Becomes true as soon as any container is found, even if its value is zero. Callers can
        // therefore tell "no effect" apart from "effect worth zero".
        bool isChange = false;

        outValue = 0;
        outRate = 0;

        int key = MAKE_EFFECT_PRIORITY_KEY(effectType);

        // Unlike GetEffectValue there is no null guard here, so effectContainerMap must already be
        // built before this is called.
        int map_max = effectContainerMap.Length;
        for(int i = 0; i < map_max; i++)
        {
            EffectContainer ec;
            if(!effectContainerMap[i].TryGetValue(key, out ec))
            {
                continue;
            }

            float effectValue = ec.currentValue;
            // The split matches GetEffectValue: only Rate plus Assignment counts as a rate. The
            // raw totals are returned, so the caller combines them with its own base value.
            if(ec.effectInfo.signFlag == EffectInfo.SignFlag.Rate && ec.effectInfo.valueType == EffectValueType.Assignment)
            {
                outRate += effectValue;
            }
            else
            {
                outValue += effectValue;
            }
            isChange = true;
        }

        return isChange;
    }



    /// <summary>
    /// Decides whether an effect coroutine keeps running. It fails if the container is no longer
    /// registered, has run its full effectTime (only when isTimeCheck is set), or has been
    /// cancelled.
    /// </summary>
    bool checkProcessEffect(EffectContainer effectContainer, bool isTimeCheck)
    {
        if(!IsExistSkillEffect(effectContainer))
        {
            return false;
        }

        // Passing false lets a damage-over-time tick that was already paid for in elapsedTime
        // still fire after its wait, while cancellation and removal are still checked.
        if(isTimeCheck && effectContainer.elapsedTime >= effectContainer.effectInfo.effectTime)
        {
            return false;
        }
        if(effectContainer.IsCanceled)
        {
            return false;
        }
        return true;
    }



    /// <summary>
    /// Only Duration effects can be damage-over-time. The same types used with another kind return
    /// false.
    /// </summary>
    bool IsDotEffectType(EffectInfo effectInfo)
    {
        if(effectInfo.kind == EffectInfo.Kind.Duration)
        {
            switch(effectInfo.type)
            {
            case EffectType.PhysicalDamage:
            case EffectType.MagicalDamage:
            case EffectType.DecreaseMP:
            case EffectType.DamageMP:
            case EffectType.RecoverHP:
            case EffectType.RecoverMP:
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Frame-driven variant. It adds Time.deltaTime, so duration tracks real scaled frame time. It
    /// returns false without advancing while the entity is locked, a skill focus is active, or the
    /// game is paused.
    /// </summary>
    bool updateEffectElapsedTime(EffectContainer effectContainer)
    {
        if(LockState)
        {
            return false;
        }

        if(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
        {
            return false;
        }
        effectContainer.elapsedTime += Time.deltaTime;
        return true;
    }


    /// <summary>
    /// Fixed-step variant used by the damage-over-time coroutines. It adds a whole interval at
    /// once, under the same lock, focus and pause conditions as the frame version.
    /// </summary>
    bool updateEffectElapsedTime(EffectContainer effectContainer, float elapsedTime)
    {
        if(LockState)
        {
            return false;
        }

        if(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
        {
            return false;
        }
        effectContainer.elapsedTime += elapsedTime;
        return true;
    }



    /// <summary>
    /// Damage-over-time loop; the other five damage-over-time coroutines below follow the identical
    /// pattern. Time is charged before each wait, so the loop-head check counts the pending tick.
    /// Example: effectTime 3 with an interval of 1 moves elapsedTime to 1, 2, 3, ticking each time,
    /// and exits at 3 &gt;= 3 after three ticks. An effectTime of 2.5 also ticks three times,
    /// because the third pass starts at 2 &lt; 2.5.
    /// </summary>
    IEnumerator ProcessEffect_PhysicalDamage(EffectContainer effectContainer)
    {
        float updateInterval = GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC;
        while(checkProcessEffect(effectContainer, true))
        {
            // While time may not advance, the coroutine idles one frame at a time without charging
            // the interval, so a pause never eats ticks.
            if(!updateEffectElapsedTime(effectContainer, updateInterval))
            {
                yield return null;
                continue;
            }

            // WaitForSeconds uses scaled time, so time scale changes stretch or shrink the real
            // gap between ticks.
            yield return new WaitForSeconds(updateInterval);

            // Re-checked without the time limit so that a cancel or removal during the wait stops
            // the tick that was already paid for.
            if(!checkProcessEffect(effectContainer, false))
            {
                break;
            }

            // A pause or focus that starts during the wait holds the tick back until it ends,
            // instead of applying damage while frozen.
            while(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            // The tick is built entirely from data stored on the container, so each tick repeats
            // the original attacker, skill and effect settings.
            ApplyEffectUnitInfo ei = new ApplyEffectUnitInfo(
                                                 effectContainer.attacker,
                                                 effectContainer.skill,
                                                 effectContainer.effectInfo,
                                                 effectContainer.istForHUDMessage,
                                                 effectContainer.isFirstEntityTarget,
                                                 effectContainer.targetEntityCount,
                                                 effectContainer,
                                                 true);
            applyEffect_unit(ei);
        }
        // Reached on expiry, on cancel, or when the container is gone. Every exit path runs it, so
        // the container never outlives its coroutine.
        RemoveEffect(effectContainer);
    }


    //=====================================
    IEnumerator ProcessEffect_MagicalDamage(EffectContainer effectContainer)
    {
        // Same damage-over-time pattern as the physical version: charge the interval, wait,
        // re-check without time, wait out any pause, then apply one tick.
        float updateInterval = GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC;
        while(checkProcessEffect(effectContainer, true))
        {
            if(!updateEffectElapsedTime(effectContainer, updateInterval))
            {
                yield return null;
                continue;
            }

            yield return new WaitForSeconds(updateInterval);

            if(!checkProcessEffect(effectContainer, false))
            {
                break;
            }

            while(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            ApplyEffectUnitInfo ei = new ApplyEffectUnitInfo(
                                                 effectContainer.attacker,
                                                 effectContainer.skill,
                                                 effectContainer.effectInfo,
                                                 effectContainer.istForHUDMessage,
                                                 effectContainer.isFirstEntityTarget,
                                                 effectContainer.targetEntityCount,
                                                 effectContainer,
                                                 true);
            applyEffect_unit(ei);
        }
        RemoveEffect(effectContainer);
    }


    //=====================================
    IEnumerator ProcessEffect_DecreaseMP(EffectContainer effectContainer)
    {
        // Same damage-over-time pattern: each pass charges one interval before the wait, so the
        // number of ticks is fixed by effectTime and the interval.
        float updateInterval = GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC;
        while(checkProcessEffect(effectContainer, true))
        {
            if(!updateEffectElapsedTime(effectContainer, updateInterval))
            {
                yield return null;
                continue;
            }

            yield return new WaitForSeconds(updateInterval);

            if(!checkProcessEffect(effectContainer, false))
            {
                break;
            }

            while(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            ApplyEffectUnitInfo ei = new ApplyEffectUnitInfo(
                                                 effectContainer.attacker,
                                                 effectContainer.skill,
                                                 effectContainer.effectInfo,
                                                 effectContainer.istForHUDMessage,
                                                 effectContainer.isFirstEntityTarget,
                                                 effectContainer.targetEntityCount,
                                                 effectContainer,
                                                 true);
            applyEffect_unit(ei);
        }
        RemoveEffect(effectContainer);
    }


    //=====================================
    IEnumerator ProcessEffect_DamageMP(EffectContainer effectContainer)
    {
        // Same damage-over-time pattern; a cancel during the wait suppresses the pending tick
        // through the untimed check.
        float updateInterval = GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC;
        while(checkProcessEffect(effectContainer, true))
        {
            if(!updateEffectElapsedTime(effectContainer, updateInterval))
            {
                yield return null;
                continue;
            }

            yield return new WaitForSeconds(updateInterval);

            if(!checkProcessEffect(effectContainer, false))
            {
                break;
            }

            while(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            ApplyEffectUnitInfo ei = new ApplyEffectUnitInfo(
                                                 effectContainer.attacker,
                                                 effectContainer.skill,
                                                 effectContainer.effectInfo,
                                                 effectContainer.istForHUDMessage,
                                                 effectContainer.isFirstEntityTarget,
                                                 effectContainer.targetEntityCount,
                                                 effectContainer,
                                                 true);
            applyEffect_unit(ei);
        }
        RemoveEffect(effectContainer);
    }



    //=====================================
    IEnumerator ProcessEffect_RecoverHP(EffectContainer effectContainer)
    {
        // Same damage-over-time pattern, used for healing ticks; the tick itself goes through
        // applyEffect_unit like the damage types.
        float updateInterval = GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC;
        while(checkProcessEffect(effectContainer, true))
        {
            if(!updateEffectElapsedTime(effectContainer, updateInterval))
            {
                yield return null;
                continue;
            }

            yield return new WaitForSeconds(updateInterval);

            if(!checkProcessEffect(effectContainer, false))
            {
                break;
            }

            while(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            ApplyEffectUnitInfo ei = new ApplyEffectUnitInfo(
                                                 effectContainer.attacker,
                                                 effectContainer.skill,
                                                 effectContainer.effectInfo,
                                                 effectContainer.istForHUDMessage,
                                                 effectContainer.isFirstEntityTarget,
                                                 effectContainer.targetEntityCount,
                                                 effectContainer,
                                                 true);
            applyEffect_unit(ei);
        }

        RemoveEffect(effectContainer);
    }


    //=====================================
    IEnumerator ProcessEffect_RecoverMP(EffectContainer effectContainer)
    {
        // Same damage-over-time pattern, used for MP recovery ticks.
        float updateInterval = GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC;
        while(checkProcessEffect(effectContainer, true))
        {
            if(!updateEffectElapsedTime(effectContainer, updateInterval))
            {
                yield return null;
                continue;
            }

            yield return new WaitForSeconds(updateInterval);

            if(!checkProcessEffect(effectContainer, false))
            {
                break;
            }

            while(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
            {
                yield return null;
            }

            ApplyEffectUnitInfo ei = new ApplyEffectUnitInfo(
                                                 effectContainer.attacker,
                                                 effectContainer.skill,
                                                 effectContainer.effectInfo,
                                                 effectContainer.istForHUDMessage,
                                                 effectContainer.isFirstEntityTarget,
                                                 effectContainer.targetEntityCount,
                                                 effectContainer,
                                                 true);
            applyEffect_unit(ei);
        }

        RemoveEffect(effectContainer);
    }

    //--------------------------------------------------------------
    // MaxHP/MaxMPChange
    float excuteChangeMaxHp(EffectContainer effectContainer)
    {
        // A one-element list holding only this container, passed to CalculateEffectValue to get
        // the first of the two values being compared.
        List<EffectContainer> containerList = new List<EffectContainer>();
        containerList.Add(effectContainer);

        float v1 = CalculateEffectValue(EffectType.ChangeMaxHP, maxHP, containerList);
        float v2 = CalculateEffectValue(EffectType.ChangeMaxHP, maxHP, null);

        // hp is scaled by the ratio of the two results, so the current HP keeps its proportion as
        // the maximum changes. Example: v1 100 and v2 120 give a rate of 1.2, and hp 50 becomes
        // 60. A v1 of zero makes the division produce an infinite or NaN rate.
        float rate = v2 / v1;
        hp *= rate;
        return rate;
    }


    /// <summary>
    /// The rate is computed once at the start and kept. The same factor then reverses the HP change
    /// when the effect ends.
    /// </summary>
    IEnumerator ProcessEffect_ChangeMaxHP(EffectContainer effectContainer)
    {
        float rate = excuteChangeMaxHp(effectContainer);
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        {
            // Undoes the start-time scaling. 60 / 1.2 returns to 50 if nothing changed in between.
            // If hp dropped to 30 meanwhile, it becomes 25, keeping the loss proportional.
            hp = hp / rate;
        }
        RemoveEffect(effectContainer);
    }



    //=====================================
    float excuteChangeMaxMp(EffectContainer effectContainer)
    {
        // The MP counterpart of excuteChangeMaxHp, using a one-element list with this container
        // only.
        List<EffectContainer> containerList = new List<EffectContainer>();
        containerList.Add(effectContainer);

        float v1 = CalculateEffectValue(EffectType.ChangeMaxMP, maxMP, containerList);
        float v2 = CalculateEffectValue(EffectType.ChangeMaxMP, maxMP, null);

        // Example: v1 80 and v2 100 give a rate of 1.25, so mp 40 becomes 50. The result feeds the
        // reversal in ProcessEffect_ChangeMaxMP.
        float rate = v2 / v1;

        mp *= rate;
        return rate;
    }

    /// <summary>
    /// The rate from the start is reused at expiry, so the MP scaling is reversed with exactly the
    /// same factor.
    /// </summary>
    IEnumerator ProcessEffect_ChangeMaxMP(EffectContainer effectContainer)
    {
        float rate = excuteChangeMaxMp(effectContainer);
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        {
            mp = mp / rate;
        }

        RemoveEffect(effectContainer);
    }




    //--------------------------------------------------------------
    IEnumerator ProcessEffect_PhysicalChangeAttackPoint(EffectContainer effectContainer)
    {
        // Stat-modifier effects do no per-frame work. They only keep the container registered
        // until it expires, and while it is registered GetEffectValue includes it for its key.
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Same timer-only pattern: the modifier applies for as long as the container stays in the map.
    /// </summary>
    IEnumerator ProcessEffect_MagicalChangeAttackPoint(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Same timer-only pattern; elapsed time stops during lock, focus and pause.
    /// </summary>
    IEnumerator ProcessEffect_PhysicalChangeDefensePoint(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Same timer-only pattern, ended by expiry, cancel or removal.
    /// </summary>
    IEnumerator ProcessEffect_MagicalChangeDefensePoint(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }




    //--------------------------------------------------------------
    IEnumerator ProcessEffect_ChangeCritical(EffectContainer effectContainer)
    {
        // Same timer-only pattern for the critical modifier.
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Same timer-only pattern for the critical-rate modifier.
    /// </summary>
    IEnumerator ProcessEffect_ChangeCriticalRate(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Recomputes attack speed at the start, so the effect takes hold immediately rather than on
    /// the next state change.
    /// </summary>
    IEnumerator ProcessEffect_ChangeAttackSpeed(EffectContainer effectContainer)
    {
        ApplyAttackSpeed(state);

        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

        // Called again after RemoveEffect, so the speed is recomputed once the container is gone
        // from the map. Swapping these two lines would recompute with the effect still present.
        ApplyAttackSpeed(state);
    }


    /// <summary>
    /// The move-speed counterpart. ApplyMoveSpeed runs once at the start and once after removal,
    /// and that order is what drops the modifier.
    /// </summary>
    IEnumerator ProcessEffect_ChangeMoveSpeed(EffectContainer effectContainer)
    {
        ApplyMoveSpeed(state);

        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

        ApplyMoveSpeed(state);
    }




    //--------------------------------------------------------------
    IEnumerator ProcessEffect_ReflectDamage(EffectContainer effectContainer)
    {
        // Timer-only. The reflect behaviour depends only on the container being present in the
        // map.
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }
    //--------------------------------------------------------------
    IEnumerator ProcessEffect_AbsorbTargetDamage(EffectContainer effectContainer)
    {
        // Timer-only. The absorb amount is read through AbsorbTargetDamage while the container is
        // registered.
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }




    //--------------------------------------------------------------
    IEnumerator ProcessEffect_ChangeCoolTime(EffectContainer effectContainer)
    {
        // Timer-only pattern for the cool-time modifier.
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }


    /// <summary>
    /// Timer-only. The stun lasts exactly as long as the container stays registered.
    /// </summary>
    IEnumerator ProcessEffect_Stun(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

    }


    /// <summary>
    /// Timer-only pattern for silence.
    /// </summary>
    IEnumerator ProcessEffect_Silence(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

    }

    /// <summary>
    /// Timer-only pattern for freeze.
    /// </summary>
    IEnumerator ProcessEffect_Freeze(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            // 実質、ステートの切り替えだけでここでは何もしない。純粋なエフェクト管理。
            // Dotダメージの効果はメインタスクループで。
            updateEffectElapsedTime(effectContainer);        
            yield return null;
        }

        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Timer-only pattern for invincibility.
    /// </summary>
    IEnumerator ProcessEffect_Unbeatable(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

    }


    /// <summary>
    /// Timer-only pattern for horror.
    /// </summary>
    IEnumerator ProcessEffect_Horror(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only pattern for sleep.
    /// </summary>
    IEnumerator ProcessEffect_Sleep(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);        
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Provoke ties the entity to its provoker, so the effect also ends when the attacker is gone
    /// or dead, not just on expiry or cancel.
    /// </summary>
    IEnumerator ProcessEffect_Provoke(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {

            // Checked before elapsed time is advanced, so a dead provoker ends the effect on the
            // very next frame.
            if(effectContainer.attacker == null || effectContainer.attacker.IsDead)
                break;
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

        // Cleared after removal, so the entity drops the forced target and chooses a new one; this
        // runs on every exit path.
        SetTarget(null);

    }

    /// <summary>
    /// Timer-only pattern for confusion.
    /// </summary>
    IEnumerator ProcessEffect_Confuse(EffectContainer effectContainer)
    {

        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }

        RemoveEffect(effectContainer);

    }

    /// <summary>
    /// Timer-only pattern for the shield.
    /// </summary>
    IEnumerator ProcessEffect_Shield(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Timer-only pattern for the physical damage immunity.
    /// </summary>
    IEnumerator ProcessEffect_IgnorePhysicalDamage(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }



    /// <summary>
    /// Timer-only pattern for the magical damage immunity.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreMagicalDamage(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }


    /// <summary>
    /// Timer-only immunity effect: it holds while the container is registered.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreStun(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only immunity effect for silence.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreSilence(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only immunity effect for freeze.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreFreeze(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }


    /// <summary>
    /// Timer-only immunity effect for horror.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreHorror(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only immunity effect for sleep.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreSleep(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only immunity effect for confusion.
    /// </summary>
    IEnumerator ProcessEffect_IgnoreConfuse(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only pattern for skill damage immunity.
    /// </summary>
    IEnumerator ProcessEffect_SkillDamageImmune(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only. The damage redirection itself happens in SkillEffect_SwitchToFriendHealTheDamage
    /// while this container is registered.
    /// </summary>
    IEnumerator ProcessEffect_SwitchToFriendHealTheDamage(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only pattern for heal transfer.
    /// </summary>
    IEnumerator ProcessEffect_HealTransfer(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    /// <summary>
    /// Timer-only. The conversion is done by SkillEffect_SwitchToPersonalHealTheSkillDamage while
    /// the container exists.
    /// </summary>
    IEnumerator ProcessEffect_SwitchToPersonalHealTheSkillDamage(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }


    /// <summary>
    /// Timer-only. The reduction is applied in SkillEffect_PhysicalDamageDecrease.
    /// </summary>
    IEnumerator ProcessEffect_PhysicalDamageDecrease(EffectContainer effectContainer)
    {
        while(checkProcessEffect(effectContainer, true))
        {
            updateEffectElapsedTime(effectContainer);
            yield return null;
        }
        RemoveEffect(effectContainer);
    }

    #endregion


    /// <summary>
    /// Converts part of incoming damage into healing for the controlled target and its friends. The
    /// damage passed in is used as GetEffectValue's base, so a rate works as a fraction of the hit.
    /// </summary>
    private float SkillEffect_SwitchToFriendHealTheDamage(float damage)
    {
        if(!HasSkillEffect(EffectType.SwitchToFriendHealTheDamage, EffectInfo.Kind.All))
        {
            return damage;
        }

        float finalDamage = damage;

        // Example: damage 100 with a rate of 0.3 makes GetEffectValue return 30, leaving 70. If
        // the effect exists but its totals are zero, GetEffectValue returns the whole damage, so
        // finalDamage is 0 and all of it becomes healing.
        finalDamage = damage - GetEffectValue(EffectType.SwitchToFriendHealTheDamage, damage);

        if(finalDamage < damage)
        {
            float healHp = damage - finalDamage;

            Entity target = GameManager.instance.GetControlTarget();

            // The heal is truncated to int, so 30.7 heals 30. The target and each member of its
            // m_friends are healed the same amount.
            target.RecoverHP((int)healHp, this);

            foreach(Entity entity in target.m_friends)
            {
                entity.RecoverHP((int)healHp, this);
            }
        }
        return finalDamage;
    }

    /// <summary>
    /// Same conversion as above, but the converted part heals this entity itself instead of the
    /// controlled target's party.
    /// </summary>
    private float SkillEffect_SwitchToPersonalHealTheSkillDamage(float damage)
    {
        if(!HasSkillEffect(EffectType.SwitchToPersonalHealTheSkillDamage, EffectInfo.Kind.All))
        {
            return damage;
        }

        float finalDamage = damage;

        // Example: damage 50 with a rate of 0.4 gives 20 converted, 30 taken and RecoverHP(20).
        finalDamage = damage - GetEffectValue(EffectType.SwitchToPersonalHealTheSkillDamage, damage);
        if(finalDamage < damage)
        {
            float healHp = damage - finalDamage;
            RecoverHP((int)healHp, this);
        }
        return finalDamage;
    }

    /// <summary>
    /// Reduces physical damage by the effect's value computed against the damage itself. A rate of
    /// 0.25 on damage 80 returns 60.
    /// </summary>
    private float SkillEffect_PhysicalDamageDecrease(float damage)
    {
        if(!HasSkillEffect(EffectType.PhysicalDamageDecrease, EffectInfo.Kind.All))
        {
            return damage;
        }

        float finalDamage = damage;

        // The result is not clamped. A flat value of 15 on damage 10 returns -5, and zero totals
        // return damage - damage = 0.
        finalDamage = damage - GetEffectValue(EffectType.PhysicalDamageDecrease, damage);
        return finalDamage;
    }

    /// <summary>
    /// Heals by the amount AbsorbTargetDamage returns, capped at MaxHP. A zero or negative amount
    /// leaves hp untouched.
    /// </summary>
    private void ApplyAbsorbTargetDamage(float damage, Entity victim)
    {
        float finalHp = AbsorbTargetDamage(damage);
        if(0 < finalHp)
        {
            hp = Mathf.Min(hp + finalHp, MaxHP);
        }
    }

    /// <summary>
    /// Knockback only starts when the skill's push power exceeds this entity's damping and
    /// knockback time is set.
    /// </summary>
    public void DoKnockback_And_Anim(Skill skill, Entity knockbackPivotEntity)
    {
        if(KnockbackTime > 0 && skill.pushPower - pushDamping > 0)
        {
            KnockbackPower = skill.pushPower;
            // Direction points away from the pivot entity. Power and direction are written before
            // the team and boss checks below, so those checks leave them set even when they return
            // early.
            KnockbackDir = (transform.position - knockbackPivotEntity.transform.position).normalized;

            // Members of the player's team get no knockback movement. While casting they also skip
            // the hit animation; otherwise only the push power is zeroed and the animation still
            // plays.
            if(team == GameManager.instance.player.team)
            {
                if(state == State.Skill)
                {
                    return;
                }
                KnockbackPower = 0;
            }

            // Bosses on the enemy side ignore the hit reaction entirely.
            if(GameManager.instance.player.team != team && isBoss)
            {
                return;
            }

            // Random.Range with floats includes both ends. A roll at or below
            // GLOBAL_damageSkill_rate picks the first reaction, so a rate of 0.3 gives it about
            // 30% of hits.
            float random = UnityEngine.Random.Range(0f, 1f);
            if(random <= GameManager.GLOBAL_damageSkill_rate)
            {
                // Stopping by name before starting restarts the reaction. Stopping by string only
                // reaches coroutines started by string, which is why these calls also start by
                // name.
                StopCoroutine("ProcessDamage_FromSkill");
                StartCoroutine("ProcessDamage_FromSkill");
            }
            else
            {
                StopCoroutine("ProcessDamageSkill_FromSkill");
                StartCoroutine("ProcessDamageSkill_FromSkill");
            }
        }
    }

    /// <summary>
    /// Cancels every effect in the same effectGroup as the given effect. Kind picks which
    /// dictionaries are searched: Onece covers indices 0 and 1, and any other kind uses its own
    /// numeric value as the only index.
    /// </summary>
    void removeBuffDebuffEffects(EffectInfo effectInfo)
    {
        int minIndex;
        int maxIndex;
        if(effectInfo.kind == EffectInfo.Kind.Onece)
        {
            minIndex = 0;
            maxIndex = 1;
        }
        else
        {
            minIndex = (int)effectInfo.kind;
            maxIndex = (int)effectInfo.kind;
        }

        for(int i = minIndex; i <= maxIndex; i++)
        {
            Dictionary<int, EffectContainer> map = effectContainerMap[i];
            foreach(KeyValuePair<int, EffectContainer> pair in map)
            {
                EffectContainer ec = pair.Value;
                if(ec.effectInfo.effectGroup == effectInfo.effectGroup)
                {
                    // Only the flag is set; removing the entry here would modify the dictionary
                    // during foreach and throw. Each container's coroutine sees IsCanceled on its
                    // next check and removes it.
                    ec.IsCanceled = true;
                }
            }
        }
    }

    /// <summary>
    /// Spawns a looping VFX at one of the entity's hit positions. It returns null if the prefab
    /// fails to load or the particle cannot be created.
    /// </summary>
    public GameObject EffectDurationVfx(float durationTime, int positionIndex, string durVFX)
    {
        GameObject vfxPrefab = GameUtil.LoadVfx(durVFX, false);
        if(vfxPrefab == null)
        {
            return null;
        }

        Transform particle = ObjectManager.instance.CreateParticle(vfxPrefab.transform, CalculateHitPosition(positionIndex), Quaternion.identity, null, false, 0);
        if(particle == null)
        {
            return null;
        }

        // The particle is registered with the entity, and RemoveEffect is set as its destroy
        // callback so the registration is dropped when the object is destroyed.
        AddEffect(particle.gameObject);

        DestroySender destroySender = particle.gameObject.AddComponent<DestroySender>();
        if(destroySender)
        {
            destroySender.AddCaller(new DestroySender.callbackOnDestroy(RemoveEffect));
        }

        particle.gameObject.AddComponent<ParticleSoftLandingDestroy>();
        // Parented last, after creation at a world position, so it follows the entity from then
        // on.
        particle.parent = transform;
        return particle.gameObject;
    }

    /// <summary>
    /// Shows at most one duration VFX, chosen from dictionary index 1. The lowest
    /// durationVfxPriority wins, and ties go to the smallest elapsedTime, which is the most
    /// recently started effect.
    /// </summary>
    public void EffectDurationVfxOrder()
    {
        int mapIndex = 1;
        int bestPriority = -1;
        EffectContainer selected = null;

        foreach(KeyValuePair<int, EffectContainer> pair in effectContainerMap[mapIndex])
        {
            EffectContainer ec = pair.Value;
            if(ec.IsCanceled || !ec.useDurationVfxTable)
            {
                continue;
            }

            // Example: A (priority 2, elapsed 5), B (1, 3), C (1, 1). A is taken first, B replaces
            // it with a lower priority, and C wins the tie with B because 3 > 1.
            if(bestPriority < 0 || bestPriority >= ec.durationVfxPriority)
            {
                if(selected == null || bestPriority > ec.durationVfxPriority)
                {
                    bestPriority = ec.durationVfxPriority;
                    selected = ec;
                }
                else if(selected.elapsedTime > ec.elapsedTime)
                {
                    selected = ec;
                }
            }
        }

        // Every VFX except the selected one is turned off. When all containers are cancelled,
        // selected stays null and all of them go dark.
        foreach(KeyValuePair<int, EffectContainer> pair in effectContainerMap[mapIndex])
        {
            EffectContainer ec = pair.Value;
            if(ec.useDurationVfxTable && ec.durationVFX != null)
            {
                ec.durationVFX.SetActive(object.ReferenceEquals(selected, ec));
            }
        }
    }

    /// <summary>
    /// Bosses always report zero base aggro, whatever value baseAggroPoint holds.
    /// </summary>
    public float BaseAggroPoint
    {
        get
        {
            if(isBoss)
                return 0f;
            else
                return baseAggroPoint;
        }
    }

    /// <summary>
    /// Order matters. Base stats are loaded first, the added-status bonuses are applied next, and
    /// only then are HP and MP filled, so the entity starts at its boosted maximum.
    /// </summary>
    public void SetGameData()
    {
        Entity.AddedStatus addedStatus = new Entity.AddedStatus();
        setDataToAddStatus(ref addedStatus);

        bool isPlayer = GetIsPlayer();
        if(isPlayer)
        {
            SetGameDataHero();

            // Part bonuses go into addedStatus, so they reach the entity through the single
            // applyToEntity call below.
            if(m_supplyPartsList != null)
                SetGameDataParts(m_supplyPartsList, ref addedStatus);
        }
        else
        {
            SetGameDataNPC();
        }

        checkHealerIndex();

        addedStatus.applyToEntity(this);

        buildBaseAggroPoint();

        // MaxHP and MaxMP are read after the bonuses are applied, so full health includes them.
        hp = MaxHP;
        mp = MaxMP;

        if(leader != null && leader.GetIsPlayer())
        {
            hero = leader;
        }
        m_bDieAnimationEnd = false;

        // Set after SetGameDataHero, so it picks up the forced range of 10 given to non-hero
        // players.
        returnDistance = targetFindRange;

        // passive 초기화
        FiringPassiveSkill();
    }

    /// <summary>
    /// Fires skills in the PassiveContinous or PassiveFire slots through DoSkill. Empty slots and
    /// slots without a skill are skipped.
    /// </summary>
    public void FiringPassiveSkill()
    {
        if(skillDatas == null)
            return;

        int len = skillDatas.Length;
        for(int i = 0; i < len; i++)
        {
            if(skillDatas[i] == null)
                continue;

            if (skillDatas[i].skill == null)
                continue;

            switch (skillDatas[i].skill.skillType)
            {
                case SkillType.PassiveContinous:
                case SkillType.PassiveFire:
                    DoSkill(i);
                    break;
            }
        }
    }

    void SetGameDataHero()
    {
        // If the table is missing, data stays null and the method returns after logging, leaving
        // every stat as it was.
        HeroTable table = GameFramework.Instance._HeroTable;

        GameDataHero data = null;
        if(table != null)
        {
            data = new GameDataHero();
            // The out parameter overwrites the object created just above, so data reflects only
            // the lookup result.
            table.GetData((uint)TableID, out data);
        }

        if (data == null)
        {
            Debug.LogError(this + " TableID " + TableID);
            return;
        }

        attackPointPhysical = (int)data.AttackPointPhysical;
        attackPointMagical = (int)data.AttackPointMagical;
        defensePointPhysical = (int)data.ArmorClassPhysical;
        defensePointMagical = (int)data.ArmorClassMagical;
        moveSpeed = data.MoveSpeed;
        attackRange = data.AttackRange;
        maxHP = (int)data.MaxHP;
        maxMP = (int)data.MaxMP;
        // Only indices 1 to 3 are filled from the table; index 0 is left as it was.
        armorPropertyValues[1] = data.FireAttribute;
        armorPropertyValues[2] = data.WaterAttribute;
        armorPropertyValues[3] = data.WindAttribute;

        targetFindCycle = data.TargetFindCycle;
        targetFindRange = data.TargetFindRange;
        approachRange = data.ApproachRange;
        approachRenewalTime = data.ApproachRenewalTime;
        attackPointRandomRange = (int)data.AttackPointRandomRange;
        pushDamping = data.PushDamping;
        preemptiveAttack = false;
        criticalProbability = data.CriticalProbability;
        noramlAttackDefenseType = data.attackDefenseType;

        heroPrefabs = data.Prefabs;

        // Players that are not heroes attack first. Their search range is forced to 10 in every
        // mode except GPVP.
        if(GetIsHero() == false)
        {
            preemptiveAttack = true;
            if(GameManager.g_eGameMode != eGAMEMODE.GPVP)
            {
                targetFindRange = 10;
            }
        }

        aniRunMoveSpeed = LocalValueFloat.Get(LVKey.HeroAniRunMoveSpeed);
        // There are three fixed slots, and equipSkillIDs indexes them directly, so the list must
        // hold at most three IDs. Skipped IDs leave null slots, which FiringPassiveSkill ignores.
        skillDatas = new SkillData[3];

        if(equipSkillIDs != null)
        {
            for(int j = 0; j < equipSkillIDs.Count; j++)
            {
                int skillId = equipSkillIDs[j];
                if(GameUtil.IsHeroSkill(skillId) == false)
                {
                    Debug.LogError("must hero skill(" + 5 + "~) setting please ("+Name+") : " + skillId);
                    continue;
                }

                Skill dataSkill;
                if(GameFramework.Instance._SkillTable.GetData((uint)skillId, out dataSkill) == false)
                {
                    Debug.LogError("Skill TableID " + skillId + " is not exist.");
                    continue;
                }

                // An empty or "0" animation name is only a warning; the skill is still equipped.
                if(string.IsNullOrEmpty(dataSkill.animationName) || dataSkill.animationName == "0")
                {
                    Debug.LogWarning(Name + " : skill : "+dataSkill.Name + "["+dataSkill.ID+"] animationName["+j+"] " + dataSkill.animationName);
                }

                skillDatas[j] = new SkillData();
                skillDatas[j].skill = dataSkill;
                skillDatas[j].animationName = dataSkill.animationName;
                skillDatas[j].autoSkillChance = LocalValueFloat.Get(LVKey.SkillAutoChanceForHero);
            }

            if(0 < skillDatas.Length)
            {
                // Only allocated when equipSkillIDs exists, and always sized to the three slots,
                // so a rebuild resets every remaining cooldown to zero.
                skillRemainTimes = new float[skillDatas.Length];
            }
        }
    }
}
