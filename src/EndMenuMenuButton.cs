/*
 * Button whose Use loads the main screen scene by name.
 */
using UnityEngine;

namespace Pankapu
{
	public class EndMenuMenuButton : TitleMenuTextButton
	{
		public override void Use()
		{
			UnityEngine.Application.LoadLevel( "MainScreen_Kickstarter" );
		}
	}
}
