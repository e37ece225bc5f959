/*
 * PlayMaker state that builds a CameraModeAction targeting Camera with the chosen Mode.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Pankapu.Playmaker
{
	public class CameraMode : AbstractPlaymakerAction
	{
		public GameCamera Camera;
		public GameCamera.ECameraType Mode;
		public GameObject CameraTarget;
		public Vector2 CameraPosition;
		
		public override IAbstractAction CreateAction ()
		{
			CameraModeAction cameraModeAction = new CameraModeAction ();
			
			cameraModeAction.Targets.Add (Camera);
			cameraModeAction.Mode = Mode;
			cameraModeAction.CameraTarget = CameraTarget;
			// A set CameraTarget wins: its transform position, with z dropped, replaces the
			// CameraPosition field.
			cameraModeAction.CameraPosition = CameraTarget ? (Vector2)CameraTarget.transform.position : CameraPosition;
			
			return cameraModeAction;
		}
	}
}
