/*
 * Runs a screen where the player chooses one NPC card as the target, adds a matching material
 * card, and pays gold to send a level-expansion request to the server. Each card spawned from the
 * supply list lives in cardInfoDictionary with a Position for the target slot, the material grid
 * or the remaining list. Clicks move cards between these, then re-run the enable rules, the stat
 * display and the sorted remaining list. Awake must run before ShowPanel. On success the reply
 * reloads NPC data, plays the effect coroutine, shows the result and reopens the panel on the new
 * key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LevelExpandPanel : MonoBehaviour
{
	// Ability Index
	private enum AbilityIndex
	{
		MaxHP = 0,
		MaxMP,
		AttackSpeed,
		AttackPhysical,
		DefensePhysical,
		AttackMagical,
		DefenseMagical,
		Property,

		/// <summary>
		/// Count is not a stat row: it sizes abilityCaptionLabels and abilityLabels, so any new
		/// stat must be added above it to get a label pair.
		/// </summary>
		Count
	};

	/// <summary>
	/// Sets both the length of the four material-slot widget arrays below and the number of
	/// material cards the expand button requires; GetMaterialCardCount is compared against it in
	/// the enable rules and in OnClickLevelExpandBtn.
	/// </summary>
	public static int	MAX_MATERIAL_COUNT	= 1;
	/// <summary>
	/// A card whose iLevelExpandCount has reached this value counts as fully expanded and is not
	/// enabled as a target or as a material in the remaining list.
	/// </summary>
	private static int	MAX_LEVEL_EXPAND	= 5;
	private static int TOTAL_MAX_LEVEL = 40;
	

	private Transform	abilityDescriptionGrid;
	private UILabel[]	abilityCaptionLabels;
	private UILabel[]	abilityLabels;
	private UISlider Slider_NextExp;
	private UILabel Label_NextExpPer;

	private Transform materialGrid;
	private Transform targetGroup;
	private Transform remainsGrid;

	private enum Position { Target, Material, Remains };
	/// <summary>
	/// Pairs a spawned card with the slot it occupies; Position drives every selection rule, while
	/// the card's transform parent and scale are changed alongside it so the screen shows the same
	/// thing.
	/// </summary>
	private class CardInfo
	{
		public NPCCard card;
		public Position position;
	}
	/// <summary>
	/// Keyed by CharKey.genericID, so each character has at most one card; ResetItemList clears it
	/// and refills it from the supply list.
	/// </summary>
	private Dictionary<long, CardInfo> cardInfoDictionary = new Dictionary<long, CardInfo>();

	private CharSortOption		charSortOption;

	/// <summary>
	/// Static so the chosen sort order outlasts this panel instance; SetSortPopUpList uses each
	/// value's integer as an index into its popup's items.
	/// </summary>
	public static PopupListValue1	g_kSortValue1;
	public static PopupListValue2	g_kSortValue2;
	private UIPopupList      m_popupSortList1;
	private UIPopupList      m_popupSortList2;

	private GameObject			LevelExpandButton;
	private GameObject			ClearButton;
	private UILabel				m_labelPrice;

	/// <summary>
	/// One widget per material slot, found in Awake by index suffix; if a slot's background sprite
	/// is not found, the other three entries for that slot stay null.
	/// </summary>
	UISprite[] MaterialBG = new UISprite[MAX_MATERIAL_COUNT];
	UISprite[] MaterialBG_Plus = new UISprite[MAX_MATERIAL_COUNT];
	UILabel[] MaterialLabel_Grade = new UILabel[MAX_MATERIAL_COUNT];
	UILabel[] MaterialLabel_Level = new UILabel[MAX_MATERIAL_COUNT];

	/// <summary>
	/// Gold price of the current expansion, filled from the global table when a target is chosen
	/// and reset to zero when it is removed; compared with the player's gold before the request is
	/// sent.
	/// </summary>
	private int levelExpandCost;
	private LevelExpendEventPanel levelExpendEventPanel;

	/// <summary>
	/// Key of the target at selection time; on a successful reply it is cloned into
	/// LevelExpandTargetOldKey so the result panel can compare before and after.
	/// </summary>
	private CharKey LevelExpandTargetKey;
	private CharKey LevelExpandTargetOldKey;
	private NPCCard MainTargetCard;

	/// <summary>
	/// True only while LevelExpandNpcMaterialListSet is enabling or disabling cards, so
	/// OnClickNPCCard ignores clicks raised during that pass.
	/// </summary>
	private bool isCardSetting;

	private Transform Group_Info;
	private UILabel label_Lv;
	private UILabel label_MaxLv;
	private UILabel label_Enchant;
	private UILabel label_NpcName;
	private UISprite sprite_Class;
	private UISprite sprite_ClassBG;
	private UILabel label_Class;
	private UILabel label_NonTargetText;

	/// <summary>
	/// These four are filled when the request is sent or answered and read by the success branch to
	/// log the gold spent, the target and the material keys.
	/// </summary>
	private int usedgold_Log;
	private long m_lResultNpcGenericID;
	private CharKey TargetNpc;
	private List<CharKey> materialCharKeyListForLog;
	
	/// <summary>
	/// Cards in the remaining list are drawn at 0.75 and materials at 0.8; the target is set back
	/// to full scale.
	/// </summary>
	private Vector3 NonTargetCardScale = new Vector3(0.75f, 0.75f, 1f);
	private Vector3 MaterialCardScale = new Vector3(0.8f, 0.8f, 1f);
	
	private void Awake()
	{
		abilityDescriptionGrid = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description/Grid_Ability");

		abilityCaptionLabels = new UILabel[(int)AbilityIndex.Count];
		abilityLabels = new UILabel[(int)AbilityIndex.Count];
		for (AbilityIndex i = AbilityIndex.MaxHP; i < AbilityIndex.Count; i++)
		{
			// The child name is the stat index plus one as two digits: MaxHP (0) finds Label_01_0
			// for the caption and Label_01_1 for the value, Property (7) finds Label_08_0 and
			// Label_08_1.
			abilityCaptionLabels[(int)i] = GameUtil.FindChildRecursiveType<UILabel>(abilityDescriptionGrid, "Label_" + ((int)(i + 1)).ToString("00") + "_0");
			abilityLabels[(int)i] = GameUtil.FindChildRecursiveType<UILabel>(abilityDescriptionGrid, "Label_" + ((int)(i + 1)).ToString("00") + "_1");
		}

		Slider_NextExp = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_Description/ProgressNextExp");
		Label_NextExpPer = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/ProgressNextExp_Label");

		Group_Info = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description/Group_Info");
		label_Lv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_Lv");
		label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_MaxLv");
		label_Enchant = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_Enchant");
		label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_NpcName");
		label_Class = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_Class");
		sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Description/Group_Info/Sprite_ClassIcon");
		sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Description/Group_Info/Sprite_BackGround");

		label_NonTargetText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_NonTarget");
		// The no-target notice starts hidden; ShowNotTargetDescription toggles it against the stat
		// rows.
		label_NonTargetText.gameObject.SetActive(false);

		materialGrid = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_MaterialList/Grid");
		for(int i =0; i< MAX_MATERIAL_COUNT; i++)
		{
			MaterialBG[i] = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_MaterialList/Grid_Empty/Sprite_CardBackground_" + i.ToString());
			
			if(MaterialBG[i] != null)
			{
				MaterialBG_Plus[i] = GameUtil.FindChildRecursiveType<UISprite>(MaterialBG[i].transform, "Sprite_Plus_" + i.ToString());
				MaterialLabel_Grade[i] = GameUtil.FindChildRecursiveType<UILabel>(MaterialBG[i].transform, "Label_Grade_" + i.ToString());
				MaterialLabel_Level[i] = GameUtil.FindChildRecursiveType<UILabel>(MaterialBG[i].transform, "Label_Level_" + i.ToString());



				// Slot placeholders stay hidden until a target is chosen and showGradeCountUI
				// turns them on.
				MaterialBG[i].gameObject.SetActive(false);
			}
		}				

		targetGroup = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Target/Group_TargetMain");

		remainsGrid = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyList/Panel_PartyList/Grid");

		ClearButton = transform.FindChild("Group_Menu").FindChild("Button_Clear").gameObject;

		LevelExpandButton = transform.FindChild("Group_Menu").FindChild("Button_LevelExpends").gameObject;
		m_labelPrice = LevelExpandButton.transform.FindChild("Label_price").GetComponent<UILabel>();
		// Shows a price of 0 until a target card sets the cost.
		SetPrice(0);

		m_popupSortList1 = GameUtil.FindChildRecursiveType<UIPopupList>(this.transform, "Group_PartyList/Group_Sort/Popup_Sort1");
        m_popupSortList2 = GameUtil.FindChildRecursiveType<UIPopupList>(this.transform, "Group_PartyList/Group_Sort/Popup_Sort2");
		levelExpendEventPanel = transform.Find("Panel_LevelExpendEvent").GetComponent<LevelExpendEventPanel>();
		// The effect panel stays hidden until StartLevelExpandEffect runs its Show coroutine.
		levelExpendEventPanel.gameObject.SetActive(false);

        // Both calls depend on the lookups above: the popups, the label arrays, LevelExpandButton
        // and label_NonTargetText must already be found, so these stay last.
        SetSortPopUpList();

		SetLabelString();
	}

	/// <summary>
	/// Opens the panel, rebuilds every card and, when given a key, preselects the matching card as
	/// target only if it passes the same fully-grown check that enables cards in the remaining
	/// list.
	/// </summary>
	public void ShowPanel(CharKey targetKey)
	{
		gameObject.SetActive(true);

		// A click on the 3D model is routed to OnClickNpcCardFrom3DObject, which acts like
		// clicking the current target card.
		NPCAdmin.instance.modelObjectClickFunc = OnClickNpcCardFrom3DObject;
		levelExpandCost = 0;

		// The two resets return existing cards to the remaining grid, whose children are then
		// destroyed, before ResetItemList clears the dictionary and spawns fresh cards; the loop
		// below therefore sees only new cards, all in Remains.
		ResetCardInfoList();
		ResetMaterialCardInfoList();
		ResetItemList();
		showGradeCountUI(true);

		if(targetKey != null)
		{
			foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
			{
				if (card.Value.card.charKey.genericID == targetKey.genericID)
				{
					// reservedTargetKey is set from the matching card even when the checks below
					// leave it unselected.
					NPCAdmin.reservedTargetKey = card.Value.card.charKey;

					bool serviceMaxGrade = GameUtil.IsServiceMaxGrade(targetKey);
					bool isGradeMaxLevel = GameUtil.IsGradeMaxLevel(targetKey);
					bool isUpgradeMax = targetKey.iLevelExpandCount >= MAX_LEVEL_EXPAND;
					bool isMaxlevel = GameUtil.IsMaxLevel(targetKey);
					bool canLevelExpend = false;
					NPCData tableData;
					if (GameFramework.Instance._NPCTable.GetDataFromTableID(targetKey.TableID, out tableData))
					{
						// All four must hold: service max grade, at that grade's max level, at its
						// own max level, and expand count below MAX_LEVEL_EXPAND; with an expand
						// count of 5, isUpgradeMax is true and the card is not preselected.
						canLevelExpend = serviceMaxGrade && isGradeMaxLevel && !isUpgradeMax && isMaxlevel;
						if(canLevelExpend)
							OnClickNPCCard(card.Value.card);
					}

				}
			}
		}

		// Runs the enable rules again because a preselected target changes which remaining cards
		// are valid materials.
		LevelExpandNpcMaterialListSet();
		UpdateAbilityDescription();		
	}
	/// <summary>
	/// Hides every material-slot placeholder, then, unless init is true, shows the first count of
	/// them labelled with the grade and that grade's max level from GameUtil.GetGradeMaxLevel; a
	/// count of 3 is capped to MAX_MATERIAL_COUNT, so with 1 only slot 0 is shown.
	/// </summary>
	private void showGradeCountUI(bool init = false, int count = 0, int iMaxLevel = 0, int iGrade = 0)
	{
		for(int i = 0; i < MaterialBG.Length; i++)
		{
			MaterialBG[i].gameObject.SetActive(false);
			MaterialBG_Plus[i].gameObject.SetActive(false);
			MaterialLabel_Grade[i].gameObject.SetActive(false);
			MaterialLabel_Level[i].gameObject.SetActive(false);
		}

		if(init)
		{
			return;
		}

		if(count >= MAX_MATERIAL_COUNT)
		{
			count = MAX_MATERIAL_COUNT;
		}

		for(int i = 0; i <count; i++)
		{
			MaterialBG[i].gameObject.SetActive(true);
			MaterialBG_Plus[i].gameObject.SetActive(true);
			MaterialLabel_Grade[i].gameObject.SetActive(true);
			MaterialLabel_Level[i].gameObject.SetActive(true);

			MaterialLabel_Grade[i].text = iGrade.ToString() + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_GRADE);
			MaterialLabel_Level[i].text = GameUtil.GetGradeMaxLevel(iGrade) + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL);
		}
	}
	/// <summary>
	/// Moves every card into the remaining grid and then destroys that grid's children, which by
	/// then include all spawned cards; the dictionary still holds those references, so
	/// ResetItemList has to follow to clear it.
	/// </summary>
	private void ResetCardInfoList()
	{
		foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
		{
			card.Value.position = Position.Remains;

			card.Value.card.transform.parent = remainsGrid;
			card.Value.card.transform.localPosition = Vector3.zero;
			card.Value.card.transform.localScale = NonTargetCardScale;
				
			// Cards in the remaining list scroll that grid's scroll view when dragged; the target
			// card has this set to null.
			card.Value.card.GetComponent<UIDragScrollView>().scrollView = remainsGrid.GetComponent<UIScrollView>();
		}

		GlobalUtils.DeleteAllChild(remainsGrid);
	}

	/// <summary>
	/// Moves only material cards back to Remains, leaving any target where it is.
	/// </summary>
	private void ResetMaterialCardInfoList()
	{
		foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
		{
			if (card.Value.position == Position.Material)
			{
				card.Value.position = Position.Remains;

				card.Value.card.transform.parent = remainsGrid;
				card.Value.card.transform.localPosition = Vector3.zero;
				card.Value.card.transform.localScale = NonTargetCardScale;
				
				card.Value.card.GetComponent<UIDragScrollView>().scrollView = remainsGrid.GetComponent<UIScrollView>();
			}
		}
	}

	/// <summary>
	/// Clears the dictionary and spawns one card per supply character, skipping a repeat of a
	/// genericID already added, then runs the enable rules and resets the 3D preview.
	/// </summary>
	private void ResetItemList()
	{
		cardInfoDictionary.Clear();

		NPCAdmin.instance.ResetCamera();
	    foreach(CharKey charkey in GameFramework.Instance.supplyCharList)
        {
	        // 이미 있는 카드의 경우에는 더하지 않으면서
	        if (cardInfoDictionary.ContainsKey(charkey.genericID))
	        {
	            continue;
	        }
	        // 리스트에 그린다
	        GameObject item = Instantiate(NPCAdmin.instance.m_objNpcCardPrefab) as GameObject;

			// Puts the new card on the same layer as the list it joins so it is drawn with the
			// rest of the grid.
			GlobalUtils.SetLayer(item, remainsGrid.gameObject.layer);

			item.transform.parent = remainsGrid;
		    item.transform.localScale = NonTargetCardScale;
			
			ClippingScrollItem clippingUnit = item.GetComponent<ClippingScrollItem>();
			// RemainItemClippingSet later sends ActiveByClipping to every grid child, which this
			// component can receive.
			if (clippingUnit == null)
				item.AddComponent<ClippingScrollItem>();

		    NPCCard npcCard = item.GetComponent<NPCCard>();
		    if (npcCard == null)
		    {
			    npcCard = item.AddComponent<NPCCard>();
		    }
		    npcCard.charKey = charkey;
		    // Each spawned card sends its clicks to OnClickNPCCard; cards are recreated on each
		    // rebuild rather than reused.
		    npcCard.clickHandler += OnClickNPCCard;           
            npcCard.EnableCard(true);
            npcCard.EnableTooltip(false);

			CardInfo cardInfo = new CardInfo();
			cardInfo.card = npcCard;
			cardInfo.position = Position.Remains;
			cardInfoDictionary.Add(charkey.genericID, cardInfo);
		}
		remainsGrid.GetComponent<UIGrid>().Reposition();

		// Applies the no-target enable rules to the new cards; UpdateRemainsList at its end sorts
		// them into the grid.
		LevelExpandNpcMaterialListSet();

		NPCAdmin.instance.Reset3DRender(string.Empty, 0);
		NPCAdmin.instance.Set3DSprites(null);
	}

	/// <summary>
	/// With a target present this removes it through the target branch of OnClickNPCCard; with no
	/// target it does nothing.
	/// </summary>
	private void OnClickNpcCardFrom3DObject()
	{
		CardInfo cardInfo = GetTargetCardInfo();
		if (cardInfo != null)
			OnClickNPCCard(cardInfo.card);
	}

	/// <summary>
	/// Returns the first card in Target; there is at most one, since a card becomes Target only
	/// while HasTargetCard is false.
	/// </summary>
	private CardInfo GetTargetCardInfo()
	{
		foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
		{
			if (card.Value.position == Position.Target)
				return card.Value;
		}
		return null;
	}

	private bool HasTargetCard()
	{
		return (GetTargetCardInfo() != null);
	}

	/// <summary>
	/// Acts on the card's current Position: a remaining card becomes the target when none exists,
	/// otherwise a material; a material goes back to the remaining list; the target is removed and
	/// the whole list rebuilt.
	/// </summary>
	private void OnClickNPCCard(NPCCard npcCard)
	{
		if (isCardSetting)
			return;

		CardInfo cardInfo = FindCardInfo(npcCard);
		if (cardInfo.position == Position.Remains)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_IN);

			if (!HasTargetCard())
			{
				// 대상 카드 추가
				NPCData tableData;
				// A target needs both its table row and its unique data; if either lookup fails
				// the card-in sound plays but nothing else changes.
				if (!GameFramework.Instance._NPCTable.GetDataFromTableID(cardInfo.card.charKey.TableID, out tableData))
					return;

				NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(tableData.iUnique);
				if (uniqueData == null)
					return;

				cardInfo.position = Position.Target;

				cardInfo.card.transform.parent = targetGroup;
				cardInfo.card.transform.localPosition = Vector3.zero;

				cardInfo.card.transform.localScale = Vector3.one;


				cardInfo.card.GetComponent<UIDragScrollView>().scrollView = null;
				
				LevelExpandTargetKey = cardInfo.card.charKey;
				NPCAdmin.reservedTargetKey = cardInfo.card.charKey;
				MainTargetCard = npcCard;

				// The price depends on how many expansions the target already has; see
				// LevelExpandUsedGoldSet.
				LevelExpandUsedGoldSet(cardInfo.card.charKey.iLevelExpandCount);

				// Shows one material placeholder labelled with the target's grade.
				showGradeCountUI(false, 1, cardInfo.card.charKey.maxLevel, cardInfo.card.charKey.grade);				

				// Loads the target's first prefab into the 3D preview and sets its sprites from
				// the reserved key.
				NPCAdmin.instance.Reset3DRender(tableData.GetPrefabs(0), tableData.iTableID);
				NPCAdmin.instance.Set3DSprites(NPCAdmin.reservedTargetKey);
			}
			else
			{
				// 재료 카드 추가
				cardInfo.position = Position.Material;

				
				// No localPosition reset is needed here because materialGrid is repositioned
				// below.
				cardInfo.card.transform.parent = materialGrid;
				cardInfo.card.transform.localScale = MaterialCardScale;
			}
		}
		else if (cardInfo.position == Position.Material)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT);
			// 재료 카드 삭제
			cardInfo.position = Position.Remains;
			cardInfo.card.transform.parent = remainsGrid;
			cardInfo.card.transform.localPosition = Vector3.zero;
			cardInfo.card.transform.localScale = NonTargetCardScale;
			
			cardInfo.card.GetComponent<UIDragScrollView>().scrollView = remainsGrid.GetComponent<UIScrollView>();
		}
		else
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT);
			// Hides the material placeholders before the target is taken out.
			showGradeCountUI(true);
			// 대상 카드 삭제
			cardInfo.position = Position.Remains;
			cardInfo.card.transform.parent = remainsGrid;
			cardInfo.card.transform.localScale = NonTargetCardScale;

			cardInfo.card.GetComponent<UIDragScrollView>().scrollView = remainsGrid.GetComponent<UIScrollView>();

			MainTargetCard = null;

			levelExpandCost = 0;
			SetPrice(0);

			UpdateAbilityDescription();

			// 완전히 다시 만들기
			ResetCardInfoList();
			ResetMaterialCardInfoList();
			ResetItemList();	

			return;
		}
		// Turning the card off and on makes Unity run its OnDisable and OnEnable handlers after
		// the move.
		cardInfo.card.gameObject.SetActive(false);
		cardInfo.card.gameObject.SetActive(true);

		materialGrid.GetComponent<UIGrid>().Reposition();
		remainsGrid.GetComponent<UIGrid>().Reposition();

		UpdateAbilityDescription();

		// Runs after both grids are repositioned so each card's clipping state reflects its new
		// place.
		RemainItemClippingSet();
		LevelExpandNpcMaterialListSet();
		NPCAdmin.instance.SetCategory();
	}

	/// <summary>
	/// Recomputes which remaining cards can be clicked. Without a target a card must be service max
	/// grade, at grade max level, at its own max level and below MAX_LEVEL_EXPAND; with a target it
	/// must share the target's TableID and the material slots must not be full, and its own max
	/// level is not checked.
	/// </summary>
	private void LevelExpandNpcMaterialListSet()
	{
		isCardSetting = true;

		CardInfo targetCardInfo = GetTargetCardInfo();
		bool haveTargetCard = (targetCardInfo != null);
		NpcUniqueData uniqueData = null;
		if (haveTargetCard)
		{
			uniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(targetCardInfo.card.charKey.TableID));
		}

		foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
		{
			CardInfo cardInfo = card.Value;
			CharKey charkey = cardInfo.card.charKey;
			if (cardInfo.position == Position.Remains)
			{
				bool serviceMaxGrade = GameUtil.IsServiceMaxGrade(charkey);
				bool isGradeMaxLevel = GameUtil.IsGradeMaxLevel(charkey);
				bool isUpgradeMax = charkey.iLevelExpandCount >= MAX_LEVEL_EXPAND;
				bool isMaxlevel = GameUtil.IsMaxLevel(charkey);
		        bool isSelectEnable = false;
				if (!haveTargetCard)
				{
					// 대상이 없을 경우 대처
		            NPCData tableData;
		            // A card whose table row is missing keeps whatever enable state it already
		            // had.
		            if (!GameFramework.Instance._NPCTable.GetDataFromTableID(charkey.TableID, out tableData))
			            continue;

					isSelectEnable = (serviceMaxGrade && isMaxlevel && isGradeMaxLevel && !isUpgradeMax);

					cardInfo.card.EnableCard(isSelectEnable);
					cardInfo.card.EnableOtherUse(true);
				}
				else
				{
					// With MAX_MATERIAL_COUNT at 1, choosing one material disables every other
					// remaining card; removing it re-enables matching cards on the next pass.
					bool isMaterialFull = (GetMaterialCardCount() >= MAX_MATERIAL_COUNT);
					bool isSameCharacter = (card.Value.card.charKey.TableID == targetCardInfo.card.charKey.TableID);

					isSelectEnable = serviceMaxGrade && isSameCharacter && isGradeMaxLevel && !isMaterialFull && !isUpgradeMax;

					cardInfo.card.EnableCard(isSelectEnable);
					cardInfo.card.EnableOtherUse(true);
				}
			}
			else
		    {
			    // Target and material cards stay enabled so they can be clicked again to take them
			    // out.
			    cardInfo.card.EnableCard(true);
		    }
		}

		// Cleared before UpdateRemainsList so clicks are accepted again once the cards are sorted.
		isCardSetting = false;

		UpdateRemainsList();
	}

	private int GetMaterialCardCount()
	{
		return GetMaterialCardInfoList().Count;
	}

	/// <summary>
	/// Collects the keys of material cards in dictionary order; used for the count, the request's
	/// srcnpcs array, the log and the effect panel.
	/// </summary>
	private List<CharKey> GetMaterialCardInfoList()
	{
		List<CharKey> list = new List<CharKey>();
		foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
		{
			if (card.Value.position == Position.Material)
				list.Add(card.Value.card.charKey);
		}
		return list;
	}

	/// <summary>
	/// Children without an ActiveByClipping receiver are skipped because of DontRequireReceiver.
	/// </summary>
	private void RemainItemClippingSet()
	{
		for (int i = 0; i < remainsGrid.childCount; i++)
			remainsGrid.GetChild(i).SendMessage("ActiveByClipping", SendMessageOptions.DontRequireReceiver);			
	}
	/// <summary>
	/// Reads the cost from the global table at a key offset by the current expansion count, so a
	/// count of 2 reads key 394. With no target or no row, levelExpandCost keeps its previous
	/// value, which is then shown.
	/// </summary>
	private void LevelExpandUsedGoldSet(int iLevelExpand)
	{
		if (HasTargetCard())
		{
			// 레벨 확장 골드
			int Key = 392 + iLevelExpand;
			GlobalData tableData;
		    if(GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)Key, out tableData) == true)
		    {
			    levelExpandCost = (int)tableData.Value;
		    }
		}
			
		SetPrice(levelExpandCost);
	}
	/// <summary>
	/// Formats with group separators and wraps the text in NGUI colour tags when gold is short: a
	/// price of 12000 with 5000 gold shows [FF0000]12,000[-] under an English culture.
	/// </summary>
	private void SetPrice(int iPrice)
	{
		string text = string.Empty;
		if (RecvGlobalValue.g_kRecvUserData.iGold < iPrice)
		{
			text = "[FF0000]" + iPrice.ToString("N0") + "[-]";
		}
		else
		{
			text = iPrice.ToString("N0");
		}
		GameUtil.SetLabelText(m_labelPrice, text);
	}

	/// <summary>
	/// Finds the entry whose charKey equals the card's charKey; returns null when none matches.
	/// </summary>
	private CardInfo FindCardInfo(NPCCard card)
	{
		foreach (KeyValuePair<long, CardInfo> _card in cardInfoDictionary)
		{
			if (_card.Value.card.charKey == card.charKey)
				return _card.Value;
		}
		return null;
	}
	
	/// <summary>
	/// true shows the stat rows, EXP bar and info group and hides the notice; false does the
	/// reverse.
	/// </summary>
	private void ShowNotTargetDescription(bool isShow)
	{
		for (int i = 0; i < abilityCaptionLabels.Length; i++)
		{
			abilityCaptionLabels[i].gameObject.SetActive(isShow);
			abilityLabels[i].gameObject.SetActive(isShow);
		}

		Slider_NextExp.gameObject.SetActive(isShow);
		Label_NextExpPer.gameObject.SetActive(isShow);

		Group_Info.gameObject.SetActive(isShow);

		label_NonTargetText.gameObject.SetActive(!isShow);
	}
	/// <summary>
	/// With no target shows the notice and a zero price; otherwise fills the info and stat labels
	/// from table data adjusted for level, enchant and expand count, and the EXP bar from
	/// NPCAdmin.reservedTargetKey, which OnClickNPCCard sets to the same key as the target.
	/// </summary>
	private void UpdateAbilityDescription()
	{
		CardInfo cardInfo = GetTargetCardInfo();
		if (cardInfo == null)
		{
			ShowNotTargetDescription(false);
			SetPrice(0);
			return;
		}

		ShowNotTargetDescription(true);

		CharKey charkey = cardInfo.card.charKey;

		NPCData tableData	= NPCUtil.GetNpcDataOnAbilityAdd(charkey.TableID, charkey.iLevel, charkey.enchant, charkey.iLevelExpandCount);
		// If either lookup fails, the labels keep whatever values they showed before.
		if (tableData == null)
			return;

		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(tableData.iUnique);
		if (uniqueData == null)
			return;

		label_Lv.text = "Lv " + charkey.iLevel.ToString("N0");
		label_MaxLv.text = "(MAX " + charkey.maxLevel.ToString("N0") + ")";
		label_Enchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + "+" + charkey.enchant.ToString("N0");
		label_NpcName.text = NameStringTable.GetNameString(tableData.iNameCode);
		GameUtil.SetLabelText(label_Class, GameUtil.GetNpcClassString(uniqueData.eTroopClassType));
		sprite_ClassBG.gameObject.SetActive(true);
		sprite_Class.gameObject.SetActive(true);
		sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(uniqueData.eTroopClassType);
		// The casts truncate, so an fMaxHP of 1234.9 shows 1,234.
		abilityLabels[(int)AbilityIndex.MaxHP].text = ((int)tableData.fMaxHP).ToString("N0");
		abilityLabels[(int)AbilityIndex.MaxMP].text = ((int)tableData.fMaxMP).ToString("N0");
		abilityLabels[(int)AbilityIndex.AttackSpeed].text = uniqueData.strAttackSpeed;
		abilityLabels[(int)AbilityIndex.AttackPhysical].text = ((int)tableData.fAttackPointPhysical).ToString("N0");
		abilityLabels[(int)AbilityIndex.DefensePhysical].text = ((int)tableData.fDefencePointPhysical).ToString("N0");
		abilityLabels[(int)AbilityIndex.AttackMagical].text = ((int)tableData.fAttackPointMagical).ToString("N0");
		abilityLabels[(int)AbilityIndex.DefenseMagical].text = ((int)tableData.fDefencePointMagical).ToString("N0");
		abilityLabels[(int)AbilityIndex.Property].color = Color.white;
		abilityLabels[(int)AbilityIndex.Property].text = TypeUtil.PropertyToColorString(charkey.attribute);
				
		if (HasTargetCard())
		{
			// At or above max level the bar is full and shows the max text instead of a
			// percentage.
			if (NPCAdmin.reservedTargetKey.iLevel >= NPCAdmin.reservedTargetKey.maxLevel)
			{
				Slider_NextExp.value = 1.0f;
				Label_NextExpPer.text = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
			}
			else
			{
				float per = GameUtil.CalculateNPCExpRatio(NPCAdmin.reservedTargetKey.iLevel, NPCAdmin.reservedTargetKey.maxLevel, NPCAdmin.reservedTargetKey.grade, NPCAdmin.reservedTargetKey.EXP);
				Slider_NextExp.value = per;
				// Convert.ToInt32 rounds rather than truncates, so a ratio of 0.456 shows 46%.
				Label_NextExpPer.text = System.Convert.ToInt32(per * 100).ToString() + "%";
			}
		}
	}

	/// <summary>
	/// Fills the popups only when they are empty, so a second call does not add duplicates, selects
	/// the items at the stored sort indices, and sets charSortOption for UpdateRemainsList.
	/// </summary>
	private void SetSortPopUpList()
    {
		if(m_popupSortList1 != null && m_popupSortList2 != null)
		{
			m_popupSortList1.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
			m_popupSortList2.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

			if (m_popupSortList1.items.Count < 1)
	        {
		        m_popupSortList1.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT1_DESC));
		        m_popupSortList1.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT1_ASC));
	        }

	        if (m_popupSortList2.items.Count < 1)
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

	        // The item order above must match the PopupListValue enums, because each enum value is
	        // used as an item index.
	        m_popupSortList1.value = m_popupSortList1.items[(int)g_kSortValue1];
	        m_popupSortList2.value = m_popupSortList2.items[(int)g_kSortValue2];

	        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
		}
    }
	/// <summary>
	/// Re-attaches the remaining cards in sorted order: enabled cards first, then the main NPC,
	/// then disabled cards, with disabled cards that are in a party for any group last.
	/// </summary>
	private void UpdateRemainsList()
	{
		foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
		{
			CardInfo cardInfo = card.Value;
			if (cardInfo.position != Position.Remains)
				continue;

			card.Value.card.gameObject.SetActive(true);

			// Detaching every remaining card first means each re-attach below appends it as the
			// grid's last child, so attach order becomes sibling order.
			cardInfo.card.transform.parent = null;
		}

		List<CardInfo> enableList = new List<CardInfo>();
		List<CardInfo> disableList = new List<CardInfo>();
		List<CardInfo> fixList = new List<CardInfo>();
		CardInfo mainNpcCard = null;
		List<CharKey> sortedCharKeyList = GameFramework.Instance.GetSortedSupplyCharList(charSortOption);
		foreach (CharKey charkey in sortedCharKeyList)
		{
			foreach (KeyValuePair<long, CardInfo> card in cardInfoDictionary)
			{
				CardInfo cardInfo = card.Value;
				if (card.Value.position != Position.Remains)
					continue;

				if (cardInfo.card.charKey.genericID != charkey.genericID)
					continue;

				// The main NPC is held aside and placed between the enabled and disabled groups.
				if (cardInfo.card.charKey.genericID == RecvGlobalValue.g_iMainNpc)
				{
					mainNpcCard = cardInfo;
				}
				else
				{
					if (card.Value.card.m_active)
						enableList.Add(card.Value);
					else
					{
						// Disabled cards that IsPartyEquipForAllGroup reports go after the other
						// disabled cards.
						if (GameUtil.IsPartyEquipForAllGroup(card.Value.card.charKey.genericID))
							fixList.Add(card.Value);
						else
							disableList.Add(card.Value);
					}
					break;
				}
			}
		}

		for (int i = 0; i < enableList.Count; i++)
		{
			enableList[i].card.transform.parent = remainsGrid;
		}

		if (mainNpcCard != null)
			mainNpcCard.card.transform.parent = remainsGrid;

		for (int i = 0; i < disableList.Count; i++)
		{
			disableList[i].card.transform.parent = remainsGrid;
		}

		for (int i = 0; i < fixList.Count; i++)
		{
			fixList[i].card.transform.parent = remainsGrid;
		}

		remainsGrid.GetComponent<UIGrid>().Reposition();

		RemainItemClippingSet();		
	}

	/// <summary>
	/// Clears by clicking the target card, which takes out the target and any materials together;
	/// with no target nothing changes.
	/// </summary>
	private void OnClickClear()
	{    	
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

        if (MainTargetCard != null)
		    OnClickNPCCard(MainTargetCard);
	}

	/// <summary>
	/// Checks run in order and stop at the first failure: target present, enough materials, enough
	/// gold (offering the shop), grade not above the open grade, expand count, and max level; only
	/// then is confirmation asked.
	/// </summary>
	private void OnClickLevelExpandBtn()
    {
    	SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		CardInfo targetCardInfo = GetTargetCardInfo();
		if (targetCardInfo == null)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_TARGET_EMPTY, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if (GetMaterialCardCount() < MAX_MATERIAL_COUNT)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_TARGET_EMPTY, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if (RecvGlobalValue.g_kRecvUserData.iGold < levelExpandCost)
		{
			DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes, null);
			return;
		}

		CharKey charkey = targetCardInfo.card.charKey;
		
		// Used when the global table has no row for the open grade.
		int OpenNpcGrade = 6;
		GlobalData openGradeData;
		if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_ServiceOpenNpcGrade, out openGradeData))
			OpenNpcGrade = openGradeData.ValueInt;
		if (charkey.grade > OpenNpcGrade)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UPGRADE_ERROR_86, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if (charkey.iLevelExpandCount > MAX_LEVEL_EXPAND)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAX_LEVELEXPAND, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if (!GameUtil.IsMaxLevel(charkey))
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_10, eMessageBox.MSG_TYPE_OK);
			return;
		}

		string text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_START_LEVELEXPAND);
		// The message gets the current level, that level plus 2 and the formatted cost: level 40
		// with cost 50000 fills in 40, 42 and 50,000.
		DynamicUIManager.ShowMessageBox(string.Format(text, charkey.iLevel, charkey.iLevel + 2, levelExpandCost.ToString("N0")), eMessageBox.MSG_TYPE_YES_NO, StartLevelExpand, null);		
	}

	private void StartLevelExpand()
    {
        // g_bPacketLoad is a shared busy flag: while it is set, a new request is ignored. The
        // failure replies clear it in Recv_Packet_NpcTranscend, and success clears it at the end
        // of StartLevelExpandEffect.
        if (RecvGlobalValue.g_bPacketLoad == true)
            return;

		DataLoadingIcon.ShowLoadingIcon(true);
        GameUtil.NGUI_Button_Enable(LevelExpandButton, false);
		GameUtil.NGUI_Button_Enable(ClearButton, false);

		RecvGlobalValue.g_bPacketLoad = true;

		if (materialCharKeyListForLog != null)
			materialCharKeyListForLog = null;

		// Saved in fields so the reply handler can log the same target and materials that were
		// sent.
		materialCharKeyListForLog = GetMaterialCardInfoList();
		TargetNpc = GetTargetCardInfo().card.charKey;
		
		string sPacketName = "Packet_NpcTranscend";

		// Body carries the session fields, destnpc as the target's generic ID and srcnpcs as an
		// array of material generic IDs.
		JSONObject jsonObject = new JSONObject();
		jsonObject.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonObject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        jsonObject.Add("SESSION", RecvGlobalValue.g_iSessionID);
		
		jsonObject.Add("destnpc", TargetNpc.genericID);
		
		JSONArray jsonArray = new JSONArray();
		for(int i = 0; i < materialCharKeyListForLog.Count; i++)
		{
			jsonArray.Add(materialCharKeyListForLog[i].genericID);
		}

		jsonObject.Add("srcnpcs", jsonArray);
		
		string strPacketData = jsonObject.ToString();
		// The server reply is handled by Recv_Packet_NpcTranscend.
		WebPacketModule.kInst.SendPacket(sPacketName, strPacketData, Recv_Packet_NpcTranscend);
    }

	/// <summary>
	/// Parses the reply and branches on result: 1 is success; the other listed codes show a
	/// message, re-enable both buttons and clear the busy flag; 50 also offers the gold shop; -10
	/// and -100 hand off to ExceptionCall.
	/// </summary>
	private void Recv_Packet_NpcTranscend(string _sPacket)
    {
        Debug.Log(_sPacket);

		DataLoadingIcon.ShowLoadingIcon(false);
		
		JSONObject jsonObject = JSONObject.Parse(_sPacket);
		
		if(jsonObject == null)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
			GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
			RecvGlobalValue.g_bPacketLoad = false;
			return;
		}
		
		int iResult = (int)jsonObject.GetNumber("result");
		
		if(iResult == 1)
        {
			// Gold spent is the old balance minus the reported one: 80,000 before and 30,000
			// reported gives 50,000. Without a gold key, usedgold_Log keeps its earlier value.
			if(jsonObject.ContainsKey("gold"))
			{
				int _currentGold = (int)jsonObject.GetNumber("gold");
				usedgold_Log = RecvGlobalValue.g_kRecvUserData.iGold - _currentGold;
				RecvGlobalValue.g_kRecvUserData.iGold = _currentGold;
			}
			
			TopMenuPanel.UpdateUI();
			
			// seq is the generic ID of the resulting NPC, looked up again after the reload.
			m_lResultNpcGenericID = (long)jsonObject.GetNumber("seq");
			if (LevelExpandTargetKey != null)
			LevelExpandTargetOldKey = LevelExpandTargetKey.Clone();

			// The effect starts only from CharInfoCallBack, after NpcReLoad finishes, so
			// StartLevelExpandEffect can find the new key in the supply list.
			NPCAdmin.instance.NpcReLoad(CharInfoCallBack);
			ActionManager.kInst.Play(eGameEventAction.Action_LevelExpand);
			
			ServiceManager.kInst.MarbleLog_NpcLevelExpand(TargetNpc, usedgold_Log, materialCharKeyListForLog);
        }
		else if(iResult == 10)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_10, eMessageBox.MSG_TYPE_OK);
            GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 11)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_11, eMessageBox.MSG_TYPE_OK);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
		    RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 20)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_20, eMessageBox.MSG_TYPE_OK);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 30)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_30, eMessageBox.MSG_TYPE_OK);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 31)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_31, eMessageBox.MSG_TYPE_OK);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 40)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAX_LEVELEXPAND, eMessageBox.MSG_TYPE_OK);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 50)
        {
            DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes, null);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 60)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_60, eMessageBox.MSG_TYPE_OK);
            GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == 70)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_LEVELEXPAND_ERROR_10, eMessageBox.MSG_TYPE_OK);
		    GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
			GameUtil.NGUI_Button_Enable(ClearButton, true);
		    RecvGlobalValue.g_bPacketLoad = false;
        }
        else if(iResult == -10)
        {
            GameFramework.Instance.ExceptionCall();
        }
        else if(iResult == -100)
        {
            GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
        }		
	}

	private void CharInfoCallBack()
	{
		StartCoroutine(StartLevelExpandEffect());
	}
	
	/// <summary>
	/// Waits for the effect panel to finish, then spawns the result panel with the new and old
	/// keys, releases the busy flag and buttons, and reopens this panel on the new key, which
	/// preselects it only if it is still eligible.
	/// </summary>
	private IEnumerator StartLevelExpandEffect()
    {
		CharKey resultTargetKey = GameFramework.Instance.FindSupplyCharList(m_lResultNpcGenericID);
		NPCAdmin.reservedTargetKey = resultTargetKey;
		
		// The dictionary has not been rebuilt yet, so the effect gets the pre-request target key
		// and the materials that were sent.
		yield return StartCoroutine(levelExpendEventPanel.Show(GetTargetCardInfo().card.charKey, GetMaterialCardInfoList()));

		GameObject upgradeResultPanel = (GameObject)Instantiate(NPCAdmin.instance.EvolutionResultPanel_Prefab);
		UpgradeResultPanel.resultCategory = NPCAdminCategory.LevelExpends;
		upgradeResultPanel.GetComponent<UpgradeResultPanel>().ShowResult(NPCAdmin.reservedTargetKey, LevelExpandTargetOldKey);

		RecvGlobalValue.g_bPacketLoad = false;

		TopMenuPanel.UpdateUI();

		GameUtil.NGUI_Button_Enable(LevelExpandButton, true);
		GameUtil.NGUI_Button_Enable(ClearButton, true);

		ShowPanel(NPCAdmin.reservedTargetKey);
		NPCAdmin.m_bNeedModelRefresh = true;
	}

	/// <summary>
	/// Opens the gold tab of the shop and records the panel to return to: on SceneMain when no
	/// dungeon map instance exists, otherwise on DungeonMapPanel together with its flags.
	/// </summary>
	private void OnClickGoldBuyConfirmYes()
	{
		if(DungeonMapPanel.instance == null)
		{
			SceneMain.reservedPanel = PanelType.NpcLevelExpand;
			SceneShop.reservedCategory = ShopCategoryType.Gold;
			GameFramework.Instance.GotoScene("SceneShop", false);
		}
		else
		{
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
			
			NPCAdmin.nextPanel = PanelType.PartyStatus_Info;
			DungeonMapPanel.reservedPanel = PanelType.NpcLevelExpand;
			
			GameFramework.Instance.GotoScene("SceneShop", false);
		}
	}

	/// <summary>
	/// Comparison for a sort: whichever card's genericID comes first in the tutorial reward list
	/// sorts first; returns 0 when neither is listed.
	/// </summary>
	private int SortByRewardNpc(CardInfo a, CardInfo b)
	{

		for (int i = 0; i < PartyStatusPanel.g_listTutorialRewardNpcSeq.Count; i++)
		{
			if (a.card.charKey.genericID == PartyStatusPanel.g_listTutorialRewardNpcSeq[i])
				return -1;
			if (b.card.charKey.genericID == PartyStatusPanel.g_listTutorialRewardNpcSeq[i])
				return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Maps the chosen popup text back to its index and returns early when it has not changed; if
	/// no item matches, the stored value is kept but the list is still re-sorted.
	/// </summary>
	public void SortPopUpList1Change()
	{
		for (int i = 0; i < m_popupSortList1.items.Count; i++)
		{
			if (m_popupSortList1.value == m_popupSortList1.items[i])
			{
				if ((int)g_kSortValue1 == i) return;

				g_kSortValue1 = (PopupListValue1)i;
				break;
			}
		}

		charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);

		UpdateRemainsList();
	}

	public void SortPopUpList2Change()
	{
		for (int i = 0; i < m_popupSortList2.items.Count; i++)
		{
			if (m_popupSortList2.value == m_popupSortList2.items[i])
			{
				if ((int)g_kSortValue2 == i) return;

				g_kSortValue2 = (PopupListValue2)i;
				break;
			}
		}

		charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);

		UpdateRemainsList();
	}

	/// <summary>
	/// In tutorial mode closes both popups; otherwise finds the open drop-down and adds a
	/// BoxCollider to its largest sprite, where a sprite replaces the current pick only when it is
	/// both wider and taller.
	/// </summary>
	public void SortPopUpOnButtonCheck()
	{
		if (NPCAdmin.instance.isTutorial)
		{
			m_popupSortList1.Close();
			m_popupSortList2.Close();
			return;
		}

		Transform dropList = GameUtil.FindChildRecursiveType<Transform>(m_popupSortList1.transform.parent, "Drop-down List");
		if (dropList != null)
		{
			UISprite[] sprites = dropList.GetComponentsInChildren<UISprite>();
			UISprite windowSprite = null;
			for (int i = 0; i < sprites.Length; i++)
			{
				if (windowSprite == null)
				{
					windowSprite = sprites[i];
				}
				else
				{
					UISprite sprite = sprites[i];
					if (windowSprite.width < sprite.width && windowSprite.height < sprite.height)
						windowSprite = sprites[i];
				}
			}
			if (windowSprite != null)
			{
				windowSprite.gameObject.AddComponent<BoxCollider>();
				windowSprite.ResizeCollider();
			}
		}
		
	}


	private void ResultOff()
	{
		NPCAdmin.instance.OnButtonClose();
	}


	/// <summary>
	/// Needs the label arrays, LevelExpandButton and label_NonTargetText from Awake, so Awake calls
	/// it last.
	/// </summary>
	private void SetLabelString()
    {
        abilityCaptionLabels[(int)AbilityIndex.MaxHP].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
        abilityCaptionLabels[(int)AbilityIndex.MaxMP].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
        abilityCaptionLabels[(int)AbilityIndex.AttackSpeed].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
        abilityCaptionLabels[(int)AbilityIndex.AttackPhysical].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
        abilityCaptionLabels[(int)AbilityIndex.DefensePhysical].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
        abilityCaptionLabels[(int)AbilityIndex.AttackMagical].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
        abilityCaptionLabels[(int)AbilityIndex.DefenseMagical].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
        abilityCaptionLabels[(int)AbilityIndex.Property].text=
                    StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

        UILabel infoLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_Info");
		GameUtil.SetLabelText(infoLabel, StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_EVOLUTION));
		
        UILabel materialLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MaterialList/Label");
        GameUtil.SetLabelText(materialLabel, StringManager.GetUIString(eUIString.UISTRING_MATERIAL_NPC));

		//NPC LIST Label 설정
		transform.Find("Group_PartyList/Label_Title").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_NPCLIST_CAPTION);

		transform.Find("Group_Menu/Button_Clear/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_RESET);
		LevelExpandButton.transform.Find("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_LEVELEXPAND);

		label_NonTargetText.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUE_NONTARGET_NOTICE);
    }	
}
