/*
 * Builds the data for an item or character tooltip behind one UI slot icon, shows that tooltip on
 * click, and routes the tooltip's button presses. Each public UpdateTooltipInfo overload first
 * wipes state with ClearTooltipInfo. It then stores a table ID, an item key or AI player data and
 * calls the private UpdateTooltipInfo. That method may build a read-only sub tooltip for the part
 * already equipped in the same slot. It then always builds the main tooltip through
 * SetTooltipInfo, which picks a builder by table type. The builders also set the shared
 * tooltipType field and wire OnClickTooltipButton as the button handler, so an overload must run
 * before ShowTooltip or OnClick can show anything.
 */
using UnityEngine;

/// <summary>
/// 인벤토리 등에 사용되는 아이템 슬롯 아이콘에 부착된다.
/// 툴팁 표시를 담당한다.
/// </summary>
public class SlotIcon : MonoBehaviour
{
	/// <summary>
	/// Key of the item or character shown. It stays null when the tooltip was built from a bare
	/// table ID, and builders then add no action buttons.
	/// </summary>
	private ItemKey itemKey = null;
	/// <summary>
	/// Starts at -1 and becomes 0 after ClearTooltipInfo. Both values fail the positive check in
	/// the private UpdateTooltipInfo, and OnClickTooltipButton also reads this field to decide how
	/// button presses are routed.
	/// </summary>
	private int tableID = -1;
	/// <summary>
	/// Only the AIPlayerData overload sets this, and only the hero builder reads it.
	/// </summary>
	private AIPlayerData playerData = null;
	/// <summary>
	/// Target of SendMessage for item and skill buttons. While it is null, those buttons do
	/// nothing.
	/// </summary>
	private GameObject tooltipEventReceiver = null;
	/// <summary>
	/// ClearTooltipInfo does not reset this, so it keeps whatever value the last overload passed.
	/// </summary>
	private bool showGold = true;
	private TooltipInfo mainTooltipInfo = null;
	/// <summary>
	/// Built only when an unequipped item can be compared with the part equipped in the same slot;
	/// it is shown next to the main tooltip.
	/// </summary>
	private TooltipInfo subTooltipInfo = null;
	/// <summary>
	/// Builders set this as a side effect while building, so its value reflects the last builder
	/// that ran.
	/// </summary>
	private Tooltip.Type tooltipType = Tooltip.Type.Default;
	private bool flipHorizontal = false;
	/// <summary>
	/// ClearTooltipInfo does not reset this, so the table-ID overload keeps the value from the
	/// previous call.
	/// </summary>
	private bool m_bIsEnemy = false;

	public ItemKey ItemKey
	{
		get { return itemKey; }
	}

	public int TableID
	{
		get { return tableID; }
	}

	/// <summary>
	/// Resets everything except showGold and m_bIsEnemy. Every overload calls it first, so a failed
	/// or null input leaves mainTooltipInfo null and ShowTooltip does nothing.
	/// </summary>
	public void ClearTooltipInfo()
	{
		itemKey = null;
		tableID = 0;
		playerData = null;
		tooltipEventReceiver = null;
		mainTooltipInfo = null;
		subTooltipInfo = null;
		tooltipType = Tooltip.Type.Default;
		flipHorizontal = false;
	}

	public TooltipInfo GetTooltipInfo()
	{
		return mainTooltipInfo;
	}

	/// <summary>
	/// Builds from a table ID alone. With itemKey null, the equipped-part comparison is skipped and
	/// the item builders add no action buttons.
	/// </summary>
	public void UpdateTooltipInfo(int tableID, GameObject tooltipEventReceiver = null, bool _showGold = true, bool _flipHorizontal = false)
    {
		ClearTooltipInfo();
		this.tableID = tableID;
		this.showGold = _showGold;
		this.tooltipEventReceiver = tooltipEventReceiver;
		flipHorizontal = _flipHorizontal;
		UpdateTooltipInfo(); 
	}

	/// <summary>
	/// A null key returns right after clearing, so no tooltip is available until a later call
	/// succeeds.
	/// </summary>
	public void UpdateTooltipInfo(ItemKey itemKey, bool bIsEnemy, GameObject tooltipEventReceiver = null, bool _showGold = true, bool _flipHorizontal = false)
	{
		ClearTooltipInfo();

        if (itemKey == null)
            return;

		this.itemKey = itemKey;
		this.tableID = itemKey.TableID;
		this.showGold = _showGold;
		this.tooltipEventReceiver = tooltipEventReceiver;
		flipHorizontal = _flipHorizontal;
		m_bIsEnemy = bIsEnemy;
		UpdateTooltipInfo();
	}

    /// <summary>
    /// Uses the player's _bodyKey as the item key and reads its TableID, so _bodyKey must be set
    /// whenever playerData is not null.
    /// </summary>
    public void UpdateTooltipInfo(AIPlayerData playerData, bool bIsEnemy, GameObject tooltipEventReceiver = null, bool _showGold = true, bool _flipHorizontal = false)
    {
        ClearTooltipInfo();

        if (playerData == null)
            return;

        this.playerData = playerData;
        this.itemKey = playerData._bodyKey;
        this.tableID = itemKey.TableID;
        this.showGold = _showGold;
        this.tooltipEventReceiver = tooltipEventReceiver;
        flipHorizontal = _flipHorizontal;
        m_bIsEnemy = bIsEnemy;
        UpdateTooltipInfo();
    }

