/// <summary>
/// Describes one projectile setup of a skill: type, angle, count, wait time, trace and life rules,
/// move speed, hit sections and overlap, an area with angle, rotation and attack ranges, and the
/// Effects it applies.
/// </summary>
public class SkillProjectile
{
    public SkillProjectileType type;
    public float angle;
    public int prjCnt;
    public float waitMaxTime;

    public SkillProjectileTraceType prjTraceType;
    public SkillProjectileLifeType prjLifeType;
    public float prjLifeValue;

    public float moveSpeed;

    public int hitSectionCnt;
    public bool overLapHit;

    public SkillProjectileAreaType areaType;
    public float rangeAngle;
    public float rangeRotateSpeed;
    public float unreachableAttackRange;
    public float attackBeginRange;
    public float attackEndRange;
    public int attackRangeSectionCnt;
    public bool isExcludePrevAttackRange;

    public Effect[] effects;
}
