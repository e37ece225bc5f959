/*
 * Sizes a UI rect once, in Awake, so it covers the whole screen while keeping the aspect ratio of
 * InitialSize. Any overflow goes past one screen edge.
 */
using UnityEngine;

namespace Pankapu
{
	public class FullscreenImage : MonoBehaviour
	{
		public RectTransform Transform;
		public Vector2 InitialSize;
		private float m_ratio;

		#region Methods

		/// <summary>
		/// Awake.
		/// </summary>
		private void Awake()
		{
			this.m_ratio = InitialSize.x / InitialSize.y;
			this.UpdateScale();
		}

		/// <summary>
		/// UpdateScale.
		/// </summary>
		private void UpdateScale()
		{
			float ratio = (float)Screen.width / (float)Screen.height;

			// When the image is wider than the screen, height matches the screen. For example, a
			// 16:9 image on a 1024x768 screen becomes 1365x768.
			if (this.m_ratio > ratio)
			{
				this.Transform.sizeDelta = new Vector2(Screen.height * this.m_ratio, Screen.height);
			}
			else
			{
				this.Transform.sizeDelta = new Vector2(Screen.width, Screen.width / this.m_ratio);
			}
		}
		#endregion Methods
	}
}
