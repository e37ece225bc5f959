/*
 * Drives one dialog portrait through fade-in and fade-out with an Animator, and reports each
 * fade's start and end through events that StoryDisplay counts. Assigning Character decides the
 * transition. A shown portrait fades out first and fades back in with the new sprite once the
 * fade-out ends, while a hidden one fades straight in.
 */
using UnityEngine;

public class StoryCharacter : MonoBehaviour {
	public bool IsTalking
	{
		set { m_animator.SetBool( "talking", value ); }
	}

	protected Animator m_animator;
	protected RectTransform m_rectTransform;
	protected UnityEngine.UI.Image m_image;
	protected bool m_isShowed = false;
	protected bool m_isFadingIn = false;
	protected bool m_fadeInAfterFadeOut = false;

	protected Sprite m_character;

	public Sprite Character
	{
		get
		{
			return m_character;
		}

		set
		{
			bool change = value != m_character;
			m_character = value;
			
			if( change )
			{
				if( m_isShowed )
				{
					// Changing to null while shown only fades out; no fade-in is queued.
					m_fadeInAfterFadeOut = m_character != null;
					FadeOut();
				}
				else
				{
					if( m_character != null )
						FadeIn();
				}
			}
		}
	}

	public event System.EventHandler FadeStarted;
	public event System.EventHandler FadeInFinished;
	public event System.EventHandler FadeOutFinished;

	void Awake()
	{
		m_rectTransform = GetComponent<RectTransform>();
		m_image = GetComponent<UnityEngine.UI.Image>();
		m_image.enabled = false;
		m_animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update() {
	}

	public void FadeIn()
	{
		if( !m_isShowed && !m_isFadingIn )
		{
			if( FadeStarted != null )
				FadeStarted( this, new System.EventArgs() );

			m_isFadingIn = true;

			// Image
			m_image.sprite = Character;
			// Character must be non-null here; the image is sized to the sprite's rect, so a 300
			// by 500 sprite gives sizeDelta (300, 500).
			m_rectTransform.sizeDelta = new Vector2( Character.rect.width, Character.rect.height );
			m_fadeInAfterFadeOut = false;
			m_image.enabled = true;

			// Animator
			m_animator.SetBool( "fadeInFinished", false );
			m_animator.SetBool( "showed", true );
		}
	}

	/// <summary>
	/// Nothing in this class calls it. Until it runs, m_isShowed stays false and m_isFadingIn stays
	/// true, so both FadeOut and FadeIn do nothing.
	/// </summary>
	protected void OnFadeInFinished()
	{
		m_isShowed = true;
		m_isFadingIn = false;
		m_animator.SetBool( "fadeInFinished", true );

		if( FadeInFinished != null )
			FadeInFinished( this, new System.EventArgs() );
	}

	public void FadeOut()
	{
		if( m_isShowed )
		{
			if( FadeStarted != null )
				FadeStarted( this, new System.EventArgs() );

			m_isShowed = false;
			m_animator.SetBool( "showed", false );
		}
	}

	protected void OnFadeOutFinished()
	{
		m_image.enabled = false;

		if( FadeOutFinished != null )
			FadeOutFinished( this, new System.EventArgs() );

		// FadeOutFinished is raised before the queued FadeIn raises FadeStarted, so a listener's
		// fade count drops to zero and rises again within this call.
		if( m_fadeInAfterFadeOut )
			FadeIn();
	}
}
