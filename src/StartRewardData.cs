/*
 * Holds starting values: a hero id and class, gold and garnet amounts, one StartGearState per
 * PartsType, and a list of StartNpcState entries, each with a table id, equip value and slot
 * number.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StartRewardData
{
    public class StartGearState
    {
        public int iTableID = 0;
        public int iEquip = 0;
    };

    public class StartNpcState
    {
        public int iTableID = 0;
        public int iEquip = 0;
        public int iSlotNo = 0;
    };

    public int iHeroID = 0;
    public int iHeroClass = 0;

    public int iStartGold = 0;
    public int iStartGarnet = 0;

    /// <summary>
    /// Keyed by PartsType, so each part holds at most one starting gear entry.
    /// </summary>
    public Dictionary<PartsType, StartGearState> dicStartPartsState = new Dictionary<PartsType, StartGearState>();
    public List<StartNpcState> listStartNpcState = new List<StartNpcState>();
}
