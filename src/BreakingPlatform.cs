using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Ground that fades out over BreakTimer seconds after an actor lands on it, then vanishes and
  /// returns after RespawnTimer seconds.
  /// </summary>
  public class BreakingPlatform : Ground
  {
    #region Fields

    public SpriteRenderer SpriteRenderer;
    public Collider2D Collider;
    public float BreakTimer = 1f;
    public float RespawnTimer = 5f;

    private bool m_breakTimerEnabled;
    private float m_breakTimerProgress;

    private bool m_respawnTimerEnabled;
    private float m_respawnTimerProgress;

    #endregion

    #region GameElement methods

    /// <summary>
    /// Called when element or its parent game object is enabled
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();

      EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
    }

    /// <summary>
    /// Called when element or its parent game object is disabled
    /// </summary>
    protected override void OnDisable()
    {
      base.OnDisable();

      EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Condition, OnGroundChangeEventHandler);
    }

    /// <summary>
    /// Main run method, used for high CPU stuffs
    /// </summary>
    public override void Run()
    {
      base.Run();

      if (m_breakTimerEnabled)
      {
        m_breakTimerProgress += Time.deltaTime;
        SpriteRenderer.color = new Color(SpriteRenderer.color.r,
                                          SpriteRenderer.color.g,
                                          SpriteRenderer.color.b,
                                          1f - (m_breakTimerProgress / BreakTimer));

        if (m_breakTimerProgress >= BreakTimer)
        {
          // Tell all current actor on this platform that the ground they were standing on does not exists anymore
          for (int i = 0; i < m_actors.Count; i++)
          {
            // Actors standing on the platform lose their ground so they fall.
            m_actors[i].Ground = null;
          }

          Collider.enabled = false;
          SpriteRenderer.enabled = false;

          m_breakTimerEnabled = false;
          m_respawnTimerEnabled = true;
          m_respawnTimerProgress = 0f;
        }
      }
      else if (m_respawnTimerEnabled)
      {
        m_respawnTimerProgress += Time.deltaTime;

        if (m_respawnTimerProgress > RespawnTimer)
        {
          Collider.enabled = true;
          SpriteRenderer.enabled = true;
          SpriteRenderer.color = new Color(SpriteRenderer.color.r,
                                            SpriteRenderer.color.g,
                                            SpriteRenderer.color.b,
                                            1f);

          m_respawnTimerEnabled = false;
        }
      }
    }

    #endregion

    #region Events methods

    /// <summary>
    /// Called when a ground change event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnGroundChangeEventHandler(PankapuEventArgs args)
    {
      GroundChangeEvent groundChangeEvent = args.Event as GroundChangeEvent;

      // A landing during the fade does not restart the timer.
      if (!m_breakTimerEnabled && groundChangeEvent.NewGround == this.gameObject)
      {
        m_breakTimerEnabled = true;
        m_breakTimerProgress = 0f;
      }
    }
    #endregion
  }
}
