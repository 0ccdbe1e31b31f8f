/*
 * On start, takes the current hero and protector objects from the pool, keyed by the names of the
 * profile's current hero and protector data. It gives the hero's PlayerController this spawn point
 * and the protector, and leaves the protector inactive.
 */
using BelmeZa;
using UnityEngine;

public
class SpawnPoint : MonoBehaviour
{
	//--------------------------------------------------------------------------------
	//	Methods
	//--------------------------------------------------------------------------------
	//	Public  --------------------------------------------------------------------
	//	Private --------------------------------------------------------------------
	private void
	Start()
	{
		GameObject heroGO	= PoolManager.Instance.GetObjectForType(PlayerProfileManager.Instance.GetCurrentHeroRData().name);
		GameObject protectorGO		= PoolManager.Instance.GetObjectForType(PlayerProfileManager.Instance.GetCurrentProtectorRData().name);

		PlayerController	controller			= heroGO.GetComponent<PlayerController>();
		// The controller stores the spawn point's GameObject, not its Transform.
		controller.m_SpawnPoint 				= this.gameObject;

		controller.m_Protector			= protectorGO;

		protectorGO.SetActive(false);
	}
}
//--------------------------------------------------------------------------------
