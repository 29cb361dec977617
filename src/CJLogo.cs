/*
 * Shows a logo sprite sized from the background height, plays a UI sound while the logo animation
 * runs, fades a black sprite to opaque, then loads the SceneLoading scene. Awake hides and sizes
 * the logo. OnEnable schedules InitCJLogo 0.1 seconds later, which shows the logo, resets its
 * animation and starts LogoProcess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CJLogo : MonoBehaviour {

	public float m_fTotalRatio;
	public UISprite m_kBI;
	public UISprite m_kBack;
	public UISprite m_kBlackSprite;

	public GameObject m_objSetting;
	public UISpriteAnimation m_kBIAnimation;

	void Awake() 
	{
		m_kBI.gameObject.SetActive(false);

		if (m_objSetting != null)
		{
			m_objSetting.SetActive(true);
		}
		CalculateBIRatio();
	}

	/// <summary>
	/// Makes the logo a square whose side is the background's effective height divided by
	/// m_fTotalRatio. For example, a height of 720 with a ratio of 4 gives a side of 180.
	/// </summary>
	void CalculateBIRatio()
	{
		float height = m_kBack.height;
		if (m_kBack.isAnchored)
		{
			height -= m_kBack.topAnchor.absolute;
			height += m_kBack.bottomAnchor.absolute;
		}

		int size = System.Convert.ToInt32(height / m_fTotalRatio);

		m_kBI.width = m_kBI.height = size;
	}

	void Start () 
	{
	}

	void OnEnable()
	{
		Invoke("InitCJLogo", 0.1f);
	}
	
	public void InitCJLogo()
	{
       
		m_kBI.gameObject.SetActive(true);
		m_kBIAnimation.ResetToBeginning();
		m_kBIAnimation.enabled = false;
        
		m_kBlackSprite.alpha = 0.0f;
        if(m_objSetting != null)
        {
            m_objSetting.SetActive(false);
        }
        

		StartCoroutine(LogoProcess());
	}

	IEnumerator LogoProcess()
	{
		// Three seconds is the wait used when no clip is found.
		float fSoundPlayTime = 3.0f;

		// BI 사운드 시간 체크
		AudioClip kBISound = SoundManager.kInst.GetUIClip(eUISound.UISOUND_FENRETO);
		if (kBISound != null)
		{
			fSoundPlayTime = kBISound.length;
		}

		// 로딩화면이 준비될때까지 임시 딜레이
		yield return new WaitForSeconds(0.5f);

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_FENRETO, false);
		m_kBIAnimation.enabled = true;

		// 사운드 끝날때 까지 딜레이
		yield return new WaitForSeconds(fSoundPlayTime);

		while (true)
		{
			// At a rate of 5 per second, the fade reaches full black in about 0.2 seconds.
			m_kBlackSprite.alpha += Time.deltaTime * 5f;
			if (m_kBlackSprite.alpha >= 1.0f)
			{
				m_kBlackSprite.alpha = 1.0f;
				break;
			}

			yield return null;
		}

		Application.LoadLevel("SceneLoading");
		s.dbg(s.LogType.SceneLoad, "SceneLoading");
		yield return null;
	}
}
