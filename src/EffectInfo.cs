/*
 * Holds one effect entry and turns its configured value into numbers and HUD text.
 * getEffectValueByValueType reads a base figure from the target entity chosen by valueType and
 * then adds or scales it by value, depending on signFlag and genus. calculateEffectInfoValue works
 * out the change an effect makes: a flat value for Add, or a share of a pivot stat for Rate, with
 * optional rounding to a set number of decimal places. SkillHUDshow picks a localized message
 * format per effect type, fills it with the caster, skill, target, duration and value, and passes
 * the text to the HUD. HasEffectType lets Effect.HasEffect test entries one at a time.
 */
using UnityEngine;
using System;

public class EffectInfo : EffectInfoField
{    
    public enum Kind
    {
        Permanence = 0,
        Duration,
        Onece,
        All
    }
    /// <summary>
    /// Add and Rate choose the formula in both value methods; any other value makes
    /// calculateEffectInfoValue log an error.
    /// </summary>
    public enum SignFlag
    {
        Add = 0,
        Rate,
        Max
    }
        
    /// <summary>
    /// Genus sets the sign of the change: Buff raises the figure, Debuff lowers it, and it also
    /// picks the up or down HUD message.
    /// </summary>
    public enum Genus
    {
        None = 0,
        Buff,
        Debuff
    }

    public SignFlag		signFlag;
    public Genus		genus;
    /// <summary>
    /// Entries start as Kind.Onece unless the data sets another kind.
    /// </summary>
    public Kind			kind = Kind.Onece;
    
    static int	nRoundCount	= 2;
    
    /// <summary>
    /// Returns a figure for effectTarget: the base comes from valueType, then signFlag and genus
    /// adjust it with value; any roundCount above zero rounds the result to a whole number.
    /// </summary>
    public float        getEffectValueByValueType(Entity   effectTarget,int roundCount=0)
    {
        float	ret	= 0f;
        
        // Assignment takes the entry's own value; every other listed case reads the current stat
        // from effectTarget.
        switch(this.valueType)
        {
            case EffectValueType.Assignment:            ret = value;                                break;
            case EffectValueType.PhysicalAttackPoint:   ret = effectTarget.attackPointPhysical;     break;
            case EffectValueType.MagicalAttackPoint:    ret = effectTarget.attackPointMagical;      break;
            case EffectValueType.PhysicalDefensePoint:  ret = effectTarget.defensePointPhysical;    break;
            case EffectValueType.MagicalDefensePoint:   ret = effectTarget.defensePointMagical;     break;
            case EffectValueType.HP:                    ret = effectTarget.hp;                      break;
            case EffectValueType.MP:                    ret = effectTarget.mp;                      break;
            case EffectValueType.CriticalProbability:   ret = effectTarget.criticalProbability;     break;
            case EffectValueType.AttackSpeed:           ret = effectTarget.defaultAttackSpeedFactor;break;
            case EffectValueType.MoveSpeed:             ret = effectTarget.moveSpeed;               break;
            case EffectValueType.MaxHP:                 ret = effectTarget.maxHP;                   break;
            case EffectValueType.MaxMP:                 ret = effectTarget.maxMP;                   break;
            // An unlisted valueType is logged and leaves the base at 0, so the result below is
            // built from 0.
            default:            Debug.LogError("checking this.valueType : "+this.valueType);         break;
        }
        
        // Rate scales the base stat; for example an attack point of 200 with value 1.5 gives 300.
        if(signFlag == SignFlag.Rate)
        {
            // Under Rate an Assignment base is already value itself and is returned unchanged.
            if(this.valueType == EffectValueType.Assignment)
            {
                // 계산값 사용 
            }
            else
            if(genus == Genus.Buff)
            {
                ret = ret * value;
            }
            else
            {
                ret = ret * value;
            }
        }
        else
        {            
            // Under Add an Assignment keeps value as is, turning it negative only for Debuff; for
            // example value 40 as a Debuff gives -40.
            if(this.valueType == EffectValueType.Assignment)
            {
                if(genus == Genus.Debuff)
                {
                    ret = -ret;
                }
            }
            else
            if(genus == Genus.Buff)
            {
                ret = ret + (value);
            }
            else
            {
                ret = ret + (-value);
            }
        }
               
        // This rounds to a whole number whatever roundCount is, unlike the decimal rounding in
        // calculateEffectInfoValue.
        if(roundCount > 0)
            ret = Mathf.Round(ret);
        
        return ret;
    }

