/*
 * Declares the row classes that table code fills: experience targets, enchant costs, stages,
 * rewards, equipment, heroes, NPCs, shop items and cut scenes. Most are plain public fields with
 * defaults and no logic. Hero and NPC stats instead sit in TORRALOR.CSecureInt and CSecureFloat
 * objects, reached through properties that call get and set on them. The few methods read one
 * row's own data, for example by summing an accessory stat into a running total or picking a cut
 * scene's goto target. Others copy one NPC row into another or ask the in-app purchase manager for
 * a live price.
 */
using System.Collections.Generic;
using System.Linq;
using System;

//----------------------------------------
public class TargetEXP
{
    public uint Level;
    /// <summary>
    /// These arrays are not allocated here and stay null until assigned.
    /// </summary>
    public uint[]  Exps; // 00 ~ 12
    
    public uint HeroExp;
    public uint[]  TargetGold; // 00 ~ 11
}

public class EnchantData
{
    public uint ID = 0;
    public int time = 0;
    public int gold = 0;

    public int attributeMin = 0;
    public int attributeMax = 0;
    public int attributeGold = 0;
}

public class StageData
{
    public uint StageNo = 0;
    public string SceneString;
    public string DungeonName;
    public int Category;
    public string CategoryName;

    public bool bClear = false;
    public bool bNew = false;
    public string SpriteString;
    public bool bOpen = false;
    public string strBGM;
    public string strENVSound;

    public DungeonType dungeonType;
    
    public int NextDungeon = 0;
    public int NextDungeon1 = 0;

    public string strDungeonDescription;

    public int iRecommendLevel = 0;
    public int iLastStage = 0;

	public string iconName;

	/// <summary>
	/// These and iPosRow/iPosColumn default to -1, so a row that never sets them keeps -1 rather
	/// than 0.
	/// </summary>
	public float LapTime = -1f;
	public float LapTimeEarn3Star = -1f;
	public float LapTimeEarn2Star = -1f;

    public string strSpecialRewardInfo;
    public int    iStageDifficulty;
    public int iPosRow = -1;
    public int iPosColumn = -1;
    public string m_strSpecialThemeCaption;
	public int operatesToolOpen;
    public string StageTactic;

    public int iEnemyBattlePoint;
}

public class StageRewardData
{
    public int m_iTableID;
    public int m_iConditionCount;
    public CashUseType m_eRewardType;
    public int m_iRewardValue;
}


//----------------------------------------
public class RewardData 
{
    public uint stageNo = 0;
    /// <summary>
    /// npcIDs, NPCGrade and NPCGradeChance stay null until assigned; nothing here ties the length
    /// of the grade list to the length of the chance list.
    /// </summary>
    public int[] npcIDs;
    public bool isBoss;

    public int iHeroExp = 0;
    public int iNpcExp = 0;

    public int life;
    public int special;
    
    public PropertyType stageProperty;
    
    public List<int> NPCGrade;
    public List<float> NPCGradeChance;

    public int iSpecialCoin;

};

public class RewardInfoMode 
{
    public int              index           = 0;
    public RewardTypeMode   type;
    public int              value           = 0;
    public int              grade;
    public PropertyType     propertyType    = 0;
    public int skillID = 0;
}

/// <summary>
/// There is no parameterless constructor, so every instance is built through the one below.
/// </summary>
public class RewardInfo
{
    public int              area            = 0;
    public int              index           = 0;
    public int              realType        = 0;
    public RewardType       type;
    public int              value           = 0;
    public int iLevel = 0;
    public PropertyType     propertyType    = 0;
    public int skillID = 0;


    /// <summary>
    /// skillID is not a parameter and keeps its default of 0; propertyType defaults to the enum's
    /// zero value when it is omitted.
    /// </summary>
    public RewardInfo( int area, int index, int iRealType, RewardType type, int value, int level, PropertyType propertyType = 0 )
    {
        this.area           = area;
        this.index          = index;
        this.realType       = iRealType;
        this.type           = type;
        this.value          = value;
        iLevel              = level;
        this.propertyType   = propertyType;
    }
}

