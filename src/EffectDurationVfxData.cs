/// <summary>
/// Links an effect code, type and sign flag to a duration VFX name, a priority, a target index and
/// an effect string.
/// </summary>
public class EffectDurationVfxData
{
    public int effectCode;

    public EffectType type;

    public EffectInfo.SignFlag signFlag;

    public string durationVfx;

    public int priority;

    public int vfxTargetIndex;

    public string effectString;
}
