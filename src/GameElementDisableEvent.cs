using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Disabling of a game element.
	/// </summary>
	public class GameElementDisableEvent : AbstractEvent
	{
		public GameElement Target	{ get; set; }

		public GameElementDisableEvent() : base(EEventType.GameElementDisable)
		{
		}
	}
}
