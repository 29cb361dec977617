/*
 * Friends dialog. Awake finds the scroll grid and sets the dialog type, which sets the title. For
 * the friends type it also clears the grid and creates one list item per app friend. The close
 * handler destroys the whole dialog.
 */
using UnityEngine;

using System.Collections.Generic;

public class DialogCommon : MonoBehaviour
{

    public UILabel _TitleLabel;
    private eDialogType m_eDialogType;

    public GameObject FriendItem;
    public Transform m_grid;


    void Awake()
    {
        // Runs before Start, so the grid is looked up here before the dialog is set up.
        m_grid = transform.FindChild("Body/ScrollArea/Grid");
        SetDialogType(eDialogType.DIALOG_FRIENDS);  
    }

    void Start()
    {
        m_grid = transform.FindChild("Body/ScrollArea/Grid");
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClickClose()
    {
        Destroy(gameObject);
    }

    void SetDialogType( eDialogType eType )
    {
        m_eDialogType = eType;
        RefreshTitle();
    }

    void RefreshTitle()
    {
        switch(m_eDialogType)
        {
            case eDialogType.DIALOG_FRIENDS:
                _TitleLabel.text = StringManager.GetUIString(eUIString.UISTRING_TITLE2);
                // The grid's cell width is taken from the height of the friend item's background
                // sprite.
                m_grid.GetComponent<UIGrid>().cellWidth = FriendItem.transform.FindChild("Background").GetComponent<UISprite>().height;

                if (m_grid.childCount > 0)
                {
                    // Destroy is deferred until the end of the frame, so childCount stays fixed
                    // during this loop and indexing by i reaches every existing child.
                    for (int i = 0; i < m_grid.childCount; i++)
                    {
                        Destroy(m_grid.GetChild(i).gameObject);
                    }
                }

                GameFramework.Instance.SDK_Warring("KaKao SDK Delete RefreshTitle()", true);
                friendLoad();
                break;

            case eDialogType.DIALOG_PVP:
                _TitleLabel.text = StringManager.GetUIString(eUIString.UISTRING_TITLE3);
                break;

        }
    }

    
    void friendLoad()
    {
        // 카카오 소셜 프렌즈 리스트 =========================================================================================
        List<KakaoFriends.Friend> kakaoFriendsList = KakaoFriends.Instance.appFriends;
        for (int i = 0; i < kakaoFriendsList.Count; i++)
        {
            // Items are created without a parent. Each one receives m_grid before setItem runs,
            // along with the friend's name, blocking flag and image URL.
            GameObject item = Instantiate(this.FriendItem, Vector3.zero, Quaternion.identity) as GameObject;
            FriendListItem friendinfo = item.GetComponent<FriendListItem>();
            friendinfo.userName = kakaoFriendsList[i].nickname;
            friendinfo.messageBlocking = kakaoFriendsList[i].messageBlocked;
            friendinfo.ImgURL = kakaoFriendsList[i].profileImageUrl; // profileImageURL
            friendinfo.m_grid = m_grid;
            friendinfo.setItem();
        }
    }

}
