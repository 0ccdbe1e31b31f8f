using BelmeZa;
using UnityEngine;

/// ============
/// Modifies the sprite based on element.
/// Only use this for grid-ordered glyphs. That means that this is strictly for
/// the view the user sees when meditating and the case where the glyphs must turn
/// will be calculated based on the sprite name they're related to.
/// ============
public class GlyphsLocaliserByElement : MonoBehaviour
{
    /// <summary>
    /// Example: SNMBtnEnter - Element and m_ShortSpriteName should be SNMBtnEnter
    /// this will result in SNMBtnEnter_Neu_UI which is pressable
    /// if it is an disabled button add a _Tra -> SNMBtnEnter_Neu_UI_Tra
    /// or if it is the pressed state it should be SNMBtnEnter_Neu_UI_Pre
    /// </summary>
    public string m_ShortSpriteName;

    // Use this for initialization
    void Awake()
	{
		// Awake and OnEnable both run when the object becomes active, so removing before adding
		// keeps exactly one subscription.
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		Messenger.AddListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		
		UpdateContent();
	}
	
	void OnEnable()
	{
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		Messenger.AddListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
		
		UpdateContent();
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
	}
	
	void OnDestroy()
	{
		Messenger.RemoveListener(EventConstants.LOCALIZED_CHANGED, UpdateContent);
	}
	
	void UpdateContent()
	{
        // The sprite follows the current hero's element, so it is recomputed on every language
        // change and every re-enable.
        var elementType = MonoSingleton<PlayerProfileManager>.Instance.GetHeroElement(
            MonoSingleton<PlayerProfileManager>.Instance.GetCurrentHero()).ToRData().name;
        
        // The name is built as short name, "_", the element's data name, then "_UI"; pressed or
        // disabled suffixes are not added here.
        gameObject.GetComponent<UISprite>().spriteName = m_ShortSpriteName + "_" + elementType + "_UI";
    }
}
