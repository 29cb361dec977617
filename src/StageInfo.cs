/*
 * Serializable stage state: CategoryID, TableID and LapTime start at -1, and the clear, new and
 * open flags start false.
 */
using System;

[Serializable]
public class StageInfo
{
    public int CategoryID = -1;
    public int TableID = -1;
    public bool bClear = false;
    public bool bNew = false;
    public bool bOpen = false;
    public float LapTime = -1.0f;
    public DungeonType dungeonType;
};
