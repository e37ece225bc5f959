/*
 * At Start, insets the RectTransform on each side by the main camera's viewport offset in pixels.
 * For example, x 0.1 at a width of 1000 px gives 100 px left and right.
 */
using UnityEngine;

namespace Pankapu
{
	public class UIContainer : MonoBehaviour
	{
		public RectTransform Transform;

		void Start()
		{
			Resize ();
		}

		void Resize()
		{
			Transform.offsetMax = new Vector2 (-Camera.main.rect.x * Screen.width, -Camera.main.rect.y * Screen.height);
			Transform.offsetMin = new Vector2 (Camera.main.rect.x * Screen.width, Camera.main.rect.y * Screen.height);
		}
	}
}
