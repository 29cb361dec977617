// Stands in for the native web view component (WebViewObject): nothing is drawn or loaded; it keeps the visibility it is given.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public bool visibility;

	public void Init() { visibility = false; }
	public void LoadURL(string url) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool visibility) { this.visibility = visibility; }
}
