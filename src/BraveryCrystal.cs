using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Obstacle that explodes only when hit by a weapon marked as a crystal destructor, and blocks
  /// the hit of any other weapon.
  /// </summary>
  public class BraveryCrystal : HitableObstacle
  {
    #region Fields

    public SpriteRenderer Renderer;

    public ParticleSystemController Explosion;

    public AudioClip ExplosionSound;

    protected float m_disableRendererTimer;
    protected bool m_disableRendererTimerEnabled;

    #endregion

    #region GameElement overriden methods

    /// <summary>
    /// Called when element or its parent game object is enabled
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();

      // Modifier priority is used so the hit can be marked blocked before the Condition-phase Hit
      // runs.
      EventDispatcher.Singleton.addEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);

      // Explosion events
      Explosion.Disabled += OnExplosionDisabledEventHandler;
    }

    /// <summary>
    /// Called when element or its parent game object is disabled
    /// </summary>
    protected override void OnDisable()
    {
      base.OnDisable();

      EventDispatcher.Singleton.removeEventHandler(EEventType.WeaponHit, EventDispatcher.EPriority.Modifier, OnWeaponHitEventHandler);

      // Explosion events
      Explosion.Disabled -= OnExplosionDisabledEventHandler;
    }

    /// <summary>
    /// Main run method, used for high CPU stuffs
    /// </summary>
    public override void Run()
    {
      base.Run();

      if (m_disableRendererTimerEnabled)
      {
        m_disableRendererTimer += Time.deltaTime;

        // The sprite stays visible for 0.2 seconds after the hit so the explosion covers its
        // disappearance.
        if (m_disableRendererTimer > 0.2f)
        {
          Renderer.enabled = false;
          m_disableRendererTimerEnabled = false;
        }
      }
    }

    #endregion

    #region HitableObstacle overriden methods

    /// <summary>
    /// Called when object is hit by weapon
    /// </summary>
    /// <param name="e">The weapon hit event</param>
    protected override void Hit(WeaponHitEvent e)
    {
      if (e.Weapon.BraveryCrystalDestructor)
      {
        for (int i = 0; i < m_actors.Count; i++)
        {
          // Actors standing on the crystal lose their ground so they fall once the collider is
          // off.
          m_actors[i].Ground = null;
        }

        m_disableRendererTimer = 0f;
        m_disableRendererTimerEnabled = true;

        Collider.enabled = false;

        Explosion.gameObject.SetActive(true);

        SoundFXPlayer.Singleton.Play(ExplosionSound, 0f, 1f, false);
      }
    }

    #endregion

    #region Event method

    /// <summary>
    /// Called when a weapon hit event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnWeaponHitEventHandler(PankapuEventArgs args)
    {
      // Should only be called when the weapon cannot be destroyed
      WeaponHitEvent weaponHitEvent = args.Event as WeaponHitEvent;

      if (weaponHitEvent.Target == this && !weaponHitEvent.Weapon.BraveryCrystalDestructor)
      {
        weaponHitEvent.IsBlocked = true;
      }
    }

    /// <summary>
    /// Called when explosion fx is disabled
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void OnExplosionDisabledEventHandler(object sender, System.EventArgs e)
    {
      // The crystal is deactivated only after its explosion effect has ended, since deactivating
      // it earlier would stop the effect.
      this.gameObject.SetActive(false);
    }
    #endregion
  }
}
