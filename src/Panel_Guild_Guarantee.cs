/*
 * A tabbed information panel that fills a scrolling grid with guild battle reward-box rows. Awake
 * finds the three tab buttons, wires their clicks to handlers that set m_iSelectTab, and fills the
 * title and tab captions; Start then opens tab 0. Each handler calls SettingGuildRewardBox, which
 * clears the grid, calls AddMember once per row of the current tab, and then repositions the grid
 * and resets its parent scroll view. AddMember chooses the prefab and fields from m_iSelectTab
 * rather than from its arguments, so the tab index must be set before it is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A short-lived holder that pairs a spawned row with its GRewardBox; SettingValue must run after
/// _widget is assigned, because AddMember writes through _GRewardBox.
/// </summary>
public class GuildRewardBox
{
	public GameObject _widget;
	public GRewardBox _GRewardBox;
	public GuildRewardBox()
	{

	}
	public void SettingValue()
	{
		_GRewardBox = _widget.GetComponent<GRewardBox>();
	}
} 

public class Panel_GuildRewardBox : MonoBehaviour 
{
	public UIGrid UIGrid;

	/// <summary>
	/// prefabItem builds tab 1 rows (text plus icon), prefabItem2 builds tab 0 rows (two texts) and
	/// prefabItem3 builds tab 2 rows driven by PVPRewardListItem.
	/// </summary>
	public GameObject prefabItem;
	public GameObject prefabItem2;
    public GameObject prefabItem3;

	/// <summary>
	/// The array order matches the m_iSelectTab values: 0 reward box, 1 box contents, 2 season
	/// reward.
	/// </summary>
	UIButton[] m_button_Tab  = new UIButton[3];
	/// <summary>
	/// Start overwrites this with 0 before any row is built.
	/// </summary>
	int m_iSelectTab = 1;


	void Awake()
	{
		Transform m_TabButton1 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Tab_Widget/Grid_Tab/Button_GuildRewardBox");
		Transform m_TabButton2 = GameUtil.FindChildRecursiveType<Transform>(this.transform,"Tab_Widget/Grid_Tab/Button_RewardBoxContent");
		Transform m_TabButton3 = GameUtil.FindChildRecursiveType<Transform>(this.transform,"Tab_Widget/Grid_Tab/Button_SeasonReward");
		m_button_Tab[0] = m_TabButton1.GetComponent<UIButton>();
		m_button_Tab[1] = m_TabButton2.GetComponent<UIButton>();
		m_button_Tab[2] = m_TabButton3.GetComponent<UIButton>();

		EventDelegate.Add(m_button_Tab[0].onClick, OnGuildRewardBox);
		EventDelegate.Add(m_button_Tab[1].onClick, OnRewardBoxContent);
		EventDelegate.Add(m_button_Tab[2].onClick, OnSeasonReward);
		  
		SetLabelString();
	}

	void Start()
	{		
		OnGuildRewardBox();
	}

	public void OnGuildRewardBox()
	{
		m_iSelectTab = 0;
		SettingGuildRewardBox();
	}

	public void OnRewardBoxContent()
	{
        m_iSelectTab = 1;
		SettingGuildRewardBox();
	}

    public void OnSeasonReward()
    {
        m_iSelectTab = 2;
        SettingGuildRewardBox();
    }

	void SettingGuildRewardBox()
	{
		// Every tab switch tears down all existing rows before rebuilding. Destroy is deferred to
		// the end of the frame, so the old rows are detached first to keep them out of Reposition
		// below.
		if(UIGrid.transform.childCount > 0)
		{
			// Walking from the last child down keeps each index valid while children are detached
			// one by one.
			for (int i = UIGrid.transform.childCount - 1; i >= 0; i--)
			{
				Destroy(UIGrid.transform.GetChild(i).gameObject);
				UIGrid.transform.GetChild(i).parent = null;
			}
		}

		if(m_iSelectTab == 0 )
		{
			// Tab 0 builds four rows, each with a heading text and a body text and no sprite.
			AddMember(0,string.Empty, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_5), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_9));
			AddMember(1,string.Empty, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_6), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_10));
			AddMember(2,string.Empty, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_7), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_11));
			AddMember(3,string.Empty, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_8), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_12));
		}
		else if (m_iSelectTab == 1 )
		{
			// Tab 1 builds eight rows, each pairing a shop icon sprite name with one text; Text2
			// keeps its empty default and is not used.
			AddMember(0,"Shop_Icon7",  		  StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_13));
			AddMember(1,"Shop_Icon17",	StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_14));
			AddMember(2,"Shop_Icon48",	   		StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_15));
			AddMember(3,"Shop_Icon12",	 StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_16));
			AddMember(4,"Shop_Icon46",   StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_17));
			AddMember(5,"Shop_Icon92",	StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_18));
			AddMember(6,"Shop_Icon83",   StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_19));
			AddMember(7,"Shop_Icon81",   StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_20));
		}
        else if (m_iSelectTab == 2)
        {
            // The arguments are ignored here, because AddMember builds one row per wave reward
            // table entry, and an empty list leaves the grid empty.
            AddMember(0, string.Empty, string.Empty, string.Empty);
        }
		UIGrid.Reposition();
		// Resets the scroll view once the new rows are in place, so every tab opens at its
		// starting scroll position; this needs a UIScrollView on the grid's parent.
		UIGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();	
	}

	public void AddMember(int nIndex, string spriteName, string  Text1, string  Text2 = "")
	{
		if (m_iSelectTab == 0)
		{
			GuildRewardBox GreweBox = new GuildRewardBox();
			GreweBox._widget = Instantiate(prefabItem2) as GameObject;
			GreweBox.SettingValue();
			GreweBox._widget.transform.parent = UIGrid.transform;
			GreweBox._widget.transform.localScale = Vector3.one;
            // Makes row clicks send their UIButtonMessage to this panel.
            GreweBox._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
			GreweBox._widget.name = nIndex.ToString();
			GreweBox._GRewardBox._Label.text = Text1;
			GreweBox._GRewardBox._Label2.text = Text2;
            // This only drops the local reference; the row lives on as a child of the grid.
            GreweBox = null;
		}
        else if (m_iSelectTab == 1)
        {
            GuildRewardBox GreweBox = new GuildRewardBox();
            GreweBox._widget = Instantiate(prefabItem) as GameObject;
            GreweBox.SettingValue();
            GreweBox._widget.transform.parent = UIGrid.transform;
            GreweBox._widget.transform.localScale = Vector3.one;
            GreweBox._widget.GetComponent<UIButtonMessage>().target = this.gameObject;
            GreweBox._widget.name = nIndex.ToString();
            GreweBox._GRewardBox._Label.text = Text1;
            GreweBox._GRewardBox._Image.spriteName = spriteName;
            GreweBox = null;
        }
        else if (m_iSelectTab == 2)
        {
            List<RankRewardInfo> rewardList = GameFramework.Instance._WaveRewardTable.GetRewardList();
            for (int i = 0; i < rewardList.Count; ++i)
            {
                GameObject rewardItem = Instantiate(prefabItem3) as GameObject;
                rewardItem.transform.parent = UIGrid.transform;
                rewardItem.transform.localScale = Vector3.one;
                // Reposition at the end of SettingGuildRewardBox lays the rows out after they are
                // all added.
                rewardItem.transform.localPosition = Vector3.zero;
                rewardItem.name = i.ToString();
                rewardItem.GetComponent<PVPRewardListItem>().SetRewardItem(rewardList[i], RankRewardIndex.GuildWar, false, false);
            }
        }
	}

	/// <summary>
	/// Each tab gets the same text on its Background and Checked labels, so its caption is the same
	/// whether or not it is selected.
	/// </summary>
	void SetLabelString()
	{
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_1));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[0].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_2));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[0].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_2));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[1].transform, "Background/Label"),  StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_3));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[1].transform, "Checked/Label"),  StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_3));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[2].transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_4));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(m_button_Tab[2].transform, "Checked/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_REWARD_BOX_DOC_4));
	}

	/// <summary>
	/// Destroys the whole panel along with every row parented under its grid.
	/// </summary>
	public void OnExit()
	{
		Destroy(this.gameObject);
	}
}
