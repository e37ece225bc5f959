/*
 * Switches a GameCamera to this trigger's mode, target and fixed position while any listed
 * collider is inside the trigger. When the last one leaves, the saved settings are restored if
 * ResetOnExit is set. Entries are counted per trigger event, so a collider that enters twice must
 * leave twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Pankapu;

namespace Pankapu
{
  [RequireComponent(typeof(Collider2D))]
  public class GameCameraTypeTrigger : MonoBehaviour
  {
    public List<Collider2D>     Targets;
    public bool                 ResetOnExit = true;
    public GameCamera           Camera;
    public GameCamera.ECameraType CameraType;
    public GameObject           CameraTarget;
    public Vector2              CameraPosition;

    bool                        m_isActive;
    GameCamera.ECameraType        m_previousCameraType;
    GameObject                  m_previousCameraTarget;
    Vector2                     m_previousCameraPosition;

    List<Collider2D>   m_collidersInside = new List<Collider2D>();

    void OnTriggerEnter2D(Collider2D other)
    {
      if (Targets.Contains(other))
      {
        m_collidersInside.Add(other);

        this.CheckColliders();
      }
    }

    void OnTriggerExit2D(Collider2D other)
    {
      if (Targets.Contains(other))
      {
        m_collidersInside.Remove(other);

        this.CheckColliders();
      }
    }

    void CheckColliders()
    {
      // Active if we are in
      if (m_collidersInside.Count > 0)
      {
        this.Activate();
      }
      else
      {
        this.Desactivate();
      }
    }

    void Activate()
    {
      // Saves the camera's settings only on the first activation, so re-entries don't overwrite
      // the values to restore. FixedPosition takes CameraTarget's position at this moment, or
      // CameraPosition when there is no target.
      if (!m_isActive)
      {
        m_previousCameraType = Camera.CameraType;
        m_previousCameraTarget = Camera.Target;
        m_previousCameraPosition = Camera.FixedPosition;

        Camera.CameraType = CameraType;
        Camera.Target = CameraTarget;
        Camera.FixedPosition = CameraTarget ? (Vector2)CameraTarget.transform.position : CameraPosition;

        m_isActive = true;
      }
    }

    void Desactivate()
    {
      if (m_isActive)
      {
        m_isActive = false;

        // Without ResetOnExit the camera keeps this trigger's settings and the saved values are
        // dropped.
        if (ResetOnExit)
        {
          Camera.CameraType = m_previousCameraType;
          Camera.Target = m_previousCameraTarget;
          Camera.FixedPosition = m_previousCameraPosition;
        }
      }
    }
  }
}
