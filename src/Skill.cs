/*
 * Adds runtime behaviour to the table-driven skill data. Callers feed game events to updateValue,
 * which passes them to every condition; PassConditions then checks that all conditions hold and
 * makes an optional chance roll. Other members look for conditions and effects, or report data
 * setups that break the passive-only rule.
 */
using UnityEngine;
using System;

public class Skill : SkillField
{   
    public static int		MAX_TARGET			= 3;
    public static int		MAX_FIRE_CONDITION	= 3;
    public static int		MAX_AI				= 3;
    public static int		MAX_PROJECTILE		= 2;
    
    public enum From
    {
        None			= 0,
        SetData,
        AccessoryData
    }
    
    public string			Name;
    public string			desc;
    public bool				selfSkill;
    public From				from;
    
    
    public void updateValue(SkillConditionType conditionType ,Entity entity)
    {
        for(int i = 0,iCount = conditions.Length; i < iCount; ++i)
        {
            conditions[i].updateValue(conditionType, entity);
        }
    }
    
    /// <summary>
    /// All conditions must pass first; failing a condition returns false without clearing the
    /// counters.
    /// </summary>
    public bool PassConditions()
    {
        for(int i = 0,iCount = conditions.Length; i < iCount; ++i)
        {
            if(!conditions[i].pass())           // 조건을 통과 못했을떄!
                return false;
        }
        
        if(conditionRatio > 0f)
        {        						
            float r	= UnityEngine.Random.Range(0.0f,1.0f);
            
            // For example, conditionRatio 0.3 with a roll of 0.5 fails; a roll of exactly 0 also
            // fails.
            if(conditionRatio < r || r <= 0f)   // 확률을 통과 못했을때!                
            {
                // A failed roll resets every condition, so counters have to build up again before
                // the next try.
                ClearConditions();
                return false;
            }
        }
        
        return true;
    }
    
    public bool hasCondition(SkillConditionType type)
    {
        for(int i = 0,iCount = conditions.Length; i < iCount; ++i)
        {
            if(conditions[i].type == type)
                return true;
        }
        
        return false;
    }
    
    public void ClearConditions()
    {
        for(int i = 0,iCount = conditions.Length; i < iCount; ++i)
        {
            conditions[i].clear();
        }
    }
    
    public string getCurrentConditionStringForDebug()
    {
        string	ret	= " ";
        
        for(int i = 0,iCount = conditions.Length; i < iCount; ++i)
        {
            ret	+= conditions[i].getCurrentConditionStringForDebug();
        }
        
        return ret;
    }
    
    /// <summary>
    /// Returns true when a skill from SetData or AccessoryData is not PassiveContinous or
    /// PassiveFire; skills from None are never flagged.
    /// </summary>
    public bool   CheckTableSettingErorr()
    {
        bool	isErrorState	= false;        
        
        switch(from)
        {
            case From.SetData:
            case From.AccessoryData:                
                switch(skillType)
                {
                    case SkillType.PassiveContinous:
                    case SkillType.PassiveFire:
                        break;
                        
                    default:
                        isErrorState	= true;
                        break;
                }
                break;                
        }
        
        return isErrorState;
    }
    
    /// <summary>
    /// True when any target's effect holds an info of this type.
    /// </summary>
    public bool HasSkillEffect(EffectType effectType)
    {
        for(int i = 0,iCount = targets.Length; i < iCount; ++i)
        {
            SkillTarget	st	= targets[i];
            
            if(st.HasSkillEffect(effectType))
            {
                return true;
            }
        }
        
        return false;
    }
}
