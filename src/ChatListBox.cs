using UnityEngine;



/// <summary>
/// Scrolling chat list. Each new line is placed below the previous one by hand instead of by the
/// grid, so lines of different heights stack without overlap.
/// </summary>
public class ChatListBox : MonoBehaviour 
{
	UIGrid m_kGrid;
	public GameObject m_kGridItem;
	public UIScrollView DragPanel;
	
	ChatListItem m_kGridItemInfo;
	public static ChatListBox m_kInst = null;
	
	
	/// <summary>
	/// Most recently added item, used as the anchor for placing the next one. Stays null until the
	/// first line is added.
	/// </summary>
	ChatListItem m_kLastItem = null;	// 마지막 아이템.
	
	
	public int MaxChatLine = 60;
	
	void Awake() 
	{
		m_kInst = this;
		
		m_kGrid = GetComponentInChildren<UIGrid>();
		m_kGridItemInfo = m_kGridItem.GetComponent<ChatListItem>();

		
	}
	// Use this for initialization
	void Start () 
	{
	}
	
	void OnEnable() 
	{
		m_kInst = this;

	}
	
	public void RefreshPosition()
	{
	
		m_kInst = this;
		if( m_kGrid == null )
		{
			return;
		}
		
		m_kGrid.Reposition();
		DragPanel.scrollWheelFactor = 1;
		DragPanel.Scroll(-0.4f);
	}
	
	public void AddChatItem(string text, bool bShowIcon=true, string strIconName=null, float fScaleFactor = 1f, ItemKey itemKey=null)
	{

		// The template's label is set to the new text before cloning, so the clone already carries
		// it. The template's height is also read below as the new line's height.
		m_kGridItemInfo.m_kText.text = text;

		// 테스트로 Add.
		GameObject newItem = NGUITools.AddChild( m_kGrid.gameObject, m_kGridItem );
		GlobalUtils.SetLayer(newItem, m_kGrid.gameObject.layer);

		// Slot 아이템 아이콘 부착.
		AttachSlotIcon(newItem.GetComponent<ChatListItem>().m_kText, itemKey);

		if (newItem == null) {
			return;
		}
		
		UIGrid ui_grid = m_kGrid.GetComponent<UIGrid>();
		if (ui_grid == null) {
			return;
		}
		
		// 실제 표시되는 텍스트의 높이는 Item마다 다를 수 있으므로, 이전 Item높이를 기반으로 위치를 잡도록 한다.
		float cell_height = ui_grid.cellHeight;
		int last_text_height = m_kGridItemInfo.m_kText.fontSize;
		Vector3 nextItemPosition = Vector3.zero;
		if(m_kLastItem != null)
		{
			last_text_height = m_kLastItem.m_kText.height; 	// UILabel.height는 실제 표시되는 텍스트의 높이를 의미한다. 여러 줄 인 경우도 포함한다.
			nextItemPosition = m_kLastItem.transform.localPosition;
		}
		
		// Step down by cellHeight plus half the extra height of both neighbours beyond one font
		// line. Example: cell 30, font 20, previous height 40, new height 20 gives a drop of 30 +
		// (60 - 40) * 0.5 = 40.
		nextItemPosition.y -= (cell_height + ((last_text_height + m_kGridItemInfo.m_kText.height) - (m_kGridItemInfo.m_kText.fontSize * 2)) * 0.5f);
		newItem.transform.localPosition = nextItemPosition;
		
		m_kLastItem = newItem.GetComponent<ChatListItem>();
		// 끝.
		

		DragPanel.Scroll( -1);
		DragPanel.UpdatePosition();
		
		

		// 아이콘 처리는 외부 파라미터를 통해 조절한다.
		if(bShowIcon == false)
		{
			Transform trIconBg = newItem.transform.Find("Icon");
			if(trIconBg != null)
			{
				trIconBg.gameObject.SetActive(false);
			}
		}
		else if(strIconName != null)
		{
			Transform trIcon = newItem.transform.Find("Icon");
			if(trIcon != null)
			{
				UISprite spIcon = trIcon.GetComponent<UISprite>();
				if(spIcon != null)
				{
					spIcon.spriteName = strIconName;
					
					int iconWidth = spIcon.width;
					int iconHeight = spIcon.height;
					
					iconWidth = (int)(iconWidth * fScaleFactor);
					iconHeight = (int)(iconHeight * fScaleFactor);
					
					spIcon.SetDimensions(iconWidth, iconHeight);
				}
				
			}
		}


		// Only one item is removed per call, so the count stays capped when lines are added one at
		// a time. Zero or less disables the cap.
		if(MaxChatLine > 0)
		{
			if(m_kGrid.gameObject.transform.childCount > MaxChatLine)
			{
				// The oldest line is child 0. DestroyImmediate removes it from childCount right
				// away, so the next check counts correctly.
				Transform kItem = m_kGrid.gameObject. transform.GetChild(0);
				m_kGrid.RemoveChild(kItem);
				DestroyImmediate(kItem.gameObject);
			}
		}
	}

