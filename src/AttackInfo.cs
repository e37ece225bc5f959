/*
 * Defines per-attack settings and a copy scheme for them. The base Clone asks the subclass for a
 * fresh object through Instantiate and copies the action point fields. Each subclass's Clone
 * override then casts that result to its own type and copies its own fields. Because each
 * Instantiate override returns its own concrete type, the cast in each override succeeds.
 */
using UnityEngine;
using System;

namespace Pankapu
{
	#region Structs

	/// <summary>
	/// AbstractAttackInfo.
	/// </summary>
	[Serializable]
	public abstract class AbstractAttackInfo
	{
		public int ActionPointsCost;
		public int ActionPointsGainOnHit;

		protected abstract AbstractAttackInfo Instantiate();

		/// <summary>
		/// Subclasses must call this first so the shared fields are copied once, onto an object of
		/// the right type.
		/// </summary>
		public virtual AbstractAttackInfo Clone()
		{
			AbstractAttackInfo cloned = this.Instantiate();
			cloned.ActionPointsCost = this.ActionPointsCost;
			cloned.ActionPointsGainOnHit = this.ActionPointsGainOnHit;
			return cloned;
		}
	}

	/// <summary>
	/// AttackInfo.
	/// </summary>
	[Serializable]
	public class AttackInfo : AbstractAttackInfo
	{
		public bool RelativeDamages;
		public float RelativeDamagesValue = 1;
		public int Damages = 1;
		public bool CanHitSameTargetMultipleTimes;
		public float HitDelay;
		public bool HitOnEveryTriggerEnter;
		public bool CauseDizziness;
		public bool CausePushBack;
		public float PushBackDistance;
		public float PushBackDuration = 0.2f;

		public override AbstractAttackInfo Clone()
		{
			AttackInfo cloned = base.Clone() as AttackInfo;
			cloned.RelativeDamages = this.RelativeDamages;
			cloned.RelativeDamagesValue = this.RelativeDamagesValue;
			cloned.Damages = this.Damages;
			cloned.CanHitSameTargetMultipleTimes = this.CanHitSameTargetMultipleTimes;
			cloned.HitDelay = this.HitDelay;
			cloned.HitOnEveryTriggerEnter = this.HitOnEveryTriggerEnter;
			cloned.CauseDizziness = this.CauseDizziness;
			cloned.CausePushBack = this.CausePushBack;
			cloned.PushBackDistance = this.PushBackDistance;
			cloned.PushBackDuration = this.PushBackDuration;
			return cloned;
		}

		protected override AbstractAttackInfo Instantiate()
		{
			return new AttackInfo();
		}
	}

	/// <summary>
	/// ThrowingWeaponAttackInfo.
	/// </summary>
	[Serializable]
	public class ThrowingWeaponAttackInfo : AbstractAttackInfo
	{
		public float[] ThrowTimers = new float[0];

		public override AbstractAttackInfo Clone()
		{
			ThrowingWeaponAttackInfo cloned = base.Clone() as ThrowingWeaponAttackInfo;
			// Allocates a new array instead of sharing the reference, so changing the clone's
			// timers leaves the source untouched. An empty source gives an empty array.
			cloned.ThrowTimers = new float[this.ThrowTimers.Length];

			for (int i = 0; i < this.ThrowTimers.Length; ++i)
			{
				cloned.ThrowTimers[i] = ThrowTimers[i];
			}

			return cloned;
		}

		protected override AbstractAttackInfo Instantiate()
		{
			return new ThrowingWeaponAttackInfo();
		}
	}
	#endregion

}
