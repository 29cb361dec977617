/// <summary>
/// Pairs a SkillConditionType with a float value.
/// </summary>
public class SkillConditionField
{
    public SkillConditionType type;
    public float value;
}
