/*
 * Level-up popup that fills its labels on Start, clears the pending level-up count, and destroys
 * itself when clicked or after three seconds.
 */
using UnityEngine;
using System.Collections;

public class WigetLevelUp : MonoBehaviour {
    public UILabel lbl_Title;
    public UILabel lbl_Cash;
    public UILabel lbl_knife;

	// Use this for initialization
	void Start () {
        SetLevelText();
        StartCoroutine(AutoExit());
	}
	
    void Update()  {

    }

	// OK : common list.
	void OnClick()
    {
        Destroy(gameObject);
    }

    public IEnumerator AutoExit()
    {
        yield return new WaitForSeconds(3.0f);
        // Reuses the click handler so the timeout closes the popup the same way; an earlier click
        // destroys the object, which also ends this coroutine.
        OnClick();
    }

    void SetLevelText()
    {
        lbl_Title.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_LEVELUP_TITLE),  RecvGlobalValue.g_iLevelupCount);

        lbl_Cash.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_LEVELUP_CASHCOUNT), getRewardJuwel());

		lbl_knife.text = StringManager.GetUIString(eUIString.UISTRING_LEVELUP_KNIFE);

        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "OkButton/UILabel");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        // init
        RecvGlobalValue.g_iLevelupCount = 0;
    }

    /// <summary>
    /// The reward is looked up in two steps: a global value gives a cash shop ID, that row's
    /// itemTableID keys the accessory table, and its CashUseValue is the amount shown. A miss at
    /// either step is logged and 1 is returned.
    /// </summary>
    int getRewardJuwel()
    {
        uint tableID = (uint)GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_LevelUp_Reward_Garnet_Index);
        CashShopData cashItemTable;
        if (GameFramework.Instance._CashShopTable.GetData(tableID, out cashItemTable))
        {
            AccessoryData accItemTableData;                            
            if (GameFramework.Instance._AccessoryTable.GetData((uint)cashItemTable.itemTableID, out accItemTableData))
            {
                return accItemTableData.CashUseValue;
            }
            else
            {
                MGDebug.LogError(eLogType.Levelup, "Not found AccessoryData : " + cashItemTable.itemTableID);
            }
        }
        else
        {
            MGDebug.LogError(eLogType.Levelup, "Not found CashShopData : " + tableID);
        }

        return 1;
    }
}
