/*
 * Shows a single, shared message balloon built from one prefab: each Show method loads the prefab
 * on demand, destroys any balloon already open, instantiates a new one and fills it through one of
 * the GlobalMessageBallon view setters. The button callbacks are kept in static fields so the
 * balloon's buttons can read them after the Show call returns. SetObjectTransform then parents the
 * instance under m_TransformRoot, scales it and registers it with GameFramework as a panel.
 * HideBallonBox reverses that registration, and m_TransformRoot must be set beforehand or nothing
 * is shown.
 */
using UnityEngine;

public class DynamicBallonMsg : MonoBehaviour
{
    /// <summary>
    /// Parent for every balloon instance; while it is null, every Show method returns without
    /// creating anything.
    /// </summary>
    static public Transform m_TransformRoot;     
    static GlobalMessageBallon m_BallonBoxPrefab = null;

    /// <summary>
    /// Used only for off-center placement, to turn the mouse position into a world point.
    /// </summary>
    public static Camera m_camera;
    /// <summary>
    /// The one live balloon; each Show method hides it first, so at most one exists at a time.
    /// </summary>
    static GlobalMessageBallon m_BallonObject = null;
    public static ButtonCallbackFun m_BtnFunLeft = null;
    public static ButtonCallbackFun m_BtnFunRight = null;
    public static ButtonCallbackFun m_BtnFuncCenter = null;

    /// <summary>
    /// Loads the prefab only once; later calls keep the cached reference.
    /// </summary>
    public static void Init()
    {
        if (m_BallonBoxPrefab == null)
        {
            m_BallonBoxPrefab = ResourceManager.Load<GlobalMessageBallon>("LocalWidget/GlobalMessageBallon", false);
        }
    }

    /// <summary>
    /// Looks up the text for a message id, filling in experience figures for the experience-help
    /// message before showing it as a balloon.
    /// </summary>
    public static void ShowBallonBox(eGameMessage eMessage, bool center = true, ButtonCallbackFun nextfunc=null, bool bTop=false)
    {
        string str = StringManager.GetGameMessage(eMessage);

        if (eMessage == eGameMessage.MESSAGE_BALLON_HELP_EXP)
        {
            int _curLevel = GameUtil.GetLevel(GameFramework.Instance.PlayerKey.TableID);
            // The next level is clamped at the hero level cap: with a cap of 60, level 10 gives 11
            // but level 60 stays 60.
            int _nextLevel = _curLevel >= GameUtil.GetGlobalHeroMaxLevel() ? _curLevel : _curLevel + 1;

            TargetEXP _curExp;
            // A level with no table row is treated as needing 0 experience rather than failing.
            if (GameFramework.Instance._TargetEXPTable.GetData((uint)_curLevel, out _curExp) == false)
            {
                _curExp.HeroExp = 0;
            }

            TargetEXP _nextExp;
            if (GameFramework.Instance._TargetEXPTable.GetData((uint)_nextLevel, out _nextExp) == false)
            {
                _nextExp.HeroExp = 0;
            }

            // The message text is a format string: slot 0 receives the player's current experience
            // and slot 1 the experience target of the next level.
            str = string.Format(str, GameFramework.Instance.PlayerKey.EXP, _nextExp.HeroExp);
        }

        ShowBallonBox(str, center, nextfunc, bTop);
    }

    /// <summary>
    /// A null message shows nothing and leaves any open balloon in place.
    /// </summary>
    public static void ShowBallonBox(string _message, bool center = true, ButtonCallbackFun nextfunc = null, bool bTop=false)
    {
        var _msg = _message;

        if (_msg != null)
        {
            // 변환 문자
            _msg = _msg.ToString().Replace("\\n", "\n");
            // Literal "\n" pairs become real line breaks first, and only then is every remaining
            // backslash stripped; in the reverse order "\n" would collapse to a bare "n".
            _msg = _msg.ToString().Replace("\\", string.Empty);

            SetBallonBox(_msg, center, nextfunc, bTop);
        }
    }

    /// <summary>
    /// Places the balloon either centered or next to the mouse, choosing one of four corner layouts
    /// from the cursor's side and the bTop flag.
    /// </summary>
    static void SetBallonBox(string msg, bool center, ButtonCallbackFun nextfunc, bool bTop=false)
    {        
        if (m_BallonBoxPrefab == null)
        {
            Init();
        }

        if (m_TransformRoot == null)
            return;
        
        HideBallonBox();
        
        m_BallonObject = Instantiate(m_BallonBoxPrefab) as GlobalMessageBallon;
        
        if (m_BallonObject == null)
        {
            Debug.LogError("m_BallonObject == null");
            return;
        }
        
        // Only the center callback is stored here; the left and right callbacks keep whatever an
        // earlier two-button call set.
        m_BtnFuncCenter = nextfunc;

        if (center)
        {
            m_BallonObject.CTSetData(msg);
        }
        else
        {
            // 마우스가 있는 부분을 좌표로 바꾸어 주고, 해상도 변경 및 좌표계 변경
            Vector3 mPos = Input.mousePosition;
            // Measures the mouse's distance from the top of the screen and subtracts it from the
            // camera's pixel height, so the top edges line up; with Screen.height 720, pixelHeight
            // 360 and mouse y 500, the y used is 360 - 220 = 140.
            Vector3 WorldPos = m_camera.ScreenToWorldPoint(new Vector3(mPos.x, m_camera.pixelHeight - (Screen.height - mPos.y), m_camera.nearClipPlane));
            mPos = new Vector3(WorldPos.x, WorldPos.y, 0);
            // The instance has no parent yet, so this is effectively a world position; reparenting
            // later keeps that world position.
            m_BallonObject.transform.localPosition = mPos;
            
            if (bTop)
            {
                // A cursor left of world x = 0 gets the left-side layout and any other cursor gets
                // the right-side one, for example so the balloon stays on screen.
                if (WorldPos.x < 0)
                    m_BallonObject.TopLTSetData(msg);
                else
                    m_BallonObject.TopRTSetData(msg);
            }
            else
            {
                if (WorldPos.x < 0)
                    m_BallonObject.BottomLTSetData(msg);
                else
                    m_BallonObject.BottomRTSetData(msg);
            }
        }

        SetObjectTransform();
    }

