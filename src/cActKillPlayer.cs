/*
 * Kills the controlled entity and chosen friends after an optional delay, picking them by hero
 * status. Run counts the delay down and spawns an effect on the dummy's entity once the delay is
 * spent. It then builds a target list from m_eKillPlayerType and deals each target 9999999
 * physical damage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class cActKillPlayer : cBaseTrigger
{

	public Transform	m_transEffect;
	public DummyEntity	m_dummyEffectTarget;
	public float		m_fDelaySecond;
	public bool disableImmediate;

	public enum KillPlayerType
	{
		OnlyHero,
		OnlyNpc,
		All,
	}

	public KillPlayerType m_eKillPlayerType = KillPlayerType.All;

	public cActKillPlayer () : base (TriggerType.ActKillPlayer)
	{
	}

	protected override bool Run ()
	{
		// While the delay is positive, it is reduced by the frame time and Run returns false
		// without killing; for example 0.5 at 0.016 per frame needs about 32 calls.
		if( m_fDelaySecond > 0f)
		{
			m_fDelaySecond -= Time.deltaTime;
			return false;
		}
		else if( m_transEffect != null && m_dummyEffectTarget != null)
		{
			Entity entity = m_dummyEffectTarget.entity;
			if( entity != null)
			{
				Transform parent = entity.transform;
				ObjectManager.instance.CreateParticle( m_transEffect, parent.position, parent.rotation, parent, true, parent.gameObject.layer);
			}
		}

		List<Entity> targets = new List<Entity>();
		Entity control = GameManager.instance.GetControlTarget();

		if( m_eKillPlayerType == KillPlayerType.All)
		{
			targets.Add( control);
			for( int i = 0 ; i < control.m_friends.Count ; i++)
			{
				targets.Add( control.m_friends[i]);
			}
		}
		else if( m_eKillPlayerType == KillPlayerType.OnlyHero)
		{
			// If the controlled entity is a hero, only it is killed and hero friends are left
			// alone; otherwise every hero friend is killed.
			if( control.GetIsHero())
			{
				targets.Add( control);
			}
			else
			{
				for( int i = 0 ; i < control.m_friends.Count ; i++)
				{
					if( control.m_friends[i].GetIsHero())
					{
						targets.Add( control.m_friends[i]);
					}
				}
			}
		}
		else if( m_eKillPlayerType == KillPlayerType.OnlyNpc)
		{
			// The controlled entity is included only when it is not a hero; non-hero friends are
			// killed in both cases.
			if( control.GetIsHero())
			{
				for( int i = 0 ; i < control.m_friends.Count ; i++)
				{
					if( control.m_friends[i].GetIsHero() == false)
					{
						targets.Add( control.m_friends[i]);
					}
				}
			}
			else
			{
				targets.Add( control);
				for( int i = 0 ; i < control.m_friends.Count ; i++)
				{
					if( control.m_friends[i].GetIsHero() == false)
					{
						targets.Add( control.m_friends[i]);
					}
				}
			}
		}


		for( int i = 0 ; i < targets.Count ; i++)
		{
			// 강하게 날리기
			Entity.DoDamageInfo info = new Entity.DoDamageInfo( targets[i], AttackDefenseType.Physical, 9999999);
			targets[i].DoDamage( info);

			// Disables the Entity component right after the damage call.
			if( disableImmediate)
				targets[i].enabled = false;
		}
		
		return true;
	}
}
