using Pankapu;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The level's pause menu: a part of GameScene (it is kept across loads) holding the background
	/// and the menu with its Continue and Quit entries, both hidden until the game is paused.
	/// </summary>
	public static partial class Scenes
	{
		static partial void AddPause(LevelParts level)
		{
			// A menu kept from an earlier level stays the one in use (this one destroys itself).
			PauseMenu kept = Object.FindObjectOfType<PauseMenu>();
			level.AddRoot("PauseMenu", go =>
			{
				go.AddComponent<Canvas>();
				PauseMenu pauseMenu = go.AddComponent<PauseMenu>();
				pauseMenu.Background = level.Add("Background", Vector3.zero, background =>
				{
					RawImage image = background.AddComponent<RawImage>();
					image.color = new Color(0f, 0f, 0f, 0.6f);
					image.enabled = false;
				}, go.transform).GetComponent<RawImage>();

				GameObject menuObject = level.Add("PauseMainMenu", Vector3.zero, menu =>
				{
					PauseMainMenu mainMenu = menu.AddComponent<PauseMainMenu>();
					PauseLabel(level, "Title", "PAUSE", menu.transform);
					mainMenu.ContinueButton = PauseButton(level, "Continue", "CONTINUE", menu.transform);
					mainMenu.QuitButton = PauseButton(level, "Quit", "QUIT", menu.transform);
					mainMenu.ButtonsOrder = new[] { mainMenu.ContinueButton, mainMenu.QuitButton };
				}, go.transform);
				menuObject.SetActive(false);
				pauseMenu.PauseMainMenu = menuObject.GetComponent<PauseMainMenu>();
				WirePauseButtons(kept != null ? kept.PauseMainMenu : pauseMenu.PauseMainMenu);
			}, level.GameScene);
		}

		/// <summary>The entries' pointer events, as their EventTriggers call them.</summary>
		private static void WirePauseButtons(PauseMainMenu menu)
		{
			foreach (PauseMainMenuButton button in menu.ButtonsOrder)
			{
				Ui.Wire(button.gameObject, "hover", button.PointerEnter);
				Ui.Wire(button.gameObject, "click", button.PointerClick);
			}
		}

		/// <summary>A Text whose string comes from the Common table when it first shows.</summary>
		private static Text PauseLabel(LevelParts level, string name, string key, Transform parent)
		{
			return level.Add(name, Vector3.zero, go => Localized(go, key), parent).GetComponent<Text>();
		}

		/// <summary>An entry of the menu: its colour tells whether it is selected.</summary>
		private static PauseMainMenuButton PauseButton(LevelParts level, string name, string key, Transform parent)
		{
			Text text = PauseLabel(level, name, key, parent);
			PauseMainMenuButton button = text.gameObject.AddComponent<PauseMainMenuButton>();
			button.Text = text;
			button.OutColor = MenuTextColor;
			button.OverColor = MenuOverColor;
			text.color = MenuTextColor;
			return button;
		}
	}
}
