// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm): named states of actions and event transitions between them.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		/// <summary>
		/// Event sent when every action of the current state has finished.
		/// </summary>
		private const string FINISHED = "FINISHED";

		private class State
		{
			public FsmStateAction[] m_actions;
			public readonly Dictionary<string, string> m_transitions = new Dictionary<string, string>();
		}

		private readonly Dictionary<string, State> m_states = new Dictionary<string, State>();
		private string m_startState;
		private State m_current;

		/// <summary>
		/// Set while an action runs: a transition asked meanwhile waits for it to return.
		/// </summary>
		private bool m_inAction;
		private State m_pending;

		internal void AddState(string name, FsmStateAction[] actions)
		{
			State state = new State();
			state.m_actions = actions;
			for (int i = 0; i < actions.Length; i++)
			{
				actions[i].Fsm = this;
			}
			m_states.Add(name, state);
		}

		internal void AddTransition(string from, string eventName, string to)
		{
			m_states[from].m_transitions[eventName] = to;
		}

		internal void SetStartState(string name)
		{
			m_startState = name;
		}

		/// <summary>
		/// Name of the state the machine is in; null before Start and after Stop.
		/// </summary>
		internal string ActiveStateName
		{
			get
			{
				foreach (KeyValuePair<string, State> state in m_states)
				{
					if (state.Value == m_current)
					{
						return state.Key;
					}
				}
				return null;
			}
		}

		internal void Start()
		{
			if (m_startState != null)
			{
				ChangeState(m_states[m_startState]);
			}
		}

		/// <summary>
		/// Leaves the current state (its actions get OnExit) and runs no more.
		/// </summary>
		internal void Stop()
		{
			State previous = m_current;
			m_current = null;
			if (previous != null)
			{
				for (int i = 0; i < previous.m_actions.Length; i++)
				{
					previous.m_actions[i].OnExit();
				}
			}
		}

		internal void Update()
		{
			if (m_current != null)
			{
				RunActions(m_current, false);
			}
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
			{
				Event(fsmEvent.Name);
			}
		}

		/// <summary>
		/// Moves to the state the current state's transition for this event names; an event
		/// without transition is ignored.
		/// </summary>
		public void Event(string eventName)
		{
			string target;
			if (m_current == null || !m_current.m_transitions.TryGetValue(eventName, out target))
			{
				return;
			}

			if (m_inAction)
			{
				if (m_pending == null)
				{
					m_pending = m_states[target];
				}
			}
			else
			{
				ChangeState(m_states[target]);
			}
		}

		private void ChangeState(State state)
		{
			Stop();

			m_current = state;
			for (int i = 0; i < state.m_actions.Length; i++)
			{
				state.m_actions[i].m_finished = false;
			}
			RunActions(state, true);
		}

		/// <summary>
		/// Enters (or updates the unfinished) actions in order, stopping at the first transition;
		/// sends FINISHED once they have all finished.
		/// </summary>
		private void RunActions(State state, bool enter)
		{
			bool finished = true;
			for (int i = 0; i < state.m_actions.Length; i++)
			{
				FsmStateAction action = state.m_actions[i];
				if (!enter && action.m_finished)
				{
					continue;
				}

				m_inAction = true;
				if (enter)
				{
					action.OnEnter();
				}
				else
				{
					action.OnUpdate();
				}
				m_inAction = false;

				if (m_pending != null)
				{
					State target = m_pending;
					m_pending = null;
					ChangeState(target);
					return;
				}
				finished &= action.m_finished;
			}

			if (finished)
			{
				Event(FINISHED);
			}
		}
	}
}
