using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The hero. It is the level's current player and looter, attacks the nearest enemy in reach on a
/// tap while time runs (not under the pause menu or a tutorial), counts its combo and score, and is
/// knocked out when a hit takes its last HP. It comes into play with its normal trails.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public const int MAX_HP = 3;

	public GameEnums.HEROES m_HeroType;
	public GameObject m_Protector;
	public GameObject m_SpawnPoint;
	public float m_AttackRange = 6f;
	public float m_DashRange = 25f;
	public float m_MoveSpeed = 8f;
	public float m_KODuration = 3f;
	public int m_ScorePerHit = 100;

	private int mHp = MAX_HP;
	private int mComboCount;
	private int mBestCombo;
	private int mScore;
	private int mBlueEnergy;
	private int mGoldEnergy;
	private bool mIsKO;
	private bool mIsInvincible;
	private bool mControlsEnabled = true;
	private bool mMovementsEnabled = true;
	private bool mIsForcedToMove;
	private Vector3 mForcedTarget;
	private readonly List<int> mAverageComboList = new List<int>();

	#region Properties
	public int HP
	{
		get { return mHp; }
		set { mHp = Mathf.Clamp(value, 0, MAX_HP); }
	}

	public int ComboCount
	{
		get { return mComboCount; }
	}

	public bool IsKO()
	{
		return mIsKO;
	}

	/// <summary>
	/// The length of each combo the hero finished in this level.
	/// </summary>
	public List<int> GetAverageComboList()
	{
		return mAverageComboList;
	}
	#endregion

	#region Unity
	private void Awake()
	{
		EnemyManager.SetCurrentPlayer(this);
		MonoSingleton<LootManager>.Instance.Looter = this;
		MonoSingleton<LootManager>.Instance.LooterTransform = transform;
	}

	private void Start()
	{
		if (m_SpawnPoint != null)
		{
			transform.position = m_SpawnPoint.transform.position;
			transform.rotation = m_SpawnPoint.transform.rotation;
		}
		if (Camera.main != null && Camera.main.GetComponent<GameCamera>() != null)
		{
			Camera.main.GetComponent<GameCamera>().SetTarget(gameObject, false);
		}
		Messenger.AddListener(EventConstants.MAKE_PLAYER_INVINCIBLE, OnMakeInvincible);
		GetComponent<ToaFXHandler>().TrailIntensity = GameEnums.FXIntensity.NORMAL;
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener(EventConstants.MAKE_PLAYER_INVINCIBLE, OnMakeInvincible);
		if (EnemyManager.GetCurrentPlayer() == this)
		{
			EnemyManager.SetCurrentPlayer(null);
		}
	}

	private void Update()
	{
		if (mIsForcedToMove)
		{
			transform.position = Vector3.MoveTowards(transform.position, mForcedTarget, m_MoveSpeed * Time.deltaTime);
		}
		else if (mControlsEnabled && !mIsKO && Time.timeScale > 0f && Input.GetMouseButtonDown(0))
		{
			Attack();
		}
	}
	#endregion

	#region Attack
	/// <summary>
	/// Tags the nearest enemy in reach and hits it. With movements on, the reach is the dash range and
	/// the hero lunges to the target. A shielded target takes the hit with no damage, and it ends the combo.
	/// </summary>
	private void Attack()
	{
		BaseAttackableObject lTarget = FindNearestEnemy();
		if (lTarget == null)
		{
			return;
		}
		TargetInfo lInfo = lTarget.TagTarget();
		if (mMovementsEnabled)
		{
			Vector3 lToTarget = lTarget.transform.position - transform.position;
			transform.position += lToTarget - lToTarget.normalized * Mathf.Min(1f, lToTarget.magnitude);
		}
		lTarget.ReceiveDamage(transform.position, lInfo.mIsShielded ? 0 : 1, 1f, FXManager.EHeroFX.NORMAL_HIT, m_HeroType);
		lTarget.IsTargeted = false;
		if (lInfo.mIsShielded)
		{
			EndCombo();
			return;
		}
		mComboCount++;
		mScore += m_ScorePerHit * mComboCount;
		Messenger.Broadcast<int>(EventConstants.SCORE_CHANGED, mScore);
		if (mComboCount > mBestCombo)
		{
			mBestCombo = mComboCount;
			Messenger.Broadcast<int>(EventConstants.BEST_COMBO_COUNT_CHANGED, mBestCombo);
		}
	}

	/// <summary>
	/// The nearest enemy in reach, an unshielded one before a shielded one.
	/// </summary>
	private BaseAttackableObject FindNearestEnemy()
	{
		BaseAttackableObject lNearest = null;
		float lNearestScore = float.MaxValue;
		foreach (Collider lCollider in Physics.OverlapSphere(transform.position, mMovementsEnabled ? m_DashRange : m_AttackRange, (1 << LayerConstants.ENEMY) | (1 << LayerConstants.BOSS_SPIDER)))
		{
			BaseAttackableObject lEnemy = lCollider.GetComponent<BaseAttackableObject>();
			if (lEnemy == null)
			{
				continue;
			}
			float lScore = Vector3.Distance(transform.position, lCollider.transform.position) + (lEnemy.IsShielded() ? m_DashRange : 0f);
			if (lScore < lNearestScore)
			{
				lNearest = lEnemy;
				lNearestScore = lScore;
			}
		}
		return lNearest;
	}

	private void EndCombo()
	{
		if (mComboCount > 0)
		{
			mAverageComboList.Add(mComboCount);
		}
		mComboCount = 0;
	}
	#endregion

	#region Hits
	/// <summary>
	/// A hit from aSource takes one HP and ends the combo; the last HP knocks the hero out.
	/// aIsHeavyHit hits the same here.
	/// </summary>
	public void ReceiveHit(Vector3 aSource, bool aIsHeavyHit)
	{
		if (mIsKO || mIsInvincible)
		{
			return;
		}
		HP--;
		EndCombo();
		if (HP == 0)
		{
			StartCoroutine(KnockOut());
		}
	}

	private IEnumerator KnockOut()
	{
		mIsKO = true;
		MonoSingleton<AnalycticManager>.Instance.IncrementNbTimeKO();
		Messenger.Broadcast(EventConstants.ON_ENTER_KO);
		yield return new WaitForSeconds(m_KODuration);
		HP = MAX_HP;
		mIsKO = false;
		Messenger.Broadcast(EventConstants.ON_EXIT_KO);
	}

	private void OnMakeInvincible()
	{
		mIsInvincible = true;
	}

	public void AddBlueEnergy(int aAmount)
	{
		mBlueEnergy += aAmount;
	}

	public void AddGoldEnergy(int aAmount)
	{
		mGoldEnergy += aAmount;
	}
	#endregion

	#region Control
	public void EnableControls()
	{
		mControlsEnabled = true;
	}

	public void DisableControls()
	{
		mControlsEnabled = false;
	}

	public void EnableMovements()
	{
		mMovementsEnabled = true;
	}

	public void DisableMovements()
	{
		mMovementsEnabled = false;
	}

	/// <summary>
	/// Walks the hero toward aTarget each frame, whatever its controls, until ForceStopMoveToStateless.
	/// </summary>
	public void ForceMoveToStateless(Vector3 aTarget)
	{
		mForcedTarget = aTarget;
		mIsForcedToMove = true;
	}

	public void ForceStopMoveToStateless()
	{
		mIsForcedToMove = false;
	}
	#endregion
}
