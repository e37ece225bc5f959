using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Spawns pooled falling obstacles at the offsets in SpawnTimers, repeating the whole cycle every
  /// RepeatTimer.
  /// </summary>
  public class MovingObstacleSpawnPoint : GameElement
  {
    #region Fields

    public float InitialDelay;
    /// <summary>
    /// Should be no shorter than the last SpawnTimers entry, otherwise the cycle restarts before
    /// all spawns are done.
    /// </summary>
    public float RepeatTimer = 1f;
    public Vector2 EndPosition = Vector2.down * 5f;
    public float MoveDuration = 1f;
    public float[] SpawnTimers;
    public MovingObstacle Prefab;
    public int BaseItemCount = 1;

    private float m_spawnTimerProgress;
    private float m_nextSpawn;
    private int m_nextSpawnIndex;

    public MonoBehaviourPool<MovingObstacle> m_objectPool;

    private int NextSpawnIndex
    {
      get { return m_nextSpawnIndex; }
      set 
      { 
        // Wraps back to 0 past the last entry; an empty SpawnTimers throws here.
        m_nextSpawnIndex = (value >= SpawnTimers.Length) ? 0 : value;
        m_nextSpawn = SpawnTimers[m_nextSpawnIndex];
      }
    }

    #endregion

    #region GameElement methods

    /// <summary>
    /// Called on element creation, before being added to elements list
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      m_objectPool = new MonoBehaviourPool<MovingObstacle>(Prefab, BaseItemCount, true, null);
      // A negative start value delays the first cycle by InitialDelay seconds.
      m_spawnTimerProgress = -InitialDelay;

      NextSpawnIndex = 0;
    }

    #endregion

    #region Run method

    /// <summary>
    /// Main run method, used for high CPU stuffs
    /// </summary>
    public override void Run()
    {
      base.Run();

      // Spawn is only handled when there is a movement
      if (MoveDuration != 0f)
      {
        m_spawnTimerProgress += Time.deltaTime;

        // Spawn all the objects that have to be spawned right now
        do
        {
          while (m_spawnTimerProgress > m_nextSpawn)
          {
            MovingObstacle newObstacle = m_objectPool.GetObject();
            newObstacle.gameObject.SetActive(true);

            newObstacle.Position = Position;
            newObstacle.StartPosition = Position;
            newObstacle.EndPosition = Position + (Vector3)EndPosition;
            newObstacle.Duration = MoveDuration;

            // Passes the overshoot as the elapsed time; for example, spawning 0.05 s late starts
            // 0.05 s into the move.
            newObstacle.Initialize(m_spawnTimerProgress - m_nextSpawn);

            NextSpawnIndex++;

            // A wrap marks the end of a cycle: its length is removed from the progress so timing
            // stays aligned with the cycle.
            if (NextSpawnIndex == 0)
            {
              m_spawnTimerProgress -= RepeatTimer;

              break;
            }
          }
        }
        while (m_spawnTimerProgress > RepeatTimer);
      }
    }

    #endregion
  }
}
