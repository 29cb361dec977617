/*
 * Shows queued global messages one at a time in a single label that survives scene loads.
 * AddMessage appends to m_kTextList. Update shows the head entry and restarts m_kTimer; once
 * GetElapsedTimeInt passes 3000, it removes that entry and hides the label so a later frame can
 * show the next one. Disabling the view empties the queue, and Intro mode pauses display.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalMessageView : MonoBehaviour 
{
	static GlobalMessageView Instance;

	UILabel		m_LabelText;
	
	bool 		m_bShowing = false;
	bool		m_bEnable = true;
	
	TimeHelper m_kTimer = new TimeHelper(true);
	
	List<string>	m_kTextList = new List<string>();
	
	
	public static GlobalMessageView m_kInst 
	{
		get
		{
			if (Instance == null)
				Instance = GameObject.FindObjectOfType(typeof(GlobalMessageView)) as GlobalMessageView;
			
			return Instance;
		}
	}
	
	// Use this for initialization
	
	void Awake () 
	{
		
		// m_kInst finds the first instance lazily, and any other copy destroys its whole root
		// object, so only one root is kept across loads.
		if( m_kInst != this)
		{
			Destroy(transform.root.gameObject );
			return;
		}
		
		DontDestroyOnLoad(transform.root.gameObject);
	}
	
	public void EnableMiniChat(bool bEnable)
	{
		m_bEnable = bEnable;
		
		if(m_bEnable == true && GameManager.g_eGameMode == eGAMEMODE.Intro)
		{
			// Intro면, Enable를 해도 비활성해도 괜찬타.
			m_bEnable = false;
		}
	}
	
	void Start () 
	{
		m_LabelText = GetComponentInChildren<UILabel>();
		ClearBody();
	}
	
	
	
	void Update () 
	{
		if(m_kTextList == null)
			return;
		
		if(m_bEnable == false)
		{
			if(m_kTextList.Count > 0)
			{
				m_kTextList.Clear();
			}
			return;
		}
		
		if(GameManager.g_eGameMode == eGAMEMODE.Intro)
		{
			return;
		}

		if(m_kTextList.Count > 0 && m_bShowing == false)
		{
			string text = m_kTextList[0];
			

			// 삽입된다.
			m_LabelText.gameObject.SetActive(true);

			m_LabelText.text = text;
			
			
			
			m_kTimer.Reset();
			m_bShowing = true;
		}
		
		
		if(m_bShowing == true && m_kTimer.GetElapsedTimeInt() > 3000)
		{
			if(m_kTextList.Count > 0)
			{
				m_kTextList.RemoveAt(0);
			}
			
			if(m_kTextList.Count > 100)
			{
				m_kTextList.Clear();
			}
			
			ClearBody();
		}
	}
	
	
	public void ClearBody()
	{
		m_bShowing = false;
		
		m_LabelText.gameObject.SetActive(false);
	}
	
	
	public void AddMessage(string text, bool bClear = false)
	{
		if(m_bEnable == false)
		{
			return;
		}
		
		// bClear, or more than 100 queued entries, restarts the queue. Resetting m_bShowing lets
		// the next Update show the new text at once, even while an older one is on screen.
		if(bClear == true || m_kTextList.Count > 100)
		{
			m_kTextList.Clear();	
			m_bShowing = false;
		}
		
		m_kTextList.Add(text);
	}
}
