using UnityEngine;

namespace Pankapu
{
    // Hides the UI Canvas in Edit mode so that it doesn't obscure the editor.
    [ExecuteInEditMode]
    public class CanvasController : MonoBehaviour
    {
        public GameObject Canvas;
        private void OnEnable()
        {
            // Hidden only in the editor outside play mode; builds and play mode always show it.
            Canvas.SetActive(!Application.isEditor || Application.isPlaying);
        }
        private void OnDisable()
        {
            // Restores visibility so a disabled controller never leaves the canvas hidden.
            Canvas.SetActive(true);
        }
    }
}
