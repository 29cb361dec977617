/*
 * Decides whether a scroll-list entry is near enough to its parent panel's clip area to stay
 * active, and switches its GameObject on or off to match. The item's center comes from its
 * BoxCollider or, failing that, from the NGUI widget bounds. That center is compared against the
 * clip rectangle, shifted by the panel's clip offset, only along the axes the parent UIScrollView
 * moves on.
 */
using UnityEngine;

public class ClippingScrollItem : MonoBehaviour {
	public ClippingScrollItem () {
	}

	public void ActiveByClipping() {
		gameObject.SetActive(IsClippingByPanel());
	}

	public bool IsClippingByPanel() {
		UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
		// With no clipping panel, no scroll view or empty widget bounds, the item is treated as
		// visible and is left active.
		if (panel == null) return true;
		if (panel.clipping == UIDrawCall.Clipping.None) return true;
		
		UIScrollView scrollView = panel.GetComponent<UIScrollView>();
		if (scrollView == null) return true;
		
		Vector3 localCenter = Vector3.zero;
		BoxCollider b = GetComponent<BoxCollider>();
		if (b != null) {
			localCenter = b.center;
		} else {
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, true);
			if (bounds.size == Vector3.zero) return true;
			localCenter = bounds.center;
		}
		
		float panelBoundsMinX = panel.baseClipRegion.x - panel.baseClipRegion.z * 0.5f + panel.clipOffset.x;
		float panelBoundsMaxX = panel.baseClipRegion.x + panel.baseClipRegion.z * 0.5f + panel.clipOffset.x;
		float panelBoundsMaxY = panel.baseClipRegion.y + panel.baseClipRegion.w * 0.5f + panel.clipOffset.y;
		float panelBoundsMinY = panel.baseClipRegion.y - panel.baseClipRegion.w * 0.5f + panel.clipOffset.y;
		
		Vector3 delta = transform.position - panel.transform.position;
		// The item's span reaches a full clip width or height on each side of its computed center.
		// With a 400-wide clip region, for example, the item stays active until that center is
		// more than 400 units past either edge.
		float boundsMinX = transform.localPosition.x + localCenter.x - panel.baseClipRegion.z + delta.x;
		float boundsMaxX = transform.localPosition.x + localCenter.x + panel.baseClipRegion.z + delta.x;
		float boundsMaxY = transform.localPosition.y + localCenter.y + panel.baseClipRegion.w + delta.y;
		float boundsMinY = transform.localPosition.y + localCenter.y - panel.baseClipRegion.w + delta.y;
		
		bool active = false;
		switch (scrollView.movement) {
			case UIScrollView.Movement.Horizontal :
				active = boundsMaxX > panelBoundsMinX && boundsMinX < panelBoundsMaxX;
				break;
			case UIScrollView.Movement.Vertical :
				active = boundsMinY < panelBoundsMaxY && boundsMaxY > panelBoundsMinY;
				break;
			case UIScrollView.Movement.Unrestricted :
				active = (boundsMaxX > panelBoundsMinX && boundsMinX < panelBoundsMaxX &&
					boundsMinY < panelBoundsMaxY && boundsMaxY > panelBoundsMinY);
				break;
		}
		
		return active;
	}
}
