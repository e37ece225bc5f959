/*
 * Scales a sprite and centers it on the main orthographic camera on each LateRun so that it covers
 * the view, and can hide it while editing outside play mode.
 */
using UnityEngine;

namespace Pankapu
{
  [ExecuteInEditMode]
  public class FullscreenSprite : GameElement
  {
    public SpriteRenderer Renderer;
    public bool HideInEditor;
    public bool KeepAspectRatio = true;

    protected override void OnEnable()
    {
      // Outside the editor or in play mode the sprite always shows; only an enable at edit time
      // with HideInEditor set hides it and skips base.OnEnable.
      if (!Application.isEditor || Application.isPlaying || !HideInEditor)
      {
        base.OnEnable();
        Renderer.enabled = true;
      }
      else
      {
        Renderer.enabled = false;
      }
    }
    
    protected override void OnDisable()
    {
      base.OnDisable();
      Renderer.enabled = true;
    }

    public override void LateRun()
    {
      base.LateRun();
      this.UpdateDisplay();
    }

    private void UpdateDisplay()
    {
      if (Renderer)
      {
        transform.localScale = Vector3.one;

        var width = Renderer.sprite.bounds.size.x;
        var height = Renderer.sprite.bounds.size.y;
        var ratio = width / height;
        var worldScreenHeight = Camera.main.orthographicSize * 2;
        var worldScreenWidth = worldScreenHeight * Camera.main.aspect;

        var newDimensions = new Vector3();

        // With KeepAspectRatio the larger of the two fit scales is used, so the view is covered
        // and the overflow is cropped: a 17.78x10 view and a 20x10 sprite (ratio 2 > 1.78) scale
        // by height to 1, leaving the sprite 20 units wide.
        if (!KeepAspectRatio)
        {
          newDimensions.x = worldScreenWidth / width;
          newDimensions.y = worldScreenHeight / height;
        }
        else if (ratio > Camera.main.aspect)
        {
          newDimensions.y = worldScreenHeight / height;
          newDimensions.x = worldScreenHeight / height;
        }
        else
        {
          newDimensions.x = worldScreenWidth / width;
          newDimensions.y = worldScreenWidth / width;
        }

        transform.localScale = newDimensions;
        transform.position = new Vector3(
          Camera.main.transform.position.x,
          Camera.main.transform.position.y,
          transform.position.z
        );
      }
    }
  }
}
