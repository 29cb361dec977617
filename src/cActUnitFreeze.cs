/*
 * Freezes or unfreezes a set of entities, either at once or as each one enters a box area after
 * its own random delay. The first Run builds m_listTargetEntity and a matching list of delays,
 * then marks setup done so later calls reuse both lists. With an area, Run always returns false.
 * Without an area, Run applies the flag to living targets and returns true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class cActUnitFreeze : cBaseTrigger {

	public BoxCollider			m_collFreezeArea;
	public bool					m_bEnabel;
	public bool					m_bPlayerTarget;
	public DummyEntity[]		EntityTargets;

	public float				m_fRandomDelay;

	public string m_strAnimationName = string.Empty;

	List<Entity>				m_listTargetEntity;
	List<float>					m_listRandomDelaySecond;
	bool 						m_bEntitySettingEnd = false;

	public cActUnitFreeze () : base (TriggerType.ActUnitFreeze)
	{
	}

	protected override bool Run()
	{
		if( m_bEntitySettingEnd == false)
		{
			m_listTargetEntity = new List<Entity>();
			if( m_bPlayerTarget)
			{
				Entity control = GameManager.instance.GetControlTarget();
				if( control != null)
				{
					m_listTargetEntity.Add( control);
					for (int i = 0, Ilength = control.m_friends.Count; i < Ilength; i++)
					{
						m_listTargetEntity.Add( control.m_friends[i]);
					}
				}
			}
			if( EntityTargets != null)
			{
				for( int i = 0 ; i < EntityTargets.Length ; ++i)
				{
					if( EntityTargets[i] != null && EntityTargets[i].entity != null)
					{
						m_listTargetEntity.Add( EntityTargets[i].entity);
					}
				}
			}

			// With no targets Run returns true before the setup flag is set, so a later call
			// builds the list again.
			if( m_listTargetEntity.Count == 0)
			{
				return true;
			}

			m_listRandomDelaySecond = new List<float>();

			for( int i = 0 ; i < m_listTargetEntity.Count ; ++i)
			{
				// Each target gets a delay between 0 and m_fRandomDelay, stored at the same index
				// as its entity.
				m_listRandomDelaySecond.Add( UnityEngine.Random.Range( 0, m_fRandomDelay));
			}
		}

		m_bEntitySettingEnd = true;

		if( m_collFreezeArea != null)
		{
			for( int i = 0 ; i < m_listTargetEntity.Count ; ++i)
			{
				// GameManager's player is never changed in area mode, and entities already frozen
				// by a trigger are skipped.
				if( m_listTargetEntity[i] == GameManager.instance.player)
					continue;

				if( m_listTargetEntity[i].m_bIsFreezeFromTrigger == false)
				{
					var bound = m_collFreezeArea.bounds;
					if( bound.Contains( m_listTargetEntity[i].transform.position))
					{
						if( m_listRandomDelaySecond[i] > 0f)
						{
							m_listRandomDelaySecond[i] -= Time.deltaTime;
							// Returning here ends the loop, so targets after the first waiting one
							// are not checked until its delay runs out.
							return false;
						}
						else
						{
							m_listTargetEntity[i].AllClearEffect();
							m_listTargetEntity[i].m_bIsFreezeFromTrigger = m_bEnabel;

							if( m_bEnabel)
							{
								// The named animation becomes the idle one only when
								// CheckAnimation accepts it, and the entity is forced to Idle
								// either way.
								if( !string.IsNullOrEmpty( m_strAnimationName))
								{
									var idle = m_listTargetEntity[i].CheckAnimation( m_strAnimationName);
									if( idle)
									{
										m_listTargetEntity[i].idleAnimationName = m_strAnimationName;
									}
								}
								
								m_listTargetEntity[i].ChangeState( Entity.State.Idle, true);
							}
						}
					}
				}
			}
			return false;
		}
		else
		{
			for( int i = 0 ; i < m_listTargetEntity.Count ; ++i)
			{
				if( m_listTargetEntity[i].IsAlive)
				{
					m_listTargetEntity[i].AllClearEffect();
					m_listTargetEntity[i].m_bIsFreezeFromTrigger = m_bEnabel;
					
					if( m_bEnabel)
					{
						if( !string.IsNullOrEmpty( m_strAnimationName))
						{
							var idle = m_listTargetEntity[i].CheckAnimation( m_strAnimationName);
							if( idle)
							{
								m_listTargetEntity[i].idleAnimationName = m_strAnimationName;
							}
						}
						
						m_listTargetEntity[i].ChangeState( Entity.State.Idle, true);
					}
				}
			}
			return true;
		}
	}
}
