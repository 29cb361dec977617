/*
 * Lists the gacha detail table ids that go with one gacha box table id.
 */
using System.Collections.Generic;


public class GachaBoxData
{
    public int iTableID = 0;
    public List<int> GachaDetailTableIDList = new List<int>();
}
