/*
 * Rebuilds the character card grid as the older list does, with the player's key first. Supply
 * characters are skipped when their entry is null or when GameUtil.IsPartyEquipGroup rejects their
 * genericID with −1. The grid is not toggled or repositioned after it is filled.
 */
using UnityEngine;

public class scResuitScrollViewChar_new : MonoBehaviour
{
    public Transform prefab;
    Transform partyGroup;


    void Awake()
    {
        partyGroup = transform.FindChild("Grid");
    }

    void Start()
    {
        UpdateList();
    }

    public void UpdateList()
    { 
        // DestroyImmediate is required here so that childCount falls on each pass and the loop
        // finishes.
        while (partyGroup.childCount > 0)
        {
            DestroyImmediate(partyGroup.GetChild(0).gameObject);
        }
        CreateCharItem(GameFramework.Instance.PlayerKey);
        for (int i = 0; i < GameFramework.Instance.supplyCharList.Count; i++)
        {
            CharKey charKey = GameFramework.Instance.supplyCharList[i];
            if (charKey != null)
            {
                // The party group check, called with −1, decides membership here instead of the
                // Equip flag.
                if (GameUtil.IsPartyEquipGroup(charKey.genericID, -1) == false) continue;
                CreateCharItem(charKey);
            }
        }
    }

    void CreateCharItem(CharKey charKey)
    {
        Transform item = Instantiate(prefab) as Transform;
        item.parent = partyGroup;
        // After parenting, the world scale is kept, so the scale is reset to one to match the
        // grid.
        item.localScale = Vector3.one;
        NPCCard npcCard = item.gameObject.AddComponent<NPCCard>();
        npcCard.charKey = charKey;
    }
}
