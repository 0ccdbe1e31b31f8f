/*
 * Runs a boss fight as a state machine. After the arena-begin event the boss casts, then spawns a
 * capped wave of minions one per frame and raises its shield; while minions remain it rests, walks
 * to the player and makes telegraphed area attacks. When the enemy count reaches zero the shield
 * drops and it casts again. A hit or Stun during an unshielded cast stuns it, and damage only
 * counts while stunned: each lost HP chunk sends it to Recover, which raises the shield, until HP
 * runs out and KO plays the slow-motion win. The IsInvincible setter holds all shield side
 * effects, and mPlayingFXbyId tracks effects by id until they are disposed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class BossSkullSlicer : SkullWarriorBase
{
	public int m_MaxHP = 60;
	/// <summary>
	/// Size of one HP chunk. With 60 max HP and 20 per chunk the boss recovers twice, and the third
	/// emptied chunk ends in KO.
	/// </summary>
	public int m_HpToLoseEachKo = 20;
	/// <summary>
	/// Multiplier on incoming aDamage. A hit of 1 removes 5 HP, so a 20-HP chunk takes four such
	/// hits.
	/// </summary>
	public int m_DamagePerHit = 5;
	public float m_MovementSpeed;
	public float m_SpellChargeTime;	
	public EnemySpawner m_Spawner;
	public List<EnemySpawnerUtil.WaveEntry> m_Enemies;
	/// <summary>
	/// Cap on spawns per wave. A wave can end sooner if every entry's amount runs out.
	/// </summary>
	public int m_MaxEnemyCount;
	public Color m_TargetColor;
	public GameObject m_InvincibleMarker;
	
	private int mHp;
	/// <summary>
	/// HP left in the current chunk. It is reset to the full chunk when it reaches zero, and any
	/// overshoot below zero is dropped.
	/// </summary>
	private int mHpLeftThisKo;
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so "Telegraph" must be disposed before the next
	/// attack adds it again.
	/// </summary>
	private Dictionary<string, PlayingFX> mPlayingFXbyId = new Dictionary<string, PlayingFX>();
	private GameObject mPreviousCameraTarget;
	/// <summary>
	/// Seconds Idle waits before moving or attacking. It counts down only while the player is not
	/// KO and minions remain.
	/// </summary>
	private float mRestTime;
	private bool mIsInvincible;
	
	/* GET / SET */
	private bool IsInvincible
	{
		get
		{
			return mIsInvincible;
		}
		set
		{
			// Side effects run only on a real change, so repeated sets don't replay them; the
			// sound plays both when the shield rises and when it drops.
			if (mIsInvincible != value)
			{
				MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "enemy_boss_shield" );
				mIsInvincible = value;
				this.Glow = mIsInvincible;
				if (mIsInvincible)
				{
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
					if(m_InvincibleMarker != null)
					{
						m_InvincibleMarker.SetActive(true);
					}
					MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_SLICER_SUMMON, transform.position, transform.forward, 1, true);
				}
				else
				{
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
					if(m_InvincibleMarker != null)
					{
						m_InvincibleMarker.SetActive(false);
					}
				}
			}
		}
	}
		
	/* INSTANCE METHODS */
	protected override void InitSkullWarrior()
	{
		base.InitSkullWarrior();
		// Removed after its first call in BeginBattle, and again in OnDestroy in case the battle
		// never began.
		Messenger.AddListener<UnityEngine.Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		
		mTriggerToReset.AddRange(new string[] { "ChargeAttack", "ChargeSpell", "CastAttack", "CastSpell", "Stunned", "Spasm", "Recover", "KO" });
		
		mHp = m_MaxHP;
		mHpLeftThisKo = m_HpToLoseEachKo;
		
		mOverlappingRadius = 8.0f;
		AvoidOverlapping = false;
		EnemyManager.CurrentBoss = GameEnums.Boss.SkullSlicer;
		
		SkullWarriorUtil.SkullWarriors.Add(this);
	}
	private void BeginBattle( Transform obj )
	{
		Messenger.RemoveListener<UnityEngine.Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		Messenger.Broadcast(EventConstants.BOSS_START);
		EnemyManager.GetCurrentPlayer().DisableControls();
		// Controls come back after m_SpellChargeTime, the same wait an unshielded cast uses.
		StartCoroutine("WaitThenEnableControls", m_SpellChargeTime);
		// The shield is down at this point, so the first cast takes the long wait and can be
		// interrupted by a hit or Stun.
		mStateMachine.SetState(ENEMY_STATE.Casting);
		EnemyManager.LastEnemyRemoved += OnLastEnemyRemoved;
		
		InitPastille();
		if(mPastille != null)
		{
			mPastille.SetHp(1);
		}
	}
	private IEnumerator WaitThenEnableControls( float aWaitTime )
	{
		yield return new WaitForSeconds(aWaitTime);
		EnemyManager.GetCurrentPlayer().EnableControls();
	}
	protected override void OnEnterIntro()
	{
	}
	protected override void OnUpdateIntro()
	{
	}
	protected override void OnExitIntro()
	{
	}
	protected override void OnEnterIdle()
	{
	}
	protected override void OnUpdateIdle()
	{
		if( EnemyManager.GetCurrentPlayer().IsKO() )
		{
			return;
		}
		// Checked before the rest countdown, so clearing the minions cuts the rest short and
		// starts a new unshielded cast.
		if( EnemyManager.EnemyCount() <= 0)
		{
			IsInvincible = false;
			mStateMachine.SetState(ENEMY_STATE.Casting);
			return;
		}
		
		if( mRestTime > 0.0f )
		{
			mRestTime -= Time.deltaTime;
			return;
		}
		
		if( FunctionUtil.IsInRange(DistWithPlayer, m_WeaponRange) )
		{
			mStateMachine.SetState(ENEMY_STATE.Attack);
		}
		else
		{
			mStateMachine.SetState(ENEMY_STATE.Moving);
		}
	}
	protected override void OnExitIdle()
	{
	}
	protected override void OnEnterCasting()
	{
		// Only a shielded cast locks the player. Controls come back in OnExitCasting or at the end
		// of SpawnMinions.
		if( IsInvincible )
		{
			EnemyManager.GetCurrentPlayer().DisableControls();
		}
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
		SetTrigger("ChargeSpell");
		StartCoroutine("SummonMinions");
	}
	private IEnumerator SummonMinions()
	{
		// A shielded cast uses a fixed 1.2 s wait. An unshielded one waits m_SpellChargeTime,
		// which is the window in which a hit or Stun moves it to Stunned.
		if( IsInvincible )
		{
			yield return new WaitForSeconds(1.2f); //cast over
		}
		else
		{
			yield return new WaitForSeconds(m_SpellChargeTime);
		}
		
		SetTrigger("CastSpell");
	}
	private void SpellDone()
	{
		// Spawning runs as its own named coroutine, so stopping SummonMinions in OnExitCasting
		// does not stop a wave already spawning.
		StartCoroutine("SpawnMinions");
	}
	private IEnumerator SpawnMinions()
	{
		IsInvincible = true;
		// Restores every entry's amount so each wave starts from the full configuration.
		m_Enemies.ForEach( a => a.ResetAmountLeft() );
		int lCurrentCount = 0;
		while(lCurrentCount < m_MaxEnemyCount)
		{
			// The pick is uniform over entries that still have amount left, not over the remaining
			// count. With entries at 3 and 1 left, each is chosen half the time. Once the amounts
			// run out the wave ends there.
			List<EnemySpawnerUtil.WaveEntry> lEnemiesToSpawn = m_Enemies.FindAll( a => a.AmountLeft > 0 );
			if (lEnemiesToSpawn.Count == 0)
			{
				break;
			}
			int lIndex = Random.Range(0, lEnemiesToSpawn.Count);
			lEnemiesToSpawn[lIndex].AmountLeft --;
			
			m_Spawner.SpawnEnemy( lEnemiesToSpawn[lIndex].EnemyRData );
			// One spawn per frame: with m_MaxEnemyCount at 4 and enough amounts, a wave takes four
			// frames.
			yield return null;
			lCurrentCount ++;
		}
		mRestTime = FunctionUtil.GetOneInRange( m_RestTimeAfterAttack );
		EnemyManager.GetCurrentPlayer().EnableControls();
		// Leaving Casting runs OnExitCasting, which also enables controls.
		mStateMachine.SetState(ENEMY_STATE.Idle);
	}
	protected override void OnExitCasting()
	{
		// Stopped so a cast cut short, for example by a stun, doesn't still fire CastSpell.
		StopCoroutine("SummonMinions");
		EnemyManager.GetCurrentPlayer().EnableControls();
	}
	protected override void OnEnterMoving()
	{
		StartCoroutine("MoveToAttackRange");
	}
	private IEnumerator MoveToAttackRange()
	{
		mAnimator.SetBool("IsRunning", true);
		
		// Leaves to Attack once in range, or to Idle if the player is KO or no enemies remain;
		// Idle then either waits or recasts.
		while(!FunctionUtil.IsInRange(DistWithPlayer, m_WeaponRange))
		{
			if( EnemyManager.GetCurrentPlayer().IsKO()
			||	EnemyManager.EnemyCount() <= 0)
			{
				mStateMachine.SetState(ENEMY_STATE.Idle);
				yield break;
			}
			
			Vector3 targetPos = PlayerTransform.position;
			// Flattening the target's height keeps turning and movement horizontal.
			targetPos.y = transform.position.y;
			transform.LookAt(targetPos, Vector3.up);
			// MoveTowards never overshoots the target. Speed is in units per second.
			transform.position = Vector3.MoveTowards(transform.position, targetPos, m_MovementSpeed * Time.deltaTime);
			yield return null;
		}
		mStateMachine.SetState(ENEMY_STATE.Attack);
	}
	protected override void OnExitMoving()
	{
		base.OnExitMoving();
		StopCoroutine("MoveToAttackRange");
		mAnimator.SetBool("IsRunning", false);
	}
	protected override void OnEnterAttack()
	{
		StartCoroutine("AttackPlayer");
	}
	private IEnumerator AttackPlayer()
	{
		transform.LookAt(PlayerTransform.position, Vector3.up);
		SetTrigger("ChargeAttack");
		
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "enemy_bipede_cast" );
		
		
		Vector3 lPos = transform.position;
		lPos.y = 0.1f;
		PlayingFX lTelegraph = MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, lPos, Vector3.zero, 0, true);
		lTelegraph.renderer.material.SetColor("_LineColor", m_TargetColor);
		lTelegraph.transform.localScale = new Vector3(1.5f, 1, 1.5f);
		mPlayingFXbyId.Add("Telegraph", lTelegraph);
		
		float lTimeDone = 0.0f;
		float lTotalTime = m_AttackChargeTime;
		// Fill rises from 0 over m_AttackChargeTime. With a 2 s charge it is 0.25 after 0.5 s, and
		// the last value set stays just under 1.
		while(lTimeDone < lTotalTime)
		{
			float lRatio = (lTimeDone / lTotalTime);
			if( (lTelegraph != null) )
			{
				lTelegraph.gameObject.renderer.material.SetFloat("_FillAmount", lRatio);			
			}
			lTimeDone += Time.deltaTime;
			yield return null;
		}
		SetTrigger("CastAttack");
	}
	private void Hit()
	{
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "boss_attack" );
		
		int lLayerMask = 1 << LayerConstants.PLAYER;
		// The 6-unit radius is fixed and does not follow the telegraph's scale.
		Collider[] lColliders = Physics.OverlapSphere(transform.position, 6.0f, lLayerMask);
		if(lColliders.Length > 0)
		{
			// Only the first collider found receives the hit.
			lColliders[0].gameObject.GetComponent<PlayerController>().ReceiveHit(this.transform.position, false);
		}
		
		// Disposing here frees the "Telegraph" key for the next attack.
		SkullWarriorUtil.DisposeFX(mPlayingFXbyId, "Telegraph");
		mRestTime = FunctionUtil.GetOneInRange( m_RestTimeAfterAttack );
		mStateMachine.SetState(ENEMY_STATE.Idle);
	}
	protected override void OnExitAttack()
	{
		StopCoroutine("AttackPlayer");
	}
	protected override void OnEnterRecover()
	{
		SetTrigger("Recover");
	}
	private void RecoverFX() //Animation Event
	{
		// With the shield up, a cast entered from here would use the short wait and lock the
		// player.
		IsInvincible = true;
	}
	protected override void OnExitRecover()
	{
		// Matches the DisableControls call made when a chunk is emptied.
		EnemyManager.GetCurrentPlayer().EnableControls();
	}
	protected override void OnEnterStun()
	{
		// Saved so OnExitStun can give the camera back its earlier target.
		mPreviousCameraTarget = Camera.main.GetComponent<GameCamera>().GetTarget();
		Camera.main.GetComponent<GameCamera>().SetTarget(gameObject,false);
		if(ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
		{
			Camera.main.GetComponent<GameCamera>().GotoCloseUpView(0.5f);
		}
		
		// The player can't move while the boss is stunned; OnExitStun gives movement back.
		EnemyManager.GetCurrentPlayer().DisableMovements();
		SetTrigger("Stunned");
	}
	protected override void OnExitStun()
	{
		Camera.main.GetComponent<GameCamera>().SetTarget(mPreviousCameraTarget,true);
		if(ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
		{
			Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.5f);
		}
		EnemyManager.GetCurrentPlayer().EnableMovements();
	}
	protected override void OnEnterKO()
	{
		Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.25f);
		this.gameObject.layer = LayerConstants.IGNORE_PLAYER;
		SetTrigger("KO");		
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "boss_slicer_destroy" );
		
		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 2, 0.99f);
		Messenger.Broadcast<Transform>(EventConstants.BOSS_BATTLE_WON, PlayerTransform);
		StartCoroutine("OnBattleWon");
	}
	public override void Step()
	{
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "boss_step" );
	}
	private IEnumerator OnBattleWon()
	{
		// The wait uses unscaled time, so at 0.1 scale it lasts 1.5 real seconds rather than 15.
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
		float lManualWaitTime = 0.0f;
		while(lManualWaitTime < 1.5f)
		{
			lManualWaitTime += Time.unscaledDeltaTime;
			yield return null;
		}
		MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1.0f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
	}
	public override TargetInfo TagTarget()
	{
		IsTargeted = true;
		Vector3 lPos = this.transform.position;
		lPos.y = 0.2f;
		SkullWarriorUtil.AddFX(mPlayingFXbyId, FXManager.ESpiderFX.TARGETED_BEAM, MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.TARGETED_BEAM, lPos, transform.forward, 0, true));
		
		// Targeting learns from this whether the boss is currently shielded.
		return new TargetInfo(){ mIsShielded = IsInvincible };
	}
	public override void ReceiveDamage(UnityEngine.Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType )
	{
		// The beam is removed on every hit, shielded ones included.
		SkullWarriorUtil.DisposeFX(mPlayingFXbyId, FXManager.ESpiderFX.TARGETED_BEAM);
		if( IsInvincible )
		{
			return;
		}
		
		if(mStateMachine.CompareState(ENEMY_STATE.Stunned))
		{
			// Both counters drop by the same amount: aDamage 2 times 5 removes 10, so two such
			// hits empty a 20-HP chunk.
			mHpLeftThisKo -= m_DamagePerHit * aDamage;
			mHp -= m_DamagePerHit * aDamage;
			
			// Sends the fraction of max HP left, for example 40/60, about 0.67. It is not clamped
			// and can go below zero.
			Messenger.Broadcast<float>(EventConstants.BOSS_LORD_SKULL_SPIDER_HP_CHANGED, (float)mHp / (float)m_MaxHP);
			
			MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "boss_spider_wound" );
			
			if(mHpLeftThisKo <= 0)
			{
				mHpLeftThisKo = m_HpToLoseEachKo;
				EnemyManager.GetCurrentPlayer().DisableControls();
				if(mHp > 0)
				{
					MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1.0f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
					mStateMachine.SetState(ENEMY_STATE.Recover);
				}
				else
				{
					mStateMachine.SetState(ENEMY_STATE.KO);
				}
			}
			else
			{
				// A hit that doesn't empty the chunk drops loot and plays a spasm while the boss
				// stays Stunned.
				MonoSingleton<LootManager>.Instance.ProduceLoot(m_LootSet, transform.position);
				SetTrigger("Spasm");
			}
		}
		else if(mStateMachine.CompareState(ENEMY_STATE.Casting))
		{
			// A shielded boss returned above, so this only fires during an unshielded cast, just
			// like Stun.
			mStateMachine.SetState(ENEMY_STATE.Stunned);
		}
	}
	public override void Stun( float aDuration )
	{
		// aDuration is ignored. Stun only applies while casting unshielded, and the stun lasts
		// until the state machine leaves Stunned.
		if(mStateMachine.CompareState(ENEMY_STATE.Casting) && !IsInvincible)
		{
			mStateMachine.SetState(ENEMY_STATE.Stunned);
		}
	}
	public override bool IsShielded()
	{
		return IsInvincible;
	}
	
	private void OnLastEnemyRemoved()
	{
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE); //stop music
	}
	
	public override void OnDestroy()
	{
		EnemyManager.CurrentBoss = GameEnums.Boss.None;
		SkullWarriorUtil.SkullWarriors.Remove(this);
		// Clears any effect still held, such as a telegraph or targeting beam.
		SkullWarriorUtil.DisposeAllFX(mPlayingFXbyId);
		mPreviousCameraTarget = null;
		
		Messenger.RemoveListener<UnityEngine.Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		EnemyManager.LastEnemyRemoved -= OnLastEnemyRemoved;
		DisposePastille();
		base.OnDestroy();
	}
	/// <summary>
	/// Empty overrides, so the base pooling steps do nothing for this boss.
	/// </summary>
	public override void OnUnpool(){}
	protected override void CleanAndPool(){}
}
