using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Spawns Target at Position. It lasts until Actor.EndSpawn stops it (after the spawn effect or
	/// the spawn jump); spawns that nothing ends (Instant, Sprint, FromRight, and Respawn/Teleport
	/// of anything but the player) stop by themselves on the next run of the ActionManager.
	/// </summary>
	public class SpawnAction : AbstractAction<GameElement>
	{
		public SpawnAction () : base()
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.Spawn;
			}
		}
		
		public override bool IsInstant {
			get {
				return false;
			}
		}
		
		public Actor Target { get; set; }
		
		// Handlers may change it at Modifier (GameManager does for the player) and then update it
		// here, so the end event carries the spawn type actually used.
		public ESpawnType SpawnType { get; set; }
		
		public Vector3 Position { get; set; }
		
		// Puts the target on the ground found below Position.
		public bool WarpToGround { get; set; }
		
		private SpawnStartEvent m_startEvent;
		
		private bool m_endsByItself;
		
		//////////
		// START
		//////////
		protected override void CreateStartEvents ()
		{
			base.CreateStartEvents ();
			
			m_startEvent = new SpawnStartEvent ();
			m_startEvent.Target = Target;
			m_startEvent.SpawnType = SpawnType;
			m_startEvent.Position = Position;
			StartEvents.Add (m_startEvent);
		}
		
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			// The position of the event is used, since handlers may have moved the spawn (e.g. to
			// a checkpoint); the depth of the target is kept.
			Vector3 position = m_startEvent.Position;
			position.z = Target.Position.z;
			
			if (WarpToGround) {
				// Distance from the target's position to the bottom of its box, so that the box
				// ends up resting on the ground hit right below it. The target's own layer is
				// left out of the ray, so its own colliders are not hit.
				float bottomOffset = Target.BoxCollider.bounds.min.y - Target.Position.y;
				Vector2 origin = new Vector2 (position.x, position.y + bottomOffset);
				RaycastHit2D hit = Physics2D.Raycast (origin, Vector2.down, float.PositiveInfinity, ~(1 << Target.gameObject.layer));
				
				if (hit) {
					position.y = hit.point.y - bottomOffset;
				}
			}
			
			Target.Position = position;
			
			// Only two kinds of spawn are ended by someone else: the player's Respawn and
			// Teleport (PlayerAnimator, after the spawn effect) and the FromEnemy jumps
			// (GelathController). Any other spawn, e.g. the boss's Teleport, has nothing to wait for.
			switch (SpawnType) {
			case ESpawnType.Respawn:
			case ESpawnType.Teleport:
				m_endsByItself = !(Target is Player);
				break;
			case ESpawnType.FromEnemy1:
			case ESpawnType.FromEnemy2:
				m_endsByItself = false;
				break;
			default:
				m_endsByItself = true;
				break;
			}
		}
		
		public override void Run ()
		{
			base.Run ();
			
			if (m_endsByItself)
				Stop ();
		}
		
		//////////
		// STOP
		//////////
		protected override void CreateStopEvents ()
		{
			base.CreateStopEvents ();
			
			SpawnEndEvent spawnEndEvent = new SpawnEndEvent ();
			spawnEndEvent.Target = Target;
			spawnEndEvent.SpawnType = SpawnType;
			StopEvents.Add (spawnEndEvent);
		}
	}
}
