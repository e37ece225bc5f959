using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change to the next level.
	/// </summary>
	public class LevelChangeEvent : AbstractEvent
	{
		public LevelChangeEvent() : base(EEventType.LevelChange)
		{
		}
	}
}
