/*
 * Payload for EEventType.AegisChangeStart with the target actor, the previous and new aegis type,
 * and a preparing-attack flag.
 */
using Pankapu;


namespace Pankapu
{
	public class AegisChangeStartEvent : AbstractEvent
	{
		public Actor Target						{ get; set; }
		public EAegisType PreviousAegisType		{ get; set; }
		public EAegisType AegisType				{ get; set; }
		public bool WasPreparingAttack			{ get; set; }

		public AegisChangeStartEvent() : base(EEventType.AegisChangeStart)
		{
		}
	}
}
