using UnityEngine;

/// <summary>
/// One hero model of the character select scene: it idles, and PlayMotion plays a pose once with
/// the select effect on, then goes back to idling.
/// </summary>
public class DummySelectObject
{
	/// <summary>
	/// Motion index to clip name; 0 is the idle loop. The slot index the scene passes is not needed
	/// here.
	/// </summary>
	static string[] motionNames = { "idle", "idle2" };

	Animation animation;
	Transform charObject;
	GameObject selectEffectPrefab;
	GameObject selectEffect;
	int currentMotion = -1;

	public DummySelectObject(Animation animation, int index, Transform charObject)
	{
		this.animation = animation;
		this.charObject = charObject;

		PlayMotion(0);
	}

	public void SetSelectEffectPrefab(GameObject prefab)
	{
		selectEffectPrefab = prefab;
	}

	/// <summary>
	/// An unknown motion or a clip the model lacks falls back to idling.
	/// </summary>
	public void PlayMotion(int motion)
	{
		if (animation == null)
			return;

		if (motion < 0 || motion >= motionNames.Length || animation.GetClip(motionNames[motion]) == null)
			motion = 0;

		currentMotion = motion;
		if (animation.GetClip(motionNames[motion]) != null)
			animation.CrossFade(motionNames[motion]);

		ShowSelectEffect(motion != 0);
	}

	/// <summary>
	/// Called every frame by the scene: a finished pose returns to the idle loop.
	/// </summary>
	public void Process()
	{
		if (animation == null || currentMotion <= 0)
			return;

		if (!animation.isPlaying)
			PlayMotion(0);
	}

	void ShowSelectEffect(bool show)
	{
		if (show && selectEffect == null && selectEffectPrefab != null && charObject != null)
		{
			selectEffect = Object.Instantiate(selectEffectPrefab, charObject.position, charObject.rotation) as GameObject;
			if (selectEffect != null)
				selectEffect.transform.parent = charObject;
		}

		if (selectEffect != null)
			selectEffect.SetActive(show);
	}
}
