/*
 * Keeps an ordered list of shown screens, each a prefab instance parented under a container object
 * named after its layer. Lookups match by RData path and name, so a given screen is shown at most
 * once. A level change runs as a coroutine: it raises OnLevelChange, shows the queued loading
 * screen and unloads the preloaders one by one. It then loads the level, waits for the preloads
 * that OnLevelWasLoaded started, hides the loading screen and raises OnLevelChanged. The events
 * are static and are emptied when the manager is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Shows screens from their RData on named layers, hides them, and changes levels with a loading screen
	/// around the change. Screens live under this object, so they stay across levels until hidden.
	/// </summary>
	public class ScreenManager : MonoSingleton<ScreenManager>
	{
		#region Types
		[Serializable]
		public class Layer
		{
			/// <summary>
			/// Layers compare by this name only, so two separately built Layer objects with the
			/// same name are equal under == and Equals.
			/// </summary>
			public string m_Name;

			public Layer()
			{
			}

			public Layer(string aName)
			{
				m_Name = aName;
			}

			public override bool Equals(object aOther)
			{
				Layer lOther = aOther as Layer;
				return lOther != null && lOther.m_Name == m_Name;
			}

			public override int GetHashCode()
			{
				return (m_Name ?? "").GetHashCode();
			}

			public static bool operator ==(Layer aLeft, Layer aRight)
			{
				// ReferenceEquals avoids calling this operator again; two nulls are equal, and
				// null never equals a layer.
				return ReferenceEquals(aLeft, null) ? ReferenceEquals(aRight, null) : aLeft.Equals(aRight);
			}

			public static bool operator !=(Layer aLeft, Layer aRight)
			{
				return !(aLeft == aRight);
			}

			public override string ToString()
			{
				return m_Name;
			}
		}

		private class ShownScreen
		{
			public RData m_Data;
			public GameObject m_Object;
			public UIScreen m_Screen;
			public Layer m_Layer;
		}
		#endregion

		#region Members
		public const string DEFAULT_LAYER = "MainMenu";
		public const string LOADING_LAYER = "Loading";

		/// <summary>
		/// Static, so subscribers outlive any one instance until OnDestroy clears them.
		/// </summary>
		public static event Action<string> OnLevelChange;
		public static event Action<string> OnLevelChanged;
		public static event Action<RData, UIScreen> OnScreenDestroyed;

		/// <summary>
		/// In the order the screens were shown; Hide removes entries.
		/// </summary>
		private readonly List<ShownScreen> m_Screens = new List<ShownScreen>();
		private readonly Dictionary<string, Transform> m_Layers = new Dictionary<string, Transform>();
		/// <summary>
		/// Used by a single ChangeLevel only; the routine clears it as it starts.
		/// </summary>
		private RData m_LoadingScreen;
		private readonly List<Coroutine> m_Preloads = new List<Coroutine>();
		#endregion

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		protected override void OnDestroy()
		{
			// Without clearing, delegates to listeners of this manager would stay on the static
			// events for a later instance.
			OnLevelChange = null;
			OnLevelChanged = null;
			OnScreenDestroyed = null;
			base.OnDestroy();
		}

		#region Layers
		public Layer GetLayerByName(string aName)
		{
			// Called only so the container object exists before the layer is handed out.
			LayerObject(aName);
			return new Layer(aName);
		}

		private Transform LayerObject(string aName)
		{
			Transform lLayer;
			// A container destroyed elsewhere compares equal to null under Unity's ==, so it is
			// rebuilt and the entry replaced.
			if (!m_Layers.TryGetValue(aName, out lLayer) || lLayer == null)
			{
				lLayer = new GameObject(aName).transform;
				// Parented under the manager, which is kept across level loads, so layers and
				// their screens survive a level change.
				lLayer.SetParent(transform, false);
				m_Layers[aName] = lLayer;
			}
			return lLayer;
		}

		public void HideScreenLayer(Layer aLayer)
		{
			// Iterates over a copy because Hide removes entries from m_Screens during the loop.
			foreach (ShownScreen lShown in m_Screens.ToArray())
			{
				if (lShown.m_Layer == aLayer)
				{
					Hide(lShown);
				}
			}
		}
		#endregion

		#region Show
		public UIScreen ShowScreen(RData aData)
		{
			return ShowScreen(aData, null, null, 0, false);
		}

		public UIScreen ShowScreen(RData aData, Layer aLayer)
		{
			return ShowScreen(aData, null, aLayer, 0, false);
		}

		public UIScreen ShowScreen(RData aData, Action<UIScreen> aOnLoaded, int aOrder, bool aForceOneScreenOnLayer)
		{
			UIScreen lScreen = ShowScreen(aData, null, null, aOrder, aForceOneScreenOnLayer);
			if (aOnLoaded != null)
			{
				aOnLoaded(lScreen);
			}
			return lScreen;
		}

		public Coroutine<UIScreen> ShowAndGetScreen(RData aData, object aInfos, Layer aLayer, int aOrder, bool aForceOneScreenOnLayer)
		{
			Coroutine<UIScreen> lResult = new Coroutine<UIScreen>();
			// StartCoroutine runs ShowAndGet up to its first yield at once, so Value is already
			// set when this returns.
			lResult.coroutine = StartCoroutine(ShowAndGet(lResult, aData, aInfos, aLayer, aOrder, aForceOneScreenOnLayer));
			return lResult;
		}

		private IEnumerator ShowAndGet(Coroutine<UIScreen> aResult, RData aData, object aInfos, Layer aLayer, int aOrder, bool aForceOneScreenOnLayer)
		{
			aResult.Value = ShowScreen(aData, aInfos, aLayer, aOrder, aForceOneScreenOnLayer);
			yield break;
		}

		/// <summary>
		/// Shows the screen once: a screen already shown is given back as it is. The layer is aLayer, else
		/// the screen's default layer, else MainMenu.
		/// </summary>
		private UIScreen ShowScreen(RData aData, object aInfos, Layer aLayer, int aOrder, bool aForceOneScreenOnLayer)
		{
			// An already shown screen is returned as is: aInfos, aLayer and aForceOneScreenOnLayer
			// are ignored for it.
			ShownScreen lExisting = Find(aData);
			if (lExisting != null)
			{
				return lExisting.m_Screen;
			}
			GameObject lPrefab = aData.target as GameObject;
			if (lPrefab == null)
			{
				Debug.LogError("Screen " + aData + " could not be loaded.");
				return null;
			}
			UIScreen lPrefabScreen = lPrefab.GetComponent<UIScreen>();
			Layer lLayer = aLayer;
			// With aLayer null and a prefab default layer named "HUD", the screen goes on HUD;
			// with no named default, it goes on MainMenu.
			if (lLayer == null && lPrefabScreen != null && lPrefabScreen.m_DefaultLayer != null && !string.IsNullOrEmpty(lPrefabScreen.m_DefaultLayer.m_Name))
			{
				lLayer = lPrefabScreen.m_DefaultLayer;
			}
			if (lLayer == null)
			{
				lLayer = new Layer(DEFAULT_LAYER);
			}
			if (aForceOneScreenOnLayer)
			{
				// Runs before the new screen is added, so only the screens already on that layer
				// are hidden.
				HideScreenLayer(lLayer);
			}

			ShownScreen lShown = new ShownScreen();
			lShown.m_Data = aData;
			lShown.m_Layer = lLayer;
			// Registered before Instantiate, so the screen's Awake already finds it with
			// ContainsScreen, though GetScreen gives null until m_Screen is set.
			m_Screens.Add(lShown);
			Debug.Log("[ScreenManager] show " + aData.name + " on " + lLayer);

			GameObject lObject = (GameObject)Instantiate(lPrefab);
			// Drops the "(Clone)" suffix Instantiate adds, so the object carries the prefab's
			// name.
			lObject.name = lPrefab.name;
			lObject.transform.SetParent(LayerObject(lLayer.m_Name), false);
			lShown.m_Object = lObject;
			lShown.m_Screen = lObject.GetComponent<UIScreen>();
			if (lShown.m_Screen != null)
			{
				// The instance records the layer it was actually placed on.
				lShown.m_Screen.m_DefaultLayer = lLayer;
				lShown.m_Screen.InitInfos(aInfos);
			}
			return lShown.m_Screen;
		}
		#endregion

		#region Hide and find
		private ShownScreen Find(RData aData)
		{
			return m_Screens.Find(s => s.m_Data.Equals(aData));
		}

		public bool ContainsScreen(RData aData)
		{
			return Find(aData) != null;
		}

		public UIScreen GetScreen(RData aData)
		{
			ShownScreen lShown = Find(aData);
			return lShown == null ? null : lShown.m_Screen;
		}

		/// <summary>
		/// The objects of the screens shown now, oldest first.
		/// </summary>
		public List<GameObject> GetShownScreens()
		{
			List<GameObject> lScreens = new List<GameObject>();
			foreach (ShownScreen lShown in m_Screens)
			{
				lScreens.Add(lShown.m_Object);
			}
			return lScreens;
		}

		public void HideScreen(RData aData)
		{
			ShownScreen lShown = Find(aData);
			if (lShown != null)
			{
				Hide(lShown);
			}
		}

		public void HideScreen(UIScreen aScreen)
		{
			// Matches by the component instance, not by RData.
			ShownScreen lShown = m_Screens.Find(s => s.m_Screen == aScreen);
			if (lShown != null)
			{
				Hide(lShown);
			}
		}

		private void Hide(ShownScreen aShown)
		{
			// Removed first, so OnScreenDestroyed listeners already see the screen as gone.
			m_Screens.Remove(aShown);
			Debug.Log("[ScreenManager] hide " + aShown.m_Data.name);
			if (aShown.m_Object != null)
			{
				// Destroy takes effect only at the end of the frame, so the object is also
				// deactivated to vanish at once.
				aShown.m_Object.SetActive(false);
				Destroy(aShown.m_Object);
			}
			if (OnScreenDestroyed != null && aShown.m_Screen != null)
			{
				OnScreenDestroyed(aShown.m_Data, aShown.m_Screen);
			}
		}
		#endregion

		#region Levels
		/// <summary>
		/// The screen shown on the Loading layer during the next level change.
		/// </summary>
		public void LoadingScreen_SetLoading(RData aLoadingScreen)
		{
			m_LoadingScreen = aLoadingScreen;
		}

		public void ChangeScreenWithoutTransition(RData aData)
		{
			// Hides every other screen on the target layer before showing this one.
			ShowScreen(aData, null, null, 0, true);
		}

		public void ChangeLevel(string aLevelName)
		{
			StartCoroutine(ChangeLevelRoutine(aLevelName));
		}

		private IEnumerator ChangeLevelRoutine(string aLevelName)
		{
			if (OnLevelChange != null)
			{
				OnLevelChange(aLevelName);
			}
			// Copied locally, so a new loading screen set during the change waits for the next
			// change and the right one is hidden.
			RData lLoadingScreen = m_LoadingScreen;
			m_LoadingScreen = null;
			if (!RData.IsNullOrEmpty(lLoadingScreen))
			{
				// Placed on the Loading layer so the new screen is kept apart from the screens on
				// MainMenu.
				ShowScreen(lLoadingScreen, GetLayerByName(LOADING_LAYER));
			}
			foreach (PreloaderData lPreloader in FindObjectsOfType<PreloaderData>())
			{
				// Each preloader's unload finishes before the next starts and before the level
				// loads.
				yield return lPreloader.StartCoroutine(lPreloader.UnLoad());
			}
			// OnLevelWasLoaded runs while this load completes, which fills m_Preloads before the
			// wait below.
			yield return Application.LoadLevelAsync(aLevelName);
			foreach (Coroutine lPreload in m_Preloads.ToArray())
			{
				yield return lPreload;
			}
			if (!RData.IsNullOrEmpty(lLoadingScreen))
			{
				// Hides the loading screen only after all preloads have been waited on.
				HideScreen(lLoadingScreen);
			}
			if (OnLevelChanged != null)
			{
				OnLevelChanged(aLevelName);
			}
		}

		/// <summary>
		/// The new level's preloaders start as soon as it is loaded, so their pools are filled before its
		/// objects start.
		/// </summary>
		private void OnLevelWasLoaded(int aLevel)
		{
			// Drops the previous level's handles, so ChangeLevelRoutine waits only on this level's
			// preloads.
			m_Preloads.Clear();
			foreach (PreloaderData lPreloader in FindObjectsOfType<PreloaderData>())
			{
				m_Preloads.Add(lPreloader.StartCoroutine(lPreloader.PreLoad()));
			}
		}
		#endregion
	}
}
