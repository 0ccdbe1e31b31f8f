/*
 * Ends a boss level in two stages. When BOSS_BATTLE_WON arrives with the player's transform,
 * InitSequence takes controls away and records the boss kill for the hero type. When OnDeathDone
 * is called, it announces the arena win, shakes the camera and starts PlaySequence. PlaySequence
 * walks the player through two end points, or waits briefly when either is unset, then unlocks the
 * current map's level and shows the result screen. InitSequence must run before OnDeathDone, since
 * both use the stored player controller.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class BossLevelEndSequence : MonoBehaviour {

	public Transform m_FirstEndPointRef;
	public Transform m_SecondEndPointRef;
	
	private PlayerController mPlayerController;

	void Start () {
		Messenger.AddListener<Transform>(EventConstants.BOSS_BATTLE_WON, InitSequence);
	}
	
	void InitSequence (Transform aPlayerRef) {
		mPlayerController = aPlayerRef.GetComponent<PlayerController> ();
		mPlayerController.DisableControls();
		
		MonoSingleton<PlayerProfileManager>.Instance.TagBossKilled(EnemyManager.CurrentBoss, mPlayerController.m_HeroType);

	}
	void OnDeathDone() {
		Messenger.Broadcast(EventConstants.ARENA_WON);
		Camera.main.GetComponent<GameCamera>().AddCameraShake(0.8f, 0.2f, 0.99f);
		
		StartCoroutine("PlaySequence");
	}

	IEnumerator PlaySequence () {
		//Skip back and to positions
		if (m_FirstEndPointRef != null && m_SecondEndPointRef != null) {
			GameCamera cam = Camera.main.GetComponent<GameCamera>();
			
			mPlayerController.ForceMoveToStateless(m_FirstEndPointRef.position);
			// Waits one frame at a time until the player is within 1 unit of the point.
			while (Vector3.Distance(mPlayerController.transform.position, m_FirstEndPointRef.position) > 1.0f)
					yield return null;
			
			
			cam.SetTarget(null, false);
			
			mPlayerController.ForceMoveToStateless(m_SecondEndPointRef.position);
			while (Vector3.Distance(mPlayerController.transform.position, m_SecondEndPointRef.position) > 1.0f)
					yield return null;
			
			mPlayerController.ForceStopMoveToStateless();
		}
		//NOTE: lame way to pass a delay before the result screen shows up
		else {
			// Only this branch broadcasts ARENA_LEVEL_COMPLETE; the end-point branch does not.
			yield return new WaitForSeconds(0.8f);
			Messenger.Broadcast(EventConstants.ARENA_LEVEL_COMPLETE);
		}
		
		UnlockNextLevel();
		
		ScreenManager.Instance.ShowScreen(ERDataUtil.ToRData(GameEnums.SCREEN.RESULT_SCREEN));
	}
	
	private void UnlockNextLevel () {
		GameEnums.ELEMENTS elementVal = MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement;
		int mapId = MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId;
		MonoSingleton<PlayerProfileManager>.Instance.UnlockLevel(elementVal, mapId);
	}
	
	void OnDestroy () {
		// Matches the AddListener in Start so a destroyed object gets no further events.
		Messenger.RemoveListener<Transform>(EventConstants.BOSS_BATTLE_WON, InitSequence);	
	}
}
