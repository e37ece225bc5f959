using UnityEngine;


namespace Pankapu
{
	/// <summary>
	/// Tyracine's actor class.
	/// </summary>
	public class TyracineActor : Actor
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
				return EActorID.Tyracine;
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

			InvulnerabilityToDizziness = true;

			LifePointsFeature = new LifePointsFeature(this);
		}
		#endregion


		#region INITIALIZATION
		protected override void Initialize()
		{
			// The life points stay between 600 and 900, so the boss cannot reach zero through this
			// feature; reaching 600 triggers the bump.
			LifePointsFeature.Initialize(900, 600, 900);
		}

		protected override void Start()
		{
			base.Start();

			SpawnAction action = new SpawnAction();
			action.Target = this;
			action.SpawnType = ESpawnType.Teleport;
			// Respawns in place with a teleport, so the spawn events and animations run for the
			// scene-placed boss.
			action.Position = Position;

			action.Start();
		}
		#endregion
	}
}
