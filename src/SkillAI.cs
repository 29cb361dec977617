/// <summary>
/// Pairs a SkillAIType with a float value.
/// </summary>
public class SkillAI
{
    public SkillAIType type;
    public float value;
}
