using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Ground broken on demand by Break, hidden at once and restored after RespawnTime seconds.
  /// </summary>
  public class InstantBreakingPlatform : Ground
  {
    #region Fields

    public SpriteRenderer SpriteRenderer;
    public float RespawnTime = 5f;
    public Collider2D[] GroundColliders;

    private bool m_respawnTimerEnabled;
    private float m_respawnTimer;

    #endregion

    #region GameElement methods

    /// <summary>
    /// Main run method, used for high CPU stuffs
    /// </summary>
    public override void Run()
    {
      base.Run();

      // Should respawn
      if (m_respawnTimerEnabled)
      {
        m_respawnTimer += Time.deltaTime;

        // Respawn time has been reached
        if (m_respawnTimer >= RespawnTime)
        {
          m_respawnTimerEnabled = false;

          // Reactivate ground and collider
          SpriteRenderer.enabled = true;
          for (int i = 0; i < GroundColliders.Length; i++)
          {
            GroundColliders[i].enabled = true;
          }
        }
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Make the ground break
    /// </summary>
    public void Break()
    {
      // Deactivate ground and collider
      SpriteRenderer.enabled = false;
      for (int i = 0; i < GroundColliders.Length; i++)
      {
        GroundColliders[i].enabled = false;
      }

      // Breaking again while it is already broken restarts the respawn countdown.
      m_respawnTimer = 0f;
      m_respawnTimerEnabled = true;

      // Make actors touching this ground fall
      for (int i = 0; i < m_actors.Count; i++)
      {
        m_actors[i].Ground = null;
      }
    }

    #endregion
  }
}
