// Stand-in for the Interpolate helper: points along a Catmull-Rom spline through the given control points.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	/// <summary>
	/// Walks the spline through aNodes: each segment between two nodes gives 1 + aSlices points, from its
	/// first node on; an open spline ends with its last node, a looped one joins the last node to the
	/// first. The neighbours of the end nodes of an open spline are the end nodes themselves.
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom(Vector3[] aNodes, int aSlices, bool aLoop)
	{
		int lCount = aNodes.Length;
		if (lCount == 0)
		{
			yield break;
		}
		int lSegments = aLoop ? lCount : lCount - 1;
		for (int i = 0; i < lSegments; i++)
		{
			Vector3 lP0 = aNodes[aLoop ? (i - 1 + lCount) % lCount : Mathf.Max(i - 1, 0)];
			Vector3 lP1 = aNodes[i];
			Vector3 lP2 = aNodes[(i + 1) % lCount];
			Vector3 lP3 = aNodes[aLoop ? (i + 2) % lCount : Mathf.Min(i + 2, lCount - 1)];
			for (int j = 0; j <= aSlices; j++)
			{
				yield return CatmullRom(lP0, lP1, lP2, lP3, (float)j / (aSlices + 1));
			}
		}
		if (!aLoop)
		{
			yield return aNodes[lCount - 1];
		}
	}

	private static Vector3 CatmullRom(Vector3 aP0, Vector3 aP1, Vector3 aP2, Vector3 aP3, float aT)
	{
		float lT2 = aT * aT;
		float lT3 = lT2 * aT;
		return 0.5f * (2f * aP1 + (aP2 - aP0) * aT + (2f * aP0 - 5f * aP1 + 4f * aP2 - aP3) * lT2 + (3f * aP1 - aP0 - 3f * aP2 + aP3) * lT3);
	}
}
