/*
 * Payload for EEventType.AegisChangeApply, carrying the target actor, the previous and new aegis
 * type, and whether an attack was being prepared.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu
{
	public class AegisChangeApplyEvent : AbstractEvent
	{
		public Actor Target							{ get; set; }
		public bool WasPreparingAttack				{ get; set; }
		public EAegisType PreviousAegisType			{ get; set; }
		public EAegisType AegisType					{ get; set; }

		public AegisChangeApplyEvent() : base(EEventType.AegisChangeApply)
		{
		}
	}
}
