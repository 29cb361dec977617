/*
 * Plain wave-mode state with no logic: the wave list and current index, timing, clear and end
 * flags, and tracked enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveModeState {

	public int m_iWaveCount;
	public int m_iNowWaveIndex;
	public float m_fWaveSec;

	public bool m_bClear;
	public bool m_bEnd;

	public List<WaveData> m_listWave = new List<WaveData>();

	public WaveData m_kPrevWaveData;
	public WaveData m_kNowWaveData;
	public WaveData m_kClearWaveData;

	public List<Entity> m_listEnemy = new List<Entity>();
}
