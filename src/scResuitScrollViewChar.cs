/*
 * Rebuilds a grid of character cards. The player's key comes first, then each supply character
 * marked Equip. Every card is a prefab instance given an NPCCard component that holds its key.
 */
using UnityEngine;

public class scResuitScrollViewChar : MonoBehaviour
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
        // DestroyImmediate lowers childCount on each pass. A deferred Destroy would leave the
        // count unchanged, and this loop would not end.
        while (partyGroup.childCount > 0)
        {
            DestroyImmediate(partyGroup.GetChild(0).gameObject);
        }
        CreateCharItem(GameFramework.Instance.PlayerKey);
        for (int i = 0; i < GameFramework.Instance.supplyCharList.Count; i++)
        {
            if (GameFramework.Instance.supplyCharList[i].Equip == false) continue;
            CreateCharItem(GameFramework.Instance.supplyCharList[i]);
        }

        // The grid is switched off and on again before UIGrid.Reposition lays out the newly added
        // cards.
        partyGroup.gameObject.SetActive(false);
        partyGroup.gameObject.SetActive(true);
        partyGroup.GetComponent<UIGrid>().Reposition();
    }

    void CreateCharItem(CharKey charKey)
    {
        Transform item = Instantiate(prefab) as Transform;
        item.parent = partyGroup;
        // Setting the parent keeps the world scale, so the scale is reset to one to match the
        // grid.
        item.localScale = Vector3.one;
        NPCCard npcCard = item.gameObject.AddComponent<NPCCard>();
        npcCard.charKey = charKey;
    }
}
