/*
 * On start, destroys the music player and game scene singletons when their flags are set and they
 * exist. It then destroys its own game object.
 */
using UnityEngine;
using NSConstants;

namespace Pankapu {
	public class DestroySingleton : MonoBehaviour 
	{
		public bool DestroyMusicPlayer;
		public bool DestroyGameScene;
		// Use this for initialization
		void Start () 
		{
			if (this.DestroyMusicPlayer && MusicPlayer.Singleton != null)
			{
				GameObject.Destroy(MusicPlayer.Singleton.gameObject);
			}
			if (this.DestroyGameScene && GameScene.Singleton != null)
			{
				GameObject.Destroy(GameScene.Singleton.gameObject);
			}
			GameObject.Destroy(this.gameObject);

		}
	}
}
