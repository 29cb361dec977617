/*
 * Runs the game-over panel. Awake registers it with GameFramework and sets the button captions,
 * and Start shows a random tip. A click opens the panel type stored on the clicked button's
 * GameOverNextButton, then destroys this panel and the result guide. Other members show
 * recommended properties, build tutorial steps and move between panels or scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverNextPanel : MonoBehaviour {

    const int MESSAGE_TIP_COUNT = 8;

    PanelType nextPanelType;
    
    public GameObject m_guide;

    public UILabel lbl_button_right;
    public UILabel lbl_button_left;
    public UILabel lbl_button_center;

    UIGrid m_gridProperty;
    GameObject[] recommendPropertys = new GameObject[4];
    bool isTutorial = false;
    GameResultGuide tutorial_guide;
    List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton;

	void Awake () 
    {
        GameFramework.Instance.Panel_add( gameObject );
        Transform t = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Button_Close");
        if (t != null) t.gameObject.SetActive(false);
        SetLabelString();
	}

    void Start()
    {
        SetMessageTipText();
    }

    void SetMessageTipText()
    {
        // Random.Range with int bounds excludes the upper bound, so the index runs 0 to 7. It
        // picks one of eight consecutive eGameMessage values starting at 969.
        int iRandom = Random.Range(0, MESSAGE_TIP_COUNT);
        if (iRandom >= MESSAGE_TIP_COUNT) iRandom = MESSAGE_TIP_COUNT;
        if (iRandom < 0) iRandom = 0;
        
        UILabel messageTip = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Message_Tip");
        GameUtil.SetLabelText(messageTip, StringManager.GetGameMessageFeed((eGameMessage)(969 + iRandom)));
        UILabel title = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
        GameUtil.SetLabelText(title, StringManager.GetUIString(eUIString.UISTRING_GAMEOVER_TITLE));
    }

    void SetTextStrongOnlyText()
    {
        // Everything is hidden first, so only the objects chosen below stay visible.
        for (int i = 0; i < recommendPropertys.Length; i++)
        {
            if (recommendPropertys[i] != null)
                recommendPropertys[i].SetActive(false);
        }

        RewardData pWantReward;
        if (GameFramework.Instance._RewardTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out pWantReward))
        {
            PropertyType mainProperty = pWantReward.stageProperty;
            if (mainProperty != PropertyType.None)
            {
                // With a main stage property, only the object indexed by the property
                // GameUtil.GetSuperiorProperty returns is shown. PropertyType values index the
                // array directly, so they must stay below 4. With no main property, all four are
                // shown.
                PropertyType superioryProperty = GameUtil.GetSuperiorProperty( mainProperty);
                if (recommendPropertys[(int)superioryProperty] != null)
                    recommendPropertys[(int)superioryProperty].SetActive(true);
            }
            else
            {
                for (int i = 0; i < recommendPropertys.Length; i++)
                {
                    if (recommendPropertys[i] != null)
                        recommendPropertys[i].SetActive(true);
                }
            }
        }

        // Repositioning after toggling rearranges the grid around the visible entries.
        if (m_gridProperty != null)
            m_gridProperty.Reposition();
    }

    void SetTutorial()
    {
        // Each button becomes one TutorialProgress step indexed by its list position, all with
        // start define index 850. The list is handed over from step 0 as a FirstDead tutorial.
        for (int i = 0; i < tutorialPointButton.Count; i++)
        {
            TutorialProgress progress = new TutorialProgress();
            
            progress.TutorialIndex = i;
            progress.button_Background = tutorialPointButton[i];
            progress.startDefineIndex = 850;

            tutorialList.Add(progress);
        }
        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.FirstDead);
    }

    void OnReposition()
    {

    }

    void OnButtonClick(GameObject obj)
    {
        nextPanelType = obj.GetComponent<GameOverNextButton>().type;

		// A DungeonList button returns to the dungeon list only in dungeon mode and opens PVP in
		// any other mode. A Shop button sets the replay flag before moving on.
		if( nextPanelType == PanelType.DungeonList )
		{
            if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
			{
				nextPanelType = PanelType.DungeonList;
			}
			else
			{
				nextPanelType = PanelType.PVP;
			}

		}
		else if( nextPanelType == PanelType.Shop )
		{
			RecvGlobalValue.g_DungeonReplay = true;
		}

		
		GameFramework.Instance.NextMainPanelfunc(nextPanelType, isTutorial);

        // The teardown runs only after the next panel is requested, and nextPanelType is then
        // reset to None.
        destroyGuide();

        nextPanelType = PanelType.None;
    }

    void destroyGuide()
    {
        Destroy(this.gameObject);
        GameManager.instance.m_guide.GetComponent<GameResultGuide>().GuideDestroy( null );
        GameFramework.Instance.Panel_close( "Hide", PanelType.None );
    }

    void GotoFirstScene()
    {
        GameFramework.Instance.GotoScene("SceneLoading", false);
    }

    void Replay()
    {
        GameFramework.Instance.Panel_close( string.Empty, PanelType.None );
    }
    
    void CloseCallBack()
    {
        // In dungeon mode the game end is logged with result F and 0, before the dungeon map flags
        // are set and the dungeon list scene loads.
        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
        {
            string strResult = "F";
            ServiceManager.kInst.MarbleLog_GameEnd(strResult, 0);
        }
        DungeonMapPanel.isArea = true;
        DungeonMapPanel.isReady = true;
        GameFramework.Instance.GotoScene("SceneDungeonList", false);
    }

    public void Before()
    {
        // Replay is passed as a delegate, and it only closes the panel with an empty name.
        GameFramework.Instance.StageInfoBefore( new GameFramework.delegate_Replay(Replay) );
    }

    void GotoStrongHelp()
    {
        GameFramework.Instance.SDK_Warring("SDK Delete GotoStrongHelp() ServiceManager.kInst.EventWebview2() ", true );
    }    

    /// <summary>
    /// The three public labels may be unassigned and are skipped when null. The two button labels
    /// are found by path under this panel.
    /// </summary>
    void SetLabelString()
    {
        if (lbl_button_right != null)
        {
            lbl_button_right.text = StringManager.GetUIString(eUIString.UISTRING_GAMEOVER_BUTTON_RIGHT);
        }
        if (lbl_button_left != null)
        {
            lbl_button_left.text = StringManager.GetUIString(eUIString.UISTRING_GAMEOVER_BUTTON_LEFT);
        }
        if(lbl_button_center != null)
        {
            lbl_button_center.text = StringManager.GetUIString(eUIString.UISTRING_GAMEOVER_BUTTON_CENTER);
        }

        UILabel _lbl = GameUtil.FindChildRecursiveType<UILabel>( transform, "Button_RePlay/Label");
        GameUtil.SetLabelText(_lbl, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));

        _lbl = GameUtil.FindChildRecursiveType<UILabel>( transform, "Button_DungeonList/Label");
        GameUtil.SetLabelText(_lbl, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_OUT));
    }
}
