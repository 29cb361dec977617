using UnityEngine;
using System.Collections.Generic;

public class GameResultInfoWave : MonoBehaviour
{
	public GameObject m_objRewardItem;
	public GameObject m_objRewardNpc;

	private UILabel m_labelTitle;

	/// <summary>
	/// Set in Awake from the child Group_Info; if that child is missing, this and the three record
	/// labels below stay null.
	/// </summary>
	private Transform	m_Group_Info;
	private UILabel		m_labelRecord_Time;
	private UILabel 	m_labelRecord_ReviveCount;
	private UILabel 	m_labelRecord_Area;

	private Transform	m_Group_Reward;
	private UILabel		m_labelRewardTitle;
	private UIGrid		m_gridRewardList;
	private UILabel		m_labelRewardGoldText;
	private UILabel		m_labelRewardGoldCount;
	private UILabel		m_labelRewardGoldEvent;
	private UISprite	m_SpriteItem;

	private UILabel		m_labelItem;


	private float rewardItem_size =0.55f;
	/// <summary>
	/// Test objects that Update turns on and off together on each A key release; every element must
	/// be non-null or SetActive throws.
	/// </summary>
	public GameObject[] UICameraTest; // 테스트용
	/// <summary>
	/// Starts false, so the first A press turns the test views on.
	/// </summary>
	private  bool ViewToggle;

	/// <summary>
	/// Caches child widgets by their hierarchy paths, then fills in the default text;
	/// SetLabelString writes to every cached label, so it must run after all the lookups.
	/// </summary>
	private void Awake()
	{	
		m_labelTitle = transform.Find("Label_Title").GetComponent<UILabel>();
		
		m_Group_Info = transform.Find("Group_Info");
		if( m_Group_Info != null )
		{
			m_labelRecord_Time = m_Group_Info.Find("Label_recordTime").GetComponent<UILabel>();
			m_labelRecord_ReviveCount = m_Group_Info.Find("Label_recordRevive").GetComponent<UILabel>();
			m_labelRecord_Area = m_Group_Info.Find("Label_recordArea").GetComponent<UILabel>(); 
		}

		m_Group_Reward = transform.Find("Group_Reward");
		if( m_Group_Reward != null )
		{
			m_labelRewardTitle		= m_Group_Reward.Find("Label_title").GetComponent<UILabel>();
			m_gridRewardList		= m_Group_Reward.Find("List_Reward/Grid").GetComponent<UIGrid>();
			m_labelRewardGoldText	= m_Group_Reward.Find("Label_RewardGold").GetComponent<UILabel>();
			m_labelRewardGoldCount	= m_Group_Reward.Find("Label_RewardGold_Count").GetComponent<UILabel>();
			m_labelRewardGoldEvent	= m_Group_Reward.Find("Label_RewardGold_Event").GetComponent<UILabel>();
			m_SpriteItem 			= m_Group_Reward.Find("Item_Sprite").GetComponent<UISprite>();
			m_labelItem 			= m_Group_Reward.Find("Item_Label").GetComponent<UILabel>();
		}
		
		SetLabelString();
	}
	
	/// <summary>
	/// Clears every value label and sets the fixed captions from the string tables. The captions
	/// are found by recursive name search, and the record captions are searched only under
	/// Group_Info.
	/// </summary>
	void SetLabelString()
	{
		m_labelTitle.text		  = string.Empty;
		m_labelRewardTitle.text	  = string.Empty;

		// The gold caption is the only reward text set here; the count and event labels stay empty
		// until SetResultPanel fills them.
		m_labelRewardGoldText.text = StringManager.GetUIString( eUIString.UISTRING_STAGE_GETGOLD );
		m_labelRewardGoldCount.text = string.Empty;
		m_labelRewardGoldEvent.text = string.Empty;

		m_labelRecord_Time.text		= string.Empty;
		m_labelRecord_ReviveCount.text  = string.Empty;
		m_labelRecord_Area.text		= string.Empty;

		UILabel l_Record_Title = GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Label_Record");
		GameUtil.SetLabelText( l_Record_Title, StringManager.GetUIString(eUIString.UISTRING_WAVE_RECORDINFO_TITLE) ); 

		UILabel l_Reward = GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Label_Reward");
		GameUtil.SetLabelText( l_Reward, StringManager.GetUIString(eUIString.UISTRING_GET_REWARD) );

		UILabel l_Time = GameUtil.FindChildRecursiveType<UILabel>( this.m_Group_Info, "Label_recordTimeTitle");
		GameUtil.SetLabelText( l_Time, StringManager.GetUIString( eUIString.UISTRING_WAVE_RESULT_TIME_CAPTION ) );

		UILabel l_Area = GameUtil.FindChildRecursiveType<UILabel>( this.m_Group_Info, "Label_recordAreaTitle");
		GameUtil.SetLabelText( l_Area, StringManager.GetUIString( eUIString.UISTRING_WAVE_RESULT_AREA_CAPTION ) ); 


		UILabel l_Revive = GameUtil.FindChildRecursiveType<UILabel>( this.m_Group_Info, "Label_recordReviveTitle");
		GameUtil.SetLabelText( l_Revive, StringManager.GetUIString(eUIString.UISTRING_WAVE_RESULT_REVIVE_CAPTION) ); 


		UILabel l_TimeInfo = GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Label_recordTimeInfo");
		GameUtil.SetLabelText( l_TimeInfo, StringManager.GetUIString( eUIString.UISTRING_WAVE_RESULT_TIME_INFO ) ); 

		UILabel l_ButtonOk = GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Button_OK/Label");
		GameUtil.SetLabelText( l_ButtonOk, StringManager.GetUIString(eUIString.UISTRING_BUTTON4) ); 
	}
	
