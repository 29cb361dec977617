/*
 * Drives the guild screen's bottom tab bar. SetFirst caches the seven tab buttons once, guarded by
 * LoadOk, and SetButton picks what shows: only the back button while visiting a guild, two tabs
 * without membership, six with it. Tabs get an index prefix on their names before the grid
 * repositions, then ResetGuild selects GuildMainPanel.currTab. OnTabClick records the new tab and
 * starts a coroutine that waits for GuildMainPanel to finish loading, hands over the pending guild
 * and member lists, and cross-fades the check sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs a tab button with its Check highlight sprite, its GuildTab value and its original object
/// name.
/// </summary>
public class TabGuild
{
	public GameObject tab_Object;
	public UISprite tab_Check;
	public GuildTab tab_Num;
	public string tab_Name;
}

public class SetBottom : MonoBehaviour
	{
		/// <summary>
		/// True once SetFirst has cached the tabs; after that SetFirst returns at once.
		/// </summary>
		public bool					LoadOk;

		public TabGuild[]			TabClass;
	
		/// <summary>
		/// Handed to GuildMainPanel.UpdateTab on the next tab switch and set to null after use.
		/// </summary>
		public List<RecvGuildData>			guild_list;
		public List<RecvGuildMemberData>	member_list;

		private Transform			Group_Tab;
		private GameObject[]		TabObject;
		
		private GameObject			BackButton;
		
		private Transform 			GuildCoin;
		private UILabel 			UILabelGuildCoin;
		
		/// <summary>
		/// While the admin option is open, true makes index 2 the tab to fade out; false cancels
		/// the admin option instead.
		/// </summary>
		public bool						isAdmin;
		/// <summary>
		/// Display order without membership: index 3 then 0, so Recommend gets prefix 0 and All
		/// gets prefix 1.
		/// </summary>
		private int[] noGuildTabIndex  = new int[2]{3,0}; // 초기 설정을 위해... 정해진 오브젝트 위치
		/// <summary>
		/// Display order with membership: Member (2) first, then All, Buff, Recommend, Board, Shop
		/// and BattleInfo.
		/// </summary>
		private int[] hasGuildTabIndex = new int[7]{2,0,1,3,4,5,6}; // 초기 설정을 위해... 정해진 오브젝트 위치
		
		/// <summary>
		/// SetButton also calls SetFirst, so whichever runs first does the caching.
		/// </summary>
		void Awake()	{	SetLabelString();	SetFirst();	}
		
		void SetFirst()
		{	
			if(LoadOk)	return;

			Group_Tab = transform.FindChild("Group_Tab"); 
			// The array index is the GuildTab value, since tab_Num is cast from i below, so this
			// order must follow the GuildTab enum.
			TabObject = new GameObject[7];
			TabObject[0] = Group_Tab.FindChild("Button_All").gameObject;
			TabObject[1] = Group_Tab.FindChild("Button_Buff").gameObject;
			TabObject[2] = Group_Tab.FindChild("Button_Member").gameObject;
			TabObject[3] = Group_Tab.FindChild("Button_Recommend").gameObject;
			TabObject[4] = Group_Tab.FindChild("Button_Board").gameObject;
			TabObject[5] = Group_Tab.FindChild("Button_Shop").gameObject;
			TabObject[6] = Group_Tab.FindChild("Button_BattleInfo").gameObject;
			
			TabClass = new TabGuild[7];
			for(int i = 0; i < TabClass.Length; i++)
			{
				TabClass[i] = new TabGuild();
				TabClass[i].tab_Object	= TabObject[i];
				TabClass[i].tab_Check	= TabClass[i].tab_Object.transform.FindChild("Check").GetComponent<UISprite>();
				// Every check starts invisible and every tab inactive until SetButton decides what
				// to show.
				TabClass[i].tab_Check.alpha = 0;
				TabClass[i].tab_Num		= (GuildTab)i;
				TabClass[i].tab_Name	= TabObject[i].name;
				GameUtil.SetActive(TabClass[i].tab_Object, false);
			}

			BackButton = transform.FindChild("Button_Back").gameObject;
			GuildCoin = GameUtil.FindChildRecursiveType<Transform>(transform, "GuildCoin");
			UILabelGuildCoin = GameUtil.FindChildRecursiveType<UILabel>(GuildCoin, "Label_Vela");
			
			LoadOk = true;
		}
		
		public void SetButton()
		{
			SetFirst();
			
			// Outside a visit, all tabs and checks are reset before the membership case turns some
			// back on.
			if(!GuildMainPanel.instance.IsVisitGuild)
			{
				GameUtil.SetActive(Group_Tab.gameObject, true);
				
				for(int i = 0; i < TabObject.Length; i++)
				{
					GameUtil.SetActive(TabObject[i], false);
				}
				
				for(int i = 0; i < TabClass.Length; i++)
				{
					TabClass[i].tab_Check.alpha = 0;
				}
				
				GameUtil.SetActive(BackButton, false);
				
				// Any flag other than 1 shows only All and Recommend and selects Recommend.
				if(RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != 1)
				{
					for(int i = 0; i < this.noGuildTabIndex.Length; ++ i) 
					{
						// Names become "0Button_Recommend" and "1Button_All"; the prefix is built
						// from tab_Name, which keeps the original name, so repeated calls never
						// stack prefixes.
						TabClass[noGuildTabIndex[i]].tab_Object.name = i.ToString()+TabClass[noGuildTabIndex[i]].tab_Name;
					}
					GameUtil.SetActive(TabClass[0].tab_Object, true);
					GameUtil.SetActive(TabClass[3].tab_Object, true);

					GuildMainPanel.currTab = GuildTab.GuildRecommend;
				}
				else
				{
					for(int i = 0; i < this.hasGuildTabIndex.Length; ++ i) 
					{
						TabClass[hasGuildTabIndex[i]].tab_Object.name = i.ToString()+TabClass[hasGuildTabIndex[i]].tab_Name;
					}
					
					if(GuildMainPanel.instance.AdminOption.gameObject.activeInHierarchy) 
					{
						GameUtil.SetActive(TabObject[0], true);
						GameUtil.SetActive(TabObject[1], true);
						GameUtil.SetActive(TabObject[2], true);
						GameUtil.SetActive(TabObject[4], true);
						GameUtil.SetActive(TabObject[5], true);
						GameUtil.SetActive(TabObject[6], true);
					}
					else
					{
						GameUtil.SetActive(TabObject[0], true);
						GameUtil.SetActive(TabObject[1], true);
						GameUtil.SetActive(TabObject[2], true);
						GameUtil.SetActive(TabObject[4], true);
						GameUtil.SetActive(TabObject[5], true);
						GameUtil.SetActive(TabObject[6], true);
					}	
					GuildMainPanel.currTab = GuildTab.GuildInfo;
				}
				
				ResetGuild();
			}
			else
			{
				GameUtil.SetActive(Group_Tab.gameObject, false);
				GameUtil.SetActive(BackButton, true);
				ResetGuild();
			}
		}

		private void ResetGuild()
		{
			// The grid is repositioned only while the tab bar is visible; then the current tab is
			// clicked in code so its content loads.
			if(!GuildMainPanel.instance.IsVisitGuild)	Group_Tab.GetComponent<UIGrid>().Reposition();
			
			GuildTab curr = GuildMainPanel.currTab;
			OnTabClick(TabClass[(int)curr].tab_Object);
		}
		
		/// <summary>
		/// Ignored while a packet is pending. A visit opened from the main scene runs its follow-up
		/// and closes the whole guild panel; otherwise the bar returns to guild info.
		/// reservVisitData is cleared either way, so the next visit must set it again.
		/// </summary>
		public void OnButtonBack()
		{	
			if(RecvGlobalValue.g_bPacketLoad)	return;

			GuildMainPanel.instance.IsVisitGuild = false;
			
			if(GuildMainPanel.reservVisitData.FromMainScene)
			{
				if(GuildMainPanel.reservVisitData.VisitCloseNextFunc != null)
					GuildMainPanel.reservVisitData.VisitCloseNextFunc();
				
				GuildMainPanel.instance.OnButtonClose();
			}
			else
			{
				GuildMainPanel.currTab = GuildTab.GuildInfo;
				SetButton();
			}
			
			GuildMainPanel.reservVisitData = null;
		}
	
		public void OnTabClick(GameObject tab)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
			
			if(RecvGlobalValue.g_bPacketLoad)	return;

			// selIdx is the tab being left, read before the loop below overwrites currTab.
			int selIdx = (int)GuildMainPanel.currTab;
			
			if(GuildMainPanel.instance.AdminOption.gameObject.activeInHierarchy)
			{
				if(isAdmin)
				{
					selIdx = 2;
				}
				else
				{
					GuildMainPanel.instance.AdminOption.SendMessage("OnButtonTabCancel");
					selIdx = (int)GuildMainPanel.currTab;
				}
			}
			else
			{
				selIdx = (int)GuildMainPanel.currTab;
			}
			
			UISprite selectSprite = null;
			
			// An index past the tab count leaves no sprite to fade out, and the new check simply
			// appears.
			if(selIdx < TabClass.Length)
			{
				selectSprite = TabClass[selIdx].tab_Check;
			}
			else
			{
				Debug.Log("OnTab before RecommendList..");
			}
			
			UISprite select = null;
			
			// Matching is by object reference; if tab is none of the seven buttons, currTab is
			// unchanged and select stays null.
			for(int i = 0; i < TabClass.Length; i++)
			{
				if(TabClass[i].tab_Object == tab)
				{
					GuildMainPanel.currTab = TabClass[i].tab_Num;
					select = TabClass[i].tab_Check;
				}
			}
			
			StartCoroutine(TabSelectAnimation(select, selectSprite));
			
			SetActiveGuildCoin();
			UpdateGuildCoin();
		}

		/// <summary>
		/// Waits a frame at a time until GuildMainPanel.LoadOkAll, and updates the tab content
		/// before animating. The same or a missing previous tab just shows the new check; otherwise
		/// alpha rises in 0.15 steps per fixed update, fading the old check out, then both are set
		/// to 1 and 0.
		/// </summary>
		private IEnumerator TabSelectAnimation(UISprite select, UISprite unselect)
		{
			while(!GuildMainPanel.instance.LoadOkAll)	yield return null;
			
			
			GuildMainPanel.instance.UpdateTab(guild_list, member_list);
			
			guild_list = null;
			member_list = null;
			
			if(select == unselect || unselect == null)
			{
				select.alpha = 1;
				yield break;
			}
			
			float alpha = 0;
			select.alpha = 0;
			unselect.alpha = 1;
			
			while(select.alpha <= 1)
			{
				select.alpha = alpha;
				unselect.alpha = 1-alpha;
				alpha += 0.15f;
				
				yield return new WaitForFixedUpdate();
			}
			select.alpha = 1;
			unselect.alpha = 0;
		}

		/// <summary>
		/// The coin widget shows only for a positive guild seq; UpdateGuildCoin leaves the label
		/// unchanged otherwise.
		/// </summary>
		private void SetActiveGuildCoin()
		{
			if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0)
				GameUtil.SetActive(GuildCoin.gameObject, true);
			else
				GameUtil.SetActive(GuildCoin.gameObject, false);
		}
		
		public void UpdateGuildCoin()
		{
			if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0)
			{
				if(UILabelGuildCoin)
				{
					string str = StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_COIN_VALUE1);
					GameUtil.SetLabelText(UILabelGuildCoin, string.Format(str, RecvGlobalValue.g_kRecvUserData.iGuildCoin.ToString("N0")));
				}
			}
		}
		
		void OnGuildCoin()
		{
			DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_GUILD_ATTEND_COIN_MENU_CLICK_INFO, false, null, false);
		}
		
		/// <summary>
		/// Each tab has a Background label and a Check label, and both get the same string, so the
		/// caption reads the same whether the tab is selected or not.
		/// </summary>
		void SetLabelString()
		{
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Board/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_BOARD));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Board/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_BOARD));
			
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Member/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_INFO));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Member/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_INFO));
			
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_All/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_RANK));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_All/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_RANK));
			
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Recommend/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_RECOMMEND));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Recommend/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_TAB_RECOMMEND));
			
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Buff/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GBUFF));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Buff/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GBUFF));
			
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Shop/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GSHOP));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_Shop/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GSHOP));
			
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_BattleInfo/Background/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_PVPINFO));
			GameUtil.FindUILabelAndSetText(transform, "Group_Tab/Button_BattleInfo/Check/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_PVPINFO));
		}
    }
