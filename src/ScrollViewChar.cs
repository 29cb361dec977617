/*
 * Runs the party panel's eight NPC slots. Awake finds a parent transform for each slot under
 * "Grid", scales row height by the screen ratio, builds the equip-mode slot selectors and leaves
 * equip mode off. UpdateList fills every slot with an empty card, then places each party NPC card
 * in the slot that the server data gives for the current party group, records it in
 * m_dicNpcPartyCard, and rebuilds the locked-slot placeholders. OnEquipMode and OffEquipMode show
 * or hide the selector row and mark the target card; the slot lookups read m_dicNpcPartyCard and
 * so reflect the last UpdateList.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScrollViewChar : MonoBehaviour
{
	/// <summary>
	/// Instantiated once per party NPC; it needs both an NPCCard and a ScrollItemChar component.
	/// </summary>
	public Transform prefab;
    public Transform m_transEmptyPrefab;
    public Transform LockedPrefab;
    /// <summary>
    /// Instantiated for each enabled slot when the equip-mode selectors are built.
    /// </summary>
    public Transform m_transNpcEquipSlotObject;

    public PartyStatusPanel charStatus;

    /// <summary>
    /// When true, UpdateList shows each card's relation to the current stage's property. UpdateList
    /// clears it when there is no stage info, no reward data, or the stage is below the threshold.
    /// </summary>
    [System.NonSerialized]
    public bool m_bIsShowPropertyRelation = false;

    private Transform m_transEquipModeSlotGroup;


    /// <summary>
    /// Maps Slot1 to Slot8 to their parent transforms. It is filled once in Awake, and Add rejects
    /// duplicate keys.
    /// </summary>
    private Dictionary<NpcEquipSlot, Transform> m_dicNpcSlotParent = new Dictionary<NpcEquipSlot, Transform>();
    /// <summary>
    /// Filled by UpdateList with the first card found for each slot. A slot with no card has no
    /// key, and GetEmptyEquipSlot depends on that.
    /// </summary>
    public Dictionary<NpcEquipSlot, NPCCard> m_dicNpcPartyCard = new Dictionary<NpcEquipSlot, NPCCard>();
    /// <summary>
    /// Holds the character being equipped while equip mode is on, and null otherwise.
    /// </summary>
    [System.NonSerialized]
    public CharKey m_kEquipTarget = null;

    /// <summary>
    /// Holds the cards that OnEquipMode marks, up to two per call; OffEquipMode turns their effect
    /// off and empties the list.
    /// </summary>
    private List<NPCCard> m_listSelectEquipModeNpcCard = new List<NPCCard>();

    private float m_fCellHeightValue = 0.0f;
    private UIGrid gridLockedList;
    private UIGrid gridPartyList;

    /// <summary>
    /// Each locked-slot group covers these slots: the first covers Slot4, the second Slot5 and
    /// Slot6, and the third Slot7 and Slot8.
    /// </summary>
    public static NpcEquipSlot[] FIRST_LOCK_ID = {NpcEquipSlot.Slot4 };
    public static NpcEquipSlot[] SECOND_LOCK_ID = {NpcEquipSlot.Slot5, NpcEquipSlot.Slot6 };
    public static NpcEquipSlot[] THIRD_LOCK_ID = { NpcEquipSlot.Slot7, NpcEquipSlot.Slot8 };
  
    private void Awake()
    {
        gridPartyList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Grid");
        // A cellHeight of 100 with a ratio of 1.2 becomes 120. The locked grid and the equip-mode
        // grid reuse this value so all three rows line up.
        m_fCellHeightValue = gridPartyList.cellHeight * GlobalUtils.GetScreenHeightGapRatio();
        gridPartyList.cellHeight = m_fCellHeightValue;
        gridPartyList.Reposition();

        // The loop steps the enum from Slot1 to Slot8, so these slots must be consecutive enum
        // values.
        for (NpcEquipSlot eSlot = NpcEquipSlot.Slot1; eSlot <= NpcEquipSlot.Slot8; ++eSlot)
        {
            Transform node = GameUtil.FindChildRecursiveType<Transform>(gridPartyList.transform, eSlot.ToString());
            m_dicNpcSlotParent.Add(eSlot, node);
        }

        //조건 달성 시 노출시킬 자리잠금
        gridLockedList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Grid_Locked");
        gridLockedList.cellHeight = m_fCellHeightValue;
        gridLockedList.Reposition();

        // This must run before OffEquipMode, which deactivates the m_transEquipModeSlotGroup set
        // here.
        CreateSlotSelectObject();
        OffEquipMode();
    }



    public void Reposition()
    {
        if (gridPartyList != null)
            gridPartyList.Reposition();
        if (gridLockedList != null)
            gridLockedList.Reposition();
    }



    private void CreateSlotSelectObject()
    {
        UIGrid slotSelectGrid = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Grid_EquipMode");
        slotSelectGrid.cellHeight = m_fCellHeightValue;
        m_transEquipModeSlotGroup = slotSelectGrid.transform;

        // 먼저 모든 오브젝트를 제거 하자.
        while (m_transEquipModeSlotGroup.childCount > 0)
            DestroyImmediate(m_transEquipModeSlotGroup.GetChild(0).gameObject);

        // 현재 활성화 되어있는 장착 슬롯 갯수.
        int nEnableNpcEquipSlotCount = GameUtil.GetEnableNpcEquipMaxCount();
        for (NpcEquipSlot eSlot= NpcEquipSlot.Slot1; eSlot <= NpcEquipSlot.Slot8; ++eSlot)
        {
            GameObject objSlot = null;
            // The slot's enum value is compared with the enabled count. Slots beyond the count get
            // a bare GameObject with no button, so the grid still has a cell for them.
            if ((int)eSlot <= nEnableNpcEquipSlotCount)
            {
                objSlot = GameObject.Instantiate(m_transNpcEquipSlotObject.gameObject) as GameObject;
                objSlot.AddComponent<EquipSlotIcon>().m_eNpcEquipSlot = eSlot;
            }
            else
            {
                objSlot = new GameObject();
            }

            // 기본 셋팅.
            GlobalUtils.SetLayer(objSlot, m_transEquipModeSlotGroup.gameObject.layer);
            objSlot.transform.parent = m_transEquipModeSlotGroup;
            objSlot.transform.localScale = Vector3.one;
            // Each object is named after its slot, as the slot parents under "Grid" are.
            objSlot.name = eSlot.ToString();
        }
        slotSelectGrid.Reposition();
    }

    public void OnEquipMode(CharKey EquipSelectChar)
    {
        PartyStatusPanel.instance.m_bOnEquipMode = true;
        m_transEquipModeSlotGroup.gameObject.SetActive(true);

        // Rebuilds the selectors once when flagged, picking up the current enabled slot count.
        if (m_bNeedSlotSelectObjectRefresh)
        {
            m_bNeedSlotSelectObjectRefresh = false;
            CreateSlotSelectObject();
        }

        m_kEquipTarget = EquipSelectChar;

        // Only the first party card whose genericID matches is marked.
        foreach (var pair in m_dicNpcPartyCard)
        {
            if (pair.Value.charKey.genericID == EquipSelectChar.genericID)
            {
                pair.Value.ShowSelectEffect(true);
                m_listSelectEquipModeNpcCard.Add(pair.Value);

                break;
            }
        }

        // The same character is also marked in the inventory list, so one call can add two cards
        // to the list.
        NPCCard SelectCard = PartyStatusPanel.instance.charInven.FindCardObject(EquipSelectChar.genericID);
        if (SelectCard != null)
        {
            SelectCard.ShowSelectEffect(true);
            m_listSelectEquipModeNpcCard.Add(SelectCard);
        }
    }

    public void OffEquipMode()
    {
        PartyStatusPanel.instance.m_bOnEquipMode = false;
        m_transEquipModeSlotGroup.gameObject.SetActive(false);
        m_kEquipTarget = null;

        // The list is cleared after the effects are turned off; cards already destroyed are skipped.
        for (int i = 0; i < m_listSelectEquipModeNpcCard.Count; ++i)
        {
            if (m_listSelectEquipModeNpcCard[i] != null)
                m_listSelectEquipModeNpcCard[i].ShowSelectEffect(false);
        }
        m_listSelectEquipModeNpcCard.Clear();
    }
   
   /// <summary>
   /// Reads the slot from the clicked object's EquipSlotIcon and passes it, with m_kEquipTarget, to
   /// the panel; m_kEquipTarget is null outside equip mode.
   /// </summary>
   private void OnButtonNpcSlotIcon(GameObject obj)
   {
        NpcEquipSlot eSelectedNpcSlot = obj.GetComponent<EquipSlotIcon>().m_eNpcEquipSlot;
        PartyStatusPanel.instance.OnClickPartyEquip(m_kEquipTarget, eSelectedNpcSlot);
   }
	
    //목록
    public void UpdateList()
    {
        UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();

        // Empty cards are 0.05 smaller on each axis, so a scale of 1 gives 0.95.
        Vector3 vForCharacterScale = new Vector3(scaleX - 0.05f, scaleY - 0.05f, 1f);

        // emptyCard
        foreach (var pair in m_dicNpcSlotParent)
        {
            Transform parent = pair.Value;
            if (parent != null)
            {
                while (parent.childCount > 0)
                    DestroyImmediate(parent.GetChild(0).gameObject);
            }

            GameObject emptyCard = GameObject.Instantiate(m_transEmptyPrefab.gameObject) as GameObject;
            GlobalUtils.SetLayer(emptyCard, grid.gameObject.layer);
            emptyCard.transform.parent = pair.Value;
            emptyCard.transform.localScale = vForCharacterScale; // 기본 카드보다 약간 작게.
            emptyCard.transform.localPosition = Vector3.zero;
        }

        m_dicNpcPartyCard.Clear();

        Vector3 vBaseScale = new Vector3(scaleX, scaleY, 1f);
        // Characters come sorted by equip time, which decides which card wins when two share a
        // slot.
        List<CharKey> SortedCharKeyList = GameFramework.Instance.GetSortedSupplyCharList(CharSortOption.CharEquipTime);
        for (int i = 0; i < SortedCharKeyList.Count; i++)
        {
            CharKey TargetCharKey = SortedCharKeyList[i];
            if (TargetCharKey == null)
                continue;

            RecvNpcData recvNpcData = RecvGlobalValue.GetRecvNpcData(TargetCharKey.genericID);
            if (recvNpcData == null) // 동료 목록에서 매칭 정보를 찾을 수 없다.
                continue;

            /// 파티 포지션 동료만 추가함.
            if (GameUtil.IsPartyEquipGroup(TargetCharKey.genericID, -1) == false)
                continue;

            NPCCard pNPCCard = ((Instantiate(prefab) as Transform).GetComponent<NPCCard>());
            GlobalUtils.SetLayer(pNPCCard.gameObject, grid.gameObject.layer);
            // The name gets the slot's number as a prefix, so a card in a slot with value 3 is
            // named "3_" plus its original name.
            pNPCCard.transform.name = ((int)recvNpcData.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo]).ToString() + "_" + pNPCCard.transform.name;
            pNPCCard.charKey = TargetCharKey;
            pNPCCard.transform.parent = m_dicNpcSlotParent[recvNpcData.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo]];
            pNPCCard.transform.localScale = vBaseScale;
            pNPCCard.transform.localPosition = Vector3.zero;
            pNPCCard.clickHandler = ClickScrollItem;
            pNPCCard.EnableTooltip(false); // 파티원 장착에서 툴팁 막아줌.
            pNPCCard.isEquip = true;

            pNPCCard.UpdateUI();

            if (m_bIsShowPropertyRelation)
            {
                // 플레이할 스테이지가 있고, 기준 스테이지 이후.
                if (UIPanel_StageInfo.instance != null)
                {
                    if (UIPanel_StageInfo.instance.rewardData != null)
                    {
                        // Relations show only from the threshold stage on: with a threshold of 10,
                        // stage 12 shows them and stage 8 hides them. Hiding also clears the flag,
                        // so the remaining cards in this loop take the final else branch.
                        if (RecvGlobalValue.g_iShowStageForPropertyRelation <= (int)UIPanel_StageInfo.instance.rewardData.stageNo)
                        {
                            pNPCCard.ShowPropertyRelation(true,
                                GameUtil.GetStageProperty((int)UIPanel_StageInfo.instance.rewardData.stageNo));
                        }
                        else
                        {
                            pNPCCard.ShowPropertyRelation(false, PropertyType.None);
                            m_bIsShowPropertyRelation = false;
                        }
                    }
                    else
                    {
                        m_bIsShowPropertyRelation = false;
                        pNPCCard.ShowPropertyRelation(false, PropertyType.None);
                    }
                }
                else // 스테이지 보여주면 안됨.
                {
                    m_bIsShowPropertyRelation = false;
                    pNPCCard.ShowPropertyRelation(false, PropertyType.None);
                }
            }
            else
            {
                pNPCCard.ShowPropertyRelation(false, PropertyType.None);
            }

            ScrollItemChar item = (ScrollItemChar)pNPCCard.GetComponent("ScrollItemChar") as ScrollItemChar;
            item.ItemIndex = TargetCharKey.genericID;
            item.ItemTableID = TargetCharKey.TableID;
            // Only the first card for a slot is tracked; later cards for that slot stay in the
            // scene but are not recorded.
            if(!m_dicNpcPartyCard.ContainsKey(recvNpcData.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo]))
            {
                m_dicNpcPartyCard.Add(recvNpcData.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo], pNPCCard);
            }
            // Applies the global ability flag to every card recorded so far, so after the loop all
            // tracked cards match it.
            if (PartyStatusPanel.g_bIsShowAbility)
            {
                ShowCardAbilityPoint(true);
            }
            else
            {
                ShowCardAbilityPoint(false);
            }
            
        }

        //잠금 정보는 서버 데이터로 가져온다.
        Dictionary<NpcEquipSlot, Transform> dicLockedObject = new Dictionary<NpcEquipSlot, Transform>();
        for (NpcEquipSlot eSlot = NpcEquipSlot.Slot1; eSlot <= NpcEquipSlot.Slot8; ++eSlot)
        {
            dicLockedObject.Add(eSlot, null);
        }
        
        UIGrid LockedGrid = transform.Find("Grid_Locked").GetComponent<UIGrid>();
        while (LockedGrid.transform.childCount > 0)
            DestroyImmediate(LockedGrid.transform.GetChild(0).gameObject);

        // A group's locked placeholders are added only when TutorialStart returns false for that
        // group's tutorial.
        if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1))
        {
            SetLockedObject(FIRST_LOCK_ID, RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot, LockedGrid.transform, dicLockedObject);
        }
        if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2))
        {
            SetLockedObject(SECOND_LOCK_ID, RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot, LockedGrid.transform, dicLockedObject);
        }
        if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_3))
        {
            SetLockedObject(THIRD_LOCK_ID, RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot, LockedGrid.transform, dicLockedObject);
        }

        // 예외 처리
        if (dicLockedObject.Count > 0)
        {
            foreach (var pair in dicLockedObject)
            {
                if (pair.Value == null)
                {
                    GameObject empty = new GameObject();
                    empty.name = pair.Key.ToString();
                    empty.transform.parent = LockedGrid.transform;
                    empty.transform.localScale = Vector3.one;
                }
            }

            LockedGrid.Reposition();
        }


        

        grid.Reposition();
    }

    /// <summary>
    /// Creates one locked placeholder per slot in the array, names it after its slot, stores the
    /// unlock stage on its LockedCard, and fills its label from the stage table.
    /// </summary>
    private void SetLockedObject(NpcEquipSlot[] arrLockedEquipSlot, uint iUnlockStage, Transform parent, Dictionary<NpcEquipSlot, Transform> dicLockedObject = null)
    {
        for (int i = 0; i < arrLockedEquipSlot.Length; ++i)
        {
            Transform trans = Instantiate(LockedPrefab) as Transform;
            trans.name = arrLockedEquipSlot[i].ToString();
            GlobalUtils.SetLayer(trans.gameObject, parent.gameObject.layer);
            trans.parent = parent.transform;
            trans.localScale = Vector3.one;

            LockedCard cardPart = trans.gameObject.AddComponent<LockedCard>();
            cardPart.StageNoForUnlockedCard = iUnlockStage;
 
            UILabel lockInfoText = trans.FindChild("Label_UnlockInfo").GetComponent<UILabel>();
            StageData pStageData;
            // When the stage is not in the table, the label stays empty.
            string strLockCondition = string.Empty;
            if (GameFramework.Instance._StageTable.GetData(iUnlockStage, out pStageData))
            {
                // Difficulty 1 maps to enum value 0 and string ID 827. The "[-]" closes the NGUI
                // color tag opened by the difficulty color.
                string strDifficultyName = GameUtil.GetStageDifficultyColor((DungeonDifficulty)(pStageData.iStageDifficulty - 1)) + StringManager.GetUIString((eUIString)(826 + pStageData.iStageDifficulty)) + "[-]";
                string strStageState = pStageData.SpriteString;
                string strUnlockCondition = StringManager.GetUIString(eUIString.UISTRING_UNLOCKED_NPC_CARD);
                strLockCondition = GameUtil.GetLineFeed(string.Format(strUnlockCondition, strDifficultyName, strStageState));
            }
            lockInfoText.text = strLockCondition;
            if (dicLockedObject != null)
            {
                dicLockedObject[arrLockedEquipSlot[i]] = trans;
            }
        }
    }

    //동료 정렬.
    private int SortMainChar(CharKey a, CharKey b)
    {
        // As a comparison, this puts the g_iMainNpc character first and treats all other pairs as
        // equal.
        if (a.genericID == RecvGlobalValue.g_iMainNpc)
        {
            return -1;
        }
        if (b.genericID == RecvGlobalValue.g_iMainNpc)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Opens the status view for the clicked card's genericID, read from its ScrollItemChar.
    /// </summary>
    public void ClickScrollItem(NPCCard obj)
    {
        // 튜토리얼 체크.
        if (charStatus.tutorialCheckOK == false)
            return;

        if (obj == null)
            return;
        
        //튜토리얼 체크.
        if (charStatus.tutorialCheckOK == false)
            return;

        ScrollItemChar other = obj.GetComponent<ScrollItemChar>();
        charStatus.ShowUI_Status_Party(other.ItemIndex);
    }

    //스크롤 뷰에 타겟이 되는 데이터 하이라이트.
    public void HighlightItem(ItemKey item)
    {
        // Spawns an effect particle on the first child item whose ItemIndex matches the item's
        // genericID and parents the particle to this object.
        foreach (ScrollItemChar other in GetComponentsInChildren<ScrollItemChar>())
        {
            if (other.ItemIndex == item.genericID)
            {
                Transform particle = ObjectManager.instance.CreateParticle
                (charStatus.charEquipEffect, other.transform.position, other.transform.rotation, null, true, LayerMask.NameToLayer("PickMark"));
                particle.parent = transform;

                break;
            }
        }
    }

	//장착 대상인 카드 선택 이펙트 출력(스크롤 뷰에 타겟이 되는 데이터 하이라이트).
	public void ShowCardSelectMark(List<CharKey> charKeyList)
    {
        foreach (NPCCard other in GetComponentsInChildren<NPCCard>())
        {
            bool selected = false;

            if (charKeyList != null)
            {
                foreach (CharKey item in charKeyList)
                {
                    if (item == other.charKey)
                    {
                        selected = true;
                        break;
                    }
                }
            }
        }
    }


    public void ShowCardEquipMark(bool show)
    {
        foreach (NPCCard other in GetComponentsInChildren<NPCCard>())
        {
        }
    }

    /// <summary>
    /// Ability values are refreshed only when showing; hiding just turns the display off.
    /// </summary>
    public void ShowCardAbilityPoint(bool isShow)
    {
        foreach (var pair in m_dicNpcPartyCard)
        {
            if (isShow)
            {
                pair.Value.Set_NPCAbility();
            }
            pair.Value.Show_NPCAbility(isShow);
        }
    }

    /// <summary>
    /// Looks from Slot1 up to the enabled slot count for the first slot with no card. With cards in
    /// Slot1 and Slot2 and a count of 4, it returns Slot3's selector icon. Inactive children are
    /// searched too, since the selector group may be hidden; the result is null when every enabled
    /// slot is filled.
    /// </summary>
    public EquipSlotIcon GetEmptyEquipSlot()
    {
        EquipSlotIcon emptyEquipSlotIcon = null;

        NpcEquipSlot eEmptySlot = NpcEquipSlot.NonEquip;
        for (NpcEquipSlot eSlot = NpcEquipSlot.Slot1, eMaxSlot = (NpcEquipSlot)GameUtil.GetEnableNpcEquipMaxCount(); eSlot <= eMaxSlot; ++eSlot)
        {
            if (!m_dicNpcPartyCard.ContainsKey(eSlot))
            {
                eEmptySlot = eSlot;
                break;
            }
        }

        if (eEmptySlot != NpcEquipSlot.NonEquip)
        {
            EquipSlotIcon[] emptyEquipSlotIconList = m_transEquipModeSlotGroup.GetComponentsInChildren<EquipSlotIcon>(true);
            for (int i = 0; i < emptyEquipSlotIconList.Length; ++i)
            {
                if (emptyEquipSlotIconList[i].m_eNpcEquipSlot == eEmptySlot)
                {
                    emptyEquipSlotIcon = emptyEquipSlotIconList[i];
                    break;
                }
            }
        }

        return emptyEquipSlotIcon;
    }


    /// <summary>
    /// Returns null when no card is recorded for the slot.
    /// </summary>
    public RecvNpcData GetRecvNpcDataFromEquipSlot(NpcEquipSlot eNpcEquipSlot)
    {
        RecvNpcData reatlRecvNpcData = null;

        if (m_dicNpcPartyCard.ContainsKey(eNpcEquipSlot))
        {
            reatlRecvNpcData = RecvGlobalValue.GetRecvNpcData(m_dicNpcPartyCard[eNpcEquipSlot].charKey.genericID);
        }

        return reatlRecvNpcData;
    }

    /// <summary>
    /// Returns null when no card is recorded for the slot.
    /// </summary>
    public CharKey GetCharkeyFromEquipSlot(NpcEquipSlot eNpcEquipSlot)
    {
        CharKey character = null;

        if (m_dicNpcPartyCard.ContainsKey(eNpcEquipSlot))
        {
            character = m_dicNpcPartyCard[eNpcEquipSlot].charKey;
        }

        return character;
    }

    public void ShowEquipedNPCCardProperty(bool isShow)
    {
        // Needs UIPanel_StageInfo.instance and its rewardData; UpdateList clears the flag whenever
        // either is missing.
        if (this.m_bIsShowPropertyRelation)
        {
            foreach (var pair in m_dicNpcPartyCard)
            {
                pair.Value.ShowPropertyRelation(isShow, GameUtil.GetStageProperty((int)UIPanel_StageInfo.instance.rewardData.stageNo));
            }
        }
    }







    /// <summary>
    /// The scale given to party cards; empty cards use these values minus 0.05.
    /// </summary>
    private float scaleX = 1f;
    private float scaleY = 1f;
    /// <summary>
    /// Set to true to make the next OnEquipMode rebuild the slot selectors.
    /// </summary>
    [System.NonSerialized]
    public bool m_bNeedSlotSelectObjectRefresh = false;
}
