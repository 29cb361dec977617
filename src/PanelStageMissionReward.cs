/*
 * Shows the stage mission reward popup in one of two modes chosen by SetIsOpenCrystal:
 * per-difficulty mission rewards read from the stage mission reward table, or a soul stone view
 * with crystal count, description and a reward portrait or icon for the chosen difficulty. Awake
 * registers the panel, caches child groups and labels, hides every content group and records the
 * reward sprite's display scale. UpdateCategoryUI rebuilds one button per difficulty and renders
 * the selected one through UpdateUI, and each button's click comes back through OnClickCategory
 * into UpdateCategoryUI. The crystal flag must be set before UpdateCategoryUI, since every later
 * redraw reads it.
 */
using UnityEngine;

public class PanelStageMissionReward : MonoBehaviour {

    /// <summary>
    /// Soul stone counts per difficulty, written into the crystal count label by
    /// SetText_DescCrystal.
    /// </summary>
    const int CRYSTALCOUNT_NORMAL = 4;
    const int CRYSTALCOUNT_HARD = 8;
    const int CRYSTALCOUNT_VERYHARD = 12;

    public GameObject BtncategoryPrefab;
    public GameObject PrefabStageMissionRewardItem;

    private StageCategoryType currentCategoryType;

    private Transform Group_Normal;
    private Transform Group_Hard;
    private Transform Group_VeryHard;

    private Transform Group_Crystal;

    private Transform Group_SoulStoneInnerBG;
    private Transform Group_DungeonInfoInnerBG;

    private Transform Group_Grade;
    private Transform CurGrade;
    private Transform MaxGrade;


    // Group_Crystal
    private UILabel Label_CrystalCount;
    private UILabel Label_Desc;
    private UILabel Label_GarnetCount;
    private UISprite CrystalReward_Sprite;
    /// <summary>
    /// Scale from atlas pixels to on-screen size for the soul stone reward sprite, set once in
    /// Awake by SetReworadImageRaito; stays 0 if the sprite or its atlas entry is missing.
    /// </summary>
    private float m_fSoulStoneRewoadImageRatio = 0;

    // Item atlas
    public UIAtlas Cash_Icon_Atlas;
    public UIAtlas Character_Portrait_Atlas;


    /// <summary>
    /// Selects crystal mode or mission reward mode for every UpdateUI call; changed only through
    /// SetIsOpenCrystal.
    /// </summary>
    private bool isOpenCrystal = false;


    // Use this for initialization
    void Awake()
    {
        // Registers the panel with the framework before any child lookup.
        GameFramework.Instance.Panel_add(gameObject);
        

        Group_Normal = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Normal");
        // Each group is hidden right after its lookup; the Show_Group methods dereference the
        // field, so the lookup must come first.
        Show_GroupNormal(false);
        Group_Hard = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Hard");
        Show_GroupHard(false);
        Group_VeryHard = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_VeryHard");
        Show_GroupVeryHard(false);

        Group_Crystal = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Crystal");
        Label_CrystalCount = GameUtil.FindChildRecursiveType<UILabel>(Group_Crystal, "Group_RewardCrystal/Label_CrystalCount");
        Label_Desc = GameUtil.FindChildRecursiveType<UILabel>(Group_Crystal, "Label_Desc");
        Label_GarnetCount = GameUtil.FindChildRecursiveType<UILabel>(Group_Crystal, "Group_RewardCrystal/Label_GarnetCount");
        CrystalReward_Sprite = GameUtil.FindChildRecursiveType<UISprite>(Group_Crystal, "Group_RewardCrystal/Sprite_Reward");
        
        Group_SoulStoneInnerBG = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Background/Group_SoulStoneInnnerBG");
        Group_DungeonInfoInnerBG = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Background/Group_DungeonInfoInnerBG");

        // Grade sprites exist only in some layouts; CurGrade and MaxGrade stay null when this
        // group is absent, and SetGrade then does nothing.
        Group_Grade = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_Crystal/Group_RewardCrystal/Grouop_Grade");

        if(Group_Grade != null)
        {
            CurGrade = GameUtil.FindChildRecursiveType<Transform>(Group_Grade, "Group_CurGrade");
            MaxGrade = GameUtil.FindChildRecursiveType<Transform>(Group_Grade, "Group_MaxGrade");
        }

        Show_GroupCrystal(false);

        // Must run while CrystalReward_Sprite still shows its prefab sprite, because the ratio is
        // taken from that sprite's designed height.
        SetReworadImageRaito();

        SetLabelString();
    }

