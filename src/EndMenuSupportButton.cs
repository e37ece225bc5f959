/*
 * Button whose Use opens a fixed web page through Application.OpenURL.
 */
using UnityEngine;

namespace Pankapu
{
	public class EndMenuSupportButton : MenuButton
	{
		public override void Use()
		{
			Application.OpenURL( "http://www.jalleto.com/alpha-end.html" );
		}
	}
}
