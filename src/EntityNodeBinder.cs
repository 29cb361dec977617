/*
 * Each LateUpdate, copies the position and, optionally, the rotation of a named child node of the
 * bound entity onto this object. Setting BindEntity looks the node up immediately, and Start
 * repeats the lookup and places the object once. The binding is dropped after the entity's death
 * animation has ended.
 */
using UnityEngine;

public class EntityNodeBinder : MonoBehaviour
{
	public string nodeName = "Bip01";

	public bool binderPosition = true;
	public bool binderRotate = false;

	private Entity bindEntity;

	public Entity BindEntity
	{
		set
		{
			bindEntity = value;
			childNode = AnimationEventReceiver.FindChildRecursive(bindEntity.transform, nodeName);
		}
		get
		{
			return bindEntity;
		}
	}

	private Transform childNode = null;

	// Use this for initialization
	void Start ()
	{
		if (bindEntity == null)
			return;
	
		childNode = AnimationEventReceiver.FindChildRecursive(bindEntity.transform, nodeName);
		if (childNode == null)
			return;

		if (binderPosition)
		{
			transform.position = childNode.position;
		}

		if (binderRotate)
		{
			transform.rotation = childNode.rotation;
		}
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
		if (childNode == null)
			return;
		
		if (binderPosition)
		{
			transform.position = childNode.position;
		}
		
		if (binderRotate)
		{
			transform.rotation = childNode.rotation;
		}

		// Once the binding is cleared, the object stays where it was last placed, because
		// LateUpdate then returns early.
		if (bindEntity != null && bindEntity.m_bDieAnimationEnd)
		{
			bindEntity = null;
			childNode = null;
		}
	}
}
