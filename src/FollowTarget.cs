using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Runs in edit mode too, so Transform and Target must be assigned even outside play.
	/// </summary>
	[ExecuteInEditMode]
	public class FollowTarget : MonoBehaviour
	{
		public Transform Transform;
		public Transform Target;

		public bool FollowX = true;
		public bool FollowY = true;
		public bool FollowZ = false;

		public Vector3 TargetOffset = new Vector3(0, 0, 0);

		/// <summary>
		/// LateUpdate runs after the target has moved this frame, so the follower does not lag a
		/// frame.
		/// </summary>
		void LateUpdate()
		{
			// The offset applies to the followed axes only; an axis not followed keeps its value.
			this.Transform.position = new Vector3 (this.FollowX ? this.Target.position.x + this.TargetOffset.x : this.Transform.position.x, 
				this.FollowY ? this.Target.position.y + this.TargetOffset.y : this.Transform.position.y, 
				this.FollowZ ? this.Target.position.z + this.TargetOffset.z : this.Transform.position.z);
		}
	}
}
