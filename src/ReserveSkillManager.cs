/*
 * Holds at most one pending skill reservation and fires it by polling. Reservation stores the
 * entity and skill index and shows a mark on the skill button. For a fixed target it also shows a
 * looping alarm effect bound to that target. update retries the skill every half second. The alarm
 * object is created lazily on first access to its properties, and setting ReservedEntity to null
 * hides it.
 */
using UnityEngine;

public class ReserveSkillManager {

	/// <summary>
	/// Countdown to the next fire attempt. It starts at zero, so the first update with a
	/// reservation tries at once, then resets to firePollingTime.
	/// </summary>
	public float firePollingTimeCurrent;
	private float firePollingTime = 0.5f;

	private Entity reservedEntity;

	private GameObject goSkillButtonUI;
	private GameObject skillTargetAlram;
	private EntityBinder skillTargetAlramBinder;


	private GameObject SkillTargetAlram {
		get {
			if(skillTargetAlram == null) {
				CreateSkillTargetAlram();
			}
			return skillTargetAlram;
		}
	}

	private EntityBinder SkillTargetAlramBinder {
		get {
			if(skillTargetAlramBinder == null) {
				CreateSkillTargetAlram();
			}
			return skillTargetAlramBinder;
		}
	}


	public Entity ReservedEntity {

		get {
			return reservedEntity;
		}
		// Only clearing hides and unbinds the alarm; assigning an entity leaves showing it to
		// Reservation and CheckTargetAlram.
		set {
			this.reservedEntity = value;
			
			if(this.reservedEntity == null) {
				this.SkillTargetAlram.SetActive(false);
				this.SkillTargetAlramBinder.BindEntity = null;
			}
		}
	}

	/// <summary>
	/// Builds the alarm once; later calls return while it exists. Color channels come from 0 to 255
	/// settings, so a red value of 255 gives 1.0 and 128 gives about 0.5.
	/// </summary>
	public void CreateSkillTargetAlram() {
		if(skillTargetAlram) {
			return;
		}

		Transform tSkillTargetAlram = ObjectManager.instance.CreateInstance(GameManager.instance.searchingTargetAlram.transform, Vector3.zero, Quaternion.identity, null);

		if(tSkillTargetAlram.particleSystem) {
			float scale = LocalValueFloat.Get(LVKey.SkillTargetConfirmScale);
			SkillFocusManager.ParticleSystemSizeRecursively(tSkillTargetAlram, scale);

			Color color = Color.white;
			color.r = LocalValueInt.Get(LVKey.SkillTargetIndicatorColorRed) / 255f;
			color.g = LocalValueInt.Get(LVKey.SkillTargetIndicatorColorGreen) / 255f;
			color.b = LocalValueInt.Get(LVKey.SkillTargetIndicatorColorBlue) / 255f;

			SkillFocusManager.ParticleSystemColorRecursively(tSkillTargetAlram, color);

			SkillFocusManager.ParticleSystemLoopRecursively(tSkillTargetAlram, true);
		}

		int indicatorLayer = LayerMask.NameToLayer(LocalValueString.Get(LVKey.SkillTargetIndicatorLayer));
		SkillFocusManager.ChangeLayersRecursively(tSkillTargetAlram, indicatorLayer);

		skillTargetAlram = tSkillTargetAlram.gameObject;
		
		skillTargetAlramBinder = skillTargetAlram.AddComponent<EntityBinder>();
		skillTargetAlramBinder.binderRotate = false;
		skillTargetAlramBinder.BindEntity = null;
		skillTargetAlramBinder.hitPos = 2;

		skillTargetAlram.SetActive(false);
	}
	/// <summary>
	/// True only when the reserved entity's DoSkill(0, true) succeeds and the reservation is gone
	/// afterward. An unreserved entity, a failed call or a reservation still set all give false.
	/// </summary>
	public bool CheckFireCondition(Entity checkingEntity) {
		bool ret = false;
		if(IsReserveEntity(checkingEntity)) {

			if(ReservedEntity.DoSkill(0, true)) {
				ret = ReservedEntity == null;
			}
		}
		return ret;
	}

