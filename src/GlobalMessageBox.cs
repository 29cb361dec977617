/*
 * Button handlers for the shared message box. Each reads its callback from DynamicUIManager, hides
 * the box, then runs the callback.
 */
using UnityEngine;

public class GlobalMessageBox : MonoBehaviour
{
    public UILabel MessageLabel;

    public UILabel OK_Button_Label;

    public UILabel NO_ButtonLabel;

    public GameObject NoButton;
    public GameObject OkButton;

    void OnOkButton()
    {
        // Read before hiding, so the callback runs once this box is gone.
        OkButtonCallbackFun funCB = DynamicUIManager.m_callbackFun;
        DynamicUIManager.HideMessageBox();
        if (funCB != null)
        {
            funCB();
        }
    }

    void OnNoButton()
    {
        // While the No button is hidden, this handler acts as OK and runs the OK callback.
        if (false == NoButton.activeInHierarchy)
        {
            OnOkButton();
            return;
        }

        OkButtonCallbackFun funCB = DynamicUIManager.m_noCallbackFun;
        DynamicUIManager.HideMessageBox();

        if (funCB != null)
        {
            funCB();
        }
    }
}
