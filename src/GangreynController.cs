using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Gangreyn's controller class.
	/// </summary>
	public class GangreynController : ActorController
	{
		/// <summary>
		/// The reference of the Gangryn's actor.
		/// </summary>
		public GangreynActor Gangreyn;

		public MeleeWeapon HandWeapon;

		public bool UseWeapon;



		//******************//
		// PUBLIC UPDATE    //
		//******************//
		#region
		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Run()
		{
			base.Run();

			if (UseWeapon)
			{
				HandWeapon.Use();
				// Reset after one use so setting the flag fires a single attack.
				UseWeapon = false;
			}
		}
		#endregion
	}
}
