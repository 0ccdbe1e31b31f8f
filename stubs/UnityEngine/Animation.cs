// Stand-in for UnityEngine's Animation, AnimationClip and ParticleSystem: they keep their state and play by the frame clock; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		private AnimationClip m_Playing;
		private float m_EndTime;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public void AddClip(AnimationClip aClip, string aName) { m_Clips[aName] = aClip; }
		public AnimationClip GetClip(string aName) { AnimationClip lClip; return m_Clips.TryGetValue(aName, out lClip) ? lClip : null; }

		public bool Play() { return Start(clip); }
		public bool Play(string aName) { return Start(GetClip(aName)); }

		private bool Start(AnimationClip aClip)
		{
			if (aClip == null) return false;
			m_Playing = aClip;
			m_EndTime = Time.time + aClip.length;
			return true;
		}

		public void Stop() { m_Playing = null; }

		public bool isPlaying
		{
			get
			{
				if (m_Playing == null) return false;
				WrapMode lMode = m_Playing.wrapMode != WrapMode.Default ? m_Playing.wrapMode : wrapMode;
				return lMode == WrapMode.Loop || lMode == WrapMode.PingPong || lMode == WrapMode.ClampForever || Time.time < m_EndTime;
			}
		}

		public bool IsPlaying(string aName) { return isPlaying && m_Playing == GetClip(aName); }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Clear does nothing in this stub, unlike Unity, which removes the particles the system
		/// has already emitted.
		/// </summary>
		public void Clear() { }
	}
}
