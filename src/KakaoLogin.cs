using UnityEngine;
using System;
using Boomlagoon.JSON;



public class KakaoLogin : MonoBehaviour
{
    public GameObject ButtonSprite;
    public GameObject ButtonLabel;

    public GameObject GuestLoginButton;
    public UIInput ipt_IDLogin;

    public GameObject PolicyView;

    private bool	m_bSend = false;
	private int		m_iRetryCount;
	
	public bool showPopupMessageOrWaitingPacket = false;
	

    // Use this for initialization
    void Awake()
    {
        SetLabelString();
    }

    public void SetTempLogin()
    {
        gameObject.SetActive(true);
        ButtonSprite.SetActive(true);
        ButtonLabel.SetActive(true);

        LoadingSceneManager.kInst.GuestLoginButton.gameObject.SetActive(false);
    }

    void OnClick()
    {
    }

    /// <summary>
    /// 로그인 호출
    /// </summary>
    public void KaKaoLogin()
    {
        Debug.Log("Try Kakao Login");

		onLoginComplete();
		

        ActionManager.kInst.Play(eGameEventAction.Action_Click_Login, 0, 0, 0, 0);
    }

    /// <summary>
    /// LoginManager 로그인 성공 후 Listener
    /// </summary>
    void onLoginComplete()
    {
        Debug.Log("Kakao Login Success");

        Logined();
    }

    void onLoginError(string status, string message)
    {
         Login();
    }

    /// <summary>
    /// Login,reLogin
    /// </summary>
    public void Login()

