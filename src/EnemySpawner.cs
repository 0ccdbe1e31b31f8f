using System;
using BelmeZa;
using UnityEngine;

/// <summary>
/// A place enemies come from: each spawn takes an enemy of the given prefab from the pool and puts it
/// at the spawner.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
	public GameObject SpawnEnemy(RData aEnemy)
	{
		if (!PoolManager.Instance.HasPool(aEnemy.name))
		{
			PoolManager.Instance.AddPrefabToPool(aEnemy, null, 0);
		}
		GameObject lEnemy = PoolManager.Instance.GetObjectForType(aEnemy.name);
		if (lEnemy != null)
		{
			lEnemy.transform.position = transform.position;
			lEnemy.transform.rotation = transform.rotation;
		}
		return lEnemy;
	}
}

public static class EnemySpawnerUtil
{
	/// <summary>
	/// An enemy prefab and how many of it a wave holds; AmountLeft counts down as they spawn.
	/// </summary>
	[Serializable]
	public class WaveEntry
	{
		public RData EnemyRData;
		public int Amount;
		[NonSerialized]
		public int AmountLeft;

		public void ResetAmountLeft()
		{
			AmountLeft = Amount;
		}
	}
}
