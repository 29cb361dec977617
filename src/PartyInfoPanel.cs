/*
 * Shows one party character's details in a UI panel: stats, skills, grade effects, a 3D model
 * preview, and action buttons that are tinted white when usable and gray when not. Awake looks up
 * every child node once by fixed path and caches it. ShowPanel takes a CharKey, stores it in
 * m_partyCharkey, and redraws everything from the NPC tables. It finishes by calling SetLock and
 * then Reset3DRender, which returns whether the model could be built. UpdateUI replays ShowPanel
 * with the stored key. The button handlers pass that same key on to PartyStatusPanel through
 * SendMessage, or send the main-character request to the server and handle the reply. Awake must
 * run before ShowPanel, and SetLock reads m_partyCharkey, so a key must already be stored before
 * it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PartyInfoPanel : MonoBehaviour
{

    /// <summary>
    /// ShowPanel indexes this array directly by the character's grade without a bounds check, so it
    /// needs an entry for every grade a character can have. A null entry means that grade gets no
    /// effect.
    /// </summary>
    public Transform[] GradeEffectPrefab;
    /// <summary>
    /// Indexed by grade in the same way as GradeEffectPrefab, and spawned under
    /// m_transGradeEffectFramePos.
    /// </summary>
    public Transform[] GradeFrameEffectPrefab;
    /// <summary>
    /// Spawned only when m_spriteHighGrade is still enabled after
    /// GameUtil.GetPartyInfoHighGradeSpriteName has handled the grade.
    /// </summary>
    public Transform m_transHighGradeEffectPrefab;

    #region 스크립트에서 컨트롤할 노드
    /// <summary>
    /// Parent of the cloned model. Reset3DRender empties it before each new clone and sets its
    /// localScale from the NPC's viewer scale.
    /// </summary>
    private Transform m_transRenderObjectPosition = null;
    /// <summary>
    /// Reset after every new model is attached in Reset3DRender.
    /// </summary>
    private scRenderEvent m_kRenderEvent = null;

    private UISprite m_spriteClassIcon = null;
    private UILabel m_labelClassType = null;
    private UILabel m_labelName = null;
    private UILabel m_labelLevel = null;
    private UILabel m_labelMaxLevel = null;
    private UILabel m_labelEnchant = null;

    /// <summary>
    /// Awake fills these six lists in parallel, one entry per child of the skill group, so index i
    /// refers to the same slot in every list. Index 0 is the active-skill slot and index i &gt; 0
    /// is passive slot i-1.
    /// </summary>
    public List<UISprite> m_listSpriteSkill = new List<UISprite>();
    List<UILabel> m_listLabelSkillLevel = new List<UILabel>();
    List<UISprite> m_ListSpriteSkillIconBG = new List<UISprite>();
    List<UISprite> m_ListSpriteLock = new List<UISprite>();
    List<UISprite> m_ListSpriteLockGradeBG = new List<UISprite>();
    List<UILabel> m_ListLabelLockGrade = new List<UILabel>();

    private Transform m_transGradeEffectPosition = null;                //모델 뒤에 놓을 이펙트 (포지션)
    private Transform m_transGradeEffectFramePos = null;                //모델 앞에 놓을 이펙트 (포지션)
    private UISprite m_spriteHighGrade = null;                          //하이 그레이드
    private Transform m_transHighGradeEffectPos = null;                 //하이 그레이드 비주얼 이펙트 (포지션)
    private GameObject m_objMainNpcSprite = null;
    /// <summary>
    /// Indexed by the Description values. Awake fills it only if the Grid_Label node exists, and
    /// ShowPanel writes to it without checking.
    /// </summary>
    private UILabel[] m_arr_labelDescriptionValue = null;
    /// <summary>
    /// Each member's numeric value is used to build a child node name, so reordering the members
    /// changes which label each stat goes to. Count is the array size, not a row.
    /// </summary>
    enum Description
    {
        MaxHP, MaxMP, AttackSpeed,
        AttackPysical, DefensePysical,
        AttackMagical, DefenseMagical,
        PropertyType, Count
    }

    private UISlider expProgress = null;                                //경험치
    private UILabel expLabel = null;                                    //경험치 라벨

    private UILabel m_labelEquipButton = null;
    private Transform m_transSlotChangeButton = null;
    private Transform m_transDelegateDisable = null;
    private Transform m_transLockButton = null;
    private UISprite m_spriteLockButtonBackground = null;
    private UISprite m_spritePropertyBG = null;
    /// <summary>
    /// The character currently on display. ShowPanel sets it after it has computed the first button
    /// states, and every handler, SetLock and UpdateUI read it.
    /// </summary>
    public CharKey m_partyCharkey = null;
    /// <summary>
    /// Cached from PartyStatusPanel.instance in Awake. It supplies the stage and grade thresholds
    /// and the tutorial state used here.
    /// </summary>
    private PartyStatusPanel m_kMainPanel = null;

    private UILabel labelEmptyActiveSkill = null;
    private UILabel labelEmptyPassiveSkill = null;

    #region 3D 모델
    private Camera m_objModelCamera = null;
    /// <summary>
    /// The camera's original local z, kept as a factor. ShowPanel multiplies it by the UI camera's
    /// orthographic size, for example -2 × 1.2 = -2.4. Because each call starts from this stored
    /// value, repeated calls do not compound.
    /// </summary>
    private float m_fModelCameraDefaultPosZ = 0.0f;
    #endregion
    
    private TroopClassType m_eTroopClassType = TroopClassType.NONE;

    #region Button
    private UIButton m_buttonUpgrade = null;
    private UIButton m_buttonEvolution = null;
    private UIButton m_buttonEnchant = null;
    private UIButton m_buttonSkillUp = null;
    private UIButton m_buttonRebirth = null;
    private UIButton m_buttonLevelExpand = null;
    private Transform m_transSellButton = null;
    #endregion

    /// <summary>
    /// Passed to ForumPanel.OnBoardList when the forum button is clicked.
    /// </summary>
    public Transform forumPanelInstance = null;
    #endregion

    #region 외부 그룹
    #region 버튼 라벨
    private UILabel labelButtonUpgrade = null;
    private UILabel labelButtonEvolution = null;
    private UILabel labelButtonEnchant = null;
    private UILabel labelButtonSkillLevelUp = null;
    private UILabel labelButtonRebirth = null;
    private UILabel labelButtonLevelExpand = null;
    private UILabel labelButtonSell = null;
    #endregion
    #endregion

    void Awake()
    {
        // Every lookup uses a fixed path below this transform, so renaming a node in the prefab
        // has to be matched here.
        m_transRenderObjectPosition = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_3DRender/Position");
        m_kRenderEvent = GameUtil.FindChildRecursiveType<scRenderEvent>(transform, "Group_PartyImage/Sprite_3DRender");
        m_spriteClassIcon = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Title/Sprite_Class");
        m_labelClassType = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Label_ClassType");
        m_labelName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Label_Name");
        m_labelLevel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_Level_Value");
        m_labelMaxLevel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_Max_Level_Value");
        m_labelEnchant = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_Enchant");
        labelEmptyActiveSkill = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_EmptyActiveSkill");
        labelEmptyPassiveSkill = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_EmptyPassiveSkill");

        Transform _skillGroup = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description/Group_Skill_Icon");
        if (_skillGroup != null)
        {
            // Builds one slot per child of the group, using the names Sprite_Skill_0,
            // Sprite_Skill_1 and so on. If a child has a different name, that index holds whatever
            // the lookups return, but the lists stay aligned.
            for (int i = 0; i < _skillGroup.childCount; i++)
            {
                UISprite _skill = GameUtil.FindChildRecursiveType<UISprite>(_skillGroup, "Sprite_Skill_" + i.ToString());
                UISprite _skillbg = GameUtil.FindChildRecursiveType<UISprite>(_skillGroup, "Sprite_Skill_" + i.ToString() + "/Sprite_SkillIconBG");
                UILabel _label = GameUtil.FindChildRecursiveType<UILabel>(_skillGroup, "Sprite_Skill_" + i.ToString() + "/Label_SkillLevel");
                UISprite _lock = GameUtil.FindChildRecursiveType<UISprite>(_skillGroup, "Sprite_Skill_" + i.ToString() + "/Sprite_Lock");
                UISprite _lockGradeBg = GameUtil.FindChildRecursiveType<UISprite>(_skillGroup, "Sprite_Skill_" + i.ToString() + "/Sprite_LockGradeBG");
                UILabel _lockLabel = GameUtil.FindChildRecursiveType<UILabel>(_skillGroup, "Sprite_Skill_" + i.ToString() + "/Label_LockGrade");

                m_listSpriteSkill.Add(_skill);
                m_ListSpriteSkillIconBG.Add(_skillbg);
                m_listLabelSkillLevel.Add(_label);
                m_ListSpriteLock.Add(_lock);
                m_ListSpriteLockGradeBG.Add(_lockGradeBg);
                m_ListLabelLockGrade.Add(_lockLabel);
            }
        }

        #region 이펙트
        m_transGradeEffectPosition = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyImage/GradeEffectPos");
        m_transGradeEffectFramePos = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyImage/GradeEffectPos_1");
        m_spriteHighGrade = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_PartyImage/Sprite_HighGrade");
        m_transHighGradeEffectPos = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_PartyImage/HighGradeEffectPos");
        #endregion

        Transform _objMainNpcSprite = GameUtil.FindChildRecursiveType<Transform>(transform, "MainCharSpriteLayer");
        if (_objMainNpcSprite != null)
        {
            m_objMainNpcSprite = _objMainNpcSprite.gameObject;
        }

        Transform _labelDescription = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description/Grid_Label");
        if (_labelDescription != null)
        {
            // Sized to Description.Count, which is 8 entries.
            m_arr_labelDescriptionValue = new UILabel[(int)Description.Count];

            for (Description i = Description.MaxHP; i < Description.Count; i++)
            {
                // Value labels are named Label_<n>_1. For example, AttackSpeed (2) looks up
                // "Label_2_1".
                m_arr_labelDescriptionValue[(int)i] = GameUtil.FindChildRecursiveType<UILabel>(_labelDescription, "Label_" + ((int)i).ToString() + "_1");
            }
        }

        expProgress = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_Description/Progress_Exp");
        expLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Progress_Exp/Label");

        m_labelEquipButton = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Equip/UILabel");
        m_transSlotChangeButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_SlotChange");
        m_transDelegateDisable = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_MainCharSet/Background_MainChar");
        m_transLockButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_Lock");
        m_spriteLockButtonBackground = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Button/Button_Lock/Sprite_Background");
        m_spritePropertyBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Description/Sprite_propertyBG");

        m_kMainPanel = PartyStatusPanel.instance;

        m_objModelCamera = GameUtil.FindChildRecursiveType<Camera>(transform, "Group_3DRender/Camera");
        if (m_objModelCamera != null)
        {
            // Captured once here so that the resolution scaling in ShowPanel always starts from
            // the original z.
            m_fModelCameraDefaultPosZ = m_objModelCamera.transform.localPosition.z;
        }

        m_buttonUpgrade = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_Button/Group_RightButton/Button_Upgrade");
        m_buttonEvolution = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_Button/Group_RightButton/Button_Evolution");
        m_buttonEnchant = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_Button/Group_RightButton/Button_Enchant");
        m_buttonSkillUp = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_Button/Group_RightButton/Button_SkillLevelUp");
        m_buttonRebirth = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_Button/Group_RightButton/Button_Compose");
        m_buttonLevelExpand = GameUtil.FindChildRecursiveType<UIButton>(transform, "Group_Button/Group_RightButton/Button_LevelExpand");
        m_transSellButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Group_RightButton/Button_Sell");

        // These lookups dereference the button references found just above, so each of those
        // button nodes must exist in the prefab.
        labelButtonUpgrade = GameUtil.FindChildRecursiveType<UILabel>(m_buttonUpgrade.transform, "UILabel");
        labelButtonEvolution = GameUtil.FindChildRecursiveType<UILabel>(m_buttonEvolution.transform, "UILabel");
        labelButtonEnchant = GameUtil.FindChildRecursiveType<UILabel>(m_buttonEnchant.transform, "UILabel");
        labelButtonSkillLevelUp = GameUtil.FindChildRecursiveType<UILabel>(m_buttonSkillUp.transform, "UILabel");
        labelButtonRebirth = GameUtil.FindChildRecursiveType<UILabel>(m_buttonRebirth.transform, "UILabel");
        labelButtonLevelExpand = GameUtil.FindChildRecursiveType<UILabel>(m_buttonLevelExpand.transform, "UILabel");
        labelButtonSell = GameUtil.FindChildRecursiveType<UILabel>(m_transSellButton.transform, "UILabel");

        // In the guild war lobby scene every action button is disabled. The same block runs again
        // at the end of ShowPanel and SetLock, after those methods have reassigned the button
        // colors.
        if (Application.loadedLevelName == "SceneGuildWarLobby")
        {
            GameUtil.NGUI_Button_Enable(m_buttonUpgrade.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonEvolution.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonEnchant.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonSkillUp.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonRebirth.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonLevelExpand.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_transSellButton.gameObject, false, true);
        }

        // Must run after the button labels above are found, because SetLabelString writes text
        // into them.
        SetLabelString();
    }
    
    /// <summary>
    /// Returns false, without showing the panel, for a null key or when the NPC or unique table
    /// lookup fails. Otherwise it returns the result of Reset3DRender. Equip mode is closed even
    /// when the key is null.
    /// </summary>
    public bool ShowPanel(CharKey charKey)
    {
        #region 장착모드 끔
        PartyStatusPanel.CloseEquipMode();
        #endregion 장착모드 끔
        if (charKey == null)
        {
            return false;
        }

        #region 강화가 맥스레벨이 아닌지 체크, 강화버튼
        // The upgrade button looks enabled only while the character is below its max level.
        if (false == GameUtil.IsMaxLevel(charKey))
        {
            m_buttonUpgrade.defaultColor = Color.white;
            // The enabled label tint used throughout this file: RGB values on a 0 to 255 scale
            // divided by 255, with the alpha passed as 255.0f.
            labelButtonUpgrade.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            m_buttonUpgrade.defaultColor = Color.gray;
            labelButtonUpgrade.color = Color.gray;
        }
        #endregion

        #region 스킬강화 오픈단계 체크 
        // The skill-up button looks enabled only if the last cleared Normal stage is strictly
        // greater than the threshold. With a threshold of 10, a last stage of 10 stays gray and 11
        // turns white.
        if (GameFramework.Instance.GetLastStage((int)DungeonDifficulty.Normal) > m_kMainPanel.m_iSkillUpOpenStage)
        {
            m_buttonSkillUp.defaultColor = Color.white;
            labelButtonSkillLevelUp.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            m_buttonSkillUp.defaultColor = Color.gray;
            labelButtonSkillLevelUp.color = Color.gray;
        }
        #endregion
        #region 제련 오픈단계 체크 
        // Uses the same strict comparison as skill-up, but against the enchant threshold.
        if (GameFramework.Instance.GetLastStage((int)DungeonDifficulty.Normal) > m_kMainPanel.m_iEnchantOpenStage)
        {
            m_buttonEnchant.defaultColor = Color.white;
            labelButtonEnchant.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            m_buttonEnchant.defaultColor = Color.gray;
            labelButtonEnchant.color = Color.gray;
        }
        #endregion

        #region 합성가능 체크
        // Composing needs three things: the character is not the main character, is not in any
        // party group, and has reached the rebirth grade. SetLock runs afterwards and recomputes
        // this button with a lock check added.
        bool isActive = false;
        bool myChar = (charKey.genericID == RecvGlobalValue.g_iMainNpc);
        bool partyChar = GameUtil.IsPartyEquipForAllGroup(charKey.genericID);
        bool gradeOk = (charKey.grade >= m_kMainPanel.m_iRebirthOpenGrade);

        isActive = !myChar && !partyChar && gradeOk;

        if (isActive)
        {
            m_buttonRebirth.defaultColor = Color.white;
            labelButtonRebirth.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            //재환생 체크
            m_buttonRebirth.defaultColor = Color.gray;
            labelButtonRebirth.color = Color.gray;
        }
        #endregion

        // Stored before the table lookups below. If one of those returns false early, the new key
        // is still stored even though the panel was not redrawn.
        m_partyCharkey = charKey;

        // Stats that include level, enchant and level-expand bonuses. The stat labels below read
        // from this.
        NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(m_partyCharkey.TableID, m_partyCharkey.iLevel, m_partyCharkey.enchant, m_partyCharkey.iLevelExpandCount);
        if (null == npcData)
        {
            return false;
        }

        NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (null == npcUniqueData)
        {
            return false;
        }

        #region 해상도별 카메라 포지션 조정
        // Scales the model camera's distance by the orthographic size of the camera that renders
        // layer "UI_0", so the model's on-screen size follows the resolution.
        UICamera selectUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI_0"));

        if (selectUICamera != null && m_objModelCamera != null)
        {
            Vector3 _localPos = m_objModelCamera.transform.localPosition;
            _localPos.z = m_fModelCameraDefaultPosZ * selectUICamera.camera.orthographicSize;
            m_objModelCamera.transform.localPosition = _localPos;
        }
        #endregion 해상도별 카메라 포지션 조정..


        // Activated only once both table lookups have succeeded.
        gameObject.SetActive(true);

        m_labelName.text = NameStringTable.GetNameString(npcData.iNameCode);

        // A character in an equip group gets the Unequip label and a visible slot-change button.
        // Any other character gets Equip and no slot change.
        if (GameUtil.IsPartyEquipGroup(m_partyCharkey.genericID))
        {
            GameUtil.SetLabelText(m_labelEquipButton, StringManager.GetUIString(eUIString.UISTRING_PARTY_INFO_UNEQUIP));
            m_transSlotChangeButton.gameObject.SetActive(true);
        }
        else
        {
            GameUtil.SetLabelText(m_labelEquipButton, StringManager.GetUIString(eUIString.UISTRING_PARTY_INFO_EQUIP));
            m_transSlotChangeButton.gameObject.SetActive(false);
        }

        #region 레벨팽창 버튼
        // Level expansion is allowed up to 5 times, and only when the service max grade, the grade
        // max level and the max level are all reached. With count 4 and all checks true the button
        // is white; at count 5 it is gray.
        int expandMaxCount = 5;
        if (m_partyCharkey.iLevelExpandCount < expandMaxCount &&
            GameUtil.IsServiceMaxGrade(m_partyCharkey) &&
            GameUtil.IsGradeMaxLevel(m_partyCharkey) && 
            GameUtil.IsMaxLevel(m_partyCharkey))
        {
            m_buttonLevelExpand.defaultColor = Color.white;
            labelButtonLevelExpand.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            m_buttonLevelExpand.defaultColor = Color.gray;
            labelButtonLevelExpand.color = Color.gray;
        }
        #endregion
        #region 진화버튼
        // Evolution needs a next-evolution table entry and the grade max level. Without the entry
        // the button is always gray.
        NPCData nextEvoTableData = null;
        if (true == GameFramework.Instance._NPCTable.GetDataFromTableID(npcData.iEvolutionNextTableID, out nextEvoTableData))
        {
            if (GameUtil.IsGradeMaxLevel(m_partyCharkey))
            {
                m_buttonEvolution.defaultColor = Color.white;
                labelButtonEvolution.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
            }
            else
            {
                m_buttonEvolution.defaultColor = Color.gray;
                labelButtonEvolution.color = Color.gray;
            }
        }
        else
        {
            m_buttonEvolution.defaultColor = Color.gray;
            labelButtonEvolution.color = Color.gray;
        }
        #endregion


        // The main-character marker and sprite are shown only when this character is the current
        // main NPC.
        bool mainChar = (RecvGlobalValue.g_iMainNpc == m_partyCharkey.genericID);
        if (m_transDelegateDisable != null)
        {
            m_transDelegateDisable.gameObject.SetActive(mainChar);
        }
        if (m_objMainNpcSprite != null)
        {
            m_objMainNpcSprite.SetActive(mainChar);
        }

        m_labelLevel.text = GameUtil.GetLevelString(m_partyCharkey.iLevel, false);
        // N0 formats with the current culture's digit grouping. For example, maxLevel 1200 gives
        // "(MAX1,200)" in an en-US culture.
        m_labelMaxLevel.text = "(MAX" + m_partyCharkey.maxLevel.ToString("N0") + ")";
        m_labelEnchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + " +" + m_partyCharkey.enchant.ToString("N0");

        // The float stats are cast to int before formatting, which truncates them. For example,
        // 1234.9 shows as "1,234".
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.MaxHP], ((int)npcData.fMaxHP).ToString("N0"));
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.MaxMP], ((int)npcData.fMaxMP).ToString("N0"));
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.AttackSpeed], npcUniqueData.strAttackSpeed);
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.AttackPysical], ((int)npcData.fAttackPointPhysical).ToString("N0"));
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.DefensePysical], ((int)npcData.fDefencePointPhysical).ToString("N0"));
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.AttackMagical], ((int)npcData.fAttackPointMagical).ToString("N0"));
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.DefenseMagical], ((int)npcData.fDefencePointMagical).ToString("N0"));
        GameUtil.SetLabelText(m_arr_labelDescriptionValue[(int)Description.PropertyType], TypeUtil.PropertyToColorString(npcUniqueData.ePropertyType));

        GameUtil.SetUISprite(m_spritePropertyBG, TypeUtil.GetPropertyCharInfoBackground(m_partyCharkey.attribute));

        #region 반짝이는 이펙트들
        // DestroyImmediate removes the child at once, so childCount drops and the loop ends.
        // Destroy is deferred to the end of the frame, so this loop would never finish with it.
        while (m_transGradeEffectFramePos.childCount > 0)
            DestroyImmediate(m_transGradeEffectFramePos.GetChild(0).gameObject);

        while (m_transGradeEffectPosition.childCount > 0)
            DestroyImmediate(m_transGradeEffectPosition.GetChild(0).gameObject);

        #region 모델 뒤로 붙을 이펙트
        if (GradeEffectPrefab[m_partyCharkey.grade] != null)
        {
            ObjectManager.instance.CreateParticle(GradeEffectPrefab[m_partyCharkey.grade], m_transGradeEffectPosition.position, Quaternion.identity, m_transGradeEffectPosition, false, m_transGradeEffectPosition.gameObject.layer);
        }
        #endregion
        #region 모델 앞으로 붙을 이펙트
        if (GradeFrameEffectPrefab[m_partyCharkey.grade] != null)
        {
            ObjectManager.instance.CreateParticle(GradeFrameEffectPrefab[m_partyCharkey.grade], m_transGradeEffectFramePos.position, Quaternion.identity, m_transGradeEffectFramePos, false, m_transGradeEffectFramePos.gameObject.layer);
        }
        #endregion 모델 앞으로 붙을 이펙트
        #region 하이 그레이드
        // The high-grade effect spawn below depends on m_spriteHighGrade.enabled after this call.
        // Old effects are cleared whether or not a new one is spawned.
        GameUtil.GetPartyInfoHighGradeSpriteName(m_spriteHighGrade, m_partyCharkey.grade);
        while (m_transHighGradeEffectPos.childCount > 0)
            DestroyImmediate(m_transHighGradeEffectPos.GetChild(0).gameObject);

        if (m_spriteHighGrade.enabled && m_transHighGradeEffectPrefab != null)
        {
            ObjectManager.instance.CreateParticle(m_transHighGradeEffectPrefab, m_transHighGradeEffectPos.position, Quaternion.identity, m_transHighGradeEffectPos, false, m_transHighGradeEffectPos.gameObject.layer);
        }
        #endregion 하이 그레이드
        #endregion 반짝이는 이펙트들

        #region 경험치

        // Switches the exp bar's foreground to the green sprite once the character has been
        // level-expanded at least once.
        if (m_partyCharkey.iLevelExpandCount > 0)
        {
            expProgress.foregroundWidget.GetComponent<UISprite>().spriteName = "LineGaugeGreen";
        }


        // At or above max level the bar is full and shows a fixed string. Otherwise the ratio is
        // rounded to a whole percent, so 0.237 shows "24%".
        if (m_partyCharkey.iLevel >= m_partyCharkey.maxLevel)
        {
            expProgress.value = 1f;
            expLabel.text = StringManager.GetUIString(eUIString.UISTRING_PVP_INFO_LIFEISFULL);            
        }
        else
        {
            float fValue = GameUtil.CalculateNPCExpRatio(m_partyCharkey.iLevel, m_partyCharkey.maxLevel, m_partyCharkey.grade, m_partyCharkey.EXP);
            expProgress.value = fValue;
            expLabel.text = System.Convert.ToInt32(fValue * 100) + "%";
        }
        #endregion

        #region 클래스 타입 표시
        m_spriteClassIcon.spriteName = GameUtil.GetTroopClassSpriteLarge(npcUniqueData.eTroopClassType);
        GameUtil.SetLabelText(m_labelClassType, GameUtil.GetNpcClassString(npcUniqueData.eTroopClassType));
        m_eTroopClassType = npcUniqueData.eTroopClassType;
        #endregion

        // Slot 0 shows the active skill and slot i shows passive i-1. For example, with 2 equipped
        // skills and 4 slots, slots 0 and 1 show the equipped skills. Slots 2 and 3 show passives
        // 1 and 2 from the unique data, locked, with their required grade.
        if (m_partyCharkey.equipSkills.Count > 0)
        {
            bool isLocked = false;
            int _skillId = -1;
            int lockGrade = 0;
            bool passiveActivate = false;


            // Resets both empty-skill labels before the loop. The active one is cleared again once
            // slot 0 resolves to a skill.
            GameUtil.SetLabelText(labelEmptyActiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));
            labelEmptyPassiveSkill.gameObject.SetActive(false);
            for (int i = 0; i < m_listSpriteSkill.Count; ++i)
            {
                SlotIcon kSlotIcon = null;
                // Tooltip components are used only outside the tutorial. They are added on first
                // use and cleared on every redraw.
                if (!m_kMainPanel.isTutorial)
                {
                    kSlotIcon = m_listSpriteSkill[i].GetComponent<SlotIcon>();
                    if (kSlotIcon == null)
                    {
                        kSlotIcon = m_listSpriteSkill[i].gameObject.AddComponent<SlotIcon>();
                    }
                    kSlotIcon.ClearTooltipInfo();
                }
                if (m_partyCharkey.equipSkills.Count <= i)
                {
                    if (i != 0)//액티브 스킬은 키값이 없으면 강제로 베이스(타격)으로 만들기 때문에(희망에 의애) 액티브는 제한에 걸리지 않게 처리
                    {
                        _skillId = npcUniqueData.iPassiveSkill_ID[i - 1];
                        lockGrade = npcUniqueData.iLockPassiveSkill_Grade[i - 1];

                        isLocked = true;
                    }
                }
                else
                {
                    _skillId = m_partyCharkey.equipSkills[i];
                    isLocked = false;
                }

                #region 스킬관련 표시
                Skill skillData = null;
                // A skill ID that is missing from the skill table hides the slot instead of
                // showing an icon.
                if (true == GameFramework.Instance._SkillTable.GetData((uint)_skillId, out skillData))
                {
                    m_listSpriteSkill[i].gameObject.gameObject.SetActive(true);
                    m_listSpriteSkill[i].spriteName = skillData.skillIcon;

                    #region 스킬 잠금 표시
                    m_ListSpriteLockGradeBG[i].gameObject.SetActive(isLocked);
                    m_ListLabelLockGrade[i].gameObject.SetActive(isLocked);
                    // Shows the required grade followed by the grade suffix string, for example 5
                    // followed by that suffix.
                    m_ListLabelLockGrade[i].text = lockGrade.ToString() + StringManager.GetUIString(eUIString.UISTRING_SKILL_GRADE);

                    m_ListSpriteLock[i].gameObject.SetActive(isLocked);

                    #endregion 스킬 잠금 표시

                    // Locked slots hide their level label, so only unlocked skills show a level.
                    m_listLabelSkillLevel[i].gameObject.SetActive(!isLocked);

                    if (!m_kMainPanel.isTutorial && kSlotIcon != null)
                    {
                        kSlotIcon.UpdateTooltipInfo((int)skillData.ID, null, true);
                    }
                    if (i == 0)
                    {
                        m_listLabelSkillLevel[i].text = m_partyCharkey.skillLevel.ToString();
                        GameUtil.SetLabelText(labelEmptyActiveSkill, string.Empty);
                    }
                    else
                    {
                        // Passive levels are indexed from 0, which is why i-1 is used for slot i.
                        m_listLabelSkillLevel[i].text = m_partyCharkey.passiveSkillLevel[i - 1].ToString();
                        passiveActivate = true;
                    }
                }
                else
                {
                    m_listSpriteSkill[i].gameObject.SetActive(false);
                    // passiveActivate becomes true once any earlier passive slot has resolved. For
                    // example, if slot 1 resolves and slot 2 fails, the "empty passive" label
                    // stays hidden.
                    if (passiveActivate)
                    {
                        labelEmptyPassiveSkill.gameObject.SetActive(false);
                    }
                    else
                    {
                        labelEmptyPassiveSkill.gameObject.SetActive(true);

                        GameUtil.SetLabelText(labelEmptyPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));
                    }
                }
                #endregion
            }
        }
        else
        {
            // With no equipped skills every slot sprite is hidden, and the per-slot lists are not
            // otherwise updated.
            for (int i = 0; i < m_listSpriteSkill.Count; ++i)
            {
                if (m_listSpriteSkill[i] != null)
                {
                    m_listSpriteSkill[i].gameObject.SetActive(false);
                }
            }
        }

        if (Application.loadedLevelName == "SceneGuildWarLobby")
        {
            GameUtil.NGUI_Button_Enable(m_buttonUpgrade.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonEvolution.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonEnchant.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonSkillUp.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonRebirth.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonLevelExpand.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_transSellButton.gameObject, false, true);
        }

        // Publishes the sell price globally for the sell flow to read.
        RecvGlobalValue.g_SellItemPrice = npcData.iSellGold;


        // The model preview uses the NPC's wait-pose prefab.
        string _prefabName = npcData.GetPrefabs((int)eENTITY_PREFAB_TYPE.E_WAIT);

        // SetLock recomputes the sell, evolution and compose buttons from m_partyCharkey, so it
        // has to run after the key is stored.
        SetLock(charKey.iLock);
        return Reset3DRender(_prefabName, m_partyCharkey.TableID);
    }

    /// <summary>
    /// While a tutorial guide exists, the tutorial is advanced at specific step indices for each
    /// tutorial type. If the guide exists but tutorialCheckOK is false, the method returns without
    /// closing the panel.
    /// </summary>
    public void HidePanel()
    {
        if (m_kMainPanel.tutorial_guide != null)
        {
            if (m_kMainPanel.tutorialCheckOK)
            {
                if (m_kMainPanel.tutorial_guide.tutorialPanelType == TutorialType.PartyStatus)
                {
                    // These checks go through the parent's PartyStatusPanel component, so this
                    // panel's parent must carry one.
                    if (this.transform.parent.GetComponent<PartyStatusPanel>().tutorial_guide.tutorial_Index == 13)
                    {
                        this.transform.parent.GetComponent<PartyStatusPanel>().tutorialNext();
                    }
                    if (this.transform.parent.GetComponent<PartyStatusPanel>().tutorial_guide.tutorial_Index == 18)
                        this.transform.parent.GetComponent<PartyStatusPanel>().tutorialNext();
                }

                else if (m_kMainPanel.tutorial_guide.tutorialPanelType == TutorialType.FirstNpcSlotOpen)
                {
                    if (this.transform.parent.GetComponent<PartyStatusPanel>().tutorial_guide.tutorial_Index == 30)
                    {
                        this.transform.parent.GetComponent<PartyStatusPanel>().tutorialNext();
                    }
                }

                else if (m_kMainPanel.tutorial_guide.tutorialPanelType == TutorialType.SecondNpcSlotOpen)
                {
                    if (this.transform.parent.GetComponent<PartyStatusPanel>().tutorial_guide.tutorial_Index == 28)
                    {
                        this.transform.parent.GetComponent<PartyStatusPanel>().tutorialNext();
                    }
                }
            }
            else
                return;

        }

        PartyInfoCloseCallBack();
    }
    /// <summary>
    /// Does nothing while the panel is inactive. Otherwise it redraws the panel with the stored
    /// key.
    /// </summary>
    public void UpdateUI()
    {
        if (gameObject.activeInHierarchy == false) return;
        ShowPanel(m_partyCharkey);
    }
    /// <summary>
    /// Passes the ESC close on to the main panel, if one exists.
    /// </summary>
    void PartyInfoCloseCallBackESC()
    {
        if (PartyStatusPanel.instance != null)
        {
            PartyStatusPanel.instance.PartyInfoCloseCallBackESC();
        }
    }
    /// <summary>
    /// Clears the equip marks and shows the selection mark before telling the main panel that this
    /// panel has closed.
    /// </summary>
    void PartyInfoCloseCallBack()
    {
        if (PartyStatusPanel.instance != null)
        {
            PartyStatusPanel.instance.charList.ShowCardEquipMark(false);
            PartyStatusPanel.instance.ShowCardSelectMark(true);

            PartyStatusPanel.instance.PartyInfoCloseCallBack();
        }
    }

    /// <summary>
    /// Removes the old model, then loads the prefab. It uses the path
    /// "Prefeb/Unit/NPC/&lt;address&gt;/&lt;prefab&gt;" when bundles are off, and the bundle
    /// "UNIT_&lt;address&gt;" otherwise. It returns false if the unique data, the prefab or its
    /// Entity is missing.
    /// </summary>
    bool Reset3DRender(string prefabName, int tableID)
    {

        while (m_transRenderObjectPosition.childCount > 0)
            DestroyImmediate(m_transRenderObjectPosition.GetChild(0).gameObject);

        GameObject kObj = null;

        NpcUniqueData kData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(tableID));
        if (kData != null)
        {
            if (GlobalVersionDefine.g_bIsUseBundle == false)
            {
                string resourceAddress = "Prefeb/Unit/NPC/" + kData.strBundleAddress + "/" + prefabName;
                kObj = ResourceManager.Load<GameObject>(resourceAddress);
            }
            else
            {
                kObj = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + kData.strBundleAddress, prefabName);
            }
        }
        else
        {
            return false;
        }

        if (kObj == null) return false;

        Entity kEnemy = kObj.GetComponent<Entity>();
        if (kEnemy == null) return false;

        // These flags are set on the loaded asset itself before cloning, so the clone starts with
        // its Entity and NavMeshAgent disabled. The prefab must have a NavMeshAgent, because
        // GetComponent is dereferenced directly.
        kEnemy.enabled = false;
        kEnemy.TableID = tableID;
        kEnemy.GetComponent<NavMeshAgent>().enabled = false;

        Entity _movedEntity = Instantiate(kEnemy, Vector3.zero, Quaternion.identity) as Entity;
        if (_movedEntity == null) return false;

        // The clone is parented under the render position, its local transform is reset, and it
        // takes the prefab's scale.
        _movedEntity.gameObject.SetActive(true);
        _movedEntity.transform.parent = m_transRenderObjectPosition;
        _movedEntity.transform.localPosition = Vector3.zero;
        _movedEntity.transform.localRotation = Quaternion.identity;
        _movedEntity.transform.localScale = kEnemy.transform.localScale;
        
        Animation _animation = _movedEntity.GetComponentInChildren<Animation>();
        SceneMain.NormalIdleFindAndPlay(_animation);

        #region 그레이드에 따른 비쥬얼 이펙트
        // Grade 5 and above gets the high-grade visual attached to the model.
        if(m_partyCharkey.grade >= 5)
        {
            GameUtil.AttachHighGradeFX(_movedEntity, true);
        }
        #endregion   

        // Resets the render event, tints the model pattern by its property, refreshes its shaders,
        // and moves it to the render position's layer so the model camera draws it.
        m_kRenderEvent.Reset();
        Color _color = TypeUtil.GetPropertyColor(kData.ePropertyType);
        GlobalUtils.SetPatternColor(_movedEntity.transform, _color);
        GlobalUtils.ShaderRefresh(_movedEntity.transform);
        NGUITools.SetLayer(_movedEntity.gameObject, m_transRenderObjectPosition.gameObject.layer);

        #region 해상도별 모델 크기 조정...
        // The viewer scale is applied to the parent position rather than to the model. Uniform
        // scale 1.5 makes the whole preview 1.5 times larger.
        m_transRenderObjectPosition.localScale = new Vector3(kData.fViwerScale, kData.fViwerScale, kData.fViwerScale);
        #endregion 해상도별 모델 크기 조정...

        return true;
    }

    /// <summary>
    /// Asks the server to make this character the main character. Input is ignored during a
    /// tutorial before its check passes. The current main character gets a message instead, and
    /// characters outside the equip groups whose extra type is SkillUpNpc or EvolutionNpc are
    /// refused.
    /// </summary>
    void Send_Packet_NpcDelegate()
    {
        if (m_kMainPanel.isTutorial && m_kMainPanel.tutorialCheckOK == false) return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_iMainNpc == m_partyCharkey.genericID)     //메인 클릭
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTY_DELEGATE_ALREADY_MAINCHAR,
                                            eMessageBox.MSG_TYPE_OK);
            return;
        }

        NPCData npcData = null;
        if (GameUtil.IsPartyEquipGroup(m_partyCharkey.genericID) == false)
        {
            if (GameFramework.Instance._NPCTable.GetDataFromTableID(m_partyCharkey.TableID, out npcData))
            {
                if (npcData.eNpcExtraType == NPCExtraType.SkillUpNpc)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTYSTATUS_SKILLNPC_NOT_ENABLE_MAINNPC
                        );
                    return;
                }
                else if (npcData.eNpcExtraType == NPCExtraType.EvolutionNpc)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PARTYSTATUS_EVOLUTION_NOT_ENABLE_MAINCHAR
                        );
                    return;
                }
            }
        }

        // The tutorial advances before the network check, so it also advances when networking is
        // off.
        this.transform.parent.GetComponent<PartyStatusPanel>().tutorialNext();

        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            string uri = "Packet_NpcDelegate";
            string bodyData = null;

            // The packet carries the user key, user DB, session, NPC_SEQ (the character's generic
            // ID) and NPC_ID (its table ID).
            var data = new JSONObject() { 
		        { "USERKEY", RecvGlobalValue.g_iUserID }, 
		        { "USERDB", RecvGlobalValue.g_iUserDBID },
                {"NPC_SEQ", m_partyCharkey.genericID },
                {"SESSION", RecvGlobalValue.g_iSessionID },
                {"NPC_ID",m_partyCharkey.TableID }
	        };
            bodyData = data.ToString();

            WebPacketModule.kInst.SendPacket(uri, bodyData, Recv_Packet_NpcDelegate);
        }
    }

    /// <summary>
    /// Result 1 means success, -1 raises the exception flow, -100 means a new connection elsewhere,
    /// and any other value shows an unknown-error box. If parsing returns null or there is no
    /// "result" key, nothing happens.
    /// </summary>
    void Recv_Packet_NpcDelegate(string packet)
    {
        Debug.Log(packet);

        JSONObject jsonReceived = JSONObject.Parse(packet);

        if (jsonReceived != null)
        {
            if (jsonReceived.ContainsKey("result"))
            {
                int result = (int)jsonReceived.GetNumber("result");

                if (result == 1)    //successful
                {
                    NPCData npcData = null;
                    if (false == GameFramework.Instance._NPCTable.GetDataFromTableID(m_partyCharkey.TableID, out npcData))
                    {
                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR,
                            eMessageBox.MSG_TYPE_OK);
                        return;
                    }
                    string strMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PARTY_DELEGATE_MAINCHAR);
                    string strMessageWithName = string.Format(strMessage, NameStringTable.GetNameString(npcData.iNameCode));

                    DynamicUIManager.ShowMessageBox(strMessageWithName,
                                                    eMessageBox.MSG_TYPE_OK,
                                                    NPCDelegateMessageTutorialCallBack);
                    #region 대표캐릭 바뀐걸 튜토 어디서 넘어갈지 설정, 다음튜토로 넘어가기
                    if (m_kMainPanel.tutorial_guide != null)
                    {
                        //MessageBoxOkButton를 배경 처리
                        Transform tArmyAddr = GameObject.Find("GlobalMessageBox(Clone)").transform;
                        GameObject msgBoxOkBtn = tArmyAddr.Find("Button/OkButton").gameObject;
                        m_kMainPanel.tutorial_guide.tutorialList[16].button_Background = msgBoxOkBtn;

                        m_kMainPanel.tutorial_guide.NextTutorial();
                    }
                    #endregion

                    // The old main key is passed to the log before being overwritten on the next
                    // lines, so this order must be kept.
                    RecvGlobalValue.g_iMainNpc = m_partyCharkey.genericID;

                    ServiceManager.kInst.MarbleLog_NpcDelegate(PartyStatusPanel.MainNpcKey, m_partyCharkey);

                    PartyStatusPanel.MainNpcKey = m_partyCharkey;
                    // Marks the main model for refresh, shows the main-character marker, and
                    // redraws the party info.
                    PartyStatusPanel.m_bNeedModelRefresh = true;

                    m_transDelegateDisable.gameObject.SetActive(true);

                    m_kMainPanel.UpdatePartyInfoUI();
                }
                else if (result == -1)              //exception
                {
                    GameFramework.Instance.ExceptionCall();
                }
                else if (result == -100)              //new connect
                {
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                }
                else                                //unknown fail
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR,
                        eMessageBox.MSG_TYPE_OK);
                }
            }
        }
    }

    /// <summary>
    /// Runs when the success message box is closed with OK, and advances the tutorial if one is
    /// running.
    /// </summary>
    void NPCDelegateMessageTutorialCallBack()
    {
        if (m_kMainPanel.tutorial_guide != null)
            m_kMainPanel.tutorial_guide.NextTutorial();
    }

    /// <summary>
    /// A character that is not equipped enters equip mode. An equipped character is unequipped
    /// through the NonEquip slot. The panel is hidden in both cases.
    /// </summary>
    void OnClickPartyEquip()
    {
        m_kMainPanel.tutorialNext();

        if (false == GameUtil.IsPartyEquipGroup(m_partyCharkey.genericID))
        {
            m_kMainPanel.charList.OnEquipMode(m_partyCharkey);
        }
        else
        {
            m_kMainPanel.OnClickPartyEquip(m_partyCharkey, NpcEquipSlot.NonEquip);
        }
        HidePanel();
    }

    /// <summary>
    /// Only equipped characters enter equip mode here, but the panel hides either way.
    /// </summary>
    void OnButtonSlotChange()
    {
        if (GameUtil.IsPartyEquipGroup(m_partyCharkey.genericID))
        {
            m_kMainPanel.charList.OnEquipMode(m_partyCharkey);
        }
        HidePanel();
    }

    /// <summary>
    /// These forwarders call PartyStatusPanel methods by string name with the stored key, so a
    /// method with exactly that name must exist on the main panel.
    /// </summary>
    void OnClickPartySell()
    {
        m_kMainPanel.SendMessage("OnClickPartySell", m_partyCharkey);
    }
    void OnClickPartyUpgrade()
    {
        m_kMainPanel.SendMessage("OnClickPartyUpgrade", m_partyCharkey);
    }
    void OnClickPartyEnchant()
    {
        m_kMainPanel.SendMessage("OnClickPartyEnchant", m_partyCharkey);
    }
    void OnClickPartyLevelExpand()
    {
        m_kMainPanel.SendMessage("OnClickPartyLevelExpand", m_partyCharkey);
    }


    void OnClickPartyCompose()
    {
        m_kMainPanel.SendMessage("OnClickPartyCompose", m_partyCharkey);
    }
    void OnClickPartyEvolution()
    {
        m_kMainPanel.SendMessage("OnClickPartyEvolution", m_partyCharkey);
    }
    void OnClickPartySkillLevelUpgrade()
    {
        // The receiver's method name, OnClickPartySkillLevelUp, differs from this handler's own
        // name.
        m_kMainPanel.SendMessage("OnClickPartySkillLevelUp", m_partyCharkey);
    }

    void OnButtonHelp()
    {
    }

    void OnClickLock()
    {
        m_kMainPanel.SendMessage("OnClickLock", m_partyCharkey);
    }

    /// <summary>
    /// A lock value above 0 selects the "lock_001" sprite. The background width is then recomputed
    /// from its height times its aspect ratio; for example, height 40 with ratio 1.5 gives width
    /// 60.
    /// </summary>
    public void SetLock(int iLock)
    {
        UIButton lockBtn = m_transLockButton.GetComponent<UIButton>();
        if (iLock > 0)
        {
            lockBtn.normalSprite = "lock_001";
        }
        else
        {
            lockBtn.normalSprite = "lock_002";
        }

        if (m_spriteLockButtonBackground != null)
        {
            UISpriteData atlasSprite = m_spriteLockButtonBackground.GetAtlasSprite();
            if (atlasSprite != null)
            {
                int iHeight = m_spriteLockButtonBackground.height;
                float fRatio = GameUtil.GetSpriteAspectValue(m_spriteLockButtonBackground);
                m_spriteLockButtonBackground.width = (int)(iHeight * fRatio);
            }
        }

        // npcData is used below without a check, so the stored character must resolve in the NPC
        // table.
        NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(m_partyCharkey.TableID, m_partyCharkey.iLevel, m_partyCharkey.enchant, m_partyCharkey.iLevelExpandCount);

        #region 판매가능 체크
        bool isActive = false;
        // The sell check reads m_partyCharkey.iLock rather than the iLock argument. Selling needs
        // the character to be unlocked, not the main character and not in any party group.
        bool lockChar = (m_partyCharkey.iLock == 1);
        bool myChar = (m_partyCharkey.genericID == RecvGlobalValue.g_iMainNpc);
        bool partyChar = GameUtil.IsPartyEquipForAllGroup(m_partyCharkey.genericID);

        isActive = !lockChar && !myChar && !partyChar;

        if (isActive)
        {
            m_transSellButton.GetComponent<UIButton>().defaultColor = Color.white;
            labelButtonSell.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            m_transSellButton.GetComponent<UIButton>().defaultColor = Color.gray;
            labelButtonSell.color = Color.gray;
        }
        #endregion

        #region 진화버튼
        // When there is no next-evolution entry, the button keeps the state ShowPanel gave it,
        // which is gray.
        NPCData nextEvoTableData = null;
        if (true == GameFramework.Instance._NPCTable.GetDataFromTableID(npcData.iEvolutionNextTableID, out nextEvoTableData))
        {
            if (GameUtil.IsGradeMaxLevel(m_partyCharkey))
            {
                m_buttonEvolution.defaultColor = Color.white;
                labelButtonEvolution.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
            }
            else
            {
                m_buttonEvolution.defaultColor = Color.gray;
                labelButtonEvolution.color = Color.gray;
            }
        }
        #endregion

        #region 합성가능 체크
        isActive = false;
        myChar = (m_partyCharkey.genericID == RecvGlobalValue.g_iMainNpc);
        partyChar = GameUtil.IsPartyEquipForAllGroup(m_partyCharkey.genericID);
        bool gradeOk = (m_partyCharkey.grade >= m_kMainPanel.m_iRebirthOpenGrade);
        // Unlike ShowPanel's compose check, a locked character also blocks composing here.
        bool lockOk = GameUtil.isNpcLock(m_partyCharkey.genericID);

        isActive = !myChar && !partyChar && gradeOk && !lockOk;

        if (isActive)
        {
            m_buttonRebirth.defaultColor = Color.white;
            labelButtonRebirth.color = new Color(210.0f / 255.0f, 200.0f / 255.0f, 173.0f / 255.0f, 255.0f);
        }
        else
        {
            //재환생 체크
            m_buttonRebirth.defaultColor = Color.gray;
            labelButtonRebirth.color = Color.gray;
        }
        #endregion

        if (Application.loadedLevelName == "SceneGuildWarLobby")
        {
            GameUtil.NGUI_Button_Enable(m_buttonUpgrade.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonEvolution.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonEnchant.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonSkillUp.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonRebirth.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_buttonLevelExpand.gameObject, false, true);
            GameUtil.NGUI_Button_Enable(m_transSellButton.gameObject, false, true);
        } 
    }

    /// <summary>
    /// Opens the forum board list for this character's table ID, using the arguments true and 1 and
    /// the assigned forum panel instance.
    /// </summary>
    void OnClickForum()
    {
        ForumPanel.OnBoardList(m_partyCharkey.TableID, true, 1, forumPanelInstance);
    }

    /// <summary>
    /// Asks the main panel to send the unequip packet for this character. DontRequireReceiver means
    /// no error is raised if that method is missing.
    /// </summary>
    void UnEquipMessageCallBack()
    {
        m_kMainPanel.SendMessage("Send_Packet_EquipUnitTarget", m_partyCharkey, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Writes the fixed captions. The stat captions use the names Label_&lt;n&gt;_0, which pair
    /// with the Label_&lt;n&gt;_1 value labels that Awake collects.
    /// </summary>
    void SetLabelString()
    {
        string _prefixPath = string.Empty;

        _prefixPath = "Group_Description/";
        UILabel _labelActiveSkill = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_ActiveSkill");
        GameUtil.SetLabelText(_labelActiveSkill, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_ACTIVE_SKILL));

        UILabel _labelPassiveSkill = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_PassiveSkill");
        GameUtil.SetLabelText(_labelPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_PASSIVE_SKILL));

        _prefixPath = "Group_Description/Grid_Label/";
        UILabel _MaxHPLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_0_0");
        GameUtil.SetLabelText(_MaxHPLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP));

        UILabel _MaxMPLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_1_0");
        GameUtil.SetLabelText(_MaxMPLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP));

        UILabel _AttackSpeedLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_2_0");
        GameUtil.SetLabelText(_AttackSpeedLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED));

        UILabel _AttackPysicalLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_3_0");
        GameUtil.SetLabelText(_AttackPysicalLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL));

        UILabel _DefensePysicalLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_4_0");
        GameUtil.SetLabelText(_DefensePysicalLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL));

        UILabel _AttackMagicalLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_5_0");
        GameUtil.SetLabelText(_AttackMagicalLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL));

        UILabel _DefenseMagicalLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_6_0");
        GameUtil.SetLabelText(_DefenseMagicalLabel, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL));

        UILabel _PropertyTypeLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, _prefixPath + "Label_7_0");
        GameUtil.SetLabelText(_PropertyTypeLabel, StringManager.GetUIString(eUIString.UISTRING_PROPERTY));

        UILabel _MainCharButtonLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_MainCharSet/Label");
        GameUtil.SetLabelText(_MainCharButtonLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_MAINCHARSET));

        UILabel _SlotChangeButtonLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_SlotChange/Label");
        GameUtil.SetLabelText(_SlotChangeButtonLabel, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_SLOTCHANGE));        

        GameUtil.SetLabelText(labelEmptyActiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));//액티브스킬 없음
        GameUtil.SetLabelText(labelEmptyPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_BUTTON6));//패시브없음

        GameUtil.SetLabelText(labelButtonUpgrade, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_UPGRADE));//강화 버튼
        GameUtil.SetLabelText(labelButtonEvolution, StringManager.GetUIString(eUIString.UISTRING_EVOLUTION));//진화버튼
        GameUtil.SetLabelText(labelButtonEnchant, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT));//제련버튼
        GameUtil.SetLabelText(labelButtonSkillLevelUp, StringManager.GetUIString(eUIString.UISTRING_SKILL_LEVEL_UP));//스킬버튼
        GameUtil.SetLabelText(labelButtonRebirth, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_COMPOSE));//합성버튼
        GameUtil.SetLabelText(labelButtonLevelExpand, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_LEVELEXPAND));//팽창버튼
        GameUtil.SetLabelText(labelButtonSell, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_SELL));//판매버튼

        UILabel _MainCharacterDisable = GameUtil.FindChildRecursiveType<UILabel>(transform, "MainCharSpriteLayer/Label");
        GameUtil.SetLabelText(_MainCharacterDisable, StringManager.GetUIString(eUIString.UISTRING_TROOP_REPUNIT));
    }
}
