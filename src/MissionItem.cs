using UnityEngine;

/// <summary>
/// Mission list entry; same layout as the achievement entry but bound to MissionPanel.
/// </summary>
public class MissionItem : MonoBehaviour
{
	// 미션아이콘의 높이(미션 보상 아이콘의 높이도 동일하게해야하므로, 상수로 변경)
	private const int rewardIconHeight = 50;	
	

	//mission data
	public MissionDataLocal Mission_Data;

	


	///// Widget
	// 미션 아이콘이 올라가는 스프라이트
	private UISprite m_spriteMissionIcon;	
	// 미션 제목
	private UILabel m_labelMissionTitle;		
	// 미션 설명
	private UILabel m_labelMissionDescription;
	// 미션 보상 아이콘
	private UISprite m_spriteRewardIcon;		
	// 미션 보상 개수
	private UILabel m_labelRewardCount;		

	// 미션 보상 버튼 Label
	private UILabel m_labelButtonGetReward;
	// 미션 보상 버튼 Label (비활성화일때)
	private UILabel m_labelButtonGetReward_Inactive;
	// 미션 보상 버튼 Transform
	private Transform m_transButtonGetReward;

	// 미션 슬라이더 당성도
	private UISlider m_sliderMissionProc;
	// 미션 슬라이더 당성도 Label
	private UILabel m_labelMissionProc;
	// Atlas the reward icon had in the prefab
	private UIAtlas m_atlasRewardDefault;



	///// Initialize
	// Widget 설정
	void Awake()
	{
		// Every path below must exist under the prefab, since SetItem uses these without null
		// checks.
		m_spriteMissionIcon					= GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Group_Icon/Sprite_Icon");
		m_labelMissionTitle					= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Description/Label_Title");
		m_labelMissionDescription			= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Description/Label_Description");
		m_spriteRewardIcon					= GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Group_Reward/Group_RewardInfo/Sprite_Icon");
		m_labelRewardCount					= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Reward/Group_RewardInfo/Label");
		m_labelButtonGetReward				= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Reward/Button_GetReward/Label_Active");
		m_labelButtonGetReward_Inactive		= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Reward/Button_GetReward/Label_Inactive");
		m_transButtonGetReward				= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Reward/Button_GetReward");
		m_sliderMissionProc					= GameUtil.FindChildRecursiveType<UISlider>(this.transform, "Group_Description/Slider_MissionProc");
		m_labelMissionProc					= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Description/Slider_MissionProc/Label_Progress");

		m_atlasRewardDefault = m_spriteRewardIcon.atlas;

		// 문자열 설정
		SetLabelText();
	}


