/*
 * Shrinks the logo to fit screens smaller than 1411 by 916 using the smaller ratio, so 1280 by 720
 * gives 0.786; it never enlarges it.
 */
using UnityEngine;

namespace Pankapu
{
	public class TitleMenuLogo : MonoBehaviour {
		// Update is called once per frame
		void Update () {
			float scaleX = Screen.width / 1411f;
			float scaleY = Screen.height / 916f;

			if( scaleX < 1 || scaleY < 1 )
			{
				float scale = Mathf.Min( scaleX, scaleY );

				Vector3 localScale = new Vector3();
				localScale.x = scale;
				localScale.y = scale;
				localScale.z = 1;
				this.transform.localScale = localScale;
			}
			else
			{
				this.transform.localScale = Vector3.one;
			}
		}
	}
}
