/*
 * Event of type EEventType.BraveryCrystalDestructor with no fields of its own.
 */
using UnityEngine;

namespace Pankapu
{
	public class BraveryCrystalDestructorEvent : AbstractEvent
	{
		public BraveryCrystalDestructorEvent()
			: base(EEventType.BraveryCrystalDestructor)
		{}
	}
}
