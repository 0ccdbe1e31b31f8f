/*
 * Drives a boss enemy through a state machine that alternates between summoning minions behind a
 * shield and fighting the player in melee or with a leap. An arena event starts the battle in
 * Casting. Finishing the spell spawns minions from the nearest spawner and raises the shield. Idle
 * keeps attacking until the enemy count reaches zero, then drops the shield and casts again. A hit
 * or stun during an unshielded cast stuns the boss, and only hits taken while stunned remove HP.
 * The spell, attacks and recovery complete only when SpellDone, MeleeHit, LeapHit or RecoverFX run
 * after their animation triggers.
 */
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossSkullGrinder : SkullWarriorBase
{
    /// <summary>
    /// Overall HP. Both this and the per-KO budget are counted in the same units as m_DamagePerHit
    /// times the incoming damage.
    /// </summary>
    public int m_MaxHP = 60;
    /// <summary>
    /// HP that must be lost within stun phases before the boss recovers or is KO'd. With the
    /// defaults 60/20/5 and a damage of 1, four hits end a stun phase and twelve hits KO the boss.
    /// </summary>
    public int m_HpToLoseEachKo = 20;
    public int m_DamagePerHit = 5;
    /// <summary>
    /// Units per second while closing in during Moving.
    /// </summary>
    public float m_MovementSpeed;
    /// <summary>
    /// Wait before CastSpell on an unshielded cast, and how long player controls stay off at battle
    /// start.
    /// </summary>
    public float m_SpellChargeTime;
    public FloatRange m_RestTimeAfterSpell;
    /// <summary>
    /// Far is tested before close, so where the two bands overlap the far charge time and rest time
    /// are used.
    /// </summary>
    public FloatRange m_CloseCombatRange;
    public FloatRange m_FarCombatRange;
    public FloatRange m_CloseCombatRestTime;
    public FloatRange m_FarCombatRestTime;
    /// <summary>
    /// Full leap charge. The leap itself starts 0.8 s before this ends.
    /// </summary>
    public float m_CloseChargeTime;
    public float m_FarChargeTime;
    /// <summary>
    /// Must hold at least one spawner, since SelectClosestSpawnPoint reads index 0.
    /// </summary>
    public List<EnemySpawner> m_Spawners;
    public List<EnemySpawnerUtil.WaveEntry> m_Enemies;
    /// <summary>
    /// Upper bound on spawns per summon. Fewer spawn if the wave entries run out first.
    /// </summary>
    public int m_MaxEnemyCount;
    public Color m_TargetColor;
    public GameObject m_InvincibleMarker;

    /// <summary>
    /// Effects keyed by "Telegraph" for attack markers and TARGETED_BEAM for the target beam. Hits,
    /// ReceiveDamage and OnDestroy dispose them.
    /// </summary>
    private Dictionary<string, PlayingFX> mPlayingFXbyId = new Dictionary<string, PlayingFX>();
    private int mHp;
    /// <summary>
    /// Counts down within stun phases and is refilled to m_HpToLoseEachKo each time it reaches zero
    /// or below.
    /// </summary>
    private int mHpLeftThisKo;
    /// <summary>
    /// The leap lands this far short of its target, and the leap hit area is centred this far ahead
    /// of the boss.
    /// </summary>
    private float mLeapAttackOffset = 8f;
    private GameObject mPreviousCameraTarget;
    /// <summary>
    /// Counted down by Idle with scaled delta time before the next attack is chosen.
    /// </summary>
    private float mRestTime;
    private float mChargeTime;
    /// <summary>
    /// Set by Idle or Moving just before Attack2, and read by LeapHit.
    /// </summary>
    private FloatRange mRestTimeAfterAttack;
    private bool mIsInvincible;

    private bool IsInvincible
    {
        get
        {
            return mIsInvincible;
        }
        set
        {
            // Only a real change runs this block, so setting the same value twice plays no sound
            // and sends no broadcast.
            if(mIsInvincible != value)
            {
                MonoSingleton<CustomAudioManager>.Instance.PlaySFX("enemy_boss_shield", null, Vector3.zero, 0f);
                mIsInvincible = value;
                if (m_Armor != null)
                {
                    m_Armor.renderer.material.SetFloat("_Golden", mIsInvincible ? 1f : 0f);
                }
                Glow = mIsInvincible;
                if (mIsInvincible)
                {
                    Messenger.Broadcast(EventConstants.BOSS_SHIELD_UP);
                    if(m_InvincibleMarker != null)
                    {
                        m_InvincibleMarker.SetActive(true);
                    }
                    MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_GRINDER_SUMMON, transform.position, transform.forward, 1f, true);
                }
                else
                {
                    Messenger.Broadcast(EventConstants.BOSS_SHIELD_DOWN);
                    if (m_InvincibleMarker != null)
                    {
                        m_InvincibleMarker.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers for the arena start event, sets both HP counters to full, and enters this boss
    /// into the current-boss slot and the SkullWarriors list, all of which OnDestroy undoes.
    /// </summary>
    protected override void InitSkullWarrior()
    {
        base.InitSkullWarrior();
        Messenger.AddListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, new Action<Transform>(BeginBattle));
        mTriggerToReset.AddRange(new string[]
        {
            "ChargeAttack",
            "ChargeSpell",
            "CastAttack",
            "CastSpell",
            "Stunned",
            "Spasm",
            "Recover",
            "KO",
            "ChargeLeap",
            "CastLeap"
        });
        mHp = m_MaxHP;
        mHpLeftThisKo = m_HpToLoseEachKo;
        mOverlappingRadius = 8f;
        AvoidOverlapping = false;
        EnemyManager.CurrentBoss = GameEnums.Boss.SkullGrinder;
        SkullWarriorUtil.SkullWarriors.Add(this);
    }

    private void BeginBattle(Transform obj)
    {
        // Unsubscribing first makes the battle start only once.
        Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, new Action<Transform>(BeginBattle));
        Messenger.Broadcast(EventConstants.BOSS_START);
        EnemyManager.GetCurrentPlayer().DisableControls();
        // Controls come back after m_SpellChargeTime, the same wait SummonMinions uses on this
        // first, unshielded cast.
        base.StartCoroutine("WaitThenEnableControls", m_SpellChargeTime);
        mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Casting);
        // Paired with the unsubscribe in OnDestroy.
        EnemyManager.LastEnemyRemoved += OnLastEnemyRemoved;
        InitPastille();
        if (mPastille != null)
        {
            mPastille.SetHp(1);
        }
    }

    private IEnumerator WaitThenEnableControls(float aWaitTime)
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

    /// <summary>
    /// The order of checks matters: a KO'd player freezes the boss, and an empty field drops the
    /// shield and recasts before the rest timer is consulted, so clearing the minions cuts a rest
    /// short.
    /// </summary>
    protected override void OnUpdateIdle()
    {
        if (EnemyManager.GetCurrentPlayer().IsKO())
        {
            return;
        }
        if(EnemyManager.EnemyCount() <= 0)
        {
            IsInvincible = false;
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Casting);
            return;
        }
        if (mRestTime > 0)
        {
            mRestTime -= Time.deltaTime;
            return;
        }
        // Bands are tested from far to weapon range, and the first match wins. If the close band
        // contains the weapon range, a player inside both gets the leap.
        if(FunctionUtil.IsInRange(DistWithPlayer, m_FarCombatRange))
        {
            mChargeTime = m_FarChargeTime;
            mRestTimeAfterAttack = m_FarCombatRestTime;
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Attack2);
        }
        else if(FunctionUtil.IsInRange(DistWithPlayer, m_CloseCombatRange))
        {
            mChargeTime = m_CloseChargeTime;
            mRestTimeAfterAttack = m_CloseCombatRestTime;
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Attack2);
        }
        else if (FunctionUtil.IsInRange(DistWithPlayer, m_WeaponRange))
        {
            // Attack uses the charge time m_AttackChargeTime, so it does not set mChargeTime.
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Attack);
        }
        else
        {
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Moving);
        }
    }

    protected override void OnExitIdle()
    {
    }

    protected override void OnEnterCasting()
    {
        // Only a recast that starts shielded, as after Recover, locks the player. OnExitCasting or
        // SpawnMinions hands the controls back.
        if (IsInvincible)
        {
            EnemyManager.GetCurrentPlayer().DisableControls();
        }
        Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
        SetTrigger("ChargeSpell");
        StartCoroutine("SummonMinions");
    }

    /// <summary>
    /// A shielded recast waits only 0.8 s. An unshielded one waits m_SpellChargeTime, and during
    /// that wait a hit or stun moves the boss to Stunned, whose exit from Casting stops this
    /// coroutine before CastSpell.
    /// </summary>
    private IEnumerator SummonMinions()
    {
        if (IsInvincible)
        {
            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            yield return new WaitForSeconds(m_SpellChargeTime);
        }
        SetTrigger("CastSpell");
        yield break;
    }

    private void SpellDone()
    {
        StartCoroutine("SpawnMinions");
    }

    /// <summary>
    /// The shield goes up before any spawn. Each frame a random entry that still has AmountLeft is
    /// picked, so with entries A(2) and B(1) and a max of 5, three enemies spawn and the loop then
    /// breaks.
    /// </summary>
    private IEnumerator SpawnMinions()
    {
        IsInvincible = true;
        m_Enemies.ForEach(delegate (EnemySpawnerUtil.WaveEntry a)
        {
            a.ResetAmountLeft();
        });
        // The spawner is chosen once, so every minion of this summon comes from the same point.
        EnemySpawner lSpawner = SelectClosestSpawnPoint();
        for (int i = 0; i < m_MaxEnemyCount; i++)
        {
            List<EnemySpawnerUtil.WaveEntry> enemiesToSpawn = m_Enemies.FindAll(delegate(EnemySpawnerUtil.WaveEntry a)
            {
                return a.AmountLeft > 0;
            });
            if (enemiesToSpawn.Count == 0)
            {
                break;
            }
            int index = UnityEngine.Random.Range(0, enemiesToSpawn.Count);
            enemiesToSpawn[index].AmountLeft--;
            lSpawner.SpawnEnemy(enemiesToSpawn[index].EnemyRData);
            yield return null;
        }
        // The rest time is set before Idle so the boss waits after summoning instead of attacking
        // at once.
        mRestTime = FunctionUtil.GetOneInRange(m_RestTimeAfterSpell);
        EnemyManager.GetCurrentPlayer().EnableControls();
        mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Idle);
        yield break;
    }

    protected override void OnExitCasting()
    {
        // Leaving Casting cancels a pending CastSpell. Controls are re-enabled here whatever the
        // entry did.
        base.StopCoroutine("SummonMinions");
        EnemyManager.GetCurrentPlayer().EnableControls();
    }

    protected override void OnEnterMoving()
    {
        StartCoroutine("MoveToAttackRange");
    }

    /// <summary>
    /// Walks on the boss's own height plane until inside weapon range. It bails out to Idle if the
    /// player is KO'd or no enemies remain, and switches to the leap as soon as the player enters a
    /// far or close band.
    /// </summary>
    private IEnumerator MoveToAttackRange()
    {
        mAnimator.SetBool("IsRunning", true);
        bool attack2 = false;
        while(!FunctionUtil.IsInRange(DistWithPlayer, m_WeaponRange))
        {
            if (EnemyManager.GetCurrentPlayer().IsKO())
            {
                mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Idle);
                yield break;
            }
            if (EnemyManager.EnemyCount() <= 0)
            {
                mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Idle);
                yield break;
            }
            if (FunctionUtil.IsInRange(DistWithPlayer, m_FarCombatRange))
            {
                mChargeTime = m_FarChargeTime;
                mRestTimeAfterAttack = m_FarCombatRestTime;
                attack2 = true;
                break;
            }
            if (FunctionUtil.IsInRange(DistWithPlayer, m_CloseCombatRange))
            {
                mChargeTime = m_CloseChargeTime;
                mRestTimeAfterAttack = m_CloseCombatRestTime;
                attack2 = true;
                break;
            }
            var v = PlayerTransform.position;
            v.y = transform.position.y;
            transform.LookAt(v, Vector3.up);
            // At a speed of 12 and 60 frames per second, each frame moves 0.2 units.
            transform.position = Vector3.MoveTowards(transform.position, v, m_MovementSpeed * Time.deltaTime);
            yield return null;
        }

        if (attack2)
        {
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Attack2);
        }
        else
        {
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Attack);
        }
    }

    protected override void OnExitMoving()
    {
        base.OnExitMoving();
        // The state can change mid-walk, so the loop and the running animation are stopped here.
        base.StopCoroutine("MoveToAttackRange");
        mAnimator.SetBool("IsRunning", false);
    }

    protected override void OnEnterAttack()
    {
        StartCoroutine("AttackPlayer");
    }

    /// <summary>
    /// Puts a telegraph at the boss's own feet, 1.5 times wider in x and z, and fills it over
    /// m_AttackChargeTime before CastAttack. MeleeHit ends the attack.
    /// </summary>
    private IEnumerator AttackPlayer()
    {
        transform.LookAt(PlayerTransform.position, Vector3.up);
        SetTrigger("ChargeAttack");
        MonoSingleton<CustomAudioManager>.Instance.PlaySFX("enemy_bipede_cast", null, Vector3.zero, 0f);

        // Telegraph
        Vector3 telegraphPos = transform.position;
        telegraphPos.y = 0.1f;
        PlayingFX telegraph = MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, telegraphPos, Vector3.zero, 0f, true);
        telegraph.renderer.material.SetColor("_LineColor", m_TargetColor);
        telegraph.transform.localScale = new Vector3(1.5f, 1f, 1.5f);
        mPlayingFXbyId.Add("Telegraph", telegraph);
        float timeDone = 0;
        float totalTime = m_AttackChargeTime;
        while(timeDone < totalTime)
        {
            // With a 2 s charge, the fill is 0.5 after 1 s. The last frame shows slightly under 1
            // because the loop exits once timeDone reaches totalTime.
            var ratio = timeDone / totalTime;
            if (telegraph != null)
            {
                telegraph.gameObject.renderer.material.SetFloat("_FillAmount", ratio);
            }
            timeDone += Time.deltaTime;
            yield return null;
        }

        SetTrigger("CastAttack");
    }

    private void MeleeHit()
    {
        MonoSingleton<CustomAudioManager>.Instance.PlaySFX("boss_attack", null, Vector3.zero, 0f);

        // Shifting 1 by the layer index builds a mask with only the player layer's bit set.
        int lHitLayers = 1 << LayerConstants.PLAYER;
        Collider[] lHitColliders = Physics.OverlapSphere(transform.position, 6f, lHitLayers);
        if (lHitColliders.Length > 0)
        {
            // Only the first collider found is hit.
            lHitColliders[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);
        }

        SkullWarriorUtil.DisposeFX(mPlayingFXbyId, "Telegraph");
        // This rest comes from m_RestTimeAfterAttack, not from the leap's mRestTimeAfterAttack.
        mRestTime = FunctionUtil.GetOneInRange(m_RestTimeAfterAttack);
        mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Idle);
    }

    protected override void OnExitAttack()
    {
        base.StopCoroutine("AttackPlayer");
    }

    protected override void OnEnterAttack2()
    {
        StartCoroutine("AttackPlayerWithLeap");
    }

    /// <summary>
    /// The telegraph tracks the player for the first 20% of the charge and then freezes. The leap
    /// starts 0.8 s before the charge ends, aimed at the frozen spot. With a 3 s charge, tracking
    /// stops at 0.6 s and the leap starts at 2.4 s.
    /// </summary>
    private IEnumerator AttackPlayerWithLeap()
    {
        transform.LookAt(PlayerTransform.position, Vector3.up);
        SetTrigger("ChargeLeap");
        MonoSingleton<CustomAudioManager>.Instance.PlaySFX("enemy_bipede_cast", null, Vector3.zero, 0f);

        // Telegraph
        Vector3 telegraphPos = PlayerTransform.position;
        telegraphPos.y = 0.2f;
        PlayingFX telegraph = MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_TELEGRAPH, telegraphPos, Vector3.zero, 0f, true);
        telegraph.renderer.material.SetColor("_LineColor", m_TargetColor);
        telegraph.transform.localScale = new Vector3(1f, 1f, 1f);
        mPlayingFXbyId.Add("Telegraph", telegraph);
        float timeDone = 0;
        float totalTime = mChargeTime;
        float followtime = mChargeTime * 0.2f;
        // For charges under 0.8 s this is negative, so the leap starts on the first frame.
        float leapAtTime = mChargeTime - 0.8f;
        bool shouldLeap = true;
        while (timeDone < totalTime)
        {
            var ratio = timeDone / totalTime;
            if(timeDone < followtime)
            {
                telegraphPos = PlayerTransform.position;
                telegraphPos.y = 0.2f;
                if (telegraph != null)
                {
                    telegraph.transform.position = telegraphPos;
                }
            }
            if(shouldLeap && timeDone >= leapAtTime)
            {
                shouldLeap = false;
                // Vector3 is a struct, so the coroutine gets a copy of the position at this
                // moment.
                StartCoroutine("LeapToTarget", telegraphPos);
            }

            if (telegraph != null)
            {
                telegraph.gameObject.renderer.material.SetFloat("_FillAmount", ratio);
            }
            timeDone += Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator LeapToTarget(Vector3 aTarget)
    {
        var leapDuration = 0.46f;
        // The boss lands mLeapAttackOffset short of the target. For a target 20 away, it travels
        // 12 in 0.46s, which is about 26 units per second. From closer than that, it steps back to
        // the same spot.
        var totalDistance = Vector3.Distance(aTarget, transform.position) - mLeapAttackOffset;
        var speed = Mathf.Abs(totalDistance) / leapDuration;
        transform.LookAt(aTarget, Vector3.up);
        // One frame passes after LookAt before forward is used. Facing from the origin toward
        // (0,0,20) gives a landing point of (0,0,12).
        yield return null;
        Vector3 targetPos = aTarget + transform.forward * -mLeapAttackOffset;
        SetTrigger("CastLeap");
        // MoveTowards lands exactly on its target, so the equality test ends the loop. LeapHit may
        // stop it earlier.
        while (transform.position != targetPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Stops the leap wherever the boss is. The 4-unit hit sphere sits mLeapAttackOffset ahead,
    /// which is where the target lies after a full leap.
    /// </summary>
    private void LeapHit()
    {
        StopCoroutine("LeapToTarget");
        MonoSingleton<CustomAudioManager>.Instance.PlaySFX("enemy_minion_attack", null, Vector3.zero, 0f);

        Vector3 aoePos = transform.position + transform.forward * mLeapAttackOffset;
        int lHitLayers = 1 << LayerConstants.PLAYER;
        Collider[] lHitColliders = Physics.OverlapSphere(aoePos, 4f, lHitLayers);
        if (lHitColliders.Length > 0)
        {
            lHitColliders[0].gameObject.GetComponent<PlayerController>().ReceiveHit(transform.position, false);
        }

        SkullWarriorUtil.DisposeFX(mPlayingFXbyId, "Telegraph");
        MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.BOSS_GRINDER_LEAP, aoePos, transform.forward, 2.5f, true);

        // Uses the rest range chosen for this leap by Idle or Moving.
        mRestTime = FunctionUtil.GetOneInRange(mRestTimeAfterAttack);
        mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Idle);
    }

    protected override void OnExitAttack2()
    {
        base.StopCoroutine("AttackPlayerWithLeap");
    }

    protected override void OnEnterRecover()
    {
        SetTrigger("Recover");
    }

    private void RecoverFX()
    {
        // Raises the shield during recovery. The controls that ReceiveDamage disabled come back on
        // exit.
        IsInvincible = true;
    }

    protected override void OnExitRecover()
    {
        EnemyManager.GetCurrentPlayer().EnableControls();
    }

    protected override void OnEnterStun()
    {
        // The camera target is saved so OnExitStun can give it back after focusing on the boss.
        mPreviousCameraTarget = Camera.main.GetComponent<GameCamera>().GetTarget();
        Camera.main.GetComponent<GameCamera>().SetTarget(gameObject, false);
        // The close-up and its return are skipped on IPHONE4_LIKE devices.
        if (ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
        {
            Camera.main.GetComponent<GameCamera>().GotoCloseUpView(0.5f);
        }
        EnemyManager.GetCurrentPlayer().DisableMovements();
        SetTrigger("Stunned");
    }

    protected override void OnExitStun()
    {
        Camera.main.GetComponent<GameCamera>().SetTarget(mPreviousCameraTarget, true);
        if (ApplicationManager.GetDeviceType() != ApplicationManager.DEVICE_TYPE.IPHONE4_LIKE)
        {
            Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.5f);
        }
        EnemyManager.GetCurrentPlayer().EnableMovements();
    }

    protected override void OnEnterKO()
    {
        Camera.main.GetComponent<GameCamera>().GotoGameplayView(0.25f);
        // Switching to IGNORE_PLAYER keeps the KO'd boss out of player collisions.
        gameObject.layer = LayerConstants.IGNORE_PLAYER;
        SetTrigger("KO");
        MonoSingleton<CustomAudioManager>.Instance.PlaySFX("boss_grinder_destroy", null, Vector3.zero, 0f);

        Camera.main.GetComponent<GameCamera>().AddCameraShake(0.5f, 2f, 0.99f);
        Messenger.Broadcast<Transform>(EventConstants.BOSS_BATTLE_WON, PlayerTransform);
        StartCoroutine("OnBattleWon");
    }

    public override void Step()
    {
        MonoSingleton<CustomAudioManager>.Instance.PlaySFX("boss_step", null, Vector3.zero, 0f);
    }

    /// <summary>
    /// Holds time at 0.1 for 1.5 real seconds. Unscaled delta is needed because scaled time would
    /// stretch this to 15 real seconds.
    /// </summary>
    private IEnumerator OnBattleWon()
    {
        MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
        float manualWaitTime = 0f;
        while (manualWaitTime < 1.5f)
        {
            manualWaitTime += Time.unscaledDeltaTime;
            yield return null;
        }
        MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
    }

    /// <summary>
    /// Shows a beam at the boss's feet and reports whether it is shielded.
    /// </summary>
    public override TargetInfo TagTarget()
    {
        IsTargeted = true;
        Vector3 lPos = transform.position;
        lPos.y = .2f;
        SkullWarriorUtil.AddFX(mPlayingFXbyId, FXManager.ESpiderFX.TARGETED_BEAM, MonoSingleton<FXManager>.Instance.PlaySpiderFX(FXManager.ESpiderFX.TARGETED_BEAM,
            lPos, transform.forward, 0f, true));
        return new TargetInfo()
        {
            mIsShielded = IsInvincible
        };
    }

    public override void ReceiveDamage(Vector3 aSource, int aDamage, float aKnockbakIntensity, FXManager.EHeroFX aHitFX, GameEnums.HEROES aHeroType)
    {
        // The beam is cleared on every hit, even one the shield absorbs.
        SkullWarriorUtil.DisposeFX(mPlayingFXbyId, FXManager.ESpiderFX.TARGETED_BEAM);
        if (IsInvincible)
        {
            return;
        }
        if (mStateMachine.CompareState(SkullWarriorBase.ENEMY_STATE.Stunned))
        {
            // Each hit removes m_DamagePerHit * aDamage from both counters. With 5 and 2, HP goes
            // 60 to 50 and the broadcast fraction is about 0.83.
            mHpLeftThisKo -= m_DamagePerHit * aDamage;
            mHp -= m_DamagePerHit * aDamage;
            Messenger.Broadcast<float>(EventConstants.BOSS_LORD_SKULL_SPIDER_HP_CHANGED, mHp / (float)m_MaxHP);
            MonoSingleton<CustomAudioManager>.Instance.PlaySFX("boss_spider_wound", null, Vector3.zero, 0f);
            // Excess damage is not carried over: if 5 is left and a hit deals 10, the counter
            // resets to a full 20.
            if (mHpLeftThisKo <= 0)
            {
                mHpLeftThisKo = m_HpToLoseEachKo;
                EnemyManager.GetCurrentPlayer().DisableControls();
                if (mHp > 0)
                {
                    MonoSingleton<TimeScaleManager>.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);
                    mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Recover);
                }
                else
                {
                    mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.KO);
                }
            }
            else
            {
                MonoSingleton<LootManager>.Instance.ProduceLoot(m_LootSet, transform.position);
                SetTrigger("Spasm");
            }
        }
        else if (mStateMachine.CompareState(ENEMY_STATE.Casting))
        {
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Stunned);
        }
    }

    public override void Stun(float aDuration)
    {
        // Stuns land only while casting unshielded. The duration is not used.
        if (mStateMachine.CompareState(ENEMY_STATE.Casting) && !IsInvincible) {
            mStateMachine.SetState(SkullWarriorBase.ENEMY_STATE.Stunned);
        }
    }

    public override bool IsShielded()
    {
        return IsInvincible;
    }

    /// <summary>
    /// Announces a stage change whenever the last enemy leaves.
    /// </summary>
    private void OnLastEnemyRemoved()
    {
        Messenger.Broadcast(EventConstants.BOSS_CHANGING_STAGE);
    }

    public override void OnDestroy()
    {
        EnemyManager.CurrentBoss = GameEnums.Boss.None;
        SkullWarriorUtil.SkullWarriors.Remove(this);
        SkullWarriorUtil.DisposeAllFX(mPlayingFXbyId);
        mPreviousCameraTarget = null;
        // A new delegate for the same target and method compares equal, so this removes the
        // original subscription if it is still there.
        Messenger.RemoveListener<Transform>(EventConstants.ARENA_BOSS_BEGIN, new Action<Transform>(BeginBattle));
        EnemyManager.LastEnemyRemoved -= OnLastEnemyRemoved;
        DisposePastille();
        base.OnDestroy();
    }

    public override void OnUnpool()
    {
    }

    protected override void CleanAndPool()
    {
    }

    /// <summary>
    /// Compares squared distances, which keeps the order without a square root. Only a strictly
    /// closer spawner replaces the current one, so ties keep the earlier entry.
    /// </summary>
    private EnemySpawner SelectClosestSpawnPoint()
    {
        var closest = m_Spawners[0];
        var dist = (transform.position - closest.transform.position).sqrMagnitude;
        foreach(EnemySpawner spawner in m_Spawners)
        {
            var newDist = (spawner.transform.position - transform.position).sqrMagnitude;
            if(newDist < dist)
            {
                dist = newDist;
                closest = spawner;
            }
        }
        return closest;
    }
}
