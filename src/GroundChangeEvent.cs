using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change of the ground an actor stands on; a null ground means airborne.
	/// </summary>
	public class GroundChangeEvent : AbstractEvent
	{
		public Actor Actor					{ get; set; }
		public GameObject PreviousGround	{ get; set; }
		public GameObject NewGround			{ get; set; }
		public bool FromSpawnFrame			{ get; set; }
		public float FallDistance			{ get; set; }

		public GroundChangeEvent() : base(EEventType.GroundChange)
		{
		}
	}
}
