/*
 * Shows queued chat lines one at a time in a popup whose Outline sprite is sized to the text, kept
 * as a single instance across scene loads. AddChatItem appends to m_kTextList. Update displays the
 * head entry and restarts m_kTimer; after GetElapsedTimeInt passes 2000, it removes that entry and
 * hides the popup. Disabling empties the queue, and Intro mode pauses display.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniChatView : MonoBehaviour
{
	static MiniChatView Instance;

	UISprite m_Back;
	UILabel		m_LabelText;
	
	bool 		m_bShowing = false;
	bool		m_bEnable = true;
	
	TimeHelper m_kTimer = new TimeHelper(true);

	List<string>	m_kTextList = new List<string>();


	public static MiniChatView m_kInst 
	{
		get
		{
			if (Instance == null)
				Instance = GameObject.FindObjectOfType(typeof(MiniChatView)) as MiniChatView;
			
			return Instance;
		}
	}
	
	// Use this for initialization

	void Awake () 
	{
		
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
		// Start must run before ClearBody or Update displays text, since both use the m_Back and
		// m_LabelText set here.
		m_Back = transform.Find("Outline").GetComponent<UISprite>();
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
			m_Back.gameObject.SetActive(true);

			m_LabelText.text = text;

			Vector2 labelSize = m_LabelText.printedSize;
			
			// Pads the printed text size by 50 in each direction; for example, a 200 by 24 label
			// gives a 250 by 74 background.
			m_Back.SetDimensions((int)labelSize.x + 50, (int)labelSize.y + 50);

			m_kTimer.Reset();
			m_bShowing = true;
		}


		if(m_bShowing == true && m_kTimer.GetElapsedTimeInt() > 2000)
		{
			if(m_kTextList.Count > 0)
			{

				m_kTextList.RemoveAt(0);
			}
				
			ClearBody();
		}
	}


	public void ClearBody()
	{
		m_bShowing = false;

		m_LabelText.text = string.Empty;
		m_Back.gameObject.SetActive(false);
	}


	public void AddChatItem(string text, bool bClear = false)
	{
		if(m_bEnable == false)
		{
			return;
		}

		if(bClear == true)
		{
			// Keep the message currently on screen; it is removed when its display ends.
			if(m_bShowing == true && m_kTextList.Count > 0)
				m_kTextList.RemoveRange(1, m_kTextList.Count - 1);
			else
				m_kTextList.Clear();
		}

		m_kTextList.Add(text);
	}
}
