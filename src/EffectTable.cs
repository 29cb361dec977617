/*
 * Loads effect definitions from a table under "Table/" and serves them by ID through GetData.
 * Parse reads one row left to right with a running column index: first the ID, then
 * Effect.MAX_INFO fixed-width info blocks handled by buildInfo, then five sound, visual and
 * position columns. A row whose info blocks fail validation is logged and left out, so later
 * lookups for its ID fail. SkillTable looks effects up here while it parses, so this table has to
 * be loaded first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class EffectTable : CSVParser
{
    /// <summary>
    /// Parsed effects by ID; Add in Parse throws if an ID repeats.
    /// </summary>
    private Dictionary<uint, Effect> data_ = new Dictionary<uint, Effect>();

    public EffectTable() {}

    public override void Load(string fileName)
    {
        string strTablePath = "Table/" + fileName;
        LoadFile_TXT(strTablePath);
    }

    /// <summary>
    /// On a miss, logs a warning and returns false, with data left at its default value.
    /// </summary>
    public bool GetData(uint ID, out Effect data)
    {
        if (!data_.TryGetValue(ID, out data))
        {
            Debug.LogWarning("None Game Data By ID" + ID);
            return false;
        }

        return true;
    }

    public override void Parse(string[] inputData)
    {
        int count = 0;

        Effect data = new Effect();
        {// 기본 정보
            data.ID = Convert.ToUInt32(inputData[count++]);
        }

        // buildInfo moves count past all the info blocks; on failure the row is dropped without
        // reading the remaining columns.
        if (!buildInfo(ref count, ref inputData, ref data))
        {
            return;
        }

        // These five columns follow the last info block, so their positions depend on
        // Effect.MAX_INFO.
        data.hitSoundFX = inputData[count++];
        data.durationVisualFX = inputData[count++];
        data.hitVisualFX = inputData[count++];
        data.hitTargetPositionIndex = Convert.ToInt32(inputData[count++]);
        data.durationTargetPositionIndex = Convert.ToInt32(inputData[count++]);

        data_.Add(data.ID, data);
    }

    /// <summary>
    /// Each block is five columns: type, value type, value, time and group. A type of 0 marks an
    /// empty block whose four other columns are skipped, which keeps later blocks aligned.
    /// </summary>
    private bool buildInfo(ref int count, ref string[] inputData, ref Effect data)
    {
        List<EffectInfo> listData = new List<EffectInfo>();

        for (int iCount = 0; iCount < Effect.MAX_INFO; iCount++)
        {
            int type = Convert.ToInt32(inputData[count++]);
            if (type == 0)
            {
                count += 4; // skip
                continue;
            }

            // The type packs two numbers: the hundreds give the EffectType and the last two digits
            // the sign code, e.g. 1203 gives EffectType 12 and code 3.
            int etype = type / 100;
            int efectType = type % 100;

            // EffectType must lie between 1 and 45.
            if (0 >= etype || 46 <= etype)
            {
                Debug.LogError("Effect.Type error : " + etype);
                return false;
            }
            if (Effect.SingFlagRangeMin > efectType || efectType > Effect.SingFlagRangeMax)
            {
                Debug.LogError("Effect.Info.SignFlag error : " + efectType);
                return false;
            }

            // Value types 0 to 12 are accepted.
            int valueType = Convert.ToInt32(inputData[count++]);
            if (0 > valueType || 13 <= valueType)
            {
                Debug.LogError("Effect.ValueType error : " + valueType);
                return false;
            }

            EffectInfo info = new EffectInfo();
            info.type = (EffectType)etype;
            info.valueType = (EffectValueType)valueType;
            info.value = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            info.effectTime = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            info.effectGroup = Convert.ToInt32(inputData[count++]);

            // Odd codes give SignFlag 0 and even codes give 1, e.g. code 3 gives (3-1)%2 = 0 and
            // code 4 gives 1. Codes 1 and 2 are Debuff and higher codes are Buff.
            info.signFlag = (EffectInfo.SignFlag)((efectType - 1) % 2);
            info.genus = (efectType > 2) ? EffectInfo.Genus.Buff : EffectInfo.Genus.Debuff;

            // The time picks the kind: exactly 0 means once, exactly -1 means permanent, and any
            // positive value means a duration. Any other negative, e.g. -2, rejects the row.
            if (info.effectTime == 0)
                info.kind = EffectInfo.Kind.Onece;
            else if (info.effectTime == -1)
                info.kind = EffectInfo.Kind.Permanence;
            else if (info.effectTime > 0)
                info.kind = EffectInfo.Kind.Duration;
            else
            {
                Debug.LogError("Effect effectTime error : " + info.effectTime);
                return false;
            }

            if (!checkValidKind(info))
            {
            }

            listData.Add(info);
        }

        // A row whose info blocks are all empty is rejected.
        int resultCount = listData.Count;
        if (0 >= resultCount)
        {
            Debug.LogError("Effect.Info.Count is : " + resultCount);
            return false;
        }

        data.infos = listData.ToArray();

        return true;
    }

    /// <summary>
    /// Maps each EffectType to the kinds it allows and returns false for any type not listed.
    /// </summary>
    private bool checkValidKind(EffectInfo info)
    {
        switch (info.type)
        {
            // Instant damage, MP and recovery effects allow once or duration.
            case EffectType.PhysicalDamage:
            case EffectType.MagicalDamage:
            case EffectType.DecreaseMP:
            case EffectType.DamageMP:
            case EffectType.RecoverHP:
            case EffectType.RecoverMP:
            {
                return (info.kind == EffectInfo.Kind.Onece || 
                        info.kind == EffectInfo.Kind.Duration);
            }
            case EffectType.ChangeCoolTime:
            {
                // For ChangeCoolTime the allowed kinds depend on the sign: Add allows once or
                // duration, the other sign permanence or duration.
                if(info.signFlag == EffectInfo.SignFlag.Add)
                {
                    return (info.kind == EffectInfo.Kind.Onece || 
                            info.kind == EffectInfo.Kind.Duration);
                }
                else
                {
                    return (info.kind == EffectInfo.Kind.Permanence || 
                            info.kind == EffectInfo.Kind.Duration);
                }
            }
            // Stat changes, reflection, absorption and immunities allow duration or permanent.
            case EffectType.ChangeMaxHP:
            case EffectType.ChangeMaxMP:
            case EffectType.PhysicalChangeAttackPoint:
            case EffectType.MagicalChangeAttackPoint:
            case EffectType.PhysicalChangeDefensePoint:
            case EffectType.MagicalChangeDefensePoint:
            case EffectType.ChangeCritical:
            case EffectType.ChangeCriticalRate:
            case EffectType.ChangeAttackSpeed:
            case EffectType.ChangeMoveSpeed:
            case EffectType.ReflectDamage:
            case EffectType.AbsorbTargetDamage:
            case EffectType.IgnoreStun:
            case EffectType.IgnoreSilence:
            case EffectType.IgnoreFreeze:
            case EffectType.IgnoreHorror:
            case EffectType.IgnoreSleep:
            case EffectType.IgnoreConfuse:
            {
                return (info.kind == EffectInfo.Kind.Duration ||
                        info.kind == EffectInfo.Kind.Permanence);
            }
            // Removal, revival and summon allow only once.
            case EffectType.RemoveBuffEffects:
            case EffectType.RemoveDebuffEffects:
            case EffectType.Revival:
            case EffectType.Summon:
            {
                return (info.kind == EffectInfo.Kind.Onece);
            }
            // Control states, shields and damage immunity allow only a duration.
            case EffectType.Stun:
            case EffectType.Silence:
            case EffectType.Freeze:
            case EffectType.Unbeatable:
            case EffectType.Horror:
            case EffectType.Sleep:
            case EffectType.Provoke:
            case EffectType.Confuse:
            case EffectType.Shield:
            case EffectType.IgnorePhysicalDamage:
            case EffectType.IgnoreMagicalDamage:
            {
                return (info.kind == EffectInfo.Kind.Duration);
            }
            default:
            {
                return false;
            }
        }
    }
}
