/*
 * Drives a card-compose screen. The player's supply characters are shown as cards: one can be
 * placed as the target and, once a target is set, up to MAX_MATERIAL_COUNT cards of the same grade
 * can be placed as materials. Each card's slot is kept in cardInfoDictionary, keyed by genericID.
 * Every click goes through OnClickNPCCard, which moves the card between targetGroup, materialGroup
 * and remainsGroup and then refreshes the price, the ability panel and which remaining cards may
 * be picked. OnClickUpgrade checks the selection and gold before asking for confirmation, and
 * StartUpgrade then sends Packet_NpcRebirth while RecvGlobalValue.g_bPacketLoad blocks further
 * sends until a reply or failure arrives. On success the NPC list is reloaded, the compose
 * animation plays, and ShowResult rebuilds the panel around the resulting character and opens an
 * UpgradeResultPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Boomlagoon.JSON;

/// <summary>
/// Expects the child groups that Awake looks up by name to exist; FindChild and Find return null
/// for a missing name, so the chained lookups in Awake need every named child in the hierarchy.
/// </summary>
public class ComposePanel : MonoBehaviour
{
    /// <summary>
    /// Instantiated by ShowResult after a successful compose, giving a new result panel instance
    /// for each success.
    /// </summary>
    public UpgradeResultPanel upgradeResultPanelPrefab;

    /// <summary>
    /// Number of grade-background sprites looked up under Grid_Empty; ShowGradeCountUI clamps its
    /// count to this value.
    /// </summary>
    private const int MaterialBGCount = 5;
    /// <summary>
    /// Serves both as the most materials that can be placed and as the number OnClickUpgrade
    /// requires, so with the value 3 a compose needs exactly three materials.
    /// </summary>
    private static int MAX_MATERIAL_COUNT = 3;

    /// <summary>
    /// Pairs a card with the slot it currently occupies; the lookup helpers read the position
    /// field, not the card's transform parent.
    /// </summary>
    private class CardInfo
    {
        public NPCCard card;
        public Position position;
    }

    /// <summary>
    /// Target holds at most one card, Material up to MAX_MATERIAL_COUNT cards, and Remains all the
    /// rest.
    /// </summary>
    private enum Position
    {
        Target,
        Material,
        Remains,
    }

    /// <summary>
    /// The order matches the label rows, and Count sizes the label arrays; SetLabelString and
    /// UpdateAbilityDescription index the labels by number, so they depend on this order.
    /// </summary>
    private enum AbilityIndex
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
    }

    /// <summary>
    /// Keyed by CharKey.genericID and rebuilt from the supply list by ResetItems, which skips
    /// repeated IDs so each ID has one card.
    /// </summary>
    private Dictionary<long, CardInfo> cardInfoDictionary;

    private Transform targetGroup;
    private Transform materialGroup;
    private Transform remainsGroup;
    private Transform abilityDescriptionGroup;
    private UISlider Slider_NextExp;
    private UILabel Label_NextExpPer;

    private UILabel[] abilityCaptionLabels;
    private UILabel[] abilityLabels;
    private CharSortOption charSortOption;
    /// <summary>
    /// Used for cards in the remains list and in the target slot; MaterialCardScale is used for
    /// cards in the material slots.
    /// </summary>
    private Vector3 NonTargetCardScale = new Vector3(0.75f, 0.75f, 1f);
    private Vector3 MaterialCardScale = new Vector3(0.8f, 0.8f, 1f);

    /// <summary>
    /// Sequence number of the resulting character taken from the server reply; ShowRebirthEffect
    /// uses it to find the new CharKey in the supply list.
    /// </summary>
    long m_lResultSeq = 0;

    public Transform composeEffect;
    public float composeEffectSec;

    private GameObject ComposeButton;

    private UILabel m_labelPrice;
    /// <summary>
    /// Price shown on the compose button; GetComposePrice fills it when a target is placed, and
    /// SetPrice reads it.
    /// </summary>
    private int m_iPrice = 0;
    private GameObject ResetButton;

    /// <summary>
    /// Static, so the chosen sort order persists across panel instances and openings;
    /// SetSortPopUpList uses both values as indices into the popup items.
    /// </summary>
    public static PopupListValue1 g_kSortValue1;		// 정렬값1
    public static PopupListValue2 g_kSortValue2;		// 정렬값2

    private UIPopupList m_popupSortList1;
    private UIPopupList m_popupSortList2;

    // 재료 등급 배경 UI
    private UISprite[] MaterialBG;

    // 재료 등급별 배경 위치값 설정용
    private Transform[] MaterItemTransForm;
    /// <summary>
    /// Assigned in Awake from the Panel_ComposeEvent child, which replaces any value set in the
    /// inspector.
    /// </summary>
    public ComposeEventPanel composeEventPanel;

    private Transform Group_Info;
    private UILabel label_Lv;
    private UILabel label_MaxLv;
    private UILabel label_Enchant;
    private UILabel label_NpcName;
    private UISprite sprite_Class;
    private UISprite sprite_ClassBG;
    private UILabel label_Class;
    private UILabel label_NonTargetText;
    /// <summary>
    /// Gold spent by the last successful compose: the gold before minus the gold reported in the
    /// reply. ShowRebirthEffect passes it to the log.
    /// </summary>
    private int useGold;

    /// <summary>
    /// Caches every UI reference by child path before any other method runs; the material
    /// backgrounds and the no-target notice start hidden.
    /// </summary>
    void Awake()
    {
        targetGroup = transform.FindChild("Group_Target").FindChild("Group_TargetMain");
        materialGroup = transform.FindChild("Group_MaterialList").FindChild("Grid");

        // MaterialBGCount : 5, 재료 등급별 배경 UI 받아 숨기기
        MaterialBG = new UISprite[MaterialBGCount];
        MaterItemTransForm = new Transform[MaterialBGCount];

        for (int i = 0; i < MaterialBGCount; ++i)
        {
            // ShowGradeCountUI and OnClickNPCCard both read these slots by index, so all sprites
            // Sprite_CardBackground_0 through _4 are expected to exist.
            MaterialBG[i] = transform.FindChild("Group_MaterialList").FindChild("Grid_Empty").FindChild("Sprite_CardBackground_" + i).GetComponent<UISprite>();
            if (MaterialBG[i] != null)
            {
                MaterialBG[i].gameObject.SetActive(false);
                MaterItemTransForm[i] = MaterialBG[i].transform;
            }
            else
            {
                Debug.Log("MaterialBG[" + i + "] null");
            }
        }

        remainsGroup = transform.FindChild("Group_PartyList").FindChild("Panel_PartyList").FindChild("Grid");
        abilityDescriptionGroup = transform.FindChild("Group_Description").FindChild("Grid_Ability");
        Slider_NextExp = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_Description/ProgressNextExp");
        Label_NextExpPer = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/ProgressNextExp_Label");

        Group_Info = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description/Group_Info");
        label_Lv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_Lv");
        label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_MaxLv");
        label_Enchant = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_Enchant");
        label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_NpcName");
        label_Class = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Group_Info/Label_Class");
        sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Description/Group_Info/Sprite_ClassIcon");
        sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Description/Group_Info/Sprite_BackGround");

        label_NonTargetText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_NonTarget");
        label_NonTargetText.gameObject.SetActive(false);

        abilityCaptionLabels = new UILabel[(int)AbilityIndex.Count];
        abilityLabels = new UILabel[(int)AbilityIndex.Count];

        // Label names use the 1-based index padded to two digits. For example, MaxHP (0) maps to
        // Label_01_0 for its caption and Label_01_1 for its value, and Property (7) maps to
        // Label_08_0 and Label_08_1.
        for (AbilityIndex i = AbilityIndex.MaxHP; i < AbilityIndex.Count; ++i)
        {
            abilityCaptionLabels[(int)i] = abilityDescriptionGroup.Find("Label_" + ((int)i + 1).ToString("00") + "_0").GetComponent<UILabel>();
            abilityLabels[(int)i] = abilityDescriptionGroup.Find("Label_" + ((int)i + 1).ToString("00") + "_1").GetComponent<UILabel>();
        }

        cardInfoDictionary = new Dictionary<long, CardInfo>();

        ComposeButton = transform.FindChild("Group_Menu").FindChild("Button_Upgrade").gameObject;
        m_labelPrice = ComposeButton.transform.Find("Label_price").GetComponent<UILabel>();
        // Shows the starting price of 0 before any target is chosen.
        SetPrice();
        ResetButton = transform.FindChild("Group_Menu").FindChild("Button_Clear").gameObject;

        m_popupSortList1 = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_PartyList/Group_Sort/Popup_Sort1");
        m_popupSortList2 = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_PartyList/Group_Sort/Popup_Sort2");

        // The compose animation panel stays hidden until ShowRebirthEffect uses it.
        composeEventPanel = transform.Find("Panel_ComposeEvent").GetComponent<ComposeEventPanel>();
        composeEventPanel.gameObject.SetActive(false);

        // Both calls need the popups, ComposeButton and caption labels cached above, so they run
        // last.
        SetSortPopUpList();
        SetLabelString();
    }

    private void OnEnable()
    {
        // Re-enables both menu buttons and hides the compose animation each time the panel becomes
        // active.
        ResultOff();
    }

    // 재료 슬롯의 등급 배경을 보여준다
    public void ShowGradeCountUI(bool init = false, int count = 0)
    {
        // 등급 배경 숨기기
        for (int i = 0; i < MaterialBGCount; ++i)
        {
            MaterialBG[i].gameObject.SetActive(false);
        }

        // 패킹 초기화시 현재 사용한 재료 등급 재료 등급 계산 없이 넘어간다
        if (init)
        {
            return;
        }

        // Clamps to the slot count: a request for 7 shows all 5 backgrounds, and a count of 0 or
        // less shows none.
        if (count >= MaterialBGCount)
            count = MaterialBGCount;

        // 받은 값만큼 (사용한 재료의 등급 배경만) 보여준다
        for (int i = 0; i < count; ++i)
        {
            MaterialBG[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 패킹
    /// </summary>
    private bool IsEnableReBirth(CharKey charKey, bool isTarget)
    {
        // Decides whether a remaining card may be clicked. As a target (isTarget), its grade must
        // be at least GLOBAL_Rebirth_MinGrade. As a material, a target of equal grade must exist
        // and fewer than MAX_MATERIAL_COUNT materials may already be placed. In both cases the
        // main NPC, party-equipped characters and locked NPCs are refused.
        bool isMainNpc = charKey.genericID == RecvGlobalValue.g_iMainNpc;
        bool isPartyEquip = GameUtil.IsPartyEquipForAllGroup(charKey.genericID);
        bool isEnable = false;
        bool isOverMaterialCount = false;
        bool isNpcLock = GameUtil.isNpcLock(charKey.genericID);

        if (isTarget)
        {
            int mingrade = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Rebirth_MinGrade);
            if (charKey.grade >= mingrade)
            {
                isEnable = true;
            }
        }
        else
        {
            // With no target, isEnable stays false, so no card is offered as a material.
            CharKey targetKey = GetTargetKey();
            if (targetKey != null)
            {
                isEnable = (targetKey.grade == charKey.grade);
                // With a grade-5 target and two materials placed, a grade-5 card is still enabled;
                // once three are placed, every remaining card is refused.
                if (GetMaterialCardCount() >= MAX_MATERIAL_COUNT)
                {
                    isOverMaterialCount = true;
                }
            }
        }
        return !isMainNpc && !isPartyEquip && isEnable && !isOverMaterialCount && !isNpcLock;
    }

    public void ShowPanel(CharKey targetKey)
    {
        gameObject.SetActive(true);
        // Clicks on the 3D model are routed to OnClickNpcCardFrom3DObject, which treats them as a
        // click on the current target card.
        NPCAdmin.instance.modelObjectClickFunc = OnClickNpcCardFrom3DObject;
        
        // ResetItems recreates every card, so the lookup below finds the new card for targetKey by
        // genericID. A key that is missing from the supply list, or that fails IsEnableReBirth,
        // leaves the panel without a target.
        ResetItems();
        if (targetKey != null)
        {
            if (cardInfoDictionary.ContainsKey(targetKey.genericID))
            {
                NPCCard card = cardInfoDictionary[targetKey.genericID].card;
                if (IsEnableReBirth(card.charKey, true))
                {
                    // Going through the normal click path also sets the price, the 3D preview and
                    // the description for the target.
                    OnClickNPCCard(card);
                }
            }
        }
        UpdateCardState();
    }

    private void ResetItems()
    {
        // Returns the panel to its empty state: price 0, grade backgrounds hidden, and every card
        // destroyed and recreated in remains from GameFramework.Instance.supplyCharList.
        m_iPrice = 0;
        SetPrice();
        ShowGradeCountUI(true);
        cardInfoDictionary.Clear();
        NPCAdmin.instance.ResetCamera();

        // DestroyImmediate removes the child at once, so childCount drops on each pass. Destroy
        // only removes objects at the end of the frame, so this loop would not end with it.
        while (targetGroup.childCount > 0)
        {
            DestroyImmediate(targetGroup.GetChild(0).gameObject);
        }

        while (materialGroup.childCount > 0)
        {
            DestroyImmediate(materialGroup.GetChild(0).gameObject);
        }

        while (remainsGroup.childCount > 0)
        {
            DestroyImmediate(remainsGroup.GetChild(0).gameObject);
        }

        foreach (CharKey charKey in GameFramework.Instance.supplyCharList)
        {
            if (cardInfoDictionary.ContainsKey(charKey.genericID))        // 이미 존재하는 항목은 건너뛴다
            {
                continue;
            }

            GameObject kObject = GameObject.Instantiate(NPCAdmin.instance.m_objNpcCardPrefab) as GameObject;
            GlobalUtils.SetLayer(kObject, remainsGroup.gameObject.layer);
            kObject.transform.parent = remainsGroup;
            kObject.transform.localScale = NonTargetCardScale;

            ClippingScrollItem clippingItem = kObject.GetComponent<ClippingScrollItem>();
            if (clippingItem == null)
            {
                kObject.AddComponent<ClippingScrollItem>();
            }

            NPCCard card = kObject.GetComponent<NPCCard>();
            if (card == null)
            {
                card = kObject.AddComponent<NPCCard>();
            }
            card.charKey = charKey;
            // Each card is a fresh instance, so the click handler is attached once per card and
            // every click reaches OnClickNPCCard.
            card.clickHandler += OnClickNPCCard;

            card.EnableCard(true);
            card.EnableTooltip(false);

            CardInfo info = new CardInfo();

            info.card = card;
            info.position = Position.Remains;

            cardInfoDictionary.Add(charKey.genericID, info);
        }
        UpdateAbilityDescription();
        UpdateCardState();
        remainsGroup.GetComponent<UIGrid>().Reposition();


        // Clears the 3D preview, because no target exists after a reset.
        NPCAdmin.instance.Reset3DRender(string.Empty);
        NPCAdmin.instance.Set3DSprites(null);
    }

    private void RemainItemClippingSet()
    {
        for (int i = 0; i < remainsGroup.childCount; ++i)
        {
            // DontRequireReceiver lets children without an ActiveByClipping handler be skipped
            // without an error.
            remainsGroup.GetChild(i).SendMessage("ActiveByClipping", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void ShowNotTargetDescription(bool isShow)
    {
        // true shows the stats, the exp bar and the info group and hides the no-target notice;
        // false does the opposite.
        for (int i = 0; i < abilityCaptionLabels.Length; ++i)
        {
            abilityCaptionLabels[i].gameObject.SetActive(isShow);
            abilityLabels[i].gameObject.SetActive(isShow);
        }
        Slider_NextExp.gameObject.SetActive(isShow);
        Label_NextExpPer.gameObject.SetActive(isShow);

        Group_Info.gameObject.SetActive(isShow);
        label_NonTargetText.gameObject.SetActive(!isShow);

        // Also clears the stored price. The label keeps its old text until SetPrice runs, which
        // UpdateAbilityDescription does only on the no-target path.
        m_iPrice = 0;
    }

	private void UpdateAbilityDescription()
	{
        // Fills the description from the target card's stats; without a target it shows the notice
        // and a price of 0.
        CardInfo info = GetTargetCardInfo();
        if (info == null)
        {
            ShowNotTargetDescription(false);
            SetPrice();
            return;
        }
        else
        {
            ShowNotTargetDescription(true);
        }

        CharKey charKey = info.card.charKey;

        // npc 정보 가져오기
        NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(
            charKey.TableID, charKey.iLevel, charKey.enchant, charKey.iLevelExpandCount, false, null, true);

        // If the NPC data or unique data cannot be found, the method returns with the description
        // groups shown but the labels and exp bar not updated.
        if (npcData == null)
		{
			return;
		}

        NpcUniqueData npcUnique = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (npcUnique == null)
        {
            return;
        }

        // 레벨, 인챈트, 이름정보
        label_Lv.text      = "Lv " + charKey.iLevel.ToString("N0");
        // N0 formats with no decimals and with the current culture's group separators, e.g. 1200
        // becomes 1,200 where the separator is a comma.
        label_MaxLv.text   = "(MAX " + charKey.maxLevel.ToString("N0") + ")";
        label_Enchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + "+" + charKey.enchant.ToString("N0");
        label_NpcName.text = NameStringTable.GetNameString(npcData.iNameCode);

        GameUtil.SetLabelText(label_Class, GameUtil.GetNpcClassString(npcUnique.eTroopClassType));
        sprite_ClassBG.gameObject.SetActive(true);
        sprite_Class.gameObject.SetActive(true);
        sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(npcUnique.eTroopClassType);

        // 능력치 정보
		abilityLabels[0].text = ((int)npcData.fMaxHP).ToString("N0");
        abilityLabels[1].text = ((int)npcData.fMaxMP).ToString("N0");
        abilityLabels[2].text = npcUnique.strAttackSpeed;
		abilityLabels[3].text = ((int)npcData.fAttackPointPhysical).ToString("N0");
		abilityLabels[4].text = ((int)npcData.fDefencePointPhysical).ToString("N0");
		abilityLabels[5].text = ((int)npcData.fAttackPointMagical).ToString("N0");
		abilityLabels[6].text = ((int)npcData.fDefencePointMagical).ToString("N0");
        abilityLabels[7].color = Color.white;
        abilityLabels[7].text = TypeUtil.PropertyToColorString(charKey.attribute);

        if (HasTargetCard())
        {
            // Reads NPCAdmin.reservedTargetKey, which OnClickNPCCard sets to the target's key. At
            // max level the bar is filled and labelled as max instead of computing a ratio.
            if (NPCAdmin.reservedTargetKey.iLevel >= NPCAdmin.reservedTargetKey.maxLevel)
            {
                Slider_NextExp.value = 1;
                Label_NextExpPer.text = StringManager.GetUIString(eUIString.UISTRING_LEVEL_MAX);
            }
            else
            {
                float fProgress = GameUtil.CalculateNPCExpRatio(
                    NPCAdmin.reservedTargetKey.iLevel, NPCAdmin.reservedTargetKey.maxLevel, NPCAdmin.reservedTargetKey.grade, NPCAdmin.reservedTargetKey.EXP);
                Slider_NextExp.value = fProgress;
                // Convert.ToInt32 rounds the ratio, e.g. 0.456 gives 45.6 and shows as 46%; exact
                // halves round to the even number.
                Label_NextExpPer.text = Convert.ToInt32(fProgress * 100).ToString() + "%";
            }
        }
	}

    private void AllDelMaterial()
    {
        // Moves every material card back to remains, with the remains scale and scroll view. It
        // does not reposition the grids or refresh card states, so those steps follow separately.
        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            CardInfo info = keyValue.Value;
            if (info.position == Position.Material)
            {
                info.position = Position.Remains;
                info.card.transform.parent = remainsGroup;
                info.card.transform.localScale = NonTargetCardScale;
                info.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
            }
        }        
    }

    private void UpdateCardState()
    {
        // Enables each remaining card by the rule for its next role: as a target while none is
        // set, otherwise as a material. Target and material cards stay enabled so they can be
        // clicked to take them out.
        CardInfo info = GetTargetCardInfo();
        bool isTerget = !(info == null);

        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            CardInfo cardInfo = keyValue.Value;
            CharKey charKey = cardInfo.card.charKey;

            if (cardInfo.position == Position.Remains)
            {
                if (isTerget == false)
                {
                    cardInfo.card.EnableCard(IsEnableReBirth(charKey, true));
                    cardInfo.card.EnableOtherUse(true, true, false);
                }
                else
                {
                    cardInfo.card.EnableCard(IsEnableReBirth(charKey, false));
                    cardInfo.card.EnableOtherUse(true, true, false);
                }
            }
            else
            {
                cardInfo.card.EnableCard(true);
            }
        }
        UpdateRemainsList();
    }

    private void UpdateRemainsList()
    {
        // Detaches every remains card, then re-parents them in the order given by
        // GetSortedSupplyCharList, grouped as selectable cards, then the main NPC, then
        // unselectable cards. Assigning a parent makes the card the last child, so this sets the
        // child order under remainsGroup.
        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            CardInfo info = keyValue.Value;
            if (info.position != Position.Remains)
            {
                continue;
            }
            keyValue.Value.card.gameObject.SetActive(true);
            info.card.transform.parent = null;
        }
        // charSortOption comes from the two sort popups through SetSortPopUpList or the change
        // handlers.
        List<CharKey> sortedList = GameFramework.Instance.GetSortedSupplyCharList(charSortOption);
        List<CardInfo> availableCardList = new List<CardInfo>();
        List<CardInfo> emptyCardList = new List<CardInfo>();
        CardInfo mainNpcCardInfo = null;
        foreach (CharKey charKey in sortedList)
        {
            if (cardInfoDictionary.ContainsKey(charKey.genericID))
            {
                CardInfo info = cardInfoDictionary[charKey.genericID];
                if (info.position != Position.Remains)
                {
                    continue;
                }
                // The main NPC is held back so it lands between the selectable and unselectable
                // groups.
                if (info.card.charKey.genericID == RecvGlobalValue.g_iMainNpc)
                {
                    mainNpcCardInfo = info;
                }
                else if (info.card.m_active)
                {
                    availableCardList.Add(info);
                }
                else
                {
                    emptyCardList.Add(info);
                }
            }
        }
        for (int i = 0; i < availableCardList.Count; ++i)
        {
            availableCardList[i].card.transform.parent = remainsGroup;
        }
        if (mainNpcCardInfo != null)
        {
            mainNpcCardInfo.card.transform.parent = remainsGroup;
        }
        for (int i = 0; i < emptyCardList.Count; ++i)
        {
            emptyCardList[i].card.transform.parent = remainsGroup;
        }

        remainsGroup.GetComponent<UIGrid>().Reposition();
        // 자식 sort가 끝난 이후 처리하여야 한다.
        RemainItemClippingSet();
    }

    private void OnClickNpcCardFrom3DObject()
    {
        // A model click is handled as a click on the target card, which clears the selection; with
        // no target it does nothing.
        CardInfo info = GetTargetCardInfo();
        if (info != null)
        {
            OnClickNPCCard(info.card);
        }
    }

    private void OnClickNPCCard(NPCCard npcCard)
    {
        // Acts on the card's current position. A remains card goes to the target slot if none is
        // set, or otherwise to the next material slot. A material card goes back to remains.
        // Clicking the target triggers a full reset.
        CardInfo info = FindCardInfo(npcCard);
        if (info.position == Position.Remains)
        {
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_IN, false);
            if (HasTargetCard() == false)
            {
                info.position = Position.Target;
                info.card.transform.parent = targetGroup;
                info.card.transform.localScale = NonTargetCardScale;
                info.card.transform.localPosition = Vector3.zero;
                info.card.GetComponent<UIDragScrollView>().scrollView = null;

                // reservedTargetKey is read later by UpdateAbilityDescription, ShowRebirthEffect
                // and ShowResult.
                NPCAdmin.reservedTargetKey = info.card.charKey;

                // Shows all MAX_MATERIAL_COUNT background slots once a target exists.
                ShowGradeCountUI(false, MAX_MATERIAL_COUNT);
                
                // 등록에 따른 가격 재설정 
                m_iPrice = GetComposePrice();
                SetPrice();

                NPCData npcData;
                
                // If the table has no entry for this TableID, the 3D preview is left unchanged.
                if (GameFramework.Instance._NPCTable.GetDataFromTableID(info.card.charKey.TableID, out npcData))
                {
                    NPCAdmin.instance.Reset3DRender(npcData.GetPrefabs(0), npcData.iTableID);
                    NPCAdmin.instance.Set3DSprites(NPCAdmin.reservedTargetKey);
                }
            }
            else
            {
                int materialCount = GetMaterialCardCount();
                // With three materials already placed, the click has played its sound but changes
                // nothing else.
                if (materialCount >= MAX_MATERIAL_COUNT)
                {
                    return;
                }
                info.position = Position.Material;
                info.card.transform.parent = materialGroup;
                info.card.transform.localScale = MaterialCardScale;
                // The card is placed over the background slot whose index equals the material
                // count before it, so the first material goes to slot 0 and the third to slot 2.
                info.card.transform.localPosition = MaterItemTransForm[materialCount++].localPosition;
            }
        }
        else if (info.position == Position.Material)
        {
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT, false);
            info.position = Position.Remains;
            info.card.transform.parent = remainsGroup;
            info.card.transform.localScale = NonTargetCardScale;
            info.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
        }
        else
        {
            // 타겟에 등록한 카드
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_CARD_OUT, false);
            info.position = Position.Remains;
            info.card.transform.parent = remainsGroup;
            info.card.transform.localScale = NonTargetCardScale;
            info.card.GetComponent<UIDragScrollView>().scrollView = remainsGroup.GetComponent<UIScrollView>();
            // 타겟 등록 카드 해제시 모든 항목을 초기화한다.
            ResetItems();
            // Returns right away because ResetItems has destroyed this card and rebuilt all cards,
            // the price and the description.
            return;
        }

        // 스크롤 뷰에서 드래그 중지 할려면 한 프레임 쉬어줘야 한다..., 스크롤 View 재설정을 위해 SetActive를 돌려줌
        info.card.gameObject.SetActive(false);
        info.card.gameObject.SetActive(true);

        // Both grids are repositioned so the material slots and the remains list close any gap
        // left by the moved card.
        materialGroup.GetComponent<UIGrid>().Reposition();
        remainsGroup.GetComponent<UIGrid>().Reposition();

        UpdateAbilityDescription();
        UpdateCardState();

        NPCAdmin.instance.SetCategory();
    }

    /// <summary>
    /// 합성 금액 계산하기
    /// </summary>
    private int GetComposePrice()
    {
        // Reads the price from the global table entry at 217 plus (grade - 1); for example, a
        // grade-3 target reads entry 219. Without a target, or without a table entry, the price is
        // 0.
        int comPrice = 0;

        if (HasTargetCard())
        {
            int globalValue = 217;
            int grade = GetTargetKey().grade - 1; // 글로벌값이 1부터 시작해서 1을 빼줘야한다.
            globalValue += grade;

            GlobalData globalData;
            if(GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)globalValue, out globalData))
            {
                comPrice = (int)globalData.Value;
            }
        }

        return comPrice;
    }

    private void SetPrice()
    {
        // Shows m_iPrice and wraps it in NGUI red color markup when the user's gold is below it.
        // For example, a price of 5,000 shows in red with 4,999 gold and plain with 5,000 gold.
        string strPrice = string.Empty;

        if (RecvGlobalValue.g_kRecvUserData.iGold < m_iPrice)
        {
            strPrice = "[FF0000]" + m_iPrice.ToString("N0") + "[-]";
        }
        else
        {
            strPrice = m_iPrice.ToString("N0");
        }

        GameUtil.SetLabelText(m_labelPrice, strPrice);
    }

    private void CloseNextOpen()
    {
        // Opens the party status panel on the current target; with no target, visiblePartyKey is
        // set to null.
        PartyStatusPanel.visiblePartyKey = GetTargetKey();
        SceneMain.OpenPanel(PanelType.PartyStatus);
    }

    private void OnClickClear()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1, false);
        // Clears the target and materials and rebuilds the whole card list.
        ResetItems();
    }

    private void OnClickUpgrade()
    {
        // Ignores clicks while a compose request is in flight.
        if (RecvGlobalValue.g_bPacketLoad)
        {
            return;
        }
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

        // The checks run in order, and each stops at the first failure with a message: no target,
        // grade below GLOBAL_Rebirth_MinGrade, fewer than MAX_MATERIAL_COUNT materials, a material
        // of another grade, a party-equipped card, then too little gold. Only when all of them
        // pass is the confirm box shown, with StartUpgrade as its Yes action.
        CharKey targetKey = GetTargetKey();
        if (targetKey == null)
        {
            // 타겟 캐릭터가 없을 경우
            DynamicUIManager.ShowMessageBox(
                eGameMessage.MESSAGE_REBIRTH_TARGET_EMPTY,
                eMessageBox.MSG_TYPE_OK,
                null,
                null
                );
            return;
        }
        else
        {
            int mingrade = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Rebirth_MinGrade);
            if (mingrade > targetKey.grade)
            {
                string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_REBIRTH_TARGET_MINGRADE_UNDER);
                string message = string.Format(strMessage, mingrade);

                DynamicUIManager.ShowMessageBox(
                message,
                eMessageBox.MSG_TYPE_OK,
                null,
                null
                );
                return;
            }
        }

        // 재료 체크
        List<CardInfo> materials = GetMaterialCardInfoList();
        // Because the placement limit equals this minimum, only exactly three materials pass this
        // check.
        if (materials.Count < MAX_MATERIAL_COUNT)
        {
            // 합치 재료 갯수 제한
            DynamicUIManager.ShowMessageBox(
                eGameMessage.MESSAGE_REBIRTH_NOTENOUTHITEM,
                eMessageBox.MSG_TYPE_OK,
                null,
                null
                );
            return;
        }

        for (int iAdd = 0; iAdd < materials.Count; iAdd++)
        {
            if (targetKey.grade != materials[iAdd].card.charKey.grade)
            {
                // 등급이 다를 경우
                DynamicUIManager.ShowMessageBox(
                    eGameMessage.MESSAGE_REBIRTH_IS_DIFFERENT_GRADE,
                    eMessageBox.MSG_TYPE_OK,
                    null,
                    null
                    );
                return;
            }

            // The target's party check sits inside the loop, so it runs only when at least one
            // material exists, which the count check above ensures.
            if (GameUtil.IsPartyEquipForAllGroup(targetKey.genericID) ||
                GameUtil.IsPartyEquipForAllGroup(materials[iAdd].card.charKey.genericID))
            {
                // 파티 장착해제 경고문
                string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTY_EQUIPCHAR_DESTROY_CAUTION);
                DynamicUIManager.ShowMessageBox(
                    GameUtil.GetLineFeed(message),
                    eMessageBox.MSG_TYPE_OK,
                    null,
                    null
                    );
                return;
            }
        }

        // The price is recomputed here instead of read from m_iPrice, which
        // ShowNotTargetDescription resets to 0.
        int price = GetComposePrice();
        if (price > RecvGlobalValue.g_kRecvUserData.iGold)
        {
            DynamicUIManager.ShowMessageBox(
                StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO),
                eMessageBox.MSG_TYPE_YES_NO,
                new OkButtonCallbackFun(OnClickGoldBuyConfirmYes),
                null);
            return;
        }

        string message1 = StringManager.GetGameMessage(eGameMessage.MESSAGE_COMPOSE_CHECK);
        // The price, formatted with N0, fills the first placeholder of the confirm message.
        string tmp = string.Format(message1, price.ToString("N0"));
        tmp = GameUtil.GetLineFeed(tmp);
        DynamicUIManager.ShowMessageBox(
            tmp,
            eMessageBox.MSG_TYPE_YES_NO,
            new OkButtonCallbackFun(StartUpgrade),
            null
            );
    }

    private void StartUpgrade()
    {
        // Also runs from the retry prompt, so it reads the target and materials afresh each time
        // instead of keeping them from OnClickUpgrade.
        if (RecvGlobalValue.g_bPacketLoad)
        {
            return;
        }

        // 재료 체크
        List<CardInfo> materials = GetMaterialCardInfoList();
        JSONArray kAddArray = new JSONArray();
        for (int iAdd = 0; iAdd < materials.Count; iAdd++)
        {
            kAddArray.Add(materials[iAdd].card.charKey.genericID);
        }

        // 로딩중 패킹 보내지 않는다
        RecvGlobalValue.g_bPacketLoad = true;
        DataLoadingIcon.ShowLoadingIcon(true);
        // Both menu buttons stay disabled until Recv_Packet_NpcRebirth or
        // Recv_Packet_NpcRebirth_Fail enables them again.
        GameUtil.NGUI_Button_Enable(ComposeButton, false);
        GameUtil.NGUI_Button_Enable(ResetButton, false);

        string strPost = "Packet_NpcRebirth";
        JSONObject jsonData = new JSONObject();

        // The request carries the user, DB and session fields, the target's genericID and an array
        // of the materials' genericIDs.
        jsonData.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonData.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        jsonData.Add("SESSION", RecvGlobalValue.g_iSessionID);
        
        jsonData.Add("target", GetTargetKey().genericID);
        jsonData.Add("add", kAddArray);

        string strParam = jsonData.ToString();

        // 합성 결과 로그
        CharKey missionCk1 = GetTargetKey();
        // Only the first material found in the dictionary is passed to the log, along with the
        // price.
        CharKey missionCk2 = GetMaterialKey();
        ServiceManager.kInst.MarbleLog_NpcRebirthMaterial(missionCk1, missionCk2, GetComposePrice());

        WebPacketModule.kInst.SendPacket(strPost, strParam
                    , new RecvCallbackFun(Recv_Packet_NpcRebirth)
                    , new RecvCallbackFun(Recv_Packet_NpcRebirth_Fail), true);
    }

    private void Recv_Packet_NpcRebirth_Fail(string packet)
    {
        // Clears the in-flight flag and enables the buttons before offering a retry; confirming
        // the retry calls StartUpgrade again with the current selection.
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);
        GameUtil.NGUI_Button_Enable(ComposeButton, true);
        GameUtil.NGUI_Button_Enable(ResetButton, true);
        GameFramework.Instance.RetryCall(new OkButtonCallbackFun(StartUpgrade));
    }

    private void Recv_Packet_NpcRebirth(string packet)
    {
        Debug.Log(packet);

        // (대기시간 통합)
        GameUtil.NGUI_Button_Enable(ComposeButton, true);
        GameUtil.NGUI_Button_Enable(ResetButton, true);

        // 다시 패킹 보낼 수 있게
        RecvGlobalValue.g_bPacketLoad = false;
        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonData = JSONObject.Parse(packet);
        if (jsonData == null)
        {
            return;
        }

        // A result of 1 is success. Results 2, 3, 4 and 100 show the matching message box, -1 and
        // -100 go to the framework's exception handling, and any other value does nothing more.
        int result = (int)jsonData.GetNumber("result");

        if (result == 1)    // 성공
        {
            m_lResultSeq = (long)jsonData.GetNumber("seq");

            useGold = RecvGlobalValue.g_kRecvUserData.iGold;
            RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonData.GetNumber("gold");
            // useGold is the gold before minus the gold after; for example, 10,000 before and
            // 7,000 in the reply gives 3,000.
            useGold = useGold - RecvGlobalValue.g_kRecvUserData.iGold;

            // A positive npccollection marks the guidebook button as new and flags collection data
            // for reload. The main-button icons are refreshed only in the main scene while no game
            // is running.
            if (jsonData.ContainsKey("npccollection"))
            {
                int collection = (int)jsonData.GetNumber("npccollection");
                if (collection > 0)
                {
                    SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Guidebook] = true;
                    RecvGlobalValue.g_bNeedCollectionDataLoad = true;
                }
                if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName)
                {
                    if (!GameManager.g_bGameStart)
                    {
                        SceneMain.instance.SetNewIconInMainButton();
                    }
                }
            }

            if (NPCAdmin.instance.tutorial_guide == null)
            {
                DynamicUIManager.ShowSmartPopup_NpcGrowntReady();
            }
            // ShowEffect is passed to NpcReLoad as its callback, and ShowRebirthEffect then looks
            // up the result by m_lResultSeq in the supply list.
            NPCAdmin.instance.NpcReLoad(ShowEffect);

            ActionManager.kInst.Play(eGameEventAction.Action_Compose);
        }
        else if (result == 2)  // 재료 부족
        {
            DynamicUIManager.ShowMessageBox(
                eGameMessage.MESSAGE_REBIRTH_NOTENOUTHITEM,
                eMessageBox.MSG_TYPE_OK,
                null,
                null
                );
        }
        else if (result == 3)  // "등급이 다른 NPC가 있습니다.",
        {
            DynamicUIManager.ShowMessageBox(
                eGameMessage.MESSAGE_REBIRTH_IS_DIFFERENT_GRADE,
                eMessageBox.MSG_TYPE_OK,
                null,
                null
                );
        }
        else if (result == 4)  // "희귀도 등급이 " + mingrade + "성급 미만인 경우.  
        {
            int mingrade = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Rebirth_MinGrade);
            string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_REBIRTH_TARGET_MINGRADE_UNDER);
            string message = string.Format(strMessage, mingrade);

            DynamicUIManager.ShowMessageBox(
            message,
            eMessageBox.MSG_TYPE_OK,
            null,
            null
            );
        }
        else if (result == 100)    // 재화 부족
        {
            DynamicUIManager.ShowMessageBox(
                StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO),
                eMessageBox.MSG_TYPE_YES_NO,
                new OkButtonCallbackFun(OnClickGoldBuyConfirmYes),
                null);
        }
        else if (result == -1)  // 데이터 잘못됨
        {
            // 데이터가 틀림(클라 버그)
            GameFramework.Instance.ExceptionCall();
        }
        else if (result == -100)
        {
            GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
        }
    }

    private void ShowEffect()
    {
        StartCoroutine(ShowRebirthEffect());
    }

    IEnumerator ShowRebirthEffect()
    {
        // Makes the character found by the reply's sequence number the reserved target, then plays
        // the compose animation with the target and material keys still held by the current cards.
        CharKey resultTargetKey = GameFramework.Instance.FindSupplyCharList(m_lResultSeq);
        NPCAdmin.reservedTargetKey = resultTargetKey;

        ActionManager.kInst.Play(eGameEventAction.Action_GetTroop, resultTargetKey.grade, (int)resultTargetKey.attribute);

        ServiceManager.kInst.MarbleLog_NpcCompose(resultTargetKey, useGold);
        
        List<CharKey> listMaterialCharKey = new List<CharKey>();
        List<CardInfo> listMaterialCard = GetMaterialCardInfoList();

        for (int i = 0; i < listMaterialCard.Count; ++i)
        {
            listMaterialCharKey.Add(listMaterialCard[i].card.charKey);
        }

        // Waits for the animation coroutine to finish. The target and materials are read from the
        // existing cards, which are replaced only when ShowResult calls ShowPanel.
        yield return StartCoroutine(composeEventPanel.Show(GetTargetCardInfo().card.charKey, listMaterialCharKey));

        ShowResult();
    }
 
    private void ShowResult()
    {
        GameUtil.NGUI_Button_Enable(ComposeButton, true);
        GameUtil.NGUI_Button_Enable(ResetButton, true);

        // 월드챗팅 보내기
        NPCData kNpcData;
        // Sends a world chat notice with the result's name, grade, table ID and level, but only if
        // its table entry exists.
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(NPCAdmin.reservedTargetKey.TableID, out kNpcData))
        {
            TcpPacketSend.kInst.Send_ALL_CHATTING_REQ(NameStringTable.GetNameString(kNpcData.iNameCode), 2, (short)kNpcData.iGrade, 2, kNpcData.iTableID, (short)NPCAdmin.reservedTargetKey.iLevel);
        }


        TopMenuPanel.UpdateUI();
        // ShowPanel rebuilds all cards and selects the result as the target again if
        // IsEnableReBirth still allows it.
        ShowPanel(NPCAdmin.reservedTargetKey);

        if (NPCAdmin.reservedTargetKey != null)
        {
            UpgradeResultPanel.resultCategory = NPCAdminCategory.Compose;
            // The Compose category is set on the static field before a new result panel instance
            // is created and shown.
            UpgradeResultPanel panel = GameObject.Instantiate(upgradeResultPanelPrefab) as UpgradeResultPanel;

            panel.ShowResult(NPCAdmin.reservedTargetKey, null, 0);
        }
        else
        {
            ResultOff();
        }
    }

    private void ResultOff()
    {
        GameUtil.NGUI_Button_Enable(ComposeButton, true);
        GameUtil.NGUI_Button_Enable(ResetButton, true);
        composeEventPanel.gameObject.SetActive(false);
    }

    private void OnClickGoldBuyConfirmYes()
    {
        // Sends the user to the gold tab of the shop scene and records NpcCompose as the panel to
        // reopen. When DungeonMapPanel.instance exists, the return is recorded on the dungeon
        // map's static fields instead, and NPCAdmin.nextPanel is set to PartyStatus_Info.
        if (DungeonMapPanel.instance == null)
        {
            SceneMain.reservedPanel = PanelType.NpcCompose;
            SceneShop.reservedCategory = ShopCategoryType.Gold;
            GameFramework.Instance.GotoScene(SceneShop.sceneName);
        }
        else
        {
            DungeonMapPanel.isArea = true;
            DungeonMapPanel.isReady = true;
            NPCAdmin.nextPanel = PanelType.PartyStatus_Info;
            DungeonMapPanel.reservedPanel = PanelType.NpcCompose;
            GameFramework.Instance.GotoScene(SceneShop.sceneName);
        }
    }

    CardInfo FindCardInfo(NPCCard card)
    {
        // Matches by CharKey using its == operator, not by card object, and returns null when no
        // card holds that key.
        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            if (keyValue.Value.card.charKey == card.charKey)
            {
                return keyValue.Value;
            }
        }
        return null;
    }

    CardInfo GetTargetCardInfo()
    {
        // Linear scan that returns the first Target entry. Only one card can be a target, because
        // OnClickNPCCard places a target only while none is set.
        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            if (keyValue.Value.position == Position.Target)
            {
                return keyValue.Value;
            }
        }
        return null;
    }

    CharKey GetTargetKey()
    {
        CardInfo info = GetTargetCardInfo();
        if (info == null)
        {
            return null;
        }
        return info.card.charKey;
    }

    bool HasTargetCard()
    {
        return GetTargetCardInfo() != null;
    }

    List<CardInfo> GetMaterialCardInfoList()
    {
        List<CardInfo> list = new List<CardInfo>();

        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            if (keyValue.Value.position == Position.Material)
            {
                list.Add(keyValue.Value);
            }
        }
        return list;
    }

    int GetMaterialCardCount()
    {
        return GetMaterialCardInfoList().Count;
    }

    CardInfo GetMaterialCardInfo()
    {
        // Returns whichever material the dictionary enumerates first, or null when there is none.
        foreach (KeyValuePair<long, CardInfo> keyValue in cardInfoDictionary)
        {
            if (keyValue.Value.position == Position.Material)
            {
                return keyValue.Value;
            }
        }
        return null;
    }

    CharKey GetMaterialKey()
    {
        CardInfo info = GetMaterialCardInfo();
        if (info == null)
        {
            return null;
        }
        return info.card.charKey;
    }

	private void SetSortPopUpList()
	{
		// Skipped entirely when either popup is missing, which leaves charSortOption at its
		// default.
		if(m_popupSortList1 != null && m_popupSortList2 != null)
		{
			m_popupSortList1.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;
			m_popupSortList2.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

			// Items are added only while a list is empty, so repeated calls do not duplicate them.
			// The static sort values index into these lists, so the enum order must match the item
			// order.
			if(m_popupSortList1.items.Count < 1)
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

			m_popupSortList1.value = (m_popupSortList1.items[(int)g_kSortValue1]);
            m_popupSortList2.value = (m_popupSortList2.items[(int)g_kSortValue2]);

            charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
		}
	}

    public void SortPopUpList1Change()
    {
        // Finds the index of the chosen item and returns early if it equals the stored value,
        // which avoids a re-sort. Otherwise it stores the index (choosing the second item stores
        // 1), rebuilds charSortOption and regroups the remains list.
        for (int i = 0; i < m_popupSortList1.items.Count; i++)
        {
            if (m_popupSortList1.value == m_popupSortList1.items[i])
            {
                if ((int)g_kSortValue1 == i) return;
                g_kSortValue1 = (PopupListValue1)i;
                break;
            }
        }
        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        UpdateRemainsList();
    }

    public void SortPopUpList2Change()
    {
        // Does the same as SortPopUpList1Change, for the second popup and g_kSortValue2.
        for (int i = 0; i < m_popupSortList2.items.Count; i++)
        {
            if (m_popupSortList2.value == m_popupSortList2.items[i])
            {
				if((int)g_kSortValue2 == i)	return;
				g_kSortValue2 = (PopupListValue2) i;
                break;
            }
        }
        charSortOption = GameUtil.GetCharSortOption(g_kSortValue1, g_kSortValue2);
        UpdateRemainsList();
    }

	public void SortPopUpOnButtonCheck()
	{
        // During the tutorial the popups are closed instead of being left open.
        if(NPCAdmin.instance.isTutorial)
        {
            m_popupSortList1.Close();
            m_popupSortList2.Close();
            return;
        }

		// 앞쪽만 처리한다.
		UnityEngine.Transform trans = GameUtil.FindChildRecursiveType<UnityEngine.Transform>(m_popupSortList1.transform.parent, "Drop-down List");
		if(trans != null)
		{
			// Starting from the first sprite of the opened drop-down, keeps any later sprite that
			// is strictly wider and taller than the current pick, then gives the chosen sprite a
			// BoxCollider sized to it.
			UISprite[] aSprites = trans.GetComponentsInChildren<UISprite>();

			UISprite btnSprite = null;
			for(int i = 0; i < aSprites.Length; i++)
			{
				if(btnSprite == null)	btnSprite = aSprites[i];
				else
				{
					UISprite searchSprite = aSprites[i];
					if(btnSprite.width < searchSprite.width && btnSprite.height < searchSprite.height)
					{
						btnSprite = aSprites[i];
					}
				}
			}

			if(btnSprite != null)
			{
				btnSprite.gameObject.AddComponent<BoxCollider>();
				btnSprite.ResizeCollider();
			}
		}
	}
    /// <summary>
    /// Fills the fixed captions and button texts from StringManager. It is called once from Awake,
    /// after the labels it uses are cached.
    /// </summary>
    private void SetLabelString()
    {
        // 버튼 이름
        ComposeButton.transform.Find("Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_COMPOSE);

        // 합성 수치 표시
        abilityCaptionLabels[0].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
        abilityCaptionLabels[1].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
        abilityCaptionLabels[2].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
        abilityCaptionLabels[3].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
        abilityCaptionLabels[4].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
        abilityCaptionLabels[5].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
        abilityCaptionLabels[6].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
        abilityCaptionLabels[7].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

        // NPC 리스트
        Transform trans = transform.Find("Group_PartyList");
        trans.Find("Label_Title").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_NPCLIST_CAPTION);

        UILabel materialLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_MaterialList/Label");
        GameUtil.SetLabelText(materialLabel, StringManager.GetUIString(eUIString.UISTRING_MATERIAL_NPC));

        transform.Find("Group_Menu/Button_Clear/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_NPCADMIN_RESET);
        transform.Find("Group_Description/Label_Info").GetComponent<UILabel>().text = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_COMPOSE_INFO));

        label_NonTargetText.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUE_NONTARGET_NOTICE);
    }
}
