using Spine;
using UnityEngine;

namespace Pankapu
{
  /// <summary>
  /// Sequenced spikes whose hitbox follows the animation: it turns on when the static-on animation
  /// starts and off when the retract animation starts.
  /// </summary>
  public class SpawningSpikes : SequencerItem
  {
    #region Fields

    public SkeletonAnimation Body;

    public Collider2D Collider2D;

    public LethalObstacle LethalObstacle;

    private bool m_minimized;

    private LethalObstacle m_lethalObstacle;

    #endregion

    #region GameElement methods

    /// <summary>
    /// Called on element creation, before being added to elements list
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      // The Spine state may not exist yet in Awake, so initialization is hooked to its creation as
      // well as run now if the state is already there.
      Body.StateCreated += OnSkeletonStateCreated;

      if (Body.state != null)
        StateInit();

      // Spikes start harmless until their static-on animation begins.
      Collider2D.enabled = false;
    }

    #endregion

    #region SequenceItem overriden methods

    /// <summary>
    /// Called when the spikes has been spawn from sequence, because pop animation cannot be done from Start() nor Awake()
    /// </summary>
    /// <param name="timeElapsed">The spawn animation time elapsed until next state, allow to fit animation to sequence timer</param>
    public override void EnabledFromSequence(float timeElapsed)
    {
      TrackEntry popAnimation = Body.state.SetAnimation(0, "Spike_pop", false);
      // Skipping ahead into the pop animation keeps it in step with the sequencer timer.
      popAnimation.time = timeElapsed;

      Body.state.AddAnimation(0, "Spike_static_on", true, 0f);
    }

    /// <summary>
    /// Called when the spikes has been deactivated from sequence, because depop animation cannot be done from OnDisable() method
    /// </summary>
    /// <param name="timeElapsed">The spawn animation time elapsed until next state, allow to fit animation to sequence timer</param>
    public override void DisabledFromSequence(float timeElapsed)
    {
      TrackEntry popAnimation = Body.state.SetAnimation(0, "Spike_depop", false);
      popAnimation.time = timeElapsed;

      Body.state.AddAnimation(0, "Spike_static_off", true, 0f);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Enable spikes physic component
    /// </summary>
    private void EnableCollider()
    {
      Collider2D.enabled = true;
    }

    /// <summary>
    /// Disable spikes physic component
    /// </summary>
    private void DisableCollider()
    {
      Collider2D.enabled = false;
      // Turning the collider off gives no trigger exit, so actors inside must be released by hand.
      LethalObstacle.StopDamages();
    }

    #endregion

    #region Event methods

    /// <summary>
    /// Called when skeleton state has been created
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="args">The event arguments</param>
    private void OnSkeletonStateCreated(object sender, System.EventArgs args)
    {
      StateInit();
    }

    /// <summary>
    /// Called when stateful body animations has been instanciated
    /// </summary>
    private void StateInit()
    {
      Body.state.AddAnimation(0, "Spike_static_off", true, 0f);

      // The collider is driven by animation start events instead of sequence calls so that damage
      // matches what the player sees.
      Body.state.Start += OnAnimationStartEventHandler;
    }

    /// <summary>
    /// Called when an animation starts
    /// </summary>
    /// <param name="state">The animation state object</param>
    /// <param name="trackIndex">The animation track index</param>
    private void OnAnimationStartEventHandler(Spine.AnimationState state, int trackIndex)
    {
      string animationName = state.GetCurrent(trackIndex).Animation.Name;

      if (animationName == "Spike_static_on")
      {
        EnableCollider();
      }
      else if (animationName == "Spike_depop")
      {
        DisableCollider();
      }
    }

    #endregion
  }
}
