/*
 * Makes a projectile circle its Container with a vertical bob, changing its particle draw order to
 * look like it passes in front of and behind the aegis. OnEnable resets progress and effects, so
 * each activation starts a fresh orbit. Impact swaps the loop for the explosion, and Stop halts
 * the loop particles. After either, Run waits until the particles die and then disables the
 * object. An AttackStart naming this item activates it, while one from the aegis's charged special
 * weapon ends and disables it.
 */
using UnityEngine;

namespace Pankapu
{
    public class FireballSatelliteFXItem : Projectile
    {
        public float PopDuration = 0.5f;

        public GameObject Pop;
        public FireballSatelliteFXItemLoop Loop;
        public GameObject Explosion;
        
        public BraveryAegis Aegis { get; set; }
        public Renderer AegisRenderer { get; set; }
        public Transform Container { get; set; }
        public float Radius { get; set; }
        public float VerticalOffset { get; set; }
        public float VerticalPhaseMultiplier { get; set; }
        public float Speed { get; set; }

        /// <summary>
        /// Set by Impact; switches IsAlive to the explosion particles and freezes movement.
        /// </summary>
        protected bool m_isExploding = false;
        protected ParticleSystem[] m_explosionParticleSystems;
        protected float m_progress;
        /// <summary>
        /// The bob applied last frame, removed before smoothing y so the bob does not compound.
        /// </summary>
        protected float m_verticalOffset;
        protected float m_sinus;
        /// <summary>
        /// Whether the loop is currently drawn above the aegis; the order is rewritten only when
        /// this changes.
        /// </summary>
        protected bool m_frontedParticles;
        protected bool m_isStopped = false;

        /// <summary>
        /// While exploding, alive while any explosion particle system still is; otherwise the loop
        /// decides.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                if (m_isExploding)
                {
                    for (int i = 0; i < m_explosionParticleSystems.Length; i++)
                    {
                        if (m_explosionParticleSystems[i].IsAlive())
                        {
                            return true;
                        }
                    }
                    return false;
                }
                return Loop.IsAlive;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Includes inactive children because Explosion is kept disabled until Impact.
            m_explosionParticleSystems = Explosion.GetComponentsInChildren<ParticleSystem>(true);

        }

        protected override void OnEnable()
        {
            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
            base.OnEnable();

            

            m_progress = 0;
            Loop.gameObject.SetActive(true);
            m_isExploding = false;
            m_isStopped = false;
            Explosion.SetActive(false);
            
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Condition, OnAttackStartEventHandler);
        }

        public void Stop()
        {
            Loop.Stop();
            m_isStopped = true;
        }

        protected override void Impact()
        {
            m_isExploding = true;
            // The explosion copies the loop's local placement so it appears where the fireball
            // was.
            Explosion.transform.localScale = Loop.transform.localScale;
            Explosion.transform.localPosition = Loop.transform.localPosition;
            Explosion.SetActive(true);
            Pop.SetActive(false);
            Loop.gameObject.SetActive(false);
        }

        public override void Run()
        {
            base.Run();
            if (m_isExploding || m_isStopped)
            {
                // Stop the action when the explosion has been done
                if (!IsAlive)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                float previousSinus = m_sinus;

                // Y
                m_progress += Time.deltaTime * Speed;
                // Sine keeps x between Container.x - Radius and Container.x + Radius; with Speed π
                // a full side-to-side cycle takes 2 seconds.
                m_sinus = Mathf.Sin(m_progress);

                Vector3 pos = new Vector3();
                pos.x += Container.position.x + m_sinus * Radius;

                // Moves the unbobbed y toward the container by a fraction of Time.deltaTime * 20;
                // at 0.016 s that closes 32% of the gap, and Lerp caps the fraction at 1.
                pos.y = Mathf.Lerp(transform.position.y - m_verticalOffset, Container.position.y, Time.deltaTime * 20);

                // The bob has amplitude VerticalOffset and runs VerticalPhaseMultiplier times as
                // fast as the horizontal swing.
                m_verticalOffset = Mathf.Sin(m_progress * VerticalPhaseMultiplier) * VerticalOffset;

                pos.y += m_verticalOffset;

                transform.position = pos;

                // Depth effect
                if (m_sinus > previousSinus)
                {
                    if (!m_frontedParticles)
                    {
                        Loop.SortingOrder = AegisRenderer.sortingOrder + 1;
                        m_frontedParticles = true;
                    }
                }
                else
                {
                    if (m_frontedParticles)
                    {
                        Loop.SortingOrder = AegisRenderer.sortingOrder - 1;
                        m_frontedParticles = false;
                    }
                }
            }
        }

        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = (AttackStartEvent)args.Event;

            if (e.Weapon == this)
            {
                Activate();
            }
            // satellite override
            else if (e.Weapon == Aegis.ChargedSpecialWeapon)
            {
                // Another charged attack replaces this satellite, so it is ended and hidden at
                // once.
                EndAttack(false);
                gameObject.SetActive(false);
            }
        }
    }
}
