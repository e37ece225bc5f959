using UnityEngine;

namespace Pankapu
{
	[ExecuteInEditMode]
	public class InputFieldCaretFix : MonoBehaviour 
	{
		public Vector2 NewPivot;

		private RectTransform m_placeholder;

		/// <summary>
		/// Searches each frame until the caret child exists, then sets its pivot once and disables
		/// itself.
		/// </summary>
		void Update()
		{
			if (m_placeholder) 
			{
				m_placeholder.pivot = NewPivot;
				this.enabled = false;
			} 
			else 
			{
				Transform transform = gameObject.transform.FindChild ("InputField Input Caret");
				if (transform) 
				{
					m_placeholder = transform.GetComponent<RectTransform> ();
				}
			}
		}
	}
}
