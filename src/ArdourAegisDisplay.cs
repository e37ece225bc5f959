/*
 * Shows the visual effects of the player's Ardour aegis, driven entirely by dispatcher events at
 * Display priority. Awake prepares a pool for blocked-hit effects and four hidden copies of each
 * HitFX prefab. An attack start by the aegis's base weapon lights the bow effects for that combo
 * step on the side the player faces. A dodge start by the player lights a pair of dodge effects. A
 * hit by any of the player's weapons on an Actor places one effect at a random point inside the
 * target's collider bounds, from the blocked pool or from the hidden copies.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pankapu
{
    public class ArdourAegisDisplay : GameElement
    {
        public Player Player = null;
        public Aegis ArdourAegis = null;
        public GameObject DodgeToLeftFX = null;
        public GameObject DodgeToLeftStopFX = null;
        public GameObject DodgeToRightFX = null;
        public GameObject DodgeToRightStopFX = null;
        public GameObject BowFirstAttackLeftFX = null;
        public GameObject BowFirstAttackLeftSmokeFX = null;
        public GameObject BowFirstAttackRightFX = null;
        public GameObject BowFirstAttackRightSmokeFX = null;
        public GameObject BowSecondAttackLeftFX = null;
        public GameObject BowSecondAttackRightFX = null;
        public GameObject BowThirdAttackLeftFX = null;
        public GameObject BowThirdAttackRightFX = null;
        public GameObject BowThirdAttackLandingLeftFX = null;
        public GameObject BowThirdAttackLandingRightFX = null;
        public GameObject[] HitFX = null;
        public GameObject HitBlockedFX = null;

        /// <summary>
        /// m_hits[i] holds the copies of HitFX[i]; a copy counts as free while it is inactive.
        /// </summary>
        private GameObject[][] m_hits = null;
        /// <summary>
        /// Scratch list reused on every hit to record which prefab indices have been tried, so no
        /// list is allocated per hit.
        /// </summary>
        private List<int> m_hitsNotAvailable = null;
        private GameObjectPool m_hitBlockedFXPool = null;

        protected override void Awake()
        {
            base.Awake();
            
            m_hitBlockedFXPool = new GameObjectPool(HitBlockedFX, 1, true);
            m_hitsNotAvailable = new List<int>();
            m_hits = new GameObject[HitFX.Length][];
            for (int i = 0; i < m_hits.Length; i++)
            {
                // Four copies per prefab, so at most four of the same prefab can show at once
                // before another prefab has to be used.
                GameObject[] hits = new GameObject[4];
                for (int j = 0; j < hits.Length; j++)
                {
                    GameObject go = Instantiate(HitFX[i]);
                    go.SetActive(false);
                    hits[j] = go;
                }
                m_hits[i] = hits;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventDispatcher.Singleton.addEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Display, OnDodgeStartEventHandler);
            EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventDispatcher.Singleton.removeEventHandler(EEventType.AttackStart, EventDispatcher.EPriority.Display, OnAttackStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, EventDispatcher.EPriority.Display, OnDodgeStartEventHandler);
            EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Display, OnWeaponHitEventHandler);
        }

        #region EventHandler
        private void OnAttackStartEventHandler(PankapuEventArgs args)
        {
            AttackStartEvent e = args.Event as AttackStartEvent;
            // Compared by reference with the aegis's base weapon, so attacks of the other weapon
            // slots show nothing here; only combo steps 0, 1 and 2 have effects, and any other
            // step lights none.
            if (e.Weapon == ArdourAegis.BaseWeapon)
            {
                if (Player.LookingToTheRight)
                {
                    switch (e.Combo)
                    {
                        case 0:
                            BowFirstAttackRightFX.SetActive(true);
                            BowFirstAttackRightSmokeFX.SetActive(true);
                            break;
                        case 1:
                            BowSecondAttackRightFX.SetActive(true);
                            break;
                        case 2:
                            BowThirdAttackRightFX.SetActive(true);
                            BowThirdAttackLandingRightFX.SetActive(true);
                            break;
                    }
                }
                else
                {
                    switch (e.Combo)
                    {
                        case 0:
                            BowFirstAttackLeftFX.SetActive(true);
                            BowFirstAttackLeftSmokeFX.SetActive(true);
                            break;
                        case 1:
                            BowSecondAttackLeftFX.SetActive(true);
                            break;
                        case 2:
                            BowThirdAttackLeftFX.SetActive(true);
                            BowThirdAttackLandingLeftFX.SetActive(true);
                            break;
                    }
                }
            }
        }

        private void OnDodgeStartEventHandler(PankapuEventArgs args)
        {
            DodgeStartEvent e = args.Event as DodgeStartEvent;
            if (e.Actor == Player)
            {
                // Facing right lights the "ToLeft" pair and facing left the "ToRight" pair, so the
                // effects chosen are those named for the side opposite the facing.
                if (Player.LookingToTheRight)
                {
                    DodgeToLeftFX.SetActive(true);
                    DodgeToLeftStopFX.SetActive(true);
                }
                else
                {
                    DodgeToRightFX.SetActive(true);
                    DodgeToRightStopFX.SetActive(true);
                }
            }
        }

        private void OnWeaponHitEventHandler(PankapuEventArgs args)
        {
            WeaponHitEvent e = args.Event as WeaponHitEvent;
            // Only hits dealt by this player's weapons are shown, and only when the target is an
            // Actor; other targets get no effect.
            if (e.Weapon.Owner == Player)
            {
                Actor target = e.Target as Actor;
                if (target != null)
                {
                    Bounds bounds = target.BoxCollider.bounds;
                    Vector3 size = bounds.size;
                    // Assigning a Vector3 to a Vector2 drops z, so the effects are placed at z 0.
                    Vector2 pos = bounds.center;
                    // Random.value minus 0.5 lies in -0.5 to 0.5, so the point stays inside the
                    // bounds: centre x 10, width 2 and a roll of 0.75 give x 10 + 2 × 0.25 = 10.5.
                    pos.x += size.x*(Random.value-0.5f);
                    pos.y += size.y*(Random.value-0.5f);
                    if (e.IsBlocked)
                    {
                        GameObject go = m_hitBlockedFXPool.GetObject();
                        go.SetActive(true);
                        go.transform.position = pos;
                        go.transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        // Tries random prefab indices not yet tried and uses the first inactive
                        // copy of that prefab; when all four copies are busy the index is marked
                        // tried and another is drawn. With three prefabs, if index 1 is full it is
                        // marked, a later roll of 1 is redrawn, and index 2 with a free copy ends
                        // the search. When every prefab is full the loop ends and no effect
                        // appears.
                        bool stop = false;
                        m_hitsNotAvailable.Clear();
                        while (!stop && m_hitsNotAvailable.Count < m_hits.Length)
                        {
                            int random = Random.Range(0, m_hits.Length);
                            // Redraws until it hits an untried index; the outer condition
                            // guarantees at least one untried index remains, so this ends.
                            while (m_hitsNotAvailable.Contains(random))
                            {
                                random = Random.Range(0, m_hits.Length);
                            }
                            GameObject[] gameObjects = m_hits[random];
                            foreach (GameObject go in gameObjects)
                            {
                                if (!go.activeSelf)
                                {
                                    // Position and rotation are set before activation, so the
                                    // effect starts at the hit point.
                                    go.transform.position = pos;
                                    go.transform.rotation = Quaternion.identity;
                                    go.SetActive(true);
                                    stop = true;
                                    break;
                                }
                            }
                            // Recorded even after a success; the loop then exits through stop.
                            m_hitsNotAvailable.Add(random);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
