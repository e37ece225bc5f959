using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Base for pickups; each loot listens to every Loot event and reacts only to the ones that
  /// target itself.
  /// </summary>
  [RequireComponent(typeof(Collider2D))]
  public abstract class Loot : GameElement
  {
    #region Fields

    public Collider2D Collider;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the loot's loot type
    /// </summary>
    public abstract ELootType LootType { get; }

    #endregion

    #region GameElement overriden methods

    /// <summary>
    /// Called on element creation, before being added to elements list
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      // Subscribed in Awake rather than OnEnable, so a deactivated loot still receives its events
      // until it is destroyed.
      EventDispatcher.Singleton.addEventHandler(EEventType.Loot, EventDispatcher.EPriority.Condition, OnLootEventHandler);
    }

    /// <summary>
    /// Called when the behaviour is being destroyed
    /// </summary>
    protected override void OnDestroy()
    {
      base.OnDestroy();

      EventDispatcher.Singleton.removeEventHandler(EEventType.Loot, EventDispatcher.EPriority.Condition, OnLootEventHandler);
    }

    #endregion

    #region Abstract methods

    /// <summary>
    /// Called when the loot has been looted
    /// </summary>
    /// <param name="e">The loot event</param>
    protected abstract void Looted(LootEvent e);

    #endregion

    #region Event handling

    /// <summary>
    /// Called when a loot event is raised
    /// </summary>
    /// <param name="args">The event args</param>
    private void OnLootEventHandler(PankapuEventArgs args)
    {
      LootEvent lootEvent = args.Event as LootEvent;

      if (lootEvent.Loot == this)
      {
        EventDispatcher.EPriority priority = args.Priority;

        if (priority == EventDispatcher.EPriority.Condition)
        {
          // Looted runs before the collider is disabled, so a subclass still sees the collider
          // enabled while it runs.
          Looted(lootEvent);

          // As the collider is not an event sender, it is disabled when a collision occurs
          Collider.enabled = false;
        }
      }
    }

    #endregion
  }
}
