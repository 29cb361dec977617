/*
 * Holds the settings of one camera shake. From the Inspector's Run menu it hands itself to the
 * main camera's TargetAttachCamera while pinning that camera's world position for the shake's
 * duration.
 */
using System.Collections;
using UnityEngine;

public class CameraShockInfo : MonoBehaviour
{
	public	float			delayTime;
	private	float			startRemainTime = 0f;
	public	int				intensityX = 0;
	public	int				intensityY = 0;
	public	float			durationTime = 0f;
	private float			remainTime = 0f;
	
	/// <summary>
	/// The default curve goes from 1 at time 0 to -1 at time 1.
	/// </summary>
	public	AnimationCurve	intensityGraph = new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(1f, -1f, 0f, 0f));
	
	public	float			RemainTime
	{
		get { return remainTime; }
		set { remainTime = value; }	
	}
	
	public float StartRemainTime
	{
		set { startRemainTime = value; }
		get { return startRemainTime; }
	}
	
	///////////////////////
	#region Unity Functions
	///////////////////////
	
	void	Start()
	{
		// The counters start from the Inspector values when the component starts.
		RemainTime = durationTime;
		StartRemainTime = delayTime;
	}
	
	void	Update()
	{		
	}
	
	[ContextMenu ("Run")]
	private void	Run()
	{
		TargetAttachCamera shockCamera = Camera.main.GetComponent<TargetAttachCamera>();
		if (shockCamera != null)
		{
            // durationTime is how long the camera's world position stays pinned.
            StartCoroutine("CameraPosFix", durationTime);
			shockCamera.WaveformToShock(this);
		}
	}

    IEnumerator CameraPosFix(float time)
    {
        Vector3 fixPos = Vector3.zero;
        TargetAttachCamera shockCamera = Camera.main.GetComponent<TargetAttachCamera>();
		if (shockCamera != null)
		{
			fixPos = shockCamera.transform.position;
        }
        else
        {
            yield break;
        }

        // Rewrites the saved position once per fixed step until the time runs out, then once more
        // after a final fixed step.
        while (time > 0f)
        {
            shockCamera.transform.position = fixPos;
            yield return new WaitForFixedUpdate();
            time -= Time.deltaTime;
        }

        yield return new WaitForFixedUpdate();
        shockCamera.transform.position = fixPos;
    }
	
	/////////////////////////
	#endregion	Unity Functions
	///////////////////////
}
