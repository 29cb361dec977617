/*
 * Shows a troop's portrait, attribute icon and grade for a CharKey, looking the portrait up in the
 * NPC table and blanking every field first so that a null key or a missing table entry leaves the
 * button empty.
 */
using UnityEngine;

public class TroopButton : MonoBehaviour
{
    [System.NonSerialized]
    public CharKey charKey;

    UISprite portraitSprite;
    UISprite propertySprite;
    UISprite gradeSprite;
    UILabel gradeLabel;

    void Awake()
    {
        // Expects children named Sprite_Portrait, Sprite_Property and Sprite_Grade, with a
        // Label_Grade child under the grade sprite.
        portraitSprite = transform.Find("Sprite_Portrait").GetComponent<UISprite>();
        propertySprite = transform.Find("Sprite_Property").GetComponent<UISprite>();
        gradeSprite = transform.Find("Sprite_Grade").GetComponent<UISprite>();
        gradeLabel = gradeSprite.transform.Find("Label_Grade").GetComponent<UILabel>();

        Clear();
    }

    void Clear()
    {
        portraitSprite.spriteName = string.Empty;
        propertySprite.spriteName = string.Empty;

        gradeSprite.gameObject.SetActive(false);
    }

    public void UpdateUI(CharKey charKey)
    {
        Clear();
        // The key is stored even when it is null, so charKey always reflects the last call.
        this.charKey = charKey;
        if (charKey == null)
            return;

        NPCData npcData;
        // If the table has no entry for the ID, the button stays in the cleared state.
        if (!GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData))
            return;
        portraitSprite.spriteName = npcData.GetPrefabs(0);

        propertySprite.spriteName = TypeUtil.GetPropertySpriteSmall(charKey.attribute);

        gradeSprite.gameObject.SetActive(true);
        gradeLabel.text = charKey.grade.ToString();
    }
}
