using UnityEngine;

namespace Pankapu
{
	public class WeaponHitAction : AbstractAction<GameElement>
	{
		public WeaponHitAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.WeaponHit;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public EWeaponHitType WeaponHitType { get; set; }
		
		public AbstractWeapon Weapon { get; set; }
		
		// Null when nothing hittable was hit (e.g. an obstacle)
		public GameElement Target { get; set; }
		
		public Collider2D Collider { get; set; }
		
		public GameObject Obstacle { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			// IsBlocked starts false; a blocking target sets it at Modifier.
			WeaponHitEvent weaponHitEvent = new WeaponHitEvent ();
			weaponHitEvent.WeaponHitType = WeaponHitType;
			weaponHitEvent.Weapon = Weapon;
			weaponHitEvent.Target = Target;
			weaponHitEvent.Collider = Collider;
			weaponHitEvent.Obstacle = Obstacle;
			StartEvents.Add (weaponHitEvent);
		}
	}
}
