/*
 * Drives a floating health gauge attached under an Entity. Awake caches the child widgets. Start
 * reads the parent Entity once to pick the bar color, class icon, grade stars, name and guild
 * rank, and subscribes to its effect icon updates. Each Update then moves the gauge to the
 * entity's UI anchor, refreshes the health fraction and turns the gauge toward the camera. The
 * gauge hides itself when the entity reaches Extinction.
 */
using System.Collections.Generic;
using UnityEngine;

public class scGaugeBar : MonoBehaviour
{
    protected Entity Obj = null;

    private UISlider hpBar;
    private UISprite classSprite;
    private UISprite propertySprite;
    private UISprite foregroundSprite;
    private UISprite[] gradeSprites;
    private Transform skillGrid;
    private UISprite skillSpriteSource;
    private UILabel nameLabel;
    private UISprite guildRankSprite;

    private Vector3 StaticScale1 = new Vector3(1f, 1f, 1f);

    void Awake()
    {
        hpBar = transform.FindChild("Progress_HP").GetComponent<UISlider>();
        classSprite = transform.FindChild("Sprite_Class").GetComponent<UISprite>();
        propertySprite = transform.FindChild("Sprite_Property").GetComponent<UISprite>();
        foregroundSprite = hpBar.transform.FindChild("Foreground").GetComponent<UISprite>();
        Transform gradeGrid = transform.Find("Grid_Grade");
        // The grade row has exactly seven sprites, named Sprite_0 through Sprite_6 under
        // Grid_Grade.
        gradeSprites = new UISprite[7];
        for (int i = 0; i < 7; i++)
        {
            gradeSprites[i] = gradeGrid.Find("Sprite_" + i).GetComponent<UISprite>();
        }
        skillGrid = transform.Find("Grid_Skill");
        skillSpriteSource = transform.Find("Sprite_Skill").GetComponent<UISprite>();
        // The skill sprite is only a hidden template, passed by ref to GameUtil.setEffectIcon
        // along with the grid.
        skillSpriteSource.gameObject.SetActive(false);
        nameLabel = transform.Find("Label_Name").GetComponent<UILabel>();
        guildRankSprite = transform.Find("Sprite_GuildRank").GetComponent<UISprite>();
    }

    void Start()
    {
        // If the parent has no Entity, Start stops here and Update returns early on every frame.
        Obj = transform.parent.GetComponent<Entity>();
        if (Obj == null)
            return;
        if (Obj.team == Team.B)
            foregroundSprite.spriteName = "GameHPsmall00";
        else
            foregroundSprite.spriteName = "GameHPsmall";

        propertySprite.spriteName = TypeUtil.GetPropertyIngameGauge(Obj.propertyType);

        // Dividing by the parent's world scale cancels it out. For example, a lossyScale of (2, 2,
        // 2) gives a localScale of (0.5, 0.5, 0.5), so the gauge keeps a world scale of 1.
        Vector3 objScale = transform.parent.lossyScale;
        float scaleX = StaticScale1.x / objScale.x;
        float scaleY = StaticScale1.y / objScale.y;
        float scaleZ = StaticScale1.z / objScale.z;


        transform.localScale = new Vector3(scaleX, scaleY, scaleZ);

        if (!Obj.GetIsPlayer())
        {
            NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(Obj.m_iUnique);
            if (npcUniqueData != null)
            {
                classSprite.spriteName = GameUtil.GetTroopClassSpriteSmall(npcUniqueData.eTroopClassType);
                // When no unique NPC data is found, the class icon is hidden instead.
                classSprite.flip = UIBasicSprite.Flip.Vertically;
            }
            else
            {
                classSprite.gameObject.SetActive(false);
            }
            for (int i = 0; i < 7; i++)
            {
                // This shows sprites 0 to grade−1. For example, grade 3 shows the first three
                // sprites, grade 0 or less shows none, and any grade of 7 or more shows all seven.
                gradeSprites[i].gameObject.SetActive(i <= Obj.grade - 1);
            }
        }
        else
        {
            // Class types other than these three keep the sprite already on the prefab.
            switch (Obj.GetClassType())
            {
                case ClassType.Melee:
                    classSprite.spriteName = "s_Icon_Infantrys";
                    break;

                case ClassType.Range:
                    classSprite.spriteName = "s_Icon_Archer";
                    break;

                case ClassType.Magic:
                    classSprite.spriteName = "s_Icon_Mage";
                    break;
            }
            for (int i = 0; i < 7; i++)
            {
                gradeSprites[i].gameObject.SetActive(false);
            }

        }
        nameLabel.text = Obj.nickName;

        // Later effect changes reach the icon grid through CallbackUpdateEffectContainer.
        Obj.onUpdateEffectContainer += CallbackUpdateEffectContainer;
        Obj.UpdateEffectIcon();

        // The rank sprite is shown only for a positive guild rank.
        if (Obj.guildRank > 0)
        {
            guildRankSprite.gameObject.SetActive(true);
            guildRankSprite.spriteName = GameUtil.GetGuildRankGrade(Obj.guildRank);
        }
        else
        {
            guildRankSprite.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Visibility follows the global flag on every frame. Once it is false, the object is
        // inactive and Update stops running, so the gauge stays hidden until something else
        // reactivates it.
        gameObject.SetActive(RecvGlobalValue.g_ViewTestCode);
        if (Obj == null)
            return;
        if (GameManager.instance == null)
            return;

        if (Obj.ui_Transform != null)
        {
            float x = Obj.ui_Transform.position.x + Obj.UI_Pos_Offset.x;
            float y = Obj.ui_Transform.position.y + Obj.UI_Pos_Offset.y;
            float z = Obj.ui_Transform.position.z + Obj.UI_Pos_Offset.z;
            transform.position = new Vector3(x, y, z);
        }

        // The slider shows hp as a fraction of MaxHP. The foreground is hidden at zero so that no
        // sliver of the bar remains.
        hpBar.value = Obj.hp / Obj.MaxHP;
        foregroundSprite.gameObject.SetActive(hpBar.value > 0);

        Quaternion rotateOffset = Quaternion.AngleAxis(180, Vector3.forward);
        // The gauge is turned to face the camera, then spun half a turn around its forward axis.
        transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward) * rotateOffset;

        if (Obj.GetState == Entity.State.Extinction)
        {
            gameObject.SetActive(false);
        }
    }

    void CallbackUpdateEffectContainer(Dictionary<int, Entity.EffectContainer>[] effectContainerMap)
    {
        GameUtil.setEffectIcon(effectContainerMap, ref skillGrid, ref skillSpriteSource);
    }
}
