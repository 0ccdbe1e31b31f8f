/*
 * Names this object's UISprite from a short prefix and the current boss, and renames it on each
 * boss start while enabled.
 */
using UnityEngine;
using BelmeZa;

public class GlyphsLocaliserByBoss : MonoBehaviour {
	public string m_ShortSpriteName;

	void Awake(){
		// Removing the listener before adding it keeps one subscription when Awake and OnEnable
		// both run.
		Messenger.RemoveListener( EventConstants.BOSS_START, UpdateContent );
		Messenger.AddListener( EventConstants.BOSS_START, UpdateContent );
		UpdateContent();
	}
	
	void OnEnable() {
		Messenger.RemoveListener( EventConstants.BOSS_START, UpdateContent );
		Messenger.AddListener( EventConstants.BOSS_START, UpdateContent );
		UpdateContent();
	}

	void OnDisable() {
		Messenger.RemoveListener( EventConstants.BOSS_START, UpdateContent );
	}

	void OnDestroy(){
		Messenger.RemoveListener( EventConstants.BOSS_START, UpdateContent );
	}

	void UpdateContent() {
		gameObject.GetComponent<UISprite>().spriteName = m_ShortSpriteName + "_" + EnemyManager.CurrentBoss + "_UI";
	}
}
