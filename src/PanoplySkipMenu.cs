/*
 * Runs a two-choice yes/no prompt: FadeIn highlights No and turns on input handling, and Update
 * then reads the Validate, Horizontal and Cancel inputs each frame. Choosing No or pressing Cancel
 * fades the prompt out. Choosing Yes runs the configured Action, which for LoadLevel passes
 * ActionParameter_01 to Loading.LevelToLoad and loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class PanoplySkipMenu : MonoBehaviour {
		public enum ESkipAction
		{
			LoadLevel,
		}

		public ESkipAction Action;
		[Tooltip( "LoadLevel : next level" )]
		public string ActionParameter_01;
		public Text Yes;
		public Text No;
		public Animator Animator;
		private Text m_selectedButton;
		private bool m_isEnabled = false;
		/// <summary>
		/// Latch so one push of the stick toggles only once: axis 0.9 toggles and sets it, later
		/// frames at 0.9 do nothing, and it clears once the axis drops below 0.5.
		/// </summary>
		private bool m_horizontalAxisNeedReset = false;

		/// <summary>
		/// The setter dims the old choice to alpha 0.5 and raises the new one to alpha 1, keeping
		/// RGB; either side may be null.
		/// </summary>
		public Text SelectedButton
		{
			get
			{
				return m_selectedButton;
			}

			set
			{
				if( m_selectedButton )
					m_selectedButton.color = new Color( m_selectedButton.color.r, m_selectedButton.color.g, m_selectedButton.color.b, 0.5f );

				m_selectedButton = value;

				if( m_selectedButton )
					m_selectedButton.color = new Color( m_selectedButton.color.r, m_selectedButton.color.g, m_selectedButton.color.b, 1f );
			}
		}

		public void FadeIn()
		{
			// Each opening starts on No, so pressing Validate straight away only closes the
			// prompt.
			SelectedButton = No;
			m_isEnabled = true;
			Animator.Play( "FadeIn" );
		}

		public void FadeOut()
		{
			m_isEnabled = false;
			Animator.Play( "FadeOut" );
		}

		void Update()
		{
			// The flag is checked only here, so after a FadeOut earlier in this frame the
			// horizontal and Cancel checks below still run once.
			if( m_isEnabled )
			{
				if( Input.GetButtonDown( "Validate" ) )
				{
					if( SelectedButton == No )
					{
						FadeOut();
					}
					else if( SelectedButton == Yes )
					{
						switch( Action )
						{
							case ESkipAction.LoadLevel:
								Loading.LevelToLoad = ActionParameter_01;
								Application.LoadLevel( "Loading" );
								break;
						}
					}
				}

				if( Mathf.Abs( Input.GetAxisRaw( "Horizontal" ) ) > 0.5f && !m_horizontalAxisNeedReset )
				{
					SelectedButton = SelectedButton == Yes ? No : Yes;
					m_horizontalAxisNeedReset = true;
				}
				else if( m_horizontalAxisNeedReset && Mathf.Abs( Input.GetAxisRaw( "Horizontal" ) ) < 0.5f )
				{
					m_horizontalAxisNeedReset = false;
				}

				if( Input.GetButtonDown( "Cancel" ) )
					FadeOut();
			}
		}
	}
}
