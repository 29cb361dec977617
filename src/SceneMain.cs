/*
 * Runs the main lobby scene. On load it wires up the lobby buttons for one of two UI layouts,
 * loads the player's or a visited friend's hero and troop models, and routes button presses to
 * panels or other scenes. Static wrappers forward calls to the single live instance. When no
 * instance exists, they store a reserved panel or friend-visit data and load the scene, and Start
 * then applies it. Panel opening waits for the unit-loading coroutine to finish and, where needed,
 * for a fresh character-info reply before instantiating a prefab. In the newer layout the models
 * sit in nine slots that the zoom slider and drags move between, switching between a single-file
 * line and a V formation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class SceneMain : MonoBehaviour {
	
	#region UnTouchable variables
	
	/// <summary>
	/// Largest downward shift of the bottom background, in its local units, reached when
	/// OnMoveBottomBG gets 1; for example, a value of 0.4 lowers it by 0.1.
	/// </summary>
	private const float BottomBGMaxMove = 0.25f;
	
	/// <summary>
	/// Callback run once, either after the player's own units finish loading in CoLoadUnit or when
	/// leaving a friend visit while panel titles are still open; both paths clear it after calling
	/// it.
	/// </summary>
	public ViewModeNextFunc viewNextFunc;
	
	
	/// <summary>
	/// Indices into newIcon and keys of newIconSet; Count is the array length, not a button. In the
	/// old layout, the value plus one as two digits, followed by the enum name, forms the button's
	/// child object name.
	/// </summary>
	public enum LeftMenuName:int
	{
		Button_Friend = 0,
		Button_Hero,
		Button_Troop,
		Button_Guidebook,
		Button_MissionPeriod,
		Button_MissionAchievement,
		Button_MissionQuest,
		Button_Guild,
		Button_Shop,
		Button_Inchant,
		Button_Event,
		Button_GrowTip,
		Count,
	};
	
	public enum TroopLine:int
	{
		I = 0,
		V,
	};
	
	/// <summary>
	/// Deferred panel action that _OpenPanel hands to the coroutine that waits for unit loading.
	/// </summary>
	private delegate void gotoScenefunc();
	
	/// <summary>
	/// Set once the player's character data is available (local load, friend visit, or CharSelect
	/// reply); with networking on, most panel openers refuse to act until it is true.
	/// </summary>
	private bool m_bRecv = false;
	private bool m_bSendGuildWarCheck = false;
	/// <summary>
	/// True while a CharInfo request issued by OpenPanel_AfterReceiveCharInfo is outstanding;
	/// further open requests are dropped until OnReceiveCharInfo clears it.
	/// </summary>
	private bool m_bRecevingCharInfo = false;
	
	
	#region Panel prefab variables 
	
	public Transform DialogRoot;
	/// <summary>
	/// Prefabs instantiated by the Goto methods; GetPenelPrefab maps panel types to a subset of
	/// them and returns null for the rest.
	/// </summary>
	public Transform heroStatusPanelPrefab = null;
	public Transform partyStatusPanelPrefab = null;
	public Transform npcUpgradePanelPrefab = null;
	public Transform npcEnchantPanelPrefab = null;
	public Transform npcLevelExpandPanelPrefab = null;	
	public Transform npcComposePanelPrefab = null;	
	
	
	public Transform PVPInfoPanelPrefab = null;
	public Transform GuildPanelPrefab = null;
	public Transform collectionPanelPrefab = null;	
	public Transform FriendPanelPrefab = null;
	
	public Transform LevelUpPanelPrefab = null;
	public Transform ReviewPanelPrefab;
	public Transform charStatusPanelPrefab = null;
	public Transform GiftPleasePrefab;
	
	public Transform specialThemeListPanelPrefab = null;
	public Transform GuildWarSummaryPrefab;
	public Transform AREventPrefab = null;
	public Transform TreasureBoxPrefab = null;
	/// <summary>
	/// Blocker object that is hidden when CoLoadUnit finishes.
	/// </summary>
	public Transform NoClickBg;
	public Transform ChallengeModePrefab = null;
	public Transform InfinityInfoPrefab = null;
	public Transform GuildPrefab = null;
	#endregion
	
	
	
	/// <summary>
	/// Guard set while _OpenPanel_UnitLoadingWait is pending, so a second open request in that
	/// window is ignored.
	/// </summary>
	bool m_bGoto = false;
	/// <summary>
	/// Prefab to instantiate when the character-info reply arrives; set by ReservePanel_ or
	/// OpenPanel_AfterReceiveCharInfo.
	/// </summary>
	Transform m_kReservedPanelPrefab = null;
	

	
	#region buttons
	public GameObject mainRightInfo = null;
	
	// bottom
	GameObject BottomMenu = null;
	/// <summary>
	/// Old-layout button grid; its reposition callback turns back on the button offsets that Awake
	/// disables.
	/// </summary>
	UIGrid BottomLeftGrid = null;
	
	/// <summary>
	/// Per-button "new" badge objects indexed by LeftMenuName; NonSerialized, so each instance
	/// starts with null and Awake rebuilds the array from the hierarchy.
	/// </summary>
	[System.NonSerialized]
	public GameObject[] newIcon = null;

	/// <summary>
	/// Static so badge states survive scene reloads; true means the badge should show.
	/// SetNewIconList creates it and SetNewIconInMainButton reads it.
	/// </summary>
	public static Dictionary<LeftMenuName, bool> newIconSet = null;
	
	/// <summary>
	/// Adds one false entry per LeftMenuName below Count, 12 keys in total; Count itself gets no
	/// key. Calling it again replaces the whole dictionary and drops any badges already set.
	/// </summary>
	public static void SetNewIconList()
	{
		newIconSet = new Dictionary<LeftMenuName, bool>();
		for(int i= 0; i< (int)LeftMenuName.Count; i++)
		{
			 newIconSet.Add((LeftMenuName)i, false);
		}
	}
	public GameObject m_transGrowGuidePrefab;

	#endregion
	#endregion
	
	#region TROOPS	
	
	/// <summary>
	/// Preferred idle clip; strIdle is the fallback wherever this class picks an idle animation.
	/// </summary>
	public static string strIdleNormal = "idle_normal";
	public static string strIdle = "idle";
	
	/// <summary>
	/// Static class index loaded into the lobby last time. It starts at -1, so the first Start
	/// always treats the class as changed; Start stores the current index near its end.
	/// </summary>
	public static int m_iSelectClass = -1;
	/// <summary>
	/// Pending VIP level to announce; -1 means none. PopUpWigetWindow shows it and resets it to -1.
	/// </summary>
	public static int g_iVipLevelUpValue = -1;
	
	/// <summary>
	/// Tolerance between the smoothed zoomValue and the slider value; smaller differences count as
	/// settled.
	/// </summary>
	public static float ZOOM_EPSILON = 0.01f;

	/// <summary>
	/// Only stores the prefab; the next OnReceiveCharInfo call instantiates it.
	/// </summary>
	public void ReservePanel_(PanelType panelType)
	{
		m_kReservedPanelPrefab = GetPenelPrefab(panelType);
	}


	private TroopButton[] troopButtons;
	
	
	/// <summary>
	/// Shows or hides the four lobby button groups. The guild button effect stays off for a joined
	/// guild member (guild sequence above zero and join flag 1) and otherwise follows _Show.
	/// </summary>
	private void ShowMainSceneButton_(bool _Show)
	{		
		leftButtonGroup.SetActive(_Show);
		rightTopButtonGroup.SetActive(_Show);
		rightButtonGroup.SetActive(_Show);
		bottomButtonGroup.SetActive(_Show);
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
		{			
			GameUtil.SetActive(GuildButtonEffect, false);
		}
		else
		{
			GameUtil.SetActive(GuildButtonEffect, _Show);
		}
	}
	
	/// <summary>
	/// Single live scene instance; Awake sets it and OnDestroy clears it, so null means the lobby
	/// scene is not loaded.
	/// </summary>
	public static SceneMain instance
	{
		get { return instance_; }
		set { instance_ = value; }
	}
	
	private void ShowMainModelControllButton_(bool _Show)
	{
		m_objCenterButtonGroup.SetActive(_Show);
		m_objRealCenterButtonGroup.SetActive(_Show);
	}
	
	
	/// <summary>
	/// The static wrappers below forward to the live instance and do nothing when none exists.
	/// OpenPanel and VisitFriend are the exceptions: they load the scene instead.
	/// </summary>
	public static void ReservePanel(PanelType panelType)
	{
		if(instance_ != null)
			instance_.ReservePanel_(panelType);		
	}
	
	public static void ShowMainSceneButton(bool _Show)
	{
		if(instance_ != null)
			instance_.ShowMainSceneButton_(_Show);
	}
	
	public static void ShowMainModelControllButton(bool _Show)
	{
		if(instance_ != null)
			instance_.ShowMainModelControllButton_(_Show);
	}
	
	public static void ShowEntity(bool _show)
	{
		if(instance_ != null)
			instance_.ShowEntity_(_show);
	}
	
	/// <summary>
	/// Without a live instance, the panel is remembered in reservedPanel, the framework is told
	/// which panel to return to, and the scene loads; Start opens the panel once units have loaded.
	/// </summary>
	public static void OpenPanel(PanelType panelType)
	{
		if(instance_ == null)
		{
			reservedPanel = panelType;
			GameFramework.Instance.checkReturnPanelType = panelType;
			GameFramework.Instance.GotoScene(sceneName, false, false);
			return;
		}
		instance_._OpenPanel(panelType);
	}
	
	/// <summary>
	/// Without a live instance, the visit is packed into friendVisitData for Start to load.
	/// isGuildBack is carried through a framework flag, which Start turns into a guild battle check
	/// that runs after the visit.
	/// </summary>
	public static void VisitFriend(string strNick, int iPlayerTableID, Dictionary<long, RecvItemData> listItem, Dictionary<long, RecvNpcData> listRecvNpcs, string profile_url = null, bool isGuildBack = false)
	{
		if(instance_ == null)
		{
			friendVisitData = new FriendVisitData();
			friendVisitData.strNick = strNick;
			friendVisitData.iPlayerTableID = iPlayerTableID;
			friendVisitData.listItem = listItem;
			friendVisitData.listRecvNpcs = listRecvNpcs;
			friendVisitData.profile_url = profile_url;
			GameFramework.Instance.GotoScene(sceneName, false, false);
			if(isGuildBack)
				GameFramework.Instance.isGuildFriendVisit = true;
			return;
		}
		instance_.LoadUnitFromRecvData(strNick, iPlayerTableID, listItem, listRecvNpcs, profile_url);
	}
	
	public static bool CheckBeforeChanneling()
	{
		bool isBeforeChanneling = false;
		if(!isBeforeChanneling)
			return false;
		
		DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_BALLON_HELP_FLATRATE_SHOP_BEFORE_CHANNELING, eMessageBox.MSG_TYPE_YES_USER_STRING_NO, new OkButtonCallbackFun(GotoShopChanneling), null, 989);
		return true;
	}
	
	/// <summary>
	/// Ignored during the tutorial; otherwise plays the click sound and opens the option info in
	/// the top menu.
	/// </summary>
	private static void GotoShopChanneling()
	{
		if(RecvGlobalValue.g_bIsTutorial)
			return;
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		TopMenuPanel.instance.GotoOptionInfo();
	}
	
	/// <summary>
	/// Scene to load for the lobby, chosen by the newUI switch: SceneMain_2D when it is true.
	/// </summary>
	public static string sceneName
	{
		get { return newUI ? "SceneMain_2D" : "SceneMain"; }
	}
	

	
	#region Right/Left/Bottom Button
	
	/// <summary>
	/// Selects the lobby layout everywhere in this class: the lobby-panel layout with 3D troop
	/// slots when true, the older bottom-button layout with slide positions when false.
	/// </summary>
	public static bool newUI = true;
	/// <summary>
	/// Static one-shot flags: ms_bFirst_Notice allows the notice view once, and ms_bFirst makes
	/// Start run the first-entry setup once while these statics keep their values.
	/// </summary>
	public static bool ms_bFirst_Notice = true;
	public static bool ms_bFirst = true;
	
	public GameObject m_guide;
	/// <summary>
	/// Buttons highlighted in order by the first forced tutorial; StartTutorial turns each index
	/// into one tutorial step.
	/// </summary>
	public List<GameObject> tutorialPointButton;
	/// <summary>
	/// Buttons used by the steps that TutorialEndNextDungeon builds.
	/// </summary>
	public List<GameObject> tutorialEndDungeonPointButton;
	
	[SerializeField] private GameObject leftButtonGroup;
	[SerializeField] private GameObject topleftButtonGroup;
	private GameObject rightTopButtonGroup;
	private GameObject rightButtonGroup;
	private GameObject bottomButtonGroup;
	private GameObject m_objCenterButtonGroup;
	private GameObject m_objRealCenterButtonGroup;
	private GameObject m_objRightTabArrowEffect;
	private GameObject m_objLeftTabArrowEffect;
	private UIToggle m_objRIghtTabButton;
	private UIToggle m_objLeftTabButton;
	private UIButton specialDungeonButton;
	private GameObject specialDungeonButtonFX;
	
	public SceneMainTutorial tutorialStory;
	/// <summary>
	/// True while the main tutorial is running here; GotoDungeonScene uses it to send the tutorial
	/// end flag.
	/// </summary>
	private bool tutorialStart = false;
	public bool isGotoDungeonTutorial = false;
	private GameResultGuide tutorial_guide;
	/// <summary>
	/// Pixel width of the center background texture, read in Awake; 0 turns off the horizontal
	/// background parallax in UpdateCamera.
	/// </summary>
	private float BackgroundWidth = 0f;
	public GameObject BtnVip;
	public GameObject CouponView;
	public GameObject AREventButton;
	
	private GameObject GroupTreasureBox;
	public GameObject TreasureIcon;
	private GameObject Button_Event;	//공지버튼
	private GameObject m_objButtonPeriodGarnet;
	private UITexture m_BottomBG = null;
	/// <summary>
	/// Rest position that UpdateBottomBG offsets from.
	/// </summary>
	private Vector3 m_BottomBGBasePos;
	/// <summary>
	/// Set when a friend visit was opened from the guild. OnCharVisitBack then leaves the top menu
	/// and the models as they are and clears it.
	/// </summary>
	private bool isGuildBack = false;
	public GameObject PrefabGuildDungeonPenel;
	private Transform GuildButtonEffect;
	private GameObject TreasureBoxObject;
	
	#region Unit
	
	/// <summary>
	/// True while another player's units are shown. It changes which troops load, adds tooltips to
	/// models, and stops troop buttons from opening panels.
	/// </summary>
	public bool m_bFriendViewMode = false;
	
	/// <summary>
	/// Effect placed at empty troop slots and under default-card troop models; when null, empty
	/// slots get a bare marker object instead.
	/// </summary>
	public Transform m_transEmptyTroopEffect = null;
	public Transform arrow_effect = null;
	
	public LobbyNameCard lobbyNameCardPrefab = null;	
	/// <summary>
	/// Depth given to the UIPanel on the name card group created in Awake_3DTroops.
	/// </summary>
	public int m_iLobbyNameGroupDepth;
	
	public MainUserInfo userInfo = null;
	/// <summary>
	/// Lobby slots keyed by entity index 0 to 8: 0 is the hero, and 1 upward are troops or empty
	/// slots. ResetUI creates it fresh and CoLoadUnit fills it; an entry's entity stays null until
	/// its model is loaded.
	/// </summary>
	private Dictionary<int, EntityInfo> entityList;
	/// <summary>
	/// Model last rotated by dragging; once another slot is centred, Update_3DTroops turns it back
	/// to face the camera.
	/// </summary>
	private EntityInfo m_oldDragEntity = null;
		
	/// <summary>
	/// Screen position the camera is centred on, 0 to 8 with 4 in the middle; GetEntityIndex
	/// converts it to an entity index.
	/// </summary>
	private int m_positionIndex;
	/// <summary>
	/// Point the camera looks toward; ProcessMove moves it, and UpdateCamera places the camera from
	/// it.
	/// </summary>
	private Vector3 cameraTarget;
	
	private Camera entityCamera;
	
	/// <summary>
	/// Smoothed zoom from 0 to 1 that trails zoomSlider.value; it drives camera placement and is
	/// saved to PlayerPrefs on destroy.
	/// </summary>
	private float zoomValue;
	private UISlider zoomSlider;
	private Transform entityGroup;
	private Transform nameCardGroup;
	
	/// <summary>
	/// False from LoadUnit until CoLoadUnit has placed all slots; it blocks drags and holds back
	/// the deferred panel openers.
	/// </summary>
	private bool m_bLoadUnitComplete = false;
	/// <summary>
	/// Input timers: the delay between slides in the old layout, the time since the last drag, and
	/// the time since the last press.
	/// </summary>
	private TimeHelper m_kSlideDelayTime;
	private TimeHelper m_kDragTimer;
	private TimeHelper m_kDownTimer;
	
	private GameObject LeftArrow;
	private GameObject RightArrow;
	private UIRoot m_kUIRoot;
	private Camera m_kBackgroundCamera;
	
	/// <summary>
	/// Friend panel kept across opens; GotoFriendList reuses it while it still exists.
	/// </summary>
	public static GameObject m_Dialog_friend;
	/// <summary>
	/// Static so the formation survives scene reloads; Start_3DTroops sets it from the saved zoom
	/// only on first setup.
	/// </summary>
	public static TroopLine troopLine;
	/// <summary>
	/// Panel requested before the scene existed; Start opens it and resets it to None.
	/// </summary>
	public static PanelType reservedPanel;
	/// <summary>
	/// Pending friend visit handed from VisitFriend to Start, which loads it and clears it.
	/// </summary>
	public static FriendVisitData friendVisitData;
	/// <summary>
	/// Set after a short delay on first entry, or when the notice view closes; once true,
	/// PopUpWigetWindow also checks for the review prompt.
	/// </summary>
	public static bool m_bFirstShowReview;
	/// <summary>
	/// When set, Start rebuilds the treasure box through DailyResetTreasureBox, which clears it.
	/// </summary>
	public static bool DailyReseted;
	/// <summary>
	/// One-shot request to fade in during Awake; it is cleared before the fade starts.
	/// </summary>
	public static bool g_bNeedFadeIn;
	/// <summary>
	/// Polled by Update: when set, Update reloads the player's own units, refreshes the top menu,
	/// and clears it. The CharSelect reply sets it.
	/// </summary>
	public static bool ms_bUnitLoadRefresh;
	/// <summary>
	/// When set, the next PopUpWigetWindow call clears it and returns before showing the daily
	/// pop-ups.
	/// </summary>
	public static bool g_bNeedPanelTutorial;
	
	private static SceneMain instance_;
	/// <summary>
	/// Allows the attendance pop-up after the dungeon tutorial; GotoDungeonScene clears it when the
	/// tutorial guide advances.
	/// </summary>
	private bool AttendSmart = true;
	/// <summary>
	/// True until the saved zoom has been applied once, by Start_3DTroops or ResetUI.
	/// </summary>
	private bool bStartZoomSetting = true;
	
	#endregion
	
	/// <summary>
	/// Runs before Start. It resets the guild-dungeon return state, takes over the singleton,
	/// starts the music, then caches lobby objects for whichever layout newUI selects. The path
	/// lookups expect this exact scene hierarchy; a missing child makes the .gameObject access
	/// throw.
	/// </summary>
	private void Awake()
	{
		// Returning from a guild dungeon drops any reserved panel and opens the guild view once
		// data allows. The flag is cleared in every case, so this happens once.
		if(GameFramework.Instance.IsGuildDungeon)
		{
			reservedPanel = PanelType.None;
			StartCoroutine(EGotoGuild());
		}
		GameFramework.Instance.IsGuildDungeon = false;
		
		if(instance != null)
			instance = null;
		instance = this;
		
		tutorialStart = false;
		AttendSmart = true;
		
		if(SoundManager.kInst != null)
		{
			SoundManager.kInst.PlayBGM(BGMType.Main, "MainBGM", false, true, true);
			SoundManager.kInst.StopENV();
		}
		
		// The badge dictionary is static, so it is built only on the first lobby load and keeps
		// its values afterwards.
		if(newIconSet == null)
			SetNewIconList();
		
		// The cameras, arrows, zoom slider, and entity and name-card groups must exist before the
		// layout code and Start use them.
		Awake_3DTroops();
		
		if(newUI)
		{
			Transform lobbyPanel = GameObject.Find("Panel_Lobby").transform;
			leftButtonGroup = lobbyPanel.Find("Group_Left").gameObject;
			
			Transform treasureBox = GameUtil.FindChildRecursiveType<Transform>(lobbyPanel, "Group_Left/Grid_Button/Group_TreasureBox");
			if(treasureBox != null)
				GroupTreasureBox = treasureBox.gameObject;
			
			m_objButtonPeriodGarnet = GameUtil.FindChildRecursiveType<Transform>(lobbyPanel, "Group_Left/Grid_Button/Button_PeriodGarnet").gameObject;
			bottomButtonGroup = lobbyPanel.Find("Group_Bottom").gameObject;
			m_objCenterButtonGroup = lobbyPanel.Find("Group_Center").gameObject;
			m_objRealCenterButtonGroup = lobbyPanel.Find("Group_RealCenter").gameObject;
			rightTopButtonGroup = lobbyPanel.Find("Group_RightTop").gameObject;
			rightButtonGroup = lobbyPanel.Find("Group_Right").gameObject;
			
			// Both tab toggles are found here; Update turns their arrow effects on and off each
			// frame against the toggle state.
			Transform rightTabToggle = rightButtonGroup.transform.Find("Group_RightTab/Toggle_Menu");
			Transform leftTabToggle = leftButtonGroup.transform.Find("Group_LeftTab/Toggle_Menu");
			if(rightTabToggle != null)
			{
				m_objRIghtTabButton = rightTabToggle.GetComponent<UIToggle>();
				Transform arrowEffect = rightTabToggle.Find("FX_ETC_UI_SceneLobby");
				if(arrowEffect != null)
					m_objRightTabArrowEffect = arrowEffect.gameObject;
			}
			if(leftTabToggle != null)
			{
				m_objLeftTabButton = leftTabToggle.GetComponent<UIToggle>();
				Transform arrowEffect = leftTabToggle.Find("FX_ETC_UI_SceneLobby");
				if(arrowEffect != null)
					m_objLeftTabArrowEffect = arrowEffect.gameObject;
			}
			// Plays each tab's slide tween to match its toggle's current value, so the tabs start
			// in a consistent state.
			OnClickBottomMenu(rightTabToggle.gameObject);
			OnClickBottomMenu(leftTabToggle.gameObject);
			
			rightTopButtonGroup.transform.FindChild("Group_ApppleGameCenter").gameObject.SetActive(false);
			
			Transform leftTab = lobbyPanel.FindChild("Group_Left/Group_LeftTab");
			// The event button is shown only when notices are enabled.
			Button_Event = leftTab.FindChild("Button_Event").gameObject;
			Button_Event.SetActive(LocalVersion.g_bNotice_Enable);
			
			// Only ten badges exist in this layout; Inchant and GrowTip stay null, and
			// SetNewIconInMainButton skips null entries.
			if(newIcon == null)
			{
				newIcon = new GameObject[(int)LeftMenuName.Count];
				newIcon[(int)LeftMenuName.Button_Friend] = leftTab.Find("Button_Friend/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_Hero] = rightButtonGroup.transform.Find("Group_RightTab/Button_Hero/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_Troop] = rightButtonGroup.transform.Find("Group_RightTab/Button_Troop/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_Guidebook] = rightButtonGroup.transform.Find("Group_RightTab/Button_Collection/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_Guild] = bottomButtonGroup.transform.Find("Button_Guild/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_Shop] = bottomButtonGroup.transform.Find("Button_Shop/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_MissionPeriod] = leftTab.Find("Button_MissionPeriod/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_MissionAchievement] = leftTab.Find("Button_MissionAchievement/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_MissionQuest] = leftTab.Find("Button_MissionQuest/Sprite_New").gameObject;
				newIcon[(int)LeftMenuName.Button_Event] = leftTab.Find("Button_Event/Sprite_New").gameObject;
			}
			
			GuildButtonEffect = GameUtil.FindChildRecursiveType<Transform>(bottomButtonGroup.transform, "Button_Guild/Effect");
			
			// The bottom background rest position and the center background width feed
			// UpdateBottomBG and the parallax in UpdateCamera; without a BackGround object, both
			// stay unset.
			GameObject backGround = GameObject.Find("BackGround");
			if(backGround != null)
			{
				Transform bottomBG = backGround.transform.Find("Texture_BottomBG");
				if(bottomBG != null)
				{
					m_BottomBG = bottomBG.gameObject.GetComponent<UITexture>();
					m_BottomBGBasePos = m_BottomBG.transform.localPosition;
				}
				
				Transform centerBG = backGround.transform.Find("Texture_CenterBG_001");
				if(centerBG != null)
					BackgroundWidth = centerBG.gameObject.GetComponent<UITexture>().width;
			}
			
			SetLabelString();
		}
		else
		{
			BottomMenu = GameObject.Find("MainButtons");
			BottomLeftGrid = BottomMenu.transform.Find("Grid_Left").GetComponent<UIGrid>();
			BottomLeftGrid.onReposition = new UIGrid.OnReposition(OnBottomLeftGridReposition);
			
			// Old layout: each badge is found under a generated button name and then its
			// Sprite_new child; for example, index 0 gives "01_Button_Friend".
			if(newIcon == null)
			{
				newIcon = new GameObject[(int)LeftMenuName.Count];
				for(int i = 0; i < newIcon.Length; i++)
				{
					string buttonName = (i + 1).ToString("00") + "_" + ((LeftMenuName)i).ToString();
					newIcon[i] = BottomLeftGrid.transform.FindChild(buttonName).FindChild("Sprite_new").gameObject;
				}
			}
			
			Transform enchantButton = BottomLeftGrid.transform.Find("08_Button_Inchant");
			enchantButton.gameObject.SetActive(RecvGlobalValue.g_bEnchant);
			newIcon[(int)LeftMenuName.Button_Inchant].SetActive(RecvGlobalValue.g_bEnchant);
			
			// Button offsets stay off until the grid repositions, when OnBottomLeftGridReposition
			// turns them back on.
			foreach(UIButtonOffset buttonOffset in BottomLeftGrid.GetComponentsInChildren<UIButtonOffset>())
				buttonOffset.enabled = false;
			
			SetLocalLabel();
		}
		
		if(g_bNeedFadeIn)
		{
			g_bNeedFadeIn = false;
			FadeInOut.FadeIn(1f);
		}
	}
	
	/// <summary>
	/// Copies newIconSet onto the badge objects and skips entries without an object. newIconSet
	/// must already be built, because every index below Count is looked up.
	/// </summary>
	public void SetNewIconInMainButton()
	{
		if(newIcon == null)
			return;
		
		for(int i = 0; i < newIcon.Length; i++)
		{
			if(newIcon[i] != null)
				newIcon[i].SetActive(newIconSet[(LeftMenuName)i]);
		}
	}
	
	/// <summary>
	/// Order matters here: timers and zoom are set up before any unit load, and the player's data
	/// is loaded or requested before pop-ups, reserved panels and badges are handled.
	/// </summary>
	private void Start()
	{
		// Same guild-effect rule as ShowMainSceneButton_: the effect is on unless the player is a
		// joined guild member.
		if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq <= 0 || RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != 1)
			GameUtil.SetActive(instance.GuildButtonEffect, true);
		else
			GameUtil.SetActive(instance.GuildButtonEffect, false);
		
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(null, null, null);
		
		// Lets the screen dim after the service timeout when the AutoOff option is on; otherwise
		// keeps it awake.
		if(LocalDataUtil.OpenOptionCheck(OpenOptionType.AutoOff))
			Screen.sleepTimeout = ServiceManager.g_iSceenTimeOut;
		else
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		LoadingPanel.Controlled = true;
		
		if(!LocalDataUtil.isLoadingTutorialData)
			LocalDataUtil.SettingLoad();
		
		if(!newUI)
			GenerateSlidePos();
		
		TopMenuPanel.Show(true);
		Debug.Log("Start SceneMain");
		
		Start_3DTroops();
		
		// Units come from one of three paths: a pending friend visit, a changed class (network
		// request or local load), or an unchanged class loaded locally together with the treasure
		// box check.
		if(friendVisitData != null)
		{
			// A visit started from the guild schedules a guild battle check for when the player
			// backs out of the visit.
			if(GameFramework.Instance.isGuildFriendVisit)
			{
				GameFramework.Instance.isGuildFriendVisit = false;
				isGuildBack = true;
				viewNextFunc = new ViewModeNextFunc(GuildBattleCheck);
			}
			LoadUnitFromRecvData(friendVisitData);
			friendVisitData = null;
			m_bRecv = true;
		}
		else if(m_iSelectClass != RecvGlobalValue.GetSelectClassIndex())
		{
			// The class differs from the last lobby load, which is always true on the first load,
			// so character info must be refreshed before any panel uses it.
			RecvGlobalValue.g_bNeedRefreshInfo = true;
			if(!GlobalVersionDefine.g_bIsNetwork)
			{
				LoadUnitLocal();
				m_bRecv = true;
			}
			else
			{
				// Online, units load only after Recv_Packet_CharSelect arrives; m_bRecv stays
				// false until then.
				DataLoadingIcon.ShowLoadingIcon(true, -100);
				string packetName = "Packet_CharSelect";
				JSONObject json = new JSONObject();
				json.Add("USERKEY", RecvGlobalValue.g_iUserID);
				json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
				json.Add("CLASS", RecvGlobalValue.g_iSelectClass);
				string data = json.ToString();
				WebPacketModule.kInst.SendPacket(packetName, data, new RecvCallbackFun(Recv_Packet_CharSelect), null, true, true);
			}
		}
		else
		{
			LoadUnitLocal();
			m_bRecv = true;
			CheckTeatureTime();
		}
		
		AttendSmart = true;
		
		// First entry only: sets up chat, async updates, the mission query, the promotion view or
		// the delayed review flag, the store item list on mobile, and reward refreshes.
		if(ms_bFirst)
		{
			if(TopMenuPanel.instance != null)
				TopMenuPanel.instance.InitChatWindow();
			
			if(AsyncUpdate.kInst != null)
				AsyncUpdate.kInst.InitAsync();
			
			if(CommonWebPacketProcess.kInst != null)
			{
				CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(new PacketLogicCallbackFun(SetSNSConnectMission));
				NMSDKPlugin.instance.updateChannelingInfoToServer(true);
			}
			
			// When the first forced tutorial is done, the promotion view opens and its close leads
			// to the notice view; otherwise the review flag is set after 0.5 s.
			if(LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
				NMUiView.ShowPromotionView(1, true, new NMUiView.ShowViewDelegate(PromotionCallBack));
			else
				StartCoroutine(SetFirstShowReview(0.5f));
			
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				NMIAPManager.instance.GetSkuList();
			
			ms_bFirst = false;
			
			if(LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) && RecvGlobalValue.g_attend_flag == 1)
				ServiceManager.kInst.MarbleLog_Event(RecvGlobalValue.g_attend_cnt, RecvGlobalValue.g_guild_attend_cnt);
			
			CutScene.refrashListReceivedReward();
			RecvGlobalValue.g_RecvSpcealDungeon.Send();
		}
		else
		{
			// Later entries reconnect chat after a guild war attempt and clear the resource cache.
			if(AsyncUpdate.ms_bTryGuildWar)
			{
				AsyncUpdate.ConnectChatServer(CalnoLia.ClientInfo.m_curChatServerIndex);
				Panel_GuildWarLobby.ms_bCallStart = false;
			}
			ResourceManager.Clear();
		}
		
		// Daily pop-ups run only when no earlier panel is on the framework's back stack.
		if(GameFramework.Instance.prevPanelList.Count == 0)
			PopUpWigetWindow();
		
		// Remembers the class now shown, so the next Start can tell whether it changed.
		m_iSelectClass = RecvGlobalValue.GetSelectClassIndex();
		
		if(reservedPanel != PanelType.None)
		{
			_OpenPanel(reservedPanel);
			reservedPanel = PanelType.None;
		}
		
		// Shop badge from stored free-reward times: a stored friend-point time later than now
		// hides the badge, and an earlier or missing time shows it. DateTime.Parse throws on a
		// malformed stored string.
		if(PlayerPrefs.HasKey(RecvGlobalValue.g_strUserNickName + "FreeCash_FriendPoint_DataTime"))
		{
			string friendPointTime = PlayerPrefs.GetString(RecvGlobalValue.g_strUserNickName + "FreeCash_FriendPoint_DataTime");
			System.DateTime nextFreeTime = System.DateTime.Parse(friendPointTime);
			if(nextFreeTime.CompareTo(GlobalUtils.GetNowTime(false)) == 1)
				newIconSet[LeftMenuName.Button_Shop] = false;
			else
				newIconSet[LeftMenuName.Button_Shop] = true;
		}
		else
		{
			newIconSet[LeftMenuName.Button_Shop] = true;
		}
		
		// When the badge is still hidden, a missing garnet time turns it on; a stored garnet time,
		// later than now or not, leaves it off.
		if(!newIconSet[LeftMenuName.Button_Shop])
		{
			if(PlayerPrefs.HasKey(RecvGlobalValue.g_strUserNickName + "FreeCash_GarnetPoint_DataTime"))
			{
				string garnetPointTime = PlayerPrefs.GetString(RecvGlobalValue.g_strUserNickName + "FreeCash_GarnetPoint_DataTime");
				if(System.DateTime.Parse(garnetPointTime).CompareTo(GlobalUtils.GetNowTime(false)) == 1)
					newIconSet[LeftMenuName.Button_Shop] = false;
			}
			else
			{
				newIconSet[LeftMenuName.Button_Shop] = true;
			}
		}
		
		SetNewIconInMainButton();
		
		// Clears the dungeon start table and lets scenes be left again; GotoDungeonScene sets
		// g_bIsSceneOut.
		RecvGlobalValue.g_kStartDungeonTable = null;
		RecvGlobalValue.g_bIsSceneOut = false;
		
		// A guild war summary requested elsewhere is shown once here, and the request is cleared
		// even if no prefab is assigned.
		if(GuildWarSummary.OpenPanel)
		{
			if(GuildWarSummaryPrefab)
				GuildWarSummary.ShowPanel(GuildWarSummaryPrefab, true);
			GuildWarSummary.OpenPanel = false;
		}
		
		FlatRate();
		
		if(DailyReseted)
			DailyResetTreasureBox();
	}
	
	/// <summary>
	/// Coroutine that sets m_bFirstShowReview after the given delay.
	/// </summary>
	private IEnumerator SetFirstShowReview(float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		m_bFirstShowReview = true;
	}
	
	/// <summary>
	/// After the promotion view closes, shows the notice view once, if notices are enabled.
	/// </summary>
	private void PromotionCallBack(NMUiViewState viewState)
	{
		GameFramework.Instance.SDK_Warring("Promotion CallBack : " + viewState.ToString(), true);
		if(viewState == NMUiViewState.CLOSED && ms_bFirst_Notice && LocalVersion.g_bNotice_Enable)
		{
			NMUiView.ShowNoticeView(1, new NMUiView.ShowViewDelegate(NoticeCallBack));
			ms_bFirst_Notice = false;
		}
	}
	
	/// <summary>
	/// When the notice view closes and the review flag is not yet set, sets the flag shortly
	/// afterwards and checks for the review prompt now.
	/// </summary>
	private void NoticeCallBack(NMUiViewState viewState)
	{
		GameFramework.Instance.SDK_Warring("Notice CallBack : " + viewState.ToString(), true);
		if(viewState == NMUiViewState.CLOSED && !m_bFirstShowReview)
		{
			StartCoroutine(SetFirstShowReview(0.01f));
			ShowReviewIfNeeded();
		}
	}
	
	/// <summary>
	/// Shows the store review view only when review is on (value 1), events are on, review data
	/// exists, and its type and period check passes; it also records the flag on the review data.
	/// </summary>
	private void ShowReviewIfNeeded()
	{
		if(RecvGlobalValue.g_iReview_On == 1 && RecvGlobalValue.g_bEvent && RecvGlobalValue.g_Review != null)
		{
			bool showReview = RecvGlobalValue.g_Review.CheckType(RecvGlobalValue.g_iReview_Type, RecvGlobalValue.g_iReview_Period);
			if(showReview)
			{
				GameFramework.Instance.SDK_Warring("Show Review", true);
				RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.NOMAL);
				NMSDKPlugin.instance.ShowGameReviewView();
			}
		}
	}
	
	/// <summary>
	/// Reloads the treasure box from the server when it is flagged as needing a load; otherwise
	/// rebuilds the icon from cached data.
	/// </summary>
	private void CheckTeatureTime()
	{
		if(RecvGlobalValue.g_RecvTreasureBox.needLoad)
			Send_Packet_TreasureSel(false);
		else
			SetTreasureBox(false);
	}
	
	/// <summary>
	/// Returns true when a tutorial should take over. If the first forced tutorial is not done, it
	/// also starts the local guide here; otherwise the story component decides.
	/// </summary>
	private bool TutorialStap()
	{
		if(!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
		{
			tutorialStart = true;
			StartTutorial();
			return true;
		}
		return tutorialStory.TutorialStap();
	}
	
	/// <summary>
	/// Chain of checks before any daily pop-up. Each early return skips everything after it, so the
	/// order decides which pop-up wins. The level-reward check returns only on the call that first
	/// sets its flag.
	/// </summary>
	public void PopUpWigetWindow()
	{
		// A tutorial in progress blocks all pop-ups and starts the story tutorial.
		if(TutorialStap())
		{
			tutorialStart = true;
			tutorialStory.StartTutorial();
			return;
		}
		
		// Until the party status tutorial is done, the party panel opens instead of the pop-ups.
		if(!LocalDataUtil.TutorialStart(TutorialType.PartyStatus))
		{
			_OpenPanel(PanelType.PartyStatus);
			return;
		}
		
		if(!RecvGlobalValue.g_bMainSceneShowLevelReward)
		{
			RecvGlobalValue.g_bMainSceneShowLevelReward = true;
			return;
		}
		
		if(reservedPanel != PanelType.None)
			return;
		
		if(isGotoDungeonTutorial)
			return;
		
		if(g_bNeedPanelTutorial)
		{
			g_bNeedPanelTutorial = false;
			return;
		}
		
		// Guild attendance pop-up: shown only to a joined guild member with an attendance count of
		// 0 to 2 and the attendance flag set.
		if(!DynamicUIManager.attendSmart)
		{
			DynamicUIManager.PopUpTimeClear();
			if(RecvGlobalValue.g_guild_attend_cnt >= 0 && RecvGlobalValue.g_guild_attend_cnt < 3 && RecvGlobalValue.g_attend_flag == 1)
			{
				if(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
					DynamicUIManager.ShowSmartPopuAttend(false);
			}
		}
		
		if(RecvGlobalValue.g_attend_flag == 1 && TopMenuPanel.instance != null)
			TopMenuPanel.instance.ShowAttendCheck();
		
		if(g_iVipLevelUpValue >= 0)
		{
			RecvGlobalValue.ShowVipLevelUpPanel(g_iVipLevelUpValue);
			g_iVipLevelUpValue = -1;
		}
		
		// Loads friends, then SetGiftPlease decides whether to show the gift request prefab.
		FriendLoad.FriendLoadAll(5, new FriendLoadFunc(SetGiftPlease), string.Empty);
		
		if(RecvGlobalValue.g_DungeonClearEvent)
		{
			DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_DUNGEON_CLEAR_EVENT), eMessageBox.MSG_TYPE_OK, null, null, null, null, null);
			RecvGlobalValue.g_DungeonClearEvent = false;
		}
		
		if(RecvGlobalValue.bLevelUpState)
		{
			Instantiate(LevelUpPanelPrefab);
			RecvGlobalValue.bLevelUpState = false;
		}
		
		// Second review check, reached only once the review flag has been set.
		if(m_bFirstShowReview)
		{
			GameFramework.Instance.SDK_Warring("Second ReviewCheck", true);
			ShowReviewIfNeeded();
		}
	}
	
	/// <summary>
	/// Shows the gift request prefab when the feature flag is not 0 and at least one friend is
	/// waiting; the int argument is not used.
	/// </summary>
	public void SetGiftPlease(int dummy)
	{
		if(RecvGlobalValue.g_pester_on == 0)
			return;
		
		if(RecvGlobalValue.g_listRecvAgreeWaitFriends.Count > 0)
			Instantiate(GiftPleasePrefab);
	}
	
	/// <summary>
	/// Shuts down the unit manager, saves the zoom, and clears the singleton so the static wrappers
	/// become no-ops.
	/// </summary>
	private void OnDestroy()
	{
		SceneMainUnitManager.Terminate();
		OnDestroy_3DTroops();
		instance = null;
	}
	
	/// <summary>
	/// Each frame: applies any pending unit reload, updates troops and zoom, and shows each tab's
	/// arrow effect only while no panel is stacked and that tab is closed.
	/// </summary>
	private void Update()
	{
		if(ms_bUnitLoadRefresh)
		{
			ms_bUnitLoadRefresh = false;
			LoadUnitLocal();
			TopMenuPanel.UpdateUI();
		}
		
		Update_3DTroops();
		
		if(GameFramework.Instance.prevPanelList != null)
		{
			if(GameFramework.Instance.prevPanelList.Count > 0)
			{
				m_objRightTabArrowEffect.SetActive(false);
				m_objLeftTabArrowEffect.SetActive(false);
			}
			else
			{
				m_objRightTabArrowEffect.SetActive(!m_objRIghtTabButton.value);
				m_objLeftTabArrowEffect.SetActive(!m_objLeftTabButton.value);
			}
		}
	}
	
	/// <summary>
	/// Maps a panel type to its opener. FriendList opens at once and the others wait for unit
	/// loading. Types not listed do nothing, and any request made while an open is pending is
	/// ignored.
	/// </summary>
	public void _OpenPanel(PanelType panelType)
	{
		if(m_bGoto)
			return;
		
		gotoScenefunc func = null;
		switch(panelType)
		{
		case PanelType.HeroStatus:			func = GotoHeroStatus;			break;
		case PanelType.PartyStatus:			func = GotoPartyStatus;			break;
		case PanelType.DungeonList:			func = GotoDungeonScene;		break;
		case PanelType.NpcUpgrade:			func = GotoNpcUpgrade;			break;
		case PanelType.NpcEnchant:			func = GotoNpcEnchant;			break;
		case PanelType.NpcLevelExpand:		func = GotoNpcLevelExpand;		break;
		case PanelType.NpcCompose:			func = GotoNpcCompose;			break;
		case PanelType.FriendList:
			GotoFriendList();
			return;
		case PanelType.PVP:					func = GotoPVP;					break;
		case PanelType.Wave:				func = GotoWave;				break;
		case PanelType.Guild:				func = GotoGuild;				break;
		case PanelType.Collection:			func = GotoCollection;			break;
		case PanelType.MissionPeriod:		func = GotoMissionPeriod;		break;
		case PanelType.MissionAchievement:	func = GotoMissionAchievement;	break;
		case PanelType.MissionQuest:		func = GotoMissionQuest;		break;
		case PanelType.NpcEvolution:		func = GotoNpcEvolution;		break;
		case PanelType.ChallengeMode:		func = GotoChallengeMode;		break;
		case PanelType.NpcSkillLevelUp:		func = GotoSkillLevelUp;		break;
		case PanelType.Mail:				func = GotoMail;				break;
		case PanelType.Option:				func = GotoSetting;				break;
		}
		
		if(func != null)
			StartCoroutine(_OpenPanel_UnitLoadingWait(func));
	}
	
	/// <summary>
	/// Checks every 0.1 s until CoLoadUnit has finished, then runs the opener and releases the
	/// m_bGoto guard. If loading never completes, the guard stays set.
	/// </summary>
	private IEnumerator _OpenPanel_UnitLoadingWait(gotoScenefunc func)
	{
		m_bGoto = true;
		while(!m_bLoadUnitComplete)
			yield return new WaitForSeconds(0.1f);
		
		func();
		m_bGoto = false;
		yield return null;
	}
	
	/// <summary>
	/// Opens the mapped prefab once character info is current, then reports the main-button click
	/// action with the panel type.
	/// </summary>
	private void OpenPanel_AfterReceiveCharInfo(PanelType panelType)
	{
		OpenPanel_AfterReceiveCharInfo(GetPenelPrefab(panelType));
		ActionManager.kInst.Play(eGameEventAction.Action_Click_MainButton, (int)panelType, 0, 0, 0);
	}
	
	/// <summary>
	/// Three outcomes: the request is dropped when online data has not arrived or a request is
	/// already out; the prefab is instantiated at once when no refresh is needed; otherwise one
	/// CharInfo request is sent and OnReceiveCharInfo instantiates on reply.
	/// </summary>
	private void OpenPanel_AfterReceiveCharInfo(Transform panelPrefab)
	{
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			return;
		
		if(m_bRecevingCharInfo)
			return;
		
		if(!RecvGlobalValue.g_bNeedRefreshInfo)
		{
			m_kReservedPanelPrefab = panelPrefab;
			OnReceiveCharInfo();
			return;
		}
		
		RecvGlobalValue.g_bNeedRefreshInfo = false;
		m_bRecevingCharInfo = true;
		m_kReservedPanelPrefab = panelPrefab;
		CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(OnReceiveCharInfo));
	}
	
	/// <summary>
	/// Returns null for types without a prefab here, such as DungeonList, FriendList or Mail;
	/// OnReceiveCharInfo then does nothing.
	/// </summary>
	public Transform GetPenelPrefab(PanelType panelType)
	{
		switch(panelType)
		{
		case PanelType.HeroStatus:		return heroStatusPanelPrefab;
		case PanelType.PartyStatus:		return partyStatusPanelPrefab;
		case PanelType.NpcUpgrade:		return npcUpgradePanelPrefab;
		case PanelType.NpcEnchant:		return npcEnchantPanelPrefab;
		case PanelType.NpcLevelExpand:	return npcLevelExpandPanelPrefab;
		case PanelType.NpcCompose:		return npcComposePanelPrefab;
		case PanelType.PVP:				return PVPInfoPanelPrefab;
		case PanelType.Wave:			return InfinityInfoPrefab;
		case PanelType.GuildWar:		return GuildPanelPrefab;
		case PanelType.Collection:		return collectionPanelPrefab;
		case PanelType.CharStatus:		return charStatusPanelPrefab;
		case PanelType.ChallengeMode:	return ChallengeModePrefab;
		case PanelType.Guild:			return GuildPrefab;
		default:						return null;
		}
	}
	
	/// <summary>
	/// Callback for CharInfo replies and for direct calls: clears the in-flight flag and
	/// instantiates the stored prefab, if any.
	/// </summary>
	private void OnReceiveCharInfo()
	{
		m_bRecevingCharInfo = false;
		if(m_kReservedPanelPrefab == null)
			return;
		
		Instantiate(m_kReservedPanelPrefab);
	}
	
	private void TutorialStepNext()
	{
		tutorialStart = true;
		if(tutorialStart)
		{
			tutorialStart = false;
			tutorialStory.NextTutorial();
		}
	}
	
	private void GotoMail()
	{
		if(TopMenuPanel.instance != null)
			TopMenuPanel.instance.OpenMailPanel();
	}
	
	/// <summary>
	/// Clears the hero badge both in the static set and on screen before opening the panel.
	/// </summary>
	private void GotoHeroStatus()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		TutorialStepNext();
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Hero] = false;
			newIcon[(int)LeftMenuName.Button_Hero].SetActive(newIconSet[LeftMenuName.Button_Hero]);
		}
		OpenPanel_AfterReceiveCharInfo(PanelType.HeroStatus);
	}
	
	/// <summary>
	/// The click sound plays only when no troop key is preset, so opening from a troop model
	/// through OnClickTroop is silent.
	/// </summary>
	private void GotoPartyStatus()
	{
		if(PartyStatusPanel.visiblePartyKey == null)
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		
		TutorialStepNext();
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Troop] = false;
			newIcon[(int)LeftMenuName.Button_Troop].SetActive(newIconSet[LeftMenuName.Button_Troop]);
		}
		OpenPanel_AfterReceiveCharInfo(PanelType.PartyStatus);
	}
	
	/// <summary>
	/// Blocked during the tutorial and before online data has arrived.
	/// </summary>
	private void GotoChallengeMode()
	{
		if(RecvGlobalValue.g_bIsTutorial)
			return;
		
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			return;
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		OpenPanel_AfterReceiveCharInfo(PanelType.ChallengeMode);
		Debug.Log("Click GtoChallangeMode");
	}
	
	/// <summary>
	/// g_bIsSceneOut blocks a second entry; Start and the dungeon tutorial callback reset it.
	/// Tutorial steps advance before the data checks, so they run even when the scene change is
	/// then refused.
	/// </summary>
	public void GotoDungeonScene()
	{
		if(RecvGlobalValue.g_bIsSceneOut)
			return;
		
		RecvGlobalValue.g_bIsSceneOut = true;
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		
		if(tutorialStart)
			NextTutorial();
		
		if(isGotoDungeonTutorial && tutorial_guide != null)
		{
			AttendSmart = false;
			tutorial_guide.NextTutorial();
		}
		
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			return;
		
		// Without a pending refresh, the dungeon list scene loads at once; otherwise it loads
		// after the CharInfo reply.
		if(!RecvGlobalValue.g_bNeedRefreshInfo)
		{
			StartDungeonScene();
			return;
		}
		
		RecvGlobalValue.g_bNeedRefreshInfo = false;
		CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(StartDungeonScene));
	}
	
	private void StartDungeonScene()
	{
		GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
	}
	
	private void GotoWave()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		GameObject infinityInfo = InfinityInfoPrefab.gameObject;
		if(infinityInfo != null)
			Instantiate(infinityInfo);
	}
	
	/// <summary>
	/// Chat and settings open by sending a message to the top menu; no receiver is required, so a
	/// missing handler fails silently.
	/// </summary>
	private void GotoChatting()
	{
		if(TopMenuPanel.instance != null)
			TopMenuPanel.instance.SendMessage("OnClickChatting", SendMessageOptions.DontRequireReceiver);
	}
	
	private void GotoSetting()
	{
		if(TopMenuPanel.instance != null)
			TopMenuPanel.instance.SendMessage("OnClickSetting", SendMessageOptions.DontRequireReceiver);
	}
	
	private void GotoPVP()
	{
		TutorialStepNext();
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		GameObject pvpInfo = PVPInfoPanelPrefab.gameObject;
		if(pvpInfo != null)
			Instantiate(pvpInfo);
	}
	
	/// <summary>
	/// Shared opener for the unit-management panels: sets the category the panel reads when it
	/// opens, clears the troop badge, and instantiates the prefab. Evolution, upgrade and skill
	/// level-up share one prefab and differ only by category.
	/// </summary>
	private void OpenNpcAdmin(NPCAdminCategory category, Transform panelPrefab)
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Troop] = false;
			newIcon[(int)LeftMenuName.Button_Troop].SetActive(false);
		}
		NPCAdmin.reservCategory = category;
		Instantiate(panelPrefab);
	}
	
	private void GotoNpcEvolution()
	{
		OpenNpcAdmin(NPCAdminCategory.Evolution, npcUpgradePanelPrefab);
	}
	
	private void GotoNpcUpgrade()
	{
		OpenNpcAdmin(NPCAdminCategory.Upgrade, npcUpgradePanelPrefab);
	}
	
	private void GotoSkillLevelUp()
	{
		OpenNpcAdmin(NPCAdminCategory.SkillLevelUp, npcUpgradePanelPrefab);
	}
	
	private void GotoNpcEnchant()
	{
		OpenNpcAdmin(NPCAdminCategory.Enchant, npcEnchantPanelPrefab);
	}
	
	private void GotoNpcLevelExpand()
	{
		OpenNpcAdmin(NPCAdminCategory.LevelExpends, npcLevelExpandPanelPrefab);
	}
	
	private void GotoNpcCompose()
	{
		OpenNpcAdmin(NPCAdminCategory.Compose, npcComposePanelPrefab);
	}
	
	/// <summary>
	/// Reuses the cached friend panel and reactivates it while it still exists; both paths send
	/// handlerSet and register the panel with the framework.
	/// </summary>
	private void GotoFriendList()
	{
		TutorialStepNext();
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Friend] = false;
			newIcon[(int)LeftMenuName.Button_Friend].SetActive(false);
		}
		
		if(m_Dialog_friend == null)
		{
			GameObject friendPanel = FriendPanelPrefab.gameObject;
			if(friendPanel != null)
				m_Dialog_friend = Instantiate(friendPanel) as GameObject;
			m_Dialog_friend.SendMessage("handlerSet");
			GameFramework.Instance.Panel_add(m_Dialog_friend);
		}
		else
		{
			m_Dialog_friend.SetActive(true);
			m_Dialog_friend.SendMessage("handlerSet");
			GameFramework.Instance.Panel_add(m_Dialog_friend);
		}
	}
	
	/// <summary>
	/// The guild battle check is sent before the tutorial and data checks, so it goes out even when
	/// the panel does not open.
	/// </summary>
	private void GotoGuild()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(null, null, null);
		
		if(RecvGlobalValue.g_bIsTutorial)
			return;
		
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			return;
		
		TutorialStepNext();
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Guidebook] = false;
			newIcon[(int)LeftMenuName.Button_Guidebook].SetActive(false);
		}
		OpenPanel_AfterReceiveCharInfo(PanelType.Guild);
	}
	
	/// <summary>
	/// The badge is cleared before the data check, so it is cleared even when the scene change is
	/// refused.
	/// </summary>
	private void GotoShop()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Shop] = false;
			newIcon[(int)LeftMenuName.Button_Shop].SetActive(false);
		}
		
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			return;
		
		GameFramework.Instance.GotoScene("SceneShop", false, false);
	}
	
	private void GotoCollection()
	{
		if(RecvGlobalValue.g_bIsTutorial)
			return;
		
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			return;
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(newIconSet != null)
		{
			newIconSet[LeftMenuName.Button_Guidebook] = false;
			newIcon[(int)LeftMenuName.Button_Guidebook].SetActive(false);
		}
		OpenPanel_AfterReceiveCharInfo(PanelType.Collection);
	}
	
	/// <summary>
	/// Mission panels open through the top menu; with no top menu, only the click sound plays.
	/// </summary>
	private void GotoMissionPeriod()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(TopMenuPanel.instance != null)
		{
			TutorialStepNext();
			TopMenuPanel.instance.OpenMissionPeriodPanel();
		}
	}
	
	private void GotoMissionAchievement()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(TopMenuPanel.instance != null)
		{
			TutorialStepNext();
			TopMenuPanel.instance.OpenMissionAchievementPanel();
		}
	}
	
	private void GotoMissionQuest()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(TopMenuPanel.instance != null)
		{
			TutorialStepNext();
			TopMenuPanel.instance.OpenMissionQuestPanel();
		}
	}
	
	private void GotoGrowTip()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(m_transGrowGuidePrefab != null)
			Instantiate(m_transGrowGuidePrefab);
	}
	
	/// <summary>
	/// Handles the class-select reply. It stores the evolution ticket, equip group, class,
	/// collection, mission, fixed-charge, item, unit, stage and star data in the globals, then
	/// requests a unit reload through ms_bUnitLoadRefresh.
	/// </summary>
	private void Recv_Packet_CharSelect(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_CharSelect : " + packet);
		m_bRecv = true;
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		
		// If the reply fails to parse, only the login pop-up check and the treasure box check
		// below still run.
		JSONObject json = JSONObject.Parse(packet);
		if(json != null)
		{
			JSONArray items = json.GetArray("items");
			JSONArray npcs = json.GetArray("npcs");
			
			if(json.ContainsKey("is_evolution_clear"))
				RecvGlobalValue.g_iEvolutionDungeonLifeTicketCount = (int)json.GetNumber("is_evolution_clear");
			
			if(json.ContainsKey("evolution_clear_date"))
			{
				string clearDate = json.GetString("evolution_clear_date");
				if(clearDate != null)
					RecvGlobalValue.g_dateEvolutionDungeonLifeTicketLastUseDate = System.DateTime.Parse(clearDate);
			}
			
			// Equip group 3 is kept only once its purchase tutorial is done; otherwise group 0 is
			// used. A missing slot number also means group 0.
			if(json.ContainsKey("npc_slot_no"))
			{
				int partyEquipGroup = GameUtil.GetPartyEquipGroupIndex((int)json.GetNumber("npc_slot_no"));
				if(partyEquipGroup == 3 && !LocalDataUtil.TutorialStart(TutorialType.Buy_PartyEquipGroup_4))
					partyEquipGroup = 0;
				RecvGlobalValue.g_iPartyEquipGroupNo = partyEquipGroup;
			}
			else
			{
				RecvGlobalValue.g_iPartyEquipGroupNo = 0;
			}
			
			// Before the first forced tutorial is done, each received unit is logged as newly
			// obtained.
			bool tutorialDone = LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01);
			if(!tutorialDone)
			{
				foreach(JSONValue npcValue in npcs)
				{
					JSONObject npcJson = npcValue.Obj;
					if(npcJson != null)
					{
						RecvNpcData npcData = new RecvNpcData();
						RecvGlobalValue.SetRecvNpcDataFromJSON(npcJson, npcData);
						ServiceManager.kInst.MarbleLog_NpcTake(npcData, 1);
					}
				}
			}
			
			// A class number of 0 falls back to the previously shown index plus one.
			if(json.ContainsKey("last_class_no"))
			{
				RecvGlobalValue.g_iSelectClass = (int)json.GetNumber("last_class_no");
				if(RecvGlobalValue.g_iSelectClass == 0)
					RecvGlobalValue.g_iSelectClass = m_iSelectClass + 1;
			}
			
			// Any collection count above zero lights the guidebook badge and flags collection data
			// for loading.
			int collectionCount = 0;
			if(json.ContainsKey("collection"))
			{
				collectionCount = (int)json.GetNumber("collection");
				if(collectionCount > 0)
				{
					newIconSet[LeftMenuName.Button_Guidebook] = true;
					RecvGlobalValue.g_bNeedCollectionDataLoad = true;
				}
				SetNewIconInMainButton();
			}
			
			RecvGlobalValue.SetRecvStageMissionRewardDataFromJson(json);
			
			// When the fixed flag is 0, a fixed past date string is stored under the
			// nickname-prefixed expiry key; the expiry string is kept globally in every case.
			int fixedFlag = (int)json.GetNumber("fixed");
			string fixedExpireDate = json.GetString("fixed_expire_date");
			RecvGlobalValue.g_ExpireDate = fixedExpireDate;
			if(fixedFlag == 0)
				PlayerPrefs.SetString(RecvGlobalValue.g_strUserNickName + "fixed_expire_date", "1970-01-01");
			
			RecvGlobalValue.SetRecvItemData(items);
			RecvGlobalValue.SetRecvNpcData(npcs, null);
			
			string stageList = json.GetString("stage_list");
			RecvGlobalValue.SetRecvDungeonData(stageList);
			
			string starList = json.GetString("star_list");
			RecvGlobalValue.SetRecvStarGatheringData(starList);
			
			if(json.ContainsKey("STARREWARDID"))
				RecvGlobalValue.g_iLastGetStarGatheringRewardIndex = (int)json.GetNumber("STARREWARDID");
			
			// Units are rebuilt from the received data before FlatRate reads g_ExpireDate.
			RecvGlobalValue.UnitUpdateFromRecvData();
			FlatRate();
			
			// A positive fixed flag adds the accessory's CashUseValue to the user's currency and
			// shows a message with that amount.
			if(fixedFlag > 0)
			{
				AccessoryData accessory = null;
				uint fixedGarnetID = 300080095u;
				if(GameFramework.Instance._AccessoryTable.GetData(fixedGarnetID, out accessory))
				{
					RecvGlobalValue.g_kRecvUserData.iJuwel += accessory.CashUseValue;
					string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_SHOP_FIXED_GARNET);
					message = string.Format(message, accessory.CashUseValue);
					DynamicUIManager.ShowMessageBox(message, eMessageBox.MSG_TYPE_OK, null, null, null, null, null);
				}
			}
			
			ms_bUnitLoadRefresh = true;
			ServiceManager.kInst.MarbleLog_Login(true);
		}
		
		// The type-3 login pop-up runs when the guild attendance pop-up does not apply: the count
		// is outside 0 to 2 or the attendance flag is not 1.
		if(RecvGlobalValue.g_guild_attend_cnt < 0 || RecvGlobalValue.g_guild_attend_cnt >= 3 || RecvGlobalValue.g_attend_flag != 1)
			DynamicUIManager.ShowSmartPopup_LoginType3(false);
		
		CheckTeatureTime();
	}
	
	/// <summary>
	/// Old-layout labels: each child is found at the two-digit index plus one, an underscore, the
	/// name, then "/Label"; for example, Button_Shop (8) gives "09_Button_Shop/Label". Names
	/// without a case keep their current text.
	/// </summary>
	private void SetLocalLabel()
	{
		foreach(LeftMenuName menuName in System.Enum.GetValues(typeof(LeftMenuName)))
		{
			if(menuName == LeftMenuName.Count)
				continue;
			
			string labelPath = string.Format("{0:00}_{1}/Label", (int)menuName + 1, menuName.ToString());
			switch(menuName)
			{
			case LeftMenuName.Button_Friend:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE2);
				break;
			case LeftMenuName.Button_Hero:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE3);
				break;
			case LeftMenuName.Button_Troop:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE4);
				break;
			case LeftMenuName.Button_Guidebook:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE5);
				break;
			case LeftMenuName.Button_MissionPeriod:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE6);
				break;
			case LeftMenuName.Button_Guild:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE7);
				break;
			case LeftMenuName.Button_Shop:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE8);
				break;
			case LeftMenuName.Button_Inchant:
				if(RecvGlobalValue.g_bEnchant)
					BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE2);
				break;
			case LeftMenuName.Button_GrowTip:
				BottomLeftGrid.transform.FindChild(labelPath).GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
				break;
			}
		}
		
		BottomMenu.transform.Find("Group_Right/Button_PVP/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE9);
		BottomMenu.transform.Find("Group_Right/Button_Stage/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE10);
		BottomMenu.transform.Find("Group_Right/Button_TPVTP/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_TITLE11);
	}
	
	/// <summary>
	/// Back handler for a friend visit. With panel titles still open, it hides the visited models
	/// (unless returning to the guild) and runs viewNextFunc; with none left, it reloads the
	/// player's own units.
	/// </summary>
	public void OnCharVisitBack()
	{
		if(!isGuildBack)
		{
			TopMenuPanel.Show(true);
			PanelTitle.HidePanelTitle();
		}
		
		// Iterating backwards keeps the loop valid if closing a tooltip removes it from the list.
		for(int i = Tooltip.Instance.tooltipItems.Count - 1; i >= 0; i--)
			Tooltip.Instance.tooltipItems[i].SendMessage("OnClickClose");
		
		if(PanelTitle.instance.Title_List.Count > 0)
		{
			if(!isGuildBack)
				ShowEntity_(false);
			isGuildBack = false;
			
			if(m_bFriendViewMode)
			{
				if(viewNextFunc != null)
					viewNextFunc();
				viewNextFunc = null;
			}
		}
		else
		{
			LoadUnitLocal();
		}
		
		GuildMainPanel.isGuildMemberVisit = false;
		m_bFriendViewMode = false;
	}
	
	/// <summary>
	/// Plays the tab's slide tween forward when the toggle is on and backward when it is off.
	/// </summary>
	private void OnClickBottomMenu(GameObject buttonObject)
	{
		bool isOn = buttonObject.GetComponent<UIToggle>().value;
		buttonObject.transform.parent.GetComponentInChildren<TweenPosition>().Play(isOn);
	}
	
	/// <summary>
	/// Troop buttons open the party panel focused on that unit, but not while a friend's units are
	/// shown.
	/// </summary>
	private void OnClickTroop(GameObject buttonObject)
	{
		CharKey charKey = buttonObject.GetComponent<TroopButton>().charKey;
		if(!m_bFriendViewMode)
		{
			PartyStatusPanel.visiblePartyKey = charKey;
			GotoPartyStatus();
		}
	}
	
	/// <summary>
	/// Creates the tutorial guide under the bottom-right anchor at unit scale.
	/// </summary>
	private GameResultGuide CreateTutorialGuide()
	{
		GameObject guideObject = (GameObject)Instantiate(m_guide);
		guideObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		guideObject.transform.localScale = Vector3.one;
		return guideObject.GetComponent<GameResultGuide>();
	}
	
	/// <summary>
	/// One step per highlighted button, all with the same start index. Step 7 shows the first units
	/// and hides the guide, step 8 hides the guide, step 9 hides the units again, and step 10 dims
	/// the screen.
	/// </summary>
	private void StartTutorial()
	{
		List<TutorialProgress> progressList = new List<TutorialProgress>();
		tutorial_guide = CreateTutorialGuide();
		
		for(int i = 0; i < tutorialPointButton.Count; i++)
		{
			TutorialProgress progress = new TutorialProgress();
			progress.TutorialIndex = i;
			progress.button_Background = tutorialPointButton[i];
			progress.startDefineIndex = 399;
			if(i == 7)
			{
				progress.nextStepFunc = new NextFuncHandler(ShowFirstGetNpc);
				progress.isGuideActive = false;
			}
			if(i == 8)
				progress.isGuideActive = false;
			if(i == 9)
				progress.nextStepFunc = new NextFuncHandler(HideFirstGetNpc);
			if(i == 10)
				progress.isDimmed = true;
			progressList.Add(progress);
		}
		
		tutorial_guide.SetTutorialProgress(progressList, 0, TutorialType.ForceMain, null);
	}
	
	/// <summary>
	/// Finds the first-level row for the player's table ID by subtracting the level and adding one;
	/// if GetLevel gives 5 for ID 105, the lookup uses 101. Then shows that row's first units.
	/// </summary>
	private void ShowFirstGetNpc()
	{
		List<CharKey> npcList = new List<CharKey>();
		int tableID = GameFramework.Instance.PlayerKey.TableID;
		tableID = tableID - GameUtil.GetLevel(tableID) + 1;
		
		StartRewardData startReward;
		if(GameFramework.Instance._StartRewardDataTable.GetData(tableID, out startReward))
		{
			// Reads the first two starting units of the row.
			for(int i = 0; i < 2; i++)
				npcList.Add(GameUtil.GetCharkeyInNpcTable(startReward.listStartNpcState[i].iTableID, 1, 0));
		}
		tutorial_guide.ShowGetNpcPanel(npcList);
	}
	
	private void HideFirstGetNpc()
	{
		tutorial_guide.HideGetNpcPanel();
	}
	
	/// <summary>
	/// Builds the post-dungeon tutorial for four panel types; any other type destroys the guide
	/// instead. Step 1 is a dimmed, non-button step, and the callback runs after the last step.
	/// </summary>
	public void TutorialEndNextDungeon(PanelType _type)
	{
		List<TutorialProgress> progressList = new List<TutorialProgress>();
		if(tutorial_guide == null)
			tutorial_guide = CreateTutorialGuide();
		
		int startDefineIndex = -1;
		switch(_type)
		{
		case PanelType.HeroStatus:	startDefineIndex = 753; break;
		case PanelType.PartyStatus:	startDefineIndex = 755; break;
		case PanelType.PVP:			startDefineIndex = 977; break;
		case PanelType.Guild:		startDefineIndex = 979; break;
		}
		
		if(startDefineIndex <= 0)
		{
			DestroyImmediate(tutorial_guide.gameObject);
			tutorial_guide = null;
			return;
		}
		
		for(int i = 0; i < tutorialEndDungeonPointButton.Count; i++)
		{
			TutorialProgress progress = new TutorialProgress();
			progress.TutorialIndex = i;
			progress.button_Background = tutorialEndDungeonPointButton[i];
			progress.startDefineIndex = startDefineIndex;
			if(i == 1)
			{
				progress.isButton = false;
				progress.isDimmed = true;
			}
			progressList.Add(progress);
		}
		
		isGotoDungeonTutorial = true;
		tutorial_guide.SetTutorialProgress(progressList, 0, TutorialType.None, new NextFuncHandler(TutorialGotoDungeonNextFunc));
	}
	
	/// <summary>
	/// Lets scenes be left again and ends the dungeon tutorial. If the forced tutorial is done and
	/// AttendSmart is still set, it shows the guild attendance pop-up under the same member and
	/// count rules as PopUpWigetWindow.
	/// </summary>
	private void TutorialGotoDungeonNextFunc()
	{
		RecvGlobalValue.g_bIsSceneOut = false;
		isGotoDungeonTutorial = false;
		if(!DynamicUIManager.attendSmart && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) && AttendSmart)
		{
			DynamicUIManager.PopUpTimeClear();
			if(RecvGlobalValue.g_guild_attend_cnt >= 0 && RecvGlobalValue.g_guild_attend_cnt < 3 && RecvGlobalValue.g_attend_flag == 1
				&& RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == 1)
			{
				DynamicUIManager.ShowSmartPopuAttend(false);
			}
		}
	}
	
	/// <summary>
	/// Sends the tutorial end flag only while the main tutorial runs here.
	/// </summary>
	public void NextTutorial()
	{
		if(tutorialStart)
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(18, null);
	}
	
	/// <summary>
	/// The theme list panel calls back to this object; OnClickSpecialTheme then selects the area
	/// view and opens the dungeon list.
	/// </summary>
	private void OnClickSpecialDungeon()
	{
		SpecialThemeListPanel themeListPanel = (Instantiate(specialThemeListPanelPrefab) as Transform).GetComponent<SpecialThemeListPanel>();
		themeListPanel.ShowPanel(gameObject);
	}
	
	private void OnClickSpecialTheme(int category)
	{
		DungeonMapPanel.isArea = true;
		DungeonMapPanel.m_selectTheme = category;
		_OpenPanel(PanelType.DungeonList);
	}
	
	/// <summary>
	/// Opens the event panel only when notices are enabled.
	/// </summary>
	private void OnButtonAREvent()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(LocalVersion.g_bNotice_Enable)
		{
			GameObject eventObject = (GameObject)Instantiate(AREventPrefab.gameObject);
			eventObject.transform.localPosition = Vector3.zero;
			eventObject.GetComponent<AREventPanel>().SetEvent(AREventType.Npc, null, null);
		}
	}
	
	private void BtnEventClick()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		NMUiView.ShowNoticeView(2, null);
	}
	
	private void BtnCouponClick()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		NMUiView.ShowCouponView(new NMUiView.ShowViewDelegate(OnShowCouponViewCallBack));
	}
	
	/// <summary>
	/// Only a REWARDED close triggers the framework's coupon callback.
	/// </summary>
	private void OnShowCouponViewCallBack(NMUiViewState viewState)
	{
		if(viewState == NMUiViewState.REWARDED)
			GameFramework.Instance.CallbackCoupon();
	}
	
	private void OnClickDaily()
	{
		TopMenuPanel.instance.ShowAttendCheck();
	}
	
	private void OnButtonBanner()
	{
		GotoShop();
	}
	
	/// <summary>
	/// Flat-rate button. It stays hidden when the fixed-cash option is 0 or the shop entry is
	/// missing. Otherwise it shows the remaining days, or the bonus text when no expiry is stored
	/// or less than one full day remains.
	/// </summary>
	private void FlatRate()
	{
		m_objButtonPeriodGarnet.SetActive(false);
		if(LocalVersion.g_iFixedCash == 0)
			return;
		
		int flatRateID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID);
		CashShopData cashShopData;
		if(!GameFramework.Instance._CashShopTable.GetData((uint)flatRateID, out cashShopData))
			return;
		
		UILabel typeLabel = GameUtil.FindChildRecursiveType<UILabel>(m_objButtonPeriodGarnet.transform, "Label_Type");
		GameUtil.SetLabelText(typeLabel, StringManager.GetUIString(eUIString.UISTRING_FIXED_TYPE));
		
		UILabel bonusLabel = GameUtil.FindChildRecursiveType<UILabel>(m_objButtonPeriodGarnet.transform, "Label_Bonus");
		if(string.IsNullOrEmpty(RecvGlobalValue.g_ExpireDate))
		{
			GameUtil.SetLabelText(bonusLabel, StringManager.GetUIString(eUIString.UISTRING_FIXED_BONUS));
			m_objButtonPeriodGarnet.SetActive(true);
			return;
		}
		
		// TimeSpan.Days truncates toward zero: 1 day 23 h gives 1, and 23 h gives 0, so the bonus
		// text appears. A past expiry gives 0 or a negative number and also shows the bonus text.
		System.DateTime expireDate = System.DateTime.Parse(RecvGlobalValue.g_ExpireDate);
		System.DateTime now = System.DateTime.Now;
		int remainDays = (expireDate - now).Days;
		if(remainDays > 0)
			GameUtil.SetLabelText(bonusLabel, remainDays.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS));
		else
			GameUtil.SetLabelText(bonusLabel, StringManager.GetUIString(eUIString.UISTRING_FIXED_BONUS));
		
		m_objButtonPeriodGarnet.SetActive(true);
	}
	
	/// <summary>
	/// Restarts the box sequence at order 1 from the current time, rebuilds the icon, and clears
	/// the daily reset flag.
	/// </summary>
	public void DailyResetTreasureBox()
	{
		DailyReseted = false;
		RecvGlobalValue.g_RecvTreasureBox.setOrder = 1;
		RecvGlobalValue.g_RecvTreasureBox.lLastGetTime = GlobalUtils.GetNowTime(false);
		SetTreasureBox(false);
	}
	
	/// <summary>
	/// Rebuilds the single treasure box icon under its grid. Exits quietly if the icon prefab, the
	/// framework or the group is missing.
	/// </summary>
	private void SetTreasureBox(bool bClick = false)
	{
		if(TreasureIcon == null)
			return;
		
		if(GameFramework.Instance == null)
			return;
		
		if(GroupTreasureBox == null)
			return;
		
		// DestroyImmediate removes the child at once, so childCount drops on each pass; a deferred
		// Destroy would leave the count unchanged and loop forever.
		while(GroupTreasureBox.transform.childCount > 0)
			DestroyImmediate(GroupTreasureBox.transform.GetChild(0).gameObject);
		
		GameObject iconObject = (GameObject)Instantiate(TreasureIcon);
		GlobalUtils.SetLayer(iconObject, GroupTreasureBox.layer);
		Transform iconTransform = iconObject.transform;
		iconTransform.parent = GroupTreasureBox.transform;
		iconTransform.name = TreasureIcon.name;
		iconTransform.localScale = Vector3.one;
		
		// The icon's button sends OnButtonTreasureBox to this object.
		UIButtonMessage buttonMessage = iconTransform.GetComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "OnButtonTreasureBox";
		
		iconTransform.GetComponent<TreasureBoxTimer>().SetTimer(RecvGlobalValue.g_RecvTreasureBox);
		
		// Only after a click, and only when this is not the first open of the day, a local
		// notification is scheduled for the next box, using the table's time value times 60 as the
		// delay.
		TreasureBoxInfo boxInfo;
		if(bClick && !RecvGlobalValue.g_RecvTreasureBox.isFirstOpenByDay() && GameFramework.Instance._TreasureBoxTable.GetData(RecvGlobalValue.g_RecvTreasureBox.setOrder, out boxInfo))
		{
			NMSDKPlugin.instance.SetLocalNotification("TREASUREBOX_ENABLE", StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_TREASUREBOX_ENABLE), boxInfo.time * 60);
		}
		
		GroupTreasureBox.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Box click: a box that is not ready shows its info panel. Otherwise character info is
	/// refreshed first if needed, with the object kept so this method runs again. A full inventory
	/// shows a balloon offering the shop; otherwise the open panel appears.
	/// </summary>
	private void OnButtonTreasureBox(GameObject obj)
	{
		TreasureBoxTimer timer = obj.GetComponent<TreasureBoxTimer>();
		if(timer == null)
			return;
		
		if(!timer.enableGet)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
			GameObject panelObject = (GameObject)Instantiate(TreasureBoxPrefab.gameObject);
			panelObject.GetComponent<TreasureBoxPanel>().UpdateUI(timer);
			return;
		}
		
		if(RecvGlobalValue.g_bNeedRefreshInfo)
		{
			TreasureBoxObject = obj;
			// The refresh flag is cleared right after sending, so the second run after the reply
			// goes straight to the item count check.
			CommonWebPacketProcess.kInst.Send_Packet_CharInfo(new PacketLogicCallbackFun(TreasureBoxGetCharInfoNextFunc));
			RecvGlobalValue.g_bNeedRefreshInfo = false;
			return;
		}
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(RecvGlobalValue.GetRecvItemCount() >= GameFramework.Instance.MaxItemCount)
		{
			string shopButton = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
			string cancelButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
			string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_TREASUREBOX_ERROR_20);
			DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(message), shopButton, cancelButton, new ButtonCallbackFun(GotoShop), new ButtonCallbackFun(DynamicBallonMsg.HideBallonBox));
			return;
		}
		
		GameObject treasurePanel = (GameObject)Instantiate(TreasureBoxPrefab.gameObject);
		treasurePanel.GetComponent<TreasureBoxPanel>().UpdateUI(timer);
	}
	
	private void TreasureBoxGetCharInfoNextFunc()
	{
		if(TreasureBoxObject != null)
		{
			OnButtonTreasureBox(TreasureBoxObject);
			TreasureBoxObject = null;
		}
	}
	
	/// <summary>
	/// Offline, nothing is sent. bClick picks the reply handler, so a click-triggered load also
	/// schedules the notification.
	/// </summary>
	public void Send_Packet_TreasureSel(bool bClick = false)
	{
		if(!GlobalVersionDefine.g_bIsNetwork)
			return;
		
		string packetName = "Packet_TreasureSel";
		JSONObject json = new JSONObject();
		json.Add("USERKEY", RecvGlobalValue.g_iUserID);
		json.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
		json.Add("SESSION", RecvGlobalValue.g_iSessionID);
		string data = json.ToString();
		
		if(!bClick)
			WebPacketModule.kInst.SendPacket(packetName, data, new RecvCallbackFun(Recv_Packet_TreasureSel), null, true, true);
		else
			WebPacketModule.kInst.SendPacket(packetName, data, new RecvCallbackFun(Recv_Packet_TreasureSel_Click), null, true, true);
	}
	
	private void Recv_Packet_TreasureSel(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_TreasureSel : " + packet);
		Debug.Log(packet);
		ApplyTreasureSel(packet, false);
	}
	
	private void Recv_Packet_TreasureSel_Click(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_TreasureSel_Click : " + packet);
		Debug.Log(packet);
		ApplyTreasureSel(packet, true);
	}
	
	/// <summary>
	/// A parse failure leaves the cached box untouched. Otherwise the cache is cleared, refilled
	/// from the "treasure" array (null when absent), and the icon rebuilt.
	/// </summary>
	private void ApplyTreasureSel(string packet, bool bClick)
	{
		JSONObject json = JSONObject.Parse(packet);
		if(json == null)
			return;
		
		RecvGlobalValue.g_RecvTreasureBox.needLoad = false;
		RecvGlobalValue.g_RecvTreasureBox.Clear();
		
		JSONArray treasure = null;
		if(json.ContainsKey("treasure"))
			treasure = json.GetArray("treasure");
		
		RecvGlobalValue.SetRecvTreasureData(treasure);
		SetTreasureBox(bClick);
	}
	
	/// <summary>
	/// Balloon with shop and cancel buttons; choosing the shop opens its cash category.
	/// </summary>
	private void ShowFlatRateShopBallon()
	{
		string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_BALLON_HELP_FLATRATE_SHOP);
		string shopButton = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
		string cancelButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
		DynamicBallonMsg.ShowBallonBoxTwoBtnIcon(message, shopButton, cancelButton, "icon_shop_001", new ButtonCallbackFun(GotoShopFlatRate), null);
	}
	
	/// <summary>
	/// Help for the flat-rate button: with no expiry it offers the shop, while at least one full
	/// day remains it shows the info balloon, and otherwise it offers the shop.
	/// </summary>
	private void FlatRateHelp()
	{
		if(string.IsNullOrEmpty(RecvGlobalValue.g_ExpireDate))
		{
			if(!CheckBeforeChanneling())
				ShowFlatRateShopBallon();
			return;
		}
		
		System.DateTime expireDate = System.DateTime.Parse(RecvGlobalValue.g_ExpireDate);
		System.DateTime now = System.DateTime.Now;
		int remainDays = (expireDate - now).Days;
		if(remainDays > 0)
			DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_FLATRATE, false, null, false);
		else
			ShowFlatRateShopBallon();
	}
	
	private void GotoShopFlatRate()
	{
		if(RecvGlobalValue.g_bIsTutorial)
			return;
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		SceneShop.reservedCategory = ShopCategoryType.Cash;
		GameFramework.Instance.GotoScene("SceneShop", false, false);
	}
	
	private void GotoStrongHelp()
	{
		NMUiView.ShowCustomerSupportView(NMCustomerSupportPage.Guide, null);
	}
	
	/// <summary>
	/// Shown when the required channel is not connected; the second button closes the balloon and
	/// opens the account page of the options panel.
	/// </summary>
	private void ShowConnectionGuide()
	{
		string message = StringManager.GetUIString(eUIString.UISTRING_MAIN_LEADERBOARD);
		string cancelButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
		string optionButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
		DynamicBallonMsg.ShowBallonBoxTwoBtn(message, cancelButton, optionButton, new ButtonCallbackFun(DynamicBallonMsg.HideBallonBox), new ButtonCallbackFun(ShowConnectionOption));
	}
	
	private void ShowConnectionOption()
	{
		DynamicBallonMsg.HideBallonBox();
		OptionPanel.reservOptonType = OptionPanelType.AcountInfo;
		OpenPanel(PanelType.Option);
	}
	
	/// <summary>
	/// The featured tween toggles only when the channel is connected; otherwise the connection
	/// guide is shown.
	/// </summary>
	public void OnClickFeaturedButtonToggle(TweenPosition tweenPosition)
	{
		if(IsConnectionChannel())
			tweenPosition.Toggle();
		else
			ShowConnectionGuide();
	}
	
	public void OnClickLeaderboard(GameObject go)
	{
		StartCoroutine(SetClickDelay(go));
		ServiceManager.gohPlugin.FeaturedShowLeaderBoardAll();
	}
	
	public void OnClickAchievement(GameObject go)
	{
		StartCoroutine(SetClickDelay(go));
		ServiceManager.gohPlugin.FeaturedShowAchievement();
	}
	
	/// <summary>
	/// Disables the button's collider for the configured delay, blocking further taps during that
	/// time; buttons without a collider are left as they are.
	/// </summary>
	private IEnumerator SetClickDelay(GameObject go)
	{
		if(go.collider != null)
		{
			go.collider.enabled = false;
			yield return new WaitForSeconds(LocalValueFloat.Get(LVKey.MainLobbyLeaderBoardButtonDelay));
			go.collider.enabled = true;
		}
	}
	
	/// <summary>
	/// Connected means the SDK returns a non-empty channel ID.
	/// </summary>
	private bool IsConnectionChannel()
	{
		bool isConnected = !string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.GooglePlus));
		return isConnected;
	}
	
	public void OnMoveBottomBG(float value)
	{
		UpdateBottomBG(value);
	}
	
	/// <summary>
	/// Moves the bottom background down from its rest position by BottomBGMaxMove times the value;
	/// does nothing if Awake found no background.
	/// </summary>
	private void UpdateBottomBG(float value)
	{
		if(m_BottomBG != null)
		{
			Vector3 position = m_BottomBGBasePos - new Vector3(0f, BottomBGMaxMove * value, 0f);
			m_BottomBG.transform.localPosition = position;
		}
	}
	
	/// <summary>
	/// New-layout labels: the flat-rate text, every label under the dungeon and challenge buttons,
	/// then single labels found by path.
	/// </summary>
	private void SetLabelString()
	{
		GameObject topLeft = GameObject.Find("Group_TopLeft");
		if(topLeft != null)
		{
			UILabel flatRateLabel = GameUtil.FindChildRecursiveType<UILabel>(topLeft.transform, "GroupFlatRate/lbl_text");
			GameUtil.SetLabelText(flatRateLabel, StringManager.GetUIString(eUIString.UISTRING_SCENEMAIN_FLATRATE_ITEM));
		}
		
		Transform lobbyPanel = GameObject.Find("Panel_Lobby").transform;
		if(lobbyPanel == null)
			return;
		
		Transform dungeonButton = GameUtil.FindChildRecursiveType<Transform>(lobbyPanel, "Group_Bottom/Button_Dungeon");
		foreach(UILabel label in dungeonButton.GetComponentsInChildren<UILabel>())
			GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_TITLE10));
		
		Transform challengeButton = GameUtil.FindChildRecursiveType<Transform>(lobbyPanel, "Group_Bottom/Button_ChallengeMode");
		foreach(UILabel label in challengeButton.GetComponentsInChildren<UILabel>())
			GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME16));
		
		SetLobbyLabel(lobbyPanel, "Group_Bottom/Button_Guild/Label", eUIString.UISTRING_TITLE7);
		SetLobbyLabel(lobbyPanel, "Group_Bottom/Button_Shop/Label", eUIString.UISTRING_TITLE8);
		SetLobbyLabel(lobbyPanel, "Group_Right/Group_RightTab/Button_Hero/Label", eUIString.UISTRING_HERO);
		SetLobbyLabel(lobbyPanel, "Group_Right/Group_RightTab/Button_Troop/Label", eUIString.UISTRING_TROOP);
		SetLobbyLabel(lobbyPanel, "Group_Right/Group_RightTab/Button_Collection/Label", eUIString.UISTRING_COLLECTION);
		SetLobbyLabel(lobbyPanel, "Group_Left/Group_LeftTab/Button_MissionPeriod/Label", eUIString.UISTRING_MAIN_LEFT_TOGGLE_MISSION_PERIOD);
		SetLobbyLabel(lobbyPanel, "Group_Left/Group_LeftTab/Button_MissionAchievement/Label", eUIString.UISTRING_MAIN_LEFT_TOGGLE_MISSION_ACHIEVEMENT);
		SetLobbyLabel(lobbyPanel, "Group_Left/Group_LeftTab/Button_MissionQuest/Label", eUIString.UISTRING_MAIN_LEFT_TOGGLE_MISSION_QUEST);
		SetLobbyLabel(lobbyPanel, "Group_Left/Group_LeftTab/Button_Event/Label", eUIString.UISTRING_MAIN_LEFT_TOGGLE_EVNET);
		SetLobbyLabel(lobbyPanel, "Group_Left/Group_LeftTab/Button_Friend/Label", eUIString.UISTRING_MAIN_LEFT_TOGGLE_FRIEND);
		SetLobbyLabel(lobbyPanel, "Group_Left/Group_LeftTab/Button_GrowTip/Label", eUIString.UISTRING_TO_STRONG);
	}
	
	private void SetLobbyLabel(Transform lobbyPanel, string path, eUIString uiString)
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(lobbyPanel, path);
		GameUtil.SetLabelText(label, StringManager.GetUIString(uiString));
	}
	
	public void GuildBattleCheck()
	{
		GameFramework.Instance.SendGuildBattleCheck();
	}
	
	/// <summary>
	/// Started from Awake after a guild dungeon. If online data has not arrived, it waits 0.5 s
	/// once before calling GotoGuild, which checks the data again.
	/// </summary>
	private IEnumerator EGotoGuild()
	{
		if(GlobalVersionDefine.g_bIsNetwork && !m_bRecv)
			yield return new WaitForSeconds(0.5f);
		
		GotoGuild();
	}
	
	/// <summary>
	/// After the mission query returns, reports the SNS connection action if one of the platform's
	/// channels has an ID.
	/// </summary>
	private void SetSNSConnectMission()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(!string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.GooglePlus)) || !string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.Facebook)))
				ActionManager.kInst.Play(eGameEventAction.Action_Sns_connection, 0, 0, 0, 0);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(!string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.AppleGameCenter)) || !string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(NMChannel.Facebook)))
				ActionManager.kInst.Play(eGameEventAction.Action_Sns_connection, 0, 0, 0, 0);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Caches the background camera and its UIRoot, adds arrow particles, and hides both arrows.
	/// For the new layout, it also creates the entity and name-card groups and uses Camera.main as
	/// the model camera.
	/// </summary>
	private void Awake_3DTroops()
	{
		GameObject backgroundCamera = GameObject.Find("UICamera_Background");
		if(backgroundCamera != null)
		{
			m_kBackgroundCamera = backgroundCamera.GetComponent<Camera>();
			m_kUIRoot = backgroundCamera.transform.GetComponentInParent<UIRoot>();
		}
		
		LeftArrow = GameObject.Find("Sprite_LeftArrow");
		RightArrow = GameObject.Find("Sprite_RightArrow");
		if(arrow_effect != null && ObjectManager.instance != null)
		{
			ObjectManager.instance.CreateParticle(arrow_effect, RightArrow.transform.position, RightArrow.transform.rotation, RightArrow.transform, false, LayerMask.NameToLayer("UI_0"));
			ObjectManager.instance.CreateParticle(arrow_effect, LeftArrow.transform.position, LeftArrow.transform.rotation, LeftArrow.transform, false, LayerMask.NameToLayer("UI_0"));
		}
		LeftArrow.SetActive(false);
		RightArrow.SetActive(false);
		
		if(newUI)
		{
			Transform lobbyPanel = GameObject.Find("Panel_Lobby").transform;
			zoomSlider = lobbyPanel.Find("Group_Center/Slider_Zoom").GetComponent<UISlider>();
			entityGroup = new GameObject("EntityGroup").transform;
			entityCamera = Camera.main;
			nameCardGroup = new GameObject("NameCardGroup").transform;
			nameCardGroup.gameObject.layer = LayerMask.NameToLayer("UI_2");
			UIPanel namePanel = nameCardGroup.gameObject.AddComponent<UIPanel>();
			namePanel.depth = m_iLobbyNameGroupDepth;
		}
	}
	
	/// <summary>
	/// Creates the input timers. On first setup only, it loads the saved zoom (0.5 when none is
	/// saved) and picks the formation: above 0.03 means line I, so the default 0.5 gives line I.
	/// </summary>
	private void Start_3DTroops()
	{
		m_kSlideDelayTime = new TimeHelper(false, false);
		m_kDragTimer = new TimeHelper(false, false);
		m_kDownTimer = new TimeHelper(false, false);
		
		if(bStartZoomSetting)
		{
			if(!PlayerPrefs.HasKey("SceneMainZoom"))
				PlayerPrefs.SetFloat("SceneMainZoom", 0.5f);
			
			zoomValue = zoomSlider.value = PlayerPrefs.GetFloat("SceneMainZoom");
			troopLine = zoomValue > 0.03 ? TroopLine.I : TroopLine.V;
			bStartZoomSetting = false;
		}
	}
	
	/// <summary>
	/// A touch held longer than 1 s counts as touching.
	/// </summary>
	private void Update_3DTroops()
	{
		if(SceneMainUnitManager.m_bTouched && m_kDownTimer.GetElapsedTimeFloat() > 1f)
			SceneMainUnitManager.m_bTouching = true;
		else
			SceneMainUnitManager.m_bTouching = false;
		
		if(newUI)
		{
			// New layout: once the last dragged model is no longer centred, it turns back toward
			// facing -Z, closing about 5 × deltaTime of the gap per frame and snapping into place
			// when a step is under 0.001 degrees.
			Quaternion frontRotation = Quaternion.LookRotation(-Vector3.forward);
			if(m_oldDragEntity != null && m_oldDragEntity != GetCurPosEntity() && m_oldDragEntity.entity != null && m_oldDragEntity.entity.transform.rotation != frontRotation)
			{
				Transform entityTransform = m_oldDragEntity.entity.transform;
				Quaternion rotation = Quaternion.Slerp(entityTransform.rotation, frontRotation, Time.deltaTime * 5f);
				float angle = Quaternion.Angle(rotation, entityTransform.rotation);
				if(angle > 0.001f)
					entityTransform.rotation = rotation;
				else
					entityTransform.rotation = frontRotation;
			}
		}
		else
		{
			// Old layout: each arrow shows when slide slot 3 or slot 1 (see GenerateSlidePos)
			// holds units.
			if(m_bLoadUnitComplete && SceneMainUnitManager.m_listSlidePos.Count > 0)
			{
				if(SceneMainUnitManager.m_listSlidePos[3].GetUnitCount() > 0)
				{
					if(!RightArrow.activeInHierarchy)
						RightArrow.SetActive(true);
				}
				else if(RightArrow.activeInHierarchy)
				{
					RightArrow.SetActive(false);
				}
				
				if(SceneMainUnitManager.m_listSlidePos[1].GetUnitCount() > 0)
				{
					if(!LeftArrow.activeInHierarchy)
						LeftArrow.SetActive(true);
				}
				else if(LeftArrow.activeInHierarchy)
				{
					LeftArrow.SetActive(false);
				}
			}
			SceneMainUnitManager.Update();
		}
		
		// Slider changes, whether from the user or from ProcessZoom, are picked up here once they
		// exceed ZOOM_EPSILON.
		if(Mathf.Abs(zoomValue - zoomSlider.value) > ZOOM_EPSILON)
			OnZoomValueChanged(zoomSlider.value);
	}
	
	/// <summary>
	/// Saves the smoothed zoom so the next lobby load restores it.
	/// </summary>
	private void OnDestroy_3DTroops()
	{
		UICamera.fallThrough = null;
		PlayerPrefs.SetFloat("SceneMainZoom", zoomValue);
	}
	
	/// <summary>
	/// Shows the player's own hero, equipment and units sorted by equip time. It first closes
	/// tooltips and the char status panel and resets the UI for the player's class.
	/// </summary>
	public void LoadUnitLocal()
	{
		if(GameFramework.Instance == null)
			return;
		
		RecvGlobalValue.ClearAIPlayer();
		m_bFriendViewMode = false;
		
		if(Tooltip.Instance.gameObject.activeInHierarchy)
			Tooltip.Hide(null);
		
		if(CharStatusPanel.instance != null)
			CharStatusPanel.instance.SendMessage("OnClickClose");
		
		if(newUI)
		{
			ResetUI(m_bFriendViewMode, GameFramework.GetClassType((uint)GameFramework.Instance.PlayerKey.TableID));
		}
		else
		{
			MainRightInfo.instance.SetButton(false);
			BottomMenu.GetComponentInChildren<BoxCollider>().enabled = true;
			userInfo.SetUserInfo(RecvGlobalValue.g_strUserNickName, RecvGlobalValue.g_RecvProfileInfo.UserName);
			BottomMenu.GetComponent<TweenPosition>().PlayForward();
			foreach(BoxCollider boxCollider in BottomMenu.GetComponentsInChildren<BoxCollider>(true))
				boxCollider.enabled = true;
		}
		
		List<CharKey> supplyCharList = GameFramework.Instance.GetSortedSupplyCharList(CharSortOption.CharEquipTime);
		LoadUnit(GameFramework.Instance.PlayerKey, GameFramework.Instance.EquipParts, supplyCharList, null);
		
		if(TopMenuPanel.instance != null)
			TopMenuPanel.instance.SetProfile(GameFramework.Instance.PlayerKey, RecvGlobalValue.g_strUserNickName, RecvGlobalValue.g_RecvProfileInfo.ProfileImageUrl, true);
	}
	
	public void LoadUnitFromRecvData(FriendVisitData friendVisitData)
	{
		LoadUnitFromRecvData(friendVisitData.strNick, friendVisitData.iPlayerTableID, friendVisitData.listItem, friendVisitData.listRecvNpcs, friendVisitData.profile_url);
	}
	
	/// <summary>
	/// Shows another player's units. It hides the top menu, puts up a back title wired to
	/// OnCharVisitBack, and builds a temporary AI player from the given data, whose hero, equipment
	/// and unit list are then loaded.
	/// </summary>
	public void LoadUnitFromRecvData(string strNick, int iPlayerTableID, Dictionary<long, RecvItemData> listItem, Dictionary<long, RecvNpcData> listRecvNpcs, string profile_url = null)
	{
		TopMenuPanel.Show(false);
		PanelTitle.ShowPanelTitle(PanelType.CharVisit, false, new BackFunc(OnCharVisitBack), -1);
		ShowEntity_(true);
		m_bFriendViewMode = true;
		
		if(newUI)
		{
			ResetUI(m_bFriendViewMode, GameFramework.GetClassType((uint)iPlayerTableID));
		}
		else
		{
			MainRightInfo.instance.SetButton(true);
			BottomMenu.GetComponentInChildren<BoxCollider>().enabled = false;
			if(profile_url != null)
			{
				userInfo.SetUserInfo(strNick, profile_url);
			}
			else
			{
				// Old layout without a profile URL: the image comes from the first matching
				// nickname in the game friend list, then in the second friend list; it stays an
				// empty string when neither list has a match.
				string imageUrl = string.Empty;
				foreach(KeyValuePair<long, RecvFriendData> friend in RecvGlobalValue.g_listGameFriendRecvFriends)
				{
					if(friend.Value.nickname == strNick)
					{
						imageUrl = friend.Value.imgURL;
						break;
					}
				}
				if(imageUrl == string.Empty)
				{
					foreach(KeyValuePair<long, RecvFriendData> friend in RecvGlobalValue.g_listKakaoFriendRecvFriends)
					{
						if(friend.Value.nickname == strNick)
						{
							imageUrl = friend.Value.imgURL;
							break;
						}
					}
				}
				userInfo.SetUserInfo(strNick, imageUrl);
			}
			BottomMenu.GetComponent<TweenPosition>().PlayReverse();
			foreach(BoxCollider boxCollider in BottomMenu.GetComponentsInChildren<BoxCollider>(true))
				boxCollider.enabled = false;
		}
		
		RecvGlobalValue.ClearAIPlayer();
		AIPlayerData aiPlayer = RecvGlobalValue.GenerateAIPlayerFromRecvData(0, iPlayerTableID, listItem, listRecvNpcs, strNick, 0, 0);
		LoadUnit(aiPlayer._bodyKey, aiPlayer._EquipParts, aiPlayer._supplyCharList, strNick);
		
		if(TopMenuPanel.instance != null)
			TopMenuPanel.instance.SetProfile(aiPlayer._bodyKey, strNick, profile_url, false);
	}
	
	/// <summary>
	/// Hides the buttons while the PVP info panel or special mode is open; otherwise the buttons
	/// show unless a friend is being visited. Resets the camera to the centre position, starts a
	/// new slot table, and destroys the old models and name cards.
	/// </summary>
	private void ResetUI(bool friendVisitMode, ClassType classType)
	{
		if(PVPInfoPanel.m_kInst != null || Panel_SpecialMode.instance != null)
		{
			ShowMainSceneButton(false);
			ShowMainModelControllButton(false);
		}
		else
		{
			ShowMainSceneButton(!friendVisitMode);
			ShowMainModelControllButton(true);
		}
		
		if(bStartZoomSetting)
		{
			zoomValue = zoomSlider.value = PlayerPrefs.GetFloat("SceneMainZoom");
			bStartZoomSetting = false;
		}
		
		m_positionIndex = 4;
		entityList = new Dictionary<int, EntityInfo>();
		
		foreach(Transform child in entityGroup)
			Destroy(child.gameObject);
		
		foreach(Transform child in nameCardGroup)
			Destroy(child.gameObject);
	}
	
	/// <summary>
	/// Showing replays the idle clip on every model, preferring idle_normal and logging when only
	/// idle exists.
	/// </summary>
	private void ShowEntity_(bool _show)
	{
		if(_show)
		{
			if(entityGroup != null)
			{
				entityGroup.gameObject.SetActive(true);
				foreach(Animation anim in entityGroup.GetComponentsInChildren<Animation>())
				{
					if(anim.GetClip(strIdleNormal) != null)
					{
						anim.Play(strIdleNormal);
					}
					else if(anim.GetClip(strIdle) != null)
					{
						anim.Play(strIdle);
						MGDebug.LogError(eLogType.System, anim.name + " not have anim : " + strIdleNormal);
					}
				}
			}
			if(nameCardGroup != null)
				nameCardGroup.gameObject.SetActive(true);
		}
		else
		{
			if(entityGroup != null)
				entityGroup.gameObject.SetActive(false);
			if(nameCardGroup != null)
				nameCardGroup.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Clears the previous units and restarts CoLoadUnit. Starting and stopping the coroutine by
	/// name lets a new load cancel one still running. The party list is copied so the coroutine
	/// keeps its own list.
	/// </summary>
	private void LoadUnit(CharKey kHeroKey, List<ItemKey> listEquip, List<CharKey> listParty, string strNick = null)
	{
		m_oldDragEntity = null;
		SceneMainUnitManager.AllDelete();
		m_bLoadUnitComplete = false;
		
		GameObject characterPosition = GameObject.Find("Character_Position");
		UICamera.fallThrough = gameObject;
		
		List<CharKey> troopList = new List<CharKey>();
		if(listParty != null)
		{
			foreach(CharKey charKey in listParty)
				troopList.Add(charKey);
		}
		
		StopCoroutine("CoLoadUnit");
		LoadUnitStruct loadUnitStruct = new LoadUnitStruct();
		loadUnitStruct.positionGroup = characterPosition;
		loadUnitStruct.heroKey = kHeroKey;
		loadUnitStruct.itemList = listEquip;
		loadUnitStruct.troopList = troopList;
		loadUnitStruct.nickName = strNick;
		StartCoroutine("CoLoadUnit", loadUnitStruct);
	}
	
	private IEnumerator CoLoadUnit(LoadUnitStruct loadUnitStruct)
	{
		float progress = 0f;
		float progressIncreasement = 0.11111111f;
		LoadingPanel.Controlled = true;
		LoadingPanel.SetProgress(0f);
		yield return new WaitForEndOfFrame();
		
		GameObject characterPositionGroup = loadUnitStruct.positionGroup;
		CharKey kHeroKey = loadUnitStruct.heroKey;
		List<ItemKey> listEquip = loadUnitStruct.itemList;
		List<CharKey> listParty = loadUnitStruct.troopList;
		string strNick = loadUnitStruct.nickName;
		
		GameDataHero plyaerData;
		if(GameFramework.Instance._HeroTable.GetData((uint)kHeroKey.TableID, out plyaerData))
		{
			Transform heroPosition = characterPositionGroup.transform.FindChild("Hero_Position");
			Entity source = null;
			GameObject sourceObject = null;
			if(!GlobalVersionDefine.g_bIsUseBundle)
				sourceObject = ResourceManager.Load<GameObject>("Prefeb/Unit/HERO/" + plyaerData.Prefabs, false);
			else
				sourceObject = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + plyaerData.strBundleAddress, plyaerData.Prefabs, false);
			
			if(sourceObject != null)
			{
				source = sourceObject.GetComponent<Entity>();
				if(source != null)
				{
					// Disabling components on the source prefab before instantiating means the
					// clone also starts with them disabled.
					source.__fbEnable = false;
					source.GetComponent<Entity>().enabled = false;
					source.GetComponent<NavMeshAgent>().enabled = false;
				}
				
				// Spawned at x = 100, then moved to the hero position by the layout branch below.
				GameObject heroObject = Instantiate(sourceObject, new Vector3(100f, 0f, 0f), heroPosition.rotation) as GameObject;
				Entity heroEntity = heroObject.GetComponent<Entity>();
				SceneMainUnit kLobbyHero = null;
				
				if(newUI)
				{
					Transform pointLight = heroObject.transform.Find("Point light");
					if(pointLight != null)
						pointLight.gameObject.SetActive(false);
					
					heroObject.transform.position = heroPosition.position;
					heroObject.transform.localScale = Vector3.Scale(heroObject.transform.localScale, heroPosition.localScale);
					heroObject.transform.parent = entityGroup;
					heroEntity.Init();
				}
				else
				{
					Vector3 vHeroPos = heroPosition.position;
					vHeroPos.z -= SceneMainUnit.g_fHeroFrontValue;
					heroObject.transform.position = vHeroPos;
					heroObject.transform.localScale = Vector3.Scale(heroObject.transform.localScale, heroPosition.localScale);
					Transform kBodyFX = DoOnlyVfx(heroObject.transform, "CharLobby_Hero").transform;
					kLobbyHero = SceneMainUnitManager.SetHero(heroObject.transform, kBodyFX);
				}
				
				heroObject.SetActive(true);
				
				// Equipment is applied to the active hero, using its world scale for the weapons
				// and wings.
				SwitchEquipment SwitchEquip = heroObject.GetComponent<SwitchEquipment>();
				SwitchEquip.SetEquipParts(listEquip);
				SwitchEquip.SetClassType(GameFramework.GetClassType((uint)heroEntity.TableID));
				SwitchEquip.ChangeArmor_();
				SwitchEquip.ChangeWeapon_R(heroObject.transform.lossyScale);
				SwitchEquip.ChangeWeapon_L(heroObject.transform.lossyScale);
				SwitchEquip.ChangeWing(heroObject.transform.lossyScale);
				
				if(heroObject.activeInHierarchy)
				{
					Animation animation = heroObject.GetComponentInChildren<Animation>();
					if(animation)
					{
						if(animation.GetClip(strIdleNormal) != null)
						{
							animation.Play(strIdleNormal);
						}
						else if(animation.GetClip(strIdle) != null)
						{
							animation.Play(strIdle);
							MGDebug.LogError(eLogType.System, heroObject.name + " not have anim : " + strIdleNormal);
						}
					}
				}
				
				LobbyNameCard lobbyNameCard = Instantiate(lobbyNameCardPrefab) as LobbyNameCard;
				lobbyNameCard.transform.localScale = Vector3.zero;
				if(lobbyNameCard != null)
				{
					lobbyNameCard.transform.parent = nameCardGroup;
					lobbyNameCard.SetNameCardType(LobbyNameCard.NameCardType.Player);
					lobbyNameCard.SetLevel(plyaerData.Level);
					if(strNick == null)
						lobbyNameCard.SetName(RecvGlobalValue.g_strUserNickName);
					else
						lobbyNameCard.SetName(strNick);
					lobbyNameCard.SetGrade(-1);
					if(kLobbyHero != null)
						kLobbyHero.SetNameCard(lobbyNameCard);
				}
				
				DoOnlyVfxFromParent(heroObject.transform, "FX_Hero_Position", Quaternion.identity);
				
				if(GlobalVersionDefine.g_bIsUseBundle)
					GlobalUtils.ShaderRefresh(heroObject.transform);
				
				if(kLobbyHero != null)
					kLobbyHero.SetCharKey(kHeroKey);
				
				if(m_bFriendViewMode)
				{
					SlotIcon slotIcon = heroObject.AddComponent<SlotIcon>();
					slotIcon.UpdateTooltipInfo(RecvGlobalValue.g_listRecvAIPlayer[0], false, null, true, false);
				}
				
				// Slot 0 is the hero, and the camera centres on it at once.
				entityList.Add(0, new EntityInfo(heroEntity, kHeroKey, 0, lobbyNameCard, true, null));
				cameraTarget = GetCameraTargetPosition(entityList[0]);
				UpdateCamera();
				
				progress += progressIncreasement;
				LoadingPanel.SetProgress(progress);
				yield return new WaitForEndOfFrame();
			}
		}
		
		// The player's own view keeps only units in an equip group, while a friend view keeps all
		// of them; the sort then orders them by slot number.
		List<CharKey> listEquipUnit = new List<CharKey>();
		for(int i = 0; i < listParty.Count; i++)
		{
			if(!m_bFriendViewMode)
			{
				if(GameUtil.IsPartyEquipGroup(listParty[i].genericID, -1))
					listEquipUnit.Add(listParty[i]);
			}
			else
			{
				listEquipUnit.Add(listParty[i]);
			}
		}
		listEquipUnit.Sort(new System.Comparison<CharKey>(GameUtil.SortNpcSlotNo));
		
		// In a friend view, a unit counts only if it is marked as equipped. Each kept unit takes
		// the next slot from 1 up; for example, three units fill slots 1 to 3, and slots 4 to 8
		// become placeholders.
		int partyPositionIndex = 1;
		for(int i = 0; i < listEquipUnit.Count; i++)
		{
			if(!m_bFriendViewMode)
			{
				if(!GameUtil.IsPartyEquipGroup(listEquipUnit[i].genericID, -1))
					continue;
			}
			else if(!listEquipUnit[i].Equip)
			{
				continue;
			}
			
			int entityIndex = partyPositionIndex++;
			EntityInfo entityInfo = new EntityInfo(null, listEquipUnit[i], entityIndex, null, false, null);
			entityList.Add(entityIndex, entityInfo);
			if(entityIndex <= 2)
				LoadTroopEntity(entityInfo);
			
			progress += progressIncreasement;
			LoadingPanel.SetProgress(progress);
			yield return new WaitForEndOfFrame();
		}
		
		// The remaining slots up to 8 are empty; only slots 1 and 2 get their marker now.
		for(int i = partyPositionIndex; i <= 8; i++)
		{
			EntityInfo entityInfo = new EntityInfo(null, null, i, null, false, null);
			entityList.Add(i, entityInfo);
			if(i <= 2)
			{
				LoadTroopEntity(entityInfo);
				progress += progressIncreasement;
				LoadingPanel.SetProgress(progress);
			}
		}
		
		// In line V all slots are visible, so every slot that still has no model or marker is
		// loaded here.
		if(troopLine == TroopLine.V)
		{
			for(int i = 0; i <= 8; i++)
			{
				EntityInfo entityInfo = null;
				if(!entityList.TryGetValue(i, out entityInfo))
					continue;
				
				if(entityInfo.entity == null && entityInfo.transEmptyEffect == null)
				{
					LoadTroopEntity(entityInfo);
					progress += progressIncreasement;
					LoadingPanel.SetProgress(progress);
					yield return null;
				}
			}
		}
		
		GameObject dummyCharacterGroup = GameObject.Find("Dummy_Character");
		if(dummyCharacterGroup != null)
			Destroy(dummyCharacterGroup);
		
		// This object receives touches that no UI element catches, which drives OnDrag and
		// OnPress.
		UICamera.fallThrough = gameObject;
		
		if(newUI)
		{
			UpdateArrow();
			UpdateNameCard();
		}
		
		// Completion releases pending panel opens, then runs viewNextFunc when showing the
		// player's own units.
		m_bLoadUnitComplete = true;
		
		if(!m_bFriendViewMode)
		{
			if(viewNextFunc != null)
				viewNextFunc();
			viewNextFunc = null;
		}
		
		NoClickBg.gameObject.SetActive(false);
		LoadingPanel.SetProgress(1f);
		LoadingPanel.Controlled = false;
		
		if(DynamicUIManager.m_CurNetCheker != null)
			DynamicUIManager.m_CurNetCheker.Hide();
	}
	
	/// <summary>
	/// Returns the "party_Position_&lt;index&gt;" transform under the root for the given formation,
	/// or null if the root is missing.
	/// </summary>
	private Transform GetTroopTransform(int index, TroopLine troopLine)
	{
		GameObject positionGroup = troopLine == TroopLine.I ? GameObject.Find("Character_Position") : GameObject.Find("Character_Position_V");
		if(positionGroup == null)
			return null;
		
		return positionGroup.transform.FindChild("party_Position_" + index.ToString());
	}
	
	/// <summary>
	/// Loads one slot. A null key gets an empty-slot marker; otherwise the unit's prefab is loaded,
	/// scaled by its table scale, and given a name card. Returns false when the slot transform,
	/// table row, unique data or prefab is missing.
	/// </summary>
	private bool LoadTroopEntity(EntityInfo entityInfo)
	{
		CharKey charKey = entityInfo.charKey;
		int index = entityInfo.index;
		Transform troopTransform = GetTroopTransform(index, troopLine);
		if(troopTransform == null)
			return false;
		
		if(charKey == null)
		{
			if(m_transEmptyTroopEffect != null)
			{
				entityInfo.transEmptyEffect = ObjectManager.instance.CreateParticle(m_transEmptyTroopEffect, troopTransform.position, entityGroup.rotation, entityGroup, false, entityGroup.gameObject.layer);
				entityInfo.transEmptyEffect.name = entityInfo.transEmptyEffect.name + "_" + entityInfo.index.ToString();
			}
			else
			{
				GameObject emptyObject = new GameObject("Empty_" + index.ToString());
				GlobalUtils.SetLayer(emptyObject, entityGroup.gameObject.layer);
				Transform emptyTransform = emptyObject.transform;
				emptyTransform.parent = entityGroup;
				emptyTransform.localScale = Vector3.one;
				emptyTransform.position = troopTransform.position;
				entityInfo.transEmptyEffect = emptyTransform;
			}
			return true;
		}
		
		NPCData npcData;
		if(!GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData))
			return false;
		
		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
		if(uniqueData == null)
			return false;
		
		if(npcData.GetPrefabs(0) == null)
			return false;
		
		GameObject sourceObject = null;
		string prefabName = npcData.GetPrefabs(0);
		if(!GlobalVersionDefine.g_bIsUseBundle)
			sourceObject = ResourceManager.Load<GameObject>("Prefeb/Unit/NPC/" + uniqueData.strBundleAddress + "/" + prefabName, false);
		else
			sourceObject = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + uniqueData.strBundleAddress, prefabName, false);
		
		if(sourceObject == null)
			return false;
		
		Entity source = sourceObject.GetComponent<Entity>();
		if(source != null)
		{
			source.__fbEnable = false;
			source.GetComponent<Entity>().enabled = false;
			source.GetComponent<NavMeshAgent>().enabled = false;
		}
		
		GameObject npcObject = Instantiate(sourceObject, troopTransform.position, troopTransform.rotation) as GameObject;
		npcObject.transform.localScale = Vector3.Scale(npcObject.transform.localScale, troopTransform.localScale);
		Entity npcEntity = npcObject.GetComponent<Entity>();
		
		Transform pointLight = npcObject.transform.Find("Point light");
		if(pointLight != null)
			pointLight.gameObject.SetActive(false);
		
		npcObject.transform.localScale *= uniqueData.fMainSceneScale;
		npcObject.transform.parent = entityGroup;
		npcEntity.Init();
		npcObject.SetActive(true);
		
		if(npcObject.activeInHierarchy)
		{
			Animation animation = npcObject.GetComponentInChildren<Animation>();
			if(animation)
				NormalIdleFindAndPlay(animation);
		}
		
		if(GlobalVersionDefine.g_bIsUseBundle)
			GlobalUtils.ShaderRefresh(npcObject.transform);
		
		LobbyNameCard nameCard = Instantiate(lobbyNameCardPrefab) as LobbyNameCard;
		nameCard.transform.localScale = Vector3.zero;
		if(nameCard != null)
		{
			nameCard.transform.parent = nameCardGroup;
			// The main unit gets the main troop card and a position effect, except in a friend
			// view.
			bool isMainNpc = charKey.genericID == RecvGlobalValue.g_iMainNpc && !m_bFriendViewMode;
			nameCard.SetNameCardType(isMainNpc ? LobbyNameCard.NameCardType.MainTroop : LobbyNameCard.NameCardType.Default);
			nameCard.SetLevel(charKey.iLevel);
			nameCard.SetName(NameStringTable.GetNameString(npcData.iNameCode));
			nameCard.SetGrade(charKey.grade);
			
			if(isMainNpc)
				DoOnlyVfxFromParent(npcObject.transform, "FX_NPC_Position", Quaternion.identity);
			
			// Units of grade 5 and above get the high-grade effect.
			if(charKey.grade >= 5)
				GameUtil.AttachHighGradeFX(npcEntity, false);
		}
		
		entityInfo.entity = npcEntity;
		entityInfo.nameCard = nameCard;
		
		// Default-card units also get the empty-slot effect as a child of the model.
		if(m_transEmptyTroopEffect != null && entityInfo.nameCard.GetNameCardType() == LobbyNameCard.NameCardType.Default)
		{
			Transform entityTransform = entityInfo.entity.transform;
			entityInfo.transEmptyEffect = ObjectManager.instance.CreateParticle(m_transEmptyTroopEffect, entityTransform.position, entityGroup.rotation, entityTransform, false, entityInfo.entity.gameObject.layer);
		}
		
		if(m_bFriendViewMode)
		{
			SlotIcon slotIcon = npcEntity.gameObject.AddComponent<SlotIcon>();
			slotIcon.UpdateTooltipInfo((ItemKey)charKey, false, null, true, false);
		}
		return true;
	}
	
	/// <summary>
	/// Plays idle_normal, or idle with a warning when only that clip exists; with neither clip, the
	/// animation is left as it is.
	/// </summary>
	public static void NormalIdleFindAndPlay(Animation animation)
	{
		if(animation == null)
			return;
		
		if(animation.GetClip(strIdleNormal) != null)
		{
			animation.Play(strIdleNormal);
		}
		else if(animation.GetClip(strIdle) != null)
		{
			animation.Play(strIdle);
			MGDebug.LogWarning(eLogType.System, animation.name + "NormalIdleFindAndPlay not have anim : " + strIdleNormal);
		}
	}
	
	/// <summary>
	/// Same choice as NormalIdleFindAndPlay, but cross-fades into the clip.
	/// </summary>
	public static void NormalIdleFindAndCrossFade(Animation animation)
	{
		if(animation == null)
			return;
		
		if(animation.GetClip(strIdleNormal) != null)
		{
			animation.CrossFade(strIdleNormal);
		}
		else if(animation.GetClip(strIdle) != null)
		{
			animation.CrossFade(strIdle);
			MGDebug.LogWarning(eLogType.System, animation.name + "NormalIdleFindAndCrossFade not have anim : " + strIdleNormal);
		}
	}
	
	/// <summary>
	/// Old-layout slide slots in list order: party 4, party 1, hero, party 2, party 3. Slot 2 is
	/// the centre, and slots 1 and 3 sit beside it.
	/// </summary>
	private void GenerateSlidePos()
	{
		GameObject characterPosition = GameObject.Find("Character_Position");
		if(characterPosition == null)
			return;
		
		int slideIndex = 0;
		Transform positionTransform = characterPosition.transform.FindChild("party_Position_" + 4.ToString());
		SceneMainUnitManager.m_listSlidePos.Add(new SlidePos(slideIndex++, positionTransform));
		
		positionTransform = characterPosition.transform.FindChild("party_Position_" + 1.ToString());
		SceneMainUnitManager.m_listSlidePos.Add(new SlidePos(slideIndex++, positionTransform));
		
		positionTransform = characterPosition.transform.FindChild("Hero_Position");
		SceneMainUnitManager.m_listSlidePos.Add(new SlidePos(slideIndex++, positionTransform));
		
		for(int i = 2; i < 4; i++)
		{
			positionTransform = characterPosition.transform.FindChild("party_Position_" + i.ToString());
			SceneMainUnitManager.m_listSlidePos.Add(new SlidePos(slideIndex++, positionTransform));
		}
	}
	
	/// <summary>
	/// New layout: rotates the centred model by 50 × deltaTime degrees per unit of horizontal drag
	/// delta, against the drag direction. Old layout: slides at most once every 0.3 s, left for a
	/// negative x and right for a positive x.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		if(!m_bLoadUnitComplete)
			return;
		
		m_kDragTimer.Reset();
		
		if(newUI)
		{
			if(entityList != null)
			{
				EntityInfo curEntity = GetCurPosEntity();
				if(curEntity != null)
				{
					if(curEntity.entity != null)
						curEntity.entity.transform.Rotate(Vector3.up, Time.deltaTime * 50f * -delta.x);
					m_oldDragEntity = curEntity;
				}
			}
		}
		else
		{
			SceneMainUnitManager.m_bTouched = false;
			if(m_kSlideDelayTime.GetElapsedTimeFloat() < 0.3f)
				return;
			
			m_kSlideDelayTime.Reset();
			if(delta.x < 0f)
				SceneMainUnitManager.LeftSlidePos();
			else if(delta.x > 0f)
				SceneMainUnitManager.RightSlidePos();
		}
	}
	
	/// <summary>
	/// A tap is a release that comes more than 0.1 s after the last drag and less than 1 s after
	/// the press. In the new layout, a tap plays idle2 or attack on the picked model and queues
	/// idle; a friend view also shows the model's tooltip.
	/// </summary>
	private void OnPress(bool isDown)
	{
		Debug.Log("Press : " + isDown.ToString());
		SceneMainUnitManager.m_bTouched = isDown;
		
		if(isDown && m_kDownTimer != null)
			m_kDownTimer.Reset();
		
		if(!isDown && m_kDragTimer.GetElapsedTimeFloat() > 0.1f && m_kDownTimer.GetElapsedTimeFloat() < 1f)
		{
			if(newUI && entityList != null)
			{
				EntityInfo pickedEntity = PickEntity();
				if(pickedEntity != null && pickedEntity.entity != null)
				{
					Animation animation = pickedEntity.entity.GetComponentInChildren<Animation>();
					animation.Play(animation.GetClip("idle2") != null ? "idle2" : "attack");
					if(animation.GetClip(strIdleNormal) != null)
					{
						animation.PlayQueued(strIdleNormal);
					}
					else if(animation.GetClip(strIdle) != null)
					{
						animation.PlayQueued(strIdle);
						MGDebug.LogError(eLogType.System, pickedEntity.entity.NameDebug + " not have anim : " + strIdleNormal);
					}
					
					if(m_bFriendViewMode)
						pickedEntity.entity.GetComponent<SlotIcon>().ShowTooltip();
				}
			}
			
			if(!newUI)
				SceneMainUnitManager.PickProcess(false);
		}
	}
	
	private void OnBottomLeftGridReposition()
	{
		foreach(UIButtonOffset buttonOffset in BottomLeftGrid.GetComponentsInChildren<UIButtonOffset>())
			buttonOffset.enabled = true;
	}
	
	/// <summary>
	/// Creates the named effect at the parent's position and rotation without parenting it; returns
	/// null for an empty name, "0", or a missing effect.
	/// </summary>
	private GameObject DoOnlyVfx(Transform parent, string strFXName)
	{
		if(!string.IsNullOrEmpty(strFXName) && strFXName != "0")
		{
			Vector3 position = parent.position;
			GameObject vfxObject = null;
			GameObject vfxPrefab = GameUtil.LoadVfx(strFXName, false);
			if(vfxPrefab != null)
				vfxObject = Instantiate(vfxPrefab, position, parent.rotation) as GameObject;
			
			if(vfxObject != null)
				return vfxObject;
		}
		return null;
	}
	
	/// <summary>
	/// Like DoOnlyVfx, but attaches the effect to the parent at zero local offset and applies the
	/// rotation unless it is identity.
	/// </summary>
	private void DoOnlyVfxFromParent(Transform parent, string strFXName, Quaternion changeRot)
	{
		if(!string.IsNullOrEmpty(strFXName) && strFXName != "0")
		{
			Vector3 position = parent.position;
			GameObject vfxObject = null;
			GameObject vfxPrefab = GameUtil.LoadVfx(strFXName, false);
			if(vfxPrefab != null)
				vfxObject = Instantiate(vfxPrefab, position, parent.rotation) as GameObject;
			
			if(vfxObject != null)
			{
				vfxObject.transform.parent = parent;
				vfxObject.transform.localPosition = Vector3.zero;
				if(changeRot != Quaternion.identity)
					vfxObject.transform.localRotation = changeRot;
			}
		}
	}
	
	/// <summary>
	/// The zoom buttons run ProcessZoom while held; starting it by name lets the release stop it by
	/// name.
	/// </summary>
	public void OnPressZoomIn()
	{
		StartCoroutine("ProcessZoom", 0.9f);
	}
	
	public void OnReleaseZoomIn()
	{
		StopCoroutine("ProcessZoom");
	}
	
	public void OnPressZoomOut()
	{
		StartCoroutine("ProcessZoom", -0.9f);
	}
	
	public void OnReleaseZoomOut()
	{
		StopCoroutine("ProcessZoom");
	}
	
	/// <summary>
	/// Moves the slider toward 1 or 0 at 0.9 per second and stops at the end; a full sweep takes
	/// about 1.1 s.
	/// </summary>
	private IEnumerator ProcessZoom(float offset)
	{
		while((offset > 0f && zoomSlider.value < 1f) || (offset < 0f && zoomSlider.value > 0f))
		{
			zoomSlider.value = Mathf.Clamp01(zoomSlider.value + offset * Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Restarts smoothing toward the new slider value and switches formation at 0.03; for example,
	/// 0.02 gives line V.
	/// </summary>
	public void OnZoomValueChanged(float value)
	{
		StopCoroutine("ProcessSmoothUpdateZoomValue");
		StartCoroutine("ProcessSmoothUpdateZoomValue");
		ChangeTroopLine(value > 0.03 ? TroopLine.I : TroopLine.V);
	}
	
	/// <summary>
	/// Each frame moves zoomValue 6 × deltaTime of the way to the slider value, about a tenth at 60
	/// fps, and updates the camera, until the two are within ZOOM_EPSILON.
	/// </summary>
	private IEnumerator ProcessSmoothUpdateZoomValue()
	{
		while(Mathf.Abs(zoomValue - zoomSlider.value) > ZOOM_EPSILON)
		{
			zoomValue = Mathf.Lerp(zoomValue, zoomSlider.value, 6f * Time.deltaTime);
			UpdateCamera();
			yield return null;
		}
	}
	
	/// <summary>
	/// Acts only on a real change with slots loaded. Arrows and name cards update at once, then the
	/// move animation restarts.
	/// </summary>
	private void ChangeTroopLine(TroopLine troopLine)
	{
		if(SceneMain.troopLine == troopLine || entityList == null || entityList.Count <= 0)
			return;
		
		SceneMain.troopLine = troopLine;
		UpdateArrow();
		UpdateNameCard();
		StopCoroutine("ProcessTroopLine");
		StartCoroutine("ProcessTroopLine");
	}
	
	/// <summary>
	/// Switching to line V recentres the camera on the hero at position 4. Loaded models slide from
	/// the old formation's slot to the new one over 0.3 s, then all models and markers snap to the
	/// new slots. In line V, missing slots are then loaded one per frame.
	/// </summary>
	private IEnumerator ProcessTroopLine()
	{
		if(troopLine == TroopLine.V)
		{
			m_positionIndex = 4;
			int entityIndex = GetEntityIndex(m_positionIndex);
			MoveToTarget(entityList[entityIndex]);
		}
		
		float totalTime = 0.3f;
		float elapsedTime = 0f;
		while(elapsedTime < totalTime)
		{
			elapsedTime += Time.deltaTime;
			foreach(KeyValuePair<int, EntityInfo> pair in entityList)
			{
				EntityInfo entityInfo = pair.Value;
				if(entityInfo.index > 0 && entityInfo.entity != null)
				{
					TroopLine oldLine = troopLine == TroopLine.I ? TroopLine.V : TroopLine.I;
					Vector3 oldPosition = GetTroopTransform(entityInfo.index, oldLine).localPosition;
					Vector3 newPosition = GetTroopTransform(entityInfo.index, troopLine).localPosition;
					entityInfo.entity.transform.localPosition = Vector3.Lerp(oldPosition, newPosition, elapsedTime / totalTime);
				}
			}
			yield return null;
		}
		
		foreach(KeyValuePair<int, EntityInfo> pair in entityList)
		{
			EntityInfo entityInfo = pair.Value;
			if(entityInfo.index > 0)
			{
				if(entityInfo.entity != null)
					entityInfo.entity.transform.localPosition = GetTroopTransform(entityInfo.index, troopLine).localPosition;
				else if(entityInfo.transEmptyEffect != null)
					entityInfo.transEmptyEffect.localPosition = GetTroopTransform(entityInfo.index, troopLine).localPosition;
			}
		}
		yield return null;
		
		if(troopLine == TroopLine.V)
		{
			for(int i = 0; i <= 8; i++)
			{
				EntityInfo entityInfo = null;
				if(!entityList.TryGetValue(i, out entityInfo))
					continue;
				
				if(entityInfo.entity == null && entityInfo.transEmptyEffect == null)
				{
					LoadTroopEntity(entityInfo);
					yield return null;
				}
			}
		}
		
		UpdateNameCard();
	}
	
	/// <summary>
	/// Steps one position per call: a positive deltaX moves to the lower position and a negative
	/// one to the higher, clamped to 0 to 8. It stops at positions without an entity, preloads the
	/// next position beyond, then moves. For example, from position 4 with deltaX 1: position 3
	/// (entity 1), preloading position 2 (entity 3).
	/// </summary>
	public void MoveCamera(int deltaX)
	{
		if(entityList == null)
			return;
		
		if(deltaX == 0)
			return;
		
		int nextPosition = Mathf.Clamp(deltaX > 0 ? m_positionIndex - 1 : m_positionIndex + 1, 0, 8);
		if(nextPosition == m_positionIndex)
			return;
		
		if(!HasEntity(nextPosition))
			return;
		
		int entityIndex = GetEntityIndex(nextPosition);
		m_positionIndex = nextPosition;
		UpdateArrow();
		UpdateNameCard();
		
		int preloadPosition = Mathf.Clamp(deltaX > 0 ? nextPosition - 1 : nextPosition + 1, 0, 8);
		if(preloadPosition != nextPosition && HasEntity(preloadPosition))
		{
			EntityInfo preloadEntity = entityList[GetEntityIndex(preloadPosition)];
			if(preloadEntity.entity == null && preloadEntity.transEmptyEffect == null)
				LoadTroopEntity(preloadEntity);
		}
		
		MoveToTarget(entityList[entityIndex]);
	}
	
	private void MoveToTarget(EntityInfo targetEntity)
	{
		if(targetEntity == null)
			return;
		
		StopCoroutine("ProcessMove");
		StartCoroutine("ProcessMove", targetEntity);
	}
	
	/// <summary>
	/// Duration is distance × Lerp(0.24, 0.7, zoom); for example, 2 units at zoom 0.5 gives 0.94 s.
	/// Each frame lerps from the point already reached, so the motion slows near the end, and the
	/// last step snaps exactly onto the target.
	/// </summary>
	private IEnumerator ProcessMove(EntityInfo targetEntity)
	{
		Vector3 targetPosition = GetCameraTargetPosition(targetEntity);
		float totalTime = Vector3.Distance(cameraTarget, targetPosition) * Mathf.Lerp(0.24f, 0.7f, zoomSlider.value);
		float elapsedTime = 0f;
		while(elapsedTime < totalTime)
		{
			elapsedTime += Time.deltaTime;
			cameraTarget = Vector3.Lerp(cameraTarget, targetPosition, elapsedTime / totalTime);
			UpdateCamera();
			yield return null;
		}
		cameraTarget = targetPosition;
		UpdateCamera();
	}
	
	/// <summary>
	/// Uses the model's own camera offset when it is non-zero. Otherwise it uses the neck or head
	/// bone, or failing that the transform position, raised by one unit for empty-slot markers.
	/// </summary>
	private Vector3 GetCameraTargetPosition(EntityInfo targetEntity)
	{
		Vector3 targetPosition = Vector3.zero;
		Transform targetTransform = null;
		if(targetEntity.entity != null)
		{
			targetPosition = targetEntity.entity.lobbyCameraTargetPosition;
			targetTransform = targetEntity.entity.transform;
		}
		else
		{
			targetPosition = Vector3.zero;
			targetTransform = targetEntity.transEmptyEffect;
		}
		
		if(targetPosition != Vector3.zero)
		{
			targetPosition += targetTransform.position;
		}
		else
		{
			Transform neck = GameUtil.FindChildRecursive(targetTransform, "Bip01 Neck");
			if(neck == null)
				neck = GameUtil.FindChildRecursive(targetTransform, "Bip001 Neck");
			if(neck == null)
				neck = GameUtil.FindChildRecursive(targetTransform, "Bip01 Head");
			
			Vector3 basePosition = targetTransform.position;
			if(targetEntity.transEmptyEffect != null)
				basePosition.y++;
			
			targetPosition = neck != null ? neck.position : basePosition;
		}
		return targetPosition;
	}
	
	/// <summary>
	/// Zoom 0 puts the camera at (target x, 1.2, -3.8), and zoom 1 puts it 1.53 units in front of
	/// the target. The background camera's size shrinks from 1 to 0.7, it rises by zoom × 100, and
	/// it shifts sideways with the camera when the background is wider than the view.
	/// </summary>
	private void UpdateCamera()
	{
		entityCamera.transform.localPosition = Vector3.Lerp(new Vector3(cameraTarget.x, 1.2f, -3.8f), cameraTarget + Vector3.forward * -1.53f, zoomValue);
		m_kBackgroundCamera.orthographicSize = 1f - zoomValue * 0.3f;
		
		float moveRatio = 0f;
		if(BackgroundWidth != 0f)
		{
			float viewWidth = m_kBackgroundCamera.pixelWidth * m_kBackgroundCamera.orthographicSize;
			float backgroundWidth = BackgroundWidth;
			if(m_kUIRoot != null)
			{
				float maximumHeight = m_kUIRoot.maximumHeight;
				float scale = m_kBackgroundCamera.pixelHeight / maximumHeight;
				backgroundWidth *= scale;
			}
			// For example, a scaled background 1000 wide and a view 600 wide give a ratio of 50,
			// so each unit of camera x moves the background by 25.
			if(viewWidth < backgroundWidth)
				moveRatio = (backgroundWidth - viewWidth) / 8f;
		}
		
		Vector3 backgroundPosition = m_kBackgroundCamera.transform.localPosition;
		backgroundPosition.x = entityCamera.transform.localPosition.x * moveRatio * 0.5f;
		backgroundPosition.y = zoomValue * 100f;
		m_kBackgroundCamera.transform.localPosition = backgroundPosition;
		
		UpdateNameCard();
	}
	
	private void UpdateNameCard()
	{
		if(entityList == null)
			return;
		
		Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI_2"));
		if(uiCamera == null)
			return;
		
		foreach(KeyValuePair<int, EntityInfo> pair in entityList)
		{
			EntityInfo entityInfo = pair.Value;
			if(entityInfo.entity == null && entityInfo.transEmptyEffect == null)
				continue;
			
			if(entityInfo.nameCard == null)
				continue;
			
			float scale = (troopLine == TroopLine.I ? 1f : 1f - (entityInfo.index + 1) / 2 * 0.1f) * 0.003f;
			Vector3 entityPosition = Vector3.zero;
			if(entityInfo.entity != null)
				entityPosition = entityInfo.entity.transform.position;
			else if(entityInfo.transEmptyEffect != null)
				entityPosition = entityInfo.transEmptyEffect.position;
			
			entityInfo.nameCard.transform.position = CalculateNameCardPosition(entityPosition, entityInfo.isPlayer);
			entityInfo.nameCard.transform.localScale = new Vector3(scale, scale, scale);
			entityInfo.nameCard.ShowName(troopLine == TroopLine.I || entityInfo.isPlayer);
		}
	}
	
	/// <summary>
	/// Projects the model into screen space, pins the height to 13% of the screen for the player
	/// and 14% for troops in line I, and converts back through the UI camera; line V spreads x by
	/// 5%.
	/// </summary>
	private Vector3 CalculateNameCardPosition(Vector3 entityPosition, bool isPlayer)
	{
		Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI_2"));
		if(uiCamera == null)
			return Vector3.zero;
		
		Vector3 screenPosition = entityCamera.WorldToScreenPoint(entityPosition);
		screenPosition.z = 0f;
		if(isPlayer)
			screenPosition.y = Screen.height * 0.13f;
		else if(troopLine == TroopLine.I)
			screenPosition.y = Screen.height * 0.14f;
		
		Vector3 worldPosition = uiCamera.ScreenToWorldPoint(screenPosition);
		if(troopLine == TroopLine.V)
			worldPosition.x *= 1.05f;
		
		return worldPosition;
	}
	
	/// <summary>
	/// Arrows show only in line I, and only toward a neighbouring position that has an entity.
	/// </summary>
	private void UpdateArrow()
	{
		LeftArrow.SetActive(HasEntity(m_positionIndex - 1) && troopLine == TroopLine.I);
		RightArrow.SetActive(HasEntity(m_positionIndex + 1) && troopLine == TroopLine.I);
	}
	
	/// <summary>
	/// Returns the first entry whose model collider the pointer ray hits, in dictionary order
	/// rather than by distance; returns null when nothing is hit.
	/// </summary>
	private EntityInfo PickEntity()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		foreach(KeyValuePair<int, EntityInfo> pair in entityList)
		{
			EntityInfo entityInfo = pair.Value;
			if(entityInfo.entity == null)
				continue;
			
			Collider modelCollider = entityInfo.entity.ModelCollider;
			RaycastHit hit;
			if(modelCollider != null && modelCollider.Raycast(ray, out hit, float.PositiveInfinity))
				return entityInfo;
		}
		return null;
	}
	
	/// <summary>
	/// Maps a screen position to an entity index: the centre position 4 is the hero 0, odd indices
	/// go left and even indices right. For example, position 3 gives 1 and position 5 gives 2.
	/// </summary>
	private int GetEntityIndex(int positionIndex)
	{
		int[] entityIndexes = new int[] { 7, 5, 3, 1, 0, 2, 4, 6, 8 };
		return entityIndexes[positionIndex];
	}
	
	/// <summary>
	/// A valid position passes when it maps to an index below the slot count; with all nine slots
	/// filled, every position from 0 to 8 passes.
	/// </summary>
	private bool HasEntity(int positionIndex)
	{
		if(positionIndex < 0 || positionIndex > 8)
			return false;
		
		return GetEntityIndex(positionIndex) < entityList.Count;
	}
	
	/// <summary>
	/// The centred slot must already be in entityList, or the indexer throws.
	/// </summary>
	private EntityInfo GetCurPosEntity()
	{
		int entityIndex = GetEntityIndex(m_positionIndex);
		return entityList[entityIndex];
	}
	
	#endregion
	
	/// <summary>
	/// One lobby slot: its loaded model (null until loaded), its unit key (null for an empty slot),
	/// slot index, name card, whether it is the hero, and its empty-slot marker or effect.
	/// </summary>
	private class EntityInfo
	{
		public Entity entity;
		public CharKey charKey;
		public int index;
		public LobbyNameCard nameCard;
		public bool isPlayer;
		public Transform transEmptyEffect;
		
		public EntityInfo(Entity entity, CharKey charKey, int index, LobbyNameCard nameCard, bool isPlayer, Transform emptyEffect)
		{
			this.entity = entity;
			this.charKey = charKey;
			this.index = index;
			this.nameCard = nameCard;
			this.isPlayer = isPlayer;
			transEmptyEffect = emptyEffect;
		}
	}
	
	/// <summary>
	/// Arguments passed to CoLoadUnit through the name-based StartCoroutine, which accepts a single
	/// object.
	/// </summary>
	private class LoadUnitStruct
	{
		public GameObject positionGroup;
		public CharKey heroKey;
		public List<ItemKey> itemList;
		public List<CharKey> troopList;
		public string nickName;
	}
	
	/// <summary>
	/// Pending friend-visit data that VisitFriend stores and Start passes to LoadUnitFromRecvData.
	/// </summary>
	public class FriendVisitData
	{
		public string strNick;
		public int iPlayerTableID;
		public Dictionary<long, RecvItemData> listItem;
		public Dictionary<long, RecvNpcData> listRecvNpcs;
		public string profile_url;
	}
}
