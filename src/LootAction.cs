/*
 * Instant action that raises one LootEvent per loot target, all with the same Looter; it changes
 * nothing itself and leaves the looting to Loot handlers.
 */
using UnityEngine;

namespace Pankapu
{
	public class LootAction : AbstractAction<Loot>
	{
		public LootAction (params Loot[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Loot;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// Read when the start events are built, so set it before starting.
		/// </summary>
		public Actor Looter { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			foreach (Loot target in Targets) {
				LootEvent lootEvent = new LootEvent ();
				lootEvent.Loot = target;
				lootEvent.Looter = Looter;
				StartEvents.Add (lootEvent);
			}
		}
	}
}
