/*
 * Runs queued tokens one at a time against a set of enum states. Each Update does one of two
 * things. If a token is active, it waits for that token to report completion and then moves to the
 * token's success or failure state. If no token is active, it scans the unconsumed tokens in order
 * and starts the first one whose condition accepts the current state. Tokens finish through
 * ActionCompleted, so an action started in one Update may complete in a later frame.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Token based state machine.
/// You should use the CommandQueue with a StateMachine instead.
/// </summary>
[Obsolete("You should use the CommandQueue with a StateMachine instead.")]
public class TokenStateMachine : IDisposable
{
    private List<Enum> m_States;
    private List<Token> m_UnconsumedTokens;

    //Current state;
    private Enum m_CurrentState;
    //Current token.
    private Token m_CurrentToken;

    public TokenStateMachine()
    {
        m_States = new List<Enum>();
        m_UnconsumedTokens = new List<Token>();
    }

    public Enum CurrentState { get { return m_CurrentState; } }

    public void Dispose()
    {
        if (m_States != null)
        {
            m_States.Clear();
            m_States = null;
        }
        if (m_UnconsumedTokens != null)
        {
            ClearToken();
            m_UnconsumedTokens = null;
        }

        if (m_CurrentToken != null)
        {
            m_CurrentToken.Dispose();
            m_CurrentToken = null;
        }

        m_CurrentState = null;
    }

    /// <summary>
    /// The state stays unchanged when the target for the outcome is null. The method throws if that
    /// target was never added with AddState.
    /// </summary>
    private void SetNewState(Token currentToken)
    {
        if (currentToken.IsSuccess && currentToken.SuccessState != null)
        {
            if (!HasState(currentToken.SuccessState))
                throw new InvalidOperationException(string.Format("The state '{0}' do not exist.", currentToken.SuccessState));

            m_CurrentState = currentToken.SuccessState;
        }
        else if (!currentToken.IsSuccess && currentToken.FailedState != null)
        {
            if (!HasState(currentToken.FailedState))
                throw new InvalidOperationException(string.Format("The state '{0}' do not exist.", currentToken.FailedState));

            m_CurrentState = currentToken.FailedState;
        }
    }

    /// <summary>
    /// Duplicate states throw. When setAsCurrentState is set, the new state replaces the current
    /// one, so the last flagged state added wins.
    /// </summary>
    public void AddState(Enum state, bool setAsCurrentState = false)
    {
        if (HasState(state))
            throw new ArgumentException(string.Format("State is already added '{0}'.", state));

        m_States.Add(state);
        if (setAsCurrentState)
            m_CurrentState = state;
    }

    public bool HasState(Enum state)
    {
        return m_States.Contains(state);
    }

    /// <summary>
    /// Here keepOnConditionFailed defaults to true, while SimpleToken's own constructor defaults it
    /// to false.
    /// </summary>
    public void AddToken(Func<Enum, bool> consumptionCondition, Action<Token> tokenAction, Enum successState = null,
        Enum failedState = null, bool keepOnConditionFailed = true)
    {
        SimpleToken newToken = new SimpleToken(consumptionCondition, tokenAction, successState, failedState,
            keepOnConditionFailed);
        AddToken(newToken);
    }

    public void AddToken(Token token)
    {
        m_UnconsumedTokens.Add(token);
    }

    public void ClearToken()
    {
        for (int i = 0; i < m_UnconsumedTokens.Count; i++)
        {
            m_UnconsumedTokens[i].Dispose();
        }
        m_UnconsumedTokens.Clear();
    }

    public void Update()
    {
        // While a token is active, no other token is examined. The state changes in the first
        // Update after ActionCompleted is called, and the token is disposed right after that.
        if (m_CurrentToken != null)
        {
            if (m_CurrentToken.IsCompleted)
            {
                SetNewState(m_CurrentToken);

                m_CurrentToken.Dispose();
                m_CurrentToken = null;
            }
        }
        else
        {
            //Check for a token in the list that can be consumed.
            List<Token> tokenToRemove = new List<Token>();
            // Tokens are tried in insertion order. For example, with A (condition false, keep
            // false) followed by B (condition true), A is discarded and B becomes current in the
            // same Update. Tokens after the chosen one are not checked in that pass.
            foreach (Token token in m_UnconsumedTokens)
            {
                if (token.ConsumptionCondition(m_CurrentState))
                {
                    m_UnconsumedTokens.Remove(token);
                    m_CurrentToken = token;
                    // The action receives the token itself. The token stays current until
                    // ActionCompleted is called on it.
                    m_CurrentToken.TokenAction(m_CurrentToken);
                    break;
                }
                // A token whose condition failed is discarded only when KeepOnConditionFailed is
                // false. Such tokens are removed after the loop, because the list must not change
                // while it is being enumerated.
                if (!token.KeepOnConditionFailed)
                {
                    token.Dispose();
                    tokenToRemove.Add(token);
                }
            }
            for (int i = 0; i < tokenToRemove.Count; i++)
            {
                m_UnconsumedTokens.Remove(tokenToRemove[i]);
            }
            tokenToRemove.Clear();
        }
    }

    public abstract class Token : IDisposable
    {
        private Func<Enum, bool> m_ConsumptionCondition;
        private Action<Token> m_TokenAction;

        private Enum m_SuccessState;
        private Enum m_FailedState;

        private bool m_IsCompleted;
        private bool m_IsSuccess;

        private bool m_KeepOnConditionFailed = true;

        protected Token() { }

        public Func<Enum, bool> ConsumptionCondition { get { return m_ConsumptionCondition; } }
        public Action<Token> TokenAction { get { return m_TokenAction; } }
        public Enum SuccessState { get { return m_SuccessState; } }
        public Enum FailedState { get { return m_FailedState; } }
        public bool KeepOnConditionFailed { get { return m_KeepOnConditionFailed; } }

        public bool IsCompleted { get { return m_IsCompleted; } }
        public bool IsSuccess { get { return m_IsSuccess; } }

        protected void Init(Func<Enum, bool> consumptionCondition, Action<Token> tokenAction, Enum successState = null,
            Enum failedState = null, bool keepOnConditionFailed = false)
        {
            m_ConsumptionCondition = consumptionCondition;
            m_TokenAction = tokenAction;
            m_SuccessState = successState;
            m_FailedState = failedState;
            m_KeepOnConditionFailed = keepOnConditionFailed;

            m_IsCompleted = false;
        }

        /// <summary>
        /// Clears the delegates and target states and resets completion, but m_IsSuccess keeps its
        /// last value.
        /// </summary>
        public virtual void Dispose()
        {
            m_ConsumptionCondition = null;
            m_TokenAction = null;

            m_SuccessState = null;
            m_FailedState = null;

            m_KeepOnConditionFailed = false;
            m_IsCompleted = false;
        }


        /// <summary>
        /// The owning machine's next Update reads IsSuccess to choose the target state.
        /// </summary>
        public void ActionCompleted(bool success)
        {
            m_IsCompleted = true;
            m_IsSuccess = success;
        }
    }

    public class SimpleToken : Token
    {
        public SimpleToken(Func<Enum, bool> consumptionCondition, Action<Token> tokenAction, Enum successState = null,
            Enum failedState = null, bool keepOnConditionFailed = false)
        {
            this.Init(consumptionCondition, tokenAction, successState, failedState, keepOnConditionFailed);
        }
    }
}
