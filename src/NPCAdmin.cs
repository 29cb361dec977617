/*
 * Runs a character management screen with a row of category tabs and one panel per tab, plus a 3D
 * model view of the selected character with grade and property effects. Static fields carry the
 * target character, the tab to open, the next panel and a caller object between screens, so they
 * outlive each instance. Awake finds the tabs, panels and render nodes and reads the open
 * thresholds, and Start opens the reserved or first tab. A deferred request then fetches
 * upgrade-rate event data, which feeds the active Upgrade panel and the event label. Choosing a
 * locked tab falls back to the Upgrade tab and shows a message naming the unlock condition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class NPCAdmin : MonoBehaviour {
    /// <summary>
    /// Object that receives GotoPartyStatus or RefreshNPCList when the screen closes; CloseNextOpen
    /// clears it after use.
    /// </summary>
    public static GameObject readyObject;
    /// <summary>
    /// Character whose data every tab panel and the model view show; Awake fills it with the main
    /// NPC from the supply list when it is null on entry.
    /// </summary>
    public static CharKey reservedTargetKey;
    /// <summary>
    /// Screen to open after this one closes; CloseNextOpen branches on it and resets it to None.
    /// </summary>
    public static PanelType  nextPanel;
    public static NPCAdmin instance;

    public GameObject m_objNpcCardPrefab;
    public GameObject m_objItemCardPrefab;
    public Transform[] GradeEffectPrefab;
    public Transform[] GradeFrameEffectPrefab;
    public Transform m_transHighGradeEffectPrefab;
    public Color m_colorAbilityDefault;
    /// <summary>
    /// Count works as "no reservation", so Start opens tab 0; any other value is remembered across
    /// openings because the field is static.
    /// </summary>
    public static NPCAdminCategory reservCategory = NPCAdminCategory.Count;

    /// <summary>
    /// Holds the UICamera generic event handler that was active before this screen, so OnDestroy
    /// can put it back.
    /// </summary>
    GameObject m_kOldgenericEventHandler;
    public ModelObjectClickFunc modelObjectClickFunc;

    Transform Group_Category;
    Transform Group_Panel;
    /// <summary>
    /// Tab buttons and panels share an index per category, so index i of one array always pairs
    /// with index i of the other.
    /// </summary>
    GameObject[] Arr_Category;
    public GameObject[] Arr_Panel;

    #region Tutorial
    public GameObject guide_prefab;
    public bool isTutorial = false;
    public GameResultGuide tutorial_guide;
    #endregion
    public bool onTabClick = false;

    //튜토리얼 중 파티 카드화면에서 던전가기 버튼 누를 때
    public static bool isPartyStatusTutorialCloseNextGotoDungeon = false;
    public static bool m_bNeedModelRefresh = false;
    /// <summary>
    /// Cached upgrade-rate event data; while it is non-null, Send_Packet_EventSelect sends no new
    /// request.
    /// </summary>
    public RecvEventData m_kUpgradeEventData = null;

    public GameObject EvolutionResultPanel_Prefab;

    Transform m_transGroup3DObject;
    Transform m_transRenderObjectPosition;
    [NonSerialized]
    public scRenderEvent m_kRenderEvent;
    Transform m_transGradeEffectPosition;
    Transform m_transGradeEffectFramePos;
    UISprite m_spriteHighGrade;
    Transform m_transHighGradeEffectPos;
    GameObject m_objMainNpcSprite;
    [NonSerialized]
    public Camera m_objModelCamera;
    Camera m_objEffectCamera;
    /// <summary>
    /// Camera z distance from the scene setup, used by ResetCamera as a per-unit factor.
    /// </summary>
    float m_fModelCameraDefaultPosZ;
    UISprite m_spritePropertyBG;
    Transform objUpgradeEvent;
    UILabel labelEventRate;
    /// <summary>
    /// Table ID of the model currently shown; Reset3DRender skips reloading when asked for the same
    /// ID.
    /// </summary>
    int m_iModelTableID;
    [NonSerialized]
    public int m_iEnchantOpenStage;
    [NonSerialized]
    public int m_iSkillUpOpenStage;
    [NonSerialized]
    public int m_iRebirthOpenGrade;

    #region Instance Management.
    void Awake() {
        // A second copy destroys its own GameObject and stops here, leaving the static instance
        // with the live screen.
        if (NPCAdmin.instance != null) {
            Destroy(this.gameObject);
            return;
        }
        NPCAdmin.instance = this;

        // Fallback target: the first supply entry whose generic ID equals the main NPC ID. If none
        // matches, the key stays null.
        if (NPCAdmin.reservedTargetKey == null) {
            List<CharKey> supplyCharList = GameFramework.Instance.supplyCharList;
            for (int i = 0; i < supplyCharList.Count; i++) {
                if (supplyCharList[i].genericID == RecvGlobalValue.g_iMainNpc) {
                    reservedTargetKey = supplyCharList[i];
                    break;
                }
            }
        }

        Group_Category = transform.FindChild("Group_Category");
        Group_Panel = transform.FindChild("Group_Panel");

        Arr_Category = new GameObject[6];
        Arr_Panel = new GameObject[6];

        // Child names follow "<index>_Button_<enum name>" and "<index>_Panel_<enum name>", e.g.
        // "0_Button_Upgrade"; a missing child throws on .gameObject. Everything starts hidden, and
        // SetCategory and OnButtonCategory reveal the needed parts.
        for (NPCAdminCategory i = NPCAdminCategory.Upgrade; i < NPCAdminCategory.Count; i++) {
            Arr_Category[(int)i] = Group_Category.FindChild(((int)i).ToString() + "_Button_" + i.ToString()).gameObject;
            Arr_Category[(int)i].SetActive(false);
            Arr_Panel[(int)i] = Group_Panel.FindChild(((int)i).ToString() + "_Panel_" + i.ToString()).gameObject;
            Arr_Panel[(int)i].SetActive(false);
        }

        m_transGroup3DObject = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DObject");
        m_objModelCamera = GameUtil.FindChildRecursiveType<Camera>(transform, "Group_3DObject/Group_3DRender/Camera");
        if (m_objModelCamera != null) {
            m_fModelCameraDefaultPosZ = m_objModelCamera.transform.localPosition.z;
        }
        m_objEffectCamera = GameUtil.FindChildRecursiveType<Camera>(transform, "Group_3DObject/Camera_3dObjectBackground");
        m_transRenderObjectPosition = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DObject/Group_3DRender/Position");
        m_kRenderEvent = GameUtil.FindChildRecursiveType<scRenderEvent>(transform, "Group_3DObject/Group_PartyImage/Sprite_3DRender");
        m_transGradeEffectPosition = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DObject/Group_PartyImage/GradeEffectPos");
        m_transGradeEffectFramePos = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DObject/Group_PartyImage/GradeEffectPos_1");
        m_spriteHighGrade = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_3DObject/Group_PartyImage/Sprite_HighGrade");
        m_transHighGradeEffectPos = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DObject/Group_PartyImage/HighGradeEffectPos");
        m_spritePropertyBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_3DObject/Group_Background/Sprite_Property");

        Transform transform_MainCharacterSpritePrefab = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DObject/MainCharSpriteLayer");
        if (transform_MainCharacterSpritePrefab != null) {
            m_objMainNpcSprite = transform_MainCharacterSpritePrefab.gameObject;
        }

        // SetLabelString and SetUpgradeRateUI both depend on this event group, so it must be found
        // before SetLabelString runs at the end of Awake.
        objUpgradeEvent = m_transGroup3DObject.transform.FindChild("Group_Event/Group_UpgradeEvent");
        labelEventRate = GameUtil.FindChildRecursiveType<UILabel>(objUpgradeEvent, "Label_UpgradeRate");

        // A non-positive configured value falls back to the forced-tutorial stage, so the open
        // stage is never left at zero or below when that fallback is positive.
        m_iSkillUpOpenStage = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SKILLUP_OPEN_STAGE_NO);
        if (m_iSkillUpOpenStage <= 0) {
            m_iSkillUpOpenStage = RecvGlobalValue.g_iForceTutorialStageForSkillLevelUp;
        }

        m_iEnchantOpenStage = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_ENCHANT_OPEN_STAGE_NO);
        if (m_iEnchantOpenStage <= 0) {
            m_iEnchantOpenStage = RecvGlobalValue.g_iForceTutorialStageForNpcEnchant;
        }

        // Without a positive configured value, rebirth (the Compose tab) opens at grade 4.
        m_iRebirthOpenGrade = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Rebirth_MinGrade);
        if (m_iRebirthOpenGrade <= 0) {
            m_iRebirthOpenGrade = 4;
        }

        SetLabelString();
    }

    /// <summary>
    /// Tabs 0 and 1 are always visible; the others depend on reservedTargetKey and stage progress,
    /// so this must run with a non-null target. The grid is repositioned afterwards so hidden tabs
    /// leave no gaps.
    /// </summary>
    public void SetCategory() {
        Arr_Category[0].SetActive(true);
        Arr_Category[1].SetActive(true);

        if (Arr_Category[(int)NPCAdminCategory.LevelExpends] != null)
        {
            bool bMaxGrade = GameUtil.IsServiceMaxGrade(NPCAdmin.reservedTargetKey);
            bool bMaxEnchant = GameUtil.IsMaxEnchant(NPCAdmin.reservedTargetKey);
            //기본 제한 강화 5.
            bool bMaxLevelExpandCount = NPCAdmin.reservedTargetKey.iLevelExpandCount >= 5;
            bool bMaxLevel = GameUtil.IsMaxLevel(NPCAdmin.reservedTargetKey);
            bool activeEvolution = false;
            if (bMaxEnchant && bMaxLevel && bMaxGrade && !bMaxLevelExpandCount)
            {
                //최고등급 && 최고 레벨 && 최고증폭 && 수련가능
                activeEvolution = true;
            }

            Arr_Category[(int)NPCAdminCategory.LevelExpends].SetActive(activeEvolution);
        }

        if (Arr_Category[(int)NPCAdminCategory.Enchant] != null) {            
            // Strictly greater than: with an open stage of 10, last stage 10 keeps the tab hidden
            // and 11 shows it. OnButtonCategory uses the matching <= test to lock it.
            if (GameFramework.Instance.GetLastStage() > m_iEnchantOpenStage) {
                Arr_Category[(int)NPCAdminCategory.Enchant].SetActive(true);
            } else {
                Arr_Category[(int)NPCAdminCategory.Enchant].SetActive(false);
            }
        }

        if (Arr_Category[(int)NPCAdminCategory.SkillLevelUp] != null) {
            if (GameFramework.Instance.GetLastStage() > m_iSkillUpOpenStage) {
                Arr_Category[(int)NPCAdminCategory.SkillLevelUp].SetActive(true);
            } else {
                Arr_Category[(int)NPCAdminCategory.SkillLevelUp].SetActive(false);
            }
        }

        if (Arr_Category[(int)NPCAdminCategory.Compose] != null) {
            if (NPCAdmin.reservedTargetKey.grade >= m_iRebirthOpenGrade) {
                Arr_Category[(int)NPCAdminCategory.Compose].SetActive(true);
            } else {
                Arr_Category[(int)NPCAdminCategory.Compose].SetActive(false);
            }
        }

        UIGrid gridCategory = Group_Category.GetComponent<UIGrid>();
        if (gridCategory != null) {
            gridCategory.Reposition();
        }
    }
    #endregion

    /// <summary>
    /// Always clears the previous grade effects, the high-grade sprite and the property background
    /// first. A null key therefore leaves a blank frame, and a non-null key rebuilds the effects
    /// for its grade.
    /// </summary>
    public void Set3DSprites(CharKey charKey) {
        m_objMainNpcSprite.SetActive(false);
        while (m_transGradeEffectFramePos.childCount > 0) {
            DestroyImmediate(m_transGradeEffectFramePos.GetChild(0).gameObject);
        }
        while (m_transGradeEffectPosition.childCount > 0) {
            DestroyImmediate(m_transGradeEffectPosition.GetChild(0).gameObject);
        }
        // Grade 0 is passed to reset the high-grade sprite before any character is applied.
        GameUtil.GetPartyInfoHighGradeSpriteName(m_spriteHighGrade, 0);
        while (m_transHighGradeEffectPos.childCount > 0) {
            DestroyImmediate(m_transHighGradeEffectPos.GetChild(0).gameObject);
        }
        GameUtil.SetUISprite(m_spritePropertyBG, TypeUtil.GetPropertyCharInfoBackground(PropertyType.None));

        if (charKey == null) {
            return;
        }

        bool isMainNpc = RecvGlobalValue.g_iMainNpc == charKey.genericID;
        m_objMainNpcSprite.SetActive(isMainNpc);

        while (m_transGradeEffectPosition.childCount > 0) {
            DestroyImmediate(m_transGradeEffectPosition.GetChild(0).gameObject);
        }
        // The grade indexes the prefab arrays directly, so each array needs an entry for every
        // grade a character can have; null entries mean no effect for that grade.
        if (GradeEffectPrefab[charKey.grade] != null) {
            ObjectManager.instance.CreateParticle(GradeEffectPrefab[charKey.grade], m_transGradeEffectPosition.position, Quaternion.identity, m_transGradeEffectPosition, false, m_transGradeEffectPosition.gameObject.layer);
        }
        if (GradeFrameEffectPrefab[charKey.grade] != null) {
            ObjectManager.instance.CreateParticle(GradeFrameEffectPrefab[charKey.grade], m_transGradeEffectFramePos.position, Quaternion.identity, m_transGradeEffectFramePos, false, m_transGradeEffectFramePos.gameObject.layer);
        }

        GameUtil.GetPartyInfoHighGradeSpriteName(m_spriteHighGrade, charKey.grade);
        while (m_transHighGradeEffectPos.childCount > 0) {
            DestroyImmediate(m_transHighGradeEffectPos.GetChild(0).gameObject);
        }
        // The high-grade particle depends on whether the sprite call above left the sprite enabled
        // for this grade.
        if (m_spriteHighGrade.enabled && m_transHighGradeEffectPrefab != null) {
            ObjectManager.instance.CreateParticle(m_transHighGradeEffectPrefab, m_transHighGradeEffectPos.position, Quaternion.identity, m_transHighGradeEffectPos, false, m_transHighGradeEffectPos.gameObject.layer);
        }

        GameUtil.SetUISprite(m_spritePropertyBG, TypeUtil.GetPropertyCharInfoBackground(charKey.attribute));
    }

    /// <summary>
    /// Restarts the idle animation on every Animation component under the model root.
    /// </summary>
    void SetModelAnimation() {
        foreach (Animation modelAnimation in m_transRenderObjectPosition.GetComponentsInChildren<Animation>()) {
            SceneMain.NormalIdleFindAndPlay(modelAnimation);
        }
    }

    /// <summary>
    /// Returns false when the ID equals the current one, or when the unique data, prefab or Entity
    /// cannot be found. The ID is stored before loading, so a later call with the same ID returns
    /// false without retrying. Because the field starts at 0, a first call with the default tableID
    /// also returns false.
    /// </summary>
    public bool Reset3DRender(string prefabName, int tableID = 0) {
        if (m_iModelTableID == tableID) {
            return false;
        }
        m_iModelTableID = tableID;

        while (m_transRenderObjectPosition.childCount > 0) {
            DestroyImmediate(m_transRenderObjectPosition.GetChild(0).gameObject);
        }

        NpcUniqueData npcUnique = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(tableID));
        if (npcUnique == null) { return false; }

        GameObject modelPrefab = null;
        // Without asset bundles the prefab comes from a Resources path; with bundles it comes from
        // the bundle named "UNIT_" plus the unique data's bundle address.
        if (!GlobalVersionDefine.g_bIsUseBundle) {
            string resourcePath = "Prefeb/Unit/NPC/" + npcUnique.strBundleAddress + "/" + prefabName;
            modelPrefab = ResourceManager.Load<GameObject>(resourcePath, false);
        } else {
            modelPrefab = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + npcUnique.strBundleAddress, prefabName, false);
        }
        if (modelPrefab == null) { return false; }

        Entity prefabEntity = modelPrefab.GetComponent<Entity>();
        if (prefabEntity == null) { return false; }

        // These changes are made on the loaded prefab before Instantiate, so the clone starts with
        // its Entity and NavMeshAgent disabled and never acts as a live unit.
        prefabEntity.enabled = false;
        prefabEntity.TableID = tableID;
        prefabEntity.GetComponent<NavMeshAgent>().enabled = false;

        Entity modelEntity = Instantiate(prefabEntity, Vector3.zero, Quaternion.identity) as Entity;
        if (modelEntity == null) { return false; }

        modelEntity.gameObject.SetActive(true);
        modelEntity.transform.parent = m_transRenderObjectPosition;
        modelEntity.transform.localPosition = Vector3.zero;
        modelEntity.transform.localRotation = Quaternion.identity;
        // Moving the clone under the render anchor resets local placement, and the prefab's own
        // scale is kept.
        modelEntity.transform.localScale = prefabEntity.transform.localScale;

        SceneMain.NormalIdleFindAndPlay(modelEntity.GetComponentInChildren<Animation>());

        // The high-grade effect follows reservedTargetKey's grade, not the character behind
        // tableID, so both should refer to the same character.
        if (reservedTargetKey.grade >= 5) {
            GameUtil.AttachHighGradeFX(modelEntity, true);
        }

        m_kRenderEvent.Reset();

        Color propertyColor = TypeUtil.GetPropertyColor(npcUnique.ePropertyType);
        GlobalUtils.SetPatternColor(modelEntity.transform, propertyColor);
        GlobalUtils.ShaderRefresh(modelEntity.transform);
        // Moving the model onto the anchor's layer makes only the model camera render it.
        NGUITools.SetLayer(modelEntity.gameObject, m_transRenderObjectPosition.gameObject.layer);

        float viewerScale = npcUnique.fViwerPartyScale;
        // Scale is applied to the anchor, not the model, so one uniform factor from the unique
        // data sizes whatever is attached there.
        m_transRenderObjectPosition.localScale = new Vector3(viewerScale, viewerScale, viewerScale);
        return true;
    }

    /// <summary>
    /// Scales the model camera's distance by the UI camera's orthographic size. With a default z of
    /// -10 and a size of 1.5 the camera goes to z = -15. Returns false, changing nothing, if no UI
    /// camera exists for layer "UI_0".
    /// </summary>
    public bool ResetCamera() {
        UICamera uiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI_0"));
        if (uiCamera == null) { return false; }

        Vector3 modelCameraPosition = m_objModelCamera.transform.localPosition;
        modelCameraPosition.z = m_fModelCameraDefaultPosZ * uiCamera.camera.orthographicSize;
        m_objModelCamera.transform.localPosition = modelCameraPosition;
        m_objEffectCamera.transform.position = uiCamera.transform.position;
        return true;
    }

    // Use this for initialization
    void Start() {
        // Saved here and restored in OnDestroy, because Update keeps taking over the global
        // handler while the screen lives.
        m_kOldgenericEventHandler = GlobalUtils.g_kOldgenericEventHandler;

        PanelTitle.ShowPanelTitle(PanelType.PartyStatus, false, OnButtonClose, -1);
        GameFramework.Instance.Panel_add(gameObject);
        if (reservCategory != NPCAdminCategory.Count)
        {
            // Reopens the tab reserved by an earlier visit or by a caller; a locked reservation
            // still falls through to the Upgrade tab in OnButtonCategory.
            OnButtonCategory(Arr_Category[(int)reservCategory]);
        }
        else
        {
            OnButtonCategory(Arr_Category[0]);
        }
        // The request waits until the end of the first frame, after Start has opened the initial
        // tab.
        StartCoroutine(Co_Send_Packet_EventSelect());
    }

    //업그레이드 확률 업 패킷
    IEnumerator Co_Send_Packet_EventSelect()
    {
        yield return new WaitForEndOfFrame();
        Send_Packet_EventSelect();
    }

    void Send_Packet_EventSelect()
    {
        // Sends only when no event data is cached yet and the game runs with networking; FLAG 1 is
        // sent unchanged in the request body.
        if (m_kUpgradeEventData == null && GlobalVersionDefine.g_bIsNetwork)
        {
            string strPacket = new JSONObject
                {
                    {"USERKEY", RecvGlobalValue.g_iUserID},
                    {"USERDB", (long)RecvGlobalValue.g_iUserDBID},
                    {"FLAG", 1}
                }.ToString();

            WebPacketModule.kInst.SendPacket("Packet_EventSelect", strPacket, Recv_Packet_EventSelect, Recv_Packet_EventSelect_Fail, true, true);
        }
    }

    void Recv_Packet_EventSelect(string packet)
    {
        JSONObject jsonObj = JSONObject.Parse(packet);
        Debug.Log(packet);

        if(jsonObj != null)
        {
            // Each entry that has a multiplication_rate replaces the cached data, so when several
            // entries qualify, the last one wins. Entries without a rate are skipped.
            if (jsonObj.ContainsKey("multiplication_event"))
            {
                JSONArray multiArray = jsonObj.GetArray("multiplication_event");
                for(int i=0; i<multiArray.Length; i++)
                {
                    JSONObject multi = multiArray[i].Obj;

                    if (multi == null) continue;

                    if (!multi.ContainsKey("multiplication_rate")) continue;

                    m_kUpgradeEventData = new RecvEventData();
                    m_kUpgradeEventData.g_fEventPer = (float)multi.GetNumber("multiplication_rate");
                    m_kUpgradeEventData.g_tStartDate = DateTime.Parse(multi.GetString("event_start_date"));
                    m_kUpgradeEventData.g_tEndDate = DateTime.Parse(multi.GetString("event_end_date"));

                }
            }

            // The Upgrade panel is told to refresh only when it is currently shown; otherwise it
            // reads the cached data when it next opens.
            if (Arr_Panel[(int)NPCAdminCategory.Upgrade].activeInHierarchy)
                Arr_Panel[(int)NPCAdminCategory.Upgrade].SendMessage("UpdateUpgradeDescription", SendMessageOptions.DontRequireReceiver);

            SetUpgradeRateUI();
        }
    }

    /// <summary>
    /// On failure the send is handed to the framework retry mechanism; the response string is not
    /// used.
    /// </summary>
    void Recv_Packet_EventSelect_Fail(string packet)
    {
        GameFramework.Instance.RetryCall(Send_Packet_EventSelect);
    }

    // Update is called once per frame
    void Update() {
        // Reasserted each frame so this screen keeps receiving generic UI events even if another
        // object takes the handler.
        UICamera.genericEventHandler = this.gameObject;
    }

    void OnDestroy () {
        UICamera.genericEventHandler = m_kOldgenericEventHandler;
        // This is cleared only when this copy is the live screen, so destroying a duplicate
        // keeps the live screen's reference.
        if (NPCAdmin.instance == this) {
            NPCAdmin.instance = null;
        }

        m_kUpgradeEventData = null;
    }

    /// <summary>
    /// Walks all tabs: the clicked one becomes the reserved category and is shown with the target
    /// key, and the rest are switched off. A locked tab jumps to NotOpenCategoryNextUpgrade, which
    /// selects Upgrade by calling this method again, so the early return leaves no tabs
    /// half-updated.
    /// </summary>
    void OnButtonCategory(GameObject obj) {
        onTabClick = true;
        for (int i = 0; i < Arr_Category.Length; i++) {
            if (Arr_Category[i] == obj) {
                reservCategory = (NPCAdminCategory)i;
                // Index 3 is locked by the skill-up open stage, index 2 by the enchant open stage
                // and index 4 by the rebirth grade. A null target always locks index 4.
                if ((i == 3) && (GameFramework.Instance.GetLastStage() <= m_iSkillUpOpenStage)) {
                    NotOpenCategoryNextUpgrade();
                    return;
                }
                if ((i == 2) && (GameFramework.Instance.GetLastStage() <= m_iEnchantOpenStage)) {
                    NotOpenCategoryNextUpgrade();
                    return;
                }
                if ((i == 4) && ((NPCAdmin.reservedTargetKey != null && NPCAdmin.reservedTargetKey.grade < m_iRebirthOpenGrade) || NPCAdmin.reservedTargetKey == null)) {
                    NotOpenCategoryNextUpgrade();
                    return;
                }
                Arr_Category[i].GetComponent<UIToggle>().value = true;
                Arr_Panel[i].SetActive(true);
                Arr_Panel[i].SendMessage("ShowPanel", reservedTargetKey, SendMessageOptions.DontRequireReceiver);
            } else {
                Arr_Category[i].GetComponent<UIToggle>().value = false;
                Arr_Panel[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The locked category is copied before OnButtonCategory changes reservCategory to Upgrade.
    /// That saved value picks the message and the value put into its {0} placeholder.
    /// </summary>
    void NotOpenCategoryNextUpgrade() {
        string strMessage = string.Empty;
        string strOpenLimit = string.Empty;

        NPCAdminCategory lockedCategory = reservCategory;
        OnButtonCategory(Arr_Category[(int)NPCAdminCategory.Upgrade]);
        switch (lockedCategory) {
            case NPCAdminCategory.Compose:
                strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTYSTATUS_REBIRTH_LOCKED);
                strOpenLimit = m_iRebirthOpenGrade.ToString();
                break;
            case NPCAdminCategory.Enchant:
                strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTYSTATUS_ENCHANT_LOCKED);
                StageData enchantOpenStageData;
                // If the stage table has no entry for the open stage, the placeholder is filled
                // with an empty string.
                if (GameFramework.Instance._StageTable.GetData((uint)m_iEnchantOpenStage, out enchantOpenStageData)) {
                    strOpenLimit = enchantOpenStageData.SpriteString;
                }
                break;
            case NPCAdminCategory.SkillLevelUp:
                strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_PARTYSTATUS_SKILLUP_LOCKED);
                StageData skillLevelUpOpenStageData;
                if (GameFramework.Instance._StageTable.GetData((uint)m_iSkillUpOpenStage, out skillLevelUpOpenStageData)) {
                    strOpenLimit = skillLevelUpOpenStageData.SpriteString;
                }
                break;
        }

        string strComentsFull = string.Format(strMessage, strOpenLimit);
        DynamicUIManager.ShowMessageBox(strComentsFull, eMessageBox.MSG_TYPE_OK, null, null);
    }

    #region Button Click Evnets & Methods
    void OnButtonModelObject() {
        if (modelObjectClickFunc != null) {
            modelObjectClickFunc();
        }
    }

    /// <summary>
    /// Clears the global refresh flag before requesting fresh NPC data; the callback, if any, is
    /// passed on to the request.
    /// </summary>
    public void NpcReLoad(PacketLogicCallbackFun func = null) {
        RecvGlobalValue.g_bNeedRefreshInfo = false;
        CommonWebPacketProcess.kInst.Send_Packet_CharInfo_OnlyNpc(func);
    }

    /// <summary>
    /// Builds display stats from the character's table ID, level, enchant and expand count. Float
    /// stats are truncated by the int casts, so 1234.9 HP shows as 1234. Returns null for a null
    /// key or missing data.
    /// </summary>
    public static TroopData GetTroopData(CharKey charKey) {
        if (charKey == null) { return null; }

        TroopData result = null;

        NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, charKey.iLevel, charKey.enchant, charKey.iLevelExpandCount, false, null, true);
        if (npcData == null) { return null; }

        NpcUniqueData npcUnique = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (npcUnique == null) { return null; }

        result = new TroopData();
        result.level = charKey.iLevel;
        result.hp = (int)npcData.fMaxHP;
        result.mp = (int)npcData.fMaxMP;

        result.strAttackSpeed = npcUnique.strAttackSpeed;

        result.fAttackPointPhysical = (int)npcData.fAttackPointPhysical;
        result.fDefencePointPhysical = (int)npcData.fDefencePointPhysical;
        result.fAttackPointMagical = (int)npcData.fAttackPointMagical;
        result.fDefencePointMagical = (int)npcData.fDefencePointMagical;

        result.propertyType = npcUnique.ePropertyType;
        result.propertyValue = (int)npcUnique.fPropertyValue;

        return result;
    }

    /// <summary>
    /// Shows the new value plus a signed difference. With original 1200 and new 1350, the label
    /// reads "1,350" and the extra label "+150"; with equal values it reads "1,200" and the extra
    /// label is empty. Convert.ToInt32 rounds to nearest instead of truncating, and "N0" adds
    /// culture group separators.
    /// </summary>
    public void SetAbilityLabelString(UILabel label, UILabel label_addPoint, float originValue, float addValue, float MaxLevel = 0) {
        if (label != null && label_addPoint != null) {
            float compose = addValue - originValue;

            if (compose == 0f) {
                label.text = System.Convert.ToInt32(originValue).ToString("N0");
                label_addPoint.text = string.Empty;
            } else if (compose > 0) {
                label.text = System.Convert.ToInt32(addValue).ToString("N0");
                label_addPoint.text = "+" + System.Convert.ToInt32(compose).ToString("N0");
            } else {
                label.text = System.Convert.ToInt32(addValue).ToString("N0");
                label_addPoint.text = System.Convert.ToInt32(compose).ToString("N0");
            }
        }

        // A positive MaxLevel appends a limit, so a value of 30 with MaxLevel 60 becomes "30/60".
        if (MaxLevel > 0f) {
            label.text += "/" + System.Convert.ToInt32(MaxLevel).ToString("N0");
        }
    }

    /// <summary>
    /// Decides where to go after closing, based on the static nextPanel and readyObject. Every path
    /// that returns ends with nextPanel set to None.
    /// </summary>
    void CloseNextOpen()
    {
        PanelTitle.HidePanelTitle();
        if (nextPanel == PanelType.PartyStatus)
        {
            //조각 합성 테스트를 위해 튜토리얼 모드로 들어왔는데 강화 트리거에 부딪치는 경우에 생기는 문제에 대응
            if (isTutorial && reservCategory == NPCAdminCategory.Enchant)
            {
                PartyStatusPanel.visiblePartyKey = null;
                nextPanel = PanelType.None;
                return;
            }

            // Tutorial and refresh flags are moved from this screen's statics to
            // PartyStatusPanel's, so each is consumed once.
            if (isPartyStatusTutorialCloseNextGotoDungeon)
            {
                isPartyStatusTutorialCloseNextGotoDungeon = false;

                PartyStatusPanel.TutorialEndNextGotoDungeonFlag = true;
            }

            if (m_bNeedModelRefresh)
            {
                m_bNeedModelRefresh = !m_bNeedModelRefresh;
                PartyStatusPanel.m_bNeedModelRefresh = true;
            }


            // With no caller object the screen closes, clears the title stack and opens the next
            // panel directly. Otherwise the caller is told to go to party status after two dungeon
            // map title entries are pushed.
            if (readyObject == null)
            {
                GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
                PanelTitle.ListClear();
                PartyStatusPanel.visiblePartyKey = reservedTargetKey;
                SceneMain.OpenPanel(nextPanel);
            }
            else
            {
                GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
                
                for (int i = 0; i < 2; i++)
                {
                    PanelTitle.ListDungeonMap();
                }
                
                PartyStatusPanel.visiblePartyKey = reservedTargetKey;
                readyObject.SendMessage("GotoPartyStatus");
                readyObject = null;
            }
        }
        else if (nextPanel == PanelType.PartyStatus_Info)
        {
            if (DungeonMapPanel.instance == null)
            {
                PanelTitle.ListDungeonMap();
            }
            PartyStatusPanel.visiblePartyKey = reservedTargetKey;
            GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            readyObject.SendMessage("GotoPartyStatus");
            readyObject = null;
        }
		else if (nextPanel == PanelType.DungeonStageInfo || GameFramework.Instance.IsGuildDungeon)
		{
            GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
            if (readyObject != null)
            {
                readyObject.SendMessage("RefreshNPCList");
            }
            readyObject = null;
		}
        else if (nextPanel == PanelType.None && readyObject != null)
        {
            readyObject.SendMessage("RefreshNPCList");
        }

        nextPanel = PanelType.None;
    }

    /// <summary>
    /// A live tutorial guide is advanced before the close sound plays and the panel closes.
    /// </summary>
    public void OnButtonClose() {
        if (tutorial_guide != null) {
            isTutorial = false;
            tutorial_guide.NextTutorial();
        }
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        GameFramework.Instance.Panel_close("close", PanelType.None);
    }

    /// <summary>
    /// Picks the help text for the reserved category. A category without a case leaves the message
    /// empty, but the balloon still shows with its two buttons.
    /// </summary>
    void OnButtonHelp() {
        string strMessage = string.Empty;

        switch (reservCategory) {
            case NPCAdminCategory.Compose:
                strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_COMPOSE);
                break;
            case NPCAdminCategory.Upgrade:
                strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_UPGRADE);
                break;
            case NPCAdminCategory.Enchant:
                strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_ENCHANT);
                break;
            case NPCAdminCategory.Evolution:
                strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_EVOLUTION_HELP);
                break;
            case NPCAdminCategory.SkillLevelUp:
                strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_SKILLLEVELUP);
                break;
            case NPCAdminCategory.LevelExpends:
                strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_LEVELEXPAND);
                break;
        }

        string strButton = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string strToStrongButton = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(strMessage, strButton, strToStrongButton, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
    }

    /// <summary>
    /// Sends ShowPanel with the current target to the reserved category's panel again, for example
    /// after the target's data has changed.
    /// </summary>
    public void PanelRefresh() {
        Arr_Panel[(int)reservCategory].SendMessage("ShowPanel", reservedTargetKey, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region Instance Methods
    /// <summary>
    /// Each tab's label sits at "Background/Label" under its button. This needs Arr_Category and
    /// objUpgradeEvent filled, which is why Awake calls it last.
    /// </summary>
    void SetLabelString() {
        Arr_Category[(int)NPCAdminCategory.Upgrade].transform.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_UPGRADE);
        Arr_Category[(int)NPCAdminCategory.Enchant].transform.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT);
        Arr_Category[(int)NPCAdminCategory.Compose].transform.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_COMPOSE);
        Arr_Category[(int)NPCAdminCategory.LevelExpends].transform.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_LEVELEXPAND);

        Arr_Category[(int)NPCAdminCategory.Evolution].transform.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_EVOLUTION);
        Arr_Category[(int)NPCAdminCategory.SkillLevelUp].transform.Find("Background/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_SKILL_LEVEL_UP);

        UILabel labelUpgradeEvent = GameUtil.FindChildRecursiveType<UILabel>(objUpgradeEvent, "Label_Upgrade");
        GameUtil.SetLabelText(labelUpgradeEvent, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_EVENT));
    }

    /// <summary>
    /// Shows the event label only for a positive rate, formatted into the UI string. Nothing here
    /// hides the group, so it stays as it was when data is missing or the rate is zero.
    /// </summary>
    void SetUpgradeRateUI()
    {
        if (m_kUpgradeEventData != null)
        {

            if (m_kUpgradeEventData.g_fEventPer > 0f)
            {
                labelEventRate.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_EVENT_RATE), m_kUpgradeEventData.g_fEventPer.ToString());

                objUpgradeEvent.gameObject.SetActive(true);
            }
        }
    }
    #endregion
}
