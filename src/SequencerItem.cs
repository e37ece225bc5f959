/*
 * Base for elements that a Sequencer switches on and off. SetIsSequenceEnabled keeps the last
 * state and calls the abstract enable/disable hooks only when that state changes, so the same
 * state sent every frame fires nothing. The time since the switch point is passed to the hook.
 * Increment is the cycle offset that the Sequencer advances.
 */
using UnityEngine;

namespace Pankapu
{
	public abstract class SequencerItem : GameElement
	{
		[Tooltip("time before the item is enabled (when there is an animation before really enable the item)")]
		public float BeforeEnableDuration;
		[Tooltip("time before the item is disabled (when there is an animation before really disable the item)")]
		public float BeforeDisableDuration;
		/// <summary>
		/// Starts false, so a first call that disables the item does not fire DisabledFromSequence.
		/// </summary>
		bool m_isSequenceEnabled;
		
		public abstract void EnabledFromSequence(float timeElapsed);
		public abstract void DisabledFromSequence(float timeElapsed);
		
		public void SetIsSequenceEnabled(bool sequenceEnabled,float timeElapsed)
		{
			bool changed = sequenceEnabled != m_isSequenceEnabled;
			m_isSequenceEnabled = sequenceEnabled;
			if (changed)
			{
				if (m_isSequenceEnabled)
				{
					EnabledFromSequence(timeElapsed);
				}
				else
				{
					DisabledFromSequence(timeElapsed);
				}
			}
		}
		
		public float Increment {get;set;}
	}
}
