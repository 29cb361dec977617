/*
 * Unity component; its only working method, HidePanel, deactivates its own GameObject.
 */
using UnityEngine;
public class AlarmPanel: MonoBehaviour
{
	void Awake () 
	{
	}
	
	public void ShowPanel(string message, float time)
	{
	}
	void HidePanel()
	{
			gameObject.SetActive(false);
	}
}
