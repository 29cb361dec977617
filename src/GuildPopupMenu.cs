/*
 * Popup for acting on one selected guild member: it shows either the master or the sub-master
 * button group, asks the user to confirm a grade change or a removal, and then sends the guild
 * update request. Awake labels every grade button in both groups and hides both groups. A caller
 * assigns SelectData and then calls Set, which reveals one group based on the local member's
 * grade. After confirmation, the update reply starts a guild reload and then a member-list reload,
 * whose final callback is OnButtonClose. refreshInfoList is set in that chain and tells
 * OnButtonClose to redraw the guild info tab before the panel closes.
 */
using UnityEngine;

public class GuildPopupMenu : MonoBehaviour 
{
	/// <summary>
	/// Grade values carried by each GuildMainMenuButton. Delegate selects the removal path in
	/// OnButtonDelegate rather than a grade, and the values are not contiguous (0, 1, 10, 100).
	/// </summary>
	public enum MenuType
	{
		GuildMaster 		= 0,
		GuildMasterSub		= 1,
		Member 				= 10,
		Delegate 			= 100,
	};

	public MenuType					menu_type;
	public RecvGuildMemberData 		SelectData;

	/// <summary>
	/// Grade of the last pressed button, kept from OnButtonDelegate until the DelegateGrade
	/// confirmation callback reads it.
	/// </summary>
	private MenuType				selectGrade;
	private GameObject 				Group_Master;
	private GameObject				Group_MasterSub;
	private long					delegateUserKey;
	/// <summary>
	/// Set once a change or removal reply arrives and never reset here, so it stays true for the
	/// life of this popup.
	/// </summary>
	private bool					refreshInfoList;

	void Awake()
	{
		GameFramework.Instance.Panel_add(gameObject);

		Group_Master 			= transform.FindChild("Group_Master_Delegate").gameObject;
		Group_MasterSub 		= transform.FindChild("Group_MasterSub_Delegate").gameObject;

		// Labels are filled before the groups are hidden, and both groups stay hidden until Set
		// shows one.
		SetLabelString();

		GameUtil.SetActive(Group_Master, false);
		GameUtil.SetActive(Group_MasterSub, false);
	}

	void OnDestroy()
	{
		SelectData = null;
	}

