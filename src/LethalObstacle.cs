/*
 * Tracks which movable actors currently overlap this trigger and tells each one to start or stop
 * taking damage from it. Trigger entry and exit keep the list in step with those actors. Disabling
 * the object, or calling StopDamages, ends damage for every tracked actor and empties the list.
 */
using Pankapu.Helper;
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
	public class LethalObstacle : GameElement
	{
    #region Properties
    public bool CauseDeath;
    public int DamagesPerHit = 25;

    #endregion

    #region Fields

    private Collider2D m_test;
    private List<MovableActor> m_actors = new List<MovableActor>();

    #endregion

    #region GameElement methods

    /// <summary>
    /// Called when element or its parent game object is disabled
    /// </summary>
    protected override void OnDisable()
    {
      base.OnDisable();

      StopDamages();
    }

    #endregion

    public void StopDamages()
    {
      for (int i = 0; i < m_actors.Count; ++i)
        m_actors[i].StopLethalObstacleDamages(this);

      // Clearing only after the loop lets every tracked actor be released first; a later exit
      // trigger for one of them then finds nothing to remove.
      m_actors.Clear();
    }


    #region Physic component methods

    private void OnTriggerEnter2D(Collider2D other)
    {
      ActorCollider actorCollider = other.GetComponent<ActorCollider>();

      if (actorCollider && actorCollider.MovableActor && actorCollider.MovableActor.AffectedByLethalObstacles)
      {
        actorCollider.MovableActor.StartLethalObstacleDamages(this);
        m_actors.Add(actorCollider.MovableActor);
      }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
      ActorCollider actorCollider = other.GetComponent<ActorCollider>();

      // Exit applies the same test as entry, so an actor added on entry is the one released here.
      if (actorCollider && actorCollider.MovableActor && actorCollider.MovableActor.AffectedByLethalObstacles)
      {
        actorCollider.MovableActor.StopLethalObstacleDamages(this);
        m_actors.Remove(actorCollider.MovableActor);
      }
    }

    #endregion
  }
}
