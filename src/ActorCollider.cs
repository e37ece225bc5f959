using UnityEngine;

namespace Pankapu
{
	public class ActorCollider : MonoBehaviour
	{
		/// <summary>
		/// The collider.
		/// </summary>
		public Collider2D		Collider;

		/// <summary>
		/// The owner actor.
		/// </summary>
		public Actor			Actor;

		/// <summary>
		/// Gets the actor the collider is associated to.
		/// </summary>
		/// <value>The actor.</value>
		public MovableActor		MovableActor
		{
			get;
			protected set;
		}



		//==============//
		// UNITY EVENTS //
		//==============//
		#region


		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// Replaces the Collider value set in the inspector with this object's own Collider2D.
			Collider = GetComponent<Collider2D>();

			MovableActor = Actor as MovableActor;
		}
		#endregion
	}
}
