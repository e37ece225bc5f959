/*
 * Binds Body as the animated skeleton in Awake and plays nothing on death; all other behaviour
 * comes from ActorAnimator.
 */
using UnityEngine;
using Spine.Unity;

namespace Pankapu
{
	/// <summary>
	/// Tyracine's animator class.
	/// </summary>
	public class TyracineAnimator : ActorAnimator
	{
		public SkeletonAnimation Body;


		#region UNITY EVENTS

		protected override void Awake()
		{
			base.Awake();

			Skeleton = Body;
		}
		#endregion


		#region ABSTRACT METHODS
		protected override void PlayDeath()
		{
		}
		#endregion
	}
}