	/// <summary>
	/// Shared tail of the overloads. It optionally builds subTooltipInfo and a comparison key, then
	/// builds mainTooltipInfo from the fields the overload just stored.
	/// </summary>
	private void UpdateTooltipInfo()
    {
        // Nothing is built when there is no key, no player data and no positive table ID, so
        // mainTooltipInfo stays null.
        if (itemKey == null && tableID <= 0 && playerData == null)
            return;

		// Stays null unless an equipped part of the same slot is found; the main builders add
		// comparison rows only when it is set.
		ItemKey compareItemKey = null;

        TableType t = GameFramework.Instance.GetTableType((uint)tableID);
		switch (t)
		{
			case TableType._Weapon:
			case TableType._Armor:
			case TableType._Accesory:
				// Comparison only runs for a key that is not equipped and has a positive
				// genericID.
				if (itemKey != null && itemKey.Equip == false && itemKey.genericID > 0)
				{
					PartsType partsType = GameFramework.Instance.GetPartsType((uint)tableID);
					// Only part types whose value is below 7 take this path, and the same value
					// then indexes EquipParts.
					if ((int)partsType < 7)
					{
						// The comparison is offered only when the part's class matches the
						// player's class or the part has no class (ClassType.None).
						ClassType playStyle = GameFramework.GetClassType((uint)GameFramework.Instance.PlayerKey.TableID);
						ClassType partsAttackStyle = GameFramework.GetClassType((uint)tableID);
						bool isPossibleString = partsAttackStyle == playStyle || partsAttackStyle == ClassType.None;								
						if (isPossibleString)
						{
							// The part currently equipped in the slot that this item would occupy.
							// A null entry means the slot is empty and no sub tooltip is built.
							ItemKey equipParts = GameFramework.Instance.EquipParts[(int)partsType];
							if (equipParts != null)
							{
								// The equipped part is built as a sub item that is not an enemy,
								// has no comparison and shows gold; isSubItem only affects the
								// weapon skill options.
								subTooltipInfo = SetTooltipInfo(equipParts, equipParts.TableID, null, false, null, true, true);
                                if (subTooltipInfo != null)
                                {
									// The equip-state suffix marks this as the worn item. Clearing
									// buttons makes the sub tooltip display-only, and setting
									// compareItemKey makes the main tooltip show stat differences
									// against it.
									subTooltipInfo.title += StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_EQUIP_STATE);
                                    subTooltipInfo.buttons.Clear();
                                    compareItemKey = equipParts;
                                }
							}
						}
					}
				}
				break;
		}
		// Always runs after the sub tooltip, so the comparison key is ready. If the builder
		// returns null, the sub tooltip may still be set but ShowTooltip shows nothing.
		mainTooltipInfo = SetTooltipInfo(itemKey, tableID, playerData, m_bIsEnemy, compareItemKey, showGold);		
	}

	/// <summary>
	/// Chooses a builder from the table type of tableID. Types with no case return null.
	/// </summary>
	private TooltipInfo SetTooltipInfo(ItemKey itemKey, int tableID, AIPlayerData playerData, bool isEnemy, ItemKey compareItemKey = null, bool _showGold = true, bool isSubItem = false)
	{
        TableType t = GameFramework.Instance.GetTableType((uint)tableID);

		switch (t)
		{
			case TableType._Hero:        
                // The hero builder reads the fields tableID and itemKey rather than taking them as
                // arguments.
                return SetHeroTooltipInfo(playerData, isEnemy);

            case TableType._NPC:
                return SetNPCTooltipInfo(itemKey, tableID, _showGold, isEnemy);            
            
			case TableType._Armor:
				return SetArmorTooltipInfo(itemKey, tableID, compareItemKey, _showGold);

			case TableType._Accesory:
				return SetAccessoryTooltipInfo(itemKey, tableID, compareItemKey, _showGold);

			case TableType._Weapon:
				return SetWeaponTooltipInfo(itemKey, tableID, compareItemKey, isSubItem, _showGold);

			case TableType._Skill:
				return SetHeroSkillTooltipInfo(itemKey, tableID);
			case TableType._NPCSkill:
				return SetNPCSkillTooltipInfo(itemKey, tableID);

			default:
				return null;
		}
	}

	///// 용병 툴팁
	private TooltipInfo SetHeroTooltipInfo(AIPlayerData playerData, bool isEnemy)
	{
		// 기본 능력치
		GameDataHero hero = null;
		// Looks up the field tableID, not a parameter; a missing hero row yields no tooltip.
		if (!GameFramework.Instance._HeroTable.GetData((uint)tableID, out hero))
			return null;

        if (playerData == null)
            return null;

		// Base stats from the hero table; equipped parts add to them further down.
		float attackPointPhysical = hero.AttackPointPhysical;
		float armorClassPhysical = hero.ArmorClassPhysical;
		float attackPointMagical = hero.AttackPointMagical;
		float armorClassMagical = hero.ArmorClassMagical;
		float moveSpeed = hero.MoveSpeed;

		// 장비로 올려주는 능력치
		float weaponAttackPointPhysical = 0f; ;
		float armorClassPhysicalUp = 0f;
		float weaponAttackPointMagical = 0f;
		float armorClassMagicalUp = 0f;
		float moveSpeedUp = 0f;
		PropertyType eProperty = PropertyType.None;
		int propertyValueBonus = 0;

		// 장비가 추가하는 속성
		TooltipInfo tooltipInfo = new TooltipInfo();
		// The character key on the tooltip is the player's body key, not the field itemKey.
		tooltipInfo.SetCharKey(playerData._bodyKey);

		/// 게임에서 적용되는 레벨
		int iLevel = GameUtil.GetLevel((int)hero.ID);

		// 제목 - 레벨
		string levelString = GameUtil.GetLevelString(iLevel, isEnemy);

		// 제목 - 역할 [전위]
		int roleTypeIndex = (int) hero.ID / 1000000;
        int RoleTypeToStringIndex = roleTypeIndex - (int)eUnitRoleType.vanguard;
        int startID = (int)eUIString.UISTRING_ROLETYPE_VANGUARD;        /// 전위 스트링 시작 ID
        int endID = startID + RoleTypeToStringIndex - 1;                /// 전위는 제외한 ID이니 -1
        string roleString = StringManager.GetUIString((eUIString)endID);

		// 제목
		string title = levelString + " " + roleString;

		// 제목 설정
		tooltipInfo.SetTableID((int)hero.ID);
		tooltipInfo.SetTitle(title, string.Empty, string.Empty);
		// Heroes have no price, and grade -1 is passed for them.
		tooltipInfo.SetPrice(0, null);
		tooltipInfo.SetGrade(-1);
		tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);
		tooltipInfo.SetIsEnemy(isEnemy);


		// 장착 장비 정보 설정
		foreach (ItemKey partKey in playerData._partList)
		{
			// Only equipped parts add stats or slot icons.
			if (!partKey.Equip)
				continue;

			// If a part's table lookup fails, it is listed with grade 1 and an empty icon.
			int iGrade = 1;
			string icon = string.Empty;

			TableType t = GameFramework.Instance.GetTableType((uint)partKey.TableID);

			switch (t)
			{
				case TableType._Weapon:
				{
					WeaponData data = null;
					if (GameFramework.Instance._WeaponTable.GetData((uint)partKey.TableID, out data))
					{
						weaponAttackPointPhysical += data.AttackPointPhysical;
						weaponAttackPointMagical += data.AttackPointMagical;
						iGrade = data.Grade;
						icon = data.IconImage;
					}
				}
				break;

				case TableType._Armor:
				{
					ArmorData data = null;
					if (GameFramework.Instance._ArmorTable.GetData((uint)partKey.TableID, out data))
					{
						armorClassPhysicalUp += data.ArmorClassPhysical;
						armorClassMagicalUp += data.ArmorClassMagical;
						moveSpeedUp += data.MoveSpeed;
						iGrade = data.Grade;
						icon = data.IconImage;

						// Only the body-armor slot supplies the displayed property. If several
						// such parts are equipped, the last one in _partList wins.
						if (GameFramework.Instance.GetPartsType((uint)partKey.TableID) == PartsType.PartsType_Armor)
						{
							eProperty = partKey.attribute;
							propertyValueBonus = partKey.propertyValueBonus;
						}
					}
				}  
				break;

				case TableType._Accesory:
				{
					AccessoryData data = null;
					if (GameFramework.Instance._AccessoryTable.GetData((uint)partKey.TableID, out data))
					{
						// An accessory's single ArmorClass value is added to both physical and
						// magical defense.
						armorClassPhysicalUp += data.ArmorClass;
						armorClassMagicalUp += data.ArmorClass;
						moveSpeedUp += data.MoveSpeed;
						iGrade = data.Grade;
						icon = data.IconImage;
					}
				}
				break;
			}
			// Compares the field itemKey with the player's key using ItemKey's == operator. Part
			// icons are added only when they differ.
			if (GameFramework.Instance.PlayerKey != itemKey)
				tooltipInfo.AddSlotIcon(partKey, icon, GameUtil.GetItemGradeSprite(iGrade));
		}

		// Totals are base plus equipment, e.g. base physical attack 120 plus weapons 35 gives 155.
		attackPointPhysical += weaponAttackPointPhysical;
		armorClassPhysical += armorClassPhysicalUp;
		attackPointMagical += weaponAttackPointMagical;
		armorClassMagical += armorClassMagicalUp;
		moveSpeed += moveSpeedUp;

        // 사용자 레벨 경험치 표시	
        float expRatio = 1.0f;
	    string expLabel = string.Empty;	    

        // At the global max level the bar is full with the MAX label. Otherwise the ratio is
        // truncated to a percent, e.g. 0.456 gives "45%".
        if (GameUtil.IsGlobalHeroMaxLevel(hero.Level))
            expLabel = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
        else
        {
            // 캐릭터 레벨 계산            
            float _expRatio = GameUtil.CalculateHeroExpRatio(hero.Level, playerData._bodyKey.EXP);
            expRatio = _expRatio;
            int percent = (int) (_expRatio * 100.0f);            
            expLabel = percent + "%";
        }
	    tooltipInfo.SetExp(expRatio, expLabel);

		// The content rows use hero.Level, while the title uses the value from GameUtil.GetLevel.
		tooltipInfo.AddContent(GameUtil.GetLevelString(hero.Level, isEnemy), 0);
		// Rows are added as title/content pairs in a fixed order, and the tooltip shows them in
		// that order.
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP));
		tooltipInfo.AddContent(hero.MaxHP.ToString("N0"), 1);
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP));
		tooltipInfo.AddContent(hero.MaxMP.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MOVE_SPEED));
        // Move speed is printed with default formatting, while the other stats use "N0" with
        // thousands separators and no decimals.
        tooltipInfo.AddContent(moveSpeed.ToString());
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL));
		tooltipInfo.AddContent(attackPointPhysical.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL));
		tooltipInfo.AddContent(armorClassPhysical.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL));
		tooltipInfo.AddContent(attackPointMagical.ToString("N0"), 2);
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL));
		tooltipInfo.AddContent(armorClassMagical.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY));
		tooltipInfo.AddContent(TypeUtil.PropertyToColorString(eProperty));

		// 장착 스킬 설정
		for (int i = 0; i < playerData._bodyKey.equipSkills.Count; ++i)
		{
			Skill skillData = null;
			if (!GameFramework.Instance._SkillTable.GetData((uint)playerData._bodyKey.equipSkills[i], out skillData))
				continue;

			tooltipInfo.AddOption(SpriteInfo.Atlas.Skill, skillData.skillIcon, skillData.Name, (int) skillData.ID, 0, false);
		}

		// The hero status button appears only for the player's own key and only while
		// GameManager.instance is null.
		if (itemKey == GameFramework.Instance.PlayerKey && GameManager.instance == null)  
			tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HERO_STATUS));

		tooltipType = Tooltip.Type.Character;

		return tooltipInfo;
	}

    ///// 적군 몬스터 툴팁
    private TooltipInfo SetNPCTooltipInfo(ItemKey itemKey, int tableID, bool _showGold, bool _bIsEnemy)
    {
        // Only character keys can be shown; any other ItemKey yields no tooltip.
        CharKey _charkey = itemKey as CharKey;
        if (_charkey == null) return null;

        // Stats are computed from the key's level, enchant, level expansion, enemy flag and
        // position data instead of being read raw from the table.
        NPCData _npcData = NPCUtil.GetNpcDataOnAbilityAdd(_charkey.TableID, _charkey.iLevel, _charkey.enchant, _charkey.iLevelExpandCount, _bIsEnemy, _charkey.npcPositionData,true);
        if (_npcData == null)
            return null;

        // The unique data supplies the troop class icon, property and attack speed text. Without
        // it, no tooltip is built.
        NpcUniqueData _uniqueData = NPCUtil.GetNpcUniqueData(_npcData.iUnique);
        if (_uniqueData == null)
            return null;

        TooltipInfo _tooltipInfo = new TooltipInfo();
        _tooltipInfo.SetCharKey(_charkey);

        // 이름
        _tooltipInfo.SetTableID(_npcData.iTableID);
        _tooltipInfo.SetTitle(NameStringTable.GetNameString(_npcData.iNameCode), string.Empty, string.Empty);
        _tooltipInfo.SetClassIcon(SpriteInfo.Atlas.LocalWidget, GameUtil.GetTroopClassSpriteLarge(_uniqueData.eTroopClassType));
        _tooltipInfo.SetGrade(_npcData.iGrade);
        _tooltipInfo.SetProperty((int)_uniqueData.ePropertyType);
        _tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);

        _tooltipInfo.SetIsEnemy(_bIsEnemy);

        // 사용자 레벨 경험치 표시	
        float expRatio = 1.0f;
        string expLabel = string.Empty;

        // Unlike the hero path, Convert.ToInt32 rounds to the nearest integer, with halves going
        // to the even number. For example, 0.456 gives "46%".
        if (GameUtil.IsMaxLevel(_charkey))
            expLabel = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
        else
        {
            // 캐릭터 레벨 계산            
            float _expRatio = GameUtil.CalculateNPCExpRatio(_charkey.iLevel, _charkey.maxLevel, _charkey.grade, _charkey.EXP);
            expRatio = _expRatio;
            expLabel = System.Convert.ToInt32(_expRatio * 100.0f).ToString() + "%";
        }
        _tooltipInfo.SetExp(expRatio, expLabel);

		// 레벨 설명
		string LevelText = StringManager.GetUIString(eUIString.UISTRING_LEVEL_TEXT);
		string ClassText = string.Format(LevelText, _charkey.iLevel);

        // 표시
        _tooltipInfo.AddContent(GameUtil.GetLevelString(_charkey.iLevel, _bIsEnemy), 0);
		// The enchant level follows the strengthen label with a plus sign, e.g. enchant 3 gives
		// "+3".
		_tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_STRENGTHEN) + (_charkey != null ? "+" + _charkey.enchant.ToString("N0") : "0"));
 
        _tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP));
        // Float stats are truncated toward zero before formatting, e.g. 1234.9 is shown as
        // "1,234".
        _tooltipInfo.AddContent(((int)_npcData.fMaxHP).ToString("N0"), 1);
        _tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP));
        _tooltipInfo.AddContent(((int)_npcData.fMaxMP).ToString("N0"));
        _tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED));
        _tooltipInfo.AddContent(_uniqueData.strAttackSpeed);
		_tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL));
		_tooltipInfo.AddContent(((int)_npcData.fAttackPointPhysical).ToString("N0"));
        _tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL));
        _tooltipInfo.AddContent(((int)_npcData.fDefencePointPhysical).ToString("N0"));
        _tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL));
        _tooltipInfo.AddContent(((int)_npcData.fAttackPointMagical).ToString("N0"), 2);
		_tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL));
		_tooltipInfo.AddContent(((int)_npcData.fDefencePointMagical).ToString("N0"));  
        _tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY));
        _tooltipInfo.AddContent(TypeUtil.PropertyToColorString(_uniqueData.ePropertyType));
        
        if (_charkey != null)
        {
            // 스킬표시
            if (_charkey.equipSkills.Count > 0)
            {
                for (int i = 0; i < _charkey.equipSkills.Count; ++i)
                {
                    Skill skillData = null;
                    if (GameFramework.Instance._SkillTable.GetData((uint)_charkey.equipSkills[i], out skillData))
                    {
                        _tooltipInfo.AddOption(SpriteInfo.Atlas.Skill, skillData.skillIcon, skillData.Name, (int)skillData.ID, 0, false);
                    }
                }
            }

            // The upgrade button appears only when HasSupplyCharList accepts the key; pressing it
            // is routed through the _NPC case of OnClickTooltipButton.
            if (GameFramework.Instance.HasSupplyCharList(_charkey))
                _tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_TROOP_UPGRADE));
        }

        tooltipType = Tooltip.Type.Character;
        return _tooltipInfo;
    }

    ///// 방어구 툴팁    
    private TooltipInfo SetArmorTooltipInfo(ItemKey itemKey, int tableID, ItemKey compareItemKey,  bool _showGold = false)
	{
		ArmorData itemData = null;
		// Returns null when the armor row is missing, so neither a main nor a sub tooltip is built
		// for it.
		if (!GameFramework.Instance._ArmorTable.GetData((uint)tableID, out itemData))
			return null;

		TooltipInfo tooltipInfo = new TooltipInfo();

		// 이름
		tooltipInfo.SetTableID((int)itemData.ID);
		// The name is wrapped in an NGUI color tag for the grade, with "[-]" closing it.
		tooltipInfo.SetTitle(itemData.Name, GameUtil.GetItemGradeColorForNGUILabel(itemData.Grade), "[-]");         
        // The price is shown only when the caller allows gold; this method's own default is false,
        // but callers pass a value explicitly.
        if (_showGold)
            tooltipInfo.SetPrice(itemData.ShellPrice);

        tooltipInfo.SetIcon(SpriteInfo.Atlas.Item, itemData.IconImage);
		tooltipInfo.SetItemGrade(itemData.Grade);

		tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);

		// 정보	
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_GRADE));
		// Grade strings follow UISTRING_GRADE_NORMAL in order, so grade 1 is the normal string and
		// grade 3 is two entries after it.
		tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_GRADE_NORMAL + itemData.Grade - 1), 0);
		// Stat rows appear only for positive values, so the number and order of rows depend on the
		// item.
		if (itemData.ArmorClassPhysical > 0)
		{
			tooltipInfo.AddContent("[FF774F]" + itemData.ArmorClassPhysical.ToString("N0") + "[-]");
			tooltipInfo.AddTitleContent("[FF774F]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL) + "[-]");
		}
		if (itemData.ArmorClassMagical > 0)
		{
			tooltipInfo.AddContent("[FF774F]" + itemData.ArmorClassMagical.ToString("N0") + "[-]");
			tooltipInfo.AddTitleContent("[FF774F]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL) + "[-]");
		}
		if (itemData.MoveSpeed > 0)
		{
			tooltipInfo.AddContent("[FFD06B]+" + itemData.MoveSpeed + "[-]");
			tooltipInfo.AddTitleContent("[FFD06B]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MOVE_SPEED) + "[-]");
		}
		tooltipInfo.AddContent(itemData.Caption, 1);

		// The comparison rows use the same positive-value conditions as the stat rows so the two
		// line up. The leading empty entry sits beside the grade row. For example, physical
		// defense 30 against an equipped 20 passes 10 to MakeCompareString.
		if (compareItemKey != null)
		{
			ArmorData compareItemData = null;
			GameFramework.Instance._ArmorTable.GetData((uint)compareItemKey.TableID, out compareItemData);
			tooltipInfo.AddCompareContent(string.Empty);
			if (itemData.ArmorClassPhysical > 0)
				tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((itemData.ArmorClassPhysical - compareItemData.ArmorClassPhysical)));
			if (itemData.ArmorClassMagical > 0)
				tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((itemData.ArmorClassMagical - compareItemData.ArmorClassMagical)));
			if (itemData.MoveSpeed > 0)
				tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((itemData.MoveSpeed - compareItemData.MoveSpeed), true));
		}
			
		// Inside the collection panel, the only button offered is acquire info, and that panel's
		// branch in OnClickTooltipButton handles it.
		if (CollectionPanel.instance != null)		// 컬렉션 패널에 있으면
			tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, StringManager.GetUIString(eUIString.UISTRING_COLLECTION_APPEAR_INFO));
		else if (itemKey != null)
		{	
			// The property line is added only for body-armor slot items that carry an attribute.
			if ( itemData.SlotNo == (int) PartsType.PartsType_Armor && itemKey.attribute != PropertyType.None)
			{
				string propertyName = TypeUtil.PropertyToColorString(itemKey.attribute) + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ARMOR_WITH_PROPERTY);
				tooltipInfo.AddOption(SpriteInfo.Atlas.LocalWidget, TypeUtil.GetPropertyIngameGauge(itemKey.attribute), propertyName, 0);
			}

			// Action buttons appear only for keys accepted by HasSupplyPartsList.
			if (GameFramework.Instance.HasSupplyPartsList(itemKey))
			{
                ClassType playStyle = GameFramework.GetClassType((uint)GameFramework.Instance.PlayerKey.TableID);
                ClassType partsAttackStyle = GameFramework.GetClassType((uint)tableID);
                bool isPossibleString = partsAttackStyle == playStyle || partsAttackStyle == ClassType.None;

				// Upgrade and property buttons depend on the global enchant flag. Sell and equip
				// are added whenever this branch runs.
				if (RecvGlobalValue.g_bEnchant)
				{
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_0, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_UPGRADE));
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_1, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_PROPERTY_ADD));
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_2, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_PROPERTY_SET));
				}
				tooltipInfo.AddButton((int)TooltipButtonIndex.Button_3, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SELL));
				// The label follows the key's Equip flag, and isPossibleString is passed as the
				// third argument.
				tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, itemKey.Equip? StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_UNEQUIP) : StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_EQUIP), isPossibleString);
			}		
		}   

		return tooltipInfo;
	}

	///// 장신구 툴팁
	private TooltipInfo SetAccessoryTooltipInfo(ItemKey itemKey, int tableID, ItemKey compareItemKey, bool _showGold = true)
	{
        AccessoryData accessoryData = null;
        if (!GameFramework.Instance._AccessoryTable.GetData((uint)tableID, out accessoryData))
            return null;

        TooltipInfo tooltipInfo = new TooltipInfo();
		tooltipInfo.SetTableID((int) accessoryData.ID);
		tooltipInfo.SetTitle(accessoryData.Name, GameUtil.GetItemGradeColorForNGUILabel(accessoryData.Grade), "[-]");
		// The price covers the whole stack, e.g. ShellPrice 50 with count 3 shows 150. With no key
		// the count is 1.
		int iCount = 1;
		if (itemKey != null)
			iCount = itemKey.count;

		if (_showGold)
			tooltipInfo.SetPrice(accessoryData.ShellPrice * iCount);

        tooltipInfo.SetIcon(SpriteInfo.Atlas.Item, accessoryData.IconImage);
		tooltipInfo.SetItemGrade(accessoryData.Grade);
		tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);

		// Slot numbers below AccessoryMax get graded stat rows. Any other slot gets only the
		// caption and the ItemEtc tooltip type.
		if (accessoryData.SlotNo < (int) PartsType.PartsType_AccessoryMax)
		{
			tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_GRADE));
			tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_GRADE_NORMAL + accessoryData.Grade - 1), 0);

			if (accessoryData.MoveSpeed > 0)
			{
				tooltipInfo.AddContent("[FFD06B]+" + accessoryData.MoveSpeed + "[-]");
				tooltipInfo.AddTitleContent("[FFD06B]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MOVE_SPEED) + "[-]");
			}

			// Both the stat names and the stat descriptions are string ranges indexed by statType.
			// For example, statType 2 picks DESC_0 + 2 as the format and fills it with the "N0"
			// value.
			int statTypeStringTable_Start = (int) eUIString.UISTRING_ACCESORY_STAT_0;
			int accesoryStatStringTable_Start = (int) eUIString.UISTRING_ACCESORY_STAT_DESC_0;

			string formatString = string.Empty;
			string finalString	= string.Empty;

			int count = accessoryData.statType.Length;
			for (int accessoryStatCountIndex = 0; accessoryStatCountIndex < count; accessoryStatCountIndex++)
			{
				// 없는 스탯은 0
				if ((int) accessoryData.statType[accessoryStatCountIndex] == 0)
					continue;

				// Stats whose computed value is not positive are skipped, here and in the
				// comparison loop, so the two loops produce rows for the same stats.
				int statValue = GameUtil.GetAccessoryItemStatsValue(accessoryData, accessoryStatCountIndex);

				// 스탯이 0 이하면 안해
				if (statValue <= 0)
					continue;

				formatString = StringManager.GetUIString((eUIString)(accesoryStatStringTable_Start + (int) accessoryData.statType[accessoryStatCountIndex]));
				finalString = string.Format(formatString, statValue.ToString("N0"));

				// 제목
				tooltipInfo.AddTitleContent(StringManager.GetUIString((eUIString)(statTypeStringTable_Start + (int) accessoryData.statType[accessoryStatCountIndex])));
				// 내용
				tooltipInfo.AddContent(finalString);

				// Clears the temporary strings before the next stat is formatted.
				formatString = string.Empty;
				finalString = string.Empty;
			}

			tooltipInfo.AddContent(accessoryData.Caption, 1);

			// Each stat looks for a positive stat of the same type on the equipped accessory. A
			// match shows the difference, e.g. 12 against 8 gives 4; no match shows the full
			// value, 12.
			if (compareItemKey != null)
			{
				AccessoryData compareItemData = null;
				GameFramework.Instance._AccessoryTable.GetData((uint)compareItemKey.TableID, out compareItemData);
				tooltipInfo.AddCompareContent(string.Empty);
				if (accessoryData.MoveSpeed > 0)
					tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((accessoryData.MoveSpeed - compareItemData.MoveSpeed), true));

				for (int accessoryStatCountIndex = 0; accessoryStatCountIndex < count; accessoryStatCountIndex++)
				{ 
					if ((int) accessoryData.statType[accessoryStatCountIndex] ==  0)
						continue;

					int statValue = GameUtil.GetAccessoryItemStatsValue(accessoryData, accessoryStatCountIndex);

					if (statValue <= 0)
						continue;

					bool bIsSameType = false;

					for (int compareCountIndex = 0; compareCountIndex < compareItemData.statType.Length; compareCountIndex++)
					{
						int compareStatValue = GameUtil.GetAccessoryItemStatsValue(compareItemData, compareCountIndex);

						if (compareStatValue <= 0)
							continue;

						if (accessoryData.statType[accessoryStatCountIndex] == compareItemData.statType[compareCountIndex])
						{
							tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((float)statValue - (float)compareStatValue));
							bIsSameType = true;
							break;
						}
					}

					if (bIsSameType == false)
					{
						tooltipInfo.AddCompareContent(GameUtil.MakeCompareString(statValue));
					}
				}
			}
		}
		else
		{
			tooltipInfo.AddContent(accessoryData.Caption, 1);
			tooltipType = Tooltip.Type.ItemEtc;
		}
			
		// Action buttons need both a key and HasSupplyPartsList; the collection panel takes
		// precedence as in the other item builders.
		if (CollectionPanel.instance != null)
			tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, StringManager.GetUIString(eUIString.UISTRING_COLLECTION_APPEAR_INFO));
		else if (itemKey != null && GameFramework.Instance.HasSupplyPartsList(itemKey))
		{				
			if (accessoryData.SlotNo < (int) PartsType.PartsType_AccessoryMax)
			{
                ClassType playStyle = GameFramework.GetClassType((uint)GameFramework.Instance.PlayerKey.TableID);
                ClassType partsAttackStyle = GameFramework.GetClassType((uint)tableID);
                bool isPossibleString = partsAttackStyle == playStyle || partsAttackStyle == ClassType.None;

				if (RecvGlobalValue.g_bEnchant)
				{
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_0, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_UPGRADE));
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_1, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_PROPERTY_ADD));
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_2, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_PROPERTY_SET));
				}
				// Treasure cash items are never offered a sell button.
				if (accessoryData.CashUseType != CashUseType.Treasure)
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_3, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SELL));
				tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, itemKey.Equip ? StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_UNEQUIP) : StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_EQUIP), isPossibleString);
			}			
			else
			{
				// In OnClickTooltipButton, Button_2 means sell only when GetPartsType returns
				// PartsType.Max. In every other case Button_2 means property set.
				if (accessoryData.CashUseType != CashUseType.Treasure)
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_2, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SELL));
			}			
		}		
		return tooltipInfo;
	}

	///// 무기 툴팁
	private TooltipInfo SetWeaponTooltipInfo(ItemKey itemKey, int tableID, ItemKey compareItemKey, bool isSubItem, bool _showGold = true)
	{
		// The tooltip object is created before the lookup and is discarded when the lookup fails.
		TooltipInfo tooltipInfo = new TooltipInfo();
        WeaponData weaponData = null;

		if (!GameFramework.Instance._WeaponTable.GetData((uint)tableID, out weaponData))
			return null;

		tooltipInfo.SetTableID((int) weaponData.ID);
		tooltipInfo.SetTitle(weaponData.Name, GameUtil.GetItemGradeColorForNGUILabel(weaponData.Grade), "[-]");
		if (_showGold)
			tooltipInfo.SetPrice(weaponData.ShellPrice);


        tooltipInfo.SetIcon(SpriteInfo.Atlas.Item, weaponData.IconImage);
		tooltipInfo.SetItemGrade(weaponData.Grade);
		tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);

		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_GRADE));
		// Weapons always show all four stat rows, so the comparison block below can add its four
		// rows unconditionally.
		tooltipInfo.AddContent(StringManager.GetUIString(eUIString.UISTRING_GRADE_NORMAL + weaponData.Grade - 1), 0);
		tooltipInfo.AddTitleContent("[FF774F]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL) + "[-]");
        tooltipInfo.AddContent("[FF774F]" + weaponData.AttackPointPhysical.ToString("N0") + "[-]");
		tooltipInfo.AddTitleContent("[FF774F]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL) + "[-]");
        tooltipInfo.AddContent("[FF774F]" + weaponData.AttackPointMagical.ToString("N0") + "[-]");
		tooltipInfo.AddTitleContent("[FFD06B]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_CRITICAL_RATE) + "[-]");
        // The critical probability is stored as a fraction and shown as a percent, e.g. 0.15 gives
        // "15%".
        tooltipInfo.AddContent("[FFD06B]" + (weaponData.CriticalProbability * 100.0f).ToString("N0") + "%[-]");
		tooltipInfo.AddTitleContent("[FFD06B]" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_RANGE) + "[-]");		
        // The range is shown with no decimals, followed by the meter suffix string.
        tooltipInfo.AddContent("[FFD06B]" + weaponData.AttackRange.ToString("N0") + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_METER) + "[-]");

		tooltipInfo.AddContent(weaponData.Caption, 1);


		// The comparison rows follow the stat row order after an empty entry for the grade row.
		// Critical rate is compared in percent units and passes true as the second argument, as
		// move speed does in the other builders.
		if (compareItemKey != null)
		{
			WeaponData compareItemData = null;
			GameFramework.Instance._WeaponTable.GetData((uint)compareItemKey.TableID, out compareItemData);
			tooltipInfo.AddCompareContent(string.Empty);
            tooltipInfo.AddCompareContent(GameUtil.MakeCompareString(weaponData.AttackPointPhysical - compareItemData.AttackPointPhysical));
            tooltipInfo.AddCompareContent(GameUtil.MakeCompareString(weaponData.AttackPointMagical - compareItemData.AttackPointMagical));
            tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((weaponData.CriticalProbability * 100.0f) - (compareItemData.CriticalProbability * 100.0f), true));
            tooltipInfo.AddCompareContent(GameUtil.MakeCompareString((weaponData.AttackRange - compareItemData.AttackRange)));
		}
			
		if (CollectionPanel.instance != null)
			tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, StringManager.GetUIString(eUIString.UISTRING_COLLECTION_APPEAR_INFO));
		else if (itemKey != null)
		{
			// Checks the key's two skill slots, Skill1 then Skill2. Positive IDs found in the
			// skill table become options, and isSubItem is forwarded with each one.
			for (int i = 0; i < 2; ++i)
			{
				int skillTableID = (i == 0) ? itemKey.Skill1 : itemKey.Skill2;
				Skill skillData = null;
				if (skillTableID > 0 && GameFramework.Instance._SkillTable.GetData((uint)skillTableID, out skillData))
					tooltipInfo.AddOption(SpriteInfo.Atlas.Skill, skillData.skillIcon, skillData.Name + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_WEAPON_WITH_SKILL), skillTableID, skillData.skillLevel, isSubItem);
			}

			// Uses the same button set as armor, and OnClickTooltipButton routes these buttons by
			// index.
			if (GameFramework.Instance.HasSupplyPartsList(itemKey))
			{
                ClassType playStyle = GameFramework.GetClassType((uint)GameFramework.Instance.PlayerKey.TableID);
                ClassType partsAttackStyle = GameFramework.GetClassType((uint)tableID);
                bool isPossibleString = partsAttackStyle == playStyle || partsAttackStyle == ClassType.None;
				if (RecvGlobalValue.g_bEnchant)
				{
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_0, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_UPGRADE));
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_1, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_PROPERTY_ADD));
					tooltipInfo.AddButton((int)TooltipButtonIndex.Button_2, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_PROPERTY_SET));
				}
				tooltipInfo.AddButton((int)TooltipButtonIndex.Button_3, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SELL));
				tooltipInfo.AddButton((int)TooltipButtonIndex.Button_4, itemKey.Equip ? StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_UNEQUIP) : StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_EQUIP), isPossibleString);
			}			
		}
		return tooltipInfo;
	}

	///// 용병 스킬 툴팁
	private TooltipInfo SetHeroSkillTooltipInfo(ItemKey itemKey, int tableID)
	{
		Skill skillData = null;
		// Returns null when the skill row is missing.
		if (!GameFramework.Instance._SkillTable.GetData((uint)tableID, out skillData))
			return null;

		TooltipInfo tooltipInfo = new TooltipInfo();

		tooltipInfo.SetTableID((int) skillData.ID);
		tooltipInfo.SetTitle(skillData.Name, string.Empty, string.Empty);
					
        tooltipInfo.SetIcon(SpriteInfo.Atlas.Skill, skillData.skillIcon);
		tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);

		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL));
		// The level shown is the last two decimal digits of the table ID, e.g. 10205 gives "5".
		tooltipInfo.AddContent((tableID % 100).ToString("N0"), 0);
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_REQUIRE_MP));
		tooltipInfo.AddContent(skillData.manaCost.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_COOL_TIME));
		tooltipInfo.AddContent(skillData.coolTime.ToString("N0") + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SECOND));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SKILL_RANGE));

		float range = 0f;
		// The range comes from the first target entry and is 0 when there are none. "F1" prints
		// one decimal, e.g. 3 gives "3.0".
		if (skillData.targets.Length > 0)
			range = skillData.targets[0].effectRange;
		tooltipInfo.AddContent(range.ToString("F1"));
		tooltipInfo.AddContent(skillData.desc, 1);

		GameDataHero heroData = null;
		if (GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out heroData))
		{
			for (int skillIndex = 0; skillIndex < heroData.SkillTableIDs.Length; ++skillIndex)
			{
				if (heroData.SkillTableIDs[skillIndex] == tableID)
				{
					foreach (int skillSlotIndex in GameFramework.Instance.PlayerKey.equipSkills)
					{
						if (skillSlotIndex == skillIndex)
							break;
					}
					break;
				}
			}
		}
		// Skill tooltips use the Skill layout type.
		tooltipType = Tooltip.Type.Skill;

		return tooltipInfo;
	}


	///// 몬스터 스킬 툴팁
	private TooltipInfo SetNPCSkillTooltipInfo(ItemKey itemkey, int tableID)
	{
		Skill skillData = null;
        if (!GameFramework.Instance._SkillTable.GetData((uint)tableID, out skillData))
            return null;

        TooltipInfo tooltipInfo = new TooltipInfo();

		tooltipInfo.SetTableID((int)skillData.ID);
		tooltipInfo.SetTitle(skillData.Name, string.Empty, string.Empty);

        tooltipInfo.SetIcon(SpriteInfo.Atlas.Skill, skillData.skillIcon);  
            
		tooltipInfo.buttonClickHandler = new TooltipButtonClickHandler(OnClickTooltipButton);

		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SKILLTYPE));
		int skillType_start = (int)eUIString.UISTRING_SKILLTYPE_ACTIVE;
		// Skill type strings follow UISTRING_SKILLTYPE_ACTIVE in order and are offset by the enum
		// value of skillType.
		string skilltype_str = StringManager.GetUIString((eUIString)(skillType_start + (int)skillData.skillType));
		tooltipInfo.AddContent(skilltype_str, 0);
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL));
		// The level here comes from GameUtil.GetSkillLevelFromTablel_ID, not from the modulo used
		// in the hero skill builder.
		int SkillLevel = GameUtil.GetSkillLevelFromTablel_ID(tableID);
		tooltipInfo.AddContent(SkillLevel.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_REQUIRE_MP));
		tooltipInfo.AddContent(skillData.manaCost.ToString("N0"));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_COOL_TIME));
		tooltipInfo.AddContent(skillData.coolTime.ToString("N0") + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SECOND));
		tooltipInfo.AddTitleContent(StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SKILL_RANGE));

		float range = 0f;
		if (skillData.targets.Length > 0)
			range = skillData.targets[0].effectRange;
		tooltipInfo.AddContent(range.ToString("F1"));
		tooltipInfo.AddContent(skillData.desc, 1);

		// The tooltip's tableID field is also set directly, in addition to the SetTableID call
		// above.
		tooltipInfo.tableID = tableID;
		tooltipType = Tooltip.Type.Skill;
		
        return tooltipInfo;
	}

	private void OnClick()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

		// For a key listed in g_listRecvItems, the entry is marked as no longer new and copied
		// into the old list once, if that list exists. The "Sprite_New" child of this icon's
		// parent is then hidden.
		if (itemKey != null && RecvGlobalValue.g_listRecvItems.ContainsKey(itemKey.genericID))
		{
			RecvGlobalValue.g_listRecvItems[itemKey.genericID].bIsNew = false;
            if (RecvGlobalValue.g_listOldRecvItems != null)
                if (RecvGlobalValue.g_listOldRecvItems.ContainsKey(itemKey.genericID) == false)
                    RecvGlobalValue.g_listOldRecvItems.Add(itemKey.genericID, RecvGlobalValue.g_listRecvItems[itemKey.genericID]);
			// FindChild only searches the parent's direct children by name; if there is no match,
			// the hide step is skipped.
			Transform trNew = this.transform.parent.FindChild("Sprite_New");
			if (trNew != null)
				trNew.gameObject.SetActive(false);
		}
		// The tooltip opens after the new-item bookkeeping, even when the key was not in the
		// received list.
		ShowTooltip();
	}

	public void ShowTooltip()
	{
		// Nothing is shown until an UpdateTooltipInfo overload has built mainTooltipInfo. The sub
		// tooltip may be null and is passed through as is.
		if (mainTooltipInfo == null)
			return;

		Tooltip.Show(mainTooltipInfo, subTooltipInfo, tooltipType, flipHorizontal);
	}

	/// <summary>
	/// Routes a tooltip button by the table type of the field tableID, so it reflects the last
	/// UpdateTooltipInfo call. Types with no case ignore the press.
	/// </summary>
	private void OnClickTooltipButton(TooltipButtonIndex buttonIndex)
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

        TableType type = GameFramework.Instance.GetTableType((uint)tableID);

        switch (type)
        {
            case TableType._Hero:
                {
                    // Only Button_4 is handled. The first open panel in the order special mode,
                    // PVP info, dungeon map opens hero status; otherwise the main scene opens the
                    // HeroStatus panel.
                    if (buttonIndex == TooltipButtonIndex.Button_4)
                    {
                        if (Panel_SpecialMode.instance != null)
                        {
                            Panel_SpecialMode.instance.OnButtonHeroStatus();
                        }
                        else if (PVPInfoPanel.m_kInst != null)
                        {
                            PVPInfoPanel.m_kInst.OnButtonHeroStatus();
                        }
                        else if (Application.loadedLevelName == "SceneDungeonList" && DungeonMapPanel.instance != null)
                            DungeonMapPanel.instance.GotoHeroStatus();
                        else
                            SceneMain.OpenPanel(PanelType.HeroStatus);
                    }
                }
                break;

            case TableType._NPC:
                {
                    // The first open panel in the order special mode, then PVP info, handles the
                    // upgrade button. Otherwise the key is reserved for NPCAdmin before a panel
                    // opens.
                    if (buttonIndex == TooltipButtonIndex.Button_4)
                    {
                        if (Panel_SpecialMode.instance != null)
                        {
                            Panel_SpecialMode.instance.OnButtonPartyStatus();
                        }
                        else if (PVPInfoPanel.m_kInst != null)
                        {
                            PVPInfoPanel.m_kInst.OnButtonPartyStatus();
                        }
                        else
                        {
                            // 기존 포인터 참조에서 오류문제 발생 ( 아군 테이블에 NPC를 복사해서 사용하고 있는데 그 작업대로 복사하면 NPC 넘버가 초기화됨 "SetNpcNumber()" )
                            NPCAdmin.reservedTargetKey = (CharKey)itemKey;

                            // 기본 표시할 페이널
                            NPCAdmin.nextPanel = PanelType.None;

                            // From the dungeon list scene, the NPC admin screen is reached through
                            // the map panel with DungeonStageInfo queued as the next panel.
                            // Elsewhere NpcUpgrade opens directly.
                            if (Application.loadedLevelName == "SceneDungeonList" && DungeonMapPanel.instance != null)
                            {
                                NPCAdmin.nextPanel = PanelType.DungeonStageInfo;
                                DungeonMapPanel.instance.GotoNPCAdmin();
                            }
                            else
                                SceneMain.OpenPanel(PanelType.NpcUpgrade);
                        }
                    }
                }
                break;

            case TableType._Weapon:
            case TableType._Armor:
            case TableType._Accesory:
                {
                    // Item buttons act only through the receiver. Each message carries this
                    // SlotIcon, so the handler can read ItemKey and TableID.
                    if (tooltipEventReceiver != null)
                    {
                        // In collection mode, only Button_4 is handled, and it sends the table ID
                        // instead of this icon.
                        if (CollectionPanel.instance != null)  // 컬렉션 패널이면
                        {
                            switch (buttonIndex)
                            {
                                case TooltipButtonIndex.Button_4:
                                    tooltipEventReceiver.SendMessage("OpenAcquirePanel", tableID);
                                    break;
                            }
                        }
                        else
                        {
                            PartsType partsType = GameFramework.Instance.GetPartsType((uint)tableID);

                            // For parts with a slot type, the five button indices map to upgrade,
                            // property add, property set, sell and equip, matching the order in
                            // which the builders add them.
                            if (partsType != PartsType.Max)
                            {
                                switch (buttonIndex)
                                {
                                    case TooltipButtonIndex.Button_0:
                                        tooltipEventReceiver.SendMessage("OnClickTooltipUpgrade", this);
                                        break;
                                    case TooltipButtonIndex.Button_1:
                                        tooltipEventReceiver.SendMessage("OnClickTooltipPropertyAdd", this);
                                        break;
                                    case TooltipButtonIndex.Button_2:
                                        tooltipEventReceiver.SendMessage("OnClickTooltipPropertySet", this);
                                        break;
                                    case TooltipButtonIndex.Button_3:
                                        tooltipEventReceiver.SendMessage("OnClickTooltipSell", this);
                                        break;
                                    case TooltipButtonIndex.Button_4:
                                        tooltipEventReceiver.SendMessage("OnClickTooltipEquip", this);
                                        break;
                                }
                            }
                            else
                            {
                                // For PartsType.Max, Button_2 is the only handled button and it
                                // means sell.
                                if (buttonIndex == TooltipButtonIndex.Button_2)
                                {
                                    tooltipEventReceiver.SendMessage("OnClickTooltipSell", this);
                                }
                            }
                        }
                    }
                }
                break;

            case TableType._Skill:
                {
                    if (tooltipEventReceiver != null)
                    {
                        // For skills, only Button_2 is handled, and it sends the equip message.
                        if (buttonIndex == TooltipButtonIndex.Button_2)
                        {
                            tooltipEventReceiver.SendMessage("OnClickTooltipEquip", this);
                        }
                    }
                }
                break;
        }
	}
}
