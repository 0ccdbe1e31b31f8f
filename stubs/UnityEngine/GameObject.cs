// Stand-in for UnityEngine.GameObject: components, activation with Unity's messages, Find, tags, layers, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A GameObject keeps its Transform as its first component and registers with Engine unless it
	/// is built as an asset. It pushes activation changes down to its behaviours and children.
	/// Component lookups skip destroyed components.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_KeepOnLoad;
		internal bool m_IsAsset;
		private bool m_ActiveSelf = true;

		/// <summary>
		/// Any int is accepted here, whereas Unity logs an error and ignores a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string aName)
		{
			name = aName;
			m_IsAsset = Resources.s_BuildingAsset;
			AddComponentInternal(typeof(Transform));
			if (!m_IsAsset) Engine.Register(this);
		}

		public GameObject(string aName, params Type[] aComponents) : this(aName)
		{
			foreach (Type lType in aComponents) AddComponent(lType);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_IsAsset || !m_ActiveSelf) return false;
				Transform lParent = transform.parent;
				return lParent == null || lParent.gameObject.activeInHierarchy;
			}
		}

		public bool CompareTag(string aTag) { return tag == aTag; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>Poses the object at aTime of aClip; without a renderer there is nothing to pose.</summary>
		public void SampleAnimation(AnimationClip aClip, float aTime) { }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool lWasActive = activeInHierarchy;
			m_ActiveSelf = value;
			bool lIsActive = activeInHierarchy;
			if (!lWasActive && lIsActive) Activate();
			else if (lWasActive && !lIsActive) Deactivate();
		}

		/// <summary>Sends Awake and OnEnable to the active behaviours of this object and its children.</summary>
		internal void Activate()
		{
			if (!activeInHierarchy) return;
			foreach (Component lComponent in m_Components.ToArray())
			{
				(lComponent as Behaviour)?.OnBecameActive();
			}
			foreach (Transform lChild in transform.m_Children.ToArray())
			{
				lChild.gameObject.Activate();
			}
		}

		internal void Deactivate()
		{
			foreach (Component lComponent in m_Components.ToArray())
			{
				(lComponent as Behaviour)?.OnBecameInactive();
			}
			foreach (Transform lChild in transform.m_Children.ToArray())
			{
				if (lChild.gameObject.m_ActiveSelf) lChild.gameObject.Deactivate();
			}
		}

		#region Components
		private Component AddComponentInternal(Type aType)
		{
			Component lComponent = (Component)Activator.CreateInstance(aType, true);
			lComponent.m_GameObject = this;
			m_Components.Add(lComponent);
			return lComponent;
		}

		/// <summary>
		/// RequireComponent attributes on aType are not acted on in this stub, whereas Unity's
		/// AddComponent also adds each component they name.
		/// </summary>
		public Component AddComponent(Type aType)
		{
			Component lComponent = AddComponentInternal(aType);
			if (activeInHierarchy) (lComponent as Behaviour)?.OnBecameActive();
			return lComponent;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type aType)
		{
			foreach (Component lComponent in m_Components)
			{
				if (aType.IsInstanceOfType(lComponent) && !lComponent.m_Destroyed) return lComponent;
			}
			return null;
		}

		public Component GetComponent(string aTypeName)
		{
			foreach (Component lComponent in m_Components)
			{
				if (lComponent.GetType().Name == aTypeName && !lComponent.m_Destroyed) return lComponent;
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> lList = new List<T>();
			foreach (Component lComponent in m_Components)
			{
				if (lComponent is T lTyped && !lComponent.m_Destroyed) lList.Add(lTyped);
			}
			return lList.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool aIncludeInactive)
		{
			T[] lAll = GetComponentsInChildren<T>(aIncludeInactive);
			return lAll.Length > 0 ? lAll[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool aIncludeInactive)
		{
			List<T> lList = new List<T>();
			CollectInChildren(lList, aIncludeInactive);
			return lList.ToArray();
		}

		private void CollectInChildren<T>(List<T> aList, bool aIncludeInactive)
		{
			if (!aIncludeInactive && !m_ActiveSelf) return;
			aList.AddRange(GetComponents<T>());
			foreach (Transform lChild in transform.m_Children) lChild.gameObject.CollectInChildren(aList, aIncludeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform lCurrent = transform; lCurrent != null; lCurrent = lCurrent.parent)
			{
				T lFound = lCurrent.gameObject.GetComponent<T>();
				if (lFound != null) return lFound;
			}
			return default(T);
		}
		#endregion

		#region Messages
		public void SendMessage(string aMethodName) { SendMessage(aMethodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string aMethodName, object aValue) { SendMessage(aMethodName, aValue, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string aMethodName, SendMessageOptions aOptions) { SendMessage(aMethodName, null, aOptions); }

		public void SendMessage(string aMethodName, object aValue, SendMessageOptions aOptions)
		{
			bool lReceived = false;
			foreach (Component lComponent in m_Components.ToArray())
			{
				if (lComponent is MonoBehaviour lBehaviour && !lBehaviour.m_Destroyed)
				{
					lReceived |= Engine.Send(lBehaviour, aMethodName, aValue, true);
				}
			}
			if (!lReceived && aOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + aMethodName + " has no receiver!");
			}
		}
		#endregion

		#region Find
		/// <summary>
		/// Only the object's own name is compared here, whereas Unity also accepts a path such as
		/// "Parent/Child" and walks the hierarchy.
		/// </summary>
		public static GameObject Find(string aName)
		{
			foreach (GameObject lGo in Engine.AllObjects())
			{
				if (lGo.name == aName && lGo.activeInHierarchy) return lGo;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just finds nothing and gives null in this stub, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject FindWithTag(string aTag)
		{
			foreach (GameObject lGo in Engine.AllObjects())
			{
				if (lGo.tag == aTag && lGo.activeInHierarchy) return lGo;
			}
			return null;
		}


		#endregion

		#region Cloning and destruction
		internal static GameObject CloneHierarchy(GameObject aSource, Transform aParent, Dictionary<object, object> aMap)
		{
			bool lWasBuilding = Resources.s_BuildingAsset;
			Resources.s_BuildingAsset = false;
			GameObject lClone = new GameObject(aSource.name);
			Resources.s_BuildingAsset = lWasBuilding;
			lClone.m_ActiveSelf = aSource.m_ActiveSelf;
			lClone.layer = aSource.layer;
			lClone.tag = aSource.tag;
			aMap[aSource] = lClone;
			Transform lSourceTransform = aSource.transform;
			aMap[lSourceTransform] = lClone.transform;
			lClone.transform.SetParent(aParent, false);
			lClone.transform.localPosition = lSourceTransform.localPosition;
			lClone.transform.localRotation = lSourceTransform.localRotation;
			lClone.transform.localScale = lSourceTransform.localScale;
			for (int i = 1; i < aSource.m_Components.Count; i++)
			{
				Component lSourceComponent = aSource.m_Components[i];
				Component lComponent = lClone.AddComponentInternal(lSourceComponent.GetType());
				if (lComponent is Behaviour lBehaviour) lBehaviour.m_Enabled = ((Behaviour)lSourceComponent).m_Enabled;
				aMap[lSourceComponent] = lComponent;
			}
			foreach (Transform lChild in lSourceTransform.m_Children)
			{
				CloneHierarchy(lChild.gameObject, lClone.transform, aMap);
			}
			return lClone;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			bool lWasActive = activeInHierarchy;
			foreach (Transform lChild in transform.m_Children.ToArray()) lChild.gameObject.DestroyNow();
			foreach (Component lComponent in m_Components.ToArray())
			{
				if (lComponent is Behaviour lBehaviour && lWasActive) lBehaviour.OnBecameInactive();
			}
			foreach (Component lComponent in m_Components.ToArray())
			{
				if (lComponent is MonoBehaviour lBehaviour && lBehaviour.m_Awoken) Engine.Send(lBehaviour, "OnDestroy", null, false);
				lComponent.m_Destroyed = true;
			}
			Engine.StopCoroutines(this);
			transform.SetParent(null, false);
			m_Destroyed = true;
			Engine.Unregister(this);
		}
		#endregion
	}
}
