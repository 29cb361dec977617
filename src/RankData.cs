/*
 * Holds rank bounds for one Type as minValues and maxValues arrays, with rankCount a static shared
 * value of 10.
 */
using System;

public class RankData
{
    public enum Type
    {
        None = 0,
        HP = 1,
        Defense = 2,
        Attack = 3,
        Score = 4,
        SkillLevel = 5,
        Count = 6,
    }

    public static int rankCount = 10;

    public uint id = 0;

    public Type type;

    public int[] minValues;

    public int[] maxValues;
}
