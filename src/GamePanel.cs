/*
 * Drives the in-battle heads-up display. Awake finds the NGUI widgets once, Update refreshes HP,
 * MP, cooldowns, boss bars and the match clock each frame, and the button handlers forward presses
 * to GameManager. Pressing a hero skill button or a party portrait records pressedObj; a drag-out
 * sets isDragSearchingTarget so Update draws a line to the picked enemy, and the drag end reserves
 * the skill on that enemy before StopSearchingTarget clears the state. Auto-skill and speed-up
 * choices load from a per-nickname JSON file in Start but are applied from Update only after the
 * game starts. The skill banner and the cut scene share one last-skill ID that blocks replays
 * until their end callbacks reset it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Boomlagoon.JSON;

public class GamePanel : MonoBehaviour {

    /// <summary>
    /// Threshold in seconds for the countdown center message in Update: it shows at exactly 30, at
    /// each multiple of 10 below 30, and at each second from 5 down to 1, so 25 or 17 hide it.
    /// </summary>
    const int SHOW_MESSAGE_TIME = 30;
    // skill spot effect
    public Transform SkillCastingEffect;

    /// <summary>
    /// Assigned in Awake only when the Sprite_Select child exists; Update turns it on while troop
    /// control is allowed and the player is the current control target.
    /// </summary>
    GameObject SelectSpriteObject;
    /// <summary>
    /// Update shows this while the player is alive and hp is at most 30 percent of MaxHP; with
    /// MaxHP 1000, hp 300 turns it on and hp 301 leaves it off.
    /// </summary>
    GameObject dangerEffect;
    /// <summary>
    /// Front bar of a pair with hpBgBar; the two-slider SmoothUpdateSliderValue snaps one of them
    /// and eases the other, so a lagging strip shows how much HP was just lost or gained.
    /// </summary>
    UISlider hpBar;
    UISlider hpBgBar;
    UISlider mpBar;
    UILabel hpLabel;
    UILabel mpLabel;

    /// <summary>
    /// Indices 0 and 1 hold the hero skills and index 2 the item slot, which Start hides; loops
    /// that wire or reset hero skills stop at MAX_SKILL_SLOT_COUNT - 1 so the item slot is left
    /// out, while the Update cooldown loop covers all three.
    /// </summary>
    SkillButton[] skillButtons;
    /// <summary>
    /// Awake sizes skillButtons from this value and then writes indices 0, 1 and 2 explicitly, so
    /// the value must stay at least 3 or Awake throws an index error.
    /// </summary>
    public static int MAX_SKILL_SLOT_COUNT = 3; // 스킬슬롯 + 아이템슬롯
    
    /// <summary>
    /// Drag hint label; hidden in Awake and re-enabled, with every TweenAlpha on it played forward,
    /// by IsSearchingTargetStatus when the pressed slot's skill cannot take a target.
    /// </summary>
    UILabel skillAlramLabel;

    GameObject bossHpGroup;
    UISlider bossHpBar;

    Transform TStatusBar;
    /// <summary>
    /// Left and right team-total bars for PVP modes; Update fills the left from Team.B entities and
    /// the right from all others, and AllHPSetting fills the portraits, names and ranks beside
    /// them.
    /// </summary>
    UISlider AllHpBarLeft;
    UISlider AllHpBgBarLeft;
    UILabel AllHpLabelLeft;
    UILabel AllHpLvAndNameLabelLeft;
    UISprite AllHpPortraitLeft;

    UISlider AllHpBarRight;
    UISlider AllHpBgBarRight;
    UILabel AllHpLabelRight;
    UILabel AllHpLvAndNameLabelRight;
    UISprite AllHpPortraitlRight;

    Transform AllHPGroup;
    Transform AllHPPvPInfoGroup;
    UILabel AllHpPvPRankLeft;
    UILabel AllHpPvPRankRight;

    Transform AllHPGuildBattleInfoGroup;
    UILabel AllHpGuildBattleGuildNameLeft;
    UILabel AllHpGuildBattleGuildNameRight;
    UISprite AllHpGuildBattleGuildMarkLeft;
    UISprite AllHpGuildBattleGuildMarkRight;
    UISprite AllHpGuildBattleGuildMarkWingLeft;
    UISprite AllHpGuildBattleGuildMarkWingRight;

    GameObject autoButton;
    GameObject speedUpButton;
    GameObject pauseButton;
    GameObject warMessageButton;
    GameObject warMessageMarkGroup;
    UISprite imgPotrait;
    GameObject autoSkillSprite;
    GameObject speedUpSprite;
    UILabel levelLabel;
    GameObject enemyHPGroup;
    UISlider enemyHPBar;
    UILabel enemyHPLabel;
    UISprite enemyPortrait;
    UILabel enemyLevelLabel;
    UILabel timeLabel;
    UILabel PvPAndGuildBattleTimeLabel;

    Transform skillGrid;
    UISprite skillSpriteSource;

    GameObject autoSkillEffect;
    GameObject speedUpEffect;

    public Transform miniMapSpriteArmy1;
    public Transform miniMapSpriteArmy2;
    public Transform miniMapSpriteEnemy1;
    public Transform miniMapSpriteEnemy2;

    GameObject guildWarMiniMap;
    UISprite guildWarMiniMapSprite;
    List<MiniMapSpriteInfo> miniMapSpriteInfos;

    class MiniMapSpriteInfo
    {
        public Entity entity;
        public Transform sprite;
    }

    /// <summary>
    /// Pending values from LoadUserPlayData; Update applies each one once after the game starts and
    /// then clears the flag, so the saved choice is not re-applied every frame.
    /// </summary>
    bool Loaded_useAutoSkill;
    bool LoadSpeedUp;
    public GamePanelTutorial tutorial;
    /// <summary>
    /// Objects toggled together with PickMarkCamera by the A key in Update; ViewToggle holds the
    /// current state and is mirrored into RecvGlobalValue.g_ViewTestCode.
    /// </summary>
    public GameObject[] UICameraTest;
    bool ViewToggle = false;
    GameObject go_VipMsg;

    GameObject autoSkill_Msg;

    /// <summary>
    /// Returns null rather than throwing when index falls outside the array, so callers must check
    /// the result; index 2 returns the item slot button.
    /// </summary>
    public GameObject getSkillButton(int index)
    {
        if (0 <= index && index < skillButtons.Length)
        {
            return skillButtons[index].gameObject;
        }
        else
            return null;
    }

    UILabel titleLabel;
    /// <summary>
    /// Fallback format replaced in Start by the localized string; it takes the current group and
    /// the maximum, so 2 and 3 give "(2/3)" with this default.
    /// </summary>
    private string formProgressState = "({0}/{1})";

    string strStageTitle = string.Empty;
    /// <summary>
    /// NonSerialized keeps Unity from storing this public field with the scene, so it starts at 1
    /// on each load; ShowProgressStateMax resets it to 1 and IncreaseProgressStateCurrent advances
    /// it.
    /// </summary>
    [NonSerialized]
    public int currentStageCount = 1;
    int maxStageCount = 3;

    UILabel Label_ProgressState;
    Transform skillDescriptionGroup;
    UILabel skillDescriptionLabel;
    UILabel skillNameLabel;
    UILabel skillCooltimeLabel;
    Transform m_kCamera0 = null;
    Transform m_kCamera2 = null;
    Transform m_kCamera3 = null;

    float m_fGuildWarEndTimeTick;
    bool m_bGuildWarEndException;

    public GameObject GameOverNextScene;
    public GameObject ReviveList;
    RewardInfo[] rewardCandidateInfos;
    bool m_bTreasureBoxPlay;
    UILabel centerMessageLabel;
    bool showProgressState;
    /// <summary>
    /// Shared by ShowUseSkill and ShowUseSkillCutSceen; a positive value equal to the incoming
    /// skill ID makes both return early, and UseSkillAnimationEndFunc and
    /// UseSkillCutSceneAnimationEndFunc set it back to 0 so the same skill can show again.
    /// </summary>
    int m_iLastUseSkillID;

    Transform recallFriendMsg;
    UILabel LabelRecallMessage;
    /// <summary>
    /// Holds the coroutine instance started by OnRecallFriend so HaltSummonFriend can stop that
    /// exact instance; it is set to null after a halt.
    /// </summary>
    IEnumerator summonFriendTimer;

    /// <summary>
    /// Team HP totals for PVP modes; Update zeroes all four before summing, so values never carry
    /// over between frames.
    /// </summary>
    float AllMyhp;
    float AllMaxMyhp;
    float AllEnemyhp;
    float AllMaxEnemyhp;
    bool isAutoSkillTooltip;
    /// <summary>
    /// Time scale saved when a cut scene freezes the game; 0 means nothing is saved, which
    /// UseSkillCutSceneAnimationEndFunc checks before restoring.
    /// </summary>
    float oldTimeScale;
    public float autoPlaySpriteBlinkSpeed = 1f;
    int m_iBoxChoiseIndex = -1;
    int m_iBoxChoiseIndex2 = -1;
    int m_iBoxChoiseIndex3 = -1;
    List<Transform> rewardObject = new List<Transform>();

    /// <summary>
    /// skillTooltipShowPressTimeConst is how long a press must last before
    /// CheckShowTooltipCondition opens the tooltip; skillTooltipShowTime counts down while the
    /// tooltip is fully visible and is reset to skillTooltipShowTimeConst after each hide, so only
    /// the first tooltip uses the 3-second start value.
    /// </summary>
    public float skillTooltipShowTimeConst = 2f;
    public float skillTooltipShowPressTimeConst = 0.5f;
    public float skillTooltipShowTime = 3f;

    /// <summary>
    /// Runs before Start, so every widget that Start and Update read is resolved here; a child
    /// missing from the hierarchy makes a Find return null and the following GetComponent or
    /// gameObject access throws, leaving the fields after it unset.
    /// </summary>
    private void Awake()
    {
        // Camera Reference
         m_kCamera0 = transform.parent.Find("Camera_UI");
         // Camera_UI_2 and Camera_UI_3 are switched on and off by ShowGamePanel; Camera_UI
         // (m_kCamera0) converts mouse and hit positions for the targeting line.
         m_kCamera2 = transform.parent.Find("Camera_UI_2");
         m_kCamera3 = transform.parent.Find("Camera_UI_3");
        
        skillButtons = new SkillButton[MAX_SKILL_SLOT_COUNT];
        skillButtons[0] = GameUtil.FindChildRecursiveType<SkillButton>(this.transform, "Skill_bar/Grid_HeroSkill/Button_Skill1");
        skillButtons[1] = GameUtil.FindChildRecursiveType<SkillButton>(this.transform, "Skill_bar/Grid_HeroSkill/Button_Skill2");
        // The item slot is looked up as a direct child by name, not under Skill_bar like the two
        // hero skills.
        skillButtons[2] = transform.FindChild("Button_ItemSkill").GetComponent<SkillButton>();

        skillAlramLabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Skill_bar/SkillAlramLabel");
        skillAlramLabel.text = StringManager.GetUIString(eUIString.UISTRING_BATTLE_DRAG_INFO);
        skillAlramLabel.enabled = false;
        
        TStatusBar = GameUtil.FindChildRecursiveType<Transform>(this.transform, "StatusBar");
        hpBar = GameUtil.FindChildRecursiveType<UISlider>(TStatusBar, "Progress_HP");
        hpBgBar = GameUtil.FindChildRecursiveType<UISlider>(TStatusBar, "Progress_HP_Bg");
        mpBar = GameUtil.FindChildRecursiveType<UISlider>(TStatusBar, "Progress_MP");
        hpLabel = GameUtil.FindChildRecursiveType<UILabel>(hpBar.transform, "Label");
        mpLabel = GameUtil.FindChildRecursiveType<UILabel>(mpBar.transform, "Label");

        // PVP modes hide the personal status bar; the team totals in AllHPGroup take its place
        // once AllHPBarEnable turns that group on.
        if(GameManager.g_eGameMode == eGAMEMODE.PVP || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            GameUtil.SetActive(TStatusBar, false);
        }

        bossHpGroup = transform.Find("BossHP").gameObject;
        bossHpBar = bossHpGroup.transform.Find("Progress").GetComponent<UISlider>();
        // Boss and enemy HP groups start hidden; Update shows the boss bar in Dungeon mode while a
        // boss exists, and EnemyHPBarEnable drives the enemy group.
        bossHpGroup.SetActive(false);
        
        Transform enemyHpTransform = transform.Find("EnemyHP");

        enemyHPGroup = enemyHpTransform.gameObject;
        enemyHPBar = enemyHpTransform.Find("Progress_HP").GetComponent<UISlider>();
        enemyHPLabel = enemyHPBar.transform.Find("Label").GetComponent<UILabel>();
        enemyPortrait = enemyHpTransform.Find("Sprite_Portrait").GetComponent<UISprite>();
        enemyLevelLabel = enemyHpTransform.Find("Label_Level").GetComponent<UILabel>();
        enemyHPGroup.SetActive(false);

        AllHPGroup = GameUtil.FindChildRecursiveType<Transform>(this.transform, "AllHP");
        AllHpBarLeft = GameUtil.FindChildRecursiveType<UISlider>(AllHPGroup, "Progress_HP_Left");
        AllHpBgBarLeft = GameUtil.FindChildRecursiveType<UISlider>(AllHPGroup, "Progress_HP_Bg_Left");
        AllHpLabelLeft = GameUtil.FindChildRecursiveType<UILabel>(AllHPGroup, "Progress_HP_Left/Label");
        AllHpLvAndNameLabelLeft = GameUtil.FindChildRecursiveType<UILabel>(AllHPGroup, "Progress_HP_Left/Label_LvAndName");
        AllHpPortraitLeft = GameUtil.FindChildRecursiveType<UISprite>(AllHPGroup, "Sprite_Portrait_Left");

        AllHpBarRight = GameUtil.FindChildRecursiveType<UISlider>(AllHPGroup, "Progress_HP_Right");
        AllHpBgBarRight = GameUtil.FindChildRecursiveType<UISlider>(AllHPGroup, "Progress_HP_Bg_Right");
        AllHpLabelRight = GameUtil.FindChildRecursiveType<UILabel>(AllHPGroup, "Progress_HP_Right/Label");
        AllHpLvAndNameLabelRight = GameUtil.FindChildRecursiveType<UILabel>(AllHPGroup, "Progress_HP_Right/Label_LvAndName");
        AllHpPortraitlRight = GameUtil.FindChildRecursiveType<UISprite>(AllHPGroup, "Sprite_Portrait_Right");

        AllHPPvPInfoGroup = GameUtil.FindChildRecursiveType<Transform>(AllHPGroup, "PvP_Info");
        AllHpPvPRankLeft = GameUtil.FindChildRecursiveType<UILabel>(AllHPPvPInfoGroup, "Left_Rank");
        AllHpPvPRankRight = GameUtil.FindChildRecursiveType<UILabel>(AllHPPvPInfoGroup, "Right_Rank");

        AllHPGuildBattleInfoGroup = GameUtil.FindChildRecursiveType<Transform>(AllHPGroup, "GuildBattle_Info");

        AllHpGuildBattleGuildNameLeft = GameUtil.FindChildRecursiveType<UILabel>(AllHPGuildBattleInfoGroup, "Left_GuildName");
        AllHpGuildBattleGuildNameRight = GameUtil.FindChildRecursiveType<UILabel>(AllHPGuildBattleInfoGroup, "Right_GuildName");

        AllHpGuildBattleGuildMarkLeft = GameUtil.FindChildRecursiveType<UISprite>(AllHPGuildBattleInfoGroup, "Left_GuildMark");
        AllHpGuildBattleGuildMarkRight = GameUtil.FindChildRecursiveType<UISprite>(AllHPGuildBattleInfoGroup, "Right_GuildMark");

        AllHpGuildBattleGuildMarkWingLeft = GameUtil.FindChildRecursiveType<UISprite>(AllHPGuildBattleInfoGroup, "Left_GuildMarkWing");
        AllHpGuildBattleGuildMarkWingRight = GameUtil.FindChildRecursiveType<UISprite>(AllHPGuildBattleInfoGroup, "Right_GuildMarkWing");

        GameUtil.SetActive(AllHPGroup, false);

        autoButton = transform.FindChild("Group_BottomRight/Button_Auto").gameObject;
        autoSkillSprite = autoButton.transform.FindChild("Checkmark").gameObject;
        autoSkillEffect = autoButton.transform.FindChild("FX_ETC_UI_AUTO_Button").gameObject;

        speedUpButton = transform.FindChild("Group_BottomRight/Button_SpeedUp").gameObject;
        speedUpSprite = speedUpButton.transform.FindChild("Checkmark").gameObject;
        speedUpEffect = speedUpButton.transform.FindChild("FX_ETC_UI_Quick_Button").gameObject;


        warMessageButton = transform.FindChild("Group_BottomRight/Button_WarMessage").gameObject;
        warMessageMarkGroup = warMessageButton.transform.FindChild("Checkmark").gameObject;

        pauseButton = transform.FindChild("Button_Pause").gameObject;

        levelLabel = TStatusBar.FindChild("Label_Level").GetComponent<UILabel>();
        timeLabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Time");
        PvPAndGuildBattleTimeLabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Time_PvPAndGuildBattle");

        // Only one clock label stays active: PVP modes use PvPAndGuildBattleTimeLabel, and Update
        // writes the time to that same label, so changing this choice needs the matching change
        // there.
        if (GameManager.g_eGameMode == eGAMEMODE.PVP || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            GameUtil.SetActive(timeLabel.transform, false);
            GameUtil.SetActive(PvPAndGuildBattleTimeLabel.transform, true);
        }
        else
        {
            GameUtil.SetActive(timeLabel.transform, true);
            GameUtil.SetActive(PvPAndGuildBattleTimeLabel.transform, false);
        }

        skillGrid = TStatusBar.Find("Grid_Skill");
        skillSpriteSource = TStatusBar.Find("Sprite_Skill").GetComponent<UISprite>();
        // Template for effect icons, hidden so that only the copies that GameUtil.setEffectIcon
        // places under skillGrid are visible.
        skillSpriteSource.gameObject.SetActive(false);

        Transform selectSprite = TStatusBar.Find("Button_Portrait/Sprite_Select");
        if (selectSprite != null)
        {
            SelectSpriteObject = selectSprite.gameObject;
        }
        dangerEffect = TStatusBar.Find("Button_Portrait/FX_ETC_UI_Team_HP_Danger").gameObject;
        go_VipMsg = transform.Find("Group_Msg").gameObject;
        autoSkill_Msg = transform.Find("Group_AutoSkillMsg").gameObject;

        guildWarMiniMap = transform.Find("GuildWarMiniMap").gameObject;
        guildWarMiniMapSprite = guildWarMiniMap.transform.Find("Sprite_Map").GetComponent<UISprite>();
        guildWarMiniMap.SetActive(false);

        titleLabel = transform.Find("Label_Title").GetComponent<UILabel>();
        titleLabel.text = string.Empty;

        Label_ProgressState = transform.Find("Label_ProgressState").GetComponent<UILabel>();
        Label_ProgressState.text = string.Empty;

        recallFriendMsg = transform.Find("Group_recallFriendMsg");
        LabelRecallMessage = recallFriendMsg.Find("Label_recallFriendMsg").GetComponent<UILabel>();
        recallFriendMsg.gameObject.SetActive(false);

        skillDescriptionGroup = transform.Find("Group_SkillDescription");
        skillDescriptionLabel = skillDescriptionGroup.Find("Label_Description").GetComponent<UILabel>();
        skillNameLabel = skillDescriptionGroup.Find("Label_Name").GetComponent<UILabel>();
        skillCooltimeLabel = skillDescriptionGroup.Find("Label_Cooltime").GetComponent<UILabel>();

        centerMessageLabel = transform.FindChild("Label_CenterMessage").GetComponent<UILabel>();
        if (centerMessageLabel != null)
        {
            centerMessageLabel.enabled = false;
        }

        // Skill Sprite 쪽
        Transform UseSkillT = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_UseSkill");
        // DestroyImmediate removes each child at once, so childCount drops and the loop ends;
        // Destroy would defer removal to the end of the frame and this loop would never finish.
        while(UseSkillT.childCount > 0)
        {
            DestroyImmediate(UseSkillT.GetChild(0).gameObject);
        }
        // NGUI EventDelegate resolves its callback by the method name string, so renaming
        // UseSkillAnimationEndFunc would quietly stop m_iLastUseSkillID from being reset after the
        // banner.
        if (m_transUseSkillPrefab != null)
        {
            m_transGroupUseSkill = Instantiate(m_transUseSkillPrefab) as Transform;
            GlobalUtils.SetLayer(m_transGroupUseSkill.gameObject, UseSkillT.gameObject.layer);
            m_transGroupUseSkill.parent = UseSkillT;
            m_transGroupUseSkill.localScale = m_transUseSkillPrefab.localScale;
            m_transGroupUseSkill.localPosition = m_transUseSkillPrefab.localPosition;

            m_tweenUseSkill = m_transGroupUseSkill.GetComponent<UIPlayTween>();
            m_tweenUseSkill.onFinished.Clear();
            EventDelegate ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "UseSkillAnimationEndFunc";
            m_tweenUseSkill.onFinished.Add(ev);

            m_spriteUseSkillPortrait = GameUtil.FindChildRecursiveType<UISprite>(m_transGroupUseSkill, "Portrait");
            m_labelSkillDescription = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupUseSkill, "SkillName");
            m_labelSkillName = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupUseSkill, "CharacterName");

            var transformLayout = m_transGroupUseSkill.GetComponent<UIWidget>();
            // With relative 0 the top anchor refers to the parent's lower edge, and absolute 320
            // places the banner's top a fixed 320 units above it instead of scaling with the
            // parent.
            transformLayout.SetAnchor(transform.parent);
            transformLayout.topAnchor.relative = 0f;
            transformLayout.topAnchor.absolute = 320;
        }
        // Skill CutScene 쪽
        if(m_transUseSkillCutSceenPrefab != null)
        {
            m_transGroupUseSkillCutSceen = Instantiate(m_transUseSkillCutSceenPrefab) as Transform;
            m_transGroupUseSkillCutSceen.parent = UseSkillT;
            m_transGroupUseSkillCutSceen.localScale = m_transUseSkillCutSceenPrefab.localScale;
            m_transGroupUseSkillCutSceen.localPosition = m_transUseSkillCutSceenPrefab.localPosition;

            m_tweenUseSkillCutSceen = m_transGroupUseSkillCutSceen.GetComponent<UIPlayTween>();
            m_tweenUseSkillCutSceen.onFinished.Clear();
            EventDelegate ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "UseSkillCutSceneAnimationEndFunc";
            m_transGroupUseSkillCutSceenBG1 = m_transGroupUseSkillCutSceen.FindChild("BG1").GetComponent<UITweener>();
            // The cut-scene end callback hangs on the BG1 tweener, not on the UIPlayTween, so the
            // time scale is restored only when BG1 finishes its tween.
            m_transGroupUseSkillCutSceenBG1.onFinished.Add(ev);

            m_textureUseSkillCutSceenPortrait = GameUtil.FindChildRecursiveType<UITexture>(m_transGroupUseSkillCutSceen, "Portrait");
            m_textureUseSkillCutSceenShadow = GameUtil.FindChildRecursiveType<UITexture>(m_transGroupUseSkillCutSceen, "Portrait_Shadow_Eff");
            m_labelUseSkillNameCutSceen = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupUseSkillCutSceen, "SkillName");
            m_labelUseSkillDescriptionCutSceen = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupUseSkillCutSceen, "SkillDescription");

            m_transGroupUseSkillCutSceen.gameObject.SetActive(false);
        }

        // globalValues
        float maxCoolTime = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_GlobalCoolTimeSec);

        // Party Button
        m_transPartyGrid = GameUtil.FindChildRecursiveType<Transform>(this.transform, "StatusParty/Grid");
        // The summon-friend button, its portrait, the cooldown overlay sprite and the countdown
        // label; the label stays hidden until OnRecallFriend starts a countdown.
        recallFriend = transform.FindChild("Group_BottomRight/Button_RecallFriend").gameObject;
        recallFriend_Sprite = GameUtil.FindChildRecursiveType<UISprite>(recallFriend.transform, "Sprite_Portrait");
        recallFriend_Sprite_CoolTime = GameUtil.FindChildRecursiveType<UISprite>(recallFriend.transform, "Sprite_Portrait_CoolTime");
        recallFriend_CoolTimeLabel = GameUtil.FindChildRecursiveType<UILabel>(recallFriend.transform,"Label_CoolTime");
        recallFriend_CoolTimeLabel.gameObject.SetActive(false);

        // InGame : 화면가운데 라벨 - 스테이지 조건으로 바뀜
        m_transGroupConditionMessage = transform.FindChild("GroupConditionMessage");
        // The condition banner's starting local position is kept as the show start, and its
        // x-mirrored copy as the hide end: a banner at x -400 slides in to x 0 and leaves toward x
        // 400.
        m_labelCondition = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupConditionMessage, "Label_Condition");
        m_GroupConditionTweenPosition = GameUtil.FindChildRecursiveType<TweenPosition>(m_transGroupConditionMessage, string.Empty);
        m_GroupConditionFirstTweenPos = m_transGroupConditionMessage.localPosition;
        m_GroupConditionSecondTweenPos = new Vector3(m_transGroupConditionMessage.localPosition.x * -1, m_transGroupConditionMessage.localPosition.y, m_transGroupConditionMessage.localPosition.z);

        // Intro 스킵 버튼 초기화
        Transform skipTransform = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Button_IntroSkip");
        if(skipTransform != null)
        {
            m_objButtonIntroSkip = skipTransform.gameObject;
        }

        // 채팅 버튼 초기화
        Transform chatTransform = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Button_Chat");
        if (chatTransform != null)
        {
            m_objButtonChatting = chatTransform.gameObject;
        }

        Transform statusPartyT = GameUtil.FindChildRecursiveType<Transform>(this.transform, "StatusParty");
        m_transStatusPartyGrid = statusPartyT.Find("Grid").GetComponent<UIGrid>();

        m_transSkill_bar = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Skill_bar");
        m_gridHeroSkill = GameUtil.FindChildRecursiveType<UIGrid>(this.transform, "Skill_bar/Grid_HeroSkill");

        // Hides the editor-only button group if the hierarchy has one.
        buildButtons_forEditor();

        DynamicUIManager.CreateWarnning(transform);

        RecvGlobalValue.ResumeCameraMove();
        SetLabelString();

        // enemy searh indicator
        Transform indicator = ObjectManager.instance.CreateInstance(searchingEnemyIndicator, Vector3.zero, Quaternion.identity, null);
        float indicatorScale = LocalValueFloat.Get(LVKey.SkillTargetIndicatorScale);
        searchingEnemyIndicatorInst = indicator.gameObject;
        searchingEnemyIndicatorBinder = searchingEnemyIndicatorInst.gameObject.AddComponent<EntityBinder>();
        searchingEnemyIndicatorBinder.BindEntity = null;
        searchingEnemyIndicatorBinder.hitPos = 2;
        searchingEnemyIndicatorBinder.binderRotate = false;
        // Settings are stored as 0 to 255 and divided by 255 into Unity's 0 to 1 range, so 255
        // gives 1.0 and 51 gives 0.2; alpha keeps 1 from the Color.white start value.
        indicatorColor.r = LocalValueInt.Get(LVKey.SkillTargetIndicatorColorRed) / 255.0f;
        indicatorColor.g = LocalValueInt.Get(LVKey.SkillTargetIndicatorColorGreen) / 255.0f;
        indicatorColor.b = LocalValueInt.Get(LVKey.SkillTargetIndicatorColorBlue) / 255.0f;

        // Stop(true) followed by Play(true) restarts the particle system and its children, so
        // particles already emitted with the prefab's color and size are cleared.
        if (searchingEnemyIndicatorInst.particleSystem)
        {
            SkillFocusManager.ParticleSystemColorRecursively(indicator, indicatorColor);
            SkillFocusManager.ParticleSystemSizeRecursively(indicator, indicatorScale);
            searchingEnemyIndicatorInst.particleSystem.Stop(true);
            searchingEnemyIndicatorInst.particleSystem.Play(true);
        }

        // LayerMask.NameToLayer returns -1 when the configured layer name does not exist.
        int indicatorLayer = LayerMask.NameToLayer(LocalValueString.Get(LVKey.SkillTargetIndicatorLayer));
        SkillFocusManager.ChangeLayersRecursively(indicator, indicatorLayer);

        searchingEnemyIndicatorInst.SetActive(false);

        // searh line
        Transform line = ObjectManager.instance.CreateInstance(searchingLine, Vector3.zero, Quaternion.identity, null);
        // The drag line gets its width and its disabled color here; OnUpdateSearchingTarget
        // switches it to indicatorColor while an enemy is picked.
        float dragLineWidth = LocalValueFloat.Get(LVKey.SkillTargetDragLineWidth);
        dragLineInst = line.GetComponentInChildren<LineRenderer>();
        dragLineInst.SetWidth(dragLineWidth, dragLineWidth);
        dragLineDisableColor.r = LocalValueInt.Get(LVKey.SkillTargetDragLineDisableColorRed) / 255.0f;
        dragLineDisableColor.g = LocalValueInt.Get(LVKey.SkillTargetDragLineDisableColorGreen) / 255.0f;
        dragLineDisableColor.b = LocalValueInt.Get(LVKey.SkillTargetDragLineDisableColorBlue) / 255.0f;
        dragLineInst.SetColors(dragLineDisableColor, dragLineDisableColor);

        int dragLineLayer = LayerMask.NameToLayer(LocalValueString.Get(LVKey.SkillTargetDragLineLayer));
        SkillFocusManager.ChangeLayersRecursively(line, dragLineLayer);

        dragLineInst.enabled = false;
    }

    /// <summary>
    /// Runs after Awake; LoadUserPlayData comes first because it sets UseAutoSkill and UseSpeedUp
    /// to false, so UseAutoSkill_UI and UseSpeedUp_UI below draw both buttons as off until Update
    /// applies the saved values.
    /// </summary>
    void Start()
    {

        LoadUserPlayData();
        HidProgressState();

        //Making HeroButton
        GameDataHero curHero;
        // When the player's TableID has no hero row, the portrait and level label keep their
        // prefab values and imgPotrait stays null.
        if (GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out curHero))
        {
            Transform statusBar = transform.FindChild("StatusBar");
            imgPotrait = statusBar.FindChild("Button_Portrait").FindChild("Sprite").GetComponent<UISprite>();
            imgPotrait.spriteName = curHero.Prefabs;
            imgPotrait.transform.parent.GetComponent<UIButtonMessage>().target = this.gameObject;
            levelLabel.text = GameUtil.GetLevelString(curHero.Level);
        }
        skillButtons[2].gameObject.SetActive(false);

        formProgressState = StringManager.GetUIString(eUIString.UISTRING_formProgressState);

        UseAutoSkill_UI();
        UseSpeedUp_UI();

        recallFriend.SetActive(false);

        // Color is a struct, so a copy is edited and written back; all four channels, alpha
        // included, come from 0 to 255 settings divided by 255.
        Color twinkleColor = twinkleEffectColor;
        twinkleColor.r = LocalValueInt.Get(LVKey.SkillTargetTwinkleColorRed) / 255.0f;
        twinkleColor.g = LocalValueInt.Get(LVKey.SkillTargetTwinkleColorGreen) / 255.0f;
        twinkleColor.b = LocalValueInt.Get(LVKey.SkillTargetTwinkleColorBlue) / 255.0f;
        twinkleColor.a = LocalValueInt.Get(LVKey.SkillTargetTwinkleColorAlpha) / 255.0f;
        twinkleEffectColor = twinkleColor;
        twinkleEffectCycleTime = LocalValueFloat.Get(LVKey.SkillTargetTwinkleCycleTime);
    }


    // 친구 소환하기 버튼
    public void setRecallFriend()
    {
        // Hides both the button and its help message when summon mode is off or no friend is
        // listed; otherwise only the first list entry's class picks the portrait, as "L_" plus the
        // small class sprite name.
        if (GameManager.instance.isSummonFriendMode == false || GameManager.instance.summonFriendList.Count <= 0)
        {
            recallFriend.SetActive(false);
            recallFriendMsg.gameObject.SetActive(false);
            return;
        }

        Entity _player = GameManager.instance.summonFriendList[0];
        ClassType type = _player.GetClassType();
        string hero_Name = "L_" + GameUtil.GetHeroClassSpriteSmall((int)type);

        recallFriend.SetActive(true);
        recallFriend_Sprite.spriteName = hero_Name;
        recallFriend_Sprite_CoolTime.spriteName = hero_Name;
        recallFriend_Sprite_CoolTime.gameObject.SetActive(false);
    }
    /// <summary>
    /// Fill ratio is current over max, clamped at 0 from below; 7.6 of 10 gives fill 0.76 and label
    /// "7", because the int cast truncates, and N0 adds group separators from 1000 upward.
    /// </summary>
    public void SetRecallFriendCoolTime(float fCurCoolTime, float fMaxCoolTime)
    {
        float fFirstRatio = fCurCoolTime / fMaxCoolTime;
        if (fFirstRatio < 0)
            fFirstRatio = 0;

        recallFriend_Sprite_CoolTime.fillAmount = fFirstRatio;

        int curTime = (int)fCurCoolTime;
        recallFriend_CoolTimeLabel.text = curTime.ToString("N0");
    }

    /// <summary>
    /// PlayForward then ResetToBeginning restarts the fade-in from its start, even when an earlier
    /// fade was only part way through.
    /// </summary>
    void OnPressRecallFriendMsg(GameObject obj)
    {
        LabelRecallMessage.text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_HELP_RECALLFRIEND);
        recallFriendMsg.gameObject.SetActive(true);
        recallFriendMsg.GetComponent<TweenAlpha>().PlayForward();
        recallFriendMsg.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    /// <summary>
    /// The help message is faded out first, so a tap while it is visible only starts hiding it; the
    /// summon goes ahead only once the panel alpha has reached 0, and only in summon mode with a
    /// friend listed.
    /// </summary>
    void OnRecallFriend(GameObject obj)
    {
        recallFriendMsg.GetComponent<TweenAlpha>().PlayReverse();
        if (recallFriendMsg.GetComponent<UIPanel>().alpha > 0.0f) 
            return;

        if (GameManager.instance.isSummonFriendMode == false)
            return;

        if (GameManager.instance.summonFriendList.Count <= 0)
            return;

        // 소환하기 튜토리얼 끝 (InGame -> ResumeGame);
        if (tutorial.tutorialStart)
        {
            // During the ForceInGame_01 tutorial, a summon advances the guide and resumes the
            // paused game before the summon itself runs.
            if (tutorial.tutorial_guide != null)
            {
                if (tutorial.tutorial_guide.tutorialPanelType == TutorialType.ForceInGame_01)
                {
                    tutorial.tutorial_guide.NextTutorial();
                    tutorial.ResumeGameFun();
                }
            }
        }

        // The same active time is passed to GameManager.SummonFriend and used as the length of the
        // local countdown.
        float wait_time = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_SummonFriendActiveTime);
        GameManager.instance.SummonFriend(wait_time);

        recallFriend_CoolTimeLabel.gameObject.SetActive(true);
        recallFriend_Sprite_CoolTime.gameObject.SetActive(true);

        summonFriendTimer = SummonFriendTimer(wait_time);
        StartCoroutine(summonFriendTimer);
    }
    /// <summary>
    /// Counts down in scaled time: the inner loop yields without subtracting while a skill focus, a
    /// pause or troop relocation is active, and a time scale of 0 makes deltaTime 0. With 10
    /// seconds and a 2-second pause, it ends after about 12 seconds at normal speed, then clears
    /// the UI and reports SummonFriendTimeOver.
    /// </summary>
    IEnumerator SummonFriendTimer(float waitTime)
    {
        float currentTime = waitTime;
        while (true)
        {
            while (SkillFocusManager.IsFocusing() || GameManager.isPauseGame || GameManager.instance.TroopsRelocationMode)
            {
                yield return null;
            }

            SetRecallFriendCoolTime(currentTime, waitTime);
            currentTime -= 1f* Time.deltaTime;
            if (currentTime <= 0)
            {
                break;
            }
            yield return null;
        }
        SetRecallFriendCoolTime(0, waitTime);
        recallFriend.SetActive(false);
        recallFriendMsg.gameObject.SetActive(false);
        GameManager.instance.SummonFriendTimeOver();
    }

    /// <summary>
    /// Ends a summon early with the same final UI state as natural expiry; the coroutine is stopped
    /// first so it cannot reach its own SummonFriendTimeOver call afterwards.
    /// </summary>
    public void HaltSummonFriend()
    {
        float wait_time = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_SummonFriendActiveTime);
        if (summonFriendTimer != null)
        {
            StopCoroutine(summonFriendTimer);
            summonFriendTimer = null;
        }
        SetRecallFriendCoolTime(0, wait_time);
        recallFriend.SetActive(false);
        recallFriendMsg.gameObject.SetActive(false);
        GameManager.instance.SummonFriendTimeOver();
    }

    /// <summary>
    /// Does nothing without the portrait prefab; otherwise it rebuilds the party grid from
    /// gameNPCInfoList and wires press, release and drag events for the portraits and the two hero
    /// skill buttons.
    /// </summary>
    public void CreatePortraitList()
    {
        if (GameManager.instance.prefebSlotPortrait == null)
        {
            return;
        }

        // Clear SkillButtonNPC list
        while (m_transPartyGrid.childCount > 0)
        {
            DestroyImmediate(m_transPartyGrid.GetChild(0).gameObject);
        }

        foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
        {
            // A failed Instantiate skips that NPC, leaving its portrait field untouched.
            GameObject gameObjectPortrait = Instantiate(GameManager.instance.prefebSlotPortrait, Vector3.zero, Quaternion.identity) as GameObject;
            if (gameObjectPortrait == null)
            {
                continue;
            }

            SkillButtonNPC npcSkillButton = gameObjectPortrait.GetComponent<SkillButtonNPC>();

            // Update, the tooltip check, clicks and targeting all find an NPC by comparing this
            // stored portrait with the pressed GameObject.
            npc.portrait = npcSkillButton;

            gameObjectPortrait.transform.parent = m_transPartyGrid;
            gameObjectPortrait.transform.localScale = Vector3.one;

            // Pointing every UIButtonMessage at this panel makes their messages resolve to
            // handlers on this component.
            foreach (UIButtonMessage b in gameObjectPortrait.GetComponents<UIButtonMessage>())
            {
                b.target = this.gameObject;
            }
            
            // add event trigger for searching target
            EventDelegate ev = null;
            
            // Event chain per portrait: press pauses camera movement, release resumes it, drag-out
            // starts targeting when this portrait is pressedObj, and drag end reserves the skill;
            // the Parameter binds the portrait itself as the handler argument.
            ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "PauseCameraMove";
            gameObjectPortrait.GetComponent<UIEventTrigger>().onPress.Add(ev);

            ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "ResumeCameraMove";
            gameObjectPortrait.GetComponent<UIEventTrigger>().onRelease.Add(ev);

            ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "OnTargetingSkillReserve";
            EventDelegate.Parameter param_01 = new EventDelegate.Parameter(npcSkillButton.gameObject);
            ev.parameters[0] = param_01;
            gameObjectPortrait.GetComponent<UIEventTrigger>().onDragEnd.Add(ev);

            ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "OnSearchingTarget";
            EventDelegate.Parameter param_01_ = new EventDelegate.Parameter(npcSkillButton.gameObject);
            ev.parameters[0] = param_01_;
            gameObjectPortrait.GetComponent<UIEventTrigger>().onDragOut.Add(ev);

            EventDelegate ev2 = new EventDelegate();
            ev2.target = this;
            ev2.methodName = "ClearShowTooltipCondition";
            // Leaving the portrait or releasing it cancels the pending tooltip, so only a press
            // held in place reaches the tooltip delay.
            gameObjectPortrait.GetComponent<UIEventTrigger>().onDragOut.Add(ev2);
            gameObjectPortrait.GetComponent<UIEventTrigger>().onRelease.Add(ev2);
            npcSkillButton.SetCharInfo(npc.itemKey);
        }

        // Reposition lays out the new children; it sees the correct set because the old ones were
        // already destroyed immediately.
        m_transPartyGrid.GetComponent<UIGrid>().Reposition();

        // Adds a UIEventTrigger to a hero skill button that lacks one, then wires drag end to
        // OnTargetingSkillReserve and drag-out or release to ClearShowTooltipCondition.
        for (int i = 0; i < MAX_SKILL_SLOT_COUNT - 1; ++i)
        {
            // add event trigger for searching target
            UIEventTrigger et = skillButtons[i].gameObject.GetComponent<UIEventTrigger>();
            if (et == null)
            {
                et = skillButtons[i].gameObject.AddComponent<UIEventTrigger>();
            }

            EventDelegate ev = null;
            ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "OnTargetingSkillReserve";
            EventDelegate.Parameter param_01 = new EventDelegate.Parameter(skillButtons[i].gameObject);
            ev.parameters[0] = param_01;
            et.onDragEnd.Add(ev);

            EventDelegate ev2 = new EventDelegate();
            ev2.target = this;
            ev2.methodName = "ClearShowTooltipCondition";
            et.onDragOut.Add(ev2);
            et.onRelease.Add(ev2);
        }
    }

    /// <summary>
    /// Refreshes the player level label and asks each NPC portrait to reload its character info
    /// from its item key.
    /// </summary>
    public void UpdatePortraitLevel()
    {
        GameDataHero curHero;
        if (GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out curHero))
        {
            levelLabel.text = GameUtil.GetLevelString(curHero.Level);
        }

        foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
        {
            npc.portrait.SetCharInfo(npc.itemKey);
        }
    }
    /// <summary>
    /// Hides both hero buttons, then shows one for each listed ID found in the skill table; a list
    /// [501] shows button 0 with that icon and leaves button 1 hidden, and IDs missing from the
    /// table also leave their button hidden.
    /// </summary>
    public void ResetSkillButton(List<int> skillTableIDs)
    {
        int NumSkillID = skillTableIDs.Count;
        for (int i = 0; i < MAX_SKILL_SLOT_COUNT - 1; i++)
        {
            skillButtons[i].gameObject.SetActive(false);
            if (i < NumSkillID)
            {
                Skill curSkill;
                if (GameFramework.Instance._SkillTable.GetData((uint)skillTableIDs[i], out curSkill))
                {
                    skillButtons[i].ChangeSprite(curSkill.skillIcon);
                    skillButtons[i].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Per-frame order: guards, skill cooldowns, HP and MP bars, mode-specific bars, NPC portraits,
    /// clock and countdown messages, deferred saved settings, tooltip timing, then drag targeting.
    /// Returns early when GameManager or the player is missing.
    /// </summary>
    void Update()
    {
        if (GameManager.instance == null)
        {
            return;
        }

        Entity player = GameManager.instance.player;

        if (player == null)
        {
            return;
        }

        //숨기기 버튼 눌렀을때
        if(Input.GetKeyUp(KeyCode.A))
        {
            // The A key flips the test view on and off for the UICameraTest objects and
            // PickMarkCamera.
            ViewToggle = !ViewToggle;
            RecvGlobalValue.g_ViewTestCode = ViewToggle;
            for (int i = 0; i < UICameraTest.Length; i++)
            {
                UICameraTest[i].SetActive(ViewToggle);
            }
            PickMarkCamera.instance.gameObject.SetActive(ViewToggle);
        }
        // Each of the three slots, item slot included, reads cooldown data from the player, with a
        // fixed stack count of 1.
        for (int i = 0; i < MAX_SKILL_SLOT_COUNT; ++i)
        {
            Entity skillOwner = player;
            bool bCanUse = skillOwner.CanUseSkill(i, false, true);
            float fCoolTime = skillOwner.GetSkillCoolTime(i);
            float fRemainTime = skillOwner.GetSkillRemainTime(i, true);
            int stackCount = 1;

            skillButtons[i].UpdateCoolTime(bCanUse, fCoolTime, fRemainTime, stackCount, i);
        }

        float hpValue = player.hp / player.MaxHP;
        float mpValue = player.mp / player.MaxMP;

        // Before the game starts, bars are set directly, so the first gameplay frame eases from
        // the real values instead of from prefab defaults.
        if (GameManager.g_bGameStart)
        {
            SmoothUpdateSliderValue(hpBar, hpBgBar, hpValue);
            SmoothUpdateSliderValue(mpBar, mpValue);
        }
        else
        {
            hpBar.value = hpValue;
            hpBgBar.value = hpValue;
            mpBar.value = hpValue;
        }

        // HP and MP are truncated to whole numbers, e.g. hp 123.9 with MaxHP 500 shows "123 /
        // 500".
        hpLabel.text = ((int)player.hp).ToString() + " / " + player.MaxHP.ToString();
        mpLabel.text = ((int)player.mp).ToString() + " / " + player.MaxMP.ToString();

        SelectSpriteObject.SetActive(GameManager.instance.canTroopControl && GameManager.instance.GetControlTarget() == player);
        dangerEffect.SetActive(player.IsAlive && player.hp <= player.MaxHP * 0.3f);

        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
        {
            bossHpGroup.SetActive(GameManager.instance.boss != null);

            if (GameManager.instance.boss != null)
            {
                SmoothUpdateSliderValue(bossHpBar, GameManager.instance.boss.hp / GameManager.instance.boss.MaxHP);
            }
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.PVP || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            // Sums HP by team each frame; Team.B counts as the left side and any other team as the
            // right, and null entries are skipped.
            List<Entity> entites = GameManager.instance.FindEntities();
            if (entites != null)
            {
                AllMyhp = 0.0f;
                AllMaxMyhp = 0.0f;
                AllEnemyhp = 0.0f;
                AllMaxEnemyhp = 0.0f;

                for (int i = 0; i < entites.Count; ++i)
                {
                    if (entites[i] == null)
                        continue;

                    if (entites[i].team == Team.B)
                    {
                        AllMyhp += entites[i].hp;
                        AllMaxMyhp += entites[i].MaxHP;
                    }
                    else
                    {
                        AllEnemyhp += entites[i].hp;
                        AllMaxEnemyhp += entites[i].MaxHP;
                    }
                }

                SmoothUpdateSliderValue(AllHpBarLeft, AllMyhp / AllMaxMyhp);
                SmoothUpdateSliderValue(AllHpBarRight, AllEnemyhp / AllMaxEnemyhp);
            }
        }

        foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
        {
            npc.portrait.UpdateUI_NpcSkill(npc.entity);
        }

        int remainSeconds = 0;
        if (GameManager.g_bGameStart)
        {
            // When TutorialStart(PartyStatus) is true, Dungeon and NweGPVP show remaining time,
            // otherwise they and the other modes show elapsed time; negative values are clamped to
            // 0.
            bool bIsTutorial = LocalDataUtil.TutorialStart(TutorialType.PartyStatus);
            // A Dungeon without a timer ends the frame here, so the clock, the tooltip and the
            // targeting update below are skipped; an active drag is stopped first so it does not
            // stay visible.
            if (GameManager.g_eGameMode == eGAMEMODE.Dungeon && GameManager.g_bIsNotTimer == true)
            {
                if(isDragSearchingTarget)
                {
                    StopSearchingTarget();
                }

                return;
            }

            if (GameManager.g_eGameMode == eGAMEMODE.Dungeon || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
            {
                if (bIsTutorial)
                {
                    remainSeconds = (int)GameManager.instance.RemainTime;
                    if (remainSeconds < 0)
                    {
                        remainSeconds = 0;
                    }
                }
                else
                {
                    remainSeconds = (int)GameManager.instance.ElapsedTime;
                    if (remainSeconds < 0)
                    {
                        remainSeconds = 0;
                    }
                }
            }
            else
            {
                remainSeconds = (int)GameManager.instance.ElapsedTime;
                if (remainSeconds < 0)
                {
                    remainSeconds = 0;
                }
            }

            // update time label
            int sec = remainSeconds % 60;
            // Minutes and seconds are formatted with two digits each, so 125 seconds shows "02:05"
            // and 3725 seconds "62:05".
            int min = remainSeconds / 60;

            if (GameManager.g_eGameMode == eGAMEMODE.PVP || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
            {
                GameUtil.SetLabelText(PvPAndGuildBattleTimeLabel, string.Format("{0:00}:{1:00}", min, sec));
            }
            else
            {
                GameUtil.SetLabelText(timeLabel, string.Format("{0:00}:{1:00}", min, sec));
            }

            if (GameManager.g_eGameMode == eGAMEMODE.Dungeon || GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
            {
                // update for 초침 메세지 콜백
                if (bIsTutorial)
                {
                    #region 1분 남은 전장에서 30초 ~ 10초 문자열 색상 번호 2에서 표시 추가 수정
                    // At 0 seconds this condition is also true, but the time-over block right
                    // below hides the message again while the dungeon is not cleared.
                    if (remainSeconds == SHOW_MESSAGE_TIME ||
                        (remainSeconds < SHOW_MESSAGE_TIME && remainSeconds % 10 == 0) ||
                        (remainSeconds <= 5 && remainSeconds > 0))
                    {
                        string showMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_INGAME_TIME_MESSAGE);
                        string _feedMessage = GameUtil.GetLineFeed(string.Format(showMessage, remainSeconds.ToString("N0")));
                        showCenterMessage(true, _feedMessage, true);
                    }
                    else
                    {
                        showCenterMessage(false, string.Empty);
                    }
                    #endregion

                    // Time-over is reported once: SetDungeonClearFail runs only while m_isTimeOver
                    // is false, and NweGPVP also calls IsNweGPVPTimeOver.
                    if (GameManager.instance.clearDunjeonTime == false &&
                        remainSeconds <= 0)
                    {
                        showCenterMessage(false, string.Empty);
                        if (GameManager.instance.m_isTimeOver == false)
                        {
                            // 던전의 모든 대장들의 체력이 0이 되었을때 처리 (타임오버에 의한 게임 종료)
                            GameManager.instance.SetDungeonClearFail();

                            // 길드전 게임 종료
                            if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
                            {
                                GameManager.instance.IsNweGPVPTimeOver();
                            }
                        }
                    }
                }
            }
        }

        if (GameManager.g_bGameStart)
        {
            // Modes not listed in the switch keep TutorialType.None, so the saved auto-skill value
            // is applied at the first started frame; Dungeon and PVP wait until TutorialStart
            // returns true for their tutorial type.
            TutorialType tType = TutorialType.None;
            switch (GameManager.g_eGameMode)
            {
                case eGAMEMODE.Dungeon: tType = TutorialType.ForceInGame_01; break;
                case eGAMEMODE.PVP: tType = TutorialType.PVP; break;
                case eGAMEMODE.Wave: tType = TutorialType.None; break;
            }

            if (Loaded_useAutoSkill)
            {
                if (tType == TutorialType.None || LocalDataUtil.TutorialStart(tType))
                {
                    GameManager.instance.UseAutoSkill = true;
                    Loaded_useAutoSkill = false;
                }
            }

            if (GameManager.g_eGameMode != eGAMEMODE.Wave)
            {
                // OnToggleSpeedUp flips UseSpeedUp, which LoadUserPlayData set to false, so this
                // turns speed-up on, subject to the item check inside it; Wave mode never applies
                // the saved speed-up.
                if (LoadSpeedUp)
                {
                    LoadSpeedUp = false;
                    OnToggleSpeedUp(null);
                }
            }
        }

        // The tooltip timers run after the mode logic; HideSkillTooltip counts down only while the
        // tooltip panel is fully opaque.
        CheckShowTooltipCondition();
        HideSkillTooltip();

        if(isDragSearchingTarget)
        {
            OnUpdateSearchingTarget();
        }
    }

    /// <summary>
    /// The text is replaced even when hiding; with isTweenAlpha the fade tween restarts from its
    /// beginning and runs only while the label is shown.
    /// </summary>
    public void showCenterMessage(bool isShow, string strMessage = "", bool isTweenAlpha = false)
    {
        if(centerMessageLabel != null)
        {
            centerMessageLabel.enabled = isShow;
            centerMessageLabel.text = strMessage;

            if(isTweenAlpha)
            {
                TweenAlpha ta = centerMessageLabel.GetComponent<TweenAlpha>();
                if(ta != null)
                {
                    ta.ResetToBeginning();
                    ta.enabled = isShow;
                }
            }
        }
    }

    /// <summary>
    /// Eases toward the target by a deltaTime-based fraction: at deltaTime 0.02, going from 1.0 to
    /// 0.5 gives 0.5 x 0.02 + 1.0 x 0.98 = 0.99. A target of 0 or below uses five times the rate,
    /// e.g. 1.0 to 0 gives 0.9, and a result within 0.001 snaps to the target.
    /// </summary>
    void SmoothUpdateSliderValue(UISlider slider, float targetValue)
    {
        float currentValue = slider.value;
        float accel = 1;

        if (0 >= targetValue)
        {
            accel = 5;
        }

        if ((targetValue > currentValue) || (targetValue < currentValue))
        {
            float rateValue = Time.deltaTime * accel;
            float newValue = ((targetValue * (rateValue)) + (currentValue * (1f - rateValue)));

            if (Mathf.Abs(targetValue - newValue) <= 0.001f)
            {
                newValue = targetValue;
            }

            slider.value = newValue;
        }
    }

    /// <summary>
    /// When the value drops, the front bar jumps to the target and the back bar eases down, e.g.
    /// front and back at 0.8 with target 0.6; when it rises, the back jumps and the front eases up.
    /// A missing back bar falls back to easing the front alone.
    /// </summary>
    void SmoothUpdateSliderValue(UISlider foreSlider, UISlider backSlider, float targetValue)
    {
        if (foreSlider == null)
        {
            return;
        }

        if (backSlider == null)
        {
            SmoothUpdateSliderValue(foreSlider, targetValue);
            return;
        }

        float currentForeSliderValue = foreSlider.value;
        float currentBackSliderValue = backSlider.value;

        if (currentForeSliderValue >= targetValue && currentBackSliderValue > targetValue)
        {
            foreSlider.value = targetValue;
            SmoothUpdateSliderValue(backSlider, targetValue);
        }
        else
        {
            backSlider.value = targetValue;
            SmoothUpdateSliderValue(foreSlider, targetValue);
        }
    }

    /// <summary>
    /// Flips the war message flag and shows its checkmark to match.
    /// </summary>
    void OnClickWarMessage()
    {
        GameManager.instance.IsWarMessage = !GameManager.instance.IsWarMessage;
        warMessageMarkGroup.SetActive(GameManager.instance.IsWarMessage);
    }

    // 스킵 버튼
    void OnButtonIntroSkip()
    {
        GameManager.instance.EndIntro();
    }

    // 작전 표시 보이기 켜기
    public void WarMessageButtonEnable(bool bEnable)
    {
        // Sets the war message flag to the same value that shows or hides its button; nothing
        // happens when the button was not found.
        if (warMessageButton != null)
        {
            GameManager.instance.IsWarMessage = bEnable;
            warMessageButton.SetActive(bEnable);
        }
    }

    void OnClickPause()
    {
        // Clicks are ignored before the game starts or while the pause button is inactive in the
        // hierarchy; otherwise camera movement is paused before the pause menu opens.
        if (false == GameManager.g_bGameStart)
        {
            return;
        }

		if (false == pauseButton.activeInHierarchy)
		{
		    return;
		}

        RecvGlobalValue.PauseCameraMove();
        GameManager.instance.ShowPauseMenu();
    }

    void OnClickChat()
    {
        // Chat opens only when TutorialStart(ForceInGame_01) returns true and the top menu panel
        // exists.
        if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
        {
            if (TopMenuPanel.instance != null)
            {
                TopMenuPanel.instance.OnClickChattingInGame();
            }
        }
    }

    /// <summary>
    /// Records the press for both the tooltip delay and drag targeting, and resets the line color
    /// so an earlier enemy highlight does not carry over.
    /// </summary>
    public void OnPressSkill1()
    {
        if(GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }

        wantShowTooltipThis = skillButtons[0].gameObject;

        pressedObj = skillButtons[0].gameObject;
        pressedElapsedTime = 0.0f;
        dragLineInst.SetColors(dragLineDisableColor, dragLineDisableColor);
    }

    public void OnPressSkill2()
    {
        if(GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }

        wantShowTooltipThis = skillButtons[1].gameObject;

        pressedObj = skillButtons[1].gameObject;
        pressedElapsedTime = 0.0f;
        dragLineInst.SetColors(dragLineDisableColor, dragLineDisableColor);
    }

    /// <summary>
    /// True only in PVP, where the skill clicks, portrait clicks and drag targeting below return
    /// without acting.
    /// </summary>
    bool IsSkipSkillButton()
    {
        if (GameManager.g_eGameMode == eGAMEMODE.PVP)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// In the ForceInGame_01 tutorial, step 9 advances the guide and resumes the game before
    /// casting, step 14 advances and stops without casting, and any other tutorial type blocks the
    /// click.
    /// </summary>
    public void OnClickSkill1()
    {
        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }

        // (튜토리얼) - 물약 눌러라 끝날 때 & 상태창 눌러라 시작할 때 (InGame -> PartyStatus)
        if (tutorial.tutorialStart)
        {
            if(tutorial.tutorial_guide != null)
            {
                if (tutorial.tutorial_guide.tutorialPanelType == TutorialType.ForceInGame_01)
                {
                    if (tutorial.tutorial_guide.tutorial_Index == 9)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        tutorial.ResumeGameFun();
                    }
                    else if (tutorial.tutorial_guide.tutorial_Index == 14)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        return;
                    }
                }
                else
                    return;
            }
        }
        // Unlike the later checks, this lets the click through before the game starts while a
        // tutorial is running.
        if (!GameManager.g_bGameStart && !tutorial.tutorialStart)
        {
            return;
        }

        if (IsSkipSkillButton())
        {
            return;
        }

        if (GameManager.instance.player != null)
        {
            if (GameManager.instance.player.IsDead) //NPC는 하지않고 플레이어만 체크 
            {
                return;
            }
        }

        // With troop control on, control moves back to the player before the skill is cast.
        if (GameManager.instance.canTroopControl)
        {
            GameManager.instance.ChangeControlTarget(GameManager.instance.player);
        }

        GameManager.instance.player.DoSkill(0);
    }

    /// <summary>
    /// Same tutorial gating as OnClickSkill1, but this one requires the game to have started even
    /// during a tutorial, and it casts slot 1.
    /// </summary>
    public void OnClickSkill2()
    {
        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }

        // (튜토리얼) - 물약 눌러라 끝날 때 & 상태창 눌러라 시작할 때 (InGame -> PartyStatus)
        if (tutorial.tutorialStart)
        {
            if (tutorial.tutorial_guide != null)
            {
                if (tutorial.tutorial_guide.tutorialPanelType == TutorialType.ForceInGame_01)
                {
                    if (tutorial.tutorial_guide.tutorial_Index == 9)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        tutorial.ResumeGameFun();
                    }
                    else if (tutorial.tutorial_guide.tutorial_Index == 14)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        return;
                    }
                }
                else
                    return;
            }
        }

        if (!GameManager.g_bGameStart)
        {
            return;
        }

        if (GameManager.instance.player != null)
        {
            if (GameManager.instance.player.IsDead)
            {
                //NPC는 하지않고 플레이어만 체크 
                return;
            }
        }

        if (IsSkipSkillButton())
        {
            return;
        }

        if (GameManager.instance.canTroopControl)
        {
            GameManager.instance.ChangeControlTarget(GameManager.instance.player);
        }
        
        GameManager.instance.player.DoSkill(1);
    

    }

    void OnClickItemSkill()
    {
    }

    /// <summary>
    /// Requires a started, non-intro game with troop control and a living player; the casting
    /// effect is spawned as a child of the portrait on the UI_1 layer.
    /// </summary>
    void OnClickHeroPortrait(GameObject portraitObject)
    {
        if (GameManager.g_bGameStart == false)
        {
            return;
        }

        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }

        if (false == GameManager.instance.canTroopControl)
        {
            return;
        }

        if (GameManager.instance.player != null)
        {
            if (GameManager.instance.player.IsDead)
            {
                //NPC는 하지않고 플레이어만 체크 
                return;
            }
        }

        GameManager.instance.ChangeControlTarget(GameManager.instance.player);

        if (SkillCastingEffect != null)
        {
            ObjectManager.instance.CreateParticle(SkillCastingEffect, portraitObject.transform.position, portraitObject.transform.rotation, portraitObject.transform, true, LayerMask.NameToLayer("UI_1"));
        }
    }

    /// <summary>
    /// Checkmark and effect follow GameManager.UseAutoSkill; callers run this after the flag
    /// changes.
    /// </summary>
    public void UseAutoSkill_UI()
    {
        autoSkillSprite.SetActive(GameManager.instance.UseAutoSkill);
        autoSkillEffect.SetActive(GameManager.instance.UseAutoSkill);
    }
    public void UseSpeedUp_UI()
    {
        speedUpSprite.SetActive(GameManager.instance.UseSpeedUp);
        speedUpEffect.SetActive(GameManager.instance.UseSpeedUp);
    }
    public void ShowAutoSkillToolTip(bool isShowAutoSkillTooltip)
    {
        isAutoSkillTooltip = isShowAutoSkillTooltip;
    }

    
    /// <summary>
    /// In NweGPVP and PVP, and in Dungeon while the tooltip flag is set, the button shows a fading
    /// message instead of toggling; any other mode flips UseAutoSkill.
    /// </summary>
    void OnToggleAuto(GameObject obj)
    {
        if (false == GameManager.g_bGameStart)
        {
            return;
        }

        // skill on click action
        if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            autoSkill_Msg.transform.Find("lbl_text").GetComponent<UILabel>().text = string.Empty;
            autoSkill_Msg.SetActive(true);
            autoSkill_Msg.GetComponent<UIPanel>().alpha = 1;
            // StopCoroutine with a string stops only coroutines started with the same string, so
            // both calls use the method name to restart the fade.
            StopCoroutine("AutoSkillMessage");
            StartCoroutine("AutoSkillMessage");
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.PVP)
        {
            string _message = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_AUTO_SKILL_TOOLTIP);
            _message = GameUtil.GetLineFeed(_message);
            autoSkill_Msg.transform.Find("lbl_text").GetComponent<UILabel>().text = _message;

            autoSkill_Msg.SetActive(true);
            autoSkill_Msg.GetComponent<UIPanel>().alpha = 1;
            StopCoroutine("AutoSkillMessage");
            StartCoroutine("AutoSkillMessage");
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.Dungeon && isAutoSkillTooltip)
        {
            string _Massage = StringManager.GetGameMessage(eGameMessage.MESSAGE_HELP_AUTOSKILL);
            _Massage = GameUtil.GetLineFeed(_Massage);
            autoSkill_Msg.transform.Find("lbl_text").GetComponent<UILabel>().text = _Massage;

            autoSkill_Msg.SetActive(true);
            autoSkill_Msg.GetComponent<UIPanel>().alpha = 1;
            StopCoroutine("AutoSkillMessage");
            StartCoroutine("AutoSkillMessage");
        }

        else
        {
            GameManager.instance.UseAutoSkill = !GameManager.instance.UseAutoSkill;
        }
    }

    void OnToggleSpeedUp(GameObject obj)
    {
        if (false == GameManager.g_bGameStart)
        {
            return;
        }

        // Without a valid period item for this ID the button shows the VIP message and leaves
        // speed-up unchanged; SpeedUpButtonEnable and LoadUserPlayData check the same ID.
        if (RecvGlobalValue.GetValidPeriodItem(300080065) == false)
        {
            string _message = StringManager.GetGameMessage(eGameMessage.MESSAGE_VIPMESSAGEINGAME);
            _message = GameUtil.GetLineFeed(_message);
            go_VipMsg.transform.Find("lbl_text").GetComponent<UILabel>().text = _message;

            go_VipMsg.SetActive(true);
            go_VipMsg.GetComponent<UIPanel>().alpha = 1;
            StopCoroutine("VipMsgExit");
            StartCoroutine("VipMsgExit");

            return;
        }
        GameManager.instance.UseSpeedUp = !GameManager.instance.UseSpeedUp;
    }

    /// <summary>
    /// Returns false before the game starts, for a null list, for an index past the list, or for an
    /// ID missing from the skill table; otherwise it fills name, level, description and cooldown
    /// and starts the fade-in.
    /// </summary>
    private bool ShowSkillTooltip(List<int> equipSkills, int skillIndex)
    {
        if (GameManager.g_bGameStart == false)
        {
            return false;
        }

        if (null == equipSkills)
            return false;

        if (skillIndex >= equipSkills.Count)
            return false;

        int skillID = equipSkills[skillIndex];
        Skill skillData = null;
        if (!GameFramework.Instance._SkillTable.GetData((uint)skillID, out skillData))
            return false;

        skillNameLabel.text = skillData.Name + " [" + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_LEVEL) + " " + skillData.skillLevel.ToString("N0") + "]";
        skillDescriptionLabel.text = skillData.desc;
        skillCooltimeLabel.text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_COOL_TIME) + ": " +
            skillData.coolTime + StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_SECOND);

        skillDescriptionGroup.gameObject.SetActive(true);
        skillDescriptionGroup.GetComponent<TweenAlpha>().PlayForward();
        skillDescriptionGroup.GetComponent<TweenAlpha>().ResetToBeginning();

        return true;
    }

    /// <summary>
    /// Cancels a pending tooltip by dropping its target and resetting the press timer.
    /// </summary>
    void ClearShowTooltipCondition()
    {
        wantShowTooltipThis = null;
        pressedElapsedTime = 0.0f;
    }

    /// <summary>
    /// Accumulates press time and, past skillTooltipShowPressTimeConst (0.5 seconds by default,
    /// about 31 frames at 60 fps), shows the tooltip for the pressed hero skill or NPC portrait,
    /// then clears the request so it fires once per press.
    /// </summary>
    void CheckShowTooltipCondition()
    {
        if (wantShowTooltipThis == null)
            return;

        pressedElapsedTime += Time.deltaTime;
        if (pressedElapsedTime > skillTooltipShowPressTimeConst)
        {
            if (skillButtons[0].gameObject == wantShowTooltipThis)
            {
                ShowSkillTooltip(GameManager.instance.player.equipSkillIDs, 0);
            }
            else if (skillButtons[1].gameObject == wantShowTooltipThis)
            {
                ShowSkillTooltip(GameManager.instance.player.equipSkillIDs, 1);
            }
            else
            {
                foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
                {
                    if (npc.portrait.gameObject == wantShowTooltipThis)
                    {
                        ShowSkillTooltip(npc.entity.equipSkillIDs, 0);
                        break;
                    }
                }
            }

            wantShowTooltipThis = null;
            pressedElapsedTime = 0.0f;
        }
    }

    /// <summary>
    /// Waits while the tooltip panel is not fully opaque; once it is, the timer runs down and the
    /// fade is reversed at zero.
    /// </summary>
    void HideSkillTooltip()
    {
        if (skillDescriptionGroup.GetComponent<UIPanel>().alpha < 1.0f)
            return;

        skillTooltipShowTime -= Time.deltaTime;
        if (skillTooltipShowTime > 0)
            return;

        skillDescriptionGroup.GetComponent<TweenAlpha>().PlayReverse();
        skillTooltipShowTime = skillTooltipShowTimeConst;
    }

    /// <summary>
    /// Records a portrait press for the tooltip delay and drag targeting, ignored before the game
    /// starts or during the intro.
    /// </summary>
    public void OnPressPortrait(GameObject portraitObject)
    {
        if (GameManager.g_bGameStart == false)
        {
            return;
        }

        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }
        wantShowTooltipThis = portraitObject;

        pressedObj = portraitObject;
        pressedElapsedTime = 0.0f;
        dragLineInst.SetColors(dragLineDisableColor, dragLineDisableColor);
    }

    /// <summary>
    /// Same tutorial gating as OnClickSkill1, then ignored before the start, in NweGPVP and in PVP.
    /// </summary>
    public void OnClickPortrait(GameObject portraitObject)
    {
        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return;
        }

        if (tutorial.tutorialStart)
        {
            if (tutorial.tutorial_guide != null)
            {
                if (tutorial.tutorial_guide.tutorialPanelType == TutorialType.ForceInGame_01)
                {
                    if (tutorial.tutorial_guide.tutorial_Index == 9)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        tutorial.ResumeGameFun();
                    }
                    else if (tutorial.tutorial_guide.tutorial_Index == 14)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        return;
                    }
                }
                else
                    return;
            }
        }

        if (GameManager.g_bGameStart == false)
        {
            return;
        }

        if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            return;
        }

        if (IsSkipSkillButton())
        {
            return;
        }

        // Finds the NPC owning the clicked portrait; a dead NPC ends the handler.
        foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
        {
            if (npc.portrait.gameObject == portraitObject)
            {
                if (npc.entity.IsDead)
                {
                    return;
                }

                bool bControlFlag = false;

                // ChangeControlTarget's result decides whether the portrait receives the
                // CastingSkill message, sent by name with SendMessage.
                bControlFlag = GameManager.instance.ChangeControlTarget(npc.entity);

                // 명령 불발인 경우 예약해 두는 것으로 처리
                bool bReserve = false;
                // The skill is reserved when DoSkill fails, or when it succeeds but the entity is
                // not in the Skill state and the skill is not ActiveToggle.
                if (npc.entity.DoSkill(0))
                {
                    if (npc.entity.GetState != Entity.State.Skill && npc.entity.GetSkillType(0) != SkillType.ActiveToggle)
                    {
                        bReserve = true;
                    }
                }
                else
                {
                    bReserve = true;
                }

                if (bReserve)
                {
                    GameManager.instance.reserveSkillManager.Reservation(npc.entity, portraitObject);
                }

                // 캐스팅
                if (bControlFlag)
                {
                    // castingEffect
                    portraitObject.SendMessage("CastingSkill");
                }
            }
        }
    }

    /// <summary>
    /// Targeting starts only when the drag-out comes from the object that was pressed.
    /// </summary>
    public void OnSearchingTarget(GameObject portraitObject)
    {
        if(pressedObj == portraitObject)
        {
            isDragSearchingTarget = true;
        }
    }

    /// <summary>
    /// Resets every piece of drag state: the pressed object, the enemy highlight, the marker
    /// binding and visibility, the line and its color, and the dragging flag.
    /// </summary>
    public void StopSearchingTarget()
    {
        pressedObj = null;
        if(searchEnemy)
        {
            searchEnemy.SetTwinkleEffect(false, twinkleEffectColor, twinkleEffectCycleTime);
        }
        searchEnemy = null;

        searchingEnemyIndicatorBinder.BindEntity = null;
        searchingEnemyIndicatorInst.SetActive(false);
        dragLineInst.enabled = false;
        dragLineInst.SetColors(dragLineDisableColor, dragLineDisableColor);
        isDragSearchingTarget = false;
    }

    /// <summary>
    /// Called every frame during a drag and at drag end. Besides returning whether targeting may go
    /// on, it can advance the ForceInGame_01 tutorial and shows the drag hint when the pressed
    /// slot's skill cannot take a target.
    /// </summary>
    public bool IsSearchingTargetStatus()
    {
        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            return false;
        }

        if(GameManager.instance.m_isTimeOver)
        {
            return false;
        }

        if(GameManager.instance.clearDunjeonTime)
        {
            return false;
        }

        // (튜토리얼) - 물약 눌러라 끝날 때 & 상태창 눌러라 시작할 때 (InGame -> PartyStatus)
        if (tutorial.tutorialStart)
        {
            if (tutorial.tutorial_guide != null)
            {
                if (tutorial.tutorial_guide.tutorialPanelType == TutorialType.ForceInGame_01)
                {
                    if (tutorial.tutorial_guide.tutorial_Index == 9)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        tutorial.ResumeGameFun();
                    }
                    else if (tutorial.tutorial_guide.tutorial_Index == 14)
                    {
                        tutorial.tutorial_guide.NextTutorial();
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        if (GameManager.g_bGameStart == false)
        {
            return false;
        }

        if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            return false;
        }

        if (IsSkipSkillButton())
        {
            return false;
        }

        if (GameManager.isPauseGame == true)
        {
            return false;
        }

        // The pressed object decides whose skill is checked: skill button 0 or 1 uses the player's
        // slot, a portrait uses that NPC's slot 0; an object matching none of them passes.
        if (skillButtons[0].gameObject == pressedObj)
        {
            if (!GameManager.instance.player.IsTargetingSkill(0))
            {
                skillAlramLabel.enabled = true;
                TweenAlpha[] tweenAlphasArray = skillAlramLabel.GetComponents<TweenAlpha>();
                foreach(TweenAlpha ta in tweenAlphasArray)
                {
                    ta.PlayForward();
                }
                return false;
            }

            if (GameManager.instance.player.IsDead) //NPC는 하지않고 플레이어만 체크
            {
                return false;
            }
        }
        else if (skillButtons[1].gameObject == pressedObj)
        {
            if (!GameManager.instance.player.IsTargetingSkill(1))
            {
                skillAlramLabel.enabled = true;
                TweenAlpha[] tweenAlphasArray = skillAlramLabel.GetComponents<TweenAlpha>();
                foreach (TweenAlpha ta in tweenAlphasArray)
                {
                    ta.PlayForward();
                }
                return false;
            }

            if (GameManager.instance.player.IsDead) //NPC는 하지않고 플레이어만 체크
            {
                return false;
            }
        }
        else
        {
            foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
            {
                if (npc.portrait.gameObject == pressedObj)
                {
                    if (!npc.entity.IsTargetingSkill(0))
                    {
                        skillAlramLabel.enabled = true;
                        TweenAlpha[] tweenAlphasArray = skillAlramLabel.GetComponents<TweenAlpha>();
                        foreach (TweenAlpha ta in tweenAlphasArray)
                        {
                            ta.PlayForward();
                        }
                        return false;
                    }

                    if (npc.entity.IsDead)
                    {
                        return false;
                    }
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Stops the drag when the state check fails; otherwise draws the line from the pressed object
    /// to the mouse, both converted through the UI camera with z fixed at 1.
    /// </summary>
    public void OnUpdateSearchingTarget()
    {
        bool invalidStatus = !IsSearchingTargetStatus();
        if(invalidStatus)
        {
            StopSearchingTarget();
            return;
        }

        Vector3 srcWorld = pressedObj.transform.position;
        Vector3 dstWorld = m_kCamera0.camera.ScreenToWorldPoint(Input.mousePosition);
        srcWorld.z = 1f;
        dstWorld.z = 1f;

        dragLineInst.SetPosition(0, srcWorld);
        dragLineInst.SetPosition(1, dstWorld);
        dragLineInst.enabled = true;

        // The remaining time is set to 0 before the check, so enemy picking runs every frame and
        // the else branch does not run.
        enemySearchRemainTime = 0.0f;

        if (enemySearchRemainTime <= 0.0f)
        {
            Entity existEnemy = null;
            existEnemy = GameManager.instance.GetEnemyEntityPicking();

            enemySearchRemainTime = enemySearchCycleTime;

            // When the picked enemy changes, the old one stops twinkling and the new one starts,
            // so at most one enemy twinkles at a time.
            if(searchEnemy != existEnemy)
            {
                if (searchEnemy)
                {
                    searchEnemy.SetTwinkleEffect(false, twinkleEffectColor, twinkleEffectCycleTime);
                }
                if(existEnemy)
                {
                    existEnemy.SetTwinkleEffect(true, twinkleEffectColor, twinkleEffectCycleTime);
                }
            }

            if (existEnemy != null)
            {
                // The marker's particles restart only when it turns on, so a marker that stays on
                // is not restarted every frame.
                if (searchingEnemyIndicatorInst.particleSystem && !searchingEnemyIndicatorInst.activeSelf)
                {
                    searchingEnemyIndicatorInst.SetActive(true);
                    searchingEnemyIndicatorInst.particleSystem.Stop(true);
                    searchingEnemyIndicatorInst.particleSystem.Play(true);
                }

                searchingEnemyIndicatorBinder.BindEntity = existEnemy;
                dragLineInst.SetColors(indicatorColor, indicatorColor);
            }
            else
            {
                searchingEnemyIndicatorBinder.BindEntity = null;
                searchingEnemyIndicatorInst.SetActive(false);
                dragLineInst.SetColors(dragLineDisableColor, dragLineDisableColor);
            }

            searchEnemy = existEnemy;
        }
        else
        {
            enemySearchRemainTime -= Time.deltaTime;
        }

        // With an enemy picked, the line end snaps to its hit position, projected by the main
        // camera to screen space and back through the UI camera.
        if(searchEnemy != null)
        {
            Vector3 hitPos = Camera.main.WorldToScreenPoint(searchEnemy.CalculateHitPosition(2));
            hitPos.z = 1f;
            dstWorld = m_kCamera0.camera.ScreenToWorldPoint(hitPos);

            dragLineInst.SetPosition(1, dstWorld);
        }

    }

    /// <summary>
    /// Resolves whose skill was dragged: skill button 0 or 1 gives the player with slot 0 or 1, a
    /// portrait gives that NPC with slot 0; a missing or dead owner, or a failed state check,
    /// cancels.
    /// </summary>
    public void OnTargetingSkillReserve(GameObject portraitObject)
    {
        bool invalidStatus = !IsSearchingTargetStatus();

        Entity targetPortrait = null;

        int skillIndex = 0;
        Entity targetDrag = searchEnemy;

        if (skillButtons[0].gameObject == pressedObj)
        {
            targetPortrait = GameManager.instance.player;
            skillIndex = 0;
        }
        else if (skillButtons[1].gameObject == pressedObj)
        {
            targetPortrait = GameManager.instance.player;
            skillIndex = 1;
        }
        else
        {
            foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
            {
                if (npc.portrait.gameObject == pressedObj)
                {
                    targetPortrait = npc.entity;
                    break;
                }
            }
        }

        if(targetPortrait == null || targetPortrait.IsDead)
        {
            invalidStatus = true;
        }

        if(invalidStatus)
        {
            StopSearchingTarget();
            return;
        }

        // With a living enemy under the drag, the owner targets it and the skill is reserved
        // unless the owner already has a reservation; the drag state is cleared on every path.
        if(targetDrag != null && targetDrag.IsAlive)
        {
            targetPortrait.SetTarget(targetDrag);

            // set skill
            if (!GameManager.instance.reserveSkillManager.IsReserveEntity(targetPortrait))
            {
                GameManager.instance.reserveSkillManager.Reservation(targetPortrait, portraitObject, skillIndex);
            }
        }

        StopSearchingTarget();
    }

    public void AutoButtonEnable(bool bValue)
    {
        if (autoButton != null)
        {
            autoButton.SetActive(bValue);
        }
    }

    public void SpeedUpButtonEnable(bool bValue)
    {
        if (speedUpButton != null)
        {
            speedUpButton.SetActive(bValue);
            
            // When shown, the button accepts clicks only while the same period item that
            // OnToggleSpeedUp checks is valid.
            if (bValue == true)
            {
                UIButton button = speedUpButton.GetComponent<UIButton>();
                if (button != null)
                {
                    button.enabled = RecvGlobalValue.GetValidPeriodItem(300080065);
                }
            }
        }
    }

    public void PauseButtonEnable(bool bValue, bool bMovePos = false)
    {
        if (pauseButton != null)
        {
            pauseButton.SetActive(bValue);
            
			// Moving shifts the anchor offset to -0.2 of the anchoring area's width.
			if (bMovePos == true)
            {
                UIAnchor anchor = pauseButton.GetComponent<UIAnchor>();
                if (anchor != null)
                {
                    anchor.relativeOffset.x = -0.2f;
                }
            }
        }
    }

    public void GuildWarUIEnable(bool bValue)
    {
        if (guildWarMiniMap != null)
        {
            guildWarMiniMap.SetActive(bValue);
        }
    }
    
    public void TimeLabelEnable(bool bValue)
    {
        GameUtil.SetActive(timeLabel.transform, bValue);
    }

    public void PvPAndGuildBattleTimeLabelEnable(bool bValue)
    {
        GameUtil.SetActive(PvPAndGuildBattleTimeLabel.transform, bValue);
    }

    public void IntroSkipButtonEnable(bool bValue)
    {
        GameUtil.SetActive(m_objButtonIntroSkip.gameObject, bValue);
    }

    public void ChattingButtonEnable(bool bValue)
    {
        GameUtil.SetActive(m_objButtonChatting, bValue);
    }

    /// <summary>
    /// A missing boss forces the group hidden; when shown, the bar starts full and the label reads
    /// full HP, e.g. maxHP 12345 gives "12,345 / 12,345" with N0 formatting.
    /// </summary>
    public void EnemyHPBarEnable(bool bValue)
    {
        Entity boss = GameManager.instance.boss;
        if (boss == null)
        {
            bValue = false;
        }

        enemyHPGroup.SetActive(bValue);
        if (bValue == true)
        {
            enemyHPBar.value = 1f;
            enemyHPLabel.text = ((int)(enemyHPBar.value * boss.maxHP)).ToString("N0") + " / " + boss.maxHP.ToString("N0");

            GameDataHero curHero;
            if (GameFramework.Instance._HeroTable.GetData((uint)boss.TableID, out curHero))
            {
                enemyPortrait.spriteName = curHero.Prefabs;
                 
                enemyLevelLabel.text = GameUtil.GetLevelString(curHero.Level, true);
            }
        }
        
    }

    public void AllHPBarEnable(bool bValue)
    {
        GameUtil.SetActive(AllHPGroup, bValue);
    }

    public void ShowTitle(string title)
    {
        strStageTitle = title;
        titleLabel.text = title;
    }

    public void HidProgressState()
    {
        showProgressState = false;
    }

    /// <summary>
    /// The counter rises by 1 per call and the shown group is half of it, rounded down: from 1,
    /// calls produce 2, 3, 4, which show 1, 1, 2, so the group advances on every second call.
    /// </summary>
    public void IncreaseProgressStateCurrent()
    {
        int stage_count = (currentStageCount += 1) / 2;
        GameManager.instance.WaveClearCount = stage_count;

        string currenStage = string.Format(formProgressState, stage_count, maxStageCount);

        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            titleLabel.text = string.Empty;
        }
        else
        {
            titleLabel.text = strStageTitle + " " + currenStage;
        }
    }

    /// <summary>
    /// Sets the clear count and title to groupIndex; outside the intro the center condition label
    /// also shows the group, e.g. group 2 of 3 gives "(2/3)" in the title with the default format.
    /// </summary>
    public void UpdateProgressStateCurrent(int groupIndex)
    {
        GameManager.instance.WaveClearCount = groupIndex;
        string currenStage = string.Format(formProgressState, groupIndex, maxStageCount);

        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            titleLabel.text = string.Empty;
            m_labelCondition.text = string.Empty;
        }
        else
        {
            titleLabel.text = strStageTitle + " " + currenStage;
            // 화면 중앙에 몬스터,보스 1/6같은 메세지 뜨기
            m_labelCondition.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_STAGE_CONDITION), groupIndex.ToString());
        }
    }

    /// <summary>
    /// Resets the counter to 1 and stores the maximum, then shows group 1 directly when isNew, or
    /// goes through IncreaseProgressStateCurrent, which also shows 1.
    /// </summary>
    public void ShowProgressStateMax(int maxCount, bool isNew)
    {
        showProgressState = true;

        currentStageCount = 1;
        maxStageCount = maxCount;

        if (isNew)
        {
            UpdateProgressStateCurrent(1);
        }
        else
        {
            IncreaseProgressStateCurrent();
        }
    }

    /// <summary>
    /// The intro forces the party grid and skill bar hidden; the grids reposition after being
    /// shown.
    /// </summary>
    public void ShowSkillButton(bool _bShow)
    {
        bool bShowFlag = _bShow;
        if (GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            bShowFlag = false;
        }

        if (m_transStatusPartyGrid != null)
        {
            m_transStatusPartyGrid.transform.parent.gameObject.SetActive(bShowFlag);
            if (bShowFlag == true)
            {
                m_transStatusPartyGrid.Reposition();
            }
        }

        if (m_transSkill_bar != null)
        {
            m_transSkill_bar.gameObject.SetActive(bShowFlag);
        }

        if (m_gridHeroSkill != null)
        {
            m_gridHeroSkill.Reposition();
        }
    }

    //Skill Sprite ("Portrait") 
    public Transform m_transUseSkillPrefab;
    Transform m_transGroupUseSkill;
    UISprite m_spriteUseSkillPortrait;
    UILabel m_labelSkillDescription;
    UILabel m_labelSkillName;
    UIPlayTween m_tweenUseSkill;

    /// <summary>
    /// A positive last ID equal to the incoming skill means its banner is still animating, so it is
    /// not restarted. Deactivating first and reactivating restarts the tween, and a null skill
    /// leaves the banner hidden.
    /// </summary>
    public void ShowUseSkill(Skill skill, string portraitSpriteName)
    {
        Debug.LogWarning("ShowUseSkill : " + portraitSpriteName);
        if(skill != null && this.m_iLastUseSkillID > 0 && this.m_iLastUseSkillID == skill.ID)
        {
            // 색인은 되었음. 현재 애니메이트 중이면 교체하지 않음
            return;
        }

        if (m_transGroupUseSkill != null)
        {
            m_transGroupUseSkill.gameObject.SetActive(false);

            if (skill != null)
            {
                m_transGroupUseSkill.gameObject.SetActive(true);

                m_tweenUseSkill.Play(m_transGroupUseSkill);
                GameUtil.SetUISprite(m_spriteUseSkillPortrait, portraitSpriteName);
                string strSkillDescriptionFeed = GameUtil.GetLineFeed(skill.cutSceenSkillDescription);
                GameUtil.SetLabelText(m_labelSkillDescription, strSkillDescriptionFeed);
                GameUtil.SetLabelText(m_labelSkillName, skill.Name);

                m_iLastUseSkillID = (int)skill.ID;
            }
            else
            {
                m_transGroupUseSkill.gameObject.SetActive(false);
            }
        }
    }

    //Skill Sprite CutScen 
    public Transform m_transUseSkillCutSceenPrefab;
    Transform m_transGroupUseSkillCutSceen;
    UITweener m_transGroupUseSkillCutSceenBG1;
    UITexture m_textureUseSkillCutSceenPortrait;
    UITexture m_textureUseSkillCutSceenShadow;
    UILabel m_labelUseSkillNameCutSceen;
    UILabel m_labelUseSkillDescriptionCutSceen;
    UIPlayTween m_tweenUseSkillCutSceen;

    /// <summary>
    /// Loads the portrait texture from "LocalWidget/SkillCutSceen/" plus the given name and uses it
    /// for both portrait and shadow, with the same repeat guard as ShowUseSkill.
    /// </summary>
    public void ShowUseSkillCutSceen(Skill skill, string portraitTextureName)
    {
        string resourceName = "LocalWidget/SkillCutSceen/" + portraitTextureName;

        if (skill != null && this.m_iLastUseSkillID > 0 && this.m_iLastUseSkillID == skill.ID)
        {
            // 길드전 낮은 스킬 반복 효과 버그 수정
            // 색인은 되었음. 현재 애니메이트 중이면 교체하지 않음
            return;
        }

        if (m_transGroupUseSkillCutSceen != null)
        {
            m_transGroupUseSkillCutSceen.gameObject.SetActive(false);

            if (skill != null)
            {
                // Freezes the game while the cut scene plays; the old scale is saved only when
                // non-zero, so a second cut scene during the freeze keeps the first saved value,
                // e.g. a speed-up scale of 1.5 is restored rather than 0.
                if (Time.timeScale != 0)
                    oldTimeScale = Time.timeScale;
                Time.timeScale = 0.0f;

                m_transGroupUseSkillCutSceen.gameObject.SetActive(true);

                m_tweenUseSkillCutSceen.Play(m_transGroupUseSkillCutSceen);
                string cutScenSkillDescriptionFeed = GameUtil.GetLineFeed(skill.cutSceenSkillTypeName + " " + skill.cutSceenSkillDescription);

                Texture uiTexture = ResourceManager.Load<Texture>(resourceName);
                m_textureUseSkillCutSceenPortrait.mainTexture = uiTexture;
                m_textureUseSkillCutSceenShadow.mainTexture = uiTexture;
                
                GameUtil.SetLabelText(m_labelUseSkillNameCutSceen, skill.Name);
                GameUtil.SetLabelText(m_labelUseSkillDescriptionCutSceen, cutScenSkillDescriptionFeed);

                m_iLastUseSkillID = (int)skill.ID;
            }
            else
            {
                m_transGroupUseSkillCutSceen.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Banner end callback wired in Awake; clearing the ID lets the same skill show again.
    /// </summary>
    public void UseSkillAnimationEndFunc()
    {
        if (m_transGroupUseSkill != null)
        {
            m_iLastUseSkillID = 0;
        }
    }

    //_BattleStrategyBtn SkillCutSceen - 베이스 칼라 뺌 - 1초후 0.2초동안 생김
    public void UseSkillCutSceneAnimationEndFunc()
    {
        // Cut-scene end callback wired to BG1 in Awake: resets BG1 for the next run, restores the
        // saved time scale once and marks nothing saved, then hides the cut scene and clears the
        // shared skill ID.
        m_transGroupUseSkillCutSceenBG1.ResetToBeginning();
        if (oldTimeScale != 0)
        {
            Time.timeScale = oldTimeScale;
            oldTimeScale = 0;
        }
        if (m_transGroupUseSkillCutSceen != null)
        {
            m_transGroupUseSkillCutSceen.gameObject.SetActive(false);
            m_iLastUseSkillID = 0;
        }
    }

    /// <summary>
    /// Subscribes to the player's effect updates and asks for an immediate refresh so the icons
    /// show without waiting for the next change.
    /// </summary>
    public void SetPlayerEventListener(Entity player)
    {
        if (player == null)
        {
            return;
        }

        player.onUpdateEffectContainer += CallbackUpdateEffectContainer;
        player.UpdateEffectIcon();
    }


    void CallbackUpdateEffectContainer(Dictionary<int, Entity.EffectContainer>[] effectContainerMap)
    {
        GameUtil.setEffectIcon(effectContainerMap, ref skillGrid, ref skillSpriteSource);
    }

    /// <summary>
    /// Overwrites the per-nickname file with JSON such as
    /// {"AutoSkill":{"State":"1"},"SpeedUp":{"State":"0"}}; the AutoSkill entry is left out on a
    /// first run of the dungeon.
    /// </summary>
    public void SaveUserPlayData()
    {
        string filepath = ServiceManager.g_strAppSavePath;
        string filename = string.Format("/{0}UserPlay.txt", RecvGlobalValue.g_strUserNickName);

        StreamWriter sw;
        // FileMode.Create truncates an existing file, and Encoding.Default uses the platform's
        // default text encoding.
        FileStream fs = new FileStream(filepath + filename, FileMode.Create, FileAccess.Write);
        sw = new StreamWriter(fs, Encoding.Default);

        JSONObject totalObject = new JSONObject();
        if (GameManager.instance.isThisDungeonFirstTime == false)
        {
            JSONObject objAutoSkill = new JSONObject();
            if (GameManager.instance.UseAutoSkill == true)
                objAutoSkill.Add("State", "1");
            else
                objAutoSkill.Add("State", "0");

            totalObject.Add("AutoSkill", objAutoSkill);
        }


        JSONObject objSpeedUp = new JSONObject();
        if (GameManager.instance.UseSpeedUp == true)
            objSpeedUp.Add("State", "1");
        else
            objSpeedUp.Add("State", "0");
        totalObject.Add("SpeedUp", objSpeedUp);

        string jsonTotalObject = totalObject.ToString();
        sw.Write(jsonTotalObject);
        sw.Close();
    }

    /// <summary>
    /// OpenOrCreate makes a missing file come back empty, so first launches skip parsing; the
    /// current GameManager flags serve as defaults, and both flags are then set to false until
    /// Update applies the pending values.
    /// </summary>
    void LoadUserPlayData()
    {
        string filepath = ServiceManager.g_strAppSavePath;
        string filename = string.Format("/{0}UserPlay.txt", RecvGlobalValue.g_strUserNickName);

        string jsonString = string.Empty;
        StreamReader sr;
        FileStream fs = new FileStream(filepath + filename, FileMode.OpenOrCreate, FileAccess.Read);
        sr = new StreamReader(fs, Encoding.Default);
        
        jsonString = sr.ReadToEnd();
        sr.Close();
        
        Loaded_useAutoSkill = GameManager.instance.UseAutoSkill;
        LoadSpeedUp = GameManager.instance.UseSpeedUp;

        GameManager.instance.UseAutoSkill = false;
        GameManager.instance.UseSpeedUp = false;

        JSONObject parseJsonObject;
        if (jsonString != string.Empty)
        {
            parseJsonObject = JSONObject.Parse(jsonString);
        }
        else
        {
            parseJsonObject = null;
        }

        if (parseJsonObject != null)
        {
            if (parseJsonObject.ContainsKey("AutoSkill"))
            {
                JSONObject objAutoSkill = parseJsonObject.GetObject("AutoSkill");
                if (objAutoSkill.ContainsKey("State"))
                {
                    // Convert.ToInt32 throws FormatException when State is not numeric; any number
                    // other than 1 counts as off.
                    int autoSkillState = Convert.ToInt32(objAutoSkill.GetString("State"));
                    if (autoSkillState == 1)
                        Loaded_useAutoSkill = true;
                    else
                        Loaded_useAutoSkill = false;
                }
            }
            // The saved speed-up choice is read only while the period item is valid; otherwise
            // LoadSpeedUp keeps the value copied from GameManager.
            if (RecvGlobalValue.GetValidPeriodItem(300080065) == true)
            {
                if (parseJsonObject.ContainsKey("SpeedUp"))
                {
                    JSONObject objSpeedUp = parseJsonObject.GetObject("SpeedUp");
                    if (objSpeedUp.ContainsKey("State"))
                    {
                        int speedUpState = Convert.ToInt32(objSpeedUp.GetString("State"));
                        if (speedUpState == 1)
                            LoadSpeedUp = true;
                        else
                            LoadSpeedUp = false;
                    }
                }
            }
        }

        // A first run of the dungeon discards any saved or current auto-skill choice.
        if (GameManager.instance.isThisDungeonFirstTime == true)
        {
            Loaded_useAutoSkill = false;
        }
    }

    /// <summary>
    /// Fades the message over 3 seconds of scaled time, checked about every 0.01 seconds: after 1.5
    /// seconds alpha is 0.5, and at 3 seconds the message is deactivated; with time scale 0 both
    /// WaitForSeconds and Time.time stand still.
    /// </summary>
    public IEnumerator AutoSkillMessage()
    {
        float startTime = Time.time;
        float AlphaTime = 3f;

        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            float nowTime = Time.time;
            float fAlpha = (1f - (nowTime - startTime) / AlphaTime);

            autoSkill_Msg.GetComponent<UIPanel>().alpha = fAlpha;
            if (fAlpha <= 0)
            {
                autoSkill_Msg.SetActive(false);
                yield break;
            }
        }

    }


    /// <summary>
    /// Same 3-second scaled fade as AutoSkillMessage, for the VIP message.
    /// </summary>
    public IEnumerator VipMsgExit()
    {
        float startTime = Time.time;
        float AlphaTime = 3f;

        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            float nowTime = Time.time;
            float fAlpha = (1f - (nowTime - startTime) / AlphaTime);

            go_VipMsg.GetComponent<UIPanel>().alpha = fAlpha;
            if (fAlpha <= 0)
            {
                go_VipMsg.SetActive(false);
                yield break;
            }
        }
    }
    /// <summary>
    /// Stops both fades and hides both messages with alpha back at 1, so the next show starts fully
    /// opaque.
    /// </summary>
    public void VipMsgOff()
    {
        StopCoroutine("VipMsgExit");
        StopCoroutine("AutoSkillMessage");
        go_VipMsg.GetComponent<UIPanel>().alpha = 1;
        go_VipMsg.SetActive(false);

        autoSkill_Msg.GetComponent<UIPanel>().alpha = 1;
        autoSkill_Msg.SetActive(false);
    }

    /// <summary>
    /// The index is cast straight to BattleStrategy and applied to the player and each of the
    /// player's friends.
    /// </summary>
    public void SetBattleStrategy(int index)
    {
        BattleStrategy strategy = (BattleStrategy)index;

        GameManager.instance.player.SetBattleStrategy(strategy);
        foreach(Entity friend in GameManager.instance.player.m_friends)
        {
            friend.SetBattleStrategy(strategy);
        }
    }

    public void PauseCameraMove()
    {
        RecvGlobalValue.PauseCameraMove();
    }

    public void ResumeCameraMove()
    {
        RecvGlobalValue.ResumeCameraMove();
    }

    /// <summary>
    /// Hiding sets panel alpha to 0 and turns off the extra UI cameras and active-state effects;
    /// hiding also ends any drag, and showing starts fading out a visible skill tooltip.
    /// </summary>
    public void ShowGamePanel(bool bShow)
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            if (bShow)
                panel.alpha = 1f;
            else
                panel.alpha = 0f;
        }

        if (bShow && skillDescriptionGroup.GetComponent<UIPanel>().alpha > 0f)
        {
            skillDescriptionGroup.GetComponent<TweenAlpha>().PlayReverse();
        }

        foreach (GameManager.gameNPCInfo npc in GameManager.instance.gameNPCInfoList)
        {
            npc.portrait.SetGoActiveToggledEffectVisible(bShow, npc.entity);
        }

        if (GameManager.instance.UseAutoSkill)
        {
            autoSkillEffect.SetActive(bShow);
        }

        if (GameManager.instance.UseSpeedUp)
        {
            speedUpEffect.SetActive(bShow);
        }

        if (m_kCamera2 != null)
        {
            Camera camera2 = m_kCamera2.GetComponent<Camera>();
            if (camera2 != null)
            {
                camera2.enabled = bShow;
            }
        }

        if (m_kCamera3 != null)
        {
            Camera camera3 = m_kCamera3.GetComponent<Camera>();
            if (camera3 != null)
            {
                camera3.enabled = bShow;
            }
        }

        if (!bShow)
        {
            StopSearchingTarget();
        }
    }

    /// <summary>
    /// Stores the candidates and moves the first MAX_DUNGEON_REWARD_COUNT of them into
    /// GameManager.rewardList, so the array must hold at least that many or an index error is
    /// thrown.
    /// </summary>
    public void SetRewardCandidate(RewardInfo[] rewardCandidateInfos)
    {
        this.rewardCandidateInfos = rewardCandidateInfos;
        Send_Packet_ClearRewardChoise();
    }

    void Send_Packet_ClearRewardChoise()
    {
        for (int i = 0; i < GameManager.MAX_DUNGEON_REWARD_COUNT; i++)
        {
            GameManager.instance.rewardList.Add(rewardCandidateInfos[i]);
        }

        SendRetryChoise();
    }

    void SendRetryChoise()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // returns when the panel is gone.
        if (this == null)
        {
            return;
        }

        DynamicUIManager.HideMessageBox();
    }

    void Recv_Packet_ClearRewardChoise(string packet)
    {
    }

    void Recv_Packet_ClearRewardChoise_Error(string packet)
    {
    }

    /// <summary>
    /// Returns the _index-th entry, counted from 0, among those with the given area: areas [1, 2,
    /// 1, 1] with area 1 and index 1 return the entry at position 2; null when there are too few or
    /// no list.
    /// </summary>
    RewardInfo GetRewardInfo(int _area, int _index)
    {
        int count = 0;
        List<RewardInfo> rewardList = GameManager.instance.rewardList;
        if (rewardList == null)
        {
            return null;
        }

        for (int i = 0; i < rewardList.Count; i++)
        {
            if (rewardList[i].area == _area)
            {
                if (count < _index)
                {
                    count++;
                }
                else
                {
                    return rewardList[i];
                }
            }
        }

        return null;
    }

    void GotoFirstScene()
    {
        GameFramework.Instance.GotoScene("SceneLoading", false, false);
    }

    void GotoMainScene()
    {
        GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
    }

    Transform m_transPartyGrid;

    GameObject recallFriend;
    UISprite recallFriend_Sprite;
    UISprite recallFriend_Sprite_CoolTime;
    UILabel recallFriend_CoolTimeLabel;

    GameObject m_objButtonIntroSkip;
    GameObject m_objButtonChatting;

    UIGrid m_transStatusPartyGrid;
    Transform m_transSkill_bar;
    UIGrid m_gridHeroSkill;

    Transform m_transGroupConditionMessage;
    UILabel m_labelCondition;
    TweenPosition m_GroupConditionTweenPosition;
    Vector3 m_GroupConditionFirstTweenPos;
    Vector3 m_GroupConditionSecondTweenPos;
    bool m_bIsCallConditionMessage;

    //{barrier tooltip
    GameObject wantShowTooltipThis = null;
    float pressedElapsedTime = 0.0f;
    //}

    GameObject pressedObj = null;
    float enemySearchRemainTime = 0.0f; // searching target
    float enemySearchCycleTime = 0.1f; // searching target
    Entity searchEnemy = null; // searching target
    public Transform searchingEnemyIndicator;
    public Transform searchingLine;
    GameObject searchingEnemyIndicatorInst;
    EntityBinder searchingEnemyIndicatorBinder;
    LineRenderer dragLineInst;
    Color twinkleEffectColor = Color.white;
    float twinkleEffectCycleTime = 0.5f;
    Color indicatorColor = Color.white;
    Color dragLineDisableColor = Color.white;
    bool isDragSearchingTarget = false;

    /// <summary>
    /// Runs the slide only when the banner has a TweenPosition; the delay is in scaled time.
    /// </summary>
    public void ShowConditionMessage(bool bIsShow, float delay = 0.0f)
    {
        if(m_GroupConditionTweenPosition != null)
            StartCoroutine(IEShowConditionMessage(bIsShow, delay));
    }

    IEnumerator IEShowConditionMessage(bool bIsShow, float delay)
    {
        // Showing slides in, waits the delay, then slides out only if the banner has come to rest
        // at its shown end; a delay shorter than the tween leaves it on screen. Hiding waits and
        // slides out only when it is resting there.
        if (bIsShow == true)
        {
            if (IsShowedCondition() == false)
            {
                SetShowConditionPos();
                PlayConditionTween();

                yield return new WaitForSeconds(delay);
                
                if (IsHidCondition() == false)
                {
                    SetHideConditionPos();
                    PlayConditionTween();
                }
            }
        }
        else
        {
            if (IsHidCondition() == false)
            {
                yield return new WaitForSeconds(delay);

                SetHideConditionPos();
                PlayConditionTween();
            }
        }
    }

    /// <summary>
    /// True only while the tween is mid-way; a factor of exactly 0 or 1 counts as at rest.
    /// </summary>
    bool IsShowedCondition()
    {
        if (m_GroupConditionTweenPosition.tweenFactor == 0.0f || m_GroupConditionTweenPosition.tweenFactor == 1.0f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// False only when the tween has finished and the last setup was the show position, meaning the
    /// banner rests on screen.
    /// </summary>
    bool IsHidCondition()
    {
        if (m_GroupConditionTweenPosition.tweenFactor == 1.0f && m_bIsCallConditionMessage == true)
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Show runs from the stored start to x 0 at the same height and sets the shown flag that
    /// IsHidCondition reads.
    /// </summary>
    void SetShowConditionPos()
    {
        m_GroupConditionTweenPosition.from = m_GroupConditionFirstTweenPos;
        m_GroupConditionTweenPosition.to = new Vector3(0, m_GroupConditionFirstTweenPos.y, 0);

        m_bIsCallConditionMessage = true;
    }

    /// <summary>
    /// Hide runs from x 0 to the mirrored start and clears the shown flag.
    /// </summary>
    void SetHideConditionPos()
    {
        m_GroupConditionTweenPosition.from = new Vector3(0, m_GroupConditionSecondTweenPos.y, 0);
        m_GroupConditionTweenPosition.to = m_GroupConditionSecondTweenPos;

        m_bIsCallConditionMessage = false;
    }

    /// <summary>
    /// Resetting before PlayForward makes each call replay the tween from its beginning with the
    /// current from and to.
    /// </summary>
    void PlayConditionTween()
    {
        m_GroupConditionTweenPosition.ResetToBeginning();
        m_GroupConditionTweenPosition.PlayForward();
    }

    public void AllHPSetting()
    {
        GameDataHero heroData;
        // All HP Left
        if (GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out heroData))
        {
            GameUtil.SetUISprite(AllHpPortraitLeft, heroData.Prefabs);
            
            GameUtil.SetLabelText(AllHpLvAndNameLabelLeft, 
                string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DESCLEVELNAME), heroData.Level.ToString(), RecvGlobalValue.g_strUserNickName));

            if (RecvGlobalValue.g_strBeforeUserNickName != string.Empty)
            {
                RecvGlobalValue.g_strUserNickName = RecvGlobalValue.g_strBeforeUserNickName;
            }
        }
        
        if (GameManager.g_eGameMode == eGAMEMODE.PVP)
        {
            // All HP Right
            Entity enemyObject = GameManager.instance.boss;
            // PVP takes the right side from the boss entity's hero; NweGPVP takes it from the
            // enemy guild table ID.
            if (enemyObject != null &&  GameFramework.Instance._HeroTable.GetData((uint)enemyObject.TableID, out heroData))
            {
                GameUtil.SetUISprite(AllHpPortraitlRight, heroData.Prefabs);
            
                GameUtil.SetLabelText(AllHpLvAndNameLabelRight, 
                    string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DESCLEVELNAME), heroData.Level.ToString(), RecvGlobalValue.g_strEnemyNickName));
            }
        }
        else if(GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            // All HP Right
            if (GameFramework.Instance._HeroTable.GetData((uint)RecvGlobalValue.g_strEnemyGuildTableID, out heroData))
            {
                GameUtil.SetUISprite(AllHpPortraitlRight, heroData.Prefabs);

                GameUtil.SetLabelText(AllHpLvAndNameLabelRight,
                    string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DESCLEVELNAME), heroData.Level.ToString(), RecvGlobalValue.g_strEnemyNickName));
            }
        }
        
        // battle mode info
        GameUtil.SetActive(AllHPPvPInfoGroup, false);
        // Both info groups are hidden first, so modes other than PVP and NweGPVP show neither.
        GameUtil.SetActive(AllHPGuildBattleInfoGroup, false);

        if (GameManager.g_eGameMode == eGAMEMODE.PVP)
        {
            GameUtil.SetActive(AllHPPvPInfoGroup, true);

            // Ranks of 0 or below show "-", otherwise the number with group separators, e.g. 1234
            // becomes "1,234".
            GameUtil.SetLabelText(AllHpPvPRankRight,
                string.Format(StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT),
                RecvGlobalValue.g_strEnemyPvpRank <= 0 ? "-" : RecvGlobalValue.g_strEnemyPvpRank.ToString("N0")));
            
            GameUtil.SetLabelText(AllHpPvPRankLeft, 
                string.Format(StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT),
                (RecvGlobalValue.g_PVPInfo[0] <= 0 ? "-" : RecvGlobalValue.g_PVPInfo[0].ToString("N0") )) );
        }
        else if(GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            GameUtil.SetActive(AllHPGuildBattleInfoGroup, true);
            
            // The dummy guild battle uses the two tutorial team names and leaves the guild marks
            // untouched.
            if (GameFramework.Instance.isGuildDummy)
            {
                GameUtil.SetLabelText(AllHpGuildBattleGuildNameLeft, StringManager.GetUIString(eUIString.UISTRING_GUILD_TUTORIAL_TEAM1_NAME));
                GameUtil.SetLabelText(AllHpGuildBattleGuildNameRight, StringManager.GetUIString(eUIString.UISTRING_GUILD_TUTORIAL_TEAM2_NAME));
            }
            else
            {
                GameUtil.SetLabelText(AllHpGuildBattleGuildNameLeft, RecvGlobalValue.g_RecvGuildMainData.guild_name_1);
                GameUtil.SetLabelText(AllHpGuildBattleGuildNameRight, RecvGlobalValue.g_RecvGuildMainData.guild_name_2);

                GameUtil.SetUISprite(AllHpGuildBattleGuildMarkLeft, RecvGlobalValue.g_RecvGuildMainData.guild_mark_1);
                GameUtil.SetUISprite(AllHpGuildBattleGuildMarkRight, RecvGlobalValue.g_RecvGuildMainData.guild_mark_2);

                GameUtil.SetUISprite(AllHpGuildBattleGuildMarkWingLeft, RecvGlobalValue.g_RecvGuildMainData.guild_mark_wing_1);
                GameUtil.SetUISprite(AllHpGuildBattleGuildMarkWingRight, RecvGlobalValue.g_RecvGuildMainData.guild_mark_wing_2);
            }
        }
    }

    /// <summary>
    /// Fills button and group labels with localized strings; each label is looked up by path under
    /// this panel.
    /// </summary>
    void SetLabelString()
    {
        UILabel tutorial_Label = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Tutorial_Label");
        GameUtil.SetLabelText(tutorial_Label, StringManager.GetUIString(eUIString.UISTRING_INGAME_IN_TUTORIAL));

        UILabel recallFriend_Label = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_RecallFriend/Label_RecallFriend");
        GameUtil.SetLabelText(recallFriend_Label, StringManager.GetUIString(eUIString.UISTRING_RECALL_FRIEND));


        UILabel skip_Label = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_IntroSkip/Label");
        GameUtil.SetLabelText(skip_Label, StringManager.GetUIString(eUIString.UISTRING_SKIP));

        UILabel auto_Label1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_Auto/Background/Label");
        GameUtil.SetLabelText(auto_Label1, StringManager.GetUIString(eUIString.UISTRING_BUTTON_AUTOSKILL));

        UILabel auto_Label2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_Auto/Checkmark/Label");
        GameUtil.SetLabelText(auto_Label2, StringManager.GetUIString(eUIString.UISTRING_BUTTON_AUTOSKILL));

        UILabel speedLabel1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_SpeedUp/Background/Label");
        GameUtil.SetLabelText(speedLabel1, StringManager.GetUIString(eUIString.UISTRING_BUTTON_SPEEDUP));

        UILabel speedLabel2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_SpeedUp/Checkmark/Label");
        GameUtil.SetLabelText(speedLabel2, StringManager.GetUIString(eUIString.UISTRING_BUTTON_SPEEDUP));

        UILabel warLabel2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_WarMessage/Checkmark/Label");
        GameUtil.SetLabelText(warLabel2, StringManager.GetUIString(eUIString.UISTRING_WARMESSAGE));

        UILabel warLabel1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_BottomRight/Button_WarMessage/Background/Label");
        GameUtil.SetLabelText(warLabel1, StringManager.GetUIString(eUIString.UISTRING_WARMESSAGE));

        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "AllHP/PvP_Info/Left_Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_TOTALRANK));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "AllHP/PvP_Info/Right_Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_TOTALRANK));
    }

    void Dealing()
    {
        // Applies a fixed physical damage amount to the current control target, with that target
        // also as the damage source.
        Entity.DoDamageInfo doDamage = new Entity.DoDamageInfo(GameManager.instance.GetControlTarget(), 
                                                              AttackDefenseType.Physical, 9999999);
        GameManager.instance.GetControlTarget().DoDamage(doDamage);
    }

    void MobKill_forEditor()
    {
        // Applies a fixed physical damage amount to each living Team.A entity, with the control
        // target as the source.
        Entity.DoDamageInfo doDamage = new Entity.DoDamageInfo(GameManager.instance.GetControlTarget(),
                                                              AttackDefenseType.Physical, 9999999);
        List<Entity> entities = GameManager.instance.FindEntities();
        foreach (Entity entity in entities)
        {
            if (entity == null)
                continue;

            if (entity.IsDead)
                continue;

            if (entity.team != Team.A)
                continue;

            entity.DoDamage(doDamage);
        }

    }

    /// <summary>
    /// Clears skill cooldowns for each living entity on the player's team, doing nothing when
    /// GameManager or the player is missing.
    /// </summary>
    void CoolClear_forEditor()
    {
        if (GameManager.instance == null)
        {
            return;
        }

        if (GameManager.instance.player == null)
        {
            return;
        }

        List<Entity> entities = GameManager.instance.FindEntities();
        foreach (Entity entity in entities)
        {
            if (entity == null)
                continue;

            if (entity.IsDead)
                continue;

            if (GameManager.instance.player.team != entity.team)
                continue;

            entity.clearSkillCoolRemainTime();
        }
    }

    void buildButtons_forEditor()
    {
        Transform editorGroup = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_OnlyEditor");
        if (editorGroup == null)
        {
            return;
        }

        editorGroup.gameObject.SetActive(false);
    }

    void ProjectileDebugView()
    {
    }
}
