/*
 * Shows a reload-login prompt above either the loading scene or the option panel. SetReloadData
 * creates the panel from a resource prefab, or reshows the one that already exists. It then places
 * the panel, logs the values it was given and fills two labels from them. Awake caches those
 * labels and sets the fixed texts, and Start registers the panel with GameFramework. The button
 * handlers pass the player's choice on to NMSDKPlugin.
 */
using UnityEngine;

public class ReloadLogin : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; SetReloadData reuses it, so only one panel is made
    /// while it lives.
    /// </summary>
    public static ReloadLogin instance;    
    private UILabel Label_Reload_0;
    private UILabel Lable_Reload_Data;

    void Awake()
    {
        instance = this;                
        Label_Reload_0 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Reload_0");
        Lable_Reload_Data = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Reload_Data");        
        SetLabelString();        
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        GameFramework.Instance.Panel_add(gameObject);
    }

    public static void SetReloadData(int userSeq, string strPlayerLv, string strNickname)
    {     
        if (instance == null)
        {
            // Instantiate runs Awake straight away, so the labels are cached and the fixed texts
            // are set before the code below writes to them.
            GameObject obj = Instantiate(ResourceManager.Load<GameObject>("LocalWidget/Panel_ReloadLogin", false)) as GameObject;
            if (obj != null)
            {
                instance = obj.GetComponent<ReloadLogin>();
            }
        }
        else
        {
            // A panel that was hidden earlier is shown again instead of a second one being
            // created.
            instance.gameObject.SetActive(true);
        }

        // While a loading scene exists, the panel sits beside the name input at unit scale.
        // Otherwise it goes under OptionPanel with x and y scaled by 2 and z scale set to 0.
        if (LoadingSceneManager.kInst != null)
        {
            instance.transform.parent = LoadingSceneManager.kInst.NameInput.transform.parent;
            instance.transform.localScale = Vector3.one;
        }
        else
        {
            instance.transform.parent = OptionPanel.Instance.transform;
            instance.transform.localScale = new Vector3(2.0f, 2.0f, 0f);
        }

        instance.transform.localPosition = Vector3.zero;

        GameFramework.Instance.SDK_Warring("SetReloadData UserSeq = " + userSeq, true);
        GameFramework.Instance.SDK_Warring("SetReloadData strPlayerLv = " + strPlayerLv, true);
        GameFramework.Instance.SDK_Warring("SetReloadData strNickName = " + strNickname, true);


        // A userSeq of zero or less shows the two cancel messages. For example, userSeq 57 with
        // level "12" and nickname "Hero" sets the data label to "Lv.12 Hero".
        if (userSeq <= 0)
        {
            if (instance.Label_Reload_0 != null)
            {
                GameUtil.SetLabelText(instance.Label_Reload_0,
                   StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RELOAD_CANCEL));
            }

            if (instance.Lable_Reload_Data != null)
            {
                GameUtil.SetLabelText(instance.Lable_Reload_Data,
                    StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RELOAD_CANCEL1));
            }
        }
        else
        {
            if (instance.Label_Reload_0 != null)
            {
                GameUtil.SetLabelText(instance.Label_Reload_0,
                    StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RELOAD_0));
            }

            if (instance.Lable_Reload_Data != null)
            {
                GameUtil.SetLabelText(instance.Lable_Reload_Data, "Lv." + strPlayerLv + " " + strNickname);
            }
        }      
    }       

    void SetLabelString()
    {               
        UILabel banner = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
        GameUtil.SetLabelText(banner, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RELOAD));                

        // The title and the reload button use the same local string.
        UILabel reload = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Reload/Label");        
        GameUtil.SetLabelText(reload, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RELOAD));

        UILabel cancle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Close/Label");
        GameUtil.SetLabelText(cancle, StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL));        

        UILabel reloadData0 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Reload_1");        
        GameUtil.SetLabelText(reloadData0, StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_RELOAD_1));
    }

    /// <summary>
    /// The panel stays open after the SDK reload request.
    /// </summary>
    void OnButtonReload()
    {
        GameFramework.Instance.SDK_Warring("Reload - OptionType_LoadChannel", true);
        NMSDKPlugin.instance.OptionType_LoadChannel();
    }

    void CloseCallBack()
    {
        GameFramework.Instance.SDK_Warring("Reload - CloseCallBack", true);
        NMSDKPlugin.instance.OptionType_Cancel();
        // Destroying the GameObject runs OnDestroy, which clears instance, so the next
        // SetReloadData loads a new panel.
        Destroy(gameObject);
    }

    void OnButtonClose()
    {
        GameFramework.Instance.SDK_Warring("Reload - OptionType_Cancle", true);
        // No SDK cancel is sent here; CloseCallBack is the handler that sends it.
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }       
}
