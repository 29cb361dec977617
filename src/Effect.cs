/*
 * Applies a skill's effect to a list of target entities. For each target it spawns hit visuals and
 * then hands every EffectInfo in the inherited infos array to the target's own ApplyEffect. Static
 * helpers load and place hit particles by file name and rank status effect types. The shared
 * damage effect and hit sound are played once per call, at the first target that is not a chest.
 * Each spawned particle is tied to its target so the target's effect list drops it when the
 * particle object is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Effect : EffectField
{
    public static int		MAX_INFO			= 5;
    
    public static int		SingFlagRangeMin	= 1;
    public static int		SingFlagRangeMax	= 4;
    
    /// <summary>
    /// Gives a fixed rank from 1 to 8 to the listed status types (Unbeatable 1 up to Provoke 8);
    /// any other type gets 0.
    /// </summary>
    public static byte getEffectStatusPriority(EffectType type)
    {
        switch(type)
        {
        case EffectType.Unbeatable:		return 1;
        case EffectType.Stun:			return 2;
        case EffectType.Silence:		return 3;
        case EffectType.Freeze:			return 4;
        case EffectType.Horror:			return 5;
        case EffectType.Sleep:			return 6;
        case EffectType.Confuse:		return 7;
        case EffectType.Provoke:		return 8;
        }
        
        return 0;
    }
    
    public void ApplyEffect(Entity attacker,Skill skill, List<Entity> targetEntityList, Entity pivotEntity, bool istForHUDMessage, Transform damageEffect)
    {    
        // Becomes true at the first non-chest target, so the damage effect and hit sound play only
        // once per call, not once per target.
        bool		usedDamageEffect	= false;
        
        for(int i = 0,iCount = targetEntityList.Count; i < iCount; ++i)
        {      
            Entity	target	= targetEntityList[i];
            
            // Chest entities get no visuals and no effect infos at all.
            if(target.m_bChest)
                continue;
            
            if(!usedDamageEffect)
            {
                usedDamageEffect	= true;
            
                if(damageEffect != null)
                {                                            
                    Transform	sfx	= ObjectManager.instance.CreateParticle(damageEffect,target.CalculateHitPosition(hitTargetPositionIndex),	Quaternion.identity, null, true);
                    
                    if (sfx != null)
                    {
                        // Parenting to the target makes the particle follow it; AddEffect plus the
                        // DestroySender callback to RemoveEffect keeps the target's effect list in
                        // step when the particle is destroyed.
                        sfx.parent = target.transform;
                        target.AddEffect(sfx.gameObject);
                        DestroySender	sender	= sfx.gameObject.AddComponent<DestroySender>();
                        
                        if(sender)
                        {
                            sender.AddCaller(new DestroySender.callbackOnDestroy(target.RemoveEffect));
                        }
                    }
                }
                
                // The sound is placed at the first hit target, with the main camera's position
                // passed alongside it.
                SoundManager.kInst.PlaySound( hitSoundFX, target.transform.position, Camera.main.transform.position, 1.0f );
            }
                        
            // Unlike the damage effect, this visual is created for every non-chest target, at the
            // hit position chosen by hitTargetPositionIndex.
            Transform	sprites	= createParticle(hitVisualFX, hitTargetPositionIndex, target);
            
            if(sprites != null)
            {
                sprites.parent = target.transform;
                target.AddEffect(sprites.gameObject);
                DestroySender	sender	= sprites.gameObject.AddComponent<DestroySender>();
                
                if(sender)
                {
                    sender.AddCaller(new DestroySender.callbackOnDestroy(target.RemoveEffect));
                }
            }
            
            for(int ii=0, iiCount = infos.Length; ii < iiCount; ++ii)
            {
                EffectInfo		info		= infos[ii];
                                
                // Dead targets skip every info except Revival, so only a Revival info can reach a
                // dead entity.
                if(target.IsDead && info != null && info.type != EffectType.Revival)
                    continue;

                // The fifth argument is true only for list index 0 with info 0; the seventh is
                // true for info 0 on every target, and the list count is passed each time.
                if (i == 0 && ii == 0)
                {
                    target.ApplyEffect(attacker, skill, info, istForHUDMessage, true, targetEntityList.Count, true, this, pivotEntity);
                }
                else
                {
                    target.ApplyEffect(attacker, skill, info, istForHUDMessage, false, targetEntityList.Count, ii == 0, this, pivotEntity);
                }
            }
        }
    }
        
    public static Transform createParticle(string fileName, int	positionIndex, Entity targetEntity)
    {
        // The string "0" is handled like an empty name and yields no particle, as does a failed
        // VFX load; null is returned in both cases.
        if (!string.IsNullOrEmpty(fileName) && fileName != "0")
        {
            GameObject pObject = GameUtil.LoadVfx(fileName);
            if (pObject != null)
            {
                return ObjectManager.instance.CreateParticle( pObject.transform, targetEntity.CalculateHitPosition( positionIndex ), Quaternion.identity, null, true );
            }
        }
        
        return null;
    }
    
    public bool HasEffect(EffectType effectType)
    {
        // True as soon as any info in infos matches the type; each entry is dereferenced, so every
        // slot must be filled.
        for(int i =0,iCount = infos.Length; i < iCount; ++i)
        {
            if(infos[i].HasEffectType(effectType))
            {
                return true;
            }
        }
        
        return false;
    }
}
