/*
 * When a customization or hero selector screen is already open at start, strips this character of
 * its control, bullet-time, physics and effects components, then removes this script itself.
 */
using UnityEngine;
using BelmeZa;

public class CustomizationScriptRemover : MonoBehaviour {
	void Start () 
	{
		if( BelmeZa.ScreenManager.Instance.ContainsScreen( GameEnums.SCREEN.CUSTOMIZATION.ToRData() ) == true ||
			BelmeZa.ScreenManager.Instance.ContainsScreen( GameEnums.SCREEN.HERO_SELECTOR.ToRData() ) == true )
		{
			Destroy( GetComponent<PlayerController>() );
			Destroy( GetComponent<BulletTimeController>() );
			Destroy( GetComponent<CapsuleCollider>() );
			Destroy( GetComponent<Rigidbody>() );
			Destroy( GetComponent<ToaFXHandler>() );
			Destroy( GetComponent<CustomizationScriptRemover>() );
		}
	}
}
