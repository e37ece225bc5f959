using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Activation of a weapon.
	/// </summary>
	public class WeaponActivationEvent : AbstractEvent
	{
		public AbstractWeapon Weapon	{ get; set; }

		public WeaponActivationEvent() : base(EEventType.WeaponActivation)
		{
		}
	}
}
