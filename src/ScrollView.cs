/*
 * Plain holder for a scroll view's root object, grid transform, panel and NGUI components.
 */
using UnityEngine;

class ScrollView
{
    public GameObject View;
    public Transform scrollGrid;
	public UIPanel m_scrollPanel;
	public UIScrollView m_scrollGridview;
	public UIGrid m_scrollGrid;
}
