/*
 * Shows the result screen after a character card is upgraded, enchanted, evolved, composed or has
 * its level cap expanded. Awake caches the child objects, hides every result icon and ability row,
 * and fills the fixed label texts. ShowResult reads the static resultCategory, stores the caller's
 * flags, rebuilds the card, fills the stat rows and picks the success icon and effect.
 * DescriptionAnimation then reveals the icon and rows on a timer. OnSuccessAnimationEnd plays the
 * stored effects and brings up the close menu, and OnAnimationEnd closes the panel one frame
 * later.
 */
using UnityEngine;
using System.Collections;

public class UpgradeResultPanel : MonoBehaviour
{
    /// <summary>
    /// Each value indexes both label arrays, and Count sizes them, so adding a stat row means
    /// adding a value before Count and a matching pair of labels in Grid_Ability.
    /// </summary>
    private enum ResultAbilityIndex { Level, MaxHP, MaxMP, AttackPhysical, DefensePhysical, AttackMagical, DefenseMagical, Property, Count };
    /// <summary>
    /// Shared by all instances and read by ShowResult, DescriptionAnimation and ShowSuccessEffect;
    /// it must be set before ShowResult is called, and Count means no category.
    /// </summary>
    public static NPCAdminCategory resultCategory = NPCAdminCategory.Count;

    public CloseNextFunc nextFunc;

    GameObject Icon_Success;
    GameObject Icon_Great;
    GameObject Icon_Perfect;
    GameObject Icon_EnchantSuccess;
    GameObject Icon_EvolutionSuccess;
    GameObject Icon_SkillUpOnlySuccess;
    GameObject Icon_RebirthSuccess;
    GameObject Icon_LevelExpandSuccess;
    GameObject Icon_LevelText;
    UILabel Label_CurrLevel;
    UILabel Label_OldLevel;
    UILabel Label_LevelExpand_CurrMaxLevel;
    UILabel Label_LevelExpand_OldMaxLevel;

    public Transform fxPosition;

    Transform targetGroup;
    Transform Group_ResultIcon;

    UILabel[] abilityNameLabels;
    UILabel[] abilityLabels;
    public Transform PanelShowEffect;
    GameObject Group_Menu;
    public GameObject npcCardPrefab;

    Animator successAnimation;
    Animator slideAnimation;
    Transform successIconEffect;
    NPCCard npcCard;

    public Transform successIconEffect1;  // 성공 이펙트
    public Transform successIconEffect2;  // 대성공 이펙트
    public Transform successIconEffect3;  // 완전성공 이펙트
    public Transform successIconEffectLoop;  // ResultIcon Loop 이펙트
    public Transform successIconEvolotion;  // 진화 이펙트
    public Transform cardEffect;  // 카드 이펙트
    public Transform cardEffectLoop;    //카드 Loop 이펙트
    public Transform Anim_SkillComplete_effect; // 스킬 업뎃 완료 이펙트
    public Transform cardGradeEffect; // 진화시 카드 등급 이펙트
    public Transform UpgradeMaxLevelEffect;

    public float DescriptionDelay;
    public float AnimationStartDelay;

    private bool IsSkillUp = false;
    private bool bIsEvolution = false;
    private bool bIsMaxLevel = false;
    public GameObject CloseButton;
    /// <summary>
    /// Set to true in ShowResult only for an Upgrade where the card was at max level both before
    /// and after, meaning nothing but a skill level changed.
    /// </summary>
    bool bIsOnlySkillUp;

