/*
 * Shows one character's level, class, experience and skill slots, and lets the player raise the
 * selected skill's level through a server request. Awake caches widgets by their child names.
 * ShowPanel works out which character to show and fills the panel through SetGroupInfo,
 * SetNpcProfile and SetSkillButton. Selecting a slot runs OnButtonSkill, which asks the
 * description object to describe the skill and report its price back through SetPrice. An upgrade
 * goes through OnButtonUpgrade, a confirmation box, Send_Packet_NpcSkillLevelUp,
 * Recv_Packet_SkillUp and the SkillLevelUpEffect coroutine. These steps share m_currCharkey,
 * m_iCurrSkillIndex and the global g_bPacketLoad flag, which blocks further clicks while a request
 * is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Every widget is found by a fixed child name or path in Awake, so renaming objects in the panel
/// hierarchy breaks the lookups.
/// </summary>
public class SkillLevelUpPanel : MonoBehaviour
{
    private const int MAX_SKILL_LEVEL = 5;

    /// <summary>
    /// Selected slot: 0 is the active skill, and slot n (n ≥ 1) reads passiveSkillLevel[n - 1]. It
    /// survives later ShowPanel calls, so reopening the panel keeps the earlier slot unless a
    /// reserved tutorial character resets it to 0.
    /// </summary>
    private int m_iCurrSkillIndex;
    private CharKey m_currCharkey;

    public Transform m_transSkillLevelUpEffectPrefab;

    /// <summary>
    /// OnButtonSkill turns a toggle's name back into an index, so a slot's position in this list
    /// matches its name only when the children are named 0, 1, 2 and so on with no gaps.
    /// </summary>
    List<Transform> m_listSkillButton = new List<Transform>();
    /// <summary>
    /// Describes the selected skill; Awake attaches the next-level description group to it.
    /// </summary>
    SkillDescriptionObject m_transCurrSkillGroup;

    Transform m_transButtonSkillLevelUp;
    UILabel m_labelPrice;

    /// <summary>
    /// Effect root is hidden in Awake and shown only while SkillLevelUpEffect plays.
    /// </summary>
    Transform m_transSkillLevelUpEffect;

    /// <summary>
    /// Makes SetTutorial build its steps only once per panel instance, even if CheckTutorial runs
    /// again.
    /// </summary>
    bool isSetTutorial;
    List<TutorialProgress> tutorialList;

    /// <summary>
    /// Set in the inspector; SetTutorial makes one tutorial step per entry, using the entry's list
    /// index as the step index.
    /// </summary>
    public List<GameObject> tutorialPointButton;

    UILabel label_Lv;
    UILabel label_MaxLv;
    UILabel label_Enchant;
    UILabel label_NpcName;
    UILabel label_Class;
    UISprite sprite_Class;
    UISprite sprite_ClassBG;
    UISlider expProgress;
    UILabel expLabel;

    /// <summary>
    /// Per-slot lists that run parallel to m_listSkillButton. The widget lists are filled once in
    /// Awake. List_isLock is rebuilt on each SetSkillButton call and is true for a slot past the
    /// end of equipSkills.
    /// </summary>
    List<bool> List_isLock = new List<bool>();
    List<UISprite> Sprite_Icon = new List<UISprite>();
    List<UISprite> Sprite_LockGradeBG = new List<UISprite>();
    List<UISprite> Sprite_Lock = new List<UISprite>();
    List<UILabel> Label_SkillName = new List<UILabel>();
    List<UILabel> Label_LockGrade = new List<UILabel>();
    List<UILabel> Label_SkillLevel = new List<UILabel>();

    /// <summary>
    /// Maps a locked passive slot to the skill ID taken from the unique table, so OnButtonSkill can
    /// describe a skill the character doesn't have equipped. It is cleared and refilled with
    /// List_isLock.
    /// </summary>
    Dictionary<int, int/*skillTableID*/> LockSkillIdMap = new Dictionary<int, int>();
    void Awake()
    {
        Transform groupInfo = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Info");

        label_Lv = GameUtil.FindChildRecursiveType<UILabel>(groupInfo, "Label_Lv");
        label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(groupInfo, "Label_MaxLv");
        label_Enchant = GameUtil.FindChildRecursiveType<UILabel>(groupInfo, "Label_Enchant");
        label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(groupInfo, "Label_NpcName");
        label_Class = GameUtil.FindChildRecursiveType<UILabel>(groupInfo, "Label_Class");
        sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(groupInfo, "Sprite_ClassIcon");
        sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(groupInfo, "Sprite_BackGround");

        expProgress = GameUtil.FindChildRecursiveType<UISlider>(groupInfo, "Progress_Exp");
        expLabel = GameUtil.FindChildRecursiveType<UILabel>(groupInfo, "Progress_Exp/Label");

        Transform groupSkill = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Skill");

        // Group_Skill also holds the Label_ActiveSkill and Label_PassiveSkill children, so
        // childCount counts more than the slots. Numbered names that match nothing are dropped by
        // the null check: with six slots and two labels, the lookups for "6" and "7" find nothing.
        for (int i = 0; i < groupSkill.childCount; i++)
        {
            Transform trans = GameUtil.FindChildRecursiveType<Transform>(groupSkill, i.ToString());

            if (trans != null)
            {
                m_listSkillButton.Add(trans);
            }
        }

        for (int i = 0; i < m_listSkillButton.Count; i++)
        {
            Sprite_Icon.Add(GameUtil.FindChildRecursiveType<UISprite>(m_listSkillButton[i], "Sprite_Icon"));
            Sprite_LockGradeBG.Add(GameUtil.FindChildRecursiveType<UISprite>(m_listSkillButton[i], "Sprite_LockGradeBG"));
            Sprite_Lock.Add(GameUtil.FindChildRecursiveType<UISprite>(m_listSkillButton[i], "Sprite_Lock"));
            Label_SkillName.Add(GameUtil.FindChildRecursiveType<UILabel>(m_listSkillButton[i], "Label_Name"));
            Label_LockGrade.Add(GameUtil.FindChildRecursiveType<UILabel>(m_listSkillButton[i], "Label_LockGrade"));
            Label_SkillLevel.Add(GameUtil.FindChildRecursiveType<UILabel>(m_listSkillButton[i], "Label_SkillLevel"));
        }

        Transform transSkillTooltip = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_CurrSkill");
        // Reuses a SkillDescriptionObject already on the group, or adds one, so the panel works
        // whether or not the prefab carries the component.
        m_transCurrSkillGroup = transSkillTooltip.GetComponent<SkillDescriptionObject>();

        if (m_transCurrSkillGroup == null)
        {
            m_transCurrSkillGroup = transSkillTooltip.gameObject.AddComponent<SkillDescriptionObject>();
        }

        Transform transNextSkillTooltip = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_NextSkill");
        SkillDescriptionObject transNextSkillGroup = transNextSkillTooltip.GetComponent<SkillDescriptionObject>();

        if (transNextSkillGroup == null)
        {
            transNextSkillGroup = transNextSkillTooltip.gameObject.AddComponent<SkillDescriptionObject>();
        }

        // The panel itself only talks to the current group; the next-level group is reachable only
        // through this field.
        m_transCurrSkillGroup.m_kNextSkillDescriptionObject = transNextSkillGroup;

        m_transButtonSkillLevelUp = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_Upgrade");
        m_labelPrice = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Upgrade/Label_Price");
        // Shows 0 until a slot is selected and SetPrice runs.
        GameUtil.SetLabelText(m_labelPrice, "0");

        m_transSkillLevelUpEffect = GameUtil.FindChildRecursiveType<Transform>(transform, "SkillLevelUpEffect");

        if (m_transSkillLevelUpEffect != null)
        {
            // Kept hidden until a level-up succeeds and the coroutine turns it on.
            m_transSkillLevelUpEffect.gameObject.SetActive(false);
        }
        // Runs after all lookups so the fixed caption texts are filled once per instance.
        SetLabelString();
    }

    /// <summary>
    /// A null targetKey falls back to the reserved tutorial character. If neither is set, the panel
    /// contents stay untouched, but the tab and category steps below still run.
    /// </summary>
    public void ShowPanel(CharKey targetKey)
    {
        m_currCharkey = targetKey;

        if (m_currCharkey == null)
        {
            m_currCharkey = NPCAdmin.reservedTargetKey;
        }

        // The panel is filled whenever a character is known; a reserved tutorial character
        // replaces any other shown character and resets the selection to slot 0.
        if (m_currCharkey != null)
        {
            // 튜토리얼에 쓰일 캐릭터가 호출되었을 때, 다른 캐릭터가 보여지고 있을 때, 쓰일 캐릭터를 보여준다.
            if (NPCAdmin.reservedTargetKey != null && m_currCharkey.genericID != NPCAdmin.reservedTargetKey.genericID)
            {
                m_currCharkey = NPCAdmin.reservedTargetKey;
                m_iCurrSkillIndex = 0;
            }

            SetSkillUpPanel();
        }

        // When TutorialStart reports false for ForceInGame_02, the end flag goes to the server
        // first and CheckTutorial runs as its callback. Otherwise CheckTutorial runs at once.
        if (NPCAdmin.instance.onTabClick)
        {   

            if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02))
            {
                CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_02, CheckTutorial);
            }
            else
            {
                CheckTutorial();
            }
        }

        // Clears the model click handler and refreshes the category, whether or not a character
        // was shown.
        NPCAdmin.instance.modelObjectClickFunc = null;
        NPCAdmin.instance.SetCategory();
    }

    /// <summary>
    /// isTutorial is set to the opposite of TutorialStart(ForceMain_02). The guide is created only
    /// once and kept on NPCAdmin, and tutorialList is created only together with it. Later calls
    /// reuse the existing guide.
    /// </summary>
    void CheckTutorial()
    {
        NPCAdmin.instance.isTutorial = !LocalDataUtil.TutorialStart(TutorialType.ForceMain_02);

        if (NPCAdmin.instance.isTutorial)
        {
            if (NPCAdmin.instance.tutorial_guide == null)
            {
                tutorialList = new List<TutorialProgress>();

                GameObject tutorialpop = (GameObject)Instantiate(NPCAdmin.instance.guide_prefab);
                // The guide is parented under the scene's AnchorBottomRight object, and the
                // UI_Tutorial layer is applied to that anchor object.
                tutorialpop.transform.parent = GameObject.Find("AnchorBottomRight").transform;

                GlobalUtils.SetLayer(tutorialpop.transform.parent.gameObject, LayerMask.NameToLayer("UI_Tutorial"));

                tutorialpop.transform.localScale = Vector3.one;
                NPCAdmin.instance.tutorial_guide = tutorialpop.GetComponent<GameResultGuide>();
            }
            SetTutorial();
        }
    }

    /// <summary>
    /// Builds one dimmed TutorialProgress per tutorialPointButton entry, all sharing start define
    /// index 904. Entries 12 and 13 are marked as non-button steps, and 13 also gets exit type 28.
    /// Entry 16 points at the title panel's back button instead of its inspector object. The list
    /// is handed to the guide together with this panel type and ForceMain_02.
    /// </summary>
    void SetTutorial()
    {
        if (isSetTutorial)
        {
            return;
        }
        isSetTutorial = true;

        for (int i = 0; i < tutorialPointButton.Count; i++)
        {

            TutorialProgress kProgress = new TutorialProgress();
            kProgress.TutorialIndex = i;
            kProgress.startDefineIndex = 904;
            kProgress.isDimmed = true;
            kProgress.button_Background = tutorialPointButton[i];

            if (i == 12)
            {
                kProgress.isButton = false;
            }

            if (i == 13)
            {
                kProgress.isButton = false;
                kProgress.ExitTutorialType = 28; 
            }
            if (i == 16)
            {
                kProgress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
                kProgress.isButton = true;
                kProgress.isDimmed = true;
            }
            tutorialList.Add(kProgress);
        }
        // Sets static flags on PartyStatusPanel before the guide starts; that panel reads them.
        PartyStatusPanel.TutorialEndNextGotoDungeonFlag = true;
        PartyStatusPanel.g_bEndSkillLevelUpTutorial = true;

        NPCAdmin.instance.tutorial_guide.SetTutorialProgress(this.tutorialList, (int)PanelType.NpcSkillLevelUp, TutorialType.ForceMain_02, TutorialEndNextFunc);
    }

    void TutorialEndNextFunc()
    {
    }

    /// <summary>
    /// SetSkillButton runs last because it selects the remembered slot, and that selection fills
    /// the description and price.
    /// </summary>
    private void SetSkillUpPanel()
    {
        NPCAdmin.instance.ResetCamera();

        SetGroupInfo();
        SetNpcProfile();
        SetSkillButton();
    }

    /// <summary>
    /// Returns without changing anything if either table lookup fails, so the labels keep the
    /// previous character's text. Convert.ToInt32 rounds the percentage: a ratio of 0.456 gives
    /// 45.6, which shows as "46%".
    /// </summary>
    void SetGroupInfo()
    {
        NPCData npcTableData = new NPCData();
        if (false == GameFramework.Instance._NPCTable.GetDataFromTableID(
            m_currCharkey.TableID,
            out npcTableData))
        {
            return;
        }

        NpcUniqueData kUniqueData = new NpcUniqueData();
        if (!GameFramework.Instance._NpcUniqueTable.GetData(m_currCharkey.iUnique, out kUniqueData))
            return;

        label_Lv.text = "Lv " + m_currCharkey.iLevel.ToString("N0");
        label_MaxLv.text = "(MAX " + m_currCharkey.maxLevel.ToString("N0") + ")";
        label_Enchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + "+" + m_currCharkey.enchant.ToString("N0");
        label_NpcName.text = NameStringTable.GetNameString(npcTableData.iNameCode);

        GameUtil.SetLabelText(label_Class, GameUtil.GetNpcClassString(kUniqueData.eTroopClassType));

        sprite_ClassBG.gameObject.SetActive(true);
        sprite_Class.gameObject.SetActive(true);

        sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge( kUniqueData.eTroopClassType );

        float f = GameUtil.CalculateNPCExpRatio(m_currCharkey.iLevel, m_currCharkey.maxLevel, m_currCharkey.grade, m_currCharkey.EXP);

        expProgress.value = f;
        expLabel.text = System.Convert.ToInt32(f * 100.0f).ToString() + "%";
    }

    /// <summary>
    /// Loads the first prefab of the character's table row into the 3D view, or resets the view
    /// with an empty name and ID 0 when the row is missing. The sprites are set in both cases.
    /// </summary>
    void SetNpcProfile()
    {
        NPCData npcTableData = new NPCData();

        if (GameFramework.Instance._NPCTable.GetDataFromTableID(m_currCharkey.TableID, out npcTableData))
        {
            NPCAdmin.instance.Reset3DRender(npcTableData.GetPrefabs(0), npcTableData.iTableID);
        }
        else
        {
            NPCAdmin.instance.Reset3DRender(string.Empty, 0);
        }

        NPCAdmin.instance.Set3DSprites(m_currCharkey);
    }

    /// <summary>
    /// Fills each slot from the character's data. A slot is unlocked when its index is below
    /// equipSkills.Count: slot 0 takes skillLevel and later slots take passiveSkillLevel[i - 1].
    /// For example, with 2 equipped skills and 4 slots, slots 0 and 1 are unlocked, and slots 2 and
    /// 3 are locked and filled from the unique table.
    /// </summary>
    void SetSkillButton()
    {
        CharKey kCharKey = m_currCharkey;
        LockSkillIdMap.Clear();

        List_isLock.Clear();

        if (kCharKey != null)
        {
            for (int i = 0; i < m_listSkillButton.Count; i++)
            {
                int ID = 0;
                int level = 0;
                int iLockGrade = 0;

                if (i < kCharKey.equipSkills.Count)
                {
                    ID = kCharKey.equipSkills[i];

                    if (i == 0)
                    {
                        level = kCharKey.skillLevel;
                    }
                    else
                    {
                        level = kCharKey.passiveSkillLevel[i - 1];
                    }

                    List_isLock.Add(false);
                }
                else
                {
                    List_isLock.Add(true);
                }

                NpcUniqueData kNpcUniqueData = new NpcUniqueData();

                // A locked passive slot (i ≥ 1) gets its ID and grade requirement from entry i - 1
                // of the unique table arrays, and is recorded for OnButtonSkill. Because of the &&
                // order, the table lookup runs only when ID is still 0.
                if (ID == 0 && GameFramework.Instance._NpcUniqueTable.GetData(kCharKey.iUnique, out kNpcUniqueData) && i >= 1)
                {
                    ID = kNpcUniqueData.iPassiveSkill_ID[i - 1];
                    iLockGrade = kNpcUniqueData.iLockPassiveSkill_Grade[i - 1];
                    LockSkillIdMap.Add(i, ID);
                    // The level label of a locked slot is hidden (its show flag is !List_isLock),
                    // so this value is written only into the hidden text.
                    level = 5;
                }
                UIToggle tog = m_listSkillButton[i].GetComponent<UIToggle>();

                Skill skill = new Skill();

                // A skill found in the table enables the button and toggle and shows the lock
                // sprites and grade only for locked slots. The remembered slot is turned on and
                // described here, which also sets the price.
                if (GameFramework.Instance._SkillTable.GetData((uint)ID, out skill))
                {
                    GameUtil.NGUI_Button_Enable(m_listSkillButton[i], true, false);
                    tog.enabled = true;
                    Set_Sprite_Icon(i, skill.skillIcon, true);
                    Set_Label_SkillLevel(i, level, !List_isLock[i]);
                    Set_Label_SkillName(i, skill.Name, true);
                    Set_Sprite_LockGradeBG(i, List_isLock[i]);
                    Set_Sprite_Lock(i, List_isLock[i]);
                    Set_Label_LockGrade(i, iLockGrade, List_isLock[i]);

                    if (m_iCurrSkillIndex == i)
                    {
                        tog.value = true;
                        OnButtonSkill(tog);
                    }
                }
                else
                {
                    Set_Sprite_Icon(i, string.Empty, true);
                    Set_Label_SkillLevel(i, level, !List_isLock[i]);
                    Set_Label_SkillName(i, StringManager.GetUIString(eUIString.UISTRING_BUTTON6), true);
                    Set_Sprite_LockGradeBG(i, false);
                    Set_Sprite_Lock(i, false);
                    Set_Label_LockGrade(i, iLockGrade, false);
                    Set_Sprite_Lock(i, false);
                    GameUtil.NGUI_Button_Enable(m_listSkillButton[i], false, false);
                    tog.enabled = false;
                    OnButtonSkill(tog);
                }
            }
        }
    }

    void Set_Sprite_Icon(int nIndex, string SpriteName, bool isShow)
    {
        Sprite_Icon[nIndex].gameObject.SetActive(isShow);
        GameUtil.SetUISprite(Sprite_Icon[nIndex], SpriteName);
    }

    void Set_Sprite_Lock(int nIndex, bool bIsShow)
    {
        Sprite_Lock[nIndex].gameObject.SetActive(bIsShow);
    }

    void Set_Sprite_LockGradeBG(int nIndex, bool bIsShow)
    {
        Sprite_LockGradeBG[nIndex].gameObject.SetActive(bIsShow);
    }

    void Set_Label_SkillName(int nIndex,string strSkillName, bool bIsShow)
    {
        Label_SkillName[nIndex].gameObject.SetActive(bIsShow);
        GameUtil.SetLabelText(Label_SkillName[nIndex], strSkillName);
    }

    /// <summary>
    /// Text is the grade number followed by the UI grade suffix string, so a grade of 3 gives "3"
    /// plus that suffix.
    /// </summary>
    void Set_Label_LockGrade(int nIndex, int nGrade, bool bIsShow)
    {
        Label_LockGrade[nIndex].gameObject.SetActive(bIsShow);
        GameUtil.SetLabelText(Label_LockGrade[nIndex], nGrade.ToString() + StringManager.GetUIString(eUIString.UISTRING_SKILL_GRADE));
    }

    void Set_Label_SkillLevel(int nIndex, int nSkillLv, bool bIsShow)
    {
        Label_SkillLevel[nIndex].gameObject.SetActive(bIsShow);
        GameUtil.SetLabelText(Label_SkillLevel[nIndex], nSkillLv.ToString());
    }

    /// <summary>
    /// Acts only on a toggle that is turned on. The slot index comes from the toggle's object name,
    /// so the name must be a number. A locked passive slot is described through LockSkillIdMap; an
    /// unlocked slot, or a locked slot 0, uses equipSkills. A null toggle just zeroes the price,
    /// which disables the upgrade button.
    /// </summary>
    public void OnButtonSkill(UIToggle obj)
    {
        if (obj != null)
        {
            if (!obj.value)
            {
                return;
            }

            int nIndex = System.Convert.ToInt32(obj.name);
            m_iCurrSkillIndex = nIndex;

            int skillId = -1;

            if (!List_isLock[nIndex])
            {
                skillId = m_currCharkey.equipSkills[nIndex];
            }
            else
            {
                if (nIndex == 0)
                {
                    skillId = m_currCharkey.equipSkills[nIndex];
                }
                else
                {
                    skillId = LockSkillIdMap[nIndex];
                }
            }

            // SetPrice is passed as a callback, so the price is whatever the description object
            // reports for this character and skill.
            m_transCurrSkillGroup.SetSkillDescription(m_currCharkey, skillId, SetPrice);
        }
        else
        {
            SetPrice(0);
        }
    }

    /// <summary>
    /// The button is enabled for any positive price, even one the player can't afford;
    /// OnButtonUpgrade does the gold check. A price above the player's gold is wrapped in NGUI
    /// color tags, so with 900 gold a price of 1200 shows as "[FF0000]1,200[-]".
    /// </summary>
    void SetPrice(int iPrice)
    {
        GameUtil.NGUI_Button_Enable(m_transButtonSkillLevelUp, iPrice > 0, false);

        string strPrice = string.Empty;

        if (RecvGlobalValue.g_kRecvUserData.iGold < iPrice)
        {
            strPrice = "[FF0000]" + iPrice.ToString("N0") + "[-]";
        }
        else
        {
            strPrice = iPrice.ToString("N0");
        }
        GameUtil.SetLabelText(m_labelPrice, strPrice);
    }

    /// <summary>
    /// The click sound plays before the checks, so ignored clicks still make a sound. The checks
    /// run in order: a pending request ends silently, then a missing character or a maxed skill
    /// shows a message, then short gold offers the shop.
    /// </summary>
    void OnButtonUpgrade()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad)
            return;

        if (m_currCharkey == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NEED_TARGET);
            return;
        }

        int currSkillLevel = 1;

        if (m_iCurrSkillIndex == 0)
        {
            currSkillLevel = m_currCharkey.skillLevel;
        }
        else
        {
            currSkillLevel = m_currCharkey.passiveSkillLevel[m_iCurrSkillIndex - 1];
        }

        // A cap of 5 against a current level of 5 blocks the upgrade (5 <= 5); a current level of
        // 4 goes on.
        if (GameUtil.GetMaxSkillLevel(m_currCharkey.iUnique, m_currCharkey.grade) <= currSkillLevel)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SKILLUP_ERROR_MAX_SKILLLEVEL);
            return;
        }

        // The cost is the rankPoint of the equipped skill's table row, and stays 0 if the row is
        // missing.
        int iGoldToUpgradeSkill = 0;
        Skill skill = new Skill();
        if (GameFramework.Instance._SkillTable.GetData((uint)m_currCharkey.equipSkills[m_iCurrSkillIndex], out skill))
        {
            iGoldToUpgradeSkill = skill.rankPoint;
        }

        // During the tutorial the gold check is skipped, so the confirmation always opens.
        if (false == NPCAdmin.instance.isTutorial && RecvGlobalValue.g_kRecvUserData.iGold < iGoldToUpgradeSkill)
        {
            string strComment = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO);

            DynamicUIManager.ShowMessageBox(strComment, eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
            return;
        }

        string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_SKILL_LEVEL_UP_NOTICE);
        // The message is formatted with the grouped cost as its first argument.
        string strDescription = string.Format(strMessage, iGoldToUpgradeSkill.ToString("N0"));

        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(strDescription), eMessageBox.MSG_TYPE_YES_NO, Send_Packet_NpcSkillLevelUp);

        // In the tutorial, step 11 is pointed at the OK button of the box just opened, found by
        // its clone name. This relies on ShowMessageBox having created that object by the time it
        // returns.
        if (NPCAdmin.instance.tutorial_guide != null)
        {
            Transform transform_MessageObject = GameObject.Find("GlobalMessageBox(Clone)").transform;
            GameObject go_ok = transform_MessageObject.Find("Button/OkButton").gameObject;
            NPCAdmin.instance.tutorial_guide.tutorialList[11].button_Background = go_ok;
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }
    }

    /// <summary>
    /// Runs from the confirmation's yes button. g_bPacketLoad is set before sending so that
    /// OnButtonUpgrade ignores further clicks until the response handling clears it.
    /// </summary>
    void Send_Packet_NpcSkillLevelUp()
    {
        if (NPCAdmin.instance.tutorial_guide != null)
        {
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }

        DataLoadingIcon.ShowLoadingIcon(true, -100);

        RecvGlobalValue.g_bPacketLoad = true;
        string strAction = "Packet_NpcSkillLevelUp";

        JSONObject jsonData = new JSONObject();
        jsonData.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonData.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        jsonData.Add("SESSION", RecvGlobalValue.g_iSessionID);
        jsonData.Add("NPCSEQ", m_currCharkey.genericID); // NPC를 구분하는 고유 ID
        // The server receives the same TutorialStart(ForceMain_02) result that CheckTutorial uses,
        // as a boolean.
        jsonData.Add("TUTOCHECK", LocalDataUtil.TutorialStart(TutorialType.ForceMain_02));        
        // The server response's skill_level array is read back at this same slot index.
        jsonData.Add("SKILLIDX", m_iCurrSkillIndex);

        string strPacketBody = jsonData.ToString();

        
        WebPacketModule.kInst.SendPacket(strAction, strPacketBody, Recv_Packet_SkillUp);
    }

    /// <summary>
    /// Hides the loading icon before parsing. result 1 applies the level-up. -1, -100 and 201 go to
    /// the exception handler, and 100 offers the gold shop. Those branches clear g_bPacketLoad at
    /// once, while the success path leaves it set until the effect coroutine ends.
    /// </summary>
    void Recv_Packet_SkillUp(string packet)
    {
        Debug.Log(packet);
        DataLoadingIcon.ShowLoadingIcon(false, -100);

        JSONObject jsonPacket = JSONObject.Parse(packet);

        if (jsonPacket != null)
        {
            int iResult = (int)jsonPacket.GetNumber("result");

            if (iResult == 1)
            {
                if (NPCAdmin.instance.tutorial_guide != null)
                {
                    NPCAdmin.instance.tutorial_guide.NextTutorial();
                }

                ActionManager.kInst.Play(eGameEventAction.Action_NpcSkillLevelUpCount, 0, 0, 0, 0);

                long iNpcGenericID = (long)jsonPacket.GetNumber("npcseq");
                int iSkillLv = 0;

                JSONArray jsonSkillLevel = jsonPacket.GetArray("skill_level");
                int iUseCurrency = (int)jsonPacket.GetNumber("usegold");
                int iCurrency = (int)jsonPacket.GetNumber("gold");

                // The server returns every slot's level; only the upgraded slot's entry is used.
                iSkillLv = (int)jsonSkillLevel[m_iCurrSkillIndex].Number;

                ActionManager.kInst.Play(eGameEventAction.Action_Troop_SkillLevelup, iSkillLv);

                int skillID = m_currCharkey.equipSkills[m_iCurrSkillIndex];
                // The helper's level part of the old ID is replaced with the new level. If the
                // helper returned 3 for an ID of 10203 and the new level is 4, the new ID is 10203
                // - 3 + 4 = 10204.
                int nextSkillId = skillID - GameUtil.GetSkillLevelFromTablel_ID(skillID) + iSkillLv;
                m_currCharkey.equipSkills[m_iCurrSkillIndex] = nextSkillId;

                if (m_iCurrSkillIndex == 0)
                {
                    m_currCharkey.skillLevel = iSkillLv;
                }
                else
                {
                    m_currCharkey.passiveSkillLevel[m_iCurrSkillIndex - 1] = iSkillLv;
                }

                // Copies the new level into the cached per-character record so other screens read
                // it. A character with no record is skipped.
                RecvNpcData kRecvNpcData = RecvGlobalValue.GetRecvNpcData(m_currCharkey.genericID);

                if (kRecvNpcData != null)
                {
                    if (m_iCurrSkillIndex == 0)
                    {
                        kRecvNpcData.iSkillLevel = iSkillLv;
                    }
                    else
                    {
                        kRecvNpcData.listPassiveSkillLevel[m_iCurrSkillIndex - 1] = iSkillLv;
                    }
                }

                // Each tutorial type whose TutorialStart reports false gets its end flag sent,
                // with no callback.
                if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02))
                {
                    CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_02, null);
                }
                if (!LocalDataUtil.TutorialStart(TutorialType.ForceMain_02))
                {
                    CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_02, null);
                }

                RecvGlobalValue.g_bNeedRefreshInfo = true;

                // Gold is overwritten with the server's total rather than reduced locally by the
                // cost.
                RecvGlobalValue.g_kRecvUserData.iGold = iCurrency;

                // The description is not refreshed here; the coroutine does that after the effect,
                // using the new skill ID.
                StartCoroutine(SkillLevelUpEffect(nextSkillId));
            }
            else if (iResult == -1)
            {
                GameFramework.Instance.ExceptionCall();
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
            else if (iResult == -100)
            {
                /* 뭔가 잘못되었지만 사용자에게는 새로 들어가는 정도로만 처리하자 */
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
            else if (iResult == 100)
            {
                string strComment = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO);
                DynamicUIManager.ShowMessageBox(strComment, eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
            else if (iResult == 201)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                RecvGlobalValue.g_bPacketLoad = false;
                return;
            }
        }
        else
        {
            GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_UNKNOWN_ERROR);
            RecvGlobalValue.g_bPacketLoad = false;
            return;
        }
    }

    /// <summary>
    /// The effect plays only if both the prefab and the Effect child exist. The loop then waits one
    /// frame at a time until the particle object compares equal to null, which Unity's == also
    /// reports for a destroyed object. If nothing was created, the loop is skipped.
    /// </summary>
    IEnumerator SkillLevelUpEffect(int skillID)
    {
        Transform transEffect = m_transSkillLevelUpEffect.Find("Effect");
        Transform transEffectObject = null;
        
        if (m_transSkillLevelUpEffectPrefab != null && transEffect != null)
        {
            m_transSkillLevelUpEffect.gameObject.SetActive(true);
            SoundManager.kInst.PlayUISound(eUISound.UISOUND_SKILL_LEVEL_UP);
            transEffectObject = ObjectManager.instance.CreateParticle(m_transSkillLevelUpEffectPrefab, transEffect.position, transEffect.rotation, transEffect, true, transEffect.gameObject.layer);
        }
        
        while (transEffectObject != null)
        {
            yield return null;
        }

        if (NPCAdmin.instance.tutorial_guide != null)
        {
            NPCAdmin.instance.tutorial_guide.NextTutorial();
        }

        m_transSkillLevelUpEffect.gameObject.SetActive(false);

        // Describing the new skill ID also resets the price to the next level's cost through
        // SetPrice.
        m_transCurrSkillGroup.SetSkillDescription(m_currCharkey, skillID, SetPrice);
        int skillLevel = 0;

        if (m_iCurrSkillIndex == 0)
        {
            skillLevel = m_currCharkey.skillLevel;
        }
        else
        {
            skillLevel = m_currCharkey.passiveSkillLevel[m_iCurrSkillIndex - 1];
        }

        Set_Label_SkillLevel(m_iCurrSkillIndex, skillLevel, true);
        TopMenuPanel.UpdateUI();
        // Clearing the flag here, after the effect and refresh, is what lets the upgrade button
        // work again after a success.
        RecvGlobalValue.g_bPacketLoad = false;

        NPCAdmin.m_bNeedModelRefresh = true;

        // In the tutorial, the reserved character is cleared, so a later ShowPanel no longer
        // forces it. Otherwise the message shows the level one below and the new level, so an
        // upgrade to 4 shows 3 and 4.
        if (NPCAdmin.instance.isTutorial)
        {
            NPCAdmin.reservedTargetKey = null;
        }
        else
        {
            string strMessage = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_SKILL_GRADE_NOT), skillLevel - 1, skillLevel);
            DynamicUIManager.ShowMessageBox(strMessage, eMessageBox.MSG_TYPE_OK);
        }
    }

    /// <summary>
    /// Sends the player to the shop with this panel recorded as the one to return to. The recording
    /// differs by where the panel was opened: from the main scene, SceneMain holds the panel; from
    /// the dungeon map, DungeonMapPanel holds it and NPCAdmin gets the party status panel as its
    /// next panel.
    /// </summary>
    void OnClickGoldBuyConfirmYes()
    {
        if (DungeonMapPanel.instance == null)
        {
            SceneMain.reservedPanel = PanelType.NpcSkillLevelUp;
            SceneShop.reservedCategory = ShopCategoryType.Gold;// 상점으로 리다이렉트
            GameFramework.Instance.GotoScene("SceneShop");
        }
        else
        {
            DungeonMapPanel.isArea = true;
            DungeonMapPanel.isReady = true;

            NPCAdmin.nextPanel = PanelType.PartyStatus_Info;
            DungeonMapPanel.reservedPanel = PanelType.NpcSkillLevelUp;

            GameFramework.Instance.GotoScene("SceneShop");
        }
    }

    /// <summary>
    /// Fills the fixed captions once from the string table. Each description group's caption labels
    /// are named "Label_" plus a SkillAbilityIndex value as a number, so if Level were 1 its label
    /// would be "Label_1". A group without Group_Caption is skipped.
    /// </summary>
    void SetLabelString()
    {
        UILabel skillTitle1 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Skill/Label_ActiveSkill");
        GameUtil.SetLabelText(skillTitle1, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_ACTIVE_SKILL));

        UILabel skillTitle2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Skill/Label_PassiveSkill");
        GameUtil.SetLabelText(skillTitle2, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_PASSIVE_SKILL));

        string[] group = new string[2] { "Group_CurrSkill", "Group_NextSkill"};

        for (int i = 0; i < group.Length; i++)
        {
            // caption
            {
                Transform transCaption = GameUtil.FindChildRecursiveType<Transform>(transform, group[i] + "/Group_Caption");

                if (transCaption != null)
                {
                    UILabel label_name = GameUtil.FindChildRecursiveType<UILabel>(transCaption, "Label_" + ((int)SkillAbilityIndex.SkillType).ToString());
                    GameUtil.SetLabelText(label_name, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SKILLTYPE));
                    UILabel label_level = GameUtil.FindChildRecursiveType<UILabel>(transCaption, "Label_" + ((int)SkillAbilityIndex.Level).ToString());
                    GameUtil.SetLabelText(label_level, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL));
                    UILabel label_mp = GameUtil.FindChildRecursiveType<UILabel>(transCaption, "Label_" + ((int)SkillAbilityIndex.Mana).ToString());
                    GameUtil.SetLabelText(label_mp, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_REQUIRE_MP));
                    UILabel label_cool = GameUtil.FindChildRecursiveType<UILabel>(transCaption, "Label_" + ((int)SkillAbilityIndex.CoolTime).ToString());
                    GameUtil.SetLabelText(label_cool, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_COOL_TIME));
                    UILabel label_mt = GameUtil.FindChildRecursiveType<UILabel>(transCaption, "Label_" + ((int)SkillAbilityIndex.Range).ToString());
                    GameUtil.SetLabelText(label_mt, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SKILL_RANGE));
                }
            }
        }

        UILabel lb_skillLvUp = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Upgrade/Label");
        GameUtil.SetLabelText(lb_skillLvUp, StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ITEM_UPGRADE));
    }
}
