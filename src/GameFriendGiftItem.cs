/*
 * Fills the panel of rewards for asking friends for gifts. It registers the panel with
 * GameFramework, writes localized captions and marks each reward tier the player's request count
 * has reached. Tiers unlock at 3, 5 and 10 requests and add up, so a count of 7 checks the first
 * two. SetItem then fills each tier slot's name, description and icon from that tier's global
 * table entry and the cash-shop item it points to.
 */
using UnityEngine;

public class GameFriendGiftItem : MonoBehaviour
{
    private const int MAX_BACKGROUND = 3;
    public UILabel lbl_item01 = null;
    public UILabel lbl_item02 = null;
    public UILabel lbl_item03 = null;

    public UILabel lbl_succesNum = null;
    public GameObject[] go_GiftItem = null;
    public GameObject go_Succes = null;

    public void SetGiftItem()
    {
        GameFramework.Instance.Panel_add(this.gameObject);

        string strText = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FRIEND_PESTER_COMPLETE));
        lbl_item01.text = strText;
        lbl_item02.text = strText;
        lbl_item03.text = strText;

        ((UILabel)transform.Find("Present/Item04/lbl_name").GetComponent<UILabel>()).text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_PESTER_COUNT);

        // Hidden first so that only the tiers reached below turn their text back on.
        lbl_item01.enabled = false;
        lbl_item02.enabled = false;
        lbl_item03.enabled = false;

        string count = StringManager.GetUIString(eUIString.UISTRING_FRIEND_GIFTPLEASE_COUNT);

        // N0 adds group separators, e.g. 1234 shows as 1,234.
        lbl_succesNum.text = string.Format(count, RecvGlobalValue.g_pester_cnt.ToString("N0"));

        // Sized for three tiers, and the checks below use slots 0 to 2, so go_GiftItem is expected
        // to hold exactly three entries.
        GameObject[] objCheckImg = new GameObject[MAX_BACKGROUND];
        for (int i = 0; i < go_GiftItem.Length; ++i)
        {
            objCheckImg[i] = go_GiftItem[i].transform.Find("Group_Check").GetComponent<Transform>().gameObject;
            objCheckImg[i].SetActive(false);
        }

        // Each threshold is tested on its own, so a count of 10 or more lights all three tiers.
        if (RecvGlobalValue.g_pester_cnt >= 3)
        {
            objCheckImg[0].SetActive(true);
            lbl_item01.enabled = true;
        }
        if (RecvGlobalValue.g_pester_cnt >= 5)
        {
            objCheckImg[1].SetActive(true);
            lbl_item02.enabled = true;
        }
        if (RecvGlobalValue.g_pester_cnt >= 10)
        {
            objCheckImg[2].SetActive(true);
            lbl_item03.enabled = true;
        }

        SetItem();

        UILabel title = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
        GameUtil.SetLabelText(title, StringManager.GetUIString(eUIString.UISTRING_FRIEND_GIFTPLEASE));

        UILabel lbl_btnclose = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Close/Label");
        GameUtil.SetLabelText(lbl_btnclose, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
    }

    private void SetItem()
    {
        for (int i = 0; i < go_GiftItem.Length; ++i)
        {
            GlobalData pData;
            CashShopData data;
            // Tier i reads the global key i steps after GLOBAL_Reward_GiftPlease_3, so those table
            // keys must stay consecutive and in tier order.
            if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)((int)GlobalContentsDefine.GLOBAL_Reward_GiftPlease_3 + i), out pData) == true)
            {
                // The global value serves as the cash-shop item id. If either lookup fails, the
                // slot keeps its prefab text and icon.
                if (GameFramework.Instance._CashShopTable.GetData((uint)pData.ValueInt, out data) == true)
                {
                    ((UILabel)go_GiftItem[i].transform.Find("lbl_item").GetComponent<UILabel>()).text = data.name;
                    ((UILabel)go_GiftItem[i].transform.Find("lbl_name").GetComponent<UILabel>()).text = data.description;
                    ((UISprite)go_GiftItem[i].transform.Find("Sprite").GetComponent<UISprite>()).spriteName = data.iconName;
                }
            }
        }
    }

    private void CloseCallBack()
    {
        // Only hides this object, while OnButtonClose goes through the framework's panel close.
        gameObject.SetActive(false);
    }

    private void OnButtonClose()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }
}
