/*
 * Turns emission of every ParticleSystem on this object on while a listed Spine animation plays
 * and off when it ends, by subscribing to the skeleton's Start and End events in Start; emission
 * starts switched off.
 */
using System;
using UnityEngine;

namespace Pankapu
{
  public class EmissionOnAnimationStart : MonoBehaviour
  {
    public SkeletonAnimation Skeleton;
    public string[] Animations;
    
    ParticleSystem[] m_particleSystems;

    void Start()
    {
      m_particleSystems = GetComponents<ParticleSystem>();
      for (int i = 0; i < m_particleSystems.Length; ++i)
      {
        m_particleSystems[i].enableEmission = false;
      }

      Skeleton.state.Start += OnAnimationStart;
      Skeleton.state.End += OnAnimationEnd;
    }

    void OnAnimationStart(Spine.AnimationState state, int trackIndex)
    {
      // Checks the animation on track 0, whatever trackIndex raised the event, against the
      // Animations names.
      if (Array.IndexOf(Animations, state.GetCurrent(0).Animation.Name) != -1)
      {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
          m_particleSystems[i].enableEmission = true;
        }
      }
    }

    void OnAnimationEnd(Spine.AnimationState state, int trackIndex)
    {
      if (Array.IndexOf(Animations, state.GetCurrent(0).Animation.Name) != -1)
      {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
          m_particleSystems[i].enableEmission = false;
        }
      }
    }

    void Update()
    {

    }
  }
}
