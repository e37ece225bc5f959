/*
 * Shows hit effects when the assigned Player's weapon hits an actor or a hitable obstacle. Awake
 * builds a small pool for blocked hits and, for each BraveryHitFX prefab, a group of four inactive
 * instances. While the component is enabled, the WeaponHit handler picks a random point inside the
 * target's collider bounds. It then either shows a pooled blocked-hit effect there or activates a
 * free instance from a randomly chosen group, trying other groups when one is fully in use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
    public class BraveryAegisDisplay : GameElement
    {
        public Player Player;
        public GameObject[] BraveryHitFX;
        public GameObject HitBlockedFX;

        /// <summary>
        /// m_hits[i] holds four instances of BraveryHitFX[i]; an instance counts as free only while
        /// it is inactive.
        /// </summary>
        private GameObject[][] m_hits;
        /// <summary>
        /// Group indices already tried during the current hit; cleared at each hit and reused so no
        /// list is allocated per hit.
        /// </summary>
        private List<int> m_hitsNotAvailable;
        private GameObjectPool m_hitBlockedFXPool;


        protected override void Awake()
        {
            base.Awake();

            m_hitBlockedFXPool = new GameObjectPool(HitBlockedFX, 1);

            m_hitsNotAvailable = new List<int>();

            m_hits = new GameObject[BraveryHitFX.Length][];
            for (int i = 0; i < m_hits.Length; i++)
            {
                // Four instances per prefab let up to four effects of the same kind play at once.
                GameObject[] hits = new GameObject[4];
                for (int j = 0; j < hits.Length; j++)
                {
                    GameObject hit = Instantiate(BraveryHitFX[i]);
                    hit.SetActive(false);
                    hits[j] = hit;
                }
                m_hits[i] = hits;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent e = args.Event as WeaponHitEvent;

            // Hit from the player's aegis
            if (e.Weapon.Owner == Player)
            {
                // Stays null for any other hit type, so no effect is shown for it.
                Collider2D range = null;
                switch (e.WeaponHitType)
                {
                    case EWeaponHitType.Actor:
                        Actor actor = e.Target as Actor;
                        range = actor.BoxCollider;
                        break;

                    case EWeaponHitType.HitableObstacle:
                        HitableObstacle obstacle = e.Target as HitableObstacle;
                        range = obstacle.Collider;
                        break;
                }

                // Place the hit at a random point within the collider range
                if (range)
                {
                    Bounds rangeBounds = range.bounds;

                    Vector3 boundsSize = rangeBounds.size;
                    Vector2 randomCenter = rangeBounds.center;
                    // Random.value - 0.5 lies in [-0.5, 0.5], so a bounds width of 2 centred at x
                    // = 10 gives an x between 9 and 11.
                    randomCenter.x += boundsSize.x * (Random.value - 0.5f);
                    randomCenter.y += boundsSize.y * (Random.value - 0.5f);

                    // Blocked hits use the pool and return early, so they never take a slot from
                    // m_hits.
                    if (e.IsBlocked)
                    {

                        GameObject hit = m_hitBlockedFXPool.GetObject();

                        hit.SetActive(true);
                        hit.transform.position = randomCenter;
                        hit.transform.rotation = Quaternion.identity;

                        return;
                    }

                    bool free = false;

                    m_hitsNotAvailable.Clear();
                    // Stops once a free instance is found or every group has been tried; if all
                    // instances in all groups are active, the hit shows nothing.
                    while (!free && m_hitsNotAvailable.Count < m_hits.Length)
                    {
                        int i = Random.Range(0, m_hits.Length);
                        // Rerolls until it finds an untried group; this ends because the outer
                        // condition guarantees at least one group is still untried.
                        while (m_hitsNotAvailable.Contains(i))
                        {
                            i = Random.Range(0, m_hits.Length);
                        }
                        foreach (GameObject hit in m_hits[i])
                        {
                            if (!hit.activeSelf)
                            {
                                // Position and rotation are set before activation so the effect
                                // starts at the chosen point.
                                hit.transform.position = randomCenter;
                                hit.transform.rotation = Quaternion.identity;
                                hit.SetActive(true);

                                free = true;

                                break;
                            }
                        }
                        m_hitsNotAvailable.Add(i);
                    }

                }

            }
        }
    }
}
