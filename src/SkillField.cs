/// <summary>
/// Holds one skill row: type and level, targets, casting range, mana type and cost, cooldown,
/// conditions with a ratio, projectile flight and indicator settings, sound and visual effect
/// names, AI entries, push values, delay, icon, animation, rank point and cut-scene text.
/// </summary>
public class SkillField
{
    public uint ID;
    public SkillType skillType;
    public int skillLevel;
    public SkillTarget[] targets;
    public float castingRange;
    public SkillManaType manaType;
    public int manaCost;
    public int coolTime;
    
    /// <summary>
    /// The array fields, such as targets, conditions, projectiles and AIs, have no initializer and
    /// stay null until assigned.
    /// </summary>
    public SkillCondition[] conditions;
    public float conditionRatio;

    public bool isProjectileFly;

    public float             projectileFlyMinSpeed;
    public float             projectileFlyMaxSpeed;

    public SkillIndicatorType  indicatorType;
    public SkillProjectile[]   projectiles;

    public string actionSoundFX;
    public string actionVisualFX;

    public bool playAnimation;   // 캐스팅 모션을 재생 하는 옵션 ( 0:재생  1:미재생 )

    public SkillAI[] AIs;

    public float pushPower;
    public SkillPushType pushType;

    public float skillDelay;
    public string skillIcon;  // Skill아이콘의 이름
    public int FXPositionIndex;
    public int hitVfxPositionIndex;

    public string animationName;

    public int rankPoint;

    public bool useCutScreen;

    public string cutSceenSkillTypeName;  
    public string cutSceenSkillDescription;
}