    void OnClickCloseButton()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    void CloseCallBack()
    {
        // Destroys the whole panel object, not just this component.
        Destroy(this.gameObject);
    }

    void OnClickCategory(StageCategoryType category)
    {
        this.currentCategoryType = category;
        // A click rebuilds the whole button row and content for the new category.
        UpdateCategoryUI(category);
    }

    // 애들만 초기에 UI호출 할 수 있게 해줌.
    public void SetIsOpenCrystal(bool isCrystal = false)
    {
        // Only stores the flag; the display changes on the next UpdateCategoryUI or category
        // click.
        this.isOpenCrystal = isCrystal;
    }


    // 난이도별 및 크리스탈 관련
    public void UpdateCategoryUI(StageCategoryType category)
    {
        var go = this.transform.Find("Group_BtnCategory");
        var grid = go.GetComponent<UIGrid>();

        // DestroyImmediate is needed here: Destroy is deferred to the end of the frame, so
        // childCount would never drop and this loop would not end, and Reposition below would
        // still lay out the old buttons.
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }

        // Builds one button per difficulty from Normal through Veryhard in enum order, each wired
        // to call OnClickCategory when clicked.
        for (StageCategoryType category1 = StageCategoryType.Normal; category1 <= StageCategoryType.Veryhard; category1++)
        {
            var menu = (Instantiate(this.BtncategoryPrefab) as GameObject).AddComponent<StageMissionRewardCategory>();
            menu.clickHandler = this.OnClickCategory;
            menu.UpdateItem(category1);
            menu.transform.parent = grid.transform;
            // Resets scale after reparenting so the button keeps its prefab size under the grid.
            menu.transform.localScale = Vector3.one;

            // 난이도를 선택하지 않으면 표시하지마라..
            if (category1 == category)
            {
                // Only the button matching category starts checked and draws the content; a
                // category outside Normal through Veryhard leaves every button unchecked and the
                // content untouched.
                menu.GetComponent<UIToggle>().startsActive = true;

                UpdateUI(category1, this.isOpenCrystal);
            }
        }

