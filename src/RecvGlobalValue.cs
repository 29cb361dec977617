/*
 * Holds the client's account, inventory, social, guild, PVP, dungeon and option state as static
 * fields shared across scenes, and parses server responses into them. Login runs through
 * SetRecvLoginData, which fills identity and timers and hands the "user" object to
 * SetRecvUserData. List setters such as SetRecvCharData, SetRecvItemData and SetRecvNpcData clear
 * their list or dictionary and refill it from JSON, while the dungeon and collection setters split
 * comma- and pipe-delimited strings. UnitUpdateFromRecvData later pushes the selected class, items
 * and NPCs into GameFramework, and the GenerateAIPlayerFromRecvData overloads build opponent data
 * from the same record types. ClearAllRecvData resets much of this state, along with some statics
 * of other classes, before another account's data is loaded.
 */
using UnityEngine;
using CalnoLia;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Globalization;
using System.Text;

public static class RecvGlobalValue
{
    /// <summary>
    /// When true, SetRecvLoginData stores the server's channel_user_id in g_strGuestUserID and
    /// saves it to PlayerPrefs; when false, it deletes that PlayerPrefs key and sets
    /// g_strGuestUserID to null.
    /// </summary>
    public static bool g_bGuestLogin = false;
    public static string g_strGuestUserID = null;

    /// <summary>
    /// ClearAllRecvData sets this and g_bIsTutorial back to false.
    /// </summary>
    public static bool g_bPacketLoad = false;

    public static bool g_bIsTutorial = false;
    public static TutorialType g_TutorialType = TutorialType.None;
    public static bool g_bIsSceneOut = false;
    public static bool g_bGuildWarStartSoon = false;

    /// <summary>
    /// One instance serves the whole run: SetRecvUserData overwrites its fields in place instead of
    /// replacing it, so references taken earlier keep seeing the latest values.
    /// </summary>
    public static RecvUserData g_kRecvUserData = new RecvUserData();
    /// <summary>
    /// SetRecvCharData fills this list, and GetRecvClassData and GetExistClassInCharList search it
    /// linearly by iClassID, so when two entries share a class ID the first one in list order is
    /// returned.
    /// </summary>
    public static List<RecvCharData> g_listRecvChar = new List<RecvCharData>();

    //게임에서 쓰일 자료로 변경했다면 LoginScene클래스의 ClassCharacterHolder.SetData(걷어로 받은 데이터)을 확인하자
   
    #region mission, send start

    public static Dictionary<int, MissionDataLocal> g_dicMissionInputData = new Dictionary<int, MissionDataLocal>();

    #endregion mission, send end


    #region LeaderBoard

    //전세계 상.중.하 3개 랭킹
    public static List<RecvWaveRankData> g_listRecvWaveGlobalRanking = new List<RecvWaveRankData>();

    //친구 중 랭킹
    public static List<RecvWaveRankData> g_listRecvWaveFriendRanking = new List<RecvWaveRankData>();

    //내 랭킹
    public static RecvWaveRankData g_kRecvWaveMyRankingData = null;
    #endregion LeaderBoard

    #region NPC, Item Data

    /// <summary>
    /// Keyed by item_seq, the same value stored in each item's iSeq, so GetRecvItemData and
    /// DeleteRecvItemData can match on either. The Old dictionaries stay null unless assigned
    /// elsewhere; ClearAllRecvData sets them back to null, and the delete methods only touch them
    /// when they are not null.
    /// </summary>
    public static Dictionary<long, RecvItemData> g_listRecvItems = new Dictionary<long, RecvItemData>();
	public static Dictionary<long, RecvItemData> g_listOldRecvItems = null;
    public static Dictionary<long, RecvNpcData> g_listRecvNpcs = new Dictionary<long, RecvNpcData>();
	public static Dictionary<long, RecvNpcData> g_listOldRecvNpcs = null;

    /// <summary>
    /// SetRecvTreasureData applies only the first non-null object of the server array to this box;
    /// ClearAllRecvData sets its needLoad flag so it is requested again after the next login.
    /// </summary>
    public static RecvTreasureBoxData g_RecvTreasureBox = new RecvTreasureBoxData();

	/// <summary>
	/// Read from the user object's delegate_npc during login, and left unchanged when the login
	/// response has no "user" object.
	/// </summary>
	public static long g_iMainNpc = 0;

    #endregion NPC, Item Data

    #region Profile

    public static RecvProfileInfo   g_RecvProfileInfo = new RecvProfileInfo();
    public static MGGooglePlusProfile g_GooglePlusProfile = new MGGooglePlusProfile();
    public static MGAppleGameCenterProfile g_AppleGameCenterProfile = new MGAppleGameCenterProfile();
    public static MGFaceBookProfile g_kFaceBookProfile = new MGFaceBookProfile();

    public static RecvKakaoLocalUser g_kKakaoLocalData = new RecvKakaoLocalUser();

    #endregion Profile

    #region Stage_Mission

    /// <summary>
    /// Keyed by stagemissionid; when the server sends the same ID twice,
    /// SetRecvStageMissionRewardDataFromJson logs an error and keeps the first record.
    /// </summary>
    public static Dictionary<int, RecvStageMissionRewardData> g_dicRecvStageMissionRewardCount = new Dictionary<int, RecvStageMissionRewardData>();

    #endregion

    #region FriendData

    //--// 친구 //-----------------------------------------------
	public static Dictionary<long, RecvFriendData> g_listKakaoFriendRecvFriends = new Dictionary<long, RecvFriendData>();
	public static Dictionary<long, RecvFriendData> g_listGameFriendRecvFriends = new Dictionary<long, RecvFriendData>();
	
	//추천 친구 리스트
	public static Dictionary<long, RecvFriendData> g_listRecvRecommendFriends = new Dictionary<long, RecvFriendData>();
	
	//신청한 친구 리스트
	public static Dictionary<long, RecvFriendData> g_listRecvAgreeWaitFriends = new Dictionary<long, RecvFriendData>();
	
	//친구에게 받은 기간적 아이템 리스트
    public static Dictionary<long, RecvPeriodItemData> g_listRecvPeriodItems = new Dictionary<long, RecvPeriodItemData>();
	
	//초대한 친구 리스트
	public static Dictionary<string, DateTime> g_tRecvInvitedFriends = new Dictionary<string, DateTime>();

    /// <summary>
    /// Keyed by the caller's index. The JSON overload of GenerateAIPlayerFromRecvData inserts with
    /// Add, which throws ArgumentException when the key is already present, so the index has to be
    /// removed first with RemoveAIPlayer or ClearAIPlayer; the other overload leaves an existing
    /// entry in place.
    /// </summary>
    public static Dictionary<long, AIPlayerData> g_listRecvAIPlayer = new Dictionary<long, AIPlayerData>();

    #endregion FriendData

    #region collection Data

    /// <summary>
    /// NPC 도감 정보
    /// </summary>
    public static Dictionary<int, RecvCollectionNpcData> g_dicRecvCollectionNPCList = new Dictionary<int, RecvCollectionNpcData>();

    /// <summary>
    ///  아이템 도감 정보
    /// </summary>
    public static Dictionary<int, RecvCollectionItemSetData> g_dicRecvCollectionItemList = new Dictionary<int, RecvCollectionItemSetData>();

    /// <summary>
    /// 도감 리프레시 여부
    /// </summary>
    public static bool g_bNeedCollectionDataLoad = true;
    //--// 친구 //-----------------------------------------------
	
	public static bool g_bKakaoFriendLoad = false;
	/// <summary>
	/// ClearAllRecvData resets these load flags and the invite count to their defaults for the next
	/// account.
	/// </summary>
	public static bool g_bGameFriendLoad = false;
	public static bool g_bRecommendFriendLoad = false;
	
	public static int  g_iKakaoInviteCount = 0;

	#endregion collection Data


    #region guild data

    /// <summary>
    /// Assigned only when the login user object carries a non-empty guild_delete_date, so otherwise
    /// it keeps its last value; ClearAllRecvData does not reset it.
    /// </summary>
    public static DateTime g_GuildDeleteDate; 

	/// <summary>
	/// ClearAllRecvData replaces this and g_fUserGuildData with new instances instead of clearing
	/// them, so code that still holds the old references keeps the previous account's values.
	/// </summary>
	public static RecvGuildMemberData   g_lMyGuildMemberData        = new RecvGuildMemberData();       //나의 길드 멤버 데이터

	public static List<RecvGuildMemberData> g_lMyGuildMemberDataList = new List<RecvGuildMemberData>();  //나의 길드 멤버 데이터들
	public static List<RecvGuildMemberData> g_lMyGuildWaitMemberDataList = new List<RecvGuildMemberData>();  //나의 길드 멤버 데이터들
	public static List<RecvGuildMemberData> g_lVisitGuildMemberDataList = new List<RecvGuildMemberData>();  //현재 방문한 길드 멤버 데이터들
	
	public static RecvGuildData g_fUserGuildData = new RecvGuildData();     //나의 길드 데이터
	public static RecvGuildData g_fVisitGuildData = new RecvGuildData();     //현재 방문한 길드 데이터
	
	public static List<RecvGuildData>   g_lGuildDataList    = new List<RecvGuildData>();    //길드 리스트
	public static List<RecvGuildData>   g_lGuildRankList    = new List<RecvGuildData>(); //길드 순위 리스트
	public static List<RecvGuildData>   g_lGuildRecommendList    = new List<RecvGuildData>();    //추천 길드 리스트

    #endregion guild data

    public static bool g_bPVPUserInfo = false;              //PVP 정보를 받았는지

    /// <summary>
    /// g_Review is initialised with the other static fields before any static method of the class
    /// runs, so it already exists here. InitData runs before AddLoginCnt, so the login is counted
    /// on the data as InitData leaves it.
    /// </summary>
    public static void SetReviewData()
    {
        g_Review.InitData();
        g_Review.AddLoginCnt();
    }

    /// <summary>
    /// Indexed by PVPInfo values cast to int. Login writes the Life entry through the indexer,
    /// which adds the entry the first time and overwrites it after that.
    /// </summary>
    public static Dictionary<int, int> g_PVPInfo = new Dictionary<int, int>();      // 남은 라이프, 승, 패
    public static DateTime g_tPVPLifeRegenTime = new DateTime();
    public static int g_iPVPPlayBeforeRating = 0;           //플레이전 내 PVP 레이팅
    public static int g_iPVPRating = 0;                     //플레이후 서버에서 받은 PVP 레이팅
    public static int g_iPVPRating_Grade = 0;               // 기사 계급
    public static int g_iWinningCount = 0;                 // 연승
    public static List<RecvFriendData>  g_lPVPWeeklyAllRanking = new List<RecvFriendData>();      //주간 전체 랭킹

