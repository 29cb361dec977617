/*
 * Shows achievement missions one category tab at a time and lets the player claim rewards. Awake
 * registers a single instance, maps each tab toggle to its category, and redirects NGUI's generic
 * event handler until OnDestroy restores it. Start either asks the server for the mission list or
 * uses the cached data, then goes through Recv_Packet_MissionSelect. That method marks tabs with
 * pending rewards and picks the current tab. MissionDataLoadCallBack then selects that tab's
 * toggle, and SetList filters, sorts and spawns the rows. m_eCurrTab,
 * m_bListUpdateNotChangeCategory and the static reservMissionTab carry state between the packet
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionAchievementPanel : MonoBehaviour
{
    public UIAtlas CashShopAtlas;
    public MissionSelectFunc missionFunc;

    /// <summary>
    /// Max means no tab has been chosen yet; Recv_Packet_MissionSelect replaces it with the lowest
    /// category that has a pending reward, or Battle if there is none.
    /// </summary>
    MissionData.MissionAchievementCategory m_eCurrTab = MissionData.MissionAchievementCategory.Max;
    class CategoryButton
    {
        public UIToggle m_kCategoryToggle;
        public UISprite m_spriteCategoryNewIcon;
    }
    Dictionary<MissionData.MissionAchievementCategory, CategoryButton> m_dicAchievementCategory = new Dictionary<MissionData.MissionAchievementCategory, CategoryButton>();
    /// <summary>
    /// Set from outside before the panel opens to force a starting tab; Recv_Packet_MissionSelect
    /// uses it once and then resets it to None.
    /// </summary>
    public static MissionData.MissionAchievementCategory reservMissionTab = MissionData.MissionAchievementCategory.None;

    private GameObject m_kOldgenericEventHandler;
    public GameObject MissionItem;
    public Transform Item_List;
    public UIGrid Grid;
    GameObject Button_GetAllReward;

    bool isReward = false;
    DateTime nowDate;

    #region Instance
    public static MissionAchievementPanel instance;

    void Awake()
    {
        // A second copy destroys itself; the instance check in OnDestroy stops that copy from
        // clearing the live panel's state.
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        // Category Toggle
        Transform tabRoot = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Tab");
        if (tabRoot != null)
        {
            // The loop includes None and stops before Max; each tab child is named by the
            // category's integer value, and OnCategoryChangeFunc parses that name back.
            for (MissionData.MissionAchievementCategory i = MissionData.MissionAchievementCategory.None; i < MissionData.MissionAchievementCategory.Max; ++i)
            {
                CategoryButton newbtn = new CategoryButton();
                newbtn.m_kCategoryToggle = GameUtil.FindChildRecursiveType<UIToggle>(tabRoot, ((int)i).ToString());
                newbtn.m_spriteCategoryNewIcon = GameUtil.FindChildRecursiveType<UISprite>(tabRoot, ((int)i).ToString() + "/Sprite_New");

                m_dicAchievementCategory.Add(i, newbtn);
            }
        }

        // The previous handler is kept so OnDestroy can restore it when the panel closes.
        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = Item_List.gameObject;

        GameFramework.Instance.Panel_add(this.gameObject);

        Button_GetAllReward = transform.Find("Button_GetAllReward").gameObject;

        // Set Text of Category Toggle and Get btn
        SetLabelString();
    }

    #endregion

    #region System.Method

    void Start()
    {
        // When the flag is set the cached mission data is stale, so the list is built only after
        // the server reply arrives.
        if (RecvGlobalValue.g_bNeedMissionSelect)
        {
            CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(Recv_Packet_MissionSelect);
        }
        else
        {
            Recv_Packet_MissionSelect();
        }

        PanelTitle.ShowPanelTitle(PanelType.MissionAchievement, false, OnButtonClose, this.gameObject.layer);
    }

    #region 튜토리얼 영역
    public GameObject m_guide;
    bool isTutorial = false;
    GameResultGuide tutorial_guide;
    List<TutorialProgress> tutorialList;

    private void SetTutorial()
    {
        // Each tutorial button becomes one step indexed by its position, and every step uses the
        // same start index. Step 0 fills its wildcard with the player's nickname, and step 4 is
        // marked as not a button.
        for (int i = 0; i < tutorialPointButton.Count; i++)
        {
            TutorialProgress tutorialState = new TutorialProgress();
            tutorialState.TutorialIndex = i;
            tutorialState.button_Background = tutorialPointButton[i];
            tutorialState.startDefineIndex = 359;
            if (i == 0)
            {
                tutorialState.wildCard_name = RecvGlobalValue.g_strUserNickName;
            }
            else
                tutorialState.wildCard_name = string.Empty;

            if (i == 4)
            {
                tutorialState.isButton = false;
            }
            tutorialList.Add(tutorialState);
        }
        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.Mission);
    }
    #endregion

    void Update()
    {
    }

    void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }

        // Closing the panel clears the mission button's new-icon flag in the main scene and
        // refreshes the main menu icons.
        SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionAchievement] = false;
        if (SceneMain.instance != null)
            SceneMain.instance.SetNewIconInMainButton();

        PanelTitle.HidePanelTitle();

        UICamera.genericEventHandler = m_kOldgenericEventHandler;

        instance = null;
    }


    #endregion

    #region Button.Method

    void OnButtonHelp()
    {
        // While a tutorial guide exists, the help button advances the tutorial instead of opening
        // the help balloon.
        if (tutorial_guide != null) //튜토리얼 창끄고 다음 튜토리얼 넘어가기
            tutorial_guide.NextTutorial();

        else
        {
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
            string cash_message = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
            string grow_message = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
            DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_MISSION_ACHIEVEMENT), cash_message, grow_message, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
        }
    }
    void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        GameFramework.Instance.Panel_close(string.Empty, PanelType.MissionAchievement);
        TopMenuPanel.instance.m_bOpenSomeMissionPanel = false;
    }

    void OnButtonShop()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        // Records this panel as the reserved panel before the scene switches to the shop.
        SceneMain.reservedPanel = PanelType.MissionAchievement;
        GameFramework.Instance.GotoScene(GameSceneType.SceneShop.ToString());
    }

    void OnButtonGetAllReward()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // Claims are refused while another packet is loading, so two completion requests cannot
        // overlap.
        if (RecvGlobalValue.g_bPacketLoad == true)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PACKET_LOADING);
            return;
        }

        if (m_eCurrTab == MissionData.MissionAchievementCategory.None) return;

        DataLoadingIcon.ShowLoadingIcon(true);

        string reward_mission = string.Empty;
        int CashReward = 0;
        foreach (KeyValuePair<int, MissionDataLocal> kPair in RecvGlobalValue.g_dicMissionInputData)
        {
            MissionDataLocal data = kPair.Value;
            if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionAchievement) continue;

            //내 카테고리에 뿌려진 미션인데 보상받을 미션이면..
            if (data.m_iSubCategoryNo == (int)m_eCurrTab
                && data.missionState == MissionState.GettingReward)
            {
                // Builds a comma-separated ID list for the current tab's pending rewards; for
                // example, IDs 101 and 102 give "101,102".
                reward_mission += (reward_mission == string.Empty ? string.Empty : ",") + data.tableData.ID;
                // Missions with reward type 4 are counted separately and sent with the request as
                // CashReward.
                if (data.tableData.RewardType == 4)
                    CashReward++;
            }
        }
        // Keeps the current tab through the reload that follows completion; SetList turns the
        // claim button back on only if rewards remain.
        m_bListUpdateNotChangeCategory = true;
        GameUtil.NGUI_Button_Enable(Button_GetAllReward.transform, false);
        CommonWebPacketProcess.kInst.Send_Packet_MissionComplete(reward_mission, CashReward, MissionDataLoadCallBack);
    }

    void OnButtonUpdate(GameObject obj)
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        long mission_id = obj.transform.parent.GetComponent<MissionAchievementItem>().Mission_Data.tableData.ID;
        // The update count is parsed from the row's label text; Convert.ToInt64 throws a
        // FormatException if that text is not a number.
        long updatedCount = Convert.ToInt64(obj.transform.parent.FindChild("Label_UpdateCountTest").GetComponent<UILabel>().text);

        CommonWebPacketProcess.kInst.Send_Packet_MissionUpdate(mission_id, updatedCount, RefreshPacketLoadCallBack);
    }

    public void OnCategoryChangeFunc(UIToggle toggle)
    {
        // The toggle callback also fires when a tab is switched off, so only the newly selected
        // toggle rebuilds the list.
        if (toggle.value == true)
        {
            string buttonName = toggle.gameObject.name;
            m_eCurrTab = (MissionData.MissionAchievementCategory)Convert.ToInt32(buttonName);

            m_dicAchievementCategory[m_eCurrTab].m_spriteCategoryNewIcon.gameObject.SetActive(false);

            SetList();
        }
    }
    #endregion
    #region My.Method
    void SetList()
    {
        // DestroyImmediate is used because SetMissionItem positions rows by the grid's child
        // count; Destroy would leave old rows counted until the end of the frame.
        if (Grid.transform.childCount > 0)
        {
            foreach (MissionAchievementItem obj in Grid.transform.GetComponentsInChildren<MissionAchievementItem>(true))
                DestroyImmediate(obj.gameObject);
        }

        List<MissionDataLocal> missionlist = new List<MissionDataLocal>();
        Dictionary<int, bool> nextmissionlist = new Dictionary<int, bool>();

        Dictionary<int, MissionDataLocal> comp_mission_list = new Dictionary<int, MissionDataLocal>();
        isReward = false;
        GameUtil.NGUI_Button_Enable(Button_GetAllReward, false);

        if (RecvGlobalValue.g_dicMissionInputData != null)
        {
            foreach (KeyValuePair<int, MissionDataLocal> kPair in RecvGlobalValue.g_dicMissionInputData)
            {
                MissionDataLocal data = kPair.Value;
                if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionAchievement) continue;
                if (data.m_iSubCategoryNo != (int)m_eCurrTab) continue;
                // Skips a mission already named as the follow-up of a reward-pending mission seen
                // earlier; the later pass removes follow-ups whose predecessor appeared after
                // them.
                if (nextmissionlist.ContainsKey(data.tableData.ID)) continue;

                // A mission waiting for its reward hides its follow-up, so a chain shows only its
                // current step.
                if (data.missionState == MissionState.GettingReward &&
                    data.tableData.NextMissionID > 0 && !nextmissionlist.ContainsKey(data.tableData.NextMissionID))
                    nextmissionlist.Add(data.tableData.NextMissionID, true);

                // For each MissionNo, keeps the completed entry with the highest MissionOrder. For
                // example, completed orders 1 and 2 leave order 2.
                if (data.missionState == MissionState.Completion)
                {
                    if (comp_mission_list.ContainsKey(data.tableData.MissionNo))
                    {
                        if (comp_mission_list[data.tableData.MissionNo].tableData.MissionOrder < data.tableData.MissionOrder)
                            comp_mission_list[data.tableData.MissionNo] = data;
                    }
                    else
                        comp_mission_list.Add(data.tableData.MissionNo, data);
                }

                missionlist.Add(data);

                // isReward stays true once set, so _IsReward stops being called and the claim
                // button stays enabled.
                if (isReward == false)
                    isReward = _IsReward(data);
            }

            for (int i = 0; i < missionlist.Count; i++)
            {
                if (nextmissionlist.ContainsKey(missionlist[i].tableData.ID))
                    missionlist[i] = null;

                // Removes entries ordered below the latest completed step of the same MissionNo.
                // With completed order 2, order 1 is removed, while an in-progress order 3 stays.
                if (missionlist[i] != null && comp_mission_list.ContainsKey(missionlist[i].tableData.MissionNo))
                {
                    if (comp_mission_list[missionlist[i].tableData.MissionNo].tableData.MissionOrder > missionlist[i].tableData.MissionOrder)
                        missionlist[i] = null;
                }
            }
        }

        // Removed entries are null; the comparer puts them last and SetMissionItem skips them.
        missionlist.Sort(SortMissionList);
        if (missionlist.Count > 0)
        {
            StartCoroutine(SetMissionItem(missionlist));
        }
    }

    /// <summary>
    /// Orders reward-pending missions first by ID, then in-progress missions by SortNo, then
    /// completed missions by ID. For example, a pending mission with ID 9 comes before an
    /// in-progress one, which comes before a completed mission with ID 1.
    /// </summary>
    int SortMissionList(MissionDataLocal a, MissionDataLocal b)
    {
        if (a == null)
        {
            if (b == null) return 0;
            return 1;
        }

        if (b == null) return -1;

        
        if(a.missionState == MissionState.GettingReward)
        {
            if (b.missionState == MissionState.GettingReward)
                return (a.tableData.ID - b.tableData.ID);

            return -1;
        }

        if(b.missionState == MissionState.GettingReward)
            return 1;
        

        if(a.missionState == MissionState.Completion)
        {
            if (b.missionState == MissionState.Completion)
                return (a.tableData.ID - b.tableData.ID);

            return 1;
        }

        if(b.missionState == MissionState.Completion)
            return -1;
        

        return (a.tableData.SortNo - b.tableData.SortNo);
    }

    bool _IsReward(MissionDataLocal data)
    {
        // Disables the claim button first, then enables it only for a reward-pending mission.
        GameUtil.NGUI_Button_Enable(Button_GetAllReward.transform, false);
        if (data.missionState == MissionState.GettingReward)
        {
            GameUtil.NGUI_Button_Enable(Button_GetAllReward.transform, true);
            return true;
        }

        return false;
    }

    IEnumerator SetMissionItem(List<MissionDataLocal> datalist)
    {
        bool bIsFirstItem = true;

        foreach (MissionDataLocal data in datalist)
        {
            if (data == null) continue;

            GameObject obj = (GameObject)Instantiate(MissionItem);
            GlobalUtils.SetLayer(obj, Item_List.gameObject.layer);
            obj.transform.parent = Grid.transform;
            obj.transform.localScale = Vector3.one;
            // Rows stack downward by cell height. With a cell height of 100, the third row has
            // three children and gets y = -200.
            float posY = (-Grid.cellHeight) * (Grid.transform.childCount - 1);
            Vector3 vec = new Vector3(0, posY, 0);
            obj.transform.localPosition = vec;
            obj.GetComponent<MissionAchievementItem>().Mission_Data = data;
            obj.GetComponent<MissionAchievementItem>().SetItem();

            //처음 하나 스크롤 위치 재조정 해야 함.
            if(bIsFirstItem == true)
            {
                bIsFirstItem = false;

                // 스크롤 초기화
                Item_List.GetComponent<UIScrollView>().ResetPosition();

                Vector3 GridPos = Grid.transform.localPosition;
                // After the scroll reset, the grid is moved against the panel's clip offset so the
                // first row lines up with the top of the visible area.
                Grid.transform.localPosition = new Vector3(GridPos.x, -Item_List.GetComponent<UIPanel>().clipOffset.y, GridPos.z);
            }
        }

        // Every row is created in a single frame; the coroutine yields once only after the loop
        // has finished.
        yield return null;
    }


    #endregion

    #region Packet Method

    /// <summary>
    /// NonSerialized stops Unity from saving this public flag with the object; it is set before a
    /// reload and cleared by Recv_Packet_MissionSelect.
    /// </summary>
    [NonSerialized]
    public bool m_bListUpdateNotChangeCategory;//mission complete 시에 true로 만들어줌

    void Recv_Packet_MissionSelect()
    {
        if (m_dicAchievementCategory != null)
        {
            //미션이 있는 카테고리는 켜줌. + 카테고리별 지급할 수 있는 미션이 있는지도 본다.
            foreach (var toggle in m_dicAchievementCategory)
            {
                // New-icon markers are cleared first, so only categories that still have pending
                // rewards are lit again.
                if (toggle.Value.m_spriteCategoryNewIcon != null)
                    toggle.Value.m_spriteCategoryNewIcon.gameObject.SetActive(false);
            }

            foreach (KeyValuePair<int, MissionDataLocal> kPair in RecvGlobalValue.g_dicMissionInputData)
            {
                MissionDataLocal data = kPair.Value;
                if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionAchievement) continue;

                //Complete 버튼 눌려서 미션 리스트 갱신 요청으로 온것은, category tab은 유지해야 한다.
                if (m_bListUpdateNotChangeCategory == false && data.missionState == MissionState.GettingReward)
                {
                    int subCategory = data.m_iSubCategoryNo;
                    if (subCategory >= 0)
                    {
                        if (m_dicAchievementCategory.ContainsKey((MissionData.MissionAchievementCategory)subCategory))
                            m_dicAchievementCategory[(MissionData.MissionAchievementCategory)subCategory].m_spriteCategoryNewIcon.gameObject.SetActive(true);

                        // Because the tab starts at Max, only smaller categories replace it. For
                        // example, pending rewards in categories 3 and 1 select tab 1.
                        if (subCategory < (int)m_eCurrTab)
                            m_eCurrTab = (MissionData.MissionAchievementCategory)subCategory;
                    }
                }
            }

            // A reserved tab overrides the tab chosen from pending rewards.
            if (reservMissionTab != MissionData.MissionAchievementCategory.None)
            {
                m_eCurrTab = reservMissionTab;
                reservMissionTab = MissionData.MissionAchievementCategory.None;
            }
            else if (m_eCurrTab == MissionData.MissionAchievementCategory.Max)
            {
                m_eCurrTab = MissionData.MissionAchievementCategory.Battle;
            }
            m_bListUpdateNotChangeCategory = false;
        }

        MissionDataLoadCallBack();
    }

    public void MissionDataLoadCallBack()
    {
        // This also runs after a completion request; if the server needs a fresh list, it asks
        // again and keeps the current tab.
        if (RecvGlobalValue.g_bNeedMissionSelect)
        {
            m_bListUpdateNotChangeCategory = true;
            CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(Recv_Packet_MissionSelect);
            return;
        }
        
        if (m_dicAchievementCategory.ContainsKey(m_eCurrTab) && m_dicAchievementCategory[m_eCurrTab].m_kCategoryToggle != null)
        {
            // The explicit call rebuilds the list even when the toggle was already on and setting
            // its value changes nothing.
            m_dicAchievementCategory[m_eCurrTab].m_kCategoryToggle.value = true;
            OnCategoryChangeFunc(m_dicAchievementCategory[m_eCurrTab].m_kCategoryToggle);
        }
    }

    public void RefreshPacketLoadCallBack()
    {
        // After a single mission update, the whole mission list is requested again.
        CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(Recv_Packet_MissionSelect);
    }
    #endregion
    
    public List<GameObject> tutorialPointButton;
    private void SetLabelString()
    {
        // Category i uses string entry 849 + i - 1, so a category with value 1 reads entry 849.
        int m_iAchievementStrStartIndex = 849;

        Transform tabRoot = transform.Find("Group_Tab");
        if (tabRoot != null)
        {
            for (MissionData.MissionAchievementCategory i = MissionData.MissionAchievementCategory.None; i < MissionData.MissionAchievementCategory.Max; ++i)
            {
                Transform target = tabRoot.Find(((int)i).ToString());
                if (target != null)
                {
                    UILabel[] tmp = target.GetComponentsInChildren<UILabel>();
                    for (int k = 0; k < tmp.Length; k++)
                        tmp[k].text = StringManager.GetUIString((eUIString)(m_iAchievementStrStartIndex + (int)i - 1));
                }
            }
        }

        // The active and inactive labels get the same text, so the claim button reads the same
        // whether it is enabled or not.
        UILabel rewardLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GetAllReward/Label_Active");
        GameUtil.SetLabelText(rewardLabel, StringManager.GetUIString(eUIString.UISTRING_GET_ALL));

        UILabel rewardLabel2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GetAllReward/Label_Inactive");
        GameUtil.SetLabelText(rewardLabel2, StringManager.GetUIString(eUIString.UISTRING_GET_ALL));
    }

}
