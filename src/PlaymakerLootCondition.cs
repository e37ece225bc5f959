/*
 * PlayMaker action that listens for Loot events while its state is active. It sends LootEvent and
 * finishes once both the looted object and the looter match the configured game objects.
 */
using UnityEngine;
using Pankapu;

namespace Pankapu
{
	public class PlaymakerLootCondition : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public HutongGames.PlayMaker.FsmGameObject Looter;
		public HutongGames.PlayMaker.FsmGameObject Loot;
		public HutongGames.PlayMaker.FsmEvent LootEvent;
		#endregion

		#region Constructors
		public PlaymakerLootCondition()
		{
		}
		#endregion

		#region PlayMaker Methods Implementation
		public override void Reset()
		{
			Loot = null;
		}

		public override void OnEnter()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.Loot, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnLootEventHandler));
		}

		public override void OnExit()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.Loot, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnLootEventHandler));
			base.OnExit();
		}
		#endregion

		private void OnLootEventHandler(PankapuEventArgs args)
		{
			LootEvent e = args.Event as LootEvent;
			// Matching is by GameObject on both sides, so a loot of the right object by a
			// different looter is ignored.
			if (e.Loot.gameObject == Loot.Value && e.Looter.gameObject == Looter.Value)
			{
				Fsm.Event(LootEvent);
				Finish();
			}
		}

	}
}
