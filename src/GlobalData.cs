//----------------------------------------
public class GlobalData
{
    /// <summary>
    /// All three fields start at zero; nothing here links Value to ValueInt.
    /// </summary>
    public uint  ID = 0;
    public float Value = 0;
    public int   ValueInt = 0;
}