// Treasure Reward Info
public class TreasureRewardInfo
{
    public CashUseType type;
    public int typeValue = 0;
    public bool isNpcReward = false;
    public int npclevel = 0;
    public int skilllevel = 0;
    public List<int> psvskilllevels;
    public int npcid = 0;
};


//// Rank Reward Info
public class RankRewardInfo
{
    public int index = 0;
    public int type = 0;
    public int minValue = 0;
    public int MaxValue = 0;
    public int RewardType = 0;
    public int RewardCount = 0;
	public int iGrade = -1;
	public int iSendCount = 1;	//최대 수령 횟수는 무제한 0 정해진 횟수 n
    public string Description;
    public int iTableID = 0;
}

//----------------------------------------
public class WeaponData
{
    public uint ID = 0;
    public string Name;
    public string PrefabsName;
    public string IconImage;
    public int Race = 0;
    public int Type = 0;
    public int Level = 0;
    public string EquipString;
    public int SlotNo = 0;
    public int ShellPrice = 0;
    public int AttackPointPhysical = 0;
    public int AttackPointMagical= 0;
    public float CriticalProbability = 0;
    public PropertyType AttributeNoUse = 0;
    public int AttributeValue = 0;
    public float AttackRange = 0;
    public float AttackSpeed = 0;
    public int MaxLevel = 0;
    public string Caption;
    public int Grade = 0;
    /// <summary>
    /// Sized once from CollectionPanel.MAX_ACQUIRE_COUNT when the object is built; the same holds
    /// for the acquire-link arrays of the armor and NPC rows.
    /// </summary>
    public int[] arr_iAcquireLink = new int[CollectionPanel.MAX_ACQUIRE_COUNT];
}

//----------------------------------------
public class ArmorData
{
	public uint ID = 0;
	public string Name;
	public string PrefabsName;
	public string IconImage;
	public int Race = 0;
	public int Type = 0;
	public int Level = 0;
	public string EquipString;
    public int SlotNo = 0;
	public int ShellPrice = 0;
	public int ArmorClassPhysical = 0;
	public int ArmorClassMagical= 0;
	public PropertyType AttributeNoUse = 0;
	public int AttributeValue = 0;
	public float MoveSpeed = 0;
	public int MaxLevel = 0;
	public string Caption;
    public int Grade = 0;

    public string strHitSoundNear;
    public string strHitSoundFar;

    public int[] arr_iAcquireLink = new int[CollectionPanel.MAX_ACQUIRE_COUNT];
}

//----------------------------------------
public class AccessoryData
{
    public uint     ID          = 0;
    public string   Name;
    public string   PrefabsName;
    public string   IconImage;
    public int      Race        = 0;
    public int      Type        = 0;
    public int      Level       = 0;
    public string   EquipString;
    public int      SlotNo      = 0;
    public int      ShellPrice  = 0;
    public int      ArmorClass  = 0;
    public PropertyType AttributeNoUse = 0;
    public int      AttributeValue = 0;
    public float    MoveSpeed   = 0;
    public int      ItemEffect  = 0;
    public int      MaxLevel    = 0;
    public CashUseType CashUseType  = 0;
    public int CashUseValue = 0;
    public int SellType = 0;
    public bool Overlap = false;
    public string Caption;
    /// <summary>
    /// Grade starts at 1 here, while weapons and armor start at 0.
    /// </summary>
    public int Grade = 1;

    /// <summary>
    /// These are parallel arrays: statvalue[i] is the amount for statType[i]. The methods below
    /// check bounds against statType only, so statvalue must be at least as long.
    /// </summary>
    public StatAccessory[]      statType;
    public float[]              statvalue;

