using UnityEngine;

// 스크롤뷰에 넣을 아이템임.
public class ScrollItemParts : MonoBehaviour
{
    //서버가 넘겨준 genericID (Party에 있는 구조체)
    protected long nItemIndex = -1;
    /// <summary>
    /// Both values stay -1 until assigned.
    /// </summary>
    protected int nItemTable = -1;


    public long ItemIndex
    {
        get { return nItemIndex; }
        set { nItemIndex = value; }
    }

    public int ItemTableID
    {
        get { return nItemTable; }
        set { nItemTable = value; }
    }

    /// <summary>
    /// 스크롤 뷰 밖에 있는 아이템을 끈다. 안에 들어온 아이템을 켜준다.
    /// </summary>
    public void ActiveByClipping()
    {
        // Deactivates this object whenever it falls outside the parent panel's clip region.
        this.gameObject.SetActive(IsClippingByPanel());
    }

    /// <summary>
    /// 아이템이 패널의 클리핑 영역 안에 보이는지 여부를 리턴하는 함수
    /// </summary>
    bool IsClippingByPanel()
    {
		// Only the direct parent is checked for a UIPanel; with no panel, no clipping or no
		// collider the item counts as visible.
		UIPanel uiPanel = this.transform.parent.GetComponent<UIPanel>();
		if(uiPanel == null)
			return true;
		
		if(uiPanel.clipping == UIDrawCall.Clipping.None)
			return true;

		BoxCollider col = this.GetComponent<BoxCollider>();
		if(col == null)
			return true;

		float panelTop		= uiPanel.baseClipRegion.y + uiPanel.clipOffset.y + uiPanel.baseClipRegion.w*0.5f;
		float panelBottom	= uiPanel.baseClipRegion.y + uiPanel.clipOffset.y - uiPanel.baseClipRegion.w*0.5f;
		// The item is padded by the full clip height above and below, so it stays active up to one
		// clip height beyond the edge. For example, with a clip centered at y 0 and height 400, an
		// item stays active from y -600 up to 600.
		float unitTop		= this.transform.localPosition.y + col.center.y + uiPanel.baseClipRegion.w;
		float unitBottom	= this.transform.localPosition.y + col.center.y - uiPanel.baseClipRegion.w;

		return unitBottom < panelTop && unitTop > panelBottom;
    }
}
