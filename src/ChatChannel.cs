/*
 * Lets the player pick a chat room number, with rooms grouped in blocks of 100. Awake derives the
 * highest room index from the chat server count times the rooms per server, builds one category
 * button per block and then hides the panel. Show preselects a room and opens the block for the
 * requested channel. Clicking a category rebuilds the room buttons for that block, and clicking a
 * room stores it in currChannel. OK writes the channel label on the parent ChattingPanel, swaps
 * back to GroupChat and connects to the chosen room. UIButtonMessage on each button sends clicks
 * to this object's handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatChannel : MonoBehaviour
{
    #region VARIABLE

    public GameObject category;
    public GameObject item;
    UIGrid categotyGrid;
    Transform itemList;
    UIGrid itemListGrid;

    int currChannel;
    public GameObject GroupChat;

    /// <summary>
    /// Holds one category button per block of 100 rooms, indexed by block number; Show picks from
    /// it by channel_no / 100.
    /// </summary>
    List<GameObject> List_Category;
    /// <summary>
    /// Highest zero-based room index, not the number of rooms.
    /// </summary>
    int AllChatRoomCount;
    #endregion

    void Awake()
    {
        itemList = transform.FindChild("Group_Channel");
        itemListGrid = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Channel/Grid");
        categotyGrid = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Category/Grid");

		// Example: 3 servers with 100 rooms each give 299, so rooms 0..299 exist.
		AllChatRoomCount = CalnoLia.ClientInfo.m_chatServerCount*CalnoLia.ClientInfo.m_iMaxRoomCount - 1;
 
        int minValue, maxValue;
        // Integer division gives the last block index: 299 / 100 = 2, so three categories are
        // built.
        int maxGroupCount = AllChatRoomCount / 100;
        List_Category = new List<GameObject>();
        for (int i = 0; i < Mathf.Max(maxGroupCount + 1); ++i)
        {
            GameObject group = (GameObject)Instantiate(category);
            group.transform.parent = categotyGrid.transform;
            group.transform.localScale = Vector3.one;

            Vector3 pos = Vector3.zero;
            // Each category sits one background-sprite height below the previous one.
            float prefab_size = category.transform.FindChild("Sprite_Background").GetComponent<UISprite>().height;
            pos.y = (float)i * -prefab_size;
            group.transform.localPosition = pos;
            
            group.GetComponent<ChatChannelCategory>().index = i;
            group.GetComponent<UIButtonMessage>().target = gameObject;
            group.transform.FindChild("Sprite_Check").GetComponent<UISprite>().alpha = 0f;
            
            // Labels are one-based, and the last block is cut at the room count. With 2 servers of
            // 70 rooms (139), the blocks read 1~100 and 101~140.
            minValue = (i * 100) + 1;
            maxValue = (i + 1) * 100;
            if (maxValue > (AllChatRoomCount + 1)) 
                maxValue = AllChatRoomCount+1;
            GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(group.transform, "Label"), minValue.ToString() + "~" + maxValue.ToString());
            
            List_Category.Add(group);
        }

        SetLabelString();

        categotyGrid.Reposition();

        gameObject.SetActive(false);
    }

    public void Show(int channel_no=0)
    {		
        // A room already joined (g_iGameRoomID not negative) takes precedence over the requested
        // channel as the preselected room.
        if (RecvGlobalValue.g_iGameRoomID >= 0)	currChannel = RecvGlobalValue.g_iGameRoomID;
        else currChannel = channel_no;

		// Block index from the requested channel; for example, 250 * 0.01 truncates to 2.
		int cat = (int) (channel_no * 0.01f);
		Debug.Log(cat.ToString());
        OnCategoryClick( List_Category[cat] );

        //Tutorial
        UICamera.genericEventHandler = itemList.gameObject;
        UIScrollView scrollView = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "Group_Category");
        if (scrollView != null)
        {
            scrollView.RestrictWithinBounds(false);
        }
        //Tutorial
    }

    void OnCategoryClick(GameObject obj)
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        obj.GetComponent<UIToggle>().value = true;
        SetItem(obj.GetComponent<ChatChannelCategory>().index);
    }

    void OnChannelItemClick(GameObject obj)
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        obj.GetComponent<UIToggle>().value = true;
        currChannel = obj.GetComponent<ChatChannelItem>().Channel_Number;
    }

    /// <summary>
    /// Rebuilds the room buttons for one block. Room i runs from category_index*100 up to, but not
    /// including, the cap at AllChatRoomCount+1; each button is named with three digits and
    /// labelled i+1. Block 1 of the 139 example yields rooms 100..139, labelled 101..140.
    /// </summary>
    void SetItem(int category_index)
    {
        int minValue = category_index * 100;
        int maxValue = (category_index + 1) * 100;
        if (maxValue > (AllChatRoomCount + 1)) maxValue = AllChatRoomCount + 1;

        // clear Item
        ChatChannelItem[] children = itemListGrid.GetComponentsInChildren<ChatChannelItem>(true);
        foreach (ChatChannelItem item in children)
        {
            // DestroyImmediate removes the old rows at once, so the Reposition below does not lay
            // them out alongside the new ones.
            DestroyImmediate(item.gameObject);
        }

        // create Item
        for (int i = minValue; i < maxValue; ++i)
        {
            GameObject sub_item = (GameObject)Instantiate(item);
            sub_item.transform.parent = itemListGrid.transform;
            sub_item.name = i.ToString("000");
            sub_item.transform.localScale = Vector3.one;
            sub_item.GetComponent<ChatChannelItem>().Channel_Number = i;

            sub_item.GetComponent<UIButtonMessage>().target = gameObject;
            sub_item.transform.FindChild("Sprite_Check").GetComponent<UISprite>().alpha = 0f;

            GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(sub_item.transform, "Label_No"), (i+1).ToString());

            if (GameManager.g_bGameStart)
            {
                NGUITools.SetLayer(sub_item, LayerMask.NameToLayer("UI_Tutorial"));
            }
            // The stored channel is re-toggled whenever its block is rebuilt, so the selection
            // survives switching categories.
            if (currChannel == i)
            {
                OnChannelItemClick(sub_item);
            }
        }
        itemListGrid.Reposition();

        UIScrollView scrollView = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "Group_Channel");
        if (scrollView != null)
        {
            scrollView.RestrictWithinBounds(false);
        }
    }

    void OnButtonOk()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        
        string label = StringManager.GetUIString(eUIString.UISTRING_CHAT_CHANNEL);
        // The displayed number is one-based: room 0 shows as channel 1.
        string converted_label = string.Format(label, (currChannel+1).ToString());

        transform.parent.GetComponent<ChattingPanel>().label_Channel.text =converted_label;
        gameObject.SetActive(false);
        GroupChat.SetActive(true);

        // Connects using the zero-based room index.
        AsyncUpdate.ConnectChatServerSmart(currChannel);
        
    }

    void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        gameObject.SetActive(false);
        GroupChat.SetActive(true);
        // Hands NGUI's generic events back to the parent, undoing the redirect to the room list
        // that Show sets.
        UICamera.genericEventHandler = transform.parent.gameObject;
    }
    #region Label
    void SetLabelString()
    {
        UILabel labelOk = GameUtil.FindChildRecursiveType<UILabel>(transform, "Anchor_Bottom/Button_Ok/Label");
        GameUtil.SetLabelText(labelOk, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        UILabel labelClose = GameUtil.FindChildRecursiveType<UILabel>(transform, "Anchor_Bottom/Button_Close/Label");
        GameUtil.SetLabelText(labelClose, StringManager.GetUIString(eUIString.UISTRING_BUTTON7));
    }
    #endregion
}
