/*
 * PlayMaker action that, on entering its state, compares the game manager's entry point string
 * with EntryPoint, sends TrueEvent or FalseEvent, and finishes at once.
 */
using Pankapu;


namespace Pankapu.Playmaker
{
	public class EntryPointCondition : HutongGames.PlayMaker.FsmStateAction
	{
		#region Settings
		public string EntryPoint;

		public HutongGames.PlayMaker.FsmEvent FalseEvent;
		public HutongGames.PlayMaker.FsmEvent TrueEvent;
		#endregion

		#region Constructor
		public EntryPointCondition()
		{
		}
		#endregion

		#region PlayMaker Methods Implementation
		public override void Reset()
		{
			EntryPoint = string.Empty;

			FalseEvent = null;
			TrueEvent = null;
		}

		public override void OnEnter()
		{
			if (UnitySingleton<GameManager>.Singleton.EntryPoint == EntryPoint)
			{
				// Either event may be left null; then no event is sent, but the action still
				// finishes.
				if (TrueEvent != null)
				{
					Fsm.Event(TrueEvent);
				}
			}
			else
			{
				if (FalseEvent != null)
				{
					Fsm.Event(FalseEvent);
				}
			}

			Finish();
		}
		#endregion
	}
}