    public static bool g_bIsVictory = false;     // PVP 승리했는지
    public static int g_iIsGuildVictory = 0;     // PVP 승리했는지

    public static long  g_lPVPUserKey;                        //친구 PVP를 하려는 유저 키
    
    public static Dictionary<int, int>  g_dicMissionProgress        = new Dictionary<int, int>();  //MonsterKill / BuyNpc
    public static RecvFriendData        g_fDungeonFriendData        = null;                         //던전 친구 데이터

    #region scoket data

    public static RecvSpcealDungeon g_RecvSpcealDungeon = new RecvSpcealDungeon();

    /// <summary>
    /// SetRecvLoginData writes these from account_seq, game_connect_no and session_seq.
    /// Send_CLIENT_INFO_UPDATE_REQ casts g_iUserDBID to short, so only values from -32768 to 32767
    /// are sent unchanged.
    /// </summary>
    public static long g_iUserID = 0;
    public static int  g_iUserDBID = 0;
    public static long g_iSessionID = 0;

	public static string g_strUserNickName;

    /// <summary>
    /// Both login times come from DateTime.Parse with the current culture and fall back to
    /// DateTime.Now when the server sends an empty or missing string.
    /// </summary>
    public static DateTime g_tUserLoginTime;          //로그인한 시간
    public static DateTime g_tUserLastLoginTime;      //전 로그인 시간
    public static DateTime g_tGuildServerTime;        //길드 전쟁 시간


    /// <summary>
    /// 앱 시작 후 로그인까지 걸린시간
    /// </summary>
    public static double g_dAppStartToLoginTotalMillies = 0;
    public static double g_dAppStartToGuildWarTotalMillies = 0;

	public static int g_iDailyInviteCount = 0; 			//일일 초대 및 수락 횟수
    public static int g_iLastGetStarGatheringRewardIndex = 0;
    public static int g_iVipPoint = 0;
    public static int g_iVipGrade = 0;
    public static int g_iVipReviveCount = -1; //런타임 중에 서버에서 받은 값, 본 값이 -1이면 서버에서 유저 정보와 같이 보내지 않은 것으로 판단

    public static int   g_send_pester_cnt = 0;  
    public static int   g_pester_cnt      = 0; 
    public static int   g_pester_on      = 0;    
    public static int   g_attend_flag      = 0;    
    public static int   g_attend_cnt      = 0;     
    /// <summary>
    /// SetRecvLoginData assigns these only when the matching key is present, so the -1 defaults
    /// survive a login response that lacks them; ClearAllRecvData leaves them as they are.
    /// </summary>
    public static int   g_newAttend_cnt   = -1;     
    public static int   g_guild_attend_cnt   = -1;     
    public static long  g_tutorial_flag   = 0;
    public static long  g_order_flag      = 0; 
    public static long  g_babyUser_flag   = -1;
    public static int g_iReview_On = 0;
    public static int g_iReview_Type = 0;
    public static int g_iReview_Period = 0;
    public static int g_iReview_Flag = 0;
    public static int   g_iRecvLoginResult      = -1;   //서버 응답 결과 로그인 or 회원 가입 or 탈퇴
    public static int g_iGameRoomID = -1;
    public static int g_iWarGameRoomID = -1;
    public static int g_iWarGameGetTotalScore = 0;
    public static int   g_iRecvCharCount        = 0;                    //캐릭터 수
    /// <summary>
    /// A value of -1 means no class is selected, and GetSelectClassData returns null for any value
    /// at or below 0. Login sets both fields from last_class_no, and ClearAllRecvData sets both
    /// back to -1.
    /// </summary>
    public static int g_iSelectClass = -1;
    public static int g_iLastSelectClass = -1;
    #endregion scoket data

    #region etc
	
    /// <summary>
    /// GetValidPeriodItem checks only for the value 1 of this field.
    /// </summary>
    public static int g_iQuickBattleEnable      = 0;        //퀵대전 1 : 비활성화, 2 : 활성화

	public static Dictionary<uint, ShopSpecialCoinItem> g_mapShopSpecialCoinData = new Dictionary<uint, ShopSpecialCoinItem>();
    /// <summary>
    /// Filled once per run: SetRecvGuildAttendRewardData returns early when this map already has
    /// entries, and ClearAllRecvData does not clear it.
    /// </summary>
    public static Dictionary<int, GuildAttendRewardData> g_mapGuildAttendReward = new Dictionary<int, GuildAttendRewardData>();

    #endregion

    #region guild skirmish

    public static long      g_lPlayKey                  = -1;       //플레이 일련번호

    public static DateTime  g_tLastLifeRegenTime        = new DateTime();   //4번째 용병의 라이프가 차는 시간기록(10분 단위)

	public static int       g_iGuildDungeonRemainCount  = 0;            //길드 원정대 남은 횟수

    public static int       g_iGetGold                  = 0;
    public static int       g_iGetExp                   = 0;
    public static int       g_iBuffPrice                = 0;
    public static int       g_SpecialCoinGet            = 0;			// 스테이지 클리어시 얻은 Special 코인

    public static int       g_iEvolutionDungeonUsedGarnet = 0;  //심연의 던전 밸런스 용병 데미지에 따른 골드 보상 추가용

    // 클리어 이벤트
    public static float     g_EventGold = 0;
    public static float     g_EventSpecialCoin = 0;
    public static float     g_EventExp = 0;
    public static float     g_EventGuildExp = 0;
    public static bool      g_DungeonClearEvent = false;

    public static int                                   g_iStartDungeonTableID              = -1;       // 테이블 아이디, 초기화 하지말것
    public static int                                   g_iStageMissionRewardTableID        = -1;       // 미션보상받기

    public static StageData                             g_kStartDungeonTable                = null;     // 캐싱
    public static Dictionary<int, int>                  g_dicStartDungeonThemeAndStage      = new Dictionary<int, int>();
    
    public static CharKey                               g_kStartDungeonPlayerOldCharkey     = null;
    public static List<CharKey>                         g_listStartDungeonPartyOldKey       = new List<CharKey>();

	/// <summary>
	/// Keyed by stage table ID. SetRecvDungeonData rebuilds it, and SetRecvStarGatheringData only
	/// updates entries already present, so the dungeon list must arrive first.
	/// </summary>
	public static Dictionary<long, RecvDungeonData>		g_listRecvDungeons					= new Dictionary<long, RecvDungeonData>();	//던전

    // NPC 툴팁 취소버튼 강제 노출의 목적으로 사용하는 전역 임시변수
    public static int                                   g_iTempArea1NpcGrade              = 0;
    public static int                                   g_iTempArea2NpcGrade              = 0;
    public static int                                   g_iTempArea3NpcGrade              = 0;
    #endregion guild skirmish

    ///UI를 강제로 갱신
    public static bool g_bNeedRefreshInfo = true;
    public static bool g_bNeedRefreshInfo_Cancel = false;

    //////////////////////////////////////////////////////////////////////////
    //패킷 가능여부
    public static bool g_bOpenServer    = true;     
    public static bool g_bEncoding      = false;    
    public static bool g_bEnchant       = false;    
    public static bool g_bPresent       = false;    
    public static bool g_bFriendShip    = false;    
    public static bool g_bGiftPlease    = false;    
    public static bool g_bNPCLevelExpends = false;
    public static bool g_bEvent         = true;
    public static bool g_bFriendEvent   = true;
    public static bool g_bFirstAutoSkill   = false;
    public static bool g_bLanguageHold = false;
    public static int  g_bButtonNextCounter = 5;
    public static bool g_bGuildWarSetFinish = false;
    //옵션
    
    public static int  g_iOptionSkillCutIn       = 1;    
    public static int  g_iOptionOpenOption       = 3;

    public static int  g_iOptionShadow           = 1;    
    
    public static int  g_iOptionFrame           = 0;    

    static int g_iOptionCameraPauseState = 1;

    public static bool bLevelUpState            = false;

    public static int  g_iOptionInviteRecvNoti   = 1;
    public static int  g_iOptionAutoOff          = 0;    
    public static int g_iOptionStageEnd         = 1;
    public static int g_iOptionPushReceiveBlack = 1;    
    public static int g_iOptionGiftSend         = 1;    
    public static int g_iOptionNightPush        = 1;    
    public static int  g_iOptionPlaseSend        = 1;    
    public static int  g_iOptionSwordSend        = 1;    
    public static int  g_iOptionCameraRotate        = 1;
    public static int g_iOptionKakaoMessage = 1;
    public static bool g_bMainSceneShowLevelReward = true;

    public static CheckReviewData g_Review = new CheckReviewData();
    public static int g_SellItemPrice = 0;

    public static bool g_FriendDummy = false;
    public static int g_FriendDummyName = 1;
    public static int g_HUDCount = 0;
    public static int g_selectDungeonTheme = -1;
    public static int g_selectDungeonRewardData = -1;
    public static bool g_DungeonReplay = false;

    public static bool g_loginReady = false;
    public static bool g_VipReady = false;
    public static bool g_ViewTestCode = true;
    /// <summary>
    /// VipLevelUp loads this on first use and reuses it afterwards; ShowVipLevelUpPanel does
    /// nothing while it is still null.
    /// </summary>
    static VipLevelUp m_VipLevelUpPrefab = null;

    /// <summary>
    /// 튜토리얼 스탶 확인.
    /// </summary>
    public static bool g_TutorialStap = false;

    public static string g_ExpireDate = string.Empty;

    public static uint g_iFirstStageForUnLockedNpcSlot = 9;
    public static uint g_iSecondStageForUnLockedNpcSlot = 25;
    public static uint g_iThirdStageForUnLockedNpcSlot = 2001;
    public static int g_iForceTutorialStageForSkillLevelUp = 24;
    public static int g_iForceTutorialStageForNpcEnchant = 29;
    public static int g_iShowStageForPropertyRelation = 60;
    public static int g_iNoviceGuideMaxCount = 0;
    public static int g_iresultNpcTake;
    public static int g_iLevelupCount = 0;
    public static bool g_bSetSessionUpdateTimer = false;
    public static Dictionary<int, bool> g_selectedItems = new Dictionary<int, bool>();

