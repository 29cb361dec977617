/*
 * Drives a recycled scrolling list of friends who are not in the game. A small pool of child rows
 * is moved down the grid and refilled from kakaoData_NonGameFriend_list as the panel scrolls, so
 * there is no need for one row per friend. Awake measures the clip window in grid cells and hooks
 * the panel's clip-move event, which asks each row to re-check its visibility. SetItemData moves
 * one row by whole pool lengths and copies that friend's fields into it.
 */
using System.Collections.Generic;
using UnityEngine;
using static KakaoFriends;


public class FriendItem_Active : MonoBehaviour
{
    public List<Friend> kakaoData_NonGameFriend_list = null;
    /// <summary>
    /// Static, so every instance shares this texture cache.
    /// </summary>
    public static Dictionary<int, Texture> dic_profile = null;

    public float FirstPositionY;
    public float topPos;
    public float bottomPos;

    private bool activeItemByClipping = true;
    private bool InviteListClearInDestroy = true;

    private void Awake()
    {
        FirstPositionY = transform.localPosition.y;
        // Two cells plus 5 units; with cellHeight 100 this gives 205.
        topPos = (transform.GetComponent<UIGrid>().cellHeight * 2) + 5.0f;
        float checkPos = -transform.GetComponent<UIPanel>().baseClipRegion.w;
        bottomPos = 0;

        // Steps down a cell at a time until past the clip height: with cellHeight 100 and height
        // 450, bottomPos goes 0, -100 … -500, then 195 more is taken off below, giving -695.
        while (bottomPos > checkPos)
        {
            bottomPos -= transform.GetComponent<UIGrid>().cellHeight;
        }

        bottomPos -= (transform.GetComponent<UIGrid>().cellHeight * 2) - 5.0f;

        UIPanel panel = transform.GetComponent<UIPanel>();
        // Assigned, not added, so a handler already on onClipMove is replaced.
        panel.onClipMove = OnPanelClipping;
    }

    private void OnDestroy()
    {
        // Destroying any one list clears the shared cache for all of them, and the forced
        // collection reclaims the textures at once.
        if (InviteListClearInDestroy)
        {
            if (dic_profile != null)
            {
                dic_profile.Clear();
                dic_profile = null;
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
    }

    private void DeleteClippingOutObject()
    {
        // Walks backwards because DestroyImmediate detaches the child at once, which would shift
        // later indices in a forward loop. With the Awake example (-695, 205, 100), rows below y
        // -800 go.
        for (int i = this.transform.childCount - 1; i >= 0; --i)
        {
            if (this.transform.GetChild(i).localPosition.y < bottomPos - topPos + this.transform.GetComponent<UIGrid>().cellHeight)
            {
                GameObject.DestroyImmediate(this.transform.GetChild(i).gameObject);
            }
        }
    }

    void OnPanelClipping(UIPanel _panel)
    {
        if (activeItemByClipping)
        {
            // Includes inactive rows, so a row hidden earlier can turn itself back on.
            foreach (FriendListItem item in this.GetComponentsInChildren<FriendListItem>(true))
            {
                item.ActiveByClipping();
            }
        }
    }

    public void SetItemData(FriendListItem m_item, int returnValue, int friendType)
    {
        int ActiveListCount = kakaoData_NonGameFriend_list.Count;   //리스트 개수
        int ItemCount = this.transform.childCount;                  //아이템 개수

        // With 10 rows, row 3 and returnValue 1 becomes entry 13. Row 3 and returnValue -1 gives
        // -7, which is rejected and leaves the row untouched.
        int ListID = m_item.ListID + (returnValue * ItemCount);

        if (ListID < 0 || ListID >= ActiveListCount)
            return;

        Vector3 temp_pos;
        temp_pos = new Vector3();
        // Rows stack downward, so entry 13 with cellHeight 100 sits at y -1300.
        temp_pos.y = -(this.transform.GetComponent<UIGrid>().cellHeight * ListID);
        m_item.transform.localPosition = temp_pos;

        m_item.transform.name = ListID.ToString();
        // Cleared so the new entry's profile image loads instead of the old one staying.
        m_item.imageLoadOk = false;
        m_item.ListID = ListID;
        m_item.userKey = 0;
        m_item.userName = kakaoData_NonGameFriend_list[ListID].nickname;
        m_item.messageBlocking = kakaoData_NonGameFriend_list[ListID].messageBlocked;
        m_item.isSupportedDevice = kakaoData_NonGameFriend_list[ListID].supportedDevice;
        m_item.message = string.Empty;
        m_item.ImgURL = kakaoData_NonGameFriend_list[ListID].profileImageUrl;
        m_item.tab = friendType;
        m_item.KakaoID = kakaoData_NonGameFriend_list[ListID].userid;
        m_item.kakaoNickname = string.Empty;
        m_item.GuildID = 0;
        // Runs last, after every field for the new entry is set.
        m_item.setItem();
    }
}
