/*
 * Payload for EEventType.AttackPreparationEnd; IsPreparingAttackCondition decrements its count for
 * a watched Weapon.
 */
using UnityEngine;


namespace Pankapu
{
	public class AttackPreparationEndEvent : AbstractEvent
	{
		public AbstractWeapon Weapon		{ get; set; }
		public bool PreparationCanceled		{ get; set; }

		public AttackPreparationEndEvent() : base(EEventType.AttackPreparationEnd)
		{
		}
	}
}
