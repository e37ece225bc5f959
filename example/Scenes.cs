using System;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The scenes the host can load, by the level names the game loads: each builder creates
	/// what that scene holds, with the game's real components.
	/// </summary>
	public static partial class Scenes
	{
		public const string TitleScene = "MainScreen_Kickstarter";

		public static void RegisterAll()
		{
			Ui.Clear();
			RegisterFrontEnd();
			RegisterLevels();
			RegisterEnemyLevels();
		}

		static partial void RegisterFrontEnd();

		static partial void RegisterLevels();

		static partial void RegisterEnemyLevels();

		/// <summary>A GameObject whose components get their fields before Awake, as a scene gives them.</summary>
		public static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.parent = parent;
			setup(go);
			go.SetActive(true);
			return go;
		}
	}
}
