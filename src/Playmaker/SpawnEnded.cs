/*
 * PlayMaker action that waits, while its state is active, for a SpawnEnd event whose target is one
 * of the listed actors, then sends TrueEvent and finishes.
 */
using UnityEngine;
using System;
using Pankapu;

namespace Pankapu.Playmaker
{
	public class SpawnEnded : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public Actor[] Actors;

		public HutongGames.PlayMaker.FsmEvent TrueEvent;
		#endregion

		#region Constructors
		public SpawnEnded()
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
			EventDispatcher.Singleton.addEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnSpawnEndEventHandler));
		}

		public override void OnExit()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnSpawnEndEventHandler));
			base.OnExit();
		}

		private void OnSpawnEndEventHandler(PankapuEventArgs args)
		{
			SpawnEndEvent e = args.Event as SpawnEndEvent;
			// Any listed target fires, so with several actors the first one to end its spawn
			// triggers TrueEvent. With an empty array nothing ever matches.
			if (Array.IndexOf(Actors, e.Target) != -1)
			{
				Fsm.Event(TrueEvent);
				this.Finish();
			}
		}
		#endregion
	}
}
