/*
 * A throwing weapon configures each launched SoushProjectile with the weapon's own position, its
 * owner's facing, and the serialized speed, lifespan and obstacle layers.
 */
using UnityEngine;

namespace Pankapu
{
    public class SoushThrowingWeapon : ThrowingWeapon
    {
        public LayerMask ObstacleLayer;
        public float ProjectileSpeed = 2f;
        public float Lifespan = 5.0f;
        public GameObject FX_StartUp;

        public override void InitializeProjectile(Projectile projectile, float timeElapsedSinceThrow)
        {    
            // Turning the effect off and then on restarts it even when it is still active from the
            // previous throw.
            FX_StartUp.SetActive(false);
            FX_StartUp.SetActive(true);
            SoushProjectile _projectile = projectile as SoushProjectile;
            _projectile.Position = Position;
            _projectile.LookingToTheRight = Owner.LookingToTheRight;
            _projectile.Speed = ProjectileSpeed;
            _projectile.Lifespan = Lifespan;
            _projectile.ObstacleLayer = ObstacleLayer;
        }
    }
}
