/*
 * Treats a KO event as the end of the run by announcing arena level completion and opening the
 * result screen.
 */
using UnityEngine;
using BelmeZa;

public class EndlessModeHandler : MonoBehaviour 
{
	void Start () 
	{
		Messenger.AddListener( EventConstants.ON_ENTER_KO, OnEnterKO );
	}

	void OnEnterKO()
	{
		Messenger.Broadcast( EventConstants.ARENA_LEVEL_COMPLETE );
		ScreenManager.Instance.ShowScreen( GameEnums.SCREEN.RESULT_SCREEN.ToRData() );
	}

	void OnDestroy()
	{
		// Unsubscribing here stops a destroyed handler from receiving later KO broadcasts.
		Messenger.RemoveListener( EventConstants.ON_ENTER_KO, OnEnterKO );
	}
}
