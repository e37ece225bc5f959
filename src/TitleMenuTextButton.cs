/*
 * Base class for title-menu text entries. Subclasses supply Use, and selection is shown only by
 * swapping the text between OverColor and the color it had at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public abstract class TitleMenuTextButton : MonoBehaviour {
		public int Index{ get; set; }
		public Text Text;
		public Color OverColor;
		private Color m_outColor;

		public event System.EventHandler MouseOver;

		void Awake()
		{
			m_outColor = Text.color;
			IsSelected = false;
		}

		// Use this for initialization
		void Start () {
		}

		public abstract void Use();

		public bool IsSelected
		{
			get
			{
				// No flag is stored; selection is read back from the current text color.
				return Text.color == OverColor;
			}

			set
			{
				Text.color = value ? OverColor : m_outColor;
			}
		}

		public void PointerEnter()
		{
			if( MouseOver != null )
				MouseOver( this, new System.EventArgs() );
		}
	}
}
