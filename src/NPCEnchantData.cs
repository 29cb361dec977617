/// <summary>
/// Holds an id and a grade with arrays of stone counts and chance values.
/// </summary>
public class NPCEnchantData
{
    public uint id;

    public uint grade;

    public uint[] stonecount;

    public float[] chance;
}
