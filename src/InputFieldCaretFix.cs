/*
 * Each Update looks for a child named InputField Input Caret. On the Update after finding it, sets
 * the caret's pivot to NewPivot and disables this component; this also runs in edit mode.
 */
using UnityEngine;

namespace Pankapu
{
	[ExecuteInEditMode]
	public class InputFieldCaretFix : MonoBehaviour 
	{
		public Vector2 NewPivot;

		private RectTransform m_caret;

		void Update()
		{
			if (m_caret) 
			{
				m_caret.pivot = NewPivot;
				this.enabled = false;
			} 
			else 
			{
				Transform caret = gameObject.transform.FindChild ("InputField Input Caret");
				if (caret) 
				{
					m_caret = caret.GetComponent<RectTransform> ();
				}
			}
		}
	}
}