	/// <summary>
	/// Start runs after Awake; the camera paused here is resumed in CloseCallBack, so the two calls
	/// bracket the panel's life.
	/// </summary>
	void Start()
	{
		RecvGlobalValue.PauseCameraMove(); // 카메라 이동 정지
		RecvGlobalValue.g_bMainSceneShowLevelReward = true;// 웨이브전장 결과 UI가 보이고 있었다.
	}
	

	/// <summary>
	/// Registers the panel, then fills the title, reward title, area, revive count, lap time, gold
	/// and first reward entry. listRewardMode must be non-null with at least one element, because
	/// index 0 is read without a check. m_kNowWaveData must be non-null when m_bClear is true.
	/// </summary>
	public void SetResultPanel( WaveModeState waveModeState,  int iGetGold
		, List<RewardInfoMode> listRewardMode, bool isClose = false )
	{
		GameFramework.Instance.Panel_add( gameObject );

		// 타이틀 설정
		string title = string.Empty;
		string rewardTitle = string.Empty;
		
		if ( waveModeState.m_bClear )
		{
			string temp = StringManager.GetUIString( eUIString.UISTRING_RESULTSUCCESS );
			title = string.Format( temp, waveModeState.m_kNowWaveData.strSceneName);
		}
		else
		{
			// When the wave is not cleared but a previous wave exists, the success text is shown
			// with the previous wave's name. The fail text appears only when there is no previous
			// wave.
			if ( waveModeState.m_kPrevWaveData == null )
			{
				string temp = StringManager.GetUIString( eUIString.UISTRING_RESULTFAIL );
				title = string.Format( temp, StringManager.GetUIString( eUIString.UISTRING_TITLE_NAME15 ) );
			}
			else
			{
				string temp = StringManager.GetUIString( eUIString.UISTRING_RESULTSUCCESS );
				title = string.Format( temp, waveModeState.m_kPrevWaveData.strSceneName );
			}
		}
		
		m_labelTitle.text = title;
		
		// 보상 설정
		string temp_1 = StringManager.GetUIString( eUIString.UISTRING_WAVE_RESULT_REWARD_TITLE );
		// 보상 title은 클리어 전일때는 이전 module의 이름을 넣어준다 (첫전장은 클리어 못했을시 무조건 시작했을때 정보만 보여준다)
		if ( waveModeState.m_bClear == false )
		{
			if ( waveModeState.m_kPrevWaveData != null )
			{
				rewardTitle = waveModeState.m_kPrevWaveData.strSceneName;
				m_labelRewardTitle.text = string.Format( temp_1, rewardTitle );
			}
			else
			{
				// The needs-clear string is not shown as the reward title, which is left blank,
				// but it still reaches the area record below.
				rewardTitle = StringManager.GetUIString( eUIString.UISTRING_FRIEND_NEEDCLEAR );
				m_labelRewardTitle.text = string.Empty;
			}
		}
		else
		{
			rewardTitle = waveModeState.m_kNowWaveData.strSceneName;
			m_labelRewardTitle.text = string.Format( temp_1, rewardTitle );
		}
		

		// Shows the same text chosen for the reward title: a wave name, or the needs-clear string.
		m_labelRecord_Area.text = rewardTitle;
		
		int a_Revive =  GameManager.instance.m_iUsedWaveReviveCount;
		string temp_a_Revive  = StringManager.GetUIString( eUIString.UISTRING_COUNT_FORMAT_1);
		string s_a_Revive =  string.Format( temp_a_Revive, a_Revive.ToString() );
		m_labelRecord_ReviveCount.text = s_a_Revive;
		
		// 걸린 시간 타이틀
		if ( GameManager.instance.fClearLapTime > 0.0f ) // 앞의 조건으로 클리어 체크를 하지만 그래도 다시한번...
		{
			// 타이머 UI가 없어지기 전에 결과 창을 연것이라면
			if ( isClose == false )
			{
				// The int cast applies to fClearLapTime before the division. For example, 125.7
				// becomes 125, which gives 125/60 = 2 minutes and 125%60 = 5 seconds, shown as "2"
				// + minutes text + " 5" + seconds text.
				int relayBeatMin = (int)GameManager.instance.fClearLapTime / 60;
				int relayBeatSec = (int)GameManager.instance.fClearLapTime % 60;
				
				m_labelRecord_Time.text = relayBeatMin.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES ) + " " + relayBeatSec.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
			}
			else
			{
				// When isClose is true, this fixed message replaces the time whatever the lap time
				// is.
				m_labelRecord_Time.text = StringManager.GetGameMessage( eGameMessage.MESSAGE_GAME_RESULT_CLEARTIME );
			}
		}
		else
		{
			// 타이머 UI가 없어지기 전에 결과 창을 연것이라면
			if( isClose == false )
			{
				// With no lap time and the timer still up, the time label stays blank.
				m_labelRecord_Time.text = string.Empty;
			}
			else
			{
				m_labelRecord_Time.text = StringManager.GetGameMessage( eGameMessage.MESSAGE_GAME_RESULT_CLEARTIME );
			}
		}
		