    /// <summary>
    /// Levels from the last Upgrade call, read by ShowSuccessEffect to fill the level-change
    /// labels.
    /// </summary>
    int iCharkeyLevel;
    int iOldKeyLevel;
    void Awake()
    {
        // Every lookup here assumes the prefab hierarchy is present; a missing child throws when
        // its result is dereferenced.
        targetGroup = transform.FindChild("Group_Target").FindChild("Group_TargetMain");
        Group_ResultIcon = transform.FindChild("ResultIconPosition").FindChild("Group_ResultIcon");
        Icon_Success = Group_ResultIcon.FindChild("Group_Success").gameObject;
        Icon_Great = Group_ResultIcon.FindChild("Group_Great").gameObject;
        Icon_Perfect = Group_ResultIcon.FindChild("Group_Perfect").gameObject;
        Icon_EnchantSuccess = Group_ResultIcon.FindChild("Group_EnchantSuccess").gameObject;
        Icon_EvolutionSuccess = Group_ResultIcon.FindChild("Group_EvolutionSuccess").gameObject;
        Icon_SkillUpOnlySuccess = Group_ResultIcon.Find("Group_SkillUpOnly").gameObject;
        Icon_RebirthSuccess = Group_ResultIcon.Find("Group_RebirthSuccess").gameObject;
        Icon_LevelExpandSuccess = Group_ResultIcon.Find("Group_LevelExpandSuccess").gameObject;
        Icon_LevelText = Group_ResultIcon.Find("Group_LevelText").gameObject;

        Label_CurrLevel = GameUtil.FindChildRecursiveType<UILabel>(Icon_LevelText.transform, "Lable_CurrLevel");
        Label_OldLevel = GameUtil.FindChildRecursiveType<UILabel>(Icon_LevelText.transform, "Lable_OldLevel");

        successAnimation = Group_ResultIcon.GetComponent<Animator>();

        // Every icon starts hidden so that ShowSuccessEffect only needs to switch on the one that
        // matches the result.
        Icon_Success.SetActive(false);
        Icon_Great.SetActive(false);
        Icon_Perfect.SetActive(false);
        Icon_EnchantSuccess.SetActive(false);
        Icon_EvolutionSuccess.SetActive(false);
        Icon_SkillUpOnlySuccess.SetActive(false);
        Icon_RebirthSuccess.SetActive(false);
        Icon_LevelExpandSuccess.SetActive(false);
        Icon_LevelText.SetActive(false);
        // The whole icon group stays hidden until DescriptionAnimation turns it on and fires the
        // animator trigger.
        Group_ResultIcon.gameObject.SetActive(false);

        Transform gridAbility = transform.FindChild("Grid_Ability");
        abilityNameLabels = new UILabel[(int)ResultAbilityIndex.Count];
        abilityLabels = new UILabel[(int)ResultAbilityIndex.Count];
        // Row names are built from the index plus one, so MaxHP at index 1 uses Label_02_0 for its
        // name and Label_02_1 for its value; the prefix "Label_0" only fits indexes up to 8.
        for (ResultAbilityIndex i = 0; i < ResultAbilityIndex.Count; ++i)
        {
            abilityNameLabels[(int)i] = gridAbility.Find("Label_0" + ((int)i + 1).ToString() + "_0").GetComponent<UILabel>();
            // Rows start hidden and are switched on one at a time by DescriptionAnimation.
            abilityNameLabels[(int)i].gameObject.SetActive(false);
            abilityLabels[(int)i] = gridAbility.Find("Label_0" + ((int)i + 1).ToString() + "_1").GetComponent<UILabel>();
            abilityLabels[(int)i].gameObject.SetActive(false);
        }

        Group_Menu = transform.FindChild("Group_Menu").gameObject;

        slideAnimation = GetComponent<Animator>();

        // Must run last, because it writes into abilityNameLabels and reads Group_Menu and the
        // icon objects that are cached above.
        SetLabelString();
    }

