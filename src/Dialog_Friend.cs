/*
 * Drives a tabbed friend-list popup whose social, game and recommend tabs index scrollView,
 * BackgroundUI and Button_Tab by their FriendType value, so those arrays must stay in the same
 * order. Start registers the single static instance, caches grids, labels and sort popups from
 * fixed child paths, then starts a coroutine that waits on the RecvGlobalValue load flags before
 * opening a tab. Opening a tab or changing a sort option runs RefreshTitle, which shows the
 * matching view and either asks FriendLoad for missing data with friendLoad as the callback or
 * calls friendLoad directly. friendLoad picks the prefab and data for the tab and starts
 * setFriendItem, a coroutine that creates one item per fixed update and stops once selecttab moves
 * away from its tab. Building the recommend tab also reloads the agree-wait list into its own
 * grid, and a loading overlay fades through isLoading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static KakaoFriends;
using System.Collections;

/// <summary>
/// 친구목록 팝업 컨트롤러
/// </summary>
public class Dialog_Friend : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in CloseCallBack; a second popup started while this is set destroys
    /// itself, and MemberVisitBack reactivates the popup through it.
    /// </summary>
    public static Dialog_Friend instance = null;
    /// <summary>
    /// Static, so it outlives the popup; every running item coroutine compares its own tab against
    /// it between yields and stops when they differ.
    /// </summary>
    public static FriendType selecttab = FriendType.SocialFriend;

    /// <summary>
    /// Generic event handler that was active before handlerSet routed input here; CloseCallBack and
    /// MemberVisit hand input back to it.
    /// </summary>
    private GameObject m_kOldgenericEventHandler;
    /// <summary>
    /// Handler that was active when MemberVisit hid the popup, restored by MemberVisitBack.
    /// </summary>
    private GameObject m_kViewModeLastEventHandler;
    /// <summary>
    /// Ordered by FriendType value; Start builds scrollView_List in the same order, and element 3
    /// also holds the separate agree-wait grid.
    /// </summary>
    public GameObject[] scrollView;
    [HideInInspector]
    public Transform grid_agreeWait;
    /// <summary>
    /// Parallel to scrollView: RefreshTitle turns entry i on only when i is the selected tab; Start
    /// reads labels from entries 0, 2 and 3.
    /// </summary>
    public GameObject[] BackgroundUI;
    /// <summary>
    /// When set, Start keeps the previous selecttab instead of the social tab and friendLoad keeps
    /// the existing recommend_list; friendLoad clears it after any fresh build.
    /// </summary>
    public static bool isGuildVisit = false;
    /// <summary>
    /// Nickname filter for the recommend tab: RefreshTitle copies the search box into it,
    /// friendLoad keeps only exact matches and then empties it so the filter applies once.
    /// </summary>
    public static string findID = string.Empty;
    UILabel m_labelSocialFriendEmpty = null;
    UILabel m_labelGameFriendEmpty = null;
    GameObject m_objButtonGotoChanneling = null;

    /// <summary>
    /// One entry per scrollView element, caching its Grid child and the UIScrollView, UIPanel and
    /// UIGrid found on that child.
    /// </summary>
    List<ScrollView> scrollView_List;
    public List<GameObject> Button_Tab;
    public GameObject FriendItem;
    public GameObject FriendItem_Long;
    public GameObject FriendItem_Invite;
    public GameObject FriendItem_GameFriend;
    List<Friend> kakaoFriend_list;
    /// <summary>
    /// Random pick of at most 10 recommend entries made in friendLoad; refresh_Item(3) redraws from
    /// this same set without picking again.
    /// </summary>
    public Dictionary<long, RecvFriendData> recommend_list;

    public GameObject editor;
    /// <summary>
    /// Overlay shown while setFriendItem is instantiating items; the prefab may lack it, so every
    /// use is null-checked.
    /// </summary>
    GameObject m_objCreateWait = null;
    public GameObject newSprite_AgreeWait;
    public GameObject newSprite_GameFriend;
    private UIPanel Group_Loading;

    UILabel LabelSocialFriendCount;
    UILabel LabelGameFriendCount;
    UILabel LabelWaitCount;

    /// <summary>
    /// Static per-type flag: friendLoad adds a false entry the first time a type arrives, and a
    /// true value makes the next friendLoad empty the selected tab's grid before building.
    /// </summary>
    public static Dictionary<FriendType, bool> SetEmptyList = new Dictionary<FriendType, bool>();

    public GameObject PresentObjectNo;

    public GameObject KaKaoFriendTap;
    public GameObject GameFriendTap;
    public GameObject NewGameFriendTap;
    public UILabel label_out_kakao_Friend;
    public UILabel label_out_kakao_Invite;
    public GameObject[] RewardItem;
    public UILabel label_rewardsmalltitle;

    /// <summary>
    /// Hides the popup while another view is shown: remembers the current handler for
    /// MemberVisitBack, returns input to the pre-popup handler, and flags that closing must ask
    /// SceneMain to reload units.
    /// </summary>
    public void MemberVisit()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        m_kViewModeLastEventHandler = UICamera.genericEventHandler;
        m_bNeedModelRefresh = true;
        UICamera.genericEventHandler = m_kOldgenericEventHandler;
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes MemberVisit through the static instance, restoring the handler that was current when
    /// the popup was hidden.
    /// </summary>
    public void MemberVisitBack()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        instance.gameObject.SetActive(true);
        UICamera.genericEventHandler = m_kViewModeLastEventHandler;
    }

    void Start()
    {
        // A duplicate popup removes itself before it registers a title or touches any static
        // state.
        if (instance != null)
        {
            GameObject.Destroy(base.gameObject);
            return;
        }
        PanelTitle.ShowPanelTitle(PanelType.FriendList, false, OnClickClose);
        instance = this;

        // Both new badges start hidden; RefreshTitle treats a visible game-friend badge as a sign
        // that the game grid is stale.
        newSprite_GameFriend = base.transform.FindChild("Title").FindChild("Button_GameFriend").FindChild("Sprite_New").gameObject;
        newSprite_GameFriend.SetActive(false);
        newSprite_AgreeWait = base.transform.FindChild("Title").FindChild("Button_NewGameFriend").FindChild("Sprite_New").gameObject;
        newSprite_AgreeWait.SetActive(false);

        PresentObjectNo.gameObject.SetActive(false);
        //친구목록 스크롤 뷰 리스트 만들기
        scrollView_List = new List<ScrollView>();
        // Components are fetched from each view's Grid child, not from the view object, so the
        // scroll view, panel and grid must sit on that child.
        for (int i = 0; i < this.scrollView.Length; i++)
        {
            ScrollView mScroll = new ScrollView();
            mScroll.View = this.scrollView[i];
            mScroll.scrollGrid = this.scrollView[i].transform.FindChild("Grid");
            mScroll.m_scrollGridview = mScroll.scrollGrid.GetComponent<UIScrollView>();
            mScroll.m_scrollPanel = mScroll.scrollGrid.GetComponent<UIPanel>();
            mScroll.m_scrollGrid = mScroll.scrollGrid.GetComponent<UIGrid>();
            scrollView_List.Add(mScroll);
        }
        //agreeWait의 grid는 따로 정의 한다
        grid_agreeWait = scrollView[3].transform.FindChild("Grid_agreewait");

        // Count labels for the social tab (0), game tab (2) and the agree-wait section of the
        // recommend tab (3).
        LabelSocialFriendCount = BackgroundUI[0].transform.FindChild("Label_Count").GetComponent<UILabel>();
        LabelGameFriendCount = BackgroundUI[2].transform.FindChild("Label_Count").GetComponent<UILabel>();
        LabelWaitCount = BackgroundUI[3].transform.FindChild("Label_WaitCount").GetComponent<UILabel>();
        // 대기자 표시 영역
        Transform objCreateWait = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_CreateWait");
        if (objCreateWait != null)
        {
            m_objCreateWait = objCreateWait.gameObject;
            m_objCreateWait.SetActive(false);
        }

        Group_Loading = this.transform.FindChild("Group_Loading").GetComponent<UIPanel>();
        // 소셜친구 빈공간
        m_labelSocialFriendEmpty = GameUtil.FindChildRecursiveType<UILabel>(BackgroundUI[0].transform, "Label_FriendEmpty");
        GameUtil.SetLabelText(m_labelSocialFriendEmpty, string.Empty);
        // 게임친구 빈공간
        m_labelGameFriendEmpty = GameUtil.FindChildRecursiveType<UILabel>(BackgroundUI[2].transform, "Label_FriendEmpty");
        GameUtil.SetLabelText(m_labelGameFriendEmpty, string.Empty);
        // 채널링 이동버튼
        m_objButtonGotoChanneling = GameUtil.FindChildRecursiveType<Transform>(BackgroundUI[0].transform, "Button_GotoChanneling").gameObject;
        if (m_objButtonGotoChanneling != null)
        {
            m_objButtonGotoChanneling.SetActive(false);
        }


        // Outside a guild-visit return the popup opens on the social tab and the dungeon replay
        // flag is cleared.
        if (!Dialog_Friend.isGuildVisit)
        {
            selecttab = FriendType.SocialFriend;
            if (RecvGlobalValue.g_DungeonReplay)
            {
                RecvGlobalValue.g_DungeonReplay = false;
            }
        }

        // 선물받기
        Group_GiftPlease = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Panel_GiftPlease");
        if (Group_GiftPlease != null)
            Group_GiftPlease.gameObject.SetActive(false);

        // 정렬 팝업 리스트
        m_PopupSortList_SocialFriend = BackgroundUI[0].transform.FindChild("Group_SortPopupList/SortPopupList").GetComponent<UIPopupList>();

        m_PopupSortList_GameFriend = BackgroundUI[2].transform.FindChild("Group_SortPopupList/SortPopupList").GetComponent<UIPopupList>();

        // When every load flag is already set the coroutine reaches OnTabClick without yielding,
        // so the first tab is built inside this call, before the sort popups and localized labels
        // below are set up.
        StartCoroutine(WaitFriendDataLoading());

        SetCDNInfo();
        SetSortPopupList_SocialFriend();
        SetSortPopupList_GameFriend();

        SetLocalLabel();
    }

    /// <summary>
    /// Throttle for the recommend tab: RefreshTitle rebuilds it only when GetElapsedTimeInt exceeds
    /// 1000 since the last rebuild or its grid is empty.
    /// </summary>
    TimeHelper m_kDelayTimer = new TimeHelper(false, false);
    /// <summary>
    /// Wraps each tutorialPointButton in a TutorialProgress numbered in list order, marks the
    /// second one (index 1) as not a button, and starts the guide at step 0; it relies on
    /// RefreshTitle having created tutorialList and tutorial_guide first.
    /// </summary>
    void SetTutorial()
    {
        for (int i = 0; i < tutorialPointButton.Count; i++)
        {
            TutorialProgress tmepTutorialProgress = new TutorialProgress();
            tmepTutorialProgress.TutorialIndex = i;
            tmepTutorialProgress.button_Background = tutorialPointButton[i];
            tmepTutorialProgress.startDefineIndex = 315;
            if (i == 1)
            {
                tmepTutorialProgress.isButton = false;
            }
            
            tutorialList.Add(tmepTutorialProgress);
        }
        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.FriendList);
    }
    /// <summary>
    /// If social data was never loaded it requests everything with FriendLoadAll(0) and waits for
    /// all three flags; otherwise it requests only the missing game (2) and recommend (3) lists and
    /// waits on those two.
    /// </summary>
    IEnumerator WaitFriendDataLoading()
    {
        bool bAll = false;

        if (!RecvGlobalValue.g_bKakaoFriendLoad)
        {
            bAll = true;
            FriendLoad.FriendLoadAll(0);
        }
        else
        {
            if(!RecvGlobalValue.g_bGameFriendLoad)
            {
                FriendLoad.SelectFriendLoad(2);
            }
            if(!RecvGlobalValue.g_bRecommendFriendLoad)
            {
                FriendLoad.SelectFriendLoad(3);
            }
        }

        TimeHelper kWhileTime = new TimeHelper(false, true);
        if(bAll)
        {

            while (!RecvGlobalValue.g_bKakaoFriendLoad || !RecvGlobalValue.g_bGameFriendLoad || !RecvGlobalValue.g_bRecommendFriendLoad)
            {
                // Polls every 0.1 s and gives up once the TimeHelper reads above 10000, continuing
                // with whatever has loaded.
                if (kWhileTime.GetElapsedTimeInt() > 10000)
                    break;
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {

            while (!RecvGlobalValue.g_bGameFriendLoad || !RecvGlobalValue.g_bRecommendFriendLoad)
            {
                if (kWhileTime.GetElapsedTimeInt() > 10000)
                    break;
                yield return new WaitForSeconds(0.1f);
            }
        }

        // With all three flags set the remembered tab opens; otherwise the first loaded tab in
        // social, game, recommend order opens, and with none loaded no tab is opened.
        if (RecvGlobalValue.g_bKakaoFriendLoad && RecvGlobalValue.g_bGameFriendLoad && RecvGlobalValue.g_bRecommendFriendLoad)
        {
            OnTabClick(Button_Tab[(int)selecttab]);
        }
        else
        {
            if (RecvGlobalValue.g_bKakaoFriendLoad)
                OnTabClick(Button_Tab[(int)FriendType.SocialFriend]);
            else if (RecvGlobalValue.g_bGameFriendLoad)
                OnTabClick(Button_Tab[(int)FriendType.GameFriend]);
            else if (RecvGlobalValue.g_bRecommendFriendLoad)
                OnTabClick(Button_Tab[(int)FriendType.NewGameFriend]);
        }
    }

    /// <summary>
    /// Takes over generic input for this popup while saving the previous handler for CloseCallBack
    /// and MemberVisit.
    /// </summary>
    void handlerSet()
    {
        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = this.gameObject;
    }

    /// <summary>
    /// Ignored while a packet is in flight. The tab id is read from the button's Friend_Tab
    /// component, then generic input is routed to that tab's grid before the rebuild.
    /// </summary>
    void OnTabClick(GameObject tab)
    {
        if (RecvGlobalValue.g_bPacketLoad == true)
            return;
        if (tab == null)
            return;

        tab.GetComponent<UIToggle>().value = true;

        selecttab = (FriendType)tab.GetComponent<Friend_Tab>().tabID;
        UICamera.genericEventHandler = scrollView_List[(int)selecttab].scrollGrid.gameObject;
        RefreshTitle();
    }

    public void OnClickClose()
    {
        // Closing goes through GameFramework; the teardown itself is in CloseCallBack.
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// Clears the static instance first so a later popup can open, advances any running tutorial,
    /// and asks SceneMain to reload units only if MemberVisit ran.
    /// </summary>
    void CloseCallBack()
    {
        instance = null;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1, false);
        UICamera.genericEventHandler = m_kOldgenericEventHandler;

        if (tutorial_guide != null)
            tutorial_guide.NextTutorial();

        PanelTitle.HidePanelTitle();

        if (m_bNeedModelRefresh && SceneMain.instance != null)
        {
            SceneMain.ms_bUnitLoadRefresh = true;
        }
        GameObject.Destroy(base.gameObject);
    }

    /// <summary>
    /// Shows only the selected tab's view and background, then loads or rebuilds that tab; the
    /// tutorial check at the end runs on every call.
    /// </summary>
    public void RefreshTitle()
    {
        for (int i = 0; i < scrollView_List.Count; i++)
        {
            if (selecttab != (FriendType)i)
            {
                scrollView_List[i].View.SetActive(false);
                BackgroundUI[i].SetActive(false);
            }
            else
            {
                scrollView_List[i].View.SetActive(true);
                BackgroundUI[i].SetActive(true);
            }
        }

        switch (selecttab)
        {
            case FriendType.SocialFriend:
                SetSocialFriendCountLabel();
                if (RecvGlobalValue.g_bKakaoFriendLoad == false)
                {
                    // Data not yet loaded is requested with friendLoad as the callback; loaded
                    // data goes to friendLoad at once.
                    FriendLoad.FriendLoadAll(0, friendLoad);
                }
                else
                {
                    friendLoad(0);
                }
                break;
            case FriendType.GameFriend:
                // A visible new badge means the game list is stale: every FriendListItem, inactive
                // ones included, is destroyed so friendLoad finds an empty grid and builds from
                // scratch.
                if (newSprite_GameFriend.activeInHierarchy)
                {
                    //삭제
                    if (scrollView_List[(int)FriendType.GameFriend].scrollGrid.childCount > 0)
                    {
                        FriendListItem[] board_item = scrollView_List[(int)FriendType.GameFriend].scrollGrid.GetComponentsInChildren<FriendListItem>(true);
                        foreach (FriendListItem i in board_item)
                        {
                            GameObject.DestroyImmediate(i.gameObject);
                        }
                    }
                    newSprite_GameFriend.SetActive(false);
                }
                SetGameFriendCountLabel();
                if (RecvGlobalValue.g_bGameFriendLoad == false)
                {
                    FriendLoad.FriendLoadAll(2, friendLoad);
                }
                else
                    friendLoad(2);
                break;
            case FriendType.NewGameFriend:	//찾기 탭의 리프레시 루틴
                // Example: two refreshes 500 apart while items are shown skip the rebuild and only
                // clear the search box; an empty grid rebuilds regardless of the timer.
                if (m_kDelayTimer.GetElapsedTimeInt() > 1000 || scrollView_List[(int)FriendType.NewGameFriend].scrollGrid.childCount == 0)
                {
                    m_kDelayTimer.Reset(false);
                    if (scrollView_List[(int)FriendType.NewGameFriend].scrollGrid.childCount > 0)
                    {
                        //추가된 자식이 있다면 모두 파괴...
                        while (scrollView_List[(int)FriendType.NewGameFriend].scrollGrid.childCount > 0)
                        {
                            // DestroyImmediate lowers childCount at once, which ends this loop;
                            // Unity's deferred Destroy would leave the child in place until frame
                            // end.
                            GameObject.DestroyImmediate(scrollView_List[(int)FriendType.NewGameFriend].scrollGrid.GetChild(0).gameObject);
                        }
                    }
                    if (RecvGlobalValue.g_bRecommendFriendLoad == false)
                    {
                        FriendLoad.FriendLoadAll(3, friendLoad);
                    }
                    else
                    {
                        //userID 가져오기
                        string inputText = editor.GetComponent<UIInput>().value;
                        // A non-empty search box reloads recommend data with the Base64-encoded
                        // text and keeps the raw text in findID for friendLoad's exact nickname
                        // match.
                        if (inputText != string.Empty)
                        {
                            findID = inputText;
                            
                            FriendLoad.FriendLoadAll(3, friendLoad, GlobalUtils.Base64Incoding(inputText));
                        }
                        else
                            friendLoad(3);
                    }
                }
                // The search box is emptied on every recommend refresh, throttled or not.
                editor.GetComponent<UIInput>().value = string.Empty;
                break;
        }        

        // When LocalDataUtil.TutorialStart returns false, a guide prefab is instantiated under
        // AnchorBottomRight with a fresh tutorialList.
        isTutorial = !LocalDataUtil.TutorialStart(TutorialType.FriendList);
        if (isTutorial)
        {
            tutorialList = new List<TutorialProgress>();
            GameObject tutorialGuide = (GameObject)GameObject.Instantiate(m_guide);
            tutorialGuide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
            tutorialGuide.transform.localScale = Vector3.one;
            tutorial_guide = tutorialGuide.GetComponent<GameResultGuide>();
            SetTutorial();
        }
    }

    public GameObject m_guide;
    bool isTutorial = false;
    /// <summary>
    /// 튜토리얼관련
    /// </summary>
    GameResultGuide tutorial_guide;
    List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton;
    bool m_bNeedModelRefresh = false;
    Transform Group_GiftPlease;

    private UIPopupList m_PopupSortList_SocialFriend = null; // 정렬 팝업 리스트
    private UIPopupList m_PopupSortList_GameFriend = null; // 정렬 팝업 리스트
    /// <summary>
    /// SortOption values are positions in the popup items: 0 is the first item added, 1 the second.
    /// NonSerialized covers only the social option.
    /// </summary>
    [NonSerialized]
    public FriendListSortOption SortOption_SocialFriend;
    public FriendListSortOption SortOption_GameFriend;

    /// <summary>
    /// Fills the gift panel before showing it; nothing appears if the panel or its
    /// GameFriendGiftItem is missing.
    /// </summary>
    void OnButtonGiftPleaseReward()
    {
        if (Group_GiftPlease != null)
        {
            GameFriendGiftItem giftPanel = Group_GiftPlease.GetComponent<GameFriendGiftItem>();
            if (giftPanel != null)
            {
                giftPanel.SetGiftItem();
                Group_GiftPlease.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Without a channeling ID for NMChannel.Facebook a two-button balloon offers the option
    /// screen; with one, the SDK invite opens directly.
    /// </summary>
    void OnButtonInvite()
    {
        if (string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.Facebook)))
        {
            string strClose = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
            string strGotoChanneling = StringManager.GetUIString(eUIString.UISTRING_GOTO_CHANNELING);
            string strNeedChannelingInfo = StringManager.GetUIString(eUIString.UISTRING_FRIEND_SOCIALINVITE_NEED_CHANNELING_INFO);
            DynamicBallonMsg.ShowBallonBoxTwoBtn(strNeedChannelingInfo, strGotoChanneling, strClose, OnButtonGotoChanneling, null);
        }
        else
        {
            NMSDKPlugin.instance.ChannelFriendsInvite();
        }
    }

    void OnButtonGotoChanneling()
    {
        TopMenuPanel.instance.GotoOptionInfo();
    }
    #region FriendLoad
    //리스트에 이벤트 정의 및 아이템 생성
    public void friendLoad(int friendType)
    {
        //성공했다면 추가된 또는 화면에 표시되어 있던 친구목록 삭제
        if (!SetEmptyList.ContainsKey((FriendType)friendType))
        {
            // Takes a type of 0 (social), 2 (game) or 3 (recommend), either as the FriendLoad
            // callback or directly; the first arrival of a type only records a false flag.
            SetEmptyList.Add((FriendType)friendType, false);
        }
        else
        {
            if (SetEmptyList[(FriendType)friendType] == true)
            {
                SetEmptyList[(FriendType)friendType] = false;

                // The grid emptied here is the selected tab's, not necessarily friendType's.
                while (scrollView_List[(int)selecttab].m_scrollGridview.transform.childCount > 0)
                {
                    GameObject.DestroyImmediate(scrollView_List[(int)selecttab].m_scrollGridview.transform.GetChild(0).gameObject);
                }
            }
        }

        //아이템을 설정해준다.
        if (scrollView_List[(int)selecttab].m_scrollGridview.transform.childCount < 1)
        {
            switch (friendType)
            {
                case 0:
                    {
                        GameObject item = FriendItem_Long;
                        // Order comes from GetSortedSocialFriendList with the social option and
                        // true (game uses false); setFriendItem walks this sorted list rather than
                        // the dictionary passed next to it.
                        List<RecvFriendData> List = GameFramework.Instance.GetSortedSocialFriendList(SortOption_SocialFriend, true);
                        StartCoroutine(setFriendItem(item, RecvGlobalValue.g_listKakaoFriendRecvFriends, scrollView_List[0].scrollGrid, (int)FriendType.SocialFriend, List));
                        break;
                    }
                case 2:
                    {
                        GameObject item = FriendItem;
                        List<RecvFriendData> List = GameFramework.Instance.GetSortedSocialFriendList(SortOption_GameFriend, false);
                        StartCoroutine(setFriendItem(item, RecvGlobalValue.g_listGameFriendRecvFriends, scrollView_List[2].scrollGrid, (int)FriendType.GameFriend, List));
                        break;
                    }
                case 3:
                    {
                        GameObject item = FriendItem_GameFriend;

                        //findID가 있다면 말이야
                        List<RecvFriendData> List = new List<RecvFriendData>();
                        // With findID empty every recommend entry qualifies; otherwise only
                        // entries whose nickname equals findID exactly.
                        foreach (KeyValuePair<long, RecvFriendData> pair in RecvGlobalValue.g_listRecvRecommendFriends)
                        {
                            if (findID == string.Empty)
                            {
                                List.Add(pair.Value);
                            }
                            else
                            {
                                if (pair.Value.nickname == findID)
                                {
                                    List.Add(pair.Value);
                                }
                            }
                        }

                        // A guild-visit return keeps the previous recommend_list.
                        if (!isGuildVisit)
                        {
                            recommend_list = new Dictionary<long, RecvFriendData>();
                            if (List.Count > 0)
                            {
                                // MaxCount is the smaller of List.Count and 10. Example: 4 matches
                                // gives all 4 in random order; 25 gives 10 distinct userids,
                                // redrawing whenever a chosen userid comes up again.
                                int MaxCount = 0;
                                if (List.Count < 10)
                                    MaxCount = List.Count;
                                else
                                    MaxCount = 10;

                                while (recommend_list.Count < MaxCount)
                                {
                                    int index = UnityEngine.Random.Range(0, List.Count);
                                    if (!recommend_list.ContainsKey(List[index].userid))
                                        recommend_list.Add(List[index].userid, List[index]);
                                }
                            }
                        }
                        findID = string.Empty;
                        // No SortList is passed, so setFriendItem walks recommend_list in
                        // dictionary order and also reloads the agree-wait list.
                        StartCoroutine(setFriendItem(item, recommend_list, scrollView_List[3].scrollGrid, (int)FriendType.NewGameFriend));
                        break;
                    }

            }
            // Reached only after a fresh build: the guild-visit flag is consumed and the loading
            // overlay fades out.
            isGuildVisit = false;
            isLoading(false);
        }
        else
        {
            // Grid already filled: social and game are emptied and rebuilt with the current sort
            // option.
            if (friendType == 0)
            {
                if (scrollView_List[0].scrollGrid.childCount > 0)
                {
                    //추가된 자식이 있다면 모두 파괴...
                    while (scrollView_List[0].scrollGrid.childCount > 0)
                    {
                        GameObject.DestroyImmediate(scrollView_List[0].scrollGrid.GetChild(0).gameObject);
                    }
                }
                GameObject item = FriendItem_Long;
                List<RecvFriendData> List = GameFramework.Instance.GetSortedSocialFriendList(SortOption_SocialFriend, true);
                StartCoroutine(setFriendItem(item, RecvGlobalValue.g_listKakaoFriendRecvFriends, scrollView_List[0].scrollGrid, (int)FriendType.SocialFriend, List));
            }
            else if (friendType == 2)
            {
                if (scrollView_List[2].scrollGrid.childCount > 0)
                {
                    //추가된 자식이 있다면 모두 파괴...
                    while (scrollView_List[2].scrollGrid.childCount > 0)
                    {
                        GameObject.DestroyImmediate(scrollView_List[2].scrollGrid.GetChild(0).gameObject);
                    }
                }

                GameObject item = FriendItem;
                List<RecvFriendData> List = GameFramework.Instance.GetSortedSocialFriendList(SortOption_GameFriend, false);
                StartCoroutine(setFriendItem(item, RecvGlobalValue.g_listGameFriendRecvFriends, scrollView_List[2].scrollGrid, (int)FriendType.GameFriend, List));
            }
            else
            {
                // Any other type keeps the selected grid's items, reactivating hidden ones and
                // re-running setItem on each through SendMessage.
                for (int i = 0; i < scrollView_List[(int)selecttab].m_scrollGridview.transform.childCount; i++)
                {
                    Transform t = scrollView_List[(int)selecttab].m_scrollGridview.transform.GetChild(i);
                    if (!t.gameObject.activeInHierarchy)
                    {
                        t.gameObject.SetActive(true);
                    }
                    t.SendMessage("setItem");
                }
            }
        }
    }

    //로딩끝나면 대기자 리스트셋팅부터 하고 로딩 검
    public void AgreeWaitListLoad()
    {
        // Requests type 4 data; AgreeWaitListSet is the callback that updates the count and
        // rebuilds the agree-wait grid.
        FriendLoad.FriendLoadAll(4, AgreeWaitListSet);
    }
    /// <summary>
    /// The int argument only matches the callback signature and is not read.
    /// </summary>
    private void AgreeWaitListSet(int dummy)
    {
        // 대기자 카운트 설정
        SetWaitCountLabel();

        //리스트에 이벤트 정의 및 아이템 생성
        while (grid_agreeWait.childCount > 0)
        {
            GameObject.DestroyImmediate(grid_agreeWait.GetChild(0).gameObject);
        }
        // Type 4 makes setFriendItem keep building only while the recommend tab is selected.
        StartCoroutine(setFriendItem(FriendItem_Invite, RecvGlobalValue.g_listRecvAgreeWaitFriends, grid_agreeWait, 4));
    }

    /// <summary>
    /// Builds up to 10 items synchronously from the friend list, stopping early when the tab
    /// changes or the list ends, and repositions the grid after each item. Example: 3 friends give
    /// items named "0", "1" and "2".
    /// </summary>
    IEnumerator setKakaoInvite(GameObject item, List<Friend> list, Transform parent, int friendType)
    {
        //받아온 값을 가지고 친구목록을 설정한다.
        //parent => Grid_
        if (list != null && list.Count > 0)
        {
            FriendItem_Active m_active = parent.GetComponent<FriendItem_Active>();
            if (m_active != null)
            {
                m_active.kakaoData_NonGameFriend_list = list;
            }

            // The loop never yields, so selecttab cannot change during it; the check only matters
            // if the tab differs on entry.
            for (int i = 0; i < 10; i++)
            {
                if (friendType != (int)selecttab)
                {
                    yield break;
                }
                if (i >= list.Count)
                {
                    break;
                }
                //1. prefab 띄우기

                GameObject friendItem = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
                FriendListItem mitem = friendItem.GetComponent<FriendListItem>();
                friendItem.name = i.ToString();

                //2. prefab의 설정값 바꾸기
                mitem.ListID = i;
                mitem.userKey = 0;
                mitem.userName = list[i].nickname;
                mitem.messageBlocking = list[i].messageBlocked;
                mitem.isSupportedDevice = list[i].supportedDevice;
                mitem.message = "";
                mitem.message = string.Empty;
                mitem.ImgURL = list[i].profileImageUrl;
                mitem.m_grid = scrollView_List[(int)selecttab].scrollGrid;
                mitem.tab = friendType;
                mitem.KakaoID = list[i].userid;
                mitem.kakaoNickname = string.Empty;
                mitem.GuildID = 0;

                mitem.setItem();
                ScrollViewRefresh(parent);
            }
            m_active.SendMessage("DeleteClippingOutObject");
        }

        yield return null;
    }

    /// <summary>
    /// Creates one FriendListItem per entry under parent, copying fields from RecvFriendData, with
    /// one item per fixed update so long lists spread over several frames. A non-null SortList
    /// takes precedence over list.
    /// </summary>
    IEnumerator setFriendItem(GameObject item, Dictionary<long, RecvFriendData> list, Transform parent, int friendType, List<RecvFriendData> SortList = null)
    {
        // Each recommend build also reloads the agree-wait list, which runs its own type 4 build
        // into grid_agreeWait.
        if (friendType == (int)FriendType.NewGameFriend)
        {
            //추가되었을때만
            AgreeWaitListLoad();
        }

        if (SortList != null)
        {
            // 생성중 보여주기...
            if (m_objCreateWait != null)
                m_objCreateWait.SetActive(true);

            // Type 4 stays alive while the recommend tab is selected; other types need selecttab
            // to equal their own value.
            if (friendType != 4)
            {
                if (friendType != (int)selecttab)
                {
                    yield break;
                }
            }
            else
            {
                if (selecttab != FriendType.NewGameFriend)
                {
                    yield break;
                }
            }
            //받아온 값을 가지고 친구목록을 설정한다.
            //parent => Grid_
            for (int i = 0; i < SortList.Count; i++)
            {
                // Rechecked every pass because selecttab may change between yields; an abandoned
                // build leaves the items already created in place.
                if (friendType != 4 ? friendType != (int)selecttab : selecttab != FriendType.NewGameFriend)
                {
                    yield break;
                }
                //1. prefab 띄우기
                GameObject friendItem = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
                FriendListItem mitem = friendItem.GetComponent<FriendListItem>();

                //2. prefab의 설정값 바꾸기
                mitem.ListID = i;
                // ListID is the item's position in the sorted order, and m_grid points at the grid
                // it was added to.
                mitem.m_grid = parent;
                mitem.userKey = SortList[i].userid;
                mitem.userName = SortList[i].nickname;

                mitem.level = SortList[i].Level;
                mitem.userClass = SortList[i].selectChar;
                mitem.troopTableID = SortList[i].delegateNpcTableID;
                mitem.troopNpcGread = SortList[i].delegateNpcGrade;

                // Items built from friend data are always marked as message-blocked, unlike
                // setKakaoInvite, which copies the friend's own flag.
                mitem.messageBlocking = true;
                mitem.message = SortList[i].message;
                mitem.ImgURL = SortList[i].imgURL;
                mitem.tab = friendType;
                mitem.expireTime = SortList[i].expireTime;
                mitem.KakaoID = SortList[i].KakaID;
                mitem.friendType = SortList[i].friendtype;
                mitem.kakaoNickname = SortList[i].KakaoNickName;
                mitem.friendDB = SortList[i].friendDB;
                mitem.gamefriendstate = SortList[i].GameFriendState;
                mitem.giftpleaseTime = SortList[i].GiftPleaseTime;
                mitem.GuildID = SortList[i].GuildSeq;
                mitem.guildRank = SortList[i].guildRank;
                mitem.iOptionOpen = SortList[i].iOpenOption;

                mitem.setItem();
                // Yields once per physics step, so a 30-friend list takes 30 fixed updates to
                // finish.
                yield return new WaitForFixedUpdate();
            }

            ScrollViewRefresh(parent);
            if (m_objCreateWait != null)
                m_objCreateWait.SetActive(false);
        }
        else if (list != null && list.Count > 0)
        {
            // 생성중 보여주기...
            if (m_objCreateWait != null)
                m_objCreateWait.SetActive(true);

            int count = 0;
            // Without a SortList the dictionary's enumeration order decides item order, and count
            // supplies ListID.
            foreach (KeyValuePair<long, RecvFriendData> friend in list)
            {
                if (friendType != 4)
                {
                    if (friendType != (int)selecttab)
                    {
                        yield break;
                    }
                }
                else
                {
                    if (selecttab != FriendType.NewGameFriend)
                    {
                        yield break;
                    }
                }
                //받아온 값을 가지고 친구목록을 설정한다.
                //parent => Grid_

                //1. prefab 띄우기
                GameObject friendItem = (GameObject)Instantiate(item, Vector3.zero, Quaternion.identity);
                FriendListItem mitem = friendItem.GetComponent<FriendListItem>();

                //2. prefab의 설정값 바꾸기
                mitem.ListID = count;
                mitem.m_grid = parent;
                mitem.userKey = friend.Value.userid;
                mitem.userName = friend.Value.nickname;

                mitem.level = friend.Value.Level;
                mitem.userClass = friend.Value.selectChar;
                mitem.troopTableID = friend.Value.delegateNpcTableID;
                mitem.troopNpcGread = friend.Value.delegateNpcGrade;

                mitem.messageBlocking = true;
                mitem.message = friend.Value.message;
                mitem.ImgURL = friend.Value.imgURL;
                mitem.tab = friendType;
                mitem.expireTime = friend.Value.expireTime;
                mitem.KakaoID = friend.Value.KakaID;
                mitem.friendType = friend.Value.friendtype;
                mitem.kakaoNickname = friend.Value.KakaoNickName;
                mitem.friendDB = friend.Value.friendDB;
                mitem.gamefriendstate = friend.Value.GameFriendState;
                mitem.giftpleaseTime = friend.Value.GiftPleaseTime;
                mitem.GuildID = friend.Value.GuildSeq;
                mitem.guildRank = friend.Value.guildRank;
                mitem.iOptionOpen = friend.Value.iOpenOption;

                mitem.setItem();

                count++;
                yield return new WaitForFixedUpdate();
            }
            ScrollViewRefresh(parent);
            if (m_objCreateWait != null)
                m_objCreateWait.SetActive(false);
        }

        // 친구가 없을때 채널링 연결 체크!
        m_objButtonGotoChanneling.SetActive(false);
        // Empty-state text: a social grid with no items shows the channeling-needed text when
        // there is no Facebook channel ID and the plain empty text otherwise; any items clear it.
        // A build stopped by yield break never gets here.
        if (friendType == (int)FriendType.SocialFriend)
        {
            // 채널링 정보가 필요할때
            if (string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.Facebook)) && parent.childCount == 0)
            {
                GameUtil.SetLabelText(m_labelSocialFriendEmpty, StringManager.GetUIString(eUIString.UISTRING_FRIEND_SOCIAL_NEED_CHANNELING_INFO));
            }
            else if(parent.childCount > 0)
            {
                GameUtil.SetLabelText(m_labelSocialFriendEmpty, string.Empty);
            }
            else
            {
                GameUtil.SetLabelText(m_labelSocialFriendEmpty, StringManager.GetUIString(eUIString.UISTRING_FRIEND_SOCIAL_EMPTY));
            }
        }
        else if (friendType == (int)FriendType.GameFriend)
        {
            // The game tab has no channeling case: empty text when the grid has no items, blank
            // otherwise.
            if(parent.childCount > 0)
            {
                GameUtil.SetLabelText(m_labelGameFriendEmpty, string.Empty);
            }
            else
            {
                GameUtil.SetLabelText(m_labelGameFriendEmpty, StringManager.GetUIString(eUIString.UISTRING_FRIEND_GAME_EMPTY));
            }
        }
        yield return null;
    }

    /// <summary>
    /// 항목 하나 리프레쉬(게임, 일반, 추천)
    /// </summary>
    /// <param name="friendType"></param>
    public void refresh_Item(int friendType)
    {
        // Picks the prefab for the type (0 social, 2 game, 3 recommend, anything else agree-wait),
        // but only 2, 3 and 4 rebuild; 0 only updates the social count label.
        GameObject item;
        if (friendType == 0)
        {
            item = FriendItem_Long;
            SetSocialFriendCountLabel();
        }
        else if (friendType == 2)
        {
            item = FriendItem;
        }
        else if (friendType == 3)
        {
            item = FriendItem_GameFriend;
        }
        else
        {
            item = FriendItem_Invite;
        }

        switch (friendType)
        {
            case 2:
                if (scrollView_List[friendType].scrollGrid.childCount > 0)
                {
                    FriendListItem[] board_item = scrollView_List[friendType].scrollGrid.GetComponentsInChildren<FriendListItem>(true);
                    foreach (FriendListItem i in board_item)
                    {
                        GameObject.DestroyImmediate(i.gameObject);
                    }
                }
                SetGameFriendCountLabel();

                // No SortList is passed, so this rebuild follows dictionary order, not
                // SortOption_GameFriend.
                StartCoroutine(setFriendItem(item, RecvGlobalValue.g_listGameFriendRecvFriends, scrollView_List[friendType].scrollGrid, 2));
                break;
            case 3:
                if (scrollView_List[friendType].scrollGrid.childCount > 0)
                {
                    FriendListItem[] board_item = scrollView_List[friendType].scrollGrid.GetComponentsInChildren<FriendListItem>(true);
                    foreach (FriendListItem i in board_item)
                    {
                        GameObject.DestroyImmediate(i.gameObject);
                    }
                }

                // Reuses the existing recommend_list, so the same random pick is shown again.
                StartCoroutine(setFriendItem(item, recommend_list, scrollView_List[friendType].scrollGrid, (int)FriendType.NewGameFriend));
                break;
            case 4:
                // Type 4 reloads from the server through FriendLoad instead of rebuilding from
                // cached data.
                AgreeWaitListLoad();
                break;
        }
    }

    /// <summary>
    /// 스크롤뷰 리프레시
    /// </summary>
    /// <param name="parent"></param>
    void ScrollViewRefresh(Transform parent)
    {
        //스크롤뷰 보정
        parent.GetComponent<UIGrid>().Reposition();
        // Runs after Reposition so the scroll view resets against the new layout; the UIGrid and
        // UIScrollView are looked up on the parent itself.
        parent.GetComponent<UIScrollView>().ResetPosition();
    }
    /// <summary>
    /// Latest requested overlay state; a running fade stops once a later call flips it, so a show
    /// and a hide do not keep changing the alpha together.
    /// </summary>
    bool loadingFlag = true;
    /// <summary>
    /// 로딩화면 보여주거나 숨기는 것.
    /// </summary>
    /// <param name="isShow"></param>
    public void isLoading(bool isShow)
    {
        // Every call starts a new fade coroutine.
        StartCoroutine(ShowLoading(isShow));
    }

    /// <summary>
    /// Changes alpha by 0.2 per end of frame from its current value, so a full show from 0 or hide
    /// from 1 takes about five or six frames.
    /// </summary>
    IEnumerator ShowLoading(bool isShow)
    {
        loadingFlag = isShow;
        float m_alpha;
        if (isShow)
        {
            m_alpha = Group_Loading.alpha;
            while (m_alpha <= 1.0 && loadingFlag)
            {
                m_alpha += 0.2f;
                Group_Loading.alpha = m_alpha;
                Debug.Log("show");
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            m_alpha = Group_Loading.alpha;
            while (m_alpha >= 0 && !loadingFlag)
            {
                m_alpha -= 0.2f;
                Group_Loading.alpha = m_alpha;
                Debug.Log("hide");
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion

    /// <summary>
    /// Fills the UISTRING_FRIEND_COUNT template with the current count and the table maximum cut to
    /// an int; example: 12 friends and a max of 50.0 give arguments "12" and "50". The game label
    /// below uses the same maximum.
    /// </summary>
    void SetSocialFriendCountLabel()
    {
        GlobalData m_maxCount;
        GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GameFriend_Count_Max, out m_maxCount);
        string template = StringManager.GetUIString(eUIString.UISTRING_FRIEND_COUNT);
        string result = string.Format(template, FriendLoad.getSocialFriendCount().ToString(), ((int)m_maxCount.Value).ToString());
        LabelSocialFriendCount.text = result;
    }

    void SetGameFriendCountLabel()
    {
        GlobalData m_maxCount;
        GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GameFriend_Count_Max, out m_maxCount);
        string template = StringManager.GetUIString(eUIString.UISTRING_FRIEND_COUNT);
        string result = string.Format(template, FriendLoad.getGameFriendCount().ToString(), ((int)m_maxCount.Value).ToString());
        LabelGameFriendCount.text = result;
    }

    /// <summary>
    /// Uses the separate agree-wait maximum and the count of the agree-wait dictionary.
    /// </summary>
    void SetWaitCountLabel()
    {
        GlobalData m_maxCount;
        GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_AgreeWait_Count_Max, out m_maxCount);
        int iCount = (int)m_maxCount.Value;

        string template = StringManager.GetUIString(eUIString.UISTRING_FRIEND_COUNT);
        string result = string.Format(template, RecvGlobalValue.g_listRecvAgreeWaitFriends.Count.ToString(), iCount.ToString());
        LabelWaitCount.text = result;
    }

    /// <summary>
    /// While a tutorial guide exists the help button only advances it; otherwise it shows a help
    /// balloon whose text depends on g_bGiftPlease.
    /// </summary>
    void OnButtonHelp()
    {
        if (tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
            return;
        }
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        string strClose = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string strToStrong = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
        if (RecvGlobalValue.g_bGiftPlease)
        {
            DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_FRIEND),
                strClose, strToStrong, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
        }
        else
        {
            DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_FRIEND_IOS),
                strClose, strToStrong, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
        }
    }

    /// <summary>
    /// Converts the child label's text to an int session id; Convert.ToInt32 throws on text that is
    /// not a number.
    /// </summary>
    void OnSessionTest(GameObject obj)
    {
        string text = obj.transform.FindChild("Label").GetComponent<UILabel>().text;

        int sessionID = System.Convert.ToInt32(text);
        RecvGlobalValue.g_iSessionID = sessionID;
    }
    //main button 확인해서 활성화
    void SetCDNInfo()
    {
        // The gift-request and invite buttons show only when g_bGiftPlease and g_bFriendEvent are
        // set.
        Transform button_Gift = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Background_UI/GameFriend/Button_GiftPleaseReward");
        if (button_Gift != null)
        {
            button_Gift.gameObject.SetActive(RecvGlobalValue.g_bGiftPlease);
        }

        Transform button_Invite = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Background_UI/SocialFriend/Button_SocialInvite");
        if (button_Invite != null)
        {
            button_Invite.gameObject.SetActive(RecvGlobalValue.g_bFriendEvent);
        }
    }

    /// <summary>
    /// Ignored while a packet is in flight. Maps the selected text to its item index; choosing the
    /// current option returns early, a new one rebuilds through RefreshTitle. Text that matches no
    /// item leaves the option unchanged but still refreshes.
    /// </summary>
    public void SortPopUpListChange_SocialFriend()
    {
        if(RecvGlobalValue.g_bPacketLoad == true)
            return;

        for (int i = 0; i < m_PopupSortList_SocialFriend.items.Count; ++i)
        {
            if (m_PopupSortList_SocialFriend.value == m_PopupSortList_SocialFriend.items[i])
            {
                if ((int)SortOption_SocialFriend == i)
                    return;

                SortOption_SocialFriend = (FriendListSortOption)i;
            }
        }
        RefreshTitle();
    }

    /// <summary>
    /// Same mapping as the social popup, applied to SortOption_GameFriend.
    /// </summary>
    public void SortPopUpListChange_GameFriend()
    {
        if (RecvGlobalValue.g_bPacketLoad == true)
            return;

        for (int i = 0; i < m_PopupSortList_GameFriend.items.Count; ++i)
        {
            if (m_PopupSortList_GameFriend.value == m_PopupSortList_GameFriend.items[i])
            {
                if ((int)SortOption_GameFriend == i)
                    return;

                SortOption_GameFriend = (FriendListSortOption)i;
            }
        }
        RefreshTitle();
    }

    private void SetSortPopupList_GameFriend()
    {
        if (m_PopupSortList_GameFriend != null)
        {
            m_PopupSortList_GameFriend.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

            // Items are added only when the popup is empty, in the order that defines
            // FriendListSortOption indices: connection first, level second.
            if (m_PopupSortList_GameFriend.items.Count < 1)
            {
                m_PopupSortList_GameFriend.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_CONNECT));
                m_PopupSortList_GameFriend.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_LEVEL));
            }

            m_PopupSortList_GameFriend.value = m_PopupSortList_GameFriend.items[(int)SortOption_SocialFriend];
        }
    }

    private void SetSortPopupList_SocialFriend()
    {
        if (m_PopupSortList_SocialFriend != null)
        {
            m_PopupSortList_SocialFriend.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

            // Same two items in the same order as the game popup, so one index means the same sort
            // in both.
            if (m_PopupSortList_SocialFriend.items.Count < 1)
            {
                m_PopupSortList_SocialFriend.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_CONNECT));
                m_PopupSortList_SocialFriend.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_LEVEL));
            }

            m_PopupSortList_SocialFriend.value = m_PopupSortList_SocialFriend.items[(int)SortOption_SocialFriend];
        }
    }

    void SetLocalLabel()
    {
        Transform titleTr = transform.Find("Title");
        // Each tab button has a normal label and a checked-sprite label, and both get the same
        // string.
        titleTr.Find("Button_SocialFriend/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_0);
        titleTr.Find("Button_SocialFriend/Sprite_Check/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_0);
        titleTr.Find("Button_GameFriend/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_2);
        titleTr.Find("Button_GameFriend/Sprite_Check/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_2);
        titleTr.Find("Button_NewGameFriend/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_4);
        titleTr.Find("Button_NewGameFriend/Sprite_Check/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_4);

        transform.Find("Group_Loading/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_DATA_LOADING);

        // Indices 0, 2 and 3 are the social, game and recommend backgrounds, matching the tab
        // order used elsewhere.
        BackgroundUI[0].transform.Find("Label_Friend").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_MAIN_LEFT_TOGGLE_FRIEND);
        BackgroundUI[2].transform.Find("Label_Friend").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_MAIN_LEFT_TOGGLE_FRIEND);
        BackgroundUI[2].transform.Find("Button_GiftPleaseReward/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_GIFTPLEASE);
        BackgroundUI[3].transform.Find("Label_Wait").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_AGREE_WAIT_CAPTION);
        BackgroundUI[3].transform.Find("Label_Recommend").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_RECOMMEND_FRIEND_CAPTION);
        BackgroundUI[3].transform.Find("Input_FindFriend/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_FRIEND_FIND_EDITBOX_DEFAULT_STRING);

        Transform button_Invite = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Background_UI/SocialFriend/Button_SocialInvite");
        if (button_Invite != null)
        {
            // Every UILabel under the invite button, at any depth, gets the same invite text.
            foreach (UILabel label in button_Invite.GetComponentsInChildren<UILabel>())
            {
                GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_FRIEND_1));
            }
        }
    }
}
