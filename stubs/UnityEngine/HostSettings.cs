// Stand-in for the Unity engine (UnityEngine): host settings for the screen, the resources folder, layers and sprites.
using System;
using System.IO;
using UnityEngine;

namespace EngineHost
{
	public static partial class Host
	{
		/// <summary>
		/// Screen size in pixels, read by Screen.width / Screen.height.
		/// </summary>
		public static int ScreenWidth { get; set; } = 1920;

		public static int ScreenHeight { get; set; } = 1080;

		/// <summary>
		/// Folder Resources.Load reads from.
		/// </summary>
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// Names a layer for LayerMask.NameToLayer (e.g. "Obstacle").
		/// </summary>
		public static void AddLayer(string name, int index)
		{
			LayerMask.AddLayer(name, index);
		}

		/// <summary>
		/// Part of Reset: default screen and resources folder, only the built-in layers, a visible
		/// cursor, empty player preferences and no loaded resources.
		/// </summary>
		static partial void OnReset()
		{
			ScreenWidth = 1920;
			ScreenHeight = 1080;
			ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			LayerMask.ResetLayers();
			Cursor.visible = true;
			PlayerPrefs.Clear();
			Resources.Clear();
		}

		/// <summary>
		/// A sprite of the given pixel rect, pivot at its centre.
		/// </summary>
		public static Sprite CreateSprite(Rect rect, float pixelsPerUnit = 100f)
		{
			return new Sprite { m_rect = rect, m_pixelsPerUnit = pixelsPerUnit };
		}
	}
}
