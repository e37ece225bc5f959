/*
 * Lasting block by one or more actors. Start sends a BlockStartEvent per actor and, once the start
 * goes through, registers validators that cancel any aegis change, attack or attack preparation
 * started by a blocking actor. Stop sends a BlockEndEvent per actor and removes those validators.
 */
using UnityEngine;

namespace Pankapu
{
	public class BlockAction : AbstractAction<Actor>
	{
		public BlockAction (params Actor[] targets) : base(targets)
		{	
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Block;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach(Actor target in Targets)
			{
				BlockStartEvent blockStartEvent = new BlockStartEvent ();
				blockStartEvent.Actor = target;
				StartEvents.Add (blockStartEvent);
			}
		}
		
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// Together with AegisChangeAction's own validator on BlockStart, this means an actor
			// cannot start a block during an aegis change, nor an aegis change during a block.
			EventDispatcher.Singleton.addEventHandler (EEventType.AegisChangeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAegisChangeStartEventHandler));
			EventDispatcher.Singleton.addEventHandler (EEventType.AttackStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackStartEventHandler));
			EventDispatcher.Singleton.addEventHandler (EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackPreparationStartEventHandler));
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			foreach(Actor target in Targets)
			{
				BlockEndEvent blockEndEvent = new BlockEndEvent ();
				blockEndEvent.Actor = target;
				StopEvents.Add (blockEndEvent);
			}
		}
		
		protected override void StopImpl ()
		{
			base.StopImpl ();
			
			// Uses the same event types and priority as StartImpl, so it matches every
			// registration made there.
			EventDispatcher.Singleton.removeEventHandler (EEventType.AegisChangeStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAegisChangeStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler (EEventType.AttackStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackStartEventHandler));
			EventDispatcher.Singleton.removeEventHandler (EEventType.AttackPreparationStart, EventDispatcher.EPriority.Validator, new PankapuEventHandler (OnAttackPreparationStartEventHandler));
		}
		
		private void OnAegisChangeStartEventHandler (PankapuEventArgs args)
		{
			AegisChangeStartEvent abstractEvent = args.Event as AegisChangeStartEvent;
			
			if (Targets.Contains (abstractEvent.Target)) {
				abstractEvent.IsCancelled = true;
			}
		}
		
		private void OnAttackStartEventHandler (PankapuEventArgs args)
		{
			AttackStartEvent abstractEvent = args.Event as AttackStartEvent;
			
			// Attacks are matched by the weapon's owner, since the event names the weapon rather
			// than the actor.
			if (Targets.Contains (abstractEvent.Weapon.Owner)) {
				abstractEvent.IsCancelled = true;
			}
		}
		
		private void OnAttackPreparationStartEventHandler (PankapuEventArgs args)
		{
			AttackPreparationStartEvent abstractEvent = args.Event as AttackPreparationStartEvent;
			
			if (Targets.Contains (abstractEvent.Weapon.Owner)) {
				abstractEvent.IsCancelled = true;
			}
		}
	}
}
