/*
 * Keeps a UISprite's sprite name in step with the current hero, building it as prefix, underscore,
 * hero name and "_UI". The name is rebuilt on wake, on enable and on each LOCALIZED_CHANGED
 * message. The listener is registered while the object is active and removed on disable and
 * destroy.
 */
using UnityEngine;
using BelmeZa;

public class GlyphsLocaliserByHero : MonoBehaviour
{
	#region parameters
	public string m_ShortSpriteName;
	public bool m_UseSpecialIFavailable;
	#endregion
	
	private void Awake () 
	{
		// Removing before adding avoids a second registration when Awake and OnEnable both run on
		// first activation.
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		Messenger.AddListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		
		UpdateContent();
	}
	
	private void OnEnable () 
	{
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		Messenger.AddListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		
		UpdateContent();
	}

	private void OnDisable() {
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
	}

	private void OnDestroy() {
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
	}

	private void UpdateContent()
	{
		// With the flag on, special heroes keep their own name; otherwise they are folded to their
		// base hero's name. E.g. prefix "Icon" with the Kopaka special hero and the flag off gives
		// "Icon_" + the KOPAKA_ICE name + "_UI".
		if (m_UseSpecialIFavailable)
			gameObject.GetComponent<UISprite>().spriteName = m_ShortSpriteName+"_"+PlayerProfileManager.Instance.GetCurrentHeroRData().name + "_UI"; 
		else
			gameObject.GetComponent<UISprite>().spriteName = m_ShortSpriteName+"_"+GetHeroNameNoSpecial() + "_UI"; 
	}

	string GetHeroNameNoSpecial()
	{
		GameEnums.HEROES hero = PlayerProfileManager.Instance.GetCurrentHero();
		switch (hero)
		{
		// Only these three special heroes are folded; any other hero returns its own name.
		case GameEnums.HEROES.KOPAKA_ICE_SPECIAL:
			return GameEnums.HEROES.KOPAKA_ICE.ToRData().name;
			
		case GameEnums.HEROES.ONUA_EARTH_SPECIAL:
			return GameEnums.HEROES.ONUA_EARTH.ToRData().name;
			
		case GameEnums.HEROES.TAHU_FIRE_SPECIAL:
			return GameEnums.HEROES.TAHU_FIRE.ToRData().name;
		}
		return hero.ToRData().name;
	}
}
