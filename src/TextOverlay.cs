/*
 * Shows a number as floating text whose color depends on Type. Each Type color has alpha 0, so the
 * text stays invisible until Alpha is raised.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextOverlay : MonoBehaviour {
	public enum EType
	{
		PlayerWinLife,
		PlayerLoseLife,
		OpponentLoseLife,
		Burn,
		PlayerWinAP,
	}

	protected EType m_type;
	public EType Type
	{
		get
		{
			return m_type;
		}

		set
		{
			m_type = value;

			// Before Awake the text component is missing, so Type and Value are only stored;
			// OnEnable applies them again once it exists.
			if( m_textComponent != null )
			{
				switch( value )
				{
					case EType.PlayerLoseLife:
						m_textComponent.color = new Color( 0.63f, 0.00f, 0.00f, 0 );
						break;

					case EType.PlayerWinLife:
						m_textComponent.color = new Color( 0.00f, 0.95f, 0.00f, 0 );
						break;

					case EType.OpponentLoseLife:
						m_textComponent.color = new Color( 1.00f, 1.00f, 1.00f, 0 );
						break;

					case EType.PlayerWinAP:
						m_textComponent.color = new Color( 0.00f, 0.75f, 1.00f, 0 );
						break;

					case EType.Burn:
						m_textComponent.color = new Color( 1.00f, 0.57f, 0.00f, 0 );
						break;
				}
			}
		}
	}

	protected uint m_value;
	public uint Value
	{
		set
		{
			m_value = value;

			if( m_textComponent != null )
				m_textComponent.text = value.ToString();
		}
	}

	public Vector3 OriginalPosition{ get; set; }
	public RectTransform Transform;
	public float LifeTime;

	protected Text m_textComponent;
	protected Canvas m_canvas;

	public float Alpha
	{
		set
		{
			var color = m_textComponent.color;
			// Only alpha changes, keeping the color chosen by Type; Awake must have run first.
			color.a = value;
			m_textComponent.color = color;
		}
	}

	void Awake()
	{
		m_textComponent = GetComponent<Text>();
	}

	void OnEnable()
	{
		Type = m_type;
		Value = m_value;
	}
}
