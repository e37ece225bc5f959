/*
 * Non-instant action with no element targets that raises a WeaponActivationEvent for Weapon on
 * start and a WeaponDesactivationEvent for it on stop; nothing here stops it.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Activates Weapon while running.
	/// </summary>
	public class WeaponActivationAction : AbstractAction<GameElement>
	{
		public WeaponActivationAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.WeaponActivation;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Set it before start; each event reads it when built, so swapping it while running
		/// deactivates a different weapon from the one activated.
		/// </summary>
		public AbstractWeapon Weapon { get; set; }
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			WeaponActivationEvent weaponActivationEvent = new WeaponActivationEvent ();
			weaponActivationEvent.Weapon = Weapon;
			StartEvents.Add (weaponActivationEvent);
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			WeaponDesactivationEvent weaponDesactivationEvent = new WeaponDesactivationEvent ();
			weaponDesactivationEvent.Weapon = Weapon;
			StopEvents.Add (weaponDesactivationEvent);
		}
	}
}