    /// <summary>
    /// Resets per-account data before a new login. Collections are cleared in place behind null
    /// checks rather than reallocated, so references held by other code stay attached to the same,
    /// now empty, objects. It also resets statics of SceneMain, ClientInfo, LoadingCharSelectScene,
    /// GameFramework and CutScene, plus the friend singleton. Not everything is touched: AI
    /// players, collection data, period items, dungeons, g_PVPInfo and the option values keep what
    /// they hold.
    /// </summary>
    public static void ClearAllRecvData()
    {
		SceneMain.ms_bFirst = true;

		// Setting the snapshots to null instead of clearing them makes DeleteRecvItemData and
		// DeleteRecvNpcData skip them until they are assigned again.
		g_listOldRecvItems = null;
		g_listOldRecvNpcs = null;
		
		if (g_listRecvChar != null)
			g_listRecvChar.Clear();

        if (g_listRecvItems != null)
		    g_listRecvItems.Clear();

        if (g_listRecvNpcs != null)
		    g_listRecvNpcs.Clear();

        if (g_lMyGuildMemberDataList != null)
		    g_lMyGuildMemberDataList.Clear();

        if (g_lMyGuildWaitMemberDataList != null)
		    g_lMyGuildWaitMemberDataList.Clear();

        if (g_lVisitGuildMemberDataList != null)
		    g_lVisitGuildMemberDataList.Clear();

		g_lMyGuildMemberData = new RecvGuildMemberData();
		g_fUserGuildData = new RecvGuildData();
		ClientInfo.m_wantGuildRoom = -1;

        if (g_dicMissionProgress != null)
		    g_dicMissionProgress.Clear();

        if (g_dicMissionInputData != null)
            g_dicMissionInputData.Clear();

		g_iRecvCharCount = 0;

		
		g_bKakaoFriendLoad = false;
		g_bGameFriendLoad = false;
		g_bRecommendFriendLoad = false;
		
		g_iKakaoInviteCount = 0;

		g_bPVPUserInfo = false;
        g_bNeedRefreshInfo = true;

        // Marks the treasure box as needing a fresh request; its contents are cleared separately
        // when SetRecvTreasureData applies new data.
        g_RecvTreasureBox.needLoad = true;

        LoadingCharSelectScene.m_bFirstFriend = true;

        KakaoFriends.Instance.clearFriends();

		if (g_listKakaoFriendRecvFriends != null)
			g_listKakaoFriendRecvFriends.Clear();

		if (g_listGameFriendRecvFriends != null)
			g_listGameFriendRecvFriends.Clear();

        if (g_tRecvInvitedFriends != null)
			g_tRecvInvitedFriends.Clear();

		///////////////////////////////////////////////////
        g_iSelectClass          = -1;
        g_iLastSelectClass      = -1;
		g_iStartDungeonTableID	= -1;
        SceneMain.m_iSelectClass = -1;

        g_iVipPoint             = 0;
        g_iVipGrade             = 0;

        g_bPacketLoad           = false;    
        g_bIsTutorial           = false;

        g_iLevelupCount = 0;
        g_iRevivalCash = 0;
        g_bNeedMissionSelect = true;

        // Stage info is cleared only when GameFramework.Instance is not null; otherwise this step
        // is skipped.
        if( GameFramework.Instance != null )
			GameFramework.Instance.StageInfoClear();

        g_dicRecvStageMissionRewardCount.Clear();
        g_RecvSpcealDungeon.Clear();
        CutScene.AllClear();

    }

