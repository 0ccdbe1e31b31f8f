// Stand-in for UnityEngine.Quaternion: rotations with Unity's Euler order (Z, then X, then Y) and conventions.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float aAngle, Vector3 aAxis)
		{
			Vector3 lAxis = aAxis.normalized;
			float lHalf = aAngle * Mathf.Deg2Rad * 0.5f;
			float lSin = Mathf.Sin(lHalf);
			return new Quaternion(lAxis.x * lSin, lAxis.y * lSin, lAxis.z * lSin, Mathf.Cos(lHalf));
		}

		public static Quaternion Euler(float aX, float aY, float aZ)
		{
			return AngleAxis(aY, Vector3.up) * AngleAxis(aX, Vector3.right) * AngleAxis(aZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 aEuler) { return Euler(aEuler.x, aEuler.y, aEuler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 lForward = this * Vector3.forward;
				Vector3 lUp = this * Vector3.up;
				Vector3 lRight = this * Vector3.right;
				float lX = Mathf.Asin(Mathf.Clamp(-lForward.y, -1f, 1f)) * Mathf.Rad2Deg;
				float lY, lZ;
				if (Mathf.Abs(lForward.y) < 0.9999f)
				{
					lY = Mathf.Atan2(lForward.x, lForward.z) * Mathf.Rad2Deg;
					lZ = Mathf.Atan2(lRight.y, lUp.y) * Mathf.Rad2Deg;
				}
				else
				{
					lY = Mathf.Atan2(-lRight.z, lRight.x) * Mathf.Rad2Deg;
					lZ = 0f;
				}
				return new Vector3(Mathf.Repeat(lX, 360f), Mathf.Repeat(lY, 360f), Mathf.Repeat(lZ, 360f));
			}
			set { this = Euler(value); }
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static float Angle(Quaternion a, Quaternion b) { return Mathf.Acos(Mathf.Min(Mathf.Abs(Dot(a, b)), 1f)) * 2f * Mathf.Rad2Deg; }

		public static Quaternion LookRotation(Vector3 aForward) { return LookRotation(aForward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 aForward, Vector3 aUp)
		{
			Vector3 lForward = aForward.normalized;
			// Unity also returns identity for a zero forward vector but logs a message that the
			// viewing vector is zero; this stub returns without any message.
			if (lForward.sqrMagnitude == 0f) return identity;
			Vector3 lRight = Vector3.Cross(aUp, lForward).normalized;
			if (lRight.sqrMagnitude == 0f) lRight = Vector3.right;
			Vector3 lUp = Vector3.Cross(lForward, lRight);
			float lTrace = lRight.x + lUp.y + lForward.z;
			Quaternion q;
			if (lTrace > 0f)
			{
				float s = Mathf.Sqrt(lTrace + 1f) * 2f;
				q = new Quaternion((lUp.z - lForward.y) / s, (lForward.x - lRight.z) / s, (lRight.y - lUp.x) / s, 0.25f * s);
			}
			else if (lRight.x > lUp.y && lRight.x > lForward.z)
			{
				float s = Mathf.Sqrt(1f + lRight.x - lUp.y - lForward.z) * 2f;
				q = new Quaternion(0.25f * s, (lUp.x + lRight.y) / s, (lForward.x + lRight.z) / s, (lUp.z - lForward.y) / s);
			}
			else if (lUp.y > lForward.z)
			{
				float s = Mathf.Sqrt(1f + lUp.y - lRight.x - lForward.z) * 2f;
				q = new Quaternion((lUp.x + lRight.y) / s, 0.25f * s, (lForward.y + lUp.z) / s, (lForward.x - lRight.z) / s);
			}
			else
			{
				float s = Mathf.Sqrt(1f + lForward.z - lRight.x - lUp.y) * 2f;
				q = new Quaternion((lForward.x + lRight.z) / s, (lForward.y + lUp.z) / s, 0.25f * s, (lRight.y - lUp.x) / s);
			}
			return Normalize(q);
		}

		public static Quaternion FromToRotation(Vector3 aFrom, Vector3 aTo)
		{
			Vector3 lAxis = Vector3.Cross(aFrom, aTo);
			float lAngle = Vector3.Angle(aFrom, aTo);
			if (lAxis.sqrMagnitude < 1e-12f)
			{
				if (lAngle < 90f) return identity;
				lAxis = Vector3.Cross(aFrom, Mathf.Abs(aFrom.x) < 0.9f ? Vector3.right : Vector3.up);
			}
			return AngleAxis(lAngle, lAxis);
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float lLength = Mathf.Sqrt(Dot(q, q));
			return lLength < 1e-6f ? identity : new Quaternion(q.x / lLength, q.y / lLength, q.z / lLength, q.w / lLength);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float lDot = Dot(a, b);
			if (lDot < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); lDot = -lDot; }
			if (lDot > 0.9995f) return Lerp(a, b, t);
			float lTheta = Mathf.Acos(lDot);
			float lSin = Mathf.Sin(lTheta);
			float lA = Mathf.Sin((1f - t) * lTheta) / lSin;
			float lB = Mathf.Sin(t * lTheta) / lSin;
			return new Quaternion(a.x * lA + b.x * lB, a.y * lA + b.y * lB, a.z * lA + b.z * lB, a.w * lA + b.w * lB);
		}


		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 lU = new Vector3(q.x, q.y, q.z);
			return 2f * Vector3.Dot(lU, v) * lU + (q.w * q.w - Vector3.Dot(lU, lU)) * v + 2f * q.w * Vector3.Cross(lU, v);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
