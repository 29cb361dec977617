/*
 * Shows a popup that offers up to three set items for purchase. Awake binds the child widgets and
 * keeps the panel invisible. Start reads the ';'-separated shop IDs from
 * DynamicUIManager.m_shopData.inappset, fills in the prices, starts one image download coroutine
 * per slot, and then marks slots as ordered or not. Each download sets its slot's flag in
 * m_bDownloadDone whether it succeeded or not, and once all three flags are set, the TweenAlpha
 * fades the panel in; a parallel timer closes the popup through ClosePanelButtonClose if they are
 * not all set when it runs out. Buy buttons do nothing until their slot's flag is set, and a click
 * stores the chosen entry in DynamicUIManager.m_shopData_Set, which SendIAPRegist hands to the
 * in-app purchase manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetmarbleS.IAP;

/// <summary>
/// 스마트 팝업에서 보유세트 이미지 다운 스크립트
/// </summary>
public class SmartPopup_Set : MonoBehaviour
{
    #region -= variables =-
    //================================================================
    UILabel m_labelTitle;							// 제목 Label
    /// <summary>
    /// Fade played by LoadPPLPic once all three slot downloads have ended; until then the panel
    /// stays at the alpha 0 set in Awake.
    /// </summary>
    TweenAlpha m_tweenAlpha;						// 줄력 TweenAlpha
    /// <summary>
    /// Base address for slot images; each URL is this plus the entry's android key, a platform
    /// suffix, a language name and .png.
    /// </summary>
    const string m_cdnStartURL = "http://img.cdn.example/PPL_gl/";
    /// <summary>
    /// Confirmation group, hidden in Awake and hidden again by ClosePanelButtonBack.
    /// </summary>
    GameObject m_ClosePanel;						// 닫기 다시보지 않기 확인창
    /// <summary>
    /// Shop IDs parsed from inappset, by slot; the buy handlers read them back to look the entry up
    /// again. Sized by m_iMaxPackCount.
    /// </summary>
    int[] m_aiShopIDs;								// [세트목록]

    UIPanel m_kPanel;								// Panel

    /// <summary>
    /// One texture per slot, indexed 0..2 and found as children PPL_1..PPL_3; a missing child
    /// leaves a null entry, which makes LoadPPLPic skip that download.
    /// </summary>
    UITexture[] m_PPLTexture = new UITexture[3];	// [세트목록] 텍스쳐
    UILabel lbl_text;

    /// <summary>
    /// Per-slot purchase-state label, assigned in the inspector; BuyCheck indexes it 0..2, so it
    /// needs at least three entries.
    /// </summary>
    public UILabel[] lbl_ppl;   // 결제확인

    /// <summary>
    /// Per-slot overlay sprite, shown or hidden together with lbl_ppl by BuyCheck; also needs at
    /// least three entries.
    /// </summary>
    public GameObject[] spr_ppl;   // 결제확인

    /// <summary>
    /// Set by LoadPPLPic when a slot's download attempt ends, whether or not it succeeded;
    /// AllIsDone, OnClick_Close and the buy handlers read it.
    /// </summary>
    bool[] m_bDownloadDone = new bool[3] { false, false, false };   // [세트목록] 3개의 이미지 받아 졌는지
    int m_iMaxPackCount = 4;   // 최대 4개 맴버쉽 보유세트

    /// <summary>
    /// Its value is loaded in Awake and written back by ClosePanelButtonClose, both keyed by the
    /// current popup order type.
    /// </summary>
    UIToggle m_toggleDailyClose = null;
    #endregion

    #region -= void Awake() =-
    //------------------------------------------------------------
    void Awake()
    {
        //===================== 1) 보유세트 변수 초기화 ====================
        m_aiShopIDs = new int[m_iMaxPackCount];
        for (int i = 0; i < m_iMaxPackCount; i++)
        {
            m_aiShopIDs[i] = 0;
        }

        // Cleared so that a choice from an earlier popup is not carried over; only a buy click
        // sets it again.
        DynamicUIManager.m_shopData_Set = null;

        //===================== 2) 보유세트 UI 처리 ========================
        m_kPanel = transform.GetComponent<UIPanel>();

        Transform imgPPL = transform.Find("PPL_1"); ;
        if (imgPPL != null)
            m_PPLTexture[0] = imgPPL.GetComponent<UITexture>();

        imgPPL = transform.Find("PPL_2"); ;
        if (imgPPL != null)
            m_PPLTexture[1] = imgPPL.GetComponent<UITexture>();

        imgPPL = transform.Find("PPL_3"); ;
        if (imgPPL != null)
            m_PPLTexture[2] = imgPPL.GetComponent<UITexture>();
        //----- 1) TweenAlpha
        m_tweenAlpha = GetComponent<TweenAlpha>();

        //----- 2) 제목
        Transform labelMessage = transform.Find("Title");
        if (labelMessage != null)
        {
            m_labelTitle = labelMessage.GetComponent<UILabel>();
        }

        //----- 3) 닫기창
        Transform transClosePanel = transform.Find("Group_OutMessage");
        if (transClosePanel != null)
        {
            // The caution label is looked up by full path and used without a null check, so it has
            // to exist whenever Group_OutMessage does.
            Transform tr_Caution = transform.Find("Group_OutMessage/Label_Caution");
            tr_Caution.GetComponent<UILabel>().text = GameUtil.GetLineFeed(StringManager.GetGameMessage(eGameMessage.MESSAGE_SMARTPOPUP_CLOSE2));
            m_ClosePanel = transClosePanel.gameObject;
            m_ClosePanel.SetActive(false);
        }

        lbl_text = transform.Find("lbl_text").GetComponent<UILabel>();
        // The notice and the warning are joined by the literal two characters backslash-n, and the
        // whole text then goes through GameUtil.GetLineFeed.
        string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_SMARTPOPUP_NOTICE) + "\\n";
        message += StringManager.GetGameMessage(eGameMessage.MESSAGE_SMARTPOPUP_WARRING);
        message = GameUtil.GetLineFeed(message);
        lbl_text.text = message;
        //----- 4) 이미지 Alpha 처리
        for (int i = 0; i < m_bDownloadDone.Length; i++)
        {
            m_bDownloadDone[i] = false;
        }

        if (m_kPanel != null)
        {
            // The panel starts fully transparent; LoadPPLPic fades it in through m_tweenAlpha once
            // every slot is done.
            m_kPanel.alpha = 0f;
        }

        //----------------------------------------------------------------------------

        GameObject tempObj = transform.Find("BuyButton_1").gameObject;
        // Buttons are stored by slot so BuyCheck can hide them when an order is found.
        if (tempObj != null)
        {
            m_Button[0] = tempObj;
        }
        tempObj = transform.Find("BuyButton_2").gameObject;
        if (tempObj != null)
        {
            m_Button[1] = tempObj;
        }
        tempObj = transform.Find("BuyButton_3").gameObject;
        if (tempObj != null)
        {
            m_Button[2] = tempObj;
        }

        // Price labels by slot, filled by SetPrice; a missing label stays null and SetPrice skips
        // it.
        Transform tr_Price = transform.Find("Label_Price_1");
        if (tr_Price != null)
        {
            lbl_Price[0] = tr_Price.GetComponent<UILabel>();
        }

        tr_Price = transform.Find("Label_Price_2");
        if (tr_Price != null)
        {
            lbl_Price[1] = tr_Price.GetComponent<UILabel>();
        }

        tr_Price = transform.Find("Label_Price_3");
        if (tr_Price != null)
        {
            lbl_Price[2] = tr_Price.GetComponent<UILabel>();
        }

        m_toggleDailyClose = GameUtil.FindChildRecursiveType<UIToggle>(transform, "Button_DailyClose");
        // Restores the toggle from local data under the current order type, the same key
        // ClosePanelButtonClose writes.
        m_toggleDailyClose.value = LocalDataUtil.GetSmartPopupIsDailyCloseState(DynamicUIManager.g_eSmartPopupOrderType);

        SetLabelString();
    }
    #endregion

    #region -= void Start() =-
    //------------------------------------------------------------
    void Start()
    {
        //===================== 2) 이미지 다운 =======================================
        LoadCDNPic();
        // Runs right after LoadCDNPic has only started the downloads; it changes labels, sprites,
        // colors, buttons and colliders, so it does not wait for textures.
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
        // the panel.
        if (DynamicUIManager.m_shopData.inappset.Length > 0)
            pstrArray = DynamicUIManager.m_shopData.inappset.Split(';');
        else
        {
            StartCoroutine(LoadPPLPicTimer());
            return;
        }
        // Slot i takes the i-th piece, so "11;22;33" gives IDs 11, 22 and 33 in slots 0..2. An
        // empty piece, as in "11;;33", is skipped and its slot never downloads, which keeps
        // AllIsDone false until the timer ends the popup.
        for (int i = 0; i < pstrArray.Length; i++)
        {
            if (pstrArray[i].Length > 0)
            {
                m_aiShopIDs[i] = int.Parse(pstrArray[i]);

                CashShopData kCurShopData = null;
                // A missing table entry stops the loop; later slots get no download, but the timer
                // below still starts.
                if (GameFramework.Instance._CashShopTable.GetData((uint)m_aiShopIDs[i], out kCurShopData) == false)
                    break;
                // An entry with an empty android key gets no price and no download, which leaves
                // its slot not done.
                if (kCurShopData.android.Length > 0)
                {
                    // 리소스 받기 준비 2014-04-14
                    string sURL = string.Empty;
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // iPhone builds use base + key + "_ios_", and other platforms use base +
                        // key + "_".
                        sURL = m_cdnStartURL + kCurShopData.android + "_ios_";
                    }
                    else
                    {
                        sURL = m_cdnStartURL + kCurShopData.android + "_";
                    }

                    // The language part is the enum name, so Language.Korean gives "Korean.png".
                    // With g_bLanguageHold set it is always Korean; otherwise it is the selected
                    // language.
                    if (RecvGlobalValue.g_bLanguageHold)
                        sURL += Language.Korean.ToString() + ".png";
                    else
                        sURL += GlobalVersionDefine.g_eSelectLanguage.ToString() + ".png";

                    SetPrice(kCurShopData, i);

                    StartCoroutine(LoadPPLPic(sURL, i));
                }
            }
        }
        // The timer starts whether or not any download began; it acts only if not all three slots
        // are done when it ends.
        StartCoroutine(LoadPPLPicTimer());
    }
    #endregion

    #region -= void SetPrice(CashShopData kCurShopData, int index) =-
    //------------------------------------------------------------
    void SetPrice(CashShopData kCurShopData, int index)
    {
        // The format #,##0.## groups thousands and drops zero decimals: 1200 gives "1,200", 4.5
        // gives "4.5" and 4.99 gives "4.99".
        string str = string.Empty;
        NetmarbleS.IAP.IAPSku iap = NMIAPManager.instance.GetIAPSku(kCurShopData.android);

        // Without store SKU data the symbol depends on the platform: dollars with cash on iPhone,
        // won with cashWon elsewhere.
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
            // With SKU data, the store's currency symbol is paired with the cash field.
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
        // If any slot's order type is recorded, every slot shows its overlay, turns gray, and
        // loses its buy button and texture collider; slots whose own order is recorded then get
        // the bought text and a white tint. If no slot's order is recorded, the overlays are
        // hidden and the buttons stay.
        bool buy_Some = GetOrderCheck();
        if(buy_Some)
        {
            for (int i = 0; i < m_PPLTexture.Length; i++)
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
            for (int i = 0; i < m_PPLTexture.Length; i++)
            {
                lbl_ppl[i].gameObject.SetActive(false);
                spr_ppl[i].SetActive(false);
            }
        }
    }

    private bool GetOrderCheck()
    {
        for (int i = 0; i < m_PPLTexture.Length; i++)
        {
            OrderType eOrder = GetCurOrderType(i);
            if (LocalDataUtil.ItemOrderCheck(eOrder))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shifts the popup's order type left by the slot index: with a base value of 4, slots 0, 1 and
    /// 2 give 4, 8 and 16.
    /// </summary>
    private OrderType GetCurOrderType(int index)
    {
        int iOrder = (int)DynamicUIManager.g_eSmartPopupOrderType;
        iOrder <<= index;
        return (OrderType)iOrder;
    }


    #region -= void Update() =-
    //------------------------------------------------------------
    void Update()
    {
    }
    #endregion
    
    #region -= void OnClick_Close() =-
    //------------------------------------------------------------
    public void OnClick_Close()
    {
        // Closing is refused until all three downloads have ended, which is the same point at
        // which the panel fades in.
        if (AllIsDone() == false)
            return;

        DynamicUIManager.HideSmartPoup();
    }
    #endregion

    #region -= void ClosePanelButtonBack() =-
    //------------------------------------------------------------
    void ClosePanelButtonBack()
    {
        // Hides only the confirmation group; the popup itself stays open.
        m_ClosePanel.SetActive(false);
    }
    #endregion

    #region -= void ClosePanelButtonClose() =-
    //------------------------------------------------------------
    void ClosePanelButtonClose()
    {
        // Also reached by SendMessage from LoadPPLPicTimer on a load timeout. It saves the toggle
        // before the close callback and the hide.
        LocalDataUtil.SetSmartPopupIsDailyCloseState(DynamicUIManager.g_eSmartPopupOrderType, m_toggleDailyClose.value);
                
        DynamicUIManager.SmartPopupCloseCallback();
        DynamicUIManager.HideSmartPoup();
    }
    #endregion

    /// <summary>
    /// Sends the entry stored in m_shopData_Set by the last buy click. It runs either straight from
    /// a buy handler or as a message box callback.
    /// </summary>
    private void SendIAPRegist()
    {
        // 상품 구매 요청 후 응답 확인 2014-04-30
        if(DynamicUIManager.m_shopData != null)
            NMIAPManager.instance.sendIAPRegist(DynamicUIManager.m_shopData_Set);
    }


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

	#region -= void OnClick_Buy_1() =-
	//------------------------------------------------------------
	public void OnClick_Buy_1()
    {
        // A slot can be bought only after its download attempt has ended. Its ID is then looked up
        // in the table again instead of reusing the entry from LoadCDNPic.
        if (m_bDownloadDone[0] == false)
            return;

        CashShopData kCurShopData = null;

        // On a missing entry the popup is hidden and an SDK warning is raised that includes the
        // entry, which is null at this point.
        if (GameFramework.Instance._CashShopTable.GetData((uint)m_aiShopIDs[0], out kCurShopData) == false)
        {
            DynamicUIManager.HideSmartPoup();
            GameFramework.Instance.SDK_Warring("SmartPopup_Set - OnClick_Buy_1() kCurShopData = " + kCurShopData, true);
            return;
        }

        // Stored before either path below, so SendIAPRegist sends this entry whether it is called
        // now or later from the message box.
        DynamicUIManager.m_shopData_Set = kCurShopData;

        // When IsChannelingOfAll is false and no GameManager instance exists, the popup stays open
        // and a message box takes OnGotoChanneling and SendIAPRegist as its callbacks. In every
        // other case the popup is hidden and the request is sent at once.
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

    #region -= void OnClick_Buy_2() =-
    //------------------------------------------------------------
    public void OnClick_Buy_2()
    {
        // Same flow as OnClick_Buy_1, for slot 1.
        if (m_bDownloadDone[1] == false)
            return;

        CashShopData kCurShopData = null;

        if (GameFramework.Instance._CashShopTable.GetData((uint)m_aiShopIDs[1], out kCurShopData) == false)
        {
            DynamicUIManager.HideSmartPoup();
            GameFramework.Instance.SDK_Warring("SmartPopup_Set - OnClick_Buy_2() kCurShopData = " + kCurShopData, true);
            return;
        }

        DynamicUIManager.m_shopData_Set = kCurShopData;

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

    #region -= void OnClick_Buy_3() =-
    //------------------------------------------------------------
    public void OnClick_Buy_3()
    {
        // Same flow as OnClick_Buy_1, for slot 2.
        if (m_bDownloadDone[2] == false)
            return;

        CashShopData kCurShopData = null;

        if (GameFramework.Instance._CashShopTable.GetData((uint)m_aiShopIDs[2], out kCurShopData) == false)
        {
            DynamicUIManager.HideSmartPoup();
            GameFramework.Instance.SDK_Warring("SmartPopup_Set - OnClick_Buy_3() kCurShopData = " + kCurShopData, true);
            return;
        }

        DynamicUIManager.m_shopData_Set = kCurShopData;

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



    #region -= bool AllIsDone() =-
    //------------------------------------------------------------
    public bool AllIsDone()
    {
        // Checks exactly three flags. A slot that never started a download keeps this false for
        // the popup's whole life.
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
        // An index outside 0..2 ends the coroutine without setting any flag.
        if (iIndex >= 3 || iIndex < 0)
            yield break;

        yield return new WaitForEndOfFrame();

        // An empty URL or a missing texture skips the request, but the slot is still marked done
        // below.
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

        // Whichever slot finishes last starts the fade, so the panel appears only when all three
        // are done.
        if (AllIsDone() && m_kPanel != null &&m_tweenAlpha != null)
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

        // SendMessage by name reaches ClosePanelButtonClose on whichever popup DynamicUIManager
        // holds as current; that method stores the toggle, runs the close callback and hides the
        // popup.
        if (AllIsDone() == false)
        {
            // 로딩 실패시 원래 로비로 돌아가기
            DynamicUIManager.m_CurSmartPopup.SendMessage("ClosePanelButtonClose");
        }
    }

    /// <summary>
    /// Initialized at construction, before Awake fills them by slot.
    /// </summary>
    private GameObject[] m_Button = new GameObject[3];
    private UILabel[] lbl_Price = new UILabel[3];

    private void SetLabelString()
    {
        // Buttons are found by the paths BuyButton_1..3/Label, so i runs 1..3 rather than 0..2.
        for (int i = 1; i <= 3; i ++)
        {
            UILabel label1 = GameUtil.FindChildRecursiveType<UILabel>(transform, "BuyButton_" + i + "/Label");
            GameUtil.SetLabelText(label1, StringManager.GetUIString(eUIString.UISTRING_IMMEDIATELY_BUY));
        }

        UILabel label2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Button_Back/Label");
        GameUtil.SetLabelText(label2, StringManager.GetUIString(eUIString.UISTRING_BACK));
        
        UILabel label3 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OutMessage/Button_Close/Label");
        GameUtil.SetLabelText(label3, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel label4 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_DailyClose/Label");
        GameUtil.SetLabelText(label4, StringManager.GetUIString(eUIString.UISTRING_DAILY_CLOSE));
    }
    #endregion


    #region -= void OnViewPurchaseWarning() =-
    //------------------------------------------------------------
    public GameObject PurchaseWarningPanel;
    public void OnViewPurchaseWarning()
    {
        if (lbl_text != null)
        {
            // Takes the URL tagged in the label text at the last UI hit point; the warning panel
            // is created only when that hit lands on a link.
            string _urlAtPosition = lbl_text.GetUrlAtPosition(UICamera.lastHit.point);
            if (string.IsNullOrEmpty(_urlAtPosition) == false && PurchaseWarningPanel != null)
            {
                Instantiate(PurchaseWarningPanel);
            }
        }
    }
    #endregion
}
