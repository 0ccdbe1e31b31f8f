/*
 * Places a protector at a position and shows it. It plays arrival, attack and leave sounds, and
 * hits every enemy-layer collider nearby: the attack step damages them and the leave step stuns
 * them. It hides itself in AnimOver.
 */
using BelmeZa;

public class ProtectorController : UnityEngine.MonoBehaviour {
	public void PerformAOEAttack(UnityEngine.Vector3 aPosition) {
		gameObject.SetActive(true);
		transform.position = aPosition;
	}
	
	void AnimIn()
	{	MonoSingleton<CustomAudioManager>.Instance.PlaySFX("protector_arrival");	}
	void RotateAndShoot()
	{
		MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.PROTECTOR_FX, transform.position, transform.forward, 1.5f, true);
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX("protector_attack");
		
		HitEnemies(false);
	}
	
	void AnimOut()
	{
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX("protector_leave");
		
		HitEnemies(true);
	}
	void AnimOver()
	{
		gameObject.SetActive(false);
	}
	
	void HitEnemies(bool aStun)
	{
		// The mask 1 << ENEMY limits the overlap to the enemy layer, within a radius of 100 around
		// the protector.
		UnityEngine.Collider[] lHittenEnnemies = UnityEngine.Physics.OverlapSphere(transform.position, 100, 1 << LayerConstants.ENEMY);
		foreach(UnityEngine.Collider lCollider in lHittenEnnemies)
		{
			// Each collider's BaseAttackableObject is used without a check. Leaving calls Stun(5).
			// Shooting calls ReceiveDamage with a normal-hit effect credited to TAHU_FIRE.
			if(aStun)
				lCollider.GetComponent<BaseAttackableObject>().Stun(5);			
			else
				lCollider.GetComponent<BaseAttackableObject>().ReceiveDamage(transform.position, 0, 5f, FXManager.EHeroFX.NORMAL_HIT, GameEnums.HEROES.TAHU_FIRE);
		}
	}
}
