/*
 * Plays a looping intro slideshow on a sprite with two caption labels. Awake builds five sprite
 * names and shows the first one with everything transparent. PlayIntro fades in once, then after
 * each hold fades out, switches frames through NextFrame and fades back in, wrapping after the
 * fifth frame. SetHide shortens the hold to 100 ms and, when hiding, ends the loop at the next
 * fade-out. The Decoder awaiter is added while a fade runs and removed once the fade settles.
 */
using UnityEngine;
using System.Collections;
using SevenZip.Compression.LZMA;

public class IntroPlayer : MonoBehaviour {
	
	UISprite	m_kSprite;
	string[]	m_strSprites = new string[5];
	
	TimeHelper	m_kDelayTimer;
	int			m_iDelayTime = 4000; 		// 딜레이 타임 4초
	
	int			m_iFrame;
	/// <summary>
	/// -1 fades out and +1 fades in. The sign flips at each end of a fade.
	/// </summary>
	float       m_fDirection = -1.0f;
	
	bool        m_bHide;
	
	float		m_fIntroAspect = 1.0f;
	
	float		m_fSpriteWidth = 1280f;
	
	UILabel		m_labelCaption1;
	UILabel		m_labelCaption2;
	
	void Awake()
	{
		m_kSprite				= GetComponent<UISprite>();
		m_kSprite.alpha			= 0.0f;
		
		for(int i = 0, iMax = m_strSprites.Length; i < iMax; i++)
		{
			m_strSprites[i] = "intro0" + (i + 1).ToString();
		}
		
		GameUtil.SetUISprite(m_kSprite, m_strSprites[0]);
		m_fIntroAspect = GameUtil.GetSpriteAspectValue(m_kSprite);
		m_labelCaption1 = transform.parent.FindChild("Label1").GetComponent<UILabel>();
		m_labelCaption1.text = StringManager.GetLocalString(eLocalString.LOCAL_INTRO_MESSAGE1);
		m_labelCaption2 = transform.parent.FindChild("Label2").GetComponent<UILabel>();
		m_labelCaption2.text = StringManager.GetLocalString(eLocalString.LOCAL_INTRO_MESSAGE2);
		m_labelCaption1.alpha = m_labelCaption2.alpha = 0.0f;
	}
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(PlayIntro());
	}
	
	void OnDestroy()
	{
		
		m_strSprites = null;
	}
	
	public void SetHide(bool bHide)
	{
		m_bHide				= bHide;
		m_fDirection		= -1.0f;
		
		// m_kDelayTimer is created in PlayIntro, so this needs the coroutine from Start to have
		// begun.
		m_kDelayTimer.Reset();
		m_iDelayTime = 100;
		
		if(bHide)
		{
			m_kSprite.alpha			= 0.0f;
			m_labelCaption1.alpha = m_labelCaption2.alpha = 0.0f;
		}
	}
	
	IEnumerator PlayIntro()
	{
		m_kDelayTimer = new TimeHelper(true, true);
		Decoder.AddDecoderAwaiter(gameObject);
		
		while(true) 
		{
			// At rate 1 per second the first fade-in takes about one second. Later fades use 0.7,
			// so they take about 1.4 seconds.
			m_kSprite.alpha += Time.deltaTime * 1.0f;
			m_labelCaption1.alpha = m_labelCaption2.alpha = m_kSprite.alpha;
			
			if(m_kSprite.alpha > 1.0f) 
			{
				m_kSprite.alpha = 1.0f;
				
				break;
			}
			
			yield return null;
		}
		
		Decoder.RemoveDecoderAwaiter(gameObject);
		
		while(true) 
		{
			if(m_kDelayTimer.GetElapsedTimeInt() > m_iDelayTime) 
			{
				Decoder.AddDecoderAwaiter(gameObject);
				
				m_kSprite.alpha += m_fDirection * Time.deltaTime * 0.7f;
				m_labelCaption1.alpha = m_labelCaption2.alpha = m_kSprite.alpha;
				
				if(m_fDirection < 0.0f && m_kSprite.alpha < 0.0f) 
				{
					m_kSprite.alpha 		= 0.0f;
					m_fDirection	 		*= -1.0f;
					
					if(m_bHide)
					{
						Decoder.RemoveDecoderAwaiter(gameObject);
						break;
					}
					
					NextFrame();
				}
				
				if(m_fDirection > 0.0f && m_kSprite.alpha > 1.0f) 
				{
					m_kSprite.alpha 		= 1.0f;
					m_fDirection 			*= -1.0f;
					
					m_kDelayTimer.Reset();
					Decoder.RemoveDecoderAwaiter(gameObject);
				}
			}
			
			yield return null;
		}
	}
	
	void NextFrame()
	{
		m_iFrame++;
		
		if(m_iFrame > (m_strSprites.Length - 1)) 
		{
			m_iFrame		 		= 0;
		}
		
		// Caption keys come in pairs starting at enum value 45. Frame 0 uses 45 and 46, and frame
		// 4 uses 53 and 54.
		int iSec = 45 + m_iFrame * 2;
		m_labelCaption1.text = StringManager.GetLocalString((eLocalString)iSec);
		m_labelCaption2.text = StringManager.GetLocalString((eLocalString)(iSec + 1));
		
		m_kSprite.spriteName 	= m_strSprites[m_iFrame];
		m_fIntroAspect = GameUtil.GetSpriteAspectValue(m_kSprite);
	}
}