	// Item 정보와 해당 Icon 정보를 부착한다.
	bool AttachSlotIcon(UILabel label, ItemKey itemKey)
	{
		if(label == null || string.IsNullOrEmpty(label.text))
			return false;

		if(null == itemKey || itemKey.TableID <= 0)
			return false;

		// <Tooltip>, </Tooltip> Parsing.
		string text = label.text;

		int startTooltip_index = text.IndexOf("<Tooltip>");
		if(startTooltip_index < 0)
			return false;
		
		text = text.Remove(startTooltip_index, "<Tooltip>".Length);
		
		// The end index is searched after the start tag is removed, so both indices refer to the
		// same cleaned text. A missing closing tag extends the span to the end.
		int endTooltip_index = text.IndexOf("</Tooltip>");
		if(endTooltip_index >= 0)
			text = text.Remove(endTooltip_index, "</Tooltip>".Length);
		else
			endTooltip_index = text.Length;

		string tooltipText = text.Substring(startTooltip_index, endTooltip_index - startTooltip_index);
		if(string.IsNullOrEmpty(tooltipText))
			return false;

		label.text = text;
		// end.

		// UILabel 영역에 충돌체를 추가하기 위해, UILabel의 정보를 알아오자.
		if (!AttachCollider(label, startTooltip_index, endTooltip_index)) {
			return false;
		}
		

		SlotIcon slotIcon = label.gameObject.AddComponent<SlotIcon>();
		
		slotIcon.UpdateTooltipInfo(itemKey, false, null, true, false);
		
		label.gameObject.AddComponent<UIDragScrollView>();
		
		return true;
	}
	
	/// <summary>
	/// Adds one BoxCollider for each glyph quad in [startIndex, endIndex), so only the tooltip text
	/// takes touches.
	/// </summary>
	bool AttachCollider(UILabel label, int startIndex, int endIndex)
	{
		if(label == null || string.IsNullOrEmpty(label.text) || string.IsNullOrEmpty(label.text.Substring(startIndex, endIndex - startIndex)))
			return false;

		string text = label.processedText;

		// NGUIText must hold this label's font settings before PrintCaretAndSelection measures
		// glyphs.
		label.UpdateNGUIText ();

		// Caret와 Selection 중 하나를 반드시 선택해야 위치 좌표를 알아올 수 있다.
		BetterList<Vector3> characterPosList = new BetterList<Vector3>();
		NGUIText.PrintCaretAndSelection(text, startIndex, endIndex, null, characterPosList);

		// UILabel의 Pivot Offset을 계산한다.
		Vector2 myOffset = label.pivotOffset;
		
		// Widget.Pivot이 Text를 기준으로 할 것인지 BackGround를 기준으로 할 것인지에 따라 기준 위치를 조정한다.
		float pivotOffsetX = Mathf.Round( Mathf.Lerp(0f, -label.width, myOffset.x) );
		
		// The glyph positions are shifted from text space to the label's pivot. When the printed
		// text is taller or shorter than the widget, the second term corrects the vertical
		// placement.
		float pivotOffsetY = Mathf.Round(	Mathf.Lerp((float)label.height, 0f, myOffset.y) 
			+ 	Mathf.Lerp(label.printedSize.y - label.height, 0f, myOffset.y) 
			);
		
		
		// 보정.
		for(int i = 0; i < characterPosList.size; i++)
		{
			characterPosList.buffer[i].x += pivotOffsetX;
			characterPosList.buffer[i].y += pivotOffsetY;
		}
		
		// 4개의 점(左上, 右上, 右下, 左下)을 기준으로 Polygon이 생성된다.
		// 또한 UILabel의 processedText속성을 사용해 Text속성을 변경하지 않았기 때문에 "Tooltip"등의 Tag는 배제된다.
		for(int i = 0; i < (characterPosList.size / 4); i++)
		{
			Vector3 leftUp = characterPosList[i * 4];
			Vector3 rightDown = characterPosList[i * 4 + 2];
			
			BoxCollider bc = label.gameObject.AddComponent<BoxCollider>();
			bc.center = (leftUp + rightDown) * 0.5f;
			bc.size = new Vector3(rightDown.x - leftUp.x, rightDown.y - leftUp.y, 0.1f);
		}
		
		return true;
	}
}