    /// <summary>
    /// Returns the amount of change: for Add it is value; for Rate it is a share of a pivot stat
    /// taken from entity, or value when no pivot applies; attacker is used only for the error log.
    /// </summary>
    public float calculateEffectInfoValue(Entity entity, Entity attacker, int roundCount = 0)    // 값을 까줌
    {
        float ret = 0f;
        
        if (this.signFlag == SignFlag.Add)
        {
            ret = this.value;
        }
        else if (signFlag == SignFlag.Rate)
        {
            float pivot = 0f;

            // Only max HP, max MP and critical rate have a pivot; every other type leaves pivot at
            // 0.
            switch (type)
            {
                case EffectType.ChangeMaxHP:
                    pivot = entity.maxHP;
                    break;
                case EffectType.ChangeMaxMP:
                    pivot = entity.maxMP;
                    break;
                case EffectType.ChangeCriticalRate:
                    pivot = GameManager.GLOBAL_DefaultCriticalRate;
                    break;
                default:
                    break;
            }

            // With no pivot, or a pivot stat that is 0, Rate falls back to the raw value and goes
            // on to the rounding step.
            if (pivot == 0f)
            {
                ret = this.value;
            }
            else
            {
                if (this.genus == Genus.Buff)
                {
                    // Buff values are multipliers above 1: a max HP of 1000 with value 1.2 gives
                    // about 200 more. This path returns early and skips rounding.
                    ret = pivot * (this.value - 1f);

                    return ret;
                }
                else
                {
                    // Debuff values are multipliers below 1: max HP 1000 with value 0.8 gives
                    // about 200, returned as -200 without rounding.
                    ret = pivot * (1f - this.value);

                    return -ret;
                }
            }
        }
        else
        {
            // Any other sign flag leaves ret at 0; attacker and entity must be non-null here for
            // the log line.
            Debug.LogError(attacker.Name + " -> " + entity.Name + " : Effect.Info.SignFlag error : " + this.signFlag);
        }

        // Rounds to roundCount decimal places by scaling by ten that many times, rounding, then
        // scaling back; for example 0.1234 with roundCount 2 becomes 12.34, then 12, then about
        // 0.12.
        if (roundCount > 0)
        {
            for (int i = 0; i < roundCount; ++i)
            {
                ret = ret * 10f;
            }

            ret = Mathf.Round(ret);

            for (int i = 0; i < roundCount; ++i)
            {
                ret = ret * 0.1f;
            }
        }

        return ret;
    }
    
    /// <summary>
    /// Builds a localized HUD line for this entry's type and sends it to the HUD; types with no
    /// case, and cases that build no text, send nothing.
    /// </summary>
    public void SkillHUDshow(string str_target, string casterName, Entity attacker, Skill skill, Entity firstSkillTarget, Entity effectTarget)
    {        
        string	szFormat		= string.Empty;
        string	szMessage		= string.Empty;
        string	szValueString	= string.Empty;		// 밸류
        int		intValueString	= 0;
        float	floatValueString= 0f;
        
        // MESSAGE_MAX marks that no message type has been picked yet.
        eGameMessage messageType = eGameMessage.MESSAGE_MAX;
                            
        switch(type)
        {            
            
            case EffectType.Freeze:
                                szFormat 	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_2);
                                // Duration is shown with one decimal place in every case that
                                // passes effectTime.
                                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1")	);  
                                break;                
            
            
            case EffectType.PhysicalChangeAttackPoint:
            case EffectType.MagicalChangeAttackPoint:             
            case EffectType.PhysicalChangeDefensePoint:
            case EffectType.MagicalChangeDefensePoint:
            {
                 // The inner switch picks the up or down message from genus; the four outer cases
                 // match the four inner ones.
                 switch(type)
                 {
                    case EffectType.PhysicalChangeAttackPoint:	messageType = genus == Genus.Buff ? eGameMessage.BUFF_PHYSICAL_ATTACK_UP:   eGameMessage.DEBUFF_PHYSICAL_ATTACK_DOWN;        break;
                    case EffectType.MagicalChangeAttackPoint:	messageType = genus == Genus.Buff ? eGameMessage.BUFF_MAGECAL_ATTACK_UP:    eGameMessage.DEBUFF_MAGICAL_ATTACK_DOWN;         break;
                    case EffectType.PhysicalChangeDefensePoint:	messageType = genus == Genus.Buff ? eGameMessage.BUFF_PHYSICAL_DEFENSE_UP:  eGameMessage.DEBUFF_PHYSICAL_DEFENSE_DOWN;       break;
                    case EffectType.MagicalChangeDefensePoint:	messageType = genus == Genus.Buff ? eGameMessage.UFF_MAGICAL_DEFENSE_UP:   eGameMessage.DEBUFF_MAGICAL_DEFENSE_DOWN;        break;
                    }
                    
                    if(messageType != eGameMessage.MESSAGE_MAX)
                    {
                        szFormat 		= StringManager.GetGameMessage(messageType);
                        // With both entities given, the shown value comes from
                        // calculateEffectInfoValue against the first skill target; otherwise it
                        // falls back to the raw value.
                        if(firstSkillTarget != null && attacker != null)
                        {
                            floatValueString = calculateEffectInfoValue(firstSkillTarget, attacker);
                        }
                        else
                        {
                            floatValueString = value;
                        }
                        
                        // Add values are shown as a signed whole number, for example "+30"; Rate
                        // values are shown as a percentage, so 0.25 becomes "25.0%".
                        szValueString 	= signFlag == SignFlag.Add ? "+" + floatValueString.ToString("N0") : (floatValueString * 100).ToString("0,0.0") + "%";
                        szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), szValueString	 );
                    }
                    