    {
		MGDebug.Log(eLogType.Channeling, "Login");

        if (GameFramework.Instance == null)
        {
            MGDebug.LogError(eLogType.Channeling, "Login GameFramework.Instance == null");

            return;
        }


        if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
        {
            MGDebug.LogWarning(eLogType.Channeling, "Login This is " + SceneMain.sceneName);
            return;
        }

		//지엔 sdk 탈퇴후 로그인 처리
		if(NMSDKPlugin.instance.samePIDInPlayerPrefs())
		{
			NMSDKPlugin.instance.CheckingSavePIDInPlayerPrefs();
			GameFramework.Instance.SDK_Warring("LoginServerFromNMSDKID_Real",true);
			LoginServerFromNMSDKID_Real();
		}
		else
		{
			
			GameFramework.Instance.SDK_Warring("Login AppleGameCenter CID = "+NMSDKPlugin.instance.GetCID(NMChannel.AppleGameCenter),true);
			GameFramework.Instance.SDK_Warring("Login GooglePlus CID = "+NMSDKPlugin.instance.GetCID(NMChannel.GooglePlus),true);
			LoadingSceneManager.kInst.ShowLoadingFX(false);
			
			
			bool isLoading = true;
			
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(NMSDKPlugin.instance.channelingModeIOS == NMSDKPlugin.ChannelingModeIOS.ConnectToChannel)
				{
					if(NMSDKPlugin.instance.GetCID(NMChannel.AppleGameCenter)==null)
					{
						GameFramework.Instance.SDK_Warring("KakaoLogin Login: ConnectToAppleGameCenter",true);
						NMSDKPlugin.instance.ConnectToAppleGameCenter();
						isLoading = false;
					}
					else
					MGDebug.LogError(eLogType.Channeling, "KakaoLogin.Login None 2");
				}
				else
				{
					#if !UNITY_EDITOR
					bool isAuthenticated = GameFramework.Instance.nativeUtil.IsPlayerAuthenticated();
					MGDebug.LogError(eLogType.Channeling, "KakaoLogin.Login authenticated : " + isAuthenticated);
					if (!isAuthenticated)
					{
						MGDebug.LogError(eLogType.Channeling, "KakaoLogin.Login call CallAppleGameCenterApp");
						GameFramework.Instance.nativeUtil.CallAppleGameCenterApp();
						isLoading = false;
					}
					else
					{
						MGDebug.LogError(eLogType.Channeling, "KakaoLogin.Login None 1");
					}
					#endif
				}
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				if(NMSDKPlugin.instance.GetCID(NMChannel.GooglePlus)==null)
				{
					GameFramework.Instance.SDK_Warring("KakaoLogin Login: ConnectionGooglePlus",true);
					NMSDKPlugin.instance.ConnectionGooglePlus(true);
					isLoading = false;
				}
				else
					MGDebug.LogError(eLogType.Channeling, "KakaoLogin.Login None 3");
			}
			
			if(isLoading)
			{
				
				//경영상 이유로 로그인 약관 읽어볼 시에 서버로 보내지 않고 플레이어 프레프에 저장해놓는다.
				bool alreadyRead = NMSDKPlugin.instance.IsShowedPolicyView();
				
				GameFramework.Instance.SDK_Warring("Login alreadyRead : "+alreadyRead,true);
				
				if(alreadyRead)
				{
					NMSDKPlugin.instance.SavePIDInPlayerPrefs();
					LoginServerFromNMSDKID_Real();
				}
				else
				{
					LoadPlicy();
				}
			}
		}
    }


    /// <summary>
    /// 약관 읽으로 가기
    /// </summary>
    public void LoadPlicy()
    {
		
		GameFramework.Instance.SDK_Warring("LoadPlicy",true);
        ButtonSprite.SetActive(true);
        ButtonLabel.SetActive(true);

        PolicyView.SetActive(true);

        if (this.PolicyView != null && this.PolicyView.transform != null)
        {
			GameFramework.Instance.SDK_Warring("PolicyView",true);
            PolicyView policy = this.PolicyView.transform.GetComponent<PolicyView>();

            if (policy != null)
            {
				GameFramework.Instance.SDK_Warring("PolicyView LoadPlicyLoad",true);
                policy.LoadPlicyLoad();
            }
        }
    }


    /// <summary>
    /// 로그인 완료 처리, 프로필 정보 받아옴
    /// </summary>
    public void Logined()
    {
        onLocalUserComplete();

        gameObject.SetActive(false);

		if(GuestLoginButton != null)
		{
			GameFramework.Instance.SDK_Warring("Logined GuestLoginButton",true);
            GuestLoginButton.SetActive(false);
		}

        if (this.PolicyView != null)
        {
            this.PolicyView.SetActive(false);
        }

        LoadingSceneManager.kInst.m_bPolicyLoad = true;
    }

    /// <summary>
    /// 로그인 성공 후 프로필 정보 받아옴
    /// </summary>
    void onLocalUserComplete()
    {
		LocalVersion.g_bHashCheck_Enable = false;

		GameFramework.Instance.SDK_Warring("KaKao SDK Delete onLocalUserComplete()",true);

			RecvGlobalValue.g_kKakaoLocalData.userId = NMSDKPlugin.instance.GetPID();
			Send_Packet_LocalPushSelect();

    }
	
	//CDN 재시도
	public	void	CDNRetry()
	{	
		showPopupMessageOrWaitingPacket = true;
		
		if (ServiceManager.kInst != null)
		{
			int	iRetryCount			= 1;
			
			if (m_iRetryCount > 2)
			{
				iRetryCount			= 0;
			}
			
			ServiceManager.kInst.RetryCDN(LoginServerFromNMSDKID_Real, iRetryCount);
			m_iRetryCount			= m_iRetryCount + 1;
		}
	}
	
	//CDN 재시도
	private	void	CDNRetry_Hash()
	{
		showPopupMessageOrWaitingPacket = true;
		
		if (ServiceManager.kInst != null)
		{
			int	iRetryCount			= 1;
			
			if (m_iRetryCount > 2)
			{
				iRetryCount			= 0;
			}
			
			ServiceManager.kInst.RetryCDN(Send_Packet_Token, iRetryCount);
			m_iRetryCount			= m_iRetryCount + 1;
		}
	}



    /// <summary>
    /// 초기화된 서버에서 받아온 주소로 실제 로그인 요청 처리
    /// </summary>
    public void LoginServerFromNMSDKID_Real()
    {
		showPopupMessageOrWaitingPacket = false;

		GameFramework.Instance.SDK_Warring("LoginServerFromNMSDKID_Real",true);
		
		
		if(!ServiceManager.ms_bCDNLoaded)
		{
			DynamicUIManager.ShowMessageBoxLocalAddSubString(eLocalString.LOCAL_MESSAGE_FAIL_MARBLESDK, "Failed to connect cdn", CDNRetry);

			return;
		}
		
        if (LocalVersion.g_bEnablePlay)
        {
            if (!LocalVersion.g_bWeakEnablePlay)
            {
				
			bool isLoading = true;
			
			//경영상 이유로 로그인 약관 읽어볼 시에 서버로 보내지 않고 플레이어 프레프에 저장해놓는다.
			if(NMSDKPlugin.instance.IsShowedPolicyView())
				isLoading = false;
			
			if(LoadingSceneManager.kInst && LoadingSceneManager.kInst.m_bPolicyLoad)
				isLoading = false;


				
				//지엔 SDK 탈퇴후 로그인 인지 체크
				if(NMSDKPlugin.instance.samePIDInPlayerPrefs() || !isLoading)
				{
					LoginSDK();
				}
            }
            else
            {
                DynamicUIManager.ShowMessageBoxLocalYesNo(eLocalString.LOCAL_MESSAGE_WEAKNEED_CLIENT_UPDATE, ClientUpdateProcess, LoginSDK);
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_NEED_CLIENT_UPDATE, ClientUpdateProcess);
        }
    }

    private void Send_Packet_Token()
    {
		showPopupMessageOrWaitingPacket = false;


		if(!ServiceManager.ms_bCDNLoaded)
		{
			DynamicUIManager.ShowMessageBoxLocalAddSubString(eLocalString.LOCAL_MESSAGE_FAIL_MARBLESDK, "Failed to connect cdn hash", CDNRetry_Hash);
			
			return;
		}

        if (RecvGlobalValue.g_bOpenServer == false)
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_SERVICE_NOT_OPEN, AppQuitProcess);
            return;
        }
        

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string packetName = "Packet_Token";

            JSONObject jsonRequest = new JSONObject();

            jsonRequest.Add("ID", RecvGlobalValue.g_kKakaoLocalData.userId);
            jsonRequest.Add("FLAG", 0);

            string sendString = jsonRequest.ToString();

            Debug.Log(sendString);

            WebPacketModule.kInst.SendPacket_NoEncoding(packetName, sendString, Recv_Packet_Token, null);
            RecvGlobalValue.g_bPacketLoad = true;
        }
    }

    private void Recv_Packet_Token(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;

        Debug.Log(packet);

        JSONObject jsonRecv = JSONObject.Parse(packet);

        if ((jsonRecv != null) && jsonRecv.ContainsKey("token"))
        {
            string token = jsonRecv.GetString("token");

            GameFramework.Instance.SDK_Warring("SDK Delete ServiceManager.kInst.GetToken() ",true);
        }
    }

    /// <summary>
    /// 토큰 얻기 성공 시 불림
    /// </summary>
    /// <param name="result"></param>
    private void CompleteTokenMake(SimpleJSON.JSONNode result)
    {
        string token = result[GoldenStringKey.token].Value;

        token = token.Trim(new Char[] { '"' });

        Send_Packet_TokenCheck(token);
    }

    private void Send_Packet_TokenCheck(string token)
    {
        //로그인 처리를 하려는데 서비스가 꺼져 있다면, 메세지 박스 출력
        if (RecvGlobalValue.g_bOpenServer == false)
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_SERVICE_NOT_OPEN, AppQuitProcess);
            return;
        }
        
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string packetName = "Packet_Token";

            JSONObject jsonRequest = new JSONObject();

            jsonRequest.Add("ID", RecvGlobalValue.g_kKakaoLocalData.userId);
            jsonRequest.Add("FLAG", 1);
            jsonRequest.Add("TOKEN", token);

            string sendString = jsonRequest.ToString();

            Debug.Log(sendString);

            WebPacketModule.kInst.SendPacket_NoEncoding(packetName, sendString, Recv_Packet_TokenCheck, null);
            RecvGlobalValue.g_bPacketLoad = true;
        }
    }

    private void Recv_Packet_TokenCheck(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;

        Debug.Log(packet);

        JSONObject jsonRecv = JSONObject.Parse(packet);

        if (jsonRecv.ContainsKey("result_token"))
        {
            bool result = jsonRecv.GetBoolean("result_token");

            if (result == true)
            {
                if (LocalVersion.g_bEnablePlay)
                {
                    if (!LocalVersion.g_bWeakEnablePlay)
                    {
                        LoginServerFromKakaoID();
                    }
                    else
                    {
                        DynamicUIManager.ShowMessageBoxLocalYesNo(eLocalString.LOCAL_MESSAGE_WEAKNEED_CLIENT_UPDATE, ClientUpdateProcess, LoginServerFromKakaoID);
                    }
                }
                else
                {
                    DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_NEED_CLIENT_UPDATE, ClientUpdateProcess);
                }
            }
            else
            {
                GameFramework.Instance.SDK_Warring("SDK Delete ServiceManager.kInst.ToKenFail() ",true);
            }
        }
        else
        {
            GameFramework.Instance.SDK_Warring("SDK Delete ServiceManager.kInst.ToKenFail() ",true);
        }
    }

    void onLocalUserTokenComplete()
    {
        if (LocalVersion.g_bEnablePlay)
        {
            if (!LocalVersion.g_bWeakEnablePlay)
            {
                LoginServerFromKakaoID();
            }
            else
            {
                DynamicUIManager.ShowMessageBoxLocalYesNo(eLocalString.LOCAL_MESSAGE_WEAKNEED_CLIENT_UPDATE, ClientUpdateProcess, LoginServerFromKakaoID);
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_NEED_CLIENT_UPDATE, ClientUpdateProcess);
        }
    }

    void onLocalUserError()
    {
        DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_LOCALUSER_FAILED, Logined);
    }

    private void LoginServerFromKakaoID()
    {
        LoginSDK();
    }

    public void LoginSDK()
    {
        s.dbg(s.LogType.ChangeServer, "LoginSDK()  0000");

		GameFramework.Instance.SDK_Warring("KakaoLogin - LoginSDK",true);
		GameFramework.Instance.SDK_Warring("m_bSend = "+m_bSend,true);
        if (m_bSend == true)
            return;
        s.dbg(s.LogType.ChangeServer, "LoginSDK()  1111");

        //로그인 처리를 하려는데 서비스가 꺼져 있다면, 메세지 박스 출력
        if (RecvGlobalValue.g_bOpenServer == false)
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_SERVICE_NOT_OPEN, AppQuitProcess);
            return;
        }
        s.dbg(s.LogType.ChangeServer, "LoginSDK()  2222");

        //만들어진 SDK ID를 서버로 보낸다.
        JSONObject jsonRequest = new JSONObject();

		jsonRequest.Add("ID", NMSDKPlugin.instance.GetPID());
		

		JSONObject jsonItem = new JSONObject();

		//채널별 CID 등록
		JSONArray chanel_list = new JSONArray();
		chanel_list.Clear();

		for(int i=0;i<7;i++)
		{
			string cid = NMSDKPlugin.instance.GetCID((NMChannel)i);
			if(cid!=null)
			{
				jsonItem = new JSONObject();
				jsonItem.Add("channel_type",i);
				jsonItem.Add("channel_id",cid);
				chanel_list.Add(jsonItem);
			}
		}

		jsonRequest.Add("channel_list", chanel_list);

		///이미 등록되는 CID가 있을 시에는 페이스북 프로필 사진을 가입에도 서버로 보낸다.
		string cidFacebook = NMSDKPlugin.instance.GetCID(NMChannel.Facebook);
		if(!string.IsNullOrEmpty(cidFacebook))
		{
			if(RecvGlobalValue.g_kFaceBookProfile!=null)
			{
				jsonRequest.Add("PURL",GlobalUtils.Base64Incoding(RecvGlobalValue.g_kFaceBookProfile.ProfileImageURL));
			}
			else
				jsonRequest.Add("PURL",string.Empty);
		}
		else
			jsonRequest.Add("PURL",string.Empty);
		

        jsonRequest.Add("OS", 1);
        jsonRequest.Add("VERSION", LocalVersion.g_fVersion);
        InGameNameInput.AddAppID(ref jsonRequest);

        string sendString = jsonRequest.ToString();

        WebPacketModule.kInst.SendPacket("Packet_Login", sendString, Recv_Packet_Login, Recv_Packet_Login_Fail, false);


        ActionManager.kInst.Play(eGameEventAction.Action_Login, 0, 0, 0, 0);

        m_bSend = true;
    }

	public void LoginServer(string userID)
	{

	}

    /// <summary>
    /// 로그인 이후 각종 정보 처리
    /// </summary>
    /// <param name="packet"></param>
    private void Recv_Packet_Login(string packet)
    {
        MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_Login : " + packet);
        Debug.Log(packet);
        JSONObject jsonRecv = JSONObject.Parse(packet);

        if (jsonRecv != null)
        {

            RecvGlobalValue.g_iRecvLoginResult = (int)jsonRecv.GetNumber("result");

            if (RecvGlobalValue.g_iRecvLoginResult == 1)
            {
                LoadingSceneManager.kInst.LoadNameInputUI();
            }
            else if (RecvGlobalValue.g_iRecvLoginResult == 0)           // normal
            {
                RecvGlobalValue.SetRecvLoginData(jsonRecv);
				// Touch 객체 생성
				LoadingSceneManager.kInst.CreateTouchObject();

				Logined();
				ServiceManager.kInst.MarbleLog_Login(false);
			}
            else if (RecvGlobalValue.g_iRecvLoginResult == 2)           // 게임계정탈퇴
            {
                RecvGlobalValue.g_iUserID = (long)jsonRecv.GetNumber("account_seq");
                int deleteTime = (int)jsonRecv.GetNumber("delete_time");
                deleteTime += 1;

                int day = deleteTime / 24 / 60;
                int hour = deleteTime / 60 % 24;
                int minute = deleteTime % 60;

                string messageBody = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE18);
                string messageString = GameUtil.GetLineFeed(string.Format(messageBody, day, hour, minute));

                DynamicBallonMsg.ShowBallonBoxTwoBtn(messageString, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL), StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK), GameExit, Send_Packet_GameDeleteCancel);
            }
            else if (RecvGlobalValue.g_iRecvLoginResult == 3)           // 영구차단
            {
                string reason = GlobalUtils.Base64Decoding(jsonRecv.GetString("block_reason"));
                DateTime blockDate = DateTime.Parse(jsonRecv.GetString("block_date")).AddMinutes(1);

                string dateFormat = StringManager.GetUIString(eUIString.UISTRING_BLOCK_DATE_FORMAT);

                string messageFormat = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE19);
                string messageString = GameUtil.GetLineFeed(string.Format(messageFormat, reason, (blockDate).ToString(dateFormat)));

                DynamicUIManager.ShowMessageBox(messageString, eMessageBox.MSG_TYPE_OK, GameExit);
            }
            else if (RecvGlobalValue.g_iRecvLoginResult < 0)            // error
            {
                if (RecvGlobalValue.g_iRecvLoginResult == -300)
                {
                    string messageString;

                    if (jsonRecv.ContainsKey("joinstartdate") &&
                        jsonRecv.ContainsKey("joinenddate") &&
                        jsonRecv.ContainsKey("joincontents"))
                    {
                        string startDateString = GlobalUtils.SetDataTimeString(DateTime.Parse(jsonRecv.GetString("joinstartdate")), true);
                        string endDateString = GlobalUtils.SetDataTimeString(DateTime.Parse(jsonRecv.GetString("joinenddate")), false);

                        messageString = startDateString;
                        messageString += "\n";
                        messageString += endDateString;
                        messageString += "\n";
                        messageString += GlobalUtils.Base64Decoding(jsonRecv.GetString("joincontents"));
                    }
                    else
                        messageString = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_TEMPCLOSE);

                    string printMessageString = GameUtil.GetLineFeed(messageString);

                    DynamicUIManager.ShowMessageBox(printMessageString, eMessageBox.MSG_TYPE_OK, AppQuitProcess);
                }
                else
                {
                    DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE5, LoginServerFromKakaoID);
                }
            }

            RecvGlobalValue.g_loginReady = false;
        }
        else
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE11, LoginServerFromKakaoID);
        }

        ActionManager.kInst.Play(eGameEventAction.Action_Logined, 0, 0, 0, 0);

        m_bSend = false;
    }

    private void Recv_Packet_Login_Fail(string packet)
    {
        MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_Login_Fail : " + packet);
        m_bSend = false;
        WebPacketModule.ms_bRetryMessageBox = true;
        DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE3, LoginServerFromKakaoID);
    }

    /// <summary>
    /// 로그인 후 게임삭제 취소
    /// </summary>
    private void Send_Packet_GameDeleteCancel()
    {
        if (m_bSend == true)
            return;

        string packetName = "Packet_GameDeleteCancel";

        JSONObject jsonRequest = new JSONObject();

        jsonRequest.Add("USERKEY", RecvGlobalValue.g_iUserID);

        string sendString = jsonRequest.ToString();

        WebPacketModule.kInst.SendPacket(packetName, sendString, Recv_Packet_GameDeleteCancel);
    }

    private void Recv_Packet_GameDeleteCancel(string packet)
    {
        Debug.Log(packet);

        JSONObject jsonRecv = JSONObject.Parse(packet);

        if (jsonRecv != null)
        {
            int result = (int)jsonRecv.GetNumber("result");

            if (result == 1)
            {
                m_bSend = false;
                DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE21, GameDeleteCancelComplete);
                ServiceManager.kInst.MarbleLog_WithdrawalCancel();
            }
            else if (result == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE20, GameExit);
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE20, GameExit);
        }
    }

    private void GameDeleteCancelComplete()
    {
        GameFramework.Instance.GotoFirstScene();
    }

    private void GameExit()
    {
        GameFramework.Instance.SDK_Warring("Game Exit",true);

        Application.Quit();
    }

    private void GameLogOut()
    {
        RecvGlobalValue.ClearAllRecvData();

        if (RecvGlobalValue.g_bGuestLogin == true)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_OPTION_KAKAO_LOGOUT_COMPLETE, eMessageBox.MSG_TYPE_OK, GotoLogoScene);
        }
        else
        {

            GameFramework.Instance.SDK_Warring("KaKao SDK Delete KaKaoLogin.cs GameLogOut() ServiceManager.kInst.Unregister()",true);
            PlayerPrefs.DeleteKey(GoldenStringKey.guest_token);
            RecvGlobalValue.g_strGuestUserID = null;
        }
    }

    /// <summary>
    /// 클라이언트 업데이트로 이동
    /// </summary>
    private void ClientUpdateProcess()
    {
        if (ServiceManager.buildInfo.IsTStore())
            Application.OpenURL(LocalVersion.g_strClientURL_TSTORE);
        else
            Application.OpenURL(LocalVersion.g_strClientURL_GLOBAL);


        Application.Quit();
    }

    private void AppQuitProcess()
    {
        Application.Quit();
    }

    private void GotoLogoScene()
    {
        GameFramework.Instance.GotoScene("SceneLogo");
    }

    private void GotoLoadingScene()
    {
        GameFramework.Instance.GotoScene("SceneLoading");
    }

    private void KakaoLogoutComplete()
    {
        GotoLogoScene();
    }

    private void KakaoLogoutError(string status, string message)
    {
        GotoLoadingScene();
    }

    /// <summary>
    /// localPush 설정
    /// </summary>
    private void Send_Packet_LocalPushSelect()
    {
        string packetName = "Packet_LocalPushSelect";

        JSONObject jsonRequest = new JSONObject();

        jsonRequest.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonRequest.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        jsonRequest.Add("SESSION", RecvGlobalValue.g_iSessionID);
        jsonRequest.Add("CURRENTTIME", DateTime.Now.ToString());

        string sendString = jsonRequest.ToString();

        WebPacketModule.kInst.SendPacket(packetName, sendString, Recv_Packet_LocalPushSelect);
    }

    private void Recv_Packet_LocalPushSelect(string packet)
    {
        MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_LocalPushSelect : " + packet);

        JSONObject jsonRecv = JSONObject.Parse(packet);

        if (jsonRecv == null)
            return;

        int pushResult = (int)jsonRecv.GetNumber("pushresult");

        if (pushResult
             == 1)
        {
            JSONArray pushList = jsonRecv.GetArray("pushlist");

            if (pushList.Length <= 0)
                return;

            for (int i = 0; i < pushList.Length; i++)
            {
                DateTime startDate = System.DateTime.Parse(pushList[i].Obj.GetString("start_date"));
                DateTime endDate = System.DateTime.Parse(pushList[i].Obj.GetString("end_date"));
                int push_seq = (int)pushList[i].Obj.GetNumber("push_seq");
                int rewardCount = (int)pushList[i].Obj.GetNumber("rewardcount");
                int sendStringIndex = (int)pushList[i].Obj.GetNumber("push_index");

#region
                string sendMessage;

                if (rewardCount
                     > 0)
                {
                    sendMessage = string.Format(StringManager.GetGameMessageFeed((eGameMessage)sendStringIndex), rewardCount
                                               );
                }
                else
                {
                    sendMessage = StringManager.GetGameMessageFeed((eGameMessage)sendStringIndex);
                }
#endregion

                TimeSpan ts = endDate - startDate;


                int sendSec = (int)ts.TotalSeconds;

                if (sendSec
                     < 0)
                {
                    sendSec = 2;
                }

                NMSDKPlugin.instance.SetLocalNotification(push_seq.ToString(), sendMessage, sendSec);
            }
        }
    }

    private void SetLabelString()
    {
    }
}
