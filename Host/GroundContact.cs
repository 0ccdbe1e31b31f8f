using UnityEngine;

/// <summary>
/// Plays the physics engine's part for a level's ground: a falling rigidbody that reaches the ground
/// stops on it and is sent OnCollisionEnter with the ground's collider.
/// </summary>
public class GroundContact : MonoBehaviour
{
	private void FixedUpdate()
	{
		float lTop = collider.bounds.max.y;
		foreach (Rigidbody lBody in FindObjectsOfType<Rigidbody>())
		{
			if (!lBody.isKinematic && lBody.velocity.y < 0f && lBody.position.y <= lTop)
			{
				lBody.position = new Vector3(lBody.position.x, lTop, lBody.position.z);
				lBody.velocity = Vector3.zero;
				Engine.SendCollisionEnter(collider, lBody.gameObject);
			}
		}
	}
}
