/*
 * Use starts a new game and loads the Loading scene for Ch1_00_intro.
 */
using UnityEngine;

namespace Pankapu
{
	public class TitleMenuStartButton : MenuButton {
		public override void Use()
		{
			GameDataManager.Singleton.NewGame();
			Loading.LevelToLoad = "Ch1_00_intro";
			Application.LoadLevel( "Loading" );
		}
	}
}
