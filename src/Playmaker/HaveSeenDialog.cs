/*
 * PlayMaker action that, on entering its state, sends TrueEvent if GameDataManager reports
 * DialogID as seen and FalseEvent otherwise, then finishes immediately.
 */
using UnityEngine;
using Pankapu;


namespace Pankapu.Playmaker
{
	public class HaveSeenDialog : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public string DialogID;

		public HutongGames.PlayMaker.FsmEvent TrueEvent;
		public HutongGames.PlayMaker.FsmEvent FalseEvent;
		#endregion

		#region Constructors
		public HaveSeenDialog()
		{
		}
		#endregion

		#region PlayMaker Methods Implementation
		public override void Reset()
		{
			DialogID = string.Empty;
		}

		public override void OnEnter()
		{
			Fsm.Event(GameDataManager.Singleton.HasSeenDialog(DialogID) ? TrueEvent : FalseEvent);
			Finish();
		}
		#endregion

	}
}
