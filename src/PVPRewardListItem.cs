/*
 * Builds one row of a ranking-reward list. Awake caches the row's labels and sprites and hides the
 * expected-reward header, and SetRewardItem then fills them from a RankRewardInfo. It first builds
 * a ranking text from the reward category: a PVP rank or range, a guild or wave description, or a
 * wave scene name. It then picks one icon sprite and an item label from the reward type, and
 * formats the description with that ranking text. When the row has nothing to show, its GameObject
 * is destroyed at once instead of being filled: a send count of zero or less, an unknown reward
 * type, or a failed table lookup.
 */
using UnityEngine;

public class PVPRewardListItem : MonoBehaviour {

	UILabel label_ranking;
	UILabel label_Item;
	UILabel label_Description;
	UISprite sprite_CashShopItem;
	UISprite sprite_Npc;
	UISprite sprite_Item;
	UISprite sprite_ItemGrade;
	UISprite sprite_rewardBackground;
	GameObject sprite_Top;
	
	void Awake()
	{
		// Each named child must exist. Find and FindChild return null for a missing child, and
		// calling GetComponent on that null throws.
		label_ranking = transform.FindChild("Label_Ranking").GetComponent<UILabel>();
		label_Item = transform.FindChild("Label_Item").GetComponent<UILabel>();
		label_Description = transform.FindChild("Label_Description").GetComponent<UILabel>();
		sprite_CashShopItem = transform.FindChild("Sprite_CashShopItem").GetComponent<UISprite>();
		sprite_Npc = transform.Find("Sprite_NpcPortrait").GetComponent<UISprite>();
		sprite_Item = transform.Find("Sprite_ItemIcon").GetComponent<UISprite>();
		// The grade frame is looked up under the item icon, not under the row root.
		sprite_ItemGrade = sprite_Item.transform.Find("Sprite_ItemGrade").GetComponent<UISprite>();
		sprite_rewardBackground = transform.Find("Sprite_ItemBackground").GetComponent<UISprite>();
		sprite_Top = transform.FindChild("Sprite_Top").gameObject;

		// it will be set String Code
		Transform transLabel = GameUtil.FindChildRecursive(sprite_Top.transform, "Label_ExpectedReward");
		// The expected-reward label is optional, so its text is set only when the recursive search
		// finds it.
		if (transLabel != null) {
			transLabel.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_EXPECTED_REWARD);
		}