    /// <summary>
    /// Returns true only for the nine kinds listed in the switch; an index outside statType or any
    /// other kind gives false.
    /// </summary>
    public bool IsPercentStateType(int stateIndex)
    {
        if (0 > stateIndex) { return false; }
        if ( statType.Length <= stateIndex) { return false; }

        // The kinds that return true are the even ones from statType2 to statType14, plus
        // statType15 and statType16.
        switch (statType[stateIndex])
        {
        case StatAccessory.statType2:
        case StatAccessory.statType4:
        case StatAccessory.statType6:
        case StatAccessory.statType8:
        case StatAccessory.statType10:
        case StatAccessory.statType12:
        case StatAccessory.statType14:
        case StatAccessory.statType15:
        case StatAccessory.statType16:
            {
                return true;
            }
        default:
            {
            }
            break;
        }

        return false;
    }

    /// <summary>
    /// Adds statvalue[stateIndex] to the one ref total chosen by statType[stateIndex] and leaves
    /// the other fifteen unchanged. For example, statType3 with value 2.5 makes v3 grow by 2.5. A
    /// negative or too-large index changes nothing.
    /// </summary>
    public void GetAccessoryDataState( int stateIndex,
        ref float v1, ref float v2, ref float v3, ref float v4, ref float v5, ref float v6, ref float v7, ref float v8,
        ref float v9, ref float v10, ref float v11, ref float v12, ref float v13, ref float v14, ref float v15, ref float v16)
    {
        if (0 > stateIndex) { return; }
        if (statType.Length <= stateIndex) { return; }
        
        // This value is read before the switch, so a statvalue array shorter than statType throws
        // here even for a kind the switch would ignore.
        float v = statvalue[stateIndex];
        switch (statType[stateIndex])
        {
        case StatAccessory.statType1:
            {
                v1 += v;
            }
            break;
        case StatAccessory.statType2:
            {
                v2 += v;
            }
            break;
        case StatAccessory.statType3:
            {
                v3 += v;
            }
            break;
        case StatAccessory.statType4:
            {
                v4 += v;
            }
            break;
        case StatAccessory.statType5:
            {
                v5 += v;
            }
            break;
        case StatAccessory.statType6:
            {
                v6 += v;
            }
            break;
        case StatAccessory.statType7:
            {
                v7 += v;
            }
            break;
        case StatAccessory.statType8:
            {
                v8 += v;
            }
            break;
        case StatAccessory.statType9:
            {
                v9 += v;
            }
            break;
        case StatAccessory.statType10:
            {
                v10 += v;
            }
            break;
        case StatAccessory.statType11:
            {
                v11 += v;
            }
            break;
        case StatAccessory.statType12:
            {
                v12 += v;
            }
            break;
        case StatAccessory.statType13:
            {
                v13 += v;
            }
            break;
        case StatAccessory.statType14:
            {
                v14 += v;
            }
            break;
        case StatAccessory.statType15:
            {
                v15 += v;
            }
            break;
        case StatAccessory.statType16:
            {
                v16 += v;
            }
            break;
        // A kind outside statType1 to statType16 adds nothing.
        default:
            {

            }
            break;

        }
    }
}

public class GameDataHero
{

    public int   Level               = 0;
    public string Name;
    public AttackDefenseType attackDefenseType;
    public float CriticalProbability = 0.0f;
    
    public int   FireAttribute       = 0;
    public int   WaterAttribute      = 0;
    public int   WindAttribute       = 0;

    public float TargetFindCycle     = 0.0f;
    public float TargetFindRange     = 0.0f;

    public float ApproachRange = 0.0f;
    public float ApproachRenewalTime = 0.0f;

    public float AttackPointRandomRange;
    public float PushDamping;

    public bool PreemptiveAttack;

    /// <summary>
    /// Both arrays start null; nothing here keeps their lengths equal.
    /// </summary>
    public int[] SkillTableIDs = null;
    public string[]  SkillAnimations  = null;
    public string Prefabs;
    public int PartyCost = 0;

    public string strBundleAddress;


