/*
 * Provides a lazily found scene instance of the gelath spawner. While G is held, a left click
 * spawns a pair of gelaths at the clicked world position, one of each spawn-from-enemy type.
 */
using UnityEngine;

namespace Pankapu
{
	public class GelathManager : ActorManager
	{
		private static GelathManager s_singleton;

		// Singleton implementation
		public static GelathManager Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = GameObject.FindObjectOfType<GelathManager>();
				}
				
				return s_singleton;
			}
		}
		
		private void Update()
		{
			if (Input.GetKey(KeyCode.G) &&
			    Input.GetMouseButtonDown(0))
			{
				var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				
				Spawn(position, true, ESpawnType.FromEnemy1, true);
				Spawn(position, true, ESpawnType.FromEnemy2, true);
			}
		}
	}
}
