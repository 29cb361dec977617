/*
 * Runs the NPC upgrade screen: the player picks one owned NPC card as the target, adds up to eight
 * other cards as materials, sees a preview of the resulting level, stats and gold cost, and sends
 * the upgrade request to the server. Every owned card lives in cardInfoDictionary with a Position,
 * and moving a card means changing that Position and reparenting its GameObject under the target,
 * material or remains grid. After a card moves, OnClickNPCCard calls UpdateDescription to
 * recompute the preview and price, then UpdateCardState to enable or disable the list cards and
 * re-sort them through UpdateRemainsList. Awake must run before ShowPanel, because it caches every
 * label and grid that the later methods use. The upgrade button passes through validation prompts
 * into the OnClickUpgrade coroutine, and the server reply plays the upgrade effect, updates the
 * target's key and reloads the panel.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;

public class UpgradePanel : MonoBehaviour 
{
	/// <summary>
	/// Pairs a card with the slot it currently sits in. Position is the only record of which group
	/// a card belongs to, so every helper query below reads it.
	/// </summary>
	private class CardInfo
	{
		public NPCCard card;
		public Position position;
	}

	/// <summary>
	/// Row order of the stat table. Awake turns each value i into child names "Label_{i+1}_…", so
	/// MaxHP maps to Label_01 and Property to Label_08, and Count sizes the label arrays.
	/// </summary>
	private enum AbilityIndex
	{
		MaxHP,
		MaxMP,
		AttackSpeed,
		AttackPhysical,
		DefensePhysical,
		AttackMagical,
		DefenseMagical,
		Property,

		Count,
	}

	private enum Position
	{
		Target,
		Material,
		Remains,
	}

	/// <summary>
	/// Stats of the target at its current level, captured when the card becomes the target.
	/// UpdateAbilityDescription compares the predicted stats against these to fill the add-point
	/// labels.
	/// </summary>
	NPCData m_kNpcOriginData;
	
	/// <summary>
	/// Caps how many cards OnClickNPCCard lets into the material grid.
	/// </summary>
	private static int MAX_MATERIAL_COUNT = 8;
	/// <summary>
	/// Base for the depths of material card panels; MaterialItemPanelDepth subtracts the material
	/// count from it.
	/// </summary>
	private static int MAX_PANEL_DEPTH = 30;
	/// <summary>
	/// Scale for cards in the list and in the material grid's counterpart; the target card is reset
	/// to Vector3.one instead.
	/// </summary>
	Vector3 NonTargetCardScale = new Vector3(0.75f, 0.75f, 1.0f);
	Vector3 MaterialCardScale = new Vector3(0.75f, 0.75f, 1.0f);

	public UpgradeResultPanel upgradeResultPanelPrefab;

	GameObject EventBackground;	// Enviroment 에 놓이는  조명및 기타효과

	/// <summary>
	/// Holds every owned, non-evolution NPC card, keyed by its genericID. ResetItems rebuilds it
	/// from scratch.
	/// </summary>
	private Dictionary<long, CardInfo> cardInfoDictionary;

	private Transform targetGroup;
	private Transform materialGroup;
	private Transform remainsGroup;
	
	private Transform abilityDescriptionGroup;
	private UILabel[] abilityLabels;
	private UILabel[] m_arrLabelAbilityAddPoint;
	
	private UISlider Slider_NextExp;												// 다음 경험치까지
	private UILabel Label_NextExpPer;
	
	private Transform Obj_SpriteUpgradeEvent;										// 강화효율 이벤트 정보
	private UILabel Label_UpgradeEvent;
	
	private GameObject UpgradeButton;
	private UILabel m_labelPrice;													// 버튼에 강화 비용
	/// <summary>
	/// Gold cost of the current selection. SetPrice turns it into the button label, and
	/// OnClickUpgradeBtn compares it with the player's gold.
	/// </summary>
	private int m_iPrice;
	
	private CharSortOption charSortOption;
	
	public UpgradeEventPanel upgradeEventPanel;
	
	/// Tutorial
	
	private bool isCardSetting;
	private bool isSetTutorial;														// 이미 튜토리얼 기능을 켯는지 체크
	/// <summary>
	/// Holds one TutorialProgress step per tutorialPointButton entry. SetTutorial builds the steps,
	/// and the list is only allocated when CheckTutorial creates the guide.
	/// </summary>
	private List<TutorialProgress> tutorialList;
	public List<GameObject> tutorialPointButton;
	/// <summary>
	/// CharKeys resolved from the tutorial reward sequence list. GetMaterialCard searches them for
	/// the card the tutorial asks the player to feed in.
	/// </summary>
	private List<CharKey> m_listRewardNpc;
	
	
	/// popup
	public static PopupListValue1 g_kSortValue1;
	/// <summary>
	/// Static, so the chosen sort order carries over between openings of the panel.
	/// SetSortPopUpList uses its integer value as an index into the popup items.
	/// </summary>
	public static PopupListValue2 g_kSortValue2;
	private UIPopupList m_popupSortList1;
	private UIPopupList m_popupSortList2;
	
	/// skill
	public List<UISprite> m_listSpriteSkill = new List<UISprite>();
	/// <summary>
	/// Parallel to m_listSpriteSkill: slot i holds the level label under Sprite_Skill_i.
	/// </summary>
	private List<UILabel> m_listLabelSkillLevel = new List<UILabel>();
	private UILabel labelEmptyActiveSkill;
	private UILabel labelEmptyPassiveSkill;
	
	/// <summary>
	/// UpdateUpgradeDescription sets this when the selected materials already carry the target to
	/// max level; OnClickNPCCard then refuses more materials.
	/// </summary>
	private bool isMaxExp;

	//New Info UI
	private Transform Group_Info = null;
	private UILabel label_Lv = null;
	private UILabel label_MaxLv = null;
	private UILabel label_Enchant = null;
	private UILabel label_NpcName = null;
	private UISprite sprite_Class = null;
	private UISprite sprite_ClassBG = null;
	private UILabel label_Class = null;	
	private UILabel label_NonTargetText = null;

	/// <summary>
	/// Caption labels for the stat rows, filled with localized text by SetLabelString.
	/// </summary>
	private UILabel[] arrAbillityCaptionLabel = new UILabel[(int)AbilityIndex.Count];

	/// <summary>
	/// Caches every UI reference by child path, so renaming a child in the prefab breaks the
	/// matching lookup here. SetPrice runs with a zero price so the button starts at "0".
	/// SetSortPopUpList and SetLabelString come last because they use the popups and labels found
	/// above.
	/// </summary>
	private void Awake()
	{
		EventBackground = base.transform.FindChild("Sprite_EventBackground").gameObject;
		EventBackground.SetActive(false);
		
		upgradeEventPanel = base.transform.FindChild("Panel_UpgradeEvent").GetComponent<UpgradeEventPanel>();
		upgradeEventPanel.gameObject.SetActive(false);

		targetGroup = base.transform.FindChild("Group_Target").FindChild("Group_TargetMain");
		materialGroup = base.transform.FindChild("Group_MaterialList").FindChild("Grid");
		remainsGroup = base.transform.FindChild("Group_PartyList").FindChild("Panel_PartyList").FindChild("Grid");

		abilityDescriptionGroup = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Description/Grid_Ability");

		Transform abilityadd = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Description/Grid_AbilityAddPoint");

		abilityLabels = new UILabel[(int)AbilityIndex.Count];
		m_arrLabelAbilityAddPoint = new UILabel[(int)AbilityIndex.Count];
		for( AbilityIndex i = AbilityIndex.MaxHP; i < AbilityIndex.Count; i++ )
		{
			// For i = 0 this finds "Label_01_1" (value) and "Label_01_0" (caption) under
			// Grid_Ability, and "Label_01_0" under Grid_AbilityAddPoint.
			abilityLabels[(int)i] = GameUtil.FindChildRecursiveType<UILabel>(abilityDescriptionGroup, "Label_" + ((int)i + 1).ToString("00") + "_1");
			arrAbillityCaptionLabel[(int)i] = abilityDescriptionGroup.Find("Label_" + ((int)i + 1).ToString("00") + "_0").GetComponent<UILabel>();
			m_arrLabelAbilityAddPoint[(int)i] = GameUtil.FindChildRecursiveType<UILabel>(abilityadd, "Label_" + ((int)i + 1).ToString("00") + "_0");
			GameUtil.SetLabelText(abilityLabels[(int)i], string.Empty);
			GameUtil.SetLabelText(m_arrLabelAbilityAddPoint[(int)i], string.Empty);
		}

		Transform descriptionAbility = base.transform.FindChild("Group_Description");
		Slider_NextExp = descriptionAbility.FindChild("ProgressNextExp").GetComponent<UISlider>();
		Label_NextExpPer = descriptionAbility.transform.FindChild("ProgressNextExp_Label").GetComponent<UILabel>();
		
		Obj_SpriteUpgradeEvent = descriptionAbility.Find("Sprite_UpgradeEvent");
		Label_UpgradeEvent =  Obj_SpriteUpgradeEvent.Find("Label_UpgradeEvent").GetComponent<UILabel>();
		Obj_SpriteUpgradeEvent.gameObject.SetActive(false);

		UpgradeButton = base.transform.FindChild("Group_Menu").FindChild("Button_Upgrade").gameObject;

		m_labelPrice = UpgradeButton.transform.FindChild("Label_price").GetComponent<UILabel>();
		m_iPrice = 0;
		SetPrice();

		cardInfoDictionary = new Dictionary<long, CardInfo>();

		m_popupSortList1 = GameUtil.FindChildRecursiveType<UIPopupList>(base.transform, "Group_PartyList/Group_Sort/Popup_Sort1");
		m_popupSortList2 = GameUtil.FindChildRecursiveType<UIPopupList>(base.transform, "Group_PartyList/Group_Sort/Popup_Sort2");

		Transform tSkillGroup = GameUtil.FindChildRecursiveType<Transform>(descriptionAbility, "Group_Skill/Group_Skill_Icon");
					
		if(tSkillGroup != null)
		{
			labelEmptyActiveSkill = GameUtil.FindChildRecursiveType<UILabel>(tSkillGroup, "Label_EmptyActiveSkill");
			labelEmptyPassiveSkill = GameUtil.FindChildRecursiveType<UILabel>(tSkillGroup, "Label_EmptyPassiveSkill");
			
			// Slot 0 is read as the active skill and later slots as passive skills, as
			// UpdateAbilityDescription uses them.
			for( int i = 0; i < tSkillGroup.childCount; i++ )
			{
				UISprite IconSprite = GameUtil.FindChildRecursiveType<UISprite>(tSkillGroup, "Sprite_Skill_" + i);
				UILabel LevelLabel = GameUtil.FindChildRecursiveType<UILabel>(tSkillGroup, "Sprite_Skill_" + i + "/Label_SkillLevel");
				
				m_listSpriteSkill.Add(IconSprite);
				m_listLabelSkillLevel.Add(LevelLabel);
			}
		}

		Group_Info = GameUtil.FindChildRecursiveType<Transform>(descriptionAbility, "Group_Info");

		label_Lv = GameUtil.FindChildRecursiveType<UILabel>(descriptionAbility, "Group_Info/Label_Lv");
		label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(descriptionAbility, "Group_Info/Label_MaxLv");
		label_Enchant = GameUtil.FindChildRecursiveType<UILabel>(descriptionAbility, "Group_Info/Label_Enchant");
		label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(descriptionAbility, "Group_Info/Label_NpcName");
		label_Class = GameUtil.FindChildRecursiveType<UILabel>(descriptionAbility, "Group_Info/Label_Class");			
		sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(descriptionAbility, "Group_Info/Sprite_ClassIcon");			
		sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(descriptionAbility, "Group_Info/Sprite_BackGround");

		label_NonTargetText = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Description/Label_NonTarget");
		// Stays hidden until ShowNotTargetDescription(false) swaps the stat area for this notice.
		label_NonTargetText.gameObject.SetActive(false);

		SetSortPopUpList();
		SetLabelString();		
	}

	private void OnEnable()
	{
	}

	private void OnDestroy()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Fills the two sort popups only when they are empty, so reopening does not duplicate items.
	/// It then selects the entries that match the static sort values and derives charSortOption
	/// from them. The item order must match the PopupListValue1/2 enum order, because the enum
	/// values are used as indices.
	/// </summary>
	private void SetSortPopUpList()
	{
		if( m_popupSortList1 != null && m_popupSortList2 != null )
		{
			m_popupSortList1.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
			m_popupSortList2.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
			
			if( m_popupSortList1.items.Count < 1 )
			{
				m_popupSortList1.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT1_DESC));
				m_popupSortList1.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT1_ASC));
			}
			
			if( m_popupSortList2.items.Count < 1 )
			{
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_DEFAULT));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_ATTACK_PHYSICAL));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_DEFENSE_PHYSICAL));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_ATTACK_MAGICAL));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_DEFENSE_MAGICAL));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_HP));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_GRADE));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_LEVEL));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_ENCHANT));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_SKILL));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_PROPERTY));
				m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_UNIQUE));
			}
			
			m_popupSortList1.value = m_popupSortList1.items[(int)g_kSortValue1];
			m_popupSortList2.value = m_popupSortList2.items[(int)g_kSortValue2];
			
			charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
		}
	}

	/// <summary>
	/// Called when the first popup changes. It finds the index of the chosen text, stores it as the
	/// new static value and re-sorts the remains list. Picking the entry that is already active
	/// returns early without re-sorting.
	/// </summary>
	public void SortPopUpList1Change()
	{
		for( int i = 0; i < m_popupSortList1.items.Count; i++ )
		{
			if( m_popupSortList1.value == m_popupSortList1.items[i] )
			{
				if( (int)g_kSortValue1 == i )
				{
					return;
				}
			
				g_kSortValue1 = (PopupListValue1)i;
				break;
			}
		}
		
		charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
		
		UpdateRemainsList();
	}

	public void SortPopUpList2Change()
	{
		for( int i = 0; i < m_popupSortList2.items.Count; i++ )
		{
			if( m_popupSortList2.value == m_popupSortList2.items[i] )
			{
				if( (int)g_kSortValue2 == i )
				{
					return;
				}
			
				g_kSortValue2 = (PopupListValue2)i;
				break;
			}
		}
		
		charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
		
		UpdateRemainsList();
	}

	/// <summary>
	/// During the tutorial both popups are closed immediately, so the list order cannot change.
	/// </summary>
	public void SortPopUpOnButtonCheck()
	{
		if(NPCAdmin.instance.isTutorial)
		{//튜토리얼 중이면 닫는다.
			m_popupSortList1.Close();
			m_popupSortList2.Close();
			return;
		}

		// Outside the tutorial, looks for the open drop-down, picks its largest sprite and gives
		// it a BoxCollider sized to that sprite.
		Transform SortList = GameUtil.FindChildRecursiveType<Transform>(m_popupSortList1.transform.parent, "Drop-down List");

		if(SortList != null)
		{
			UISprite[] allSprites = SortList.GetComponentsInChildren<UISprite>();

			UISprite backGround = null;

			for ( int i = 0; i < allSprites.Length; ++i )
			{
				// A sprite replaces the current pick only when it is larger in both width and
				// height, so a wider but shorter sprite does not win.
				if(backGround == null)
				{
					backGround = allSprites[i];
				}
				else
				{
					UISprite compareSprite = allSprites[i];
					if(backGround.width < compareSprite.width && backGround.height < compareSprite.height)
					{
						backGround = allSprites[i];
					}
				}
			}

			if(backGround != null)
			{
				backGround.gameObject.AddComponent<BoxCollider>();
				backGround.ResizeCollider();
			}
		}
	}


	/// <summary>
	/// Shows the panel and rebuilds all cards. If targetKey matches an owned card,
	/// reservedTargetKey is set to that card's key. The card moves into the target slot through
	/// OnClickNPCCard only when it is below max level; a max-level target stays in the list.
	/// </summary>
	public void ShowPanel( CharKey targetKey )
	{
		this.gameObject.SetActive(true);

		// 3D 뷰 클릭 이벤트 수신 등록
		NPCAdmin.instance.modelObjectClickFunc = OnClickNpcCardFrom3DObject;

		ResetItems();

		if( targetKey != null )
		{
			foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
			{
				if( item.Value.card.charKey.genericID == targetKey.genericID )
				{
					// UpdateCardState runs before the click so the cards' enabled state is
					// current; OnClickNPCCard then runs it again with the new target.
					UpdateCardState();

					NPCAdmin.reservedTargetKey = item.Value.card.charKey;

					if(!GameUtil.IsMaxLevel(targetKey))
					{
						OnClickNPCCard(item.Value.card);
						break;
					}
				}
			}
		}
		else
		{
			UpdateCardState();
		}

		// The tutorial is only checked when the panel was opened from a tab click.
		if(NPCAdmin.instance.onTabClick)
		{
			CheckTutorial();
		}
		
	}

	/// <summary>
	/// Starts the NPC upgrade tutorial only when at least two reward NPC sequence numbers are
	/// waiting. The static list is nulled right after use, so this runs at most once per reward.
	/// isTutorial becomes true when LocalDataUtil.TutorialStart returns false.
	/// </summary>
	private void CheckTutorial()
	{
		if(PartyStatusPanel.g_listTutorialRewardNpcSeq != null &&
		   PartyStatusPanel.g_listTutorialRewardNpcSeq.Count >= 2)
		{
			m_listRewardNpc = new List<CharKey>();

			for(int i =0; i < PartyStatusPanel.g_listTutorialRewardNpcSeq.Count; ++i)
			{
				CharKey key = GameFramework.Instance.FindSupplyCharList(PartyStatusPanel.g_listTutorialRewardNpcSeq[i]);
				if(key != null)
				{
					m_listRewardNpc.Add(key);
				}
			}
			
			PartyStatusPanel.g_listTutorialRewardNpcSeq = null;//바로 초기화

			NPCAdmin.instance.isTutorial = ! LocalDataUtil.TutorialStart(TutorialType.NpcUpgrade);
			
			if(NPCAdmin.instance.isTutorial)
			{
				// The guide object is created once and shared through NPCAdmin; tutorialList is
				// allocated in this branch.
				if(NPCAdmin.instance.tutorial_guide == null)
				{
					tutorialList = new List<TutorialProgress>();
					
					GameObject tutorial_guide_clone = (GameObject)GameObject.Instantiate(NPCAdmin.instance.guide_prefab);
					 
					tutorial_guide_clone.transform.parent = GameObject.Find("AnchorBottomRight").transform;
					GlobalUtils.SetLayer(tutorial_guide_clone.transform.parent.gameObject,LayerMask.NameToLayer("UI_Tutorial"));
					tutorial_guide_clone.transform.localScale = Vector3.one;
					NPCAdmin.instance.tutorial_guide = tutorial_guide_clone.GetComponent<GameResultGuide>();
				}

				// Scrolling is switched off so the list cannot move away from what the tutorial
				// points at.
				remainsGroup.parent.GetComponent<UIScrollView>().enabled = false;

				SetTutorial();
			}
		}

	}
	
	/// <summary>
	/// Builds one tutorial step per pointer button, all with the same startDefineIndex. Step 2
	/// points at the reward material card and step 9 at the title panel's back button. Steps 2, 4,
	/// 7 and 9 dim the screen, and step 5 is neither a button nor dimmed. The isSetTutorial guard
	/// makes this run once per panel instance.
	/// </summary>
	private void SetTutorial()
	{
		if(isSetTutorial)
			return;
		
		isSetTutorial = true;		
		
		// The list is scrolled so this card is in view before the steps point at it.
		Transform m_firstMaterialCard = GetMaterialCard().transform;
		
		PartyListScrollMove(m_firstMaterialCard);
		
		for(int i=0; i<tutorialPointButton.Count; i++)
		{
			TutorialProgress progress = new TutorialProgress();
			progress.TutorialIndex = i;
			progress.startDefineIndex = 740;
			progress.button_Background = tutorialPointButton[i];
			
			if(i==2)
			{
				progress.button_Background = m_firstMaterialCard.gameObject;
				progress.isDimmed = true;
			}
			
			if(i==4)
			{
				progress.isDimmed = true;
			}
			
			if(i==5)
			{
				progress.isButton = false;
				progress.isDimmed = false;
			}

			if(i==7)
			{
				progress.isDimmed = true;
			}


			if( i == 9 )
			{
				progress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
				progress.isButton = true;
				progress.isDimmed = true;
			}

			tutorialList.Add(progress);
		}

		PartyStatusPanel.TutorialEndNextGotoDungeonFlag = true;

		NPCAdmin.instance.tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.NpcUpgrade);

	}
	
	/// <summary>
	/// Looks for the remains card whose genericID matches the reward NPC with the table ID and
	/// level read from the global table, and returns null when there is none. Each remains card is
	/// reactivated during the search, up to the match.
	/// </summary>
	private NPCCard GetMaterialCard()
	{
		if(m_listRewardNpc != null)
		{
			long Seq = 0;
			int iRewardTableID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_2);
			int iRewardLevel = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_2);

			for( int i = 0; i < m_listRewardNpc.Count; i++ )
			{
				if( m_listRewardNpc[i].TableID == iRewardTableID && m_listRewardNpc[i].iLevel == iRewardLevel )
				{
					Seq = m_listRewardNpc[i].genericID;
					break;
				}
			}

			foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
			{
				if( item.Value.position == Position.Remains )
				{
					item.Value.card.gameObject.SetActive(true);
					
					if( item.Value.card.charKey.genericID == Seq )
					{
						return item.Value.card;
					}
				}
			}
		}

		return null;
	}
	
	/// <summary>
	/// Comparison for List.Sort in which the lower grade sorts first; grades 2 and 5 give -3.
	/// </summary>
	private int SortByGrade(NPCCard a, NPCCard b)
	{
		return a.charKey.grade - b.charKey.grade;
	}


	/// <summary>
	/// Rebuilds the panel from the owned NPC list, so every card returns to Remains and any target
	/// or materials are dropped. UpdateDescription runs right after the dictionary is cleared, so
	/// the preview shows its no-target state.
	/// </summary>
	public void ResetItems()
	{
		cardInfoDictionary.Clear();

		NPCAdmin.instance.ResetCamera();
		UpdateDescription();

		// DestroyImmediate is needed because Destroy only removes the object at the end of the
		// frame. With Destroy, childCount would never drop and these loops would not end.
		while( targetGroup.childCount > 0 )
		{
			DestroyImmediate(targetGroup.GetChild(0).gameObject);
		}

		while( materialGroup.childCount > 0 )
		{
			DestroyImmediate(materialGroup.GetChild(0).gameObject);
		}

		while( remainsGroup.childCount > 0 )
		{
			DestroyImmediate(remainsGroup.GetChild(0).gameObject);
		}
		
		foreach( CharKey key in GameFramework.Instance.supplyCharList )
		{// 보유 캐릭터 리스트
			// Skips a second entry with the same genericID, since Dictionary.Add would throw on a
			// duplicate key.
			if( cardInfoDictionary.ContainsKey(key.genericID) == true )
			{
				continue;
			}
			
			NPCData kData;
			// Owned NPCs whose table ID is not in the NPC table get no card.
			if( GameFramework.Instance._NPCTable.GetDataFromTableID(key.TableID, out kData) == false )
			{
				continue;
			}
			
			if( kData.eNpcExtraType == NPCExtraType.EvolutionNpc )
			{//진화 NPC 류는 따로 관리 한다.
				continue;
			}
			
			// Each card is created in the remains grid at list scale. The clipping helper and the
			// NPCCard component are added when the prefab lacks them.
			GameObject npcCard = GameObject.Instantiate(NPCAdmin.instance.m_objNpcCardPrefab) as GameObject;
			GlobalUtils.SetLayer(npcCard, remainsGroup.gameObject.layer);
			npcCard.transform.parent = remainsGroup;
			npcCard.transform.localScale = NonTargetCardScale;
			ClippingScrollItem clipping = npcCard.GetComponent<ClippingScrollItem>();

			if(clipping == null)
				npcCard.AddComponent<ClippingScrollItem>();

			NPCCard kCard = npcCard.GetComponent<NPCCard>();

			if(kCard == null)
				kCard = npcCard.AddComponent<NPCCard>();

			kCard.charKey = key;
			kCard.UpdateUI();
			// Every click goes to OnClickNPCCard, which uses the card's Position to decide what
			// the click does.
			kCard.clickHandler += OnClickNPCCard;
			kCard.EnableCard(true);
			kCard.EnableTooltip(false);
			
			CardInfo kInfo = new CardInfo();
			kInfo.card = kCard;
			kInfo.position = Position.Remains;

			cardInfoDictionary.Add(key.genericID, kInfo);
		}

		// Lays out the new cards once; the final order comes from UpdateRemainsList when ShowPanel
		// calls UpdateCardState.
		remainsGroup.GetComponent<UIGrid>().Reposition();
		
		NPCAdmin.instance.Reset3DRender(string.Empty, 0);
	}

	/// <summary>
	/// Asks each list card, by message, to run ActiveByClipping. DontRequireReceiver keeps a card
	/// without that method from raising an error.
	/// </summary>
	private void RemainItemClippingSet()
	{
		for( int i = 0; i < remainsGroup.childCount; i++ )
		{
			remainsGroup.GetChild(i).SendMessage("ActiveByClipping", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void UpdateDescription()
	{
		UpdateUpgradeDescription();
	}

	/// <summary>
	/// Passing true shows the stat rows, the level info and the exp bar. Passing false hides them
	/// all and shows only the notice label.
	/// </summary>
	private void ShowNotTargetDescription(bool isShow)
	{
		for( int i = 0; i < m_arrLabelAbilityAddPoint.Length; i++ )
		{
			arrAbillityCaptionLabel[i].gameObject.SetActive(isShow);
			abilityLabels[i].gameObject.SetActive(isShow);
			m_arrLabelAbilityAddPoint[i].gameObject.SetActive(isShow);
		}

		Group_Info.gameObject.SetActive(isShow);
		Slider_NextExp.gameObject.SetActive(isShow);
		Label_NextExpPer.gameObject.SetActive(isShow);

		label_NonTargetText.gameObject.SetActive(!isShow);
	}

	/// <summary>
	/// Fills the info and stat area for the target card as if it were at iLevel;
	/// UpdateUpgradeDescription passes the level the upgrade is predicted to reach. Skill icons are
	/// hidden first and re-shown for each equipped skill. Each empty-skill label stays unless a
	/// slot of its kind is filled.
	/// </summary>
	private void UpdateAbilityDescription( int iLevel )
	{
		GameUtil.SetLabelText(labelEmptyActiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));
		GameUtil.SetLabelText(labelEmptyPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));

		for(int i = 0; i< m_listSpriteSkill.Count; i++)
		{
			if(m_listSpriteSkill[i] != null)
			{
				m_listSpriteSkill[i].gameObject.SetActive(false);
			}
		}

		// Without a target, the 3D sprites are cleared and the notice replaces the stats.
		CardInfo targetCardInfo = GetTargetCardInfo();

		if( targetCardInfo == null )
		{
			NPCAdmin.instance.Set3DSprites(null);
			ShowNotTargetDescription(false);
			return;
		}
		else
		{
			ShowNotTargetDescription(true);
		}

		CharKey charKey = targetCardInfo.card.charKey;
		NPCAdmin.instance.Set3DSprites(charKey);

		// These are the stats at iLevel. m_kNpcOriginData holds the stats at the current level, so
		// each SetAbilityLabelString call receives both values to show the gain.
		NPCData kData = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, iLevel, charKey.enchant, charKey.iLevelExpandCount);

		// When table or unique data is missing, the method returns and leaves the labels as they
		// were.
		if( kData == null )
		{
			return;
		}
		
		NpcUniqueData kUniqueData = NPCUtil.GetNpcUniqueData(kData.iUnique);

		if( kUniqueData == null )
		{
			return;
		}

		this.label_Lv.text = "Lv " + iLevel.ToString("N0");
		this.label_MaxLv.text = "(MAX " + charKey.maxLevel.ToString("N0") + ")";
		this.label_Enchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + "+" + charKey.enchant.ToString("N0");
		this.label_NpcName.text = NameStringTable.GetNameString(kData.iNameCode);

		GameUtil.SetLabelText(this.label_Class, GameUtil.GetNpcClassString(kUniqueData.eTroopClassType));	
	
		sprite_ClassBG.gameObject.SetActive(true);			
		
		sprite_Class.gameObject.SetActive(true);
		sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(kUniqueData.eTroopClassType);

		// Attack speed and property are shown as plain text, without a before/after comparison.
		this.abilityLabels[(int)AbilityIndex.AttackSpeed].text = kUniqueData.strAttackSpeed;
		this.abilityLabels[(int)AbilityIndex.Property].text = TypeUtil.PropertyToColorString(charKey.attribute);

		NPCAdmin.instance.SetAbilityLabelString(this.abilityLabels[(int)AbilityIndex.MaxHP], m_arrLabelAbilityAddPoint[(int)AbilityIndex.MaxHP], m_kNpcOriginData.fMaxHP, kData.fMaxHP, 0.0f);
		NPCAdmin.instance.SetAbilityLabelString(this.abilityLabels[(int)AbilityIndex.MaxMP], m_arrLabelAbilityAddPoint[(int)AbilityIndex.MaxMP], m_kNpcOriginData.fMaxMP, kData.fMaxMP, 0.0f);

		NPCAdmin.instance.SetAbilityLabelString(this.abilityLabels[(int)AbilityIndex.AttackPhysical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.AttackPhysical],
		                                        m_kNpcOriginData.fAttackPointPhysical, kData.fAttackPointPhysical, 0.0f);
		NPCAdmin.instance.SetAbilityLabelString(this.abilityLabels[(int)AbilityIndex.DefensePhysical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.DefensePhysical],
		                                        m_kNpcOriginData.fDefencePointPhysical, kData.fDefencePointPhysical, 0.0f);

		NPCAdmin.instance.SetAbilityLabelString(this.abilityLabels[(int)AbilityIndex.AttackMagical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.AttackMagical],
		                                        m_kNpcOriginData.fAttackPointMagical, kData.fAttackPointMagical, 0.0f);
		NPCAdmin.instance.SetAbilityLabelString(this.abilityLabels[(int)AbilityIndex.DefenseMagical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.DefenseMagical],
		                                        m_kNpcOriginData.fDefencePointMagical, kData.fDefencePointMagical, 0.0f);

		this.abilityDescriptionGroup.gameObject.SetActive (true);
	
		// Slot 0 holds the active skill and reads charKey.skillLevel. Any higher slot i reads
		// passiveSkillLevel[i - 1], so slot 1 uses the first passive level. Slots past the
		// equipped count are hidden, and so are slots whose skill ID is not in the skill table.
		if(charKey.equipSkills.Count > 0)
		{
			for(int i = 0; i< m_listSpriteSkill.Count; i++)
			{
				if(m_listSpriteSkill[i] != null)
				{
					if(charKey.equipSkills.Count <= i )
					{
						m_listSpriteSkill[i].gameObject.SetActive(false);
					}
					else
					{
						Skill skillData;
						if(GameFramework.Instance._SkillTable.GetData((uint)charKey.equipSkills[i], out skillData))
						{
							m_listSpriteSkill[i].gameObject.gameObject.SetActive(true);
							m_listSpriteSkill[i].spriteName = skillData.skillIcon;

							// Skill tooltips are not attached during the tutorial.
							if(NPCAdmin.instance.isTutorial == false)
							{
								SlotIcon skillAbility = m_listSpriteSkill[i].GetComponent<SlotIcon>();
								
								if(skillAbility == null)
								{
									skillAbility = m_listSpriteSkill[i].gameObject.AddComponent<SlotIcon>();
								}
								
								skillAbility.UpdateTooltipInfo((int)skillData.ID, null, true,false);
							}

							if(i ==0)
							{
								m_listLabelSkillLevel[i].text = charKey.skillLevel.ToString();
								GameUtil.SetLabelText(labelEmptyActiveSkill, string.Empty);

							}
							else
							{
								m_listLabelSkillLevel[i].text = charKey.passiveSkillLevel[i -1].ToString();
								GameUtil.SetLabelText(labelEmptyPassiveSkill, string.Empty);
							}
						}
						else
						{
							m_listSpriteSkill[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Recomputes the exp preview, the predicted level and the price. It reads
	/// NPCAdmin.reservedTargetKey, which OnClickNPCCard sets whenever a card becomes the target.
	/// With no materials the bar shows the target's current progress. With materials it adds their
	/// exp and walks the exp table upward to find the level the total reaches.
	/// </summary>
	private void UpdateUpgradeDescription()
	{
		// The event banner is hidden by default and shown only while upgrade event data exists.
		// EventTimer clears that data when the event window ends.
		Obj_SpriteUpgradeEvent.gameObject.SetActive(false);
		
		if( NPCAdmin.instance.m_kUpgradeEventData != null )
		{
			string message = StringManager.GetUIString(eUIString.UISTRING_EVENT_PER);
			string Event_Per = string.Format(message, NPCAdmin.instance.m_kUpgradeEventData.g_fEventPer);
			Event_Per = Event_Per.Replace("\\n", " ");
			
			Obj_SpriteUpgradeEvent.gameObject.SetActive(true);
			Label_UpgradeEvent.text = GameUtil.GetLineFeed(Event_Per);
			
			StopCoroutine(EventTimer());
			StartCoroutine(EventTimer());
		}
		
		if( HasTargetCard() == true )
		{
			int targetLevel = 0;

			// A target already at max level shows a full bar and the MAX text, and the exp math is
			// skipped.
			if( NPCAdmin.reservedTargetKey.iLevel >= NPCAdmin.reservedTargetKey.maxLevel )
			{
				Slider_NextExp.value = 1.0f;
				Label_NextExpPer.text = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
				targetLevel = NPCAdmin.reservedTargetKey.maxLevel;

				isMaxExp = true;
			}
			else
			{
				int npcDefaultLevel = NPCAdmin.reservedTargetKey.iLevel;

				int npcDefaultExp = NPCAdmin.reservedTargetKey.EXP;

				int npcGetExp = npcDefaultExp;

				targetLevel = npcDefaultLevel;

				if( GetMaterialCardCount() <= 0 )
				{
					float fProgress = GameUtil.CalculateNPCExpRatio(NPCAdmin.reservedTargetKey.iLevel, NPCAdmin.reservedTargetKey.maxLevel, NPCAdmin.reservedTargetKey.grade, NPCAdmin.reservedTargetKey.EXP);

					Slider_NextExp.value = fProgress;
					Label_NextExpPer.text = (Convert.ToInt32(fProgress * 100.0f)).ToString() + "%";

					isMaxExp = false;
				}
				else
				{
					// Without an event, every material counts at 1.0x.
					float fEventPer = 1.0f;

					if( NPCAdmin.instance.m_kUpgradeEventData != null )
					{
						fEventPer = NPCAdmin.instance.m_kUpgradeEventData.g_fEventPer;
					}

					GlobalData kGlobalData;
					GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_LevelUpgrade_UseExpPer, out kGlobalData);
					float fUseExpPer = kGlobalData.Value;

					List<CardInfo> listCardInfo = GetMaterialCardInfoList();

					// Per-material base exp sits in consecutive global entries starting at 16, one
					// per grade; a grade 3 material reads entry 16 + 3 - 1 = 18.
					int iGlobalID = 16;

					for( int i = 0; i < listCardInfo.Count; i++ )
					{
						GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)(iGlobalID + listCardInfo[i].card.charKey.grade - 1), out kGlobalData);

						// A material already at its own max level contributes the exp-table
						// threshold for its level and grade instead of its EXP field.
						int iTargetExp = listCardInfo[i].card.charKey.EXP;

						// 해당 레벨에 대한 재료 사용경험치 = 강화 경험치 배율 * (재료 COOKIE 등급정보 + 해당 NPC의 경험치 )

						#region 재료상태 timecheck 792988
						
						if(listCardInfo[i].card.charKey.maxLevel <= listCardInfo[i].card.charKey.iLevel)
						{
							TargetEXP kTargetExp;
							
							if(GameFramework.Instance._TargetEXPTable.GetData((uint)listCardInfo[i].card.charKey.iLevel, out kTargetExp))
							{
								iTargetExp = (int)kTargetExp.Exps[listCardInfo[i].card.charKey.grade - 1];
							}
						}

						#endregion

						// Worked example: base 50, material EXP 150 and fUseExpPer 0.5 give (50 +
						// 150) * 0.5 = 100; with an event rate of 2.0, 200 is added to npcGetExp.
						// The int cast truncates each material's share separately.
						float fExpPer = (kGlobalData.Value + iTargetExp) * fUseExpPer;

						// 다중 재료를 넣게 되면 각각의 경험치를 더한다
						npcGetExp += (int)(fExpPer * fEventPer);
					}

					// 기준점 이상 넘어간다면, 레벨업 시킨다.
					int npcMaxLevel = NPCAdmin.reservedTargetKey.maxLevel;
					// Each TargetEXP entry is compared against the total exp, so it acts as the
					// exp needed to reach that level for the grade. Starting at the current level,
					// the first threshold above npcGetExp puts the NPC one level below it. If no
					// threshold up to max level exceeds the total, the target is predicted to
					// reach max.
					for( int i = npcDefaultLevel; i <= npcMaxLevel; i++ )
					{
						TargetEXP kTargetEXP;
						GameFramework.Instance._TargetEXPTable.GetData((uint)i, out kTargetEXP);

						if( kTargetEXP.Exps[NPCAdmin.reservedTargetKey.grade - 1] > npcGetExp )
						{
							// 현재 목표 레벨까지 경험치의 퍼센티지
							targetLevel = i - 1;
							TargetEXP kPreTargetEXP;
							GameFramework.Instance._TargetEXPTable.GetData((uint)targetLevel, out kPreTargetEXP);
							
							// pre 경험치의 비율과 새로 더해진 경험치를 비교
							float fExpProgress = (npcGetExp - (float)kPreTargetEXP.Exps[NPCAdmin.reservedTargetKey.grade - 1]) / ((float)kTargetEXP.Exps[NPCAdmin.reservedTargetKey.grade - 1] - (float)kPreTargetEXP.Exps[NPCAdmin.reservedTargetKey.grade - 1]);

							// Shows progress within the level reached. With 300 for that level,
							// 600 for the next and npcGetExp 450, (450 - 300) / (600 - 300) = 0.5,
							// shown as "50%".
							Slider_NextExp.value = fExpProgress;
							Label_NextExpPer.text = (Convert.ToInt32(fExpProgress * 100.0f)).ToString() + "%";

							isMaxExp = false;

							break;
						}
						else if( i == npcMaxLevel )
						{
							// Reaching max here is also what sets isMaxExp, which blocks further
							// materials in OnClickNPCCard.
							targetLevel = npcMaxLevel;
							Slider_NextExp.value = 1.0f;
							Label_NextExpPer.text = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);

							isMaxExp = true;
							break;
						}
					}
				}
			}

			UpdateAbilityDescription(targetLevel);

			// Price is the material count times the per-grade unit cost, with no extra card
			// assumed.
			m_iPrice = CalculateUpgradeCost(false);
		}
		else
		{
			// Without a target, the bar and the price drop to zero and UpdateAbilityDescription(0)
			// switches to the notice.
			Slider_NextExp.value = 0.0f;
			Label_NextExpPer.text = "0%";
			
			m_iPrice = 0;

			UpdateAbilityDescription(0);
		}

		SetPrice();
	}

	/// <summary>
	/// Writes m_iPrice to the button with group separators. When the player has less gold than the
	/// cost, the text is wrapped in the label color markup [FF0000]…[-].
	/// </summary>
	private void SetPrice()
	{
		string price = string.Empty; 

		if(RecvGlobalValue.g_kRecvUserData.iGold < m_iPrice)
		{
			price = "[FF0000]"+m_iPrice.ToString("N0")+"[-]";
		}
		else
		{
			price = m_iPrice.ToString("N0");
		}

		GameUtil.SetLabelText(m_labelPrice, price);
	}

	/// <summary>
	/// Polls once a second while the event data exists and the current time lies between its start
	/// and end dates. On leaving that window it clears the event data and redraws the preview, so
	/// the banner hides and materials count at 1.0x. If the data is cleared elsewhere, or NPCAdmin
	/// is gone, it stops without redrawing.
	/// </summary>
	private IEnumerator EventTimer()
	{
		while(true)
		{ // 이벤트가 끝날 때 까지 기다린다
			if(NPCAdmin.instance == null || NPCAdmin.instance.m_kUpgradeEventData == null )
				yield break;

			if((GlobalUtils.GetNowTime(false).CompareTo(NPCAdmin.instance.m_kUpgradeEventData.g_tStartDate) < 0) ||
			   (GlobalUtils.GetNowTime(false).CompareTo(NPCAdmin.instance.m_kUpgradeEventData.g_tEndDate) > 0))
			{
				break;
			}

			yield return new WaitForSeconds(1.0f);
		}

		if(NPCAdmin.instance == null)
			yield break;

		NPCAdmin.instance.m_kUpgradeEventData = null;

		UpdateUpgradeDescription();
	}

	/// <summary>
	/// Sets each list card's enabled state for what a click on it would do next. Without a target a
	/// click picks the target, so locked, main and max-level NPCs are disabled. With a target a
	/// click adds a material, so locked and main NPCs, and NPCs equipped in all party groups, are
	/// disabled. Target and material cards stay enabled so they can be clicked back out, and
	/// isCardSetting makes OnClickNPCCard ignore clicks during this pass.
	/// </summary>
	private void UpdateCardState()
	{
		isCardSetting = true;
		CardInfo targetInfo = GetTargetCardInfo();

		bool hasTarget = targetInfo != null;//true 타겟이 있다.

		foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
		{
			CardInfo cardInfo = item.Value;
			CharKey charKey = cardInfo.card.charKey;

			if( cardInfo.position == Position.Remains )
			{
				bool isEquipAll = GameUtil.IsPartyEquipForAllGroup(charKey.genericID);
				bool isLock = GameUtil.isNpcLock(charKey.genericID);
				bool isMain = false;

				if( item.Value.card.charKey.genericID == RecvGlobalValue.g_iMainNpc )
				{
					isMain = true;
				}

				if( hasTarget == false )
				{	//타겟이 없으며
					bool bIsMaxLevel = GameUtil.IsMaxLevel(charKey);

					bool enable = !isLock && !isMain && !bIsMaxLevel;

					cardInfo.card.EnableCard(enable);
					cardInfo.card.EnableOtherUse(true, false, true);
				}
				else
				{
					bool enable = !isLock && !isEquipAll && !isMain;

					cardInfo.card.EnableCard(enable);
					cardInfo.card.EnableOtherUse(true, true, false);
				}
			}
			else
			{
				cardInfo.card.EnableCard(true);
			}
		}

		isCardSetting = false;

		// Re-sorts the list, because the enabled state decides which group each card joins.
		UpdateRemainsList();
	
	}

	/// <summary>
	/// Rebuilds the order of the remains grid. Every remains card is first detached, then
	/// reattached in a fixed group order, because the grid lays out children in the order they were
	/// parented. Within each group, cards follow the owned list sorted by charSortOption.
	/// </summary>
	private void UpdateRemainsList()
	{
		foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
		{
			CardInfo cardInfo = item.Value;
			
			if( cardInfo.position != Position.Remains )
			{
				continue;
			}
			
			item.Value.card.gameObject.SetActive(true);
			// Detaching to null means each card is appended at the end of the grid's children when
			// it is reparented below.
			cardInfo.card.transform.parent = null;
		}
		
		List<CharKey> sortedSupplyCharList = GameFramework.Instance.GetSortedSupplyCharList(charSortOption);
		
		List<CardInfo> listOnEquipCard = new List<CardInfo>();
		List<CardInfo> listPossibleCard = new List<CardInfo>();
		List<CardInfo> listOnEquipCardDisable = new List<CardInfo>();
		List<CardInfo> listPossibleCardDisable = new List<CardInfo>();
		CardInfo myCardInfo = null;
		
		// For each sorted key, only the matching remains card is placed. Enabled cards go to
		// listPossibleCard and disabled ones to listPossibleCardDisable, while the main NPC is
		// held aside.
		foreach( CharKey supCharKey in sortedSupplyCharList )
		{
			foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
			{
				CardInfo cardInfo = item.Value;
				
				if( cardInfo.position != Position.Remains )
				{
					continue;
				}
				
				if( cardInfo.card.charKey.genericID != supCharKey.genericID )
				{
					continue;
				}
				
				if( cardInfo.card.charKey.genericID == RecvGlobalValue.g_iMainNpc )
				{
					myCardInfo = cardInfo;
					continue;
				}

				NPCData npcData;
				
				if( GameFramework.Instance._NPCTable.GetDataFromTableID(cardInfo.card.charKey.TableID, out npcData) == false )
				{
					continue;
				}
				
				if( npcData.eNpcExtraType == NPCExtraType.EvolutionNpc )
				{
					continue;
				}
				
				if( cardInfo.card.m_active )
				{
					listPossibleCard.Add(cardInfo);
				}
				else
				{
					listPossibleCardDisable.Add(cardInfo);
				}
				
				break;
			}
		}
		
		
		// With no target, the main NPC leads the list. With a target, it moves after the usable
		// cards and just ahead of the disabled ones.
		if( GetTargetCardInfo() == null )
		{
			if( myCardInfo != null )
			{
				myCardInfo.card.transform.parent = remainsGroup;
			}
		}
		
		for( int i = 0; i < listOnEquipCard.Count; i++ )
		{
			listOnEquipCard[i].card.transform.parent = remainsGroup;
		}
		
		for( int i = 0; i < listPossibleCard.Count; i++ )
		{
			listPossibleCard[i].card.transform.parent = remainsGroup;
		}
		
		if( GetTargetCardInfo() != null )
		{
			if( myCardInfo != null )
			{
				myCardInfo.card.transform.parent = remainsGroup;
			}
		}
		
		for( int i = 0; i < listPossibleCardDisable.Count; i++ )
		{
			listPossibleCardDisable[i].card.transform.parent = remainsGroup;
		}
		
		remainsGroup.GetComponent<UIGrid>().Reposition();
		
		// Runs after the grid has laid out the cards in their new order.
		RemainItemClippingSet();
	}

	/// <summary>
	///  강화비용 계산
	/// </summary>
	/// <returns></returns>
	private int CalculateUpgradeCost( bool isFirst = false )
	{
		int iPrice = 0;
		int iGlobalDefalutID = 366;
		int iGlobalIDOffset = 0;

		CardInfo targetCard = GetTargetCardInfo();

		if(targetCard == null)
		{
			return 0;
		}
		
		iGlobalIDOffset = targetCard.card.charKey.grade - 1;
		
		int iDefaultPrice = (int)(GameUtil.GetGlobalValue((GlobalContentsDefine)(iGlobalDefalutID + iGlobalIDOffset)));
		if( isFirst == true )
		{// 첵 계산시에는 1장을 넣었다 가정하고 비용을 계산한다
			iPrice = (GetMaterialCardCount() + 1) * iDefaultPrice;
		}
		else
		{	//materialcard가 없어도 1가는 beta11637에서 받음 
			iPrice = (GetMaterialCardCount()) * iDefaultPrice;
		}
		
		
		return iPrice;
	}
	
	#region event

	/// <summary>
	/// A click on the 3D model acts like a click on the target card, which returns it to the list
	/// and resets the panel.
	/// </summary>
	private void OnClickNpcCardFrom3DObject()
	{
		CardInfo targetCardInfo = GetTargetCardInfo();
		
		if( targetCardInfo != null )
		{
			OnClickNPCCard(targetCardInfo.card);
		}
	}
	
	/// <summary>
	/// Moves a clicked card according to its Position. A list card becomes the target when there is
	/// none, and otherwise becomes a material if the checks pass. A material goes back to the list,
	/// and the target goes back while ResetItems clears everything else. Each path that moves a
	/// card ends by repositioning both grids, redrawing the preview and card states, and refreshing
	/// the NPCAdmin category.
	/// </summary>
	private void OnClickNPCCard( NPCCard npcCard )
	{
		if( isCardSetting == true )
		{
			return;
		}
		
		CardInfo info = FindCardInfo(npcCard);

		if( info.position == Position.Remains )
		{//장착중인 npc 인지를 체크해서 
			if( HasTargetCard() == false )
			{// 강화대상이 비어있을 경우
				// The target is shown at full size at the slot origin, and dragging it no longer
				// scrolls the list.
				info.position = Position.Target;
				info.card.transform.parent = targetGroup;
				info.card.transform.localPosition = Vector3.zero;
				info.card.transform.localScale = Vector3.one;

				info.card.GetComponent<UIDragScrollView>().scrollView = null;

				// Toggling active makes the card's components run OnDisable and OnEnable under the
				// new parent.
				info.card.gameObject.SetActive(false);
				info.card.gameObject.SetActive(true);
				NPCAdmin.reservedTargetKey = info.card.charKey;

				// Captures the target's stats at its current level before any material changes the
				// preview; SetAbilityLabelString compares against them.
				m_kNpcOriginData = NPCUtil.GetNpcDataOnAbilityAdd(NPCAdmin.reservedTargetKey.TableID, NPCAdmin.reservedTargetKey.iLevel, NPCAdmin.reservedTargetKey.enchant, NPCAdmin.reservedTargetKey.iLevelExpandCount);

				NPCAdmin.instance.Reset3DRender(m_kNpcOriginData.GetPrefabs(0), m_kNpcOriginData.iTableID);
			}
			else
			{//npc 강화 재료 카드들이 비어있지 않은 경우
				// When the grid already holds eight materials, the click is ignored.
				if( GetMaterialCardCount() < MAX_MATERIAL_COUNT )
				{// 강화재료가 꽉 차있지 않았을 경우
					CardInfo targetInfo = GetTargetCardInfo();
					bool isNotEnoughGold = false;

					if( NPCAdmin.instance.isTutorial == false )
					{//튜토리얼이 아분 상황에서만 체크한다.
						// The cost is checked as if this card were already added. If the player's
						// gold would not cover it, the buy-gold prompt opens and the card stays in
						// the list. This check is skipped during the tutorial.
						m_iPrice = CalculateUpgradeCost(true);
						
						if( m_iPrice > RecvGlobalValue.g_kRecvUserData.iGold )
						{
							DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
							isNotEnoughGold = true;
						}
					}

					if( isNotEnoughGold == false )
					{
						// The materials already carry the target to max level, so the player is
						// told that max level instead.
						if(isMaxExp == true)
						{
							string message = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_UPGRADE_MATERIAL_MAX_EXP);
							string strNotice = string.Format(message, targetInfo.card.charKey.maxLevel);
							
							DynamicUIManager.ShowMessageBox(strNotice, eMessageBox.MSG_TYPE_OK);
						}
						else
						{
							SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_IN);

							NPCData kNpcData;

							if( GameFramework.Instance._NPCTable.GetDataFromTableID(info.card.charKey.TableID, out kNpcData) == false )
							{
								DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);

								return;
							}

							// The main NPC never becomes a material.
							if( info.card.charKey.genericID == RecvGlobalValue.g_iMainNpc )
							{
								DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTY_MAINCHAR_DESTROY_CAUTION);

								return;
							}

							if(NPCAdmin.instance.isTutorial)
							{
								NPCAdmin.instance.tutorial_guide.NextTutorial();
							}

							info.position = Position.Material;
							info.card.transform.parent = materialGroup;
							info.card.transform.localScale = MaterialCardScale;
							
							info.card.GetComponent<UIDragScrollView>().scrollView = null;

							// Called after the position change, so the new card is included in the
							// material count behind the depth.
							MaterialItemPanelDepth(true, info);

							info.card.gameObject.SetActive(false);
							info.card.gameObject.SetActive(true);
						}
					}
				}
				else
				{//꽉차 있을경우
					return;
				}
			}
		}
		else if( info.position == Position.Material )
		{
			// A material returns to the list at list scale, dragging it scrolls the list again,
			// and its extra panel is removed.
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT);
			info.position = Position.Remains;
			info.card.transform.parent = remainsGroup;
			info.card.transform.localScale = NonTargetCardScale;
			info.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
			
			MaterialItemPanelDepth(false, info);
		}
		else
		{
			// The target returns to the list, and ResetItems then rebuilds all cards, so the
			// materials are dropped too.
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT);
			info.position = Position.Remains;
			info.card.transform.parent = remainsGroup;
			info.card.transform.localScale = NonTargetCardScale;
			info.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();

			ResetItems();
		}

		materialGroup.GetComponent<UIGrid>().Reposition();
		remainsGroup.GetComponent<UIGrid>().Reposition();
	
		UpdateDescription();
		UpdateCardState();
		NPCAdmin.instance.SetCategory();
	}
	
	/// <summary>
	/// When a card is added, every material card gets its own UIPanel with depth MAX_PANEL_DEPTH
	/// minus the material count. With three materials all three are set to 27, and each further add
	/// lowers every material's depth by one. When a card is removed, only that card's panel is
	/// destroyed.
	/// </summary>
	private void MaterialItemPanelDepth( bool isAdd, CardInfo cardInfo )
	{
		if( isAdd )
		{
			List<CardInfo> items = new List<CardInfo>();
			foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
			{
				CardInfo cardInfoItem = item.Value;
				
				if( cardInfoItem.position == Position.Material )
				{
					UIPanel panel = cardInfoItem.card.transform.gameObject.GetComponent<UIPanel>();
					
					if( panel == null )
					{
						panel = cardInfoItem.card.transform.gameObject.AddComponent<UIPanel>();
					}
					
					panel.depth = MAX_PANEL_DEPTH - GetMaterialCardCount();
				}
			}
		}
		else
		{
			UIPanel panel = cardInfo.card.transform.gameObject.GetComponent<UIPanel>();
			if( panel != null )
			{
				Destroy(panel);
			}
		}
	}
	
	/// <summary>
	/// Passes the current target key, or null, to the party status panel and opens it.
	/// </summary>
	private void CloseNextOpen()
	{
		PartyStatusPanel.visiblePartyKey = GetTargetKey();
		SceneMain.OpenPanel(PanelType.PartyStatus);
	}
	
	private void OnClickClear()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

		ResetItems();
	}

	/// <summary>
	/// Switches to the shop scene with the gold category reserved. With no dungeon map panel, the
	/// upgrade panel is stored as SceneMain's reserved panel. Otherwise the map's area and ready
	/// flags are set, the upgrade panel becomes the map's reserved panel, and NPCAdmin's next panel
	/// is set.
	/// </summary>
	private void OnClickGoldBuyConfirmYes()
	{
		if( DungeonMapPanel.instance == null )
		{
			// 항상 골드 상점으로 연결
			SceneMain.reservedPanel = PanelType.NpcUpgrade;
			SceneShop.reservedCategory = ShopCategoryType.Gold;
			GameFramework.Instance.GotoScene("SceneShop");

			return;
		}
		else
		{
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
			DungeonMapPanel.reservedPanel = PanelType.NpcUpgrade;
			NPCAdmin.nextPanel = PanelType.PartyStatus_Info;
			GameFramework.Instance.GotoScene("SceneShop");
		}
	}

	/// <summary>
	/// Validates the request in order. A target must exist and be below max level, and its grade
	/// must be within the open grade limit. At least one material must be chosen, and outside the
	/// tutorial the player's gold must cover m_iPrice. A material at or above the warning grade
	/// first asks for confirmation; otherwise, or after Yes,
	/// UpgradeCheckNotSkillUpMaterialInMaxLevelTarget continues.
	/// </summary>
	private void OnClickUpgradeBtn()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		CardInfo targetInfo = GetTargetCardInfo();

		if( targetInfo == null )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_TARGET_EMPTY);

			return;
		}

		CharKey targetKey = targetInfo.card.charKey;

		// target 레벨이 보유레벨보다 검사.  micro 그리드에 긍한 내용임.
		if( targetKey.iLevel >= targetKey.maxLevel )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_IS_MAX_LEVEL);

			return;
		}
		
		// The grade limit defaults to 6 when the global table has no entry, so a grade 7 target
		// would then be rejected.
		int iAvailLevel = 6;//기본값
		GlobalData kAvailLevel;
		if(GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_ServiceOpenNpcGrade, out kAvailLevel))
		{
			iAvailLevel = kAvailLevel.ValueInt;
		}
		if( iAvailLevel < targetKey.grade )
		{//강화할수 있는 단게를 확인한다.
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UPGRADE_ERROR_86);
			return;
		}

		List<CardInfo> listMaterialCard = GetMaterialCardInfoList();
		
		
		if( listMaterialCard.Count == 0 )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_MATERIAL_EMPTY);
			
			return;
		}

		// 튜토리얼 모드도 아니고 가격이 기준치를 넘어가면
		if( NPCAdmin.instance.tutorial_guide == null && m_iPrice > RecvGlobalValue.g_kRecvUserData.iGold )
		{
			DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);

			return;
		}

		// The warning grade defaults to 4, so any material of grade 4 or higher triggers the
		// prompt. Only one prompt is shown, however many materials qualify.
		int fromGradeWarnning = 0;
		GlobalData gData;
		//계속진행 하시겠습니까? 등급이 % 이상의 NPC는 되돌릴 수 없습니다. //npcupgradewarningnpcgrade

		if(GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_WarnningNpcGrade,out gData))
		{
			fromGradeWarnning = gData.ValueInt;
		}
		else
		{
			fromGradeWarnning = 4;
		}
		
		foreach( CardInfo item in listMaterialCard )
		{
			if( item.card.charKey.grade >= fromGradeWarnning )
			{
				string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_UPGRADE_WARRING_GRADE);
				string strNotice = GameUtil.GetLineFeed(string.Format(message, ((int)(fromGradeWarnning)).ToString()));
				DynamicUIManager.ShowMessageBox(strNotice, eMessageBox.MSG_TYPE_YES_NO, UpgradeCheckNotSkillUpMaterialInMaxLevelTarget);
				
				return;
			}
		}
		
		UpgradeCheckNotSkillUpMaterialInMaxLevelTarget();
	}
	
	/// <summary>
	/// For a max-level target, only skill-up NPCs are accepted as materials. The first other
	/// material stops the upgrade with a notice naming the grade's max level. A material missing
	/// from the NPC table shows an error but the loop goes on, and if nothing stops it,
	/// StartUpgrade runs.
	/// </summary>
	private void UpgradeCheckNotSkillUpMaterialInMaxLevelTarget()
	{
		CardInfo targetInfo = GetTargetCardInfo();
		CharKey targetKey = targetInfo.card.charKey;

		if( targetKey.iLevel >= targetKey.maxLevel )
		{
			List<CardInfo> listMaterialCard = GetMaterialCardInfoList();
			
			foreach( CardInfo item in listMaterialCard )
			{
				NPCData kNpcData;

				if( GameFramework.Instance._NPCTable.GetDataFromTableID(item.card.charKey.TableID, out kNpcData) == false )
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
				}
				else
				{
					if( kNpcData.eNpcExtraType != NPCExtraType.SkillUpNpc )
					{
						int maxLevel = GameUtil.GetGradeMaxLevel(targetKey.grade);
						string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_UPGRADE_NOTSKILLUP_MATERIAL_IN_MAXLEVEL_TARGET);
						string strNotice = GameUtil.GetLineFeed(string.Format(message, maxLevel.ToString()));
						string strBtnYes = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
						string strBtnNo = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
						
						DynamicUIManager.ShowMessageBox(strNotice, eMessageBox.MSG_TYPE_OK);
						return;
					}
				}
			}
		}
		
		StartUpgrade();
	}
	
	private void StartUpgrade()
	{
		StartCoroutine("OnClickUpgrade");
	}
	
	/// <summary>
	/// Sends the upgrade request. RecvGlobalValue.g_bPacketLoad marks a request in flight: a second
	/// call returns while it is set, and the error handlers below clear it. The body carries the
	/// session fields, the target's genericID as destnpc and the materials' genericIDs as srcnpcs.
	/// </summary>
	private IEnumerator OnClickUpgrade()
	{
		if( RecvGlobalValue.g_bPacketLoad == true )
		{
			yield break;
		}

		CardInfo targetCardInfo = GetTargetCardInfo();
		CharKey targetCharKey = targetCardInfo.card.charKey;

		List<CardInfo> materialCardInfoList = GetMaterialCardInfoList();

		DataLoadingIcon.ShowLoadingIcon(true);
		
		GameUtil.NGUI_Button_Enable(UpgradeButton, false);
		RecvGlobalValue.g_bPacketLoad = true;
		
		string protocol = "Packet_NpcStrengthen";
		
		JSONObject kBody = new JSONObject();
		kBody.Add("USERKEY", RecvGlobalValue.g_iUserID);
		kBody.Add("USERDB", RecvGlobalValue.g_iUserDBID);
		kBody.Add("SESSION", RecvGlobalValue.g_iSessionID); 
		kBody.Add("destnpc", targetCharKey.genericID);

		JSONArray kRegNpcList = new JSONArray();

		foreach( CardInfo item in materialCardInfoList )
		{
			kRegNpcList.Add(item.card.charKey.genericID);
		}
		
		kBody.Add("srcnpcs", kRegNpcList);
		
		string body = kBody.ToString();

		WebPacketModule.kInst.SendPacket(protocol, body, Recv_Packet_NpcStrengthen, Recv_Packet_NpcStrengthen_Fail);
	}
	
	/// <summary>
	/// On a transport failure the button and the flag are restored. The retry then runs
	/// OnClickUpgradeBtn, so every check repeats before the request is resent.
	/// </summary>
	private void Recv_Packet_NpcStrengthen_Fail( string packet )
	{
		DataLoadingIcon.ShowLoadingIcon(false);
		
		GameUtil.NGUI_Button_Enable(UpgradeButton, true);
		RecvGlobalValue.g_bPacketLoad = false;
		GameFramework.Instance.RetryCall(OnClickUpgradeBtn);
	}
	
	/// <summary>
	/// During a tutorial, the tutorial end flag 9 is sent before the reply is handled.
	/// </summary>
	private void Recv_Packet_NpcStrengthen( string packet )
	{
		//New Tutorial : update tutorial flag
		if(NPCAdmin.instance.tutorial_guide != null)
		{
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(9);
		}

		StartCoroutine(Recv_Packet_NpcStrengthen_Co(packet));
	}
	
	/// <summary>
	/// Handles the server reply. On errors it re-enables the button and clears the in-flight flag,
	/// except for two exception codes that hand control to ExceptionCall; result 86 shows its own
	/// message, and body result 100 opens the buy-gold prompt. On success it queues the level-up
	/// cutscene and plays the upgrade effect. It then updates the target key, removes the materials
	/// from the owned list, logs the change, stores the new gold total and opens the result panel
	/// before reloading the NPC data.
	/// </summary>
	private IEnumerator Recv_Packet_NpcStrengthen_Co( string packet )
	{
		Debug.Log(packet);
		
		DataLoadingIcon.ShowLoadingIcon(false);
		
		JSONObject jsonObject = JSONObject.Parse(packet);
		
		if( jsonObject == null )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			GameUtil.NGUI_Button_Enable(UpgradeButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			
			yield break;
		}
		
		int iResult = (int)jsonObject.GetNumber("result");
		
		if( iResult < 0 )
		{
			if(iResult == (int)MarbleTcpClient.ErrorCode_Exception.SERVER_ERR_CASH_ERROR)
			{
				GameFramework.Instance.ExceptionCall();
				yield break;
			}
			else if(iResult == (int)MarbleTcpClient.ErrorCode_Exception.SERVER_ERR_NEW_CONNECT)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				yield break;
			}

			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			GameUtil.NGUI_Button_Enable(UpgradeButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			
			yield break;
		}
		else if( iResult == 86 )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UPGRADE_ERROR_86);
			GameUtil.NGUI_Button_Enable(UpgradeButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			
			yield break;
		}

		JSONObject bodyPacket = jsonObject.GetObject("body");
		
		if( bodyPacket == null )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			GameUtil.NGUI_Button_Enable(UpgradeButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			
			yield break;
		}

		int iBodyResult = (int)bodyPacket.GetNumber("result");
		
		if( iBodyResult == 100 )
		{// 골드 부족
			DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO),
			                                eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
			
			GameUtil.NGUI_Button_Enable(UpgradeButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			
			yield break;
		}
		else if( iBodyResult < 0 )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			GameUtil.NGUI_Button_Enable(UpgradeButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			
			yield break;
		}
		
		ActionManager.kInst.Play(eGameEventAction.Action_NpcUpgradeCount);
		
		long iNpcSeq = (long)bodyPacket.GetNumber("seq");
		int iNpcSkillLevel = (int)bodyPacket.GetNumber("npcskilllevel");
		int iNpcLevel = (int)bodyPacket.GetNumber("npclevel");
		int successType = (int)bodyPacket.GetNumber("succ"); // 성공, 실패

		/// upgrade cutscene
		CutScene.NPCLevelUpQueuingBegin();
		CutScene.NPCLevelUpQueuingAdd(bodyPacket, NPCAdmin.reservedTargetKey.TableID);
		CutScene.NPCLevelUpQueuingEnd();
		
		CardInfo targetCardInfo = GetTargetCardInfo();

		// Material keys are collected before the effect plays, while the dictionary still holds
		// the material cards.
		List<CardInfo> materialCardInfoList = GetMaterialCardInfoList();
		List<CharKey> materialCardList = new List<CharKey>();

		foreach( CardInfo materialCard in materialCardInfoList )
		{
			materialCardList.Add(materialCard.card.charKey);
		}

		//   event효과 준비
		EventBackground.SetActive(true);		

		GameUtil.NGUI_Button_Enable(UpgradeButton, true);

		if(NPCAdmin.instance.isTutorial)
		{
			NPCAdmin.instance.tutorial_guide.NextTutorial();
		}
		
		// Waits until the effect panel's coroutine finishes before changing any data.
		yield return StartCoroutine(upgradeEventPanel.Show(targetCardInfo.card.charKey, materialCardList, successType, false));

		#region  ActionManager
		bool isSkillUp = false;
		
		// Compared before ChangeNpcRecvValue and before the target key changes, so the old skill
		// level is still in place.
		if( iNpcSkillLevel > targetCardInfo.card.charKey.skillLevel )
		{
			isSkillUp = true;
		}
		#endregion
		
		RecvGlobalValue.ChangeNpcRecvValue(iNpcSeq, iNpcLevel, iNpcSkillLevel);
		
		CharKey targetKey = null;
		CharKey beforeCharKey = null;
		
		string sListNpcCard = string.Empty;
		int iListNpcCardCount = 0;
		
		foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
		{
			CardInfo cardInfo = item.Value;
			
			if( cardInfo.position == Position.Target )
			{
				if( item.Value.card.charKey.genericID == iNpcSeq )
				{
					// The clone keeps the pre-upgrade values for the result panel and the log,
					// because the target's key is then changed in place.
					beforeCharKey = cardInfo.card.charKey.Clone();
					
					targetKey = cardInfo.card.charKey;
					targetKey.skillLevel = iNpcSkillLevel;
					targetKey.iLevel = iNpcLevel;
				}
			}
			else if( cardInfo.position == Position.Material )
			{
				GameFramework.Instance.RemoveSupplyCharList(item.Key);

				// Prepends each table ID, so IDs 11 then 12 give "11, " and then "12, 11, ".
				sListNpcCard = string.Format("{0}, {1}", item.Value.card.charKey.TableID, sListNpcCard);
				
				iListNpcCardCount++;
			}
		}

		#region 마블로그
		int iusdegold = (int)bodyPacket.GetNumber("usegold");
		int igold = (int)bodyPacket.GetNumber("gold");
		
		ServiceManager.kInst.MarbleLog_NpcUpgrade(beforeCharKey, targetKey, sListNpcCard, iListNpcCardCount, iusdegold, iBodyResult, isSkillUp);
		
		// Gold is taken from the server reply rather than computed locally.
		RecvGlobalValue.g_kRecvUserData.iGold = igold;
		#endregion

		UpgradeResultPanel resultPanel = null;

		if( targetKey != null )
		{
			UpgradeResultPanel.resultCategory = NPCAdminCategory.Upgrade;
			NPCAdmin.reservedTargetKey = targetKey;
			resultPanel = GameObject.Instantiate(upgradeResultPanelPrefab) as UpgradeResultPanel;

			resultPanel.ShowResult(targetKey, beforeCharKey, successType, isSkillUp, null, false, GameUtil.IsMaxLevel(targetKey));
		}

		int iLevel = targetKey.iLevel;
		RecvGlobalValue.g_bNeedRefreshInfo = true;

		// The level-up action is played only for NPCs that started below level 30.
		int oldLv = beforeCharKey.iLevel;
		// 레벨 30이상 넘어 갈때는 불러주지 않는다.
		if(oldLv < 30)
		{
			ActionManager.kInst.Play(eGameEventAction.Action_Troop_Levelup, iLevel);
		}
		
		// Waits frame by frame while the shared in-flight flag is still set, then clears it and
		// reloads the NPC data. UpgradeCompleteNextFunc reopens the panel on the upgraded target.
		while( RecvGlobalValue.g_bPacketLoad )
		{
			yield return null;
		}

		RecvGlobalValue.g_bPacketLoad = false;
		NPCAdmin.instance.NpcReLoad(UpgradeCompleteNextFunc);

		if(NPCAdmin.instance.isTutorial)
		{
			yield return new WaitForSeconds(1f);
			// After one second, the tutorial step two ahead is pointed at the result panel's close
			// button before the tutorial advances.
			NPCAdmin.instance.tutorial_guide.tutorialList[NPCAdmin.instance.tutorial_guide.tutorial_Index+2].button_Background = resultPanel.CloseButton;
			NPCAdmin.instance.tutorial_guide.NextTutorial();
		}
		else
		{
			DynamicUIManager.ShowSmartPopup_NpcGrowntReady();
		}
	}

	/// <summary>
	/// Runs after the NPC reload. It refreshes the top menu and reopens the panel with the upgraded
	/// target, which is selected again unless it reached max level.
	/// </summary>
	private void UpgradeCompleteNextFunc()
	{
		TopMenuPanel.UpdateUI();
		ShowPanel(NPCAdmin.reservedTargetKey);
		NPCAdmin.m_bNeedModelRefresh = true;
	}

	/// <summary>
	/// Hides the event background and advances any tutorial; a max-level target also closes the NPC
	/// admin view.
	/// </summary>
	private void ResultOff()
	{
		EventBackground.SetActive(false);

		if(NPCAdmin.instance.tutorial_guide != null)
		{
			NPCAdmin.instance.tutorial_guide.NextTutorial();
		}
		
		if( GameUtil.IsMaxLevel(NPCAdmin.reservedTargetKey) == true )
		{
			NPCAdmin.instance.OnButtonClose();
		}
	}
	#endregion

	#region Get
	
	/// <summary>
	/// Linear search for the entry whose charKey equals the card's charKey; returns null when none
	/// matches.
	/// </summary>
	private CardInfo FindCardInfo( NPCCard card )
	{
		foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
		{
			if( item.Value.card.charKey == card.charKey )
			{
				return item.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first Target entry. OnClickNPCCard assigns Target only when none exists, so
	/// there is at most one.
	/// </summary>
	private CardInfo GetTargetCardInfo()
	{
		foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
		{
			if( item.Value.position == Position.Target )
			{
				return item.Value;
			}
		}

		return null;
	}

	private CharKey GetTargetKey()
	{
		CardInfo targetInfo = GetTargetCardInfo();

		if( targetInfo == null )
		{
			return null;
		}

		return targetInfo.card.charKey;
	}
	
	private bool HasTargetCard()
	{
		return GetTargetCardInfo() != null;
	}

	/// <summary>
	/// Builds a new list on each call, so GetMaterialCardCount scans the whole dictionary and
	/// callers may change the list freely.
	/// </summary>
	private List<CardInfo> GetMaterialCardInfoList()
	{
		List<CardInfo> list = new List<CardInfo>();

		foreach( KeyValuePair<long, CardInfo> item in cardInfoDictionary )
		{
			if( item.Value.position == Position.Material )
			{
				list.Add(item.Value);
			}
		}

		return list;
	}

	private int GetMaterialCardCount()
	{
		return GetMaterialCardInfoList().Count;
	}
	#endregion

	#region UI Delegate

	private void OnButtonHelp()
	{
	}

	private void OnButtonDescription()
	{
		if( NPCAdmin.instance.tutorial_guide != null )
		{
			NPCAdmin.instance.tutorial_guide.NextTutorial();
		}
	}
	#endregion

	#region UI_FUNCTION
	/// <summary>
	/// Scrolls the party list left so target comes into view. When its index times cellWidth
	/// exceeds the panel's clip width (z of baseClipRegion), the list moves by whole cells. Index
	/// 10 with cells 100 wide and a clip width of 800 gives 1000 &gt; 800, so (1000 - 800) / 100 =
	/// 2 cells and a move of -200 on x.
	/// </summary>
	private void PartyListScrollMove( Transform target )
	{
		UIPanel uiPanel = GameUtil.FindChildRecursiveType<UIPanel>(base.transform, "Group_PartyList/Panel_PartyList");
		if( uiPanel == null )
		{
			return;
		}

		UIScrollView uiSliderScrollView = uiPanel.GetComponent<UIScrollView>();
		if( uiSliderScrollView == null )
		{
			return;
		}

		UIGrid uiGrid = GameUtil.FindChildRecursiveType<UIGrid>(uiPanel.transform, "Grid");
		if( uiGrid == null )
		{
			return;
		}
		
		int iIndex = uiGrid.GetIndex(target);

		float fCellWidth = uiGrid.cellWidth;

		if( (iIndex * fCellWidth) > uiPanel.baseClipRegion.z )
		{
			int iScrollCount = (int)((iIndex * fCellWidth - uiPanel.baseClipRegion.z) / fCellWidth);

			Vector3 vPostion = new Vector3(-(fCellWidth * iScrollCount), 0.0f, 0.0f);

			uiSliderScrollView.MoveRelative(vPostion);
		}
	}

	/// <summary>
	/// Fills the captions, titles and button labels with localized strings. Awake calls it last,
	/// after label_NonTargetText and the caption labels are found.
	/// </summary>
	private void SetLabelString()
	{
		arrAbillityCaptionLabel[(int)AbilityIndex.MaxHP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
		arrAbillityCaptionLabel[(int)AbilityIndex.MaxMP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
		arrAbillityCaptionLabel[(int)AbilityIndex.AttackSpeed].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
		arrAbillityCaptionLabel[(int)AbilityIndex.AttackPhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
		arrAbillityCaptionLabel[(int)AbilityIndex.DefensePhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
		arrAbillityCaptionLabel[(int)AbilityIndex.AttackMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
		arrAbillityCaptionLabel[(int)AbilityIndex.DefenseMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
		arrAbillityCaptionLabel[(int)AbilityIndex.Property].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

		Transform tPartyList = base.transform.Find("Group_PartyList");
		tPartyList.Find("Label_Title").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_NPCLIST_CAPTION);
		Transform tMenu = base.transform.Find("Group_Menu");
		tMenu.Find("Button_Clear/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_RESET);
		tMenu.Find("Button_Upgrade/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_UPGRADE);

		UILabel labelTable = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_MaterialList/Label");
		GameUtil.SetLabelText(labelTable, StringManager.GetUIString(eUIString.UISTRING_MATERIAL_NPC));
		UILabel labelActiveSkill = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Description/Group_Skill/Label_ActiveSkill");
		GameUtil.SetLabelText(labelActiveSkill, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_ACTIVE_SKILL));
		UILabel labelPassiveSkill= GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Description/Group_Skill/Label_PassiveSkill");
		GameUtil.SetLabelText(labelPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_PASSIVE_SKILL));

		label_NonTargetText.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUE_NONTARGET_NOTICE);
	}
	#endregion
}
