/*
 * Attendance reward panel. Start activates the one day group chosen by dayType, fills its reward
 * items, marks the first g_attend_cnt items as attended and only then clears the global attend
 * flag. The 7- and 14-day groups read their rewards from consecutive global table entries, while
 * the 28-day group reads from the one-day attend table. SetLabel localizes the titles and OK
 * buttons of all three groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckAttendance : MonoBehaviour
{
    public enum DAYTYPE
    {
        DayType007 = 0,
        DayType014,
        DayType028,
    }

    public DAYTYPE dayType = DAYTYPE.DayType007;
    public Transform[] itemListDay07;
    public Transform[] itemListDay14;
    public Transform[] itemListDay28;

    public GameObject go_day07;
    public GameObject go_day14;

    public GameObject go_day28;

    public UILabel[] lbl_text;


    void Start()
    {
        GameFramework.Instance.Panel_add(gameObject);
        go_day07.SetActive(false);
        go_day14.SetActive(false);
        go_day28.SetActive(false);

        switch (dayType)
        {
            case DAYTYPE.DayType007:
                go_day07.SetActive(true);
                StartViewSet(itemListDay07);
                break;
            case DAYTYPE.DayType014:
                go_day14.SetActive(true);
                StartViewSet(itemListDay14);
                break;
            case DAYTYPE.DayType028:
                go_day28.SetActive(true);
                StartViewSet_028(itemListDay28);
                break;
        }

        // Cleared only after the view setup has checked it, so the new-mail icon still shows on
        // this visit.
        RecvGlobalValue.g_attend_flag = 0;

        SetLabel();
    }

    /// <summary>
    /// Rewards come from consecutive global entries starting at GLOBAL_Attendance_First_Day, one per item in the
    /// list.
    /// </summary>
    void StartViewSet(Transform[] itemList)
    {
        //전체 보이지 않게
        foreach (Transform item in itemList)
        {
            item.FindChild("Sprite_success").gameObject.SetActive(false);
        }

        for (int i = 0; i < itemList.Length; i++)
        {
            SetItem((GlobalContentsDefine)((int)GlobalContentsDefine.GLOBAL_Attendance_First_Day + i), itemList[i]);
        }

        // Marks items 0 to g_attend_cnt-1 as attended; for example, a count of 3 lights the first
        // three items. The count must not exceed the list length.
        for (int i = 0; i < RecvGlobalValue.g_attend_cnt; i++)
        {
            //출석에 따른 보여지게
            itemList[i].FindChild("Sprite_success").gameObject.SetActive(true);
        }

        if (RecvGlobalValue.g_attend_flag > 0)
        {
            //우편 새로 들어온 아이콘
            TopMenuPanel.ShowMailNewIcon(true);
        }
    }

    void SetItem(GlobalContentsDefine dbdate_seq, Transform item)
    {
        GlobalData globalData;
        CashShopData cashdata;
        if (GameFramework.Instance._GlobalTable.GetData(dbdate_seq, out globalData) == true)
        {
            // The global entry's integer value is used as a cash shop ID. If either lookup fails,
            // the item keeps its prefab text and sprite.
            if (GameFramework.Instance._CashShopTable.GetData((uint)globalData.ValueInt, out cashdata) == true)
            {
                item.FindChild("lbl_name").GetComponent<UILabel>().text = cashdata.name;
                string[] desc;
                desc = cashdata.description.Split(' ');
                // The title is the first two space-separated words of the description, so a
                // description with fewer than two words throws IndexOutOfRangeException.
                item.FindChild("lbl_title").GetComponent<UILabel>().text = System.String.Format("{0} {1}", desc[0], desc[1]);
                item.FindChild("spr_item").GetComponent<UISprite>().spriteName = cashdata.iconName;
            }
        }    
    }

    void StartViewSet_028(Transform[] itemList)
    {
        //전체 보이지 않게
        foreach (Transform item in itemList)
        {
            item.FindChild("Sprite_success").gameObject.SetActive(false);
            item.FindChild("Label_success").gameObject.SetActive(false);
        }

        for (int i = 0; i < itemList.Length; i++)
        {
            SetItem_028(itemList[i], i);
        }

        // Marks items the same way as StartViewSet, but 28-day items also show their success
        // label.
        for (int i = 0; i < RecvGlobalValue.g_attend_cnt; i++)
        {
            //출석에 따른 보여지게
            itemList[i].FindChild("Sprite_success").gameObject.SetActive(true);
            itemList[i].FindChild("Label_success").gameObject.SetActive(true);
        }

        if (RecvGlobalValue.g_attend_flag > 0)
        {
            //우편 새로 들어온 아이콘
            TopMenuPanel.ShowMailNewIcon(true);
        }
    }

    void SetItem_028(Transform item, int dayNum)
    {
        // The one-day map is fetched again for each item. It is keyed by 0-based day index, and a
        // missing key throws KeyNotFoundException.
        Dictionary<int, AttendTableInfo> info = new Dictionary<int, AttendTableInfo>();
        info = GameFramework.Instance._AttendTable.GetDataMap(eAttendType.AttendOneDay);

        item.FindChild("lbl_name").GetComponent<UILabel>().text = info[dayNum].name;
        // Days are shown 1-based: index 0 is titled 1, followed by the localized day word.
        item.FindChild("lbl_title").GetComponent<UILabel>().text = System.String.Format("{0}{1}", dayNum + 1, StringManager.GetUIString(eUIString.UISTRING_ATTENDANCE_DAY)); ;
        item.FindChild("spr_item").GetComponent<UISprite>().spriteName = info[dayNum].icon;

        UILabel lb = GameUtil.FindChildRecursiveType<UILabel>(item, "Label_success");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_CHECK_ATTEND));
    }

    void BtnOk()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    void CloseCallBack()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Labels are set in all three groups, hidden ones included, so every group needs Label_Alam
    /// and OkButton/UILabel children.
    /// </summary>
    void SetLabel()
    {
        UILabel lb = GameUtil.FindChildRecursiveType<UILabel>(go_day07.transform, "Label_Alam");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_ATTEND_TITLE));

        lb = GameUtil.FindChildRecursiveType<UILabel>(go_day14.transform, "Label_Alam");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_ATTEND_TITLE));

        lb = GameUtil.FindChildRecursiveType<UILabel>(go_day28.transform, "Label_Alam");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_ATTEND_TITLE));

        lb = GameUtil.FindChildRecursiveType<UILabel>(go_day07.transform, "OkButton/UILabel");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        lb = GameUtil.FindChildRecursiveType<UILabel>(go_day14.transform, "OkButton/UILabel");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        lb = GameUtil.FindChildRecursiveType<UILabel>(go_day28.transform, "OkButton/UILabel");
        GameUtil.SetLabelText(lb, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_ATTENDANCEMESSAGE);
        // The message passes through GetLineFeed once and is then copied into every lbl_text
        // label.
        strMessage = GameUtil.GetLineFeed(strMessage);

        for (int i = 0; i < lbl_text.Length; i++)
        {
            lbl_text[i].text = strMessage;
        }

        
        
        
    }
}
