using UnityEngine;
using System;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif


public class UIPanel_WorldMap : MonoBehaviour
{
    private const int MAX_CRYSTAL = 12;
    private const int NORMAL_DUNGEON_COUNT = 15;    //테마 스테이지 숫자

    public GameObject ThemeIconPrefab;
    public Transform SpecialThemeListPanelPrefab;

    public Transform LockedThemeCloudEffect; // 정령의 숲 이펙트
    public Transform GuildEffectObject; // 길드던전 이펙트
    public Transform PVPEffectObject; // PVP던전 이펙트

    private List<Transform> ThemeStageIconParent;
    private Transform GroupStageIcon;
    private Transform EffectGroup;
    private Transform Group_Difficulty;

    //난이도
    private UILabel label_Difficulty;
    private UILabel label_CrystalCount;

    public Transform m_PanelStageHelp;


    [NonSerialized]
    public SpecialThemeListPanel specialThemeListPanel;
    private int m_RightIcon_Sprite_Width = -1;
    private void Awake()
    {
        ThemeStageIconParent = new List<Transform>();
        GroupStageIcon = transform.FindChild("Group_StageIcon");
        for (int i = 0; i < GroupStageIcon.childCount; ++i)
        {
            Transform p = GroupStageIcon.FindChild("Position_" + i.ToString());
            if (p != null)
            {
                while (p.childCount > 0)
                {
                    DestroyImmediate(p.GetChild(0).gameObject);
                }
                ThemeStageIconParent.Add(p);
            }
        }
        EffectGroup = transform.FindChild("Group_EnableThemeEffect");

        Transform groupButton = transform.Find("Group_Button");
        if (groupButton != null)
        {
            Transform pvpButton = groupButton.Find("2Button_PVP");
            if (pvpButton != null)
            {
                m_RightIcon_Sprite_Width = pvpButton.Find("Background").GetComponent<UISprite>().width;
                ObjectManager.instance.CreateParticle(PVPEffectObject, pvpButton.position, Quaternion.identity, pvpButton, false, LayerMask.NameToLayer("UI_0"));
            }
            Transform guildButton = groupButton.Find("3Button_GuildWar");
            if (guildButton != null)
            {
                ObjectManager.instance.CreateParticle(GuildEffectObject, guildButton.position, Quaternion.identity, guildButton, false, LayerMask.NameToLayer("UI_0"));
            }

            //난이도선택
            Group_Difficulty = transform.Find("Group_Difficulty");
            if (Group_Difficulty != null)
            {
                label_Difficulty = Group_Difficulty.Find("Label_Difficulty").GetComponent<UILabel>();
                Group_Difficulty.Find("Label_Caption").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_DIFFICULTY_CAPTION);

                SetDifficulty(true);
            }
        }
        label_CrystalCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Crystal/Button_Crystal/Label_Count");

