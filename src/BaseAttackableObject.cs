using BelmeZa;
using UnityEngine;

/// <summary>
/// What the hero learns when it targets an enemy.
/// </summary>
public class TargetInfo
{
	public bool mIsShielded;
}

/// <summary>
/// The base of the enemies and bosses the hero can attack. A pooled enemy is registered with
/// EnemyManager while it is out of the pool, and unregistered when it goes back or is destroyed.
/// </summary>
public class BaseAttackableObject : MonoBehaviour, IPoolObject
{
	protected bool mIsShielded;

	public bool IsTargeted { get; set; }

	protected void Awake()
	{
		IsTargeted = false;
	}

	public virtual void OnUnpool()
	{
		IsTargeted = false;
		EnemyManager.RegisterEnemy(this);
	}

	public virtual void OnPool()
	{
		IsTargeted = false;
		EnemyManager.UnRegisterEnemy(this);
	}

	public virtual void OnDestroy()
	{
		EnemyManager.UnRegisterEnemy(this);
	}

	public virtual bool IsShielded()
	{
		return mIsShielded;
	}

	/// <summary>
	/// The hero aims at this object.
	/// </summary>
	public virtual TargetInfo TagTarget()
	{
		IsTargeted = true;
		return new TargetInfo()
		{
			mIsShielded = IsShielded()
		};
	}

	/// <summary>
	/// A hit from aSource by the hero of aHeroType, shown with aHitFX.
	/// </summary>
	public virtual void ReceiveDamage(Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType)
	{
		IsTargeted = false;
	}

	public virtual void Stun(float aDuration)
	{
	}
}
