/*
 * Shows popup balloons at four corners and in several center layouts. Corner balloons close on
 * their own: AutoExit waits two seconds, fades the shared alpha panel over AlphaTime, then hides
 * them through OnClick, and any touch hides them sooner. Center balloons set ct_ballon, which
 * blocks both touch and OnClick dismissal, so only their buttons close them. The button handlers
 * hide the balloon through DynamicBallonMsg, then run the static callbacks stored there.
 */
using UnityEngine;
using System.Collections;

public class GlobalMessageBallon : MonoBehaviour
{
    public GameObject BottomLeftBallon;
    public GameObject BottomRightBallon;
    public GameObject TopLeftBallon;
    public GameObject TopRightBallon;
    public GameObject CenterBallon;
    public GameObject CenterBallonMsgSize;
    public GameObject CenterBallonTwoBtn;
    public GameObject CenterBallonTwoBtnIcon;
    public GameObject CenterBallonTwoBtnPivotMsg;

    public UIPanel alphaPanel;
    public UILabel lbl_btnleft = null;
    public UILabel lbl_btnright = null;
    public Transform btn_ct = null;
    public Transform btn_ct_Msg = null;
    public Transform btn_two = null;

    /// <summary>
    /// True while a center balloon is up; in this class only CenterClick clears it.
    /// </summary>
    bool ct_ballon = false;
    private float startTime = 0;
    private float nowTime = 0;
    private float AlphaTime = 1.0f;
    /// <summary>
    /// Set by AutoExit when the fade begins; Update drives the alpha only while it is true.
    /// </summary>
    private bool bAlphaColor = false;

    private void Awake()
    {
        SetLabelString();
    }

    void Update()
    {
        // Any touch on screen closes a corner balloon early, while center balloons ignore touches.
        if (!ct_ballon)
        {
            if (Input.touchCount > 0)
            {
                DynamicBallonMsg.HideBallonBox();
            }
        }

        if (bAlphaColor)
        {
            nowTime = Time.time;
            // Linear fade: 0.25 s into a 1 s fade gives alpha 0.75, and it reaches 0 once
            // AlphaTime has passed.
            float alphaValue = 1.0f - (nowTime - startTime) / AlphaTime;
            alphaPanel.alpha = alphaValue;
        }
    }

    void OnClick()
    {
        // Center balloons can't be dismissed here, so a running AutoExit that ends while one is
        // open hides nothing.
        if (ct_ballon == true)
            return;

        bAlphaColor = false;
        // Stops the fade and leaves the panel fully transparent.
        alphaPanel.alpha = 0f;

        CenterBallonMsgSize.transform.localPosition = Vector3.zero;
        DynamicBallonMsg.HideBallonBox();
    }

    void CenterClick()
    {
        // Cleared first, or OnClick would return early and the balloon would stay.
        ct_ballon = false;
        OnClick();

        if (DynamicBallonMsg.m_BtnFuncCenter != null)
        {
            DynamicBallonMsg.m_BtnFuncCenter();
        }

        // Cleared after running, so a stored center callback fires once.
        DynamicBallonMsg.m_BtnFuncCenter = null;
    }

    public void BottomLTSetData(string msg)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(BottomLeftBallon.transform, "Message");

        GameUtil.SetLabelText(lbl, msg);

        GameUtil.SetActive(BottomLeftBallon, true);

