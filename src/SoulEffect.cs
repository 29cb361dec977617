/*
 * Floats a soul pickup upward, then homes it onto a target entity, the player by default. On
 * arrival it plays a sound, tints the target and restores its MP by rewardPoint before destroying
 * itself. Movement stops while a skill focus or a game pause is active.
 */
using UnityEngine;

public class SoulEffect : MonoBehaviour
{
	public Transform effect;
	[System.NonSerialized]
	public Entity target;
	public AudioClip escapeSound;
	public AudioClip absorbSound;
	
	/// <summary>
	/// Initial upward speed, reduced by floatDamping per second until it reaches 0; with 3.0 and
	/// 4.0 the soul stops rising after 0.75 seconds.
	/// </summary>
	public float floatForce = 3.0f;
	public float floatDamping = 4.0f;
	/// <summary>
	/// Homing begins this many seconds after Start and reaches full strength magneticDuration
	/// seconds later.
	/// </summary>
	public float magneticStartTime = 1.5f;
	public float magneticDuration = 10.0f;
	public float destroyRange = 0.3f;
	public float rewardPoint = 12.0f;
	
	private Transform targetTransform;
	
	private float startTime;
	
	private bool isEffectPause = false;

	// Use this for initialization
	void Start()
	{
		startTime = Time.time;
		
		if(target == null)
		{
			target = GameManager.instance.player;
		}
		
		if(target == null || effect == null)
		{
			Destroy(gameObject);
		}
		
		// Homes onto the target's hit transform when it has one.
		targetTransform = target.hitTransform ? target.hitTransform : target.transform;
		Transform effectObj = ObjectManager.instance.CreateParticle(effect, transform.position, transform.rotation, transform, false, 0);
		 
		if(effectObj == null)
		{
			Destroy(gameObject);
		}

		if(escapeSound != null)
		{
			SoundManager.kInst.PlaySound(escapeSound, transform.position, Camera.main.transform.position, 1.0f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
		{
			// Pauses only once per pause; resuming happens outside this method, through
			// EffectResume.
			if(isEffectPause == false)
			{
				EffectPause();				
			}
			
			return;
		}
	
		Vector3 toPosition = transform.position;
		
		if(floatForce > 0)
		{
			toPosition.y += floatForce * Time.deltaTime;
			floatForce -= floatDamping * Time.deltaTime;
		}
		
		if(Time.time >= startTime + magneticStartTime)
		{
			if(targetTransform == null)
			{
				Destroy(gameObject);
				return;
			}
			
			// The Slerp fraction grows from 0 to 1 over magneticDuration and is applied to the
			// current position each frame, so the soul closes a growing share of the remaining
			// gap.
			toPosition = Vector3.Slerp(toPosition, targetTransform.position, (Time.time - (startTime + magneticStartTime))/magneticDuration);
		}
		
		this.transform.position = toPosition;
		
		if(this.transform == null)
		{
			Debug.LogError("1. this.transform == null");
			
			if(this.gameObject != null)
			{
				Object.Destroy(this.gameObject);
			}
			return;
		}
		
		if(targetTransform == null)
		{
			Debug.LogError("2. this.targetTransform == null");
			
			if(this.gameObject != null)
			{
				Object.Destroy(this.gameObject);
			}
			return;
		}
		
		if(Vector3.Distance(this.transform.position, targetTransform.position) <= destroyRange)
		{
			if(absorbSound != null)
			{
				SoundManager.kInst.PlaySound(absorbSound, transform.position, Camera.main.transform.position, 1.0f);
			}
			
			// MP is given only if the target still exists and is active.
			if(target != null && target.gameObject.activeSelf)
			{
				target.StartCoroutine(target.ChangeAmbColor(GlobalUtils.g_kManaColor, GlobalUtils.g_fManaColorDuration));
				target.RecoverMP(rewardPoint);
			}
			
			Destroy(gameObject);
		}
	}
	
	public void EffectResume()
	{
		SkillFocusManager.ParticleSystemPlayStateRecursively(transform, true);
		isEffectPause = false;
	}
	
	public void EffectPause()
	{
		SkillFocusManager.ParticleSystemPlayStateRecursively(transform, false);
		// Lets Update skip repeating the pause every frame.
		isEffectPause = true;
	}
}
