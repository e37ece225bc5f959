/*
 * PlayMaker action that deactivates the assigned dialog on state entry, which removes its bubble,
 * and then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Pankapu;

namespace Pankapu.Playmaker
{
	public class InGameDialogClose : FsmStateAction
	{
		public InGameDialog		Dialog;
		
		public override void Reset()
		{
			Dialog = null;
		}
		
		public override void OnEnter()
		{
			Dialog.IsActive = false;
			Finish();
		}
	}
}
