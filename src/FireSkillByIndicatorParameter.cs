/*
 * Carries the arguments for firing a skill projectile from an indicator as public fields, so one
 * object can be filled and passed along instead of a long parameter list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireSkillByIndicatorParameter {
	public Skill currSkill;
	public SkillProjectile skillPrj;
	public Transform bulletSource;
	public Vector3 firePos = Vector3.zero;
	public Vector3 dir = Vector3.zero;
	public Vector3 localAngle = Vector3.zero;
	public bool useSmoothDestroy = true;
	public Vector3 useIndicatorPos = Vector3.zero;
	public Entity useIndicatorTarget;
	public int hitedRemainCnt;
	public List<Entity> excludeTargets;
	public Entity attachTargetEntity;


	/// <summary>
	/// Overwrites every field in one call, replacing values from any earlier use. excludeTargets
	/// keeps a reference to the caller's list, not a copy.
	/// </summary>
	public void SetData (
		Skill tCurrSkill,
		SkillProjectile tSkillPrj,
		Transform tBulletSource,
		Vector3 tFirePos,
		Vector3 tDir,
		Vector3 tLocalAngle,
		bool tUseSmoothDestroy,
		Vector3 tUseIndicatorPos,
		Entity tUseIndicatorTarget,
		int tHitedRemainCnt,
		List<Entity> tExcludeTargets,
		Entity tAttachTargetEntity
	) {
		currSkill = tCurrSkill;
		skillPrj = tSkillPrj;
		bulletSource = tBulletSource;
		firePos = tFirePos;
		dir = tDir;
		localAngle = tLocalAngle;
		useSmoothDestroy = tUseSmoothDestroy;
		useIndicatorPos = tUseIndicatorPos;
		useIndicatorTarget = tUseIndicatorTarget;
		hitedRemainCnt = tHitedRemainCnt;
		excludeTargets = tExcludeTargets;
		attachTargetEntity = tAttachTargetEntity;
	}
}
