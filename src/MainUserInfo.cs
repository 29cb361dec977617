/*
 * Shows a nickname, a profile picture and friendship points as "current / max", with the max read
 * from the global table. Start fills it for the local player. SetUserInfo swaps in another user's
 * name and picture and hides the points in friend view mode. The picture stays hidden until
 * LoadMyPic has finished.
 */
using UnityEngine;
using System.Collections;

public class MainUserInfo : MonoBehaviour
{
    public static MainUserInfo instance;

    public Texture defaultTexture;
    public UITexture urlTexturel;

    public UILabel nickLabel;
    public GameObject Group_FriendShipPoint;
    public UILabel pointLabel;

    // Use this for initialization
    void Start()
    {
        instance = this;
        urlTexturel.gameObject.SetActive(false);
        nickLabel.text = RecvGlobalValue.g_strUserNickName;

        GlobalData pData;
        GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FriendShip_Point_Max, out pData);

        // E.g. 1250 points with a max of 3000 shows "1,250 / 3,000". The table value is cast to
        // int, which drops any fraction.
        pointLabel.text = RecvGlobalValue.g_kRecvUserData.iFriendPoint.ToString("N0") + " / " + ((int)pData.Value).ToString("N0");
        StartCoroutine(LoadMyPic(RecvGlobalValue.g_kKakaoLocalData.profileImageUrl));
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void SetUserInfo(string nickname, string url)
    {
        nickLabel.text = nickname;
        StartCoroutine(LoadMyPic(url));

        // The points group is hidden whenever the main scene is in friend view mode.
        Group_FriendShipPoint.SetActive(!SceneMain.instance.m_bFriendViewMode);
    }

    public void UpdateUI()
    {
        GlobalData pData;
        GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FriendShip_Point_Max, out pData);

        pointLabel.text = RecvGlobalValue.g_kRecvUserData.iFriendPoint.ToString("N0") + " / " + ((int)pData.Value).ToString("N0");
    }

    IEnumerator LoadMyPic(string url)
    {
        // An empty URL leaves the picture hidden, and a failed download shows defaultTexture
        // instead.
        if (url != string.Empty)
        {
            WWW img = new WWW(url);

            // Yielding the WWW resumes the coroutine once the download is done.
            yield return img;

            if (img.error == null)
            {
                urlTexturel.mainTexture = img.texture;
            }
            else
            {
                urlTexturel.mainTexture = defaultTexture;
            }

            urlTexturel.gameObject.SetActive(true);
        }
    }
}
