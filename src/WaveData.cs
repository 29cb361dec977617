/*
 * Serializable wave row: table id, mode and wave numbers, scene name, enchant, skill level,
 * iAgain, and fixed arrays for ten NPC levels and table ids and six reward types and values.
 */
using System;

[Serializable]
public class WaveData
{
    public int iTableID                                                                                                = 0;
    public int iModeNo                                                                                                 = 0;
    public int iWaveNo                                                                                                 = 0;

    public string strSceneName;

    public int enchant                                                                                                 = 0;
    public int skillLevel                                                                                              = 0;
    public int iAgain                                                                                                  = 0;

    /// <summary>
    /// Both NPC arrays are created with 10 elements, all 0, so a new WaveData already has ten slots
    /// to fill. Assigning a new array replaces this length.
    /// </summary>
    public int[] arr_iNpcLevel                                                                                 = new int[10];
    public int[] arr_iNpcTableID                                                                            = new int[10];
    
    /// <summary>
    /// Both reward arrays are created with 6 elements, all 0 until filled.
    /// </summary>
    public int[] arr_iRewardType                                                                             = new int[6];
    public int[] arr_iRewardValue                                                                          = new int[6];
}
