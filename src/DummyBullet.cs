using UnityEngine;

/// <summary>
/// Look-only projectile for tool previews: it flies to its target and shows the hit effect there,
/// but deals no damage. Without a target it flies straight ahead until timeOut runs out.
/// </summary>
public class DummyBullet : MonoBehaviour
{
	public float moveSpeed = 2f;
	public Transform effect;
	public Transform damageEffect;
	public Entity target;
	public float timeOut = 0.5f;

	private float elapsedTime = 0f;

	void Start()
	{
		// The trail effect follows the bullet and goes away with it.
		if (effect != null)
		{
			ObjectManager.instance.CreateParticle(effect, transform.position, transform.rotation, transform, false);
		}
	}

	void Update()
	{
		if (target == null)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= timeOut)
			{
				Destroy(gameObject);
				return;
			}

			transform.position += transform.forward * moveSpeed * Time.deltaTime;
			return;
		}

		Vector3 position = target.hitTransform != null ? target.hitTransform.position : target.transform.position;
		Vector3 offset = position - transform.position;

		// Arrives when this frame's step would reach the target, like the real bullet.
		if (offset.magnitude <= moveSpeed * Time.deltaTime)
		{
			if (damageEffect != null)
			{
				ObjectManager.instance.CreateParticle(damageEffect, position, Quaternion.identity, null, true);
			}
			Destroy(gameObject);
			return;
		}

		transform.forward = offset.normalized;
		transform.position += transform.forward * moveSpeed * Time.deltaTime;
	}
}