		// "N0" adds group separators and drops decimals, so 12345 shows as 12,345 where the
		// culture uses commas.
		m_labelRewardGoldCount.text = iGetGold.ToString("N0");
		
		// The event label is only written when event gold is positive; otherwise it keeps the
		// empty text from SetLabelString.
		if ( RecvGlobalValue.g_EventGold > 0.0f )
		{
			string temp_4 = StringManager.GetUIString( eUIString.UISTRING_EVENT_GOLD );
			string temp_5 = string.Format(temp_4,RecvGlobalValue.g_EventGold.ToString());
			
			m_labelRewardGoldEvent.text = GameUtil.GetLineFeed( temp_5 );
		}

		// Item 주는 부분
		if ( listRewardMode[0] != null ) // gold 가 있을때
		{
			// Only the first entry is shown, as gold with the sprite Gold_1, and later entries are
			// not read here. If the first entry is null, the sprite and label keep whatever they
			// held before.
			m_SpriteItem.spriteName = "Gold_1";
			m_labelItem.text = StringManager.GetUIString( eUIString.UISTRING_MAILITEM_2 )+ " " + listRewardMode[0].value.ToString("N0");
		}
		
		// Re-lays out the grid's children after the content changes.
		m_gridRewardList.Reposition();
	}

	void OnButtonOk()
	{
		GameFramework.Instance.Panel_close( string.Empty, PanelType.None );
	}
	
	
	/// <summary>
	/// Guards CloseCallBack so the scene change, panel open and camera resume happen only once,
	/// even if the callback fires again.
	/// </summary>
	bool m_bIsSceneMove = false;
	
	/// <summary>
	/// Returns to the main scene, opens the Wave panel there and resumes the camera paused in
	/// Start.
	/// </summary>
	void CloseCallBack()
	{
		if( m_bIsSceneMove )
			return;
		
		m_bIsSceneMove = true;
		
		// 메인화면 전환후
		GameFramework.Instance.GotoScene( SceneMain.sceneName, false, false );		
		SceneMain.OpenPanel( PanelType.Wave );
		
		RecvGlobalValue.ResumeCameraMove();	// 카메라 이동 재개
	}

	/// <summary>
	/// Key-up fires once per press, so each release of A flips the test view state exactly once.
	/// The flip also updates the global flag and the PickMarkCamera object.
	/// </summary>
	void Update()
	{
		// 테스트 코드
		if( Input.GetKeyUp( KeyCode.A ) )
		{
			ViewToggle = !ViewToggle;
			RecvGlobalValue.g_ViewTestCode = ViewToggle;
			for(int n = 0; n < UICameraTest.Length; n++)
				UICameraTest[n].SetActive  ( ViewToggle ) ;
			PickMarkCamera.instance.gameObject.SetActive  ( ViewToggle ) ;
		}
	}

}
