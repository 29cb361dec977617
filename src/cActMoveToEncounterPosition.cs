/*
 * Gives GameManager a target ScriptTrigger and a flat direction, then starts its move to the
 * encounter position; when encounter positions are off it does nothing and still reports done.
 */
using System;
using UnityEngine;

[Serializable()]
public class cActMoveToEncounterPosition : cBaseTrigger {

	public Vector3 direction;
	public ScriptTrigger targetScriptTrigger;
	
	public cActMoveToEncounterPosition () : base (TriggerType.ActMoveToEncounterPosition)
	{
	}

	/// <summary>
	/// Keeps only the horizontal part as a unit vector: from (0,0,0) to (3,5,4) gives (3,0,4), then
	/// (0.6,0,0.8).
	/// </summary>
	public void SetDirection(Vector3 from, Vector3 to)
	{
		direction = to - from;
		direction.y = 0f;
		direction = direction.normalized;
	}

	protected override bool Run ()
	{
		if (!GameManager.instance.UseEncounterPosition) 
		{
			return true;
		}

		if (targetScriptTrigger != null)
		{
			GameManager.instance.targetScriptTrigger = targetScriptTrigger;
			GameManager.instance.targetScriptTriggerDirection = direction;
			GameManager.instance.MoveToEncounterPosition(false);
		}
		else
		{
			MGDebug.LogError (eLogType.Trigger, scriptTrigger.name + " : cActMoveToEncounterPosition targetScriptTrigger is null");
		}

		return true;
	}
}
