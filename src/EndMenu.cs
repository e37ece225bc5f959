/*
 * Runs the end screen's button row. The scene fades in from full cover through iTween. A
 * horizontal stick push or a mouse hover moves the highlight, and the Validate button calls the
 * highlighted button's Use. SelectButton keeps m_selectedButtonIndex and SelectedButton in step,
 * and the selection wraps at both ends.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pankapu
{
	public class EndMenu : MonoBehaviour
	{
		private int m_selectedButtonIndex;
		private TitleMenuTextButton m_selectedButton;
		
		private bool axisResetNeeded;
		
		public TitleMenuTextButton[] Buttons;
		
		public TitleMenuTextButton SelectedButton
		{
			get { return m_selectedButton; }
			// Clears the highlight on the previous button before marking the new one, so the old
			// button stops showing as selected.
			set { if( m_selectedButton ) m_selectedButton.IsSelected = false; m_selectedButton = value; m_selectedButton.IsSelected = true; }
		}
		
		void Awake()
		{
			iTween.CameraFadeAdd();
			Hashtable fadeArgs = new Hashtable();
			fadeArgs[ "amount" ] = 1.0f;
			fadeArgs[ "time" ] = 0.5f;
			iTween.CameraFadeFrom( fadeArgs );
		}
		
		void Start()
		{
			SelectedButton = Buttons[ 0 ];
			for( int i = 0; i < Buttons.Length; ++i )
			{
				Buttons[ i ].Index = i;
				Buttons[ i ].MouseOver += OnButtonMouseOverEventHandler;
			}
		}
		
		void OnButtonMouseOverEventHandler( object sender, EventArgs e )
		{
			TitleMenuTextButton button = sender as TitleMenuTextButton;
			
			SelectButton( button.Index );
		}
		
		public void OnButtonClick( TitleMenuTextButton sender )
		{
			sender.Use();
		}
		
		void Update()
		{
			float horizontalAxis = Input.GetAxisRaw( "Horizontal" );
			// This is edge-triggered: a push past 0.8 moves once, and axisResetNeeded blocks
			// further moves until the axis falls back to 0.8 or less. Holding left at -1 therefore
			// moves one step.
			if( Mathf.Abs( horizontalAxis ) > 0.8f )
			{
				if( !axisResetNeeded )
				{
					if( horizontalAxis < 0.0f )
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
				SelectedButton.Use();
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
				SelectButton( Buttons.Length - 1 );
			}
		}
		
		public void SelectNextButton()
		{
			if( m_selectedButtonIndex < Buttons.Length - 1 )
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
			SelectedButton = Buttons[ index ];
		}
	}
}
