/*
 * Drives a guide window with three main tabs, each holding sub-tab buttons that show a help page
 * built from table data. Awake numbers every ButtonIndex under the panel in hierarchy order
 * starting at 1. That number is the key for the guide table lookup and is also matched against
 * ButtonType values. Selecting a sub-tab reads the table row and turns on the layout child given
 * by the row's LayoutType. It then fills that layout's labels with description strings and its
 * sprites with atlas images. Outside callers can open a tab or a specific guide through ChangeTab
 * or ChangeGuide(ButtonType).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GrowGuidePanel : MonoBehaviour
{
	#region ENUM
	/// <summary>
	/// Keys of tabList; None and Max are never added, so they have no tab object.
	/// </summary>
	public enum TabType
	{
		None		 	   = 0,
		TabHeroGrow        = 1,
		TabUnitGrow	       = 2,
		TabGoldGain		   = 3,
		Max,
	};	
	
	/// <summary>
	/// Values 1 to 17 are compared with the numbers that ButtonIndexSetting assigns. A guide is
	/// found by ButtonType only when the hierarchy order of the buttons gives them these same
	/// numbers.
	/// </summary>
	public enum ButtonType
	{
		None		 	   		 = 0,	//None
		EquipBtn		 	     = 1,	//장비
		WeaponSkillBtn		     = 2,	//무기 스킬
		EquipmentTraitBtn		 = 3,	//장비 특성 
		
		WhoBtn					 = 4,	//유닛 설명
		EvolutionBtn			 = 5,	//유닛 진화
		SkillUpgradeBtn			 = 6,	//유닛 스킬 강화
		UpgradeBtn				 = 7,	//유닛 강화
		GrowBtn					 = 8,	//유닛 성장
		RevivalBtn				 = 9,	//유닛 부활
		TranscendenceBtn		 = 10,	//유닛 초월
		
		DaggerBtn				 = 11,	//단검
		EtherBtn				 = 12,	//에테르
		GoldBtn					 = 13,	//골드
		RubyBtn					 = 14,	//루비
		TreasuerBtnBoxBtn		 = 15,	//보물상자 
		RankingRewardBtn		 = 16,	//랭킹 보상
		AdventureRewardBtn		 = 17,	//모험 보상 
		
		Max,	
	};	
	#endregion
	
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened panel.
    /// </summary>
    public static GrowGuidePanel Instance;
	
	Dictionary<GrowGuidePanel.TabType, GameObject> tabList;
	
	public GameObject Group_Layout;
	/// <summary>
	/// Direct children of Group_Layout in hierarchy order; a row's LayoutType of 1 selects the
	/// first entry.
	/// </summary>
	List<GameObject> m_LayoutList;
	
	/// <summary>
	/// 해상도에 깨짐 현상을 막기 위한 비율 값
	/// 정사각형 기준 가로길이의 셋 중 하나를 가짐.
	/// ex)768x768 : 한 변의 길이 / 2
	///     480x480 : 한 변의 길이 / 3
	///     320x320 : 한 변의 길이 / 4 
	/// </summary>
	public float BasedOnWidthRatio;
	/// <summary>
	/// Index of the layout shown last; -1 until the first layout is shown.
	/// </summary>
	int m_iBeforeLayoutIndex = -1;
	
	/// <summary>
	/// FindLayout and ButtonIndexSetting must run before any guide is selected, because ChangeGuide
	/// indexes m_LayoutList and reads ButtonIndex.index.
	/// </summary>
	void Awake()
    {		
		SetInstance();
		
		FindLayout();
		
        SetLabels();
		ButtonIndexSetting();
		TabSetting();
    }
	
	#region Setting associated-function
	void SetInstance()
	{
		Instance = this;
	}
	
	void FindLayout()
	{
		if(Group_Layout != null)
		{
			// The array also holds Group_Layout itself and all deeper descendants, including
			// inactive ones; the parent test below keeps only the first level.
			Transform[] t = Group_Layout.GetComponentsInChildren<Transform>(true);	
			m_LayoutList = new List<GameObject>();
			
			for(int i = 0; i < t.Length; ++i)
			{
				if(t[i].parent.Equals(Group_Layout.transform))
				{
					m_LayoutList.Add(t[i].gameObject);
				}
			}
		}
	}
	
	void ButtonIndexSetting()
	{
		ButtonIndex[] buttonIndex = transform.GetComponentsInChildren<ButtonIndex>(true);
		
		for(int i = 0; i < buttonIndex.Length; ++i)
		{
			// Numbering starts at 1 so that the values line up with ButtonType, where 0 is None.
			buttonIndex[i].index = i + 1;
		}
	}
	
	void TabSetting()
	{
		tabList = new Dictionary<GrowGuidePanel.TabType, GameObject>();
		
		string groupPath = "Group_MainTabs/";
		Transform t = null;
		
		// FindChild returns null for a missing path, so each of these three tab objects must exist
		// under Group_MainTabs.
		t = transform.FindChild(groupPath + "Tab_HeroGrow");
		tabList.Add(TabType.TabHeroGrow, t.gameObject);
		
		t = transform.FindChild(groupPath + "Tab_UnitGrow");
		tabList.Add(TabType.TabUnitGrow, t.gameObject);
		
		t = transform.FindChild(groupPath + "Tab_GoldGain");
		tabList.Add(TabType.TabGoldGain, t.gameObject);
	}
	#endregion
	
	#region Tab Button CallBack-function
	/// <summary>
	/// Reacts only when the tab becomes active and shows the guide of whichever sub-tab toggle is
	/// already on.
	/// </summary>
	public void OnChangeTab(GameObject SubTab, bool IsActive)
	{
		if(IsActive)
		{
			SubTabTogglePlay(SubTab);
		}
	}
	
	void SubTabTogglePlay(GameObject SubTab)
	{
		UIToggle[] subTabToggle = SubTab.GetComponentsInChildren<UIToggle>(true);
		
		for(int i = 0; i < subTabToggle.Length; ++i)
		{
			// Stops at the first toggle that is on and carries a ButtonIndex; toggles without one
			// are passed over.
			if(subTabToggle[i].value)
			{
				ButtonIndex buttonIndex = subTabToggle[i].GetComponent<ButtonIndex>();
				if(buttonIndex != null)
				{
					OnChangeGuide(buttonIndex, subTabToggle[i]);
					break;
				}
			}
		}
	}
	#endregion
	
	#region SubTab Button CallBack-function
	public void OnChangeGuide(ButtonIndex buttonIndex, UIToggle uiToggle)
	{
		if(isSelect(uiToggle))
			ChangeGuide(buttonIndex);
	}
	
	bool isSelect(UIToggle uiToggle)
	{
		return uiToggle.value;
	}
	
	/// <summary>
	/// The table row comes from the button's index. A LayoutType of 3 gives layout index 2. When
	/// that layout is already shown, the active states stay as they are, but the texts and images
	/// are still refilled.
	/// </summary>
	void ChangeGuide(ButtonIndex buttonIndex)
	{
		GrowGuideData guideData = new GrowGuideData();
		
		if(GameFramework.Instance._GrowGuideTable.GetData(buttonIndex.index, out guideData))
		{
			int curLayoutIndex = guideData.LayoutType - 1;
						
			if(!m_iBeforeLayoutIndex.Equals(curLayoutIndex))
				ChangeActiveLayout(curLayoutIndex);
			
			LabelsSetting(m_LayoutList[curLayoutIndex].GetComponentsInChildren<UILabel>(true), guideData.DescriptionID);
			SpritesSetting(m_LayoutList[curLayoutIndex].GetComponentsInChildren<UISprite>(true), guideData.ImageName);
		}
	}
	#endregion
	
	#region Active Change-function
	/// <summary>
	/// Changes the active layout.
	/// </summary>
	/// <param name="curLayoutIndex">Current layout index.</param>
	void ChangeActiveLayout(int curLayoutIndex)
	{
		if(!IsNullLayout(curLayoutIndex))
			SetLayout(curLayoutIndex);
	}
	
	bool IsNullLayout(int curLayoutIndex)
	{
		if(m_LayoutList[curLayoutIndex] == null)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// The first call hides every other layout, because the starting active states are unknown.
	/// Later calls hide only the previous layout.
	/// </summary>
	void SetLayout(int curLayoutIndex)
	{
		m_LayoutList[curLayoutIndex].SetActive(true);
		
		if(m_iBeforeLayoutIndex > -1)
			m_LayoutList[m_iBeforeLayoutIndex].SetActive(false);
		else
		{
			for(int i = 0; i < m_LayoutList.Count; ++i)
			{
				if(i != curLayoutIndex)
					m_LayoutList[i].SetActive(false);
			}
		}
		
		m_iBeforeLayoutIndex = curLayoutIndex;
	}
	#endregion
	
	#region Data Setting-function
	/// <summary>
	/// Labels the setting.
	/// </summary>
	/// <param name="arr_label">Arr_label.</param>
	/// <param name="arr_descritionIndex">Arr_descrition index.</param>
	void LabelsSetting(UILabel[] arr_label, int[] arr_descritionIndex)
	{
		// Fills the first labels in hierarchy order. For IDs {101, 102, 0} the count is 2, so the
		// first two labels get descriptions 101 and 102 and the rest keep their text.
		int usefulCount = GetUsefulDataCount(arr_descritionIndex);
		
		if(usefulCount > arr_label.Length) usefulCount = arr_label.Length;
		
		for(int i = 0; i < usefulCount; ++i)
		{
			string strData = DescriptionTable.GetDescriptionString((uint)arr_descritionIndex[i]);
			GameUtil.SetLabelText(arr_label[i], strData);
		}
	}
	#endregion

	/// <summary>
	/// Spritess the setting.
	/// </summary>
	/// <param name="arr_sprite">Arr_sprite.</param>
	/// <param name="arr_spriteName">Arr_sprite name.</param>
	void SpritesSetting(UISprite[] arr_sprite, string[] arr_spriteName)
	{
		int usefulCount = GetUsefulDataCount(arr_spriteName);
		
		if(usefulCount > arr_sprite.Length) usefulCount = arr_sprite.Length;
		
		for(int i = 0; i < usefulCount; ++i)
		{
				// A name the atlas cannot resolve gives null, and that sprite is then left
				// unchanged.
				UISpriteData spriteData = GetSpriteData(arr_sprite[i].atlas, arr_spriteName[i]);
			
			if(spriteData != null)
			{
				// Scales the atlas size by BasedOnWidthRatio and rounds it. A 200x100 sprite with
				// a ratio of 0.5 becomes 100x50.
				int width = Mathf.RoundToInt(spriteData.width * BasedOnWidthRatio);
				int height = Mathf.RoundToInt(spriteData.height * BasedOnWidthRatio);
				
				arr_sprite[i].spriteName = spriteData.name;	
				arr_sprite[i].SetDimensions(width, height);
			}
		}
	}
	
	#region SpriteSetting Sub-function
	/// <summary>
	/// Gets the data of the sprite.
	/// </summary>
	/// <returns>The sprite data.</returns>
	/// <param name="atlas">Atlas.</param>
	/// <param name="spriteName">Sprite name.</param>
	UISpriteData GetSpriteData(UIAtlas atlas, string spriteName)
	{
		try
		{
			return atlas.GetSprite(spriteName);
		}
		catch(Exception e)
		{
			Debug.LogError(e);
			return null;
		}
	}
	#endregion
	
	#region Util Sub-function
	/// <summary>
	/// Gets the useful data count.
	/// </summary>
	/// <returns>The useful data count.</returns>
	/// <param name="arrObj">Arr object.</param>
	int GetUsefulDataCount(object arrObj)
	{
		int numData = 0;
		
		// object to ArrayList
		ArrayList arrData = ArrayList.Adapter((IList)arrObj);
		
		for(int i = 0; i < arrData.Count; ++i)
		{
			// Compares text, so both the number 0 and the string "0" count as empty slots.
			if(!"0".Equals(arrData[i].ToString()))
				numData++;
		}
					
		return numData;
	}
	#endregion
	
	#region Force Function
	/// <summary>
	/// A tab without an entry in tabList is ignored. Tabs whose object lacks either a UIToggle or a
	/// ToggleButtonActivate are left untouched.
	/// </summary>
	public void ChangeTab(TabType tabType)
	{
		if(!tabList.ContainsKey(tabType))
			return;
		
		foreach( KeyValuePair<TabType, GameObject> kv in tabList )
		{
			if(kv.Value == null)
				continue;
			
			UIToggle toggle = kv.Value.GetComponent<UIToggle>();
			ToggleButtonActivate tba = kv.Value.GetComponent<ToggleButtonActivate>();
			
			if(toggle != null && tba != null)
			{				
				if(kv.Key == tabType)
				{
					toggle.value = true;
					// Sends OnClick to the tab object after setting the values, so its click
					// handlers run as if the user had pressed it. m_bIsStartSetting is set to true
					// on the chosen tab before its second OnClick.
					toggle.SendMessage("OnClick");
					
					tba.m_bIsStartSetting = true;
					tba.SendMessage("OnClick");
				}
				else
				{ 
					toggle.value = false;
					tba.m_bIsStartSetting = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Switches to the tab that owns the button first. In each active sub-group it then turns on
	/// only the toggle whose ButtonIndex equals the enum value. btnType must map to a tab that
	/// tabList holds, because the lookup below uses the indexer.
	/// </summary>
	public void ChangeGuide(ButtonType btnType)
	{
		TabType tabType = GetTabType(btnType);
		ChangeTab(tabType);
		
		ToggleButtonActivate toggleButtonActivate = tabList[tabType].GetComponent<ToggleButtonActivate>();
		
		foreach(ToggleButtonActivateItem tbai in toggleButtonActivate.m_ToggleList)
		{
			if(!tbai.IsActivate)
				continue;
			
			UIToggle[] toggleList = tbai.TargetObject.GetComponentsInChildren<UIToggle>(true);
			
			for(int i = 0; i < toggleList.Length; ++i)
			{
				ButtonIndex bi = toggleList[i].GetComponent<ButtonIndex>();
				
				if(bi == null)
					continue;
				
				if(bi.index == (int)btnType)
				{
					toggleList[i].value = true;
				}
				else
				{
					toggleList[i].value = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Groups the buttons by value: 1 to 3 go to TabHeroGrow, 4 to 10 to TabUnitGrow and 11 to 17
	/// to TabGoldGain. None and Max fall through to TabType.None.
	/// </summary>
	public TabType GetTabType(ButtonType btnType)
	{
		TabType retTabType = TabType.None;
		
		switch(btnType)
		{	
		case ButtonType.EquipBtn:
		case ButtonType.WeaponSkillBtn:
		case ButtonType.EquipmentTraitBtn:		
			retTabType = TabType.TabHeroGrow;
			break;
		case ButtonType.WhoBtn:
		case ButtonType.EvolutionBtn:	 
		case ButtonType.SkillUpgradeBtn:		
		case ButtonType.UpgradeBtn:				
		case ButtonType.GrowBtn:					
		case ButtonType.RevivalBtn:				
		case ButtonType.TranscendenceBtn:
			retTabType = TabType.TabUnitGrow;
			break;
		case ButtonType.DaggerBtn:				
		case ButtonType.EtherBtn:				
		case ButtonType.GoldBtn:				
		case ButtonType.RubyBtn:				
		case ButtonType.TreasuerBtnBoxBtn:		
		case ButtonType.RankingRewardBtn:		
		case ButtonType.AdventureRewardBtn:		
			retTabType = TabType.TabGoldGain;
			break;
		}
		
		return retTabType;
	}
	#endregion
	
	public void OnClose()
	{
		Close();
	}
	
	public void Close()
	{
		// Destroys the whole panel object, including its layouts and tabs.
		Destroy(gameObject);
	}
	
    /// <summary>
    /// 문자열 설정
    /// </summary>
	 void SetLabels()
    {		
		string groupPath = string.Empty;
		
		SetString("BackGround/Label_Title", eUIString.UISTRING_GROWGUIDE_TITLE);
		
		groupPath = "Group_MainTabs/";
		SetString(groupPath + "Tab_HeroGrow", eUIString.UISTRING_GROWGUIDE_MAINTABS_HEROGROW);
		SetString(groupPath + "Tab_UnitGrow", eUIString.UISTRING_GROWGUIDE_MAINTABS_UNITGROW) ;
		SetString(groupPath + "Tab_GoldGain", eUIString.UISTRING_GROWGUIDE_MAINTABS_GOLDGAIN);
	
		groupPath = "Group_SubTabs/Group_HeroGrow/";
		SetString(groupPath + "Button_Equip", eUIString.UISTRING_GROWGUIDE_SUBTABS_HERO_EQUIP);
		SetString(groupPath + "Button_WeaponSkill", eUIString.UISTRING_GROWGUIDE_SUBTABS_HERO_WEAPON_SKILL);
		SetString(groupPath + "Button_EquipmentTrait", eUIString.UISTRING_GROWGUIDE_SUBTABS_HERO_EQUIPMENT_TRAIT);
		
		groupPath = "Group_SubTabs/Group_UnitGrow/";	
		SetString(groupPath + "Button_Who", eUIString.UISTRING_GROWGUIDE_SUBTABS_WHO);
		SetString(groupPath + "Button_Evolution", eUIString.UISTRING_GROWGUIDE_SUBTABS_EVOLUTION);
		SetString(groupPath + "Button_SkillUpgrade", eUIString.UISTRING_GROWGUIDE_SUBTABS_SKILL_UPGRADE);
		SetString(groupPath + "Button_Upgrade", eUIString.UISTRING_GROWGUIDE_SUBTABS_UPGRADE);
		SetString(groupPath + "Button_Grow", eUIString.UISTRING_GROWGUIDE_SUBTABS_GROW);
		SetString(groupPath + "Button_Revival", eUIString.UISTRING_GROWGUIDE_SUBTABS_REVIVAL);
		SetString(groupPath + "Button_Transcendence", eUIString.UISTRING_GROWGUIDE_SUBTABS_TRANSCENDENCE);

		groupPath = "Group_SubTabs/Group_GoldGain/";
		SetString(groupPath + "Button_Dagger", eUIString.UISTRING_MAILITEM_3);
		SetString(groupPath + "Button_Axe", eUIString.UISTRING_MAILITEM_12);
		SetString(groupPath + "Button_Ether", eUIString.UISTRING_MAILITEM_11);
		SetString(groupPath + "Button_Gold", eUIString.UISTRING_MAILITEM_2);
		SetString(groupPath + "Button_Ruby", eUIString.UISTRING_MAILITEM_1);
		SetString(groupPath + "Button_TreasuerBox", eUIString.UISTRING_MAILITEM_20);
		SetString(groupPath + "Button_Getting_1", eUIString.UISTRING_GROWGUIDE_SUBTABS_GETTING_1);
		SetString(groupPath + "Button_Getting_2", eUIString.UISTRING_GROWGUIDE_SUBTABS_GETTING_2);
    }
	
	private void SetString(string path, eUIString type)
	{
		Transform t = transform.FindChild(path);
		
		// Every label under the path gets the same string, including those on inactive children; a
		// missing path makes t null.
		UILabel[] labels = t.GetComponentsInChildren<UILabel>(true);
		
		for(int i = 0; i < labels.Length; i++)
		{
			GameUtil.SetLabelText(labels[i], StringManager.GetUIString(type));
		}
	}
}
