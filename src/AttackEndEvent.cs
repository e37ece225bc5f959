/*
 * Payload for EEventType.AttackEnd; IsAttackingCondition decrements its count when this Weapon is
 * one it watches.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class AttackEndEvent : AbstractEvent
	{
		public AbstractWeapon Weapon		{ get; set; }
		public int Combo					{ get; set; }
		public int AttackId					{ get; set; }
		public bool InterruptedByCombo		{ get; set; }
		
		public AttackEndEvent() : base(EEventType.AttackEnd)
		{
		}
	}
}