    /// <summary>
    /// Shows a centered balloon whose text first passes through GameUtil.GetLineFeed instead of the
    /// backslash handling used by ShowBallonBox.
    /// </summary>
    public static void ShowBallonBoxCenter(string msg, ButtonCallbackFun nextfunc = null)
    {
        if (m_BallonBoxPrefab == null)
        {
            Init();
        }

        if (m_TransformRoot == null)
            return;

        HideBallonBox();
        m_BtnFuncCenter = nextfunc;
        
        m_BallonObject = Instantiate(m_BallonBoxPrefab) as GlobalMessageBallon;
        if (m_BallonObject == null)
        {
            Debug.LogError("m_BallonObject == null");
            return;
        }

        string strMessage = GameUtil.GetLineFeed(msg);
        m_BallonObject.CTViewDataEtc(strMessage);
        
        SetObjectTransform();
    }

    public static void ShowBallonBoxTwoBtn(string msg, string str_btnLeft, string str_btnRight, ButtonCallbackFun bcf_btnLeft=null, ButtonCallbackFun bcf_btnRight=null)
    {
        if (m_BallonBoxPrefab == null)
        {
            Init();
        }

        if (m_TransformRoot == null)
            return;

        DynamicBallonMsg.HideBallonBox();
        m_BallonObject = Instantiate(m_BallonBoxPrefab) as GlobalMessageBallon;

        if (m_BallonObject == null)
        {
            Debug.LogError("m_BallonObject == null");
            return;
        }

        m_BtnFunLeft = bcf_btnLeft;
        m_BtnFunRight = bcf_btnRight;

        // The right label is passed before the left one.
        m_BallonObject.CTViewTwoBtn(msg, str_btnRight, str_btnLeft);

        SetObjectTransform();
    }

    public static void ShowBallonBoxTwoBtnIcon(string msg, string str_btnLeft, string str_btnRight, string str_iconName, ButtonCallbackFun bcf_btnLeft = null, ButtonCallbackFun bcf_btnRight = null)
    {
        if (m_BallonBoxPrefab == null)
        {
            Init();
        }

        if (m_TransformRoot == null)
            return;

        DynamicBallonMsg.HideBallonBox();
        m_BallonObject = Instantiate(m_BallonBoxPrefab) as GlobalMessageBallon;

        if (m_BallonObject == null)
        {
            Debug.LogError("m_BallonObject == null");
            return;
        }

        m_BtnFunLeft = bcf_btnLeft;
        m_BtnFunRight = bcf_btnRight;

        m_BallonObject.CTViewTwoBtnIcon(msg, str_btnRight, str_btnLeft, str_iconName);

        SetObjectTransform();
    }

    public static void ShowBallonBoxTwoBtnPivotMsg(string msg, string str_btnLeft, string str_btnRight, UIWidget.Pivot pivot, ButtonCallbackFun bcf_btnLeft = null, ButtonCallbackFun bcf_btnRight = null)
    {
        if (m_BallonBoxPrefab == null)
        {
            Init();
        }

        if (m_TransformRoot == null)
            return;

        DynamicBallonMsg.HideBallonBox();
        m_BallonObject = Instantiate(m_BallonBoxPrefab) as GlobalMessageBallon;

        if (m_BallonObject == null)
        {
            Debug.LogError("m_BallonObject == null");
            return;
        }

        m_BtnFunLeft = bcf_btnLeft;
        m_BtnFunRight = bcf_btnRight;

        m_BallonObject.CTViewTwoBtnPivotMsg(msg, str_btnRight, str_btnLeft, pivot);

        SetObjectTransform();
    }

    /// <summary>
    /// Must run after m_BallonObject has been created, since it dereferences it without a check.
    /// </summary>
    static void SetObjectTransform()
    {
        m_BallonObject.transform.parent = m_TransformRoot;
        m_BallonObject.transform.localScale = Vector3.one;

        // Outside the loading scene the balloon is enlarged to 1.5x and keeps its position; in the
        // loading scene it stays at scale 1 and is moved to the root's origin.
        if (Application.loadedLevelName != "SceneLoading")
        {
            m_BallonObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
        else
        {
            m_BallonObject.transform.localPosition = Vector3.zero;
        }

        GameFramework.Instance.Panel_add(m_BallonObject.gameObject);
    }

    /// <summary>
    /// Safe to call when nothing is open; otherwise it closes the panel registration, destroys the
    /// object and clears the reference.
    /// </summary>
    public static void HideBallonBox()
    {
        if (m_BallonObject != null)
        {
            GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            Destroy(m_BallonObject.gameObject);
            m_BallonObject = null;
        }
    }

    /// <summary>
    /// Opens the grow guide only if the top menu exists, but closes the balloon in either case.
    /// </summary>
    public static void ShowGrowGuide()
    {
        if (TopMenuPanel.instance != null)
        {
            TopMenuPanel.instance.OpenGrowGuide();
        }
        DynamicBallonMsg.HideBallonBox();
    }
}
