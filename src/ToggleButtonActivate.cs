using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tab button that, when clicked, shows or hides its target groups.
/// </summary>
public class ToggleButtonActivate : MonoBehaviour
{
	public List<ToggleButtonActivateItem> m_ToggleList = new List<ToggleButtonActivateItem>();

	// Set on the tab that is selected when the panel opens, so its groups are applied at Start.
	public bool m_bIsStartSetting = false;

	void Start()
	{
		if (m_bIsStartSetting)
			OnClick();
	}

	void OnClick()
	{
		for (int i = 0; i < m_ToggleList.Count; i++)
		{
			if (m_ToggleList[i].TargetObject != null)
				m_ToggleList[i].TargetObject.SetActive(m_ToggleList[i].IsActivate);
		}
	}
}

[Serializable]
public class ToggleButtonActivateItem
{
	public GameObject TargetObject;
	public bool IsActivate;
}
