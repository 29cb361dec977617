/*
 * Loads skill definitions from a table under "Table/" and serves them by ID through GetData. Parse
 * walks one long row with a single running column index, which every build helper takes by ref and
 * moves past the columns it owns, so the helpers must run in the order shown. Each helper checks
 * its part and returns false on a bad value, and the row is then dropped. Targets and projectiles
 * look their effects up in the EffectTable held by GameFramework, so effect IDs only resolve if
 * that table is already loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class SkillTable : CSVParser
{
    /// <summary>
    /// Parsed skills by ID; a repeated ID makes Add throw.
    /// </summary>
    private Dictionary<uint, Skill> data_ = new Dictionary<uint, Skill>();

    public SkillTable() {}

    public override void Load(string fileName)
    {
        string strTablePath = "Table/" + fileName;
        LoadFile_TXT(strTablePath);
    }

    /// <summary>
    /// On a miss, logs a warning and returns false, with data left at its default value.
    /// </summary>
    public bool GetData(uint ID, out Skill data)
    {
        if (!data_.TryGetValue(ID, out data))
        {
			Debug.LogWarning("None Game Data By ID" + ID);
            return false;
        }
		
        return true;
    }

    /// <summary>
    /// Column order: ID, name ID, skill type, level, target blocks and casting range, mana type,
    /// cost, cool time, condition pairs and ratio, projectile header and blocks, sound, visual,
    /// animation flag, AI pairs, then push type and power, delay, icon, two position indexes,
    /// animation name, description, rank, cut-screen flag, cut type and cut description.
    /// </summary>
    public override void Parse(string[] inputData)
    {
        int count = 0;
        
        Skill data = new Skill();
        // 기본 정보
        {
            data.ID = Convert.ToUInt32(inputData[count++]);
            int nameID = Convert.ToInt32(inputData[count++]);
            data.Name = NameStringTable.GetNameString(nameID);
        }

        if (!buildSkillType(ref count, ref inputData, ref data)) 
        {
            return;
        }
        // 스킬 레벨
        data.skillLevel = Convert.ToInt32(inputData[count++]);

        if (!buildTarget(ref count, ref inputData, ref data)) 
        {
            return;
        }
        
        if (!buildManaType(ref count, ref inputData, ref data)) 
        {
            return;
        }

        data.manaCost = Convert.ToInt32(inputData[count++]);
        data.coolTime = Convert.ToInt32(inputData[count++]);

        if (!buildCondition(ref count, ref inputData, ref data)) 
        {
            return;
        }

        if (!buildProjectile(ref count, ref inputData, ref data)) 
        {
            return;
        }

        data.actionSoundFX = inputData[count++];
        data.actionVisualFX = inputData[count++];
        // Only the value 1 enables the animation; any other number leaves it off.
        data.playAnimation = (1 == Convert.ToInt32(inputData[count++]));

        if (!buildAI(ref count, ref inputData, ref data))
        {
            return;
        }
        
        data.pushType = (SkillPushType)Convert.ToInt32(inputData[count++]);
        data.pushPower = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
        data.skillDelay = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);

        data.skillIcon = inputData[count++];
        data.FXPositionIndex = Convert.ToInt32(inputData[count++]);
        data.hitVfxPositionIndex = Convert.ToInt32(inputData[count++]);
        data.animationName = inputData[count++];

        uint descriptionID = Convert.ToUInt32(inputData[count++]);
        data.desc = GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(descriptionID));

        data.rankPoint = Convert.ToInt32(inputData[count++]);
        // As with playAnimation, only 1 turns the cut screen on.
        data.useCutScreen = (Convert.ToInt32(inputData[count++]) == 1) ? true : false;
        int cutTypeID = Convert.ToInt32(inputData[count++]);
        data.cutSceenSkillTypeName = GameUtil.GetLineFeed(NameStringTable.GetNameString(cutTypeID));
        uint cutSkillDescriptionID = Convert.ToUInt32(inputData[count++]);
        data.cutSceenSkillDescription = GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(cutSkillDescriptionID));

        data.selfSkill = false;

        // A skill is self-targeted when its first target is MySelf or FriendsWithMe; buildTarget
        // has already required at least one target.
        int targetCount = data.targets.Length;
        if (targetCount > 0)
        {
            switch (data.targets[0].type)
            {
                case SkillTargetType.MySelf:
                case SkillTargetType.FriendsWithMe:
                    {
                        data.selfSkill = true;
                        break;
                    }
            }
        }

        data_.Add(data.ID, data);
    }

    /// <summary>
    /// Accepts skill types 1 to 4.
    /// </summary>
    private bool buildSkillType(ref int count, ref string[] inputData, ref Skill data) 
    {
        int type = Convert.ToInt32(inputData[count++]);
        if (0 < type && type < 5) 
        {
            data.skillType = (SkillType)type;
        }
        else 
        {
            Debug.LogError("Skill.SkillType is invalid : " + type);
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Accepts mana types 0 and 1.
    /// </summary>
    private bool buildManaType(ref int count, ref string[] inputData, ref Skill data) 
    {
        int type = Convert.ToInt32(inputData[count++]);
        if (0 <= type && type <= 1) 
        {
            data.manaType = (SkillManaType)type;
        }
        else 
        {
            Debug.LogError("Skill.ManaType is invalid : " + type);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads three header columns, then Skill.MAX_PROJECTILE blocks of 19 columns each.
    /// </summary>
    private bool buildProjectile(ref int count, ref string[] inputData, ref Skill data) 
    {
        bool isProjectileFly = false;
        // Any positive value marks the projectile as flying.
        if (Convert.ToInt32(inputData[count++]) > 0)
            isProjectileFly = true;

        data.isProjectileFly = isProjectileFly;
        data.projectileFlyMinSpeed = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
        data.indicatorType = (SkillIndicatorType)Convert.ToInt32(inputData[count++]);

        List<SkillProjectile> listData = new List<SkillProjectile>();

        bool result = true;
        for (int iCount = 0; iCount < Skill.MAX_PROJECTILE; iCount++) 
        {
            // The && short-circuits, so after the first failed block the remaining blocks are not
            // read and the method returns false.
            result = result && buildSingleProjectile(ref count, ref inputData, ref listData);
        }

        if (!result) 
        {
            return false;
        }

        // When every block is empty, projectiles stays unset.
        if (listData.Count > 0)
        {
            data.projectiles = listData.ToArray();
        }

        return true;
    }

    /// <summary>
    /// A block starts with its type: 0 marks an empty block whose 18 other columns are skipped,
    /// types 1 to 6 read all 18, and any other type returns false without a log.
    /// </summary>
    private bool buildSingleProjectile(ref int count, ref string[] inputData, ref List<SkillProjectile> listData)
    {
        int type = Convert.ToInt32(inputData[count++]);
        if (type == 0) 
        {
            count += 18; // skip
            return true;
        }
        
        if (0 < type && type < 7) 
        {
            SkillProjectile data = new SkillProjectile();
            data.type = (SkillProjectileType)type;
            data.angle = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.prjCnt = Convert.ToInt32(inputData[count++]);
            data.prjTraceType = (SkillProjectileTraceType)Convert.ToInt32(inputData[count++]);
            data.prjLifeType = (SkillProjectileLifeType)Convert.ToInt32(inputData[count++]);
            data.prjLifeValue = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.moveSpeed = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.hitSectionCnt = Convert.ToInt32(inputData[count++]);
            
            data.overLapHit = false;
            // Any positive value enables overlapping hits.
            if  (Convert.ToInt32(inputData[count++]) > 0)
            {
                data.overLapHit = true;
            }

            data.areaType = (SkillProjectileAreaType)Convert.ToInt32(inputData[count++]);
            data.rangeAngle = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.rangeRotateSpeed = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.unreachableAttackRange = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.attackBeginRange = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.attackEndRange = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
            data.attackRangeSectionCnt = Convert.ToInt32(inputData[count++]);
            
            data.isExcludePrevAttackRange = false;
            // Any positive value excludes the previous attack range.
            if  (Convert.ToInt32(inputData[count++]) > 0)
            {
                data.isExcludePrevAttackRange = true;
            }

            uint beginEffectID = Convert.ToUInt32(inputData[count++]);
            uint endEffectID = Convert.ToUInt32(inputData[count++]);

            // An unknown ID leaves its effect null, after GetData logs a warning. Both found gives
            // [begin, end], only begin gives [begin], and an end effect without a begin effect is
            // not kept, so effects stays unset.
            Effect beginEffect = null;
            Effect endEffect = null;
            GameFramework.Instance._EffectTable.GetData(beginEffectID, out beginEffect);
            GameFramework.Instance._EffectTable.GetData(endEffectID, out endEffect);

            if (beginEffect != null && endEffect != null)
            {
                data.effects = new Effect[2];
                data.effects[0] = beginEffect;
                data.effects[1] = endEffect;
            }
            else if (beginEffect != null)
            {
                data.effects = new Effect[1];
                data.effects[0] = beginEffect;
            }
            
            listData.Add(data);
        }
        else 
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads Skill.MAX_TARGET blocks of four columns: type, count, effect ID and range. Type 0
    /// skips the other three columns, and types 1 to 11 are accepted. The casting-range column
    /// follows the last block.
    /// </summary>
    private bool buildTarget(ref int count, ref string[] inputData, ref Skill data) 
    {
        List<SkillTarget> listData = new List<SkillTarget>();

        for (int iCount = 0; iCount < Skill.MAX_TARGET; iCount++)
        {
            int type = Convert.ToInt32(inputData[count++]);
            if (type == 0) 
            {
                count += 3; // skip
                continue;
            }

            if (0 < type && type < 12) 
            {
                SkillTarget target = new SkillTarget();
                target.type = (SkillTargetType)type;
                target.count = Convert.ToInt32(inputData[count++]);
                uint effType = Convert.ToUInt32(inputData[count++]);
                // A missing effect is logged, but the target is still kept with the effect the
                // lookup left.
                if (false == GameFramework.Instance._EffectTable.GetData(effType, out target.effect))
                {
                    Debug.LogError ("not found effect : " + effType);
                }
                target.effectRange = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);

                listData.Add(target);
            }
            else 
            {
                Debug.LogError("Skill.Target.Type is invalid : " + type);
                return false;
            }
        }

        // At least one target is required, and the casting range is read only after that check
        // passes.
        int resultCount = listData.Count;
        if (0 >= resultCount) 
        {
            Debug.LogError("Skill.Target.Count is : " + resultCount);
            return false;
        }

        data.targets = listData.ToArray();
        data.castingRange = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);

        return true;
    }

    /// <summary>
    /// Reads Skill.MAX_FIRE_CONDITION pairs of type and value: type 0 skips its value, types 1 to 5
    /// are kept, and other types reject the row.
    /// </summary>
    private bool buildCondition(ref int count, ref string[] inputData, ref Skill data) 
    {
        List<SkillCondition> listData = new List<SkillCondition>();

        for (int iCount = 0; iCount < Skill.MAX_FIRE_CONDITION; iCount++)
        {
            int type = Convert.ToInt32(inputData[count++]);
            if (type == 0) 
            {
                count++; // skip
                continue;
            }

            if (0 < type && type < 6) 
            {
                SkillCondition condition = new SkillCondition();
                condition.type = (SkillConditionType)type;
                condition.value = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
                listData.Add(condition);
            }
            else 
            {
                Debug.LogError("Skill.Target.Type is invalid : " + type);
                return false;
            }
        }

        int resultCount = listData.Count;
        // The ratio column is read only when some condition exists. Otherwise it is skipped,
        // except for ActiveToggle and PassiveFire skills, where count stays put and the next read
        // takes the column in the ratio position.
        if (0 < resultCount) 
        {
            data.conditions = listData.ToArray();
            data.conditionRatio = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
        }
        else 
        {
            if (data.skillType == SkillType.ActiveToggle ||
                data.skillType == SkillType.PassiveFire) {
            }
            else {
                count++;
            }
        }

        return true;
    }
    /// <summary>
    /// Reads Skill.MAX_AI pairs of type and value: type 0 skips its value and types 1 to 3 are
    /// kept. Unlike targets, having no AI entries is not an error, and AIs then stays unset.
    /// </summary>
    private bool buildAI(ref int count, ref string[] inputData, ref Skill data) 
    {
        List<SkillAI> listData = new List<SkillAI>();

        for (int iCount = 0; iCount < Skill.MAX_AI; iCount++)
        {
            int type = Convert.ToInt32(inputData[count++]);
            if (type == 0) 
            {
                count++; // skip
                continue;
            }

            if (0 < type && type <= 3) 
            {
                SkillAI AI = new SkillAI();
                AI.type = (SkillAIType)type;
                AI.value = Convert.ToSingle(inputData[count++], CultureInfo.InvariantCulture);
                listData.Add(AI);
            }
            else 
            {
                Debug.LogError("Skill.AI.Type is invalid : " + type);
                return false;
            }
        }

        int resultCount = listData.Count;
        if (0 < resultCount) 
        {
            data.AIs = listData.ToArray();
        }

        return true;
    }
}