    /// <summary>
    /// ID and the combat stats go through TORRALOR secure wrappers instead of plain fields, so they
    /// are only read and written via the properties.
    /// </summary>
    TORRALOR.CSecureInt hID = new TORRALOR.CSecureInt();
    /// <summary>
    /// Stored as an int. In the default unchecked context both casts keep the bits, so a uint above
    /// int.MaxValue comes back unchanged.
    /// </summary>
    public uint ID
    {
        get
        {
            return (uint)hID.get();
        }
        set
        {
            hID.set((int)value);
        }
    }
    /// <summary>
    /// Each combat stat has its own wrapper, exposed through a property of the matching name.
    /// </summary>
    TORRALOR.CSecureFloat hMaxHp          = new TORRALOR.CSecureFloat();
    TORRALOR.CSecureFloat hMaxMp          = new TORRALOR.CSecureFloat();
    TORRALOR.CSecureFloat hMoveSpeed      = new TORRALOR.CSecureFloat();
    TORRALOR.CSecureFloat hAttackPointPhysical = new TORRALOR.CSecureFloat();
    TORRALOR.CSecureFloat hAttackPointMagical = new TORRALOR.CSecureFloat();
    TORRALOR.CSecureFloat hArmorClassPhysical = new TORRALOR.CSecureFloat();
    TORRALOR.CSecureFloat hArmorClassMagical = new TORRALOR.CSecureFloat();

    TORRALOR.CSecureFloat hAttackRange = new TORRALOR.CSecureFloat();

    public float MaxHP
    {
        get
        {
            return hMaxHp.get();
        }
        set
        {
            hMaxHp.set(value);
        }
    }
    public float MaxMP
    {
        get
        {
            return hMaxMp.get();
        }
        set
        {
            hMaxMp.set(value);
        }
    }

    public float MoveSpeed
    {
        get
        {
            return hMoveSpeed.get();
        }
        set
        {
            hMoveSpeed.set(value);
        }
    }
    public float AttackPointPhysical
    {
        get
        {
            return hAttackPointPhysical.get();
        }
        set
        {
            hAttackPointPhysical.set(value);
        }
    }

    public float AttackPointMagical
    {
        get
        {
            return hAttackPointMagical.get();
        }
        set
        {
            hAttackPointMagical.set(value);
        }

    }

    public float ArmorClassPhysical
    {
        get
        {
            return hArmorClassPhysical.get();
        }
        set
        {
            hArmorClassPhysical.set(value);
        }

    }
    public float ArmorClassMagical
    {
        get
        {
            return hArmorClassMagical.get();
        }
        set
        {
            hArmorClassMagical.set(value);
        }

    }

    public float AttackRange
    {
        get
        {
            return hAttackRange.get();
        }
        set 
        {
            hAttackRange.set(value);
        }
    }

}

//----------------------------------------
public class  NPCData 
{
	public static int MAX_PASSIVE_SKILL = 4;

	/// <summary>
	/// Table ID, unique ID, name code and the combat stats live in these wrappers and are read and
	/// written only through the properties below.
	/// </summary>
	private TORRALOR.CSecureInt		h_iTableID  = new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt		h_iUnique	= new TORRALOR.CSecureInt();
	private TORRALOR.CSecureInt		h_iNameCode	= new TORRALOR.CSecureInt();

	private TORRALOR.CSecureFloat h_fAttackPointPhysical = new TORRALOR.CSecureFloat();
	private TORRALOR.CSecureFloat h_fDefencePointPhysical = new TORRALOR.CSecureFloat();

	private TORRALOR.CSecureFloat h_fAttackPointMagical = new TORRALOR.CSecureFloat();
	private TORRALOR.CSecureFloat h_fDefencePointMagical = new TORRALOR.CSecureFloat();

	private TORRALOR.CSecureFloat h_fMaxHP = new TORRALOR.CSecureFloat();
	private TORRALOR.CSecureFloat h_fMaxMP = new TORRALOR.CSecureFloat();

	private TORRALOR.CSecureFloat h_fCriticalProbability = new TORRALOR.CSecureFloat();

