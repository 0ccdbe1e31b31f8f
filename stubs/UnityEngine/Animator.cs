// Stand-in for UnityEngine.Animator and AnimationCurve: parameters are kept and readable back; a clip's events are data (a trigger, or activation when the trigger is empty, then a time and a function sent to the object), and a trigger leaves the clip that plays, dropping its pending events; curves are evaluated for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimatorEvent
	{
		public string trigger = "";
		public float time;
		public string functionName = "";
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		private readonly List<KeyValuePair<float, string>> m_Pending = new List<KeyValuePair<float, string>>();
		private bool m_WasPlaying;

		/// <summary>The events of the clips this animator plays.</summary>
		public List<AnimatorEvent> events = new List<AnimatorEvent>();
		public float speed { get; set; } = 1f;

		public void SetTrigger(string aName)
		{
			m_Parameters[aName] = true;
			m_Pending.Clear();
			Schedule(aName);
		}

		public void ResetTrigger(string aName) { m_Parameters[aName] = false; }
		public bool GetTrigger(string aName) { return GetBool(aName); }
		public void SetBool(string aName, bool aValue) { m_Parameters[aName] = aValue; }
		public bool GetBool(string aName) { object lValue; return m_Parameters.TryGetValue(aName, out lValue) && lValue is bool lBool && lBool; }
		public void SetFloat(string aName, float aValue) { m_Parameters[aName] = aValue; }
		public float GetFloat(string aName) { object lValue; return m_Parameters.TryGetValue(aName, out lValue) && lValue is float lFloat ? lFloat : 0f; }

		private void Schedule(string aTrigger)
		{
			foreach (AnimatorEvent lEvent in events)
			{
				if (lEvent.trigger == aTrigger) m_Pending.Add(new KeyValuePair<float, string>(Time.time + lEvent.time, lEvent.functionName));
			}
		}

		/// <summary>Runs each frame: a newly active animator starts its default clip; due events are sent.</summary>
		internal void Tick()
		{
			bool lPlaying = isActiveAndEnabled;
			if (lPlaying && !m_WasPlaying) Schedule("");
			if (!lPlaying) m_Pending.Clear();
			m_WasPlaying = lPlaying;
			foreach (KeyValuePair<float, string> lEvent in m_Pending.ToArray())
			{
				if (lEvent.Key > Time.time + 1e-5f || !m_Pending.Remove(lEvent)) continue;
				gameObject.SendMessage(lEvent.Value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float aTime, float aValue) : this(aTime, aValue, 0f, 0f) { }
		public Keyframe(float aTime, float aValue, float aInTangent, float aOutTangent) { time = aTime; value = aValue; inTangent = aInTangent; outTangent = aOutTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] aKeys) { keys = aKeys; }

		public static AnimationCurve Linear(float aTimeStart, float aValueStart, float aTimeEnd, float aValueEnd)
		{
			float lTangent = (aValueEnd - aValueStart) / (aTimeEnd - aTimeStart);
			return new AnimationCurve(new Keyframe(aTimeStart, aValueStart, 0f, lTangent), new Keyframe(aTimeEnd, aValueEnd, lTangent, 0f));
		}


		/// <summary>Cubic Hermite between the keys around aTime; before the first key and after the last the end values hold.</summary>
		public float Evaluate(float aTime)
		{
			if (keys.Length == 0) return 0f;
			if (aTime <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (aTime > keys[i].time) continue;
				Keyframe lA = keys[i - 1], lB = keys[i];
				float lSpan = lB.time - lA.time;
				float t = (aTime - lA.time) / lSpan, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * lA.value + (t3 - 2f * t2 + t) * lSpan * lA.outTangent + (-2f * t3 + 3f * t2) * lB.value + (t3 - t2) * lSpan * lB.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