        grid.Reposition();
    }

    // 퀘스트(기존)
    private void Show_GroupNormal(bool isShow)
    {
        Group_Normal.gameObject.SetActive(isShow);
    }

    private void Show_GroupHard(bool isShow)
    {
        Group_Hard.gameObject.SetActive(isShow);
    }

    private void Show_GroupVeryHard(bool isShow)
    {
        Group_VeryHard.gameObject.SetActive(isShow);
    }

    // Crystal
    private void Show_GroupCrystal(bool isShow)
    {
        Group_Crystal.gameObject.SetActive(isShow);
    }


    // 타이틀 바뀜.
    private void SetTitleLabel(bool isCrystal)
    {
        UILabel Label_Title = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Title");
        if (isCrystal)
        {   // 소울스톤
            GameUtil.SetLabelText(Label_Title, StringManager.GetUIString(eUIString.UISTRING_SOULSTONE));
        }
        else
        {   // 미션 보상
            GameUtil.SetLabelText(Label_Title, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD));
        }
    }

    /// <summary>
    /// Turns on the background for the current mode only; neither background is turned off anywhere
    /// in this class.
    /// </summary>
    private void Set_Background(bool isCrystal)
    {
        if (isCrystal)
        {   // 소울스톤
            Group_SoulStoneInnerBG.gameObject.SetActive(true);
        }
        else
        {   // 미션 보상
            Group_DungeonInfoInnerBG.gameObject.SetActive(true);
        }
    }

    // "Group_Normal"에 대입.
    // "Group_Hard"에 대입.
    // "Group_VeryHard"에 대입.
    private void UpdateUI(StageCategoryType difficultyCategoty, bool isCrystal)
    {
        // All four content groups are hidden first so at most one is visible afterwards.
        Show_GroupNormal(false);
        Show_GroupHard(false);
        Show_GroupVeryHard(false);
        Show_GroupCrystal(false);

        SetTitleLabel(isCrystal);
        Set_Background(isCrystal);

        if (isCrystal)
        {
            SetCrystal(difficultyCategoty);
        }
        else
        {
            // Stays null for a category outside the three cases, and SetRewardItem then returns at
            // once.
            Transform groupCategory = null;

            switch (difficultyCategoty)
            {
                case StageCategoryType.Normal:
                    groupCategory = Group_Normal;

                    Show_GroupNormal(true);
                    break;
                case StageCategoryType.Hard:
                    groupCategory = Group_Hard;

                    Show_GroupHard(true);
                    break;
                case StageCategoryType.Veryhard:
                    groupCategory = Group_VeryHard;

                    Show_GroupVeryHard(true);
                    break;
            }
            SetRewardItem(difficultyCategoty, groupCategory);
        }

    }

    private void SetCrystal(StageCategoryType difficultyCategoty)
    {
        Show_GroupCrystal(true);

        SetText_DescCrystal(difficultyCategoty);

        ShowGrade(difficultyCategoty);

        // Normal and Veryhard show an NPC portrait from the portrait atlas, named "L_" plus the
        // NPC's first prefab, with current and max grade stars; Hard shows a cash shop icon and a
        // garnet count instead.
        switch (difficultyCategoty)
        {
            // 크리스탈 Normal : 원기옥 가든(바드)
            case StageCategoryType.Normal:
                int randomNPCTableID = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_SOULSTONE_REWARD_1);
                int count = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SOULSTONE_REWARD_1);

                NPCData npcData = null;
                NpcUniqueData npcUniqData = null;
                // If the NPC lookup fails, the sprite keeps its previous atlas and name and the
                // grade sprites are left unchanged.
                if(GameFramework.Instance._NPCTable.GetDataFromTableID(randomNPCTableID, out npcData) != false)
                {
                    npcUniqData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
                    
                    CrystalReward_Sprite.atlas = Character_Portrait_Atlas;
                    CrystalReward_Sprite.spriteName = "L_" + npcData.GetPrefabs(0);
                }

                Label_GarnetCount.text = StringManager.GetUIString(eUIString.UISTRING_SOULSTONE_REWARD_HELP_1);

                if(npcUniqData != null)
                {
                    SetGrade(CurGrade, npcData.iGrade);
                    SetGrade(MaxGrade, npcUniqData.iMaxGrade);
                }

                break;
            // 크리스탈 hard
            case StageCategoryType.Hard:

                // The global value is used as a cash shop table ID; a failed lookup leaves the
                // previous sprite in place.
                int itemTableID = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_SOULSTONE_REWARD_2); // 감별상자

                CashShopData cashData;
                if(GameFramework.Instance._CashShopTable.GetData((uint)itemTableID, out cashData) != false)
                {
                    CrystalReward_Sprite.atlas = Cash_Icon_Atlas;
                    CrystalReward_Sprite.spriteName = cashData.iconName;
                }

                int grenetCount = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SOULSTONE_REWARD_2);
                // The label is the item name string, a space, then the count formatted into the
                // UISTRING_ITEM_COUNT_2 pattern.
                string strCount = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " " + string.Format(StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT_2), grenetCount.ToString());
                Label_GarnetCount.text = strCount;

                break;
            // 크리스탈 VeryHard : 발키리
            case StageCategoryType.Veryhard:
                int randomNPCTableID1 = (int)GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_SOULSTONE_REWARD_3);

                NPCData npcData2 = null;
                NpcUniqueData npcUniqData2 = null;
                if(GameFramework.Instance._NPCTable.GetDataFromTableID(randomNPCTableID1, out npcData2) != false)
                {
                    npcUniqData2  = NPCUtil.GetNpcUniqueData(npcData2.iUnique);

                    CrystalReward_Sprite.atlas = Character_Portrait_Atlas;
                    CrystalReward_Sprite.spriteName = "L_" + npcData2.GetPrefabs(0);
                }

                Label_GarnetCount.text = StringManager.GetUIString(eUIString.UISTRING_SOULSTONE_REWARD_HELP_2);

                if(npcUniqData2 != null)
                {
                    SetGrade(CurGrade, npcData2.iGrade);
                    SetGrade(MaxGrade, npcUniqData2.iMaxGrade);
                }

                break;
        }

        // Resizes whichever sprite is now set, so portraits and icons with different atlas sizes
        // display at the same scale.
        SetSpriteSize(CrystalReward_Sprite);
    }

    private void SetText_DescCrystal(StageCategoryType difficulty)
    {
        // Starts from the enum value; only a value outside the three cases keeps it.
        int crystalCount = (int)difficulty;
        if (difficulty == StageCategoryType.Normal)
        {
            crystalCount = CRYSTALCOUNT_NORMAL;
        }
        else if (difficulty == StageCategoryType.Hard)
        {
            crystalCount = CRYSTALCOUNT_HARD;
        }
        else if (difficulty == StageCategoryType.Veryhard)
        {
            crystalCount = CRYSTALCOUNT_VERYHARD;
        }

        if (Label_CrystalCount != null)
        {
            // 노말 : 4 하드 : 8 VeryHard : 12
            Label_CrystalCount.text = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_STAGE_SOULSTONE_COUNT), crystalCount);
        }

        if (Label_Desc != null)
        {
            // "오른쪽에 산출되는 원석은 난이도가 높을 수록 효율이 높아집니다."
            // + 노말 : "- 원기옥 가든 동료 또는 소울스톤 108개" 
            // + 하드 : "- 감별상자 900개" 
            // + VeryHard : "- 발키리 동료 또는 소울스톤 108개" 
            Label_Desc.text = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_STAGE_SOULSTONE_HELP)
                            + StringManager.GetGameMessageFeed((eGameMessage)963 + (int)difficulty);
        }
    }

    private void ShowGrade(StageCategoryType difficultyCategoty)
    {
        // Hard has no NPC grade to show, so its stars are hidden; any other value leaves the group
        // as it was.
        if (Group_Grade != null)
        {
            switch (difficultyCategoty)
            {
                case StageCategoryType.Hard:
                    Group_Grade.gameObject.SetActive(false);
                    break;
                case StageCategoryType.Normal:
                case StageCategoryType.Veryhard:
                    Group_Grade.gameObject.SetActive(true);
                    break;
            }
        }
    }

    private void SetGrade(Transform parent, int iGrade)
    {
        // Passing true includes inactive sprites, so stars hidden by an earlier call are found
        // again.
        var arr_sprite = parent != null ? parent.GetComponentsInChildren<UISprite>(true) : null;
        if (arr_sprite != null && parent != null)
        {
            SetDisableGrade(arr_sprite);
            // All stars are hidden, then the first iGrade in hierarchy order are shown: with five
            // sprites and iGrade 3, three show and two stay hidden. iGrade must not exceed the
            // sprite count, or SetEnableGrade indexes past the array.
            SetEnableGrade(arr_sprite, iGrade);
        }
    }

    private void SetDisableGrade(UISprite[] arr_sprte)
    {
        for (int i = 0; i < arr_sprte.Length; ++i)
        {
            arr_sprte[i].gameObject.SetActive(false);
        }
    }

    private void SetEnableGrade(UISprite[] arr_sprte, int iGrade)
    {
        for (int i = 0; i < iGrade; ++i)
        {
            arr_sprte[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Marker for the reward the player is currently earning; created once and reparented on later
    /// calls instead of recreated.
    /// </summary>
    private GameObject rewardItemObj = null;

    private void SetRewardItem(StageCategoryType difficultyCategoty, Transform transformCategory)
    {
        if (transformCategory == null)
            return;

        // The table ID is 100000 plus the difficulty offset times 100, so an offset sum of 3 gives
        // 100300; setCurrItemPos reads this hundreds digit back.
        int table_difficuletyCategory = (int)StageCategoryType.Normal + (int)difficultyCategoty;


        int StageMissionTableID = 100000 + table_difficuletyCategory * 100;

        StageMissionRewardData rewardData;

        UISprite UIsprite_Item;
        UILabel UIlabel_ItemName;

        if (GameFramework.Instance._StageMissionRewardTable.GetData((uint)StageMissionTableID, out rewardData) != false)
        {
            for (int slotindex = 0; slotindex < rewardData.RewardItemTableID.Length; slotindex++)
            {
                // A table ID of 0 marks an empty slot; its UI under RewardItem_<slot> keeps its
                // prefab content.
                if(rewardData.RewardItemTableID[slotindex] == 0)
                {
                    continue;
                }

                UIsprite_Item = GameUtil.FindChildRecursiveType<UISprite>(transformCategory, "Group_RewardItem/RewardItem_" + slotindex + "/Item_Sprite");
                UIlabel_ItemName = GameUtil.FindChildRecursiveType<UILabel>(transformCategory, "Group_RewardItem/RewardItem_" + slotindex + "/Label");

                
                if (UIsprite_Item != null && UIlabel_ItemName != null)
                {
                    //가넷
                    if (rewardData.RewardItemTableID[slotindex] == 1)
                    {
                        UIsprite_Item.spriteName = "Garnet_1";
                        UIlabel_ItemName.text = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1) + " " + string.Format(StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT_2),rewardData.RewardCount[slotindex].ToString("N0"));
                    }
                    //골드
                    if (rewardData.RewardItemTableID[slotindex] == 2)
                    {
                        UIsprite_Item.spriteName = "Gold_1";
                        UIlabel_ItemName.text = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2) + " " + rewardData.RewardCount[slotindex].ToString("N0");
                    }

                    //악세서리
                    AccessoryData accessoryData = null;
                    if (rewardData.RewardItemTableID[slotindex] == 4)
                    {
                        // For accessories RewardCount holds the accessory table ID, not a
                        // quantity; a failed lookup leaves the slot unchanged.
                        if (GameFramework.Instance._AccessoryTable.GetData((uint)rewardData.RewardCount[slotindex], out accessoryData) != false)
                        {
                            UIsprite_Item.spriteName = accessoryData.IconImage;
                            UIlabel_ItemName.text = accessoryData.Name;
                        }
                    }
                    //친구우정포인트
                    if (rewardData.RewardItemTableID[slotindex] == 15)
                    {
                        UIsprite_Item.spriteName = "friend_ship_icon2";
                        UIlabel_ItemName.text = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15) + " " + rewardData.RewardCount[slotindex].ToString("N0");
                    }
                }
            }

            // Runs only when the table row for this difficulty exists.
            setCurrItemPos(difficultyCategoty, transformCategory);
        }



    }


    private void setCurrItemPos(StageCategoryType difficultyCategoty, Transform transformCategory)
    {
        // Depends on UIPanel_StageInfo.instance and its rewardData being set; the current stage's
        // reward table ID comes from its stage number.
        int rewardTblID = GameUtil.GetStageMissionRewardTableID((int)UIPanel_StageInfo.instance.rewardData.stageNo);

        // Reads back the hundreds digit of the table ID: 100300 / 100 = 1003, and 1003 % 10 = 3.
        int difficulty = (rewardTblID / 100) % 10;

        int GetRewardIndex = -1;

        if(RecvGlobalValue.g_dicRecvStageMissionRewardCount.ContainsKey(rewardTblID))
        {
            GetRewardIndex = RecvGlobalValue.g_dicRecvStageMissionRewardCount[rewardTblID].rewardIndex;

            // The marker is placed only when the received reward's difficulty equals the shown
            // category's integer value; otherwise it stays where it was.
            if (difficulty == (int)difficultyCategoty)
            {
                if (rewardItemObj == null)
                {
                    rewardItemObj = (Instantiate(PrefabStageMissionRewardItem) as GameObject) ;
                }

                // rewardIndex picks the anchor RewardItem_Pos_<index>; if that anchor is missing,
                // the marker keeps its previous parent and position.
                Transform parent = GameUtil.FindChildRecursiveType<Transform>(transformCategory, "Group_RewardItem/RewardItem_Pos_" + GetRewardIndex);
                UILabel UIlabel_ItemName = GameUtil.FindChildRecursiveType<UILabel>(rewardItemObj.transform, "Label");
                UIlabel_ItemName.text = StringManager.GetUIString(eUIString.UISTRING_CURRENT_ADVENTURE_REWARD);

                if (parent != null)
                {
                    rewardItemObj.transform.parent = parent;
                    rewardItemObj.transform.localPosition = Vector3.zero;
                    // The marker takes the anchor's scale as its own local scale.
                    rewardItemObj.transform.localScale = parent.localScale;
                }
            }
        }

    }


    private void SetSpriteSize(UISprite sprite)
    {
        if (sprite != null)
        {
            UISpriteData atlasSprite = sprite.GetAtlasSprite();
            if (atlasSprite != null)
            {
                // Both sides use the same ratio to keep the aspect: a ratio of 0.5 turns a 180 by
                // 160 atlas sprite into 90 by 80.
                int w = Mathf.RoundToInt(atlasSprite.width * m_fSoulStoneRewoadImageRatio);
                int h = Mathf.RoundToInt(atlasSprite.height * m_fSoulStoneRewoadImageRatio);
                sprite.SetDimensions(w, h);
            }
        }
    }

    private void SetReworadImageRaito()
    {
        if(CrystalReward_Sprite != null)
        {
            UISpriteData atlasSprite = CrystalReward_Sprite.GetAtlasSprite();
            if(atlasSprite != null)
            {
                // The ratio is the widget's designed height over its atlas sprite's pixel height,
                // e.g. 100 / 200 gives 0.5.
                m_fSoulStoneRewoadImageRatio = (((float)CrystalReward_Sprite.height) / atlasSprite.height);
            }
        }
    }

    /// <summary>
    /// Fills the fixed title and description labels of the three difficulty groups, so it must run
    /// after the group fields are set in Awake; each group gets its own title and completion text,
    /// while the shared description is the same string in all three.
    /// </summary>
    private void SetLabelString()
    {
        // 스테이지 미션 보상
        UILabel title_normal = GameUtil.FindChildRecursiveType<UILabel>(Group_Normal, "Label_Title");
        GameUtil.SetLabelText(title_normal, StringManager.GetUIString(eUIString.UISTRING_DIFFICULTY_NORMAL));
        // 난이도 상승시에 보상 능력치 증가
        UILabel Label_Desc_normal_0 = GameUtil.FindChildRecursiveType<UILabel>(Group_Normal, "Label_Desc_0");
        GameUtil.SetLabelText(Label_Desc_normal_0, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_DESC));
        // 완료기준 및 보상
        UILabel Label_Desc_normal_1 = GameUtil.FindChildRecursiveType<UILabel>(Group_Normal, "Label_Desc_1");
        GameUtil.SetLabelText(Label_Desc_normal_1, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_DESC_NORMAL));

        // 스테이지 미션 보상
        UILabel title_hard = GameUtil.FindChildRecursiveType<UILabel>(Group_Hard, "Label_Title");
        GameUtil.SetLabelText(title_hard, StringManager.GetUIString(eUIString.UISTRING_DIFFICULTY_HARD));
        // 난이도 상승시에 보상 능력치 증가
        UILabel Label_Desc_hard_0 = GameUtil.FindChildRecursiveType<UILabel>(Group_Hard, "Label_Desc_0");
        GameUtil.SetLabelText(Label_Desc_hard_0, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_DESC));
        // 완료기준 및 보상
        UILabel Label_Desc_hard_1 = GameUtil.FindChildRecursiveType<UILabel>(Group_Hard, "Label_Desc_1");
        GameUtil.SetLabelText(Label_Desc_hard_1, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_DESC_HARD));


        // 스테이지 미션 보상
        UILabel title_veryhard = GameUtil.FindChildRecursiveType<UILabel>(Group_VeryHard, "Label_Title");
        GameUtil.SetLabelText(title_veryhard, StringManager.GetUIString(eUIString.UISTRING_DIFFICULTY_VERYHARD));
        // 난이도 상승시에 보상 능력치 증가
        UILabel Label_Desc_veryhard_0 = GameUtil.FindChildRecursiveType<UILabel>(Group_VeryHard, "Label_Desc_0");
        GameUtil.SetLabelText(Label_Desc_veryhard_0, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_DESC));
        // 완료기준 및 보상
        UILabel Label_Desc_veryhard_1 = GameUtil.FindChildRecursiveType<UILabel>(Group_VeryHard, "Label_Desc_1");
        GameUtil.SetLabelText(Label_Desc_veryhard_1, StringManager.GetUIString(eUIString.UISTRING_STAGE_MISSION_REWARD_DESC_VERYHARD));

    }
}
