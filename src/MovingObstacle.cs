/*
 * Moves an obstacle from StartPosition to EndPosition along an ease-in cubic curve over Duration
 * seconds once Initialize is called, and hurts movable actors that enter its trigger. Run advances
 * the timer each frame and calls the subclass's End when the eased value reaches 1. Callers set
 * the positions and Duration before Initialize, because Run reads them on the next frame.
 */
using Pankapu.Helper;
using UnityEngine;

namespace Pankapu
{
  [RequireComponent(typeof(Collider2D))]
  public abstract class MovingObstacle : GameElement
  {
    #region Properties
    public bool CauseDeath;
    public int Damages = 25;
    public float Duration { get; set; }
    public Vector3 StartPosition { get; set; }
    public Vector2 EndPosition { get; set; }
    public bool IsFalling { get; protected set; }
    #endregion

    #region Fields

    private float m_fallTimer;

    #endregion

    #region Run method

    /// <summary>
    /// Main run method, used for high CPU stuffs
    /// </summary>
    public override void Run()
    {
      base.Run();

      // Movement
      if (IsFalling)
      {
        m_fallTimer += Time.deltaTime;
        float lerpValue = Math.EaseInCubic(m_fallTimer, 0f, 1f, Duration, true);

        Position = Vector3.Lerp(StartPosition, EndPosition, lerpValue);

        if (lerpValue >= 1f)
        {
          IsFalling = false;
          End();
        }
      }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Starting the timer at alreadyElapsedTime lets a late start catch up; for example, 0.25
    /// begins the move 0.25 s in.
    /// </summary>
    public void Initialize(float alreadyElapsedTime)
    {
      m_fallTimer = alreadyElapsedTime;
      IsFalling = true;
    }
    #endregion

    #region Abstract methods

    /// <summary>
    /// Called when the object has reached its end position
    /// </summary>
    protected abstract void End();

    #endregion

    #region Physic component methods

    private void OnTriggerEnter2D(Collider2D other)
    {
      MovableActor movableActor = other.GetComponent<MovableActor>();

      if (movableActor && movableActor.AffectedByLethalObstacles)
      {
        // CauseDeath picks a Divide operation with a modifier of 0; otherwise Damages is applied
        // as an Add of its negation, so 25 becomes -25.
        FeatureChangeAction action = new FeatureChangeAction(movableActor)
        {
          FeatureType = EFeatureType.LifePoints,
          Operation = (CauseDeath) ? EOperationType.Divide : EOperationType.Add,
          BaseModifier = (CauseDeath) ? 0 : -Damages,
          Source = this,
          Reason = EFeatureChangeReason.ObstacleHit
        };

        action.Start();
      }
    }

    #endregion
  }
}
