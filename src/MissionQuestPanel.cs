/*
 * Shows the missions of one quest chapter in fixed on-screen slots. The chapter is chosen by the
 * static g_kCurrQuestMissionData, which is read but never set here. Awake requires the item
 * prefab, keeps a single instance, and puts one item into each numbered child of
 * Group_ItemPosition, keyed 1 to childCount. Start either fetches fresh data from the server or
 * calls UpdateMissionQuest directly. That method clears every slot, gathers the chapter's quest
 * missions, and fills the slots that are reached or final.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionQuestPanel : MonoBehaviour
{
    public static MissionData g_kCurrQuestMissionData;

    /// <summary>
    /// The slot with this MissionOrder is always filled, even when it lies beyond the current
    /// order.
    /// </summary>
    public static int MAX_MISSION_ORDER = 8;

    public static MissionQuestPanel instance;

    Dictionary<int, MissionQuestItem> m_dicMissionQuestItem = new Dictionary<int, MissionQuestItem>();
    public Transform m_transMissionItemPrefab;

    UILabel m_labelChapterName;

    public GameObject m_guide;
    private GameResultGuide tutorial_guide;
    private List<TutorialProgress> tutorialList;
    public List<GameObject> tutorialPointButton;

    private void Awake()
    {
        // Without the prefab no slots can be built, so the panel removes itself at once.
        if (m_transMissionItemPrefab == null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;

        GameFramework.Instance.Panel_add(gameObject);
        PanelTitle.ShowPanelTitle(PanelType.MissionQuest, false, OnButtonClose, gameObject.layer);

        Transform transItemPosRoot = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_ItemPosition");

        if (transItemPosRoot != null)
        {
            // Slot keys run from 1 to childCount and match child names such as "1" and "2". A
            // missing child still gets its key, with a null item, which UpdateMissionQuest skips.
            for (int itemCount = 1; itemCount <= transItemPosRoot.childCount; ++itemCount)
            {
                Transform transTemp = GameUtil.FindChildRecursiveType<Transform>(transItemPosRoot, itemCount.ToString());
                MissionQuestItem missionQuestItem = null;
                if (transTemp != null)
                {
                    GameObject missionItem = (GameObject)Instantiate(m_transMissionItemPrefab.gameObject);
                    GlobalUtils.SetLayer(missionItem, transTemp.gameObject.layer);
                    Transform transMission = missionItem.transform;
                    transMission.parent = transTemp;
                    transMission.localScale = Vector3.one;
                    transMission.localPosition = Vector3.zero;

                    missionQuestItem = transMission.GetComponent<MissionQuestItem>();
                    // Each new slot starts empty until UpdateMissionQuest fills it.
                    missionQuestItem.SetQuestItem(null);
                }

                m_dicMissionQuestItem.Add(itemCount, missionQuestItem);
            }
        }

        m_labelChapterName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_ChapterName");
    }

    void Start()
    {
        if (RecvGlobalValue.g_bNeedMissionSelect)
        {
            CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(UpdateMissionQuest);
        }
        else
        {
            UpdateMissionQuest();
        }
    }

    void OnDestroy()
    {
        // The badge flag is cleared for every destroyed panel. Only the registered instance hides
        // the title and releases the static reference.
        SceneMain.newIconSet[SceneMain.LeftMenuName.Button_MissionQuest] = false;
        if (SceneMain.instance != null)
        {
            SceneMain.instance.SetNewIconInMainButton();
        }
        if (instance == this)
        {
            PanelTitle.HidePanelTitle();

            instance = null;
        }
    }

    private void SetTutorial()
    {
        for (int i = 0; i < tutorialPointButton.Count; ++i)
        {
            TutorialProgress tutorial_t = new TutorialProgress();
            tutorial_t.TutorialIndex = i;

            tutorial_t.button_Background = tutorialPointButton[i];
            tutorial_t.startDefineIndex = 359;

            if (i == 0)
            {
                tutorial_t.wildCard_name = RecvGlobalValue.g_strUserNickName;
            }
            else
            {
                tutorial_t.wildCard_name = string.Empty;
            }

            if (i == 4)
            {
                tutorial_t.isButton = false;
            }

            tutorialList.Add(tutorial_t);
        }

        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.Mission);
    }

    /// <summary>
    /// Resets every slot, then fills the slots of the current chapter's quest missions by
    /// MissionOrder.
    /// </summary>
    public void UpdateMissionQuest()
    {
        foreach (KeyValuePair<int, MissionQuestItem> missionQuestItemMap in m_dicMissionQuestItem)
        {
            if (missionQuestItemMap.Value == null)
                continue;

            missionQuestItemMap.Value.SetQuestItem(null);
        }

        MissionDataLocal missionData = null;

        List<MissionDataLocal> missions = new List<MissionDataLocal>();

        foreach (KeyValuePair<int, MissionDataLocal> item in RecvGlobalValue.g_dicMissionInputData)
        {
            MissionDataLocal data = item.Value;

            if (data.eMainCategoryNo != MissionData.MissionMainCategory.MissionQuest)
                continue;

            // Keeps only the missions whose sub-category matches the chapter in
            // g_kCurrQuestMissionData.
            if (g_kCurrQuestMissionData.SubCategoryNo != item.Value.m_iSubCategoryNo)
                continue;

            missions.Add(item.Value);
        }

        missions.Sort(GameUtil.SortMissionQuestSubCategory);

        // missionData is still null here, so it becomes the last mission after sorting. This needs
        // at least one matching mission.
        if (missionData == null)
            missionData = missions[missions.Count - 1];

        // "N0" formats the chapter number with group separators and no decimals.
        string strChapterNo = string.Format(StringManager.GetUIString(eUIString.UISTRING_QUEST_MISSION_TITLE), g_kCurrQuestMissionData.SubCategoryNo.ToString("N0"));

        GameUtil.SetLabelText(m_labelChapterName, strChapterNo);

        for (int i = 0; i < missions.Count; ++i)
        {
            if (missions[i].m_iSubCategoryNo != missionData.m_iSubCategoryNo)
                continue;

            if (m_dicMissionQuestItem.ContainsKey(missions[i].tableData.MissionOrder))
            {
                // Example: with the current order 3 and MAX_MISSION_ORDER 8, slots 1 to 3 and slot
                // 8 are filled, and slots 4 to 7 are cleared.
                if (missions[i].tableData.MissionOrder <= g_kCurrQuestMissionData.MissionOrder ||
                    missions[i].tableData.MissionOrder == MAX_MISSION_ORDER)
                {
                    m_dicMissionQuestItem[missions[i].tableData.MissionOrder].SetQuestItem(missions[i]);
                }
                else
                {
                    m_dicMissionQuestItem[missions[i].tableData.MissionOrder].SetQuestItem(null);
                }
            }
        }
    }

    /// <summary>
    /// Called after a mission update reply; it re-requests the mission data and then redraws the
    /// slots.
    /// </summary>
    public void RefreshPacketLoadCallBack()
    {
        CommonWebPacketProcess.kInst.Send_Packet_MissionSelect(UpdateMissionQuest);
    }

    void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        GameFramework.Instance.Panel_close("", PanelType.MissionQuest);
        TopMenuPanel.instance.m_bOpenSomeMissionPanel = false;
    }

    private void OnButtonHelp()
    {
        if (tutorial_guide != null)
        {
            tutorial_guide.NextTutorial();
            return;
        }

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        string strOK = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
        string strShop = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG);
        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_MISSION_QUEST),
                            strOK, strShop, UIWidget.Pivot.Left,
                            DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
    }
}
