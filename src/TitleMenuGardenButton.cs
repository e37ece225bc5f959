/*
 * Use starts a new game with DataLoader.DebugMode on, stores the level name in Loading.LevelToLoad
 * and loads the Loading scene.
 */
using UnityEngine;

namespace Pankapu
{
	public class TitleMenuGardenButton : TitleMenuTextButton {
		public override void Use()
		{
			DataLoader.DebugMode = true;
			GameDataManager.Singleton.NewGame();
			Loading.LevelToLoad = "CrystalForest_PGW";
			Application.LoadLevel( "Loading" );
		}
	}
}
