/*
 * Shows a single icon message box with one or two buttons from a prefab loaded either by path or
 * from an asset bundle. Each Show call goes through CreateSingleIconBox, which drops the previous
 * box and all stored callbacks before instantiating a new one. The caller's callbacks are then
 * written to static fields, and the box is parented under m_TransformRoot and registered with
 * GameFramework as a panel. Nothing is shown while m_TransformRoot is null.
 */
using UnityEngine;

public class DynamicSingleIconMsg : MonoBehaviour
{
    public static Transform m_TransformRoot;

    static GameObject m_SingleIconBoxPrefab = null;
    static SingleIconMsgBox m_SingleIconBox = null;
    
    public static uint resoruceID = 0;
    
    public static ButtonCallbackFun m_CenterButtonFunc = null;
    public static ButtonCallbackFun m_LeftButtonFunc = null;
    public static ButtonCallbackFun m_RightButtonFunc = null;

    /// <summary>
    /// The global g_bIsUseBundle flag decides whether the prefab comes from a resource path or from
    /// the bundle named "UI".
    /// </summary>
    public static void Init()
    {
        if (m_SingleIconBoxPrefab == null)
        {
            if (GlobalVersionDefine.g_bIsUseBundle == false)
            {
                m_SingleIconBoxPrefab = ResourceManager.Load<GameObject>("Prefeb/UI/SingleIconBox", false);
            }
            else
            {
                m_SingleIconBoxPrefab = ResourceManager.LoadFromFirst<GameObject>("UI", "SingleIconBox");
            }
        }
    }

    public static void ShowSingleIconBoxOneBtn(string Message, object type, ButtonCallbackFun func = null)
    {
        SingleIconBoxOneButton(Message, type, func);
    }

    public static void ShowSingleIconBoxTwoBtn(string Message, object type, 
                                                string leftButtonMsg, string rightButtonMsg,
                                                ButtonCallbackFun leftButtonFunc = null, ButtonCallbackFun rightButtonFunc = null)
    {
        SingleIconBoxTwoButton(Message, type, leftButtonMsg, rightButtonMsg, leftButtonFunc, rightButtonFunc);
    }

    /// <summary>
    /// With a single button the callback goes into the center slot, and the left and right slots
    /// are nulled.
    /// </summary>
    static void SingleIconBoxOneButton(string Message, object type, ButtonCallbackFun func)
    {
        if (CreateSingleIconBox() == false)
        {
            return;
        }

        m_SingleIconBox.SetItemData(Message, type);
        m_SingleIconBox.ActiveOneButton();
        SetFunctions(null, func, null);

        SetObjectTransform();
    }

    /// <summary>
    /// With two buttons the center slot stays null, and the labels and callbacks fill the left and
    /// right slots.
    /// </summary>
    static void SingleIconBoxTwoButton(string Message, object type, string leftButtonMsg, string rightButtonMsg,
                                        ButtonCallbackFun leftButtonFunc, ButtonCallbackFun rightButtonFunc)
    {
        if (CreateSingleIconBox() == false)
        {
            return;
        }

        m_SingleIconBox.SetItemData(Message, type, leftButtonMsg, rightButtonMsg);
        m_SingleIconBox.ActiveTwoButton();
        SetFunctions(leftButtonFunc, null, rightButtonFunc);

        SetObjectTransform();
    }

    /// <summary>
    /// Returns false, with nothing shown, when the root is missing or the instance lacks a
    /// SingleIconMsgBox component.
    /// </summary>
    static bool CreateSingleIconBox()
    {
        if (m_SingleIconBoxPrefab == null)
        {
            Init();
        }

        if (m_TransformRoot == null)
            return false;

        HideIconBox();

        // The callbacks are cleared before any failure exit below, so an aborted show leaves no
        // stale callbacks behind.
        m_CenterButtonFunc = null;
        m_LeftButtonFunc = null;
        m_RightButtonFunc = null;

        GameObject t_GameObject = Instantiate(m_SingleIconBoxPrefab) as GameObject;

        m_SingleIconBox = t_GameObject.GetComponent<SingleIconMsgBox>();
        if (m_SingleIconBox == null)
        {
            Debug.LogError("m_SingleIconBox == null");
            return false;
        }

        return true;
    }

    static void SetFunctions(ButtonCallbackFun leftButtonFunc, ButtonCallbackFun centerButtonFunc, ButtonCallbackFun rightButtonFunc)
    {
        m_LeftButtonFunc = leftButtonFunc;
        m_CenterButtonFunc = centerButtonFunc;
        m_RightButtonFunc = rightButtonFunc;
    }

    /// <summary>
    /// Unlike the balloon, the icon box is always centered on the root at scale 1.
    /// </summary>
    static void SetObjectTransform()
    {
        m_SingleIconBox.transform.parent = m_TransformRoot;
        m_SingleIconBox.transform.localScale = Vector3.one;
        m_SingleIconBox.transform.localPosition = Vector3.zero;
        
        GameFramework.Instance.Panel_add(m_SingleIconBox.gameObject);
    }

    public static void HideIconBox()
    {
        if (m_SingleIconBox != null)
        {
            GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            Destroy(m_SingleIconBox.gameObject);
            m_SingleIconBox = null;
        }
    }
}
