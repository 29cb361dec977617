/*
 * Tracks one firing condition of a skill through currentValue. updateValue changes it only for
 * events of this condition's own type, pass compares it with value, and clear resets it to 0.
 */
using UnityEngine;

public class SkillCondition : SkillConditionField
{
    float	currentValue	= 0f;
    
    public void updateValue(SkillConditionType conditionType, Entity entity)
    {
        if(type == conditionType)
        {
            switch(type)
            {
                case SkillConditionType.StatusChange:
                {
                    EffectType	statusChange	= (EffectType)value;
                    
                    // The condition's value holds the EffectType to look for, cast from its
                    // number.
                    currentValue	= entity.HasSkillEffect(statusChange,EffectInfo.Kind.All) ? 1f : 0f;
                }
                break;
                
                case SkillConditionType.BelowHPRate:
                {
                    float	hpRate	= (entity.hp/entity.MaxHP);
                    
                    // For example, value 0.3 with 250 of 1000 HP gives a rate of 0.25, so the flag
                    // becomes 1.
                    currentValue	= value >= hpRate ? 1f : 0f;
                }
                break;
                
                // Every other condition type counts matching events, one per update.
                default:   currentValue++;     break;
            }
        }
    }
    
    public bool pass()
    {
        switch(type)
        {
            case SkillConditionType.StatusChange:
            case SkillConditionType.BelowHPRate:
                return 1f == currentValue;										// '?' 전용 value는 true/false만 있어야함
                
            // Counted conditions pass once the count reaches value; for example value 3 needs
            // three matching updates.
            default: return currentValue >= value;
        }
    }
    
    public string getCurrentConditionStringForDebug()
    {
        string	ret	= type.ToString() + " : "+currentValue + "/"+value + ", ";
        return ret;
    }
    
    public void clear()
    {
        currentValue	= 0f;
    }
}
