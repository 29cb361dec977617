/*
 * Lists the NPC ids that go with one gacha detail table id.
 */
using System.Collections.Generic;


public class GachaDetailData
{
    public int iTableID = 0;
    public List<int> NpcIDList = new List<int>();

}
