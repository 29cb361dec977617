/*
 * Shows a new-user attendance popup. Start registers the panel, hides and labels every attendance
 * stamp, builds a language-specific image URL and starts a download coroutine and a timeout
 * coroutine. A successful download shows the image and reveals the first g_guild_attend_cnt
 * stamps. If the timer runs out before the download finishes, the popup is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using NetmarbleS.IAP;

public class SmartPopupAttend : MonoBehaviour {
	
	string m_cdnStartURL	= "http://images.example/game/newuser_gl/new_user_";
	
	bool m_bDownloadDone = false;
	
	public UITexture 		tur_ppl;
	public UILabel 			lbl_text;
	public GameObject[]		spr_attend;

	void Start()
	{		
		GameFramework.Instance.Panel_add(this.gameObject);
		
		for(int i = 0; i < spr_attend.Length; i++)
		{
			spr_attend[i].SetActive(false);

			UILabel labelAtt	= GameUtil.FindChildRecursiveType<UILabel>(spr_attend[i].transform, "Label");
			GameUtil.SetLabelText(labelAtt, StringManager.GetUIString(eUIString.UISTRING_CHECK_ATTEND));
		}

		if( RecvGlobalValue.g_bLanguageHold )
		{
			m_cdnStartURL = m_cdnStartURL + Language.Korean.ToString() + ".png";
		}
		else
		{
			m_cdnStartURL = m_cdnStartURL + GlobalVersionDefine.g_eSelectLanguage.ToString() + ".png";
		}		
	
		StartCoroutine ( LoadPPLPic(m_cdnStartURL) );		
		StartCoroutine ( LoadPPLPicTimer() );

		lbl_text.text = StringManager.GetUIString(eUIString.UISTRING_NEWUSER_ATTEND);
	}

	private void Update()
	{

	}

	IEnumerator LoadPPLPic( string url )
	{
		yield return new WaitForEndOfFrame();
		
		if(url != string.Empty)
		{
			if(tur_ppl != null)
			{				
				WWW img	=	new WWW (url);
				yield return img;
				
				if (img.error == null)
				{
					tur_ppl.mainTexture = img.texture;


					// Stamps are revealed in index order from 0, so the count must not exceed
					// spr_attend.Length. A failed download leaves every stamp hidden.
					for(int i = 0;  i < RecvGlobalValue.g_guild_attend_cnt ; i++)
					{
						spr_attend[i].SetActive(true);
					}
				}
			}
		}

		// The flag is set after a failed download too, which stops the timeout from closing the
		// popup.
		m_bDownloadDone = true;
	}
	
	IEnumerator LoadPPLPicTimer()
	{
		float fTimer = DynamicUIManager.g_fLoadPPL_Max_Second;
		while( fTimer > 0.0f )
		{
			fTimer -= Time.deltaTime;
			yield return null;
		}
		
		if( !m_bDownloadDone )
		{
			OnClose();
		}
	}

	public void OnClose()
	{
		DynamicUIManager.HideSmartPoup();
	}
}
