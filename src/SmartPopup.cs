/*
 * Shows a promotional purchase popup for the shop item in DynamicUIManager.m_shopData. Awake
 * caches the widgets, makes the panel fully transparent and sets up the daily-close toggle. Start
 * builds an image URL from the product id, platform and language, fills in the price and runs two
 * coroutines. One downloads the image and fades the panel in; the other closes the popup if that
 * has not finished in time. Their shared m_bDownloadDone flag gates the close and buy buttons.
 */
using	UnityEngine;
using	System.Collections;
using	System.Collections.Generic;
using	Boomlagoon.JSON;
using	NetmarbleS.IAP;

public class SmartPopup : MonoBehaviour 
{
	UITexture				m_PPLTexture		= null;
	UILabel					m_labelTitle		= null;
	TweenAlpha				m_tweenAlpha		= null;
	bool					m_bDownloadDone		= false;
	GameObject				m_ClosePanel		= null;
	UIToggle				m_toggleDailyClose	= null;

	public GameObject PurchaseWarningPanel;
	UILabel					m_labelWarning		= null;
	UILabel					m_Labal_Price;

	string		m_cdnStartURL	= "http://images.example/game/PPL_gl/";

	void Awake()
	{
		Transform PPL = transform.Find("PPL");
		if(PPL != null)
		{
			m_PPLTexture = PPL.GetComponent<UITexture>();
		}
		
		UIPanel uipanel = GetComponent<UIPanel>();
		m_tweenAlpha = GetComponent<TweenAlpha>();
				
		if(uipanel != null)
		{
			// The panel stays invisible until LoadPPLPic plays the alpha tween, which it does
			// whether or not the image loads.
			uipanel.alpha = 0.0f;
		}
		
		Transform _title = transform.Find("Title");
		if(_title != null)
		{
			m_labelTitle = _title.GetComponent<UILabel>();
		}	
		
		Transform trans = transform.Find("Group_OutMessage");
		if( trans != null )
		{	
			UILabel uiLabel		= trans.Find("Label_Caution").GetComponent<UILabel>();
			uiLabel.text		= GameUtil.GetLineFeed( StringManager.GetGameMessage( eGameMessage.MESSAGE_SMARTPOPUP_CLOSE ) );

			m_ClosePanel		= trans.gameObject;
			m_ClosePanel.SetActive(false);
		}

		m_toggleDailyClose = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Button_DailyClose");
		// With no order type the daily-close option is hidden. Otherwise the toggle starts at the
		// saved state for that type, which ClosePanelButtonClose writes back.
		if(DynamicUIManager.g_eSmartPopupOrderType == OrderType.None)
		{
			m_toggleDailyClose.gameObject.SetActive(false);
		}
		else
		{
			m_toggleDailyClose.value = LocalDataUtil.GetSmartPopupIsDailyCloseState(DynamicUIManager.g_eSmartPopupOrderType);
		}

		m_Labal_Price = GameUtil.FindChildRecursiveType<UILabel>(transform, "Labal_Price");

		SetLabelString();
	}

	void Start()
	{
		// 튜토리얼 진행중
		if(RecvGlobalValue.g_bIsTutorial)
		{
			// Returning here loads nothing and starts no timer, so m_bDownloadDone stays false and
			// the close and buy buttons ignore clicks.
			return;
		}
		
		// The android product id feeds both the image name and the store price lookup, so an empty
		// id skips all loading.
		if(DynamicUIManager.m_shopData != null && DynamicUIManager.m_shopData.android.Length > 0)
		{
			if( m_labelTitle != null )
			{
				m_labelTitle.text = DynamicUIManager.m_shopData.name.Replace("q", ",");
			}
			
			string strCdnURL = string.Empty;
			if( Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// The URL is the base, the product id, an iOS-only marker and then the language
				// with a png extension. For example, product X on iOS in Korean gives base +
				// "X_ios_Korean.png". A held language forces Korean.
				strCdnURL = m_cdnStartURL + DynamicUIManager.m_shopData.android + "_ios_";
			}
			else 
			{
				strCdnURL = m_cdnStartURL + DynamicUIManager.m_shopData.android + "_";
			}
			
			if( RecvGlobalValue.g_bLanguageHold )
			{
				strCdnURL = strCdnURL + Language.Korean.ToString() + ".png";
			}
			else
			{
				strCdnURL = strCdnURL + GlobalVersionDefine.g_eSelectLanguage.ToString() + ".png";
			}

			SetPrice();

			StartCoroutine ( LoadPPLPic(strCdnURL) );		
			StartCoroutine ( LoadPPLPicTimer() );
		}
	}

