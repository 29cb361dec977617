/*
 * Fills the wave-mode result panel with the player's record and rewards. Awake looks up the reward
 * grids and the Ready button and writes the fixed captions. Callers then use SetResultUI to show
 * the last cleared wave, the revive count and the clear time, and SetRewardItemUI to add a gold
 * entry and lay out the grids again. A gold entry is copied from the rewardItem prefab, parented
 * under the reward grid and scaled before SetGoldInfo fills it in. OnButtonOk closes the "Wave"
 * panel, and CloseCallBack moves to the main scene only once, guarded by m_bIsSceneMove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameResultReportWave : MonoBehaviour
{
	// 300sec for Global Ranking
	private const double GlobalRankingLoadDelaySec = 300.0;
	// 600sec for Friend Ranking
	private const double FriendRankingLoadDelaySec = 600.0;
	
	public static DateTime WaveGlobalRankingLastResetTime = new DateTime();
	public static DateTime WaveFriendRankingLastResetTime = new DateTime();
	
	private const float NpcCardScale = 0.6f;
	private const int EnableGetRewardMaxCount = 6;
	
	private UIGrid m_gridRewardItem = null;
	private UIGrid m_gridRewardEffect = null;
	
	// UIObject
	private Transform m_transButtonReady = null;
	
	private int m_iGetGold = 0;
	/// <summary>
	/// Uniform scale given to every reward entry when InitRewardItem parents it under the grid.
	/// </summary>
	private float rewardItem_size = 0.47f;
	
	// Reward
	public GameObject rewardItem = null;
	public GameObject rewardNPC = null;
	public UIAtlas IngameAtlas = null;
	
	
	// Effect
	public Transform m_transRewardEffect = null;
	public Transform m_transResultTitleEffect = null;
	public float m_fTitleEffectDelay = 0.0f;

	// Move
	private bool m_bIsSceneMove = false;
	private bool m_bIsPlayAgainButtonClick = false;
	
	void Awake() 
	{
		FindChild();
		SetLabels();
	}

	void FindChild()
	{
		m_transButtonReady = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MainButton/Button_Ready");
		
		m_gridRewardItem = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Reward/Grid_Reward");
		
		m_gridRewardEffect = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Reward/Grid_RewardEffect");
	}
		
	void SetLabels()
	{
		UILabel targetLabel = null;
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Label_RewardCaption");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_GETREWARD));
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_MyRecord");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD));
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_LastStageCaption");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_WAVE_RESULT_AREA_CAPTION));
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_ReviveCountCaption");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_WAVE_RESULT_REVIVE_CAPTION));
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_TimeCaption");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_WAVE_RESULT_TIME_CAPTION));
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_Tip");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_WAVE_RESULT_TIME_INFO));
		
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MainButton/Button_Ready/Label_Ready");
		GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_WAVE_READY));
				
	}

	public void SetResultUI(WaveModeState waveModeState, List<RewardInfoMode> listRewardMode, bool isClose = false)
	{
		// Result Message
		string resultString = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME15);
		string resultMsgString = string.Empty;
		
		if(waveModeState.m_bClear)
		{
			// 성공
			resultMsgString = StringManager.GetUIString(eUIString.UISTRING_RESULTSUCCESS);
		}
		else if(waveModeState.m_kPrevWaveData == null)
		{
			// 시작 Wave에서 실패
			resultMsgString = StringManager.GetUIString(eUIString.UISTRING_RESULTFAIL);
		}
		else
		{
			// 실패지만 마지막 Wave 클리어는 성공으로 표시
			resultMsgString = StringManager.GetUIString(eUIString.UISTRING_RESULTSUCCESS);
		}
				
		// Label
		UILabel targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_LastStage");
		// With no previous wave data, the label shows the "record needed" string; otherwise it
		// shows the scene name of the cleared wave.
		if(waveModeState.m_kPrevWaveData == null)
		{
			GameUtil.SetLabelText(targetLabel, StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD_NEED));
		}
		else
		{
			GameUtil.SetLabelText(targetLabel, waveModeState.m_kClearWaveData.strSceneName);
		}
	
		string formatString = StringManager.GetUIString(eUIString.UISTRING_COUNT_FORMAT_1);
		// The revive count is passed as a string into the UI format string, so the format decides
		// the surrounding wording.
		string reviveCountString = string.Format(formatString, GameManager.instance.m_iUsedWaveReviveCount.ToString());
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_ReviveCount");
		GameUtil.SetLabelText(targetLabel, reviveCountString);
		
		string timeString;
		// A positive lap time is split into whole minutes and seconds, for example 125.7 becomes
		// 125, then 2 minutes 5 seconds. With isClose set, a fixed clear-time message replaces the
		// time in either branch. With no lap time and isClose not set, the label is left empty.
		if(0 < GameManager.instance.fClearLapTime)
		{
			if(false == isClose)
			{
				int iMinuts = ((int)GameManager.instance.fClearLapTime / 60);
				int iSeconds = ((int)GameManager.instance.fClearLapTime % 60);
				timeString = iMinuts + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " " + 
							iSeconds + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
			}
			// Close
			else
			{
				timeString = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAME_RESULT_CLEARTIME);
			}
		}
		else
		{
			if(false == isClose)
			{
				timeString = string.Empty;
			}
			// Close
			else
			{
				timeString = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAME_RESULT_CLEARTIME);
			}
		}
		targetLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Record/Label_Time");
		GameUtil.SetLabelText(targetLabel, timeString);
	}
	
	/// <summary>
	/// The gold amount is stored before SetGoldInfo runs, because SetGoldInfo reads m_iGetGold. An
	/// entry is added only for positive gold, but the grids are repositioned either way.
	/// </summary>
	public void SetRewardItemUI(int getGold)
	{
        // Gold Reward
        m_iGetGold = getGold;
        if (m_iGetGold > 0)
        {
            GameObject rewardItemObj = CreateRewardItem(RewardType.Gold);
            InitRewardItem(rewardItemObj);
            SetGoldInfo(rewardItemObj);
        }
        
        SetGrid();
	}
	
	/// <summary>
	/// For NPC rewards the copy gets its UIDragScrollView and BoxCollider enabled. The prefab must
	/// carry both components, because their GetComponent results are used without a null check.
	/// </summary>
	GameObject CreateRewardItem(RewardType type)
	{
		GameObject newItem;
		if(type == RewardType.NPC)
		{
			newItem = GameObject.Instantiate(rewardNPC) as GameObject;
			
			UIDragScrollView dragScr = newItem.GetComponent<UIDragScrollView>();
			dragScr.enabled = true;
			
			BoxCollider boxCol = newItem.GetComponent<BoxCollider>();
			boxCol.enabled = true;
		}
		else
		{
			newItem = GameObject.Instantiate(rewardItem) as GameObject;
		}
		return newItem;
	}
	
	
	/// <summary>
	/// Local position is zeroed because the grid's Reposition in SetGrid places the entry
	/// afterwards.
	/// </summary>
	Transform InitRewardItem(GameObject objItem)
	{
		Transform newItemTransform = objItem.transform;
		newItemTransform.parent = m_gridRewardItem.transform;
		newItemTransform.localPosition = Vector3.zero;
		newItemTransform.localScale = new Vector3(rewardItem_size, rewardItem_size, rewardItem_size);
		
		return newItemTransform;
	}
	
	void SetGoldInfo(GameObject objItem)
	{
        // A non-positive event rate counts as 1. Gold is multiplied by the rate and floored: 101
        // gold at a rate of 1.5 gives 151, and 150 gold at a rate of 0 gives 150.
        float GOLD_RATE = (RecvGlobalValue.g_EventGold <= 0) ? 1 : RecvGlobalValue.g_EventGold;
		
		Transform itemTransform = objItem.transform;
		
		// The name, title, icon and grade children must exist on the item, since each Transform is
		// used directly.
		UILabel lbName = ((Transform)itemTransform.FindChild("UILabel_Name")).GetComponent<UILabel>();
		UILabel lbGroupName = ((Transform)itemTransform.FindChild("UILabel_Title")).GetComponent<UILabel>();
		
		UISprite spriteIcon = ((Transform)itemTransform.FindChild("UISprite")).GetComponent<UISprite>();
		UISprite spriteGrade = ((Transform)itemTransform.FindChild("Sprite_Grade")).GetComponent<UISprite>();
        int iGoldValue = Mathf.FloorToInt(m_iGetGold * GOLD_RATE);

		GameUtil.SetLabelText(lbGroupName, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2));
		// The "N0" format prints the amount with group separators and no decimals.
		GameUtil.SetLabelText(lbName, iGoldValue.ToString("N0"));	
		
		// The icon switches to the in-game atlas gold sprite only when IngameAtlas is assigned;
		// otherwise the prefab's sprite stays.
		if(IngameAtlas != null)
		{
			spriteIcon.atlas = IngameAtlas;
			GameUtil.SetUISprite(spriteIcon, "IconGoldReward");
		}
		// The grade sprite is hidden because gold has no grade.
		if(spriteGrade != null)
		{
			spriteGrade.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each grid is null-checked because FindChild may not have found it.
	/// </summary>
	void SetGrid()
	{
		if(m_gridRewardItem != null)
		{
			m_gridRewardItem.Reposition();
		}
		if(m_gridRewardEffect != null)
		{
			m_gridRewardEffect.Reposition();
		}
	}
	
	public void OnButtonOk()
	{
		// Play Ui Click Sound
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		GameFramework.Instance.Panel_close("Wave", PanelType.None);
	}
	
	void CloseCallBack()
	{
		if(m_bIsSceneMove)
		{
			return;
		}
		
		// The flag is set before the scene change. The main scene is entered first, then the Wave
		// panel is opened in it, and camera movement resumes last.
		m_bIsSceneMove = true;
		GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
		
		SceneMain.OpenPanel(PanelType.Wave);	// Wave Panel Open
		
		RecvGlobalValue.ResumeCameraMove();
	}
}
