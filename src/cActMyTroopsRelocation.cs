/*
 * Starts GameManager's troop relocation coroutine with a wait time that Initialize reads from
 * local values, replacing the default of 1 second; Run returns true without waiting for the
 * coroutine.
 */
using System;
using UnityEngine;

[Serializable()]
public class cActMyTroopsRelocation : cBaseTrigger 
{
	public float waitTimeSec_ = 1f;
	
	public cActMyTroopsRelocation () : base (TriggerType.ActMyTroopsRelocation)
	{
	}
	
	protected override void Initialize ()
	{
		waitTimeSec_ = LocalValueFloat.Get(LVKey.MyTroopsRelocationWaitTimeSec);
	}
	
	protected override bool Run ()
	{
		GameManager.instance.StartCoroutine(GameManager.instance.co_MyTroopsRelocation(waitTimeSec_));
		return true;
	}
}
