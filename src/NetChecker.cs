/*
 * Connection indicator that lives across scenes. While it is shown, Update sends an echo request
 * each time the send timer's count passes 10*1000 and dims the connect icon to 0.4 alpha, and a
 * later ConnectState(true) brings it back to full. Hide stops both the echo and the icons.
 * ConnectState still records the state while hidden, so Show can redisplay it.
 */
using UnityEngine;

public class NetChecker : MonoBehaviour
{
	private Transform				m_kConnect;
	private Transform				m_kDisConnect;
	private UITexture				m_kConnect_Texuture;
	private TimeHelper				m_kSendTimer	= new TimeHelper(false, true);
	private bool					m_bHide;
	private bool					m_bConnectState;

	private void Awake()
	{
		m_kConnect		= transform.FindChild("connect");
		m_kDisConnect	= transform.FindChild("disconnect");

		if(m_kConnect != null)
		{
			m_kConnect_Texuture	= m_kConnect.GetComponent<UITexture>();
			m_kConnect.gameObject.SetActive(false);
		}

		if(m_kDisConnect != null)
		{
			m_kDisConnect.gameObject.SetActive(false);
		}

		DontDestroyOnLoad(this);
	}

	void Update ()
	{
		if(m_bHide)
			return;

		if (m_kSendTimer.GetElapsedTimeInt() > 10*1000)
		{
			// Reset before sending, so the next interval counts from this send.
			m_kSendTimer.Reset();
			TcpPacketSend.kInst.Send_CLIENT_ECHO_TEST_REQ();

			SendState(true);
		}
    }

	public void ConnectState(bool bConnect)
    {
		// bYes is always true, so the comparison is just bConnect.
		bool bYes	= true;

		if(!m_bHide)
		{
			if(m_kConnect != null)
				m_kConnect.gameObject.SetActive(bConnect == bYes);

			if(m_kDisConnect != null)
				m_kDisConnect.gameObject.SetActive(!bConnect);

			if(bConnect)
				SendState(false);
		}

		// Stored even while hidden, for Show to replay.
		m_bConnectState	= bConnect;
    }

	public void SendState(bool bSend)
	{
		if(bSend)
		{
			if(m_kConnect_Texuture != null)
				m_kConnect_Texuture.alpha	= 0.4f;
		}
		else
		{
			if(m_kConnect_Texuture != null)
				m_kConnect_Texuture.alpha	= 1;
		}
	}

	private void OnDestroy()
	{
		// Clears the manager's reference so it doesn't keep a destroyed checker.
		DynamicUIManager.m_CurNetCheker	= null;
	}

	public void Hide()
	{
		m_bHide	= true;

		if(m_kConnect != null)
			m_kConnect.gameObject.SetActive(false);

		if(m_kDisConnect != null)
			m_kDisConnect.gameObject.SetActive(false);
	}

	public void Show()
	{
		m_bHide	= false;
		ConnectState(m_bConnectState);
	}
}
