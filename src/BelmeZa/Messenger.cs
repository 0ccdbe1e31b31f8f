/*
 * Keeps one combined delegate per event name in a static dictionary. Add refuses a handler whose
 * delegate type differs from the one already stored, and Remove drops the name once its last
 * handler is gone. Broadcast looks the delegate up through Get, which logs a type mismatch and
 * then gives back null, so nothing is called. Cleanup forgets every listener at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Named events with 0, 1 or 2 typed arguments. A broadcast reaches the listeners added under the same
	/// name with the same argument types.
	/// </summary>
	public static class Messenger
	{
		private static readonly Dictionary<string, Delegate> s_Events = new Dictionary<string, Delegate>();

		#region Listeners
		public static void AddListener(string aEventType, Action aHandler)
		{
			Add(aEventType, aHandler);
		}

		public static void AddListener<T>(string aEventType, Action<T> aHandler)
		{
			Add(aEventType, aHandler);
		}

		public static void AddListener<T, U>(string aEventType, Action<T, U> aHandler)
		{
			Add(aEventType, aHandler);
		}

		public static void RemoveListener(string aEventType, Action aHandler)
		{
			Remove(aEventType, aHandler);
		}

		public static void RemoveListener<T>(string aEventType, Action<T> aHandler)
		{
			Remove(aEventType, aHandler);
		}

		public static void RemoveListener<T, U>(string aEventType, Action<T, U> aHandler)
		{
			Remove(aEventType, aHandler);
		}

		public static void Cleanup()
		{
			s_Events.Clear();
		}

		private static void Add(string aEventType, Delegate aHandler)
		{
			Delegate lCurrent;
			// When the name is absent, lCurrent stays null and Delegate.Combine(null, h) returns
			// h, so the first listener is simply stored.
			s_Events.TryGetValue(aEventType, out lCurrent);
			// For example, adding an Action<int> to a name that already holds Actions throws here.
			if (lCurrent != null && lCurrent.GetType() != aHandler.GetType())
			{
				throw new InvalidOperationException("Listener for " + aEventType + " has type " + aHandler.GetType().Name + ", the event has " + lCurrent.GetType().Name);
			}
			// A handler added twice sits twice in the invocation list and runs twice per
			// broadcast.
			s_Events[aEventType] = Delegate.Combine(lCurrent, aHandler);
		}

		private static void Remove(string aEventType, Delegate aHandler)
		{
			Delegate lCurrent;
			if (s_Events.TryGetValue(aEventType, out lCurrent))
			{
				lCurrent = Delegate.Remove(lCurrent, aHandler);
				// Removing the key lets a later listener of another delegate type be added under
				// the same name.
				if (lCurrent == null)
				{
					s_Events.Remove(aEventType);
				}
				else
				{
					s_Events[aEventType] = lCurrent;
				}
			}
		}
		#endregion

		#region Broadcast
		public static void Broadcast(string aEventType)
		{
			Action lHandler = Get<Action>(aEventType);
			if (lHandler != null)
			{
				lHandler();
			}
		}

		public static void Broadcast<T>(string aEventType, T aArg1)
		{
			Action<T> lHandler = Get<Action<T>>(aEventType);
			if (lHandler != null)
			{
				lHandler(aArg1);
			}
		}

		public static void Broadcast<T, U>(string aEventType, T aArg1, U aArg2)
		{
			Action<T, U> lHandler = Get<Action<T, U>>(aEventType);
			if (lHandler != null)
			{
				lHandler(aArg1, aArg2);
			}
		}

		private static D Get<D>(string aEventType) where D : Delegate
		{
			Delegate lHandler;
			s_Events.TryGetValue(aEventType, out lHandler);
			// The delegate type must match exactly: Action<int> listeners do not answer a
			// Broadcast<long>.
			if (lHandler != null && !(lHandler is D))
			{
				Debug.LogError("Broadcast of " + aEventType + " as " + typeof(D).Name + " does not match its listeners' " + lHandler.GetType().Name);
			}
			return lHandler as D;
		}
		#endregion
	}
}