    private string strPrefabs_;

	public AttackDefenseType attackDefenseType = AttackDefenseType.Physical;		// 물리/마법 구분 0=물리, 1=마법

	public int   ActiveSkillID                                          = 0;        //일반적인 스킬 ID
	public int   BossActiveSkillID                                      = 0;    //번문 스킬
	public string strActiveSkillAnimationType; // 액션의 경우 attack1, attack2, attack3 는 일반 공격 입니다. skill1, skill2, skill3는 스킬 액션입니다. 
	/// <summary>
	/// Left null until assigned; Clone needs the source's array to be non-null.
	/// </summary>
	public int[] arr_iPassiveSkillID									= null;

	public int iGrade													= 0;
	public int iMpRewardPoint											= 0;
	public int iSellGold												= 0;
	public int iMaxSkillLv												= 0;
	public int iEvolutionNextTableID									= 0;
	public int iAbillityTableID											= 0;
	public int iAbillityTableValidLevel									= 0;
	
	private static int MAX_TRANSCEND_ABILLITY							= 5;			// DB 컬럼명과 1:1 매칭이니 변화 시키지 마세요.
	/// <summary>
	/// Both arrays are allocated here with five entries, and Clone copies into them element by
	/// element rather than replacing them.
	/// </summary>
	public int[] arr_iTranscendAbillityTableID							= new int[MAX_TRANSCEND_ABILLITY];
	public int[] arr_iTranscendAbillityValidLevel						= new int[MAX_TRANSCEND_ABILLITY];
	public NPCExtraType eNpcExtraType;
	public int iSelect = 0;
	public int iDescriptionTableID = 0;
	public int[] arr_iAcquireLink = new int[CollectionPanel.MAX_ACQUIRE_COUNT];
	
	public string strHitSoundNear;
	public string strHitSoundFar;

    public int iTableID
	{
		get
		{
			return h_iTableID.get();
		}
		set
		{
			h_iTableID.set(value);
		}
	}
    public int iUnique
	{
		get
		{
			return h_iUnique.get();
		}
		set
		{
			h_iUnique.set(value);
		}
	}
    public int iNameCode
	{
		get
		{
			return h_iNameCode.get();
		}
		set
		{
			h_iNameCode.set(value);
		}
	}

	public float fAttackPointPhysical
	{
		get
		{
			return h_fAttackPointPhysical.get();
		}
		set
		{
			h_fAttackPointPhysical.set(value);
		}
	}
	public float fDefencePointPhysical
	{
		get
		{
			return h_fDefencePointPhysical.get();
		}
		set
		{
			h_fDefencePointPhysical.set(value);
		}
	}
	public float fAttackPointMagical
	{
		get
		{
			return h_fAttackPointMagical.get();
		}
		set
		{
			h_fAttackPointMagical.set(value);
		}
	}
	public float fDefencePointMagical
	{
		get
		{
			return h_fDefencePointMagical.get();
		}
		set
		{
			h_fDefencePointMagical.set(value);
		}
	}
	public float fMaxHP
	{
		get
		{
			return h_fMaxHP.get();
		}
		set
		{
			h_fMaxHP.set(value);
		}
	}
	public float fMaxMP
	{
		get
		{
			return h_fMaxMP.get();
		}
		set
		{
			h_fMaxMP.set(value);
		}
	}
    public float fCriticalProbability
    {
        get
        {
            return h_fCriticalProbability.get();
        }
        set
        {
            h_fCriticalProbability.set(value);
        }
    }

    /// <summary>
    /// Stores the base name that GetPrefabs derives grade variants from.
    /// </summary>
    public void SetPrefabs(string strPrefabs)
    {
        strPrefabs_ = strPrefabs;
    }

