/*
 * Once given a target, this marker follows the target each frame at a fixed height of 0.05. It
 * shows a material picked by hit points, and stops following when it is pooled.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;
using System.Collections.Generic;

public class SpiderPastille : MonoBehaviour, IPoolObject
{
	public List<Material> m_MatList;
	Transform mTarget;
	
	public void SetTarget(Transform aTarget)
	{
		StopCoroutine("FollowTarget");
		mTarget = aTarget;
		StartCoroutine("FollowTarget");
	}
	
	IEnumerator FollowTarget()
	{
		while(mTarget != null)
		{
			Vector3 targetPos = mTarget.transform.position;
			targetPos.y = 0.05f;
			transform.position = targetPos;
			yield return null;
		}
	}
	
	public void SetHp(int aHp)
	{
		// Out-of-range values pick an end material: with 3 materials, 0 gives the first and 5 the
		// third.
		aHp = Mathf.Clamp(aHp, 1, m_MatList.Count);
		renderer.material = m_MatList[aHp - 1];
	}
	
	public void OnPool ()
	{
		mTarget = null;
		StopAllCoroutines();
	}
	
	public void OnUnpool ()
	{
		transform.rotation = Quaternion.AngleAxis(-90f, Vector3.right);
	}
}
