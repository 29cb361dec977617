using UnityEngine;

/// <summary>
/// Stopwatch on the engine clock: game time (Time.time, stops with timeScale) or real time since
/// start. Without bAutoReset it counts from the start of the app until the first Reset.
/// </summary>
public class TimeHelper
{
	private bool	m_bUseGameTime;
	private float	m_fStartTime;

	public TimeHelper(bool bUseGameTime = false, bool bAutoReset = true)
	{
		m_bUseGameTime = bUseGameTime;
		m_fStartTime = 0f;

		if (bAutoReset)
			Reset();
	}

	private float GetNow()
	{
		return m_bUseGameTime ? Time.time : Time.realtimeSinceStartup;
	}

	public void Reset()
	{
		m_fStartTime = GetNow();
	}

	public void Reset(bool bUseGameTime)
	{
		m_bUseGameTime = bUseGameTime;
		Reset();
	}

	// seconds
	public float GetElapsedTimeFloat()
	{
		return GetNow() - m_fStartTime;
	}

	// milliseconds
	public int GetElapsedTimeInt()
	{
		return (int)(GetElapsedTimeFloat() * 1000f);
	}
}
