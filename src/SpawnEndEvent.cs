using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// End of an actor's spawn of the given type.
	/// </summary>
	public class SpawnEndEvent : AbstractEvent
	{
		public Actor Target			{ get; set; }
		public ESpawnType SpawnType	{ get; set; }

		public SpawnEndEvent() : base(EEventType.SpawnEnd)
		{
		}
	}
}
