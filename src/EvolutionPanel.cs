/*
 * Builds the NPC evolution screen: one target card, a group of material cards and a scrollable
 * list of the other owned NPCs; it then sends the evolution request and plays the result. Each
 * owned NPC gets one card object in cardInfoDictionary, and its Position value decides which of
 * the three grids holds it. OnClickNPCCard moves cards between positions and then calls
 * EvolutionNpcMaterialListSet, which enables or disables every card for the new state and re-sorts
 * the list through UpdateRemainsList. The evolve button runs OnClickEvolutionBtn's checks, a
 * confirmation box and the OnClickEvolution coroutine that posts the packet;
 * Recv_Packet_NpcStrengthen then reloads NPC data and chains into StartEvolutionEffect, which ends
 * by calling ShowPanel with the new NPC key to rebuild the screen. Tutorial steps advance through
 * NPCAdmin.instance.tutorial_guide inside the same calls, and RecvGlobalValue.g_bPacketLoad stops
 * a second request from being sent while one is in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boomlagoon.JSON;

/// <summary>
/// Unity component for the evolution panel. Awake caches the UI children, and ShowPanel must run
/// before cards exist, because only ResetItemList fills cardInfoDictionary.
/// </summary>
public class EvolutionPanel : MonoBehaviour
{


    /// <summary>
    /// Created lazily by StartEvolutionEffect from EvolutionEventPanelPrefab the first time an
    /// evolution succeeds, then reused on later evolutions.
    /// </summary>
    [NonSerialized] public EvolutionEventPanel evolutionEventPanel = null;
    public Transform EvolutionEventPanelPrefab;

    /// <summary>
    /// Keyed by CharKey.genericID, so each owned NPC has exactly one card; ResetItemList skips a
    /// second entry with the same genericID.
    /// </summary>
    private Dictionary<long, CardInfo> cardInfoDictionary;

    const int MaterialBGCount = 5;
    private UILabel m_labelPrice;

    /// <summary>
    /// Which grid a card sits in. At most one card is Target at a time, because a Remains card only
    /// becomes Target when HasTargetCard is false.
    /// </summary>
    private enum Position
    {
        Target = 0x00000000,
        Material,
        Remains
    }

    /// <summary>
    /// Pairs a card object with its current Position; the Position field, not the card's transform
    /// parent, is what every search in this class tests.
    /// </summary>
    class CardInfo
    {
        public NPCCard card;
        public Position position;
    }

    /// <summary>
    /// Scale for cards in the remaining list; a Target card is set to Vector3.one and a material
    /// card to MaterialCardScale.
    /// </summary>
    private Vector3 NonTargetCardScale = new Vector3(0.75f, 0.75f, 1f);
    private Vector3 MaterialCardScale = new Vector3(0.8f, 0.8f, 1f);

    private long[] MaterialPostion = new long[MAX_MATERIAL_COUNT];

    /// <summary>
    /// Number of material slot backgrounds looked up in Awake; showGradeCountUI never shows more
    /// slots than this.
    /// </summary>
    static int MAX_MATERIAL_COUNT = 5;//5마리
    /// <summary>
    /// Base depth for the UIPanel added to material cards; MaterialItemPanelDepth subtracts the
    /// material count from it.
    /// </summary>
    static int MAX_PANEL_DEPTH = 30;


    // 진화로 지정 가능한 카드 수(여러장 지정해도 어차피 6마리 지정 = 진화 1번.이기 때문에..)
    static int MAX_EVOLUTION_ITEM_COUNT = 1;


    Transform targetGroup;
    Transform materialGroup;
    Transform remainsGroup;
    Transform abilityDescriptionGroup;
    UISlider Slider_NextExp;
    UILabel Label_NextExpPer;

    UILabel[] abilityCaptionLabels;
    UILabel[] abilityLabels;

    private GameObject EvolutionButton;

    /// <summary>
    /// Set while EvolutionNpcMaterialListSet updates every card, so OnClickNPCCard ignores clicks
    /// during that pass.
    /// </summary>
    private bool isCardSetting = false;
    private CharKey EvolutionTargetKey;

    /// <summary>
    /// Only cleared, in ResetMaterialCardInfoList; nothing shown here reads it.
    /// </summary>
    private EvolutionTableInfo MaterialListTable;
    /// <summary>
    /// The card clicked to become the target. OnClickClear clicks it again, which takes the reset
    /// branch of OnClickNPCCard.
    /// </summary>
    private NPCCard MainTargetCard;

    // 이벤트 중 입력 차단 영역
    private GameObject m_objNoInputAreaOnEvent;

    // 정렬
    private CharSortOption charSortOption;
    /// <summary>
    /// Static, so the chosen sort order persists across panel instances and openings.
    /// SetSortPopUpList uses the value as an index into the popup items, so the enum order must
    /// match the order the items are added in.
    /// </summary>
    public static PopupListValue1 g_kSortValue1;
    public static PopupListValue2 g_kSortValue2;
    private UIPopupList m_popupSortList1;
    private UIPopupList m_popupSortList2;

    // 재료 슬롯
    private UISprite[] MaterialBG;
    private UISprite[] MaterialBG_Plus;
    private UILabel[] MaterialLabel_Grade;
    private UILabel[] MaterialLabel_Level;
    private Transform[] MaterItemTransForm;

    // 튜토리얼
    private bool isSetTutorial = false;
    private List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton;
    private List<CharKey> m_listRewardNpc;

    // NPC 정보
    private Transform Group_Info;
    private UILabel label_Lv;
    private UILabel label_MaxLv;
    private UILabel label_Enchant;
    private UILabel label_NpcName;
    private UISprite sprite_Class;
    private UISprite sprite_ClassBG;
    private UILabel label_Class;
    private UILabel label_NonTargetText;

    enum AbilityIndex
    {
        MaxHP,
        MaxMP,
        AttackSpeed,
        AttackPhysical,
        DefensePhysical,
        AttackMagical,
        DefenseMagical,
        Property,
        Count
    };

    /// <summary>
    /// Grade of the target at the moment the request is sent; it is only written in
    /// OnClickEvolution.
    /// </summary>
    private int m_iTargetGrade = -1;

    /// <summary>
    /// Caches every child the panel uses. SetLabelString runs last because it writes into
    /// abilityCaptionLabels and label_NonTargetText, which must already be found.
    /// </summary>
    void Awake()
    {
        //두 그룹으로 나누어 카드를 처리한다.
        targetGroup = transform.FindChild("Group_Target").FindChild("Group_TargetMain");
        materialGroup = transform.FindChild("Group_MaterialList").FindChild("Grid");
        remainsGroup = transform.FindChild("Group_PartyList").FindChild("Panel_PartyList").FindChild("Grid");
        abilityDescriptionGroup = transform.FindChild("Group_Description").FindChild("Grid_Ability");

        abilityCaptionLabels = new UILabel[(int)AbilityIndex.Count];
        abilityLabels = new UILabel[(int)AbilityIndex.Count];

        // Each ability has a caption and a value label named by a two-digit, one-based index;
        // MaxHP (0) maps to "Label_01_0" and "Label_01_1", Property (7) to "Label_08_0" and
        // "Label_08_1".
        for (AbilityIndex Index = AbilityIndex.MaxHP; Index < AbilityIndex.Count; Index++)
        {
            abilityCaptionLabels[(int)Index] = abilityDescriptionGroup.Find("Label_" + ((int)Index + 1).ToString("00") + "_0").GetComponent<UILabel>();
            abilityLabels[(int)Index] = abilityDescriptionGroup.Find("Label_" + ((int)Index + 1).ToString("00") + "_1").GetComponent<UILabel>();
        }

        // 경험치바 set
        Slider_NextExp = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_Description/ProgressNextExp");
        Label_NextExpPer = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/ProgressNextExp_Label");
        Transform Transform_Info = transform.FindChild("Group_Description");

        // NPC Group info
        Group_Info = GameUtil.FindChildRecursiveType<Transform>(Transform_Info, "Group_Info");
        label_Lv = GameUtil.FindChildRecursiveType<UILabel>(Transform_Info, "Group_Info/Label_Lv");
        label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(Transform_Info, "Group_Info/Label_MaxLv");
        label_Enchant = GameUtil.FindChildRecursiveType<UILabel>(Transform_Info, "Group_Info/Label_Enchant");
        label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(Transform_Info, "Group_Info/Label_NpcName");

        label_Class = GameUtil.FindChildRecursiveType<UILabel>(Transform_Info, "Group_Info/Label_Class");
        sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(Transform_Info, "Group_Info/Sprite_ClassIcon");
        sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(Transform_Info, "Group_Info/Sprite_BackGround");

        label_NonTargetText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_NonTarget");
        label_NonTargetText.gameObject.SetActive(false);

        EvolutionButton = transform.FindChild("Group_Menu").FindChild("Button_Evolution").gameObject;
        m_labelPrice = EvolutionButton.transform.FindChild("Label_price").GetComponent<UILabel>();

        cardInfoDictionary = new Dictionary<long, CardInfo>();

        MaterialBG = new UISprite[MAX_MATERIAL_COUNT];
        MaterialBG_Plus = new UISprite[MAX_MATERIAL_COUNT];
        MaterialLabel_Grade = new UILabel[MAX_MATERIAL_COUNT];
        MaterialLabel_Level = new UILabel[MAX_MATERIAL_COUNT];
        // The five material slots are looked up by suffix 0 to 4 and start hidden;
        // showGradeCountUI later shows as many of them as the target's grade.
        for (int i = 0; i < MaterialBG.Length; i++)
        {
            MaterialBG[i] = transform.FindChild("Group_MaterialList").FindChild("Grid_Empty").FindChild("Sprite_CardBackground_" + i).GetComponent<UISprite>();
            if (MaterialBG[i] != null)
                MaterialBG[i].gameObject.SetActive(false);
            MaterialBG_Plus[i] = GameUtil.FindChildRecursiveType<UISprite>(MaterialBG[i].transform, "Sprite_Plus_" + i);
            MaterialLabel_Grade[i] = GameUtil.FindChildRecursiveType<UILabel>(MaterialBG[i].transform, "Label_Grade_" + i);
            MaterialLabel_Level[i] = GameUtil.FindChildRecursiveType<UILabel>(MaterialBG[i].transform, "Label_Level_" + i);
        }

        m_labelPrice.text = "0";

        // Full-screen blocker that is shown while the evolution effect plays and hidden again by
        // ResultOff.
        m_objNoInputAreaOnEvent = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_EventOn").gameObject;
        m_objNoInputAreaOnEvent.SetActive(false);

        m_popupSortList1 = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_PartyList/Group_Sort/Popup_Sort1");
        m_popupSortList2 = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_PartyList/Group_Sort/Popup_Sort2");


        SetSortPopUpList();
		SetLabelString(); 
    }

    /// <summary>
    /// Fills the two sort popups only when they are empty, so running it again adds no duplicates,
    /// then selects the items that match the static sort values and builds charSortOption from
    /// them.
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
            // Indexes items by enum value; with the first list holding two entries, g_kSortValue1
            // must be 0 or 1 here.
            m_popupSortList1.value = m_popupSortList1.items[(int)g_kSortValue1];
            m_popupSortList2.value = m_popupSortList2.items[(int)g_kSortValue2];

            charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        }
    }

    /// <summary>
    /// Maps the selected popup text back to its index to get the new sort value. If that value is
    /// unchanged it returns without re-sorting; otherwise it rebuilds charSortOption and re-lays
    /// out the remaining list.
    /// </summary>
    public void SortPopUpList1Change()
    {
        for (int i = 0; i < m_popupSortList1.items.Count; ++i)
        {
            if (m_popupSortList1.value == m_popupSortList1.items[i])
            {
                if (g_kSortValue1 == (PopupListValue1)i)
                {
                    return;
                }
                g_kSortValue1 = (PopupListValue1)i;
                break;
            }
        }
        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        UpdateRemainsList();
    }
    /// <summary>
    /// Same as SortPopUpList1Change, applied to the second popup and g_kSortValue2.
    /// </summary>
    public void SortPopUpList2Change()
    {
        for (int i = 0; i < m_popupSortList2.items.Count; ++i)
        {
            if (m_popupSortList2.value == m_popupSortList2.items[i])
            {
                if (g_kSortValue2 == (PopupListValue2)i)
                {
                    return;
                }
                g_kSortValue2 = (PopupListValue2)i;
                break;
            }
        }
        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        UpdateRemainsList();
    }

    /// <summary>
    /// During the tutorial the popups are closed right away so the user cannot change the sort.
    /// Otherwise the drop-down list that NGUI creates under the popup's parent is searched for its
    /// largest sprite, which is given a BoxCollider sized to that sprite.
    /// </summary>
    public void SortPopUpOnButtonCheck()
    {
        if (NPCAdmin.instance.isTutorial == true)
        {
            m_popupSortList1.Close();
            m_popupSortList2.Close();

            return;
        }

        // 팝업 List 를 가져옵니다.
        Transform popTrans = GameUtil.FindChildRecursiveType<Transform>(m_popupSortList1.transform.parent, "Drop-down List");
        if (popTrans != null)
        {
            // 팝업 List 자식에 있는 스프라이트 중에서, 가장 큰 녀석을 검사합니다.
            UISprite[] sprs = popTrans.GetComponentsInChildren<UISprite>();
            UISprite bigSprite = null;
            // A sprite replaces the current pick only when it is larger in both width and height;
            // a sprite that is wider but shorter does not replace it.
            for (int i = 0; i < sprs.Length; ++i)
            {
                if (bigSprite == null)
                {
                    bigSprite = sprs[i];
                    continue;
                }
                UISprite spr = sprs[i];
                if (bigSprite.width < spr.width && bigSprite.height < spr.height)
                {
                    bigSprite = sprs[i];
                }
            }

            // 가장 큰 스프라이트가 발견되었다면, 컬리젼 영역을 설정합니다.
            if (bigSprite != null)
            {
                bigSprite.gameObject.AddComponent<BoxCollider>();
                bigSprite.ResizeCollider();
            }
        }
    }

    /// <summary>
    /// Opens the panel and rebuilds it from the current owned NPCs. Cost and cards are reset first,
    /// and then targetKey is matched by genericID. That NPC is selected as the target only when it
    /// is at its grade's level cap and its NPC table entry points to a next-evolution entry that
    /// exists.
    /// </summary>
    public void ShowPanel(CharKey targetKey)
    {
        gameObject.SetActive(true);
        // Clicking the 3D model is routed to OnClickNpcCardFrom3DObject, which acts like clicking
        // the current target card.
        NPCAdmin.instance.modelObjectClickFunc = OnClickNpcCardFrom3DObject;

        // 진화 비용 초기화..
        evolutionCost = 0;
        m_labelPrice.text = "0";

        // Both reset calls move cards back under remainsGroup before ResetItemList clears the
        // dictionary and creates new card objects.
        ResetCardInfoList();
        ResetMaterialCardInfoList();
        ResetItemList();

        showGradeCountUI(true, 0);

        if (targetKey != null)
        {
            foreach (var item in cardInfoDictionary)
            {
                if (item.Value.card.charKey.genericID == targetKey.genericID)
                {
                    // Uses the dictionary card's key, not the passed-in key, so the reserved key
                    // refers to the object in the freshly built list.
                    NPCAdmin.reservedTargetKey = item.Value.card.charKey;

                    NPCData referenceNpcData;
                    // 현재 NPC 가가진 ID 를 찾아봅니다.
                    if( GameFramework.Instance._NPCTable.GetDataFromTableID(targetKey.TableID, out referenceNpcData) )
                    {
                        // NPC 데이에 그레이드별 레벨 제한 데이타가 있나 체크합니다.
                        bool isMaxGrade = GameUtil.IsGradeMaxLevel(targetKey);

                        // 현재 진화 테이블에 진화 아이디가 있나 체크합니다.
                        bool isEvolution = false;
                        NPCData afterNpcData;
                        if (GameFramework.Instance._NPCTable.GetDataFromTableID(referenceNpcData.iEvolutionNextTableID, out afterNpcData))
                        {
                            isEvolution = true;
                        }

                        // 현재 NPC가 레벨 맥 불가능한 진화할 NPC이면, 진화 후보 NPC로 설정해줍니다..
                        if ( isMaxGrade == true && isEvolution == true )
                        {
                            OnClickNPCCard(item.Value.card);
                        }
                    }

                    // Stops after the first genericID match whether or not the card was selected
                    // as target.
                    break;
                }
            }
        }

        EvolutionNpcMaterialListSet();
        UpdateAbilityDescription();


        // The tutorial check only runs when the panel was opened from a tab click.
        if (NPCAdmin.instance.onTabClick == true)
        {
            CheckTutorial();
        }
    }

    /// <summary>
    /// Starts the evolution tutorial when PartyStatusPanel has left at least two reward NPC
    /// sequences. The sequences become CharKeys sorted by level, highest first, and the static list
    /// is set to null so this runs once; any sequence not found among the owned NPCs is skipped.
    /// </summary>
    private void CheckTutorial()
    {
        if(PartyStatusPanel.g_listTutorialRewardNpcSeq != null && PartyStatusPanel.g_listTutorialRewardNpcSeq.Count >= 2)
        {
            // npc 보상 시퀀스를 실 charkey List 로 변경 해줍니다.
            m_listRewardNpc = new List<CharKey>();
            for( int i = 0; i < PartyStatusPanel.g_listTutorialRewardNpcSeq.Count; ++i)
            {
                CharKey kCharkey = GameFramework.Instance.FindSupplyCharList(PartyStatusPanel.g_listTutorialRewardNpcSeq[i]);
                if(kCharkey != null)
                {
                    m_listRewardNpc.Add(kCharkey);
                }
            }
            m_listRewardNpc.Sort(SortCharkeyByLevel);

            PartyStatusPanel.g_listTutorialRewardNpcSeq = null;


            // isTutorial is the negation of TutorialStart's result, and the guide setup below only
            // runs when isTutorial becomes true.
            NPCAdmin.instance.isTutorial = !LocalDataUtil.TutorialStart(TutorialType.Evolution);
            if (NPCAdmin.instance.isTutorial == true)
            {
                if (NPCAdmin.instance.tutorial_guide == null)
                {
                    tutorialList = new List<TutorialProgress>();

                    GameObject guideObject = (GameObject)Instantiate(NPCAdmin.instance.guide_prefab);
                    guideObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
                    GlobalUtils.SetLayer(guideObject.transform.parent.gameObject, LayerMask.NameToLayer("UI_Tutorial"));
                    guideObject.transform.localScale = Vector3.one;
                    NPCAdmin.instance.tutorial_guide = guideObject.GetComponent<GameResultGuide>();
                }
                // The remaining list's scroll view is disabled so the tutorial's highlighted card
                // cannot be scrolled away.
                remainsGroup.parent.GetComponent<UIScrollView>().enabled = false;

                SetTutorial();
            }
        }
    }

    // 정렬 대상의 레벨을 비교해서, 레벨이 높은 대상으로..
    private int SortCharkeyByLevel(CharKey a, CharKey b)
    {
        return (b.iLevel - a.iLevel);
    }

    /// <summary>
    /// Builds one TutorialProgress per entry in tutorialPointButton, all starting from define index
    /// 690, and starts the guide at step 0. The isSetTutorial flag keeps a second call from adding
    /// the steps again.
    /// </summary>
    private void SetTutorial()
    {
        if (isSetTutorial)
            return;

        isSetTutorial = true;

        for (int i = 0; i < tutorialPointButton.Count; ++i)
        {
            TutorialProgress pro = new TutorialProgress();
            pro.TutorialIndex = i;
            pro.startDefineIndex = 690;
            pro.button_Background = tutorialPointButton[i];

            // Step 3 points at the material card found in the remaining list instead of a fixed
            // button; if none is found its background is null.
            if (i == 3)
            {
                pro.button_Background = GetTutorialMaterialObject(m_listRewardNpc);
            }
            // Step 10 is neither a button nor dimmed; step 15 points at the panel title's back
            // button.
            if (i == 10)
            {
                pro.isButton = false;
                pro.isDimmed = false;
            }
            if (i == 15)
            {
                pro.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
                pro.isButton = true;
                pro.isDimmed = true;
            }

            tutorialList.Add(pro);
        }
        // Tells the party status screen that this tutorial should be followed by going to the
        // dungeon when it ends.
        PartyStatusPanel.TutorialEndNextGotoDungeonFlag = true;
        NPCAdmin.instance.tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.Evolution);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////
    //튜토리얼용
    ///////////////////////////////////////////////////////////////////////////////////////////////////////
    GameObject GetTutorialMaterialObject(List<CharKey> listCharkey)
    {
        if (listCharkey != null)
        {
            long iTutorialCharkey = 0;
            int iGenericID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_1);
            int iLevel = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_First_SlotOpen_Free_NpcID_1);

            for (int i = 0; i < listCharkey.Count; ++i)
            {
                if (listCharkey[i].TableID == iGenericID && listCharkey[i].iLevel == iLevel)
                {
                    iTutorialCharkey = listCharkey[i].genericID;
                    break;
                }
            }

            // Every Remains card visited before the match is set active, so cards scanned along
            // the way are shown as a side effect.
            foreach (var item in cardInfoDictionary)
            {
                if (item.Value.position != Position.Remains)
                    continue;

                item.Value.card.gameObject.SetActive(true);

                if (item.Value.card.charKey.genericID == iTutorialCharkey)
                {
                    return item.Value.card.gameObject;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Clears the dictionary and creates one card per owned NPC under the remaining grid, each with
    /// the remains layer and scale, clipping support and OnClickNPCCard as its click handler, all
    /// starting in Remains. It then filters the cards for the current state and clears the 3D model
    /// and its sprites.
    /// </summary>
    private void ResetItemList()
    {
        cardInfoDictionary.Clear();

        NPCAdmin.instance.ResetCamera();

        foreach (CharKey charKey in GameFramework.Instance.supplyCharList)
        {
            // Skips an NPC whose genericID is already in the dictionary, since Add would throw on
            // a duplicate key.
            if (cardInfoDictionary.ContainsKey(charKey.genericID))
                continue;

            GameObject cardObject = Instantiate(NPCAdmin.instance.m_objNpcCardPrefab) as GameObject;
            //SetLayer와 관련된 처리.
            GlobalUtils.SetLayer(cardObject, remainsGroup.gameObject.layer);

            cardObject.transform.parent = remainsGroup;
            cardObject.transform.localScale = NonTargetCardScale;

            ClippingScrollItem scrollItem = cardObject.GetComponent<ClippingScrollItem>();
            if (scrollItem == null)
                cardObject.AddComponent<ClippingScrollItem>();

            NPCCard card = cardObject.GetComponent<NPCCard>();
            if (card == null)
                card = cardObject.AddComponent<NPCCard>();

            card.charKey = charKey;
            // The handler is added to a freshly created card object, so each card has one
            // subscription.
            card.clickHandler += OnClickNPCCard;
            card.EnableCard(true);
            card.EnableTooltip(false);

            //리셋하는 시점에서는  무조건 데이터 초기화.

            CardInfo info = new CardInfo();
            info.card = card;
            info.position = Position.Remains;
            cardInfoDictionary.Add(charKey.genericID, info);
        }

        // Repositions the grid after all children are attached so the new cards are laid out in
        // one pass.
        remainsGroup.GetComponent<UIGrid>().Reposition();

        // 상단에 있는 카드로 필터링.
        EvolutionNpcMaterialListSet();


        // 리셋시 오브젝트 엔피씨 초기화...
        NPCAdmin.instance.Reset3DRender(string.Empty, 0);

        NPCAdmin.instance.Set3DSprites(null);
    }



    /// <summary>
    /// Hides every material slot, and unless init is set, shows the first count slots. The count is
    /// capped at MAX_MATERIAL_COUNT, so a grade-7 target shows 5 slots; with grade 3, slots 0 to 2
    /// each show "3" followed by the grade caption.
    /// </summary>
    private void showGradeCountUI(bool init = false, int count = 0)
    {
        for (int i = 0; i < MaterialBG.Length; i++)
        {
            MaterialBG[i].gameObject.SetActive(false);
            MaterialBG_Plus[i].gameObject.SetActive(false);
            MaterialLabel_Grade[i].gameObject.SetActive(false);
            MaterialLabel_Level[i].gameObject.SetActive(false);
        }

        if (init)
            return;

        //최대치 5개 적용.
        if (count >= MAX_MATERIAL_COUNT)
            count = MAX_MATERIAL_COUNT;

        for (int i = 0; i < count; i++)
        {
            MaterialBG[i].gameObject.SetActive(true);
            MaterialBG_Plus[i].gameObject.SetActive(true);
            MaterialLabel_Grade[i].gameObject.SetActive(true);
            MaterialLabel_Level[i].gameObject.SetActive(true);

            // Each visible slot shows the same number, the total count, not its own position.
            MaterialLabel_Grade[i].text = count.ToString() + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_GRADE);
            MaterialLabel_Level[i].text = StringManager.GetUIString(eUIString.UISTRING_ONE_LEVELUP);
        }
    }
    /// <summary>
    /// True only when the NPC table has an entry for the key's TableID and that entry's extra type
    /// is EvolutionNpc; a missing entry gives false.
    /// </summary>
    bool ItemEvolutionSearch(CharKey key)
    {
        NPCData data;
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(key.TableID, out data) && data.eNpcExtraType == NPCExtraType.EvolutionNpc)
            return true;
        return false;
    }

    /// <summary>
    /// Called when the 3D model is clicked; with a target present, this is the same as clicking the
    /// target card, which resets the panel.
    /// </summary>
    private void OnClickNpcCardFrom3DObject()
    {
        CardInfo targetInfo = GetTargetCardInfo();
        if (targetInfo != null)
        {
            OnClickNPCCard(targetInfo.card);
        }
    }

    /// <summary>
    /// Moves a card one step according to its Position. A Remains card becomes the target if there
    /// is none, or else a material. A material goes back to Remains. Clicking the target resets the
    /// whole panel. After a move, it relays out both grids, advances the tutorial, and recomputes
    /// stats and card enablement.
    /// </summary>
    private void OnClickNPCCard(NPCCard npcCard)
    {
        if (isCardSetting == true)
            return;

        // 카드 사이에 정보를 가지고 이동하기 때문에.. 여기서 오브젝트를 가져옴..
        CardInfo cardInfo = FindCardInfo(npcCard);

        if (cardInfo.position == Position.Remains)
        {
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_IN);
            // A card can only become the target if its NPC table entry and unique data both exist;
            // otherwise the click is ignored without moving the card.
            if (!HasTargetCard())
            {
                NPCData data;
                if (!GameFramework.Instance._NPCTable.GetDataFromTableID(cardInfo.card.charKey.TableID, out data))
                    return;

                NpcUniqueData unique = NPCUtil.GetNpcUniqueData(data.iUnique);

                if (unique == null)
                    return;

                cardInfo.position = Position.Target;
                cardInfo.card.transform.parent = targetGroup;
                cardInfo.card.transform.localPosition = Vector3.zero;
                cardInfo.card.transform.localScale = Vector3.one;

                // ScrollView 제어 제거..
                cardInfo.card.GetComponent<UIDragScrollView>().scrollView = null;

                EvolutionTargetKey = cardInfo.card.charKey;
                NPCAdmin.reservedTargetKey = cardInfo.card.charKey;
                MainTargetCard = npcCard;
                EvolutionUsedGoldSet();
                // The number of material slots shown equals the target's grade, which is also the
                // number of materials EvolutionNpcMaterialListSet allows.
                showGradeCountUI(false, cardInfo.card.charKey.grade);


                // 리소스에서 3d npc 필요시
                NPCAdmin.instance.Reset3DRender(data.GetPrefabs(0), data.iTableID);

                // 3d 오브젝트 카드에도 설정..
                NPCAdmin.instance.Set3DSprites(NPCAdmin.reservedTargetKey);
            }
            else
            {
                cardInfo.position = Position.Material;
                cardInfo.card.transform.parent = materialGroup;
                cardInfo.card.transform.localScale = MaterialCardScale;
                // Called after the position is set to Material, so the depth calculation already
                // counts this card.
                MaterialItemPanelDepth(true, cardInfo);
            }
        }
        else if (cardInfo.position == Position.Material)
        {
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT);
            cardInfo.position = Position.Remains;
            cardInfo.card.transform.parent = remainsGroup;
            cardInfo.card.transform.localPosition = Vector3.zero;
            cardInfo.card.transform.localScale = NonTargetCardScale;

            // ScrollView 제어 활성화..
            cardInfo.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
            // Removes the UIPanel that MaterialItemPanelDepth added when the card became a
            // material.
            MaterialItemPanelDepth(false, cardInfo);
        }

        else
        {
            //본체(타겟 NPC)를 해제하면, 모두 리셋된다.
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT);
            // Clicking the target runs a full reset: cost back to zero, every card back to Remains
            // and the item list rebuilt. It returns early, so the shared refresh steps below do
            // not run.
            showGradeCountUI(true, 0);
            cardInfo.position = Position.Remains;
            cardInfo.card.transform.parent = remainsGroup;
            cardInfo.card.transform.localScale = NonTargetCardScale;

            // ScrollView 제어 활성화..
            cardInfo.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();

            MainTargetCard = null;

            //진화비용도 0으로 리셋
            evolutionCost = 0;
            m_labelPrice.text = "0";

            UpdateAbilityDescription();
            ResetCardInfoList();
            ResetMaterialCardInfoList();

            ResetItemList();

            return;
        }

        // Toggling the object off and on runs the card's OnDisable and OnEnable handlers, so it
        // refreshes after its new parent and scale.
        cardInfo.card.gameObject.SetActive(false);
        cardInfo.card.gameObject.SetActive(true);
        //재료가 될때마다 동작합니다.
        materialGroup.GetComponent<UIGrid>().Reposition();
        remainsGroup.GetComponent<UIGrid>().Reposition();

        // Every target or material move advances the tutorial by one step when a guide exists.
        if (NPCAdmin.instance.tutorial_guide != null)
            NPCAdmin.instance.tutorial_guide.NextTutorial();

        //카드 상태 설명 업데이트
        UpdateAbilityDescription();
        RemainItemClippingSet();
        EvolutionNpcMaterialListSet();

        NPCAdmin.instance.SetCategory();

    }

    /// <summary>
    /// When adding, every material card gets a UIPanel whose depth is MAX_PANEL_DEPTH minus the
    /// material count, so with three materials all of them get depth 27; the depth is recomputed
    /// for all on each add. When removing, only the given card's UIPanel is destroyed.
    /// </summary>
    void MaterialItemPanelDepth(bool isAdd, CardInfo cardInfo)
    {
        if (isAdd)
        {
            List<CardInfo> removeList = new List<CardInfo>();
            foreach (var item in cardInfoDictionary)
            {
                if (item.Value.position == Position.Material)
                {
                    UIPanel panel = item.Value.card.transform.gameObject.GetComponent<UIPanel>();
                    if (panel == null)
                        panel = item.Value.card.transform.gameObject.AddComponent<UIPanel>();

                    panel.depth = MAX_PANEL_DEPTH - GetMaterialCardCount();
                }
            }
        }
        else
        {
            UIPanel panel = cardInfo.card.transform.gameObject.GetComponent<UIPanel>();
            if (panel != null)
                Destroy(panel);
        }
    }


    /// <summary>
    /// Linear search comparing charKey references, not genericID values; it returns null when the
    /// card is not in the dictionary.
    /// </summary>
    CardInfo FindCardInfo(NPCCard card)
    {
        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            if (pair.Value.card.charKey == card.charKey)
                return pair.Value;
        }
        return null;
    }

    bool HasTargetCard()
    {
        return GetTargetCardInfo() != null ? true : false;
    }


    /// <summary>
    /// Returns the first card in Target position, or null; at most one should exist because a
    /// second target is only set after a reset.
    /// </summary>
    CardInfo GetTargetCardInfo()
    {
        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            if (pair.Value.position == Position.Target)
                return pair.Value;
        }
        return null;
    }
    /// <summary>
    /// Enables or disables every card for the current selection. With no target, a Remains card is
    /// enabled only if its NPC has a next-evolution ID above zero and is at its grade's level cap.
    /// With a target, a Remains card is enabled as a material only if it has the target's grade,
    /// the material slots are not full, and it is not the main NPC, used in every party group or
    /// locked. Target and material cards stay enabled so they can be clicked back.
    /// </summary>
    void EvolutionNpcMaterialListSet()
    {
        isCardSetting = true;

        //top의 타겟카드가 있느냐, 없느냐에 따라 다르다.
        CardInfo targetInfo = GetTargetCardInfo();
        bool hasTarget = targetInfo != null;
        NpcUniqueData targetNpcUniqueData = null;

        if (hasTarget)
        {
            // The target's unique data is looked up here but not read again in this method.
            targetNpcUniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(targetInfo.card.charKey.TableID));
        }

        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            //대상 npc(bestNPC) 를 참고해서 몹 카드를 만든다.
            CardInfo card_info = pair.Value;
            CharKey card_charKey = card_info.card.charKey;
            if (card_info.position == Position.Remains)
            {
                // 메인 타겟 NPC가 선택이 안되있는 상태이면..
                // 타겟 NPC가 될 수 있는 카드 체크
                if (!hasTarget)
                {
                    // 이 NPC가 타겟이 될 수 없는 NPC인지 체크
                    bool isEvolutionNpc = false;
                    NPCData data;
                    if (!GameFramework.Instance._NPCTable.GetDataFromTableID(card_charKey.TableID, out data))
                        continue;
                    //  dataID가 0이면 Enable 불가능한 NPC라는 뜻임.
                    isEvolutionNpc = data.iEvolutionNextTableID > 0 ? true : false;

                    // 타겟이 될 수 있는 NPC 이더라도, npcGrade별 max 레벨 세팅으로 진화해야할 NPC가 아니면 선택할 수 없다.. 
                    bool isGradeLevelMax = GameUtil.IsGradeMaxLevel(card_charKey);
                    bool isTargetEnable = isGradeLevelMax && isEvolutionNpc;

                    pair.Value.card.EnableCard(isTargetEnable);
                    pair.Value.card.EnableOtherUse(true);
                }
                else
                {
                    // 타겟 NPC가 선택된 자격조건이있음
                    // 즉, 현재 카드는 재료로 사용할 수 있는 카드 인지를 체크.
                    long cardNpcSequence = pair.Value.card.charKey.genericID;

                    bool isUse = false; // 재료카드 수가 이미 다 찼는지 체크.
                    bool isMainNpc = false; // 메인 NPC 인지 체크
                    bool isSameGrade = false; // 타겟 NPC와 같은 그레이드인지 체크
                    bool bIsPartyEquipForAllGroup = false; // 모든 진용 선택 캐릭터인지..
                    bool bNpcLocked = false;

                     // 카드 npc 와 Target NPC가 같은 그레이드 인지 체크.
                    if (pair.Value.card.charKey.grade == targetInfo.card.charKey.grade)
                    {
                        isSameGrade = true;
                    }

                     //메인 NPC 의 시퀀스 체크.
                    if (RecvGlobalValue.g_iMainNpc == cardNpcSequence)
                    {
                        isMainNpc = true;
                    }

                    // The material limit equals the target's grade: with a grade-3 target and
                    // three materials already chosen, isUse is true and every remaining card is
                    // disabled.
                    if (GetMaterialCardCount() >= targetInfo.card.charKey.grade)
                    {
                        isUse = true;
                    }

                    bIsPartyEquipForAllGroup = GameUtil.IsPartyEquipForAllGroup(cardNpcSequence);
                    bNpcLocked = GameUtil.isNpcLock(card_charKey.genericID);

                    // 재료 카드 선택 가능 여부 체크
                    // 관련 조건 체크..
                    bool isRegistEnableCard = isSameGrade && !isUse && !isMainNpc && !bIsPartyEquipForAllGroup
                        && !bNpcLocked;

                    pair.Value.card.EnableCard(isRegistEnableCard);
                    pair.Value.card.EnableOtherUse(true, true);
                }
            }
            else
            {
                pair.Value.card.EnableCard(true);
            }
        }
        // The flag is cleared before UpdateRemainsList, so clicks are allowed again while the list
        // is re-sorted.
        isCardSetting = false;
        UpdateRemainsList();
    }
    /// <summary>
    /// With true, shows the stat labels, exp bar and NPC info and hides the "no target" notice;
    /// with false, it does the opposite.
    /// </summary>
    void ShowNotTargetDescription(bool isShow)
    {
        for (int i = 0; i < abilityCaptionLabels.Length; i++)
        {
            abilityCaptionLabels[i].gameObject.SetActive(isShow);
            abilityLabels[i].gameObject.SetActive(isShow);
        }
        Slider_NextExp.gameObject.SetActive(isShow);
        Label_NextExpPer.gameObject.SetActive(isShow);
        Group_Info.gameObject.SetActive(isShow);
        label_NonTargetText.gameObject.SetActive(!isShow);
    }

    /// <summary>
    /// Shows the target's stats, or the no-target notice when there is none. The stats come from
    /// NPCUtil.GetNpcDataOnAbilityAdd with the key's level, enchant and level-expand count, and it
    /// returns early, leaving labels unchanged, if that data or the unique data is missing.
    /// </summary>
    void UpdateAbilityDescription()
    {
        CardInfo target = GetTargetCardInfo();

        if (target == null)
        {
            ShowNotTargetDescription(false);
            return;
        }

        ShowNotTargetDescription(true);
        CharKey key = target.card.charKey;

        // 타겟으로 설정한 NPC 의 StatusTable 에서 정보를 가져옴. Grade에 따른 능력치 추가 연산 처리.만 별도로 해주기.
        NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(key.TableID, key.iLevel, key.enchant, key.iLevelExpandCount);
        if (npcData == null)
            return;

        NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (npcUniqueData == null)
            return;

        // NPC 정보(Grade 관련된 Info는 현재 NPC 정보에서 가져옴)..
        label_Lv.text = "Lv " + key.iLevel.ToString("N0");
        label_MaxLv.text = "(MAX " + key.maxLevel.ToString("N0") + ")";
        label_Enchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + "+" + key.enchant.ToString("N0");
        label_NpcName.text = NameStringTable.GetNameString(npcData.iNameCode);
        GameUtil.SetLabelText(label_Class, GameUtil.GetNpcClassString(npcUniqueData.eTroopClassType));
        sprite_ClassBG.gameObject.SetActive(true);
        sprite_Class.gameObject.SetActive(true);
        sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(npcUniqueData.eTroopClassType);

        // Float stats are cast to int before formatting, which drops the fraction, so 1234.9 shows
        // as "1,234".
        abilityLabels[(int)AbilityIndex.MaxHP].text = ((int)npcData.fMaxHP).ToString("N0");
        abilityLabels[(int)AbilityIndex.MaxMP].text = ((int)npcData.fMaxMP).ToString("N0");
        abilityLabels[(int)AbilityIndex.AttackSpeed].text = npcUniqueData.strAttackSpeed;
        abilityLabels[(int)AbilityIndex.AttackPhysical].text = ((int)npcData.fAttackPointPhysical).ToString("N0");
        abilityLabels[(int)AbilityIndex.DefensePhysical].text = ((int)npcData.fDefencePointPhysical).ToString("N0");
        abilityLabels[(int)AbilityIndex.AttackMagical].text = ((int)npcData.fAttackPointMagical).ToString("N0");
        abilityLabels[(int)AbilityIndex.DefenseMagical].text = ((int)npcData.fDefencePointMagical).ToString("N0");
        abilityLabels[(int)AbilityIndex.Property].color = Color.white;
        abilityLabels[(int)AbilityIndex.Property].text = TypeUtil.PropertyToColorString(key.attribute);

        //타겟 NPC가 있는 상황에서 경험치 바 세팅.. 
        if (HasTargetCard() == true)
        {
            // The exp bar reads NPCAdmin.reservedTargetKey, which OnClickNPCCard sets together
            // with the target. At or above the max level the bar is full and shows the max-level
            // text.
            if( NPCAdmin.reservedTargetKey.iLevel >= NPCAdmin.reservedTargetKey.maxLevel)
            {
                Slider_NextExp.value = 1.0f;
                Label_NextExpPer.text = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
            }
            else
            {
                float ExpTempRatio = (GameUtil.CalculateNPCExpRatio(NPCAdmin.reservedTargetKey.iLevel, NPCAdmin.reservedTargetKey.maxLevel, NPCAdmin.reservedTargetKey.grade, NPCAdmin.reservedTargetKey.EXP));
                Slider_NextExp.value = ExpTempRatio;
                // Convert.ToInt32 rounds to the nearest integer rather than truncating: a ratio of
                // 0.456 becomes 45.6 and shows "46%".
                Label_NextExpPer.text = Convert.ToInt32(ExpTempRatio * 100).ToString() + "%";
            }
        }
    }

    /// <summary>
    /// Sends ActiveByClipping to every child of the remaining grid; DontRequireReceiver means
    /// children without that method are skipped without an error.
    /// </summary>
    void RemainItemClippingSet()
    {
        for (int i = 0; i < remainsGroup.childCount; ++i)
        {
            remainsGroup.GetChild(i).SendMessage("ActiveByClipping", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Cost shown on the button and checked against gold. It is reset to zero by ShowPanel and by
    /// the target reset, and set by EvolutionUsedGoldSet.
    /// </summary>
    private int evolutionCost; // 진화 비용 저장 멤버 변수


    /// <summary>
    /// Looks up the cost for the target's grade from the global table. The key is 284 plus grade
    /// minus one, so a grade-3 target reads entry 286. If that lookup fails, the previous cost
    /// stays. The price turns red when the user's gold is below the cost.
    /// </summary>
    void EvolutionUsedGoldSet()
    {
        if (HasTargetCard())
        {
            // NPC 그레이드에 맞는 진화별 골드 테이블 인덱스를 구함.
            int index = 284;
            int evolutionGrade = GetTargetCardInfo().card.charKey.grade;
            index = index + (evolutionGrade - 1);

            GlobalData globalData;
            if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)index, out globalData))
            {
                evolutionCost = (int)globalData.Value;
            }
        }

        string priceText = string.Empty;
        if (RecvGlobalValue.g_kRecvUserData.iGold < evolutionCost)
        {
            // NGUI color markup: with 1,000 gold and a cost of 1,500 the label shows "1,500" in
            // red, and "[-]" ends the color.
            priceText = "[FF0000]" + evolutionCost.ToString("N0") + "[-]";
        }
        else
        {
            priceText = evolutionCost.ToString("N0");
        }

        GameUtil.SetLabelText(m_labelPrice, priceText);
    }

    /// <summary>
    /// Same test as ItemEvolutionSearch: true only for an NPC table entry whose extra type is
    /// EvolutionNpc.
    /// </summary>
    bool EvolutionNpcChack(CharKey key)
    {
        // 진화 전용 NPC 인지 체크
        bool isEvolutionNpc = false;
        NPCData data;
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(key.TableID, out data)
            && data.eNpcExtraType == NPCExtraType.EvolutionNpc)
            isEvolutionNpc = true;
        return isEvolutionNpc;
    }

    // 하단에 표시할 NPC 카드 정렬.
    void UpdateRemainsList()
    {
        //세개의 리스트로 나누어 버린다.
        //장착 NPC, 잠긴 NPC, 미장착 NPC
        //장착 리스트가 먼저다.


        //현재 리스트 클리어.

        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            CardInfo card_info = pair.Value;

            if (card_info.position != Position.Remains)
                continue;

            pair.Value.card.gameObject.SetActive(true);
            // Detaching all Remains cards first means the reattach loops below decide their order
            // from scratch.
            card_info.card.transform.parent = null;
        }



        List<CardInfo> EquipList = new List<CardInfo>();
        List<CardInfo> LockPartyList = new List<CardInfo>();
        List<CardInfo> NoEquipList = new List<CardInfo>();

        List<CharKey> sortedCharkey = GameFramework.Instance.GetSortedSupplyCharList(charSortOption);

        // true 면 타겟 카드 있음.
        bool isHasCard = HasTargetCard();


        // 편성 유무에 따른 배치.
        foreach (CharKey kCharkey in sortedCharkey)
        {
            // For each key in sort order, the matching Remains card is found by genericID and
            // placed in one list; the inner break stops the search once that key's card is found.
            foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
            {
                CardInfo card_info = pair.Value;

                // 현재 고정 배치 인 Top 의 타겟 카드는 여기서 처리..
                if (pair.Value.position != Position.Remains)
                    continue;

                // sorted list와 원본리스트를 비교해서..
                if (card_info.card.charKey.genericID != kCharkey.genericID)
                    continue;


                // 일반 카드 NPC
                if (pair.Value.card.m_active == true)
                    EquipList.Add(pair.Value);
                else
                {
                    // 비활성화 카드..
                    // lockPartyList 에 들어감.
                    if( GameUtil.IsPartyEquipForAllGroup(pair.Value.card.charKey.genericID) == true )
                        LockPartyList.Add(pair.Value);
                    else
                        NoEquipList.Add(pair.Value);
                }
                break;
            }
        }

        // 1. Main NPC 가 최우선이다.
        EquipList.Sort(SortByMainNpc);        // 장착 목록, Sort 에서.. -1,0,1 처리는 메인 NPC가 제일 높아야하고, 그외.. 는 모두 0 으로..
        LockPartyList.Sort(SortByMainNpc);
        NoEquipList.Sort(SortByMainNpc);

        // 튜토리얼에서는 보상 npc 를 최우선으로 표시해 줍니다.
        if (PartyStatusPanel.g_listTutorialRewardNpcSeq != null)
        {
            EquipList.Sort(SortByRewardNpc);
        }

        // 장착 NPC
        for (int i = 0; i < EquipList.Count; i++)
        {
            EquipList[i].card.transform.parent = remainsGroup;
        }
        // 장착 불가능 npc
        for (int i = 0; i < NoEquipList.Count; i++)
        {
            NoEquipList[i].card.transform.parent = remainsGroup;
        }
        // 잠긴 npc
        for (int i = 0; i < LockPartyList.Count; i++)
        {
            LockPartyList[i].card.transform.parent = remainsGroup;
        }


        remainsGroup.GetComponent<UIGrid>().Reposition();

        //아이템들의 positionIndex를 갱신해줌.
        RemainItemClippingSet();
    }

    /// <summary>
    /// Walks the reward sequence list in order, and the first entry that matches either card
    /// decides the result. With a list of A then B, comparing B with A returns 1 at the first
    /// entry, so A sorts before B; a card not in the list ranks after any reward card.
    /// </summary>
    private int SortByRewardNpc(CardInfo a, CardInfo b)
    {
        for( int i = 0; i < PartyStatusPanel.g_listTutorialRewardNpcSeq.Count; ++i)
        {
            if( a.card.charKey.genericID == PartyStatusPanel.g_listTutorialRewardNpcSeq[i] )
            {
                return -1;
            }

            if( b.card.charKey.genericID == PartyStatusPanel.g_listTutorialRewardNpcSeq[i])
            {
                return 1;
            }
        }
        return 0;
    }


    // 메인 NPC 가 최우선이 되도록..
    private int SortByMainNpc(CardInfo a, CardInfo b)
    {
        long a_Seq = a.card.charKey.genericID;
        long b_Seq = b.card.charKey.genericID;

        if (RecvGlobalValue.g_iMainNpc == a_Seq)
            return -1;
        else if (RecvGlobalValue.g_iMainNpc == b_Seq)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Clear button: clicking the stored target card again goes through the reset branch of
    /// OnClickNPCCard; with no target it only plays the sound.
    /// </summary>
    void OnClickClear()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        //카드 정보 리셋..
        if (MainTargetCard != null)
            OnClickNPCCard(MainTargetCard);
    }

    /// <summary>
    /// Builds a new list of the cards currently in Material position, in dictionary order; an empty
    /// list means no materials.
    /// </summary>
    private List<CardInfo> GetMaterialCardInfoList()
    {
        List<CardInfo> materialCardInfoList = new List<CardInfo>();
        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            if (pair.Value.position == Position.Material)
                materialCardInfoList.Add(pair.Value);
        }
        return materialCardInfoList;
    }

    /// <summary>
    /// Puts every card back in Remains under the remaining grid with the remains scale and drag
    /// behavior, then calls GlobalUtils.DeleteAllChild on that grid. ShowPanel follows this with
    /// ResetItemList, which clears the dictionary and creates new cards.
    /// </summary>
    void ResetCardInfoList()
    {
        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            pair.Value.position = Position.Remains;
            pair.Value.card.transform.parent = remainsGroup;
            pair.Value.card.transform.localPosition = Vector3.zero;
            pair.Value.card.transform.localScale = NonTargetCardScale;

            // ScrollView 제어 활성화..
            pair.Value.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
        }

        GlobalUtils.DeleteAllChild(remainsGroup);
    }

    /// <summary>
    /// Moves only material cards back to Remains, restoring scale, position and drag behavior; the
    /// target card is not touched.
    /// </summary>
    void ResetMaterialCardInfoList()
    {
        MaterialListTable = null;

        foreach (KeyValuePair<long, CardInfo> pair in cardInfoDictionary)
        {
            if (pair.Value.position == Position.Material)
            {
                pair.Value.position = Position.Remains;
                pair.Value.card.transform.parent = remainsGroup;
                pair.Value.card.transform.localPosition = Vector3.zero;
                pair.Value.card.transform.localScale = NonTargetCardScale;

                // ScrollView 제어 활성화..
                pair.Value.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
            }
        }
    }
    /// <summary>
    /// Recounts by scanning the whole dictionary on each call.
    /// </summary>
    int GetMaterialCardCount()
    {
        return GetMaterialCardInfoList().Count;
    }


    /// <summary>
    /// Runs the checks before asking for confirmation: a target must exist, its grade must not
    /// exceed the open grade, gold must cover the cost, and its table entry must exist. Unless the
    /// target's type is EvolutionNpc, it must also be at its level cap and grade cap but below the
    /// global cap, and have at least as many materials as its grade. Confirming calls
    /// StartEvolution.
    /// </summary>
    void OnClickEvolutionBtn()
    {
        //아래의 케이스?
        //----------------------------------
        //메인 NPC 가 비었을 때
        //바꾸려는 NPC가 진화단계 진화가 가능하지 않는 상태일때
        //재료가 없을때
        //재료가 메인NPC보다 크거나 같지 않을때
        //-----------------------------------
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        CardInfo mainCard = GetTargetCardInfo();

        if (mainCard == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_TARGET_EMPTY, eMessageBox.MSG_TYPE_OK, null);
            return;
        }

        
        CharKey mainCardCharKey = mainCard.card.charKey;

        // 서비스 오픈된 최대 그레이드 체크.
        int checkGrade = 6;
        GlobalData globalData;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_ServiceOpenNpcGrade, out globalData) == true)
        {
            checkGrade = globalData.ValueInt;
        }

        // 6단계 이상은 아직 진화가 불가능 합니다.
        if (mainCardCharKey.grade > checkGrade)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UPGRADE_ERROR_86, eMessageBox.MSG_TYPE_OK, null);
            return;
        }


        // The gold check is skipped while the tutorial guide exists; otherwise a yes on the box
        // goes to OnClickGoldBuyConfirmYes.
        if (evolutionCost > RecvGlobalValue.g_kRecvUserData.iGold && NPCAdmin.instance.tutorial_guide == null)
        {
            DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
            return;
        }

        // mainCard의 정보를 가져옴 

        NPCData tempData;
        if (!GameFramework.Instance._NPCTable.GetDataFromTableID(mainCard.card.tableID, out tempData))
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, null);
            return;
        }

        // 진화 대상 NPC 가 아니면..
        if (tempData.eNpcExtraType != NPCExtraType.EvolutionNpc)
        {

            // 진화 가능한 npc 인지 체크합니다 진화가 가능하지 않은경우 진행하지 않음.
            bool gradeLevelMax = GameUtil.IsMaxLevel(mainCard.card.charKey)
                                 && GameUtil.IsGradeMaxLevel(mainCard.card.charKey)
                                 && !GameUtil.IsGlobalMaxLevel(mainCard.card.charKey);

            if (gradeLevelMax == false)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_EVOLUTION_IMPOSSIBLE, null);
                return;
            }

            // For a grade-3 target, fewer than three materials gives the not-enough-materials
            // message.
            List<CardInfo> materialInfoList = GetMaterialCardInfoList();
            if (materialInfoList.Count < mainCard.card.charKey.grade)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_MATERIAL, eMessageBox.MSG_TYPE_OK, null);
                return;
            }

            //재료가 없으면 안됨
            if (materialInfoList.Count <= 0)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_MATERIAL_EMPTY, eMessageBox.MSG_TYPE_OK, null);
                return;
            }
        }

        string msgPopup = StringManager.GetGameMessage(eGameMessage.MESSAGE_EVOLUTION_CHECK_START);
        string msgPopup2 = string.Format(msgPopup, evolutionCost.ToString("N0"));
        msgPopup2 = GameUtil.GetLineFeed(msgPopup2);
        DynamicUIManager.ShowMessageBox(msgPopup2, eMessageBox.MSG_TYPE_YES_NO, StartEvolution);

        // In the tutorial, step 9 is pointed at the OK button of the message box just shown, found
        // by its cloned object name and child path, then the guide advances.
        if (NPCAdmin.instance.tutorial_guide != null)
        {
            Transform p = GameObject.Find("GlobalMessageBox(Clone)").transform;
            GameObject gg = p.Find("Button/OkButton").gameObject;
            NPCAdmin.instance.tutorial_guide.tutorialList[9].button_Background = gg;
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }
    }

    /// <summary>
    /// Starts the coroutine by name; this is the callback for the confirmation box's yes button.
    /// </summary>
    void StartEvolution()
    {
        StartCoroutine("OnClickEvolution");
    }





    /// <summary>
    /// Sends the evolution packet with the target's genericID as "destnpc" and the materials'
    /// genericIDs as "srcnpcs". It exits without sending if another packet is already loading.
    /// Otherwise it sets the loading flag, shows the loading icon and disables the evolve button;
    /// Recv_Packet_NpcStrengthen receives the reply and is the one that undoes these.
    /// </summary>
    IEnumerator OnClickEvolution()
    {
        if (NPCAdmin.instance.tutorial_guide != null)
        {
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }

        //rowPacket이 로딩중이면.....
        if (RecvGlobalValue.g_bPacketLoad)
            yield break;

        //target NPC(타켓 NPC) key 리스트
        CardInfo targetCardInfo = GetTargetCardInfo();
        CharKey targetCharKey = targetCardInfo.card.charKey;

        //재료 리스트
        List<CardInfo> materialCardInfoList = GetMaterialCardInfoList();

        m_iTargetGrade = targetCharKey.grade;

        //로딩중~~ 패널을 표시함
        DataLoadingIcon.ShowLoadingIcon(true);

        GameUtil.NGUI_Button_Enable(EvolutionButton, false);

        //패킷모듈 진화 패킷을 보냄.
        RecvGlobalValue.g_bPacketLoad = true;

        string sendProcotol = "Packet_NpcGradeUpgrade";
        JSONObject bodyJson = new JSONObject();
        bodyJson.Add("USERKEY", RecvGlobalValue.g_iUserID);
        bodyJson.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        bodyJson.Add("SESSION", RecvGlobalValue.g_iSessionID);
        bodyJson.Add("destnpc", targetCharKey.genericID);           // Main NPC 시퀀스 ( 타겟 NPC 시퀀스 ).
        
        JSONArray srcNpcListJson = new JSONArray();
        for (int i = 0; i < materialCardInfoList.Count; ++i)
        {
            srcNpcListJson.Add(materialCardInfoList[i].card.charKey.genericID);
        }
        bodyJson.Add("srcnpcs", srcNpcListJson);                    // Source NPC List 시퀀스 ( 재료 NPC 시퀀스 ).
        string body = bodyJson.ToString();
        // The reply is handled by Recv_Packet_NpcStrengthen; this coroutine ends right after
        // sending.
        WebPacketModule.kInst.SendPacket(sendProcotol, body, Recv_Packet_NpcStrengthen);
    }



    /// <summary>
    /// Refreshes the top menu and reopens this panel on NPCAdmin.reservedTargetKey, which
    /// StartEvolutionEffect has just set to the evolved NPC, so the new NPC becomes the target if
    /// it qualifies.
    /// </summary>
    void EvolutionCompleteNextFunc()
    {
        TopMenuPanel.UpdateUI();
        ShowPanel(NPCAdmin.reservedTargetKey);
        NPCAdmin.m_bNeedModelRefresh = true;
    }


    /// <summary>
    /// Sequence of the evolved NPC from the reply's "seq"; StartEvolutionEffect uses it to find the
    /// new key and then sets it back to zero.
    /// </summary>
    private long m_lResultNpcGenericID = 0;
    int usedgold_Log = 0;



    /// <summary>
    /// Handles the evolution reply. A null parse, a negative result or result 86 shows a message,
    /// and apart from -100 re-enables the button and clears the loading flag. Otherwise it applies
    /// the new gold, records the resulting NPC sequence, shows the input blocker and reloads NPC
    /// data with CharInfoCallBack to start the effect.
    /// </summary>
    void Recv_Packet_NpcStrengthen(string packet)
    {
        Debug.Log(packet);

        //1. 로딩중 아이콘을 숨김
        //2. NPC 강화가 실패했음을 UI 메세지로 표시하고 리스킨을 풀어줌.
        //3. 여기서 이용하는 리스킨은 리로드로 등장.. nGUI 팝업도 등장하게됨으로 팝업 리스킨은 푸러주면 안됨.
        DataLoadingIcon.ShowLoadingIcon(false);


        JSONObject response = JSONObject.Parse(packet);
        if (response == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, null);
            GameUtil.NGUI_Button_Enable(EvolutionButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
            return;
        }

        int resultCode = (int)response.GetNumber("result");
        if (resultCode < 0)
        {
            if (resultCode == -1)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_ENABLE_EVOLUTION_ERROR_1, eMessageBox.MSG_TYPE_OK, null);
                GameUtil.NGUI_Button_Enable(EvolutionButton, true);
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
            else if (resultCode == -100)
            {
                // -100 hands off to the framework's exception handling without re-enabling the
                // button or clearing the flag here.
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                return;
            }
            else if (resultCode == -3)
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_ENABLE_EVOLUTION_ERROR_2, eMessageBox.MSG_TYPE_OK, null);
                GameUtil.NGUI_Button_Enable(EvolutionButton, true);
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, null);
                GameUtil.NGUI_Button_Enable(EvolutionButton, true);
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
        }
        else if (resultCode == 86)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UPGRADE_ERROR_86, eMessageBox.MSG_TYPE_OK, null);
            GameUtil.NGUI_Button_Enable(EvolutionButton, true);
            RecvGlobalValue.g_bPacketLoad = false;
            return;
        }


        // Gold spent is the difference before and after: 10,000 before and 7,000 in the reply
        // gives 3,000. It stays 0 when the reply has no "gold".
        usedgold_Log = 0;
        if (response.ContainsKey("gold"))
        {
            int after_gold = (int)response.GetNumber("gold");
            usedgold_Log = RecvGlobalValue.g_kRecvUserData.iGold - after_gold;
            RecvGlobalValue.g_kRecvUserData.iGold = after_gold;
        }

        // 데이터 리프레쉬
        ActionManager.kInst.Play(eGameEventAction.Action_NpcEvolutionCount, 0, 0, 0, 0);
        TopMenuPanel.UpdateUI();

        m_lResultNpcGenericID = (long)response.GetNumber("seq");

        m_objNoInputAreaOnEvent.SetActive(true);

        // The effect is only started once NPC data has been reloaded, so FindSupplyCharList can
        // find the evolved NPC by its new sequence.
        NPCAdmin.instance.NpcReLoad(CharInfoCallBack);

        // 튜토리얼
        if (NPCAdmin.instance.tutorial_guide != null)
        {
            // In the tutorial, the end flag for tutorial 4 is sent; otherwise the growth-ready
            // popup is shown.
            CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(4, null);
        }
        else
        {
            DynamicUIManager.ShowSmartPopup_NpcGrowntReady();
        }
    }

    void CharInfoCallBack()
    {
        StartCoroutine(StartEvolutionEffect());
    }

    /// <summary>
    /// Plays the effect and shows the result after NPC data is reloaded. Material keys and a clone
    /// of the target key are taken before the effect, while the old cards are still in the
    /// dictionary. Then it shows the result panel, re-enables the button, clears the loading flag,
    /// logs the evolution and rebuilds the panel around the new NPC.
    /// </summary>
    IEnumerator StartEvolutionEffect()
    {
        // 이펙트를 시작하기 전에, npc 리스트를 미리 받아둬야한다.
        // 애니메이션도 하기전에 지정되어 있어야 하기 때문에..
        // 결과패킷 받은후에 업데이트가 되므로, 결과 처리 이펙트 초기화 이전에 키 리스트를 받아 놈.

        // 재료 npc 리스트 체크.
        List<CharKey> listMaterialCharKey = new List<CharKey>();
        List<CardInfo> listMaterialCard = GetMaterialCardInfoList();
        for (int i = 0; i < listMaterialCard.Count; ++i)
        {
            listMaterialCharKey.Add(listMaterialCard[i].card.charKey);
        }
        if (evolutionEventPanel == null && EvolutionEventPanelPrefab != null)
        {
            Transform transObject = Instantiate(EvolutionEventPanelPrefab) as Transform;
            transObject.localScale = Vector3.one;
            transObject.parent = transform;
            // The event panel is created once, parented to this panel and placed at local x 45000.
            transObject.localPosition = new Vector3(45000f, 0f, 0f);
            evolutionEventPanel = transObject.GetComponent<EvolutionEventPanel>();
        }

        // Cloned so the effect keeps the pre-evolution values even if the original key object
        // changes.
        CharKey kOriginCharkey = GetTargetCardInfo().card.charKey.Clone();
        CharKey kGetCharKey = GameFramework.Instance.FindSupplyCharList(m_lResultNpcGenericID);

        if (evolutionEventPanel != null)
        {
            yield return StartCoroutine(evolutionEventPanel.Show(kOriginCharkey, kGetCharKey, listMaterialCharKey));
        }
        else
        {
            // Without an event panel, ResultOff runs right away so the tutorial still advances and
            // the input blocker is removed.
            ResultOff();
        }


        m_lResultNpcGenericID = 0;

        // 진화 알림창 생성
        GameObject upgradeResultPanel = (GameObject)Instantiate(NPCAdmin.instance.EvolutionResultPanel_Prefab);

        UpgradeResultPanel.resultCategory = NPCAdminCategory.Evolution;
        // 진화 알림창 초기화 코드, 세 번째 인자 : NPC 레벨업 상승량
        upgradeResultPanel.GetComponent<UpgradeResultPanel>().ShowResult(kGetCharKey, null, 0, false, null);

        GameUtil.NGUI_Button_Enable(EvolutionButton, true);
        RecvGlobalValue.g_bPacketLoad = false;
        if (NPCAdmin.instance.tutorial_guide)
        {
            // Waits a second so the result panel exists before tutorial step 13 is pointed at its
            // close button.
            yield return new WaitForSeconds(1.0f);
            NPCAdmin.instance.tutorial_guide.tutorialList[13].button_Background = upgradeResultPanel.GetComponent<UpgradeResultPanel>().CloseButton;
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }

        // 재료 정보를 다시 받아옴.
        List<CardInfo> materialCardInfoList = GetMaterialCardInfoList();
        List<CharKey> materialCharkey = new List<CharKey>();
        for (int i = 0; i < materialCardInfoList.Count; i++)
        {
            materialCharkey.Add(materialCardInfoList[i].card.charKey);
        }

        // The log receives the reserved key before it is replaced, so it records the target's key
        // from before evolution together with the new key and the gold spent.
        ServiceManager.kInst.MarbleLog_NpcEvolutio(NPCAdmin.reservedTargetKey, materialCharkey,kGetCharKey, usedgold_Log);
        NPCAdmin.reservedTargetKey = kGetCharKey;
        EvolutionCompleteNextFunc();
    }

    /// <summary>
    /// Advances the tutorial, hides the event panel if there is one, and removes the input blocker
    /// shown when the reply arrived.
    /// </summary>
    void ResultOff()
    {
        if (NPCAdmin.instance.tutorial_guide != null)
        {
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }

        if (evolutionEventPanel != null)
        {
            evolutionEventPanel.HideEventPanel();
        }

        m_objNoInputAreaOnEvent.SetActive(false);
    }

    /// <summary>
    /// Only restores the UI after a failed request: hides the loading icon, re-enables the button
    /// and clears the loading flag.
    /// </summary>
    void Recv_Packet_NpcStrengthen_Fail(string packet)
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        GameUtil.NGUI_Button_Enable(EvolutionButton, true);
        RecvGlobalValue.g_bPacketLoad = false;
    }

    /// <summary>
    /// Opens the gold shop. From the main scene it reserves this panel and the gold category so the
    /// player can return here. From the dungeon map it sets the map flags and reserves the party
    /// status panel instead.
    /// </summary>
    void OnClickGoldBuyConfirmYes()
    {
        if (DungeonMapPanel.instance == null)
        {
            SceneMain.reservedPanel = PanelType.NpcEvolution;
            SceneShop.reservedCategory = ShopCategoryType.Gold;
            GameFramework.Instance.GotoScene("SceneShop");
        }
        else
        {
            DungeonMapPanel.isArea = true;
            DungeonMapPanel.isReady = true;
            NPCAdmin.nextPanel = PanelType.PartyStatus_Info;
            GameFramework.Instance.GotoScene("SceneShop");

        }
    }

    /// <summary>
    /// Fills the stat captions and fixed texts from the string tables; it needs the label arrays
    /// and EvolutionButton that Awake has already set.
    /// </summary>
    private void SetLabelString()
    {
        abilityCaptionLabels[(int)AbilityIndex.MaxHP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
        abilityCaptionLabels[(int)AbilityIndex.MaxMP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
        abilityCaptionLabels[(int)AbilityIndex.AttackSpeed].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
        abilityCaptionLabels[(int)AbilityIndex.AttackPhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
        abilityCaptionLabels[(int)AbilityIndex.DefensePhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
        abilityCaptionLabels[(int)AbilityIndex.AttackMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
        abilityCaptionLabels[(int)AbilityIndex.DefenseMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
        abilityCaptionLabels[(int)AbilityIndex.Property].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_Info");
        GameUtil.SetLabelText(label, StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_EVOLUTION));
        UILabel label2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MaterialList/Label");
        GameUtil.SetLabelText(label2, StringManager.GetUIString(eUIString.UISTRING_MATERIAL_NPC));
        transform.Find("Group_PartyList/Label_Title").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_NPCLIST_CAPTION);
        transform.Find("Group_Menu/Button_Clear/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_RESET);
        EvolutionButton.transform.Find("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_EVOLUTION);
        label_NonTargetText.text = StringManager.GetUIString( eUIString.UISTRING_PARTYSTATUE_NONTARGET_NOTICE );
    }
}
