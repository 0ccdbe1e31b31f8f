/*
 * On start, it disables the replacement trail. On devices whose type flags include the targeted
 * type, it then removes the MeleeWeaponTrail component and enables the replacement instead.
 */
using UnityEngine;

public class TurnOffTrails : MonoBehaviour 
{
	public TrailRenderer m_TrailReplacement;
	public ApplicationManager.DEVICE_TYPE m_TargettedDeviceType = ApplicationManager.DEVICE_TYPE.GENERIC_LOWEND;

	void Start()
	{
		if( m_TrailReplacement != null )
		{
			m_TrailReplacement.enabled = false;
		}

		if( ApplicationManager.GetDeviceType().HasFlag( m_TargettedDeviceType ) )
		{
			MeleeWeaponTrail trail = GetComponent<MeleeWeaponTrail>();

			// The replacement is enabled only when a MeleeWeaponTrail was found and destroyed.
			if(trail != null)
			{
				Destroy( trail );

				if( m_TrailReplacement != null )
				{
					m_TrailReplacement.enabled = true;
				}
			}
		}
	}
}
