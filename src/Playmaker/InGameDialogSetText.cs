/*
 * PlayMaker action that gives the assigned dialog a localization group and key on state entry,
 * which shows or updates its bubble, and then finishes at once. Reset defaults to Dialog_Chapter1
 * and an empty key.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Pankapu;

namespace Pankapu.Playmaker
{
	public class InGameDialogSetText : FsmStateAction
	{
		public InGameDialog		Dialog;
		public ELocalizationGroup	LocalizationGroup;
		public string				LocalizationKey;
		
		public override void Reset()
		{
			Dialog = null;
			LocalizationGroup = ELocalizationGroup.Dialog_Chapter1;
			LocalizationKey = string.Empty;
		}
		
		public override void OnEnter()
		{
			Dialog.SetText( LocalizationGroup, LocalizationKey );
			Finish();
		}
	}
}
