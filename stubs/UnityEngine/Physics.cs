// Stand-in for UnityEngine's physics types: colliders with world bounds, OverlapSphere, Rigidbody that keeps velocity and applies forces (collisions and triggers are sent by the Host or a test).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 aCenter, Vector3 aSize) { m_Center = aCenter; m_Extents = aSize * 0.5f; }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public bool Contains(Vector3 aPoint)
		{
			Vector3 lMin = min, lMax = max;
			return aPoint.x >= lMin.x && aPoint.x <= lMax.x && aPoint.y >= lMin.y && aPoint.y <= lMax.y && aPoint.z >= lMin.z && aPoint.z <= lMax.z;
		}

		public Vector3 ClosestPoint(Vector3 aPoint) { return Vector3.Max(min, Vector3.Min(max, aPoint)); }
		public float SqrDistance(Vector3 aPoint) { return (ClosestPoint(aPoint) - aPoint).sqrMagnitude; }

		public void Encapsulate(Vector3 aPoint)
		{
			Vector3 lMin = Vector3.Min(min, aPoint), lMax = Vector3.Max(max, aPoint);
			m_Center = (lMin + lMax) * 0.5f;
			m_Extents = (lMax - lMin) * 0.5f;
		}

		public void Encapsulate(Bounds aBounds) { Encapsulate(aBounds.min); Encapsulate(aBounds.max); }
		public static bool operator ==(Bounds aLeft, Bounds aRight) { return aLeft.m_Center == aRight.m_Center && aLeft.m_Extents == aRight.m_Extents; }
		public static bool operator !=(Bounds aLeft, Bounds aRight) { return !(aLeft == aRight); }
		public override bool Equals(object aOther) { return aOther is Bounds lOther && lOther == this; }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask aMask) { return aMask.value; }
		public static implicit operator LayerMask(int aValue) { return new LayerMask { value = aValue }; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>The half size of the shape before the object's scale.</summary>
		protected virtual Vector3 LocalExtents { get { return Vector3.zero; } }
		protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }

		public Bounds bounds
		{
			get
			{
				Vector3 lScale = transform.lossyScale;
				// Unity's Collider.bounds is the world box around the shape as it is rotated; here
				// only the center goes through the rotation, so the extents stay on the local axes
				// as if the object were unrotated.
				Vector3 lExtents = Vector3.Scale(LocalExtents, new Vector3(Mathf.Abs(lScale.x), Mathf.Abs(lScale.y), Mathf.Abs(lScale.z)));
				return new Bounds(transform.TransformPoint(LocalCenter), lExtents * 2f);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		protected override Vector3 LocalExtents { get { return size * 0.5f; } }
		protected override Vector3 LocalCenter { get { return center; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Unity scales a sphere's radius by the largest absolute axis of the lossy scale; here the
		/// radius is scaled per axis, so uneven scale gives a box that is not a cube.
		/// </summary>
		protected override Vector3 LocalExtents { get { return Vector3.one * radius; } }
		protected override Vector3 LocalCenter { get { return center; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		protected override Vector3 LocalExtents { get { return new Vector3(radius, Mathf.Max(radius, height * 0.5f), radius); } }
		protected override Vector3 LocalCenter { get { return center; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 aForce) { AddForce(aForce, ForceMode.Force); }

		public void AddForce(Vector3 aForce, ForceMode aMode)
		{
			// Unity stores the force and changes the velocity at the next physics step; here the
			// velocity changes at once, so reading velocity right after this call already shows
			// the change.
			if (isKinematic) return;
			switch (aMode)
			{
				case ForceMode.Force: velocity += aForce / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += aForce * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += aForce / mass; break;
				default: velocity += aForce; break;
			}
		}

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }

		/// <summary>Moves the body by its velocity over one frame, with gravity and drag.</summary>
		internal void Integrate(float aDelta)
		{
			if (isKinematic || aDelta <= 0f) return;
			if (useGravity) velocity += Physics.gravity * aDelta;
			transform.position += velocity * aDelta;
			velocity *= Mathf.Clamp01(1f - drag * aDelta);
		}
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Collision(Collider aCollider, Vector3 aRelativeVelocity) { collider = aCollider; relativeVelocity = aRelativeVelocity; }
	}

	public static class Physics
	{
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static Collider[] OverlapSphere(Vector3 aPosition, float aRadius) { return OverlapSphere(aPosition, aRadius, AllLayers); }

		public static Collider[] OverlapSphere(Vector3 aPosition, float aRadius, int aLayerMask)
		{
			List<Collider> lHits = new List<Collider>();
			foreach (GameObject lGo in Engine.AllObjects())
			{
				if (!lGo.activeInHierarchy || (aLayerMask & (1 << lGo.layer)) == 0) continue;
				foreach (Collider lCollider in lGo.GetComponents<Collider>())
				{
					// Unity tests the sphere against each collider's real shape; this stub tests
					// the distance to its axis-aligned bounds, so points near a box's corners can
					// count as hits that Unity would miss.
					if (lCollider.enabled && lCollider.bounds.SqrDistance(aPosition) <= aRadius * aRadius) lHits.Add(lCollider);
				}
			}
			return lHits.ToArray();
		}

	}
}
