/*
 * Runs the options window: it fills NGUI tabs, toggles, sliders and labels from the global
 * settings in RecvGlobalValue, and writes user changes back to them. Awake adjusts layer and depth
 * when a smart popup is open, localizes every label, sets up account and info buttons and loads
 * the saved alarm bitmask. Start seeds each tab from the globals, builds the tab table, opens the
 * default or reserved tab and may start a tutorial guide. Alarm toggles share the AllAlarmValue
 * bitmask with the globals. Closing through OptionSaveNextDestroy saves the bitmask and sound
 * settings, sends an option-change packet when needed, and then destroys the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Boomlagoon.JSON;

/// <summary>
/// One instance is expected per open options window. Awake publishes it through Instance, and
/// OnDestroy gives the NGUI generic event handler back to whatever held it before Start.
/// </summary>
public class OptionPanel : MonoBehaviour
{
	/// <summary>
	/// Callback type that Send_Packet_OptionChange stores in op_nextfunc. Recv_Packet_OptionChange
	/// calls it only when the reply reports success, then clears it.
	/// </summary>
	public delegate void OptionNextFunc();
	OptionNextFunc op_nextfunc;
	/// <summary>
	/// Parallel arrays of 6 entries built in Start_Tab. Index i is the OptionPanelType value i:
	/// Tab[i] is its title button and OptionBody[i] is its content group.
	/// </summary>
	OptionTab[] Tab;
	GameObject[] OptionBody;

	/// <summary>
	/// Suffix of the PlayerPrefs key; the current PID is put in front, so each account keeps its
	/// own alarm bitmask.
	/// </summary>
	private const string AllAlarmKey = "AllAlarm";
	/// <summary>
	/// Starts as the All bit only (1), so with no saved data the master alarm is on and every child
	/// bit is off.
	/// </summary>
	private int AllAlarmValue = (int)LocalAlarmData.All;

	/// <summary>
	/// Single-bit flags that are OR-ed into AllAlarmValue. NONE is the zero that GetAllAlarmState
	/// tests against, and no member uses the value 2.
	/// </summary>
	private enum LocalAlarmData : int
	{
		NONE = 0,
		All = (1 << 0),
		STAGE_END = (1 << 2),
		NOTICE = (1 << 3),
		GAME_ALARM = (1 << 4),
		NIGHT_PUSH = (1 << 5),
	}

	/// <summary>
	/// Set in Awake to the panel that woke most recently.
	/// </summary>
	public static OptionPanel Instance;
	/// <summary>
	/// A tab request made before the panel opens. Count means no request; Start switches to the
	/// matching tab and then resets this to Count.
	/// </summary>
	public static OptionPanelType reservOptonType = OptionPanelType.Count;
	// Option_Game
	Transform Option_SkillCutIn;
	Transform Option_Shadow;
	Transform Option_Frame;
	Transform Option_HUD;
	//--

	// Option_Sound
	public UISlider Slider_BGM, Slider_ENV, Slider_Effect;
	//--

	//Group_AcountInfo
	Transform Option_PublicProfileImg;
	//-----

	// Option_Noti
	Transform Option_SwordSend;
	Transform Option_PleaseSend;
	Transform Option_KakaoMessage;
	Transform Option_KakaoMessageDevice;
	Transform Option_AutoOff;
	Transform Option_AllAlarm;
	Transform Option_GameAlarm;
	Transform Option_StageEnd;
    Transform Option_Notice;
	Transform Option_NightPush;
	//--

	// Option_Info
	public UILabel Info_Version;
	public UILabel Info_UsedName;
	//--

	// Option_AccountInfo
	public UIButton Account_FaceBook_Button;
	public UILabel Account_FaceBook_Connect_Label;
	public UIButton Account_GooglePlus_Button;
	public UILabel Account_GooglePlus_Connect_Label;
	public UIButton Account_EveryFenreto_Button;
	public UILabel Account_EveryFenreto_Connect_Label;

	public UIButton Account_AppleGameCenter_Button;
	public UILabel Account_AppleGameCenter_Label;

	public UITexture portraitTexture;
	public Texture defaultProfileTexture;

	public UILabel FacebookName_Label;
	//--------------------

	// Option_UniqueNumber
	public UILabel UniqueNumber_Label;
	//-----

	private OptionTab currTab;

	/// <summary>
	/// Holds UICamera.genericEventHandler from before Start took it over. OnDestroy restores it.
	/// </summary>
	GameObject m_kOldgenericEventHandler;

	/// <summary>
	/// Copy of g_iOptionOpenOption taken in Start. OptionSaveNextDestroy compares it with the
	/// current value to decide whether the server must be told.
	/// </summary>
	int FirstProfileImgValue;
	/// <summary>
	/// Set by KakaoLogoutComplete. Update reads it once, resets it and shows the logout-complete
	/// box.
	/// </summary>
	bool m_bLogOut;
	/// <summary>
	/// The next three flags suppress the push-setting popup on the first call of OnAllAlarm,
	/// OnPushReceiveBlack and OnNightPush. Each handler clears its own flag after that call.
	/// </summary>
	bool m_bIsAutoAllAlarmActive = true;
	bool m_bIsAutoNoticeActive = true;
	bool m_bIsAutoNightActive = true;

	//튜토리얼 
	public GameObject m_objTutorialGuide;
	bool isTutorial = false;
	/// <summary>
	/// Stays null unless Start creates the tutorial guide, which is why ShowOption and
	/// OnFaceBookConnect check it before advancing.
	/// </summary>
	[System.NonSerialized] public GameResultGuide tutorial_guide = null;
	List<TutorialProgress> tutorialList;
	/// <summary>
	/// SetTutorial turns each entry into a TutorialProgress whose TutorialIndex is its list
	/// position.
	/// </summary>
	public List<GameObject> tutorialPointButton;

	//Language
	Language oldSelectLanguage;
	/// <summary>
	/// Set by OnButtonSelectLanguage and compared with oldSelectLanguage when the language is
	/// confirmed.
	/// </summary>
	Language selectLanguage;
	CDNcountry region;
	/// <summary>
	/// The URL last handed to LoadProfileImage. profileImage does not start a new download for the
	/// same URL.
	/// </summary>
	string oldProfileURL; //이전 프로필 이미지 Url
	
	/// <summary>
	/// Slider change applied once per frame while a volume +/- button is held.
	/// </summary>
	float m_fSoundOptionAddValue = LocalValueFloat.Get(LVKey.OptionSoundAddValue);
	
	/// <summary>
	/// Steps run in order. region is read before SetGroupinfo and SetLabelString, which depend on
	/// it. SetLocalData loads the bitmask here, in Awake, so it is ready before Start_Noti reads it
	/// in Start.
	/// </summary>
	void Awake()
	{
		Instance = this;
		region = (CDNcountry)NMSDKPlugin.instance.GetRegionEnum();

		CheckSmartPopup();
	    // 계정정보 탭에 패스워드와 구글버튼 어떤 버튼으로 보여지는지 확인
	    ShowAppleGameCenter_Button(false);
		ShowGooglePlus_Button(false);
		
		//계정정보 탭에 패스워드와 구글버튼 어플 배포 국가별로 다르게 보여지는지 확인
		SetGroupinfo();

		SetLabelString();

		//로컬에 저장된 데이터 설정
		SetLocalData();
	}
	
	/// <summary>
	/// Lets this panel draw above an open smart popup. Its depth becomes the popup's depth + 10
	/// (popup 20 gives panel 30), and every child, inactive ones included, moves to the popup's
	/// layer so the same camera renders it.
	/// </summary>
	void CheckSmartPopup()
	{
		if(null != DynamicUIManager.m_CurSmartPopup)
		{
			Transform[] trsArray = this.GetComponentsInChildren<Transform>(true);
			int popupLayer = DynamicUIManager.m_CurSmartPopup.layer;
			int popupDepth = DynamicUIManager.m_CurSmartPopup.GetComponent<UIPanel>().depth;
			
			this.GetComponent<UIPanel>().depth = popupDepth + 10;
			
			for(int i = 0; i < trsArray.Length; ++i)
			{
				trsArray[i].gameObject.layer = DynamicUIManager.m_CurSmartPopup.layer;
			}
		}
	}

	/// <summary>
	/// Sets startsActive, not value, so each NGUI toggle takes this state when it first starts. Any
	/// missing option node is skipped, but Body and Group_Game are looked up without a check.
	/// </summary>
	void Start_Game()
	{
		Transform group_Game = transform.FindChild("Body").FindChild("Group_Game");

		if (group_Game != null)
		{
			Option_SkillCutIn = group_Game.FindChild("Option_SkillCutIn");
			if (Option_SkillCutIn != null)
			{
				if (RecvGlobalValue.g_iOptionSkillCutIn == 1)
				{
					Option_SkillCutIn.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_SkillCutIn.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}

			Option_Shadow = group_Game.FindChild("Option_Shadow");
			if (Option_Shadow != null)
			{
				if (RecvGlobalValue.g_iOptionShadow == 1)
				{
					Option_Shadow.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_Shadow.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}

			Option_AutoOff = group_Game.FindChild("Option_AutoOff");
			if (Option_AutoOff != null)
			{
				if (LocalDataUtil.OpenOptionCheck(OpenOptionType.AutoOff))
				{
					Option_AutoOff.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_AutoOff.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}

			Option_Frame = group_Game.FindChild("Option_Frame");
			if (Option_Frame != null)
			{
				// g_iOptionFrame 0, 1 and 2 select High, Middle and Low. Any other value leaves no
				// frame button marked to start active.
				if (RecvGlobalValue.g_iOptionFrame == 0)
				{
					Option_Frame.FindChild("Button_High").GetComponent<UIToggle>().startsActive = true;
				}
				else if (RecvGlobalValue.g_iOptionFrame == 1)
				{
					Option_Frame.FindChild("Button_Middle").GetComponent<UIToggle>().startsActive = true;
				}
				else if (RecvGlobalValue.g_iOptionFrame == 2)
				{
					Option_Frame.FindChild("Button_Low").GetComponent<UIToggle>().startsActive = true;
				}
			}

			Option_HUD = group_Game.FindChild("Option_HUD");
			if (Option_HUD != null)
			{
				// The HUD line counts are 0, 2, 3, 4 and 5. A value of 1, above 5 or negative
				// falls to the default and selects Button_Line_5.
				switch (RecvGlobalValue.g_HUDCount)
				{
					case 0:
						Option_HUD.FindChild("Button_Line_0").GetComponent<UIToggle>().startsActive = true;
						break;
					case 2:
						Option_HUD.FindChild("Button_Line_2").GetComponent<UIToggle>().startsActive = true;
						break;
					case 3:
						Option_HUD.FindChild("Button_Line_3").GetComponent<UIToggle>().startsActive = true;
						break;
					case 4:
						Option_HUD.FindChild("Button_Line_4").GetComponent<UIToggle>().startsActive = true;
						break;
					case 5:
						Option_HUD.FindChild("Button_Line_5").GetComponent<UIToggle>().startsActive = true;
						break;
					default:
						Option_HUD.FindChild("Button_Line_5").GetComponent<UIToggle>().startsActive = true;
						break;
				}
			}

		}
	}

	/// <summary>
	/// The slider values are assigned before the onChange delegates are added. As a result these
	/// first assignments do not call back into SoundManager.
	/// </summary>
	void Start_Sound()
	{
		// Sound
		Slider_BGM.value = SoundManager.kInst.GetBGMVolume();
		Slider_ENV.value = SoundManager.kInst.GetENVVolume();
		Slider_Effect.value = SoundManager.kInst.GetUIVolume();
		
		// From now on every slider change, including the stepping done by the ProcessBGM,
		// ProcessEffect and ProcessENV coroutines, reaches the matching SoundManager setter.
		EventDelegate.Add(Slider_BGM.onChange, OnBGMChange);
		EventDelegate.Add(Slider_ENV.onChange, OnENVChange);
		EventDelegate.Add(Slider_Effect.onChange, OnEffectChange);
	}

    /// <summary>
    /// Each child of Toggle_Language must be named exactly like a Language enum member. The child
    /// whose name matches the current language starts active, and the current language is saved in
    /// oldSelectLanguage for the later comparison.
    /// </summary>
    void Start_Language()
    {
        Transform testObj = GameUtil.FindChildRecursiveType<Transform>(transform, "Body/Group_Language/Toggle_Language");

        if (testObj != null)
        {
            oldSelectLanguage = GlobalVersionDefine.g_eSelectLanguage;
            foreach(Transform child in testObj)
            {
                UIToggle testObj2 = child.GetComponent<UIToggle>();
                if (testObj2 != null)
                {
                    string contryLanguage = GlobalVersionDefine.g_eSelectLanguage.ToString();
                    if (child.name == contryLanguage)
                    {
                        testObj2.startsActive = true;
                    }
                    else
                    {
                        testObj2.startsActive = false;
                    }
                }
            }
        }
    }

    //GamesInfo
	public void Start_Info()
	{
		// Seeds the account tab: the profile-visibility toggle, the version and nickname labels,
		// the portrait, and the three account-link buttons.
		Transform group_Info = transform.FindChild("Body").FindChild("Group_AcountInfo");

		if (group_Info != null)
		{
			Option_PublicProfileImg = group_Info.FindChild("Option_PublicProfileImg");
			if (Option_PublicProfileImg != null)
			{
				if (LocalDataUtil.OpenOptionCheck(OpenOptionType.ProfileImg))
				{
					Option_PublicProfileImg.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_PublicProfileImg.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}

			// The text is a space, the localized version caption, a space, and
			// LocalVersion.FileBundleVersion.
			Info_Version.text = " " + StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_VERSION) +  " "+ LocalVersion.FileBundleVersion.ToString();
			Info_UsedName.text = RecvGlobalValue.g_strUserNickName;
			profileImage(RecvGlobalValue.g_RecvProfileInfo.ProfileImageUrl);

            setFaceBookButton();
            setAccountButton();
            setEveryFenretoButton();
		}
	}


	/// <summary>
	/// ProfileImage
	/// </summary>
	/// <param name="profileImageUrl"></param>
	void profileImage(string profileImageUrl)
	{
		GameFramework.Instance.SDK_Warring("Option ProfileImage = " + profileImageUrl, true);

		// 단말기 방식
		if (!string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.AppleGameCenter)))
		{
		    if (RecvGlobalValue.g_AppleGameCenterProfile != null)
		    {
		        // 기존 그냥 이미지
		        if (RecvGlobalValue.g_AppleGameCenterProfile.ProfileImage != null)
		        {
		            GameFramework.Instance.SDK_Warring("Option AppleGameCenter = " + RecvGlobalValue.g_AppleGameCenterProfile.ProfileImage, true);
		            portraitTexture.mainTexture = RecvGlobalValue.g_AppleGameCenterProfile.ProfileImage;
		        }
		        else
		        {
		            // GameCenter 계정창으로 보여지는 이미지
		            portraitTexture.mainTexture = null;
		        }
		    }
		    else
		    {
		        portraitTexture.mainTexture = defaultProfileTexture;
		    }
		}
		// URL 방식
		else
		{
			GameFramework.Instance.SDK_Warring("Option profileImageUrl = " + profileImageUrl, true);

			// The null test comes first, so Equals is never called on a null URL. A null, empty or
			// repeated URL leaves the default texture instead of starting a download.
			if (profileImageUrl != null && !profileImageUrl.Equals(oldProfileURL) && profileImageUrl != string.Empty)
			{
				StartCoroutine(LoadProfileImage(profileImageUrl));
				// Recorded right after the coroutine starts; a download that fails still counts as
				// loaded for this URL.
				oldProfileURL = profileImageUrl;
			}
			else
			{
				portraitTexture.mainTexture = defaultProfileTexture;
			}
		}


	}

	/// <summary>
	/// LoadProfileImage
	/// </summary>
	/// <param name="profileImageUrl"></param>
	/// <returns></returns>
	IEnumerator LoadProfileImage(string profileImageUrl)
	{
		portraitTexture.mainTexture = defaultProfileTexture;
		if (string.IsNullOrEmpty(profileImageUrl))
		{
			yield break;
		}

		WWW img = new WWW(profileImageUrl);
		yield return img;

		if (img.error == null)
		{
			GameFramework.Instance.SDK_Warring("portraitTexture.mainTexture", true);
			portraitTexture.mainTexture = img.texture;
		}
	}
	/////////////////////////

	void Start_Noti()
	{
		Transform group_Noti = transform.FindChild("Body").FindChild("Group_Notice");

        Option_Notice = group_Noti.FindChild("Option_Notice");
        {
            if (Option_Notice != null)
            {
				if (false == GetAllAlarmState((int)LocalAlarmData.All))
				{					
					//전체 알림의 값이 꺼져 있으면 푸쉬알림의 값도 갱신. 전체알림설정 토글 켜진 경우.
					RecvGlobalValue.g_iOptionPushReceiveBlack = 0;
					
					if(GetAllAlarmState((int)LocalAlarmData.NOTICE))
					{
						Option_Notice.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
					}
					else
					{
						Option_Notice.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
					}
				}
				else
				{
					if (RecvGlobalValue.g_iOptionPushReceiveBlack == 1)
					{
						Option_Notice.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
					}
					else
					{
						Option_Notice.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
					}
				}
            }
        }

		Option_NightPush = group_Noti.FindChild("Option_NightPush");
		if(null != Option_NightPush)
		{
			if (false == GetAllAlarmState((int)LocalAlarmData.All))
			{					
				//전체 알림의 값이 꺼져 있으면 푸쉬알림의 값도 갱신. 전체알림설정 토글 켜진 경우.
				RecvGlobalValue.g_iOptionNightPush = 0;
				
				if(GetAllAlarmState((int)LocalAlarmData.NIGHT_PUSH))
				{
					Option_NightPush.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_NightPush.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}
			else
			{
				if (RecvGlobalValue.g_iOptionNightPush == 1)
				{
					Option_NightPush.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_NightPush.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}			
		}

		Option_StageEnd = group_Noti.FindChild("Option_StageEnd");
		if(null != Option_StageEnd)
		{
			if (false == GetAllAlarmState((int)LocalAlarmData.All))
			{					
				//전체 알림의 값이 꺼져 있으면 던전초대 토글의 값도 갱신. 전체알림설정 토글 켜진 경우.
				RecvGlobalValue.g_iOptionStageEnd = 0;
						
				if(GetAllAlarmState((int)LocalAlarmData.STAGE_END))
				{
					Option_StageEnd.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_StageEnd.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}
			else
			{
				if (RecvGlobalValue.g_iOptionStageEnd == 1)
				{
					Option_StageEnd.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_StageEnd.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}
		}

		Option_GameAlarm = group_Noti.FindChild("Option_GameAlarm");
		if(null != Option_GameAlarm)
		{
			if(false == GetAllAlarmState((int)LocalAlarmData.All))
			{
				//전체 알림의 값이 꺼져 있으면 길드초대.선물 수신의 값도 갱신. 전체 알림 설정 토글 켜진 경우.
				RecvGlobalValue.g_iOptionInviteRecvNoti = 0;
				RecvGlobalValue.g_iOptionGiftSend = 0;
				
				if(GetAllAlarmState((int)LocalAlarmData.GAME_ALARM))
				{
					Option_GameAlarm.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_GameAlarm.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}else
			{
			// With the master on, the game-alarm toggle reads the FriendInvite open-option flag
			// rather than a RecvGlobalValue int.
			if (LocalDataUtil.OpenOptionCheck(OpenOptionType.FriendInvite))
				{
					Option_GameAlarm.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				}
				else
				{
					Option_GameAlarm.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				}
			}
		}
		
		// Handled last because AllAlramUIEnable uses Option_GameAlarm, Option_StageEnd,
		// Option_Notice and Option_NightPush, which are assigned above.
		Option_AllAlarm = group_Noti.FindChild("Option_AllAlarm");
		if(Option_AllAlarm != null)
		{
			if(GetAllAlarmState((int)LocalAlarmData.All))
			{
				Option_AllAlarm.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
				AllAlramUIEnable(true);
			}
			else
			{
				Option_AllAlarm.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
				AllAlramUIEnable(false);
			}
		}	

		if (Option_KakaoMessage != null)
		{
			if (LocalDataUtil.OpenOptionCheck(OpenOptionType.KakaoMessage))
			{
				Option_KakaoMessage.FindChild("Button_On").GetComponent<UIToggle>().startsActive = true;
			}
			else
			{
				Option_KakaoMessage.FindChild("Button_Off").GetComponent<UIToggle>().startsActive = true;
			}
		}
	}

	/// <summary>
	/// Tab and body objects are looked up as "Tab_" and "Group_" plus the OptionPanelType name, so
	/// enum values 0 to 5 must match the child names in the prefab.
	/// </summary>
	void Start_Tab()
	{
		Tab = new OptionTab[6];
		OptionBody = new GameObject[6];

		for (int i = 0; i < Tab.Length; i++)
		{
			Tab[i] = new OptionTab();

			//1.
			Tab[i].body = transform.FindChild("Title").FindChild("Tab_" + (OptionPanelType)i);
			Tab[i].m_eOptionPanelType = (OptionPanelType)i;
			Tab[i].m_check = Tab[i].body.FindChild("Check").gameObject;
			Tab[i].m_nocheck = Tab[i].body.FindChild("Sprite_Background").gameObject;

			//2. Body부분
			OptionBody[i] = transform.FindChild("Body").FindChild("Group_" + (OptionPanelType)i).gameObject;

			// Index 5 gets an extra step: the Tab_Language title is hidden while g_bLanguageHold
			// is set.
			if(i == 5)
			{
				Transform test = GameUtil.FindChildRecursiveType<Transform>(transform, "Title/Tab_Language");
				if (test != null)
				{
					test.gameObject.SetActive(!RecvGlobalValue.g_bLanguageHold);
				}
			}
		}

		//던전에서는 정보 탭을 비활성화 시키자.
		if(GameManager.instance != null)
			Tab[3].body.gameObject.SetActive(false);

		// currTab is still null here, so OnTabButton takes its first-selection path and opens the
		// Game tab.
		OnTabButton(Tab[(int)OptionPanelType.Game].body.gameObject);

		if(null != GameManager.instance)
		{
			Transform test = transform.Find("Title");
			test.FindChild("Tab_Info").gameObject.SetActive(false);
			test.FindChild("Tab_AcountInfo").gameObject.SetActive(false);
		}

		// Re-lays out the title grid so hidden tabs leave no gaps.
		GameUtil.FindChildRecursiveType<UIGrid>(transform, "Title").Reposition();
	}

	/// <summary>
	/// Runs after every Awake. The event handler is taken over first. FirstProfileImgValue is
	/// captured before any handler can change g_iOptionOpenOption. The tab table is built after
	/// each tab's content is seeded.
	/// </summary>
	void Start()
	{
		if (RecvGlobalValue.g_bEvent && RecvGlobalValue.g_bGuestLogin)
		{
		}

		m_kOldgenericEventHandler = UICamera.genericEventHandler;
		UICamera.genericEventHandler = this.gameObject;

		FirstProfileImgValue = RecvGlobalValue.g_iOptionOpenOption;

		Start_Game();

		Start_Sound();

		Start_Noti();

		Start_Info();

		Start_Language();

		Start_Tab();
		
		// A reserved tab overrides the default Game tab. The reservation is cleared afterwards, so
		// it applies to one opening only.
		if (OptionPanel.reservOptonType != OptionPanelType.Count && null != Tab)
		{
			for(int i = 0; i < Tab.Length; ++i)
			{
				if(Tab[i].m_eOptionPanelType == OptionPanel.reservOptonType)
					OnTabButton(Tab[i].body.gameObject);
			}
		}
		
		OptionPanel.reservOptonType = OptionPanelType.Count;

		// The tutorial guide is built only outside battle (no GameManager) and only when
		// TutorialStart returns false for ChannelingMain_1. In that case the ChannelingIngame_1
		// end flag is also sent when TutorialStart returns false for it.
		if ((GameManager.instance == null) && !LocalDataUtil.TutorialStart(TutorialType.ChannelingMain_1))
		{
			if (!LocalDataUtil.TutorialStart(TutorialType.ChannelingIngame_1))
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ChannelingIngame_1);				
			}

			tutorialList = new List<TutorialProgress>();		

			GameObject TutorialGuide = Instantiate(m_objTutorialGuide) as GameObject;
			// Setting parent keeps the world transform, so the local scale is reset to one
			// afterwards.
			TutorialGuide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
			TutorialGuide.transform.localScale = Vector3.one;

			tutorial_guide = TutorialGuide.GetComponent<GameResultGuide>();
			//smartpop이 활성화되어 있는 경우 스마트팝업과 같은 드로우 콜로 출력되기에 업데이트
			if (null != DynamicUIManager.m_CurSmartPopup)
			{
				// Keeps the guide above this panel, which CheckSmartPopup raised to popup depth +
				// 10 in Awake.
				tutorial_guide.gameObject.GetComponent<UIPanel>().depth = (gameObject.GetComponent<UIPanel>().depth + 10) ;
			}

			SetTutorial();
		}

	}
	//====튜토리얼 ====
	void SetTutorial()
	{
		//Group_Area의 캐릭터 선택버튼 화살표 off
		if (DungeonMapPanel.instance != null)
		{
			UIPanel_Area area = DungeonMapPanel.instance.Group_Area.GetComponent<UIPanel_Area>();
			if (area != null)
			{
				area.TutorialGuideDestroy();
			}
		}

		for (int i = 0; i < tutorialPointButton.Count; ++i)
		{
			TutorialProgress progress = new TutorialProgress();
			progress.TutorialIndex = i;
			progress.button_Background = tutorialPointButton[i];
			progress.startDefineIndex = 935;
			tutorialList.Add(progress);
		}

		// The guide gets 5, or 8 when the account-info tab is already open (for example through a
		// reserved tab).
		int tutorialNumber = 5;
		if (currTab.m_eOptionPanelType == OptionPanelType.AcountInfo)
		{
			tutorialNumber = 8; 
		}

		tutorial_guide.SetTutorialProgress(tutorialList, tutorialNumber, TutorialType.ChannelingMain_1);
	}
	
	  //==============

	void Update()
	{
		if(m_bLogOut)
		{
			m_bLogOut = false;
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_OPTION_KAKAO_LOGOUT_COMPLETE, eMessageBox.MSG_TYPE_OK, GotoLogoScene);
		}
	}
	
	void OnDestroy()
	{
		UICamera.genericEventHandler = m_kOldgenericEventHandler;
	}

	/// <summary>
	/// Selecting a different tab hides every check mark and body, then shows the clicked tab's body
	/// and makes it currTab. Clicking the current tab changes nothing here but still re-runs the
	/// visuals and ShowOption. For example, with Game current and Sound clicked, only Group_Sound
	/// stays visible.
	/// </summary>
	void OnTabButton(GameObject obj)
	{
		GameObject old = null;

		if (currTab != null)
		{
			// The previous tab's check object, passed on so TabSelectAnimation can hide it.
			old = currTab.m_check;

			if (obj.transform != currTab.body)
			{
				for (int i = 0; i < Tab.Length; i++)
				{
					Tab[i].m_check.SetActive(false);
					Tab[i].m_nocheck.SetActive(true);
					OptionBody[i].SetActive(false);

					if (obj.transform == Tab[i].body)
					{
						currTab = Tab[i];
						OptionBody[i].SetActive(true);
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < Tab.Length; i++)
			{
				Tab[i].m_check.SetActive(false);
				Tab[i].m_nocheck.SetActive(true);
				OptionBody[i].SetActive(false);

				if (obj.transform == Tab[i].body)
				{
					currTab = Tab[i];
					OptionBody[i].SetActive(true);

				}
			}
		}

		
		//최적화 이슈
		StartCoroutine(TabSelectAnimation(currTab.m_check, currTab.m_nocheck, old));
		ShowOption(currTab);
		
	}
	
	/// <summary>
	/// Contains no yield that waits, so StartCoroutine runs the whole body at once. It shows the
	/// selected tab's check mark, hides its background and hides the previous tab's check mark
	/// unless that is the same tab.
	/// </summary>
	IEnumerator TabSelectAnimation(GameObject select, GameObject noSelect, GameObject unselect)
	{
		if(unselect != null)
		{
			if(select == unselect)
			{
				select.SetActive(true);
				noSelect.SetActive(false);
				yield break;
			}
			else
			{
				select.SetActive(true);
				noSelect.SetActive(false);
				unselect.SetActive(false);
			}
		}
		else
		{
			select.SetActive(true);
			noSelect.SetActive(false);
		}
		
		yield break;
	}

	/// <summary>
	/// Opening the account-info tab advances the tutorial guide one step when a guide exists.
	/// </summary>
	void ShowOption(OptionTab option)
	{
		if (option.m_eOptionPanelType == OptionPanelType.AcountInfo)
		{
			if (tutorial_guide != null)
			{
				//계정 정보 탭 튜토리얼
				tutorial_guide.NextTutorial();
				
			}
		}
	}

	void OnExitButton()
	{
		GameFramework.Instance.Panel_close();
	}

	/// <summary>
	/// Called on close. AllAlarmCheck must run first so the bitmask is stored and child globals are
	/// zeroed before anything is saved. Exit runs at once when open options are unchanged.
	/// Otherwise it is passed as the packet callback and runs only when the reply reports success.
	/// </summary>
	void OptionSaveNextDestroy()
	{
		//전체알림설정 설정시 로컬에 저장된 다른 Noti옵션들 비교
		AllAlarmCheck();

		SoundManager.kInst.SettingSave();

		if (FirstProfileImgValue != (int)RecvGlobalValue.g_iOptionOpenOption)
		{
			// Sent with TYPE 0 and the full g_iOptionOpenOption value as VALUE.
			Send_Packet_OptionChange(0, (int)RecvGlobalValue.g_iOptionOpenOption, Exit);
		}
		else
		{
			Exit();
		}
	}

	void Exit()
	{
		Destroy(this.gameObject);
	}

	void OnBGMChange()
	{
		SoundManager.kInst.SetBGMVolume(Slider_BGM.value);
	}

	void OnENVChange()
	{
		SoundManager.kInst.SetENVVolume(Slider_ENV.value);
	}

	void OnEffectChange()
	{
		SoundManager.kInst.SetUIVolume(Slider_Effect.value);
	}

	//Kakao Message
	void OnKakaoLogout()
	{
		DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_OPTION_KAKAO_LOGOUT, (eMessageBox.MSG_TYPE_YES_NO), setKakaoLogout);
	}

	/// <summary>
	/// Clears all received data before the guest check, so for non-guest logins only a log entry
	/// follows here.
	/// </summary>
	void setKakaoLogout()
	{
		ServiceManager.kInst.MarbleLog_Logout();
		RecvGlobalValue.ClearAllRecvData();

		//logout callback
		{
			if (RecvGlobalValue.g_bGuestLogin)
			{
				RecvGlobalValue.g_bGuestLogin = false;

				RecvGlobalValue.g_loginReady = false;

				// 게스트 로그아웃 후 로그인 창 나오게 바꿈 
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_OPTION_KAKAO_LOGOUT_COMPLETE, eMessageBox.MSG_TYPE_OK, GotoLogoScene);
			}
			else
			{
				GameFramework.Instance.SDK_Warring("KaKao SDK Delete setKakaoLogout()", true);
			}
		}
	}

		
	/// <summary>
	/// Sets a flag instead of opening the box directly; Update shows the completion message on the
	/// next frame.
	/// </summary>
	void KakaoLogoutComplete()
	{
        RecvGlobalValue.g_strGuestUserID = null;
        PlayerPrefs.DeleteKey(GoldenStringKey.guest_token);
		m_bLogOut = true;
    }
    
	void KakaoLogoutError(string status, string message)
	{
        DynamicUIManager.ShowMessageBox(status + "\n" + message, eMessageBox.MSG_TYPE_OK, null);
    }

	/// <summary>
	/// Shows a two-button balloon with the break message, with line feeds applied.
	/// Send_Packet_GameDelete is passed as the second callback, and null is passed as the first.
	/// </summary>
	void OnGameBreakButton()
	{
		string message = GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_OPTION_GAME_BREAK));
		DynamicBallonMsg.ShowBallonBoxTwoBtn(message, StringManager.GetUIString(eUIString.UISTRING_BUTTON5), 
		                                     StringManager.GetUIString(eUIString.UISTRING_BUTTON4), null, Send_Packet_GameDelete);
	}

	/// <summary>
	/// The local guest token and guest ID are removed before the delete request is sent.
	/// </summary>
	void Send_Packet_GameDelete()
	{
		if(PlayerPrefs.HasKey(GoldenStringKey.guest_token))
		{			
			PlayerPrefs.DeleteKey(GoldenStringKey.guest_token);
		}

        RecvGlobalValue.g_strGuestUserID = null;
        Send_Packet_GameDelete_Real();		
	}

	/// <summary>
	/// Does nothing when networking is off. Otherwise it shows the loading icon and sends the user
	/// key, DB ID and session as JSON, with Recv_Packet_GameDelete as the reply handler.
	/// </summary>
	void Send_Packet_GameDelete_Real()
	{
		if (GlobalVersionDefine.g_bIsNetwork)
		{
			DataLoadingIcon.ShowLoadingIcon(true, -100);

			// 데이터 만들기

			string packetName = "Packet_GameDelete";
			JSONObject keyValue = new JSONObject();
			keyValue.Add("USERKEY", RecvGlobalValue.g_iUserID);
			keyValue.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			keyValue.Add("SESSION", RecvGlobalValue.g_iSessionID);
			string data = keyValue.ToString();

			WebPacketModule.kInst.SendPacket(packetName, data, Recv_Packet_GameDelete, null, true, true);
		}
	}

	//PacketDB---- GameDelete
	void Recv_Packet_GameDelete(string packet)
	{
		JSONObject keyValue = JSONObject.Parse(packet);
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		if (keyValue != null)
		{
			if ((int)keyValue.GetNumber("result") == 1)
			{	
				RecvGlobalValue.ClearAllRecvData();
				PlayerPrefs.DeleteKey(GoldenStringKey.guest_token);
                RecvGlobalValue.g_strGuestUserID = null;
				if(keyValue.ContainsKey("guild_type"))
				{
					int guildType = (int)keyValue.GetNumber("guild_type");
					// For GUILD, the formatted message (the nickname fills the first format slot)
					// is pushed to transfer_channel_user_id, and the master handover is logged
					// with guild_seq.
					if(guildType == (int)GuildType.GUILD)
					{
						long guildSeq = (long)keyValue.GetNumber("guild_seq");
						string transChannelID = keyValue.GetString("transfer_channel_user_id");
						string msgFormat = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEDELETE_GUILD);
						msgFormat = string.Format(msgFormat, RecvGlobalValue.g_strUserNickName);
						NMSDKPlugin.instance.SendPushNotification(msgFormat, transChannelID);

						ServiceManager.kInst.MarbleLog_GuildMasterEntrust(guildSeq, transChannelID);
					}
					else if(guildType == (int)GuildType.GUILDBATTLE)
					{
						// For GUILDBATTLE, guild_seq is read as an int and logged as a guild
						// deletion.
						int guildMemberSeq = (int)keyValue.GetNumber("guild_seq");
						ServiceManager.kInst.MarbleLog_GuildDelete(guildMemberSeq);
					}
				}
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_OPTION_GAME_BREAK_COMPLETE, eMessageBox.MSG_TYPE_OK, GameQuit);

                ServiceManager.kInst.MarbleLog_Withdrawal();
			}
			else if ((int)keyValue.GetNumber("result") == -1)
			{
				GameFramework.Instance.ExceptionCall();
			}
			else if ((int)keyValue.GetNumber("result") == -21)
			{
				DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_BATTLE_NO_QUIT), eMessageBox.MSG_TYPE_OK);
			}
			else if ((int)keyValue.GetNumber("result") == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
	}
	//Public Profile Img
	public void OnPublicProfileImg()
	{
		int value = 0;

		if (Option_PublicProfileImg.FindChild("Button_On").GetComponent<UIToggle>().value)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}

		if(value == 1)
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType(1);
		else
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit(1);

	}

	//SkillCutIn
	public void OnSkillCutIn()
	{
		int value = 0;

		if (Option_SkillCutIn.FindChild("Button_On").GetComponent<UIToggle>().value)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}

		RecvGlobalValue.g_iOptionSkillCutIn = value;
	}
	//Shadow
	public void OnShadow()
	{
		int value = 0;

		if (Option_Shadow.FindChild("Button_On").GetComponent<UIToggle>().value)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}

		if(GameManager.instance)
		{
			GameManager.instance.SetShadowOfEntities( value == 1 );
		}
		RecvGlobalValue.g_iOptionShadow = value;
	}
	//대기프레임
	public void OnFrame()
	{
		int value = 0;

		if (Option_Frame.FindChild("Button_High").GetComponent<UIToggle>().value)
		{
			value = 0;
		}
		else if (Option_Frame.FindChild("Button_Middle").GetComponent<UIToggle>().value)
		{
			value = 1;
		}
		else
		{
			value = 2;
		}

		RecvGlobalValue.g_iOptionFrame = value;

		int[] frames = { 60, 30, 15 };
		Application.targetFrameRate = frames[RecvGlobalValue.g_iOptionFrame];
	}
	//HUD
	public void OnHUD()
	{
		int value = 0;

		if (Option_HUD.FindChild("Button_Line_0").GetComponent<UIToggle>().value)
		{
			value = 0;
		}
		else if (Option_HUD.FindChild("Button_Line_2").GetComponent<UIToggle>().value)
		{
			value = 2;
		}
		else if (Option_HUD.FindChild("Button_Line_3").GetComponent<UIToggle>().value)
		{
			value = 3;
		}
		else if (Option_HUD.FindChild("Button_Line_4").GetComponent<UIToggle>().value)
		{
			value = 4;
		}
		else if (Option_HUD.FindChild("Button_Line_5").GetComponent<UIToggle>().value)
		{
			value = 5;
		}

		RecvGlobalValue.g_HUDCount = value;

		//전투메시지 창이 열려 있을 때 옵션이 바뀌면 이벤트 처리로 토글을 시켜준다.
		if(null != GameManager.instance)
		{
			// In battle the war-message button is usable only for a count above 0. A count of 0
			// also clears the HUD messages; DontRequireReceiver avoids an error when no component
			// handles clearMessage.
			GameManager.instance.m_gamePanel.WarMessageButtonEnable(RecvGlobalValue.g_HUDCount > 0);
			if( RecvGlobalValue.g_HUDCount <= 0 )
			{
				RecvGlobalValue.g_HUDCount = 0;
				GameManager.instance.GetHud().SendMessage("clearMessage", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	//Noti부분
	public void OnSwordSend()
	{
		int value = 0;

		if (Option_SwordSend.FindChild("Button_On").GetComponent<UIToggle>().value)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}

		RecvGlobalValue.g_iOptionSwordSend = value;
	}

	public void OnPlaseSend()
	{
		int value = 0;

		if (Option_PleaseSend.FindChild("Button_On").GetComponent<UIToggle>().value)
		{
			value = 1;
		}
		else
		{
			value = 0;
		}

		RecvGlobalValue.g_iOptionPlaseSend = value;
	}

	/// <summary>
	/// One toggle drives both the invite and the gift settings, including their open-option bits,
	/// and the GAME_ALARM bit. The SDK push settings are then refreshed.
	/// </summary>
	public void OnGameAlarm()
	{
		int value = (Option_GameAlarm.FindChild("Button_On").GetComponent<UIToggle>().value ? 1 : 0);

		SetInviteSend(value);
		SetGiftSend(value);
		
		SetAllAlarmState((int)LocalAlarmData.GAME_ALARM, value.Equals(1));

		NMSDKPlugin.instance.SetUseNoticeGameNightPushNotification();
	}
	
	void SetInviteSend(int value)
	{
		RecvGlobalValue.g_iOptionInviteRecvNoti = value;
		
		if (RecvGlobalValue.g_iOptionInviteRecvNoti == 1)
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType((int)OpenOptionSetType.FriendInvite);
		}
		else
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.FriendInvite);
		}
	}

	void SetGiftSend(int value)
	{
		RecvGlobalValue.g_iOptionGiftSend = value;		

		if (RecvGlobalValue.g_iOptionGiftSend == 1)
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType((int)OpenOptionSetType.GiftSend);
		}
		else
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.GiftSend);
		}
	}

	/// <summary>
	/// The popup reports g_iOptionPushReceiveBlack as it stands after SetAllAlram, not the master
	/// toggle itself. It is skipped on the first call, which clears m_bIsAutoAllAlarmActive.
	/// </summary>
	public void OnAllAlarm()
	{
		bool isActive = (Option_AllAlarm.FindChild("Button_On").GetComponent<UIToggle>().value ? true : false).Equals(true);

		//전체 알림 설정시
		if (isActive)
		{
			//전체 알림의 하위에 있는 토글 상태 정보 활성화
			SetAllAlram(true);

			//ToggleButton Enable/Disable
			AllAlramUIEnable(true);
		}
		//전체 알림을 off했을 때
		else
		{
			//전체 알림에 하위에 있는 토글 상태 정보 비활성화
			SetAllAlram(false);

			//ToggleButton Disable
			AllAlramUIEnable(false);
		}
		
		//항목설정시 팝업 안뜨는 현상 처리.
		if(false == m_bIsAutoAllAlarmActive)
			ShowPushSettingPopup(RecvGlobalValue.g_iOptionPushReceiveBlack.Equals(1));
		
		//최초게임 실행후 설정 타입 로컬값을 확인할때 팝업 없는 처리하기 위한 코딩
		if (m_bIsAutoAllAlarmActive)
		{
			m_bIsAutoAllAlarmActive = false;
		}
	}
	
	/// <summary>
	/// The game, stage-end and notice buttons follow the master switch. Night push is enabled only
	/// when the master is on and the NOTICE bit is set; for example, a mask of 1 (All only) keeps
	/// night push disabled.
	/// </summary>
	void AllAlramUIEnable(bool isActive)
	{
		SetButtonEnable(Option_GameAlarm.GetComponentsInChildren<UIButton>(), isActive);
		SetButtonEnable(Option_StageEnd.GetComponentsInChildren<UIButton>(), isActive);
		SetButtonEnable(Option_Notice.GetComponentsInChildren<UIButton>(), isActive);
		
		bool bIsNightActive = isActive && GetAllAlarmState((int)LocalAlarmData.NOTICE);
		SetButtonEnable(Option_NightPush.GetComponentsInChildren<UIButton>(), bIsNightActive);
	}
	
	/// <summary>
	/// Every button needs a Sprite_Check child and a UIToggle. Only the checked button's check
	/// sprite is recolored, using the button's default or disabled color.
	/// </summary>
	void SetButtonEnable(UIButton[] arrButton, bool isEnable)
	{
		for (int i = 0; i < arrButton.Length; i++)
		{
			UISprite Sprite = arrButton[i].transform.FindChild("Sprite_Check").GetComponent<UISprite>();

			arrButton[i].isEnabled = isEnable;

			if (arrButton[i].GetComponent<UIToggle>().value)
			{
			if (isEnable)
			{
				Sprite.color = arrButton[i].defaultColor;
			}
			else
			{
				Sprite.color = arrButton[i].disabledColor;
			}
			}
		}
	}
	
	/// <summary>
	/// The All bit is written first. The child bits are then copied from the current globals (NOTICE
	/// from its toggle) before the EnableSetting calls below rewrite those globals.
	/// </summary>
	void SetAllAlram(bool isActive)
	{
		SetAllAlarmState((int)LocalAlarmData.All, isActive);
		SetAllAlarmState((int)LocalAlarmData.GAME_ALARM, RecvGlobalValue.g_iOptionInviteRecvNoti.Equals(1));
		SetAllAlarmState((int)LocalAlarmData.STAGE_END, RecvGlobalValue.g_iOptionStageEnd.Equals(1));
		SetAllAlarmState((int)LocalAlarmData.NOTICE, Option_Notice.FindChild("Button_On").GetComponent<UIToggle>().value);
		SetAllAlarmState((int)LocalAlarmData.NIGHT_PUSH, RecvGlobalValue.g_iOptionNightPush.Equals(1));

		// Because the bits were copied before these calls, turning the master off keeps each child
		// choice in AllAlarmValue while the EnableSetting calls zero the globals. Start_Noti then
		// shows those remembered bits the next time the panel opens.
		GameAlarmEnableSetting(isActive);

		StageEndEnableSetting(isActive);

		NoticeEnableSetting(isActive);
		
		bool bIsNightNoticeActive = isActive && GetAllAlarmState((int)LocalAlarmData.NOTICE);
		NightNoticeEnableSetting(bIsNightNoticeActive);
	}

	/// <summary>
	/// With the master off, the push global is forced to 0. In both cases the SDK push settings are
	/// refreshed afterwards.
	/// </summary>
	void NoticeEnableSetting(bool bIsAllAlarmAcitive)
	{
		if (bIsAllAlarmAcitive)
		{
			//지역 푸시 알림 온오프 설정값 갱신.
			if (Option_Notice.FindChild("Button_On").GetComponent<UIToggle>().value)
			{
				RecvGlobalValue.g_iOptionPushReceiveBlack = 1;
			}
			else if (!Option_Notice.FindChild("Button_Off").GetComponent<UIToggle>().value)
			{
				RecvGlobalValue.g_iOptionPushReceiveBlack = 0;
			}
		}
		else
		{
			//지역 푸시 알림 온오프 초기화.
			RecvGlobalValue.g_iOptionPushReceiveBlack = 0;
		}
		
		NMSDKPlugin.instance.SetUseNoticeGameNightPushNotification();
	}
	
	/// <summary>
	/// Receives master-on AND the NOTICE bit from its callers. When that is false, the night-push
	/// global is forced to 0, and the SDK is refreshed afterwards.
	/// </summary>
	void NightNoticeEnableSetting(bool bIsAllAlarmAcitive)
	{
		if (bIsAllAlarmAcitive)
		{
			//야간 푸시 알림 온오프 설정값 갱신.
			if (Option_NightPush.FindChild("Button_On").GetComponent<UIToggle>().value)
			{
				RecvGlobalValue.g_iOptionNightPush = 1;
			}
			else if (!Option_NightPush.FindChild("Button_Off").GetComponent<UIToggle>().value)
			{
				RecvGlobalValue.g_iOptionNightPush = 0;
			}
		}
		else
		{
			//야간 푸시 알림 온오프 초기화.
			RecvGlobalValue.g_iOptionNightPush = 0;
		}
		
		NMSDKPlugin.instance.SetUseNoticeGameNightPushNotification();
	}
	
	/// <summary>
	/// Unlike the notice helpers, this one does not refresh SDK push settings.
	/// </summary>
	void StageEndEnableSetting(bool bIsAllAlarmAcitive)
	{
		if(bIsAllAlarmAcitive)
		{
			//던전 알림 의 온오프 설정값 갱신.	
			if (Option_StageEnd.FindChild("Button_On").GetComponent<UIToggle>().value)
			{
				RecvGlobalValue.g_iOptionStageEnd = 1;
			}
			else if(Option_StageEnd.FindChild("Button_Off").GetComponent<UIToggle>().value)
			{
				RecvGlobalValue.g_iOptionStageEnd = 0;
			}
		}else
		{
			//던전 알림 온오프 초기화.
			RecvGlobalValue.g_iOptionStageEnd = 0;
		}
	}

	/// <summary>
	/// Writes one value into both the invite and the gift globals, and sets or clears both matching
	/// open-option bits. A master-off call always writes 0.
	/// </summary>
	void GameAlarmEnableSetting(bool bIsAllAlarmAcitive)
	{
		int value = 0;

		if (bIsAllAlarmAcitive)
		{
			//게임알림 온오프 설정값 갱신
			if (Option_GameAlarm.FindChild("Button_On").GetComponent<UIToggle>().value)
			{
				value = 1;
			}
			else if (Option_GameAlarm.FindChild("Button_Off").GetComponent<UIToggle>().value)
			{
				value = 0;
			}
		}
		else
		{
			//게임알림 온오프 초기화.
			value = 0;
		}

		RecvGlobalValue.g_iOptionInviteRecvNoti = value;
		RecvGlobalValue.g_iOptionGiftSend = value;

		if (value.Equals(1))
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType((int)OpenOptionSetType.FriendInvite);
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType((int)OpenOptionSetType.GiftSend);
		}
		else
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.FriendInvite);
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.GiftSend);
		}
	}

	//----------------------- key, value를 로컬에 저장
	void SetLocalOptionData(string key, object value)
	{
		string localkey = NMSDKPlugin.instance.GetPID() + key;

		PlayerPrefs.SetString(localkey, value.ToString());
	}
	
	/// <summary>
	/// Uses the same PID-prefixed key as SetLocalOptionData and returns string.Empty when nothing
	/// has been stored.
	/// </summary>
	string GetLocalOptionData(string key)
	{
		string localkey = NMSDKPlugin.instance.GetPID() + key;

		if (PlayerPrefs.HasKey(localkey))
		{
			string localValue = PlayerPrefs.GetString(localkey);

			return localValue;
		}
		else
		{
			return string.Empty;
		}
	}
	//--------------------

	void SetAllAlarmState(int type, bool isTrue)
	{
		if (isTrue)
		{
			AllAlarmValue = AllAlarmValue | type;
		}
		else
		{
			AllAlarmValue = AllAlarmValue & ~type;
		}
	}

	/// <summary>
	/// True when any bit of type is set in AllAlarmValue.
	/// </summary>
	bool GetAllAlarmState(int type)
	{
		if ((AllAlarmValue & type) == (int)LocalAlarmData.NONE)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	//전체 알림 옵션 값에 따른 다른 설정 값
	void SetLocalData()
	{
		//전체 알림 설정 temp는 local data값 불러오기
		string tempValue = GetLocalOptionData(AllAlarmKey);

		//tempValue에 값이 있으면 그 값으로 바꿔줌
		if (false == string.IsNullOrEmpty(tempValue))
		{
			AllAlarmValue = int.Parse(tempValue);
		}
	}

	//전체 알림의 값이 꺼져있으면 하위의 Noti옵션 값 비교
	void AllAlarmCheck()
	{
		SetLocalOptionData(AllAlarmKey, AllAlarmValue);

		if (false == GetAllAlarmState((int)LocalAlarmData.All))
		{
			RecvGlobalValue.g_iOptionStageEnd = 0;
			RecvGlobalValue.g_iOptionGiftSend = 0;
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.FriendInvite);
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.GiftSend);
			RecvGlobalValue.g_iOptionInviteRecvNoti = 0;
			RecvGlobalValue.g_iOptionPushReceiveBlack = 0;
			RecvGlobalValue.g_iOptionNightPush = 0;
			NMSDKPlugin.instance.SetUseNoticeGameNightPushNotification();
		}
	}

	/// <summary>
	/// Fills the connect or disconnect message with the local year, month and day, then shows it
	/// through GameUtil.MessageTopView.
	/// </summary>
	void ShowPushSettingPopup(bool isShow)
	{
		System.DateTime nowTime = System.DateTime.Now;
		string localFormat;

		if (isShow)
		{
			localFormat = string.Format(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RECEIVE_CONNECT), nowTime.Year, nowTime.Month, nowTime.Day);
		}
		else
		{
			localFormat = string.Format(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RECEIVE_DISCONNECT), nowTime.Year, nowTime.Month, nowTime.Day);
		}
		GameUtil.MessageTopView(localFormat);
	}
	
	//--------------------------------------------------Kakao Message
	void OnKaKaoMessageDeviceStart()
	{
		if (Option_KakaoMessageDevice == null)
		{
			return;
		}
		
		// The check mark is hidden only when messageBlocked is the string "true".
		if(FenretoLocalUser.Instance.messageBlocked.Length >0 && 
		   FenretoLocalUser.Instance.messageBlocked != null &&
		   FenretoLocalUser.Instance.messageBlocked.Equals("true"))
		{
			Option_KakaoMessageDevice.FindChild("Button_On").FindChild("Sprite_Check").GetComponent<UISprite>().gameObject.SetActive(false);
		}
	}
	
	void OnKaKaoMessageDevice()
	{
		if (Option_KakaoMessageDevice == null)
		{
			return;
		}
		
		if(FenretoLocalUser.Instance.messageBlocked.Length >0 && 
		   FenretoLocalUser.Instance.messageBlocked != null &&
		   FenretoLocalUser.Instance.messageBlocked.Equals("true"))
		{
			
			Option_KakaoMessageDevice.FindChild("Button_On").FindChild("Sprite_Check").GetComponent<UISprite>().enabled = false;
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_KAKAO_MESSAGE_ROCK, eMessageBox.MSG_TYPE_OK);
		}
	}

	/// <summary>
	/// Guest logins cannot enable this option: both toggles are forced to Off and the open-option
	/// bit is cleared. Otherwise the global and the bit follow the On toggle.
	/// </summary>
	public void OnKakaoMessage()
	{
		if (Option_KakaoMessage == null)
		{
			return;
		}

		if(RecvGlobalValue.g_bGuestLogin)
		{
			Option_KakaoMessage.FindChild("Button_On").GetComponent<UIToggle>().value = false;
			Option_KakaoMessage.FindChild("Button_Off").GetComponent<UIToggle>().value = true;
			
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.KakaoMessage);
			return ;
		}

		RecvGlobalValue.g_iOptionKakaoMessage = (Option_KakaoMessage.FindChild("Button_On").GetComponent<UIToggle>().value ? 1 : 0);

		if (RecvGlobalValue.g_iOptionKakaoMessage == 1)
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType((int)OpenOptionSetType.KakaoMessage);
		}
		else
		{
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.KakaoMessage);
		}

	}
	//----------------------------------------------------

	//PacketDB---- Option_Change
	void Send_Packet_OptionChange(long flag, long value, OptionNextFunc func)
	{
		if (GlobalVersionDefine.g_bIsNetwork)
		{
			DataLoadingIcon.ShowLoadingIcon(true, -100);

			// 데이터 만들기

			string packetName = "Packet_OptionChange";
			JSONObject keyValue = new JSONObject();
			keyValue.Add("USERKEY", RecvGlobalValue.g_iUserID);
			keyValue.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			keyValue.Add("SESSION", RecvGlobalValue.g_iSessionID);
			keyValue.Add("TYPE", flag);
			keyValue.Add("VALUE", value);
			string data = keyValue.ToString();

			WebPacketModule.kInst.SendPacket(packetName, data, Recv_Packet_OptionChange, null, false, true);

			op_nextfunc = func;
		}
	}

	//PacketDB---- Option_Change
	void Recv_Packet_OptionChange(string packet)
	{
		Debug.Log(packet);
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		JSONObject keyValue = JSONObject.Parse(packet);

		if (keyValue != null)
		{
			if ((int)keyValue.GetNumber("result") == 1)
			{
				if (op_nextfunc != null)
					op_nextfunc();

				op_nextfunc = null;
			}
			else if ((int)keyValue.GetNumber("result") == -1)
			{
				GameFramework.Instance.ExceptionCall();
			}
			else if ((int)keyValue.GetNumber("result") == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
	}
	//Packet End---------------

	void GotoLoadingScene()
	{
		GameFramework.Instance.GotoScene("SceneLoading", false, false);
	}

	/// <summary>
	/// Stops the background music, when a SoundManager exists, before loading the logo scene.
	/// </summary>
	void GotoLogoScene()
	{
		if(null != SoundManager.kInst)
		{
			SoundManager.kInst.StopBGM();
		}
		
		GameFramework.Instance.GotoScene("SceneLogo", false, false);
	}

	void GameQuit()
	{
		Debug.Log("게임종료");

		Application.Quit();
	}

	//---- 시스템사운드 조절 ----
	public void OnPressBGMAdd()
	{
		StartCoroutine("ProcessBGM", m_fSoundOptionAddValue);
	}

	public void OnReleaseBGMAdd()
	{
		StopCoroutine("ProcessBGM");
	}

	public void OnPressBGMRemove()
	{
		StartCoroutine("ProcessBGM", -m_fSoundOptionAddValue);
	}

	public void OnReleaseBGMRemove()
	{
		StopCoroutine("ProcessBGM");
	}

	/// <summary>
	/// Steps the slider once per frame and clamps it to 0..1, stopping at the limit. With a step of
	/// 0.01 from 0.5, the value reaches 1.0 after 50 frames. Each step fires OnBGMChange through
	/// the slider's onChange.
	/// </summary>
	IEnumerator ProcessBGM(float addValue)
	{
		while( (addValue > 0 && Slider_BGM.value < 1.0f) || (addValue < 0 && Slider_BGM.value > 0.0f) )
		{
			Slider_BGM.value = Mathf.Clamp01(Slider_BGM.value + addValue);
			yield return null;
		}
	}

	public void OnPressEffectAdd()
	{
		StartCoroutine("ProcessEffect", m_fSoundOptionAddValue);
	}
	
	public void OnReleaseEffectAdd()
	{
		StopCoroutine("ProcessEffect");
	}
	
	public void OnPressEffectRemove()
	{
		StartCoroutine("ProcessEffect", -m_fSoundOptionAddValue);
	}
	
	public void OnReleaseEffectRemove()
	{
		StopCoroutine("ProcessEffect");
	}
	
	/// <summary>
	/// Same stepping as ProcessBGM, applied to the effect slider, which feeds
	/// SoundManager.SetUIVolume.
	/// </summary>
	IEnumerator ProcessEffect(float addValue)
	{
		while( (addValue > 0 && Slider_Effect.value < 1.0f) || (addValue < 0 && Slider_Effect.value > 0.0f) )
		{
			Slider_Effect.value = Mathf.Clamp01(Slider_Effect.value + addValue);
			yield return null;
		}
	}

	public void OnPressENVAdd()
	{
		StartCoroutine("ProcessENV", m_fSoundOptionAddValue);
	}
	
	public void OnReleaseENVAdd()
	{
		StopCoroutine("ProcessENV");
	}
	
	public void OnPressENVRemove()
	{
		StartCoroutine("ProcessENV", -m_fSoundOptionAddValue);
	}
	
	public void OnReleaseENVRemove()
	{
		StopCoroutine("ProcessENV");
	}
	
	/// <summary>
	/// Same stepping as ProcessBGM, applied to the environment slider.
	/// </summary>
	IEnumerator ProcessENV(float addValue)
	{
		while( (addValue > 0 && Slider_ENV.value < 1.0f) || (addValue < 0 && Slider_ENV.value > 0.0f) )
		{
			Slider_ENV.value = Mathf.Clamp01(Slider_ENV.value + addValue);
			yield return null;
		}
	}
	//---- 끝 ----

	public void OnClickCoupon()
	{
		NMUiView.ShowCouponView(OnShowCouponViewCallBack);
	}
	
	/// <summary>
	/// Only the REWARDED state triggers GameFramework's coupon callback; every other state is
	/// ignored.
	/// </summary>
	void OnShowCouponViewCallBack(NMUiViewState viewState)
	{		
		if (viewState == NMUiViewState.REWARDED)
		{
			GameFramework.Instance.CallbackCoupon();
		}
	}
	
	void OnButtonAttend()
	{
		TopMenuPanel.instance.ShowAttendCheck();
	}
	
	/************************************************************
		1:1 고객센터
	*************************************************************/
	public void OnClickCS()
	{
		NMSDKPlugin.instance.ShowCustomerSupportView();
	}
	
	/************************************************************
		초보운전 가이드
	*************************************************************/
	public void OnClickGuid()
	{
		NMSDKPlugin.instance.ShowBeginnerGuideView();
	}
	
	/************************************************************
		게임약관
	*************************************************************/
	public void OnClickGamePolicy()
	{
		NMSDKPlugin.instance.ShowGamePolicyView();
	}

	/************************************************************
		개인정보약관
	*************************************************************/
	public void OnClickPrivacyPolicy()
	{
		NMSDKPlugin.instance.ShowPrivacyPolicy();
	}
	
	/************************************************************
		세션 초기화
	*************************************************************/
	public void OnClickReset()
	{
		NMSDKPlugin.instance.ResetSession();
	}

    /************************************************************
        페이스북 연동
    *************************************************************/
    public void OnFaceBookConnect()
    {
		if (tutorial_guide != null)
		{
			//FaceBook, 계정 전환
			tutorial_guide.NextTutorial();
		}

		NMSDKPlugin.instance.ConnectionFaceBook(false);
		ChannelingNextFunc();
	}
    
    /************************************************************
        애플게임센터 연동
    *************************************************************/
    public void OnAppleGameCenterConnect()
    {
        NMSDKPlugin.instance.ConnectionAppleGameCenter(false);
		ChannelingNextFunc();
    }

	/************************************************************
		구글 연동
	*************************************************************/
	public void OnGoogleConnect()
	{
		NMSDKPlugin.instance.ConnectionGooglePlus(false);
		ChannelingNextFunc();
	}

	/************************************************************
		에브리네트워크 연동
	*************************************************************/
	public void OnEveryFenretoConnect()
	{
		NMSDKPlugin.instance.ConnectionEveryFenreto(false);
		ChannelingNextFunc();
	}


	/// <summary>
	/// FaceBookConnect Button Change 
	/// </summary>
	public void setFaceBookButton()
	{
		GameFramework.Instance.SDK_Warring("Option SetFaceBookBtn", true);

		if (Account_FaceBook_Button != null)
		{
			#region e
			string cid = NMSDKPlugin.instance.GetCID(NMChannel.Facebook);
			if (cid == null)
			{
				Account_FaceBook_Button.normalSprite = "btn_facebook_Disabled";
				Account_FaceBook_Connect_Label.text = StringManager.GetUIString(eUIString.UISTRING_OPTION_FACEBOOK_LOGIN);
			}
			else
			{
				Account_FaceBook_Button.normalSprite = "btn_facebook";
				Account_FaceBook_Connect_Label.text = StringManager.GetUIString(eUIString.UISTRING_NOT_CONNECT);
			}
			GameFramework.Instance.SDK_Warring("Option CID = " + ( cid == null ? "null" : cid ) + " : " + Account_FaceBook_Connect_Label.text, true);
			#endregion
		}

	}

	/// <summary>
	/// Sets visibility first. Sprite and caption are set only when the button is shown, using the
	/// same null-CID rule as setFaceBookButton.
	/// </summary>
	private void ShowGooglePlus_Button(bool isShow)
	{

		Account_GooglePlus_Button.gameObject.SetActive(isShow);
		Account_GooglePlus_Connect_Label.gameObject.SetActive(isShow);
		
		#region d
		if (isShow)
		{
			string cid = NMSDKPlugin.instance.GetCID(NMChannel.GooglePlus);
			if (cid == null)
			{
				Account_GooglePlus_Button.normalSprite = "btn_google_Disabled";
				Account_GooglePlus_Connect_Label.text = StringManager.GetUIString(eUIString.UISTRING_OPTION_GOOGLE_LOGIN);
			}
			else
			{
				Account_GooglePlus_Button.normalSprite = "btn_google";
				Account_GooglePlus_Connect_Label.text = StringManager.GetUIString(eUIString.UISTRING_NOT_CONNECT);
			}
			GameFramework.Instance.SDK_Warring("Option CID = " + ( cid == null ? "null" : cid ) + " : " + Account_GooglePlus_Connect_Label.text, true);
		}
		#endregion
	}
	
	/// <summary>
	/// Like ShowGooglePlus_Button, but the caption color is also set: white when the CID is null,
	/// black otherwise.
	/// </summary>
	private void ShowAppleGameCenter_Button(bool isShow)
	{
		Account_AppleGameCenter_Button.gameObject.SetActive(isShow);
		Account_AppleGameCenter_Label.gameObject.SetActive(isShow);
		
		#region d
		if (isShow)
		{
			string cid = NMSDKPlugin.instance.GetCID(NMChannel.AppleGameCenter);
			if (cid == null)
			{
				Account_AppleGameCenter_Button.normalSprite = "btn_gcen_Disabled";
				Account_AppleGameCenter_Label.text = StringManager.GetUIString(eUIString.UISTRING_OPTION_APPLEGAMECENTER_LOGIN);
				Account_AppleGameCenter_Label.color = Color.white;
			}
			else
			{
				Account_AppleGameCenter_Button.normalSprite = "btn_gcen";
				Account_AppleGameCenter_Label.text = StringManager.GetUIString(eUIString.UISTRING_NOT_CONNECT);
				Account_AppleGameCenter_Label.color = Color.black;
			}
			GameFramework.Instance.SDK_Warring("Option CID = " + ( cid == null ? "null" : cid ) + " : " + Account_AppleGameCenter_Label.text, true);
		}
		#endregion
	}

    //게임 정보 탭에 쿠폰/비공개 구별해서 알맞는 버튼 show
    void SetGroupinfo()
    {
        bool ViewCoupon = LocalVersion.g_bCouponView;
		
		Transform privacyPolicyObj = transform.FindChild("Body/Group_Info/Group_Button/Button_PrivacyPolicy");
		if (region == CDNcountry.KOREA)
		{
			privacyPolicyObj.gameObject.SetActive(false);
		}
		else
		{
			privacyPolicyObj.gameObject.SetActive(true);
		}
		
        if (ViewCoupon)
        {
            Transform CouponDI = transform.FindChild("Body/Group_Info/Group_CouponView");
            if (CouponDI != null)
                CouponDI.gameObject.SetActive(true);
        }
        else
        {
            Transform CouponNotDI = transform.FindChild("Body/Group_Info/Group_CouponNotView");
            if (CouponNotDI != null)
                CouponNotDI.gameObject.SetActive(true);
        }
    }

    // 구글, 애플개임센터 버튼 보여주는 함수
    public void setAccountButton()
    {
		GameFramework.Instance.SDK_Warring("Option setGoogleButton", true);

		if (Account_AppleGameCenter_Button != null && Account_GooglePlus_Button != null)
		{
			ShowGooglePlus_Button(true);
			ShowAppleGameCenter_Button(false);
		}
	}
	
	/// <summary>
	/// EveryFenretoConnect Button Change 
	/// </summary>
	public void setEveryFenretoButton()
	{
		GameFramework.Instance.SDK_Warring("Option settEveryFenretoButton", true);
		
		if (Account_EveryFenreto_Button != null)
		{
			string cid = NMSDKPlugin.instance.GetCID(NMChannel.EveryFenreto);
			if (cid == null)
			{
				Account_EveryFenreto_Button.normalSprite = "btn_ema_Disabled";
				Account_EveryFenreto_Connect_Label.text = StringManager.GetUIString(eUIString.UISTRING_OPTION_EVERY_FENRETO_LOGIN);
			}
			else
			{
				Account_EveryFenreto_Button.normalSprite = "btn_ema";
				Account_EveryFenreto_Connect_Label.text = StringManager.GetUIString(eUIString.UISTRING_NOT_CONNECT);
			}
			GameFramework.Instance.SDK_Warring("Option CID = " + (cid == null ? "null" : cid) + " : " + Account_EveryFenreto_Connect_Label.text, true);
		}
		
	}

	//계정 연결 튜토리얼 완료 체크 여부 
	void ChannelingNextFunc()
	{
		if (!LocalDataUtil.TutorialStart(TutorialType.ChannelingIngame_1))
		{
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ChannelingIngame_1);
		}

		if (!LocalDataUtil.TutorialStart(TutorialType.ChannelingMain_1))
		{
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ChannelingMain_1);
		}

	}

	/// <summary>
	/// 자동 풀림 
	/// </summary>
	public void OnClickAutoOff()
	{
		RecvGlobalValue.g_iOptionAutoOff = ((Option_AutoOff.FindChild("Button_On").GetComponent<UIToggle>().value) ? 1 : 0);
		
		if (RecvGlobalValue.g_iOptionAutoOff == 1)
		{
			Screen.sleepTimeout = (int)ServiceManager.g_iSceenTimeOut;
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionType((int)OpenOptionSetType.AutoOff);
		}
		else
		{
			Screen.sleepTimeout = -1;
			RecvGlobalValue.g_iOptionOpenOption = LocalDataUtil.SetOpenOptionTypeInit((int)OpenOptionSetType.AutoOff);
		}
	}
	
	/// <summary>
	/// 던전알림 
	/// </summary>
	public void OnClickStateEnd()
	{
		RecvGlobalValue.g_iOptionStageEnd = ((Option_StageEnd.FindChild("Button_On").GetComponent<UIToggle>().value) ? 1 : 0);
		SetAllAlarmState((int)LocalAlarmData.STAGE_END, RecvGlobalValue.g_iOptionStageEnd.Equals(1));
	}

	/// <summary>
	/// PushReceiveBlack
	/// </summary>
	public void OnPushReceiveBlack()
	{
		int value = ((Option_Notice.FindChild("Button_On").GetComponent<UIToggle>().value) ? 1 : 0);
		RecvGlobalValue.g_iOptionPushReceiveBlack = value;		
		
		NMSDKPlugin.instance.SetUseNoticeGameNightPushNotification();
		
		//항목설정시 팝업 안뜨는 현상 처리.
		if(false == m_bIsAutoNoticeActive)
			ShowPushSettingPopup(RecvGlobalValue.g_iOptionPushReceiveBlack.Equals(1));
		
		//최초게임 실행후 설정 타입 로컬값을 확인할때 팝업 없는 처리하기 위한 코딩
		if (m_bIsAutoNoticeActive)
		{
			m_bIsAutoNoticeActive = false;
		}
		
		SetAllAlarmState((int)LocalAlarmData.NOTICE, RecvGlobalValue.g_iOptionPushReceiveBlack.Equals(1));
		
		bool bIsActive = value.Equals(1);
		
		if(bIsActive)
			bIsActive = GetAllAlarmState((int)LocalAlarmData.NOTICE);
		
		NightNoticeEnableSetting(bIsActive);
		SetButtonEnable(Option_NightPush.GetComponentsInChildren<UIButton>(), bIsActive);
	}
	
	/// <summary>
	/// OnNightPush
	/// </summary>
	public void OnNightPush()
	{
		int value = ((Option_NightPush.FindChild("Button_On").GetComponent<UIToggle>().value) ? 1 : 0);
		RecvGlobalValue.g_iOptionNightPush = value;

		NMSDKPlugin.instance.SetUseNoticeGameNightPushNotification();
		
		//항목설정시 팝업 안뜨는 현상 처리.
		if(false == m_bIsAutoNightActive)
			ShowPushSettingPopup(RecvGlobalValue.g_iOptionNightPush.Equals(1));
		
		//최초게임 실행후 설정 타입 로컬값을 확인할때 팝업 없는 처리하기 위한 코딩
		if (m_bIsAutoNightActive)
		{
			m_bIsAutoNightActive = false;
		}
		
		SetAllAlarmState((int)LocalAlarmData.NIGHT_PUSH, RecvGlobalValue.g_iOptionNightPush.Equals(1));
	}

	/// <summary>
	/// GameInfo  인트로로 다시 보기 버튼
	/// </summary>
	void OnButtonIntro()
	{
		GameFramework.Instance.GotoIntroDungeon();
	}
	
	/// <summary>
	/// Acts only when a toggle turns on. Its GameObject name is parsed as a Language member, and
	/// Enum.Parse throws for a name that is not a member.
	/// </summary>
	public void OnButtonSelectLanguage(UIToggle obj)
	{
		if (obj.value)
		{
			selectLanguage = (Language)(int)System.Enum.Parse(typeof(Language),obj.name);
		}
	}

	/// <summary>
	/// Restarts only after a confirmation and only when the choice differs from the language the
	/// panel opened with; otherwise the panel just closes.
	/// </summary>
	void OnButtonConfirmLanguage()
	{
		if(oldSelectLanguage != selectLanguage)
		{				
			DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_SELECT_LANGUAGE), 
				eMessageBox.MSG_TYPE_YES_NO, GotoFirstScene);				
		}
		else
		{
			OnExitButton();
		}
	}

	/// <summary>
	/// The language is stored under the PID-prefixed key. Off device, it is also stored under the
	/// plain key. The panel then closes and the first scene reloads.
	/// </summary>
	void GotoFirstScene()
	{
		GlobalVersionDefine.g_eSelectLanguage = selectLanguage;

		PlayerPrefs.SetString(NMSDKPlugin.instance.GetPID() + "UserLanguage", GlobalVersionDefine.g_eSelectLanguage.ToString());
		if (!GameUtil.IsDevice())
		{
			PlayerPrefs.SetString("UserLanguage", GlobalVersionDefine.g_eSelectLanguage.ToString());
		}

        OnExitButton();
		GameFramework.Instance.GotoFirstScene();
	}

	/// <summary>
	/// Localizes every caption once from Awake. The shared on/off/high/middle/low captions are
	/// applied to every transform under Body whose name contains the button name.
	/// </summary>
	void SetLabelString()
	{
		UILabel Label_Title = GameUtil.FindChildRecursiveType<UILabel>(transform,"Background/Label_Title");
		GameUtil.SetLabelText(Label_Title, StringManager.GetUIString(eUIString.UISTRING_OPTION_TITLE));

		UILabel Label_Close = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Close/Label_Close");
		GameUtil.SetLabelText(Label_Close, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		//탭버튼
		SetMultiLabel("Title/Tab_Game", eUIString.UISTRING_OPTION_TAB_GAME);
		SetMultiLabel("Title/Tab_Sound", eUIString.UISTRING_OPTION_TAB_SYSTEM);
        SetMultiLabel("Title/Tab_Notice", eUIString.UISTRING_OPTION_TAB_ALARM);
        SetMultiLabel("Title/Tab_AcountInfo", eUIString.UISTRING_OPTION_TAB_ACCOUNT);
        SetMultiLabel("Title/Tab_Info", eUIString.UISTRING_OPTION_TAB_GAMEINFO);
        SetMultiLabel("Title/Tab_Language", eUIString.UISTRING_OPTION_TAB_LANGUAGE);
		
		//공유 버튼
		SetConditionedMultiLabel("Body", "Button_Off", eUIString.UISTRING_OPTION_OFF);
		SetConditionedMultiLabel("Body", "Button_On", eUIString.UISTRING_OPTION_ON);
		SetConditionedMultiLabel("Body", "Button_High", eUIString.UISTRING_OPTION_HIGH);
		SetConditionedMultiLabel("Body", "Button_Middle", eUIString.UISTRING_OPTION_MIDDLE);
		SetConditionedMultiLabel("Body", "Button_Low", eUIString.UISTRING_OPTION_LOW);

		Transform group_Game = GameUtil.FindChildRecursive(transform, "Group_Game");
		if(null != group_Game)
		{
			UILabel Option_SkillCutIn_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_SkillCutIn/Label_Type");
			GameUtil.SetLabelText(Option_SkillCutIn_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_SKILLCAMERA));

			UILabel Option_Shadow_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_Shadow/Label_Type");
			GameUtil.SetLabelText(Option_Shadow_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_SHADOW));

			UILabel Option_Frame_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_Frame/Label_Type");
			GameUtil.SetLabelText(Option_Frame_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_FRAME));

			UILabel Option_AutoOff_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_AutoOff/Label_Type");
			GameUtil.SetLabelText(Option_AutoOff_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_ALARM_DISPLAY_OFF));

			UILabel Option_HUD_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Label_Type");
			GameUtil.SetLabelText(Option_HUD_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_BATTLEMESSAGE));

			UILabel Option_HUD_Label_Background = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_0/Background/Label");
			GameUtil.SetLabelText(Option_HUD_Label_Background, StringManager.GetUIString(eUIString.UISTRING_OPTION_NO_BATTLE_MESSAGE));

			UILabel Option_HUD_Label_On = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_0/Sprite_Check/Label");
			GameUtil.SetLabelText(Option_HUD_Label_On, StringManager.GetUIString(eUIString.UISTRING_OPTION_NO_BATTLE_MESSAGE));

			UILabel Option_HUD_Label_2_Background = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_2/Background/Label");
			// The HUD line captions are the digit followed by the localized UISTRING_OPTION_LINE
			// text, set on both the background and the check-mark labels.
			GameUtil.SetLabelText(Option_HUD_Label_2_Background, "2" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_2_On = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_2/Sprite_Check/Label");
			GameUtil.SetLabelText(Option_HUD_Label_2_On, "2" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_3_Background = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_3/Background/Label");
			GameUtil.SetLabelText(Option_HUD_Label_3_Background, "3" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_3_On = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_3/Sprite_Check/Label");
			GameUtil.SetLabelText(Option_HUD_Label_3_On, "3" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_4_Background = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_4/Background/Label");
			GameUtil.SetLabelText(Option_HUD_Label_4_Background, "4" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_4_On = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_4/Sprite_Check/Label");
			GameUtil.SetLabelText(Option_HUD_Label_4_On, "4" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_5_Background = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_5/Background/Label");
			GameUtil.SetLabelText(Option_HUD_Label_5_Background, "5" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));

			UILabel Option_HUD_Label_5_On = GameUtil.FindChildRecursiveType<UILabel>(group_Game, "Option_HUD/Button_Line_5/Sprite_Check/Label");
			GameUtil.SetLabelText(Option_HUD_Label_5_On, "5" + StringManager.GetUIString(eUIString.UISTRING_OPTION_LINE));
		
		}
		//서브 탭
		Transform group_Sound = GameUtil.FindChildRecursive(transform, "Group_Sound");
		if(null != group_Sound)
		{
			//사운드
			//System
			UILabel Label_BGM = GameUtil.FindChildRecursiveType<UILabel>(group_Sound, "BGM/Caption");
			GameUtil.SetLabelText(Label_BGM, StringManager.GetUIString(eUIString.UISTRING_OPTION_SYSTEM_BGM));
			UILabel Label_Effect = GameUtil.FindChildRecursiveType<UILabel>(group_Sound, "Effect/Caption");
			GameUtil.SetLabelText(Label_Effect, StringManager.GetUIString(eUIString.UISTRING_OPTION_SYSTEM_EFFECT));
			UILabel Label_ENV = GameUtil.FindChildRecursiveType<UILabel>(group_Sound, "ENV/Caption");
			GameUtil.SetLabelText(Label_ENV, StringManager.GetUIString(eUIString.UISTRING_OPTION_SYSTEM_ENV));
		}
		//Noti
		Transform group_Noti = GameUtil.FindChildRecursive(transform, "Group_Notice");
		if(null != group_Noti)
		{

			//Noti
			UILabel Option_AllAlarm_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Noti, "Option_AllAlarm/Label_Type");
			GameUtil.SetLabelText(Option_AllAlarm_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_ALARM_INVITE));

			UILabel Option_GameAlarm_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Noti, "Option_GameAlarm/Label_Type");
			GameUtil.SetLabelText(Option_GameAlarm_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_ALARM_GIFT));

			UILabel Option_StageEnd_Label = GameUtil.FindChildRecursiveType<UILabel>(group_Noti, "Option_StageEnd/Label_Type");
			GameUtil.SetLabelText(Option_StageEnd_Label, StringManager.GetUIString(eUIString.UISTRING_OPTION_ALARM_DUNGEON_CLOSE));

			// These UILabel locals reuse the names of the Option_Notice and Option_NightPush
			// fields; inside this block they hide the fields, which keep their Transform values.
			UILabel Option_Notice = GameUtil.FindChildRecursiveType<UILabel>(group_Noti, "Option_Notice/Label_Type");
			GameUtil.SetLabelText(Option_Notice, StringManager.GetUIString(eUIString.UISTRING_OPTION_ALARM_PUSH));

			UILabel Option_NightPush = GameUtil.FindChildRecursiveType<UILabel>(group_Noti, "Option_NightPush/Label_Type");
			GameUtil.SetLabelText(Option_NightPush, StringManager.GetUIString(eUIString.UISTRING_OPTION_TAB_NIGHTALARM));

		}
		//Game_Info
		Transform group_Info = GameUtil.FindChildRecursive(transform, "Group_Info");
		if(null != group_Info)
		{
			//Info
			UILabel Group_KakaoID = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_KakaoID/Label_Title");
			GameUtil.SetLabelText(Group_KakaoID, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_KAKAO_NUMBER));
			UILabel Button_Guide = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_Button/Button_Guide/Label");
			GameUtil.SetLabelText(Button_Guide, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_GUIDE));
			UILabel Button_CS = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_Button/Button_CS/Label");
			GameUtil.SetLabelText(Button_CS, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_CS));
			UILabel Button_GamePolicy = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_Button/Button_GamePolicy/Label");
			if (region == CDNcountry.KOREA)
				GameUtil.SetLabelText(Button_GamePolicy, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_POLICY));
			else
				GameUtil.SetLabelText(Button_GamePolicy, StringManager.GetUIString(eUIString.UISTRING_SET_GAME_INFO_AGREEMENT));

			UILabel Button_privacyPolicy = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_Button/Button_PrivacyPolicy/Label");
			GameUtil.SetLabelText(Button_privacyPolicy, StringManager.GetUIString(eUIString.UISTRING_SET_GAME_INFO_POLICY));

			UILabel Button_Intro = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_Button/Button_Intro/Label");
			GameUtil.SetLabelText(Button_Intro, StringManager.GetUIString(eUIString.UISTRING_OPTION_INTRO_PLAY));

			UILabel Button_Attend = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_Button/Button_Attend/Label");
			GameUtil.SetLabelText(Button_Attend, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_ATTEND));

			UILabel Label_Inquire = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_InquireGuide/Label_Inquire");
			GameUtil.SetLabelText(Label_Inquire, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_INQUIRE_GUIDE));

			UILabel _Label_UniqueNumber = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponView/Group_UniqueNumber/Label_UniqueNumber");
			GameUtil.SetLabelText(_Label_UniqueNumber, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_UNIQUE_NUMBER));

			UILabel  Button_GameOut = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponView/Button_GameOut/Label");
			GameUtil.SetLabelText(Button_GameOut, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_GAMEBREAK));

			UILabel  Button_Coupon = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponView/Button_Coupon/Label");
			GameUtil.SetLabelText(Button_Coupon, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_COUPON));

			UILabel  _Label_UniqueNumber2 = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponNotView/Group_UniqueNumber/Label_UniqueNumber");
			GameUtil.SetLabelText(_Label_UniqueNumber2, StringManager.GetUIString(eUIString.UISTRING_OPTION_GAME_UNIQUE_NUMBER));

			UILabel Button_GameOut2 = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponNotView/Button_GameOut/Label");
			GameUtil.SetLabelText(Button_GameOut2, StringManager.GetUIString(eUIString.UISTRING_OPTION_INFO_GAMEBREAK));
			//게임정보 UniqueNum
			UILabel _Label_UNumber = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponView/Group_UniqueNumber/Label_UniqueValue");
			// The unique-number value shown in both coupon groups is the SDK PID.
			GameUtil.SetLabelText(_Label_UNumber, NMSDKPlugin.instance.GetPID());

			UILabel _Label_UNumber2 = GameUtil.FindChildRecursiveType<UILabel>(group_Info, "Group_CouponNotView/Group_UniqueNumber/Label_UniqueValue");
			GameUtil.SetLabelText(_Label_UNumber2, NMSDKPlugin.instance.GetPID());

		}
		//Account
		Transform group_Account = GameUtil.FindChildRecursiveType<Transform>(transform, "Body/Group_AcountInfo");
		if(null != group_Account)
		{
			//계정정보
			UILabel Label_Inquire = GameUtil.FindChildRecursiveType<UILabel>(group_Account, "Group_InquireGuide/Label_Inquire");
			GameUtil.SetLabelText(Label_Inquire, StringManager.GetUIString(eUIString.UISTRING_OPTION_ACCOUNT_INQUIRE_GUIDE_FACEBOOK));

			// This local hides the Option_PublicProfileImg field inside this block only.
			UILabel Option_PublicProfileImg = GameUtil.FindChildRecursiveType<UILabel>(group_Account, "Option_PublicProfileImg/Label_Type");
			GameUtil.SetLabelText(Option_PublicProfileImg, StringManager.GetUIString(eUIString.UISTRING_OPTION_SYSTEM_SHOWPROFILEIMG));
		}
		Transform group_Language = GameUtil.FindChildRecursiveType<Transform>(transform, "Body/Group_Language");
		if(null != group_Language)
		{
			//국가명 텍스트
			UILabel Label_Country_Korean = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Korean/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Korean, StringManager.GetUIString(eUIString.UISTRING_KOREAN));

			UILabel Label_Country_English = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/English/Label_Contury");
			GameUtil.SetLabelText(Label_Country_English, StringManager.GetUIString(eUIString.UISTRING_ENGLISH));

			UILabel Label_Country_France = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/French/Label_Contury");
			GameUtil.SetLabelText(Label_Country_France, StringManager.GetUIString(eUIString.UISTRING_FRENCH));

			UILabel Label_Country_German = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/German/Label_Contury");
			GameUtil.SetLabelText(Label_Country_German, StringManager.GetUIString(eUIString.UISTRING_GARMAN));

			UILabel Label_Country_Italian = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Italian/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Italian, StringManager.GetUIString(eUIString.UISTRING_ITAILAN));

			UILabel Label_Country_Spanish = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Spanish/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Spanish, StringManager.GetUIString(eUIString.UISTRING_SPANISH));

			UILabel Label_Country_Japanese = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Japanese/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Japanese, StringManager.GetUIString(eUIString.UISTRING_JAPANESE));

			UILabel Label_Country_Chinese = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Chinese/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Chinese, StringManager.GetUIString(eUIString.UISTRING_CHINESE));

			UILabel Label_Country_Taiwan = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Taiwan/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Taiwan, StringManager.GetUIString(eUIString.UISTRING_TAIWAN));

			UILabel Label_Country_Portuguese = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Portuguese/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Portuguese, StringManager.GetUIString(eUIString.UISTRING_PORTUGUESE));

			UILabel Label_Country_Russian = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Russian/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Russian, StringManager.GetUIString(eUIString.UISTRING_RUSSIAN));

			UILabel Label_Country_Turkish = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Turkish/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Turkish, StringManager.GetUIString(eUIString.UISTRING_TURKISH));

			UILabel Label_Country_Thai = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Thai/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Thai, StringManager.GetUIString(eUIString.UISTRING_THAI));

			UILabel Label_Country_Indonesian = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Toggle_Language/Indonesian/Label_Contury");
			GameUtil.SetLabelText(Label_Country_Indonesian, StringManager.GetUIString(eUIString.UISTRING_INDONESIAN));

			UILabel Label_Confirm = GameUtil.FindChildRecursiveType<UILabel>(group_Language, "Button_OK/Label");
			GameUtil.SetLabelText(Label_Confirm, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		}
		
        // Shows the Facebook CID as the name, or an empty text when there is none.
        if(FacebookName_Label != null)
        {
            if(NMSDKPlugin.instance.GetCID(NMChannel.Facebook) == null)
                FacebookName_Label.text = string.Empty;
            else
                FacebookName_Label.text = NMSDKPlugin.instance.GetCID(NMChannel.Facebook);
        }
	}

	/// <summary>
	/// Looks up path below this panel and applies the localized string to every UILabel under it.
	/// </summary>
	void SetMultiLabel(string path, eUIString type)
	{
		Transform parent = transform.FindChild(path);
		SetMultiLabel(parent, type);
	}

	/// <summary>
	/// Includes inactive labels, so tabs and check-mark states that are hidden now are also
	/// localized.
	/// </summary>
	void SetMultiLabel(Transform parent, eUIString type)
	{
		UILabel[] labels = parent.GetComponentsInChildren<UILabel>(true);

		for (int i = 0; i < labels.Length; i++)
		{
			GameUtil.SetLabelText(labels[i], StringManager.GetUIString(type));
		}

	}

	/// <summary>
	/// Names are matched as substrings. For example, "Button_On" matches any transform whose name
	/// contains it, and each match has all of its labels set.
	/// </summary>
	void SetConditionedMultiLabel(string path, string ConditionString, eUIString type)
	{
		// name으로 검색
		Transform parent = transform.FindChild(path);

		Transform[] Buttons = parent.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < Buttons.Length; i++)
		{
			if (Buttons[i].name.Contains(ConditionString))
			{
				SetMultiLabel(Buttons[i], type);
			}
		}
	}

}
