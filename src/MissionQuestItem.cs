using UnityEngine;

/// <summary>
/// Tutorial quest entry with three exclusive states: in progress, complete, or not open.
/// </summary>
public class MissionQuestItem : MonoBehaviour
{
	/// <summary>
	/// 퀘스트(튜토리얼미션)의 보상은 Juwel, Gold, Lottery(보상용아이템), Etheria 중에 하나를 버려야하는 구조이고, (코드 변경x)
	/// 
	/// 그 보상에 대한 gui는 다른 것에도 사용하나, 이 모듈에서는 쓰지 않을 것 같아 여기서만 관리하기로 했습니다.
	/// (Etheria 관련 gui는 없어 이 모듈에서는 쓰지 않는 것으로 아는데, DynamicUIManger에 있는 GetRewardSpriteName(int eCashType)을
	/// 참고하여 작업해주셨으면 좋겠습니다.)
	///
	/// Juwel, Gold는 gui를 하드코딩으로 넣었고, Lottery는 보상용아이템이 아이템으로서 Table되어있지 않은 상황이라,
	/// 튜토리얼미션 보상을 위하여 아웃게임던전각성석보상, 이그바의비밀서랍 아이템을 우선적으로 넣었습니다.
	/// </summary>
	private string[] rewardSpriteName	= 
		{
			string.Empty,							/* 미정의 */
			"Shop_Icon92",							/* 보상용아이템 Lottery, Table되어있지 않은 상태라 우선적으로 아웃게임던전각성석보상 넣음 GameUtil.cs에 tableID OUTGAME_STONEUP_ITEM 참고*/
			"Shop_Icon6",							/* 재화 Gold */
			"Shop_Icon18",							/* 보석 Juwel */
		};



	/// <summary>
	/// 현재 미션정보
	/// MissionData의 tableData 와 TypeCount 값을 지역변수로만가지고 있으므로 mission state 변화때 업데이트 요망.
	/// </summary>
	private MissionData m_kCurrMissionData;

	//-------------------------------------------------
	/// 제목, 보상
	
	/// <summary>
	/// 진행하고 있는 미션의 Widget Transform
	/// </summary>
	private	Transform		m_transGroupMissionProc;	

	/// <summary>
	/// 제목
	/// </summary>
	private	UILabel			m_labelMissionTitle;		

	/// <summary>
	///  보상 아이콘
	/// </summary>
	private	UISprite		m_spriteRewardIcon;			
		
	/// <summary>
	/// 보상 gui(보석, 골드 등의 이름)
	/// </summary>
	private	UILabel			m_labelRewardName;			

	/// <summary>
	/// 진행바
	/// </summary>
	private	UISlider		m_sliderMissionProc;		
	
	/// <summary>
	/// 진행 갯수(현재/필요)
	/// </summary>
	private	UILabel			m_labelMissionProc;			
	
	/// <summary>
	/// 보상받기 버튼
	/// </summary>
	private	Transform		m_transGetRewardButton;		

	//-------------------------------------------------

	//-------------------------------------------------
	/// 보상을 모두 받은 미션을 보여주는 그룹
	private	Transform		m_transGroupComplete;	
	
	/// <summary>
	/// 보상을 모두 받은 미션의 제목
	/// </summary>
	private	UILabel			m_labelCompleteMissionTitle;	

	//-------------------------------------------------
	private Transform		m_transGroupNotOpen;

	/// <summary>
	/// Shows the quest order, which is taken from the parent object's name.
	/// </summary>
	private UILabel			m_labelMissionOrder;
		
	//-------------------------------------------------


