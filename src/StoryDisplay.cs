/*
 * Plays a dialog one step at a time. FadeIn starts a Dialog-type PauseAction, activates the object
 * and shows step 0, and each step assigns sprites to the left and right StoryCharacter portraits.
 * Portrait fades are counted through their events, and a step's speaker, names and text are
 * applied only once that count is zero and the dialog box has finished fading in. Key presses,
 * while no portrait is fading, show overflow text, then the next step, and after the last step
 * fade everything out. The end of the box's fade-out dispatches DialogClosedEvent and resets the
 * display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class StoryDisplay : MonoBehaviour
	{
		public RectTransform Transform;
		public Animator LeftNameAnimator;
		public Text LeftNameField;
		public Image LeftCharacter;
		public Animator RightNameAnimator;
		public Text RightNameField;
		public Image RightCharacter;
		public Text DialogField;
		public Image Arrow;
		public GameObject DialogContainer;

		protected DialogStepData m_currentStep;
		/// <summary>
		/// Set by DisplayText and consumed on the next Update, which stores the part of
		/// DialogField.text that did not fit.
		/// </summary>
		protected bool m_checkTruncatedText = false;
		protected string m_textTruncated;
		protected int m_stepIndex = -1;

		protected StoryCharacter m_leftCharacter;
		protected StoryCharacter m_rightCharacter;
		/// <summary>
		/// Portraits fading in or out, raised by FadeStarted and lowered by each finish event;
		/// input and text updates wait while it is above zero.
		/// </summary>
		protected int m_fadingCharacters = 0;
		/// <summary>
		/// True from FadeIn until the dialog box finishes fading in; UpdateDialog does nothing
		/// meanwhile.
		/// </summary>
		private bool m_isFadingIn = false;
		protected bool m_isFadingOut = false;

		protected bool m_cacheDone = false;

		protected Animator m_dialogContainerAnimator;

		private PauseAction m_pauseAction;

		public DialogData DialogData { get; set; }
		public string CurrentDialogID {
			get
			{
				return DialogData.DialogID;
			}
		}

		// Update is called once per frame
		void Update()
		{
			if( m_checkTruncatedText )
			{
				// Read on a later frame than the text assignment, after the Text component has
				// laid it out. With 120 characters of which 80 are visible, this keeps the
				// characters from 80 onward, trimmed. If everything fits, the result is empty and
				// the next key moves on to the next step.
				m_textTruncated = DialogField.text.Substring( DialogField.cachedTextGenerator.characterCountVisible ).Trim();
				m_checkTruncatedText = false;
			}

			if( Input.anyKeyDown && m_fadingCharacters == 0 )
			{
				if( !NextDialog() )
					FadeOut();
			}
		}

		protected void Cache()
		{
			// Subscriptions are made once, so reopening the dialog does not register the handlers
			// twice.
			if( !m_cacheDone )
			{
				m_dialogContainerAnimator = DialogContainer.GetComponent<Animator>();
				var dialogContainer = DialogContainer.GetComponent<StoryDialogContainer>();
				dialogContainer.FadeInFinished += OnDialogContainerFadeInFinished;
				dialogContainer.FadeOutFinished += OnDialogContainerFadeOutFinished;

				m_leftCharacter = LeftCharacter.GetComponent<StoryCharacter>();
				m_leftCharacter.FadeStarted += OnCharacterFadeStarted;
				m_leftCharacter.FadeInFinished += OnCharacterFadeInFinished;
				m_leftCharacter.FadeOutFinished += OnCharacterFadeOutFinished;

				m_rightCharacter = RightCharacter.GetComponent<StoryCharacter>();
				m_rightCharacter.FadeStarted += OnCharacterFadeStarted;
				m_rightCharacter.FadeInFinished += OnCharacterFadeInFinished;
				m_rightCharacter.FadeOutFinished += OnCharacterFadeOutFinished;

				m_cacheDone = true;
			}
		}

		public void FadeIn()
		{
			if( m_pauseAction == null )
			{
				m_pauseAction = new PauseAction();
				m_pauseAction.PauseType = EPauseType.Dialog;
			}
			m_pauseAction.Start();

			gameObject.SetActive( true );
			Cache();
			m_isFadingIn = true;
			DisplayDialog( 0 );
		}

		public void FadeOut()
		{
			// Only portraits that are shown start a fade here; when the last one ends, the handler
			// below clears both sprites and hides the box.
			m_isFadingOut = true;
			m_leftCharacter.FadeOut();
			m_rightCharacter.FadeOut();
			LeftNameAnimator.SetBool( "in", false );
			RightNameAnimator.SetBool( "in", false );
		}

		protected void OnCharacterFadeStarted( object sender, System.EventArgs e )
		{
			m_fadingCharacters++;
		}

		protected void OnCharacterFadeInFinished( object sender, System.EventArgs e )
		{
			m_fadingCharacters--;

			if( m_fadingCharacters == 0 )
			{
				m_dialogContainerAnimator.SetBool( "showed", true );
				UpdateDialog();
			}
		}

		protected void OnCharacterFadeOutFinished( object sender, System.EventArgs e )
		{
			m_fadingCharacters--;

			if( m_isFadingOut && m_fadingCharacters == 0 )
			{
				// Both portraits are hidden by now, so these assignments only store null for the
				// next dialog.
				m_leftCharacter.Character = null;
				m_rightCharacter.Character = null;
				m_dialogContainerAnimator.SetBool( "showed", false );
			}
			// A portrait that leaves the step without a new sprite does not fade in again, so the
			// step's text is shown now.
			else if( m_fadingCharacters == 0 && ( sender as StoryCharacter ).Character == null )
			{
				UpdateDialog();
			}
		}

		private void OnDialogContainerFadeInFinished( object sender, System.EventArgs e )
		{
			m_isFadingIn = false;
			UpdateDialog();
		}

		protected void OnDialogContainerFadeOutFinished( object sender, System.EventArgs e )
		{
			// The event carries the ID of the dialog that just closed, read before the object is
			// deactivated.
			var evnt = new DialogClosedEvent();
			evnt.DialogID = CurrentDialogID;
			EventDispatcher.Singleton.Dispatch( evnt );

			gameObject.SetActive( false );
			m_pauseAction.Stop();
			m_isFadingOut = false;
			m_stepIndex = -1;
		}

		public bool NextDialog()
		{
			// Leftover text is shown as a new page, staying on the current step.
			if( m_textTruncated != string.Empty )
			{
				DisplayText( m_textTruncated );
				return true;
			}

			// With 3 steps, index 2 is the last one, so this returns false and Update fades the
			// dialog out.
			if( m_stepIndex < DialogData.Length - 1 )
			{
				DisplayDialog( m_stepIndex + 1 );
				return true;
			}

			return false;
		}

		public void DisplayDialog( int index )
		{
			m_stepIndex = index;
			m_currentStep = DialogData[index];

			// The arrow shows while more steps follow: steps 0 and 1 of 3, but not step 2.
			Arrow.enabled = index < DialogData.Length - 1;

			m_leftCharacter.Character = m_currentStep.LeftCharacter.Sprite;
			m_rightCharacter.Character = m_currentStep.RightCharacter.Sprite;

			// If portraits are fading, the last one to finish calls UpdateDialog later.
			if( m_fadingCharacters == 0 )
				UpdateDialog();
		}

		protected void UpdateDialog()
		{
			if( !m_isFadingIn )
			{
				// The speaker plays the talking animation and its localized name slides in, while
				// the other side's name slides out.
				if( m_currentStep.LeftCharacterIsSpeaking )
				{
					m_leftCharacter.IsTalking = true;
					m_rightCharacter.IsTalking = false;

					LeftNameAnimator.SetBool( "in", true );
					LeftNameField.text = LocalizationManager.Singleton[m_currentStep.LeftCharacter.TranslationKey];
					RightNameAnimator.SetBool( "in", false );
				}
				else
				{
					m_rightCharacter.IsTalking = true;
					m_leftCharacter.IsTalking = false;

					RightNameAnimator.SetBool( "in", true );
					RightNameField.text = LocalizationManager.Singleton[m_currentStep.RightCharacter.TranslationKey];
					LeftNameAnimator.SetBool( "in", false );
				}

				DisplayText( LocalizationManager.Singleton[m_currentStep.DialogTranslationKey] );
			}
		}

		protected void DisplayText( string text )
		{
			DialogField.text = text;
			m_checkTruncatedText = true;
		}
	}
}
