// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle messages, coroutines, Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public bool CompareTag(string aTag) { return m_GameObject.tag == aTag; }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public Component GetComponent(Type aType) { return m_GameObject.GetComponent(aType); }
		public Component GetComponent(string aType) { return m_GameObject.GetComponent(aType); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool aIncludeInactive) { return m_GameObject.GetComponentsInChildren<T>(aIncludeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public void SendMessage(string aMethodName) { m_GameObject.SendMessage(aMethodName); }
		public void SendMessage(string aMethodName, object aValue) { m_GameObject.SendMessage(aMethodName, aValue); }
		public void SendMessage(string aMethodName, object aValue, SendMessageOptions aOptions) { m_GameObject.SendMessage(aMethodName, aValue, aOptions); }

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			// Destroying the Transform destroys its whole GameObject in this stub; Unity refuses
			// to destroy a Transform component and logs an error instead.
			if (this is Transform)
			{
				m_GameObject.DestroyNow();
				return;
			}
			if (this is Behaviour lBehaviour && m_GameObject.activeInHierarchy) lBehaviour.OnBecameInactive();
			if (this is MonoBehaviour lMono)
			{
				if (lMono.m_Awoken) Engine.Send(lMono, "OnDestroy", null, false);
				Engine.StopCoroutines(lMono);
			}
			m_Destroyed = true;
			m_GameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableSent;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!m_GameObject.activeInHierarchy) return;
				if (value) OnBecameActive();
				else SendDisable();
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }

		internal void OnBecameActive()
		{
			if (m_Destroyed) return;
			if (!m_Awoken)
			{
				m_Awoken = true;
				if (this is MonoBehaviour lMono) Engine.Send(lMono, "Awake", null, false);
				if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
			}
			if (m_Enabled && !m_OnEnableSent)
			{
				m_OnEnableSent = true;
				if (this is MonoBehaviour lMono) Engine.Send(lMono, "OnEnable", null, false);
			}
		}

		internal void OnBecameInactive()
		{
			SendDisable();
			if (this is MonoBehaviour lMono) Engine.StopCoroutines(lMono);
		}

		private void SendDisable()
		{
			if (!m_OnEnableSent) return;
			m_OnEnableSent = false;
			if (this is MonoBehaviour lMono) Engine.Send(lMono, "OnDisable", null, false);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator aRoutine)
		{
			return Engine.StartCoroutine(this, aRoutine, null);
		}

		public Coroutine StartCoroutine(string aMethodName) { return StartCoroutine(aMethodName, null); }

		public Coroutine StartCoroutine(string aMethodName, object aValue)
		{
			object lResult = Engine.Invoke(this, aMethodName, aValue);
			return Engine.StartCoroutine(this, (IEnumerator)lResult, aMethodName);
		}

		public void StopCoroutine(string aMethodName) { Engine.StopCoroutine(this, aMethodName); }
		public void StopCoroutine(IEnumerator aRoutine) { Engine.StopCoroutine(this, aRoutine); }
		public void StopCoroutine(Coroutine aRoutine) { Engine.StopCoroutine(this, aRoutine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		#endregion

		#region Invoke
		public void Invoke(string aMethodName, float aTime)
		{
			// Invoke runs as a coroutine here, so StopAllCoroutines cancels it and it cannot start
			// while the object is inactive; in Unity, Invoke is kept apart from coroutines and is
			// cancelled by CancelInvoke.
			StartCoroutine(Engine.InvokeLater(this, aMethodName, aTime));
		}
		#endregion
	}
}
