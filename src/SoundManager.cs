using System.Collections;
using UnityEngine;

/// <summary>
/// Background music, environment loop and UI / effect sounds, with the three volumes of the
/// option panel kept in PlayerPrefs. Clips come from ResourceManager: "Sound/BGM/{name}",
/// "Sound/UI/{eUISound}", and effect clips by their name (cached by ResourceManager.AddSfxCaching
/// or under Resources); a missing clip plays nothing.
/// </summary>
public class SoundManager : MonoBehaviour
{
	static SoundManager ms_kInst = null;
	public static SoundManager kInst
	{
		get
		{
			if (ms_kInst == null)
			{	ms_kInst = FindObjectOfType(typeof(SoundManager)) as SoundManager;	}

			return ms_kInst;
		}
	}

	const string BGM_VOLUME_KEY	= "Sound_BGMVolume";
	const string ENV_VOLUME_KEY	= "Sound_ENVVolume";
	const string UI_VOLUME_KEY	= "Sound_UIVolume";
	const float BGM_FADE_TIME	= 1.0f;

	private float		m_fBGMVolume = 1.0f;
	private float		m_fENVVolume = 1.0f;
	private float		m_fUIVolume = 1.0f;

	private AudioSource	m_kBGMSource;
	private AudioSource	m_kENVSource;
	private AudioSource	m_kUISource;

	private BGMType		m_eBGMType = BGMType.None;
	private string		m_strBGMName = null;

	void Awake()
	{
		ms_kInst = this;
		DontDestroyOnLoad(gameObject);

		m_fBGMVolume = PlayerPrefs.GetFloat(BGM_VOLUME_KEY, 1.0f);
		m_fENVVolume = PlayerPrefs.GetFloat(ENV_VOLUME_KEY, 1.0f);
		m_fUIVolume = PlayerPrefs.GetFloat(UI_VOLUME_KEY, 1.0f);

		m_kBGMSource = gameObject.AddComponent<AudioSource>();
		m_kBGMSource.loop = true;
		m_kBGMSource.volume = m_fBGMVolume;

		m_kENVSource = gameObject.AddComponent<AudioSource>();
		m_kENVSource.loop = true;
		m_kENVSource.volume = m_fENVVolume;

		m_kUISource = gameObject.AddComponent<AudioSource>();
		m_kUISource.volume = m_fUIVolume;
	}

	/// <summary>
	/// The same music of the same kind keeps playing unless bRestart; bFadeIn raises it from
	/// silence over a second.
	/// </summary>
	public void PlayBGM(BGMType eType, string strName, bool bRestart = false, bool bFadeIn = true, bool bLoop = true)
	{
		if (!bRestart && m_kBGMSource.isPlaying && m_eBGMType == eType && m_strBGMName == strName)
			return;

		StopCoroutine("FadeInBGM");
		m_kBGMSource.Stop();

		m_eBGMType = eType;
		m_strBGMName = strName;

		AudioClip clip = ResourceManager.Load<AudioClip>("Sound/BGM/" + strName);
		if (clip == null)
		{
			Debug.LogWarning("SoundManager : no BGM " + strName);
			return;
		}

		m_kBGMSource.clip = clip;
		m_kBGMSource.loop = bLoop;
		m_kBGMSource.volume = bFadeIn ? 0.0f : m_fBGMVolume;
		m_kBGMSource.Play();

		if (bFadeIn)
			StartCoroutine("FadeInBGM");
	}

	IEnumerator FadeInBGM()
	{
		float fTime = 0.0f;
		while (fTime < BGM_FADE_TIME)
		{
			fTime += Time.deltaTime;
			m_kBGMSource.volume = m_fBGMVolume * Mathf.Clamp01(fTime / BGM_FADE_TIME);
			yield return null;
		}
	}

	public void StopBGM()
	{
		StopCoroutine("FadeInBGM");
		m_kBGMSource.Stop();
		m_eBGMType = BGMType.None;
		m_strBGMName = null;
	}

	public void StopENV()
	{
		m_kENVSource.Stop();
	}

	public AudioSource GetBGMSource()
	{
		return m_kBGMSource;
	}

	public AudioSource GetENVSource()
	{
		return m_kENVSource;
	}

	public AudioClip GetUIClip(eUISound eSound)
	{
		return ResourceManager.Load<AudioClip>("Sound/UI/" + eSound.ToString());
	}

	/// <summary>
	/// bOverlap plays over the UI sound already playing; otherwise the new sound replaces it.
	/// </summary>
	public void PlayUISound(eUISound eSound, bool bOverlap = false)
	{
		AudioClip clip = GetUIClip(eSound);
		if (clip == null)
			return;

		if (bOverlap)
		{
			m_kUISource.PlayOneShot(clip);
		}
		else
		{
			m_kUISource.clip = clip;
			m_kUISource.Play();
		}
	}

	/// <summary>
	/// An effect sound of the field, at the effect volume times fVolumeFactor. It is played at
	/// the listener's position so every unit in view sounds alike.
	/// </summary>
	public void PlaySound(AudioClip clip, Vector3 vPos, Vector3 vListenerPos, float fVolumeFactor = 1.0f)
	{
		if (clip == null)
			return;

		AudioSource.PlayClipAtPoint(clip, vListenerPos, m_fUIVolume * fVolumeFactor);
	}

	public void PlaySound(string strClipName, Vector3 vPos, Vector3 vListenerPos, float fVolumeFactor = 1.0f)
	{
		if (string.IsNullOrEmpty(strClipName))
			return;

		PlaySound(ResourceManager.Load<AudioClip>(strClipName), vPos, vListenerPos, fVolumeFactor);
	}

	public float GetBGMVolume()		{ return m_fBGMVolume; }
	public float GetENVVolume()		{ return m_fENVVolume; }
	public float GetUIVolume()		{ return m_fUIVolume; }

	public void SetBGMVolume(float fVolume)
	{
		StopCoroutine("FadeInBGM");
		m_fBGMVolume = fVolume;
		m_kBGMSource.volume = fVolume;
	}

	public void SetENVVolume(float fVolume)
	{
		m_fENVVolume = fVolume;
		m_kENVSource.volume = fVolume;
	}

	public void SetUIVolume(float fVolume)
	{
		m_fUIVolume = fVolume;
		m_kUISource.volume = fVolume;
	}

	public void SettingSave()
	{
		PlayerPrefs.SetFloat(BGM_VOLUME_KEY, m_fBGMVolume);
		PlayerPrefs.SetFloat(ENV_VOLUME_KEY, m_fENVVolume);
		PlayerPrefs.SetFloat(UI_VOLUME_KEY, m_fUIVolume);
		PlayerPrefs.Save();
	}
}
