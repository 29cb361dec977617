using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON; //https://code.google.com/p/json-unity-object-notation/wiki/Examples

 /// <summary>
 /// network 패킷을 통한 통신을 하는 곳에서 필요한 처리만 넣어둡니다.
 /// (각각의 method 설명을 자세하게 적어 줍니다.)
 /// </summary>
public class CommonWebPacketProcess : MonoBehaviour
{
    //########## 기본 함수 ##########

    static private CommonWebPacketProcess Instance = null;

    /// <summary>
    /// Shared single-shot callback used by the CharInfo, CharInfo_OnlyNpc and MissionSelect
    /// requests and by SetCallbackFun. CallCallBackFun runs it and clears it, so whichever of those
    /// replies arrives first consumes it. Recv_Packet_MissionSelect is also reached from the
    /// mission completion coroutine, so a callback stored here can fire from that path too.
    /// </summary>
    private PacketLogicCallbackFun m_funcCallBack;
    private PacketLogicCallbackFun m_funcFailCallBack;
    /// <summary>
    /// Callback for the index-based mission update. It is assigned on every send, even when the
    /// argument is null, so with several updates in flight the value left by the last send is the
    /// one the first successful reply runs and clears.
    /// </summary>
    private PacketLogicCallbackFun m_funcMissionUpdateCallBack;
    /// <summary>
    /// Run once at the very end of the completion coroutine, after every reward effect has finished
    /// its wait. It is cleared only on result 1, so on a failure it stays stored until the next
    /// completion request overwrites it.
    /// </summary>
    private PacketLogicCallbackFun m_funcMissionCompleteCallBack;
    /// <summary>
    /// First of three independent slots filled by Send_Packet_GuildBattleCheck. A null argument
    /// leaves an earlier value in place. A success reply runs all three in order, while result -19
    /// runs only this slot and the second one.
    /// </summary>
    private PacketLogicCallbackFun m_funcGuildBattleCheckCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleCheckCallBack2;
    private PacketLogicCallbackFun m_funcGuildBattleCheckCallBack3;
    /// <summary>
    /// Replaced only when a non-null function is passed. When an apply attempt fails with -11 for a
    /// master or submaster, this value is handed to a new GuildBattleCheck as that request's first
    /// callback.
    /// </summary>
    private PacketLogicCallbackFun m_funcGuildBattleApplyCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleApplyCancelCallBack;
    /// <summary>
    /// Match info callbacks run in this order, after the whole match_info block and both user lists
    /// have been stored.
    /// </summary>
    private PacketLogicCallbackFun m_funcGuildBattleMatchInfoCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleMatchInfoCallBack2;
    /// <summary>
    /// Stored by Send_Packet_GuildBattleAttackLog and run by a successful log reply after the log
    /// list has been rebuilt.
    /// </summary>
    private PacketLogicCallbackFun m_funcGuildBattleAttackLogCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleReadyCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleUserNpcListCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleUserNpcListEnemyCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleAttackCallBack;
    /// <summary>
    /// Run on a successful attack result, after the TCP info update and after the win or lose
    /// effect has been started.
    /// </summary>
    private PacketLogicCallbackFun m_funcGuildBattleAttackResultSuccessCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleAttackResultFailCallBack;
    private PacketLogicCallbackFun m_funcGuildBattleRewardCallBack;
    private PacketLogicCallbackFun m_funcGuildBuffCallBack;
    private PacketLogicCallbackFun m_funcGuildBuffInitCallBack;
    private PacketLogicCallbackFun m_funcGuildBuffLevelUpCallBack;
    private PacketLogicCallbackFun m_funcPGuildAttendCheckCallBack;
    private PacketLogicCallbackFun m_funcPGuildShopListCallBack;
    private PacketLogicCallbackFun m_funcGuildAttendRewardListCallBack;
    private PacketLogicCallbackFun m_funcGuildAttendRewardCallBack;
    private PacketLogicCallbackFun m_funcGuildDungeonCheckCallBack;
    private PacketLogicCallbackFun m_funcGuildDonationCallBack;
    /// <summary>
    /// Copied from the isExit argument on each attack-result send that gets past the dummy and
    /// g_GuildBattleBool checks. When it is true, a successful reply also closes all GuildBattleTcp
    /// connections.
    /// </summary>
    private bool m_bExisGuildBattleAttackResult;
    private PacketLogicCallbackFun m_funcGuildBattleMatchListCallBack;
    /// <summary>
    /// Together with m_OrderAdd, this remembers the flag and the direction of the last item-order
    /// change. Recv_Packet_ItemOrderFlag uses them to build its PlayerPrefs key and to choose which
    /// timestamp to store.
    /// </summary>
    private OrderType m_OrderType;
    private bool m_OrderAdd;
    /// <summary>
    /// Mission IDs taken from the comma-separated string of the last completion request. The reply
    /// handler looks up each one as a key inside the results objects and sets the array to null
    /// once it is done.
    /// </summary>
    private string[] m_arrMissionCompleteTargetIndex;
    /// <summary>
    /// Stored with each completion request and reset to zero after its reply has been handled.
    /// </summary>
    private int m_iMissionCompleteRewardGachaCount;
    /// <summary>
    /// Wait gate for the completion coroutine. It is set before each reward effect is played and
    /// cleared only through MissionCompleteUpdateEndFunc, so until that call the coroutine yields
    /// one frame at a time.
    /// </summary>
    private bool m_bWaitMissionCompleteUpdate;
    /// <summary>
    /// Package type of the most recent shop purchase request. The purchase reply passes it to
    /// ServiceManager together with the currency that was spent.
    /// </summary>
    private GuildEnum.GuildShopPackageType eGuildShopPackageType = GuildEnum.GuildShopPackageType.None;

    /// <summary>
    /// Lazy accessor. The first read while Instance is null searches the scene with
    /// FindObjectOfType and caches the result. If no such component exists, it returns null and
    /// searches again on the next read.
    /// </summary>
    static public CommonWebPacketProcess kInst
    {
        get
        {
            if(Instance == null)
            {
                Instance = FindObjectOfType(typeof(CommonWebPacketProcess)) as CommonWebPacketProcess;
            }

            return Instance;
        }
    }

    /// <summary>
    /// 초기화입니다.(안쓰도록 합시다.)
    /// </summary>
    void Awake() { }

