/*
 * Back button on the main screen, reached through a static instance that Start sets and OnDestroy
 * clears.
 */
using UnityEngine;

public class MainRightInfo : MonoBehaviour
{
    private GameObject Button_Back;
    public MissionResetFunc _missionResetFunc;
    public static MainRightInfo instance;

    void Start()
    {
        instance = this;
        Button_Back = this.transform.FindChild("Button_Back").gameObject;
        Button_Back.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void SetButton(bool button_state)
    {
	    // Guards calls made before Start has found the button.
	    if( Button_Back != null )
	    {
        	Button_Back.SetActive(button_state);
	    }
    }

    private void OnButtonBack()
    {
       // Returns to the guild scene when that was the previous scene; otherwise the main scene
       // reloads its local unit.
       if(GameFramework.Instance.GetPrevSceneName() == "SceneGuild")
       {
           GameFramework.Instance.GotoPrevScene();
       }
       else
       {
           SceneMain.instance.LoadUnitLocal();
       }
    }
}
