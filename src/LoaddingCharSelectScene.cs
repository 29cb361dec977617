/*
 * Runs the loading screen shown before character selection. Start compares the patch size with
 * free disk space, then Update moves a PatchStep state machine forward each frame: policy wait,
 * download prompt, scene download, bundle download, decompression, table loading and finish.
 * Coroutines on BundleManager report each finished download through callbacks that set the next
 * step, while Update polls progress to drive the LoadingGauge and a web view. startGame runs
 * beside all this, waits for Finish, then requests the character list or opens character select.
 * Static flags carry first-visit state across reloads of this scene.
 */
using UnityEngine;
using System.Collections;

using Boomlagoon.JSON;


using SevenZip.Compression.LZMA;

/// <summary>
/// Stages held in curPatchStep. Update and the download callbacks move through them roughly in
/// declaration order, and Wait parks the machine while BundleManager's retry flow runs.
/// </summary>
public enum PatchStep
{
	PolicyLoading, 
	PatchConnect, 
	WifiConnect, 
	SceneDownloadStart, 
	SceneDownloading, 
	BundleDownloading, 
	AssetBundleDownloading, 
	Decompressing, 
	TableLoad, 
	TableLoading, 
	Finish, 
    Wait,
}

public class LoadingCharSelectScene : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no instance of this screen
	/// exists.
	/// </summary>
	public static LoadingCharSelectScene kInst = null;
	
	public UILabel touchLabel = null;
    private UISprite textBG = null;
	public GameObject	loadingGaugeObject = null;
	[HideInInspector]
	public LoadingGauge	loadingGauge = null;	
	
	IntroPlayer m_kIntro = null;
	bool m_bSendPacket = false;
	PatchStep   curPatchStep = PatchStep.PolicyLoading;

	/// <summary>
	/// Setting through the property records prevPatchStep, but the code in this class writes
	/// curPatchStep directly, so prevPatchStep changes only on sets made through this property.
	/// </summary>
	public PatchStep CurPatchStep
    { 
        get { return curPatchStep; }
        set 
        {
            prevPatchStep = curPatchStep;
            curPatchStep = value;
        }
    }

    PatchStep   prevPatchStep = PatchStep.PolicyLoading;
    
    public UITexture m_kMainBack = null;
	public UILabel  m_kVersionLabel = null;
	public UILabel	 m_kCopyRightLabel = null;

	public GameObject	m_kRentevexLogo = null;
	public GameObject	titleFX = null;
	public GameObject	logoFX = null;

	/// <summary>
	/// Stays false until Start finds enough disk space. Update returns at once while it is false,
	/// so no step advances.
	/// </summary>
	private bool 		m_bEnableResourcePatch = false;		// resource patch 수행 여부

	private float		m_fOldPercent;

	public int	m_iSceneBundleLastIndex = 0;
	public int	m_iObjectBundleLastIndex = 0;
	/// <summary>
	/// Total shown in the "(current / total)" file counter in Update. Nothing in this class assigns
	/// it.
	/// </summary>
	public int	m_iMaxAllBundleCount = 0;

    /// <summary>
    /// Statics survive scene reloads. All three are cleared when TableLoading finishes, so later
    /// visits hide TopMenuPanel, skip downloads and table loading, and skip the friend fetch.
    /// </summary>
    public static bool m_bRealFirst = true;
	public static bool m_bFirst = true;
	public static bool m_bFirstFriend = true;

	/// <summary>
	/// Static and marked DontDestroyOnLoad once created, so the web view outlives this scene and
	/// later ShowIntro calls only toggle or reposition it.
	/// </summary>
	private static WebViewObject webViewObject = null;

	private void Awake()
	{
		kInst = this;
		textBG = GetComponent<UISprite>();
        textBG.enabled = true;
        LoadingSceneManager.kInst.ShowFirstBundleWaitInfo(false);
		touchLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE1);
        touchLabel.enabled = true;
	}

	/// <summary>
	/// Waits for BundleManager.CheckDownSize before reading g_iNeedPatchSize, because that value is
	/// only compared after the check finishes.
	/// </summary>
	System.Collections.IEnumerator Start()
	{
		Debug.Log("Start LoadingScene");

		if(LoadingCharSelectScene.m_bRealFirst == false)
		{
			TopMenuPanel.Show(false);
		}
	

		// startGame only polls until the step reaches Finish, so it can start before the disk
		// check.
		StartCoroutine(startGame());

        yield return StartCoroutine(BundleManager.CheckDownSize());

		long spaceFree = GameFramework.Instance.nativeUtil.GetUsableDiskSpace();
		GameFramework.Instance.SDK_Warring("Space Free : " + (spaceFree / 1024 / 1024).ToString(), true);
		GameFramework.Instance.SDK_Warring("Space Need : " + (BundleManager.g_iNeedPatchSize / 1024 / 1024).ToString(), true);

		// Keeps 200 MiB in reserve. With 1000 MiB free, 800 MiB counts as usable; with 150 MiB
		// free the result would be negative, so it is clamped to 0 and any nonzero patch fails the
		// check.
		long checkSpaceFree = spaceFree - (200 * 1024*1024);
		if (spaceFree < (200 * 1024 * 1024))
		{
			checkSpaceFree = 0;
		}
		
		// When no patch is needed, the disk check is skipped.
		if(BundleManager.g_iNeedPatchSize > 0L)
		{
			// With too little space, the message's OK button quits the app and
			// m_bEnableResourcePatch stays false, so Update never runs the machine.
			if(checkSpaceFree < BundleManager.g_iNeedPatchSize)
			{
				// The dev zone adds the usable megabytes to the message.
				if(NMSDKPlugin.instance.GetSDKZone() == "dev")
				{
					string addString = ("\\n(Usable space : " + (spaceFree / 1024 / 1024) + "MB )");
					DynamicUIManager.ShowMessageBoxLocalAddSubString(eLocalString.LOCAL_MESSAGE22_FREESPACE_CHECK, addString, PatchStartError_OK);
				}
				else
				{
					DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE22_FREESPACE_CHECK, PatchStartError_OK);
				}
			}
			else
			{
				GameFramework.Instance.SDK_Warring("SDK Delete LoaddingCharSelectScene.cs Start()", true);
				PatchStartSuccess();
			}
		}
		else
		{
			PatchStartSuccess();
		}
		yield return null;
	}

	void PatchStartSuccess()
	{
		ShowLoadingGauge();	
		m_bEnableResourcePatch = true;
	}

	void PatchStartError()
	{
		DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE22_FREESPACE_CHECK, PatchStartError_OK);
	}

	void PatchStartError_OK()
	{
		AppQuit();
	}

	void AppQuit()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// loadingGauge sits on loadingGaugeObject itself. Activating and then deactivating that object
	/// lets LoadingGauge.Awake cache its children, while the gauge stays hidden until Update shows
	/// it once download progress is between 0 and 1.
	/// </summary>
	void ShowLoadingGauge()
	{
		loadingGaugeObject.SetActive(true);
		
		loadingGauge = loadingGaugeObject.GetComponent<LoadingGauge>();
		if(loadingGauge != null)
		{
			loadingGauge.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides the title elements at once, then lowers the background alpha by one unit per second,
	/// so a full fade takes about a second. At the end, alpha is clamped to 0 and the manager's
	/// back sprite is hidden.
	/// </summary>
	System.Collections.IEnumerator MainBackFadeOut()
	{
		logoFX.SetActive(false);
		touchLabel.enabled = false;
	
		m_kVersionLabel.gameObject.SetActive(false);
		m_kCopyRightLabel.gameObject.SetActive(false);
		m_kRentevexLogo.SetActive(false);

        textBG.enabled = false;
		while(true)
		{
			m_kMainBack.alpha -= Time.deltaTime * 1f;
			if (m_kMainBack.alpha < 0)
			{
				m_kMainBack.alpha = 0;
				LoadingSceneManager.kInst.backSprite.SetActive(false);
				break;
			}
			  
			yield return null;
		}
	}

	/// <summary>
	/// Restores full opacity and the title elements in a single frame, without a gradual fade.
	/// </summary>
	System.Collections.IEnumerator MainBackFadeIn()
	{
		m_kMainBack.alpha = 1;

		m_kVersionLabel.gameObject.SetActive(true);
		m_kCopyRightLabel.gameObject.SetActive(true);
		m_kRentevexLogo.SetActive(true);
		logoFX.SetActive(true);

		yield return null;
	}

	/// <summary>
	/// Update calls this every frame while a download is in progress. The first call creates the
	/// web view and starts the background fade. Later calls hide the view while a message box is
	/// open, show it again afterwards, and recompute its bottom margin while it is visible.
	/// </summary>
	void ShowIntro()
	{
        if (webViewObject != null)
        {
			if(DynamicUIManager.GetIsShowMessageBox() == true)
			{
				webViewObject.SetVisibility(false);
				return;
			}
			
            if (webViewObject.visibility == true)
            {
                Camera cam = Camera.main;
                if (cam)
                {
                    // A temporary object at the gauge background's position is moved up by half
                    // the sprite height and projected to the screen, giving the y where the web
                    // view must stop.
                    UISprite background = GameUtil.FindChildRecursiveType<UISprite>(loadingGauge.transform, "Back1");

                    Transform backtransform = background.transform;

                    float height = background.height;

                    GameObject dummyWeb = new GameObject("dummyObj");
                    Transform tfSub = dummyWeb.transform;
                    tfSub.parent = backtransform.parent;
                    tfSub.localScale = Vector3.one;
                    tfSub.position = backtransform.position;
					
					float nHeight = GameFramework.Instance.nativeUtil.GetScreenHeight();
					float unityHeight = Screen.height;
					// Converts between the native screen height and Unity's Screen.height. For a
					// sprite height of 200, a ratio of 1.5 and a local y scale of 1, the dummy
					// moves up 150 units.
					float scaleHeight = (float)nHeight / (float)unityHeight;
					
                    height = height * 0.5f * scaleHeight * backtransform.localScale.y;
                    Vector3 pos = tfSub.transform.localPosition;
                    pos.y += height;
                    tfSub.localPosition = pos;

                    // position of bottom edge
                    Vector3 scrPoint = cam.WorldToScreenPoint(tfSub.position);
                    Destroy(dummyWeb);

                    // WorldToScreenPoint measures y from the bottom, so using it as the bottom
                    // margin leaves the gauge area below the web view uncovered.
                    webViewObject.SetMargins(0, 0, 0, (int)scrPoint.y);
                }
            }
            else
            {
				webViewObject.SetVisibility(true);
			}
			return;
		}
        
		// First-time path: webViewObject is still null here.
		LoadingSceneManager.kInst.ShowLoadingFX(false);

		StartCoroutine(MainBackFadeOut());

		// The web view is created only on Android and iOS. On other platforms webViewObject stays
		// null, so each call starts the fade and hides the FX again.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Camera cam = Camera.main;
			if (cam)
			{
				UISprite background = GameUtil.FindChildRecursiveType<UISprite>(loadingGauge.transform, "Back1");
				
				Transform backtransform = background.transform;
				
				float height = background.height;
				
				webViewObject = this.GetComponent<WebViewObject>();
				GameObject dummyWeb = new GameObject("dummyObj");
				Transform tfSub = dummyWeb.transform;
				tfSub.parent = backtransform.parent;
				tfSub.localScale = Vector3.one;
				tfSub.position = backtransform.position;

				webViewObject.Init();

				GameFramework.Instance.SDK_Warring("WebView Cartoon Init", true);

				float nHeight = GameFramework.Instance.nativeUtil.GetScreenHeight();
				float unityHeight = Screen.height;
				float scaleHeight = (float)nHeight / (float)unityHeight;
				height = height * 0.5f * scaleHeight * backtransform.localScale.y;
				Vector3 pos = tfSub.transform.localPosition;
				pos.y += height;
				tfSub.localPosition = pos;
				
				// position of bottom edge
				Vector3 scrPoint = cam.WorldToScreenPoint(tfSub.position);
				Destroy(dummyWeb);

				webViewObject.SetMargins(0, 0, 0, (int)scrPoint.y);
				GameFramework.Instance.SDK_Warring("BackHeight : " + scrPoint.y.ToString(), true);
				GameFramework.Instance.SDK_Warring("WebView  Cartoon SetMargins", true);

                // The selected language indexes the URL table. When the language is held, index 0
                // is used.
                int nUseLanagueType = (int)GlobalVersionDefine.g_eSelectLanguage;
                if(RecvGlobalValue.g_bLanguageHold == true)
                {
                    nUseLanagueType = 0;
                }

				webViewObject.LoadURL(LocalVersion.g_strWebToonURLs[nUseLanagueType]);
				GameFramework.Instance.SDK_Warring("WebView Cartoon LoadURL", true);
				webViewObject.SetVisibility(true);
				GameFramework.Instance.SDK_Warring("WebView Cartoon SetVisibility", true);
				
				// Keeps the view alive across scene loads, which matches webViewObject being
				// static.
				GameObject.DontDestroyOnLoad(webViewObject.gameObject);
			}
		}
	}

	public void HideIntro()
	{
        if (webViewObject != null)
            webViewObject.SetVisibility(false);
	}


	/// <summary>
	/// Drops the static instance and BundleManager's current request reference so neither points at
	/// this screen after it unloads.
	/// </summary>
	void OnDestroy()
	{
		kInst = null;
		BundleManager.m_kNowLoadingWWW = null;
	}
	
	/// <summary>
	/// Does two things each frame: it refreshes the gauge from the active download, then dispatches
	/// on curPatchStep.
	/// </summary>
	void Update ()
	{
		if( !m_bEnableResourcePatch )
			return;
		
		if (loadingGauge != null && loadingGauge.enabled)
		{
			if (BundleManager.m_kNowLoadingWWW != null )
			{
				if ( string.IsNullOrEmpty(BundleManager.m_kNowLoadingWWW.error ) )
				{
					// Only requests strictly between 0 and 1 update the gauge. At 0 or 1 the last
					// shown value stays.
					if ( BundleManager.m_kNowLoadingWWW.progress > 0.0f && BundleManager.m_kNowLoadingWWW.progress < 1 )
					{
						ShowIntro();
						loadingGauge.gameObject.SetActive(true);

						loadingGauge.SetProgress(BundleManager.m_kNowLoadingWWW.progress);

						// Falls back to 1 when no file name is set. For example, index 3 of 12 at
						// progress 0.456 shows "(3 / 12)" and 45%.
						int iFileNowCount = 1;
						if(BundleManager.m_strNowLoadingFile != null)
						{
							iFileNowCount = BundleManager.g_iNowFileIndex;	
						}
						
						string strAddString = "(" + iFileNowCount.ToString() + " / " + m_iMaxAllBundleCount.ToString() + ")";
					
						loadingGauge.SetProcessString(strAddString, (int)(BundleManager.m_kNowLoadingWWW.progress * 100.0f));
					}
				}
			}
		}
		
		// Waits for the manager's policy flag. The LZMA decoder's wait state is cleared before any
		// download starts.
		if (curPatchStep == PatchStep.PolicyLoading && LoadingSceneManager.kInst.m_bPolicyLoad) 
		{
			LoadingSceneManager.kInst.ShowLoadingFX(true);
			SevenZip.Compression.LZMA.Decoder.ClearDecoderAwaiter();
			
			// Only a first visit with scene bundles enabled goes through downloading. Otherwise
			// the machine jumps straight to TableLoad.
			if (GlobalVersionDefine.g_bIsUseSceneBundle == true && m_bFirst)
			{
				// Checking Sizes
				if(BundleManager.patchAccpet == false && BundleManager.g_iNeedDownLoadCount > 0)
				{
					string dataCounts = StringManager.GetLocalString(eLocalString.LOCAL_PATCH_CONNECT_COUNT);
					if(dataCounts != null)
					{
						dataCounts = GameUtil.GetLineFeed(dataCounts);
						
						// Shows the size in whole MiB, with a minimum of 1: 500 KiB shows 1 and
						// 5.9 MiB shows 5.
						int nMB = (int)(BundleManager.g_iNeedDownLoadSize / 1024 / 1024);
						if(nMB < 1)
						{
							nMB = 1;
						}
							
						dataCounts = string.Format(dataCounts, nMB);
						
						if(NMSDKPlugin.instance.GetSDKZone() == "dev")
						{
							long spaceFree = GameFramework.Instance.nativeUtil.GetUsableDiskSpace();
							string addString = "\\n(Usable space : " + (spaceFree / 1024 / 1024) + " MB)";	
							dataCounts += addString;
						}
						
						// Yes goes to the Wi-Fi check and No clears the cache and restarts. Moving
						// to PatchConnect stops this branch from opening the box again on the next
						// frame. If the string is null, the step stays the same and the branch
						// retries.
						DynamicUIManager.ShowMessageBox(dataCounts, 
						                                    eMessageBox.MSG_TYPE_YES_NO, 
						                                    NetworkCheckForPatch, 
						                                    BundleManager.CleanCacheAndRestart);

						curPatchStep = PatchStep.PatchConnect;
						ViewLog("Update() PatchStep.PatchConnect");
					}
				}
				else
				{
					DownloadScene();
				}

			}
			else
			{
				curPatchStep = PatchStep.TableLoad;
				ViewLog("Update() PatchStep.TableLoad");
			}
		}
		else if (curPatchStep == PatchStep.SceneDownloadStart)
		{
            // Runs once. The scene download runs on PatchDecompressor's coroutine host, and
            // DownloadFinishScene is called when it completes. patchStart records that an end log
            // is owed in TableLoading.
            ServiceManager.kInst.MarbleLog_PatchStart();
			patchStart = true;		
			GameFramework.Instance.PatchDecompressor.StartCoroutine(BundleManager.DownloadAllScene(DownloadFinishScene));
			curPatchStep = PatchStep.SceneDownloading;
			ViewLog("Update() PatchStep.SceneDownloading");
			
			if (loadingGauge != null)
				loadingGauge.SetProgress(0.0f);
		}
		else if (curPatchStep == PatchStep.Decompressing )
		{
			// Without bundles there is nothing to decompress, so the bar is filled and tables load
			// next.
			if(GlobalVersionDefine.g_bIsUseBundle == false)
			{
				curPatchStep = PatchStep.TableLoad;	
				ViewLog("Update() PatchStep.TableLoad;");
				loadingGauge.SetProgress(1.0f);
			}
			else
			{
				if(BundleManager.GetDecompressProgress() >= 1.0f)
				{
					// After decompression, both download totals must also be complete. Otherwise
					// the step goes to Wait and BundleManager's retry dialog takes over.
					if(BundleManager.GetAllSceneLoadingProess() >= 1.0f && BundleManager.GetAllBundleLoadingProess() >= 1.0f)
					{
						curPatchStep = PatchStep.TableLoad;
						ViewLog("Update() PatchStep.TableLoad;");
						loadingGauge.SetProgress(1.0f);
					}
					else
					{
						curPatchStep = PatchStep.Wait;
						ViewLog("Update() Retry;");
						BundleManager.BundleDownloadRetry(eLocalString.LOCAL_MESSAGE_GOTO_FIRST_IN_BUNDLE_ERROR, "Not enough of patch file");
					}
					
				}
				else
				{
					
					loadingGauge.ChangeDecompressString();
					loadingGauge.SetProgress(BundleManager.GetDecompressProgress());	
				}
			}
				
		}
		else if (curPatchStep == PatchStep.TableLoad)
		{
			// Disabling the component stops the progress block at the top of Update.
			loadingGauge.enabled = false;
			// Local values and language tables load only on the first visit. Later visits pass
			// TableLoading at once.
			if (LoadingCharSelectScene.m_bFirst)
			{
				LocalValueInt.Load();
				LocalValueFloat.Load();
				LocalValueString.Load();
				
				string strTable = GlobalVersionDefine.g_eSelectLanguage.ToString();
				if(GameFramework.Instance != null)
				{
					StartCoroutine(GameFramework.Instance.LoadTable(strTable));
				}
			}
			
			curPatchStep = PatchStep.TableLoading;	
			ViewLog("Update() PatchStep.TableLoading;");
		}
		else if (curPatchStep == PatchStep.TableLoading)
		{
			if (!LoadingCharSelectScene.m_bFirst || GameFramework.Instance.GetTableLoadingPer() >= 1.0f)
			{
				GameFramework.Instance.Init();
				
				curPatchStep = PatchStep.Finish;
				ViewLog("Update() PatchStep.Finish");
				if (loadingGauge != null)
				{
					loadingGauge.gameObject.SetActive(false);
				}
				
				if (webViewObject != null)
					webViewObject.SetVisibility(false);

                textBG.enabled = true;
                touchLabel.enabled = true;
				// A first visit that is not a guest login fetches channel friends, and
				// ChannelFriendsDataLoadOk shows the touch prompt afterwards. Otherwise the prompt
				// appears now.
				if (LoadingCharSelectScene.m_bFirstFriend == true && RecvGlobalValue.g_bGuestLogin == false)
				{
					LoadingSceneManager.kInst.ShowLoadingFX(true);
					touchLabel.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_LOADING4);
					
					NMSDKPlugin.instance.ChannelFriendsData( ChannelFriendsDataLoadOk );
					GameFramework.Instance.SDK_Warring("SDK Delete ServiceManager.kInst.EventWebview() ", true);
				}
				else
				{
					LoadingSceneManager.kInst.ShowLoadingFX(false);
					touchLabel.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_LOADING5);
					titleFX.SetActive(true);
				}
				
				BundleManager.m_strNowLoadingFile = null;
				
				// Clearing the first-visit flags makes later visits skip downloading, table
				// loading and the friend fetch.
				LoadingCharSelectScene.m_bFirst = false;
				LoadingCharSelectScene.m_bFirstFriend = false;
			    LoadingCharSelectScene.m_bRealFirst = false;		
			}

			// The end log is sent once, and only when this visit started a download.
			if(patchStart)
			{
				patchStart = false;
                ServiceManager.kInst.MarbleLog_PatchEnd();
			}
		}
	}
	
	/// <summary>
	/// Empties the visible gauge and replaces its text with the download-check message followed by
	/// an empty suffix.
	/// </summary>
	public void SetProgressComplete()
	{
		if (loadingGauge != null && loadingGauge.gameObject.activeInHierarchy)
		{
			loadingGauge.SetProgress(0.0f);
			
			int iFileNowCount = 1;
			if(BundleManager.m_strNowLoadingFile != null)
			{
				iFileNowCount = BundleManager.g_iNowFileIndex;	
			}
			++iFileNowCount;
			string strAddString = string.Empty;
			loadingGauge.SetProcessReadyString(strAddString);
		}
	}

	bool patchStart = false;
	
	/// <summary>
	/// Waits for any character-list request in flight and then for Finish. It then hides the web
	/// view, plays a click and chooses the next scene.
	/// </summary>
	System.Collections.IEnumerator startGame()
	{
		while (m_bSendPacket)
		{
			yield return null;
		}
		
		while (curPatchStep != PatchStep.Finish)
		{
			yield return null;
		}
		
		if (webViewObject != null)
			webViewObject.SetVisibility(false);

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		if (GlobalVersionDefine.g_bIsNetwork == true)
		{
			LoadingSceneManager.kInst.ShowLoadingFX(true);
			touchLabel.text = "Please Wait ..";

			// A login result of 0 requests the character list. Any other result resets stored
			// values and opens character select directly.
			if(RecvGlobalValue.g_iRecvLoginResult == 0)
			{
				Send_Packet_CharList();	
			}
			else
			{
				string strData = string.Empty;
				// Zeroes three PlayerPrefs floats whose keys are the UI strings at consecutive
				// eUIString values starting at 242.
				for (int i = 0; i < (3); i++)
				{
					strData = StringManager.GetUIString((eUIString)(242 + i));
					PlayerPrefs.SetFloat(strData, (float)0);
				}

				GameFramework.Instance.GotoScene(SceneCharSelect_2D.sceneName, false, false);
			}
		}
		else
		{
			GameFramework.Instance.GotoScene(SceneCharSelect_2D.sceneName, false, false);
		}
	}
	
	/// <summary>
	/// Sets m_bSendPacket, which startGame's first loop checks, and sends the user key and DB id as
	/// a JSON object. The failure dialog also uses this method as its retry action.
	/// </summary>
	void Send_Packet_CharList()
	{
		m_bSendPacket = true;
		
		string callString = "Packet_CharList";
		
		JSONObject userinfoAction = new JSONObject();
		userinfoAction.Add("USERKEY", RecvGlobalValue.g_iUserID);
		userinfoAction.Add("USERDB", RecvGlobalValue.g_iUserDBID);
		string jsonString = userinfoAction.ToString();
		
		WebPacketModule.kInst.SendPacket(callString, jsonString, Recv_Packet_CharList, Recv_Packet_CharList_Fail, true, true );			
	}
	
	/// <summary>
	/// A packet that does not parse as an array does nothing further. With characters, the intro
	/// tutorial check chooses between the main scene and the intro dungeon. With none, the stored
	/// values are reset and character select opens.
	/// </summary>
	void Recv_Packet_CharList(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol , " Recv_Packet_CharList : " + packet);
		
		JSONArray jarrData = JSONArray.Parse(packet);
		
		if(jarrData != null)
		{
			RecvGlobalValue.g_iRecvCharCount = jarrData.Length;
			RecvGlobalValue.SetReviewData();

			if(RecvGlobalValue.g_iRecvCharCount > 0)
			{
				RecvGlobalValue.SetRecvCharData(jarrData);
				if(LocalDataUtil.TutorialStart(TutorialType.Intro) == true)
				{
					GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);	
				}
				else
				{
					GameFramework.Instance.GotoIntroDungeon();
				}
			}
			else
			{
				string strData = string.Empty;
				for (int i = 0; i < (3); i++)
				{
					strData = StringManager.GetUIString((eUIString)(242 + i));
					PlayerPrefs.SetFloat(strData, (float)0);
				}
				
				GameFramework.Instance.GotoScene(SceneCharSelect_2D.sceneName, false, false);
			}
		}
	}

	
	/// <summary>
	/// Yes resends the request. No clears received data and returns to the logo scene.
	/// </summary>
	void Recv_Packet_CharList_Fail(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol , " Recv_Packet_CharList_Fail : " + packet);
		
		DynamicUIManager.ShowMessageBoxLocalYesNo(eLocalString.LOCAL_MESSAGE_CHARLISTFAILED, Send_Packet_CharList, ClientExit);
	}
	
	/// <summary>
	/// Completes the friend-fetch branch of TableLoading by hiding the FX and showing the touch
	/// prompt. The rest logs the friend counts.
	/// </summary>
	private void ChannelFriendsDataLoadOk()
	{
		LoadingSceneManager.kInst.ShowLoadingFX(false);
		touchLabel.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_LOADING5);
		titleFX.SetActive(true);

		GameFramework.Instance.SDK_Warring("ChannelFriendsData callback : appFriends.Count : " + KakaoFriends.Instance.appFriends.Count, true);
		GameFramework.Instance.SDK_Warring("ChannelFriendsData callback : friends.Count : " + KakaoFriends.Instance.friends.Count, true);
		GameFramework.Instance.SDK_Warring("ChannelFriendsData callback : " + touchLabel.text, true);
	}
	
	/// <summary>
	/// Opens the client download URL chosen by the build type, then quits.
	/// </summary>
	void ClientUpdateProcess()
	{
		if (ServiceManager.buildInfo.IsTStore() == true)
			Application.OpenURL(LocalVersion.g_strClientURL_TSTORE);
		else
			Application.OpenURL(LocalVersion.g_strClientURL_GLOBAL);
		Application.Quit();
	}

	void PatchReset()
	{
		BundleManager.CleanCacheAndRestart();
	}

	/// <summary>
	/// Clears received data and reloads the loading scene from the start.
	/// </summary>
	static public void ClientReboot() 
	{
		RecvGlobalValue.ClearAllRecvData();
		Application.LoadLevel("SceneLoading"); s.dbg(s.LogType.SceneLoad, "SceneLoading");
	}
	
	static public void ClientExit() 
	{
		RecvGlobalValue.ClearAllRecvData();
		Application.LoadLevel("SceneLogo"); s.dbg(s.LogType.SceneLoad, "SceneLogo");
	}

    static private int temp = 0;

    /// <summary>
    /// Prefixes a running counter so log lines show the order of steps. The first call is numbered
    /// 1.
    /// </summary>
    static public void ViewLog(string msg)
    {
		string viewText = string.Format("AAAA {0} : {1}", ++temp, msg);
		Debug.Log(viewText);
        s.dbg(s.LogType.LoadingViewLog, viewText);
    }
	/// <summary>
	/// Yes action of the download prompt. On Wi-Fi it downloads at once; otherwise it asks again,
	/// where Yes downloads and No clears the cache and restarts.
	/// </summary>
	public void NetworkCheckForPatch()
	{
		if(GameFramework.Instance.nativeUtil.IsConnectedWifi() == true)
		{
			DownloadScene();
		}
		else
		{
			DynamicUIManager.ShowMessageBoxLocalYesNo( eLocalString.LOCAL_WIFI_CONNECT_NOT, 
                    DownloadScene, BundleManager.CleanCacheAndRestart);	
			curPatchStep = PatchStep.WifiConnect;
			ViewLog("Update() PatchStep.WifiConnect");
		}
	}

	/// <summary>
	/// Marks the patch as accepted so the PolicyLoading prompt is skipped on a later pass, and lets
	/// the next Update start the scene download.
	/// </summary>
	public void DownloadScene()
	{
		BundleManager.patchAccpet = true;

		curPatchStep = PatchStep.SceneDownloadStart;
		ViewLog("Update() PatchStep.SceneDownloadStart");
	}

	/// <summary>
	/// Callback from DownloadAllScene. It chains the bundle download with DownloadFinishBundle as
	/// that download's callback.
	/// </summary>
	public void DownloadFinishScene()
	{
		GameFramework.Instance.PatchDecompressor.StartCoroutine(BundleManager.DownloadAllBundle(DownloadFinishBundle));
		curPatchStep = PatchStep.AssetBundleDownloading;
		ViewLog("Update() PatchStep.AssetBundleDownloading");
	}

	/// <summary>
	/// Callback from the bundle download. Update then polls decompression progress.
	/// </summary>
	public void DownloadFinishBundle()
	{
		curPatchStep = PatchStep.Decompressing;
		ViewLog("Update() PatchStep.Decompressing");
	}

	/// <summary>
	/// True from the start through Decompressing, including prompts and Wait. False for
	/// BundleDownloading, TableLoad, TableLoading and Finish.
	/// </summary>
	public bool IsDoingPatch()
	{
		if (CurPatchStep == PatchStep.Wait)
			return true;

		if (CurPatchStep == PatchStep.PolicyLoading)
			return true;

		if (CurPatchStep == PatchStep.PatchConnect)
			return true;

		if (CurPatchStep == PatchStep.WifiConnect)
			return true;

		if (CurPatchStep == PatchStep.SceneDownloadStart)
			return true;
		
		if (CurPatchStep == PatchStep.SceneDownloading)
			return true;
		
		if (CurPatchStep == PatchStep.AssetBundleDownloading)
			return true;

		if (CurPatchStep == PatchStep.Decompressing )
			return true;

		return false;
	}
}
