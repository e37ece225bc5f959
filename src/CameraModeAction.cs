using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Sets the mode, target and fixed position of the target cameras. There is no camera event
	/// type, so the cameras are changed directly.
	/// </summary>
	public class CameraModeAction : AbstractAction<GameCamera>
	{
		public CameraModeAction (params GameCamera[] targets) : base(targets)
		{
		}
		
		//////////
		// GENERAL
		//////////
		public override EActionType Type {
			get {
				return EActionType.CameraMode;
			}
		}
		
		public override bool IsInstant {
			get {
				return true;
			}
		}
		
		public GameCamera.ECameraType Mode { get; set; }
		
		public GameObject CameraTarget { get; set; }
		
		public Vector2 CameraPosition { get; set; }
		
		//////////
		// START
		//////////
		protected override void StartImpl ()
		{
			base.StartImpl ();
			
			foreach (GameCamera target in Targets) {
				target.CameraType = Mode;
				target.Target = CameraTarget;
				target.FixedPosition = CameraPosition;
			}
		}
	}
}
