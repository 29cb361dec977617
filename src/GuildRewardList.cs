/*
 * Builds a three-tab guild reward panel on NGUI grids. Awake looks up the tab buttons, wires their
 * clicks to the three tab handlers, hides every content box, fills the static labels and registers
 * the panel with GameFramework; Start then opens the first tab. Each tab handler shows its boxes,
 * stores the tab index in m_iSelectTab and calls SettingGuildRewardBox once per grid. That method
 * clears the grid and calls AddMember for each row, and both methods branch on m_iSelectTab plus a
 * flag that marks the secondary grid, so the tab index must be set before any rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs one instantiated row widget with its GRewardBox component, so AddMember can reach the
/// row's labels and sprite.
/// </summary>
public class GuildRewardListBox
{
	public GameObject _widget;
	public GRewardBox _GRewardBox;

	public GuildRewardListBox() 
	{	
	}

	/// <summary>
	/// Reads GRewardBox from _widget, so _widget must be assigned first; AddMember calls this right
	/// after Instantiate.
	/// </summary>
	public void SettingValue()
	{
		_GRewardBox = _widget.GetComponent<GRewardBox>();
	}

}

public class GuildRewardList : MonoBehaviour
{
	/// <summary>
	/// Tab indices. m_iSelectTab stores the raw ints 0 to 2, which match these values, and Max
	/// sizes the button array to three.
	/// </summary>
	public enum RewardTab
	{
		RewardBox	= 0,
		WeeklyReward = 1,
		Score = 2,
		Max = 3,
	}

	public UIGrid UIGridRewardBox;
	public UIGrid UIGridRewardBox1;
	public UIGrid UIGridWeeklyReward;
	public UIGrid UIGridWeeklyReward1;
	public UIGrid UIGridScore;

	public GameObject prefabItemRewardBox;
	public GameObject prefabItemRewardBox1;
	public GameObject prefabItemBoxWeeklyReward;
	public GameObject prefabItemBoxScore;

	private int m_iSelectTab;
	UIButton[] m_button_Tab = new UIButton		[(int)RewardTab.Max];

	private Transform	BoxRewardBox;
	private Transform	BoxRewardBox1;
	private Transform	BoxWeeklyReward;
	private Transform	BoxWeeklyReward1;
	private Transform	BoxScore;

	/// <summary>
	/// Split point for the weekly reward table: entries 0 to 6 go to UIGridWeeklyReward and every
	/// later entry goes to UIGridWeeklyReward1.
	/// </summary>
	private int WeeklyRewardListMax = 7;

	/// <summary>
	/// Resolves every child reference once; the tab handlers and SetLabelString rely on these
	/// fields being filled.
	/// </summary>
	void Awake()
	{
		m_button_Tab[0] = GameUtil.FindChildRecursiveType<UIButton>(this.transform, "Tab_Widget/Grid_Tab/Button_RewardBox");
		m_button_Tab[1] = GameUtil.FindChildRecursiveType<UIButton>(this.transform, "Tab_Widget/Grid_Tab/Button_WeeklyReward");
		m_button_Tab[2] = GameUtil.FindChildRecursiveType<UIButton>(this.transform, "Tab_Widget/Grid_Tab/Button_Score");
		

		// A tab click runs the same handler that Start uses, so every click rebuilds that tab's
		// grids from scratch.
		EventDelegate.Add(m_button_Tab[0].onClick, OnGuildRewardBox);
		EventDelegate.Add(m_button_Tab[1].onClick, OnRewardBoxContent);
		EventDelegate.Add(m_button_Tab[2].onClick, OnSeasonReward);

		BoxRewardBox = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Widget/BoxRewardBox");
		BoxRewardBox1 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Widget/BoxRewardBox1");

		BoxWeeklyReward = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Widget/BoxWeeklyReward");
		BoxWeeklyReward1 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Widget/BoxWeeklyReward1");
		BoxScore = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Widget/BoxScore");

		// All five boxes start hidden; the first tab handler then shows only its own pair.
		GameUtil.SetActive(BoxRewardBox, false);
		GameUtil.SetActive(BoxRewardBox1, false);
		GameUtil.SetActive(BoxWeeklyReward, false);
		GameUtil.SetActive(BoxWeeklyReward1, false);
		GameUtil.SetActive(BoxScore, false);

		// SetLabelString reads m_button_Tab, so it has to follow the button lookups above.
		SetLabelString();
		GameFramework.Instance.Panel_add(this.gameObject);
	}

	// Use this for initialization
	void Start() 
	{
		// Opens the Reward Box tab by default, which also builds its two grids.
		OnGuildRewardBox();
		
	}

	public void OnGuildRewardBox()
	{
		GameUtil.SetActive(BoxRewardBox, true);
		GameUtil.SetActive(BoxRewardBox1, true);
		GameUtil.SetActive(BoxWeeklyReward, false);
		GameUtil.SetActive(BoxWeeklyReward1, false);
		GameUtil.SetActive(BoxScore, false);

		// Set before the rebuild because SettingGuildRewardBox and AddMember pick rows and prefabs
		// from this value.
		m_iSelectTab = 0;
		SettingGuildRewardBox(UIGridRewardBox);
		// The flagged call fills the second grid with the eight icon rows; the unflagged call
		// above fills the first grid with four text rows.
		SettingGuildRewardBox(UIGridRewardBox1, true);
	}

	public void OnRewardBoxContent()
	{
		GameUtil.SetActive(BoxRewardBox, false);
		GameUtil.SetActive(BoxRewardBox1, false);
		GameUtil.SetActive(BoxWeeklyReward, true);
		GameUtil.SetActive(BoxWeeklyReward1, true);
		GameUtil.SetActive(BoxScore, false);
		m_iSelectTab = 1;
		
		// Builds the first seven weekly entries, then the flagged call builds the remainder of the
		// same table in the second grid.
		SettingGuildRewardBox(UIGridWeeklyReward);
		SettingGuildRewardBox(UIGridWeeklyReward1, true);
		
	}

	public void OnSeasonReward()
	{
		GameUtil.SetActive(BoxRewardBox, false);
		GameUtil.SetActive(BoxRewardBox1, false);
		GameUtil.SetActive(BoxWeeklyReward, false);
		GameUtil.SetActive(BoxWeeklyReward1, false);
		GameUtil.SetActive(BoxScore, true);
		m_iSelectTab = 2;
		// The Score tab has a single grid, so there is no flagged call.
		SettingGuildRewardBox(UIGridScore);
	}

	/// <summary>
	/// Rebuilds one grid for the current tab. It first removes the old rows, then adds rows chosen
	/// by m_iSelectTab and b, then lays them out. With b true, tab 2 adds no rows. Row indices
	/// become widget names in AddMember.
	/// </summary>
	private void SettingGuildRewardBox(UIGrid Grid, bool b = false)
	{
		
		if (Grid.transform.childCount > 0)
		{
			for (int i = Grid.transform.childCount - 1; i >= 0; --i)
			{
				// Destroy only takes effect at the end of the frame, so each old row is detached
				// first and Reposition below does not lay it out. Walking backwards keeps each
				// GetChild index valid while the loop runs.
				Transform kChild = Grid.transform.GetChild(i);
				kChild.parent = null;
				Destroy(kChild.gameObject);
			}
		}
		
		if (b == true)
		{
			if (m_iSelectTab == 0)
			{
				// Eight fixed icon rows with indices 0 to 7. Each label passes through
				// GameUtil.GetLineFeed, and Text2 is empty because this prefab path only sets one
				// label and the sprite.
				AddMember(Grid, 0, "Shop_Icon7",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILD_GOLD)), "", b);
				AddMember(Grid, 1, "Shop_Icon17",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILD_RUBY)), "", b);
				AddMember(Grid, 2, "Shop_Icon48",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX_ETHER)), "", b);
				AddMember(Grid, 3, "Shop_Icon12",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILD_DAGGER)), "", b);
				AddMember(Grid, 4, "Shop_Icon46",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILD_AX)), "", b);
				AddMember(Grid, 5, "Shop_Icon92",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX_FRIENDSHIP)), "", b);
				AddMember(Grid, 6, "Shop_Icon83",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX_GACHA1)), "", b);
				AddMember(Grid, 7, "Shop_Icon81",GameUtil.GetLineFeed( StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX_GACHA2)), "", b);				
			}
			else if (m_iSelectTab == 1)
			{
				List<RankRewardInfo> kRewardList = GameFramework.Instance._WaveRewardTable.GetRewardList();
				// Takes entries from WeeklyRewardListMax onward. For example, with 10 entries the
				// loop runs for i = 0, 1 and 2 and shows entries 7, 8 and 9. With 7 or fewer
				// entries it adds no rows.
				for (int i = 0; i < (kRewardList.Count - WeeklyRewardListMax); i++)
				{
					// Passes false as b, so AddMember builds these rows in its unflagged tab-1
					// branch, which uses the same prefabItemBoxWeeklyReward prefab.
					AddMember(Grid, i, "", kRewardList[i + WeeklyRewardListMax].Description, GetReward(kRewardList[i + WeeklyRewardListMax]) , false);
				}
			}
		}
		else
		{
			if (m_iSelectTab == 0)
			{
				// Four fixed rows, one each for win, lose, draw and weekly rank, each with a box
				// label and a condition label.
				AddMember(Grid, 0, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WINNING_BOX), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WINNING));
				AddMember(Grid, 1, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_LOSE_BOX), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_LOSE));
				AddMember(Grid, 2, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_DRAW_BOX), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_DRAW));
				AddMember(Grid, 3, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WEEKLY_RANK_BOX), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WEEKLY_RANK));
			}
			else if (m_iSelectTab == 1)
			{
				List<RankRewardInfo> kRewardList = GameFramework.Instance._WaveRewardTable.GetRewardList();
				// Reads indices 0 to 6 unconditionally, so the weekly table is expected to hold at
				// least seven entries.
				for (int i = 0; i < WeeklyRewardListMax; i++)
				{
					AddMember(Grid, i, "", kRewardList[i].Description, GetReward(kRewardList[i]));
				}
			}
			else if (m_iSelectTab == 2)
			{
				// Separate counters number Win rows and Weekly rows, each from 0 to 3, in list
				// order.
				int iRankNum = 0;
				int iWeeklyNum = 0;
				List<GuildBattleRewardRatingData> kList = GameFramework.Instance._GuildBattleRewardRating.GetDataList();                
				foreach (GuildBattleRewardRatingData kBattleRewardRating in kList)
				{
	                // Win entries fill rows 0 to 3 with the DOC_5 to DOC_8 labels. A fifth or
	                // later Win entry matches no branch and adds nothing. Each row's second text
	                // is DOC_12 formatted with the entry's min and max.
	                if(kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_RESULT == GuildBattleRewardRatingResultType.Win)
	                {
						if(iRankNum == 0)
						{
							AddMember(Grid, 0, "", StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_5), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iRankNum++;
						}
						else if(iRankNum == 1)
						{
							AddMember(Grid, 1, "", StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_6), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iRankNum++;
						}
						else if(iRankNum == 2)
						{
							AddMember(Grid, 2, "", StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_7), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iRankNum++;
						}
						else if(iRankNum == 3)
						{
							AddMember(Grid, 3, "", StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_8), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iRankNum++;
						}
					}
						
	                else if(kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_RESULT == GuildBattleRewardRatingResultType.Weekly)
	                {
						if(iWeeklyNum == 0)
						{
							AddMember(Grid, 0, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WEEKLY_BOX1), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iWeeklyNum++;
						}
						else if(iWeeklyNum == 1)
						{
							AddMember(Grid, 1, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WEEKLY_BOX2), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iWeeklyNum++;
						}
						else if(iWeeklyNum == 2)
						{
							AddMember(Grid, 2, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WEEKLY_BOX3), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iWeeklyNum++;
						}
						else if(iWeeklyNum == 3)
						{
							AddMember(Grid, 3, "", StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_WEEKLY_BOX4), string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12),kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MIN,kBattleRewardRating.GUILD_BATTLE_REWARD_RATING_MAX), false);
							iWeeklyNum++;
						}
					}	
				}
			}
		}
		// Runs after the new rows are parented, so only they are laid out. The grid's parent must
		// carry a UIScrollView, which is then scrolled back to its start.
		Grid.Reposition();
		Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Builds the second text of a weekly row from a RankRewardInfo.
	/// </summary>
	private string GetReward(RankRewardInfo kRewardInfo)
	{
		string name = string.Empty;
		string count = string.Empty;

		// The suffix appears only when iSendCount is above 1. For example, a count of 3 gives "
		// x3", and a count of 1 gives nothing.
		string sendCount = kRewardInfo.iSendCount > 1 ? " x" + kRewardInfo.iSendCount.ToString("N0") : string.Empty;

		string rewardCount = StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT);
		int itemCount = kRewardInfo.RewardCount;
		int rewardType = kRewardInfo.RewardType;

		// Only reward type 1 produces text: the mail item name, a space, the UISTRING_ITEM_COUNT
		// format filled with RewardCount in N0 form, then the suffix. For example, 1000 gold sent
		// 3 times ends in "1,000 x3" under a culture that groups digits with commas. Any other
		// type returns an empty string.
		switch (rewardType)
		{
			case 1: //eMailItemType.EMITEM_GOLD
				name = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " ";
				count = string.Format(rewardCount, itemCount.ToString("N0"));
				return  name + count + sendCount;
		}

		return string.Empty;
	}


	/// <summary>
	/// Instantiates one row prefab chosen by m_iSelectTab and b, parents it under Grid and fills
	/// its labels. With b true, tab 0 uses prefabItemRewardBox and sets a sprite plus one label.
	/// Every other handled case sets two labels. With b true and tab 2, nothing is created.
	/// </summary>
	public void AddMember(UIGrid Grid, int nIndex, string spriteName, string Text1, string Text2="", bool b = false)
	{

		if (b == true)
		{
			if (m_iSelectTab == 0)
			{
				GuildRewardListBox item = new GuildRewardListBox();
				item._widget = GameObject.Instantiate(prefabItemRewardBox) as GameObject;
				item.SettingValue();
				item._widget.transform.parent = Grid.transform;
				// Reparenting through transform.parent keeps world scale, so localScale is reset
				// to one to match the grid's space.
				item._widget.transform.localScale = Vector3.one;
				// Row clicks are sent to this panel's GameObject through UIButtonMessage.
				item._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
				item._widget.name = nIndex.ToString();

				item._GRewardBox._Label.text = Text1;
				// Only this row type shows an icon; spriteName comes from the fixed Shop_Icon
				// names in SettingGuildRewardBox.
				item._GRewardBox._Image.spriteName = spriteName;
				item = null;

			}
			else if (m_iSelectTab == 1)
			{
				GuildRewardListBox item = new GuildRewardListBox();
				item._widget = GameObject.Instantiate(prefabItemBoxWeeklyReward) as GameObject;
				item.SettingValue();
				item._widget.transform.parent = Grid.transform;
				item._widget.transform.localScale = Vector3.one;
				item._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
				item._widget.name = nIndex.ToString();

				item._GRewardBox._Label.text = Text1;
				item._GRewardBox._Label2.text = Text2;
				item = null;
			}
		}
		else
		{
			if (m_iSelectTab == 0)
			{
				GuildRewardListBox item = new GuildRewardListBox();
				item._widget = GameObject.Instantiate(prefabItemRewardBox1) as GameObject;
				item.SettingValue();
				item._widget.transform.parent = Grid.transform;
				item._widget.transform.localScale = Vector3.one;
				item._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
				item._widget.name = nIndex.ToString();

				item._GRewardBox._Label.text = Text1;
				item._GRewardBox._Label2.text = Text2;
				item = null;
			}
			else if (m_iSelectTab == 1)
			{
				GuildRewardListBox item = new GuildRewardListBox();
				item._widget = GameObject.Instantiate(prefabItemBoxWeeklyReward) as GameObject;
				item.SettingValue();
				item._widget.transform.parent = Grid.transform;
				item._widget.transform.localScale = Vector3.one;
				item._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
				item._widget.name = nIndex.ToString();

				item._GRewardBox._Label.text = Text1;
				item._GRewardBox._Label2.text = Text2;
				item = null;
			}
			else if (m_iSelectTab == 2)
			{
				GuildRewardListBox item = new GuildRewardListBox();
				item._widget = GameObject.Instantiate(prefabItemBoxScore) as GameObject;
				item.SettingValue();
				item._widget.transform.parent = Grid.transform;
				item._widget.transform.localScale = Vector3.one;
				item._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
				item._widget.name = nIndex.ToString();

				item._GRewardBox._Label.text = Text1;
				item._GRewardBox._Label2.text = Text2;
				item = null;
			}
		}


		
	}


	/// <summary>
	/// Fills the panel title, the reward list title and the captions of the three tab buttons.
	/// </summary>
	private void SetLabelString()
	{
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_1));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Widget/BoxRewardBox1/Title"), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX_REWARD_LIST));

		// Both the Background and the Checked label of each tab get the same string, so the
		// caption reads the same whether or not the tab is selected.
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[0].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[0].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_BOX));

		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[1].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_WEEKREWARD2));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[1].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_WEEKREWARD2));

		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[2].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_SCORE));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[2].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_SCORE));
	}

	/// <summary>
	/// Plays the cancel sound and asks GameFramework to close the top panel; the GameObject itself
	/// is not destroyed here.
	/// </summary>
	public void OnExit()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
		GameFramework.Instance.Panel_close();
	}

	/// <summary>
	/// Destroys the whole panel GameObject, including every grid row built above.
	/// </summary>
	public void CloseCallBack()
	{
		Destroy(this.gameObject);
	}
}
