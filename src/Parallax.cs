/*
 * Moves a layer on each LateRun by the camera's movement since the last frame times SpeedRatio
 * minus 1. A ratio of 1 leaves the layer fixed in the world, 0 makes it follow the camera fully,
 * and 0.5 moves it half as far, e.g. a camera move of +2 gives a layer move of +1.
 */
using UnityEngine;

namespace Pankapu
{
  [ExecuteInEditMode]
  public class Parallax : GameElement
  {
    public GameCamera       GameCamera;
    public Transform        GameCameraTransform;
    public Transform        Transform;

    public Vector2          SpeedRatio          = Vector2.one;

    Vector2                 m_positionMultiplier;
    Vector2                 m_previousCameraPosition;

    protected override void Awake()
    {
      base.Awake();

      m_previousCameraPosition = Camera.main.transform.position;
      // Computed once here, so later changes to SpeedRatio have no effect.
      m_positionMultiplier = new Vector2(this.SpeedRatio.x - 1, this.SpeedRatio.y - 1);
    }

    public override void LateRun()
    {
      base.LateRun();
      this.ComputePosition();
    }

    public void ComputePosition()
    {
      var position = this.Transform.position;
      position.x += ((m_previousCameraPosition.x - this.GameCameraTransform.position.x) * m_positionMultiplier.x);
      position.y += ((m_previousCameraPosition.y - this.GameCameraTransform.position.y) * m_positionMultiplier.y);

      this.UpdatePosition(position);

      m_previousCameraPosition = this.GameCameraTransform.position;
    }

    protected virtual void UpdatePosition(Vector3 position)
    {
      this.Transform.position = position;
    }
  }
}