    /// <summary>
    /// successType picks the result grade (0, 1 or 2), isSkillUp and isMaxLevel choose extra
    /// effects, and isEvolution makes the card animate its grade; EnchantEffectPos is not read
    /// here.
    /// </summary>
    public void ShowResult(CharKey charKey, CharKey oldCharKey, int successType = 0, bool isSkillUp = false, Transform EnchantEffectPos = null, bool isEvolution = false, bool isMaxLevel = false)
    {
        // Registers the panel with the framework's panel list before it is made visible.
        GameFramework.Instance.Panel_add(gameObject);
        gameObject.SetActive(true);

        Transform showEffectPosition = transform.FindChild("ShowEffectPosition");
        ObjectManager.instance.CreateParticle(PanelShowEffect, showEffectPosition.position, showEffectPosition.rotation, showEffectPosition, true, LayerMask.NameToLayer("UI_1"));

        // The menu with the close button is hidden so it cannot be pressed before the result
        // animation ends; only the default category shows it at once.
        Group_Menu.SetActive(false);
        slideAnimation.enabled = false;

        switch (resultCategory)
        {
            case NPCAdminCategory.Upgrade:                  //강화
                {
                    Group_Menu.SetActive(false);
                    slideAnimation.enabled = false;
                    iCharkeyLevel = charKey.iLevel;
                    iOldKeyLevel = oldCharKey.iLevel;

                    int maxLevel = charKey.maxLevel;

                    // For example, with a max level of 50, old level 50 and new level 50, the card
                    // could not level up, so the result counts as a skill-only upgrade.
                    if (iCharkeyLevel == maxLevel && iOldKeyLevel == maxLevel)
                    {
                        bIsOnlySkillUp = true;
                    }
                }
                break;
            case NPCAdminCategory.LevelExpends:             //레벨확장
                {
                    Group_Menu.SetActive(false);
                    Icon_LevelText.SetActive(true);
                    slideAnimation.enabled = false;

                    // A level expansion shows the level cap, not the current level, so old and new
                    // maxLevel go into the same labels the Upgrade result uses for levels.
                    Label_CurrLevel.text = charKey.maxLevel.ToString("N0") + "LV";
                    Label_OldLevel.text = oldCharKey.maxLevel.ToString("N0") + "LV";
                }
                break;
            default:
                {
                    Group_Menu.SetActive(true);
                    slideAnimation.enabled = false;
                }
                break;
        }
        
        // The flags are stored before the calls below because ShowCard reads bIsEvolution and
        // ShowSuccessEffect reads IsSkillUp.
        bIsMaxLevel = isMaxLevel;
        IsSkillUp = isSkillUp;
        bIsEvolution = isEvolution;

        ShowCard(charKey, oldCharKey);
        ShowAbilityDescription(charKey, oldCharKey);
        // The chosen effect is kept so that OnSuccessAnimationEnd can play it once the icon
        // animation has finished.
        successIconEffect = ShowSuccessEffect(successType);

        
    }

    /// <summary>
    /// Replaces any card left from an earlier result with a new instance of npcCardPrefab showing
    /// the new key, with the old key kept for comparison.
    /// </summary>
    void ShowCard(CharKey charKey, CharKey oldKey)
    {
        // DestroyImmediate removes the child at once, so childCount drops on each pass; a deferred
        // Destroy would leave the count unchanged and the loop would never end.
        while (targetGroup.childCount > 0)
        {
            DestroyImmediate(targetGroup.GetChild(0).gameObject);
        }

        npcCard = null;
        GameObject instance = (GameObject)Instantiate(npcCardPrefab);
        // The card takes the layer of the target group, so the camera that draws the panel also
        // draws the card.
        GlobalUtils.SetLayer(instance, targetGroup.gameObject.layer);
        instance.transform.parent = targetGroup;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        npcCard = instance.GetComponent<NPCCard>();
        // The component is added if the prefab lacks it, so npcCard is never null below.
        if (npcCard == null)
            npcCard = instance.AddComponent<NPCCard>();

        npcCard.charKey = charKey;
        npcCard.oldKey = oldKey;
        npcCard.EnableTooltip(false);
        if (bIsEvolution)
        {
            npcCard.GradeEffect = cardGradeEffect;
            // The card first shows the grade below its new one, for example 3 for a grade 4 card,
            // and EvolutionGradeEffect later runs its grade animation.
            npcCard.defaultGrade = npcCard.charKey.grade - 1;
        }
        npcCard.UpdateUI();

        // Turning the object off and on again gives its components OnDisable and OnEnable after
        // the new data and UI are set.
        instance.SetActive(false);
        instance.SetActive(true);
    }

