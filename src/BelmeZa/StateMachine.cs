/*
 * Keeps a table of actions per enum state and a current state. SetState switches the state, then
 * runs exit and enter actions. The owner must call SMUpdate and SMFixedUpdate to run the current
 * state's per-frame actions.
 */
using System;
using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// States keyed by enum values, each with optional OnEnter, Update, FixedUpdate and OnExit actions.
	/// SetState runs the current state's OnExit, then the new state's OnEnter.
	/// </summary>
	public class StateMachine
	{
		public enum TypeActionState
		{
			OnEnter,
			Update,
			FixedUpdate,
			OnExit
		}

		/// <summary>
		/// Keys are boxed enums: equal values of different enum types are different states.
		/// </summary>
		private readonly Dictionary<Enum, Dictionary<TypeActionState, Action>> m_States = new Dictionary<Enum, Dictionary<TypeActionState, Action>>();
		private Enum m_CurrentState;

		public void AddStates(params Enum[] aStates)
		{
			foreach (Enum lState in aStates)
			{
				if (!m_States.ContainsKey(lState))
				{
					// A state already present keeps its actions.
					m_States[lState] = new Dictionary<TypeActionState, Action>();
				}
			}
		}

		public void AddState(Enum aState, TypeActionState aType, Action aAction)
		{
			AddStates(aState);
			// Replaces any action of the same type on this state.
			m_States[aState][aType] = aAction;
		}

		public bool CompareState(Enum aState)
		{
			return m_CurrentState != null && m_CurrentState.Equals(aState);
		}

		public void SetState(Enum aState)
		{
			Enum lPrevious = m_CurrentState;
			// Set before OnExit runs. If OnExit calls SetState(C) while moving from A to B, C
			// becomes current and B's OnEnter is skipped by the check below.
			m_CurrentState = aState;
			if (lPrevious != null)
			{
				// Setting the current state again runs its OnExit, then its OnEnter.
				Run(lPrevious, TypeActionState.OnExit);
			}
			if (CompareState(aState))
			{
				Run(aState, TypeActionState.OnEnter);
			}
		}

		public void SMUpdate()
		{
			Run(m_CurrentState, TypeActionState.Update);
		}

		public void SMFixedUpdate()
		{
			Run(m_CurrentState, TypeActionState.FixedUpdate);
		}

		private void Run(Enum aState, TypeActionState aType)
		{
			Dictionary<TypeActionState, Action> lActions;
			Action lAction;
			// A null state, an unknown state or a missing action does nothing.
			if (aState != null && m_States.TryGetValue(aState, out lActions) && lActions.TryGetValue(aType, out lAction))
			{
				lAction();
			}
		}
	}
}
