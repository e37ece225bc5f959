using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// End of the level, with the scene and entry point to load next and the reason.
	/// </summary>
	public class LevelEndEvent : AbstractEvent
	{
		public string NextScene			{ get; set; }
		public string EntryPoint		{ get; set; }
		public ELevelEndReason Reason	{ get; set; }

		public LevelEndEvent() : base(EEventType.LevelEnd)
		{
		}
	}
}
