/*
 * Runs a scorpion boss fight as a state machine whose transitions come from timers, animation
 * callbacks, enemy counts and damage. The fight starts when ARENA_BOSS_BEGIN delivers the player.
 * The boss then loops through these stages: scream and summon minions, jump out to dive-bomb the
 * player's position, return to idle, and charge a new summon. Striking it during a charge hurts
 * it; if no minions are alive, each hurt counts toward a KO. Only during a KO does damage reduce
 * HP, and when HP runs out the boss dies with a slow-motion finish. Animator triggers and several
 * animation-event methods drive the sequence, so the Animator's events must call those methods for
 * the loop to advance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Health is tracked at two levels: mHp for the whole fight and mHpLeftThisKo for the current KO.
/// With the defaults (60 HP, 20 per KO), the boss must be knocked out three times to die.
/// </summary>
public class BossScorpio : BaseAttackableObject
{
	public EnemySpawner m_Spawner;
	public List<EnemySpawnerUtil.WaveEntry> m_Enemies;
	public int m_MaxEnemyCount;
	public float m_TotalTargetTime = 2.0f;
	public float m_TargetFollowTimeRatio = 0.6f;
	public float m_SummonCastTime = 4.0f;
	public float m_TimeBeforeStartBouncing = 1.0f;
	public float m_DiveBombAttackRadius = 6.0f;
	public int m_HitsToGoDown = 3;
	public int m_MaxHP = 60;
	public int m_HpToLoseEachKo = 20;
	public int m_DamagePerHit = 5;
	public int m_BounceCountBeforeCast = 3;
	public List<GameObject> m_ArchList;
	public LootManager.ELootSet m_LootSet;
	public Color m_TargetColor;
	private Vector3 mStartPos;
	private Quaternion mStartRot;
	private StateMachine mStateMachine;

	/// <summary>
	/// Each state's enter and exit handlers are registered in InitStateMachine; states with no exit
	/// handler need no cleanup.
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
		Dead,
	}

	private Animator mAnimator;
	private PlayingFX mDiveBombTelegraph;

	private int mHp;
	private int mHpLeftThisKo;
	private int mBouncesLeft;
	private int mHitsLeftToGoDown;

	private Transform mPlayerRef;
	public GameObject m_InvincibleMarker;
	public GameObject m_FXGlowRef;
	public GameObject m_TailRef;
	public GameObject m_Armor;
	private bool mInvincible;
	private AudioObject mCastingSound;

	/// <summary>
	/// The setter acts only when the value actually changes, so repeated assignments do not
	/// rebroadcast shield events or replay the summon FX. The flag drives events and visuals;
	/// ReceiveDamage below decides hits by state, not by this flag.
	/// </summary>
	private bool IsInvincible
	{
		get
		{
			return mInvincible;
		}
		set
		{
			if (mInvincible != value)
			{
				mInvincible = value;
				if (mInvincible)
				{
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
					if (m_InvincibleMarker != null) m_InvincibleMarker.SetActive(true);
					if (m_FXGlowRef != null) m_FXGlowRef.SetActive(true);
					// Both armor materials are indexed directly, so the armor renderer needs at
					// least two materials.
					if (m_Armor != null) m_Armor.renderer.materials[0].SetFloat("_FresnelStrength", 20.0f);
					if (m_Armor != null) m_Armor.renderer.materials[1].SetFloat("_FresnelStrength", 5.0f);
					FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_SCORPIO_SUMMON, transform.position, transform.forward, 1f, true);
				}
				else
				{
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
					if (m_InvincibleMarker != null) m_InvincibleMarker.SetActive(false);
					if (m_FXGlowRef != null) m_FXGlowRef.SetActive(false);
					if (m_Armor != null) m_Armor.renderer.materials[0].SetFloat("_FresnelStrength", 0.0f);
					if (m_Armor != null) m_Armor.renderer.materials[1].SetFloat("_FresnelStrength", 0.0f);
				}
			}
		}
	}

	// Use this for initialization
	private void Start ()
	{
		// This subscription lasts until BeginBattle removes it; OnDestroy also removes it in case
		// the battle never began.
		Messenger.AddListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);

		gameObject.AddComponent<MatCapSetter>();

		mHp = m_MaxHP;
		mHpLeftThisKo = m_HpToLoseEachKo;
		mHitsLeftToGoDown = m_HitsToGoDown;

		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		mAnimator = gameObject.GetComponent<Animator>();
		InitStateMachine();

		// Only the start rotation is used later, to reset facing when the boss lands a ground
		// pound.
		mStartPos = transform.position;
		mStartRot = transform.rotation;

		EnemyManager.CurrentBoss = GameEnums.Boss.SkullScorpio;
	}

	private void InitStateMachine()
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

	// Called from Messenger listener
	private void BeginBattle(Transform aPlayerRef)
	{
		mPlayerRef = aPlayerRef;
		// The listener is removed here, so the battle can begin only once per instance.
		Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		Messenger.Broadcast(EventConstants.BOSS_START);
		mStateMachine.SetState(BOSS_STATES.Scream);

		EnemyManager.LastEnemyRemoved += OnLastEnemyRemoved;
	}

	private void OnIdleEnter()
	{
		// With 12 or more enemies alive the boss skips charging and goes straight back to
		// dive-bombing, staying shielded.
		if (EnemyManager.EnemyCount() >= 12)
		{
			mStateMachine.SetState(BOSS_STATES.JumpOut);
		}
		else
		{
			IsInvincible = false;
			mStateMachine.SetState(BOSS_STATES.Charge);
		}
	}

	private void OnChargeEnter()
	{
		mCastingSound = CustomAudioManager.Instance.PlaySFX("boss_cast", null, Vector3.zero, 0f);
		SetTrigger("StartSpawnCharge");
		gameObject.layer = LayerConstants.BOSS_SPIDER;
		// Started by name so that OnChargeExit can stop it with StopCoroutine(string); a hit that
		// switches to Hurt therefore cancels the pending Scream.
		StartCoroutine("Charge");
	}

	private IEnumerator Charge()
	{
		yield return new WaitForSeconds(m_SummonCastTime);
		mStateMachine.SetState(BOSS_STATES.Scream);
	}

	private void OnChargeExit()
	{
		if (mCastingSound != null)
		{
			mCastingSound.DestroyAudioObject();
			mCastingSound = null;
		}
		// Every way out of Charge restores the layer and stops the cast sound, so Hurt and Scream
		// need not clean up after it.
		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		StopCoroutine("Charge");
	}

	private void OnScreamEnter()
	{
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
		SetTrigger("StartScream");
	}

	private void OnJumpOutEnter()
	{
		IsInvincible = true;
		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		SetTrigger("JumpOut");
	}

	private void OnHurtEnter()
	{
		SetTrigger("Hurt");
	}

	private void OnOnArchEnter()
	{
		StartCoroutine("OnArchIdle");
	}

	private IEnumerator OnArchIdle()
	{
		yield return new WaitForSeconds(m_TimeBeforeStartBouncing);
		SetTrigger("ArchOut");
	}

	private void OnOnArchExit()
	{
		StopCoroutine("OnArchIdle");
	}

	private void OnKOEnter()
	{
		// The camera target is saved so that OnKOExit can point the camera back at it.
		mPreviousTarget = Camera.main.GetComponent<GameCamera>().GetTarget();
		Camera.main.GetComponent<GameCamera>().SetTarget(gameObject, false);
		if (ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
		{
			Camera.main.GetComponent<GameCamera>().GotoCloseUpView(0.5f);
		}
		gameObject.layer = LayerConstants.BOSS_SPIDER;
		EnemyManager.GetCurrentPlayer().DisableMovements();
		SetTrigger("StartKoSequence");
	}

	private void OnKOExit()
	{
		// Leaving KO restores the camera, raises the shield again and gives movement back to the
		// player.
		Camera.main.GetComponent<GameCamera>().SetTarget(mPreviousTarget, true);
		if (ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
		{
			Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.5f);
		}
		IsInvincible = true;
		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		EnemyManager.GetCurrentPlayer().EnableMovements();
	}
	
	private void OnDeadEnter()
	{
		IsInvincible = false;
		
		Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.25f);
		
		gameObject.layer = LayerConstants.IGNORE_PLAYER;
		SetTrigger("Death");
		
		CustomAudioManager.Instance.PlaySFX("boss_scorpio_destroy", null, Vector3.zero, 0f);
		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 2.0f, 0.99f);
		Messenger.Broadcast<Transform>(EventConstants.BOSS_BATTLE_WON, mPlayerRef);
		StartCoroutine("OnBattleWon");
	}

	private IEnumerator OnBattleWon()
	{
		// Slow motion death
		TimeScaleManager.Instance.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
		// Real time is counted with unscaledDeltaTime because at a 0.1 time scale a scaled 1.5 s
		// wait would take 15 real seconds.
		float manualWaitTime = 0.0f;
		while (manualWaitTime < 1.5f)
		{
			manualWaitTime += Time.unscaledDeltaTime;
			yield return null;
		}
		TimeScaleManager.Instance.SetTimeScale(1.0f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
	}

	// Triggered by animation event
	private void ScreamEvent()
	{
		StartCoroutine("SpawnMinions");
	}

	/// <summary>
	/// Summons enough minions to reach m_MaxEnemyCount, one per frame. For example, with a maximum
	/// of 8 and 3 enemies alive, it spawns 5. If more than the maximum are already alive, Max
	/// clamps the count to 0 and nothing spawns. Each spawn picks a random entry that still has
	/// AmountLeft, then decrements it.
	/// </summary>
	private IEnumerator SpawnMinions()
	{
		IsInvincible = true;
		mPlayerRef.GetComponent<PlayerController>().EnableControls();

		// Reset the amount left in each entry
		m_Enemies.ForEach(a => a.ResetAmountLeft());
		int amountToSummon = Mathf.Max(m_MaxEnemyCount - EnemyManager.EnemyCount(), 0);
		for (int i = 0; i < amountToSummon; ++i)
		{
			List<EnemySpawnerUtil.WaveEntry> enemiesToSpawn = m_Enemies.FindAll(a => a.AmountLeft > 0);
			// If every entry is exhausted before amountToSummon is reached the wave ends there.
			if (enemiesToSpawn.Count == 0)
			{
				break;
			}
			int index = UnityEngine.Random.Range(0, enemiesToSpawn.Count);
			enemiesToSpawn[index].AmountLeft--;
			m_Spawner.SpawnEnemy(enemiesToSpawn[index].EnemyRData);
			yield return null;
		}
	}

	private void JumpOutDone()
	{
		// Hides the boss far away while it is on the arch.
		transform.position = new Vector3(-10000f, -10000f, -10000f);
		mStateMachine.SetState(BOSS_STATES.OnArch);
	}

	private void ArchOutDone()
	{
		mBouncesLeft = m_BounceCountBeforeCast;
		StartCoroutine("ShowTelegraphThenDoGroundPound");
	}

	/// <summary>
	/// Aims a dive bomb. The telegraph follows the player for the first m_TargetFollowTimeRatio of
	/// m_TotalTargetTime and then locks in place while its fill keeps rising; with the defaults it
	/// tracks for 1.2 s and stays fixed for the last 0.8 s. The boss then lands where the telegraph
	/// stopped.
	/// </summary>
	private IEnumerator ShowTelegraphThenDoGroundPound()
	{
		// Park guy off screen
		transform.position = new Vector3(1000000f, 1000000f, 1000000f);

		Vector3 fxPos = mPlayerRef.transform.position;
		fxPos.y = 0.2f;

		// The telegraph does not appear while the player is knocked out.
		while (mPlayerRef.GetComponent<PlayerController>().IsKO())
		{
			yield return null;
		}

		mDiveBombTelegraph = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, fxPos, Vector3.zero, 0f, true);
		mDiveBombTelegraph.renderer.material.SetColor("_LineColor", m_TargetColor);

		mDiveBombTelegraph.transform.localScale = new Vector3(1f, 1f, 1f);

		float timeDone = 0.0f;
		float totalTime = m_TotalTargetTime;
		while (timeDone < totalTime)
		{
			float ratio = timeDone / totalTime;
			if (ratio < m_TargetFollowTimeRatio)
			{
				fxPos = mPlayerRef.transform.position;
				fxPos.y = 0.2f;
				if (mDiveBombTelegraph != null)
				{
					mDiveBombTelegraph.transform.position = fxPos;
				}
			}

			if (mDiveBombTelegraph != null)
			{
				mDiveBombTelegraph.gameObject.renderer.material.SetFloat("_FillAmount", ratio);
			}

			timeDone += Time.deltaTime;
			yield return null;
		}

		SetTrigger("StartGroundPound");
		// fxPos holds the last tracked player position, so the boss lands on the marked spot.
		transform.position = fxPos;
		transform.rotation = mStartRot;
	}

	private void GroundPoundHit()
	{
		// Attack things
		int layerMask = 1 << LayerConstants.PLAYER;
		// Only colliders on the player layer are considered, and only the first hit receives
		// damage.
		Collider[] hits = Physics.OverlapSphere(transform.position, m_DiveBombAttackRadius, layerMask);
		if (hits.Length > 0)
		{
			hits[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);
		}
		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 0.5f, 0.99f);

		if (mDiveBombTelegraph != null)
		{
			// The telegraph is returned to the pool and cleared so the next bounce creates a fresh
			// one.
			FXManager.Instance.AddToPool(mDiveBombTelegraph.gameObject);
			mDiveBombTelegraph = null;
		}

		FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_SCORPIO_SNAP, m_TailRef.transform.position, transform.forward, 2.5f, true);
		StartCoroutine("OnGroundPoundHit");
	}

	private IEnumerator OnGroundPoundHit()
	{
		// Another bounce happens only while bounces remain and minions are still alive. Killing
		// every minion ends the bounce chain early and sends the boss back to Idle, and from there
		// to Charge.
		if ((mBouncesLeft > 0) && (EnemyManager.EnemyCount() > 0))
		{
			mBouncesLeft--;
			float timeDone = 0.0f;
			float totalTime = 1.5f;
			Vector3 startPos = transform.position;
			Vector3 endPos = startPos;
			endPos.y = 100f;
			while (timeDone < totalTime)
			{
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

	private void HurtDone()
	{
		// A hit while minions are alive only makes the boss jump out again. Hits count toward a KO
		// only when the arena is clear; with m_HitsToGoDown = 3, the third such hit starts the KO
		// and resets the counter.
		if (EnemyManager.EnemyCount() > 0)
		{
			mStateMachine.SetState(BOSS_STATES.JumpOut);
		}
		else
		{
			mHitsLeftToGoDown--;
			if (mHitsLeftToGoDown <= 0)
			{
				mHitsLeftToGoDown = m_HitsToGoDown;
				mStateMachine.SetState(BOSS_STATES.KO);
			}
			else
			{
				mStateMachine.SetState(BOSS_STATES.Charge);
			}
		}
	}

	private void KOOutDone()
	{
		mStateMachine.SetState(BOSS_STATES.Scream);
	}

	/// <summary>
	/// Damage counts only in KO. During Charge any hit just switches to Hurt, whatever the damage
	/// amount, and in every other state the hit is ignored.
	/// </summary>
	public override void ReceiveDamage(Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType)
	{
		if (mStateMachine.CompareState(BOSS_STATES.KO))
		{
			// Damage is scaled by m_DamagePerHit, so aDamage 1 removes 5 HP and a 20-HP KO needs
			// four hits. Any overshoot on the last hit still comes off mHp, but the per-KO budget
			// is simply refilled.
			mHpLeftThisKo -= m_DamagePerHit * aDamage;
			mHp -= m_DamagePerHit * aDamage;
			// Reports the remaining HP as a fraction from 0 to 1, for example 40/60 ≈ 0.67.
			Messenger.Broadcast<float>(EventConstants.BOSS_LORD_SKULL_SPIDER_HP_CHANGED, (float)mHp / (float)m_MaxHP);
			PlaySound("boss_spider_wound");
			if (mHpLeftThisKo <= 0)
			{
				mHpLeftThisKo = m_HpToLoseEachKo;
				mPlayerRef.GetComponent<PlayerController>().DisableControls();
				// If HP remains, EndKoSequence plays and KOOutDone later returns the boss to
				// Scream; otherwise the boss enters Dead directly.
				if (mHp > 0)
				{
					SetTrigger("EndKoSequence");
					TimeScaleManager.Instance.SetTimeScale(1.0f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
					gameObject.layer = LayerConstants.IGNORE_PLAYER;
				}
				else
				{
					mStateMachine.SetState(BOSS_STATES.Dead);
				}
			}
			else
			{
				// A non-final hit plays a spasm and drops loot, so each hit within a KO produces
				// loot.
				SetTrigger("Spasm");
				gameObject.layer = LayerConstants.BOSS_SPIDER;
				LootManager.Instance.ProduceLoot(m_LootSet, transform.position);
			}
		}
		else if (mStateMachine.CompareState(BOSS_STATES.Charge))
		{
			mStateMachine.SetState(BOSS_STATES.Hurt);
		}
	}

	private void OnLastEnemyRemoved()
	{
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
	}

	public void OnDestroy()
	{
		EnemyManager.CurrentBoss = GameEnums.Boss.None;
		Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		// Unsubscribing from the static event stops EnemyManager from calling into a destroyed
		// boss.
		EnemyManager.LastEnemyRemoved -= OnLastEnemyRemoved;
		base.OnDestroy();
	}

	/// <summary>
	/// Set on KO enter and read on KO exit.
	/// </summary>
	private GameObject mPreviousTarget;
	// Helper methods
	private void SetTrigger(string aTrigger)
	{
		ResetTriggers();
		mAnimator.SetTrigger(aTrigger);
	}

	private void ResetTriggers()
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

	private void PlaySound(string aSound)
	{
		CustomAudioManager.Instance.PlaySFX(aSound, null, Vector3.zero, 0f);
	}
}
