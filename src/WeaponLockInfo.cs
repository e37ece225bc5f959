/*
 * Ties up to six lock actions on a weapon's owner to one SimpleCondition. Each Lock property, set
 * true, creates its action for Owner.Owner and adds it to the condition's ActionsToThrow; set
 * false, it removes the action and drops the field, and its getter reports whether the field is
 * set. The constructor builds the condition from its type, registers the weapon with
 * attack-related conditions and starts it; Destroy stops the condition and clears it, after which
 * no setter that changes a lock can run.
 */
using UnityEngine;

namespace Pankapu
{
    /// <summary>
    /// Represents all informations during an AbstractWeapon lock.
    /// </summary>
    public class WeaponLockInfo
    {
        #region Fields
        /// <summary>
        /// A field is null exactly while its lock is off; there is no separate flag.
        /// </summary>
        protected LockMovementAction m_lockMovement;
        protected LockJumpAction m_lockJump;
        protected LockBlockAction m_lockBlock;
        protected LockAttackAction m_lockAttack;
        protected LockAttackPreparationAction m_lockAttackPreparation;
        protected LockAegisChangeAction m_lockAegisChange;
        #endregion

        #region Properties
        /// <summary>
        /// The weapon which trigerred the lock.
        /// </summary>
        public AbstractWeapon Owner
        {
            // Owner.Owner, the weapon's own Owner, is the target given to every lock action
            // created below.
            get;
            protected set;
        }
        /// <summary>
        /// Lock the owner's movement?
        /// </summary>
        public bool LockMovement
        {
            get
            {
                return this.m_lockMovement != null;
            }
            set
            {
                // Only a real change acts: true when already locked, or false when already free,
                // does nothing, so an action is never listed twice.
                if (value &&
                    this.m_lockMovement == null)
                {
                    this.m_lockMovement = new LockMovementAction(this.Owner.Owner);
                    // This needs Condition to be set; after Destroy, turning a lock on or off
                    // throws NullReferenceException.
                    this.Condition.ActionsToThrow.Add(this.m_lockMovement);
                }
                else if (!value &&
                    this.m_lockMovement != null)
                {
                    // Unlocking only takes the action out of ActionsToThrow and forgets it; a
                    // later true creates a fresh one.
                    this.Condition.ActionsToThrow.Remove(this.m_lockMovement);
                    this.m_lockMovement = null;
                }
            }
        }
        /// <summary>
        /// Lock the owner's jump?
        /// </summary>
        public bool LockJump
        {
            get
            {
                return this.m_lockJump != null;
            }
            set
            {
                if (value &&
                    this.m_lockJump == null)
                {
                    // Same add-once, remove-once pattern as LockMovement, here with a
                    // LockJumpAction.
                    this.m_lockJump = new LockJumpAction(this.Owner.Owner);
                    this.Condition.ActionsToThrow.Add(this.m_lockJump);
                }
                else if (!value &&
                    this.m_lockJump != null)
                {
                    this.Condition.ActionsToThrow.Remove(this.m_lockJump);
                    this.m_lockJump = null;
                }
            }
        }
        /// <summary>
        /// Lock the owner's block capacity?
        /// </summary>
        public bool LockBlock
        {
            get
            {
                return this.m_lockBlock != null;
            }
            set
            {
                if (value &&
                    this.m_lockBlock == null)
                {
                    // Each lock is independent, so any mix of the six can be on together, each
                    // with its own listed action.
                    this.m_lockBlock = new LockBlockAction(this.Owner.Owner);
                    this.Condition.ActionsToThrow.Add(this.m_lockBlock);
                }
                else if (!value &&
                    this.m_lockBlock != null)
                {
                    this.Condition.ActionsToThrow.Remove(this.m_lockBlock);
                    this.m_lockBlock = null;
                }
            }
        }
        /// <summary>
        /// Lock the owner's attack capacity?
        /// </summary>
        public bool LockAttack
        {
            get
            {
                return this.m_lockAttack != null;
            }
            set
            {
                if (value &&
                    this.m_lockAttack == null)
                {
                    this.m_lockAttack = new LockAttackAction(this.Owner.Owner);
                    this.Condition.ActionsToThrow.Add(this.m_lockAttack);
                }
                else if (!value &&
                    this.m_lockAttack != null)
                {
                    this.Condition.ActionsToThrow.Remove(this.m_lockAttack);
                    this.m_lockAttack = null;
                }
            }
        }
        /// <summary>
        /// Lock the owner's attack preparation capacity?
        /// </summary>
        public bool LockAttackPreparation
        {
            get
            {
                return this.m_lockAttackPreparation != null;
            }
            set
            {
                if (value &&
                    this.m_lockAttackPreparation == null)
                {
                    this.m_lockAttackPreparation = new LockAttackPreparationAction(this.Owner.Owner);
                    this.Condition.ActionsToThrow.Add(this.m_lockAttackPreparation);
                }
                else if (!value &&
                    this.m_lockAttackPreparation != null)
                {
                    this.Condition.ActionsToThrow.Remove(this.m_lockAttackPreparation);
                    this.m_lockAttackPreparation = null;
                }
            }
        }
        /// <summary>
        /// Lock the owner's aegis change capacity?
        /// </summary>
        public bool LockAegisChange
        {
            get
            {
                return this.m_lockAegisChange != null;
            }
            set
            {
                if (value &&
                    this.m_lockAegisChange == null)
                {
                    this.m_lockAegisChange = new LockAegisChangeAction(this.Owner.Owner);
                    this.Condition.ActionsToThrow.Add(this.m_lockAegisChange);
                }
                else if (!value &&
                    this.m_lockAegisChange != null)
                {
                    this.Condition.ActionsToThrow.Remove(this.m_lockAegisChange);
                    this.m_lockAegisChange = null;
                }
            }
        }
        /// <summary>
        /// The condition used to lock.
        /// </summary>
        public SimpleCondition Condition
        {
            // Set by the constructor and cleared to null by Destroy.
            get;
            protected set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize a new instance of type WeaponLockInfo.
        /// </summary>
        /// <param name="owner">The weapon owner.</param>
        /// <param name="conditionType">The type of condition which set off the lock.</param>
        public WeaponLockInfo(AbstractWeapon owner, EConditionType conditionType)
        {
            this.Owner = owner;
            // Factory returns the condition for conditionType; the casts below assume it returns
            // the matching subclass for the two attack types.
            this.Condition = SimpleCondition.Factory(conditionType);

            // Adds itself as target if needed
            switch (conditionType)
            {
                // Attack-related conditions track a list of weapons, so the owning weapon is
                // added; other condition types get no weapon.
                case EConditionType.IsAttacking:
                    IsAttackingCondition attackingCondition = this.Condition as IsAttackingCondition;
                    attackingCondition.Weapons.Add(this.Owner);
                    break;
                case EConditionType.IsPreparingAttack:
                    IsPreparingAttackCondition preparingCondition = this.Condition as IsPreparingAttackCondition;
                    preparingCondition.Weapons.Add(this.Owner);
                    break;
            }

            // Start listening
            this.Condition.Start();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Releases the instance.
        /// </summary>
        public void Destroy()
        {
            // Stopping comes before nulling because only the live reference can be stopped; a
            // second Destroy throws, since Condition is then null.
            this.Condition.Stop();
            this.Condition = null;
        }
        #endregion
    }
}
