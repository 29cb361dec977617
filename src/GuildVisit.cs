/*
 * Shows a read-only info panel for another guild and lets the player ask to join it. Awake
 * registers the panel unless it was opened for a guild PvP visit, caches child widgets by
 * hierarchy path, fills the sort popup, then copies RecvGlobalValue.g_fVisitGuildData into the
 * header widgets. The member list is built separately by SetList, which sorts the shared
 * g_lVisitGuildMemberDataList in place and makes one GuildItem row per member. Joining runs a
 * confirm box, then a join packet, then on success two chained GuildMainPanel requests that choose
 * the guild tab and close this panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GuildVisit : MonoBehaviour
{	
	/// <summary>
	/// Static handle to the most recently awoken instance; each Awake overwrites it.
	/// </summary>
	public static GuildVisit instance;
	/// <summary>
	/// Prefab cloned once per member row in SetList; it must carry a GuildItem component, since
	/// SetList calls GetComponent&lt;GuildItem&gt;() on each clone.
	/// </summary>
	public GameObject ListItem;
	
	private UIPanel panel;
	private UIScrollView scrollview;
	
	private UIPopupList m_popupSortList;
	private UILabel LabelMemberCount;
	
	/// <summary>
	/// Last sort choice from the popup, stored as the popup item index cast to LineUpType, so the
	/// popup item order must match the enum order.
	/// </summary>
	private LineUpType SortValue;
	
	private UISprite TiltleGuildRankGrade;
	private UILabel TiltleGuildName;
	
	private UISprite GuildMark;
	private UISprite GuildMarkWing;
	private UILabel GLabelGuildLv;
	private UILabel GLabelGuildRecord;
	private UISlider expProgress;
	private UILabel LabelExpProgress;
	
	private UILabel Info_GuildRanking;
	private UILabel Info_GuildRating;
	private UILabel Info_GuildMoney;
	private UILabel Label_GuildNotice;
	private UILabel[] BuffIconLabel;
	
	void Awake()
	{
		instance = this;
		
		// Only panels opened outside a guild PvP visit are added to GameFramework's panel list.
		if(!GuildMainPanel.isGuildPvPVisit)
			GameFramework.Instance.Panel_add(gameObject);
		
		panel = GameUtil.FindChildRecursiveType<UIPanel>(transform, "Right_List/List");
		scrollview = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "Right_List/List");
		
		LabelMemberCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Right_List/Group_Member/Label_MemberCount");
		
		m_popupSortList = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Right_List/Group_Member/Group_Sort/Popup_Sort");
		
		TiltleGuildRankGrade = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Left/Title/Name/Sprite_RankGrade");
		TiltleGuildName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Left/Title/Name/Label");
		
		Transform Info = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Left/Group_Info");
		// The info widgets and the four buff labels are resolved only when Group_Info exists.
		if(Info)
		{
			GuildMark = GameUtil.FindChildRecursiveType<UISprite>(Info, "Sprite_Mark");
			GuildMarkWing = GameUtil.FindChildRecursiveType<UISprite>(Info, "Sprite_Mark_Wing");
			GLabelGuildLv = GameUtil.FindChildRecursiveType<UILabel>(Info, "Label_GuildLv");
			GLabelGuildRecord = GameUtil.FindChildRecursiveType<UILabel>(Info, "Label_GuildRecord");
			expProgress = GameUtil.FindChildRecursiveType<UISlider>(Info, "Progress_EXP");
			// The EXP caption is the child named Label under the progress bar itself, not under
			// Info.
			LabelExpProgress = GameUtil.FindChildRecursiveType<UILabel>(expProgress.transform, "Label");
			
			Info_GuildRanking= GameUtil.FindChildRecursiveType<UILabel>(Info, "Group_Info_Value/Label_GuildRanking");
			Info_GuildRating= GameUtil.FindChildRecursiveType<UILabel>(Info, "Group_Info_Value/Label_GuildRating");
			Info_GuildMoney= GameUtil.FindChildRecursiveType<UILabel>(Info, "Group_Info_Value/Label_GuildMoney");
			
			// Buff label i is found under Group_Left/Buff/i; SetInfo fills slots 0 to 3 with the
			// gold, exp, npc and item buff levels.
			BuffIconLabel = new UILabel[4];
			for(int i=0; i<4; i++)
			{
				BuffIconLabel[i] = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Left/Buff/"+i.ToString()+"/Icon/Label");
			}
		}
		
		Label_GuildNotice = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Left/Notice/Edit_GuildNotice/Label_GuildNotice");
		
		// Order matters: SetInfo reads RecvGlobalValue.g_fVisitGuildData directly, so the visit
		// guild data must already be stored before this panel awakes.
		SetSortPopUpList();	
		
		SetInfo();
		
		SetLabelString();
	}
	
	/// <summary>
	/// Copies the cached visit guild record into the title, mark, EXP bar, stats, buff levels and
	/// notice; it also reads GuildMainPanel.instance for the mark sprite names, so that panel must
	/// exist.
	/// </summary>
	public void SetInfo()
	{	
		RecvGuildData data = RecvGlobalValue.g_fVisitGuildData;
		
		GameUtil.SetUISprite(TiltleGuildRankGrade, GameUtil.GetGuildRankGrade(data.GuildWarRanking));
		GameUtil.SetLabelText(TiltleGuildName, data.GuildName);
		
		GameUtil.RePostionSettonUISpriteAndUILabel(TiltleGuildRankGrade, TiltleGuildName, false, 
			5f, 10f, 1);
		GameUtil.SetActive(TiltleGuildRankGrade.gameObject, false); // 랭크 그레이드 UI 시스템 상 제외
		
		GameUtil.SetLabelText(GLabelGuildLv, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GLV), data.guild_level));
		GameUtil.SetLabelText(GLabelGuildRecord, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_RECORD), data.win_cnt, data.draw_cnt, data.lose_cnt));
		
		
		// GuildMarkNum indexes GuildMainPanel's MarkName array directly, so it must fall within
		// that array's bounds.
		GameUtil.SetUISprite(GuildMark, GuildMainPanel.instance.MarkName[(int)data.GuildMarkNum]);
		GameUtil.SetUISprite(GuildMarkWing, data.guild_mark_wing);
		
		// The bar shows progress within the current level band: with min 1000, max 1500 and exp
		// 1200, the slider gets 200 / 500 = 0.4, while the label shows the raw 1200 and 1500.
		int MaxExp = data.guild_max_exp-data.guild_min_exp;
		int	CurrExp = data.guild_exp-data.guild_min_exp;
		
		GameUtil.SetLabelText(LabelExpProgress, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GEXP), data.guild_exp, data.guild_max_exp));
		expProgress.value = (float)CurrExp/(float)MaxExp;
		
		// A ranking of 0 or less shows a dash instead of a number; "N0" adds thousands separators
		// with no decimals.
		GameUtil.SetLabelText(Info_GuildRanking, (data.GuildWarRanking > 0 ? data.GuildWarRanking.ToString("N0") : "-")+StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_RANK));
		GameUtil.SetLabelText(Info_GuildRating, data.GuildWarRating.ToString("N0")+StringManager.GetUIString(eUIString.UISTRING_PVPINFO_MEASURE_POINT));
		GameUtil.SetLabelText(Info_GuildMoney, data.guild_money.ToString("N0"));
		
		GameUtil.SetLabelText(BuffIconLabel[0], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), data.guild_buff_gold_level.ToString()));
		GameUtil.SetLabelText(BuffIconLabel[1], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), data.guild_buff_exp_level.ToString()));
		GameUtil.SetLabelText(BuffIconLabel[2], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), data.guild_buff_npc_level.ToString()));
		GameUtil.SetLabelText(BuffIconLabel[3], string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BUFF_LEVEL), data.guild_buff_item_level.ToString()));
		
		GameUtil.SetLabelText(Label_GuildNotice, data.GuildNotice);
	}
	
	/// <summary>
	/// The count label is refreshed first, so it updates even when a null or empty member list
	/// returns early and leaves the old rows in place. Otherwise every GuildItem child is
	/// destroyed, the shared list is sorted by type, and each member gets a new ListItem clone
	/// under the panel.
	/// </summary>
	public void SetList(LineUpType type = LineUpType.Connect)
	{
		GameUtil.SetLabelText(LabelMemberCount, RecvGlobalValue.g_fVisitGuildData.GuildMemberCount+" / "+GuildMainPanel.instance.maxMemberCount+" "+StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT));
		
		if(RecvGlobalValue.g_lVisitGuildMemberDataList == null || RecvGlobalValue.g_lVisitGuildMemberDataList.Count <= 0)
			return;
		
		List<RecvGuildMemberData> list = RecvGlobalValue.g_lVisitGuildMemberDataList;
		panel.Refresh();
		scrollview.ResetPosition();
		
		if(panel.transform.childCount > 0)
		{
			// DestroyImmediate removes the old rows at once, so the Reposition message below lays
			// out only the new rows.
			foreach(GuildItem o in panel.transform.GetComponentsInChildren<GuildItem>(true))
			{
				 DestroyImmediate(o.gameObject);
			}
		}

		// Sorting changes RecvGlobalValue.g_lVisitGuildMemberDataList itself, because list is the
		// same reference; a type outside these three cases keeps the order as received.
		switch(type)
		{
			case LineUpType.Connect:	list.Sort(DescCompareByLoginTime);	break;
			case LineUpType.Level:		list.Sort(DescCompareByLevel);		break;
			case LineUpType.Activity:	list.Sort(DescCompareByActivity);	break;
		}
		
		for(int i = 0; i < RecvGlobalValue.g_lVisitGuildMemberDataList.Count ; ++ i)
		{
			GameObject obj = (GameObject)Instantiate(ListItem);
			obj.transform.parent = panel.transform;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<GuildItem>().SetItem(GuildListItem.Member, null, RecvGlobalValue.g_lVisitGuildMemberDataList[i]);
		}
		
		// Reposition is sent as a message so that a layout component on the panel, if there is
		// one, arranges the rows; then the scroll view is pulled back within its bounds.
		panel.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
		scrollview.RestrictWithinBounds(true);
	}
	
	/// <summary>
	/// Adds the three captions only when the popup is empty, so a repeat call does not duplicate
	/// them; their order defines the index that SortPopUpListChange casts to LineUpType.
	/// </summary>
	private void SetSortPopUpList()
	{
		if(m_popupSortList != null)
		{
			m_popupSortList.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
			
			if(m_popupSortList.items.Count < 1)
			{
				m_popupSortList.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_CONNECT)); //접속일순
				m_popupSortList.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_LEVEL)); // 레벨순
				m_popupSortList.AddItem(StringManager.GetUIString(eUIString.UISTRING_GUILD_SORT_ACTIVITY)); // 현재기여도순
			}
		}
	}
	
	/// <summary>
	/// Finds the index of the selected caption and rebuilds the list with it; if no caption
	/// matches, the previous SortValue is reused.
	/// </summary>
	public void SortPopUpListChange()
	{
		for(int i = 0; i < m_popupSortList.items.Count; i++)
		{
			if(m_popupSortList.value == m_popupSortList.items[i])
			{
				SortValue = (LineUpType)i;
				break;
			}
		}
		SetList(SortValue);
	}
	
	/// <summary>
	/// All three comparers first order by MemberJoinFlag ascending, so lower flags form a group
	/// ahead of higher ones, and only then apply their own descending key.
	/// </summary>
	private int DescCompareByLevel(RecvGuildMemberData a, RecvGuildMemberData b)
	{
		if(a.MemberJoinFlag < b.MemberJoinFlag)
			return -1;
		if(a.MemberJoinFlag > b.MemberJoinFlag)
			return 1;
		
		// Higher level comes first; equal levels return 0, and because List.Sort is unstable such
		// members may swap between rebuilds.
		if(a.MemberLevel > b.MemberLevel)
			return -1;
		if(a.MemberLevel < b.MemberLevel)
			return 1;
		return 0;
	}
	
	private int DescCompareByLoginTime(RecvGuildMemberData a, RecvGuildMemberData b)
	{
		if(a.MemberJoinFlag < b.MemberJoinFlag)
			return -1;
		if(a.MemberJoinFlag > b.MemberJoinFlag)
			return 1;
		
		// Arguments are swapped so the most recent login comes first.
		return  b.MemberLastLoginDate.CompareTo(a.MemberLastLoginDate);
	}
	
	private int DescCompareByActivity(RecvGuildMemberData a, RecvGuildMemberData b)
	{
		if(a.MemberJoinFlag < b.MemberJoinFlag)
			return -1;
		if(a.MemberJoinFlag > b.MemberJoinFlag)
			return 1;
		
		// Higher total contribution comes first; ties fall back to guild registration date
		// ascending, so earlier-registered members lead.
		if(a.MemberTotalContribution > b.MemberTotalContribution)
			return -1;
		if(a.MemberTotalContribution < b.MemberTotalContribution)
			return 1;
		return a.MemberGuildRegDate.CompareTo(b.MemberGuildRegDate);
	}

	void OnButtonClose()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
		GameFramework.Instance.Panel_close();
	}

	/// <summary>
	/// Clears the visit flag on GuildMainPanel before the panel object is destroyed immediately.
	/// </summary>
	public void CloseCallBack()
	{
		GuildMainPanel.instance.IsVisitGuild = false;
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// Puts the guild name into the join confirmation text; OnButtonJoin is handed to the message
	/// box as its callback.
	/// </summary>
	void OnClickJoin()
	{
		string s = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILDJOINMESSAGE);
		string Msg = string.Format(s, RecvGlobalValue.g_fVisitGuildData.GuildName);
		
		DynamicUIManager.ShowMessageBox(Msg, eMessageBox.MSG_TYPE_YES_NO, OnButtonJoin);
	}

	/// <summary>
	/// Returns while another packet is in flight; g_bPacketLoad is set after sending and cleared in
	/// the reply handler, which blocks duplicate join requests. When networking is off, the loading
	/// icon is shown but no packet is sent.
	/// </summary>
	void OnButtonJoin()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		if(RecvGlobalValue.g_bPacketLoad)	return;
		DataLoadingIcon.ShowLoadingIcon(true);
		
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			string packetName	= "Packet_GuildUserJoin";
			
			JSONObject json = new JSONObject();
			json.Add("USERKEY",   (int)RecvGlobalValue.g_iUserID);
			json.Add("USERDB",    (long)RecvGlobalValue.g_iUserDBID);
			json.Add("SESSION",   (int)RecvGlobalValue.g_iSessionID);
			json.Add("GUILDSEQ",  (long)RecvGlobalValue.g_fVisitGuildData.GuildSeq);
			// AUTOJOIN forwards the visited guild's own auto-join flag.
			json.Add("AUTOJOIN", RecvGlobalValue.g_fVisitGuildData.GuildAutoJoinFlag);
			
			string packetBody   = json.ToString();
			
			WebPacketModule.kInst.SendPacket(packetName, packetBody, Recv_Packet_GuildUserJoin);
			RecvGlobalValue.g_bPacketLoad = true;
		}
	}

	/// <summary>
	/// Each result code maps to a state change or a message; the loading icon is hidden at the end
	/// whatever the result, even when parsing returns null.
	/// </summary>
	void Recv_Packet_GuildUserJoin(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		JSONObject json = JSONObject.Parse(packet);

		if (json != null)
		{
			 int result = (int)json.GetNumber("result");

			if (result == 1)
			{
				// On result 1 the local member record is pointed at the new guild with flag 0;
				// JoinCompleteCallBack later decides by whether the flag reads 1 after the
				// follow-up requests.
				RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = RecvGlobalValue.g_fVisitGuildData.GuildSeq;
				RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 0;
				GuildMainPanel.currTab = GuildTab.GuildInfo;
				
				// Chain: guild select, then JoinGuildDataLoadCallBack sends a member select, then
				// JoinCompleteCallBack picks the tab and closes the panel; character info is
				// requested alongside.
				GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_fVisitGuildData.GuildSeq, false, JoinGuildDataLoadCallBack);
				CommonWebPacketProcess.kInst.Send_Packet_CharInfo(null);
			}
			else if (result == -1)
			{
				GameFramework.Instance.ExceptionCall();
			}
			else if(result == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
			else if(result == 2)
			{
				// The returned guild seq is stored in both the user guild data and the member
				// record with flag 2 before the bottom tabs are rebuilt; the waiting message shows
				// even when guild_seq is absent.
				if(json.ContainsKey("guild_seq"))
				{
					GuildMainPanel.instance.GuildDataInit();
					RecvGlobalValue.g_fUserGuildData.GuildSeq = (long)json.GetNumber("guild_seq");
					RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = (long)json.GetNumber("guild_seq");
					
					RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = 2;
					GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
				}
				
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_STATUS_AGREEWAITING);
			}
			else if(result == 4)	// 인원 완료
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_UPDATE_MEMBERFULL);
			}
			else if(result == 5)	// 이미 요청됨
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_JOIN_REQUEST_WARNING1);
			}
			else if(result == 15)
			{
				GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_DAY);
			}
			else
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			}
		}
		
		DataLoadingIcon.ShowLoadingIcon(false);
	}

	void JoinGuildDataLoadCallBack()
	{
		GuildMainPanel.instance.Send_Packet_GuildUserSelect(RecvGlobalValue.g_fVisitGuildData.GuildSeq, 1, false, JoinCompleteCallBack);
	}
	
	/// <summary>
	/// A flag of 1 after the reload opens guild info, plays the join action and logs the join; any
	/// other value falls back to the recommend tab.
	/// </summary>
	void JoinCompleteCallBack()
	{
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
		{
			GuildMainPanel.currTab = GuildTab.GuildInfo;
			ActionManager.kInst.Play(eGameEventAction.Action_GuildCreateOrJoin);
			ServiceManager.kInst.MarbleLog_GuildJoin(RecvGlobalValue.g_fUserGuildData, RecvGlobalValue.g_kKakaoLocalData.userId);
		}
		else
		{
			GuildMainPanel.currTab = GuildTab.GuildRecommend;
		}
		
		GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
		GameFramework.Instance.Panel_close();
	}
	
	/// <summary>
	/// OnBuff1 to OnBuff4 each show their own fixed info string in a balloon.
	/// </summary>
	void OnBuff1()
	{
		DynamicBallonMsg.ShowBallonBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_POPUP_INFO1), false);
	}
	
	void OnBuff2()
	{
		DynamicBallonMsg.ShowBallonBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_POPUP_INFO2), false);
	}
	
	void OnBuff3()
	{
		DynamicBallonMsg.ShowBallonBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_POPUP_INFO3), false);
	}
	
	void OnBuff4()
	{
		DynamicBallonMsg.ShowBallonBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_POPUP_INFO4), false);
	}
	
	/// <summary>
	/// Localizes the static captions by hierarchy path, so a renamed node in the prefab must be
	/// changed here as well.
	/// </summary>
	void SetLabelString()
	{
		GameUtil.FindUILabelAndSetText(transform, "Group_Left/Group_Info/Group_Info_Caption/Label_Ranking", StringManager.GetUIString(eUIString.UISTRING_GUILD_RANK_CAPTION));
		GameUtil.FindUILabelAndSetText(transform, "Group_Left/Group_Info/Group_Info_Caption/Label_Rating", StringManager.GetUIString(eUIString.UISTRING_GUILD_RATING_CAPTION));
		GameUtil.FindUILabelAndSetText(transform, "Group_Left/Group_Info/Group_Info_Caption/Label_Money", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GMONEY));
		GameUtil.FindUILabelAndSetText(transform, "Group_Left/Notice/Group_Caption/Label_NoticeCaption", StringManager.GetUIString(eUIString.UISTRING_GUILD_NOTICE_CAPTION));
		GameUtil.FindUILabelAndSetText(transform, "Label_Title", StringManager.GetUIString(eUIString.UISTRING_GUILD_INFO));
		GameUtil.FindUILabelAndSetText(transform, "Group_Left/Group_Info/Label_GuildRecordTitle", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_RECORDUI));
	}
}
