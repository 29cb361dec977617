/// <summary>
/// Holds one guide row: id, category, two type values, layout type, description ids and image
/// names.
/// </summary>
public class GrowGuideData
{
    public int ID;

    public int Category;

    public int Type1;

    public int Type2;

    public int LayoutType;

    public int[] DescriptionID;

    public string[] ImageName;
}
