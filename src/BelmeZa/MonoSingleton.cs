using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// One live instance per type. Instance finds it, or creates a GameObject named after T that carries
	/// it; Init runs once when the instance wakes.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_Instance;
		private bool m_IsInitialized;

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
				{
					T lFound = Object.FindObjectOfType<T>();
					if (lFound != null)
					{
						lFound.Register();
					}
					else
					{
						new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// The instance without a search of the scene: the one already registered, or a new one.
		/// </summary>
		public static T InstanceQuick
		{
			get
			{
				if (s_Instance == null)
				{
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return s_Instance;
			}
		}

		public static bool IsInstantiate
		{
			get { return s_Instance != null; }
		}

		protected virtual void Awake()
		{
			if (s_Instance == null || s_Instance == this)
			{
				Register();
			}
		}

		private void Register()
		{
			s_Instance = (T)this;
			if (!m_IsInitialized)
			{
				m_IsInitialized = true;
				Init();
			}
		}

		protected virtual void Init()
		{
		}

		protected virtual void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}
	}
}
