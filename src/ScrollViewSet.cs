/// <summary>
/// Holds a grid, scroll view and panel together as plain public fields.
/// </summary>
internal class ScrollViewSet {
    public UIGrid grid;
    public UIScrollView view;
    public UIPanel panel;
}
