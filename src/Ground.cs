using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Base for walkable surfaces that tracks the actors currently standing on them, so breaking
  /// surfaces can drop those actors.
  /// </summary>
  public class Ground : GameElement
  {
    #region Fields

    /// <summary>
    /// Actors that have this ground as their current one
    /// </summary>
    protected List<Actor> m_actors = new List<Actor>();

    #endregion

    #region GameElement methods

    /// <summary>
    /// Called when element or its parent game object is enabled
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();

      // Indicator priority runs after Condition-priority handlers such as the one in
      // BreakingPlatform.
      EventDispatcher.Singleton.addEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Indicator, OnGroundChangeEventHandler);
    }

    /// <summary>
    /// Called when element or its parent game object is disabled
    /// </summary>
    protected override void OnDisable()
    {
      base.OnDisable();

      EventDispatcher.Singleton.removeEventHandler(EEventType.GroundChange, EventDispatcher.EPriority.Indicator, OnGroundChangeEventHandler);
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

      // Events are matched against this game object, not this component, so NewGround must be that
      // object.
      if (groundChangeEvent.NewGround == this.gameObject)
      {
        // No duplicate check is done; an actor reported twice is listed twice.
        m_actors.Add(groundChangeEvent.Actor);
      }
      else if (groundChangeEvent.PreviousGround == this.gameObject)
      {
        m_actors.Remove(groundChangeEvent.Actor);
      }
    }
    #endregion
  }
}
