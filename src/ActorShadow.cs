using UnityEngine;

namespace Pankapu
{
	public class ActorShadow : GameElement
	{
		/// <summary>
		/// The actor used to display shadow.
		/// </summary>
		public Actor Actor;

		/// <summary>
		/// The gravity actor movement behaviour.
		/// </summary>
		public GravityActorMovementBehaviour GravityBehaviour;



		//==============//
		// UNITY EVENTS //
		//==============//
		#region
		/// <summary>
		/// Raises the enable event.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			EventDispatcher.Singleton.addEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Display, OnDespawnStartEventHandler);
		}

		/// <summary>
		/// Raises the disable event.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			EventDispatcher.Singleton.removeEventHandler(EEventType.DespawnStart, EventDispatcher.EPriority.Display, OnDespawnStartEventHandler);
		}

		/// <summary>
		/// Late Logic Update.
		/// </summary>
		public override void LateRun()
		{
			base.LateRun();

			if (GravityBehaviour.GroundProjectionFound)
			{
				Vector3 position = transform.position;
				position.y = GravityBehaviour.GroundProjection;
				transform.position = position;

				float distance = Actor.Position.y - position.y;

				// The shadow shrinks linearly from 0.5 at ground level to 0.2 at 8 units up, then
				// stays at 0.2. Example: at a height of 4 it is 0.35.
				float scale = distance < 8 ? (0.5f - 0.3f * (distance / 8)) : 0.2f;

				transform.localScale = new Vector3(scale, scale, scale);
			}
			else
			{
				// With no ground below, a zero scale hides the shadow without deactivating it.
				transform.localScale = Vector3.zero;
			}
		}
		#endregion


		//================//
		// EVENTS UNIT    //
		//================//
		#region
		private void OnDespawnStartEventHandler(PankapuEventArgs args)
		{
			DespawnStartEvent despawnStartEvent = args.Event as DespawnStartEvent;

			if (despawnStartEvent.Target == Actor && despawnStartEvent.DespawnType == EDespawnType.Death)
			{
				// Only death hides the shadow; other despawns leave it active.
				gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
