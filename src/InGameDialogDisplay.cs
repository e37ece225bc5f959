/*
 * Pairs a world-space dialog marker with the UI bubble that shows it. On each change of its active
 * state, InGameDialog adds itself to or removes itself from InGameDialogManager, which pulls an
 * InGameDialogDisplay from a pool and sets its Text. The display then plays one of three
 * animations in Run: a fade-in for its first text, a resize with text swap for text set while
 * shown, and a fade-out on release that ends by deactivating its GameObject. If more than one flag
 * is set, fade-in wins over fade-out, and fade-out wins over the swap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public class InGameDialog : MonoBehaviour
	{
		public bool						ActivateWhenVisible = true;
		private Transform				m_transform;
		public Transform				Transform { get { if( m_transform == null ) m_transform = GetComponent<Transform>(); return m_transform; } }
		
		public EInGameDialogType		Type;
		public ELocalizationGroup		LocalizationGroup;
		public string					LocalizationKey;
		
		private bool					m_applicationIsQuitting;
		private bool					m_isActive;
		public bool						IsActive { get { return m_isActive; }
													// The manager is called only when the value actually
													// changes, so repeated writes from Update never add
													// or remove the dialog twice.
													set { bool wasActive = m_isActive; m_isActive = value; if( wasActive != IsActive )
													{
														if( IsActive ) { UnitySingleton<InGameDialogManager>.Singleton.AddItem(this); }
														else { UnitySingleton<InGameDialogManager>.Singleton.RemoveItem(this); } } } }
		
		void OnDisable()
		{
			// OnApplicationQuit runs before OnDisable when the application quits, so this flag
			// keeps shutdown from removing the dialog through the manager.
			if( !m_applicationIsQuitting )
				IsActive = false;
		}
		
		void Update()
		{
			if( ActivateWhenVisible )
			{
				Vector3 pos = Camera.main.WorldToViewportPoint( Transform.position );
				
				// The dialog is active only while its position lies inside the viewport's 0 to 1
				// square, so it appears on screen and is released when it leaves.
				IsActive = ( pos.x >= 0.0f ) && ( pos.x <= 1.0f ) && ( pos.y >= 0.0f ) && ( pos.y <= 1.0f );
			}
		}
		
		void OnApplicationQuit()
		{
			m_applicationIsQuitting = true;
		}
		
		public void SetText( ELocalizationGroup group, string key )
		{
			LocalizationGroup = group;
			LocalizationKey = key;
			
			// A dialog that is not yet active gets its text through AddItem when it activates; an
			// active one has its existing display refreshed. With ActivateWhenVisible set, an
			// off-screen dialog is turned off again on its next Update.
			if( IsActive == false )
				IsActive = true;
			
			else
				UnitySingleton<InGameDialogManager>.Singleton.UpdateItem( this );
		}
		
		public void Activate()
		{
			IsActive = true;
		}
		
		public void Desactivate()
		{
			IsActive = false;
		}
	}
	
	public class InGameDialogDisplay : GameElement
	{
		public float			FadeInDuration = 0.5f;
		public float			FadeOutDuration = 0.5f;
		public float			TransitionDuration = 0.3f;
		
		private bool			m_isShown;
		private bool			m_isFadingIn;
		private float			m_fadeInTimer;
		private bool			m_isFadingOut;
		private float			m_fadeOutTimer;
		private bool			m_transitionRunning;
		private float			m_transitionTimer;
		private Vector2			m_transitionStartSize;
		private Vector2			m_transitionEndSize;
		
		private TextGenerator		m_textGenerator;
		private TextGenerationSettings		m_textGeneratorSettings;
		
		public RectTransform	RectTransform;
		public RectTransform	BackgroundTransform;
		public RectTransform	TailTransform;
		public Text				TextDisplay;
		
		private string			m_text;
		/// <summary>
		/// The first text starts a fade-in, and later text while shown starts a swap. m_isShown
		/// turns true only when a fade-in completes, so text set during a fade-in restarts that
		/// fade-in.
		/// </summary>
		public string			Text { set { m_text = value; if( !m_isShown ) { FadeIn(); } else { Transition(); } } }
		
		protected override void Awake()
		{
			base.Awake();
			
			m_textGenerator = new TextGenerator();
			m_textGeneratorSettings = new TextGenerationSettings();
			
			TextDisplay.color = new Color( TextDisplay.color.r, TextDisplay.color.g, TextDisplay.color.b, 0.0f );
			// Starts hidden, with transparent text and zero horizontal scale; the fade-in raises
			// both together.
			RectTransform.localScale = new Vector3( 0.0f, RectTransform.localScale.y, RectTransform.localScale.z );
		}
		
		public override void Run()
		{
			base.Run();
			
			if( m_isFadingIn )
			{
				m_fadeInTimer += Time.deltaTime;
				
				float alpha;
				
				if( m_fadeInTimer >= FadeInDuration )
				{
					m_isFadingIn = false;
					m_isShown = true;
					alpha = 1.0f;
				}
				else
					alpha = Mathf.Min( Pankapu.Helper.Math.EaseOutExpo( m_fadeInTimer, 0.0f, 1.0f, FadeInDuration, true ), 1.0f );
			
				TextDisplay.color = new Color( TextDisplay.color.r, TextDisplay.color.g, TextDisplay.color.b, alpha );
				// One eased value drives both the text alpha and the bubble's x scale, so the
				// bubble widens from 0 to full width while the text appears.
				RectTransform.localScale = new Vector3( alpha, RectTransform.localScale.y, RectTransform.localScale.z );
			}
			
			else if( m_isFadingOut )
			{
				m_fadeOutTimer += Time.deltaTime;
				
				float alpha;
				
				if( m_fadeOutTimer >= FadeOutDuration )
				{
					m_isFadingOut = false;
					m_isShown = false;
					alpha = 0.0f;
					
					// Leaving m_isShown false sends the next text through a fade-in again.
					gameObject.SetActive( false );
				}
				else
					alpha = Mathf.Max( Pankapu.Helper.Math.EaseOutCubic( m_fadeOutTimer, 1.0f, -1.0f, FadeOutDuration, true ), 0.0f );
			
				TextDisplay.color = new Color( TextDisplay.color.r, TextDisplay.color.g, TextDisplay.color.b, alpha );
				RectTransform.localScale = new Vector3( alpha, RectTransform.localScale.y, RectTransform.localScale.z );
			}
			
			else if( m_transitionRunning )
			{
				m_transitionTimer += Time.deltaTime;
				
				float timeRatio;
				
				if( m_transitionTimer >= TransitionDuration )
				{
					m_transitionRunning = false;
					timeRatio = 1.0f;
				}
				else
					timeRatio = Mathf.Min( 1.0f, Pankapu.Helper.Math.EaseInOutExpo( m_transitionTimer, 0.0f, 1.0f, TransitionDuration, true ) );
				
				float alpha;
			
				// The swap splits the eased ratio into three phases. Below 0.1 the old text fades
				// out (0.05 gives alpha 0.5). Between 0.1 and 0.9 the size changes while the text
				// is hidden. Above 0.9 the new text is set, the end size is applied and the alpha
				// rises (0.95 gives 0.5).
				if( timeRatio < 0.1f || timeRatio > 0.9f )
				{
					if( timeRatio > 0.9f )
					{
						TextDisplay.text = m_text;
						
						UpdateDialogDisplay( m_transitionEndSize );
					}
					
					alpha = timeRatio < 0.1f ? ( ( 0.1f - timeRatio ) / 0.1f ) : ( ( timeRatio - 0.9f ) / ( 1.0f - 0.9f ) );

					TextDisplay.color = new Color( TextDisplay.color.r, TextDisplay.color.g, TextDisplay.color.b, alpha );
				}
				
				else
				{
					// Lerp factor runs 0 at ratio 0.1 to 1 at 0.9, where the last 10% holds the end
					// size.
					UpdateDialogDisplay( Vector2.Lerp( m_transitionStartSize, m_transitionEndSize, ( timeRatio - 0.1f ) / 0.8f ) );
				
					TextDisplay.color = new Color( TextDisplay.color.r, TextDisplay.color.g, TextDisplay.color.b, 0.0f );
				}
			}
		}
		
		#region FadeIn / FadeOut / Transition
		
		private void FadeIn()
		{
			gameObject.SetActive( true );
			
			m_isFadingIn = true;
			m_fadeInTimer = 0.0f;
			
			// The text is set before sizing so that preferredWidth and preferredHeight measure the
			// new string.
			TextDisplay.text = m_text;
			
			UpdateDialogDisplay( new Vector2( TextDisplay.preferredWidth, TextDisplay.preferredHeight ) );
			
			m_isFadingOut = false;
		}
		
		public void FadeOut()
		{
			m_isFadingOut = true;
			// Clears the swap and fade-in flags so that the fade-out branch runs in Run.
			m_fadeOutTimer = 0.0f;
			m_transitionRunning = false;
			m_isFadingIn = false;
		}
		
		private void Transition()
		{
			m_transitionRunning = true;
			m_transitionTimer = 0.0f;
			
			m_transitionStartSize = TextDisplay.rectTransform.sizeDelta;
			
			m_textGeneratorSettings.color = TextDisplay.color;
			m_textGeneratorSettings.font = TextDisplay.font;
			m_textGeneratorSettings.fontSize = TextDisplay.fontSize;
			m_textGeneratorSettings.fontStyle = TextDisplay.fontStyle;
			m_textGeneratorSettings.generateOutOfBounds = true;
			// The generator copies TextDisplay's layout settings and uses the current size as its
			// extents, so the new text's end size is measured under those same settings; the swap
			// later resizes from the current size to that end size.
			m_textGeneratorSettings.generationExtents = TextDisplay.rectTransform.sizeDelta;
			m_textGeneratorSettings.horizontalOverflow = TextDisplay.horizontalOverflow;
			m_textGeneratorSettings.lineSpacing = TextDisplay.lineSpacing;
			m_textGeneratorSettings.pivot = Vector2.zero;
			m_textGeneratorSettings.resizeTextForBestFit = TextDisplay.resizeTextForBestFit;
			m_textGeneratorSettings.resizeTextMaxSize = TextDisplay.resizeTextMaxSize;
			m_textGeneratorSettings.resizeTextMinSize = TextDisplay.resizeTextMinSize;
			m_textGeneratorSettings.richText = TextDisplay.supportRichText;
			m_textGeneratorSettings.scaleFactor = 1.0f;
			m_textGeneratorSettings.textAnchor = TextDisplay.alignment;
			m_textGeneratorSettings.updateBounds = true;
			m_textGeneratorSettings.verticalOverflow = TextDisplay.verticalOverflow;
			
			m_transitionEndSize = new Vector2();
			m_transitionEndSize.x = m_textGenerator.GetPreferredWidth( m_text, m_textGeneratorSettings );
			m_transitionEndSize.y = m_textGenerator.GetPreferredHeight( m_text, m_textGeneratorSettings );
		}
		
		private void UpdateDialogDisplay( Vector2 size )
		{
			TextDisplay.rectTransform.sizeDelta = size;
			// The background pads the text by 30 in width and 25 in height, so 200x40 text gives a
			// 230x65 background.
			BackgroundTransform.sizeDelta = new Vector2( size.x + 30.0f, size.y + 25.0f );
		}
		
		#endregion
	}
}
