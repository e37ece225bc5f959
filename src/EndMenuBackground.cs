/*
 * Each frame, scales the object up to cover screens larger than 1920x1080, using the larger of the
 * width and height ratios (3840x1080 gives 2), and resets the scale to 1 otherwise.
 */
using UnityEngine;

namespace Pankapu
{
	public class EndMenuBackground : MonoBehaviour
	{
		void Update()
		{
			float scaleRatioX = Screen.width / 1920.0f;
			float scaleRatioY = Screen.height / 1080.0f;

			
			if( scaleRatioX > 1.0f || scaleRatioY > 1.0f )
			{
				float ratio = Mathf.Max( scaleRatioX, scaleRatioY );
				
				Vector3 scale = transform.localScale;
				scale.x = ratio;
				scale.y = ratio;
				scale.z = 1;
				transform.localScale = scale;
			}
			else
			{
				transform.localScale = Vector3.one;
			}
		}
	}
}
