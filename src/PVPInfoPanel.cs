/*
 * Runs the PVP lobby panel. Awake caches child widgets and localized texts. Start loads friend
 * lists, then the remembered ranking tab fetches the player's PVP stats and the all-player or
 * friend ranking over web packets, and the lists are filled one item per frame. Pressing start
 * sends a TCP pool request and waits for a real match or a dummy fallback. A start packet then
 * builds the AI opponent, opens the loading panel and switches scene. State is shared through
 * static RecvGlobalValue fields: g_PVPInfo slots, the g_bPacketLoad busy flag that blocks closing,
 * and userInfoLoadNextTabNo for the selected tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PVPInfoPanel : MonoBehaviour
{
	const double AllRankingLoadDelaySec = 300; // 랭킹 정보 재로드까지의 시간 갭
	/// <summary>
	/// StartPVPScene subtracts this many seconds from the current time to set
	/// m_FriendRankingLoadLastTime before leaving for the match.
	/// </summary>
	const double FriendRankingLoadDelaySec = 600;
	/// <summary>
	/// CreateCardInPartyList applies this factor on all three axes, so every party card shows at
	/// 0.6 of the prefab size.
	/// </summary>
	const float NpcCardScale = 0.6f;			// 누구인지 알아볼 수 있게 해주는 작은 카드 scale

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. MemberVisitBack reactivates the panel through this
	/// reference.
	/// </summary>
	public static PVPInfoPanel m_kInst = null;
	
	/// <summary>
	/// Static, so it outlives the panel. It holds DateTime's default value until a ranking reply
	/// that contains a "pkrank" array sets it to the current time.
	/// </summary>
	public static System.DateTime m_AllRankingLoadLastTime = new System.DateTime();
	/// <summary>
	/// Set to the current time when a "friend_rating" reply arrives, and moved back by
	/// FriendRankingLoadDelaySec in StartPVPScene.
	/// </summary>
	public static System.DateTime m_FriendRankingLoadLastTime = new System.DateTime();

    public GameObject PVPLoading;

	public GameObject ListItem;

	public GameObject StartCostEffectPrefab;

	public Transform m_NpcCardPrefab = null;

	/// <summary>
	/// The UICamera generic event handler in place before this panel took over. MemberVisit and
	/// CloseByFrameWork put it back.
	/// </summary>
	private GameObject m_kOldgenericEventHandler = null;

	// 나의 정보 프레임
	Transform GroupInfo;
	Transform GroupRanking;

	/// <summary>
	/// One value label per child of Group_Index. PlayerInfoSet writes only the first five, so the
	/// prefab needs at least five.
	/// </summary>
	UILabel[] lInfoValue = null;

	[HideInInspector]
	public Transform rewardGet = null;

	#region 랭킹 리셋 시간 정보

	/// <summary>
	/// Guards PVPRankingResetTimer so only one countdown runs per panel, although both
	/// GlobalFriendLoadComplete and Recv_Packet_PKRank start it. Nothing clears it.
	/// </summary>
	private bool m_bIsResetTimer = false;
	//카운트 드러낼 표시.
	private UILabel RankingResetTimer;

	#endregion

	/// <summary>
	/// Check sprites of the tab buttons. Alpha 1 marks the selected tab, and index i matches
	/// RankingList[i] and the RankingTab value i.
	/// </summary>
	UISprite[] RankingButtonTab;
	/// <summary>
	/// Index 0 is the all-player list and index 1 the friend list. The code casts RankingTab values
	/// straight to these indices.
	/// </summary>
	GameObject[] RankingList;

	/// <summary>
	/// One drag area shared by both lists. DelayBtnClick points its scrollView at whichever list is
	/// shown.
	/// </summary>
	private UIDragScrollView m_kRankScrollArea;

	// 시작버튼 텍스트
	Transform PVPStartButton;

	// 보상 리스트
	public GameObject RewardList;

	/// <summary>
	/// Becomes true once PlayerInfoSet has written the stat labels.
	/// </summary>
	public bool IsLoad = false;

	UIPanel Group_Loading;

	/// <summary>
	/// Static, so the tab chosen last is selected again on the next visit. GlobalFriendLoadComplete
	/// clicks this tab, and it decides which list a cached redraw uses.
	/// </summary>
	public static RankingTab userInfoLoadNextTabNo = RankingTab.All;
	/// <summary>
	/// Grid, scroll view and panel of each ranking list, indexed like RankingList.
	/// </summary>
	ScrollViewSet[] scrollViewSet;

	Transform tMyInfo;

	/// <summary>
	/// Unit suffixes appended to the stat values: rank, points, then three counts. The last two
	/// entries are never read by PlayerInfoSet.
	/// </summary>
	string[] myInfo_measure;

	/// <summary>
	/// Per-tab flag set at the end of friendRankingSet.
	/// </summary>
	bool[] b_rankingDataLoad;
	
	/// <summary>
	/// Opponent fields filled by Recv_Packet_PKStart and handed to the loading panel in
	/// OpenPVPLoadingPanel. They persist between attempts, so a reply without "rating" or
	/// "maxvictory" keeps the previous values.
	/// </summary>
	int enemyID;
	string enemyNickName;
	int enemyMaxVictory;
	int enemyRating;
	int enemyRank;
	string enemyImgURL;
	/// <summary>
	/// True from PVPStart until ResetButton, StartPVPScene or OnClickStartFailed clears it. This
	/// lets repeated presses send only one pool request.
	/// </summary>
	bool m_bSendPVPGetPool = false;
	/// <summary>
	/// Set by OpenPVPLoadingPanel. It ends the waits in both PVPDummyMatchDelay and StartPVPScene.
	/// </summary>
	bool bPvpLoadingComplete = false;
	/// <summary>
	/// Set when OnClickStartSuccess runs with a zero sequence. Together with bMatchOk it lets only
	/// the first OnClickStartSuccess call of an attempt proceed.
	/// </summary>
	bool bPvpDummyMatch = false;
	bool bMatchOk = false;

	/// <summary>
	/// Input blocker that StartPVPScene shows while the scene switch is pending. It is hidden in
	/// Awake and OnDestroy.
	/// </summary>
	GameObject m_objButtonBreak;
	#region 패킷 재전송을 위한 변수들
	
	/// <summary>
	/// Opponent key and DB number from the last OnClickStartSuccess. RestartFunc resends the start
	/// packet with them after a failed send.
	/// </summary>
	long key_seq;
	long key_dbno;	

	#endregion

	// 가이드
	public GameObject m_guide;
	/// <summary>
	/// Set in subAllRankingItemSet when the PVP tutorial has not started. It makes OnClickStart
	/// skip the friendship point warning.
	/// </summary>
	bool isTutorial;
	GameResultGuide tutorial_guide;
	List<TutorialProgress> tutorialList;
	public List<GameObject> tutorialPointButton;

	/// <summary>
	/// Set when the panel closes to open hero or party status, so CloseByFrameWork does not open
	/// the challenge mode panel. It is reset after each close.
	/// </summary>
	private bool isBtnClick = false;

	// 로딩 표시 상태
	private bool loadingFlag = true;

	// 버튼 여러번 연타 방지
	public bool m_bIsStartButtonClick = false;

	// 랭킹 그래프
	public GameObject m_ObjGradeGraph = null;

	// Group_PartyInfo
	Transform Group_PartyInfo;
	Transform m_transPartyList;
	Transform m_transPartyListGrid;


	/// <summary>
	/// The prefab must contain every child path named here. Transform.FindChild returns null for a
	/// missing name, and the chained GetComponent or property access then throws.
	/// </summary>
	void Awake()
	{
		m_kInst = this;

		// Saved before anything else can replace the handler, so closing can restore it.
		m_kOldgenericEventHandler = UICamera.genericEventHandler;

		// Registers the panel with GameFramework. Leaving the panel later goes through
		// GameFramework.Instance.Panel_close.
		GameFramework.Instance.Panel_add(this.gameObject);

		myInfo_measure = new string[] { StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK),
										StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT),
										StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_COUNT),
										StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_COUNT),
										StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_COUNT),
										string.Empty, string.Empty};

		#region 나의 정보 UI
		GroupInfo = transform.FindChild("Group_MyInfo");
		GroupRanking = transform.FindChild("Group_Ranking");
		Group_Loading = transform.Find("Group_Loading").GetComponent<UIPanel>();

		#region RankingResetTimer 레이블 정보
		RankingResetTimer = GameUtil.FindChildRecursiveType<UILabel>(GroupInfo, "Group_Title/Label_ResetTimer");

		#endregion

		GroupInfo.FindChild("Group_Title").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_TITLE);

		rewardGet = GroupInfo.FindChild("Button_RewardGet");
		rewardGet.FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_GETREWARD);

		GroupInfo.FindChild("Button_RewardInfo").FindChild("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_CHECKREWARD);

		Transform infoIndex = GroupInfo.FindChild("Group_Index");
		Transform infoIndexValue = GroupInfo.FindChild("Group_IndexValue");

		#region 정보 레이블
		// Label_i gets string code UISTRING_PVPINFO_RANK + i, so those enum entries must stay
		// consecutive and in label order. For example, Label_2 gets the third string after the
		// start code.
		int IndexUIStartCode = (int)eUIString.UISTRING_PVPINFO_RANK;

		// Sized by the child count of Group_Index, so Group_IndexValue needs a Label_i for every
		// index label.
		lInfoValue = new UILabel[infoIndex.childCount];
		for (int i=0; i<infoIndex.childCount; ++i)
		{
			infoIndex.FindChild("Label_" + i.ToString()).GetComponent<UILabel>().text = StringManager.GetUIString((eUIString)(IndexUIStartCode + i)); ;
			lInfoValue[i] = infoIndexValue.FindChild("Label_" + i.ToString()).GetComponent<UILabel>();
		}
		#endregion
		#endregion

		#region 랭킹 정보 UI

		#region 탭 버튼
		Transform RankingTab = GroupRanking.FindChild("Group_Tab");

		// Tab captions use the same consecutive scheme: Button_0 gets UISTRING_PVPINFO_ALL and
		// Button_1 the next code. The same text goes on the normal and checked states.
		int LabelUITabStringCode = (int)eUIString.UISTRING_PVPINFO_ALL;

		RankingButtonTab = new UISprite[RankingTab.childCount];
		for(int i=0; i<RankingTab.childCount; ++i)
		{
			RankingTab.FindChild("Button_" + i.ToString()).FindChild("Background").FindChild("Label").GetComponent<UILabel>().text =
				StringManager.GetUIString((eUIString)(LabelUITabStringCode + i));

			RankingTab.FindChild("Button_" + i.ToString()).FindChild("Check").FindChild("Label").GetComponent<UILabel>().text =
				StringManager.GetUIString((eUIString)(LabelUITabStringCode + i));

			RankingButtonTab[i] = RankingTab.FindChild("Button_" + i.ToString()).FindChild("Check").GetComponent<UISprite>();
			// All check sprites start hidden. TabSelectAnimation fades in the chosen one.
			RankingButtonTab[i].alpha = 0;
		}
		#endregion

		#region 리스트

		// Fixed at two lists. DelayBtnClick indexes RankingButtonTab with the same index, so
		// Group_Tab needs at least two buttons.
		RankingList = new GameObject[2];

		RankingList[0] = GroupRanking.FindChild("Group_RankAll").gameObject;
		RankingList[1] = GroupRanking.FindChild("Group_RankFriend").gameObject;

		// Drag area under the ranking background that is re-pointed to the visible list on every
		// tab switch.
		m_kRankScrollArea = GameUtil.FindChildRecursiveType<UIDragScrollView>(GroupRanking, "Sprite_Background");

		#endregion

		tMyInfo = GroupRanking.FindChild("MyRanking");

		#region 파티정보 UI
		// Party card area. SetPartyList does nothing if the Grid child is missing.
		Group_PartyInfo = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MyInfo/Group_PartyInfo");
		m_transPartyList = GameUtil.FindChildRecursiveType<Transform>(Group_PartyInfo, "Group_PartyList");
		m_transPartyListGrid = m_transPartyList.Find("Grid");
		#endregion

		#endregion

		// Both arrays are sized 2 to match RankingList. Each ScrollViewSet takes its grid, view
		// and panel from components on the list object itself.
		b_rankingDataLoad = new bool[2];
		scrollViewSet = new ScrollViewSet[2];
		for (int i=0; i<RankingList.Length; i++)
		{
			b_rankingDataLoad[i] = false;
			scrollViewSet[i] = new ScrollViewSet();

			scrollViewSet[i].grid = RankingList[i].GetComponent<UIGrid>();            //grid 
            scrollViewSet[i].view = RankingList[i].GetComponent<UIScrollView>();      //view
			scrollViewSet[i].panel = RankingList[i].GetComponent<UIPanel>();           //panel
		}

		// Adjusts the PVP background and loading background heights.
		SetSpriteSize();

		// 시작버튼 텍스트 세팅
		PVPStartButton = transform.FindChild("Button_Start");
		UILabel StartButtonText = GameUtil.FindChildRecursiveType<UILabel> (PVPStartButton, "Label");
		GameUtil.SetLabelText (StartButtonText, StringManager.GetUIString (eUIString.UISTRING_PVP_STARTBUTTON));

		// Hidden here, so the blocker appears only once StartPVPScene runs.
		m_objButtonBreak = transform.Find ("Group_StartingButtonBreak").gameObject;
		m_objButtonBreak.SetActive (false);

		SetLabelString ();
	}

	void Start()
	{
		// Shows the panel title with OnClickClose as its close callback.
		PanelTitle.ShowPanelTitle(PanelType.PVP, false, OnClickClose);

		// If either friend list flag is still false, the friend load runs first and continues in
		// GlobalFriendLoadComplete. Otherwise that callback is called directly with a dummy
		// argument.
		if(!RecvGlobalValue.g_bKakaoFriendLoad || !RecvGlobalValue.g_bGameFriendLoad)
		{
			FriendLoad.SelectFriendLoad(2, GlobalFriendLoadComplete);
		}
		else GlobalFriendLoadComplete(0);

		// Every path that leaves the panel (OnClickClose, CloseByFrameWork, both status buttons)
		// calls ShowHatchet(false) to undo this.
		TopMenuPanel.instance.ShowHatchet (true);

        // Init only builds the party card list.
        Init();
	}

    #region INIT
	/// <summary>
	/// Init 함수
	/// </summary>
	private void Init()
	{
        SetPartyList();
	}
	#endregion

    #region 가이드 세팅

    /// <summary>
    /// Builds one TutorialProgress per entry in tutorialPointButton. Step 3 dims the screen, and
    /// step 5 dims it and is not a button. The guide starts at step 0 if the PVP result tutorial
    /// has not started, otherwise at step 4. tutorialList and tutorial_guide must be created first,
    /// as subAllRankingItemSet does.
    /// </summary>
    private void SetTutorial()
    {
		for (int i = 0; i < tutorialPointButton.Count; i++)
        {
            TutorialProgress progress = new TutorialProgress();
            progress.TutorialIndex = i;
            progress.button_Background = tutorialPointButton[i];
            progress.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_PVP_0;
            if (i == 3)
            {
                progress.isDimmed = true;
            }

            if (i == 5)
            {
                progress.isButton = false;
                progress.isDimmed = true;
            }

            tutorialList.Add(progress);
        }

        if(!LocalDataUtil.TutorialStart(TutorialType.PVPResult))
            tutorial_guide.SetTutorialProgress(tutorialList, 0,TutorialType.PVP);
        else
            tutorial_guide.SetTutorialProgress(tutorialList, 4, TutorialType.PVP);

        // Records PVP as the panel the tutorial sends the player from.
        ChallengeModePanel.g_eInduceDungeonSceneFromTutorial = PanelType.PVP;
    }

    #endregion

	/// <summary>
	/// Hides the start blocker and clears the singleton, so static callers stop seeing this panel.
	/// </summary>
	private void OnDestroy()
	{
		m_objButtonBreak.SetActive (false);
		m_kInst = null;
	}

	/// <summary>
	/// Runs once friend lists are ready. It selects the remembered tab, which after a 0.5 s delay
	/// requests ranking data. If PVP user info is already cached, it also fills the reward button,
	/// the reset countdown and the player's own info from the cached values.
	/// </summary>
	void GlobalFriendLoadComplete(int dummy)
	{
		OnTabClick(RankingButtonTab[(int)userInfoLoadNextTabNo].transform.parent.gameObject);

		if (RecvGlobalValue.g_bPVPUserInfo)
		{
			#region Reward Get Button 1 - 가능 2 - 불가능
			// Slot 7 of g_PVPInfo holds "reward_index" from the stats reply. A value above 0
			// enables the button and hides its Hide overlay; 0 or less disables it.
			rewardGet.GetComponent<BoxCollider>().enabled = (RecvGlobalValue.g_PVPInfo[7] > 0);
			rewardGet.FindChild("Hide").gameObject.SetActive((RecvGlobalValue.g_PVPInfo[7] <= 0));
			#endregion
			
			StartCoroutine(PVPRankingResetTimer());

			// Slot 0 holds the server rank "rn".
			PlayerRankingSet(RecvGlobalValue.g_PVPInfo[0]);
			PlayerInfoSet();
		}


	}

    /// <summary>
    /// Fills the MyRanking row: name, score, level, hero and NPC portraits, rank text and grade
    /// icon. The rank is passed in rather than read from g_PVPInfo[0], so the friend list can show
    /// the player's position within that list.
    /// </summary>
    private void PlayerRankingSet(int ranking)
    {
    	#region 닉네임, 점수
        tMyInfo.FindChild("Label_name").GetComponent<UILabel>().text = RecvGlobalValue.g_strUserNickName;
		tMyInfo.FindChild("Label_score").GetComponent<UILabel>().text = RecvGlobalValue.g_iPVPRating.ToString("N0") + " " + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT);
		tMyInfo.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(GameUtil.GetLevel(GameFramework.Instance.PlayerKey.TableID));
		#endregion

		#region 초상화

		string strHeroSmallPortrait = string.Empty;
		string strNpcPortrait = string.Empty;

		// 이미지 키 부여
		GameDataHero heroData;
		if (GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out heroData) == true)
		{
			// Subtracts 900000000, scales by 0.000001 and truncates toward zero. For example,
			// 912345678 gives 12345678 × 0.000001 = 12.345678, which becomes 12.
			int charClass = (int)((GameFramework.Instance.PlayerKey.TableID - 900000000) * 0.000001);
			strHeroSmallPortrait = GameUtil.GetHeroClassSpriteSmall(charClass);
		}

		// If the main NPC is not in the supply list or has no NPC table row, the NPC portrait
		// sprite gets no prefab name.
		CharKey charKey = GameFramework.Instance.FindSupplyCharList(RecvGlobalValue.g_iMainNpc);
		NPCData npcData;
		if ( (charKey != null) && GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData) == true)
		{
			strNpcPortrait = npcData.GetPrefabs(0);
		}

		tMyInfo.FindChild("Sprite_HeroPortrait").GetComponent<UISprite>().spriteName = strHeroSmallPortrait;
		tMyInfo.FindChild("Sprite_NpcPortrait").GetComponent<UISprite>().spriteName = strNpcPortrait;
		#endregion

		#region 랭킹
        // With a rating of 0 the rank always shows "-", whatever the argument. With a nonzero
        // rating, a rank of 0 or below also shows "-".
        if (RecvGlobalValue.g_iPVPRating != 0)
            tMyInfo.FindChild("Label_ranking").GetComponent<UILabel>().text = ranking > 0 ? ranking.ToString("N0") + " " + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK) : "-" + " " + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK);
        else
            tMyInfo.FindChild("Label_ranking").GetComponent<UILabel>().text = "-" + " " + StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK);
		#endregion
		
		#region 등급
		if (RecvGlobalValue.g_iPVPRating_Grade == 0)	// 분류 없음
		{
			tMyInfo.FindChild("Sprite_RankingGrade").GetComponent<UISprite>().spriteName = "pvp_icon_unRank";
			tMyInfo.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().gameObject.SetActive(false);
		}
		else if (RecvGlobalValue.g_iPVPRating_Grade == 1)	// 마스터
		{
			tMyInfo.FindChild("Sprite_RankingGrade").GetComponent<UISprite>().spriteName = "pvp_icon_Master";
			tMyInfo.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().gameObject.SetActive(false);
		}
		else
		{
			//  2~4 브론즈, 5~7 실버, 8~10 골드, 11~13 챔피언
			int Grade = RecvGlobalValue.g_iPVPRating_Grade - 2;
			// Group index: grades 2–4 give 0, 5–7 give 1, 8–10 give 2.
			int GradeIdx = Grade / 3;
			int GradeSubIdx = Grade % 3;
			// The remainder is reversed for the number sprite: the first grade of a group shows
			// pvp_icon_num_2 and the last shows pvp_icon_num_0. For example, grade 7 gives
			// remainder 2, which maps to 0.
			if (GradeSubIdx == 0)
				GradeSubIdx = 2;
			else if (GradeSubIdx == 2)
				GradeSubIdx = 0;
			else
				GradeSubIdx = 1;

			tMyInfo.FindChild("Sprite_RankingGrade").GetComponent<UISprite>().spriteName = "pvp_icon_grade_" + GradeIdx.ToString();
			tMyInfo.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().gameObject.SetActive(true);
			tMyInfo.FindChild("Sprite_RankingGradeNumber").GetComponent<UISprite>().spriteName = "pvp_icon_num_" + GradeSubIdx.ToString();
			
		}
		#endregion
    }


    /// <summary>
    /// Writes g_PVPInfo slots 0–4 with thousands separators plus their unit. A rank of 0 or less
    /// shows "-". For example, a rating of 12345 shows as "12,345" followed by the points suffix.
    /// </summary>
    private void PlayerInfoSet()
    {
		for (int i = 0; i < 5; ++i)
		{
			string strValue = RecvGlobalValue.g_PVPInfo[i].ToString("N0") + myInfo_measure[i];
			if (i == 0 && RecvGlobalValue.g_PVPInfo[0] < 1)
				strValue = "-" + myInfo_measure[i];

			lInfoValue[i].text = strValue;
		}
        
        IsLoad = true;
    }

    /// <summary>
    /// Ignored until g_PVPInfo exists. Slot 5 is the remaining PVP life: with none left, the shop
    /// offer appears instead of a start. With life left, and when both global table rows exist, a
    /// non-tutorial start first checks the friendship point cap.
    /// </summary>
    void OnClickStart()
    {
        if ((RecvGlobalValue.g_PVPInfo == null))
        {
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_PVPInfo[5] > 0)
        {
            bool bCheck = true;
            GlobalData CheckDatafPoint;
            if (!GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FriendShip_Point_Max, out CheckDatafPoint))
                bCheck = false;

            GlobalData CheckDatafPvpWin;
            if (!GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_PVP_Win_RewardGold, out CheckDatafPvpWin))
                bCheck = false;

            if (bCheck)
            {
                if (isTutorial)
                {
                    PVPStart();
                }
                else
                {

                    #region 우정포인트 최대치 확인
                    // Warns when current friend points plus the PVP win reward value would reach
                    // the maximum. For example, 950 + 100 ≥ 1000 shows a balloon whose confirm
                    // button calls PVPStart, while 800 + 100 starts directly.
                    if (RecvGlobalValue.g_kRecvUserData.iFriendPoint + (int)CheckDatafPvpWin.Value >= (int)CheckDatafPoint.Value)
                    {
                        string strMSGPointMax = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PVP_POINT_CHECK);
                        string strCancel = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
                        string strOk = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                        DynamicBallonMsg.ShowBallonBoxTwoBtn(strMSGPointMax, strCancel, strOk, DynamicBallonMsg.HideBallonBox , PVPStart);
                    }
                    else
                    {
                        PVPStart();
                    }
                    #endregion
                }
            }
            else
            {
                PVPStart();
            }
        }
        else
        {
            string strButton = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
            string strCancel = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
            string strMSG = StringManager.GetGameMessage( eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE );

            // 라이프 구매 할거임?
            DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(strMSG, CashUseType.PVPPoint, strButton, strCancel, OnClickSpecialPointAdd, DynamicSingleIconMsg.HideIconBox);
        }

    }

    /// <summary>
    /// m_bSendPVPGetPool lets only one start run at a time. It disables the start button and shows
    /// the loading icon. When the TCP client is connected it sends the pool request and starts the
    /// fallback wait; otherwise it goes straight to a dummy match with sequence 0.
    /// </summary>
    void PVPStart()
    {
		if (!m_bSendPVPGetPool)
		{
			DataLoadingIcon.ShowLoadingIcon (true, -100);
			m_bSendPVPGetPool = true;

			GameUtil.NGUI_Button_Enable (PVPStartButton, false);

			m_bIsStartButtonClick = true;

			if (CalnoLia.Client.IsConnected ())
			{
				TcpPacketSend.kInst.Send_CLIENT_GET_PVPPOOL_REQ ();
				StartCoroutine (PVPDummyMatchDelay());
			}
			else
			{
				OnClickStartSuccess (0, 0);
			}
		}
    }
    
	/// <summary>
	/// Polls every 0.1 s. It exits without acting once a real match has set bMatchOk. After
	/// GetElapsedTimeInt passes 5000, or once the loading panel has opened, it calls
	/// OnClickStartSuccess(0, 0), which becomes a dummy match only if no match was taken yet.
	/// </summary>
	IEnumerator PVPDummyMatchDelay()
	{
		TimeHelper timeHelper = new TimeHelper(false, true);
		while(!bPvpLoadingComplete)
		{
			if(bMatchOk == true) yield break;
			if(timeHelper.GetElapsedTimeInt() > 5000) break;
			yield return new WaitForSeconds(0.1f);
		}
		OnClickStartSuccess (0, 0);
	}
    
    /// <summary>
    /// Only the first call of an attempt proceeds. A nonzero sequence marks a real match and zero a
    /// dummy, and every later call returns until ResetButton clears both flags. It closes any
    /// tutorial guide and stores the opponent key for RestartFunc. When networking is on, it sends
    /// Packet_PKStart with the opponent and the player's user, DB and session ids.
    /// </summary>
    public void OnClickStartSuccess(long iSeq, int iDB)
    {
		if(bMatchOk == true || bPvpDummyMatch == true) return;
		if(iSeq != 0) bMatchOk = true;
		else bPvpDummyMatch = true;

        if (tutorial_guide != null)
        {
            tutorial_guide.SetObjectLayerDefault(null);
            tutorial_guide.HideTutorial();
            tutorial_guide = null;
        }

        
        key_seq = iSeq;
        key_dbno = iDB;

		// Zero for a dummy match.
		RecvGlobalValue.g_lPVPUserKey = iSeq;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            #region Start Packet 보냄.
            string strPacketName = "Packet_PKStart";
            string str = string.Empty;
            JSONObject jsonName = new JSONObject();
            jsonName.Add("PKUSERKEY", key_seq);
            jsonName.Add("PKUSERDB", key_dbno);
            jsonName.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonName.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonName.Add("SESSION", RecvGlobalValue.g_iSessionID);
            str = jsonName.ToString();

            WebPacketModule.kInst.SendPacket(strPacketName, str, new RecvCallbackFun(Recv_Packet_PKStart), new RecvCallbackFun(Recv_Packet_PKStart_Fail_func));
            // Marks a packet as pending, which blocks OnClickClose until a reply path clears it.
            RecvGlobalValue.g_bPacketLoad = true;
            #endregion
        }
    }

    /// <summary>
    /// Result 1 starts the match. Results -1 and -100 go to GameFramework.ExceptionCall. Result 100
    /// means no PVP life left: the shop offer appears and the start state is reset. Any other
    /// value, including 0 when "result" is missing, shows an unknown error. An unparseable reply
    /// shows one of two error boxes and resets the start state.
    /// </summary>
    void Recv_Packet_PKStart(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        JSONObject jsonObj = JSONObject.Parse(packet);

        if (jsonObj != null)
        {
            #region result 값에 따라 분기.
            int iResult = 0;
            if (jsonObj.ContainsKey("result"))
            {
                iResult = (int)jsonObj.GetNumber("result");
            }
            if (iResult == 1)
            {
                RecvGlobalValue.g_bIsSceneOut = true;
                RecvGlobalValue.g_kStartDungeonPlayerOldCharkey = GameFramework.Instance.PlayerKey;
                List<CharKey> NpcList = GameFramework.Instance.supplyCharList;
                RecvGlobalValue.g_listStartDungeonPartyOldKey.Clear();
                // Snapshots the party from the supply list in list order, keeping at most eight
                // keys.
                for (int i = 0; i < NpcList.Count; i++)
                {
                    if (GameUtil.IsPartyEquipGroup(NpcList[i].genericID, -1))
                    {
                        CharKey key = NpcList[i];
                        RecvGlobalValue.g_listStartDungeonPartyOldKey.Add(key);
                        if (RecvGlobalValue.g_listStartDungeonPartyOldKey.Count >= 8)
                            break;
                    }
                }

                ActionManager.kInst.Play(eGameEventAction.Action_PVP);
                // Slot 5 takes the remaining life reported by the server after the cost was spent.
                RecvGlobalValue.g_PVPInfo[5] = (int)jsonObj.GetNumber("pvplife");
                if (jsonObj.ContainsKey("lastpvplifedate"))
                {
                    RecvGlobalValue.g_tPVPLifeRegenTime = System.DateTime.Parse(jsonObj.GetString("lastpvplifedate"));
                }
                //프로젝트 PVP input key값

                RecvGlobalValue.g_lPlayKey = (long)jsonObj.GetNumber("playkey");

                enemyID = (int)jsonObj.GetNumber("playerid");
                enemyRank = (int)jsonObj.GetNumber("rank");
                if (jsonObj.ContainsKey("rating"))
                {
                    enemyRating = (int)jsonObj.GetNumber("rating");
                    // A rating of 0 or below is shown as 1000.
                    if (enemyRating <= 0)
                        enemyRating = 1000;
                }
                if (jsonObj.ContainsKey("maxvictory"))
                {
                    enemyMaxVictory = (int)jsonObj.GetNumber("maxvictory");
                }

                // The nickname is Base64 of UTF-8 bytes. If "nickname" is not valid Base64, the
                // resulting FormatException falls back to the plain "nick_name" field.
                try
                {
                    string strNickOrg = jsonObj.GetString("nickname");
                    byte[] bRecvNick = System.Convert.FromBase64String(strNickOrg);
                    enemyNickName = System.Text.Encoding.UTF8.GetString(bRecvNick);
                }
                catch (System.FormatException)
                {
                    enemyNickName = jsonObj.GetString("nick_name");
                }

                RecvGlobalValue.g_strEnemyNickName = enemyNickName;
                RecvGlobalValue.g_strEnemyPvpRank = enemyRank;


                if (jsonObj.ContainsKey("profile_url"))
                {
                    enemyImgURL = jsonObj.GetString("profile_url");
                }

                Dictionary<long, RecvItemData> itemDic = null;
                if (jsonObj.ContainsKey("items"))
                {
                    itemDic = new Dictionary<long, RecvItemData>();
                    JSONArray ListArr = jsonObj.GetArray("items");
                    RecvGlobalValue.SetRecvItemData(ListArr, itemDic);
                }

                // A missing "npcs" key leaves an empty array. When it is empty and either the PVP
                // result tutorial has not started or this is a dummy match (sequence 0), four
                // random dummy NPCs are used; otherwise the opponent gets no NPCs.
                Dictionary<long, RecvNpcData> npcDic = new Dictionary<long, RecvNpcData>();
                JSONArray npcArr = new JSONArray();
                if (jsonObj.ContainsKey("npcs"))
                {
                    npcArr = jsonObj.GetArray("npcs");
                }
                if (npcArr.Length == 0)
                {
                    if (!LocalDataUtil.TutorialStart(TutorialType.PVPResult) ||
                        key_seq == 0)
                        npcArr = GetDummyNpcs();
                }
                RecvGlobalValue.SetRecvNpcData(npcArr, npcDic);

                // A missing "wing" key passes 0.
                int wing = 0;
                if (jsonObj.ContainsKey("wing"))
                {
                    wing = (int)jsonObj.GetNumber("wing");
                }

                // Clears any earlier AI player before generating the opponent. itemDic stays null
                // when the reply has no "items".
                RecvGlobalValue.ClearAIPlayer();
                RecvGlobalValue.GenerateAIPlayerFromRecvData(0, enemyID, itemDic, npcDic, enemyNickName, 0, wing);



                // With the prefab and the start button present, the effect is placed next to the
                // button and calls OpenPVPLoadingPanel when done. Otherwise the loading panel
                // opens at once. Either way bPvpLoadingComplete gets set there, and StartPVPScene
                // waits on it.
                if (StartCostEffectPrefab != null)
                {

                    GameObject kEffect = (GameObject)GameObject.Instantiate(StartCostEffectPrefab);

                    Transform StartButton = transform.FindChild("Button_Start");

                    if (StartButton != null)
                    {
                        Transform kParent = StartButton.parent;
                        if (kParent == null)
                            kParent = StartButton;

                        GlobalUtils.SetLayer(kEffect, kParent.gameObject.layer);

                        kEffect.transform.parent = kParent;
                        kEffect.transform.localPosition = StartButton.localPosition;
                        kEffect.transform.localScale = Vector3.one;

                        kEffect.GetComponent<StartCostEffect>().SetCost("PVP", 1, OpenPVPLoadingPanel);
                    }
                    else
                    {
                        OpenPVPLoadingPanel();
                    }
                }
                else
                {
                    OpenPVPLoadingPanel();
                }


                // Started immediately. It waits until the loading panel has opened.
                StartCoroutine(StartPVPScene());
            }
            else if (iResult == -1)
            {
                // 익셉션 처리
                GameFramework.Instance.ExceptionCall();
            }
            else if (iResult == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if (iResult == 100)
            {
                string strButton = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string strCancel = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                string strMSG = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);

                // 라이프 구매 할거임?
                DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(strMSG, CashUseType.PVPPoint, strButton, strCancel, OnClickSpecialPointAdd, DynamicSingleIconMsg.HideIconBox);
                ResetButton();
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
                ResetButton();
            }
            #endregion
        }
        else
        {
            // The branch depends only on the panel's world x position. A positive x shows an
            // unknown error whose OK reopens the PVP panel through GoToMain; otherwise "target not
            // found" is shown.
            if (transform.position.x > 0)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, GoToMain);
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PVP_NOTFIND_TARGET, eMessageBox.MSG_TYPE_OK);
            }
            ResetButton();
        }
    }

    // StartPacket 보내기를 실패 했을 때
    void Recv_Packet_PKStart_Fail_func(string packet)
    {
        // Clears the start state first, which also clears bMatchOk. The retried
        // OnClickStartSuccess would otherwise return at once.
        ResetButton();
        GameFramework.Instance.RetryCall(RestartFunc);
    }

    /// <summary>
    /// Resends the start packet for the same opponent, truncating the stored DB number back to int.
    /// </summary>
    void RestartFunc()
    {
        OnClickStartSuccess(key_seq, (int)key_dbno);
    }

    /// <summary>
    /// Returns every start-sequence flag to idle so the start button works again. Leaving bMatchOk
    /// or bPvpDummyMatch set would make the next OnClickStartSuccess return without sending
    /// anything.
    /// </summary>
    void ResetButton()
	{
		m_bIsStartButtonClick = false;
        DataLoadingIcon.ShowLoadingIcon(false, -100);
		m_bSendPVPGetPool = false;
		GameUtil.NGUI_Button_Enable(PVPStartButton, true);
        RecvGlobalValue.g_bPacketLoad = false;
		bMatchOk = false;
		bPvpDummyMatch = false;
	}

    void GoToMain()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        SceneMain.OpenPanel(PanelType.PVP);
    }

    /// <summary>
    /// The opponent fields must already be filled by Recv_Packet_PKStart. Setting
    /// bPvpLoadingComplete last releases both waiting coroutines.
    /// </summary>
    void OpenPVPLoadingPanel()
    {
        TopMenuPanel.Show(false);
        
        GameObject kPanel = (GameObject)GameObject.Instantiate(PVPLoading);
        
        kPanel.GetComponent<PVPLoadingPanel>().ShowPVPLoading(enemyID, enemyNickName, enemyRating, enemyMaxVictory, enemyRank, enemyImgURL);
	    
	    bPvpLoadingComplete = true;
    }

    /// <summary>
    /// Shows the blocker and reasserts the busy flag every 0.1 s until the loading panel opens,
    /// then waits 3 s. It clears the start flags, re-enables the button and loads "PVP_01".
    /// </summary>
    IEnumerator StartPVPScene()
    {
        m_objButtonBreak.SetActive(true);
        while(!bPvpLoadingComplete){
            RecvGlobalValue.g_bPacketLoad = true;
            yield return new WaitForSeconds(0.1f);
        }
		yield return new WaitForSeconds(3.0f);
		m_bSendPVPGetPool = false;
		RecvGlobalValue.g_bPacketLoad = false;
		GameUtil.NGUI_Button_Enable(PVPStartButton, true);
		GameFramework.Instance.GotoScene("PVP_01");
		// One frame passes after GotoScene before the pre-match rating is recorded and this panel
		// is closed.
		yield return null;
		// Stores the rating before the match, using 1000 when the rating is 0 or below.
		RecvGlobalValue.g_iPVPPlayBeforeRating = RecvGlobalValue.g_iPVPRating <= 0 ? 1000 : RecvGlobalValue.g_iPVPRating;
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
		GameManager.g_eGameMode = eGAMEMODE.PVP;

		TopMenuPanel.Show(false);
		// Sets the friend ranking load time to exactly FriendRankingLoadDelaySec before now.
		m_FriendRankingLoadLastTime = GlobalUtils.GetNowTime().AddSeconds(-FriendRankingLoadDelaySec);
    }

    /// <summary>
    /// Public counterpart to OnClickStartSuccess for a failed pool search. It frees the pool flag
    /// and busy flag, re-enables the button, shows "target not found" and hides the loading icon.
    /// </summary>
    public void OnClickStartFailed()
    {
        m_bSendPVPGetPool = false;
        RecvGlobalValue.g_bPacketLoad = false;
        GameUtil.NGUI_Button_Enable(PVPStartButton, true);
        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PVP_NOTFIND_TARGET, eMessageBox.MSG_TYPE_OK);
        DataLoadingIcon.ShowLoadingIcon(false, -100);

        
    }

    #region 각 패널 창 닫힘 열림 함수
    /// <summary>
    /// Hands input back to the saved handler, flags the challenge mode model for refresh and hides
    /// the panel. MemberVisitBack reverses this.
    /// </summary>
    public void MemberVisit()
    {
        UICamera.genericEventHandler = m_kOldgenericEventHandler;
        if (ChallengeModePanel.instance != null)
            ChallengeModePanel.instance.m_bNeedModelRefresh = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reloads local units, reactivates the panel through the singleton, saves whichever handler is
    /// current and makes this panel the handler again.
    /// </summary>
    public void MemberVisitBack()
    {
        SceneMain.instance.LoadUnitLocal();

        m_kInst.gameObject.SetActive(true);

        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = this.gameObject;
    }
    #endregion

    #region 패널 닫기 컨트롤러
    
    /// <summary>
    /// Ignored while a packet is pending or the start sequence runs.
    /// </summary>
    void OnClickClose()
	{
		if(RecvGlobalValue.g_bPacketLoad == true) return;
		if(m_bIsStartButtonClick == true) return;

		TopMenuPanel.instance.ShowHatchet (false);
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}

	/// <summary>
	/// Tears the panel down: both lists are reactivated and destroyed immediately, reserved panels
	/// are reset, the input handler and title are restored, and the panel object is destroyed. The
	/// challenge mode panel opens unless the close came from a status button.
	/// </summary>
	void CloseByFrameWork()
	{
		TopMenuPanel.instance.ShowHatchet (false);
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

		for (int i = 0; i < RankingList.Length; ++i)
		{
			RankingList[i].SetActive(true);

			DestroyImmediate(RankingList[i]);
		}

		#region 던전 리셋 함수
		DungeonMapPanel.reservedPanel = PanelType.None;
		#endregion

		UICamera.genericEventHandler = m_kOldgenericEventHandler;

		PanelTitle.HidePanelTitle();

		if (isBtnClick == false)
		{
			#region 던전 리셋 함수
			ChallengeModePanel.reservedPanel = ChallengeModeType.MAXTYPE;
			#endregion
			
			SceneMain.OpenPanel(PanelType.ChallengeMode);
		}

		isBtnClick = false;

		Destroy(this.gameObject);
	}

	#endregion

	/// <summary>
	/// The tab switch is deferred through DelayBtnClick rather than done inline.
	/// </summary>
	void OnTabClick(GameObject obj)
	{
		StartCoroutine(DelayBtnClick(obj));
	}

	 /// <summary>
	 /// After 0.5 s it hides both lists and finds the index whose tab button, the parent of its
	 /// check sprite, is obj; no match falls back to 0. It then shows that list, makes it the input
	 /// handler, points the drag area at it and requests its data.
	 /// </summary>
	 IEnumerator DelayBtnClick(GameObject obj)
    {
		yield return new WaitForSeconds(0.5f);
        int gSelect = 0;
		for (int i = 0; i < RankingList.Length; ++i)
		{
			RankingList[i].SetActive(false);

			if (RankingButtonTab[i].transform.parent.gameObject == obj)
				gSelect = i;
		}

		// Reads the previous tab before the next line overwrites userInfoLoadNextTabNo, so the old
		// check sprite can fade out.
		StartCoroutine(TabSelectAnimation(RankingButtonTab[gSelect], RankingButtonTab[(int)userInfoLoadNextTabNo]));
		UICamera.genericEventHandler = RankingList[gSelect];
		userInfoLoadNextTabNo = (RankingTab)gSelect;
		RankingList[gSelect].SetActive(true);

		m_kRankScrollArea.scrollView = RankingList[gSelect].GetComponent<UIScrollView>();

            friendRankingSet((RankingTab)gSelect);
    }

    // 탭 선택 애니메이션
	private IEnumerator TabSelectAnimation(UISprite select, UISprite unselect)
	{
		if (select == unselect)
		{
			select.alpha = 1.0f;
			yield break;
		}

		float alpha = 0.0f;

		select.alpha = 0;
		unselect.alpha = 1;

        while (select.alpha <= 1.0f)
        {
			select.alpha = alpha;
			unselect.alpha = 1.0f - alpha;
			alpha += 0.15f;
			yield return new WaitForFixedUpdate();
        }

		select.alpha = 1.0f;
		unselect.alpha = 0;
	}

	#region 두개의 순위정보를 비교하여 순위가 높은(숫자가 작은) 쪽이 앞에 오도록 1, -1, 0을 반환함
	/// <summary>
	/// Sorts by ascending rank. For example, entries ranked 3 and 1 end up with rank 1 first.
	/// </summary>
	int CompareByRanking(RecvFriendData a, RecvFriendData b)
	{
		if (a.ranking > b.ranking)
			return 1;
		else if (a.ranking < b.ranking)
			return -1;
		return 0;
	}
	#endregion

	#region 두개의 순위정보를 비교하여 더 높은 점수일 경우 -1, 낮은 점수일 경우 1, 같은 점수일 경우 갱신일자 기준으로 비교하여 비교 결과를 나타냄
	/// <summary>
	/// Sorts by descending rating. Equal ratings put the earlier PVP_Time first, and equal times
	/// compare as equal.
	/// </summary>
	int CompareByScore(RecvFriendData a, RecvFriendData b)
	{
		if (a.rating > b.rating)
			return -1;
		else if (a.rating < b.rating)
			return 1;

		if (a.PVP_Time.CompareTo(b.PVP_Time) == -1)
			return -1;
		else if (a.PVP_Time.CompareTo(b.PVP_Time) == 1)
			return 1;
		return 0;
	}
	#endregion



	#region 친구 랭킹 순위
	/// <summary>
	/// Marks a packet as pending. Before the player's stats are cached, it sends TABNO 0 to
	/// UserPvpDataLoadCallBack, which stores them and calls back here. A first visit therefore
	/// takes two round trips.
	/// </summary>
	private void friendRankingSet(RankingTab RankingType)
	{
		userInfoLoadNextTabNo = RankingType;
        RecvGlobalValue.g_bPacketLoad = true;
		if (!RecvGlobalValue.g_bPVPUserInfo)
		{
			if (GlobalVersionDefine.g_bIsNetwork)
			{
				#region PVP 정보 전송 패킷
				string strPacketName = "Packet_PKRank";
				string str = string.Empty;
				JSONObject jsonName = new JSONObject();
				jsonName.Add("USERKEY", RecvGlobalValue.g_iUserID);
				jsonName.Add("USERDB", RecvGlobalValue.g_iUserDBID);
				jsonName.Add("TABNO", 0);
				str = jsonName.ToString();
				WebPacketModule.kInst.SendPacket(strPacketName, str, new RecvCallbackFun(UserPvpDataLoadCallBack), null);
				
				StartCoroutine(ShowLoading(true));
				#endregion
			}
			return;
		}

		// TABNO is the tab plus one: 1 asks for the all-player ranking and 2 for friend ratings.
		int iInt = (int)RankingType + 1;
		if (GlobalVersionDefine.g_bIsNetwork)
		{
			#region PVP 정보 전송 패킷
			string strPacketName = "Packet_PKRank";
			string str = string.Empty;
			JSONObject jsonName = new JSONObject();
			jsonName.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonName.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonName.Add("TABNO", iInt);
			if (iInt == 2)
			{
				string FriendSeq = string.Empty;
				foreach (KeyValuePair<long, RecvFriendData> recvData in RecvGlobalValue.g_listGameFriendRecvFriends)
				{
					FriendSeq += recvData.Key.ToString() + ",";
				}

				// Strips the trailing comma. For example, keys 11 and 22 give "11,22," and then
				// "11,22". With no friends there is nothing to trim.
				if (FriendSeq.Length > 1)
					FriendSeq = FriendSeq.Remove(FriendSeq.Length - 1);

				jsonName.Add("FRIEND_SEQ", FriendSeq);
			}

			str = jsonName.ToString();
			WebPacketModule.kInst.SendPacket(strPacketName, str, new RecvCallbackFun(Recv_Packet_PKRank), null);
			
			StartCoroutine(ShowLoading(true));
			#endregion
		}
		else
		{
			// 자신의 랭킹을 보여주기 위해 갱신
			PlayerRankingSet(RecvGlobalValue.g_PVPInfo[0]);
			PlayerInfoSet();

			subAllRankingItemSet();
            RecvGlobalValue.g_bPacketLoad = false;
			
			StartCoroutine(ShowLoading(false));
		}
		b_rankingDataLoad[(int)RankingType] = true;
	}


	/// <summary>
	/// Clears the pending flag and copies the "userpk" object into g_PVPInfo slots 0–4 and 7, the
	/// rating, the optional grade and the win streak. It then marks the stats cached and re-enters
	/// friendRankingSet, which now takes the ranking request path.
	/// </summary>
	void UserPvpDataLoadCallBack(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		Debug.Log(packet);

		JSONObject jsonObj = JSONObject.Parse(packet);
		if (jsonObj != null)
		{
			JSONObject jsonTmpObj = jsonObj.GetObject("userpk");

			#region 랭킹 정보부분 팩킷으로 받아 오기.
			RecvGlobalValue.g_PVPInfo[0] = (int)jsonTmpObj.GetNumber("rn");
			int iRating = (int)jsonTmpObj.GetNumber("rating");
			// Reports the rating through ServiceManager.gohPlugin under the PVP leaderboard entry.
			ServiceManager.gohPlugin.FeaturedReportScore(eFeatured.Leaderboard_PVP, iRating);
			RecvGlobalValue.g_PVPInfo[1] = iRating;		// Score
			RecvGlobalValue.g_PVPInfo[2] = (int)jsonTmpObj.GetNumber("pk_cnt");		// 전체 횟수
			RecvGlobalValue.g_PVPInfo[3] = (int)jsonTmpObj.GetNumber("win");		// Win
			RecvGlobalValue.g_PVPInfo[4] = (int)jsonTmpObj.GetNumber("max_victory");	// MaxWinning
			RecvGlobalValue.g_PVPInfo[7] = (int)jsonTmpObj.GetNumber("reward_index");	// PVPReward
			RecvGlobalValue.g_iPVPRating = iRating;								
			#endregion

			if( jsonTmpObj.ContainsKey("rating_grade") == true )
			{
				RecvGlobalValue.g_iPVPRating_Grade = (int)jsonTmpObj.GetNumber("rating_grade");
			}

			RecvGlobalValue.g_iWinningCount = (int)jsonTmpObj.GetNumber("victory");		// 연승
			RecvGlobalValue.g_bPVPUserInfo = true;
			friendRankingSet(userInfoLoadNextTabNo);
		}
	}

	/// <summary>
	/// Clears the pending flag, fades out the loading cover and refreshes the reward button,
	/// countdown and player info. Then a "pkrank" array rebuilds the all-player list, a
	/// "friend_rating" array updates known friends, or with neither the current tab is redrawn from
	/// cache. An unparseable reply also redraws from cache.
	/// </summary>
	private void Recv_Packet_PKRank(string packet)
	{
		Debug.Log(packet);
        
        RecvGlobalValue.g_bPacketLoad = false;
        
		StartCoroutine(ShowLoading(false));

		JSONObject jsonObj = JSONObject.Parse(packet);
		if (jsonObj != null)
		{
			#region Reward Get Button 1 - 가능 2 - 불가능
			rewardGet.GetComponent<BoxCollider>().enabled = (RecvGlobalValue.g_PVPInfo[7] > 0);
			rewardGet.FindChild("Hide").gameObject.SetActive((RecvGlobalValue.g_PVPInfo[7] <= 0));
			#endregion

			StartCoroutine(PVPRankingResetTimer());

			PlayerRankingSet(RecvGlobalValue.g_PVPInfo[0]);
			PlayerInfoSet();

			#region 전체 랭킹 정보를 리스트에 담음
			if (jsonObj.ContainsKey("pkrank"))
			{
				m_AllRankingLoadLastTime = GlobalUtils.GetNowTime();

				JSONArray jsonArr = jsonObj.GetArray("pkrank");
				// Reuses and clears the existing list instead of replacing it.
				if (RecvGlobalValue.g_lPVPWeeklyAllRanking == null)		// recv 에 데이터가 없을 때
					RecvGlobalValue.g_lPVPWeeklyAllRanking = new List<RecvFriendData>();
				else
					RecvGlobalValue.g_lPVPWeeklyAllRanking.Clear();

				for (int i = 0; i < jsonArr.Length; ++i)
				{
					JSONObject subObj = jsonArr[i].Obj;			// x_y 배열
					RecvFriendData recvData = new RecvFriendData();

					// 유저키, 유저디비
					recvData.userid = (long)subObj.GetNumber("account_seq");
					if( subObj.ContainsKey("game_connect_no") == true )
					{
						recvData.friendDB = (long)subObj.GetNumber("game_connect_no");
					}
					else
					{
						// -1 marks a missing game_connect_no.
						recvData.friendDB = -1;
					}
					
					// 닉네임
					if( subObj.ContainsKey("nick_name") == true )
					{
						recvData.nickname = GlobalUtils.Base64Decoding(subObj.GetString("nick_name"));
					}
					else
					{
						recvData.nickname = "NoName";
					}

					// 프로필 사진 오픈 옵션
					recvData.iOpenOption = 63;
					if (subObj.ContainsKey("open_profile") == true)
					{
						recvData.iOpenOption = (int)subObj.GetNumber("open_profile");
					}

					// 프로필 사진
					if ( subObj.ContainsKey("profile_url") == true &&
						 LocalDataUtil.OpenOptionCheck(recvData.iOpenOption, OpenOptionType.ProfileImg) )
					{
						recvData.imgURL = GlobalUtils.Base64Decoding(subObj.GetString("profile_url"));
					}
					
					// 타입(기본)
					recvData.friendtype = 0;
					
					// 점수
					recvData.rating = (int)subObj.GetNumber("rating");

					// 랭킹 순위
					recvData.ranking = (int)subObj.GetNumber("rn");

					// 길드 키
					recvData.GuildSeq = (long)subObj.GetNumber("guild_seq");

					// 선택 하지 않았을 수도 있음
					// 선택 한 캐릭터의 직업
					recvData.selectChar = (int)subObj.GetNumber("last_class_no");
					recvData.iHeroID = (int)subObj.GetNumber("last_play_id");

					recvData.delegateNpcTableID = (int)subObj.GetNumber("delegate_npc_id");

					GameDataHero kData;
					// Level is set only for a positive hero id that the hero table contains.
					if( recvData.iHeroID > 0 && GameFramework.Instance._HeroTable.GetData((uint)recvData.iHeroID, out kData) == true )
					{
						recvData.Level = kData.Level;
					}

					#region 랭킹 등급 정보
					if ( subObj.ContainsKey("rating_grade") == true )
					{
						recvData.Rating_Grade = (int)subObj.GetNumber("rating_grade");
					}	
					#endregion

					RecvGlobalValue.g_lPVPWeeklyAllRanking.Add(recvData);
				}
				subAllRankingItemSet();
				
			}
			else if (jsonObj.ContainsKey("friend_rating"))
			{
				m_FriendRankingLoadLastTime = GlobalUtils.GetNowTime();
				JSONArray jsonArr = jsonObj.GetArray("friend_rating");
				for (int i = 0; i < jsonArr.Length; ++i)
				{
					JSONObject subObj = jsonArr[i].Obj;			// x_y 배열

					long iSeq = (long)subObj.GetNumber("account_seq");
					System.DateTime UpdateTime = System.DateTime.Parse(subObj.GetString("pk_update_date"));
					int rating = (int)subObj.GetNumber("rating");
					int iRatingGrade = (int)subObj.GetNumber("rating_grade");

					// Accounts not in the friend dictionary are ignored. Matching friends are
					// updated in place, and subFriendRankingItemSet reads them from there.
					if (RecvGlobalValue.g_listGameFriendRecvFriends.ContainsKey(iSeq))
					{
						RecvGlobalValue.g_listGameFriendRecvFriends[iSeq].PVP_Time = UpdateTime;
						RecvGlobalValue.g_listGameFriendRecvFriends[iSeq].rating = rating;
						RecvGlobalValue.g_listGameFriendRecvFriends[iSeq].Rating_Grade = iRatingGrade;
					}
				}
				subFriendRankingItemSet();
			}
			else
			{
                if ((int)userInfoLoadNextTabNo == 0)
					subAllRankingItemSet();
				else
					subFriendRankingItemSet();
			}
			#endregion

			// After any parsed reply, a TCP rank request is also sent.
			TcpPacketSend.kInst.Send_CLIENT_GET_PVPRANK_REQ();
		}
        else
        {
            if ((int)userInfoLoadNextTabNo == 0)
                subAllRankingItemSet();
            else
                subFriendRankingItemSet();
        }
	}

	/// <summary>
	/// Combines every cached friend with a record built for the player from cached stats, sorts
	/// them by score and rebuilds the friend list. The player's row takes part in the sort like any
	/// friend.
	/// </summary>
	private void subFriendRankingItemSet()
	{
		#region 친구 랭킹 정보를 리스트에 담음
		List<RecvFriendData> recvData = new List<RecvFriendData>();

		foreach (KeyValuePair<long, RecvFriendData> kRecvData in RecvGlobalValue.g_listGameFriendRecvFriends)
		{
			recvData.Add(kRecvData.Value);
		}

		RecvFriendData MyData = new RecvFriendData();
		MyData.userid = RecvGlobalValue.g_iUserID;
		MyData.nickname = RecvGlobalValue.g_strUserNickName;
		// The player's display name and profile image come from the locally stored profile data.
		MyData.KakaoNickName = RecvGlobalValue.g_kKakaoLocalData.nickName;
		MyData.imgURL = RecvGlobalValue.g_kKakaoLocalData.profileImageUrl;
		MyData.friendDB = RecvGlobalValue.g_iUserDBID;
		MyData.friendtype = 0;
		MyData.rating = RecvGlobalValue.g_PVPInfo[1];
		MyData.ranking = RecvGlobalValue.g_PVPInfo[0];
		MyData.Rating_Grade = RecvGlobalValue.g_iPVPRating_Grade;
		MyData.Level = GameUtil.GetLevel(GameFramework.Instance.PlayerKey.TableID);
		CharKey charKey = GameFramework.Instance.FindSupplyCharList( RecvGlobalValue.g_iMainNpc );
		if (charKey != null)
			MyData.delegateNpcTableID = charKey.TableID;

		// Same id-to-index derivation as in PlayerRankingSet.
		MyData.selectChar = (int)(( GameFramework.Instance.PlayerKey.TableID - 900000000 ) * 0.000001);
		recvData.Add(MyData);

		recvData.Sort(CompareByScore);

		// DestroyImmediate is needed here. A deferred Destroy would leave childCount unchanged and
		// the loop would never end.
		while (RankingList[1].transform.childCount > 0)
			DestroyImmediate(RankingList[1].transform.GetChild(0).gameObject);

		StartCoroutine(RankingListItemSet(recvData, RankingTab.Friend));

		#endregion
	}

	/// <summary>
	/// Sorts the cached all-player list by rank and rebuilds its items. While the PVP tutorial has
	/// not started, it also moves both bottom anchors to the UI_1 layer and creates the guide under
	/// the bottom-right anchor.
	/// </summary>
	private void subAllRankingItemSet()
	{
		RecvGlobalValue.g_lPVPWeeklyAllRanking.Sort(CompareByRanking);

		while (RankingList[0].transform.childCount > 0)
			DestroyImmediate(RankingList[0].transform.GetChild(0).gameObject);

		StartCoroutine(RankingListItemSet(RecvGlobalValue.g_lPVPWeeklyAllRanking, RankingTab.All));

		isTutorial = !LocalDataUtil.TutorialStart(TutorialType.PVP);

		if (isTutorial)
        {
            #region GameObject.Find


            GameObject.Find("AnchorBottomRight").layer = LayerMask.NameToLayer("UI_1");
            GameObject.Find("AnchorBottomLeft").layer = LayerMask.NameToLayer("UI_1");

            #endregion

			tutorialList = new List<TutorialProgress>();
            
            GameObject obj = (GameObject)GameObject.Instantiate(m_guide);
            obj.transform.parent = GameObject.Find("AnchorBottomRight").transform;
            obj.transform.localScale = Vector3.one;
            tutorial_guide = obj.GetComponent<GameResultGuide>();
            SetTutorial();
        }
	}

	/// <summary>
	/// Adds one item per frame and stops if the list object has been destroyed, for example by
	/// CloseByFrameWork. Items stack downward by cell height: with cellHeight 100, item 3 sits at y
	/// = -300. The all tab shows server ranks and the friend tab shows list positions.
	/// </summary>
	private IEnumerator RankingListItemSet(List<RecvFriendData> data, RankingTab type)
	{
		for (int i = 0; i < data.Count; i++)
		{
			if (RankingList[(int)type] == null)
				yield break;

			GameObject item = (GameObject)GameObject.Instantiate(ListItem);

			item.transform.parent = RankingList[(int)type].transform;
			Vector3 position = Vector3.zero;
			position.y = scrollViewSet[(int)type].grid.cellHeight * i * -1;
			item.transform.localPosition = position;
			item.transform.localScale = Vector3.one;

			item.GetComponent<FriendItem>().data = data[i];

			int ranking = 0;

			if ( (int)type == 0 )
			{
				ranking = data[i].ranking;
			}
			else if (type == RankingTab.Friend)
			{
				ranking = i + 1;
			}

			item.GetComponent<FriendItem>().PVPranking = ranking;
			item.GetComponent<FriendItem>().SetItem( SelectScene.PVP );

			// When the friend list reaches the player's own row, the header shows that position,
			// for example 2 for the second row.
			if (type == RankingTab.Friend && data[i].userid == RecvGlobalValue.g_iUserID && type == RankingTab.Friend)
			{
				// 친구 랭킹에서는 목록 속 자신의 순위로 갱신
				PlayerRankingSet(i + 1);
			}

			// Refreshing after the first item makes the list visible before the rest arrive.
			if (RankingList[(int)type].transform.childCount == 1)
				ScrollViewRefresh(type);


			yield return null;
		}

		// The all-player tab puts back the server rank after the items are built.
		if ((int)type == 0)
		{
			// 전체 랭킹에서는 받아온 자신의 순위로 갱신
			PlayerRankingSet(RecvGlobalValue.g_PVPInfo[0]);
		}
		ScrollViewRefresh(type);

		// Each item is told to check its clipping, and only items still active afterwards load
		// their image.
		for ( int i = 0; i < RankingList[(int)type].transform.childCount; i++ )
		{
			Transform friendItem = RankingList[(int)type].transform.GetChild( i );
			friendItem.SendMessage( "ActiveByClipping", SendMessageOptions.DontRequireReceiver );
			if(friendItem.gameObject.activeInHierarchy )
				friendItem.SendMessage("SetImage");
		}
	}
	#endregion

    #region 랭킹 초시계 함수
    /// <summary>
    /// Counts down to the next Monday at 00:00 on the GlobalUtils clock. At least one day is always
    /// added first, so on a Monday it targets the following week. For example, Wednesday 15:30:20
    /// moves to Monday 15:30:20 and then Monday 00:00:00, a countdown of 4 d 8 h 29 m 40 s.
    /// </summary>
    private IEnumerator PVPRankingResetTimer()
    {
        if (m_bIsResetTimer)
            yield break;

        m_bIsResetTimer = true;

        //다음 적용일.
        System.DateTime nextResetTime = GlobalUtils.GetNowTime();
        System.DateTime nowTime = GlobalUtils.GetNowTime();

        //다음 월요일이 될 때 까지 하루씩 더함.
        do
        {
            nextResetTime = nextResetTime.AddDays(1);
        }
        while (nextResetTime.DayOfWeek != System.DayOfWeek.Monday);

        //같은날 임으로 현재의 초,분, 시 만큼 뺀다.
        nextResetTime = nextResetTime.AddHours(-nowTime.Hour);
        nextResetTime = nextResetTime.AddMinutes(-nowTime.Minute);
        nextResetTime = nextResetTime.AddSeconds(-nowTime.Second);

        //타이머 시간 계산.
        System.TimeSpan Timer = nextResetTime - nowTime;

        string format = StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_RESETTIMER);

        //카운터
        while (Timer > System.TimeSpan.Zero)
        {
            // Recomputed from the clock on every pass, so slow frames do not make the label drift.
            Timer = nextResetTime - GlobalUtils.GetNowTime();

            string message = string.Format(format, Timer.Days, Timer.Hours, Timer.Minutes, Timer.Seconds);

            GameUtil.SetLabelText(RankingResetTimer, message);

            yield return new WaitForSeconds(1.0f);
        }
		    
		// 0시간일 때
        GameUtil.SetLabelText(RankingResetTimer, StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_RESETMESSAGE));
    }
    #endregion

	#region 스크롤 리플레쉬 함수
	/// <summary>
	/// The grid repositions first, so the scroll view resets against the new item layout before the
	/// panel is refreshed.
	/// </summary>
	private void ScrollViewRefresh(RankingTab RankingType)
	{
		scrollViewSet[(int)RankingType].grid.Reposition();
		scrollViewSet[(int)RankingType].view.ResetPosition();
		scrollViewSet[(int)RankingType].panel.Refresh();
	}
	#endregion

	
	/// <summary>
	/// Opens the reward popup with the whole PVP reward table.
	/// </summary>
	void OnButtonRewardInfo()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		List<RankRewardInfo> sendList = GameFramework.Instance._PVPRewardTable.GetRewardList();

		GameObject obj = (GameObject)GameObject.Instantiate(RewardList);
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<PVPRewardList>().RewardSet(true,sendList, RankRewardIndex.PVP);
	}

	/// <summary>
	/// Shows only the reward row for the index in g_PVPInfo[7]. When the table has no such row, a
	/// null list is passed instead.
	/// </summary>
	void OnButtonMyReward()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		List<RankRewardInfo> sendList = new List<RankRewardInfo>();
		RankRewardInfo sendData = null;

		if (GameFramework.Instance._PVPRewardTable.GetData(RecvGlobalValue.g_PVPInfo[7], out sendData))
			sendList.Add(sendData);
		else
			sendList = null;

		GameObject obj = (GameObject)GameObject.Instantiate(RewardList);
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<PVPRewardList>().RewardSet(false,sendList, RankRewardIndex.PVP);
	}

	/// <summary>
	/// 그레이드 그래프 보러가기 버튼.
	/// </summary>
	void OnButtonGradeGraph()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		GameObject obj = (GameObject)GameObject.Instantiate(m_ObjGradeGraph);
		GameFramework.Instance.Panel_add(obj);

        SetLabelStringGradeGraph(obj);

		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		obj.transform.Find("Button_GradeGraphClose").GetComponent<UIButtonMessage>().target = gameObject;
		obj.transform.Find("Button_GradeGraphClose").GetComponent<UIButtonMessage>().functionName = "OnButtonGradeGraphClose";
	}

	//그레이드 그래프 팝업 닫기 버튼.
	void OnButtonGradeGraphClose()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}

	/// <summary>
	/// Fades Group_Loading by 0.2 per frame in the requested direction, starting from its current
	/// alpha so a fade can reverse midway. A call in the opposite direction flips loadingFlag,
	/// which ends the older loop.
	/// </summary>
	private IEnumerator ShowLoading(bool isShow) {
		loadingFlag = isShow;
        if (Group_Loading == null)
            yield break;
		float m_alpha;
        if (isShow) {
			m_alpha = Group_Loading.alpha;
            while (m_alpha <= 1.0f && loadingFlag) {
            	m_alpha += 0.2f;
            	Group_Loading.alpha = m_alpha;
            	Debug.Log("show");
            	yield return new WaitForEndOfFrame();
            }
        } else {
			m_alpha = Group_Loading.alpha;
            while (m_alpha >= 0.0f && !loadingFlag) {
            	m_alpha -= 0.2f;
            	Group_Loading.alpha = m_alpha;
            	Debug.Log("hide");
            	yield return new WaitForEndOfFrame();
            }
        }
	}
	
	 /// <summary>
    /// 도움말 버튼 (강화 유도해줌)
    /// </summary>
    void OnButtonHelp()
    {
        if (tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
            return;
        }
        
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        string strConfirm = StringManager.GetUIString( eUIString.UISTRING_BUTTON4 );
		string strCancel = StringManager.GetUIString( eUIString.UISTRING_TO_STRONG );
		DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_PVPINFO), strConfirm, strCancel, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
    }

    /// <summary>
    /// 라이프 버튼 (상점으로 이동)
    /// </summary>
    private void OnClickSpecialPointAdd()
    {
		// Ignored during the start sequence. Otherwise it sets PVP as the panel to return to and
		// opens the shop's Etc category.
		if(m_bIsStartButtonClick == true) return;
		
        SceneMain.reservedPanel = PanelType.PVP;
        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop", false, false);
    }

    /// <summary>
    /// Picks four distinct ids from the seven listed. Each pick is removed from the pool, so the
    /// loop ends after exactly four picks. Every entry gets npc_seq counting up from 10000, level
    /// 5, experience from TargetEXP row 5 indexed by the NPC's grade (0 without that row), passive
    /// levels 1, and slot number 1 to 4 in all three target slots.
    /// </summary>
    public static JSONArray GetDummyNpcs()
    {
        JSONArray npcArr = new JSONArray();

        List<int> npcList = new List<int>();

        npcList.Add(81141);
        npcList.Add(81261);
        npcList.Add(81381);
        npcList.Add(81441);
        npcList.Add(81931);
        npcList.Add(81111);
        npcList.Add(81131);

        Dictionary<int,int> MakeNpc = new Dictionary<int,int>();
        
        while(MakeNpc.Count < 4)
        {
            int iSelect = UnityEngine.Random.Range(0,npcList.Count);
            if (!MakeNpc.ContainsKey(npcList[iSelect]))
            {
                MakeNpc.Add(npcList[iSelect],1);
                npcList.Remove(npcList[iSelect]);
            }
        }

        int iStart = 10000;
        int iSlotNo = 1;
        foreach(KeyValuePair<int,int> npc in MakeNpc){
            JSONObject npcObj = new JSONObject();
            npcObj.Add("npc_seq", (double)iStart++);
            npcObj.Add("npc_id", (double)npc.Key);
            npcObj.Add("npc_level", 5.0);

			int tempNo = 0;
            TargetEXP exp;
            // The experience value is indexed by the grade derived from the NPC table id.
            if( GameFramework.Instance._TargetEXPTable.GetData( 5, out exp ) == true ) {
				tempNo = ( int )exp.Exps[ NPCUtil.GetGradeFromTableID( npc.Key ) ];
			}            
			npcObj.Add("npc_exp", tempNo );

            npcObj.Add("target_class", 8.0);
            npcObj.Add("skill_level", 1);
            JSONArray passive = new JSONArray();
            for( int count = 0; count < 4; count++ )
            {
                JSONObject skillTemp = new JSONObject();
                skillTemp.Add( "psvskilllevel_" + (count+1), 1 );
                passive.Add( skillTemp );
            }
            npcObj.Add("psvskilllevel",passive);
            npcObj.Add("max_level", 30);
            npcObj.Add("enchant", 0);
            npcObj.Add("npc_lock", 0);
            npcObj.Add("transcend", 0.0);

            npcObj.Add("target_slot1", iSlotNo);
            npcObj.Add("target_slot2", iSlotNo);
            npcObj.Add("target_slot3", iSlotNo);
            ++iSlotNo;
            npcArr.Add(npcObj);
        }
		Debug.Log("\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tSet PVP Dummy");
        return npcArr;
    }
	#region 파티 정보, 영웅 정보 버튼 누르는 함수
	
	/// <summary>
	/// 파티 정보 버튼 눌렀을 시 발생
	/// </summary>
	public void OnButtonPartyStatus() {
		if(m_bIsStartButtonClick == true) return;
		TopMenuPanel.instance.ShowHatchet (false);
		if (SceneMain.instance != null) {
			isBtnClick = true;
			GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
			SceneMain.OpenPanel(PanelType.PartyStatus);
		}

		if (DungeonMapPanel.instance != null) {
			isBtnClick = true;
			GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
			DungeonMapPanel.instance.GotoPartyStatus();
		}

		PartyStatusPanel.panelCloseNextFunc = ActiveShow;
		SetPartyList();
    }
	
	/// <summary>
	/// 영웅 정보 버튼 눌렀을 시 발생
	/// </summary>
    public void OnButtonHeroStatus()
    {
		if(m_bIsStartButtonClick == true) return;
		TopMenuPanel.instance.ShowHatchet (false);
        if (SceneMain.instance != null)
        {
			isBtnClick = true;
			GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            SceneMain.OpenPanel(PanelType.HeroStatus);
        }
        else
        {
			isBtnClick = true;
			GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            DungeonMapPanel.instance.GotoHeroStatus();
        }
        HeroStatusPanel.panelCloseNextFunc = ActiveShow;
		SetPartyList();
    }

	/// <summary>
	/// 파티 정보 및 영웅 정보 닫았을 때
	/// </summary>
    public void ActiveShow()
    {
        SceneMain.OpenPanel(PanelType.PVP);
		SetPartyList();
    }
	
	/// <summary>
	/// 파티 명단 설정
	/// </summary>
	private void SetPartyList() {
		if (m_transPartyListGrid != null) {
			while (m_transPartyListGrid.childCount > 0) {
				// Immediate destruction lets the loop see childCount fall.
				DestroyImmediate(m_transPartyListGrid.GetChild(0).gameObject);
			}

			// The player card is created here; the loop below skips the player key, which is
			// also in npcList.
			CreateCardInPartyList(GameFramework.Instance.PlayerKey);

			List<CharKey> npcList = new List<CharKey>();		// 표시할 NPC 들의 리스트
			// 나 자신을 추가
			npcList.Add(GameFramework.Instance.PlayerKey);
			// npc 캐릭터들 추가
			foreach (CharKey key in GameFramework.Instance.supplyCharList) {
				if (!GameUtil.IsPartyEquipGroup(key.genericID)) continue;
				NPCData npcData;
				if (!GameFramework.Instance._NPCTable.GetDataFromTableID(key.TableID, out npcData)) continue;
				npcList.Add(key);
			}
			// 슬롯 번호로 소팅
			npcList.Sort(GameUtil.SortNpcSlotNo);

			// 가공된 npck 리스트에서 그대로 모든 NPC 표시
			bool firstCharKeySet = false;		// 뜨면 계속 뜨니까 한번만. PlayerMan 이 대표 operate control target 이 되므로 자식 좌표의 영향도 커지므로 이렇게 리셋해준다.
			for (int i = 0; i < npcList.Count; i++) {
                if (!GameUtil.IsPartyEquipGroup(npcList[i].genericID)) continue;
				if (npcList[i] == GameFramework.Instance.PlayerKey) continue;
				CreateCardInPartyList(npcList[i]);

				if (firstCharKeySet == false) {
					m_transPartyList.GetComponent<UIScrollView>().ResetPosition();
					firstCharKeySet = true;
				}
			}

			m_transPartyListGrid.GetComponent<UIGrid>().Reposition();
		}
	}

	/// <summary>
	/// The card matches the grid's layer and scale NpcCardScale. An NPCCard component is added if
	/// the prefab lacks one, and the key must be assigned before UpdateUI reads it.
	/// </summary>
	private void CreateCardInPartyList(CharKey charkey) {


		GameObject go = (GameObject)GameObject.Instantiate(m_NpcCardPrefab.gameObject);
		GlobalUtils.SetLayer(go, m_transPartyListGrid.gameObject.layer);

		Transform t = go.transform;
		t.parent = m_transPartyListGrid;
		t.localScale = new Vector3(NpcCardScale, NpcCardScale, NpcCardScale);
		t.localPosition = Vector3.zero;

		NPCCard npcCard = t.GetComponent<NPCCard>();
		if (npcCard == null)
		{
			npcCard = t.gameObject.AddComponent<NPCCard>();
		}
		npcCard.charKey = charkey;
		npcCard.UpdateUI();
	}

	#endregion
	#region TCP 랭킹 수신

	/// <summary>
	/// Stores the rank in slot 0 and refreshes the stat labels. The header rank changes only on the
	/// all-player tab, because the friend tab shows the list position instead.
	/// </summary>
	public void GetTcpRankNextFunc( int iRank, int iRankPer ) {
		RecvGlobalValue.g_PVPInfo[0] = iRank;

		PlayerInfoSet();

		// 현재 보는 자신의 순위를 소식 받으면 바로 갱신해줌
		if( userInfoLoadNextTabNo == RankingTab.All ) {
			PlayerRankingSet( iRank );
		}
	}

    #endregion

	# region 배경 세팅 이하 노가다 함수

	/// <summary>
	/// Adjusts the PVP background and the loading background with
	/// GlobalUtils.SetSpriteHeightFromDefaultScreenGap.
	/// </summary>
	void SetSpriteSize()
	{
		//PVP배경.
		UISprite Background = GameUtil.FindChildRecursiveType<UISprite>(transform, "Background");
		GlobalUtils.SetSpriteHeightFromDefaultScreenGap(Background);

		//로딩페이지 배경.
		UISprite LoadingSprite = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Loading/Sprite");
		GlobalUtils.SetSpriteHeightFromDefaultScreenGap(LoadingSprite);
	}

	/// <summary>
	/// Sets localized texts for the loading label, grade graph button, reset label and party info
	/// labels. Each path must exist under this panel.
	/// </summary>
	void SetLabelString()
    {
       UILabel LoadingLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Loading/Label");
       GameUtil.SetLabelText(LoadingLabel, StringManager.GetUIString(eUIString.UISTRING_DATA_LOADING));

       UILabel LabelGradeGraph = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MyInfo/Button_GradeGraph/Label");
       GameUtil.SetLabelText(LabelGradeGraph, StringManager.GetUIString(eUIString.UISTRING_GRADE_GRAPH));

       UILabel LabelReset = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MyInfo/Group_Title/Label_Reset");
       GameUtil.SetLabelText(LabelReset, StringManager.GetUIString(eUIString.UISTRING_PVP_RANKING_RESET));

       UILabel LabelHeroStat = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MyInfo/Group_PartyInfo/Label_InfoParty");
       GameUtil.SetLabelText(LabelHeroStat, StringManager.GetUIString(eUIString.UISTRING_WAVE_RECORDINFO_PARTYTITLE));

       UILabel LabelHeroStatus = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MyInfo/Group_PartyInfo/Button_HeroStatus/Label_HeroStatus");
       GameUtil.SetLabelText(LabelHeroStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE3));

        UILabel LabelPartyStatus = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MyInfo/Group_PartyInfo/Button_PartyStatus/Label_PartyStatus");
       GameUtil.SetLabelText(LabelPartyStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE4));
    }

	/// <summary>
	/// 그라프 보여주는 팝업.
	/// </summary>
	/// <param name="obj"></param>
	void SetLabelStringGradeGraph(GameObject obj)
    {
        UILabel LabelTitle = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Label_Title");
        GameUtil.SetLabelText(LabelTitle, StringManager.GetUIString(eUIString.UISTRING_GRADE_GRAPH));

		//브론즈
        UILabel LabelBronze = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Bronze/Label_Grade");
        GameUtil.SetLabelText(LabelBronze, StringManager.GetUIString(eUIString.UISTRING_BRONZE));

		//실버
        UILabel LabelSilver = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Silver/Label_Grade");
        GameUtil.SetLabelText(LabelSilver, StringManager.GetUIString(eUIString.UISTRING_SILVER));

		//골드
        UILabel LabelGold = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Gold/Label_Grade");
        GameUtil.SetLabelText(LabelGold, StringManager.GetUIString(eUIString.UISTRING_GOLD));

		//마스터, 퍼센트
        UILabel LabelMaster = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Master/Label_Grade");
        GameUtil.SetLabelText(LabelMaster, StringManager.GetUIString(eUIString.UISTRING_MASTER));

        UILabel LabelMasterPer = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Master/Label_Percent");
        GameUtil.SetLabelText(LabelMasterPer, StringManager.GetUIString(eUIString.UISTRING_GRADE_MASTER_RANK));

		//챔피언, 퍼센트
        UILabel LabelChanp = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Champion/Label_Grade");
        GameUtil.SetLabelText(LabelChanp, StringManager.GetUIString(eUIString.UISTRING_CHAMPION));

        UILabel LabelChanpPer = GameUtil.FindChildRecursiveType<UILabel>(obj.transform, "Group_Champion/Label_Percent");
        GameUtil.SetLabelText(LabelChanpPer, StringManager.GetUIString(eUIString.UISTRING_GRADE_CHAMPION_RANK));
    }
	#endregion
}
