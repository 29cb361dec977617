/*
 * Holds one player's setup: a body key, two item lists, supply characters, nickname, guild
 * sequence and wing ID.
 */
using System.Collections.Generic;
public class AIPlayerData
{
	public CharKey _bodyKey;

	public List<ItemKey> _partList;

	public List<ItemKey> _EquipParts;

	public List<CharKey> _supplyCharList;

	public string _strNick;

	public long _guildSeq;

	public int _wingID;

	public AIPlayerData()
	{
		this._partList = new List<ItemKey>();
		this._EquipParts = new List<ItemKey>();
		this._supplyCharList = new List<CharKey>();
		// Seven default ItemKey entries make indexes 0 to 6 valid right after construction, so
		// callers can assign by index instead of adding.
		for (int i = 0; i < 7; i++)
		{
			this._EquipParts.Add(new ItemKey());
		}
	}
}
