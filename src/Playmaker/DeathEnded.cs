/*
 * PlayMaker action that waits, while its state is active, for a DespawnEnd event of type Death
 * whose target is one of the listed actors, then sends TrueEvent and finishes.
 */
using System;
using Pankapu;

namespace Pankapu.Playmaker
{
	public class DeathEnded : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public Actor[] Actors;

		public HutongGames.PlayMaker.FsmEvent TrueEvent;
		#endregion

		#region Constructors
		public DeathEnded()
		{
		}
		#endregion

		#region PlayMaker Methods Implementation
		public override void Reset()
		{
			Actors = new Actor[0];
		}

		public override void OnEnter()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnDespawnEndEventHandler));
		}

		public override void OnExit()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnDespawnEndEventHandler));
			base.OnExit();
		}

		private void OnDespawnEndEventHandler(PankapuEventArgs args)
		{
			DespawnEndEvent e = args.Event as DespawnEndEvent;
			// A Death despawn of an actor outside the list is ignored, and so is a despawn of any
			// other type. With an empty array the action never fires.
			if (e.DespawnType == EDespawnType.Death && Array.IndexOf(Actors, e.Target) != -1)
			{
				Fsm.Event(TrueEvent);
				this.Finish();
			}
		}
		#endregion
	}
}
