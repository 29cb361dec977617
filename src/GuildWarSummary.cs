/*
 * A singleton panel that shows a guild war result: a title chosen by a win flag, the total
 * contribution score, a notice and up to two reward slots filled from the cash shop table. Callers
 * store the win flag and win reward id through the static setRewardData before Start runs, because
 * Start reads those statics once to fill every label and slot. ShowPanel instantiates the prefab
 * when no instance exists and then shows or hides it, while Awake keeps only the first copy alive
 * across scene loads and destroys any duplicate. CloseCallBack clears the static reference so that
 * the next ShowPanel builds a fresh panel.
 */
using UnityEngine;

public class GuildWarSummary : MonoBehaviour
{
    private UIGrid m_gridRewardList;
    private Transform[] m_arrTransRewardItem;

    // 길드 워 요약 Widging
    public static bool OpenPanel = false;
    /// <summary>
    /// Count sizes m_arrTransRewardItem; Basic and Win serve both as slot indices and as offsets
    /// into the caption string ids.
    /// </summary>
    enum GuildWarRewardType { Basic = 0, Win, Count };
    /// <summary>
    /// After setRewardData this is always 0, 1 or 2, and Start adds it to the title string id.
    /// </summary>
    static int ms_setWinFlag = 0;
    /// <summary>
    /// Reset to 0 for any non-win flag, so the Win slot stays hidden unless the cash shop table has
    /// a row for id 0.
    /// </summary>
    static int ms_iWinRewardTableID = 0;

    public static GuildWarSummary instance = null;
    void Awake()
    {
        if (instance == null)
        {
            GameObject.DontDestroyOnLoad(this.gameObject);
            instance = this;
            GameFramework.Instance.Panel_add(this.gameObject);

            m_gridRewardList = GameUtil.FindChildRecursiveType<UIGrid>(this.transform, "Grid_Reward");
        }
        else { GameObject.Destroy(this.gameObject); }
    }

    // Use this for initialization
    void Start()
    {
        m_arrTransRewardItem = new Transform[(int)GuildWarRewardType.Count];
        for (int i = 0; i < (int)GuildWarRewardType.Count; ++i)
        {
            // Looks up "Grid_Reward/0_Reward" and "Grid_Reward/1_Reward"; a missing child stays
            // null and SetRewardObject then skips that slot.
            m_arrTransRewardItem[i] = GameUtil.FindChildRecursiveType<Transform>(this.transform, string.Format("Grid_Reward/{0}_Reward", i));
        }

        // 라벨에 TextTable text 셋팅
        UILabel label_title = this.transform.FindChild("Label_title").GetComponent<UILabel>();
        UILabel label_contribute = this.transform.FindChild("Label_contribute").GetComponent<UILabel>();
        UILabel label_notice = this.transform.FindChild("Label_notice").GetComponent<UILabel>();

        string g_Title = StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_SUMMARY_TITLE);
        const int win_index = 294;
        // The title string id is 294 plus the win flag, so flags 0, 1 and 2 select ids 294, 295
        // and 296; the chosen string is inserted into the title format.
        GameUtil.SetLabelText(label_title, string.Format(g_Title, StringManager.GetUIString((eUIString)((int)win_index + ms_setWinFlag))));

        string g_Contribute = StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_SUMMARY_CONTRIBUTE);
        // "N0" gives group separators and no decimals, e.g. 1234567 becomes "1,234,567" in a
        // culture that uses commas.
        string str = string.Format(g_Contribute, RecvGlobalValue.g_iWarGameGetTotalScore.ToString("N0"));
        GameUtil.SetLabelText(label_contribute, str);
        GameUtil.SetLabelText(label_notice, StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_GUILD_WAR_INFO9));

        #region //하드코딩 수정

        // 기본 보상
        int iBasicCashshopID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Reward_GuildWar);
        SetRewardObject(GuildWarRewardType.Basic, iBasicCashshopID);
        // 승리 보상
        SetRewardObject(GuildWarRewardType.Win, ms_iWinRewardTableID);

        // Runs after slots may have been hidden, so the grid lays out only the visible rewards.
        if (m_gridRewardList != null)
            m_gridRewardList.Reposition();

        UILabel label_OK_button = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_OK/Label");
        GameUtil.SetLabelText(label_OK_button, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        #endregion

    }

    /// <summary>
    /// Shows the slot with caption, icon and name when the id has a cash shop row, and hides it
    /// otherwise; a slot whose transform was not found is left untouched.
    /// </summary>
    private void SetRewardObject(GuildWarRewardType eRewardType, int rewardTableID)
    {
        if (m_arrTransRewardItem[(int)eRewardType] != null)
        {
            CashShopData CsData;
            if (GameFramework.Instance._CashShopTable.GetData((uint)rewardTableID, out CsData))
            {
                m_arrTransRewardItem[(int)eRewardType].gameObject.SetActive(true);

                UILabel Label_RewardCaption = GameUtil.FindChildRecursiveType<UILabel>(m_arrTransRewardItem[(int)eRewardType], "Label_RewardCaption");
				const int StringIndex = 349;
				// The caption id is 349 plus the slot index: Basic uses 349 and Win uses 350.
				GameUtil.SetLabelText(Label_RewardCaption, StringManager.GetUIString((eUIString)((int)StringIndex + (int)eRewardType)));

                UISprite Sprite_icon = GameUtil.FindChildRecursiveType<UISprite>(m_arrTransRewardItem[(int)eRewardType], "Sprite_icon");
                UILabel Label_ItemName = GameUtil.FindChildRecursiveType<UILabel>(m_arrTransRewardItem[(int)eRewardType], "Label_ItemName");
                string wNameFromTable = CsData.name;
                GameUtil.SetUISprite(Sprite_icon, CsData.iconName);
                GameUtil.SetLabelText(Label_ItemName, wNameFromTable);
            }
            else
            {
                m_arrTransRewardItem[(int)eRewardType].gameObject.SetActive(false);
            }
        }
    }

    #region 길드 요약 레포트 창
    /// <summary>
    /// Instantiating the prefab runs Awake, which sets instance; active is applied only if that
    /// assignment happened.
    /// </summary>
    public static void ShowPanel(Transform GuildWarSummaryPrefab, bool active)
    {
        if(instance == null) Instantiate(GuildWarSummaryPrefab);

        if (instance != null)
            instance.gameObject.SetActive(active);
    }


    void OnButtonOK()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// Clearing the static before destroying lets the next ShowPanel create a new panel instead of
    /// toggling a destroyed one.
    /// </summary>
    void CloseCallBack()
    {
        instance = null;
        GameObject.Destroy(this.gameObject);
    }

    #endregion
    #region 보상 정보 가져가기
    /// <summary>
    /// Flag 1 stores the shop id, and any other flag resets it to 0; flags outside 0..1 are clamped
    /// to 2, so -3 and 5 both become 2.
    /// </summary>
    public static void setRewardData(int iWinShopID, int iWinFlag)
    {
        if (iWinFlag == 1)
        {
			ms_iWinRewardTableID = iWinShopID;
        }
        else
        {
			ms_iWinRewardTableID = 0;
        }
        if (iWinFlag > 1 || iWinFlag < 0)
        {
            iWinFlag = 2;
        }
		ms_setWinFlag = iWinFlag;
    }
    #endregion
}
