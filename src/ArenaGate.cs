/*
 * Moves a gate: it slides up when the arena is won and back down when the arena begins, using
 * Messenger events. It registers with EnemyManager for its lifetime and unregisters when
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class ArenaGate : MonoBehaviour {

	[HideInInspector]
	public bool mStayClosed = false;

	float m_TweenTime = 0.5f;

	void Start()
	{
		Messenger.AddListener(EventConstants.ARENA_WON, OnOpenGate);
		Messenger.AddListener(EventConstants.ARENA_BEGIN, OnCloseGate);
		EnemyManager.RegisterGate(gameObject);
	}

	void OnOpenGate ()
	{
		// When mStayClosed is set, a win leaves the gate shut.
		if( !mStayClosed )
		{
			
			// Stopping the running tween keeps an open and a close from moving the gate at once.
			StopAllCoroutines();
			StartCoroutine( TweenGatePos( -8f ) );
		}
	}

	void OnCloseGate ()
	{
		StopAllCoroutines();
		StartCoroutine( TweenGatePos( 0f ) );
	}

	IEnumerator TweenGatePos( float aTargetY )
	{
		MonoSingleton<CustomAudioManager>.Instance.PlaySFX( "door_movement" );

		Vector3 beginPos = transform.position;
		Vector3 endPos = beginPos;
		endPos.y = aTargetY;

		float tweenTimeDone = 0f;
		float totalTweenTime = m_TweenTime;
		while( tweenTimeDone < totalTweenTime )
		{
			transform.position = Vector3.Lerp( beginPos, endPos, tweenTimeDone / totalTweenTime );

			tweenTimeDone += Time.deltaTime;
			yield return null;
		}

		// The loop ends before the fraction reaches 1, so the position is set to the exact target
		// here.
		transform.position = endPos;
	}
	
	void OnDestroy ()
	{
		StopAllCoroutines();

		Messenger.RemoveListener(EventConstants.ARENA_WON, OnOpenGate);
		Messenger.RemoveListener(EventConstants.ARENA_BEGIN, OnCloseGate);
		EnemyManager.UnRegisterGate(gameObject);
	}
}
