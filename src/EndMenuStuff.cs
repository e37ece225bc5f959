/*
 * Each frame, shrinks the object when the screen is smaller than 1649x980 in either dimension,
 * using the smaller ratio (1280x720 gives 0.735), and keeps scale 1 otherwise.
 */
using UnityEngine;

namespace Pankapu
{
	public class EndMenuStuff : MonoBehaviour
	{
		void Update()
		{
			float scaleRatioX = Screen.width / 1649.0f;
			float scaleRatioY = Screen.height / 980.0f;

			
			if( scaleRatioX < 1.0f || scaleRatioY < 1.0f )
			{
				float ratio = Mathf.Min( scaleRatioX, scaleRatioY );
				
				Vector3 scale = transform.localScale;
				scale.x = ratio;
				scale.y = ratio;
				transform.localScale = scale;
			}
			else
			{
				transform.localScale = Vector3.one;
			}
		}
	}
}
