/*
 * Abstract menu button: it is selected when the Over object is active, PointerEnter raises
 * MouseOver with itself as sender, and subclasses supply Use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pankapu
{
	public abstract class MenuButton : MonoBehaviour
	{
		public Image		Normal;
		public GameObject	Over;
		
		public event EventHandler MouseOver;
		
		public int Index { get; set; }

		/// <summary>
		/// Reads activeInHierarchy, so it reports false while a parent is inactive, even after
		/// being set true.
		/// </summary>
		public bool IsSelected { get { return Over.activeInHierarchy; }
								set { Over.SetActive( value ); } }
		
		void Awake()
		{
			IsSelected = false;
		}
		
		void Start()
		{
		}
		
		public void PointerEnter()
		{
			if( MouseOver != null )
				MouseOver( this, new EventArgs() );
		}
		
		public abstract void Use();
	}
}
