/*
 * Builds and maintains an NGUI scroll grid of NPC cards for the party status panel, with a row of
 * toggles that filter the cards by troop class. Awake wires the filter toggles once. UpdateList
 * rebuilds the grid from the sorted character list: it refreshes the new-flags, creates one card
 * per valid character, pads the grid with empty slots, and pushes the panel clip rectangle into
 * the effect shaders. It also links tutorial targets. Toggle changes call OnChangeSortByTroopType,
 * which stores the chosen class and calls UpdateList again. The other methods act on the cards
 * kept in m_listNpcCard.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScrollViewCharInven : MonoBehaviour
{
	public Transform prefab;
	public PartyStatusPanel charStatus;
	
	/// <summary>
	/// Scale applied to each card. HighlightItem multiplies by scaleY when it turns a card's local
	/// extent into panel units.
	/// </summary>
	private float scaleX = 0.76f;
	private float scaleY = 0.76f;
	
	public bool isPartyInfo;
	
	/// <summary>
	/// Spawned as a blank card background for each party slot that no character fills.
	/// </summary>
	public Transform cardBackgroundSpritePrefab;
	
	// 직업별 필터링 User Interface
	Dictionary<TroopClassType, UIToggle> m_dicSortByTroopCategory = new Dictionary<TroopClassType, UIToggle>();
	
	// 직업 필터
	public TroopClassType m_eSortByTroopClassType = TroopClassType.None;
	
	// ScrollView 갱신 필요한 지
	bool m_bNeedScrollViewUpdate = false;

	// NPCCard list
	public List<NPCCard> m_listNpcCard = new List<NPCCard>();
	
	/// <summary>
	/// Labels each filter toggle and records it in the dictionary. Each toggle is a child named by
	/// its enum integer, which is the same name OnChangeSortByTroopType parses back. Missing
	/// children are skipped. Calling this twice would throw, because the dictionary Add rejects a
	/// duplicate key.
	/// </summary>
	void Awake()
	{
		Transform sortParent = GameUtil.FindChildRecursiveType<Transform>(transform.parent, "Group_Background/Group_SortTroopType");
		if(sortParent != null)
		{
			for(TroopClassType e = 0; e <= TroopClassType.Hitter; ++e)
			{
				Transform category = GameUtil.FindChildRecursiveType<Transform>(sortParent, ((int)e).ToString());
				if(category == null) continue;
				UISprite uiSpriteIcon = GameUtil.FindChildRecursiveType<UISprite>(category, "Sprite_Background/Sprite_Icon");
				UILabel labelAll = GameUtil.FindChildRecursiveType<UILabel>(category, "Sprite_Background/Label_All");
				UISprite uiSpriteCheckIcon = GameUtil.FindChildRecursiveType<UISprite>(category, "Sprite_Check/Sprite_Icon");
				UILabel checkLabelAll = GameUtil.FindChildRecursiveType<UILabel>(category, "Sprite_Check/Label_All");
				UIToggle uiToggle = category.GetComponent<UIToggle>();
				// The None entry is the "All" filter, so it shows a text label instead of a class
				// icon.
				if(e == TroopClassType.None)
				{
					GameUtil.SetUISprite(uiSpriteIcon, string.Empty);
					GameUtil.SetLabelText(labelAll, StringManager.GetUIString(eUIString.UISTRING_ALL));
					GameUtil.SetUISprite(uiSpriteCheckIcon, string.Empty);
					GameUtil.SetLabelText(checkLabelAll, StringManager.GetUIString(eUIString.UISTRING_ALL));
				}
				else
				{
					GameUtil.SetUISprite(uiSpriteIcon, GameUtil.GetTroopClassSpriteLarge(e));
					GameUtil.SetLabelText(labelAll, string.Empty);
					GameUtil.SetUISprite(uiSpriteCheckIcon, GameUtil.GetTroopClassSpriteLarge(e));
					GameUtil.SetLabelText(checkLabelAll, string.Empty);
				}
				// Turns on the toggle that matches the filter value already set in the inspector.
				if(e == m_eSortByTroopClassType)
				{
					uiToggle.value = true;
				}
				
				m_dicSortByTroopCategory.Add(e, uiToggle);
			}
		}
	}

	/// <summary>
	/// Clears the grid and rebuilds every card. The card list and count_card are reset each time,
	/// so other methods only ever see the cards from the latest rebuild.
	/// </summary>
	public void UpdateList()
	{
		UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();
		// DestroyImmediate is needed here. Destroy is deferred, so childCount would never drop and
		// the loop would not end.
		while(grid.transform.childCount > 0)
		{
			GameObject.DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}
		
		List<CharKey> CharKeys = GameFramework.Instance.GetSortedSupplyCharList(charStatus.charSortOption);
		
		// old, new check (unit unlock&new mark)
		if(RecvGlobalValue.g_listOldRecvNpcs != null && RecvGlobalValue.g_listOldRecvNpcs.Count > 0)
		{
			// An NPC is marked new when its iSeq is absent from the previous snapshot. This only
			// runs when a non-empty old snapshot exists.
			foreach(System.Collections.Generic.KeyValuePair<long, RecvNpcData> kEle in RecvGlobalValue.g_listRecvNpcs)
			{
				if(RecvGlobalValue.g_listOldRecvNpcs.ContainsKey(kEle.Value.iSeq))
				{
					RecvGlobalValue.g_listRecvNpcs[kEle.Key].bIsNew = false;
				}
				else
				{
					RecvGlobalValue.g_listRecvNpcs[kEle.Key].bIsNew = true;
				}
			}
		}
		
		//////////////////////////////////////////////////////////////////////////////////
		Vector3 scale = new Vector3(scaleX, scaleY, 1);
		
		// sort and instantiate
		NPCData npcdata;
		int count_card = 0;
		m_listNpcCard.Clear();
		for(int i = 0; i < CharKeys.Count; ++i)
		{
			CharKey charKey = CharKeys[i];
			if(charKey == null)
			{
				continue;
			}
			
			// ckeck valid
			if(!RecvGlobalValue.g_listRecvNpcs.ContainsKey(charKey.genericID))
			{
				continue;
			}
			// A key that maps to null is removed from the global table so later passes skip it.
			if(RecvGlobalValue.g_listRecvNpcs[charKey.genericID] == null)
			{
				RecvGlobalValue.DeleteRecvNpcData(charKey.genericID);
				continue;
			}
			
			//////////////////////////////////////////////////////////////////////////////////
			// 클래스로 필터링
			NpcUniqueData kNpcUniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(charKey.TableID));
			if(kNpcUniqueData == null)
				continue;

			// With a class filter set, characters of other classes get no card. Characters with no
			// unique data are skipped in every mode.
			if(m_eSortByTroopClassType != TroopClassType.None && kNpcUniqueData.eTroopClassType != m_eSortByTroopClassType)
				continue;

			// NEW! 심볼
			charKey.isNew = RecvGlobalValue.g_listRecvNpcs[charKey.genericID].bIsNew;
			
			//////////////////////////////////////////////////////////////////////////////////
			if(!GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcdata))
			{
				continue;
			}	
			
			GameObject obj = (GameObject)Instantiate(prefab.gameObject);
			GlobalUtils.SetLayer(obj, grid.gameObject.layer);
			NPCCard npcCard = obj.GetComponent<NPCCard>();
			if(npcCard == null)
			{
				npcCard = obj.AddComponent<NPCCard>();
			}
			
			// Zero-padded names keep text order equal to numeric order: index 9 gives "010", after
			// "009". The main NPC gets "000", the lowest name. Indices come from the full list, so
			// skipped characters leave gaps.
			if(charKey.genericID == RecvGlobalValue.g_iMainNpc)
			{
				npcCard.transform.name = "000";
			}
			else
			{
				npcCard.transform.name = (i+1).ToString("000");
			}
			
			npcCard.charKey = charKey;
			npcCard.UpdateUI();
			
			npcCard.transform.parent = grid.transform;
			npcCard.transform.localScale = scale;
			npcCard.clickHandler = ClickScrollItem; 
			npcCard.m_bNeedShowEquipGroup = true;	//	전열 후열 텍스트
			npcCard.EnableTooltip(false);
			
			// 장착 대상 선택에 따른 그림자 효과
			if(charStatus.m_bOnEquipMode)
			{
				// In equip mode, the card of the current equip target gets the selection effect.
				if(charStatus.charList != null && charKey.genericID == charStatus.charList.m_kEquipTarget.genericID)
					npcCard.ShowSelectEffect(true);
			}
				
			// The prefab must carry ScrollItemChar. Its ItemIndex holds the genericID that
			// ClickScrollItem and HighlightItem read back.
			ScrollItemChar scrollItemChar = npcCard.GetComponent("ScrollItemChar") as ScrollItemChar;
			scrollItemChar.ItemIndex = charKey.genericID;
			scrollItemChar.ItemTableID = charKey.TableID;
			
			m_listNpcCard.Add(npcCard);
			
			count_card++;
			
			//////////////////////////////////////////////////////////////////////////////////
			// 어빌 그림 넣기
			if(PartyStatusPanel.g_bIsShowAbility == true)
			{
				// Re-applies the ability display to every card built so far, so the last pass
				// covers all of them.
				ShowCardAbilityPoint(true);
			}
			else
			{
				ShowCardAbilityPoint(false);
			}
			
			// Scrollview 초기화
			if(m_bNeedScrollViewUpdate && m_eSortByTroopClassType != TroopClassType.None)
			{
				m_bNeedScrollViewUpdate = false;
				grid.Reposition();
				GetComponent<UIScrollView>().ResetPosition();
			}
		}

		// 빈 슬롯 미리 보여주기
		if(m_eSortByTroopClassType == TroopClassType.None)
		{
			// Empty slots are drawn slightly smaller: 0.76 becomes 0.71. With MaxPartyCount 30 and
			// 12 cards, 18 backgrounds are added. When there are more cards than slots, none are
			// added.
			scale.x -= 0.05f;
			scale.y -= 0.05f;
			for(int cStart = 0; cStart < GameFramework.Instance.MaxPartyCount - count_card; ++cStart)
			{
				Transform background = MonoBehaviour.Instantiate(cardBackgroundSpritePrefab) as Transform;
				background.parent = grid.transform;
				background.localScale = scale;
			}
		}
		
		// 위치
		grid.Reposition();
		
		// 이펙트 UI Clipping 을 위하여 추가.
		// 특정 카메라 에서만...
		Camera[] cams = Camera.allCameras;
		foreach(Camera cam in cams)
		{
			if(cam.name == "UIFXCamera")
			{
				UIPanel panel = (UIPanel)base.GetComponent<UIPanel>();
				// baseClipRegion holds the centre in x,y and the size in z,w. With x 0, width 400
				// and offset 10, the range is -190 to 210.
				float minx = panel.baseClipRegion.x - panel.baseClipRegion.z*0.5f + panel.clipOffset.x;
				float maxx = panel.baseClipRegion.x + panel.baseClipRegion.z*0.5f + panel.clipOffset.x;
				float maxy = panel.baseClipRegion.y + panel.baseClipRegion.w*0.5f + panel.clipOffset.y;
				float miny = panel.baseClipRegion.y - panel.baseClipRegion.w*0.5f + panel.clipOffset.y;
				
				// bottom-left corner and top-right corner to normalized world coordinates
				Vector3 worldRectMin = cam.WorldToViewportPoint( panel.transform.TransformPoint( new Vector3(minx, miny, 0) ) );
				Vector3 worldRectMax = cam.WorldToViewportPoint( panel.transform.TransformPoint( new Vector3(maxx, maxy, 0) ) );
				
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				foreach(Renderer ren in renderers)
				{
					foreach(Material mtrl in ren.materials)
					{
						if(!mtrl.shader.name.Contains("ClipArea"))
							continue;
						
						mtrl.SetVector("_ClipArea", new Vector4(worldRectMin.x, worldRectMax.y, worldRectMax.x, worldRectMin.y));
					}
				}
				
				break;
			}
		}


		// 튜토리얼 첫, 두번째 NPC카드 연결
		if(PartyStatusPanel.g_listTutorialRewardNpcSeq != null && charStatus.tutorial_guide != null)
		{
			// Gives the tutorial guide the card of the first or second reward NPC as its
			// highlighted button, if none has been set yet.
			if(charStatus.tutorial_guide.tutorialPanelType == TutorialType.FirstNpcSlotOpen)
			{		
				if(charStatus.tutorial_guide.tutorialList[(int)eTutorial_Self.NpcSlot1].button_Background == null)
				{
					NPCCard[] card_script = grid.transform.GetComponentsInChildren<NPCCard>();
					
					foreach(NPCCard card in card_script)
					{
						if(card.charKey.genericID == PartyStatusPanel.g_listTutorialRewardNpcSeq[0])
						{
							charStatus.tutorial_guide.tutorialList[(int)eTutorial_Self.NpcSlot1].button_Background = card.gameObject;
						}
					}
				}
			}
			else if(charStatus.tutorial_guide.tutorialPanelType == TutorialType.SecondNpcSlotOpen)
			{		
				if(charStatus.tutorial_guide.tutorialList[(int)eTutorial_Self.NpcSlot2].button_Background == null)
				{
					NPCCard[] card_script = grid.transform.GetComponentsInChildren<NPCCard>();
					
					foreach(NPCCard card in card_script)
					{
						if(card.charKey.genericID == PartyStatusPanel.g_listTutorialRewardNpcSeq[1])
						{
							charStatus.tutorial_guide.tutorialList[(int)eTutorial_Self.NpcSlot2].button_Background = card.gameObject;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the party status view for the clicked card's genericID. Clicks are ignored until
	/// tutorialCheckOK is true.
	/// </summary>
	public void ClickScrollItem(NPCCard obj)
	{
		if(charStatus.tutorialCheckOK == false)
			return;

		if(obj == null)
			return;
		
		// 튜토리얼 호에서 터치 방지
		if(charStatus.tutorialCheckOK == false)
			return;

		ScrollItemChar uiData = obj.GetComponent<ScrollItemChar>();
		charStatus.ShowUI_Status_Party(uiData.ItemIndex);
	}
		
	//-----------------------------------------------------
	// User interface
	//-----------------------------------------------------
	
	public void HighlightItem(ItemKey item)
	{
		// Finds the first card whose ItemIndex matches the item and estimates its vertical extent
		// from its position and collider. It scrolls just far enough to bring that extent inside
		// the clip range, spawns the pick-mark effect on the card, parents it to this view, and
		// stops.
		MonoBehaviour[] scrollItems = this.GetComponentsInChildren<ScrollItemChar>();
		foreach(ScrollItemChar scroll in scrollItems)
		{
			if(scroll.ItemIndex == item.genericID)
			{
				UIPanel panel = (UIPanel)transform.GetComponent<UIPanel>();
				float minY = panel.baseClipRegion.y - panel.baseClipRegion.w*0.5f + panel.clipOffset.y;
				float maxY = panel.baseClipRegion.y + panel.baseClipRegion.w*0.5f + panel.clipOffset.y;
				
				BoxCollider box = scroll.GetComponent<BoxCollider>();
					
				Transform grid = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Grid");

				float minPos = (scroll.transform.localPosition.y - grid.localPosition.y * 0.5f + box.center.y - box.size.y * 0.5f) * scaleY;
				float maxPos = (scroll.transform.localPosition.y + grid.localPosition.y * 0.5f + box.center.y + box.size.y * 0.5f) * scaleY;
				
				// A card below the visible range yields a positive offset, which moves the content
				// up. A card above it yields a negative offset.
				if(minPos < minY)
				{
					this.transform.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, minY-minPos, 0f));
				}
				else if(maxPos > maxY)
				{
					this.transform.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, maxY-maxPos, 0f));
				}

				Transform fxPickMark = ObjectManager.instance.CreateParticle(charStatus.charUnequipEffect, scroll.transform.position, 
					scroll.transform.rotation, null, true, LayerMask.NameToLayer("PickMark"));

				fxPickMark.parent = this.transform;
				return;
			}
		}
	}
	
	public void ScrollMove(Transform target)
	{
		// Scrolls down by whole cells only when the target's row plus margin extends past the clip
		// height. GetIndex is the target's position in the grid's child order.
		UIPanel panel = (UIPanel)transform.GetComponent<UIPanel>();
		UIScrollView scrollView = (UIScrollView)transform.GetComponent<UIScrollView>();
		UIGrid uiGrid = transform.Find("Grid").GetComponent<UIGrid>();
		
		// The target's row, plus 2 as a margin. The comparison uses baseClipRegion.w, the clip
		// height.
		int row = uiGrid.GetIndex(target)/uiGrid.maxPerLine + 2;
		float cellHeight = uiGrid.cellHeight;
		if(row*cellHeight > panel.baseClipRegion.w)
		{
			// Moves whole rows. With row 5, cellHeight 100 and w 300: (500-300)/100 + 1 = 3 rows,
			// 300 units.
			int movey = (int)((row*cellHeight - panel.baseClipRegion.w)/cellHeight) + 1;
			Vector3 v= new Vector3(0, cellHeight*movey, 0);
			scrollView.MoveRelative( v);
		}
	}

	/// <summary>
	/// Linear search over the cards from the last rebuild. Returns null when no card has that
	/// genericID.
	/// </summary>
	public NPCCard FindCardObject(long genericID)
	{
		if(m_listNpcCard != null)
		{
			for(int i = 0; i < m_listNpcCard.Count; ++i)
			{
				if(m_listNpcCard[i].charKey.genericID == genericID)
					return m_listNpcCard[i];		
			}
		}
		
		return null;
	}

	/// <summary>
	/// Re-runs UpdateUI on every current card so each one redraws from its own state.
	/// </summary>
	public void ShowCardEquipMark(bool show)
	{
		for(int i = 0; i < m_listNpcCard.Count; ++i)
		{
			m_listNpcCard[i].UpdateUI();
		}
	}
	
	// 카드 아빌리티 포인트 표시/비표시
	public void ShowCardAbilityPoint(bool isShow)
	{
		for(int i = 0; i < m_listNpcCard.Count; ++i)
		{
			if(isShow)
				m_listNpcCard[i].Set_NPCAbility();

				m_listNpcCard[i].Show_NPCAbility(isShow);
		}
	}
	
	/// <summary>
	/// NGUI calls this for toggles switching both on and off, so only the toggle that turns on
	/// acts. Convert.ToInt32 throws if the toggle's name is not numeric. Choosing the filter
	/// already active does nothing. Any other class sets the scroll-reset flag before the rebuild.
	/// </summary>
	public void OnChangeSortByTroopType(UIToggle toggle)
	{
		if(toggle.value)
		{
			TroopClassType kTroopClassType = (TroopClassType)Convert.ToInt32(toggle.gameObject.name);
			if(kTroopClassType == m_eSortByTroopClassType) return;
			m_eSortByTroopClassType = kTroopClassType;
			
			if(m_eSortByTroopClassType != TroopClassType.None)
				m_bNeedScrollViewUpdate = true;
			
			UpdateList();
		}
	}
	
}