	public void Set()
	{
		// SelectData must be assigned before this call. A local grade of 0 shows the master group
		// and any other grade shows the sub-master group, both filled with the same name, level
		// and class fields.
		if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
		{
			GameUtil.SetActive(Group_Master, true);
			GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Master_Delegate/Label_Name"), SelectData.MemberNickName);
			GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Master_Delegate/Label_Lv"), 
				string.Format(StringManager.GetUIString(eUIString.UISTRING_LEVEL_TEXT), SelectData.MemberLevel.ToString()));
			GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Master_Delegate/Sprite_ClassImage"), GameUtil.GetHeroClassSpriteSmall(SelectData.MemberClass));
		}
		else
		{
			GameUtil.SetActive(Group_MasterSub, true);
			GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MasterSub_Delegate/Label_Name"), SelectData.MemberNickName);
			GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MasterSub_Delegate/Label_Lv"), 
				string.Format(StringManager.GetUIString(eUIString.UISTRING_LEVEL_TEXT), SelectData.MemberLevel.ToString()));
			GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_MasterSub_Delegate/Sprite_ClassImage"), GameUtil.GetHeroClassSpriteSmall(SelectData.MemberClass));
		}
	}

	void OnButtonInviteMember()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		// Input is ignored while RecvGlobalValue.g_bPacketLoad is set; the other handlers and
		// callbacks below use the same guard.
		if(RecvGlobalValue.g_bPacketLoad == true)
		{
			return;
		}

		GuildMainPanel.instance.OnInputBox(CreateNameInput.EditMode.MemberFind);
	}

	void OnButtonDelegate(GameObject obj)
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(RecvGlobalValue.g_bPacketLoad == true)
		{
			return;
		}

		// Reads the grade from the GuildMainMenuButton on the pressed object and keeps it for the
		// confirmation callback.
		selectGrade = obj.GetComponent<GuildMainMenuButton>().grade;

		if(selectGrade == MenuType.Delegate)
		{
			string temp = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BAN);
			string text	= string.Format(temp, SelectData.MemberNickName);

			DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_YES_NO
				, new OkButtonCallbackFun(BanGuildMember), null);
		}
		else
		{
			// Clamps the grade to at most 2 and adds it to 156 to pick the grade's UI string:
			// GuildMaster 0 gives 156, GuildMasterSub 1 gives 157, Member 10 gives 158.
			int uid = 156 + ((int)selectGrade < 2 ? (int)selectGrade : 2);

			string temp = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_MENU_DELEGATE_GRADE);
			string text	= string.Format(temp, SelectData.MemberNickName, StringManager.GetUIString((eUIString)uid));

			DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_YES_NO
				, new OkButtonCallbackFun(DelegateGrade), null);
		}
	}

	void DelegateGrade()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(RecvGlobalValue.g_bPacketLoad == true)
		{
			return;
		}

		// The flag is chosen from the grade stored by OnButtonDelegate. Any grade other than the
		// two master grades, such as Member, uses GUILD_USER_JOIN.
		GuildEnum.GuildUpdateFlag flag;

		if(selectGrade == MenuType.GuildMaster)
		{
			flag = GuildEnum.GuildUpdateFlag.GUILD_MASTER_CHANGE;
		}
		else if(selectGrade == MenuType.GuildMasterSub)
		{
			flag = GuildEnum.GuildUpdateFlag.GUILD_SUB_MASTER_CHANGE;
		}
		else
		{
			flag = GuildEnum.GuildUpdateFlag.GUILD_USER_JOIN;
		}

		ServiceManager.kInst.MarbleLog_GuildMemberChannelId(SelectData.MemberKakaoID);

		// ChangeGuildData runs as the reply callback and starts the reload chain.
		GuildMainPanel.instance.Send_Packet_GuildUpdate(flag, 0, string.Empty, 0, SelectData.MemberSeq, SelectData.MemberDB, 
			string.Empty, ChangeGuildData);
	}

	void ChangeGuildData()
	{
		// Marks that guild data changed, so OnButtonClose refreshes the info tab.
		refreshInfoList	= true;

		GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, false, ChangeGuildMemberData);
	}

	void ChangeGuildMemberData()
	{
		// Last link of the chain: the member-list reload passes OnButtonClose as its callback, so
		// the popup closes once both reloads return.
		GuildMainPanel.instance.Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, 1, false, OnButtonClose);
	}

	void BanGuildMember()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(RecvGlobalValue.g_bPacketLoad == true)
		{
			return;
		}

		// Removal sends GUILD_EXIT and uses the same reply chain as a grade change.
		GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_EXIT, 0, string.Empty, 0, SelectData.MemberSeq, 
			SelectData.MemberDB, string.Empty, ChangeGuildData);

		ServiceManager.kInst.MarbleLog_GuildMemberChannelId(SelectData.MemberKakaoID);
	}

	void OnButtonClose()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(RecvGlobalValue.g_bPacketLoad == true)
		{
			return;
		}

		// Only after a completed change or removal is the guild info tab reselected and redrawn
		// and the admin option bar reset.
		if(refreshInfoList == true)
		{
			GuildMainPanel.currTab = GuildTab.GuildInfo;
			GuildMainPanel.instance.UpdateTab(null, null);
			GuildMainPanel.instance.AdminOption.GetComponent<GuildAdminOption>().SetBar();
		}

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}

	/// <summary>
	/// Returns an empty string for any value outside the four MenuType members.
	/// </summary>
	string GetGradeName(MenuType nGrade)
	{
		string gradeStr	= string.Empty;

		switch(nGrade)
		{
			case MenuType.GuildMaster:
				gradeStr = StringManager.GetUIString(eUIString.UISTRING_GUILD_DELEGATE_GUILDMASTER);
				break;
			case MenuType.GuildMasterSub:
				gradeStr = StringManager.GetUIString(eUIString.UISTRING_GUILD_DELEGATE_GUILDMASTERSUB);
				break;
			case MenuType.Member:
				gradeStr = StringManager.GetUIString(eUIString.UISTRING_GUILD_DELEGATE_GUILDMEMBER);
				break;
			case MenuType.Delegate:
				gradeStr = StringManager.GetUIString(eUIString.UISTRING_GUILD_DELEGATE_GUILD_BAN);
				break;
		}

		return gradeStr;
	}

	/// <summary>
	/// Sets each grade button's caption from its grade, plus the close button caption, first for
	/// the master group and then for the sub-master group. A group that is not found is skipped.
	/// </summary>
	void SetLabelString()
	{
		Transform tmTrnasform	= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Master_Delegate/GuildMenu");

		if(tmTrnasform != null)
		{
			GuildMainMenuButton[] temp = tmTrnasform.GetComponentsInChildren<GuildMainMenuButton>();

			if(temp != null)
			{
				for(int i = 0; i < temp.Length; i++)
				{
					GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(temp[i].transform, "Label"), GetGradeName(temp[i].grade));
				}
			}

			GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(tmTrnasform, "Button_CloseIcon/Label"),
				StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_CLOSE));
		}

		tmTrnasform				= GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MasterSub_Delegate/GuildMenu");

		if(tmTrnasform != null)
		{
			GuildMainMenuButton[] temp = tmTrnasform.GetComponentsInChildren<GuildMainMenuButton>();

			if(temp != null)
			{
				for(int i = 0; i < temp.Length; i++)
				{
					GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(temp[i].transform, "Label"), GetGradeName(temp[i].grade));
				}
			}

			GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(tmTrnasform, "Button_CloseIcon/Label"), 
				StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_CLOSE));
		}
	}
}
