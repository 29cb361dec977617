/*
 * Describes one NPC placed in a stage. NPCPositionDataCommon carries the values shared by a stage
 * row: difficulty, enchant, skill level, stage names, area and two Ability sets. NPCPositionData
 * adds the per-NPC table id, prefab grade, boss flag, level, scale and a dummy entity Header. The
 * ability property picks the boss or normal Ability from common using IsBoss. Ability.parse reads
 * five float strings starting at an offset and replaces any value at or below 0 with 1.0.
 */
using UnityEngine;
using System;
using System.Globalization;

// 추가컬럼 추가시 수정
public class NPCPositionDataCommon
{
    public int difficulty;
    public int enchant;
    public NPCPositionData.Ability abilityBoss;
    public NPCPositionData.Ability abilityNormal;

    /// <summary>
    /// The shared skill level starts at 1.
    /// </summary>
    public int skillLevel = 1;

    public string themaStageName;
    public string stageName;

    public int iArea;
    public bool useBaseAggroPoint_onlyBoss = true;
}

// 추가컬럼 추가시 수정
public class NPCPositionData
{
    public enum Header
    {
        Index = 0,
        Elevate,
        tStage,
        Stage,
        Enchant,
        skillLv,

        bossScale2,
        bossPfbs,
        bossAgr,

        /// <summary>
        /// bossHP through bossMD are 9 to 13 and nomalHP through nomalMD are 14 to 18, five
        /// consecutive numbers each, the same count that Ability.parse reads from one offset.
        /// </summary>
        bossHP,
        bossAtkD,
        bossAD,
        bossMagP,
        bossMD,


        nomalHP,
        nomalAtkD,
        nomalAD,
        nomalMagP,
        nomalMD,

        /// <summary>
        /// Each entity has four members, so EntityN is 19 + 4 × (N − 1): Entity1 is 19, Entity2 is
        /// 23 and Entity10 is 55.
        /// </summary>
        Entity1,
        LvEntity1,
        ScaleEntity1,
        PfbsEntity1,

        Entity2,
        LvEntity2,
        ScaleEntity2,
        PfbsEntity2,

        Entity3,
        LvEntity3,
        ScaleEntity3,
        PfbsEntity3,

        Entity4,
        LvEntity4,
        ScaleEntity4,
        PfbsEntity4,

        Entity5,
        LvEntity5,
        ScaleEntity5,
        PfbsEntity5,

        Entity6,
        LvEntity6,
        ScaleEntity6,
        PfbsEntity6,

        Entity7,
        LvEntity7,
        ScaleEntity7,
        PfbsEntity7,

        Entity8,
        LvEntity8,
        ScaleEntity8,
        PfbsEntity8,

        Entity9,
        LvEntity9,
        ScaleEntity9,
        PfbsEntity9,

        Entity10,
        LvEntity10,
        ScaleEntity10,
        PfbsEntity10,

        /// <summary>
        /// EntityBoss is 59 and LvEntityBoss is 60. GoldBox and LvGoldBox follow as 61 and 62, and
        /// neither has a scale or prefab member.
        /// </summary>
        EntityBoss,
        LvEntityBoss,

        GoldBox,
        LvGoldBox,
    }

    /// <summary>
    /// 12 is one more than DUMMY_ENTITY_GOLDBOX, so indexes 0 to 11 fall below it, with 10 and 11
    /// taken by the boss and gold box constants.
    /// </summary>
    public static int MAX_DUMMY_ENTITY = 12;
    public static int DUMMY_ENTITY_BOSS = 10;
    public static int DUMMY_ENTITY_GOLDBOX = 11;

    // common data
    public NPCPositionDataCommon common;

    // each value
    public int npcTableID;
    public int gradePrefab;

    /// <summary>
    /// Reads common on every call, so common must be set before ability is used; if common is null
    /// the getter throws NullReferenceException. A boss gets abilityBoss and any other NPC gets
    /// abilityNormal.
    /// </summary>
    public Ability ability { get { return IsBoss ? common.abilityBoss : common.abilityNormal; } }
    

    // dummy
    public bool IsBoss;
    public int npcLevel = 1;
    public float scale = 1.0f;
    /// <summary>
    /// Defaults to Header.Entity1.
    /// </summary>
    public Header dummyEntityName = Header.Entity1;


    public override string ToString()
    {
        // Joins level, scale and prefab grade, for example "3 / 1.5 / 2".
        return npcLevel + " / " + scale + " / " + gradePrefab;
    }

    public class Ability
    {
        public float HPRate;
        public float physicalAttackPointRate;
        public float physicalDefensePointRate;
        public float magicalAttackPointRate;
        public float magicalDefensePointRate;

        /// <summary>
        /// Reads inputData[offset] through inputData[offset + 4] in the order HP, physical attack,
        /// physical defense, magical attack, magical defense. offset is a local copy, so the
        /// caller's value does not move. A short array throws IndexOutOfRangeException, and
        /// non-numeric text throws FormatException.
        /// </summary>
        public void parse(string[] inputData, int offset)
        {
            // Values are read with the invariant culture, so values like 1.5 parse the same
            // on every locale.
            HPRate = Convert.ToSingle(inputData[offset++], CultureInfo.InvariantCulture);
            physicalAttackPointRate = Convert.ToSingle(inputData[offset++], CultureInfo.InvariantCulture);
            physicalDefensePointRate = Convert.ToSingle(inputData[offset++], CultureInfo.InvariantCulture);
            magicalAttackPointRate = Convert.ToSingle(inputData[offset++], CultureInfo.InvariantCulture);
            magicalDefensePointRate = Convert.ToSingle(inputData[offset++], CultureInfo.InvariantCulture);

            // Fix-ups run only after all five reads. For example, inputs "0", "-2" and "1.2" end
            // as 1.0, 1.0 and 1.2.
            ValueInterpolate(ref HPRate);
            ValueInterpolate(ref physicalAttackPointRate);
            ValueInterpolate(ref physicalDefensePointRate);
            ValueInterpolate(ref magicalAttackPointRate);
            ValueInterpolate(ref magicalDefensePointRate);
        }

        private static void ValueInterpolate(ref float ref_fValue)
        {
            // Zero and negative values become 1.0 and positive values are kept. NaN fails the
            // comparison, so it stays NaN.
            if (0 >= ref_fValue)
            {
                ref_fValue = 1.0f;
            }
        }

        public override string ToString()
        {
            return HPRate + " / "
                + physicalAttackPointRate + " / "
                + physicalDefensePointRate + " / "
                + magicalAttackPointRate + " / "
                + magicalDefensePointRate;
        }
    }
}
