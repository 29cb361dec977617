/*
 * Shows a confirmation popup before a shop purchase. SetMessageBox looks up the item by ID, picks
 * one currency icon and price, and hands them to SetButton, which shows either the normal price or
 * a discounted one. Buy and cancel callbacks each run at most once, after which the popup closes
 * through the framework's panel stack. A static instance field points at the live popup until
 * CloseCallBack clears it.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

public delegate void MessageBoxBuy();
public delegate void MessageBoxCancle();

public class BuyMessageBoxPanel : MonoBehaviour {
    /// <summary>
    /// Set in Awake and reset to null in CloseCallBack just before the object is destroyed.
    /// </summary>
    public static BuyMessageBoxPanel instance = null;
    
    MessageBoxBuy messageBoxBuy = null;
    MessageBoxCancle messageBoxCancle = null;
    
    UILabel goodsName_label = null;
    
    GameObject Group_Normal = null;
    UISprite normal_cost_sprite = null;
    UILabel normal_price_label = null;
    
    GameObject Group_Discount = null;
    UISprite discount_cost_sprite = null;
    UILabel discount_origin_price_label = null;
    UILabel discount_price_label = null;
    
    float priceValue = 0.0f;
    CashShopData m_shopData = null;
    
    private string costSpriteName = string.Empty;
    private string strSymbol = string.Empty;
    
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }

        instance = this;

        GameFramework.Instance.Panel_add(gameObject);
        
        goodsName_label = transform.FindChild("Label_ItemName").GetComponent<UILabel>();
        
        Group_Normal = transform.FindChild("Group_Normal").gameObject;
        normal_cost_sprite = Group_Normal.transform.FindChild("Sprite_Cost").GetComponent<UISprite>();
        normal_price_label = Group_Normal.transform.FindChild("Label_Price").GetComponent<UILabel>();
        
        Group_Discount = transform.FindChild("Group_Discount").gameObject;
        discount_cost_sprite = Group_Discount.transform.FindChild("Sprite_Cost").GetComponent<UISprite>();
        discount_origin_price_label = Group_Discount.transform.FindChild("Label_OriginPrice").GetComponent<UILabel>();
        discount_price_label = Group_Discount.transform.FindChild("Label_DiscountPrice").GetComponent<UILabel>();
        
        transform.FindChild("Label_Message").GetComponent<UILabel>().text = StringManager.GetGameMessage(eGameMessage.MESSAGE_SHOP_BUYCHECK);
        transform.FindChild("Button_Ok").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        transform.FindChild("Button_Cancle").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
    }
    
    public void SetMessageBox(int shopDataID, MessageBoxBuy buyFunc = null, MessageBoxCancle cancleFunc = null)
    {
        messageBoxBuy = buyFunc;
        messageBoxCancle = cancleFunc;
        
        // If the ID is not in the table, an unknown-error box is shown and the popup closes when
        // the user presses OK.
        if (GameFramework.Instance._CashShopTable.GetData((uint)shopDataID, out m_shopData) == true)
        {
            goodsName_label.text = m_shopData.name;

            strSymbol = string.Empty;
            costSpriteName = string.Empty;
            priceValue = 0.0f;
            // Currency is chosen in priority order: real money, then juwel, friend points,
            // special, and gold when none of the others is positive. With a known IAP SKU, its
            // currency symbol prefixes cashWon. Without one, Android shows cash with a dollar
            // icon, iPhone shows cashWon with a won icon, and other platforms keep an empty sprite
            // and a price of 0.
            if (m_shopData.cash > 0 || m_shopData.cashWon > 0)
            {
                NetmarbleS.IAP.IAPSku iapSku = NMIAPManager.instance.GetIAPSku(m_shopData.android);
                if (iapSku == null)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        costSpriteName = "dollar icon";
                        priceValue = m_shopData.cash;
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        costSpriteName = "won icon";
                        priceValue = m_shopData.cashWon;
                    }
                }
                else
                {
                    // A trailing space separates the symbol from the formatted number.
                    strSymbol = iapSku.getCurrencySymbol() + " ";
                    priceValue = m_shopData.cashWon;
                }
            }
            else if (m_shopData.juwel > 0)
            {
                costSpriteName = "icon_garnet_001";
                priceValue = m_shopData.juwel;
            }
            else if (m_shopData.friendPoint > 0)
            {
                costSpriteName = "friend ship icon";
                priceValue = m_shopData.friendPoint;
            }
            else if (m_shopData.iSpecial > 0)
            {
                costSpriteName = "icon_sc_001";
                priceValue = m_shopData.iSpecial;
            }
            else
            {
                costSpriteName = "icon_gold_001";
                priceValue = m_shopData.gold;
            }

            SetButton();
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, new OkButtonCallbackFun(OnClose));
        }
    }
    
    
    public void SetButton()
    {
        normal_cost_sprite.spriteName = costSpriteName;
        // Width is the height times the sprite's aspect value, so height 20 with aspect 1.5 gives
        // width 30.
        normal_cost_sprite.width = System.Convert.ToInt32((GameUtil.GetSpriteAspectValue(normal_cost_sprite) * normal_cost_sprite.height));
        
        discount_cost_sprite.spriteName = costSpriteName;
        discount_cost_sprite.width = System.Convert.ToInt32((GameUtil.GetSpriteAspectValue(discount_cost_sprite) * discount_cost_sprite.height));

        // The format adds group separators and at most two decimals, so 1234.5 shows as "1,234.5"
        // and 1000 as "1,000", using the current culture's separators.
        string priceStr = strSymbol + string.Format("{0:#,##0.##}", priceValue);
        normal_price_label.text = priceStr;
        discount_origin_price_label.text = priceStr;
        // The price is cast to int first, so any fraction is dropped before the discount is
        // computed.
        discount_price_label.text = strSymbol + GameUtil.GetDiscountPrice((int)priceValue, SceneShop.DiscountValue);

        bool isDiscount = (SceneShop.DiscountValue > 0);
        
        // 프리미엄에는 할인을 적용하지 않는다.
        Group_Normal.SetActive(!isDiscount || m_shopData.iSpecial > 0);
        // Exactly one group is active: the discount group only when a discount exists and the item
        // has no special price.
        Group_Discount.SetActive(isDiscount && m_shopData.iSpecial <= 0);
    }
    
    void OnButtonBuy()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // The callback is cleared before closing, so a second press cannot run it again.
        if(messageBoxBuy != null)
            messageBoxBuy();
        messageBoxBuy = null;
        OnClose();
    }
    
    void OnButtonCancle()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        
        if(messageBoxCancle != null)
            messageBoxCancle();
        messageBoxCancle = null;
        OnClose();
    }
    
    void OnClose()
    {
        GameFramework.Instance.Panel_close();
    }
    
    void CloseCallBack()
    {
        // Clearing the static reference lets the next popup's Awake find it null.
        instance = null;
        Destroy(gameObject);
    }
}
