using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Class responsible of the actors' pool and spawning.
	/// </summary>
	public class ActorManager : MonoBehaviour
	{
		/// <summary>
		/// The actor model.
		/// </summary>
		public Actor Actor;


		/// <summary>
		/// The Actor pool.
		/// </summary>
		private MonoBehaviourPool<Actor> m_pool;


		//==============//
		// UNITY EVENTS //
		//==============//
		#region
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			m_pool = new MonoBehaviourPool<Actor>(Actor);
		}
		#endregion


		//*******************//
		// INTERFACE METHODS //
		//*******************//
		public Actor Spawn(Vector3 position, bool LookingToTheRight, ESpawnType spawnType, bool warpToGround = true)
		{
			// Reuses a pooled instance; the spawn settings must be set before activation, because
			// activation starts the spawn.
			Actor r_actor = m_pool.GetObject();

			// Configures the actor.
			r_actor.Activator.SpawnPosition = position;
			r_actor.Activator.SpawnType = spawnType;
			r_actor.Activator.WarpToGround = warpToGround;
			// The facing is set on every spawn, so a reused actor does not keep its old direction.
			r_actor.LookingToTheRight = LookingToTheRight;

			// Activates the actor.
			r_actor.gameObject.SetActive(true);

			return r_actor;
		}
	}
}
