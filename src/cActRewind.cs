/*
 * Moves entities found inside a box area back to the positions of their dummies.
 */
using UnityEngine;
using System;

[Serializable()]
public class cActRewind : cBaseTrigger 
{
	public BoxCollider	m_collArea;
	public DummyEntity[]	moveEntityTargets;
	
	public cActRewind () : base (TriggerType.ActRewind){
	}

	protected override bool Run (){

		for( int i = 0 ; i < moveEntityTargets.Length ; i++)
		{
			if( moveEntityTargets[i].entity != null)
			{
				if( m_collArea.bounds.Contains( moveEntityTargets[i].entity.transform.position))
				{
					moveEntityTargets[i].entity.transform.position = moveEntityTargets[i].transform.position;
					// At most one entity is moved per call, and Run returns false on every path.
					return false;
				}
			}
		}
		return false;
	}
}
