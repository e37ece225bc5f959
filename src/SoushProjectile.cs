/*
 * A projectile moves horizontally at a constant Speed in the facing direction set at launch, with
 * no vertical motion. After Lifespan seconds it stops and sets the animator's "impact" flag.
 * OnImpactAnimationEnded deactivates it, and OnEnable resets the timer and the alive flag whenever
 * the object is enabled again.
 */
using UnityEngine;

namespace Pankapu
{
    public class SoushProjectile : Projectile
    {
        public Animator Animator;
        private float m_lifeTimer = 0;
        /// <summary>
        /// Run moves the projectile only while this is true; Impact clears it, so the projectile
        /// holds still while the impact animation plays.
        /// </summary>
        private bool m_isAlive = false;

        public float Speed { get; set; }
        public float Lifespan { get; set; }
        public LayerMask ObstacleLayer { get; set; }

        protected override void OnEnable() 
        {
            base.OnEnable();
            m_lifeTimer = 0;
            m_isAlive = true;
        }

        public override void Run()
        {
            base.Run();
            if (m_isAlive)
            {
                Vector3 newPosition = Position;
                // Speed is a magnitude, and facing supplies the sign: a speed of 2 facing left
                // moves the projectile by -2 units per second.
                float xSpeed = LookingToTheRight ? Speed : -Speed;
                newPosition.x += xSpeed * Time.deltaTime;
                Position = newPosition;

                m_lifeTimer += Time.deltaTime;
                if (m_lifeTimer > Lifespan)
                {
                    Impact();
                }
            }
        }

        protected override void Impact()
        {
            m_isAlive = false;
            Animator.SetBool("impact", true);
        }

        /// <summary>
        /// Not called from within this class; this is the only place the projectile deactivates
        /// itself after an impact.
        /// </summary>
        private void OnImpactAnimationEnded()
        {
            Animator.SetBool("impact", true);
            gameObject.SetActive(false);
        }
    }
}
