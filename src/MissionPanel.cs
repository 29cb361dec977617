/*
 * Builds and shows the list of period missions for one category tab at a time, taken from the
 * shared mission dictionary in RecvGlobalValue. Awake registers a single panel instance, maps each
 * tab toggle and its new-badge sprite by category number, and routes NGUI generic events to the
 * item list; OnDestroy restores the saved event handler. Start either asks the server for fresh
 * mission data or goes straight to Recv_Packet_MissionSelect. That method picks a tab and lights
 * new badges, then MissionDataLoadCallBack turns that tab's toggle on, and OnCategoryChangeFunc
 * rebuilds the list through SetList and the SetMissionItem coroutine. The reward and update
 * buttons send packets whose callbacks re-enter this same select-and-rebuild path, and
 * m_bListUpdateNotChangeCategory keeps the current tab from moving after a claim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionPanel : MonoBehaviour
{
    /// <summary>
    /// Holds one tab's toggle and the "Sprite_New" badge under it, both found in Awake by the child
    /// named with the category's integer value.
    /// </summary>
    private class CategoryButton
    {
        public UIToggle m_kCategoryToggle;
        public UISprite m_spriteCategoryNewIcon;
    }

	/// <summary>
	/// Read once and reset to None by Recv_Packet_MissionSelect, so a tab stored here before the
	/// panel opens wins over the tab chosen from pending rewards, for one opening only.
	/// </summary>
	public static MissionData.MissionPeriodCategory reservMissionTab = MissionData.MissionPeriodCategory.None;

	public UIAtlas CashShopAtlas;
	public MissionSelectFunc missionFunc;
	private GameObject m_kOldgenericEventHandler = null;

    /// <summary>
    /// Max means no tab is chosen yet; Recv_Packet_MissionSelect checks for it and falls back to
    /// Daily.
    /// </summary>
    private MissionData.MissionPeriodCategory m_eCurrTab = MissionData.MissionPeriodCategory.Max;
    private Dictionary<MissionData.MissionPeriodCategory, CategoryButton> m_dicPeriodCategory = new Dictionary<MissionData.MissionPeriodCategory, CategoryButton>();

    public GameObject MissionItem;
    public Transform Item_List;
    public UIGrid Grid;

    GameObject Button_GetAllReward;

	bool isReward;

    private DateTime nowDate;

    public GameObject m_guide;
    private bool isTutorial;
    private GameResultGuide tutorial_guide;
    private List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton;

    public static MissionPanel instance = null;
    private void Awake()
    {
        // A second panel destroys its own object and leaves the static instance to the first.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        Transform transTab = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Tab");
        if (transTab != null)
        {
            // The loop starts at None, so the dictionary gets a key for every category from None
            // up to, but not including, Max. Each tab child must be named by its category's
            // integer value, such as "2".
            for (MissionData.MissionPeriodCategory eTableNo = MissionData.MissionPeriodCategory.None; eTableNo < MissionData.MissionPeriodCategory.Max; ++eTableNo)
            {
                CategoryButton kCategoryButton = new CategoryButton();
                kCategoryButton.m_kCategoryToggle = GameUtil.FindChildRecursiveType<UIToggle>(transTab, ((int)eTableNo).ToString());
                kCategoryButton.m_spriteCategoryNewIcon = GameUtil.FindChildRecursiveType<UISprite>(transTab, ((int)eTableNo).ToString() + "/Sprite_New");
                m_dicPeriodCategory.Add(eTableNo, kCategoryButton);
            }
        }

        // The previous handler is kept so OnDestroy can put it back. A duplicate panel returns
        // before this point, which is why OnDestroy ignores any panel that is not the instance.
        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = Item_List.gameObject;
        GameFramework.Instance.Panel_add(gameObject);

        // transform.Find only searches direct children, so the button must sit directly under the
        // panel or the .gameObject access throws.
        Button_GetAllReward = transform.Find("Button_GetAllReward").gameObject;

		SetLabelString ();
	}

    // Use this for initialization
    void Start()
    {
        if (RecvGlobalValue.g_bNeedMissionSelect)
        {
            CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(Recv_Packet_MissionSelect);
        }
        else
        {
            Recv_Packet_MissionSelect();
        }

        // Panel Title
        PanelTitle.ShowPanelTitle(PanelType.MissionPeriod, false, OnButtonClose, gameObject.layer);

        // The tutorial guide is built only when TutorialStart returns false, and only once,
        // because tutorialList is null until this block creates it.
        isTutorial = !LocalDataUtil.TutorialStart(TutorialType.Mission);

        if (isTutorial && tutorialList == null)
        {
            tutorialList = new List<TutorialProgress>();
            GameObject newTutorial = (GameObject)Instantiate(m_guide);
            // Setting the parent keeps the world scale, so the local scale is reset afterwards to
            // undo any scaling from the anchor.
            newTutorial.transform.parent = GameObject.Find("AnchorBottomRight").transform;
            newTutorial.transform.localScale = Vector3.one;
            tutorial_guide = newTutorial.GetComponent<GameResultGuide>();
            SetTutorial();
        }
    }

    /// <summary>
    /// Adds one tutorial step for each pointer button, in list order. Step 0 carries the user's
    /// nickname as its wildcard text, step 4 is flagged as not being a button, and the guide starts
    /// at step 0.
    /// </summary>
    private void SetTutorial()
    {
        for (int i = 0; i < tutorialPointButton.Count; ++i)
        {
            TutorialProgress tutorial_t = new TutorialProgress();
            tutorial_t.TutorialIndex = i;

            tutorial_t.button_Background = tutorialPointButton[i];
            tutorial_t.startDefineIndex = 359;

            if (i == 0)
            {
                tutorial_t.wildCard_name = RecvGlobalValue.g_strUserNickName;
            }
            else
            {
                tutorial_t.wildCard_name = string.Empty;
            }

            if (i == 4)
            {
                tutorial_t.isButton = false;
            }

            tutorialList.Add(tutorial_t);
        }

        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.Mission);
    }

    private void Update()
    {

    }

    void OnDestroy()
    {
        // Only the registered panel clears the badge flag, hides the title and restores the event
        // handler. This stops a destroyed duplicate from undoing the live panel's state.
        if (instance != this)
        {
            return;
        }

        SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionPeriod] = false;
        if (SceneMain.instance != null)
        {
            SceneMain.instance.SetNewIconInMainButton();
        }
        PanelTitle.HidePanelTitle();
		UICamera.genericEventHandler = m_kOldgenericEventHandler;

        instance = null;
    }

    private void OnButtonHelp()
    {
        // While a tutorial guide exists, Help advances the tutorial and does not show the help
        // balloon.
        if (tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        string strOK = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string strShop = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_MISSION_PERIOD),
                            strOK, strShop, UIWidget.Pivot.Left,
                            DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
    }

    void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        GameFramework.Instance.Panel_close("", PanelType.MissionPeriod);
        TopMenuPanel.instance.m_bOpenSomeMissionPanel = false;
    }

    void OnButtonShop()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        SceneMain.reservedPanel = PanelType.MissionPeriod;
        GameFramework.Instance.GotoScene("SceneShop", false);
    }

	void OnButtonGetAllReward()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		// These early returns come before the loading icon is shown, so a refused tap leaves no
		// icon on screen.
		if (RecvGlobalValue.g_bPacketLoad)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PACKET_LOADING);
			return;
		}

        if (m_eCurrTab == MissionData.MissionPeriodCategory.None)
            return;

        DataLoadingIcon.ShowLoadingIcon(true);
		
		string sMissionIDs = string.Empty;
		int nDiamodCouponCount = 0;

		// Collects every mission in the current tab whose reward is waiting. Diamond-coupon
		// rewards are counted separately and sent to the server along with the IDs.
		foreach (KeyValuePair<int, MissionDataLocal> item in RecvGlobalValue.g_dicMissionInputData) 
		{
			MissionDataLocal data = item.Value;
			
			if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionPeriod)
				continue;

            if (data.m_iSubCategoryNo != (int)m_eCurrTab)
                continue;

			if (data.missionState == MissionState.GettingReward)
			{
				// The IDs are joined with commas and no leading comma. For example, waiting
				// missions 101, 102 and 105 give "101,102,105".
				sMissionIDs += (sMissionIDs == string.Empty ? string.Empty : "," )
							  +	data.tableData.ID.ToString();
				
				if (data.tableData.RewardType == 4)
				{
					nDiamodCouponCount++;
				}
			}
		}

        // Set before sending so that the refresh after the claim keeps the current tab and does
        // not jump to another tab with pending rewards.
        m_bListUpdateNotChangeCategory = true;

        // The button stays disabled until SetList runs again and finds a waiting reward, which
        // blocks repeat claims while the packet is in flight.
        GameUtil.NGUI_Button_Enable(Button_GetAllReward.transform, false);

        CommonWebPacketProcess.kInst.Send_Packet_MissionComplete(sMissionIDs, nDiamodCouponCount, MissionDataLoadCallBack);

	}
	
	void OnButtonUpdate(GameObject obj)
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		long missionID = obj.transform.parent.GetComponent<MissionItem>().Mission_Data.tableData.ID;
		// The count is parsed from a sibling label's text, and Convert.ToInt64 throws a
		// FormatException if that text is not a whole number. When the server replies,
		// RefreshPacketLoadCallBack re-requests the mission list.
		long nUpdateCount = Convert.ToInt64(obj.transform.parent.FindChild("Label_UpdateCountTest").GetComponent<UILabel>().text);

        CommonWebPacketProcess.kInst.Send_Packet_MissionUpdate(missionID, nUpdateCount, RefreshPacketLoadCallBack);
	}

    /// <summary>
    /// When true, the next Recv_Packet_MissionSelect skips lighting badges and changing tabs, then
    /// resets the flag to false.
    /// </summary>
    [NonSerialized]
    public bool m_bListUpdateNotChangeCategory = false;
    /// <summary>
    /// Acts only when a toggle turns on. The toggle's GameObject name is parsed as the category
    /// number, so it must match the names Awake looked up.
    /// </summary>
    public void OnCategoryChangeFunc(UIToggle toggle)
    {
        if (toggle.value)
        {
            string strToggleName = toggle.gameObject.name;
            m_eCurrTab = (MissionData.MissionPeriodCategory)Convert.ToInt32(strToggleName);

            m_dicPeriodCategory[m_eCurrTab].m_spriteCategoryNewIcon.gameObject.SetActive(false);
            
            SetList();
        }
    }

    /// <summary>
    /// Rebuilds the grid for m_eCurrTab. It gathers matching missions, hides follow-up missions and
    /// older completed steps by setting them to null, sorts the list, and hands it to the
    /// SetMissionItem coroutine.
    /// </summary>
    private void SetList()
    {
		// 아이템 재생성
        if (Grid.transform.childCount > 0)
        {
            // DestroyImmediate is used because SetMissionItem places each item using the grid's
            // childCount. Old items removed with a deferred Destroy would still be counted, and
            // new items would be pushed down.
            foreach (MissionItem item in Grid.transform.GetComponentsInChildren<MissionItem>(true))
            {
                DestroyImmediate(item.gameObject);
            }
        }
		
		List<MissionDataLocal> datalist = new List<MissionDataLocal> ();
		// Holds the IDs of follow-up missions whose predecessor still has an unclaimed reward, so
		// a follow-up stays hidden until that reward is taken.
		Dictionary<int, bool> nextMissionIds = new Dictionary<int, bool> ();
        // For each MissionNo, keeps the completed mission with the highest MissionOrder.
        Dictionary<int, MissionDataLocal> completionMissions = new Dictionary<int, MissionDataLocal>();
		
		isReward = false;
		GameUtil.NGUI_Button_Enable(Button_GetAllReward, false);

        if (RecvGlobalValue.g_dicMissionInputData != null)
        {
            foreach (KeyValuePair<int, MissionDataLocal> item in RecvGlobalValue.g_dicMissionInputData)
            {
                MissionDataLocal data = item.Value;

                if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionPeriod)
                    continue;

                if (data.m_iSubCategoryNo != (int)m_eCurrTab)
                    continue;

                // This only catches follow-ups met after their predecessor. Follow-ups met earlier
                // are added here and removed by the second pass.
                if (nextMissionIds.ContainsKey(data.tableData.ID))
                    continue;

                if (data.missionState == MissionState.GettingReward && data.tableData.NextMissionID > 0 && !nextMissionIds.ContainsKey(data.tableData.NextMissionID))
                {
                    nextMissionIds.Add(data.tableData.NextMissionID, true);
                }

                if (data.missionState == MissionState.Completion)
                {
                    if (completionMissions.ContainsKey(data.tableData.MissionNo))
                    {
                        // Example: if MissionNo 7 has orders 1 and 2 completed, order 2 is kept
                        // here.
                        if(completionMissions[data.tableData.MissionNo].tableData.MissionOrder < data.tableData.MissionOrder)
                        {
                            completionMissions[data.tableData.MissionNo] = data;
                        }
                    }
                    else
                    {
                        completionMissions.Add(data.tableData.MissionNo, data);
                    }
                }

                datalist.Add(data);

                if (!isReward)
                {
                    // 하나라도 GetReward 면 전체 활성화
                    isReward = _IsReward(data);
                }
            }

            // Entries are set to null and not removed, so the indexes stay valid. The sort moves
            // nulls to the end, and SetMissionItem skips them.
            for (int i = 0; i < datalist.Count; ++i)
            {
                if (nextMissionIds.ContainsKey(datalist[i].tableData.ID))
                {
                    datalist[i] = null;
                    continue;
                }

                // Continuing the example above, order 1 of MissionNo 7 is hidden because completed
                // order 2 is higher. Order 3 still shows.
                if (datalist[i] != null && completionMissions.ContainsKey(datalist[i].tableData.MissionNo) && completionMissions[datalist[i].tableData.MissionNo].tableData.MissionOrder > datalist[i].tableData.MissionOrder)
                {
                    datalist[i] = null;
                    continue;
                }
            }
        }

        datalist.Sort(SortMissionList);
		
        if (datalist.Count > 0)
            StartCoroutine(SetMissionItem(datalist));
    }

    /// <summary>
    /// Orders the list in three groups: nulls last, missions awaiting a reward first by ascending
    /// ID, completed missions after the rest by ascending ID, and all other missions by ascending
    /// SortNo.
    /// </summary>
    private int SortMissionList(MissionDataLocal a, MissionDataLocal b)
    {
        if (a == null)
        {
            if (b == null)
                return 0;
            else
                return 1;
        }
        else if (b == null)
            return -1;

        if (a.missionState == MissionState.GettingReward)
        {
            if (b.missionState == MissionState.GettingReward)
            {
                return (int)(a.tableData.ID - b.tableData.ID);
            }
            else
            {
                return -1;
            }
        }
        else if (b.missionState == MissionState.GettingReward)
        {
            return 1;
        }

        if (a.missionState == MissionState.Completion)
        {
            if (b.missionState == MissionState.Completion)
            {
                return (int)(a.tableData.ID - b.tableData.ID);
            }
            else
            {
                return 1;
            }
        }
        else if (b.missionState == MissionState.Completion)
        {
            return -1;
        }

        // Example: SortNo 3 against SortNo 5 gives -2, so the mission with SortNo 3 comes first.
        return a.tableData.SortNo - b.tableData.SortNo;
    }

    /// <summary>
    /// Turns the claim-all button off, then back on if this mission is awaiting its reward. SetList
    /// calls this only until it first returns true, so the button ends up enabled exactly when any
    /// gathered mission is waiting.
    /// </summary>
    private bool _IsReward(MissionDataLocal data)
    {
        GameUtil.NGUI_Button_Enable(Button_GetAllReward.transform, false);

        if (data.missionState == MissionState.GettingReward)
        {
            GameUtil.NGUI_Button_Enable(Button_GetAllReward.transform, true);
            return true;
        }
        else
        return false;
    }

    /// <summary>
    /// There is no yield before the loop, so StartCoroutine builds every item at once, in the same
    /// frame as the call.
    /// </summary>
    IEnumerator SetMissionItem(List<MissionDataLocal> datalist)
    {
        bool bIsFirstItem = true;

        foreach (MissionDataLocal data in datalist)
        {
            if (data == null)
                continue;

            GameObject obj = (GameObject)Instantiate(MissionItem);
            GlobalUtils.SetLayer(obj, Item_List.gameObject.layer);
            obj.transform.parent = Grid.transform;
            obj.transform.localScale = Vector3.one;

            // Items are laid out downward by one cell each. For example, with cellHeight 100, the
            // third child gets y = -200.
            float posY = Grid.cellHeight * -1 * ((Grid.transform.childCount - 1));
            Vector3 vec = new Vector3(0, posY, 0);
            obj.transform.localPosition = vec;

            obj.GetComponent<MissionItem>().Mission_Data = data;
            obj.GetComponent<MissionItem>().SetItem();

            // The scroll view is reset once, at the first item, and the grid is shifted to match
            // the panel's clip offset so the list starts at the visible top.
            if (bIsFirstItem)
            {
                bIsFirstItem = false;
                Item_List.GetComponent<UIScrollView>().ResetPosition();
                Vector3 GridPos = Grid.transform.localPosition;
                Grid.transform.localPosition = new Vector3(GridPos.x, -Item_List.GetComponent<UIPanel>().clipOffset.y, GridPos.z);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Clears every badge, then lights the badge of each category that has a waiting reward, and
    /// moves m_eCurrTab to the lowest such category number.
    /// </summary>
    private void Recv_Packet_MissionSelect()
    {
        if (m_dicPeriodCategory != null)
        {
            foreach (var item in m_dicPeriodCategory)
            {
                if (item.Value.m_spriteCategoryNewIcon != null)
                {
                    item.Value.m_spriteCategoryNewIcon.gameObject.SetActive(false);
                }
            }

            foreach (KeyValuePair<int, MissionDataLocal> item in RecvGlobalValue.g_dicMissionInputData)
            {
                MissionDataLocal data = item.Value;

                if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionPeriod)
                    continue;

                if (!m_bListUpdateNotChangeCategory && data.missionState == MissionState.GettingReward)
                {
                    int nSubCategory = data.m_iSubCategoryNo;

                    if (nSubCategory >= 0)
                    {
                        if (m_dicPeriodCategory.ContainsKey((MissionData.MissionPeriodCategory)nSubCategory))
                            m_dicPeriodCategory[(MissionData.MissionPeriodCategory)nSubCategory].m_spriteCategoryNewIcon.gameObject.SetActive(true);

                        // Example: starting from Max, with rewards waiting in categories 3 and
                        // then 1, the tab becomes 3 and then 1.
                        if (nSubCategory < (int)m_eCurrTab)                     // 방금 받은 보상이 있는 곳 또는 위쪽에서만 보여줌
                            m_eCurrTab = (MissionData.MissionPeriodCategory)nSubCategory;
                    }
                }
            }

            // A reserved tab overrides the reward-based choice.
            if (reservMissionTab != MissionData.MissionPeriodCategory.None)
            {
                m_eCurrTab = reservMissionTab;
                reservMissionTab = MissionData.MissionPeriodCategory.None;
            }
            else if (m_eCurrTab == MissionData.MissionPeriodCategory.Max)
                m_eCurrTab = MissionData.MissionPeriodCategory.Daily;

            // The flag applies to one refresh only, so it is cleared here whether or not it was
            // used.
            m_bListUpdateNotChangeCategory = false;
        }

        MissionDataLoadCallBack();
    }

    /// <summary>
    /// If the shared data is marked stale, this requests it again and re-enters through
    /// Recv_Packet_MissionSelect with the tab locked. Otherwise it turns the current tab's toggle
    /// on and calls the change handler directly to rebuild the list.
    /// </summary>
    public void MissionDataLoadCallBack()
    {
        if (RecvGlobalValue.g_bNeedMissionSelect)
        {
            m_bListUpdateNotChangeCategory = true;
            CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(Recv_Packet_MissionSelect);
        }
        else
        {
            // ToggleChangeCallback 이용하려니 이벤트 꼬임 -_-
            if (m_dicPeriodCategory.ContainsKey(m_eCurrTab) && m_dicPeriodCategory[m_eCurrTab].m_kCategoryToggle != null)
            {
                m_dicPeriodCategory[m_eCurrTab].m_kCategoryToggle.value = true;
                OnCategoryChangeFunc(m_dicPeriodCategory[m_eCurrTab].m_kCategoryToggle);
            }
        }
    }

    public void RefreshPacketLoadCallBack()
    {
        CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(Recv_Packet_MissionSelect);
    }
	
	/// <summary>
	/// Gives each tab's labels a UI string whose ID is nStartID plus the category number minus one.
	/// </summary>
	private void SetLabelString()
	{
		int nStartID = 560;

        Transform transTab = transform.Find("Group_Tab");
        if (transTab != null)
        {
            for (MissionData.MissionPeriodCategory eTableNo = MissionData.MissionPeriodCategory.None; eTableNo < MissionData.MissionPeriodCategory.Max; ++eTableNo)
            {
                Transform trans = transTab.Find(((int)eTableNo).ToString());
                if (trans != null)
                {
                    UILabel[] labels = trans.GetComponentsInChildren<UILabel>();
                    for (int i = 0; i < labels.Length; ++i)
                    {
                        // Example: every label under tab "2" gets string ID nStartID + 1.
                        labels[i].text = StringManager.GetUIString((eUIString)(nStartID + (int)eTableNo - 1));
                    }
                }
            }
        }

        // The active and inactive labels of the claim-all button get the same text.
        UILabel labelActive = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GetAllReward/Label_Active");
        GameUtil.SetLabelText( labelActive, StringManager.GetUIString( eUIString.UISTRING_GET_ALL ) );

        UILabel labelInactive = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GetAllReward/Label_Inactive");
        GameUtil.SetLabelText( labelInactive, StringManager.GetUIString( eUIString.UISTRING_GET_ALL ) );
	}
}
