/*
 * Runs a single hero status screen. Awake keeps only the first panel and destroys any later copy.
 * It caches child widgets by path, points playerInfo at GameFramework's current body key and parts
 * lists, and fills in the localized labels and sort options. Start routes NGUI's generic events to
 * this object, registers the panel, shows a recommended-property badge when another screen set
 * dungeonProperty first, and may start the tutorial after half a second. The static sell-mode
 * flags are shared with the item list. CloseCallBack runs the pending close callback, clears the
 * statics and destroys the panel; OnDestroy restores the previous event handler and notifies
 * AdminReceiver.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HeroStatusPanel : MonoBehaviour
{
	/// <summary>
	/// Set by the first panel's Awake; while it is set, any later copy destroys itself.
	/// CloseCallBack clears it before destroying so the next panel can register.
	/// </summary>
	public static HeroStatusPanel	instance;
	/// <summary>
	/// Item list view; it is rebuilt with UpdateList whenever the sort option or the sell mode
	/// changes.
	/// </summary>
	private ScrollViewPlayerParts	UIPanel_Parts;
	private GameObject				playerImageGroup;
	private GameObject				playerInfoGroup;
	private UIPopupList				sortOptionPopup;
	
	/// <summary>
	/// Kept out of Unity serialization; Awake fills it, and StartTutorial reads its body key to
	/// match item classes.
	/// </summary>
	[NonSerialized]
	public AIPlayerData 		playerInfo;

	// 연출용
	public Transform		armorEquipEffect;
	public Transform		armorUnequipEffect;
	
	public GameObject 			m_guide;
	public List<GameObject> 	tutorialPointButton;
	private GameResultGuide 	tutorial_guide;
	public SellMessageBoxPanel	sellMessageBoxPanelPrefab; // prefab 에 처리동작을 지정해야하기에 코드에서 적용불가.
	
	/// <summary>
	/// Static callback that other code can set before opening the panel; CloseCallBack calls it
	/// once outside guild dungeons and then clears it.
	/// </summary>
	public static PanelCloseNextfunc	panelCloseNextFunc;
	
	/// <summary>
	/// Max means no recommendation. Start reads it and resets it to Max, so a later opening does
	/// not show it again. None shows the group with no badge.
	/// </summary>
	public static PropertyType 	dungeonProperty = PropertyType.Max;
	public static bool			g_bSelectSellMode = false;
	public static int			g_iSelectSellItemCount = 0;

	/// <summary>
	/// One slot per PropertyType value below Max; a slot stays null where the prefab has no child
	/// with the matching name.
	/// </summary>
	private GameObject[] 	recommendPropertys = new GameObject[(int)PropertyType.Max];
	private Transform		PropertyGroup;
	private Transform		grid_property;

	void Awake ()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;

		playerImageGroup = transform.Find("Group_PlayerImage").gameObject;
		playerInfoGroup = transform.Find("Group_PlayerInfo").gameObject;

		Transform inventoryGroup = transform.Find("Group_Inventory");

		UIPanel_Parts = inventoryGroup.Find("UIPanel_ItemList").GetComponent<ScrollViewPlayerParts>();
		sortOptionPopup = inventoryGroup.Find("Panel_Sort/SortOption_Popup").GetComponent<UIPopupList>();

		PropertyGroup 		= transform.Find("Group_RecommendProperty");
		if(PropertyGroup != null)
		{
			grid_property = PropertyGroup.Find("Grid");
			if(grid_property != null)
			{
				// Looks up children named "Property_" plus the enum's integer value; for example,
				// a value of 3 finds "Property_3". Each badge found is labeled and hidden, and
				// only Start reveals one.
				for(PropertyType eProperty = PropertyType.None; eProperty < PropertyType.Max; eProperty ++)
				{
					Transform childProperty = grid_property.Find("Property_" + ((int)eProperty).ToString());
					if(childProperty != null)
					{
						recommendPropertys[(int)eProperty] = childProperty.gameObject;

						Transform Label_Property = childProperty.Find("Label_Property");
						Label_Property.GetComponent<UILabel>().text = TypeUtil.PropertyToColorString(eProperty);
						recommendPropertys[(int)eProperty].SetActive(false);
					}
				}
			}
		}

		playerInfo = new AIPlayerData();
		playerInfo._bodyKey = GameFramework.Instance.PlayerKey;
		playerInfo._supplyCharList = GameFramework.Instance.supplyCharList;
		playerInfo._partList = GameFramework.Instance.supplyPartsList;
		playerInfo._EquipParts = GameFramework.Instance.EquipParts;


		// Starts outside sell mode: the sell button group is hidden and the single sell button is
		// shown, the same state OnButtonCloseSellMode restores.
		Transform TR_SelectButtonGroup = GameUtil.FindChildRecursiveType<Transform>( transform,"Group_Inventory/Group_SellButton");
		if(TR_SelectButtonGroup != null)
		{
			m_objSellButtonGroup = TR_SelectButtonGroup.gameObject;
			m_objSellButtonGroup.SetActive(false);
		}
		Transform TR_SellButton 		= GameUtil.FindChildRecursiveType<Transform>( transform,"Group_Inventory/Buttons/Button_Sell");
		if(TR_SellButton != null)
		{
			m_objSellButton = TR_SellButton.gameObject;
			m_objSellButton.SetActive(true);
		}
		// These statics outlive earlier panels, so they are reset here.
		g_iSelectSellItemCount = 0;
		g_bSelectSellMode = false;
		SetSpriteSize();
		SetLocalLabel();
	}
	
	GameObject 	m_kOldgenericEventHandler;
	void Start ()
	{
		// Saved so OnDestroy can hand input back to the previous handler.
		m_kOldgenericEventHandler	= UICamera.genericEventHandler;
		UICamera.genericEventHandler		= gameObject;
		PanelTitle.ShowPanelTitle(PanelType.CharStatus,false, new BackFunc(OnClickClose));

		GameFramework.Instance.Panel_add(gameObject);

		// The popup items were added by SetLocalLabel during Awake, so the first item exists here
		// if that string range is not empty.
		sortOptionPopup.value = sortOptionPopup.items[0];
		UpdatePartsListUI();

		// When TutorialStart reports false for HeroStatus, StartTutorial runs half a second later,
		// after the list above has been built.
		if (!LocalDataUtil.TutorialStart(TutorialType.HeroStatus))
		{
			Invoke("StartTutorial", 0.5f);
		}
		if(PropertyGroup != null)
		{
			if(dungeonProperty != PropertyType.Max)
			{
				PropertyGroup.gameObject.SetActive(true);
				
				if(grid_property != null)
				{
					if(dungeonProperty != PropertyType.None)
					{
						// Turning off the grid stops it from repositioning children, so the one
						// badge shown can be centered by zero position and unit scale.
						grid_property.GetComponent<UIGrid>().enabled = false;

						// The badge shows the property that beats the dungeon's property, not the
						// dungeon's own property.
						PropertyType eProperty = GameUtil.GetSuperiorProperty(dungeonProperty);
						recommendPropertys[(int)eProperty].SetActive(true);
						Transform childProperty = recommendPropertys[(int)eProperty].transform;
						childProperty.localScale 		= Vector3.one;
						childProperty.localPosition 	= Vector3.zero;
					}
				}
				dungeonProperty = PropertyType.Max;
			}
			else
			{
				PropertyGroup.gameObject.SetActive(false);
			}
		}
	}
	void OnDestroy()
	{
		// Only a duplicate destroyed in Awake skips this. If instance is null, as it is after
		// CloseCallBack, the handler is still restored.
		if (instance != null && instance != this) return;
		UICamera.genericEventHandler		= m_kOldgenericEventHandler;

		// Static receiver set elsewhere; it is told to refresh once, then cleared so later panels
		// do not send again.
		if (AdminReceiver != null)
		{

			AdminReceiver.SendMessage("RefreshNPCList");
			AdminReceiver.SendMessage("RefreshBattlePoint");
			AdminReceiver = null;
		}
	}
	public void UpdatePartsListUI()
	{
		UIPanel_Parts.UpdateList();
	}

	public void ShowSellMessageBox(List<ItemKey> itemKeyList, GameObject obj, OkButtonCallbackFun onClickOK, OkButtonCallbackFun onClickCancel)
	{
		// A new message box is created from the prefab on each call, and the box itself handles
		// the OK and cancel callbacks.
		SellMessageBoxPanel messageBox = Instantiate(sellMessageBoxPanelPrefab) as SellMessageBoxPanel;
		messageBox.ShowPanel(itemKeyList, obj, onClickOK, onClickCancel);
	}
	private void OnClickClose()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1,false);

		// Outside guild dungeons, closing advances the tutorial; inside one, closing hides it.
		if (!GameFramework.Instance.IsGuildDungeon)
		{
			if(tutorial_guide != null)
			{
				tutorial_guide.NextTutorial();
			}
		}
		else
		{
			if(tutorial_guide != null)
			{
				tutorial_guide.HideTutorial();
			}
		}

		GameFramework.Instance.Panel_close();
	}
	private void CloseCallBack()
	{
		// In a guild dungeon, the callback and the model-refresh flag are left pending rather than
		// consumed.
		if (!GameFramework.Instance.IsGuildDungeon)
		{
			if (panelCloseNextFunc != null)
			{
				panelCloseNextFunc();
			}
			// The refresh flag is copied only when SceneMain exists, but it is cleared either way.
			if(SceneMain.instance!=null)
				SceneMain.ms_bUnitLoadRefresh = m_bNeedModelRefresh;
			m_bNeedModelRefresh = false;
			panelCloseNextFunc = null;
		}

		PanelTitle.HidePanelTitle();
		g_bSelectSellMode = false;
		g_iSelectSellItemCount = 0;
		
		// Cleared before Destroy, which takes effect later, so a panel opened in the meantime is
		// not rejected by Awake.
		instance = null;
		Destroy(gameObject);
	}

	bool bSortFirst = true;
	public void OnSortOptionChange()
	{
		// The first call plays no click sound.
		if (!bSortFirst)
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		bSortFirst = false;

		// The sort option is the chosen text's position in the popup list. Items were added in
		// eUIString order, so the third entry gives option 2. A value not in the list gives -1.
		ItemSortOption sortOption = (ItemSortOption)sortOptionPopup.items.IndexOf(sortOptionPopup.value);
		// Skips the rebuild when the option has not changed.
		if (sortOption == UIPanel_Parts.itemSortOption) return;
		UIPanel_Parts.itemSortOption = sortOption;
		UpdatePartsListUI();
	}
	
	void GotoCharSelect()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		// Sets up a return to this panel after character select: through SceneMain in the main
		// scene, otherwise through the dungeon map flags.
		if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
		{
			SceneMain.reservedPanel = PanelType.HeroStatus;
		}
		else
		{
			DungeonMapPanel.reservedPanel = PanelType.HeroStatus;
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
		}
		GameFramework.Instance.GotoScene("SceneCharSelect_2D");
	}

	void GotoShopInventoryExtend()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        
        // The return to this panel is set up only before the game starts; the shop always opens on
        // the Etc category in hero-inventory mode.
        if (!GameManager.g_bGameStart)
        {
            if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
            {
                SceneMain.reservedPanel = PanelType.HeroStatus;
            }
            else
            {
                DungeonMapPanel.reservedPanel = PanelType.HeroStatus;
                DungeonMapPanel.isArea = true;
                DungeonMapPanel.isReady = true;
            }
        }
		SceneShop.reservedCategory = ShopCategoryType.Etc;
        SceneShop.bHeroInventory = true;
		GameFramework.Instance.GotoScene("SceneShop");
	}

	public static GameObject 	AdminReceiver 		= null;
	public static bool    		m_bNeedModelRefresh = false;

	void OnButtonHelp()
	{
		// During the tutorial, the help button advances the tutorial instead of showing the help
		// balloon.
		if (tutorial_guide != null)
		{
			tutorial_guide.NextTutorial();
		}
		else
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
			string foward = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
			string backwardMsg = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);

			// A two-button balloon: the first button hides it and the second shows the growth
			// guide.
			DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_HEROSTATUS), foward, backwardMsg, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
		}
	}
	
	
	GameObject	m_objSellButtonGroup;
	GameObject	m_objSellButton;

	void OnButtonSellMode()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		// Assumes Awake found both button objects. The selection count restarts at zero, and the
		// list is rebuilt to reflect the mode.
		m_objSellButtonGroup.SetActive(true);
		m_objSellButton.SetActive(false);
		g_bSelectSellMode = true;
		g_iSelectSellItemCount = 0;
		UIPanel_Parts.UpdateList();
	}

	public void OnButtonCloseSellMode()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		m_objSellButton.SetActive(true);
		m_objSellButtonGroup.SetActive(false);
		g_bSelectSellMode = false;
		g_iSelectSellItemCount = 0;
		UIPanel_Parts.UpdateList();
	}


	/// <summary>
	/// Stretches three background sprites to the screen height through GlobalUtils.
	/// </summary>
	private void SetSpriteSize()
	{
		UISprite Sprite_Background = GameUtil.FindChildRecursiveType<UISprite>( transform,"Group_Loading/Sprite_Background");
		GlobalUtils.SetSpriteHeightFromDefaultScreenGap(Sprite_Background);
		UISprite Sprite_frame = GameUtil.FindChildRecursiveType<UISprite>( transform,"Group_Background/Sprite_Background");
		GlobalUtils.SetSpriteHeightFromDefaultScreenGap(Sprite_frame);
		UISprite Sprite_side = GameUtil.FindChildRecursiveType<UISprite>( transform,"Group_Background/Sprite_BackgroundRight");
		GlobalUtils.SetSpriteHeightFromDefaultScreenGap(Sprite_side);
	}
	private void SetLocalLabel()
	{
		UILabel butoon_txt = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Button_GotoCharSelect/Label");
		GameUtil.SetLabelText(butoon_txt, StringManager.GetUIString(eUIString.UISTRING_HEROINFO_CHARSELECT));

		UILabel skin_caption = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Inventory/Group_ItemCount/Label_Caption");
		GameUtil.SetLabelText(skin_caption, StringManager.GetUIString(eUIString.UISTRING_HEROINFO_MYITEM));

		UILabel dungeon_caption = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_RecommendProperty/Label_Caption");
		GameUtil.SetLabelText(dungeon_caption, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_SUPERIOR_PROPERTY_CAPTION));

		UILabel sell_txt = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Inventory/Buttons/Button_Sell/Label");
		GameUtil.SetLabelText(sell_txt, StringManager.GetUIString(eUIString.UISTRING_SELELCT_SELL));

		UILabel sell_ok = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Inventory/Group_SellButton/Button_SellOk/Label");
		GameUtil.SetLabelText(sell_ok, StringManager.GetUIString(eUIString.UISTRING_SELECT_SELL_OK));

		UILabel sell_cancel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Inventory/Group_SellButton/Button_SellCancel/Label");
		GameUtil.SetLabelText(sell_cancel, StringManager.GetUIString(eUIString.UISTRING_BUTTON5));

		UILabel bp_label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PlayerInfo/Group_Ability/Group_BattlePoint/Label_BattlePointCaption");
		GameUtil.SetLabelText(bp_label, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT_HERO));



		// Captions Label_1_0 through Label_7_0 take, in order: HP, MP, physical attack, physical
		// defense, magical attack, magical defense and property.
		Transform Group_Status = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PlayerInfo/Group_Ability/Grid_Label");
		Transform child = Group_Status.Find("Label_1_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_HP);

		child = Group_Status.Find("Label_2_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_MP);

		child = Group_Status.Find("Label_3_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);

		child = Group_Status.Find("Label_4_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);

		child = Group_Status.Find("Label_5_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);

		child = Group_Status.Find("Label_6_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);

		child = Group_Status.Find("Label_7_0");
		child.GetComponent<UILabel>().text = LocalStr(eUIString.UISTRING_TOOLTIP_PROPERTY);

		sortOptionPopup.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

		// Adds one item for every eUIString value from the first sort string through
		// UISTRING_UNITTIP_PROGRESS_ABLE, inclusive. OnSortOptionChange maps each item's position
		// to an ItemSortOption.
		for (eUIString i = eUIString.UISTRING_HEROSTATUS_ITEMSORT_POPUP_INDEX_0; i <= eUIString.UISTRING_UNITTIP_PROGRESS_ABLE; ++i)
		{
			sortOptionPopup.AddItem(StringManager.GetUIString(i));
		}

	}
	
	private string LocalStr(eUIString eNumber)
	{
		return StringManager.GetUIString(eNumber);
	}

	/// <summary>
	/// Picks an unequipped item of the hero's class. It skips items whose part type is Max and
	/// accessories of grade 0. The first matching weapon (primary or secondary) ends the search;
	/// otherwise the first matching non-weapon is kept. For example, in [helmet, grade-0 ring,
	/// sword], the helmet is kept, the ring is skipped, and the sword replaces the helmet. Returns
	/// false if nothing matches or the item cannot be scrolled into view.
	/// </summary>
	private bool StartTutorial()
	{
		ItemKey targetKey = null;
		foreach (ItemKey Key in GameFramework.Instance.supplyPartsList)
		{
			if (Key.Equip) continue;

			PartsType eType = GameFramework.Instance.GetPartsType((uint)Key.TableID);
			if (eType == PartsType.Max) continue; // 테이블 오류.

			// 보급 상자는 스킵.
			AccessoryData kData;
			if(GameFramework.Instance.GetTableType((uint)Key.TableID) == TableType._Accesory)
			{
				if(GameFramework.Instance._AccessoryTable.GetData((uint)Key.TableID, out kData))
				{
					if(kData.Grade == 0)
						continue;
				}
			}

			ClassType iPlayClass = GameFramework.GetClassType((uint)playerInfo._bodyKey.TableID);
			ClassType iItemClass = GameFramework.GetClassType((uint)Key.TableID);

			bool bFind = iItemClass == iPlayClass;
			
			if (bFind)
			{
				// 첫번째 아이템.
				if (targetKey == null)
				{
					if (eType == PartsType.Weapon_P || eType == PartsType.Weapon_S)
					{
						targetKey = Key;
						break;
					}
					else
					{
						targetKey = Key;
					}
				}
				else
				{
					if (eType == PartsType.Weapon_P || eType == PartsType.Weapon_S)
					{
						targetKey = Key;
						break;
					}
				}
			}
		}
		
		if (targetKey == null)
		{
			return false;
		}

		SlotIcon itemIcon = UIPanel_Parts.ScrollItem(targetKey);
		if (itemIcon == null)
		{
			return false;
		}

		// 튜토리얼 처리.
		List<TutorialProgress> tutorialList = new List<TutorialProgress>();

		// The guide object is placed under AnchorBottomRight at unit scale.
		GameObject guideObj = (GameObject)Instantiate(m_guide);
		guideObj.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		guideObj.transform.localScale = Vector3.one;
		tutorial_guide = guideObj.GetComponent<GameResultGuide>();
		// Builds one step per tutorialPointButton, each with start index 331. Step 4 highlights
		// the chosen item's slot, step 6 is a dimmed button, step 7 is undimmed, step 10 is
		// dimmed, and step 12 targets the title's back button.
		for (int i = 0; i < tutorialPointButton.Count; i++)
		{
			TutorialProgress tutorial = new TutorialProgress();
			tutorial.TutorialIndex = i;
			tutorial.button_Background = tutorialPointButton[i];
			tutorial.startDefineIndex = 331;

			if (i == 4)		// 아이템 선택 아이콘 강조
			{
				tutorial.button_Background = itemIcon.transform.parent.gameObject;
				tutorial.isDimmed = true;
			}
			if (i == 6)		// 장비설정 (툴팁의 버튼)
			{
				tutorial.isButton = true;
				tutorial.isDimmed = true;
			}
			if (i == 7)
			{
				tutorial.isButton = false;
				tutorial.isDimmed = false;
			}
			if (i == 10)	// 아이템 스크롤
			{
				tutorial.isButton = false;
				tutorial.isDimmed = true;
			}
			if (i == 12)	// 창 닫기
			{
				tutorial.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
			}
			tutorialList.Add(tutorial);
		}
		tutorial_guide.SetTutorialProgress(tutorialList, 2, TutorialType.HeroStatus, TutorialNextGotoDungeonFunc);
		// If step 6 has no target object, this coroutine fills it in once the item tooltip
		// appears.
		StartCoroutine(FindTooltipEquipButton());
		return true;
	}

	/// <summary>
	/// Acts only in the main scene and before the game has started.
	/// </summary>
	private void TutorialNextGotoDungeonFunc()
	{
		if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && !GameManager.g_bGameStart)
		{
			SceneMain.instance.TutorialEndNextDungeon(PanelType.HeroStatus);
		}
	}

	private IEnumerator FindTooltipEquipButton()
	{
		// Polls every fixed update, searching each tooltip child for "Button_4", and stops once
		// the guide's step 6 has a target.
		Transform tooltipRoot = GameObject.Find("TooltipRoot").transform;
		
		while (tutorial_guide.tutorialList[6].button_Background == null)
		{
			if (tooltipRoot.childCount > 0)
			{
				for (int i = 0; i < tooltipRoot.childCount; ++i)
				{
					Transform trans = GameUtil.FindChildRecursive(tooltipRoot.GetChild(i), "Button_4");
					if (trans != null)
					{
						tutorial_guide.tutorialList[6].button_Background = trans.gameObject;
						break;
					}
				}
			}
			
			yield return new WaitForFixedUpdate();
		}
	}
}
