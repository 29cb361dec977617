/*
 * Shows one shop item row: it looks up a shop entry and its accessory by ID, fills in the icon,
 * name and gold price, and restores the toggle's checked state from PlayerPrefs into both the UI
 * and the shared selection dictionary. If the row's reward buff is still valid, the price reads as
 * free and the toggle is forced on. Rows with missing data are hidden.
 */
using UnityEngine;

public class ConsumeItem : MonoBehaviour
{
    public int shopTableID;    
    public int PrefID;
    public Transform receiver;    
    /// <summary>
    /// Owned by the parent and keyed by shopTableID. It must be non-null before UpdateUI runs.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, bool> parent_selectedItems;
    public string playerPref_key;

    private UISprite    item_Icon;
    private UILabel     price_label;
    private UILabel     Label_Item_Name;

    public bool isReward;
    private int itemPrice;
    public int buffRewardTableID = -1;  //appserver GlobalValue : RewardBuff
    void Start()
    {    
        UpdateUI();
    }

    public bool UpdateUI()
    {
        item_Icon = transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
        price_label = transform.FindChild("Label_Price").GetComponent<UILabel>();
        Label_Item_Name = transform.FindChild("Label_ItemName").GetComponent<UILabel>();

        // IDs of zero or below, or IDs missing from either table, hide the row and return false
        // before the toggle or dictionary are touched.
        if (shopTableID <= 0)
        {
            gameObject.SetActive(false);
            return false;
        }

        CashShopData _cashShopData;
        if (GameFramework.Instance._CashShopTable.GetData((uint)shopTableID, out _cashShopData) == false)
        {
            gameObject.SetActive(false);
            return false;
        }

        AccessoryData _accessoryData;
        if (GameFramework.Instance._AccessoryTable.GetData((uint)_cashShopData.itemTableID, out _accessoryData) == false)
        {
            gameObject.SetActive(false);
            return false;
        }

        gameObject.SetActive(true);

        Label_Item_Name.text = _cashShopData.name;

        item_Icon.spriteName = _cashShopData.iconName;                
        itemPrice = _cashShopData.gold;
                
        // The key joins the prefix with PrefID, so "buy" and 3 give "buy3". A missing key reads as
        // 0, which means unselected.
        int retrievedValue = PlayerPrefs.GetInt(playerPref_key + PrefID.ToString());        
        bool retrievedBool = System.Convert.ToBoolean(retrievedValue);
                
        transform.GetComponent<UIToggle>().value = retrievedBool;
        parent_selectedItems[shopTableID] = retrievedBool;
        
        // This runs after the saved state is applied, so a valid reward overrides the toggle to
        // checked, while the dictionary keeps the saved value.
        SetPriceFree(RecvGlobalValue.GetValidPeriodItem(buffRewardTableID));

        return true;
    }

    void SetPriceFree( bool _enable=false )
    {
        if (_enable)
        {
               transform.GetComponent<UIToggle>().value = true;
               price_label.text = StringManager.GetUIString(eUIString.UISTRING_PRICE_FREE);
        }
        else
        {            
            // "N0" groups digits and drops decimals, so 12500 shows as "12,500" under an English
            // culture.
            price_label.text = itemPrice.ToString("N0");
        }

        isReward = _enable;
    }
}
