using UnityEngine;
using Pankapu;


namespace Pankapu
{
	/// <summary>
	/// Change of the music to the given clip, with or without a fade.
	/// </summary>
	public class SetMusicEvent : AbstractEvent
	{
		public AudioClip Clip	{ get; set; }
		public bool Fade		{ get; set; }

		public SetMusicEvent() : base(EEventType.SetMusic)
		{
		}
	}
}
