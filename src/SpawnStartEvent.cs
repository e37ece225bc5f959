using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Start of an actor's spawn of the given type at the given position.
	/// </summary>
	public class SpawnStartEvent : AbstractEvent
	{
		public Actor Target			{ get; set; }
		public ESpawnType SpawnType	{ get; set; }
		public Vector3 Position		{ get; set; }

		public SpawnStartEvent() : base(EEventType.SpawnStart)
		{
		}
	}
}
