/*
 * Destroys a spawned effect after a lifetime, either directly when the time is up or by a soft
 * landing that stops emission and waits for live particles to fade. Start schedules this, OnEnable
 * resumes it after the object was disabled, and ReserveDestroy lets callers schedule it
 * themselves. destroyFun is told when the object finally goes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleAutoDestroy : MonoBehaviour
{
    /// <summary>
    /// Lifetime in seconds. Zero or less means Start uses the root particle system's duration
    /// instead.
    /// </summary>
    public float timeOut = 0f;
    public float startTime = 0f;
    public float disableTime = 0f;
    /// <summary>
    /// When true, Start schedules nothing, and destruction waits for a ReserveDestroy call.
    /// </summary>
    public bool isDelayDestroy = false;
    public delegate void callbackOnDestroy(GameObject destroyObj);
    public callbackOnDestroy destroyFun = null;

    public bool isSmoothDestroy = true;

    void Start()
    {
        if (timeOut <= 0)
        {
            if ( null != particleSystem )
                timeOut = particleSystem.duration;
        }

        startTime = Time.time;
        
        if ( false == isDelayDestroy )
        {
            // The coroutine needs an active object, so an inactive one falls back to a plain
            // delayed Destroy.
            if ( true == isSmoothDestroy && (gameObject.activeInHierarchy) )
                StartCoroutine(TrySoftLanding(timeOut));
            else
                Destroy(this.gameObject, timeOut);
        }
    }

    void OnDestroy()
    {
        if(null != destroyFun)
            destroyFun(this.gameObject);
    }

    void OnEnable()
    {
        // disableTime is only set once the object has been disabled, so the first enable skips
        // this. Coroutines stop on deactivation, so the remaining time is rescheduled. Example:
        // timeOut 2, startTime 10 and re-enabled at 11.5 gives a 0.5 second wait.
        if (disableTime > 0f)
        {
            // disable 후 일정시간이 경과되면 파괴한다
            if (Time.time - startTime > timeOut)
                Destroy(this.gameObject); // 이미 파괴된것들은 destory가 무시한다
            else if (false == isDelayDestroy && true == isSmoothDestroy && startTime > 0f)
                StartCoroutine(TrySoftLanding(timeOut - (Time.time - startTime)));
        }
    }

    void OnDisable()
    {
        disableTime = Time.time;
    }

    void Update()
    {
    }

    /// <summary>
    /// Schedules destruction after time seconds regardless of isDelayDestroy. Calling it again
    /// starts another timer.
    /// </summary>
    public void ReserveDestroy(float time)
    {
        if ( true == isSmoothDestroy && (gameObject.activeInHierarchy) )
            StartCoroutine(TrySoftLanding(time));
        else
            Destroy(this.gameObject, time);
    }

    IEnumerator TrySoftLanding(float lifeTime)
    {
        yield return new WaitForSeconds(lifeTime);

        bool hasParticle = false;

        if (null != particleSystem)
        {
            particleSystem.loop = false;
            particleSystem.emissionRate = 0f;
            particleSystem.enableEmission = false;
            hasParticle = true;
        }
        
        { // 여러개가 있는 경우 예외.
            // GetComponentsInChildren also returns the root's own system. The array is therefore
            // empty only when no active system exists, and then the object is destroyed at once.
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
            if (null == particles || particles.Length <= 0)
            {
                Destroy(this.gameObject);
                yield break;
            }
            foreach (ParticleSystem particle in particles)
            {
                particle.loop = false;
                particle.emissionRate = 0f;
                particle.enableEmission = false;
                hasParticle = true;
            }
        }

        // 파티클이 있는게 없다.
        if (false == hasParticle || false == gameObject.activeInHierarchy)
        {
            Destroy(this.gameObject);
            yield break;
        }

        // Waits one frame after stopping emission before the first particle count check.
        yield return null;

        // Polls every 0.1 seconds until the root and every child report zero particles, then
        // destroys the object.
        while (true)
        {
            bool isAllStop = true;
            if (null != particleSystem)
            {
                isAllStop = isAllStop && (particleSystem.particleCount <= 0);
            }

            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
            if (null == particles || particles.Length <= 0)
            {
                Destroy(this.gameObject);
                yield break;
            }

            foreach (ParticleSystem particle in particles)
            {
                // A child counts as stopped when empty; the loop stops at the first running one.
                isAllStop = isAllStop && (particle.particleCount <= 0);

                if(!isAllStop)
                    break;
            }

            if (isAllStop)
            {
                Destroy(this.gameObject);
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