                    break;                     
             }

            case EffectType.ChangeMaxHP:
            {
                messageType 	= genus == Genus.Buff ? eGameMessage.BUFF_MAX_HP_UP: eGameMessage.DEBUFF_MAX_HP_DOWN;                
                             
                szFormat 		= StringManager.GetGameMessage(messageType);
                // The figure shown is the first skill target's MaxHP, not this entry's value, so
                // firstSkillTarget must be non-null here; ChangeMaxMP reads MaxMP the same way.
                floatValueString = firstSkillTarget.MaxHP;
                szValueString 	= signFlag == SignFlag.Add ? "+" + floatValueString.ToString("N0") : floatValueString.ToString("N0");
                szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), szValueString	 );
                
            } break;
            
            case EffectType.ChangeMaxMP:
            {
                messageType 	= genus == Genus.Buff ? eGameMessage.BUFF_MAX_MP_UP: eGameMessage.DEBUFF_MAX_MP_DOWN;                
                             
                szFormat 		= StringManager.GetGameMessage(messageType);
                floatValueString = firstSkillTarget.MaxMP;
                szValueString 	= signFlag == SignFlag.Add ? "+" + floatValueString.ToString("N0") : floatValueString.ToString("N0");
                szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), szValueString	 );
                
            } break;            
            
            case EffectType.ChangeAttackSpeed:     
            {
                // Speed changes show only the duration, with no value.
                messageType 	= genus == Genus.Buff ? eGameMessage.BUFF_ATTACK_SPEED_UP 	: eGameMessage.DEBUFF_ATTACK_SPEED_DOWN;   
                szFormat 		= StringManager.GetGameMessage(messageType);
                szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1")	);
                break;
            } 
                        
            case EffectType.ChangeMoveSpeed:       
            {
                messageType 	= genus == Genus.Buff ? eGameMessage.BUFF_MOVE_SPEED_UP		: eGameMessage.DEBUFF_MOVE_SPEED_DOWN;     
                szFormat		= StringManager.GetGameMessage(messageType);
                szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1")	 );                
                break;
            } 
            
            
            case EffectType.RemoveBuffEffects:
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_16);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target);                
            }break;
            
            case EffectType.RemoveDebuffEffects:
            {   
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_17);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target);                
            }break;
            
            case EffectType.Stun:            
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_23);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.Silence:        
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_24);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.Confuse:            
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_25);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.Provoke:                                                                    
            {                                
                // The format depends on whether the attacker is on Team.B, and this message has no
                // target slot, so str_target is left out.
                messageType = attacker.team == Team.B ? eGameMessage.HUD_TYPE_26_TeamB : eGameMessage.HUD_TYPE_26_TeamOther;
                
                szFormat	= StringManager.GetGameMessage(messageType);
                szMessage	= string.Format(szFormat, casterName, skill.Name, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.ReflectDamage:            
            {
                float			pivot		= 0f;
                float			rate		= 0f;
                
                // The pivot and rate come from the first skill target's current totals for this
                // type, not from this entry.
                firstSkillTarget.GetEffectValueAndRate(type, out pivot, out rate);
                
                // A nonzero rate wins and is shown as a percentage, for example 0.15 as "15.0 %"
                // in the current culture; otherwise the pivot is shown with one decimal place, or
                // "0".
                string	lastMessage	= rate == 0f ? pivot == 0f ? "0" : pivot.ToString("N1") : rate.ToString("P1");
                
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_27);                
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), lastMessage);                
            }
            break;
            
            case EffectType.Shield:
            {
                // The shield amount is worked out against effectTarget and truncated to an int
                // before formatting.
                intValueString  = (int)getEffectValueByValueType(effectTarget, 0);
                szFormat	    = StringManager.GetGameMessage(eGameMessage.HUD_TYPE_28);
                szMessage	    = string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), intValueString.ToString("N0"));
            }
            break;
            case EffectType.Unbeatable:     
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_29);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));
            }break;
            case EffectType.ChangeCoolTime:                    
            {                
                float	pivot			= 0f;
                float	rate			= 0f;
                
                firstSkillTarget.GetEffectValueAndRate(type, out pivot, out rate);
                
                // Same rate-then-pivot choice as ReflectDamage, but the chosen number is shown
                // with no decimals and no percent sign, so a rate of 0.2 shows as "0".
                floatValueString = rate == 0f ? pivot == 0f ? 0f : pivot : rate;
                
                messageType = genus == Genus.Buff ? eGameMessage.BUFF_COOL_TIME_DOWN : eGameMessage.DEBUFF_COOL_TIME_UP;
                
                szFormat	= StringManager.GetGameMessage(messageType);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), floatValueString.ToString("N0")	);
            }
            break;            
            
            case EffectType.Summon:
                // No message is built for Summon; it is only logged.
                Debug.LogError("massage  add : "+this.type.ToString());
                break;
                
            
            
            case EffectType.ChangeCritical:
            {                
                messageType 			= genus == Genus.Buff ? eGameMessage.BUFF_CRITICAL_ATTACK_TIMES_UP : eGameMessage.DEBUFF_CRITICAL_ATTACK_TIMES_DOWN;                
                             
                szFormat 		= StringManager.GetGameMessage(messageType);
                floatValueString = value;
                // The raw value is shown as a percentage, so 0.5 shows as "50.0 %" in the current
                // culture.
                szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), floatValueString.ToString("P1")	 );
            }
            break;            
            
            case EffectType.ChangeCriticalRate:
            {                
                messageType 			= genus == Genus.Buff ? eGameMessage.BUFF_CRITICAL_ATTACK_RATE_UP : eGameMessage.DEBUFF_CRITICAL_ATTACK_RATE_DOWN;                
                             
                szFormat 		= StringManager.GetGameMessage(messageType);
                floatValueString = value;
                // Unlike ChangeCritical, the value here is shown as a plain whole number.
                szMessage		= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"), floatValueString.ToString("N0")	 );
            }            
            break;
            
            
            case EffectType.Horror:
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_46);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.Sleep:            
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_47);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnorePhysicalDamage:           
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_56);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreMagicalDamage:      
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_57);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreStun:             
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_58);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreSilence:          
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_59);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreFreeze:           
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_60);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreHorror:           
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_61);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreSleep:            
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_62);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            
            case EffectType.IgnoreConfuse:          
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_63);
                szMessage	= string.Format(szFormat, casterName, skill.Name, str_target, effectTime.ToString("N1"));                
            }break;
            			
            // Nothing is built for this type, so no HUD message is sent.
            case EffectType.SkillDamageImmune:                                      
            {
            }break;
            
            case EffectType.SwitchToFriendHealTheDamage:                                                                    
            {                              
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_52);
                // The value is shown as a whole percentage, for example 0.3 as "30 %".
                szMessage	= string.Format(szFormat	, 
                casterName, skill.Name, str_target, effectTime.ToString("N1"), this.value.ToString("P0")); 
                                 
            }break;
            
            case EffectType.HealTransfer:
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_53);
                szMessage	= string.Format(szFormat	, 
                casterName, skill.Name, str_target, effectTime.ToString("N1")); 
            }break;
            
            case EffectType.SwitchToPersonalHealTheSkillDamage:
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_54);
                szMessage	= string.Format(szFormat	, 
                casterName, skill.Name, str_target, effectTime.ToString("N1"),this.value.ToString("P0")); 
            }break;
            
            case EffectType.PhysicalDamageDecrease:
            {
                szFormat	= StringManager.GetGameMessage(eGameMessage.HUD_TYPE_55);
                szMessage	= string.Format(szFormat	, 
                casterName, skill.Name, str_target, effectTime.ToString("N1"), this.value.ToString("P0")); 
                
            }break;
            
            default: szMessage = String.Empty; break;
        }
        
        // The text goes to the HUD through Unity's SendMessage to a "setMessage" method, and only
        // when a game manager exists and some text was built.
        if(GameManager.instance != null && szMessage != string.Empty)
            GameManager.instance.GetHud().SendMessage("setMessage", szMessage);
    }
    
    /// <summary>
    /// Compares only this entry's own type.
    /// </summary>
    public bool HasEffectType(EffectType effectType)
    {
        if(type == effectType)
        {
            return true;
        }
        
        return false;
    }
}
