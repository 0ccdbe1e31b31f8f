using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The skull warriors' and skull bosses' shared AI: the ENEMY_STATE states run through mStateMachine,
/// each calling the virtual OnEnter / OnUpdate / OnExit hook that a warrior overrides. A pooled warrior
/// spawns when it leaves the pool; it keeps away from the other enemies while AvoidOverlapping is on.
/// </summary>
public class SkullWarriorBase : BaseAttackableObject
{
	public enum ENEMY_STATE
	{
		Spawning,
		Intro,
		Idle,
		Moving,
		Attack,
		Attack2,
		Casting,
		Recover,
		Hurt,
		Stunned,
		KO
	}

	#region Parameters
	public int m_StartHp = 3;
	public FloatRange m_WeaponRange;
	public FloatRange m_MovementSpeedRange;
	public FloatRange m_PursueTimeRange;
	public FloatRange m_RestTimeAfterAttack;
	public FloatRange m_RestTimeAfterMovement;
	public float m_AttackChargeTime = 1f;
	public LootManager.ELootSet m_LootSet;
	public RData m_Pastille;
	public GameObject m_Armor;
	#endregion

	#region Members
	protected StateMachine mStateMachine;
	protected Animator mAnimator;
	protected SpiderPastille mPastille;
	protected float mStunDuration;
	protected float mOverlappingRadius = 3f;
	/// <summary>
	/// Triggers cleared before each new one is set, so they do not stack.
	/// </summary>
	protected List<string> mTriggerToReset = new List<string>();
	private bool mGlow;
	#endregion

	#region Properties
	public bool AvoidOverlapping { get; set; }

	/// <summary>
	/// Lights the warrior's materials up while it is about to strike or is shielded.
	/// </summary>
	public bool Glow
	{
		get { return mGlow; }
		set
		{
			mGlow = value;
			foreach (Renderer lRenderer in GetComponentsInChildren<Renderer>())
			{
				lRenderer.material.SetFloat("_Glow", value ? 1f : 0f);
			}
		}
	}

	protected Transform PlayerTransform
	{
		get { return EnemyManager.GetCurrentPlayer().transform; }
	}

	protected float DistWithPlayer
	{
		get { return Vector3.Distance(transform.position, PlayerTransform.position); }
	}
	#endregion

	#region Life
	protected new void Awake()
	{
		base.Awake();
		InitSkullWarrior();
	}

	/// <summary>
	/// Builds the state machine with every state's hooks and listens to the hero's knock-outs.
	/// </summary>
	protected virtual void InitSkullWarrior()
	{
		mAnimator = GetComponent<Animator>();
		mStateMachine = new StateMachine();
		AvoidOverlapping = true;
		AddState(ENEMY_STATE.Spawning, OnEnterSpawning, null, null);
		AddState(ENEMY_STATE.Intro, OnEnterIntro, OnUpdateIntro, OnExitIntro);
		AddState(ENEMY_STATE.Idle, OnEnterIdle, OnUpdateIdle, OnExitIdle);
		AddState(ENEMY_STATE.Moving, OnEnterMoving, null, OnExitMoving);
		AddState(ENEMY_STATE.Attack, OnEnterAttack, null, OnExitAttack);
		AddState(ENEMY_STATE.Attack2, OnEnterAttack2, null, OnExitAttack2);
		AddState(ENEMY_STATE.Casting, OnEnterCasting, null, OnExitCasting);
		AddState(ENEMY_STATE.Recover, OnEnterRecover, null, OnExitRecover);
		AddState(ENEMY_STATE.Hurt, OnEnterHurt, null, OnExitHurt);
		AddState(ENEMY_STATE.Stunned, OnEnterStun, null, OnExitStun);
		AddState(ENEMY_STATE.KO, OnEnterKO, null, null);
		Messenger.AddListener(EventConstants.ON_ENTER_KO, OnPlayerEnterKO);
		Messenger.AddListener(EventConstants.ON_EXIT_KO, OnPlayerExitKO);
	}

	private void AddState(ENEMY_STATE aState, System.Action aOnEnter, System.Action aOnUpdate, System.Action aOnExit)
	{
		mStateMachine.AddState(aState, StateMachine.TypeActionState.OnEnter, aOnEnter);
		if (aOnUpdate != null)
		{
			mStateMachine.AddState(aState, StateMachine.TypeActionState.Update, aOnUpdate);
		}
		if (aOnExit != null)
		{
			mStateMachine.AddState(aState, StateMachine.TypeActionState.OnExit, aOnExit);
		}
	}

