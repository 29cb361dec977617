/*
 * Kills or deactivates the entity behind each listed dummy in one pass, skipping null dummies and
 * null entities.
 */
using UnityEngine;
using System;

[Serializable()]
public class cActKillTarget : cBaseTrigger {

	public DummyEntity[]	target;
	public bool disableImmediate;
	public bool skipAnimSound = false;

	public cActKillTarget () : base (TriggerType.ActKillTarget)
	{
	}

	protected override bool Run()
	{
		for( int i = 0 ; i < target.Length ; i++)
		{
			DummyEntity dummy = target[i];
			if( dummy == null)
				continue;
			Entity e = dummy.entity;
			if( e == null)
				continue;

			// Deactivation applies even to dead entities; the damage path skips them and sets
			// SkipAnimSound before dealing damage.
			if( disableImmediate)
				e.gameObject.SetActive( false);
			else
			{
				if( e.IsDead)
					continue;

				e.SkipAnimSound = skipAnimSound;

				// 강하게 날리기
				Entity.DoDamageInfo info = new Entity.DoDamageInfo( e, AttackDefenseType.Physical, 9999999);
				e.DoDamage( info);
			}
		}
		return true;
	}
}
