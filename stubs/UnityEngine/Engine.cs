// Stand-in for Unity's player loop: the one entry the Host and the tests call to run frames, plus the scene registry, message dispatch by reflection, coroutines and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
		private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static string s_PendingLevel;

		/// <summary>Set by Application.Quit; the Host's loop ends on it.</summary>
		public static bool QuitRequested { get; internal set; }

		#region Registry
		internal static void Register(GameObject aObject) { s_Objects.Add(aObject); }
		internal static void Unregister(GameObject aObject) { s_Objects.Remove(aObject); }
		internal static List<GameObject> AllObjects() { return new List<GameObject>(s_Objects); }

		/// <summary>The root objects of the running scene, for the Host's listing.</summary>
		public static GameObject[] RootObjects()
		{
			return s_Objects.FindAll(o => o.transform.parent == null).ToArray();
		}

		/// <summary>Lets the Host name what a scene holds: the builder runs when the level loads.</summary>
		public static void RegisterScene(string aSceneName, Action aBuilder) { s_SceneBuilders[aSceneName] = aBuilder; }

		internal static bool HasScene(string aSceneName) { return s_SceneBuilders.ContainsKey(aSceneName); }

		internal static void BuildScene(string aSceneName)
		{
			Action lBuilder;
			if (s_SceneBuilders.TryGetValue(aSceneName, out lBuilder)) lBuilder();
		}
		#endregion

		#region Frame
		/// <summary>Runs one frame that lasts aDeltaSeconds of real time.</summary>
		public static void Step(float aDeltaSeconds)
		{
			Time.Advance(aDeltaSeconds);
			Input.BeginFrame();
			GUI.BeginFrame();
			foreach (MonoBehaviour lBehaviour in LiveBehaviours())
			{
				if (!lBehaviour.m_Started && lBehaviour.isActiveAndEnabled && !lBehaviour.m_Destroyed)
				{
					lBehaviour.m_Started = true;
					Send(lBehaviour, "Start", null, false);
				}
			}
			foreach (GameObject lGo in s_Objects.ToArray())
			{
				lGo.GetComponent<Animator>()?.Tick();
				if (lGo.activeInHierarchy) lGo.GetComponent<Rigidbody>()?.Integrate(Time.deltaTime);
			}
			// FixedUpdate runs exactly once per frame in this stub, after the Rigidbody step
			// above; Unity runs it zero or more times per frame at a fixed timestep and steps
			// physics after it.
			SendToAll("FixedUpdate");
			SendToAll("Update");
			RunCoroutines(false);
			SendToAll("LateUpdate");
			// OnGUI is sent once per frame here, while Unity calls it once per GUI event, so
			// several times a frame.
			SendToAll("OnGUI");
			RunCoroutines(true);
			ProcessDestroys();
			if (s_PendingLevel != null) LoadPendingLevel();
			Input.EndFrame();
		}

		/// <summary>Runs frames of aDeltaSeconds until aSeconds of real time have passed.</summary>
		public static void Run(float aSeconds, float aDeltaSeconds = 0.1f)
		{
			for (float lElapsed = 0f; lElapsed < aSeconds - 1e-4f; lElapsed += aDeltaSeconds) Step(aDeltaSeconds);
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> lList = new List<MonoBehaviour>();
			foreach (GameObject lGo in s_Objects.ToArray())
			{
				if (!lGo.activeInHierarchy) continue;
				foreach (Component lComponent in lGo.m_Components)
				{
					if (lComponent is MonoBehaviour lBehaviour) lList.Add(lBehaviour);
				}
			}
			return lList;
		}

		private static void SendToAll(string aMessage)
		{
			foreach (MonoBehaviour lBehaviour in LiveBehaviours())
			{
				if (lBehaviour.m_Started && lBehaviour.isActiveAndEnabled && !lBehaviour.m_Destroyed) Send(lBehaviour, aMessage, null, false);
			}
		}

		/// <summary>Destroys every object and clears the clock, input and pending work: a fresh player.</summary>
		public static void Reset()
		{
			// An OnDestroy that makes an object (a singleton asked for again) has it destroyed in the next pass.
			for (GameObject[] lRoots = RootObjects(); lRoots.Length > 0; lRoots = RootObjects())
			{
				foreach (GameObject lGo in lRoots) lGo.DestroyNow();
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_PendingDestroys.Clear();
			s_SceneBuilders.Clear();
			s_PendingLevel = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Application.Reset();
			Screen.Reset();
			GUI.BeginFrame();
		}
		#endregion

		#region Physics messages
		/// <summary>Sends OnTriggerEnter(aOther) to aTarget as the physics engine would: only while aTarget has an enabled trigger collider. Returns whether it was sent.</summary>
		public static bool SendTriggerEnter(Collider aOther, GameObject aTarget)
		{
			Collider lTrigger = aTarget.GetComponent<Collider>();
			if (lTrigger == null || !lTrigger.enabled || !lTrigger.isTrigger || !aTarget.activeInHierarchy) return false;
			aTarget.SendMessage("OnTriggerEnter", aOther, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>Sends OnCollisionEnter to aTarget as the physics engine would when aOther hits it.</summary>
		public static void SendCollisionEnter(Collider aOther, GameObject aTarget)
		{
			aTarget.SendMessage("OnCollisionEnter", new Collision(aOther, Vector3.zero), SendMessageOptions.DontRequireReceiver);
		}
		#endregion

		#region Messages
		private static MethodInfo FindMethod(Type aType, string aName, object aArgument)
		{
			string lKey = aType.FullName + ":" + aName + ":" + (aArgument == null ? "" : aArgument.GetType().FullName);
			MethodInfo lMethod;
			if (s_Methods.TryGetValue(lKey, out lMethod)) return lMethod;
			for (Type lType = aType; lType != null && lType != typeof(MonoBehaviour) && lMethod == null; lType = lType.BaseType)
			{
				foreach (MethodInfo lCandidate in lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (lCandidate.Name != aName || lCandidate.IsGenericMethodDefinition) continue;
					ParameterInfo[] lParams = lCandidate.GetParameters();
					if (lParams.Length == 0 || (lParams.Length == 1 && (aArgument == null || lParams[0].ParameterType.IsInstanceOfType(aArgument))))
					{
						if (lMethod == null || (lParams.Length == 1 && aArgument != null)) lMethod = lCandidate;
					}
				}
			}
			s_Methods[lKey] = lMethod;
			return lMethod;
		}

		/// <summary>Calls a message method by name as Unity does; returns false when there is none.</summary>
		internal static bool Send(MonoBehaviour aTarget, string aName, object aArgument, bool aPassArgument)
		{
			MethodInfo lMethod = FindMethod(aTarget.GetType(), aName, aArgument);
			if (lMethod == null) return false;
			object lResult = Call(aTarget, lMethod, aArgument);
			if (lResult is IEnumerator lRoutine && !aTarget.m_Destroyed) StartCoroutine(aTarget, lRoutine, aName);
			return true;
		}

		internal static object Invoke(MonoBehaviour aTarget, string aName, object aArgument)
		{
			MethodInfo lMethod = FindMethod(aTarget.GetType(), aName, aArgument);
			if (lMethod == null)
			{
				Debug.LogError("Trying to call " + aName + " that does not exist on " + aTarget.GetType().Name);
				return null;
			}
			return Call(aTarget, lMethod, aArgument);
		}

		private static object Call(MonoBehaviour aTarget, MethodInfo aMethod, object aArgument)
		{
			try
			{
				return aMethod.Invoke(aTarget, aMethod.GetParameters().Length == 1 ? new[] { aArgument } : null);
			}
			catch (TargetInvocationException lException)
			{
				Debug.LogException(lException.InnerException);
				return null;
			}
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine, string aName)
		{
			Coroutine lCoroutine = new Coroutine(aOwner, aRoutine, aName);
			if (aOwner.m_Destroyed || !aOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + aOwner.name + "' is inactive!");
				lCoroutine.m_Done = true;
				return lCoroutine;
			}
			s_Coroutines.Add(lCoroutine);
			Advance(lCoroutine);
			return lCoroutine;
		}

		private static void Advance(Coroutine aCoroutine)
		{
			while (!aCoroutine.m_Done)
			{
				IEnumerator lTop = aCoroutine.m_Stack.Peek();
				bool lMoved;
				try
				{
					lMoved = lTop.MoveNext();
				}
				catch (Exception lException)
				{
					Debug.LogException(lException);
					lMoved = false;
					aCoroutine.m_Stack.Clear();
					aCoroutine.m_Stack.Push(lTop);
				}
				if (!lMoved)
				{
					aCoroutine.m_Stack.Pop();
					if (aCoroutine.m_Stack.Count == 0) Finish(aCoroutine);
					continue;
				}
				object lWait = lTop.Current;
				if (lWait is IEnumerator lNested)
				{
					aCoroutine.m_Stack.Push(lNested);
					continue;
				}
				aCoroutine.m_Wait = lWait;
				aCoroutine.m_WaitFrame = Time.frameCount;
				aCoroutine.m_WaitUntil = lWait is WaitForSeconds lSeconds ? Time.time + lSeconds.m_Seconds : 0f;
				return;
			}
		}

		private static void Finish(Coroutine aCoroutine)
		{
			aCoroutine.m_Done = true;
			s_Coroutines.Remove(aCoroutine);
		}

		private static bool IsReady(Coroutine aCoroutine, bool aEndOfFrame)
		{
			object lWait = aCoroutine.m_Wait;
			if (lWait is WaitForEndOfFrame) return aEndOfFrame;
			if (aEndOfFrame) return false;
			if (lWait is WaitForSeconds) return Time.time >= aCoroutine.m_WaitUntil - 1e-5f;
			if (lWait is Coroutine lOther) return lOther.m_Done;
			if (lWait is WWW lWww) return lWww.isDone;
			if (lWait is AsyncOperation lOperation) return lOperation.isDone;
			// Anything else, null and WaitForFixedUpdate included, resumes in the next frame's
			// coroutine pass after Update; Unity resumes WaitForFixedUpdate after FixedUpdate
			// instead.
			return Time.frameCount > aCoroutine.m_WaitFrame;
		}

		private static void RunCoroutines(bool aEndOfFrame)
		{
			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (lCoroutine.m_Done || !s_Coroutines.Contains(lCoroutine)) continue;
				if (IsReady(lCoroutine, aEndOfFrame)) Advance(lCoroutine);
			}
		}

		internal static void StopCoroutine(MonoBehaviour aOwner, string aName)
		{
			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (lCoroutine.m_Owner == aOwner && lCoroutine.m_Name == aName) Finish(lCoroutine);
			}
		}

		internal static void StopCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (lCoroutine.m_Owner == aOwner && lCoroutine.m_Stack.Contains(aRoutine)) Finish(lCoroutine);
			}
		}

		internal static void StopCoroutine(MonoBehaviour aOwner, Coroutine aCoroutine)
		{
			if (aCoroutine != null && aCoroutine.m_Owner == aOwner) Finish(aCoroutine);
		}

		internal static void StopCoroutines(MonoBehaviour aOwner)
		{
			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (lCoroutine.m_Owner == aOwner) Finish(lCoroutine);
			}
		}

		internal static void StopCoroutines(GameObject aObject)
		{
			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (lCoroutine.m_Owner.m_GameObject == aObject) Finish(lCoroutine);
			}
		}

		internal static IEnumerator InvokeLater(MonoBehaviour aTarget, string aMethodName, float aDelay)
		{
			yield return new WaitForSeconds(aDelay);
			Invoke(aTarget, aMethodName, null);
		}
		#endregion

		#region Destruction and levels
		internal static void ScheduleDestroy(Object aObject, float aDelay)
		{
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(aObject, Time.time + aDelay));
		}

		private static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> lPending in s_PendingDestroys.ToArray())
			{
				if (lPending.Value <= Time.time + 1e-5f)
				{
					s_PendingDestroys.Remove(lPending);
					if (lPending.Key) lPending.Key.DestroyNow();
				}
			}
		}

		private static void LoadPendingLevel()
		{
			string lLevel = s_PendingLevel;
			s_PendingLevel = null;
			foreach (GameObject lGo in s_Objects.ToArray())
			{
				if (lGo.transform.parent == null && !lGo.m_KeepOnLoad && !lGo.m_Destroyed) lGo.DestroyNow();
			}
			Application.SetLoadedLevel(lLevel);
			BuildScene(lLevel);
			foreach (MonoBehaviour lBehaviour in LiveBehaviours())
			{
				// The argument is Application.loadedLevel, which in this stub is the count of
				// loads rather than Unity's build index.
				Send(lBehaviour, "OnLevelWasLoaded", Application.loadedLevel, true);
			}
		}
		#endregion
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float aSeconds) { m_Seconds = aSeconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal readonly string m_Name;
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour aOwner, IEnumerator aRoutine, string aName)
		{
			m_Owner = aOwner;
			m_Name = aName;
			if (aRoutine != null) m_Stack.Push(aRoutine);
			else m_Done = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
