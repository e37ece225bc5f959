using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Deactivation of a weapon.
	/// </summary>
	public class WeaponDesactivationEvent : AbstractEvent
	{
		public AbstractWeapon Weapon	{ get; set; }

		public WeaponDesactivationEvent() : base(EEventType.WeaponDesactivation)
		{
		}
	}
}
