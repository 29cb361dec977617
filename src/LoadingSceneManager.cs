using UnityEngine;
using System.Collections;

/// <summary>
/// Views and login choice of the loading scene. After the first bundle (fonts and common assets)
/// is in, a device that signed in before logs in again by itself; otherwise the account button
/// (FenretoLogin, with KakaoLogin on it) and, when the CDN allows guests, the guest button are
/// shown. A finished login (CreateTouchObject or KakaoLogin.Logined) sets m_bPolicyLoad, which
/// lets LoadingCharSelectScene go on with the patch and the tables.
/// </summary>
public class LoadingSceneManager : MonoBehaviour
{
	static LoadingSceneManager ms_kInst = null;
	public static LoadingSceneManager kInst
	{
		get
		{
			if (ms_kInst == null)
			{	ms_kInst = FindObjectOfType(typeof(LoadingSceneManager)) as LoadingSceneManager;	}

			return ms_kInst;
		}
	}

	// Scene objects; each may be left empty.
	public GameObject	FenretoLogin = null;		// account login button
	public KakaoLogin	KakaoLogin = null;			// account login (policy view and login packets)
	public GameObject	GuestLoginButton = null;
	public GameObject	NameInput = null;			// nickname input of a new account (InGameNameInput)
	public GameObject	backSprite = null;
	public GameObject	m_objLoadingFX = null;
	public GameObject	m_objGoldenLogo = null;
	public GameObject	m_objGuestNotice = null;
	public GameObject	m_objFirstBundleWaitInfo = null;
	public GameObject	m_objTouchPrefab = null;	// shown once the login is done

	// The login is done (or the policy accepted): the patch and table loading may go on.
	public bool m_bPolicyLoad = false;
	// The first bundle could not be downloaded; the retry message is up.
	public bool m_bFontDownloadError = false;

	GameObject m_objTouch = null;

	void Awake()
	{
		ms_kInst = this;

		SetActive(FenretoLogin, false);
		SetActive(GuestLoginButton, false);
		SetActive(NameInput, false);
		SetActive(m_objGoldenLogo, false);
		SetActive(m_objGuestNotice, false);
	}

	void OnDestroy()
	{
		if (ms_kInst == this)
			ms_kInst = null;
	}

	IEnumerator Start()
	{
		if (GlobalVersionDefine.g_bIsUseBundle)
		{
			ShowFirstBundleWaitInfo(true);
			yield return StartCoroutine(BundleManager.DownloadFirstBundle(null));
			ShowFirstBundleWaitInfo(false);

			if (m_bFontDownloadError)
				yield break;
		}

		// The guest button depends on the CDN settings; without them yet they are fetched first.
		if (ServiceManager.ms_bCDNLoaded || ServiceManager.kInst == null)
			ShowLoginChoice();
		else
			ServiceManager.kInst.RetryCDN(ShowLoginChoice, 1);
	}

	void ShowLoginChoice()
	{
		ShowLoadingFX(false);

		if (NMSDKPlugin.instance.samePIDInPlayerPrefs() && KakaoLogin != null)
		{
			KakaoLogin.Login();
			return;
		}

		SetActive(FenretoLogin, true);
		SetActive(GuestLoginButton, LocalVersion.g_bGuestEnable);
	}

	public void ShowFirstBundleWaitInfo(bool bShow)
	{
		SetActive(m_objFirstBundleWaitInfo, bShow);
	}

	public void ShowLoadingFX(bool bShow)
	{
		SetActive(m_objLoadingFX, bShow);
	}

	public void ShowGoldenLogo()
	{
		SetActive(m_objGoldenLogo, true);
	}

	/// <summary>
	/// Opens or closes the notice shown before a guest login; bCancel is a close without logging
	/// in.
	/// </summary>
	public void ShowGuestNoticePopup(bool bShow, bool bCancel)
	{
		SetActive(m_objGuestNotice, bShow);

		if (SoundManager.kInst != null && (bShow || bCancel))
			SoundManager.kInst.PlayUISound(bCancel ? eUISound.UISOUND_CANCEL1 : eUISound.UISOUND_CLICK1);
	}

	/// <summary>
	/// A new account: the login buttons give way to the nickname input.
	/// </summary>
	public void LoadNameInputUI()
	{
		ShowLoadingFX(false);
		SetActive(FenretoLogin, false);
		SetActive(GuestLoginButton, false);
		SetActive(NameInput, true);
	}

	/// <summary>
	/// The login is done: the login views close, the touch object appears and loading goes on.
	/// </summary>
	public void CreateTouchObject()
	{
		SetActive(FenretoLogin, false);
		SetActive(GuestLoginButton, false);
		SetActive(m_objGuestNotice, false);

		if (m_objTouchPrefab != null && m_objTouch == null)
			m_objTouch = NGUITools.AddChild(gameObject, m_objTouchPrefab);

		m_bPolicyLoad = true;
	}

	static void SetActive(GameObject obj, bool bActive)
	{
		if (obj != null)
			obj.SetActive(bActive);
	}
}