	/// <summary>
	/// 초기 정보 설정
	/// </summary>
	private void Awake()
	{
		//-------------------------------------------------
		m_transGroupMissionProc			= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_MissionProc");

		// Title, reward and progress widgets all sit under Group_MissionProc.
		m_labelMissionTitle				= GameUtil.FindChildRecursiveType<UILabel>(m_transGroupMissionProc, "Label_Name");
		m_spriteRewardIcon				= GameUtil.FindChildRecursiveType<UISprite>(m_transGroupMissionProc, "Sprite_RewardIcon");
		m_labelRewardName				= GameUtil.FindChildRecursiveType<UILabel>(m_transGroupMissionProc, "Label_RewardValue");
		m_sliderMissionProc				= GameUtil.FindChildRecursiveType<UISlider>(m_transGroupMissionProc, "Slider_Progress");
		m_labelMissionProc				= GameUtil.FindChildRecursiveType<UILabel>(m_transGroupMissionProc, "Slider_Progress/Label_Progress");
		m_transGetRewardButton			= GameUtil.FindChildRecursiveType<Transform>(m_transGroupMissionProc, "Button_GetReward");
	
		//-------------------------------------------------
		m_transGroupComplete			= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Complete");

		m_labelCompleteMissionTitle		= GameUtil.FindChildRecursiveType<UILabel>(m_transGroupComplete, "Label_Name");
	
		//-------------------------------------------------
		m_transGroupNotOpen				= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_NotOpen");

		m_labelMissionOrder				= GameUtil.FindChildRecursiveType<UILabel>(m_transGroupNotOpen, "Label_No");

		//-------------------------------------------------

		GameUtil.SetLabelText(m_labelMissionTitle, string.Empty);
		// Labels are cleared here so an entry that has not been set shows no text from the prefab.
		GameUtil.SetLabelText(m_labelRewardName, string.Empty);
		GameUtil.SetLabelText(m_labelMissionProc, string.Empty);
		GameUtil.SetLabelText(m_labelCompleteMissionTitle, string.Empty);
		GameUtil.SetLabelText(m_labelMissionOrder, string.Empty);

		SetLabelText();
	}
	
	/// <summary>
	/// Pass null to show the entry as not yet open.
	/// </summary>
	public void SetQuestItem(MissionDataLocal _kMissionDataLocal)
	{
		// The order label comes from the parent's name, so the parent must be named for the
		// quest's slot.
		GameUtil.SetLabelText(m_labelMissionOrder, this.transform.parent.name);

		///------------------------------------------------------
		/// 데이터 없을경우 아직 열리지 않은 미션으로 표시
		/// 
		if (_kMissionDataLocal == null)
		{
			m_transGroupMissionProc.gameObject.SetActive(false);
			m_transGroupComplete.gameObject.SetActive(false);
			m_transGroupNotOpen.gameObject.SetActive(true);

			// Cleared so that a later claim has no stale data; the proc group holding the button
			// is hidden anyway.
			m_kCurrMissionData = null;

			return;
		}

		///------------------------------------------------------
		/// 정보 설정
		/// 
		m_kCurrMissionData = _kMissionDataLocal.tableData;
		// 미션 보상을 캐쉬샵에서 주지 않은 경우
		if (m_kCurrMissionData.RewardType != 4)
		{
			string rewardSpriteName = string.Empty;
			// This switch uses its own sprite names, not the rewardSpriteName field array; a type
			// not listed leaves the sprite empty.
			switch (m_kCurrMissionData.RewardType)
			{
				case 1:				// CashUseType.Juwel
					rewardSpriteName = "Shop_Icon18";
					break;

				case 2:				// CashUseType.Gold
					rewardSpriteName = "Shop_Icon6";
					break;

				case 3:				// CashUseType.Lottery
					rewardSpriteName = "Shop_Icon10";
					break;

				case 11:			// CashUseType.Ether
					rewardSpriteName = "Shop_Icon48";		
					break;

				case 12:			// CashUseType.ConsumeHeart
					rewardSpriteName = "Shop_Icon46";		
					break;

				case 15:			// CashUseType.Friend
					rewardSpriteName = "Shop_Icon92";		
					break;

				case 31:			// CashUseType.GuildGold
					rewardSpriteName = "Shop_Icon8";		
					break;

			}

			GameUtil.SetUISprite(m_spriteRewardIcon, rewardSpriteName);


			GameUtil.SetLabelText(m_labelRewardName, m_kCurrMissionData.RewardValue.ToString("N0"));
		}
		// 캐쉬 아이템인 경우
		else
		{
			// 미션 보상 아이콘 & 개수 설정 (캐쉬샵 아이템의 알맞은 이미지로 설정하고, 이름 출력)
			AccessoryData accData;
			// If the accessory id is missing, icon and label keep their earlier content.
			if (GameFramework.Instance._AccessoryTable.GetData((uint)m_kCurrMissionData.RewardValue, out accData) == true)
			{
				GameUtil.SetUISprite(m_spriteRewardIcon, accData.IconImage);
				// 액세서리 이름 출력
				GameUtil.SetLabelText(m_labelRewardName, accData.Name);
			}
		}
		

		///------------------------------------------------------
		/// 미션 제목
		GameUtil.SetLabelText(m_labelMissionTitle, m_kCurrMissionData.Name);
		// Both titles are filled so either visible group shows the name.
		GameUtil.SetLabelText(m_labelCompleteMissionTitle, m_kCurrMissionData.Name);

		///------------------------------------------------------
		/// 전체 보상을 받은경우
		if (_kMissionDataLocal.missionState == MissionState.Completion)
		{
			m_transGroupMissionProc.gameObject.SetActive(false);
			m_transGroupComplete.gameObject.SetActive(true);
			m_transGroupNotOpen.gameObject.SetActive(false);
		}
		///------------------------------------------------------
		/// 아직 미완성된 미션을 진행하고 있는 경우
		else
		{
			m_transGroupMissionProc.gameObject.SetActive(true);
			m_transGroupComplete.gameObject.SetActive(false);
			m_transGroupNotOpen.gameObject.SetActive(false);

			// Unlike the other mission entries, progress is not clamped, so a count above
			// TypeValue gives a slider value above 1.
			m_sliderMissionProc.value = (float)_kMissionDataLocal.TypeCount / (float)m_kCurrMissionData.TypeValue;
			GameUtil.SetLabelText(m_labelMissionProc, "(" + _kMissionDataLocal.TypeCount.ToString("N0") + "/" + m_kCurrMissionData.TypeValue.ToString("N0") + ")");

			// The button is enabled only in GettingReward.
			GameUtil.NGUI_Button_Enable(m_transGetRewardButton, (_kMissionDataLocal.missionState == MissionState.GettingReward), true);
		}
	}


