/*
 * Shows the stage-information screen for a dungeon stage: the title, the stage property and the
 * property it is weak to, the time limit, the best record, the enemy lineup, the player's party
 * and a battle-point difficulty rating. Awake caches the widgets by hierarchy path, fills in the
 * fixed captions and hides the panel. After rewardData is set, UpdateUI reads the stage table and
 * rebuilds both card grids. It then rates the party's battle point against the enemy's and handles
 * any panel switch queued in the static reservedPanel. CloseCallBack clears rewardData and hides
 * the panel again, so UpdateUI does nothing until new data is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIPanel_StageInfo : MonoBehaviour
{
    /// <summary>
    /// A one-shot request that the next UpdateUI acts on: HeroStatus and PartyStatus open those
    /// screens, and any value other than None is then reset to None.
    /// </summary>
    public static PanelType reservedPanel;

    public static UIPanel_StageInfo instance;

    /// <summary>
    /// A static flag that DungeonReadyPanelClose resets to false once the ready panel has been
    /// closed.
    /// </summary>
    public static bool g_bCloseReadyPanel;
	
    public GameObject PartyAdmin;
    public NPCCard npcCardPrefab; // NPC 카드 프리팹

	/// <summary>
	/// Not serialized, so it starts empty on every load; UpdateUI returns early and OnEnable skips
	/// the cutscene check until this is assigned.
	/// </summary>
	[System.NonSerialized]
    public RewardData		rewardData;

    private UILabel         m_labelStageTitle;
    private Transform       Group_Info;
    private UISprite        m_spriteStageProperty;
    private UISprite        m_spriteSuperiorProperty;
    /// <summary>
    /// Value labels indexed by InfoValue; Awake binds Grid_Value/Label_0 to Label_3 in enum order,
    /// so reordering the enum changes which label shows which value.
    /// </summary>
    private UILabel[]       m_arrLabelInfoValue;
	private UIGrid			m_gridPartyList;
    private UIGrid          m_gridEnemyList;

    private bool isTutorial  = false;
    public GameResultGuide tutorial_guide;
    private List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton;
    private GameObject Tutorial_Point_1;
    private GameObject Tutorial_Point_2;

    private UISprite        m_spriteBoss;
    private UILabel         label_TipDesc;

    //비교난이도 상위치.
    private enum ComparativeDifficulty
    {
        Easy = 0,
        Normal,
        Hard,
        VeryHard,
        None,
    }
    /// <summary>
    /// Sized by None (4), so the array has one slot per real rating; None is a count, not a
    /// displayable level.
    /// </summary>
    private Transform[]     m_arrComparativeDifficultyGroup = new Transform[(int)ComparativeDifficulty.None];
    /// <summary>
    /// The difficulty group now shown; SetComparativeDifficultyInfo uses it to switch off the
    /// previous group when the rating changes.
    /// </summary>
    private Transform       m_transCurComparativeDifficulty;

    private static float TROOP_CARD_SCALE = 1.0f;
    private static float ENEMY_CARD_SCALE = 1.0f;

    private Transform       TipEffect;

    private enum InfoValue
    {
        DungeonProperty = 0,
        SuperiorProperty,
        LimitTime,
        Record,
        /// <summary>
        /// Count is the number of rows, used to size the label arrays in Awake and SetLabelString.
        /// </summary>
        Count
    }

    /// <summary>
    /// Saved by UpdateUI and read later by OnButtonPropertyHelp to choose the property damage
    /// factors.
    /// </summary>
    private DungeonDifficulty dungeonDifficulty; // 던전 난이도
    private DungeonType       dungeonType;       // 던전 타입(그냥 Dungeon, InfinityDungeon)

    private void Awake()
    {
        // Publishes this panel as the static instance; OnDestroy clears it again.
        instance = this;

        m_labelStageTitle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Label_StageTitle");
        Group_Info = transform.FindChild("Group_Info");
        m_spriteStageProperty = GameUtil.FindChildRecursiveType<UISprite>(Group_Info, "Sprite_DungeonProperty");
        m_spriteSuperiorProperty = GameUtil.FindChildRecursiveType<UISprite>(Group_Info, "Sprite_SuperiorProperty");
        m_arrLabelInfoValue = new UILabel[(int)InfoValue.Count];
        for (int i = 0; i < (int)InfoValue.Count; ++i)
        {
            m_arrLabelInfoValue[i] = GameUtil.FindChildRecursiveType<UILabel>(Group_Info, "Grid_Value/Label_" + i.ToString());
        }
		m_gridPartyList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Party/UIPanel_Party/Grid");
        m_gridEnemyList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_Enemy/EnemyList/Grid");


        // Both tutorial markers must exist as direct children, because .gameObject is read
        // straight from Find's result.
        Tutorial_Point_1 = transform.Find("Sprite_Tutorial_1").gameObject;
        Tutorial_Point_2 = transform.Find("Sprite_Tutorial_2").gameObject;

        m_spriteBoss = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_BossIcon");
        label_TipDesc = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_Desc");

        m_arrComparativeDifficultyGroup[(int)ComparativeDifficulty.Easy]     = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Party/Group_ComparativeDifficulty/Group_Easy");
        m_arrComparativeDifficultyGroup[(int)ComparativeDifficulty.Normal]   = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Party/Group_ComparativeDifficulty/Group_Normal");
        m_arrComparativeDifficultyGroup[(int)ComparativeDifficulty.Hard]     = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Party/Group_ComparativeDifficulty/Group_Hard");
        m_arrComparativeDifficultyGroup[(int)ComparativeDifficulty.VeryHard] = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Party/Group_ComparativeDifficulty/Group_VeryHard");

        TipEffect = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Tip/FX_V2_ETC_UI_BgTip");

        // Runs after the lookups above because the tutorial toggles and SetLabelString both depend
        // on the cached references.
        TutorialPointOffFunc();

        SetLabelString();

        // The panel stays hidden until another screen assigns rewardData, calls UpdateUI and
        // activates it.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        instance = null;
    }
    private void OnEnable()
    {
		// Checks for a stage-entry cutscene each time the panel is enabled with data, using the
		// stage number as the key.
		if( rewardData != null )
		{
        	// 던전 입장마다 컷씬 체크
        	CutScene.CheckFireStageEnter((int)rewardData.stageNo);
		}
    }
    public void UpdateUI()
    {
        if (rewardData == null)
            return;

        // Shows the title bar only if it isn't already in stage-info mode, and passes
        // OnButtonClose as its close callback.
        if (PanelTitle.instance.CurrPanelType != PanelType.DungeonStageInfo)
            PanelTitle.ShowPanelTitle(PanelType.DungeonStageInfo, false, OnButtonClose);

        // Switches off the area map's last-stage effect while the info panel is open;
        // CloseCallBack switches it back on.
        DungeonMapPanel.instance.Group_Area.GetComponent<UIPanel_Area>().LastStageEffectSwitch(false);

        StageData tStage;
        // Looks up the stage row by rewardData.stageNo; the rest of the method assumes this lookup
        // filled tStage.
        GameFramework.Instance._StageTable.GetData(rewardData.stageNo, out tStage);
        GameUtil.SetLabelText(m_labelStageTitle, GameUtil.GetStageDifficultyColor((DungeonDifficulty)tStage.iStageDifficulty) + tStage.SpriteString);

        dungeonDifficulty = (DungeonDifficulty)tStage.iStageDifficulty;

        PropertyType tStageProperty = rewardData.stageProperty;
        // The superior property comes from the stage property; both are shown as a square icon and
        // a colored label.
        PropertyType tSuperiorProperty = GameUtil.GetSuperiorProperty(tStageProperty);

        GameUtil.SetUISprite(m_spriteStageProperty, TypeUtil.GetPropertySquare(tStageProperty));
        GameUtil.SetUISprite(m_spriteSuperiorProperty, TypeUtil.GetPropertySquare(tSuperiorProperty));

        GameUtil.SetLabelText(m_arrLabelInfoValue[(int)InfoValue.DungeonProperty], TypeUtil.PropertyToColorString(tStageProperty));
        GameUtil.SetLabelText(m_arrLabelInfoValue[(int)InfoValue.SuperiorProperty], TypeUtil.PropertyToColorString(tSuperiorProperty));       
        GameUtil.SetLabelText(label_TipDesc, tStage.StageTactic);
        Transform tGrid = GameUtil.FindChildRecursiveType<Transform>(Group_Info, "Grid_Value");
        if(tGrid != null){
            // Puts each property icon just left of its label, at the label's position inside the
            // grid minus the label width; with the grid at x 100, the label at x 20 and a width of
            // 80, the icon goes to x 40.
            Vector3 _tBlue = tGrid.localPosition + m_arrLabelInfoValue[(int)InfoValue.DungeonProperty].transform.localPosition;
            _tBlue.x = _tBlue.x - m_arrLabelInfoValue[(int)InfoValue.DungeonProperty].width;
            m_spriteStageProperty.transform.localPosition = _tBlue;

            Vector3 _tRed = tGrid.localPosition + m_arrLabelInfoValue[(int)InfoValue.SuperiorProperty].transform.localPosition;
            _tRed.x = _tRed.x  - m_arrLabelInfoValue[(int)InfoValue.SuperiorProperty].width;
            m_spriteSuperiorProperty.transform.localPosition = _tRed;
        }

        
        float fLimitLapTime = tStage.LapTime;
        // The cast applies before the division, so seconds are truncated first: a LapTime of 125.7
        // becomes 125, which shows as 2 minutes 5 seconds.
        int nLimitMinutes = (int)fLimitLapTime / 60;
        int nLimitSeconds = (int)fLimitLapTime % 60;
        string sLimitText = StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD_TIME);
        string sLimitValue = string.Format(sLimitText, nLimitMinutes, nLimitSeconds);
        GameUtil.SetLabelText(m_arrLabelInfoValue[(int)InfoValue.LimitTime], sLimitValue);
        
		float fStageRecord;
		string sFinalRecord;

		// Stage numbers of zero or less get no saved-record lookup, so they fall through to the
		// "record needed" text below.
		if( rewardData.stageNo > 0 )
		{
        	fStageRecord = GameFramework.Instance.GetStageLabTime((int)rewardData.stageNo);
		}
		else
		{
			fStageRecord = 0f;
		}

        // A positive record uses the same minutes/seconds template as the time limit; zero means
        // no clear yet.
        if (fStageRecord > 0)
        {
            int nRecordMinutes = (int)fStageRecord / 60;
            int nRecordSeconds = (int)fStageRecord % 60;
            string sRecordText = StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD_TIME);
            sFinalRecord = string.Format(sRecordText, nRecordMinutes, nRecordSeconds);
        }
        else
        {
            sFinalRecord = StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD_NEED);
        }
        GameUtil.SetLabelText(m_arrLabelInfoValue[(int)InfoValue.Record], sFinalRecord);

        // The NPC position key is the scene string plus a suffix: the current map difficulty value
        // for Normal dungeons and "0" for every other dungeon type.
        string sDifficultyIndex = 0.ToString();
        if(tStage.dungeonType == DungeonType.Normal){
            sDifficultyIndex = ((int)DungeonMapPanel.DifficultyValue).ToString();
        }
        dungeonType = tStage.dungeonType;
        var npcList = GameFramework.Instance._NPCPositionTable.getStageNpcList(tStage.SceneString + sDifficultyIndex);
        // Clears the shared boss data before the enemy list is rebuilt.
        RecvGlobalValue.g_BossData = null;
        Vector3 childScale = new Vector3(ENEMY_CARD_SCALE, ENEMY_CARD_SCALE, ENEMY_CARD_SCALE);
        // DestroyImmediate drops childCount at once; Destroy runs only at the end of the frame, so
        // this loop would never end with it.
        while (m_gridEnemyList.transform.childCount > 0) {
            DestroyImmediate(m_gridEnemyList.transform.GetChild(0).gameObject);
        }

        if (npcList != null)
        {
            foreach (var kv in npcList)
            {
                NPCData npcData;
                // Entries are skipped if their NPC is missing from the NPC table, has no unique
                // data, or has an extra type other than Normal.
                if (!GameFramework.Instance._NPCTable.GetDataFromTableID(kv.Value.npcTableID, out npcData))
                {
                    continue;
                }

                NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
                
                if (npcUniqueData == null)
                    continue;

                if (npcData.eNpcExtraType != NPCExtraType.Normal)
                    continue;
                           
                // Builds the card's character key from the position entry (table ID, level, skill
                // level) and the NPC table (max level for the grade, element).
                CharKey charKey = new CharKey();
                charKey.TableID = kv.Value.npcTableID;
                charKey.maxLevel = GameUtil.GetGradeMaxLevel(npcData.iGrade);
                charKey.iLevel = kv.Value.npcLevel;
                charKey.grade = NPCUtil.GetGradeFromTableID(charKey.TableID);
                charKey.attribute = npcUniqueData.ePropertyType;

                charKey.skillLevel = kv.Value.common.skillLevel;
                charKey.npcPositionData = kv.Value;

                // The active skill is added first, so equipSkills holds the active skill, then the
                // passives in array order.
                int activeSkill = GameUtil.GetSkillTableIDFromSkillLevel(npcData.ActiveSkillID, kv.Value.common.skillLevel, npcData.iTableID);
                charKey.equipSkills.Add(activeSkill);

                for (int i = 0; i < npcData.arr_iPassiveSkillID.Length; ++i)
                {
                    // Only positive passive IDs count; each one adds a level of 1 to
                    // passiveSkillLevel and its level-adjusted skill ID to equipSkills, keeping
                    // the two lists in step.
                    if (npcData.arr_iPassiveSkillID[i] > 0)
                    {
                        charKey.passiveSkillLevel.Add(1);
                        int passiveSkill = GameUtil.GetSkillTableIDFromSkillLevel(npcData.arr_iPassiveSkillID[i], kv.Value.common.skillLevel, npcData.iTableID);
                        charKey.equipSkills.Add(passiveSkill);
                    }
                }
               
                GameObject card = (GameObject)Instantiate(npcCardPrefab.gameObject);
                // Gives the card the grid's layer so the grid's UI camera renders it.
                GlobalUtils.SetLayer(card, m_gridEnemyList.gameObject.layer);
                Transform child = card.transform;
                child.parent = m_gridEnemyList.transform;
                child.localScale = childScale;

                NPCCard npccard = card.GetComponent<NPCCard>();

                if (npccard == null)
                {
                    card.AddComponent<NPCCard>();
                }

                npccard.charKey = charKey;
                // Marks the card as an enemy and turns on its tooltip before adding any boss
                // badge.
                npccard.m_bIsEnemy = true;
                npccard.UpdateUI();
                npccard.EnableTooltip(true); 
                // Boss entries get a badge sprite from the boss icon's atlas, pinned top-right at
                // a fixed size and depth so it draws above the card.
                if (kv.Value.IsBoss)
                {
                    UISprite boss = NGUITools.AddSprite(card, m_spriteBoss.atlas, "Stage_Icon_1");
                    boss.depth = 50;
                    boss.pivot = UIWidget.Pivot.TopRight;
                    boss.width = 68;
                    boss.height = 72;
                    boss.transform.localPosition = new Vector3(83, 112, 0);
                }
            }
            // Laid out once, after every card has been added.
            m_gridEnemyList.Reposition();
        }

        // The party list is rebuilt after the enemy list on each update, so the party cards also
        // follow the current stage property.
        UpdateNpcList();

		SetSpecialCoin();

        //for guild dungeon layer
        SetForGuildDungeonLayer(TipEffect.GetComponentsInChildren<Transform>(true));
        
        //비교난이도 표시.
        UpdateCompareBattlePoint(tStage);

        // Acts on the queued request only after the panel is filled, then clears it so it runs
        // once.
        if (reservedPanel != PanelType.None)
        {
            switch (reservedPanel)
            {
                case PanelType.HeroStatus:
                    DungeonMapPanel.instance.GotoHeroStatus();
                    break;

                case PanelType.PartyStatus:
                    DungeonMapPanel.instance.GotoPartyStatus();
                    break;
            }

            reservedPanel = PanelType.None;
        }
        TutorialEnableTooltip();
    }

	private void SetSpecialCoin()
	{
	}

    /// <summary>
    /// Compares the party's total battle point with the stage's enemy battle point, writes both
    /// numbers, and shows the matching difficulty group.
    /// </summary>
    public void UpdateCompareBattlePoint(StageData stageData)
    {
        //전투력차이...
        int MyBattlePoint = GetMyBattlePoint();
        int EnemyBattlePoint = GetEnemyBattlePoint(stageData);

        SetBattlePointUI(MyBattlePoint, EnemyBattlePoint);
        SetComparativeDifficultyUI(MyBattlePoint, EnemyBattlePoint);
    }	

    private int GetMyBattlePoint() 
    {
        // Party power is the hero's battle point plus the total score of the equipped troops.
        int HeroPoint = GameUtil.GetHeroBattlePoint(true);
        int TroopPoint = GameUtil.GetEquipTroopsTotalScore();
        int myBattlePoint = HeroPoint + TroopPoint;

        return myBattlePoint;
    }

    private int GetEnemyBattlePoint(StageData stageData) 
    {
        // A null stage yields 0, which GetGradePercent turns into a ratio of 0.
        if (stageData == null)
            return 0;

        return (int)stageData.iEnemyBattlePoint;
    }

    private void SetBattlePointUI(int MyBattlePoint, int EnemyBattlePoint) 
    {
        //Party
        UILabel MyBattlePointLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Group_PartyBattlePoint/Label_BattlePoint");
        // "N0" formats with group separators and no decimals, for example 12345 as 12,345.
        GameUtil.SetLabelText(MyBattlePointLabel, MyBattlePoint.ToString("N0"));

        //Enemy
        UILabel EnemyBattlePointLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Enemy/Group_EnemyBattlePoint/Label_BattlePoint");
        GameUtil.SetLabelText(EnemyBattlePointLabel, EnemyBattlePoint.ToString("N0"));
    }

    private void SetComparativeDifficultyUI(int MyBattlePoint, int EnemyBattlePoint) 
    {
        ComparativeDifficulty diffculty = GetComparativeDifficulty(MyBattlePoint, EnemyBattlePoint);
        SetComparativeDifficultyInfo(diffculty);
    }

    /// <summary>
    /// Maps the ratio of my power to enemy power onto a rating, checking from Easy down, so the
    /// first threshold passed wins; each threshold is 1.0 plus a global setting. With a setting of
    /// 0.2, Easy needs a ratio above 1.2. This method never returns None, so it is always a valid
    /// index into the group array.
    /// </summary>
    private ComparativeDifficulty GetComparativeDifficulty(int MyBattlePoint, int EnemyBattlePoint) 
    {
        ComparativeDifficulty ret = ComparativeDifficulty.None;

        float gradePercent     = GetGradePercent(MyBattlePoint, EnemyBattlePoint); 
        float SafetyValue      = 1.0f; //안전 마진값(기준선)
        float EasyValue        = SafetyValue + GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_BattlePoint_Difficulty_grade_easy_value);
        float NormalValue      = SafetyValue + GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_BattlePoint_Difficulty_grade_normal_value);
        float HardValue        = SafetyValue + GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_BattlePoint_Difficulty_grade_hard_value);

        if (gradePercent > EasyValue)
        {
            ret = ComparativeDifficulty.Easy;
        }
        else if (gradePercent > NormalValue)
        {
            ret = ComparativeDifficulty.Normal;
        }
        else if (gradePercent > HardValue)
        {
            ret = ComparativeDifficulty.Hard;
        }
        else 
        {
            ret = ComparativeDifficulty.VeryHard;
        }

        return ret;
    }
    
    /// <summary>
    /// The parameters are floats, so the int battle points divide as floats: 12000 and 10000 give
    /// 1.2, not 1. If either side is zero or negative, the ratio is 0.
    /// </summary>
    private float GetGradePercent(float MyBattlePoint, float EnemyBattlePoint) 
    {
        float ret = 0.0f;

        if (MyBattlePoint <= 0 || EnemyBattlePoint <= 0)
        {
            ret = 0.0f;
        }
        else 
        {
            ret = MyBattlePoint / EnemyBattlePoint;
        }

        return ret;
    }

    private void SetComparativeDifficultyInfo(ComparativeDifficulty difficulty) 
    {
        // Indexed directly by the rating, so None must never reach this method.
        Transform newTransform = m_arrComparativeDifficultyGroup[(int)difficulty];
 
        // Nothing changes if the group is missing or already shown; otherwise the new group is
        // shown first, then the old one is hidden and recorded as current.
        if (newTransform != null && !newTransform.Equals(m_transCurComparativeDifficulty))
        {
            newTransform.gameObject.SetActive(true);
            if (m_transCurComparativeDifficulty != null) 
            {
                m_transCurComparativeDifficulty.gameObject.SetActive(false);
            }
            m_transCurComparativeDifficulty = newTransform;
        }
    }

    /// <summary>
    /// Coroutine that waits one frame at a time until DungeonMapPanel.isReady turns false, closes
    /// the ready panel if it is still active, then clears g_bCloseReadyPanel.
    /// </summary>
    private IEnumerator DungeonReadyPanelClose()
    {
        while (DungeonMapPanel.isReady)
        {
            yield return null;
        }

        if (DungeonMapPanel.instance.UIPanel_Ready.activeInHierarchy)
        {
            // SendMessage calls OnClickCloseButton on the ready panel's object by name.
            DungeonMapPanel.instance.UIPanel_Ready.SendMessage("OnClickCloseButton");
        }

        if (g_bCloseReadyPanel)
        {
            g_bCloseReadyPanel = false;
        }
    }

    /// <summary>
    /// Shows the first tutorial marker and hides the second, so at most one marker is visible.
    /// </summary>
    private void TutorialPoint1OnFunc()
    {
        Tutorial_Point_1.SetActive(true);
        Tutorial_Point_2.SetActive(false);
    }

    private void TutorialPoint2OnFunc()
    {
        Tutorial_Point_1.SetActive(false);
        Tutorial_Point_2.SetActive(true);
        
    }

    /// <summary>
    /// Called from Awake so both markers start hidden.
    /// </summary>
    private void TutorialPointOffFunc()
    {
        Tutorial_Point_1.SetActive(false);
        Tutorial_Point_2.SetActive(false); 
    }

    private void TutorialDisableTooltip()
    {
        // Finds the enemy cards now under the enemy grid; only cards already created by UpdateUI
        // are affected.
        NPCCard[] cards = m_gridEnemyList.GetComponentsInChildren<NPCCard>();
        
        foreach (var card in cards)
        {
            card.EnableTooltip( false);
        }
    }

    private void TutorialEnableTooltip()
    {
		NPCCard[] cards = m_gridEnemyList.GetComponentsInChildren<NPCCard>();
        
        foreach (var card in cards)
        {
            card.EnableTooltip( true);
        }
    }

    /// <summary>
    /// Resets the guide's object layers before destroying it, then drops the reference and leaves
    /// tutorial mode; nothing happens if no guide exists.
    /// </summary>
    public void TutorialDestroy()
    {
        if (tutorial_guide != null)
        {
            tutorial_guide.SetObjectLayerDefault(null);
            DestroyImmediate(tutorial_guide.gameObject);
            tutorial_guide = null;
            isTutorial = false;
        }
    }
    private void UpdateNpcList()
    {
		while (m_gridPartyList.transform.childCount > 0) {
			DestroyImmediate( m_gridPartyList.transform.GetChild(0).gameObject);
		}

        // 군단원 리스트 생성
        List<CharKey> tCostList = new List<CharKey>();

        // 주인공추가
        tCostList.Add(GameFramework.Instance.PlayerKey);

        // 서브 군단원
        foreach (CharKey sData in GameFramework.Instance.supplyCharList)
        {
            // Keeps only supply characters in the party equip group (passing -1) that also exist
            // in the NPC table.
            if (GameUtil.IsPartyEquipGroup(sData.genericID, -1 ) == false)
                continue;

            NPCData tData;
            if(GameFramework.Instance._NPCTable.GetDataFromTableID(sData.TableID, out tData) == false)
                continue;

            tCostList.Add(sData);
        }

		// Sorted by GameUtil.SortNpcSlotNo, so cards appear in that order.
		tCostList.Sort( GameUtil.SortNpcSlotNo);

        // 컨텐츠 크기 지정
        Vector3 childScale = new Vector3(TROOP_CARD_SCALE, TROOP_CARD_SCALE, TROOP_CARD_SCALE);

        // NPC 카드 생성
        for(int i = 0; i < tCostList.Count; ++i)
        {
			CharKey charKey = tCostList[i];
            NPCCard child = Instantiate(npcCardPrefab) as NPCCard;
            GlobalUtils.SetLayer(child.gameObject,m_gridPartyList.gameObject.layer );
            child.transform.parent = m_gridPartyList.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = childScale;
            child.charKey = charKey;
            child.UpdateUI();
            // Strong/weak property markers appear only from the stage number stored in
            // g_iShowStageForPropertyRelation onward; earlier stages show no relation.
            if (RecvGlobalValue.g_iShowStageForPropertyRelation <= rewardData.stageNo)
            {
                child.ShowPropertyRelation(true, rewardData.stageProperty);
            }
            else
            {
                child.ShowPropertyRelation(false, PropertyType.None);
            }
        }
        m_gridPartyList.Reposition();
    }

    /// <summary>
    /// Only in guild dungeons: every child transform, inactive ones included, that isn't in the
    /// list moves to the UI_2 layer. Transforms in the list keep their layer.
    /// </summary>
    private void SetForGuildDungeonLayer(params Transform[] list)
    {
        if( GameFramework.Instance.IsGuildDungeon )
        {
            // Includes this panel's own transform as well as its descendants.
            Transform[] childs = GetComponentsInChildren<Transform>(true);
            List<Transform> lstTransform = new List<Transform>();
            for( int i = 0; i < list.Length; ++i)
            {
                lstTransform.Add( list[i]);
            }

            for( int i = 0; i < childs.Length; ++i)
            {
                if( lstTransform.Contains( childs[i]) == false)
                    childs[i].gameObject.layer = LayerMask.NameToLayer("UI_2");
            }
        }
    }

    private void OnButtonStart()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        // Opens the ready screen and moves the tutorial on a step.
        DungeonMapPanel.instance.ShowUI_Ready(true);
        DungeonMapPanel.instance.NextTutorial();
    }

    private void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        // Closes the current panel through the framework with an empty name and no follow-up panel
        // type.
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// Clearing rewardData stops later UpdateUI and OnEnable calls from acting until new stage data
    /// is assigned; the area map and its effect are restored before the panel hides.
    /// </summary>
    public void CloseCallBack()
    {
        rewardData = null;
        DungeonMapPanel.instance.Group_Area.SetActive(true);
        DungeonMapPanel.instance.Group_Area.GetComponent<UIPanel_Area>().LastStageEffectSwitch(true);
        PanelTitle.HidePanelTitle();
        gameObject.SetActive(false);
    }

    private void OnButtonPropertyHelp()
    {
        // 속성 도움말 팝업 띄우기

        float upperFactor = EntityStatusHelper.PropertyUpperFactorNormal;
        float lowerFactor = EntityStatusHelper.PropertyLowerFactorNormal;

        // DungeonMap
        if (dungeonType == DungeonType.Normal)
        {
            if (dungeonDifficulty == DungeonDifficulty.Normal)
            {
                upperFactor = EntityStatusHelper.PropertyUpperFactorNormal;
                lowerFactor = EntityStatusHelper.PropertyLowerFactorNormal;
            }
            else if (dungeonDifficulty == DungeonDifficulty.Hard)
            {
                upperFactor = EntityStatusHelper.PropertyUpperFactorHard;
                lowerFactor = EntityStatusHelper.PropertyLowerFactorHard;
            }
            else if (dungeonDifficulty == DungeonDifficulty.VeryHard)
            {
                upperFactor = EntityStatusHelper.PropertyUpperFactorVeryHard;
                lowerFactor = EntityStatusHelper.PropertyLowerFactorVeryHard;
            }

            
        }else // InfinityDungeon
        {
            upperFactor = EntityStatusHelper.PropertyUpperFactorVeryHard;
            lowerFactor = EntityStatusHelper.PropertyLowerFactorVeryHard;
        }

        

        // Factors become whole percentages and Abs drops the sign, so -0.25 shows as 25;
        // Convert.ToInt32 rounds to the nearest integer, with halves going to the even value.
        int upperPercent = Mathf.Abs(Convert.ToInt32(upperFactor * 100));
        int lowerPercent = Mathf.Abs(Convert.ToInt32(lowerFactor * 100));

        string propertyUperValue = upperPercent.ToString();
        string propertyLowerValue = lowerPercent.ToString();


        string popupString = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_STAGEINFO_PROPERTY_HELP);
        // The template takes the upper percent as argument 0 and the lower percent as argument 1.
        string message = string.Format(popupString, propertyUperValue, propertyLowerValue);

        DynamicBallonMsg.ShowBallonBox(message);
    }

    /// <summary>
    /// Fills the fixed captions and button texts from the string table; Awake calls it once, so
    /// they are not refreshed later.
    /// </summary>
    private void SetLabelString()
    {
        UILabel labelProperty = GameUtil.FindChildRecursiveType<UILabel>(Group_Info, "Label_Property");
        GameUtil.SetLabelText(labelProperty, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_INFO));

        UILabel labelButtonRanking = GameUtil.FindChildRecursiveType<UILabel>(Group_Info, "Button_Ranking/Label");
        GameUtil.SetLabelText(labelButtonRanking, StringManager.GetUIString(eUIString.UISTRING_STAGE_RANKING));

        UILabel[] labelArr = new UILabel[(int)InfoValue.Count];
        for (int i = 0; i < labelArr.Length; ++i)
        {
            // Caption labels use the same Label_0 to Label_3 numbering and InfoValue order as the
            // value labels, so each caption lines up with its value.
            labelArr[i] = GameUtil.FindChildRecursiveType<UILabel>(Group_Info, "Grid_Caption/Label_" + i.ToString());
        }

        GameUtil.SetLabelText(labelArr[(int)InfoValue.DungeonProperty], StringManager.GetUIString(eUIString.UISTRING_DUNGEON_PROPERTY_CAPTION));
        GameUtil.SetLabelText(labelArr[(int)InfoValue.SuperiorProperty], StringManager.GetUIString(eUIString.UISTRING_DUNGEON_SUPERIOR_PROPERTY_CAPTION));
        GameUtil.SetLabelText(labelArr[(int)InfoValue.LimitTime], StringManager.GetUIString(eUIString.UISTRING_DUNGEON_LIMIT_TIME_CAPTION));
        GameUtil.SetLabelText(labelArr[(int)InfoValue.Record], StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD));

        UILabel labelEnemySetting = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Enemy/Label_NPCCaption");
        GameUtil.SetLabelText(labelEnemySetting, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_STAGEINFO_APPEARNPC));

        UILabel labelTroopsSetting = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Label_Title");
        GameUtil.SetLabelText(labelTroopsSetting, StringManager.GetUIString(eUIString.UISTRING_WAVE_RECORDINFO_PARTYTITLE));

        UILabel labelHeroStatus = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Button_GoToHeroStatus/Label");
        GameUtil.SetLabelText(labelHeroStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE3));

        UILabel labelTroopStatus = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Button_GoToStatus/Label");
        GameUtil.SetLabelText(labelTroopStatus, StringManager.GetUIString(eUIString.UISTRING_TITLE4));

		UILabel labelStart = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Title/Button_Start/Label");
        GameUtil.SetLabelText(labelStart, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_STAGEINFO_START));

        UILabel labelTip = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_Tip");
        GameUtil.SetLabelText(labelTip, StringManager.GetUIString(eUIString.UISTRING_STAGE_INFO_TIP));

        UILabel labelCommonTip = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_CommonTip");
        GameUtil.SetLabelText(labelCommonTip, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_INFO_GAMETIP1));

        UILabel labelBattlePointTip = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_BattlePointTip");
        GameUtil.SetLabelText(labelBattlePointTip, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_INFO_GAMETIP2));

        // Party Battle Point
        UILabel labelPartyBattlePoint = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Group_PartyBattlePoint/Label_BattlePointCaption");
        GameUtil.SetLabelText(labelPartyBattlePoint, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT));

        // Enemy Battle Point
        UILabel labelEnemyBattlePoint = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Enemy/Group_EnemyBattlePoint/Label_BattlePointCaption");
        GameUtil.SetLabelText(labelEnemyBattlePoint, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT));


        // 비교난이도
        UILabel labelComparativeDifficultyEasy = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Group_ComparativeDifficulty/Group_Easy/Label_Easy");
        GameUtil.SetLabelText(labelComparativeDifficultyEasy, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT_EASY));

        UILabel labelComparativeDifficultyNormal = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Group_ComparativeDifficulty/Group_Normal/Label_Normal");
        GameUtil.SetLabelText(labelComparativeDifficultyNormal, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT_NORMAL));

        UILabel labelComparativeDifficultyHard = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Group_ComparativeDifficulty/Group_Hard/Label_Hard");
        GameUtil.SetLabelText(labelComparativeDifficultyHard, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT_HARD));

        UILabel labelComparativeDifficultyVeryHard = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Party/Group_ComparativeDifficulty/Group_VeryHard/Label_VeryHard");
        GameUtil.SetLabelText(labelComparativeDifficultyVeryHard, StringManager.GetUIString(eUIString.UISTRING_BATTLE_POINT_VERYHARD));


    }
}
