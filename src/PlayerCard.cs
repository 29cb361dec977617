/*
 * Fills a card with the player hero's level, class name, nickname and portrait, and can show how
 * the equipped one-handed weapon's property matches a target property. Awake caches the child
 * labels and sprites and up to four relation sprites, then hides the relation group and the NPC
 * type sprite. Start calls UpdateUI once, reading the hero table and the global player data.
 * ShowPropertyRelation is called from outside after Awake and relies on the relation group having
 * been found there.
 */
using UnityEngine;


//담겨진 객체에서 Itemindex를 읽어서 상태창을 띄운다.
public class PlayerCard : MonoBehaviour
{
    private UILabel nameLabel;
    private UILabel jobLabel;
    private UISprite iconSprite;

    // 속성 상성.
    private Transform propertyRelationGroup = null;
    /// <summary>
    /// One entry per PropertyRelation value from 0 to 3; an entry is null when its child sprite is
    /// not found.
    /// </summary>
    private GameObject[] propertyRelationObject = null;

    //각종 스프라이트
    private UISprite Sprite_NPCType;

    void Awake()
    {
        nameLabel = transform.FindChild("UILabel_Name").GetComponent<UILabel>();
        jobLabel = transform.FindChild("UILabel_Job").GetComponent<UILabel>();
        iconSprite = transform.FindChild("UISprite").GetComponent<UISprite>();

        propertyRelationGroup = this.transform.FindChild("Group_PropertyRelation");
        if (propertyRelationGroup != null)
        {
            propertyRelationObject = new GameObject[4];
            for (int i = 0; i < propertyRelationObject.Length; i++)
            {
                // Child names are "Sprite_" followed by the enum name of index i, so the child
                // order must follow the PropertyRelation values.
                Transform node = propertyRelationGroup.FindChild("Sprite_" + (PropertyRelation)i);
                if (node != null)
                    propertyRelationObject[i] = node.gameObject;
                else
                    propertyRelationObject[i] = null;
            }

            // Stays hidden until ShowPropertyRelation(true, ...) turns it on.
            propertyRelationGroup.gameObject.SetActive(false); // 일단 끄자.
        }

        Transform moveable_Mask_Npctype = this.transform.FindChild("Sprite_NPCType");
        if (moveable_Mask_Npctype != null)
            moveable_Mask_Npctype.gameObject.SetActive(false);
    }

    void Start()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        GameDataHero playerResultData;
        // When the hero table has no row for the player's table ID, the labels and portrait keep
        // whatever they held before.
        if (!GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out playerResultData))
        {
            return;
        }

        int nStringID = 32;

        //초기 설정은 스트링이 치파쿠라 주인공으로 되어있고. 선택된 클래스에 따라서 변경
        int nclassNameStringID = nStringID + RecvGlobalValue.g_iSelectClass - 1;

        int characterLevel = GameUtil.GetLevel((int)playerResultData.ID);
        string levelString = GameUtil.GetLevelString(characterLevel, false);
        nameLabel.text = levelString + " " + StringManager.GetUIString((eUIString)nclassNameStringID);

        jobLabel.text = RecvGlobalValue.g_strUserNickName;

        if (!string.IsNullOrEmpty(playerResultData.Prefabs))
        {
            // The portrait sprite name is "L_" plus the hero's Prefabs value, so a Prefabs of "X"
            // selects sprite "L_X".
            iconSprite.spriteName = "L_" + playerResultData.Prefabs;

            AIPlayerData pAIPlayerData = new AIPlayerData();
            pAIPlayerData._bodyKey = GameFramework.Instance.PlayerKey;
            pAIPlayerData._supplyCharList = GameFramework.Instance.supplyCharList;
            pAIPlayerData._partList = GameFramework.Instance.supplyPartsList;
            pAIPlayerData._EquipParts = GameFramework.Instance.EquipParts;

            // The tooltip is built from the global player key, the supplied character and parts
            // lists, and the equipped parts.
            iconSprite.GetComponent<SlotIcon>().UpdateTooltipInfo(pAIPlayerData, false, null, true, false);			
        }
    }

    public void ShowPropertyRelation(bool bShow, PropertyType targetProperty = PropertyType.None)
    {
        if (bShow == false)
        {
            propertyRelationGroup.gameObject.SetActive(false);
            return;
        }

        PropertyType playerProperty = PropertyType.None;

        // 내가 장착한 무기 속성을 찾는다.
        foreach (ItemKey item in GameFramework.Instance.supplyPartsList)
        {
            if (item.Equip == false)
                continue;

            if (GameFramework.Instance.GetTableType((uint)item.TableID) != TableType._Armor)
                continue;

            if (GameFramework.Instance.GetPartsType((uint)item.TableID) != PartsType._1HWeapon)
                continue;

            ArmorData data;
            if (GameFramework.Instance._ArmorTable.GetData((uint)item.TableID, out data))
            {
                playerProperty = item.attribute;
                break;
            }
        }

        propertyRelationGroup.gameObject.SetActive(true);

        // 일단 전부 끄자.
        for (int i = 0; i < propertyRelationObject.Length; i++)
        {
            if (propertyRelationObject[i] != null)
                propertyRelationObject[i].SetActive(false);
        }

        PropertyRelation propertyRelation = GameUtil.GetPropertyRelation(playerProperty, targetProperty);
        // The relation's integer value selects the sprite cached at that index in Awake.
        propertyRelationObject[(int)propertyRelation].SetActive(true);
    }
}
