/*
 * Shows a full-screen colored UISprite and animates its alpha to fade the screen out, hold, and
 * fade back in, with a loading effect shown while covered. Awake keeps the first instance across
 * scene loads and destroys later copies. On enable and on each level load, the sprite and effect
 * are attached to the highest-depth camera, and their layer is taken from that camera's culling
 * mask. The static FadeIn, FadeOut and CrossFade calls forward to Fade, which restarts
 * ProcessFade. ProcessFade runs ChangeAlpha twice and updates fadeState, which IsFading reads.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour {

	/// <summary>
	/// Only OutFading and InFading count as fading in IsFading.
	/// </summary>
	public enum FadeState
	{
		None,
		OutFading,
		OutFaded,

		InFading,
		InFaded
	}

	public static FadeInOut instance;

	public Color m_Color;
	private UISprite sprite;

	private bool isFading = false;
	private Transform tEffect;
	private bool bFadeInOutIng;
	private FadeState fadeState;

	void Awake()
	{
		// A later copy destroys itself, so the instance that woke first stays.
		if ( instance != null )
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		m_Color = Color.black;
		sprite = GetComponentInChildren<UISprite>();
		sprite.color = m_Color;
		sprite.gameObject.SetActive(false);
		tEffect = GameUtil.FindChildRecursiveType<Transform>(transform, "FX_ETC_UI_Loading");
		tEffect.gameObject.SetActive(false);

		instance = this;
	}

	void OnLevelWasLoaded(int level)
	{
		ResetEffectCamera();
		ResetCamera();
	}

	void OnEnable()
	{
		ResetEffectCamera();
		ResetCamera();
	}

	void ResetCamera()
	{
		UIAnchor anchor = GameUtil.FindChildRecursiveType<UIAnchor>(transform, "Sprite");
		Transform tSprite = GameUtil.FindChildRecursiveType<Transform>(transform, "Sprite");
		// Runs only while the anchor has no camera, so once one is assigned, later scene loads
		// leave it alone.
		if(anchor != null && anchor.uiCamera == null)
		{
			int layerNum = 0;
			float nDepth = -1000;
			UnityEngine.Camera nowUICamera = null;
			foreach (Camera c in Camera.allCameras)
			{
				// Skips the fade's own camera by name, so the sprite attaches to another camera,
				// the highest-depth one found.
				if(c.depth > nDepth && c.gameObject.name != "UICamera_FadeInOut")
				{
					nowUICamera = c;
					layerNum = 0;
					int cullmask = nowUICamera.cullingMask;
					// Takes the index of the highest set bit, e.g. mask 32 gives layer 5; a mask
					// of 0, 1 or a negative value leaves layer 0.
					while(cullmask > 1) { 
						cullmask = cullmask >> 1; 
						layerNum ++;
					}
					nDepth = c.depth;
				}
			}

			tSprite.gameObject.layer = layerNum;
			anchor.uiCamera = nowUICamera;
			anchor.enabled = true;
		}
	}
	void ResetEffectCamera()
	{
		UIAnchor anchor = GameUtil.FindChildRecursiveType<UIAnchor>(transform, "FX_ETC_UI_Loading");
		ParticleSystem particle = GameUtil.FindChildRecursiveType<ParticleSystem>(transform, "FX_ETC_UI_Loading");
		if(anchor != null && anchor.uiCamera == null)
		{
			int layerNum = 0;
			float nDepth = -1000;
			Camera nowUICamera = null;
			foreach (Camera c in Camera.allCameras)
			{
				// Unlike ResetCamera, no camera is excluded here, so the effect may attach to the
				// fade camera.
				if(c.depth > nDepth)
				{
					nowUICamera = c;
					layerNum = 0;
					int cullmask = nowUICamera.cullingMask;
					while(cullmask > 1) { 
						cullmask = cullmask >> 1; 
						layerNum ++;
					}
					nDepth = c.depth;
				}
			}

			tEffect.gameObject.layer = layerNum;
			anchor.uiCamera = nowUICamera;
			anchor.enabled = true;
			particle.playOnAwake = false;
			ParticleSystem[] childParticles = tEffect.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particleTemp in childParticles)
			{
				particleTemp.playOnAwake = false;
				particleTemp.gameObject.layer = layerNum;
			}

		}
	}
	public static void FadeIn(float time)
	{
		if ( instance == null )
		{
			return;
		}

		// Zero fade-out time makes the sprite jump straight to opaque, then fade to clear over
		// time.
		instance.Fade(0, 0, time);
	}

	public static void FadeOut(float time)
	{
		if ( instance == null )
		{
			return;
		}

		// The hold lasts float.MaxValue seconds, so the screen stays covered until another Fade
		// call stops this coroutine.
		instance.Fade(time, float.MaxValue, 0);
	}

	public static void CrossFade(float fadeOutTime, float waitTime, float fadeInTime)
	{
		if ( instance == null )
		{
			return;
		}

		instance.Fade(fadeOutTime, waitTime, fadeInTime);
	}

	public static bool IsFading()
	{
		if ( instance == null )
		{
			return false;
		}

		switch ( instance.fadeState )
		{
		case FadeState.OutFading:
		case FadeState.InFading:
			return true;
		}

		return false;
	}

	private void Fade(float fadeOutTime_, float waitTime_, float fadeInTime_)
	{
		if ( sprite == null )
		{
			return;
		}

		sprite.color = m_Color;
		sprite.gameObject.SetActive(true);

		// Cancels any fade in progress, so only one ProcessFade drives the alpha.
		StopAllCoroutines();
		StartCoroutine(ProcessFade(fadeOutTime_, waitTime_, fadeInTime_));
	}

	private IEnumerator ProcessFade(float fadeOutTime_, float waitTime_, float fadeInTime_)
	{	
		bFadeInOutIng = true;

		// State changes only for a positive duration, so a skipped phase leaves fadeState as it
		// was.
		if ( 0 < fadeOutTime_ )
		{
			fadeState = FadeState.OutFading;
		}

		yield return StartCoroutine(ChangeAlpha(0, 1, fadeOutTime_));

		if ( 0 < fadeOutTime_ )
		{
			fadeState = FadeState.OutFaded;
		}

		yield return new WaitForSeconds(waitTime_);

		// Cleared before fading in, so the closing ChangeAlpha hides the effect instead of showing
		// it.
		bFadeInOutIng = false;

		if(Application.loadedLevelName != "SceneClear") tEffect.gameObject.SetActive(false);

		if ( 0 < fadeInTime_ )
		{
			fadeState = FadeState.InFading;
		}
		
		yield return StartCoroutine(ChangeAlpha(1, 0, fadeInTime_));

		if ( 0 < fadeInTime_ )
		{
			float fAlpha = sprite.alpha;
			m_Color = Color.black;
			m_Color.a = fAlpha;
			sprite.color = m_Color;

			fadeState = FadeState.InFaded;
		}

		// Deactivated only once fully clear, so an interrupted fade keeps the sprite active.
		if ( sprite.alpha <= 0 )
		{
			sprite.gameObject.SetActive(false);
		}
	}

	private IEnumerator ChangeAlpha(float startAlpha_, float endAlpha_, float duration_)
	{
		sprite.alpha = startAlpha_;

		var startTime = Time.time;

		// A duration of zero or less skips the loop, and the alpha is set straight to the end
		// value below.
		while ( Time.time - startTime < duration_ )
		{
			sprite.alpha = Mathf.Lerp(startAlpha_, endAlpha_, (Time.time - startTime) / duration_);
			
			yield return null;
		}
		
		// While covered, the effect is shown only if its layer is the "FadeInOut" layer.
		if(bFadeInOutIng == true)
		{
			if(tEffect.gameObject.layer == LayerMask.NameToLayer("FadeInOut"))
				tEffect.gameObject.SetActive(true);
		}
		else
		{
			if(Application.loadedLevelName != "SceneClear") tEffect.gameObject.SetActive(false);
		}

		sprite.alpha = endAlpha_;
	}
}
