/*
 * Filled by GachaListConverter with a troop class type, a gacha sort category and a list of NPC
 * ids.
 */
using System.Collections.Generic;

public class UniqueInfo {
	public TroopClassType troopClassType;
    public CollectionCategoty GachaSort;
	public List<int> npcDataList						        = new List<int>();
}
