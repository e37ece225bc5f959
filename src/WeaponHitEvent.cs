using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Hit of a weapon on a target element (null for a plain obstacle) through the given
	/// collider; a listener sets IsBlocked when the hit is blocked.
	/// </summary>
	public class WeaponHitEvent : AbstractEvent
	{
		public AbstractWeapon Weapon		{ get; set; }
		public EWeaponHitType WeaponHitType	{ get; set; }
		public GameElement Target			{ get; set; }
		public Collider2D Collider			{ get; set; }
		public GameObject Obstacle			{ get; set; }
		public bool IsBlocked				{ get; set; }

		public WeaponHitEvent() : base(EEventType.WeaponHit)
		{
		}
	}
}
