/*
 * Shows a shared title bar for full-screen panels and keeps a stack of what was opened, so closing
 * one restores the title beneath it. Three parallel lists hold each open panel's type, back
 * callback and UI layer. ShowPanelTitle pushes one entry to each list and HidePanelTitle pops one
 * from each, so their counts and indices stay aligned. While a title is up, the main scene's
 * entity and buttons are hidden, and the dungeon map group is shown only for dungeon panel types.
 * The instance is loaded from a resource on first show.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelTitle : MonoBehaviour {
    /// <summary>
    /// Callback of the title currently shown. The back button runs it, and the button is only
    /// visible while this is non-null.
    /// </summary>
    public BackFunc     m_func = null;

    /// <summary>
    /// The single live copy. It is set in Awake and cleared in OnDestroy only by that same copy.
    /// </summary>
    public static PanelTitle instance = null;

    [System.NonSerialized]
    public PanelType CurrPanelType;

	[System.NonSerialized]
    public UILabel	label_title = null;
	[System.NonSerialized]
    public Transform	m_transButtonBack = null;

    /// <summary>
    /// The top of the stack is the last element. Example: opening Shop then Mail gives [Shop,
    /// Mail]; one HidePanelTitle leaves [Shop] and re-shows the Shop title.
    /// </summary>
    [System.NonSerialized]
    public List<PanelType> Title_List = new List<PanelType>();
    [System.NonSerialized]
    public List<BackFunc> Back_Func_List = new List<BackFunc>();
    [System.NonSerialized]
    public List<int> Layer_List = new List<int>();

    void Awake()
    {
        // A second copy destroys its GameObject and leaves instance pointing at the existing one.
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;

		// Both paths are relative to this object and are looked up once, then reused by every
		// show.
		label_title			 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Title/Label_Title");
		m_transButtonBack	 = GameUtil.FindChildRecursiveType<Transform>(transform, "Title/Button_Back");
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// isPrevTitle true redisplays an entry already on the stack without pushing it again, which is
    /// how HidePanelTitle restores the previous title. A negative layer means the UI_0 layer.
    /// </summary>
    public static void ShowPanelTitle(PanelType type, bool isPrevTitle = false, BackFunc _func = null, int layer = -1)
    {
        if ( instance == null )
        {
            // The loaded copy's Awake assigns instance during Instantiate, and the lines below
            // rely on that; an existing copy is just reactivated.
            Object obj = Instantiate(ResourceManager.Load<GameObject>("LocalWidget/PanelTitle"));
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        int _layer = 0;

        if (layer < 0)
        {
            _layer = LayerMask.NameToLayer("UI_0");
        }
        else
        {
            _layer = layer;
        }

        // The resolved layer number is stored rather than -1, so a later restore applies the same
        // layer.
        if (!isPrevTitle)
        {
            instance.Title_List.Add(type);
            instance.Back_Func_List.Add(_func);
            instance.Layer_List.Add(_layer);
        }

        GlobalUtils.SetLayer(instance.gameObject, _layer);

        if (TopMenuPanel.instance != null && TopMenuPanel.instance.gameObject.activeInHierarchy)
        {
            TopMenuPanel.instance.ShowProfileGroup(false);
        }

        instance.CurrPanelType = type;

        string titleString = string.Empty;
        
        // The dungeon stage, ready and not-enough-life types share one title, ShopLotteryResult
        // shows none, and None keeps whatever text the label already has.
        switch (instance.CurrPanelType)
        {
            case PanelType.FriendList:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE2);
                break;

            case PanelType.CharStatus:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE3);
                break;

            case PanelType.PartyStatus:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE4);
                break;

			case PanelType.Collection:
				titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE5);
				break;

            case PanelType.MissionPeriod:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE6);
                break;

            case PanelType.Guild:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE7);
                break;

            case PanelType.Shop:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE8);
                break;

            case PanelType.PVP:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE9);
                break;

            case PanelType.DungeonList:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE10);
                break;

            case PanelType.GuildWar:
                titleString = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_MAIN);
                break;

            case PanelType.Wave:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME15);
                break;

            case PanelType.Mail:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE12);
                break;           

            case PanelType.Option:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE13);
                break;

            case PanelType.Chatting:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE14);
                break;

            case PanelType.ChallengeMode:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME16);
                break;

            case PanelType.CharVisit:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME17);
                break;
            case PanelType.DungeonWorld:
                // The same panel type gets a guild dungeon title when the framework is in guild
                // dungeon mode.
                if (GameFramework.Instance.IsGuildDungeon)
                    titleString = StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GDUNGEON);
                else       
                    titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_DUNGEON_WORLD);
                break;
            case PanelType.DungeonArea:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_DUNGEON_AREA);
                break;
            case PanelType.DungeonStageInfo:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_DUNGEON_STAGEINFO);
                break;
            case PanelType.DungeonReady:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_DUNGEON_STAGEINFO);
                break;
            case PanelType.DungeonNotEnoughLife:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_DUNGEON_STAGEINFO);
                break;

            case PanelType.ShopLotteryResult:
                titleString = string.Empty;
                break;
            case PanelType.MissionAchievement:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME18);            	
                break;
            case PanelType.MissionQuest:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME19);
                break;
            case PanelType.PartyStatus_Info:
                titleString = StringManager.GetUIString(eUIString.UISTRING_TITLE_PARTYSTATUE_INFO);
                break;
            case PanelType.None:
                titleString = instance.label_title.text;
                break;

		// An unlisted type pops the stack and may re-show or hide the title, then returns.
		default:
			// When isPrevTitle was false, the entry pushed above is the one popped here, so an
			// unlisted type leaves the stack as it was before the call.
			HidePanelTitle();
			return;
        }

        instance.m_func = _func;

		// The null check covers a prefab without Title/Button_Back; when the button exists, it is
		// shown only if a callback is set.
		if(null != instance.m_transButtonBack)
			instance.m_transButtonBack.gameObject.SetActive(null != instance.m_func);

        GameUtil.SetLabelText(instance.label_title, titleString);

        // Hides main scene content while a panel title is up. HidePanelTitle turns these back on
        // only once the stack is empty.
        SceneMain.ShowEntity(false);
        SceneMain.ShowMainSceneButton(false);
        SceneMain.ShowMainModelControllButton(false);

        // The dungeon map group stays visible only for the five dungeon panel types.
        if(instance.CurrPanelType != PanelType.DungeonWorld &&
            instance.CurrPanelType != PanelType.DungeonArea &&
            instance.CurrPanelType != PanelType.DungeonStageInfo &&
            instance.CurrPanelType != PanelType.DungeonReady &&
            instance.CurrPanelType != PanelType.DungeonNotEnoughLife)
        {
            DungeonMapPanel.ShowPanelGroup(false);
        }
        else
        {
            DungeonMapPanel.ShowPanelGroup(true);
        }
    }

    /// <summary>
    /// Empties the stack without hiding the title or restoring the main scene. It does nothing when
    /// no instance exists.
    /// </summary>
    public static void ListClear()
    {
        if(instance != null)
        {
            instance.Title_List.Clear();
            instance.Back_Func_List.Clear();
            instance.Layer_List.Clear();
            instance.m_func = null;
        }
    }

    /// <summary>
    /// Pops one entry from each list and clears the callback. Unlike HidePanelTitle, it does not
    /// re-show the previous title or hide the panel. Each list is checked on its own, so an empty
    /// list is just skipped.
    /// </summary>
    public static void ListDungeonMap()
    {
        if (instance != null)
        {
            if (instance.Title_List.Count > 0)
            {
                instance.Title_List.RemoveAt(instance.Title_List.Count - 1);
            }

            if (instance.Back_Func_List.Count > 0)
            {
                instance.Back_Func_List.RemoveAt(instance.Back_Func_List.Count - 1);
            }
            if (instance.Layer_List.Count > 0)
            {
                instance.Layer_List.RemoveAt(instance.Layer_List.Count - 1);
            }
            instance.m_func = null;
        }
    }

    /// <summary>
    /// Pops the top entry. If anything remains, it re-shows the new top with isPrevTitle true and
    /// returns, so the main scene stays hidden. Only when the stack becomes empty is the panel
    /// deactivated and the scene restored.
    /// </summary>
    public static void HidePanelTitle()
    {
        if ( instance == null )
            return;


        if(instance.Title_List.Count > 0)
        {
            instance.Title_List.RemoveAt(instance.Title_List.Count - 1);
        }

        if (instance.Back_Func_List.Count > 0)
        {
            instance.Back_Func_List.RemoveAt(instance.Back_Func_List.Count - 1);
        }
        if (instance.Layer_List.Count > 0)
        {
            instance.Layer_List.RemoveAt(instance.Layer_List.Count - 1);
        }

        if(instance.Title_List.Count > 0)
        {
            PanelType type = instance.Title_List[instance.Title_List.Count - 1];

            // All three lists are read at their last index, which relies on them always being
            // pushed and popped together.
            ShowPanelTitle(type, true, instance.Back_Func_List[instance.Back_Func_List.Count - 1], instance.Layer_List[instance.Layer_List.Count - 1]);
            return;
        }

        // The profile group hidden by ShowPanelTitle is shown again here.
        if (TopMenuPanel.instance != null && TopMenuPanel.instance.gameObject.activeInHierarchy)
        {
            TopMenuPanel.instance.ShowProfileGroup(true);
        }

        if(instance != null)
            instance.CurrPanelType = PanelType.None;

        instance.m_func = null;
        instance.gameObject.SetActive(false);

        SceneMain.ShowEntity(true);
        SceneMain.ShowMainSceneButton(true);
        SceneMain.ShowMainModelControllButton(true);

        // The map group is shown regardless of panel type once no title is left.
        DungeonMapPanel.ShowPanelGroup(true);
    }

	/// <summary>
	/// Handler for the Back button. It plays the cancel sound first, then runs the stored callback;
	/// when none is set, it asks an existing GuildMainPanel to close.
	/// </summary>
	void OnButtonBack()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

        if (instance.m_func != null)
		{
			instance.m_func();
		}
        else
        {
            if (GuildMainPanel.instance)
                GuildMainPanel.instance.CloseCallBack();
        }
	}
}
