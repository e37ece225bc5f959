using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Gangreyn's actor class.
	/// </summary>
	public class GangreynActor : Actor
	{
		#region PROPERTIES
		/// <summary>
		/// Gets the type of the actor.
		/// </summary>
		/// <value>The type of the actor.</value>
		public override EActorType ActorType
		{
			get
			{
				return EActorType.Enemy;
			}
		}

		/// <summary>
		/// Gets the actor ID.
		/// </summary>
		/// <value>The actor ID.</value>
		public override EActorID ActorID
		{
			get
			{
				return EActorID.Gangreyn;
			}
		}

		/// <summary>
		/// Gets the life points feature.
		/// </summary>
		/// <value>The life points feature.</value>
		public LifePointsFeature LifePointsFeature
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets a value indicating whether
		/// this <see cref="Pankapu.Actor"/> is dead or not.
		/// </summary>
		/// <value><c>true</c> if dead; otherwise, <c>false</c>.</value>
		public override bool IsDead
		{
			get
			{
				return LifePointsFeature.Value <= 0;
			}
		}
		#endregion


		#region UNITY EVENTS
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// This boss is exempt from dizziness while invulnerable.
			InvulnerabilityToDizziness = true;

			LifePointsFeature = new LifePointsFeature(this);
			// One life point per unit.
			LifePointsFeature.Unit = 1;
		}
		#endregion


		#region INITIALIZATION
		protected override void Initialize()
		{
			// A minimum of int.MinValue lets the life points fall as low as the type allows, while
			// IsDead counts any value at or below zero as dead.
			LifePointsFeature.Initialize(10000, int.MinValue, 10000);
		}
		#endregion
	}
}
