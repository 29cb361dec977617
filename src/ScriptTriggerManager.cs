using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the stage's shared trigger flags and knows every script trigger of the scene, so a camera
/// event can bring out a trigger's units by the trigger's name.
/// </summary>
public class ScriptTriggerManager : MonoBehaviour
{
	static ScriptTriggerManager kInst = null;

	public static ScriptTriggerManager instance
	{
		get
		{
			if(kInst == null)
			{
				kInst = FindObjectOfType(typeof(ScriptTriggerManager)) as ScriptTriggerManager;
			}
			return kInst;
		}
	}

	public List<cTriggerValue> lTrigger = new List<cTriggerValue>();

	List<ScriptTrigger> listScriptTrigger = new List<ScriptTrigger>();

	void Awake()
	{
		kInst = this;

		// Triggers placed under the manager are known even while they are still inactive.
		foreach(ScriptTrigger trigger in GetComponentsInChildren<ScriptTrigger>(true))
		{
			Register(trigger);
		}
	}

	void OnDestroy()
	{
		kInst = null;
	}

	public void Register(ScriptTrigger trigger)
	{
		if(trigger != null && !listScriptTrigger.Contains(trigger))
			listScriptTrigger.Add(trigger);
	}

	/// <summary>
	/// Brings out the units of every trigger with this name; an unknown name does nothing.
	/// </summary>
	public void SummonTrigerEntities(string triggerName)
	{
		for(int i = 0; i < listScriptTrigger.Count; i++)
		{
			ScriptTrigger trigger = listScriptTrigger[i];
			if(trigger == null || trigger.name != triggerName)
				continue;

			trigger.SummonEntities();
		}
	}
}
