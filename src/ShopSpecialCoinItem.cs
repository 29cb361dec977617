/// <summary>
/// A shop event item: the NPC it sells and its price in special coins.
/// </summary>
public class ShopSpecialCoinItem
{
	public int npcID;
	public int specailCoin;
}
