/*
 * Shows a purchase popup for the item groups set in ItemArray. Awake runs FindChild, SetChild and
 * SetLabel in that order: it binds each item's texture, button, overlay and price label by name,
 * tags each item with a ButtonIndex holding its slot, and keeps the panel transparent. Start reads
 * the ';'-separated IDs from DynamicUIManager.m_shopData.inappset, sets the prices, starts one
 * download coroutine per slot, and then marks ordered slots. LoadPPLPic sets each slot's flag in
 * m_bDownloadDone and fades the panel in once the first three are set, while LoadPPLPicTimer
 * closes the popup if they are not set in time. OnClick_Buy(index) stores the chosen entry in
 * DynamicUIManager.m_shopData_Set, which SendIAPRegist hands to the purchase manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetmarbleS.IAP;

public class SmartPopup_TitleSet : MonoBehaviour
{
    #region -= variables =-

    /// <summary>
    /// Base address for slot images; each URL is this plus the entry's android key, a platform
    /// suffix, a language name and .png.
    /// </summary>
    private const string m_cdnStartURL = "http://img.cdn.example/PPL_gl/";

    UILabel m_labelTitle;							// 제목 Label
    TweenAlpha m_tweenAlpha;						// 줄력 TweenAlpha
    GameObject m_ClosePanel;						// 닫기 다시보지 않기 확인창
    /// <summary>
    /// Sized by m_iMaxPackCount, not by ItemArray; OnClick_Buy reads the ID for the clicked slot
    /// back from here.
    /// </summary>
    int[] m_aiShopIDs;                            // [세트목록]
    //===================== 1) 보유세트 변수 초기화 ====================
    int m_iMaxPackCount = 4;   // 최대 4개 맴버쉽 보유세트

    UIPanel m_kPanel;								// Panel
    /// <summary>
    /// Set in the inspector; its length sizes every per-slot array built in FindChild.
    /// </summary>
    public GameObject[] ItemArray;
    UITexture[] m_PPLTexture;                    // [세트목록] 텍스쳐
    GameObject[] m_Button;
    UILabel[] lbl_ppl;   // 결제확인  
    GameObject[] spr_ppl;
    UILabel[] lbl_Price;
    /// <summary>
    /// Set per slot when a download attempt ends; AllIsDone reads only the first three.
    /// </summary>
    bool[] m_bDownloadDone;                       // [세트목록] 이미지 받아 졌는지

    UIToggle m_toggleDailyClose = null;
    /// <summary>
    /// Holds the notice and warning text; OnViewPurchaseWarning looks for a link in it.
    /// </summary>
    UILabel m_labelPurchaseWarning;
    #endregion

    #region -= void Awake() =-
    //------------------------------------------------------------
    void Awake()
    {
        // FindChild must run first: SetChild uses ItemArray-sized arrays and m_ClosePanel, and
        // SetLabel uses m_Button.
        FindChild();
        SetChild();

        SetLabel();
    }
    #endregion

    #region -= void FindChild() =-
    //------------------------------------------------------------
    void FindChild()
    {
        m_kPanel = GetComponent<UIPanel>();
        m_tweenAlpha = GetComponent<TweenAlpha>();

        // Children are found by name and used with no null check, so each named child has to exist
        // under the popup.
        m_ClosePanel = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_OutMessage").gameObject;
        m_labelTitle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Label_Title");
        m_labelPurchaseWarning = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_PurchaseWarning");
        m_toggleDailyClose = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Group_Bottom/Button_DailyClose");
        // Restores the toggle from local data under the current order type, the same key
        // ClosePanelButtonClose writes.
        m_toggleDailyClose.value = LocalDataUtil.GetSmartPopupIsDailyCloseState(DynamicUIManager.g_eSmartPopupOrderType);

        m_PPLTexture = new UITexture[ItemArray.Length];
        m_Button = new GameObject[ItemArray.Length];
        lbl_ppl = new UILabel[ItemArray.Length];
        spr_ppl = new GameObject[ItemArray.Length];
        lbl_Price = new UILabel[ItemArray.Length];

        for (int i = 0; i < ItemArray.Length; i++)
        {
            // A null item leaves its slot's widgets null, while BuyCheck and SetLabel use them
            // unchecked, so every entry is expected to be set.
            if (ItemArray[i] != null)
            {
                m_PPLTexture[i] = GameUtil.FindChildRecursiveType<UITexture>(ItemArray[i].transform, "Texture_PPL");
                m_Button[i] = GameUtil.FindChildRecursiveType<Transform>(ItemArray[i].transform, "BuyButton").gameObject;

                lbl_ppl[i] = GameUtil.FindChildRecursiveType<UILabel>(ItemArray[i].transform, "lbl_ppl");
                spr_ppl[i] = GameUtil.FindChildRecursiveType<Transform>(ItemArray[i].transform, "spr_ppl").gameObject;

                lbl_Price[i] = GameUtil.FindChildRecursiveType<UILabel>(ItemArray[i].transform, "Label_Price");

				// Reuses an existing ButtonIndex or adds one, then stores i, so items 0..n-1 each
				// carry their own slot number.
				ButtonIndex buttonIndex = ItemArray[i].GetComponent<ButtonIndex>();
				if(buttonIndex == null)
				{
					buttonIndex = ItemArray[i].AddComponent<ButtonIndex>();
				}
				buttonIndex.index = i;
			}
        }
    }
    #endregion

    #region -= void SetChild() =-
    //------------------------------------------------------------
    void SetChild()
    {
        //===================== 1) 보유세트 변수 초기화 ====================
        m_aiShopIDs = new int[m_iMaxPackCount];
        // The flags match ItemArray in length, while m_aiShopIDs keeps the fixed size of four.
        m_bDownloadDone = new bool[ItemArray.Length];
        for (int i = 0; i < m_iMaxPackCount; i++)
        {
            m_aiShopIDs[i] = 0;
        }

        DynamicUIManager.m_shopData_Set = null;

        // 닫기창
        m_ClosePanel.SetActive(false);

        for (int i = 0; i < ItemArray.Length; i++)
        {
            m_bDownloadDone[i] = false;
        }

        if (m_kPanel != null)
        {
            // Starts fully transparent until LoadPPLPic plays m_tweenAlpha.
            m_kPanel.alpha = 0f;
        }
    }
    #endregion

    #region -= void SetLabel() =-
    //------------------------------------------------------------
    void SetLabel()
    {
        //닫기창
        UILabel label1 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Label_Caution");
        GameUtil.SetLabelText(label1, GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_SMARTPOPUP_CLOSE2)));
        // The notice and the warning are joined by the literal two characters backslash-n.
        GameUtil.SetLabelText(m_labelPurchaseWarning, StringManager.GetGameMessage(eGameMessage.MESSAGE_SMARTPOPUP_NOTICE) + "\\n" + StringManager.GetGameMessage(eGameMessage.MESSAGE_SMARTPOPUP_WARRING));

        for (int i = 0; i < m_Button.Length; i++)
        {
            // Each buy button's child Label gets the buy-now text.
            UILabel label2 = GameUtil.FindChildRecursiveType<UILabel>(m_Button[i].transform, "Label");
            GameUtil.SetLabelText(label2, StringManager.GetUIString(eUIString.UISTRING_IMMEDIATELY_BUY));
        }

        UILabel label3 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Button_Back/Label");
        GameUtil.SetLabelText(label3, StringManager.GetUIString(eUIString.UISTRING_BACK));

        UILabel label4 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Button_Close/Label");
        GameUtil.SetLabelText(label4, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel label5 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Bottom/Button_DailyClose/Label");
        GameUtil.SetLabelText(label5, StringManager.GetUIString(eUIString.UISTRING_DAILY_CLOSE));
    }
    #endregion

    #region -= void Start() =-
    //------------------------------------------------------------
    void Start()
    {
        //===================== 2) 이미지 다운 =======================================
        LoadCDNPic();
        // Runs right after the downloads have only been started; it does not depend on textures.
        BuyCheck();
    }
    #endregion 

    #region -= void LoadCDNPic() =-
    //------------------------------------------------------------
    public void LoadCDNPic()
    {
        // Replaces each lowercase q in the shop name with a comma, so "Aq B" becomes "A, B".
        if (m_labelTitle != null)
        {
            // , -> q 변경여부
            m_labelTitle.text = DynamicUIManager.m_shopData.name.Replace("q", ",");
        }

        //----- 1) 보유세트 다운 -------------------------------------------------------
        string[] pstrArray;
        // With an empty inappset nothing loads; only the timeout timer is started, which closes
        // the popup.
        if (DynamicUIManager.m_shopData.inappset.Length > 0)
            pstrArray = DynamicUIManager.m_shopData.inappset.Split(';');
        else
        {
            StartCoroutine(LoadPPLPicTimer());
            return;
        }
        // Slot i takes the i-th piece, so "11;22;33" gives IDs 11, 22 and 33. An empty piece is
        // skipped and its slot never downloads, leaving AllIsDone false until the timer closes the
        // popup.
        for (int i = 0; i < pstrArray.Length; i++)
        {
            if (pstrArray[i].Length > 0)
            {
                m_aiShopIDs[i] = int.Parse(pstrArray[i]);

                CashShopData kCurShopData = null;
                // A missing table entry starts the timer and leaves at once; later slots get no
                // download, so the timer ends up closing the popup.
                if (GameFramework.Instance._CashShopTable.GetData((uint)m_aiShopIDs[i], out kCurShopData) == false)
                {
                    StartCoroutine(LoadPPLPicTimer());
                    return;
                }
                // An empty android key means no price and no download for this slot.
                if (kCurShopData.android.Length > 0)
                {
                    // 리소스 받기 준비 2014-04-14
                    string sURL = string.Empty;
                    // iPhone builds use base + key + "_ios_", and other platforms use base + key +
                    // "_".
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        sURL = m_cdnStartURL + kCurShopData.android + "_ios_";
                    }
                    else
                    {
                        sURL = m_cdnStartURL + kCurShopData.android + "_";
                    }

                    // With g_bLanguageHold set the file name ends in "Korean.png"; otherwise it
                    // ends in the selected language's enum name.
                    if (RecvGlobalValue.g_bLanguageHold)
                        sURL += Language.Korean.ToString() + ".png";
                    else
                        sURL += GlobalVersionDefine.g_eSelectLanguage.ToString() + ".png";

                    SetPrice(kCurShopData, i);

                    StartCoroutine(LoadPPLPic(sURL, i));
                }
            }
        }
        // The timer starts in every path; it acts only if not all of the first three slots are
        // done.
        StartCoroutine(LoadPPLPicTimer());
    }
    #endregion

    #region -= void SetPrice(CashShopData kCurShopData, int index) =-
    //------------------------------------------------------------
    void SetPrice(CashShopData kCurShopData, int index)
    {
        // The format #,##0.## turns 1200 into "1,200" and 4.50 into "4.5".
        string str = string.Empty;
        NetmarbleS.IAP.IAPSku iap = NMIAPManager.instance.GetIAPSku(kCurShopData.android);

        // Without store SKU data: dollars with cash on iPhone, won with cashWon elsewhere. With
        // SKU data: the store's symbol with cash.
        if (iap == null)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                str = "$ " + string.Format("{0:#,##0.##}", kCurShopData.cash);
            }
            else
            {
                str = "￦ " + string.Format("{0:#,##0.##}", kCurShopData.cashWon);
            }
        }
        else
        {
            str = iap.getCurrencySymbol() + " " + string.Format("{0:#,##0.##}", kCurShopData.cash);
        }

        if (lbl_Price[index] != null)
        {
            lbl_Price[index].text = str;
        }
    }
    #endregion

    void BuyCheck()
    {
        // If any slot's order is recorded, every item is grayed, shows its overlay, and loses its
        // buy button and texture collider, and the recorded ones get the bought text and a white
        // tint; otherwise the overlays are hidden.
        bool buy_Some = GetOrderCheck();
        if (buy_Some)
        {
            for (int i = 0; i < ItemArray.Length; i++)
            {
                // message
                lbl_ppl[i].gameObject.SetActive(true);
                spr_ppl[i].SetActive(true);
                lbl_ppl[i].text = StringManager.GetUIString(eUIString.UISTRING_PACKAGE_NOTBUY);
                m_PPLTexture[i].color = Color.gray;
                m_Button[i].SetActive(false);

                m_PPLTexture[i].GetComponent<BoxCollider>().enabled = false;

                if (LocalDataUtil.ItemOrderCheck(GetCurOrderType(i)))
                {
                    lbl_ppl[i].text = StringManager.GetUIString(eUIString.UISTRING_PACKAGE_BUY);
                    m_PPLTexture[i].color = new Color(255, 255, 255);
                }
            }
        }
        else
        {
            for (int i = 0; i < ItemArray.Length; i++)
            {
                lbl_ppl[i].gameObject.SetActive(false);
                spr_ppl[i].SetActive(false);
            }
        }
    }

    private bool GetOrderCheck()
    {
        for (int i = 0; i < ItemArray.Length; i++)
        {
            OrderType eOrder = GetCurOrderType(i);
            if (LocalDataUtil.ItemOrderCheck(eOrder))
            {
                return true;
            }
        }
        return false;
    }

    private OrderType GetCurOrderType(int index)
    {
        // Slot i uses the order type shifted left by i: a base of 2 gives 2, 4 and 8 for slots
        // 0..2.
        int iOrder = (int)DynamicUIManager.g_eSmartPopupOrderType;
        iOrder <<= index;
        return (OrderType)iOrder;
    }

    #region -= void OnClick_Close() =-
    //------------------------------------------------------------
    public void OnClick_Close()
	{
		// Closing is refused until the first three downloads have ended.
		if(AllIsDone() == false)
		{
			return;
		}

		DynamicUIManager.HideSmartPoup();
    }
	#endregion

	#region -= void ClosePanelButtonBack() =-
	//------------------------------------------------------------
	void ClosePanelButtonBack()
    {
        // Hides only the confirmation group; the popup stays open.
        m_ClosePanel.SetActive(false);
    }
	#endregion

	#region -= void ClosePanelButtonClose() =-
	//------------------------------------------------------------
	void ClosePanelButtonClose()
    {
        // Also reached by SendMessage from LoadPPLPicTimer on timeout; saves the toggle before the
        // callback and the hide.
        LocalDataUtil.SetSmartPopupIsDailyCloseState(DynamicUIManager.g_eSmartPopupOrderType, m_toggleDailyClose.value);
                
        DynamicUIManager.SmartPopupCloseCallback();
        DynamicUIManager.HideSmartPoup();
    }
	#endregion

	#region -= void OnClick_Buy(int index) =-
	//------------------------------------------------------------
	public void OnClick_Buy(int index)
    {
		// The index selects both the download flag and the stored ID, so it has to be below
		// ItemArray.Length and below four.
		if(m_bDownloadDone[index] == false)
        {
            return;
        }


		CashShopData kCurShopData = null;
		
		// On a missing entry the popup is just hidden, with no warning.
		if(GameFramework.Instance._CashShopTable.GetData((uint)m_aiShopIDs[index], out kCurShopData) == false)
		{
			DynamicUIManager.HideSmartPoup();
			return;
		}

		// Stored first so SendIAPRegist sends this entry, whether it is called now or from the
		// message box.
		DynamicUIManager.m_shopData_Set = kCurShopData;

		// The popup stays open with a message box only when IsChannelingOfAll is false and no
		// GameManager instance exists; otherwise it is hidden and the request is sent immediately.
		if (GlobalUtils.IsChannelingOfAll() == false)
		{
			if (GameManager.instance == null)
			{
				string strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_IAP_CASH_CONNECT);
				DynamicUIManager.ShowMessageBox(strMessage, eMessageBox.MSG_TYPE_YES_USER_STRING_NO, new OkButtonCallbackFun(OnGotoChanneling), new OkButtonCallbackFun(SendIAPRegist));
			}
			else
			{
				DynamicUIManager.HideSmartPoup();
				SendIAPRegist();
			}
		}
		else
		{
			DynamicUIManager.HideSmartPoup();
			SendIAPRegist();
		}
    }
	#endregion

	#region -= void SendIAPRegist() =-
	//------------------------------------------------------------
	private void SendIAPRegist()
	{
		// 상품 구매 요청 후 응답 확인 2014-04-30
		if(DynamicUIManager.m_shopData != null)
		{
			// Sends the entry stored by the last OnClick_Buy.
			NMIAPManager.instance.sendIAPRegist(DynamicUIManager.m_shopData_Set);
		}
	}
	#endregion

	#region -= void OnGotoChanneling() =-
	//------------------------------------------------------------
	/// <summary>
	/// 채널링 로그인 바로가기 함수 ( 컨텐츠 잠금해제 팝업 -> 로그인 연결 )
	/// </summary>

	void OnGotoChanneling()
	{
		// Opens the option screen through TopMenuPanel when an instance exists; otherwise it does
		// nothing.
		if (TopMenuPanel.instance != null)
		{
			TopMenuPanel.instance.GotoOptionInfo();
		}
	}

	#endregion inner methods

	#region -= bool AllIsDone() =-
	//------------------------------------------------------------
	public bool AllIsDone()
    {
		// Checks exactly three flags, regardless of ItemArray's length.
		for (int nLoop = 0; nLoop < 3; nLoop++)
        {
            if (m_bDownloadDone[nLoop] == false)
                return false;
        }
        return true;
    }
    #endregion

    #region -= IEnumerator LoadPPLPic(string url, int iIndex) =-
    //------------------------------------------------------------
    IEnumerator LoadPPLPic(string url, int iIndex)
    {
		// Because of this bound, only slots 0..2 can ever be marked done, however many items
		// ItemArray holds.
		if(iIndex >= 3 || iIndex < 0)
        {
            yield break;
        }

        yield return new WaitForEndOfFrame();

        // An empty URL or a missing texture skips the request but still marks the slot done.
        if(url != string.Empty && m_PPLTexture[iIndex] != null)
        {
            WWW img = new WWW(url);
            yield return img;
            // On a failed request the texture keeps its previous image.
            if (null == img.error)
            {
                m_PPLTexture[iIndex].mainTexture = img.texture;
            }
        }

        yield return new WaitForEndOfFrame();

        // Done means the attempt ended, not that an image arrived.
        m_bDownloadDone[iIndex] = true;
        
        // Whichever of the first three slots finishes last starts the fade-in.
        if (AllIsDone() == true && m_kPanel != null && m_tweenAlpha != null)
        {
            m_tweenAlpha.enabled = true;
            m_tweenAlpha.PlayForward();
        }
     }
    #endregion

    #region -= IEnumerator LoadPPLPicTimer() =-
    //------------------------------------------------------------
    IEnumerator LoadPPLPicTimer()
    {
        // Counts down by frame time: a 5-second limit at 60 frames per second loops about 300
        // frames.
        float fTimer = DynamicUIManager.g_fLoadPPL_Max_Second;
        while(fTimer > 0)
        {
            fTimer -= Time.deltaTime;
            yield return null;
        }

        // SendMessage by name reaches ClosePanelButtonClose on the popup DynamicUIManager holds as
        // current, which saves the toggle and closes it.
        if (AllIsDone() == false)
        {
            // 로딩 실패시 원래 로비로 돌아가기
            DynamicUIManager.m_CurSmartPopup.SendMessage("ClosePanelButtonClose");
        }
    }
    #endregion
    #region -= void OnViewPurchaseWarning() =-
    //------------------------------------------------------------
    public GameObject PurchaseWarningPanel;
    public void OnViewPurchaseWarning()
    {
        if (m_labelPurchaseWarning != null)
        {
            // Takes the URL tagged in the warning text at the last UI hit point; the warning panel
            // is created only for a hit on a link.
            string _urlAtPosition = m_labelPurchaseWarning.GetUrlAtPosition(UICamera.lastHit.point);
            if (string.IsNullOrEmpty(_urlAtPosition) == false && PurchaseWarningPanel != null)
            {
                Instantiate(PurchaseWarningPanel);
            }
        }
    }
    #endregion
}
