/*
 * Shows a guide image chosen by index, downloaded at runtime into a texture, and when closed tells
 * the server the guide was seen before running the caller's follow-up. Awake bails out by
 * destroying itself when GameManager.instance is null; otherwise it publishes the static instance,
 * caches the texture and fills the labels. SetNoviceGuide must follow Awake: it checks its inputs,
 * stores the callback, starts the download and registers the panel with GameFramework. The shared
 * RecvGlobalValue.g_bPacketLoad flag marks a request in flight, is set before sending and is
 * cleared by both reply handlers.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public delegate void NoviceGuideCloseNextFunc();
public class NoviceGuidePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; stays null when Awake destroyed the object for lack
    /// of a GameManager.
    /// </summary>
    public static NoviceGuidePanel instance = null;

    private enum NoviceButtonIndex
    {
        Ok = 0,
        PartyStatus = 1,
        HeroStatus = 2,
    }

    private const string NoviceImgURLFormat = "http://images.example/guide/newuser_gl/FailStage{0}.png";

    /// <summary>
    /// Runs only after a successful server reply, then is cleared so it fires at most once.
    /// </summary>
    private NoviceGuideCloseNextFunc CloseNextFunc = null;
    private UITexture m_textureNoviceGuide;
    private Transform m_transGameOverGuide;

    void Awake()
    {
        if (GameManager.instance == null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        m_textureNoviceGuide = transform.Find("Texture_NoviceGuide").GetComponent<UITexture>();
        SetLabelString();
    }

    public void SetNoviceGuide(long NoviceGuideIndex, Transform _transGameOverGuide, NoviceGuideCloseNextFunc func)
    {
        // Accepts 0 through g_iNoviceGuideMaxCount inclusive; anything else destroys the panel
        // before it is registered or loads an image.
        if (NoviceGuideIndex < 0 || NoviceGuideIndex > RecvGlobalValue.g_iNoviceGuideMaxCount)
        {
            Destroy(gameObject);
            return;
        }

        m_transGameOverGuide = _transGameOverGuide;
        if (m_transGameOverGuide == null)
        {
            Destroy(gameObject);
            return;
        }

        CloseNextFunc = func;

        StartCoroutine(LoadImg(NoviceGuideIndex));
        // Registration happens only after both checks pass, so a rejected panel never reaches the
        // framework's panel list.
        GameFramework.Instance.Panel_add(gameObject);
    }

    void OnButtonClose()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    void CloseCallBack()
    {
        // Ignores the close while another request is pending, so repeated clicks cannot send a
        // second packet.
        if (RecvGlobalValue.g_bPacketLoad == true)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

        Send_Packet_OptionChange();
    }

    void SetLabelString()
    {
        UILabel Label_Title = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
        GameUtil.SetLabelText(Label_Title, StringManager.GetUIString(eUIString.UISTRING_NOVICEGUIDE_TITLE));

        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Ok/Label");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
    }

    IEnumerator LoadImg( long NoviceGuideIndex )
    {
        // The index fills the {0} slot, so index 3 yields a path ending in FailStage3.png.
        string url = string.Format(NoviceImgURLFormat, NoviceGuideIndex.ToString());
        WWW img = new WWW(url);
        yield return img;
        // On a download error the texture is left unchanged and the coroutine simply ends.
        if (img.error == null)
        {
            m_textureNoviceGuide.mainTexture = img.texture;
        }
        else
        {
            yield break;
        }

        yield return null;
    }

    #region GAME_SERVER

    void Send_Packet_OptionChange()
    {
        // With networking off nothing is sent, so the flag does not advance, the callback does not
        // run and the panel stays open.
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            DataLoadingIcon.ShowLoadingIcon(true, LayerMask.NameToLayer("Tooltip"));
            RecvGlobalValue.g_bPacketLoad = true;

            string packetCmd = "Packet_OptionChange";

            JSONObject jsonData = new JSONObject();
            jsonData.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonData.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonData.Add("SESSION", RecvGlobalValue.g_iSessionID);

            jsonData.Add("TYPE", (int)OptionPanelType.OPEN_NOVICEGUIDE);
            // Sends the next value of the flag; on success the local copy is incremented to match,
            // so 2 is sent as 3 and then becomes 3.
            jsonData.Add("VALUE", RecvGlobalValue.g_babyUser_flag + 1);

            string jsonString = jsonData.ToString();
            WebPacketModule.kInst.SendPacket(packetCmd, jsonString, Recv_Packet_OptionChange, Recv_Packet_OptionChange_Fail, true, true);
        }
    }

    void Recv_Packet_OptionChange(string packet)
    {
        Debug.Log(packet);

        DataLoadingIcon.ShowLoadingIcon(false, -100);
        RecvGlobalValue.g_bPacketLoad = false;

        JSONObject jsonData = JSONObject.Parse(packet);
        if (jsonData != null)
        {
            int packetResult = (int)jsonData.GetNumber("result");
            if (packetResult == (int)ePacket.SUCCESS)
            {
                if (jsonData.ContainsKey("resultsend"))
                {
                    int iResultSend = (int)jsonData.GetNumber("resultsend");
                    // A positive resultsend turns on the top menu's new-mail icon.
                    if (iResultSend > 0)
                        TopMenuPanel.ShowMailNewIcon(true);
                }

                RecvGlobalValue.g_babyUser_flag++;

                // The follow-up runs before the panel is destroyed; other result codes leave the
                // panel open and the callback stored.
                if (CloseNextFunc != null) CloseNextFunc();
                CloseNextFunc = null;

                Destroy(gameObject);
            }
            else if (packetResult == (int)ePacket.SUCCESS_PLATFORM_EXCEPTION) // 실패 - 플랫폼 예외처리
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (packetResult == (int)ePacket.FAIL_INCORRENT_SESSION) // login fail, user & other device
            {
                // goto title & login process.
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
        }
    }

    void Recv_Packet_OptionChange_Fail(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        RecvGlobalValue.g_bPacketLoad = false;

        // The retry calls the same sender again, which rebuilds the request from the current
        // global values.
        GameFramework.Instance.RetryCall(Send_Packet_OptionChange);
    }

    #endregion GAME_SERVER

    void OnDestroy()
    {
        instance = null;
    }

}
