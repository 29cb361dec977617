using UnityEngine;

/// <summary>
/// Terms of service and privacy policy shown before the first account login on a device, linked
/// for the selected language. Agreeing keeps the account on the device and goes on with its login.
/// </summary>
public class PolicyView : MonoBehaviour
{
	string m_strTermOfServiceURL = string.Empty;
	string m_strPrivacyPolicyURL = string.Empty;

	public void LoadPlicyLoad()
	{
		switch (GlobalVersionDefine.g_eSelectLanguage)
		{
			case Language.Korean:
				m_strTermOfServiceURL = LocalVersion.g_strTermOfServiceKorea;
				m_strPrivacyPolicyURL = LocalVersion.g_strPrivacyPolicyKorea;
				break;
			case Language.Japanese:
				m_strTermOfServiceURL = LocalVersion.g_strTermOfServiceJapan;
				m_strPrivacyPolicyURL = LocalVersion.g_strPrivacyPolicyJapan;
				break;
			default:
				m_strTermOfServiceURL = LocalVersion.g_strTermOfServiceGlobal;
				m_strPrivacyPolicyURL = LocalVersion.g_strPrivacyPolicyGlobal;
				break;
		}

		gameObject.SetActive(true);
	}

	void OnClickTermOfService()
	{
		Application.OpenURL(m_strTermOfServiceURL);
	}

	void OnClickPrivacyPolicy()
	{
		Application.OpenURL(m_strPrivacyPolicyURL);
	}

	void OnClickAgree()
	{
		NMSDKPlugin.instance.SavePIDInPlayerPrefs();
		gameObject.SetActive(false);

		if (LoadingSceneManager.kInst != null && LoadingSceneManager.kInst.KakaoLogin != null)
			LoadingSceneManager.kInst.KakaoLogin.LoginServerFromNMSDKID_Real();
	}
}
