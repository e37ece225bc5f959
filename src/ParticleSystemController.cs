/*
 * Groups a set of particle systems so they can be played, stopped, paused and have their emission
 * toggled together, and pauses and resumes them on the game's PauseStart and PauseEnd events while
 * enabled. With AutoDisable, each Run checks whether any system is still alive; when none is, it
 * raises Disabled and deactivates the GameObject.
 */
using System;
using UnityEngine;

namespace Pankapu
{
  [ExecuteInEditMode, RequireComponent(typeof(ParticleSystem))]
  public class ParticleSystemController : GameElement
  {
    public ParticleSystem[] ParticleSystems;
    public bool AutoDisable = true;
    public event EventHandler Disabled;

    protected override void OnEnable()
    {
      base.OnEnable();

      EventDispatcher.Singleton.addEventHandler(EEventType.PauseStart, EventDispatcher.EPriority.Display, this.OnPauseStartEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.PauseEnd,   EventDispatcher.EPriority.Display, this.OnPauseEndEventHandler);
    }

    protected override void OnDisable()
    {
      base.OnDisable();

      EventDispatcher.Singleton.removeEventHandler(EEventType.PauseStart, EventDispatcher.EPriority.Display, this.OnPauseStartEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.PauseEnd,   EventDispatcher.EPriority.Display, this.OnPauseEndEventHandler);
    }

    public override void Run()
    {
      base.Run();

      if (this.AutoDisable)
      {
        // Returns on the first system still alive, so an empty array deactivates on the first Run.
        // Deactivation runs OnDisable, which unregisters the pause handlers.
        for (int i = 0; i < this.ParticleSystems.Length; ++i)
        {
          var particleSystem = this.ParticleSystems[i];
          if (particleSystem.IsAlive())
          {
            return;
          }
        }

        // Disabled fires before SetActive(false), so subscribers see the object while it is still
        // active.
        if (Disabled != null)
        {
          Disabled(this, new EventArgs());
        }
        this.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Write-only: sets emission on every system in the array.
    /// </summary>
    public bool EnableEmission
    {
      set
      {
        for (int i = 0; i < this.ParticleSystems.Length; ++i)
        {
          var particleSystem = this.ParticleSystems[i];
          particleSystem.enableEmission = value;
        }
      }
    }

    public void Pause()
    {
      for (int i = 0; i < this.ParticleSystems.Length; ++i)
      {
        var particleSystem = this.ParticleSystems[i];
        // Only playing systems are paused, and Resume only restarts paused ones, so systems
        // stopped before a pause stay stopped.
        if (particleSystem.isPlaying)
        {
          particleSystem.Pause();
        }
      }
    }

    public void Resume()
    {
      for (int i = 0; i < this.ParticleSystems.Length; ++i)
      {
        var particleSystem = this.ParticleSystems[i];
        if (particleSystem.isPaused)
        {
          particleSystem.Play();
        }
      }
    }

    public void Play()
    {
      for (int i = 0; i < this.ParticleSystems.Length; ++i)
      {
        var particleSystem = this.ParticleSystems[i];
        particleSystem.Play();
      }
    }

    public void Stop()
    {
      for (int i = 0; i < this.ParticleSystems.Length; ++i)
      {
        var particleSystem = this.ParticleSystems[i];
        particleSystem.Stop();
      }
    }

    private void OnPauseStartEventHandler(PankapuEventArgs args)
    {
      this.Pause();
    }

    private void OnPauseEndEventHandler(PankapuEventArgs args)
    {
      this.Resume();
    }
  }
}
