/*
 * Fills the boss banner's two labels, found by fixed child paths, with the given name and the
 * localized boss-appearance text.
 */
using UnityEngine;

public class BossName : MonoBehaviour
{
    private void SetName(string name)
    {
        transform.Find("Group_Sprite/Label").GetComponent<UILabel>().text = name;
        transform.Find("Group_Sprite/Label_BossAppear").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_BOSS_APPEARANCE);
    }
}
