/*
 * Builds the result screen for a guild stage and routes the player away from it. Awake caches
 * child transforms by path, fills caption labels and shows the event-rate groups whose global
 * rates are positive. SetRewardItemUI reads GameManager.instance.rewardList, splits it into a gold
 * total, an item list and an NPC list, clones one card per reward under the reward grid, fills
 * each card and repositions both grids. SetExp writes the experience labels, and GetGearCount
 * reports a counter that SetItmeInfo raises while cards are filled. The remaining callbacks
 * disable the buttons, check cut scenes and switch panels or scenes, with checkedCutScene and
 * m_bCloseStage limiting the cut-scene check and the close path to a single run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Public fields are never assigned here and must be set on the component before use; rewardItem
/// and rewardNPC are the prefabs cloned for each reward card.
/// </summary>
public class GameResultReportGuild : MonoBehaviour 
{
	//--------------------------------------------------------
	// Ui 스테이터스 관련.
	private Transform	m_transHeroStatusButton		= null;
	private Transform	m_transPartyStatusButton	= null;

	private Transform	m_transButtonOk				= null;

	//--------------------------------------------------------
	private bool		checkedCutScene		= false;
	/// <summary>
	/// Holds the continuation passed to CheckCutScene until OnCheckCutScene invokes it and clears
	/// it.
	/// </summary>
	private CutScene.callbackVoid callbackReturnEnd_ = null;

	//--------------------------------------------------------
	private Transform	m_transGoldEvent			= null;
	private Transform	m_transExpEvent				= null;
	private Transform	m_transGuildExpEvent		= null;

	/// <summary>
	/// Written only by SetEventUI, and only for groups whose global rate is above zero.
	/// </summary>
	private UILabel		m_labelGoldEventRate		= null;
	private UILabel		m_labelExpEventRate			= null;
	private UILabel		m_labelGuildExpEventRate	= null;


	// 보상 아이템 생성시 사용할 Item prefab
	public GameObject	rewardItem		= null;
	public GameObject	rewardNPC		= null;

	// 보상.
	public Transform	m_transRewardEffect		= null;
	public Transform	m_transResultTitleEffect = null;
	public float		m_fTitleEffectDelay	= 0.0f;

	public UILabel		m_labelHeroExp		= null;
	public UILabel		m_labelGuildExp		= null;

	/// <summary>
	/// Counts only item rewards whose slot matches the rules in SetItmeInfo, so it can be lower
	/// than the number of item cards.
	/// </summary>
	private int			m_iGetGearCount		= 0; // 획득한 장비 수.
	/// <summary>
	/// Set once CloseCallBack starts the non-guild close path; any later non-guild call returns at
	/// once, so the scene change is not requested twice.
	/// </summary>
	private bool		m_bCloseStage		= false;
	
	/// <summary>
	/// These lists and m_iGetGold are only ever added to, so a second SetRewardItemUI call on the
	/// same instance adds every reward again and doubles the gold total.
	/// </summary>
	private List<RewardInfo> m_ItemList = new List<RewardInfo>();
	private List<RewardInfo> m_NPCList	= new List<RewardInfo>();

	private UIGrid		m_gridRewardItem	= null;
	private UIGrid		m_gridRewardEffect	= null;

	private int			m_iGetGold			= 0;

	public UIAtlas		IngameAtlas;

	/// <summary>
	/// Uniform local scale given to every reward card when it is parented to the grid.
	/// </summary>
	private float		rewardItem_size = 0.47f;

	private void Awake()
	{
		// Must run first: SetLabels and SetEventUI read the button and event-group transforms
		// cached here.
		FindChild();
		SetLabels();

		SetEventUI();
	}

	private void FindChild()
	{
		m_transButtonOk			= GameUtil.FindChildRecursiveType<Transform>( this.transform, "Group_MainButton/Button_OK" );

		m_transHeroStatusButton	= GameUtil.FindChildRecursiveType<Transform>( this.transform, "Group_Button/Button_HeroStatus" );
		m_transPartyStatusButton= GameUtil.FindChildRecursiveType<Transform>( this.transform, "Group_Button/Button_PartyStatus" );

		m_gridRewardItem	= GameUtil.FindChildRecursiveType<UIGrid>( this.transform, "Group_Reward/Grid_Reward" );
		m_gridRewardEffect	= GameUtil.FindChildRecursiveType<UIGrid>( this.transform, "Group_Reward/Grid_RewardEffect" );
		
		m_transGoldEvent		= GameUtil.FindChildRecursiveType<Transform>( transform, "Group_Event/Group_GoldEvent" );
		m_transExpEvent			= GameUtil.FindChildRecursiveType<Transform>( transform, "Group_Event/Group_ExpEvent" );
		m_transGuildExpEvent	= GameUtil.FindChildRecursiveType<Transform>( transform, "Group_Event/Group_GuildExpEvent" );
		
		// Looked up under the event groups found just above, so those must be resolved first; all
		// three labels share the child name Label_EventRate.
		m_labelGoldEventRate		= GameUtil.FindChildRecursiveType<UILabel>( m_transGoldEvent, "Label_EventRate" );
		m_labelExpEventRate			= GameUtil.FindChildRecursiveType<UILabel>( m_transExpEvent, "Label_EventRate" );
		m_labelGuildExpEventRate	= GameUtil.FindChildRecursiveType<UILabel>( m_transGuildExpEvent, "Label_EventRate" );
	}

	private void SetLabels()
	{
		UILabel _labelExpCaption	= GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Group_Exp/Label_ExpCaption" );
		GameUtil.SetLabelText( _labelExpCaption, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_CAPTION));

		UILabel _labelHeroCaption	= GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Group_Exp/Label_HeroCaption" );
		GameUtil.SetLabelText( _labelHeroCaption, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_HERO_CAPTION));

		UILabel _labelGuildCaption	= GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Group_Exp/Label_GuildCaption" );
		GameUtil.SetLabelText( _labelGuildCaption, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_GUILDEXP));

		UILabel _labelRewardCaption	= GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Group_Reward/Label_RewardCaption" );
		GameUtil.SetLabelText( _labelRewardCaption, StringManager.GetUIString(eUIString.UISTRING_GETREWARD));

		UILabel _labelOk	= GameUtil.FindChildRecursiveType<UILabel>( this.transform, "Group_MainButton/Button_OK/Label_OK" );
		GameUtil.SetLabelText( _labelOk, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		// HeroStatus
		UILabel _labelHeroStatus= GameUtil.FindChildRecursiveType<UILabel>( m_transHeroStatusButton, "Label_HeroStatus" );
		GameUtil.SetLabelText( _labelHeroStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE3));

		// PartyStatus
		UILabel _labelpPartyStatus	= GameUtil.FindChildRecursiveType<UILabel>( m_transPartyStatusButton, "Label_PartyStatus" );
		GameUtil.SetLabelText( _labelpPartyStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE4));

		UILabel _labelGoldCaption	= GameUtil.FindChildRecursiveType<UILabel>( m_transGoldEvent, "Label_EventCaption" );
		GameUtil.SetLabelText( _labelGoldCaption, StringManager.GetUIString( eUIString.UISTRING_EVENT_GOLD_TITLE ) );

		UILabel _labelExpCaption2	= GameUtil.FindChildRecursiveType<UILabel>( m_transExpEvent, "Label_EventCaption" );
		GameUtil.SetLabelText( _labelExpCaption2, StringManager.GetUIString( eUIString.UISTRING_EVENT_EXP_TITLE ) );

		// The guild experience event reuses the same EXP title string as the experience event
		// group.
		UILabel _labelGuildExpCaption	= GameUtil.FindChildRecursiveType<UILabel>( m_transGuildExpEvent, "Label_EventCaption" );
		GameUtil.SetLabelText( _labelGuildExpCaption, StringManager.GetUIString( eUIString.UISTRING_EVENT_EXP_TITLE ) );
	}

	//해당 아이템들의 UI설정
	public void SetRewardItemUI(StageData stageData)
	{
		// Cards are created in a fixed order: one summed gold card, the items in list order, the
		// NPCs in list order, then the special coin. Example: rewards Gold 100, Item A, Gold 50,
		// NPC B give cards gold 150, A, B.
		GameObject rewardObj;

		SetRewardData();

		if (m_iGetGold > 0)
		{
			rewardObj = CreateRewardItem(RewardType.Gold);
			InitRewardItem(rewardObj);
			SetGoldInfo(rewardObj);
		}

		for (int i = 0; i < m_ItemList.Count; i++)
		{
			rewardObj = CreateRewardItem(m_ItemList[i].type);
			InitRewardItem(rewardObj);
			SetItmeInfo(rewardObj,m_ItemList[i]);
		}

		for (int i = 0; i < m_NPCList.Count; i++)
		{
			rewardObj = CreateRewardItem(m_NPCList[i].type);
			InitRewardItem(rewardObj);
			SetNPCInfo(rewardObj, m_NPCList[i]);
		}
		// The special coin is cloned from the gold prefab (RewardType.Gold selects rewardItem);
		// SetSpecialCoin then overwrites its title, count and icon.
		if (RecvGlobalValue.g_SpecialCoinGet > 0)
		{
			rewardObj = CreateRewardItem(RewardType.Gold);
			InitRewardItem(rewardObj);
			SetSpecialCoin(rewardObj);
		}

		// Runs after every card is parented so the grid lays out all of them at once.
		SetGrid();
	}

	//RewardData들
	private void SetRewardData()
	{
		RewardInfo Rewardinfo;
		// Gold values are summed into a single total, and Item and NPC entries are queued; entries
		// of any other type are dropped. Example: Gold 30 and Gold 70 give m_iGetGold 100.
		for (int i = 0; i < GameManager.instance.rewardList.Count; i++)
		{
			Rewardinfo = GameManager.instance.rewardList[i];
			switch (Rewardinfo.type)
			{
			case RewardType.Gold:
				m_iGetGold += Rewardinfo.value;
				break;
			case RewardType.Item:
				m_ItemList.Add(Rewardinfo);
				break;
			case RewardType.NPC:
				m_NPCList.Add(Rewardinfo);
				break;
			}
		}
	}

	//보상 아이템 생성
	private GameObject CreateRewardItem(RewardType type)
	{
		// Only NPC rewards use the rewardNPC prefab. Its clone has drag scrolling and its
		// BoxCollider enabled, so that prefab must carry both components, or GetComponent returns
		// null and the line throws. Every other type uses rewardItem.
		GameObject obj;
		//NPC 카드 생성
		if (type == RewardType.NPC)
		{
			obj = Instantiate(rewardNPC) as GameObject;
			obj.GetComponent<UIDragScrollView>().enabled = true;
			obj.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			obj = Instantiate(rewardItem) as GameObject;
		}

		return obj;
	}

	//보상 아이템 초기화
	private Transform InitRewardItem(GameObject objItem)
	{
		// Position is reset to zero because the later grid Reposition sets each card's final
		// place; the scale shrinks the prefab to rewardItem_size.
		Transform Item_Trans = objItem.transform;
		Item_Trans.parent		= m_gridRewardItem.transform;
		Item_Trans.localPosition= Vector3.zero;
		Item_Trans.localScale	= new Vector3(rewardItem_size, rewardItem_size, rewardItem_size);

		return Item_Trans;
	}

	//보상 골드 설정
	private void SetGoldInfo(GameObject objItem)
	{
		// The summed gold amount goes into UILabel_Name with thousands grouping (12345 becomes
		// "12,345" where comma is the group separator), and the caption goes into UILabel_Title.
		Transform Item_Trans	= objItem.transform;
		UILabel _labelItemCount	= Item_Trans.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel _labelItemName	= Item_Trans.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite _itemIcon		= Item_Trans.FindChild("UISprite").GetComponent<UISprite>();
		UISprite _itemGradeSprite = Item_Trans.FindChild("Sprite_Grade").GetComponent<UISprite>();
		int	itemCount			= m_iGetGold;
		
		GameUtil.SetLabelText(_labelItemName, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2));
		GameUtil.SetLabelText(_labelItemCount, itemCount.ToString("N0"));
		
		//이미지 설정
		if (IngameAtlas != null)
		{
			_itemIcon.atlas = IngameAtlas;
			GameUtil.SetUISprite(_itemIcon, "IconGoldReward");
		}

		// Gold has no grade, so the grade frame is hidden.
		if (_itemGradeSprite != null)
		{
			_itemGradeSprite.gameObject.SetActive(false);
		}
	}

	//본상 스폐셜 코인 설정
	private void SetSpecialCoin(GameObject objItem)
	{
		// Same layout as the gold card, but the count is read from the global special-coin value.
		// That value is only read here and never reset.
		Transform Item_Trans	= objItem.transform;
		
		UILabel _labelItemCount	= Item_Trans.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel _labelItemName	= Item_Trans.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite _itemIcon		= Item_Trans.FindChild("UISprite").GetComponent<UISprite>();
		UISprite _itemGradeSprite = Item_Trans.FindChild("Sprite_Grade").GetComponent<UISprite>();
		int	itemCount			= RecvGlobalValue.g_SpecialCoinGet;
		
		GameUtil.SetLabelText(_labelItemName, StringManager.GetUIString(eUIString.UISTRING_SPECIALCOIN));
		GameUtil.SetLabelText(_labelItemCount, itemCount.ToString("N0"));
		
		//이미지 설정
		if (IngameAtlas != null)
		{
			_itemIcon.atlas = IngameAtlas;
			GameUtil.SetUISprite(_itemIcon, "IconSpCoin");
		}

		if (_itemGradeSprite != null)
		{
			_itemGradeSprite.gameObject.SetActive(false);
		}
	}

	//보상 아이템 설정
	private void SetItmeInfo(GameObject objItem, RewardInfo rewardInfo)
	{
		// Defaults used when the table lookup fails or the table type is not accessory, armor or
		// weapon: the name becomes the numeric ID and the grade stays 1.
		string itemName			= string.Empty;
		int itemGrade			= 1;

		Transform Item_Trans	= objItem.transform;
		UILabel _labelItemCount	= Item_Trans.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel _labelItemName	= Item_Trans.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite _itemIcon		= Item_Trans.FindChild("UISprite").GetComponent<UISprite>();
		UISprite _itemGradeSprite = Item_Trans.FindChild("Sprite_Grade").GetComponent<UISprite>();

		// Every item reward flags the hero menu button as new.
		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Hero] = true;

		// Tooltip
		ItemKey _ItemKey		= new ItemKey();
		_ItemKey.TableID		= rewardInfo.value;
		_ItemKey.attribute		= rewardInfo.propertyType;
		
		//아이템 이미지, 이름, 등급 설정
		TableType tableType = GameFramework.Instance.GetTableType((uint)rewardInfo.value);
		switch (tableType)
		{
			case TableType._Accesory:
			{
				AccessoryData accessory = null;
				if (GameFramework.Instance._AccessoryTable.GetData((uint)rewardInfo.value, out accessory))
				{
					_itemIcon.spriteName = accessory.IconImage;
					itemName	= accessory.Name;
					itemGrade	= accessory.Grade;
					if (accessory.ID == 300070081 || accessory.ID == 300070082 || accessory.ID == 300070083)
					{		// 각인 아이템의 경우 이름이 길어서 라벨에 겹쳐 보이므로 \n 을 넣어 준다
						// Each space becomes a line break, so a three-word name is shown on three
						// lines.
						itemName = accessory.Name.Replace(" ", '\n'.ToString());
					}

					// Together with armor slot 0 and weapon slots 1 and 2, these slots decide
					// which items count toward GetGearCount; other accessory slots leave it
					// unchanged.
					if (accessory.SlotNo == 5 || accessory.SlotNo == 6 ||
						accessory.SlotNo == 3 || accessory.SlotNo == 4)
					{
						m_iGetGearCount++; // 악세서리는 SlotNo가 5, 6 또는 3,4이면 등급강화 효과를 출력한다.
					}
				}
				else
				{
					itemName	= rewardInfo.value.ToString();	// die는 일단 id로 표시
				}
				break;
			}
		case TableType._Armor:
			{
				ArmorData armor = null;
				if (GameFramework.Instance._ArmorTable.GetData((uint)rewardInfo.value, out armor))
				{
					_ItemKey.propertyValueBonus = armor.AttributeValue;
					_itemIcon.spriteName = armor.IconImage;
					itemName	= armor.Name;
					itemGrade	= armor.Grade;

					if (armor.SlotNo == 0)
					{
						m_iGetGearCount++; // 흉갑의 경우만 등급강화 효과를 출력한다
					}
				}
				else
				{
					itemName	= rewardInfo.value.ToString();	// die는 일단 id로 표시
				}
				break;
			}
		case TableType._Weapon:
			{
				WeaponData weapon = null;
				if (GameFramework.Instance._WeaponTable.GetData((uint)rewardInfo.value, out weapon))
				{
					_itemIcon.spriteName = weapon.IconImage;
					itemName	= weapon.Name;
					itemGrade	= weapon.Grade;

					if (weapon.SlotNo == 1 || weapon.SlotNo == 2)
					{
						m_iGetGearCount++; // 무기는 SlotNo가 1, 2이면 등급강화 효과를 출력한다.
					}
				}
				else
				{
					itemName	= rewardInfo.value.ToString();	// die는 일단 id로 표시
				}
				break;
			}
		default:
			{
				itemName = rewardInfo.value.ToString();	// die는 일단 id로 표시
				break;
			}
		}

		GameUtil.SetLabelText(_labelItemName, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_16));
		// The grade colour prefix opens an NGUI colour tag and "[-]" closes it, so only the name
		// is tinted.
		GameUtil.SetLabelText(_labelItemCount, GameUtil.GetItemGradeColorForNGUILabel(itemGrade) + itemName + "[-]");
		// Unlike the gold and coin setters, Sprite_Grade is used here without a null check, so
		// item prefabs must include it.
		_itemGradeSprite.spriteName = GameUtil.GetItemGradeSprite(itemGrade);

		// The icon object must carry a SlotIcon component for the tooltip.
		_itemIcon.GetComponent<SlotIcon>().UpdateTooltipInfo(_ItemKey, false, null, true);

		// Spawns one particle per item card (NPC cards do the same) under the effect grid; gold
		// and coin cards get none.
		if (m_gridRewardEffect != null && m_transRewardEffect != null)
		{
			Transform _effect = ObjectManager.instance.CreateParticle(m_transRewardEffect, m_gridRewardEffect.transform.position, m_gridRewardEffect.transform.rotation,
														m_gridRewardEffect.transform, false, m_gridRewardEffect.gameObject.layer);
			_effect.parent = m_gridRewardEffect.transform;
		}
	}

	//NPC 설정
	private void SetNPCInfo(GameObject objItem, RewardInfo rewardInfo)
	{
		Transform Item_Trans = objItem.transform;

		// Every NPC reward flags the troop menu button as new.
		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;

		//NPC데이터 설정
		CharKey charKey = new CharKey();
		charKey.TableID = rewardInfo.value;
		charKey.genericID = 9999;
		charKey.iLevel = rewardInfo.iLevel;
		charKey.maxLevel = GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(charKey.TableID));
		charKey.attribute = NPCUtil.GetPropertyTypeFromUniqueID(NPCUtil.GetUniqueFromNPCTableID(charKey.TableID));
		charKey.grade = NPCUtil.GetGradeFromTableID(charKey.TableID);
		charKey.enchant = 0;
		charKey.Equip = false;
		charKey.EXP = 0;
		charKey.isNew = false;
		charKey.bMain = false;
		charKey.skillLevel = 1;
		NPCData npcData = null;
		// The lookup runs only for a positive table ID, and the active skill is equipped only when
		// it resolves to a positive skill ID at level 1.
		if (charKey.TableID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData))
		{		// 장비하고있는 스킬이 널인 경우 캐릭터 정보에 장비하고 있는 스킬을 추가해 준다
			int iSkillID = GameUtil.GetSkillTableIDFromSkillLevel(npcData.ActiveSkillID, charKey.skillLevel, npcData.iTableID);
			if (iSkillID > 0)
			{		// 장착스킬 추가
				charKey.equipSkills.Add(iSkillID);
			}
		}

		// A card component already on the prefab is reused; otherwise one is added, so the prefab
		// may omit NPCCard.
		NPCCard card = objItem.GetComponent<NPCCard>();
		if (card == null)
		{
			card = objItem.AddComponent<NPCCard>();
		}

		// charKey must be set before UpdateUI, which draws from it.
		card.charKey = charKey;
		card.UpdateUI();

		if (m_gridRewardEffect != null && m_transRewardEffect != null)
		{
			Transform _effect = ObjectManager.instance.CreateParticle(m_transRewardEffect, m_gridRewardEffect.transform.position, m_gridRewardEffect.transform.rotation,
														m_gridRewardEffect.transform, false, m_gridRewardEffect.gameObject.layer);
			_effect.parent = m_gridRewardEffect.transform;
		}
	}

	//좌표 재설정
	private void SetGrid()
	{
		// Each grid is repositioned only when it was found in FindChild.
		if (m_gridRewardItem != null)
		{
			m_gridRewardItem.Reposition();
		}

		if (m_gridRewardEffect != null)
		{
			m_gridRewardEffect.Reposition();
		}
	}

	// 주인공, 길드 획득 경험치 설정
	public void SetExp( int HeroExp, int GuildExp )
	{
		// One format string fills both labels; its placeholder receives the grouped number, for
		// example 1500 as "1,500".
		string _strExp	= StringManager.GetUIString(eUIString.UISTRING_INGAME_RESULT_EXP);
		GameUtil.SetLabelText(m_labelHeroExp, string.Format(_strExp, HeroExp.ToString("N0")));
		GameUtil.SetLabelText(m_labelGuildExp, string.Format(_strExp, GuildExp.ToString("N0")));
	}

	// 획득한 장비 수 리턴.
	public int GetGearCount()
	{
		// Stays 0 until SetRewardItemUI has filled the item cards.
		return m_iGetGearCount;
	}

	#region ButtonCallbacks

	public void SetGotoButton( bool _enable )
	{
		// Each of the three transforms needs a collider; passing false blocks repeat clicks, and
		// passing true makes them clickable again.
		m_transHeroStatusButton.collider.enabled	= _enable; // 히어로 정보 버튼 collider off
		m_transPartyStatusButton.collider.enabled	= _enable; // 파티 정보 버튼 collider off
		
		m_transButtonOk.collider.enabled =_enable;
	}

	//================================================================================
	//
	// 보상작전 미션 완료 시 실행되는 컷씬을 체크하는 함수.
	//
	// 해당사항 없음.
	//================================================================================
	private bool CheckCutScene( CutScene.callbackVoid callbackReturnEnd )
	{
		// A repeat call returns false, which CloseCallBack reads as "no cut scene" and uses to
		// continue its close path.
		if (checkedCutScene)
		{
			return false;
		}
		checkedCutScene = true;
		// Stored before CheckFire so that OnCheckCutScene can reach it when the cut scene ends.
		callbackReturnEnd_ = callbackReturnEnd;
		return CutScene.CheckFire(CutSceneTable.FireCondition.StageClear,
									new CutScene.callbackVoid(OnCheckCutScene));
	}
	
	//================================================================================
	//
	// 보상작전 Result의 컷씬 완료 리턴 함수.
	//
	// 해당사항 없음.
	//================================================================================
	private void OnCheckCutScene()
	{
		// Cleared after invoking so a second completion call does nothing. When the continuation
		// is CloseCallBack, its second run sees checkedCutScene set and goes on to close the
		// stage.
		if (callbackReturnEnd_ != null)
		{
			callbackReturnEnd_.Invoke();
			callbackReturnEnd_ = null;
		}
	}	

	//================================================================================
	//
	// 던젼 실패시 컷씬 체크 후 다음 이동 상점 이로 변경
	//
	// 해당사항 없음.
	//================================================================================
	private void StageFailCutSceneNextFunc()
	{
		// Handed to CutScene.CheckFireConditionDungeonFail in CloseCallBack_Fail as the step to
		// run once the failure cut scene ends.
		PanelType panelType;
		// In Dungeon mode a failed run returns to the dungeon list. Any other mode goes to the PVP
		// panel.
		if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
		{
			panelType = PanelType.DungeonList;
			
		}
		else
		{
			panelType = PanelType.PVP;
		}

		GameFramework.Instance.NextMainPanelfunc(panelType);
	}

	private void NonCutSceneNextFunc()
	{
		// Does nothing when there is no guide object or the guide has no GameResultGuide
		// component.
		if (GameManager.instance.m_guide != null)
		{
			GameResultGuide resultGuide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
			if (resultGuide != null)
			{
				resultGuide.ShowGameOverNextPanel();
			}
		}
	}

	//================================================================================
	//
	// 전투 종료 버튼 클릭 콜백
	//
	//		- 씬 이동
	//
	// 해당사항 없음.
	//================================================================================
	public void OnCloseStage()
	{
		// Plays the click sound, then closes the panel named "Guild" with no follow-up panel.
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		GameFramework.Instance.Panel_close("Guild", PanelType.None);
	}

	//================================================================================
	//
	// 상태 창 이동 버튼 클락 콜백
	//
	//		- 히어로 정보창 이동
	//
	// 해당사항 없음.
	//================================================================================
	public void OnClickHeroStatus()
	{
		// Clearing the guild-dungeon flag before leaving means a later CloseCallBack takes the
		// non-guild branch.
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.IsGuildDungeon = false;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		// Buttons are disabled before the panel opens so a second click cannot start another
		// transition.
		SetGotoButton(false);
		RecvGlobalValue.ResumeCameraMove();
		RecvGlobalValue.g_TutorialStap = false;
		SceneMain.OpenPanel(PanelType.HeroStatus);
	}

	//================================================================================
	//
	// 상태 창 이동 버튼 클락 콜백
	//
	//		- 파티 정보창 이동
	//
	// 해당사항 없음.
	//================================================================================
	public void OnClickPartyStatus()
	{
		// Same sequence as OnClickHeroStatus, but it opens the party panel.
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.IsGuildDungeon = false;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		SetGotoButton(false);
		RecvGlobalValue.ResumeCameraMove();
		RecvGlobalValue.g_TutorialStap = false;
		SceneMain.OpenPanel(PanelType.PartyStatus);
	}	

	//================================================================================
	//
	// 결과 창 종료 버튼 클락 콜백
	//
	//		- 결과 창 종료. 종료 후 명령에 따른 행동 실행.
	//
	// 해당사항 없음.
	//================================================================================
	private void CloseCallBack()
	{
		// In a guild dungeon every call goes straight back to the main scene, and neither the
		// cut-scene check nor m_bCloseStage applies.
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName);
		}
		else
		{
			if (m_bCloseStage)
			{
				return;
			}
			// CutScene 체크
			if (CheckCutScene(CloseCallBack))
			{
				gameObject.SetActive(false);
				if (GameResultReport.Instance != null)
				{
					GameResultReport.Instance.gameObject.SetActive(false);
				}

				return;
			}

			SetGotoButton(false);
			// Set before any navigation so a re-entry returns at the check above.
			m_bCloseStage = true;
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = false;

			// 보관함에서 넘어왔을때는 보관함으로
			if (DungeonMapPanel.isLastStagePlay)
			{
				if (RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Normal)
				{
					if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
					{
						StageData stageData;
						if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
						{	// 던전 테마로 해당 다음 스테이지 가게 만들기
							// When the next stage has a different difficulty, the map switches
							// both its current and its opened difficulty to it.
							if (stageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
							{
								DungeonMapPanel.DifficultyValue = (DungeonDifficulty)stageData.iStageDifficulty;
								DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;
							}
							RecvGlobalValue.g_selectDungeonTheme = stageData.Category;
							RecvGlobalValue.g_iStartDungeonTableID = (int)stageData.StageNo;
						}
					}
					else if( RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1 )
					{
						// With no next dungeon and iLastStage equal to 1, the opened difficulty
						// becomes Max and the area view is turned off.
						DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
						DungeonMapPanel.isArea = false;
					}
					// Saves the start stage under the current difficulty. If the next-stage lookup
					// failed, the ID saved is the unchanged one.
					RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = RecvGlobalValue.g_iStartDungeonTableID;
				}
				else	// 스토리 던전이 아닌 경우
				{
					// A non-story dungeon advances only when it has a next dungeon and that
					// dungeon's schedule state is true.
					if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0 &&
						RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1))
					{
						StageData stageData;
						if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
						{
							RecvGlobalValue.g_selectDungeonTheme = stageData.Category;
							RecvGlobalValue.g_dicStartDungeonThemeAndStage[stageData.Category] = (int)stageData.StageNo;
						}
					}
				}
			}

			// 메인화면으로
			GameFramework.Instance.GotoScene("SceneDungeonList");
			RecvGlobalValue.ResumeCameraMove();
		}
	}

	private void CloseCallBack_Hide() 
	{
		// Hides only this screen and leaves the shared result report as it is.
		gameObject.SetActive(false);
	}

	//================================================================================
	//
	// 결과 창 종료 버튼 클락 콜백
	//
	//		- 결과 창 종료. 종료 후 실패에 따른 행동 실행.
	//
	// 해당사항 없음.
	//================================================================================
	private void CloseCallBack_Fail()
	{

		// Same guild shortcut as CloseCallBack. For other modes both screens are hidden before the
		// failure cut-scene check.
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName);
		}
		else
		{
			// 결과창 종료
			gameObject.SetActive(false);
			if (GameResultReport.Instance != null)
			{
				GameResultReport.Instance.gameObject.SetActive(false);
			}

			// CutScene 체크
			if (CutScene.CheckFireConditionDungeonFail(new CutScene.callbackVoid(StageFailCutSceneNextFunc)))
			{
				//있을 시 체크해서 출력
			}
			else
			{
				// Without a failure cut scene, the game-result guide picks the next panel instead
				// of StageFailCutSceneNextFunc.
				NonCutSceneNextFunc();
			}
		}
	}

	//================================================================================
	//
	// 결과 창 종료 버튼 클락 콜백
	//
	//		- 처음 씬으로 이동.
	//
	// 해당사항 없음.
	//================================================================================
	private void GotoFirstScene()
	{
		// Returns to the loading scene.
		GameFramework.Instance.GotoScene("SceneLoading");
	}

	//================================================================================
	//
	// 결과 창 종료 버튼 클락 콜백
	//
	//		- iTableID의 전투씬으로 이동.
	//
	// 해당사항 없음.
	//================================================================================
	public void OnStartDungeon( int iTableID )
	{			
		// Buttons stay disabled even when no scene change follows because the stage's SceneString
		// is null.
		SetGotoButton(false);

		StageData stageData = null;
		GameFramework.Instance._StageTable.GetData((uint)iTableID, out stageData);
		if (stageData.SceneString != null)
		{
			GameFramework.Instance.GotoScene(stageData.SceneString);
		}

	}

	//  Event UI
	private void SetEventUI()
	{
		// A group is turned on only when its rate is above zero and the group was found; otherwise
		// it keeps whatever active state it already had. The rate's plain ToString text fills the
		// placeholder, for example 1.5 as "1.5".
		if ( RecvGlobalValue.g_EventGold > 0f && m_transGoldEvent != null )
		{
			GameUtil.SetActive( m_transGoldEvent, true );
			GameUtil.SetLabelText( m_labelGoldEventRate, string.Format( StringManager.GetUIString( eUIString.UISTRING_EVENT_RATE ), RecvGlobalValue.g_EventGold.ToString() ) );
		}
		
		if ( RecvGlobalValue.g_EventExp > 0f && m_transExpEvent != null )
		{
			GameUtil.SetActive( m_transExpEvent, true );
			GameUtil.SetLabelText( m_labelExpEventRate, string.Format( StringManager.GetUIString( eUIString.UISTRING_EVENT_RATE ), RecvGlobalValue.g_EventExp.ToString() ) );
		}
		
		if ( RecvGlobalValue.g_EventGuildExp > 0f && m_transGuildExpEvent != null )
		{
			GameUtil.SetActive( m_transGuildExpEvent, true );
			GameUtil.SetLabelText( m_labelGuildExpEventRate, string.Format( StringManager.GetUIString( eUIString.UISTRING_EVENT_RATE ), RecvGlobalValue.g_EventGuildExp.ToString() ) );
		}
	}
	#endregion
}
