// Stand-in for UnityEngine.Time and UnityEngine.Input: the clock and the input state come from Engine.Step, never from the wall clock or a device.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Unity's deltaTime gives fixedDeltaTime when read inside FixedUpdate; here it always
		/// holds the scaled delta of the last Advance.
		/// </summary>
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float aDelta)
		{
			unscaledDeltaTime = aDelta;
			deltaTime = aDelta * timeScale;
			time += deltaTime;
			unscaledTime += aDelta;
			realtimeSinceStartup += aDelta;
			frameCount++;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}

	public static class Input
	{
		private static readonly HashSet<object> s_Held = new HashSet<object>();
		private static readonly HashSet<object> s_Down = new HashSet<object>();
		private static readonly HashSet<object> s_Up = new HashSet<object>();
		private static readonly List<KeyValuePair<object, bool>> s_Pending = new List<KeyValuePair<object, bool>>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>Stand-in entry: presses a mouse button or a key in the next frame.</summary>
		public static void Press(object aButtonOrKey) { s_Pending.Add(new KeyValuePair<object, bool>(aButtonOrKey, true)); }

		/// <summary>Stand-in entry: releases a mouse button or a key in the next frame.</summary>
		public static void Release(object aButtonOrKey) { s_Pending.Add(new KeyValuePair<object, bool>(aButtonOrKey, false)); }

		internal static void BeginFrame()
		{
			HashSet<object> lChanged = new HashSet<object>();
			foreach (KeyValuePair<object, bool> lChange in s_Pending.ToArray())
			{
				if (!lChanged.Add(lChange.Key)) continue;
				s_Pending.Remove(lChange);
				if (lChange.Value && s_Held.Add(lChange.Key)) s_Down.Add(lChange.Key);
				else if (!lChange.Value && s_Held.Remove(lChange.Key)) s_Up.Add(lChange.Key);
			}
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_Held.Clear();
			s_Pending.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetMouseButtonDown(int aButton) { return s_Down.Contains(aButton); }
		public static bool GetMouseButtonUp(int aButton) { return s_Up.Contains(aButton); }
		public static bool GetKeyDown(KeyCode aKey) { return s_Down.Contains(aKey); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}
}
