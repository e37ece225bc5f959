/*
 * Tracks one selected title-menu button and acts on it. A pointer entering a button, or a firm up
 * or down push on the Vertical axis, moves the selection, wrapping at both ends. Validate or a
 * button click uses the selection by matching it against the PlayButton, ControlsButton,
 * KickstarterButton and QuitButton fields.
 */
using UnityEngine;

namespace Pankapu
{
	public class TitleMenu : MonoBehaviour {
		public TitleMenuTextButton[] Buttons;
		public TitleMenuTextButton PlayButton;
		public TitleMenuTextButton ControlsButton;
		public TitleMenuTextButton KickstarterButton;
		public TitleMenuTextButton QuitButton;
		private int m_selectedButtonIndex = 0;
		private TitleMenuTextButton m_selectedButton;

		public TitleMenuTextButton SelectedButton
		{
			get
			{
				return m_selectedButton;
			}

			set
			{
				if( m_selectedButton )
					m_selectedButton.IsSelected = false;

				m_selectedButton = value;
				// The value must be non-null, since it is dereferenced without a check.
				m_selectedButton.IsSelected = true;
			}
		}

		void Start()
		{
			// Buttons must not be empty; m_selectedButtonIndex already starts at 0 to match.
			SelectedButton = Buttons[0];

			for( int i = 0 ; i < Buttons.Length ; i++ )
			{
				// Each button learns its position so that its MouseOver event maps back to an
				// index.
				Buttons[i].Index = i;
				Buttons[i].MouseOver += OnButtonMouseOverEventHandler;
			}
		}

		private void OnButtonMouseOverEventHandler( object sender, System.EventArgs e )
		{
			var button = sender as TitleMenuTextButton;
			SelectButton( button.Index );
		}

		public void OnButtonClick( TitleMenuTextButton sender )
		{
			// Uses the current selection, not sender.
			UseSelectedButton();
		}

		/// <summary>
		/// Latch so a held push moves only one step: |axis| 0.9 moves and sets it, and it clears
		/// only once |axis| is 0.8 or less.
		/// </summary>
		bool axisResetNeeded = false;
		void Update()
		{
			float verticalAxis = Input.GetAxisRaw( "Vertical" );
			if( Mathf.Abs( verticalAxis ) > 0.8f )
			{
				if( !axisResetNeeded )
				{
					// A positive axis value (up) moves to the previous button.
					if( verticalAxis > 0 )
						SelectPreviousButton();
					else
						SelectNextButton();

					axisResetNeeded = true;
				}
			}
			else if( axisResetNeeded )
				axisResetNeeded = false;

			if( Input.GetButtonDown( "Validate" ) )
				UseSelectedButton();
		}

		private void UseSelectedButton()
		{
			if( SelectedButton == PlayButton )
			{
				DataLoader.DebugMode = true;
				GameDataManager.Singleton.NewGame();
				// Play goes through the controls screen with this flag false, while Controls sets
				// it true.
				ControlsScreen.GoBackToMainScreen = false;
				Application.LoadLevel( "ControlsScreen" );
			}
			else if( SelectedButton == ControlsButton )
			{
				ControlsScreen.GoBackToMainScreen = true;
				Application.LoadLevel( "ControlsScreen" );
			}
			else if( SelectedButton == KickstarterButton )
			{
				Application.OpenURL( "https://www.kickstarter.com/projects/examplestudio/example-game" );
			}
			else if( SelectedButton == QuitButton )
			{
				Application.Quit();
			}
		}

		public void SelectPreviousButton()
		{
			// Wraps around: with 4 buttons, previous from 0 gives 3, and next from 3 gives 0.
			if( m_selectedButtonIndex > 0 )
				SelectButton( m_selectedButtonIndex - 1 );
			else
				SelectButton( Buttons.Length - 1 );
		}

		public void SelectNextButton()
		{
			if( m_selectedButtonIndex < Buttons.Length - 1 )
				SelectButton( m_selectedButtonIndex + 1 );
			else
				SelectButton( 0 );
		}

		public void SelectButton( int index )
		{
			m_selectedButtonIndex = index;
			SelectedButton = Buttons[index];
		}
	}
}
