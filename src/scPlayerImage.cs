/*
 * Drives the hero status view's equipment and skill slot header, along with a 3D model of the hero
 * drawn to a render texture. Awake resolves the parent HeroStatusPanel, the inventory list, the
 * slot transforms, the render sprite and the render camera. Start fits the render camera's
 * viewport, fills the slots from playerPanel.playerInfo, and launches Reset3DRender, which
 * instantiates the hero prefab and stores its SwitchEquipment. HighlightPartsItem and
 * HighlightSkillItem spawn an effect over the slot that matches a key; for parts they also reapply
 * the model's equipment through UpdateEquipment, which does nothing until Reset3DRender has
 * finished. Tooltip sell and equip clicks are passed to the inventory list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class scPlayerImage : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Parent panel. It supplies playerInfo, which drives the slots and the model, and
    /// armorEquipEffect, which is spawned as the highlight.
    /// </summary>
    HeroStatusPanel playerPanel = null;
    ScrollViewPlayerParts itemInventory = null;

    /// <summary>
    /// 파츠 버튼들
    /// </summary>
    private Transform[] partsButtons = null;

    /// <summary>
    /// 스킬 버튼들
    /// </summary>
    private Transform[] skillButtons = null;

    /// <summary>
    /// 3D 랜더텍스쳐 
    /// </summary>
    scRenderEvent renderTargetSprite = null;

    /// <summary>
    /// 3D 객체 카메라
    /// </summary>
    Camera renderObjectCamera = null;

    /// <summary>
    /// 장비 교체
    /// </summary>
    SwitchEquipment switchEquipment = null;

    /// <summary>
    /// Header 장비슬롯 부분
    /// </summary>
    UIGrid m_gridEquipItems = null;

    /// <summary>
    /// 튜토리얼 하이라이트가 계속 반복되지 않도록
    /// </summary>
    private bool isHighLightTimerForNextTutorial = false;

    #endregion Variables

    #region Initialize

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        playerPanel = transform.parent.GetComponent<HeroStatusPanel>();
        Transform porupTransform = playerPanel.transform.Find("Group_Inventory");
        itemInventory = porupTransform.Find("UIPanel_ItemList").GetComponent<ScrollViewPlayerParts>();

        Transform content = transform.Find("Panel_UIAbove3dObject");
        Transform slotGroup = content.Find("Grid_EquipItem");
        m_gridEquipItems = slotGroup.GetComponent<UIGrid>();

        // Indexed by (int)PartsType. HighlightPartsItem and UpdateUI loop from PartsType.Armor up
        // to PartsType.Max and index this array, so the entry order must match the enum and seven
        // entries must cover every value below Max.
        partsButtons = new Transform[7];
        partsButtons[0] = slotGroup.Find("00_Player_Parts_Armor");
        partsButtons[1] = slotGroup.Find("01_Player_Parts_WP");
        partsButtons[2] = slotGroup.Find("02_Player_Parts_WS");
        partsButtons[3] = slotGroup.Find("13_Player_Parts_Ring0");
        partsButtons[4] = slotGroup.Find("14_Player_Parts_Wing");
        partsButtons[5] = slotGroup.Find("11_Player_Parts_Earring");
        partsButtons[6] = slotGroup.Find("12_Player_Parts_Necklace");

        // Index i pairs with equipSkills[i]. UpdateUI always fills exactly these two buttons.
        skillButtons = new Transform[2];
        skillButtons[0] = slotGroup.Find("03_Player_Skill0");
        skillButtons[1] = slotGroup.Find("04_Player_Skill1");

        renderTargetSprite = transform.Find("21_Sprite_Party").GetComponent<scRenderEvent>();
        renderObjectCamera = transform.Find("Group_3DRender/Camera").GetComponent<Camera>();

        // Must run after m_gridEquipItems is assigned, because SetSpriteSize returns early when it
        // is null.
        SetSpriteSize();
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        // switchEquipment stays null until the Reset3DRender coroutine reaches its assignment, so
        // UpdateEquipment returns false before that.
        ResetCamera();
        UpdateUI();
        StartCoroutine(Reset3DRender());
    }
    #endregion Initialize

    #region UI Method

    /// <summary>
    /// UpdateEquipment에서 필요한 ScrollView갱신을 위한 Highlight 함수
    /// </summary>
    /// <param name="partsKey"></param>
    public void HighlightPartsItem(ItemKey partsKey)
    {
        // A null key is a no-op: nothing is highlighted and no equipment is refreshed.
        if (null == partsKey)
        {
            return;
        }

        // Finds the first parts type whose key in GameFramework.Instance.EquipParts (not
        // playerInfo) equals partsKey. It highlights only that slot and refreshes only that type.
        for (PartsType type = PartsType.Armor; type < PartsType.Max; type++)
        {
            if (partsKey == GameFramework.Instance.EquipParts[(int)type])
            {
                Transform target = partsButtons[(int)type];
                Transform obj = ObjectManager.instance.CreateParticle(playerPanel.armorEquipEffect, target.position, target.rotation, null, true,
                    LayerMask.NameToLayer("PickMark"));

                // The effect is parented to this component's transform. HighlightNextTutorial's
                // wait loop checks this transform, not the spawned effect.
                Transform effectObject = transform;
                obj.parent = effectObject;

                if (RecvGlobalValue.g_bIsTutorial)
                {
                    StartCoroutine(HighlightNextTutorial(effectObject));
                }

                // 장착중인 장비 갱신
                UpdateEquipment(type);

                break;
            }
        }
    }

    #region Coroutines
    /// <summary>
    /// 일정시간 하이라이트된 이후에 튜토리얼 연출이 이루어지도록
    /// </summary>
    /// <param name="_effectObject"></param>
    /// <returns></returns>
    IEnumerator HighlightNextTutorial(Transform _effectObject)
    {
        // The flag makes overlapping highlights within the delay start only one tutorial advance.
        if ( isHighLightTimerForNextTutorial )
        {
            yield break;
        }
        isHighLightTimerForNextTutorial = true;

        Transform effectObj = _effectObject;

        // Waits in 0.1-second steps, about 15 in all. The loop stops early if the passed transform
        // becomes null.
        float delayTime = 1.5f;
        while ( effectObj != null && delayTime > 0.0f )
        {
            yield return new WaitForSeconds(0.1f);
            delayTime -= 0.1f;
        }

        // Scans the scene for the guide. If none exists, nothing advances, but the flag is still
        // cleared.
        GameResultGuide guidePanel = FindObjectOfType(typeof(GameResultGuide)) as GameResultGuide;
        if ( guidePanel != null )
        {
            guidePanel.NextTutorial();
        }

        isHighLightTimerForNextTutorial = false;
    }
    #endregion Coroutines

    /// <summary>
    /// 착용중인 장비 갱신
    /// </summary>
    /// <param name="partsType"></param>
    public bool UpdateEquipment(PartsType partsType)
    {
        // Returns false while the model is not built yet. Parts types other than the four listed
        // change nothing on the model but still return true.
        if (null == switchEquipment)
        {
            return false;
        }

        switch (partsType)
        {
            case PartsType.Armor:       switchEquipment.ChangeArmor_();      break;
            case PartsType.Weapon_P:    switchEquipment.ChangeWeapon_R();    break;
            case PartsType.Weapon_S:    switchEquipment.ChangeWeapon_L();    break;
            case PartsType.Wing:        switchEquipment.ChangeWing();        break;
        }
        return true;
    }

    /// <summary>
    /// HighlightSkillItem 
    /// </summary>
    /// <param name="skillTableID"></param>
    public void HighlightSkillItem(int skillTableID)
    {
        // Matches against GameFramework.Instance.PlayerKey rather than playerInfo. The matching
        // index must be below skillButtons.Length, which is two.
        for (int i = 0; i < GameFramework.Instance.PlayerKey.equipSkills.Count; i++)
        {
            if (GameFramework.Instance.PlayerKey.equipSkills[i] == skillTableID)
            {
                Transform target = skillButtons[i];
                Transform obj = ObjectManager.instance.CreateParticle(playerPanel.armorEquipEffect, target.position, target.rotation, null, true,
                    LayerMask.NameToLayer("PickMark"));

                obj.parent = transform;
                break;
            }
        }
    }

    /// <summary>
    /// UI갱신 Player정보 로딩하면서 갱신을 하고 있지만 가끔 갱신안 되는 경우가 있어서....
    /// </summary>
    public void UpdateUI()
    {
        // If the hero table has no entry for the body key, the whole refresh stops and every slot
        // keeps its previous contents.
        AIPlayerData playerInfo = playerPanel.playerInfo;

        GameDataHero gameData;
        if (!GameFramework.Instance._HeroTable.GetData((uint)playerInfo._bodyKey.TableID, out gameData))
        {
            return;
        }

        // UPDATE SKILL 
        int countEquipSkills = playerInfo._bodyKey.equipSkills.Count;
        
        // Both skill buttons are always refreshed. A missing skill, or an ID the skill table
        // lacks, shows the no_equip_skill sprite and clears the tooltip.
        for (int i = 0; i < 2; ++i)
        {
            Transform button = skillButtons[i];
            UISprite icon = button.Find("Icon").GetComponent<UISprite>();
            SlotIcon slotIcon = button.GetComponent<SlotIcon>();

            if (null == slotIcon)
            {
                slotIcon = button.gameObject.AddComponent<SlotIcon>();
            }

            if (i < countEquipSkills)
            {
                Skill skillData;
                if (GameFramework.Instance._SkillTable.GetData((uint)playerInfo._bodyKey.equipSkills[i], out skillData))
                {
                    // The button's ItemIndex holds the skill ID, not an item ID, for skill slots.
                    button.GetComponent<ScrollItemParts>().ItemIndex = (int)skillData.ID;
                    icon.spriteName = skillData.skillIcon;
                    icon.gameObject.SetActive(true);
                    slotIcon.UpdateTooltipInfo((int)skillData.ID, gameObject, true );
                }
                else
                {
                    icon.spriteName = "no_equip_skill";
                    icon.gameObject.SetActive(true);
                    slotIcon.ClearTooltipInfo();
                }
            }
            else
            {
                icon.spriteName = "no_equip_skill";
                icon.gameObject.SetActive(true);
                slotIcon.ClearTooltipInfo();
            }
        }

        // UPDATE PARTS
        for (PartsType type = PartsType.Armor; type < PartsType.Max; ++type)
        {
            Transform slot = partsButtons[(int)type];
            ScrollItemParts itemParts = slot.GetComponent<ScrollItemParts>();
            UISprite icon = slot.Find("Icon").GetComponent<UISprite>();
            UISprite grade = null;
            // The Grade child is optional. It is shown here and hidden again below if the slot
            // turns out to be empty.
            Transform tranGrade = slot.FindChild("Grade");
            if ( tranGrade != null )
            {
                grade = tranGrade.GetComponent<UISprite>();
                tranGrade.gameObject.SetActive(true);
            }
            Transform count = slot.Find("Label_Count");

            SlotIcon slotIcon = slot.GetComponent<SlotIcon>();

            if (null == slotIcon)
            {
                slotIcon = slot.gameObject.AddComponent<SlotIcon>();
            }

            ItemKey itemKey = playerInfo._EquipParts[(int)type];
            // An empty or unequipped slot gets ItemIndex -1, the default sprite for its type, and
            // no grade, count or tooltip.
            if (null == itemKey || false == itemKey.Equip)
            {
                itemParts.ItemIndex = -1;
                icon.gameObject.SetActive(true);
                if ( grade != null )
                {
                    grade.gameObject.SetActive(false);
                }
                icon.spriteName = GameUtil.GetDefaultItemSprite(type);
                if (null != count)
                {
                    count.gameObject.SetActive(false);
                }
                slotIcon.ClearTooltipInfo();
                
                continue;
            }

            // Both names start empty. If the table lookup fails, the icon gets an empty sprite
            // name. Accessories never set a grade name, so their grade sprite keeps whatever it
            // showed before. A weapon or armor gets "item bg_" followed by its Grade's ToString.
            String itemSpriteName = String.Empty;
            String itemGradeSpriteName = String.Empty;
            const String gradeStringOrder = "item bg_";

            TableType tableType = GameFramework.Instance.GetTableType( (uint)itemKey.TableID);

            switch (tableType)
            {
                case TableType._Weapon:
                    {
                        WeaponData weaponData;
                        if (GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData))
                        {
                            itemSpriteName = weaponData.IconImage;
                            itemGradeSpriteName = gradeStringOrder +weaponData.Grade.ToString();
                        }
                    }
                    break;
                case TableType._Armor:
                    {
                        ArmorData armorData;
                        if (GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
                        {
                            itemSpriteName = armorData.IconImage;
                            itemGradeSpriteName = gradeStringOrder + armorData.Grade.ToString();
                        }
                    }
                    break;
                case TableType._Accesory:
                    {
                        AccessoryData accessoryData;
                        if (GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out accessoryData))
                        {
                            itemSpriteName = accessoryData.IconImage;
                        }
                    }
                    break;
            }

            // Stores the item's genericID and TableID on the slot, so later handling of the slot
            // can identify the item.
            itemParts.ItemIndex = itemKey.genericID;
            itemParts.ItemTableID = itemKey.TableID;
            icon.spriteName = itemSpriteName;
            if ( grade != null )
            {
                if ( itemGradeSpriteName != String.Empty )
                {
                    grade.spriteName = itemGradeSpriteName;
                }
            }
            icon.gameObject.SetActive(true);
            slotIcon.UpdateTooltipInfo(itemKey, false, gameObject, true );
        }
    }

    /// <summary>
    /// 툴팁 판매
    /// </summary>
    /// <param name="slotIcon"></param>
    private void OnClickTooltipSell(SlotIcon slotIcon)
    {
        // Sells the item shown in the clicked tooltip through the inventory list.
        itemInventory.SellItem(slotIcon.ItemKey);
    }

    /// <summary>
    /// 툴팁 장착
    /// </summary>
    /// <param name="slotIcon"></param>
    private void OnClickTooltipEquip(SlotIcon slotIcon)
    {
        // Equips the item shown in the clicked tooltip through the inventory list.
        itemInventory.EquipItem(slotIcon.ItemKey);
    }

    /// <summary>
    /// Builds the preview model. A TableID of -1 or a missing hero entry ends the coroutine
    /// quietly. The prefab comes from a resource path or an asset bundle, depending on
    /// g_bIsUseBundle.
    /// </summary>
    IEnumerator Reset3DRender()
    {
        ItemKey item = playerPanel.playerInfo._bodyKey as ItemKey;
        if (item.TableID == -1)
        {
            Debug.Log("Failed Creating Hero : None Table ID");
            yield break;
        }

        GameDataHero data = new GameDataHero();
        
        if (false == GameFramework.Instance._HeroTable.GetData((uint)item.TableID, out data))
        {			
			yield break;
		}

        Entity source = null;
        if (null != data)
        {
            GameObject sourceObject = null;
            if ( !GlobalVersionDefine.g_bIsUseBundle )
            {
                string fullPath = "Prefeb/Unit/HERO/" + data.Prefabs ;
                sourceObject = ResourceManager.Load<GameObject>( fullPath, false );
            }
            else
            {
                sourceObject = ResourceManager.LoadFromBundle<GameObject>( "UNIT_" + data.strBundleAddress, data.Prefabs, false );
            }
            
            if ( sourceObject != null )
            {
                source = sourceObject.GetComponent<Entity>();
            }
        }

        // If the prefab could not be loaded or has no Entity, an error is logged and the old model
        // is left in place.
        if (null == source)
        {
            Debug.LogError("scPlayerImage.cs  Reset3DRender()  Failed Creating Hero : None Prefeb" + "      strBundleAddress : " + data.strBundleAddress + "         PrefabsName : " + data.Prefabs);
            yield break;
        }

		// render gameObject
		Transform statusCharacter = transform.Find("Group_3DRender").Find("StatusCharacter");
		
		// Destroy is deferred to the end of the frame, so childCount stays constant and index i
		// reaches every old child.
		for (int i = 0; i < statusCharacter.childCount; ++i)
		{
			Destroy(statusCharacter.GetChild(i).gameObject);
		}
		
		// The spawn position is overwritten at once by the reparenting and the zero local position
		// that follow.
		GameObject heroObject = Instantiate(source.gameObject, new Vector3(100, 0, 0), Quaternion.identity) as GameObject;
		heroObject.transform.parent = statusCharacter.transform;
		heroObject.transform.localPosition = Vector3.zero;
		heroObject.transform.localRotation = Quaternion.identity;
		heroObject.SetActive(true);

		// Turns off the prefab's "Point light" child, if it has one.
		Transform kPointLight = heroObject.transform.Find("Point light");
		if (null != kPointLight)
		{
			kPointLight.gameObject.SetActive(false);
		}
		
		// Applies the panel's equipped parts and class, then all four visible parts. Only then is
		// the component stored, which enables UpdateEquipment.
		SwitchEquipment SwitchEquip = heroObject.GetComponent<SwitchEquipment>();
		SwitchEquip.SetEquipParts(playerPanel.playerInfo._EquipParts);
		SwitchEquip.SetClassType(GameFramework.GetClassType((uint)item.TableID));
		SwitchEquip.ChangeArmor_();
		SwitchEquip.ChangeWeapon_R();
		SwitchEquip.ChangeWeapon_L();
		SwitchEquip.ChangeWing();
		switchEquipment = SwitchEquip;
		
		// Turns off the gameplay Entity and the NavMeshAgent, so the copy only displays and plays
		// its idle animation.
		Entity entity = heroObject.GetComponent<Entity>();
		entity.enabled = false;
		NavMeshAgent navAgent = heroObject.GetComponent<NavMeshAgent>();
		navAgent.enabled = false;

        SceneMain.NormalIdleFindAndPlay(heroObject.GetComponentInChildren<Animation>());

        // Zeroes the drag rotation, so the new model starts at its default facing.
        renderTargetSprite.Reset();
        yield return null;
        // After one frame, moves the whole hero hierarchy onto StatusCharacter's layer.
        NGUITools.SetLayer(heroObject, statusCharacter.gameObject.layer);
    }

    /// <summary>
    /// Character 랜더 이벤트 시에 카메라를 리셋한다.
    /// </summary>
    /// <returns> 상태 갱신에 실패하면 false </returns>
    bool ResetCamera()
    {
        // UI 카메라를 찾는다. 
        UICamera sceneCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI_0"));
        // Without a UI camera on layer UI_0, the method returns false and leaves the render camera
        // unchanged.
        if (null == sceneCamera)
        {
            return false;
        }

        // 3D 오브젝트 랜더용 카메라를 갱신한다.
        Camera renderCamera = renderObjectCamera;

        // 위치 갱신
        Vector3 pos = renderCamera.transform.localPosition;
        pos.z = -7.0f;
        renderCamera.transform.localPosition = pos;
        // 좌표 갱신
        // 비율로 갱신
        const float BAKED_RATIO = 16.0f / 9.0f;
        Rect viewportRect = renderCamera.rect;
        viewportRect.x = -0.1f;
        viewportRect.y = 0.0f;
        float baseScreenRatio = BAKED_RATIO;
        float realScreenRatio = (float)Screen.width / (float)Screen.height;
        // fOffset is the 16:9 ratio divided by the real screen ratio. On a 16:9 screen it is 1 and
        // x stays -0.1. On a 2000x1000 screen it is 1.778/2 = 0.889, so x becomes about -0.089. On
        // a 4:3 screen it is 1.333, so x stays -0.1.
        float fOffset = baseScreenRatio / realScreenRatio;
        if (fOffset < 1)
        {
            // 화면이 커진다.
            viewportRect.x *= fOffset;
        }
        renderCamera.rect = viewportRect;
        return true;
    }

    
    private void SetSpriteSize()
    {
        if (m_gridEquipItems == null)
        {
            return;
        }
        
        // Scales the current cellHeight. Each further call would multiply it again, so it runs
        // once from Awake.
        float fHeightPos = m_gridEquipItems.cellHeight * GlobalUtils.GetScreenHeightGapRatio();
        m_gridEquipItems.cellHeight = fHeightPos;
        m_gridEquipItems.Reposition();
    }
    #endregion UI Method
}
