/*
 * Holds the tuning for one weapon as a Unity asset: its aegis type, whether it needs a preparation
 * phase, and which actions that phase and the attack itself lock or are interrupted by. The class
 * has no logic of its own. Subclasses supply the attack list through Combos.
 */
using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// The AbstractWeaponData abstract class.
	/// </summary>
	public abstract class AbstractWeaponData : ScriptableObject
	{
		public EAegisType AegisType;
		public bool SpecialWeapon;
		public bool AirWeapon;

		public bool NeedPreparation;
		public float PreparationDuration = 1;
		public bool PreparationLockMovement;
		public bool PreparationLockJump;
		public bool PreparationLockBlock;
		public bool PreparationLockAttack;
		public bool PreparationLockAttackPreparation;

		public bool AttackLockAttack = true;
		public bool AttackLockAttackPreparation = true;
		public bool AttackLockBlock = true;
		public bool AttackLockDodge = true;
		public bool AttackLockJump = true;
		public bool AttackLockMovement = true;
		public bool AttackLockAegisChange = true;
		public bool AttackCauseInvulnerability;
		public bool AttackCauseInvulnerabilityToDizziness;
		public bool AttackStoppedWhenGrounded;
		public bool AttackInterruptedByAttack = true;
		public bool AttackInterruptedByAttackPreparation = true;
		public bool AttackInterruptedByBlock = true;
		public bool AttackInterruptedByDizziness = true;
		public bool AttackInterruptedByDodge = true;
		public bool AttackInterruptedByJump = true;
		public bool AttackInterruptedByMovement = true;
		public bool AttackDestroyProjectile;
		public bool AttackLockableByAttack = true;
		/// <summary>
		/// Each subclass returns its own serialized array of a concrete attack type. Callers can
		/// therefore read every weapon kind as one list of AbstractAttackInfo.
		/// </summary>
		public abstract AbstractAttackInfo[] Combos { get; }
		public bool ActivateOnAttackStart;

		public bool BraveryCrystalDestructorAnimythGain;

		public bool BraveryCrystalDestructor;
	}
}
