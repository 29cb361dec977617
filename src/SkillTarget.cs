/*
 * Finds the entities a skill target entry hits. GetPivotTarget picks the reference entity, such as
 * the finder's current target or the nearest enemy in range, for area and direction shapes.
 * GetTargetList builds the final list from the pivot, the facing direction, count and effectRange,
 * or from a friend list sorted by lowest HP rate for friendly types. The result replaces the
 * caller's list contents and the return value says whether anything was found. GetValidTargetList
 * only checks that a first target can be found.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTarget : SkillTargetField
{
    /// <summary>
    /// Enemy-based types use the finder's current Target, or else the nearest one found in range;
    /// every other type uses the finder itself, but only if some entity is found in range.
    /// </summary>
    public Entity GetPivotTarget(Entity finder, float findRange)
    {
        Entity pivot = null;
        
        switch(type)
        {
            case SkillTargetType.EnemyNear:
            case SkillTargetType.TargetedEnemyFoward:
            case SkillTargetType.TargetedEnemySector:
            case SkillTargetType.TargetedEnemyAround:
            case SkillTargetType.TargetNearExcludeTarget:
            {
                if(finder.Target)                
                    pivot 	= finder.Target;                
                else
                    pivot	= finder.FindTargetInRange(findRange, null, null, false, true);
                
                if(null == pivot)                
                    Debug.LogWarning(finder.Name+" : GetPivotTarget fail castingRange : "+findRange);
                
            }
            break;
            default:
                pivot = finder;
                if(finder.FindTargetInRange(findRange, null, null, false, false) == null)            
                    pivot = null;
                break;
        }
        
        return pivot;
    }
    
    /// <summary>
    /// Returns the control target when the finder is not it; otherwise it returns the first live,
    /// active friend of the control target other than the finder, or null.
    /// </summary>
    Entity getFirstFriend(Entity finder)
    {
        Entity	control	= GameManager.instance.GetControlTarget();
                
        if(control != finder)
            return control;
            
        for(int i = 0,iCount = control.m_friends.Count; i < iCount; ++i)
        {
            Entity	friend	= control.m_friends[i];
            
            if(friend == null)
                continue;
                
            if(friend.IsDead)
                continue;
                
            if(!friend.gameObject.activeSelf)
                continue;
                
            if(friend != finder)
                return friend;   
        }
        
        return null;
    }
    
    /// <summary>
    /// Appends to out_targetList up to findCount entities matching the dead or alive filter, lowest
    /// HP rate first; the finder is included only when bWithMe is true. The list is not cleared
    /// first.
    /// </summary>
    public static void getFriendList(Entity finder, bool bWithMe, int findCount, ref List<Entity> out_targetList, bool findDeadEntity)
    {
        List<Entity>	sortedFriends	= new List<Entity>();   
        Entity			controlTarget	= finder;
        
        if(controlTarget != null)
        {   
            if(findDeadEntity)
            {
                if(controlTarget.IsDead)
                    sortedFriends.Add(controlTarget);
            }
            else
            {   
                if(controlTarget.IsAlive)
                    sortedFriends.Add(controlTarget);
            }
        }
        
        List<Entity>	friends			= controlTarget.m_friends;
        
        //TEST 소환 전투에 활성화가 안되어있엉
        if(friends.Count <= 0 && controlTarget.leader != null)
        {
            friends = controlTarget.leader.m_friends;
            
            if(!friends.Contains(controlTarget.leader))
                friends.Add(controlTarget.leader);
        }
            
        for(int i = 0,iCount = friends.Count; i < iCount; ++i)
        {   
            Entity	entity	= friends[i];
            
            if(entity == null)
                continue;
                
            if(!entity.gameObject.activeSelf)
                continue;
            
            // Skips the finder if it was already added, so no entity appears twice.
            if(sortedFriends.Contains(entity))
                continue;
            
            if(findDeadEntity)
            {
                if(entity.IsDead)
                    sortedFriends.Add(entity);
            }
            else
            {
                if(entity.IsAlive)
                    sortedFriends.Add(entity);
            }
        }
        
        
        
        // HP비율로 오름차순(낮은체력순으로 정렬함!)
        
        sortedFriends.Sort(entitySortHPLess);
            
        // The cap counts the finder even when bWithMe later skips it; for example friends at HP
        // rates 0.9, 0.3 and 0.5 with findCount 2 give the 0.3 and 0.5 entities.
        findCount	= Mathf.Min(findCount, sortedFriends.Count);
        
        for(int i = 0;i < sortedFriends.Count;++i)
        {
            if (!bWithMe)
            {
                if (sortedFriends[i] == finder)
                {
                    continue;
                }
            }
            
            out_targetList.Add(sortedFriends[i]);
                    
            if(out_targetList.Count >= findCount)
                break;
        }
        
        return;
    }
    
    /// <summary>
    /// Compares the current HP to MaxHP ratio, so lower-rate entities sort first.
    /// </summary>
    static int entitySortHPLess(Entity l, Entity r)
    {
        float	l_hpRate	= l.hp/l.MaxHP;
        float	r_hpRate	= r.hp/r.MaxHP;
        
        return l_hpRate.CompareTo(r_hpRate);
    }
    
    /// <summary>
    /// Only checks whether a first target can be found for this type and builds no list; types not
    /// listed give false.
    /// </summary>
    public bool  GetValidTargetList(Entity finder, float findRange)
    {
        Entity	target	= null;
        
        switch(type)
        {
            case SkillTargetType.MySelf:		target	= finder;							break;            // 자기 자신?
            case SkillTargetType.FriendsWithMe:	target	= finder;							break;            // 나를 포함한 아군
            case SkillTargetType.FriendsWithoutMe:	target	= getFirstFriend(finder);		break;            // 나를 뺀 아군
            case SkillTargetType.EnemyNear: 	target	= finder.FindTargetInRange(findRange, null, null, false, true);	break;			    //타켓 개념 없이 제일 가까운 적 
            
            case SkillTargetType.EnemyFoward:   
            case SkillTargetType.EnemySector:   
            case SkillTargetType.EnemyAround: 	            
            case SkillTargetType.TargetedEnemyFoward:   
            case SkillTargetType.TargetedEnemySector:   
            case SkillTargetType.TargetedEnemyAround:       
            case SkillTargetType.TargetNearExcludeTarget:       
            {                
                target	= GetPivotTarget(finder,findRange);
                
                if(target == null)                
                    Debug.LogWarning("first target not found");
                
                break;
            }
        }
        
        return null != target;
    }
    
    /// <summary>
    /// Builds the targets in a local list and copies them into ref_targetList at the end;
    /// ref_pivotEntity is set only for the direction, sector and area types.
    /// </summary>
    public bool GetTargetList(Entity finder, float findRange, ref List<Entity> ref_targetList, ref Entity ref_pivotEntity, bool findDeadEntity)
    {
        List<Entity>	targetList	= new List<Entity>();
        
        switch(type)
        {
            case SkillTargetType.MySelf:	
            {   
                targetList.Add(finder);
            } break;
            
            case SkillTargetType.FriendsWithMe:     
            {                
                    getFriendList(finder, true, count, ref targetList, findDeadEntity);
                }
                break;
                        
            case SkillTargetType.FriendsWithoutMe:
                {                
                    getFriendList(finder, false, count, ref targetList, findDeadEntity);
                }
                break;
                        
            case SkillTargetType.EnemyNear: 
            {
                Entity ally = finder.FindTargetInRange(findRange, null, null, false, true);
                
                if(ally != null)
                {
                    targetList.Add(ally);
                }
            }break;
        
            case SkillTargetType.EnemyFoward:   
            case SkillTargetType.EnemySector:   
            case SkillTargetType.EnemyAround:       
            case SkillTargetType.TargetedEnemyFoward:   
            case SkillTargetType.TargetedEnemySector:   
            case SkillTargetType.TargetedEnemyAround:
            case SkillTargetType.TargetNearExcludeTarget:
                {
                    ref_pivotEntity	= GetPivotTarget(finder,findRange);                                           
                    
                    if(ref_pivotEntity == null)
                    {
                        Debug.LogWarning("first target not found");
                        // Returning here leaves ref_targetList unchanged, while ref_pivotEntity is
                        // already set to null.
                        return false;
                    }               
                    
                    // When the pivot is the finder, the finder is excluded from the search and its
                    // own facing is used; otherwise the direction points from the finder to the
                    // pivot.
                    Entity		exEntity		= ref_pivotEntity == finder ? finder : null;
                    Vector3		forward			= ref_pivotEntity == finder ? finder.transform.forward : (ref_pivotEntity.transform.position - finder.transform.position).normalized;
                    
                    switch(type)
                    {
                            case SkillTargetType.EnemyFoward:           finder.FindTargetsInDirection(ref targetList,count, effectRange,ref_pivotEntity, forward, exEntity);                            break;
                            case SkillTargetType.EnemySector:           finder.FindTargetsInSector(ref targetList,count, effectRange,ref_pivotEntity, forward, exEntity);                                               break;
                            case SkillTargetType.EnemyAround:           finder.FindTargetsInRange(ref targetList,count, effectRange, exEntity, ref_pivotEntity.transform.position, true, true);                                             break;
                            case SkillTargetType.TargetedEnemyFoward:   finder.FindTargetsInDirection(ref targetList,count, effectRange,ref_pivotEntity, forward, exEntity);                            break;
                            case SkillTargetType.TargetedEnemySector:   finder.FindTargetsInSector(ref targetList,count, effectRange,ref_pivotEntity, forward, exEntity);                                               break;
                            case SkillTargetType.TargetedEnemyAround:   finder.FindTargetsInRange(ref targetList,count, effectRange, exEntity, ref_pivotEntity.transform.position, true, true);                                             break;
                            // This type passes the pivot as the excluded entity, so the search
                            // covers entities around the pivot but not the pivot itself.
                            case SkillTargetType.TargetNearExcludeTarget:   finder.FindTargetsInRange(ref targetList,count, effectRange, ref_pivotEntity, ref_pivotEntity.transform.position, true, true);                                 break;
                    }
                }
                break;      
                
        }
        
        // Clear then AddRange replaces the contents of the caller's list instead of appending to
        // them.
        if(ref_targetList != null)
        {   
            ref_targetList.Clear();
            ref_targetList.AddRange(targetList);
        }
        
        return 0 < targetList.Count;
    }
    
    #region
    
    /// <summary>
    /// Looks only at this target's single effect object.
    /// </summary>
    public bool HasSkillEffect(EffectType effectType)
    {
        return effect.HasEffect(effectType);
    }
    
    #endregion
}
