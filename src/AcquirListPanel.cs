/*
 * Builds a scrollable list of acquisition entries for one NPC, weapon or armor table ID. Awake
 * registers the panel with GameFramework, caches the scroll view and grid, and sets the localized
 * title and help text. SetAquireList then reads the record's acquire-link array and spawns one
 * prefab row per positive entry, passing each value to its row through SendMessage. Closing goes
 * through GameFramework.Panel_close, and CloseCallBack destroys the panel object.
 */
using UnityEngine;

public class AcquirListPanel : MonoBehaviour 
{
	//--------------------------------------------------------------------------
	public Transform m_transListItemPrefab = null;
	
	//--------------------------------------------------------------------------
	UIScrollView			m_scItemList;
	UIGrid 					m_gridItemList;

	//--------------------------------------------------------------------------
	void Awake()
	{
		GameFramework.Instance.Panel_add(gameObject);

		m_scItemList = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "List");
		m_gridItemList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "List/Grid");

		SetLabelString();
	}
	//--------------------------------------------------------------------------
	public void SetAquireList(int tableID)
	{
		int[] iAcquires = null;
		// The table type derived from the ID picks which table is read. Any other type, or a
		// failed lookup, leaves iAcquires null, so no rows are created and only the grid is
		// repositioned.
		TableType type = GameFramework.Instance.GetTableType((uint)tableID);
		switch(type)
		{
			case TableType._NPC:
			{
				NPCData data;
				if( GameFramework.Instance._NPCTable.GetDataFromTableID(tableID, out data) )
				{
					iAcquires = data.arr_iAcquireLink;
				}
			}
			break;

			case TableType._Weapon:
			{
				WeaponData data;
				if( GameFramework.Instance._WeaponTable.GetData((uint)tableID, out data) )
				{
					iAcquires = data.arr_iAcquireLink;
				}
			}
			break;
			
			case TableType._Armor:
			{
				ArmorData data;
				if( GameFramework.Instance._ArmorTable.GetData((uint)tableID, out data) )
				{
					iAcquires = data.arr_iAcquireLink;
				}
			}
			break;
		}

        bool bAdd = false;
		if( iAcquires != null )
		{
            for (int i = 0; i < iAcquires.Length; i++)
            {
                // Zero and negative links are skipped, so an array such as {12, 0, 7} produces two
                // rows.
                if (iAcquires[i] > 0)
                {
                    Transform transItem = Instantiate(m_transListItemPrefab) as Transform; 
                    GlobalUtils.SetLayer(transItem.gameObject, gameObject.layer);     
                    transItem.parent = m_gridItemList.transform;
                    transItem.localScale = Vector3.one;
                    // DontRequireReceiver keeps Unity from logging an error when the row prefab
                    // has no SetAcquireItem method.
                    transItem.SendMessage("SetAcquireItem", iAcquires[i], SendMessageOptions.DontRequireReceiver);
                    
                    // This runs for the first row only. The grid is laid out and the scroll view
                    // reset, then the grid's local y is shifted by the UIPanel clip offset y that
                    // remains after the reset.
                    if (!bAdd)
                    {
                        bAdd = true;
                        m_gridItemList.Reposition();
                        m_scItemList.ResetPosition();
                        Vector3 pos = m_gridItemList.transform.localPosition;
                        m_gridItemList.transform.localPosition = new Vector3(pos.x, pos.y + m_scItemList.GetComponent<UIPanel>().clipOffset.y, pos.z);
                    }
                }
            }
        }
		
		// A final layout pass places the rows added after the first one.
		m_gridItemList.Reposition();
	}
	//--------------------------------------------------------------------------
	void OnButtonClose()
	{
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}
	//--------------------------------------------------------------------------
	void CloseCallBack()
	{
		Destroy(gameObject);
	}

    void SetLabelString()
	{
		UILabel labelTitle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Title");
		GameUtil.SetLabelText(labelTitle, StringManager.GetUIString(eUIString.UISTRING_GET_INFO));

		UILabel labelText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Explain");
		GameUtil.SetLabelText(labelText, StringManager.GetUIString(eUIString.UISTRING_ACQPOS_HELPTEXT));
	}
}
