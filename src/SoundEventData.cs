/*
 * Serializable holder for an array of SoundData entries.
 */
using System;

[Serializable]
public class SoundEventData
{
    public SoundData[] soundDatas;
}
