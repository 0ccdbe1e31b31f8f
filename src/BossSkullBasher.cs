/*
 * Runs a boss fight as a state machine built on SkullWarriorBase: after the arena begin event it
 * casts, summons a wave of minions and raises a shield that blocks all damage until
 * EnemyManager.EnemyCount drops to zero in Idle, then drops the shield and casts again. While
 * enemies remain, Idle waits out a rest timer and then leaps at the player through AttackPlayer,
 * LeapToTarget and Hit, choosing far or close timings by distance. Damage or Stun during an
 * unshielded cast stuns it, and hits while stunned drain HP in chunks of m_HpToLoseEachKo; each
 * full chunk leads to Recover, or to KO at zero HP. Coroutines are started and stopped by name, so
 * each state exit stops them by the same string. mPlayingFXbyId keeps live effects by key so Hit,
 * ReceiveDamage and OnDestroy can dispose them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class BossSkullBasher : SkullWarriorBase {
	/// <summary>
	/// Starting HP, and the denominator of the HP fraction broadcast after each hit while stunned.
	/// </summary>
	public int m_MaxHP = 60;
	public float m_MovementSpeed;
	public float m_SpellChargeTime;
	public FloatRange m_RestTimeAfterSpell;

	/// <summary>
	/// Distances to the player; Idle tests the far range first, so where the two overlap the far
	/// attack wins.
	/// </summary>
	public FloatRange m_CloseCombatRange;
	public FloatRange m_FarCombatRange;

	/// <summary>
	/// Copied into m_RestTimeAfterAttack, together with the matching charge time, when Idle picks
	/// an attack; Hit draws the rest from it.
	/// </summary>
	public FloatRange m_CloseCombatRestTime;
	public FloatRange m_FarCombatRestTime;

	public float m_CloseChargeTime;
	public float m_FarChargeTime;

	/// <summary>
	/// Each damage point counts m_DamagePerHit. With the defaults, a hit of aDamage 2 removes 10,
	/// so two such hits finish a chunk, and 60 HP gives three chunks, the third ending in KO.
	/// </summary>
	public int m_HpToLoseEachKo = 20;
	public int m_DamagePerHit = 5;

	public EnemySpawner m_Spawner;
	public List<EnemySpawnerUtil.WaveEntry> m_Enemies;
	public int m_MaxEnemyCount;

	public Color m_TargetColor;
	public GameObject m_InvincibleMarker;

	private int mHp;
	/// <summary>
	/// Counts down within the current chunk and is reset to a full chunk when it reaches zero, so
	/// any overshoot is dropped.
	/// </summary>
	private int mHpLeftThisKo;

	private Dictionary<string, PlayingFX> mPlayingFXbyId = new Dictionary<string, PlayingFX>();

	private GameObject mPreviousCameraTarget;

	/// <summary>
	/// Seconds Idle must wait before choosing an attack; set after each wave and after each Hit.
	/// </summary>
	private float mRestTime;

	/// <summary>
	/// Distance ahead of the boss where Hit probes; LeapToTarget stops this far short of the marked
	/// spot.
	/// </summary>
	private float mLeapAttackOffset = 4.8f;

	private bool mIsInvincible;
	/// <summary>
	/// The setter acts only on a real change, so assigning the current value again plays no sound
	/// and sends no broadcast. Raising it broadcasts, shows the marker and plays the summon effect,
	/// while lowering it broadcasts and hides the marker.
	/// </summary>
	private bool IsInvincible {
		get {
			return mIsInvincible;
		}
		set {
			if(mIsInvincible != value) {
				CustomAudioManager.Instance.PlaySFX("enemy_boss_shield");
				mIsInvincible = value;
				Glow = mIsInvincible;
				if(mIsInvincible) {
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
					if(m_InvincibleMarker != null) m_InvincibleMarker.SetActive(true);
					FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_BASHER_SUMMON, transform.position, transform.forward, 1, true);
				}
				else {
					Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
					if(m_InvincibleMarker != null) m_InvincibleMarker.SetActive(false);
				}
			}
		}
	}

	#region "SkullWarriorBase Override"
	/// <summary>
	/// Each registration made here (the begin listener, the current boss and the SkullWarriors
	/// entry) is undone in OnDestroy.
	/// </summary>
	protected override void InitSkullWarrior () {
		base.InitSkullWarrior();

		Messenger.AddListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);

		mTriggerToReset.AddRange(		// Add these to the list so they don't stack
			new string[] {
				"ChargeAttack", "ChargeSpell", 
				"CastAttack", "CastSpell", 
				"Stunned", "Spasm", "Recover",
				"KO"
			}
		);

		mHp = m_MaxHP;
		mHpLeftThisKo = m_HpToLoseEachKo;

		mOverlappingRadius = 8;
		AvoidOverlapping = false;

		EnemyManager.CurrentBoss = GameEnums.Boss.SkullBasher;
		SkullWarriorUtil.SkullWarriors.Add(this);
	}

	/// <summary>
	/// Removing its own listener first means a second begin event cannot restart the battle.
	/// Controls stay locked for m_SpellChargeTime, which is the opening cast's wait because the
	/// shield is still down.
	/// </summary>
	void BeginBattle(Transform obj) {
		Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		Messenger.Broadcast(EventConstants.BOSS_START);

		EnemyManager.GetCurrentPlayer().DisableControls();
		StartCoroutine("WaitThenEnableControls", m_SpellChargeTime);
		mStateMachine.SetState(ENEMY_STATE.Casting);

		// Each time the last enemy is removed, BOSS_CHANGING_STAGE is broadcast; OnDestroy
		// unsubscribes.
		EnemyManager.LastEnemyRemoved += OnLastEnemyRemoved;

		InitPastille();
		if(mPastille != null) {
			mPastille.SetHp(1);		// First charge is a fake charge where we just spawn enemies	
		}
	}

	IEnumerator WaitThenEnableControls(float aWaitTime) {
		yield return new WaitForSeconds(aWaitTime);
		EnemyManager.GetCurrentPlayer().EnableControls();
	}

	protected override void OnEnterIntro () {}
	protected override void OnUpdateIntro () {}
	protected override void OnExitIntro () {}


	#region "Idle State"
	protected override void OnEnterIdle () {}
	protected override void OnUpdateIdle () {

		// While the player is KO the boss does nothing, and the rest timer is frozen too.
		if(EnemyManager.GetCurrentPlayer().IsKO()) return;


		if(EnemyManager.EnemyCount() <= 0) {
			IsInvincible = false;
			mStateMachine.SetState(ENEMY_STATE.Casting);
			return;
		}

		// An attack is chosen only on a frame after the timer has reached zero or below.
		if(mRestTime > 0) {
			mRestTime -= Time.deltaTime;
		}
		else if(FunctionUtil.IsInRange(DistWithPlayer, m_FarCombatRange)) {
			m_AttackChargeTime = m_FarChargeTime;
			m_RestTimeAfterAttack = m_FarCombatRestTime;
			mStateMachine.SetState(ENEMY_STATE.Attack);
		}
		else if(FunctionUtil.IsInRange(DistWithPlayer, m_CloseCombatRange)) {
			m_AttackChargeTime = m_CloseChargeTime;
			m_RestTimeAfterAttack = m_CloseCombatRestTime;
			mStateMachine.SetState(ENEMY_STATE.Attack);
		}
		else mStateMachine.SetState(ENEMY_STATE.Moving);
	}
	protected override void OnExitIdle () {}
	#endregion
	

	#region "Casting Logic"
	/// <summary>
	/// With the shield already up, the player is locked for the cast; both OnExitCasting and the
	/// end of SpawnMinions enable controls again.
	/// </summary>
	protected override void OnEnterCasting () {
		if(IsInvincible) EnemyManager.GetCurrentPlayer().DisableControls();
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
		SetTrigger("ChargeSpell");
		StartCoroutine("SummonMinions");
	}

	IEnumerator SummonMinions() {
		// A shielded cast takes 1.2 s. An unshielded one waits m_SpellChargeTime, and that wait is
		// the window in which ReceiveDamage or Stun can stun the boss.
		if(IsInvincible) yield return new WaitForSeconds(1.2f);
		else yield return new WaitForSeconds(m_SpellChargeTime);
		SetTrigger("CastSpell");
	}

	/// <summary>
	/// Starts the wave; SpawnMinions raises the shield and returns the boss to Idle when done.
	/// </summary>
	void SpellDone() {
		StartCoroutine("SpawnMinions");
	}

	IEnumerator SpawnMinions () {
		// The shield goes up before the first spawn, so the boss takes no damage while the wave
		// appears.
		IsInvincible = true;

		// Reset Amounts
		m_Enemies.ForEach(a => a.ResetAmountLeft());
		// Draws m_MaxEnemyCount minions at random among entries with AmountLeft above zero, so the
		// wave mix follows the per-entry amounts. If the amounts sum to less than m_MaxEnemyCount,
		// the wave ends when they run out. One spawn per frame spreads the cost.
		for(int i = 0; i < m_MaxEnemyCount; ++i) {

			List<EnemySpawnerUtil.WaveEntry> enemiesToSpawn = m_Enemies.FindAll(a => a.AmountLeft > 0);
			if (enemiesToSpawn.Count == 0)
			{
				break;
			}
			int index = Random.Range(0, enemiesToSpawn.Count);

			enemiesToSpawn[index].AmountLeft--;

			m_Spawner.SpawnEnemy(enemiesToSpawn[index].EnemyRData);
 			yield return null;
		}

		// Leaving Casting for Idle also runs OnExitCasting.
		mRestTime = FunctionUtil.GetOneInRange(m_RestTimeAfterSpell);
		EnemyManager.GetCurrentPlayer().EnableControls();
		mStateMachine.SetState(ENEMY_STATE.Idle);
	}
	protected override void OnExitCasting () {
		StopCoroutine("SummonMinions");
		EnemyManager.GetCurrentPlayer().EnableControls();
	}
	#endregion


	#region "Moving State"
	protected override void OnEnterMoving () {
		StartCoroutine("MoveToAttackRange");
	}
	/// <summary>
	/// Each frame the boss turns and steps toward the player until it is in close range. It breaks
	/// early into the far range with the far charge time, or falls back to Idle if the player is KO
	/// or no enemies remain.
	/// </summary>
	IEnumerator MoveToAttackRange () {
		mAnimator.SetBool("IsRunning", true);
		m_AttackChargeTime = m_CloseChargeTime;
		while(!FunctionUtil.IsInRange(DistWithPlayer, m_CloseCombatRange)) {

			if(EnemyManager.GetCurrentPlayer().IsKO() || EnemyManager.EnemyCount() <= 0) {
				mStateMachine.SetState(ENEMY_STATE.Idle);
				yield break;
			}
			if(FunctionUtil.IsInRange(DistWithPlayer, m_FarCombatRange)) {
				m_AttackChargeTime = m_FarChargeTime;
				break;
			}

			Vector3 targetPos = PlayerTransform.position;
			// The target's height is flattened so the boss turns and moves only horizontally.
			targetPos.y = transform.position.y;

			transform.LookAt(targetPos, Vector3.up);
			transform.position = Vector3.MoveTowards(transform.position, targetPos, m_MovementSpeed * Time.deltaTime);
			yield return null;
		}

		mStateMachine.SetState(ENEMY_STATE.Attack);
	}
	protected override void OnExitMoving () {
		base.OnExitMoving();
		StopCoroutine("MoveToAttackRange");
		mAnimator.SetBool("IsRunning", false);
	}
	#endregion

	#region "Attack Logic"
	protected override void OnEnterAttack () {
		StartCoroutine("AttackPlayer");
	}

	/// <summary>
	/// Places a telegraph at ground height 0.2 under the player and fills it over the charge time.
	/// The telegraph follows the player for the first fifth, and the leap starts 0.8 s before the
	/// end toward the last followed spot. For example, a 3 s charge follows for 0.6 s and leaps at
	/// 2.2 s; a charge under 0.8 s leaps on the first frame.
	/// </summary>
	IEnumerator AttackPlayer () {
		transform.LookAt(PlayerTransform.position, Vector3.up);
		SetTrigger("ChargeAttack");

		CustomAudioManager.Instance.PlaySFX("enemy_bipede_cast");

		Vector3 pos = PlayerTransform.position;
		pos.y = 0.2f;

		PlayingFX telegraph = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, pos, Vector3.zero, 0, true);
		telegraph.renderer.material.SetColor("_LineColor", m_TargetColor);

		telegraph.transform.localScale = new Vector3(1f, 1f, 1f);
		// Kept under "Telegraph" so Hit can dispose it.
		mPlayingFXbyId.Add("Telegraph", telegraph);

        float timeDone = 0.0f;
        float totalTime = m_AttackChargeTime;

		float followtime = m_AttackChargeTime * 0.2f;
		float leapAtTime = m_AttackChargeTime - 0.8f;

		bool shouldLeap = true;

        while (timeDone < totalTime) {
            // The ratio is taken before the increment, so the fill stays just below 1 on the last
            // frame.
            float ratio = timeDone / totalTime;

			// follow target for a couple frames, for fairness reason
            if(timeDone < followtime) {
				pos = PlayerTransform.position;
				pos.y = 0.2f;
	            if (telegraph != null) telegraph.transform.position = pos;
			}

			if(shouldLeap && timeDone >= leapAtTime) {
				shouldLeap = false;
				StartCoroutine("LeapToTarget", pos);
			}

            if (telegraph != null) {
                telegraph.gameObject.renderer.material.SetFloat("_FillAmount", ratio);
            }

            timeDone += Time.deltaTime;
            yield return null;
        }
	}

	IEnumerator LeapToTarget (Vector3 aTarget) {

		float leapDuration = 0.2f;
		// Stops mLeapAttackOffset short of the target so that Hit, which probes mLeapAttackOffset
		// ahead, lands on the marked spot. The speed covers that distance in 0.2 seconds. For
		// example, 10.8 units away gives 6 units of travel at 30 units per second. From closer
		// than that, the boss steps back to the same spot.
		float totalDistance = Vector3.Distance(aTarget, transform.position) - mLeapAttackOffset;

		float speed = Mathf.Abs(totalDistance)/leapDuration;

		transform.LookAt(aTarget, Vector3.up);
		yield return null;
		// The spot lies on the line back from the target along the facing set by LookAt.
		Vector3 pos = aTarget + transform.forward * -mLeapAttackOffset;

		SetTrigger("CastAttack");

		// The loop ends on arriving at pos, or earlier when Hit stops the coroutine.
		while(transform.position != pos) {
			transform.position = Vector3.MoveTowards(transform.position, pos, speed * Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// Stops the leap wherever the boss is, then tests a sphere of radius 4 at the probe point on
	/// the player layer only. Only the first collider found is hit; then the telegraph is disposed,
	/// the smash plays, a rest is drawn and the boss returns to Idle.
	/// </summary>
	void Hit () {
		StopCoroutine("LeapToTarget");

        CustomAudioManager.Instance.PlaySFX("boss_attack");

		Vector3 pos = transform.position + transform.forward * mLeapAttackOffset;

		int mask = 1 << LayerConstants.PLAYER;
		Collider[] cols = Physics.OverlapSphere(pos,
												4, 
												mask);

		if(cols.Length > 0) {
			cols[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);
		}

        SkullWarriorUtil.DisposeFX(mPlayingFXbyId, "Telegraph");
        FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_BASHER_SMASH, pos, transform.forward, 2.5f, true);


		mRestTime = FunctionUtil.GetOneInRange(m_RestTimeAfterAttack);
		mStateMachine.SetState(ENEMY_STATE.Idle);
	}


	/// <summary>
	/// Only AttackPlayer is stopped here; LeapToTarget is stopped by Hit.
	/// </summary>
	protected override void OnExitAttack () {
		StopCoroutine("AttackPlayer");
	}
	#endregion
	

	protected override void OnEnterRecover () {
		SetTrigger("Recover");
	}
	/// <summary>
	/// Raises the shield during recovery, so the boss cannot be hurt again until the next wave is
	/// cleared.
	/// </summary>
	void RecoverFX() {
		IsInvincible = true;
	}
	/// <summary>
	/// Gives back the controls that ReceiveDamage disabled when the chunk ran out.
	/// </summary>
	protected override void OnExitRecover () {
		EnemyManager.GetCurrentPlayer().EnableControls();
	}


	#region "Stunned Logic"
	protected override void OnEnterStun () {
		// The saved target is restored in OnExitStun. The close-up and the return to gameplay view
		// are both skipped on IPHONE4_LIKE devices.
		mPreviousCameraTarget = Camera.main.GetComponent<GameCamera>().GetTarget();
		Camera.main.GetComponent<GameCamera>().SetTarget(this.gameObject, false);
		if(ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
			Camera.main.GetComponent<GameCamera>().GotoCloseUpView(0.5f);

		EnemyManager.GetCurrentPlayer().DisableMovements();

		SetTrigger("Stunned");
	}

	protected override void OnExitStun () {
		Camera.main.GetComponent<GameCamera>().SetTarget(mPreviousCameraTarget, true);
		if(ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
			Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.5f);
		EnemyManager.GetCurrentPlayer().EnableMovements();
	}
	#endregion


	#region "KO Logic"
	protected override void OnEnterKO () {
		Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.25f);
		// Moving to IGNORE_PLAYER keeps the defeated boss out of player interactions on that
		// layer.
		gameObject.layer = LayerConstants.IGNORE_PLAYER;

		SetTrigger("KO");

		CustomAudioManager.Instance.PlaySFX("boss_basher_destroy");

		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 2f, 0.99f);
		Messenger.Broadcast<Transform>(EventConstants.BOSS_BATTLE_WON, PlayerTransform);
		StartCoroutine("OnBattleWon");
	}
	#endregion

	public override void Step() {
		CustomAudioManager.Instance.PlaySFX("boss_step");
	}

	/// <summary>
	/// Slows time to 0.1 for 1.5 real seconds. The wait is counted with unscaledDeltaTime because
	/// scaled time would run ten times slower.
	/// </summary>
	IEnumerator OnBattleWon() {
		TimeScaleManager.Instance.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
		float manualWaitTime = 0;
		while(manualWaitTime < 1.5f) {
			manualWaitTime += Time.unscaledDeltaTime;
			yield return null;
		}
		TimeScaleManager.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
	}


	public override TargetInfo TagTarget() {
		IsTargeted = true;

		Vector3 pos = transform.position;
		pos.y = 0.2f;

		// The beam is drawn at ground height under the boss and removed at the start of the next
		// ReceiveDamage.
		SkullWarriorUtil.AddFX(mPlayingFXbyId, FXManager.ESpiderFX.TARGETED_BEAM,FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.TARGETED_BEAM, pos, transform.forward, 0, true));

		// Reports the shield so the caller can tell whether a hit would count.
		return new TargetInfo() { mIsShielded = IsInvincible };
	}

	public override void ReceiveDamage (Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType) {
		// The beam is removed before the shield check, so it clears even when the hit is ignored.
		SkullWarriorUtil.DisposeFX(mPlayingFXbyId, FXManager.ESpiderFX.TARGETED_BEAM);

		if(IsInvincible) return;

		// Only a stunned boss loses HP; a hit during an unshielded cast stuns it instead, and hits
		// in other states do nothing.
		if(mStateMachine.CompareState(ENEMY_STATE.Stunned)) {
			mHpLeftThisKo -= m_DamagePerHit * aDamage;
			mHp -= m_DamagePerHit * aDamage;
			// The value is the remaining fraction, for example 45/60 = 0.75.
			Messenger.Broadcast<float>(EventConstants.BOSS_LORD_SKULL_SPIDER_HP_CHANGED, (float)mHp/(float)m_MaxHP);
			CustomAudioManager.Instance.PlaySFX("boss_spider_wound");
			
			if(mHpLeftThisKo <= 0) {
				mHpLeftThisKo = m_HpToLoseEachKo;

				EnemyManager.GetCurrentPlayer().DisableControls();
				if(mHp > 0) {
					// Time scale is reset to normal before Recover.
					TimeScaleManager.Instance.SetTimeScale(1, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
					mStateMachine.SetState(ENEMY_STATE.Recover);
				}
				else {
					mStateMachine.SetState(ENEMY_STATE.KO);
				}
			}
			else {
				// A hit that does not finish the chunk drops loot and plays a spasm.
				LootManager.Instance.ProduceLoot(m_LootSet, transform.position);
				SetTrigger("Spasm");
			}
		}
		else if(mStateMachine.CompareState(ENEMY_STATE.Casting)) {
			mStateMachine.SetState(ENEMY_STATE.Stunned);
		}
	}

	/// <summary>
	/// aDuration is not used; only an unshielded cast can be interrupted.
	/// </summary>
	public override void Stun (float aDuration) {
		if(mStateMachine.CompareState(ENEMY_STATE.Casting) && !IsInvincible) {
			mStateMachine.SetState(ENEMY_STATE.Stunned);
		}
	}

	public override bool IsShielded() {
		return IsInvincible;
	}

	void OnLastEnemyRemoved() {
		Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
	}

	/// <summary>
	/// Undoes the registrations made in InitSkullWarrior and the battle subscriptions, and disposes
	/// every effect still tracked.
	/// </summary>
	public override void OnDestroy () {
		EnemyManager.CurrentBoss = GameEnums.Boss.None;
		SkullWarriorUtil.SkullWarriors.Remove(this);
		SkullWarriorUtil.DisposeAllFX(mPlayingFXbyId);	
		mPreviousCameraTarget = null;
		Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, BeginBattle);
		EnemyManager.LastEnemyRemoved -= OnLastEnemyRemoved;

		DisposePastille();

		base.OnDestroy();
	}

	/// <summary>
	/// Both pooling overrides are empty, so no state is reset for reuse.
	/// </summary>
	public override void OnUnpool () {}
	protected override void CleanAndPool () {}
	#endregion
}
