/*
 * A thrown projectile moves by stepwise ballistic integration. Each frame it adds gravity to its
 * velocity and then moves by that velocity, both scaled by frame time. It deactivates itself after
 * Lifespan seconds, or when its trigger touches a collider on one of the obstacle layers.
 */
using UnityEngine;

namespace Pankapu
{
    public class FlyingGelathProjectile : Projectile
    {
        public LayerMask ObstacleLayer;
        public float Lifespan = 5f;
        private Vector3 m_velocity;
        private float m_lifeTimer;

        public float Gravity { get; set; }
        public Vector3 Velocity { get { return m_velocity; } set { m_velocity = value; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Impact only deactivates the object, so the life timer is reset each time it is
            // enabled again.
            m_lifeTimer = 0;
        }

        public override void Run()
        {
            base.Run();

            // Velocity is updated before position, so each frame's move already includes that
            // frame's gravity.
            m_velocity += new Vector3(0, Gravity * Time.deltaTime);

            Position += (m_velocity * Time.deltaTime);

            m_lifeTimer += Time.deltaTime;
            if (m_lifeTimer > Lifespan)
            {
                Impact();
            }
        }

        protected override void Impact()
        {
            gameObject.SetActive(false);
        }

        private void OnTriggerEnter2D(Collider2D otherCollider) 
        {            
            // Contacts during the first 0.1 seconds after enabling are ignored; the mask test
            // checks whether the other object's layer bit is set in ObstacleLayer.
            if (m_lifeTimer > 0.1f && (ObstacleLayer.value & 1 << otherCollider.gameObject.layer) > 0) 
            {
                Impact();
            }    
        }
    }
}