    /// <summary>
    /// Grade 0 returns the stored name; any other grade replaces its last character. For example,
    /// "Npc_01" with grade 3 gives "Npc_03", and with grade 12 gives "Npc_012". An empty stored
    /// name with a nonzero grade makes Substring throw.
    /// </summary>
    public string GetPrefabs(int gradePrefab = 0)
    {
        if (gradePrefab == 0)
        {
            return strPrefabs_;
        }
        return strPrefabs_.Substring(0, strPrefabs_.Length - 1) + gradePrefab;
    }

    // 클론
    public void Clone(NPCData originData)
    {
        // A null source leaves this object unchanged.
        if (originData != null)
        {
            iTableID = originData.iTableID;
            iUnique = originData.iUnique;
            iNameCode = originData.iNameCode;
            attackDefenseType = originData.attackDefenseType;
            fAttackPointPhysical = originData.fAttackPointPhysical;
            fDefencePointPhysical = originData.fDefencePointPhysical;
            fAttackPointMagical = originData.fAttackPointMagical;
            fDefencePointMagical = originData.fDefencePointMagical;
            fMaxHP = originData.fMaxHP;
            fMaxMP = originData.fMaxMP;
            fCriticalProbability = originData.fCriticalProbability;
            // Calls GetPrefabs with its default grade 0, so the raw stored name is copied.
            SetPrefabs(originData.GetPrefabs());
            ActiveSkillID = originData.ActiveSkillID;
            BossActiveSkillID = originData.BossActiveSkillID;
            strActiveSkillAnimationType = originData.strActiveSkillAnimationType;
            // Passive skills get a fresh array filled element by element, so later edits to either
            // object do not affect the other.
            arr_iPassiveSkillID = new int[originData.arr_iPassiveSkillID.Length];
            for (int i = 0; i < arr_iPassiveSkillID.Length; ++i)
            {
                arr_iPassiveSkillID[i] = originData.arr_iPassiveSkillID[i];
            }
            iGrade = originData.iGrade;
            iMpRewardPoint = originData.iMpRewardPoint;
            iSellGold = originData.iSellGold;
            iMaxSkillLv = originData.iMaxSkillLv;
            iEvolutionNextTableID = originData.iEvolutionNextTableID;
            iAbillityTableID = originData.iAbillityTableID;
            iAbillityTableValidLevel = originData.iAbillityTableValidLevel;

            // The loop length comes from this object's arrays, so the source's arrays must be at
            // least as long.
            for (int i = 0; i < arr_iTranscendAbillityTableID.Length; ++i)
            {
                arr_iTranscendAbillityTableID[i] = originData.arr_iTranscendAbillityTableID[i];
                arr_iTranscendAbillityValidLevel[i] = originData.arr_iTranscendAbillityValidLevel[i];
            }
            eNpcExtraType = originData.eNpcExtraType;
            iSelect = originData.iSelect;
            iDescriptionTableID = originData.iDescriptionTableID;
            // Unlike the arrays above, this one is shared by reference with the source, so writing
            // an element through one object shows in the other.
            arr_iAcquireLink = originData.arr_iAcquireLink;
            strHitSoundNear = originData.strHitSoundNear;
            strHitSoundFar = originData.strHitSoundFar;
        }
    }
};

//----------------------------------------
public class  NpcUniqueData
{
	/// <summary>
	/// Here the table ID is a plain int, while NPCData keeps its table ID in a wrapper.
	/// </summary>
	public int iTableID         = 0;
	public float fPropertyValue = 0;

    private TORRALOR.CSecureFloat h_fMoveSpeed = new TORRALOR.CSecureFloat();
    private TORRALOR.CSecureFloat h_fAttackRange = new TORRALOR.CSecureFloat();

	public float fTargetFindCycle		= 0;
	public float fTargetFindRange		= 0;

	public float fApproachRange			= 0;
	public float fApproachRenewalTime	= 0;

	public float fPushDamping			= 0;

	public TroopClassType eTroopClassType;
	public PropertyType ePropertyType	= 0;

	public int iGroup					= 0;
	public bool bSpecial				= false;
	public int iMinGrade				= 0;
	public int iMaxGrade				= 0;
	public bool bPreemptiveAttack		= false;

