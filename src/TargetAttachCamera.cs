/*
 * Positions and orients a follow camera every frame. It chooses a look-at point from a single
 * target entity, from the player's troop group, or from the enemy group, and places the camera
 * behind that point along its rotation at the current zoom distance. Zoom changes drive pitch and
 * fog distances: SetZoom clamps the zoom, updates the pitch, and rescales fog and the far clip
 * planes, which keeps those three in step. Coroutines animate the intro zoom and yaw, skill-focus
 * zooms and a two-target focus shot, and random or curve-driven shakes are added on top of the
 * computed position. The last zoom is saved to and loaded from a per-user JSON text file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using Boomlagoon.JSON;

public class TargetAttachCamera : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, assigned in Awake and set to null again in OnDestroy, so kInst is null
	/// before Awake and after destruction.
	/// </summary>
	private static TargetAttachCamera Instance;
	public static TargetAttachCamera kInst
	{
		get
		{
			return Instance;
		}
	}

	/// <summary>
	/// While true, Update does nothing, so FocusTarget can drive the transform and field of view
	/// without Target overwriting them each frame.
	/// </summary>
	protected bool _TriggerOn;
	public bool TriggerOn
	{
		get
		{
			return _TriggerOn;
		}
		set
		{
			_TriggerOn = value;
		}
	}

	[Serializable]
	public class CamTarget
	{
		public Transform target;
		public Vector3 tagetOffset = new Vector3(0.0f, 0.0f, -0.5f);
		public Vector3 offset = new Vector3(0.0f, 5.0f, -5.0f);
	}

	/// <summary>
	/// Field-of-view limits and SmoothDamp settings for Zoom; __fVelocity is passed by ref, so the
	/// damping velocity carries over between calls.
	/// </summary>
	[Serializable]
	public class CamZoom
	{
		public float __fZoom_In_Min = 60.0f;
		public float __fZoom_Out_Max = 80.0f;
		public float __fVelocity = 0.5f;
		public float __fSmoothTime = 1.0f;
		public float __fMaxSpeed = Mathf.Infinity;

		public float __fWaitZoomTime = 2.0f;

		protected bool bWaitZoom = false;
		protected float fCurWaitZoomTime = 0.0f;

		public bool WaitZoom
		{
			get
			{
				return bWaitZoom;
			}

			set
			{
				bWaitZoom = value;
			}
		}

		public float CurWaitZoomTime
		{
			get
			{
				return fCurWaitZoomTime;
			}

			set
			{
				fCurWaitZoomTime = value;
			}
		}
	}

	/// <summary>
	/// Value type, so any copy such as the one getPitch returns can be changed without touching the
	/// stored field.
	/// </summary>
	[Serializable]
	public struct Pitch
	{
		public float current;
		public float min;
		public float max;

		public Pitch(float min, float current, float max)
		{
			this.min = min;
			this.current = current;
			this.max = max;
		}

		public void SetCurrent(float current)
		{
			this.current = current;
		}
	}

	public CamTarget _CamTarget;
	public CamZoom _CamZoom;

	public bool focusTarget;

	private eGAMEMODE eGameMode_;
	private BGAsset bgAsset;
	private TimeHelper m_kDelayTimer;
	private bool m_bRotateFlag;
	private float m_fOldZoom;
	private float SkillZoom_Backup;

	/// <summary>
	/// Arguments are (min, current, max), so each mode starts at its maximum pitch until
	/// updatePitch recomputes current from the zoom.
	/// </summary>
	public Pitch pitchForDungeon = new Pitch(25.0f, 35.0f, 35.0f);
	public Pitch pitchForWave = new Pitch(30.0f, 50.0f, 50.0f);
	public Pitch pitchForOther = new Pitch(15.0f, 25.0f, 25.0f);

	public float MaxZoomForDungeon = 18.0f;
	public float MaxZoomForWave = 30.0f;
	public float MaxZoomForOther = 18.0f;

	/// <summary>
	/// Intro shares the dungeon pitch, and every unlisted mode uses pitchForOther; the struct is
	/// returned by value.
	/// </summary>
	private Pitch getPitch
	{
		get
		{
			switch (eGameMode_)
			{
				case eGAMEMODE.Dungeon:
				case eGAMEMODE.Intro:
					return pitchForDungeon;
				case eGAMEMODE.Wave:
					return pitchForWave;
				default:
					return pitchForOther;
			}
		}
	}

	public float MinPitch
	{
		get
		{
			return getPitch.min;
		}
	}

	public float MaxPitch
	{
		get
		{
			return getPitch.max;
		}
	}

	public float CurrentPitch
	{
		get
		{
			return getPitch.current;
		}
		// Writes straight to the chosen field, because calling SetCurrent on the copy from
		// getPitch would be lost.
		set
		{
			switch (eGameMode_)
			{
				case eGAMEMODE.Dungeon:
				case eGAMEMODE.Intro:
					pitchForDungeon.SetCurrent(value);
					break;
				case eGAMEMODE.Wave:
					pitchForWave.SetCurrent(value);
					break;
				default:
					pitchForOther.SetCurrent(value);
					break;
			}
		}
	}

	/// <summary>
	/// Unlike getPitch, Intro is not grouped with Dungeon here, so Intro falls through to
	/// MaxZoomForOther.
	/// </summary>
	private float MaxZoom
	{
		get
		{
			switch (eGameMode_)
			{
				case eGAMEMODE.Dungeon:
					return MaxZoomForDungeon;
				case eGAMEMODE.Wave:
					return MaxZoomForWave;
				default:
					return MaxZoomForOther;
			}
		}
	}

	public float m_fYaw = 90.0f;
	public float m_fZoom = 6.0f;
	
	private float m_fLoadZoom = 12.0f;
	private float m_fMinZoom = 4.0f;

	/// <summary>
	/// Starts true, so user zoom and zoom-based look-at switching stay off until the first
	/// ProcessZoom completes and clears it.
	/// </summary>
	private bool isZooming = true;
	/// <summary>
	/// Makes the first positioning frame snap to the target instead of blending from prevTargetPos,
	/// which starts at the origin.
	/// </summary>
	private bool bOneTimeInterpolationSkipFlag = true;
	private Vector3 vCameraOffset = new Vector3(0.0f, 0.0f, 0.0f);

	private int m_iRotateDelayTime = 300;

	/// <summary>
	/// Per-frame smoothing state: the look-at point and the extra offset used in the previous
	/// frame.
	/// </summary>
	private Vector3 prevTargetPos = Vector3.zero;
	private Vector3 prevOffset = Vector3.zero;

	[System.NonSerialized]
	public bool m_bEnableRotate = true;

	private bool m_bDisableRotate = true;

	#region SkillFocus
	/// <summary>
	/// Replaced in Awake by the locally stored value, so this initializer applies only if that
	/// lookup is never reached.
	/// </summary>
	private float zoomSkillFocus = 14.0f;
	private float zoomDurationSkillFocusIn = 0.2f;
	private float zoomDurationSkillFocusOut = 0.5f;
	#endregion

	public float focusDelayTime = 0.5f;
	public float focusInTime = 0.8f;
	public float focusWaitTime = 0.4f;
	public float focusOutTime = 0.8f;
	public float focusZoomFOV = 50.0f;
	public float focusZoomDistance = 14.0f;
	public float focusTargetDistanceMin = 15.0f;
	public float focusTargetDistanceMax = 50.0f;

	#region LookAtType

	public enum LookAtType
	{
		None = 0,
		TargetEntity = 1,
		TroopCenter = 2,
		BattleCenter = 3,
	}

	/// <summary>
	/// Either flag makes lookAtType report TargetEntity regardless of lookAtType_; the first is set
	/// by SetZoom, the second by ForcedLookAtTypeTarget.
	/// </summary>
	private bool fixedLookAtTypeTargetEntity_by_Zoom;
	private bool forcedLookAtTypeTarget;

	/// <summary>
	/// The stored choice, returned only when neither override flag is set.
	/// </summary>
	[NonSerialized]
	private LookAtType lookAtType_ = LookAtType.BattleCenter;
	public LookAtType lookAtType
	{
		get
		{
			if (forcedLookAtTypeTarget)
			{
				return LookAtType.TargetEntity;
			}
			if (fixedLookAtTypeTargetEntity_by_Zoom)
			{
				return LookAtType.TargetEntity;
			}
			return lookAtType_;
		}
		set
		{
			lookAtType_ = value;
		}
	}

	private bool firstStart = true;
	private bool skipTroopsRelocationMode = true;
	public bool SkipTroopsRelocationMode
	{
		set
		{
			skipTroopsRelocationMode = value;
		}
	}
	/// <summary>
	/// Chooses between own troops (true) and enemy troops (false) for BattleCenter. In relocation
	/// mode it clears firstStart and returns the inverse of skipTroopsRelocationMode; outside it,
	/// FarAway forces true, and otherwise firstStart stays true until relocation mode is first
	/// seen.
	/// </summary>
	private bool IsTroopCenter_inBattleCenter()
	{
		if ((bool)GameManager.instance && GameManager.instance.TroopsRelocationMode)
		{
			if (firstStart == true)
			{
				firstStart = false;
			}
			if (skipTroopsRelocationMode == true)
			{
				return false;
			}
			return true;
		}
		if (FarAway == true)
		{
			return true;
		}
		return firstStart;
	}

	/// <summary>
	/// Zoom may flip the look-at type only in Dungeon mode, outside tool mode, while no zoom
	/// animation runs and no forced target is set.
	/// </summary>
	private bool EnableChangingLookAtTypeAccordingToZoom
	{
		get
		{
			if (GameFramework.IsToolMode)
			{
				return false;
			}
			if (isZooming)
			{
				return false;
			}
			if (eGameMode_ != eGAMEMODE.Dungeon)
			{
				return false;
			}
			if (forcedLookAtTypeTarget)
			{
				return false;
			}
			return true;
		}
	}

	#endregion

	/// <summary>
	/// Fractions of the farthest-pair distance at which the group look-at point sits, measured from
	/// one end of the pair; the diagonal angles are in degrees, and FAR_WAY_DISTANCE is compared
	/// against the enemy pair's distance.
	/// </summary>
	private static readonly float CENTER_OFFSET_RATE_DEFAULT = 0.5f;
	private static readonly float CENTER_OFFSET_RATE_RELOCATION_MODE = 0.4f;
	private static readonly float CENTER_OFFSET_DIAGONAl_ANGLE_MIN = 120.0f;
	private static readonly float CENTER_OFFSET_DIAGONAl_ANGLE_MAX = 170.0f;
	private static readonly float CENTER_OFFSET_MyTroopsPosistion = 0.2f;
	public float CENTER_OFFSET_RATE_DIAGONAl = 0.9f;
	private static readonly float FAR_WAY_DISTANCE = 30.0f;

	/// <summary>
	/// Start of a blend toward a new look-at point; Vector3.zero means no blend is pending.
	/// </summary>
	private Vector3 lastLookAtTypeTargetPos = Vector3.zero;

	/// <summary>
	/// Registers the singleton before any Start runs, so other components can reach kInst during
	/// their own Start.
	/// </summary>
	void Awake()
	{
		Instance = this;
		zoomSkillFocus = LocalValueFloat.Get(LVKey.SkillFocusZoom);
	}

	/// <summary>
	/// Recomputes the zoom and pitch ranges for the new mode and resets fog to the background's
	/// base distances; it relies on bgAsset having been assigned in Start.
	/// </summary>
	public void setGameMode(eGAMEMODE eGameMode)
	{
		eGameMode_ = eGameMode;
		zoomRange = MaxZoom - m_fMinZoom;
		pitchRange = MaxPitch - MinPitch;
		SetEnvironmentFromFog(bgAsset.fogNear, bgAsset.fogFar);
	}

	//에디터 동작때는 터치로 줌 인아웃이 되었지만 이제는 되지 않게 됨.
	float zoomRange;
	float pitchRange;
	/// <summary>
	/// Finds the scene's BGAsset or builds one with default fog distances, where Intro gets a
	/// shorter far distance (55 against 80).
	/// </summary>
	void Start()
	{
		bgAsset = GameObject.FindObjectOfType<BGAsset>();
		if (bgAsset == null)
		{
			MGDebug.LogWarning(eLogType.System, "Not Found BGAsset Type! So create");
			bgAsset = new BGAsset();
			bgAsset.fogOffset = 20.0f;

			if (GameManager.g_eGameMode == eGAMEMODE.Intro)
			{
				bgAsset.fogNear = 35.0f;
				bgAsset.fogFar = 55.0f;
			}
			else
			{
				bgAsset.fogNear = 35.0f;
				bgAsset.fogFar = 80.0f;
			}
		}

		// The ranges are taken here from the game mode current at Start, and setGameMode
		// recomputes them for the new mode.
		zoomRange = MaxZoom - m_fMinZoom;
		pitchRange = MaxPitch - MinPitch;

		// Matching m_fOldZoom to the current zoom means the first SetZoom updates pitch only if
		// the zoom actually changes; the ranges above must be set first, because updatePitch
		// divides by zoomRange.
		m_fOldZoom = m_fZoom;
		LoadZoomData();
		updatePitch();

		if (GameFramework.IsToolMode)
		{
			startCameraAction();
		}
	}


	/// <summary>
	/// Maps zoom linearly onto pitch: in Dungeon with zoom 11, ZoomRate is 0.5 and pitch becomes 10
	/// * 0.5 + 25 = 30, so zooming out tilts the camera down more steeply.
	/// </summary>
	private void updatePitch()
	{
		CurrentPitch = pitchRange * ZoomRate + MinPitch;
	}

	private float zoomRateOld = 0.0f;

	/// <summary>
	/// 0~1
	/// </summary>
	private float ZoomRate
	{
		get
		{
			// Simplifies to (m_fZoom - m_fMinZoom) / zoomRange. Dungeon example: (14 - (18 - 11))
			// / 14 = 0.5, with 0 at minimum zoom and 1 at maximum.
			float mod = (zoomRange - (MaxZoom - m_fZoom)) / zoomRange;
			return mod;
		}
	}

	/// <summary>
	/// Intro zoom is not persisted, so a saved value from a normal mode is kept.
	/// </summary>
	void OnDestroy()
	{
		if (eGameMode_ != eGAMEMODE.Intro)
			SaveZoomData();

		Instance = null;
	}

	/// <summary>
	/// Order matters: zoom first, so positioning uses the new distance, then shakes are added to
	/// the freshly computed position. Because Target reassigns the position every frame, shake
	/// offsets do not accumulate.
	/// </summary>
	void Update()
	{
		if (_TriggerOn == false)
		{
			ActionZoom();
			Target(_CamTarget);

			UpdateWaveformToShock();
			UpdateShock();
		}
	}

	private Transform nextTarget;
	/// <summary>
	/// The first target is taken at once; later ones wait in nextTarget until Target_Entity has
	/// blended to them, and a second call before that overwrites the pending one.
	/// </summary>
	public void SetTarget(Transform target)
	{
		if (_CamTarget.target == null)
			_CamTarget.target = target;
		else
			nextTarget = target;
	}

	/// <summary>
	/// A None look-at type matches no case, which leaves the camera where it is.
	/// </summary>
	public void Target(CamTarget _CamTarget)
	{
		if (_CamTarget == null || _CamTarget.target == null)
			return;

		if (GameFramework.IsToolMode || forcedLookAtTypeTarget == true)
		{
			Target_Entity(_CamTarget);
			return;
		}
		switch (lookAtType)
		{
			case LookAtType.TargetEntity:
				Target_Entity(_CamTarget);
				break;
			case LookAtType.TroopCenter:
			case LookAtType.BattleCenter:
				Target_TroopCenter_BattleCenter(_CamTarget);
				break;
		}
	}

	/// <summary>
	/// Defocusing after a skill focus uses the slower rate of 2; every look-at type otherwise uses
	/// 4.
	/// </summary>
	private float getInterpolationSpeed(LookAtType _lookAtType)
	{
		if (isDefocusTime == true)
		{
			return 2.0f;
		}
		switch (_lookAtType)
		{
			case LookAtType.None:
				return 4.0f;
			case LookAtType.TargetEntity:
				return 4.0f;
			case LookAtType.TroopCenter:
				return 4.0f;
			case LookAtType.BattleCenter:
				return 4.0f;
		}
		return 4.0f;
	}

	/// <summary>
	/// Eases from the stored start toward the live point by deltaTime * 4 per frame, about 0.067 at
	/// 60 fps. Once within 0.01 it clears the start to zero, which stops the callers from blending
	/// again.
	/// </summary>
	private Vector3 interpolationTargetPos(Vector3 targetPos)
	{
		if (Vector3.Distance(lastLookAtTypeTargetPos, targetPos) < 0.01f)
		{
			lastLookAtTypeTargetPos = Vector3.zero;
			return targetPos;
		}

		float lerpValue = Mathf.Min(Time.deltaTime * getInterpolationSpeed(LookAtType.None), 1.0f);
		targetPos = Vector3.Lerp(lastLookAtTypeTargetPos, targetPos, lerpValue);
		lastLookAtTypeTargetPos = targetPos;
		return targetPos;
	}

	/// <summary>
	/// Follows one transform, or the pending nextTarget, whose position getTargetPosistion already
	/// returns.
	/// </summary>
	void Target_Entity(CamTarget _CamTarget)
	{
		Vector3 targetPos = getTargetPosistion(LookAtType.TargetEntity);
		if (lastLookAtTypeTargetPos != Vector3.zero)
		{
			targetPos = interpolationTargetPos(targetPos);
		}
		Vector3 cameraOffset = Target_common(targetPos);

		if (bOneTimeInterpolationSkipFlag == true)
		{
			bOneTimeInterpolationSkipFlag = false;
			transform.position = targetPos+cameraOffset;
		}
		else
		{
			// Eases from last frame's point toward the new target; once a frame's step is under
			// 0.01, the pending target becomes the current one.
			if (nextTarget != null)
			{
				float lerpValue = Mathf.Min(Time.deltaTime * getInterpolationSpeed(LookAtType.TargetEntity), 1.0f);
				targetPos = Vector3.Lerp(prevTargetPos, targetPos, lerpValue);
				transform.position = targetPos + cameraOffset;
				if(Vector3.Distance(prevTargetPos, targetPos) < 0.01f)
				{
					this._CamTarget.target = nextTarget;
					nextTarget = null;
				}
			}
			else
			{
				transform.position = targetPos + cameraOffset;
			}
		}

		prevTargetPos = targetPos;
	}

	/// <summary>
	/// Group look-at points move as troops move, so they are always eased from prevTargetPos
	/// instead of snapped.
	/// </summary>
	void Target_TroopCenter_BattleCenter(CamTarget _CamTarget)
	{
		Vector3 targetPos = getTargetPosistion(lookAtType);
		if (lastLookAtTypeTargetPos != Vector3.zero)
		{
			targetPos = interpolationTargetPos(targetPos);
		}
		Vector3 cameraOffset = Target_common(targetPos);

		if (bOneTimeInterpolationSkipFlag == true)
		{
			bOneTimeInterpolationSkipFlag = false;
			transform.position = targetPos + cameraOffset;
		}
		else
		{
			float interpolationSpeed = getInterpolationSpeed(lookAtType);
			float lerpValue = Mathf.Min(Time.deltaTime * interpolationSpeed, 1.0f);
			targetPos = Vector3.Lerp(prevTargetPos, targetPos, lerpValue);
			transform.position = targetPos + cameraOffset;
		}

		prevTargetPos = targetPos;
	}

	/// <summary>
	/// Sets the rotation from pitch and yaw and returns the camera's offset from the look-at point,
	/// which is zoom distance backwards along the rotation plus a smoothed extra offset.
	/// </summary>
	Vector3 Target_common(Vector3 targetPos)
	{
		transform.rotation = Quaternion.Euler(CurrentPitch, m_fYaw, 0.0f);
		Vector3 v3CameraOffset = vCameraOffset;
		// Near minimum zoom (for example 6 or less with a minimum of 4) the camera lifts 1.4
		// units; otherwise 0.7 units plus a 3-unit horizontal push toward m_kOffsetTarget, when
		// one is set.
		if (m_fZoom <= m_fMinZoom + 2.0f)
		{
			v3CameraOffset.y = 1.4f;
		}
		else
		{
			v3CameraOffset.y = 0.7f;
			Vector3 v3 = Vector3.zero;

			if (m_kOffsetTarget != null)
			{
				v3 = (m_kOffsetTarget.position - targetPos).normalized;
				v3.y = 0.0f;
				v3 *= 3.0f;
			}

			v3CameraOffset = v3CameraOffset + v3;
		}
		// Lerps the extra offset at deltaTime * 2 per frame, so switching between the two cases
		// glides rather than jumps.
		Vector3 slerpOffset = Vector3.Lerp(prevOffset, v3CameraOffset, Mathf.Min(Time.deltaTime * 2.0f, 1.0f));
		prevOffset = slerpOffset;

		// The local (0, 0, -zoom) vector rotated into world space puts the camera behind the point
		// along its own view direction.
		Vector3 cameraOffset = transform.rotation * new Vector3(0.0f, 0.0f, -m_fZoom) + slerpOffset;
		return cameraOffset;
	}

	/// <summary>
	/// Null, inactive, dead, stunned or frozen entities are left out of every group-position
	/// calculation.
	/// </summary>
	private static bool isSkipEntity(Entity target)
	{
		if (target == null)
		{
			return true;
		}
		if (target.gameObject.activeSelf == false)
		{
			return true;
		}
		if (target.IsDead == true)
		{
			return true;
		}
		if (target.Stun == true)
		{
			return true;
		}
		if (target.Freeze == true)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Set by getMobTroopsPosistion when the enemy pair is more than 30 apart, after which
	/// BattleCenter uses own troops.
	/// </summary>
	private bool FarAway = false;

	/// <summary>
	/// Among the control target and its friends, returns the one farthest from targetEntity,
	/// skipping targetEntity and unusable entities. It returns null unless some entity beats the
	/// distance passed in, and it writes the winning distance back through the ref parameter.
	/// </summary>
	private static Entity getFarEntityIntroops(Entity targetEntity, ref float farthestDistance)
	{
		float distance = 0.0f;
		Entity farthestEntity = null;

		Entity controlTarget = GameManager.instance.GetControlTarget();
		if (targetEntity != controlTarget && isSkipEntity(controlTarget) == false)
		{
			distance = targetEntity.ComputeDistance(controlTarget);
			if (farthestDistance < distance)
			{
				farthestDistance = distance;
				farthestEntity = controlTarget;
			}
		}

		if (controlTarget.m_friends != null)
		{
			for (int i = 0, iCount = controlTarget.m_friends.Count; i < iCount; ++i)
			{
				Entity elem = controlTarget.m_friends[i];

				if (targetEntity == elem)
				{
					continue;
				}
				if (isSkipEntity(elem))
				{
					continue;
				}
				distance = targetEntity.ComputeDistance(elem);
				if (farthestDistance < distance)
				{
					farthestDistance = distance;
					farthestEntity = elem;
				}
			}
		}
		return farthestEntity;
	}

	/// <summary>
	/// Estimates the span of own troops with two farthest searches: first the member farthest from
	/// the control target, then the member farthest from that one. Without a control target it
	/// falls back to the player or the origin.
	/// </summary>
	Vector3 getMyTroopsPosistion()
	{
		Vector3 posistion = Vector3.zero;

		Entity controlTarget = GameManager.instance.GetControlTarget();
		if (controlTarget)
		{
			if (controlTarget.m_friends != null)
			{
				float farthestDistance = 0.0f;
				Entity farFirstEntity = getFarEntityIntroops(controlTarget, ref farthestDistance);

				Entity farSecondEntity = null;
				if (farFirstEntity)
				{
					farthestDistance = 0.0f;
					farSecondEntity = getFarEntityIntroops(farFirstEntity, ref farthestDistance);
				}

				if (farFirstEntity && farSecondEntity)
				{
					// If the first end faces toward the second (angle under 90 degrees), the ends
					// are swapped, so the offset is always measured from a fixed side of the
					// formation.
					Vector3 dic = farSecondEntity.transform.position - farFirstEntity.transform.position;
					float angle = Vector3.Angle(farFirstEntity.transform.forward, dic);
					if (angle >= 90.0f)
					{
					}
					else
					{
						Entity tempEntity = farFirstEntity;
						farFirstEntity = farSecondEntity;
						farSecondEntity = tempEntity;
					}

					Vector3 offset = (farSecondEntity.transform.position - farFirstEntity.transform.position).normalized;

					// The point sits 20 percent along the span from the chosen end: a 20-unit span
					// puts it 4 units in.
					float centerOffset = farthestDistance * CENTER_OFFSET_MyTroopsPosistion;
					posistion = farFirstEntity.transform.position + (offset * centerOffset);
				}
				else
				{
					posistion = controlTarget.transform.position;
				}
			}
			else
			{
				posistion = controlTarget.transform.position;
			}
		}
		else
		{
			posistion = GameManager.instance.player ? GameManager.instance.player.transform.position : Vector3.zero;
		}
		return posistion;
	}

	/// <summary>
	/// Same two-pass span search over all usable entities; it needs at least two of them, so the
	/// early loop stops at the second and otherwise falls back to the single entity, the player or
	/// the origin.
	/// </summary>
	private Vector3 getMobTroopsPosistion()
	{
		Vector3 posistion = Vector3.zero;

		bool hasCount = false;
		Entity firstEntity = null;
		List<Entity> entities = GameManager.instance.FindEntities();
		if (entities != null)
		{
			foreach (Entity elem in entities)
			{
				if (isSkipEntity(elem))
				{
					continue;
				}
				if (firstEntity == null)
				{
					firstEntity = elem;
				}
				else
				{
					hasCount = true;
					break;
				}
			}
		}
		if (hasCount)
		{
			float farthestDistance = 0.0f;
			Entity farFirstEntity = getFarEntityMobs(firstEntity, ref farthestDistance);

			Entity farSecondEntity = null;
			if (farFirstEntity)
			{
				farthestDistance = 0.0f;
				farSecondEntity = getFarEntityMobs(farFirstEntity, ref farthestDistance);
			}

			if (farFirstEntity && farSecondEntity)
			{
				// 0.5 puts the point at the middle of the pair; relocation mode uses 0.4 from the
				// end chosen by the same facing swap as for own troops.
				float centerRate = CENTER_OFFSET_RATE_DEFAULT;
				if (GameManager.instance.TroopsRelocationMode)
				{
					Vector3 dic = farSecondEntity.transform.position - farFirstEntity.transform.position;
					float angle = Vector3.Angle(farFirstEntity.transform.forward, dic);
					if (angle >= 90.0f)
					{
					}
					else
					{
						Entity tempEntity = farFirstEntity;
						farFirstEntity = farSecondEntity;
						farSecondEntity = tempEntity;
					}

					centerRate = CENTER_OFFSET_RATE_RELOCATION_MODE;
				}
				else
				{
					/*캐릭터 시야에 보이는 부대들이 1자로 늘어서 있으면 그 중심점으로 카메라 시점을 잡는다. 
					늘어서 있지 않고 대각선으로 배치되어 있으면 양 끝쪽의 절반 정도 되는 위치로 카메라 시점을 당겨온다.
					 */
					Vector3 controlTargetDir = transform.forward;
					Vector3 troopDir = farSecondEntity.transform.position - farFirstEntity.transform.position;

					controlTargetDir.y = 0.0f;
					troopDir.y = 0.0f;

					Vector3 controlTargetDirN = controlTargetDir.normalized;
					Vector3 troopDirN = troopDir.normalized;
					float angle = Vector3.Angle(controlTargetDirN, troopDirN);
					// When the enemy line runs almost back toward the camera (flattened angle
					// strictly between 120 and 170 degrees), the point moves to 0.9 of the span.
					if (CENTER_OFFSET_DIAGONAl_ANGLE_MIN < angle && angle < CENTER_OFFSET_DIAGONAl_ANGLE_MAX)
					{
						centerRate = CENTER_OFFSET_RATE_DIAGONAl;
					}
				}

				Vector3 offset = (farSecondEntity.transform.position - farFirstEntity.transform.position).normalized;

				// Example: a 40-unit span at rate 0.5 gives a point 20 units from the first end,
				// and 40 is over 30, so FarAway becomes true below.
				float centerOffset = farthestDistance * centerRate;
				posistion = farFirstEntity.transform.position + (offset * centerOffset);

				FarAway = farthestDistance > FAR_WAY_DISTANCE;
			}
			else
			{
				posistion = firstEntity.transform.position;
			}
		}
		else
		{
			if (firstEntity != null)
				posistion = firstEntity.transform.position;
			else
				posistion = GameManager.instance.player ? GameManager.instance.player.transform.position : Vector3.zero;
		}

		return posistion;
	}

	/// <summary>
	/// Same rule as getFarEntityIntroops, but it searches every entity from FindEntities.
	/// </summary>
	static private Entity getFarEntityMobs(Entity targetEntity, ref float farthestDistance)
	{
		float distance = 0.0f;
		Entity farthestEntity = null;

		List<Entity> entities = GameManager.instance.FindEntities();
		foreach (Entity elem in entities)
		{
			if (isSkipEntity(elem))
			{
				continue;
			}
			if (targetEntity != elem)
			{
				distance = targetEntity.ComputeDistance(elem);
				if (farthestDistance < distance)
				{
					farthestDistance = distance;
					farthestEntity = elem;
				}
			}
		}
		return farthestEntity;
	}

	/// <summary>
	/// A None type returns the origin.
	/// </summary>
	private Vector3 getTargetPosistion(LookAtType lookAtType)
	{
		Vector3 posistion = Vector3.zero;

		switch (lookAtType)
		{
			case LookAtType.TargetEntity:
				posistion = nextTarget == null ? _CamTarget.target.position : nextTarget.position;
				break;
			case LookAtType.TroopCenter:
				posistion = getMyTroopsPosistion();
				break;
			case LookAtType.BattleCenter:
				if (IsTroopCenter_inBattleCenter())
				{
					posistion = getMyTroopsPosistion();
				}
				else
				{
					posistion = getMobTroopsPosistion();
				}
				break;
		}
		return posistion;
	}

	/// <summary>
	/// Mouse-wheel movement times 200 is the zoom input, zero in Intro. Holding the left button
	/// longer than m_iRotateDelayTime turns mouse motion into yaw and pitch at 20 degrees per axis
	/// unit, and only while the option value is 1, m_bEnableRotate is true and m_bDisableRotate is
	/// false.
	/// </summary>
	float getZoomDistanceEditor()
	{
		if (eGameMode_ == eGAMEMODE.Intro)
		{
			return 0.0f;
		}

		float zoomDistance = Input.GetAxis("Mouse ScrollWheel") * 200.0f;

		if (m_bDisableRotate == false && RecvGlobalValue.g_iOptionCameraRotate == 1 && m_bEnableRotate == true)
		{
			if (m_kDelayTimer == null)
			{
				m_kDelayTimer = new TimeHelper(true, true);
			}

			if (Input.GetMouseButton(0))
			{
				if (m_bRotateFlag == false)
				{
					m_bRotateFlag = true;
					m_kDelayTimer.Reset();
				}
				else if (m_kDelayTimer.GetElapsedTimeInt() > m_iRotateDelayTime)
				{
					m_fYaw = m_fYaw + (Input.GetAxis("Mouse X") * 20.0f);

					CurrentPitch = CurrentPitch - (Input.GetAxis("Mouse Y") * 20.0f);
					CurrentPitch = ClampAngle(CurrentPitch, MinPitch, MaxPitch);
				}
			}
			else
			{
				m_bRotateFlag = false;
			}
		}

		return zoomDistance;
	}

	float newZoomDistance;
	float oldZoomDistance;
	/// <summary>
	/// Two touches give a pinch measured as the pixel distance between them, and one touch held
	/// past the delay rotates. Yaw adds the touch's horizontal pixel delta, while pitch subtracts
	/// the vertical delta and is clamped to the mode's range.
	/// </summary>
	float getZoomDistanceDevice()
	{
		float zoomDistance = 0.0f;

		if (Input.touchCount > 1)
			newZoomDistance = Vector2.Distance(Input.GetTouch(1).position, Input.GetTouch(0).position);
		else
			newZoomDistance = 0.0f;

		if (m_bDisableRotate == false && RecvGlobalValue.g_iOptionCameraRotate == 1 && m_bEnableRotate == true)
		{
			if (m_kDelayTimer == null)
			{
				m_kDelayTimer = new TimeHelper(true, true);
			}

			if (Input.touchCount == 1)
			{
				if (m_bRotateFlag == false)
				{
					m_bRotateFlag = true;
					m_kDelayTimer.Reset();
				}

				if (m_kDelayTimer.GetElapsedTimeInt() > m_iRotateDelayTime)
				{
					m_fYaw = m_fYaw + Input.GetTouch(0).deltaPosition.x;

					CurrentPitch = CurrentPitch - Input.GetTouch(0).deltaPosition.y;
					CurrentPitch = ClampAngle(CurrentPitch, MinPitch, MaxPitch);
				}
			}
			else
			{
				m_bRotateFlag = false;
			}
		}

		// oldZoomDistance is zero on the first frame of a pinch, so that frame yields no zoom
		// instead of jumping by the whole finger distance.
		if (zoomDistance == 0.0f && newZoomDistance != 0.0f && oldZoomDistance != 0.0f)
			zoomDistance = newZoomDistance - oldZoomDistance;

		oldZoomDistance = newZoomDistance;
		return zoomDistance;
	}

	/// <summary>
	/// Applies pinch zoom only after the intro zoom has finished and never in Intro.
	/// </summary>
	void ActionZoom()
	{
		if (isZooming == true)
		{
			return;
		}

		if (eGameMode_ == eGAMEMODE.Intro)
		{
			return;
		}

		float zoomDistance = 0.0f;

		zoomDistance = getZoomDistanceDevice();
		
		// Spreading the fingers zooms in: a 30-pixel spread at deltaTime 0.016 lowers the zoom by
		// 30 * 0.016 * 2 = 0.96.
		SetZoom(m_fZoom - (zoomDistance * Time.deltaTime * 2.0f));
	}

	/// <summary>
	/// Single entry point for zoom changes, used by pinch input and by ProcessZoom. It keeps the
	/// zoom within [m_fMinZoom, MaxZoom] and keeps pitch and fog in step with it.
	/// </summary>
	void SetZoom(float zoom)
	{
		m_fZoom = zoom;

		if (m_fZoom < m_fMinZoom)
		{
			m_fZoom = m_fMinZoom;
		}

		if (m_fZoom > MaxZoom)
		{
			m_fZoom = MaxZoom;
		}

		// Below 12 the view locks onto the target entity. On each crossing, the old look-at point
		// is stored first, before the flag changes, so the switch is eased by
		// interpolationTargetPos instead of cutting.
		if (EnableChangingLookAtTypeAccordingToZoom == true)
		{
			if (m_fZoom < 12.0f)
			{
				if (fixedLookAtTypeTargetEntity_by_Zoom != true)
				{
					lastLookAtTypeTargetPos = getTargetPosistion(lookAtType);
				}
				fixedLookAtTypeTargetEntity_by_Zoom = true;
			}
			else
			{
				if (fixedLookAtTypeTargetEntity_by_Zoom == true)
				{
					lastLookAtTypeTargetPos = getTargetPosistion(lookAtType);
				}
				fixedLookAtTypeTargetEntity_by_Zoom = false;
			}
		}

		// Pitch is recomputed only on a real change, which leaves drag-set pitch alone until the
		// zoom moves again.
		if (m_fOldZoom != m_fZoom)
		{
			updatePitch();
			m_fOldZoom = m_fZoom;
		}
		UpdateEnvironmentFromFog();
	}

	/// <summary>
	/// Pushes fog out by fogOffset times ZoomRate; with offset 20 at rate 0.5, both distances grow
	/// by 10. The cached zoomRateOld skips the work when the rate has not changed.
	/// </summary>
	public void UpdateEnvironmentFromFog()
	{
		if (eGameMode_ == eGAMEMODE.Intro)
		{
			return;
		}

		if (zoomRateOld != ZoomRate)
		{
			zoomRateOld = ZoomRate;

			float zoomModifier = bgAsset.fogOffset * ZoomRate;
			SetEnvironmentFromFog(bgAsset.fogNear + zoomModifier, bgAsset.fogFar + zoomModifier);
		}
	}

	/// <summary>
	/// The far clip sits 10 units past fog end, and child cameras get the same value so layered
	/// cameras cut off together.
	/// </summary>
	void SetEnvironmentFromFog(float fogStart, float fogEnd)
	{
		RenderSettings.fogStartDistance = fogStart;
		RenderSettings.fogEndDistance = fogEnd;

		camera.farClipPlane = fogEnd + 10.0f;
		SetFarClipPlaneRecursively(camera.transform, camera.farClipPlane);
	}

	/// <summary>
	/// Depth-first over all descendants; obj itself is not changed, only cameras found below it.
	/// </summary>
	public static void SetFarClipPlaneRecursively(Transform obj, float value)
	{
		if (obj == null)
			return;

		for (int i = 0; i < obj.childCount; i++)
		{
			Transform child = obj.GetChild(i);
			Camera camera = child.GetComponent<Camera>();
			if (camera)
			{
				camera.farClipPlane = value;
			}

			SetFarClipPlaneRecursively(child, value);
		}
	}

	void SetYaw(float fValue)
	{
		m_fYaw = fValue;
	}

	/// <summary>
	/// Intro camera move: after 1 second it zooms to the loaded or Intro zoom and turns yaw to 180
	/// degrees, each over 1.5 seconds. Tool mode first jumps to maximum zoom and pitch.
	/// </summary>
	public void startCameraAction()
	{
		float DurationYaw = 1.5f;
		float DurationZoom = 1.5f;

		float DelayYaw = 1.0f;
		float DelayZoom = 1.0f;

		if (GameFramework.IsToolMode)
		{
			m_fZoom = MaxZoom;
			CurrentPitch = MaxPitch;
		}

		isZooming = true;

		if (GameManager.g_eGameMode == eGAMEMODE.Intro)
			m_fLoadZoom = LocalValueFloat.Get(LVKey.IntroCameraZoom);

		// Cancels every coroutine on this component, including any running focus or zoom, so the
		// two animations start from the current state.
		StopAllCoroutines();
		StartCoroutine(ProcessZoom(m_fLoadZoom, DurationZoom, DelayZoom));
		StartCoroutine(ProcessYaw(180.0f, DurationYaw, DelayYaw));
	}

	public bool waitCameraAction()
	{
		return isZooming;
	}

	/// <summary>
	/// Linear zoom animation through SetZoom, so pitch and fog follow each frame.
	/// </summary>
	IEnumerator ProcessZoom(float zoom, float duration, float startDelay)
	{
		if (startDelay > 0.0f)
		{
			yield return new WaitForSeconds(startDelay);
		}

		float startZoom = m_fZoom;
		float elapsedTime = 0.0f;

		while (elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			SetZoom(Mathf.Lerp(startZoom, zoom, elapsedTime / duration));
			yield return null;
		}

		// The final exact SetZoom covers the frame overshoot; clearing isZooming here re-enables
		// user zoom and zoom-based look-at switching, and clearing isDefocusTime restores the
		// faster follow rate.
		SetZoom(zoom);
		isZooming = false;
		isDefocusTime = false;
	}

	/// <summary>
	/// Interpolates raw degrees, so 90 to 180 passes through 135 at the halfway point.
	/// </summary>
	IEnumerator ProcessYaw(float fYaw, float duration, float startDelay)
	{
		if (startDelay > 0.0f)
		{
			yield return new WaitForSeconds(startDelay);
		}

		float startYaw = m_fYaw;
		float elapsedTime = 0.0f;

		while (elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			SetYaw(Mathf.Lerp(startYaw, fYaw, elapsedTime / duration));
			yield return null;
		}
		SetYaw(fYaw);
	}

	/// <summary>
	/// Damps toward one degree past the limit so SmoothDamp reaches the limit in finite time, then
	/// the clamp holds it inside [__fZoom_In_Min, __fZoom_Out_Max].
	/// </summary>
	public void Zoom(bool bZoomIn, CamZoom _CamZoom)
	{
		float fieldOfView = camera.fieldOfView;
		if (bZoomIn == false)
		{
			if (_CamZoom.__fZoom_Out_Max > fieldOfView)
				fieldOfView = Mathf.SmoothDamp(fieldOfView, _CamZoom.__fZoom_Out_Max + 1.0f, ref _CamZoom.__fVelocity, _CamZoom.__fSmoothTime, _CamZoom.__fMaxSpeed);
		}
		else
		{
			if (_CamZoom.__fZoom_In_Min < fieldOfView)
				fieldOfView = Mathf.SmoothDamp(fieldOfView, _CamZoom.__fZoom_In_Min - 1.0f, ref _CamZoom.__fVelocity, _CamZoom.__fSmoothTime, _CamZoom.__fMaxSpeed);
		}

		camera.fieldOfView = Mathf.Clamp(fieldOfView, _CamZoom.__fZoom_In_Min, _CamZoom.__fZoom_Out_Max);
	}


	#region camera effect
	private bool shocking = false;
	private float shockIntensity;
	private float shockDuration;
	private float shockRemainTime;

	private List<CameraShockInfo> waveformToShockList = new List<CameraShockInfo>();
	private CameraShockInfo curWaveformToShock = null;
	/// <summary>
	/// Rejects zero or negative durations and any shake while a waveform shake is active, and both
	/// cases also stop a running random shake.
	/// </summary>
	public void Shock(int intensity, float duration)
	{
		if (duration <= 0.0f || curWaveformToShock != null)
		{
			shocking = false;
			return;
		}
		shocking = true;
		shockIntensity = intensity;
		shockDuration = duration;
		shockRemainTime = duration;
	}
	//새로 정의할 흔들림 활용 함수.
	public void WaveformToShock(CameraShockInfo shockInfo)
	{
		// The delay counts down in UpdateWaveformToShock; the waveform plays only once it reaches
		// zero.
		shockInfo.StartRemainTime = shockInfo.delayTime;
		waveformToShockList.Add(shockInfo);
	}

	private void UpdateShock()
	{
		if (shocking == false)
		{
			return;
		}
		// Strength fades linearly with the remaining time: intensity 50, halfway through, gives 50
		// * 0.5 * 0.01 = 0.25 units of random jitter on each axis.
		float currIntensity = shockIntensity * shockRemainTime / shockDuration * 0.01f;
		Vector3 currPosition = transform.position;
		currPosition.x += UnityEngine.Random.Range(-currIntensity, currIntensity);
		currPosition.y += UnityEngine.Random.Range(-currIntensity, currIntensity);
		currPosition.z += UnityEngine.Random.Range(-currIntensity, currIntensity);
		transform.position = currPosition;
		shockRemainTime -= Time.deltaTime;
		if (shockRemainTime <= 0)
		{
			shocking = false;
		}
	}
	/// <summary>
	/// Counts down each queued waveform's delay. When several come due in the same frame, the last
	/// one in list order becomes current and replaces any running waveform.
	/// </summary>
	private void UpdateWaveformToShock()
	{
		if (waveformToShockList.Count < 0 && curWaveformToShock == null)
		{
			return;
		}
		// Due entries are gathered first and removed after the loop, because removing inside the
		// indexed loop would skip the next entry.
		List<CameraShockInfo> removeList = new List<CameraShockInfo>();

		//딜레이 타임이 남은 상태를 확인해서 각각의 웨이브폼을 꺼내옴.
		for (int i = 0; i < waveformToShockList.Count; i++ )
		{
			waveformToShockList[i].StartRemainTime -= Time.deltaTime;
			//딜레이 타임이 끝났다면.
			if (waveformToShockList[i].StartRemainTime <= 0.0f)
			{
				//카메라의 shocker에 해당 정보를 넣어줌.
				curWaveformToShock = waveformToShockList[i];
				waveformToShockList[i].RemainTime = waveformToShockList[i].durationTime;

				removeList.Add(waveformToShockList[i]);
			}
		}
		foreach(CameraShockInfo removeInfo in removeList)
		{
			waveformToShockList.Remove(removeInfo);
		}
		removeList.Clear();

		//그렇게 꺼내온 curWaveformToShock에 대해 shocking을 해야한다.
		if(curWaveformToShock)
		{
			// A waveform takes priority, so it stops any random shake for as long as it runs.
			shocking = false;
			shockRemainTime = 0;
			float currIntensity = 0.0f;
			float duration = curWaveformToShock.durationTime;
			float currRemainTime = curWaveformToShock.RemainTime;
			float intensityX = curWaveformToShock.intensityX;
			float intensityY = curWaveformToShock.intensityY;
			// Fraction of the waveform already played, clamped to 0..1 and fed to the curve;
			// intensityX 100 with a curve value of 0.5 moves the camera 0.5 units along x, in a
			// fixed direction with no randomness.
			float percentage = (duration - currRemainTime) / duration;

			percentage = (percentage < 0.0f) ? 0.0f : percentage;
			percentage = (percentage > 1.0f) ? 1.0f : percentage;
			float intensityGraphValue = curWaveformToShock.intensityGraph.Evaluate(percentage);
			currIntensity = intensityX * 0.01f * intensityGraphValue;
			float currIntensityY = intensityY * 0.01f * intensityGraphValue;
			Vector3 currPosition = transform.position;
			currPosition.x += currIntensity;
			currPosition.y += currIntensityY;
			transform.position = currPosition;
			curWaveformToShock.RemainTime -= Time.deltaTime;
			if (curWaveformToShock.RemainTime <= 0)
			{
				curWaveformToShock = null;
			}
		}
	}
	#endregion
	#region Camera Focus
	#region ZoomData Save/Load

	/// <summary>
	/// Reads the user's camera file and, if it holds CameraData.ZoomData, stores it in m_fLoadZoom
	/// as the zoom startCameraAction animates to; m_fZoom is not changed here.
	/// </summary>
	void LoadZoomData()
	{
		string strAppSavePath = ServiceManager.g_strAppSavePath;
		string textFileName = string.Format("/{0}CameraData.txt", RecvGlobalValue.g_strUserNickName);
		string getFileReadForSave = string.Empty;

		// OpenOrCreate makes an empty file on first run, which the empty-string check below treats
		// as no saved data.
		System.IO.FileStream fs = new System.IO.FileStream(strAppSavePath + textFileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
		System.IO.StreamReader sr;
		sr = new System.IO.StreamReader(fs, System.Text.Encoding.Default);
		getFileReadForSave = sr.ReadToEnd();
		sr.Close();

		JSONObject jsonObject = null;
		if (getFileReadForSave != string.Empty )
		{
			jsonObject = JSONObject.Parse(getFileReadForSave);
		}
		else
			jsonObject = null;
		if (jsonObject != null && jsonObject.ContainsKey("CameraData"))
		{
			JSONObject cameraData = jsonObject.GetObject("CameraData");

			if (cameraData.ContainsKey("ZoomData"))
			{
				float zoomData = (float)Convert.ToDouble(cameraData.GetString("ZoomData"));
				m_fLoadZoom = zoomData;
			}
		}

	}

	/// <summary>
	/// Overwrites the user's camera file with {"CameraData":{"ZoomData":"&lt;zoom&gt;"}}, with the
	/// zoom stored as a string.
	/// </summary>
	void SaveZoomData()
	{
		string strAppSavePath = ServiceManager.g_strAppSavePath;
		string textFileName = string.Format("/{0}CameraData.txt", RecvGlobalValue.g_strUserNickName);

		// FileMode.Create truncates any existing file, so the JSON below replaces the old content
		// entirely.
		System.IO.FileStream fileStream = new System.IO.FileStream(strAppSavePath + textFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.StreamWriter streamWriter;
		streamWriter = new System.IO.StreamWriter(fileStream, System.Text.Encoding.Default);

		JSONObject rootObject = new JSONObject();
			JSONObject cameraData = new JSONObject();
		if (eGameMode_ != eGAMEMODE.Intro)
		{
			// During a skill focus it saves the pre-focus zoom, not the temporary focus zoom.
			if (zoomSkillFocusBackup == 0.0f)
			{
				cameraData.Add("ZoomData", m_fZoom.ToString());
			}
			else
			{
				cameraData.Add("ZoomData", zoomSkillFocusBackup.ToString());
			}
		}
		rootObject.Add("CameraData", cameraData);

		string textData = rootObject.ToString();

		streamWriter.Write(textData);
		streamWriter.Close();
	}
	#endregion
	#region TargetFocus
	/// <summary>
	/// When set, Target_common pushes the camera horizontally toward this transform at mid and far
	/// zoom.
	/// </summary>
	private Transform m_kOffsetTarget;
	public void SetOffsetTarget(Transform kOffsetTarget)
	{
		m_kOffsetTarget = kOffsetTarget;
	}

	/// <summary>
	/// Focus shot between the followed target and another transform: after a delay it pans most of
	/// the way toward the other one while moving to focusZoomDistance and narrowing the field of
	/// view, holds, then reverses.
	/// </summary>
	IEnumerator FocusTarget(Transform target)
	{
		if (focusTarget == false)
			yield break;

		if (target == null)
			yield break;

		float targetDistance = Vector3.Distance(_CamTarget.target.position, target.position);

		// Only targets 15 to 50 units away get the effect; nearer or farther ones skip it.
		if (targetDistance < focusTargetDistanceMin || targetDistance > focusTargetDistanceMax)
		{
			yield break;
		}

		//포커스 딜레이
		yield return new WaitForSeconds(focusDelayTime);

		// Takes the camera away from Update for the whole shot.
		TriggerOn = true;

		float fovBackup = camera.fieldOfView;

		//상대 위치 - 현재 컨트롤 타겟과 상대 타겟의 중간쯤
		Vector3 targetPosition = Vector3.Slerp(_CamTarget.target.position, target.position, 0.8f);

		//인터벌 타임동안 줌인
		float startTime = Time.time;
		// Vector3.Slerp blends the two positions as vectors from the world origin, changing both
		// direction and length; the ratio runs from 0 to 1 over focusInTime.
		while (Time.time - startTime <= focusInTime)
		{
			float ratio = (Time.time - startTime) / focusInTime;

			float cameraDistance = Mathf.Lerp(m_fZoom, focusZoomDistance, ratio);
			Vector3 cameraOffset = transform.rotation * new Vector3(0.0f, 0.0f, -cameraDistance) + vCameraOffset;

			//타겟의 위치를 컨트롤 타겟~상대 타겟 사이로 옮겨주고 로테이션은 고정, 시야각은 좁히는 효과
			transform.position = Vector3.Slerp(_CamTarget.target.position, targetPosition, ratio) + cameraOffset;
			camera.fieldOfView = Mathf.Lerp(fovBackup, focusZoomFOV, ratio);
			yield return null;
		}


		yield return new WaitForSeconds(focusWaitTime);

		startTime = Time.time;
		// Mirror of the zoom-in loop: distance, look-at point and field of view all ease back to
		// their starting values.
		while (Time.time - startTime <= focusOutTime)
		{
			float ratio = (Time.time - startTime) / focusOutTime;

			float cameraDistance = Mathf.Lerp(focusZoomDistance, m_fZoom, ratio);
			Vector3 cameraOffset = transform.rotation * new Vector3(0.0f, 0.0f, -cameraDistance) + vCameraOffset;

			//타겟의 위치를 컨트롤 타겟~상대 타겟 사이로 가서 원래 타겟으로 돌아오도록(비슷하지만 뭔가 자연스럽지 않음 선호의 문제인것 같기도...)
			transform.position = Vector3.Slerp(targetPosition, _CamTarget.target.position, ratio) + cameraOffset;

			camera.fieldOfView = Mathf.Lerp(focusZoomFOV, fovBackup, ratio);
			yield return null;
		}

		// Hands the camera back to Update.
		TriggerOn = false;
	}
	#endregion
	#region SkillFocus

	/// <summary>
	/// Zoom before the skill focus began; 0 means no focus is in progress.
	/// </summary>
	private float zoomSkillFocusBackup = 0.0f;
	/// <summary>
	/// A non-null object starts a skill focus, and null ends it.
	/// </summary>
	public GameObject SkillFocusObject
	{
		set
		{
			if (value != null)
			{
				// Prefers a bone named Bip01, then Bip001, then the object's root transform as the
				// point to follow.
				Transform newTarget = GameUtil.FindChildRecursive(value.transform, "Bip01");
				if (newTarget == null)
				{
					newTarget = GameUtil.FindChildRecursive(value.transform, "Bip001");
					if (newTarget == null)
					{
						newTarget = value.transform;
					}
				}

				ForcedLookAtTypeTarget = newTarget.gameObject;

				// Only the first focus in a chain records the zoom, so back-to-back focuses still
				// return to the original value.
				if (zoomSkillFocusBackup == 0.0f)
				{
					zoomSkillFocusBackup = m_fZoom;
				}

				StopAllCoroutines();
				StartCoroutine(ProcessZoom(zoomSkillFocus, zoomDurationSkillFocusIn, 0.0f));
			}
			else
			{
				ForcedLookAtTypeTarget = null;

				if (zoomSkillFocusBackup == 0.0f)
				{
					zoomSkillFocusBackup = m_fZoom;
				}
				// Slows the follow rate to 2 until the zoom-out coroutine completes; ProcessZoom
				// receives the backup value before it is reset to 0.
				isDefocusTime = true;

				StopAllCoroutines();
				StartCoroutine(ProcessZoom(zoomSkillFocusBackup, zoomDurationSkillFocusOut, 0.0f));
				zoomSkillFocusBackup = 0.0f;
			}
		}
	}

	/// <summary>
	/// Forces the target-entity view. The transform goes through SetTarget, so if a target already
	/// exists the camera blends to it as a pending target.
	/// </summary>
	public GameObject ForcedLookAtTypeTarget
	{
		set
		{
			if (value == null)
			{
				forcedLookAtTypeTarget = false;
			}
			else
			{
				SetTarget(value.transform);
				forcedLookAtTypeTarget = true;
			}
		}
	}
	#endregion

	#region isDefocusTime
	/// <summary>
	/// True between the end of a skill focus and the end of its zoom-out; getInterpolationSpeed
	/// then returns the slower rate.
	/// </summary>
	private bool isDefocusTime = false;
	#endregion
	#endregion

	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it: 370 becomes 10, which clamps to 25 for
	/// a [25, 35] range.
	/// </summary>
	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
		{
			angle += 360;
		}

		if (angle > 360)
		{
			angle -= 360;
		}

		return Mathf.Clamp(angle, min, max);
	}
}
