/*
 * Fills a scroll list with one row per entry in the set table, flagging each row by whether its
 * key matches the setTableID of any entry in the framework's synergy list. Awake registers the
 * panel, finds the scroll view and grid and sets the title; Start then rebuilds the rows. All old
 * grid children are removed first, and after every row is created the grid is repositioned and the
 * scroll view reset once.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcSetDetailListPanel : MonoBehaviour
{
    /// <summary>
    /// Row prefab; when it is null the grid is still emptied but no rows are made.
    /// </summary>
    public GameObject m_objSetDetailListItem;

    UIScrollView m_scList;
	UIGrid m_gridListObject;
    
    void Awake()
    {
        GameFramework.Instance.Panel_add(gameObject);

        m_scList = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "Group_List");
		m_gridListObject = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_List/Grid");

        SetLabelText();
    }

    void Start()
    {
        SetListItem();
    }

    void SetListItem()
    {
        // 한번만 리포지션 돌리자.
        bool bFirst = false;

        Transform tm = m_gridListObject.transform;
        // DestroyImmediate detaches the child at once, so childCount shrinks each pass; deferred
        // destruction would leave the count unchanged and never end the loop.
        while (tm.childCount > 0)
        {
            GameObject.DestroyImmediate(tm.GetChild(0).gameObject);
        }

        if (m_objSetDetailListItem != null)
        {
     
			Dictionary<uint, SetData> pMap = GameFramework.Instance._SetTable.GetDataMap();
			if (pMap != null)
			{
                foreach (KeyValuePair<uint, SetData> pSetDataPair in pMap)
				{
                    // 세트 획득 조건 확인.
                    bool bCondition = false;
                    // Linear search for each set, so the work grows with set count times synergy
                    // count.
                    foreach ( SynergyInfo sSyngeryInfo in GameFramework.Instance.synergyInfoList )
                    {
                        if (pSetDataPair.Key == sSyngeryInfo.setTableID)
                        {
                            bCondition = true;
                            break;
                        }
                    }


                    GameObject pListItemObj = (GameObject)GameObject.Instantiate(m_objSetDetailListItem);
					
	                GlobalUtils.SetLayer(pListItemObj, m_gridListObject.gameObject.layer);
	
	                Transform ObjectTransform = pListItemObj.transform;
	                ObjectTransform.parent = m_gridListObject.transform;
	                ObjectTransform.localScale = Vector3.one;
					
					NpcSetDetailListItem pListItem = pListItemObj.GetComponent<NpcSetDetailListItem>();
					// Adds the row script when the prefab lacks it, so SetItem always has a
					// target.
					if (pListItem == null)
					{
						pListItem = pListItemObj.AddComponent<NpcSetDetailListItem>();
					}
                    pListItem.SetItem(pSetDataPair.Value, bCondition);
                }

                // Repositioning is done once, after every row is added, and the grid is
                // shifted by the clip offset so the list starts at the top.
                if (bFirst == false)
                {
                    bFirst = true;
                    m_gridListObject.Reposition();

                    m_scList.ResetPosition();

                    Vector3 listTm = m_gridListObject.transform.localPosition;
                    // Adds the panel's clip offset to the grid's y, e.g. a grid at y 0 with a clip
                    // offset of -40 moves to y -40.
                    m_gridListObject.transform.localPosition = new Vector3( listTm.x, listTm.y + m_scList.GetComponent<UIPanel>().clipOffset.y, listTm.z );
                }
            }
        }
    }

    void OnButtonClose()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// Destroys the panel object itself.
    /// </summary>
    void CloseCallBack()
    {
        Destroy(gameObject);
    }

    void SetLabelText()
    {
        UILabel ui = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
        GameUtil.SetLabelText(ui, StringManager.GetUIString(eUIString.UISTRING_NPC_SET_TITLE));
    }
}
