/*
 * Re-checks the visibility of every ClippingScrollItem beneath this object whenever the list
 * moves. If a UIPanel sits on the same object, its onClipMove callback drives the refresh.
 * Otherwise scroll and drag events, received as UICamera's generic event handler, drive it, and
 * hasPanel keeps the two paths from both running.
 */
using UnityEngine;

public class ClippingScrollView : MonoBehaviour
{
	private bool hasPanel;

	public ClippingScrollView () {
	}

	void Start() {
		// The previous generic handler is kept in a global so OnDestroy can put it back.
		GlobalUtils.g_kOldgenericEventHandler = UICamera.genericEventHandler;
    	UICamera.genericEventHandler = this.gameObject;
		
		UIPanel panel = transform.GetComponent<UIPanel>();
		if (panel != null) {
			hasPanel = true;
			panel.onClipMove = OnPanelClipping;
		}
	}

    void OnDestroy()
    {
        UICamera.genericEventHandler = GlobalUtils.g_kOldgenericEventHandler;
    }

	void OnScroll()
	{
		if (hasPanel) return;
		
		// Inactive children are included because ActiveByClipping may have hidden them; without
		// true, a hidden item would never be reactivated.
		ClippingScrollItem[] cClippingScrollItems = GetComponentsInChildren<ClippingScrollItem>(true);
		foreach(ClippingScrollItem cClippingScrollItem in cClippingScrollItems)
		{
			cClippingScrollItem.ActiveByClipping();
		}
	}
	
	void OnDrag()
	{
		if (hasPanel) return;
		
		ClippingScrollItem[] cClippingScrollItems = GetComponentsInChildren<ClippingScrollItem>(true);
		foreach(ClippingScrollItem cClippingScrollItem in cClippingScrollItems)
		{
			cClippingScrollItem.ActiveByClipping();
		}
	}
	
	void OnPanelClipping(UIPanel _panel) {
		if (!hasPanel) return;
		
		ClippingScrollItem[] cClippingScrollItems = GetComponentsInChildren<ClippingScrollItem>(true);
		foreach(ClippingScrollItem cClippingScrollItem in cClippingScrollItems)
		{
			cClippingScrollItem.ActiveByClipping();
		}
	}
}
