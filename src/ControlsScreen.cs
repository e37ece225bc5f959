using UnityEngine;

namespace Pankapu
{
	/// <summary>
	/// Shows the controls until Validate: then back to the title, or on into the game after a new game.
	/// </summary>
	public class ControlsScreen : MonoBehaviour
	{
		/// <summary>
		/// Set by TitleMenu: true from the Controls button, false after Play (the new game is already made).
		/// </summary>
		public static bool GoBackToMainScreen;

		void Update()
		{
			if (Input.GetButtonDown("Validate"))
			{
				if (GoBackToMainScreen)
				{
					Application.LoadLevel("MainScreen_Kickstarter");
				}
				else
				{
					// Same first level as TitleMenuStartButton.
					Loading.LevelToLoad = "Ch1_00_intro";
					Application.LoadLevel("Loading");
				}
			}
		}
	}
}
