using Pankapu;
using Pankapu.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// What the level shows over the play: the HUD's life orbs and action point bar, the floating
	/// damage numbers, and how the camera frames the level (its limits, its image effects, and a
	/// fixed view over the pit while the player walks up to it).
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>Life orbs of the HUD: one per 100 life points of the largest life (2400).</summary>
		public const int LifeOrbs = 24;

		/// <summary>Marks along the action point bar.</summary>
		public const int ActionPointDelimiters = 12;

		static partial void AddHud(LevelParts level)
		{
			Transform hud = level.Hud.transform;
			level.Add("LifePoints", Vector3.zero, go =>
			{
				LifePointsDisplay life = go.AddComponent<LifePointsDisplay>();
				life.Items = new RawImage[LifeOrbs];
				for (int i = 0; i < LifeOrbs; i++)
				{
					// The orb sprite sheet holds five frames side by side (empty to full).
					life.Items[i] = level.Add("Orb" + i.ToString("00"), Vector3.zero, orb => orb.AddComponent<RawImage>().uvRect = new Rect(0f, 0f, 0.2f, 1f), go.transform).GetComponent<RawImage>();
				}
			}, hud);
			level.Add("ActionPoints", Vector3.zero, go =>
			{
				ActionPointsDisplay actionPoints = go.AddComponent<ActionPointsDisplay>();
				actionPoints.Bar = level.Add("Bar", Vector3.zero, bar => bar.AddComponent<Image>().material = new Material((Shader)null), go.transform).GetComponent<Image>();
				actionPoints.Border = level.Add("Border", Vector3.zero, border => border.AddComponent<Image>(), go.transform).GetComponent<RectTransform>();
				actionPoints.Delimiters = new GameObject[ActionPointDelimiters];
				for (int i = 0; i < ActionPointDelimiters; i++)
				{
					actionPoints.Delimiters[i] = level.Add("Delimiter" + i.ToString("00"), Vector3.zero, delimiter => delimiter.AddComponent<Image>(), go.transform);
				}
			}, hud);

			AddDamageNumbers(level);
			AddCameraFraming(level);
		}

		/// <summary>The numbers over hit enemies, drawn on a full-screen canvas of their own.</summary>
		private static void AddDamageNumbers(LevelParts level)
		{
			GameObject prefab = LevelParts.Prefab("DamageNumber", go =>
			{
				go.AddComponent<Text>().fontSize = 32;
				go.AddComponent<TextOverlay>().Transform = go.GetComponent<RectTransform>();
			});
			level.AddRoot("DamageNumbers", go =>
			{
				go.AddComponent<Canvas>();
				RectTransform area = go.AddComponent<RectTransform>();
				area.sizeDelta = new Vector2(1920f, 1080f);
				TextOverlayManager manager = go.AddComponent<TextOverlayManager>();
				manager.Transform = area;
				manager.TextOverlayPrefab = prefab.GetComponent<TextOverlay>();
			});
		}

		/// <summary>
		/// The camera shows nothing left of the level (x -14, past the pool over the wall) nor below
		/// the pit's bottom (y -11); walking up to the pit (x 15 to 19.5) holds it still over the
		/// pit, and leaving that zone gives the camera back.
		/// </summary>
		private static void AddCameraFraming(LevelParts level)
		{
			// The image effects are off until a dialog opens.
			level.Camera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
			level.Camera.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().enabled = false;
			level.Camera.LeftLimit = level.Add("CameraLeftLimit", new Vector3(-14f, 0f, 0f), go => { });
			level.Camera.BottomLimit = level.Add("CameraBottomLimit", new Vector3(0f, -11f, 0f), go => { });

			level.Add("CameraZone_Pit", new Vector3(17.25f, 0f, 0f), go =>
			{
				LevelParts.AddStandingTrigger(go, 4.5f, 6f);
				GameCameraTypeTrigger zone = go.AddComponent<GameCameraTypeTrigger>();
				zone.Camera = level.Camera;
				zone.Targets = new System.Collections.Generic.List<Collider2D> { level.Player.GetComponent<BoxCollider2D>() };
				zone.CameraType = GameCamera.ECameraType.Fixed;
				zone.CameraPosition = new Vector2(22f, 1f);
			});
		}
	}
}