	/// <summary>
	/// 보상받기 버튼 콜백
	/// </summary>
	private void OnButtonGetReward()
	{
		// 패킷로딩 했는지 체크
		if (RecvGlobalValue.g_bPacketLoad)
		{
			// Rejects a claim while any packet is in flight.
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PACKET_LOADING, null, null);
			return;
		}

		// 보상으로 얻는 아이템이 캐쉬이면, 1로 설정하여 결과메시지 출력시 10060 코드를 출력하도록 함
		int resultMessageCode = 0;

		// 패킷 로드 표시
		DataLoadingIcon.ShowLoadingIcon(true, -100);

		// 보상의 정보에따라 결과메시지 코드 설정
		if (m_kCurrMissionData.RewardType == 4)
		{
			// 결과메시지 코드 지정
			resultMessageCode += 1;
		}

		// 미션 보상 획득 패킷
		string ID = m_kCurrMissionData.ID.ToString();

		//---------------------------------
		// 마지막 퀘스트인 경우
		if (m_kCurrMissionData.MissionOrder == MissionQuestPanel.MAX_MISSION_ORDER)
		{
			// The last quest uses a different panel callback from the other quests, chosen by
			// MAX_MISSION_ORDER.
			CommonWebPacketProcess.kInst.Send_Packet_MissionComplete(ID, resultMessageCode,
				new PacketLogicCallbackFun(MissionQuestPanel.instance.UpdateMissionQuest));
		}
		else
		{
			CommonWebPacketProcess.kInst.Send_Packet_MissionComplete(ID, resultMessageCode,
				new PacketLogicCallbackFun(MissionQuestPanel.instance.RefreshPacketLoadCallBack));
		}
	}


	/// <summary>
	/// 문자열 갱신
	/// </summary>
	private void SetLabelText()
	{
		// 미션을 완료했다
		UILabel text01	= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Complete/Sprite_Complete/Label_Complete");
		GameUtil.SetLabelText(text01, StringManager.GetUIString(eUIString.UISTRING_REWARD_COMPLETE));

		// 보상받기 버튼
		UILabel text02	= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MissionProc/Button_GetReward/Label");
		GameUtil.SetLabelText(text02, StringManager.GetUIString(eUIString.UISTRING_GET_ACTIVECOLOR));
	}
}
