/*
 * Serializable sound entry: clip, loop flag, volume, delay and play chance.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundData
{
    public AudioClip clip;

    public bool loop;

    public float volume;

    public float delay;

    public int playChance;
}
