/// <summary>
/// Holds one effect row: an ID, its EffectInfo entries, and the names of the hit sound, duration
/// VFX and hit VFX, with target position indexes.
/// </summary>
public class EffectField
{
    public uint ID;
    public EffectInfo[] infos;

    public string     hitSoundFX;
    public string     durationVisualFX;
    public string       hitVisualFX;
    public int          hitTargetPositionIndex;
    public int          durationTargetPositionIndex;
}
