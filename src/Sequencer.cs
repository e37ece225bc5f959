/*
 * Switches SequencerItem targets on and off on a repeating schedule. Every Run advances one shared
 * timer, which starts at -InitialDelay so the first show waits for the delay. For each target, the
 * show/hide windows are offset by that target's Increment. When a target passes the hide time of
 * its last window, its Increment moves on by whole RepeatTimer steps and the cycle starts again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pankapu
{
	public class Sequencer : GameElement
	{
		public List<Item> Items = new List<Item>();
		public float InitialDelay;
		public float RepeatTimer = 1;
		
		float m_timerProgress;
		
		protected override void Awake()
		{
			base.Awake();
			m_timerProgress = -InitialDelay;
		}
		
		public override void Run()
		{
			base.Run();
			
			m_timerProgress += Time.deltaTime;
			for (int i = 0; i < Items.Count; i++)
			{
				Item item = Items[i];
				for (int j = 0; j < item.Targets.Count; j++)
				{
					SequencerItem target = item.Targets[j];
					int lastVisibleIndex = item.Visible.Count-1;
					// The windows are walked from last to first, so the latest window the timer
					// has reached decides the state, and the first match stops the walk.
					for(int k = lastVisibleIndex;k>=0;k--)
					{
						Item.VisibleInfo visible = item.Visible[k];
						// Show and hide moments are pulled earlier by the target's lead-in
						// durations. With Increment 0, Show 1 and BeforeEnableDuration 0.25, the
						// target is enabled at timer 0.75.
						float showTimer = target.Increment+visible.Show - target.BeforeEnableDuration;
						float hideTimer = target.Increment+visible.Hide - target.BeforeDisableDuration;
						float showProgress = m_timerProgress-showTimer;
						float hideProgress = m_timerProgress-hideTimer;
						if (hideProgress > 0)
						{
							target.SetIsSequenceEnabled(false,hideProgress);
							if (k == lastVisibleIndex)
							{
								// Advances by at least one RepeatTimer, or by more when one frame
								// is longer than a cycle: a 0.016 s frame with RepeatTimer 1 adds
								// 1.
								target.Increment += Mathf.Ceil(Time.deltaTime/RepeatTimer)*RepeatTimer;
							}
							break;
						}
						if (showProgress > 0)
						{
							target.SetIsSequenceEnabled(true,showProgress);
							break;
						}
						
						
					}
				}
			}
		}
		
		[System.Serializable]
		public class Item
		{
			public List<SequencerItem> Targets = new List<SequencerItem>();
			public List<VisibleInfo> Visible = new List<VisibleInfo>();
			[System.Serializable]
			public class VisibleInfo
			{
				public float Show = 0;
				public float Hide = 1;
			}
		}
	}
}
