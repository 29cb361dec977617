/// <summary>
/// Holds one loading display row: id, category, layout type, description ids and image names.
/// </summary>
public class LoadingDisplayData
{
    public int ID;

    public int Category;

    public int LayoutType;

    public int[] DescriptionID;

    public string[] ImageName;
}
