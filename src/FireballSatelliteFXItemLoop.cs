/*
 * Groups the particle systems under this object so they can be treated as one. It reports whether
 * any of them is still alive, stops them all together, and applies one sorting order to every
 * particle renderer. The lists are gathered in Awake, including inactive children. Before Awake,
 * IsAlive returns false and Stop does nothing.
 */
using UnityEngine;

namespace Pankapu
{
    public class FireballSatelliteFXItemLoop : GameElement
    {
        protected ParticleSystem[] m_particleSystems;
        protected ParticleSystemRenderer[] m_renderers;

        public bool IsAlive
        {
            get
            {
                // Null until Awake runs, which is treated as not alive.
                if (m_particleSystems == null)
                {
                    return false;
                }
                for (int i = 0; i < m_particleSystems.Length; i++)
                {
                    if (m_particleSystems[i].IsAlive())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Passing true includes inactive children, so systems that start disabled are also
            // covered.
            m_particleSystems = GetComponentsInChildren<ParticleSystem>(true);
            m_renderers = GetComponentsInChildren<ParticleSystemRenderer>(true);
        }

        public void Stop()
        {
            if (m_particleSystems == null)
            {
                return;
            }
            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                m_particleSystems[i].Stop();
            }
        }

        /// <summary>
        /// Write-only; the same order is set on every particle renderer, as the satellite's depth
        /// effect requires.
        /// </summary>
        public int SortingOrder
        {
            set
            {
                for (int i = 0; i < m_renderers.Length; i++)
                {
                    m_renderers[i].sortingOrder = value;
                }
            }
        }
    }
}
