/*
 * Runs the guild admin panel. It shows or hides the management controls based on the player's
 * guild grade, edits the guild notice, mark and auto-join flag, and sends each change to the
 * server through GuildMainPanel. Guild state lives in RecvGlobalValue globals; this class reads
 * them to fill the panel and writes each change to them as it sends it. A notice change only sets
 * a pending flag, and the member pushes go out later from SendNoticePush, on cancel, on destroy or
 * after SetNotice. Join-cancel-all runs a chain of server callbacks that reloads guild and member
 * data and then calls SetBar again.
 */
using System;
using UnityEngine;

public class GuildAdminOption : MonoBehaviour
{
	/// <summary>
	/// Localizes the button and toggle labels once, when the component wakes.
	/// </summary>
	private void Awake()
	{
		this.SetLabelString();
	}

	/// <summary>
	/// Caches the notice input, notice label, buttons and auto-join toggle, sets the toggle from
	/// the stored auto-join flag, then deactivates the panel. LoadOk makes repeat calls return at
	/// once. The notice widgets are found by scene-wide GameObject.Find and the rest by path under
	/// this transform, so the object names must match the hierarchy or these lines throw.
	/// </summary>
	private void SetFirst()
	{
		if (this.LoadOk)
		{
			return;
		}
		this.input_GuildNotice = GameObject.Find("Edit_GuildNotice").GetComponent<UIInput>();
		this.label_GuildNoticeView = GameObject.Find("Label_GuildNotice").GetComponent<UILabel>();
		this.DestroyGuild = base.transform.FindChild("Button_DestroyGuild").gameObject;
		this.MarkModifyButton = base.transform.FindChild("Button_MarkModify").gameObject;
		this.NoticeButton = base.transform.FindChild("Button_NoticeModify").gameObject;
		this.JoinCancelAllButton = base.transform.FindChild("Button_JoinCancelAll").gameObject;
		this.m_toggleDailyClose = GameUtil.FindChildRecursiveType<UIToggle>(base.transform, "Toggle_JoinModify");
		this.m_toggleDailyClose.value = GameUtil.Getbool(RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag);
		this.LoadOk = true;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the panel for the current member. Grade 10 closes it through OnButtonCancel instead.
	/// Grade 0 gets the destroy, mark, notice and auto-join controls, and any other grade has them
	/// hidden. It then copies the stored notice, mark and auto-join flag into the working fields,
	/// so later edits start from the stored values.
	/// </summary>
	public void SetBar()
	{
		if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 10)
		{
			this.OnButtonCancel();
			return;
		}
		GameUtil.SetActive(base.gameObject, true);
		bool a = RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0;
		GameUtil.SetActive(this.DestroyGuild, a);
		GameUtil.SetActive(this.m_toggleDailyClose.gameObject, a);
		GameUtil.SetActive(this.MarkModifyButton, a);
		GameUtil.SetActive(this.NoticeButton, a);
		this.SetJoinCancelAllButton();
		this.modify_notice = RecvGlobalValue.g_fUserGuildData.GuildNotice;
		// Keeps a Base64 form of the UTF-8 notice in notice, the encoded form that update packets
		// carry; for example "Hi" becomes "SGk=".
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(RecvGlobalValue.g_fUserGuildData.GuildNotice);
		this.notice = Convert.ToBase64String(bytes);
		this.auto_joinFlag = RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag;
		this.guild_markNo = RecvGlobalValue.g_fUserGuildData.GuildMarkNum;
		// Passes the stored flag back through OnSetJoinFlag so the toggle matches it.
		this.OnSetJoinFlag(RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag);
	}

	/// <summary>
	/// Shows the join-cancel-all button only for grade 0, and enables it only when at least one
	/// entry in the member list has MemberJoinFlag 0; an empty list leaves it disabled.
	/// </summary>
	public void SetJoinCancelAllButton()
	{
		bool a = RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0;
		GameUtil.SetActive(this.JoinCancelAllButton, a);
		if (a)
		{
			bool enable = false;
			for (int i = 0; i < RecvGlobalValue.g_lMyGuildMemberDataList.Count; i++)
			{
				if (RecvGlobalValue.g_lMyGuildMemberDataList[i].MemberJoinFlag == 0)
				{
					enable = true;
				}
			}
			GameUtil.NGUI_Button_Enable(this.JoinCancelAllButton.transform, enable, true);
		}
	}