        // Each call starts its own timer, so two quick calls run two timers and the earlier one
        // hides the box after two seconds plus the fade.
        StartCoroutine(AutoExit());
    }

    public void BottomRTSetData(string msg)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(BottomRightBallon.transform, "Message");

        GameUtil.SetLabelText(lbl, msg);

        GameUtil.SetActive(BottomRightBallon, true);

        StartCoroutine(AutoExit());
    }

    public void TopLTSetData(string msg)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(TopLeftBallon.transform, "Message");

        GameUtil.SetLabelText(lbl, msg);

        GameUtil.SetActive(TopLeftBallon, true);

        StartCoroutine(AutoExit());
    }

    public void TopRTSetData(string msg)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(TopRightBallon.transform, "Message");

        GameUtil.SetLabelText(lbl, msg);

        GameUtil.SetActive(TopRightBallon, true);

        StartCoroutine(AutoExit());
    }

    public void CTSetData(string msg)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(CenterBallon.transform, "Message");
        GameUtil.SetLabelText(lbl, msg);

        GameUtil.SetActive(CenterBallon, true);

        // Marks a center balloon, so touches and AutoExit leave it open until a button is used.
        ct_ballon = true;
    }

    public void CTViewDataEtc(string msg)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonMsgSize.transform, "Message");

        GameUtil.SetLabelText(lbl, msg);
        GameUtil.SetActive(CenterBallonMsgSize, true);

        ct_ballon = true;
    }

    public void CTViewTwoBtn(string msg, string str_btnRight, string str_btnLeft)
    {
        UILabel lbl = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtn.transform, "Message");
        GameUtil.SetLabelText(lbl, msg);

        // Written through the inspector references, not a child search as in the icon and pivot
        // layouts. The right text comes first in the arguments.
        lbl_btnleft.text = str_btnLeft;
        lbl_btnright.text = str_btnRight;
        GameUtil.SetActive(CenterBallonTwoBtn, true);

        ct_ballon = true;
    }

    public void CTViewTwoBtnIcon(string msg, string str_btnRight, string str_btnLeft, string str_iconName)
    {
        UILabel lbl_message = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnIcon.transform, "Message");
        UILabel lbl_left = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnIcon.transform, "Button/Left/UILabel");
        UILabel lbl_right = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnIcon.transform, "Button/Right/UILabel");
        UISprite sp_left = GameUtil.FindChildRecursiveType<UISprite>(CenterBallonTwoBtnIcon.transform, "Button/Left/Icon");

        GameUtil.SetLabelText(lbl_message, msg);
        GameUtil.SetLabelText(lbl_left, str_btnLeft);
        GameUtil.SetLabelText(lbl_right, str_btnRight);
        // Only the left button gets an icon.
        GameUtil.SetUISprite(sp_left, str_iconName);

        GameUtil.SetActive(CenterBallonTwoBtnIcon, true);

        ct_ballon = true;
    }

    public void CTViewTwoBtnPivotMsg(string msg, string str_btnRight, string str_btnLeft, UIWidget.Pivot pivot)
    {
        UILabel lbl_message = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnPivotMsg.transform, "Message");
        UILabel lbl_left = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnPivotMsg.transform, "Button/Left/UILabel");
        UILabel lbl_right = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnPivotMsg.transform, "Button/Right/UILabel");

        GameUtil.SetLabelText(lbl_message, msg);
        lbl_message.pivot = pivot;

        GameUtil.SetLabelText(lbl_left, str_btnLeft);
        GameUtil.SetLabelText(lbl_right, str_btnRight);

        GameUtil.SetActive(CenterBallonTwoBtnPivotMsg, true);

        ct_ballon = true;
    }

    /// <summary>
    /// A corner balloon lives 2 seconds plus AlphaTime. startTime is taken when the fade begins, so
    /// Update measures the fade from there.
    /// </summary>
    public IEnumerator AutoExit()
    {
        yield return new WaitForSeconds(2.0f);
        bAlphaColor = true;
        startTime = Time.time;

        yield return new WaitForSeconds(AlphaTime);
        OnClick();
    }

    /// <summary>
    /// Hides first, then runs the right-button callback. Unlike CenterClick, it doesn't clear the
    /// stored callback.
    /// </summary>
    void OnClickRight()
    {
        DynamicBallonMsg.HideBallonBox();

        if (DynamicBallonMsg.m_BtnFunRight != null)
        {
            DynamicBallonMsg.m_BtnFunRight();
        }
    }

    void OnClickLeft()
    {
        DynamicBallonMsg.HideBallonBox();

        if (DynamicBallonMsg.m_BtnFunLeft != null)
        {
            DynamicBallonMsg.m_BtnFunLeft();
        }
    }
    /// <summary>
    /// Sets default OK and Cancel captions once in Awake, and later calls that pass button text
    /// replace them. The pivot layout gets no defaults here.
    /// </summary>
    private void SetLabelString()
    {
        UILabel lblOk = GameUtil.FindChildRecursiveType<UILabel>(CenterBallon.transform, "OkButton/UILabel");
        GameUtil.SetLabelText(lblOk, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK));

        UILabel lblMsgSize = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonMsgSize.transform, "OkButton/UILabel");
        GameUtil.SetLabelText(lblMsgSize, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK));

        UILabel lblTwoBtnLeft = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtn.transform, "Button/Left/UILabel");
        GameUtil.SetLabelText(lblTwoBtnLeft, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL));

        UILabel lblTwoBtnRight = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtn.transform, "Button/Right/UILabel");
        GameUtil.SetLabelText(lblTwoBtnRight, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK));

        UILabel lblTwoBtnIconLeft = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnIcon.transform, "Button/Left/UILabel");
        GameUtil.SetLabelText(lblTwoBtnIconLeft, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL));

        UILabel lblTwoBtnIconRight = GameUtil.FindChildRecursiveType<UILabel>(CenterBallonTwoBtnIcon.transform, "Button/Right/UILabel");
        GameUtil.SetLabelText(lblTwoBtnIconRight, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK));
    }
}
