using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A range of floats, both ends included.
/// </summary>
[Serializable]
public class FloatRange
{
	public float m_Min;
	public float m_Max;
}

public static class FunctionUtil
{
	/// <summary>
	/// A random value within aRange.
	/// </summary>
	public static float GetOneInRange(FloatRange aRange)
	{
		return UnityEngine.Random.Range(aRange.m_Min, aRange.m_Max);
	}

	public static bool IsInRange(float aValue, FloatRange aRange)
	{
		return aValue >= aRange.m_Min && aValue <= aRange.m_Max;
	}

	/// <summary>
	/// aVector on the ground: its height set to 0.
	/// </summary>
	public static Vector3 ToZeroY(this Vector3 aVector)
	{
		return new Vector3(aVector.x, 0f, aVector.z);
	}
}

/// <summary>
/// What the skull warriors share: the live ones, and the effects each one keeps by name.
/// </summary>
public static class SkullWarriorUtil
{
	public static List<SkullWarriorBase> SkullWarriors = new List<SkullWarriorBase>();

	/// <summary>
	/// Keeps aFX under aId, giving back to the pool the effect the name held before.
	/// </summary>
	public static void AddFX(Dictionary<string, PlayingFX> aFXById, object aId, PlayingFX aFX)
	{
		DisposeFX(aFXById, aId);
		if (aFX != null)
		{
			aFXById[aId.ToString()] = aFX;
		}
	}

	/// <summary>
	/// Gives the effect kept under aId back to the pool.
	/// </summary>
	public static void DisposeFX(Dictionary<string, PlayingFX> aFXById, object aId)
	{
		PlayingFX lFX;
		if (aFXById.TryGetValue(aId.ToString(), out lFX))
		{
			aFXById.Remove(aId.ToString());
			if (lFX != null)
			{
				lFX.KillCoroutine();
				FXManager.Instance.AddToPool(lFX.gameObject);
			}
		}
	}

	public static void DisposeAllFX(Dictionary<string, PlayingFX> aFXById)
	{
		foreach (string lId in new List<string>(aFXById.Keys))
		{
			DisposeFX(aFXById, lId);
		}
	}
}
