/*
 * Receives Unity animation events on a child object of an Entity and turns them into gameplay side
 * effects: spawning particles at named bones or at the target's hit point, firing bullets,
 * applying damage, playing sounds, shaking the camera and driving screen fades. Awake caches the
 * parent's Entity, and the spawning, firing and damage handlers return early when that entity is
 * missing or disabled, so the receiver must sit directly under the Entity's object. Named
 * transforms from an event's string parameter are looked up across the parent's whole hierarchy
 * with FindChildRecursive, falling back to the receiver's own transform. In tool mode the static
 * dummyTarget stands in for a real target, and damage events only show a hit effect.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AnimationEventReceiver : MonoBehaviour
{
    /// <summary>
    /// Caches the Entity on the parent object; if the parent has none, entity stays null and the
    /// handlers that check it do nothing.
    /// </summary>
    void Awake()
    {
        entity = transform.parent.GetComponent<Entity>();
    }

	void Update() {
		
	}

    void ShowSkillPortrait(AnimationEvent animationEvent)
    {
    }

    /// <summary>
    /// Spawns the event's prefab as a particle at the named child's position and rotation, ties it
    /// to the entity, and adds it to skill-state and focus tracking when those apply.
    /// </summary>
    void Effect(AnimationEvent animationEvent)
	{
		GameObject effectPrefab = animationEvent.objectReferenceParameter as GameObject;

		if (effectPrefab == null)
		{
			return;
		}

		if (entity == null)
		{
			return;
		}

		if(entity.enabled == false)
		{
			return;
		}

		string transformName = animationEvent.stringParameter;
		// The search starts at the parent, so any node in the entity's hierarchy can be named; an
		// unknown or empty name falls back to this receiver's own transform.
		Transform effectTransform = FindChildRecursive(transform.parent, transformName);

		if (effectTransform == null)
		{
			effectTransform = transform;
		}

		Transform particle = ObjectManager.instance.CreateParticle(effectPrefab.transform, effectTransform.transform.position, effectTransform.transform.rotation);

		if (particle == null)
		{
			return;
		}

        // A node binder on the spawned particle, when present, is pointed at the owning entity.
        var particleNodeBinder = particle.GetComponent<EntityNodeBinder>();
        if (particleNodeBinder != null)
        {
            particleNodeBinder.BindEntity = entity;
        }

        entity.AddEffect(particle.gameObject);

        // The particle gets a DestroySender that is handed entity.RemoveEffect, pairing with the
        // AddEffect call just above.
        DestroySender destroy = particle.gameObject.AddComponent<DestroySender>();

        if (destroy)
        {
            destroy.AddCaller(entity.RemoveEffect);
        }

        // for SkillPreview StateEffect
        if ( entity.GetState == Entity.State.Skill && animationEvent.animationState.name == entity.GetCurrentSkill().animationName)
        {
            // Registered as a state effect only when the event comes from the current skill's own
            // animation, not from another clip playing during the Skill state.
            entity.AddStateEffect(entity.GetState, particle.gameObject);
        }

        // Entities focused for skill preview also track the particle.
        if ( particle != null && SkillFocusManager.IsFocusObject(entity.gameObject) )
        {
            SkillFocusManager.instance.AddFocus(entity.gameObject, particle.gameObject);
        }
	}

	/// <summary>
	/// Hit height read from an event's int parameter: 1 is high, 2 middle, 3 low.
	/// </summary>
	enum HitPos
	{
		high = 1,
		middle,
		low
	}

	/// <summary>
	/// Spawns the prefab at the target's hit point rather than on the caster, with identity
	/// rotation.
	/// </summary>
	void TargetEffect(AnimationEvent animationEvent)
	{
		GameObject effectPrefab = animationEvent.objectReferenceParameter as GameObject;

		if (effectPrefab == null)
		{
			return;
		}

		if (entity == null)
		{
			return;
		}

		if(entity.enabled == false)
		{
			return;
		}

		int nHitPos = animationEvent.intParameter;
        HitPos hitPos = HitPos.low;

		// Values outside 1..3 fall back to low; for example 0 or 4 give low, while 2 gives middle.
		if( (int)HitPos.high > nHitPos )
		{
			hitPos = HitPos.low;
		}
		else if( (int)HitPos.low < nHitPos )
		{
			hitPos = HitPos.low;
		}
		else
		{
			hitPos = (HitPos)nHitPos;
		}


		Vector3 effectPosition = Vector3.zero;

        // In tool mode the static dummyTarget replaces the entity's real target.
        var checkByTarget = GameFramework.IsToolMode ? dummyTarget : entity.Target;
		if (checkByTarget == null)
		{
            // 찾을 수 없을 경우 Player - Indicator 체크해서 좌표 얻어옴.
            Vector3 vecIndicatorPos = Vector3.zero;
            // With no target, the point comes from the entity's indicator positions and indicator
            // targets, raised by the gap between the chosen hit height and the low one.
            for (int nCount = 0; nCount < entity.indicatorPosition.Count; ++nCount)
            { 
                vecIndicatorPos = entity.indicatorPosition[nCount];
                effectPosition = vecIndicatorPos + ( entity.CalculateHitPosition( (int)hitPos ) - entity.CalculateHitPosition( (int)HitPos.low ) );
            }
            for (int nCount = 0; nCount < entity.indicatorTarget.Count; ++nCount)
            {
                vecIndicatorPos = entity.indicatorTarget[nCount].transform.position;
                effectPosition = vecIndicatorPos + ( entity.CalculateHitPosition( (int)hitPos ) - entity.CalculateHitPosition( (int)HitPos.low ) );
            }
		}
		else
		{
            // 대상의 HitPos를 얻어옴.
			effectPosition = checkByTarget.CalculateHitPosition((int)hitPos);
		}

        Quaternion ori = Quaternion.identity;

        Transform particle = ObjectManager.instance.CreateParticle(effectPrefab.transform, effectPosition, ori);

		if (particle == null)
		{
			return;
		}

        entity.AddEffect(particle.gameObject);

        DestroySender destroy = particle.gameObject.AddComponent<DestroySender>();
        if (destroy)
        {
            destroy.AddCaller(entity.RemoveEffect);
        }

        // for SkillPreview StateEffect
        if ( entity.GetState == Entity.State.Skill && animationEvent.animationState.name == entity.GetCurrentSkill().animationName)
        {
            entity.AddStateEffect(entity.GetState, particle.gameObject);
        }

        if ( particle != null && SkillFocusManager.IsFocusObject(entity.gameObject) )
        {
            SkillFocusManager.instance.AddFocus(entity.gameObject, particle.gameObject);
        }
	}

	/// <summary>
	/// Fires the event's Bullet prefab from a named child; the float parameter becomes a flag that
	/// is true when it is zero or negative, and the int parameter is passed to FireBullet as is.
	/// </summary>
	IEnumerator Projectile(AnimationEvent animationEvent)
	{
        GameObject bulletSource = animationEvent.objectReferenceParameter as GameObject;

		if (bulletSource == null)
		{
			yield break;
		}

        Bullet bullet = bulletSource.GetComponent<Bullet>();

        if (bullet == null)
		{
			yield break;
		}
		
		if (entity == null)
		{
			yield break;
		}
		
		if(entity.enabled == false)
		{
			yield break;
		}

		string transformName = animationEvent.stringParameter;
		Transform bulletTransform = FindChildRecursive(transform.parent, transformName);

		if (bulletTransform == null)
		{
			bulletTransform = transform;
		}

		if (GameFramework.IsToolMode)	//	tool mode 에서는 타겟을 dummyTarget 로 한다.
		{
			// The dummy copies the prefab's effects and speed, aims at the static dummyTarget and
			// gets a half-second timeout; no real bullet is fired in tool mode.
			GameObject bulletObject = new GameObject("DummyBullet");

			if (bulletObject != null)
			{
				bulletObject.transform.position = bulletTransform.position;
				bulletObject.transform.rotation = bulletTransform.localRotation;

				DummyBullet dummyBullet = bulletObject.gameObject.AddComponent<DummyBullet>();
				if (dummyBullet != null)
				{
					dummyBullet.effect = bullet.effect;
                    dummyBullet.damageEffect = bullet.damageEffect;
					dummyBullet.moveSpeed = bullet.moveSpeed;
					dummyBullet.target = dummyTarget;
                    dummyBullet.timeOut = 0.5f;
				}
			}

			yield break;
		}
        else if ( entity.GetState == Entity.State.Skill && animationEvent.animationState.name != entity.GetCurrentSkill().animationName)
        {
            // During the Skill state, events from any clip other than the current skill's
            // animation fire nothing.
            yield break;
        }

        // fire bullet
        entity.FireBullet(bullet.transform, bulletTransform,
            animationEvent.floatParameter <= 0, animationEvent.intParameter);
	}

    /// <summary>
    /// Takes the same path as FireObject.
    /// </summary>
    void ProjectileSkill(AnimationEvent animationEvent)
    {
        FireObject(animationEvent);
    }

    /// <summary>
    /// Fires a NonTargetingBullet from a named child's position and forward, or from the entity's
    /// root when that child is not found, always with zero offset.
    /// </summary>
    void FireObject(AnimationEvent animationEvent)
    {
        GameObject bulletObject = animationEvent.objectReferenceParameter as GameObject;

        if (bulletObject == null)
        {
            return;
        }

        NonTargetingBullet bullet = bulletObject.GetComponent<NonTargetingBullet>();

        if (bullet == null)
        {
            return;
        }

        if (entity == null)
        {
            return;
        }

        if (entity.enabled == false)
        {
            return;
        }

        Vector3 bulletPos = entity.transform.position;
        Vector3 bulletDir = entity.transform.forward.normalized;
        Vector3 bulletOffset = Vector3.zero;

        string transformName = animationEvent.stringParameter;
        Transform bulletTransform = FindChildRecursive(transform.parent, transformName);

        if (bulletTransform != null)
        {
            bulletPos = bulletTransform.position;
            bulletDir = bulletTransform.forward.normalized;
        }

        // fire bullet
        entity.FireBullet(bullet.transform, bulletPos, bulletDir, bulletOffset,
            animationEvent.floatParameter <= 0, animationEvent.intParameter);

        // Once fired, the pending non-targeting indicator is removed and skill-preview focus is
        // released.
        EntityIndicatorManager indicator = entity.gameObject.GetComponent<EntityIndicatorManager>();
        if ( indicator != null )
            indicator.DestroyNontargetingIndicator();

        if ( SkillFocusManager.IsFocusObject( entity.gameObject ) )
        {
            SkillFocusManager.instance.OnDefocus(entity.gameObject);
        }
    }

	/// <summary>
	/// Plays the event's AudioClip at this receiver's position, scaled by a volume factor and gated
	/// by a percentage chance.
	/// </summary>
	void Sound(AnimationEvent animationEvent)
	{
        // 인트로용 사운드 체크
        if (GameManager.g_eGameMode == eGAMEMODE.Intro && entity.SkipAnimSound)
            return;

		AudioClip clip = animationEvent.objectReferenceParameter as AudioClip;
		
		if (clip == null)
		{
			return;
		}

		if (entity == null)
		{
			return;
		}

		// tool에서 엔티티 사운드일 경우, 컴포넌트 꺼진 상황에서는 테스트용 사운드 재생을 막음
		if(entity.enabled == false && SceneMain.instance == null)
		{
			return;
		}

		// A float parameter of zero or less means full volume (1); GameManager may then scale it
		// further.
		float fVolumeFactor = animationEvent.floatParameter > 0 ? animationEvent.floatParameter : 1f;
		if ( GameManager.instance != null )
		{
            if (GameManager.g_eGameMode == eGAMEMODE.Intro)
            {
                // In the intro, sounds from team B entities in the Die state are dropped.
                if (entity.team == Team.B && entity.GetState == Entity.State.Die)
                    return;
            }
            GameManager.instance.CheckApplySoundFactor(entity, ref fVolumeFactor);
		}

        int nRandomPercent = 0;
        // The string parameter is a play chance in percent; empty or unparsable text means 100,
        // and unparsable non-empty text is also logged.
        if (Int32.TryParse(animationEvent.stringParameter, out nRandomPercent) == false)
        {
            nRandomPercent = 100;

            if (string.IsNullOrEmpty(animationEvent.stringParameter) == false)
            {
                Debug.LogError("AnimationEvent.Sound StringParameter Parse Error {"
                    + entity.name + "} {" + animationEvent.animationState.name + "} {"
                    + animationEvent.stringParameter + "}");
            }
        }

        // Random.Range with ints gives 1 to 100, so "30" plays when the roll is 30 or lower, about
        // 30% of the time, and 100 always plays.
        if (UnityEngine.Random.Range(1, 101) > nRandomPercent)
            return;

        // The listener position is the main camera's, unless that camera does not render this
        // object's layer; then the first camera that does is used.
        var camPos = Camera.main.transform.position;
        if (GameManager.instance != null)
        {
            var layerMask = 1 << gameObject.layer;
            if ((layerMask & Camera.main.cullingMask) == 0)
            {
                foreach (var cam in Camera.allCameras)
                {
                    if ((cam.cullingMask & layerMask) != 0)
                    {
                        camPos = cam.transform.position;
                        break;
                    }
                }
            }
        }

		SoundManager.kInst.PlaySound(clip, transform.position, camPos, fVolumeFactor);
	}

	/// <summary>
	/// Lets DamageCommon choose skill or normal from the entity's current state.
	/// </summary>
	void Damage(AnimationEvent animationEvent)
	{
		DamageCommon(animationEvent, DamageFrom.CheckState);
	}

	void DamageNormal(AnimationEvent animationEvent)
	{
		// Normal hits land only on a current target within attack range; otherwise the event does
		// nothing.
		Entity target = entity.Target;

		if (target == null)
		{
			return;
		}

		if (!entity.IsInAttackRange(target))
		{
			return;
		}

		DamageCommon(animationEvent, DamageFrom.Normal);
	}

	void DamageSkill(AnimationEvent animationEvent)
	{
		DamageCommon(animationEvent, DamageFrom.Skill);
	}

	enum DamageFrom
	{
		Normal = 0,
		Skill = 1,
		CheckState = 2
	}

	public static int hitPositionIndex;
	public static Entity dummyTarget;

	/// <summary>
	/// Resolves CheckState to Skill or Normal, then either previews a hit effect in tool mode or
	/// applies damage through entity.DoDamageToTarget.
	/// </summary>
	void DamageCommon(AnimationEvent animationEvent, DamageFrom damageFrom)
	{
		if( damageFrom == DamageFrom.CheckState )
		{
			damageFrom = (entity.GetState == Entity.State.Skill ? DamageFrom.Skill : DamageFrom.Normal );
		}

		bool isSkill = damageFrom == DamageFrom.Skill;
		Transform hitEffectTransform = null;

		GameObject hitEffectObject = animationEvent.objectReferenceParameter as GameObject;
		if (hitEffectObject != null) hitEffectTransform = hitEffectObject.transform;

		// A normal hit needs a hit-effect prefab; a skill hit may proceed without one.
		if (hitEffectTransform == null && !isSkill)
		{
			return;
		}

		if (entity == null)
		{
			return;
		}

		if(entity.enabled == false)
		{
			return;
		}

		if (GameFramework.IsToolMode)		//	tool mode 에서
		{
			// Tool mode only spawns the hit effect at dummyTarget's hit position chosen by
			// hitPositionIndex and deals no damage; without dummyTarget nothing happens.
			if (dummyTarget != null)
			{
				Vector3 effectPosition = Vector3.zero;
				effectPosition = dummyTarget.CalculateHitPosition(hitPositionIndex);
				Transform particle = ObjectManager.instance.CreateParticle(hitEffectTransform, effectPosition, Quaternion.identity);
			}
			return;
		}
		
		// do damage immediately
		if( isSkill && animationEvent.animationState.name != entity.GetCurrentSkill().animationName)
		{
			// Skill damage from a clip other than the current skill's animation is ignored.
			return;
		}

		entity.DoDamageToTarget(hitEffectTransform, null, isSkill );
	}

    /// <summary>
    /// A GameObject parameter carrying CameraShockInfo drives a waveform shake; otherwise the int
    /// and float parameters give a loop count and boost for a plain Shock on the main camera's
    /// TargetAttachCamera.
    /// </summary>
    void CameraShock(AnimationEvent animationEvent)
    {
        if (animationEvent.objectReferenceParameter != null)
        {
            GameObject waveInfoObject = animationEvent.objectReferenceParameter as GameObject;
            CameraShockInfo waveInfo = waveInfoObject.GetComponent<CameraShockInfo>();
            if (waveInfo)
            {
                TargetAttachCamera cam = Camera.main.GetComponent<TargetAttachCamera>();
                if (cam != null)
                {
                    cam.WaveformToShock(waveInfo);
                }

                return;
            }
        }

        int loop = animationEvent.intParameter;
		float boost = animationEvent.floatParameter;

        TargetAttachCamera attachCam = Camera.main.GetComponent<TargetAttachCamera>();

        if (attachCam != null)
        {
            attachCam.Shock(loop, boost);
        }
    }

	/// <summary>
	/// Depth-first search that checks a node before its children, in child order, and returns the
	/// first transform whose name matches exactly; a null parent or no match gives null.
	/// </summary>
	public static Transform FindChildRecursive(Transform parent, string name)
	{
		if (parent == null)
		{
			return null;	
		}

		if (parent.name == name)
		{
			return parent;
		}

		for (int i = 0; i != parent.childCount; ++i)
		{
			Transform t = FindChildRecursive(parent.GetChild(i), name);

			if (t != null)
			{
				return t;
			}
		}

		return null;
	}

	void SetBGMVolumeDown(AnimationEvent animationEvent)
	{
	}

	void SetBGMVolumeUp(AnimationEvent animationEvent)
	{
    }

	void SetENVVolumeDown(AnimationEvent animationEvent)
	{
	}

	void SetENVVolumeUp(AnimationEvent animationEvent)
	{
	}

	/// <summary>
	/// Lerps the volume from its starting value to toVolume by elapsed time over fFadeTime, one
	/// step per frame, then sets it exactly; 1 to 0.2 over 2 s gives about 0.6 at 1 s. A zero fade
	/// time skips the loop and sets toVolume at once.
	/// </summary>
	IEnumerator SetBGMVolumeFade(AudioSource audioSource, float toVolume, float fFadeTime)
	{
		if ( audioSource == null )
			yield break;

		if ( audioSource.volume == toVolume )
			yield break;

		float fOriginVolume = audioSource.volume;
		float fElapsedTime = 0;
		while (fElapsedTime < fFadeTime)
		{
			audioSource.volume = Mathf.Lerp(fOriginVolume, toVolume, fElapsedTime / fFadeTime);
			fElapsedTime += Time.deltaTime;
			
			yield return null;
		}
		
		audioSource.volume = toVolume;
	}

    /// <summary>
    /// Same per-frame fade as SetBGMVolumeFade, applied to the given source.
    /// </summary>
    IEnumerator SetENVVolumeFade(AudioSource audioSource, float toVolume, float fFadeTime)
	{
		if ( audioSource == null )
			yield break;

		if ( audioSource.volume == toVolume )
			yield break;

		float fOriginVolume = audioSource.volume;
		float fElapsedTime = 0;
		while (fElapsedTime < fFadeTime)
		{
			audioSource.volume = Mathf.Lerp(fOriginVolume, toVolume, fElapsedTime / fFadeTime);
			fElapsedTime += Time.deltaTime;
			
			yield return null;
		}
		
		audioSource.volume = toVolume;
	}

	/// <summary>
	/// Fades to toVolume and, when fPlayTime is positive, waits fPlayTime minus two fade times,
	/// fades back to the starting volume and destroys the source's GameObject; a 5 s play with 1 s
	/// fades waits 3 s between the fades.
	/// </summary>
	IEnumerator SetPlaySoundVolumeFade(AudioSource audioSource, float toVolume, float fFadeTime, float fPlayTime)
	{
		if ( audioSource == null )
			yield break;

		// Returning here when the volume already matches also skips the later fade back and
		// destroy.
		if ( audioSource.volume == toVolume )
			yield break;

		float fOriginVolume = audioSource.volume;
		float fElapsedTime = 0;
		while (fElapsedTime < fFadeTime)
		{
			audioSource.volume = Mathf.Lerp(fOriginVolume, toVolume, fElapsedTime / fFadeTime);
			fElapsedTime += Time.deltaTime;
			
			yield return null;
		}
		
		audioSource.volume = toVolume;

		float fPlayRemainTime = fPlayTime - (fFadeTime * 2);
		if ( fPlayTime > 0 )
		{
			yield return new WaitForSeconds(fPlayRemainTime);

			float fCurrVolume = audioSource.volume;
			fElapsedTime = 0;
			while (fElapsedTime < fFadeTime)
			{
				audioSource.volume = Mathf.Lerp(toVolume, fOriginVolume, fElapsedTime / fFadeTime);
				fElapsedTime += Time.deltaTime;
				
				yield return null;
			}
			audioSource.volume = fOriginVolume;

			Destroy(audioSource.gameObject);
		}
	}

	void ChangeIndicatorColor()
	{
		// Asks the entity's indicator manager, if it has one, to change its color.
		EntityIndicatorManager indicator = entity.gameObject.GetComponent<EntityIndicatorManager>();

		if( indicator != null )
		{
			indicator.ChangeColor();
		}
	}

	/// <summary>
	/// Creates the non-targeting indicator, adding an EntityIndicatorManager to the entity first if
	/// it lacks one; FireObject later removes it.
	/// </summary>
	void SaveIndicator(AnimationEvent animationEvent)
	{
        EntityIndicatorManager indicator = entity.gameObject.GetComponent<EntityIndicatorManager>();

        if (indicator == null)
        {
            indicator = entity.gameObject.AddComponent<EntityIndicatorManager>();
        }

        indicator.CreateNontargetingIndicator();
	}

	public Transform m_transSendMessageTarget;
	/// <summary>
	/// Relays the whole event to m_transSendMessageTarget by calling the method named in the string
	/// parameter; a missing method raises no error and an unset target does nothing.
	/// </summary>
	void SendMessageToObject(AnimationEvent animationEvent)
	{
		if(m_transSendMessageTarget != null)
		{
			string     strMethodName = animationEvent.stringParameter;
			m_transSendMessageTarget.SendMessage(strMethodName, animationEvent, SendMessageOptions.DontRequireReceiver);
		}
	}

    /// <summary>
    /// Parses a six-digit hex color such as "FF8000" into 255, 128, 0, that is (1, 0.502, 0), and
    /// sets it as the fade color; strings of any other length leave the color unchanged.
    /// </summary>
    void SetColorFromHex(string strHex, string notShow = "")
    {
        if (string.IsNullOrEmpty(strHex) == false && strHex.Length == 6)
        {
            strHex = strHex.ToUpper();

            int r = int.Parse(strHex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            int g = int.Parse(strHex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            int b = int.Parse(strHex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

            if (r >= 0 && g >= 0 && b >= 0)
            {
                Color color = new Color((float)r / 255, (float)g / 255, (float)b / 255);

                FadeInOut.instance.m_Color = color;
            }
        }
    }

    /// <summary>
    /// Fade duration comes from the float parameter, the optional color from the string parameter.
    /// </summary>
    void FadeIn(AnimationEvent animationEvent)
    {
        float fFadeTime = animationEvent.floatParameter;
        SetColorFromHex(animationEvent.stringParameter, string.Empty);
        FadeInOut.FadeIn(fFadeTime);
    }

    void FadeOut(AnimationEvent animationEvent)
    {
        float fFadeTime = animationEvent.floatParameter;
        SetColorFromHex(animationEvent.stringParameter, string.Empty);
        FadeInOut.FadeOut(fFadeTime);
    }

    void CrossFade(AnimationEvent animationEvent)
    {
        float fTime = animationEvent.floatParameter;
        SetColorFromHex(animationEvent.stringParameter, string.Empty);
        FadeInOut.CrossFade(fTime, 0.0f, fTime);
    }

	/// <summary>
	/// Destroys this receiver's own GameObject, not the entity's parent object.
	/// </summary>
	void SelfDestroyEffect(AnimationEvent animationEvent)
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Owning entity, cached in Awake.
	/// </summary>
	private Entity entity;
}
