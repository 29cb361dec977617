/*
 * Serializable link from a Skill to its animation name and auto skill chance.
 */
using System;

[Serializable]
public class SkillData
{
    public Skill skill;

    public string animationName;

    public float autoSkillChance;
}
