using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Destruction of a game element, which GameManager removes from its elements list.
	/// </summary>
	public class GameElementDestroyEvent : AbstractEvent
	{
		public GameElement Element	{ get; set; }
		
		public GameElementDestroyEvent()
			: base(EEventType.GameElementDestroy)
		{}
	}
}
