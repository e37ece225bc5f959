/*
 * Models player-decided actions as chains of game events: Start has a subclass fill StartEvents,
 * dispatches each one through the EventDispatcher singleton and lets any handler veto the start by
 * cancelling one. Stop does the same with StopEvents. Lasting, non-checking actions sit in
 * ActionManager between a successful start and stop, so its per-frame Run drives them. Instant
 * actions stop themselves inside Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pankapu
{
    public interface IAbstractAction
    {
		EActionType Type { get; }
		
		bool IsInstant { get; }
		
        bool IsChecking { get; set; }
		
		bool IsRunning { get; }

		event EventHandler OnStopped;
		
		bool Start ();
		
		void Stop ();

		void Run ();
    }
    
	/*! \brief Représente une action.
	 *
	 * Concrètise une action, c'est à dire un comportement décidé par le joueur.
	 * Les actions se gèrent via l'ActionManager.
	 */
	public abstract class AbstractAction : IAbstractAction
	{
		public AbstractAction ()
		{
			IsRunning = false;
			
			StartEvents = new List<AbstractEvent> ();
			StopEvents = new List<AbstractEvent> ();
		}
		
		public abstract EActionType Type { get; }
		
		public abstract bool IsInstant { get; }
		
		// Synchronisation des actions
		public event EventHandler OnStopped;
		
		// Is it just a checking?
		public bool IsChecking { get; set; }

        // Action is running
		public bool IsRunning { get; protected set; }

		protected List<AbstractEvent> StartEvents { get; set; }

		protected List<AbstractEvent> StopEvents { get; set; }

		/// <summary>
		/// Only the listed types are built; any other value throws NotImplementedException.
		/// </summary>
		public static IAbstractAction Factory (EActionType actionType)
		{
			switch (actionType) {
			case EActionType.DialogOpen:
				return new DialogOpenAction ();
			case EActionType.GameElementDisable:
				return new GameElementDisableAction ();
			case EActionType.GameElementEnable:
				return new GameElementEnableAction ();
            case EActionType.LockAttack:
                return new LockAttackAction ();
	        case EActionType.LockAttackPreparation:
                return new LockAttackPreparationAction ();
			case EActionType.LockBlock:
				return new LockBlockAction ();
			case EActionType.LockJump:
				return new LockJumpAction ();
			case EActionType.LockMovement:
				return new LockMovementAction ();
			case EActionType.SetMusic:
				return new SetMusicAction ();
            default:
                throw new NotImplementedException ();
            }
        }

		protected void NotifyStoppedEvent ()
		{
			if (OnStopped != null)
				OnStopped (this, new EventArgs ());
		}
		
		//////////
		// RUN
		//////////
		public virtual void Run ()
		{
		}
		
		//////////
		// START
		//////////
		
		protected virtual void CreateStartEvents ()
		{
		}
		
		public bool Start ()
		{
			if (!IsRunning) {
				CreateStartEvents ();
			
				// Raised before dispatch. The first cancelled event lowers it and skips the rest:
				// with A, B and C queued and B cancelled, C is never sent and StartImpl never
				// runs.
				IsRunning = true;
				
				for (int i=0; i<StartEvents.Count; ++i) {
					AbstractEvent abstractEvent = StartEvents [i];
				
					// Only true is copied down, so events the subclass flagged as checking stay
					// flagged.
					if (IsChecking)
						abstractEvent.IsChecking = IsChecking;
					
					if (!ThrowEvent (abstractEvent)) {
						IsRunning = false;
						break;
					}
				}
				
				// Cleared even when the start fails, so the next Start rebuilds the list from
				// scratch.
				StartEvents.Clear ();
				
				if (IsRunning)
					StartImpl ();
				
				// Read before an instant action's Stop lowers IsRunning, so a successful start
				// still returns true.
				bool isRunningTmp = IsRunning;
				
				if (IsInstant)
					Stop ();
				
				return isRunningTmp;
			}
			
			return false;
		}
		
		protected virtual void StartImpl ()
		{
			if (!IsInstant && !IsChecking)
				ActionManager.Singleton.AddAction (this);
		}
		
		//////////
		// STOP
		//////////
		
		protected virtual void CreateStopEvents ()
		{
		}
		
		public void Stop ()
		{
			if (IsRunning) {
				CreateStopEvents ();
				
				// A cancelled stop event restores it, which leaves the action running and
				// registered, with no OnStopped raised.
				IsRunning = false;
				
				for (int i=0; i<StopEvents.Count; ++i) {
					AbstractEvent abstractEvent = StopEvents [i];
					
					if (!ThrowEvent (abstractEvent)) {
						IsRunning = true;
						break;
					}	
				}
				
				StopEvents.Clear ();
				
				if (!IsRunning) {
					// OnStopped fires before StopImpl, while the action is still in
					// ActionManager's list.
					NotifyStoppedEvent ();
					StopImpl ();
				}
			}
		}
		
		protected virtual void StopImpl ()
		{
			if (!IsInstant && !IsChecking)
				ActionManager.Singleton.RemoveAction (this);
		}
		
		/// Throws the specified selected event to the game.
		///
        /// \param e
        ///     The event.
		protected bool ThrowEvent (AbstractEvent e)
		{
			// Lets handlers reach the originating action through the event.
			e.Action = this;
			
			EventDispatcher.Singleton.Dispatch (e);
			
			return !e.IsCancelled;
		}
	}
	
	public abstract class AbstractAction<T> : AbstractAction where T : GameElement
	{
		/// <summary>
		/// Copies the array; a call with no arguments gives an empty Targets.
		/// </summary>
		public AbstractAction (params T[] targets) : base()
		{
			Targets = new List<T> (targets);
		}

		public AbstractAction (List<T> targets) : base()
		{
			Targets = targets;
		}

		public List<T> Targets { get; set; }
	}
}