	public float fAniMoveSpeed			=  0.0f;
	public float fRunAniMoveSpeed		=  0.0f;
	public float fMainSceneScale		=  0.0f;
    public string strAttackSpeed;

	public TroopSetType troopSetType;
	public string strBundleAddress;
	public float fViwerScale            = 0.0f;

	public float fViwerPartyScale		= 0.0f;

	/// <summary>
	/// Both arrays start null and are not allocated by this class.
	/// </summary>
	public int[] iPassiveSkill_ID		= null;
	public int[] iLockPassiveSkill_Grade = null;

    public float fAttackRange
    {
        get
        {
            return h_fMoveSpeed.get();
        }
        set
        {
            h_fMoveSpeed.set(value);
        }
    }

    public float fMoveSpeed
    {
        get
        {
            return h_fAttackRange.get();
        }
        set
        {
            h_fAttackRange.set(value);
        }
    }
};

//----------------------------------------
public class  NpcAbilityData
{
    public int iTableID                           = 0;
    public int iCalculType                      = 0;
	public int iMpRewardPoint					= 0;
    public int iSellGold                        = 0;
	
    /// <summary>
    /// Same pattern as NPCData: these values are reached only through the matching properties
    /// below.
    /// </summary>
    private TORRALOR.CSecureFloat h_fAttackPointPhysical = new TORRALOR.CSecureFloat();
    private TORRALOR.CSecureFloat h_fDefencePointPhysical = new TORRALOR.CSecureFloat();

    private TORRALOR.CSecureFloat h_fAttackPointMagical = new TORRALOR.CSecureFloat();
    private TORRALOR.CSecureFloat h_fDefencePointMagical = new TORRALOR.CSecureFloat();

    private TORRALOR.CSecureFloat h_fMaxHP = new TORRALOR.CSecureFloat();
    private TORRALOR.CSecureFloat h_fMaxMP = new TORRALOR.CSecureFloat();
    private TORRALOR.CSecureFloat h_fPropertyValue = new TORRALOR.CSecureFloat();

    private TORRALOR.CSecureFloat h_fCriticalProbability = new TORRALOR.CSecureFloat();

    public float fAttackPointPhysical
    {
        get
        {
            return h_fAttackPointPhysical.get();
        }
        set
        {
            h_fAttackPointPhysical.set(value);
        }
    }

    public float fDefencePointPhysical
	{
		get
        {
            return h_fDefencePointPhysical.get();
		}
		set
		{
            h_fDefencePointPhysical.set(value);
		}
	}

    public float fAttackPointMagical
    {
        get
        {
            return h_fAttackPointMagical.get();
        }
        set
        {
            h_fAttackPointMagical.set(value);
        }
    }

	public float fDefencePointMagical
	{
		get
        {
            return h_fDefencePointMagical.get();
		}
		set
		{
            h_fDefencePointMagical.set(value);
		}
	}

	public float fMaxHP
	{
		get
        {
            return h_fMaxHP.get();
		}
		set
		{
            h_fMaxHP.set(value);
		}
	}

	public float fMaxMP
	{
		get
		{
			return h_fMaxMP.get();
		}
		set
		{
			h_fMaxMP.set(value);
		}
	}

	public float fPropertyValue
	{
		get
		{
			return h_fPropertyValue.get();
		}
		set
		{
			h_fPropertyValue.set(value);
		}
	}

    public float fCriticalProbability
    {
        get
        {
            return h_fCriticalProbability.get();
        }
        set
        {
            h_fCriticalProbability.set(value);
        }
    }
};

public class CashShopData
{
    public uint id = 0;
    public string name_;
    public string description_;
    
    public int itemTableID = 0;
    public int freeItemTableID = 0;

    public int gold = 0;
    public int juwel = 0;

    /// <summary>
    /// Stored prices, returned by cash and cashWon only when no IAP SKU is found for the android
    /// ID.
    /// </summary>
    public float cash_ = 0;
    public float cashWon_ = 0;


