/*
 * Relays the end of the dialog box's fade-in and fade-out animations to subscribers; StoryDisplay
 * hooks both events in its Cache step.
 */
using UnityEngine;

namespace Pankapu
{
	public class StoryDialogContainer : MonoBehaviour
	{
		public event System.EventHandler FadeInFinished;
		public event System.EventHandler FadeOutFinished;

		protected void OnFadeInFinished()
		{
			if( FadeInFinished != null )
				FadeInFinished( this, new System.EventArgs() );
		}

		protected void OnFadeOutFinished()
		{
			if( FadeOutFinished != null )
				FadeOutFinished( this, new System.EventArgs() );
		}
	}
}
