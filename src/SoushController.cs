/*
 * Runs the Soush enemy each frame once it has spawned. It blocks when the player comes within a
 * close rectangle. Otherwise it throws when the player is inside a weapon rectangle, or when the
 * enemy is on screen and the player is at an overlapping height, with a random delay between
 * throws. Leaving block range first plays a block-end animation, and the block itself ends only
 * when that animation's end event arrives. Between attacks it turns to face the player.
 */
using UnityEngine;
using Pankapu.Helper;

namespace Pankapu
{
    public class SoushController : ActorController
    {
        public Soush Soush;
        public Rect BlockRange = new Rect(0, 0, 2f, 2f);
        /// <summary>
        /// Given in local space and converted to world space on every frame it is checked.
        /// </summary>
        public Rect WeaponRange = new Rect(4f, 1f, 8f, 2f);
        public float AttackMinDelay = 1.2f;
        public float AttackMaxDelay = 1.5f;
        public SoushAnimator Animator;
        public Renderer Renderer;
        /// <summary>
        /// True from the frame the block-end animation starts until it ends, so the animation is
        /// not restarted on every frame while the player stays out of range.
        /// </summary>
        private bool m_blockEndStarted = false;

        #region Events

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribes to the animator's own event, not the dispatcher, to learn when the
            // block-end animation finishes.
            Animator.AnimationEnded += OnAnimationEndedEventHandler;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Animator.AnimationEnded -= OnAnimationEndedEventHandler;
        }

        #endregion

        private bool m_lastAttackTimerEnabled = false;
        private float m_lastAttackTimer = 0;
        private float m_lastAttackTimerDuration = 0;

        public override void Run()
        {
            base.Run();

            if (m_lastAttackTimerEnabled)
            {
                m_lastAttackTimer += Time.deltaTime;

                // A strict comparison, so the cooldown ends on the first frame its elapsed time
                // goes past the duration.
                if (m_lastAttackTimer > m_lastAttackTimerDuration)
                {
                    m_lastAttackTimerEnabled = false;
                }
            }

            if (Soush.HasSpawned)
            {
                var playerBounds = UnitySingleton<GameManager>.Singleton.Player.BoxCollider.bounds;
                Rect playerRect = new Rect(playerBounds.center.x - (playerBounds.size.x / 2),
                                           playerBounds.center.y - (playerBounds.size.y / 2),
                                           playerBounds.size.x, playerBounds.size.y);

                Rect ourBlockRange = Math.ConvertFromLocalToWorldSpace(m_transform, BlockRange);
                bool doBlock = ourBlockRange.Overlaps(playerRect);
                // Entering block range interrupts any running attack and clears the throw
                // cooldown, so a throw can follow as soon as the block has ended.
                if (doBlock && !Soush.IsBlocking)
                {
                    if (Soush.Weapon.IsAttacking) 
                    {
                        Soush.Weapon.EndAttack(false);
                    }
                    m_lastAttackTimerEnabled = false;
                    Soush.StartBlock();
                }
                else if (!doBlock && Soush.IsBlocking && !m_blockEndStarted)
                {
                    m_blockEndStarted = true;
                    Animator.PlayAnimation("OK_block_end", false, 0f);
                }

                if (!Soush.Weapon.IsAttacking && !Soush.IsBlocking && !m_lastAttackTimerEnabled)
                {
                    Rect ourWeaponRange = Math.ConvertFromLocalToWorldSpace(m_transform, WeaponRange);
                    // Each flag is true when that edge of the player lies strictly inside the
                    // weapon rectangle's vertical span. For example, with a span from 1 to 3, a
                    // player from 0.5 to 2 counts through its top edge. A player taller than the
                    // whole span, with both edges outside, does not count.
                    bool weaponBoundsMinYOverlaps = (playerRect.min.y < ourWeaponRange.max.y && playerRect.min.y > ourWeaponRange.min.y);
                    bool weaponBoundsMaxYOverlaps = (playerRect.max.y < ourWeaponRange.max.y && playerRect.max.y > ourWeaponRange.min.y);
                    bool weaponOverlapsPlayerVertically = weaponBoundsMinYOverlaps || weaponBoundsMaxYOverlaps;
                    // Unity's Renderer.isVisible is true while any camera renders the object, so
                    // on-screen throws only need vertical overlap.
                    if (ourWeaponRange.Overlaps(playerRect) || (Renderer.isVisible && weaponOverlapsPlayerVertically))
                    {
                        Soush.Weapon.Use();
                        m_lastAttackTimerEnabled = true;
                        m_lastAttackTimer = 0;
                        // The delay is drawn from a uniform range; with the defaults it lies
                        // between 1.2 and 1.5 seconds.
                        m_lastAttackTimerDuration = Random.Range(AttackMinDelay, AttackMaxDelay);
                    }
                    if (!Soush.IsBlocking || (Soush.IsBlocking && !doBlock))
                    {
                        // The enemy turns only when the player is strictly on the side it is not
                        // facing; when the x positions are equal, the facing stays as it is.
                        bool playerOnMyLeft = UnitySingleton<GameManager>.Singleton.Player.Position.x < Position.x;
                        bool playerOnMyRight = UnitySingleton<GameManager>.Singleton.Player.Position.x > Position.x;
                        if ((playerOnMyLeft && LookingToTheRight) ||
                            (playerOnMyRight && !LookingToTheRight))
                        {
                            Soush.SetOrientation(!LookingToTheRight);
                        }
                    }
                } 
            }
        }

        private void OnAnimationEndedEventHandler(Spine.AnimationState state, int trackIndex)
        {
            // The block ends here rather than when the player leaves range, so the block-end
            // animation always plays out before EndBlock.
            if (state.GetCurrent(trackIndex).Animation.Name == "OK_block_end")
            {
                m_blockEndStarted = false;
                Soush.EndBlock();
            }
        }
    }
}
