using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Called on the scripts of an object when the PoolManager takes it back and when it hands it out.
	/// </summary>
	public interface IPoolObject
	{
		void OnPool();
		void OnUnpool();
	}

	/// <summary>
	/// Pools of instances per prefab name. Free instances wait inactive under this object; an object
	/// handed out leaves the pool until PoolObject gives it back.
	/// </summary>
	public class PoolManager : MonoSingleton<PoolManager>
	{
		private class Pool
		{
			public GameObject m_Prefab;
			public readonly List<GameObject> m_Free = new List<GameObject>();
		}

		private readonly Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();
		private readonly Dictionary<GameObject, string> m_Types = new Dictionary<GameObject, string>();

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Loads the prefab, puts aCount more of its instances in its pool, then calls aOnLoaded with the
		/// pool's name.
		/// </summary>
		public void AddPrefabToPool(RData aPrefab, Action<string> aOnLoaded, int aCount)
		{
			Pool lPool;
			if (!m_Pools.TryGetValue(aPrefab.name, out lPool))
			{
				lPool = new Pool();
				lPool.m_Prefab = aPrefab.target as GameObject;
				m_Pools[aPrefab.name] = lPool;
			}
			if (lPool.m_Prefab == null)
			{
				Debug.LogError("PoolManager: prefab " + aPrefab + " could not be loaded.");
			}
			else
			{
				for (int i = 0; i < aCount; i++)
				{
					PutInPool(NewInstance(aPrefab.name, lPool), lPool);
				}
			}
			if (aOnLoaded != null)
			{
				aOnLoaded(aPrefab.name);
			}
		}

		/// <summary>
		/// Forgets the pool; with aDestroyInstances its free instances are destroyed.
		/// </summary>
		public void RemovePrefabFromPool(string aType, bool aDestroyInstances)
		{
			Pool lPool;
			if (m_Pools.TryGetValue(aType, out lPool))
			{
				m_Pools.Remove(aType);
				foreach (GameObject lObject in lPool.m_Free)
				{
					m_Types.Remove(lObject);
					if (aDestroyInstances && lObject != null)
					{
						Destroy(lObject);
					}
				}
			}
		}

		public bool HasPool(string aType)
		{
			return m_Pools.ContainsKey(aType);
		}

		public GameObject GetObjectForType(string aType)
		{
			return GetObjectForType(aType, true, false);
		}

		public GameObject GetObjectForType(string aType, bool aOnlyPooled)
		{
			return GetObjectForType(aType, true, aOnlyPooled);
		}

		/// <summary>
		/// Hands out a free instance of the pool named aType, active or not as aActivate says. When none is
		/// free a new one is made, unless aOnlyPooled. Null when there is no such pool.
		/// </summary>
		public GameObject GetObjectForType(string aType, bool aActivate, bool aOnlyPooled)
		{
			Pool lPool;
			if (!m_Pools.TryGetValue(aType, out lPool) || lPool.m_Prefab == null)
			{
				Debug.LogWarning("PoolManager: no pool for " + aType);
				return null;
			}
			lPool.m_Free.RemoveAll(o => o == null);
			GameObject lObject;
			if (lPool.m_Free.Count > 0)
			{
				lObject = lPool.m_Free[0];
				lPool.m_Free.RemoveAt(0);
			}
			else if (aOnlyPooled)
			{
				return null;
			}
			else
			{
				lObject = NewInstance(aType, lPool);
			}
			lObject.transform.SetParent(null, true);
			lObject.SetActive(aActivate);
			foreach (IPoolObject lScript in lObject.GetComponentsInChildren<IPoolObject>(true))
			{
				lScript.OnUnpool();
			}
			return lObject;
		}

		/// <summary>
		/// Takes an instance back into its pool; an object that came from no pool is destroyed.
		/// </summary>
		public void PoolObject(GameObject aObject)
		{
			string lType;
			Pool lPool;
			if (aObject == null)
			{
				return;
			}
			if (!m_Types.TryGetValue(aObject, out lType) || !m_Pools.TryGetValue(lType, out lPool))
			{
				Destroy(aObject);
				return;
			}
			if (lPool.m_Free.Contains(aObject))
			{
				return;
			}
			foreach (IPoolObject lScript in aObject.GetComponentsInChildren<IPoolObject>(true))
			{
				lScript.OnPool();
			}
			PutInPool(aObject, lPool);
		}

		private GameObject NewInstance(string aType, Pool aPool)
		{
			GameObject lObject = (GameObject)Instantiate(aPool.m_Prefab);
			lObject.name = aType;
			m_Types[lObject] = aType;
			return lObject;
		}

		private void PutInPool(GameObject aObject, Pool aPool)
		{
			aObject.SetActive(false);
			aObject.transform.SetParent(transform, false);
			aPool.m_Free.Add(aObject);
		}
	}
}
