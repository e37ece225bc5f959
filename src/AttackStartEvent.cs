/*
 * Payload for EEventType.AttackStart, with Combo starting at 0; IsAttackingCondition increments
 * its count for watched weapons.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class AttackStartEvent : AbstractEvent
	{
		public AbstractWeapon Weapon		{ get; set; }
		public int Combo					{ get; set; }
		public int AttackId					{ get; set; }

		public AttackStartEvent()
			: base(EEventType.AttackStart)
		{
			Combo = 0;
		}
	}
}
