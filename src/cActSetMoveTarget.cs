/*
 * Sends either the controlled entity and its friends, or the entities behind the listed dummies,
 * toward moveTarget, unfreezing them and scaling their move speed. Initialize gathers the dummies'
 * entities into entityMobList, sorted by compareEntityList. The private targeting helpers use that
 * list and the same ordering to pair mobs with players, and currentIndexMob cycles through the
 * mobs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class cActSetMoveTarget : cBaseTrigger {
	
	public BoxCollider		moveTarget;
	public float			m_fMoveSpeedMultiValue = 1.0f;

	// 기존 GO기준으로 목표 찍었지만 Unit 기준으로도 찍을 수 있도록 했습니다.
	public DummyEntity[] 	moveEntityTargets;
	public bool				m_bIsPlayer;

	private List<Entity> 	entityMobList;
	/// <summary>
	/// Next entityMobList index for getAppositeMobEntity; it wraps to 0 past the end.
	/// </summary>
	private int				currentIndexMob;

	public cActSetMoveTarget () : base (TriggerType.ActSetMoveTarget){
	}

	protected override void Initialize()
	{
		// The list is created only when at least one dummy is listed, so it stays null otherwise;
		// dummies whose entity is null are left out.
		if( this.moveEntityTargets != null && 0 < this.moveEntityTargets.Length)
		{
			for( int i = 0, length = this.moveEntityTargets.Length ; i < length ; ++i)
			{
				if( this.entityMobList == null)
					this.entityMobList = new List<Entity>();
				
				if( this.moveEntityTargets[i].entity != null)
					this.entityMobList.Add( this.moveEntityTargets[i].entity);
			}

			this.entityMobList.Sort(compareEntityList);
		}
	}

	protected override bool Run (){
		if( m_bIsPlayer)
		{
			Entity control = GameManager.instance.GetControlTarget();
			control.m_bIsFreezeFromTrigger = false;
			// Speed is multiplied from its current value, for example 4 with a multiplier of 1.5
			// becomes 6.
			control.moveSpeed = control.moveSpeed * m_fMoveSpeedMultiValue;
			control.moveTarget = moveTarget;

			for( int i = 0, length = control.m_friends.Count ; i < length ; ++i)
			{
				control.m_friends[i].m_bIsFreezeFromTrigger = false;
				control.m_friends[i].moveSpeed =  control.m_friends[i].moveSpeed * m_fMoveSpeedMultiValue;
				control.m_friends[i].moveTarget = moveTarget;				
			}
		}
		else if( this.moveEntityTargets.Length > 0)
		{
			// These entities are sent to the position of moveTarget's transform through Move
			// instead of being given moveTarget itself.
			for( int i = 0, length = this.moveEntityTargets.Length ; i< length ; ++i)
			{
				if( moveEntityTargets[i].entity != null)
				{
					moveEntityTargets[i].entity.m_bIsFreezeFromTrigger = false;
					moveEntityTargets[i].entity.moveSpeed = moveEntityTargets[i].entity.moveSpeed * m_fMoveSpeedMultiValue;
					moveEntityTargets[i].entity.Move( this.moveTarget.transform.position, false);
				}
			}			
		}

		return true;
	}

	private bool readyAppositeMobEntity()
	{
		return (this.entityMobList != null && 0 < this.entityMobList.Count);
	}

	private Entity getAppositeMobEntity()
	{
		// Returns entries in order and restarts at index 0 after the last one; targetingToMobs
		// calls it only after readyAppositeMobEntity finds a non-empty list.
		if( this.entityMobList != null && this.currentIndexMob < this.entityMobList.Count)
		{
			return this.entityMobList[this.currentIndexMob++];
		}

		this.currentIndexMob = 0;
		return this.getAppositeMobEntity();
	}

	private void targetingToMobs( Entity controlEntity)
	{
		if( this.readyAppositeMobEntity())
		{
			controlEntity.moveEntityTarget = this.getAppositeMobEntity();

			for( int i = 0, length = controlEntity.m_friends.Count ; i < length ; ++i)
			{
				Entity friend = controlEntity.m_friends[i]; 
				friend.moveEntityTarget = this.getAppositeMobEntity();
			}
		}
	}

	private void targetingToPlayers( Entity controlEntity)
	{
		List< Entity> players = new List<Entity>();

		for( int i = 0, length = controlEntity.m_friends.Count ; i < length ; ++i)
		{
			players.Add( controlEntity.m_friends[i]);
		}
		players.Add( controlEntity);
		players.Sort( compareEntityList);

		int playerLength = players.Count;
		int playerIndex = 0;
		// Mobs are dealt to players in turn: with three players, mobs 0 to 4 target players 0, 1,
		// 2, 0, 1.
		for( int i = 0, length = this.entityMobList.Count ; i < length ; ++i)
		{
			Entity mob = this.entityMobList[i];
			mob.moveEntityTarget = players[playerIndex++];
			if( playerIndex >= playerLength)
				playerIndex = 0;
		}
	}

	/// <summary>
	/// Puts defenders first, and among non-defenders puts non-heroes before heroes; two defenders
	/// compare equal whatever their hero status.
	/// </summary>
	private static int compareEntityList( Entity eL, Entity eR)
	{
		bool isLDefender = eL.isDefender();
		bool isRDefender = eR.isDefender();
		if( isLDefender && isRDefender)
			return 0;
		else if( isLDefender && !isRDefender)
			return -1;
		else if( !isLDefender && isRDefender)
			return 1;
		
		bool isLHero = eL.GetIsHero();
		bool isRHero = eR.GetIsHero();
		if( !isLHero && isRHero)
			return -1;
		else if( isLHero && !isRHero)
			return 1;
		
		return 0;
	}
}
