/*
 * Runs a pooled attack that either fills a ground telegraph in place or first flies a projectile
 * to TargetPosition and then fills. Callers set TargetPosition and ShouldFlyToTarget before
 * calling LaunchTelegraph. The fill lasts m_TelegraphTime seconds and drives the telegraph
 * effect's _FillAmount upward. It then hits at most one player collider within radius 3, plays an
 * explosion and pools this object. OnPool stops every coroutine and clears the launch settings.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class TelegraphAttack : MonoBehaviour, IPoolObject
{
	public AnimationCurve m_FlyCurve;
	public Transform m_ProjectileHead;
	public Transform m_ProjectileTail;
	public float m_TelegraphTime = 1f;
	
	public Vector3 TargetPosition { get; set; }
	public bool ShouldFlyToTarget { get; set; }
	Transform ProjectileTransform
	{
		get
		{
			// With no head assigned, or a destroyed one, this object's own transform is moved and
			// read as the projectile.
			return m_ProjectileHead != null ? m_ProjectileHead : transform;
		}
	}	
	
	public void LaunchTelegraph()
	{
		if(ShouldFlyToTarget) StartCoroutine("FlyToTarget");
		else  StartCoroutine("FillTelegraph");
	}
	
	IEnumerator FillTelegraph()
	{
		PlayingFX chargeup = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOMB_CHARGEUP, ProjectileTransform.position, Vector3.zero, 0);
		PlayingFX telegraph = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, ProjectileTransform.position, Vector3.zero, 0);		
		telegraph.renderer.material.SetColor("_LineColor", new Color(0, 0.88f, 0.88f, 0.5f));
		telegraph.transform.localScale = new Vector3(0.7f, 1, 0.7f);
		
		float timeDone = 0f;
		float totalTime = m_TelegraphTime;
		
		CustomAudioManager.Instance.PlaySFX("archer_charge");
		while(timeDone < totalTime)
		{
			// With m_TelegraphTime 1 and 0.25-second frames, the ratio runs 0, 0.25, 0.5, 0.75 and
			// the loop then ends. A telegraph time of 0 skips the loop and hits at once.
			var ratio = timeDone / totalTime;
			
			if(telegraph != null)
			{
				telegraph.gameObject.renderer.material.SetFloat("_FillAmount", ratio);
			}
			
			timeDone += Time.deltaTime;
			yield return null;
		}
		
		LayerMask playerMask = 1 << LayerConstants.PLAYER;
		// Only the first collider found is hit, and its GameObject is expected to carry a
		// PlayerController.
		Collider[] colliderList = Physics.OverlapSphere(ProjectileTransform.position, 3, playerMask);
		if(colliderList.Length > 0)
		{
			colliderList[0].gameObject.GetComponent<PlayerController>().ReceiveHit(ProjectileTransform.position, false);
		}
		
		if(telegraph != null)
		{
			FXManager.Instance.AddToPool(telegraph.gameObject);
			telegraph = null;
		}
		
		if(chargeup != null)
		{
			FXManager.Instance.AddToPool(chargeup.gameObject);
			chargeup = null;
		}
		
	    // The explosion and sound start at the projectile's position before this object goes back
	    // to the pool.
	    FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.SKULLWARRIOR_PROJECTILE_EXPLOSION, ProjectileTransform.position, transform.forward, 2.5f);
		
		CustomAudioManager.Instance.PlaySFX("archer_explode");
		
		PoolManager.Instance.PoolObject(gameObject);
	}
	
	IEnumerator FlyToTarget()
	{
		Vector3 startPos = transform.position;
		if(m_ProjectileHead != null)
		{
			m_ProjectileHead.position = startPos;
		}
		
		if(m_ProjectileTail != null)
		{
			m_ProjectileTail.position = startPos;
		}
		
		if(m_ProjectileHead != null) m_ProjectileHead.gameObject.SetActive(true);
		if(m_ProjectileTail != null) m_ProjectileTail.GetComponent<SmoothFollow>().speed = 20;
		
		float speedPerSec = 50f;
		// totalDistance is fixed at launch and progress is (totalDistance - dist) / totalDistance.
		// With 20 total and 15 left, the curve is read at 0.25. Its value scales both speed and
		// height: a value of 0.5 moves 25 units per second and sets the height to half of
		// startPos.y.
		float totalDistance = Vector3.Distance(TargetPosition, startPos);
		Vector3 temp = TargetPosition;
		
		transform.LookAt(temp, Vector3.up);
		Vector3 rotation = new Vector3(0, 1800f, 0);
		
		yield return null;
		while(Vector3.SqrMagnitude(ProjectileTransform.position - TargetPosition) > 0.1f)
		{
			Vector3 endPos = TargetPosition;
			float dist = Vector3.Distance(endPos, ProjectileTransform.position);
			endPos.y = startPos.y;
			// The flight ends within 1 unit of the target, measured before endPos is flattened, or
			// once the squared distance falls to 0.1.
			if(dist <= 1)
				break;
			
			float value = m_FlyCurve.Evaluate((totalDistance - dist) / totalDistance);
			ProjectileTransform.position = Vector3.MoveTowards(ProjectileTransform.position, endPos, speedPerSec * value * Time.deltaTime);
			value *= startPos.y;
			ProjectileTransform.position = new Vector3(ProjectileTransform.position.x, value, ProjectileTransform.position.z);
			
			if(m_ProjectileHead != null)
			{
				m_ProjectileHead.Rotate(rotation * Time.deltaTime, Space.World);
			}
			
			if(m_ProjectileTail != null)
			{
				m_ProjectileTail.Rotate(rotation * Time.deltaTime, Space.World);
			}		
			yield return null;
		}
		
		// After the flight the head is hidden and the tail's follow speed goes back to 50. The
		// same fill then runs at the projectile's last position.
		if(m_ProjectileHead != null) m_ProjectileHead.gameObject.SetActive(false);
		if(m_ProjectileTail != null) m_ProjectileTail.GetComponent<SmoothFollow>().speed = 50;
		
		StartCoroutine("FillTelegraph");
		
	}
	
	#region IPoolObject implementation
	public void OnPool ()
	{
		StopAllCoroutines();
		// A reused instance therefore fills in place unless the caller sets the flight again.
		ShouldFlyToTarget = false;
		TargetPosition = Vector3.zero;
		if(m_ProjectileHead != null)
		{
			m_ProjectileHead.position = Vector3.zero;
		}
		
		if(m_ProjectileTail != null)
		{
			m_ProjectileTail.position = Vector3.zero;
		}
	}
	
	public void OnUnpool ()
	{}
	#endregion
}