    /// <summary>
    /// Each value row shows the new stat, and when old data exists, it also appends the text that
    /// MakeCompareString builds from the difference; for example, a level of 10 with an old level
    /// of 7 passes 3.
    /// </summary>
    void ShowAbilityDescription(CharKey charKey, CharKey oldCharKey)
    {
        TroopData troopData = NPCAdmin.GetTroopData(charKey);
        // Only the old data is checked for null; the new data is used without a check.
        TroopData oldTroopData = NPCAdmin.GetTroopData(oldCharKey);

        abilityLabels[(int)ResultAbilityIndex.Level].text = troopData.level.ToString() +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.level - oldTroopData.level, false) : string.Empty);        
        abilityLabels[(int)ResultAbilityIndex.MaxHP].text = troopData.hp.ToString("N0") +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.hp - oldTroopData.hp, false) : string.Empty);
        abilityLabels[(int)ResultAbilityIndex.MaxMP].text = troopData.mp.ToString("N0") +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.mp - oldTroopData.mp, false) : string.Empty);
        abilityLabels[(int)ResultAbilityIndex.AttackPhysical].text = troopData.fAttackPointPhysical.ToString("N0") +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.fAttackPointPhysical - oldTroopData.fAttackPointPhysical, false) : string.Empty);
        abilityLabels[(int)ResultAbilityIndex.DefensePhysical].text = troopData.fDefencePointPhysical.ToString("N0") +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.fDefencePointPhysical - oldTroopData.fDefencePointPhysical, false) : string.Empty);
        abilityLabels[(int)ResultAbilityIndex.AttackMagical].text = troopData.fAttackPointMagical.ToString("N0") +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.fAttackPointMagical - oldTroopData.fAttackPointMagical, false) : string.Empty);
        abilityLabels[(int)ResultAbilityIndex.DefenseMagical].text = troopData.fDefencePointMagical.ToString("N0") +
            ((oldTroopData != null) ? GameUtil.MakeCompareString(troopData.fDefencePointMagical - oldTroopData.fDefencePointMagical, false) : string.Empty);
        // The property row shows only the new property type and has no comparison.
        abilityLabels[(int)ResultAbilityIndex.Property].text = TypeUtil.PropertyToColorString(troopData.propertyType);

        // The labels are filled while still hidden, and the coroutine reveals them in order.
        StartCoroutine(DescriptionAnimation());
    }

    /// <summary>
    /// Waits 0.2 seconds, then another AnimationStartDelay for the five listed categories before
    /// starting the icon animation; any other category skips the icon. It then shows the eight
    /// rows, with DescriptionDelay after each; with a delay of 0.1 the last row appears 0.7 seconds
    /// after the first.
    /// </summary>
    IEnumerator DescriptionAnimation()
    {
        yield return new WaitForSeconds(0.2f);


        switch (resultCategory)
        {
            case NPCAdminCategory.Upgrade:
                {
                    yield return new WaitForSeconds(AnimationStartDelay);
                    Group_ResultIcon.gameObject.SetActive(true);
                    successAnimation.SetTrigger("start");
                } break;
            case NPCAdminCategory.Enchant:              //Enchant
                {
                    yield return new WaitForSeconds(AnimationStartDelay);
                    Group_ResultIcon.gameObject.SetActive(true);
                    successAnimation.SetTrigger("start");
                    // The enchant branch also clears the global packet-load flag here, and
                    // OnSuccessAnimationEnd clears it again.
                    RecvGlobalValue.g_bPacketLoad = false;
                } break;
            case NPCAdminCategory.Evolution:            //Evolution
                {
                    yield return new WaitForSeconds(AnimationStartDelay);
                    Group_ResultIcon.gameObject.SetActive(true);
                    successAnimation.SetTrigger("start");
                } break;
            case NPCAdminCategory.Compose:              // Compose
                {
                    yield return new WaitForSeconds(AnimationStartDelay);
                    Group_ResultIcon.gameObject.SetActive(true);
                    successAnimation.SetTrigger("start");
                } break;
            case NPCAdminCategory.LevelExpends:         //레벨확장
                {
                    yield return new WaitForSeconds(AnimationStartDelay);
                    Group_ResultIcon.gameObject.SetActive(true);
                    successAnimation.SetTrigger("start");
                } break;
        }

        for (ResultAbilityIndex i = 0; i < ResultAbilityIndex.Count; ++i)
        {
            abilityNameLabels[(int)i].gameObject.SetActive(true);
            abilityLabels[(int)i].gameObject.SetActive(true);
            yield return new WaitForSeconds(DescriptionDelay);
        }
    }

    /// <summary>
    /// Plays the effects chosen for this result on the icon and the card, starts the grade
    /// animation for evolutions, and decides when the close menu appears.
    /// </summary>
    void OnSuccessAnimationEnd()
    {
        if (successIconEffect != null)
        {
            // For a skill-only upgrade, the icon effect plays only when a skill actually went up;
            // otherwise it always plays.
            if (bIsOnlySkillUp)
            {
                if (IsSkillUp)
                {
                    ObjectManager.instance.CreateParticle(successIconEffect, Group_ResultIcon.position, Group_ResultIcon.rotation, Group_ResultIcon, true, LayerMask.NameToLayer("UI_1"));
                }
            }
            else
            {
                ObjectManager.instance.CreateParticle(successIconEffect, Group_ResultIcon.position, Group_ResultIcon.rotation, Group_ResultIcon, true, LayerMask.NameToLayer("UI_1"));
            }
        }
        // Cleared so that a second call does not play the same one-shot effect again.
        successIconEffect = null;
        if (successIconEffectLoop != null)
        {
            if (bIsOnlySkillUp)
            {
                if (IsSkillUp)
                {
                    // The loop effects pass false to CreateParticle, where the one-shot effects
                    // pass true.
                    ObjectManager.instance.CreateParticle(successIconEffectLoop, Group_ResultIcon.position, Group_ResultIcon.rotation, Group_ResultIcon, false, LayerMask.NameToLayer("UI_1"));
                }      
            }
            else
            {
                ObjectManager.instance.CreateParticle(successIconEffectLoop, Group_ResultIcon.position, Group_ResultIcon.rotation, Group_ResultIcon, false, LayerMask.NameToLayer("UI_1"));
            }           
        }

        if (cardEffect != null)
        {
            ObjectManager.instance.CreateParticle(cardEffect, targetGroup.position, targetGroup.rotation, targetGroup, true, LayerMask.NameToLayer("UI_1"));
        }

        if ( cardEffectLoop != null)
        {
            ObjectManager.instance.CreateParticle(cardEffectLoop, targetGroup.position, targetGroup.rotation, targetGroup, false, LayerMask.NameToLayer("UI_1"));
        }

        if(bIsEvolution)
        {
            // Delayed by a coroutine so the grade change starts one second after the success
            // effects.
            StartCoroutine(EvolutionGradeEffect());
        }

        if (IsSkillUp)
        {
            // The flag is cleared so a later call takes the else branch and shows the menu.
            IsSkillUp = false;

            // A skill-only result shows the menu at once, but for a skill-up that also gained
            // levels, the menu stays hidden until OnSkillUpAnimationEnd is called.
            if (bIsOnlySkillUp)
                OnSkillUpAnimationEnd();
        }
        else
        {
            Group_Menu.SetActive(true);
        }

        if(bIsMaxLevel)
        {
            ObjectManager.instance.CreateParticle(UpgradeMaxLevelEffect, Group_ResultIcon.position, Group_ResultIcon.rotation, Group_ResultIcon, true, LayerMask.NameToLayer("UI_1"));
           
        }

        // Clears the global packet-load flag once the result has been shown.
        RecvGlobalValue.g_bPacketLoad = false;
    }

    /// <summary>
    /// Waits one second, then runs the card's own grade animation as a separate coroutine.
    /// </summary>
    IEnumerator EvolutionGradeEffect()
    {
        yield return new WaitForSeconds(1f);
        StartCoroutine(npcCard.GradeAnimation());
    }

    /// <summary>
    /// Public so it can be called from outside; it shows the close menu.
    /// </summary>
    public void OnSkillUpAnimationEnd()
    {
        Group_Menu.SetActive(true);
    }

    /// <summary>
    /// Plays the result sound, switches on the matching result icon and returns the effect for
    /// OnSuccessAnimationEnd. A successType other than 0, 1 or 2 plays no sound, shows no icon and
    /// returns null.
    /// </summary>
    Transform ShowSuccessEffect(int successType)
    {
        Transform returnValue = null;

        switch (successType)
        {
            case 0://성공
                {
                    SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_RESULT_1, false);
                    // With no category set, a plain success plays its sound but shows no icon and
                    // returns null.
                    if (resultCategory != NPCAdminCategory.Count)
                    {
                        returnValue = successIconEffect1;

                        switch (resultCategory)
                        {
                            case NPCAdminCategory.Upgrade:                  //강화
                                {
                                    // A normal upgrade shows the old and new levels, for example
                                    // 12LV and 15LV, next to the success icon.
                                    if (!bIsOnlySkillUp)
                                    {
                                        Icon_Success.SetActive(true);
                                        Icon_LevelText.SetActive(true);
                                        Label_CurrLevel.text = iCharkeyLevel.ToString("N0") + "LV";
                                        Label_OldLevel.text = iOldKeyLevel.ToString("N0") + "LV";
                                    }
                                    else if (IsSkillUp)
                                    {
                                        // A skill-only upgrade uses the strongest effect and the
                                        // skill icon, whatever the grade; if no skill went up, the
                                        // plain effect is still returned but no icon is shown.
                                        returnValue = successIconEffect3;
                                        Icon_SkillUpOnlySuccess.SetActive(true);
                                    }
                                }
                                break;
                            case NPCAdminCategory.Evolution:                //진화
                                {
                                    returnValue = successIconEvolotion;
                                    Icon_EvolutionSuccess.SetActive(true);
                                }
                                break;
                            case NPCAdminCategory.Compose:                  //재탄생
                                {
                                    returnValue = successIconEvolotion;
                                    Icon_RebirthSuccess.SetActive(true);
                                }
                                break;
                            case NPCAdminCategory.LevelExpends:                  //레벨확장
                                {
                                    returnValue = successIconEvolotion;
                                    Icon_LevelExpandSuccess.SetActive(true);
                                }
                                break;
                            // Any category not listed here, such as Enchant, shows the enchant
                            // icon and keeps the plain success effect.
                            default:                                        //인챈트
                                {
                                    Icon_EnchantSuccess.SetActive(true);
                                }
                                break;
                        }
                    }
                    
                } break;
            // Great and perfect results do not check the category and always use the level labels,
            // filled from the levels last stored by an Upgrade call.
            case 1://대성공
                {
                    SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_RESULT_2, false);
                    returnValue = successIconEffect2;
                    if (!bIsOnlySkillUp)
                    {
                        Icon_Great.SetActive(true);
                        Icon_LevelText.SetActive(true);
                        Label_CurrLevel.text = iCharkeyLevel.ToString("N0") + "LV";
                        Label_OldLevel.text = iOldKeyLevel.ToString("N0") + "LV";
                    }
                    else if (IsSkillUp)
                    {
                        returnValue = successIconEffect3;
                        Icon_SkillUpOnlySuccess.SetActive(true);
                    }                  
                } break;
            case 2://완전성공
                {
                    SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_RESULT_3, false);
                    returnValue = successIconEffect3;
                    if (!bIsOnlySkillUp)
                    {
                        Icon_Perfect.SetActive(true);
                        Icon_LevelText.SetActive(true);
                        Label_CurrLevel.text = iCharkeyLevel.ToString("N0") + "LV";
                        Label_OldLevel.text = iOldKeyLevel.ToString("N0") + "LV";
                    }
                    else if (IsSkillUp)
                    {
                        Icon_SkillUpOnlySuccess.SetActive(true);
                    }
                } break;
        }

        return returnValue;
    }

    /// <summary>
    /// Starts the close after a short wait rather than closing right away.
    /// </summary>
    public void OnAnimationEnd()
    {
        StartCoroutine(DestroyWait());
    }

    IEnumerator DestroyWait()
    {
        // Waiting until the end of the frame lets the current frame finish before the panel is
        // closed.
        yield return new WaitForEndOfFrame();
        OnClickClose();
        yield break;
    }

    /// <summary>
    /// Plays the cancel sound, closes the top panel through the framework and asks the cutscene
    /// system to check its queued conditions.
    /// </summary>
    void OnClickClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1, false);
        GameFramework.Instance.Panel_close();
        Common.CutScene.UpdateQueuedCheckFireCondition(true);
    }

    private void CloseNextFunk()
    {
        DestroyImmediate(gameObject);
        GameFramework.Instance.prevPanelList.Remove(GameFramework.Instance.prevPanelList[GameFramework.Instance.prevPanelList.Count - 1]);
        if (NPCAdmin.instance != null )
        {                     
            NPCAdmin.instance.Arr_Panel[(int)NPCAdmin.reservCategory].SendMessage("ResultOff", SendMessageOptions.DontRequireReceiver);
        }
        resultCategory = NPCAdminCategory.Count;
    }

    /// <summary>
    /// Writes the localized texts into the row names, the close button and the fixed labels inside
    /// each result icon; indexes 0 to 7 follow the order of ResultAbilityIndex.
    /// </summary>
    void SetLabelString()
    {
        abilityNameLabels[0].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL);
        abilityNameLabels[1].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
        abilityNameLabels[2].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
        abilityNameLabels[3].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
        abilityNameLabels[4].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
        abilityNameLabels[5].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
        abilityNameLabels[6].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
        abilityNameLabels[7].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

        // The button label is found by path under Group_Menu, so renaming Button_Close or its
        // Label child breaks this lookup.
        Group_Menu.transform.Find("Button_Close/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);

        UILabel labelEnchantSuccess = GameUtil.FindChildRecursiveType<UILabel>(Icon_EnchantSuccess.transform, "Label_Enchant");
        GameUtil.SetLabelText(labelEnchantSuccess, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT));
        UILabel labelEnchantSuccess1 = GameUtil.FindChildRecursiveType<UILabel>(Icon_EnchantSuccess.transform, "Label_Success");
        GameUtil.SetLabelText(labelEnchantSuccess1, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS));

        UILabel labelSuccess = GameUtil.FindChildRecursiveType<UILabel>(Icon_Success.transform, "Label_Success");
        GameUtil.SetLabelText(labelSuccess, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS));
        UILabel labelSuccessGreat = GameUtil.FindChildRecursiveType<UILabel>(Icon_Great.transform, "Label_Success");
        GameUtil.SetLabelText(labelSuccessGreat, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS_GREAT));
        UILabel labelSuccessPerfect = GameUtil.FindChildRecursiveType<UILabel>(Icon_Perfect.transform, "Label_Success");
        GameUtil.SetLabelText(labelSuccessPerfect, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS_PERFECT));

        UILabel labelEvolutionSuccessEvo = GameUtil.FindChildRecursiveType<UILabel>(Icon_EvolutionSuccess.transform, "Label_Evolution");
        GameUtil.SetLabelText(labelEvolutionSuccessEvo, StringManager.GetUIString(eUIString.UISTRING_EVOLUTION));

        // The evolution, rebirth and level-expansion icons each pair a title label with the shared
        // success text.
        UILabel labelEvolutionSuccessSuccess = GameUtil.FindChildRecursiveType<UILabel>(Icon_EvolutionSuccess.transform, "Label_Success");
        GameUtil.SetLabelText(labelEvolutionSuccessSuccess, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS));

        UILabel labelSuccessSkillUp = GameUtil.FindChildRecursiveType<UILabel>(Icon_SkillUpOnlySuccess.transform, "Label_Success");
        GameUtil.SetLabelText(labelSuccessSkillUp, StringManager.GetUIString(eUIString.UISTRING_SKILL_LV_UP));

        UILabel labelRebirthSuccessRebirth = GameUtil.FindChildRecursiveType<UILabel>(Icon_RebirthSuccess.transform, "Label_Rebirth");
        GameUtil.SetLabelText(labelRebirthSuccessRebirth, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_COMPOSE));

        UILabel labelRebirthSuccessSuccess = GameUtil.FindChildRecursiveType<UILabel>(Icon_RebirthSuccess.transform, "Label_Success");
        GameUtil.SetLabelText(labelRebirthSuccessSuccess, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS));

        UILabel labelLevelExpandSuccessLevelExpand = GameUtil.FindChildRecursiveType<UILabel>(Icon_LevelExpandSuccess.transform, "Label_LevelExpand");
        GameUtil.SetLabelText(labelLevelExpandSuccessLevelExpand, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_LEVELEXPAND));

        UILabel labelLevelExpandSuccessSuccess = GameUtil.FindChildRecursiveType<UILabel>(Icon_LevelExpandSuccess.transform, "Label_Success");
        GameUtil.SetLabelText(labelLevelExpandSuccessSuccess, StringManager.GetUIString(eUIString.UISTRING_UPGRADE_SUCCESS));


    }
}
