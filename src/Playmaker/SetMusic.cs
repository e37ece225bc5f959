using UnityEngine;
using HutongGames.PlayMaker;

namespace Pankapu.Playmaker
{
	/// <summary>
	/// PlayMaker action that changes the music: a SetMusicAction made by AbstractAction.Factory.
	/// </summary>
	public class SetMusic : AbstractPlaymakerAction
	{
		public AudioClip Clip;
		public bool Fade;
		
		public override IAbstractAction CreateAction ()
		{
			SetMusicAction action = (SetMusicAction)AbstractAction.Factory (EActionType.SetMusic);
			action.Clip = Clip;
			action.Fade = Fade;
			return action;
		}
	}
}
