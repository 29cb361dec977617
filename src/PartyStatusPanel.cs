/*
 * Runs the party management screen. It shows the NPCs equipped in the active equip group next to
 * the whole NPC inventory, and turns taps into server packets for equipping, locking, selling,
 * switching equip groups or buying a group. When a reply succeeds, the handler writes the result
 * into the cached NPC records, then refreshes both lists, the party score and the set-bonus icons.
 * Awake wires the child objects and reads the open thresholds; Start fills the views and ends with
 * TutorialCheck, which may build a step-by-step tutorial guide half a second later. Most tap
 * handlers do nothing until tutorialCheckOK is set. Static fields carry requests between panel
 * instances, and both the close path and the jumps to NPC screens end by clearing instance and
 * destroying the panel object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PartyStatusPanel : MonoBehaviour
{
    public static int LOCKED_DEFAULT_OPEN_SLOT_COUNT = 3;
    /// <summary>
    /// Timing budget for ShowSlotEffect. UnlockEffectPlayTime is the total the coroutine waits
    /// before it advances the tutorial. nextUnlockEffectDelay spaces each effect spawn and each
    /// lock removal. LockObjectDestroyDelay is measured from the first spawn to the first removal,
    /// so the gap after the spawns is this value minus the time the spawns took.
    /// </summary>
    private const float UnlockEffectPlayTime = 2.0f;
    private const float nextUnlockEffectDelay = 0.2f;
    private const float LockObjectDestroyDelay = 0.7f;
    private const int partyStatueStep = 2;

    /// <summary>
    /// Set in Awake and cleared on both close paths. CloseEquipMode reads it statically, so it does
    /// nothing once the panel has gone.
    /// </summary>
    public static PartyStatusPanel instance = null;
    /// <summary>
    /// Runs once on the main-scene close path while m_bCheckEquipCount is still true, and is then
    /// cleared. The jumps to NPC screens set m_bCheckEquipCount to false first, so on that path the
    /// callback is neither run nor cleared.
    /// </summary>
    public static PanelCloseNextfunc panelCloseNextFunc = null;

    public GameObject m_ObjCardPrefab;
    /// <summary>
    /// When set before Start runs, the panel opens straight on this NPC's info view. Start then
    /// clears it and sets isBeforeNPCAdmin. While it is non-null, ShowUI_Status_Party skips its
    /// click sound, so the automatic open is silent.
    /// </summary>
    public static CharKey visiblePartyKey = null;
    /// <summary>
    /// When non-null, both close paths notify this object through SendMessage instead of taking the
    /// main-scene route. The NPC screen jumps forward their "Goto..." message to it instead of
    /// opening a panel themselves.
    /// </summary>
    public static GameObject AdminReceiver = null; //인던에서 열때 npc교대를 하도록 //closecallback강제!
    /// <summary>
    /// Filled in Start by matching RecvGlobalValue.g_iMainNpc against the supply list. Being
    /// static, it keeps its earlier value if no entry matches.
    /// </summary>
    public static CharKey MainNpcKey = null;
    /// <summary>
    /// Raised when equipment changes. On close it is copied into SceneMain.ms_bUnitLoadRefresh;
    /// before an NPC screen jump GotoNpcAdminNeedCheck hands it to NPCAdmin instead. It is reset to
    /// false when the panel closes.
    /// </summary>
    public static bool m_bNeedModelRefresh = false;
    /// <summary>
    /// One-shot request consumed by Start to show the recommended-property badge. Start resets it
    /// together with ShowPropertyInfoStage, so the badge appears only on the next open after it is
    /// set.
    /// </summary>
    public static bool ShowPropertyInfo = false;
    public static int ShowPropertyInfoStage = 0;        ///< 외부에서 켰다면 켜진 스테이지 번호
    /// <summary>
    /// Set while a tutorial should hand over to the dungeon tutorial after the panel closes. The
    /// close paths consume it, or GotoNpcAdminNeedCheck passes it on to NPCAdmin.
    /// </summary>
    public static bool TutorialEndNextGotoDungeonFlag = false;
    public static bool g_bIsShowAbility = false;
    /// <summary>
    /// Static so the chosen sort survives reopening the panel. The integer value of each enum is
    /// used directly as an index into the popup's items, so the enum order must match the order of
    /// the AddItem calls in SetSortPopUpList.
    /// </summary>
    public static PopupListValue1 g_kSortValue1;
    public static PopupListValue2 g_kSortValue2;
    public Transform m_objBuyMessageBox;
    public PartyInfoPanel m_kPartyInfoPanel;

    /// <summary>
    /// NPC of the request that is still waiting for a reply (lock, sell, unequip or the equip error
    /// messages). The reply handlers read it, so a second request sent before the reply arrives
    /// replaces it.
    /// </summary>
    protected CharKey m_SelPartyChar = null;
    /// <summary>
    /// Proposed slot layout sent with Packet_EquipUnit. Entry i stands for equip slot i+1 and holds
    /// null for an empty slot. It stays filled until Recv_Packet_EquipUnit applies it and clears
    /// it.
    /// </summary>
    private List<CharKey> listEquipNpc = new List<CharKey>();
    private Dictionary<int, CharKey> m_dicRecommendParty;
    /// <summary>
    /// genericID of the NPC that was tapped (target 1) and of the NPC it displaced (target 2). Both
    /// are zero for a recommended-party request, and the equip reply uses that to choose between
    /// single-NPC highlighting and highlighting the whole party.
    /// </summary>
    private long m_lEquipTarget1 = 0;
    private long m_lEquipTarget2 = 0;

    protected UILabel m_labelPartyCount = null;
    protected UIButton m_buttonPartyScoreSprite = null;
    UILabel m_labelPartyScoreValue = null;

    [NonSerialized]
    public CharSortOption charSortOption;
    [NonSerialized]
    public ScrollViewChar charList = null;
    [NonSerialized]
    public ScrollViewCharInven charInven = null;

    public Transform skillLevelUpEffect;

    public Transform equipGroupButtonObject;
    public Transform charEquipEffect;
    public Transform charUnequipEffect;

    public GameObject m_objSetDetailList;
    public Transform setItemDetailPrefab;
    public Transform setItemIconPrefab;
    private GameObject setDetailPanel;
    private UIGrid setIconGrid;
    private int setTableID = 0;
    private GameObject TitleButtonGroup;
    [NonSerialized] 
    public bool isSetTutorial = false;
    public GameObject m_guide;
    [NonSerialized]
    public bool isTutorial = false;
    /// <summary>
    /// Marks an open that came from visiblePartyKey. TutorialCheck uses it to skip re-launching the
    /// skill-up and enchant tutorials when the panel is coming back from an NPC screen.
    /// </summary>
    bool isBeforeNPCAdmin = false;
    [NonSerialized]
    public GameResultGuide tutorial_guide = null;
    private List<TutorialProgress> tutorialList = null;
    public List<GameObject> tutorialPointButton;
    public List<GameObject> tutorialSlotPointButton1;
    public List<GameObject> tutorialSlotPointButton2;
    public List<GameObject> tutorialSlotPointButton3;
    public List<GameObject> tutorialEnchantPointButton;
    public List<GameObject> tutorialSkillUpPointButton;
    private TutorialType tutorialType = TutorialType.None;
    /// <summary>
    /// Gate for almost every tap handler. TutorialCheck sets it straight away when no tutorial
    /// runs; otherwise the Set...Tutorial builder that runs after the delayed guide setup sets it.
    /// </summary>
    [NonSerialized]
    public bool tutorialCheckOK = false;
    private NPCCard tuto_upgrade_target;
    private NPCCard tuto_upgrade_material;
    private NPCCard tuto_equip_target;
    private NPCCard tuto_mainnpc_target;
    private NPCCard tuto_enable_enchant_card;
    private NPCCard tuto_enable_skillup_card;
    public SellMessageBoxPanel sellMessageBoxPanelPrefab = null;
    public Transform UnlockEffectPrefab = null;
    /// <summary>
    /// Lock-cover objects found by CheckLockedSlot for the slots a slot-open tutorial unlocks.
    /// ShowSlotEffect destroys them one by one.
    /// </summary>
    private List<Transform> UnlockCardObject = new List<Transform>();

    private Transform recommendPropertyGroup = null;
    private UISprite recommendPropertySprite;
    private GameObject recommendPropertyGroupForAll;
    /// <summary>
    /// Property of the stage shown by the recommendation badge. SortCharkeyByRankScore uses it as
    /// the last tie-breaker when it is not None.
    /// </summary>
    private PropertyType m_eStagePropertyType;

    /// <summary>
    /// Sequence numbers of NPCs granted by a slot-open tutorial. The slot tutorials look up their
    /// inventory cards to point at the reward card.
    /// </summary>
    public static List<long> g_listTutorialRewardNpcSeq = null;
    private UIGrid m_EquipGroupButtonGrid = null;
    private Dictionary<int, UIToggle> m_dicEquipGroupButtonToggle = null;
    /// <summary>
    /// Group that was active when the panel opened. On close, a different current group means the
    /// party models must be reloaded.
    /// </summary>
    int m_iLastPartyEquipGroupIndex = 0;
    /// <summary>
    /// Last group the server confirmed. BuyMessageClose and the failure paths restore
    /// RecvGlobalValue.g_iPartyEquipGroupNo and the toggles to this value.
    /// </summary>
    int m_iLastChangeEquipGroupIndex = 0;

    private UIPopupList m_popupSortList1;
    private UIPopupList m_popupSortList2;
    private UISprite partyScoreSprite_Check = null;

    [NonSerialized]
    public int m_iEnchantOpenStage = 0;     //인챈트가 열리는 클리어 스테이지(필수습득)
    [NonSerialized]
    public int m_iSkillUpOpenStage = 0;     //스킬업이 열리는 클리어 스테이지(필수습득)
    [NonSerialized]
    public int m_iRebirthOpenGrade = 0;     //재합성이 열리는 스테이지

    /// <summary>
    /// Cleared by the NPC screen jumps so that the close logic in OnNextNpcAdmin skips
    /// panelCloseNextFunc. CheckPartyEmpty also checks it before warning about empty slots.
    /// </summary>
    private bool m_bCheckEquipCount = true;
    [NonSerialized]
    public bool m_bOnEquipMode = false;
    private Transform Group_Set;
    private Transform Group_PartyList_Equip;
    private Transform Group_PartyList_All;
    private Transform Group_BackGround;

    public static bool g_bEndSkillLevelUpTutorial = false;

    void Awake()
    {
        // Assigned first so that static callers such as CloseEquipMode reach this panel even
        // during setup.
        instance = this;
        Group_Set = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Set");
        Group_PartyList_Equip = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyList_Equip");
        Group_PartyList_All = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyList_All");
        Group_BackGround = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Background");

        // The prefab must contain these exact paths. If one is renamed, the chained Find returns
        // null and the next call throws.
        charList = transform.Find("Group_PartyList_Equip").Find("UIPanel_Party").GetComponent<ScrollViewChar>();
        charInven = transform.Find("Group_PartyList_All").Find("UIPanel_PartyInven").GetComponent<ScrollViewCharInven>();
        m_EquipGroupButtonGrid = transform.Find("Group_PartyList_Equip/Group_PartyEquipGroupButton/EquipGroupGrid").GetComponent<UIGrid>();

        // The badge group is looked up under the party list's parent. Later code in Awake and
        // Start uses it without a null check, so the prefab needs it.
        recommendPropertyGroup = charList.transform.parent.Find("Group_RecommendProperty");
        if (recommendPropertyGroup != null)
        {
            recommendPropertySprite = recommendPropertyGroup.Find("Sprite_Property").GetComponent<UISprite>();
        }

        Transform recommendPropertyGroupAll = recommendPropertyGroup.Find("Group_AllProperty");
        if (recommendPropertyGroupAll != null)
        {
            recommendPropertyGroupForAll = recommendPropertyGroupAll.gameObject;
            // Labels every property value from None up to, but not including, All. For example,
            // property value 2 fills the child named "Label_2"; a missing child is skipped.
            for (PropertyType i = PropertyType.None; i < PropertyType.All; ++i)
            {
                Transform unit = recommendPropertyGroupAll.Find("Label_" + ((int)i).ToString());
                if (unit != null)
                {
                    unit.GetComponent<UILabel>().text = TypeUtil.PropertyToColorString(i);
                }
            }
            recommendPropertyGroupForAll.SetActive(false);
        }

        setDetailPanel = transform.Find("Panel_SetDetail").gameObject;
        setDetailPanel.SetActive(false);
        setIconGrid = transform.Find("Group_Set/Panel_Item/Grid").GetComponent<UIGrid>();

        m_buttonPartyScoreSprite = GameUtil.FindChildRecursive(transform, "Sprite_Rank").GetComponent<UIButton>();

        m_labelPartyScoreValue = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Sprite_Rank/Label_Value");

        partyScoreSprite_Check = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_PartyList_Equip/Button_PartyScore/Sprite_Check");
        partyScoreSprite_Check.gameObject.SetActive(false);

        m_popupSortList1 = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_PartyList_All/Group_Background/Group_Sort/Popup_Sort1");
        m_popupSortList2 = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_PartyList_All/Group_Background/Group_Sort/Popup_Sort2");

        UIAnchor anchor = GameUtil.FindChildRecursiveType<UIAnchor>(transform, "Camera_3dObjectBackground");
        if (anchor != null)
        {
            // Anchors the 3D background to the UI camera that renders this panel's layer, so it
            // follows the same screen layout.
            UICamera cam = UICamera.FindCameraForLayer(gameObject.layer);
            anchor.uiCamera = cam.camera;
            anchor.enabled = true;
        }

        // Each threshold read from the global table treats zero or a negative value as missing and
        // falls back to another source. The enchant and skill-up thresholds then gate
        // OnClickPartyEnchant and OnClickPartySkillLevelUp.
        m_iSkillUpOpenStage = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SKILLUP_OPEN_STAGE_NO);
        if (m_iSkillUpOpenStage <= 0)
        {
            //서버 스테이지 정보가 없을 땐 홈페이지 값으로 대체!
            m_iSkillUpOpenStage = RecvGlobalValue.g_iForceTutorialStageForSkillLevelUp;
        }

        m_iEnchantOpenStage = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_ENCHANT_OPEN_STAGE_NO);
        if (m_iEnchantOpenStage <= 0)
        {
            //서버 스테이지 정보가 없을 땐 홈페이지 값으로 대체!
            m_iEnchantOpenStage = RecvGlobalValue.g_iForceTutorialStageForNpcEnchant;
        }

        m_iRebirthOpenGrade = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Rebirth_MinGrade);
        if (m_iRebirthOpenGrade <= 0)
        {
            //서버 값 못받으면 최소 4로 설정
            m_iRebirthOpenGrade = 4;
        }

        // Registers the title bar with OnButtonClose as its back action and adds this panel to the
        // framework's panel stack. Later Panel_close calls act on that stack.
        PanelTitle.ShowPanelTitle(PanelType.PartyStatus, false, OnButtonClose);
        GameFramework.Instance.Panel_add(gameObject);

    }

    /// <summary>
    /// Fills both popups only when they are empty, so calling it again only re-applies the saved
    /// selection. The selected item is picked by casting the static sort value to an index; for
    /// example, g_kSortValue2 with value 5 selects the sixth entry, the HP sort.
    /// </summary>
    void SetSortPopUpList()
    {
        if (m_popupSortList1 != null && m_popupSortList2 != null)
        {
            m_popupSortList1.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
            m_popupSortList2.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
 
            if (m_popupSortList1.items.Count < 1)
            {
                m_popupSortList1.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT1_DESC));
                m_popupSortList1.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT1_ASC));
            }

            if (m_popupSortList2.items.Count < 1)
            {
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_DEFAULT));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_ATTACK_PHYSICAL));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_DEFENSE_PHYSICAL));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_ATTACK_MAGICAL));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_DEFENSE_MAGICAL));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_HP));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_GRADE));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_LEVEL));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_ENCHANT));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_SKILL));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_PROPERTY));
                m_popupSortList2.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SORT2_UNIQUE));
            }

            m_popupSortList1.value = m_popupSortList1.items[(int)g_kSortValue1];
            m_popupSortList2.value = m_popupSortList2.items[(int)g_kSortValue2];
            // charSortOption is rebuilt from the two saved values here and in each change handler,
            // before the inventory is refreshed.
            charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        }
    }

    /// <summary>
    /// Finds the index of the selected text by a linear scan. Picking the entry that is already
    /// active returns before any refresh. If no item matches, the loop ends without a change and
    /// the option and list are rebuilt from the old values.
    /// </summary>
    public void SortPopUpList1Change()
    {
        for (int i = 0; i < m_popupSortList1.items.Count; ++i)
        {
            if (m_popupSortList1.value == m_popupSortList1.items[i])
            {
                if ((int)g_kSortValue1 == i)
                {
                    return;
                }

                g_kSortValue1 = (PopupListValue1)i;
                break;
            }
        }

        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        charInven.UpdateList();
    }

    /// <summary>
    /// Same lookup as SortPopUpList1Change, applied to the second popup and g_kSortValue2.
    /// </summary>
    public void SortPopUpList2Change()
    {
        for (int i = 0; i < m_popupSortList2.items.Count; ++i)
        {
            if (m_popupSortList2.value == m_popupSortList2.items[i])
            {
                if ((int)g_kSortValue2 == i)
                {
                    return;
                }

                g_kSortValue2 = (PopupListValue2)i;
                break;
            }
        }

        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        charInven.UpdateList();
    }

    /// <summary>
    /// Closes both popups while the tutorial gate is shut. Otherwise it finds the open drop-down
    /// and gives its largest sprite a BoxCollider sized to that sprite.
    /// </summary>
    public void SortPopUpOnButtonCheckTutorial()
    {
        if (!tutorialCheckOK)
        {
            m_popupSortList1.Close();
            m_popupSortList2.Close();
            return;
        }

        Transform dropDwonList = GameUtil.FindChildRecursiveType<Transform>(m_popupSortList1.transform.parent, "Drop-down List");
        if (dropDwonList != null)
        {
            UISprite[] allSprites = dropDwonList.GetComponentsInChildren<UISprite>();
            UISprite maxSprite = null;
            // The first sprite seeds the search. A later sprite replaces it only when it is larger
            // in both width and height, so a sprite that is wider but shorter does not win.
            for (int i = 0; i < allSprites.Length; ++i)
            {
                if (maxSprite == null)
                {
                    maxSprite = allSprites[i];
                    continue;
                }

                UISprite target = allSprites[i];
                if (maxSprite.width < target.width && maxSprite.height < target.height)
                {
                    maxSprite = allSprites[i];
                }
            }

            if (maxSprite != null)
            {
                maxSprite.gameObject.AddComponent<BoxCollider>();
                maxSprite.ResizeCollider();
            }
        }
    }

    void Start()
    {
        // Sends the end flag for a slot-open tutorial the player never started but has already
        // passed. For example, with an unlock stage of 10, a last stage of 12 (more than 11) sends
        // the flag, while 11 does not.
        if (!LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen)
               && GameFramework.Instance.GetLastStage(0) > RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot + 1)
            CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.FirstNpcSlotOpen);

        if (!LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen)
               && GameFramework.Instance.GetLastStage(0) > RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot + 1)
            CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.SecondNpcSlotOpen);

        // SetSortPopUpList must run before charInven.UpdateList below, because it sets
        // charSortOption, which this panel recomputes before every inventory refresh.
        SetSortPopUpList();
        EquipGroupButtonSet();
        UpdateParty_Cost();

        // The label is looked up here, before the first UpdateParty_Count, because
        // m_labelPartyCount stays null until this point.
        m_labelPartyCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_All/Group_Background/Sprite_CountBackground/Label_Count");
        UpdateParty_Count();

        charInven.UpdateList();
        charList.m_bIsShowPropertyRelation = ShowPropertyInfo;
        charList.UpdateList();
        UpdateSetItemList();

        // The info view starts hidden. ShowUI_Status_Party further down re-opens it when
        // visiblePartyKey was given.
        m_kPartyInfoPanel.gameObject.SetActive(false);

        UpdatePartyEquipGroup();

        // The stage is either the one stored in ShowPropertyInfoStage or the last cleared stage.
        // The badge stays visible only at or beyond g_iShowStageForPropertyRelation and when the
        // reward table has a row for that stage. A stage property shows the icon of the property
        // superior to it; a None property shows the all-properties labels instead.
        if (ShowPropertyInfo)
        {
            uint stage = 0;
            if (ShowPropertyInfoStage > 0)
                stage = (uint)ShowPropertyInfoStage;
            else
                stage = (uint)GameFramework.Instance.GetLastStage(0);

            if(recommendPropertyGroup != null &&
                RecvGlobalValue.g_iShowStageForPropertyRelation <= stage)
            {
                RewardData kReward;
                if( GameFramework.Instance._RewardTable.GetData(stage, out kReward) )
                {
                    m_eStagePropertyType = kReward.stageProperty;
                    if(kReward.stageProperty != PropertyType.None)
                    {
                        PropertyType target = GameUtil.GetSuperiorProperty(kReward.stageProperty);
                        recommendPropertySprite.spriteName = TypeUtil.GetPropertySquare(target);
                        recommendPropertyGroupForAll.SetActive(false);
                    }
                    else
                    {
                        recommendPropertySprite.spriteName = string.Empty;
                        recommendPropertyGroupForAll.SetActive(true);
                    }
                }
                else
                {
                    recommendPropertyGroup.gameObject.SetActive(false);
                }
            }
            else
            {
                recommendPropertyGroup.gameObject.SetActive(false);
            }

            ShowPropertyInfo = false;
            ShowPropertyInfoStage = 0;
        }
        else
        {
            recommendPropertyGroup.gameObject.SetActive(false);
        }

        // Opens the requested NPC's info view, then clears the request. isBeforeNPCAdmin tells
        // TutorialCheck that this open is a return trip.
        if (visiblePartyKey != null)
        {
            ShowUI_Status_Party(visiblePartyKey.genericID);
            visiblePartyKey = null;
            isBeforeNPCAdmin = true;
        }

        List<CharKey> list = GameFramework.Instance.supplyCharList;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].genericID == RecvGlobalValue.g_iMainNpc)
            {
                MainNpcKey = list[i];
                break;
            }
        }

        // TutorialCheck runs last because its tutorial steps point at cards and slots that the
        // list updates above have just built.
        SetLocalLabel();
        TutorialCheck();
    }

    /// <summary>
    /// Refresh used after outside changes to the NPC set: rebuilds the inventory, the equipped view
    /// and score, and the count label.
    /// </summary>
    public void RefreshNpcList()
    {
        charInven.UpdateList();
        UpdatePartyEquipGroup();
        UpdateParty_Count();
    }

    void OnDestroy()
    {
        if (tutorial_guide != null)
            tutorial_guide.HideTutorial();
    }

    /// <summary>
    /// Adds up the counts of every owned part whose TableID equals the enchant stone for the given
    /// property. Returns 0 when none is owned.
    /// </summary>
    int GetEnchantItemCount(PropertyType type)
    {
        int result = 0;
        foreach (ItemKey key in GameFramework.Instance.supplyPartsList)
        {
            if (key.TableID == GameUtil.GetEnchantItemTableID(type))
                result += key.count;
        }
        return result;
    }

    /// <summary>
    /// Negative IDs and NPCs missing from the supply list are ignored. During a running tutorial,
    /// opening the info view advances the tutorial by one step.
    /// </summary>
    public void ShowUI_Status_Party(long genericID)
    {
        if (visiblePartyKey == null)
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (genericID < 0)
        {
            return;
        }

        CharKey key = GameFramework.Instance.FindSupplyCharList(genericID);
        if (key == null)
        {
            return;
        }

        ShowPartyInfo(true);
        m_kPartyInfoPanel.ShowPanel(key);

        if (isSetTutorial == true)
        {
            tutorialNext();
        }
    }

    /// <summary>
    /// Switches between the list view and the info view by flipping the four list groups against
    /// the info panel. Showing pushes a title whose back action is HidePanel and registers the info
    /// panel. Hiding pops the title, closes the top panel and lets the smart popups for enchant and
    /// growth appear.
    /// </summary>
    public void ShowPartyInfo(bool isShow)
    {
        Group_Set.gameObject.SetActive(!isShow);
        Group_PartyList_Equip.gameObject.SetActive(!isShow);
        Group_PartyList_All.gameObject.SetActive(!isShow);
        Group_BackGround.gameObject.SetActive(!isShow);
        m_kPartyInfoPanel.gameObject.SetActive(isShow);
        if (isShow)
        {
            PanelTitle.ShowPanelTitle(PanelType.PartyStatus_Info, false, m_kPartyInfoPanel.HidePanel);
            GameFramework.Instance.Panel_add(m_kPartyInfoPanel.gameObject);
        }
        else
        {
            PanelTitle.HidePanelTitle();
            GameFramework.Instance.Panel_close();
			DynamicUIManager.ShowSmartPopup_NpcEnchant ();
			DynamicUIManager.ShowSmartPopup_NpcGrown ();
        }
    }

    /// <summary>
    /// The ESC variant always rebuilds both lists.
    /// </summary>
    public void PartyInfoCloseCallBackESC()
    {
        ShowPartyInfo(false);
        charList.UpdateList();
        charInven.UpdateList();
    }
    /// <summary>
    /// During the tutorial it skips the two UpdateList calls and only repositions the party list,
    /// so the cards the tutorial steps point at stay in place.
    /// </summary>
    public void PartyInfoCloseCallBack()
    {
        ShowPartyInfo(false);
        if( isTutorial == false)
        {
            charList.UpdateList();
            charInven.UpdateList();
        }
        else
        {
            charList.Reposition();
        }
    }

    public void UpdatePartyInfoUI()
    {
        m_kPartyInfoPanel.UpdateUI();
        charList.UpdateList();
        charInven.UpdateList();
    }

    /// <summary>
    /// Scans the rank thresholds from highest to lowest and takes the first whose minimum the score
    /// reaches. For example, with minimums {0, 1000, 5000} a score of 3200 gives index 1. Without a
    /// rank table row the index stays 0; SetRank currently prints only the score.
    /// </summary>
    void UpdateParty_Cost()
    {
        int partyScore = GameUtil.GetEquipTroopsTotalScore();
        int rankIndex = 0;
        
        RankData rankData;

        if ( GameFramework.Instance._RankTable.GetData((uint)RankCategoryType.TroopRankScore, out rankData) )
        {
            for(int i = RankData.rankCount - 1;  i >= 0; --i)
            {
                if( partyScore >= rankData.minValues[i] )
                {
                    rankIndex = i;
                    break;
                }
            }
        }

        SetRank( rankIndex, partyScore );
    }

    /// <summary>
    /// Creates or reuses one toggle button per equip group and names each after its index.
    /// OnButtonEquipGroup parses that name back into the group number. It also resets both "last
    /// group" fields to the current group, so it defines the point any later revert returns to.
    /// </summary>
    void EquipGroupButtonSet()
    {
        if( equipGroupButtonObject != null && m_EquipGroupButtonGrid != null )
        {
            m_iLastPartyEquipGroupIndex = RecvGlobalValue.g_iPartyEquipGroupNo;
            m_iLastChangeEquipGroupIndex = RecvGlobalValue.g_iPartyEquipGroupNo;

            if( m_dicEquipGroupButtonToggle == null )
            {
                m_dicEquipGroupButtonToggle = new Dictionary<int, UIToggle>();
            }

            for(int i = 0; i < RecvGlobalValue.g_iPartyEquipGroupCount; ++i )
            {
                Transform t = null;

                if( m_dicEquipGroupButtonToggle.ContainsKey(i) == false )//none key
                {
                    t = Instantiate(equipGroupButtonObject) as Transform;
                    t.parent = m_EquipGroupButtonGrid.transform;
                    t.name = i.ToString();
                    t.localScale = Vector3.one;

                    UIButtonMessage btnMsg = t.GetComponent<UIButtonMessage>();
                    if( btnMsg != null )
                    {
                        // Routes the button's click message to this panel's OnButtonEquipGroup.
                        btnMsg.target = gameObject;
                    }
                }
                else if( m_dicEquipGroupButtonToggle[i] != null ) //Set
                {
                    t = m_dicEquipGroupButtonToggle[i].transform;
                }
                else //none object
                {
                    Transform testT = m_EquipGroupButtonGrid.transform.Find(i.ToString());
                    if( testT != null )
                    {
                        t = m_dicEquipGroupButtonToggle[i].transform;
                    }
                    else //new create
                    {
                        t = Instantiate(equipGroupButtonObject) as Transform;
                        t.parent = m_EquipGroupButtonGrid.transform;
                        t.name = i.ToString();
                        t.localScale = Vector3.one;

                        UIButtonMessage btnMsg = t.GetComponent<UIButtonMessage>();
                        if( btnMsg != null )
                        {
                            btnMsg.target = gameObject;
                        }
                    }                
                }

                if( t != null )
                {
                    UIToggle targetToggle = t.GetComponent<UIToggle>();
                    if( targetToggle != null )
                    {
                        if( m_dicEquipGroupButtonToggle.ContainsKey(i) == false )
                        {
                            m_dicEquipGroupButtonToggle.Add(i, targetToggle);
                        }
                        else
                        {
                            m_dicEquipGroupButtonToggle[i] = targetToggle;                            
                        }
                    }

                    string txtString = StringManager.GetUIString(eUIString.UISTRING_PARTY_EQUIP_GROUP_BUTTON_STRING);
                    // The group label shows the index plus one, so group 0 reads as 1.
                    txtString = string.Format(txtString, (i + 1).ToString());                   
                    t.Find("Sprite_Background/Label").GetComponent<UILabel>().text = txtString;
                    t.Find("Sprite_Check/Label").GetComponent<UILabel>().text = txtString;
                    t.Find("Sprite_Locked/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_STAGE_LOCK);

                    if( RecvGlobalValue.g_iPartyEquipGroupNo == i )
                    {
                        targetToggle.value = true;
                    }

                    // Only group index 3 can be locked; its lock sprite stays visible until the
                    // Buy_PartyEquipGroup_4 flag is set. Every other group's lock sprite is
                    // hidden.
                    Transform lockObject = t.Find("Sprite_Locked");
                    //1:41
                    if( i == 3 )
                    {
                        if( lockObject != null )
                        {
                            if(LocalDataUtil.TutorialStart(TutorialType.Buy_PartyEquipGroup_4))
                            {
                                lockObject.gameObject.SetActive(false);
                            }
                            else
                            {
                                lockObject.gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if( lockObject != null)
                        {
                            lockObject.gameObject.SetActive(false);
                        }
                    }
                }
            }

            // Repositions the grid once after all buttons exist, so newly created ones are laid
            // out.
            m_EquipGroupButtonGrid.Reposition();
        }
    }

    /// <summary>
    /// Full refresh after the active group or the equipment changes. UpdateSynergyInfo must run
    /// before UpdateSetItemList, because the set icons are rebuilt from
    /// GameFramework.Instance.synergyInfoList.
    /// </summary>
    void UpdatePartyEquipGroup()
    {
        if (charList != null)
        {
            charList.UpdateList();
        }

        if (charList != null)
        {
            charList.ShowCardEquipMark(false);
        }

        if (charInven != null)
        {
            charInven.ShowCardEquipMark(true);
        }

        UpdateParty_Cost();

        UpdateBtnPartyScore();

        GameFramework.Instance.UpdateSynergyInfo();
        UpdateSetItemList();

        if( m_kPartyInfoPanel.gameObject.activeSelf == true )
        {
            m_kPartyInfoPanel.UpdateUI();
        }
    }

    void SetRank(int rankIndex, int iPartyScore)
    {
        GameUtil.SetLabelText(m_labelPartyScoreValue, iPartyScore.ToString("N0"));
    }

    /// <summary>
    /// The localized format gets the supply list count as its first argument and
    /// GameFramework.Instance.MaxPartyCount as its second.
    /// </summary>
    void UpdateParty_Count()
    {
        int maxCount = GameFramework.Instance.MaxPartyCount;
        int currCount = GameFramework.Instance.supplyCharList.Count;

        string message = StringManager.GetUIString(eUIString.UISTRING_PARTY_INFO_COUNT);

        string countMsg = string.Format(message, currCount.ToString(), maxCount);

        GameUtil.SetLabelText(m_labelPartyCount, countMsg);
    }

    /// <summary>
    /// Close logic used when jumping to an NPC screen. It matches CloseCallBack except that it
    /// neither shows the top menu nor hides the title. A group change since the panel opened raises
    /// the model refresh flag.
    /// </summary>
    void OnNextNpcAdmin()
    {
        if (RecvGlobalValue.g_iPartyEquipGroupNo != m_iLastPartyEquipGroupIndex)
        {
            m_bNeedModelRefresh = true;
        }

        if (AdminReceiver != null)
        {
            // After a sale (g_bNeedRefreshInfo set), it first reloads character info and closes
            // from that packet's callback; otherwise it closes the dungeon side at once.
            if (true == RecvGlobalValue.g_bNeedRefreshInfo)
            {
                RecvGlobalValue.g_bNeedRefreshInfo = false;
                CommonWebPacketProcess.kInst.Send_Packet_CharInfo(CloseInDungeonScene);
            }
            else
            {
                CloseInDungeonScene();
            }
        }
        else
        {
            // Main-scene path: passes the model refresh on to the scene, clears the troop "new"
            // icon when in the main scene before a game starts, and advances any guide.
            SceneMain.ms_bUnitLoadRefresh = m_bNeedModelRefresh;
            //던전 리스트 초기화
            if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
            {
                SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = false;
                SceneMain.instance.SetNewIconInMainButton();
            }

            if (tutorial_guide != null)
                tutorial_guide.NextTutorial();

            if (TutorialEndNextGotoDungeonFlag == true)
            {
                TutorialEndNextGotoDungeonFlag = false;
                if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
                {
                    SceneMain.instance.TutorialEndNextDungeon(PanelType.PartyStatus);
                }
            }

            //하.. 나도 싫다 이런 하드코딩..
            if (m_bCheckEquipCount == true)
            {
                if (panelCloseNextFunc != null)
                {
                    panelCloseNextFunc();
                }
                panelCloseNextFunc = null;
            }          
        }
        // Clears the static instance before destroying the panel, so CloseEquipMode and other
        // static callers stop reaching it.
        instance = null;
        m_bNeedModelRefresh = false;
        Destroy(gameObject);
    }

    void OnButtonClose()
    {
        GameFramework.Instance.Panel_close();
    }

    /// <summary>
    /// CloseEquipMode runs before any guard, so every tap leaves equip mode. Taps are ignored while
    /// a tutorial guide exists or a packet is in flight, and a tap on the current group does
    /// nothing.
    /// </summary>
    void OnButtonEquipGroup(GameObject obj)
    {
        CloseEquipMode();
        if( tutorial_guide != null )
            return;

        if( obj == null )
            return;

        if( RecvGlobalValue.g_bPacketLoad == true )
            return;

        int changedEquipGroupIndex = Convert.ToInt32(obj.name);
        if(m_iLastChangeEquipGroupIndex == changedEquipGroupIndex)
            return;
        //1:41
        if((int)changedEquipGroupIndex == 3)
        {
            if(!LocalDataUtil.TutorialStart(TutorialType.Buy_PartyEquipGroup_4))
            {
                BuyEquipGroupItem();
                return;
            }
        }

        // Sets the active group before the server confirms. The slot reply or its failure handler
        // sets it back to m_iLastChangeEquipGroupIndex if the change is refused.
        if( RecvGlobalValue.g_iPartyEquipGroupNo != changedEquipGroupIndex )
        {
            RecvGlobalValue.g_iPartyEquipGroupNo = changedEquipGroupIndex;
            Send_Packet_CharNpcSlot();
        }
    }

    /// <summary>
    /// Opens the purchase dialog on the UI_Tutorial layer as a child of this panel. If the prefab
    /// lacks BuyMessageBoxPanel, the copy is destroyed and a coming-soon message is shown instead.
    /// </summary>
    void BuyEquipGroupItem()
    {
        //1:41
        if(m_objBuyMessageBox != null)
        {
            Transform messageBox = Instantiate(m_objBuyMessageBox) as Transform;
            GlobalUtils.SetLayer(messageBox.gameObject, LayerMask.NameToLayer("UI_Tutorial"));
            messageBox.transform.parent = transform;
            messageBox.transform.localPosition = Vector3.zero;
            messageBox.transform.localScale = Vector3.one;
            BuyMessageBoxPanel scr = messageBox.GetComponent<BuyMessageBoxPanel>();
            
            if(scr != null)
            {
                // The shop index passed here must match the one sent in Send_Packet_CashShopOrder.
                scr.SetMessageBox(213, Send_Packet_CashShopOrder, BuyMessageClose);
            }
            else
            {
                Destroy(messageBox.gameObject);

                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_COMMING_SOON);
            }
            
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_COMMING_SOON);
        }
    }
    /// <summary>
    /// Cancel path of the purchase: restores the last confirmed group and turns its toggle back on,
    /// undoing the toggle the tap switched.
    /// </summary>
    void BuyMessageClose()
    {
        RecvGlobalValue.g_iPartyEquipGroupNo = m_iLastChangeEquipGroupIndex;
        if (m_dicEquipGroupButtonToggle != null)
        {
            m_dicEquipGroupButtonToggle[m_iLastChangeEquipGroupIndex].value = true;
        }
    }
    /// <summary>
    /// Shop order for the equip group purchase. On transport failure the framework's retry dialog
    /// calls this method again.
    /// </summary>
    void Send_Packet_CashShopOrder() //1:41
    {
        DataLoadingIcon.ShowLoadingIcon(true);
        JSONObject jsonobject = new JSONObject();
        jsonobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        jsonobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
        jsonobject.Add("CLASS", RecvGlobalValue.g_iSelectClass);
        jsonobject.Add("index", 213);

        string jsonstring = jsonobject.ToString();
        WebPacketModule.kInst.SendPacket("Packet_CashShopOrder", jsonstring, Recv_Packet_CashShopOrder, Recv_Packet_CashShopOrder_Fail);
    }
    void Recv_Packet_CashShopOrder_Fail(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        GameFramework.Instance.RetryCall(Send_Packet_CashShopOrder);
    }
    void Recv_Packet_CashShopOrder(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false);
        JSONObject jsonobject = JSONObject.Parse(packet);
        if(jsonobject != null)
        {
            // SUCCESS updates the three currencies and shows a success box whose OK runs
            // BuyEquipComplete. For result -1, code -70 shows the already-bought message and still
            // completes the purchase locally; other codes show an unknown error. Result 100
            // reverts the group, and 110 offers the gem shop, where either choice reverts the
            // group first.
            int nResult = (int)jsonobject.GetNumber("result");
            if(nResult == (int)eResult.SUCCESS)
            {
                RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonobject.GetNumber("gold");
                RecvGlobalValue.g_kRecvUserData.iJuwel = (int)jsonobject.GetNumber("juwel");
                RecvGlobalValue.g_kRecvUserData.iFriendPoint = (int)jsonobject.GetNumber("heart");
                TopMenuPanel.UpdateUI();
                BuyEquipGroupSuccessFunc();
            }
            else if( nResult == -1 )
            {
                if(jsonobject.ContainsKey("result_code"))
                {
                    int t = (int)jsonobject.GetNumber("result_code");
                    if( t == -70 )
                    {
                        //이미 구매
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTYSTATUS_EQUIPGROUP_BUY_ALREADY);
                        BuyEquipComplete();
                    }
                    else if( t == -60 )
                    {
                        //최대구매
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    }
                    else
                    {
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    }
                }
                else
                {
                    GameFramework.Instance.ExceptionCall();
                }
            }
            else if( nResult == -100 )
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            else if(nResult == 100 )
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD);
                BuyMessageClose();
            }
            else if(nResult == 110 )
            {
                DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_JUWEL_BUY_YESNO),eMessageBox.MSG_TYPE_YES_NO, GotoShopGarnet, BuyMessageClose);
            }
        }
    }

    void BuyEquipGroupSuccessFunc()
    {
        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_ITEM_BUY_SUCESS, eMessageBox.MSG_TYPE_OK, BuyEquipComplete);
    }

    /// <summary>
    /// Marks the purchase with the local tutorial flag, selects group 3 and rebuilds the buttons so
    /// its lock sprite hides. EquipGroupButtonSet copies 3 into both last-group fields, so later
    /// reverts return to group 3. The slot change is then sent to the server.
    /// </summary>
    void BuyEquipComplete()
    {
        RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.Buy_PartyEquipGroup_4);
        RecvGlobalValue.g_iPartyEquipGroupNo = 3;
        EquipGroupButtonSet();
        Send_Packet_CharNpcSlot();
    }

    /// <summary>
    /// In offline builds nothing is sent and only the view is refreshed. g_bPacketLoad makes
    /// OnButtonEquipGroup ignore taps until the reply arrives.
    /// </summary>
    void Send_Packet_CharNpcSlot()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            DataLoadingIcon.ShowLoadingIcon(true);
            RecvGlobalValue.g_bPacketLoad = true;
            string type = "Packet_CharNpcSlot";
            string jsonstring = null;
            JSONObject jsonobject = new JSONObject();
            jsonobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
            jsonobject.Add("CLASS", RecvGlobalValue.g_iSelectClass);
            // SLOT is a one-bit mask of the group: the loop doubles 1 once per group index. Group
            // 0 sends 1 and group 3 sends 8, the same bit as 1 << group used for iEquipClass.
            int offset = 1;
            for(int i = 0; i < RecvGlobalValue.g_iPartyEquipGroupNo; ++i )
            {
                offset *= 2;
            }
            jsonobject.Add("SLOT", offset);
            jsonstring = jsonobject.ToString();
            WebPacketModule.kInst.SendPacket(type, jsonstring, Recv_Packet_CharNpcSlot, Recv_Packet_CharNpcSlot_Fail);
        }
        else
        {
            UpdatePartyEquipGroup();
        }
    }

    void Recv_Packet_CharNpcSlot(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonobject = JSONObject.Parse(packet);
        if(jsonobject != null)
        {
            int nResult = (int)jsonobject.GetNumber("result");
            // A success confirms the group as the new revert point. A closed-slot result puts the
            // group back to that point. Both then refresh the view.
            if(nResult == (int)eResult.SUCCESS)
            {
                m_iLastChangeEquipGroupIndex = RecvGlobalValue.g_iPartyEquipGroupNo;
                UpdatePartyEquipGroup();
            }

            if(nResult == (int)eResult.RESULT_EQUIP_NPC_SLOT_NOT_OPEN)
            {
                RecvGlobalValue.g_iPartyEquipGroupNo = m_iLastChangeEquipGroupIndex;
                UpdatePartyEquipGroup();                
            }
            else if( nResult == -1 )
            {
                //대표, 배치그룹이 없음..
                GameFramework.Instance.ExceptionCall();
            }
            else if( nResult == -100 )
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
        }
    }

    /// <summary>
    /// Restores the last confirmed group's toggle, then shows the framework's retry dialog, which
    /// re-sends with the group number that is still set.
    /// </summary>
    void Recv_Packet_CharNpcSlot_Fail(string packet)
    {
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);
        if (m_dicEquipGroupButtonToggle != null)
        {
            m_dicEquipGroupButtonToggle[m_iLastChangeEquipGroupIndex].value = true;
        }
        GameFramework.Instance.RetryCall(Send_Packet_CharNpcSlot);
    }

    /// <summary>
    /// Warns only when the gate is open, m_bCheckEquipCount is still true, no guide exists and
    /// fewer NPCs are equipped than allowed. Answering yes closes with the "SlotEmptyCheckOk" tag;
    /// in every other case the panel closes at once with that tag.
    /// </summary>
    void CheckPartyEmpty()
    {
        if(!tutorialCheckOK)
            return;

        if (m_bCheckEquipCount == true)
        {
            if (tutorial_guide == null)
            {
                if (GameFramework.Instance.EquipPartyCount < GameUtil.GetEnableNpcEquipMaxCount())
                {
                    CloseEquipMode();
                    string message = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_PARTYEQUIP_EMPTY));

                    DynamicUIManager.ShowMessageBox(message, eMessageBox.MSG_TYPE_YES_NO, NpcEquipCheckOkFunc);

                    return;
                }
                else
                {
                    NpcEquipCheckOkFunc();
                }
            }
            else
            {
                NpcEquipCheckOkFunc();
            }
        }
        else
        {
            NpcEquipCheckOkFunc();
        }
    }

    /// <summary>
    /// 빈슬롯 체크 후 강화창으로 이동으로 바뀜. 패널 닫은 다음 실행시킬 함수
    /// </summary>
    void NpcEquipCheckOkFunc()
    {
        GameFramework.Instance.Panel_close("SlotEmptyCheckOk");
    }

    /// <summary>
    /// Normal close handler: restores the top menu and title, then applies the same close logic as
    /// OnNextNpcAdmin. The panel is destroyed on every path.
    /// </summary>
    void CloseCallBack()
    {
        TopMenuPanel.Show(true);

        PanelTitle.HidePanelTitle();

        if (RecvGlobalValue.g_iPartyEquipGroupNo != m_iLastPartyEquipGroupIndex)
        {
            m_bNeedModelRefresh = true;
        }

        if (AdminReceiver != null)
        {
            if (true == RecvGlobalValue.g_bNeedRefreshInfo)
            {
                RecvGlobalValue.g_bNeedRefreshInfo = false;
                CommonWebPacketProcess.kInst.Send_Packet_CharInfo(CloseInDungeonScene);
            }
            else
            {
                CloseInDungeonScene();
            }
        }
        else
        {
            SceneMain.ms_bUnitLoadRefresh = m_bNeedModelRefresh;
            //던전 리스트 초기화
            if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
            {
                SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = false;
                SceneMain.instance.SetNewIconInMainButton();
            }

            if (tutorial_guide != null)
                tutorial_guide.NextTutorial();

            if (TutorialEndNextGotoDungeonFlag == true)
            {
                TutorialEndNextGotoDungeonFlag = false;
                if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
                {
                    SceneMain.instance.TutorialEndNextDungeon(PanelType.PartyStatus);
                }
            }

            //하.. 나도 싫다 이런 하드코딩..
            if (m_bCheckEquipCount == true)
            {
                if (panelCloseNextFunc != null)
                {
                    panelCloseNextFunc();
                }
                panelCloseNextFunc = null;
            }
        }
        instance = null;
        m_bNeedModelRefresh = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// Tells the dungeon-side receiver to reload its NPC list and, outside the guild war lobby
    /// scene, its battle point. It then drops the receiver and destroys the panel; it returns early
    /// while the tutorial gate is shut.
    /// </summary>
    void CloseInDungeonScene()
    {
        if (!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

        AdminReceiver.SendMessage("RefreshNPCList");

		if (Application.loadedLevelName != "SceneGuildWarLobby") {
			AdminReceiver.SendMessage ("RefreshBattlePoint");
		}
        AdminReceiver = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Builds the full eight-slot layout, changes it for the tapped NPC and slot, and sends the
    /// whole layout. Nothing changes locally until the reply arrives. Returns early for a null key
    /// or an NPC missing from the received data.
    /// </summary>
    public void OnClickPartyEquip(CharKey charKey, NpcEquipSlot eNpcEquipSlot)
    {
        if(!tutorialCheckOK)
           return;

        if (charKey == null)
        {
            return;
        }

        RecvNpcData recvNpc = RecvGlobalValue.GetRecvNpcData(charKey.genericID);
        if (recvNpc == null)
        {
            return;
        }

        m_lEquipTarget1 = 0;
        m_lEquipTarget2 = 0;

        listEquipNpc.Clear();
        // Captures the current occupant of each slot from Slot1 to Slot8, with null for empty
        // slots. Later lines index this list by slot minus one, so they rely on SortNpcSlotNo
        // leaving entry i for slot i+1.
        for (NpcEquipSlot i = NpcEquipSlot.Slot1; i <= NpcEquipSlot.Slot8; ++i)
        {
            if (charList.m_dicNpcPartyCard.ContainsKey(i))
                listEquipNpc.Add(charList.m_dicNpcPartyCard[i].charKey);
            else
                listEquipNpc.Add(null);
        }
        listEquipNpc.Sort(GameUtil.SortNpcSlotNo);

        bool bIsSameNpcEquip = false;

        m_lEquipTarget1 = charKey.genericID;
        m_SelPartyChar = charKey;
        RecvNpcData targetRecvNpc = charList.GetRecvNpcDataFromEquipSlot(eNpcEquipSlot);
        if (targetRecvNpc != null)
        {
            m_lEquipTarget2 = targetRecvNpc.iSeq;
            // If the slot's occupant shares the tapped NPC's unique ID, the tap is a replacement,
            // and the duplicate check below is skipped.
            if (NPCUtil.GetUniqueFromNPCTableID(targetRecvNpc.iResID) == charKey.iUnique)
            {
                bIsSameNpcEquip = true;
            }
        }

        // The NPC is not in the active group. Any party card with the same unique ID blocks the
        // equip and names that NPC; otherwise the NPC takes the target slot, replacing the
        // occupant.
        if (!GameUtil.IsPartyEquipGroup(charKey.genericID))
        {
            int flag = 1 << RecvGlobalValue.g_iPartyEquipGroupNo;
            if (bIsSameNpcEquip == false)
            {
                foreach (var c in charList.transform.GetComponentsInChildren<NPCCard>())
                {
                    int targetUnique = NPCUtil.GetUniqueFromNPCTableID(c.charKey.TableID);
                    int trayUnique = NPCUtil.GetUniqueFromNPCTableID(charKey.TableID);

                    if (targetUnique == trayUnique)
                    {
                        string moveNpcName = string.Empty;
                        NPCData movenpcInfo = null;
                        if (GameFramework.Instance._NPCTable.GetDataFromTableID(c.charKey.TableID, out movenpcInfo))
                        {
                            moveNpcName = NameStringTable.GetNameString(movenpcInfo.iNameCode);
                        }

                        string t = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PARTY_EQUIPED_SAME_NPC);
                        string text = string.Format(t, moveNpcName);
                        DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_OK);

                        return;
                    }
                }
            }

            listEquipNpc[(int)eNpcEquipSlot - 1] = null;
            listEquipNpc[(int)eNpcEquipSlot - 1] = charKey;
        }
        else
        {
            if (eNpcEquipSlot != NpcEquipSlot.NonEquip)
            {
                // The NPC is already in the active group. If the target slot is occupied, the two
                // NPCs swap. For example, NPC X in Slot2 tapped onto Slot5 holding Y gives entry 4
                // = X and entry 1 = Y; onto an empty Slot5, entry 4 = X and entry 1 = null.
                if (m_lEquipTarget2 > 0)
                {
                    CharKey targetNpc = charKey.Clone();
                    CharKey trayNpc = listEquipNpc[(int)eNpcEquipSlot - 1].Clone();
                    listEquipNpc[(int)eNpcEquipSlot - 1] = null;
                    listEquipNpc[(int)recvNpc.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] - 1] = null;
                    listEquipNpc[(int)eNpcEquipSlot - 1] = targetNpc;
                    listEquipNpc[(int)recvNpc.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] - 1] = trayNpc;
                }
                else
                {
                    listEquipNpc[(int)eNpcEquipSlot - 1] = charKey;
                    listEquipNpc[(int)recvNpc.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] - 1] = null;
                }
            }
            else
            {
                // Dropping an equipped NPC on NonEquip empties its current slot in this group.
                listEquipNpc[(int)recvNpc.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] - 1] = null;
            }
        }

        // Empty slots are sent as 0, so the array always has one entry per slot, in slot order.
        JSONArray EquipArray = new JSONArray();
        for (int i = 0; i < listEquipNpc.Count; ++i)
        {
            long serverSeq = 0;
            if (listEquipNpc[i] != null)
            {
                serverSeq = listEquipNpc[i].genericID;
            }
            EquipArray.Add(serverSeq);
        }

        Send_Packet_EquipUnit(EquipArray);
        return;
    }

    /// <summary>
    /// Sends the proposed layout without a failure callback, then moves the tutorial forward at
    /// once. Offline builds send nothing and only move the tutorial forward.
    /// </summary>
    void Send_Packet_EquipUnit(JSONArray EquipArray)
    {
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            RecvGlobalValue.g_bPacketLoad = true;
            DataLoadingIcon.ShowLoadingIcon(true);
            string type = "Packet_EquipUnit";
            JSONObject jsonobject = new JSONObject();
            jsonobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
            jsonobject.Add("CLASS", RecvGlobalValue.g_iSelectClass);
            jsonobject.Add("TYPE", (int)UnitTypeDefine.UNIT_TYPE_NPC);
            jsonobject.Add("VALUE", EquipArray);
            string jsonstring = jsonobject.ToString();
            WebPacketModule.kInst.SendPacket(type, jsonstring, Recv_Packet_EquipUnit);

            CloseEquipMode();
        }

        tutorialNext();
    }
    void Recv_Packet_EquipUnit(string packet)
    {
        Debug.Log(packet);
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);
        JSONObject jsonobject = JSONObject.Parse(packet);

        if (jsonobject != null && jsonobject.ContainsKey("result"))
        {
            int result = (int)jsonobject.GetNumber("result");
            if (result == (int)eResult.SUCCESS)
            {
                // Applies the server-accepted layout in two passes. First every card currently in
                // the party loses this group's bit and its slot. Then each listed NPC gains the
                // bit and slot i+1. For example, with group 2 the flag is 4, so an iEquipClass of
                // 0b101 becomes 0b001 and then 0b101 again if that NPC is still listed.
                int flag = 1 << RecvGlobalValue.g_iPartyEquipGroupNo;
                foreach (var c in charList.transform.GetComponentsInChildren<NPCCard>())
                {
                    RecvNpcData recvNpc = RecvGlobalValue.GetRecvNpcData(c.charKey.genericID);
                    if (recvNpc == null)
                        continue;

                    recvNpc.iEquipClass &= ~flag;
                    recvNpc.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] = NpcEquipSlot.NonEquip;
                    GameFramework.Instance.EquipsupplyCharList(c.charKey, !GameUtil.IsPartyEquipGroup(c.charKey.genericID));
                }

                for (int i = 0; i < listEquipNpc.Count; ++i)
                {
                    if (listEquipNpc[i] != null)
                    {
                        RecvNpcData recvNpc = RecvGlobalValue.GetRecvNpcData(listEquipNpc[i].genericID);
                        if (recvNpc == null)
                            continue;

                        recvNpc.iEquipClass |= flag;
                        recvNpc.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] = (NpcEquipSlot)(i + 1);
                        GameFramework.Instance.EquipsupplyCharList(listEquipNpc[i], !GameUtil.IsPartyEquipGroup(listEquipNpc[i].genericID));
                    }
                }

                charList.UpdateList();
                charInven.ShowCardEquipMark(true);

                if (tutorial_guide != null && tutorial_guide.tutorialPanelType == TutorialType.PartyStatus)
                {
                    // Tutorial step 11 is pointed at the party card of the tutorial's equip
                    // target, which exists only after this equip.
                    tutorial_guide.tutorialList[11].button_Background = GetTutorialMainNpcTarget().gameObject;
                }

                // A single-NPC change highlights the moved NPC in the list it now sits in. A
                // displaced NPC is highlighted wherever it ended up. A recommended-party request
                // (targets zero) highlights every listed NPC.
                if (m_lEquipTarget1 > 0)
                {
                    if (GameUtil.IsPartyEquipGroup(m_lEquipTarget1))
                    {
                        SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_IN);
                        charList.HighlightItem(GameFramework.Instance.FindSupplyCharList(m_lEquipTarget1));
                        if (m_lEquipTarget2 > 0)
                        {
                            if (GameUtil.IsPartyEquipGroup(m_lEquipTarget2))
                            {
                                charList.HighlightItem(GameFramework.Instance.FindSupplyCharList(m_lEquipTarget2));
                            }
                            else
                            {
                                charInven.HighlightItem(GameFramework.Instance.FindSupplyCharList(m_lEquipTarget2));
                            }
                        }
                    }
                    else
                    {
                        SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_OUT);
                        charInven.HighlightItem(GameFramework.Instance.FindSupplyCharList(m_lEquipTarget1));
                    }
                }
                else
                {
                    SoundManager.kInst.PlayUISound(eUISound.UISOUND_RECOMMEND_NPC_EQUIP);
                    for (int i = 0; i < listEquipNpc.Count; ++i)
                    {
                        charList.HighlightItem(listEquipNpc[i]);
                    }
                }

                tutorialNext();
                UpdateParty_Cost();

                m_bNeedModelRefresh = true;

                GameFramework.Instance.UpdateSynergyInfo();
                UpdateSetItemList();
                charList.ShowCardSelectMark(null);
            }
            else if (result == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if (result == (int)eResult.RESULT_EQUIP_NPC_OVER)
            {
                GameFramework.Instance.EquipsupplyCharList(m_SelPartyChar, !GameUtil.IsPartyEquipGroup(m_SelPartyChar.genericID));
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NPC_EQUIP_TOTALCOUNT_OVER, eMessageBox.MSG_TYPE_OK);
            }
            else if (result == (int)eResult.RESULT_EQUIP_SAME_NPC_OVER)
            {
                int targetUnique = NPCUtil.GetUniqueFromNPCTableID(m_SelPartyChar.TableID);
                GameFramework.Instance.EquipsupplyCharList(m_SelPartyChar, !GameUtil.IsPartyEquipGroup(m_SelPartyChar.genericID));

                foreach (var c in charList.transform.GetComponentsInChildren<NPCCard>())
                {
                    int trayUnique = NPCUtil.GetUniqueFromNPCTableID(c.charKey.TableID);

                    if (targetUnique == trayUnique)
                    {
                        string moveNpcName = string.Empty;
                        NPCData movenpcInfo = null;
                        if (GameFramework.Instance._NPCTable.GetDataFromTableID(c.charKey.TableID, out movenpcInfo))
                        {
                            moveNpcName = NameStringTable.GetNameString(movenpcInfo.iNameCode);
                        }

                        string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTY_EQUIPED_SAME_NPC);
                        string text = string.Format(t, moveNpcName);
                        DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_OK);

                        return;
                    }
                }
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
            }
        }

        // Clears the pending layout and targets on every path, including replies that cannot be
        // parsed.
        listEquipNpc.Clear();
        m_lEquipTarget1 = 0;
        m_lEquipTarget2 = 0;
    }

    /// <summary>
    /// Asks the server to flip the NPC's lock. LOCK becomes UNLOCK, and any other value becomes
    /// LOCK.
    /// </summary>
    void OnClickLock(CharKey _charKey)
    {
        if(!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (_charKey == null)
        {
            return;
        }

        m_SelPartyChar = _charKey;

        DataLoadingIcon.ShowLoadingIcon(true);
        RecvGlobalValue.g_bPacketLoad = true;
        string type = "Packet_NpcLockChange";
        int targetLockState = (m_SelPartyChar.iLock == (int)LockState.LOCK) ? (int)LockState.UNLOCK : (int)LockState.LOCK;
        JSONObject jsonobject = new JSONObject();
        jsonobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        jsonobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
        jsonobject.Add("npc_seq", _charKey.genericID);
        jsonobject.Add("npc_lock", targetLockState);

        string jsonstring = jsonobject.ToString();
        WebPacketModule.kInst.SendPacket(type, jsonstring, Recv_Paceket_NpcLockChange);
    }

    void Recv_Paceket_NpcLockChange(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonobject = JSONObject.Parse(packet);
        if (jsonobject != null)
        {
            int result = (int)jsonobject.GetNumber("result");
            if (result == (int)eResult.SUCCESS)
            {
                long genericID = m_SelPartyChar.genericID;
                // Computes the same flipped state as the request, because iLock is changed only
                // here after success. The cache and the key are updated only when the NPC's
                // received data exists.
                int targetLockState = (m_SelPartyChar.iLock == (int)LockState.LOCK) ? (int)LockState.UNLOCK : (int)LockState.LOCK;
                RecvNpcData recvNpc = RecvGlobalValue.GetRecvNpcData(genericID);
                if (recvNpc != null)
                {
                    recvNpc.iLock = targetLockState;
                    m_SelPartyChar.iLock = targetLockState;
                }

                if (m_kPartyInfoPanel.gameObject.activeInHierarchy == true)
                {
                    m_kPartyInfoPanel.gameObject.SendMessage("SetLock", m_SelPartyChar.iLock, SendMessageOptions.DontRequireReceiver);
                }

                m_SelPartyChar = null;
            }
            else if (result == -1)
                GameFramework.Instance.ExceptionCall();
            else if (result == -100)
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL3, eMessageBox.MSG_TYPE_OK);
            }
        }
    }

    /// <summary>
    /// Refuses the main NPC, NPCs equipped in any group, locked NPCs and NPCs with any equip bit
    /// set. Otherwise it opens the sell dialog, whose confirm button runs send_Packet_SellUnit.
    /// </summary>
    void OnClickPartySell(CharKey charKey)
    {
        if(!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }

        if (charKey.genericID == RecvGlobalValue.g_iMainNpc)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTY_MAINCHAR_DESTROY_CAUTION);
            return;
        }

        if (GameUtil.IsPartyEquipForAllGroup(charKey.genericID))
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL4);
            return;
        }

        if (charKey.iLock == 1)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL6);
            return;
        }

        RecvNpcData recvNpc = RecvGlobalValue.GetRecvNpcData(charKey.genericID);
        if (recvNpc.iEquipClass > 0)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL2, eMessageBox.MSG_TYPE_OK);
            return;
        }

        m_SelPartyChar = charKey;
        SellMessageBoxPanel messageBox = Instantiate(sellMessageBoxPanelPrefab) as SellMessageBoxPanel;
        List<ItemKey> sellList = new List<ItemKey>();
        sellList.Add(charKey);
        messageBox.ShowPanel(sellList, charList.prefab.gameObject, send_Packet_SellUnit, null);
    }

    /// <summary>
    /// Opens the upgrade screen for this NPC unless it is already at max level. Like the other NPC
    /// screen jumps, it hands pending flags to NPCAdmin, removes two panels from the stack list,
    /// reserves the target and the return panel, and then closes itself through OnNextNpcAdmin.
    /// </summary>
    void OnClickPartyUpgrade(CharKey charKey)
    {
        if(!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }

        if (GameUtil.IsMaxLevel(charKey))
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_IS_MAX_LEVEL, eMessageBox.MSG_TYPE_OK);
            return;
        }

        GotoNpcAdminNeedCheck();

        //패널 닫기
        for (int i = 0; i < 2; ++i)
        {
            GameFramework.Instance.Panel_close("OnlyListDelete");
        }

        // The NPC screen reads the reserved key to pick its target and returns to the party panel
        // afterwards.
        NPCAdmin.reservedTargetKey = charKey;
        NPCAdmin.nextPanel = PanelType.PartyStatus;

        // In the main scene the panel is opened directly. In a dungeon the receiver is asked to
        // switch screens instead.
        if (AdminReceiver == null)
        {
            SceneMain.OpenPanel(PanelType.NpcUpgrade);
        }
        else
        {
            AdminReceiver.SendMessage("GotoNPCAdmin");
        }

        // Cleared before closing so that OnNextNpcAdmin skips panelCloseNextFunc on this path.
        m_bCheckEquipCount = false;
        OnNextNpcAdmin();
    }

    void OnClickPartyEnchant(CharKey charKey)
    {
        if(!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }
        // 3스테이지 강화 열리면 막아야함
        StageData stageData;
        // Enchant stays locked until the last cleared stage is past the open stage. For example,
        // with open stage 3 a last stage of 3 is refused and 4 is allowed. If the stage table has
        // no row for the open stage, nothing is blocked.
        if (GameFramework.Instance.GetLastStage(0) <= m_iEnchantOpenStage &&
            GameFramework.Instance._StageTable.GetData((uint)m_iEnchantOpenStage, out stageData))
        {
            string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTYSTATUS_ENCHANT_LOCKED);
            string msg = string.Format(t, stageData.SpriteString);
            DynamicUIManager.ShowMessageBox(msg, eMessageBox.MSG_TYPE_OK);
            return;
        }

        GotoNpcAdminNeedCheck();

        //패널 닫기
        for (int i = 0; i < 2; ++i)
        {
            GameFramework.Instance.Panel_close("OnlyListDelete");
        }

        NPCAdmin.reservedTargetKey = charKey;
        NPCAdmin.nextPanel = PanelType.PartyStatus;

        if (AdminReceiver == null)
        {
            SceneMain.OpenPanel(PanelType.NpcEnchant);
        }
        else
        {
            AdminReceiver.SendMessage("GotoNPCEnchant");
        }

        m_bCheckEquipCount = false;
        OnNextNpcAdmin();
    }

    void OnClickPartyLevelExpand(CharKey charKey)
    {
        if (!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }

        // Five expansions is the cap. Otherwise the NPC must be at max level, at the service's max
        // grade and at max level for its grade.
        if (charKey.iLevelExpandCount >= 5)
        {
            DynamicUIManager.ShowMessageBox(StringManager.GetGameMessage(eGameMessage.MESSAGE_MAX_LEVELEXPAND), eMessageBox.MSG_TYPE_OK);
            return;
        }

        if(!GameUtil.IsMaxLevel(charKey) || !GameUtil.IsServiceMaxGrade(charKey) || !GameUtil.IsGradeMaxLevel(charKey))
        {
            string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_NOT_LEVELEXPAND);
            string msg = GameUtil.GetLineFeed(string.Format(t, GameUtil.GetServiceMaxGrade(), charKey.maxLevel.ToString()));
            DynamicUIManager.ShowMessageBox(msg, eMessageBox.MSG_TYPE_OK);
            return;
        }

        GotoNpcAdminNeedCheck();

        //패널 닫기
        for (int i = 0; i < 2; ++i)
        {
            GameFramework.Instance.Panel_close("OnlyListDelete");
        }

        NPCAdmin.reservedTargetKey = charKey;
        NPCAdmin.nextPanel = PanelType.PartyStatus;

        if (AdminReceiver == null)
        {
            SceneMain.OpenPanel(PanelType.NpcLevelExpand);
        }
        else
        {
            AdminReceiver.SendMessage("GotoNpcLevelExpand");
        }

        m_bCheckEquipCount = false;
        OnNextNpcAdmin();
    }

    void OnClickPartyCompose(CharKey charKey)
    {
        if (!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }

        // Reads the threshold again instead of using m_iRebirthOpenGrade. A missing (zero) value
        // blocks no grade. The main NPC, NPCs equipped in any group and locked NPCs are refused
        // after the grade check.
        int iRebirthOpenGrade = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Rebirth_MinGrade);
        if(iRebirthOpenGrade > charKey.grade)
        {
            string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_REBIRTH_TARGET_MINGRADE_UNDER);
            string text = string.Format(t, iRebirthOpenGrade);
            DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_OK);
            return;
        }
        
        if (charKey.genericID == RecvGlobalValue.g_iMainNpc)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTY_MAINCHAR_DESTROY_CAUTION);
            return;
        }

        if (GameUtil.IsPartyEquipForAllGroup(charKey.genericID))
        {
            string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTY_EQUIPCHAR_DESTROY_CAUTION);
            string text = GameUtil.GetLineFeed(t);
            DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_OK);
            return;
        }

        if(GameUtil.isNpcLock(charKey.genericID))
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NPC_NEED_UNLOCK);
            return;
        }

        GotoNpcAdminNeedCheck();

        //패널 닫기
        for (int i = 0; i < 2; ++i)
        {
            GameFramework.Instance.Panel_close("OnlyListDelete");
        }

        NPCAdmin.reservedTargetKey = charKey;
        NPCAdmin.nextPanel = PanelType.PartyStatus;

        if (AdminReceiver == null)
        {
            SceneMain.OpenPanel(PanelType.NpcCompose);
        }
        else
        {
            AdminReceiver.SendMessage("GotoCompose");
        }

        m_bCheckEquipCount = false;
        OnNextNpcAdmin();
    }

    void OnClickPartyEvolution(CharKey charKey)
    {
        if (!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }

        // isGrade 해당 npc가 최대 계급인제.
        NPCData kNPCData;
        // Evolution needs a unique data row, a next-step NPC row and max level for the current
        // grade. A missing NPC row shows an unknown error.
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out kNPCData))
        {
            NpcUniqueData kNpcUniqueData = NPCUtil.GetNpcUniqueData(kNPCData.iUnique);
            if (kNpcUniqueData == null)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                return;
            }

            NPCData kNextStepNPCData;
            if (!GameFramework.Instance._NPCTable.GetDataFromTableID(kNPCData.iEvolutionNextTableID, out kNextStepNPCData))
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTYSTATUS_DISABLE_EVOLUTION);
                return;
            }

            if (!GameUtil.IsGradeMaxLevel(charKey))
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_EVOLUTION_IMPOSSIBLE);
                return;
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
            return;
        }

        GotoNpcAdminNeedCheck();

        //패널 닫기
        for (int i = 0; i < 2; ++i)
        {
            GameFramework.Instance.Panel_close("OnlyListDelete");
        }

        NPCAdmin.reservedTargetKey = charKey;
        NPCAdmin.nextPanel = PanelType.PartyStatus;

        if (AdminReceiver == null)
        {
            SceneMain.OpenPanel(PanelType.NpcEvolution);
        }
        else
        {
            AdminReceiver.SendMessage("GotoEvolution");
        }

        m_bCheckEquipCount = false;
        OnNextNpcAdmin();
    }

    void OnClickPartySkillLevelUp(CharKey charKey)
    {
        if(!tutorialCheckOK)
            return;

        if (charKey == null)
        {
            return;
        }

        // 5스테이지 아직 스킬강화 열리지 않았다면 팝업으로 알려줘야함.
        StageData stageData;
        // Same stage gate as enchant, using m_iSkillUpOpenStage.
        if (GameFramework.Instance.GetLastStage(0) <= m_iSkillUpOpenStage &&
            GameFramework.Instance._StageTable.GetData((uint)m_iSkillUpOpenStage, out stageData))
        {
            string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTYSTATUS_SKILLUP_LOCKED);
            string msg = string.Format(t, stageData.SpriteString);
            DynamicUIManager.ShowMessageBox(msg, eMessageBox.MSG_TYPE_OK);
            return;
        }

        GotoNpcAdminNeedCheck();

        //패널 닫기
        for (int i = 0; i < 2; ++i)
        {
            GameFramework.Instance.Panel_close("OnlyListDelete");
        }

        NPCAdmin.reservedTargetKey = charKey;
        NPCAdmin.nextPanel = PanelType.PartyStatus;

        if (AdminReceiver == null)
        {
            SceneMain.OpenPanel(PanelType.NpcSkillLevelUp);
        }
        else
        {
            AdminReceiver.SendMessage("GotoNPCSkillLevelUp");
        }

        m_bCheckEquipCount = false;
        OnNextNpcAdmin();
    }
    /// <summary>
    /// Hides and drops the guide, then hands the dungeon tutorial flag and any pending model
    /// refresh over to NPCAdmin. This panel is destroyed right after, so NPCAdmin must carry them.
    /// A group change since open also counts as a model refresh and becomes the new starting group.
    /// </summary>
    private void GotoNpcAdminNeedCheck()
    {
        if (null != tutorial_guide)
        {
            tutorial_guide.HideTutorial();
            tutorial_guide = null;
        }
        if (TutorialEndNextGotoDungeonFlag == true)
        {
            NPCAdmin.isPartyStatusTutorialCloseNextGotoDungeon = true;
            TutorialEndNextGotoDungeonFlag = false;
        }
        if (m_bNeedModelRefresh == true)
        {
            NPCAdmin.m_bNeedModelRefresh = true;
            m_bNeedModelRefresh = false;
        }
        if (m_iLastPartyEquipGroupIndex != RecvGlobalValue.g_iPartyEquipGroupNo)
        {
            m_iLastPartyEquipGroupIndex = RecvGlobalValue.g_iPartyEquipGroupNo;
            NPCAdmin.m_bNeedModelRefresh = true;
            m_bNeedModelRefresh = false;
        }
    }

    /// <summary>
    /// Sends a direct sale of the one selected NPC. The selection is cleared and the info view
    /// hidden before the reply. g_bNeedRefreshInfo makes the dungeon close path reload character
    /// info first.
    /// </summary>
    void send_Packet_SellUnit()
    {
        CharKey charkey = m_SelPartyChar;
        if (charkey == null)
        {
            return;
        }

        DataLoadingIcon.ShowLoadingIcon(true);
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            string type = "Packet_SellUnit";
            JSONObject jsonobject = new JSONObject();
            jsonobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
            jsonobject.Add("TYPE", (int)SELL_TYPE.DIRECT_SELL);
            JSONArray array = new JSONArray();
            array.Add(charkey.genericID);
            jsonobject.Add("VALUE", array);
            string jsonstring = jsonobject.ToString();
            WebPacketModule.kInst.SendPacket(type, jsonstring, Recv_Packet_SellUnit);
        }

        m_SelPartyChar = null;
        m_kPartyInfoPanel.HidePanel();
        RecvGlobalValue.g_bNeedRefreshInfo = true;
    }

    void Recv_Packet_SellUnit(string packet)
    {
        JSONObject jsonobject = JSONObject.Parse(packet);
        DataLoadingIcon.ShowLoadingIcon(false);
        if (jsonobject != null)
        {
            int result = (int)jsonobject.GetNumber("result");
            if (result == 0)
            {
                int gold = (int)jsonobject.GetNumber("plusgold");
                int type = (int)jsonobject.GetNumber("type");
                // The reply lists sequence numbers as comma-separated text. Empty pieces are
                // skipped, so "12,34," yields two numbers. The gold is added once, and type
                // decides whether each number is removed as an item or as an NPC.
                string valueList = jsonobject.GetString("value");

                string[] uidList = valueList.Split(',');

                List<long> seqList = new List<long>();
                for (int i = 0; i < uidList.Length; ++i)
                {
                    if (string.IsNullOrEmpty(uidList[i]) == false)
                    {
                        long seq = Convert.ToInt64(uidList[i]);
                        seqList.Add(seq);
                    }
                }

                RecvGlobalValue.g_kRecvUserData.iGold += gold;
                ActionManager.kInst.Play(eGameEventAction.Action_GetGold, gold, 0, 0, 0);
                for (int i = 0; i < seqList.Count; ++i)
                {
                    if (type == (int)ChangeProbState.ITEM_CHANGE)
                    {
                        RecvGlobalValue.DeleteRecvItemData(seqList[i]);
                        GameFramework.Instance.RemoveSupplyPartsList(seqList[i]);
                    }
                    else if (type == (int)ChangeProbState.NPC_CHANGE)
                    {
                        RecvNpcData kReceNpcData = RecvGlobalValue.GetRecvNpcData(seqList[i]);
                        if (kReceNpcData != null)
                        {
                            ServiceManager.kInst.MarbleLog_NpcSell(kReceNpcData, gold);
                        }

                        RecvGlobalValue.DeleteRecvNpcData(seqList[i]);
                        CharKey eqChar = GameFramework.Instance.FindSupplyCharList(seqList[i]);
                        if (eqChar != null)
                        {
                            GameFramework.Instance.RemoveSupplyCharList(eqChar);
                        }
                    }
                }

                UpdateParty_Count();
                charInven.UpdateList();
                TopMenuPanel.UpdateUI();

				SoundManager.kInst.PlayUISound(eUISound.UISOUND_ITEM1);
                TopMenuPanel.instance.ShowIconAnimation(PointType.Gold, TopMenuPanel.instance.default_cost_animation_pos);
            }
            else if (result == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (result == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DONT_SELL3, eMessageBox.MSG_TYPE_OK);
            }
        }
    }

    /// <summary>
    /// DestroyImmediate is needed in this loop: a deferred Destroy would not lower childCount
    /// within the loop, so it would never end. One icon is then added for each synergy that has a
    /// set table row.
    /// </summary>
    void UpdateSetItemList()
    {
        OnClickSetDetailClose();

        while (setIconGrid.transform.childCount > 0)
        {
            DestroyImmediate(setIconGrid.transform.GetChild(0).gameObject);
        }

        foreach(SynergyInfo info in GameFramework.Instance.synergyInfoList)
        {
            SetData setData;
            if (GameFramework.Instance._SetTable.GetData(info.setTableID, out setData) == false)
                continue;

            Transform setItem = Instantiate(setItemIconPrefab) as Transform;
            setItem.parent = setIconGrid.transform;
            setItem.localPosition = Vector3.zero;
            setItem.localRotation = Quaternion.identity;
            setItem.localScale = Vector3.one;
            setItem.GetComponent<UIButtonMessage>().target = gameObject;
            // The set ID stored on the icon is read back by OnClickSetItem and ShowCardSelectMark.
            setItem.GetComponent<ScrollItemChar>().ItemTableID = (int)setData.id;
            UISprite itemIcon = setItem.Find("Sprite_Icon").GetComponent<UISprite>();
            UIButton button = setItem.GetComponent<UIButton>();
            // Keeps the prefab's default sprite when the atlas lacks the set's icon.
            if (itemIcon.atlas.GetSprite(setData.iconSpriteName) != null)
            {
                button.normalSprite = setData.iconSpriteName;
            }
        }

        setIconGrid.Reposition();

    }

    void OnClickSetDetailClose()
    {
        setTableID = 0;
        setDetailPanel.SetActive(false);
        ShowCardSelectMark(false);
    }

    /// <summary>
    /// Selects the tapped set and marks its party cards.
    /// </summary>
    void OnClickSetItem(GameObject buttonObject)
    {
        //1:26
        if(!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        setTableID = buttonObject.GetComponent<ScrollItemChar>().ItemTableID;
        ShowCardSelectMark(true);
        CloseEquipMode();
    }

    void OnClickEnchantStone(GameObject obj)
    {
        //1:26
        if(!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // The property index is the last character of the button's name, so only single-digit
        // values work. For example, a name ending in "3" reads PropertyType 3.
        int itemIndex = Convert.ToInt32(obj.name.Substring(obj.name.Length - 1, 1));
        string name = TypeUtil.PropertyToColorString((PropertyType)itemIndex) + StringManager.GetUIString(eUIString.UISTRING_PROPERTY);
        int itemCount = GetEnchantItemCount((PropertyType)itemIndex);
        string t = StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT);
        string count = string.Format(t, itemCount.ToString("N0"));
        setDetailPanel.transform.Find("Label_Name").GetComponent<UILabel>().text = name + " : " + count;
        Vector3 pos = obj.transform.position;
        // Places the detail box half a world unit left of the tapped stone.
        pos.x -= 0.5f;
        setDetailPanel.transform.position = pos;
        setDetailPanel.SetActive(true);
        CloseEquipMode();
    }

    /// <summary>
    /// Clears all marks, then marks the cards of the synergy matching setTableID; if several match,
    /// the last one wins. The detail box is placed at that set's icon, or at the world origin if no
    /// icon matches. Nothing is shown when the synergy has no cards.
    /// </summary>
    public void ShowCardSelectMark(bool show)
    {
        charList.ShowCardSelectMark(null);

        if(show == true)
        {
            List<CharKey> charkeyList = null;
            foreach(SynergyInfo info in GameFramework.Instance.synergyInfoList)
            {
                if (info.setTableID == setTableID)
                    charkeyList = info.charList;
            }

            if (charkeyList == null || charkeyList.Count <= 0)
                return;

            Vector3 pos = Vector3.zero;
            foreach(Transform t in setIconGrid.transform)
            {
                if (t.GetComponent<ScrollItemChar>().ItemTableID == setTableID)
                    pos = t.position;
            }

            charList.ShowCardSelectMark(charkeyList);
            SetData setData;
            if (GameFramework.Instance._SetTable.GetData((uint)setTableID, out setData))
            {
                setDetailPanel.transform.Find("Label_Name").GetComponent<UILabel>().text = setData.name + " : " + SetEffectToString(setData);
                setDetailPanel.transform.position = pos;
                setDetailPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds one line per positive bonus, then the property bonus and up to two skill names, and
    /// removes the final newline. For example, an attack rate of 10 and an HP rate of 5 give the
    /// attack label + "+10%", a newline, and the HP label + "+5%".
    /// </summary>
    string SetEffectToString(SetData setData)
    {
        string text = string.Empty;

        SetData.Effect effect = setData.effect;
        string targetString;
        if (effect.attackPointPhysicalRate > 0)
        {
            text += StringManager.GetUIString(eUIString.UISTRING_ABILITY_ATTACKPOINT)
                      + "+" + effect.attackPointPhysicalRate
                      + "%\n";
        }
        if (effect.defensePointPhysicalRate > 0)
        {
            text += StringManager.GetUIString(eUIString.UISTRING_ABILITY_DEFENSEPOINT)
                      + "+" + effect.defensePointPhysicalRate
                      + "%\n";
        }
        if (effect.hpRate > 0)
        {
            text += StringManager.GetUIString(eUIString.UISTRING_ABILITY_MAXHP)
                      + "+" + effect.hpRate
                      + "%\n";
        }
        if (effect.mpRate > 0)
        {
            text += StringManager.GetUIString(eUIString.UISTRING_ABILITY_MAXMP)
                      + "+" + effect.mpRate
                      + "%\n";
        }
        if (effect.moveSpeedAdd > 0)
        {
            text += StringManager.GetUIString(eUIString.UISTRING_ABILITY_MOVESPEED)
                      + "+" + effect.moveSpeedAdd
                      + "\n";
        }

        if (effect.propertyType != PropertyType.None)
        {
            // The property's name string is found by offsetting UISTRING_PROPERTY_GOD by the
            // property value, so the property strings must follow that enum entry in property
            // order.
            targetString = StringManager.GetUIString(eUIString.UISTRING_PROPERTY_GOD + (int)effect.propertyType) + StringManager.GetUIString(eUIString.UISTRING_PROPERTY);
            text += TypeUtil.MakePropertyColorString(effect.propertyType, targetString + "+" + effect.propertyValue) + "\n";
        }

        for (int i = 0; i < 2; ++i)
        {
            Skill skillData;
            if (effect.skillIDs[i] > 0 && GameFramework.Instance._SkillTable.GetData(effect.skillIDs[i], out skillData))
            {
                text += skillData.Name + "\n";
            }
        }

        if (text.Length > 0)
            text = text.Remove(text.Length - 1);

        return text;
    }

    /// <summary>
    /// Gem-shop route taken from the shortage prompt. It reverts the group, reserves this panel to
    /// reopen after the shop, and in the dungeon list also re-requests the property badge for the
    /// stage being viewed.
    /// </summary>
    void GotoShopGarnet()
    {
        BuyMessageClose();
        if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
        {
            SceneMain.reservedPanel = PanelType.PartyStatus;
        }
        else if (GameFramework.Instance.GetCurrSceneName() == "SceneDungeonList")
        {
            DungeonMapPanel.reservedPanel = PanelType.PartyStatus;
            RecvGlobalValue.g_DungeonReplay = true;

            if( UIPanel_StageInfo.instance != null &&
                UIPanel_StageInfo.instance.rewardData != null )
            {
                ShowPropertyInfo = true;
                ShowPropertyInfoStage = (int)UIPanel_StageInfo.instance.rewardData.stageNo;
            }
        }
        SceneShop.reservedCategory = ShopCategoryType.Cash;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    /// <summary>
    /// Opens the shop's etc. category with the party inventory flag set, reserving this panel for
    /// the return trip in the main scene or on the dungeon map.
    /// </summary>
    void GotoShop()
    {
        //1:26
        if(!tutorialCheckOK)
            return;

       SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        if (GameManager.g_bGameStart == false)
        {
            if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
            {
                SceneMain.reservedPanel = PanelType.PartyStatus;
            }
            else
            {
                DungeonMapPanel.reservedPanel = PanelType.PartyStatus;
                DungeonMapPanel.isArea = true;
                DungeonMapPanel.isReady = true;
            }
        }
        SceneShop.reservedCategory = ShopCategoryType.Etc;
        SceneShop.bPartyInventory = true;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    /// <summary>
    /// Gold shop route. It reserves this panel only in the main scene before a game starts.
    /// </summary>
    void GotoShopToBuyGold() //1:26
    {
        if(!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName && GameManager.g_bGameStart == false)
        {
            SceneMain.reservedPanel = PanelType.PartyStatus;
        }
        SceneShop.reservedCategory = ShopCategoryType.Gold; //1:26
        SceneShop.bPartyInventory = false;
		GameFramework.Instance.GotoScene("SceneShop");
    }

    private void OnButtonHelp()
    {
        if (!tutorialCheckOK)
            return;

        // While a guide exists, the help button acts as "next step".
        if (tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        string text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string topText = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_PARTYSTATUS),
            text,
            topText,
            UIWidget.Pivot.Left,
            DynamicBallonMsg.HideBallonBox,
            DynamicBallonMsg.ShowGrowGuide);
    }

    private void OnButtonSetHelp()
    {
        if (!tutorialCheckOK)
            return;

        if (tutorial_guide != null)
        {
            return;
        }


        if (m_objSetDetailList != null)
        {
            GameObject setAbility = Instantiate(m_objSetDetailList) as GameObject;
            setAbility.transform.localScale = this.transform.localScale;
        }
    }

    void SetLocalLabel()
    {
        UILabel recommendLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Group_RecommendProperty/Label_Recommend");
        GameUtil.SetLabelText(recommendLabel, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_SUPERIOR_PROPERTY_CAPTION));

        UILabel setLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Set/UILabel_Title");
        GameUtil.SetLabelText(setLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SET));

        UILabel iventoryLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_All/Group_Background/Sprite_CountBackground/Label_Caption");
        GameUtil.SetLabelText(iventoryLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INVEN_COUNT_CAPTION));

        UILabel partyScoreTitleLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Sprite_Rank/Label_Caption");
        GameUtil.SetLabelText(partyScoreTitleLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_PARTY_SCORE));

        UILabel recommendPartyLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Button_RecommendParty/Label");
        GameUtil.SetLabelText(recommendPartyLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_RECOMMEND_PARTY));

        UILabel partyScoreViewLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Button_PartyScore/Sprite_Check/Label");
        GameUtil.SetLabelText(partyScoreViewLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSCORE_VIEW));

        UILabel partyScoreViewLabel2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Button_PartyScore/Background/Label");
        GameUtil.SetLabelText(partyScoreViewLabel2, StringManager.GetUIString(eUIString.UISTRING_PARTYSCORE_VIEW));

        UILabel lotteryLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_PartyList_Equip/Button_GotoShopLottery/Label");
        GameUtil.SetLabelText(lotteryLabel, StringManager.GetUIString(eUIString.UISTRING_GAMEOVER_BUTTON_RIGHT));
    }

    void OnButtonBallonMsg()
    {
        if (!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        // The toggle is static, so the score view stays on when the panel is reopened.
        // UpdateBtnPartyScore re-applies its check mark after each refresh.
        g_bIsShowAbility = !g_bIsShowAbility;

        if (g_bIsShowAbility == true)
        {
            charList.ShowCardAbilityPoint(true);
            charInven.ShowCardAbilityPoint(true);
            partyScoreSprite_Check.gameObject.SetActive(true);

            //하단 컨디션에서 부스트 되는 능력치를 보여줌. 카드 하나당 5~6개씩, 파티 카드는 8개니.. 40ms 로딩 증가. 하단에서만 보여주게 변경.
            charList.ShowEquipedNPCCardProperty(false);
            
        }
        else
        {
            charList.ShowCardAbilityPoint(false);
            charInven.ShowCardAbilityPoint(false);
            partyScoreSprite_Check.gameObject.SetActive(false);

            charList.ShowEquipedNPCCardProperty(true);
        }
    }

    void UpdateBtnPartyScore()
    {
        if (g_bIsShowAbility == true)
        {
            partyScoreSprite_Check.gameObject.SetActive(true);
        }
        else
        {
            partyScoreSprite_Check.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Collects the three free-NPC rewards of whichever slot-open tutorial is still unstarted and
    /// hands them to the guide to display. Each global row gives the NPC table ID in ValueInt and
    /// the level in Value.
    /// </summary>
    void ShowFreeNpcCard()
    {
        if (tutorial_guide == null)
            return;
        List<CharKey> charkeyList = new List<CharKey>();

        if (!LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen))
        {
            GlobalData iGlobalData_1;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_1, out iGlobalData_1))
            {
                CharKey chark = GameUtil.GetCharkeyInNpcTable((int)iGlobalData_1.ValueInt, (int)iGlobalData_1.Value);
                if (chark != null)
                    charkeyList.Add(chark);
            }
            GlobalData iGlobalData_2;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_2, out iGlobalData_2))
            {
                CharKey chark = GameUtil.GetCharkeyInNpcTable((int)iGlobalData_2.ValueInt, (int)iGlobalData_2.Value);
                if (chark != null)
                    charkeyList.Add(chark);
            }
            GlobalData iGlobalData_3;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_3, out iGlobalData_3))
            {
                CharKey chark = GameUtil.GetCharkeyInNpcTable((int)iGlobalData_3.ValueInt, (int)iGlobalData_3.Value);
                if (chark != null)
                    charkeyList.Add(chark);
            }
        }
        else if (!LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen))
        {
            GlobalData iGlobalData_1;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_1, out iGlobalData_1))
            {
                CharKey chark = GameUtil.GetCharkeyInNpcTable((int)iGlobalData_1.ValueInt, (int)iGlobalData_1.Value);
                if (chark != null)
                    charkeyList.Add(chark);
            }
            GlobalData iGlobalData_2;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_2, out iGlobalData_2))
            {
                CharKey chark = GameUtil.GetCharkeyInNpcTable((int)iGlobalData_2.ValueInt, (int)iGlobalData_2.Value);
                if (chark != null)
                    charkeyList.Add(chark);
            }
            GlobalData iGlobalData_3;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_3, out iGlobalData_3))
            {
                CharKey chark = GameUtil.GetCharkeyInNpcTable((int)iGlobalData_3.ValueInt, (int)iGlobalData_3.Value);
                if (chark != null)
                    charkeyList.Add(chark);
            }
        }

        tutorial_guide.ShowGetNpcPanel(charkeyList);
    }

    private void HideFreeNpcCard()
    {
        if (tutorial_guide == null)
            return;
        tutorial_guide.HideGetNpcPanel();
    }


    #region 추천파티
    /// <summary>
    /// Builds a suggested party from the strongest NPCs: first the best healer and best defender,
    /// then others in rank order until the equip cap is reached, with at most one entry per unique
    /// key. The result is sorted defenders-first and sent as a full layout with zero targets.
    /// </summary>
    void OnButtonRecommendParty()
    {
        //1:26
        if(!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        listEquipNpc.Clear();
        m_lEquipTarget1 = 0;
        m_lEquipTarget2 = 0;

        m_dicRecommendParty = new Dictionary<int, CharKey>();

        List<CharKey> list = GameFramework.Instance.supplyCharList;
        // The sort is applied to the list obtained from supplyCharList.
        list.Sort(SortCharkeyByRankScore);

        bool isHealerChar = false;
        bool isDefenderChar = false;
        for (int i = 0; i < list.Count; ++i)
        {
            NpcUniqueData uninqueData = NPCUtil.GetNpcUniqueData(list[i].iUnique);
            if (uninqueData != null)
            {
                if(false == isHealerChar && 
                    uninqueData.eTroopClassType == TroopClassType.Healer)
                {                    
                    m_dicRecommendParty.Add( uninqueData.iTableID, list[i]);
                    isHealerChar = true;
                }

                if (false == isDefenderChar &&
                    uninqueData.eTroopClassType == TroopClassType.Defender)
                {
                    m_dicRecommendParty.Add(uninqueData.iTableID, list[i]);
                    isDefenderChar = true;
                }

                if(true == isHealerChar && true == isDefenderChar )
                {
                    break;
                }
            }
        }

        // Skips keys already present, so a second copy of the same unique NPC is never added. The
        // loop stops once the count reaches GetEnableNpcEquipMaxCount.
        for (int i = 0; i < list.Count; ++i)
        {
            if (m_dicRecommendParty.ContainsKey(list[i].iUnique) == false)
            {
                m_dicRecommendParty.Add(list[i].iUnique, list[i]);
                if (m_dicRecommendParty.Count >= GameUtil.GetEnableNpcEquipMaxCount())
                {
                    break;
                }
            }
        }

        if (m_dicRecommendParty == null || m_dicRecommendParty.Count == 0)
        {
            return;
        }

        foreach (var kvp in m_dicRecommendParty)
        {
            listEquipNpc.Add(kvp.Value);
        }
        listEquipNpc.Sort(SortByTroopType);

        JSONArray EquipArray = new JSONArray();
        for (int i = 0; i < listEquipNpc.Count; ++i)
        {
            EquipArray.Add(listEquipNpc[i].genericID);
        }
        Send_Packet_EquipUnit(EquipArray);
    }

    /// <summary>
    /// Orders strongest first by troop rank score, then grade, then max HP. When the stage has a
    /// property, the property relation between the two NPCs decides the remaining ties. A missing
    /// data row sorts after a present one.
    /// </summary>
    int SortCharkeyByRankScore(CharKey a, CharKey b)
    {
        NPCData aData = NPCUtil.GetNpcDataOnAbilityAdd(a.TableID, a.iLevel, a.enchant, a.iLevelExpandCount, false, null, true);
        NPCData bData = NPCUtil.GetNpcDataOnAbilityAdd(b.TableID, b.iLevel, b.enchant, b.iLevelExpandCount, false, null, true);

        if (null == aData && null != bData)
            return 1;
        if (null == bData && null != aData)
            return -1;

        //절대 부대ranking 우선
        int aRankScore = NPCUtil.GetTroopRankScoreInAbilityAddedNpcData(aData);
        int bRankScore = NPCUtil.GetTroopRankScoreInAbilityAddedNpcData(bData);
        if (aRankScore > bRankScore)
        {
            return -1;
        }
        else if (bRankScore > aRankScore)
        {
            return 1;
        }

        //등급
        if (a.grade > b.grade)
        {
            return -1;
        }
        else if (b.grade > a.grade)
        {
            return 1;
        }

        //최대 체력
        if (aData.fMaxHP > bData.fMaxHP)
        {
            return -1;
        }
        else if (bData.fMaxHP > aData.fMaxHP)
        {
            return 1;
        }

        //상성
        if (m_eStagePropertyType != PropertyType.None)
        {
            NpcUniqueData aUnique = NPCUtil.GetNpcUniqueData(aData.iUnique);
            NpcUniqueData bUnique = NPCUtil.GetNpcUniqueData(bData.iUnique);

            if (null == aUnique && null != bUnique)
                return 1;
            if (null == bUnique && null != aUnique)
                return -1;

            var rel = GameUtil.GetPropertyRelation(aUnique.ePropertyType, bUnique.ePropertyType);
            if (rel == PropertyRelation.Superior)
            {
                return -1;
            }
            else if (rel == PropertyRelation.Inferior)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        return 0;
    }

    /// <summary>
    /// Puts defenders first, then orders the rest by ascending troop class value. For example, two
    /// non-defenders with class values 3 and 1 compare as 3 - 1 = 2, so the class 1 NPC comes
    /// first.
    /// </summary>
    int SortByTroopType(CharKey a, CharKey b)
    {
        NpcUniqueData aData = NPCUtil.GetNpcUniqueData(a.iUnique);
        NpcUniqueData bData = NPCUtil.GetNpcUniqueData(b.iUnique);
        if (aData.eTroopClassType == TroopClassType.Defender)
        {
            if (bData.eTroopClassType == TroopClassType.Defender)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (bData.eTroopClassType == TroopClassType.Defender)
            {
                return 1;
            }
            else
            {
                return (int)aData.eTroopClassType - (int)bData.eTroopClassType;
            }
        }
    }
    #endregion 추천파티

    /// <summary>
    /// Opens the shop's lottery category, reserving this panel for the return trip the same way
    /// GotoShop does.
    /// </summary>
    public void OnGotoShopLottery()
    {
        if (!tutorialCheckOK)
            return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (GameManager.g_bGameStart == false)
        {
            if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
            {
                SceneMain.reservedPanel = PanelType.PartyStatus;
            }
            else
            {
                DungeonMapPanel.reservedPanel = PanelType.PartyStatus;

                DungeonMapPanel.isArea = true;
                DungeonMapPanel.isReady = true;
            }
        }

        SceneShop.reservedCategory = ShopCategoryType.Lottery;
        GameFramework.Instance.GotoScene("SceneShop");
    }

    /// <summary>
    /// Asks the server to unequip one NPC. On success the reply clears every group bit at once
    /// (iEquipClass = 0), not just the active group's.
    /// </summary>
    void Send_Packet_EquipUnitTarget(CharKey charkey)
    {
        if (!tutorialCheckOK)
            return;

        if (charkey == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
            return;
        }

        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            DataLoadingIcon.ShowLoadingIcon(true);
            RecvGlobalValue.g_bPacketLoad = true;
            string type = "Packet_EquipUnitTarget";
            JSONObject jsonobject = new JSONObject();
            jsonobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
            jsonobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            jsonobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
            jsonobject.Add("VALUE", charkey.genericID);

            string jsonstring = jsonobject.ToString();
            WebPacketModule.kInst.SendPacket(type, jsonstring, Recv_Packet_EquipUnitTarget);

            m_SelPartyChar = charkey;
        }
    }
    void Recv_Packet_EquipUnitTarget(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false);
        RecvGlobalValue.g_bPacketLoad = false;
        JSONObject jsonobject = JSONObject.Parse(packet);
        if (jsonobject != null)
        {
            int result = (int)jsonobject.GetNumber("result");
            if (result == (int)eResult.SUCCESS)
            {
                RecvNpcData recvNpc = RecvGlobalValue.GetRecvNpcData(m_SelPartyChar.genericID);
                if(recvNpc == null)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
                    m_SelPartyChar = null;
                    return;
                }
                recvNpc.iEquipClass = 0;
                GameFramework.Instance.EquipsupplyCharList(m_SelPartyChar, true);
                charList.UpdateList();
                charInven.UpdateList();
                NPCData npcdata;
                if (GameFramework.Instance._NPCTable.GetDataFromTableID(m_SelPartyChar.TableID, out npcdata))
                {
                    string t = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTY_UNEQUIP_COMPLETE);
                    string tString = string.Format(t, NameStringTable.GetNameString(npcdata.iNameCode));
                    DynamicUIManager.ShowMessageBox(tString, eMessageBox.MSG_TYPE_OK);
                }
                if (m_kPartyInfoPanel.gameObject.activeInHierarchy)
                {
                    m_kPartyInfoPanel.UpdateUI();
                }

                m_bNeedModelRefresh = true;
            }
            else if (result == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (result == -100)
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
        }
        m_SelPartyChar = null;
    }
    #region Tutorial
    /// <summary>
    /// Static so that other panels can leave equip mode. It does nothing once instance is cleared.
    /// </summary>
    public static void CloseEquipMode()
    {
        if (instance != null)
            instance.charList.OffEquipMode();
    }

    /// <summary>
    /// Picks the first pending tutorial in a fixed order: the three slot-open tutorials, then the
    /// party tutorial, skill-up and enchant. A chosen tutorial builds its guide through
    /// SetTutorialGuide after 0.5 s; when none applies, the tap gate opens at once.
    /// </summary>
    void TutorialCheck()
    {
        if (!LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen))
        {
			int iDifficulty = 0;
            StageData stageData;
            // Reads the difficulty of the stage after the unlock stage, defaulting to 0, and
            // checks progress on that difficulty.
            if( GameFramework.Instance._StageTable.GetData(RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot + 1, out stageData) )
            {
                iDifficulty = stageData.iStageDifficulty;
            }

            if (GameFramework.Instance.GetLastStage(iDifficulty) >= RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot + 1 &&
                CheckLockedSlot(TutorialType.FirstNpcSlotOpen) == true)
            {
                tutorialType = TutorialType.FirstNpcSlotOpen;
                Invoke("SetTutorialGuide", 0.5f);
                return;
            }
        }
        else if (!LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen))
        {
			int iDifficulty = 0;
            StageData stageData;
            if( GameFramework.Instance._StageTable.GetData(RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot + 1, out stageData) )
            {
                iDifficulty = stageData.iStageDifficulty;
            }
			
            if (GameFramework.Instance.GetLastStage(iDifficulty) >= RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot + 1 &&
                CheckLockedSlot(TutorialType.SecondNpcSlotOpen) == true)
            {
                tutorialType = TutorialType.SecondNpcSlotOpen;
                Invoke("SetTutorialGuide", 0.5f);
                return;
            }
        }
		else if (!LocalDataUtil.TutorialStart(TutorialType.ThirdNpcSlotOpen))
		{
			int iDifficulty = 0;
            StageData stageData;
            if( GameFramework.Instance._StageTable.GetData(RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot + 1, out stageData) )
            {
                iDifficulty = stageData.iStageDifficulty;
            }
			
			if (GameFramework.Instance.GetLastStage(iDifficulty) >= RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot + 1 &&
				CheckLockedSlot(TutorialType.ThirdNpcSlotOpen) == true)
			{
				tutorialType = TutorialType.ThirdNpcSlotOpen;
				Invoke("SetTutorialGuide", 0.5f);
				return;
			}
		}

        // The party tutorial runs only if an inventory NPC can still be equipped.
        // CheckEnableEquipCard marks the tutorial as done when the party is already full.
        isTutorial = (!LocalDataUtil.TutorialStart(TutorialType.PartyStatus));

        if (isTutorial == true)
        {
            if (CheckEnableEquipCard())
            {
                StartCoroutine(StopScrollViewInTutorial());
                tutorialType = TutorialType.PartyStatus;
                Invoke("SetTutorialGuide", 0.5f);
            }
            else
            {
                tutorialCheckOK = true;
                isBeforeNPCAdmin = false;
                isTutorial = false;
            }
        }
        else if (!LocalDataUtil.TutorialStart(TutorialType.ForceMain_02))
        {
            if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02))
            {
                // The skill-up and enchant tutorials restart only when the panel was not reopened
                // from an NPC screen.
                if (isBeforeNPCAdmin == false)
                {
                    tutorialType = TutorialType.ForceMain_02;
                    Invoke("SetTutorialGuide", 0.5f);
                }
                else
                {
                    tutorialCheckOK = true;
                    isBeforeNPCAdmin = false;
                }
            }
            else
            {
                tutorialCheckOK = true;
                isBeforeNPCAdmin = false;
            }
        }
        else if (g_bEndSkillLevelUpTutorial == true)
        {
            tutorialType = TutorialType.ForceMain_02;
            Invoke("SetTutorialGuide", 0.5f);
        }
        else if (!LocalDataUtil.TutorialStart(TutorialType.NpcEnchant))
        {
            if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_05))
            {
                if (isBeforeNPCAdmin == false)
                {
                    tutorialType = TutorialType.ForceMain_05;
                    Invoke("SetTutorialGuide", 0.5f);
                }
                else
                {
                    tutorialCheckOK = true;
                    isBeforeNPCAdmin = false;
                }
            }
            else
            {
                tutorialCheckOK = true;
                isBeforeNPCAdmin = false;
            }
        }
        else
        {
            tutorialCheckOK = true;
            isBeforeNPCAdmin = false;
        }
    }
    /// <summary>
    /// Builds the party tutorial: one step per tutorialPointButton entry. Some indices are pointed
    /// at objects that exist only at runtime (the equip target, info panel buttons, an empty slot,
    /// the back button). If a required target is missing, the tutorial is dropped and the panel is
    /// unlocked.
    /// </summary>
    void SetTutorial()
    {
        if (isSetTutorial == true)
            return;

        tutorialCheckOK = true;

        tutorialList.Clear();
        for (int i = 0; i < tutorialPointButton.Count; ++i)
        {
            TutorialProgress iTutoProgress = new TutorialProgress();
            iTutoProgress.TutorialIndex = i;
            iTutoProgress.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_PARTYSTATE_0;
            iTutoProgress.button_Background = tutorialPointButton[i];

            if (i == 3)
            {
                if (tuto_equip_target != null)
                    iTutoProgress.button_Background = tuto_equip_target.gameObject;
                else
                {
                    TutorialEndFromError();
                    return;
                }
            }
            if (i == 5)
            {
                Transform t = GameUtil.FindChildRecursiveType<Transform>(m_kPartyInfoPanel.transform, "Group_Button/Button_Equip");
                if (t != null)
                {
                    iTutoProgress.button_Background = t.gameObject;
                    iTutoProgress.isDimmed = true;
                }
                else
                {
                    TutorialEndFromError();
                    return;
                }
            }
            if (i == 7)
            {
                EquipSlotIcon t = charList.GetEmptyEquipSlot();
                if (t != null)
                {
                    iTutoProgress.button_Background = t.gameObject;
                    iTutoProgress.isDimmed = true;
                }
                else
                {
                    TutorialEndFromError();
                    return;
                }
            }
            if (i == 8)
            {
                iTutoProgress.isButton = false;
            }
            if (i == 11)
            {
                iTutoProgress.isDimmed = true;
            }
            if (i == 13)
            {
                Transform t = GameUtil.FindChildRecursiveType<Transform>(m_kPartyInfoPanel.transform, "Group_Button/Button_MainCharSet");
                if (t != null)
                {
                    iTutoProgress.button_Background = t.gameObject;
                    iTutoProgress.isDimmed = true;
                }
                else
                {
                    TutorialEndFromError();
                    return;
                }
            }
            if (i == 14)
            {
                iTutoProgress.isButton = false;
            }
            if (i == 18)
            {
                Transform t = PanelTitle.instance.m_transButtonBack;
                if (t != null)
                {
                    iTutoProgress.button_Background = t.gameObject;
                    iTutoProgress.isButton = true;
                    iTutoProgress.isDimmed = true;
                }
                else
                {
                    if (tutorial_guide != null)
                        DestroyImmediate(tutorial_guide.gameObject);
                    tutorialCheckOK = true;
                    isBeforeNPCAdmin = false;
                    isTutorial = false;
                    return;
                }
            }
            if (i == 20)
            {
                Transform t = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyList_All/Group_Background/Button_Help");
                if (t != null)
                {
                    iTutoProgress.button_Background = t.gameObject;
                    iTutoProgress.isButton = false;
                }
                else
                {
                    if (tutorial_guide != null)
                        DestroyImmediate(tutorial_guide.gameObject);
                    tutorialCheckOK = true;
                    isBeforeNPCAdmin = false;
                    isTutorial = false;
                    return;
                }
            }
            if (i == 22)
            {
                iTutoProgress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
            }
            tutorialList.Add(iTutoProgress);
        }

        // Sets the dungeon hand-off flag, so finishing this tutorial moves on to the dungeon
        // tutorial after closing.
        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.PartyStatus);
        TutorialEndNextGotoDungeonFlag = true;
        isSetTutorial = true;
        isBeforeNPCAdmin = false;
    }

    void TutorialEndFromError()
    {
        if (tutorial_guide != null)
            DestroyImmediate(tutorial_guide.gameObject);
        tutorialCheckOK = true;
        isBeforeNPCAdmin = false;
        isTutorial = false;
    }

    /// <summary>
    /// Skill-up tutorial. Step 1 points at the main NPC's card. It starts from step 0, or resumes
    /// at step 17 without a type when g_bEndSkillLevelUpTutorial is set, clearing that flag.
    /// </summary>
    void SetSkillUpTutorial()
    {
        if (isSetTutorial == true)
            return;

        tutorialCheckOK = true;

        tutorialList.Clear();
        for (int i = 0; i < tutorialSkillUpPointButton.Count; ++i)
        {
            TutorialProgress iTutoProgress = new TutorialProgress();
            iTutoProgress.TutorialIndex = i;
            iTutoProgress.startDefineIndex = 904;
            iTutoProgress.button_Background = tutorialSkillUpPointButton[i];
            iTutoProgress.isDimmed = true;

            if (i == 1)
            {
                NPCCard card = GetMainCard();
                if (card == null)
                {
                    if (tutorial_guide != null)
                        DestroyImmediate(tutorial_guide.gameObject);
                    isBeforeNPCAdmin = false;
                    return;
                }
                iTutoProgress.button_Background = card.gameObject;
            }
            if (i == 12)
            {
                iTutoProgress.isButton = false;
                iTutoProgress.isDimmed = true;
            }
            if (i == 13)
            {
                iTutoProgress.isButton = false;
                iTutoProgress.isDimmed = false;
                iTutoProgress.ExitTutorialType = 28;
            }
            if (i == 18)
            {
                iTutoProgress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
                iTutoProgress.isButton = true;
                iTutoProgress.isDimmed = true;
            }
            tutorialList.Add(iTutoProgress);
        }
        isSetTutorial = true;

        if (g_bEndSkillLevelUpTutorial == false)
        {
            tutorial_guide.SetTutorialProgress(tutorialList, 0, tutorialType);
        }
        else
        {
            g_bEndSkillLevelUpTutorial = false;
            tutorial_guide.SetTutorialProgress(tutorialList, 17, TutorialType.None);
        }
    }

    /// <summary>
    /// Enchant tutorial starting at step 2. Step 3 points at the first card below enchant 5,
    /// searched in the party list first and then in the inventory.
    /// </summary>
    void SetEnchantTutorial()
    {
        if (isSetTutorial == true)
            return;

        tutorialCheckOK = true;

        tutorialList.Clear();
        for (int i = 0; i < tutorialEnchantPointButton.Count; ++i)
        {
            TutorialProgress iTutoProgress = new TutorialProgress();
            iTutoProgress.TutorialIndex = i;
            iTutoProgress.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_PARTYSTATE_ENCHANT_1;
            iTutoProgress.button_Background = tutorialEnchantPointButton[i];
            iTutoProgress.isDimmed = true;

            if (i == 3)
            {
                foreach (var c in charList.transform.GetComponentsInChildren<NPCCard>())
                {
                    if (c.charKey.enchant < 5)
                    {
                        tuto_enable_enchant_card = c;
                        break;
                    }
                }
                if (tuto_enable_enchant_card == null)
                {
                    foreach (var c in charInven.transform.GetComponentsInChildren<NPCCard>())
                    {
                        if (c.charKey.enchant < 5)
                        {
                            tuto_enable_enchant_card = c;
                            break;
                        }
                    }
                }
                iTutoProgress.button_Background = tuto_enable_enchant_card.gameObject;
            }
            if (i == 5 && tuto_enable_enchant_card != null)
            {
                Transform t = GameUtil.FindChildRecursiveType<Transform>(m_kPartyInfoPanel.transform, "Group_Button/Group_RightButton/Button_Enchant");
                if (t != null)
                {
                    iTutoProgress.button_Background = t.gameObject;
                    iTutoProgress.isDimmed = true;
                }
                else
                {
                    if (tutorial_guide != null)
                        DestroyImmediate(tutorial_guide.gameObject);
                    tutorialCheckOK = true;
                    isBeforeNPCAdmin = false;
                    return;
                }
            }
            tutorialList.Add(iTutoProgress);
        }
        isSetTutorial = true;
        tutorial_guide.SetTutorialProgress(tutorialList, 2, tutorialType);
    }
    /// <summary>
    /// First slot-open tutorial. It starts at step 2 while the inventory part is unstarted. If
    /// reward NPCs are pending, it scrolls to the first one and resumes at 21. Otherwise it resumes
    /// at 28, or at 31 when the info view is closed.
    /// </summary>
    void SetSlotTutorial1()
    {
        if (isSetTutorial == true)
            return;

        tutorialCheckOK = true;

        tutorialList.Clear();
        for (int i = 0; i < tutorialSlotPointButton1.Count; ++i)
        {
            TutorialProgress iTutoProgress = new TutorialProgress();
            iTutoProgress.TutorialIndex = i;
            iTutoProgress.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_PARTYSTATE_SLOT1_0;
            iTutoProgress.button_Background = tutorialSlotPointButton1[i];
            if (i == 3)
            {
                iTutoProgress.isDimmed = false;
                iTutoProgress.isButton = false;
                iTutoProgress.nextStepFunc = SlotEffectFunc;
            }
            if (i == 5)
            {
                iTutoProgress.isDimmed = true;
                iTutoProgress.isButton = true;
                iTutoProgress.isGuideActive = false;
                iTutoProgress.nextStepFunc = ShowFreeNpcCard;
            }
            if (i == 6)
            {
                iTutoProgress.nextStepFunc = HideFreeNpcCard;
            }
            if( i == 25)
            {
                // Finds the reward card matching the configured third free NPC by table ID and
                // level. Each card checked before the match is also logged as taken.
                if (g_listTutorialRewardNpcSeq != null)
                {
                    int iNpcID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_3);
                    int icLv = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_3);
                    NPCCard card = null;
                    for (int j = 0; j < g_listTutorialRewardNpcSeq.Count; ++j)
                    {
                        NPCCard npcCard = charInven.FindCardObject(g_listTutorialRewardNpcSeq[j]);
                        ServiceManager.kInst.MarbleLog_NpcTake(npcCard.charKey, (int)CardTakeType.NPC_SLOT_UNLOCK);


                        if (npcCard.charKey.TableID == iNpcID && 
                            npcCard.charKey.iLevel == icLv)
                        {
                            card = npcCard;
                            break;
                        }
                    }
                    if(card != null)
                        iTutoProgress.button_Background = card.gameObject;
                }
            }
            if (i == 30)
            {
                iTutoProgress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
                iTutoProgress.isButton = true;
                iTutoProgress.isDimmed = true;
            }
            if (i == 34)
            {
                iTutoProgress.isButton = false;
                iTutoProgress.isDimmed = false;
            }
            // Set on every step, so the dungeon hand-off is armed once this tutorial is built.
            TutorialEndNextGotoDungeonFlag = true;
            tutorialList.Add(iTutoProgress);
        }
        if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1))
        {
            tutorial_guide.SetTutorialProgress(tutorialList, 2, TutorialType.FirstNpcSlotOpen, SlotOpenSave);
            SceneShop.bIsInventoryTutorial = true;
            isSetTutorial = true;
        }
        else if (g_listTutorialRewardNpcSeq != null)
        {
            Transform targetObject = null;
            NPCCard targetCard = charInven.FindCardObject(g_listTutorialRewardNpcSeq[0]);
            if (targetCard != null)
            {
                targetObject = targetCard.transform;
                charInven.ScrollMove(targetObject);
                tutorial_guide.SetTutorialProgress(tutorialList, 21, TutorialType.FirstNpcSlotOpen, SlotOpenSave);
                SceneShop.bIsInventoryTutorial = false;
                isSetTutorial = true;
            }
        }
        else
        {
            if (!LocalDataUtil.TutorialStart(TutorialType.Evolution))
                CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.Evolution);

            int sIndex = 28;
            if (m_kPartyInfoPanel.gameObject.activeInHierarchy == false)
                sIndex = 31;

            tutorial_guide.SetTutorialProgress(tutorialList, sIndex, TutorialType.FirstNpcSlotOpen, SlotOpenSave);
            SceneShop.bIsInventoryTutorial = false;
            isSetTutorial = true;
        }
    }
    /// <summary>
    /// Second slot-open tutorial, like the first but with its own step numbers: 2, 19, or 26/29. If
    /// reward NPCs exist but their card cannot be found, the tutorial is ended and its flag is
    /// sent.
    /// </summary>
    void SetSlotTutorial2()
    {
        if (isSetTutorial == true)
            return;

        tutorialCheckOK = true;

        tutorialList.Clear();
        NPCCard targetCard = null;
        for (int i = 0; i < tutorialSlotPointButton2.Count; ++i)
        {
            TutorialProgress iTutoProgress = new TutorialProgress();
            iTutoProgress.TutorialIndex = i;
            iTutoProgress.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_PARTYSTATE_SLOT2_0;
            iTutoProgress.button_Background = tutorialSlotPointButton2[i];
            iTutoProgress.isDimmed = true;
            if (i == 3)
            {
                iTutoProgress.isDimmed = false;
                iTutoProgress.isButton = false;
                iTutoProgress.nextStepFunc = SlotEffectFunc;
            }
            if (i == 5)
            {
                iTutoProgress.isDimmed = true;
                iTutoProgress.isButton = true;
                iTutoProgress.isGuideActive = false;
                iTutoProgress.nextStepFunc = ShowFreeNpcCard;
            }
            if (i == 6)
            {
                iTutoProgress.isGuideActive = false;
            }
            if (i == 7)
            {
                iTutoProgress.nextStepFunc = HideFreeNpcCard;
            }
            if (i == 22)
            {
                if (g_listTutorialRewardNpcSeq != null)
                {
                    int iNpcID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_3);
                    int icLv = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Second_SlotOpen_Free_NpcID_3);

                    targetCard = null;
                    for (int j = 0; j < g_listTutorialRewardNpcSeq.Count; ++j)
                    {
                        NPCCard npcCard = charInven.FindCardObject(g_listTutorialRewardNpcSeq[j]);
                        ServiceManager.kInst.MarbleLog_NpcTake(npcCard.charKey, (int)CardTakeType.NPC_SLOT_UNLOCK);

                        if (npcCard.charKey.TableID == iNpcID &&
                            npcCard.charKey.iLevel == icLv)
                        {
                            targetCard = npcCard;
                            break;
                        }
                    }
                    if (targetCard != null)
                        iTutoProgress.button_Background = targetCard.gameObject;
                }
            }
            if (i == 28)
            {
                iTutoProgress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
                iTutoProgress.isButton = true;
                iTutoProgress.isDimmed = true;
            }
            if (i == 32)
            {
                iTutoProgress.isButton = false;
                iTutoProgress.isDimmed = false;
            }
            TutorialEndNextGotoDungeonFlag = false;
            tutorialList.Add(iTutoProgress);
        }
        if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2))
        {
            tutorial_guide.SetTutorialProgress(tutorialList, 2, TutorialType.SecondNpcSlotOpen, SlotOpenSave);
            SceneShop.bIsInventoryTutorial = true;
            isSetTutorial = true;
        }
        else if (g_listTutorialRewardNpcSeq != null)
        {
            if (targetCard != null)
            {
                charInven.ScrollMove(targetCard.transform);
                tutorial_guide.SetTutorialProgress(tutorialList, 19, TutorialType.SecondNpcSlotOpen, SlotOpenSave);
                SceneShop.bIsInventoryTutorial = false;
                isSetTutorial = true;
            }
            else
            {
                //몬가 구조 잘못됨
                DestroyImmediate(tutorial_guide.gameObject);
                tutorial_guide = null;
                SceneShop.bIsInventoryTutorial = false;
                TutorialEndNextGotoDungeonFlag = false;
                CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.SecondNpcSlotOpen);
                charList.UpdateList();
            }
        }
        else
        {
            if (!LocalDataUtil.TutorialStart(TutorialType.NpcUpgrade))
                CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.NpcUpgrade);

            int sIndex = 26;
            if (m_kPartyInfoPanel.gameObject.activeInHierarchy == false)
                sIndex = 29;

            tutorial_guide.SetTutorialProgress(tutorialList, sIndex, TutorialType.SecondNpcSlotOpen, SlotOpenSave);
            SceneShop.bIsInventoryTutorial = false;
            isSetTutorial = true;
        }
    }
    /// <summary>
    /// Third slot-open tutorial. It always starts at step 2 and marks the inventory tutorial as
    /// active.
    /// </summary>
    void SetSlotTutorial3()
    {
        if (isSetTutorial == true)
            return;

        tutorialCheckOK = true;

        tutorialList.Clear();
        for (int i = 0; i < tutorialSlotPointButton3.Count; ++i)
        {
            TutorialProgress iTutoProgress = new TutorialProgress();
            iTutoProgress.TutorialIndex = i;
            iTutoProgress.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_PARTYSTATE_SLOT3_0;
            iTutoProgress.button_Background = tutorialSlotPointButton3[i];
            iTutoProgress.isDimmed = true;
            if (i == 3)
            {
                iTutoProgress.isDimmed = false;
                iTutoProgress.isButton = false;
                iTutoProgress.nextStepFunc = SlotEffectFunc;
            }
            if (i == 4)
            {
                iTutoProgress.ExitTutorialType = 54;
            }
            if (i == 7)
            {
                iTutoProgress.isButton = false;
                iTutoProgress.isDimmed = false;
            }
            TutorialEndNextGotoDungeonFlag = false;
            tutorialList.Add(iTutoProgress);
        }

        tutorial_guide.SetTutorialProgress(tutorialList, 2, TutorialType.ThirdNpcSlotOpen, SlotOpenSave);
        SceneShop.bIsInventoryTutorial = true;
        isSetTutorial = true;
    }

    /// <summary>
    /// Called by name through Invoke, so it must keep this name. It parents the guide under
    /// AnchorBottomRight, moves that whole anchor onto the tutorial layer and dispatches on
    /// tutorialType; any other type builds the party tutorial.
    /// </summary>
    void SetTutorialGuide()
    {
        tutorialList = new List<TutorialProgress>();
        GameObject guide = (GameObject)Instantiate(m_guide);
        guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
        GlobalUtils.SetLayer(guide.transform.parent.gameObject, LayerMask.NameToLayer("UI_Tutorial"));
        guide.transform.localScale = Vector3.one;
        tutorial_guide = guide.GetComponent<GameResultGuide>();

        if (tutorialType == TutorialType.FirstNpcSlotOpen)
        { SetSlotTutorial1(); }
        else if (tutorialType == TutorialType.ForceMain_05)
        { SetEnchantTutorial(); }
        else if (tutorialType == TutorialType.SecondNpcSlotOpen)
        { SetSlotTutorial2(); }
        else if (tutorialType == TutorialType.ForceMain_02)
        { SetSkillUpTutorial(); }
        else if (tutorialType == TutorialType.ThirdNpcSlotOpen)
        { SetSlotTutorial3(); }
        else
        { SetTutorial(); }
    }

    /// <summary>
    /// Locks inventory scrolling and both sort popups until isTutorial turns false. tutorialNext
    /// sets it false once the guide is gone.
    /// </summary>
    IEnumerator StopScrollViewInTutorial()
    {
        charInven.GetComponent<UIScrollView>().enabled = false;

        m_popupSortList1.enabled = false;
        m_popupSortList2.enabled = false;

        while (isTutorial)
        {
            yield return null;
        }
        charInven.GetComponent<UIScrollView>().enabled = true;

        m_popupSortList1.enabled = true;
        m_popupSortList2.enabled = true;
    }

    /// <summary>
    /// Collects the lock covers for the slots the given tutorial opens. If its inventory part is
    /// already done, it returns true with an empty list. It returns false if any cover is missing
    /// or the type has no slot set.
    /// </summary>
    bool CheckLockedSlot(TutorialType _type)
    {
        Transform Grid_Locked = charList.transform.Find("Grid_Locked");
        UnlockCardObject.Clear();
        NpcEquipSlot[] destIndex = null;
        if (_type == TutorialType.FirstNpcSlotOpen)
        {
            if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1))
                destIndex = ScrollViewChar.FIRST_LOCK_ID;
            else
                return true;
        }
        if (_type == TutorialType.SecondNpcSlotOpen)
        {
            if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2))
                destIndex = ScrollViewChar.SECOND_LOCK_ID;
            else
                return true;
        }
        if (_type == TutorialType.ThirdNpcSlotOpen)
        {
            if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_3))
                destIndex = ScrollViewChar.THIRD_LOCK_ID;
            else
                return true;
        }
        if (destIndex == null)
            return false;

        for (int i = 0; i < destIndex.Length; ++i)
        {
            if (Grid_Locked.FindChild(destIndex[i].ToString()) != null)
                UnlockCardObject.Add(Grid_Locked.FindChild(destIndex[i].ToString()));
            else
                return false;
        }
        tutorialType = _type;
        return true;
    }

    /// <summary>
    /// Returns false and marks the party tutorial as done when the party is already full. Otherwise
    /// it picks the first inventory NPC, other than the main NPC, whose unique ID is not yet in the
    /// party as the tutorial's equip target.
    /// </summary>
    private bool CheckEnableEquipCard()
    {
        NPCCard[] partyCard = charList.transform.GetComponentsInChildren<NPCCard>();
        if (partyCard.Length >= GameUtil.GetEnableNpcEquipMaxCount())
        {
            CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.PartyStatus);
            RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.PartyStatus);
            return false;
        }

        Dictionary<int, int> TableIdCount = new Dictionary<int, int>();

        foreach (var c in partyCard)
        {
            int uniqueId = NPCUtil.GetUniqueFromNPCTableID(c.tableID);
            if (TableIdCount.ContainsKey(uniqueId))
            {
                TableIdCount[uniqueId] += 1;
            }
            else
            {
                TableIdCount.Add(uniqueId, 1);
            }
        }

        NPCCard[] inven = charInven.transform.GetComponentsInChildren<NPCCard>();
        foreach (var c in inven)
        {
            if (!TableIdCount.ContainsKey(NPCUtil.GetUniqueFromNPCTableID(c.tableID)))
            {
                if (c.charKey.genericID == RecvGlobalValue.g_iMainNpc)
                {
                    continue;
                }
                tuto_equip_target = c;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the party card of the tutorial's equip target, or null before it is equipped. If
    /// several cards match, the last one wins.
    /// </summary>
    NPCCard GetTutorialMainNpcTarget()
    {
        NPCCard result = null;
        if (tuto_equip_target != null)
        {
            foreach (KeyValuePair<NpcEquipSlot, NPCCard> kvp in charList.m_dicNpcPartyCard)
            {
                if (kvp.Value.charKey.genericID == tuto_equip_target.charKey.genericID)
                    result = kvp.Value;
            }
        }
        return result;
    }

    void SlotEffectFunc()
    {
        StartCoroutine(ShowSlotEffect());
    }
    /// <summary>
    /// With three covers: spawns take 3 × 0.2 = 0.6 s, the gap is 0.7 - 0.6 = 0.1 s, removals take
    /// 0.6 s, and the final wait is 2.0 - 0.6 - 0.1 - 0.6 = 0.7 s. The guide then advances after
    /// 2.0 s in total.
    /// </summary>
    IEnumerator ShowSlotEffect()
    {
        float totalEffectSecond = UnlockEffectPlayTime;     // 이펙트 전체시간 2초에서 떨구는만큼 뺀다
        Transform LastEffect = null;
        Transform EffectParent = charList.transform.Find("UnlockEffect");
        float effectCreateDelay = 0;
        for (int i = 0; i < UnlockCardObject.Count; ++i)
        {
            LastEffect = ObjectManager.instance.CreateParticle(UnlockEffectPrefab, UnlockCardObject[i].position, Quaternion.identity, EffectParent, true, EffectParent.gameObject.layer);
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_SLOT_OPEN_IN_TUTORIAL, true);
            yield return new WaitForSeconds(nextUnlockEffectDelay);
            effectCreateDelay += nextUnlockEffectDelay;
            totalEffectSecond -= nextUnlockEffectDelay;
        }
        yield return new WaitForSeconds(LockObjectDestroyDelay - effectCreateDelay);
        totalEffectSecond -= LockObjectDestroyDelay - effectCreateDelay;
        for (int i = 0; i < UnlockCardObject.Count; ++i)
        {
            DestroyImmediate(UnlockCardObject[i].gameObject);
            yield return new WaitForSeconds(nextUnlockEffectDelay);
            totalEffectSecond -= nextUnlockEffectDelay;
        }
        yield return new WaitForSeconds(totalEffectSecond);

        tutorial_guide.NextTutorial();
    }
    /// <summary>
    /// Sends the end flag for the running slot tutorial and tells the party list to refresh its
    /// slot selection objects.
    /// </summary>
    void SlotOpenSave()
    {
        CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)tutorialType);
        charList.m_bNeedSlotSelectObjectRefresh = true;
    }

    /// <summary>
    /// Returns the party card of the first supply NPC in the active group, or null.
    /// </summary>
    NPCCard GetEquipCard()
    {
        CharKey equipCharkey = null;

        foreach (var c in GameFramework.Instance.supplyCharList)
        {
            if (GameUtil.IsPartyEquipGroup(c.genericID))
            {
                equipCharkey = c;
                break;
            }
        }

        if (equipCharkey == null)
        {
            return null;
        }

        NPCCard[] npcCardArray = charList.transform.GetComponentsInChildren<NPCCard>();
        foreach (var a in npcCardArray)
        {
            if (a.charKey.genericID == equipCharkey.genericID)
            {
                return a;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the inventory card of the first supply NPC that is neither equipped in the active
    /// group nor the main NPC, or null.
    /// </summary>
    NPCCard GetNonEquipCard()
    {
        CharKey charKey = null;

        foreach (var c in GameFramework.Instance.supplyCharList)
        {
            if (GameUtil.IsPartyEquipGroup(c.genericID) || c.genericID == RecvGlobalValue.g_iMainNpc)
            {
                continue;
            }
            charKey = c;
            break;
        }

        if (charKey == null)
        {
            return null;
        }

        NPCCard[] inven = charInven.transform.GetComponentsInChildren<NPCCard>();
        foreach (var c in inven)
        {
            if (c.charKey.genericID == charKey.genericID)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first non-main card, searching the party list before the inventory.
    /// </summary>
    NPCCard GetNonMainCard()
    {
        NPCCard[] cards = charList.transform.GetComponentsInChildren<NPCCard>();
        foreach (var a in cards)
        {
            if (a.charKey.genericID == RecvGlobalValue.g_iMainNpc)
            {
                continue;
            }
            return a;
        }

        NPCCard[] cards2 = charInven.transform.GetComponentsInChildren<NPCCard>();
        foreach (var a in cards2)
        {
            if (a.charKey.genericID == RecvGlobalValue.g_iMainNpc)
            {
                continue;
            }
            return a;
        }

        return null;
    }

    /// <summary>
    /// Returns the main NPC's card, searching the party list before the inventory, or null.
    /// </summary>
    NPCCard GetMainCard()
    {
        NPCCard[] cards = charList.transform.GetComponentsInChildren<NPCCard>();
        foreach (var a in cards)
        {
            if (a.charKey.genericID == RecvGlobalValue.g_iMainNpc)
            {
                return a;
            }
        }

        NPCCard[] cards2 = charInven.transform.GetComponentsInChildren<NPCCard>();
        foreach (var a in cards2)
        {
            if (a.charKey.genericID == RecvGlobalValue.g_iMainNpc)
            {
                return a;
            }
        }

        return null;
    }

    /// <summary>
    /// Advances the guide, or, when there is none, ends the tutorial state so
    /// StopScrollViewInTutorial unlocks scrolling.
    /// </summary>
    public void tutorialNext()
    {
        if (tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
        }
        else
        { isTutorial = false; }
    }

    #endregion Tutorial
}
