/*
 * Shows one hero or NPC as a UI card with its portrait, level, grade stars, enchant, class,
 * equip-group label, disable screen and property relation. Awake caches child widgets by name and
 * hides the optional ones. Start then calls UpdateUI, which fills them from charKey, or from
 * tableID alone, through the game tables. charKey, tableID, m_bIsEnemy and defaultGrade must be
 * set before Start runs, or UpdateUI called again after they change. Clicks reach clickHandler
 * only while m_active is true, and they clear the card's new flag. The GradeAnimation coroutine
 * turns the grade stars on one by one from defaultGrade up to charKey.grade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPCCard : MonoBehaviour
{

	//-----------------------------------------
	private List< UISprite > m_listIconSprite = new List< UISprite >();
	/// <summary>
	/// Filled in Awake by probing Group_Grade for children named Sprite_0 up to
	/// Sprite_{childCount-1}. Missing names are skipped, so a list index matches the name suffix
	/// only when there are no gaps. SetGrade enables the first grade entries.
	/// </summary>
	private List< UISprite > m_listGradeSprite = new List< UISprite >();
	/// <summary>
	/// Background star slots from Group_Grade_Default, collected the same way. SetGrade enables the
	/// first MaxGrade of them.
	/// </summary>
	private List< UISprite > m_listGradeSpriteBG = new List< UISprite >();

	/// <summary>
	/// When non-null, this takes precedence over tableID: UpdateUI overwrites tableID with
	/// charKey.TableID.
	/// </summary>
	[System.NonSerialized]
	public CharKey   charKey;
	[System.NonSerialized]
	public CharKey   oldKey;
	[System.NonSerialized]
	public int     tableID;

	/// <summary>
	/// Passed to tooltip updates and to the level-string formatting.
	/// </summary>
	[System.NonSerialized]
	public bool m_bIsEnemy;

	public bool isEquip = false;

	public int get_exp = 0;

	/// <summary>
	/// Invoked from OnClick with this card, only while m_active is true.
	/// </summary>
	public delegate void ClickHandler( NPCCard npcCard );
	public ClickHandler clickHandler;
	
	private UILabel	m_labelHeroName;			// 병정명.
	private UILabel	levelLabel;			// 레벨.
	private UILabel	m_labelEnchant;			// + 강화 수치.
	private UILabel	m_labelClass;			// 영웅/병정 클래스.

	private GameObject m_objEquipGroup = null;
	private UILabel    m_labelEquip;

	private GameObject screenSprite;
	private UILabel m_labelScreenReason;

	private Transform m_objProperty = null;
	private UILabel m_labelProperty;
	/// <summary>
	/// Set by UpdateUI and read by ShowPropertyRelation. For heroes it comes from the first
	/// equipped slot-0 armor, and for NPCs from charKey.attribute.
	/// </summary>
	private PropertyType m_ePropertyType;

	/// <summary>
	/// Seconds between grade steps in GradeAnimation, and the delay before each step's SetGrade.
	/// </summary>
	public float GradeAnimationDelay;
	public Transform GradeEffect          = null;
	private Transform SkillUpgradeEffect   = null;

    private GameObject m_spriteNew = null;

    /// <summary>
    /// Gates OnClick and whether EnableOtherUse may show the screen. EnableCard sets it.
    /// </summary>
    public bool m_active = true;

    /// <summary>
    /// When 0 or more, UpdateUI shows this grade instead of charKey.grade, and GradeAnimation
    /// starts counting from it. For example, defaultGrade 2 with charKey.grade 4 shows 2 stars,
    /// then the animation adds the 3rd and 4th.
    /// </summary>
    public int defaultGrade = -1;

    /// <summary>
    /// Passed to ShowEquipLabel at the end of the NPC branch of UpdateUI.
    /// </summary>
    public bool m_bNeedShowEquipGroup = false;

    private Transform group_NPCAbility = null;
    private UILabel   m_LabelNPC_Ability = null;
    private Transform m_transSelectEffect = null;

    private UISprite Sprite_MaxLevel;

	//-------------------------------------------
	void Awake()
	{
		// Widgets are found by child name. A missing child leaves its field null, and most later
		// uses check for that.
		m_labelHeroName = GameUtil.FindChildRecursiveType< UILabel >( this.transform, "Label_HeroName" );
		GameUtil.SetLabelText( m_labelHeroName, string.Empty );

        levelLabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "UILabel_Level");
		
		for( int ii = 1; ii <= 3; ++ii )
		{
			// Portrait sprites UISprite1 to UISprite3, all filled by SetPortraitLargeSprite.
			m_listIconSprite.Add( GameUtil.FindChildRecursiveType< UISprite >( this.transform, "UISprite" + ii) );
		}

		Transform objGradeGroup = this.transform.Find( "Group_Grade" );
		if( objGradeGroup != null )
		{
			for( int ii = 0; ii < objGradeGroup.childCount; ++ii )
			{
				UISprite gradeSprite = GameUtil.FindChildRecursiveType< UISprite >( objGradeGroup, "Sprite_" + ii );
				if( gradeSprite != null )
				{
					m_listGradeSprite.Add( gradeSprite );
					// Stars start hidden until SetGrade decides how many to show.
					gradeSprite.enabled = false;
				}
			}

			UIGrid gradeGrid = objGradeGroup.GetComponent< UIGrid >();
			if( gradeGrid != null )
			{
				gradeGrid.Reposition();
			}
		}

        Transform m_TransformGradeGroupDefault = this.transform.Find("Group_Grade_Default");
        if (m_TransformGradeGroupDefault != null)
        {
            for (int ii = 0; ii < m_TransformGradeGroupDefault.childCount; ++ii)
            {
                UISprite gradeSprite = GameUtil.FindChildRecursiveType<UISprite>(m_TransformGradeGroupDefault, "Sprite_" + ii);
                if (gradeSprite != null)
                {
                    m_listGradeSpriteBG.Add(gradeSprite);
                    gradeSprite.enabled = false;
                }
            }

            UIGrid gradeGrid = m_TransformGradeGroupDefault.GetComponent<UIGrid>();
            if (gradeGrid != null)
            {
                gradeGrid.Reposition();
            }
        }

		m_labelClass = GameUtil.FindChildRecursiveType< UILabel >( this.transform, "Label_Class" );
		GameUtil.SetLabelText( m_labelClass, string.Empty );

        Transform objEquip = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Sprite_Equip");
        if (objEquip != null)
        {
            m_objEquipGroup = objEquip.gameObject;
            m_labelEquip = GameUtil.FindChildRecursiveType<UILabel>(m_objEquipGroup.transform, "Label_EquipGroup");
			// Hidden until UpdateUI or ShowEquipLabel decides to show it.
			m_objEquipGroup.SetActive( false );
        }
		
		Transform screen_Obj = GameUtil.FindChildRecursiveType< Transform >( this.transform, "Sprite_Screen" );
        if (null != screen_Obj)
        {
            screenSprite = screen_Obj.gameObject;
            m_labelScreenReason = GameUtil.FindChildRecursiveType<UILabel>( screenSprite.transform, "Label_Reason" );
            GameUtil.SetLabelText(m_labelScreenReason, string.Empty);
        }

		m_labelEnchant = GameUtil.FindChildRecursiveType< UILabel >( this.transform, "Label_Enchant" );
		
		m_objProperty = this.transform.FindChild( "Group_Property" );
		if( m_objProperty != null )
		{
			m_labelProperty = GameUtil.FindChildRecursiveType< UILabel >( m_objProperty, "Label_Relation" );
			// Hides the group. m_ePropertyType still holds its default here, so the relation label
			// is left untouched.
			ShowPropertyRelation( false );
		}

        Transform new_Obj = GameUtil.FindChildRecursiveType<Transform>(this.transform, "UILabel_new");
        if (null != new_Obj)
        {
            m_spriteNew = new_Obj.gameObject;
            m_spriteNew.SetActive(false);
        }

        group_NPCAbility = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_NPC_Ability");
        if (group_NPCAbility != null)
        {
            m_LabelNPC_Ability = GameUtil.FindChildRecursiveType<UILabel>(group_NPCAbility, "Label_NPC_Ability");
            group_NPCAbility.gameObject.SetActive(false);
        }

        m_transSelectEffect = GameUtil.FindChildRecursiveType<Transform>(this.transform, "SelectEffect");
        if (null != m_transSelectEffect)
        {
            m_transSelectEffect.gameObject.SetActive(false);
        }

        Sprite_MaxLevel = GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Sprite_IconMaxLevel");
        if (null != Sprite_MaxLevel)
        {
            Sprite_MaxLevel.gameObject.SetActive(false);
        }
	}

	void Start()
	{
		UpdateUI();
	}

	public void UpdateUI()
	{

		// Nothing to show without a key or a positive table ID, so the card keeps its prefab look.
		if( charKey == null && tableID <= 0 )
		{
			return;
		}

		// 툴팁 정보는 넘기자.
		if( charKey != null  )
		{
			tableID = charKey.TableID;

            SlotIcon[] slotIcons = GetComponentsInChildren<SlotIcon>();
            for (int i = 0; i < slotIcons.Length; ++i)
            {

                // The player's own key gets a tooltip built from the current supply and equipment
                // lists, and any other key gets one from charKey itself.
                if (charKey == GameFramework.Instance.PlayerKey)
                {
                    AIPlayerData aiPlayerData = new AIPlayerData();
                    aiPlayerData._bodyKey = GameFramework.Instance.PlayerKey;
                    aiPlayerData._supplyCharList = GameFramework.Instance.supplyCharList;
                    aiPlayerData._partList = GameFramework.Instance.supplyPartsList;
                    aiPlayerData._EquipParts = GameFramework.Instance.EquipParts;
                    slotIcons[i].GetComponent<SlotIcon>().UpdateTooltipInfo(aiPlayerData, m_bIsEnemy);


                }
                else
                {
                    slotIcons[i].UpdateTooltipInfo(charKey, m_bIsEnemy);

                    
                }
            }
			NPCData npcData;
			// Grade is set here only if the key's table ID resolves in the NPC table and its
			// unique data exists.
			if( GameFramework.Instance._NPCTable.GetDataFromTableID( tableID, out npcData ) == true )
			{
                NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
				if( npcUniqueData != null )
				{
					if( defaultGrade >= 0 )
						SetGrade( this.defaultGrade, npcUniqueData.iMaxGrade );
					else
						SetGrade( charKey.grade, npcUniqueData.iMaxGrade );
				}
			}
		}
		else
		{
			// Without charKey, the tooltip comes from the table ID alone.
			GetComponentInChildren< SlotIcon >().UpdateTooltipInfo(tableID);
		}

		// Only hero and NPC table types fill the card. Any other type returns and leaves the
		// widgets as they are.
		TableType tableType = GameFramework.Instance.GetTableType( (uint)tableID );
		if( tableType == TableType._Hero )
		{
			GameDataHero heroData;
			if( GameFramework.Instance._HeroTable.GetData( (uint)tableID, out heroData ) == false )
				return;

            // The hero's property comes from the first equipped armor whose SlotNo is 0. If none
            // is found, m_ePropertyType keeps its previous value.
            foreach (ItemKey key in GameFramework.Instance.supplyPartsList)
            {
                if (!key.Equip)
                    continue;

                ArmorData data;
                if (GameFramework.Instance.GetTableType((uint)key.TableID) == TableType._Armor
                    && GameFramework.Instance._ArmorTable.GetData((uint)key.TableID, out data)
                    && data.SlotNo == 0)
                {
                    m_ePropertyType = key.attribute;
                    break;
                }
            }

            // With grade -1, the default group is hidden and every background and star sprite is
            // disabled.
            SetGrade( -1, -1 );

			if( m_objEquipGroup != null )
			{
				m_objEquipGroup.SetActive( false );
			}

			if( m_spriteNew != null )
			{
				m_spriteNew.SetActive( false );
			}

			// The class name is shown in the name label. A class type other than Melee, Range or
			// Magic leaves it empty.
			string strClassName = string.Empty;
			ClassType classType = GameFramework.GetClassType( heroData.ID );

			switch( classType )
			{
				case ClassType.Melee:
					strClassName = StringManager.GetUIString( (eUIString)eUIString.UISTRING_CAPTION1 );
					break;
				
					case ClassType.Range:
					strClassName = StringManager.GetUIString( (eUIString)eUIString.UISTRING_CAPTION2 );
					break;
				
					case ClassType.Magic:
					strClassName = StringManager.GetUIString( (eUIString)eUIString.UISTRING_CAPTION3 );
					break;
			}

			GameUtil.SetLabelText( m_labelHeroName, strClassName );


			if( string.IsNullOrEmpty( heroData.Prefabs ) == false )
			{
				GameUtil.SetPortraitLargeSprite( m_listIconSprite, heroData.Prefabs );		// 아이콘 스프라이트 처리.
			}
			
			for( int ii = 0; ii < m_listGradeSprite.Count; ++ii )
			{
				m_listGradeSprite[ ii ].enabled = false;
			}

			GameUtil.SetLabelText( m_labelClass, string.Empty );
			GameUtil.SetLabelText( levelLabel, GameUtil.GetLevelString( heroData.Level , m_bIsEnemy ) );

			GameUtil.SetLabelText( m_labelEnchant, string.Empty );
		}
		else if( tableType == TableType._NPC )
		{
			NPCData npcData;
			if( GameFramework.Instance._NPCTable.GetDataFromTableID( charKey.TableID, out npcData ) == false )
				return;

            NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
			if( npcUniqueData == null )
				return;

			m_ePropertyType = charKey.attribute;

			// The main NPC always shows the equip group with the main-NPC text. ShowEquipLabel
			// below may rewrite or hide it.
			if( charKey.genericID == RecvGlobalValue.g_iMainNpc && m_objEquipGroup != null )
			{
				m_objEquipGroup.SetActive( true );
				GameUtil.SetLabelText( m_labelEquip, StringManager.GetUIString( eUIString.UISTRING_NPCCARD_MAINNPC ) );
			}

			if( m_spriteNew != null )
			{
				m_spriteNew.SetActive( charKey.isNew );
			}

			if( string.IsNullOrEmpty( npcData.GetPrefabs( 0 ) ) == false )
			{
				string prefab = npcData.GetPrefabs( 0 );
				GameUtil.SetPortraitLargeSprite( m_listIconSprite, prefab );
				GameUtil.SetLabelText( m_labelHeroName, string.Empty );
			}

			GameUtil.SetLabelText( levelLabel, GameUtil.GetLevelString( charKey.iLevel, m_bIsEnemy ) );
			GameUtil.SetLabelText( m_labelClass, GameUtil.GetNpcClassString( npcUniqueData.eTroopClassType ) );
			// An enchant of 3 shows "+3". A value of 0 or less clears the label.
			GameUtil.SetLabelText( m_labelEnchant, ( charKey.enchant > 0 ) ? "+" + charKey.enchant.ToString() : string.Empty );

			if( Sprite_MaxLevel != null )
			{
				// Shown only when iCollection_states is 3.
				Sprite_MaxLevel.gameObject.SetActive( charKey.iCollection_states == 3 );
			}

			ShowEquipLabel( m_bNeedShowEquipGroup );

            // The select effect is hidden when the party status panel exists and is not in equip
            // mode. Otherwise it is left as it is.
            if (PartyStatusPanel.instance != null && !PartyStatusPanel.instance.m_bOnEquipMode)
            {
                ShowSelectEffect(false);
            }

		}
		else
		{
			return;
		}
	}

	void OnClick()
	{
		if( m_active == true && clickHandler != null )
		{
			// The handler runs before the new flag is cleared, so it still sees charKey.isNew as
			// true.
			clickHandler( this );

            if (charKey.isNew)
            {
                charKey.isNew = false;
                // Clears the flag in the global record as well, then copies that record into
                // g_listOldRecvNpcs under the same genericID.
                RecvGlobalValue.g_listRecvNpcs[charKey.genericID].bIsNew = false;
                RecvGlobalValue.g_listOldRecvNpcs.Add(charKey.genericID, RecvGlobalValue.g_listRecvNpcs[charKey.genericID]);

                if (m_spriteNew != null)
                {
                    m_spriteNew.gameObject.SetActive(charKey.isNew);
                }
            }
		}

	}

	public void EnableCard( bool enable )
	{
		// A disabled card shows the screen sprite and ignores clicks.
		m_active = enable;
	    screenSprite.gameObject.SetActive(!enable);
	}

	/// <summary>
	/// Sets the screen's reason text and visibility. Later checks overwrite earlier text: lock
	/// beats main NPC, which beats max level in upgrade mode, and lock beats other-equip otherwise.
	/// When no check matches, the previous text stays. Passing enable false always hides the
	/// screen.
	/// </summary>
	public void EnableOtherUse(bool enable, bool ShowDisableSprite = true, bool useUpgrade = false )
	{
		if( screenSprite != null )
		{
			if( enable )
			{
				// True when this NPC is equipped in any party group. This alone decides whether
				// the screen shows.
				bool isOtherEquip = GameUtil.IsPartyEquipForAllGroup( charKey.genericID );

				if( useUpgrade )
				{
					bool isMax = GameUtil.IsMaxLevel( charKey );
					if( isMax == true )
					{
						m_labelScreenReason.text = StringManager.GetUIString( eUIString.UISTRING_LEVEL_MAX );
					}

					bool isMainNpc = ( charKey.genericID == RecvGlobalValue.g_iMainNpc );
					if( isMainNpc == true )
					{
						m_labelScreenReason.text = StringManager.GetUIString( eUIString.UISTRING_PARTYSTATUS_MAINCHARSET );
					}

				}
				else
				{
					if( isOtherEquip )
						m_labelScreenReason.text = StringManager.GetUIString( eUIString.UISTRING_CARD_OTHER_EQUIP_STRING );
				}

				bool isLock = GameUtil.isNpcLock( charKey.genericID );
				if( isLock == true )
				{
					m_labelScreenReason.text = StringManager.GetUIString( eUIString.UISTRING_LOCK );
				}

				if( m_active == true )
				{
                    if (ShowDisableSprite)
                    {
                        // For example, with enable true, m_active true and the NPC equipped
                        // elsewhere, the screen shows. When the NPC is not equipped anywhere, it
                        // is hidden even if the reason text was set.
                        screenSprite.SetActive(isOtherEquip);
                    }
                    else
                    {
                        // ShowDisableSprite is false in this branch, so the screen is hidden.
                        screenSprite.SetActive(ShowDisableSprite);
                    }
				}
			}
			else
			{
                if (ShowDisableSprite)
                {
                    screenSprite.SetActive(enable);
                }
                else
                {
                    screenSprite.SetActive(ShowDisableSprite);
                }
			}
		}
	}

	public void EnableTooltip( bool enable )
	{
		for( int ii = 0; ii < m_listIconSprite.Count; ++ii )
		{
			// Only active portrait sprites are toggled. Inactive ones keep their collider state.
			if( m_listIconSprite[ ii ].gameObject.activeInHierarchy )
			{
				m_listIconSprite[ ii ].collider.enabled = enable;
			}
		}
	}

	/// <summary>
	/// For example, grade 3 with MaxGrade 5 activates the default group, enables background slots 0
	/// to 4 and stars 0 to 2. Any negative grade hides the default group and all stars.
	/// </summary>
	public void SetGrade( int grade, int MaxGrade )
	{
		// Found again on each call, since Awake does not cache this transform.
		Transform gradeTransform = GameUtil.FindChildRecursiveType< Transform >( this.transform, "Group_Grade_Default" );
		if( gradeTransform != null )
		{
			gradeTransform.gameObject.SetActive( grade >= 0 );
		}
		
		for( int ii=0; ii < m_listGradeSpriteBG.Count; ++ii )
		{
			if( ii < MaxGrade )
			{
				m_listGradeSpriteBG[ ii ].enabled = true;
			}
			else
			{
				m_listGradeSpriteBG[ ii ].enabled = false;
			}
		}

		for( int ii = 0; ii < m_listGradeSprite.Count; ++ii )
		{
			if( ii < grade )
			{
				m_listGradeSprite[ ii ].enabled = true;
			}
			else
			{
				m_listGradeSprite[ ii ].enabled = false;
			}
		}
	}

    /// <summary>
    /// Builds the text listing the party equip groups this NPC belongs to, with a main-NPC prefix
    /// when it applies.
    /// </summary>
    private void SetEquipLabel()
    {
		if( m_objEquipGroup != null )
		{
			if( m_labelEquip == null )
			{
				m_objEquipGroup.SetActive( false );
				return;
			}

			string equipGroupString = string.Empty;
            string mainNpcString = string.Empty;
            string equipGroupListCountString = string.Empty;
            string equipStringFormat = StringManager.GetUIString(eUIString.UISTRING_NPCCARD_EQUIP);
            if (charKey.genericID == RecvGlobalValue.g_iMainNpc)
			{
				mainNpcString = StringManager.GetUIString( eUIString.UISTRING_NPCCARD_MAINNPC );
			}
			for( int ii = 0; ii < RecvGlobalValue.g_iPartyEquipGroupCount; ++ii )
			{
				if( GameUtil.IsPartyEquipGroup( charKey.genericID, ii ) )
				{
					// Groups are shown 1-based. Membership in groups 0 and 2 builds "1,3," and the
					// trailing comma is trimmed below.
					equipGroupListCountString += (ii+1).ToString() + ",";
				}
			}

            if (!string.IsNullOrEmpty(equipGroupListCountString))
            {
                equipGroupListCountString = equipGroupListCountString.Substring(0, equipGroupListCountString.Length - 1);
            }

			m_objEquipGroup.SetActive( true );
			if( string.IsNullOrEmpty( equipGroupListCountString ) == true )
			{
				// No groups and not the main NPC hides the group. The main NPC alone gets the
				// main-NPC and NPC strings joined.
				if( string.IsNullOrEmpty( mainNpcString ) == true )
				{
					m_objEquipGroup.SetActive( false );
				}
				else
				{
					equipGroupString = mainNpcString + StringManager.GetUIString(eUIString.UISTRING_NPCCARD_NPC);
				}
			}
			else
			{
				// The format receives the main-NPC text, which may be empty, and the group list.
				equipGroupString = string.Format( equipStringFormat, mainNpcString, equipGroupListCountString );
			}
			GameUtil.SetLabelText( m_labelEquip, equipGroupString );
		}
    }

	public void ShowEquipLabel( bool isShow )
	{
		if( isShow )
		{
			SetEquipLabel ();
		}
		else
		{
			if( m_objEquipGroup != null )
			{
				if( m_labelEquip != null )
				{
					// When hidden this way, the main NPC keeps the main-NPC text but is not
					// activated here. Any other NPC's group is hidden.
					if( charKey.genericID == RecvGlobalValue.g_iMainNpc )
					{
						GameUtil.SetLabelText( m_labelEquip, StringManager.GetUIString( eUIString.UISTRING_NPCCARD_MAINNPC ) + StringManager.GetUIString( eUIString.UISTRING_NPCCARD_NPC ) );
					}
					else
					{
						m_objEquipGroup.SetActive( false );
					}
				}
				else
				{
					m_objEquipGroup.SetActive( false );
				}
			}
		}
	}

    public void ShowPropertyRelation(bool bShow, PropertyType targetProperty = PropertyType.None)
    {
        if (m_objProperty != null)
        {
            m_objProperty.gameObject.SetActive(bShow);

            PropertyRelation relation = PropertyRelation.Inferior;

            // The relation text and colors change only for a set property other than Max.
            // Otherwise only the group's visibility changes, and the old text stays.
            if (m_ePropertyType != default(PropertyType) && m_ePropertyType != PropertyType.Max)
            {
                relation = GameUtil.GetPropertyRelation(m_ePropertyType, targetProperty);

                Color[] textColor = TypeUtil.GetPropertyRelationTextColor(relation);
                GameUtil.SetLabelText(m_labelProperty, TypeUtil.GetPropertyRelationText(relation));

                // The color array holds the top gradient color at index 0 and the bottom one at
                // index 1.
                m_labelProperty.gradientTop = textColor[0];
                m_labelProperty.gradientBottom = textColor[1];
            }
        }
    }

	/// <summary>
	/// 영웅 툴팁 모드로 변경.
	/// </summary>
	public void SetHeroTooltipMode()
	{
		if( m_labelHeroName != null )
		{
			m_labelHeroName.gameObject.SetActive( false );
		}

		if( levelLabel != null )
		{
			levelLabel.gameObject.SetActive( false );
		}
		
		// The deco sprite is looked up on demand, since Awake does not cache it.
		Transform decoTransform = GameUtil.FindChildRecursiveType< Transform >( this.transform, "UISprite_Deco" );
		if( decoTransform != null )
		{
			decoTransform.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Must be started with StartCoroutine. For each step, it spawns a particle on star i, then
	/// schedules SetGrade(i + 1) one delay later. For example, defaultGrade 2 and grade 4: particle
	/// on star 2 at t=0, 3 stars at t=d along with a particle on star 3, and 4 stars at t=2d.
	/// </summary>
	public IEnumerator GradeAnimation()
	{
		if( m_listGradeSprite.Count > 0 && defaultGrade < charKey.grade)
		{
			for(int i = defaultGrade; i < charKey.grade; ++i)
			{
				// Needs at least charKey.grade entries in m_listGradeSprite.
				Transform gradeIcon = m_listGradeSprite[i].transform;
				
				if( GradeEffect != null )
				{
					ObjectManager.instance.CreateParticle( GradeEffect, gradeIcon.position, gradeIcon.rotation, gradeIcon.parent, false, LayerMask.NameToLayer( "UI_TutorialEffect" ) );
				}
				
				StartCoroutine( AnimationNextSetGrade( i + 1 ) );
				yield return new WaitForSeconds( GradeAnimationDelay );
			}
		}
	}
	
	private IEnumerator AnimationNextSetGrade( int grade )
	{
		yield return new WaitForSeconds( GradeAnimationDelay );
		
		NPCData npcData;
		// Looks up the max grade again on each step. If the table lookup fails, the step is
		// dropped without changing the stars.
		if( GameFramework.Instance._NPCTable.GetDataFromTableID( tableID, out npcData ) == false )
		{
			yield break;
		}
		
		NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
		if( npcUniqueData == null )
		{
			yield break;
		}
		
		SetGrade( grade, npcUniqueData.iMaxGrade );
	}


    public void Set_NPCAbility()
    {
        // The score is computed from NPC data with the key's level, enchant and level expansions
        // applied.
        NPCData dataNpc = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, charKey.iLevel, charKey.enchant, charKey.iLevelExpandCount, false, null, true);
        int npcAbility = NPCUtil.GetTroopRankScoreInAbilityAddedNpcData(dataNpc);

        // "N0" adds group separators in the current culture, so 12345 becomes "12,345" under
        // en-US.
        m_LabelNPC_Ability.text = npcAbility.ToString("N0");
    }

    public void Show_NPCAbility(bool isShow)
    {
        if (group_NPCAbility != null)
        {
            // Only toggles visibility. Set_NPCAbility fills the value.
            group_NPCAbility.gameObject.SetActive(isShow);
            

        }
    }

    public void ShowSelectEffect(bool isShow)
    {
        if (m_transSelectEffect != null)
        {
            m_transSelectEffect.gameObject.SetActive(isShow);
        }
    }
}
