using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Marks a manager that ManagerLauncher puts on the ApplicationManager object. Managers marked with
	/// aLaunchFirst are launched before the others.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AllalorManagerAttribute : Attribute
	{
		public bool LaunchFirst { get; private set; }

		public AllalorManagerAttribute(bool aLaunchFirst = false)
		{
			LaunchFirst = aLaunchFirst;
		}
	}

	/// <summary>
	/// Kept on the ApplicationManager object: gives every [AllalorManager] class of the game its instance
	/// there (keeping one the object already carries), then raises OnManagersLaunched once.
	/// </summary>
	public class ManagerLauncher : MonoSingleton<ManagerLauncher>
	{
		public static event Action OnManagersLaunched;

		public bool IsInit { get; private set; }

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
			foreach (Type lType in FindManagers())
			{
				if (gameObject.GetComponent(lType) == null)
				{
					gameObject.AddComponent(lType);
				}
			}
			IsInit = true;
			if (OnManagersLaunched != null)
			{
				OnManagersLaunched();
			}
		}

		private static List<Type> FindManagers()
		{
			List<Type> lManagers = new List<Type>();
			foreach (Type lType in typeof(ManagerLauncher).Assembly.GetTypes())
			{
				AllalorManagerAttribute lAttribute = lType.GetCustomAttribute<AllalorManagerAttribute>();
				if (lAttribute != null && !lType.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(lType))
				{
					lManagers.Insert(lAttribute.LaunchFirst ? 0 : lManagers.Count, lType);
				}
			}
			return lManagers;
		}
	}
}
