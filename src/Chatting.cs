/*
 * Sends chat text typed into the sibling UIInput when it is submitted. Start registers OnSubmit on
 * the input's onSubmit list and sets the child Label to the default chat string. OnSubmit then
 * filters, sends and clears the text.
 */
using UnityEngine;

public class Chatting : MonoBehaviour 
{
	UIInput m_kInput;
	
	// Use this for initialization
	void Start () 
	{
		m_kInput = GetComponent<UIInput>();
		if( m_kInput != null)
		{
			EventDelegate.Add(m_kInput.onSubmit, OnSubmit);
		}
		
		UILabel lblLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label");
		GameUtil.SetLabelText(lblLabel, StringManager.GetUIString(eUIString.UISTRING_CHAT_DEFAULT));
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnSubmit()
	{
		if ( m_kInput.value.Length > 0 )
		{
			//일단 Value를 보낸다.
			if(StringManager.GetExistChatFilter(m_kInput.value, false))
			{
				m_kInput.value = string.Empty;

				DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE12, null, null);
			}
			else 
			{
				// When ms_bTryGuildWar is set, the player's MemberGuildSeq goes with the message;
				// otherwise 0 is sent in its place.
				if (AsyncUpdate.ms_bTryGuildWar)	// 길드전은 메시지 전송에 길드이름을 포함한다.
					TcpPacketSend.kInst.Send_CHATTING_REQ(m_kInput.value, RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq);
				else
					TcpPacketSend.kInst.Send_CHATTING_REQ(m_kInput.value, 0);
			}
		}
		
		// Runs for every submit, so an empty entry or a filtered one also leaves the input blank.
		m_kInput.value = string.Empty;
		
	}
}