	/// <summary>
	/// Spawns the shared input box prefab under this panel's parent in notice-edit mode, then calls
	/// its SetDescription handler by SendMessage.
	/// </summary>
	private void OnButtonNoticeModify()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.FindInputBoxPrefab);
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.position = Vector3.zero;
		gameObject.GetComponent<CreateNameInput>().mode = CreateNameInput.EditMode.NoticeModify;
		gameObject.SendMessage("SetDescription");
	}

	/// <summary>
	/// Validates and sends the edited notice. Unchanged text returns at once. Empty text, or text
	/// longer than 70 characters, restores the stored notice in the input and label, deselects the
	/// input and shows an error box. Valid text is shown in the label, encoded, sent as a
	/// GUILD_NOTICE_UPDATE with the current auto-join flag, written to the stored guild data and
	/// marked for a later push.
	/// </summary>
	public void NoticeSubmit()
	{
		if (this.input_GuildNotice.value == RecvGlobalValue.g_fUserGuildData.GuildNotice)
		{
			return;
		}
		this.modify_notice = this.input_GuildNotice.value;
		if (string.IsNullOrEmpty(this.modify_notice))
		{
			this.modify_notice = string.Empty;
			this.input_GuildNotice.value = RecvGlobalValue.g_fUserGuildData.GuildNotice;
			this.input_GuildNotice.isSelected = false;
			this.label_GuildNoticeView.text = RecvGlobalValue.g_fUserGuildData.GuildNotice;
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NOTICE_EMPTY_ERROR, eMessageBox.MSG_TYPE_OK, null, null, null);
			return;
		}
		// Length counts UTF-16 chars, so 70 characters pass and 71 fail.
		if (this.modify_notice.Length > 70)
		{
			this.modify_notice = string.Empty;
			this.input_GuildNotice.value = RecvGlobalValue.g_fUserGuildData.GuildNotice;
			this.input_GuildNotice.isSelected = false;
			this.label_GuildNoticeView.text = RecvGlobalValue.g_fUserGuildData.GuildNotice;
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_NOTICE_LENGTH_ERROR, eMessageBox.MSG_TYPE_OK, null, null, null);
			return;
		}
		this.input_GuildNotice.isSelected = false;
		this.label_GuildNoticeView.text = this.modify_notice;
		this.notice = GlobalUtils.Base64Incoding(this.modify_notice);
		GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_NOTICE_UPDATE, this.auto_joinFlag, this.notice, 0, 0L, 0L, string.Empty, null, null);
		RecvGlobalValue.g_fUserGuildData.GuildNotice = this.modify_notice;
		// Only marks the change; members are notified when SendNoticePush next runs.
		this.m_bChangeNotice = true;
	}

	/// <summary>
	/// Stores a notice that arrived from elsewhere, shows it, and sends the member pushes right
	/// away by setting the pending flag before calling SendNoticePush.
	/// </summary>
	public void SetNotice(string strNotice)
	{
		RecvGlobalValue.g_fUserGuildData.GuildNotice = strNotice;
		this.label_GuildNoticeView.text = RecvGlobalValue.g_fUserGuildData.GuildNotice;
		this.m_bChangeNotice = true;
		this.SendNoticePush();
	}

	/// <summary>
	/// The click sound plays first; while a packet is loading (g_bPacketLoad) the mark picker is
	/// not opened.
	/// </summary>
	private void OnButtonMarkModify()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if (RecvGlobalValue.g_bPacketLoad)
		{
			return;
		}
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.MarkModify);
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Applies a picked mark index. A value equal to the stored mark does nothing. Otherwise it
	/// stores the index, swaps the left panel's mark sprite to MarkName[markNo] and sends a
	/// GUILD_MARK update. GuildMarkSelect.OnButtonOk reaches it by SendMessage; markNo must be a
	/// valid MarkName index or the lookup throws.
	/// </summary>
	private void MarkChange(int markNo)
	{
		if (markNo == RecvGlobalValue.g_fUserGuildData.GuildMarkNum)
		{
			return;
		}
		this.guild_markNo = markNo;
		RecvGlobalValue.g_fUserGuildData.GuildMarkNum = this.guild_markNo;
		GuildMainPanel.instance.Left.GetComponent<SetLeft>().GuildMark.spriteName = GuildMainPanel.instance.MarkName[this.guild_markNo];
		GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_MARK, this.auto_joinFlag, string.Empty, this.guild_markNo, 0L, 0L, string.Empty, null, null);
	}

	/// <summary>
	/// Flips the auto-join flag, but only for a member of a guild (nonzero guild seq) with grade 0.
	/// Other members change nothing, and neither does a click while a packet is loading.
	/// </summary>
	public void OnButtonFreeJoinModify()
	{
		if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq == 0L)
		{
			return;
		}
		if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade != 0)
		{
			return;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if (RecvGlobalValue.g_bPacketLoad)
		{
			return;
		}
		// (flag + 1) % 2 toggles between 0 and 1; for example 1 becomes (1 + 1) % 2 = 0.
		this.auto_joinFlag = (this.auto_joinFlag + 1) % 2;
		this.OnSetJoinFlag(this.auto_joinFlag);
		if (this.m_toggleDailyClose.value != GameUtil.Getbool(this.auto_joinFlag))
		{
			return;
		}
		this.m_toggleDailyClose.value = GameUtil.Getbool(this.auto_joinFlag);
		GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_AUTO_JOIN, this.auto_joinFlag, string.Empty, 0, 0L, 0L, string.Empty, null, null);
	}

	/// <summary>
	/// Writes the flag into the stored guild data and mirrors it on the toggle, where any nonzero
	/// value reads as on.
	/// </summary>
	private void OnSetJoinFlag(int flag)
	{
		RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag = flag;
		this.m_toggleDailyClose.value = (flag != 0);
	}

	/// <summary>
	/// Picks the message id by adding the stored auto-join flag to a fixed base, so flags 0 and 1
	/// show two consecutive messages.
	/// </summary>
	private void AutoJoinCallBack()
	{
		int nID = 559 + RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag;
		DynamicUIManager.ShowMessageBox((eGameMessage)nID, null, null);
	}

	/// <summary>
	/// Sends the stored notice as a push to each member with a non-empty MemberKakaoID, but only
	/// when a notice change is pending. The flag is cleared before the loop, so later calls
	/// (cancel, then OnDestroy) send nothing until the notice changes again.
	/// </summary>
	private void SendNoticePush()
	{
		if (this.m_bChangeNotice)
		{
			this.m_bChangeNotice = false;
			for (int i = 0; i < RecvGlobalValue.g_lMyGuildMemberDataList.Count; i++)
			{
				RecvGuildMemberData recvGuildMemberData = RecvGlobalValue.g_lMyGuildMemberDataList[i];
				if (!string.IsNullOrEmpty(recvGuildMemberData.MemberKakaoID))
				{
					NMSDKPlugin.instance.SendPushNotification(RecvGlobalValue.g_fUserGuildData.GuildNotice, recvGuildMemberData.MemberKakaoID);
				}
			}
		}
	}

	/// <summary>
	/// Closes the panel after sending pending pushes and resetting the notice label and auto-join
	/// toggle to the stored values; unlike OnButtonCancel, it does not message the bottom bar.
	/// </summary>
	private void OnButtonTabCancel()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		this.SendNoticePush();
		this.label_GuildNoticeView.text = RecvGlobalValue.g_fUserGuildData.GuildNotice;
		this.MarkChange(RecvGlobalValue.g_fUserGuildData.GuildMarkNum);
		this.OnSetJoinFlag(RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag);
		GameUtil.SetActive(base.gameObject, false);
	}

	/// <summary>
	/// Uses the same close path as OnButtonTabCancel, then sends a SetButton message to
	/// GuildMainPanel's bottom bar. SetBar also lands here for grade 10.
	/// </summary>
	private void OnButtonCancel()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		this.SendNoticePush();
		this.label_GuildNoticeView.text = RecvGlobalValue.g_fUserGuildData.GuildNotice;
		this.MarkChange(RecvGlobalValue.g_fUserGuildData.GuildMarkNum);
		this.OnSetJoinFlag(RecvGlobalValue.g_fUserGuildData.GuildAutoJoinFlag);
		GameUtil.SetActive(base.gameObject, false);
		GuildMainPanel.instance.Bottom.SendMessage("SetButton");
	}

	/// <summary>
	/// Sends any notice pushes still pending when the panel is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		this.SendNoticePush();
	}

	/// <summary>
	/// Opens the shared input box in member-find mode, the same way OnButtonNoticeModify opens it
	/// for notices.
	/// </summary>
	private void OnButtonInvite()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.FindInputBoxPrefab);
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.position = Vector3.zero;
		gameObject.GetComponent<CreateNameInput>().mode = CreateNameInput.EditMode.MemberFind;
		gameObject.SendMessage("SetDescription");
	}

	/// <summary>
	/// Only grade 0 can start a destroy. While the battle status is Match_Ing, Ready_Ing,
	/// Battle_Ing or Result_Sum_Ing, a top message blocks it. In any other status, a click during
	/// packet loading is ignored; otherwise a yes/no box asks first, with DestroyOk as its yes
	/// handler.
	/// </summary>
	private void OnButtonDestroyGuild()
	{
		if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
		{
			GuildBattleStatusType status_type = RecvGlobalValue.g_RecvGuildCheckData.status_type;
			if (status_type != GuildBattleStatusType.Match_Ing)
			{
				if (status_type != GuildBattleStatusType.Ready_Ing)
				{
					if (status_type != GuildBattleStatusType.Battle_Ing)
					{
						if (status_type != GuildBattleStatusType.Result_Sum_Ing)
						{
							SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
							if (RecvGlobalValue.g_bPacketLoad)
							{
								return;
							}
							DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_MENU_GUILDDESTROY, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(this.DestroyOk), null, null);
							return;
						}
					}
				}
				GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_BATTLE_BREAK);
				return;
			}
			GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_BATTLE_BREAK);
		}
	}

	/// <summary>
	/// Shows the loading icon and sends the guild delete request, with GuildMainPanel.GuildDestroy
	/// as its callback.
	/// </summary>
	private void DestroyOk()
	{
		DataLoadingIcon.ShowLoadingIcon(true, -100);
		GuildMainPanel.instance.Send_Packet_GuildDelete(new GuildUpdateFunc(GuildMainPanel.instance.GuildDestroy));
	}

	/// <summary>
	/// Asks for confirmation before the join-cancel-all update; skipped while a packet is loading.
	/// </summary>
	private void OnJoinCancelAll()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if (RecvGlobalValue.g_bPacketLoad)
		{
			return;
		}
		DynamicUIManager.ShowMessageBox(StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_INVITE_DELETE_WARNING1), eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(this.OkJoinCancelAll), null, null, null, null);
	}

	/// <summary>
	/// Starts a callback chain. The GUILD_JOIN_CANCEL_ALL update calls ChangeGuildData, which
	/// reloads guild data and calls ChangeGuildMemberData, which reloads the member list and calls
	/// ButtonClose. This order lets SetJoinCancelAllButton read the refreshed member list at the
	/// end.
	/// </summary>
	private void OkJoinCancelAll()
	{
		GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_JOIN_CANCEL_ALL, 0, string.Empty, 0, 0L, 0L, string.Empty, new GuildUpdateFunc(this.ChangeGuildData), null);
	}

	private void ChangeGuildData()
	{
		GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, false, new GuildSelectFunc(this.ChangeGuildMemberData));
	}

	private void ChangeGuildMemberData()
	{
		GuildMainPanel.instance.Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, 1, false, new MemberSelectFunc(this.ButtonClose));
	}

	/// <summary>
	/// Ends the chain. It returns early if a packet is still loading; otherwise it switches
	/// GuildMainPanel to the info tab, refreshes it, and rebuilds this panel through SetBar on the
	/// AdminOption instance.
	/// </summary>
	private void ButtonClose()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if (RecvGlobalValue.g_bPacketLoad)
		{
			return;
		}
		GuildMainPanel.currTab = GuildTab.GuildInfo;
		GuildMainPanel.instance.UpdateTab(null, null);
		GuildMainPanel.instance.AdminOption.GetComponent<GuildAdminOption>().SetBar();
	}

	private void SetLabelString()
	{
		GameUtil.FindUILabelAndSetText(base.transform, "Toggle_JoinModify/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_ADMINOPTION_AUTOJOIN));
		GameUtil.FindUILabelAndSetText(base.transform, "Button_MarkModify/Label", StringManager.GetUIString(eUIString.UISTRING_CHANGE));
		GameUtil.FindUILabelAndSetText(base.transform, "Button_NoticeModify/Label", StringManager.GetUIString(eUIString.UISTRING_MODIFY));
		GameUtil.FindUILabelAndSetText(base.transform, "Button_Cancel/Label", StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
		GameUtil.FindUILabelAndSetText(base.transform, "Button_GuildInvite/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_INVITE));
		GameUtil.FindUILabelAndSetText(base.transform, "Button_DestroyGuild/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_BREAK));
		GameUtil.FindUILabelAndSetText(base.transform, "Button_JoinCancelAll/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_INVITE_DELETE_ALL));
	}

	public GameObject FindInputBoxPrefab;

	public GameObject MarkModify;

	/// <summary>
	/// Set by SetFirst once the widget references are cached.
	/// </summary>
	public bool LoadOk;

	/// <summary>
	/// Plain-text notice being edited; notice holds its encoded form for packets.
	/// </summary>
	private string modify_notice = string.Empty;

	private string notice = string.Empty;

	private UIInput input_GuildNotice;

	private UILabel label_GuildNoticeView;

	/// <summary>
	/// Working copy of the auto-join flag, sent with the notice, mark and auto-join updates.
	/// </summary>
	private int auto_joinFlag;

	/// <summary>
	/// Mark index last loaded in SetBar or chosen through MarkChange.
	/// </summary>
	public int guild_markNo;

	private GameObject DestroyGuild;

	private GameObject MarkModifyButton;

	private GameObject NoticeButton;

	private GameObject JoinCancelAllButton;

	/// <summary>
	/// True while a notice change still needs its member pushes; SendNoticePush clears it.
	/// </summary>
	private bool m_bChangeNotice;

	/// <summary>
	/// The auto-join toggle, found under Toggle_JoinModify.
	/// </summary>
	private UIToggle m_toggleDailyClose;
}
