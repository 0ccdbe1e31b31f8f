/*
 * Runs a boss fight as a state machine. ARENA_BOSS_BEGIN starts it in Scream, whose ScreamEvent
 * spawns minions and raises the shield. Idle then either jumps the boss onto an arch for repeated
 * ground pounds, when 12 or more enemies are alive, or drops the shield and Charges for
 * m_SummonCastTime before screaming again. Damage during Charge leads to Hurt, and HurtDone counts
 * hits toward a KO. Damage during KO drains HP until the boss dies. Coroutines are started and
 * stopped by name, so the enter/exit handlers can cancel them.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;

public class BossLordSkullSpider : BaseAttackableObject
{
	/// <summary>
	/// Charge, OnArch and KO also get exit handlers, because they start coroutines, change the
	/// camera or hold a layer that must be undone when they are left.
	/// </summary>
	private enum BOSS_STATES
	{
		Idle,
		Charge,
		Scream,
		JumpOut,
		Hurt,
		OnArch,
		KO,
		Dead
	}

	/// <summary>
	/// The setter broadcasts only on a real change, so setting the same value twice sends nothing.
	/// ReceiveDamage checks the state, not this flag.
	/// </summary>
	private bool IsInvincible
	{
		get
		{
			return mInvincible;
		}
		set
		{
			if(mInvincible != value)
			{
				mInvincible = value;
				
				if(mInvincible)
				{
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
				}
				else
				{
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
				}
			}
		}
	}

	/// <summary>
	/// The telegraph lasts m_TotalTargetTime and follows the player for the first
	/// m_TargetFollowTimeRatio of it; with 2 and 0.6 it tracks for 1.2 s, then stays fixed for 0.8
	/// s.
	/// </summary>
	public float m_TotalTargetTime = 2f;
	public float m_TargetFollowTimeRatio = 0.6f;
	public float m_SummonCastTime = 4f;
	public float m_TimeBeforeStartBouncing = 1f;
	public float m_DiveBombAttackRadius = 6f;
	
	/// <summary>
	/// Number of HurtDone calls with no enemies alive that are needed to enter KO.
	/// </summary>
	public int m_HitsToGoDown = 3;

	/// <summary>
	/// Each KO hit removes m_DamagePerHit * aDamage; with 60, 20, 5 and aDamage 1, four hits end a
	/// KO and three KOs kill.
	/// </summary>
	public int m_MaxHP = 60;
	public int m_HpToLoseEachKo = 20;
	public int m_DamagePerHit = 5;
	public int m_BounceCountBeforeCast = 3;

	public EnemySpawner m_Spawner;
	public List<EnemySpawnerUtil.WaveEntry> m_Enemies;
	/// <summary>
	/// Summoning tops the enemy count up to this value; with 0 nothing is spawned.
	/// </summary>
	public int m_MaxEnemyCount = 0;

	public List<GameObject> m_ArchList;

	private Vector3 mStartPos;
	private Quaternion mStartRot;

	private StateMachine mStateMachine;
	private Animator mAnimator;
	private PlayingFX mDiveBombTelegraph;

	private int mHp = 0;
	private int mHpLeftThisKo = 0;
	/// <summary>
	/// Remaining pounds after the first one in the current arch sequence.
	/// </summary>
	private int mBouncesLeft = 0;
	private int mHitsLeftToGoDown = 0;

	private Transform mPlayerRef;

	private bool mInvincible = false;

	private AudioObject mCastingSound;
	private GameObject mPreviousTarget = null;

	/// <summary>
	/// Only registers for the battle start; nothing fights until BeginBattle runs.
	/// </summary>
	void Start ()
	{
		Messenger.AddListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		gameObject.AddComponent<MatCapSetter>();

		mHp = m_MaxHP;
		mHpLeftThisKo = m_HpToLoseEachKo;
		mHitsLeftToGoDown = m_HitsToGoDown;

		gameObject.layer = LayerConstants.IGNORE_PLAYER;

		mAnimator = gameObject.GetComponent<Animator>();
		InitStateMachine();

		mStartPos = transform.position;
		mStartRot = transform.rotation;

		EnemyManager.CurrentBoss = GameEnums.Boss.SkullSpider;
	}

	void InitStateMachine()
	{
		mStateMachine = new StateMachine();
		mStateMachine.AddState(BOSS_STATES.Idle, StateMachine.TypeActionState.OnEnter, OnIdleEnter);
		mStateMachine.AddState(BOSS_STATES.Charge, StateMachine.TypeActionState.OnEnter, OnChargeEnter);
		mStateMachine.AddState(BOSS_STATES.Charge, StateMachine.TypeActionState.OnExit, OnChargeExit);
		mStateMachine.AddState(BOSS_STATES.Scream, StateMachine.TypeActionState.OnEnter, OnScreamEnter);
		mStateMachine.AddState(BOSS_STATES.JumpOut, StateMachine.TypeActionState.OnEnter, OnJumpOutEnter);
		mStateMachine.AddState(BOSS_STATES.Hurt, StateMachine.TypeActionState.OnEnter, OnHurtEnter);
		mStateMachine.AddState(BOSS_STATES.OnArch, StateMachine.TypeActionState.OnEnter, OnOnArchEnter);
		mStateMachine.AddState(BOSS_STATES.OnArch, StateMachine.TypeActionState.OnExit, OnOnArchExit);
		mStateMachine.AddState(BOSS_STATES.KO, StateMachine.TypeActionState.OnEnter, OnKOEnter);
		mStateMachine.AddState(BOSS_STATES.KO, StateMachine.TypeActionState.OnExit, OnKOExit);
		mStateMachine.AddState(BOSS_STATES.Dead, StateMachine.TypeActionState.OnEnter, OnDeadEnter);
	}

	/// <summary>
	/// Removes its own listener so a repeated ARENA_BOSS_BEGIN cannot restart the fight.
	/// </summary>
	void BeginBattle(Transform aPlayerRef)
	{
		mPlayerRef = aPlayerRef;
		Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		Messenger.Broadcast(EventConstants.BOSS_START);
		mStateMachine.SetState(BOSS_STATES.Scream);
		EnemyManager.LastEnemyRemoved += OnLastEnemyRemoved;
	}

	/// <summary>
	/// With 12 or more enemies alive the boss skips charging and goes back to the arches, keeping
	/// the shield up.
	/// </summary>
	void OnIdleEnter()
	{
		if(EnemyManager.EnemyCount() >= 12)
		{
			mStateMachine.SetState(BOSS_STATES.JumpOut);
		}
		else
		{
			IsInvincible = false;
			mStateMachine.SetState(BOSS_STATES.Charge);
		}
	}

	/// <summary>
	/// The boss sits on the BOSS_SPIDER layer only while charging, in KO and during KO spasms;
	/// OnChargeExit restores IGNORE_PLAYER.
	/// </summary>
	void OnChargeEnter()
	{
		mCastingSound = CustomAudioManager.Instance.PlaySFX("boss_cast");
		SetTrigger("StartSpawnCharge");
		gameObject.layer = LayerConstants.BOSS_SPIDER;
		StartCoroutine("Charge");
	}

	/// <summary>
	/// If Hurt interrupts the charge, OnChargeExit stops this by name, so the Scream transition
	/// never fires.
	/// </summary>
	IEnumerator Charge()
	{
		yield return new WaitForSeconds(m_SummonCastTime);
		mStateMachine.SetState(BOSS_STATES.Scream);
	}

	void OnChargeExit()
	{
		if(mCastingSound != null)
		{
			mCastingSound.DestroyAudioObject();
			mCastingSound = null;
		}

		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		StopCoroutine("Charge");
	}

	/// <summary>
	/// Minions are spawned later, in ScreamEvent, not on entry.
	/// </summary>
	void OnScreamEnter()
	{
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
		SetTrigger("StartScream");
	}

	void OnJumpOutEnter()
	{
		IsInvincible = true;
		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		SetTrigger("JumpOut");
	}

	void OnHurtEnter()
	{
		SetTrigger("Hurt");
	}

	void OnOnArchEnter()
	{
		StartCoroutine("OnArchIdle");
	}

	/// <summary>
	/// OnOnArchExit stops this wait if the state changes before it finishes.
	/// </summary>
	IEnumerator OnArchIdle()
	{
		yield return new WaitForSeconds(m_TimeBeforeStartBouncing);
		SetTrigger("ArchOut");
	}

	void OnOnArchExit()
	{
		StopCoroutine("OnArchIdle");
	}

	/// <summary>
	/// The current camera target is saved so OnKOExit can hand the camera back to it.
	/// </summary>
	void OnKOEnter()
	{
		mPreviousTarget = Camera.main.GetComponent<GameCamera>().GetTarget();
		Camera.main.GetComponent<GameCamera>().SetTarget(gameObject, false);

		if(ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
		{
			Camera.main.GetComponent<GameCamera>().GotoCloseUpView(0.5f);
		}
		gameObject.layer = LayerConstants.BOSS_SPIDER;
		EnemyManager.GetCurrentPlayer().DisableMovements();
		SetTrigger("StartKoSequence");
	}

	/// <summary>
	/// The shield goes back up here, so the boss stays shielded until the next Idle entry finds
	/// fewer than 12 enemies.
	/// </summary>
	void OnKOExit()
	{
		Camera.main.GetComponent<GameCamera>().SetTarget(mPreviousTarget, true);

		if(ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
		{
			Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.5f);
		}
		IsInvincible = true;
		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		EnemyManager.GetCurrentPlayer().EnableMovements();
	}

	void OnDeadEnter()
	{
		Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.25f);

		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		SetTrigger("Death");
		CustomAudioManager.Instance.PlaySFX("boss_spider_destroy");
		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 2f, 0.99f);
		Messenger.Broadcast<Transform>(EventConstants.BOSS_BATTLE_WON, mPlayerRef);
		StartCoroutine("OnBattleWon");
	}

	/// <summary>
	/// Counts unscaled time because the time scale is 0.1. A scaled 1.5 s wait would last about 15
	/// real seconds.
	/// </summary>
	IEnumerator OnBattleWon()
	{
		TimeScaleManager.Instance.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
		
		float manualWaitTime = 0f;
		while(manualWaitTime < 1.5f)
		{
			manualWaitTime += Time.unscaledDeltaTime;
			yield return null;
		}
		
		TimeScaleManager.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
	}

	void ScreamEvent()
	{
		StartCoroutine("SpawnMinions");
	}

	/// <summary>
	/// Example: m_MaxEnemyCount 10 with 4 alive summons up to 6, one per frame. This also
	/// re-enables player controls, which ReceiveDamage disabled at the end of a KO.
	/// </summary>
	IEnumerator SpawnMinions()
	{
		IsInvincible = true;
		mPlayerRef.GetComponent<PlayerController>().EnableControls();
		// Each wave starts from the full per-entry amounts.
		m_Enemies.ForEach(a => {a.ResetAmountLeft();} );

		int amountToSummon = Mathf.Max(m_MaxEnemyCount - EnemyManager.EnemyCount(), 0); 

		for(int i = 0; i < amountToSummon; ++i)
		{
			// Only entries with AmountLeft above zero are drawn from. If the combined amounts are
			// smaller than amountToSummon, this list becomes empty and the wave ends there.
			List<EnemySpawnerUtil.WaveEntry> enemiesToSpawn = m_Enemies.FindAll(a => (a.AmountLeft > 0));
			if (enemiesToSpawn.Count == 0)
			{
				break;
			}
			int index = Random.Range(0, enemiesToSpawn.Count);
			enemiesToSpawn[index].AmountLeft -= 1;
			m_Spawner.SpawnEnemy(enemiesToSpawn[index].EnemyRData);
			yield return null;
		}
	}

	/// <summary>
	/// The arch's transform becomes the boss pose before OnArch starts its wait.
	/// </summary>
	void JumpOutDone()
	{
		GameObject arch = GetRandomArch();
		transform.position = arch.transform.position;
		transform.rotation = arch.transform.rotation;
		mStateMachine.SetState(BOSS_STATES.OnArch);
	}

	GameObject GetRandomArch()
	{
		return m_ArchList[Random.Range(0, m_ArchList.Count)];
	}

	/// <summary>
	/// Example: with 3, the boss pounds once, then up to three more times while enemies remain.
	/// </summary>
	void ArchOutDone()
	{
		mBouncesLeft = m_BounceCountBeforeCast;
		StartCoroutine("ShowTelegraphThenDoGroundPound");
	}

	/// <summary>
	/// The boss is parked far off-screen while the telegraph runs. It then lands where the
	/// telegraph ended, at ground height 0.2, with its starting rotation.
	/// </summary>
	IEnumerator ShowTelegraphThenDoGroundPound()
	{
		transform.position = new Vector3(1000000f, 1000000f, 1000000f);
		Vector3 fxPos = mPlayerRef.transform.position;
		fxPos.y = 0.2f;

		// Targeting waits while the player is knocked out; fxPos keeps the position read before
		// the wait.
		while(mPlayerRef.GetComponent<PlayerController>().IsKO())
		{
			yield return null;
		}

		mDiveBombTelegraph = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, fxPos, Vector3.zero, 0f);
		mDiveBombTelegraph.renderer.material.SetColor("_LineColor", Color.black);
		mDiveBombTelegraph.transform.localScale = new Vector3(1f, 1f, 1f);

		float timeDone = 0f;
		float totalTime = m_TotalTargetTime;

		while(timeDone < totalTime)
		{
			float ratio = timeDone / totalTime;

			if(ratio < m_TargetFollowTimeRatio)
			{
				fxPos = mPlayerRef.transform.position;
				fxPos.y = 0.2f;

				if(mDiveBombTelegraph != null)
				{
					mDiveBombTelegraph.transform.position = fxPos;
				}
			}

			if(mDiveBombTelegraph != null)
			{
				// The fill ratio runs from 0 toward 1 over the telegraph's lifetime, including the
				// frozen part.
				mDiveBombTelegraph.gameObject.renderer.material.SetFloat("_FillAmount", ratio);
			}

			timeDone += Time.deltaTime;

			yield return null;
		}
		
		SetTrigger("StartGroundPound");
		transform.position = fxPos;
		transform.rotation = mStartRot;
	}

	/// <summary>
	/// Only the first player collider inside m_DiveBombAttackRadius is hit. The telegraph goes back
	/// to the FX pool before the impact effect plays.
	/// </summary>
	void GroundPoundHit()
	{
		int playerMask = 1 << LayerConstants.PLAYER;
		Collider[] coll = Physics.OverlapSphere(transform.position, m_DiveBombAttackRadius, playerMask);

		if(coll.Length > 0)
		{
			coll[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);
		}

		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 0.5f, 0.99f);

		if(mDiveBombTelegraph != null)
		{
			FXManager.Instance.AddToPool(mDiveBombTelegraph.gameObject);
			mDiveBombTelegraph = null;
		}

		FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_DIVEBOMB_IMPACT, transform.position, transform.forward, 2.5f);
		StartCoroutine("OnGroundPoundHit");
	}

	/// <summary>
	/// Another pound happens only while bounces remain and enemies are alive. The boss rises to
	/// y=100 over 1.5 s, then targets again; otherwise it returns to Idle after 0.5 s.
	/// </summary>
	IEnumerator OnGroundPoundHit()
	{
		if(mBouncesLeft > 0 && EnemyManager.EnemyCount() > 0)
		{
			mBouncesLeft -= 1;
			float timeDone = 0f;
			float totalTime = 1.5f;
			Vector3 startPos = transform.position;
			Vector3 endPos = startPos;
			endPos.y = 100f;

			while(timeDone < totalTime)
			{
				transform.position = Vector3.Lerp(startPos, endPos, timeDone/totalTime);
				timeDone += Time.deltaTime;
				yield return null;
			}

			StartCoroutine("ShowTelegraphThenDoGroundPound");
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			mStateMachine.SetState(BOSS_STATES.Idle);
		}
	}

	/// <summary>
	/// While enemies remain, a hit only sends the boss away and does not count toward a KO.
	/// </summary>
	void HurtDone()
	{
		if(EnemyManager.EnemyCount() > 0)
		{
			mStateMachine.SetState(BOSS_STATES.JumpOut);
		}
		else
		{
			mHitsLeftToGoDown -= 1;
			
			if(mHitsLeftToGoDown <= 0)
			{
				// The counter is refilled before entering KO, so the next cycle again needs
				// m_HitsToGoDown hits.
				mHitsLeftToGoDown = m_HitsToGoDown;
				mStateMachine.SetState(BOSS_STATES.KO);
			}
			else
			{
				mStateMachine.SetState(BOSS_STATES.Charge);
			}
		}
	}

	void KOOutDone()
	{
		mStateMachine.SetState(BOSS_STATES.Scream);
	}

	/// <summary>
	/// Damage counts only in KO, where it drains HP, and in Charge, where it triggers Hurt; in
	/// every other state it is ignored.
	/// </summary>
	public override void ReceiveDamage(Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType)
	{
		if(mStateMachine.CompareState(BOSS_STATES.KO))
		{
			mHpLeftThisKo -= (m_DamagePerHit * aDamage);
			mHp -= (m_DamagePerHit *aDamage);
		
			// The broadcast value is the HP fraction: 40 of 60 sends about 0.667, and overkill can
			// send a negative value.
			Messenger.Broadcast<float>(EventConstants.BOSS_LORD_SKULL_SPIDER_HP_CHANGED, ((float)(mHp) / ((float)m_MaxHP)));
		
			PlaySound("boss_spider_wound");

			// Example: 20 per KO and 5 per hit; the fourth hit reaches 0, refills the quota and
			// either ends the KO or kills.
			if(mHpLeftThisKo <= 0)
			{
				mHpLeftThisKo = m_HpToLoseEachKo;
				mPlayerRef.GetComponent<PlayerController>().DisableControls();

				if(mHp > 0)
				{
					// The KO state itself ends later, when KOOutDone switches to Scream.
					SetTrigger("EndKoSequence");
					TimeScaleManager.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
					
					gameObject.layer = LayerConstants.IGNORE_PLAYER;
				}
				else
				{
					mStateMachine.SetState(BOSS_STATES.Dead);
				}
			}
			else
			{
				SetTrigger("Spasm");
				gameObject.layer = LayerConstants.BOSS_SPIDER;
			}
		}
		else if(mStateMachine.CompareState(BOSS_STATES.Charge))
		{
			mStateMachine.SetState(BOSS_STATES.Hurt);
		}
	}

	void OnLastEnemyRemoved()
	{
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
	}

	/// <summary>
	/// Undoes both subscriptions; removing the already-removed battle listener is part of this
	/// cleanup.
	/// </summary>
	public void OnDestroy()
	{
		EnemyManager.CurrentBoss = GameEnums.Boss.None;
		Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		EnemyManager.LastEnemyRemoved -= OnLastEnemyRemoved;
		base.OnDestroy();
	}

	/// <summary>
	/// Clearing every other trigger first keeps a stale, unconsumed trigger from firing a wrong
	/// transition later.
	/// </summary>
	void SetTrigger(string aTrigger)
	{
		ResetTriggers();
		mAnimator.SetTrigger(aTrigger);
	}

	void ResetTriggers()
	{
		mAnimator.ResetTrigger("StartSpawnCharge");
		mAnimator.ResetTrigger("StartScream");
		mAnimator.ResetTrigger("JumpOut");
		mAnimator.ResetTrigger("Hurt");
		mAnimator.ResetTrigger("ArchOut");
		mAnimator.ResetTrigger("StartKoSequence");
		mAnimator.ResetTrigger("EndKoSequence");
		mAnimator.ResetTrigger("Death");
		mAnimator.ResetTrigger("Spasm");
	}

	void PlaySound(string aSound)
	{
		CustomAudioManager.Instance.PlaySFX(aSound);
	}
}
