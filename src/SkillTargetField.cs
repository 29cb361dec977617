/// <summary>
/// Holds one skill target: type, count, applied Effect and effect range.
/// </summary>
public class SkillTargetField
{
    public SkillTargetType type;
    public int count;

    public Effect effect;
    public float effectRange;
}