	///// Set Data
	// 아이템 설정
	public void SetItem()
	{
		// 미션 아이콘 설정
		m_spriteMissionIcon.spriteName = Mission_Data.tableData.IconSpriteName;
		// 미션 제목 설정
		m_labelMissionTitle.text = Mission_Data.tableData.Name;
		// 미션 진행횟수 출력
		int count = Mission_Data.TypeCount;
		// Clamps progress to the target, e.g. 12 of 10 shows 10/10 and a full slider.
		if (count > Mission_Data.tableData.TypeValue)
			count = Mission_Data.tableData.TypeValue;
		// 미션 설명 설정
		m_labelMissionDescription.text = Mission_Data.tableData.Caption;

		// 미션 보상을 캐쉬샵에서 주지 않은 경우
		if(Mission_Data.tableData.RewardType != 4)
		{
			// 미션 보상 아이콘 & 개수 설정
			string rewardSpriteName = string.Empty;
			// A RewardType not listed leaves the sprite name empty.
			switch(Mission_Data.tableData.RewardType)
			{
			case 1:
				rewardSpriteName = "icon_garnet_001";
				break;

			case 2:
				rewardSpriteName = "icon_gold_001";
				break;

			case 3:
				rewardSpriteName = "icon_revival_001";
				break;

			case 11:
				rewardSpriteName = "IconEther";
				break;

			case 12:
				rewardSpriteName = "Icon49";
				break;

			case 15:
				rewardSpriteName = "friend ship icon";
				break;

			case 31:
				rewardSpriteName = "IconGuildCoin";
				break;

			}

			// Icon height is fixed and width follows the sprite aspect; with aspect 1.5 the width
			// is 75.
			m_spriteRewardIcon.atlas = m_atlasRewardDefault;
			GameUtil.SetUISprite(m_spriteRewardIcon, rewardSpriteName);
			m_spriteRewardIcon.height = rewardIconHeight;
			m_spriteRewardIcon.width = (int)(rewardIconHeight * GameUtil.GetSpriteAspectValue(m_spriteRewardIcon));

			GameUtil.SetLabelText(m_labelRewardCount, Mission_Data.tableData.RewardValue.ToString("N0"));
		}
		// 캐쉬 아이템인 경우
		else
		{
			// 미션 보상 아이콘 & 개수 설정 (캐쉬샵 아이템의 알맞은 이미지로 설정하고, 이름 출력)
			AccessoryData accData;
			// RewardType 4 treats RewardValue as an accessory id; if the id is missing, icon and
			// label keep their earlier content.
			if (GameFramework.Instance._AccessoryTable.GetData((uint)Mission_Data.tableData.RewardValue, out accData))
			{
				// Uses the cash-shop atlas from the panel, so MissionPanel.instance must exist
				// before this runs.
				m_spriteRewardIcon.atlas = MissionPanel.instance.CashShopAtlas;
				GameUtil.SetUISprite(m_spriteRewardIcon, accData.IconImage);
				m_spriteRewardIcon.height = rewardIconHeight;
				m_spriteRewardIcon.width = (int)(rewardIconHeight * GameUtil.GetSpriteAspectValue(m_spriteRewardIcon));

				// 액세서리 이름 출력
				GameUtil.SetLabelText(m_labelRewardCount, accData.Name);
			}
		}
		
		// 미션의 보상 버튼 활성화 여부
		if (Mission_Data.missionState == MissionState.GettingReward)
		{
			GameUtil.NGUI_Button_Enable(m_transButtonGetReward, true, false);
		}
		else if (Mission_Data.missionState == MissionState.BeforeMission)
		{
			GameUtil.SetLabelText(m_labelButtonGetReward_Inactive, StringManager.GetUIString(eUIString.UISTRING_MISSION_STATUS_0));
			GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);
		}
		else
		{
			// The inactive label colour is set only here and never reset, so a reused entry keeps
			// yellow.
			m_labelButtonGetReward_Inactive.color = Color.yellow;
			GameUtil.SetLabelText(m_labelButtonGetReward_Inactive, StringManager.GetUIString(eUIString.UISTRING_MISSION_STATUS_2));
			GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);
		}

		// A TypeValue of 0 makes this a float division by zero, giving NaN or infinity.
		m_sliderMissionProc.value = (float)count / (float)Mission_Data.tableData.TypeValue;
		GameUtil.SetLabelText(m_labelMissionProc, count.ToString("N0") + "/" + Mission_Data.tableData.TypeValue.ToString("N0"));
	}


	///// On Button
	// 보상받기 버튼을 클릭하여 보상을 받음
	private void OnButtonGetReward()
	{
		// 사운드 재생 (공통하는 버튼클릭 사운드)
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

		// 패킷로딩 했는지 체크
		if (RecvGlobalValue.g_bPacketLoad)
		{
			// Rejects a second claim while any packet is in flight.
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PACKET_LOADING, null, null);
			return;
		}

		// 보상으로 얻는 아이템이 캐쉬이면, 1로 설정하여 결과메시지 출력시 10060 코드를 출력하도록 함
		int resultMessageCode = 0;

		// 패킷 로드 표시
		DataLoadingIcon.ShowLoadingIcon(true, -100);

		// 보상의 정보에따라 결과메시지 코드 설정
		if (Mission_Data.tableData.RewardType == 4)
		{
			// 결과메시지 코드 지정
			resultMessageCode += 1;
		}

		// 미션 보상 획득 패킷
		string ID = Mission_Data.tableData.ID.ToString();

		// 업적 리로드 하지 않음
		MissionPanel.instance.m_bListUpdateNotChangeCategory = true;

		// Sets the panel flag first so the callback refreshes the list without changing the
		// category.
		CommonWebPacketProcess.kInst.Send_Packet_MissionComplete(ID, resultMessageCode,
			new PacketLogicCallbackFun(MissionPanel.instance.MissionDataLoadCallBack));

		// 미션 보상 버튼 비활성화 (보상을 받은 후 활성화 되니까 패킷 호출 후 바로 비활성화)
		GameUtil.NGUI_Button_Enable(m_transButtonGetReward, false, false);
	}



	/// <summary>
	/// 문자열 갱신
	/// </summary>
	private void SetLabelText()
	{
		GameUtil.SetLabelText(m_labelButtonGetReward, StringManager.GetUIString(eUIString.UISTRING_MISSION_STATUS_1));
	}


}
