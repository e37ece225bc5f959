/*
 * Pause-menu entry that recolors its Text between OverColor and OutColor when IsSelected changes,
 * and turns pointer enter and click calls into MouseOver and MouseClick events for whichever
 * listener manages the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Pankapu;

namespace Pankapu
{
	public class PauseMainMenuButton : MonoBehaviour {
		public int Index{ get; set; }
		public Text Text;
		public Color OverColor;
		public Color OutColor;

		public event System.EventHandler MouseOver;
		public event System.EventHandler MouseClick;

		private bool m_isSelected;
		public bool IsSelected
		{
			get
			{
				return m_isSelected;
			}

			set
			{
				m_isSelected = value;

				Text.color = value ? OverColor : OutColor;
			}
		}

		public void PointerEnter()
		{
			if( MouseOver != null )
				MouseOver( this, new System.EventArgs() );
		}

		public void PointerClick()
		{
			if( MouseClick != null )
				MouseClick( this, new System.EventArgs() );
		}
	}
}
