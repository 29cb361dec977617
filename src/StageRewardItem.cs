/*
 * Fills one star-count reward slot. Awake caches the overlays, icon and labels, so it must run
 * before SetStageRewardItem writes the condition text, reward icon, name and overlay states. A
 * null entry destroys the slot's object at once, and so does a Lottery reward with no matching
 * accessory row. The disable overlay shows only while the total stars are below the condition
 * count and the slot is not the current reward. For example, 12 stars against a condition of 15
 * greys the slot out unless isCurrReward is true.
 */
using UnityEngine;

public class StageRewardItem : MonoBehaviour
{
	private GameObject m_objDisableSprite;				// 보상 Disable 
	private GameObject m_objAlreadyGetRewardSprite;		// 이미 보상을 받았다는 표시의 sprite
	
	private UISprite	m_spriteRewardIcon;
	private UILabel		m_labelRewardName;
	private UILabel		m_labelInfo;

	private void Awake()
	{
		m_objDisableSprite				= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Disable").gameObject;
		m_objAlreadyGetRewardSprite		= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_AlreadyGetReward").gameObject;

		m_spriteRewardIcon	= GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Group_Reward/Sprite_RewardIcon");
		m_labelRewardName	= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Reward/Label");
		m_labelInfo			= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Info");
	}

	// 스테이지 별 갯수 진행정보 data 삽입.
	public void SetStageRewardItem(StageRewardData stageRewardData,
		int iStarTotalCount, bool isCurrReward)
	{
		// Data가 주워진 경우 처리
		if (stageRewardData != null)
		{
			int iConditionCount = stageRewardData.m_iConditionCount;

			// 인포 문구 출력
			string infoFormat = StringManager.GetUIString(eUIString.UISTRING_STAGEREWARD_INFO);
			string infoString = string.Format(infoFormat, iConditionCount.ToString("N0"));
			GameUtil.SetLabelText(m_labelInfo, infoString);

			// 보상정보 출력
			string sprite = string.Empty;
			string rewardName = string.Empty;
			// Only Juwel, Gold and Lottery are handled, so any other reward type leaves the sprite
			// and name empty.
			switch (stageRewardData.m_eRewardType)
			{
				case CashUseType.Juwel:
					sprite = "Shop_Icon17";
					rewardName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " " + stageRewardData.m_iRewardValue.ToString("N0");
					break;

				case CashUseType.Gold:
					sprite = "Shop_Icon4";
					rewardName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2) + " " + stageRewardData.m_iRewardValue.ToString("N0");
					break;

				case CashUseType.Lottery:
					AccessoryData accData;
					// For Lottery, the reward value is read as an accessory table ID, and the icon
					// and name come from that row.
					if (GameFramework.Instance._AccessoryTable.GetData((uint)stageRewardData.m_iRewardValue, out accData))
					{
						sprite = accData.IconImage;
						rewardName = accData.Name;
					}
					else
					{
						// Returning right after the destroy means no label, icon or overlay is set
						// on the removed object.
						DestroyImmediate(this.gameObject);
						return;
					}
					break;
			}

			GameUtil.SetLabelText(m_labelRewardName, rewardName);
			GameUtil.SetUISprite(m_spriteRewardIcon, sprite);

			// 보상 획득 가능 유무
			m_objDisableSprite.SetActive(iStarTotalCount < iConditionCount
				&& ! isCurrReward);

			// 이미 보상 받았음을 표시
			m_objAlreadyGetRewardSprite.SetActive(
				(RecvGlobalValue.g_iLastGetStarGatheringRewardIndex >= stageRewardData.m_iTableID));
		}
		else
			DestroyImmediate(this.gameObject);
	}
}
