// Stands in for the native web view component (WebViewObject): nothing is drawn; the page, margins and visibility it is given are kept.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public int marginLeft, marginTop, marginRight, marginBottom;
	public bool visibility;

	public void Init() { visibility = false; }
	public void LoadURL(string url) { this.url = url; }
	public void SetMargins(int left, int top, int right, int bottom) { marginLeft = left; marginTop = top; marginRight = right; marginBottom = bottom; }
	public void SetVisibility(bool visibility) { this.visibility = visibility; }
}
