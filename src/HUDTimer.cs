/*
 * Shows one HUD message that pops in large and shrinks to normal size. It stays for a time scaled
 * by g_HUDCount, then fades out and sends "dequeue" with itself to its grandparent.
 */
using UnityEngine;
using System.Collections;

public class HUDTimer : MonoBehaviour {
	Vector3 pos;
	float next_y;
	
	UILabel m_labelMessage;
	UISprite m_spriteBackground;
	
	static float MAX_SIZE = 2.80f;
	float m_fCurrSize = 1.0f;
	
	void Awake()
	{
		m_labelMessage = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Message");
		m_spriteBackground = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Background");
	}

	void move() {
		pos = transform.localPosition;
		// Each call moves the message down 26 units.
		pos.y -= 26;
		transform.localPosition = pos;
	}
	
	void Show()
	{
		gameObject.SetActive(false);
		m_labelMessage.alpha = 1.0f;
		m_spriteBackground.alpha = 1.0f;
		
		// Update shrinks the scale by 0.6 per frame with a floor at 1.0, so 2.8 becomes 2.2, then
		// 1.6, then 1.0 over three frames.
		m_fCurrSize = HUDTimer.MAX_SIZE;
		transform.localScale = new Vector3(m_fCurrSize, m_fCurrSize, m_fCurrSize);
		
		gameObject.SetActive(true);
		
		StartCoroutine("Timer");
	}
	
	void Update()
	{
		if(m_fCurrSize > 1.0f)
		{
			m_fCurrSize -= 0.6f;
			if(m_fCurrSize < 1.0f)
			{
				m_fCurrSize = 1.0f;
			}
			transform.localScale = new Vector3(m_fCurrSize, m_fCurrSize, m_fCurrSize);
		}
		else
		{
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	
	void Hide()
	{
		StartCoroutine("HideAnimation");
	}


	IEnumerator Timer()
	{
		// The float cast avoids integer division. When g_HUDCount equals MAX_GAMEHUD_COUNT the
		// wait is 3 seconds; half of it gives 1.5 seconds.
		yield return new WaitForSeconds((float)RecvGlobalValue.g_HUDCount / GameHUD.MAX_GAMEHUD_COUNT * 3);
		Hide();
	}
	
	IEnumerator HideAnimation()
	{
		float alpha = m_labelMessage.alpha;
		while(m_labelMessage.alpha > 0.0f)
		{
			// The fade step and the wait both scale with g_HUDCount. With a count of 5, alpha
			// drops 0.25 every 0.1 seconds, so it is gone after four steps.
			alpha -= (0.05f * RecvGlobalValue.g_HUDCount);
			if(alpha < 0.0f)
			{
				alpha = 0.0f;
			}
			m_labelMessage.alpha = alpha;
			m_spriteBackground.alpha = alpha;
			
			float temp = 0.1f * ((float)RecvGlobalValue.g_HUDCount / 5.0f);
			yield return new WaitForSeconds(temp);
		}
		
		transform.parent.parent.SendMessage("dequeue", gameObject);
	}	
}
