/*
 * Scales the background up to cover screens larger than 1920 by 1080 using the larger ratio, so
 * 2560 by 1080 gives 1.333. Smaller screens keep scale 1.
 */
using UnityEngine;

namespace Pankapu
{
	public class TitleMenuBackground : MonoBehaviour {
		// Update is called once per frame
		void Update()
		{
			float scaleX = Screen.width / 1920f;
			float scaleY = Screen.height / 1080f;

			if( scaleX > 1 || scaleY > 1 )
			{
				float scale = Mathf.Max( scaleX, scaleY );

				var localScale = this.transform.localScale;
				localScale.x = scale;
				localScale.y = scale;
				this.transform.localScale = localScale;
			}
			else
			{
				this.transform.localScale = Vector3.one;
			}
		}
	}
}
