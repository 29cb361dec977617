/*
 * Drives the persistent top bar of the game UI. The bar is a singleton panel that the static Show
 * creates from a prefab. It displays lives, gold, jewels, special points, PvP lives, VIP grade and
 * the player profile, and it opens the mail, mission, option and chat panels. Awake caches the
 * child widgets and their base positions, and Start reads limits and regeneration intervals from
 * the global table. Each _UpdateUI refresh rewrites the labels from
 * RecvGlobalValue.g_kRecvUserData and restarts the life countdown and day-change watcher
 * coroutines. Life and PvP-life regeneration count down locally and then ask the server through
 * WebPacketModule, whose reply callbacks write counts back into RecvGlobalValue. A date change
 * starts a chain: DailyUpdateTimer requests server time, then ResetTimer sends the special-point
 * and daily-update packets in turn, with RecvGlobalValue.g_bPacketLoad as the in-flight flag
 * between them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The object survives scene loads through DontDestroyOnLoad in Awake, so one instance is shared by
/// every scene until it is destroyed. OnDestroy then clears the static reference, and the next Show
/// builds a fresh one.
/// </summary>
public class TopMenuPanel : MonoBehaviour
{
    /// <summary>
    /// Show assigns this only after Instantiate has returned, so Awake and any other code running
    /// inside that Instantiate still see null here. The static helpers treat null as "no panel
    /// yet".
    /// </summary>
    public static TopMenuPanel instance = null;
    /// <summary>
    /// Returns false without showing anything when the prefab cannot be loaded or has no
    /// TopMenuPanel component. Otherwise it creates the panel on first use and passes the flag to
    /// _Show on every call.
    /// </summary>
    public static bool Show(bool show)
    {
        if (instance == null)
        {
            GameObject iObject = null;
            string pfName = "TopMenuRoot";
            // The global bundle flag picks the source: a Resources path under Prefeb/TopUI when
            // bundles are off, or the "TopUI" asset bundle when they are on. Both use the same
            // prefab name.
            if (!GlobalVersionDefine.g_bIsUseBundle)
            {          
                 iObject = ResourceManager.Load<GameObject>("Prefeb/TopUI/" + pfName);
            }
            else
            {
              iObject = ResourceManager.LoadFromBundle<GameObject>("TopUI", pfName);
            }
            if (iObject == null)
            {
                return false;
            }
            GameObject go = Instantiate(iObject) as GameObject;
            instance = go.GetComponent<TopMenuPanel>();
            if (instance == null)
            {
                return false;
            }
        }
        // Runs for a newly created panel as well as an existing one. The instance is already set
        // here, so the static UpdateUI reached from _Show finds this object.
        instance._Show(show);
        return true;
    }

    /// <summary>
    /// Lets other systems request a refresh without checking for the panel first. Before the first
    /// successful Show it does nothing and returns false.
    /// </summary>
    public static bool UpdateUI()
    {
        if (instance == null)
        {
            return false;
        }
        instance._UpdateUI();
        return true;
    }

    /// <summary>
    /// Background widths for the normal bar and for the shop scene, plus the horizontal offset
    /// applied to the info groups in the shop; ShowSceneShopNemu switches between them.
    /// </summary>
    private const int BACKGROUND_SPRITE_WIDTH_SIZE_DEFALUT = 894;
    private const int BACKGROUND_SPRITE_WIDTH_SIZE_SCENESHOP = 1296;
    private const int MOVE_INFO_GROUP_POSITION_SCENESHOP = 200;

    /// <summary>
    /// SetInfoGroupBasePosition captures these local positions once, in Awake. ShowSceneShopNemu
    /// always offsets from them, so repeated shop toggles never stack the 200-unit shift.
    /// </summary>
    Vector3 m_GroupLifePos;
    Vector3 m_GroupGoldPos;
    Vector3 m_GroupJuwelPos;
    Vector3 m_GroupSpecialPointPos;
    Vector3 m_BackgroundPos;
    Vector3 m_ButtonShopPos;

    /// <summary>
    /// _Show fills in its camera the first time the panel becomes visible.
    /// </summary>
    UIAnchor anchor = null;

    // LIFE Group
    UISprite[] lifeSprites = null;
    Transform lifeGroup = null;
    UILabel lifeLabel = null;

    // GOLD GROUP
    Transform goldGroup = null;
    UILabel goldLabel = null;

    // JUWEL GROUP
    Transform juwelGroup = null;
    UILabel juwelLabel = null;

    // COST ANIMATION OBJECT
    GameObject[] iconAnimations = null;

    // HATCHET GROUP
    Transform hatchetGroup = null;
    UILabel hatchetLabel = null;

    // PROFILE GROUP
    Transform profileGroup = null;
    UITexture portraitTexture = null;
    UILabel nameLabel = null;
    UILabel levelLabel = null;
    UISlider expProgress = null;
    /// <summary>
    /// Fallback portrait for null or empty profile URLs. It is also shown while a download is in
    /// progress and after a download fails.
    /// </summary>
    public Texture defaultProfileTexture = null;

    // FRIEND POINT GROUP
    Transform friendPointGroup = null;
    UILabel friendPointLabel = null;

    //DAILY RESET
    bool m_bIsDailyResetTimer = false;
    public MissionResetFunc missionResetFunc = null;

    // SPECIAL COUNT GROUP
    Transform SPCountGroup = null;
    UILabel SPCountLabel = null;

    /// <summary>
    /// Set when a server-time request is sent. It ends the DailyUpdateTimer loop and blocks repeat
    /// requests until ResetTimer finishes the day reset or the panel hides.
    /// </summary>
    private bool updateStopFlag = false;
    /// <summary>
    /// Set by Send_Packet_SpecialPoint; ResetTimer keeps looping only while this is false.
    /// </summary>
    private bool SP_Refresh = false;
    /// <summary>
    /// The day the panel treats as current. DailyUpdateTimer compares its date with the local
    /// clock, and ResetTimer compares it with the advancing server time.
    /// </summary>
    private DateTime startDate;

    // CHATTING WINDOW
    public GameObject chattingPanelPrefab = null;

    // PANEL OPTION
    public GameObject optionPanelPrefab = null;

    // ATTEND CHECK PANEL
    public GameObject m_objAttendCheckPrefab = null;

    // MISSION PERIOD PANEL
    public GameObject m_objMissionPeriodPanelPrefab = null;

    // MISSION ARCHIEVEMENT PANEL
    public GameObject m_objMissionArchievementPanelPrefab = null;

    // MISSION QUEST PANEL
    public GameObject m_objMissionQuestPanelPrefab = null;

    // Mail PANEL
    public GameObject m_objMailPanelPrefab = null;

    // Grow Guide
    public GameObject m_objGrowGuide = null;

    // Some mission Open flag
    public bool m_bOpenSomeMissionPanel = false;

    /// <summary>
    /// The prefab chosen by the most recent mail or mission open call. OnReceiveCharInfo
    /// instantiates whatever is stored when it runs, so a second open before the char-info reply
    /// replaces the first choice.
    /// </summary>
    private GameObject m_objOpenPanelObject = null;

    // PANEL INSTANCES(CHATTING PANEL AND OPTION PANEL)
    private GameObject[] panelInstances = null;

    /// <summary>
    /// Life cap and minutes per regenerated life, both read in Start. LifeRegenTimer waits while
    /// the cap is still zero or below.
    /// </summary>
    int LifeLimit = 0;
    double LifeChargeMinute = 0.0d;
    /// <summary>
    /// The moment the next life is due: the last regen time plus LifeChargeMinute.
    /// </summary>
    DateTime nextTime;

    /// <summary>
    /// VIP badge root, the per-grade badges, and the wing shown from grade 6 up; SetVipLevel
    /// switches them.
    /// </summary>
    public GameObject go_Vip = null;
    public GameObject[] VipLevel;
    public GameObject VipWing = null;

    /// <summary>
    /// Special point cap from the global table. The label clamps the shown count to it and appends
    /// any excess.
    /// </summary>
    int SpecialPointLimit;

    /// <summary>
    /// Guard for LifeRegenTimer. ResetLifeTimer clears it before each restart so the new coroutine
    /// passes its check.
    /// </summary>
    bool IsTimer = false;

    /// <summary>
    /// URL of the portrait SetProfile last applied, used to skip reloading the same image.
    /// </summary>
    string oldProfileURL = string.Empty;

    /// <summary>
    /// World position of the life icon animation at Awake; ShowIconAnimation compares start
    /// positions against it.
    /// </summary>
    public Vector3 default_cost_animation_pos = Vector3.zero;

    UISprite backGroundSprite;
    public Transform m_transGroupButton = null;
    Transform m_transButtonBackground = null;
    Transform m_transShopButton = null;

    // 이하 상점 전용
    Transform group_SpecialCoin = null;
    UILabel specialCoinLabel = null;
    Transform group_FriendPoint = null;
    UILabel shopFriendPointLabel = null;

    // 옵션 튜토리얼 열리는 플래그
    [NonSerialized]
    public bool m_bIsOptionTutorial = false;

    // NEW 메일 알림 아이콘
    [NonSerialized]
    public GameObject m_objMailNewIcon = null;
    /// <summary>
    /// Pending request to show the mail NEW icon. ShowMailNewIcon stores it while no panel exists,
    /// and the next _UpdateUI consumes it.
    /// </summary>
    static bool g_bShowMailNewIcon = false;

    /// <summary>
    /// Looks up every child widget by name, so the prefab hierarchy must contain these names. Later
    /// methods use the results directly.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        this.anchor = this.GetComponent<UIAnchor>();

        // LIFE Group
        this.hatchetGroup = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Hatchet");
        this.hatchetLabel = GameUtil.FindChildRecursiveType<UILabel>(this.hatchetGroup, "Label");
        // The hatchet group starts hidden, so the life group is shown until ShowHatchet swaps
        // them.
        this.hatchetGroup.gameObject.SetActive(false);
        this.lifeGroup = transform.Find("Group_Life");
        this.lifeLabel = GameUtil.FindChildRecursiveType<UILabel>(this.lifeGroup, "Label");

        this.goldGroup = transform.Find("Group_Gold");
        this.goldLabel = GameUtil.FindChildRecursiveType<UILabel>(this.goldGroup, "Label");

        this.juwelGroup = transform.Find("Group_Juwel");
        this.juwelLabel = GameUtil.FindChildRecursiveType<UILabel>(this.juwelGroup, "Label");

        this.SPCountGroup = transform.Find("Group_SpecialPoint");
        this.SPCountLabel = GameUtil.FindChildRecursiveType<UILabel>(this.SPCountGroup, "Label");

        this.backGroundSprite = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Background");

        m_transGroupButton = transform.Find("Group_Button");
        m_transButtonBackground = transform.Find("Sprite_ButtonBackground");
        m_transShopButton = transform.Find("Button_Shop");

        group_SpecialCoin = transform.FindChild("Group_SpecialCoin");
        specialCoinLabel = GameUtil.FindChildRecursiveType<UILabel>(group_SpecialCoin, "Label");
        // The shop-only groups start hidden; ShowSceneShopNemu shows them while the shop scene is
        // current.
        group_SpecialCoin.gameObject.SetActive(false);
        group_FriendPoint = transform.FindChild("Group_FriendPoint");
        shopFriendPointLabel = GameUtil.FindChildRecursiveType<UILabel>(group_FriendPoint, "Label");
        group_FriendPoint.gameObject.SetActive(false);

        // Five slots, four of them filled. The null check below skips the empty slot, and
        // ShowIconAnimation returns false for that index.
        iconAnimations = new GameObject[5];
        // ShowIconAnimation indexes this array with (int)PointType. ShowSceneShopNemu sets the
        // targets of slots 0 to 3 from the life, gold, jewel and special point groups, so the slot
        // order has to match both uses.
        this.iconAnimations[0] = transform.Find("Panel_IconAnimation/Sprite_Life").gameObject;
        this.iconAnimations[1] = transform.Find("Panel_IconAnimation/Sprite_Gold").gameObject;
        this.iconAnimations[2] = transform.Find("Panel_IconAnimation/Sprite_Juwel").gameObject;
        this.iconAnimations[3] = transform.Find("Panel_IconAnimation/Sprite_SpecialPoint").gameObject;

        foreach (GameObject a in this.iconAnimations)
        {
            if (a != null)
            {
                a.SetActive(false);
            }
        }

        // Captured before any tween moves the icon, so it holds the icon's resting position.
        this.default_cost_animation_pos = this.iconAnimations[0].transform.position;

        // PROFILE GROUP
        this.profileGroup = transform.Find("Group_Profile");
        if (this.profileGroup != null)
        {
            this.portraitTexture = GameUtil.FindChildRecursiveType<UITexture>(this.profileGroup, "Texture_Profile");
            this.nameLabel = GameUtil.FindChildRecursiveType<UILabel>(this.profileGroup, "Label_Name");
            this.levelLabel = GameUtil.FindChildRecursiveType<UILabel>(this.profileGroup, "Label_Level");
            this.expProgress = GameUtil.FindChildRecursiveType<UISlider>(this.profileGroup, "Progress_EXP");
        }

        // FRIEND POINT GROUP
        this.friendPointGroup = this.profileGroup.Find("Group_FriendPoint");
        if (this.friendPointGroup != null)
        {
            this.friendPointLabel = this.friendPointGroup.Find("Label").GetComponent<UILabel>();
        }

        // PANEL INSTANCES
        this.panelInstances = new GameObject[16];

        // Stays hidden until SetVipLevel, called from Start and from _Show, decides whether a
        // grade badge applies.
        this.go_Vip.SetActive(false);

        // Found by path under the button group. The icon starts hidden and is turned on by
        // ShowMailNewIcon or by a pending request.
        m_objMailNewIcon = GameUtil.FindChildRecursiveType<Transform>(m_transGroupButton, "Button_Mail/Sprite_NewIcon").gameObject;
        m_objMailNewIcon.SetActive(false);

        // The panel starts by treating today's date as already handled, so the first day reset
        // fires only after the date changes.
        startDate = GlobalUtils.GetNowTime();

        // Must come after the group lookups above, because it reads their local positions.
        SetInfoGroupBasePosition();
    }

    /// <summary>
    /// Table values are divided by 60 to give minutes, so a value of 600 gives a 10-minute regen
    /// interval. Entries missing from the table leave the limits and intervals at zero.
    /// </summary>
    void Start()
    {
        if (GameFramework.Instance != null)
        {
            GlobalData _globaldata;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_StartLifeCount, out _globaldata))
            {
                LifeLimit = (int)_globaldata.Value;
            }
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Add_Life_Time, out _globaldata))
            {
                LifeChargeMinute = _globaldata.Value / 60.0f;
            }
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SpecialDungeon_Life, out _globaldata))
            {
                SpecialPointLimit = (int)_globaldata.Value;
            }
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.Global_PVP_Lift_MaxCount, out _globaldata))
            {
                PvPLifeLimit = (int)_globaldata.Value;
            }
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Add_PVPLife_Time, out _globaldata))
            {
                PvpLifeChargeMinute = _globaldata.Value / 60.0f;
            }
        }
        // Awake hid go_Vip; this shows the badge for the current grade.
        SetVipLevel();
    }

    /// <summary>
    /// Clears the singleton so the next Show instantiates a new panel instead of using a destroyed
    /// one.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }

    #region Daily Reset Timer
    /// <summary>
    /// Checks once per second whether the local date differs from startDate, and if so asks the
    /// server for its time. That request sets updateStopFlag, so the loop exits after the current
    /// wait. m_bIsDailyResetTimer stays set after the loop ends and blocks restarts until
    /// ResetTimer or a hide clears it.
    /// </summary>
    IEnumerator DailyUpdateTimer()
    {
        if (m_bIsDailyResetTimer)
        {
            yield break;
        }
        m_bIsDailyResetTimer = true;

        while (!updateStopFlag)
        {
            if (startDate.Date != GlobalUtils.GetNowTime().Date)
            {
                Send_Packet_CurrentTimeSelect();
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
    #endregion

    // CHATTING WINDOW SETTING
    public void InitChatWindow()
    {
        // Creates the chat panel instance ahead of time without activating it. With bActive false,
        // OpenPanel calls Panel_close instead of showing it.
        this.OpenPanel(PanelType.Chatting, this.chattingPanelPrefab, false);
    }

    // SHOW HTRCHET GROUP
    public void ShowHatchet(bool isShow)
    {
        // The life and hatchet groups share one spot on the bar, so exactly one of them is active
        // after this call.
        if (isShow == true)
        {
            this.lifeGroup.gameObject.SetActive(false);
            this.hatchetGroup.gameObject.SetActive(true);
        }
        else
        {
            this.lifeGroup.gameObject.SetActive(true);
            this.hatchetGroup.gameObject.SetActive(false);
        }
    }

    // UPDATE HATCHET GROUP
    public void UpdateHatchet(string strHatchet)
    {
        // Update writes the PvP life count and countdown here once a second.
        this.hatchetLabel.text = strHatchet;
    }

    /// <summary>
    /// In Unity, deactivating an object stops all of its coroutines. The hide branch therefore
    /// mainly resets the guard flags so the next show can restart the coroutines.
    /// </summary>
    void _Show(bool show)
    {
        this.gameObject.SetActive(show);

        if (show == true)
        {
            // The anchor gets its camera only once, from the camera that renders this object's
            // layer, and is enabled at that point.
            if (this.anchor.uiCamera == null)
            {
                this.anchor.uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
                this.anchor.enabled = true;
            }
            SetVipLevel();
            // The profile group is shown only when no PanelTitle exists or the PanelTitle holds no
            // titles; otherwise its visibility is left as it was.
            if(PanelTitle.instance == null)
                ShowProfileGroup(true);
            else if (PanelTitle.instance.Title_List.Count == 0)
            { 
                ShowProfileGroup(true);
            }
            // Because the object is now active, this refresh also restarts the life timer and the
            // day-change watcher.
            UpdateUI();

        }
        else
        {
            if (this.IsTimer)
            {
                this.IsTimer = false;
                base.StopCoroutine("LifeRegenTimer");
            }
            if (m_bIsDailyResetTimer)
            {
                m_bIsDailyResetTimer = false;
                StopCoroutine("DailyUpdateTimer");
            }
            // Both flags are cleared even when no reset was in progress, so a reset interrupted by
            // hiding starts over on the next show.
            updateStopFlag = false;
            SP_Refresh = false;
        }
    }

    /// <summary>
    /// Coroutines can only start on an object that is active in the hierarchy, so the timers
    /// restart only then. The labels are refreshed either way.
    /// </summary>
    void _UpdateUI()
    {
        if (this.gameObject.activeInHierarchy)
        {
            ResetLifeTimer();
            // Repeated refreshes do no harm here, because DailyUpdateTimer exits at once while its
            // guard is set.
            StartCoroutine(DailyUpdateTimer());
        }

        this.goldLabel.text = RecvGlobalValue.g_kRecvUserData.iGold.ToString("N0");
        this.juwelLabel.text = RecvGlobalValue.g_kRecvUserData.iJuwel.ToString("N0");

        // Shows the count clamped to the cap, then the cap, then a suffix. With a cap of 5: 7
        // points gives "5/5 +2", 5 gives "5/5 MAX", and 3 gives "3/5 ". N0 adds group separators
        // for the current culture.
        this.SPCountLabel.text = Mathf.Min(RecvGlobalValue.g_kRecvUserData.iSpecialPoint, this.SpecialPointLimit).ToString("N0") + "/" + this.SpecialPointLimit + " ";
        if (RecvGlobalValue.g_kRecvUserData.iSpecialPoint > this.SpecialPointLimit)
        {
            this.SPCountLabel.text += "+" + (RecvGlobalValue.g_kRecvUserData.iSpecialPoint - this.SpecialPointLimit).ToString("N0");
        }
        else if(RecvGlobalValue.g_kRecvUserData.iSpecialPoint == this.SpecialPointLimit)
        {
            this.SPCountLabel.text += "MAX";
        }

        // The shop-only labels are filled on every refresh, even while those groups are hidden.
        this.SetSpecialCoin(RecvGlobalValue.g_kRecvUserData.iSpecialCoin);
        this.SetFriendPoint(RecvGlobalValue.g_kRecvUserData.iFriendPoint);

        if (this.friendPointLabel != null)
        {
            this.friendPointLabel.text = RecvGlobalValue.g_kRecvUserData.iFriendPoint.ToString("N0");
        }

        // Any scene whose name contains "SceneShop" switches the bar to the widened shop layout.
        ShowSceneShopNemu(GameFramework.Instance.GetCurrSceneName().Contains("SceneShop"));

        // Applies a mail icon request made while no panel existed, then clears it so it is applied
        // only once.
        if (g_bShowMailNewIcon == true)
        {
            g_bShowMailNewIcon = false;
            m_objMailNewIcon.SetActive(true);
        }
    }

    // TOP MENU PANEL SETTING
    public void SetProfile(CharKey charKey, string nickName, string profileImageUrl, bool isMyProfile = true)
    {
        GameFramework.Instance.SDK_Warring("SetProfile");

        if (this.profileGroup == null)
        {
            GameFramework.Instance.SDK_Warring("profileGroup == null");
            return;
        }

        // A null nickname leaves the current name label unchanged.
        if (nickName != null)
        {
            this.nameLabel.text = nickName;
        }
        // The level comes from the character's table ID, and the slider shows the experience ratio
        // for that level.
        int nLevel = GameUtil.GetLevel(charKey.TableID);
        this.levelLabel.text = GameUtil.GetLevelString(nLevel);
        this.expProgress.value = GameUtil.CalculateHeroExpRatio(nLevel, charKey.EXP);

        // The friend point group is shown for the player's own profile and hidden for anyone
        // else's.
        if (this.friendPointGroup != null)
        {
            this.friendPointGroup.gameObject.SetActive(isMyProfile);
        }

        // A new, non-empty URL is downloaded and remembered, so the same URL again keeps its
        // portrait. An empty URL uses the Game Center picture when a Game Center ID exists, and the
        // default texture otherwise; a null URL the default texture. Either is remembered, so the
        // URL shown before it is loaded again.
        if (profileImageUrl != null && profileImageUrl.Equals(this.oldProfileURL) == false && profileImageUrl != string.Empty)
        {
            StartCoroutine(LoadProfileImage(profileImageUrl));
            this.oldProfileURL = profileImageUrl;
        }
        else if (profileImageUrl == string.Empty)
        {
            this.oldProfileURL = profileImageUrl;
            if (NMSDKPlugin.instance.GetCID(NMChannel.AppleGameCenter) != null)
            {
                if (RecvGlobalValue.g_AppleGameCenterProfile != null && RecvGlobalValue.g_AppleGameCenterProfile.ProfileImage != null)
                {
                    this.portraitTexture.mainTexture = RecvGlobalValue.g_AppleGameCenterProfile.ProfileImage;
                }
                else
                {
                    this.portraitTexture.mainTexture = this.defaultProfileTexture;
                }
            }
            else
            {
                this.portraitTexture.mainTexture = this.defaultProfileTexture;
            }
        }
        else if (profileImageUrl == null)
        {
            this.oldProfileURL = profileImageUrl;
            this.portraitTexture.mainTexture = this.defaultProfileTexture;
        }
    }

    /// <summary>
    /// Sets the default portrait first, so the previous picture never shows during the download;
    /// after an error the default stays. When downloads overlap, the one that finishes last sets
    /// the texture.
    /// </summary>
    IEnumerator LoadProfileImage(string profileImageUrl)
    {
        this.portraitTexture.mainTexture = this.defaultProfileTexture;
        if (string.IsNullOrEmpty(profileImageUrl))
        {
            yield break;
        }

        WWW img = new WWW(profileImageUrl);
        yield return img;

        if (img.error == null)
        {
            GameFramework.Instance.SDK_Warring("portraitTexture.mainTexture");
            this.portraitTexture.mainTexture = img.texture;
        }
    }

    /// <summary>
    /// Keeps one instance per panel type, created from the prefab on first request and reused
    /// afterwards. For chat, bActive true activates the panel and false only closes the current
    /// panel. Other types go to Panel_add on every call, and bActive is not used for them.
    /// </summary>
    GameObject OpenPanel(PanelType panelType, GameObject panelPrefab, bool bActive = true)
    {
        // Slots are counted from PanelType.Chatting, which maps to slot 0.
        GameObject go = this.panelInstances[(int)panelType - (int)PanelType.Chatting];

        if (go == null)
        {
            go = Instantiate(panelPrefab) as GameObject;
            this.panelInstances[(int)panelType - (int)PanelType.Chatting] = go;
        }

        if (go != null)
        {
            // CHATTING PANEL
            if (panelType == PanelType.Chatting)
            {
                if (bActive == false)
                {
                    // 채팅 닫을때 채팅은 팝업이 아니니까
                    if (GameFramework.Instance != null)
                    {
                        GameFramework.Instance.Panel_close();
                    }
                }
                else
                {
                    go.SetActive(bActive);
                }
            }
            else
            {
                GameFramework.Instance.Panel_add(go);
            }
        }

        return go;
    }

    // MAIL PANEL 열기
    public void OpenMailPanel()
    {
        // Ignored while any web packet is marked as in flight.
        if (RecvGlobalValue.g_bPacketLoad)
        {
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (m_objMailPanelPrefab != null)
        {
            m_objOpenPanelObject = m_objMailPanelPrefab;

            // With fresh data the panel opens at once. Otherwise the refresh flag is cleared,
            // character info is requested, and OnReceiveCharInfo opens the panel in the reply
            // callback.
            if (RecvGlobalValue.g_bNeedRefreshInfo == false)
            {
                OnReceiveCharInfo();
            }
            else
            {
                RecvGlobalValue.g_bNeedRefreshInfo = false;
                CommonWebPacketProcess.kInst.Send_Packet_CharInfo(OnReceiveCharInfo);
                ActionManager.kInst.Play(eGameEventAction.Action_Click_MainButton, 20);
            }
        }
    }

    public void OpenGrowGuide()
    {
        if (m_objGrowGuide != null)
        {
            Instantiate(m_objGrowGuide);
        }
    }

    // MISSION PERIOD PANEL 열기
    public void OpenMissionPeriodPanel()
    {
        if (m_objMissionPeriodPanelPrefab != null)
        {
            m_objOpenPanelObject = m_objMissionPeriodPanelPrefab;

            if (RecvGlobalValue.g_bNeedRefreshInfo == false)
            {
                OnReceiveCharInfo();
            }
            else
            {
                RecvGlobalValue.g_bNeedRefreshInfo = false;
                CommonWebPacketProcess.kInst.Send_Packet_CharInfo(OnReceiveCharInfo);
                ActionManager.kInst.Play(eGameEventAction.Action_Click_MainButton, 17);
                // Set only on the refresh path, not when the panel opens immediately.
                m_bOpenSomeMissionPanel = true;
            }
        }
        // Runs whether or not a prefab is assigned.
        PartyStatusPanel.CloseEquipMode();
    }

    // MissioN ACHIEVEMENT PANEL 열기
    public void OpenMissionAchievementPanel()
    {
        if (m_objMissionArchievementPanelPrefab != null)
        {
            m_objOpenPanelObject = m_objMissionArchievementPanelPrefab;

            if (RecvGlobalValue.g_bNeedRefreshInfo == false)
            {
                OnReceiveCharInfo();
            }
            else
            {
                RecvGlobalValue.g_bNeedRefreshInfo = false;
                CommonWebPacketProcess.kInst.Send_Packet_CharInfo(OnReceiveCharInfo);
                ActionManager.kInst.Play(eGameEventAction.Action_Click_MainButton, 34);
                m_bOpenSomeMissionPanel = true;
            }
        }
        PartyStatusPanel.CloseEquipMode();
    }

    // Mission Quest panel 열기
    public void OpenMissionQuestPanel()
    {
        if (m_objMissionQuestPanelPrefab != null)
        {
            m_objOpenPanelObject = m_objMissionQuestPanelPrefab;

            if (RecvGlobalValue.g_bNeedRefreshInfo == false)
            {
                OnReceiveCharInfo();
            }
            else
            {
                RecvGlobalValue.g_bNeedRefreshInfo = false;
                CommonWebPacketProcess.kInst.Send_Packet_CharInfo(OnReceiveCharInfo);
                ActionManager.kInst.Play(eGameEventAction.Action_Click_MainButton, 35);
                m_bOpenSomeMissionPanel = true;
            }
        }
        PartyStatusPanel.CloseEquipMode();
    }

    /// <summary>
    /// Instantiates a new copy on each call; an earlier mail or mission panel is not reused.
    /// </summary>
    void OnReceiveCharInfo()
    {
        if (m_objOpenPanelObject != null)
        { 
            Instantiate(m_objOpenPanelObject);
        }
    }

    /// <summary>
    /// Blocked during the tutorial and while a scene change is under way.
    /// </summary>
    void OnButtonShop()
    {
        if (RecvGlobalValue.g_bIsTutorial)
        {
            return;
        }
        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // The shop reads this reserved category when it loads, so it has to be set before the
        // scene change.
        SceneShop.reservedCategory = ShopCategoryType.Cash;
        GameFramework.Instance.GotoScene("SceneShop");

        // Unity's object test treats a destroyed object as false, so a torn-down guild panel is
        // skipped.
        if (GuildMainPanel.instance)
        {
            GuildMainPanel.reservVisitData = null;
            GuildMainPanel.instance.IsVisitGuild = false;
        }
        if (GuildVisit.instance)
        {
            Destroy(GuildVisit.instance.gameObject);
        }
    }

    // SHOW ATTEND CHECK POPUP
    public void ShowAttendCheck()
    {
        if (m_objAttendCheckPrefab != null)
        {
            Instantiate(m_objAttendCheckPrefab);
        }
    }

    // OPTION PANEL 열기
    public void OnClickSetting()
    {
        // During the tutorial the panel opens only when m_bIsOptionTutorial is set, and this call
        // uses up that permission. Outside the tutorial it is blocked while a packet is in flight.
        // The scene-change check below applies in both cases.
        if (RecvGlobalValue.g_bIsTutorial)
        {
            if (m_bIsOptionTutorial)
            {
                m_bIsOptionTutorial = false;
            }
            else
            {
                return;
            }
        }
        else
        { 
            if (RecvGlobalValue.g_bPacketLoad)
            {
                return;
            }
        }

        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        OpenPanel(PanelType.Option, this.optionPanelPrefab, true);
        GameFramework.TraceMemoryUseLogStatic("Current");
    }

    // CHATTING WINDOW InGame 열기
    public void OnClickChattingInGame()
    {
        // Works like OnClickChatting, but moves the chat panel and all its children to the
        // UI_Tutorial layer and then hides the panel title.
        if (RecvGlobalValue.g_bIsTutorial)
        {
            return;
        }

        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        GameObject chatting = OpenPanel(PanelType.Chatting, this.chattingPanelPrefab);

        if (chatting != null)
        {
            NGUITools.SetLayer(chatting, LayerMask.NameToLayer("UI_Tutorial"));
        }

        if (ChatListBox.m_kInst != null)
        {
            ChatListBox.m_kInst.RefreshPosition();
        }

        PanelTitle.HidePanelTitle();
    }

    // CHATTING WINDOW 열기
    public void OnClickChatting()
    {
        // Opens or reuses the chat panel on the UI_3 layer; the chat list then recalculates its
        // position.
        if (RecvGlobalValue.g_bIsTutorial)
        {
            return;
        }

        if (RecvGlobalValue.g_bIsSceneOut)
        {
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        GameObject chatting = OpenPanel(PanelType.Chatting, this.chattingPanelPrefab);

        if (chatting != null)
        {
            NGUITools.SetLayer(chatting, LayerMask.NameToLayer("UI_3"));
        }

        if (ChatListBox.m_kInst != null)
        {
            ChatListBox.m_kInst.RefreshPosition();
        }
    }

    void OnButtonTest()
    {
        // Calls the life charge directly, skipping the countdown.
        LifeCharge();
    }

    // PROFILE GROUP ENABLING SETTINGS
    public void ShowProfileGroup(bool flag)
    {
        // Called from _Show and from outside code; the group has to exist when this runs.
        this.profileGroup.gameObject.SetActive(flag);
    }

    #region LIFE TIMER
    /// <summary>
    /// Waits until Start has loaded a positive life cap, then schedules nextTime from the last
    /// regen time. If that time has already passed, a life is charged at once. Below the cap it
    /// counts down each second and charges when the time arrives. At or above the cap it writes MAX
    /// or +N and stops.
    /// </summary>
    IEnumerator LifeRegenTimer()
    {
        if (this.IsTimer)
        {
            yield break;
        }
        this.IsTimer = true;

        // Polled every 0.1 s because the coroutine can start before Start has read the table.
        while (LifeLimit <= 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        this.nextTime = RecvGlobalValue.g_tLastLifeRegenTime.AddMinutes(this.LifeChargeMinute);
        if (this.nextTime < GlobalUtils.GetNowTime())
        {
            LifeCharge();
            // IsTimer stays set on this path; ResetLifeTimer or the life reply handler clears it
            // later.
            yield break;
        }

        // The count prefix appears only in the new UI; otherwise the label shows just the
        // countdown or the MAX/+N suffix.
        string str_lifeCount = SceneMain.newUI ? (Mathf.Min(RecvGlobalValue.g_kRecvUserData.iLifeCount, LifeLimit).ToString() + "/" + LifeLimit + " ") : string.Empty;

        if (RecvGlobalValue.g_kRecvUserData.iLifeCount < LifeLimit)
        {
            // The count is read again every second, because a server reply or another screen can
            // change it mid-countdown. Reaching the cap ends the countdown with MAX or +N instead
            // of a charge.
            while (GlobalUtils.GetNowTime() < this.nextTime)
            {
                str_lifeCount = SceneMain.newUI ? (Mathf.Min(RecvGlobalValue.g_kRecvUserData.iLifeCount, LifeLimit).ToString() + "/" + LifeLimit + " ") : string.Empty;

                if (RecvGlobalValue.g_kRecvUserData.iLifeCount >= LifeLimit)
                {
                    if (RecvGlobalValue.g_kRecvUserData.iLifeCount > LifeLimit)
                    {
                        this.lifeLabel.text = str_lifeCount + "+" + (RecvGlobalValue.g_kRecvUserData.iLifeCount - LifeLimit).ToString("N0");
                    }
                    else if (RecvGlobalValue.g_kRecvUserData.iLifeCount == LifeLimit)
                    {
                        this.lifeLabel.text = str_lifeCount + "MAX";
                    }

                    this.IsTimer = false;
                    yield break;
                }

                DateTime realNowTime = GlobalUtils.GetNowTime();
                TimeSpan CountDown = this.nextTime - realNowTime;

                // With 4 minutes 5 seconds left and 3 of 5 lives, the label reads "3/5 4:05".
                this.lifeLabel.text = str_lifeCount + CountDown.Minutes.ToString() + ":" + CountDown.Seconds.ToString("00");
                yield return new WaitForSeconds(1.0f);

                // A remaining time longer than a whole interval means the clock reads earlier than
                // the last regen time. The label is cleared and the loop falls through to the
                // charge below.
                if (CountDown.TotalMinutes > this.LifeChargeMinute)
                {
                    this.lifeLabel.text = string.Empty;

                    break;
                }
            }

            // charge start
            RecvGlobalValue.g_tLastLifeRegenTime = this.nextTime;
            // The last regen time moves to the scheduled moment rather than to now, so the next
            // interval counts from when this life was due.
            LifeCharge();
        }
        else
        {
            // At or above the cap no countdown runs; only the MAX or +N suffix is shown.
            if (RecvGlobalValue.g_kRecvUserData.iLifeCount > LifeLimit)
            {
                this.lifeLabel.text = str_lifeCount + "+" + (RecvGlobalValue.g_kRecvUserData.iLifeCount - LifeLimit).ToString("N0");
            }
            else if (RecvGlobalValue.g_kRecvUserData.iLifeCount == LifeLimit)
            {
                this.lifeLabel.text = str_lifeCount + "MAX";
            }
            this.IsTimer = false;
        }
    }

    // TIMER RESET FUNCTION
    public void ResetLifeTimer()
    {
        // Stopping by name matches how LifeRegenTimer is started below. Clearing the guard lets
        // the new coroutine pass its first check.
        base.StopCoroutine("LifeRegenTimer");
        this.IsTimer = false;

        if (this.gameObject.activeInHierarchy)
        {
            base.StartCoroutine("LifeRegenTimer");
        }
    }

    // LIFE CHARGED FUNCTION
    void LifeCharge()
    {
        // At the cap no packet is sent: the regen time restarts from now so a later countdown
        // begins fresh, and the timer restarts to show MAX or +N. Below the cap, a Packet_Life
        // request carries the user, database and session IDs, and Recv_Packet_Life handles the
        // reply.
        if (RecvGlobalValue.g_kRecvUserData.iLifeCount >= LifeLimit)
        {
            RecvGlobalValue.g_tLastLifeRegenTime = GlobalUtils.GetNowTime();
            ResetLifeTimer();
            return;
        }

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string packetName = "Packet_Life";
            string json = null;

            json = new Boomlagoon.JSON.JSONObject()
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
    	        { "USERDB", RecvGlobalValue.g_iUserDBID },
    	        { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();

            WebPacketModule.kInst.SendPacket(packetName, json, Recv_Packet_Life);
        }
    }

    /// <summary>
    /// Result 1 takes the server's count and last regen time, 20 shifts g_tUserLoginTime, and -20
    /// takes only the count. Result -100 and any other code raise an exception call. The final
    /// UpdateUI restarts the life timer with whatever values are now stored.
    /// </summary>
    void Recv_Packet_Life(string packet)
    {
        Debug.Log(packet);
        Boomlagoon.JSON.JSONObject jsonObject = Boomlagoon.JSON.JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");

            if (result == 1)
            {
                RecvGlobalValue.g_tLastLifeRegenTime = DateTime.Parse(jsonObject.GetString("lastlifedate"));
                RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)jsonObject.GetNumber("life_count");
                this.IsTimer = false;
            }
            else if (result == 20)
            {
                DateTime serverTime = DateTime.Parse(jsonObject.GetString("current_time"));
                DateTime systemTime = GlobalUtils.GetNowTime();
                // One second less than the gap between server and local time. A server clock 10 s
                // ahead gives 9, which moves the stored login time forward by 9 s.
                double remainTime = (serverTime - systemTime).TotalSeconds - 1;

                // Add Remain Time
                RecvGlobalValue.g_tUserLoginTime = RecvGlobalValue.g_tUserLoginTime.AddSeconds(remainTime);
                this.IsTimer = false;
            }
            else if (result == -20)
            {
                RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)jsonObject.GetNumber("life_count");
                this.IsTimer = false;
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                GameFramework.Instance.ExceptionCall();
            }
        }
        UpdateUI();
    }
    #endregion

    #region SPECIAL POINT TIMER
    /// <summary>
    /// SP_Refresh is set first, even when no packet is sent, so ResetTimer's loop ends either way.
    /// At or above the cap the method stops there. Otherwise g_bPacketLoad marks the request as in
    /// flight, and the reply clears it.
    /// </summary>
    void Send_Packet_SpecialPoint()
    {
        if (!this.SP_Refresh)
            this.SP_Refresh = true;

        if (RecvGlobalValue.g_kRecvUserData.iSpecialPoint >= SpecialPointLimit)
            return;

        RecvGlobalValue.g_bPacketLoad = true;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string packetName = "Packet_SpecialPoint";
            Boomlagoon.JSON.JSONObject json = new Boomlagoon.JSON.JSONObject();
            json.Add("USERKEY", RecvGlobalValue.g_iUserID);
            json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            json.Add("SESSION", RecvGlobalValue.g_iSessionID);
            json.Add("SPECIALPOINT", RecvGlobalValue.g_kRecvUserData.iSpecialPoint);

            string data = json.ToString();
            Debug.Log(packetName);
            WebPacketModule.kInst.SendPacket(packetName, data, Recv_Packet_SpecialPoint);
        }
    }
    void Recv_Packet_SpecialPoint(string packet)
    {
        // Cleared before parsing, so ResetTimer's waits end whatever the reply contains.
        RecvGlobalValue.g_bPacketLoad = false;
        Debug.Log(packet);
        Boomlagoon.JSON.JSONObject jObject = Boomlagoon.JSON.JSONObject.Parse(packet);
        if (jObject != null)
        {
            if (jObject.ContainsKey("result"))
            {
                int result = (int)jObject.GetNumber("result");
                if (result == 1)
                {
                    RecvGlobalValue.g_kRecvUserData.iSpecialPoint = (int)jObject.GetNumber("spoint");
                    // The date has to be in yyyy-MM-dd form and is read with the invariant
                    // culture.
                    RecvGlobalValue.g_kRecvUserData.iLastSPRegenTime = DateTime.ParseExact(jObject.GetString("lastspdate"), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    UpdateUI();
                    if (Panel_SpecialMode.instance != null)
                    {
                        // With DontRequireReceiver, no error is reported if Panel_SpecialMode has
                        // no SetCost method.
                        Panel_SpecialMode.instance.SendMessage("SetCost", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if (result == -1)
                {
                    GameFramework.Instance.ExceptionCall();
                }
                else if (result == -100)
                {
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                }
            }
        }
    }
    #endregion

    #region 일일 리셋 및 일일 전체 리셋
    // 일일 리셋 패킷 전송
    public void Send_Packet_DailyUpdate(MissionResetFunc func = null)
    {
        // Marks a packet as in flight, then sends Packet_DailyUpdate. The callback is stored only
        // when the packet is actually sent. Recv_Packet_DailyUpdate runs it once, in place of
        // setting the mission NEW icon.
        RecvGlobalValue.g_bPacketLoad = true;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string packetName = "Packet_DailyUpdate";

            var json = new Boomlagoon.JSON.JSONObject()
                  {
                      { "USERKEY", RecvGlobalValue.g_iUserID },
                      { "USERDB", RecvGlobalValue.g_iUserDBID },
                      { "SESSION", RecvGlobalValue.g_iSessionID },
                  };

            string data = json.ToString();
            UnityEngine.Debug.Log(packetName);

            WebPacketModule.kInst.SendPacket(packetName, data, Recv_Packet_DailyUpdate);
            missionResetFunc = func;
        }
    }

    // 일일 리셋 패킷 수신
    void Recv_Packet_DailyUpdate(string packet)
    {
        // Mission results are checked in daily, weekly, monthly order. Any 1 marks an update, but
        // a -1 or -100 raises an exception call and returns at once. That return skips the update
        // and the friend, VIP and evolution fields: results [1, -1] set isUpdate and then return
        // before it is used.
        RecvGlobalValue.g_bPacketLoad = false;
        Debug.Log(packet);
        Boomlagoon.JSON.JSONObject jsonObject = Boomlagoon.JSON.JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            List<int> resultList = new List<int>();
            if (jsonObject.ContainsKey("result_daily_mission"))
            {
                resultList.Add((int)jsonObject.GetNumber("result_daily_mission"));
            }
            if (jsonObject.ContainsKey("result_weekly_mission"))
            {
                resultList.Add((int)jsonObject.GetNumber("result_weekly_mission"));
            }
            if (jsonObject.ContainsKey("result_monthly_mission"))
            {
                resultList.Add((int)jsonObject.GetNumber("result_monthly_mission"));
            }

            bool isUpdate = false;
            for (int i = 0; i < resultList.Count; i++)
            {
                if (resultList[i] == 1)
                {
                    isUpdate = true;
                }
                else if (resultList[i] == -1)
                {
                    GameFramework.Instance.ExceptionCall();
                    return;
                }
                else if (resultList[i] == -100)
                {
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    return;
                }
            }
            if (isUpdate)
            {
                // The mission data is flagged for a fresh fetch. Then either the stored callback
                // runs or the daily mission button gets its NEW icon, and the callback is cleared
                // after one use.
                RecvGlobalValue.g_bNeedMissionSelect = true;
                if (missionResetFunc != null)
                {
                    missionResetFunc();
                }
                else
                {
                    // 미션(일간) NEW Icon On
                    SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionPeriod] = true;

                    if (SceneMain.instance != null)
                    {
                        SceneMain.instance.SetNewIconInMainButton();
                    }
                }
                missionResetFunc = null;
            }

            if (jsonObject.ContainsKey("result_friend"))
            {
                int result_friend = (int)jsonObject.GetNumber("result_friend");
                if (result_friend == 1)
                {
                    RecvGlobalValue.g_iDailyInviteCount = 0;
                }
                else if (result_friend == -1)
                {
                    GameFramework.Instance.ExceptionCall();
                }
                else if (result_friend == -100)
                {
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                }
            }

            if (jsonObject.ContainsKey("result_vip"))
            {
                int result_vip = (int)jsonObject.GetNumber("result_vip");
                // Codes 1 and 2 both apply the VIP points. The -100 test has to come before the <=
                // 0 test, or -100 would fall into the generic exception call. Codes above 2 are
                // ignored.
                if (result_vip == 1 || result_vip == 2)
                {
                    RecvGlobalValue.VipPointSet(jsonObject);
                }
                else if (result_vip == -100)
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);

                else if (result_vip <= 0)
                    GameFramework.Instance.ExceptionCall();
            }

            if (jsonObject.ContainsKey("is_evolution_clear"))
            {
                // The number is stored directly as the ticket count.
                RecvGlobalValue.g_iEvolutionDungeonLifeTicketCount = (int)jsonObject.GetNumber("is_evolution_clear");
            }

            // 첫 접속시 로그인 패키지 팝업으로 인한 로딩씬 잔상 방지
            RecvGlobalValue.g_bIsShowLoginPackagePopup = false;
        }
    }
    #endregion

    /// <summary>
    /// Sends once per day change. The flag stays set until ResetTimer finishes or the panel hides,
    /// so calls in between return at once. Only the user and database IDs are sent, without the
    /// session.
    /// </summary>
    public void Send_Packet_CurrentTimeSelect()
    {
        if (updateStopFlag == true) // 중첩 패킷 사용 방지
            return;

        updateStopFlag = true;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string packetName = "Packet_CurrentTimeSelect";

            var json = new Boomlagoon.JSON.JSONObject()
    {
        { "USERKEY", RecvGlobalValue.g_iUserID },
		{ "USERDB", RecvGlobalValue.g_iUserDBID }
    };

            string data = json.ToString();
            Debug.Log(data);

            WebPacketModule.kInst.SendPacket(packetName, data, Recv_Packet_CurrentTimeSelect);
            // Set after the send; Recv_Packet_CurrentTimeSelect clears it.
            RecvGlobalValue.g_bPacketLoad = true;
        }
    }

    void Recv_Packet_CurrentTimeSelect(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        Debug.Log(packet);
        Boomlagoon.JSON.JSONObject jObject = Boomlagoon.JSON.JSONObject.Parse(packet);

        if (jObject != null)
        {
            // The reply's current_time starts ResetTimer, which counts forward from it.
            DateTime serverTime = DateTime.Parse(jObject.GetString("current_time"));

            StartCoroutine(ResetTimer(serverTime));
        }
    }

    /// <summary>
    /// Advances its own copy of the server time by one second per second until its date differs
    /// from startDate. For example, a server time of 23:59:58 on startDate's date crosses midnight
    /// after two ticks. The reset then waits for packets in flight, sends the special point
    /// request, waits again, sends the daily update, resets the treasure box, and restarts the
    /// watcher.
    /// </summary>
    IEnumerator ResetTimer(DateTime datetime)
    {
        DateTime serverTime = datetime;
        // Send_Packet_SpecialPoint sets SP_Refresh, and the reset branch clears it again before
        // the break ends the loop.
        while (SP_Refresh == false)
        {
            if (serverTime.Date != startDate.Date)
            {
                yield return new WaitForSeconds(1.0f);
                // g_bPacketLoad keeps the sends in sequence: each one waits in 0.2 s steps until
                // no other packet is in flight.
                while (RecvGlobalValue.g_bPacketLoad)
                {
                    yield return new WaitForSeconds(0.2f);
                }
                Send_Packet_SpecialPoint();
                while (RecvGlobalValue.g_bPacketLoad)
                {
                    yield return new WaitForSeconds(0.2f);
                }

                // When MissionPanel is open, its refresh callback runs if the daily reply reports
                // a mission update.
                if (!MissionPanel.instance)
                {
                    Send_Packet_DailyUpdate();
                }
                else
                {
                    Send_Packet_DailyUpdate(MissionPanel.instance.RefreshPacketLoadCallBack);
                }

                // With no SceneMain, the reset is recorded in a static flag to be handled later.
                if (!SceneMain.instance)
                    SceneMain.DailyReseted = true;
                else
                    SceneMain.instance.DailyResetTreasureBox();

                // The new startDate carries the server's date, which DailyUpdateTimer then
                // compares with the local clock.
                startDate = serverTime;
                m_bIsDailyResetTimer = false;
                updateStopFlag = false;
                SP_Refresh = false;
                // The guards above are cleared first so the restarted watcher passes its own
                // check.
                StopCoroutine("DailyUpdateTimer");
                StartCoroutine("DailyUpdateTimer");
                break;
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
                serverTime = serverTime.AddSeconds(1);
            }
        }

    }
    #region Help_Callback Function List
    /// <summary>
    /// Each help callback opens one fixed balloon message and takes no arguments.
    /// </summary>
    void ExpHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_EXP, false, null, false);
    }

    public void GotoOptionInfo()
    {
        // The reserved option type is set before OnClickSetting runs its checks, so it stays set
        // even if the panel does not open.
        OptionPanel.reservOptonType = OptionPanelType.AcountInfo;
        OnClickSetting();
    }

    void HatchetHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_HATCHET, false, null, false);
    }



    void LifeHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_KNIFE, false, null, false);
    }

    void GoldHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_GOLD, false, null, false);
    }

    void JuwelHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_JUWLE, false, null, false);
    }

    void SpecialPointHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_SPECAILPOINT, false, null, false);
    }

    void SpecialCoinHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_SPECIALCOIN, false, null, false);
    }

    void FriendPointHelp()
    {
        DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_FRIENDPOINT, false, null, false);
    }
    #endregion

    // ANIMATION OBJECT FOR ONLIY FOR CASH
    public bool ShowIconAnimation(PointType type, Vector3 startPos, bool gotoTreasureBox = false)
    {
        // Returns false when the slot is empty or the icon has no TweenPosition. The icon is
        // activated before the tween check.
        GameObject iconAnimation = this.iconAnimations[(int)type];

        if (iconAnimation == null)
        {
            return false;
        }

        iconAnimation.SetActive(true);

        TweenPosition tweenPos = iconAnimation.GetComponent<TweenPosition>();
        if (tweenPos == null)
        {
            return false;
        }

        // Both branches place the icon at a world position and take the tween start from the
        // resulting local position. ShowSceneShopNemu sets the end point.
        if (startPos != default_cost_animation_pos)
        {
            iconAnimation.transform.position = startPos;

            tweenPos.from = iconAnimation.transform.localPosition;
        }
        else
        {
            iconAnimation.transform.position = default_cost_animation_pos;
            tweenPos.from = iconAnimation.transform.localPosition;
        }
        // This is one shared flag, so the latest call decides whether every icon that finishes
        // afterwards triggers a refresh.
        isTreasureBox = gotoTreasureBox;
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
        return true;
    }

    // TOP MENU PANEL ANIMATION END
    public void OnIconAnimationEnd(GameObject iconAnimation)
    {
        // Refreshes the bar only for flights started with gotoTreasureBox.
        iconAnimation.SetActive(false);
        if (isTreasureBox)
        {
            UpdateUI();
        }
    }

    public void SetVipLevel()
    {
        // Every badge is hidden first, so a lowered grade leaves no old badge behind. Grade 3
        // shows VipLevel[2], grade 6 and above also shows the wing, and grade 0 or below shows
        // nothing.
        VipWing.SetActive(false);
        for (int i = 0; i < VipLevel.Length; ++i)
        {
            VipLevel[i].SetActive(false);
        }
        go_Vip.SetActive(false);
        if (RecvGlobalValue.g_iVipGrade > 0)
        {
            VipLevel[RecvGlobalValue.g_iVipGrade - 1].SetActive(true);
            go_Vip.SetActive(true);
            if (RecvGlobalValue.g_iVipGrade >= 6)
                VipWing.SetActive(true);
        }
    }

    public void SetInfoGroupBasePosition()
    {
        // Base positions that the shop offset is added to.
        m_GroupLifePos = lifeGroup.localPosition;
        m_GroupGoldPos = goldGroup.localPosition;
        m_GroupJuwelPos = juwelGroup.localPosition;
        m_GroupSpecialPointPos = SPCountGroup.localPosition;
        m_BackgroundPos = backGroundSprite.transform.localPosition;
        m_ButtonShopPos = m_transShopButton.localPosition;
    }

    /// <summary>
    /// In the shop, the background widens to 1296, and the info groups, background and shop button
    /// move 200 units right of their base positions; a gold group at x = -100 ends at x = 100. The
    /// life group is forced on and the hatchet group off. Leaving the shop restores positions and
    /// width but does not re-enable the hatchet group.
    /// </summary>
    void ShowSceneShopNemu(bool isShow)
    {
        if (isShow)
        {
            backGroundSprite.width = BACKGROUND_SPRITE_WIDTH_SIZE_SCENESHOP;
            backGroundSprite.transform.localPosition = m_BackgroundPos + (Vector3.right * MOVE_INFO_GROUP_POSITION_SCENESHOP);
            lifeGroup.localPosition = m_GroupLifePos + (Vector3.right * MOVE_INFO_GROUP_POSITION_SCENESHOP);
            goldGroup.localPosition = m_GroupGoldPos + (Vector3.right * MOVE_INFO_GROUP_POSITION_SCENESHOP);
            juwelGroup.localPosition = m_GroupJuwelPos + (Vector3.right * MOVE_INFO_GROUP_POSITION_SCENESHOP);
            SPCountGroup.localPosition = m_GroupSpecialPointPos + (Vector3.right * MOVE_INFO_GROUP_POSITION_SCENESHOP);
            m_transShopButton.localPosition = m_ButtonShopPos + (Vector3.right * MOVE_INFO_GROUP_POSITION_SCENESHOP);

            if (lifeGroup.gameObject.activeSelf == false)
            {
                lifeGroup.gameObject.SetActive(isShow);
            }

            if (hatchetGroup.gameObject.activeSelf == true)
            {
                hatchetGroup.gameObject.SetActive(!isShow);
            }
        }
        else
        {
            backGroundSprite.width = BACKGROUND_SPRITE_WIDTH_SIZE_DEFALUT;
            backGroundSprite.transform.localPosition = m_BackgroundPos;
            lifeGroup.localPosition = m_GroupLifePos;
            goldGroup.localPosition = m_GroupGoldPos;
            juwelGroup.localPosition = m_GroupJuwelPos;
            SPCountGroup.localPosition = m_GroupSpecialPointPos;
            m_transShopButton.localPosition = m_ButtonShopPos;
        }
        // Tween targets are recomputed as the group position plus its icon's offset, so collect
        // animations land on the icons wherever the layout placed them.
        iconAnimations[0].GetComponent<TweenPosition>().to = lifeGroup.localPosition + (lifeGroup.FindChild("Sprite_Icon").localPosition);
        iconAnimations[1].GetComponent<TweenPosition>().to = goldGroup.localPosition + (goldGroup.FindChild("Sprite_Icon").localPosition);
        iconAnimations[2].GetComponent<TweenPosition>().to = juwelGroup.localPosition + (juwelGroup.FindChild("Sprite_Icon").localPosition);
        iconAnimations[3].GetComponent<TweenPosition>().to = SPCountGroup.localPosition + (SPCountGroup.FindChild("Sprite_Icon").localPosition);


        // In the shop the menu buttons hide and the shop-only coin and friend point groups show;
        // outside the shop it is the reverse.
        m_transGroupButton.gameObject.SetActive(!isShow);
        m_transButtonBackground.gameObject.SetActive(!isShow);
        group_SpecialCoin.gameObject.SetActive(isShow);
        group_FriendPoint.gameObject.SetActive(isShow);
    }

    void SetSpecialCoin(int value)
    {
        specialCoinLabel.text = value.ToString("N0");
    }

    void SetFriendPoint(int value)
    {
        shopFriendPointLabel.text = value.ToString("N0");
    }

    /// <summary>
    /// With a panel present, the icon is set directly and any pending request is dropped. Without
    /// one, a pending request is stored, and the next _UpdateUI applies it by showing the icon.
    /// </summary>
    public static void ShowMailNewIcon(bool bShow = true)
    {
        if (instance != null)
        {
            g_bShowMailNewIcon = false;
            instance.m_objMailNewIcon.SetActive(bShow);
        }
        else
        {
            g_bShowMailNewIcon = true;
        }
    }

    /// <summary>
    /// Update adds up frame time here and does its PvP work each time the total reaches
    /// fTimeUpdate, one second.
    /// </summary>
    float fTime = 0.0f;
    float fTimeUpdate = 1.0f;
    bool isTreasureBox = false;

    #region 자유대련
    /// <summary>
    /// False while a PvP life request is in flight; Update does nothing until the reply handler
    /// sets it back.
    /// </summary>
    bool IsPacketPKLifeEnd = true;

    void Update()  // 주의. 씬이 바뀔때 this.gameObject.activeSelf는 false가 되고 this.gameObject.activeInHierarchy가 true가 된다. 따라서 갱신 작업을 하려면 this.gameObject.activeInHierarchy 플래그를 사용하여야 한다.
    {
        if (this.gameObject.activeSelf == false)
            return;

        if (this.IsPacketPKLifeEnd == false)
            return;

        // Time adds up until it reaches one second; then the tick runs and the counter resets to
        // zero.
        if (this.fTime < this.fTimeUpdate)
            this.fTime += Time.deltaTime;
        else
        {
            // The next PvP life is due one interval after the stored regen time. If that moment
            // has passed, the charge request goes out and the tick ends.
            this.PvpNextTime = RecvGlobalValue.g_tPVPLifeRegenTime.AddMinutes(this.PvpLifeChargeMinute);
            if (this.PvpNextTime < GlobalUtils.GetNowTime())
            {
                PVPLifeCharge();
                this.fTime = 0.0f;
                return;
            }

            string str_lifeCount = string.Empty;
            string str_Count = string.Empty;

            // Below the cap, the hatchet label gets the formatted count followed by a countdown; 2
            // minutes 7 seconds left reads "02:07".
            if (RecvGlobalValue.g_PVPInfo[5] < this.PvPLifeLimit)
            {
                if (GlobalUtils.GetNowTime() < this.PvpNextTime)
                {
                    str_lifeCount = string.Format(StringManager.GetUIString(eUIString.UISTRING_PARTY_INFO_COUNT), Mathf.Min(RecvGlobalValue.g_PVPInfo[5], this.PvPLifeLimit).ToString(), this.PvPLifeLimit);
                    TimeSpan CountDown = this.PvpNextTime - GlobalUtils.GetNowTime();
                    str_Count = CountDown.Minutes.ToString("00") + ":" + CountDown.Seconds.ToString("00");

                    // Writes through the static instance, which is this object while the panel
                    // exists.
                    TopMenuPanel.instance.UpdateHatchet(str_lifeCount + " " + str_Count);
                }
                else
                {
                    PVPLifeCharge();
                }
            }
            else
            {
                // At or above the cap, the label gets the clamped count plus either +N for the
                // excess or the full-life string.
                str_lifeCount = string.Format(StringManager.GetUIString(eUIString.UISTRING_PARTY_INFO_COUNT), Mathf.Min(RecvGlobalValue.g_PVPInfo[5], this.PvPLifeLimit).ToString(), this.PvPLifeLimit);

                if (RecvGlobalValue.g_PVPInfo[5] > this.PvPLifeLimit)
                {
                    str_Count = " +" + (RecvGlobalValue.g_PVPInfo[5] - this.PvPLifeLimit).ToString("N0");
                }
                else if (RecvGlobalValue.g_PVPInfo[5] == this.PvPLifeLimit)
                {
                    str_Count = " " + StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_LIFEISFULL);
                }
                else
                {
                    str_Count = string.Empty;
                }

                TopMenuPanel.instance.UpdateHatchet(str_lifeCount + " " + str_Count);
            }

            this.fTime = 0.0f;
        }
    }

    /// <summary>
    /// PvP cap and minutes per PvP life, read in Start; PvpNextTime is recomputed on every Update
    /// tick.
    /// </summary>
    int PvPLifeLimit = 0;
    double PvpLifeChargeMinute = 0.0d;
    DateTime PvpNextTime;

    /// <summary>
    /// At the cap, the regen time restarts from now and Update stays enabled. Below it, Update
    /// pauses until the Packet_PKLife reply arrives.
    /// </summary>
    void PVPLifeCharge()
    {
        if (RecvGlobalValue.g_PVPInfo[5] >= PvPLifeLimit)
        {
            RecvGlobalValue.g_tPVPLifeRegenTime = GlobalUtils.GetNowTime();
            IsPacketPKLifeEnd = true;
            return;
        }

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            IsPacketPKLifeEnd = false;
            string packetName = "Packet_PKLife";
            string json = null;

            json = new Boomlagoon.JSON.JSONObject()
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
    	        { "USERDB", RecvGlobalValue.g_iUserDBID },
    	        { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();

            Debug.Log(packetName);

            WebPacketModule.kInst.SendPacket(packetName, json, Recv_Packet_PKLife);
        }
    }

    /// <summary>
    /// Reply codes work as in the life reply: 1 takes the PvP count and regen time, 20 shifts
    /// g_tUserLoginTime by the server gap less one second, and -20 takes only the count. Other
    /// codes raise an exception call. No refresh is triggered here; the next Update tick redraws
    /// the label.
    /// </summary>
    void Recv_Packet_PKLife(string packet)
    {
        IsPacketPKLifeEnd = true; // 패킷이 끝이 나면 라이프 계산을 활성화 해주자

        Debug.Log(packet);
        Boomlagoon.JSON.JSONObject jsonObject = Boomlagoon.JSON.JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            if (result == 1)
            {
                RecvGlobalValue.g_PVPInfo[5] = (int)jsonObject.GetNumber("pvp_life");
                RecvGlobalValue.g_tPVPLifeRegenTime = DateTime.Parse(jsonObject.GetString("lastpvplifedate"));
            }
            else if (result == 20)
            {
                DateTime serverTime = DateTime.Parse(jsonObject.GetString("current_time"));
                DateTime systemTime = GlobalUtils.GetNowTime();
                double remainTime = (serverTime - systemTime).TotalSeconds - 1;

                // Add Remain Time
                RecvGlobalValue.g_tUserLoginTime = RecvGlobalValue.g_tUserLoginTime.AddSeconds(remainTime);
            }
            else if (result == -20)
            {
                RecvGlobalValue.g_PVPInfo[5] = (int)jsonObject.GetNumber("pvp_life");
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                GameFramework.Instance.ExceptionCall();
            }
        }
    }
    #endregion //자유대련
}
