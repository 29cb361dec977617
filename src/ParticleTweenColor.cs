/*
 * Fades or recolors an effect by changing the color of its renderer materials that use the
 * Mobile/Particles/Additive-Alpha-Multiple shader; other materials are left alone. The tweens are
 * coroutines the caller starts. A newer alpha or color tween makes an older one of the same kind
 * stop on its next frame. Alpha and color keep separate counters, so one of each can run side by
 * side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleTweenColor : MonoBehaviour
{
    /// <summary>
    /// Generation counters that running tweens compare against to detect a newer call.
    /// </summary>
    private int         tweenAlphaLevel = 0;
    private int         tweenColorLevel = 0;

    void Start()
    {
    }

    void Update()
    {

    }

    public void ApplyMatColor(Color matColor)
    {
        foreach (Material mat in renderer.materials)
        {
            if (null != mat.shader
                && mat.shader.name == "Mobile/Particles/Additive-Alpha-Multiple")
            {
                mat.color = matColor;
            }
        }
    }

    // 0으로 수렴한다.
	public IEnumerator tweenAlpha(float time)
	{
		
		// Alpha rises from 0 to 1 over the first 30% of the time, then falls back toward 0.
		// Example: time 1 gives a turning point of 0.7 and a rise span of 0.3. Alpha is then 0 at
		// the start, 1 when 0.7 s remain, and 0.5 when 0.35 s remain.
		float	initTime = time;
		float	turningPoint		= 0.7f;
		float	turningPointTime	= initTime * turningPoint;
		float	increaseTime		= initTime - turningPointTime;

		while(time > 0f)
		{
            foreach (Material mat in renderer.materials)
            {
                if (null != mat.shader && mat.shader.name == "Mobile/Particles/Additive-Alpha-Multiple")
                {
                    Color color = mat.color;
                    if(time > turningPointTime)
                    {
                        color.a = 1f - Mathf.Abs((time - turningPointTime) / increaseTime);
                    }
                    else
                    {
                        color.a = time / turningPointTime;
                    }

                    mat.color = color;
                }
            }
            time -= Time.deltaTime;
            yield return null;
		}
	}

	public IEnumerator tweenAlpha(float time, float from, float to)
	{

        // Each newer call gets a larger level. An older loop exits once its level is below the
        // counter.
        int level = ++tweenAlphaLevel;
		
		float elapsedTime = 0f;
		while(time > elapsedTime)
		{
            // 중첩 호출시 이전 호출은 무시.
            if (level < tweenAlphaLevel)
                yield break;

            // Clamped so the last frame lands exactly on to. Example: from 1, to 0, time 2 and
            // elapsed 0.5 gives alpha 0.75. A time of zero or less runs no frame at all.
            elapsedTime += Time.deltaTime;
            if (elapsedTime > time)
                elapsedTime = time;

            foreach (Material mat in renderer.materials)
            {
                if (null != mat.shader && mat.shader.name == "Mobile/Particles/Additive-Alpha-Multiple")
                {
                    Color color = mat.color;
                    color.a = (from - (from - to) * (elapsedTime / time));
                    mat.color = color;
                }
            }

            yield return null;
		}
	}

	public IEnumerator tweenColor(float time, Color from, Color to)
	{
        int level = ++tweenColorLevel;

		float elapsedTime = 0f;
		while(time > elapsedTime)
		{
            // 중첩 호출시 이전 호출은 무시.
            if (level < tweenColorLevel)
                yield break;

            elapsedTime += Time.deltaTime;
            if (elapsedTime > time)
                elapsedTime = time;

            foreach (Material mat in renderer.materials)
            {
                if (null != mat.shader && mat.shader.name == "Mobile/Particles/Additive-Alpha-Multiple")
                {
                    Color color = mat.color;
                    // Interpolates all four channels, so this tween also overrides alpha.
                    color = (from - (from - to) * (elapsedTime / time));
                    mat.color = color;
                }
            }

            yield return null;
		}
	}
}
