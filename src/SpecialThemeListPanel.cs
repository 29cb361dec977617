/*
 * Lists special-dungeon themes. ShowPanel first checks that a special dungeon is open or that the
 * dungeon-map tutorial is running. It then builds one button per open special category from the
 * stage table, named by category number and labelled with the days remaining. During the
 * special-dungeon tutorial it may add a single button when none was built, and it spawns a guide
 * that runs the tutorial steps. A theme click closes the panel and sends the category number by
 * SendMessage to the handler given to ShowPanel, if any. The arrow buttons and the scroll wheel
 * only scroll when more than three buttons exist.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SpecialThemeListPanel : MonoBehaviour {
		
	public GameObject buttonPrefab;

	GameObject	eventHandler;
	
	Transform 	m_DungeonListObject;
	UIScrollView m_DungeonListScrollView;
	UIGrid		m_DungeonListGrid;	
	GameObject	m_ArrowGroup;
	
	UILabel 	m_TitleLabel;

	bool isTutorial;
	List<TutorialProgress> tutorialList;
	public List<GameObject> tutorialPointButton;
	
	/// <summary>
	/// Caches the list widgets and hides the panel until ShowPanel is called.
	/// </summary>
	void Awake()
	{
		m_DungeonListObject = transform.Find("List_Special");
		m_DungeonListScrollView = m_DungeonListObject.GetComponent<UIScrollView>();
		m_DungeonListGrid = m_DungeonListObject.Find("Grid_Button").GetComponent<UIGrid>();
		
		m_TitleLabel = transform.Find ("Group_HighDepth/Label_Title").GetComponent<UILabel>();
		
		this.gameObject.SetActive(false);
	}
	
	public void ShowPanel(GameObject eventHandler=null)
	{
		// 현재 열려있는 던전이 없으면 경고창 띄우고 리턴
		if(!GameFramework.Instance.GetSpecialDungeonState() && !DungeonMapPanel.instance.tutorialStart) {
			// Destroy only takes effect at the end of the frame, so the return is what stops the
			// list from being built into this object.
			Destroy (this.gameObject);
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SPECIALDUNGEON_NOT_OPEN);
			return;
		}
		
		this.eventHandler = eventHandler;
		
		this.gameObject.SetActive(true);
		GameFramework.Instance.Panel_add(this.gameObject);
		
		GameUtil.SetLabelText(m_TitleLabel, StringManager.GetUIString(eUIString.UISTRING_SPECAIL_DUNGEON_TITLE));
		
		while( m_DungeonListGrid.transform.childCount > 0 ) GameObject.DestroyImmediate(m_DungeonListGrid.transform.GetChild(0).gameObject);
		
		List<int> makeList = new List<int> ();
		
		// @ stagetable에서 스페셜 던전 정보 파싱
		foreach( KeyValuePair<uint, StageData> kvp in GameFramework.Instance._StageTable.GetDataMap () )
		{
			StageData data = kvp.Value;
			
			// makeList holds the categories that already have a button, so when several stages
			// share a category only the first one met in the table gets a button.
			if(GameUtil.IsSpcialDungeonType(data.dungeonType) && GameFramework.Instance.GetSpecialDungeonCategoryState(data.Category) && !makeList.Contains(data.Category))
			{
				GameObject buttonObject = (GameObject)Instantiate(buttonPrefab);
				Transform tr1 = buttonObject.transform;
				tr1.parent = m_DungeonListGrid.transform;
				tr1.name= data.Category.ToString();
				tr1.localScale = Vector3.one;
				tr1.GetComponent<UIButtonMessage>().target = this.gameObject;
				
				tr1.Find("Label").GetComponent<UILabel>().text = data.CategoryName;
				
				Transform buttonInfo = tr1.FindChild("Group_Info");
				buttonInfo.Find ("Sprite_Icon").GetComponent<UISprite>().spriteName = data.iconName;
				
				UILabel captionLabel =  GameUtil.FindChildRecursiveType<UILabel>(tr1, "Group_Description/Label");			
				GameUtil.SetLabelText(captionLabel, data.m_strSpecialThemeCaption);
				
				int gold = 0;
				RewardData rewardData;
				if( GameFramework.Instance._RewardTable.GetData(data.StageNo, out rewardData) == true ) {					
					gold = rewardData.special;					
				}
				
				int endDay = RecvGlobalValue.g_RecvSpcealDungeon.GetEndDay((int)kvp.Value.StageNo);
				
				string textLabel = string.Empty;
				
				// Days remaining: 3 shows 3 followed by the days suffix, 0 is shown as 1 day, and
				// a negative value shows the unlimited text.
				if(endDay > 0) {
					textLabel = endDay.ToString()+StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS);
				} else if(endDay == 0){
					textLabel = "1"+StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS);
				} else {
					textLabel = StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_UNLIMIT);
				}
				
				string formatStr = StringManager.GetUIString(eUIString.UISTRING_CLOSE_TIMER);
				string msgStr = string.Format(formatStr, textLabel);

				
				tr1.Find("Group_Info/Group_Price/Label_Desciption").GetComponent<UILabel>().text = msgStr;
				
				makeList.Add (data.Category);			
			}
		}
		
		m_DungeonListGrid.Reposition();	
		
		// One or two buttons shift the grid right by cellWidth divided by the count; with
		// cellWidth 200 it moves 200 for one button and 100 for two.
		if(makeList.Count >= 1 && makeList.Count <= 2)
		{
			m_DungeonListGrid.transform.localPosition += Vector3.right * m_DungeonListGrid.cellWidth / makeList.Count ;
		}
		
		
		isTutorial = !LocalDataUtil.TutorialStart (TutorialType.SpecialDungeon);

		// When no button was built during the tutorial, one is made from the first special stage
		// in the table, whatever its category state, and labelled 1 day.
		if(isTutorial && m_DungeonListGrid.transform.childCount <= 0)
		{
			foreach( KeyValuePair<uint, StageData> kvp in GameFramework.Instance._StageTable.GetDataMap () )
			{
				StageData data = kvp.Value;
				
				if(GameUtil.IsSpcialDungeonType(data.dungeonType))
				{
					GameObject buttonObject = (GameObject)Instantiate(buttonPrefab);
					Transform tr1 = buttonObject.transform;
					tr1.parent = m_DungeonListGrid.transform;
					tr1.name= data.Category.ToString();
					tr1.localScale = Vector3.one;
					tr1.GetComponent<UIButtonMessage>().target = this.gameObject;
					
					tr1.Find("Label").GetComponent<UILabel>().text = data.CategoryName;
					
					Transform buttonInfo = tr1.FindChild("Group_Info");
					buttonInfo.Find ("Sprite_Icon").GetComponent<UISprite>().spriteName = data.iconName;
					
					int gold = 0;
					RewardData rewardData;
					if( GameFramework.Instance._RewardTable.GetData(data.StageNo, out rewardData) == true ) {					
						gold = rewardData.special;					
					}
					
					string timeStr;
					timeStr = "1"+StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS);

					string formatStr1 = StringManager.GetUIString(eUIString.UISTRING_CLOSE_TIMER);
					string msgStr1 = string.Format(formatStr1, timeStr);
					
					tr1.Find("Group_Info/Group_Price/Label_Desciption").GetComponent<UILabel>().text = msgStr1; 
					makeList.Add (data.Category);
				
					break;
				}
			}
			
			
			m_DungeonListGrid.Reposition();	
			
			// makeList was empty before this path, so only this shift applies, with a count of 1,
			// moving the grid by the full cellWidth.
			if(makeList.Count >= 1 && makeList.Count <= 2) {
				m_DungeonListGrid.transform.localPosition += 
					Vector3.right * m_DungeonListGrid.cellWidth / makeList.Count ;
			}
		}
		
		// More than three buttons turns on the scroll wheel. Otherwise its factor is 0, matching
		// the limit in the arrow handlers.
		bool isScroll = m_DungeonListGrid.transform.childCount > 3;
		
		m_DungeonListScrollView.scrollWheelFactor = isScroll ? 1.0f : 0.0f;
		
		
		if(isTutorial)
		{
			tutorialList = new List<TutorialProgress> ();
			// The guide is a copy of DungeonMapPanel.instance.m_guide. It is placed under the
			// object named AnchorBottomRight, which must exist, and stored as
			// DungeonMapPanel.instance.tutorial_guide for SetTutorial to use.
			GameObject gofScript = (GameObject)Instantiate (DungeonMapPanel.instance.m_guide);
			gofScript.transform.parent = GameObject.Find ("AnchorBottomRight").transform;
			gofScript.transform.localPosition = Vector3.zero;
			gofScript.transform.localScale = Vector3.one;
			DungeonMapPanel.instance.tutorial_guide = gofScript.GetComponent<GameResultGuide>();
			SetTutorial();
		}
	}
	
	void SetTutorial()
	{
		// Each entry in tutorialPointButton becomes one step, indexed by its list position, and
		// the steps are handed to the guide starting at step 0.
		for(int i = 0; i < tutorialPointButton.Count; i++)
		{
			TutorialProgress tutorial = new TutorialProgress ();
			tutorial.TutorialIndex = i;
			tutorial.button_Background = tutorialPointButton [i];
			tutorial.startDefineIndex = 805;
			tutorialList.Add (tutorial);
		}
		DungeonMapPanel.instance.tutorial_guide.SetTutorialProgress (tutorialList, 0, TutorialType.SpecialDungeon, null);
	}
	
	void TutorialEndFunc()
	{
		// Rebuilds the list with the handler saved by the earlier ShowPanel call.
		isTutorial = false;
		ShowPanel (eventHandler);
	}
	
	
	void OnClickClose()
	{

		GameFramework.Instance.Panel_close(string.Empty);
	}
	
	void OnClickHelp()
	{
		string btnText1 = StringManager.GetUIString (eUIString.UISTRING_BUTTON4);
		string btnText2 = StringManager.GetUIString (eUIString.UISTRING_TO_STRONG);
		DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg (
			StringManager.GetGameMessageFeed (eGameMessage.MESSAGE_SPECIAL_DUNGEON_HELP), btnText1, btnText2, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
	}
	
	void OnClickTheme(GameObject buttonObject)
	{
		OnClickClose();

		if(eventHandler != null)
		{
			// ShowPanel names each button after its category number, so the name parses back to
			// that number. The panel closes before the handler is notified.
			int themeNumber = Convert.ToInt32(buttonObject.name);
			RecvGlobalValue.g_selectDungeonTheme = themeNumber;
			eventHandler.SendMessage ("OnClickSpecialTheme", themeNumber);
		}
	}
	
	void OnClickLeftArrow()
	{
		if(m_DungeonListGrid.transform.childCount > 3)
		{
			m_DungeonListScrollView.Scroll(-1.0f);
		}
	}
	
	void OnClickRightArrow()
	{
		if(m_DungeonListGrid.transform.childCount > 3)
		{
			m_DungeonListScrollView.Scroll(1.0f);
		}
	}

	void OnDestroy()
	{

	}
}
