/*
 * Drives the guild screen as one Unity panel that talks to the game server over JSON web packets
 * and fills the shared guild data held in RecvGlobalValue. Most Send_Packet_* methods add the user
 * keys to a JSON object, register the matching Recv_* handler with WebPacketModule, store a
 * one-shot callback in a field and set RecvGlobalValue.g_bPacketLoad; the handler clears that
 * flag, copies the reply into shared objects and lists, then runs and nulls the stored callback.
 * Callbacks chain requests, so loading the player's own guild runs guild select, then member
 * select, then MainLoadOK, whose LoadOk flag Ready_All polls together with the four child groups
 * before it sets up the bottom buttons. UpdateTab picks the request for the current tab, and the
 * tab callbacks fill the left and right groups and fade the loading overlay out. Replies that say
 * the guild is gone or the player was removed lead to GuildDestroy, which rebuilds every shared
 * guild object and falls back to the recommend tab.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The static fields belong to the class, not to one panel, so currTab, reservVisitData and the two
/// visit flags keep their values after a panel is destroyed and a new one reads them in Awake.
/// </summary>
public class GuildMainPanel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no guild panel is alive.
	/// </summary>
	public static GuildMainPanel instance = null;
	/// <summary>
	/// Read by UpdateTab to choose what to load; GuildDestroy forces GuildRecommend and closing a
	/// visit that did not start from the main scene forces GuildInfo.
	/// </summary>
	public static GuildTab currTab;
	/// <summary>
	/// When non-null at Awake, SetMain opens this guild as a visit instead of loading the player's
	/// own guild; CloseCallBack runs its VisitCloseNextFunc and clears it.
	/// </summary>
	public static GuildVisitData reservVisitData = null;
	/// <summary>
	/// Set to true by MemberVisit; nothing in this class sets it back to false.
	/// </summary>
	public static bool isGuildMemberVisit = false;
	/// <summary>
	/// When true, Awake skips Ready_All and UpdateTab returns at once, so no tab data is requested.
	/// </summary>
	public static bool isGuildPvPVisit = false;
	
	/// <summary>
	/// Maps mark index to a one-based display label, e.g. key 0 gives "1" and key 29 gives "30".
	/// </summary>
	public Dictionary<int,string> MarkName;
	
	/// <summary>
	/// Each callback field holds the callback of the request currently in flight; sending the same
	/// request again before the reply arrives replaces it, so only the latest caller is called
	/// back.
	/// </summary>
	public GuildRankingFunc rankingCallBackFunc;
	public GuildRecommendFunc recommendCallBackFunc;
	/// <summary>
	/// Shared by Send_Packet_GuildVisit and Send_Packet_GuildSelect; the visit send always
	/// overwrites it, while the select send keeps the previous value when func is null, so an older
	/// callback can fire on a later select reply.
	/// </summary>
	public GuildSelectFunc guildCallBackFunc;
	public MemberSelectFunc memberCallBackFunc;
	public GuildUpdateFunc updateCallBackFunc;
	public GuildUpdateFailFunc updateFailCallBackFunc;
	/// <summary>
	/// No send method here assigns these two; they are public so callers can set them before a
	/// search, and Recv_Packet_GuildSearch nulls both only after a reply that has the guildsearch
	/// key.
	/// </summary>
	public GuildFindSuccessFunc findSuccessCallBackFunc;
	public GuildFindFailFunc findFailCallBackFunc;
	public GuildWarFunc GuildWarCallBackFunc;
	[HideInInspector]
	public GameObject m_kOldgenericEventHandler;
	public GameObject AREventPrefab;
	public GameObject FindGuildEditPrefab;
	public GameObject PopupMenuPrefab;
	public GameObject RewardPrefab;
	public GameObject GuildVisitPrefab;
	
	
	[HideInInspector] public Transform Bottom;
	[HideInInspector] public Transform Left;
	[HideInInspector] public Transform Right;
	[HideInInspector] public Transform AdminOption;
	[HideInInspector] public Transform Shop;
	
	/// <summary>
	/// These three creation limits are read from the global table in Awake and stay 0 when a key is
	/// missing from that table.
	/// </summary>
	[HideInInspector] public int maxMemberCount;
	[HideInInspector] public int CreateGold;
	[HideInInspector] public int CreateLevel;
	/// <summary>
	/// Set only by MainLoadOK at the end of the panel's own load chain; Ready_All waits for it.
	/// </summary>
	bool LoadOk;
	/// <summary>
	/// Becomes true once Ready_All sees every group loaded; GuildDestroy reads it to decide whether
	/// LoadOk must still be forced.
	/// </summary>
	public bool LoadOkAll = false;
	public UIPanel Group_Loading;
	public bool IsVisitGuild = false;
	/// <summary>
	/// Remembers the flag of the last update request so Recv_Packet_GuildUpdate can choose messages
	/// by it; a second update sent before the first reply overwrites it.
	/// </summary>
	GuildEnum.GuildUpdateFlag UpdatePacketFlag;
	/// <summary>
	/// The first GuildInfo tab opened without a member list shows the cached member list; every
	/// later one refetches guild and members.
	/// </summary>
	bool b_createGuildInfoLoad = false;
	public int info_flag = 0;
	/// <summary>
	/// Set by MemberVisit; on close it asks SceneMain to reload its unit models.
	/// </summary>
	bool m_bNeedModelRefresh = false;
	bool m_bInduceDungeonSceneFromTutorial = false;
	void Awake()
	{
		instance = this;
		// Saved before anything else so OnDestroy can restore the event handler that was active
		// when the panel opened.
		m_kOldgenericEventHandler = UICamera.genericEventHandler;
		
		
		GameFramework.Instance.Panel_add(gameObject);
		
		// The child groups must be looked up before Ready_All starts, because the coroutine's
		// first part runs inside StartCoroutine and sends SetFirst to these transforms at once.
		Bottom = transform.FindChild("Group_Bottom");
		Left = transform.FindChild("Group_Left");
		Right = transform.FindChild("Group_Right");
		AdminOption = transform.FindChild("Group_AdminOption");
		Shop = transform.FindChild("Group_Shop");

		// Group_Loading must exist as a child with a UIPanel; ShowLoading changes its alpha for
		// every tab change.
		Group_Loading = transform.FindChild("Group_Loading").GetComponent<UIPanel>();
		
		if(!isGuildPvPVisit){
			// Started before SetMain, so the groups get SetFirst before any guild request is sent;
			// in PvP visit mode nothing waits for the load and the bottom buttons are not set
			// here.
			StartCoroutine(Ready_All());
		}
		
		GlobalData kGuildMaxMemberCount;
		// GetData returns false when the key is absent, so each limit keeps its previous value
		// rather than failing.
		if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GuildCreate_MaxMemberCount,out kGuildMaxMemberCount) ) {
			maxMemberCount = (int)kGuildMaxMemberCount.Value;
		}
		
		GlobalData kGuildMinLevel;
		if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GuildCreate_MinLevel,out kGuildMinLevel) ) {
			CreateLevel = (int)kGuildMinLevel.Value;
		}
		
		GlobalData kGuildMinGold;
		if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GuildCreate_MinGold,out kGuildMinGold) ) {
			CreateGold = (int)kGuildMinGold.Value;
		}
		
		MarkName = new Dictionary<int, string>();
		// Fills keys 0 to 29 with the labels "1" to "30"; Add would throw on a duplicate key,
		// which the fresh dictionary cannot hold.
		for(int i = 0; i < 30; i++)
		{
			MarkName.Add(i, (i+1).ToString());
		}
		
		// Runs after the limits are read, so callbacks that fire during loading already see
		// maxMemberCount, CreateLevel and CreateGold.
		SetMain();
		
		TopMenuPanel.Show(true);
		
		
		PanelTitle.ShowPanelTitle(PanelType.Guild,false,new BackFunc(OnButtonClose), -1);
		
		RecvGlobalValue.g_bIsSceneOut = false;
		
		SetLabelString();
		
		// A count of -1 skips the attendance popup. Otherwise the nested test reduces to "no
		// guild, or join flag not 1", e.g. guild seq 12 with join flag 2 still shows it;
		// OneShowSmartPopuAttend is cleared so it shows only once until something sets it again.
		if(RecvGlobalValue.g_guild_attend_cnt != -1){
			if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq <= 0 ||
			   (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 &&
			    RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != 1))
			{
				if(GameFramework.Instance.OneShowSmartPopuAttend){
					GameFramework.Instance.OneShowSmartPopuAttend = false;	
					DynamicUIManager.ShowSmartPopuAttend(true);
				}
			}
		}
		
		// When TutorialStart returns false for the guild tutorial, the server is told that
		// tutorial has ended.
		if(!LocalDataUtil.TutorialStart(TutorialType.Guild)){
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.Guild);
		}
	}
	
	/// <summary>
	/// Chooses the first request chain: a reserved visit loads the visited guild; a joined member
	/// (flag 1) runs guild select, member select, then MainLoadOK; any other flag runs guild
	/// select, then Waiting; a player with no guild is marked loaded at once. If
	/// g_lMyGuildMemberData is null no branch runs, LoadOk stays false and Ready_All keeps polling.
	/// </summary>
	void SetMain()
	{
		if(reservVisitData != null)
		{
			OnGuildVisit(reservVisitData);
		}
		else
		{
			if (RecvGlobalValue.g_lMyGuildMemberData != null)
			{
				if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0)
				{
					if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
					{
						Send_Packet_GuildSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, false, myGuildMemberSelect);
					}
					else if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 2)
					{
						Send_Packet_GuildSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, false, Waiting);
					}
					else
					{
						Send_Packet_GuildSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, false, Waiting);
					}
				}
				else
				{
					MainLoadOK();
				}
			}
		}
	}

	// 길드 순위 조회요청
	public void Send_Packet_GuildRankSelect(GuildRankingFunc func)
	{		
		// With the network switched off nothing is sent and func is never called, so the caller's
		// follow-up, such as RankingCallBack, does not run.
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			string header = "Packet_GuildRankSelect";
			
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("GUILDSEQ", RecvGlobalValue.g_fUserGuildData.GuildSeq);
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildRankSelect), 
				null);
			
			rankingCallBackFunc = func;
			
			// While this flag is true, CloseCallBack ignores the close button; every Recv_ handler
			// clears it first.
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	void Recv_Packet_GuildRankSelect(string packet)
	{ 
		// Cleared before parsing, so a reply that cannot be parsed still unblocks closing.
		RecvGlobalValue.g_bPacketLoad = false;		
		JSONObject jsonObj = JSONObject.Parse(packet);
	
		if(jsonObj != null)
		{
			if(jsonObj.ContainsKey("guildrank"))
			{
				JSONArray jsonArray = jsonObj.GetArray("guildrank");
				// An empty array leaves the previous ranking list untouched, but the callback
				// below still runs and shows it.
				if(jsonArray.Length > 0)
				{
					RecvGlobalValue.g_lGuildRankList.Clear();
					for(int i = 0; i < jsonArray.Length; i++)
					{
						JSONObject temp = jsonArray[i].Obj;
						// Entries without any of these four keys are dropped; the count of dropped
						// entries is used below to shift the ranks.
						if(!temp.ContainsKey("guild_seq")) continue;
						if(!temp.ContainsKey("guild_mark")) continue;
						if(!temp.ContainsKey("guild_master")) continue;
						if(!temp.ContainsKey("guild_rank")) continue;
						
						RecvGuildData data = new RecvGuildData();
						data.GuildWarRanking = (int)temp.GetNumber("guild_rank");
						data.GuildMarkNum = (int)temp.GetNumber("guild_mark");
						data.GuildMaster_UserSeq = (long)temp.GetNumber("guild_master");
						data.GuildAutoJoinFlag = (int)temp.GetNumber("auto_join");
						data.GuildMemberCount = (int)temp.GetNumber("guild_user_cnt");
						data.GuildLastWarRanking = 0;
						data.GuildSeq = (long)temp.GetNumber("guild_seq");
						data.guild_level = (int)temp.GetNumber("guild_level");
						data.guild_mark_wing = temp.GetString("guild_mark_wing");
						// A rating of zero or below is shown as 2000, e.g. 0 becomes 2000 while
						// 1850 stays 1850.
						int nPoint = (int)temp.GetNumber("guild_rating");
						if(nPoint <= 0)
							nPoint = 2000;
						data.GuildWarRating = nPoint;
						data.GuildName = GlobalUtils.Base64Decoding (temp.GetString("guild_name"));
						// war_join is optional here; a missing key means not joined (0).
						if(temp.ContainsKey("war_join"))
							data.GuildWarJoinFlag = (int)temp.GetNumber("war_join");
						else
							data.GuildWarJoinFlag = 0;
						
						RecvGlobalValue.g_lGuildRankList.Add(data);
					}
					// Counts the dropped entries, e.g. 10 entries with 2 skipped gives 2, and
					// GuildListRankingChange then shifts the kept ranks up by that amount.
					int nRankBrank = (jsonArray.Length - RecvGlobalValue.g_lGuildRankList.Count);
					if(nRankBrank > 0)
						GuildListRankingChange(nRankBrank);
				}
			}
		}
		
		// Runs whether or not the reply parsed or held a guildrank array, so the tab always leaves
		// its loading state.
		if(rankingCallBackFunc != null)
			rankingCallBackFunc();
		
		rankingCallBackFunc = null;
	}
	/// <summary>
	/// Subtracts nRankBrank from every rank greater than it, e.g. with 2 removed, rank 5 becomes 3
	/// and rank 2 stays 2. GuildLastWarRanking was set to 0 on load, so 0 - 2 is not positive and
	/// that value stays 0.
	/// </summary>
	void GuildListRankingChange (int nRankBrank)
	{
		foreach(RecvGuildData kGuildData in RecvGlobalValue.g_lGuildRankList){
			if(kGuildData.GuildWarRanking > nRankBrank)
				kGuildData.GuildWarRanking -= nRankBrank;
			if(kGuildData.GuildLastWarRanking - nRankBrank > 0)
				kGuildData.GuildLastWarRanking -= nRankBrank;
		}
	}
	
	
	// 길드 검색
	public void Send_Packet_GuildSearch(string name, GuildRecommendFunc func = null)
	{		
		// As with the ranking request, nothing is sent and no callback runs when the network is
		// off.
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			string header = "Packet_GuildSearch";
			
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("GUILDSEQ", RecvGlobalValue.g_fUserGuildData.GuildSeq);
			// An empty name is sent by UpdateTab to get the default recommend list.
			jsonObj.Add("GUILDNAME", name);
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildSearch), 
				null);

			// Only the recommend callback comes from the caller; the success and fail callbacks
			// must already be set on the public fields.
			recommendCallBackFunc = func;
			
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	void Recv_Packet_GuildSearch(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;		
		JSONObject jsonObj = JSONObject.Parse(packet);
		if(jsonObj!=null)
		{
			if(jsonObj.ContainsKey("guildsearch"))
			{
				// The list is cleared only when the reply has the guildsearch key, so a reply
				// without it leaves the old results and calls no callback.
				RecvGlobalValue.g_lGuildRecommendList.Clear();
				JSONArray jsonArray = jsonObj.GetArray("guildsearch");
				if(jsonArray.Length > 0)
				{
					// Becomes true when at least one entry has guild_seq, which picks the success
					// callback over the fail callback.
					bool flag = false;
					for(int i = 0; i < jsonArray.Length; i++)
					{
						JSONObject temp = jsonArray[i].Obj;
						if(temp.ContainsKey("guild_seq"))
						{
							flag = true;
							RecvGuildData data = new RecvGuildData();
							data.GuildAutoJoinFlag = (int)temp.GetNumber("auto_join");
							data.GuildWarRanking = (int)temp.GetNumber("guild_rank");
							data.GuildMarkNum = (int)temp.GetNumber("guild_mark");
							data.GuildMemberCount = (int)temp.GetNumber("guild_user_cnt");
							data.GuildSeq = (long)temp.GetNumber("guild_seq");
							data.GuildMaster_UserSeq = (long)temp.GetNumber("guild_master");
							data.GuildName = GlobalUtils.Base64Decoding(temp.GetString("guild_name"));
							data.guild_level = (int)temp.GetNumber("guild_level");
							data.guild_mark_wing = temp.GetString("guild_mark_wing");
							RecvGlobalValue.g_lGuildRecommendList.Add(data);
						}
					}
					if (flag)
					{
						if (findSuccessCallBackFunc != null)
							findSuccessCallBackFunc();
					}
					else
					{
						if (findFailCallBackFunc != null)
							findFailCallBackFunc();
					}
				}
				else
				{
					if (findFailCallBackFunc != null)
						findFailCallBackFunc();
				}
				
				// Runs after the success or fail callback, so a caller using both sees the result
				// callback first and the list refresh second.
				if(recommendCallBackFunc != null)
					recommendCallBackFunc();
				
				// All three callbacks are dropped here only; if the key was missing they stay set
				// for the next search.
				recommendCallBackFunc = null;
				findSuccessCallBackFunc = null;
				findFailCallBackFunc = null;
			}				
		}
	}
	
	public void Send_Packet_GuildVisit(long GuildSeq, bool isVisitGuild = false, GuildSelectFunc func = null)
	{		
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			// Stored before sending so the later member request of the visit chain and the close
			// logic know a visit is in progress.
			IsVisitGuild = isVisitGuild;
			
			string header = "Packet_GuildVisit";
			
			JSONObject jsonObj = new JSONObject();
			// Unlike the other requests, the visit sends only the guild sequence, without user
			// keys.
			jsonObj.Add("GUILDSEQ", GuildSeq);
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildVisit), 
				null);
			
			// Always overwrites the shared callback, even with null, unlike
			// Send_Packet_GuildSelect.
			guildCallBackFunc = func;
			
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	void Recv_Packet_GuildVisit(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		JSONObject jsonObj = JSONObject.Parse(packet);
		
		if(jsonObj != null)
		{
			if(jsonObj.ContainsKey("guildsel"))
			{
				JSONObject temp = jsonObj.GetObject("guildsel");
				// A guild object without guild_seq ends here with no callback and no reset, and
				// guildCallBackFunc stays stored.
				if(!temp.ContainsKey("guild_seq")) return;
				
				// Writes into the shared g_fVisitGuildData object in place, so anything holding
				// that reference sees the new values without reassignment.
				RecvGuildData data = RecvGlobalValue.g_fVisitGuildData;
				data.GuildSeq = (long)temp.GetNumber("guild_seq");
				data.GuildName = GlobalUtils.Base64Decoding(temp.GetString("guild_name"));
				data.GuildNotice = GlobalUtils.Base64Decoding(temp.GetString("guild_notice"));
				data.GuildAutoJoinFlag = (int)temp.GetNumber("auto_join");
				data.GuildMarkNum = (int)temp.GetNumber("guild_mark");
				data.GuildMaster_UserSeq = (long)temp.GetNumber("guild_master");
				int nPoint = (int)temp.GetNumber("guild_rating");
				if(nPoint <= 0)
					nPoint = 2000;
				data.GuildWarRating = nPoint;
				data.GuildMemberCount = (int)temp.GetNumber("guild_user_cnt");
				data.GuildLastWarRanking = 0;
				data.GuildWarRanking = (int)temp.GetNumber("guild_rank");
				data.GuildWarJoinFlag = (int)temp.GetNumber("war_join");
				data.GuildRewardValue = (int)temp.GetNumber("reward_index");
				data.GuildMaster_Channel_User_Id = temp.GetString("channel_user_id");
				
				data.guild_money = (int)temp.GetNumber("guild_money");
				data.guild_level = (int)temp.GetNumber("guild_level");
				data.guild_exp = (int)temp.GetNumber("guild_exp");
				data.guild_min_exp = (int)temp.GetNumber("guild_min_exp");
				data.guild_max_exp = (int)temp.GetNumber("guild_max_exp");
				data.guild_mark_wing = temp.GetString("guild_mark_wing");
				
				data.guild_buff_gold_level = (int)temp.GetNumber("guild_buff_gold_level");
				data.guild_buff_exp_level = (int)temp.GetNumber("guild_buff_exp_level");
				data.guild_buff_npc_level = (int)temp.GetNumber("guild_buff_npc_level");
				data.guild_buff_item_level = (int)temp.GetNumber("guild_buff_item_level");
				
				data.battle_cnt = (int)temp.GetNumber("battle_cnt");
				data.win_cnt = (int)temp.GetNumber("win_cnt");
				data.lose_cnt = (int)temp.GetNumber("lose_cnt");
				data.draw_cnt = (int)temp.GetNumber("draw_cnt");

				
				if(guildCallBackFunc != null)
					guildCallBackFunc();
				
				guildCallBackFunc = null;
			}
			else
			{
				// A reply without guildsel goes through GuildDestroy, which resets the player's
				// own guild data even though this request was for a visit.
				GuildDestroy();
			}
		}
		else
		{
			// An unparseable reply shows the guild-break message only when the player currently
			// has a guild, then resets the guild state.
			if(RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BREAK);
			GuildDestroy();
		}
	}
	
	// 길드 선택
	public void Send_Packet_GuildSelect(long GuildSeq, bool isVisitGuild = false, GuildSelectFunc func = null)
	{	
		// A guild sequence of zero or less returns before anything is sent, so the callback never
		// runs; SetMain only calls this with a positive sequence.
		if(GuildSeq <= 0) return;
		
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			IsVisitGuild = isVisitGuild;
			
			string header = "Packet_GuildSelect";
			
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("GUILDSEQ", GuildSeq);
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildSelect), 
				null);
			
			// A null func keeps whatever callback was stored before, so a pending callback
			// survives a select sent without one.
			if(func != null)
				guildCallBackFunc = func;
			
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	
	void Recv_Packet_GuildSelect(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		JSONObject jsonObj = JSONObject.Parse(packet);
		
		if(jsonObj != null)
		{
			if(jsonObj.ContainsKey("guildsel"))
			{				
				JSONObject temp = jsonObj.GetObject("guildsel");
				
				// Unlike the visit reply, a guild object without guild_seq here means the player's
				// guild is gone and resets it.
				if(!temp.ContainsKey("guild_seq")) {
					GuildDestroy();
					return;
				}
				// Fills the shared g_fUserGuildData object in place; the recommend list may hold
				// this same object, see below.
				RecvGuildData data = RecvGlobalValue.g_fUserGuildData;
					
				data.GuildSeq = (long)temp.GetNumber("guild_seq");
				data.GuildName = GlobalUtils.Base64Decoding(temp.GetString("guild_name"));
				data.GuildNotice = GlobalUtils.Base64Decoding(temp.GetString("guild_notice"));
				data.GuildAutoJoinFlag = (int)temp.GetNumber("auto_join");
				data.GuildMarkNum = (int)temp.GetNumber("guild_mark");
				data.GuildMaster_UserSeq = (long)temp.GetNumber("guild_master");
				int nPoint = (int)temp.GetNumber("guild_rating");
				if(nPoint <= 0)
					nPoint = 2000;
				data.GuildWarRating = nPoint;
				data.GuildMemberCount = (int)temp.GetNumber("guild_user_cnt");
				data.GuildLastWarRanking = 0;
				data.GuildWarRanking = (int)temp.GetNumber("guild_rank");
				data.GuildWarJoinFlag = (int)temp.GetNumber("war_join");
				data.GuildRewardValue = (int)temp.GetNumber("reward_index");
				data.GuildMaster_Channel_User_Id = temp.GetString("channel_user_id");

				data.guild_money = (int)temp.GetNumber("guild_money");
				data.guild_level = (int)temp.GetNumber("guild_level");
				data.guild_exp = (int)temp.GetNumber("guild_exp");
				data.guild_min_exp = (int)temp.GetNumber("guild_min_exp");
				data.guild_max_exp = (int)temp.GetNumber("guild_max_exp");
				data.guild_mark_wing = temp.GetString("guild_mark_wing");
				
				data.guild_today_cnt = (int)temp.GetNumber("guild_today_cnt");
				data.guild_yesterday_cnt = (int)temp.GetNumber("guild_yesterday_cnt");
				// The guild coin is stored on the player data, not on the guild data, and Bottom
				// shows it after this reply.
				RecvGlobalValue.g_kRecvUserData.iGuildCoin = (int)temp.GetNumber("guild_coin");
				// The server sends these checks as numbers; GameUtil.Getbool turns them into
				// booleans.
				data.user_today_attend_check = GameUtil.Getbool((int)temp.GetNumber("user_today_attend_check"));
				data.user_attend_reward_check = GameUtil.Getbool((int)temp.GetNumber("user_attend_reward_check"));
				data.user_attend_reward_get = GameUtil.Getbool((int)temp.GetNumber("user_attend_reward_get"));
				data.user_donation_check = GameUtil.Getbool((int)temp.GetNumber("user_donation_check"));
				// This value is read from the top-level reply, not from guildsel, and turned into
				// an absolute time, e.g. 3600 seconds gives one hour after GlobalUtils.GetNowTime.
				data.guild_attend_remain_time = GlobalUtils.GetNowTime().AddSeconds(jsonObj.GetNumber("guild_attend_remain_time"));
				data.guild_donation_min = (int)temp.GetNumber("guild_donation_min");
				data.guild_donation_max = (int)temp.GetNumber("guild_donation_max");		
				// The three donation percentages also come from the top-level reply.
				data.guild_donation_payback_percent = (float)jsonObj.GetNumber("guild_donation_payback_percent");
				data.guild_donation_gold_percent = (float)jsonObj.GetNumber("guild_donation_gold_percent");
				data.guild_donation_exp_percent = (float)jsonObj.GetNumber("guild_donation_exp_percent");
	
				data.battle_cnt = (int)temp.GetNumber("battle_cnt");
				data.win_cnt = (int)temp.GetNumber("win_cnt");
				data.lose_cnt = (int)temp.GetNumber("lose_cnt");
				data.draw_cnt = (int)temp.GetNumber("draw_cnt");
				
				// Set only when the key is present, otherwise the previous end time stays; it is
				// counted from System.DateTime.Now rather than GlobalUtils.GetNowTime.
				if(jsonObj.ContainsKey("remain_guild_free_buff_time")) {
					data.remain_guild_free_buff_time = System.DateTime.Now.AddSeconds(jsonObj.GetNumber("remain_guild_free_buff_time"));
				}

				// A player who is not a full member sees only their own guild in the recommend
				// list; the added item is the same g_fUserGuildData object.
				if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != 1)
				{
					RecvGlobalValue.g_lGuildRecommendList.Clear();
					RecvGlobalValue.g_lGuildRecommendList.Add(data);
				}
				
				// Bottom and Left are looked up in Awake, so this handler assumes the panel
				// finished Awake before the reply.
				Bottom.GetComponent<SetBottom>().UpdateGuildCoin();
				Left.GetComponent<SetLeft>().UpdateGuildMoney();
				
				if(guildCallBackFunc != null)
					guildCallBackFunc();
				
				guildCallBackFunc = null;
			}
			else
			{
				GuildDestroy();
			}
		}
		else
		{
			if(RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BREAK);
			
			GuildDestroy();
		}
	}
	
	/// <summary>
	/// Second step of the joined-member chain: loads the full member list, then MainLoadOK marks
	/// the panel loaded.
	/// </summary>
	void myGuildMemberSelect()
	{
		Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, 1, IsVisitGuild, MainLoadOK);
	}
	
	void MainLoadOK()
	{
		LoadOk = true;
	}
	
	/// <summary>
	/// Passes the player's own join flag, so Recv_Packet_GuildUserSelect puts the reply into the
	/// waiting-member list unless that flag is JoinCompletion.
	/// </summary>
	void Waiting()
	{
		Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag, IsVisitGuild, MainLoadOK);
	}
	
	// 길드 유저 조회
	public int MemberSelectJoinFlag = 1;
	/// <summary>
	/// IsVisitGuild and MemberSelectJoinFlag are stored at send time and read by the handler to
	/// pick the target list, so a second call before the first reply changes where the first reply
	/// is written.
	/// </summary>
	public void Send_Packet_GuildUserSelect(long GuildSeq, int joinFlag = 1, bool isVisitGuild = false, MemberSelectFunc func = null)
	{
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			IsVisitGuild = isVisitGuild;
			MemberSelectJoinFlag = joinFlag;
			
			string header = "Packet_GuildUserSelect";
			
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("GUILDSEQ", GuildSeq);
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildUserSelect), 
				null);
			
			memberCallBackFunc = func;
			
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	void Recv_Packet_GuildUserSelect(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		JSONObject jsonObj = JSONObject.Parse(packet);
		
		if(jsonObj != null)
		{
			if(jsonObj.ContainsKey("guildusersel"))
			{
				JSONArray jsonArray = jsonObj.GetArray("guildusersel");
				
				List<RecvGuildMemberData> list;
				
				if(!IsVisitGuild)
				{
					// Any join flag other than JoinCompletion fills the waiting-member list, and it
					// fills the member list. A visit always fills the visit list, so the player's
					// own guild lists are left untouched.
					if(MemberSelectJoinFlag != (int)GuildEnum.GrildMemberMemberJoinFlagType.JoinCompletion)
					{
						list = RecvGlobalValue.g_lMyGuildWaitMemberDataList; 
					}
					else
					{
						list = RecvGlobalValue.g_lMyGuildMemberDataList;
					}
				}
				else
					list = RecvGlobalValue.g_lVisitGuildMemberDataList;
				
				// The chosen list is cleared even when the reply array is empty.
				list.Clear();
				
				if(jsonArray.Length > 0)
				{
					bool flag = true;
					for(int i = 0; i < jsonArray.Length; i++)
					{
						JSONObject temp = jsonArray[i].Obj;
						
						RecvGuildMemberData data = new RecvGuildMemberData();
						data.MemberClass = (int)temp.GetNumber("last_class_no");
						data.MemberGrade = (int)temp.GetNumber("guild_grid");
						// A missing join date becomes 1970-01-01 00:00:00 so the field is never
						// left unset.
						if(temp.ContainsKey("guild_reg_date"))
							data.MemberGuildRegDate = System.DateTime.Parse(temp.GetString("guild_reg_date"));
						else
							data.MemberGuildRegDate = new System.DateTime(1970,1,1,0,0,0);

						data.MemberGuildSeq = (long)temp.GetNumber("guild_seq");
						data.MemberJoinFlag = (int)temp.GetNumber("join_flag");
						data.MemberKakaoID = temp.GetString("channel_user_id");
						data.MemberLevel = (int)temp.GetNumber("player_level");
						data.MemberDB = (long)temp.GetNumber("game_connect_no");
						data.MemberLastLoginDate = System.DateTime.Parse(temp.GetString("last_login_date"));					
						data.MemberExpireTime = System.DateTime.Parse(temp.GetString("expire_date"));
						data.MemberTotalContribution = 0;
						data.MemberNickName = GlobalUtils.Base64Decoding(temp.GetString("nick_name"));
						data.MemberSeq = (long)temp.GetNumber("account_seq");
						data.MemberRewardIsGet = (int)temp.GetNumber("reward_date_check");
						
						data.MemberRewardEnableInJoinDate = (int)temp.GetNumber("guild_join_date_check");
						
						data.MemberDelegateNpcTableID = (int)temp.GetNumber("delegate_npc_id");
						if(temp.ContainsKey("delegate_npc_level"))
							data.MemberDelegateNpcLevel = (int)temp.GetNumber("delegate_npc_level");
				
						// 63 is the default open option when the reply has no open_profile; the
						// profile image is copied only when that option allows the image.
						data.MemberProfileOpenOption = 63;
						if (temp.ContainsKey("open_profile"))
							data.MemberProfileOpenOption = (int)temp.GetNumber("open_profile");
						if (temp.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck(data.MemberProfileOpenOption, OpenOptionType.ProfileImg))
							data.MemberProfileImg = GlobalUtils.Base64Decoding(temp.GetString("profile_url"));
	  
						list.Add(data);
						
						if(!IsVisitGuild)
						{
							// For the player's own row: a change from join flag 0 to 1 means the
							// player was just accepted, so character info is refreshed, and the
							// row then replaces g_lMyGuildMemberData.
							if (data.MemberSeq == RecvGlobalValue.g_iUserID)
							{
								if (RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 0)
								{
									if (data.MemberJoinFlag == 1)
									{
										CommonWebPacketProcess.kInst.Send_Packet_CharInfo();
									}
								}
								RecvGlobalValue.g_lMyGuildMemberData = data;
							}
							// flag stays true only when the player's own row is missing from their
							// own guild's list.
							if(data.MemberSeq == RecvGlobalValue.g_iUserID)
							{
								flag = false;
							}
						}
					}
					
					if (!IsVisitGuild)
					{
						// A full member missing from the list is treated as banned: a message is
						// shown, the guild state is reset, and the return skips the callback, so
						// MainLoadOK is reached through GuildDestroy instead.
						if(flag)
						{
							if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
							{
								DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_BAN_PLAYER);
								GuildDestroy();
								return;
							}
						}
					}
					
					// Runs for visits too: a player who is not a full member gets their own guild
					// as the only recommend entry.
					if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != 1)
					{
						RecvGlobalValue.g_lGuildRecommendList.Clear();
						RecvGlobalValue.g_lGuildRecommendList.Add(RecvGlobalValue.g_fUserGuildData);
					}
					
					
					if(memberCallBackFunc != null)
						memberCallBackFunc();
					
					memberCallBackFunc = null;
				}
				else
				{
					// An empty member list still runs the callback for a full member, but for
					// anyone else it resets the guild state.
					if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
					{
						if(memberCallBackFunc != null)
							memberCallBackFunc();
						
						memberCallBackFunc = null;
					}
					else
					{
						GuildDestroy();
					}
				}
			}
			else
			{				
				GuildDestroy();
			}
		}
		else
		{
			GuildDestroy();
		}
	}
	
	
	// 길드 정보 수정
	public void Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag flag, int autoJoin, string notice, int markNo, long GuildUserKey, long GuildUserDB,string nickname, GuildUpdateFunc func = null, GuildUpdateFailFunc failfunc = null)
	{
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			// Shown here and hidden at the end of Recv_Packet_GuildUpdate whatever the result.
			DataLoadingIcon.ShowLoadingIcon(true);
			UpdatePacketFlag = flag;
			
			string header = "Packet_GuildUpdate";
			
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("SESSION", RecvGlobalValue.g_iSessionID);
			
			// For invite accept and cancel, GuildUserKey holds the inviting guild's sequence,
			// because the player has no guild of their own yet.
			if(flag != GuildEnum.GuildUpdateFlag.GUILD_INVITE_ACCEPT && 
				flag != GuildEnum.GuildUpdateFlag.GUILD_INVITE_CANCEL)
				jsonObj.Add("GUILDSEQ", RecvGlobalValue.g_fUserGuildData.GuildSeq);
			else
				jsonObj.Add("GUILDSEQ", GuildUserKey);
			
			
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_NOTICE_UPDATE)
			{
				jsonObj.Add("NOTICE", notice);
			}
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_MARK)
			{
				jsonObj.Add("GUILDMARK", markNo);
			}
			// The range test depends on the enum order: every flag whose value lies between
			// GUILD_MASTER_CHANGE and GUILD_SUB_MASTER_DEL sends the target user, so inserting
			// enum members there changes what is sent.
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_JOIN_ACCEPT ||
				flag == GuildEnum.GuildUpdateFlag.GUILD_JOIN_CANCEL ||
				flag == GuildEnum.GuildUpdateFlag.GUILD_EXIT ||
				(flag >= GuildEnum.GuildUpdateFlag.GUILD_MASTER_CHANGE &&
				flag <= GuildEnum.GuildUpdateFlag.GUILD_SUB_MASTER_DEL)
				)
			{
				jsonObj.Add("GUILDUSERKEY", GuildUserKey);
				jsonObj.Add("GUILDUSERDB", GuildUserDB);
			}
			
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_INVITE)
			{
				jsonObj.Add("NICKNAME", nickname);
			}
			
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_INFO_UPDATE)
			{
				jsonObj.Add("AUTOJOIN", autoJoin);
				jsonObj.Add("NOTICE", notice);
				jsonObj.Add("GUILDMARK", markNo);
			}
			
			// Board requests reuse parameters: the post text travels in notice and the board entry
			// sequence in GuildUserKey.
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_BOARD_INS)
			{
				jsonObj.Add("CONTENT", notice);
			}
			if(flag == GuildEnum.GuildUpdateFlag.GUILD_BOARD_DEL)
			{
				jsonObj.Add("BOARDSEQ", GuildUserKey);
			}
			
			// The flag is always sent, so the server learns which update the other fields belong
			// to.
			jsonObj.Add("FLAG", (int)flag);
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildUpdate), 
				null);
			
			updateCallBackFunc = func;
			updateFailCallBackFunc = failfunc;
			
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	void Recv_Packet_GuildUpdate(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		int result;
		JSONObject jsonObj = JSONObject.Parse(packet);
		
		if(jsonObj != null)
		{
			if(jsonObj.ContainsKey("result"))
			{
				result = (int)jsonObj.GetNumber("result");
				
				// Only result 1 runs the flag-specific follow-up and the success callback; every
				// other result shows a message or error and no callback.
				if(result == 1)
				{
					switch(UpdatePacketFlag)
					{
					case GuildEnum.GuildUpdateFlag.GUILD_JOIN_ACCEPT:	//길드 합류신청 승낙.
						CommonWebPacketProcess.kInst.Send_Packet_CharInfo();
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_AUTO_JOIN :	//길드 자동가입 설정
						// The new auto-join setting is taken from the server reply rather than
						// from the value that was sent.
						RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag = (int)jsonObj.GetNumber("autojoin");
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_EXIT:
						ServiceManager.kInst.MarbleLog_GuildWithdrawal(RecvGlobalValue.g_fUserGuildData);
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_MASTER_CHANGE:
						ServiceManager.kInst.MarbleLog_GuildMasterEntrust(RecvGlobalValue.g_fUserGuildData);
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_INVITE_ACCEPT:
						ActionManager.kInst.Play(eGameEventAction.Action_GuildCreateOrJoin,0,0,0,0);
						ServiceManager.kInst.MarbleLog_GuildJoin(RecvGlobalValue.g_fUserGuildData, RecvGlobalValue.g_kKakaoLocalData.userId);
						CommonWebPacketProcess.kInst.Send_Packet_CharInfo(); //초대장 확인후 길드 가입 패킷.
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_NOTICE_UPDATE:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_MARK:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_SUB_MASTER_CHANGE:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_USER_JOIN:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_DRAWAL:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_INVITE:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_WAR_JOIN:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_INFO_UPDATE:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_BOARD_INS:
						break;
					case GuildEnum.GuildUpdateFlag.GUILD_BOARD_DEL:
						break;
					}
						
					if(updateCallBackFunc != null)
						updateCallBackFunc();
				}
				else if(result == -1)
				{
					GameFramework.Instance.ExceptionCall();
				}
				else if(result == -100)
				{
					GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				}
				else if(result == 2)
				{
					//PLAYERSEQ의 플레이어에 길드를 가지고있음
					if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_WAR_JOIN)
					{
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILDWAR_REWUEST_COUNTOVER, eMessageBox.MSG_TYPE_OK);
					}
					else if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_DRAWAL)
					{
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_OUT_NOT_GUILDMASTER, eMessageBox.MSG_TYPE_OK);
					}
					else
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_UPDATE_HASGUILD, eMessageBox.MSG_TYPE_OK);
				}
				else if(result == 3)
				{
					if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_JOIN_ACCEPT ||
						UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_JOIN_CANCEL ||
						UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_EXIT)
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_UPDATE_MESSAGE_USERERROR, eMessageBox.MSG_TYPE_OK);
					else if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_INVITE)
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_OUT_NOT_GUILDMASTER, eMessageBox.MSG_TYPE_OK);
					else if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_WAR_JOIN)
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_WAR_REQUEST_OVER, eMessageBox.MSG_TYPE_OK);
					else if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_INVITE_ACCEPT)
					{
						// For invite accept, result 3 means the guild is gone, so the local guild
						// sequences are cleared and closing the message box closes the panel.
						RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = 0;
						RecvGlobalValue.g_fUserGuildData.GuildSeq = 0;
						DynamicUIManager.ShowMessageBox(StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_NO_GUILD), eMessageBox.MSG_TYPE_OK,
							OnButtonClose);
					}
				}
				else if(result == 4)
				{
					if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_WAR_JOIN)
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_DESTROY_NOT_GUILDMASTER, eMessageBox.MSG_TYPE_OK);
					else
					//길드인원이 가득참
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_UPDATE_MEMBERFULL, eMessageBox.MSG_TYPE_OK);
				}
				else if(result == 5)
				{
					if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_WAR_JOIN)
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_REQUEST_ERROR_5, eMessageBox.MSG_TYPE_OK);
					else
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_DESTROY_NOT_GUILDMASTER, eMessageBox.MSG_TYPE_OK);
				}
				else if(result == 6)
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_SUB_GUILD_MASTER_WARNING1);
				}
				else if(result == 15)
				{
					if(UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_JOIN_ACCEPT ||
						UpdatePacketFlag == GuildEnum.GuildUpdateFlag.GUILD_INVITE)
					{
						GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_DAY);
					}
					else
					//초대받은 사람이 없음
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_MENU_INVITE_NOTFOUND, eMessageBox.MSG_TYPE_OK);
				}
				else if(result == 30)
				{
					//초대받은 사람이 없음
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_MENU_INVITE_NOTFOUND, eMessageBox.MSG_TYPE_OK);
				}
				else if(result == 120)
				{
					GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_DAY);
				}
				else if(result == 350)
				{
					GuildDestroy();
				}
				else if(result == -100)
				{
					if(updateFailCallBackFunc != null)
						updateFailCallBackFunc();
				}
				else if(result == 500)
				{
					//부길드장 임명 한도에 도달하였습니다.
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_MENU_DELEGATE_GUILDMASTERSUB_LIMIT, eMessageBox.MSG_TYPE_OK);
				}
				else
				{
					//알수없는 오류
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
				}
			}
			else
			{
				//알수없는 오류
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
			}
		}
		else
		{
			//알수없는 오류
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
		}
			
		// Both callbacks are dropped after every reply, so a failed update never calls back later.
		updateCallBackFunc = null;
		updateFailCallBackFunc = null;
		
		DataLoadingIcon.ShowLoadingIcon(false);
	}
	
	public void Send_Packet_GuildDelete(GuildUpdateFunc func = null)
	{		
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			string header = "Packet_GuildDelete";
			
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("SESSION", RecvGlobalValue.g_iSessionID);
			jsonObj.Add("GUILDSEQ", RecvGlobalValue.g_fUserGuildData.GuildSeq);	
			
			string packet = jsonObj.ToString();
			WebPacketModule.kInst.SendPacket(header, packet, 
				new RecvCallbackFun(Recv_Packet_GuildDelete), 
				null);
			
			updateCallBackFunc = func;
			
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}
	
	void Recv_Packet_GuildDelete(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		int result;
		JSONObject jsonObj = JSONObject.Parse(packet);
		
		if(jsonObj != null)
		{
			if(jsonObj.ContainsKey("result"))
			{
				result = (int)jsonObj.GetNumber("result");
				// Only success parses the delete date and runs the callback; on other results the
				// stored callback stays until the next send replaces it.
				if(result == 1)
				{					
					// The reply must have a parseable guilddeletedate on success, or
					// DateTime.Parse throws before the callback runs.
					RecvGlobalValue.g_GuildDeleteDate = System.DateTime.Parse(jsonObj.GetString("guilddeletedate"));
					
					if(updateCallBackFunc != null)
						updateCallBackFunc();
					
					updateCallBackFunc = null;
				}
				else if(result == -1)
				{
					GameFramework.Instance.ExceptionCall();
				}
				else if(result == -11)
				{
					DynamicUIManager.ShowMessageBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_GUILDWAR_DISMISS_WARNING1), eMessageBox.MSG_TYPE_OK);
				}
				else if(result == -100)
				{
					GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				}
				else if(result == 2)
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_DESTROY_NOTFOUND_GUILD);
				}
				else if(result == 3)
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_DESTROY_NOT_GUILDMASTER);
				}	
			}
		}
		
		DataLoadingIcon.ShowLoadingIcon(false);
	}
	
	/// <summary>
	/// Every tab starts from the same layout, with the buff view and shop hidden and the left group
	/// shown, and then requests its own data; the matching callback fills the lists and fades the
	/// loading overlay out.
	/// </summary>
	public void UpdateTab(List<RecvGuildData> Guildlist = null, List<RecvGuildMemberData> memberlist = null)
	{
		if(isGuildPvPVisit) return;
		
		GameUtil.SetActive(Right.GetComponent<SetRight>().GBuff, false);
		GameUtil.SetActive(Left.gameObject, true);
		GameUtil.SetActive(Shop.gameObject,false);
		
		switch (currTab)
		{
		case GuildTab.GuildAll :
			StartCoroutine(ShowLoading(true));
			Send_Packet_GuildRankSelect(RankingCallBack);
			break;
		case GuildTab.GuildBuff :
			StartCoroutine(ShowLoading(true));
			// An empty list clears the right group before the buff data arrives, so old rows are
			// not shown during loading.
			List<RecvGuildData> templ1 = new List<RecvGuildData>();
			
			Right.GetComponent<SetRight>().SetList(templ1, GuildListItem.Buff);
			
			CommonWebPacketProcess.kInst.Send_Packet_GuildBuff(SettingGuildBuff);			
			break;
		case GuildTab.GuildInfo :
			StartCoroutine(ShowLoading(true));
			// A passed member list is shown as is; without one, the first visit shows the cached
			// list and later visits refetch guild and members through refreshGuildCallBack.
			if(memberlist == null)
			{
				if(!b_createGuildInfoLoad)
				{
				b_createGuildInfoLoad = true;				
				GuildDataRefresh(memberlist);
			}else
				Send_Packet_GuildSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, false, refreshGuildCallBack);
			}
			else
			{
				GuildDataRefresh(memberlist);				
			}
			break;
		case GuildTab.GuildRecommend :
			StartCoroutine(ShowLoading(true));
			// A player with a guild gets their own guild through select and member select; a
			// player without one gets a search with an empty name.
			if (RecvGlobalValue.g_fUserGuildData.GuildSeq > 0)
				Send_Packet_GuildSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, false, RefreshRecommendWaiting);
			else
				Send_Packet_GuildSearch(string.Empty, RefreshRecommendCallBack);
			break;
		case GuildTab.GuildBoard :
			// The board tab uses data already held by SetRight and shows no loading overlay.
			Right.GetComponent<SetRight>().SetBoardList();
			Left.GetComponent<SetLeft>().SetInfo();
			break;
		case GuildTab.GuildShop:
			StartCoroutine(ShowLoading(true));
			List<RecvGuildData> temp = new List<RecvGuildData>();
			Right.GetComponent<SetRight>().SetList(temp, GuildListItem.Buff);
			
			// The shop list is requested only while the cached list is empty; later visits show
			// the cached items at once.
			if(RecvGlobalValue.g_GuildShopList.Count == 0) {
				CommonWebPacketProcess.kInst.Send_Packet_GuildShopList(SettingGuildShop);
			}
			else {
				GameUtil.SetActive(Left.gameObject, false);
				GameUtil.SetActive(Shop.gameObject,true);
				Shop.GetComponent<GuildShopMain>().UpdateItemUI();
				StartCoroutine(ShowLoading(false));
			}
			break;
			
		case GuildTab.GuildBattleInfo:
			StartCoroutine(ShowLoading(true));
			CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchList(BattleInfoCallBack);
			break;
		
		}
		// Runs right after the requests are sent, before any reply, so the bottom buttons switch
		// together with the tab.
		Right.GetComponent<SetRight>().SettingBottom(currTab);
	}
	
	/// <summary>
	/// Callback for the shop list request; it matches the cached branch of the shop tab.
	/// </summary>
	public void SettingGuildShop()
	{
		GameUtil.SetActive(Left.gameObject, false);
		GameUtil.SetActive(Shop.gameObject,true);
		Shop.GetComponent<GuildShopMain>().UpdateItemUI();
		StartCoroutine(ShowLoading(false));
	}
	
	public void SettingGuildBuff()
	{
		Left.GetComponent<SetLeft>().SetInfo();
		GameUtil.SetActive(Right.GetComponent<SetRight>().GBuff, true); 
		Right.GetComponent<SetRight>().SettingGuff();
		StartCoroutine(ShowLoading(false));
	}
	
	/// <summary>
	/// Storing the visit data lets CloseCallBack end the visit instead of closing the panel. The
	/// chain is guild visit, then Visit_GuildDataLoad_Callback, then member select into the visit
	/// list, then Visit_GuildLoadComplete_Callback.
	/// </summary>
	public void OnGuildVisit(GuildVisitData _visitData)
	{
		reservVisitData = _visitData;
		Send_Packet_GuildVisit(reservVisitData.guild_seq, true, Visit_GuildDataLoad_Callback);
	}
	
	
	void Visit_GuildDataLoad_Callback()
	{
		// Join flag 1 and the visit flag send the reply into g_lVisitGuildMemberDataList, leaving
		// the player's own lists untouched.
		Send_Packet_GuildUserSelect(reservVisitData.guild_seq, 1, true, Visit_GuildLoadComplete_Callback);
	}	
	
	public void Visit_GuildLoadComplete_Callback()
	{
		// The visit view is created without a parent and fills itself from the visit data loaded
		// by the chain.
		GameObject go = (GameObject)Instantiate(GuildVisitPrefab);
		go.GetComponent<GuildVisit>().SetList(LineUpType.Connect);
	}
	
	/// <summary>
	/// Second step of the GuildInfo refresh: reloads the full member list and then redraws through
	/// refreshComplete.
	/// </summary>
	void refreshGuildCallBack()
	{
		Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, 1, false, refreshComplete);
	}
	void refreshComplete()
	{
		GuildDataRefresh(null);
	}

	/// <summary>
	/// A null list falls back to the shared member list; the join-cancel-all button is only set up
	/// when the bottom group reports an admin.
	/// </summary>
	void GuildDataRefresh(List<RecvGuildMemberData> memberlist = null)
	{
		Left.GetComponent<SetLeft>().SetInfo();
		Right.GetComponent<SetRight>().setcurrItem(GuildListItem.Member);		
		Right.GetComponent<SetRight>().SetList((memberlist != null) ? (memberlist):RecvGlobalValue.g_lMyGuildMemberDataList, GuildListItem.Member, LineUpType.Default);
		
		Right.GetComponent<SetRight>().InitSortPopUpList();
		
		if(instance.Bottom.GetComponent<SetBottom>().isAdmin)
		{
			instance.AdminOption.GetComponent<GuildAdminOption>().SetJoinCancelAllButton();
		}
	
		StartCoroutine(ShowLoading(false));
	}
	
	/// <summary>
	/// Shows the sorted battle match list that the match-list request filled.
	/// </summary>
	void BattleInfoCallBack()
	{
		Left.GetComponent<SetLeft>().SetInfo();
		Right.GetComponent<SetRight>().setcurrItem(GuildListItem.BattleInfo);
		Right.GetComponent<SetRight>().SetList(RecvGlobalValue.g_GuildBattleMatchListSort, GuildListItem.BattleInfo);
		
		StartCoroutine(ShowLoading(false));
	}
	
	void RankingCallBack()
	{
		Left.GetComponent<SetLeft>().SetInfo();
		Right.GetComponent<SetRight>().setcurrItem(GuildListItem.Ranking);
		Right.GetComponent<SetRight>().SetList(RecvGlobalValue.g_lGuildRankList, GuildListItem.Ranking);
		
		StartCoroutine(ShowLoading(false));
	}
	
	
	public void SearchCallBack()
	{
		Left.GetComponent<SetLeft>().SetInfo();
		Right.GetComponent<SetRight>().setcurrItem(GuildListItem.Guild);
		Right.GetComponent<SetRight>().SetList(RecvGlobalValue.g_lGuildRecommendList, GuildListItem.Ranking);
		
		StartCoroutine(ShowLoading(false));
	}
	
	/// <summary>
	/// Uses the player's own join flag, so a waiting player's reply goes to the waiting list while
	/// the recommend list is rebuilt from their guild.
	/// </summary>
	void RefreshRecommendWaiting()
	{
		Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag, IsVisitGuild, RefreshRecommendCallBack);
	}
	
	void RefreshRecommendCallBack()
	{
		
		Left.GetComponent<SetLeft>().SetInfo();
		Right.GetComponent<SetRight>().setcurrItem(GuildListItem.Guild);
		Right.GetComponent<SetRight>().SetList(RecvGlobalValue.g_lGuildRecommendList, GuildListItem.Guild);
		
		StartCoroutine(ShowLoading(false));
	}
	
	/// <summary>
	/// The input popup is parented to this panel, reset to its local origin and scale, and given
	/// its mode before SetDescription is sent.
	/// </summary>
	public void OnInputBox(CreateNameInput.EditMode mode)
	{
		GameObject gb = (GameObject)Instantiate(FindGuildEditPrefab);
		gb.transform.parent = transform;
		gb.transform.localScale = Vector3.one;
		gb.transform.localPosition = Vector3.zero;
		gb.GetComponent<CreateNameInput>().mode = mode;
		
		gb.SendMessage("SetDescription");
	}
	
	public void OnButtonClose()
	{
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}
	
	/// <summary>
	/// Closing is ignored while a request is waiting for its reply or a scene change has begun.
	/// </summary>
	public void CloseCallBack()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		if(RecvGlobalValue.g_bPacketLoad)
			return;
		
		if(RecvGlobalValue.g_bIsSceneOut)
			return;
		
		if(reservVisitData != null)
		{
			IsVisitGuild = false;
			
			// A visit not started from the main scene returns to the player's own guild: the panel
			// is registered again, the tab is set to GuildInfo and the panel stays open.
			if(!reservVisitData.FromMainScene)
			{
				GameFramework.Instance.Panel_add(gameObject);
				
				if(reservVisitData.VisitCloseNextFunc != null)
					reservVisitData.VisitCloseNextFunc.Invoke();
				reservVisitData = null;
				currTab = GuildTab.GuildInfo;
				Bottom.SendMessage("SetButton");
				
				return;
			}
			
			if(reservVisitData.VisitCloseNextFunc != null)
				reservVisitData.VisitCloseNextFunc.Invoke();
			reservVisitData = null;				
		}


		PanelTitle.HidePanelTitle();
		
		// The model refresh and tutorial hand-off happen only when SceneMain is loaded.
		if(m_bNeedModelRefresh && SceneMain.instance != null) {
			SceneMain.ms_bUnitLoadRefresh = true;
		}

		if(m_bInduceDungeonSceneFromTutorial && SceneMain.instance != null) {
			SceneMain.instance.TutorialEndNextDungeon(PanelType.Guild);
		}
		
		Destroy(gameObject);
	}
	/// <summary>
	/// Setting g_bIsSceneOut first stops a second click and makes CloseCallBack ignore the close
	/// button during the scene change.
	/// </summary>
	private void OnButtonShop()
	{
		if(RecvGlobalValue.g_bIsSceneOut)
			return;
		
		RecvGlobalValue.g_bIsSceneOut = true;
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		GameFramework.Instance.GotoScene("SceneShop");
	}
	/// <summary>
	/// The SetFirst messages run within StartCoroutine; after that the loop checks once per frame
	/// until all four groups and this panel report loaded, then sets the bottom buttons once. If
	/// LoadOk is never set, the loop runs for the panel's whole life.
	/// </summary>
	IEnumerator Ready_All()
	{
		Bottom.SendMessage("SetFirst", SendMessageOptions.DontRequireReceiver);
		Left.SendMessage("SetFirst", SendMessageOptions.DontRequireReceiver);
		Right.SendMessage("SetFirst", SendMessageOptions.DontRequireReceiver);
		AdminOption.SendMessage("SetFirst", SendMessageOptions.DontRequireReceiver);
		
		
		while(!LoadOkAll)
		{
			if(Bottom.GetComponent<SetBottom>().LoadOk && 
				Left.GetComponent<SetLeft>().LoadOk && 
				Right.GetComponent<SetRight>().LoadOk && 
				AdminOption.GetComponent<GuildAdminOption>().LoadOk && 
				LoadOk)
			{
				LoadOkAll = true;
			}
			
			yield return null;
		}
		
		Bottom.GetComponent<SetBottom>().SetButton();
	}
	
	/// <summary>
	/// Replaces every shared guild object and list with a new empty one, so any code still holding
	/// the old objects keeps the old data.
	/// </summary>
	public void GuildDataInit()
	{
		RecvGlobalValue.g_lMyGuildMemberData = new RecvGuildMemberData();
		RecvGlobalValue.g_lMyGuildMemberDataList = new List<RecvGuildMemberData>();
		RecvGlobalValue.g_lVisitGuildMemberDataList = new List<RecvGuildMemberData>();
		RecvGlobalValue.g_fUserGuildData = new RecvGuildData();
		RecvGlobalValue.g_fVisitGuildData = new RecvGuildData();
		RecvGlobalValue.g_lGuildDataList = new List<RecvGuildData>();
		RecvGlobalValue.g_lGuildRankList = new List<RecvGuildData>();
		RecvGlobalValue.g_lGuildRecommendList = new List<RecvGuildData>();
		

		if(Right != null)
		{
			Right.GetComponent<SetRight>().board_refresh = true;
			Right.SendMessage("StopGuildWarTimer", SendMessageOptions.DontRequireReceiver);
		}
		
		// A negative game room id means the player is not in a game room, so the chat server
		// connection is renewed.
		if(RecvGlobalValue.g_iGameRoomID < 0)
			AsyncUpdate.ConnectChatServerSmart();
	}
	/// <summary>
	/// A member grade of 0 is logged as a guild deletion and any other grade as a withdrawal,
	/// before the data is reset.
	/// </summary>
	public void GuildDestroy()
	{
		//길드해산 통계
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
			ServiceManager.kInst.MarbleLog_GuildDelete(RecvGlobalValue.g_fUserGuildData.GuildSeq);
		else
			ServiceManager.kInst.MarbleLog_GuildWithdrawal(RecvGlobalValue.g_fUserGuildData);
		//길드초기화
		GuildDataInit();
		currTab = GuildTab.GuildRecommend;
		if(!LoadOkAll) //우연히 가입하여 Mainload 처리가 되지 않은 경우
			MainLoadOK();
		
		// Bottom is tested because GuildDestroy can run from a reply handler before Awake set it
		// or after its object was destroyed.
		if(Bottom) {
			Bottom.GetComponent<SetBottom>().SetButton();
		}
	}
	
	/// <summary>
	/// Hands UI events back to the previous handler and hides the panel while a member's view is
	/// open.
	/// </summary>
	public void MemberVisit()
	{
		isGuildMemberVisit = true;
		UICamera.genericEventHandler = m_kOldgenericEventHandler;
		m_bNeedModelRefresh = true;
		GameUtil.SetActive(gameObject, false);
	}
	
	/// <summary>
	/// Saves the current handler before taking over, so a later MemberVisit or OnDestroy can give
	/// it back.
	/// </summary>
	public void MemberVisitBack()
	{
		gameObject.SetActive(true);
		m_kOldgenericEventHandler = UICamera.genericEventHandler;
		UICamera.genericEventHandler = gameObject;
		if(GuildVisit.instance)
			GameUtil.SetActive(GuildVisit.instance.gameObject,true);
	}
	
	public void ShowBoardDetail(RecvGuildBoardItemData data)
	{
		GameUtil.SetActive(Right.GetComponent<SetRight>().BoardDetailPanel.gameObject, true);
		Right.GetComponent<SetRight>().BoardDetailPanel.SetBoardDetail(data);
	}
	
	
	private void OnButtonShowReward()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		GameObject Reward = (GameObject)Instantiate(RewardPrefab);
		Reward.transform.parent = transform;
		Reward.transform.localScale = Vector3.one;
		Reward.transform.localPosition = Vector3.zero;
	}
	
	private void OnButtonGetReward()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleSeasonReward();
	}
	
	
	public void OnButtonGetWeekRewardDisabed()
	{
		DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILD_GUILDWAR_END_REWARD_INFO, false);
	}
	
	/// <summary>
	/// With no match list nothing is shown; an empty list shows the no-reward message, otherwise
	/// the get-reward hint.
	/// </summary>
	public void OnButtonGetBattleRewardDisabed()
	{
		if(RecvGlobalValue.g_GuildBattleMatchListSort == null) return;
		
		if(RecvGlobalValue.g_GuildBattleMatchListSort.Count <= 0)
			DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILDWAR_REWARD, false);
		else
			DynamicBallonMsg.ShowBallonBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_GETREWARD),false);
	}

	public void isLoading(bool isShow){
		StartCoroutine(ShowLoading(isShow));
	}
	
	/// <summary>
	/// Shared by every ShowLoading coroutine: starting a fade in the other direction flips it and
	/// stops the loop of the older coroutine.
	/// </summary>
	bool loadingFlag = true;
	/// <summary>
	/// Changes alpha by 0.2 each frame, so a full fade from 0 to 1 or back takes about five frames;
	/// a loop stops early once a newer call reverses loadingFlag.
	/// </summary>
	IEnumerator ShowLoading(bool isShow)
	{
		loadingFlag = isShow;
		if(isShow) {
			float m_alpha = Group_Loading.alpha;
			while (m_alpha <= 1f && loadingFlag) {
				m_alpha += 0.2f;
				Group_Loading.alpha = m_alpha;
				yield return new WaitForEndOfFrame();
			}
		}
		else {	
			float m_alpha = Group_Loading.alpha;
			while (m_alpha >= 0f && !loadingFlag) {
				m_alpha -= 0.2f;
				Group_Loading.alpha = m_alpha;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	void OnDestroy()
	{
		// Restores the event handler saved in Awake or by MemberVisitBack, so input goes back to
		// what was active before.
		instance = null;
		UICamera.genericEventHandler = m_kOldgenericEventHandler;
	}
	
	private void OnButtonHelp()
	{
		DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_GUILD,true);
	}
	void SetLabelString()
	{
		GameUtil.FindUILabelAndSetText(transform,"Group_Loading/Label",StringManager.GetUIString(eUIString.UISTRING_DATA_LOADING));
	}
	
	public void SettingButtonGetReward()
	{
		Right.GetComponent<SetRight>().SettingButtonGetWeeklyReward();
	}
	
	/// <summary>
	/// Only when the dungeon map is open is it destroyed and this panel shown and registered again
	/// with a cleared panel history and title; the dungeon flags are reset in every case.
	/// </summary>
	public void GuildDungeonGoPenelBack()
	{
		if((bool)DungeonMapPanel.instance)
		{
			if((bool)DungeonMapPanel.instance) {
				GameObject.Destroy(DungeonMapPanel.instance.gameObject);
			}
			
			GameUtil.SetActive(gameObject, true);
			GameFramework.Instance.prevPanelListClear();
			GameFramework.Instance.Panel_add(gameObject);
			PanelTitle.ListClear();
			PanelTitle.ShowPanelTitle(PanelType.Guild,false, OnButtonClose);
		}
		
		GameFramework.Instance.IsGuildDungeon = false;
		RecvGlobalValue.g_bNeedRefreshInfo = false;
		
	}
	
	/// <summary>
	/// The dungeon panel is created without a parent at the origin, and this panel is hidden until
	/// GuildDungeonGoPenelBack brings it back.
	/// </summary>
	public void OnGuildDungeonPenelGo()
	{
		if(PrefabGuildDungeonPenel) {
			GameObject go = GameObject.Instantiate(PrefabGuildDungeonPenel) as GameObject;
			go.transform.localPosition = Vector3.zero;
		}
		GameFramework.Instance.IsGuildDungeon = true;
		RecvGlobalValue.g_bNeedRefreshInfo = false;
			
		GameUtil.SetActive(gameObject, false);
		
	}
	
	public GameObject PrefabGuildDungeonPenel;
	
	public List<UnityEngine.GameObject> LevelUpPointButton;
	public GameObject m_guide;


	List<TutorialProgress> LevelUpList;
	GameResultGuide LevelUp_guide;
	bool LevelUpStart;
	/// <summary>
	/// The progress list is reused between calls; the guide is placed under the scene object named
	/// AnchorBottomRight, which must exist or Find returns null.
	/// </summary>
	public void StartLevelUp()
	{
		if(LevelUpList!=null) {
			LevelUpList.Clear();
		}
		else {
			LevelUpList = new List<TutorialProgress>();
		}

		GameObject go = (GameObject)GameObject.Instantiate(m_guide);
		go.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		go.transform.localPosition = new Vector3(0,11,17);
		go.transform.localScale = Vector3.one;
		LevelUp_guide = go.GetComponent<GameResultGuide>();
		SetLevelUp();
	}
	
	/// <summary>
	/// Builds one step per level-up button, each showing the current guild level, and starts the
	/// guide at the first step.
	/// </summary>
	void SetLevelUp(){
		
		for(int i=0;i<LevelUpPointButton.Count;++i){
			TutorialProgress kProgress = new TutorialProgress();
			kProgress.TutorialIndex = i;
			kProgress.button_Background = LevelUpPointButton[i];
			kProgress.startDefineIndex = 1252;
			kProgress.wildCard_name = RecvGlobalValue.g_fUserGuildData.guild_level.ToString();
			kProgress.isMessageTop = false;
			kProgress.isDimmed = true;
			kProgress.isGuideActive = true;
			kProgress.nextStepFunc = GuildTutorialEndLevelUp;
			LevelUpList.Add(kProgress);
		}
		LevelUpStart = true;
		LevelUp_guide.SetTutorialProgress(LevelUpList,0,TutorialType.All,GuildTutorialEndLevelUp);

		
	}
	
	/// <summary>
	/// This method is passed both as the step callback and as the end callback, so LevelUpStart
	/// makes sure the guide is destroyed only once.
	/// </summary>
	void GuildTutorialEndLevelUp()
	{
		if(LevelUpStart)
		{
			LevelUpStart = false;
			Destroy(LevelUp_guide.gameObject);
		}
	}
	
	void OnButtonBattleReward()
	{
		if(SoundManager.kInst != null) {
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		}
		
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleReward(SettingButtonGetBattleReward);
	}

	public void SettingButtonGetBattleReward()
	{
		Right.GetComponent<SetRight>().SettingButtonGetBattleReward();
	}
}
