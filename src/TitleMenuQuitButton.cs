/*
 * A title-menu entry whose Use quits the application.
 */
using UnityEngine;

namespace Pankapu
{
	public class TitleMenuQuitButton : TitleMenuTextButton {
		public override void Use()
		{
			Application.Quit();
		}
	}
}
