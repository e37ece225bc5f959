using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Looting of a loot by an actor.
	/// </summary>
	public class LootEvent : AbstractEvent
	{
		public Loot Loot		{ get; set; }
		public Actor Looter		{ get; set; }

		public LootEvent() : base(EEventType.Loot)
		{
		}
	}
}
