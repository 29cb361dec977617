/*
 * Applies skill effects to an Entity, stores the lasting ones and answers stat and status queries
 * from them. ApplyEffect sends a one-shot effect straight to applyEffect_unit. Timed and permanent
 * effects first pass Effect_Add_Or_Update, which can reject them for invulnerability, a matching
 * Ignore effect or a weaker value or priority. Accepted ones are stored or overwritten in an
 * EffectContainer, and Duration effects then start a named coroutine. Stored effects live in
 * effectContainerMap, an array of dictionaries indexed by (int)Kind and keyed by
 * MAKE_EFFECT_PRIORITY_KEY, so each key holds at most one container per kind. The stat properties
 * and HasSkillEffect read that map back, and the clear and reserve methods only flag containers as
 * canceled rather than removing them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public partial class Entity : MonoBehaviour
{
	/// <summary>
	/// Ends the current casting visual. An auto-destroy particle is destroyed at once with
	/// smoothing turned off. Failing that, a soft-landing particle is told to land without
	/// smoothing. The reference is cleared in every case, so an object carrying neither component
	/// is left alive but no longer tracked.
	/// </summary>
	public void ClearSkillCastingEffect()
	{
		if (tmActionVisualFX != null)
		{
			ParticleAutoDestroy particleAutoDestroy = tmActionVisualFX.GetComponent<ParticleAutoDestroy>();
			if (particleAutoDestroy != null)
			{
				particleAutoDestroy.isSmoothDestroy = false;
				Destroy(tmActionVisualFX.gameObject);
			}
			else
			{
				ParticleSoftLandingDestroy particleSoftLandingDestroy = tmActionVisualFX.GetComponent<ParticleSoftLandingDestroy>();
				if (particleSoftLandingDestroy != null)
				{
					particleSoftLandingDestroy.isSmoothDestroy = false;
					particleSoftLandingDestroy.TrySoftLanding();
				}
			}
		}
        tmActionVisualFX = null;
    } // ClearSkillCastingEffect(

	/// <summary>
	/// healerSkillIndex is -1 when checkHealerIndex found no healing skill, so any other value
	/// means healer.
	/// </summary>
	public bool IsHealer()
    {
		return (healerSkillIndex != -1);
    }

	/// <summary>
	/// Recomputes healerSkillIndex from scratch, so it must be called again whenever skillDatas or
	/// the unique data change. Players scan their skills in order and keep the index of the first
	/// one whose targets carry a RecoverHP effect. Everyone else is a healer only by troop class,
	/// and then uses index 0.
	/// </summary>
	public void checkHealerIndex()
	{
		healerSkillIndex = -1;

		if( GetIsPlayer() == true )
		{
			if( skillDatas == null )
            {
				return;
            }
			// Null slots and slots without a skill are skipped, so gaps in skillDatas are
			// tolerated. The targets and effect arrays, however, are read without null checks.
			for( int i = 0; i < skillDatas.Length; i++ )
            {
				var skillData = skillDatas[i];
				if( skillData == null )
                {
					continue;
                }

				if( skillData.skill == null )
                {
					continue;
                }

				for (int j = 0, maxCount = skillData.skill.targets.Length;  j < maxCount; j++)
				{
					SkillTarget target = skillData.skill.targets[j];
					// 1. effect가 존재하지.
					for (int k = 0, effectMaxCount = target.effect.infos.Length; k < effectMaxCount; k++)
					{
						// The first RecoverHP found wins. For example, if skills 0 and 2 both
						// heal, healerSkillIndex becomes 0 and the scan stops.
						EffectInfo effectInfo2 = target.effect.infos[k];
						// 2. effectInfo -> type == RecoverHP
						if( effectInfo2.type == EffectType.RecoverHP )
                        {
							// 이걸 이제 체크함.
							healerSkillIndex = i;
							return;
                        } // if( effectInfo2.type == EffectType.RecoverHP )
					} // for( int k..
				} // for( int j...
			} // for( int i...
		} // if( GetIsPlayer() == true ) 
		else
        {
			// 유니트클래스 == 힐러
			if(m_UniqueData != null)
            {
				// 멜라꼬스.
				if(m_UniqueData.eTroopClassType == TroopClassType.Healer)
                {
					// Non-player healers are assumed to heal with their first skill slot.
					healerSkillIndex = 0;
                }
            }
        }
    } // checkHealerIndex()


	/// <summary>
	/// Cancels every stored effect of every kind by setting IsCanceled. The dictionaries are not
	/// modified during the foreach, which is why iterating while flagging is allowed.
	/// </summary>
	public void AllClearEffect()
	{
		if (effectContainerMap == null)
        {
			return;
        }

		var zMaxCount = effectContainerMap.Length;
		for (int z = 0; z < zMaxCount; z++)
		{
			var effectContainer = effectContainerMap[z];

			// A null dictionary slot is skipped rather than dereferenced.
			if (EffectContainer.Equals(effectContainer, null) == true)
            {
				continue;
            }

			foreach (KeyValuePair<int, EffectContainer> item in effectContainer)
			{
				item.Value.IsCanceled = true;
			}
		} // for( int z...
	} // AllClearEffect()


	/// <summary>
	/// Like AllClearEffect, but only the dictionary at map index 1 is flagged. If that slot is
	/// missing or null, nothing happens.
	/// </summary>
	public void AllClearDurationEffect()
	{
		if (effectContainerMap == null)
		{
			return;
		}

		int z = 1;
		if (z < effectContainerMap.Length)
		{
			var effectContainer = effectContainerMap[z];

			if (EffectContainer.Equals(effectContainer, null) == true)
			{
				return;
			}

			foreach (KeyValuePair<int, EffectContainer> item in effectContainer)
			{
				item.Value.IsCanceled = true;
			}
		} // if( z < effectContainerMap.Length ) 
	} // AllClearDurationEffect()


	/// <summary>
	/// attacker -> this : skill이 이펙트 가능하다라는 가정하에 타게팅이 옳바르게 되어졌다는 가정하에 작동해야 함.
	/// </summary>
	public void ApplyEffect(Entity attacker, Skill skill, EffectInfo newEffectInfo, bool istForHUDMessage, bool isFirstEntityTarget, int targetEntityCount, bool isFirstEffectInfo, Effect applyEffect, Entity pivotEntity)
	{
		// Onece effects act immediately and are never stored. Permanence and Duration effects act
		// only if Effect_Add_Or_Update accepts them, and the unit call then receives that
		// container so it can record caster and HUD details for later ticks.
		switch (newEffectInfo.kind)
		{
			case EffectInfo.Kind.Onece:
				{
					ApplyEffectUnitInfo applyEffectInfo = new ApplyEffectUnitInfo(attacker, skill, newEffectInfo, istForHUDMessage, isFirstEntityTarget, targetEntityCount, null, false, pivotEntity, true);
					applyEffect_unit(applyEffectInfo);
				}
				break;
			case EffectInfo.Kind.Permanence:
			case EffectInfo.Kind.Duration:
				{
					// A null result means the effect was rejected (invulnerable, ignored, weaker,
					// or setData failed). In that case nothing is applied.
					EffectContainer effectContainer = Effect_Add_Or_Update(newEffectInfo, attacker, skill, isFirstEffectInfo, applyEffect);
					if (null != effectContainer)
					{
						ApplyEffectUnitInfo applyEffectInfo = new ApplyEffectUnitInfo(attacker, skill, newEffectInfo, istForHUDMessage, isFirstEntityTarget, targetEntityCount, effectContainer, false, pivotEntity, true);
						applyEffect_unit(applyEffectInfo);
					}
				}
				break;
			default:	// 발생하면 안됨.
				break;
		} // switch( newEffectInfo.kind )
	} // ApplyEffect()

	/// <summary>
	/// 이펙트를 추가 및 변경함.
	/// </summary>
	private EffectContainer Effect_Add_Or_Update(EffectInfo newEffectInfo, Entity attacker, Skill skill, bool isFirstEffectInfo, Effect applyEffect)
	{
		// Marks that an existing container was overwritten, so the Duration coroutine for it has
		// to be stopped before it is restarted.
		bool bChangeEffect = false;
		byte newPriority = Effect.getEffectStatusPriority(newEffectInfo.type);
		EffectContainer effectContainer = null;

		// The rejection checks run in this order: invulnerability first, then Ignore effects, then
		// the value or priority comparison against an existing container.
		if (ApplyEffect_CheckUnbeatable(newEffectInfo, newPriority, attacker) == true)
        {
			return null;
        }

		if( IsIgnoreEffectType(newEffectInfo.type) == true )
        {
			Debug.LogWarning(attacker.Name + " -> " + Name + " : Ignore : " + newEffectInfo.type.ToString() + " 무시 " );
			return null;
		}

		// The resolved target is the entity passed to setData and used for the value comparison.
		// For example, a RecoverHP effect resolves to the attacker.
		Entity effectTarget = getEffectTarget(newEffectInfo, attacker, this);

		// A type keeps at most one container per kind, so a repeat application either creates that
		// container or overwrites the existing one in place.
		effectContainer = GetEffectContainer(newEffectInfo.type, newEffectInfo.kind);
		if (effectContainer == null)
		{
			effectContainer = AddEffect(attacker, effectTarget, skill, newEffectInfo, isFirstEffectInfo, applyEffect);
			if (null == effectContainer)
				return null;
		}
		else
		{
			if (!ApplyEffect_CheckPriority(newEffectInfo, newPriority, attacker, effectTarget, effectContainer))
			{
				return null;
			}
			else
			{
				bChangeEffect = true;
				Debug.LogWarning("EffectContainer update before : " + effectContainer.ToString());
				// The existing container object is reused, so code that holds a reference to it
				// sees the new data. If setData fails, the caller gets null and applies nothing.
				if (false == effectContainer.setData(attacker, this, effectTarget, skill, newEffectInfo, isFirstEffectInfo, applyEffect))
				{
					return null;
				}
				Debug.LogWarning("EffectContainer update after : " + effectContainer.ToString());
			}
		}

		// Only Duration effects get a processing coroutine. Permanence effects stay in the map
		// until something removes them.
		if (newEffectInfo.kind == EffectInfo.Kind.Duration)
		{
			ApplyEffect_CheckChangeEffect(newEffectInfo, effectContainer, newPriority, bChangeEffect);
		}

		return effectContainer;
	}


	/// <summary>
	/// 효과변경..
	/// </summary>
	public void ApplyEffect_CheckChangeEffect(EffectInfo newEffectInfo, EffectContainer effectContainer, byte newPriority, bool bChangeEffect)
	{
		// The coroutine is looked up by name, for example "ProcessEffect_Stun" for a Stun
		// container. A coroutine method with exactly that name must therefore exist on this Entity
		// for each Duration type.
		string functionName = "ProcessEffect_" + effectContainer.effectInfo.type.ToString();

		if (bChangeEffect == true)
		{
			// When an existing effect is overwritten, the old coroutine started under this name is
			// stopped first, so only one instance ticks for the container.
			StopCoroutine(functionName);
		}
		StartCoroutine(functionName, effectContainer);

		// Any effect with a nonzero status priority counts as a status change for skill
		// conditions, whether it is new or replacing an old one.
		if (0 != newPriority)
		{
			UpdateSkillCondition(SkillConditionType.StatusChange/*상태변화*/, true);
		}
	}

	/// <summary>
	/// 이펙트를 변경절차.....
	/// </summary>
	private bool ApplyEffect_CheckUnbeatable(EffectInfo newEffectInfo, byte newPriority, Entity attacker)
	{
		// While invulnerable, debuffs, every status effect with a nonzero priority and the four
		// damage or MP-loss types are rejected. Priority-zero buffs of other types still go
		// through.
		if (Unbeatable)
		{
			if (newEffectInfo.genus == EffectInfo.Genus.Debuff)
			{
				Debug.LogWarning(attacker.Name + " -> " + Name + " : Unbeatable Debuff 무시 ");
				return true;
			}
			else if (0 != newPriority)
			{
				Debug.LogWarning(attacker.Name + " -> " + Name + " : Unbeatable �태�상 무시 ");
				return true;
			}
			else
			{
				switch (newEffectInfo.type)
				{
					case EffectType.PhysicalDamage:
					case EffectType.MagicalDamage:
					case EffectType.DecreaseMP:
					case EffectType.DamageMP:
						Debug.LogWarning(attacker.Name + " -> " + Name + " : Unbeatable " + newEffectInfo.type.ToString() + " 무시 ");
						return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Decides whether a new effect may overwrite an existing container. It returns true to
	/// overwrite and false to keep the old one.
	/// </summary>
	private bool ApplyEffect_CheckPriority(EffectInfo newEffectInfo, byte newPriority, Entity attacker, Entity effectTarget, EffectContainer effectContainer)
	{
		//넣을 이펙트 priority = 0
		if (0 == newPriority)
		{
			// For priority-zero effects, the new value is compared with the container's
			// currentValue. For example, a Buff with an old value of 20 and a new value of 15 is
			// refused, while a new value of 20 replaces it. A Debuff is refused when the new value
			// is higher than the old one.
			float newValue = newEffectInfo.getEffectValueByValueType(effectTarget);
			if (newEffectInfo.genus == EffectInfo.Genus.Buff && effectContainer.currentValue > newValue)
			{
				Debug.LogWarning(attacker.NameDebug + " -> " + NameDebug + " : Change Effect fail(Buff) : low value : old : " + effectContainer.effectInfo.value + " : new : " + newEffectInfo.value);
				Debug.LogWarning("effectContainer old : " + effectContainer.ToString());
				return false;
			}
			else if (newEffectInfo.genus == EffectInfo.Genus.Debuff && effectContainer.currentValue < newValue)
			{
				Debug.LogWarning(attacker.NameDebug + " -> " + NameDebug + " : Change Effect fail(Debuff) : low value : old : " + effectContainer.effectInfo.value + " : new : " + newEffectInfo.value);
				Debug.LogWarning("effectContainer old : " + effectContainer.ToString());
				return false;
			}
		}
		//넣 이펙트 priority != 0
		else
		{
			// For status effects, the new priority must not be numerically greater than the stored
			// one. An equal priority replaces the stored effect.
			byte priority = Effect.getEffectStatusPriority(effectContainer.effectInfo.type);
			if (newPriority > priority)
			{
				Debug.LogWarning(attacker.NameDebug + " -> " + NameDebug + " : Change Effect fail : Priority : old : " + priority + " : new : " + newPriority);
				return false;
			}
		}

		return true;
	}

	//대상의 타입을 결정함.
	private Entity getEffectTarget(EffectInfo effectInfo, Entity attacker, Entity defender)
	{
		// Picks the entity whose stats getEffectValueByValueType uses. Damage, RecoverHP, reflect
		// and absorb resolve to the attacker. DecreaseMP and DamageMP resolve to this entity. Most
		// other types resolve to the defender. Summon and any unlisted type give null.
		switch (effectInfo.type)
		{
			//공격 타입... 유니크 케이스임. attacker의 타입을 결정함.
			case EffectType.PhysicalDamage:
			case EffectType.MagicalDamage:
				return attacker;

			//공격 타입... 유니크 케이스임. defender의 타입을 결정함.
			case EffectType.DecreaseMP:
			case EffectType.DamageMP:
				return this;

			//힐링 타입임... attacker의 효과처리.
			case EffectType.RecoverHP:
				return attacker;

			//defender의 효과처리.
			case EffectType.ChangeMaxHP:
			case EffectType.RecoverMP:
			case EffectType.ChangeMaxMP:

			case EffectType.PhysicalChangeAttackPoint:
			case EffectType.MagicalChangeAttackPoint:

			case EffectType.PhysicalChangeDefensePoint:
			case EffectType.MagicalChangeDefensePoint:

			case EffectType.ChangeCritical:
			case EffectType.ChangeCriticalRate:

			case EffectType.ChangeAttackSpeed:
			case EffectType.ChangeMoveSpeed:
				return defender;

			case EffectType.ReflectDamage:
			case EffectType.AbsorbTargetDamage:
				return attacker;

			case EffectType.RemoveBuffEffects:
			case EffectType.RemoveDebuffEffects:
			case EffectType.ChangeCoolTime:
			case EffectType.Stun:
			case EffectType.Silence:
			case EffectType.Freeze:
			case EffectType.Unbeatable:
			case EffectType.Horror:
			case EffectType.Sleep:
			case EffectType.Provoke:
            case EffectType.Confuse:
            case EffectType.Shield:
			case EffectType.Revival:
				return defender;

			case EffectType.Summon:
				return null;

			case EffectType.IgnorePhysicalDamage:
			case EffectType.IgnoreMagicalDamage:
			case EffectType.IgnoreStun:
			case EffectType.IgnoreSilence:
			case EffectType.IgnoreFreeze:
			case EffectType.IgnoreHorror:
			case EffectType.IgnoreSleep:
			case EffectType.IgnoreConfuse:
				return defender;

			case EffectType.SkillDamageImmune:
			case EffectType.SwitchToFriendHealTheDamage:
			case EffectType.HealTransfer:
			case EffectType.SwitchToPersonalHealTheSkillDamage:
			case EffectType.PhysicalDamageDecrease:
				return defender;
		} // switch( effectInfo.type)

		//NULL임.
		return null;
	} // getEffectTarget


	/// <summary>
	/// Formats a HUD line from a localized template. Arguments {0}, {1} and {2} are the caster, the
	/// skill name and the target. A timed message adds {3} as the duration with one decimal and {4}
	/// as the value. An untimed message puts the value in {3}. For example, 1234 renders as "1,234"
	/// under an en-US culture.
	/// </summary>
	private void showHudMessage_(Skill skill, string casterName, string str_target, int nValue, bool bHavEffectTime, eGameMessage formatMsg, float effectTime)
	{
		if (GameManager.instance == null)
		{
			return;
		}

		string strFormatMsg = StringManager.GetGameMessage(formatMsg);
		string strHUDMessage = string.Empty;

		if (bHavEffectTime)
		{
			strHUDMessage = string.Format(strFormatMsg, casterName, skill.Name, str_target, effectTime.ToString("N1"), nValue.ToString("N0"));
		}
		else
		{
			strHUDMessage = string.Format(strFormatMsg, casterName, skill.Name, str_target, nValue.ToString("N0"));
		}

		if (strHUDMessage != string.Empty)
		{
			// The text is delivered through Unity SendMessage to a "setMessage" method on the HUD
			// object.
			GameManager.instance.GetHud().SendMessage("setMessage", strHUDMessage);
		}
	} // showHudMessage_


	/// <summary>
	/// HUD lines are shown only when the HUD count is positive and war messages are enabled, and
	/// never for PassiveContinous skills. Unlike showHudMessage_, this reads GameManager.instance
	/// without a null check.
	/// </summary>
	private bool isShowHUDMessage(Skill skill)
	{
		if (RecvGlobalValue.g_HUDCount <= 0)
		{	// HUD 표시하지 않는 설정.
			return false;
		}
		if (false == GameManager.instance.IsWarMessage)
		{	// 전투메시지 표시하지 않는 설정.
			return false;
		}

		if (SkillType.PassiveContinous == skill.skillType)
		{	// 연속형 패시브 스킬은 HUD 표시 안함.
			return false;
		}

		return true;
	} // isShowHUDMessage()


	/// <summary>
	/// this -> attacker : skill이 이펙트 가능하다라는 가정하에 타게팅이 옳바르게 되어졌다는 가정하에 실제 이펙트 적용 작업임.
	/// </summary>
	public bool applyEffect_unit( ApplyEffectUnitInfo applyEffectInfo )
	{
		// Both names stay empty unless a HUD line will be shown. The empty caster name is then
		// also what gets stored on the container.
		string strCasterName = string.Empty;
		string strTargetName = string.Empty;
		//HUD표시 조건 판단.
		// 1. 아군 or 적군
		// 2. 타겟팅 효과된 첫 타일인가.
		// 3. 첫 엔티티인가.
		// 4. 데미지 류의 효과인가. - HUD표시여부 파트에서 처리하고 있어서 여기서는 뺌.
		bool bShowHudMessage = ( applyEffectInfo.istForHUDMessage
								&& applyEffectInfo.isFirstEntityTarget
								&& isShowHUDMessage(applyEffectInfo.skill) );

		if ( bShowHudMessage )
		{
			// The target wording is always taken from the skill's first target entry.
			SkillTarget tmpSkillTarget = applyEffectInfo.skill.targets[0];
			// A null attacker happens on ticks from a Duration coroutine. Those reuse the caster
			// name saved on the container, and any other null-attacker call shows "Unknown".
			if (applyEffectInfo.attacker == null)
			{
				if (applyEffectInfo.calledDotCoroutine == true && applyEffectInfo.effectContainer != null)
				{	// DOT(지속성 효과) 류에 의한 HUD 표시.
					strCasterName = applyEffectInfo.effectContainer.casterName;
				}
				else
				{
					strCasterName = "Unknown";
				}
			}
			else
			{
				strCasterName = applyEffectInfo.attacker.GetCasterName(false);
			}
			strTargetName = GetStrTarget(tmpSkillTarget, applyEffectInfo.targetEntityCount, this);
		}


		// Only the direct (non-coroutine) application stores caster and HUD context on the
		// container. Later ticks from the coroutine read that context back instead of overwriting
		// it.
		if (null != applyEffectInfo.effectContainer)
		{
			if (applyEffectInfo.calledDotCoroutine == false)
			{
				applyEffectInfo.effectContainer.casterName = strCasterName;	// strCasterName는
																			// attacker가 null (죽었음)이어도 정확한 값 출력하기 위해 갱신하도록 함.
				applyEffectInfo.effectContainer.istForHUDMessage = applyEffectInfo.istForHUDMessage;
				applyEffectInfo.effectContainer.isFirstEntityTarget = applyEffectInfo.isFirstEntityTarget;				
				applyEffectInfo.effectContainer.targetEntityCount = applyEffectInfo.targetEntityCount;
			}
		}

		//적용시킬 대상을 잡는다.
		string attackerDebug = applyEffectInfo.attacker != null ? applyEffectInfo.attacker.Name + "." + applyEffectInfo.attacker.debugID : "Unknown";
		string debug = "applyEffect_unit is, " + applyEffectInfo.effectInfo.type.ToString() + attackerDebug + " -> " + Name + "." + debugID;
		// The target is resolved again here because Onece effects never pass through
		// Effect_Add_Or_Update.
		Entity effectTarget = getEffectTarget(applyEffectInfo.effectInfo, applyEffectInfo.attacker, this);

		// 데미지 류 로그 생성에 필요함.
		int damageValue = 0;

		switch (applyEffectInfo.effectInfo.type)
		{
			case EffectType.PhysicalDamage:
			case EffectType.MagicalDamage:
				{

					AttackDefenseType attackDefenseType
						= applyEffectInfo.effectInfo.type == EffectType.PhysicalDamage ? AttackDefenseType.Physical : AttackDefenseType.Magical;
					// damageValue starts as the raw effect value, then is replaced by what
					// DoDamage returns, so the HUD shows the dealt amount rather than the rolled
					// amount.
					damageValue = (int)applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);
					DoDamageInfo doDamageInfo = new DoDamageInfo(applyEffectInfo.attacker, attackDefenseType, damageValue);
					doDamageInfo.skipDamageMotion = false;
					doDamageInfo.damageEffect = null;
					doDamageInfo.pushPower = applyEffectInfo.skill.pushPower;
					doDamageInfo.attackerSkill = applyEffectInfo.skill;
					doDamageInfo.knockbackPivotEntity = applyEffectInfo.pivotEntity;
					doDamageInfo.useSkillKnockback = applyEffectInfo.useSkillKnockback;
					damageValue = (int)DoDamage(doDamageInfo);

					if( bShowHudMessage == true )
					{
						eGameMessage formmatMsgId;
						// Onece damage uses the instant templates, and stored effects use the
						// timed templates together with effectTime.
						if (applyEffectInfo.effectInfo.type == EffectType.PhysicalDamage)
							formmatMsgId = applyEffectInfo.effectInfo.kind == EffectInfo.Kind.Onece ? eGameMessage.HUD_TYPE_24 : eGameMessage.HUD_TYPE_42;	// damage
						else
							formmatMsgId = applyEffectInfo.effectInfo.kind == EffectInfo.Kind.Onece ? eGameMessage.HUD_TYPE_25 : eGameMessage.HUD_TYPE_43;	// magical damage
						showHudMessage_(applyEffectInfo.skill, strCasterName, strTargetName, damageValue, applyEffectInfo.effectInfo.kind != EffectInfo.Kind.Onece, formmatMsgId, applyEffectInfo.effectInfo.effectTime);
					}
				}
				break;

			case EffectType.DecreaseMP:
				{
					// MP reduction bypasses DoDamage, so the HUD shows the raw value.
					damageValue = (int)applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);
					DecreaseMP(damageValue);

					if (bShowHudMessage == true)
					{
						eGameMessage formmatMsgId = applyEffectInfo.effectInfo.kind == EffectInfo.Kind.Onece ? eGameMessage.HUD_TYPE_27 : eGameMessage.HUD_TYPE_38;	// decrease mp
						showHudMessage_(applyEffectInfo.skill, strCasterName, strTargetName, damageValue, applyEffectInfo.effectInfo.kind != EffectInfo.Kind.Onece, formmatMsgId, applyEffectInfo.effectInfo.effectTime);
					}
				}
				break;

			case EffectType.DamageMP:
				{
					damageValue = (int)applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);
					debug += ", damageMP : " + damageValue;
					// DamageMP is routed through DoDamage as magical damage, and its HUD line
					// never shows a duration.
					DoDamageInfo doDamageInfo = new DoDamageInfo(applyEffectInfo.attacker, AttackDefenseType.Magical, damageValue);
					doDamageInfo.skipDamageMotion = false;
					doDamageInfo.damageEffect = null;
					doDamageInfo.pushPower = applyEffectInfo.skill.pushPower;
					doDamageInfo.attackerSkill = applyEffectInfo.skill;
					doDamageInfo.knockbackPivotEntity = applyEffectInfo.pivotEntity;
					doDamageInfo.useSkillKnockback = applyEffectInfo.useSkillKnockback;
					damageValue = (int)DoDamage(doDamageInfo);

					if ( bShowHudMessage == true )
					{
                        showHudMessage_(applyEffectInfo.skill, strCasterName, strTargetName, damageValue, false, eGameMessage.HUD_TYPE_41, applyEffectInfo.effectInfo.effectTime);
                    }
				}
				break;

			case EffectType.RecoverHP:
				{
					// The healing amount is computed from effectTarget, which getEffectTarget
					// resolves to the attacker for RecoverHP. The HUD shows the requested amount.
					int valueRecoverHP = (int)applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);
					debug += ", recoverHP : " + valueRecoverHP;
					RecoverHP(valueRecoverHP, applyEffectInfo.attacker, false);

					if (bShowHudMessage == true)
					{
						showHudMessage_(applyEffectInfo.skill, strCasterName, strTargetName, valueRecoverHP, false, eGameMessage.HUD_TYPE_1, applyEffectInfo.effectInfo.effectTime);
					}
				}
				break;

			case EffectType.RecoverMP:
				{
					int valueRecoverMP = (int)applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);
					debug += ", recoverMP : " + valueRecoverMP;
					RecoverMP(valueRecoverMP);

                    if (bShowHudMessage == true)
                    {
                        //29, 40, 회복 MP
                        eGameMessage formmatMsgId = applyEffectInfo.effectInfo.kind == EffectInfo.Kind.Onece ? eGameMessage.HUD_TYPE_29 : eGameMessage.HUD_TYPE_40;
                        showHudMessage_(applyEffectInfo.skill, strCasterName, strTargetName, valueRecoverMP, applyEffectInfo.effectInfo.kind != EffectInfo.Kind.Onece, formmatMsgId, applyEffectInfo.effectInfo.effectTime);
                    }
				}
				break;

			case EffectType.AbsorbTargetDamage:
				{
					// This case only announces the absorb. The stored container is what
					// AbsorbTargetDamage(float) later reads. The value is shown as a percentage,
					// for example 0.3 as "30 %" or "30%" depending on culture.
					float valueAbsorbTargetDamage = applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);

					if (bShowHudMessage == true)
					{
						string formatMsg = StringManager.GetGameMessage(eGameMessage.HUD_TYPE_51);
						string strHUDMessage = string.Format(formatMsg, strCasterName, applyEffectInfo.skill.Name, strTargetName, applyEffectInfo.effectInfo.effectTime.ToString("N1"), valueAbsorbTargetDamage.ToString("P0"));
						GameManager.instance.GetHud().SendMessage("setMessage", strHUDMessage);
					}
				}
				break;

			case EffectType.RemoveBuffEffects:
			case EffectType.RemoveDebuffEffects:
				{
					// 디버프 하나 걸러주는 스킬 사용 시 걸러준 버프/디버프 효과는 구분하여 처리하도록 함.
					// RemoveEffect가 예약만 걸어놓기에.. 바로적용이 되지 않았음..... 그래서 reserve 가 아닌 실제 사용 함수를 직접 호출 함.
					removeBuffDebuffEffects(applyEffectInfo.effectInfo);
				}
				break;

			// Subtracts the effect value from every cooldown that is still running, clamped at
			// zero. For example, with a value of 3, a cooldown of 5 becomes 2 and a cooldown of 2
			// becomes 0. Skills not on cooldown are untouched.
			case EffectType.ChangeCoolTime:
				{
					// Cooldown reduction runs only for the Add sign flag; other flags leave
					// cooldowns unchanged.
					if (applyEffectInfo.effectInfo.signFlag == EffectInfo.SignFlag.Add)
                    {
						if (null != skillRemainTimes)
						{
							int valueDecreaseCoolTime = (int)applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);
							debug += ", coolTime " + valueDecreaseCoolTime;
							for (int i = 0; i < skillRemainTimes.Length; ++i)
							{
								if (skillRemainTimes[i] > 0)
								{
									debug += ", cool[" + i + "] : " + skillRemainTimes[i];
									skillRemainTimes[i] = Mathf.Max(skillRemainTimes[i] - valueDecreaseCoolTime, 0);
									debug += " -> cool[" + i + "] : " + skillRemainTimes[i];
								}
							}
						}
					} // if( applyEffectInfo.effectInfo.signFlag == EffectInfo.SignFlag.Add ) 
				} // case EffectType.ChangeCoolTime:
				break;

			case EffectType.Revival:
				{
					// npc만 부활효과 받음.
					if (GetIsNpc())
					{
						// The value is the fraction of HP to revive with, displayed with one
						// decimal (for example, 0.5 as "50.0 %").
						float revivalPercent = applyEffectInfo.effectInfo.getEffectValueByValueType(effectTarget);	// 부활 받는 체력 퍼센트값
						debug += ", Revival : " + revivalPercent;

						Revival(revivalPercent);

						if (bShowHudMessage == true)
                        {
							string formatMsg = StringManager.GetGameMessage(eGameMessage.HUD_TYPE_32);
							string strHUDMessage = string.Format(formatMsg, strCasterName, applyEffectInfo.skill.Name, strTargetName, revivalPercent.ToString("P1"));
							GameManager.instance.GetHud().SendMessage("setMessage", strHUDMessage);
						}
					} // if (GetIsNpc())
				} // case EffectType.Revival:
				break;

			// Nothing is applied here.
			case EffectType.Summon: // 실제 콜 기능은 skillProcess.ProcSkill_Summon.. 에서. .
				break;
			default:
                // Every path returns true. Types not handled above (status, stat and Ignore
                // effects) act only through their stored containers and the properties below.
                return true;
		} // switch (applyEffectInfo.effectInfo.type)


        return true;
	} // applyEffect_unit()


	/// <summary>
	/// Status flags are true when a container of that type exists in any kind slot, whether or not
	/// it has been flagged as canceled.
	/// </summary>
	public bool Freeze { get { return HasSkillEffect(EffectType.Freeze); } }
	public bool Stun { get { return HasSkillEffect(EffectType.Stun); } }
	public bool Silence { get { return HasSkillEffect(EffectType.Silence); } }
	public bool Confuse { get { return HasSkillEffect(EffectType.Confuse); } }
	public bool Provoke { get { return HasSkillEffect(EffectType.Provoke); } }

	/// <summary>
	/// Invulnerability also holds while m_bUnbeatable is set, even with no Unbeatable effect
	/// stored.
	/// </summary>
	public bool Unbeatable { get { bool tmpBool = true; return HasSkillEffect(EffectType.Unbeatable) || m_bUnbeatable == tmpBool; } }
	public bool Horror { get { return HasSkillEffect(EffectType.Horror); } }
	public bool Sleep { get { return HasSkillEffect(EffectType.Sleep); } }

	public bool IgnorePhysicalDamage { get { return HasSkillEffect(EffectType.IgnorePhysicalDamage); } }
	public bool IgnoreMagicalDamage { get { return HasSkillEffect(EffectType.IgnoreMagicalDamage); } }
	public bool IgnoreStun { get { return HasSkillEffect(EffectType.IgnoreStun); } }
	public bool IgnoreSilence { get { return HasSkillEffect(EffectType.IgnoreSilence); } }
	public bool IgnoreFreeze { get { return HasSkillEffect(EffectType.IgnoreFreeze); } }
	public bool IgnoreHorror { get { return HasSkillEffect(EffectType.IgnoreHorror); } }
	public bool IgnoreSleep { get { return HasSkillEffect(EffectType.IgnoreSleep); } }
	public bool IgnoreConfuse { get { return HasSkillEffect(EffectType.IgnoreConfuse); } }

	public bool SkillDamageImmune { get { return HasSkillEffect(EffectType.SkillDamageImmune); } }

	/// <summary>
	/// Maps a damage or status type to its Ignore counterpart and reports whether that counterpart
	/// is active in any kind. For example, Stun is blocked while IgnoreStun is stored. Types
	/// without a counterpart are never ignored.
	/// </summary>
	private bool IsIgnoreEffectType(EffectType effectType)
	{
		EffectType tmpEffectType = EffectType.None;

		switch (effectType)
		{
			case EffectType.PhysicalDamage:		tmpEffectType = EffectType.IgnorePhysicalDamage;		break;
			case EffectType.MagicalDamage:		tmpEffectType = EffectType.IgnoreMagicalDamage;		break;
			case EffectType.Stun:					tmpEffectType = EffectType.IgnoreStun;				break;
			case EffectType.Silence:				tmpEffectType = EffectType.IgnoreSilence;			break;
			case EffectType.Freeze:				tmpEffectType = EffectType.IgnoreFreeze;				break;
			case EffectType.Horror:				tmpEffectType = EffectType.IgnoreHorror;				break;
			case EffectType.Sleep:				tmpEffectType = EffectType.IgnoreSleep;				break;
			case EffectType.Confuse:				tmpEffectType = EffectType.IgnoreConfuse;			break;
			default:								return false;
		} // switch( effectType )

		return HasSkillEffect(tmpEffectType, EffectInfo.Kind.All);
	} // IsIgnoreEffectType()


	public int MaxHP
	{
		get
		{
			// Applies every stored ChangeMaxHP effect to the base value and truncates the result.
			// For example, a base of 1000 with one Rate effect of 1.1 gives 1100.
			float maxHPTemp = CalculateEffectValue(EffectType.ChangeMaxHP, maxHP, null);

			return (int)maxHPTemp;
		}
	}

	public int MaxMP
	{
		get
		{
			float maxMPTemp = CalculateEffectValue(EffectType.ChangeMaxMP, maxMP, null);
			return (int)maxMPTemp;
		}
	}

	public float ReflectDamage(float fDamage)
	{
		float valueReflectDamage;
		float tmpValue = GetEffectValue(EffectType.ReflectDamage, fDamage);
		// A result equal to the input is read as "no reflect effect" and becomes 0. A nonzero
		// damageReflect_rate then scales the result, for example 30 × 0.5 = 15. A rate of 0 leaves
		// the value unscaled.
		valueReflectDamage = tmpValue == fDamage ? 0 : tmpValue;

		if (valueReflectDamage != 0 && damageReflect_rate != 0)
		{
			valueReflectDamage = valueReflectDamage * damageReflect_rate;
		}

		return valueReflectDamage;
	}

	public float AbsorbTargetDamage(float fDamage)
	{
		float valueAbsorbDamage;
		float tmpValue = GetEffectValue(EffectType.AbsorbTargetDamage, fDamage);
		// Same rule as ReflectDamage. An unchanged value means no absorb, and damageAbsorb_rate
		// scales the result only when it is nonzero.
		valueAbsorbDamage = tmpValue == fDamage ? 0 : tmpValue;
		
		if (valueAbsorbDamage != 0 && damageAbsorb_rate != 0)
		{
			valueAbsorbDamage = valueAbsorbDamage * damageAbsorb_rate;
		}

		return valueAbsorbDamage;
	}

    public float CoolTime(float baseValue)
    {
		float coolTime = GetEffectValue(EffectType.ChangeCoolTime, baseValue);

        return coolTime;
    }

	//이동속도
	public float MoveSpeed
	{
		get
		{
			float valueMoveSpeed = GetEffectValue(EffectType.ChangeMoveSpeed, moveSpeed);
			return valueMoveSpeed;
		}
	}

	//이동 애니메이션 속도.
	public float ApproachAnimationSpeed
	{
		get
		{
			float t;

			float multValue;
			float addValue;
			
			// addValue and multValue come from the stored ChangeMoveSpeed effects, and moveSpeed
			// is the divisor, so it must be nonzero.
			GetEffectValueAndRate(EffectType.ChangeMoveSpeed, out addValue, out multValue);
			
			if (addValue > 0 && multValue > 0)
			{
				// When both add and rate effects are active, or neither is, the bonus is one unit.
				// For example, approachAnimationSpeed 1 and moveSpeed 4 give 1.25.
				t = approachAnimationSpeed + approachAnimationSpeed / moveSpeed;
			}
			else if (addValue > 0)
			{
				// When only an additive effect is active, the bonus scales by it. For example, 1 +
				// 2 × 1 / 4 = 1.5.
				t = approachAnimationSpeed + addValue * approachAnimationSpeed / moveSpeed;
			}
			else if (multValue > 0)
			{
				t = approachAnimationSpeed + multValue * approachAnimationSpeed / moveSpeed;
			}
			else
			{
				t = approachAnimationSpeed + approachAnimationSpeed / moveSpeed;
			}
			
			return t;
		}
	}

	//공격 애니메이션 속도 계수.
	public float AttackSpeedFactor
	{
		get
		{
			float valueAttackSpeedFactor = GetEffectValue(EffectType.ChangeAttackSpeed, defaultAttackSpeedFactor);
			return valueAttackSpeedFactor;
		}
	}

	//크리티컬
	public float CriticalProbability
	{
		get
		{
			float valueCriticalProbablity = GetEffectValue(EffectType.ChangeCritical, criticalProbability);
			return valueCriticalProbablity;
		}
	}

	//크리티컬 데미지 적용 율 처리
	public float CriticalDamageRateFactor
	{
		get
		{
			float valueCriticalDamageRateFactor = GetEffectValue(EffectType.ChangeCriticalRate, GameManager.GLOBAL_DefaultCriticalRate);
			return valueCriticalDamageRateFactor;
		}
	}

	//쉴드 처리

	public float ShieldFactor
	{
		get
		{
			// Totals the remaining shield from every kind slot. This property reads
			// effectContainerMap without the null check that HasSkillEffect has.
			float shieldValue = 0;
			int modelKey = MAKE_EFFECT_PRIORITY_KEY(EffectType.Shield);
			var cMaxCount_0 = effectContainerMap.Length;
			for (int c = 0; c < cMaxCount_0; c++)
			{
				EffectContainer shieldEffectContainer;
				if (true == effectContainerMap[c].TryGetValue(modelKey, out shieldEffectContainer))
				{
					shieldValue += shieldEffectContainer.currentValue;
				}
			}

			return shieldValue;
		}

		set
		{
			// Writes the target value into the first shield container found, then carries the
			// remainder (target minus that container's old value) to later slots. It stops once
			// the remainder is zero or less. For example, one shield of 50 set to 20 becomes 20,
			// and the loop ends.
			float shieldTargetValue = value;

			int modelKey = MAKE_EFFECT_PRIORITY_KEY(EffectType.Shield);
			var cMaxCount_0 = effectContainerMap.Length;
			for (int c = 0; c < cMaxCount_0; c++)
			{
				EffectContainer shieldEffectContainer;
				if (true == effectContainerMap[c].TryGetValue(modelKey, out shieldEffectContainer))
				{
					float t = shieldEffectContainer.currentValue;
					shieldEffectContainer.currentValue = shieldTargetValue;
					shieldTargetValue -= t;
				}

				if (0 >= shieldTargetValue)
				{
					break;
				}
			} // for( int c = 0; c < cMaxCount_0; c++ ) 
		}
	}



	/// <summary>
	/// Packs the type into the upper bits and its status priority into the lower bits. For example,
	/// with shiftRadix 8, type 5 and priority 2 give 1282. The key does not include the kind,
	/// because the kind selects the dictionary instead.
	/// </summary>
	private int MAKE_EFFECT_PRIORITY_KEY(EffectType type)
	{
		byte priority = Effect.getEffectStatusPriority(type);
		int key = (byte)type << shiftRadix | priority;
		return key;
	}


	/// <summary>
	/// Returns null without touching the map when setData fails. Dictionary.Add throws on an
	/// existing key, so callers must check GetEffectContainer first, as Effect_Add_Or_Update does.
	/// </summary>
	private EffectContainer AddEffect(Entity attacker, Entity effectTarget, Skill skill, EffectInfo effectInfo, bool isFirstEffectInfo, Effect applyEffect)
	{
		EffectContainer effectContainer = new EffectContainer();
		if (false == effectContainer.setData(attacker, this, effectTarget, skill, effectInfo, isFirstEffectInfo, applyEffect))
			return null;

		int key = MAKE_EFFECT_PRIORITY_KEY(effectInfo.type);
		effectContainerMap[(int)effectInfo.kind].Add(key, effectContainer);

		UpdateEffectIcon();
		Debug.LogWarning("EffectContainer Add : " + effectContainer.ToString());
		return effectContainer;
	}

	/// <summary>
	/// Removes the container from its kind slot, lets it release its resources through OnDestroy,
	/// and refreshes the icons.
	/// </summary>
	private void RemoveEffect(EffectContainer effectContainer)
	{
		int key = MAKE_EFFECT_PRIORITY_KEY(effectContainer.effectInfo.type);
		effectContainerMap[(int)effectContainer.effectInfo.kind].Remove(key);
		effectContainer.OnDestroy();
		UpdateEffectIcon();
	}

	/// <summary>
	/// Hands the whole map to the icon listener, if one is subscribed, after each add or remove.
	/// </summary>
	public void UpdateEffectIcon()
	{
		if(onUpdateEffectContainer != null)
			onUpdateEffectContainer(effectContainerMap);
	}

	/// <summary>
	/// Looks only in the Duration slot, and flags the matching container rather than removing it.
	/// </summary>
	public void ReserveRemoveEffect(EffectType effectType)
	{
		int key = MAKE_EFFECT_PRIORITY_KEY(effectType);
		EffectContainer effectContainer;
		if (effectContainerMap[(int)EffectInfo.Kind.Duration].TryGetValue(key, out effectContainer))
		{
			Debug.LogWarning(effectContainer.attacker.Name + " -> " + Name + " : ReserveRemoveEffect " + effectContainer.effectInfo.type.ToString());
			effectContainer.IsCanceled = true;
		}
	}

	/// <summary>
	/// Flags every container of the given genus in slots 0 through Duration inclusive.
	/// </summary>
	public void ReserveRemoveEffect(EffectInfo.Genus genus)
	{
		int mapMaxCount = (int)EffectInfo.Kind.Duration;
		for (int i = 0; i <= mapMaxCount; i++)
		{
			foreach (KeyValuePair<int, EffectContainer> item in effectContainerMap[i])
			{
				if (item.Value.effectInfo.genus == genus)
				{
					item.Value.IsCanceled = true;
				}
			}
		}
	}

	private EffectContainer GetEffectContainer(EffectType effectType, EffectInfo.Kind kind)
	{
		int key = MAKE_EFFECT_PRIORITY_KEY(effectType);
		EffectContainer effectContainer;
		if (effectContainerMap[(int)kind].TryGetValue(key, out effectContainer))
		{
			return effectContainer;
		}
		return null;
	}

	/// <summary>
	/// The key is computed before the null check, but the map is only read after it. Kind.All
	/// checks slots 0 through Duration and stops at the first hit.
	/// </summary>
	public bool HasSkillEffect(EffectType effectType, EffectInfo.Kind kind = EffectInfo.Kind.All)
	{
		int key = MAKE_EFFECT_PRIORITY_KEY(effectType);
		if (null == effectContainerMap) return false;

		EffectContainer effectContainer;		
		if (kind == EffectInfo.Kind.All)
		{
			int mapMaxCount = (int)EffectInfo.Kind.Duration;
			for (int i = 0; i <= mapMaxCount; i++)
			{
				if (effectContainerMap[i].TryGetValue(key, out effectContainer))
					return true;
			}
			return false;
		}
		return effectContainerMap[(int)kind].TryGetValue(key, out effectContainer);
	}

	/// <summary>
	/// Compares by reference within the instance's own kind slot, so an equal-looking but different
	/// container does not count.
	/// </summary>
	private bool IsExistSkillEffect(EffectContainer instance)
	{
		foreach (KeyValuePair<int, EffectContainer> kvPair in effectContainerMap[(int)instance.effectInfo.kind])
		{
			if (kvPair.Value == instance)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the matching effects from every slot to the base value. Add effects add their value.
	/// Rate effects add baseValue × (value − 1), so rates stack additively: with base 100 and rates
	/// of 1.2 and 1.1, the result is 100 + 20 + 10 = 130, not 132.
	/// </summary>
	public float CalculateEffectValue(EffectType effectType, float baseValue, List<EffectContainer> excludeList)
	{
		int key = MAKE_EFFECT_PRIORITY_KEY(effectType);
		if (null == effectContainerMap)	return baseValue;

		int mapMaxCount = effectContainerMap.Length;
		float resultValue = baseValue;
		EffectContainer effectContainer;
		for (int i = 0; i < mapMaxCount; ++i)
		{
			if (effectContainerMap[i].TryGetValue(key, out effectContainer))
			{
				// Containers in excludeList are skipped, so a caller can compute a value without
				// particular effects.
				if (null != excludeList && true == excludeList.Contains(effectContainer)) continue;
				// Uses the configured value from effectInfo, not the container's currentValue.
				float value = effectContainer.effectInfo.value;
				
				if (effectContainer.effectInfo.signFlag == EffectInfo.SignFlag.Rate)
				{
					resultValue += baseValue * value - baseValue;
				}
				else
				{
					resultValue += value;
				}
			}
		}

		return resultValue;
	}
}
