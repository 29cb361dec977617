/*
 * Freezes the controlled entity and its friends while a cutscene fires, and puts their freeze
 * flags back when the cutscene calls back. Run asks CutScene.CheckFire to start a cutscene with
 * CutSceneNextFunc as the callback. When it starts, Run locks entity state and saves each entity's
 * earlier flag in m_dicAlreadyFreezeEntity. CutSceneNextFunc reads that map, sets it to null and
 * then unlocks entity state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class cActCutScene : cBaseTrigger 
{
	public CutSceneTable.FireCondition m_eFireCondition;
	
	/// <summary>
	/// Maps each entity frozen by Run to the freeze flag it had before; CutSceneNextFunc depends on
	/// Run having filled it.
	/// </summary>
	Dictionary<Entity, bool>			m_dicAlreadyFreezeEntity;
	[SerializeField] public bool 		m_bForceUnFreezeNextCutscene;

	public cActCutScene () : base (TriggerType.ActCutScene)	{
	}

	protected override bool Run () 
	{
		bool isStart = CutScene.CheckFire( m_eFireCondition, CutSceneNextFunc);
		
		if( isStart)
		{
			GameManager.instance.EntitiesLockState();

			m_dicAlreadyFreezeEntity = new Dictionary<Entity, bool>();

			Entity control = GameManager.instance.GetControlTarget();
			
			if( control != null)
			{
				m_dicAlreadyFreezeEntity.Add( control, control.m_bIsFreezeFromTrigger);
				control.m_bIsFreezeFromTrigger = true;
				control.AllClearEffect();

				for (int i = 0, Ilength = control.m_friends.Count; i < Ilength; i++)
				{
					// A friend listed twice is saved once, so its first saved flag is the one
					// restored.
					if( !m_dicAlreadyFreezeEntity.ContainsKey( control.m_friends[i]))
					{
						m_dicAlreadyFreezeEntity.Add( control.m_friends[i], control.m_friends[i].m_bIsFreezeFromTrigger);
						control.m_friends[i].m_bIsFreezeFromTrigger = true;
						control.m_friends[i].AllClearEffect();
					}
				}
			}
		}
		return isStart;
	}

	void CutSceneNextFunc()
	{
		Entity control = GameManager.instance.GetControlTarget();
		
		if( control != null)
		{
			control.m_bIsFreezeFromTrigger = m_dicAlreadyFreezeEntity[ control];
			for (int i = 0, Ilength = control.m_friends.Count; i < Ilength; i++)
			{
				// When forced, friends are unfrozen even if they were frozen before the cutscene,
				// while the controlled entity still gets its saved flag.
				if( !m_bForceUnFreezeNextCutscene)
				{
					control.m_friends[i].m_bIsFreezeFromTrigger = m_dicAlreadyFreezeEntity[ control.m_friends[i]];
				}
				else
				{
					control.m_friends[i].m_bIsFreezeFromTrigger = false;
				}
			}
		}
		
		m_dicAlreadyFreezeEntity = null;
		
		GameManager.instance.EntitiesUnlockState();
	}
}
