/*
 * Once the movie texture on VideoRenderer is ready, plays it with its audio clip through
 * AudioSource and rescales the video to the screen aspect. After 20 seconds, loads the
 * MainScreen_Kickstarter scene.
 */
using System.Collections;
using UnityEngine;
using Pankapu;

namespace Pankapu
{
	public class KickstarterEndScreen : MonoBehaviour
	{
		public Transform VideoTransform;
		public Renderer VideoRenderer;
		public AudioSource AudioSource;

		private MovieTexture m_movieTexture;
		private float m_timer;

		private float m_movieUsedRatio = 16f / 9f;

		IEnumerator Start()
		{
			m_movieTexture = (MovieTexture)this.VideoRenderer.material.mainTexture;

			while (!m_movieTexture.isReadyToPlay)
				yield return null;

			this.AudioSource.clip = m_movieTexture.audioClip;
			this.AudioSource.Play ();
			m_movieTexture.Play ();

			UpdateRatio ();
		}

		void UpdateRatio()
		{
			float cameraRatio = (float)Screen.width / (float)Screen.height;
			if (m_movieUsedRatio != cameraRatio) 
			{
				// Scale follows the ratio of screen aspect to movie aspect; for example, a 4:3
				// screen against 16:9 gives 1.333/1.778 = 0.75. Storing the new ratio means a
				// repeat call changes nothing until the screen aspect changes.
				float ratioModifier = cameraRatio / m_movieUsedRatio;
				this.VideoTransform.localScale = new Vector3 (this.VideoTransform.localScale.x * ratioModifier, 
					this.VideoTransform.localScale.y * ratioModifier, 
					this.VideoTransform.localScale.z);

				m_movieUsedRatio = cameraRatio;
			}
		}

		void Update()
		{
			this.m_timer += Time.deltaTime;
			if (this.m_timer > 20) 
			{
				Application.LoadLevel ("MainScreen_Kickstarter");
			}
		}
	}
}