        SetLabelString();
    }

    bool isDifficultyAllClear(DungeonDifficulty _difficulty)
    {
        int lastSchedule = 0;
        if (_difficulty == DungeonDifficulty.Normal) return true;

        DungeonDifficulty currentDifficulty = DungeonMapPanel.DifficultyValue;
        DungeonMapPanel.instance.GetLastStageAll((int)_difficulty - 1);
        lastSchedule = (int)DungeonMapPanel.instance.LastStageInAll.StageNo;

        float clearTime = GameFramework.Instance.GetStageLabTime(lastSchedule);
        DungeonMapPanel.instance.GetLastStageAll((int)currentDifficulty);

        if (clearTime > 0f) return true;
        return false;
    }

    void OnButtonDifficultyLeft()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        DungeonDifficulty nextStep = DungeonDifficulty.None;
        int nextIdx = (int)DungeonMapPanel.DifficultyValue;

        if ((nextIdx - 1) == -1)
        {
            nextStep = DungeonMapPanel.OpenVersion_EnableDifficulty;
        }
        else
        {
            nextStep = (DungeonDifficulty)(nextIdx - 1);
        }
        DungeonMapPanel.DifficultyValue = nextStep;

        SetDifficulty(false);
    }

    void OnButtonDifficultyRight()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        DungeonDifficulty nextStep = DungeonDifficulty.None;
        int nextIdx = (int)DungeonMapPanel.DifficultyValue;

        if ((nextIdx + 1) > (int)DungeonMapPanel.OpenVersion_EnableDifficulty)
        {
            nextStep = DungeonDifficulty.Normal;
        }
        else
        {
            nextStep = (DungeonDifficulty)(nextIdx + 1);
        }
        DungeonMapPanel.DifficultyValue = nextStep;

        SetDifficulty(false);
    }

    public void SetDifficulty(bool isFirst = false)
    {
        int startIdx = 391;
        int nowIdx = startIdx + (int)DungeonMapPanel.DifficultyValue;
        label_Difficulty.text = StringManager.GetUIString((eUIString)nowIdx);
        if (isFirst == false)
        {
            DungeonMapPanel.instance.SetDifficultInit();
            SetThemeIcon();
        }
    }

	public void SetThemeIcon(bool isDirectArea = false)
	{
		if (PanelTitle.instance != null)
		{
			if (PanelTitle.instance.CurrPanelType != PanelType.DungeonWorld)
			{
				PanelTitle.ShowPanelTitle(PanelType.DungeonWorld, false, new BackFunc(DungeonMapPanel.instance.OnButtonMainScene));
			}
		}
		else
		{
			PanelTitle.ShowPanelTitle(PanelType.DungeonWorld, false, new BackFunc(DungeonMapPanel.instance.OnButtonMainScene));
		}

		while (EffectGroup.childCount > 0)
		{
			DestroyImmediate(EffectGroup.GetChild(0).gameObject);
		}

		if (DungeonMapPanel.instance.themeIconList.Count > 0)
		{
			foreach (KeyValuePair<int, ThemeIcon> item in DungeonMapPanel.instance.themeIconList)
			{
				DestroyImmediate(item.Value.themeIcon.gameObject);
			}
			DungeonMapPanel.instance.themeIconList.Clear();
		}

		StageData state1 = null;
		DungeonMapPanel.instance.ThemeCount = ThemeStageIconParent.Count;
		int LastTheme = GameFramework.Instance.GetLastTheme((int)DungeonMapPanel.DifficultyValue);   //현재 기준 마지막 테마
		int LastStage = GameFramework.Instance.GetLastStage((int)DungeonMapPanel.DifficultyValue);	//현재 기준 마지막 스테이지
		int CurSelectStage = -1;	//해금 가능한 테마 스테이지 번호

		//열수 있는 테마 스테이지 번호
		if (LastStage > 1000 * (int)DungeonMapPanel.DifficultyValue)
		{
			if (GameFramework.Instance._StageTable.GetData((uint)LastStage, out state1))
				CurSelectStage = (int)state1.Category;
		}

		int selectTheme = 0;
		foreach (var kaStage in GameFramework.Instance._StageTable.GetDataMap())
		{
			if (DungeonMapPanel.instance.themeIconList.ContainsKey(kaStage.Value.Category)) continue;
			if (ThemeStageIconParent.Count <= kaStage.Value.Category) continue;

			//0이 아닐시 테마던젼이 아님 : DungeonType.Normal
			if (kaStage.Value.dungeonType > 0) continue;
			//스테이지 테마 아이콘은 난이도에 따른 갯수로 표시 되기에 테마만 다를 경우 중복으로 추가 되는 경우가 발생하여 추가함 
			if (kaStage.Value.iStageDifficulty != (int)DungeonMapPanel.DifficultyValue && kaStage.Value.dungeonType == DungeonType.Normal) continue;

			GameObject icon = (GameObject)Instantiate(ThemeIconPrefab);
			GlobalUtils.SetLayer(icon, ThemeStageIconParent[kaStage.Value.Category].gameObject.layer);
			Transform trans = icon.transform;
			trans.parent = ThemeStageIconParent[kaStage.Value.Category];
			trans.name = kaStage.Value.Category.ToString();
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
			trans.GetComponent<UIButtonMessage>().target = gameObject;
			UIButton button = trans.GetComponent<UIButton>();
			string bntName = string.Empty;

			if (kaStage.Value.dungeonType == DungeonType.Normal)
			{
				bntName = kaStage.Value.CategoryName;
				button.normalSprite = "Theme_Icon_" + kaStage.Value.Category.ToString();
				UISprite backGround = trans.FindChild("Background").GetComponent<UISprite>();
				bntName = (kaStage.Value.Category + 1).ToString() + "." + bntName;

				if (kaStage.Value.Category <= CurSelectStage)
				{
					ObjectManager.instance.CreateParticle(DungeonMapPanel.instance.list_ThemeEffect[kaStage.Value.Category], trans.parent.position, trans.rotation, EffectGroup, false, EffectGroup.gameObject.layer);

					TweenScale ts = trans.GetComponent<TweenScale>(); ts.ResetToBeginning();

					if (kaStage.Value.Category == LastTheme)	//마지막 깬 테마던젼
					{
						backGround.depth = 15;
						trans.FindChild("Label_Title").GetComponent<UILabel>().depth = 17;
						trans.FindChild("Sprite_LabelBackGround").GetComponent<UISprite>().depth = 16;

						ts.enabled = true;
						ts.PlayForward();
					}
					else
					{
						backGround.depth = 0;
						trans.FindChild("Label_Title").GetComponent<UILabel>().depth = 2;
						trans.FindChild("Sprite_LabelBackGround").GetComponent<UISprite>().depth = 1;
						ts.enabled = false;
					}
                    
                    selectTheme = kaStage.Value.Category;
				}
				else
				{
					//잠긴 테마
					backGround.spriteName = backGround.spriteName + "_Disabled";
					trans.FindChild("Sprite_LabelBackGround").GetComponent<UISprite>().spriteName = "BgTitleGray";

					trans.FindChild("Label_Title").GetComponent<UILabel>().color = Color.gray;
					trans.GetComponent<UIButton>().normalSprite = backGround.spriteName;

				}
			}
			trans.FindChild("Label_Title").GetComponent<UILabel>().text = bntName;

            ThemeIcon ti = new ThemeIcon();
			ti.dungeonType = kaStage.Value.dungeonType;
			ti.themeIcon = trans;
			DungeonMapPanel.instance.themeIconList.Add(kaStage.Value.Category, ti); // 던젼, 특수던젼
        }

		GameObject line = transform.FindChild("Group_Line/Sprite_Line").GetComponent<UISprite>().gameObject;
		line.GetComponent<UISprite>().spriteName = "Line" + selectTheme;

		//스페셜 던전 버튼 이펙트
		Transform specialButton = GameUtil.FindChildRecursive(transform.Find("Group_Button"), "4Button_SpecialDungeon");
		SetButtonEffect(specialButton, DungeonMapPanel.instance.m_transSpecialThemeEffect, GameFramework.Instance.GetSpecialDungeonState());

		// 크리스탈
		SetCrystal();
	}

    private void SetCrystal()
    {
        int count = GameFramework.Instance.GetNormalDungeonClearStageCount();
        count = count / NORMAL_DUNGEON_COUNT;
        if (count > MAX_CRYSTAL) count = 0;
        label_CrystalCount.text = count.ToString() + "/" + MAX_CRYSTAL.ToString();
    }

    private void SetButtonEffect(Transform _transButton, Transform _transEffect, bool _set)
    {
        if (_transButton != null)
        {
            Transform buttonEffect = _transButton.Find("Effect");
            if (_set)
            {
                if (_transEffect != null && buttonEffect == null)
                {
                    buttonEffect = ObjectManager.instance.CreateParticle(_transEffect, _transButton.position, _transButton.rotation, _transButton, false, LayerMask.NameToLayer("UI_0"));
                    buttonEffect.name = "Effect";
                }
            }
            else
            {
                if (buttonEffect != null)
                    Destroy(buttonEffect.gameObject);
            }
        }
    }

    void OnButtonStartLastTheme()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        int theme = GameFramework.Instance.GetLastTheme((int)(DungeonMapPanel.DifficultyValue));
        DungeonMapPanel.instance.ShowUI_Area(theme);
    }

    void OnButtonTheme(GameObject obj)
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        int theme = Convert.ToInt32(obj.name);
        DungeonMapPanel.instance.ShowUI_Area(theme);
        DungeonMapPanel.instance.NextTutorial();

    }
    //스페셜 던전 버튼
    public void OnButtonSpecialTheme()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if(DungeonMapPanel.instance.tutorial_guide != null)
        {
            DungeonMapPanel.instance.tutorial_guide.NextTutorial();
        }

        if( checkEnterSpecialDungeonCondition( true ) == true )
        {
            showPanel_SpecialThemeListPanel();
        }
    }
    
    public bool checkEnterSpecialDungeonCondition( bool showErrorMessage )
    {
        CharKey playerKey = GameFramework.Instance.PlayerKey;
        
        if( playerKey == null )
        {
            return false;
        }
        
        int playerLevel = GameUtil.GetLevel( playerKey.TableID );
        
        if( playerLevel < GameUtil.GetGlobalValue( GlobalContentsDefine.GLOBAL_SPECIALDUNGEON_OPEN_LEVEL ) )
        {
            if( showErrorMessage == true )
            {
                string errorMsg = string.Format( StringManager.GetUIString( eUIString.UISTRING_SPECIALDUNGEON_OPEN_LEVEL ), GameUtil.GetGlobalValue( GlobalContentsDefine.GLOBAL_SPECIALDUNGEON_OPEN_LEVEL ) );
                DynamicUIManager.ShowMessageBox( errorMsg.ToString(), eMessageBox.MSG_TYPE_OK, null, null);
            }
            return false;
        }

        if( GameFramework.Instance.GetSpecialDungeonState() == false && DungeonMapPanel.instance.tutorialStart == false )
        {
            if( showErrorMessage == true )
            {
                DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_SPECIALDUNGEON_NOT_OPEN, null, null );
            }
            return false;
        }
            
        return true;
    }
    
    public void showPanel_SpecialThemeListPanel()
    {
        specialThemeListPanel = ((Transform)Instantiate( SpecialThemeListPanelPrefab )).GetComponent<SpecialThemeListPanel>();
        specialThemeListPanel.ShowPanel( gameObject );
    }

    void OnButtonEvolutionTheme()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (GameFramework.Instance.GetEvolutionDungeonState() == false && DungeonMapPanel.instance.tutorialStart == false)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_OPEN, (OkButtonCallbackFun)null, (OkButtonCallbackFun)null);
            return;
        }

        int category = -1;
        Dictionary<uint, StageData> stageDic = GameFramework.Instance._StageTable.GetDataMap();
        foreach (KeyValuePair<uint, StageData> item in stageDic)
        {
            if (item.Value.dungeonType == DungeonType.Evolution)
            {
                if (RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState((int)item.Key) == true)
                {
                    category = item.Value.Category;
                    break;
                }
            }
        }

        if (category < 0)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_EVOLUTION_NOT_OPEN, (OkButtonCallbackFun)null, (OkButtonCallbackFun)null);
            return;
        }

        DungeonMapPanel.instance.ShowUI_Area(category);
    }

    void OnClickSpecialTheme(int category)  //SpecialThemeListPanel에 의해 호출됨
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        DungeonMapPanel.instance.ShowUI_Area(category);
        DungeonMapPanel.instance.NextTutorial();
    }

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

    void OnButtonNextArea()
    {
        if (RecvGlobalValue.g_bIsTutorial)
            return;
        DungeonMapPanel.instance.ShowUI_WorldMap(false);
        DungeonMapPanel.instance.ShowUI_WorldMap_2(true);
    }

    void SetLabelString()
    {
        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_GotoMainScene/Label");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_OUT));
        label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Crystal/Button_Crystal/Label_CrystalName");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_SOULSTONE));
        label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/4Button_SpecialDungeon/Label_Title");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_SPECAIL_DUNGEON_TITLE));
    }
}
