/*
 * Ends an effect on request. TrySoftLanding stops emission on the root and child particle systems,
 * then destroys the object once no particles remain. With isSmoothDestroy off, or when there is
 * nothing to wait for, it destroys immediately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleSoftLandingDestroy : MonoBehaviour
{
    public bool isSmoothDestroy = true;

    void Update()
    {

    }

    /// <summary>
    /// Unlike ParticleAutoDestroy there is no timer; nothing happens until a caller invokes this.
    /// </summary>
    public void TrySoftLanding()
    {
        if ( false == isSmoothDestroy )
        {
            Destroy(this.gameObject);
            return;
        }

        bool hasParticle = false;

        if (null != particleSystem)
        {
            particleSystem.loop = false;
            particleSystem.emissionRate = 0f;
            particleSystem.enableEmission = false;
            hasParticle = true;
        }

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        if (null == particles || particles.Length <= 0)
        {
            Destroy(this.gameObject);
            return;
        }
        foreach (ParticleSystem particle in particles)
        {
            particle.loop = false;
            particle.emissionRate = 0f;
            particle.enableEmission = false;
            hasParticle = true;
        }

        // 파티클이 있는게 없거나 비활성중이면 소멸시킨다.
        if (false == hasParticle || false == gameObject.activeInHierarchy)
        {
            Destroy(this.gameObject);
            return;
        }

        // 여러개가 있는 경우 예외.
        StartCoroutine("TryDestroy");
    }

    /// <summary>
    /// Started by name, so StopCoroutine("TryDestroy") can end it. The systems are fetched again on
    /// every pass, and each pass is 0.1 seconds apart.
    /// </summary>
    IEnumerator TryDestroy()
    {
        while (true)
        {
            bool isAllStop = true;
            if (null != particleSystem)
            {
                isAllStop = isAllStop && (particleSystem.particleCount <= 0);
            }

            // An empty array means no active system is left, so the object is removed without
            // further waiting.
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
            if (null == particles || particles.Length <= 0)
            {
                Destroy(this.gameObject);
                yield break;
            }

            foreach (ParticleSystem particle in particles)
            {
                // Same rule as the root system: empty means finished; the first
                // still-running child ends the scan.
                isAllStop = isAllStop && (particle.particleCount <= 0);

                if (!isAllStop)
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
