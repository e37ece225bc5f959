using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Creation of a game element, which GameManager adds to its elements list.
	/// </summary>
	public class GameElementCreationEvent : AbstractEvent
	{
		public GameElement Element	{ get; set; }
		
		public GameElementCreationEvent()
			: base(EEventType.GameElementCreation)
		{}
	}
}
