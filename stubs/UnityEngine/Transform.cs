// Stand-in for UnityEngine.Transform: parent and children, paths, and TRS math through the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Transform m_Parent;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform aParent) { SetParent(aParent, true); }

		public void SetParent(Transform aParent, bool aWorldPositionStays)
		{
			Vector3 lPosition = position;
			Quaternion lRotation = rotation;
			bool lWasActive = m_GameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = aParent;
			if (aParent != null) aParent.m_Children.Add(this);
			// Unity with aWorldPositionStays also changes localScale to keep the world scale; here
			// only position and rotation are restored, so under a scaled parent the world scale
			// changes.
			if (aWorldPositionStays)
			{
				position = lPosition;
				rotation = lRotation;
			}
			if (m_Destroyed) return;
			bool lIsActive = m_GameObject.activeInHierarchy;
			if (!lWasActive && lIsActive) m_GameObject.Activate();
			else if (lWasActive && !lIsActive) m_GameObject.Deactivate();
		}

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int aIndex) { return m_Children[aIndex]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }


		public Transform Find(string aPath)
		{
			Transform lCurrent = this;
			foreach (string lName in aPath.Split('/'))
			{
				Transform lNext = null;
				foreach (Transform lChild in lCurrent.m_Children)
				{
					if (lChild.name == lName) { lNext = lChild; break; }
				}
				if (lNext == null) return null;
				lCurrent = lNext;
			}
			return lCurrent;
		}


		#region World space
		public Vector3 lossyScale
		{
			// Unity derives lossyScale from the full world matrix, so a rotated parent with uneven
			// scale mixes the axes; here the scales multiply axis by axis, ignoring rotation, and
			// TransformPoint uses this value too.
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 aPoint) { return position + rotation * Vector3.Scale(lossyScale, aPoint); }
		public Vector3 TransformDirection(Vector3 aDirection) { return rotation * aDirection; }

		public Vector3 InverseTransformPoint(Vector3 aPoint)
		{
			Vector3 lLocal = Quaternion.Inverse(rotation) * (aPoint - position);
			Vector3 lScale = lossyScale;
			return new Vector3(Divide(lLocal.x, lScale.x), Divide(lLocal.y, lScale.y), Divide(lLocal.z, lScale.z));
		}

		private static float Divide(float aValue, float aBy) { return aBy == 0f ? 0f : aValue / aBy; }
		#endregion

		#region Moves
		public void Translate(Vector3 aTranslation) { Translate(aTranslation, Space.Self); }

		public void Translate(Vector3 aTranslation, Space aSpace)
		{
			position += aSpace == Space.World ? aTranslation : TransformDirection(aTranslation);
		}

		public void Rotate(Vector3 aEulerAngles) { Rotate(aEulerAngles, Space.Self); }
		public void Rotate(float aX, float aY, float aZ) { Rotate(new Vector3(aX, aY, aZ), Space.Self); }
		public void Rotate(float aX, float aY, float aZ, Space aSpace) { Rotate(new Vector3(aX, aY, aZ), aSpace); }

		public void Rotate(Vector3 aEulerAngles, Space aSpace)
		{
			Quaternion lRotation = Quaternion.Euler(aEulerAngles);
			if (aSpace == Space.Self) localRotation = localRotation * lRotation;
			else rotation = lRotation * rotation;
		}

		public void Rotate(Vector3 aAxis, float aAngle, Space aSpace = Space.Self)
		{
			Quaternion lRotation = Quaternion.AngleAxis(aAngle, aAxis);
			if (aSpace == Space.Self) localRotation = localRotation * lRotation;
			else rotation = lRotation * rotation;
		}

		public void LookAt(Transform aTarget) { LookAt(aTarget.position, Vector3.up); }
		public void LookAt(Vector3 aWorldPosition) { LookAt(aWorldPosition, Vector3.up); }

		public void LookAt(Vector3 aWorldPosition, Vector3 aWorldUp)
		{
			Vector3 lDirection = aWorldPosition - position;
			if (lDirection.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(lDirection, aWorldUp);
		}
		#endregion
	}
}
