/*
 * Payload for EEventType.AttackPreparationStart; IsPreparingAttackCondition increments for a
 * watched Weapon.
 */
using UnityEngine;


namespace Pankapu
{
	public class AttackPreparationStartEvent : AbstractEvent
	{
		public AbstractWeapon Weapon		{ get; set; }

		public AttackPreparationStartEvent() : base(EEventType.AttackPreparationStart)
		{
		}
	}
}
