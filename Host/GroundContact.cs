using UnityEngine;

/// <summary>
/// Plays the physics engine's part for a level's ground: a falling rigidbody that reaches the ground
/// stops falling there, and one that lands on it is sent OnCollisionEnter with the ground's collider.
/// </summary>
public class GroundContact : MonoBehaviour
{
	/// <summary>
	/// The fall speed from which a body lands; slower, it only rests on the ground.
	/// </summary>
	public const float LANDING_SPEED = 1f;

	private void FixedUpdate()
	{
		float lTop = collider.bounds.max.y;
		foreach (Rigidbody lBody in FindObjectsOfType<Rigidbody>())
		{
			if (!lBody.isKinematic && lBody.velocity.y < 0f && lBody.position.y <= lTop)
			{
				bool lLands = lBody.velocity.y < -LANDING_SPEED;
				lBody.position = new Vector3(lBody.position.x, lTop, lBody.position.z);
				lBody.velocity = new Vector3(lBody.velocity.x, 0f, lBody.velocity.z);
				if (lLands)
				{
					Engine.SendCollisionEnter(collider, lBody.gameObject);
				}
			}
		}
	}
}
