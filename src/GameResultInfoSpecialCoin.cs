/*
 * Shows the result panel of a special-coin dungeon run: experience gained, reward items and
 * buttons leading back to the dungeon list, the next stage or the shop. Awake caches child
 * transforms and colliders, sets fixed captions and clears placeholder items. Start registers the
 * panel, fills it for a clear or a failure and enables its colliders. Button handlers and close
 * callbacks share a one-shot cutscene check that may hide the panel and rerun the same handler
 * once the cutscene ends. Before loading the dungeon list they write the chosen stage, theme and
 * difficulty into RecvGlobalValue and DungeonMapPanel statics.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResultInfoSpecialCoin : MonoBehaviour 
{
    /// <summary>
    /// Selects which group of the SpecialCoinItem prefab CreateItem fills; GOLD and SPECAIL_COIN
    /// expect a boxed int and NPC expects a CharKey.
    /// </summary>
    public enum SpecialDungeonResultType
    {
        GOLD = 0,
        SPECAIL_COIN,
        NPC,
    }

    /// <summary>
    /// Prefab instantiated once per reward; it holds Group_Gold, Group_SpecialCoin and
    /// Group_SpecialMember, and CreateItem activates only the one that matches the reward.
    /// </summary>
    public GameObject SpecialCoinItem = null;

    private Transform m_objLevel    = null;
    private Transform m_objButton   = null;
    private Transform m_objItemGrid = null;

    public Transform LeveUpEffect = null;
    /// <summary>
    /// Copied into ResultNpcExpProc only when zero or positive, so a negative value keeps the
    /// component's own timing along with its delay.
    /// </summary>
    public float m_fExpProcSeconds;
    public float m_fProcessDelay;

    private Transform m_objButton_Retry = null;
    private Transform m_objButton_NextStage = null;

    // 콜라이더 포함한 부모 오브젝트 -> 콜라이더 비활성화 관련해서 쓰임
    private List<BoxCollider> ChildrenColliderList = null; 

    private UILabel m_labelFailMessage = null;

    /// <summary>
    /// Makes the cutscene check one-shot per panel, so a handler rerun by the cutscene callback
    /// goes straight to its normal path.
    /// </summary>
    private bool checkedCutScene = false;
    private CutScene.callbackVoid callbackReturnEnd_ = null;

    /// <summary>
    /// Keeps CloseCallBack from running its scene change more than once.
    /// </summary>
    private bool m_bCloseStage = false;

    void Awake()
    {
        // FindChildren must come first: SetLabel writes the fail message label and InitRewardItem
        // clears the item grid, and both of those are resolved there.
        FindChildren();
        FindChildrenCollider();
        SetLabel();
        InitRewardItem();
    }

    void Start()
    {
        GameFramework.Instance.Panel_add(gameObject);
        // The clear flag decides between the reward layout and the failure layout.
        InitUI(GameManager.instance.m_bIsDungeonClear);
        ColliderEnable(true);
    }

    private void InitUI(bool isClear)
    {
        SetExp(); // bool 값을 넣어서 처리하면 좋지만, 기존 코드 이므로 내버려둔다.

        if (isClear)
        {
            // On a clear, the gold and buff price globals are reset to zero; the gold shown here
            // comes from GameManager's reward list instead.
            RecvGlobalValue.g_iGetGold = 0;
            RecvGlobalValue.g_iBuffPrice = 0;

            SetButton();
            SetRewardItem();

            if (m_labelFailMessage != null)
                m_labelFailMessage.gameObject.SetActive(false);
        }
        else
        {   // 승급전 탐험준비(실패)
            // On failure no reward items are created and both Retry and Next Stage are hidden,
            // leaving the fail message and any buttons not touched here.
            if (m_labelFailMessage != null)
                m_labelFailMessage.gameObject.SetActive(true);

            if (m_objButton_Retry != null)
                m_objButton_Retry.gameObject.SetActive(false);

            if (m_objButton_NextStage != null)
                m_objButton_NextStage.gameObject.SetActive(false);
        }

        SetTitle(isClear);

        RecvGlobalValue.PauseCameraMove();

        // Set on both the clear and the failure path.
        RecvGlobalValue.g_bMainSceneShowLevelReward = true;
    }

    /// <summary>
    /// 전투에서 획득한 경험치를 출력합니다.
    /// </summary>
    private void SetExp()
    {
        int iGetExp = 0;
        
        float fExpBonusRatio = 1.0f;

        // A zero or negative event multiplier is treated as 1, so it only scales experience when a
        // positive value is present.
        float fEventExp = (RecvGlobalValue.g_EventExp > 0) ? RecvGlobalValue.g_EventExp : 1.0f;

        // Only a failed run scales experience: one cleared wave, two cleared waves and any other
        // count each read their own ratio from global values.
        if (false == GameManager.instance.m_bIsDungeonClear)
        {
            if (GameManager.instance.WaveClearCount == 1)
                fExpBonusRatio = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_1);
            else if (GameManager.instance.WaveClearCount == 2)
                fExpBonusRatio = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio_WAVE_2);
            else
                fExpBonusRatio = GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_Dungeon_Fail_Exp_Ratio);
        }

        RewardData rewardData = new RewardData();
        if (GameFramework.Instance._RewardTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out rewardData))
        {
            // Convert.ToInt32 rounds halves to the nearest even integer: 101 base exp at a 0.5
            // fail ratio and no event gives 50.5, shown as 50. If the reward row is missing, the
            // gained exp stays 0.
            iGetExp = System.Convert.ToInt32(rewardData.iHeroExp * (float)fExpBonusRatio * fEventExp);
        }

        // 경험치 상승
        string strTextExp = StringManager.GetUIString(eUIString.UISTRING_INGAME_RESULT_EXP);

        ResultNpcExpProc comResultNpcExpProc = m_objLevel.GetComponent<ResultNpcExpProc>();
        if (comResultNpcExpProc != null)
        {
            if (m_fExpProcSeconds >= 0.0f)
            {
                comResultNpcExpProc.m_fExpProcSeconds = m_fExpProcSeconds;
                comResultNpcExpProc.m_fProcessDelay = m_fProcessDelay;
            }

            // Starts from the character key saved at dungeon start and passes the computed exp and
            // the level-up effect transform.
            comResultNpcExpProc.SetListItem(RecvGlobalValue.g_kStartDungeonPlayerOldCharkey, iGetExp, LeveUpEffect);
        }
    }

    /// <summary>
    /// 버튼 설정
    /// 재도전은 언제나 보이고, 다음 스테이지의 경우 스페셜 던전이 진행중일때만 보인다.
    /// </summary>
    private void SetButton()
    {
        StageData stageData = new StageData();
        // If the stage row is missing, Next Stage keeps whatever active state it has in the
        // prefab.
        if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out stageData))
        {
            if(m_objButton_NextStage != null)
            {
                // A stage flagged as last never offers Next Stage; otherwise the button follows
                // the schedule state of NextDungeon1.
                if (stageData.iLastStage > 0)
                {
                    m_objButton_NextStage.gameObject.SetActive(false);
                }
                else
                {
                    m_objButton_NextStage.gameObject.SetActive(RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(stageData.NextDungeon1));
                }
            }
        }
    }

    /// <summary>
    /// 보상 아이템 설정
    /// </summary>
    private void SetRewardItem()
    {
        int iGetGold = 0;
        CharKey npcKey = null;

        // Gold rewards are summed, so entries of 100 and 50 give one gold item of 150; each NPC
        // entry replaces npcKey, so only the last NPC in the list is shown.
        for (int i = 0; i < GameManager.instance.rewardList.Count; i++)
        {
            RewardInfo rewardInfo = GameManager.instance.rewardList[i];
            switch(rewardInfo.type)
            {
                case RewardType.Gold :
                    iGetGold += rewardInfo.value;
                    break;

                case RewardType.NPC :
                    npcKey = new CharKey();
                    npcKey.TableID = rewardInfo.value;
                    npcKey.genericID = 9999L;
                    npcKey.iLevel = rewardInfo.iLevel;
                    // Grade is derived from the table ID and feeds both the max level and the
                    // grade field; the remaining fields get fixed defaults before the key is
                    // handed to the card below.
                    npcKey.maxLevel = (int)GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(npcKey.TableID));
                    npcKey.attribute = NPCUtil.GetPropertyTypeFromUniqueID(NPCUtil.GetUniqueFromNPCTableID(npcKey.TableID));
                    npcKey.grade = NPCUtil.GetGradeFromTableID(npcKey.TableID);
                    npcKey.enchant = 0;
                    npcKey.Equip = false;
                    npcKey.EXP = 0;
                    npcKey.isNew = false;
                    npcKey.bMain = false;
                    npcKey.skillLevel = 1;
                    break;
            }
        }

        // Items are added in the fixed order gold, special coin, NPC; CreateItem returns null for
        // a zero amount or no NPC, and ChangeItemParent ignores null, so absent rewards leave no
        // gap.
        ChangeItemParent(CreateItem(SpecialDungeonResultType.GOLD, iGetGold), m_objItemGrid);
        ChangeItemParent(CreateItem(SpecialDungeonResultType.SPECAIL_COIN, RecvGlobalValue.g_SpecialCoinGet), m_objItemGrid);
        ChangeItemParent(CreateItem(SpecialDungeonResultType.NPC, npcKey), m_objItemGrid);
    }

    /// <summary>
    /// The cast on data must match the type: a non-int for GOLD or SPECAIL_COIN, or a non-CharKey
    /// for NPC, throws InvalidCastException.
    /// </summary>
    private GameObject CreateItem(SpecialDungeonResultType type, object data)
    {
        GameObject item = null;
        switch(type)
        {
            case SpecialDungeonResultType.GOLD :
                int gold = (int)data;
                // Zero or negative gold creates nothing and the method returns null.
                if (gold > 0)
                {
                    item = Instantiate(SpecialCoinItem) as GameObject;

                    Transform tGroup = item.transform.FindChild("Group_Gold");

                    Transform tLabelName = tGroup.FindChild("Label_Name");
                    Transform tLabelAmount = tGroup.FindChild("Label_Amount");

                    tLabelName.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2);
                    tLabelAmount.GetComponent<UILabel>().text = gold.ToString("N0");

                    tGroup.gameObject.SetActive(true);
                }
                break;

            case SpecialDungeonResultType.SPECAIL_COIN:
                int spCoin = (int)data;
                if (spCoin > 0)
                {
                    item = Instantiate(SpecialCoinItem) as GameObject;

                    Transform tGroup = item.transform.FindChild("Group_SpecialCoin");

                    Transform tLabelName = tGroup.FindChild("Label_Name");
                    Transform tLabelAmount = tGroup.FindChild("Label_Amount");

                    tLabelName.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_17);
                    // The coin amount is inserted through a format string rather than the N0
                    // formatting used for gold.
                    tLabelAmount.GetComponent<UILabel>().text = string.Format(StringManager.GetUIString(eUIString.UISTRING_STAGE_DAGGER), spCoin);

                    tGroup.gameObject.SetActive(true);
                }
                break;

            case SpecialDungeonResultType.NPC:
                CharKey npcKey = (CharKey)data;
                if (npcKey != null)
                {
                    item = Instantiate(SpecialCoinItem) as GameObject;

                    Transform tGroup = item.transform.FindChild("Group_SpecialMember");

                    Transform tLabelName = tGroup.FindChild("Label_Name");
                    tLabelName.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_NPCTYPE_SPECIAL);

                    tGroup.gameObject.SetActive(true);

                    // Only a positive TableID gets a table lookup; the active skill resolved for
                    // the key's skill level is appended to equipSkills before the card reads the
                    // key.
                    if (npcKey.TableID > 0)
                    {
                        NPCData tableData = new NPCData();
                        if (GameFramework.Instance._NPCTable.GetDataFromTableID(npcKey.TableID, out tableData))
                        {
                            int iSkillTableID = GameUtil.GetSkillTableIDFromSkillLevel(tableData.ActiveSkillID, npcKey.skillLevel, tableData.iTableID);
                            if (iSkillTableID > 0)
                            {
                                npcKey.equipSkills.Add(iSkillTableID);
                            }
                        }
                    }

                    // NPCCard is added at runtime when the prefab group lacks one, and charKey is
                    // assigned before UpdateUI so the card draws this key.
                    NPCCard kCard = tGroup.GetComponent<NPCCard>();
                    if (kCard == null)
                    {
                        kCard = tGroup.gameObject.AddComponent<NPCCard>();
                    }

                    kCard.charKey = npcKey;
                    kCard.UpdateUI();
                }
                break;
        }

        return item;
    }

    private void ChangeItemParent(GameObject item, Transform parent)
    {
        if (item != null && m_objItemGrid)
        {
            item.transform.parent = parent.transform;
            // Reparenting keeps the world transform, so local position and scale are reset to put
            // the item at the parent's origin at unit scale before the grid lays it out.
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;

            // Repositioning after each added item keeps the grid laid out even when later items
            // are null and skipped.
            if(parent.GetComponent<UIGrid>() != null)
            {
                parent.GetComponent<UIGrid>().Reposition();
            }
        }
    }

    private void FindChildrenCollider()
    {
        // Passing true also collects colliders on inactive children, so buttons hidden at this
        // point are still toggled later.
        ChildrenColliderList = new List<BoxCollider>(GetComponentsInChildren<BoxCollider>(true));
    }

    /// <summary>
    /// 단순 하위 오브젝트를 검색
    /// </summary>
    private void FindChildren()
    {
        // A missing Group_Button leaves both button fields null; later code checks each of them
        // for null before use.
        m_objLevel = transform.FindChild("Group_Level");
        m_objButton = transform.FindChild("Group_Button");
        m_objItemGrid = transform.FindChild("Group_Reward/ItemGrid");

        m_labelFailMessage = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_FailMessage");
        if (m_objButton != null)
        {
            m_objButton_Retry = m_objButton.FindChild("Btn_Retry");
            m_objButton_NextStage = m_objButton.FindChild("Btn_NextStage");
        }
    }

    /// <summary>
    /// 보상 아이템 초기화
    /// </summary>
    private void InitRewardItem()
    {
        if (m_objItemGrid != null)
        {
            // Iterates backwards because each destroy removes a child and shifts the indices of
            // later children.
            for (int i = m_objItemGrid.childCount - 1; i >= 0; i--)
            {
                // 리스트에 다이나믹으로 생성하는 경우 라벨, 전용 스크립트가 데이터 송신하기 전에 실행되는 문제 발생로 초기화 삭제시 동기화로 제거해 줌 
                DestroyImmediate(m_objItemGrid.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 타이틀을 셋팅합니다.
    /// </summary>
    /// <param name="isClear"></param>
    private void SetTitle(bool isClear)
    {
        UILabel kTitle = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Title");

        if (isClear)
        {
            GameUtil.SetLabelText(kTitle, StringManager.GetUIString(eUIString.UISTRING_GAMERESULT_SUCCESS));
        }
        else
        {
            GameUtil.SetLabelText(kTitle, StringManager.GetUIString(eUIString.UISTRING_GAMERESULT_FAIL));
        }
    }

    /// <summary>
    /// 라벨 설정
    /// </summary>
    private void SetLabel()
    {
        // 보상 해택 제목
        UILabel label_Reward = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Reward/Label_RewardTitle");
        GameUtil.SetLabelText(label_Reward, StringManager.GetUIString(eUIString.UISTRING_GET_REWARD));

        // 특수동전 팁 제목
        UILabel label_Tip = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_TipTitle");
        GameUtil.SetLabelText(label_Tip, StringManager.GetUIString(eUIString.UISTRING_SPECAIL_COIN_TIP_TITLE));

        // 특수동전 팁 내용
        UILabel label_TipContents = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Label_Tip");
        GameUtil.SetLabelText(label_TipContents, GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_SPECAIL_COIN_TIP)));

        // 상점 이동
        UILabel label_GotoShop = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Tip/Button_GotoShop/Label_Name");
        GameUtil.SetLabelText(label_GotoShop, StringManager.GetUIString(eUIString.UISTRING_TITLE8));

        // 확인 버튼
        UILabel label_Check = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Btn_OK/Label_OK");
        GameUtil.SetLabelText(label_Check, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

        // 재도전 버튼
        UILabel label_Retry = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Btn_Retry/Label_Retry");
        GameUtil.SetLabelText(label_Retry, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));

        UILabel label_NextStage = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Btn_NextStage/Label_NextStage");
        GameUtil.SetLabelText(label_NextStage, StringManager.GetUIString(eUIString.UISTRING_GOTO_NEXT_STAGE));

        GameUtil.SetLabelText(m_labelFailMessage, GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_SPECAIL_COIN_FAIL)));
    }

    /// <summary>
    /// 컷씬
    /// </summary>
    /// <param name="callbackReturnEnd"></param>
    /// <returns></returns>
    private bool CheckCutScene(CutScene.callbackVoid callbackReturnEnd)
    {
        // The first call stores the handler and returns what CutScene.CheckFire reports for a
        // stage-clear cutscene; later calls return false. For example, OnRetry passes itself, so
        // when a cutscene fires the panel hides and OnCheckCutScene reruns OnRetry afterwards.
        // This time the check returns false and the retry proceeds.
        if (checkedCutScene == false)
        {
            checkedCutScene = true;

            callbackReturnEnd_ = callbackReturnEnd;

            return CutScene.CheckFire(CutSceneTable.FireCondition.StageClear, OnCheckCutScene);
        }

        return false;
    }

    //! 컷씬 콜백
    private void OnCheckCutScene()
    {
        // The stored handler runs once and is then cleared, so a second completion callback does
        // nothing.
        if (callbackReturnEnd_ != null)
        {
            callbackReturnEnd_();
            callbackReturnEnd_ = null;
        }
    }

    /// <summary>
    /// 던전 실패 컷씬
    /// </summary>
    private void StageFailCutSceneNextFunc()
    {
        PanelType type;
        // Dungeon mode returns to the dungeon list panel; any other mode goes to the PVP panel.
        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
        {
            type = PanelType.DungeonList;
        }
        else
        {
            type = PanelType.PVP;
        }

        GameFramework.Instance.NextMainPanelfunc(type, false);
    }

    private void NonCutSceneNextFunc()
    {
        // Without a guide object or its GameResultGuide component, nothing happens here.
        if (GameManager.instance.m_guide != null)
        {
            GameResultGuide comGuide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
            if (comGuide != null)
                comGuide.ShowGameOverNextPanel();
        }
    }

    #region BUTTON EVENT
    /// <summary>
    /// 확인 버튼 이벤트
    /// </summary>
    public void OnOK()
    {
        // Only closes the panel; OK does no cutscene check and no scene change.
        GameFramework.Instance.Panel_close();
    }

    /// <summary>
    /// 재도전 버튼 이벤트
    /// </summary>
    public void OnRetry()
    {
        if (CheckCutScene(OnRetry))
        {
            GameFramework.Instance.Panel_close("Hide");
            return;
        }

        // 콜라이더 비활성화
        ColliderEnable(false);

        RecvGlobalValue.ResumeCameraMove();

        // After the last stage of a normal dungeon, the map opens at the next stage's difficulty
        // when it differs, or at DungeonDifficulty.Max when the stage is flagged last. The flag is
        // then cleared.
        if (DungeonMapPanel.isLastStagePlay)
        {
            // 스페셜이 아니라면, 던전 난이도를 저장해준다.
            if (RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Normal)
            {
                // 재도전을 눌렀을때 다음스테이지가 있다면, 난이도가 되도록
                if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
                {
                    StageData stageData = new StageData();
                    if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
                    {
                        if (stageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
                            DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;
                    }
                }
                // 마지막 스테이지라면, 스페셜을 띄울수 있도록 한다.
                else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage > 0)
                {
                    DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
                }
            }

            DungeonMapPanel.isLastStagePlay = false;
        }

        // When the return position does not change the map, Retry reopens the area with isReady
        // set, unlike CloseCallBack, which clears isReady.
        if (RecvGlobalValue.g_RecvSpcealDungeon.changeMapFlagFromReturnPosition() == false)
        {
            DungeonMapPanel.isArea = true;
            DungeonMapPanel.isReady = true;
        }

        GameFramework.Instance.GotoScene("SceneDungeonList", false);

        RecvGlobalValue.ResumeCameraMove();
    }

    /// <summary>
    /// 다음 스테이지를 띄운다.
    /// = 스페셜 던전
    /// </summary>
    public void OnNextStage()
    {
        if (CheckCutScene(OnNextStage))
        {
            GameFramework.Instance.Panel_close("Hide");
            return;
        }

        // With invalid stage info the method falls back to the loading scene without touching
        // colliders or globals.
        if (GameFramework.Instance.invalidStageInfoList())
        {
            GotoFirstScene();
            return;
        }

        // 콜라이더 비활성화
        ColliderEnable(false);

        if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
        {
            StageData stageData = new StageData();
            if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
            {
                // The start stage becomes the next stage before the dictionaries are updated, so
                // the map opens on it.
                RecvGlobalValue.g_iStartDungeonTableID = (int)stageData.StageNo;

                // Non-normal stages are keyed by category. Normal stages are keyed by the current
                // difficulty value, which first moves to the next stage's difficulty only while it
                // is at or below OpenVersion_EnableDifficulty.
                if (stageData.dungeonType != DungeonType.Normal)
                {
                    RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)stageData.Category] = (int)stageData.StageNo;
                }
                else
                {
                    if (DungeonMapPanel.isLastStagePlay && RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty != stageData.iStageDifficulty)
                        DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;

                    if (DungeonMapPanel.DifficultyValue <= DungeonMapPanel.OpenVersion_EnableDifficulty)
                    {
                        DungeonMapPanel.DifficultyValue = (DungeonDifficulty)stageData.iStageDifficulty;
                    }

                    RecvGlobalValue.g_selectDungeonTheme = stageData.Category;
                    RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = (int)stageData.StageNo;
                }
            }
        }
        else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1)
        {
            //이 경우는 일반 던전의 다음 스테이지가 없을 경우인데, 스페셜 던전을 갈 수 있기에 별도 처리로 넘긴다.
            OnRetry();
            // Returning here avoids a second scene change; the cutscene check has already run
            // once, so OnRetry goes straight to its own scene change.
            return;
        }

        if (RecvGlobalValue.g_RecvSpcealDungeon.changeMapFlagFromReturnPosition() == false)
        {
            DungeonMapPanel.isArea = true;
            DungeonMapPanel.isReady = true;
        }

        GameFramework.Instance.GotoScene("SceneDungeonList", false);

        RecvGlobalValue.ResumeCameraMove();
    }

    public void OnGotoShop()
    {
        // Set before GotoScene so it is in place when the shop scene loads.
        SceneShop.reservedCategory = ShopCategoryType.Special;
        GameFramework.Instance.GotoScene("SceneShop", false);
    }
    #endregion

    private void CloseCallBack()
    {
        if (m_bCloseStage)
            return;

        if (CheckCutScene(CloseCallBack))
        {
            // Unlike the button handlers, a pending cutscene here deactivates the object directly
            // instead of closing the panel; CloseCallBack runs again when the cutscene ends.
            gameObject.SetActive(false);
            return;
        }

        // 콜라이더 비활성화
        ColliderEnable(false);

        m_bCloseStage = true;

        bool useMapDedicatedBGM = true;

        if (DungeonMapPanel.isLastStagePlay)
        {
            // 스페셜이 아니라면, 던전 난이도를 저장해준다.
            if (RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Normal)
            {
                // For a normal dungeon with a next stage, both the selected and the open
                // difficulty move to the next stage when they differ, and theme and start ID point
                // at that stage. A stage flagged last instead opens at Max and clears
                // useMapDedicatedBGM.
                if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
                {
                    StageData stageData = new StageData();
                    if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
                    {
                        if (stageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
                        {
                            DungeonMapPanel.DifficultyValue = (DungeonDifficulty)stageData.iStageDifficulty;
                            DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;
                        }

                        RecvGlobalValue.g_selectDungeonTheme = stageData.Category;
                        RecvGlobalValue.g_iStartDungeonTableID = (int)stageData.StageNo;
                    }
                }
                else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1)
                {
                    DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
                    useMapDedicatedBGM = false;
                }

                // Written even when there is no next stage, in which case the current start ID is
                // stored under the current difficulty.
                RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = RecvGlobalValue.g_iStartDungeonTableID;
            }
            else
            {
                if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
                {
                    // For special dungeons the next stage is recorded only while its schedule
                    // state is active; otherwise the globals are left as they were.
                    if (RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1))
                    {
                        StageData stageData = new StageData();
                        if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
                        {
                            RecvGlobalValue.g_selectDungeonTheme = stageData.Category;
                            // Keyed by category, and it stores the next stage's ID.
                            RecvGlobalValue.g_dicStartDungeonThemeAndStage[stageData.Category] = (int)stageData.StageNo;
                        }
                    }
                }
            }
        }

        if (RecvGlobalValue.g_RecvSpcealDungeon.changeMapFlagFromReturnPosition() == false)
        {
            DungeonMapPanel.isArea = useMapDedicatedBGM;    // 전리품 때문에 지도 맵이동시 bgm 교체
            // isReady stays false here, unlike Retry and Next Stage, which set it.
            DungeonMapPanel.isReady = false;
        }

        GameFramework.Instance.GotoScene("SceneDungeonList", false);

        RecvGlobalValue.ResumeCameraMove();
    }

    private void CloseCallBack_Hide()
    {
        gameObject.SetActive(false);
    }

    private void CloseCallBack_Fail()
    {
        gameObject.SetActive(false);
        // With a fail cutscene, the next step is left to StageFailCutSceneNextFunc through the
        // cutscene; otherwise the guide's next panel is shown at once.
        if (CutScene.CheckFireConditionDungeonFail(StageFailCutSceneNextFunc))
        {
            //있는 상태라면 while문이 돌고 있을거라 여기는 패스시킨다.
        }
        else
        {
            //없는 상태라면 여기서 다음 씬으로 넘어간다.
            this.NonCutSceneNextFunc();
        }
    }

    private void GotoFirstScene()
    {
        GameFramework.Instance.GotoScene("SceneLoading", false);
    }

    /// <summary>
    /// 콜라이더 체크
    /// 버튼을 눌러도 뒤의 오브젝트가 클릭되는 이슈가 남아 있어서 예외처리 
    /// </summary>
    /// <param name="isActive">true일 경우 오브젝트 클릭 가능 false일 경우 뒤 오브젝트 클릭 가능</param>
    private void ColliderEnable(bool isActive)
    {
        if (ChildrenColliderList != null)
        {
            for (int i = 0; i < ChildrenColliderList.Count; i++)
            {
                // Start enables these colliders; Retry, Next Stage and CloseCallBack disable them
                // before changing scene, so the panel stops taking input.
                ChildrenColliderList[i].enabled = isActive;
            }
        }
    }
}
