/*
 * While its weapon is idle, each frame turns the Slap enemy toward the player and swings when a
 * weapon rectangle around it overlaps the player's collider. There is no cooldown, so a new swing
 * can start on the first frame after the previous attack ends.
 */
using UnityEngine;
using Pankapu.Helper;

namespace Pankapu
{
    public class SlapController : ActorController
    {
        public Slap Slap;
        public Rect WeaponRange = new Rect(0, 0, 2f, 2f);

        public override void Run()
        {
            base.Run();

            // Facing and range are checked only between attacks, so the enemy never turns in the
            // middle of a swing.
            if (!Slap.Weapon.IsAttacking)
            {
                var player = UnitySingleton<GameManager>.Singleton.Player;
                LookingToTheRight = player.Position.x > Position.x;

                Rect ourWeaponRange = Math.ConvertFromLocalToWorldSpace(m_transform, WeaponRange);
                var playerBounds = UnitySingleton<GameManager>.Singleton.Player.BoxCollider.bounds;
                // Bounds center and size become a Rect with its minimum corner at center minus
                // half the size.
                Rect playerRect = new Rect(playerBounds.center.x - (playerBounds.size.x / 2),
                                           playerBounds.center.y - (playerBounds.size.y / 2),
                                           playerBounds.size.x, playerBounds.size.y);

                if (ourWeaponRange.Overlaps(playerRect))
                {
                    Slap.Weapon.Use();
                }
            }
        }
    }
}
