/*
 * Renders one shop slot and forwards purchase clicks on it. Awake caches every child widget by
 * name once and records the buy button's position and the background's height, which UpdateItem
 * later restores. UpdateItem looks up the shop row and its accessory row, then draws the name,
 * icon, price (normal or discount group), bonus text, free-draw state and flat-rate text. It can
 * start two coroutines: EventTimer re-runs UpdateItem when the event window closes, and
 * FreeCashTimer drives the free-draw progress bar. Clicks go through OnClickBuy, which may show
 * confirmation boxes before invoking buyHandler with the current table ID.
 */
using UnityEngine;
using System.Collections;

public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Callback that receives the shop table ID when a purchase is confirmed; the owner must assign
    /// buyHandler before any non-Cash click or confirmed Cash purchase reaches OnBuyHandler.
    /// </summary>
    public delegate void BuyHandler(int shopTableID);
    public BuyHandler buyHandler;

    public UIAtlas TopMenuAtlas;
    public UIAtlas MainUIAtlas;

    /// <summary>
    /// Layout used only for Cash items: UpdateItem moves the buy button to ItemPurchaseBuyButtonPos
    /// and stretches the background to this height.
    /// </summary>
    public int ItemPurchaseBackgroundHeight;
    public Vector3 ItemPurchaseBuyButtonPos;
    /// <summary>
    /// Captured from the prefab in Awake so every non-Cash category can undo the Cash layout when
    /// the slot is reused.
    /// </summary>
    int m_iNormalBackgroundHeight = 0;
    Vector3 m_NormalBuyButtonPos;

    UISprite BackGround;
    Transform button_transform;
    UIButton buyButton;

    UILabel nameLabel;
    UILabel descriptionLabel;

    UISprite bigIconSprite;
    UISprite m_spriteIconBackground;

    GameObject priceNormal;
    UILabel normal_goldCountLabel;
    UISprite normal_goldSprite;

    GameObject priceDiscount;
    UISprite discount_goldSprite;
    UILabel discount_originCountLabel;
    UILabel discount_discountLabel;
    UILabel discount_deco;

    //기타... 아이템 정보
    GameObject GroupBonusInfo;
    UILabel bonusInfoLabel;
    [System.NonSerialized]
    public Transform GroupFreeLottery;
    UILabel freeLottery_ButtonLabel;
    UILabel freeLottery_ProgLabel;
    UIProgressBar freeLottery_Prog;

    /// <summary>
    /// Stays -1 until UpdateItem or after SetETCDefault; OnClickBuy does nothing while it is -1.
    /// </summary>
    int shopTableID = -1;

    ShopCategoryType shopCategoryType = ShopCategoryType.None;
    /// <summary>
    /// Event record for this slot, taken from SceneShop.instance.m_dicEvent; null means no event
    /// bonus text.
    /// </summary>
    RecvEventData m_kShopEvent;
    [System.NonSerialized]
    public RecvFreeCash m_kFreeCash;
    /// <summary>
    /// Handles of the running coroutines, kept so UpdateItem can stop the old ones before starting
    /// new ones and each slot runs at most one timer of each kind.
    /// </summary>
    Coroutine m_kFreeCashTimer;
    Coroutine m_kEventTimer;

    Transform Button_GachaList;
    public GachaListPanel m_PanelGachaList;

    Transform Group_Flatrate;
    // 플랫레이트 라벨들
    UILabel Label_flatRateShop;
    UILabel Label_flatRateShop_Price_1;
    UILabel Label_flatRateShop_Price_2;

    /// <summary>
    /// Every lookup here depends on the child names in the prefab; a renamed child leaves its field
    /// null and later calls on it fail.
    /// </summary>
    void Awake()
    {
        nameLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Name");
        descriptionLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Description");

        bigIconSprite = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Icon_Big");
        m_spriteIconBackground = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Icon_Background");
        button_transform = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_Buy");
        buyButton = button_transform.GetComponent<UIButton>();

        priceNormal = button_transform.FindChild("Group_NonDiscount").gameObject;
        normal_goldCountLabel = GameUtil.FindChildRecursiveType<UILabel>(priceNormal.transform, "Label_Count");
        normal_goldSprite = GameUtil.FindChildRecursiveType<UISprite>(priceNormal.transform, "Sprite_Coin");

        priceDiscount = button_transform.FindChild("Group_Discount").gameObject;
        discount_goldSprite = GameUtil.FindChildRecursiveType<UISprite>(priceDiscount.transform, "Sprite_Coin");
        discount_originCountLabel = GameUtil.FindChildRecursiveType<UILabel>(priceDiscount.transform, "Label_OriginCount");
        discount_discountLabel = GameUtil.FindChildRecursiveType<UILabel>(priceDiscount.transform, "Label_Discount");
        discount_deco = GameUtil.FindChildRecursiveType<UILabel>(priceDiscount.transform, "Label_Deco");

        GroupBonusInfo = transform.Find("Sprite_BonusInfo").gameObject;
        bonusInfoLabel = GameUtil.FindChildRecursiveType<UILabel>(GroupBonusInfo.transform, "Label_BonusInfo");

        GroupFreeLottery = button_transform.FindChild("Group_FreeLottery");
        freeLottery_ButtonLabel = GameUtil.FindChildRecursiveType<UILabel>(GroupFreeLottery.transform, "FreeLottery_Label");
        GameUtil.SetLabelText(freeLottery_ButtonLabel, StringManager.GetUIString(eUIString.UISTRING_SHOP_FREECASH));
        freeLottery_ProgLabel = GameUtil.FindChildRecursiveType<UILabel>(GroupFreeLottery.transform, "ProgressBar_Label");
        freeLottery_Prog = GameUtil.FindChildRecursiveType<UIProgressBar>(GroupFreeLottery.transform, "ProgressBar");

        // Taken before any UpdateItem call, so it holds the prefab's original layout.
        m_NormalBuyButtonPos = button_transform.localPosition;
        BackGround = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Background");
        m_iNormalBackgroundHeight = BackGround.height;

        Button_GachaList = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_GachaList");
        Button_GachaList.gameObject.SetActive(false);

        Group_Flatrate = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_flatrate");

        Label_flatRateShop = GameUtil.FindChildRecursiveType<UILabel>(Group_Flatrate, "Label_flatRateShop");
        Label_flatRateShop_Price_1 = GameUtil.FindChildRecursiveType<UILabel>(Group_Flatrate, "Label_flatRateShop_Price_1");
        Label_flatRateShop_Price_2 = GameUtil.FindChildRecursiveType<UILabel>(Group_Flatrate, "Label_flatRateShop_Price_2");

        Group_Flatrate.gameObject.SetActive(false);

        SetLabelString();
    }

    // 값을 설정하고 아이템을 업데이트
    public void UpdateItem(int shopTableID)
    {
        // The ID is stored before the table lookups, so even when a lookup fails and the method
        // returns early, clicks and timers use the new ID.
        this.shopTableID = shopTableID;

        CashShopData kData;
        if (!GameFramework.Instance._CashShopTable.GetData((uint)shopTableID, out kData))
            return;

        AccessoryData kAccData;
        // The accessory row is read only for CashUseType in the Lottery branch, but a missing row
        // still stops the whole update.
        if (!GameFramework.Instance._AccessoryTable.GetData((uint)kData.itemTableID, out kAccData))
            return;

        shopCategoryType = kData.category;

        nameLabel.text = kData.name;
        descriptionLabel.text = kData.description;

        bigIconSprite.spriteName = kData.iconName;

        // Default visibility from the global discount; the Cash and iSpecial branches below
        // override it to always show the normal price.
        priceNormal.SetActive(SceneShop.DiscountValue <= 0);
        priceDiscount.SetActive(SceneShop.DiscountValue > 0);
        discount_deco.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_SHOP_DISCOUNT_DECO),
                                           SceneShop.DiscountValue.ToString("N0"));

        int actualPrice = 0;
        // Category only decides layout here; the price branches below are chosen by which price
        // field is positive, in order cash/cashWon, juwel, friendPoint, iSpecial, then gold.
        if (kData.category == ShopCategoryType.Cash)
        {
            //캐시 판매 아이템은 백그라운드를 조금 더 길게뛴다.
            button_transform.localPosition = ItemPurchaseBuyButtonPos;
            BackGround.SetDimensions(BackGround.width, ItemPurchaseBackgroundHeight);
        }
        else if (kData.category == ShopCategoryType.Lottery)
        {
            // The gacha list button is shown for every lottery item except Wing ones.
            if (kAccData.CashUseType == CashUseType.Wing)
            {
                Button_GachaList.gameObject.SetActive(false);
            }
            else
            {
                Button_GachaList.gameObject.SetActive(true);
            }
            if (null != m_spriteIconBackground && kData.juwel > 0)
            {
                m_spriteIconBackground.spriteName = "BgHeroshopHigh";
            }
            button_transform.localPosition = m_NormalBuyButtonPos;
            BackGround.SetDimensions(BackGround.width, m_iNormalBackgroundHeight);
        }
        else
        {
            //기타 판매 아이템은 버튼 포지션 및 백그라운드 크기를 원래대로..
            button_transform.localPosition = m_NormalBuyButtonPos;
            BackGround.SetDimensions(BackGround.width, m_iNormalBackgroundHeight);
        }

        // Real-money price. When the store SKU is not known, Android shows cash with the dollar
        // sprite and iPhone shows cashWon with the won sprite; on other platforms the label keeps
        // its old text.
        if (kData.cash > 0f || kData.cashWon > 0f)
        {
            priceNormal.SetActive(true);
            priceDiscount.SetActive(false);

            // 구글 샵에서 로컬별 가격 정보를 가져온다.
            NetmarbleS.IAP.IAPSku sku = NMIAPManager.instance.GetIAPSku(kData.android);
            if (sku == null)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    normal_goldCountLabel.text = string.Format("{0:#,##0.##}", kData.cash);
                    normal_goldSprite.spriteName = "dollar icon";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    normal_goldCountLabel.text = string.Format("{0:#,##0.##}", kData.cashWon);
                    normal_goldSprite.spriteName = "won icon";
                }

                normal_goldSprite.atlas = MainUIAtlas;
            }
            else
            {
                //설레이트 바이 선물표시위해 GAME UTIL함수 이용안함.
                string sPrice = sku.getCurrencySymbol() + " " + string.Format("{0:#,##0.##}", kData.cashWon);

                // With a SKU the currency symbol is text, so the coin sprite is cleared; e.g.
                // symbol "$" and cashWon 1234.5 give "$ 1,234.5".
                normal_goldCountLabel.text = sPrice;
                normal_goldSprite.atlas = null;
                normal_goldSprite.spriteName = string.Empty;
            }
        }
        else if (kData.juwel > 0)
        {
            actualPrice = kData.juwel;

            // With a discount, the original price and the reduced price from GetDiscountPrice are
            // written to the discount group and the normal label is left untouched.
            if (SceneShop.DiscountValue > 0)
            {
                discount_goldSprite.atlas = TopMenuAtlas;
                discount_goldSprite.spriteName = "icon_garnet_001";
                discount_goldSprite.MakePixelPerfect();

                discount_originCountLabel.text = actualPrice.ToString("N0");
                discount_discountLabel.text = GameUtil.GetDiscountPrice(actualPrice, SceneShop.DiscountValue).ToString("N0");
            }
            else
            {
                normal_goldCountLabel.text = actualPrice.ToString("N0");
                normal_goldSprite.atlas = TopMenuAtlas;
                normal_goldSprite.spriteName = "icon_garnet_001";
                normal_goldSprite.MakePixelPerfect();
            }
        }
        else if (kData.friendPoint > 0)
        {
            actualPrice = kData.friendPoint;

            if (SceneShop.DiscountValue > 0)
            {
                discount_goldSprite.atlas = TopMenuAtlas;
                discount_goldSprite.spriteName = "friend ship icon";
                discount_goldSprite.MakePixelPerfect();

                discount_originCountLabel.text = actualPrice.ToString("N0");
                discount_discountLabel.text = GameUtil.GetDiscountPrice(actualPrice, SceneShop.DiscountValue).ToString("N0");
            }
            else
            {
                normal_goldCountLabel.text = actualPrice.ToString("N0");
                normal_goldSprite.atlas = TopMenuAtlas;
                normal_goldSprite.spriteName = "friend ship icon";
                normal_goldSprite.MakePixelPerfect();
            }
        }
        else if (kData.iSpecial > 0)
        {
            // This currency ignores the discount and always uses the normal price group.
            actualPrice = kData.iSpecial;

            priceNormal.SetActive(true);
            priceDiscount.SetActive(false);

            normal_goldCountLabel.text = actualPrice.ToString("N0");
            normal_goldSprite.atlas = TopMenuAtlas;
            normal_goldSprite.spriteName = "icon_sc_001";
            normal_goldSprite.MakePixelPerfect();
        }
        else
        {
            // Fallback when no other price is positive, so a row with every price at zero shows
            // gold 0.
            actualPrice = kData.gold;

            if (SceneShop.DiscountValue > 0)
            {
                discount_goldSprite.atlas = TopMenuAtlas;
                discount_goldSprite.spriteName = "icon_gold_001";
                discount_goldSprite.MakePixelPerfect();

                discount_originCountLabel.text = actualPrice.ToString("N0");
                discount_discountLabel.text = GameUtil.GetDiscountPrice(actualPrice, SceneShop.DiscountValue).ToString("N0");
            }
            else
            {
                normal_goldCountLabel.text = actualPrice.ToString("N0");
                normal_goldSprite.atlas = TopMenuAtlas;
                normal_goldSprite.spriteName = "icon_gold_001";
                normal_goldSprite.MakePixelPerfect();
            }
        }

        
        // 이벤트
        m_kShopEvent = null;
        // The running timer is stopped through its stored handle.
        if (m_kEventTimer != null) { StopCoroutine(m_kEventTimer); m_kEventTimer = null; }
        // The event is re-read on every update; after EventTimer removes the key, the follow-up
        // UpdateItem starts no new timer.
        if( (SceneShop.instance != null) && (SceneShop.instance.m_dicEvent.ContainsKey(shopTableID) == true) )
        {
            m_kShopEvent = SceneShop.instance.m_dicEvent[shopTableID];
            m_kEventTimer = StartCoroutine(EventTimer());
        }
        // Empty when there is no event, so the branches below pick table message plus event, event
        // only, or nothing.
        string eventString = GetEventString();
        if(kData.strMessage.Length > 0)
        {
            GroupBonusInfo.SetActive(true);
            // Real line breaks in the table message are turned into markers that GetLineFeed
            // converts back.
            string str = kData.strMessage.Replace("\n", "\\n");
            // The event line goes on a new line only when there is a table message before it.
            if(eventString.Length > 0) { eventString = "\\n" + eventString; }
            str += eventString;
            int enterFind = str.IndexOf("n");
            if(enterFind < 0)
            { 
                bonusInfoLabel.transform.localPosition = Vector3.zero;
            }
            bonusInfoLabel.text = GameUtil.GetLineFeed(str);
        }
        else if(eventString.Length > 0)
        {
            GroupBonusInfo.SetActive(true);
            // The event text alone also passes through GetLineFeed, so markers in the UI string
            // become line breaks.
            bonusInfoLabel.text = GameUtil.GetLineFeed(eventString);

            int enterFind = eventString.IndexOf("n");
            if(enterFind < 0)
            { 
                bonusInfoLabel.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            // The text is cleared as well as hidden, so a reused slot keeps no old bonus text.
            bonusInfoLabel.text = string.Empty;
            GroupBonusInfo.SetActive(false);
        }
        // 무료 뽑기
        m_kFreeCash = null;
        // The running timer is stopped through its stored handle.
        if (m_kFreeCashTimer != null) { StopCoroutine(m_kFreeCashTimer); m_kFreeCashTimer = null; }
        // Without SceneShop.instance, the free-draw group and background sprite are left as they
        // were.
        if(SceneShop.instance != null)
        {
            string spriteName = "BgSlot";
            // When there is a free-draw record, the group is not hidden here; FreeCashTimer shows
            // it or switches it to the used state.
            if(SceneShop.instance.m_dicFreeCash.ContainsKey(shopTableID))
            {
                m_kFreeCash = SceneShop.instance.m_dicFreeCash[shopTableID];
                m_kFreeCashTimer = StartCoroutine(FreeCashTimer());
            }
            else
            {
                spriteName = "BgSlot";
                GroupFreeLottery.gameObject.SetActive(false);
            }
            // Etc items use BgSlot2 whether or not there is a free draw.
            if(kData.category == ShopCategoryType.Etc)
            {
                spriteName = "BgSlot2";
            }
            BackGround.spriteName = spriteName;
        }

        // 스프라이트 폭 조절
        GameUtil.RePostionSettonUISpriteAndUILabel(normal_goldSprite, normal_goldCountLabel, false, 5.0f, 10.0f,1.0f);
        // Keeps the discount coin's shape: width = height × aspect, e.g. height 40 with ratio 1.5
        // gives width 60.
        float ratio = GameUtil.GetSpriteAspectValue(discount_goldSprite);
        discount_goldSprite.width = (int)((float)discount_goldSprite.height * ratio);

        // 플랫레이트 구매시 문구 넣기
        Group_Flatrate.gameObject.SetActive(false);
        // The flat-rate group is hidden first and shown again only for the configured flat-rate
        // ID, so a reused slot does not keep it.
        if(shopTableID == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID))
        {
            Group_Flatrate.gameObject.SetActive(true);

            Label_flatRateShop.text = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_SHOP_MONTHLYRUBY_IMMEDIATE));
            Label_flatRateShop_Price_1.text = StringManager.GetUIString(eUIString.UISTRING_SHOP_MONTHLYRUBY_DISCOUNT1);
            Label_flatRateShop_Price_2.text = StringManager.GetUIString(eUIString.UISTRING_SHOP_MONTHLYRUBY_DISCOUNT2);
        }
    }
    /// <summary>
    /// Formats the event bonus count with N0 into the bonus UI string, e.g. 1500 becomes "1,500" in
    /// an English culture.
    /// </summary>
    string GetEventString()
    {
        if(m_kShopEvent == null) { return string.Empty; }        
        string strPlus = StringManager.GetUIString(eUIString.UISTRING_SHOP_EVENT_BONUS);
        string msg1 = string.Format(strPlus, m_kShopEvent.g_iEventCount.ToString("N0"));
        return msg1;
    }
    /// <summary>
    /// Runs until the cooldown ends, then switches the slot to the used state. If the shop row
    /// lookup fails it goes straight to UpdateFreeCash; if SceneShop.instance disappears it stops
    /// without switching.
    /// </summary>
    IEnumerator FreeCashTimer()
    {
        string format = StringManager.GetUIString(eUIString.UISTRING_SHOP_FREECASH_TIMER);
        string message = string.Empty;
        CashShopData kData;
        if(GameFramework.Instance._CashShopTable.GetData((uint)shopTableID, out kData))
        {
            // The draw becomes available cooltime minutes after the recorded end time.
            System.DateTime expireTime = m_kFreeCash.g_tEndData.AddMinutes(kData.cooltime);
            while(true)
            {
                // UpdateItem sets this to null before stopping the coroutine, so this check also
                // ends a timer from an earlier item.
                if(m_kFreeCash == null) { yield break; }
                // 남아 있을때
				if( expireTime.CompareTo( GlobalUtils.GetNowTime() ) == 1 )
                {
                    priceNormal.SetActive(SceneShop.DiscountValue <= 0);
                    priceDiscount.SetActive(SceneShop.DiscountValue > 0);
                    GroupFreeLottery.gameObject.SetActive(true);
                    
					System.TimeSpan endTime = expireTime - GlobalUtils.GetNowTime();
                    // Remaining time in whole minutes, seconds dropped; with cooltime 60 and 0
                    // days, 0 h, 15 min left the bar shows 1 - 15/60 = 0.75.
                    float currTimer = endTime.Days * 60 * 24 + endTime.Hours * 60 + endTime.Minutes;
                    freeLottery_Prog.value = 1.0f - (currTimer / (float)kData.cooltime);
                    message = string.Format(format, endTime.Days, endTime.Hours, endTime.Minutes);
                    freeLottery_ProgLabel.text = message;
                    freeLottery_ButtonLabel.gameObject.SetActive(false);
                }
                else
                {
                    // Reached once the expiry is no longer later than now, so the used state below
                    // is applied.
                    break;
                }

                // Checked after the first redraw, so one tick is drawn even if the shop scene is
                // gone.
                if (SceneShop.instance == null) { yield break; }
                yield return new WaitForSeconds(1);   
            }
        }

        // 사용했다면.. 버튼 비활성화.. 프로그레스바 비활성화.. 문구가 달라짐
        UpdateFreeCash();
    }
    /// <summary>
    /// Used state: both price groups hidden, progress bar hidden, the used text shown in its label,
    /// the button label shown again and the BgSlot2 background set.
    /// </summary>
    void UpdateFreeCash()
    {
        priceNormal.SetActive(false);
        priceDiscount.SetActive(false);
        GroupFreeLottery.gameObject.SetActive(true);
        freeLottery_Prog.gameObject.SetActive(false);
        freeLottery_ProgLabel.text = StringManager.GetUIString(eUIString.UISTRING_SHOP_FREECASH_USED);
        freeLottery_ButtonLabel.gameObject.SetActive(true);
        BackGround.spriteName = "BgSlot2";
    }
    /// <summary>
    /// Polls once a second while now lies within [g_tStartDate, g_tEndDate]. On leaving that window
    /// it removes the event from the shop's dictionary and redraws the slot without the bonus.
    /// </summary>
    IEnumerator EventTimer()
    {
        while(true)
        {
            if(m_kShopEvent == null) { yield break; }
            // Also ends at once if the event has not started yet, so a future event is removed on
            // the first check.
            if( GlobalUtils.GetNowTime().CompareTo(m_kShopEvent.g_tStartDate) < 0 || GlobalUtils.GetNowTime().CompareTo(m_kShopEvent.g_tEndDate) > 0)
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }

        if (SceneShop.instance == null) { yield break; }

        if(SceneShop.instance.m_dicEvent.ContainsKey(shopTableID) == true)
        {
            SceneShop.instance.m_dicEvent.Remove(shopTableID);
        }
        // Run after the removal so the redraw finds no event and starts no new EventTimer.
        UpdateItem(shopTableID);
    }
    /// <summary>
    /// Resets the slot to a placeholder; setting shopTableID to -1 makes OnClickBuy ignore clicks.
    /// </summary>
    void SetETCDefault()
    {
        priceNormal.SetActive(false);
        priceDiscount.SetActive(false);

        nameLabel.text = StringManager.GetUIString(eUIString.UISTRING_SHOP_SELECT_ITEM);
        descriptionLabel.text = string.Empty;

        bigIconSprite.spriteName = "Shop_Icon23";

        shopTableID = -1;

        bonusInfoLabel.text = string.Empty;
        GroupBonusInfo.SetActive(false);
    }

    /// <summary>
    /// Only Cash items may show confirmation boxes first; every other category calls the buy
    /// handler at once.
    /// </summary>
    void OnClickBuy()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        //기타 판매품은 구매 버튼을 눌러도 아무작동 하지 않게..
        if (shopTableID > -1)
        {
            if (ShopCategoryType.Cash == shopCategoryType)
            {
                // Without channeling and without a GameManager, the player gets a box whose
                // user-string choice calls OnGotoChanneling and whose yes choice continues to
                // OnBuyWarring.
                if (false == GlobalUtils.IsChannelingOfAll())
                {
                    if (null == GameManager.instance)
                    {
                        DynamicUIManager.ShowMessageBox(
                            StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_IAP_CASH_CONNECT),
                            eMessageBox.MSG_TYPE_YES_USER_STRING_NO,
                            OnGotoChanneling,
                            OnBuyWarring,
                            989);
                    }
                    else
                    {
                        int iflatRateID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID);

                        // The flat-rate item gets a yes/no warning first; confirming calls
                        // OnBuyWarring.
                        if (shopTableID == iflatRateID)
                        {
                            DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_FLATRATE_BUY_WARRING),
                                                eMessageBox.MSG_TYPE_YES_NO, OnBuyWarring);
                        }
                        else
                        {
                            OnBuyWarring();
                        }
                    }
                }
                else
                {
                    int iflatRateID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID);

                    if (shopTableID == iflatRateID)
                    {
                        DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_FLATRATE_BUY_WARRING),
                                            eMessageBox.MSG_TYPE_YES_NO, OnBuyWarring);
                    }
                    else
                    {
                        OnBuyWarring();
                    }
                }
            }
            else
            {
                // Non-Cash purchases skip every box and go to the buyHandler callback with no
                // confirmation.
                OnBuyHandler();
            }
        }
    }
    /// <summary>
    /// Opens the option info screen only when TopMenuPanel exists; otherwise nothing happens.
    /// </summary>
    void OnGotoChanneling()
    {
        if (null != TopMenuPanel.instance)
        {
            TopMenuPanel.instance.GotoOptionInfo();
        }
    }
    /// <summary>
    /// Final step of each purchase path; passes the slot's current table ID to the owner.
    /// </summary>
    void OnBuyHandler()
    {
        buyHandler(shopTableID);
    }
    /// <summary>
    /// For the flat-rate ID, buyHandler runs only after the yes/no box is confirmed; other IDs go
    /// straight through.
    /// </summary>
    void OnBuyWarring()
    {
        int iflatRateID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID);

        if (shopTableID == iflatRateID)
        {
            DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_FLATRATE_BUY_WARRING),
                                eMessageBox.MSG_TYPE_YES_NO, OnBuyHandler);
        }
        else
        {
            OnBuyHandler();
        }
    }

    //상점 가차 리스트..
    void OnGachaList()
    {
        // A new panel is made on each click from the m_PanelGachaList template and set to the UI_0
        // layer.
        GachaListPanel GachPanel = (Instantiate(m_PanelGachaList) as GachaListPanel);
        GlobalUtils.SetLayer(GachPanel.gameObject, LayerMask.NameToLayer("UI_0"));
        // Needs an active object named Panel_Shop in the scene; the panel is reset to local origin
        // and unit scale under it before the gacha list for this table ID is filled.
        GachPanel.transform.parent = GameObject.Find("Panel_Shop").transform;
        GachPanel.transform.localPosition = Vector3.zero;
        GachPanel.transform.localScale = Vector3.one;
        GachPanel.GetComponent<GachaListPanel>().SetGachaData(shopTableID);
    }

    /// <summary>
    /// Sets the text on the gacha list button, found by its child path.
    /// </summary>
    void SetLabelString()
    {
        UILabel kLabel;
        kLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GachaList/Label");
        GameUtil.SetLabelText(kLabel, StringManager.GetUIString(eUIString.UISTRInG_SHOP_HIRE_INFO));
    }
}
