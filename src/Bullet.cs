/*
 * Homing projectile that chases its attacker's target and deals the attacker's damage on arrival.
 * setData must run before Start, since it captures the attacker, its current target and team and
 * increments the attacker's projectile count, which OnDestroy decrements. Start spawns the flight
 * effect and faces targetDir; the bullet then stays still until Shoot enables movement in Update.
 * Each frame it steps toward the target's hitTransform, or the target root when none, and when the
 * remaining distance fits in one step it calls DoDamageToTarget and destroys itself; a missing or
 * dead target destroys it without damage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Bullet : MonoBehaviour
{
	public float moveSpeed = 2f;
	public Transform effect;
    public Transform damageEffect;

	private Entity attacker;
	private Entity target;
	private bool shooting;
	private Team team_;
	/// <summary>
	/// Extra targets queued by addTarget and handed out in insertion order by getCollisionEntity.
	/// </summary>
	private List<Entity> collisionEntities; //for multiple attack
	private int collisionEntityIndex;

    // for nontargeting
    Vector3 destPosition = Vector3.zero;

    private Vector3 targetDir = Vector3.forward;
    
    private Vector3 startPos;

    public void Shoot()
	{
        shooting = true;
	}

	public void addTarget(Entity targetEntity)
	{
        if (collisionEntities == null)
        {
            collisionEntities = new List<Entity>();
        }
        collisionEntities.Add(targetEntity);
	}

	/// <summary>
	/// Target and team are captured now; later target changes on the attacker do not redirect this
	/// bullet.
	/// </summary>
	public void setData(Entity attacker)
	{
		this.attacker = attacker;
		this.target = attacker.Target;
		this.team_ = attacker.team;

        this.attacker.IncHaveProjectile();
    }

    public void setDestPosition(Vector3 destPosition)
    {
        this.destPosition = destPosition;
    }

    public void SetTargetDirection(Vector3 vecDir)
    {
        targetDir = vecDir;
    }
    
	void Start()
	{
        if (target == null)
        {
            SmoothDestroy();
        }

		if (effect != null)
		{
            Quaternion ori;
            ori = new Quaternion();
            ori = Quaternion.Euler(Vector3.zero);

            // The flight effect spawns at the bullet's pose and, for skill preview, is added to
            // the attacker's focus.
            Transform particle = ObjectManager.instance.CreateParticle(effect, transform.position, transform.rotation * transform.localRotation, transform, false);

			if (particle == null)
			{
				SmoothDestroy();
			}

            // for SkillPreview
            if(SkillFocusManager.IsFocusObject(attacker.gameObject)){
                SkillFocusManager.instance.AddFocus(attacker.gameObject, particle.gameObject);
            }
		}

        // Faces targetDir, which stays Vector3.forward unless SetTargetDirection was called.
        base.transform.forward = targetDir;
    }

    void OnDestroy()
    {
        if (attacker != null)
        {
            attacker.DecHaveProjectile();
        }
    }

    public void EffectResume()
    {
        SkillFocusManager.ParticleSystemPlayStateRecursively(transform, true);
    }

    public void EffectPause()
    {
        SkillFocusManager.ParticleSystemPlayStateRecursively(transform, false);
    }


    /// <summary>
    /// Returns the next queued entity and advances the index, or null once the list is absent or
    /// exhausted.
    /// </summary>
    Entity getCollisionEntity()
    {
        if (collisionEntities == null || collisionEntityIndex >= collisionEntities.Count)
        {
            return null;
        }

        return collisionEntities[collisionEntityIndex++];
    }

    void Update()
    {
        if (!shooting)
        {
            return;
        }

            updateNormal();
    }

    void updateNormal()
    {
		if (target == null || target.IsDead)
		{
		    SmoothDestroy();
		    return;
		}

        Vector3 position = target.transform.position;

        if (target.hitTransform != null)
        {
            position = target.hitTransform.position;
        }

		Vector3 offset = position - transform.position;
		float distance = offset.magnitude;

        // Arrival counts when the target is within one frame's step: speed 2 at 0.02 s per frame
        // steps 0.04, so anything 0.04 or closer is a hit, which keeps the bullet from
        // overshooting.
        if (distance <= moveSpeed * Time.deltaTime)
        {
			attacker.DoDamageToTarget(damageEffect, null, false, true);
			SmoothDestroy();
            return;
        }

        updatePosition(offset);
    }

    /// <summary>
    /// Turns to face the target, then advances along that facing by moveSpeed times delta time.
    /// </summary>
    void updatePosition(Vector3 offset)
    {
        transform.forward = offset.normalized;
        transform.position += transform.forward * moveSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Disabling stops further Update calls while the deferred Destroy is pending.
    /// </summary>
    void SmoothDestroy()
    {
        enabled = false;
        Destroy(gameObject);
    }
    public Entity GetAttacker()
    {
        return attacker;
    }
}
