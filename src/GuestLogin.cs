/*
 * Handles the guest login button on the loading screen. OnClick_Guest uses the global login-ready
 * flag to ignore repeated taps, hides this object and the other login object, then either shows a
 * guest notice popup or sends the login at once through OnClick_Button. OnClick_Button builds a
 * JSON body and sends Packet_Login. Recv_Packet_Login and Recv_Packet_Login_Fail route the reply
 * to nickname entry, a direct start, a message that quits the app, or a retry box whose confirm
 * calls OnClick_Button again.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GuestLogin : MonoBehaviour {
	
	public UILabel NoticeLabel;

	bool m_bSend;

	void Awake()
	{
	
	}

	void Update ()
	{
	}

	void Start ()
	{

		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		

		SetLabelString ();
	}

	/// <summary>
	/// Undoes OnClick_Guest. Clearing the ready flag lets the guest button work again, and both
	/// login objects are shown.
	/// </summary>
	public void OnClick_Guest_NoticeClose()
	{
		RecvGlobalValue.g_loginReady = false;
		LoadingSceneManager.kInst.ShowGuestNoticePopup(false, true);

		gameObject.SetActive(true);
		LoadingSceneManager.kInst.FenretoLogin.gameObject.SetActive(true);
	}

	public void OnClick_Guest () 
	{
		// g_loginReady is shared global state, so a second tap before the notice closes returns
		// here.
		if(RecvGlobalValue.g_loginReady == true) 
			return;

		RecvGlobalValue.g_loginReady = true;

		gameObject.SetActive(false);
		LoadingSceneManager.kInst.FenretoLogin.gameObject.SetActive(false);

		if(LocalVersion.g_bGuestNotice_Enable == true)
		{
			LoadingSceneManager.kInst.ShowGuestNoticePopup(LocalVersion.g_bGuestNotice_Enable, false);
		}
		else
		{
			OnClick_Button();
		}
			
	}

	public void OnClick_Button()
	{
		// Only one login packet may be in flight. The flag is cleared on transport failure or an error reply.
		if (m_bSend)
		{
			return;
		}
		LoadingSceneManager.kInst.ShowGuestNoticePopup(false, false);
		
		RecvGlobalValue.g_kKakaoLocalData.profileImageUrl = "http://img.example/guest.png";
		
		JSONObject kBody = new JSONObject();
		kBody.Add("ID", NMSDKPlugin.instance.GetPID());
		kBody.Add("PURL", RecvGlobalValue.g_kKakaoLocalData.profileImageUrl);
		kBody.Add("VERSION", LocalVersion.g_fVersion);
		kBody.Add("OS", 1);
		// Both branches send an empty GUEST value. Only NEW differs, and it is true when a guest
		// user ID is already stored.
		if (RecvGlobalValue.g_strGuestUserID != null && RecvGlobalValue.g_strGuestUserID.Length > 0)
		{
			GameFramework.Instance.SDK_Warring("OnClick_Button GUEST : " + RecvGlobalValue.g_strGuestUserID, true);
			
			kBody.Add("GUEST", string.Empty);
			kBody.Add("NEW", true);
		}
		else
		{
			GameFramework.Instance.SDK_Warring("GUEST : null", true);
			kBody.Add("GUEST", string.Empty);
			kBody.Add("NEW", false);
		}
		GameFramework.Instance.SDK_Warring("SDK Delete GuestLogin.cs OnClick_Button() ServiceManager.kInst.LocalLog() ", true);
		
		// Adds the base64 application ID under APPID; the nickname login uses the same helper.
		InGameNameInput.AddAppID(ref kBody);
		
		string strPacket = kBody.ToString();
		WebPacketModule.kInst.SendPacket("Packet_Login", strPacket, Recv_Packet_Login, Recv_Packet_Login_Fail, false, true);
		
		m_bSend = true;
	}
	void Recv_Packet_Login(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_Login : " + packet);
		
		JSONObject jsonData 		= JSONObject.Parse(packet);
		
		if(jsonData != null)
		{
			// The result picks the branch: 1 goes to nickname entry, 0 stores the login data and
			// creates the touch object, -300 shows a message that quits the app, and other
			// negative values offer a retry.
			RecvGlobalValue.g_iRecvLoginResult = (int)jsonData.GetNumber("result");
			
			GameFramework.Instance.SDK_Warring("SDK Delete Recv_Packet_Login() ServiceManager.kInst.LocalLog() ", true);
			
			// 로그인 성공. 유저 데이터 받아옴, 이름 설정화면으로 넘김.
			if(RecvGlobalValue.g_iRecvLoginResult == 1)
			{
				RecvGlobalValue.g_bGuestLogin = true;
				RecvGlobalValue.g_bKakaoFriendLoad = true;
				
				LoadingSceneManager.kInst.LoadNameInputUI();
				
				gameObject.SetActive(false);
				LoadingSceneManager.kInst.KakaoLogin.gameObject.SetActive(false);
			}
			// 게스트 로그인 성공 - 유저 데이터 없이 바로 게임 시작
			else if(RecvGlobalValue.g_iRecvLoginResult == 0)
			{
				RecvGlobalValue.g_bGuestLogin = true;
				
				RecvGlobalValue.SetRecvLoginData(jsonData);
				
				LoadingSceneManager.kInst.CreateTouchObject();
				
				gameObject.SetActive(false);
				LoadingSceneManager.kInst.KakaoLogin.gameObject.SetActive(false);
			}
			else if(RecvGlobalValue.g_iRecvLoginResult < 0)
			{
				// When all three keys exist, the text has three lines: the start date, the end
				// date and the base64-decoded contents. Otherwise a localized fallback is used.
				// Confirming the box quits the app.
				if(RecvGlobalValue.g_iRecvLoginResult == -300)
				{
					string joinDate;
					
					if(jsonData.ContainsKey("joinstartdate") == true && jsonData.ContainsKey("joinenddate") == true && jsonData.ContainsKey("joincontents") == true)
					{
						joinDate = GlobalUtils.SetDataTimeString(System.DateTime.Parse(jsonData.GetString("joinstartdate")),true);
						joinDate += "\n";
						joinDate += GlobalUtils.SetDataTimeString(System.DateTime.Parse(jsonData.GetString("joinenddate")),false);
						joinDate += "\n";
						joinDate += GlobalUtils.Base64Decoding(jsonData.GetString("joincontents"));
					}
					else
					{
						joinDate = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_TEMPCLOSE);
					}
					
					string strString = GameUtil.GetLineFeed(joinDate);
					
					DynamicUIManager.ShowMessageBox(joinDate, eMessageBox.MSG_TYPE_OK, AppQuitProcess);
				}
				else
				{
					// Error boxes call OnClick_Button again on confirm. m_bSend is cleared first
					// so that retry resends the login.
					m_bSend = false;
					DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE5, OnClick_Button);
				}
			}
		}
		else
		{
			// A reply that cannot be parsed offers a retry with its own message.
			m_bSend = false;
			DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE11, OnClick_Button);
		}
	}
	
	void Recv_Packet_Login_Fail(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_Login_Fail : " + packet);
		m_bSend = false;
		
		WebPacketModule.ms_bRetryMessageBox = true;
		
		DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE3, OnClick_Button);
	}
	
	void AppQuitProcess()
	{
		Application.Quit();
	}

	void SetLabelString()
	{
		// Labels are found by path: the OK label of GuestNotice under the grandparent, set only
		// when that parent chain exists, and a child named Label under this object.
		GameUtil.SetLabelText(NoticeLabel, StringManager.GetLocalString(eLocalString.LOCAL_GUESTLOGINMESSAGE));
		
		Transform parent = transform.parent;
		Transform grandParents = null;
		if(parent != null) grandParents = parent.parent;
		
		if(grandParents != null)
		{
			UILabel pLabel = grandParents.FindChildRecursiveType<UILabel>("GuestNotice/ButtonOK/Label");
			GameUtil.SetLabelText(pLabel, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK));
		}
		
		UILabel label = transform.FindChildRecursiveType<UILabel>("Label");
		GameUtil.SetLabelText(label, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_LOADING_GUEST_LOGIN));
	}
}
