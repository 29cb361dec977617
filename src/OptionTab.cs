/*
 * Plain holder for one option tab's transform, type and check markers.
 */
using UnityEngine;

class OptionTab {
	
	public Transform body;
	
	public OptionPanelType m_eOptionPanelType;
	
	public GameObject m_check;	
	public GameObject m_nocheck;
}
