/*
 * Moves a heal orb from where it spawns to a target entity, which is the player if none was set,
 * then heals that entity and destroys itself. Start plays the escape sound and spawns the trail
 * particle as a child of the orb. Update first lifts the orb with a decaying upward speed. After
 * magneticStartTime it pulls the orb toward the target and applies the heal once the orb is within
 * destroyRange. During skill focus or game pause, Update stops the particles and skips movement.
 * Update never clears isEffectPause, so only EffectResume restarts the particles.
 */
using UnityEngine;

public class TransferHealEffect : MonoBehaviour {
		public float magneticStartTime;
		public int recoverHp;
		public float floatForce = 4f;
		public float floatDamping = 3f;
		public Transform transferEffect;
		public float magneticDuration = 1.5f;
		public float destroyRange = 0.35f;
		public Transform healEffect;
		public int healEffectPosIdx = 3;
		public AudioClip escapeSound;
		public AudioClip absorbSound;

		[System.NonSerialized]
		public Entity healer = null;
		[System.NonSerialized]
		public Entity target = null;
		private Transform targetTransform;
		private float startTime;
		bool isEffectPause = false;

		void Start () {
			startTime = Time.time;
			if (target == null) {
				target = GameManager.instance.player;
			}
			if (target == null || transferEffect == null) {
				Destroy(gameObject);
				return;
			}
			// Homes on the hit transform when one is set, otherwise on the target's root
			// transform.
			targetTransform = target.hitTransform ? target.hitTransform : target.transform;
			Transform transferEffecttmp = ObjectManager.instance.CreateParticle(transferEffect, transform.position, transform.rotation, transform, false);
			if (transferEffecttmp == null) {
				Destroy (gameObject);
			}
			if (escapeSound != null) {
				SoundManager.kInst.PlaySound (escapeSound, transform.position, Camera.main.transform.position);
			}
		}
		void Update () {

			// 스킬 포커스 연출중이거나 일시정지 상태이면, 여기서 정지한다.
			if (SkillFocusManager.IsFocusing () || GameManager.isPauseGame) {
				// The flag keeps particles from being stopped again on every paused frame.
				if (isEffectPause == false) {
					EffectPause ();
				}
				return;
			}

			Vector3 newPos = transform.position;
			// floatForce is a rising speed that decays and is used up. With the defaults of 4 and
			// 3, the orb rises for about 1.33s and gains about 2.67 units of height.
			if (floatForce > 0f)
			{
				newPos.y += floatForce * Time.deltaTime;
				floatForce -= floatDamping * Time.deltaTime;
			}
			if (Time.time >= startTime + magneticStartTime)
			{
				if(targetTransform==null) {
					Destroy(gameObject);
					return;
				}
				// t grows from 0 to 1 over magneticDuration and Slerp clamps it. Each frame starts
				// from the current position, so the orb closes in faster than linearly and reaches
				// the target at t=1.
				newPos = Vector3.Slerp(newPos, targetTransform.position, (Time.time - (startTime + magneticStartTime)) / magneticDuration);
			}
			transform.position = newPos;

			if (transform == null) {
				Debug.LogError("1. this.transform == null");
				if (gameObject != null) {
					Destroy(gameObject);
				}
				return;
			}

			if (targetTransform == null) {
				Debug.LogError("2. this.targetTransform == null");
				if (gameObject != null) {
					Destroy(gameObject);
				}
				return;
			}

			float distance = Vector3.Distance(transform.position, targetTransform.position);
			if (distance <= destroyRange)
			{
				// 회복!
				if (absorbSound != null) {
					SoundManager.kInst.PlaySound (absorbSound, transform.position, Camera.main.transform.position);
				}
				if (target != null) {
					// effect
					if(target.gameObject.activeSelf) {
						// The EntityBinder below uses the same hit index as this spawn point.
						Transform effect = ObjectManager.instance.CreateParticle(healEffect, target.CalculateHitPosition(healEffectPosIdx), target.transform.rotation, null, true);
						if (effect != null) {
						ParticleAutoDestroy pad = effect.GetComponent<ParticleAutoDestroy>();
						if (pad != null) {
							pad.isSmoothDestroy = false;
						}
						EntityBinder entityBinder = effect.gameObject.AddComponent<EntityBinder>();
						if (entityBinder != null) {
							entityBinder.BindEntity = target;
							entityBinder.hitPos = healEffectPosIdx;
						}
						// The DestroySender calls RemoveEffect on the target when the effect
						// object is destroyed.
						target.AddEffect(effect.gameObject);

						DestroySender ds = effect.gameObject.AddComponent<DestroySender>();
						if(ds){
							ds.AddCaller(target.RemoveEffect);
						}
						}
						// HP 회복
						target.RecoverHP(recoverHp, healer, true);
					}
				}

				// The orb is destroyed on arrival even when an inactive target got no heal.
				Destroy(gameObject);
				return;
			}

		}

		public void  EffectResume(){

			SkillFocusManager.ParticleSystemPlayStateRecursively (this.transform, true);
			isEffectPause = false;

		}

		public  void EffectPause(){

			SkillFocusManager.ParticleSystemPlayStateRecursively (this.transform, false);
			isEffectPause = true;

		}

}