	public void Reservation(Entity targetEntity, GameObject skillButtonUI, int selectSkillIndex = 0) {

		if(ReservedEntity != null) {

			//리즈번 직접 조작을 했으면 current도 초기화
			if(ReservedEntity.GetState == Entity.State.Approach) {
				ReservedEntity.ClearCurrentSkillIndex();
			}


			updateReserveSkillMark(false);
			// Reserving the same entity again turns the reservation off when it has no pending
			// index or the same index. A different index falls through and replaces it.
			if(this.ReservedEntity == targetEntity) {
				if(ReservedEntity.NextSkillIndex == -1 || ReservedEntity.NextSkillIndex == selectSkillIndex) {
					ReservedEntity.NextSkillIndex = -1;
					ReservedEntity = null;
					return;
				}
			}
		}

		goSkillButtonUI = skillButtonUI;

		ReservedEntity = targetEntity;
		ReservedEntity.NextSkillIndex = selectSkillIndex;
		
		updateReserveSkillMark(true);

		// The alarm only tracks entities with FixTarget. Stopping and then playing the particles
		// replays the effect from its start for the new target.
		if(targetEntity.FixTarget) {
			this.SkillTargetAlram.SetActive(true);
			this.SkillTargetAlramBinder.BindEntity = targetEntity.Target;
		
			if(this.SkillTargetAlram.particleSystem) {
				this.SkillTargetAlram.particleSystem.Stop(true);
				this.SkillTargetAlram.particleSystem.Play(true);
			}
		}
	}

	public void ClearReservation(Entity checkingEntity) {
		if(IsReserveEntity(checkingEntity)) {
			updateReserveSkillMark(false);
			// The index is reset before the field is cleared, because once the setter runs
			// ReservedEntity is null and the entity can no longer be reached here.
			this.ReservedEntity.NextSkillIndex = -1;
			if(this.ReservedEntity != null) {
				this.ReservedEntity = null;
			}
		
			this.SkillTargetAlram.SetActive(false);
			this.SkillTargetAlramBinder.BindEntity = null;
		}
	}

	private void updateReserveSkillMark(bool show) {
		if(goSkillButtonUI) {
			// Calls setReserveSkillUI on the button with the flag; skipped when no button is
			// stored or it was destroyed.
			goSkillButtonUI.SendMessage("setReserveSkillUI", show);
		}
	}


	public bool IsReserveEntity(Entity checkingEntity) {
		if(checkingEntity == null) {
			return false;
		}

		if(this.ReservedEntity == null) {
			return false;
		}

		return (this.ReservedEntity == checkingEntity);
	}


	/// <summary>
	/// Like the other overload, but the pending NextSkillIndex must also equal checkSkillIndex.
	/// </summary>
	public bool IsReserveEntity(Entity checkingEntity, int checkSkillIndex) {
		if(checkingEntity == null) {
			return false;
		}

		if(this.ReservedEntity == null) {
			return false;
		}

		if(this.ReservedEntity != checkingEntity) {
			return false;
		}

		if(ReservedEntity.NextSkillIndex != checkSkillIndex) {
			return false;
		}

		return true;
	}

	


	/// <summary>
	/// Keeps the alarm in step with FixTarget. It is shown and rebound when hidden and the target
	/// is fixed, and hidden when the reserved entity no longer fixes a target.
	/// </summary>
	public void CheckTargetAlram() {
		if(!SkillTargetAlram.activeSelf && ReservedEntity && ReservedEntity.FixTarget) {
			this.SkillTargetAlram.SetActive(true);
			this.SkillTargetAlramBinder.BindEntity = this.ReservedEntity.Target;

			if(this.SkillTargetAlram.particleSystem) {
				this.SkillTargetAlram.particleSystem.Stop(true);
				this.SkillTargetAlram.particleSystem.Play(true);
			}
		}

		if(ReservedEntity && !ReservedEntity.FixTarget) {
			this.SkillTargetAlram.SetActive(false);
			this.SkillTargetAlramBinder.BindEntity = null;
		}
	}

	public void update() {
		if(GameManager.g_eGameMode == eGAMEMODE.Wave) {
			if(GameManager.instance.IsWaitForNextWave) {
				return;
			}
		}
		if(GameManager.instance.globalCoolRemainTime > 0f) {
			return;
		}

		CheckTargetAlram();

		if(ReservedEntity == null) {
			return;
		}

		// At 60 frames per second deltaTime is about 0.0167, so with firePollingTime 0.5 about 30
		// frames pass between attempts.
		this.firePollingTimeCurrent -= Time.deltaTime;
		if(this.firePollingTimeCurrent > 0f) {
			return;
		}

		this.firePollingTimeCurrent = this.firePollingTime;

		// 발도일 때는 flush 하지 않는다.
		if(ReservedEntity == GameManager.instance.player) {
			this.ReservedEntity.DoNextSkill();
			return;
		}

		// Other entities try skill 0 without the flag that CheckFireCondition passes. The
		// reservation is cleared here only after a successful ActiveToggle skill; other skill
		// types keep it as far as this method goes.
		if(ReservedEntity.DoSkill(0, false) && ReservedEntity != null && ReservedEntity.GetSkillType(0) == SkillType.ActiveToggle) {
			this.ClearReservation(this.ReservedEntity);
		}
	}
}
