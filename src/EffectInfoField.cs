/// <summary>
/// Holds one effect entry: type, value type, value, effect time and group.
/// </summary>
public class EffectInfoField
{
    public EffectType type;
    public EffectValueType valueType;
    public float value;
    public float effectTime;
    public int effectGroup;
}
