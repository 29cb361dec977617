/*
 * Prepares the boss appearance banner: it finds the sprite group and label, fills the label with
 * the localized text and starts with the group hidden.
 */
using UnityEngine;

public class Panel_BossAppear : MonoBehaviour
{
    private UILabel Label_BossAppear;
    private Transform Group_Sprite;

    void Awake()
    {
        Group_Sprite = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Sprite");
        Label_BossAppear = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Sprite/Label_BossAppear");
        Label_BossAppear.text = StringManager.GetUIString(eUIString.UISTRING_BOSS_APPEARANCE);
        Group_Sprite.gameObject.SetActive(false);
    }
}