    /// <summary>
    /// Dropping the cached reference makes the next kInst read search the scene again instead of
    /// returning a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
    }

	/// <summary>
	/// Unity calls this when the application gains or loses focus. Regaining focus clears the IAP
	/// manager's flag for waiting on the game server.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == true)
        {
            NMIAPManager.WaitingRegistReponseFromGameServer = false;
        }
        else
        {
            // 게임중이면 POPUP띄움
            if (
                GameManager.instance != null &&
                GameManager.instance.m_gamePanel != null &&
                GameManager.g_bGameStart == true &&
                ChattingPanel.instance != null && ChattingPanel.instance.gameObject.activeInHierarchy == false
                )
            {
                // DontRequireReceiver keeps SendMessage quiet if no component on the game panel
                // has an OnClickPause method.
                GameManager.instance.m_gamePanel.SendMessage("OnClickPause", SendMessageOptions.DontRequireReceiver);
            }
        }

        Debug.Log("OnApplicationFocus : " + focusStatus);
    }

    //########## CHARINFO 패킷 ##########

    /// <summary>
    /// 캐릭정보를 요청합니다.
    /// 조건등에 사용되는 packet이기 때문에 이 함수는 꼭 필요합니다.
    /// </summary>
    public void Send_Packet_CharInfo(PacketLogicCallbackFun func = null)
    {        
        // The loading icon shown here is hidden at the top of Recv_Packet_CharInfo, before the
        // reply is parsed, so it is hidden even when parsing fails.
        DataLoadingIcon.ShowLoadingIcon(true);
        string protocol = "Packet_CharInfo";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "USERDB", RecvGlobalValue.g_iUserDBID },
            { "SESSION", RecvGlobalValue.g_iSessionID },
        }.ToString();

        // m_funcCallBack is assigned after the send, and it is assigned even when func is null,
        // which discards any callback an earlier shared-slot request had left.
        WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_CharInfo);
        m_funcCallBack = func;

        // Resets g_bNeedRefreshInfo_Cancel as soon as the request is issued, not when the reply
        // arrives.
        RecvGlobalValue.g_bNeedRefreshInfo_Cancel = false;
    }

    private void Recv_Packet_CharInfo(string packet)
    {
        Debug.Log("------------ CharInfo ------------");
        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // Only result 1 updates state and runs the callback. -100 calls the reconnect
            // exception, and any other value is ignored, which leaves m_funcCallBack stored for a
            // later reply.
            int result = (int)jsonObject.GetNumber("result");
            if (result == 1)
            {
                // Items, npcs and period items are handed to the RecvGlobalValue setters.
                // SetRecvNpcData gets null as its second argument here, while
                // Recv_Packet_FriendVisitSelect passes its own local dictionary.
                JSONArray jsonArray = jsonObject.GetArray("items");
                JSONArray jsonArrayNpcs = jsonObject.GetArray("npcs");
                JSONArray jsonArrayPeriodItem = jsonObject.GetArray("period_item");

                RecvGlobalValue.SetRecvItemData(jsonArray);
                RecvGlobalValue.SetRecvNpcData(jsonArrayNpcs, null);
                RecvGlobalValue.SetRecvPeriodItemData(jsonArrayPeriodItem);

                int collection = 0;
				// A positive collection count marks the guidebook button as new and asks for the
				// collection data to be loaded. A count of zero, or a reply without the key,
				// leaves both flags as they were.
				if (jsonObject.ContainsKey("collection"))
				{
					collection = (int)jsonObject.GetNumber("collection");
					if (collection > 0)
					{
                        // newIconSet is built here if SceneMain has not built it yet, so the
                        // indexer below always has a dictionary to write into.
                        if (SceneMain.newIconSet == null)
                            SceneMain.SetNewIconList();

						SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Guidebook] = true;
                        // 콜렉션 인포를 받아와야 메인화면 뜰때 아이콘 표시됨
                        RecvGlobalValue.g_bNeedCollectionDataLoad = true;
					}
				}

                // Main-menu icons are refreshed only on the main scene, outside a running game,
                // and when SceneMain.instance exists.
                if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && !GameManager.g_bGameStart && SceneMain.instance != null)
                    SceneMain.instance.SetNewIconInMainButton();

                // Units are rebuilt from the freshly stored item and npc data before the callback
                // runs, so the callback sees the updated units.
                RecvGlobalValue.UnitUpdateFromRecvData();
                CallCallBackFun();
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
        }
    }

    //########## CHARINFO_ONLYNPC 패킷 ##########

    /// <summary>
    /// 캐릭정보(Npc 정보만)를 요청합니다.
    /// 조건등에 사용되는 packet이기 때문에 이 함수는 꼭 필요합니다.
    /// </summary>
    public void Send_Packet_CharInfo_OnlyNpc(PacketLogicCallbackFun func)
    {
        DataLoadingIcon.ShowLoadingIcon(true);
        string protocol = "Packet_CharInfo_OnlyNpc";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "USERDB", RecvGlobalValue.g_iUserDBID }
        }.ToString();

        WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_CharInfo_OnlyNpc);
        m_funcCallBack = func;
    }

    private void Recv_Packet_CharInfo_OnlyNpc(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        Debug.Log("------------ CharInfo_OnlyNpc ------------");

        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // Unlike the full request, this handler does not read a result code. Any reply that
            // parses replaces the npc data and runs the callback.
            JSONArray jsonArray = jsonObject.GetArray("npcs");

            RecvGlobalValue.SetRecvNpcData(jsonArray, null);

            int collection = 0;
			if (jsonObject.ContainsKey("collection"))
			{
				collection = (int)jsonObject.GetNumber("collection");
				if (collection > 0)
				{
					// This path writes to newIconSet without creating it, so
					// SceneMain.SetNewIconList must have run before this reply arrives.
					SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Guidebook] = true;
                    // 콜렉션 인포를 받아와야 메인화면 뜰때 아이콘 표시됨
                    RecvGlobalValue.g_bNeedCollectionDataLoad = true;
				}
			}

            if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && !GameManager.g_bGameStart)
                SceneMain.instance.SetNewIconInMainButton();

            // Units are updated from the new npc data before the shared callback is run, in the
            // same order as in Recv_Packet_CharInfo.
            RecvGlobalValue.UnitUpdateFromRecvData();
            CallCallBackFun();
        }
    }

    //########## MISSION 패킷 ##########

    /// <summary>
    /// 미션을 업데이트 합니다.
    /// </summary>
    public void Send_Packet_MissionUpdate(eMissionType missionType, long getCount = 1, int iClass = 0, int iCheckValue = 0, PacketLogicCallbackFun func = null, bool skipCheckingCutScene = false)
    {
        // Counts below 1 are dropped before any mission is examined, so a call with getCount 0
        // changes nothing locally and sends nothing to the server.
        if (getCount < 1)
            return;

        // The first pass collects the NextMissionID of every mission that is awaiting its reward,
        // chains to a next mission and has NextAdd 0. Non-quest missions with those IDs are
        // skipped in the second pass, so a chained mission gains no progress while its predecessor
        // still sits in GettingReward.
        Dictionary<int, bool> beforeMissionIDs = new Dictionary<int, bool>();
        foreach (KeyValuePair<int, MissionDataLocal> kv in RecvGlobalValue.g_dicMissionInputData)
        {
            if (kv.Value.missionState == MissionState.GettingReward && kv.Value.tableData.NextMissionID > 0 && kv.Value.tableData.NextAdd == 0
                && beforeMissionIDs.ContainsKey(kv.Value.tableData.NextMissionID) == false)
            {
                beforeMissionIDs.Add(kv.Value.tableData.NextMissionID, true);
            }
        }

        // 몇개의 미션으로 인해 type별 카운트가 계속 증가 하는지 확인 할수있게 합니다.
        foreach (KeyValuePair<int, MissionDataLocal> kv in RecvGlobalValue.g_dicMissionInputData)
        {
            // 메인퀘스트시 해당 메인퀘스트만 연산
            if (kv.Value.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest)
            {
                // Quest-category missions are counted only inside the current quest's subcategory,
                // only when they are the current quest itself or sit at MAX_MISSION_ORDER, and
                // only while they are Doing. This reads MissionQuestPanel.g_kCurrQuestMissionData,
                // which Recv_Packet_MissionSelect sets whenever its list holds quest missions.
                if (kv.Value.m_iSubCategoryNo != MissionQuestPanel.g_kCurrQuestMissionData.SubCategoryNo)
                    continue;
                if (kv.Value.tableData.ID != MissionQuestPanel.g_kCurrQuestMissionData.ID
                    && kv.Value.tableData.MissionOrder != MissionQuestPanel.MAX_MISSION_ORDER)
                    continue;
                if (kv.Value.missionState != MissionState.Doing)
                    continue;
            }
            else if (beforeMissionIDs.ContainsKey(kv.Value.tableData.ID) == true)
            {
                continue;
            }

            MissionDataLocal data = kv.Value;
            bool checkClass = true;
            bool checkValue = true;

            // A mission qualifies only for its own mission type. The class check and value check
            // below narrow the match further.
            if (data.tableData.missionType != missionType)
                continue;
            // JobClass 0 accepts any class. A positive JobClass must equal iClass, so JobClass 2
            // with iClass 1 fails the class check.
            if (data.tableData.JobClass > 0)
            {
                if (data.tableData.JobClass != iClass)
                    checkClass = false;
            }
            // Level-up missions accept any value at or above their threshold. With CheckValue 30,
            // iCheckValue 30 or 45 passes and 29 fails.
            if (missionType == eMissionType.Mission_Knight_LevelUp
                || missionType == eMissionType.Mission_Archer_LevelUp
                || missionType == eMissionType.Mission_Mage_LevelUp)
            {
                if (data.tableData.CheckValue > iCheckValue)
                    checkValue = false;
            }
            else if (missionType == eMissionType.Mission_PVP_Score)
            {
                // PVP score missions pass only when the reported score is strictly greater than a
                // positive CheckValue. With CheckValue 1000, a score of 1000 fails and 1001
                // passes. CheckValue 0 accepts any score.
                if (data.tableData.CheckValue > 0
                    && data.tableData.CheckValue >= iCheckValue)
                    checkValue = false;
            }
            else
            {
                // Every other type needs an exact match when CheckValue is positive. Tutorial
                // missions, for example, are compared with the flag passed by
                // Send_Packet_TutorialEndFlag. CheckValue 0 accepts any value.
                if (data.tableData.CheckValue > 0)
                {
                    if (data.tableData.CheckValue != iCheckValue)
                        checkValue = false;
                }
            }

            //  조건 모두 통과했을 경우
            if (checkClass == true && checkValue == true && data.missionState == MissionState.Doing)
            {
                // Progress is added only while below TypeValue and is then clamped. With TypeValue
                // 10, TypeCount 8 and getCount 5, the sum is 13, it is clamped to 10, and the
                // mission moves to GettingReward.
                if (data.TypeCount < data.tableData.TypeValue)
                {
                    data.TypeCount += (int)getCount;
                    if (data.TypeCount >= data.tableData.TypeValue)
                    {
                        data.missionState = MissionState.GettingReward;
                        data.TypeCount = data.tableData.TypeValue;

                        // 미션 완료 공지용 체크
                        if (!skipCheckingCutScene)
                            CutScene.MissionFinishQueuing(data);

                        // Each finished mission lights the newIconSet flag for the main-menu
                        // button of its category. The main buttons are then refreshed if
                        // SceneMain.instance exists.
                        if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionPeriod)
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionPeriod] = true;

                        if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionAchievement)
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionAchievement] = true;

                        if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest)
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionQuest] = true;

                        if (SceneMain.instance != null)
                            SceneMain.instance.SetNewIconInMainButton();

                    }
                    // Each matched mission sends its own Packet_MissionUpdate with the raw
                    // getCount, not the clamped delta, and with the same func. That happens even
                    // when the count has just reached the target.
                    ServiceManager.gohPlugin.checkSendingFreaturedByMissionData(data.tableData);
                    Send_Packet_MissionUpdate(data.tableData.ID, getCount, func);

                    // Debug line of the form "<start dungeon id>. <category><name>  [count /
                    // target] Ing", with " (reward gogo)" appended once the target has been
                    // reached.
                    string str = string.Empty;
                    str = RecvGlobalValue.g_iStartDungeonTableID + ". " + data.eMainCategoryNo.ToString() + "<" + data.tableData.Name + ">" + "  [" + data.TypeCount.ToString("N0") + " / " + data.tableData.TypeValue.ToString("N0") + "] " + "Ing";
                    if (data.TypeCount >= data.tableData.TypeValue)
                        str = str + " (reward gogo)";
                    s.dbg(s.LogType.Mission, str);
                }
                else
                {
                    // A Doing mission whose count is already at or above TypeValue is moved to
                    // GettingReward without sending anything to the server.
                    data.missionState = MissionState.GettingReward;
                }
            }
        }
    }

    /// <summary>
    /// 미션을 업데이트 합니다.
    /// </summary>
    public void Send_Packet_MissionUpdate(long index, long getCount, PacketLogicCallbackFun func = null)
    {
        // Reports progress for a single mission ID. The reply may carry the server's current
        // record for that mission in missionsel.
        string protocol = "Packet_MissionUpdate";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
            { "SESSION", RecvGlobalValue.g_iSessionID },
            { "INDEX", index },
            { "VALUE", getCount }
        }.ToString();

        // This send passes explicit flags to SendPacket and shows no loading icon, unlike most
        // requests here.
        WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_MissionUpdate, null, true, false);
        // Assigned even when func is null, so a later update without a callback clears one stored
        // by an earlier update.
        m_funcMissionUpdateCallBack = func;
    }

    private void Recv_Packet_MissionUpdate(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);

        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            if (result == 1)
            {
                // Any successful update marks the mission list as needing a refetch.
                // Recv_Packet_MissionSelect sets this flag back to false.
                RecvGlobalValue.g_bNeedMissionSelect = true;
                if (jsonObject.ContainsKey("missionsel"))
                {
                    JSONObject jsonObject_missionsel = jsonObject.GetObject("missionsel");
                    // A missionsel object without mission_index ends the handler early, right
                    // after running and clearing the update callback.
                    if (!jsonObject_missionsel.ContainsKey("mission_index"))
                    {
                        if (m_funcMissionUpdateCallBack != null)
                            m_funcMissionUpdateCallBack(); //  메세지박스출력 이후 리턴
                        m_funcMissionUpdateCallBack = null;
                        return;
                    }
                    // The reported mission replaces or adds its local entry. Unlike MissionSelect,
                    // category and subcategory are taken from the table row here, not from the
                    // reply.
                    int key = (int)jsonObject_missionsel.GetNumber("mission_index");
                    MissionData tableData;

                    if (GameFramework.Instance._MissionTable.GetData(key, out tableData))
                    {
                        MissionDataLocal data = new MissionDataLocal();
                        data.tableData = tableData;
                        data.TypeCount = (int)jsonObject_missionsel.GetNumber("mission_value");
                        data.eMainCategoryNo = tableData.eMainCategoryNo;
                        data.m_iSubCategoryNo = tableData.SubCategoryNo;
                        data.missionState = (MissionState)(int)jsonObject_missionsel.GetNumber("mission_state");

                        if (data.missionState == MissionState.GettingReward)
                        {
                            if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionPeriod)
                                SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionPeriod] = true;

                            if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionAchievement)
                                SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionAchievement] = true;

                            if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest)
                                SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionQuest] = true;

                            if (SceneMain.instance != null)
                                SceneMain.instance.SetNewIconInMainButton();
                        }

                        if (RecvGlobalValue.g_dicMissionInputData.ContainsKey(key))
                            RecvGlobalValue.g_dicMissionInputData[key] = data;
                        else
                            RecvGlobalValue.g_dicMissionInputData.Add(key, data);

                        // Walks down from the reported ID to the previous multiple of 100 and
                        // marks each lower table mission in that block as awaiting its reward.
                        // With ID 1203 it checks 1202 and 1201 and stops at 1200. With ID 1200 it
                        // starts at 1199 and walks down to 1101.
                        key--;
                        // 10단위 남을때 까지 미션이 존재하지 않는다면 더이상 처리하지 않는다.
                        while (key % 100 > 0)
                        {
                            // 달성한 미션이라면 아래로 봐줄 필요 없다.
                            // 하지만 데이타가 없으므로 한번만 체크하자
                            if (RecvGlobalValue.g_dicMissionInputData.ContainsKey(key) && RecvGlobalValue.g_dicMissionInputData[key].missionState > MissionState.Doing)
                            {
                                key--;
                                continue;
                            }
                            MissionData temp;

                            // 해당 미션을 이미 받았는지 체크
                            if (GameFramework.Instance._MissionTable.GetData(key, out temp))
                            {
                                // A lower mission is written as fully done, with TypeCount set to
                                // TypeValue and state GettingReward. This overwrites any Doing
                                // entry that was stored for it.
                                MissionDataLocal dataFoward = new MissionDataLocal();
                                dataFoward.tableData = temp;
                                dataFoward.TypeCount = temp.TypeValue;
                                dataFoward.eMainCategoryNo = temp.eMainCategoryNo;
                                dataFoward.m_iSubCategoryNo = temp.SubCategoryNo;
                                dataFoward.missionState = MissionState.GettingReward;

                                if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionPeriod)
                                    SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionPeriod] = true;

                                if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionAchievement)
                                    SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionAchievement] = true;

                                if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest)
                                    SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionQuest] = true;

                                if (SceneMain.instance != null)
                                    SceneMain.instance.SetNewIconInMainButton();

                                if (RecvGlobalValue.g_dicMissionInputData.ContainsKey(key))
                                    RecvGlobalValue.g_dicMissionInputData[key] = dataFoward;
                                else
                                    RecvGlobalValue.g_dicMissionInputData.Add(key, dataFoward);
                            }

                            key--;
                        }
                    }
                }

                // On result 1 the update callback runs and is cleared, whether or not the reply
                // contained a mission.
                if (m_funcMissionUpdateCallBack != null)
                    m_funcMissionUpdateCallBack(); //  메세지박스출력 이후 리턴
                m_funcMissionUpdateCallBack = null;
            }
            else if (result == -1)
            {
                // -1 calls ExceptionCall with no message. The callback stays stored in both
                // failure branches.
                GameFramework.Instance.ExceptionCall();
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
        }
    }

    //########## MISSION_SELECT 패킷 ##########

    /// <summary>
    /// 유저의 미션목록을 요청합니다.
    /// MissionPanel, MissionAchievementPanel, MissionPeriodPanel에서 호출됩니다.
    /// </summary>
    public void Send_Packet_MissionSelect(PacketLogicCallbackFun func = null)
    {
        string protocol = "Packet_MissionSelect";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
        }.ToString();
        Debug.Log(body);

        WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_MissionSelect);
        // g_bPacketLoad and the loading icon are raised after the send and lowered at the top of
        // Recv_Packet_MissionSelect.
        RecvGlobalValue.g_bPacketLoad = true;
        DataLoadingIcon.ShowLoadingIcon(true);
        m_funcCallBack = func;
    }

    /// <summary>
    /// Public so the completion coroutine can feed it a body that holds only a missionsel array. No
    /// result key is read here, so that path and a real reply are handled the same way.
    /// </summary>
    public void Recv_Packet_MissionSelect(string packet)
    {
        MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_MissionSelect : " + packet);
        Debug.Log("------------ MissionSel ------------");
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonObject = JSONObject.Parse(packet);

        // Without a missionsel key, the stored missions are kept as they were, but the level-up
        // replay and the callback below still run.
        if (jsonObject != null && jsonObject.ContainsKey("missionsel"))
        {
            RecvGlobalValue.g_bNeedMissionSelect = false;

            //  초기화
            if (RecvGlobalValue.g_dicMissionInputData == null)
                RecvGlobalValue.g_dicMissionInputData = new Dictionary<int, MissionDataLocal>();
            else
                RecvGlobalValue.g_dicMissionInputData.Clear();

            JSONArray jsonArray_missionsel = jsonObject.GetArray("missionsel");
            List<MissionDataLocal> listMissionQuest = new List<MissionDataLocal>();
            for (int i = 0; i < jsonArray_missionsel.Length; i++)
            {
                JSONObject jsonObject_missionsel = jsonArray_missionsel[i].Obj;

                int key = (int)jsonObject_missionsel.GetNumber("mission_index");
                MissionData tableData;

                // Missions whose index is not in the client mission table are dropped without
                // notice.
                if (GameFramework.Instance._MissionTable.GetData(key, out tableData))
                {
                    MissionDataLocal data = new MissionDataLocal();
                    data.tableData = tableData;
                    data.TypeCount = (int)jsonObject_missionsel.GetNumber("mission_value");
                    // Category and subcategory come from the reply's mission_tap and
                    // mission_sub_tap fields, not from the table row.
                    data.eMainCategoryNo = (MissionData.MissionMainCategory)(int)jsonObject_missionsel.GetNumber("mission_tap");
                    data.m_iSubCategoryNo = (int)jsonObject_missionsel.GetNumber("mission_sub_tap");
                    data.missionState = (MissionState)(int)jsonObject_missionsel.GetNumber("mission_state");

                    if (data.missionState == MissionState.GettingReward)
                    {
                        if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionPeriod)
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionPeriod] = true;

                        if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionAchievement)
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionAchievement] = true;

                        if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest)
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionQuest] = true;

                        if (SceneMain.instance != null)
                            SceneMain.instance.SetNewIconInMainButton();
                    }

                    if (RecvGlobalValue.g_dicMissionInputData.ContainsKey(key))
                        RecvGlobalValue.g_dicMissionInputData[key] = data;
                    else
                        RecvGlobalValue.g_dicMissionInputData.Add(key, data);

                    // Quest missions are collected so the current quest can be chosen after
                    // sorting.
                    if (data.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest)
                        listMissionQuest.Add(data);
                }

            }
            //  서브카테고리순 정렬
            listMissionQuest.Sort(GameUtil.SortMissionQuestSubCategory);

            //  수행가능한 퀘스트들을 처리해줘야함..
            MissionQuestPanel.g_kCurrQuestMissionData = null;
            // After sorting by subcategory, the first quest whose state value is below 2 becomes
            // current. If none qualify, the last quest in sorted order is used. With no quest
            // missions at all, the current quest stays null.
            for(int i = 0; i < listMissionQuest.Count; ++i)
            {
                if ((int)listMissionQuest[i].missionState < 2)
                {
                    MissionQuestPanel.g_kCurrQuestMissionData = listMissionQuest[i].tableData;
                    break;
                }
            }

            if (MissionQuestPanel.g_kCurrQuestMissionData == null && listMissionQuest.Count > 0)
                MissionQuestPanel.g_kCurrQuestMissionData = listMissionQuest[listMissionQuest.Count - 1].tableData;
        }

        // Cut-scene checking is turned off for level-up, and then the level-up action is replayed
        // for g_iSelectClass. This happens on every call, including calls whose reply had no
        // missionsel.
        ActionManager.kInst.setSkipCheckingCutScene(eGameEventAction.Action_Levelup, true);
        ActionManager.kInst.Play(eGameEventAction.Action_Levelup, RecvGlobalValue.g_iSelectClass, 0, 0, 0);

        CallCallBackFun();
    }

    //########## MISSION_COMPLETE 패킷 ##########

    /// <summary>
    /// 단체 미션 달성 보상을 수령합니다.
    /// </summary>
    /// <param name="mission_index">송신할 미션목록의 문자열</param>
    public void Send_Packet_MissionComplete(string mission_index, int RewardGachaCount = 0, PacketLogicCallbackFun func = null)
    {
        // An empty list sends nothing. In offline mode nothing is sent or stored either, so the
        // callback never runs.
        if (mission_index == string.Empty)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string protocol = "Packet_MissionComplete";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "INDEX", mission_index }
            }.ToString();
            Debug.Log(protocol);
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_MissionComplete);
            RecvGlobalValue.g_bPacketLoad = true;

            // 서버와 통신할때만 로딩 아이콘 표시 해준다.
            DataLoadingIcon.ShowLoadingIcon(true);

            // IDs are split on commas so they can be matched against the reply: "101,102" becomes
            // "101" and "102".
            m_arrMissionCompleteTargetIndex = mission_index.Split(',');
            m_iMissionCompleteRewardGachaCount = RewardGachaCount;
            m_funcMissionCompleteCallBack = func;
        }
    }

    private void Recv_Packet_MissionComplete(string packet)
    {
        // Hands off to a coroutine so that the handler can wait across frames for reward effects
        // before it runs the callback.
        StartCoroutine(Recv_Packet_MissionComplete_Co(packet));
    }

    IEnumerator Recv_Packet_MissionComplete_Co(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);

        Debug.Log("------------ MissionCompleteSel ------------");
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // A reply without a result key skips the counting and the effects and goes straight to
            // the resultsend check.
            if (jsonObject.ContainsKey("result"))
            {
                int result = (int)jsonObject.GetNumber("result");

                if (result == 1)
                {
                    JSONArray results_Array = jsonObject.GetArray("results");
                    int results_Value = -1;
                    int iQuestMissionCompleteCount = 0;
                    int iDailyMissionCompleteCount = 0;
                    int iWeeklyMissionCompleteCount = 0;
                    int iMonthlyMissionCompleteCount = 0;
                    // For each results entry, the first requested ID found as a key is read and
                    // the inner loop stops, so each entry is credited to at most one mission. An
                    // entry {"101":1} with targets "101" and "102" counts 101 and moves on to the
                    // next entry.
                    for (int i = 0; i < results_Array.Length; ++i)
                    {
                        for (int j = 0; j < m_arrMissionCompleteTargetIndex.Length; ++j)
                        {
                            if (results_Array[i].Obj.ContainsKey(m_arrMissionCompleteTargetIndex[j]))
                            {
                                JSONObject m_resultsObj = results_Array[i].Obj;
                                results_Value = (int)m_resultsObj.GetNumber(m_arrMissionCompleteTargetIndex[j]);

                                // 완료된 목록
                                if (results_Value == 1)
                                {
                                    int iMissonID = (Convert.ToInt32(m_arrMissionCompleteTargetIndex[j]));
                                    MissionData mission_Tabledata = null;

                                    // Only IDs found in the mission table are reported, counted
                                    // and checked against dungeon-state completion. A completed ID
                                    // with no table row is passed over.
                                    if (GameFramework.Instance._MissionTable.GetData(iMissonID, out mission_Tabledata))
                                    {
                                        ServiceManager.kInst.MarbleLog_Mission(0, mission_Tabledata);

                                        // Quest completions count only within the current quest
                                        // subcategory and only for orders below MAX_MISSION_ORDER.
                                        if (mission_Tabledata.eMainCategoryNo == MissionData.MissionMainCategory.MissionQuest
                                         && mission_Tabledata.SubCategoryNo == MissionQuestPanel.g_kCurrQuestMissionData.SubCategoryNo
                                         && mission_Tabledata.MissionOrder < MissionQuestPanel.MAX_MISSION_ORDER)
                                        {
                                            iQuestMissionCompleteCount++;
                                        }
                                        
                                        // Period missions are tallied by subcategory, with 1, 2
                                        // and 3 feeding the daily, weekly and monthly counts. Any
                                        // other subcategory is not tallied.
                                        if (mission_Tabledata.eMainCategoryNo == MissionData.MissionMainCategory.MissionPeriod)
                                        {
                                            if (mission_Tabledata.SubCategoryNo == 1)
                                            {
                                                iDailyMissionCompleteCount++;
                                            }
                                            else if (mission_Tabledata.SubCategoryNo == 2)
                                            {
                                                iWeeklyMissionCompleteCount++;
                                            }
                                            else if (mission_Tabledata.SubCategoryNo == 3)
                                            {
                                                iMonthlyMissionCompleteCount++;
                                            }
                                        }

                                        GameFramework.Instance.checkComplete_eMissionType_Mission_CompleteDungeonState(mission_Tabledata);
                                    }
                                }

                                break;
                            }
                        }
                    }

                    // The embedded missionsel array is rewrapped as {"missionsel": [...]} and
                    // passed to Recv_Packet_MissionSelect. That call rebuilds the mission table
                    // and also runs m_funcCallBack if one is stored.
                    if (jsonObject.ContainsKey("missionsel"))
                    {
                        JSONArray jsonArray = jsonObject.GetArray("missionsel");
                        string body = new JSONObject(){ { "missionsel", jsonArray } }.ToString();
                        CommonWebPacketProcess.kInst.Recv_Packet_MissionSelect(body); // 미션 받은것 최신화
                    }

                    // Effects run strictly in the order quest, daily, weekly, monthly. Each one
                    // waits until the flag is cleared, so if MissionCompleteUpdateEndFunc is never
                    // called the coroutine keeps yielding and the completion callback does not
                    // run.
                    if (iQuestMissionCompleteCount > 0)
                    {
                        // Each effect sets the wait flag and yields frames until
                        // MissionCompleteUpdateEndFunc clears it (ActionManager, once the clears are counted).
                        m_bWaitMissionCompleteUpdate = true;

                        ActionManager.kInst.Play(eGameEventAction.Action_QuestMissionComplete, iQuestMissionCompleteCount);
                        while (m_bWaitMissionCompleteUpdate == true)
                            yield return null;
                    }

                    if (iDailyMissionCompleteCount > 0)
                    {
                        m_bWaitMissionCompleteUpdate = true;

                        // Every period clear also marks the mission list as needing a refetch
                        // before its effect plays.
                        RecvGlobalValue.g_bNeedMissionSelect = true;
                       
                        ActionManager.kInst.Play(eGameEventAction.Action_DailyMissionClear, iDailyMissionCompleteCount);
                        while (m_bWaitMissionCompleteUpdate == true)
                            yield return null;
                    }
                    
                    if (iWeeklyMissionCompleteCount > 0)
                    {
                        m_bWaitMissionCompleteUpdate = true;

                        RecvGlobalValue.g_bNeedMissionSelect = true;

                        ActionManager.kInst.Play(eGameEventAction.Action_WeeklyMissionClear, iWeeklyMissionCompleteCount);
                        while (m_bWaitMissionCompleteUpdate == true)
                            yield return null;
                    }
                    
                    if (iMonthlyMissionCompleteCount > 0)
                    {
                        m_bWaitMissionCompleteUpdate = true;

                        RecvGlobalValue.g_bNeedMissionSelect = true;

                        ActionManager.kInst.Play(eGameEventAction.Action_MonthlyMissionClear, iMonthlyMissionCompleteCount);
                        while (m_bWaitMissionCompleteUpdate == true)
                            yield return null;
                    }

                    // Reached only after all four optional waits have ended, so the caller is told
                    // about completion once every effect has finished.
                    if (m_funcMissionCompleteCallBack != null)
                        m_funcMissionCompleteCallBack(); //  메세지박스출력 이후 리턴
                    m_funcMissionCompleteCallBack = null;
                }
                else if (result == -1)
                {
                    // -1 and -100 raise exceptions and skip the completion callback, which stays
                    // stored.
                    GameFramework.Instance.ExceptionCall();
                }
                else if (result == -100)
                {
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                }
            }

            // 보상을 다 처리함.
            if (jsonObject.ContainsKey("resultsend"))
            {
                int iResultSend = (int)jsonObject.GetNumber("resultsend");

                if (iResultSend == 1)
                {
                    string strMissionType = string.Empty;

                    // The mission-type word in the banner comes from whichever mission panel
                    // exists, checked in the order shown. If no panel is open, the word is empty.
                    if(MissionPanel.instance != null)
                    {
                        strMissionType = StringManager.GetUIString(eUIString.UISTRING_TITLE6);
                    }
                    else if (MissionAchievementPanel.instance != null)
                    {
                        strMissionType = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME18);
                    }
                    else if (MissionQuestPanel.instance != null)
                    {
                        strMissionType = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME19);
                    }

                    TopMenuPanel.ShowMailNewIcon(true);
                    string strRewardFormat = StringManager.GetGameMessage(eGameMessage.MESSAGE_MISSION_COMPLETE_GET_REWARD);
                    string strReward = string.Format(strRewardFormat, strMissionType);
                    GameUtil.MessageTopView(GameUtil.GetLineFeed(strReward));
                }
            }
        }


        // Cleanup runs after every reply, including ones that do not parse, and only once all
        // waits above have ended.
        m_arrMissionCompleteTargetIndex = null;
        m_iMissionCompleteRewardGachaCount = 0;

        DataLoadingIcon.ShowLoadingIcon(false);
    }

    /// <summary>
    /// 미션 업데이트가 클라에서 모두 완료되었을 때 호출되는 함수
    /// </summary>
    public void MissionCompleteUpdateEndFunc()
    {
        // Releases the wait the completion coroutine is currently in. The next effect sets the
        // flag again before it starts its own wait.
        m_bWaitMissionCompleteUpdate = false;
    }

    /// <summary>
    /// Puts a callback in the shared m_funcCallBack slot without sending anything. The next
    /// CallCallBackFun from CharInfo, CharInfo_OnlyNpc or MissionSelect runs it.
    /// </summary>
    public void SetCallbackFun(PacketLogicCallbackFun func)
    {
        m_funcCallBack = func;
    }

    /// <summary>
    /// The callback is invoked and the slot is cleared afterwards. If the callback stores a new one
    /// through SetCallbackFun, the clear that follows wipes it.
    /// </summary>
    private void CallCallBackFun()
    {
        if (m_funcCallBack != null)
        {
            m_funcCallBack(); //  메세지박스출력 이후 리턴
            m_funcCallBack = null;
        }
    }

    //########## 유저 튜토리얼 완료 플레그 변경 ##############
    public void Send_Packet_TutorialEndFlag(int iFlag, PacketLogicCallbackFun func = null)
    {
        // Only logs the enum name that matches iFlag. A value outside TutorialType logs nothing
        // but is still processed below.
        foreach (TutorialType eFlag in System.Enum.GetValues(typeof(TutorialType)))
        {
            if ((int)eFlag == iFlag)
            {
                string str = string.Format("@@@ Send_Packet_TutorialEndFlag : {0} : {1}", eFlag.ToString(), iFlag);
                Debug.Log(str);
            }
        }

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            //  튜토리얼 완료 미션 처리
            Send_Packet_MissionUpdate(eMissionType.Mission_Tutorial, 1, 0, iFlag);

            // LocalDataUtil.SetTutorialType returns the new whole flag value. That value is stored
            // and sent as VALUE with option TYPE 1.
            RecvGlobalValue.g_tutorial_flag = (long)LocalDataUtil.SetTutorialType(iFlag);

            string protocol = "Packet_OptionChange";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "TYPE", 1 },
                { "VALUE", RecvGlobalValue.g_tutorial_flag }
            }.ToString();
            // No reply handler is given, so func runs right after sending rather than after the
            // server answers.
            WebPacketModule.kInst.SendPacket(protocol, body, null, null, false, true);

            if (func != null)
                func();
        }
    }



    //########## 아이템 주문서 완료 플레그 값 저장 ##############
    public void Send_Packet_ItemOrderFlag_Value(long iValue)
    {
        // Overwrites g_order_flag with iValue and sends it as option TYPE 2 with no reply handler.
        // In offline mode the local value is not changed either.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_order_flag = iValue;

            string protocol = "Packet_OptionChange";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "TYPE", 2 },
                { "VALUE", RecvGlobalValue.g_order_flag }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, null, null, false, true);
        }
    }

    //########## 아이템 주문서 완료 플레그 ##############
    public void Send_Packet_ItemOrderFlag(OrderType iFlag, bool bAdd = true)
    {
        // Adding a flag whose bit is already set in g_order_flag returns early, while clearing is
        // always sent. With g_order_flag 6 and a flag value of 2, a call with bAdd true returns
        // without sending.
        long ll_iFlag = (int)iFlag;
        if ((RecvGlobalValue.g_order_flag & ll_iFlag) != 0 && bAdd == true)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            // The flag and the direction are remembered for the reply, which stores a timestamp
            // under a PlayerPrefs key built from the nickname.
            m_OrderType = iFlag;

            if (bAdd == true)
            {
                m_OrderAdd = bAdd;
                // SetItemOrderType, or SetItemOrderTypeInit when clearing, returns the new flag
                // word that is stored globally and sent as VALUE.
                RecvGlobalValue.g_order_flag = LocalDataUtil.SetItemOrderType((int)iFlag);
            }
            else
            {
                m_OrderAdd = bAdd;
                RecvGlobalValue.g_order_flag = LocalDataUtil.SetItemOrderTypeInit((int)iFlag);
            }

            string protocol = "Packet_OptionChange";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "TYPE", 2 },
                { "VALUE", RecvGlobalValue.g_order_flag }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_ItemOrderFlag, null, false, true);
        }
    }

    private void Recv_Packet_ItemOrderFlag(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            if (result == 1)
            {
                // The key has the form "<nickname>_ItemOrderFlag_<OrderType>". Setting a flag
                // stores the current local time, and clearing it stores a fixed early date, both
                // written with DateTime.ToString in the current culture.
                string strOrderFlagDateTime = string.Format("{0}_ItemOrderFlag_{1}", RecvGlobalValue.g_strUserNickName, m_OrderType.ToString());
                if (m_OrderAdd == true)
                    PlayerPrefs.SetString(strOrderFlagDateTime, System.DateTime.Now.ToString());
                else
                    PlayerPrefs.SetString(strOrderFlagDateTime, new System.DateTime(1970, 1, 1).ToString());
            }
        }
    }

    //########## 던전내에서 부활 요청 ##############
    //  네트워크 문제로 부활을 못하는 경우를 방지하려고 제한시간 없이 부활코인 차감
    public void Send_Packet_DungeonRevival()
    {
		// FLAG is always 0 here. In offline mode nothing is sent.
		if (GlobalVersionDefine.g_bIsNetwork)
        {
            string protocol = "Packet_DungeonRevival";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "FLAG", 0 }
            }.ToString();

            MGDebug.LogWarning(eLogType.CashIAP, "Send_Packet_DungeonRevival : " + protocol);
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_DungeonRevival);
        }
    }

    private void Recv_Packet_DungeonRevival(string packet)
    {
        // The reply is forwarded to the GameResultGuide component on GameManager's guide object,
        // with 0 as the second argument. GameManager.instance must exist when the reply arrives.
        GameResultGuide guide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
        guide.Recv_Packet_DungeonRevival_(packet, 0);
    }

    void OnClickRevivalOK()
    {
        GameManager.instance.Revival();
    }

    #region FenretoCoupon
    /// <summary>
    /// USERID is the guest ID for guest logins and otherwise the userId of the linked account's
    /// local data.
    /// </summary>
    public void SendPacket_FenretoCoupon()
    {
        string protocol = "Packet_FenretoCoupon";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "USERDB", RecvGlobalValue.g_iUserDBID },
            { "SESSION", RecvGlobalValue.g_iSessionID },
            { "USERID", RecvGlobalValue.g_bGuestLogin ? RecvGlobalValue.g_strGuestUserID : RecvGlobalValue.g_kKakaoLocalData.userId },
        }.ToString();

        WebPacketModule.kInst.SendPacket(protocol, body, RecvPacket_FenretoCoupon);
    }

    private void RecvPacket_FenretoCoupon(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // This reply uses resCode instead of result, with 0 meaning success. Any other code is
            // inserted into the error message shown to the user.
            int resCode = (int)jsonObject.GetNumber("resCode");

            if (resCode == 0)
            {
                string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_COUPON_COMPLETE);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(strMessage), eMessageBox.MSG_TYPE_OK);
                TopMenuPanel.ShowMailNewIcon(true);
            }
            else
            {
                string strMessageFormat = StringManager.GetGameMessage(eGameMessage.MESSAGE_COUPON_ERROR);
                string strMessage = string.Format(strMessageFormat, resCode.ToString());
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(strMessage), eMessageBox.MSG_TYPE_OK);
            }
        }
    }
    #endregion
    
    //########## 현재 서버에 로그인 중인 시간을 업데이트 합니다.########################
    public void SetSessionTimeUpStart()
    {
        // g_bSetSessionUpdateTimer is set by the coroutine on its first step and reset here before
        // a new loop is started.
        if (RecvGlobalValue.g_bSetSessionUpdateTimer == true)
        {
            StopCoroutine(Send_Packet_SessionTimeUpd());
            RecvGlobalValue.g_bSetSessionUpdateTimer = false;
        }

        StartCoroutine(Send_Packet_SessionTimeUpd());
    }

    /// <summary>
    /// Loops until the coroutine is stopped, sending a session time update with no reply handler
    /// after each wait. The first update goes out only after the first full wait, not at start.
    /// </summary>
    IEnumerator Send_Packet_SessionTimeUpd()
    {
        RecvGlobalValue.g_bSetSessionUpdateTimer = true;

        while (true)
        {
            yield return new WaitForSeconds(17400f); // 4시간 50분

            string protocol = "Packet_SessionTimeUpd";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();

            WebPacketModule.kInst.SendPacket(protocol, body);
        }
    }

    #region CheckReview
    public void SendPacketReview()
    {
        string protocol = "Packet_Review";
        // REVIEW carries g_Review's current flag. A reply with resCode 0 sets that flag to END.
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "USERDB", RecvGlobalValue.g_iUserDBID },
            { "REVIEW", RecvGlobalValue.g_Review.GetFlag() },
            { "SESSION", RecvGlobalValue.g_iSessionID },
            { "USERID", RecvGlobalValue.g_bGuestLogin ? RecvGlobalValue.g_strGuestUserID : RecvGlobalValue.g_kKakaoLocalData.userId },
        }.ToString();

        WebPacketModule.kInst.SendPacket(protocol, body, RecvPacketReview);
    }

    private void RecvPacketReview(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int resCode = (int)jsonObject.GetNumber("resCode");

            // Only resCode 0 is handled. Any other code leaves the review flag unchanged and shows
            // nothing.
            if (resCode == 0)
            {
                RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.END);
                string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_REVIEW_MESSAGE);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(strMessage), eMessageBox.MSG_TYPE_OK);
                TopMenuPanel.ShowMailNewIcon(true);
            }
        }
    }

    #endregion

    #region Packet_GuildBattleCheck
    //########## 길드 대전 생태 체크 ##############
    public void Send_Packet_GuildBattleCheck(PacketLogicCallbackFun func = null, PacketLogicCallbackFun func2 = null, PacketLogicCallbackFun func3 = null)
    {
        // Users without a guild, with MemberGuildSeq 0 or less, never send this request. In
        // offline mode nothing is sent and no callback is stored.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq <= 0)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        { 
            // g_bPacketLoad is raised here but is not checked first, so this request can go out
            // while another one is pending.
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleCheck";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleCheck);
            // Null arguments leave earlier callbacks in place, so a callback stored by an earlier
            // check can fire on this reply.
            if(func != null)
            {
                m_funcGuildBattleCheckCallBack = func;
            }
            if (func2 != null)
            {
                m_funcGuildBattleCheckCallBack2 = func2;
            }
            if (func3 != null)
            {
                m_funcGuildBattleCheckCallBack3 = func3;
            }
        }
    }

    private void Recv_Packet_GuildBattleCheck(string packet)
    {
        MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_GuildBattleCheck : " + packet);
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // Each field is copied only when its key is present, so a missing key keeps
                    // the value from the previous check.
                    if(jsonObject.ContainsKey("status_type"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.status_type = (GuildBattleStatusType)(int)jsonObject.GetNumber("status_type");
                    }
                    if (jsonObject.ContainsKey("end_date"))
                    {                        
                        // end_date is a number of remaining seconds, turned into an absolute local
                        // time by adding it to now. The raw seconds are also kept in i_end_date,
                        // so a value of 90 gives now plus 1.5 minutes and i_end_date 90.
                        RecvGlobalValue.g_RecvGuildCheckData.end_date = System.DateTime.Now.AddSeconds(jsonObject.GetNumber("end_date"));

                        RecvGlobalValue.g_RecvGuildCheckData.i_end_date = (int)jsonObject.GetNumber("end_date");
                    }
                    if (jsonObject.ContainsKey("match_seq"))
                    {
                        RecvGlobalValue.g_MatchSeq = (int)jsonObject.GetNumber("match_seq");
                    }
                    if (jsonObject.ContainsKey("guild_grid"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.guild_grid = (GuildGridType)(int)jsonObject.GetNumber("guild_grid");
                    }
                    // A push value of 1 sends a follow-up push-check request before the callbacks
                    // run. A missing key counts as 0.
                    int ipush = 0;
                    if (jsonObject.ContainsKey("push"))
                        ipush = (int)jsonObject.GetNumber("push");
                    if(ipush == 1)
                    {
                        Send_Packet_GuildBattlePushCheck();
                    }

                    if (m_funcGuildBattleCheckCallBack != null)
                        m_funcGuildBattleCheckCallBack();
                    m_funcGuildBattleCheckCallBack = null;

                    if (m_funcGuildBattleCheckCallBack2 != null)
                        m_funcGuildBattleCheckCallBack2();
                    m_funcGuildBattleCheckCallBack2 = null;

                    if (m_funcGuildBattleCheckCallBack3 != null)
                        m_funcGuildBattleCheckCallBack3();
                    m_funcGuildBattleCheckCallBack3 = null;
                    break;
                // -11 and -12 show the same message. Only when the guild main panel exists do they
                // close it and clear the local guild membership, and a cleared MemberGuildSeq
                // makes later checks return early.
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_11);
                    if (GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.CloseCallBack();
                        RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = 0;
                        RecvGlobalValue.g_fUserGuildData.GuildSeq = 0;
                        RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 0;
                    }
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_11);
                    if (GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.CloseCallBack();
                        RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = 0;
                        RecvGlobalValue.g_fUserGuildData.GuildSeq = 0;
                        RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 0;
                    }
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_13);
                    break;
                // -19 stores the same fields as a success, but it sends no push check and runs
                // only the first two callbacks. The third callback stays stored.
                case -19:
                    if (jsonObject.ContainsKey("status_type"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.status_type = (GuildBattleStatusType)(int)jsonObject.GetNumber("status_type");
                    }
                    if (jsonObject.ContainsKey("end_date"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.end_date = System.DateTime.Now.AddSeconds(jsonObject.GetNumber("end_date"));

                        RecvGlobalValue.g_RecvGuildCheckData.i_end_date = (int)jsonObject.GetNumber("end_date");
                    }
                    if (jsonObject.ContainsKey("match_seq"))
                    {
                        RecvGlobalValue.g_MatchSeq = (int)jsonObject.GetNumber("match_seq");
                    }
                    if (jsonObject.ContainsKey("guild_grid"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.guild_grid = (GuildGridType)(int)jsonObject.GetNumber("guild_grid");
                    }

                    if (m_funcGuildBattleCheckCallBack != null)
                        m_funcGuildBattleCheckCallBack();
                    m_funcGuildBattleCheckCallBack = null;

                    if (m_funcGuildBattleCheckCallBack2 != null)
                        m_funcGuildBattleCheckCallBack2();
                    m_funcGuildBattleCheckCallBack2 = null;
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    // Any unlisted result shows the unknown-error message and leaves every
                    // callback stored.
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion

    #region Packet_GuildBattleApply
    //########## 길드 대전 신청 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleApply(PacketLogicCallbackFun func = null)
    {
        // Not guarded by g_bPacketLoad, the network flag or the dummy flag, and it does not raise
        // g_bPacketLoad.
        string protocol = "Packet_GuildBattleApply";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
            { "SESSION", RecvGlobalValue.g_iSessionID }              
        }.ToString();
        WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleApply);
        if(func != null)
        {
            m_funcGuildBattleApplyCallBack = func;
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleApply(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // A success stores status and end time the same way the check reply does,
                    // reports the apply to ServiceManager, and then runs the apply callback.
                    if (jsonObject.ContainsKey("status_type"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.status_type = (GuildBattleStatusType)(int)jsonObject.GetNumber("status_type");
                    }
                    if (jsonObject.ContainsKey("end_date"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.end_date = System.DateTime.Now.AddSeconds(jsonObject.GetNumber("end_date"));

                        RecvGlobalValue.g_RecvGuildCheckData.i_end_date = (int)jsonObject.GetNumber("end_date");
                    }
                    ServiceManager.kInst.MarbleLog_GuildBattleApply();
                    if (m_funcGuildBattleApplyCallBack != null)
                        m_funcGuildBattleApplyCallBack();
                    m_funcGuildBattleApplyCallBack = null;
                    break;
                // For masters and submasters, -11 runs the battle check again and passes the apply
                // callback on as its first callback. The apply slot itself is not cleared.
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_11);
                    if (RecvGlobalValue.g_RecvGuildCheckData.guild_grid == GuildGridType.Master ||
                        RecvGlobalValue.g_RecvGuildCheckData.guild_grid == GuildGridType.SubMaster)
                    {
                        Send_Packet_GuildBattleCheck(m_funcGuildBattleApplyCallBack, null, null);
                    }
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_12);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_13);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_14);
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_15);
                    break;
                case -16:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_16);
                    break;
                case -17:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_17);
                    break;
                case -18:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApply_18);
                    break;
                // -19 reuses the check's -11 message and, only when the guild main panel exists,
                // resets the local guild membership.
                case -19:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_11);
                    if (GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.CloseCallBack();
                        RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = 0;
                        RecvGlobalValue.g_fUserGuildData.GuildSeq = 0;
                        RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 0;
                    }
                    break;
                case -20:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_REQUEST_ERROR_5);
                    break;
                case -21:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SETTLEMENT_NO_APPLY);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleApply

    #region Packet_GuildBattleApplyCancel
    //########## 길드 대전 취소 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleApplyCancel(PacketLogicCallbackFun func = null)
    {
        // Sends user key, guild sequence and session, with no early-return guard.
        string protocol = "Packet_GuildBattleApplyCancel";
        string body = new JSONObject
        {
            { "USERKEY", RecvGlobalValue.g_iUserID },
            { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
            { "SESSION", RecvGlobalValue.g_iSessionID }
        }.ToString();
        WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleApplyCancel);
        if(func != null)
        {
            m_funcGuildBattleApplyCancelCallBack = func;
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleApplyCancel(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    if (jsonObject.ContainsKey("status_type"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.status_type = (GuildBattleStatusType)(int)jsonObject.GetNumber("status_type");
                    }
                    if (jsonObject.ContainsKey("end_date"))
                    {
                        RecvGlobalValue.g_RecvGuildCheckData.end_date = System.DateTime.Now.AddSeconds(jsonObject.GetNumber("end_date"));
                        RecvGlobalValue.g_RecvGuildCheckData.i_end_date = (int)jsonObject.GetNumber("end_date");
                    }
                    ServiceManager.kInst.MarbleLog_GuildBattleApplyCancel();
                    if (m_funcGuildBattleApplyCancelCallBack != null)
                        m_funcGuildBattleApplyCancelCallBack();
                    m_funcGuildBattleApplyCancelCallBack = null;
                    break;

                // -11 shows its message but still runs and clears the cancel callback, the same as
                // a success.
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApplyCancel_11);
                    if (m_funcGuildBattleApplyCancelCallBack != null)
                        m_funcGuildBattleApplyCancelCallBack();
                    m_funcGuildBattleApplyCancelCallBack = null;
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApplyCancel_12);
                    break;
                case -13:
                    // -13 inserts the wait time from cancel_wait_time into the message format,
                    // using 0 when the key is absent.
                    int cwt = 0;
                    if (jsonObject.ContainsKey("cancel_wait_time"))
                    {
                        cwt = (int)jsonObject.GetNumber("cancel_wait_time");
                    }
                    DynamicUIManager.ShowMessageBox(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_GUILDWAR_MATCH_CANCEL), cwt), eMessageBox.MSG_TYPE_OK);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApplyCancel_14);
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleApplyCancel_15);
                    break;
                case -19:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_11);
                    if (GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.CloseCallBack();
                        RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = 0;
                        RecvGlobalValue.g_fUserGuildData.GuildSeq = 0;
                        RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 0;
                    }
                    break;
                case -21:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUIDWAR_MATCHING_CANCEL);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleApplyCancel

    #region Packet_GuildBattleMatchInfo

    //########## 길드 대전 현황 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleMatchInfo(PacketLogicCallbackFun func = null, PacketLogicCallbackFun func2 = null)
    {
        // Skipped entirely in guild dummy mode, and skipped in offline mode.
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleMatchInfo";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "MATCHSEQ", RecvGlobalValue.g_MatchSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }               
            }.ToString();
            // MATCHSEQ is the match sequence last stored by a check reply.
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleMatchInfo);
            if(func != null)
            {
                m_funcGuildBattleMatchInfoCallBack = func;
            }
            if (func2 != null)
            {
                m_funcGuildBattleMatchInfoCallBack2 = func2;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleMatchInfo(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The main data object is created on first use and then updated in place by
                    // later replies.
                    if(RecvGlobalValue.g_RecvGuildMainData == null)
                    {
                        RecvGlobalValue.g_RecvGuildMainData = new RecvGuildMainData();
                    }
                    if (jsonObject.ContainsKey("match_info"))
                    {
                        JSONObject jsonObject_Match_Info = jsonObject.GetObject("match_info");

                        RecvGlobalValue.g_RecvGuildMainData.guild_seq_1 = (long)jsonObject_Match_Info.GetNumber("guild_seq_1");
                        RecvGlobalValue.g_RecvGuildMainData.guild_name_1 = jsonObject_Match_Info.GetString("guild_name_1");

                        // bOneScoreCnt chooses between a first load, which sets both the score and
                        // Now_gain_score_cnt_1, and an update, which animates only the gain. With
                        // a stored 5 and a new 8, the lobby gets AddStarMove(true, 3) and the
                        // stored value becomes 8. A drop to 4 gives -3 and no animation.
                        if (RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt)
                        {
                            RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_1 = (int)jsonObject_Match_Info.GetNumber("gain_score_cnt_1");

                            RecvGlobalValue.g_RecvGuildMainData.Now_gain_score_cnt_1 = (int)jsonObject_Match_Info.GetNumber("gain_score_cnt_1");
                        }
                        else
                        {
                            int iTempGet1 = (int)jsonObject_Match_Info.GetNumber("gain_score_cnt_1");

                            int iMoveGet1 = iTempGet1 - RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_1;

                            // Casting a Unity object to bool tests that it exists and has not been
                            // destroyed.
                            if (iMoveGet1 > 0 && (bool)Panel_GuildWarLobby.kInst)
                            {
                                Panel_GuildWarLobby.kInst.AddStarMove(true, iMoveGet1);
                            }

                            RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_1 = iTempGet1;

                        }

                        // The guild mark index from the server is shifted by one before it becomes
                        // a string, so 0 becomes "1".
                        RecvGlobalValue.g_RecvGuildMainData.guild_mark_1 = ((int)jsonObject_Match_Info.GetNumber("guild_mark_1") + 1).ToString();
                        RecvGlobalValue.g_RecvGuildMainData.guild_mark_wing_1 = jsonObject_Match_Info.GetString("guild_mark_wing_1");
                        RecvGlobalValue.g_RecvGuildMainData.guild_ranking_1 = (int)jsonObject_Match_Info.GetNumber("guild_ranking_1");
                        RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_1 = (int)jsonObject_Match_Info.GetNumber("guild_user_cnt_1");
                        RecvGlobalValue.g_RecvGuildMainData.win_cnt_1 = (int)jsonObject_Match_Info.GetNumber("win_cnt_1");
                        RecvGlobalValue.g_RecvGuildMainData.lose_cnt_1 = (int)jsonObject_Match_Info.GetNumber("lose_cnt_1");
                        RecvGlobalValue.g_RecvGuildMainData.draw_cnt_1 = (int)jsonObject_Match_Info.GetNumber("draw_cnt_1");

                        RecvGlobalValue.g_RecvGuildMainData.guild_seq_2 = (long)jsonObject_Match_Info.GetNumber("guild_seq_2");
                        RecvGlobalValue.g_RecvGuildMainData.guild_name_2 = jsonObject_Match_Info.GetString("guild_name_2");

                        // Same choice for the opposing side. Its gains are animated with false as
                        // the first argument to AddStarMove.
                        if (RecvGlobalValue.g_RecvGuildMainData.bOneScoreCnt)
                        {
                            RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_2 = (int)jsonObject_Match_Info.GetNumber("gain_score_cnt_2");

                            RecvGlobalValue.g_RecvGuildMainData.Now_gain_score_cnt_2 = (int)jsonObject_Match_Info.GetNumber("gain_score_cnt_2");
                        }
                        else
                        {
                            int iTempGet2 = (int)jsonObject_Match_Info.GetNumber("gain_score_cnt_2");

                            int iMoveGet2 = iTempGet2 - RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_2;

                            if (iMoveGet2 > 0 && (bool)Panel_GuildWarLobby.kInst)
                            {
                                Panel_GuildWarLobby.kInst.AddStarMove(false, iMoveGet2);
                            }
                            
                            RecvGlobalValue.g_RecvGuildMainData.gain_score_cnt_2 = iTempGet2;
                        }

                        RecvGlobalValue.g_RecvGuildMainData.guild_mark_2 = ((int)jsonObject_Match_Info.GetNumber("guild_mark_2") + 1).ToString();
                        RecvGlobalValue.g_RecvGuildMainData.guild_mark_wing_2 = jsonObject_Match_Info.GetString("guild_mark_wing_2");
                        RecvGlobalValue.g_RecvGuildMainData.guild_ranking_2 = (int)jsonObject_Match_Info.GetNumber("guild_ranking_2");
                        RecvGlobalValue.g_RecvGuildMainData.guild_user_cnt_2 = (int)jsonObject_Match_Info.GetNumber("guild_user_cnt_2");
                        RecvGlobalValue.g_RecvGuildMainData.win_cnt_2 = (int)jsonObject_Match_Info.GetNumber("win_cnt_2");
                        RecvGlobalValue.g_RecvGuildMainData.lose_cnt_2 = (int)jsonObject_Match_Info.GetNumber("lose_cnt_2");
                        RecvGlobalValue.g_RecvGuildMainData.draw_cnt_2 = (int)jsonObject_Match_Info.GetNumber("draw_cnt_2");

                        RecvGlobalValue.g_RecvGuildMainData.status_type = (GuildBattleStatusType)(int)jsonObject_Match_Info.GetNumber("status_type");
                        // The match end_date is also a count of remaining seconds added to the
                        // current local time.
                        RecvGlobalValue.g_RecvGuildMainData.end_date = System.DateTime.Now.AddSeconds(jsonObject_Match_Info.GetNumber("end_date"));

                        // Winner, loser and TCP server sequences are copied only when present, so
                        // otherwise the values from an earlier match stay.
                        if (jsonObject_Match_Info.ContainsKey("win_guild_seq"))
                        {
                            RecvGlobalValue.g_RecvGuildMainData.win_guild_seq = (long)jsonObject_Match_Info.GetNumber("win_guild_seq");
                        }

                        if (jsonObject_Match_Info.ContainsKey("lose_guild_seq"))
                        {
                            RecvGlobalValue.g_RecvGuildMainData.lose_guild_seq = (long)jsonObject_Match_Info.GetNumber("lose_guild_seq");
                        }

                        if (jsonObject_Match_Info.ContainsKey("tcp_server_seq"))
                        {
                            RecvGlobalValue.g_RecvGuildMainData.tcp_server_seq = (long)jsonObject_Match_Info.GetNumber("tcp_server_seq");
                        }
                    }
                    if (jsonObject.ContainsKey("my_guild_user_status_type"))
                    {
                        RecvGlobalValue.g_RecvGuildMainData.my_guild_user_status_type = (GuildUserStatusType)(int)jsonObject.GetNumber("my_guild_user_status_type");
                    }
                    if (jsonObject.ContainsKey("remain_battle_cnt"))
                    {
                        RecvGlobalValue.g_RecvGuildMainData.remain_battle_cnt = (int)jsonObject.GetNumber("remain_battle_cnt");
                    }
                    if (jsonObject.ContainsKey("max_battle_cnt"))
                    {
                        RecvGlobalValue.g_RecvGuildMainData.max_battle_cnt = (int)jsonObject.GetNumber("max_battle_cnt");
                    }
                    if (jsonObject.ContainsKey("max_battle_cnt"))
                    {
                        RecvGlobalValue.g_RecvGuildMainData.max_battle_cnt = (int)jsonObject.GetNumber("max_battle_cnt");
                    }
                    if (jsonObject.ContainsKey("user_list1"))
                    {
                        // Each user list is rebuilt from scratch when its key is present. An
                        // absent key leaves the previous list untouched.
                        RecvGlobalValue.g_RecvGuildMainData.user_list1.Clear(); ;
                        JSONArray jsonArray_user_list1 = jsonObject.GetArray("user_list1");
                        for (int i = 0; i < jsonArray_user_list1.Length; i++)
                        {
                            JSONObject jsonObject_user_list = jsonArray_user_list1[i].Obj;

                            RecvGuildUserData user_data = new RecvGuildUserData();

                            // Entries from user_list1 are tagged as the own guild and entries from
                            // user_list2 as the enemy.
                            user_data.guildType = GuildType.My;
                            user_data.account_seq = (long)jsonObject_user_list.GetNumber("account_seq");
                            user_data.nick_name = jsonObject_user_list.GetString("nick_name");
                            user_data.guild_user_remain_guild_battle_cnt = (int)jsonObject_user_list.GetNumber("guild_user_remain_guild_battle_cnt");                            
                            user_data.guild_user_current_score = (int)jsonObject_user_list.GetNumber("guild_user_current_score");
                            user_data.guild_user_status_type = (GuildBattleUserStatus)(int)jsonObject_user_list.GetNumber("guild_user_status_type");
                            // Outside BATTLE status, or when the limit is 0 or less, the limit
                            // time is set 3600 seconds ahead instead of using the server's value.
                            if (jsonObject_user_list.GetNumber("guild_user_status_limit_time") <= 0 || user_data.guild_user_status_type != GuildBattleUserStatus.BATTLE)
                            {
                                user_data.guild_user_status_limit_time = System.DateTime.Now.AddSeconds(3600f);
                            }
                            else
                            {
                                user_data.guild_user_status_limit_time = System.DateTime.Now.AddSeconds(jsonObject_user_list.GetNumber("guild_user_status_limit_time"));
                            } 
                            user_data.nick_name_target = jsonObject_user_list.GetString("nick_name_target");
                            user_data.guild_battle_player_id = (long)jsonObject_user_list.GetNumber("guild_battle_player_id");
                            user_data.guild_grid = (GuildGridType)(int)jsonObject_user_list.GetNumber("guild_grid");
                            if (jsonObject_user_list.ContainsKey("attack_yn"))
                            {
                                user_data.attack_yn = jsonObject_user_list.GetString("attack_yn");
                            }
                            user_data.last_class_no = (ClassType)(int)jsonObject_user_list.GetNumber("last_class_no");

                            RecvGlobalValue.g_RecvGuildMainData.user_list1.Add(user_data);
                            user_data = null;
                        }
                    }
                    if (jsonObject.ContainsKey("user_list2"))
                    {
                        RecvGlobalValue.g_RecvGuildMainData.user_list2.Clear();
                        JSONArray jsonArray_user_list2 = jsonObject.GetArray("user_list2");
                        for (int i = 0; i < jsonArray_user_list2.Length; i++)
                        {
                            JSONObject jsonObject_user_list = jsonArray_user_list2[i].Obj;

                            RecvGuildUserData user_data = new RecvGuildUserData();

                            // Enemy entries are parsed field by field in the same way as own-guild
                            // entries. attack_yn is copied only when present.
                            user_data.guildType = GuildType.Enemy;
                            user_data.account_seq = (long)jsonObject_user_list.GetNumber("account_seq");
                            user_data.nick_name = jsonObject_user_list.GetString("nick_name");
                            user_data.guild_user_remain_guild_battle_cnt = (int)jsonObject_user_list.GetNumber("guild_user_remain_guild_battle_cnt");
                            user_data.guild_user_current_score = (int)jsonObject_user_list.GetNumber("guild_user_current_score");
                            user_data.guild_user_status_type = (GuildBattleUserStatus)(int)jsonObject_user_list.GetNumber("guild_user_status_type");
                            if(jsonObject_user_list.GetNumber("guild_user_status_limit_time") <= 0 || user_data.guild_user_status_type != GuildBattleUserStatus.BATTLE)
                            {
                                user_data.guild_user_status_limit_time = System.DateTime.Now.AddSeconds(3600f);
                            }
                            else
                            {
                                user_data.guild_user_status_limit_time = System.DateTime.Now.AddSeconds(jsonObject_user_list.GetNumber("guild_user_status_limit_time"));
                            }
                            user_data.nick_name_target = jsonObject_user_list.GetString("nick_name_target");
                            user_data.guild_battle_player_id = (long)jsonObject_user_list.GetNumber("guild_battle_player_id");
                            user_data.guild_grid = (GuildGridType)(int)jsonObject_user_list.GetNumber("guild_grid");
                            if (jsonObject_user_list.ContainsKey("attack_yn"))
                            {
                                user_data.attack_yn = jsonObject_user_list.GetString("attack_yn");
                            }
                            user_data.last_class_no = (ClassType)(int)jsonObject_user_list.GetNumber("last_class_no");

                            RecvGlobalValue.g_RecvGuildMainData.user_list2.Add(user_data);
                            user_data = null;
                        }
                    }
                    // Set on every successful reply after both lists have been handled, before
                    // either callback runs.
                    RecvGlobalValue.g_RecvGuildMainData.bStatusChageOne = true;
                    if (m_funcGuildBattleMatchInfoCallBack != null)
                        m_funcGuildBattleMatchInfoCallBack();
                    m_funcGuildBattleMatchInfoCallBack = null;

                    if (m_funcGuildBattleMatchInfoCallBack2 != null)
                        m_funcGuildBattleMatchInfoCallBack2();
                    m_funcGuildBattleMatchInfoCallBack2 = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleMatchInfo_11);
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleMatchInfo_12);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleMatchInfo_13);
                    break;
                // -14 is handled silently, with no message and no callback.
                case -14:
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleMatchInfo_15);
                    break;
                case -16:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleMatchInfo_16);
                    break;
                case -18:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_11);
                    break;
                case -19:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleMatchInfo_19);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleMatchInfo

    #region Packet_GuildBattleAttackLog
    //########## 길드 대전 공격 로그 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleAttackLog(long MatchSeq, PacketLogicCallbackFun func = null)
    {
        // Refused in guild dummy mode, and also while any other request has g_bPacketLoad set.
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (RecvGlobalValue.g_bPacketLoad)
            return;

		if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleAttackLog";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "MATCHSEQ", MatchSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleAttackLog);
        }
        if (func != null)
        {
            m_funcGuildBattleAttackLogCallBack = func;
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleAttackLog(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The log list is replaced only when attack_log is present. Each entry copies
                    // the attacker and defender user and guild sequences, their names and the
                    // score gained.
                    if (jsonObject.ContainsKey("attack_log"))
                    {
                        RecvGlobalValue.g_RecvGuildAttackLogData.Clear();

                        JSONArray jsonArray_Attack_Log = jsonObject.GetArray("attack_log");
                        for (int i = 0; i < jsonArray_Attack_Log.Length; i++)
                        {
                            JSONObject jsonObject_Attack_Log = jsonArray_Attack_Log[i].Obj;

                            RecvGuildAttackLogData Attack_Log_Data = new RecvGuildAttackLogData();

                            Attack_Log_Data.user_seq_attack = (long)jsonObject_Attack_Log.GetNumber("user_seq_attack");
                            Attack_Log_Data.guild_seq_attack = (long)jsonObject_Attack_Log.GetNumber("guild_seq_attack");
                            Attack_Log_Data.user_name_attack = jsonObject_Attack_Log.GetString("user_name_attack");
                            Attack_Log_Data.user_seq_defense = (long)jsonObject_Attack_Log.GetNumber("user_seq_defense");
                            Attack_Log_Data.guild_seq_defense = (long)jsonObject_Attack_Log.GetNumber("guild_seq_defense");
                            Attack_Log_Data.user_name_defense = jsonObject_Attack_Log.GetString("user_name_defense");
                            Attack_Log_Data.gain_score_cnt = (long)jsonObject_Attack_Log.GetNumber("gain_score_cnt");

                            RecvGlobalValue.g_RecvGuildAttackLogData.Add(Attack_Log_Data);
                            Attack_Log_Data = null;
                        }
                    }
                    if (m_funcGuildBattleAttackLogCallBack != null)
                        m_funcGuildBattleAttackLogCallBack();
                    m_funcGuildBattleAttackLogCallBack = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttackLog_11);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleAttackLog

    #region Packet_GuildBattleReady
    //########## 길드 대전 준비 상태 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleReady(GuildUserStatusType StatusReady, PacketLogicCallbackFun func = null)
    {
        // Skipped in guild dummy mode and in offline mode.
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleReady";
            // STATUSTYPE is the enum's integer value widened to long.
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "STATUSTYPE", (long)(int)StatusReady},
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "MATCHSEQ", RecvGlobalValue.g_MatchSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleReady);
            if(func != null)
            {
                m_funcGuildBattleReadyCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleReady(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // A success marks the local user as Ready_Ing regardless of which status was
                    // sent, then pushes the change over GuildBattleTcp if it exists.
                    RecvGuildMainData m_GuildMainData = RecvGlobalValue.g_RecvGuildMainData;
                    if(m_GuildMainData != null)
                    {
                        m_GuildMainData.my_guild_user_status_type = GuildUserStatusType.Ready_Ing;
                    }

                    if ((bool)GuildBattleTcp.Instance)
                    {
                        GuildBattleTcp.Instance.TcpSendInfoUpdate();
                    }

                    if (m_funcGuildBattleReadyCallBack != null)
                        m_funcGuildBattleReadyCallBack();
                    m_funcGuildBattleReadyCallBack = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReady_11);
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReady_12);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReady_13);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReady_14);
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReady_15);
                    break;
                case -16:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReady_16);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleReady

    #region Packet_GuildBattleUserNpcList
    //########## 길드 대전 나의 NPC 정보 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleUserNpcList(long TARGETKEY, PacketLogicCallbackFun func = null)
    {
		// Sends only the target key, with no guild or match sequence. Skipped in dummy or offline
		// mode.
		if (GameFramework.Instance.isGuildDummy)
			return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleUserNpcList";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "TARGETKEY", TARGETKEY },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleUserNpcList);
        }
        if(func != null)
        {
            m_funcGuildBattleUserNpcListCallBack = func;
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleUserNpcList(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The own-npc list is cleared first. Each npc from npc_list is converted to a
                    // CharKey marked as equipped.
                    RecvGlobalValue.g_GuildBattleUserNpcList.Clear();

                    Dictionary<long, RecvNpcData> m_GuildUserNpcList = null;

                    if (jsonObject.ContainsKey("npc_list"))
                    {
                        m_GuildUserNpcList = new Dictionary<long, RecvNpcData>();

                        JSONArray jsonArrayNpcs = jsonObject.GetArray("npc_list");

                        // SetRecvNpcDataGuild is given a local dictionary to fill, and the global
                        // list is then built from that dictionary.
                        RecvGlobalValue.SetRecvNpcDataGuild(jsonArrayNpcs, m_GuildUserNpcList);
                    }

                    foreach (KeyValuePair<long, RecvNpcData> pair in m_GuildUserNpcList)
                    {
                        CharKey userNpc = GameUtil.ConvertToCharKey(pair.Value);

                        userNpc.Equip = true;

                        RecvGlobalValue.g_GuildBattleUserNpcList.Add(userNpc);
                    }

                    m_GuildUserNpcList = null;

                    if (m_funcGuildBattleUserNpcListCallBack != null)
                        m_funcGuildBattleUserNpcListCallBack();
                    m_funcGuildBattleUserNpcListCallBack = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcList_11);
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcList_12);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcList_13);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleUserNpcList

    #region Packet_GuildBattleUserNpcListEnemy
    //########## 길드 대전 상대 NPC 정보 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleUserNpcListEnemy(long TARGETKEY, PacketLogicCallbackFun func = null)
    {        
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            // g_GuildBattleBool is armed here, and Send_Packet_GuildBattleAttackResult requires it
            // and clears it, so one result is sent per enemy lookup. The target key is stored
            // globally because the attack and result requests reuse it.
            RecvGlobalValue.g_GuildBattleBool = true;
            RecvGlobalValue.g_bPacketLoad = true;
            RecvGlobalValue.g_TaretKey = TARGETKEY;
            string protocol = "Packet_GuildBattleUserNpcListEnemy";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "TARGETKEY", RecvGlobalValue.g_TaretKey },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleUserNpcListEnemy);
            if (func != null)
            {
                m_funcGuildBattleUserNpcListEnemyCallBack = func;
            }
        }        
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleUserNpcListEnemy(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // All three lists are cleared on any reply that parses, failures included, so a failed
            // lookup leaves them empty.
            RecvGlobalValue.g_GuildBattleUserNpcListMy.Clear();
            RecvGlobalValue.g_GuildBattleUserNpcListEnemy.Clear();
            RecvGlobalValue.g_RecvGuildBattleUserNpcListEnemy.Clear();

            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    Dictionary<long, RecvNpcData> m_Key_User_Npc = null;

                    if (jsonObject.ContainsKey("npc_list_1"))
                    {
                        m_Key_User_Npc = new Dictionary<long, RecvNpcData>();

                        JSONArray jsonarray = jsonObject.GetArray("npc_list_1");

                        RecvGlobalValue.SetRecvNpcDataGuild(jsonarray, m_Key_User_Npc);
                    }

                    // Own npcs come from npc_list_1 and enemy npcs from npc_list_2, and both
                    // become equipped CharKeys in their own lists.
                    foreach (KeyValuePair<long, RecvNpcData> pair in m_Key_User_Npc)
                    {
                        CharKey userNpc = GameUtil.ConvertToCharKey(pair.Value);

                        userNpc.Equip = true;

                        RecvGlobalValue.g_GuildBattleUserNpcListMy.Add(userNpc);
                    } 

                    List<CharKey> m_Key_Enemy_UserNpc = new List<CharKey>();
                    Dictionary<long, RecvNpcData> m_Key_Enemy_Npc = null;

                    if (jsonObject.ContainsKey("npc_list_2"))
                    {
                        m_Key_Enemy_Npc = new Dictionary<long, RecvNpcData>();

                        JSONArray jsonarray = jsonObject.GetArray("npc_list_2");

                        RecvGlobalValue.SetRecvNpcDataGuild(jsonarray, m_Key_Enemy_Npc);
                    }

                    foreach (KeyValuePair<long, RecvNpcData> pair in m_Key_Enemy_Npc)
                    {
                        CharKey userNpc = GameUtil.ConvertToCharKey(pair.Value);

                        userNpc.Equip = true;

                        RecvGlobalValue.g_GuildBattleUserNpcListEnemy.Add(userNpc);
                    }
                    // The raw enemy dictionary is kept so that the attack reply can pass it to
                    // GenerateAIPlayerFromRecvData.
                    RecvGlobalValue.g_RecvGuildBattleUserNpcListEnemy = m_Key_Enemy_Npc;

                    m_Key_User_Npc = null;
                    m_Key_Enemy_Npc = null;

                    if (m_funcGuildBattleUserNpcListEnemyCallBack != null)
                        m_funcGuildBattleUserNpcListEnemyCallBack();
                    m_funcGuildBattleUserNpcListEnemyCallBack = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcListEnemy_11);
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcListEnemy_12);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcListEnemy_13);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleUserNpcListEnemy_14);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleUserNpcListEnemy

    #region Packet_GuildBattleAttack
    //########## 길드 대전 단체 별 수확 공격 대상자 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleAttack(PacketLogicCallbackFun func = null)
    {
        if (GameFramework.Instance.isGuildDummy)
            return;

        //  남은 공격횟수 체크
        if (null != RecvGlobalValue.g_RecvGuildMainData
            && RecvGlobalValue.g_RecvGuildMainData.remain_battle_cnt <= 0)
        {
            // Refused locally when g_RecvGuildMainData reports no remaining battles, showing the
            // same message as server code -15.
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_15);
            return;
        }

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleAttack";
            // TARGETKEY is the key stored by the last enemy npc lookup, and MATCHSEQ is the
            // sequence stored by the last check.
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "TARGETKEY", RecvGlobalValue.g_TaretKey },
                { "MATCHSEQ", RecvGlobalValue.g_MatchSeq },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleAttack);
            if(func != null)
            {
                m_funcGuildBattleAttackCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleAttack(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The play key is stored so that the attack-result request can send it as
                    // PLAYKEY.
                    if (jsonObject.ContainsKey("playkey"))
                    {
                        RecvGlobalValue.g_lPlayKey = (long)jsonObject.GetNumber("playkey");
                    }

                    //  기존 정보 저장
                    RecvGlobalValue.g_kStartDungeonPlayerOldCharkey = GameFramework.Instance.PlayerKey;

                    // The old party keys are rebuilt from the own guild's npcs in list order. Only
                    // npcs accepted by GameUtil.IsPartyEquipGroup are kept, up to 8 of them.
                    List<CharKey> m_MyNpc = RecvGlobalValue.g_GuildBattleUserNpcListMy;
                    RecvGlobalValue.g_listStartDungeonPartyOldKey.Clear();

                    for (int i = 0; i < m_MyNpc.Count; i++)
                    {
                        if (GameUtil.IsPartyEquipGroup(m_MyNpc[i].genericID))
                        {
                            CharKey iTempNum = m_MyNpc[i];

                            RecvGlobalValue.g_listStartDungeonPartyOldKey.Add(iTempNum);

                            if (RecvGlobalValue.g_listStartDungeonPartyOldKey.Count >= 8)
                                break;
                        }
                    }

                    // 시작전 사운드 처리
                    ActionManager.kInst.Play(eGameEventAction.Action_GuildWar_Start);

                    // The scene switch, the hidden top menu and the game mode are requested before
                    // the opponent's items and AI player are built below.
                    GameFramework.Instance.GotoScene("PVP_01", false);
                    TopMenuPanel.Show(false);
                    GameManager.g_eGameMode = eGAMEMODE.NweGPVP;

                    Dictionary<long, RecvItemData> m_GuildUserItenList = null;

                    // Opponent items go into a local dictionary. Without an items key, the AI
                    // player is generated with null items.
                    if (jsonObject.ContainsKey("items"))
                    {
                        m_GuildUserItenList = new Dictionary<long, RecvItemData>();

                        JSONArray jsonItems = jsonObject.GetArray("items");

                        RecvGlobalValue.SetRecvItemData(jsonItems, m_GuildUserItenList);
                    }

                    int iTempWing = 0;
                   
                    if (jsonObject.ContainsKey("wing"))
                    {
                        iTempWing = (int)jsonObject.GetNumber("wing");
                    }
                    
                    int m_iPlayerId = 0;
                    if (jsonObject.ContainsKey("playerid"))
                    {
                        m_iPlayerId = (int)jsonObject.GetNumber("playerid");
                    }

                    string m_strNickname = string.Empty;
                    if (jsonObject.ContainsKey("nickname"))
                    {
                        // The nickname arrives Base64-encoded and is decoded before use. Wing,
                        // player id and battle time keep their defaults when absent.
                        m_strNickname = GlobalUtils.Base64Decoding(jsonObject.GetString("nickname"));
                    }

                    if (jsonObject.ContainsKey("battle_time"))
                    {
                        RecvGlobalValue.g_battle_time = (int)jsonObject.GetNumber("battle_time");
                    }

                    // The previous AI player is cleared, then a new one is built from the player
                    // id, items, the stored enemy npc dictionary, the decoded nickname and the
                    // wing value.
                    RecvGlobalValue.ClearAIPlayer();
                    RecvGlobalValue.GenerateAIPlayerFromRecvData(0, m_iPlayerId, m_GuildUserItenList, RecvGlobalValue.g_RecvGuildBattleUserNpcListEnemy, m_strNickname, 0, iTempWing);

                    RecvGlobalValue.g_strEnemyGuildTableID = m_iPlayerId;
                    RecvGlobalValue.g_strEnemyNickName = m_strNickname;

                    if ((bool)GuildBattleTcp.Instance)
                    {
                        GuildBattleTcp.Instance.TcpSendInfoUpdate();
                    }

                    if (m_funcGuildBattleAttackCallBack != null)
                        m_funcGuildBattleAttackCallBack();
                    m_funcGuildBattleAttackCallBack = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_11);
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_12);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_13);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_14);
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_15);
                    break;
                // -17 and -21 refresh match info into the lobby's ReSettingInfo when the lobby
                // exists, then show their own message.
                case -17:
                    if ((bool)Panel_GuildWarLobby.kInst && (bool)GameFramework.Instance)
                    {
                        kInst.Send_Packet_GuildBattleMatchInfo(Panel_GuildWarLobby.kInst.ReSettingInfo);
                    }
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_17);
                    break;
                case -21:
                    if ((bool)Panel_GuildWarLobby.kInst && (bool)GameFramework.Instance)
                    {
                        kInst.Send_Packet_GuildBattleMatchInfo(Panel_GuildWarLobby.kInst.ReSettingInfo);
                    }
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_21);
                    break;
                case -22:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttack_22);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleAttack

    #region Packet_GuildBattleAttackResult
    //########## 길드 대전 공격 결과 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleAttackResult(int nSCORE, PacketLogicCallbackFun funcSuccess = null, PacketLogicCallbackFun funcFail = null, bool isExit = false)
    {        
        if (GameFramework.Instance.isGuildDummy)
            return;

        // Sent at most once per enemy lookup. The flag armed by
        // Send_Packet_GuildBattleUserNpcListEnemy is cleared before the network check, even in
        // offline mode.
        if (!RecvGlobalValue.g_GuildBattleBool)
            return;

        RecvGlobalValue.g_GuildBattleBool = false;

        int m_GetScore = 0;
        // The reported score is capped at the enemy star count. With 3 stars, an nSCORE of 5 sends
        // 3 and an nSCORE of 2 sends 2. Equal values take the star count.
        if( RecvGlobalValue.g_GuildBattleUserNpcEnemyStarCount > nSCORE)
        {// 내가 한 결과 보다 많다
            m_GetScore = nSCORE;
        }
        else
        {// 내가 한 결과가 많다
            m_GetScore = RecvGlobalValue.g_GuildBattleUserNpcEnemyStarCount;
        }
        // The capped score is kept so that the reply can choose between the win and lose effects.
        RecvGlobalValue.g_GuildBattleGetStar = m_GetScore;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleAttackResult";
            // GUILDSEQ and TARGETGUILDSEQ come from match info sides 1 and 2, so
            // g_RecvGuildMainData must be filled before this call.
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_RecvGuildMainData.guild_seq_1 },
                { "TARGETKEY", RecvGlobalValue.g_TaretKey },
                { "TARGETGUILDSEQ", RecvGlobalValue.g_RecvGuildMainData.guild_seq_2 },
                { "MATCHSEQ", RecvGlobalValue.g_MatchSeq },
                { "USERDB", RecvGlobalValue.g_iUserDBID },
                { "SCORE", m_GetScore },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "PLAYKEY", RecvGlobalValue.g_lPlayKey }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleAttackResult);
            if (funcSuccess != null)
            {
                m_funcGuildBattleAttackResultSuccessCallBack = funcSuccess;
            }
            if (funcFail != null)
            {
                m_funcGuildBattleAttackResultFailCallBack = funcFail;
            }
        }
        m_bExisGuildBattleAttackResult = isExit;
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleAttackResult(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // -1 clears the stored target key after a successful result.
                    RecvGlobalValue.g_TaretKey = -1L;
                    if (jsonObject.ContainsKey("new_post"))
                    {
                        RecvGlobalValue.g_GuildBattleGetheartPost = (int)jsonObject.GetNumber("new_post");
                        
                    }
                    // heart is added to the friend points only when new_post is not 1. new_post is
                    // read first from the same reply, and when it is absent the value from an
                    // earlier reply is used.
                    if (jsonObject.ContainsKey("heart"))
                    {
                        RecvGlobalValue.g_GuildBattleGetheart = (int)jsonObject.GetNumber("heart");

                        if(RecvGlobalValue.g_GuildBattleGetheartPost != 1)
                        {
                            RecvGlobalValue.g_kRecvUserData.iFriendPoint += RecvGlobalValue.g_GuildBattleGetheart;
                        }
                    }

                    if ((bool)GuildBattleTcp.Instance)
                    {
                        GuildBattleTcp.Instance.TcpSendInfoUpdate();

                        // isExit closes every GuildBattleTcp connection after the info update.
                        if (m_bExisGuildBattleAttackResult)
                        {
                            GuildBattleTcp.Instance.AllClose();
                        }
                    }

                    // Any star gained plays the win effect, and zero plays the lose effect.
                    if(RecvGlobalValue.g_GuildBattleGetStar > 0)
                    {
                        ActionManager.kInst.Play(eGameEventAction.Action_GuildWar_Win, 0);
                    }
                    else
                    {
                        ActionManager.kInst.Play(eGameEventAction.Action_GuildWar_Lose, 0);
                    }

                    if (m_funcGuildBattleAttackResultSuccessCallBack != null)
                        m_funcGuildBattleAttackResultSuccessCallBack();
                    m_funcGuildBattleAttackResultSuccessCallBack = null;
                    break;
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttackResult_11);
                    break;
                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttackResult_12);
                    break;
                case -13:
                    // -13 shows a message whose OK button calls NoGuildBattleState.
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttackResult_13, eMessageBox.MSG_TYPE_OK, NoGuildBattleState);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleAttackResult_14);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }

    /// <summary>
    /// OK handler for attack result -13. It closes the battle TCP connections if they exist and
    /// returns to the main scene.
    /// </summary>
    void NoGuildBattleState()
    {
        if ((bool)GuildBattleTcp.Instance)
        {
            GuildBattleTcp.Instance.AllClose();
        }

        GameFramework.Instance.GotoScene(SceneMain.sceneName, false);
    }
    #endregion Packet_GuildBattleAttackResult

    #region Packet_GuildBattleReward
    //########## 길드 대전 보상 및 상태 결과 저장 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleReward(PacketLogicCallbackFun func = null)
    {        
        // Refused in guild dummy mode, while another request is pending, or in offline mode.
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (RecvGlobalValue.g_bPacketLoad)
            return;

		if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleReward";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleReward);
            if(func != null)
            {
                m_funcGuildBattleRewardCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleReward(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // Clears the pending battle reward flag that Recv_Packet_GuildBattleMatchList
                    // sets from guild_battle_reward.
                    RecvGlobalValue.g_guild_battle_reward = false;

                    GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_BATTLE_REWARD_POST);
                    TopMenuPanel.ShowMailNewIcon(true);
                    ServiceManager.kInst.MarbleLog_GuildBattleReward();
                    if (m_funcGuildBattleRewardCallBack != null) {
                        m_funcGuildBattleRewardCallBack();
                    }
                    m_funcGuildBattleRewardCallBack = null;
                    break;

                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReward_15);
                    break;

                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleReward

    #region Packet_GuildBattlePushCheck
    //########## 길드 대전 푸쉬 날리기 ##############
    public void Send_Packet_GuildBattlePushCheck()
    {
        // Sent by the battle check handler when its reply has push 1. MATCHSEQ is the sequence
        // that reply has just stored.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            string protocol = "Packet_GuildBattlePushCheck";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "MATCHSEQ", RecvGlobalValue.g_MatchSeq }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattlePushCheck);
        }
    }

    private void Recv_Packet_GuildBattlePushCheck(string packet)
    {
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    if(jsonObject.ContainsKey("channel_user_id"))
                    {
                        // channel_user_id is a comma-separated list, and a push is sent to each
                        // id. An exception for one id is logged and the loop moves on to the next.
                        string[] ids = jsonObject.GetString("channel_user_id").Split(',');
                        for (int i = 0; i < ids.Length; i++)
                        {
                            try
                            {
                                NMSDKPlugin.instance.SendPushNotification(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_MACHING_PUSH), ids[i]);
                            }
                            catch(Exception ex)
                            {
                                Debug.LogError("Recv_Packet_GuildBattlePushCheck    Exception : " + ex);
                            }
                        }
                    }
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattlePushCheck

    #region 친구방문 보상 및 상태 결과 저장
    //########## 공식 길드전 대기실에서 친구 정보 요청하기 ##############    

    public void Send_Packet_GuildBattleVisit(int FriendKey)
    {
        // Refused in guild dummy mode, while another request is pending, or in offline mode.
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (RecvGlobalValue.g_bPacketLoad)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            DataLoadingIcon.ShowLoadingIcon(true);

            // Only FRIENDKEY is sent, with no user or session fields. The reply goes to the
            // friend-visit handler below.
            string protocol = "Packet_GuildBattleVisit";
            string body = new JSONObject
            {
                { "FRIENDKEY", FriendKey }                
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_FriendVisitSelect);
            RecvGlobalValue.g_bPacketLoad = true;
        }
    }

	//########## 친구방문 ##########
	private void Recv_Packet_FriendVisitSelect(string packet)
    {
        // No result code is read, so any reply that parses opens the visit.
        RecvGlobalValue.g_bPacketLoad = false;
		JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            Dictionary<long, RecvItemData> items = null;
            if (jsonObject.ContainsKey("items"))
            {
                items = new Dictionary<long, RecvItemData>();
                JSONArray jsonArray = jsonObject.GetArray("items");
                RecvGlobalValue.SetRecvItemData(jsonArray, items);
            }

            Dictionary<long, RecvNpcData> npcs = null;
            if (jsonObject.ContainsKey("npcs"))
            {
                npcs = new Dictionary<long, RecvNpcData>();
                JSONArray jsonArrayNpc = jsonObject.GetArray("npcs");
                RecvGlobalValue.SetRecvNpcData(jsonArrayNpc, npcs);
            }

            // An absent nickname stays null and an absent playerid stays 0. The id is read as a
            // double and cast to int when passed on.
            string nickname = null;
            if (jsonObject.ContainsKey("nickname"))
            {
                nickname = GlobalUtils.Base64Decoding(jsonObject.GetString("nickname"));
            }

            double iPlayerId = 0;
            if (jsonObject.ContainsKey("playerid"))
            {
                iPlayerId = jsonObject.GetNumber("playerid");
            }

            string imageURL = string.Empty;
            // The profile image is used only when profile_url is present and open_profile allows
            // ProfileImg. Otherwise an empty URL is passed.
            if( jsonObject.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck((int)jsonObject.GetNumber("open_profile"), OpenOptionType.ProfileImg))
            {
                imageURL = GlobalUtils.Base64Decoding(jsonObject.GetString("profile_url"));
            }

            SceneMain.VisitFriend(nickname, (int)iPlayerId, items, npcs, imageURL, true);
        }
        // The loading icon is hidden even when the reply fails to parse.
        DataLoadingIcon.ShowLoadingIcon(false);
    }
    #endregion

    #region Packet_GuildBattleSeasonReward
    //########## 길드 전 시즌 보상 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleSeasonReward()
    {        
        // Refused while another request is pending or in offline mode. No callback is taken.
        if (RecvGlobalValue.g_bPacketLoad)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleSeasonReward";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", (long)RecvGlobalValue.g_iUserDBID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();            
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleSeasonReward);
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleSeasonReward(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_BATTLE_REWARD_POST);
                    TopMenuPanel.ShowMailNewIcon(true);
                    // Clears g_season_reward, which Recv_Packet_GuildBattleMatchList sets from
                    // season_reward, then refreshes the guild panel's reward button if the panel
                    // exists.
                    RecvGlobalValue.g_season_reward = false;

                    if ((bool)GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.SettingButtonGetReward();
                    }

                    //  로비에서 보상을 하면 얻었다고 가정
                    ServiceManager.kInst.GuildBattleSeasonReward();
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleReward_15);
                    break;
                // -19 goes through ExceptionCall with the unknown-error message, instead of only
                // showing a message box.
                case -19:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
                case -100:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleSeasonReward

    #region 길드 버프 정보 
    //########## 길드 버프 정보 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBuff(PacketLogicCallbackFun func = null)
    {        
        // Not refused while another request is pending. Only GUILDSEQ is sent.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBuff";
            string body = new JSONObject
            {
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBuff);
            if(func != null)
            {
                m_funcGuildBuffCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBuff(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The buff data object is created on first use and then updated in place.
                    if(RecvGlobalValue.g_RecvGuildBuffData == null)
                    {
                        RecvGlobalValue.g_RecvGuildBuffData = new RecvGuildBuffData();
                    }

                    // Each of the four buff kinds (gold, exp, npc, item) gets its current level,
                    // value, next value and needed points, followed by the shared reset count,
                    // reset cost, remaining points and maximum level.
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold_level = (int)jsonObject.GetNumber("guild_buff_gold_level");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_exp_level = (int)jsonObject.GetNumber("guild_buff_exp_level");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_npc_level = (int)jsonObject.GetNumber("guild_buff_npc_level");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_item_level = (int)jsonObject.GetNumber("guild_buff_item_level");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold = (int)jsonObject.GetNumber("guild_buff_gold");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_exp = (int)jsonObject.GetNumber("guild_buff_exp");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_npc = (int)jsonObject.GetNumber("guild_buff_npc");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_item = (int)jsonObject.GetNumber("guild_buff_item");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold_next = (int)jsonObject.GetNumber("guild_buff_gold_next");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_exp_next = (int)jsonObject.GetNumber("guild_buff_exp_next");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_npc_next = (int)jsonObject.GetNumber("guild_buff_npc_next");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_item_next = (int)jsonObject.GetNumber("guild_buff_item_next");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_gold_need_point = (int)jsonObject.GetNumber("guild_buff_gold_need_point");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_exp_need_point = (int)jsonObject.GetNumber("guild_buff_exp_need_point");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_npc_need_point = (int)jsonObject.GetNumber("guild_buff_npc_need_point");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_item_need_point = (int)jsonObject.GetNumber("guild_buff_item_need_point");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_init_cnt = (int)jsonObject.GetNumber("guild_buff_init_cnt");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_init_money = (int)jsonObject.GetNumber("guild_buff_init_money");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_remain_point = (int)jsonObject.GetNumber("guild_buff_remain_point");
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_max_level = (int)jsonObject.GetNumber("guild_buff_max_level");
                    if (m_funcGuildBuffCallBack != null)
                        m_funcGuildBuffCallBack();
                    m_funcGuildBuffCallBack = null;
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBuff

    #region Packet_GuildBuffInit
    //########## 길드 버프 초기화 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBuffInit(PacketLogicCallbackFun func = null)
    {        
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBuffInit";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBuffInit);
            if(func != null)
            {
                m_funcGuildBuffInitCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBuffInit(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // guild_money is reported to ServiceManager and stored as the new guild funds.
                    // The left panel then refreshes its money display if the guild panel exists.
                    ServiceManager.kInst.MarbleLog_GuildBuffInit((int)jsonObject.GetNumber("guild_money"));
                    RecvGlobalValue.g_fUserGuildData.guild_money = (int)jsonObject.GetNumber("guild_money");

                    if ((bool)GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.Left.GetComponent<SetLeft>().UpdateGuildMoney();
                    }
                    if (m_funcGuildBuffInitCallBack != null)
                        m_funcGuildBuffInitCallBack();
                    m_funcGuildBuffInitCallBack = null;
                    break;

                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BUFF_BUFFINIT_WARNING1);
                    
                    break;
                // -13 and -11 share the no-guild-info message.
                case -13:
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NO_INFO);
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBuffInit

    #region Packet_GuildBuffLevelUp
    //########## 길드 버프 레벨업 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBuffLevelUp(GuildEnum.GrildBuffType nBuff, PacketLogicCallbackFun func = null)
    {        
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBuffLevelUp";
            // BUFFNUMBER is the enum index plus one, so the type at index 0 is sent as 1.
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "BUFFNUMBER", (long)((int)nBuff+1)},
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();

            // The buff type is remembered for the success report and set back to Max after a
            // success.
            GuildBuffLevelUpType = nBuff;

            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBuffLevelUp);
            if(func != null)
            {
                m_funcGuildBuffLevelUpCallBack = func;
            }
        }
    }

    /// <summary>
    /// Buff type of the level-up request in flight. It is Max before any request and after each
    /// success.
    /// </summary>
    GuildEnum.GrildBuffType GuildBuffLevelUpType = GuildEnum.GrildBuffType.Max;

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBuffLevelUp(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;        
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The remembered type is reported and reset before the callback runs. On a
                    // failure the type stays stored until the next request overwrites it.
                    ServiceManager.kInst.MarbleLog_GuildBuffLevelUp(GuildBuffLevelUpType);
                    GuildBuffLevelUpType = GuildEnum.GrildBuffType.Max;
                    if (m_funcGuildBuffLevelUpCallBack != null)
                        m_funcGuildBuffLevelUpCallBack();
                    m_funcGuildBuffLevelUpCallBack = null;
                    break;      
                    
                case -12:
                    GameUtil.MessageTopView(eUIString.UISTRING_GUILD_GBUFF_GBUFF_WARNING1);
                    break;
                case -13:
                case -11:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NO_INFO);
                    break;
                case -14:
                    DynamicUIManager.ShowMessageBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEARN_REQPOINT));
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBuffLevelUp

    #region Packet_GuildAttendCheck
    //########## 출석[길드 아침 출첵] ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildAttendCheck(PacketLogicCallbackFun func = null)
    {
        // Refused while another request is pending or in offline mode.
        if (RecvGlobalValue.g_bPacketLoad)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildAttendCheck";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "USERDB", RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildAttendCheck);
            if(func != null)
            {
                m_funcPGuildAttendCheckCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildAttendCheck(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    ServiceManager.kInst.MarbleLog_GuildAttendCheck();
                    ActionManager.kInst.Play(eGameEventAction.Action_GuildAttendance, 0);
                    // The attendance action and the cut-scene fire check run before the attendance
                    // data is updated below.
                    CutScene.UpdateQueuedCheckFireCondition(true);

                    RecvGlobalValue.g_fUserGuildData.user_today_attend_check = true;
                    RecvGlobalValue.g_fUserGuildData.guild_today_cnt = (int)jsonObject.GetNumber("guild_today_cnt");
                    // The remaining seconds are turned into an absolute time from
                    // GlobalUtils.GetNowTime, not from DateTime.Now as in the other handlers.
                    RecvGlobalValue.g_fUserGuildData.guild_attend_remain_time = GlobalUtils.GetNowTime().AddSeconds(jsonObject.GetNumber("guild_attend_remain_time"));
                    GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_ATTEND_COMPLETE));
                    // The mail icon is lit only when resultsend exists and Getbool returns true
                    // for it.
                    if (jsonObject.ContainsKey("resultsend") && GameUtil.Getbool((int)jsonObject.GetNumber("resultsend")))
                    {
                        TopMenuPanel.ShowMailNewIcon(true);
                    }
                    if (m_funcPGuildAttendCheckCallBack != null)
                        m_funcPGuildAttendCheckCallBack();
                    m_funcPGuildAttendCheckCallBack = null;
                    break;

                case -14:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_ATTEND_CHECK_WARNING1);
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildAttendCheck

    #region Packet_GuildShopList
    //########## 길드상점목록 불러오기 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildShopList(PacketLogicCallbackFun func = null)
    {        
        // Sends an empty JSON body. Not refused while another request is pending.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildShopList";
            string body = new JSONObject
            {
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildShopList);
            if(func != null)
            {
                m_funcPGuildShopListCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildShopList(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // The id-keyed dictionary and the ordered list are rebuilt together. No result code is
            // read, so any reply that parses replaces them.
            RecvGlobalValue.g_GuildShopList.Clear();
            RecvGlobalValue.g_GuildShopListSort.Clear();

            JSONArray jsonArray = jsonObject.GetArray("guild_shop_list");
            for (int i = 0; i < jsonArray.Length; i++)
            {
                JSONObject jsonTemp = jsonArray[i].Obj;
                GuildShopData guildTemp = new GuildShopData();
                // id is read as uint and package is cast to GuildShopPackageType. Both collections
                // hold the same GuildShopData instance.
                guildTemp.id = (uint)jsonTemp.GetNumber("id");
                guildTemp.name_id = jsonTemp.GetString("name_id");
                guildTemp.guild_money = (int)jsonTemp.GetNumber("guild_money");
                guildTemp.guild_coin = (int)jsonTemp.GetNumber("guild_coin");
                guildTemp.iconName = jsonTemp.GetString("icon_image");
                guildTemp.count = (int)jsonTemp.GetNumber("count");
                guildTemp.package = (GuildEnum.GuildShopPackageType)(int)jsonTemp.GetNumber("package");

                RecvGlobalValue.g_GuildShopList.Add(guildTemp.id, guildTemp);
                RecvGlobalValue.g_GuildShopListSort.Add(guildTemp);
                guildTemp = null;
            }
            if (m_funcPGuildShopListCallBack != null)
                m_funcPGuildShopListCallBack();
            m_funcPGuildShopListCallBack = null;
        }
    }
    #endregion Packet_GuildShopList

    #region Packet_GuildShopBuy
    //########## 길드상점목록 구입하기 ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildShopBuy(int ID, GuildEnum.GuildShopPackageType nGuildShopPackageType, PacketLogicCallbackFun func = null, bool IsGuildCoin = true)
    {
        if (RecvGlobalValue.g_bPacketLoad)
            return;

        // Package type and currency choice are stored before the network check, so they change
        // even in offline mode.
        eGuildShopPackageType = nGuildShopPackageType;
        PacketGuildShopBuyIsGuildCoin = IsGuildCoin;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildShopBuy";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", RecvGlobalValue.g_iUserDBID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "CLASS", RecvGlobalValue.g_iSelectClass },
                { "SESSION", RecvGlobalValue.g_iSessionID },                
                { "GUILDSHOPID", ID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildShopBuy);
            if(func != null)
            {
                // The purchase callback shares m_funcPGuildShopListCallBack with the shop list
                // request.
                m_funcPGuildShopListCallBack = func;
            }
        }
    }

    /// <summary>
    /// Chooses which balance the purchase reply updates: guild coin when true, guild money when
    /// false.
    /// </summary>
    bool PacketGuildShopBuyIsGuildCoin;    

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildShopBuy(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    if (GameUtil.Getbool((int)jsonObject.GetNumber("new_post")))
                    {
                        TopMenuPanel.ShowMailNewIcon(true);
                    }
                    // Life and PVP life from the reply are added to the current values. The life
                    // icon animation plays only for a positive amount.
                    RecvGlobalValue.g_kRecvUserData.iLifeCount += (int)jsonObject.GetNumber("user_life");
                    if ((int)jsonObject.GetNumber("user_life") > 0 && TopMenuPanel.instance != null)
                    {
                        TopMenuPanel.instance.ShowIconAnimation(PointType.Life, TopMenuPanel.instance.default_cost_animation_pos);
                    }
                    // The g_PVPInfo slot at index 5 is increased by pvp_life.
                    RecvGlobalValue.g_PVPInfo[5] += (int)jsonObject.GetNumber("pvp_life");

                    // special_life is optional. When present it is added to the special points,
                    // with an icon animation for a positive amount.
                    if (jsonObject.ContainsKey("special_life"))
                    {
                        RecvGlobalValue.g_kRecvUserData.iSpecialPoint += (int)jsonObject.GetNumber("special_life");
                        if ((int)jsonObject.GetNumber("special_life") > 0 && TopMenuPanel.instance != null)
                        {
                            TopMenuPanel.instance.ShowIconAnimation(PointType.SpecialPoint, TopMenuPanel.instance.default_cost_animation_pos);
                        }
                    }
                    if (jsonObject.ContainsKey("remain_guild_free_buff_time"))
                    {
                        // The free buff time is stored as an absolute time only when the reply
                        // carries it.
                        RecvGlobalValue.g_fUserGuildData.remain_guild_free_buff_time = System.DateTime.Now.AddSeconds(jsonObject.GetNumber("remain_guild_free_buff_time"));
                    }

                    // With guild coin, the reply's guild_coin is reported and then stored as the
                    // user's coin balance. Otherwise guild_money is reported and stored as the
                    // guild's funds.
                    if (PacketGuildShopBuyIsGuildCoin)
                    {
                        ServiceManager.kInst.MarbleLog_GuildShopBuy((int)jsonObject.GetNumber("guild_coin"), 0, eGuildShopPackageType);
                    }
                    else
                    {
                        ServiceManager.kInst.MarbleLog_GuildShopBuy(0, (int)jsonObject.GetNumber("guild_money"), eGuildShopPackageType);
                    }

                    if (PacketGuildShopBuyIsGuildCoin)
                    {
                        RecvGlobalValue.g_kRecvUserData.iGuildCoin = (int)jsonObject.GetNumber("guild_coin");
                        if (GuildMainPanel.instance)
                        {
                            GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().UpdateGuildCoin();
                        }
                    }
                    else
                    {
                        RecvGlobalValue.g_fUserGuildData.guild_money = (int)jsonObject.GetNumber("guild_money");
                        if (GuildMainPanel.instance)
                        {
                            GuildMainPanel.instance.Left.GetComponent<SetLeft>().UpdateGuildMoney();
                        }
                    }
                    // The top menu is refreshed after both branches, before the shared callback
                    // runs.
                    TopMenuPanel.UpdateUI();
                    if (m_funcPGuildShopListCallBack != null)
                        m_funcPGuildShopListCallBack();
                    m_funcPGuildShopListCallBack = null;
                    break;

                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_SHOP_NON_ITEM);
                    break;
                case -13:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_SHOP_PURCHASE_AUTHORITY);
                    break;
                case -15:
                    DynamicUIManager.ShowMessageBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_WARNING2));
                    break;
                case -16:
                    DynamicUIManager.ShowMessageBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_NORMAL_MEMBER_WARNING2));
                    break;

                case -19:
                    // -19 inserts max_free_buff_date into the warning, using 9999 when the key is
                    // absent.
                    int defaultValue = 9999;
                    if (jsonObject.ContainsKey("max_free_buff_date"))
                    {
                        defaultValue = (int)jsonObject.GetNumber("max_free_buff_date");
                    }
                    DynamicUIManager.ShowMessageBox(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_WARNING4), defaultValue));
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildShopBuy

    #region Packet_GuildAttendRewardList
    //########## 길드 달력 출석 보상 리스트 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildAttendRewardList(PacketLogicCallbackFun func = null)
    {
        // Refused while another request is pending or in offline mode. The body is empty.
        if (RecvGlobalValue.g_bPacketLoad)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildAttendRewardList";
            string body = new JSONObject
            {

            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildAttendRewardList);
            if(func != null)
            {
                m_funcGuildAttendRewardListCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildAttendRewardList(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            // An empty or absent list logs an error and leaves the callback stored.
            JSONArray jsonArray = jsonObject.GetArray("guild_attend_reward_list");
            if (jsonArray != null && jsonArray.Length > 0)
            {
                RecvGlobalValue.SetRecvGuildAttendRewardData(jsonArray);
                if (m_funcGuildAttendRewardListCallBack != null)
                    m_funcGuildAttendRewardListCallBack();
                m_funcGuildAttendRewardListCallBack = null;
            }
            else
            {
                Debug.LogError("jsonArray == null");
            }
        }
    }
    #endregion Packet_GuildAttendRewardList

    #region Packet_GuildAttendReward
    //########## 길드 달력 출석 보상 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildAttendReward(PacketLogicCallbackFun func = null)
    {
        // Refused while another request is pending or in offline mode.
        if (RecvGlobalValue.g_bPacketLoad)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildAttendReward";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", RecvGlobalValue.g_iUserDBID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "SESSION", RecvGlobalValue.g_iSessionID }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildAttendReward);
            if(func != null)
            {
                m_funcGuildAttendRewardCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildAttendReward(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:                    
                    ServiceManager.kInst.MarbleLog_GuildAttendReward((int)jsonObject.GetNumber("add_user_gold"), (int)jsonObject.GetNumber("add_user_life"));

                    // The old exp and level are saved so the handler can detect a level-up and
                    // compute the exp gained for the message.
                    int iTempGuildExp = RecvGlobalValue.g_fUserGuildData.guild_exp;
                    int iTempGuildLv = RecvGlobalValue.g_fUserGuildData.guild_level;

					RecvGlobalValue.g_fUserGuildData.guild_level = (int)jsonObject.GetNumber("guild_level");

                    // StartLevelUp runs only when the level changed and the guild panel exists.
                    if (iTempGuildLv != RecvGlobalValue.g_fUserGuildData.guild_level && GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.StartLevelUp();
                    }

					RecvGlobalValue.g_fUserGuildData.guild_exp = (int)jsonObject.GetNumber("guild_exp");
					RecvGlobalValue.g_fUserGuildData.guild_min_exp = (int)jsonObject.GetNumber("guild_min_exp");
					RecvGlobalValue.g_fUserGuildData.guild_max_exp = (int)jsonObject.GetNumber("guild_max_exp");

                    RecvGlobalValue.g_fUserGuildData.guild_mark_wing = jsonObject.GetString("guild_mark_wing");

                    // The buff data is created if needed so that the remaining buff points can be
                    // stored.
                    if(RecvGlobalValue.g_RecvGuildBuffData == null)
                    {
                        RecvGlobalValue.g_RecvGuildBuffData = new RecvGuildBuffData();
                    }
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_remain_point = (int)jsonObject.GetNumber("guild_buff_remain_point");

                    int iLife = (int)jsonObject.GetNumber("add_user_life");
                    int iGold = (int)jsonObject.GetNumber("add_user_gold");

                    // Life and gold rewards are added to the current balances, each with an icon
                    // animation when the amount is positive.
                    RecvGlobalValue.g_kRecvUserData.iLifeCount += (int)jsonObject.GetNumber("add_user_life");
                    if ((int)jsonObject.GetNumber("add_user_life") > 0 && TopMenuPanel.instance != null)
                    {
                        TopMenuPanel.instance.ShowIconAnimation(PointType.Life, TopMenuPanel.instance.default_cost_animation_pos);
                    }
                    RecvGlobalValue.g_kRecvUserData.iGold += (int)jsonObject.GetNumber("add_user_gold");
                    if ((int)jsonObject.GetNumber("add_user_gold") > 0 && TopMenuPanel.instance != null)
                    {
                        TopMenuPanel.instance.ShowIconAnimation(PointType.Gold, TopMenuPanel.instance.default_cost_animation_pos);
                    }

                    // Both attendance-reward flags are set on success, after which the guild
                    // panel's right and left parts are refreshed.
                    RecvGlobalValue.g_fUserGuildData.user_attend_reward_check = true;
                    RecvGlobalValue.g_fUserGuildData.user_attend_reward_get = true;
                    TopMenuPanel.UpdateUI();

                    GuildMainPanel.instance.Right.GetComponent<SetRight>().ReSettingBottom();
                    GuildMainPanel.instance.Left.GetComponent<SetLeft>().SetInfo();

                    TopMenuPanel.ShowMailNewIcon(true);

                    // The exp gain is new minus old, so exp 1200 before and 1350 after reports
                    // 150.
                    int iGuildExp = RecvGlobalValue.g_fUserGuildData.guild_exp - iTempGuildExp;

                    GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_ATTEND_OK) + string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_ATTEND_REWARD_ALL), iLife, iGold, iGuildExp));

                    if (m_funcGuildAttendRewardCallBack != null)
                        m_funcGuildAttendRewardCallBack();
                    m_funcGuildAttendRewardCallBack = null;
                    break;

                case -15:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_ATTEND_REWARD_WARNING1);
                    
                    break;

                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildAttendReward

    #region Packet_GuildDungeonCheck
    //########## 길드 던전 조건 확인 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildDungeonCheck(PacketLogicCallbackFun func = null)
    {        
        // Raises g_bPacketLoad without checking it first, and is skipped in offline mode.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildDungeonCheck";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildDungeonCheck);
            if(func != null)
            {
                m_funcGuildDungeonCheckCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildDungeonCheck(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);


        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // On success the remaining count comes from the reply, before the callback
                    // runs.
                    RecvGlobalValue.g_iGuildDungeonRemainCount = (int)jsonObject.GetNumber("guild_dungeon_remain_count");

                    if (m_funcGuildDungeonCheckCallBack != null)
                        m_funcGuildDungeonCheckCallBack();
                    m_funcGuildDungeonCheckCallBack = null;
                    break;
                case -11:
                    // Every failure sets the remaining dungeon count to 0 and keeps the callback
                    // stored.
                    RecvGlobalValue.g_iGuildDungeonRemainCount = 0;
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleCheck_11);
                    break;
                default:
                    RecvGlobalValue.g_iGuildDungeonRemainCount = 0;
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }



    #endregion Packet_GuildDungeonCheck

    #region Packet_GuildDonation
    //########## 길드 기부 ##############

    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildDonation(int DonationGold, PacketLogicCallbackFun func = null)
    {
        // Refused while another request is pending or in offline mode. DONATION is sent as a long.
        if (RecvGlobalValue.g_bPacketLoad) 
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildDonation";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "USERDB", RecvGlobalValue.g_iUserDBID },
                { "SESSION", RecvGlobalValue.g_iSessionID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq },
                { "DONATION", (long)DonationGold }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildDonation);
            if(func != null)
            {
                m_funcGuildDonationCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildDonation(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    // The reply's new balances are reported to ServiceManager, and the donation
                    // action and cut-scene check run before the local state changes.
                    ServiceManager.kInst.MarbleLog_GuildDonation((int)jsonObject.GetNumber("user_gold"), (int)jsonObject.GetNumber("guild_coin"), (int)jsonObject.GetNumber("guild_money"));
                    ActionManager.kInst.Play(eGameEventAction.Action_GuildDonate,0);
                    CutScene.UpdateQueuedCheckFireCondition(true);
                    RecvGlobalValue.g_fUserGuildData.user_donation_check = true;
                    // Balances from before the update are saved for the message. Gold 5000 to 4000
                    // reports 1000 spent, while coin, guild money and exp are reported as new
                    // minus old.
                    int iTempUserGold = RecvGlobalValue.g_kRecvUserData.iGold;
                    int iTempGuildCoin = RecvGlobalValue.g_kRecvUserData.iGuildCoin;
                    int iTempMoney = RecvGlobalValue.g_fUserGuildData.guild_money;
                    int iTempGuildExp = RecvGlobalValue.g_fUserGuildData.guild_exp;

					RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonObject.GetNumber("user_gold");
                    TopMenuPanel.UpdateUI();

                    RecvGlobalValue.g_kRecvUserData.iGuildCoin = (int)jsonObject.GetNumber("guild_coin");

                    RecvGlobalValue.g_fUserGuildData.guild_money = (int)jsonObject.GetNumber("guild_money");

                    int iTempGuildLv = RecvGlobalValue.g_fUserGuildData.guild_level;

                    RecvGlobalValue.g_fUserGuildData.guild_level = (int)jsonObject.GetNumber("guild_level");

                    // The level-up animation starts only when the level changed, no cut scene is
                    // playing and the guild panel exists.
                    if (iTempGuildLv != RecvGlobalValue.g_fUserGuildData.guild_level && CutScene.currentCutScene == null && GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.StartLevelUp();
                    }

                    RecvGlobalValue.g_fUserGuildData.guild_exp = (int)jsonObject.GetNumber("guild_exp");
                    RecvGlobalValue.g_fUserGuildData.guild_min_exp = (int)jsonObject.GetNumber("guild_min_exp");
                    RecvGlobalValue.g_fUserGuildData.guild_max_exp = (int)jsonObject.GetNumber("guild_max_exp");

                    RecvGlobalValue.g_fUserGuildData.guild_mark_wing = jsonObject.GetString("guild_mark_wing"); 

                    if(RecvGlobalValue.g_RecvGuildBuffData == null)
                    {
                        RecvGlobalValue.g_RecvGuildBuffData = new RecvGuildBuffData();
                    }
                    RecvGlobalValue.g_RecvGuildBuffData.guild_buff_remain_point = (int)jsonObject.GetNumber("guild_buff_remain_point");

                    if (GuildMainPanel.instance)
                    {
                        GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().UpdateGuildCoin();
                        GuildMainPanel.instance.Left.GetComponent<SetLeft>().SetInfo();
                        GuildMainPanel.instance.Right.GetComponent<SetRight>().ReSettingBottom();
                    }

                    // The donation panel is destroyed on success, which requires
                    // GuildDonationPanel.instance to exist.
                    Destroy(GuildDonationPanel.instance.gameObject);

                    int iGold = iTempUserGold - RecvGlobalValue.g_kRecvUserData.iGold;
                    int iGuildCoin = RecvGlobalValue.g_kRecvUserData.iGuildCoin - iTempGuildCoin;
                    int iMoney = RecvGlobalValue.g_fUserGuildData.guild_money - iTempMoney;
                    int iExp = RecvGlobalValue.g_fUserGuildData.guild_exp - iTempGuildExp;

                    GameUtil.MessageTopView(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_DONATE_OK) + string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_OK_INFO1), iGold, iGuildCoin) + string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_OK_INFO2), iMoney, iExp));

                    if (m_funcGuildDonationCallBack != null)
                        m_funcGuildDonationCallBack();
                    m_funcGuildDonationCallBack = null;
                    break;

                case -12:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_DONATE_DAYLIMIT);
                    
                    break;

                case -14:
                    GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_WARNING2));


                    break;
                case -16:
                    // -16 and -17 use centered balloon messages instead of a message box.
                    DynamicBallonMsg.ShowBallonBoxCenter(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_WARNING1));
                    break;

                case -17:
                    DynamicBallonMsg.ShowBallonBoxCenter(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_WARNING3));
                    break;
                default:
                    RecvGlobalValue.g_iGuildDungeonRemainCount = 0;
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildDonation

    #region Packet_GuildBattleMatchList
    //########## 길드 대전 기록 리스트  ##############
    /// <summary>
    /// Data Send
    /// </summary>
    public void Send_Packet_GuildBattleMatchList(PacketLogicCallbackFun func = null)
    {
        // Skipped in guild dummy mode and in offline mode.
        if (GameFramework.Instance.isGuildDummy)
            return;

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            string protocol = "Packet_GuildBattleMatchList";
            string body = new JSONObject
            {
                { "USERKEY", RecvGlobalValue.g_iUserID },
                { "GUILDSEQ", RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq }
            }.ToString();
            WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_GuildBattleMatchList);
            if (func != null)
            {
                m_funcGuildBattleMatchListCallBack = func;
            }
        }
    }

    /// <summary>
    /// Data Recv
    /// </summary>
    private void Recv_Packet_GuildBattleMatchList(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject != null)
        {
            int result = (int)jsonObject.GetNumber("result");
            switch (result)
            {
                case 1:
                    if (jsonObject.ContainsKey("season_time"))
                    {
                        // season_time is a count of remaining seconds added to the current local
                        // time.
                        RecvGlobalValue.g_season_time = System.DateTime.Now.AddSeconds(jsonObject.GetNumber("season_time"));

                    }
                    // season_reward and guild_battle_reward are numeric flags converted by
                    // GameUtil.Getbool. The season reward and battle reward handlers set them back
                    // to false.
                    if (jsonObject.ContainsKey("season_reward"))
                    {
                        RecvGlobalValue.g_season_reward = GameUtil.Getbool((int)jsonObject.GetNumber("season_reward"));
                    }
                    if (jsonObject.ContainsKey("guild_battle_reward"))
                    {
                        RecvGlobalValue.g_guild_battle_reward = GameUtil.Getbool((int)jsonObject.GetNumber("guild_battle_reward"));
                    }
                    // The history list is cleared on every success, even when
                    // guild_battle_match_list is absent.
                    RecvGlobalValue.g_GuildBattleMatchListSort.Clear();
                    if(jsonObject.ContainsKey("guild_battle_match_list"))
                    {
                        JSONArray jsonArray = jsonObject.GetArray("guild_battle_match_list");
                        for (int i = 0; i < jsonArray.Length; i++)
                        {
                            JSONObject jsonTemp = jsonArray[i].Obj;
                            RecvGuildBattleMatchData guildTemp = new RecvGuildBattleMatchData();
                            guildTemp.guild_battle_match_seq = (long)jsonTemp.GetNumber("guild_battle_match_seq");
                            guildTemp.my_guild_seq = (long)jsonTemp.GetNumber("my_guild_seq");
                            // Guild names are Base64-decoded and mark indexes are shifted by one,
                            // as in the match info reply.
                            guildTemp.my_guild_name = GlobalUtils.Base64Decoding(jsonTemp.GetString("my_guild_name"));
                            guildTemp.my_guild_mark = ((int)jsonTemp.GetNumber("my_guild_mark") + 1).ToString();
                            guildTemp.my_guild_mark_wing = jsonTemp.GetString("my_guild_mark_wing");
                            guildTemp.my_guild_gain_score_cnt = (int)jsonTemp.GetNumber("my_guild_gain_score_cnt");
                            guildTemp.my_guild_user_cnt = (int)jsonTemp.GetNumber("my_guild_user_cnt");
                            guildTemp.enemy_guild_seq = (long)jsonTemp.GetNumber("enemy_guild_seq");
                            guildTemp.enemy_guild_name = GlobalUtils.Base64Decoding(jsonTemp.GetString("enemy_guild_name"));
                            guildTemp.enemy_guild_mark = ((int)jsonTemp.GetNumber("enemy_guild_mark") + 1).ToString();
                            guildTemp.enemy_guild_mark_wing = jsonTemp.GetString("enemy_guild_mark_wing");
                            guildTemp.enemy_guild_gain_score_cnt = (int)jsonTemp.GetNumber("enemy_guild_gain_score_cnt");
                            guildTemp.enemy_guild_user_cnt = (int)jsonTemp.GetNumber("enemy_guild_user_cnt");
                            guildTemp.win_guild_seq = (long)jsonTemp.GetNumber("win_guild_seq");
                            guildTemp.lose_guild_seq = (long)jsonTemp.GetNumber("lose_guild_seq");
                            // edit_date is parsed with DateTime.Parse using the current culture.
                            guildTemp.edit_date = System.DateTime.Parse(jsonTemp.GetString("edit_date"));
                            RecvGlobalValue.g_GuildBattleMatchListSort.Add(guildTemp);
                            guildTemp = null;
                        }
                    }
                    if (m_funcGuildBattleMatchListCallBack != null)
                        m_funcGuildBattleMatchListCallBack();
                    m_funcGuildBattleMatchListCallBack = null;
                    break;
                default:
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    break;
            }
        }
    }
    #endregion Packet_GuildBattleMatchList
}
