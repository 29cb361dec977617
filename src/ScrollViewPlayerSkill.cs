/*
 * Lists the hero's skills from its hero-table entry, marks the ones in the player's equipped-skill
 * list, and toggles equipping when a skill tooltip's equip button is pressed. EquipItem edits
 * PlayerKey.equipSkills locally first and then sends the slot change. The reply copies it into the
 * selected class's record: slot 0 to iSkillID1, any other slot to iSkillID2. After each change the
 * list and hero image are rebuilt.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

/// <summary>
/// Skill list for the hero. equipSkills stores skill table IDs, as the hero image and the battle
/// read them, and -1 marks an empty slot.
/// </summary>
public class ScrollViewPlayerSkill : MonoBehaviour {
	public Transform prefab;
	public HeroStatusPanel playerPanel;
	public scPlayerImage playerImage;
		
	/// <summary>
	/// Slot and value of the last sent request, read by the reply handler; a second send before the
	/// reply overwrites them.
	/// </summary>
	private int equip_slot, equip_value;

	void Start() {
		UpdateList();
	}

	/// <summary>
	/// Creates one slot per hero skill ID above 0 that exists in the skill table; when the hero has
	/// no table entry the grid is left empty and not repositioned.
	/// </summary>
	public void UpdateList() {
		UIGrid grid = transform.Find ("Grid_Item").GetComponent<UIGrid>();
		
		// 리스트 구성 - 아이템 제거
		while(grid.transform.childCount > 0) {
			// DestroyImmediate removes the child at once so childCount drops and the loop ends.
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}

		GameDataHero gameData;
		if(!GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID,out gameData)) {
			return;
		}

		for(int i=0; i<gameData.SkillTableIDs.Length; i++) {
			if(gameData.SkillTableIDs[i] <= 0)
				continue;

			Skill skill;
			if(!GameFramework.Instance._SkillTable.GetData((uint)gameData.SkillTableIDs[i],out skill))
				continue;

			bool skillEquipped = false;
			// Linear scan; a skill counts as equipped when any slot holds its ID.
			foreach(int equipSkill in GameFramework.Instance.PlayerKey.equipSkills) {
				if(equipSkill == gameData.SkillTableIDs[i]) {
					skillEquipped = true;
					break;
				}
			}

			GameObject itemObj = (Instantiate(prefab) as Transform).gameObject;
			itemObj.SetActive(true);
			itemObj.transform.parent = grid.transform;
			itemObj.transform.localScale = Vector3.one;

			// The Sprite_Equip badge shows the equipped state.
			itemObj.transform.FindChild("Sprite_Equip").gameObject.SetActive(skillEquipped);

			UISprite sprite = itemObj.transform.Find("Sprite_Icon").GetComponent<UISprite>();
			sprite.spriteName = skill.skillIcon;
			SlotIcon slotIcon = sprite.GetComponent<SlotIcon>();
			slotIcon.UpdateTooltipInfo((int)skill.ID, gameObject, true, false);
		}

		grid.Reposition();
	}

	void OnClickTooltipEquip(SlotIcon slotIcon) {
		EquipItem(slotIcon.TableID);
	}

	public void EquipItem(int skillTableID)
	{
		// The ID must be positive and among the hero's own skills, otherwise nothing changes.
		if(skillTableID <= 0) {
			return;
		}
		GameDataHero gameData;
		if(!GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID,out gameData)) {
			return;
		}

		int skillInGameData = -1;
		for(int i = 0; i < gameData.SkillTableIDs.Length; i ++) {
			if(skillTableID == gameData.SkillTableIDs[i]) {
				skillInGameData = i;
				break;
			}
		}
		if(skillInGameData < 0) {
			return;
		}

		int equipSkillIndex = -1;
		int count = 0;
		bool equipSkillFound = false;
		//슬롯에 새로 넣을 스킬이 이미 있는지 확인한다
		foreach(int equipSkill in GameFramework.Instance.PlayerKey.equipSkills) {
			if(equipSkill == skillTableID) {
				equipSkillFound = true;	
				equipSkillIndex = count;
				break;
			}
			count ++;
		}

		//이미 슬롯에 있는 스킬인 경우
		if(equipSkillFound) {
			// Unequipping writes -1 instead of removing the entry, so slot indices stay stable and
			// the list keeps its length.
			GameFramework.Instance.PlayerKey.equipSkills[equipSkillIndex] = -1;
			Send_Packet_EquipSkill (equipSkillIndex, -1);
			HighlighrItem (skillTableID);
		}
		//슬롯에 스킬이 없는 경우
		else {
			//이미 스킬을 2개 이상 장착한 경우
			if(GameFramework.Instance.PlayerKey.equipSkills.Count > 1) {
				//빈 스킬 슬롯을 찾는다
				equipSkillIndex = -1;
				count = 0;
				foreach(int equipSkill in GameFramework.Instance.PlayerKey.equipSkills) {
					if(equipSkill == -1) {
						equipSkillIndex = count;
						break;
					}
					count ++;
				}
				//빈슬롯이 없는 경우에는 2번 슬롯을 사용한다
				if(equipSkillIndex < 0) {
					equipSkillIndex = 1;
				}
				if(GameFramework.Instance.PlayerKey.equipSkills[0] != skillTableID) {
					GameFramework.Instance.PlayerKey.equipSkills[equipSkillIndex] = skillTableID;
					Send_Packet_EquipSkill (equipSkillIndex, skillTableID);
				}
			}
			//스킬을 2개 미만으로 장참한 경우
			else
			{
				//빈 슬롯을 찾는다
				equipSkillIndex = -1;
				count = 0;
				foreach(int equipSkill in GameFramework.Instance.PlayerKey.equipSkills) {
					if(equipSkill == -1) {
						equipSkillIndex = count;
						break;
					}
					count ++;
				}
				//빈 슬롯이 없는 경우
				if(equipSkillIndex < 0) {
					// The packet is sent before Add so its index equals the new element's
					// position; e.g. [7] sends index 1, then becomes [7, x]. An empty list sends
					// index 0.
					Send_Packet_EquipSkill(GameFramework.Instance.PlayerKey.equipSkills.Count, skillTableID);
					GameFramework.Instance.PlayerKey.equipSkills.Add(skillTableID);
				}
				else {
					Send_Packet_EquipSkill(equipSkillIndex, skillTableID);
					GameFramework.Instance.PlayerKey.equipSkills[equipSkillIndex] = skillTableID;
				}
			}
			playerImage.HighlightSkillItem (skillTableID);
		}
		UpdateList();

		playerImage.UpdateUI();
	}

	void Send_Packet_EquipSkill(int iSlot, int iValue)
	{
		// When networking is off nothing is sent and equip_slot is not updated, but the local list
		// has already changed.
		if ( GlobalVersionDefine.g_bIsNetwork )
		{
			string packet_name = "Packet_EquipSkill";
			JSONObject json = new JSONObject();
			json.Add("USERKEY", RecvGlobalValue.g_iUserID);
			json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			json.Add("SESSION", RecvGlobalValue.g_iSessionID);
			json.Add("CLASS", RecvGlobalValue.g_iSelectClass);
			json.Add("index", iSlot);
			json.Add("value", iValue);
			
			equip_slot = iSlot;
			equip_value = iValue;
			string value = json.ToString();
			
			WebPacketModule.kInst.SendPacket( packet_name, value, Recv_Packet_EquipSkill);		
		}
	}

	void Recv_Packet_EquipSkill(string packet) 
	{
		Debug.Log(packet);
		JSONObject json = JSONObject.Parse(packet);
		if (json != null) {
			int result = (int)json.GetNumber ("result");
			// Only result 1 updates the class record; a missing selected class leaves it
			// untouched.
			if (result == 1) {
				RecvCharData charData = RecvGlobalValue.GetSelectClassData();
				if(charData == null) {
					return;
				}

				if(equip_slot == 0) {
					charData.iSkillID1 = equip_value;
				} else {
					charData.iSkillID2 = equip_value;
				}
			}
			else if (result == -1) {
				GameFramework.Instance.ExceptionCall();
			}	
			else if ( result == -100 )
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
	}
		

	/// <summary>
	/// Same scroll calculation as the parts list, matching by skill table ID, then plays the effect
	/// on the first matching slot; nothing happens when no slot matches.
	/// </summary>
	void HighlighrItem(int skillTableID)
	{
		foreach (SlotIcon slotIcon in gameObject.GetComponentsInChildren<SlotIcon>()) 
		{
			if (slotIcon.TableID == skillTableID) 
			{
				UIPanel uiPanel = transform.GetComponent<UIPanel>();
				Transform itemGrid = transform.Find ("Grid_Item");
				// As in the parts list, clipOffset is added, so the edges follow the current scroll
				// position.
				float upEdge = uiPanel.baseClipRegion.y - uiPanel.baseClipRegion.w * 0.5f + uiPanel.clipOffset.y - itemGrid.localPosition.y;
				float downEdge = uiPanel.baseClipRegion.y + uiPanel.baseClipRegion.w * 0.5f + uiPanel.clipOffset.y - itemGrid.localPosition.y;
				BoxCollider boxCollider = slotIcon.GetComponent<BoxCollider>();
				float item_top = slotIcon.transform.parent.localPosition.y + boxCollider.center.y - boxCollider.size.y * 0.5f;
				float item_bottom = slotIcon.transform.parent.localPosition.y + boxCollider.center.y + boxCollider.size.y * 0.5f;
				
				if (item_top < upEdge) {
					transform.GetComponent<UIScrollView>().MoveRelative (new Vector3 (0, upEdge - item_top, 0));
				} else if (item_bottom > downEdge) {
					transform.GetComponent<UIScrollView>().MoveRelative (new Vector3 (0, downEdge - item_bottom, 0));
				}
				
				
				ObjectManager.instance.CreateParticle(playerPanel.armorUnequipEffect, slotIcon.transform.position, slotIcon.transform.rotation, null, true, LayerMask.NameToLayer("PickMark")).parent = transform;

				break;
			}
		}
	}
}
