/*
 * On a Player-tagged trigger entry, plays the arena sound, removes its box collider so it stops
 * triggering, then announces arena start.
 */
using UnityEngine;
using BelmeZa;

public class BossBattleStarter : MonoBehaviour {
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			MonoSingleton<CustomAudioManager>.Instance.PlaySFX("arena start");
			Destroy (gameObject.GetComponent<BoxCollider>());
			
			Messenger.Broadcast<Transform>(EventConstants.ARENA_BOSS_BEGIN, other.transform);
			Messenger.Broadcast(EventConstants.ARENA_BEGIN);
		}
	}
}
