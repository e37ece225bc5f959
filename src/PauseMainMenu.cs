/*
 * Runs the pause menu's vertical button list: the stick or a mouse hover moves the highlight, and
 * Validate or a click acts on the highlighted button. Only the continue and quit buttons do
 * anything: continue closes the PauseMenu singleton and quit loads the main screen scene. The
 * selection wraps at both ends, and SelectButton keeps m_selectedButtonIndex in step with
 * SelectedButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class PauseMainMenu : MonoBehaviour
	{
		private int m_selectedButtonIndex;
		private PauseMainMenuButton m_selectedButton;
		
		private bool axisResetNeeded;
		
		public PauseMainMenuButton ContinueButton;
		public PauseMainMenuButton QuitButton;
		
		public PauseMainMenuButton[] ButtonsOrder;
		
		public PauseMainMenuButton SelectedButton
		{
			get { return m_selectedButton; }
			// Unmarks the previous button first so the old highlight is cleared; the first call
			// has no previous button to clear.
			set { if( m_selectedButton ) m_selectedButton.IsSelected = false; m_selectedButton = value; m_selectedButton.IsSelected = true; }
		}
		
		/// <summary>
		/// Runs on every enable, so handlers are added each time the menu opens (and removed as it
		/// closes) and the selection resets to the first button.
		/// </summary>
		void OnEnable()
		{
			SelectButton( 0 );
			for( int i = 0; i < ButtonsOrder.Length; ++i )
			{
				ButtonsOrder[ i ].Index = i;
				ButtonsOrder[ i ].MouseOver += OnButtonMouseOverEventHandler;
				ButtonsOrder[ i ].MouseClick += OnButtonMouseClickEventHandler;
			}
		}
		
		void OnDisable()
		{
			for( int i = 0; i < ButtonsOrder.Length; ++i )
			{
				ButtonsOrder[ i ].MouseOver -= OnButtonMouseOverEventHandler;
				ButtonsOrder[ i ].MouseClick -= OnButtonMouseClickEventHandler;
			}
		}
		
		void OnButtonMouseOverEventHandler( object sender, EventArgs e )
		{
			PauseMainMenuButton button = sender as PauseMainMenuButton;
			
			SelectButton( button.Index );
		}
		
		void OnButtonMouseClickEventHandler( object sender, EventArgs e )
		{
			// A click acts on the current selection, not on the sender.
			UseSelectedButton();
		}
		
		void Update()
		{
			float verticalAxis = Input.GetAxisRaw( "Vertical" );
			if( Mathf.Abs( verticalAxis ) > 0.8f )
			{
				if( !axisResetNeeded )
				{
					// Up is positive, so pushing up past 0.8 selects the previous button once.
					// axisResetNeeded then holds further moves until the axis is back within 0.8.
					if( verticalAxis > 0.0f )
						SelectPreviousButton();
					else
						SelectNextButton();
					axisResetNeeded = true;
				}
			}
			else if( axisResetNeeded )
			{
				axisResetNeeded = false;
			}
			
			if( Input.GetButtonDown( "Validate" ) )
			{
				UseSelectedButton();
			}
		}
		
		public void UseSelectedButton()
		{
			// Compares references against the two assigned buttons; any other selected button does
			// nothing.
			if( SelectedButton == ContinueButton )
			{
				UnitySingleton<PauseMenu>.Singleton.Close();
			}
			else if( SelectedButton == QuitButton )
			{
				UnityEngine.Application.LoadLevel( "MainScreen_Kickstarter" );
			}
		}
		
		public void SelectPreviousButton()
		{
			if( m_selectedButtonIndex > 0 )
			{
				SelectButton( m_selectedButtonIndex - 1 );
			}
			else
			{
				SelectButton( ButtonsOrder.Length - 1 );
			}
		}
		
		public void SelectNextButton()
		{
			if( m_selectedButtonIndex < ButtonsOrder.Length - 1 )
			{
				SelectButton( m_selectedButtonIndex + 1 );
			}
			else
			{
				SelectButton( 0 );
			}
		}
		
		public void SelectButton( int index )
		{
			m_selectedButtonIndex = index;
			SelectedButton = ButtonsOrder[ index ];
		}
	}
}
