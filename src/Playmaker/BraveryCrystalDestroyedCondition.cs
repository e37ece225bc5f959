/*
 * PlayMaker action that, while its state is active, counts WeaponHit events whose target is one of
 * the listed crystals. It sends TrueEvent and finishes once the count equals the number of
 * crystals.
 */
using System;
using Pankapu;


namespace Pankapu.Playmaker
{
	public class BraveryCrystalDestroyedCondition : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public BraveryCrystal[] Crystals;

		public HutongGames.PlayMaker.FsmEvent TrueEvent;
		#endregion

		#region Members
		private int m_crystalDestroyed;
		#endregion

		#region Constructors
		public BraveryCrystalDestroyedCondition()
		{
		}
		#endregion

		#region PlayMaker Methods Implementation
		public override void Reset()
		{
			Crystals = new BraveryCrystal[0];

			m_crystalDestroyed = 0;
			TrueEvent = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			// Hits counted during an earlier stay in the state do not count again.
			m_crystalDestroyed = 0;

			// The dispatcher queues this registration and applies it at its next WeaponHit
			// dispatch; OnExit removes it with an equal delegate.
			EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnWeaponHitEventHandler));
		}

		public override void OnExit()
		{
			base.OnExit();

			EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, new PankapuEventHandler(OnWeaponHitEventHandler));
		}


		private void OnWeaponHitEventHandler(PankapuEventArgs args)
		{
			WeaponHitEvent e = args.Event as WeaponHitEvent;
			if (Array.IndexOf(Crystals, e.Target) != -1)
			{
				++m_crystalDestroyed;

				// Every hit counts, so with three crystals, three hits on the same crystal also
				// reach 3. With an empty array no target matches and the action never fires.
				if (m_crystalDestroyed == Crystals.Length)
				{
					Fsm.Event(TrueEvent);
					this.Finish();
				}
			}
		}

		#endregion

	}
}