    /// <summary>
    /// name and description are read-only views of name_ and description_.
    /// </summary>
    public string name
    {
        get
        {
            return name_;
        }
    }

    public string description
    {
        get
        {
            return description_;
        }
    }

    /// <summary>
    /// Looks up the SKU keyed by the android field on every read. When the SKU is found, its amount
    /// string is parsed with float.Parse, which uses the current culture and throws on text that is
    /// not a number.
    /// </summary>
    public float cash
    {
        get
        {
            NetmarbleS.IAP.IAPSku iapSku = NMIAPManager.instance.GetIAPSku( android );
            if (iapSku == null)
            {
                return cash_;
            }

            return float.Parse(iapSku.getAmount());
        }
    }

    public float cashWon
    {
        get
        {
            // Same lookup and parse as cash, so with a SKU present both properties return the same
            // parsed amount.
            NetmarbleS.IAP.IAPSku iapSku = NMIAPManager.instance.GetIAPSku(android);
            if (iapSku == null)
            {
                return cashWon_;
            }

            return float.Parse(iapSku.getAmount());
        }
    }

    public ShopCategoryType category;
    public string iconName;

	public int friendPoint = 0;
	public bool gift = false;
	public string android;
	public string ios;
	public int iTime = 0; // ms(밀리세컨드) 
    public int   iTimeSet = 0; // 시 분 초
    public int iPackage = 0;
	public string linkIDs;
	public int iSpecial = 0;
	public string strMessage;
	public string inappset;
	public int count = 0;
	public int cooltime = 0;

	/// <summary>
	/// Reads cash and cashWon, so each call performs two SKU lookups.
	/// </summary>
	public string ToString()
	{
		return "id: " + id + ", name: " + name + ", description: " + description + ", itemTableID: " + itemTableID + ", freeItemTableID: " + freeItemTableID + ", gold: " + gold + ", juwel: " + juwel + ", cash: " + cash + ", cashWon: " + cashWon + ", category: " + category + ", iconName: " + iconName + ", friendPoint: " + friendPoint + ", gift: " + gift + ", android: " + android + ", ios: " + ios + ", iTime: " + iTime + ", iTimeSet: " + iTimeSet + ", iPackage: " + iPackage + ", linkIDs: " + linkIDs + ", iSpecial: " + iSpecial + ", strMessage: " + strMessage + ", inappset: " + inappset + ", count: " + count + ", cooltime: " + cooltime;
	}
}

public class CutSceneData
{
    public int group = 0;
    public int skipTutorialType = 0;
    public CutSceneTable.FireCondition fireCondition;
    public int fireConditionValue = 0;
	/// <summary>
	/// Null until assigned; getGotoLink reads it without a null check.
	/// </summary>
	public List<CutSceneTable.Command> commandList = null;
    public int gotoScene = 0;

    public string ToString()
    {
        return group + ", " + skipTutorialType + ", " + fireCondition + ", " + fireConditionValue + ", " + gotoScene;
    }

    /// <summary>
    /// HLevel gives 3, NPCLevel gives 2, and every other condition gives 1.
    /// </summary>
    public int FireConditionPriority
    {
        get
        {
        	switch(fireCondition)
			{
                case CutSceneTable.FireCondition.HLevel:
				{
					return 3;
				}
                case CutSceneTable.FireCondition.NPCLevel:
				{
					return 2;
				}
			}
			return 1;
        }
    }

	/// <summary>
	/// Returns the value of the first CSC or CSD command in list order, converted with
	/// Convert.ToInt32, or 0 if there is none. Here i holds the count and n is the index.
	/// </summary>
	public int getGotoLink()
	{
		for(int i = commandList.Count,
				n = 0; n < i; ++n)
		{
        	switch(commandList[n].commandType)
			{
                case CutSceneTable.CommandType.CSC:
                case CutSceneTable.CommandType.CSD:
				{
					return Convert.ToInt32(commandList[n].commandValue);
				}
			}
		}
		return 0;
	}

}
