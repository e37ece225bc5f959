using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Start of the level.
	/// </summary>
	public class LevelStartEvent : AbstractEvent
	{
		public LevelStartEvent() : base(EEventType.LevelStart)
		{
		}
	}
}