	/// <summary>
	/// A warrior out of the pool gets its pastille and spawns.
	/// </summary>
	public override void OnUnpool()
	{
		base.OnUnpool();
		InitPastille();
		mStateMachine.SetState(ENEMY_STATE.Spawning);
	}

	/// <summary>
	/// Stops everything the warrior runs and gives it and its pastille back to the pool.
	/// </summary>
	protected virtual void CleanAndPool()
	{
		StopAllCoroutines();
		DisposePastille();
		PoolManager.Instance.PoolObject(gameObject);
	}

	public override void OnDestroy()
	{
		Messenger.RemoveListener(EventConstants.ON_ENTER_KO, OnPlayerEnterKO);
		Messenger.RemoveListener(EventConstants.ON_EXIT_KO, OnPlayerExitKO);
		base.OnDestroy();
	}

	private void Update()
	{
		mStateMachine.SMUpdate();
		if (AvoidOverlapping)
		{
			KeepAwayFromOthers();
		}
	}

	private void FixedUpdate()
	{
		mStateMachine.SMFixedUpdate();
	}

	private void KeepAwayFromOthers()
	{
		foreach (Collider lOther in Physics.OverlapSphere(transform.position, mOverlappingRadius, 1 << LayerConstants.ENEMY))
		{
			Vector3 lAway = (transform.position - lOther.transform.position).ToZeroY();
			if (lOther.gameObject != gameObject && lAway.sqrMagnitude > 0f)
			{
				transform.position += lAway.normalized * Mathf.Min(mOverlappingRadius - lAway.magnitude, 5f * Time.deltaTime);
			}
		}
	}
	#endregion

	#region Pastille and animation
	protected void InitPastille()
	{
		if (!RData.IsNullOrEmpty(m_Pastille))
		{
			if (!PoolManager.Instance.HasPool(m_Pastille.name))
			{
				PoolManager.Instance.AddPrefabToPool(m_Pastille, null, 0);
			}
			mPastille = PoolManager.Instance.GetObjectForType(m_Pastille.name).GetComponent<SpiderPastille>();
			mPastille.SetTarget(transform);
		}
	}

	protected void DisposePastille()
	{
		if (mPastille != null)
		{
			PoolManager.Instance.PoolObject(mPastille.gameObject);
			mPastille = null;
		}
	}

	protected void SetTrigger(string aTrigger)
	{
		foreach (string lTrigger in mTriggerToReset)
		{
			mAnimator.ResetTrigger(lTrigger);
		}
		mAnimator.SetTrigger(aTrigger);
	}

	/// <summary>
	/// A footstep, sent by the walk animation.
	/// </summary>
	public virtual void Step()
	{
		CustomAudioManager.Instance.PlaySFX("enemy_bipede_step");
	}

	public override void Stun(float aDuration)
	{
		mStunDuration = aDuration;
		mStateMachine.SetState(ENEMY_STATE.Stunned);
	}
	#endregion

	#region State hooks
	protected virtual void OnEnterSpawning() { }
	protected virtual void OnEnterIntro() { }
	protected virtual void OnUpdateIntro() { }
	protected virtual void OnExitIntro() { }
	protected virtual void OnEnterIdle() { }
	protected virtual void OnUpdateIdle() { }
	protected virtual void OnExitIdle() { }
	protected virtual void OnEnterMoving() { }
	protected virtual void OnExitMoving() { }
	protected virtual void OnEnterAttack() { }
	protected virtual void OnExitAttack() { }
	protected virtual void OnEnterAttack2() { }
	protected virtual void OnExitAttack2() { }
	protected virtual void OnEnterCasting() { }
	protected virtual void OnExitCasting() { }
	protected virtual void OnEnterRecover() { }
	protected virtual void OnExitRecover() { }
	protected virtual void OnEnterHurt() { }
	protected virtual void OnExitHurt() { }
	protected virtual void OnEnterStun() { }
	protected virtual void OnExitStun() { }
	protected virtual void OnEnterKO() { }
	protected virtual void OnPlayerEnterKO() { }
	protected virtual void OnPlayerExitKO() { }
	#endregion
}
