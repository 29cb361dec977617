/*
 * Shows the guild attendance reward tiers, marks the tier earned by yesterday's attendance and
 * lets the user claim it. Awake registers the panel with GameFramework, finds its widgets and sets
 * the labels. It disables the claim button when the user is not eligible, then requests the tier
 * list. The reply callback builds one row per tier from RecvGlobalValue.g_mapGuildAttendReward.
 * Claiming sends a second request, and its reply clears the highlight and closes the panel through
 * the framework, which is expected to call CloseCallBack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildAttendRewardPanel : MonoBehaviour
{	
	public static GuildAttendRewardPanel Instance;
	
	public GameObject RewardItem;
	//Attendance
	private List<GameObject> ChildList = new List<GameObject>();
	
	private UIGrid 			m_GridAttend;
	private UIScrollView 	m_ListAttend;
	private Transform		m_transRewardButton;
	
	/// <summary>
	/// Seq of the highlighted tier; -1 means none. The row is found at seq - 1, so seq is treated
	/// as a 1-based position in ChildList.
	/// </summary>
	private int				m_iRewardIndex = -1;
	
	void Awake()
	{
		Init();
		FindChildren();
		
		SetLabel();
		
		SetRewardButton();
		
		Send_Packet_GuildAttendRewardList();		
	}
		
	void Init()
	{
		Instance = this;
		
		GameFramework.Instance.Panel_add(this.gameObject);
	}
	
	void FindChildren()
	{
		m_GridAttend 	 = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Attend/List_Attend/Grid_Attend");	
		m_ListAttend 	 = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "Group_Attend/List_Attend");
		m_transRewardButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_GetReward");
	}
	
	void SetRewardButton()
	{
		// The button stays enabled only when the check flag is true and the get flag is false.
		// This method only disables the button and never enables it again.
		if(!RecvGlobalValue.g_fUserGuildData.user_attend_reward_check
			|| (RecvGlobalValue.g_fUserGuildData.user_attend_reward_check && RecvGlobalValue.g_fUserGuildData.user_attend_reward_get))
		{
			GameUtil.NGUI_Button_Enable(m_transRewardButton, false, false);
		}
	}
	
	#region [GUILD ATTEND REWARD LIST]
	//packet
	void Send_Packet_GuildAttendRewardList()
	{
		CommonWebPacketProcess.kInst.Send_Packet_GuildAttendRewardList(Recv_Packet_GuildAttendRewardList);
	}
	
	//packet callback
	void Recv_Packet_GuildAttendRewardList()
	{
		CreateList();
	}
	
	//make a list
	void CreateList()
	{
		// Rows are added in the dictionary's enumeration order, which is the order that the seq -
		// 1 highlight lookup relies on.
		foreach(KeyValuePair<int, GuildAttendRewardData> kv in RecvGlobalValue.g_mapGuildAttendReward)
		{
			GuildAttendRewardData guildAttendRewardData = kv.Value;
			
			if(guildAttendRewardData == null)
				continue;
			
			if( RewardItem == null || m_GridAttend == null)
				continue;
			
			GameObject item = CreateItem(m_GridAttend.transform);
			
			SetItemData(item, guildAttendRewardData);
			
			// With the check flag off, no tier is chosen, so m_iRewardIndex stays -1. The
			// highlight call then gets -2 and does nothing.
			if(RecvGlobalValue.g_fUserGuildData.user_attend_reward_check)
				m_iRewardIndex = SelectRewardIndex(guildAttendRewardData);
			
			ChildList.Add(item);
		}
		
		SetHihgLightSetting(ChildList, m_iRewardIndex-1);
		
		if(m_GridAttend != null)
		{
			m_GridAttend.Reposition();
		}
	}
	
	//create a item
	GameObject CreateItem(Transform parent)
	{	
		// The local scale is reset after reparenting so the row is not resized by the grid's
		// scale. The drag component is linked to the list so that dragging a row scrolls it. The
		// prefab must carry a UIDragScrollView.
		GameObject item = Instantiate(RewardItem) as GameObject;
		UIDragScrollView dsv = item.GetComponent<UIDragScrollView>();
		item.transform.parent = parent;
		item.transform.localScale = Vector3.one;
		dsv.scrollView = m_ListAttend;
		
		return item;
	}
	
	//item data settiing 
	void SetItemData(GameObject Item, GuildAttendRewardData data)
	{
		if(Item != null)
		{
			Transform t = Item.transform;
			
			UILabel attendCountLabel = GameUtil.FindChildRecursiveType<UILabel>(t , "Group_Label/Label_AttendCount");
			UILabel rewardLabel = GameUtil.FindChildRecursiveType<UILabel>(t , "Group_Label/Label_Description");
		
			GameUtil.SetLabelText(attendCountLabel, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD_REQUIREMEMBER), data.min_cnt));
						
			// Builds the reward line as dagger count, gold and box name, separated by commas.
			string strTemp = "";
			strTemp += string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD_DAGGER), data.item_cnt);
			strTemp += ", ";
			strTemp += string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD_GOLD), data.gold);
			strTemp += ", ";
			strTemp += NameStringTable.GetNameString(data.item_box_name_id);
			
			GameUtil.SetLabelText(rewardLabel, strTemp);
		}
	}
	
	/// <summary>
	/// Returns the tier's seq when yesterday's count meets its minimum, and otherwise keeps the
	/// current value. Over the whole loop the last qualifying tier wins: with minimums of 5, 10 and
	/// 20 in that order and a count of 12, the 10 tier is chosen.
	/// </summary>
	int SelectRewardIndex(GuildAttendRewardData data)
	{
		if(data.min_cnt <= RecvGlobalValue.g_fUserGuildData.guild_yesterday_cnt)
		{
			return data.seq;
		}
		
		return m_iRewardIndex;
	}
	
	void SetHihgLightSetting(List<GameObject> itemList, int index)
	{
		if(index > -1 && index < itemList.Count)
		{
			UISprite leftBg  = GameUtil.FindChildRecursiveType<UISprite>(itemList[index].transform, "Group_Background/Sprite_LeftBackground");
			UISprite rightBg = GameUtil.FindChildRecursiveType<UISprite>(itemList[index].transform, "Group_Background/Sprite_RightBackground");
					
			GameUtil.SetUISprite(leftBg , "BgSlotLeftMy");
			GameUtil.SetUISprite(rightBg, "BgSlotRightMy");
		}
	}
	
	/// <summary>
	/// Restores the default background sprites that SetHihgLightSetting replaced.
	/// </summary>
	void ResetHihgLightSetting(List<GameObject> itemList, int index)
	{
		if(index > -1 && index < itemList.Count)
		{
			UISprite leftBg  = GameUtil.FindChildRecursiveType<UISprite>(itemList[index].transform, "Group_Background/Sprite_LeftBackground");
			UISprite rightBg = GameUtil.FindChildRecursiveType<UISprite>(itemList[index].transform, "Group_Background/Sprite_RightBackground");
					
			GameUtil.SetUISprite(leftBg , "BgSlotLeftGray");
			GameUtil.SetUISprite(rightBg, "BgSlotRight");
		}
	}
	#endregion

	#region [GUILD ATTEND REWARD]
	
	void Send_Packet_GuildAttendReward()
	{
		CommonWebPacketProcess.kInst.Send_Packet_GuildAttendReward(Recv_Packet_GuildAttendReward);
	}
	
	void Recv_Packet_GuildAttendReward()
	{
		// Uses the index before it is cleared; after that, SetRewardButton rereads the global
		// flags.
		ResetHihgLightSetting(ChildList, m_iRewardIndex-1);
		m_iRewardIndex = -1;
		
		SetRewardButton();
		
		OnClose();
	}
	
	#endregion
	
	//OnGetReward
	public void OnGetReward()
	{	
		Send_Packet_GuildAttendReward();
	}
	
	public void OnClose()
	{	
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}
	
	public void CloseCallBack()
	{
		Destroy (this.gameObject);
	}
	
	//SetLabel
	public void SetLabel()
	{	
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Background/Label_Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Background/Label_YesterdayAttend"), 
									string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD_LASTMEMBER), RecvGlobalValue.g_fUserGuildData.guild_yesterday_cnt));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Button/Button_GetReward/Label_Reward"), StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_ATTEND_REWARD_GETREWARD));
	}
}
