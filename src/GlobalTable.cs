/*
 * Loads tuning constants from a table of ID, float and integer columns, keeps them in a map, and
 * pushes them into static fields of Entity, GameManager and CutScene. Parse stores each row and
 * then calls SetStaticValue. That method casts the numeric ID to GlobalContentsDefine and copies
 * either the float Value or the integer ValueInt into the matching static field. A static field
 * therefore only holds its table value once the matching row has been parsed; code that reads it
 * earlier sees whatever the field held before.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class GlobalTable : CSVParser
{
	Dictionary<uint, GlobalData> globalDataMap = new Dictionary<uint, GlobalData>();
	
	public GlobalTable():base()
	{}
    public override void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// IDs that have no case here are still stored in the map but change no static field; the
    /// switch has no default branch, so an unknown ID is passed over silently.
    /// </summary>
    void SetStaticValue( GlobalData globalData)
    {
        GlobalContentsDefine define = (GlobalContentsDefine)globalData.ID;

        switch (define)
        {
            case GlobalContentsDefine.GLOBAL_DamageRandomValueRangeBegin:
                Entity.GLOBAL_DamageRandomValueRangeBegin = globalData.Value;
                break;

            case GlobalContentsDefine.GLOBAL_DamageRandomValueRangeEnd:
                Entity.GLOBAL_DamageRandomValueRangeEnd = globalData.Value;
                break;
			
			case GlobalContentsDefine.GLOBAL_DEFENDER_FIND_RANGE:
				GameManager.GLOBAL_DEFENDER_FIND_RANGE = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_FORMATION_RANGE_DIR_LINE_1_TO_2:
				GameManager.GLOBAL_FORMATION_RANGE_DIR_LINE_1_TO_2 = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_FORMATION_RANGE_DIR_LINE_2_TO_3:
				GameManager.GLOBAL_FORMATION_RANGE_DIR_LINE_2_TO_3 = globalData.Value;
				break;
			
				
			case GlobalContentsDefine.GLOBAL_FORMATION_RANGE_SIDE:
				GameManager.GLOBAL_FORMATION_RANGE_SIDE = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_EFFECT_DOT_INTERVAL_SEC:
				GameManager.GLOBAL_EFFECT_DOT_INTERVAL_SEC = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_SKILL_TARGET_FIND_HALF_ANGLE:
				GameManager.GLOBAL_SKILL_TARGET_FIND_HALF_ANGLE = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_SKILL_TARGET_FIND_HALF_WIDTH:
				GameManager.GLOBAL_SKILL_TARGET_FIND_HALF_WIDTH = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_DefaultCriticalRate:
				GameManager.GLOBAL_DefaultCriticalRate = globalData.Value;
				break;
				
			case GlobalContentsDefine.GLOBAL_GlobalCoolTimeSec:
				// One table value sets both the general cooldown and the PvP party cooldown; no
				// case in this switch sets the PvP party value on its own.
				GameManager.GLOBAL_GlobalCoolTimeSecForPvpParty = GameManager.GLOBAL_GlobalCoolTimeSec = globalData.Value;
				break;
            case GlobalContentsDefine.GLOBAL_GlobalCoolTimeSecForMob:
                GameManager.GLOBAL_GlobalCoolTimeSecForMob = globalData.Value;
                break;
            // The cutscene link cases read ValueInt, while every other case reads the float Value,
            // so each row must carry the meaningful number in the column its case reads.
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_Gacha:
                CutScene.GLOBAL_CUTSCENE_LINKE_Gacha = globalData.ValueInt;
                break;
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_SpecialShop:
                CutScene.GLOBAL_CUTSCENE_LINKE_SpecialShop = globalData.ValueInt;
                break;
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_Rebirth:
                CutScene.GLOBAL_CUTSCENE_LINKE_Rebirth = globalData.ValueInt;
                break;
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_Tutorial:
                CutScene.GLOBAL_CUTSCENE_LINKE_Tutorial = globalData.ValueInt;
                break;
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_Event:
                CutScene.GLOBAL_CUTSCENE_LINKE_Event = globalData.ValueInt;
                break;
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_Crystal_Normal:
                CutScene.GLOBAL_CUTSCENE_LINKE_Crystal_Normal = globalData.ValueInt;
                break;
            case GlobalContentsDefine.GLOBAL_CUTSCENE_LINKE_Crystal_VeryHard:
                CutScene.GLOBAL_CUTSCENE_LINKE_Crystal_VeryHard = globalData.ValueInt;
                break;
			case GlobalContentsDefine.GLOBAL_damageSkill_rate:
                GameManager.GLOBAL_damageSkill_rate = globalData.Value;
				break;
			case GlobalContentsDefine.GLOBAL_damage_rate:
                GameManager.GLOBAL_damage_rate = globalData.Value;
				break;
        }
    }
    /// <summary>
    /// Casts the enum to uint for the lookup, the reverse of the cast in SetStaticValue; on a miss
    /// it logs a warning and returns false with data at its default.
    /// </summary>
    public bool GetData(GlobalContentsDefine id, out GlobalData data)
    {
        if (!globalDataMap.TryGetValue((uint)id, out data))
        {
            Debug.LogWarning("None Global Data By ID" + id.ToString());
            return false;
        }

        return true;
    }
    public override void Parse(string[] inputData)
    {
        int iCount = 0;

        GlobalData gameData = new GlobalData();

        gameData.ID = System.Convert.ToUInt32(inputData[iCount++]);
        // Value is parsed with the invariant culture, so a decimal point is expected whatever the
        // system locale is. ValueInt must also be a valid integer on every row, even where only
        // Value is used, because Convert.ToInt32 rejects text such as 1.5.
        gameData.Value = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.ValueInt = System.Convert.ToInt32(inputData[iCount++]);

        // Add runs before SetStaticValue, so a repeated ID throws here and that row never updates
        // the statics.
        globalDataMap.Add(gameData.ID, gameData);
        SetStaticValue(gameData);
    }
}