		// The header starts hidden; SetRewardItem shows it only for expected rewards.
		sprite_Top.SetActive(false);
	}

	/// <summary>
	/// bIsWaveRecordReward matters only for RankRewardIndex.Wave. Several paths destroy the row
	/// with DestroyImmediate, so the caller must not touch the row after this returns.
	/// </summary>
	public void SetRewardItem(RankRewardInfo kRewardInfo, RankRewardIndex eRewardIndex, bool bIsExpectedReward , bool bIsWaveRecordReward = false)
	{
		// DestroyImmediate removes the object within this call rather than at the end of the
		// frame.
		if (kRewardInfo.iSendCount <= 0) {
			DestroyImmediate(gameObject);
			return;
		}

		string langMessage = string.Empty;
		string strRanking = string.Empty;

		switch (eRewardIndex) {
		case RankRewardIndex.PVP:
			langMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_REWARD_DESCRIPTION);
			// A single rank goes through the rank format. For example, min = max = 1000 formats
			// "1,000", with group separators from the current culture.
			if(kRewardInfo.minValue == kRewardInfo.MaxValue)
			{
				string strRankingFormat = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
				strRanking = string.Format(strRankingFormat, kRewardInfo.minValue.ToString("N0"));
			}
			else
			{
				// Type 1 puts the range, such as "1~10", through the rank format. Any other type
				// shows a percent range, "1~10%", without that format.
				if(kRewardInfo.type == 1)
				{
					string strRankingFormat = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
					strRanking = string.Format(strRankingFormat, kRewardInfo.minValue.ToString("N0") + "~" + kRewardInfo.MaxValue.ToString("N0"));
				}
				else
				{
					strRanking = kRewardInfo.minValue.ToString("N0") + "~" + kRewardInfo.MaxValue.ToString("N0") + "%";
				}
			}
			break;
		case RankRewardIndex.GuildWar:
			langMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_REWARD_DESCRIPTION);
			strRanking = kRewardInfo.Description;
			break;
		case RankRewardIndex.Wave:
			// A record reward uses minValue as the wave table key and shows that wave's scene
			// name. If the lookup fails, the ranking text stays empty.
			if (bIsWaveRecordReward == false) {
				langMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_WAVE_REWARD_DESCRIPTION);
				strRanking = kRewardInfo.Description;
			} else {
				langMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_WAVE_REWARD_RECORD_DESCRIPTION);
				WaveData waveData;
				if (GameFramework.Instance._WaveTable.GetData(kRewardInfo.minValue, out waveData)) {
					strRanking = waveData.strSceneName;
				}
			}
			break;
		default:
			langMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_DEFAULT_REWARD_DESCRIPTION);
			strRanking = kRewardInfo.Description;
			break;
		}

		string tempItemName = string.Empty;
		string ItemSpriteName = string.Empty;

		sprite_Top.SetActive(bIsExpectedReward);

		label_ranking.text = strRanking;

		// All icon sprites are turned off first, so that only the one the reward type enables
		// below is visible.
		sprite_CashShopItem.enabled = false;
		sprite_Npc.enabled = false;
		sprite_Item.enabled = false;
		sprite_ItemGrade.enabled = false;

		// RewardCount drives the icon tier and the count text. iSendCount is only appended as "
		// xN" when it is above 1; for example, a send count of 1200 gives " x1,200".
		int iItemCount = kRewardInfo.RewardCount;
		string itemNum = kRewardInfo.iSendCount > 1 ? " x" + kRewardInfo.iSendCount.ToString("N0") : string.Empty;
		string strItemFormat = StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT);
		string strItemCount = string.Empty;

		AccessoryData accData = null;

		// Types 1, 2, 3, 11, 12 and 15 share one pattern: a mail-item name, a count-tiered
		// cash-shop icon, and the count text. Types 4, 16 and 18 read a table by iTableID instead.
		switch(kRewardInfo.RewardType)
		{
		case 1 :
			tempItemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " ";
			// Tiers are tested from the highest down, so the first match wins. For example, 120
			// fails the 200 and 150 checks and gets Shop_Icon17; anything under 50 gets
			// Shop_Icon15.
			if(iItemCount >= 200)
			{
				ItemSpriteName = "Shop_Icon19";
			}
			else if(iItemCount >= 150)
			{
				ItemSpriteName = "Shop_Icon18";
			}
			else if(iItemCount >= 100)
			{
				ItemSpriteName = "Shop_Icon17";
			}
			else if(iItemCount >= 50)
			{
				ItemSpriteName = "Shop_Icon16";
			}
			else
			{
				ItemSpriteName = "Shop_Icon15";
			}
			
			strItemCount = string.Format(strItemFormat, iItemCount.ToString("N0"));
			label_Item.text = tempItemName + strItemCount + itemNum;
			
			sprite_CashShopItem.enabled = true;
			sprite_CashShopItem.spriteName = ItemSpriteName;
			
			// label_ranking.text already holds strRanking, which fills the category's description
			// message.
			label_Description.text = string.Format(langMessage, label_ranking.text);
			break;
			
		case 2 :
			tempItemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2) + " ";
			// Same descending scheme with larger thresholds: 3000 fails 10000 and 5000, then
			// passes 2500, giving Shop_Icon5.
			if(iItemCount >= 10000)
			{
				ItemSpriteName = "Shop_Icon7";
			}
			else if(iItemCount >= 5000)
			{
				ItemSpriteName = "Shop_Icon6";
			}
			else if(iItemCount >= 2500)
			{
				ItemSpriteName = "Shop_Icon5";
			}
			else if(iItemCount >= 1000)
			{
				ItemSpriteName = "Shop_Icon4";
			}
			else
			{
				ItemSpriteName = "Shop_Icon3";
			}
			
			strItemCount = string.Format(strItemFormat, iItemCount.ToString("N0"));
			label_Item.text = tempItemName + strItemCount + itemNum;
			
			sprite_CashShopItem.enabled = true;
			sprite_CashShopItem.spriteName = ItemSpriteName;
			
			label_Description.text = string.Format(langMessage, label_ranking.text);
			break;
			
		case 3 :
			tempItemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_3) + " ";
			// For example, 7 passes only the 5 threshold and gets Shop_Icon10; 4 falls through to
			// Shop_Icon9.
			if(iItemCount >= 40)
			{
				ItemSpriteName = "Shop_Icon13";
			}
			else if(iItemCount >= 20)
			{
				ItemSpriteName = "Shop_Icon12";
			}
			else if(iItemCount >= 10)
			{
				ItemSpriteName = "Shop_Icon11";
			}
			else if(iItemCount >= 5)
			{
				ItemSpriteName = "Shop_Icon10";
			}
			else
			{
				ItemSpriteName = "Shop_Icon9";
			}
			
			strItemCount = string.Format(strItemFormat, iItemCount.ToString("N0"));
			label_Item.text = tempItemName + strItemCount + itemNum;
			
			sprite_CashShopItem.enabled = true;
			sprite_CashShopItem.spriteName = ItemSpriteName;
			
			label_Description.text = string.Format(langMessage, label_ranking.text);
			break;

		// The accessory's name and icon come from the accessory table. A non-positive ID or a
		// missing entry removes the row.
		case 4 :
			if (kRewardInfo.iTableID <= 0) {
				DestroyImmediate(gameObject);
				return;
			}

			if (GameFramework.Instance._AccessoryTable.GetData((uint)kRewardInfo.iTableID, out accData)) {

				tempItemName = accData.Name;
				ItemSpriteName = accData.IconImage;
				
				// Only the send count is appended here; RewardCount is not shown for this type.
				label_Item.text = tempItemName +  itemNum;
				
				sprite_CashShopItem.enabled = true;
				sprite_CashShopItem.spriteName = ItemSpriteName;
				
				label_Description.text = string.Format(langMessage, label_ranking.text);

			} else {
				DestroyImmediate(gameObject);
				return;
			}

			break;
		case 11 :
			tempItemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_11) + " ";
			
			// Two tiers only: 10 or more gets Shop_Icon48, otherwise Shop_Icon47.
			if(iItemCount >= 10)
			{
				ItemSpriteName = "Shop_Icon48";
			}
			else
			{
				ItemSpriteName = "Shop_Icon47";
			}
			
			strItemCount = string.Format(strItemFormat, iItemCount.ToString("N0"));
			label_Item.text = tempItemName + strItemCount + itemNum;
			
			sprite_CashShopItem.enabled = true;
			sprite_CashShopItem.spriteName = ItemSpriteName;
			
			label_Description.text = string.Format(langMessage, label_ranking.text);
			break;
			
		case 12 :
			tempItemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_12) + " ";
		
			if(iItemCount >= 10)
			{
				ItemSpriteName = "Shop_Icon46";
			}
			else
			{
				ItemSpriteName = "Shop_Icon45";
			}
			
			strItemCount = string.Format(strItemFormat, iItemCount.ToString("N0"));
			label_Item.text = tempItemName + strItemCount + itemNum;
		
			sprite_CashShopItem.enabled = true;
			sprite_CashShopItem.spriteName = ItemSpriteName;

			label_Description.text = string.Format(langMessage, label_ranking.text);
			break;
				
		case 15 :
			tempItemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15) + " ";
			
			// The icon is fixed whatever the count.
			ItemSpriteName = "Shop_Icon92";
			
			strItemCount = string.Format(strItemFormat, iItemCount.ToString("N0"));
			label_Item.text = tempItemName + strItemCount + itemNum;
			
			sprite_CashShopItem.enabled = true;
			sprite_CashShopItem.spriteName = ItemSpriteName;
			
			label_Description.text = string.Format(langMessage, label_ranking.text);
			break;
		
		// This type uses the item icon with a grade frame rather than the cash-shop sprite, and it
		// hides the row background.
		case 16 :
			if (kRewardInfo.iTableID <= 0) {
				DestroyImmediate(gameObject);
				return;
			}
			
			if (GameFramework.Instance._AccessoryTable.GetData((uint)kRewardInfo.iTableID, out accData)) {
				
				// Only Wing and Item use types are shown here. Any other accessory removes the
				// row.
				if (accData.CashUseType != CashUseType.Wing && accData.CashUseType != CashUseType.Item) {
					DestroyImmediate(gameObject);
					return;
				}

				tempItemName = accData.Name;
				ItemSpriteName = accData.IconImage;


				// 개수가 1보다 큰 경우만 문구를 선언
				if (iItemCount > 1) {
					// The leading space separates the count from the accessory name. For example,
					// a count of 3 gives name + " " + the formatted 3.
					strItemCount = " " + string.Format(strItemFormat, iItemCount.ToString("N0"));
				}

				label_Item.text = tempItemName + strItemCount + itemNum;

				sprite_Item.enabled = true;
				sprite_Item.spriteName = ItemSpriteName;
				
				sprite_ItemGrade.enabled = true;
				sprite_ItemGrade.spriteName = GameUtil.GetItemGradeSprite(accData.Grade);

				// This is the only place in the class that changes the background sprite, and no
				// path turns it back on.
				sprite_rewardBackground.enabled = false;
				
				label_Description.text = string.Format(langMessage, label_ranking.text);
				
			} else {
				DestroyImmediate(gameObject);
				return;
			}
			
			break;
		// The display name combines the NPC's name and kRewardInfo.iGrade, and the portrait uses
		// the NPC's first prefab name. The description uses its own format with strRanking instead
		// of langMessage.
		case 18 :
			// Npc
			if (kRewardInfo.iTableID <= 0) {
				DestroyImmediate(gameObject);
				return;
			}

			NPCData kNpcData;
			if(GameFramework.Instance._NPCTable.GetDataFromTableID(kRewardInfo.iTableID, out kNpcData))
			{
				string tempText = StringManager.GetUIString(eUIString.UISTRING_WAVE_REWARD_RECORD_EVOLUTION_NAME);
				string strDisplayName = string.Format(tempText, NameStringTable.GetNameString(kNpcData.iNameCode), kRewardInfo.iGrade);
				tempItemName = strDisplayName + itemNum;
				ItemSpriteName = kNpcData.GetPrefabs(0);
				
				label_Item.text = tempItemName;
				
				sprite_Npc.enabled = true;
				sprite_Npc.spriteName = ItemSpriteName;

				string pformat = StringManager.GetUIString(eUIString.UISTRING_WAVE_REWARD_RECORD_DISCRIPTION);
				string meesage = string.Format(pformat, strRanking);

				label_Description.text = meesage;

			}
			else
			{
				DestroyImmediate(gameObject);
				return;
			}

			break;
		// An unrecognised reward type removes the row. No return is needed because the switch ends
		// the method.
		default :
			DestroyImmediate(gameObject);
			break;
		}	
	}
}
