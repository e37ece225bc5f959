using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Ground that reacts to weapon hits aimed at itself; subscription follows enable state.
  /// </summary>
  public abstract class HitableObstacle : Ground
  {
    #region Fields

    public Collider2D Collider;

    #endregion

    #region GameElement overriden methods

    /// <summary>
    /// Called when element or its parent game object is enabled
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();

      EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
    }

    /// <summary>
    /// Called when element or its parent game object is disabled
    /// </summary>
    protected override void OnDisable()
    {
      base.OnDisable();

      EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Condition, OnWeaponHitEventHandler);
    }

    #endregion

    #region Abstract methods

    /// <summary>
    /// Called when object is hit by weapon
    /// </summary>
    /// <param name="e">The weapon hit event</param>
    protected abstract void Hit(WeaponHitEvent e);

    #endregion

    #region Event members

    /// <summary>
    /// Called when a weapon hit event has been raised
    /// </summary>
    /// <param name="args">The event wrapper</param>
    private void OnWeaponHitEventHandler(PankapuEventArgs args)
    {
      // We only want our weapon hit events
      WeaponHitEvent weaponHitEvent = args.Event as WeaponHitEvent;

      // Every obstacle receives every weapon hit, so hits on other targets are filtered out here.
      if (weaponHitEvent.Target == this)
      {
        Hit(weaponHitEvent);
      }
    }

    #endregion
  }
}
