/*
 * Runs a melee skull warrior through the base state machine. Spawning resets HP and a rest delay,
 * then Idle counts that rest down and picks Attack when the player is within weapon range, or
 * Moving otherwise. Moving and Attack each run a named coroutine, and each exit handler stops it.
 * Hit returns the warrior to Idle with a fresh rest time. Damage sends it to Hurt, which resumes
 * Attack as a counter if a charge was started but never landed. HP reaching zero enters KO, which
 * plays effects, drops loot and pools the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class SkullWarriorMelee : SkullWarriorBase 
{
	
	/// <summary>
	/// While set, OnUpdateIdle does nothing. OnPlayerEnterKO sets it only while this warrior still
	/// has HP.
	/// </summary>
	private bool mIsPlayerKO;
	/// <summary>
	/// Set when a charge starts, and cleared by Hit and on entering Moving. While set, the next
	/// Attack skips the charge and triggers CounterAttack.
	/// </summary>
	private bool mShouldCounterAttack;
	
	private int mHp;
	private float mRestTime;
	private float mPursueTime;
	private float mMovementSpeed;

	private PlayingFX mAttackChargeFX;
	private PlayingFX mTargetedFX;
	private PlayingFX mStunFX;
	
	private List<PlayingFX> mTelegraphs = new List<PlayingFX>();
	
	private List<IEnumerator> mCoroutines = new List<IEnumerator>();
	

	private Transform TargetTransform
	{
		// Looked up on every access, so it always follows whichever player EnemyManager currently
		// reports.
		get { return EnemyManager.GetCurrentPlayer().transform; }
	}

	
	
	private float DistWithTarget
	{
		get { return Vector3.Distance(transform.position, TargetTransform.position); }
	}
	
	public int HP 
	{ 
		get
		{
			return mHp;
		}
		
		// ReceiveDamage enters Hurt before subtracting, so a lethal hit lands here and overrides
		// Hurt with KO.
		set
		{
			mHp = value;
			mPastille.SetHp(mHp);
			
			if(mHp <= 0)
			{
				mStateMachine.SetState(ENEMY_STATE.KO);
				SetTrigger("Decay");
			}
		}
	}
	
	protected override void InitSkullWarrior()
	{		
		base.InitSkullWarrior();

		mTriggerToReset.AddRange(new string[] {"StartHurt", "StartCharging", "StartAttacking", "CounterAttack", "Spawning", "Decay"});
	}
	
	protected override void OnEnterSpawning()
	{
		// Assigned through the property so the pastille shows the starting HP.
		HP = m_StartHp;
		mStateMachine.SetState(ENEMY_STATE.Idle);
		
		mRestTime = 1.6f; // Wait for spawning animation
		mMovementSpeed = FunctionUtil.GetOneInRange(m_MovementSpeedRange);
		
		SetTrigger("Spawning");
	}
	
	protected override void OnUpdateIdle()
	{
		// A tagged warrior stays frozen in Idle, which TagTarget forces.
		if(IsTargeted || mIsPlayerKO) return;
		
		if(mRestTime > 0)
		{
			mRestTime -= Time.deltaTime;
			return;
		}

		// Enough rest, take a decision
		if(FunctionUtil.IsInRange(DistWithTarget, m_WeaponRange))
		{
			mStateMachine.SetState(ENEMY_STATE.Attack);
		}
		else
		{		
			mStateMachine.SetState(ENEMY_STATE.Moving);
		}
		
		mRestTime -= Time.deltaTime;
	}
	
	protected override void OnEnterMoving()
	{
		mPursueTime = FunctionUtil.GetOneInRange(m_PursueTimeRange);
		StartCoroutine("MoveToAttackRange");
		mShouldCounterAttack = false;
	}
	
	protected override void OnExitMoving()
	{
		base.OnExitMoving();
		
		// Movement sets the position directly, so leftover physics velocity is cleared to stop
		// drift.
		rigidbody.velocity = Vector3.zero;	
		StopCoroutine("MoveToAttackRange");
		mAnimator.SetBool("IsRunning", false);
	}
	
	private IEnumerator MoveToAttackRange()
	{
		mAnimator.SetBool("IsRunning", true);
		
		// Move toward player
		while (!FunctionUtil.IsInRange(DistWithTarget, m_WeaponRange))
		{
			// Pursuit ends when its time runs out, the player is KO, or no enemies are counted.
			// The warrior then rests for a random time before deciding again.
			if(mPursueTime <= 0 || EnemyManager.GetCurrentPlayer().IsKO() || EnemyManager.EnemyCount() <= 0)
			{
				mRestTime = FunctionUtil.GetOneInRange(m_RestTimeAfterMovement);
				mStateMachine.SetState(ENEMY_STATE.Idle);
				yield break;
			}
			
			transform.LookAt(FunctionUtil.ToZeroY(TargetTransform.position), Vector3.up);
			// MoveTowards caps each step at speed times frame time. For example, a speed of 6 at
			// 60 frames per second moves 0.1 units per frame without overshooting.
			transform.position = Vector3.MoveTowards(transform.position, TargetTransform.position, mMovementSpeed * Time.deltaTime);
			mPursueTime -= Time.deltaTime;
			yield return null;
		}
		
		mStateMachine.SetState(ENEMY_STATE.Attack);
	}

	protected override void OnEnterAttack()
	{	
		Glow = true;
		StartCoroutine("AttackPlayerMelee");
		// Overlap avoidance stays off for the whole attack and is turned back on by OnExitAttack.
		AvoidOverlapping = false;
	}

	protected override void OnExitAttack()
	{
		StopCoroutine("AttackPlayerMelee");
		Glow = false;
		AvoidOverlapping = true;
		if(mAttackChargeFX)
		{
			FXManager.Instance.AddToPool(mAttackChargeFX.gameObject);
			mAttackChargeFX = null;
		}
	}
	
	private IEnumerator AttackPlayerMelee()
	{
		transform.LookAt(FunctionUtil.ToZeroY(TargetTransform.position), Vector3.up);

		// First attack: charge for m_AttackChargeTime, then trigger the strike. If the warrior is
		// hurt during the charge, the flag stays set and the retry counterattacks at once.
		if(!mShouldCounterAttack)
		{
			SetTrigger("StartCharging");
			CustomAudioManager.Instance.PlaySFX("enemy_bipede_cast");
			
			Vector3 chargeFXPos = transform.position;
			chargeFXPos.y = 0.1f;
			
			mShouldCounterAttack = true;
			yield return new WaitForSeconds(m_AttackChargeTime);
			SetTrigger("StartAttacking");

		}
		else
		{
			SetTrigger("CounterAttack");			
		}
	}

	protected override void OnEnterHurt()
	{
		StartCoroutine("EnjoyHurt");
	}

	protected override void OnExitHurt()
	{
		StopCoroutine("EnjoyHurt");
	}
	
	private IEnumerator EnjoyHurt()
	{	
		SetTrigger("StartHurt");
		// Fixed hurt duration, after which the counter flag picks the next state.
		yield return new WaitForSeconds(0.47f);
		
		if(mShouldCounterAttack)
		{
			mStateMachine.SetState(ENEMY_STATE.Attack);
		}
		else
		{
			mStateMachine.SetState(ENEMY_STATE.Idle);
		}
	}
	
	protected override void OnEnterStun()
	{
		// Started by name so OnExitStun can stop it with StopCoroutine by the same name.
		StartCoroutine("EnjoyStun", mStunDuration);
	}
	
	protected override void OnExitStun()
	{
		StopCoroutine("EnjoyStun");
		
		if(mStunFX != null)
		{
			FXManager.Instance.AddToPool(mStunFX.gameObject);
			mStunFX = null;
		}
	}
	
	private IEnumerator EnjoyStun(float aDuration)
	{
		CustomAudioManager.Instance.PlaySFX("enemy_stun");
		mStunFX = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.STUN, transform.position, transform.forward, 0f, true);
		
		yield return new WaitForSeconds(aDuration);
		mStateMachine.SetState(ENEMY_STATE.Idle);
	}
	
	protected override void OnEnterKO()
	{	
		if(PlayerProfileManager.Instance.m_CurrentMapId == 1)
		{
			// Tutorial only
			Messenger.Broadcast(EventConstants.TUTO_ENNEMY_KILLED);
		}
		
		AnalycticManager.Instance.IncrementNbEnemyDestroyed();
		
		// Death effect sits two units behind the warrior, facing backward.
		FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.DEATH, transform.position + transform.forward * -2, transform.forward * -1, 1f, true);
		
		LootManager.Instance.ProduceLoot(m_LootSet, transform.position);
		CustomAudioManager.Instance.PlaySFX("enemy destroy", Camera.main.transform);

		CleanAndPool();
	}
	
	protected override void OnPlayerEnterKO()
	{
		if(HP > 0)
		{
			mIsPlayerKO = true;
			mStateMachine.SetState(ENEMY_STATE.Idle);
		}
	}
	
	protected override void OnPlayerExitKO()
	{
		mIsPlayerKO = false;
	}

	private void Hit()
	{
		Glow = false;
		
		mShouldCounterAttack = false;
		
		FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.ATTACK_HIT, GetAttackFXPos(), transform.forward, 1f, true);

		CustomAudioManager.Instance.PlaySFX("enemy_bipede_attack");

		
		int mask = 1 << LayerConstants.PLAYER;
        
		// Checks only the player layer, in a sphere of radius 2.5 centered 4 units ahead. Only the
		// first collider found receives the hit.
		Collider[] HitColliders = Physics.OverlapSphere(transform.position + transform.forward * 4, 2.5f, mask);
      
		if(HitColliders.Length > 0)
		{
			HitColliders[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);
		}
		// Sets the rest that Idle waits out before the warrior decides again.
		mRestTime = FunctionUtil.GetOneInRange(m_RestTimeAfterAttack);

		mStateMachine.SetState(ENEMY_STATE.Idle);
	}

	public override TargetInfo TagTarget()
	{
		// Forcing Idle ends any move or attack coroutine through its exit handler.
		IsTargeted = true;
		mStateMachine.SetState(ENEMY_STATE.Idle);

		Vector3 fxPos = transform.position;
		fxPos.y = 0.2f;
		
		mTargetedFX = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.TARGETED_BEAM, fxPos, transform.forward, 0f, true);
		
		return new TargetInfo();
	}
	
	public override void ReceiveDamage(Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType)
	{
		// The targeting beam from TagTarget is returned to the pool on the first damage taken.
		if(mTargetedFX != null)
		{
			FXManager.Instance.AddToPool(mTargetedFX.gameObject);
			mTargetedFX = null;
		}
		
		CustomAudioManager.Instance.PlaySFX("enemy_spider_wound");
		
		transform.LookAt(FunctionUtil.ToZeroY(aSource), Vector3.up);
		FXManager.Instance.PlayHeroFX(aHitFX, aHeroType, transform.position + transform.forward * -2, transform.forward * -1, 1f, true);
		mStateMachine.SetState(ENEMY_STATE.Hurt);
		HP -= aDamage;
	}
	
	private Vector3 GetAttackFXPos()
	{
		// Five units ahead, pinned just above ground level.
		Vector3 res = transform.position + transform.forward * 5;
		res.y = 0.1f;
		return res;
	}

}
