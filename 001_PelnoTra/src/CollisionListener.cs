/*
 * Forwards Unity's trigger and collision messages for one GameObject to optional delegate fields,
 * so other code can react without writing its own MonoBehaviour. Get returns the existing
 * component or adds one, so callers share one listener per object and subscribe through the
 * fields.
 */
using UnityEngine;

/// <summary>
/// Collision listener.
/// </summary>
public class CollisionListener : MonoBehaviour
{
	public delegate void OnTriggerEvent(Collider collider);
	public delegate void OnCollisionEvent(Collision collisionInfo);

	public OnTriggerEvent onTriggerEnter;
	public OnTriggerEvent onTriggerStay;
	public OnTriggerEvent onTriggerExit;

	public OnCollisionEvent onCollisionEnter;
	public OnCollisionEvent onCollisionStay;
	public OnCollisionEvent onCollisionExit;

	void OnTriggerEnter(Collider collider)
	{
		// Each handler checks for null so that events with no subscriber are simply ignored.
		if (onTriggerEnter != null)
			onTriggerEnter(collider);
	}

	void OnTriggerExit(Collider collider)
	{
		if (onTriggerExit != null)
			onTriggerExit(collider);
	}

	void OnTriggerStay(Collider collider)
	{
		if (onTriggerStay != null)
			onTriggerStay(collider);
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		if (onCollisionEnter != null)
			onCollisionEnter(collisionInfo);
	}

	void OnCollisionExit(Collision collisionInfo)
	{
		if (onCollisionExit != null)
			onCollisionExit(collisionInfo);
	}

	void OnCollisionStay(Collision collisionInfo)
	{
		if (onCollisionStay != null)
			onCollisionStay(collisionInfo);
	}

	/// <summary>
	/// Get the specified go.
	/// </summary>
	/// <param name="go">Go.</param>
	public static CollisionListener Get(GameObject go)
	{
		// Adds the component only when none exists, so repeated calls return the same listener.
		CollisionListener collisionListener = go.GetComponent<CollisionListener>();
		if (collisionListener == null)
			collisionListener = go.AddComponent<CollisionListener>();
		
		return collisionListener;
	}
}
