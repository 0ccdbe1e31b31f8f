/*
 * Lets a level scene run on its own. Awake creates the ApplicationManager from a prefab when no
 * object with that name exists. Start then either handles the manager launch at once or waits for
 * its event. The handler plays the loaded level only when the shared
 * ApplicationManager.FoooFoooDone flag has not yet been set.
 */
using BelmeZa;
using UnityEngine;

public
class StandaloneStarter : MonoBehaviour
{
	//	Public properties -------------------------------------
	public RData	m_ApplicationManagerPrefab;


	//--------------------------------------------------------------------------------
	//	Methods
	//--------------------------------------------------------------------------------
	//	Public	--------------------------------------------------------------------
	//	Private --------------------------------------------------------------------
	private void
	Start()
	{
		if (ManagerLauncher.Instance.IsInit)
		{
			ManagerLauncher_OnManagersLaunched();
		}
		else
		{
			ManagerLauncher.OnManagersLaunched += ManagerLauncher_OnManagersLaunched;
		}
	}

	private void
	Awake()
	{
		if(!GameObject.Find("ApplicationManager"))
		{
			GameObject	appMgrGO	= (GameObject)GameObject.Instantiate(m_ApplicationManagerPrefab.target);
			appMgrGO.name = "ApplicationManager";
		}
	}
	//--------------------------------------------------------------------------------
	private void
	ManagerLauncher_OnManagersLaunched()
	{
		// Unsubscribing first means the handler runs once per launch. It does no harm when Start
		// calls it directly without ever subscribing.
		ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;
		if(!ApplicationManager.FoooFoooDone)
		{
			// The flag is set before the level is played. A Starter that has already run leaves it
			// set, so this handler then loads nothing.
			ApplicationManager.FoooFoooDone = true;
			LegoScreenManager.Instance.PlayLevelByName_DEBUG_FUNCTION(Application.loadedLevelName);
		}
	}

	//--------------------------------------------------------------------------------
	private void
	OnDestroy()
	{
		ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;
	}
}
//--------------------------------------------------------------------------------
