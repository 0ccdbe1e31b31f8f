/*
 * Drives one pooled spider enemy through a state machine: idle turning, walking toward the player,
 * charging a melee attack, raising a shield, being knocked back or stunned, and dying. OnUnpool
 * readies each reuse by subscribing to player KO events, borrowing an HP display object from the
 * pool and entering Idle, and CleanAndPool undoes that work before returning both objects to the
 * pool. Update and FixedUpdate tick the state machine, whose per-state callbacks are bound once in
 * InitStateMachine, and most transitions are made by coroutines that call SetState when a timer or
 * tween ends. Damage, stun and targeting come in through overridden base-class methods and
 * interrupt whatever state is running.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class SpiderEnemy : BaseAttackableObject
{
    private enum ENEMY_STATES
    {
        Idle, 
        Moving,
        Shield_In,
        Shield,
        Block,
        Dying,
        Dead,
        Knockback,
        Attack,
        Stunned
    }

	// Constants
	public int m_StartHp = 3;
    /// <summary>
    /// Distance from the spider to the player's position (with y set to 0) beyond which Move gives
    /// up and returns to Idle instead of walking.
    /// </summary>
    public float m_AggroRange = 25f;
    /// <summary>
    /// Seconds AttackPlayer waits between the charge trigger and the attack trigger.
    /// </summary>
    public float m_AttackChargeTime = 0.8f;
    /// <summary>
    /// Range for the random cooldown between idle turns; RandomizeSmoothLookAt also keeps its turn
    /// tween shorter than the minimum.
    /// </summary>
    public float m_IdleLookatChangeCDMin = 0.5f;
    public float m_IdleLookatChangeCDMax = 2f;
    /// <summary>
    /// Bounds for how many idle turns happen before walking; integer Random.Range excludes the
    /// maximum, so 0 and 7 give 0 to 6, and a count of 0 or 1 both walk after the first turn.
    /// </summary>
    public int m_LookAtCountBeforeMoveMax = 7;
    public int m_LookAtCountBeforeMoveMin;
    /// <summary>
    /// Seconds of idle ticking before an attack; restarted on every entry to Idle.
    /// </summary>
    public float m_AttackInternalCD = 2.5f;
    /// <summary>
    /// When false the shield cooldown is neither rolled nor counted down, so Idle never enters
    /// Shield_In.
    /// </summary>
    public bool m_CanShield;
    public float m_ShieldAnticipationBlinkTime;
    /// <summary>
    /// Number of up/down pulses in the shield warm-up; each pulse lasts twice
    /// m_ShieldIntroTweenTime, so the defaults give 7 × 0.2 = 1.4 s before the boom.
    /// </summary>
    public int m_NbTweenBeforeSpike = 7;
    public float m_ShieldIntroTweenTime = 0.1f;
    public float m_ShieldBoomTime = 0.07f;
    public float m_ShieldZapTime = 0.03f;
    /// <summary>
    /// Shield scales used by the tweens: pulses go between small and medium, the boom grows from
    /// small to boom, then it settles from boom to done.
    /// </summary>
    public Vector3 m_ShieldScaleInSmall = new Vector3(0.4f, 0.4f, 0.4f);
    public Vector3 m_ShieldScaleInMedium = new Vector3(0.6f, 0.6f, 0.6f);
    public Vector3 m_ShieldScaleBoom = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 m_ShieldScaleDone = new Vector3(0.75f, 0.75f, 0.75f);
    /// <summary>
    /// Ranges rolled with float Random.Range for how long the shield stays up and how long Idle
    /// waits before raising it again.
    /// </summary>
    public float m_ShieldDurationMin;
    public float m_ShieldDurationMax;
    public float m_ShieldCooldownMin;
    public float m_ShieldCooldownMax;
    public RData m_SpiderPastille;
    public LootManager.ELootSet m_LootSet;

    // Variables
    private float mIdleLookAtCDLeft;
    /// <summary>
    /// Turns left before walking; decremented when a turn starts and checked when that turn
    /// finishes.
    /// </summary>
    private int mLookAtCountBeforeMoveLeft;
    private float mMoveTimeLeft;
    private GameObject mTelegraphPrefab;
    /// <summary>
    /// Idle countdown to the next attack.
    /// </summary>
    private float mAttackCD;
    private int mHp;
    private float mShieldCDRemaining;
    private float mShieldDurationRemaining;
    private StateMachine mStateMachine;
    private Animator mAnimator;
    /// <summary>
    /// Set while the player is knocked out; freezes the idle logic.
    /// </summary>
    private bool mIsPlayerKO;

    public Color m_Color3Hp;
    public Color m_Color2Hp;
    public Color m_Color1Hp;
    public GameObject m_Shield;
    /// <summary>
    /// Looping FX handles kept so exit callbacks and ReceiveDamage can hand them back to the FX
    /// pool.
    /// </summary>
    private PlayingFX mAttackChargeFX;
    private PlayingFX mStunFX;
    private PlayingFX mTargetedFX;
    /// <summary>
    /// HP display object borrowed from the pool on each spawn and returned in CleanAndPool.
    /// </summary>
    private SpiderPastille mPastille;
    private AudioObject mWalkSound;

    /// <summary>
    /// Builds the state machine once per instance; per-spawn setup happens in OnUnpool, so nothing
    /// here is reset on reuse.
    /// </summary>
    public void Awake()
    {
        base.Awake();
        mAnimator = GetComponent<Animator>();
        mStateMachine = new StateMachine();
        InitStateMachine();
    }

    private void Start()
    {

    }

    public override void OnUnpool()
    {
        base.OnUnpool();

        // Listen to KO events
        Messenger.AddListener(EventConstants.ON_ENTER_KO, OnPlayerEnterKO);
        Messenger.AddListener(EventConstants.ON_EXIT_KO, OnPlayerExitKO);

        // Init enemy info panel
        mPastille = PoolManager.Instance.GetObjectForType(m_SpiderPastille.name, false).GetComponent<SpiderPastille>();
        mPastille.SetTarget(this.transform);
        // Started by name so CleanAndPool can stop it by name.
        StartCoroutine("WaitAndActivateRenderer");
    
        HP = m_StartHp;

        if (m_CanShield)
        {
            // Rolls the first shield cooldown for this spawn; later ones are rolled when Shield_In
            // is left.
            mShieldCDRemaining = UnityEngine.Random.Range(m_ShieldCooldownMin, m_ShieldCooldownMax);
        }

        // Spawn SFX
        CustomAudioManager.Instance.PlaySFX("enemy_spawn");

        mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Idle);
    }

    /// <summary>
    /// Waits one frame before enabling the pastille's renderer; CleanAndPool disables it again.
    /// </summary>
    private IEnumerator WaitAndActivateRenderer()
    {
        yield return null;
        mPastille.renderer.enabled = true;
    }

    /// <summary>
    /// Only the Shield state counts; during the Shield_In warm-up the spider reports itself
    /// unshielded.
    /// </summary>
    public override bool IsShielded()
    {
        return mStateMachine.CompareState(SpiderEnemy.ENEMY_STATES.Shield);
    }

	// ~ STATE MACHINE SETUP *******************************************

    private void InitStateMachine()
    {
        // Registers the state keys, then binds enter, update and exit callbacks per state;
        // Knockback gets none and Stunned only an exit callback, so both are left by coroutines
        // calling SetState.
        mStateMachine.AddStates(
        SpiderEnemy.ENEMY_STATES.Idle,
        SpiderEnemy.ENEMY_STATES.Shield_In,
        SpiderEnemy.ENEMY_STATES.Shield,
        SpiderEnemy.ENEMY_STATES.Moving,
        SpiderEnemy.ENEMY_STATES.Knockback,
        SpiderEnemy.ENEMY_STATES.Attack,
        SpiderEnemy.ENEMY_STATES.Stunned
        );

        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Idle, StateMachine.TypeActionState.OnEnter, this.OnEnterIdle);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Idle, StateMachine.TypeActionState.Update, this.OnUpdateIdle);

        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Moving, StateMachine.TypeActionState.OnEnter, this.OnEnterMoving);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Moving, StateMachine.TypeActionState.Update, this.OnUpdateMoving);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Moving, StateMachine.TypeActionState.OnExit, this.OnExitMoving);

        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Shield_In, StateMachine.TypeActionState.OnEnter, this.OnEnterShieldIn);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Shield_In, StateMachine.TypeActionState.OnExit, this.OnExitShieldIn);

        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Shield, StateMachine.TypeActionState.OnEnter, this.OnEnterShield);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Shield, StateMachine.TypeActionState.Update, this.OnUpdateShield);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Shield, StateMachine.TypeActionState.OnExit, this.OnExitShield);

        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Attack, StateMachine.TypeActionState.OnEnter, this.OnEnterAttack);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Attack, StateMachine.TypeActionState.Update, this.OnUpdateAttack);
        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Attack, StateMachine.TypeActionState.OnExit, this.OnExitAttack);

        mStateMachine.AddState(SpiderEnemy.ENEMY_STATES.Stunned, StateMachine.TypeActionState.OnExit, this.OnExitStun);
    }

  
    // ~ INTERNAL AI UPDATE ********************************************
    public int HP
    {
        get {return mHp;}
        set 
        {
            mHp = value;
            mPastille.SetHp(mHp);
            if (mHp <= 0)
            {
                if (PlayerProfileManager.Instance.m_CurrentMapId == 1)
                {
                    Messenger.Broadcast(EventConstants.TUTO_ENNEMY_KILLED);
                }

                AnalycticManager.Instance.IncrementNbEnemyDestroyed();

                // destroy SFX and VFX
                FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.DEATH, transform.position + transform.forward * -2, transform.forward * -1);
                LootManager.Instance.ProduceLoot(m_LootSet, transform.position);

                CustomAudioManager.Instance.PlaySFX("enemy destroy", Camera.main.transform);

                CleanAndPool();
            }
        }
    }

    /// <summary>
    /// Tears down one spawn (coroutines, state, pastille visibility, KO listeners) and then returns
    /// the pastille and the spider to the pool; used both on death and when falling out of the
    /// level.
    /// </summary>
    private void CleanAndPool()
    {
        // Stop all logic
        StopAllCoroutines();
        // Moving to Idle goes through the state machine, so the exit callback of the state being
        // left, such as the one that destroys the walk sound or hides the shield, gets to clean
        // up.
        mStateMachine.SetState(ENEMY_STATES.Idle);
        StopCoroutine("WaitAndActivateRenderer");
        mPastille.renderer.enabled = false;

        Messenger.RemoveListener(EventConstants.ON_ENTER_KO, OnPlayerEnterKO);
        Messenger.RemoveListener(EventConstants.ON_EXIT_KO, OnPlayerExitKO);

        PoolManager.Instance.PoolObject(mPastille.gameObject);
        PoolManager.Instance.PoolObject(this.gameObject);
    }

    public override void ReceiveDamage(Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType)
    {
        // Any hit releases the targeted beam FX spawned by TagTarget.
        if(mTargetedFX != null)
        {
            FXManager.Instance.AddToPool(mTargetedFX.gameObject);
            mTargetedFX = null;
        }

        // The shield only changes the FX and sound here; the damage below is applied either way.
        if(IsShielded())
        {
            FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.SHIELD_BREAK, transform.position, transform.rotation.eulerAngles);
            CustomAudioManager.Instance.PlaySFX("enemy_shield_break");
        }
        else
        {
            CustomAudioManager.Instance.PlaySFX("enemy_spider_wound");
        }

        // Interupt
        mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Idle);
        
        // Facing the source with y zeroed makes transform.forward point at the attacker, so the
        // hit FX and knockback use its negative as the away direction.
        transform.LookAt(aSource.ToZeroY());


        FXManager.Instance.PlayHeroFX(aHitFX, aHeroType, transform.position + transform.forward * -2, transform.forward * -1);
       
        SetTrigger("StartHurt");
        
        // Knockback starts before HP drops; if the hit kills, StopAllCoroutines in CleanAndPool
        // also stops the knockback coroutine.
        KnockBack(transform.forward * -1, aKnockbakIntensity);
        HP -= aDamage;
    }

	/////////////////////////////////////////////////////////////////////
	public override void Stun(float aDuration)
	{
        // OnExitStun stops the named timer and releases the stun FX, including when the stun is
        // cut short by damage or targeting.
        mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Stunned);
        SetTrigger("StartHurt");
        StartCoroutine("EnjoyStun", aDuration);
	}

    /// <summary>
    /// Plays the stun sound and looping FX, then returns to Idle after aDuration seconds.
    /// </summary>
    private IEnumerator EnjoyStun(float aDuration)
    {
        CustomAudioManager.Instance.PlaySFX("enemy_stun");
        mStunFX = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.STUN, transform.position, transform.forward, 0f, true);
        yield return new WaitForSeconds(aDuration);
        mStateMachine.SetState(ENEMY_STATES.Idle);
    }

	// ~ INTERNAL STATES IMPL ******************************************
    private void OnEnterIdle()
    {
        mAnimator.SetBool("IsRunning", false);
        mIdleLookAtCDLeft = UnityEngine.Random.Range(m_IdleLookatChangeCDMin, m_IdleLookatChangeCDMax);
        mLookAtCountBeforeMoveLeft = UnityEngine.Random.Range(m_LookAtCountBeforeMoveMin, m_LookAtCountBeforeMoveMax);
        mAttackCD = m_AttackInternalCD;
    }

    private void OnUpdateIdle()
    {
        // While targeted or while the player is KO, every idle timer is frozen.
        if (IsTargeted || mIsPlayerKO)
        {
            return;
        }

        // The shield check runs first, so a due shield takes priority over turning and attacking
        // on that frame.
        if(m_CanShield)
        {
            mShieldCDRemaining -= Time.deltaTime;

            if(mShieldCDRemaining <= 0)
            {
                mStateMachine.SetState(ENEMY_STATES.Shield_In);
                return;
            }
        }

        // Then try to Move
        if (mIdleLookAtCDLeft <= 0)
        {
            mIdleLookAtCDLeft = UnityEngine.Random.Range(m_IdleLookatChangeCDMin, m_IdleLookatChangeCDMax);
            mLookAtCountBeforeMoveLeft--;
            // Restarting by name keeps a single turn coroutine running.
            StopCoroutine("RandomizeSmoothLookAt");
            StartCoroutine("RandomizeSmoothLookAt");
        }
        else
        {
            mIdleLookAtCDLeft -= Time.deltaTime;
      
            // Then try to attack
            if(mAttackCD <= 0)
            {
                // The turn is stopped so its count check cannot switch to Moving after the attack
                // has started.
                StopCoroutine("RandomizeSmoothLookAt");
                TryToAttack();
            }
            else
            {
                mAttackCD -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Turns the spider by a random yaw over a short tween and, if no turns are left, switches to
    /// Moving.
    /// </summary>
    private IEnumerator RandomizeSmoothLookAt()
    {
        float totalTime = 0.3f;
        // Keeps the tween shorter than the shortest turn cooldown: with a minimum of 0.5 it stays
        // 0.3, with 0.2 it becomes 0.19.
        totalTime = totalTime >= m_IdleLookatChangeCDMin ? m_IdleLookatChangeCDMin - 0.01f : totalTime;
        float timeDone = 0;
        Quaternion endRotation = transform.rotation;
        Vector3 tempEuler = endRotation.eulerAngles;
        // Integer Random.Range adds 10 to 349 degrees, so every turn changes the heading
        // noticeably.
        tempEuler.y += UnityEngine.Random.Range(10, 350);
        endRotation.eulerAngles = tempEuler;

        mAnimator.SetBool("IsTurning", true);

        while (timeDone <= totalTime)
        {
            // Slerps from the already-rotated current rotation with a rising fraction, so it eases
            // in; the assignment after the loop snaps to the exact target.
            transform.rotation = Quaternion.Slerp(transform.rotation, endRotation, timeDone / totalTime);
            timeDone += Time.deltaTime;
            yield return null;
        }

        mAnimator.SetBool("IsTurning", false);

        transform.rotation = endRotation;

        if (mLookAtCountBeforeMoveLeft <= 0)
        {
            mStateMachine.SetState(ENEMY_STATES.Moving);
        }
    }

    private void TryToAttack()
    {
        mStateMachine.SetState(ENEMY_STATES.Attack);
    }

    /////////////////////////////////////////////////////////////////////
    private void OnEnterMoving()
    {
        // The step sound handle is kept so OnUpdateMoving can pause it and OnExitMoving can
        // destroy it.
        mWalkSound = CustomAudioManager.Instance.PlaySFX("enemy_spider_step");
        StartCoroutine("Move");
    }

    private void OnUpdateMoving()
    {
        if(mWalkSound)
        {
            // Pauses the step sound while time scale is zero and resumes it otherwise.
            if(Time.timeScale == 0)
            {
                mWalkSound.Pause();
            }
            else
            {
                mWalkSound.Unpause();
            }
        }
    }
    
    private void OnExitMoving()
    {
        if (mWalkSound != null)
        {
            mWalkSound.DestroyAudioObject();
        }
        mWalkSound = null;
        // Zeroes rigidbody velocity when leaving Moving.
        rigidbody.velocity = Vector3.zero;
        StopCoroutine("Move");
    }

    /////////////////////////////////////////////////////////////////////
    private void OnEnterShieldIn()
    {   
        // The warm-up lasts m_NbTweenBeforeSpike × 2 × m_ShieldIntroTweenTime plus the boom and
        // zap times before Shield is entered.
        StartCoroutine("ShieldAnticipationBlink");
    }

    private void OnExitShieldIn()
    {
        StopCoroutine("ShieldAnticipationBlink");
        // The cooldown is rerolled however Shield_In is left, so a hit during the warm-up also
        // postpones the next shield.
        mShieldCDRemaining = UnityEngine.Random.Range(m_ShieldCooldownMin, m_ShieldCooldownMax);
        // The shield object is hidden here; OnEnterShield turns it back on when the warm-up
        // completes.
        m_Shield.SetActive(false);
    }

    /////////////////////////////////////////////////////////////////////
    private void OnEnterShield()
    {
        FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.SHIELD_IN, transform.position, transform.rotation.eulerAngles);
        mShieldDurationRemaining = UnityEngine.Random.Range(m_ShieldDurationMin, m_ShieldDurationMax);
        CustomAudioManager.Instance.PlaySFX("enemy_shield_start");
        m_Shield.SetActive(true);
    }

    private void OnUpdateShield()
    {
        // The duration only counts down while not targeted, so a targeted spider keeps its shield
        // up.
        if(IsTargeted == false)
        {
            if (mShieldDurationRemaining > 0)
            {
                mShieldDurationRemaining -= Time.deltaTime;
            }
            else
            {
                mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Idle);
            }
        }
    }

    private void OnExitShield()
    {
        FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.SHIELD_OUT, transform.position, transform.rotation.eulerAngles);
        // This exit sound plays on every exit, expiry included.
        CustomAudioManager.Instance.PlaySFX("enemy_shield_down");
        m_Shield.SetActive(false);
    }

    /////////////////////////////////////////////////////////////////////
    private void OnEnterAttack()
    {
        StartCoroutine("AttackPlayer");
    }

    private void OnUpdateAttack()
    {
        
    }

    private void OnExitAttack()
    {
        StopCoroutine("AttackPlayer");
        // Releases the charge FX if the attack is interrupted before AttackPlayer released it.
        if(mAttackChargeFX)
        {
            FXManager.Instance.AddToPool(mAttackChargeFX.gameObject);
            mAttackChargeFX = null;
        }
    }

    private void OnExitStun()
    {
        StopCoroutine("EnjoyStun");
        if(mStunFX != null)
        {
            FXManager.Instance.AddToPool(mStunFX.gameObject);
            mStunFX = null;
        }
    }

	// ~ STATE RELATED COROUTINES **************************************
    private IEnumerator ShieldAnticipationBlink()
    {
        CustomAudioManager.Instance.PlaySFX("enemy_shield_blink");
        // Darker tint during the pulses, set back to white before the boom.
        m_Shield.renderer.material.SetColor("_TintColor", new Color(0.15f, 0.15f, 0.15f));
        for (int i = 0; i < m_NbTweenBeforeSpike; i++)
        {   
            // Each tween runs as its own coroutine while this one waits the same duration, so the
            // up and down pulses follow one another.
            StartCoroutine("ScaleShieldUp");
            yield return new WaitForSeconds(m_ShieldIntroTweenTime);
            StartCoroutine("ScaleShieldDown");
            yield return new WaitForSeconds(m_ShieldIntroTweenTime);
        }

        m_Shield.renderer.material.SetColor("_TintColor", Color.white);
        
        // Boom
        StartCoroutine("ScaleShieldTooMuch");
        yield return new WaitForSeconds(m_ShieldBoomTime);

        // Then correct scale 
        StartCoroutine("ScaleShieldCorrectly");
        yield return new WaitForSeconds(m_ShieldZapTime);

        // Finally lock into shield
        mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Shield);
    }

    /// <summary>
    /// Tweens scale from boom to done over m_ShieldZapTime using Time.time; Mathf.Min clamps the
    /// fraction to exactly 1, so the equality test ends the loop on the final scale.
    /// </summary>
    private IEnumerator ScaleShieldCorrectly()
    {
        bool done = false;
        float startTime = Time.time;
        m_Shield.SetActive(true);
        while (!done)
        {
            float pctTimeDone = Mathf.Min(1f, (Time.time - startTime) / m_ShieldZapTime);
            m_Shield.transform.localScale = Vector3.Lerp(m_ShieldScaleBoom, m_ShieldScaleDone, pctTimeDone);
            done = pctTimeDone == 1f;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same clamped tween, from small to boom over m_ShieldBoomTime.
    /// </summary>
    private IEnumerator ScaleShieldTooMuch()
    {
        bool done = false;
        float startTime = Time.time;
        m_Shield.SetActive(true);
        while (!done)
        {
            float pctTimeDone = Mathf.Min(1f, (Time.time - startTime) / m_ShieldBoomTime);
            m_Shield.transform.localScale = Vector3.Lerp(m_ShieldScaleInSmall, m_ShieldScaleBoom, pctTimeDone);
            done = pctTimeDone == 1f;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same clamped tween, from small to medium over m_ShieldIntroTweenTime.
    /// </summary>
    private IEnumerator ScaleShieldUp()
    {
        bool done = false;
        float startTime = Time.time;
        m_Shield.SetActive(true);
        while (!done)
        {
            float pctTimeDone = Mathf.Min(1f, (Time.time - startTime) / m_ShieldIntroTweenTime);
            m_Shield.transform.localScale = Vector3.Lerp(m_ShieldScaleInSmall, m_ShieldScaleInMedium, pctTimeDone);
            done = pctTimeDone == 1f;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same tween from medium back to small; unlike the others it does not activate the shield, as
    /// ScaleShieldUp has already done so.
    /// </summary>
    private IEnumerator ScaleShieldDown()
    {
        bool done = false;
        float startTime = Time.time;
        while (!done)
        {
            float pctTimeDone = Mathf.Min(1f, (Time.time - startTime) / m_ShieldIntroTweenTime);
            m_Shield.transform.localScale = Vector3.Lerp(m_ShieldScaleInMedium, m_ShieldScaleInSmall, pctTimeDone);
            done = pctTimeDone == 1f;
            yield return new WaitForEndOfFrame();
        }
    }

    /////////////////////////////////////////////////////////////////////
    // Bring the enemy next to the target in a certain speed
    private IEnumerator Move()
    {
        mAnimator.SetBool("IsRunning", true);
        // The player's position is read once, with y set to 0, so later player movement is not
        // followed.
        Vector3 endPos = EnemyManager.GetCurrentPlayer().transform.position;
        endPos.y = 0;

        float dist = Vector3.Distance(transform.position, endPos);
        
        // stop as soon as we are too far
        if (dist > m_AggroRange)
        {
            mStateMachine.SetState(ENEMY_STATES.Idle);
        }
        else
        {
            while (dist > 3f)
            {
                if (EnemyManager.GetCurrentPlayer().IsKO())
                {
                    break;
                }

                transform.LookAt(endPos, Vector3.up);
                // Lerping 2 × deltaTime of the remaining distance per frame slows near the end: at
                // 60 fps each frame covers about 3.3%, so 20 units drops below 3 after about 56
                // frames.
                transform.position = Vector3.Lerp(transform.position, endPos, 2f * Time.deltaTime);
                
                dist = Vector3.Distance(transform.position, endPos);
                
                yield return null;
            }

            // Arriving, or the player going KO, resets the idle timers and then goes straight to
            // Attack.
            mStateMachine.SetState(ENEMY_STATES.Idle);
            TryToAttack();
        }
    }

    /////////////////////////////////////////////////////////////////////
    private IEnumerator AttackPlayer()
    {
        SetTrigger("StartCharging");
        CustomAudioManager.Instance.PlaySFX("enemy_minion_cast");
        Vector3 chargeFXPos = transform.position;
        chargeFXPos.y = 0.1f;
        mAttackChargeFX = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.ATTACK_CHARGE, chargeFXPos, transform.forward, 0f, true);
      
        yield return new WaitForSeconds(m_AttackChargeTime);

        FXManager.Instance.AddToPool(mAttackChargeFX.gameObject);
        mAttackChargeFX = null;
        SetTrigger("StartAttacking");
    }

    /// <summary>
    /// Resolves the strike with a sphere of radius 2.5 centred 2 units ahead, masked to the player
    /// layer; only the first collider found is hit, then Idle restarts the attack cooldown.
    /// </summary>
    private void Hit()
    {
        FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.ATTACK_HIT, GetAttackFXPos(), transform.forward);
        CustomAudioManager.Instance.PlaySFX("enemy_minion_attack");
        int playerLayer = 1 << LayerConstants.PLAYER;
        Collider[] cols = Physics.OverlapSphere(transform.position + (transform.forward * 2), 2.5f, playerLayer);
        if (cols.Length > 0)
        {
            cols[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);   
        }

        mStateMachine.SetState(ENEMY_STATES.Idle);
    }

    private Vector3 GetAttackFXPos()
    {
        // Same point the hit sphere is centred on, lowered to just above the ground.
        Vector3 pos = transform.position + transform.forward * 2f;
        pos.y = 0.1f;
        return pos;
    }

    public void Step()
    {
        CustomAudioManager.Instance.PlaySFX("enemy_spider_step");
    }

    // ~ FRAMEWORK INTERNALS *******************************************
    private void Update () 
    {
        if (mStateMachine != null)
        {
            mStateMachine.SMUpdate(); 
        }

        // fell out of the level
        if(transform.position.y < -6.0f)
        {
            CleanAndPool();
        }
    }
    
    public void FixedUpdate()
    {
        if (mStateMachine != null)
        {
            mStateMachine.SMFixedUpdate(); 
        }
    }

    /// <summary>
    /// Removing the KO listeners here covers destruction while the spider is still spawned.
    /// </summary>
    public void OnDestroy()
    {
        StopAllCoroutines();
        mStateMachine = null;
       
        Messenger.RemoveListener(EventConstants.ON_ENTER_KO, OnPlayerEnterKO);
        Messenger.RemoveListener(EventConstants.ON_EXIT_KO, OnPlayerExitKO);

        base.OnDestroy();
    }

    // ~ EVENTS ********************************************************
    private void OnPlayerEnterKO()
    {
        // Ignored once HP is 0 or below; otherwise freezes the idle logic and interrupts the
        // current action.
        if (HP > 0)
        {
            mIsPlayerKO = true;
            mStateMachine.SetState(ENEMY_STATES.Idle);
        }
    }

    private void OnPlayerExitKO()
    {
        mIsPlayerKO = false;
    }

    // ~ TARGETING *****************************************************
    public override TargetInfo TagTarget()
    {
        IsTargeted = true;
        StopCoroutine("RandomizeSmoothLookAt");

        if(!mStateMachine.CompareState(ENEMY_STATES.Shield))
        {
            mStateMachine.SetState(ENEMY_STATES.Idle);
        }

        Vector3 beamPosition = transform.position;
        beamPosition.y = 0.2f;
        mTargetedFX = FXManager.Instance.PlaySpiderFX(FXManager.ESpiderFX.TARGETED_BEAM, beamPosition, transform.forward, 0f, true);
        
        return new TargetInfo()
        {
            mIsShielded = mStateMachine.CompareState(ENEMY_STATES.Shield)
        };       
    }

    public void KnockBack(Vector3 aDirection, float aIntensity)
    {
        mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Knockback);
        StartCoroutine(PlayKnockback(aDirection, aIntensity));
    }

    /// <summary>
    /// Applies an instant velocity change under high drag so the push dies out quickly, then after
    /// 0.5 s clears drag and returns to Idle.
    /// </summary>
    private IEnumerator PlayKnockback(Vector3 aDirection, float aIntensity)
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.drag = 15;
        rigidbody.AddForce(aDirection * aIntensity, ForceMode.VelocityChange);
        yield return new WaitForSeconds(0.5f);
        rigidbody.drag = 0;
        mStateMachine.SetState(SpiderEnemy.ENEMY_STATES.Idle);
    }

	// ~ ANIMATION UTILS -----------------------------------------------
	private void SetTrigger(string aTrigger)
	{
		mAnimator.ResetTrigger("StartHurt");
		mAnimator.ResetTrigger("StartCharging");
		mAnimator.ResetTrigger("StartAttacking");
		mAnimator.SetTrigger(aTrigger);
	}
}