	private void Update()
	{

	}
	
	void SetPrice()
	{
		string strMsg = string.Empty;
		IAPSku sku =  NMIAPManager.instance.GetIAPSku( DynamicUIManager.m_shopData.android );
		// Without a store SKU, the price uses a fixed symbol per platform, with cash on iOS and
		// cashWon elsewhere. With a SKU, the store's currency symbol is paired with cash. The
		// format groups thousands and shows up to two decimals, so 1234.5 becomes "1,234.5".
		if(sku == null)
		{
			if ( Application.platform == RuntimePlatform.IPhonePlayer)
			{
				strMsg = "$ " + string.Format("{0:#,##0.##}", DynamicUIManager.m_shopData.cash );
			}
			else 
			{	
				strMsg = "￦ " + string.Format("{0:#,##0.##}", DynamicUIManager.m_shopData.cashWon );
			}
		}
		else
		{
			strMsg = sku.getCurrencySymbol() + " " + string.Format("{0:#,##0.##}", DynamicUIManager.m_shopData.cash );
		}

		if(m_Labal_Price != null)
		{
			m_Labal_Price.text = strMsg;
		}
	}

	public void OnClick_Close()
	{
		// Clicks are ignored until the download coroutine finishes, whether that download
		// succeeded or not.
		if(!m_bDownloadDone)
			return;

		DynamicUIManager.HideSmartPoup();
		
		if(GameManager.instance)
		{
			GameManager.instance.CheckBeginnerNextFunc();
		}
	}
	
	void ClosePanelButtonBack()
	{
		m_ClosePanel.SetActive(false);
	}
	
	void ClosePanelButtonClose()
	{
		// 오늘 하루 보지 않음 사용
		if(DynamicUIManager.g_eSmartPopupOrderType != OrderType.None)
		{
			// The toggle is saved only when an order type exists, matching Awake, which hides the
			// toggle otherwise.
			LocalDataUtil.SetSmartPopupIsDailyCloseState(DynamicUIManager.g_eSmartPopupOrderType, m_toggleDailyClose.value);
		}

		// 다음 로직 실행 체크
		DynamicUIManager.SmartPopupCloseCallback();
		
		// UI 종료
		DynamicUIManager.HideSmartPoup();
	}
	
