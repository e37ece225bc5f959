using Pankapu.Helper;
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Central loop that runs every registered level element and camera each frame, skipping those
  /// whose pause mask overlaps the active pause flags, and keeps level transition state between
  /// scenes.
  /// </summary>
  public class GameManager : UnitySingleton<GameManager>
  {
    #region Fields

    /// <summary>
    /// Bit flags of every pause currently active; several pause types can overlap and each is
    /// cleared on its own.
    /// </summary>
    protected EPauseType m_pauseEnabled;

    #endregion

    #region Properties

    /// <summary>
    /// Determine if game's loop is paused
    /// </summary>
    public bool IsPaused
    {
      // True while any pause flag is set, even if some elements are not affected by it.
      get { return (m_pauseEnabled != EPauseType.None); }
    }

    /// <summary>
    /// Gets all level elements, in order of creation
    /// </summary>
    public List<GameElement> Elements { get; protected set; }

    /// <summary>
    /// Gets the next level to load
    /// </summary>
    public string NextLevel { get; protected set; }

    /// <summary>
    /// Gets the next entry point's identifier
    /// </summary>
    public string EntryPoint { get; protected set; }

    /// <summary>
    /// Gets the reason that led to the end of the last level
    /// </summary>
    public ELevelEndReason LevelEndReason { get; protected set; }

    /// <summary>
    /// Gets the last checkpoint the player activated in this level
    /// </summary>
    public Checkpoint LastCheckPoint { get; protected set; }

    /// <summary>
    /// Gets/Sets the current player
    /// </summary>
    public Player Player { get; set; }

    /// <summary>
    /// Gets all the game cameras
    /// </summary>
    public List<GameCamera> Cameras { get; protected set; }

    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// Called on game object awake is called
    /// </summary>
    public override void AwakeImpl()
    {
      // Init values
      LevelEndReason = ELevelEndReason.EndReached;

      // Filled through creation and destroy events rather than by scanning the scene, so the list
      // order is creation order.
      Elements = new List<GameElement>();
      Cameras  = new List<GameCamera>();

      // Register to events
      EventDispatcher.Singleton.addEventHandler(EEventType.GameElementCreation, EventDispatcher.EPriority.Indicator, OnGameElementCreationEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.GameElementDestroy, EventDispatcher.EPriority.Indicator, OnGameElementDestroyEventHandler);

      EventDispatcher.Singleton.addEventHandler(EEventType.PauseStart, EventDispatcher.EPriority.Indicator, OnPauseStartEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.PauseEnd, EventDispatcher.EPriority.Indicator, OnPauseEndEventHandler);

      // Registered at Condition priority, so the last checkpoint is recorded only while the
      // activation is being validated.
      EventDispatcher.Singleton.addEventHandler(EEventType.CheckpointActivate, EventDispatcher.EPriority.Condition, OnCheckpointActivateEventHandler);

      // Modifier priority lets this handler rewrite the spawn position and type before the spawn
      // is carried out.
      EventDispatcher.Singleton.addEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Modifier, OnSpawnStartEventHandler);

      // The scene load happens at Condition priority, while the data it needs is stored by the
      // LevelEnd handler at Indicator priority.
      EventDispatcher.Singleton.addEventHandler(EEventType.LevelChange, EventDispatcher.EPriority.Condition, OnLevelChangeEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Indicator, OnLevelEndEventHandler);
    }

    /// <summary>
    /// Called when game object is destroyed
    /// </summary>
    private void OnDestroy()
    {
      // Unregister to events
      EventDispatcher.Singleton.removeEventHandler(EEventType.GameElementCreation, EventDispatcher.EPriority.Indicator, OnGameElementCreationEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.GameElementDestroy, EventDispatcher.EPriority.Indicator, OnGameElementDestroyEventHandler);

      EventDispatcher.Singleton.removeEventHandler(EEventType.PauseStart, EventDispatcher.EPriority.Indicator, OnPauseStartEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.PauseEnd, EventDispatcher.EPriority.Indicator, OnPauseEndEventHandler);

      EventDispatcher.Singleton.removeEventHandler(EEventType.CheckpointActivate, EventDispatcher.EPriority.Condition, OnCheckpointActivateEventHandler);

      EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Modifier, OnSpawnStartEventHandler);

      EventDispatcher.Singleton.removeEventHandler(EEventType.LevelChange, EventDispatcher.EPriority.Condition, OnLevelChangeEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.LevelEnd, EventDispatcher.EPriority.Indicator, OnLevelEndEventHandler);
    }

    /// <summary>
    /// Unity's callback called on start method
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Unity's callback called on frame update
    /// </summary>
    private void Update()
    {
      /** By using elements arrays in all run events,
        *  we allow an element to be created during a run, 
        * and because we add it at the end of the array, 
        * it allows that element to be run too, if specified so */
        
      // Elements pre physic calculations
      for (int i = 0; i < Elements.Count; i++)
      {
        // An element runs only when its pause mask shares no bit with the active pauses; for
        // example, a mask of Dialog is skipped during a Dialog pause but keeps running during any
        // other pause type.
        GameElement element = Elements[i];

        if ((element.AffectedByPause & m_pauseEnabled) == EPauseType.None && element.isActiveAndEnabled)
          element.PreRun();
      }

      // Physic calculations
      for (int i = 0; i < Elements.Count; i++)
      {
        // Every phase loops over the whole list before the next phase starts, so all elements
        // finish PreRun before any element starts PhysicRun.
        GameElement element = Elements[i];

        if ((element.AffectedByPause & m_pauseEnabled) == EPauseType.None && element.isActiveAndEnabled)
          element.PhysicRun();
      }

      // Physic late calculations
      for (int i = 0; i < Elements.Count; i++)
      {
        GameElement element = Elements[i];

        if ((element.AffectedByPause & m_pauseEnabled) == EPauseType.None && element.isActiveAndEnabled)
          element.PhysicLateRun();
      }

      // Declaration of movements
      for (int i = 0; i < Elements.Count; i++)
      {
        // Count is read again on each pass, so an element added during a phase also runs in that
        // same phase.
        GameElement element = Elements[i];

        if ((element.AffectedByPause & m_pauseEnabled) == EPauseType.None && element.isActiveAndEnabled)
          element.Run();
      }

      // Actions
      ActionManager.Singleton.Run();
    }

    /// <summary>
    /// Unity's callback called on frame late update, everything has been updated and we need to update visual stuff ^^
    /// </summary>
    private void LateUpdate()
    {
      // Cameras
      for (int i = 0; i < Cameras.Count; i++)
      {
        // Cameras move after every element has finished its movement for the frame, and before the
        // elements' LateRun.
        GameCamera camera = Cameras[i];

        if ((camera.AffectedByPause & m_pauseEnabled) == EPauseType.None && camera.isActiveAndEnabled)
          Cameras[i].UpdatePosition();
      }

      // Elements
      for (int i = 0; i < Elements.Count; i++)
      {
        GameElement element = Elements[i];

        if ((element.AffectedByPause & m_pauseEnabled) == EPauseType.None && element.isActiveAndEnabled)
          element.LateRun();
      }

      // Dialogs
      InGameDialogManager.Singleton.LateRun();
    }

    #endregion

    #region Event Methods

    /// <summary>
    /// Called when game element creation event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    protected void OnGameElementCreationEventHandler(PankapuEventArgs args)
    {
      GameElementCreationEvent gameElementCreationEvent = args.Event as GameElementCreationEvent;
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Indicator)
      {
        // The same element raised twice would be added twice and run twice per phase.
        Elements.Add(gameElementCreationEvent.Element);
      }
    }
    /// <summary>
    /// Called when game element destroy event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    protected void OnGameElementDestroyEventHandler(PankapuEventArgs args)
    {
      GameElementDestroyEvent gameElementDestroyEvent = args.Event as GameElementDestroyEvent;
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Indicator)
      {
        // Remove drops only the first match; an element missing from the list is ignored.
        Elements.Remove(gameElementDestroyEvent.Element);
      }
    }

    /// <summary>
    /// Called when pause start event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnPauseStartEventHandler(PankapuEventArgs args)
    {
      PauseStartEvent pauseStartEvent = args.Event as PauseStartEvent;
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Indicator)
      {
        // Adds this pause type's bits to the active set.
        m_pauseEnabled |= pauseStartEvent.PauseType;
      }
    }
    /// <summary>
    /// Called when pause end event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnPauseEndEventHandler(PankapuEventArgs args)
    {
      PauseEndEvent pauseEndEvent = args.Event as PauseEndEvent;
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Indicator)
      {
        // Clears only this pause type's bits, so other pauses stay active.
        m_pauseEnabled = (m_pauseEnabled & ~pauseEndEvent.PauseType);
      }
    }

    /// <summary>
    /// Called when checkpoint activate event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnCheckpointActivateEventHandler(PankapuEventArgs args)
    {
      CheckpointActivateEvent checkpointActivateEvent = args.Event as CheckpointActivateEvent;
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Condition)
      {
        LastCheckPoint = checkpointActivateEvent.Checkpoint;
      }
    }

    /// <summary>
    /// Called when spawn start event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnSpawnStartEventHandler(PankapuEventArgs args)
    {
      SpawnStartEvent spawnStartEvent = args.Event as SpawnStartEvent;

      // Only the current player's spawn is redirected to a checkpoint; other actors keep their own
      // spawn data.
      if (spawnStartEvent.Target == UnitySingleton<GameManager>.Singleton.Player)
      {
        EventDispatcher.EPriority priority = args.Priority;

        // Properties writing
        if (priority == EventDispatcher.EPriority.Modifier)
        {
          // Try to find a matching entry point, else, find the default one
          Checkpoint checkpointToActivate = null;
          Checkpoint defaultCheckpoint  = null;

          // When several checkpoints match, the last one found wins, and the order of
          // FindObjectsOfType is not guaranteed.
          Checkpoint[] allCheckpoints = GameObject.FindObjectsOfType<Checkpoint>();

          for (int i = 0; i < allCheckpoints.Length; i++)
          {
            // Find by entry point
            if (allCheckpoints[i].Identifier == EntryPoint)
            {
              checkpointToActivate = allCheckpoints[i];
            }

            // Get the first default we can find
            if (allCheckpoints[i].Default)
            {
              defaultCheckpoint = allCheckpoints[i];
            }
          }

          if (checkpointToActivate == null)
          {
            checkpointToActivate = defaultCheckpoint;
          }

          // A level with no checkpoint matching EntryPoint and no default keeps the spawn as asked.
          if (checkpointToActivate == null)
          {
            return;
          }

          // Player spawns with a sprint if last level end was not due to player death
          spawnStartEvent.SpawnType = (LevelEndReason == ELevelEndReason.EndReached) ? ESpawnType.Sprint : checkpointToActivate.SpawnType;
          spawnStartEvent.Position  = checkpointToActivate.Position;

          // The action is updated too, because it was built before this handler changed the spawn
          // type.
          SpawnAction spawnAction = spawnStartEvent.Action as SpawnAction;
          spawnAction.SpawnType = spawnStartEvent.SpawnType;
        }
      }
    }

    /// <summary>
    /// Called when level change event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnLevelChangeEventHandler(PankapuEventArgs args)
    {
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Condition)
      {
        // The target level goes through the static Loading field, because Loading is the scene
        // actually loaded next.
        Loading.LevelToLoad = UnitySingleton<GameManager>.Singleton.NextLevel;
        Application.LoadLevel("Loading");
      }
    }

    /// <summary>
    /// Called when level end event is raised
    /// </summary>
    /// <param name="args">The event args wrapper</param>
    private void OnLevelEndEventHandler(PankapuEventArgs args)
    {
      EventDispatcher.EPriority priority = args.Priority;

      if (priority == EventDispatcher.EPriority.Indicator)
      {
        LevelEndEvent levelEndEvent = args.Event as LevelEndEvent;

        // Stored here and read by the handlers that run on the next level's spawn and on the level
        // change.
        NextLevel = levelEndEvent.NextScene;
        EntryPoint = levelEndEvent.EntryPoint;
        LevelEndReason = levelEndEvent.Reason;
      }
    }

    #endregion
  }
}
