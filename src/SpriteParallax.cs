/*
 * Parallax layer that, after the parallax offset, shifts itself by whole tile sizes on each loop
 * axis so its tiled area keeps covering the main camera's view. The area runs from half a tile
 * before position to m_size minus half a tile after it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
  [RequireComponent(typeof(SpriteRenderer))]
  [ExecuteInEditMode]
  public class SpriteParallax : Parallax
  {
    [SerializeField]    SpriteRenderer          m_renderer;
    [SerializeField]    Vector2                 m_spriteSize;
    [SerializeField]    bool                    m_horizontalLoop;
    [SerializeField]    bool                    m_verticalLoop;
    [SerializeField]    Vector2                 m_size;
    [SerializeField]    Vector2                 m_tiles = Vector2.one;
    [SerializeField]    List<GameObject>        m_childs = new List<GameObject>();

    public SpriteRenderer Renderer
    {
      get
      {
        return m_renderer;
      }

      set
      {
        m_renderer = value;
      }
    }

    public bool VerticalLoop
    {
      get
      {
        return m_verticalLoop;
      }
    }

    public bool HorizontalLoop
    {
      get
      {
        return m_horizontalLoop;
      }
    }

    protected override void Awake()
    {
      base.Awake();
    }

    protected override void UpdatePosition(Vector3 position)
    {
      var cameraHalfHeight = Camera.main.orthographicSize;
      var cameraHalfWidth = cameraHalfHeight * Camera.main.aspect;

      if (this.HorizontalLoop)
      {
        // deltaLeft is the camera's left edge minus the area's left edge. When it is negative, the
        // area is shifted left by enough whole tiles: with a tile of 10, a deltaLeft of -3 moves
        // it 10 and -13 moves it 20.
        var deltaLeft = this.GameCameraTransform.position.x - cameraHalfWidth - (position.x - m_spriteSize.x / 2);

        if (deltaLeft < 0)
        {
          position.x -= (m_spriteSize.x * Mathf.Ceil(Mathf.Abs(deltaLeft) / m_spriteSize.x));
        }
        else
        {
          // Checked only when the left side is covered: a camera right edge beyond the area's
          // right edge shifts the area right with the same whole-tile rounding.
          var deltaRight = this.GameCameraTransform.position.x + cameraHalfWidth - (position.x + (m_size.x - m_spriteSize.x / 2));

          if (deltaRight > 0)
          {
            position.x += (m_spriteSize.x * Mathf.Ceil(deltaRight / m_spriteSize.x));
          }
        }
      }

      if (this.VerticalLoop)
      {
        // Vertical loop uses orthographicSize, the half-height, as the horizontal one uses the
        // half-width.
        var deltaUp = this.GameCameraTransform.position.y - Camera.main.orthographicSize - (position.y - m_spriteSize.y / 2);

        // The same rule applies vertically, with deltaUp comparing the camera's bottom edge to the
        // area's bottom edge.
        if (deltaUp < 0)
        {
          position.y -= (m_spriteSize.y * Mathf.Ceil(Mathf.Abs(deltaUp) / m_spriteSize.y));
        }
        else
        {
          var deltaDown = this.GameCameraTransform.position.y + Camera.main.orthographicSize - (position.y + (m_size.y - m_spriteSize.y / 2));

          if (deltaDown > 0)
          {
            position.y += (m_spriteSize.y * Mathf.Ceil(deltaDown / m_spriteSize.y));
          }
        }
      }

      this.Transform.position = position;
    }
  }
}
