/*
 * Runs the second world map page. Awake finds the crystal count label and sets localized labels,
 * and Start then writes the crystal progress into that label. OnButtonPrevArea hands control back
 * to the first page through DungeonMapPanel. Each of the two help handlers spawns a new copy of
 * m_PanelStageHelp under this panel.
 */
using UnityEngine;  

public class UIPanel_WorldMap2 : MonoBehaviour 
{
    private const int MAX_CRYSTAL = 12;
    private const int NORMAL_DUNGEON_COUNT = 15;    //테마 스테이지 숫자

    private UILabel label_CrystalCount;

    public Transform m_PanelStageHelp;

    /// <summary>
    /// The label is found here so that SetCrystal, called later in Start, can write to it.
    /// </summary>
    void Awake()
    {
        label_CrystalCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Crystal/Button_Crystal/Label_Count");

        SetLabelString();
    }

    void Start()
    {
		SetCrystal();
    }

    void OnButtonPrevArea()
    {
        // While a tutorial is running, the page cannot be switched.
        if (RecvGlobalValue.g_bIsTutorial)
            return;
        DungeonMapPanel.instance.ShowUI_WorldMap_2(false);
        DungeonMapPanel.instance.ShowUI_WordMap();
    }

    /// <summary>
    /// Integer division turns cleared normal stages into crystals: 47 cleared gives 3, shown as
    /// 3/12. Any result above 12, which happens from 195 cleared on, is reset to 0 and shown as
    /// 0/12.
    /// </summary>
    private void SetCrystal()
    {
        int count = GameFramework.Instance.GetNormalDungeonClearStageCount();
        count = count / NORMAL_DUNGEON_COUNT;
        if (count > MAX_CRYSTAL) count = 0;
        label_CrystalCount.text = count.ToString() + "/" + MAX_CRYSTAL.ToString();
    }

    /// <summary>
    /// The difficulty is clamped to 0..2 before it becomes a StageCategoryType, so a difficulty of
    /// 3 opens category 2. Nothing here destroys the spawned panel.
    /// </summary>
    void OnButtonCrystalHelp()
    {
        if (m_PanelStageHelp != null)
        {
            GameObject obj = (GameObject)Instantiate(m_PanelStageHelp.gameObject);
            GlobalUtils.SetLayer(obj, LayerMask.NameToLayer("UI_Tutorial"));
            Transform trans = obj.transform;
            trans.parent = transform;
            trans.localScale = Vector3.one;

            int diff = (int)DungeonMapPanel.DifficultyValue;
            if (diff > 2) diff = 2;
            if (diff < 0) diff = 0;

            trans.GetComponent<PanelStageMissionReward>().SetIsOpenCrystal(true);
            trans.GetComponent<PanelStageMissionReward>().UpdateCategoryUI((StageCategoryType)diff);
        }
    }

    /// <summary>
    /// Works like OnButtonCrystalHelp, except the caller picks the category and no clamping is
    /// applied.
    /// </summary>
    void OnButtonCrystalHelpStageType(StageCategoryType stageType)
    {
        if (m_PanelStageHelp != null)
        {
            GameObject obj = (GameObject)Instantiate(m_PanelStageHelp.gameObject);
            GlobalUtils.SetLayer(obj, LayerMask.NameToLayer("UI_Tutorial"));
            Transform trans = obj.transform;
            trans.parent = transform;
            trans.localScale = Vector3.one;

            trans.GetComponent<PanelStageMissionReward>().SetIsOpenCrystal(true);
            trans.GetComponent<PanelStageMissionReward>().UpdateCategoryUI(stageType);
        }
    }

    void SetLabelString()
    {
        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_WarriorHall");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_NEXTWORLD_TEMP0));
        label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_StageIcon/5/Label_Title");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_NEXTWORLD_TEMP1));
        label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_StageIcon/6/Label_Title");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_NEXTWORLD_TEMP2));
        label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Crystal/Button_Crystal/Label_CrystalName");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_SOULSTONE));
    }
}
