/*
 * Unity panel that lists star-gathering rewards in a grid. On wake it registers with the
 * framework, finds the grid and sets its title. SetStarGathringRewardList clears the grid, adds
 * one item per reward sorted by table ID, marks the entry after the last claimed index, then lays
 * out the grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageRewardPanel : MonoBehaviour {

    public Transform m_transRewardItemPrefab;

    private UIGrid m_gridItemList;
    
    void Awake() {
        GameFramework.Instance.Panel_add(this.gameObject);        

        m_gridItemList = GameUtil.FindChildRecursiveType<UIGrid>(this.transform, "List_Reward/Grid");

        SetLabelString();
    }

    public void SetStarGathringRewardList() {
        // DestroyImmediate lowers childCount at once; a deferred Destroy would leave it unchanged
        // and the loop would never end.
        while (m_gridItemList.transform.childCount > 0) {
            DestroyImmediate(m_gridItemList.GetChild(0).gameObject);
        }
        
        // The grid is cleared even when the prefab is missing, so the panel shows empty.
        if (m_transRewardItemPrefab == null)
        {
            return;
        }

        List<StageRewardData> rewardList = new List<StageRewardData>();
        
        Dictionary<int, StageRewardData> stageRewardList = GameFramework.Instance._StageRewardTable.GetStageRewardList();
                    
        if(null != stageRewardList) {

            int starCount = GameUtil.GetStageStarCount(0);

            foreach (KeyValuePair<int, StageRewardData> kvp in stageRewardList) {
                rewardList.Add(kvp.Value);
            }

            // Ascending by table ID: IDs 3 and 5 compare as -2, so 3 comes first.
            rewardList.Sort(SortStageRewardData);

            for (int i = 0; i < rewardList.Count; i++) {
                bool isGet = false;
                // Items are named "01", "02" and so on by sorted position. If the last claimed
                // index is 2, the item with ID 3 is named "00" instead and gets isGet set to true.
                string objName = (i + 1).ToString("00");

                if (rewardList[i].m_iTableID == RecvGlobalValue.g_iLastGetStarGatheringRewardIndex + 1) {
                    objName = "00";
                    isGet = true;
                }

                Transform temp = UnityEngine.Object.Instantiate(m_transRewardItemPrefab) as Transform;
                temp.name = objName;
                GlobalUtils.SetLayer(temp.gameObject, m_gridItemList.gameObject.layer);
                temp.parent = m_gridItemList.transform;
                // Setting parent keeps the world scale, so the local scale is reset here.
                temp.localScale = Vector3.one;

                StageRewardItem itemScript = temp.GetComponent<StageRewardItem>();

                itemScript.SetStageRewardItem(rewardList[i], starCount, isGet);
            }
        }
        // This runs even when the table returns null, laying out the emptied grid.
        m_gridItemList.Reposition();
    }

    private int SortStageRewardData(StageRewardData a, StageRewardData b) {
        return a.m_iTableID - b.m_iTableID;
    }

    void OnButtonClose() {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }


    void CloseCallBack() {
        Destroy(this.gameObject);
    }

    void SetLabelString() {
        UILabel label_Title = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Title/Label_Title");
        GameUtil.SetLabelText(label_Title, StringManager.GetUIString(eUIString.UISTRING_STAGEREWARD_TITLE));
    }
}
