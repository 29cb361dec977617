/*
 * Serializable pair of a set order and a time value.
 */
using System;

[Serializable]
public class TreasureBoxInfo
{
    public int setOrder;

    public int time;
}