	void SendIAPRegist()
	{
		// Purchases run only on Android and iOS. Elsewhere a dev-zone build shows a message, and
		// any other build does nothing.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(DynamicUIManager.m_shopData != null)
			{
				NMIAPManager.instance.sendIAPRegist(DynamicUIManager.m_shopData);		
			}
		}
		// PC에서는 현재 지원하지 않기 때문에 IAP 결제 실행하지 않음.
		else if(NMSDKPlugin.instance.IsDevZone())
		{
			DynamicUIManager.ShowMessageBox("Dev : In the editor it does not revival", eMessageBox.MSG_TYPE_OK, new OkButtonCallbackFun(GameManager.instance.CheckBeginnerNextFunc));
		}
	}

	void OnGotoChanneling()
	{
		if( TopMenuPanel.instance != null )
		{				
			TopMenuPanel.instance.GotoOptionInfo();
		}

		return;
	}

	public void OnClick_Buy()
	{
		if(!m_bDownloadDone)
			return;

		
		if(GlobalUtils.IsChannelingOfAll() == false)
		{
			// In this branch the popup stays open and a message box is shown instead. Its two
			// callbacks either open the option info screen or still start the purchase.
			if(GameManager.instance == null)
			{
				DynamicUIManager.ShowMessageBox( StringManager.GetGameMessageFeed( eGameMessage.MESSAGE_IAP_CASH_CONNECT ), eMessageBox.MSG_TYPE_YES_USER_STRING_NO, new OkButtonCallbackFun(OnGotoChanneling) , new OkButtonCallbackFun(SendIAPRegist),989);			
				return;
			}

			DynamicUIManager.HideSmartPoup();	
			SendIAPRegist();	
		}
		else
		{
			DynamicUIManager.HideSmartPoup();
			SendIAPRegist();
		}
		

	}

	IEnumerator LoadPPLPic( string url )
	{
		yield return new WaitForEndOfFrame();
		
		if(url != string.Empty)
		{
			if(m_PPLTexture != null)
			{				
				WWW img	=	new WWW (url);
				// The tween plays in both branches, so a failed download still shows the panel,
				// only without the image.
				yield return img;
				
				if (img.error == null)
				{
					m_PPLTexture.mainTexture = img.texture;
					m_tweenAlpha.enabled = true;
					m_tweenAlpha.PlayForward();
				}
				else
				{
					m_tweenAlpha.enabled = true;
					m_tweenAlpha.PlayForward();
				}
			}
		}

		// The flag is set one frame later, even when the URL is empty or there is no texture, and
		// once it is set the timer leaves the popup open.
		yield return new WaitForEndOfFrame();
		
		m_bDownloadDone = true;
	}
	
	IEnumerator LoadPPLPicTimer()
	{
		float fTimer = DynamicUIManager.g_fLoadPPL_Max_Second;
		while( fTimer > 0.0f )
		{
			fTimer -= Time.deltaTime;
			yield return null;
		}
		
		if( !m_bDownloadDone )
		{
			// Calls ClosePanelButtonClose on the current popup by name, so the daily-close state
			// is saved and the close callback runs just as in a manual close.
			DynamicUIManager.m_CurSmartPopup.SendMessage("ClosePanelButtonClose");
		}
	}
	
	void SetLabelString()
	{
		UILabel	labelBack	= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Button_Back/Label");
		GameUtil.SetLabelText(labelBack, StringManager.GetUIString(eUIString.UISTRING_BACK));
		UILabel labelClose	= GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Button_Close/Label");
		GameUtil.SetLabelText(labelClose, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		UILabel labelBuy	= GameUtil.FindChildRecursiveType<UILabel>(transform, "BuyButton/Label");
		GameUtil.SetLabelText(labelBuy, StringManager.GetUIString(eUIString.UISTRING_IMMEDIATELY_BUY));
		UILabel labelCloses	= GameUtil.FindChildRecursiveType<UILabel>(transform, "CloseButton/Label");
		GameUtil.SetLabelText(labelCloses, StringManager.GetUIString(eUIString.UISTRING_BUTTON7));

		m_labelWarning		= GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_PurchaseWarning");
		GameUtil.SetLabelText(m_labelWarning, StringManager.GetGameMessageFeed( eGameMessage.MESSAGE_SMARTPOPUP_WARRING ) );
	}

	public void OnViewPurchaseWarning()
	{
		if(m_labelWarning != null)
		{
			var urlString = m_labelWarning.GetUrlAtPosition ( UICamera.lastHit.point );
			
			// The warning panel opens only when the click lands on a link inside the warning
			// label.
			if( !string.IsNullOrEmpty(urlString) && PurchaseWarningPanel != null )
			{
				Instantiate(PurchaseWarningPanel);
			}
		}
	}
}
