/*
 * Runs the nickname entry step after login. OnButtonOk checks the input in order (minimum length,
 * download state, no send pending, the text before any '|', the word check, the banned-word table,
 * no spaces) and then asks for confirmation. The yes answer calls Send_Packet_Login, which
 * base64-encodes the nickname, disables the controls and sends Packet_Login. Recv_Packet_Login
 * stores the result in shared global state and finishes through SuccessProcess, re-enables the
 * controls with an error, or shows a message that quits the app.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class InGameNameInput : MonoBehaviour {

	private UIInput m_kInput;
	private Transform m_transButtonOk;
	public GameObject Group_Channeling;
	private Transform m_transButton_Channeling;
	
	/// <summary>
	/// True while a login request is pending. It blocks OnButtonOk until a failure or a -1/-2 reply
	/// clears it.
	/// </summary>
	private bool m_bSend;

	/// <summary>
	/// Set by OnButtonOk and read by Send_Packet_Login, so the confirm box sends the checked value
	/// even if the input changes in the meantime.
	/// </summary>
	private string strID;
	// Use this for initialization
	void Start () 
	{
		m_kInput = GetComponent<UIInput>();
		
		m_transButton_Channeling = transform.FindChildRecursiveType<Transform>("Button_Channeling");
		m_transButtonOk = transform.FindChildRecursiveType<Transform>("Button_Ok");
		SetLabelString();
	}
	
	void OnButtonChanneling()
	{
		// Each press creates a new copy of the prefab under this object, placed at its origin with
		// unit scale.
		GameObject obj = Instantiate(Group_Channeling) as GameObject;
		obj.transform.parent = transform;
		
		obj.transform.localPosition = Vector3.zero;		
		obj.transform.localScale = Vector3.one;
		
		
		obj.gameObject.SetActive(true);
	}
	void OnButtonOk()
	{
		// With networking off, every check is skipped, but the click action below still plays.
		if(GlobalVersionDefine.g_bIsNetwork == true)
		{
			// 닉네임 최소 2글자 체크
			if(m_kInput.value.Length < 2)
			{
				DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE27);
				return;
			}
			
			// Failed to Download 상태에서는 버튼을 누를 수 없도록 한다.
			// 누르기전에 미리 체크하여 처리하도록 한다.
			if (false == ServiceManager.IsCDNSucess())
			{
				return ;
			}
			
			if (m_bSend)
				return;
			
			strID = m_kInput.value;
			
			strID.Replace(System.Environment.NewLine, string.Empty);
			strID.Replace(" ", string.Empty);
			strID.Trim();
			
			// Only the text before the first '|' is kept. For example, "ab|cd" becomes "ab".
			string[]        FilterWord  = strID.Split('|');
			if(FilterWord != null)
				strID = FilterWord[0];

			// 닉네임 완성형 한글 체크
			if(StringManager.IsStringOnlyWord(strID) == false)
			{
				DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE23);
				return;
			}
			
			// 닉네임 금지 단어 테이블 체크
			if(StringManager.GetExistNickFilter(strID, false))
			{
				m_kInput.value = string.Empty;
				DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE12);
				
				return;
			}
			
			// 공백으로 이루어져 있는지
			if(strID.Contains(" "))
			{
				m_kInput.value = string.Empty;
				DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE13);
				return;
			}
			
			string strString = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_NICKNAME);
			strString = GameUtil.GetLineFeed(string.Format(strString, strID));
			// Nothing is sent here. Only the yes callback, Send_Packet_Login, is given.
			DynamicUIManager.ShowMessageBox(strString, eMessageBox.MSG_TYPE_YES_NO, Send_Packet_Login, null);
		}

		ActionManager.kInst.Play(eGameEventAction.Action_Click_NameInput);
	}
	
	void Send_Packet_Login()
	{
		JSONObject kBody = new JSONObject();
		
		// The nickname is sent as base64 of its UTF-8 bytes. For example, "ab" becomes "YWI=".
		byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(strID);
		string stridbase64 = System.Convert.ToBase64String(toEncodeAsBytes);
		kBody.Add("NICK", stridbase64);

		// PURL holds the base64 profile image URL only when a channel ID exists and a profile is
		// stored. Otherwise it is empty.
		if(!string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.Facebook)))
		{
			GameFramework.Instance.SDK_Warring("Send_Packet_Login", true); 
			
			GameFramework.Instance.SDK_Warring("Send_Packet_Login RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL = " + (RecvGlobalValue.g_kFaceBookProfile != null ? RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL : null), true); 
			
			if(RecvGlobalValue.g_kFaceBookProfile != null)
				kBody.Add("PURL", GlobalUtils.Base64Incoding(RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL));
			else
				kBody.Add("PURL", string.Empty);
		}
		else
		{
			kBody.Add("PURL", string.Empty);
		}

			
		
		kBody.Add("ID", NMSDKPlugin.instance.GetPID());
		kBody.Add("OS", 1);
		kBody.Add("VERSION", LocalVersion.g_fVersion);
		kBody.Add("CURRENTTIME", System.DateTime.Now.ToString());

		AddAppID(ref kBody);

		string strPacket = kBody.ToString();
		
		WebPacketModule.kInst.SendPacket("Packet_Login", strPacket, Recv_Packet_Login, Recv_Packet_Login_Fail, false, true);
		
		// The input and both buttons stay disabled until Recv_Packet_Login_Fail or a -1/-2 reply
		// enables them again.
		m_kInput.enabled = false;
		GameUtil.NGUI_Button_Enable(m_transButtonOk, false, false);
		GameUtil.NGUI_Button_Enable(m_transButton_Channeling, false, false);
		
		m_bSend = true;
	}

	public static void AddAppID(ref JSONObject kBody)
	{
		// Base64-encodes the build's IAP application ID and adds it under APPID. Both login paths
		// call this before sending.
		string strAPPID = GlobalUtils.Base64Incoding(ServiceManager.buildInfo.IAPApplicationID);
		MGDebug.LogWarning(eLogType.System, "IAPApplicationID IAPApplicationID : " + ServiceManager.buildInfo.IAPApplicationID + ", strAPPID : " + strAPPID);
		kBody.Add("APPID", strAPPID);
	}
	
	void Recv_Packet_Login(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_Login : " + packet);
		
		Debug.Log(packet);
		
		JSONObject jsonData 		= JSONObject.Parse(packet);
		
		if(jsonData != null)
		{
			RecvGlobalValue.g_iRecvLoginResult = (int)jsonData.GetNumber("result");
			
			// Login data is stored only for positive results, but zero still counts as success
			// below.
			if(RecvGlobalValue.g_iRecvLoginResult > 0) 
				RecvGlobalValue.SetRecvLoginData(jsonData);
			
			Debug.Log("Login Result : " + RecvGlobalValue.g_iRecvLoginResult);
		}
		
		// Any non-negative result succeeds. If parsing fails, the shared value keeps the previous
		// result, and that value decides the branch.
		if(RecvGlobalValue.g_iRecvLoginResult >= 0)
		{
			LoadingSceneManager.kInst.ShowGoldenLogo();
			SuccessProcess();
		}
		
		// 인게임 닉네임에 비속어 단어가 있음
		if(RecvGlobalValue.g_iRecvLoginResult == -1)
		{
			m_kInput.enabled = true;
			GameUtil.NGUI_Button_Enable(m_transButtonOk, true, false);
			GameUtil.NGUI_Button_Enable(m_transButton_Channeling, true, false);
			
			m_bSend = false;
			
			DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE5);
		}
		// 인게임 닉네임 중복됨
		else if(RecvGlobalValue.g_iRecvLoginResult == -2)
		{
			m_kInput.enabled = true;
			GameUtil.NGUI_Button_Enable(m_transButtonOk, true, false);
			GameUtil.NGUI_Button_Enable(m_transButton_Channeling, true, false);
			
			m_bSend = false;
			
			DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE6);
		}
		else if(RecvGlobalValue.g_iRecvLoginResult == -300)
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
	}
	
	void Recv_Packet_Login_Fail(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_Login_Fail : " + packet);
		
		m_kInput.enabled = true;
		GameUtil.NGUI_Button_Enable(m_transButtonOk, true, false);
		GameUtil.NGUI_Button_Enable(m_transButton_Channeling, true, false);
		
		m_bSend = false;
	}
	
	
	/// <summary>
	/// Unity applies Destroy at the end of the frame, so the log call after it still runs.
	/// </summary>
	void SuccessProcess()
	{
        LoadingSceneManager.kInst.CreateTouchObject();
        LoadingSceneManager.kInst.KakaoLogin.Logined();
        
		UnityEngine.Object.Destroy(this.gameObject);
		
		// 마블로그 시작
		ServiceManager.kInst.MarbleLog_Join();
	}
	
	void AppQuitProcess()
	{
		Application.Quit();
	}		

	/// <summary>
	/// Uses m_kInput, so Start calls this only after GetComponent has set it.
	/// </summary>
	void SetLabelString()
	{
		// 채널링 버튼 텍스트
		UILabel pLabel_Channeling = transform.FindChildRecursiveType<UILabel>("Button_Channeling/Label");
		GameUtil.SetLabelText(pLabel_Channeling, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_CHANNELING));
		
		// OK 버튼 텍스트
		UILabel pLabel_OK = transform.FindChildRecursiveType<UILabel>("Button_Ok/Label");
		GameUtil.SetLabelText(pLabel_OK, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK));
		
		// 닉네임 설정 안내 텍스트
		UILabel pLabel_Info = transform.FindChildRecursiveType<UILabel>("InfoLabel");
		GameUtil.SetLabelText(pLabel_Info, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_LOADING_NICKNAME_INFO));
		
		// 타이틀
		UILabel pLabelTitle = transform.FindChildRecursiveType<UILabel>("Label_Title");
		GameUtil.SetLabelText(pLabelTitle, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_NICKNAME_CREATE));
		
		// 닉네임 디폴트 텍스트
		m_kInput.defaultText = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_LOADING_NICKNAME_DEFAULT);
	}
}