    /// <summary>
    /// Replaces the whole stage mission reward table only when "stagemission_list" is present and
    /// non-null; otherwise the previous records remain. Each element becomes one record:
    /// {stagemissionid: 5, replaycount: 2, rewardid: 1} gives key 5 with count 2 and rewardIndex 1.
    /// JSON numbers are read as doubles and truncated by the int cast.
    /// </summary>
    public static void SetRecvStageMissionRewardDataFromJson(JSONObject jsonObject)
    {
        if (jsonObject.ContainsKey("stagemission_list"))
        {
            JSONArray kDayArray = jsonObject.GetArray("stagemission_list");
            if (kDayArray != null)
            {
                g_dicRecvStageMissionRewardCount.Clear();
                for (int i = 0; i < kDayArray.Length; i++)
                {
                    JSONObject kTempObject = kDayArray[i].Obj;

                    int iTab = (int)kTempObject.GetNumber("stagemissionid");
                    int iReplayCount = (int)kTempObject.GetNumber("replaycount");
                    int iRewardIndex = (int)kTempObject.GetNumber("rewardid");

                    RecvStageMissionRewardData kStageMissionRewardData = new RecvStageMissionRewardData();
                    kStageMissionRewardData.tableID = iTab;
                    kStageMissionRewardData.count = iReplayCount;
                    kStageMissionRewardData.rewardIndex = iRewardIndex;

                    if (g_dicRecvStageMissionRewardCount.ContainsKey(iTab))
                    {
                        Debug.LogError("same key already exist in g_dicRecvPlayCount : " + kTempObject.ToString());

                    }
                    else
                    {
                        g_dicRecvStageMissionRewardCount.Add(iTab, kStageMissionRewardData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the login response. The "user" object goes to SetRecvUserData first. The method then
    /// reads top-level keys for the account, session, class, nickname and times, and returns to the
    /// user object for guild, life, main NPC, PVP and attendance fields. Many optional keys are
    /// checked with ContainsKey, so their fields keep earlier values when absent. The session timer
    /// starts only after all fields are set, and tables are reloaded last.
    /// </summary>
    public static void SetRecvLoginData(JSONObject jsonObject)
    {
        // The fields read from kUserObject later on (guild_seq and the rest) are skipped when the
        // "user" object is missing.
        JSONObject kUserObject = jsonObject.GetObject("user");
        if(kUserObject != null)
        {
			SetRecvUserData(kUserObject);
        }

        GameFramework.Instance.SDK_Warring("SDK Delete SetRecvLoginData() ServiceManager.kInst.LocalLog() ", true);

        g_iUserID = (long)jsonObject.GetNumber("account_seq");

        // In the guest branch, the chained assignment gives the local user record's userId and
        // g_strGuestUserID the same channel_user_id string. That string is kept in PlayerPrefs
        // under GoldenStringKey.guest_token, so it is still there after a restart.
        if (g_bGuestLogin){
			g_kKakaoLocalData.userId = g_strGuestUserID = jsonObject.GetString("channel_user_id");
			PlayerPrefs.SetString(GoldenStringKey.guest_token, g_strGuestUserID);

            GameFramework.Instance.SDK_Warring( "SetRecvLoginData GUEST", true);
            GameFramework.Instance.SDK_Warring("SDK Delete SetRecvLoginData() ServiceManager.kInst.LocalLog() ", true);
        }
		else{
			PlayerPrefs.DeleteKey(GoldenStringKey.guest_token);
			g_strGuestUserID = null;
		}

        g_iUserDBID = (int)jsonObject.GetNumber("game_connect_no");
        g_iSessionID = (long)jsonObject.GetNumber("session_seq"); 
        // Both the current and the last selected class start as the class number the server sends
        // as last_class_no.
        g_iSelectClass = g_iLastSelectClass = (int)jsonObject.GetNumber("last_class_no");

		g_iKakaoInviteCount = (int)jsonObject.GetNumber("invite_cnt") ;
		// The nickname arrives Base64-encoded and is decoded before it is stored.
		g_strUserNickName = GlobalUtils.Base64Decoding(jsonObject.GetString("nick_name"));
		
		string strDate = jsonObject.GetString("last_login_date");
		if (strDate != null && !strDate.Equals(string.Empty))
		{
			g_tUserLastLoginTime = DateTime.Parse(strDate);
		}
		else
		{
			g_tUserLastLoginTime = DateTime.Now;
		}
		
		string strLoginDate = jsonObject.GetString("login_date");
		if (strLoginDate != null && !strLoginDate.Equals(string.Empty))
		{
			g_tUserLoginTime = DateTime.Parse(strLoginDate);
		}
		else
			g_tUserLoginTime = DateTime.Now;
		
        // Time.realtimeSinceStartup is measured in seconds, so this stores the seconds elapsed
        // since the app started at the moment the login data is applied.
        g_dAppStartToLoginTotalMillies = Convert.ToDouble(Time.realtimeSinceStartup);

        // When the server omits open_profile, the value becomes 1, not the field's initial 3.
        if (jsonObject.ContainsKey("open_profile"))
            g_iOptionOpenOption = (int)jsonObject.GetNumber("open_profile");
        else
            g_iOptionOpenOption = 1;

		if (kUserObject != null)
		{
		g_lMyGuildMemberData.MemberGuildSeq = (long)kUserObject.GetNumber("guild_seq");
		g_lMyGuildMemberData.MemberJoinFlag = (int)kUserObject.GetNumber("guild_join");

		//„신청기간„ (3일) UTC 1970-01-01 00:00:00으로 나타낸다. 2개월 지나면 삭제.
		var guildDeleteDate = kUserObject.GetString("guild_delete_date");
		if (guildDeleteDate != null && !guildDeleteDate.Equals(string.Empty))
		{
			g_GuildDeleteDate = DateTime.Parse(guildDeleteDate);
		}

		string lastLifeDate = kUserObject.GetString("last_life_date");
		if (lastLifeDate != null && !lastLifeDate.Equals(string.Empty))
		{
			g_tLastLifeRegenTime = DateTime.Parse(lastLifeDate);
		}
		
		//최초 진입 주인공
		g_iMainNpc = (long)kUserObject.GetNumber("delegate_npc");
		}
	
        g_iReview_On = (int)jsonObject.GetNumber("review_on");
        g_iReview_Type = (int)jsonObject.GetNumber("review_type");
        g_iReview_Period = (int)jsonObject.GetNumber("review_period");
        g_iReview_Flag = (int)jsonObject.GetNumber("review_flag");

        if (kUserObject != null)
        {
        // Whenever the user object is present, the PVP life regen time is parsed with
        // DateTime.Parse and no empty check, so last_pvp_life_date must hold a parseable date;
        // DateTime.Parse throws on null or unreadable text.
        g_PVPInfo[(int)PVPInfo.Life] = (int)kUserObject.GetNumber("pvp_life");
		g_tPVPLifeRegenTime = DateTime.Parse(kUserObject.GetString("last_pvp_life_date"));
        }
        g_iDailyInviteCount = (int)jsonObject.GetNumber("invite_daily_cnt");

        // A resultsend of 1 lights the new-mail icon; any other value leaves the icon as it is.
        if(jsonObject.ContainsKey("resultsend"))
        {
            int iResult = (int)jsonObject.GetNumber("resultsend");
            if(iResult == 1)
            {
                TopMenuPanel.ShowMailNewIcon(true);
            }
        }
        
        // Only result_vip values 1 and 2 pass the whole login object to VipPointSet, which can
        // raise g_iVipGrade or show the level-up panel through VipLevelUp.
        if (jsonObject.ContainsKey("result_vip"))
        {
            int iResult = (int)jsonObject.GetNumber("result_vip");
            if (iResult ==1 || iResult ==2)
            {
                VipPointSet(jsonObject);
            }
            
        }
        if (jsonObject.ContainsKey("send_pester_cnt"))       g_send_pester_cnt = (int)jsonObject.GetNumber("send_pester_cnt");
        if (jsonObject.ContainsKey("pester_cnt"))             g_pester_cnt = (int)jsonObject.GetNumber("pester_cnt");
        if (jsonObject.ContainsKey("pester_on"))             g_pester_on = (int)jsonObject.GetNumber("pester_on");

        if (kUserObject != null && kUserObject.ContainsKey("attend_flag"))          g_attend_flag = (int)kUserObject.GetNumber("attend_flag");
        if (kUserObject != null && kUserObject.ContainsKey("attend_cnt"))           g_attend_cnt =  (int)kUserObject.GetNumber("attend_cnt");
        if (kUserObject != null && kUserObject.ContainsKey("new_attend_cnt"))       g_newAttend_cnt = (int)kUserObject.GetNumber("new_attend_cnt");
        if (kUserObject != null && kUserObject.ContainsKey("guild_attend_cnt"))       g_guild_attend_cnt = (int)kUserObject.GetNumber("guild_attend_cnt");
        if (jsonObject.ContainsKey("stage_fail_flag")) g_babyUser_flag = (long)jsonObject.GetNumber("stage_fail_flag");
        if (jsonObject.ContainsKey("stage_fail_max")) g_iNoviceGuideMaxCount = (int)jsonObject.GetNumber("stage_fail_max");
        if (jsonObject.ContainsKey("tutorial_flag")) 
        {
            // tutorial_flag is read as a string and converted with Convert.ToInt64, so it must
            // hold a plain integer in text form; other text throws FormatException.
            string strFlag = jsonObject.GetString("tutorial_flag");
            g_tutorial_flag = Convert.ToInt64(strFlag);
		}
        if (jsonObject.ContainsKey("order_flag"))   //개인별 이벤트
        {
            g_order_flag = (long)jsonObject.GetNumber("order_flag");
            
        }
        
        // g_iDailyReviveCount is declared near the end of the class; it keeps its earlier value
        // when rebirth_count is absent.
        if (jsonObject.ContainsKey("rebirth_count"))        g_iDailyReviveCount = (int) jsonObject.GetNumber("rebirth_count");

		CommonWebPacketProcess.kInst.SetSessionTimeUpStart();
		
        // Tables and local strings are reloaded for the selected language only when GameFramework
        // exists and LoadingCharSelectScene.m_bFirst is false.
        if (GameFramework.Instance != null && !LoadingCharSelectScene.m_bFirst)
        {
            string localize = GlobalVersionDefine.g_eSelectLanguage.ToString();
            GameFramework.Instance.ReloadTable(localize);
            StringManager.LoadLocalStrings(localize);
        }
    }

    /// <summary>
    /// Copies the currency and capacity fields of the "user" object into g_kRecvUserData; iNpcGold
    /// is always reset to 0 rather than read. last_s_point_date is parsed with ParseExact and the
    /// invariant culture, so it must be a four-digit year, a two-digit month and a two-digit day
    /// joined by hyphens, with no time part; anything else throws FormatException.
    /// </summary>
    public static void SetRecvUserData(JSONObject kJsonObject)
    {
        g_kRecvUserData.iSeq = (long)kJsonObject.GetNumber("user_seq");                                         //유저 시퀀스
        g_kRecvUserData.iGold = (int)kJsonObject.GetNumber("gold");                                             //금(골드)
        g_kRecvUserData.iNpcGold = 0;
        g_kRecvUserData.iJuwel = (int)kJsonObject.GetNumber("juwel");                                           //루비(젬)
        g_kRecvUserData.iLifeCount = (int)kJsonObject.GetNumber("life_count");                                  //기본캐릭터 수
        g_kRecvUserData.iPVPLifeCount = (int)kJsonObject.GetNumber("pvp_life");                                 // pvp 라이프 횟수
        g_kRecvUserData.iItemExpansion = (int)kJsonObject.GetNumber("item_expansion");                          //장비아이템 확장 수
        g_kRecvUserData.iNpcExpansion = (int)kJsonObject.GetNumber("npc_expansion");                            //용병 확장 수
        g_kRecvUserData.iPostBit = (int)kJsonObject.GetNumber("post_bit");                                      //현재 유저에게 우편이 있는지
        g_kRecvUserData.iFriendPoint = (int)kJsonObject.GetNumber("heart");
        g_kRecvUserData.iSpecialPoint = (int)kJsonObject.GetNumber("s_point");                                  // 스페셜 포인트 갯수
        g_kRecvUserData.iLastSPRegenTime = DateTime.ParseExact(kJsonObject.GetString("last_s_point_date"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        g_kRecvUserData.iSpecialCoin = (int)kJsonObject.GetNumber("special_coin");                              // 스페셜 코인
        g_kRecvUserData.iGuildCoin = (int)kJsonObject.GetNumber("guild_coin");                                  // 길드 코인

        //유저에게 우편이 있다면 읽는 표시해주어야함.
        if (g_kRecvUserData.iPostBit > 0)
        {
            // Resetting iPostBit to 0 after the icon is shown means later reads of the record no
            // longer report unread mail; SetRecvLoginData can also light the icon through
            // resultsend.
            TopMenuPanel.ShowMailNewIcon(true);
            g_kRecvUserData.iPostBit = 0;
        }
    }

    /// <summary>
    /// Rebuilds g_listRecvChar in array order and skips entries that are not JSON objects; the list
    /// is cleared first, so an empty array leaves no characters.
    /// </summary>
    public static void SetRecvCharData(JSONArray kJsonArray)
    {
        g_listRecvChar.Clear();
        foreach (JSONValue vValue in kJsonArray)
        {
            JSONObject kObject = vValue.Obj;
            if (kObject != null)
            {
                RecvCharData kData = new RecvCharData();

                SetRecvClassDataFromJSON(kObject, kData);
                g_listRecvChar.Add(kData);
			}
        }
    }


    /// <summary>
    /// Both character loading and GenerateAIPlayerFromRecvData use this method, so any change to
    /// its keys applies to the player's own classes and to AI opponents' bodies alike.
    /// </summary>
    public static void SetRecvClassDataFromJSON(JSONObject srcData, RecvCharData destData)
    {
        destData.iSeq = (long)srcData.GetNumber("user_seq");         //용병 테이블 시퀀스
        destData.iClassID = (int)srcData.GetNumber("class_no");      //용병 인덱스
        destData.iPlayerID = (int)srcData.GetNumber("player_id");    //캐릭터 데이터 값
        destData.iEXP = (int)srcData.GetNumber("player_exp");        //용병의 레벨
        destData.iSkillID1 = (int)srcData.GetNumber("skill_id1");    //스킬1
        destData.iSkillID2 = (int)srcData.GetNumber("skill_id2");    //스킬2
        destData.iExtra = (int)srcData.GetNumber("extra");           //기타 추가 값들(#Legacy:MGVariableData3)
        destData.iCostExpansion = (int)srcData.GetNumber("cost");    //확장 수수료
    }

    public static bool GetExistClassInCharList(int iClassID)
    {
        foreach (RecvCharData kData in g_listRecvChar)
            if (kData.iClassID == iClassID)
                return true;

        return false;
    }

    /// <summary>
    /// A class ID of 0 or below, including the -1 that ClearAllRecvData sets, means nothing is
    /// selected and returns null without a search.
    /// </summary>
    public static RecvCharData GetSelectClassData()
    {
        if (g_iSelectClass <= 0)
            return null;

        return GetRecvClassData(g_iSelectClass);
    }

    public static RecvCharData GetRecvClassData(int iClassID)
    {
        foreach (RecvCharData kData in g_listRecvChar)
            if (kData.iClassID == iClassID)
                return kData;

        return null;
    }

    public static int GetSelectClassIndex()
    {
        return g_iSelectClass;
    }

    public static void SetRecvItemData(JSONArray kJsonArray)
    {
		SetRecvItemData(kJsonArray, g_listRecvItems);
    }

	/// <summary>
	/// Clears the target first, then adds each object keyed by item_seq; two objects with the same
	/// item_seq make Dictionary.Add throw. The same method fills the global inventory and the
	/// temporary list in the JSON AI-player overload.
	/// </summary>
	public static void SetRecvItemData(JSONArray kJsonArray, Dictionary<long, RecvItemData> listItem)
	{
		listItem.Clear();
		foreach (JSONValue vValue in kJsonArray)
		{
			JSONObject kObject = vValue.Obj;
			if (kObject != null)
			{
				RecvItemData kSetData = new RecvItemData();
				SetRecvItemDataFromJSON(kObject, kSetData);

                listItem.Add(kSetData.iSeq, kSetData);
			}
		}
	}

    // 전리품 상자 서버로 부터받은것
    public static void SetRecvTreasureData(JSONArray kJsonArray)
    {
        // A null array returns before Clear, so the previous treasure box stays. For any other
        // array the box is cleared, an array with more than one element is logged, and only the
        // first non-null object is applied before the loop breaks.
        if (kJsonArray == null)
            return;
        
        g_RecvTreasureBox.Clear();

        if (kJsonArray.Length > 1)
            Debug.LogError("RecvTreasureBoxData JSONArray count must 1, but is : " + kJsonArray.Length);
        
        foreach (JSONValue vValue in kJsonArray)
        {
            JSONObject kObject = vValue.Obj;
            if (kObject != null)
            {
                g_RecvTreasureBox.SetFromJSON(kObject);
                break;
            }
        }
    }
    
    //길드전 핵 방지를 위해 tabel.lua에 프로퍼티 밸류 값을 보내않는다
    //해당 방식을 수정할 시에 조건문( 용병에 착용한 장비만,  보유중인 장비만) 을 넣는다.  
    //protocol_bd.lua에는 X여부만 넣을수있음, 전체 보유값을 보낼시 핵의 공격받을수 있음
    public static void SetRecvItemDataFromJSON(JSONObject srcData, RecvItemData destData)
    {
        // Plain field copy; current_time and enchant_time are stored as raw strings and are not
        // parsed here.
        destData.iSeq = (long)srcData.GetNumber("item_seq");              //아이템 시퀀스
        destData.iResID = (int)srcData.GetNumber("item_id");            //아이템 ID
        destData.iCount = (int)srcData.GetNumber("item_cnt");           //아이템 수
        destData.iEquipClass = (int)srcData.GetNumber("target_class");  //현재 착용중인 용병
        destData.iProperty = (int)srcData.GetNumber("property");        //랜덤 옵션 테이블인덱스
        destData.iAttrValueBonus = (int)srcData.GetNumber("property_value");    //랜덤 속성 보너스 수치
        destData.iExtra = (int)srcData.GetNumber("extra");  

        destData.strCurrentTime = srcData.GetString("current_time");
        destData.strEnchantTime = srcData.GetString("enchant_time");
        destData.iEnchantFlag = (int)srcData.GetNumber("enchant_flag");
        destData.iSkillID1 = (int)srcData.GetNumber("skill_id1");    //스킬1
        destData.iSkillID2 = (int)srcData.GetNumber("skill_id2");    //스킬2
    }

	/// <summary>
	/// A null dictionary argument means the global g_listRecvNpcs. The target is cleared, and each
	/// parsed NPC goes through AddRecvNpc, so when two objects share npc_seq the first one is kept.
	/// </summary>
	public static void SetRecvNpcData(JSONArray kJsonArray, Dictionary<long, RecvNpcData> listRecvNpcs = null)
	{
		if (listRecvNpcs == null)
			listRecvNpcs = g_listRecvNpcs;

		listRecvNpcs.Clear();
		foreach (JSONValue vValue in kJsonArray) {
			JSONObject kObject = vValue.Obj;
			if (kObject != null) {
				RecvNpcData kRecvData = new RecvNpcData();
                SetRecvNpcDataFromJSON(kObject, kRecvData);
                AddRecvNpc(kRecvData, listRecvNpcs);
			}
		}
	}

    /// <summary>
    /// Works like SetRecvNpcData but has no fallback to g_listRecvNpcs, so the caller must pass a
    /// non-null dictionary.
    /// </summary>
    public static void SetRecvNpcDataGuild(JSONArray kJsonArray, Dictionary<long, RecvNpcData> listRecvNpcs = null)
    {
        listRecvNpcs.Clear();
        foreach (JSONValue vValue in kJsonArray)
        {
            JSONObject kObject = vValue.Obj;
            if (kObject != null)
            {
                RecvNpcData kRecvData = new RecvNpcData();
                SetRecvNpcDataFromJSON(kObject, kRecvData);
                AddRecvNpc(kRecvData, listRecvNpcs);
            }
        }
    }

    /// <summary>
    /// A null object returns at once and leaves kSetData unchanged. listEquipSlot is cleared and
    /// always receives exactly three slots, each 0 when its target_slot key is absent.
    /// listPassiveSkillLevel is appended to without being cleared; every caller shown passes a
    /// newly created RecvNpcData.
    /// </summary>
    public static void SetRecvNpcDataFromJSON(JSONObject kObject, RecvNpcData kSetData)
    {
        if (kObject == null)
        {
            return;
        }

        kSetData.iSeq = (long)kObject.GetNumber("npc_seq");         //용병 데이터 시퀀스
        kSetData.iResID = (int)kObject.GetNumber("npc_id");         //용병 데이터
        kSetData.iLevel = (int)kObject.GetNumber("npc_level");      //용병 레벨
        kSetData.iEXP = (int)kObject.GetNumber("npc_exp");         //용병 경험치
        kSetData.iEquipClass = (int)kObject.GetNumber("target_class");    //용병이 장착한 직업
        kSetData.listEquipSlot.Clear();
        int iEquipSlot1 = 0, iEquipSlot2 = 0, iEquipSlot3 = 0;

        //이전 버전 호환 용 
        if (kObject.ContainsKey("target_slot1")) iEquipSlot1 = (int)kObject.GetNumber("target_slot1");    //에너지 장착 1번
        if (kObject.ContainsKey("target_slot2")) iEquipSlot2 = (int)kObject.GetNumber("target_slot2");
        if (kObject.ContainsKey("target_slot3")) iEquipSlot3 = (int)kObject.GetNumber("target_slot3");

        kSetData.listEquipSlot.Add((NpcEquipSlot)iEquipSlot1);          //에너지 착용 슬롯 
        kSetData.listEquipSlot.Add((NpcEquipSlot)iEquipSlot2);          
        kSetData.listEquipSlot.Add((NpcEquipSlot)iEquipSlot3);          
        kSetData.iSkillLevel = (int)kObject.GetNumber("skill_level");    //용병 스킬 발동 레벨

        //현재 버전 호출 용 
        if (kObject.ContainsKey("psvskilllevel"))       //패시브 스킬 4개
        {
            JSONArray kDayArray = kObject.GetArray("psvskilllevel");

			for (int i = 0; i < kDayArray.Length; i++)
			{
				JSONObject obj = kDayArray[i].Obj;

				// Element i of the array is read with the key "psvskilllevel_" + (i+1), so the
				// third element must hold "psvskilllevel_3"; the list gets as many levels as the
				// array has elements.
				int ipass = (int)obj.GetNumber("psvskilllevel_" + (i+1).ToString());

                kSetData.listPassiveSkillLevel.Add(ipass);
			}
        }
        else //이전 버전 호환 용 
        {
            // The legacy form always adds exactly four levels, p_skill_level_1 through
            // p_skill_level_4, using 0 for any missing key.
            for (int i = 1; i < 5; i++)
            {
                if (kObject.ContainsKey("p_skill_level_" + i.ToString()))
                {
                    int lv = (int)kObject.GetNumber("p_skill_level_" + i.ToString());
                    kSetData.listPassiveSkillLevel.Add(lv);
                }
                else
                {
                    kSetData.listPassiveSkillLevel.Add(0);
                }
            }

        }
        kSetData.iMaxLevel = (int)kObject.GetNumber("max_level");    //용병 레벨 한계치
        kSetData.iEnchant = (int)kObject.GetNumber("enchant");       //용병 인챈 단계
        kSetData.iLock = (int)kObject.GetNumber("npc_lock");         //용병 잠금상태 확인 변수
        // equipTime and iCollection_states are set only when their keys exist, so otherwise they
        // keep the values a new RecvNpcData starts with.
        if (kObject.ContainsKey("npc_equip_date"))
            kSetData.equipTime = (long)kObject.GetNumber("npc_equip_date");         //용병 착용 시간
        kSetData.iLevelExpandCount = (int)kObject.GetNumber("transcend");//레벨 맥스 확장 횟수
        // 컬렉션 상태변수( 신규여부 + 획득여부 )
        if (kObject.ContainsKey("collection_states")) // : -1 - 미보유 , 0 - 신규획득, 1 - N , 2 - R, 3 - SR, 4 - SSR
            kSetData.iCollection_states = (int)kObject.GetNumber("collection_states"); 
    }

    /// <summary>
    /// Adds only when iSeq is not already present and leaves any existing entry untouched; a null
    /// dictionary means g_listRecvNpcs.
    /// </summary>
    public static void AddRecvNpc(RecvNpcData kSetData, Dictionary<long, RecvNpcData> listRecvNpcs = null)
	{
        if (listRecvNpcs == null)
            listRecvNpcs = g_listRecvNpcs;

        if (!listRecvNpcs.ContainsKey(kSetData.iSeq))
            listRecvNpcs.Add(kSetData.iSeq, kSetData);
	}

	/// <summary>
	/// Fills g_mapGuildAttendReward only while it is empty, so the first non-null array applies for
	/// the rest of the run. Each element is keyed by seq and inserted with Add, so a repeated seq
	/// throws.
	/// </summary>
	public static void SetRecvGuildAttendRewardData(JSONArray jsonArray)
	{
		if (jsonArray != null)
		{
			if (0 < g_mapGuildAttendReward.Count) return;

			foreach (JSONValue vValue in jsonArray)
			{
				JSONObject kObject = vValue.Obj;

				GuildAttendRewardData guildAttendRewardData = new GuildAttendRewardData();
                guildAttendRewardData.seq = (int)kObject.GetNumber("seq");

				guildAttendRewardData.min_cnt = (int)kObject.GetNumber("min_cnt");
				guildAttendRewardData.item_type = (int)kObject.GetNumber("item_type");
				guildAttendRewardData.item_name_id = (int)kObject.GetNumber("item_name_id");
				guildAttendRewardData.item_cnt = (int)kObject.GetNumber("item_cnt");
				guildAttendRewardData.gold = (int)kObject.GetNumber("gold");
				guildAttendRewardData.guild_exp = (int)kObject.GetNumber("guild_exp");
				guildAttendRewardData.item_box_name_id = (int)kObject.GetNumber("item_box_name_id");

                g_mapGuildAttendReward.Add(guildAttendRewardData.seq, guildAttendRewardData);
			}
		}
	}


    /// <summary>
    /// Applies a level-up response for the class named by "class"; an unknown class returns without
    /// changes. A rise in iPlayerID counts as a level-up: the new ID is sent with
    /// Send_CLIENT_INFO_UPDATE_REQ, and the level-up action plays after
    /// setSkipCheckingCutScene(Action_Levelup, false). For example, an iPlayerID going from 101 to
    /// 102 triggers both, and the packet carries 102 % 100 = 2. EXP is updated next. NPC changes
    /// are then queued between NPCLevelUpQueuingBegin and NPCLevelUpQueuingEnd, and NPCs not in
    /// g_listRecvNpcs are skipped.
    /// </summary>
    public static void SetLevelupInfo(JSONObject kJsonObject)
    {
        int iSelectClkass = (int)kJsonObject.GetNumber("class");
        RecvCharData kCharData = GetRecvClassData(iSelectClkass);
        if (kCharData == null) return;

        int oldTabkeID = kCharData.iPlayerID;
        
        kCharData.iPlayerID = (int)kJsonObject.GetNumber("playerid");

        if( oldTabkeID < kCharData.iPlayerID )
        {
            Send_CLIENT_INFO_UPDATE_REQ(kCharData.iPlayerID);

            ActionManager.kInst.setSkipCheckingCutScene(eGameEventAction.Action_Levelup, false);
            ActionManager.kInst.Play(eGameEventAction.Action_Levelup,iSelectClkass,0,0, 0);
        }
        
        kCharData.iEXP = (int)kJsonObject.GetNumber("playerexp");

        JSONArray kJsonArray = kJsonObject.GetArray("npcarray");
        if (kJsonArray != null)
        {
            CutScene.NPCLevelUpQueuingBegin();
            
            foreach (JSONValue vValue in kJsonArray)
            {
                JSONObject kObject = vValue.Obj;
                if (kObject != null)
                {
                    long lSeq = (long)kObject.GetNumber("seq");

                    RecvNpcData kRecvData = null;
                    if (g_listRecvNpcs.TryGetValue(lSeq, out kRecvData))
                    {
                        kRecvData.iLevel = (int)kObject.GetNumber("level");

                        kRecvData.iEXP = (int)kObject.GetNumber("exp");

                        // 큐에대기후 발동
                        CutScene.NPCLevelUpQueuingAdd(kObject, kRecvData.iResID);

                    }
                }
            }

            CutScene.NPCLevelUpQueuingEnd();
        }
    }




    /// <summary>
    /// Rebuilds g_listRecvDungeons from "stageID|lapTime" pairs joined by commas, and clears it
    /// even when the input is empty. Rows with fewer than two parts are skipped, stage IDs missing
    /// from the stage table are logged and skipped, and Convert.ToInt32 throws on non-numeric text.
    /// If both stages exist in the table, "1001|35,1002|0" stores 1001 with lap time 35 and 1002
    /// with lap time 0. A stage ID repeated in the string makes Add throw.
    /// </summary>
    public static void SetRecvDungeonData(string stageDataList)
    {
        g_listRecvDungeons.Clear();

		if (string.IsNullOrEmpty(stageDataList))
            return;

		string[] data = stageDataList.Split(',');

		for (int i = 0; i < data.Length; i++)
		{
			string[] row = data[i].Split('|');

            if (row.Length < 2)
                continue;

			int iStagetableID = System.Convert.ToInt32(row[0]);

			StageData stageData;
			if (GameFramework.Instance._StageTable.GetData((uint)iStagetableID, out stageData) == false)
			{
                MGDebug.LogError(eLogType.DataParsing, " _StageTable is not found : " + iStagetableID);
				continue;
			}
            RecvDungeonData recvData = new RecvDungeonData();

			recvData.iStageID = iStagetableID;
			recvData.iLapTime = System.Convert.ToInt32(row[1]);
            recvData.stageData = stageData;
			
			g_listRecvDungeons.Add(recvData.iStageID, recvData);
		}
    }

    /// <summary>
    /// Returns the highest stage ID among cleared normal dungeons. An entry counts when its lap
    /// time is above 0 and its stageData is null or of type Normal; on equal IDs the later entry
    /// replaces the earlier one. With the example entries above, only 1001 has a positive lap time,
    /// so the result is 1001. Returns 0 when nothing qualifies.
    /// </summary>
    public static int GetClearedTopDungeonStage()
    {
        if (g_listRecvDungeons == null)
            return 0;

        RecvDungeonData topDungeon = null;

        //적용된 최상위 던전을 찾는다.
        foreach (KeyValuePair<long, RecvDungeonData> kvp in g_listRecvDungeons)
        {
            RecvDungeonData stage = kvp.Value;

            if (stage == null)
                continue;

            if(stage.stageData != null && stage.stageData.dungeonType != DungeonType.Normal)
                continue;
			
            if (stage.iLapTime > 0)
            {
                if (topDungeon == null)
                {
                    topDungeon = stage;
                }
                else
                {
                    if (topDungeon.iStageID <= stage.iStageID)
                    {
                        topDungeon = stage;
                    }
                }
            }
        }

        if( topDungeon == null )
            return 0;

        return topDungeon.iStageID;
            
    }

    /// <summary>
    /// Sets star counts on dungeons already loaded by SetRecvDungeonData, and returns at once when
    /// that list is empty. The input uses the same "stageID|stars" comma format. Stages missing
    /// from the list or the stage table are ignored, dungeon types above Normal get 0 stars, and
    /// counts are capped at 3, so "1001|5" stores 3.
    /// </summary>
    public static void SetRecvStarGatheringData(string strStarGatheringList)
    {
        if (g_listRecvDungeons == null)
            return;

        if (g_listRecvDungeons.Count <= 0)
            return;

        if (string.IsNullOrEmpty(strStarGatheringList))
            return;

        string[] data = strStarGatheringList.Split(',');

		for (int i = 0; i < data.Length; i++)
		{
			string[] row = data[i].Split('|');
			
			if (row.Length < 2)
				continue;
			
			int iStagetableID = System.Convert.ToInt32(row[0]);

            StageData stageData;
			if (g_listRecvDungeons.ContainsKey(iStagetableID) && GameFramework.Instance._StageTable.GetData((uint)iStagetableID, out stageData) == true)
			{
                int iStarCount = System.Convert.ToInt32(row[1]);
                if (stageData.dungeonType > DungeonType.Normal)
                    iStarCount = 0;

			    g_listRecvDungeons[iStagetableID].iStarCount = Mathf.Min(iStarCount, 3);
			}
		}
    }
    /// <summary>
    /// Rebuilds g_listRecvPeriodItems keyed by item table ID; a table ID sent twice makes Add
    /// throw. expire_date is kept as text and parsed later by GetValidPeriodItemFromType and
    /// GetValidPeriodItem.
    /// </summary>
    public static void SetRecvPeriodItemData (JSONArray kJsonArray)
    {
        g_listRecvPeriodItems.Clear();
        
        foreach (JSONValue vValue in kJsonArray)
        {
            JSONObject kObject = vValue.Obj;
            if (kObject != null) {
                RecvPeriodItemData periodItemData = new RecvPeriodItemData();
                periodItemData.iTableID = (int)kObject.GetNumber("item_id");
                periodItemData.strEndTime = kObject.GetString("expire_date");
                
                g_listRecvPeriodItems.Add(periodItemData.iTableID, periodItemData);
            }
        }
    }

    //--// NPC 도감 //-----------------------------------------------
    //npc_list : 도감 NPC 리스트 dataString1,dataString2,dataString3,...
    //ex) 테이블 ID : 3000106, 신규 : 0 ==> dataString1 : "30001060" 
    public static void SetRecvCollectionNpcData (JSONArray kJsonArray) {
        // Each comma-separated token ends in a one-digit status, and the digits before it are the
        // table ID. Empty tokens are skipped, tokens without unique NPC data are dropped, and a
        // later token with the same table ID replaces the earlier one. Each status of 0 adds to
        // CollectionPanel.newNpcCount, which is not reset here, so repeated calls keep adding to
        // it. A null array leaves the previous collection in place.
        if (kJsonArray != null) {
            g_dicRecvCollectionNPCList.Clear();

            foreach (JSONValue vValue in kJsonArray) {
                JSONObject kObject = vValue.Obj;

                if (kObject != null) {
                    string strRecvNPCList = kObject.GetString("npc_list");
                    string[] strArray = strRecvNPCList.Split(',');

                    for (int i = 0; i < strArray.Length; ++i){
                        if (strArray[i].Length > 0) {
                            int iRecvNPCTableID         = System.Convert.ToInt32(strArray[i].Substring(0, strArray[i].Length - 1));
                            int iRecvStatus             = System.Convert.ToInt32(strArray[i].Substring(strArray[i].Length - 1, 1));

                            RecvCollectionNpcData data  = new RecvCollectionNpcData();
                            data.iTableID               = iRecvNPCTableID;
                            
                            NpcUniqueData uniqueData    = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(iRecvNPCTableID));
                            if (uniqueData == null)
                                continue;

                            data.iGroup = uniqueData.iGroup;
                            data.iStatus                = iRecvStatus;
                            
                            if (data.iStatus == 0)
                                CollectionPanel.newNpcCount++;

                            if (g_dicRecvCollectionNPCList.ContainsKey(data.iTableID) == false) {
                                g_dicRecvCollectionNPCList.Add(data.iTableID, data);
                            }
                            else {
                                g_dicRecvCollectionNPCList[data.iTableID] = data;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds g_dicRecvCollectionItemList with one set per object, keyed by collection_id. Items
    /// in item_list are split the same way as NPC tokens: "12345670" gives table ID 1234567 and
    /// status 0. Items reuse RecvCollectionNpcData, with iGroup set to the set index. A set status
    /// of 1, or any item status of 0, turns on the Armor tab's new icon; item status 0 also adds to
    /// CollectionPanel.newItemCount. A repeated collection_id replaces the earlier set.
    /// </summary>
    public static void SetRecvCollectionItemData (JSONArray kJsonArray) {

        if (kJsonArray != null) {
            g_dicRecvCollectionItemList.Clear();

            foreach (JSONValue vValue in kJsonArray) {

                JSONObject kObject = vValue.Obj;

                if (kObject != null) {
                    RecvCollectionItemSetData setData = new RecvCollectionItemSetData();

                    setData.iIndex = (int)kObject.GetNumber("collection_id");
                    setData.iItemSetStatus = (int)kObject.GetNumber("collection_states");

                    if (setData.iItemSetStatus == 1)
                        CollectionPanel.CategoryNewIcon[(int)CollectionPanel.CollectionTab.Armor] = true;

                    string strRecvNPCList = kObject.GetString("item_list");
                    string[] strArray = strRecvNPCList.Split(',');

                    for (int i = 0; i < strArray.Length; ++i) {
                        if (strArray[i].Length > 0) {
                            int iRecvItemTableID    = System.Convert.ToInt32(strArray[i].Substring(0, strArray[i].Length - 1));
                            int iRecvStatus         = System.Convert.ToInt32(strArray[i].Substring(strArray[i].Length - 1, 1));

                            RecvCollectionNpcData data  = new RecvCollectionNpcData();
                            data.iTableID               = iRecvItemTableID;
                            data.iGroup                 = setData.iIndex;
                            data.iStatus                = iRecvStatus;

                            if (data.iStatus == 0) {
                                CollectionPanel.newItemCount++;
                                CollectionPanel.CategoryNewIcon[(int)CollectionPanel.CollectionTab.Armor] = true;
                            }

                            if (setData.ItemList.ContainsKey(data.iTableID) == false) {
                                setData.ItemList.Add(data.iTableID, data);
                            }
                            else {
                                setData.ItemList[data.iTableID] = data;
                            }
                        }
                    }
                    
                    if (g_dicRecvCollectionItemList.ContainsKey(setData.iIndex) == false) {
                        g_dicRecvCollectionItemList.Add(setData.iIndex, setData);
                    }
                    else {
                        g_dicRecvCollectionItemList[setData.iIndex] = setData;
                    }
                }
            }
        }

    }

    //--// NPC 도감 //-----------------------------------------------

    //////////////////////////////////////////////////////////////////////////

    public static CharKey RecvCharDataToCharKey(RecvCharData kCharData)
    {
        // Copies the table ID, EXP and sequence into a new CharKey. Skills are added only when at
        // least one is positive, and then always as a pair: skill IDs 0 and 7 give [-1, 7], while
        // 0 and 0 add nothing.
        CharKey charKey = new CharKey()
        {
            TableID = kCharData.iPlayerID,
                EXP = kCharData.iEXP,
                genericID = kCharData.iSeq,
        };
        // The hero's two skill slots in slot order, -1 for an empty one (as ScrollViewPlayerSkill keeps them).
        if (kCharData.iSkillID1 > 0 || kCharData.iSkillID2 > 0)
            charKey.equipSkills.AddRange(new int[] { kCharData.iSkillID1 > 0 ? kCharData.iSkillID1 : -1, kCharData.iSkillID2 > 0 ? kCharData.iSkillID2 : -1 });
        return charKey;
    }

    /// <summary>
    /// A CharKey with only the table ID set; the list-based AI-player overload uses it as the body
    /// key.
    /// </summary>
    public static CharKey TableIDToCharKey(int iTableID)
    {
        return new CharKey()
        {
            TableID = iTableID,
        };
    }

    /// <summary>
    /// Rebuilds GameFramework's player from the received data, and does nothing when no class is
    /// selected. Player data is cleared before SetPlayer. Every item and NPC is supplied before
    /// stageInfoUpdateOpen and UpdateSynergyInfo, which run last.
    /// </summary>
    public static void UnitUpdateFromRecvData()
    {
        RecvCharData kRecvData = GetSelectClassData();
        if (kRecvData == null)
            return;

        GameFramework.Instance.ClearPlayerData();
        //////////////////////////////////////////////////////////////////////////
        CharKey playerKey = RecvCharDataToCharKey(kRecvData);

        GameFramework.Instance.SetPlayer(playerKey);

        //----- 아이템리스트
        foreach (KeyValuePair<long, RecvItemData> kvp in g_listRecvItems)
            GameFramework.Instance.AddSupplyPartsList(kvp.Value);

        //----- npc리스트
        foreach(KeyValuePair<long , RecvNpcData> kvp in g_listRecvNpcs)
        {
            RecvNpcData kRecvNpcData = kvp.Value;
            GameFramework.Instance.AddSupplyCharList(kRecvNpcData);
        }

        //----- 스테이지 오픈 정보 업데이트
        GameFramework.Instance.stageInfoUpdateOpen();
        //----- 시너지 정보
        GameFramework.Instance.UpdateSynergyInfo();
    }

    /// <summary>
    /// Builds an AI opponent from a class object, a parts array and one delegate NPC, and registers
    /// it under iIndex. Items go into the AI's own part list and are equipped in the slot of their
    /// parts type, so a later item of the same type takes the slot. Weapon skills are appended to
    /// any skills RecvCharDataToCharKey already put on the body key, with no check against the
    /// skill table.
    /// </summary>
    public static AIPlayerData GenerateAIPlayerFromRecvData(
        long iIndex, 
        JSONObject kBodyObject,
        JSONArray kPartsList,
        JSONObject kDelegateNpc)
    {
        RecvCharData kCharData = new RecvCharData();
        SetRecvClassDataFromJSON(kBodyObject, kCharData);

        Dictionary<long, RecvItemData> listItem = new Dictionary<long, RecvItemData>();
        SetRecvItemData(kPartsList, listItem);

        RecvNpcData kRecvNpcData = new RecvNpcData();
        SetRecvNpcDataFromJSON(kDelegateNpc, kRecvNpcData);

        AIPlayerData kAIData = new AIPlayerData ();
        kAIData._bodyKey = RecvCharDataToCharKey (kCharData);

        foreach (KeyValuePair<long, RecvItemData> kvp in listItem) 
        {
            ItemKey item = GameFramework.Instance.AddSupplyPartsList (kvp.Value, kAIData._partList);
            PartsType type = GameFramework.Instance.GetPartsType ((uint)item.TableID);
            kAIData._EquipParts [(int)type] = item;
            item.Equip = true;
            if (GameFramework.Instance.GetTableType((uint) item.TableID) == TableType._Weapon) 
            {
                    for( int i = 0 ; i < 2 ; i ++ )
                    {
                        int iSkillID = ( i == 0) ? item.Skill1 : item.Skill2;
                        if(iSkillID <= 0)
                            continue;
                    	kAIData._bodyKey.equipSkills.Add(iSkillID);
                    }
			}
        }   

        CharKey npcKey = GameUtil.ConvertToCharKey(kRecvNpcData);
        npcKey.Equip = true;
        kAIData._supplyCharList.Add(npcKey);

        g_listRecvAIPlayer.Add (iIndex, kAIData);

        return kAIData;
    }

    /// <summary>
    /// Builds an AI opponent from lists that are already parsed; if either list is null, it returns
    /// null and registers nothing. Each weapon clears the body key's skills and adds only positive
    /// IDs found in the skill table, so with several weapons the last one processed decides the
    /// skills. Every NPC in the list is equipped. The new data is returned even when iIndex is
    /// already registered, and in that case the stored entry stays as it was.
    /// </summary>
    public static AIPlayerData GenerateAIPlayerFromRecvData(
        long iIndex, 
        int iPlayerTableID,
        Dictionary<long, RecvItemData> listItem,
        Dictionary<long, RecvNpcData> listRecvNpcs,
        string strNick,
        long guildSeq = 0,
        int wingID = 0)
    {
        if (listItem == null || listRecvNpcs == null)//6용병
            return null;

        AIPlayerData kAIData = new AIPlayerData ();
        kAIData._bodyKey = TableIDToCharKey(iPlayerTableID);
        kAIData._strNick = strNick;
        kAIData._guildSeq = guildSeq;
        kAIData._wingID = wingID;

        foreach (KeyValuePair<long, RecvItemData> kvp in listItem) 
        {
            ItemKey item = GameFramework.Instance.AddSupplyPartsList (kvp.Value, kAIData._partList);
            PartsType type = GameFramework.Instance.GetPartsType ((uint)item.TableID);
            kAIData._EquipParts [(int)type] = item;
            item.Equip = true;
            if (GameFramework.Instance.GetTableType((uint) item.TableID) == TableType._Weapon) 
            {
                   kAIData._bodyKey.equipSkills.Clear();
                    for( int i = 0 ; i < 2 ; i ++ )
                    {
                        int iSkillID = ( i == 0) ? item.Skill1 : item.Skill2;
                        if(iSkillID <= 0)
                            continue;

						Skill skillData;
						if( GameFramework.Instance._SkillTable.GetData((uint)iSkillID, out skillData) == false )
							continue;
						
                    	kAIData._bodyKey.equipSkills.Add(iSkillID);
                    }
			}
        }   

        foreach (KeyValuePair<long, RecvNpcData> kvp in listRecvNpcs) 
        {
            CharKey npcKey = GameUtil.ConvertToCharKey(kvp.Value);
            npcKey.Equip = true;
            kAIData._supplyCharList.Add(npcKey);
        }

        if (g_listRecvAIPlayer.ContainsKey (iIndex) == false)
            g_listRecvAIPlayer.Add (iIndex, kAIData);

        return kAIData;
    }

    public static void RemoveAIPlayer(long iIndex)
    {
        g_listRecvAIPlayer.Remove (iIndex);
    }

    public static void ClearAIPlayer()
    {
        g_listRecvAIPlayer.Clear ();
    }


    public static int GetRecvItemCount()
    {
        return g_listRecvItems.Count;
    }

    public static int GetRecvNpcCount()
    {
        return g_listRecvNpcs.Count;
    }

    /// <summary>
    /// Scans all items and compares iSeq; because SetRecvItemData keys by that same value, the
    /// result matches a direct lookup by key.
    /// </summary>
    public static RecvItemData GetRecvItemData(long iKey)
    {
        foreach (KeyValuePair<long, RecvItemData> kvp in g_listRecvItems)
            if (kvp.Value.iSeq == iKey)
                return kvp.Value;

        return null;
    }

    /// <summary>
    /// Returns straight after removing, so the enumeration never continues over the changed
    /// dictionary; the snapshot copy is updated too when it exists.
    /// </summary>
    public static bool DeleteRecvItemData(long iKey)
    {
        foreach (KeyValuePair<long, RecvItemData> kvp in g_listRecvItems)
        {
            if (kvp.Value.iSeq == iKey)
            {
                g_listRecvItems.Remove(kvp.Value.iSeq);
				if (g_listOldRecvItems != null && g_listOldRecvItems.ContainsKey(kvp.Value.iSeq))
					g_listOldRecvItems.Remove(kvp.Value.iSeq);
                return true;
            }
        }

        return false;
    }

    public static RecvNpcData GetRecvNpcData(long iKey)
    {
        RecvNpcData recvData = null;
        g_listRecvNpcs.TryGetValue(iKey, out recvData);
        return recvData;
    }

    //해당 리스트에서 제거해준다
    public static bool DeleteRecvNpcData(long iKey)
    {
        // When the snapshot dictionary is assigned, it loses the same key so the two stay in step.
        if (g_listRecvNpcs.ContainsKey(iKey))
        {
            g_listRecvNpcs.Remove(iKey);
			if (g_listOldRecvNpcs != null && g_listOldRecvNpcs.ContainsKey(iKey))
				g_listOldRecvNpcs.Remove(iKey);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the NPCs whose level equals iLevel exactly, and returns 0 when there are none.
    /// </summary>
    public static int GetNpcCountFromLevel(int iLevel)
    {
        int iCount = 0;
        foreach (KeyValuePair<long, RecvNpcData> kvp in g_listRecvNpcs)
        {
            RecvNpcData kData = kvp.Value;
            if (kData.iLevel == iLevel)
                iCount++;
        }

        return iCount;
    }

    /// <summary>
    /// A value of 0 or less leaves the matching field unchanged, so (seq, 0, 3) changes only the
    /// skill level; an unknown seq does nothing.
    /// </summary>
    public static void ChangeNpcRecvValue(long iKey, int iLevel, int iSkillLevel)
    {
        RecvNpcData recvData = null;
        g_listRecvNpcs.TryGetValue(iKey, out recvData);
        if (recvData == null)
            return;

        if (iLevel > 0)
        {
            recvData.iLevel = iLevel;
        }
        if (iSkillLevel > 0)
        {
            recvData.iSkillLevel = iSkillLevel;
        }
    }

    /// <summary>
    /// Sends nothing when no class is selected.
    /// </summary>
    public static void Send_CLIENT_INFO_UPDATE_REQ()
    {
        RecvCharData kData = GetSelectClassData();
        if (kData != null)
            Send_CLIENT_INFO_UPDATE_REQ(kData.iPlayerID);
    }

    /// <summary>
    /// Writes the user ID as a long, the DB ID as a 16-bit value, iTableID % 100 as an int (1203 is
    /// sent as 3), and then the wanted chat room. The guild room long follows only when
    /// m_wantGuildRoom is above 0. ClearAllRecvData sets it to -1, so after a reset the packet ends
    /// at the chat room.
    /// </summary>
    public static void Send_CLIENT_INFO_UPDATE_REQ(int iTableID)
    {
        Packet kPacket = new Packet(Protocol.CLIENT_INFO_UPDATE_REQ);
        kPacket.WriteLong(g_iUserID);
        kPacket.WriteInt16((short)g_iUserDBID);
        kPacket.WriteInt(iTableID % 100);

		kPacket.WriteInt( ClientInfo.m_wantChatRoom);

		if (0 < ClientInfo.m_wantGuildRoom)
			kPacket.WriteLong( ClientInfo.m_wantGuildRoom);
		
        kPacket.Send();
    }

    /// <summary>
    /// Returns the table ID of a period item whose accessory CashUseType equals iType and whose end
    /// date is either after GlobalUtils.GetNowTime(false) or in the year 1970. Items missing from
    /// the accessory table are skipped, and 0 means no match. When several items match, dictionary
    /// enumeration order decides which one is returned. DateTime.Parse throws when strEndTime is
    /// not a date.
    /// </summary>
    public static int GetValidPeriodItemFromType(int iType)
    {
        foreach(KeyValuePair<long, RecvPeriodItemData> kvp in g_listRecvPeriodItems)
        {
            RecvPeriodItemData kData = kvp.Value;
			AccessoryData accessoryData;
			if( GameFramework.Instance._AccessoryTable.GetData((uint)kData.iTableID, out accessoryData) == false )
			    continue;
            if( (int)accessoryData.CashUseType == iType)
            {
                DateTime kDateTime = DateTime.Parse(kData.strEndTime);
                if (GlobalUtils.GetNowTime(false) < kDateTime || kDateTime.Year == 1970)
                {
                    return kData.iTableID;
                }
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Table ID 300080065 counts as valid whenever g_iQuickBattleEnable is 1, without checking its
    /// end date. Any other item is valid only when present and only while the current time is
    /// strictly before its end time; here, unlike GetValidPeriodItemFromType, a 1970 end date is
    /// not accepted.
    /// </summary>
    public static bool GetValidPeriodItem(int tableID)
    {
        //퀵배틀 활성화 아이템만은 g_iQuickBattleEnable 값을 체크한다
        if (tableID == 300080065 && g_iQuickBattleEnable == 1)
        { //활성화  그리고 기간이 남아있다
            return true;
        }
        
        if (g_listRecvPeriodItems.ContainsKey((long)tableID))
        {
            DateTime kDateTime = DateTime.Parse(g_listRecvPeriodItems[(long)tableID].strEndTime);

            if(GlobalUtils.GetNowTime(false) < kDateTime)
            {//기간내
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// Handles a VIP grade from the server. A negative g_iVipGrade is first clamped to 0, and
    /// nothing happens unless the new grade is higher. In the loading scene or during a game, the
    /// grade is stored at once with no panel. In the shop, the panel is shown going from the
    /// current grade to the new one. Anywhere else, the value is left in
    /// SceneMain.g_iVipLevelUpValue and g_iVipGrade does not change here. If the prefab cannot be
    /// loaded, nothing happens, not even the grade update. For example, grade 2 and nowVip 4 in the
    /// shop show a panel from 2 to 4.
    /// </summary>
    static public void VipLevelUp(int nowVip)
    {
        // 연출 준비.
        if (m_VipLevelUpPrefab == null)
            m_VipLevelUpPrefab = ResourceManager.Load<VipLevelUp>("LocalWidget/Panel_VipLevelUp", false);

        if (m_VipLevelUpPrefab == null)
            return;

        // 오류 체크
        if (g_iVipGrade < 0)
            g_iVipGrade = 0;

        // 찾았다.
        if (g_iVipGrade < nowVip)
        {
            // 로비 스위칭 중이거나, 본게임 진행중이면 현재 레벨을 즉시 반영한다.
            if (Application.loadedLevelName.Equals("SceneLoading") || GameManager.g_bGameStart)
            {
                g_iVipGrade = nowVip;
            }
            else
            {
                // 로비에서 레벨업을 진행한다. 
                if (SceneShop.instance != null)
                {
                    ShowVipLevelUpPanel(nowVip);
                }
                else
                {
                    // 현재 로비라면 VIP 조작 패킷을 보낼 시기가 없다.
                    SceneMain.g_iVipLevelUpValue = nowVip;
                }
            }
        }
    }

    /// <summary>
    /// The level-up panel (loaded by VipLevelUp) over the message box root; it shows the old and new
    /// grade and takes the new one.
    /// </summary>
    public static void ShowVipLevelUpPanel(int ChangeLevel)
    {
        // Instantiates the cached prefab under the message box root with unit scale and zero local
        // position, so it sits at the root's origin. It must run after VipLevelUp has loaded the
        // prefab; otherwise it returns without showing anything.
        if (m_VipLevelUpPrefab == null)
            return;

        VipLevelUp panel = UnityEngine.Object.Instantiate(m_VipLevelUpPrefab) as VipLevelUp;
        panel.transform.parent = DynamicUIManager.g_MessageBoxRoot;
        panel.transform.localScale = Vector3.one;
        panel.transform.localPosition = Vector3.zero;
        panel.SetVipLevel(g_iVipGrade, ChangeLevel);
    }

    /// <summary>
    /// ClearAllRecvData resets g_iRevivalCash to 0 and g_bNeedMissionSelect, declared further down,
    /// to true.
    /// </summary>
    public static int g_iRevivalCash = 0;

    public static int g_iPartyEquipGroupNo = 0;
    public static int g_iPartyEquipGroupCount = 3;

    public static int g_iDailyReviveCount = 0;
    public static NPCData g_BossData = null;

    public static int g_iEvolutionDungeonLifeTicketCount = 0; // 진화던전 라이프 스틱 갯수.
    public static DateTime g_dateEvolutionDungeonLifeTicketLastUseDate; // 진화던전 라이프 스틱 마지막 사용 시간. ( 10분단위로 1씩 찬다 )

    public static int g_iGuildBuffGold = 0;
    public static int g_iGuildExp = 0;
    public static int hero_exp = 0;
    public static int npc_exp = 0;
    public static bool g_bIsShowLoginPackagePopup = false;
    public static bool g_bNeedMissionSelect = true;
    public static long g_MatchSeq = -1;
    public static RecvGuildCheckData g_RecvGuildCheckData = new RecvGuildCheckData();
    public static RecvGuildMainData g_RecvGuildMainData = null;
    public static List<RecvGuildAttackLogData> g_RecvGuildAttackLogData = new List<RecvGuildAttackLogData>();
    public static List<CharKey> g_GuildBattleUserNpcList = new List<CharKey>();
    public static List<CharKey> g_GuildBattleUserNpcListMy = new List<CharKey>();
    public static List<CharKey> g_GuildBattleUserNpcListEnemy = new List<CharKey>();
    public static long g_GuildBattleUserNpcEnemySeq = 0;
    public static int g_GuildBattleUserNpcEnemyStarCount = 0;
    public static bool g_GuildBattleBool = false;
    public static Dictionary<long, RecvNpcData> g_RecvGuildBattleUserNpcListEnemy = new Dictionary<long, RecvNpcData>();
    public static long g_TaretKey = -1;
    public static int g_battle_time = -1;
    public static bool g_NoAwakeSendMatchInfo = false;
    public static int g_GuildBattleGetheart = -1;
    public static int g_GuildBattleGetheartPost = -1;
    public static int g_GuildBattleGetStar = -1;
    public static RecvGuildBuffData g_RecvGuildBuffData = null;
    public static Dictionary<uint, GuildShopData> g_GuildShopList = new Dictionary<uint, GuildShopData>();
    public static List<GuildShopData> g_GuildShopListSort = new List<GuildShopData>();
    public static bool g_season_reward = false;
    /// <summary>
    /// Set once at class initialisation to 5,000,000 seconds, about 57.9 days, after that moment.
    /// </summary>
    public static DateTime g_season_time = DateTime.Now.AddSeconds(5000000);
    public static bool g_guild_battle_reward = false;
    public static List<RecvGuildBattleMatchData> g_GuildBattleMatchListSort = new List<RecvGuildBattleMatchData>();
    public static int g_strEnemyGuildTableID = 0;
    public static string g_strEnemyNickName = string.Empty;
    public static int g_strEnemyPvpRank = 0;
    public static bool g_bShowShopPPL_Button = false;
    public static string g_strBeforeUserNickName = string.Empty;

    /// <summary>
    /// These methods only toggle rotation on the camera singleton, and do nothing when no
    /// TargetAttachCamera instance exists.
    /// </summary>
    public static void PauseCameraMove()
    {
        if (TargetAttachCamera.kInst != null)
            TargetAttachCamera.kInst.m_bEnableRotate = false;
    }

    public static void ResumeCameraMove()
    {
        if (TargetAttachCamera.kInst != null)
            TargetAttachCamera.kInst.m_bEnableRotate = true;
    }

    /// <summary>
    /// Each key is optional. vip_grade goes through VipLevelUp, so a lower or equal grade changes
    /// nothing. rebirth_cnt replaces the -1 default of g_iVipReviveCount, which marks a count the
    /// server never sent.
    /// </summary>
    public static void VipPointSet(JSONObject jsonObject)
    {
        if (jsonObject.ContainsKey("vip_point"))
            g_iVipPoint = (int)jsonObject.GetNumber("vip_point");


        // 레벨업 코드 추가.
        if (jsonObject.ContainsKey("vip_grade"))
            VipLevelUp((int)jsonObject.GetNumber("vip_grade"));

        // 입장제한?
        if (jsonObject.ContainsKey("rebirth_cnt"))
            g_iVipReviveCount = (int)jsonObject.GetNumber("rebirth_cnt");
    }

    /// <summary>
    /// Returns Progress for any mission that has no local input data, including every mission
    /// before any data is stored.
    /// </summary>
    public static eMissionState GetMissionState(int missionID)
    {
        if (g_dicMissionInputData != null && g_dicMissionInputData.ContainsKey(missionID))
            return (eMissionState)g_dicMissionInputData[missionID].missionState;

        return eMissionState.Progress;
    }
}
