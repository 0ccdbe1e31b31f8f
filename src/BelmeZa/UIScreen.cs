using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The script at the root of a screen prefab that ScreenManager shows: the layer it goes on, the
	/// cameras that draw it, and the infos it is shown with.
	/// </summary>
	public class UIScreen : MonoBehaviour
	{
		public ScreenManager.Layer m_DefaultLayer;
		public List<Camera> m_ScreenCameras = new List<Camera>();

		public virtual void InitInfos(object aInfos)
		{
		}

		protected virtual void OnDestroy()
		{
		}
	}

	/// <summary>
	/// A coroutine that gives back a value once it has run.
	/// </summary>
	public class Coroutine<T>
	{
		public Coroutine coroutine;
		public T Value;
	}
}
