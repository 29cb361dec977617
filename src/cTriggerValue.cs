/// <summary>
/// A named flag of the stage, kept in ScriptTriggerManager.lTrigger; flag steps and camera events
/// find it by its key.
/// </summary>
[System.Serializable]
public class cTriggerValue
{
	public string strKey = string.Empty;
	public bool bValue = false;
}
