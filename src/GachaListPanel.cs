/*
 * Shows a list of gacha items for one shop table entry. Awake stores the panel as the static
 * Instance, caches the grid transform, registers the panel with GameFramework and sets the
 * background label. SetGachaData rebuilds the grid from the dictionary that gachaNpcMap holds for
 * that id, and OnDestroy clears Instance.
 */
using UnityEngine;

public class GachaListPanel : MonoBehaviour 
{
    public static GachaListPanel Instance = null;
    public ShopGachaItem m_GachaItem;

    Transform GridTransform;        

    void Awake()
    {
        Instance = this;
        GridTransform = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_List/Grid");
        GameFramework.Instance.Panel_add(this.gameObject);
        SetLabelString();
    }

    public void SetGachaData(int iShopTableID)
    {
        System.Collections.Generic.Dictionary<int, UniqueInfo> dic = null;
        // An unknown id returns here, so any items already in the grid stay as they were.
        if (false == GameFramework.Instance._GachaListConverter.gachaNpcMap.TryGetValue((uint)iShopTableID, out dic))
            return;


        if (GridTransform == null)
            return;

        // DestroyImmediate removes each child at once; Destroy waits until the end of the frame,
        // so childCount would never fall and this loop would not end.
        while (GridTransform.childCount > 0)
            DestroyImmediate(GridTransform.GetChild(0).gameObject);

        foreach (System.Collections.Generic.KeyValuePair<int, UniqueInfo> item in dic)
        {
            ShopGachaItem go = Instantiate(m_GachaItem) as ShopGachaItem;
            // Each copy is parented with zero position and unit scale, and Reposition then lays
            // the items out in the grid.
            go.transform.parent = GridTransform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            

            go.SetGachaItem(item.Value);
        }

        GridTransform.GetComponent<UIGrid>().Reposition();
    }    

    void CallBackClose()
    {
        // This only clears Instance; the GameObject itself is not destroyed here.
        OnDestroy();
    }

    void OnClose()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void SetLabelString()
    {
        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BackGround/Label");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_SHOP_DETAIL_HIREHERO));
    }
}
