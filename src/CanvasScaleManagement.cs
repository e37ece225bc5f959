/*
 * Sets the CanvasScaler factor once, on Awake, and shrinks the canvas only when the screen is
 * smaller than ShrinkAt on either axis; larger screens keep factor 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
    public class CanvasScaleManagement : MonoBehaviour {
        public CanvasScaler CanvasScaler;

        public Vector2 ShrinkAt = new Vector2(1280.0f, 1024.0f);

        private void Awake()
        {
            this.UpdateScale();
        }

        private void UpdateScale()
        {
            Vector2 scale = new Vector2(Screen.width / ShrinkAt.x, Screen.height / ShrinkAt.y);
            // The smaller ratio wins: a 640x1024 screen against 1280x1024 gives (0.5, 1.0), so the
            // factor is 0.5.
            float newScale = Mathf.Min(scale.x, scale.y);
            if (newScale < 1.0f)
            {
                CanvasScaler.scaleFactor = newScale;
            }
            else
            {
                CanvasScaler.scaleFactor = 1.0f;
            }
        }
    }
}
