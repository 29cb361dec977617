/*
 * Shows a collection entry for one NPC: name, class, stats at a chosen enchant level, skill icons,
 * grade effects, optional story text and a live 3D model drawn by a dedicated camera. Awake caches
 * the child widgets, fills the static captions and the enchant popup, then hides the object.
 * ShowPanel loads the NPC and unique records into fields that UpdateUI, Reset3DRender and the
 * button handlers all read. UpdateUI recomputes stats and effects and then reuses or rebuilds the
 * model. The popup change handler, the story toggle and HidePanel drive later updates and closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionPartyInfoPanel : MonoBehaviour
{
    #region VARIABLE
	/// <summary>
	/// Both records are set by ShowPanel; UpdateUI returns false while m_NPCData is null.
	/// </summary>
	private NPCData m_NPCData = null;
    private NpcUniqueData m_UniqueData = null;

    private Transform renderObjectPosition;
    private Camera renderObjectCamera;
    /// <summary>
    /// The camera z is captured once in Awake, so ResetCamera scales from the scene value instead
    /// of compounding its own earlier results.
    /// </summary>
    private float m_fModelCameraDefaultPosZ;
    private scRenderEvent renderTargetSprite;

    private UILabel nameLabel;
    private UISprite classSprite;
    private UILabel classLabel;

    /// <summary>
    /// The order matches the stat rows: stat N has its value in Label_0(N+1)_1 and its caption in
    /// Label_0(N+1)_0, and Count sizes both arrays.
    /// </summary>
    enum Description
    {
        MaxHP,
        MaxMP,
        AttackSpeed,
        AttackPhysical,
        DefensePhysical,
        AttackMagical,
        DefenseMagical,
		Property,
        Count,
    }

    private UILabel[] descriptionLabels;

    private Transform GradeEffectPosition;
    private Transform GradeEffectFramePos;
    /// <summary>
    /// Indexed directly by NPC grade, so each array needs at least grade + 1 entries; a null slot
    /// means no effect for that grade.
    /// </summary>
    public Transform[] GradeEffect;
    public Transform[] GradeFrameEffect;

    private UISprite modelDecoHighGradeSprite;
    private Transform HighGradeEffectPosition;
    public Transform HighGradeEffect;

    private UIPopupList enchantPopupList;
    private UISprite propertyBG;

    int iTargetLevel;
    /// <summary>
    /// Enchant level chosen in the popup, reset to 0 on each ShowPanel; it also serves as the index
    /// into the popup items.
    /// </summary>
    private int enchant;

    int iMinGrade;
    int iMaxGrade;

    private UILabel Button_Story_Label;
    private GameObject Group_Story;
    private GameObject Group_Description;
    private UILabel label_story;

    /// <summary>
    /// Persists between ShowPanel calls; HidePanel forces it back to false.
    /// </summary>
    private bool isStoryOn;

    public List<UISprite> m_listSpriteSkill = new List<UISprite>();

    public Transform forumPanelInstance;
    #endregion

    #region INIT
    /// <summary>
    /// Every skill icon is looked up at this level.
    /// </summary>
    static int MAX_SKILL_Level = 5;
    private void Awake()
    {
        renderObjectPosition = transform.Find("Group_3DRender/Position");
        renderObjectCamera = transform.Find("Group_3DRender/Camera").GetComponent<Camera>();
        if (renderObjectCamera != null)
        {
            m_fModelCameraDefaultPosZ = renderObjectCamera.transform.localPosition.z;
        }

        Button_Story_Label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Story/Label");

        Transform titleTransform = transform.Find("Group_Title");
        nameLabel = titleTransform.Find("Label_Name").GetComponent<UILabel>();
        classSprite = titleTransform.Find("Calss_Info/Sprite_Class").GetComponent<UISprite>();
        classLabel = titleTransform.Find("Calss_Info/Label_Class").GetComponent<UILabel>();

        Transform partyImageTransform = transform.Find("Group_PartyImage");

        renderTargetSprite = partyImageTransform.Find("Sprite_3DRender").GetComponent<scRenderEvent>();
        GradeEffectPosition = partyImageTransform.FindChild("GradeEffectPos");
        GradeEffectFramePos = partyImageTransform.FindChild("GradeEffectPos_1");
        modelDecoHighGradeSprite = partyImageTransform.FindChild("Sprite_HighGrade").GetComponent<UISprite>();
        HighGradeEffectPosition = partyImageTransform.FindChild("HighGradeEffectPos");

        Transform descriptionTransform = transform.Find("Group_Description");
        Group_Description = descriptionTransform.gameObject;

        Transform gridDescriptionTransform = descriptionTransform.Find("Grid_Label");
        descriptionLabels = new UILabel[(int)Description.Count];
        for (Description stat = Description.MaxHP; stat < Description.Count; ++stat)
        {
            // Finds the value labels Label_01_1 through Label_08_1 for the eight stats.
            descriptionLabels[(int)stat] = gridDescriptionTransform.Find("Label_0" + ((int)stat + 1).ToString() + "_1").GetComponent<UILabel>();
        }

        enchantPopupList = GameUtil.FindChildRecursiveType<UIPopupList>(transform, "Group_Button/Enchant_Popup");

        Transform groupSkillIconT = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description/Group_Skill_Icon");
        if (groupSkillIconT != null)
        {
            // Slots are looked up by the names Sprite_Skill_0, Sprite_Skill_1 and so on, up to the
            // child count. An entry may be null, which UpdateUI skips.
            for ( int i = 0; i < groupSkillIconT.childCount; ++i )
            {
                UISprite uiSprite = GameUtil.FindChildRecursiveType<UISprite>(groupSkillIconT, "Sprite_Skill_" + i.ToString());
                m_listSpriteSkill.Add(uiSprite);
            }
        }
        
        // Background
        propertyBG = transform.FindChild("Group_Background").FindChild("Sprite_PropertyBG").GetComponent<UISprite>();

        Group_Story = transform.FindChild("Group_Story").gameObject;
        label_story = Group_Story.transform.FindChild("Label_Story").GetComponent<UILabel>();

        SetLabelString();

        // The panel is built hidden; ShowPanel activates it.
        gameObject.SetActive(false);
    }

    public void ShowPanel(int tableID)
    {
	    // If the NPC record or its unique record cannot be found, the method returns before
	    // activating or updating anything.
	    int number = NPCUtil.GetUniqueFromNPCTableID(tableID);
        if (!GameFramework.Instance._NPCTable.GetDataFromTableID(tableID, out m_NPCData))
        {
            return;
        }
        m_UniqueData = NPCUtil.GetNpcUniqueData(number);
        if (m_UniqueData == null)
        {
            return;
        }

        // Each open starts at enchant 0, and UpdateUI then syncs the popup to it.
        enchant = 0;
        
        gameObject.SetActive(true);

        ShowStory(isStoryOn);
        
        // Registered with GameFramework after activation; HidePanel closes it through Panel_close.
        GameFramework.Instance.Panel_add(gameObject);

        // The title bar's back action goes to OnClickClose, which hides the panel.
        PanelTitle.ShowPanelTitle(PanelType.None, false, (BackFunc)OnClickClose);
        ResetCamera();
        UpdateUI(true);
    }
	
	public void HidePanel()
	{
		// The story view is switched off first, so the next ShowPanel opens on stats.
		OnButtonStory( false );
		
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
        CollectionPanel.instance.NextTutorial();
	}
    #endregion

    #region UPDATE
    private bool UpdateUI(bool bDefalut = false)
    {
        if (m_NPCData == null)
        {
            return false;
        }

        // The collection enchant setting is one global per grade, found by offset from the NPC1
        // entry. Grade 1 reads GLCD_COLL_NPC1_ENCHANT, and grade 3 reads the entry two after it.
        int iCurrentEnchantLevel = (int)GameUtil.GetGlobalValue((GlobalContentsDefine)((int)GlobalContentsDefine.GLCD_COLL_NPC1_ENCHANT + m_NPCData.iGrade - 1));
        // Stats come from data adjusted for that collection level and the popup's enchant. A null
        // result hides the panel instead of showing stale values.
        NPCData realNpcData = NPCUtil.GetNpcDataOnAbilityAdd(m_NPCData.iTableID, iCurrentEnchantLevel, enchant, 0, false, null, true);
        if ( realNpcData == null )
        {
            HidePanel();
            return false;
        }

        nameLabel.text = NameStringTable.GetNameString(realNpcData.iNameCode);
        // Stats are truncated to int before N0 formatting, so 1234.7 shows as 1,234 in an English
        // culture.
        descriptionLabels[0].text = ((int)realNpcData.fMaxHP).ToString("N0");
        descriptionLabels[1].text = ((int)realNpcData.fMaxMP).ToString("N0");
        descriptionLabels[2].text = m_UniqueData.strAttackSpeed;
        descriptionLabels[3].text = ((int)realNpcData.fAttackPointPhysical).ToString("N0");
        descriptionLabels[4].text = ((int)realNpcData.fDefencePointPhysical).ToString("N0");
        descriptionLabels[5].text = ((int)realNpcData.fAttackPointMagical).ToString("N0");
        descriptionLabels[6].text = ((int)realNpcData.fDefencePointMagical).ToString("N0");
        descriptionLabels[7].text = TypeUtil.PropertyToColorString( m_UniqueData.ePropertyType );
        
        // DestroyImmediate is required here. Destroy is deferred to the end of the frame, so
        // childCount would not drop and these loops would never end.
        while (GradeEffectFramePos.childCount > 0)
        {
            DestroyImmediate(GradeEffectFramePos.GetChild(0).gameObject);
        }
        while (GradeEffectPosition.childCount > 0)
        {
            DestroyImmediate(GradeEffectPosition.GetChild(0).gameObject);
        }

        // Effects are spawned as children of their anchors and on each anchor's layer, so the
        // panel camera draws them and the clearing loops above find them on the next update.
        if (GradeEffect[m_NPCData.iGrade] != null)
        {
            ObjectManager.instance.CreateParticle(GradeEffect[m_NPCData.iGrade],
                                        GradeEffectPosition.position,
                                        Quaternion.identity,
                                        GradeEffectPosition,
                                        false,
                                        GradeEffectPosition.gameObject.layer);
        }
        if (GradeFrameEffect[m_NPCData.iGrade] != null)
        {
            ObjectManager.instance.CreateParticle(GradeFrameEffect[m_NPCData.iGrade],
                                        GradeEffectFramePos.position,
                                        Quaternion.identity,
                                        GradeEffectFramePos,
                                        false,
                                        GradeEffectFramePos.gameObject.layer);
        }

        // The enabled state of this sprite after the call decides whether the high-grade effect
        // below is spawned.
        GameUtil.GetPartyInfoHighGradeSpriteName(modelDecoHighGradeSprite, m_NPCData.iGrade);

        while (HighGradeEffectPosition.childCount > 0)
        {
            DestroyImmediate(HighGradeEffectPosition.GetChild(0).gameObject);
        }

        if (modelDecoHighGradeSprite.enabled && HighGradeEffect != null)
        {
            ObjectManager.instance.CreateParticle(HighGradeEffect,
                                        HighGradeEffectPosition.position,
                                        Quaternion.identity,
                                        HighGradeEffectPosition,
                                        false,
                                        HighGradeEffectPosition.gameObject.layer);
        }

        propertyBG.spriteName = TypeUtil.GetPropertyCharInfoBackground(m_UniqueData.ePropertyType);
        label_story.text = DescriptionTable.GetDescriptionString((uint)m_NPCData.iDescriptionTableID);
        
        classSprite.spriteName = GameUtil.GetTroopClassSpriteLarge(m_UniqueData.eTroopClassType);
        classLabel.text = GameUtil.GetNpcClassString(m_UniqueData.eTroopClassType);

        {
            // Slot 0 gets the active skill, and the following slots get the passives in table
            // order, each at MAX_SKILL_Level. Slots beyond the list, or whose skill is missing
            // from the skill table, are hidden.
            List<int> skillTableID = new List<int>();
            skillTableID.Add(GameUtil.GetSkillTableIDFromSkillLevel(m_NPCData.ActiveSkillID, MAX_SKILL_Level, m_NPCData.iTableID));

            for (int i = 0; i < m_NPCData.arr_iPassiveSkillID.Length; ++i)
            {
                skillTableID.Add(GameUtil.GetSkillTableIDFromSkillLevel(m_NPCData.arr_iPassiveSkillID[i], MAX_SKILL_Level, m_NPCData.iTableID));
            }

            if (skillTableID.Count > 0)
            {
                for (int i = 0; i < m_listSpriteSkill.Count; ++i)
                {
                    if (m_listSpriteSkill[i] != null)
                    {
                        if (skillTableID.Count <= i)
                        {
                            m_listSpriteSkill[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            Skill skill;
                            if (GameFramework.Instance._SkillTable.GetData((uint)skillTableID[i], out skill))
                            {
                                m_listSpriteSkill[i].gameObject.gameObject.SetActive(true);
                                m_listSpriteSkill[i].spriteName = skill.skillIcon;
                                // A SlotIcon is added on first use so the icon can carry tooltip
                                // info for the skill.
                                SlotIcon ic = m_listSpriteSkill[i].GetComponent<SlotIcon>();
                                if (ic == null)
                                {
                                    ic = m_listSpriteSkill[i].gameObject.AddComponent<SlotIcon>();
                                }
                                ic.UpdateTooltipInfo((int)skill.ID, null, true);
                                // Each slot expects a child named Label_Skill_<i>_Level with the
                                // matching index.
                                UILabel skillLevel = m_listSpriteSkill[i].transform.FindChild("Label_Skill_" + i + "_Level").GetComponent<UILabel>();
                                skillLevel.text = skill.skillLevel.ToString();
                            }
                            else
                            {
                                m_listSpriteSkill[i].gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_listSpriteSkill.Count; ++i)
                {
                    if (m_listSpriteSkill[i] != null)
                    {
                        m_listSpriteSkill[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        // The popup items are the six entries +0..+5 added in SetLabelString, so the item index
        // equals the enchant level. The value is written only when it differs.
        if (enchantPopupList.value != enchantPopupList.items[enchant])
        {
            enchantPopupList.value = enchantPopupList.items[enchant];
        }

        // The model uses the first prefab of the adjusted data, and the result of Reset3DRender
        // becomes UpdateUI's result.
        string prefabName = realNpcData.GetPrefabs(0);
        return Reset3DRender(prefabName, realNpcData.iTableID);
    }

    void OnClickClose()
    {
        HidePanel();
    }

    /// <summary>
    /// Hides the title, asks the parent to show its party group again, and deactivates this panel.
    /// </summary>
    void PartyInfoCloseCallBack()
    {
        PanelTitle.HidePanelTitle();
        transform.parent.SendMessage("ShowPartyGroup", true);
        gameObject.SetActive(false);
    }
    #endregion

    #region BUTTON
    /// <summary>
    /// Button toggle: flips the story state and sets the caption to the view the next press
    /// switches to.
    /// </summary>
    void OnButtonStory()
    {
        if (Button_Story_Label != null)
        {
            if (isStoryOn)
            {
                isStoryOn = false;
                Button_Story_Label.text = StringManager.GetUIString(eUIString.UISTRING_COLLECTION_ON_STORY);
            }                
            else
            {
                isStoryOn = true;
                Button_Story_Label.text = StringManager.GetUIString(eUIString.UISTRING_COLLECTION_ON_ABILITY);
            }                
        }

        ShowStory(isStoryOn);
    }
	
	/// <summary>
	/// Forces the story state; HidePanel uses this to return to the stats view.
	/// </summary>
	void OnButtonStory( bool flag )
	{
	    isStoryOn = flag;
        if (isStoryOn)
        {
            Button_Story_Label.text = StringManager.GetUIString(eUIString.UISTRING_COLLECTION_ON_ABILITY);
        }
        else
        {
            Button_Story_Label.text = StringManager.GetUIString(eUIString.UISTRING_COLLECTION_ON_STORY);
        }

        ShowStory(isStoryOn);
	}

    void ShowStory(bool flag)
    {
        // Story and stats views are mutually exclusive, and the enchant popup shows only with
        // stats.
        Group_Story.SetActive(flag);
        Group_Description.SetActive(!flag);
        enchantPopupList.gameObject.SetActive(!flag);
    }

    public void OnEnchantValueChange()
    {
        string valueString = enchantPopupList.value;
        // Parses the number after the last '+'; for example, "Enchant +3" gives 3. UpdateUI then
        // indexes the popup items with it.
        int enchantValue = System.Convert.ToInt32(valueString.Substring(valueString.LastIndexOf("+") + 1));
        enchant = enchantValue;
        UpdateUI(false);
    }
	
	void OnButtonAppear()
	{
		if( m_NPCData != null )
		{
			CollectionPanel.instance.OpenAcquirePanel(m_NPCData.iTableID);
		}
	}

    bool Reset3DRender(string prefabName, int tableID)
    {
        //clear render
        while (renderObjectPosition.childCount > 0)
        {
            Transform trans = renderObjectPosition.GetChild(0);
            // A child named prefabName + "(Clone)" (Unity's name for an instantiated copy) is the
            // same model. It is kept, its idle animation is restarted and its high-grade effect is
            // reattached, and no load happens.
            if (trans.name == prefabName + "(Clone)")
            {
                renderTargetSprite.Reset();

                //set animation loop
                if (trans.gameObject.activeInHierarchy)
                {
                    SceneMain.NormalIdleFindAndCrossFade(trans.GetComponentInChildren<Animation>());
                }

                Entity curEnt = trans.GetComponent<Entity>();

                GameUtil.DetachHighGradeFX(curEnt);

                if (NPCUtil.GetGradeFromTableID(tableID) >= 5)	// 초월
                {
                    GameUtil.AttachHighGradeFX(curEnt, true);
                }
              
                return true;
            }
            // Any other child is destroyed immediately, so the loop moves on to the next one.
            DestroyImmediate(trans.gameObject);
        }

        GameObject prefab = null;

        // The source depends on the bundle flag: either a Resources path under
        // Prefeb/Unit/NPC/<bundle address>, or a bundle named UNIT_<bundle address>.
        if (!GlobalVersionDefine.g_bIsUseBundle)
        {
            string tname = "Prefeb/Unit/NPC/" + m_UniqueData.strBundleAddress + "/" + prefabName;
            prefab = ResourceManager.Load<GameObject>(tname, false);
        }
        else
        {
            prefab = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + m_UniqueData.strBundleAddress, prefabName, false);
        }

	    if( prefab == null )
        {
            return false;
        }

        Entity ent = prefab.GetComponent<Entity>();
        if (ent == null)
        {
            return false;
        }

        // These settings go on the loaded prefab's component before Instantiate. The copy
        // therefore starts with its Entity disabled, its table ID set and navigation off.
        ent.enabled = false;
        ent.TableID = tableID;
        ent.GetComponent<NavMeshAgent>().enabled = false;

        Entity copyEnt = Instantiate(ent, Vector3.zero, Quaternion.identity) as Entity;
        if (copyEnt == null)
        {
            return false;
        }
        
        copyEnt.gameObject.SetActive(true);
        copyEnt.transform.parent = renderObjectPosition;
        copyEnt.transform.localPosition = Vector3.zero;
        copyEnt.transform.localRotation = Quaternion.identity;
        // The copy keeps the prefab's own scale; the viewer scale is applied to the parent below.
        copyEnt.transform.localScale = ent.transform.localScale;

        SceneMain.NormalIdleFindAndCrossFade(copyEnt.GetComponentInChildren<Animation>());

        if (NPCUtil.GetGradeFromTableID(tableID) >= 5)	// 초월
        {
            GameUtil.AttachHighGradeFX(copyEnt, true);
        }

        renderTargetSprite.Reset();

        Color color = TypeUtil.GetPropertyColor(PropertyType.None);
        GlobalUtils.SetPatternColor(copyEnt.transform, color);

        // Moves the model to the render anchor's layer so that the model camera for that anchor
        // draws it.
        NGUITools.SetLayer(copyEnt.gameObject, renderObjectPosition.gameObject.layer);

        // A uniform scale from the unique record sizes the model for the viewer.
        renderObjectPosition.localScale = new Vector3(m_UniqueData.fViwerScale, m_UniqueData.fViwerScale, m_UniqueData.fViwerScale);

        return true;
    }
	
    bool ResetCamera()
    {
        // The camera z is the saved default times the UI camera's orthographic size; a default of
        // -10 with size 1.2 gives -12. Returns false without moving anything when no UI camera
        // handles layer UI_0.
        UICamera cam = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI_0"));
        if (cam == null)
        {
            return false;
        }

        Camera rayTargetCamera = renderObjectCamera;
        Vector3 pos = rayTargetCamera.transform.localPosition;
        pos.z = m_fModelCameraDefaultPosZ * cam.camera.orthographicSize;
        rayTargetCamera.transform.localPosition = pos;

        return true;
    }
    #endregion

    #region HELP
    void OnButtonHelp()
    {
    }
    #endregion

	#region FORUM	
	void OnGotoForum()
	{
        ForumPanel.OnBoardList( m_NPCData.iTableID, true, 1, forumPanelInstance);
	}
	#endregion

    #region Label
    void SetLabelString()
    {
        // Description Labels
        Transform descriptionTransform = transform.Find("Group_Description");
        Transform gridDescriptionTransform = descriptionTransform.Find("Grid_Label");
        // Caption labels Label_0N_0, paired with the value labels that Awake finds.
        UILabel[] labels = new UILabel[(int)Description.Count];
        for (Description stat = Description.MaxHP; stat < Description.Count; ++stat)
        {
            labels[(int)stat] = gridDescriptionTransform.Find("Label_0" + ((int)stat + 1).ToString() + "_0").GetComponent<UILabel>();
        }

        UILabel labelActiveSkill = GameUtil.FindChildRecursiveType<UILabel>(descriptionTransform, "Label_ActiveSkill");
        GameUtil.SetLabelText(labelActiveSkill, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_ACTIVE_SKILL));

        UILabel labelPassiveSkill = GameUtil.FindChildRecursiveType<UILabel>(descriptionTransform, "Label_PassiveSkill");
        GameUtil.SetLabelText(labelPassiveSkill, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_PASSIVE_SKILL));

        UILabel labelEnchantText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Enchant_Popup/Label_Button_Text");
        GameUtil.SetLabelText(labelEnchantText, StringManager.GetUIString(eUIString.UISTRING_ENCHANT_LEVEL));

        UILabel labelForum = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Forum/Label_Forum");
        GameUtil.SetLabelText(labelForum, StringManager.GetUIString(eUIString.UISTRING_GOTO_FORUM));

        labels[0].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
        labels[1].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
        labels[2].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
        labels[3].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
        labels[4].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
        labels[5].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
        labels[6].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
        labels[7].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

        enchantPopupList.ambigiousFont = GlobalFontManager.Instance.CurrentBasicFont;

        // Adds six entries, +0 through +5, in index order. The last one is selected initially, and
        // ShowPanel later resets the selection to +0.
        for(int i=0; i<=5; ++i)
        {
            enchantPopupList.AddItem(StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + " +" + i.ToString());
        }
        enchantPopupList.value = enchantPopupList.items[enchantPopupList.items.Count - 1];

        Button_Story_Label.text = StringManager.GetUIString(eUIString.UISTRING_COLLECTION_ON_STORY);

        UILabel labelAppear = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Appear/Label");
        GameUtil.SetLabelText(labelAppear, StringManager.GetUIString(eUIString.UISTRING_COLLECTION_APPEAR_INFO));
    }

    #endregion Label
}
